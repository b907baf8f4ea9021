/*
 * A PrimeFarder variant that acts as a zoom/map bar. Len is the window width on the same pixel
 * scale as mapWidth; IsMapOver is true when the window is wider than the map, and both painting
 * and rectangle layout switch on it. A vertical drag changes Len through MouseMove_Ups. NumAdjust
 * then clamps Len to MinRatio..MaxRatio times mapWidth and clamps Num to bounds taken from
 * NumFromSideNum. Paint_Adjust reshapes the white and space rectangles before Paint_MyFarder draws
 * them.
 */
using System;
using System.Linq;
using System.Drawing ;
using System.Windows.Forms ;

namespace IceTray.Parts {
	// ★マップ版
internal class MapFarder : IceTray.Parts.PrimeFarder {

	// ■データ####################################

	// ・ウィンドウ比
	private int len ;
	protected override float Len {
		// Stored as whole hundredths: setting 12.345 keeps 1234, which reads back as 12.34.
		get { return len / 100f ; }
		set { len = (int) ( value * 100 ) ; }
	}

	// ・他制御機能
	private bool IsMapOver { get { return mapWidth < Len ; } }
	public float MinRatio { get ; set ; }
	public float MaxRatio { get ; set ; }
	public int MapFlex { get ; set ; }

	// ・コンストラクタ
	public MapFarder ( ) {
		// 1500 hundredths gives a starting Len of 15.
		this.len = 1500 ;
		this.DoubleClick += (s,e) => { JustFit() ; } ; 

		this.MinRatio = 0.05f ;
		this.MaxRatio = 3 ;
		this.MapFlex = 100 ;
	}

	// ■描画系#######################################

	// ・調整
	protected override void Paint_Adjust( ref Rectangle white , ref Rectangle space ) {

		// Window inside the map: an overhang past either end becomes the space strip. With
		// mapWidth 200 and LeftNum -10, W = 20, and white moves right by 20.
		if( !IsMapOver ) {

			int R = (int)this.RightNum ;
			int L = (int)this.LeftNum ;
			if( L < 0 ) {
				int W = (int)( mapWidth * ( -LeftNum / 100f ) ) ;
				space = new Rectangle( drawX , space.Y , W , space.Height ) ;
				white.X += W ;

			}else if( 100 < R ) {
				int W = (int)( mapWidth * ( ( RightNum - 100f ) / 100f ) ) ;
				space = new Rectangle( drawX + mapWidth - W , space.Y , W , space.Height ) ;
				white.X -= W ;
			}
		}else {
			// Window wider than the map: white is scaled by mapWidth/Len. With mapWidth 200, Len
			// 400 and LeftNum -25, left = 25 and w = 100. When both ends overhang, the second
			// check replaces the first.
			int left = (int)( mapWidth * ( -LeftNum / 100f ) * ( mapWidth / Len ) ) ;
			int w = (int)( mapWidth * ( mapWidth / Len ) ) ;

			if( left < 0 ) {
				space = new Rectangle( drawX + left , space.Y , -left , space.Height )	;
			}
			if( mapWidth < left + w ) {
				space = new Rectangle( drawX + mapWidth , space.Y , left + w - mapWidth , space.Height ) ;
			}
			white = new Rectangle( drawX + left , white.Y , w , white.Height ) ;
		}
	}

	// ・描画
	protected override void Paint_MyFarder( Graphics g , Rectangle centerRect ,
			Rectangle white , Rectangle map , Rectangle space ) {

		g.FillRectangle( Drawing.BrLine , centerRect ) ;

		if( !IsMapOver ) {
			Paint_Inner( g , centerRect , white , map , space ) ;
		}else {
			Paint_Outer( g , centerRect , white , map , space ) ;
		}
	}

	// 枠内
	private void Paint_Inner( Graphics g , Rectangle centerRect ,
			Rectangle white , Rectangle map , Rectangle space ) {

		// The clip is used only when there is an overhang, so map and white are not filled over
		// the space strip.
		bool spaceOn = space.Width > 0 ;

		// 枠表示外を消去
		if( spaceOn ) {
			var reg = new Region() ;
			reg.Exclude( new Region( space ) ) ;
			g.Clip = reg ;
		}

		g.FillRectangle( Drawing.BrNoSite , map ) ;
		g.FillRectangle( Drawing.BrSite , white ) ;

		if( spaceOn ) {
			g.ResetClip() ;
		}

		g.DrawRectangle( Drawing.ThePen , white ) ;
	}

	// 枠外
	private void Paint_Outer( Graphics g , Rectangle centerRect ,
			Rectangle white , Rectangle map , Rectangle space ) {

		bool spaceOn = space.Width > 0 ;

		g.FillRectangle( Drawing.BrSite , white ) ;
		if( spaceOn ) { g.FillRectangle( Drawing.BrNoSite , space ) ; }
		g.DrawRectangle( Drawing.GrayPen2 , white ) ;
		g.DrawRectangle( Drawing.ThePen , map ) ;
	}


	// ■マウス移動■###############################

	// 上はズームアウトで、下はズームイン - 縦でマップ移動
	protected override void MouseMove_Ups( float up , ref float N ) {
		// A drag of up = 20 with mapWidth 200 and MapFlex 100 lowers Len by 10; the int cast turns
		// moves under 2 px into 0.
		Len -= (int) ( up / mapWidth * MapFlex ) ;
	}

	// 数値調整
	protected override void NumAdjust() {

		// サイズフィッティング
		if( Len < mapWidth * MinRatio ) { Len = mapWidth * MinRatio ; }
		// The max check runs after the min check, so MaxRatio wins if the two ratios cross.
		if( Len > mapWidth * MaxRatio ) { Len = mapWidth * MaxRatio ; }

		// マップはみ出し制御
		float min = NumFromSideNum( 0 , 0.9f ) ;
		float max = NumFromSideNum( 100 , 0.1f ) ;

		// Num is pulled back into the range given by the two NumFromSideNum results.
		if( Num < min ) { SecretNumSet( min , true ) ; }
		if( Num > max ) { SecretNumSet( max , true ) ; }
	}


	// ■オペレーション■########################

	// 比
	// 表示幅１あたりのバー幅
	public float Ratio {
		// Len is floored at 1 before dividing; Len 300 with mapWidth 200 gives 1.5.
		get { return (float)( Math.Max( Len , 1 ) / mapWidth ) ; } }

	// ★キャンセル的－バーの長さを最小に戻し、位置は左にぴったりする
	public void JustFit () {
		this.Len = mapWidth ;
		NumSetMinFit() ;
		this.Invalidate() ;
	}

	// 横から来たズーム値と使う
	public void WidthToRatio ( float afterR ) {

		// Scales the left edge by the zoom change so it keeps its relative place: Ratio 1, afterR
		// 2 and LeftNum 10 give m = 20.
		float de = afterR / Ratio ;
		float m = LeftNum * de ;	// ズーム後、左隅はどの位置の値になるか？

		Len = mapWidth * afterR ;
		NumSetFromLeft_Secret( m ) ;
	}

	// 数値がぴったり合うように調整する
	public void NumSetMinFit () {
		float N = NumFromSideNum( 0 , 0 ) ;
		Num = N ;
	}

	// 左から来た値でセットする
	public void NumSetFromLeft_Secret ( float left ) {
		float N = NumFromSideNum( left , 0 ) ;
		// Uses SecretNumSet, not the Num property, then repaints on its own.
		SecretNumSet( N , false ) ;
		this.Invalidate() ;
	}

	// ジャストフィットへ
	void JustFitHandler ( object s , EventArgs e ) {
		JustFit() ;
	}
}

}
