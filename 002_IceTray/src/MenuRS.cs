/*
 * Builds the context-menu entries for a bar's source data and for its output settings. Source_Step
 * offers only 新規 when the bar has no source, and the file, work, proxy and panel commands when it
 * has one. It then adds cut, delete and paste entries. Cut and paste move objects through the
 * shared IceForm.Clip slot. Paste is offered only when the clip's exact runtime type matches,
 * SourceData for sources and OutPutData for output settings, and pasting empties the clip. Most
 * handlers finish with IceForm.ReFree(ViewReflect.Freeze) so the view shows the change.
 */
using System;
using System.Collections.Generic;
using IceTray.Act;
using IceTray.Datas;
using IceTray.Files.Out;
using IceTray.OnView;
using IceTray.Raws;
using System.Windows.Forms;
using IceTray.Raws.Joint;
using IceTray.Forms;

namespace IceTray
{
    static class MenuRS
    {
        /// <summary>
        /// 素材処理
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="rw"></param>
        /// <param name="direct"></param>
        public static void Source(ContextMenuStrip cms, RawBar rw, bool direct = false)
        {
            // When direct is false, the source items are nested under a ソースメニュー submenu. When it
            // is true, they go straight into the strip's top level.
            if (direct == false)
            {
                var tsm = new ToolStripMenuItem("ソースメニュー");
                cms.Items.Add(tsm);
                var items = tsm.DropDownItems;
                Source_Step(items, rw);
            }
            else
            {
                var items = cms.Items;
                Source_Step(items, rw);
            }
        }
        public static void Source_Step(ToolStripItemCollection items, RawBar rw)
        {
            if (rw.ThisSource == null)
            {
                //Root:新規
                var rootNew = new ToolStripMenuItem("新規");
                rootNew.Click += delegate
                {
                    rw.ThisSource = new SourceData();
                    IceForm.ReFree(ViewReflect.Freeze);
                };
                items.Add(rootNew);
                // With no source and no SourceData on the clip, the method stops after 新規, so no
                // separator or paste entry is added. With a SourceData clip, it falls through to
                // the paste entry.
                if (IceForm.Clip == null || IceForm.Clip.GetType() != typeof(SourceData))
                { return; }
            }
            else
            { Source_NotNull_1(items, rw); }
            items.Add(new ToolStripSeparator());
            // Both branches reach this point, so the source is checked again. Cut and delete only
            // make sense when a source exists.
            if (rw.ThisSource != null)
            { Source_CutOmit(items, rw); }
            Source_Paste(items, rw);
        }
        static void Source_NotNull_1(ToolStripItemCollection items, RawBar rw)
        {
            //1.ファイル選択
            var tsm1 = new ToolStripMenuItem("ファイル登録");
            tsm1.Click += delegate
            {
                var path = ImageOut.DialogOpenPath();
                // A null path means the dialog was cancelled, and the source path stays unchanged.
                if (path == null)
                { return; }
                rw.SourcePath = path;
                IceForm.ReFree(ViewReflect.Freeze);
                IceForm.IcePartsRefresh();
            };
            //2.ファイルパス変更
            var tsm1copy = new ToolStripMenuItem("ファイル名変更");
            tsm1copy.Click += delegate
            {
                string preP = rw.SourcePath;
                preP = ImageOut.DialogChangePath(preP);
                // A null result from the rename dialog leaves the current path in place.
                if (preP == null)
                { return; }
                rw.SourcePath = preP;
                IceForm.IcePartsRefresh();
            };
            //3.ファイル再読み込み
            var tsm2 = new ToolStripMenuItem("読み込み");
            tsm2.Click += delegate
            { IceForm.Free.Raw.MainWatchChange(rw.SourcePath, true); IceForm.ReView(ViewReflect.Freeze); };
            //4.ファイル起動
            var tsm3 = new ToolStripMenuItem("ファイル起動");
            tsm3.Click += delegate
            { Files.IceWatch.FileRunAndWatch(Rawser.GetData.ActiveSourcePath(rw, Para.Work)); };
            //5.ファイル起動＋Watch
            var tsm3_2 = new ToolStripMenuItem("ファイル起動＋監視");
            tsm3_2.Click += delegate
            { Files.IceWatch.FileRunAndWatch(Rawser.GetData.ActiveSourcePath(rw, Para.Work), Rawser.GetData.ActiveSourcePath(rw, Para.Active), true); };
            //7.プロキシfile変更
            var tsm4 = new ToolStripMenuItem("Work設定");
            tsm4.Click += delegate
            {
                var path = ImageOut.DialogOpenPath();
                if (path == null)
                { return; }
                // This menu is only built while ThisSource is non-null, so WorkSet is called on
                // the source that existed at build time.
                rw.ThisSource.WorkSet(path);
                IceForm.ReFree(ViewReflect.Freeze);
                IceForm.IcePartsRefresh();
            };
            //8.プロキシ作成
            var tsm5 = new ToolStripMenuItem("プロキシ作成");
            tsm5.Click += delegate
            {
                ProxyCreate.Start(rw);
            };
            //10.パネル表示
            var tsm6 = new ToolStripMenuItem("パネルを表示");
            tsm6.Click += delegate
            {
                rw.ThisSource.SourceView(rw.HeadRect, IceForm.Free);
            };


            // The five file commands come first, then a separator, then the work, proxy and panel
            // commands.
            items.AddRange(new ToolStripItem[] { tsm1, tsm1copy, tsm2, tsm3,tsm3_2 });
            items.Add(new ToolStripSeparator());
            items.AddRange(new ToolStripItem[] { tsm4, tsm5, tsm6 });
        }
        /// <summary>
        /// 切り取りと削除
        /// </summary>
        /// <param name="items"></param>
        /// <param name="rw"></param>
        static void Source_CutOmit(ToolStripItemCollection items, RawBar rw)
        {
            //切り取り
            var tsm2 = new ToolStripMenuItem("切り取り");
            tsm2.Click += delegate
            {
                // The clip takes the reference before the bar's source is cleared. Any earlier
                // clip content is overwritten.
                IceForm.Clip = rw.ThisSource;
                rw.ThisSource = null;
                IceForm.ReFree(ViewReflect.Freeze);
            };
            //3.削除
            var tsm3 = new ToolStripMenuItem("削除");
            tsm3.Click += delegate
            {
                rw.ThisSource = null;
                IceForm.ReFree(ViewReflect.Freeze);
            };
            items.AddRange(new ToolStripItem[] { tsm2, tsm3 });
        }
        static void Source_Paste(ToolStripItemCollection items, RawBar rw)
        {
            // The check compares exact types with GetType, so a subclass of SourceData on the clip
            // would not enable paste.
            if (IceForm.Clip != null && IceForm.Clip.GetType() == typeof(SourceData))
            {
                var tsm = new ToolStripMenuItem("貼り付け");
                tsm.Click += delegate
                {
                    rw.ThisSource = (SourceData)IceForm.Clip;
                    // Clearing the clip makes paste a move, so the same object cannot be pasted
                    // into a second bar from the clip.
                    IceForm.Clip = null;
                    IceForm.ReFree(ViewReflect.Freeze);
                };
                items.Add(tsm);
            }
        }
        /// <summary>
        /// 画像出力に関するメニュー
        /// </summary>
        /// <param name="cms"></param>
        /// <param name="rw"></param>
        public static void OutPut(ContextMenuStrip cms, RawBar rw)
        {
            var setName = "出力設定";
            var root = new ToolStripMenuItem(setName);
            cms.Items.Add(root);
            var tsm1 = new ToolStripMenuItem("設定フォーム");
            tsm1.Click += delegate
            {
                var out_form = new OutputForm(rw);
                // Only an OK result replaces OutData, with a new OutPutData built from the form.
                // Cancel leaves the existing settings alone.
                if (out_form.ShowDialog() != DialogResult.OK)
                { return; }
                rw.OutData = new OutPutData(out_form);
                IceForm.ReFree(ViewReflect.Freeze);
            };
            root.DropDownItems.Add(tsm1);
            //区切り
            root.DropDownItems.Add(new ToolStripSeparator());
            // The mode items go directly under the root, after the form entry and its separator.
            OutPut_OneTatch(root, rw);
            // Extra items are collected first, so the second separator is only added when at least
            // one item follows. When the list is empty, the method returns.
            var items = new List<ToolStripItem>();
            if (IceForm.Clip != null && IceForm.Clip.GetType() == typeof(OutPutData))
            {
                var tsm = new ToolStripMenuItem("貼り付け");
                tsm.Click += delegate
                {
                    rw.OutData = (OutPutData)IceForm.Clip;
                    IceForm.Clip = null;
                    IceForm.ReFree(ViewReflect.Freeze);
                };
                items.Add(tsm);
            }

            if (rw.OutData != null)
            { OutPut_NotNull(items, rw); }
            if (items.Count == 0) { return; }
            root.DropDownItems.Add(new ToolStripSeparator());
            root.DropDownItems.AddRange(items.ToArray());
        }
        static void OutPut_OneTatch(ToolStripMenuItem tsm, RawBar rw)
        {
            // Each mode item is checked when the current OutMode matches it. Clicking creates
            // OutPutData with that mode if none exists. Otherwise it changes only the mode and
            // keeps the other settings.
            var act = new Action<string, OutPutMode>((title, mode) =>
            {
                var tsmF = new ToolStripMenuItem(title);
                if (rw.OutData != null && rw.OutData.OutMode == mode)
                { tsmF.Checked = true; }
                tsmF.Click += delegate
                {
                    if (rw.OutData == null)
                    { rw.OutData = new OutPutData(mode); }
                    else
                    { rw.OutData.OutMode = mode; }
                    IceForm.ReFree(ViewReflect.Freeze);
                };
                tsm.DropDownItems.Add(tsmF);
            });
            // Per-item output is only offered for JointRaw_Row bars. 出力しない is offered for every
            // bar.
            if (rw is Raws.Joint.JointRaw_Row)
            { act("個別に出力", OutPutMode.Each); }
            act("出力しない", OutPutMode.Non);
        }
        static void OutPut_NotNull(List<ToolStripItem> tsm, RawBar rw)
        {
            //切り取りと削除
            var tsm2 = new ToolStripMenuItem("切り取り");
            tsm2.Click += delegate
            {
                IceForm.Clip = rw.OutData;
                rw.OutData = null;
                IceForm.ReFree(ViewReflect.Freeze);
            };
            //3.削除
            var tsm3 = new ToolStripMenuItem("削除");
            tsm3.Click += delegate
            {
                rw.OutData = null;
                IceForm.ReFree(ViewReflect.Freeze);
            };
            // Cut and delete come first, then a separator, then 出力実行.
            tsm.AddRange(new ToolStripMenuItem[] { tsm2, tsm3 });
            var tsm1 = new ToolStripMenuItem("出力実行");
            tsm1.Click += delegate
            {
                // Running the output hands the bar to RangeOut.OutPut_First.
                RangeOut.OutPut_First(rw);
            };
            tsm.Add(new ToolStripSeparator());
            tsm.Add(tsm1);
        }
    }
}
