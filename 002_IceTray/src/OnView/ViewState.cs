/*
 * Keeps the static state of the main picture view (pan offset and zoom in ViewPos, a filter, and
 * the current interaction mode) and converts between image coordinates and view pixels. Zoom is
 * the fit ratio of the image into the visible area times ViewPos.PrimeZoom, and GetViewsParams
 * turns that into the pixel where the image origin is drawn; GetPointOnCurrent inverts the same
 * mapping for mouse input. ViewModeChange keeps the mode and the mode buttons in step, and
 * MouseDownStart and PosModeDraw branch on that mode.
 */
using System.Collections.Generic;
using System.Drawing;
using IceTray.Rawser;
using IceTray.Raws;
using IceTray.Datas;
using IceTray.Parts;
using GeneralO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IceDatas;
using ImageConvert;
using IceTray.OnView.Rects;

namespace IceTray.OnView
{
	/// <summary>
	/// メインビュー に関連する情報
	/// </summary>
	static class ViewState
	{
		internal static Pos ViewPos = Pos.Default;

		internal static ViewFilter VFilter = ViewFilter.None;
		/// <summary>
		/// 現在の表示倍率を返す
		/// </summary>
		internal static float ViewZoom
		{
			get
			{
				var MyProj = IceForm.MyProj;
				var size = ActiveViewSize;

				//画像全体のサイズ
				Size imSize = MyProj.CoreSize;
				//画像がビュー(表示エリア)に収まるように計算
				var view = MyProj.ToCoreSize(size.Width, size.Height);
				// The image's core size is fitted into the view after ToCoreSize converts the view
				// into the same units, and the result is then scaled by the user zoom.
				var Ratio = ImageSizer.GetFitRatio(imSize, view);
				//倍率反映
				var visionRatio = Ratio * ViewPos.PrimeZoom;

				return visionRatio;
			}
		}
		/// <summary>
		/// サイズを指定して倍率を出す
		/// </summary>
		/// <param name="head"></param>
		/// <returns></returns>
		internal static float ViewZoomSc(Size head)
		{
			// Same as ViewZoom, but fits the given size straight into the view area without the
			// ToCoreSize conversion.
			var size = ActiveViewSize;

			//画像がビューに収まるように計算
			var Ratio = ImageSizer.GetFitRatio(head, size);
			//倍率反映
			var visionRatio = Ratio * ViewPos.PrimeZoom;

			return visionRatio;
		}

		/// <summary>
		/// 現在のビューエリアのサイズ
		/// </summary>
		internal static Size ActiveViewSize
		{
			get
			{
				PictureBox PicBox = IceForm.MyView;
				return new Size(PicBox.Width - 3, PicBox.Height - 3);
			}
		}


		/// <summary>
		/// ビューの状態を変更する時
		/// 位置合わせなどのモードにするときはメソッドを通すこと
		/// </summary>
		internal static OnViewMode ViewMode
		{
			set { viewMode = value; }
		}
		private static OnViewMode viewMode = OnViewMode.None;

		/// <summary>
		/// ビューが何もないときか
		/// </summary>
		internal static bool IsNoneMode
		{ get { return viewMode == OnViewMode.None; } }

		/// <summary>
		/// 生データを表示する位置モード
		/// </summary>
		internal static bool IsRawMode
		{ get { return viewMode == OnViewMode.RawPos; } }

		/// <summary>
		/// 再描画を表示するナビゲーションモード
		/// </summary>
		internal static bool IsViewMode
		{ get { return viewMode == OnViewMode.ViewPos; } }

		/// <summary>
		/// 生データを表示するかビュー表示どちらか
		/// </summary>
		internal static bool IsRawViewPosMode
		{
			get
			{
				return viewMode == OnViewMode.RawPos ||
					viewMode == OnViewMode.ViewPos;
			}
		}

		/// <summary>
		/// ViewState の ViewMode を変更 その関連で機能ボタンを変更
		/// </summary>
		internal static void ViewModeChange(Parts.Tatch target)
		{
			Dictionary<Parts.Tatch, OnViewMode> mcDc = IceForm.ModeChangeDic;
			OnViewMode isThatMode = OnViewMode.None;
			// A null target leaves the mode at None, and the || below then short-circuits before
			// target.On is read, so a null target clears the mode without being dereferenced.
			if (target != null)
				mcDc.TryGetValue(target, out isThatMode);

			//別のモードがあるならそっちへ
			if (isThatMode == OnViewMode.None || !target.On)
			{
				ViewMode = OnViewMode.None;
				//フォーカス持ちはRawのほうで設定する
				RectsV.oprtMode = Rects.PoprtMode.None;
			}
			else
			{
				ViewMode = isThatMode;
				RectsV.oprtMode = Rects.PoprtMode.Ready;
			}

			// Every other mode button that is on is switched off and repainted, so at most one of
			// the buttons in ModeChangeDic stays lit after this call.
			foreach (Tatch itm in mcDc.Keys)
			{
				if (itm.On && itm != target)
				{
					itm.On = false;
					itm.Invalidate();
				}
			}
		}



		internal static void MouseDownStart(MouseEventArgs e, PictureBox view)
		{
			if (IsRawViewPosMode)
			{
				RectsV.PosModeMouseDown(e, view, viewMode);
			}
			else if (viewMode == OnViewMode.Center)
			{
				// The click is converted back to image coordinates and stored as the view centre;
				// nothing is stored when no ViewParams is found, but the centre state is still
				// shown.
				var p = GetPointOnCurrent(new Point(e.X, e.Y), false);
				ViewParams vp = IceForm.Free.GetOperateData(RawsData.NearView)
					as ViewParams;
				if (vp != null)
				{
					vp.CenterPoint = p;
					view.Invalidate();
				}
				ZoomCenter.CenterStateShow();
			}
			else if (viewMode == OnViewMode.Serect)
			{
				Serect.SerectMouseDown(e, view);
			}
		}

		/// <summary>
		/// 描画をするタイミング用
		/// </summary>
		internal static void PosModeDraw(Graphics g, Size view, float ratio, PointF cen)
		{
			if (IsRawViewPosMode)
				RectsV.RectsDraw(g);

			//センター位置を表すライン
			var cvval = IceForm.Free.GetOperateData(RawsData.ViewCenter);
			if (cvval is Point)
			{
				Point pp = (Point)cvval;
				// Image coordinates map to the screen as cen + point * ratio: with cen (100, 50),
				// ratio 2 and a centre of (10, -5), the line crosses at (120, 40).
				float x = cen.X + (pp.X * ratio);
				float y = cen.Y + (pp.Y * ratio);
				BlankDraw.CenterLine(g, x, y, view.Width, view.Height, 1);
			}
			//セレクト情報
			if (!Serect.serect.IsEmpty)
			{
				Rectangle r = Serect.serect;
				float x = cen.X + (r.X * ratio);
				float y = cen.Y + (r.Y * ratio);
				float w = r.Width * ratio;
				float h = r.Height * ratio;
				g.DrawRectangle(DrawToolI.Pen, x, y, w, h);
			}
		}

		/// <summary>
		/// 移動位置を足した描画集
		/// </summary>
		/// <param name="g"></param>
		internal static void PosModeDraw_OnlyPos(Graphics g)
		{
			if (IceTray.OnView.ViewState.IsRawViewPosMode)
				RectsV.RectsDraw(g);
		}
		/// <summary>
		/// マウスの位置情報から本来の位置を計算
		/// </summary>
		/// <param name="mouse"></param>
		/// <returns></returns>
		internal static Point GetPointOnCurrent(Point mouse, bool test=false)
		{
			int w, h;
			float cW, cH;
			float viewZoom;
			GetViewsParams(out w, out h, out cW, out cH, out viewZoom);

			//現在の逆算
			float x2 = (mouse.X - cW) / viewZoom;
			// Inverse of the mapping used for drawing: with the origin at (100, 50) and zoom 2, a
			// click at (120, 40) gives (10, -5); the int cast truncates toward zero, so -2.5
			// becomes -2.
			float y2 = (mouse.Y - cH) / viewZoom;
			//一時保存用に変換
			Point pt2 = new Point((int)x2, (int)y2);
			return pt2;
		}


		/// <summary>
		/// ビュー上のイメージパラメーターを送出
		/// </summary>
		/// <param name="w"></param>
		/// <param name="h"></param>
		/// <param name="cW"></param>
		/// <param name="cH"></param>
		/// <param name="viewZoom"></param>
		internal static void GetViewsParams(out int w, out int h,
			out float cW, out float cH, out float viewZoom)
		{
			var size = ActiveViewSize;
			//ビューのサイズ
			w = size.Width;
			h = size.Height;

			viewZoom = ViewZoom;
			Pos p = ViewPos;
			//左上までの点を計算
			cW = (w / 2F) + (p.Point.X * viewZoom);
			// The image origin sits at the centre of the view, shifted by the pan offset scaled to
			// screen pixels: width 400, Point.X -50 and zoom 0.5 give cW = 200 - 25 = 175.
			cH = (h / 2F) + (p.Point.Y * viewZoom);
		}
		internal static void GetViewsParams_Sc(out int w, out int h,
			out float cW, out float cH, out float viewZoom, Size head)
		{
			var size = ActiveViewSize;
			//ビューのサイズ
			w = size.Width;
			h = size.Height;

			// Only the zoom differs from GetViewsParams: it comes from fitting head rather than
			// the project size.
			viewZoom = ViewZoomSc(head);
			Pos p = ViewPos;
			//左上までの点を計算
			cW = (w / 2F) + (p.Point.X * viewZoom);
			cH = (h / 2F) + (p.Point.Y * viewZoom);
		}





		internal static readonly int DefaultBlankAlpha = 12;


	}
}
