/*
 * Draws small fixed captions into bitmaps on demand and caches each one in a static field, so
 * every caller after the first gets the same Bitmap instance. ViewWaiting also wraps its bitmap in
 * an IceView locked in position, while the other properties hand out the bitmaps themselves for
 * the position-mode and parameter markers.
 */
using System.Drawing;
using IceDatas;
using IceTray.Parts;
using IceTray.Datas;

namespace IceTray.Images
{
	/// <summary>
	/// 定型文を作成・送出するクラス
	/// </summary>
	static class TextImage
	{
		#region 定型文送出
		/// <summary>
		/// ロック用
		/// </summary>
		private static readonly object lockKey = new object();
		/// <summary>
		/// ビューアに渡す時間稼ぎ
		/// </summary>
		private static IceView wait;
		/// <summary>
		/// 作成中に渡す時用
		/// </summary>
		public static IceView ViewWaiting
		{
			get
			{
				// The null test sits outside the lock, so the lock only serialises threads that
				// both saw null; once the field is set the cached view is returned without
				// locking.
				if (wait == null)
				{
					lock (lockKey)
					{
						Bitmap bm = WaitText("waiting...");
						wait = new IceView(bm, bm.Size, Pos.Default) { PosLock = true };
					}
				}
				return wait;
			}
		}
		#endregion  

		#region 原点マーク
		/// <summary>
		/// 要素位置モードの表示
		/// </summary>
		private static Bitmap rawpos;
		public static Bitmap ViewRawPos
		{
			get
			{
				// Built on first read and kept for the life of the process, so disposing the
				// returned bitmap would affect every later reader.
				if (rawpos == null) rawpos = PositonText("ItemPosition");
				return rawpos;
			}
		}
		/// <summary>
		/// ビュー位置モードの表示
		/// </summary>
		private static Bitmap viewpos;
		public static Bitmap ViewViewPos
		{
			get
			{
				if (viewpos == null) viewpos = PositonText("ViewPosition");
				return viewpos;
			}
		}
		#endregion
		#region オプション値
		private static Bitmap zoom;
		public static Bitmap PosZoom
		{
			get
			{
				if (zoom == null) zoom = ParamText("Zoom");
				return zoom;
			}
		}
		private static Bitmap alpha;
		public static Bitmap PosAlpha
		{
			get
			{
				if (alpha == null) alpha = ParamText("Alpha");
				return alpha;
			}
		}
		#endregion


		#region 実体
		/// <summary>
		/// 待ち時間用
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private static Bitmap WaitText(string txt)
		{
			// A 250 by 80 pixel plain white card with 30-point text starting 25 px from the left
			// and 8 px from the top.
			return CommonCreate(250, 80, txt, 25, 8, 30);
		}
		/// <summary>
		/// 位置計算用
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private static Bitmap PositonText(string txt)
		{
			return CommonCreate2(120, 32, txt, 5, 5, 12);
		}
		/// <summary>
		/// Param用
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private static Bitmap ParamText(string txt)
		{
			return CommonCreate2(90, 40, txt, 12, 5, 14);
		}

		private static Bitmap CommonCreate2(int w, int h, string txt, int sx, int sy, int srf)
		{
			Bitmap bm = new Bitmap(w, h);
			using (var g = Graphics.FromImage(bm))
			{
				using (var ft = new Font(FontFamily.GenericSerif, srf))
				{
					g.FillRectangle(DrawToolI.TextBackBr, 0, 0, bm.Width, bm.Height);
					// The outline is drawn to Width - 1 and Height - 1 because a 1-pixel outline
					// at the full size would put its right and bottom edges just outside the
					// bitmap.
					g.DrawRectangle(DrawToolI.GrayPen, 0, 0, bm.Width - 1, bm.Height - 1);
					g.DrawString(txt, ft, DrawToolI.BlackBrush, sx, sy);
				}
			}
			return bm;
		}

		private static Bitmap CommonCreate(int w, int h, string txt, int sx, int sy, int srf)
		{
			Bitmap bm = new Bitmap(w, h);
			using (var g = Graphics.FromImage(bm))
			{
				using (var ft = new Font(FontFamily.GenericSerif, srf))
				{
					// Unlike CommonCreate2, this variant fills with plain white and draws no
					// border.
					g.FillRectangle(DrawToolI.WhiteBrush, 0, 0, bm.Width, bm.Height);
					g.DrawString(txt, ft, DrawToolI.BlackBrush, sx, sy);
				}
			}
			return bm;
		}
		#endregion

	}
}
