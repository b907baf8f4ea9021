/*
 * Blends pixels of 32-bit buffers in place, with the canvas (cat or can) as the target and dog or
 * a Color as the source. The color routines take byte offsets, read blue, green, red and alpha,
 * scale each to 0..1 and write back by truncating value * 255. ByteCanvas lays a whole image onto
 * a canvas through PixelComposit, and ByteMask scales canvas alpha by a one-byte-per-pixel mask
 * through MaskComposit; the other routines handle one pixel each.
 */
using System;
using System.Drawing;
using System.Linq;


namespace ImageConvert {
	public static class ByteComposit {

		public static void ByteCanvas(byte[] can, Size canS, Point dif, byte[] dog, Size dogS) {
			if (can == null || dog == null) { return; }
			// The source is centred on the canvas and then shifted by dif. For a 100 x 80 canvas,
			// a 40 x 20 source and dif (5, -3), the top-left corner lands at (35, 27); a negative
			// corner throws.
			int l = canS.Width / 2 - dogS.Width / 2 + dif.X;
			int t = canS.Height / 2 - dogS.Height / 2 + dif.Y;
			if (l < 0 || t < 0) { throw new Exception(); }

			for (int y = 0; y < dogS.Height; y++) {
				for (int x = 0; x < dogS.Width; x++) {
					PixelComposit(can, (((t + y) * canS.Width) + l + x) << 2, dog, ((y * dogS.Width) + x) << 2);
				}
			}
		}

		public static void PixelComposit(byte[] cat, int c, byte[] dog, int d) {
			// A fully transparent source pixel leaves the canvas unchanged, and skipping it also
			// keeps resultAlpha above zero for the divisions below.
			if (dog[d + 3] == 0) { return; }


			float cAlpha = cat[c + 3] / 255f;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dAlpha = dog[d + 3] / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			// This is a straight-alpha source-over blend: the first two terms add up to dAlpha *
			// dRed. An opaque black canvas under red at alpha 128 gives alpha 255 and red of about
			// 128.
			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dAlpha));
			float resultRed = (cAlpha * dAlpha * dRed + dAlpha * (1f - cAlpha) * dRed + (1f - dAlpha) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (cAlpha * dAlpha * dGreen + dAlpha * (1f - cAlpha) * dGreen + (1f - dAlpha) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (cAlpha * dAlpha * dBlue + dAlpha * (1f - cAlpha) * dBlue + (1f - dAlpha) * cAlpha * cBlue) / resultAlpha;

			cat[c + 3] = (byte)(resultAlpha * 255);
			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);

		}

		/// <summary>
		/// Same source-over blend, but the caller's dAlpha replaces the source pixel's own alpha
		/// byte, which is not read.
		/// </summary>
		public static void PixelComposit(byte[] cat, int c, byte[] dog, int d, byte dAlpha) {

			float cAlpha = cat[c + 3] / 255f;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dRatio = dAlpha / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dRatio));

			float resultRed = (dRatio * dRed + (1 - dRatio) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (dRatio * dGreen + (1 - dRatio) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (dRatio * dBlue + (1 - dRatio) * cAlpha * cBlue) / resultAlpha;

			cat[c + 3] = (byte)(resultAlpha * 255);
			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);

		}

		public static void PixelComposit_Mask(byte[] cat, int c, Color color, byte dAlpha) {

			// The canvas counts as opaque, so resultAlpha is 1, the alpha byte is not written and
			// each channel is a plain lerp toward color. Canvas red 200, color red 0 and dAlpha 51
			// give about 160.
			float cAlpha = 1;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dRatio = dAlpha / 255f;
			float dRed = color.R / 255f;
			float dGreen = color.G / 255f;
			float dBlue = color.B / 255f;

			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dRatio));

			float resultRed = (dRatio * dRed + (1 - dRatio) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (dRatio * dGreen + (1 - dRatio) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (dRatio * dBlue + (1 - dRatio) * cAlpha * cBlue) / resultAlpha;

			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);

		}

		public static void PixelComposit_Mask(byte[] cat, int c, byte[] dog, int d, byte dAlpha) {

			// Same lerp as the Color overload, but the source color comes from dog and dog's alpha
			// is ignored.
			float cAlpha = 1;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dRatio = dAlpha / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dRatio));

			float resultRed = (dRatio * dRed + (1 - dRatio) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (dRatio * dGreen + (1 - dRatio) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (dRatio * dBlue + (1 - dRatio) * cAlpha * cBlue) / resultAlpha;

			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);

		}

		public static void PixelComposit_Jozan(byte[] cat, int c, byte[] dog, int d) {
			float cAlpha = cat[c + 3] / 255f;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dAlpha = dog[d + 3] / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dAlpha));
			// Multiply-style blend: the source channel is multiplied by the canvas channel where
			// the canvas is opaque and by 1 where it is transparent, then mixed by source alpha as
			// in source-over.
			float resultRed = (dAlpha * dRed * (cAlpha * (cRed - 1) + 1) + (1 - dAlpha) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (dAlpha * dGreen * (cAlpha * (cGreen - 1) + 1) + (1 - dAlpha) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (dAlpha * dBlue * (cAlpha * (cBlue - 1) + 1) + (1 - dAlpha) * cAlpha * cBlue) / resultAlpha;

			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);
			cat[c + 3] = (byte)(resultAlpha * 255);
		}

		public static void PixelComposit_Jozan_Mask(byte[] cat, int c, byte[] dog, int d) {
			// With the canvas taken as opaque, each channel reduces to cRed * (dAlpha * dRed + 1 -
			// dAlpha), and alpha is kept.
			float cAlpha = 1;
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;

			float dAlpha = dog[d + 3] / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			float resultAlpha = 1f - ((1f - cAlpha) * (1f - dAlpha));
			float resultRed = (dAlpha * dRed * (cAlpha * (cRed - 1) + 1) + (1 - dAlpha) * cAlpha * cRed) / resultAlpha;
			float resultGreen = (dAlpha * dGreen * (cAlpha * (cGreen - 1) + 1) + (1 - dAlpha) * cAlpha * cGreen) / resultAlpha;
			float resultBlue = (dAlpha * dBlue * (cAlpha * (cBlue - 1) + 1) + (1 - dAlpha) * cAlpha * cBlue) / resultAlpha;

			cat[c + 2] = (byte)(resultRed * 255);
			cat[c + 1] = (byte)(resultGreen * 255);
			cat[c + 0] = (byte)(resultBlue * 255);
		}

		public static void PixelComposit_Jozan_Mask_Saitekika(byte[] cat, int c, byte[] dog, int d) {
			float cRed = cat[c + 2] / 255f;
			float cGreen = cat[c + 1] / 255f;
			float cBlue = cat[c + 0] / 255f;
			float dAlpha = dog[d + 3] / 255f;
			float dRed = dog[d + 2] / 255f;
			float dGreen = dog[d + 1] / 255f;
			float dBlue = dog[d + 0] / 255f;

			// Algebraically this matches PixelComposit_Jozan_Mask: an opaque black source sets the
			// channel to 0, and a transparent source leaves it unchanged.
			cat[c + 2] = (byte)((dAlpha * dRed + 1 - dAlpha) * cRed * 255);
			cat[c + 1] = (byte)((dAlpha * dGreen + 1 - dAlpha) * cGreen * 255);
			cat[c + 0] = (byte)((dAlpha * dBlue + 1 - dAlpha) * cBlue * 255);
		}


		public static void ByteMask(byte[] can, Size canS, Point LT, byte[] mask, Size maskS) {
			if (can == null || mask == null) { return; }
			// The mask rectangle at LT is clipped to the canvas. LT (-2, 3) with a 5 x 4 mask on a
			// 10 x 10 canvas covers rows 3 to 6 and columns 0 to 2, and canvas pixel (0, 3) reads
			// mask index 2.
			int st = Math.Max(LT.Y, 0);
			int ed = Math.Min(canS.Height, LT.Y + maskS.Height);
			int sr = Math.Max(LT.X, 0);
			int er = Math.Min(canS.Width, LT.X + maskS.Width);

			for (int y = st; y < ed; y++) {
				for (int x = sr; x < er; x++) {
					// The canvas offset counts four bytes per pixel, while the mask offset counts
					// one byte per pixel.
					MaskComposit(can, (y * canS.Width + x) * 4, mask, (y - LT.Y) * maskS.Width + (x - LT.X));
				}
			}
		}

		static void MaskComposit(byte[] cat, int c, byte[] dog, int d) {

			// A transparent canvas pixel or a mask value of 255 cannot change alpha, so both
			// return early; otherwise alpha 200 under mask 128 becomes 100.
			if (cat[c + 3] == 0 || dog[d] == 255) { return; }
			float cAlpha = (cat[c + 3]) / 255f;
			float dAlpha = (dog[d]) / 255f;

			float resultAlpha = cAlpha * dAlpha;
			cat[c + 3] = (byte)(resultAlpha * 255);
		}

	}
}
