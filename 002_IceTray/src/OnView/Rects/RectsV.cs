/*
 * Draws and drives the on-screen position editor: a zoom slider, an alpha slider and an XY area
 * with a point box and width and height handles. Each RectsDraw rebuilds the shared rects layout
 * from the current Pos, either the raw CurrentPos or the ViewPos, then draws the controls and
 * their corner labels. A mouse down hit-tests those rects to choose oprtMode. If a control was
 * hit, temporary move and up handlers are attached: each move turns the mouse delta into a Pos
 * change, writes it back and refreshes, and mouse up resets the mode and detaches the handlers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using IceTray.Images;
using IceTray.Datas;
using IceTray.OnView;

namespace IceTray.OnView.Rects
{
    static class RectsV
    {
        /// <summary>
        /// Last mouse position seen during a drag. PosChange measures each move from this point and
        /// then advances it, so deltas are per event, not totals since the press.
        /// </summary>
        private static Point memo;
        /// <summary>
        /// Ten slots that SetRectV fills on every draw: 2 point box, 3 XY area, 4 width handle, 5
        /// height handle, 6 and 7 zoom knob and track, 8 and 9 alpha knob and track. Slots 0 and 1
        /// stay empty. The array is created in RectsDraw, so hit testing needs at least one draw
        /// first.
        /// </summary>
        private static Rectangle[] rects;

        internal static void PosModeMouseDown(MouseEventArgs e, PictureBox view, OnViewMode vMode)
        {
            // In raw mode no drag starts while CoreDraw.Reflect is non-zero.
            if (CoreDraw.Reflect != 0 && ViewState.IsRawMode)
            {
                return;
            }
            Point mouse = new Point(e.X, e.Y);
            oprtMode = CheckPosMode(mouse);
            // Right-button drags run in slow mode, which scales movement to 30%.
            slowMode = e.Button == MouseButtons.Right;
            if (oprtMode != PoprtMode.Ready)
            {
                memo = mouse;
                // The move and up handlers are attached only when a control was hit and are
                // removed in View_MouseUp, so they exist only for the length of a drag.
                view.MouseMove += View_MouseMove;
                view.MouseUp += View_MouseUp;
                IceForm.ReView(ViewReflect.Through);
            }
            if (oprtMode == PoprtMode.Zoom && vMode == OnViewMode.RawPos)
            {
                ZoomCenter.ZoomoveReady();
            }
        }

        internal static void RectsDraw(Graphics g)
        {
            bool isRaw = ViewState.IsRawMode;
            IceDatas.Pos pos = isRaw ? IceForm.Free.CurrentPos : ViewState.ViewPos;
            if (rects == null)
            {
                rects = new Rectangle[10];
            }
            // The layout is rebuilt from the current Pos before every draw, which keeps the hit
            // rectangles in step with the knobs on screen.
            SetRectV.Set(pos, isRaw);
            g.DrawRectangles(DrawToolI.BluePen, rects);
            // The rectangle indexed by the current operation is drawn again in red over the blue
            // set.
            g.DrawRectangle(DrawToolI.RedPen, rects[(int)oprtMode]);
            DrawTextV.Write(g, isRaw);
        }

        private static void View_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag changes nothing unless ViewState.IsRawViewPosMode is set. The edited Pos is
            // written back to the same object it was read from.
            if (ViewState.IsRawViewPosMode)
            {
                IceDatas.Pos pos = ViewState.IsRawMode ? IceForm.Free.CurrentPos : ViewState.ViewPos;
                pos = PosChange(e, pos, oprtMode);
                if (ViewState.IsRawMode)
                {
                    IceForm.Free.CurrentPos = pos;
                    IceForm.State.Text = IceForm.Free.CurrentPos.ToString();
                }
                else
                {
                    ViewState.ViewPos = pos;
                }
                IceForm.ReFree(ViewReflect.Through);
            }
        }

        private static void View_MouseUp(object sender, MouseEventArgs e)
        {
            oprtMode = PoprtMode.Ready;
            ZoomCenter.ZoomoveActive = false;
            PictureBox view = sender as PictureBox;
            view.MouseMove -= View_MouseMove;
            view.MouseUp -= View_MouseUp;
            IceForm.ReView(ViewReflect.Through);
        }

        /// <summary>
        /// The tests run in order and a later hit overwrites an earlier one, so the width and
        /// height handles win over the point box and the sliders. A point inside both rects[2] and
        /// rects[4] gives PointWidth. A point outside every control gives Ready.
        /// </summary>
        internal static PoprtMode CheckPosMode(Point p)
        {
            PoprtMode mode = PoprtMode.Ready;
            if (rects[2].Contains(p))
            {
                mode = PoprtMode.Point;
            }
            if (rects[6].Contains(p))
            {
                mode = PoprtMode.Zoom;
            }
            if (rects[7].Contains(p))
            {
                mode = PoprtMode.Zoom;
            }
            if (rects[8].Contains(p))
            {
                mode = PoprtMode.Alpha;
            }
            if (rects[9].Contains(p))
            {
                mode = PoprtMode.Alpha;
            }
            if (rects[4].Contains(p))
            {
                mode = PoprtMode.PointWidth;
            }
            if (rects[5].Contains(p))
            {
                mode = PoprtMode.PointHeight;
            }
            return mode;
        }

        internal static IceDatas.Pos PosChange(MouseEventArgs e, IceDatas.Pos pos, PoprtMode mode)
        {
            float dx = e.X - memo.X;
            float dy = e.Y - memo.Y;
            if (slowMode)
            {
                dx *= 0.3f;
                dy *= 0.3f;
            }
            if (mode == PoprtMode.Zoom)
            {
                // The zoom change is the vertical drag measured against half the track height. On
                // a 400 px track, dragging 20 px down gives dz 0.1 and lowers PrimeZoom by 0.1,
                // unless ZoomCenter.ZoomoveChange returns true.
                float dz = dy / (rects[7].Height / 2);
                if (!ZoomCenter.ZoomoveChange(ref pos, dz))
                {
                    pos.PrimeZoom -= dz;
                }
            }
            if (mode == PoprtMode.Point || mode == PoprtMode.PointWidth || mode == PoprtMode.PointHeight)
            {
                // Screen pixels become position units by dividing by the added zoom times the view
                // zoom and truncating. A 10 px drag at scale 2 moves 5; a 3 px drag in slow mode
                // at scale 2 gives 0.45, which truncates to 0.
                float addZoom = ((IceDatas.Pos)IceForm.Free.GetOperateData(RawsData.AddPos)).PrimeZoom;
                float scale = addZoom * ViewState.ViewZoom;
                int mx = (int)(dx / scale);
                int my = (int)(dy / scale);
                if (mode == PoprtMode.Point)
                {
                    Point p = pos.Point;
                    pos.Point = new Point(p.X + mx, pos.Point.Y + my);
                }
                if (mode == PoprtMode.PointWidth)
                {
                    pos.PointX += mx;
                }
                if (mode == PoprtMode.PointHeight)
                {
                    pos.PointY += my;
                }
            }
            if (mode == PoprtMode.Alpha)
            {
                // Dragging up raises Alpha, and one full track height is worth 100.
                pos.Alpha += -(dy / rects[9].Height * 100f);
            }
            memo = new Point(e.X, e.Y);
            return pos;
        }

        internal static PoprtMode oprtMode = PoprtMode.None;
        private static bool slowMode = false;

        #region SetRects
        static class SetRectV
        {
            //初めはRawPosを使うな
            internal static void Set(IceDatas.Pos pos, bool isRaw)
            {
                // memo is the running x offset: each builder places its control at memo and
                // advances memo by the width it used, so the call order decides left-to-right
                // placement. Raw mode puts zoom on the left and alpha on the right; view mode
                // reverses them.
                Size vSize = ViewState.ActiveViewSize;
                int w = vSize.Width;
                int h = vSize.Height;
                int memo = 0;//配置用メモ

                if (isRaw)
                {
                    _ZoomRects(pos, h, w, ref memo, rects);
                    _XYRects(pos, h, w, ref memo, rects);
                    _AlphaRects(pos, h, w, ref memo, rects);
                }
                else
                {
                    _AlphaRects(pos, h, w, ref memo, rects);
                    _XYRects(pos, h, w, ref memo, rects);
                    _ZoomRects(pos, h, w, ref memo, rects);
                }
            }

            private static void _ZoomRects(IceDatas.Pos pos, int h, int viewW, ref int memo, Rectangle[] rects)//0~
            {
                int w = viewW / 9;
                int h2 = h / 10;
                // The track is a ninth of the view wide and leaves a tenth of the height free
                // above and below. A 900x600 view gives a 100x480 track at y 60.
                rects[7] = new Rectangle(memo, h2, w, h - 2 * h2);

                Size szM = new Size(w * 4 / 5, 30);
                int x = memo + w / 2;
                Rectangle width = rects[7];
                // The knob height maps PrimeZoom onto half the track: 0 puts it at the bottom, 1
                // at the middle and 2 at the top.
                float y = width.Bottom - width.Height / 2 * pos.PrimeZoom;

                rects[6] = GeneralO.Extend_Rectangle2.ToCenter(new Rectangle(new Point(x, (int)y), szM));

                memo += w;
            }
            private static void _AlphaRects(IceDatas.Pos pos, int h, int viewW, ref int memo, Rectangle[] rects)//0~
            {
                int w = viewW / 9;
                int h2 = h / 10;
                rects[9] = new Rectangle(memo, h2, w, h - 2 * h2);

                Size szM = new Size(w * 4 / 5, 30);
                int x = memo + w / 2;
                Rectangle width = rects[9];
                // Unlike zoom, PrimeAlpha is scaled by the full track height, so the range 0 to 1
                // spans bottom to top.
                float y = width.Bottom - width.Height * pos.PrimeAlpha;
                rects[8] = GeneralO.Extend_Rectangle2.ToCenter(new Rectangle(new Point(x, (int)y), szM));

                memo += w;
            }

            private static void _XYRects(IceDatas.Pos pos, int h, int viewW, ref int memo, Rectangle[] rects)
            {

                // Subtracting memo twice leaves a slider-width margin on both sides. With a 900 px
                // view and memo 100, the area is 700 wide from 100 to 800, and the next slider
                // starts at 800.
                int w = viewW - memo * 2;
                int x = memo + w / 2;
                //現在Pos
                float currentZoom = ViewState.ViewZoom;
                IceDatas.Pos vpos = ViewState.ViewPos;

                rects[3] = new Rectangle(memo, 0, w, h);

                // The point box is 80% of the area, scaled by the view's PrimeZoom, and is placed
                // at the area's center plus the position offset times ViewZoom. In raw mode the
                // view offset is added on top, and the box is scaled again by the raw PrimeZoom.
                Size szP = new Size((int)(w * 0.8 * vpos.PrimeZoom), (int)(h * 0.8 * vpos.PrimeZoom));
                int px = (int)(x + pos.Point.X * currentZoom);
                int py = (int)(h / 2 + pos.Point.Y * currentZoom);
                if (ViewState.IsRawMode)
                {
                    px += (int)(vpos.Point.X * currentZoom);
                    py += (int)(vpos.Point.Y * currentZoom);
                    szP = new Size((int)(szP.Width * pos.PrimeZoom), (int)(szP.Height * pos.PrimeZoom));
                }
                rects[2] = GeneralO.Extend_Rectangle2.ToCenter(new Rectangle(new Point(px, py), szP));

                int wx = memo + w / 5;
                int hy = h * 4 / 5;
                // The width handle is a bar half the area wide at four fifths of the height. The
                // height handle is a bar half the height tall at one fifth of the area's width.
                rects[4] = GeneralO.Extend_Rectangle2.ToCenter(new Rectangle(x, hy, w / 2, h / 20));
                rects[5] = GeneralO.Extend_Rectangle2.ToCenter(new Rectangle(wx, h / 2, w / 20, h / 2));

                memo += w;
            }

        }
        #endregion

        #region DrawText
        static class DrawTextV
        {
            internal static void Write(Graphics g, bool isRaw)
            {
                Size vSize = ViewState.ActiveViewSize;
                WritePos(g, isRaw, vSize);
                ParamPos(g, isRaw, vSize);
            }

            private static void WritePos(Graphics g, bool isRaw, Size vSize)
            {
                if (isRaw)
                {
                    Bitmap imgR = TextImage.ViewRawPos;
                    Point pR = GetCornerPoint(imgR.Size, vSize, true, true);
                    g.DrawImage(imgR, pR);
                }
                else
                {
                    Bitmap imgV = TextImage.ViewViewPos;
                    Point pV = GetCornerPoint(imgV.Size, vSize, false, true);
                    g.DrawImage(imgV, pV);
                }
            }
            private static void ParamPos(Graphics g, bool isRaw, Size vSize)
            {
                Action<Bitmap, bool> draw = delegate(Bitmap img, bool left)
                {
                    Point pR = GetCornerPoint(img.Size, vSize, left, false);
                    g.DrawImage(img, pR);
                };
                // In both modes each label lands on the same side as its slider: the zoom label
                // beside the zoom track and the alpha label beside the alpha track.
                bool isL = isRaw;
                draw(TextImage.PosZoom, isL);
                draw(TextImage.PosAlpha, !isL);
            }

            /// <summary>
            /// Anchors an image of size iS to one corner of a view of size vS. A 100x20 image
            /// placed bottom-right in an 800x600 view lands at (700, 580).
            /// </summary>
            private static Point GetCornerPoint(Size iS, Size vS, bool isLeft, bool isTop)
            {
                int left = isLeft ? 0 : vS.Width - iS.Width;
                int top = isTop ? 0 : vS.Height - iS.Height;

                return new Point(left, top);
            }
        }
        #endregion
    }
}
