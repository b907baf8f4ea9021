/*
 * Draws cross lines over a row of bars and builds the per-frame boolean tracks those lines are
 * computed from. ContentDraw_CrossDraw flattens nested line joints into a flat bar list and
 * expands both that list and the parents into one entry per frame for the cross and view states.
 * It then walks the cross track, and for each run InSideCrossCheck finds where the run stops on
 * each side before CrossDraw_LineDraw draws it. GetCheckLens builds the same tracks for outside
 * callers, and CrossRatio turns a frame position into a fraction of a length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;

namespace IceTray.Freeze
{
	///<summary>カットのタグと言うか、クロス等を描く</summary>
	internal static class CrossFade
	{

		///<summary>全体を描画するには描画方向の入力が必要なのでFrameColumnから</summary>
		public static void ContentDraw_CrossDraw( List<RawBar> parents , Graphics g )
		{
			if ( parents.Count == 0 )
				return ;
			List<RawBar> Raws = ToCubeLine( parents );			//このメソッドは内部で再帰呼び出しを行う。
			int Len = RawsLen( Raws );							//左右に回すバーの数だけカットを返すので、既知であるべき
			int Test = RawsLen( parents );

			// The flattened bars must add up to the same frame count as the parents, because both
			// are laid onto arrays of length Len; a mismatch throws.
			if ( Len != Test )
				throw new Exception() ;

			// Code 0 gives the cross track and 1 the view track. Each frame is true where either
			// the parent bar or the flattened bar covering that frame has the state.
			bool[] CrossLine = ToStateBools( parents , Raws , Len , 0 );	//呼び出しの際にターンバーなどのケアを済ませておく
			bool[] ViewLine = ToStateBools( parents , Raws , Len , 1 );

			// A cross frame lets CrossDraw_Prepare move i to the frame where the run ends, which
			// is always past i; any other frame advances by one.
			for ( int i = 0 ; i < CrossLine.Length ; )
			{
				if ( CrossLine[i] )
					CrossDraw_Prepare( Raws , Len , g , CrossLine , ViewLine , ref i );
				else
					i++;
			}
		}

		///<summary>[F,] 1くくりの線を取ってくる用</summary>
		private static void CrossDraw_Prepare( List<RawBar> Raws , int Len , Graphics g , bool[] CrossLine , bool[] ViewLine , ref int i )
		{
			// Scans right and then left from i without wrapping, and moves i to the right scan's
			// stop frame so a run is drawn once. Example: with CrossLine [F,T,T,F] and i 1, the
			// right scan stops at 3 and the left scan at 0, so i becomes 3.
			bool SideView ;
			int SideFrame , len ;
			InSideCrossCheck( CrossLine , ViewLine , i , true , false , out SideView , out SideFrame , out len , Len );
			bool SideViewL ;
			int SideFrameL , lenL ;
			InSideCrossCheck( CrossLine , ViewLine , i , false , false , out SideViewL , out SideFrameL , out lenL , Len );
			CrossDraw_LineDraw( Raws , g , SideView , SideViewL , SideFrame , SideFrameL , Len );

			i = SideFrame ;
		}

		///<summary> [F,] GetLinePointと合わせてクロスの俵サイズ表示「┅」 </summary>
		private static void CrossDraw_LineDraw( List<RawBar> Raws , Graphics g , bool RV , bool LV , int RF , int LF , int Len )
		{
			if ( Raws.Count == 0 )
				throw new Exception();

			// By default the line spans from the first bar's left edge to the last bar's right
			// edge, using the first bar's top and bottom.
			int LP = Raws[0].ContRect.Left;
			int RP = Raws[Raws.Count - 1].ContRect.Right;
			int T = Raws[0].ContRect.Top;
			int B = Raws[0].ContRect.Bottom;

			#region AroundOpen

			// A right stop frame inside 0..Len-1 pulls the right end to the left edge of the bar
			// RawSrch.Index returns for it. A stop at -1 or Len, where the scan ran off the end,
			// keeps the full extent.
			if ( RF > -1 && RF < Len ){
				int cross = RawSrch.Index( Raws , RF , false , out RF );
				if ( cross > -1 ){
					RP = Raws[cross].ContRect.Left ;}}

			// Likewise, a left stop frame pulls the left end to that bar's right edge.
			if ( LF > -1 && LF < Len ){
				int cross = RawSrch.Index( Raws , LF , false , out LF );
				if ( cross > -1 ){
					LP = Raws[cross].ContRect.Right ;}}

			#endregion

			Pen pen = new Pen( CCDraw.CrossLineColor( 255 ) , 2f );
			// When neither stop frame is in the view track, a horizontal line is drawn at
			// mid-height. Otherwise each viewed side gets one diagonal, so two viewed sides draw
			// an X.
			if ( !RV && !LV ){
				int c = ( T + B ) / 2;
				g.DrawLine( pen , LP , c , RP , c );}
			else{if ( RV ){
					g.DrawLine( pen , RP , T , LP , B );}
				if ( LV ){
					g.DrawLine( pen , LP , T , RP , B );}}
			pen.Dispose();
		}

		///<summary> クロスでとって来た最初の一本を求める。 </summary>
		public static void GetCheckLens( RawBar rw , int row , out bool[] CrossLine , out bool[] LeftLine , out bool[] ViewLine )
		{
			// The frame count comes from rw's joint bars. A table line also merges the cross raws
			// of the given row, while other bars use only the parents' own states; code 2 yields
			// the left track.
			List<RawBar> Parents = rw.GetRaws( Rawser.RawsMode.Joint );
			int Len = RawsLen( Parents );
			if ( rw.IsTableLine )
			{
				RawSearchInfo rs = rw.RSInfo( true );
				List<RawBar> Raws = rw.GetCrossRaws( row , rs );
				CrossLine = ToStateBools( Parents , Raws , Len , 0 );
				LeftLine = ToStateBools( Parents , Raws , Len , 2 );
				ViewLine = ToStateBools( Parents , Raws , Len , 1 );
			}
			else
			{
				CrossLine = ToStateBools( Parents , Len , 0 );
				LeftLine = ToStateBools( Parents , Len , 2 );
				ViewLine = ToStateBools( Parents , Len , 1 );
			}
		}

		#region	用後boolの取得系。

		///<summary> 一連の計算に使うコンポタグ用boolを配列で取得s </summary>
		///<param name="Code"> 0でクロス、1でノーマル、2で左 </param>
		private static bool[] ToStateBools( List<RawBar> Raws , int Len , int Code )
		{
			// Each bar writes its state into as many consecutive slots as its Len. Writing stops
			// at Len, so bars past the end are dropped and unreached slots stay false. Example:
			// bars of Len 2 (cross) and 3 (not cross) with Len 5 give [T,T,F,F,F]. An unknown Code
			// gives all false.
			bool[] LineCrosses = new bool[Len];
			int i = 0;
			for ( int ri = 0 ; ri < Raws.Count; ri++ )
			{
				bool OnBool = false;
				if ( 0 == Code ) OnBool = Raws[ri].IsCross;
				else if ( 1 == Code ) OnBool = Raws[ri].IsNormal;
				else if ( 2 == Code ) OnBool = Raws[ri].IsLeft;
				int len = Raws[ri].Len;
				for ( int c = 0 ; c < len && i < LineCrosses.Length ; i++ , c++ )
					LineCrosses[i] = OnBool;
			}
			return LineCrosses;
		}

		private static bool[] ToStateBools( List<RawBar> Parents , List<RawBar> Raws , int Len , int Code )
		{
			// Both lists are expanded to the same length and combined with OR per frame.
			bool[] Parent = ToStateBools( Parents , Len , Code );
			bool[] Raw = ToStateBools( Raws , Len , Code );
			bool[] Olth = new bool[Len];
			for ( int i = 0 ; i < Olth.Length ; i++ )
				Olth[i] = ( Parent[i] || Raw[i] );
			return Olth;
		}

		///<summary> 横に続く線のヘッドから見られているものかをチェック </summary>
		///<param name="StateLine">ロックと呼ばれる横線。これをみて検知を停止する。</param>
		/// <param name="ViewLine">ロックと呼ばれる横線が将校絵の始まりなのか終わりなのかの判定用グラフ</param>
		///<param name="f"> 左右繋ぎとしてみるカットの列 </param>
		///<param name="next"> 右の連を見るか左の連を見るか </param>
		///<param name="loopOK"> 数珠つなぎ全体でレート者を見る場合ループはいらない </param>
		///<param name="SideView"> マネっこボタンで入るかどうか</param>
		///<param name="SideFrame"> 次カット連のフレーム数</param>
		///<param name="len"> f からの絵の距離</param>
		public static void InSideCrossCheck( bool[] StateLine , bool[] ViewLine , int f , bool next , bool loopOK ,
			out bool SideView , out int SideFrame , out int len , int Len )
		{
			// Steps one frame at a time from f until it meets a frame that is false in StateLine,
			// keeping that frame's ViewLine value; coming back to f also stops. Running past an
			// end stops at -1 or StateLine.Length, unless loopOK wraps the scan to the other end.
			SideView = false;
			SideFrame = -1;
			len = 0;
			int i = f;
			while ( true )
			{
				if ( next ) i++;
				else i--;
				if ( i == f ) break;
				if ( i < 0 || StateLine.Length <= i )
				{
					if ( !loopOK ) break;
					if ( next ) i = -1;
					else i = StateLine.Length;
				}
				else
					if ( !StateLine[i] )
					{
						SideView = ViewLine[i];
						break;
					}
			}
			SideFrame = i;
			// len is the distance walked, and after a wrap the raw difference is negative, so Len
			// is added. Example: with Len 10 and f 8 scanning right, the scan stops at 2 after
			// wrapping; len is 2 - 8 = -6, then -6 + 10 = 4.
			if ( next ) len = ( i - f );
			else len = ( f - i );

			if ( len < 0 )
				len = ( Len + len );
			if ( len < 0 )
				throw new Exception();
		}

		#endregion
		
		///<summary> フレームの合計値を出す </summary>
		private static int RawsLen( List<RawBar> Raws )
		{
			// Sum of Len over all bars, 0 for an empty list.
			int lens = 0;
			foreach ( RawBar ds in Raws )
				lens += ds.Len;
			return lens;
		}

		///<summary> クロスを構築して返す </summary>
		private static List<RawBar> ToCubeLine( List<RawBar> raws )
		{
			//ロックにロックが入っているなんてことは無い!
			List<RawBar> Raws = new List<RawBar>();
			// Each line joint is replaced by its joint children, recursively, so the result holds
			// no JointRaw_Line. A JointRaw_Row at any depth throws.
			foreach ( RawBar rw in raws )
			{
				if ( rw is JointRaw_Line )
				{
					List<RawBar> Ras = rw.GetRaws( Rawser.RawsMode.Joint );
					List<RawBar> Lock = ToCubeLine( Ras );
					Raws.AddRange( Lock );
				}
				else if ( rw is JointRaw_Row )
					throw new Exception();
				else
					Raws.Add( rw );
			}
			return Raws;
		}

		/// <summary>USerF.Freeze内でのみ使用を許可</summary>
		///<param name="Center">中央で揃えるオプション o</param>
		///<param name="One">レートの選出フレーム  o</param>
		///<param name="len">マスターのフレーム数  o</param>
		///<param name="isRight">真ん中より右側にフレームがあるか。</param>
		///<summary> ０～１までの左右クロス倍率を返す。０と１は無しみたいな使い方をするように　最大細分数はDgtで書いてある </summary>
		public static float CrossRatio( bool Center , float One , float len , bool isRight , int frame , RawBar jr )
		{
			// Without Center the result is One / len. With Center, frame is reduced by whole bar
			// lengths to find the bar holding it, and One is shifted by that frame's distance to
			// the bar's centre: added when isRight, subtracted otherwise. Example: bar Len 5 and
			// frame 1 give ha 3 and a shift of 3 - 2 = 1. A frame past every bar leaves One
			// unchanged.
			if ( Center )
			{
				List<RawBar> Raws = jr.GetRaws( Rawser.RawsMode.Joint );
				foreach ( RawBar rw in Raws )
				{
					if ( rw.Len <= frame ) { frame -= rw.Len ; continue ; }
					float ha = ( rw.Len + 1 ) / 2f;
					if ( isRight ) One += ( ha - ( frame + 1 ) );
					else One -= ( ha - ( frame + 1 ) );
					break;
				}
			}
			return One / len ;
		}
	}
}
