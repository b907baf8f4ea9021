/*
 * Hit-tests a point against a band of width dif on each side of a rectangle's edges. PreCheck
 * tests whether the point lies anywhere in that band. GetPtnNum splits the band into four edge
 * strips and four corner squares and returns the index of the one containing the point.
 * NumToCursor casts that index to VectPtn and maps it to a resize cursor.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

namespace GeneralO
{
	public static class RectArroundOn
	{
        /// <summary>
        /// rectの周囲にマウス座標があるか
        /// </summary>
        public static bool PreCheck(Rectangle rect,Point m,int dif)
        {
            var iRect=rect.GetDeflate(dif);
            var oRect=rect.GetDeflate(-dif);
            // The point must be inside the rectangle grown by dif but outside the one shrunk by
            // dif; GetDeflate is called with a negative amount to grow it.
            var res =oRect.Contains(m) && !iRect.Contains(m);
            return res;
        }


        public static int GetPtnNum(Rectangle rect, Point m, int dif)
        {

            #region それぞれの矩形

            Rectangle[] r = GetRects(rect, dif);

            #endregion

            // Starts at 1 because slot 0 is the empty no-hit entry, and 0 is also returned when no
            // slot matches.
            for (int i = 1; i < r.Length; i++)
            {
                if (r[i].Contains(m)) return i;
            }

            return 0;
        }

        
        static Rectangle[] GetRects(Rectangle rect,int dif)
        {
            #region 中心の数値

            int rl = rect.Left - dif;
            int il = rect.Left + dif;
            int ir = rect.Right - dif;
            int rr = rect.Right + dif;

            int rt = rect.Top - dif;
            int it = rect.Top + dif;
            int ib = rect.Bottom - dif;
            int rb = rect.Bottom + dif;

            #endregion

            Rectangle[] r = new Rectangle[9];
            r[0] = Rectangle.Empty;

            // Slots 1 to 4 are the left, right, top and bottom strips, spanning only between the
            // corners; slots 5 to 8 are the left-top, right-top, left-bottom and right-bottom
            // corner squares, each 2*dif on a side. For example, rect (0,0,100,50) with dif 3
            // gives slot 1 = (-3,3,6,44).
            r[1] = new Rectangle(rl, it, il - rl, ib - it);
            r[2] = new Rectangle(ir, it, rr - ir, ib - it);
            r[3] = new Rectangle(il, rt, ir - il, it - rt);
            r[4] = new Rectangle(il, ib, ir - il, rb - ib);
            r[5] = new Rectangle(rl, rt, il - rl, it - rt);
            r[6] = new Rectangle(ir, rt, rr - ir, it - rt);
            r[7] = new Rectangle(rl, ib, il - rl, rb - ib);
            r[8] = new Rectangle(ir, ib, rr - ir, rb - ib);
            return r;
        }

        public static VectPtn NumToPtn(int num)
        {
            var ptn = (VectPtn)num;
            return ptn;
        }

        /// <summary>
        /// Throws for any number that is not one of the VectPtn values checked below.
        /// </summary>
        public static Cursor NumToCursor(int num)
        {
            var ptn = NumToPtn(num);
            if (ptn == VectPtn.None) return Cursors.Default;
            if (ptn == VectPtn.Left || ptn == VectPtn.Right) return Cursors.SizeWE;
            if (ptn == VectPtn.Top || ptn == VectPtn.Bottom) return Cursors.SizeNS;
            if (ptn == VectPtn.LT || ptn == VectPtn.RB) return Cursors.SizeNWSE;
            if (ptn == VectPtn.RT || ptn == VectPtn.LB) return Cursors.SizeNESW;

            throw new Exception();
        }
    }
}
