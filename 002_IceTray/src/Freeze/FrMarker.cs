/*
 * Paints the freeze view's markers. ViewFrameDraw fills the marker for a MapPoint, shaping it by
 * pane. SubView overlays the selection rectangle, the move target, or the length handles of the
 * bar under the mouse. The static SerectCorner and Serect are shared with FrClicker, which
 * rebuilds Serect from the corner while dragging.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using IceTray.Datas;
using IceTray.Freeze;
using IceTray.OnView;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.Rawser.Remad;

namespace IceTray.Freeze
{
	/// <summary>フリーズを表示するクラス</summary>
	internal static class FrMarker
	{
		public static Point SerectCorner ;
		public static Rectangle Serect ;

		///<summary>指定された整礎点へ描く</summary>
		public static void ViewFrameDraw( Graphics g , Freezer fr , PointF zero , PointF zoom , MapPoint point , Brush Br , int len = 1 )
		{
			float left = FreezeSize.DrawX;
			float top = FreezeSize.DrawY;
			float x = zero.X;
			float y = zero.Y;

			// x and y advance by zoomed frame slots and row height only for panes that have frames
			// or rows.
			if ( point.IsRightMap )
				x += ( FreezeSize.FrameW + FreezeSize.SpaceW ) * zoom.X * point.Frame;

			if ( point.IsUnderMap )
				y += ( RawRowAnalyze.DrawHeightPoint( fr.Raw , point.Row ) * zoom.Y );

			// len widens only the Content marker, to that many frames.
			float wid = FreezeSize.FrameW * len ;
			float hei = FreezeSize.MarkH * zoom.Y ;

			switch ( point.Map )
			{
				case MapName.Content :
					g.FillRectangle( Br , x , y , wid * zoom.X , hei );
					return;

				case MapName.Head :
					g.FillRectangle( Br , left , y , FreezeSize.HeadW , hei  );
					return;

				case MapName.Compo :
					// Compo clears any clip, then draws a 6-pixel bar centred on the frame across
					// the full height.
					g.ResetClip();
					x += ( ( wid * zoom.X ) / 2f ) - 3;
					g.FillRectangle( Br , x , top , 6 , fr.Height );
					return;

				case MapName.Top :
					g.FillRectangle( Br , left , top , FreezeSize.HeadW , FreezeSize.MapCompoH / 2 );
					return;
			}
		}

		///<summary>MouseOn操作無いの整礎操作を行ってる時の表示周り</summary>
		public static void SubView( Graphics g , Freezer fr , PointF draw , PointF zoom )
		{
			// Priority is a non-empty selection rectangle first, then the move target (5 frames
			// wide, only when its row differs from MoveMode.MemoRow), then the handles of the bar
			// under the mouse.
			if ( Serect != Rectangle.Empty )
				g.DrawRectangle( DrawToolI.Pen , Serect );
			else if ( Freezer.ClickMode == CMode.Moving && fr.IsContentOn )
			{
				MapPoint md = MoveMode.GetMovingPoint( fr.MemoPoint );
				if ( md.Row != MoveMode.MemoRow )
				{
					ViewFrameDraw( g, fr, draw, zoom, md, DrawToolI.FMarkG, 5);
				}
			}
			else if ( IceForm.MoveSystemOn )
			{
				CubePrime onCut = fr.GetOperate( Para.MouseOn ) as CubePrime;
				if ( onCut != null )
					_LenRectsDraw( g , onCut.ContRect );
			}
		}

		private static void _LenRectsDraw( Graphics g , Rectangle parent )
		{
			int hei = parent.Height;
			// Each handle is a square of the bar's height, capped at half the bar's width so the
			// two never overlap. Both are stored in the shared MoveMode.MoveRects.
			int wid = ( hei < ( parent.Width / 2 ) ) ? hei : parent.Width / 2;
			MoveMode.MoveRects[0] = new Rectangle( parent.Left , parent.Top , wid , hei );
			MoveMode.MoveRects[1] = new Rectangle( parent.Right - wid , parent.Top , wid , hei );

			
		    // The right handle switches to MoveBrush while a length drag is in progress.
		    bool ok = ( Freezer.ClickMode == CMode.LenChangeDrag);
            if (ok)
                g.FillRectangle(DrawToolI.MoveBrush, MoveMode.MoveRects[1]);
            else
                g.FillRectangle(DrawToolI.OnPointBrush, MoveMode.MoveRects[1]);
			g.FillRectangle( DrawToolI.OnPointBrush, MoveMode.MoveRects[0] );
			g.DrawRectangles( DrawToolI.RedPen, MoveMode.MoveRects );
		}


		public static void CompoMarkerSet( RawBar rw , int f )
		{
			// Toggles a marker at frame f, then drops any marker outside 0..Len-1, including f
			// itself if it was out of range.
			List<int> marks = rw.CMarkers;
			if ( marks.Contains( f ) ){
				marks.Remove( f );}
			else
				marks.Add( f );
			//範囲外のマーカーをチェックして消す
			marks.RemoveAll(( int m ) => { return ( m < 0 || ( rw.Len - 1 ) < m ); });

		}

	}
}
