/*
 * A standalone UserControl version of the zoom/map bar that does its own layout, dragging and
 * drawing. num and len hold Num and Len in hundredths. SizeChanged sets drawY and mapWidth,
 * swapping axes in HeightMode. MouseDown attaches MouseMove, which turns a vertical drag into a
 * Len change and a horizontal drag into a Num change. Paint builds the band, map, white and space
 * rectangles and adjusts them in __SetRectInfo. In HeightMode it rotates them with SpinXY, then
 * draws through the nested Drawing class. LeftNum and RightNum give the window edges from num, len
 * and LenCenter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GeneralO ;

namespace IceTray.Parts {
	// ズーム・mapライン - の振舞・図を管理
internal class MapFarderOld : UserControl {

	// 図#####################################################

	private static class Drawing {

		/// <summary>
		/// The pens and brushes are static readonly and shared by every instance for the life of
		/// the program.
		/// </summary>
		static readonly Pen ThePen = new Pen( Color.Black , 1.5f ) ;
		static readonly Pen GrayPen = new Pen( Color.Gray , 1.5f ) ;
		static readonly Brush BrSite = new SolidBrush( Color.White ) ;
		static readonly Brush BrNoSite = new SolidBrush( Color.LightGray ) ;
		static readonly Brush BrLine = new SolidBrush( Color.Brown ) ;

		static readonly Pen GrayPen2 = new Pen( Color.FromArgb( 200 , 200 , 200 ) , 1.5f ) ;
		static readonly Brush BrSite2 = new SolidBrush( Color.FromArgb( 128 , Color.White ) ) ;
		static readonly Brush BrNoSite2 = new SolidBrush( Color.FromArgb( 220 , 220 , 220 ) ) ;

		internal static void MainDraw2( Graphics g , bool over , Rectangle centerRect ,
				Rectangle white , Rectangle map , Rectangle space ) {

			g.FillRectangle( BrLine , centerRect ) ;

			if( !over ) {
				Inner( g , white , map , space ) ;
			}else {
				Outer( g , white , map ) ;
			}
		}

		private static void Inner( Graphics g , Rectangle white , Rectangle map ,
				Rectangle space ) {
			// 枠表示外を消去
			var reg = new Region() ;
			// A new Region() is infinite, so after Exclude the clip blocks only the space strip;
			// the clip is reset before the outline so the border of white still shows.
			reg.Exclude( new Region( space ) ) ;
			g.Clip = reg ;

			g.FillRectangle( BrSite , white ) ;
			g.ResetClip() ;
			g.DrawRectangle( ThePen , white ) ;
		}

		private static void Outer( Graphics g , Rectangle white , Rectangle map ) {
			g.FillRectangle( BrNoSite , map ) ;
			g.FillRectangle( BrSite , white ) ;
			g.DrawRectangle( GrayPen , white ) ;
			g.DrawRectangle( ThePen , map ) ;
		}

		/// <summary>
		/// Paint uses this method. When over, white is filled and the map is only outlined.
		/// Otherwise the map is filled gray and white is drawn on top, both kept out of the space
		/// strip.
		/// </summary>
		internal static void __DrawFerder ( Graphics g , bool over , Rectangle centerRect ,
				Rectangle white , Rectangle map , Rectangle space ) {

			g.FillRectangle( BrLine , centerRect ) ;

			if( over ) {
				g.FillRectangle( BrSite , white ) ;
				g.DrawRectangle( GrayPen , white ) ;
				g.DrawRectangle( ThePen , map ) ;
			}else {

				// 枠表示外を消去
				var reg = new Region() ;
				reg.Exclude( new Region( space ) ) ;
				g.Clip = reg ;

				g.FillRectangle( BrNoSite , map ) ;
				g.FillRectangle( BrSite , white ) ;
				g.ResetClip() ;
				g.DrawRectangle( ThePen , white ) ;
			}
		}

		// デバッグ表記
		internal static void DebugDraw( Graphics g , MapFarderOld main ) {
			// Writes the window edge values to the status label and outlines the whole control.
			string s ;
			float N = main.Num ;
			s = N.ToString() ;
			s = "L=" + main.LeftNum.ToString() + ", R=" + main.RightNum.ToString() ;
			IceForm.State.Text = s ;

			g.DrawRectangle( ThePen , 0 , 0 , main.Width - 1 , main.Height - 1 ) ;
		}
	}
	// ####################################################

	// 数値
	int num ;
	/// <summary>
	/// Values are cast to short, so they must fit in -32768..32767.
	/// </summary>
	public int MaxNum { set { maxNum = (short) value ; } }
	public int MinNum { set { minNum = (short) value ; } }

	short maxNum = 100 ;
	short minNum ;

	// ウィンドウ比ズーム（初期値等
	int len ;
	private float Len {
		get { return len / 100f ; }
		set { len = (int) ( value * 100 ) ; }
	}
	/// <summary>
	/// The fraction of the window that lies left of num; 0.5 centres the window on it.
	/// </summary>
	public float LenCenter = 0.5f ;

	public float MaxRatio { set { maxRatio = value ; } }
	public float MinRatio { set { minRatio = value ; } }
	public int MapFlex { set { mapflex = value ; } }

	float maxRatio = 1 ;
	float minRatio = 0.1f ;
	int mapflex = 100 ;

	// 描画用
	int drawX ;				// 描画X起端
	int drawY ;				// 描画Y起端
	readonly int lineHeight ;		// バーの高さ
	readonly int clickHeight ;		// クリック範囲の高さ
	int _mapwidth ;				// マップ幅実数
	int mapWidth { get { return _mapwidth ; } }
	// 動作用

	// マウス移動計算用
	System.Drawing.Point memo ;

	// デバッグ表示するか
	bool subDrawOn ;

	// 縦表示か
	public bool HeightMode ;

	public MapFarderOld () {
		this.DoubleBuffered = true ;
		// Set before mapWidth is known; NumChanged has no subscribers yet.
		this.Num = 100 ;
		this.drawX = 10 ;
		this.lineHeight = 5 ;
		this.clickHeight = 13 ;
		this.Len = 15 ;

		this.MouseDown += new MouseEventHandler( Ferder_MouseDown ) ;
		this.Paint += new PaintEventHandler( Ferder_Paint ) ;
		this.SizeChanged +=new EventHandler( Ferder_SizeChanged ) ;
		this.DoubleClick += (s,e) => { JustFit() ; } ; 
	}

	private void Ferder_SizeChanged ( object sender , EventArgs e ) {

		if( !HeightMode ) {
			// Example: a Width of 220 with drawX 10 gives mapWidth 200. A Height of 30 gives drawY
			// 15-2 = 13, and the decrement below makes it 12.
			this.drawY = this.Size.Height / 2 - lineHeight / 2 ;
			this._mapwidth = this.Width - drawX * 2 ;
		}else {
			this.drawY = this.Size.Width / 2 - lineHeight / 2 ;
			this._mapwidth = this.Height - drawX * 2 ;
		}
		drawY -- ;
	}

	public event EventHandler NumChanged ;

	// ■プロパティ

	// バーのポジションはここを操作して
	// 各表示間合わせのためにゲット認めてほしいかも
		public float Num {
		get { return num / 100f ; }
		// Clamps Len, not num, through NumAdjust, and raises NumChanged; unlike SecretNum it does
		// not repaint.
		set {
			num = (int) ( value * 100 ) ;
			NumAdjust() ;

			if( NumChanged != null ) { NumChanged( this , EventArgs.Empty ) ; }
		}
		}

	// マップのサイズ（横）表示サイズ/倍率はここ
	// Lenゲットは他方とのサイズ調整にのみ使うこと
	public float Ratio { get { return (float) ( Math.Max ( Len , 1 ) / mapWidth ) ; } }

	// Num値のゾーン作って使いなさい
	public float SecretNum {
		// Sets the position without raising NumChanged, then repaints.
		set {
			num = (int) ( value * 100 ) ;
			NumAdjust() ;
			this.Invalidate() ;
		}
	}

	// ■制御系
	void Ferder_MouseDown ( object sender , MouseEventArgs e ) {

		// The move and up handlers are attached on every press.
		memo = new System.Drawing.Point( e.X , e.Y ) ;
		this.MouseMove += new MouseEventHandler( Ferder_MouseMove ) ;
		this.MouseUp += new MouseEventHandler( Ferder_MouseUp ) ;
	}

	void Ferder_MouseUp ( object sender , MouseEventArgs e ) {
		// A new delegate with the same target and method compares equal, so this detaches the
		// handler added in MouseDown.
		this.MouseMove -= new MouseEventHandler( Ferder_MouseMove ) ;
	}

	// マウス移動に伴うマップ移動
	void Ferder_MouseMove ( object sender , MouseEventArgs e ) {

		float DifX = e.X - memo.X ;
		float DifY = e.Y - memo.Y ;

		// ズームと横と分ける
		float up = DifY ;
		// The horizontal drag becomes a percent of mapWidth: 20 px of 200 gives 10. HeightMode
		// swaps the axes and negates the new vertical part.
		float right = DifX / mapWidth * 100 ;

		if( HeightMode ) {
			float temp = up ;
			up = -right ;
			right = temp ;
		}

		 // 上はズームアウトで、下はズームイン - 縦でマップ移動
		this.Len -= (int)( up / mapWidth * mapflex ) ;	
		// Len is changed first so the Num setter's NumAdjust clamps it within the same move.
		this.Num += right ;

		//隅っこマウス移動
		var point = this.SideMouse_Move( e.X , e.Y ) ;
		// The next move is measured from this point, so each change is incremental.
		memo = point ;
		this.Refresh() ;
	}

	private System.Drawing.Point SideMouse_Move ( int X , int Y ) {

		int memX , memY ;
		System.Drawing.Point memP ;

		var point = Cursor.Position ;
		memX = point.X ;
		memY = Cursor.Position.Y ;

		// When the screen cursor is within 3 px of the left or top edge, the stored point is
		// shifted by 2.
		if( memX < 3 ) { X += 2 ; }
		if( memY < 3 ) { Y += 2 ; }

		memP = new System.Drawing.Point( X , Y ) ;

		return memP ;
	}

	// #######################################################
	// ■描画系
	void Ferder_Paint( object sender , PaintEventArgs e ) {
		var g = e.Graphics ;

		bool over = mapWidth < Len ;
		int len = (int) Len ;
		int clickHeight = this.clickHeight ;
		// Centres the click band on the line: drawY 12, lineHeight 5 and clickHeight 13 give 12 +
		// 2 - 6 = 8.
		int clickPosY = drawY + lineHeight / 2 - clickHeight / 2 ;
		// Percent to pixels: LeftNum 25 with mapWidth 200 gives 50.
		int position = (int) ( mapWidth * ( LeftNum / 100f ) ) ;

		Rectangle centerRect = new Rectangle( drawX , clickPosY , mapWidth , clickHeight ) ;
		Rectangle map = new Rectangle( drawX , drawY , mapWidth , lineHeight ) ;
		// ズームしてない時は何も表示しない
		Rectangle space = new Rectangle( 0 , clickPosY , 0 , clickHeight ) ;

		// Rewrites position, len and space through ref before white is built; in the over case it
		// also writes left to the status label.
		this.__SetRectInfo( over , ref position , ref len , ref space ) ;
		Rectangle white = new Rectangle( drawX + position , clickPosY , len , clickHeight ) ;

		if( HeightMode ) {
			map = map.SpinXY() ;
			centerRect = centerRect.SpinXY() ;
			white = white.SpinXY() ;
			space = space.SpinXY() ;
		}

		Drawing.__DrawFerder( g , over , centerRect , white , map , space ) ;

		// デバッグ表示
		if( subDrawOn ) {
			Drawing.DebugDraw( g , this ) ;
		}
	}

	private void __SetRectInfo ( bool over , ref int left , ref int w ,
			ref Rectangle space ) {

		if( over ) {
			left = (int)( mapWidth * ( -LeftNum / 100f ) * ( mapWidth / Len ) ) ;
			w = (int)( mapWidth * ( mapWidth / Len ) ) ;
			IceForm.State.Text = left.ToString() ;
		}else {

			int L = (int)this.LeftNum ;
			int R = (int)this.RightNum ;
			// Same rule as MapFarder: LeftNum -10 on a 200 px map gives a 20 px strip at the left,
			// and white starts 20 px further right.
			if( L < 0 ) {
				int W = (int)( mapWidth * ( -LeftNum / 100f ) ) ;
				space = new Rectangle( drawX , space.Y , W , space.Height ) ;
				left = left + W ;

			}else if( 100 < R ) {
				int W = (int)( mapWidth * ( ( RightNum - 100f ) / 100f ) ) ;
				space = new Rectangle( drawX + mapWidth - W , space.Y , W , space.Height ) ;
				left = left - W ;
			}
		}
	}

	// ■数値やサイズを調整する－描画系外－
	void NumAdjust() {
		// Only Len is clamped here; num is not bounded.
		if( Len < mapWidth * minRatio ) { Len = mapWidth * minRatio ; }
		if( Len > mapWidth * maxRatio ) { Len = mapWidth * maxRatio ; }
	}

	// ####################################################
	// ■オペレーション

	// マップ左端のNumValue値 - 書き込み不可
	public float LeftNum { get { return ( num - (int)( len * LenCenter / mapWidth * 100 ) ) / 100f ; } }
	/// <summary>
	/// With num 5000, len 1500, mapWidth 200 and LenCenter 0.5, each half comes to 375 hundredths.
	/// That gives LeftNum 46.25 and RightNum 53.75, a window 7.5 percent wide.
	/// </summary>
	public float RightNum { get { return ( num + (int)( ( len * ( 1 - LenCenter ) ) / mapWidth * 100 ) ) / 100f ; } }

	// ★キャンセル的－バーの長さを最小に戻し、位置は左にぴったりする
	public void JustFit () {
		// Len equal to mapWidth plus NumSetMinFit puts the left edge at 0.
		this.Len = mapWidth ;
		NumSetMinFit() ;
		this.Invalidate() ;
	}

	// 横から来たズーム値と使う
	public void WidthToRatio ( float ratio ) {

		// The left edge is captured before Len changes and restored after, so zooming keeps that
		// edge in place.
		float before = LeftNum ;
		this.Len = mapWidth * ratio ;

		NumSetFromLeft_Secret( before ) ;

		this.Invalidate() ;
	}

	// 数値がぴったり合うように調整する
	public void NumSetMinFit () {
		// Puts LeftNum at 0: Len 200 with mapWidth 200 gives N = 50.
		float N = 100 * ( Len * LenCenter / mapWidth ) ;
		this.Num = N ;
	}

	// 左から来た値でセットする
	public void NumSetFromLeft_Secret ( float left ) {
		// temp is the left part of the window in Num units, since len is hundredths; the sum is
		// cut to a whole number before SecretNum.
		float temp = len * LenCenter / mapWidth ;
		SecretNum = (int)( left + temp ) ;
	}

	// ジャストフィットへ
	void JustFitHandler ( object s , EventArgs e ) {
		JustFit() ;
	}
}

}
