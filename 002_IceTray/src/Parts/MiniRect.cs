/*
 * A 20 by 20 drag handle. Pressing attaches move and up handlers. Each move stores the offset from
 * the previous point in DifX and DifY and raises NumChanged so listeners can read them. The
 * crosshair is hidden while dragging.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IceTray.Parts {
	internal class MiniRect : UserControl {

		// Mouseを従来の手法で取ると画面がちらつく

		public int DifX ;
		public int DifY ;

		// 移動中か
		bool IsMove ;
		// 前のカーソル位置
		System.Drawing.Point memo ;

		public MiniRect() {
			this.Top = 0 ;
			this.Left = 0 ;
			this.Size = new Size( 20 , 20 ) ;

			Paint += new PaintEventHandler( MiniRect_Paint ) ;
			MouseDown += new MouseEventHandler( MiniRect_MouseDown ) ;
		}

		// ・イベント
	public event EventHandler NumChanged ;

		// マウス制御－押した時
	private void MiniRect_MouseDown ( object sender , MouseEventArgs e ) {

		IsMove = true ;
		memo = new Point( e.X , e.Y ) ;
		MouseMove += new MouseEventHandler( MiniRect_MouseMove ) ;
		MouseUp += new MouseEventHandler( MiniRect_MouseUp ) ;
		this.Invalidate() ;
	}
	// マウス制御－離した時
	private void MiniRect_MouseUp ( object sender , MouseEventArgs e ) {
		MouseMove -= new MouseEventHandler( MiniRect_MouseMove ) ;
		MouseUp -= new MouseEventHandler( MiniRect_MouseUp ) ;
		IsMove = false ;
		this.Invalidate() ;
	}

	// マウス制御－移動中
	private void MiniRect_MouseMove ( object sender , MouseEventArgs e ) {

		// The offsets are measured from the last move, not from the press point, so listeners must
		// read them inside NumChanged.
		DifX = e.X - memo.X ;
		DifY = e.Y - memo.Y ;

		int memX = e.X ;
		int memY = e.Y ;

		// Near the left or top screen edge the stored point is shifted by 2.
		if( Cursor.Position.X < 3 ) { memX += 2 ; }
		if( Cursor.Position.Y < 3 ) { memY += 2 ; }

		memo = new Point( memX , memY ) ;

		if( NumChanged != null ) { NumChanged( this , EventArgs.Empty ) ; }
	}

	// 再描画
	private void MiniRect_Paint( object sender , PaintEventArgs e ) {

		Graphics g = e.Graphics ;
		Rectangle rect = new Rectangle( 0 , 0 , this.Width - 1 , this.Height - 1 ) ;
		g.DrawRectangle( DrawToolI.Pen , rect ) ;

		// While dragging only the outline is drawn.
		if( IsMove ) { return ; }

		// 十字線
		int left = 0 ;
		int right = this.Width - 1 ;
		// Width 20 gives right 19 and a centre of 9.
		int center = ( left + right ) / 2 ;

		int top = 0 ;
		int bottom = this.Height - 1 ;
		int middle = ( top + bottom ) / 2 ;

		g.DrawLine( DrawToolI.Pen , left , middle , right , middle ) ;	// 横線
		g.DrawLine( DrawToolI.Pen , center , top , center , bottom ) ;	// 縦線
	}
}
}
