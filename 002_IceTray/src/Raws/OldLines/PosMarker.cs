/*
 * A marker holding a Pos and a laid-out rectangle; it draws a square of side min(height, 15)
 * centered in the rectangle.
 */
using System;
using System.Linq;
using System.Drawing;

using IceDatas;

namespace IceTray.Raws.OldLines
{
    /// <summary> 束の構成要素 </summary>
    internal class PosMarker
    {
        public Rectangle Rect;//計算後で
        public Pos Pos = Pos.Default;

        public PosMarker() { }
        public PosMarker(Pos p) { Pos = p; }

        /// <summary> 矩形内描画 </summary>
        public virtual void ContentDraw(Graphics g)
        {
            // E.g. a 40-pixel-tall rectangle gives a 15-pixel square; an 8-pixel-tall one gives an
            // 8-pixel square.
            int L = Math.Min(Rect.Height, 15);
            Rectangle rr = new Rectangle(Rect.X + Rect.Width / 2 - L / 2, Rect.Y + Rect.Height / 2 - L / 2, L, L);
            g.DrawRectangle(new Pen(Color.Black), rr);
        }
    }
}
