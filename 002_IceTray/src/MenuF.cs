/*
 * Builds the right-click menus of a freezer view. Each method appends ToolStripMenuItems and
 * separators to the ContextMenuStrip passed in, in the order they should appear, and wires their
 * Click handlers as lambdas. Freeze1 and Freeze2 take free.Raw once at build time, so their
 * handlers act on that raw even if the view changes before the click. Handlers that change display
 * state usually end with IceForm.ReFree so the view is redrawn. MasterMenu and TestMenu work the
 * same way; the caller chooses which of the four builders to run on a strip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utility.Forms;
using IceDatas;
using IceTray.Raws;
using IceTray.Act;
using IceTray.Forms;

namespace IceTray
{
    /// <summary>
    /// ビュー アクション メニュ
    /// </summary>
    static class MenuF
    {
        public static void Freeze1(ContextMenuStrip cms, Freeze.Freezer free)
        {
            // Every handler built by this method captures this reference, not free.Raw as it is at
            // click time.
            RawBar raw = free.Raw;
            ToolStripMenuItem f1 = new ToolStripMenuItem("サイズ/fps 設定");
            f1.Click += (a, b) =>
            {
                Trigger.SizeFpsConfig();
            };
            ToolStripMenuItem f2 = new ToolStripMenuItem("トレイ倍率変更");
            f2.Click += (a, b) =>

            {
                var nf = new NumForm("倍率入力");
                nf.SetMinMax(10, 500);
                int num;
                // Nothing changes unless the dialog returns OK and a number can be read from it;
                // 10 to 500 are the bounds handed to the dialog.
                if (nf.ShowDialog() == DialogResult.OK && nf.TryGet_Num(out num))
                {
                    raw.ViewSet.ZoomChange(num);
                    Pos ps = raw.Pos;
                    // The number is a percentage applied to the current zoom, so changes compound:
                    // 1.0 at 150 becomes 1.5, and 150 again gives 2.25.
                    ps.PrimeZoom *= num / 100f;
                    // Pos is read into a local, changed and assigned back as a whole, so the raw
                    // receives the new value through its own member.
                    raw.Pos = ps;
                    IceForm.IcePartsRefresh();
                    // Parts are refreshed before the view is redrawn.
                    IceForm.ReFree();
                }
            };
            cms.Items.AddRange(new[] { f1, f2 });
            cms.Items.Add(new ToolStripSeparator());
            //セパレータ
            ToolStripMenuItem f6 = new ToolStripMenuItem("環境設定");
            f6.Click += (a, b) =>
            {
                var ats = new ConfSetting();
                if (ats.ShowDialog() == DialogResult.OK)
                {
                    IceForm.State.Text = "設定変更";
                    ats.SettingsOperate();
                    IceForm.ReFree();
                }
            };
            ToolStripMenuItem f7 = new ToolStripMenuItem("パス設定");
            f7.Click += (a, b) =>
            {
                PathsForm pfm = new PathsForm();
                pfm.ShowDialog();
            };
            cms.Items.AddRange(new[] { f6, f7 });

            //セパレータ
            cms.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem f10 = new ToolStripMenuItem("用紙作成");
            f10.Click += (a, b) =>
            {
                RawBar orawb = null;
                MapPoint op = free.OperatePoint;
                // Only a point on the Head or Top map supplies an operate raw; on any other map
                // orawb stays null and the sheet is created with zoom alone.
                if (op.Map == Freeze.MapName.Head || op.Map == Freeze.MapName.Top)
                {
                    orawb = raw.GetOperateRaw(free.OperatePoint);
                }
                // Zoom is read when the item is clicked, so it includes any earlier scale changes.
                float zoom = raw.Pos.PrimeZoom;
                Files.Out.ImageOut.NewPsdCreate(zoom, orawb);
            };
            cms.Items.AddRange(new[] { f10 });
            // The palette item exists only if palette use is on when the menu is built; changing
            // the setting later does not add it to this strip.
            if (Images.PalletUsing.IsPalletUse)
            {
                ToolStripMenuItem f20 = new ToolStripMenuItem("パレット編集画面");
                f20.Click += (a, b) =>
                {
                    PalletViewAgent.ShowForm();
                };
                cms.Items.AddRange(new[] { f20 });
            }
        }

        public static void Freeze2(ContextMenuStrip cms, Freeze.Freezer free)
        {
            RawBar raw = free.Raw;
            // An OldLine and an OpenLine each get their own separator and conversion item, and
            // each handler casts back to that concrete type before calling ChangeNewLine.
            if (raw is Raws.OldLines.OldLine)
            {
                cms.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem o0 = new ToolStripMenuItem("新ライン変換");
                cms.Items.Add(o0);
                o0.Click += (a, b) =>
                {
                    Raws.OldLines.OldLine ol = raw as Raws.OldLines.OldLine;
                    Rawser.Remad.RawConvert.ChangeNewLine(ol);
                };
            }
            if (raw is Raws.OldLines.OpenLine)
            {
                cms.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem o0 = new ToolStripMenuItem("新ライン変換");
                cms.Items.Add(o0);
                o0.Click += (a, b) =>
                {
                    Raws.OldLines.OpenLine ol = raw as Raws.OldLines.OpenLine;
                    Rawser.Remad.RawConvert.ChangeNewLine(ol);
                };
            }
            //セパレータ
            cms.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem x1 = new ToolStripMenuItem("バージョンの表示");
            x1.Click += (a, b) =>
            {
                // The version shown is the file version resource of the running executable.
                string str = Application.ExecutablePath;
                System.Diagnostics.FileVersionInfo ver = System.Diagnostics.FileVersionInfo.GetVersionInfo(str);
                MessageBox.Show(ver.FileVersion);
            };
            ToolStripMenuItem d = new ToolStripMenuItem("閉じる");
            d.Click += (a, b) =>
            {
                IceForm.CurrentTabClose();
            };
            cms.Items.AddRange(new[] { x1, d });

        }

        /// <summary>
        /// The free argument is not used by this menu.
        /// </summary>
        public static void MasterMenu(ContextMenuStrip cms, Freeze.Freezer free)
        {
            //マスター種類別メニュー
            ToolStripMenuItem f6 = new ToolStripMenuItem("環境設定");
            f6.Click += (a, b) =>
            {
                var ats = new ConfSetting();
                if (ats.ShowDialog() == DialogResult.OK)
                {
                    IceForm.State.Text = "設定変更";
                    ats.SettingsOperate();
                    IceForm.ReFree();
                }
            };
            cms.Items.AddRange(new[] { f6});

            //セパレータ
            cms.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem f7 = new ToolStripMenuItem("PaletteForm");
            f7.Click += (a, b) =>
            {
                PalletViewAgent.ShowForm();
            };
            cms.Items.Add(f7);
            //セパレータ
            cms.Items.Add(new ToolStripSeparator());


            //ラインフリーで旧換算
            ToolStripMenuItem f2 = new ToolStripMenuItem("旧ライン使用");
            f2.Click += (a, b) =>
            {
                // Opens a new freezer tab on a newly built OldLine.
                IceForm.Freezer_Open(new Raws.OldLines.OldLine());
            };

            ToolStripMenuItem f10 = new ToolStripMenuItem("exeの場所を開く");
            f10.Click += (a, b) =>
            {
                string path = Files.ProjectPath.IceTopFolder;
                // Opens Explorer at IceTopFolder.
                System.Diagnostics.Process.Start("EXPLORER.EXE", path);
            };
            cms.Items.AddRange(new[] { f2 ,f10});

            //セパレータ
            cms.Items.Add(new ToolStripSeparator());

            //セパレータ
            cms.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// メニュー　テスト
        /// </summary>
        public static void TestMenu(ContextMenuStrip cms, Freeze.Freezer free)
        {
            ToolStripMenuItem f1 = new ToolStripMenuItem("ガベージコレクト");
            f1.Click += (a, b) =>
            {
                GC.Collect();
            };
            cms.Items.Add(f1);

            cms.Items.Add(new ToolStripSeparator());

            // The test items are appended after the separator, at the end of the strip.
            Test.OtherTest.Tempkaikikaki(cms);
        }
    }
}
