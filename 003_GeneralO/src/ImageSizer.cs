/*
 * Provides static helpers that scale an image to fit a view and build a rectangle around a center
 * point.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GeneralO
{
	/// <summary>
	/// 受け取った幅高さに該当する矩形を返してくれます。
	/// 受け取った幅高さに合うように画像の幅高さの拡大率を計算してくれます。
	/// </summary>
	public static class ImageSizer
	{
		public static float GetFitRatio(Size primeS, Size viewS)
		{
			return GetFitRatio(primeS.Width, primeS.Height, viewS.Width, viewS.Height);
		}
		/// <summary>
		/// Returns the smaller of the two axis scales so the whole image fits, or 0 when an image
		/// side is zero; for example, 400x300 into 200x200 gives 0.5 and about 0.667, so the result
		/// is 0.5.
		/// </summary>
		public static float GetFitRatio(float primeW, float primeH, float viewW,float viewH)
		{
			if (primeW==0 || primeH==0)return 0;

            float resW = viewW / primeW;
            float resH = viewH / primeH;

            if (resW < resH) return resW;
            else return resH;

        }


        #region 矩形生成に使う公開静的メソッド
        /// <summary>
        /// center点は矩形中央の座標
        /// </summary>
		public static RectangleF GetRectFromCenter(PointF center, SizeF size)
		{
			return GetRectFromCenter(center, size.Width, size.Height);
		}
		/// <summary>
		/// For example, center (50,50) with size 20x10 gives left 40 and top 45.
		/// </summary>
		public static RectangleF GetRectFromCenter(PointF center, float width, float height)
		{
			float left = center.X - width / 2;
			float top = center.Y - height / 2;
			RectangleF res = new RectangleF(left, top, width, height);
			return res;
		}
        #endregion

    }
}
