/*
 * Holds shared GDI+ pens, brushes and fonts, plus helpers that build new ones. DrawTool and
 * DrawToolS are created once as static readonly fields and shared by every painter. Disposing one
 * would break every later draw that uses it. DrawTemp methods return a new object on each call, so
 * the caller owns it and should dispose it, as SizeTexter does with GetFormat inside a using
 * block. DrawToolS builds some of its brushes through DrawTemp.GetBrush.
 */
using System.Drawing;

namespace GeneralO
{
    public static class DrawTool
    {
        //paint

        public static readonly Font Font9 = new Font(FontFamily.GenericSerif, 9);
        /// <summary>
        /// Both fonts are serif, sized 9 and 10 points.
        /// </summary>
        public static readonly Font Font10 = new Font(FontFamily.GenericSerif, 10);

        public static readonly Pen Pen = new Pen(Color.Black);
        public static readonly Pen RedPen = new Pen(Color.Red);
        public static readonly Pen BluePen = new Pen(Color.Blue);
        public static readonly Pen GreenPen = new Pen(Color.Green);
        public static readonly Pen GrayPen = new Pen(Color.Gray);
        /// <summary>
        /// The Pre* colours are a mid grey (180,180,180), darker than LightGray; SizeTexter uses
        /// PreGrayPen for its disabled outline.
        /// </summary>
        public static readonly Pen PreGrayPen = new Pen(Color.FromArgb(180, 180, 180));
        public static readonly Pen LightGrayPen = new Pen(Color.LightGray);

        /// <summary>
        /// Opaque black and white written as explicit ARGB with alpha 255.
        /// </summary>
        public static readonly Brush BlackBrush = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
        public static readonly Brush WhiteBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255));
        public static readonly Brush RedBrush = new SolidBrush(Color.Red);
        public static readonly Brush BlueBrush = new SolidBrush(Color.Blue);
        public static readonly Brush GreenBrush = new SolidBrush(Color.Green);
        public static readonly Brush GrayBrush = new SolidBrush(Color.DarkGray);
        public static readonly Brush PreGrayBrush = new SolidBrush(Color.FromArgb(180, 180, 180));
        public static readonly Brush LightGrayBrush = new SolidBrush(Color.LightGray);
    }
    public static class DrawToolS
    {
        /// <summary>
        /// Alpha 50 out of 255 gives a faint, see-through black for overlays.
        /// </summary>
        public static readonly Pen PalePen = new Pen(Color.FromArgb(50, Color.Black));
        public static readonly Brush PaleBrush = new SolidBrush(Color.FromArgb(50, Color.Black));

        /// <summary>
        /// Alpha 80 marks are slightly stronger than the Pale ones but still show what lies
        /// beneath.
        /// </summary>
        public static readonly Brush FMarkR = new SolidBrush(Color.FromArgb(80, Color.Red));
        public static readonly Brush FMarkB = new SolidBrush(Color.FromArgb(80, Color.Blue));
        public static readonly Brush FMarkG = new SolidBrush(Color.FromArgb(80, Color.Green));
        
        /// <summary>
        /// GetBrush keeps the RGB and swaps in the alpha, so Color.Red with 36 becomes
        /// ARGB(36,255,0,0).
        /// </summary>
        public static readonly Brush PaleRed = DrawTemp.GetBrush(Color.Red, 36);
        public static readonly Brush PaleBlue = DrawTemp.GetBrush(Color.Blue, 54);
        public static readonly Brush PaleGreen = DrawTemp.GetBrush(Color.LightGreen, 128);
        public static readonly Brush PaleGray = DrawTemp.GetBrush(Color.Black, 28);

        /// <summary>
        /// Alpha 12 is the faintest tint in the set.
        /// </summary>
        public static readonly Brush PalePaleRed = DrawTemp.GetBrush(Color.Red, 12);
    }
    public static class DrawTemp
    {
        public static Pen GetPen(Color c, byte alpha, int b)
        {
            // The alpha of c is ignored and replaced, so a partly transparent input colour does
            // not stack with the new alpha.
            var f = Color.FromArgb(alpha, c.R, c.G, c.B);

            // b is the pen width in pixels.
            return new Pen(f, b);
        }
        public static Brush GetBrush(Color c, byte alpha)
        {
            var f = Color.FromArgb(alpha, c.R, c.G, c.B);

            return new SolidBrush(f);
        }
        public static Font GetFont(int size)
        {
            return new Font(FontFamily.GenericSerif, size);
        }
        public static Font GetFontSans(int size)
        {
            return new Font(FontFamily.GenericSansSerif, size);
        }
        public static StringFormat GetFormat()
        {
            // The format centres text both ways and keeps it on one line; text wider than the
            // rectangle is not wrapped.
            return new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };
        }

        public static void SmoothOff(Graphics g)
        {
            // Turning antialiasing off keeps one-pixel lines crisp instead of blurred across two
            // pixels.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
        }

        private static void TestDraw(Bitmap prime)
        {
            Bitmap cur = new Bitmap(prime.Width, prime.Height);
            using (Graphics g = Graphics.FromImage(cur))
            {
                var v = g.VisibleClipBounds;
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;

                g.DrawImage(prime, Point.Empty);
            }
        }
    }
}
