/*
 * Builds a tinted cheek overlay the size of an image and passes it to each palette map. The
 * pattern image is read once, on first use, from palette/cheek.png next to the executable; if it
 * is not there, the source bytes are returned unchanged. For each pixel with nonzero alpha, a base
 * strength is taken from the pixel's red, green and blue, weighted by the CkBase setting. A fixed
 * pink base color is then blended with red, using the tiled pattern's alpha scaled by CkPtn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using ColorPick.PalletDatas;
using ImageConvert.ByteImages;
using IceDatas;

namespace ImageConvert.PalletRuns
{
    static class CheekOperate
    {
        /// <summary>
        /// Stays null when the file is missing.
        /// </summary>
        static Bitmap cheekImage;
        /// <summary>
        /// Set after the first load attempt whether or not the file was found, so a missing file is
        /// not looked for again.
        /// </summary>
        static bool isCreated = false;
        static void GetCheakLineImage()
        {
            //画像を取得する。
            string dotData = System.Windows.Forms.Application.ExecutablePath;
            //exe自体のディレクトリ取得
            string progDir = Path.GetDirectoryName(dotData);
            //"cheek.png"の絶対パスを取得する。
            //パレットフォルダ内に存在する前提。
            string imagePlace = "cheek.png";
            string cheek = Path.Combine(progDir, "palette", imagePlace);
            // 存在確認
            if (File.Exists(cheek))
            {
                // The decoded image is copied into a new Bitmap, so the stream and the first image
                // can be disposed.
                using (FileStream fs = new FileStream(cheek, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite))
                {
                    using (Image img = Bitmap.FromStream(fs))
                        cheekImage = new Bitmap(img);
                }
            }
            isCreated = true;
        }
        static Color CheakPtnColor
        {
            get
            {
                return Color.Red;
            }
        }
        static Color CheakBaseColor
        {
            get
            {
                return Color.FromArgb(255, 164, 148);
            }
        }

        /// <summary>
        /// パレット描写系。
        /// </summary>
        internal static void PalletBaseDraw(
            IceImage data,
            List<PalletMap> Bases,
            PalletPrime pd)
        {
            byte[] dataByte = data.FullData;
            Size dataS = data.Size;
            // The canvas is handed on with the image's left and top edge as its origin.
            Point dataP = new Point(data.L, data.T);

            //頬染まる物(Primeブラシ関係)調整
            byte[] cheekCanvas = ToCheekByte(dataByte, dataS, pd);

            foreach (PalletMap pm in Bases)
            {
                pm.CheekOnAttack(cheekCanvas, dataS, dataP);
            }
        }

        internal static byte[] ToCheekByte(byte[] dog, Size size, PalletPrime pp)
        {
            if (!isCreated)
                GetCheakLineImage();
            // Returns the input array itself, not a copy.
            if (cheekImage == null) return dog;
            if (size.IsEmpty || dog == null)
                return dog;
            byte[] cov = BitmapConvert.ToByteData(cheekImage);
            byte[] result = ByteCreate(dog, size, cov, cheekImage.Size, pp);
            return result;
        }


        static byte[] ByteCreate(byte[] dog, Size dSize, byte[] cov, Size cSize, PalletPrime pp)
        {
            byte[] result = new byte[dog.Length];
            PalletName pn = pp as PalletName;
            // Only a PalletName carries the CkBase and CkPtn settings; any other type throws.
            if (pn == null) throw new Exception();
            byte cheekBsA = (byte)pn.Apnd.CkBase;
            byte cheekPtA = (byte)pn.Apnd.CkPtn;

            byte dAlpha = cheekBsA;
            // Example: CkBase 90 gives weights of 90 for red, 60 for green and 30 for blue, using
            // integer division.
            byte dAlphaPer_And = (byte)(cheekBsA / 3 * 2);
            byte dAlphaPer_Add = (byte)(cheekBsA / 3);

            Color dgColor = CheakBaseColor;
            byte dR = dgColor.R;
            byte dG = dgColor.G;
            byte dB = dgColor.B;

            Color covColor = CheakPtnColor;
            byte cR = covColor.R;
            byte cG = covColor.G;
            byte cB = covColor.B;

            int dW = dSize.Width;
            int dH = dSize.Height;
            int cW = cSize.Width;
            int cH = cSize.Height;

            for (int y = 0; y < dH; y++)
            {
                for (int x = 0; x < dW; x++)
                {
                    // Pixel layout as read here: index 3 is alpha, 2 is red, 1 is green and 0 is
                    // blue.
                    int d = (y * dW + x) * 4;
                    byte dogAlpha = dog[d + 3];
                    // Transparent pixels stay zero in the new result array.
                    if (dogAlpha != 0)
                    {
                        // The pattern is tiled by modulo. Example: with a 16 by 16 pattern, pixel
                        // (20,3) reads pattern pixel (4,3).
                        int c = ((y % cH) * cW + (x % cW)) * 4;
                        byte covAlpha = cov[c + 3];

                        float cAddey; //ブラシが加算するよ
                        {
                            // Example: an opaque white pixel with CkBase 90 gives 0.9 + 0.6 + 0.3
                            // = 1.8, which PixelCompo_MaskAndColor2 caps at 1.
                            float rad = (float)dog[d + 2] / 0xff * dAlpha / 100f;
                            float gre = (float)dog[d + 1] / 0xff * dAlphaPer_And / 100f;
                            float blu = (float)dog[d + 0] / 0xff * dAlphaPer_Add / 100f;
                            cAddey = (float)dogAlpha / 0xff *
                                (rad + gre + blu);
                        }

                        PixelCompo_MaskAndColor2(
                            result, d,
                            cAddey,
                            dR, dG, dB,
                            covAlpha, cheekPtA,
                            cR, cG, cB);
                    }
                }
            }
            return result;
        }
        static void PixelComposit(
            byte[] canvas, int i,
            byte dAlpha, byte dAlphaPer,
            byte dR, byte dG, byte dB,
            byte cAlpha, byte cAlphaPer,
            byte cR, byte cG, byte cB)
        {
            float da = (float)dAlpha / 0xff * ((float)dAlphaPer / 100f);
            float dr = (float)dR / 0xff;
            float dg = (float)dG / 0xff;
            float db = (float)dB / 0xff;

            float ca = (float)cAlpha / 0xff;
            float cr = (float)cR / 0xff;
            float cg = (float)cG / 0xff;
            float cb = (float)cB / 0xff;

            float rlA = 1 - (1 - da) * (1 - ca);
            canvas[i + 2] = (byte)((
                (ca * cr) + ((1 - ca) * da * dr))
                / rlA * 0xff);
            canvas[i + 1] = (byte)((
                (ca * cg) + ((1 - ca) * da * dg))
                / rlA * 0xff);
            canvas[i + 0] = (byte)((
                (ca * cb) + ((1 - ca) * da * db))
                / rlA * 0xff);
            canvas[i + 3] = (byte)(da * 0xff);
        }
        static void PixelCompo_MaskAndColor(
            byte[] canvas, Color color, int i,
             byte dogAlpha, byte covAlpha)
        {
            if (covAlpha == 0) return;
            float da = (float)canvas[i + 3] / 0xff;
            float dr = (float)canvas[i + 2] / 0xff;
            float dg = (float)canvas[i + 1] / 0xff;
            float db = (float)canvas[i + 0] / 0xff;

            float cr = (float)color.R / 0xff;
            float cg = (float)color.G / 0xff;
            float cb = (float)color.B / 0xff;

            float ca = ((float)dogAlpha / 0xff) * (((float)covAlpha) / 0xff);

            float rlA = 1 - (1 - da) * (1 - ca);
            canvas[i + 2] = (byte)((
                (ca * cr) + ((1 - ca) * da * dr))
                / rlA * 0xff);
            canvas[i + 1] = (byte)((
                (ca * cg) + ((1 - ca) * da * dg))
                / rlA * 0xff);
            canvas[i + 0] = (byte)((
                (ca * cb) + ((1 - ca) * da * db))
                / rlA * 0xff);
            canvas[i + 3] = (byte)(rlA * 0xff);
        }

        static void PixelCompo_MaskAndColor2(
            byte[] canvas, int i, float dAlphaF,
            byte dR, byte dG, byte dB,
            byte cAlpha, byte cAlphaPer,
            byte cR, byte cG, byte cB)
        {
            float da = Math.Min(dAlphaF,1f);
            float dr = (float)dR / 0xff;
            float dg = (float)dG / 0xff;
            float db = (float)dB / 0xff;

            float cr = (float)cR / 0xff;
            float cg = (float)cG / 0xff;
            float cb = (float)cB / 0xff;

            // The pattern's alpha is scaled by the base strength, by the pattern pixel's alpha and
            // by CkPtn as a percentage, then capped at 1.
            float ca = da * ((float)cAlpha / 0xff) * ((float)cAlphaPer / 100f);
            ca = Math.Min(ca, 1);

            // The pattern color is laid over the base color. Example: base strength 1 and pattern
            // alpha 0.5 give alpha 1, red 255, green about 82 and blue about 74.
            float rlA = 1 - (1 - da) * (1 - ca);
            canvas[i + 2] = (byte)((
                (ca * cr) + ((1 - ca) * da * dr))
                / rlA * 0xff);
            canvas[i + 1] = (byte)((
                (ca * cg) + ((1 - ca) * da * dg))
                / rlA * 0xff);
            canvas[i + 0] = (byte)((
                (ca * cb) + ((1 - ca) * da * db))
                / rlA * 0xff);
            canvas[i + 3] = (byte)(rlA * 0xff);
        }
    }
}
