/*
 * Draws one RawBar as a scrollable, zoomable grid with a header column, a compo row and a content
 * area. Two MapFarder scroll controls and a MiniRect set the scroll offset `location` and the
 * `zoom`. Every change calls SetRects to lay out the cells again and then repaints. Mouse handlers
 * resolve the pointer to a MapPoint through FrClicker and store it as OperatePoint or OnPoint,
 * while the static ClickMode carries drag state from press through move to release. Drop handlers
 * are attached only after DragEnter accepts the data and are removed on leave or drop.
 */
using IceTray.Parts;
using IceTray.Raws;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IceTray.Freeze
{
    /// <summary>
    /// Freeze,Master削除状態,ReadMode M→コンテナ
    /// </summary>
    class Freezer : UserControl
    {
        private RawBar raw;
        /// <summary>
        /// This is static, so one value is shared by every Freezer instance.
        /// </summary>
        public static CMode ClickMode;
        public RawBar Raw
        {
            get { return raw; }
            // Clearing firstSizing makes the next Paint call ShowFirst, which fits the new raw
            // into view.
            set { raw = value; firstSizing = false; }
        }
        private Raws.Joint.CompoLine Compo { get { return raw.Compo; } }
        private Point location = Point.Empty;
        PointF zoom = new PointF(1f, 1f);
        bool firstSizing;
        /// <summary>
        /// Operateを持ってるレール上の移動、拡張、削除できる
        /// Freezeで各中間行に移動しても、別の中間に移動しても
        /// あくまで最後に作業(OperateR)したのに有効
        /// OperateRawが消されるとnull
        /// </summary>
        public MapPoint OperatePoint = new MapPoint(MapName.None);
        public MapPoint ViewPoint = new MapPoint(MapName.None);
        public MapPoint OnPoint = new MapPoint(MapName.None);
        public MapPoint MemoPoint = new MapPoint(MapName.None);
        public void ReFerd() { scrollW.Num = scrollW.Num; }
        MiniRect miniRect = new MiniRect();
        MapFarder scrollW = new MapFarder();
        MapFarder scrollH = new MapFarder();
        Tatch menu = new Tatch();
        Label lbZoom = new Label();

        public Freezer(RawBar rw)
        {
            // Assigning through the property clears firstSizing, so the first paint fits the view.
            this.Raw = rw;
            this.DoubleBuffered = true;
            this.Dock = DockStyle.Fill;
            SubToolSetting();

            menu.MouseDown += menu_MouseDown;
            this.MouseDown += Freezer_MouseDown;
            this.Paint += Freezer_Paint;

            this.AllowDrop = true;
            this.DragEnter += Freezer_DragEnter;

            this.Click += Freezer_Click;
            this.MouseMove += Freezer_MouseMove;
            this.MouseUp += Freezer_MouseUp;
            this.MouseDoubleClick += Freezer_MouseDoubleClick;
        }
        private void SubToolSetting()
        {
            scrollW.Size = new Size(200, 16);
            scrollW.Left = 23;
            scrollW.MapFlex = 200;
            scrollW.Parent = this;
            scrollH.HeightMode = true;
            scrollH.Size = new Size(16, 100);
            scrollH.Top = 23;
            scrollH.Parent = this;
            miniRect.Parent = this;
            menu.Size = new Size(80, 22);
            menu.Text = "menu";
            menu.Parent = this;
            lbZoom.Parent = this;
            lbZoom.Left = 230;
            // Both scroll bars share Scrolls_NumChanged, which turns their positions into location
            // and zoom.
            this.SizeChanged += RawSize_Changed;
            scrollW.NumChanged += Scrolls_NumChanged;
            scrollH.NumChanged += Scrolls_NumChanged;
            miniRect.NumChanged += miniRect_NumChanged;
            miniRect.DoubleClick += miniRect_DoubleClick;
        }
        /// <summary>
        /// 一端大きさに合わせる/ サイズの全表示
        /// </summary>
        private void ShowFirst()
        {
            // The width is fitted by the scroll bar itself. The height zoom is set to the fit
            // ratio, so the whole content height is visible. firstSizing then stops this from
            // running again until Raw is reassigned.
            scrollW.JustFit();
            float zoom_h = SizeRatio().Y;
            zoom.Y = zoom_h;
            scrollH.WidthToRatio(zoom_h);
            scrollH.NumSetMinFit();
            firstSizing = true;
        }
        internal void RawSize_Changed(object sender, EventArgs e)
        {
            float zoom_w, zoom_h;
            PointF ratio;
            {
                ratio = SizeRatio();
                zoom_w = ratio.X;
                // Horizontal zoom ranges from a tenth of the fit ratio up to 3.5, and vertical
                // zoom from a third of the fit up to at least 4. The ratio passed on is fit / zoom
                // * 0.95, so the current zoom survives the resize. For example, fit 0.5 and zoom
                // 1.0 give 0.475, and Scrolls_NumChanged turns that back into 0.5 / 0.475 * 0.95 =
                // 1.0.
                scrollW.MaxRatio = 3.5f;
                scrollW.MinRatio = zoom_w / 10;
                scrollW.WidthToRatio(zoom_w / zoom.X * 0.95f);
            }
            {
                zoom_h = SizeRatio().Y;
                scrollH.MaxRatio = Math.Max(4f, zoom_h);
                scrollH.MinRatio = zoom_h / 3;
                scrollH.WidthToRatio(zoom_h / zoom.Y * 0.95f);
            }
            // Keeps the menu button 100 px left of the control's right edge.
            menu.Left = this.Right - 100;
            SetRects();
            this.Invalidate();
        }
        private void Scrolls_NumChanged(object sender, EventArgs e)
        {
            var con = ContentSize();
            {
                // LeftNum is a percentage of the content size, so a content width of 1000 at
                // LeftNum 25 gives location.X = 250. The zoom formula is the inverse of the one in
                // RawSize_Changed.
                float num_w = scrollW.LeftNum;
                location.X = (int)(con.Width * num_w / 100f);
                var ratio = scrollW.Ratio;
                zoom.X = SizeRatio().X / ratio * 0.95f;
            }
            {
                float num_h = scrollH.LeftNum;
                location.Y = (int)(con.Height * num_h / 100f);
                var ratio = scrollH.Ratio;
                zoom.Y = SizeRatio().Y / ratio * 0.95f;
            }
            SetRects();
            this.Invalidate();
        }
        private void miniRect_NumChanged(object sender, EventArgs e)
        {
            // Shifts the scroll offset by the MiniRect's reported difference, then pushes the new
            // position back to the scroll bars.
            location.X += miniRect.DifX;
            location.Y += miniRect.DifY;
            __ScrollsRe();
        }
        private void miniRect_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on the MiniRect returns the view to the content origin.
            location.X = 0;
            location.Y = 0;
            __ScrollsRe();
        }
        private void __ScrollsRe()
        {
            var con = ContentSize();
            {
                // Turns location back into percentages of the content size, the inverse of
                // Scrolls_NumChanged, then lays out and repaints directly.
                float per_w = ((float)location.X / (float)con.Width) * 100;
                float per_h = ((float)location.Y / (float)con.Height) * 100;
                scrollW.NumSetFromLeft_Secret(per_w);
                scrollH.NumSetFromLeft_Secret(per_h);
            }
            SetRects();
            this.Invalidate();
        }
        public void SetRects()
        {
            // The header gets only the vertical origin and zoom because it does not scroll
            // sideways; the content gets both axes.
            var locat = LocatPoint();
            SetRect.Header(raw, locat.Y, zoom.Y, true);
            SetRect.Contenter(raw, locat, zoom);
        }
        //--------------------------------------------------ondaRawSize_Changed
        private void Freezer_Paint(object sender, PaintEventArgs e)
        {
            // The first paint after a raw is assigned fits it to the control before anything is
            // drawn.
            if (!firstSizing) ShowFirst();
            var g = e.Graphics;
            Rectangle paA;
            var zero = FreezeSize.ContentPoint;
            var lc = LocatPoint();
            DrawRect.Top(g, raw);
            {
                // The header is clipped to the area below the top bands, so the compo row and top
                // are never painted over.
                paA = new Rectangle(0, zero.Y, Width, Height - zero.Y);
                g.SetClip(paA);
                DrawRect.Head(g, raw, true);
            }
            {
                // The compo row is clipped right of the header, and the content is clipped right
                // of the header and below the compo row. The clip is reset before each new clip is
                // set.
                paA = new Rectangle(zero.X, 0, Width - (zero.X), Height);
                g.ResetClip();
                g.SetClip(paA);
                DrawRect.GrayCompo(g, lc.X, zoom.X, raw);
                paA = new Rectangle(zero.X, zero.Y, Width - (zero.X), Height - (zero.Y));
                g.ResetClip();
                g.SetClip(paA);
                DrawRect.Cont(g, raw, paA, FreezeSize.Space);
            }
            // The marker frames are drawn after the clip is reset, so they can cross the header
            // and compo areas.
            g.ResetClip();
            FrMarker.ViewFrameDraw(g, this, lc, zoom,
                 ViewPoint, DrawToolI.FMarkR, 1);
            FrMarker.ViewFrameDraw(g, this, lc, zoom,
                OperatePoint, DrawToolI.FMarkB, 1);
            FrMarker.SubView(g, this, lc, zoom);
            // The label shows the raw's own Pos.Zoom, not this control's zoom field.
            lbZoom.Text = Raw.Pos.Zoom + "%";
        }
        //--------------------------------------------rectを引っ張る部分に関する部分
        /// <summary>
        /// カスケード始点
        /// </summary>
        public PointF LocatPoint()
        {
            // Gives the screen position of content point (0,0): the content origin minus the
            // scaled scroll offset, plus 5 px. For example, location.X 250 at zoom.X 0.5 gives 110
            // - 125 + 5 = -10.
            var zero = FreezeSize.ContentPoint;
            float x = zero.X - location.X * zoom.X + 5;
            float y = zero.Y - location.Y * zoom.Y + 5;
            return new PointF(x, y);
        }
        private Size ContentSize()
        {
            int len = raw.Len;
            // Width is len frames of 50 px with SpaceW between them. With len 4 that is 200 + 3 *
            // 10 = 230 normally, and 200 in timeline mode. Height is ThisHeight plus 1.
            int textW = len * FreezeSize.FrameW + (len - 1) * FreezeSize.SpaceW;
            int texH = 1;
            texH += raw.ThisHeight;
            return new Size(textW, texH);
        }
        private PointF SizeRatio() //thisのクライアントサイズ/表示部分の割合X/Y
        {
            var zero = FreezeSize.ContentPoint;
            var texA = ContentSize();
            // Local h holds the horizontal span past ContentPoint and w the vertical one. Each is
            // divided by the content size on the same axis, so a value of 1 means the content
            // exactly fills that axis at zoom 1.
            float h = (float)this.Width - zero.X;
            float w = (float)this.Height - zero.Y;
            float ratX = h / (float)texA.Width;
            float ratY = w / (float)texA.Height;
            return new PointF(ratX, ratY);
        }

        private void Freezer_Click(object sender, EventArgs e)
        {
            // A single click shows the operated line's position in the status text, or "---" when
            // there is none.
            var a = GetOperateData(RawsData.PosString) as string;
            IceForm.State.Text = a;
        }

        /// <summary>
        /// 枠をつかんだ/セレクトスタート/ロックスライドスタート
        /// </summary>
        private void Freezer_MouseDown(object sender, MouseEventArgs e)
        {
            var p = new Point(e.X, e.Y);
            var map = FrClicker.GetFramePoint(this, p);
            // Only the left and right buttons start an action; other buttons are ignored.
            if (e.Button == MouseButtons.Left) Freezer_MouseDown_Left(p, map);
            else if (e.Button == MouseButtons.Right) Freezer_MouseDown_Right(p, map);
        }
        private void Freezer_MouseDown_Right(Point e, MapPoint map)
        {
            // OperatePoint is set before the mode check, so the context menu acts on the cell
            // under the pointer. A true result from AnotherModeCheck ends the handler and no menu
            // is shown.
            OperatePoint = map;
            IceForm.ReFree(OnView.ViewReflect.Freeze);
            if (FrClicker.AnotherModeCheck(map, MouseButtons.Right, Raw)) return;
            var cm = IceForm.ClearMenu;
            raw.GetMenus(cm, map);
            GeneralO.Extend_Cms.Show_MouseDif(cm);
        }
        private void Freezer_MouseDown_Left(Point e, MapPoint map)
        {
            FrClicker.MarkersSetUp(this, map);
            bool next = true;
            // While the move system is on and the pointer is over content, CheckMovingAction may
            // claim the press. Otherwise a press starts a selection if selection is unlocked or
            // Shift is held, storing the corner; if not, it starts a lock slide.
            if (IceForm.MoveSystemOn && IsContentOn)
            {
                next = !Rawser.Remad.MoveMode.CheckMovingAction(this, e);
            }
            if (next)
            {
                bool key = (!IceForm.SelectLock || IceKey.KeyMain.Shift);
                if (key)
                {
                    ClickMode = CMode.Select;
                    FrMarker.SerectCorner = e;
                }
                else ClickMode = CMode.LockSlide;
            }
            IceForm.ReFree(OnView.ViewReflect.Freeze);
        }
        private void Freezer_MouseMove(object sender, MouseEventArgs e)
        {
            // A selection or lock slide is handed off and ends the handler. Otherwise, with the
            // move system on, updates pass only when TimeCheck.Check(50) is true, then OnPoint is
            // refreshed and a move or length drag is forwarded.
            if (ClickMode == CMode.Select) { FrClicker.OnMove_Select(e, Raw); return; }
            if (ClickMode == CMode.LockSlide) { FrClicker.OnMove_Lock(e, this); return; }
            if (IceForm.MoveSystemOn)
            {
                if (!GeneralO.TimeCheck.Check(50)) return;
                OnPoint = FrClicker.GetFramePoint(this, new Point(e.X, e.Y));
                if (ClickMode == CMode.Moving || ClickMode == CMode.LenChangeDrag)
                    Rawser.Remad.MoveMode.Dragging(this, ClickMode);
                this.Invalidate();
            }
        }
        private void Freezer_MouseUp(object sender, MouseEventArgs e)
        {
            // Any active mode is cleared, the selection rectangle emptied and the move drag ended.
            // The control repaints either way.
            if (ClickMode != CMode.None)
            {
                ClickMode = CMode.None;
                FrMarker.Serect = Rectangle.Empty;
                Rawser.Remad.MoveMode.DragEnd(this);
            }
            this.Invalidate();
        }
        private void Freezer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            var p = new Point(e.X, e.Y);
            var map = FrClicker.GetFramePoint(this, p);
            var op = raw.GetOperateRaw(map);
            // A header hit toggles the cube-active state of the line under the pointer, unless
            // another mode claims it. A compo hit sets the compo marker at that frame. Anything
            // else goes to the move system when it is on.
            if (map.Map == MapName.Head)
            {
                if (FrClicker.AnotherModeCheck(map, MouseButtons.None, Raw)) return;
                Act.StateAction.ParaState(op, Para.CubeActive);
                return;
            }
            if (map.Map == MapName.Compo)
            {
                FrMarker.CompoMarkerSet(raw, map.Frame);
                this.Invalidate();
                return;
            }
            if (IceForm.MoveSystemOn) Rawser.Remad.MoveMode.MoveDoubleClick(this, p);
        }
        public IceDatas.ViewBank DataCollect()
        {
            var bank = new IceDatas.ViewBank();
            var mode = new CollectMode(false);
            // Only Compo and Content view points collect data, and Compo also sets AllGet. Any
            // other map returns an empty bank.
            switch (ViewPoint.Map)
            {
                case MapName.Compo:
                    mode.AllGet = true;
                    raw.DataCollect(ViewPoint.Frame, ViewPoint.Row, ((IceDatas.IceBank)bank).Datas, null, mode);
                    break;
                case MapName.Content:
                    raw.DataCollect(ViewPoint.Frame, ViewPoint.Row, ((IceDatas.IceBank)bank).Datas, null, mode);
                    break;
            }
            return bank;
        }
        public RawBar GetOperate(Para para = Para.Operate)
        {
            // Operate reads OperatePoint and MouseOn reads OnPoint; any other value throws.
            if (para == Para.Operate) return Raw.GetOperateRaw(OperatePoint);
            if (para == Para.MouseOn) return Raw.GetOperateRaw(OnPoint);
            throw new Exception();
        }
        public IceDatas.Pos CurrentPos
        {
            get
            {
                // With no line at OperatePoint, the getter returns Pos.Default and the setter does
                // nothing.
                var op = GetOperate(Para.Operate);
                if (op != null) return op.Pos;
                return IceDatas.Pos.Default;
            }
            set
            {
                var op = raw.GetOperateRaw(OperatePoint);
                if (op != null) op.Pos = value;
            }
        }
        public object GetOperateData(RawsData code)
        {
            var op = GetOperate(Para.Operate);
            if (code == RawsData.AddPos || code == RawsData.NearView ||
                code == RawsData.ViewCenter || code == RawsData.ViewSerect)
            {
                // With no operated line, these four codes fall back to the raw's own ViewSet
                // values. PosString gives "---" or the position text, and any other code throws.
                if (op == null)
                {
                    if (code == RawsData.AddPos) return IceDatas.Pos.Default;
                    if (code == RawsData.NearView) return raw.ViewSet;
                    if (code == RawsData.ViewCenter) return raw.ViewSet.CenterPointN;
                    if (code == RawsData.ViewSerect) return raw.ViewSet.SerectN;
                    return null;
                }
                return op.GetParentData(code);
            }
            if (code == RawsData.PosString)
            {
                if (op == null) return "---";
                return op.Pos.ToString();
            }
            throw new Exception();
        }
        private void Freezer_DragEnter(object sender, DragEventArgs e)
        {
            if (Files.IceDrop.CheckArgs(e))
            {
                // The other drag handlers are attached only once the data is accepted, and
                // DragLeave and DragDrop detach them again.
                e.Effect = DragDropEffects.Copy;
                this.DragOver += Freezer_DragMove;
                this.DragLeave += Freezer_DragLeave;
                this.DragDrop += Freezer_DragDrop;
            }
        }
        private void Freezer_DragMove(object sender, DragEventArgs e)
        {
            // The drag's X and Y are screen coordinates. A zero-size selection at the pointer
            // marks the cell under it as the drop target.
            var p = this.PointToClient(new Point(e.X, e.Y));
            Rawser.RawSub.Select(raw, new Rectangle(p, new Size(0, 0)));
            this.Invalidate();
        }
        private void Freezer_DragLeave(object sender, EventArgs e)
        {
            this.DragOver -= Freezer_DragMove;
            this.DragLeave -= Freezer_DragLeave;
            this.DragDrop -= Freezer_DragDrop;
        }
        private void Freezer_DragDrop(object sender, DragEventArgs e)
        {
            bool done = Files.IceDrop.FreezeDrop(this, e);
            // The views refresh only after a successful drop, but the handlers are removed either
            // way.
            if (done)
            {
                IceForm.IcePartsRefresh();
                IceForm.ReFree(OnView.ViewReflect.Freeze);
            }
            this.DragOver -= Freezer_DragMove;
            this.DragLeave -= Freezer_DragLeave;
            this.DragDrop -= Freezer_DragDrop;
        }
        private void menu_MouseDown(object sender, MouseEventArgs e)
        {
            var cm = IceForm.ClearMenu;
            // A left click always builds the two Freeze menus, while a right click shows the
            // master menu in master mode. The menu opens just below the button.
            if (e.Button == MouseButtons.Left)
            {
                MenuF.Freeze1(cm, this);
                MenuF.Freeze2(cm, this);
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (IceParam.MasterMode) MenuF.MasterMenu(cm, this);
                else
                {
                    MenuF.Freeze1(cm, this);
                    MenuF.Freeze2(cm, this);
                }
            }
            cm.Show(this.PointToScreen(new Point(menu.Left, menu.Bottom)));
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Arrow keys would otherwise be used by WinForms for focus navigation. Here they go to
            // ArrowKey and are reported as handled; other keys keep the default handling.
            if (IceKey.KeySub.KeyCheck(keyData, Keys.Up) || IceKey.KeySub.KeyCheck(keyData, Keys.Down) ||
                IceKey.KeySub.KeyCheck(keyData, Keys.Left) || IceKey.KeySub.KeyCheck(keyData, Keys.Right))
            {
                IceKey.KeyMain.ArrowKey(this, keyData);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// PointF is a struct, so callers receive a copy of the zoom.
        /// </summary>
        public PointF GetZoom { get { return zoom; } }
        /// <summary>
        /// Based on OnPoint, the last point resolved under the moving mouse.
        /// </summary>
        public bool IsContentOn { get { return OnPoint.Map == MapName.Content; } }
    }

    /// <summary>
    /// Freezer操作場合わけ用
    /// </summary>
    enum CMode
    {
        /// <summary>
        /// None is the idle state that MouseUp restores. Select and LockSlide start on a left
        /// press, and Moving and LenChangeDrag are forwarded to MoveMode.Dragging on mouse move.
        /// </summary>
        None, Select, Moving, LockSlide, RawsDraging, LenChangeDrag
    }
}
