/*
 * Holds an image as a flat byte array of four bytes per pixel, stored row by row, with offset 3
 * read as alpha. It also keeps the pixel size and a left/top position L, T, placed so that the
 * image centre sits at a chosen point. CanvasDraw_Cross blends another map in, positioned by
 * centre plus an offset. CrossCompo2 aligns two maps through their L and T and crossfades them by
 * ssA, row by row, through Cross2_WCompo, Cross2_PartCompo and Compo2_PixelCross. GetZeroCutData
 * finds the fully transparent border rows and columns, copies the rest into a new map and returns
 * it with a centre shift.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using StreamData;

namespace ImageConvert.ByteImages
{
	public class ImageMap
	{
		/// <summary>
		/// Pixel bytes, W * H * 4 long, indexed at four bytes per pixel by every method here.
		/// </summary>
		protected byte[] bt;
		/// <summary>
		/// W and H are the pixel size; L and T are the left and top edges in a shared coordinate
		/// space, so pixel x of this map lies at L + x. Example: W = 5 from a Bitmap gives L = 5 /
		/// 2 * -1 = -2, which centres the image on 0.
		/// </summary>
		protected int W, H, L, T;
        protected int Bit { get { return 4; } }
        /// <summary>
        /// Returns the byte offset of pixel (x, y) and throws for any coordinate outside the image;
        /// e.g. W = 10 and (3, 2) give (20 + 3) * 4 = 92.
        /// </summary>
        protected int Index(int x, int y)
        {
            if (x < 0 || W <= x) { throw new Exception(); }
            if (y < 0 || H <= y) { throw new Exception(); }
            return (W * y + x) * Bit;
        }

		#region basic
		public ImageMap(Bitmap img)
		{
			bt = BitmapConvert.ToByteData(img);
			W = img.Width;
			H = img.Height;
			L = W / 2 * -1;
			T = H / 2 * -1;
		}
		/// <summary>
		/// Wraps the given buffer as it is and centres the map on p; the constructor throws unless
		/// the buffer length equals W * H * 4.
		/// </summary>
		public ImageMap(byte[] b, Size size, Point p)
		{
			bt = b;
			W = size.Width;
			H = size.Height;
			if (bt.Length != W * H * 4) { throw new Exception(); }
			L = p.X - W / 2;
			T = p.Y - H / 2;

		}
		/// <summary>
		/// Fully transparent map of the given size, used to receive the trimmed copy in
		/// GetZeroCutData.
		/// </summary>
		private ImageMap(int w, int h)
		{
			bt = new byte[w * h * 4];
			W = w;
			H = h;
			L = W / 2 * -1;
			T = H / 2 * -1;
		}
		/// <summary>
		/// Builds a new Bitmap from the current bytes on every read.
		/// </summary>
		public Bitmap Bitmap
		{
			get
			{
				Bitmap result = BitmapConvert.ToBitmap(bt, new Size(W, H));
				return result;
			}
		}
		#endregion

		#region Basic Composite
		/// <summary>画像合成（左に横に、上に縦にしか動けるようにしていない。）</summary>
		public void CanvasDraw_Cross(ImageMap cover, Point p, float alpha)
		{
			// Places the cover's centre at this map's centre shifted by p; e.g. W = 100, cover.W =
			// 40 and p.X = 10 give x = 50 - 20 + 10 = 40. A negative corner throws
			// ExternalException, and a cover running past the right or bottom edge throws from
			// Index.
			int x = W / 2 - cover.W / 2 + p.X;
			int y = H / 2 - cover.H / 2 + p.Y;
			Point pt = new Point(x, y);

			if (pt.X < 0 || pt.Y < 0) { throw new ExternalException(); }
			for (int i = 0; i < cover.H; i++)
			{
				for (int j = 0; j < cover.W; j++)
				{
					int covIndex = cover.Index(j, i);
					// Transparent cover pixels leave the canvas as it is; over a transparent
					// canvas pixel the cover is copied, otherwise it is blended.
					if (cover.bt[covIndex + 3] == 0) { continue; }
					int main_Index = Index(pt.X + j, pt.Y + i);
					if (bt[main_Index + 3] == 0)
					{ PixelSet(bt, main_Index, cover.bt, covIndex, alpha); }
					else { PixelComposit_Cross(bt, main_Index, cover.bt, covIndex, alpha); }
				}
			}
		}
		/// <summary>
		/// Blends dog over cat treating cat as opaque, so the written alpha is 255 and each channel
		/// is dA * dog + (1 - dA) * cat. Example: dog alpha 255 and a = 0.5 give dA = 0.5, so dog
		/// 200 over cat 100 gives 150.
		/// </summary>
		private static void PixelComposit_Cross(byte[] cat, int c, byte[] dog, int d, float a)
		{
			float dA = (float)dog[d + 3] / 255f * a;
			float dR = (float)dog[d + 2] / 255f;
			float dG = (float)dog[d + 1] / 255f;
			float dB = (float)dog[d + 0] / 255f;

			float cA = 1f;
			float cR = (float)cat[c + 2] / 255f;
			float cG = (float)cat[c + 1] / 255f;
			float cB = (float)cat[c + 0] / 255f;

			cat[c + 3] = 255;
			cat[c + 2] = (byte)(((dA * dR) + (1f - dA) * cA * cR) * 255f);
			cat[c + 1] = (byte)(((dA * dG) + (1f - dA) * cA * cG) * 255f);
			cat[c + 0] = (byte)(((dA * dB) + (1f - dA) * cA * cB) * 255f);
		}
		/// <summary>
		/// Copies the three colour bytes and scales only the alpha by a; e.g. alpha 200 with a =
		/// 0.5 gives 100.
		/// </summary>
		private static void PixelSet(byte[] cat, int c, byte[] dog, int d, float a)
		{
			cat[c + 3] = (byte)((float)dog[d + 3] * a);
			cat[c + 2] = dog[d + 2];
			cat[c + 1] = dog[d + 1];
			cat[c + 0] = dog[d + 0];
		}
		#endregion

        /// <summary>
        /// Rewrites each row whose absolute position T + h falls inside aMap, bMap or both; rows
        /// outside both keep their old bytes. aMap is weighted by 1 - ssA and bMap by ssA.
        /// </summary>
        public void CrossCompo2(ImageMap aMap, float aA, ImageMap bMap, float bA, float ssA)
        {
            int ah, th, h;
            for (h = 0; h < H; h++)
            {
                // Matching row indexes in aMap and bMap, valid only when 0 <= index < that map's
                // height.
                ah = T + h - aMap.T;
                th = T + h - bMap.T;

                if (-1 < ah && ah < aMap.H)
                {
                    if (-1 < th && th < bMap.H)
                    {
                        Cross2_WCompo(h, aMap, ah, aA, bMap, th, bA, ssA);
                    }
                    else { float ssA1 = 1f - ssA; Cross2_PartCompo(h, aMap, ah, aA, ssA1); }
                }
                else if (-1 < th && th < bMap.H) { Cross2_PartCompo(h, bMap, th, bA, ssA); }
            }
        }
        /// <summary>
        /// Copies one row from a single source into row h, scaling source alpha by tA * ssA;
        /// columns outside the source are left unchanged.
        /// </summary>
        private void Cross2_PartCompo(int h, ImageMap tMap, int th, float tA, float ssA)
        {
            int tx;
            float tAlpha = tA * ssA;
            // Row start counted in pixels; multiplied by 4 per pixel below.
            int h_4 = h * W;
            int th_4 = th * tMap.W;
            for (int w = 0; w < W; w++)
            {
                tx = L + w - tMap.L;
                if (-1 < tx && tx < tMap.W)
                {
                    int _4 = (h_4 + w) * 4;
                    int t4 = (th_4 + tx) * 4;
                    bt[_4] = tMap.bt[t4];
                    bt[_4 + 1] = tMap.bt[t4 + 1];
                    bt[_4 + 2] = tMap.bt[t4 + 2];
                    bt[_4 + 3] = (byte)((float)tMap.bt[t4 + 3] * tAlpha);
                }
            }
        }
        /// <summary>
        /// For each column, both sources covering it are mixed by Compo2_PixelCross, a single
        /// source is copied with its weighted alpha, and a column covered by neither keeps its
        /// bytes.
        /// </summary>
        private void Cross2_WCompo(int h, ImageMap aMap, int ah, float aA, ImageMap bMap, int bh, float bA, float ssA)
        {
            int ax, bx;
            int h_4 = h * W;
            int ah_4 = ah * aMap.W;
            int bh_4 = bh * bMap.W;
            float aAlpha = aA * (1f - ssA);
            float bAlpha = bA * ssA;
            for (int w = 0; w < W; w++)
            {
                ax = L + w - aMap.L;
                bx = L + w - bMap.L;

                if (-1 < ax && ax < aMap.W)
                {
                    if (-1 < bx && bx < bMap.W)
                    {
                        int _4 = (h_4 + w) * 4;
                        int a4 = (ah_4 + ax) * 4;
                        int b4 = (bh_4 + bx) * 4;
                        Compo2_PixelCross(bt, _4, aMap.bt, a4,aA ,bMap.bt, b4, bA, ssA);
                    }
                    else
                    {
                        int _4 = (h_4 + w) * 4;
                        int a4 = (ah_4 + ax) * 4;

                        bt[_4    ] = aMap.bt[a4];
                        bt[_4 + 1] = aMap.bt[a4 + 1];
                        bt[_4 + 2] = aMap.bt[a4 + 2];
                        bt[_4 + 3] = (byte)((float)aMap.bt[a4 + 3] * aAlpha);
                    }
                }
                else if (-1 < bx && bx < bMap.W)
                {
                    int _4 = (h_4 + w) * 4;
                    int b4 = (bh_4 + bx) * 4;
                    bt[_4] = bMap.bt[b4];
                    bt[_4 + 1] = bMap.bt[b4 + 1];
                    bt[_4 + 2] = bMap.bt[b4 + 2];
                    bt[_4 + 3] = (byte)((float)bMap.bt[b4 + 3] * bAlpha);
                }
            }
        }       
        /// <summary>
        /// Effective alphas are aaa = alpha * aAlpha * (1 - ssA) and bbb = alpha * bAlpha * ssA on
        /// a 0..1 scale. The colour is b over a divided by a_b = 1 - (1 - aaa)(1 - bbb), and the
        /// written alpha is aaa + bbb. Example: aaa = bbb = 0.5 give a_b = 0.75, alpha 255 and red
        /// (0.5 br + 0.25 ar) / 0.75.
        /// </summary>
        private static void Compo2_PixelCross(byte[] cat,int c, byte[] abyte,int ai, float aAlpha, byte[] bbyte ,int bi ,float bAlpha   , float ssA )
        {   
            float aaa = (float)abyte[ai+3] /255f * aAlpha * (1f - ssA);
	        float ar = (float)abyte[ai+2] /255f;
	        float ag = (float)abyte[ai+1] /255f;
	        float ab = (float)abyte[ai+0] /255f;

            float bbb = (float)bbyte[bi + 3] / 255f * bAlpha * ssA;
	        float br = (float)bbyte[bi+2] /255f;
	        float bg = (float)bbyte[bi+1] /255f;
            float bb = (float)bbyte[bi + 0] / 255f;

            // With both contributions empty, cat keeps its bytes and a_b = 0 is never divided by.
            if (aaa == 0f && bbb == 0f) { return; }
            float a_b = 1f - (1f-aaa) * (1f-bbb);
            float aPlusb = aaa + bbb;
            cat[c + 3] = (byte)(aPlusb * 255f);

            cat[c + 2] = (byte)(((bbb*br + (1f-bbb)*aaa * ar)/a_b) * 255f);
            cat[c + 1] = (byte)(((bbb * bg + (1f - bbb) * aaa * ag) / a_b) * 255f);
            cat[c + 0] = (byte)(((bbb * bb + (1f - bbb) * aaa * ab) / a_b) * 255f);
        }

		/// <summary>
		/// Returns a ZeroSizeData when every pixel is transparent; otherwise returns the trimmed
		/// image with a point of half the difference between opposite margins. Example: 10
		/// transparent columns on the left and 4 on the right give xSize = 6 and X = 3.
		/// </summary>
		public IceDatas.IceImage GetZeroCutData()
		{
			int upSize = _UpZeroSize(true);

			//Empty
			if (upSize == H) { return new IceDatas.ZeroSizeData(); }

			// Reached only when at least one pixel is visible, so the three remaining scans stop
			// before running off the image.
			int dwSize = _UpZeroSize(false);
			int lfSize = _SideZeroSize(true);
			int riSize = _SideZeroSize(false);

			int W2 = W - lfSize - riSize;
			int H2 = H - upSize - dwSize;
			ImageMap MapRes = new ImageMap(W2, H2);

			int Wy2 = W2 * 4;
			for (int h = 0; h < H2; h++)
			{
				// Offset of the first kept pixel in source row upSize + h; each kept row is
				// contiguous, so W2 * 4 bytes copy straight across.
				int start = Index(lfSize, upSize + h);
				int start2 = MapRes.Index(0, h);
				for (int i = 0; i < Wy2; i++)
				{
					MapRes.bt[start2 + i] = bt[start + i];
				}
			}
			Bitmap bmp = MapRes.Bitmap;
			int xSize = lfSize - riSize;
			int ySize = upSize - dwSize;

			IceDatas.IceImage iceRes = new IceDatas.IceByte(bmp, new Point(xSize / 2, ySize / 2));
			return iceRes;
		}
		/// <summary>
		/// Counts fully transparent rows from the top when Top is true, or from the bottom
		/// otherwise, and stops at the first row with any non-zero alpha; returns H when the whole
		/// image is transparent.
		/// </summary>
		private int _UpZeroSize(bool Top)
		{
			int Y = -1;
			while (true)
			{
				Y++;
				if (Y == H) { return Y; }
				for (int X = 0; X < W; X++)
				{
					int myY = Y;
					if (!Top) { myY = H - Y - 1; }
					int Index1 = Index(X, myY);
					if (bt[Index1 + 3] != 0) { return Y; }
				}
			}
		}
		/// <summary>
		/// Same count over columns, from the left when Left is true or from the right otherwise;
		/// returns W when no column has a visible pixel.
		/// </summary>
		private int _SideZeroSize(bool Left)
		{
			int X = -1;
			while (true)
			{
				X++;
				if (X == W) { return X;}
				for (int Y = 0; Y < H; Y++)
				{
					int myX = X;
					if (!Left) { myX = W - X - 1; }
					int Index1 = Index(myX, Y);
					if (bt[Index1 + 3] != 0) { return X; }
				}
			}
		}
	}
}
