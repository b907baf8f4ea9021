/*
 * Pure arithmetic for padding and for splitting a length or rectangle into equal slices; results
 * come back as Points, Rectangles or arrays, and no control is touched.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO
{
	public static class MyLenning
	{
		/// <summary>
		/// Packs start and length into a Point: all 100, padL 10, padR 20 gives (10, 70).
		/// </summary>
		public static Point PadSide(int all, int padL, int padR)
		{
			return new Point(padL, all - (padL + padR));
		}
		public static Rectangle PadRect(int w, int h, int l, int t, int r, int b)
		{
			return new Rectangle(l, t, w - (l + r), h - (t + b));
		}
		public static Rectangle PadRect(Rectangle R, int l, int t, int r, int b)
		{
			return new Rectangle(R.X + l, R.Y + t, R.Width - (l + r), R.Height - (t + b));
		}

		#region ArrangeSide( x w count min )
		/// <summary>
		/// Each Point holds a slice start in X and the common slice width in Y. Integer division
		/// drops the remainder: w 100, count 3 gives div 33 and starts x, x+33, x+66. Raising div
		/// to min can make the slices run past w, and a count of 0 throws DivideByZeroException.
		/// </summary>
		public static Point[] ArrangeSide(int x, int w, int count, int min)
		{
			int div = w / count;
			if(div < min) div = min;
			Point[] A = new Point[count];
			for(int n = 0; n < A.Length; n++)
			{
				A[n] = new Point(x + div * n, div);
			}
			return A;
		}
		/// <summary>
		/// Keeps the fractional width, so w 100 and count 3 give slices 33.33 wide that end exactly
		/// at x + w unless min raises them.
		/// </summary>
		public static PointF[] ArrangeSideF(int x, int w, int count, int min)
		{
			float div0 = (float)w / count;
			float div = Math.Max(div0, min);
			PointF[] A = new PointF[count];
			for(int n = 0; n < A.Length; n++)
			{
				A[n] = new PointF(x + div * n, div);
			}
			return A;
		}

		#endregion




		#region Arrange(Rectangle rect vct count min)
		/// <summary>
		/// Splits along the width when vctX is true, otherwise along the height; each slice keeps
		/// the full other dimension.
		/// </summary>
		public static Rectangle[] ArrangeRect(Rectangle rect, bool vctX, int count, int min)
		{
			int div = vctX?rect.Width / count:rect.Height / count;
			if(div < min) div = min;
			Rectangle[] A = new Rectangle[count];
			for(int n = 0; n < A.Length; n++)
			{
				A[n] = vctX ?
				new Rectangle(rect.X + div * n, rect.Y, div, rect.Height):
				new Rectangle(rect.X, rect.Y + div * n, rect.Width, div);
			}
			return A;
		}
		public static RectangleF[] ArrangeRectF(Rectangle rect, bool vctX, int count, int min, int max)
		{
			float div = vctX ? (float)rect.Width / (float)count : (float)rect.Height / (float)count;
			// The slice length goes through MyMath.MinMax with min and max.
			div = MyMath.MinMax(div, min, max);
			RectangleF[] A = new RectangleF[count];
			for(int n = 0; n < A.Length; n++)
			{
				A[n] = vctX ?
				new RectangleF(rect.X + div * n, rect.Y, div, rect.Height):
				new RectangleF(rect.X, rect.Y + div * n, rect.Width, div);
			}
			return A;
		}
		#endregion







	}
}
