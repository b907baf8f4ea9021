/*
 * Layout and mouse helpers on top of GeneralO. SeparateSystem and PopSystem resize or show a sub
 * control next to a main control inside an under control, using the SetPtn flags and MyDocking.
 * The mouse classes keep MouseDown subscribed at all times, but hook MouseMove and MouseUp only
 * for the length of one press. PreDragSystem and DragSystem wait until the pointer moves past a
 * pixel threshold before starting a drag. ImageBit copies 32-bit ARGB pixel data between a Bitmap
 * and a byte array.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Cryptography;
using GeneralO;

namespace GeneralR
{
    // 相対的関係を生むパネル系のテンプレートを提供
    // 自分の都合のいい形のシステムをデフォルトで提案してある


    /// <summary>
    /// 伝統の分離システム
    /// </summary>
    public class SeparateSystem
    {
        //fieldP=======================================================

        private GeneralO.SetPtn ptn;
        /// <summary>
        /// under is passed to MyDocking as the first argument, with main and sub as the controls it
        /// sizes.
        /// </summary>
        private Control under;
        private Control main;
        private Control sub;

        //methodP====================================================================

        /// <summary> コンストラクタ </summary>
        public SeparateSystem(Control c1, Control c2, Control c3, GeneralO.SetPtn p)
        {
            under = c1;
            main = c2;
            sub = c3;
            ptn = p;
        }

        /// <summary> 相対位置を動かす </summary>
        public void DifMove(Point p)
        {
            //subの長さに差分を加える
            bool isSide = (ptn & GeneralO.SetPtn.Side) > 0;
            // The Side flag picks width and X as the working axis; otherwise height and Y are
            // used.
            int len = isSide ? sub.Width : sub.Height;
            // Without the Rev flag for that axis the mouse delta is negated: sub width 200 and p.X
            // 20 give 180, and with SideRev they give 220.
            int dif = isSide
                ? (ptn & GeneralO.SetPtn.SideRev) == 0 ? -p.X : p.X
                : (ptn & GeneralO.SetPtn.VertRev) == 0 ? -p.Y : p.Y;
            len += dif;
            // The sub's new length is applied first, then SetRangeFit receives both controls.
            GeneralO.MyDocking.SetShort(under, sub, len, ptn);
            GeneralO.MyDocking.SetRangeFit(under, main, sub, ptn, false);
        }

        /// <summary> 座標からsubの長さを設定する </summary>
        public void SetFromXY(int xy)
        {
            bool isSide = (ptn & GeneralO.SetPtn.Side) > 0;

            // xy is a coordinate inside under; without the Rev flag the length runs from xy to the
            // far edge, so width 500 and xy 300 give 200, and with SideRev they give 300.
            int len = isSide
                ? (ptn & GeneralO.SetPtn.SideRev) == 0 ? under.Width - xy : xy
                : (ptn & GeneralO.SetPtn.VertRev) == 0 ? under.Height - xy : xy;

            GeneralO.MyDocking.SetShort(under, sub, len, ptn);
            GeneralO.MyDocking.SetRangeFit(under, main, sub, ptn, false);
        }
    }

    /// <summary>
    /// ドックを出し入れするシステム
    /// </summary>
    public class PopSystem
    {
        //fieldP=======================================================

        private GeneralO.SetPtn ptn;
        private Control under;
        private Control main;
        private Control sub;

        /// <summary>
        /// Starts false, so the first PopIn runs; the flag makes repeated PopIn or PopOut calls do
        /// nothing.
        /// </summary>
        bool viewing;

        public PopSystem(Control c1, Control c2, Control c3, GeneralO.SetPtn p)
        {
            under = c1;
            main = c2;
            sub = c3;
            ptn = p;
        }

        //methodP====================================================================

        /// <summary> ドックを出す[mainサイズは変更される] </summary>
        public void PopIn()
        {
            if (viewing) return;

            // Layout is suspended so that the several size changes and the reparenting are laid
            // out once, at ResumeLayout.
            under.SuspendLayout();

            int subS = GetShort(sub);   // 出す前のサブ
            int mainS = GetShort(main); // 出す前のメイン
            int underS = GetShort(under);      // 全体

            // 差分はそのままのサイズ
            int dif = mainS - subS;
            dif = SetShort(main, dif);

            // subはアンダーの残差
            int wkD = underS - dif;
            // The sub is resized only when its current length differs from the computed remainder.
            if (subS != wkD)
            {
                SetShort(sub, wkD);
            }

            GeneralO.MyDocking.SetFit(under, sub, ptn);

            // The sub is attached to under only after it has been sized and fitted.
            sub.Parent = under;

            under.ResumeLayout();

            viewing = true;
        }

        /// <summary> ドックを隠す </summary>
        public void PopOut()
        {
            if (!viewing) return;
            under.SuspendLayout();
            // Clearing Parent removes sub from under's Controls without disposing it, so PopIn can
            // attach it again.
            sub.Parent = null;

            // underにmainを充足させる
            GeneralO.MyDocking.SetRectAll(under, main);

            under.ResumeLayout();

            viewing = false;
        }


        //================================================================
        /// <summary> 辺の長さを取得 </summary>
        int GetShort(Control c)
        {
            return GeneralO.MyDocking.GetShort(c, ptn);
        }

        /// <summary> 辺の長さを設定 </summary>
        int SetShort(Control c, int len)
        {
            GeneralO.MyDocking.SetShort(under, c, len, ptn);
            // Returns the length read back after setting it, which the caller uses instead of the
            // requested value.
            return GetShort(c);
        }


        /// <summary> 左上から開始させる </summary>
        void SetLeftTop()
        {
            sub.Left = main.Right;
            sub.Height = main.Height;
        }
    }



    /// <summary>
    /// MyMouseMoveシステム 原始
    /// </summary>
    public abstract class MoveSystemPrime
    {
        //フィールド==================================================

        Control c;
        /// <summary>
        /// Press position in the control's client coordinates; MoveSystemC updates it on every
        /// move.
        /// </summary>
        protected Point memo;
        protected Action<Point> action;

        /// <summary> コンストラクタ </summary>
        public MoveSystemPrime(Control cc, Action<Point> act)
        {
            c = cc;
            action = act;
            // Only MouseDown stays subscribed; MouseMove and MouseUp are added per press and
            // removed on release, so moves are reported only while the button is held.
            c.MouseDown += c_MouseDown;
        }

        void c_MouseDown(object sender, MouseEventArgs e)
        {
            memo = e.GetPoint();
            c.MouseMove += c_MouseMove;
            c.MouseUp += c_MouseUp;
        }
        void c_MouseUp(object sender, MouseEventArgs e)
        {
            c.MouseMove -= c_MouseMove;
            c.MouseUp -= c_MouseUp;
        }

        protected abstract void c_MouseMove(object sender, MouseEventArgs e);
    }

    /// <summary>
    /// MyMouseMoveシステム 絶対系
    /// </summary>
    public class MoveSystemA : MoveSystemPrime
    {
        /// <summary>
        /// Lets callers read or reset the stored press point; MoveSystemA's own move handler does
        /// not use it.
        /// </summary>
        public Point ThisMemo { get { return this.memo; } set { this.memo = value; } }

        public MoveSystemA(Control cc, Action<Point> act) : base(cc, act) { }

        protected override void c_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPoint();
            // Passes the absolute client position on every move.
            if (action != null) action(p);
        }
    }

    /// <summary>
    /// MyMouseMoveシステム 相対系
    /// </summary>
    public class MoveSystemC : MoveSystemPrime
    {
        public MoveSystemC(Control cc, Action<Point> act) : base(cc, act) { }

        protected override void c_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPoint();
            // Delta since the previous move: memo (10,10) and pointer (15,8) give (5,-2).
            Point res = new Point(p.X - memo.X, p.Y - memo.Y);
            if (action != null) action(res);

            // When the cursor is within 4 px of the screen's left or top edge, the stored point is
            // shifted 3 px in that axis, making the next delta 3 px smaller there.
            Point wk = Cursor.Position;
            if(wk.X < 4) p.X += 3;
            if(wk.Y < 4) p.Y += 3;
            memo = p;
        }
    }



    /// <summary>
    /// パネルの中身を変えてくれるシステム
    /// </summary>
    public class TurnSystem
    {
        Control under;

        public TurnSystem(Control c1)
        {
            this.under = c1;
        }

        //Public=============================================

        /// <summary> シーンの変更 </summary>
        public void On(Control c)
        {
            // Clear removes the old controls without disposing them, so they can be shown again
            // later.
            under.Controls.Clear();
            under.Controls.Add(c);
        }
    }



    /// <summary>
    /// 描写だけ
    /// </summary>
    public class PreDragSystem
    {
        //fieldP================================================================

        object obj;
        /// <summary>
        /// Pixel distance, set in Prepare, that the pointer must pass in either axis before
        /// dragging starts.
        /// </summary>
        int dif;

        Point memo;
        
        Control c;

        Func<Point, object> ditem;
        Action dstart;
        Action<object, Point> dmoving;
        Action<object, Point> ddrop;

        //publicM================================================================

        public void Prepare(Control cc, int dd)
        {
            c = cc;
            dif = dd;
            c.MouseDown += c_MouseDown;
        }
        /// <summary>
        /// Order: [0] item getter, [1] start, [2] moving, [3] drop; entries of the wrong type
        /// become null through as and are skipped, and an array shorter than four throws.
        /// </summary>
        public void SetActs(Object[] os)
        {
            ditem = os[0] as Func<Point, object>;
            dstart = os[1] as Action;
            dmoving = os[2] as Action<object, Point>;
            ddrop = os[3] as Action<object, Point>;
        }

        //privateM================================================================

        void c_MouseDown(object sender, MouseEventArgs e)
        {
            memo = e.GetPoint();
            // The item getter decides whether this press picks anything up; a null result means
            // nothing is tracked.
            object _obj = ditem != null ? ditem(memo) : null;

            if (_obj != null)
            {
                obj = _obj;
                c.MouseMove += c_MouseMove;
                c.MouseUp += c_MouseUp;
            }
        }
        void c_MouseUp(object sender, MouseEventArgs e)
        {
            obj = null;
            c.MouseMove -= c_MouseMove;
            c.MouseUp -= c_MouseUp;
        }

        void c_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPoint();
            // memo stays at the press point, so slow moves add up until the threshold is crossed.
            if (Math.Abs(p.X - memo.X) > dif || Math.Abs(p.Y - memo.Y) > dif)
            {
                // dstart runs once, then the threshold handlers are swapped for the drag handlers,
                // so later moves go straight to dmoving.
                if (dstart != null) dstart();
                c.MouseMove -= c_MouseMove;
                c.MouseUp -= c_MouseUp;
                c.MouseMove += cc_MouseMove;
                c.MouseUp += cc_MouseUp;
            }
        }

        void cc_MouseMove(object sender, MouseEventArgs e)
        {
            if (dmoving != null) dmoving(obj, e.GetPoint());
        }
        void cc_MouseUp(object sender, MouseEventArgs e)
        {
            // The drop receives the item picked at press time and the release point, then the drag
            // handlers and the item are cleared.
            if (ddrop != null) ddrop(obj, e.GetPoint());
            c.MouseMove -= cc_MouseMove;
            c.MouseUp -= cc_MouseUp;
            obj = null;
        }
    }



    /// <summary>
    /// ドラッグ を開始するシステム
    /// </summary>
    public class DragSystem
    {
        //フィールド================================================================

        object obj;

        Point memo;
        
        Control c;
        string myWord;

        Func<Point, object> itemGet;
        /// <summary>
        /// Fixed 15 px threshold in either axis: press (0,0) and move (10,16) start the drag.
        /// </summary>
        readonly int dif = 15;
        
        //publicメソッド================================================================

        /// <summary> コンストラクタ </summary>
        public DragSystem(Control cc, string st, Func<Point, object> fnc)
        {
            this.c = cc;
            this.myWord = st;
            this.itemGet = fnc;
            c.MouseDown += new MouseEventHandler(c_MouseDown);
        }
        
        //privateメソッド================================================================

        void c_MouseDown(object sender, MouseEventArgs e)
        {
            memo = e.GetPoint();
            object wk = itemGet != null ? itemGet(memo) : null;

            if (wk != null)
            {
                ReadyOn(wk);
            }
        }
        void c_MouseUp(object sender, MouseEventArgs e)
        {
            ReadyOff();
        }

        void ReadyOn(object set)
        {
            if (set == null) return; // 今は無いのだから動かない
            // A second press while an item is held is ignored, so the handlers are never added
            // twice.
            if (obj != null) return; // すでに動いているので動かない

            obj = set;
            c.MouseMove += c_MouseMove;
            c.MouseUp += c_MouseUp;
        }
        void ReadyOff()
        {
            if (obj == null) return;

            obj = null;
            c.MouseMove -= c_MouseMove;
            c.MouseUp -= c_MouseUp;
        }

        void c_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPoint();
            if (Math.Abs(p.X - memo.X) > dif || Math.Abs(p.Y - memo.Y) > dif)
            {
                // DragStart must run before ReadyOff, because ReadyOff clears obj and DragStart
                // would then find nothing to drag.
                DragStart();
                ReadyOff();
            }

        }

        void DragStart()
        {
            object wk = obj;
            string mw = myWord;

            if (wk != null && mw != null && c != null)
            {
                // The item is stored under myWord as the format name, so a drop target reads it
                // back with that same string; DoDragDrop does not return until the drag ends.
                DataObject da = new DataObject(mw, wk);
                c.DoDragDrop(da, DragDropEffects.Copy);
            }
        }
    }
}


namespace BranoRio
{
    //Descriptions
    //======================================================
    /// <summary>
    /// ビットマップをバイトに変換する
    /// Gifだけだとカクつく 特定の画像（黒い背景白画像）でしか利用できない
    /// </summary>
    public static class ImageBit
    {
        /// <summary> ピクセルのバイト形式への変換 </summary>
        public static byte[] ImgToBit(Bitmap img)
        {
            //ビットマップデータに変換
            int imgW = img.Width, imgH = img.Height;
            // Locking as Format32bppArgb gives 4 bytes per pixel whatever the source format is.
            BitmapData bmpData_Img = img.LockBits(new Rectangle(0, 0, imgW, imgH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // The size assumes each row is exactly width*4 bytes, which holds for 32-bit rows; a
            // 10x5 image needs 200 bytes.
            byte[] pix_Img = new byte[imgW * imgH * 4]; //32ビットだから×4
            //バイト配列にコピー :: (bmpdata.Scan0) からバイト配列にコピーし
            System.Runtime.InteropServices.Marshal.Copy(bmpData_Img.Scan0, pix_Img, 0, pix_Img.Length);
            //ビットマップをアンロック
            img.UnlockBits(bmpData_Img);
            return pix_Img;
        }

        /// <summary> バイト形式からビットマップへの変換 </summary>
        public static Bitmap BitToImg(byte[] buf, Size s)
        {
            //バイト配列からビットマップに変換(ピクセル配列→バイト配列コピーの逆 でバイト配列→ﾋﾞｯﾄﾏｯﾌﾟ配列へ
            int imgW = s.Width, imgH = s.Height;
            // The new Bitmap defaults to 32bpp ARGB, which matches the locked format.
            Bitmap bmp_Img = new Bitmap(imgW, imgH);
            BitmapData bmpData_Img = bmp_Img.LockBits(new Rectangle(0, 0, imgW, imgH), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Copies buf.Length bytes, so buf must not be longer than width*height*4 for the given
            // size.
            System.Runtime.InteropServices.Marshal.Copy(buf, 0, bmpData_Img.Scan0, buf.Length);
            bmp_Img.UnlockBits(bmpData_Img);

            return bmp_Img;
        }
    }
}
