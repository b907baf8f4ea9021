/*
 * Moves bitmap pixels to and from flat byte arrays and rescales bitmaps. ToByteData and ToBitmap
 * lock the whole image as Format32bppArgb, whose stride is exactly width * 4, so rows sit back to
 * back with no padding and pixel (x, y) starts at byte (y * width + x) * 4.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageConvert {
	public static class BitmapConvert {

		public static byte[] ToByteData(Bitmap img) {

			int width = img.Width;
			int height = img.Height;

			BitmapData imgPhoto = img.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] bmpData = new byte[width * height * 4];
			System.Runtime.InteropServices.Marshal.Copy(imgPhoto.Scan0, bmpData, 0, bmpData.Length);
			img.UnlockBits(imgPhoto);
			return bmpData;

		}
		/// <summary>
		/// buf must hold width * height * 4 bytes, because Marshal.Copy writes buf.Length bytes
		/// into the locked area.
		/// </summary>
		public static Bitmap ToBitmap(byte[] buf, Size s) {
			int width = s.Width;
			int height = s.Height;
			var result = new Bitmap(width, height);
			BitmapData imgPhoto = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			System.Runtime.InteropServices.Marshal.Copy(buf, 0, imgPhoto.Scan0, buf.Length);
			result.UnlockBits(imgPhoto);

			return result;
		}

		public static Bitmap ZoomChange(Bitmap source, float ratio) {
			// A null or one-pixel-tall source returns null, and the new size is truncated, so 150
			// x 99 at ratio 0.5 becomes 75 x 49.
			if (source == null || source.Height == 1) { return null; }
			if (ratio == 1f) { return (Bitmap)source.Clone(); }
			int s_width = (int)(source.Width * ratio);
			int s_height = (int)(source.Height * ratio);

			var result = ZoomChange(source, new Size(s_width, s_height));
			return result;
		}

		public static Bitmap ZoomChange(Bitmap source, Size size) {
			// A null source, or a size below 1 or above 10000 on either side, returns null; an
			// unchanged size returns a clone instead of redrawing.
			if (size.Width < 1 || size.Height < 1) { return null; }
			if (size.Width > 10000 || size.Height > 10000) { return null; }
			if (source == null) { return null; }
			if (source.Width == size.Width && source.Height == size.Height) { return (Bitmap)source.Clone(); }
			int widthR = size.Width;
			int heightR = size.Height;
			Bitmap bitmapResult = new Bitmap(widthR, heightR);
			var graResult = Graphics.FromImage(bitmapResult);

			graResult.DrawImage(source, 0, 0, widthR, heightR);
			graResult.Dispose();

			return bitmapResult;
		}

	}
}
