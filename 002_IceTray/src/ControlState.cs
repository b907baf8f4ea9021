/*
 * GDI+ drawing helpers for cubes and their marker overlays. CCDraw.CubeDraw reads a RawBar's flags
 * and sends it to one private shape routine, and each routine creates and disposes its own Pen.
 * The marker methods paint small squares, strips and numbers into the right-hand and bottom-right
 * parts of a cell rectangle. SCDraw adds dots and placeholder shapes. The cached brushes in both
 * classes, and the shared pens taken from DrawToolI, are static, live for the whole process and
 * are not disposed here.
 */
using System;
using System.Linq;
using System.Drawing;
using IceTray.Raws;
using IceTray.Act;

namespace IceTray
{
    internal static class CCDraw
    {
		static readonly Brush OutDataBrush = new SolidBrush(Color.SkyBlue);
		static readonly Brush PalletAcBrush = new SolidBrush(Color.Orange);

        //　キューブ描画
        public static void CubeDraw(Graphics g, Rectangle rect, RawBar rw)
        {
            CubeDraw(g, rect, rw, Color.Black, 255);
        }

        /// <summary>
        /// Flags are tested in a fixed order, so IsLeft wins over every other flag and IsNormal
        /// over the rest. A non-empty bar gets the red diagonal when Invisible and the top and
        /// bottom edges when IsCross, or both if both are set; if neither is set, this method draws
        /// nothing for it. An empty bar ignores DC and alpha and is drawn gray at full opacity.
        /// </summary>
        public static void CubeDraw(Graphics g, Rectangle rect, RawBar rw, Color DC, byte alpha)
        {
            if (rw.IsLeft)
            {
                Draw_Left(g, rect, DC, alpha, rw.IsEmpty);
                return;
            }
            else if (rw.IsNormal)
            {
                Pen pn = new Pen(Color.FromArgb(alpha, DC));
                g.DrawRectangle(pn, rect);
                pn.Dispose();
                return;
            }
            else if (!rw.IsEmpty)
            {
                if (rw.Invisible)
                {
                    Draw_Invisible(g, rect, DC, alpha);
                }

                if (rw.IsCross)
                {
                    Draw_Cross(g, rect, DC, alpha);
                    return;
                }
            }
            else
            {
                Draw_Empty(g, rect, rw.IsCross, EmptyColor(255), 255);
            }
        }

        /// <summary>
        /// Draws a red line between the two CornerPoint results and an outline at half the
        /// requested alpha, so alpha 255 gives 127 for the outline.
        /// </summary>
        private static void Draw_Invisible(Graphics g, Rectangle rect, Color DC, byte alpha)
        {
            Point pA = GeneralO.Extend_Rectangle.CornerPoint(rect, true, true);
            Point pB = GeneralO.Extend_Rectangle.CornerPoint(rect, false, false);

            Pen pR = new Pen(Color.FromArgb(alpha, Color.Red));
            Pen pC = new Pen(Color.FromArgb(alpha / 2, DC));

            g.DrawLine(pR, pA, pB);
            g.DrawRectangle(pC, rect);

            pR.Dispose();
            pC.Dispose();
        }

        /// <summary>
        /// Only the top and bottom edges are drawn, and the sides stay open.
        /// </summary>
        private static void Draw_Cross(Graphics g, Rectangle rect, Color DC, byte alpha)
        {

            int ax = rect.X;
            int ay = rect.Y;
            int bx = rect.Right;
            int by = rect.Bottom;

            Pen pn = new Pen(Color.FromArgb(alpha, DC));

            g.DrawLine(pn, ax, ay, bx, ay);
            g.DrawLine(pn, ax, by, bx, by);

            pn.Dispose();

        }

        /// <summary>
        /// When Cross is set, the passed color is replaced by the green cross-line color at the
        /// same alpha. From each of the two CornerPoint results it draws one vertical stroke as
        /// long as the rectangle's height and one horizontal stroke a tenth of its width. A 100x40
        /// rectangle gives 10 px horizontal strokes. The second pair runs in the opposite
        /// directions from the first.
        /// </summary>
        public static void Draw_Empty(Graphics g, Rectangle rect, bool Cross, Color DC, byte alpha)
        {
            Pen pn = new Pen(Color.FromArgb(alpha, DC));
            if (Cross)
            {
                pn.Color = CrossLineColor(alpha);
            }

            int lwidth = rect.Width / 10;
            int lhight = rect.Height;

            //左下コーナー
            Point pb = GeneralO.Extend_Rectangle.CornerPoint(rect, true, true);
            Point pt = GeneralO.Extend_Rectangle.CornerPoint(rect, false, false);

            g.DrawLine(pn, pb.X, pb.Y, pb.X, pb.Y + lhight);
            g.DrawLine(pn, pb.X, pb.Y, pb.X + lwidth, pb.Y);

            g.DrawLine(pn, pt.X, pt.Y, pt.X, pt.Y - lhight);
            g.DrawLine(pn, pt.X, pt.Y, pt.X - lwidth, pt.Y);

            pn.Dispose();

        }

        /// <summary>
        /// The arrow tip takes a strip two thirds of the height wide, capped at the full width. A
        /// 30 px high, 100 px wide rect gives width 20, so p2 and p4 sit 20 px left of the right
        /// edge and p3 sits on the right edge at mid-height. Empty chooses which corner polyline
        /// completes the shape.
        /// </summary>
        private static void Draw_Left(Graphics g, Rectangle rect, Color DC, byte alpha, bool Empty)
        {

            int width = Math.Min(rect.Height * 2 / 3, rect.Width);
            int centerX = rect.Right - width;

            Point ThL = GeneralO.Extend_Rectangle.CornerPoint(rect, true, true);
            Point ThR = GeneralO.Extend_Rectangle.CornerPoint(rect, true, false);
            Point TrL = GeneralO.Extend_Rectangle.CornerPoint(rect, false, true);
            Point TrR = GeneralO.Extend_Rectangle.CornerPoint(rect, false, false);

            Point p2 = new Point(centerX, rect.Y);
            Point p3 = new Point(rect.Right, rect.Y + rect.Height / 2);
            Point p4 = new Point(centerX, rect.Bottom);
            Pen pn = new Pen(Color.FromArgb(alpha, DC));
            g.DrawLines(pn, new Point[] { p2, p3, p4 });
            if (Empty)
            {
                g.DrawLines(pn, new Point[] { p2, TrL, TrR, p4 });
            }
            else
            {
                g.DrawLines(pn, new Point[] { ThL, TrL, TrR, ThR });
            }
            pn.Dispose();
        }

        internal static Color CrossLineColor(byte a)
        {
            return Color.FromArgb(a, 100, 200, 100);
        }
        internal static Color EmptyColor(byte a)
        {
            return Color.FromArgb(a, Color.Gray);
        }

        public static System.Drawing.Color SelectedColor
        {
            get
            {
                return Color.FromArgb(50, Color.DarkBlue);
            }
        }
        public static System.Drawing.Color ActiveColor
        {
            get
            {
                return Color.FromArgb(170, Color.Red);
            }
        }

        /// <summary>
        /// The active mark is a fixed 10 px band along the right edge, running the full height.
        /// </summary>
        public static void ActiveFill(Graphics g, Rectangle rect)
        {
            int ActiveWidth = 10;
            Brush br = new SolidBrush(ActiveColor);
            g.FillRectangle(br, rect.Right - ActiveWidth, rect.Y, ActiveWidth, rect.Height);
            br.Dispose();
        }
        public static void SelectedFill(Graphics g, Rectangle rect)
        {
            Brush br = new SolidBrush(SelectedColor);
            g.FillRectangle(br, rect);
            br.Dispose();
        }

        public static void NumberDraw(Graphics g, Rectangle rect, int num, Color color)
        {
            // Cells smaller than 20x15 get no number, because the text starts 20 px left of the
            // right edge.
            if (rect.Width < 20 || rect.Height < 15)
                return;

            //20pxは決め打ち
            int x = rect.Right - 20;
            int y = rect.Y;
            Font f = GeneralO.DrawTemp.GetFont(12);
            Brush br = new SolidBrush(color);
            g.DrawString(num.ToString(), f, br, x, y);

            f.Dispose();
            br.Dispose();
        }

        public static void OutDataDraw(Graphics g, Rectangle rect, IceTray.Datas.OutPutMode OutMode)
        {
            OutDataDraw(g, rect.X, rect.Y, rect.Width, rect.Height, OutMode);
        }
        /// <summary>
        /// The marker square is at most 12 px and shrinks to h in lower cells; it sits in the
        /// bottom-right corner. With x 0, w 100 and h 30 it is a 12 px square at (88, 18). Normal
        /// fills it sky blue and Each draws a bar across its middle. The outline is drawn in every
        /// mode.
        /// </summary>
        public static void OutDataDraw(Graphics g, int x, int y, int w, int h, IceTray.Datas.OutPutMode OutMode)
        {
            int sz = Math.Min(12, h);
            int sx = x + w - sz;
            int sy = y + h - sz;
            if (OutMode == Datas.OutPutMode.Normal)
            {
                g.FillRectangle(OutDataBrush, sx, sy, sz, sz);
            }
            else if (OutMode == Datas.OutPutMode.Each)
            {
                int bsy = sy + sz / 2;
                g.DrawLine(DrawToolI.Pen, sx, bsy, sx + sz, bsy);
            }
            else
            {
                // Any mode other than Normal or Each draws a diagonal slash.
                g.DrawLine(DrawToolI.Pen, sx + sz, sy, sx, sy + sz);
            }
            g.DrawRectangle(DrawToolI.Pen, sx, sy, sz, sz);
        }
        public static void PalletActiveDraw(Graphics g, Rectangle rect)
        {
            PalletActiveDraw(g, rect.X, rect.Y, rect.Width, rect.Height);
        }
        /// <summary>
        /// Uses the same size rule as OutDataDraw but shifts one more square width left, so it sits
        /// directly beside the output marker. With w 100 and sz 12 it starts at x 76.
        /// </summary>
        public static void PalletActiveDraw(Graphics g, int x, int y, int w, int h)
        {
            int sz = Math.Min(12, h);
            int sx = x + w - sz * 2;
            int sy = y + h - sz;
            g.FillRectangle(PalletAcBrush, new Rectangle(sx, sy, sz, sz));
        }
    }

    internal static class SCDraw
    {
        public static void ActivePointa(Graphics g, Rectangle rect)
        {
            ActivePointa(g, rect, false);
        }
        /// <summary>
        /// The dot's diameter is half the height, capped at 12; under moves it from the top-left to
        /// the bottom-left corner.
        /// </summary>
        public static void ActivePointa(Graphics g, Rectangle rect, bool under)
        {
            int x = rect.X;
            int y = rect.Y;
            int h = rect.Height;

            int sz = Math.Min(12, h / 2);
            if (under)
            {
                y += rect.Height - sz;
            }
            g.FillEllipse(AcBrush, new Rectangle(x, y, sz, sz));
        }

        public static void TestOpenPointa(Graphics g, Rectangle rect)
        {
            int x = rect.X;
            int y = rect.Y;
            int h = rect.Height;

            // The horizontal offset is computed from the height: the dot starts h - sz to the
            // right of the left edge.
            int sz = Math.Min(12, h / 2);
            int sx = x + h - sz;
            g.FillEllipse(BlBrush, new Rectangle(sx, y, sz, sz));
        }

        public static void NullCube(Graphics g, Rectangle rect)
        {
            int x = rect.X;
            int y = rect.Y;
            int w = rect.Width;
            int h = rect.Height;

            g.DrawLine(GeneralO.DrawTool.RedPen, x, y, x + w, y + h);
            g.DrawLine(GeneralO.DrawTool.RedPen, x + w, y, x, y + h);
        }

        //空キューブ
        public static void BankCube(Graphics g, Rectangle rect)
        {
            int x = rect.X;
            int y = rect.Y;
            int w = rect.Width;
            int h = rect.Height;

            // The outline is inset to 90% of the width and 80% of the height, then centered. A
            // 100x50 rect gives a 90x40 box offset by (5, 5).
            int w2 = (int)(w * 0.9f);
            int h2 = (int)(h * 0.8f);
            int dx = (w - w2) / 2;
            int dy = (h - h2) / 2;
            g.DrawRectangle(GeneralO.DrawTool.Pen, x + dx, y + dy, w2, h2);
        }

        /// <summary>
        /// Built from CCDraw.ActiveColor, so the dot has the same translucent red as the active
        /// strip.
        /// </summary>
        private static readonly Brush AcBrush = new SolidBrush(CCDraw.ActiveColor);
        private static readonly Brush BlBrush = new SolidBrush(Color.Blue);

    }
}
