/*
 * Keeps an original width and height plus a centered trim size, which every setter clamps to
 * between 0 and the original. Setting the original resets the trim to full size by default, or
 * re-clamps the existing trim when reset is false. The trim can also be set from fractions of the
 * original, rounded up. It can be read back as fractions or as a rectangle centered in the
 * original.
 */
using System;

using System.Drawing;

namespace GeneralO
{
	/// <summary>
	/// 自分で所持している。
	/// UndoListに登録してもよい。
	/// </summary>
	public class TrimData
	{

		#region　フィールド

		int originalW;
		int originalH;

		int trimW;
		int trimH;


		public void SetOriginalW(int value) { if (value < 0) value = 0; originalW = value; }
		public void SetOriginalH(int value) { if (value < 0) value = 0; originalH = value; }
		public void SetTrimW(int value)
		{
			// Clamps against OriginalW, so the original must be set first; a trim set while the
			// original is 0 becomes 0.
			if (OriginalW < value) value = OriginalW;
			if (value < 0) value = 0;
			trimW = value;

		}
		public void SetTrimH(int value)
		{
			if (OriginalH < value) value = OriginalH;
			if (value < 0) value = 0;
			trimH = value;
		}

		#endregion
		#region 外部プロパティ
		public int OriginalW { get { return originalW; } }
		public int OriginalH { get { return originalH; } }

		public int TrimW { get { return trimW; } }
		public int TrimH { get { return trimH; } }

		#endregion
		#region ほか
		public void SetOriginal(Size s)
		{
			SetOriginal(s.Width, s.Height);
		}

		public void SetOriginal(int w, int h)
		{
			SetOriginal(w, h, true);
		}

		public void SetOriginal(int w, int h, bool reset)
		{
			SetOriginalW(w);
			SetOriginalH(h);
			if (reset)
			{
				SetTrimW(w);
				SetTrimH(h);
			}
			else
			{
				// Re-clamps the current trim against the new original, which may be smaller.
				SetTrimW(TrimW);
				SetTrimH(TrimH);
			}
		}

		public void SetTrim(int w, int h)
		{
			SetTrimW(w);
			SetTrimH(h);
		}

		public void SetTrimFromPadPer(float xf, float yf)
		{
			// Pad fractions are the share removed, so 0.2 keeps 0.8 of each side.
			SetTrimFromPer(1.0f - xf, 1.0f - yf);
		}
		public void SetTrimFromPer(float xf, float yf)
		{
			float dw = OriginalW * xf;
			float dh = OriginalH * yf;
			// Rounds up, so keeping 0.5 of a 101-wide original gives 51, not 50.
			int cw = (int)Math.Ceiling(dw);
			int ch = (int)Math.Ceiling(dh);
			SetTrimW(cw);
			SetTrimH(ch);
		}

		public void GetTrimPer(out float xf, out float yf)
		{
			// When an original side is 0, float division gives NaN or infinity instead of
			// throwing.
			xf = (float)trimW / (float)originalW;
			yf = (float)trimH / (float)originalH;
		}

		public Size GetTrimSize()
		{
			return new Size(trimW, trimH);
		}


		public RectangleF GetTrimRectF()
		{
			// For example, an original of 100 with a trim of 60 gives left 20.
			float left = (originalW - trimW) / 2.0f;
			float top = (originalH - trimH) / 2.0f;
			return new RectangleF(left, top, trimW, trimH);
		}




		public bool IsEmpty
		{
			get
			{
				// Empty when either original side is below 1.
				if (OriginalW < 1)//originalW == 0
				return true;
				if (OriginalH < 1)//originalH == 0
					return true;
				return false;
			}
		}




		#endregion
	}
}
