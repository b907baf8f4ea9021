/*
 * Shared WinForms helpers fall into five groups. Small holder classes each keep one replaceable
 * delegate and do nothing, or return a default, until one is set. Extension methods handle point
 * and rectangle geometry, control and menu placement, and "is nothing" checks. TimeCheck is a
 * single static timer that Start, Result and Check all share, so one measurement at a time runs
 * across the whole program. MyDraws paints border lines and filled arrows with DrawTool's pen and
 * brush, based on a control's GetDrawRect.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;

namespace GeneralO
{
    // UserControlEX
    public class MyEmptyControl : UserControl
    {
        /// <summary>
        /// Double buffering paints to an off-screen buffer first, which cuts flicker on repaint.
        /// </summary>
        public MyEmptyControl()
        {
            DoubleBuffered = true;
        }
    }
    // Hoster
    public class Hoster : UserControl
    {
        /// <summary>
        /// Starts with no action, so CloseBack.Run does nothing until Set has been called.
        /// </summary>
        public RunLocker CloseBack = new RunLocker();
    }

    /// <summary>
    /// Holds one Action; each Set replaces the previous one, Set(null) clears it, and Run with
    /// nothing set is a no-op.
    /// </summary>
    public class RunLocker
    {
        Action act;

        public void Run()
        {
            if (act != null) { act(); }
        }
        public void Set(Action a)
        {
            act = a;
        }
    }
    public class GetLocker
    {
        Func<object> act;
        public object Get()
        {
            // With no function set, callers get null, so they must handle a null result.
            if (act != null) { return act(); }
            return null;
        }
        public void Set(Func<object> a)
        {
            act = a;
        }
    }
    public class GetLockerSize
    {
        Func<Size> act;
        public Size Get()
        {
            if (act != null) { return act(); }
            // Fallback of 100 by 100 when no size function has been set.
            return new Size(100, 100);
        }
        public void Set(Func<Size> a)
        {
            act = a;
        }
    }

    /// <summary>
    /// Same pattern as RunLocker, but the argument given to Run is passed straight to the stored
    /// delegate; the String, Int and Obj variants below differ only in the argument type.
    /// </summary>
    public class RunLockerBool
    {
        Action<bool> act;
        public void Run(bool b)
        {
            if (act != null) { act(b); }
        }
        public void Set(Action<bool> a)
        {
            act = a;
        }
    }
    public class RunLockerString
    {
        Action<string> act;
        public void Run(string b)
        {
            if (act != null) { act(b); }
        }
        public void Set(Action<string> a)
        {
            act = a;
        }
    }
    public class RunLockerInt
    {
        Action<int> act;
        public void Run(int b)
        {
            if (act != null) { act(b); }
        }
        public void Set(Action<int> a)
        {
            act = a;
        }
    }
    public class RunLockerObj
    {
        Action<object> act;
        public void Run(object b)
        {
            if (act != null) { act(b); }
        }
        public void Set(Action<object> a)
        {
            act = a;
        }
    }


    public static class Extend_Once
    {
        /// <summary>配列にその序数が存在するか</summary>
        public static bool IndexContains(this System.Collections.ICollection List, int index)
        {
            // True only for 0 <= index < Count; with Count 3, indexes 0 to 2 pass and -1 and 3
            // fail, and an empty collection never passes.
            if (-1 < index && index < List.Count) return true;
            return false;
        }
        /// <summary>Yを反転した座標系</summary>
        public static Point YReverse(this Point p)
        {
            // Negates Y only, so (3,5) becomes (3,-5), and applying it twice gives back the
            // original point.
            return new Point(p.X, -p.Y);
        }
        /// <summary>Yを反転した座標系</summary>
        public static PointF YReverse(this PointF p)
        {
            return new PointF(p.X, -p.Y);
        }
        /// <summary>Pointに変換</summary>
        public static Point GetPoint(this MouseEventArgs e)
        {
            return new Point(e.X, e.Y);
        }
        /// <summary>Pointに変換</summary>
        public static Point GetPoint(this DragEventArgs e, Control c)
        {
            Point p = new Point(e.X, e.Y);
            // DragEventArgs X and Y are screen coordinates, so they are converted into c's client
            // coordinates.
            Point cp = c.PointToClient(p);
            return cp;
        }
        /// <summary>ファイルのドロップならコピー、それ以外は受け付けない</summary>
        public static void EnterDefault(this DragEventArgs e)
        {
            // Meant for a DragEnter handler: only file drops show the copy cursor, and everything
            // else is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }
    public static class Extend_Rectangle
    {
        // RectangleF
        /// <summary>RectangleFを指定</summary>
        public static void DrawRectangle(this Graphics g, Pen pen, RectangleF rectF)
        {
            // Graphics.DrawRectangle has no RectangleF overload taking a pen, so the four float
            // values are passed separately.
            g.DrawRectangle(pen, rectF.X, rectF.Y, rectF.Width, rectF.Height);
        }

        /// <summary>矩形を中心にして移動</summary>
        public static Rectangle GetCenterMoving(this Rectangle rect, Point pt)
        {
            // Keeps the size and puts the center at pt; with integer division, width 5 at pt.X 10
            // gives X 8, so the extra pixel lands on the right.
            Rectangle rectM = new Rectangle(pt.X - rect.Width / 2, pt.Y - rect.Height / 2, rect.Width, rect.Height);
            return rectM;
        }
        /// <summary>矩形を中心にして移動</summary>
        public static RectangleF GetCenterMoving(this RectangleF rectF, PointF ptF)
        {
            RectangleF rectM = new RectangleF(ptF.X - rectF.Width / 2f, ptF.Y - rectF.Height / 2f, rectF.Width, rectF.Height);
            return rectM;
        }

        /// <summary>矩形からどれか1点を取得</summary>
        public static Point CornerPoint(this Rectangle rect, bool Left, bool Top)
        {
            // Right and Bottom are X+Width and Y+Height, one past the last pixel inside the
            // rectangle.
            int dx = Left ? rect.X : rect.Right;
            int dy = Top ? rect.Y : rect.Bottom;
            return new Point(dx, dy);
        }
        /// <summary>矩形からどれか1点を取得</summary>
        public static PointF CornerPoint(this RectangleF rect, bool Left, bool Top)
        {
            float dx = Left ? rect.X : rect.Right;
            float dy = Top ? rect.Y : rect.Bottom;
            return new PointF(dx, dy);
        }

        /// <summary>矩形を一定の量、小さくする</summary>
        public static Rectangle GetDeflate(this Rectangle rect, int dif)
        {
            return rect.GetDeflate(dif, dif);
        }
        /// <summary>矩形を一定の量、小さくする</summary>
        public static Rectangle GetDeflate(this Rectangle rect, int w, int h)
        {
            Rectangle R = rect;
            // Inflate with negative amounts shrinks each side; width 100 with w 10 gives X+10 and
            // width 80, and w over half the width makes the width negative.
            R.Inflate(-w, -h);
            return R;
        }
        /// <summary>矩形を一定の量、小さくする</summary>
        public static Rectangle GetDeflate(this Rectangle rect, int l, int t, int r, int b)
        {
            // Each side gets its own amount; l 5 and r 10 on width 100 give X+5 and width 85.
            Rectangle R = rect;
            R.X += l;
            R.Y += t;
            R.Width -= l + r;
            R.Height -= t + b;
            return R;
        }

        /// <summary>矩形を一定の量、小さくする</summary>
        public static RectangleF GetDeflate(this RectangleF rect, float dif)
        {
            return rect.GetDeflate(dif, dif);
        }
        /// <summary>矩形を一定の量、小さくする</summary>
        public static RectangleF GetDeflate(this RectangleF rect, float w, float h)
        {
            RectangleF R = rect;
            R.Inflate(-w, -h);
            return R;
        }
        /// <summary>矩形を一定の量、小さくする</summary>
        public static RectangleF GetDeflate(this RectangleF rect, float l, float t, float r, float b)
        {
            RectangleF R = rect;
            R.X += l;
            R.Y += t;
            R.Width -= l + r;
            R.Height -= t + b;
            return R;
        }


        /// <summary>矩形を一定の割合、小さくする</summary>
        public static Rectangle GetDeflateR(this Rectangle rect, float rW, float rH)
        {
            // Amounts are fractions of the size, truncated and removed from both sides; width 50
            // with rW 0.2 removes 10 per side, leaving 30.
            int x = (int)(rect.Width * rW);
            int y = (int)(rect.Height * rH);
            return rect.GetDeflate(x, y);
        }
    }
    public static class Extend_Rectangle2
    {
        /// <summary>どれかの角を指定</summary>
        public static Point LT(this Rectangle rect)
        {
            // Right and Bottom corners are the exclusive edges, one pixel outside the area covered
            // by the rectangle.
            return new Point(rect.Left, rect.Top);
        }
        /// <summary>どれかの角を指定</summary>
        public static Point RT(this Rectangle rect)
        {
            return new Point(rect.Right, rect.Top);
        }
        /// <summary>どれかの角を指定</summary>
        public static Point LB(this Rectangle rect)
        {
            return new Point(rect.Left, rect.Bottom);
        }
        /// <summary>どれかの角を指定</summary>
        public static Point RB(this Rectangle rect)
        {
            return new Point(rect.Right, rect.Bottom);
        }

        /// <summary>原点を中央に変形する</summary>
        public static Rectangle ToCenter(this Rectangle rect)
        {
            // rect is a struct copy, so the caller's value is untouched; the old location becomes
            // the center, and width 10 at X 0 gives X -5.
            rect.X -= rect.Width / 2;
            rect.Y -= rect.Height / 2;
            return rect;
        }
        /// <summary>原点を中央に変形する</summary>
        public static RectangleF ToCenter(this RectangleF rect)
        {
            rect.X -= rect.Width / 2f;
            rect.Y -= rect.Height / 2f;
            return rect;
        }

        /// <summary>X-Yを反転する</summary>
        public static Rectangle SpinXY(this Rectangle rect)
        {
            // Swaps X with Y and Width with Height, mirroring the rectangle across the diagonal.
            Rectangle R = new Rectangle(rect.Y, rect.X, rect.Height, rect.Width);
            return R;
        }
    }
    public static class Extend_Ciontrol
    {
        //==================================================================================

        /// <summary>描写範囲を取得</summary>
        public static Rectangle GetDrawRect(this Control c)
        {
            // One less than the size, so lines drawn at Right and Bottom land on the last visible
            // pixel; a 100x50 control gives Right 99 and Bottom 49.
            int W = c.Width - 1;
            int H = c.Height - 1;
            return new Rectangle(0, 0, W, H);
        }

        /// <summary>アクティブ化か表示</summary>
        public static void ShowOrActive (this Form fm)
        {
            // A visible form is only brought to the front; a hidden one is shown.
            if (fm.Visible) fm.Activate();
            else fm.Show();
        }

        /// <summary>親がフォームならアクティブに</summary>
        public static void ParentActive(this Control cont)
        {
            // Acts only when the direct Parent is a visible Form; any other parent is ignored.
            Form pare = cont.Parent as Form;
            if (pare != null)
            {
                if (pare.Visible) pare.Activate();
            }
        }

        /// <summary>パネルの中に入れてドック</summary>
        public static void DockOn(this Control cat, Panel panel)
        {
            // Setting Parent adds the control to the panel's Controls, and Fill stretches it over
            // the panel's client area.
            cat.Parent = panel;
            cat.Dock = DockStyle.Fill;
        }

        //=========================================================================================
    }
    public static class Extend_Cms
    {
        /// <summary>メニューを表示</summary>
        public static void Show_MouseDif(this ContextMenuStrip cms)
        {
            // Default offset puts the menu 30 px right of and 17 px below the cursor.
            Show_MouseDif(cms, 30, 17);
        }
        /// <summary>メニューを表示</summary>
        public static void Show_MouseDif(this ContextMenuStrip cms, int x, int y)
        {
            // Cursor.Position is in screen coordinates, which is what Show(Point) expects.
            Point p = Cursor.Position;
            p.X += x;
            p.Y += y;
            cms.Show(p); //マウスしたに表示
        }


        /// <summary>コントロールの下に表示[位置補正を指定]</summary>
        public static void Show_ControlUnder(this ToolStripDropDown cms, Control ctrl, Point plus)
        {
            if (ctrl == null) return;
            // plus is added to the control's bottom-left corner before conversion to screen
            // coordinates; a null control shows nothing.
            Point pt = ctrl.PointToScreen(new Point(plus.X, ctrl.Height + plus.Y));
            cms.Show(pt);
        }
        /// <summary>コントロールの下に表示</summary>
        public static void Show_ControlUnder(this ToolStripDropDown cms, Control ctrl)
        {
            if(ctrl == null) return;
            Point pt = ctrl.PointToScreen(new Point(0, ctrl.Height));
            cms.Show(pt);
        }
        /// <summary>矩形の下に表示[位置補正3]</summary>
        public static void Show_RectUnder(this ToolStripDropDown cms, Rectangle rect, Control ctrl)
        {
            if (ctrl == null) return;
            int x = rect.Left;
            // rect is in ctrl's client coordinates, and the menu opens 3 px below its bottom edge.
            int y = rect.Bottom + 3;
            Point pt = ctrl.PointToScreen(new Point(x, y));
            cms.Show(pt);
        }
        /// <summary>コントロールの左に表示</summary>
        public static void Show_ControlLeft(this ToolStripDropDown cms, Control ctrl)
        {
            if (ctrl == null) return;
            // Anchored at the control's top-left, and BelowLeft makes the menu extend to the left
            // of and below that point.
            cms.Show(ctrl, Point.Empty, ToolStripDropDownDirection.BelowLeft);
        }
        /// <summary>コントロールの左下に表示</summary>
        public static void Show_ControlUnderLeft(this ToolStripDropDown cms, Control ctrl)
        {
            if (ctrl == null) return;
            // Anchored at the bottom-right corner and extending left, so the menu's right edge
            // lines up with the control's.
            cms.Show(ctrl, new Point(ctrl.Width, ctrl.Height), ToolStripDropDownDirection.BelowLeft);
        }



        /// <summary>メニューの項目がなければ真</summary>
        public static bool IsEmpty(this ToolStripDropDown cms)
        {
            return cms.Items.Count == 0;
        }
    }


    public static class Extend_None
    {
        /// <summary>文字がなければ真</summary>
        public static bool IsNothing(this string st)
        {
            // Null and "" count as nothing; whitespace-only strings do not.
            if (st == null) return true;
            if (st.Length == 0) return true;
            return false;
        }
        /// <summary>バイト列がなければ真</summary>
        public static bool IsNothing(this byte[] bt)
        {
            if (bt == null) return true;
            if (bt.Length == 0) return true;
            return false;
        }
        /// <summary>列がなければ真</summary>
        public static bool IsNothing(this System.Collections.ICollection bt)
        {
            if(bt == null) return true;
            if(bt.Count == 0) return true;
            return false;
        }

        /// <summary>サイズがなければ真</summary>
        public static bool IsNothing(this Size s)
        {
            // Zero or negative in either dimension counts as nothing.
            if (s.Width < 1) return true;
            if (s.Height < 1) return true;
            return false;
        }

        /// <summary>矩形がなければ真</summary>
        public static bool IsNothing(this Rectangle rect)
        {
            // Only the size is checked; the rectangle's position plays no part.
            Size s = rect.Size;
            return s.IsNothing();
        }

        /// <summary>ポジションがなければ真</summary>
        public static bool IsNothing(this PosC p)
        {
            if (p == null) return true;
            if (p.IsDefault) return true;
            return false;
        }

        /// <summary>コントロールがなければ真</summary>
        public static bool IsNothing(this Control obj)
        {
            // A disposed control is treated the same as null.
            if (obj == null) return true;
            if (obj.IsDisposed) return true;
            return false;
        }
    }

    /// <summary>
    /// One static timer shared by every caller: Start sets the reference time, Result reads it, and
    /// Check both reads it and restarts it, so overlapping measurements interfere.
    /// </summary>
    public static class TimeCheck
    {
        static DateTime dt;
        static Label state;

        /// <summary>開始</summary>
        public static void Start()
        {
            dt = DateTime.Now;
        }

        /// <summary>結果を表示</summary>
        public static void Result(bool mesShow = false)
        {
            DateTime now = DateTime.Now;
            // Elapsed time in milliseconds, truncated to an int.
            int dif = (int)(now - dt).TotalMilliseconds;
            string mes = dif.ToString() + "ms";
            if (mesShow)
            {
                MessageBox.Show(mes);
                return;
            }
            // Without a label set through DebugStateSet, the text is dropped silently.
            DebugState(mes);
        }

        /// <summary>取得するラベルを指定</summary>
        public static void DebugStateSet(Label lb)
        {
            state = lb;
        }

        /// <summary>ラベルに表示</summary>
        static void DebugState(string st)
        {
            if (state != null) state.Text = st;
        }

        /// <summary>一定時間経っていたら真[やり直しも同時に行う]</summary>
        public static bool Check(int ms)
        {
            DateTime now = DateTime.Now;
            int dif = (int)(now - dt).TotalMilliseconds;
            // Strictly more than ms must have passed, so Check(100) at 100 ms is false and at 150
            // ms is true; a negative difference from a clock moving back also restarts the timer.
            if (ms < dif || dif < 0)
            {
                dt = now;
                return true;
            }
            return false;
        }

        /// <summary>その時間以内になったら負［やり直しもここで行う］</summary>
        public static bool Error(int ms)
        {
            // The inverse of Check, so it still restarts the timer whenever the interval has
            // passed.
            bool b = Check(ms);
            return !b;
        }

        /// <summary>
        /// Shared by all callers and never reset; each CountUp shows the running total.
        /// </summary>
        static int count = 0;
        /// <summary>カウントアップ</summary>
        public static void CountUp()
        {
            count++;
            DebugState(count.ToString());
        }


        /// <summary> 1000ms の待機</summary>
        public static void WaitingOne()
        {
            // Blocks the calling thread, so on the UI thread the window stops responding for that
            // time.
            System.Threading.Thread.Sleep(1000);
        }
        /// <summary> ms の待機</summary>
        public static void Waiting(int ms)
        {
            System.Threading.Thread.Sleep(ms);
        }
    }


    //===============================================================

    public static class MyDraws
    {
        public static class Bord
        {
            /// <summary> 一括でボーダー追加 </summary>
            public static void AddEvent(Control c, BordPtn ptn)
            {
                // Maps the pattern to one drawing method; None, or any value not listed, returns
                // without hooking any events.
                Action<Graphics, Rectangle> act = null;
                if (ptn == BordPtn.None)
                {
                    return;
                }
                else if (ptn == BordPtn.Top)
                {
                    act = Top;
                }
                else if (ptn == BordPtn.Bottom)
                {
                    act = Bottom;
                }
                else if (ptn == BordPtn.Left)
                {
                    act = Left;
                }
                else if (ptn == BordPtn.Right)
                {
                    act = Right;
                }
                else if (ptn == BordPtn.LT)
                {
                    act = LeftTop;
                }
                else if (ptn == BordPtn.RT)
                {
                    act = TopRight;
                }
                else if (ptn == BordPtn.LB)
                {
                    act = BottomLeft;
                }
                else if (ptn == BordPtn.RB)
                {
                    act = RightBottom;
                }

                if (act == null) return;
                // Each call adds new handlers, so calling AddEvent twice on one control draws
                // twice; the rectangle is read again on every paint, so it follows the current
                // size.
                c.Paint += (s, e) =>
                {
                    Graphics g = e.Graphics;
                    Rectangle rect = c.GetDrawRect();
                    act(g, rect);
                };
                // Edges drawn at Right and Bottom move when the size changes, so a full repaint
                // stops old lines from staying on screen.
                c.ClientSizeChanged += (s, e) =>
                {
                    c.Invalidate();
                };
            }

            /// <summary> 上辺を追加 </summary>
            public static void Top(Graphics g, Rectangle rect)
            {
                g.DrawLine(DrawTool.Pen, rect.LT(), rect.RT());
            }
            /// <summary> 下辺を追加 </summary>
            public static void Bottom(Graphics g, Rectangle rect)
            {
                g.DrawLine(DrawTool.Pen, rect.LB(), rect.RB());
            }
            /// <summary> 左辺を追加 </summary>
            public static void Left(Graphics g, Rectangle rect)
            {
                g.DrawLine(DrawTool.Pen, rect.LT(), rect.LB());
            }
            /// <summary> 右辺を追加 </summary>
            public static void Right(Graphics g, Rectangle rect)
            {
                g.DrawLine(DrawTool.Pen, rect.RT(), rect.RB());
            }
            /// <summary> 右上を追加 </summary>
            public static void TopRight(Graphics g, Rectangle rect)
            {
                // DrawLines joins consecutive points, so three points draw two connected sides,
                // forming a corner.
                g.DrawLines(DrawTool.Pen, new[] { rect.LT(), rect.RT(), rect.RB() });
            }
            /// <summary> 右下追加 </summary>
            public static void RightBottom(Graphics g, Rectangle rect)
            {
                g.DrawLines(DrawTool.Pen, new[] { rect.RT(), rect.RB(), rect.LB() });
            }
            /// <summary> 左下追加 </summary>
            public static void BottomLeft(Graphics g, Rectangle rect)
            {
                g.DrawLines(DrawTool.Pen, new[] { rect.RB(), rect.LB(), rect.LT() });
            }
            /// <summary> 左上追加 </summary>
            public static void LeftTop(Graphics g, Rectangle rect)
            {
                g.DrawLines(DrawTool.Pen, new[] { rect.LB(), rect.LT(), rect.RT() });
            }
        }
        public static class Arrow
        {
            /// <summary> 矢印 </summary>
            public static void Fill(Graphics g, Rectangle rect, bool vctR)
            {
                // vctR true points the arrow right; both shapes are built inside the same shrunken
                // box.
                Point[] pts = vctR ? GetPoints_Right(GetBox(rect)) : GetPoints_Left(GetBox(rect));
                g.FillPolygon(DrawTool.BlackBrush, pts);
            }

            public static Rectangle GetBox(Rectangle rect)
            {
                // Takes 20% off each side, so the arrow fills the middle 60% of the rectangle.
                return rect.GetDeflateR(0.2f, 0.2f);
            }

            public static Point[] GetPoints_Left(Rectangle box)
            {
                // Box (10,10,30,30) gives (40,10), (10,25), (40,40): the tip is at the left
                // middle. The repeated first point closes the outline, which FillPolygon also does
                // on its own.
                return new[]   
                {
                    new Point(box.Right, box.Top),      // 右上
                    new Point(box.Left, box.Top + box.Height / 2),    // 左中
                    new Point(box.Right, box.Bottom),   // 右下
                    new Point(box.Right, box.Top)       // もう一回右上
                };
            }

            public static Point[] GetPoints_Right(Rectangle box)
            {
                return new[]   
                {
                    new Point(box.Left, box.Top),      // 左上
                    new Point(box.Right, box.Top + box.Height / 2),    // 右中
                    new Point(box.Left, box.Bottom),   // 左下
                    new Point(box.Left, box.Top)       // もう一回左上
                };
            }
        }
    }
}
