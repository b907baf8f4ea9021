/*
 * A toolbar control that shows and edits the RevFrame value of the MainTray held in
 * IceForm.Free.Raw. Four 30-pixel buttons are drawn as chevrons, and the current value is printed
 * in the gap between the second and third button. A click on a button adds -3, -1, +1 or +3 and
 * repaints. When no MainTray is present, the value shows as 0 and clicks change nothing.
 * GetForToolStrip wraps a new instance in a ToolStripControlHost so it can sit in a ToolStrip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IceTray.Raws;
using IceTray.Raws.Joint;
using GeneralO;
using IceTray;
using IceTray.Act;



namespace IceTray.Parts {
//=====================
internal class RevFrameControler :Control {

	//---------------------------

	/// <summary>遠景数</summary>
	int TrayRevFrame {
		// Reads 0 when the free raw is not a MainTray.
		get {

			MainTray m = IceForm.Free.Raw as MainTray;
			if ( m == null ) {
				return 0;
			}

			return m.RevFrame;
		} 
		// The setter does nothing without a MainTray, and it enforces no range itself.
		set {
			
			MainTray m = IceForm.Free.Raw as MainTray;
			if ( m == null ) {
				return;
			}
			
			m.RevFrame = value; 
		}
	}

	//-------------------------
	//***** 絵 ******
	
	readonly int boxWH = 30;

	/// <summary>
	/// Button hit areas, filled in by the constructor and shared by painting and clicking.
	/// </summary>
	Rectangle[]	rects = new Rectangle[4];

	//--------------------------
	// 領域
	
	public RevFrameControler() {

		Width = 150;
		Height = 30;

		//------------
		// ボタン領域

		for ( int i = 0; i < rects.Length; i++ ) {

			// Buttons after the second shift one extra box width to the right. Left edges become
			// 0, 30, 90 and 120, which leaves 60 to 90 free for the number and ends the last box
			// at the control width of 150.
			int l = i * boxWH;
			if ( 1 < i ) {
				l += boxWH;
			}

			rects[i] = new Rectangle(l,  0 , boxWH, boxWH);
		}

		//------------
		// 動作

		Paint += new PaintEventHandler(OutFrameControler_Paint);
		
		MouseDown += new MouseEventHandler(RevFrameControler_MouseDown);
	}

	//--------------------

	private void OutFrameControler_Paint(object sender, PaintEventArgs e) {

		Graphics g = e.Graphics;

		//----------------------
		// ボタン

		for ( int i = 0; i < rects.Length; i++ ) {
			_RectPaint(g, rects[i], i);
		}

		//-----------------
			
		String s = string.Format("{0,3}", TrayRevFrame);
		// "{0,3}" right-aligns the value in three characters, drawn at x 60 inside the gap.
		g.DrawString(s, DrawToolI.Font, DrawToolI.BlackBrush, new Point(60, 5));


	}


	//-------------------------
	//***** ボタン ******

	private void _RectPaint(Graphics g, Rectangle rect, int i) {
		// Width and height are reduced by one so the outline falls inside the 30-pixel box.
		int l = rect.Left;
		int t = rect.Top;
		int w = rect.Width - 1;
		int h = rect.Height - 1;
		
		int m = t + h / 2;
		int b = t + h;

		int[] xs = new int[5];

		//-------------------

		if (i < 2) {
			// For buttons 0 and 1 the x positions run left to right, which puts each chevron tip
			// on the left ("<"). Buttons 2 and 3 mirror the array, so their tips point right.
			xs[0] = l;
			xs[1] = l + w / 4;
			xs[2] = l + w * 2 / 4;
			xs[3] = l + w * 3 / 4;
			xs[4] = l + w ;
		}
		else {
			xs[4] = l;
			xs[3] = l + w / 4;
			xs[2] = l + w * 2 / 4;
			xs[1] = l + w * 3 / 4;
			xs[0] = l + w ;
		}
		
		//--------------
		// ｝
		

		if (i == 0 || i == 3) {
			// Buttons 0 and 3, the steps of 3, get an extra chevron tipped at xs[0]. Together with
			// the middle and outer strokes this gives three chevrons; buttons 1 and 2 get one.
			g.DrawLine(DrawToolI.Pen, xs[2], t, xs[0], m);
			g.DrawLine(DrawToolI.Pen, xs[0], m, xs[2], b);
		}

		//--------------
		// ｝

		g.DrawLine(DrawToolI.Pen, xs[3], t, xs[1], m);
		g.DrawLine(DrawToolI.Pen, xs[1], m, xs[3], b);

		//--------------
		// ｝

		if(i == 0 || i == 3) {
			// Third chevron, tipped at xs[2].
			g.DrawLine(DrawToolI.Pen, xs[4], t , xs[2], m);
			g.DrawLine(DrawToolI.Pen, xs[2], m , xs[4], b);
		}

		//----------------
		// 四角

		g.DrawRectangle(DrawToolI.Pen, l, t, w, h);

	}

	//-------------------------
	
	private void RevFrameControler_MouseDown(object sender, MouseEventArgs e) {
		//-----------------
		// ボタン　連打

		for (int i = 0; i < rects.Length; i++) {

			// The first rectangle that contains the point wins; a click in the number gap matches
			// none and does nothing.
			Point p = new Point(e.X, e.Y);

			if (rects[i].Contains(p)) {
				_DownButton(i);
				return;
			}
		}
	}

	//------------------

	private void _DownButton(int i) {

		// Button index to step: 0 is -3, 1 is -1, 2 is +1 and 3 is +3.
		switch (i) {
		case 0:
			TrayRevFrame -= 3;
			break;
		case 1:
			TrayRevFrame -= 1;
			break;
		case 2:
			TrayRevFrame += 1;
			break;
		case 3:
			TrayRevFrame += 3;
			break;
		}


		// Repaints so the new value is shown.
		Invalidate();
	}


	//----------------

	public static ToolStripControlHost GetForToolStrip() {

		RevFrameControler c = new RevFrameControler();

		ToolStripControlHost h = new ToolStripControlHost(c);

		return h;
	}
}
}
