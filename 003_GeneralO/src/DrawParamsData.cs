/*
 * Computes where to draw an image of size primeS, scaled to fit and centered in a view of size
 * viewS. SetData1 must run before SetData2, because the fit ratio uses the view width and height
 * SetData1 stores after subtracting rightPad and clamping to at least 1. SetData2 then stores the
 * scaled image size, also clamped to at least 1. The getters check these bounds and a positive
 * ratio before returning the centered rectangle, the center or the ratio.
 */
using System;
using System.Drawing;

namespace GeneralO
{
    public class DrawParamsData
    {
        private int rightPad=2;


        int w;
        int h;
        float ratio = 1;

        float cW;
        float cH;

        float bW;
        float bH;

        public DrawParamsData(Size viewS, Size primeS)
        {
            SetData1(viewS);
            SetData2(primeS);
        }
        public DrawParamsData(Size viewS, Size primeS,int pad)
        {
            this.rightPad = pad;
            SetData1(viewS);
            SetData2(primeS);
        }





        public void SetData1(Size viewS)
        {


            // For example, a 102x52 view with the default pad of 2 gives w=100, h=50 and center
            // (50,25).
            w = viewS.Width - rightPad;
            h = viewS.Height - rightPad;
            if (w < 1) w = 1;
            if (h < 1) h = 1;

            cW = w / 2f;
            cH = h / 2f;
        }

        public void SetData2(Size primeS)
        {
            // Fitting a 200x50 image into 100x50 gives ratios 0.5 and 1.0; the smaller wins, so
            // bW=100, bH=25 and GetDrawRectF returns (0,12.5,100,25).
            ratio
                = ImageSizer.GetFitRatio(primeS.Width, primeS.Height, w, h);

            bW = primeS.Width * ratio;
            bH = primeS.Height * ratio;

            // A zero-sized image makes GetFitRatio return 0; these clamps still set bW and bH to
            // 1, but SelfCheck then fails on the ratio.
            if (bW < 1) bW = 1;
            if (bH < 1) bH = 1;
        }


        public static RectangleF StaticDrawRectF(Size viewS, Size imgS)
        {
            var da = new DrawParamsData(viewS, imgS);
            var r = da.GetDrawRectF();
            return r;
        }

        public RectangleF GetDrawRectF()
        {
            // Throws whenever SelfCheck fails, for example after a zero-sized image.
            if (!SelfCheck()) throw new Exception();

            float x, y;

            x = cW - bW / 2;
            y = cH - bH / 2;

            RectangleF rect = new RectangleF(x, y, bW, bH);

            return rect;
        }


        public void GetParams1(out PointF center, out float r)
        {
            if (!SelfCheck()) throw new Exception();

            center = new PointF(cW, cH);
            r = ratio;

        }

        public void GetParamsCCZ(out float cx, out float cy, out float r)
        {
            if (!SelfCheck()) throw new Exception();

            cx = cW;
            cy = cH;
            r = ratio;
        }

        public bool SelfCheck()
        {
            if (w < 1) return false;
            if (h < 1) return false;

            if (bW < 1) return false;
            if (bH < 1) return false;

            if (ratio <= 0) return false;
            return true;
        }
    }
}
