/*
 * Turns mouse positions on the freeze view into MapPoint values and reacts to mouse moves and
 * clicks. GetFramePoint picks the pane from the raw mouse position against the content corner. For
 * panes that have them, it fills in the frame from the zoom-corrected x and the row from the
 * zoom-corrected y. The move handlers update the selection rectangle or the view point and request
 * a redraw, and AnotherModeCheck routes head clicks to the source menu when source mode is on.
 */
using System.Windows.Forms;
using System.Drawing;

using IceTray.OnView;
using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.Datas;

namespace IceTray.Freeze
{
	/// <summary>Freeze用シングルトンクリック反応クラス</summary>
	internal static class FrClicker
	{
		public static MapPoint GetFramePoint( Freezer fr , Point mouse )
		{
			//コンテンツ内はマウスポイントからフレーム数を算出
			PointF pa = fr.LocatPoint();
			Point Content = FreezeSize.ContentPoint;
			PointF zoom = fr.GetZoom;

			//引き伸ばされている場合はその倍率で割る。
			int x = ( int )( ( mouse.X - pa.X ) / zoom.X );
			int y = ( int )( ( mouse.Y - pa.Y ) / zoom.Y );

			MapPoint point = _MapAssign2( mouse , Content );

			if ( point.IsRightMap ){
				int frame = _GetFrame( x );				//コンテンツの頭を0として カットがのってる大体のフレーム数。cut.CFrameの値ではない。
				point.Frame = frame ;}

			if ( point.IsUnderMap ){
				int row = FramePointAnalyze.GetRow( fr.Raw , y );
				point.Row = row ;}

			return point ;
		}

		///<summary>マウスの位置からどの欄がクリックされたかを判定する</summary>
		private static MapPoint _MapAssign2( Point mouse , Point content )
		{
			MapPoint ans = new MapPoint();

			//y座標が下方にずれてるまたは等しければ下の欄
			if ( mouse.Y < content.Y ){

				if ( mouse.X < content.X ) ans = new MapPoint( MapName.Top );
				else ans = new MapPoint( MapName.Compo );
			}
			else{

				//x座標が左方にずれていたら左
				if ( mouse.X < content.X ) ans = new MapPoint( MapName.Head ) ;
				else ans = new MapPoint( MapName.Content );
			}

			return ans ;
		}

		///<summary>指定された位置から実際の欄上の座標に変更</summary>
		private static int _GetFrame( int x )
		{
			// Each frame slot is FrameW plus SpaceW wide. Integer division truncates toward zero,
			// so a negative x is moved down one: with slot width 10, x 25 gives 2 and x -3 gives
			// -1.
			int frw = FreezeSize.FrameW + FreezeSize.SpaceW ;
			int ff = x / frw ;
			if ( x < 0 ) ff-- ;
			return ff;
		}

		#region MOVES

		///<summary>Free主に整礎マーカー移動中に呼び出される</summary>
		public static void OnMove_Select( MouseEventArgs e , RawBar top )
		{
			int x = e.X;
			int y = e.Y;
			// The rectangle is normalized to non-negative width and height, taking the corner as
			// origin when the mouse is left of or above it. Selection is applied only once a side
			// exceeds 7 pixels, but the rectangle and the redraw update on every move.
			int lenX = FrMarker.SerectCorner.X - x;
			int lenY = FrMarker.SerectCorner.Y - y;
			if ( lenX < 0 )
			{
				x = FrMarker.SerectCorner.X;
				lenX = -lenX;
			}
			if ( lenY < 0 )
			{
				y = FrMarker.SerectCorner.Y;
				lenY = -lenY;
			}
			FrMarker.Serect = new Rectangle( x , y , lenX , lenY );

			if ( lenX > 7 || lenY > 7 )
				RawSub.Select( top , FrMarker.Serect );

			IceForm.ReFree(ViewReflect.Freeze);
		}

		///<summary>IceForm.MoveSystemOnがＯＮのときは呼び出される</summary>
		public static void OnMove_Lock( MouseEventArgs e , Freezer fr )
		{
			Point mouse = new Point( e.X , e.Y );
			MapPoint point = GetFramePoint( fr , mouse );
			MapPoint neo = fr.ViewPoint;
			// Only the frame of the current view point changes, and only when both it and the
			// mouse are in a pane with frames.
			if ( neo.IsRightMap && point.IsRightMap )
			{
				neo.Frame = point.Frame;
				fr.ViewPoint = neo;
				IceForm.ReFree(ViewReflect.Freeze);
			}
		}

		#endregion MOVE ( Move )

		#region Other

		///<summary>指定されたマークセットのどちらかにそのポイントを入れる。</summary>
		public static void MarkersSetUp( Freezer fr , MapPoint dog )
		{
			// Content sets both markers; Top and Head set only the operate point, Compo only the
			// view point, and None changes nothing.
			switch ( dog.Map )
			{
				case MapName.Top : fr.OperatePoint = dog ; break ;
				case MapName.Head : fr.OperatePoint = dog ; break ;
				case MapName.Compo : fr.ViewPoint = dog ; break ;
				case MapName.Content : fr.OperatePoint = dog ; fr.ViewPoint = dog ; break ;
			}
		}

		///<summary>コア以下、フレームマークの操作動作 まだ手をつけていない分担がないか　または
		///SourcerModeがｏｎならばそりゃ</summary>
		internal static bool AnotherModeCheck(MapPoint map, MouseButtons click, RawBar top)
		{
			//ソースモードです。
			if ( IceForm.SourcerMode && map.Map == MapName.Head )
			{
				RawBar rw = top.GetOperateRaw( map );
				if ( rw == null ) return false;
				return _SourceMode( click, rw );
			}
			return false;
		}

		///<summary>SourcerModeがONの時の動作</summary>
		private static bool _SourceMode( MouseButtons click , RawBar rw )
		{
			ContextMenuStrip cs;
			bool right = ( click == MouseButtons.Right );

			//Boolの演算がパフォーマンスうんぬんを引き起こすと意味ないので簡潔化する。

			if ( click == MouseButtons.None ){
				SourceData srcDt = rw.ThisSource;
				if ( srcDt == null )
					right = true;				//ツマミ右メニュー扱い
				else{
					srcDt.SourceView( rw.HeadRect , IceForm.Free );
					return true;}}				//有効なのが入っていればそれを表示して終了

			if ( right ){
				// The menu from IceForm.ClearMenu is filled by MenuRS.Source and shown below the
				// bar's head rectangle.
				cs = IceForm.ClearMenu;
				MenuRS.Source( cs , rw , true );
				GeneralO.Extend_Cms.Show_RectUnder( cs , rw.HeadRect , IceForm.Free );
				return true ;}				//事前クリア後にツマミＲメニューを構築して表示

			// Left and other buttons are not handled here and return false.
			return false;//終了
		}


		#endregion		Other
	}
}
