/*
 * Draws bitmaps onto GDI+ surfaces, centred in a target area, offset by Pos.Point and scaled by
 * Pos.Zoom as a percentage. Its pixel helpers lock a 32bpp ARGB bitmap, copy the bytes to an
 * array, change alpha or colour, and copy them back. When alpha is below 100, drawing uses a
 * temporary copy that is then disposed, so drawing never changes the caller's bitmap. ZoomChange
 * reuses Draw to render a resized copy.
 */
namespace IceTray.xxxFold {
    using IceDatas;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    internal static class ___Composit {
        public static void Draw(Graphics g, Size size, Bitmap source, Point point) {
            Pos buf = new Pos(point);
            Draw(g, size, source, buf);
        }
        /// <summary>
        /// Example: a target width of 200, a source width of 100, Zoom 50 and Point.X 10 give SizeW
        /// 50 and X = 100 + 10 - 25 = 85. W / 2 is integer division, so an odd width loses half a
        /// pixel.
        /// </summary>
        public static void Draw(Graphics g, Size size, Bitmap source, Pos pos) {
            if (source == null) return;
            int W = size.Width;
            int H = size.Height;
            float X, Y;
            float SizeW = source.Width * pos.Zoom / 100f;
            float SizeH = source.Height * pos.Zoom / 100f;

            X = W / 2 + pos.Point.X - ((source.Width * pos.Zoom / 100f) / 2);
            Y = H / 2 + pos.Point.Y - ((source.Height * pos.Zoom / 100f) / 2);
            // source is reassigned to the alpha copy, so the Dispose below releases only that
            // copy.
            if (pos.Alpha != 100f) source = AlphaConvert(source, pos.Alpha);
            g.DrawImage(source, X, Y, SizeW, SizeH);
            if (pos.Alpha != 100f) source.Dispose();
        }
        public static void ViewDraw(Graphics g, Bitmap im, Pos pos, float zoom, Size viewsize) {
            float CW = ((float)viewsize.Width) / 2;
            float CH = ((float)viewsize.Height) / 2;
            ViewDraw(g, im, pos, zoom, CW, CH);
        }
        /// <summary>
        /// The size uses both the view zoom and Pos.Zoom, but the Point offset is scaled by the
        /// view zoom alone. For example, centre 200, width 100, zoom 2, Pos.Zoom 50 and Point.X 10
        /// give w 100 and x = 200 - 50 + 20 = 170.
        /// </summary>
        public static void ViewDraw(Graphics g, Bitmap im, Pos pos, float zoom, float cW, float cH) {
            if (im == null) return;
            Bitmap img = null;
            if (pos.Alpha == 100f) img = im;
            else img = AlphaConvert(im, pos.Alpha);
            float Zm = ((float)pos.Zoom) / 100f;  // 100 = 100%
            float w = im.Width * zoom * Zm;
            float h = im.Height * zoom * Zm;
            float x, y;
            x = pos.Point.X * zoom;
            y = pos.Point.Y * zoom;
            x = (cW - ((w) / 2)) + x;
            y = (cH - ((h) / 2)) + y;
            g.DrawImage(img, x, y, w, h);
            if (img != im) img.Dispose();
        }
        /// <summary>
        /// Outlines the image at the same position ViewDraw uses, but sizes it by the view zoom
        /// only, because Pos.Zoom is not applied here.
        /// </summary>
        public static void Border(Graphics g, Bitmap im, Pos pos, float zoom, Size viewsize, Color c) {
            float CW = ((float)viewsize.Width) / 2;
            float CH = ((float)viewsize.Height) / 2;
            Pen pen = new Pen(c, 1.5f);
            float w = im.Width * zoom;
            float h = im.Height * zoom;
            float x, y;
            x = pos.Point.X * zoom;
            y = pos.Point.Y * zoom;
            x = (CW - ((w) / 2)) + x;
            y = (CH - ((h) / 2)) + y;
            g.DrawRectangle(pen, x, y, w, h);
        }
        public static void Border(Graphics g, Bitmap im, Pos pos, float zoom, Size viewsize) {
            Border(g, im, pos, zoom, viewsize, Color.Black);
        }
        public static void AlphaChange(Bitmap img, float per) {
            int W = img.Width;
            int H = img.Height;
            BitmapData LImg = img.LockBits(new Rectangle(0, 0, W, H),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // At 32bpp each pixel takes four bytes and rows carry no padding, so W * H * 4 covers
            // the whole locked area.
            byte[] Cky = new byte[W * H * 4];
            Marshal.Copy(LImg.Scan0, Cky, 0, Cky.Length);
            ByteAlpha(Cky, per);
            Marshal.Copy(Cky, 0, LImg.Scan0, Cky.Length);
            img.UnlockBits(LImg);
        }
        public static Bitmap AlphaConvert(Bitmap img, float per) {
            Bitmap re = new Bitmap(img.Width, img.Height);
            int W = img.Width;
            int H = img.Height;
            byte[] Cky = new byte[W * H * 4];
            BitmapData LImg = img.LockBits(new Rectangle(0, 0, W, H),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            Marshal.Copy(LImg.Scan0, Cky, 0, Cky.Length);
            // The source is unlocked before the new bitmap is locked. The new bitmap uses the
            // default 32bpp ARGB format and is returned for the caller to dispose.
            img.UnlockBits(LImg);
            ByteAlpha(Cky, per);
            BitmapData ReImg = re.LockBits(new Rectangle(0, 0, W, H),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            Marshal.Copy(Cky, 0, ReImg.Scan0, Cky.Length);
            re.UnlockBits(ReImg);
            return re;
        }
        public static void ColorClip(Bitmap img, Color c) {
            int W = img.Width;
            int H = img.Height;
            BitmapData LImg = img.LockBits(new Rectangle(0, 0, W, H),
                    ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] Cky = new byte[W * H * 4];
            Marshal.Copy(LImg.Scan0, Cky, 0, Cky.Length);
            ByteColorClip(Cky, c);
            Marshal.Copy(Cky, 0, LImg.Scan0, Cky.Length);
            img.UnlockBits(LImg);
        }
        /// <summary>
        /// Each pixel's bytes are in blue, green, red, alpha order, so offset 3 is alpha. For
        /// example, alpha 200 with per 50 becomes 100; fully transparent pixels are skipped.
        /// </summary>
        public static void ByteAlpha(byte[] cat, float per) {
            for (int i = 0; i < cat.Length / 4; i++) {
                if (cat[i * 4 + 3] != 0) {
                    float b = cat[i * 4 + 3];
                    b *= (per / 100f);
                    cat[i * 4 + 3] = (byte)b;
                }
            }
        }
        /// <summary>
        /// Sets every non-transparent pixel to colour c and keeps its alpha, which turns the image
        /// into a flat-coloured silhouette.
        /// </summary>
        public static void ByteColorClip(byte[] cat, Color c) {
            for (int i = 0; i < cat.Length / 4; i++) {
                if (cat[i * 4 + 3] != 0) {
                    cat[i * 4] = (byte)(c.B);
                    cat[i * 4 + 1] = (byte)(c.G);
                    cat[i * 4 + 2] = (byte)(c.R);
                }
            }
        }
        /// <summary>
        /// Blends dog over cat wherever dog is not transparent, weighted by dog's alpha. For
        /// example, transparent black under red at alpha 128 gives alpha 0 + 255 * 0.502 = 128 and
        /// red 128. dog must be at least as long as cat.
        /// </summary>
        public static void ToByteFromByte(byte[] cat, byte[] dog) {
            for (int i = 0; i < cat.Length / 4; i++) {
                if (dog[i * 4 + 3] != 0) {
                    float Ca = cat[i * 4 + 3];
                    float Cr = cat[i * 4 + 2];
                    float Cg = cat[i * 4 + 1];
                    float Cb = cat[i * 4];
                    float Da = dog[i * 4 + 3];
                    float Dr = dog[i * 4 + 2];
                    float Dg = dog[i * 4 + 1];
                    float Db = dog[i * 4];

                    float newCa = Ca + (255f - Ca) * (Da / 255f);
                    float newCr = Cr + (Dr - Cr) * (Da / 255f);
                    float newCg = Cg + (Dg - Cg) * (Da / 255f);
                    float newCb = Cb + (Db - Cb) * (Da / 255f);
                    cat[i * 4 + 3] = (byte)newCa;
                    cat[i * 4 + 2] = (byte)newCr;
                    cat[i * 4 + 1] = (byte)newCg;
                    cat[i * 4 + 0] = (byte)newCb;
                }
            }
        }
        /// <summary>
        /// A ratio of 1 returns a clone. Otherwise a bitmap of the scaled size is made, for example
        /// 150 by 100 from 300 by 200 at ratio 0.5, and the source is drawn into it through Draw,
        /// with Pos.Default's zoom multiplied by ratio.
        /// </summary>
        public static Bitmap ZoomChange(Bitmap source, float ratio) {
            if (ratio == 1) return (Bitmap)source.Clone();
            int W = (int)(source.Width * ratio);
            int H = (int)(source.Height * ratio);
            Bitmap bmp = new Bitmap(W, H);
            Graphics g = Graphics.FromImage(bmp);
            Pos pos = Pos.Default;
            pos.Zoom *= ratio;
            ___Composit.Draw(g, bmp.Size, source, pos);
            g.Dispose();
            return bmp;
        }

        /// <summary>
        /// Compares the bytes one by one.
        /// </summary>
        public static bool BytesEqual(byte[] dog, byte[] cat) {
            // Arrays of different lengths return false before any byte is compared.
            if (dog.Length != cat.Length) return false;
            for (int i = 0; i < dog.Length; i++)
                if (dog[i] != cat[i])
                    return false;
            return true;
        }
    }
}
