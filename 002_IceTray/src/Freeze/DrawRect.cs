/*
 * Paints the Freezer view from rectangles that SetRect has already stored on each RawBar. Head
 * draws joint headers recursively. OneHead layers a header's state marks, text and border.
 * GrayCompo draws the frame-scale ruler with tick marks, markers and an overflow band. Top draws
 * the tray's title cell at the fixed head position.
 */
using System.Drawing;
using System.Collections.Generic;
using GeneralO;
using IceTray.Raws;
using IceTray.Raws.Joint;

namespace IceTray.Freeze
{
    /// <summary>
    /// Rectから実際にドロープを行うクラス
    /// </summary>
    static class DrawRect
    {
        public static void Cont(Graphics g, RawBar tray, Rectangle map, Size sp)
        {
            tray.ContentDraw(g, map, sp);
            MoveRects.Draw(g, tray);
        }

        public static void Head(Graphics g, RawBar rw,bool isTop=true)
        {
            // A joint not joined sideways is drawn as its children's headers, not as one block.
            if (rw is JointRaw && !((JointRaw)rw).SideJoin)
            {
                _JointRowHead(g, (JointRaw)rw, isTop);
            }
            else
            {
                OneHead(g, (rw).HeadRect, rw);
            }
        }

        private static void _JointRowHead(Graphics g, JointRaw jr, bool isTop)
        {
            if (isTop)
            {
                foreach (var rw in jr.ViewRaws)
                {
                    Head(g, rw,false);
                }
            }
            else
            {
                var list = jr.ViewRaws;
                foreach (var t in list)
                {
                    // At a nested level, the CompoLine child's slot shows the joint's own header.
                    // Every other child is drawn in its own rectangle.
                    if (t is CompoLine)
                    {
                        OneHead(g, jr.HeadRect, jr);
                    }
                    else
                    {
                        OneHead(g, t.HeadRect, t);
                    }
                }
                // An open joint gets a red vertical line from a corner of its header down to the
                // bottom of its last child's header. This needs ViewRaws to be non-empty.
                if (jr.Open)
                {
                    Point pt = Extend_Rectangle.CornerPoint(jr.HeadRect, true, false);
                    int h =list[list.Count - 1].HeadRect.Bottom;
                    g.DrawLine(DrawToolI.RedPen, pt.X, pt.Y, pt.X, h);
                }
            }
        }

        public static void OneHead(Graphics g, Rectangle rect, RawBar rw)
        {
            // Layers are painted in order: selection, active state, source cube, output mode and
            // pallet mark. The text and border are drawn last so they stay on top.
            if (rw.Selected)
            {
                CCDraw.SelectedFill(g, rect);
            }
            if (rw.Active)
            {
                CCDraw.ActiveFill(g, rect);
            }
            if (rw.ThisSource != null)
            {
                rw.ThisSource.CubeDraw(g, rect);
            }
            if (rw.OutData != null)
            {
                CCDraw.OutDataDraw(g, rect, rw.OutData.OutMode);
            }
            if(rw.PalletActive)
            {
                CCDraw.PalletActiveDraw(g, rect);
            }
            if(rw.Invisible)
            {
                g.DrawString(rw.HeadName, DrawToolI.Font, DrawToolI.GrayBrush, rect.X, rect.Y);
                g.DrawLine(DrawToolI.Pen, GeneralO.Extend_Rectangle.CornerPoint(rect,true,true), GeneralO.Extend_Rectangle.CornerPoint(rect, false, false));
            }
            else
            {
            g.DrawString(rw.HeadName, DrawToolI.Font, DrawToolI.BlackBrush, rect.X, rect.Y);
            }
            g.DrawRectangle(DrawToolI.Pen, rect);
        }

        public static void GrayCompo(Graphics g, float x, float zoom, RawBar rw)
        {
            int y = FreezeSize.DrawY;
            int w = FreezeSize.FrameW;
            int h = FreezeSize.MapCompoH;
            int sp = FreezeSize.SpaceW;
            // cx is the pitch of one frame cell including the gap. The bar has no trailing gap.
            // Example: w 20, sp 4, zoom 1, len 3 give cx 24 and cw 68.
            float cx = (w + sp) * zoom;
            int len = rw.Len;
            float cw = len * cx - sp * zoom;
            g.FillRectangle(DrawToolI.CompoBrush, x, y, cw, h);
            _MEMORI(g, x, y, cx, h, len);
            _CompoMarker(g, x, y, cx, h, rw.CMarkers);
            if (rw.RevFrame > 0)
            {
                // The RevFrame overflow band starts one gap after the main bar and uses the same
                // pitch rule.
                float ox = x + cw + sp * zoom;
                float ow = rw.RevFrame * cx - sp * zoom;
                g.FillRectangle(DrawToolI.OverCompoBrush, ox, y, ow, h);
            }
        }

        static void _MEMORI(Graphics g, float x, float y, float one, float h, int len)
        {
            bool js30 = one < 30;
            bool js15 = one < 15;
            // One more tick than frames is drawn, so both ends of the bar are marked.
            len++;
            for (int i = 0; i < len; i++)
            {
                // When cells get narrow the ticks thin out: under 30 px only even ticks remain,
                // and under 15 px only multiples of 4. Labels need multiples of 6, so at that
                // width only 0, 12, 24… are labelled.
                if (js30 && i % 2 != 0) continue;
                if (js15 && i % 4 != 0) continue;
                float lx = x + i * one;
                // Odd ticks are shortest, starting 3/5 down. Other ticks start 1/3 down. Multiples
                // of 12 span the full height.
                float ly = i % 2 != 0 ? y + h * 3 / 5 : i % 12 != 0 ? y + h / 3 : y;
                g.DrawLine(DrawToolI.Pen, lx, ly, lx, y + h);
                if (i % 6 == 0)
                    g.DrawString(i.ToString(), DrawToolI.Font, DrawToolI.BlackBrush, lx, y);
            }
            return;
        }

        static void _CompoMarker(Graphics g, float x, float y, float one, float h, List<int> marks)
        {
            foreach (int mark in marks)
            {
                float mx = x + one * mark;
                // Each marker is a frame index and is filled over the first half of that cell.
                g.FillRectangle(DrawToolI.FMarkG, mx, y, one / 2, h);
            }
        }

        public static void Top(Graphics g, RawBar rw)
        {
            string head = rw.TopName;
            // An empty TopName draws nothing at all, including the border.
            if (head == "") return;
            int x = FreezeSize.DrawX;
            int y = FreezeSize.DrawY;
            int w = FreezeSize.HeadW;
            int h = FreezeSize.MapCompoH;
            Font fnt = DrawToolI.Font;
            Brush fb = DrawToolI.BlackBrush;
            Pen pen = DrawToolI.Pen;

            g.DrawRectangle(pen, x, y, w, h);

            g.DrawString(head, fnt, fb, x, y);
            if (rw.ThisSource != null)
            {
                rw.ThisSource.CubeDraw(g, new Rectangle(x, y, w, h));
            }
            if (rw.OutData != null)
            {
                CCDraw.OutDataDraw(g, x, y, w, h, rw.OutData.OutMode);
            }
            if(rw.PalletActive)
            {
                CCDraw.PalletActiveDraw(g, x, y, w, h);
            }
            return;
        }
    }
}
