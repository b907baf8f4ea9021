/*
 * A WinForms color picker that stacks ImagePanel entries down its left side (a hue palette, an HSV
 * neighbourhood panel, and any image files dropped on it) and treats one of them as active through
 * AP. MainBox paints the active panel's image. Hovering samples a color into CPMouse, and clicking
 * samples one into CPClick and records the point. Dragging on RightBox changes the panel's
 * UserZoom, and dragging on SubBox pans UserPoint; SubBox shows the zoomed view. The apply button
 * raises ColorSelected with CPClick's color. SampleMap builds the palette bitmaps with integer HSV
 * math, where H is 0–360 and S and V are 0–255.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace ColorPick.ViewForm.Picker
{
	public class ColorPickControl : UserControl
    {
		private Button btOK;
		private PictureBox MainBox;
		private SelectColorPanel CPMouse;
		private SelectColorPanel CPClick;
		private PictureBox RightBox;
		private PictureBox SubBox;
		private Button btH;
		private Button btS;
		private Button btV;
		private GroupBox gbHSV;
		private Button button1;

		private ImagePanel DefaultPanel;
		private AdvancePanel SecondPanel;
		private Point memo;

		private void InitializeComponent()
		{
			this.MainBox = new PictureBox();
			this.btOK = new Button();
			this.RightBox = new PictureBox();
			this.button1 = new Button();
			this.SubBox = new PictureBox();
			this.btH = new Button();
			this.btS = new Button();
			this.btV = new Button();
			this.gbHSV = new GroupBox();
			this.CPClick = new SelectColorPanel();
			this.CPMouse = new SelectColorPanel();
			((System.ComponentModel.ISupportInitialize)(this.MainBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RightBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SubBox)).BeginInit();
			this.gbHSV.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainBox
			// 
			this.MainBox.Location = new Point(138, 12);
			this.MainBox.Name = "MainBox";
			this.MainBox.Size = new Size(398, 298);
			this.MainBox.TabIndex = 0;
			this.MainBox.TabStop = false;
			this.MainBox.Paint += new PaintEventHandler(this.MainBox_Paint);
			this.MainBox.MouseClick += new MouseEventHandler(this.MainBox_MouseClick);
			this.MainBox.MouseLeave += new EventHandler(this.MainBox_MouseLeave);
			this.MainBox.MouseMove += new MouseEventHandler(this.pb_MouseMove);
			// 
			// btOK
			// 
			this.btOK.DialogResult = DialogResult.OK;
			this.btOK.Location = new Point(3, -1);
			this.btOK.Name = "btOK";
			this.btOK.Size = new Size(72, 29);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "閉じる";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Visible = false;
			this.btOK.Click += new EventHandler(this.btOK_Click);
			// 
			// RightBox
			// 
			this.RightBox.Location = new Point(542, 12);
			this.RightBox.Name = "RightBox";
			this.RightBox.Size = new Size(29, 298);
			this.RightBox.TabIndex = 6;
			this.RightBox.TabStop = false;
			this.RightBox.Paint += new PaintEventHandler(this.RightBox_Paint);
			// 
			// button1
			// 
			this.button1.Location = new Point(736, 242);
			this.button1.Name = "button1";
			this.button1.Size = new Size(72, 52);
			this.button1.TabIndex = 11;
			this.button1.Text = "適用";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// SubBox
			// 
			this.SubBox.Location = new Point(599, 218);
			this.SubBox.Name = "SubBox";
			this.SubBox.Size = new Size(129, 92);
			this.SubBox.TabIndex = 12;
			this.SubBox.TabStop = false;
			this.SubBox.Paint += new PaintEventHandler(this.SubBox_Paint);
			// 
			// btH
			// 
			this.btH.Anchor = AnchorStyles.Top;
			this.btH.Location = new Point(8, 2);
			this.btH.Name = "btH";
			this.btH.Size = new Size(64, 29);
			this.btH.TabIndex = 15;
			this.btH.Text = "H";
			this.btH.UseVisualStyleBackColor = true;
			this.btH.Click += new EventHandler(this.btHSV_Click);
			// 
			// btS
			// 
			this.btS.Anchor = AnchorStyles.Top;
			this.btS.Location = new Point(78, 2);
			this.btS.Name = "btS";
			this.btS.Size = new Size(61, 29);
			this.btS.TabIndex = 16;
			this.btS.Text = "S";
			this.btS.UseVisualStyleBackColor = true;
			this.btS.Click += new EventHandler(this.btHSV_Click);
			// 
			// btV
			// 
			this.btV.Anchor = AnchorStyles.Top;
			this.btV.Location = new Point(145, 2);
			this.btV.Name = "btV";
			this.btV.Size = new Size(60, 29);
			this.btV.TabIndex = 17;
			this.btV.Text = "V";
			this.btV.UseVisualStyleBackColor = true;
			this.btV.Click += new EventHandler(this.btHSV_Click);
			// 
			// gbHSV
			// 
			this.gbHSV.Controls.Add(this.btV);
			this.gbHSV.Controls.Add(this.btS);
			this.gbHSV.Controls.Add(this.btH);
			this.gbHSV.Location = new Point(591, 179);
			this.gbHSV.Name = "gbHSV";
			this.gbHSV.Size = new Size(209, 33);
			this.gbHSV.TabIndex = 18;
			this.gbHSV.TabStop = false;
			// 
			// CPClick
			// 
			this.CPClick.BorderStyle = BorderStyle.FixedSingle;
			this.CPClick.Location = new Point(728, 12);
			this.CPClick.Name = "CPClick";
			this.CPClick.Size = new Size(83, 161);
			this.CPClick.TabIndex = 5;
			// 
			// CPMouse
			// 
			this.CPMouse.BorderStyle = BorderStyle.FixedSingle;
			this.CPMouse.Location = new Point(599, 12);
			this.CPMouse.Name = "CPMouse";
			this.CPMouse.Size = new Size(83, 161);
			this.CPMouse.TabIndex = 4;
			// 
			// ColorPickControl
			// 
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.gbHSV);
			this.Controls.Add(this.SubBox);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.RightBox);
			this.Controls.Add(this.CPClick);
			this.Controls.Add(this.CPMouse);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.MainBox);
			this.Name = "ColorPickControl";
			this.Size = new Size(839, 336);
			((System.ComponentModel.ISupportInitialize)(this.MainBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RightBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SubBox)).EndInit();
			this.gbHSV.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region 色を確定したら呼び出される
		public delegate void ColorEventHandler(object sender, ColorEventArgs e);
		private ColorEventHandler bx = null;
		public event ColorEventHandler ColorSelected
		{
			// Both accessors loop on CompareExchange: they combine or remove against the snapshot
			// and retry if another thread replaced bx in between, so no subscription is lost.
			add { ColorEventHandler a = bx;  ColorEventHandler b; do { b = a; ColorEventHandler c = (ColorEventHandler)Delegate.Combine(b, value); a = System.Threading.Interlocked.CompareExchange<ColorEventHandler>(ref bx, c, b); } while (a != b); }
			remove { ColorEventHandler a = bx;  ColorEventHandler b; do { b = a; ColorEventHandler c = (ColorEventHandler)Delegate.Remove(b, value); a = System.Threading.Interlocked.CompareExchange<ColorEventHandler>(ref bx, c, b); } while (a != b); }
		}
		//イベントハンドラ用メソッド
		private void ColorSelect(Color c)
		{
			// Raises the event only when someone has subscribed; the args carry the chosen color.
			if (bx != null){
				ColorEventArgs col = new ColorEventArgs();
				col.Color = c;
				bx.Invoke(this, col);
			}
		}
		#endregion

		#region パネル表示部
		/// <summary>
		/// Returns the first panel whose On is set. If none is set, it switches on Panels[0] as a
		/// side effect, which relies on the constructor having added panels before any paint or
		/// input.
		/// </summary>
		private ImagePanel AP { get {
			foreach (ImagePanel p in Panels) {
				if (p.On) { return p;}
			}
			Panels[0].On = true;
			return Panels[0];
		}}

		private List<ImagePanel> Panels = new List<ImagePanel>();
		private Point? MousePoint = null;
		private readonly Pen ThePen = new Pen(Color.Black);
		private readonly Pen LinePen = new Pen(Color.Red, 2f);
		private readonly Pen FreePen = new Pen(Color.Black, 2f); 
		public ColorPickControl()
		{
			InitializeComponent();
			CPMouse.NameSet("OnMouse");
			CPClick.NameSet("Selected");

			//パネルを追加
			DefaultPanel = new ImagePanel("Default", SampleMap.Defo1(), MainBox.Size, SubBox.Size);
			LeftPanelsAdd(DefaultPanel);
			SecondPanel = new AdvancePanel("SideColor");
			LeftPanelsAdd(SecondPanel);

			
			_PanelClick(0);

			//D&D許可
			this.AllowDrop = true;
			//エリアに入った時発生
			this.DragEnter += new DragEventHandler(ColorPickForm_DragEnter);
			//ドロップごに
			this.DragDrop += new DragEventHandler(ColorPickForm_DragDrop);

			//サブボックス操作用
			this.RightBox.MouseDown += new MouseEventHandler(SubBox_MouseDown);
			this.SubBox.MouseDown += new MouseEventHandler(SubBox_MouseDown);

			//変更
			this.MainBox.DoubleClick += (a, b) => { AdvanceReload(); };
		}

		/// <summary>
		/// Parenting the panel to this control makes it visible, its click makes it active, and
		/// every add re-runs the vertical layout.
		/// </summary>
		private void LeftPanelsAdd(ImagePanel p) {
			Panels.Add(p);
			p.Parent = this;
			p.Click += new EventHandler(Left_Click);

			__PanelsSet();
		}

		/// <summary>
		/// Stacks panels from (20,40) with an extra 15 px after the second one. For heights 50 and
		/// 60, tops are 40, 90, then 165 for the first dropped image.
		/// </summary>
		private void __PanelsSet() {
			int L = 20;
			int T = 40;

			for (int i=0; i<Panels.Count; i++) {
				ImagePanel p = Panels[i];
				p.Left = L;
				p.Top = T;
				T += p.Height;
				if (i == 1) { T += 15; }
			}
		}

		/// <summary>
		/// Sets On only for the clicked panel. The HSV buttons are enabled only for an
		/// AdvancePanel, which is rebuilt from CPClick's color before everything repaints.
		/// </summary>
		private void Left_Click(object sender, EventArgs e)
		{
			ImagePanel px = (ImagePanel)sender;
			foreach (ImagePanel p in Panels)
			{
				if (px == p) { p.On = true; } else { p.On = false; }
			}

			if (px is AdvancePanel)
			{
				gbHSV.Enabled = true;
				AdvanceReload();
			}
			else
			{
				gbHSV.Enabled = false;
			}

			//色をアップデートする
			foreach (ImagePanel p in Panels) { p.Invalidate(); }
			AllInvalidate();
		}
		/// <summary>三つのPictureBoxの再描画を強制する</summary>
		private void AllInvalidate() { MainBox.Invalidate(); RightBox.Invalidate(); SubBox.Invalidate(); }

		private void btHSV_Click(object sender, EventArgs e)
		{
			// Does nothing unless the active panel is an AdvancePanel. The pressed button is shown
			// bracketed and selects HsvPtn 0, 1 or 2 for H, S or V.
			AdvancePanel px = AP as AdvancePanel;
			if (px == null) { return; }

			btH.Text = sender == btH ? "[H]" : "H";
			btS.Text = sender == btS ? "[S]" : "S";
			btV.Text = sender == btV ? "[V]" : "V";

			if (sender == btH) { px.HsvPtn = 0; }
			else if (sender == btS) { px.HsvPtn = 1; }
			else if (sender == btV) { px.HsvPtn = 2; }

			AdvanceReload();
			MainBox.Invalidate();
		}
		/// <summary>
		/// With no argument the panel is regenerated from CPClick's current color. With a color,
		/// that color is first stored in CPClick, so later applies use it.
		/// </summary>
		public void AdvanceReload(Color? cn = null) {
			AdvancePanel px = AP as AdvancePanel;
			if (px == null) { return; }

			if (!cn.HasValue) { 
				//未指定
				Color col = CPClick.ColorGet();
				px.ColorRelord(col);
			}
			else{
				//入力があった場合
				Color col = cn.Value;
				CPClick.ColorSet(col);
				px.ColorRelord(col);
				MainBox.Invalidate();
			}
		}
		/// <summary>
		/// Code 0 activates the default panel, 1 the side-color panel, and any other value throws.
		/// </summary>
		public void _PanelClick(int code) {
			if (code == 0) { Left_Click(DefaultPanel, new EventArgs()); }
			else if (code == 1) { Left_Click(SecondPanel, new EventArgs()); }
			else { throw new Exception(); }
		}
		#endregion
		#region サブボックス操作用コード
		/// <summary>
		/// The press point is kept in memo as the base for drag deltas and as the menu position. A
		/// left press attaches move and up handlers only for the duration of the drag.
		/// </summary>
		private void SubBox_MouseDown(object sender, MouseEventArgs e)
		{
			memo = new Point(e.X, e.Y);
			Control p = (Control)sender;
			if (e.Button == MouseButtons.Left)
			{
				p.MouseMove += new MouseEventHandler(SubBox_MouseMove);
				p.MouseUp += new MouseEventHandler(SubBox_MouseUp);
			}
			else if (e.Button == MouseButtons.Right)
			{
				//リセット
				__ResetMenu(p);
			}
		}
		private void SubBox_MouseMove(object sender, MouseEventArgs e)
		{
			// Upward drag raises zoom by twice the fraction of the box height: on a 298 px box,
			// 149 px up adds 1.0.
			if (sender == RightBox)
			{
				int dirY = memo.Y - e.Y;
				AP.UserZoom += ((float)dirY / (float)RightBox.Height * 2f);
			}
			else if (sender == SubBox)
			{
				// The pan is scaled by the panel's DifConvertZoom, and Y is inverted so dragging
				// up increases UserPoint.Y.
				int dirX = e.X - memo.X;
				int dirY = memo.Y - e.Y;
				float zoom = AP.DifConvertZoom;
				int xx, yy;
				xx = AP.UserPoint.X + (int)(dirX * zoom);
				yy = AP.UserPoint.Y + (int)(dirY * zoom);
				AP.UserPoint = new Point(xx, yy);
			}
			// Resetting memo each move makes every delta incremental rather than measured from the
			// press.
			memo = new Point(e.X, e.Y);
			AllInvalidate();
		}
		private void SubBox_MouseUp(object sender, MouseEventArgs e)
		{
			Control p = (Control)sender;
			// A fresh delegate still unsubscribes, because delegate equality compares target and
			// method.
			p.MouseMove -= new MouseEventHandler(SubBox_MouseMove);
			p.MouseUp -= new MouseEventHandler(SubBox_MouseUp);
		}
		#region
		/// <summary>
		/// A new menu is built on every right press. Its single item restores zoom 1 and an empty
		/// offset on the active panel.
		/// </summary>
		private void __ResetMenu(Control c) {
			ContextMenuStrip cn = new ContextMenuStrip();

			ToolStripMenuItem t1 = new ToolStripMenuItem("リセット");
			t1.Click += (a, b) => {
				AP.UserZoom = 1f;
				AP.UserPoint = Point.Empty;
				AllInvalidate();
			};

			cn.Items.Add(t1);
			cn.Show(c, memo);
		}
		#endregion
		#endregion

		#region パレット
		//マウス移動先の色を取得
		private void pb_MouseMove(object sender, MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;
			// Hover samples into CPMouse, and Refresh repaints at once so the black square follows
			// the cursor.
			Color c = AP.ColorSearch(x, y, MainBox.Size);
			CPMouse.ColorSet(c);

			MousePoint = new Point(x, y);
			MainBox.Refresh();
		}
		private void MainBox_MouseLeave(object sender, EventArgs e)
		{
			// Clearing the hover point removes the black square on the next paint.
			MousePoint = null;
			MainBox.Invalidate();
		}
		//クリックした色を取得
		private void MainBox_MouseClick(object sender, MouseEventArgs e)
		{
			int x = e.X;
			int y = e.Y;
			Color c = AP.ColorSearch(x, y, MainBox.Size);
			CPClick.ColorSet(c);

			//クリック位置を保存
			AP.SetClickPoint(x, y, MainBox.Size);
			MainBox.Invalidate();
		}

		//ドラッグアンドドロップで開けるように
		private void ColorPickForm_DragEnter(object sender, DragEventArgs e)
		{
			// Only file drops get the Copy effect; anything else is refused.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				// ドラッグ中のファイルやディレクトリの取得
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}
		private void ColorPickForm_DragDrop(object sender, DragEventArgs e)
		{
			string[] fileName = (string[])e.Data.GetData(DataFormats.FileDrop, false);
			// Extensions are compared exactly, so ".PNG" is skipped. Each accepted image becomes a
			// new panel named after the file and goes below the existing ones.
			foreach (string s in fileName)
			{
				string ext = Path.GetExtension(s);
				if (ext == ".png" || ext == ".bmp" || ext == ".jpg" || ext == ".jpeg")
				{
					FileStream fs = new FileStream(s,
						FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					try
					{
						Bitmap b = (Bitmap)Bitmap.FromStream(fs);
						string na = Path.GetFileNameWithoutExtension(s);
						LeftPanelsAdd(new ImagePanel(na, b, MainBox.Size, SubBox.Size));
					}
					finally { fs.Close(); }
				}
			}
		}
		#endregion

		#region 描画
		/// <summary>
		/// The active panel renders a fresh bitmap for the box size on every paint, which is
		/// disposed after drawing. The hover square is black and the click square red.
		/// </summary>
		private void MainBox_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Bitmap b = AP.GraphicImage(MainBox.Size);
			g.DrawImage(b, Point.Empty);
			b.Dispose(); //<<リークを防ぐため

			if (MousePoint.HasValue) { __RectPaint(g, MousePoint.Value, Color.Black); }
			Point? cp = AP.GetClickPoint(MainBox.Size);
			if (cp.HasValue) { __RectPaint(g, cp.Value, Color.Red); }

			__ControlBorder(g, MainBox);
		}
		/// <summary>
		/// Draws a 30×30 outline centred on p: (100,50) gives a top-left of (85,35). The shared
		/// FreePen's color is changed on each call.
		/// </summary>
		private void __RectPaint(Graphics g, Point p, Color c) {
			int width = 30; int height = 30;
			int L = p.X - width / 2;
			int T = p.Y - height / 2;

			FreePen.Color = c;
			g.DrawRectangle(FreePen, L, T, width, height);
		}
		private void __ControlBorder(Graphics g, Control c) {
			// Subtracting 1 keeps the right and bottom edges inside the drawable area.
			g.DrawRectangle(ThePen, 0, 0, c.Width - 1, c.Height - 1);
		}

		private void RightBox_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			float zoom = AP.UserZoom;
			// Zoom 1 puts the line at mid-height (149 of 298), zoom 2 at the top and zoom 0 at the
			// bottom.
			int yy = (int)(RightBox.Height * (1 - zoom / 2));
			g.DrawLine(LinePen, 0, yy, RightBox.Width - 1, yy);

			__ControlBorder(g, RightBox);
		}
		/// <summary>
		/// The zoomed view is rendered per paint from both box sizes and disposed after drawing.
		/// </summary>
		private void SubBox_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			//ズームとか加味して描画
			Bitmap b = AP.ForSubImage(SubBox.Size, MainBox.Size);
			g.DrawImage(b, Point.Empty);
			b.Dispose();

			__ControlBorder(g, SubBox);
		}
		#endregion

		#region //情報反映
		/// <summary>
		/// Applies the last clicked or pushed color, not the hovered one.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			Color col = CPClick.ColorGet();
			ColorSelect(col);
		}
		#endregion

		private void btOK_Click(object sender, EventArgs e) { }
	}

	public class ColorEventArgs : EventArgs
	{
		public Color Color;
	}

	#region 第二のパネルのサンプルマップ生成用コード
	/// <summary>
	/// Palette generators and integer HSV conversions used by the panels.
	/// </summary>
	internal static class SampleMap
	{
		#region core colorの色分けマップ
		//核となる色の周りの、サブカラーマップを作成する。
		public static void SideMapDraw(Bitmap result, Color core, int herf, int w, int ptn)
		{
			int num = herf * 2 + 1;
			int wlen = result.Width / num;
			int hlen = result.Height / num;

			int ch, cs, cv;
			ToHSV(core, out ch, out cs, out cv);
			
			Graphics g = Graphics.FromImage(result);
			for (int i = 0; i < num; i++)
			{
				for (int j = 0; j < num; j++)
				{
					int hv = i - herf;
					int sv = j - herf;
					Color c = GetSideColor(ch, cs, cv, hv, sv, w, ptn);
					Brush b = new SolidBrush(c);
					g.FillRectangle(b, i * wlen, j * hlen, wlen, hlen);
					b.Dispose();
				}
			}
			g.Dispose();
		}
		//get side color
		private static Color GetSideColor(int H, int S, int V, int x, int y, int width, int ptn)
		{
			// ptn 1 varies H by x and S by y, ptn 2 varies H and V, and anything else varies S and
			// V. The hue wraps and S and V clamp.
			int rH = 0, rS = 0, rV = 0;
			if (ptn == 1){
				rH = x;
				rS = y;
			}
			else if(ptn == 2){
				rH = x;
				rV = y;
			}
			else{
				rS = x;
				rV = y;
			}
			int h2 = H + (rH * width);
			int s2 = S + (rS * width);
			int v2 = V + (rV * width);

			h2 = __ToGoodH(h2);
			s2 = __ToGoodNum(s2);
			v2 = __ToGoodNum(v2);
			Color c = FromHSV(h2, s2, v2);
			return c;
		}
		/// <summary>
		/// Integer division truncates toward zero, so -400 gives val -1 and h becomes -400+720=320.
		/// The value 400 becomes 40, and 360 becomes 0.
		/// </summary>
		private static int __ToGoodH(int h) {
			int val = h / 360;//1周以上かどうか
			if (0 < val) { h -= val * 360; }//二周以上してたら戻す
			if (h < 0) { h += ((1 - val) * 360); }//マイナスなら周回戻す
			return h;
		}
		private static int __ToGoodNum(int num) {
			if (num < 0) { num = 0; }
			if (255 < num) { num = 255; }
			return num;
		}
		#endregion

		#region HSV基準のパレット生成
		/// <summary>
		/// A 360×255 palette in which column i is hue i at full S and V, with every row the same.
		/// The indexing writes B,G,R,A per pixel with 4 bytes per pixel and no row padding.
		/// </summary>
		public static Bitmap Defo1()
		{
			Bitmap c = new Bitmap(360, 255);
			byte[] d = ImageConvert.BitmapConvert.ToByteData(c);
			for (int j = 0; j < c.Height; j++) { //vertical
				for (int i = 0; i < c.Width; i++) { //width
					Color col = FromHSV(i, 255, 255);
					d[(j * c.Width + i) * 4 + 2] = col.R;
					d[(j * c.Width + i) * 4 + 1] = col.G;
					d[(j * c.Width + i) * 4 + 0] = col.B;
					d[(j * c.Width + i) * 4 + 3] = 255;
				}
			}
			c = ImageConvert.BitmapConvert.ToBitmap(d, c.Size);
			return c;
		}
		/// <summary>
		/// H[0,360] S[0,255 V[0, 255]
		/// </summary>
		private static Color FromHSV(int H, int S, int V)
		{
			// min is V·(1−S/255), truncated: V 200 with S 128 gives 99.
			byte max = (byte)V;
			//max - (Max * (S/255.0))
			byte min = (byte)(max - S / 255f * max);

			if (H < 0) { H = 0; }
			if (360 < H) { H = 360; }

			return __VerAllow(H, max, min);
		}
		/// <summary>
		/// H/60 picks the sextant and rev the position within it; vix falls from max to min while
		/// mib rises. H 90 at max 255 and min 0 gives (127,255,0). H 360 yields sextant 6, which
		/// has no case and returns black.
		/// </summary>
		private static Color __VerAllow(int H, byte max, byte min){
			int ptn = H / 60;
			int rev = H % 60;
			int len = max - min;
			byte vix = (byte)(len * ((60 - rev) / 60f) + min);
			byte mib = (byte)(len * (rev / 60f) + min);

			switch (ptn) {
				case 0: return Color.FromArgb(max, mib, min);
				case 1: return Color.FromArgb(vix, max, min);
				case 2: return Color.FromArgb(min, max, mib);
				case 3: return Color.FromArgb(min, vix, max);
				case 4: return Color.FromArgb(mib, min, max);
				case 5: return Color.FromArgb(max, min, vix);
			}
			return Color.Black;
		}

		/// <summary>
		/// ptn is 0 only when R=G=B, so the divisions by ymax−ymin run only when channels differ.
		/// (255,128,0) gives H 30, S 255, V 255. Black gets S 255.
		/// </summary>
		private static void ToHSV(Color c, out int H, out int S, out int V)
		{
			int R = c.R;
			int G = c.G;
			int B = c.B;
			int ymax, ymin;
			//どの色が基本色かチェックする
			int ptn = __CheckPtn(R, G, B);
			__MaxAndMin(R, G, B, out ymax, out ymin);

			//HSV変換へ移る
			if (ptn == 1) { H = 60 * (G - B) / (ymax - ymin); }
			else if (ptn == 2) { H = 60 * (B - R) / (ymax - ymin) + 120; }
			else if (ptn == 3) { H = 60 * (R - G) / (ymax - ymin) + 240; }
			else{ H = 0; }
			if (H < 0) { H = H + 360; }

			if (ymax != 0) { S = ((ymax - ymin) * 255 / ymax); }
			else { S = 255; }

			V = ymax;
		}
		/// <summary>
		/// Returns 1, 2 or 3 for the strictly largest channel, with ties resolved as coded:
		/// (200,200,100) gives 2 and (200,100,200) gives 3.
		/// </summary>
		private static int __CheckPtn(int r, int g, int b)
		{
			int ptn = 0;
			if (r > g) {
				if (r > b) { //R
					ptn = 1;
				}
				else { //B
						ptn = 3;
				}
			}
			//R <= G|B
			else if (g > b) { ptn = 2; }
			else if (b > r) { ptn = 3; } //BGR

			return ptn;
		}
		/// <summary>RGBカラー値のうち、最大と最小を返す</summary>
		private static void __MaxAndMin(int r, int g, int b, out int max, out int min) {
			max = r;
			min = r;
			if (max < g) { max = g; }
			if (g < min) { min = g; }
			if (max < b) { max = b; }
			if (b < min) { min = b; }
		}
		#endregion

		#region Lightbar.
		/// <summary>
		/// A 30×510 bar where row j adds 255−j to each cyan channel, clamped. It is white at the
		/// top, pure cyan at row 255, and (0,1,1) at the bottom.
		/// </summary>
		public static Bitmap LightBar()
		{
			Bitmap b = new Bitmap(30, 510);
			byte[] c = ImageConvert.BitmapConvert.ToByteData(b);
			for (int j = 0; j < b.Height; j++)
			{ //vertical
				Color t = Sub_LightBar(j, Color.Cyan);
				for (int i = 0; i < b.Width; i++)
				{ //width
					c[(j * b.Width + i) * 4 + 2] = t.R;
					c[(j * b.Width + i) * 4 + 1] = t.G;
					c[(j * b.Width + i) * 4 + 0] = t.B;
					c[(j * b.Width + i) * 4 + 3] = 255;
				}
			}
			b = ImageConvert.BitmapConvert.ToBitmap(c, b.Size);
			return b;
		}
		private static Color Sub_LightBar(int I, Color C)
		{
			int var = 255 - I;
			int r = C.R + var;
			int g = C.G + var;
			int b = C.B + var;
			if (r < 0) { r = 0; }
			if (255 < r) { r = 255; }
			if (g < 0) { g = 0; }
			if (255 < g) { g = 255; }
			if (b < 0) { b = 0; }
			if (255 < b) { b = 255; }

			return Color.FromArgb(r, g, b);
		}
		#endregion

		#region colormap.
		/// <summary>
		/// 1530 px wide in six 255 px hue segments: pixel 255 starts segment 1 as (255,255,0).
		/// </summary>
		public static Bitmap ColorMap()
		{
			Bitmap b = new Bitmap(255 * 6, 30);
			byte[] c = ImageConvert.BitmapConvert.ToByteData(b);
			for (int j = 0; j < b.Height; j++)
			{ //vertical
				for (int i = 0; i < b.Width; i++)
				{ //width
					Color t = Sub_ColorMap(i);
					c[(j * b.Width + i) * 4 + 2] = t.R;
					c[(j * b.Width + i) * 4 + 1] = t.G;
					c[(j * b.Width + i) * 4 + 0] = t.B;
					c[(j * b.Width + i) * 4 + 3] = 255;
				}
			}
			b = ImageConvert.BitmapConvert.ToBitmap(c, b.Size);
			return b;
		}
		private static Color Sub_ColorMap(int num)
		{
			int A = 255;

			int num2 = num;
			int ptn = num2 / 255;
			int rev = num2 % 255;
			byte mib = (byte)(255 * (((float)255 - (float)rev) / 255));
			byte vix = (byte)(255 * ((float)rev / 255));
			byte ord = 0;
			Color r = Color.Black;
			if (ptn == 0) { r = Color.FromArgb(A, 255, vix, ord); }
			else if (ptn == 1) { r = Color.FromArgb(A, mib, 255, ord); }
			else if (ptn == 2) { r = Color.FromArgb(A, ord, 255, vix); }
			else if (ptn == 3) { r = Color.FromArgb(A, ord, mib, 255); }
			else if (ptn == 4) { r = Color.FromArgb(A, vix, ord, 255); }
			else if (ptn == 5) { r = Color.FromArgb(A, 255, ord, mib); }

			return r;
		}
		/// <summary>
		/// Maps num by the same six-segment rule as Sub_ColorMap.
		/// </summary>
		private static Color ColorControl(int num, int num2)
		{
			int A = 255;
			int ptn = num / 255;
			int rev = num % 255;
			byte mib = (byte)(255 * (((float)255 - (float)rev) / 255));
			byte vix = (byte)(255 * ((float)rev / 255));
			byte ord = 0;
			Color r = Color.Black;
			if (ptn == 0) { r = Color.FromArgb(A, 255, vix, ord); }
			else if (ptn == 1) { r = Color.FromArgb(A, mib, 255, ord); }
			else if (ptn == 2) { r = Color.FromArgb(A, ord, 255, vix); }
			else if (ptn == 3) { r = Color.FromArgb(A, ord, mib, 255); }
			else if (ptn == 4) { r = Color.FromArgb(A, vix, ord, 255); }
			else if (ptn == 5) { r = Color.FromArgb(A, 255, ord, mib); }

			return r;
		}
		#endregion
	}
	#endregion
}
