/*
 * Keeps one selection rectangle in map coordinates, drawn or dragged with the left mouse button on
 * a PictureBox; all of its state is static and shared. A left press converts the click through
 * ViewState.GetPointOnCurrent, enters drag mode when the press is inside the current rectangle,
 * and attaches move and up handlers. SrctCreate_Move then shifts or rebuilds the rectangle and
 * redraws, and SrctCreate_Up detaches both handlers. A right press attaches a handler that shows
 * IceForm.ClearMenu on release.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GeneralO;
using IceTray.Raws;
using IceTray.Raws.Test;
using IceTray.Freeze;
using IceTray.Rawser;

namespace IceTray.OnView.Rects {

    internal static class Serect {

        /// <summary>
        /// Anchor point: the press position while drawing, or the last pointer position while
        /// dragging.
        /// </summary>
        private static Point memo;
        private static bool srDrag = false;
        internal static Rectangle serect;

        internal static void SerectReset() {
            serect = Rectangle.Empty;
        }
        internal static void SerectMouseDown(MouseEventArgs e, PictureBox view) {
            if(e.Button == MouseButtons.Left) {
                Point mouse = new Point(e.X, e.Y);
                Point pointMap = ViewState.GetPointOnCurrent(mouse);

                // Only a non-empty rectangle that contains the press starts a drag; otherwise the
                // move handler draws a new rectangle from this anchor.
                if(serect.IsEmpty == false && serect.Contains(pointMap)) {
                    srDrag = true;
                }

                view.MouseMove += new MouseEventHandler(SrctCreate_Move);
                view.MouseUp += new MouseEventHandler(SrctCreate_Up);
                memo = pointMap;
                IceForm.State.Text = pointMap.ToString();
            } else if(e.Button == MouseButtons.Right) {
                view.MouseUp += new MouseEventHandler(SrctCreate_Up_Right);
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        internal static void SrctCreate_Move(object sender, MouseEventArgs e) {
            Point now = ViewState.GetPointOnCurrent(new Point(e.X, e.Y));
            // The corner takes the smaller coordinate on each axis, so a leftward or upward draw
            // still gives a positive size: anchor (10,20) and pointer (4,30) give (4,20,6,10).
            int lefe = Math.Min(now.X, memo.X);
            int rige = Math.Min(now.Y, memo.Y);

            int vectorW = now.X - memo.X;
            int vectorH = now.Y - memo.Y;

            // In drag mode the rectangle moves by the step since the last event and the anchor
            // follows, so steps are not added twice: anchor (10,10) and pointer (13,8) shift it by
            // (3,-2).
            if(srDrag) {
                serect.X += vectorW;
                serect.Y += vectorH;
                memo = now;
            } else {
                serect = new Rectangle(lefe, rige, Math.Abs(vectorW), Math.Abs(vectorH));
            }

            IceForm.State.Text = serect.ToString();
            IceForm.ReView(ViewReflect.Freeze); 
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        internal static void SrctCreate_Up(object sender, MouseEventArgs e) {
            // Clearing the flag makes the next press test containment again.
            srDrag = false;
            PictureBox pt = sender as PictureBox;
            pt.MouseMove -= SrctCreate_Move;
            pt.MouseUp -= SrctCreate_Up;
            pt.Invalidate();
        }
        internal static void SrctCreate_Up_Right(object sender, MouseEventArgs e) {
            ContextMenuStrip cms = IceForm.ClearMenu;
            ToolStripMenuItem itm = new ToolStripMenuItem("test");
            itm.Click += new EventHandler(
                (object o, EventArgs qw) => {
                }
                );
            cms.Items.Add(itm);

            cms.Show_MouseDif();
            PictureBox pt = sender as PictureBox;
            // The handler removes itself, so it runs once per right press.
            pt.MouseUp -= SrctCreate_Up_Right;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static void MenuiTem() {
            RawBar rw = IceForm.Free.GetOperate(Para.Operate);
            RawBar v = GetPData.ViewSettable(rw);
            if(v == null) {
                return;
            }
            GetPData.NearView(v, true);

            ToolStripMenuItem View = new ToolStripMenuItem("ViewSet");
            View.Click += delegate { v.ViewSet = null; };
        }
    }
}
