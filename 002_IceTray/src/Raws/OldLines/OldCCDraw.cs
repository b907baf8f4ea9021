/*
 * GDI+ helpers for drawing old cubes. A state number picks a color. CloneCube fills the rectangle
 * with a translucent version of that color, adds a thick dark blue border and writes a label at
 * its top-left corner.
 */
using System.Drawing;

namespace IceTray.Raws.OldLines
{
    internal static class OldCCDraw
    {
        //色種類
        private static Color GetColor(int state)
        {
            // 1 is cube, 2 invisible, 3 cross; any other number, including the value 4 that
            // ViewState can return, falls back to light gray.
            switch (state)
            {
                case 1:
                    return CubeColor;
                case 2:
                    return InvisibleColor;
                case 3:
                    return CrossColor;
                default:
                    return EmptyColor;
            }
        }

        private static Color CubeColor { get { return Color.FromArgb(100, 200, 255); } }
        private static Color InvisibleColor { get { return Color.FromArgb(180, 220, 200); } }
        private static Color CrossColor { get { return Color.FromArgb(100, 255, 150); } }
        private static Color EmptyColor { get { return Color.LightGray; } }

        //Rectはブロック分のが入ってらしい

        public static void TopCube(Graphics g, Rectangle rect, int state, bool read)
        {
            //覗き穴追加ができます v ------
            g.DrawRectangle(new Pen(Color.Black), rect);
        }
        public static void CloneCube(Graphics g, Rectangle rect, int state, string st)
        {
            //キューブごとの色
            byte gtHint = 60;
            //状態種類ごとの色
            Brush b = new SolidBrush(Color.FromArgb(gtHint, GetColor(state)));
            // Alpha 60 keeps the fill translucent; the border and label text are drawn over it
            // afterwards.
            g.FillRectangle(b, rect);
            //境界線の色
            g.DrawRectangle(new Pen(Color.DarkBlue, 3), rect);
            //総数を表示 str
            g.DrawString(st, DrawToolI.Font, new SolidBrush(Color.Black), new Point(rect.X, rect.Y));
        }
    }
}
