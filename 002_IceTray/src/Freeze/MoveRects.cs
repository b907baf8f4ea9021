/*
 * Computes and draws the drop-target rectangles that belong to JointRaw lines. Set walks the
 * visible raws of a tray. It stores a rectangle from SetRect.GetContRectData in each
 * JointRaw.MoveRect when IsMoveDraw allows it, and Rectangle.Empty otherwise. Draw later outlines
 * each stored MoveRect with a usable size, then fills and outlines the rectangle of the item being
 * dragged. Set has to run before Draw, or Draw shows rectangles from an older layout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using IceTray.Raws;
using IceTray.Raws.Joint;



namespace IceTray.Freeze {
internal static class MoveRects {

	//****************************************

	/// <summary>矩形を再設定する</summary>
	/// <param name="draw">ＤＲＡＷ</param>
	/// <param name="sp">ＳＰＡＣＥ</param>
	public static void Set(
		Raws.Joint.JointPrime tray, PointF draw, int w, Size sp,
		PointF zoom) {

		//-------------------------
		// ラインのみ取得

		IEnumerable<Raws.Joint.JointRaw> jrs =
			from rw in tray.GetRaws(Rawser.RawsMode.Views)
			where rw as JointRaw != null
			select rw as JointRaw;

		//-------------------------

		foreach ( JointRaw jr in jrs ) {

			if ( IsMoveDraw(jr) ) {
				JointPrime jp = tray;
				// The route value from Para.X is passed less one, together with a fixed height of
				// 30 and a count of 1.
				var row = jp.GetRouteXY(jr, Para.X);
				var rx  = jp.GetRouteXY(jr, Para.Y);

				//-----------------

				jr.MoveRect =
					 SetRect.GetContRectData(
						draw.X, draw.Y, w, 30, sp.Width,
						zoom, row-1, 1
						);

			}
			else {
				// An empty rectangle has zero width, so Draw skips this line.
				jr.MoveRect = Rectangle.Empty;
			}

		}
	}


	//****************************************
	/// <summary>描画すべきか</summary>
	public static bool IsMoveDraw(JointRaw jr) {
		// With the global move switch off, no line gets a rectangle.
		if ( !IceForm.MoveSystemOn )	{ return false; }

		// Only lines directly under a TrayPrime qualify, and only when that parent or its own
		// parent is a freeze item.
		if ( jr.Parent is TrayPrime ) {

			if ( RawPrime.IsFreezeItem(jr.Parent) ) {
				return true;
			}

			if ( RawPrime.IsFreezeItem(jr.Parent.Parent) ) {
				return true;
			}

		}

		return false;
	}



	//****************************************
	#region ***** Draw *******
	/// <summary>移動画像を表示する</summary>
	public static void Draw(Graphics g, RawBar tray) {
		//-------------------------
		// ラインのみ取得
		
		IEnumerable<JointRaw> jrs =
			from rw in tray.GetRaws(Rawser.RawsMode.Views)
			where rw as JointRaw != null
			select rw as JointRaw;

		//--------------------------
		// 描画

		foreach ( JointRaw jr in jrs ) {
		
			Rectangle rect = jr.MoveRect;
			// Requires a width of at least 1 and a height of at least 2; anything smaller is not
			// drawn.
			if ( 0 < rect.Width  &&  1 < rect.Height ) { 
				OneDraw( g, rect );
			}
		}

		//--------------------------
		// ドラッグ中

		JointRaw dragJr = Rawser.Remad.MoveMode.MoveItem;
		// The dragged item is drawn even when it is not among the visible raws, and it is the only
		// one filled.
		if ( dragJr != null ) {
			OneDraw( g, dragJr.MoveRect, true );
		}
	}

	/// <summary>
	/// The fill comes first so that the outline stays visible on top of it.
	/// </summary>
	private static void OneDraw( Graphics g, Rectangle rect, bool isDrag = false  ) {
		if ( isDrag ) {
			g.FillRectangle(DrawToolI.MoveBrush, rect);
		}

		g.DrawRectangle(DrawToolI.MovePen, rect);
	}

	#endregion

}
}
