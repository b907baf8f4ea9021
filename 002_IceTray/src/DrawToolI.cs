/*
 * Process-wide pens, brushes and a font shared by the drawing code, for example CCDraw's output
 * marker and the RectsV overlay. Every user gets the same instance, so callers borrow these
 * objects and must not dispose or change them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using IceTray.Raws;

namespace IceTray
{
    internal static class DrawToolI
    {
        public static readonly Font Font = new Font(FontFamily.GenericSerif, 10);
        public static readonly Pen Pen = new Pen(Color.Black);
        public static readonly Pen RedPen = new Pen(Color.Red);
        public static readonly Pen BluePen = new Pen(Color.Blue);
        public static readonly Pen GrayPen = new Pen(Color.Gray);
        public static readonly Pen LightGrayPen = new Pen(Color.LightGray);
        /// <summary>
        /// Pens and brushes with alpha 80 are translucent, so whatever is drawn underneath stays
        /// visible.
        /// </summary>
        public static readonly Pen FreeCoverPen = new Pen(Color.FromArgb(80, Color.Black));
        public static readonly Pen CenterPen = new Pen(Color.FromArgb(80, Color.Red));
        public static readonly Pen ViewCenterPen = new Pen(Color.FromArgb(255, Color.Green), 1);
        public static readonly Brush FMarkR = new SolidBrush(Color.FromArgb(80, Color.Red));
        public static readonly Brush FMarkB = new SolidBrush(Color.FromArgb(80, Color.Blue));
        public static readonly Brush FMarkG = new SolidBrush(Color.FromArgb(80, Color.Green));
        //オペレート
        public static readonly Pen MovePen = new Pen(Color.FromArgb(255, 220, 130, 50));
        /// <summary>
        /// Alpha 128 for the move fill and 30 for the point and component fills keep the content
        /// beneath visible through them.
        /// </summary>
        public static readonly Brush MoveBrush = new SolidBrush(Color.FromArgb(128, 255, 200, 0));
        public static readonly Brush OnPointBrush = new SolidBrush(Color.FromArgb(30, 255, 50, 50));
        public static readonly Brush CompoBrush = new SolidBrush(Color.FromArgb(30, 0, 0, 0));
        public static readonly Brush OverCompoBrush = new SolidBrush(Color.FromArgb(30, 100, 0, 0));
        public static readonly Brush BlackBrush = new SolidBrush(Color.FromArgb(255, 0,0,0));
        public static readonly Brush WhiteBrush = new SolidBrush(Color.FromArgb(255, 255,255,255));
        public static readonly Brush GrayBrush = new SolidBrush(Color.DarkGray);

		/// <summary>
		/// Mostly opaque white at alpha 180.
		/// </summary>
		public static readonly Brush TextBackBr = new SolidBrush(Color.FromArgb(180, 255,255,255));
    }
}
