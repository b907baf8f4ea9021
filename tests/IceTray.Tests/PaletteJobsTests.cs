/*
 * Palette jobs driven through a real IceForm and the palette editor, as a user would perform them.
 * The constructor writes a uniquely tagged .itpd and a .itpn listing it into
 * ProjectPath.PalletFolder, the folder the program reads its palettes from, and only then creates
 * the IceForm. Dispose closes every editor form and the main form, clears the static
 * NotPallarelCompo flag, deletes the palette files (and the folder when this instance created it
 * and it is empty), and reloads PalletUsing so later tests never see the removed palette. Mouse
 * clicks, keys and file drops reach controls by invoking their protected On* methods through
 * reflection, and Drive acts inside a modal dialog from a timer tick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ColorPick.PalletDatas;
using ColorPick.ViewForm;
using ColorPick.ViewForm.Append;
using ColorPick.ViewForm.Picker;
using IceDatas;
using IceTray.Files;
using IceTray.Forms;
using IceTray.Freeze;
using IceTray.Images;
using IceTray.Raws;
using IceTray.Rawser;
using PsdConvert;
using Utility.Forms;
using Xunit;
using static IceTray.Tests.TrayUi;

namespace IceTray.Tests
{
    /// <summary>
    /// Palette jobs: the palette menus on a tray, the recoloured view, the palette editor with its
    /// picker and name table, and the small input dialogs they use.
    /// </summary>
    public class PaletteJobsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "icetray_pal_" + Guid.NewGuid().ToString("N"));
        readonly string palDir = ProjectPath.PalletFolder;
        /// <summary>
        /// True only when the constructor had to create the palette folder; Dispose removes the
        /// folder only in that case, and only when it is empty.
        /// </summary>
        readonly bool palDirMade;
        readonly List<string> palFiles = new List<string>();
        /// <summary>
        /// Editor forms opened by a test; Dispose disposes each of them before the main form.
        /// </summary>
        readonly List<Form> forms = new List<Form>();
        readonly IceForm form;

        public PaletteJobsTests()
        {
            Directory.CreateDirectory(dir);
            palDirMade = !Directory.Exists(palDir);
            Directory.CreateDirectory(palDir);
            // the palette folder beside the exe, as the program reads it at start-up
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            PalName = "chara" + tag;
            ItpdPath = Path.Combine(palDir, "base" + tag + ".itpd");
            var pd = new PalletData { LoadFile = ItpdPath };
            pd.SetColor(Color.Red, 0, 0);
            pd.SetColor(Color.Blue, 0, 1);
            pd.SetColor(Color.Lime, 1, 0);
            pd.SetColor(Color.Yellow, 1, 1);
            PalletData.LineSave(pd);
            ItpnPath = Path.Combine(palDir, PalName + ".itpn");
            // The name file lists the base file's name without its extension, the form
            // PalletCreate resolves.
            File.WriteAllText(ItpnPath, "base" + tag + "\n");
            palFiles.AddRange(new[] { ItpdPath, ItpnPath });
            form = new IceForm();
        }

        /// <summary>
        /// Declared after the constructor but still readonly, so they can only be assigned there.
        /// </summary>
        readonly string PalName, ItpdPath, ItpnPath;

        public void Dispose()
        {
            foreach (var f in forms) f.Dispose();
            form.Dispose();
            IceParam.NotPallarelCompo = false;
            foreach (var f in palFiles) File.Delete(f);
            if (palDirMade && !Directory.EnumerateFileSystemEntries(palDir).Any()) Directory.Delete(palDir);
            // The palette list is reloaded from disk after the files are gone, then the tray
            // palettes are reset.
            PalletUsing.Load();
            PalletUsing.TrayReset();
            try { Directory.Delete(dir, true); } catch { }
        }

        static RawBar Tray { get { return IceForm.Free.Raw; } }

        static ToolStripMenuItem Item(MapPoint mp, params string[] path)
        {
            return TrayUi.Item(RightClick(mp), path);
        }

        /// <summary>Raises a control's protected On* event method, as a mouse or drop would.</summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            // The lookup matches the exact runtime type of e, so DragEventArgs finds OnDragDrop,
            // MouseEventArgs finds OnMouseDown, and EventArgs.Empty finds OnClick or
            // OnDoubleClick.
            typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(c, new object[] { e });
        }

        static void Drop(Control c, string path)
        {
            // A FileDrop holding a string array of paths, the shape a drop from a file manager
            // carries.
            var data = new DataObject(DataFormats.FileDrop, new[] { path });
            Raise(c, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        /// <summary>Shows a dialog modally and acts in it once it is up.</summary>
        static DialogResult Drive(Form dialog, Action act)
        {
            // A WinForms timer ticks on the UI thread inside the loop that ShowDialog runs, so act
            // runs once the dialog is up; stopping first makes it run only once.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) => { t.Stop(); act(); };
            t.Start();
            // This blocks until act closes the dialog, so act must end with a button or key that
            // closes it.
            return dialog.ShowDialog();
        }

        PalletViewForm Editor(string path = null)
        {
            var pf = (PalletViewForm)PalletViewAgent.GetForm(path);
            forms.Add(pf);
            // Show creates the form's controls, so the tests can find the views and buttons inside
            // it.
            pf.Show();
            return pf;
        }

        static Button ButtonOf(Control c, string text)
        {
            // First throws when no button carries that text, which fails the test at once.
            return AllControls(c).OfType<Button>().First(b => b.Text == text);
        }

        // ---- job 31: palette and filter menus of a line ----

        [Fact]
        public void PaletteMenu_ChoosingAPaletteThenAFilter_SetsTheLinesPalletInfo()
        {
            var line = Tray.GetRaws(RawsMode.Joint)[0];

            // Head (0, 0) is the first line's head; its menu offers the palettes loaded from the
            // palette folder, including this test's own.
            Item(At(MapName.Head, 0, 0), "パレット選択", PalName).PerformClick();
            Assert.Equal(PalName, line.ThisPalletInfo.PalletName);
            // The menu is rebuilt on every right click, so Checked reflects the info the click
            // just stored.
            Assert.True(Item(At(MapName.Head, 0, 0), "パレット選択", PalName).Checked);

            // A filter chosen from the same submenu clears the palette name and sets AddCode
            // instead.
            Item(At(MapName.Head, 0, 0), "パレット選択", "BlackOnly").PerformClick();
            Assert.Null(line.ThisPalletInfo.PalletName);
            Assert.Equal("BlackOnly", line.ThisPalletInfo.AddCode);
            Assert.False(Item(At(MapName.Head, 0, 0), "パレット選択", PalName).Checked);
        }

        [Fact]
        public void PaletteSettingDialog_OK_SetsTheLinesPalletInfo_AnUntouchedPaletteStays()
        {
            var line = Tray.GetRaws(RawsMode.Joint)[0];
            Item(At(MapName.Head, 0, 0), "パレット選択", PalName).PerformClick();

            // Registers an answer for the next PalletSettingForm: it fills the fields, then the
            // dialog closes with OK.
            Dialog.Answer<ColorPick.PalletSettingForm>(f =>
            {
                // The lowest ComboBox on the form is the one holding the filter codes.
                var add = f.Controls.OfType<ComboBox>().OrderBy(c => c.Top).Last();
                add.SelectedItem = "BlackOnly";
                f.Controls.OfType<TextBox>().Single().Text = "ab+";
            }, DialogResult.OK);
            Item(At(MapName.Head, 0, 0), "パレット設定画面").PerformClick();

            // The palette combo is left alone, so the palette chosen from the menu stays beside
            // the new filter and pattern.
            Assert.Equal(new[] { PalName, "BlackOnly", "ab+" },
                new[] { line.ThisPalletInfo.PalletName, line.ThisPalletInfo.AddCode, line.ThisPalletInfo.Pattern });
        }

        // ---- job 32: the tray's palette recolours the line's frame in the main view ----

        [Fact]
        public void TrayPalette_RecoloursTheFrameInTheView_ALineFilterOverridesIt()
        {
            // a PSD with one group per cube: a base layer (red left, lime right) and a line layer
            var baseBm = new Bitmap(4, 4);
            // Red everywhere, then lime over columns 2 and 3.
            using (var g = Graphics.FromImage(baseBm)) { g.Clear(Color.Red); g.FillRectangle(Brushes.Lime, 2, 0, 2, 4); }
            var lineBm = new Bitmap(4, 4);
            lineBm.SetPixel(0, 0, Color.Black);
            var bank = new IceBank();
            // Three groups, one for each cube of the first line.
            for (int i = 0; i < 3; i++)
            {
                var grp = new IceBank { Name = "c" + i };
                grp.Datas.Add(new IceByte(baseBm, new Point(0, 0)) { Name = "base" });
                grp.Datas.Add(new IceByte(lineBm, new Point(0, 0)) { Name = "line" });
                bank.Datas.Add(grp);
            }
            string psd = Path.Combine(dir, "chara.psd");
            FileCreate.FileWrite(bank, new PsdHeader(new Size(4, 4)), psd);
            var line = Tray.GetRaws(RawsMode.Joint)[0];
            line.SourcePath = psd;
            Item(At(MapName.Head, 0, 0), "ソースメニュー", "読み込み").PerformClick();
            // Static flag that makes composition run without parallelism; Dispose sets it back to
            // false.
            IceParam.NotPallarelCompo = true;
            Fr.ViewPoint = At(MapName.Content, 0, 0);
            // Each call gathers the data at ViewPoint and renders it again at 4x4.
            Func<Bitmap> view = () => Fr.DataCollect().OutPutImage(new Size(4, 4));

            Assert.Equal(Color.Red.ToArgb(), view().GetPixel(1, 1).ToArgb());

            // The palette is chosen on the tray's Top menu, so it applies to every line without a
            // palette of its own.
            Item(At(MapName.Top), "パレット選択", PalName).PerformClick();
            var pal = view();
            // The black line pixel stays on top, red becomes blue and lime becomes yellow,
            // following this test's palette file.
            Assert.Equal(Color.Black.ToArgb(), pal.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), pal.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), pal.GetPixel(3, 3).ToArgb());

            // A filter on the line wins over the tray's palette: only black is left and the
            // recoloured pixels turn transparent.
            Item(At(MapName.Head, 0, 0), "パレット選択", "BlackOnly").PerformClick();
            var black = view();
            Assert.Equal(Color.Black.ToArgb(), black.GetPixel(0, 0).ToArgb());
            Assert.Equal(0, black.GetPixel(1, 1).A);
        }

        [Fact]
        public void Recipe_AfterABuildThatThrows_BuildsTheNextImage()
        {
            var recipe = new Recipe();
            // an unread slot, as BankLoader leaves one, makes the composite throw
            var unread = new IceBank();
            // A null entry in the bank makes DataThrough throw.
            unread.Datas.Add(null);
            Assert.ThrowsAny<Exception>(() => recipe.DataThrough(unread, new ImageConvert.PalletRuns.PalletInfo(), true));

            var image = new IceByte(new Bitmap(2, 2), Point.Empty);
            // The same Recipe instance must still build an image after the failed build.
            Assert.NotNull(recipe.DataThrough(image, new ImageConvert.PalletRuns.PalletInfo(), true));
        }

        // ---- job 33: palette editor: open a file, edit, 保存, トレイ更新 ----

        [Fact]
        public void PaletteEditor_SavedEdit_ReachesTheTrayAfterTrayUpdate()
        {
            // PalletCreate caches its result, and this instance is the one cached before the edit.
            var cached = (PalletName)PalletUsing.PalletCreate(PalName);
            var pf = Editor(ItpdPath);
            var view = AllControls(pf).OfType<OnePalletView>().Single();

            view.acColorSet_Prepare(0, 1, Color.Orange);
            view.BtSave.PerformClick();
            Assert.Equal(Color.Orange.ToArgb(), PalletData.LineLoad(ItpdPath).GetColor(0, 1).ToArgb());
            // Saving writes the file but leaves the cache alone, so the tray keeps using the old
            // palette.
            Assert.Same(cached, PalletUsing.PalletCreate(PalName));

            // The tray update button drops the cache, so the next PalletCreate reads the saved
            // file again.
            pf.MyCtrl.BtForTray.PerformClick();
            var fresh = (PalletName)PalletUsing.PalletCreate(PalName);
            Assert.NotSame(cached, fresh);
            Assert.Equal(Color.Orange.ToArgb(), fresh.ColorLines[0].GetColor(1).ToArgb());

            // 新規作成 adds a second palette view beside the loaded one.
            ButtonOf(pf, "新規作成").PerformClick();
            Assert.Equal(2, AllControls(pf).OfType<OnePalletView>().Count());
        }

        [Fact]
        public void PaletteEditor_OpenFolderWithoutAnOpener_KeepsTheProgramRunning()
        {
            var pf = Editor();
            // Process.Start of a folder finds no opener under Mono; the click must not throw
            ButtonOf(pf, "フォルダを開く").PerformClick();
            // The folder button must leave the editor open even when no program can open the
            // folder.
            Assert.False(pf.IsDisposed);
        }

        // ---- job 34: colour picker: drop an image, pick from it, 適用 to the selected cell ----

        [Fact]
        public void Picker_DroppedIndexedImage_PickedColourIsAppliedToTheSelectedCell()
        {
            string png = Path.Combine(dir, "ink.png");
            using (var bm = new Bitmap(10, 10, PixelFormat.Format8bppIndexed))
            {
                // Image.Palette returns a copy, so it is edited and then assigned back.
                var pal = bm.Palette;
                pal.Entries[0] = Color.Orange;
                pal.Entries[1] = Color.Blue;
                bm.Palette = pal;
                // orange top-left quarter, blue elsewhere
                var bits = bm.LockBits(new Rectangle(0, 0, 10, 10), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                for (int y = 0; y < 10; y++)
                    for (int x = 0; x < 10; x++)
                        System.Runtime.InteropServices.Marshal.WriteByte(bits.Scan0, y * bits.Stride + x, (byte)(x < 5 && y < 5 ? 0 : 1));
                bm.UnlockBits(bits);
                bm.Save(png, ImageFormat.Png);
            }
            var pf = Editor(ItpdPath);
            var view = AllControls(pf).OfType<OnePalletView>().Single();

            // double-click on the Normal cell of column 0 opens the picker on it
            Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 65, 57, 0));
            Raise(view, "OnDoubleClick", EventArgs.Empty);
            var cpc = AllControls(pf).OfType<ColorPickControl>().Single();
            // The picker's apply button must fit within the editor's client width.
            Assert.True(cpc.Left + ButtonOf(cpc, "適用").Right <= pf.ClientSize.Width);
            Drop(cpc, png);
            // The dropped image shows up as an ImagePanel named after the file without its
            // extension.
            var panel = AllControls(cpc).OfType<ImagePanel>().Single(p => p.Name == "ink");
            Raise(panel, "OnClick", EventArgs.Empty);
            // The widest PictureBox is the main image view that picks are made from.
            var main = AllControls(cpc).OfType<PictureBox>().OrderByDescending(p => p.Width).First();
            // one screen pixel left of and above the centre lies in the top-left quarter
            Raise(main, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, (main.Width + 1) / 2 - 1, (main.Height + 1) / 2 - 1, 0));
            ButtonOf(cpc, "適用").PerformClick();

            Assert.Equal(Color.Orange.ToArgb(), view.MyData.GetColor(0, 1).ToArgb());
            // Only the selected cell changes; cell (0, 0) keeps its red.
            Assert.Equal(Color.Red.ToArgb(), view.MyData.GetColor(0, 0).ToArgb());
        }

        // ---- job 35: palette name table: drop a .itpn, 保存 writes the list back ----

        [Fact]
        public void NameTable_DroppedItpnIsListed_SaveWritesTheListBack()
        {
            string itpn = Path.Combine(dir, "names.itpn");
            File.WriteAllLines(itpn, new[] { "skin", "hair.itpd" });
            var pf = Editor();
            // Name編集 opens the name table control inside the editor.
            ButtonOf(pf, "Name編集").PerformClick();
            var names = AllControls(pf).OfType<PalletNameControl>().Single();

            Drop(names, itpn);
            // The list shows the file's lines in their order, extensions kept as written.
            Assert.Equal(new[] { "skin", "hair.itpd" }, AllControls(names).OfType<ListBox>().Single().Items.Cast<string>());

            // The file is overwritten first, so the last assert can only pass if 保存 rewrote it.
            File.WriteAllText(itpn, "other");
            ButtonOf(names, "保存").PerformClick();
            Assert.Equal(new[] { "skin", "hair.itpd" }, File.ReadAllLines(itpn));
        }

        // ---- job 36: the input dialogs as the palette editor uses them ----

        [Fact]
        public void InputDialogs_NumberIsClampedOnOK_TextIsTakenOnEnter()
        {
            using (var nf = new NumForm("数値入力"))
            {
                nf.SetMinMax(0, 255);
                Assert.Equal(DialogResult.OK, Drive(nf, () =>
                {
                    AllControls(nf).OfType<TextBox>().Single().Text = "300";
                    ButtonOf(nf, "OK").PerformClick();
                }));
                int v;
                Assert.True(nf.TryGet_Num(out v));
                // 300 is above the 0 to 255 range, so OK stores 255.
                Assert.Equal(255, v);
                AllControls(nf).OfType<TextBox>().Single().Text = "x";
                // Text that is not a number makes TryGet_Num return false, even after an earlier
                // successful OK.
                Assert.False(nf.TryGet_Num(out v));
            }
            using (var ptf = new PaletteTextForm("old"))
            {
                Assert.Equal(DialogResult.OK, Drive(ptf, () =>
                {
                    ptf.tb.Text = "skin";
                    // Enter in the form closes it with OK, as the OK button would.
                    Raise(ptf, "OnKeyDown", new KeyEventArgs(Keys.Return));
                }));
                Assert.Equal("skin", ptf.GetText());
                ptf.tb.Text = "";
                // Empty text gives null instead of an empty string.
                Assert.Null(ptf.GetText());
            }
        }
    }
}
