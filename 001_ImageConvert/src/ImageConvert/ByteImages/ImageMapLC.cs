/*
 * Adds CloudChange to ImageMap. It aligns dog with this map through L and T and maps each
 * overlapping dog alpha through an IceConv table. It then passes the result, with the colour bytes
 * in three, to ByteComposit.PixelComposit_Mask for the matching pixel of this map.
 */
using System;
using System.Drawing;
using ImageConvert.Compositer;
namespace ImageConvert.ByteImages
{
    public class ImageMapLC : ImageMap
    {
        public ImageMapLC(byte[] b, Size size, Point p)
            : base(b, size, p)
        {

        }
        public void CloudChange(ImageMapLC dog, byte[] three, IceConv Convert)
        {
            if (bt == null || dog.bt == null) { return; }
            int dW = dog.W;
            int dH = dog.H;

            int sl = L - dog.L;
            int st = T - dog.T;

            for (int j = 0; j < dH; j++)
            {
                if (j - st < 0) { continue; }
                if (H - 1 < j - st) { continue; }

                int index1 = j * dW;
                // Dog pixel i sits at x = i - sl in this map, so index2 runs alongside index1;
                // pixels where either alpha is zero are skipped.
                int index2 = (j - st) * W - sl;
                for (int i = 0; i < dW; i++, index1++, index2++)
                {
                    if (i - sl < 0) { continue; }
                    if (W - 1 < i - sl) { continue; }

                    byte F = dog.bt[(index1 << 2) + 3];
                    if (F == 0) { continue; }
                    byte F2 = bt[(index2 << 2) + 3];
                    if (F2 == 0) { continue; }
                    byte h = Convert[F];
                    ByteComposit.PixelComposit_Mask(bt, index2 << 2, three, 0, h);
                }
            }
        }
    }
}
