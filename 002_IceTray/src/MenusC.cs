/*
 * Builds the position, view and TrayCreate refresh menus. Unlike MenuF, these methods take only
 * the strip and read global state from IceForm, ViewState, IceParam and IceKeeping. Check marks
 * are set from that state when the items are built. A click changes the setting but does not
 * re-mark the existing items, so the strip must be rebuilt to show the change. Edits to the raw
 * position redraw through IceForm.ReFree(ViewReflect.Freeze); edits to view position or filter go
 * through IceForm.ReView(ViewReflect.Freeze).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility.Forms;
using IceDatas;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.OnView;
using IceTray.Act;
using IceTray.Forms;

namespace IceTray
{
    /// <summary>
    /// ビュー アクション メニュ
    /// </summary>
    static class MenusC
    {

        public static void RawPos1(ContextMenuStrip cms)
        {
            //初期化
            ToolStripMenuItem pos_defSetItem = new ToolStripMenuItem("初期化");
            cms.Items.Add(pos_defSetItem);
            pos_defSetItem.Click += (a, b) =>
            {
                // Resets the current position to Pos.Default and redraws.
                IceForm.Free.CurrentPos = Pos.Default;
                IceForm.ReFree(ViewReflect.Freeze);
            };
            //数値入力

            ToolStripMenuItem pos_numSetItem = new ToolStripMenuItem("数値入力");
            cms.Items.Add(pos_numSetItem);
            pos_numSetItem.Click += (a, b) =>
            {
                // The dialog starts from the current position. Only OK writes pf.pos back, yet the
                // redraw below runs even after a cancel.
                var pf = new PosSetForm(IceForm.Free.CurrentPos);
                if (pf.ShowDialog() == DialogResult.OK)
                {
                    pf.PosSet();
                    IceForm.Free.CurrentPos = pf.pos;
                }
                IceForm.ReFree(ViewReflect.Freeze);
            };
        }

        public static void RawPos2(ContextMenuStrip cms)
        {
            //　切り取り
            ToolStripMenuItem pos_cutItem, pos_copyItem;
            // 表示範囲に何かがあるとき
            if (IceForm.Free.CurrentPos.IsNotD)
            {
                // Cut and copy are offered only while IsNotD holds for the current position. Cut
                // passes true to PosCopy and then redraws; copy passes false and does not redraw.
                pos_cutItem = new ToolStripMenuItem("切り取り");
                pos_cutItem.Click += (a, b) =>
                {
                    RawSub.PosCopy(IceForm.Free, true);
                    IceForm.ReFree(ViewReflect.Freeze);
                };
                pos_copyItem = new ToolStripMenuItem("コピー");
                pos_copyItem.Click += (a, b) =>
                {
                    RawSub.PosCopy(IceForm.Free, false);
                };
                cms.Items.AddRange(new[] { pos_cutItem, pos_copyItem });
            }
            //　　貼り付け
            ToolStripMenuItem pos_pasteItem;
            // Paste is offered only while the clipboard holds a Pos.
            if (IceForm.Clip != null && IceForm.Clip is Pos)
            {
                pos_pasteItem = new ToolStripMenuItem("貼り付け");
                pos_pasteItem.Click += (a, b) =>
                    {
                        RawSub.PosPaste(IceForm.Free);
                        IceForm.ReFree(ViewReflect.Freeze);
                    };
                cms.Items.Add(pos_pasteItem);
            }
        }

        public static void ViewPos1(ContextMenuStrip cms)
        {
            // 初期化
            ToolStripMenuItem view_defSetItem = new ToolStripMenuItem("初期化");
            view_defSetItem.Click += (a, b) =>
            {
                var dp = Pos.Default;
                // The default view position takes the blank alpha as a float, so a reset view uses
                // that alpha rather than the default one.
                dp.Alpha = (float)ViewState.DefaultBlankAlpha;
                ViewState.ViewPos = dp;
                IceForm.ReView(ViewReflect.Freeze);
            };
            cms.Items.Add(view_defSetItem);

        }
        public static void ViewPos2(ContextMenuStrip cms)
        {
            // 保持する画質
            var hList = new[] { 100, 80, 50, 20 };
            // Builds one item per quality percentage, with the items in the same order as hList.
            var hItemS = new ToolStripMenuItem[hList.Length];
            for (int i = 0; i < hItemS.Length; i++)
            {
                int h = hList[i];
                // Percent becomes a ratio, e.g. 80 gives 0.8. The check mark needs exact float
                // equality with ReadDefault.
                float num = h / 100f;
                hItemS[i] = new ToolStripMenuItem(h + "%");
                if(IceKeeping.ReadDefault==num)
                    hItemS[i].Checked = true;
                // num is declared inside the loop, so each handler captures its own value, not the
                // last one.
                hItemS[i].Click += (a, b) =>
                {
                    IceKeeping.ReadDefault = num;
                };
            }
            ToolStripMenuItem view_imageHoldItem = new ToolStripMenuItem("保持する画質");
            view_imageHoldItem.DropDownItems.AddRange(hItemS);
            cms.Items.Add(view_imageHoldItem);

            // フレームスキップ
            ToolStripMenuItem off_Item = new ToolStripMenuItem("ＯＦＦ");
            // The ON and OFF items mirror one boolean, so exactly one of them is checked when the
            // menu is built.
            if(!IceParam.FrameSkip)
                off_Item.Checked = true;
            off_Item.Click += (a, b) =>
            {
                IceParam.FrameSkip = false;
            };
            ToolStripMenuItem on_Item = new ToolStripMenuItem("ＯＮ");
            if (IceParam.FrameSkip)
                on_Item.Checked = true;
            on_Item.Click += (a, b) =>
            {
                IceParam.FrameSkip = true;
            };

            ToolStripMenuItem view_FrameSkip = new ToolStripMenuItem("フレームスキップ");
            view_FrameSkip.DropDownItems.AddRange(new[] { on_Item, off_Item });
            cms.Items.Add(view_FrameSkip);
        }
        public static void ViewPos3(ContextMenuStrip cms)
        {
            //セパレータ
            cms.Items.Add(new ToolStripSeparator());
            //　余白画像出力
            ToolStripMenuItem view_imgBlankItem = new ToolStripMenuItem("余白画像出力");
            view_imgBlankItem.Click += (s, e) =>
            {
                Files.Out.ImageOut.BlankOut();
            };
            cms.Items.Add(view_imgBlankItem);

            //　Viewフィルター
            var f = new Func<ImageConvert.ViewFilter, ToolStripMenuItem>((a) =>
            {
                ToolStripMenuItem b = new ToolStripMenuItem(a.ToString());
                if (ViewState.VFilter == a)
                    b.Checked = true;
                b.Click += (s, e) =>
                    {
                        ViewState.VFilter = a;
                        IceForm.ReView(ViewReflect.Freeze);
                    };
                return b;
            });
            var item_off = f(ImageConvert.ViewFilter.None);
            var item_on = f(ImageConvert.ViewFilter.Pale);
            // The parent item is checked whenever a filter other than None is in use.
            var view_fItem = new ToolStripMenuItem("Viewフィルター");
            // The parent item is checked whenever a filter other than None is in use.
            if (ViewState.VFilter != ImageConvert.ViewFilter.None)
                view_fItem.Checked = true;

            view_fItem.DropDownItems.AddRange(new[] { item_off, item_on });
            cms.Items.Add(view_fItem);
        }

        //
        // tcRenew:TrayCreate画面更新
        //
        public static void tcRenew(ContextMenuStrip cms)
        {
            // --デフォルト動作--
            ToolStripMenuItem a1 = new ToolStripMenuItem("--デフォルト動作--");
            // Disabled, so it serves only as a heading for the two refresh-mode items below it.
            a1.Enabled = false;
            // 更新(選択範囲無視)
            ToolStripMenuItem b1 = new ToolStripMenuItem("更新(選択範囲無視)");
            // b1 and a2 mirror DefaultRenewSelect (false and true), so exactly one of them is
            // checked.
            if (!IceParam.DefaultRenewSelect)
                b1.Checked = true;
            b1.Click += (a, b) =>
            {
                IceParam.DefaultRenewSelect = false;
            };
            // 更新(選択範囲のみ)
            ToolStripMenuItem a2 = new ToolStripMenuItem("更新(選択範囲のみ)");
            if (IceParam.DefaultRenewSelect)
                a2.Checked = true;
            a2.Click += (a, b) =>
            {
                IceParam.DefaultRenewSelect = true;
            };			
			
            // 全て更新
            ToolStripMenuItem reW = new ToolStripMenuItem("全て更新");
            reW.Click += (s, e) =>
            {
                // After MainWatchChange the view is redrawn.
                IceForm.Free.Raw.MainWatchChange(null, true);
                IceForm.ReFree();
            };
            //オートトレース
            ToolStripMenuItem autT = new ToolStripMenuItem("オートトレース");
            if (IceParam.AutoTrace)
                autT.Checked = true;
            autT.Click += (s, e) =>
                {
                    // Each click flips the flag, whatever it was when the menu was built.
                    IceParam.AutoTrace = !IceParam.AutoTrace;
                };
            //登録
            cms.Items.AddRange(new ToolStripItem[] { a1, b1, a2, new ToolStripSeparator(), 
        reW,new ToolStripSeparator(),autT});
        }






    }
} // namespace
