/*
 * Drives a shown IceForm as a user would and checks the results in three places: the tray model,
 * pixels read back from the main view, and files written to a temporary folder made for each test.
 * Each test gets a fresh form and folder from the constructor. Dispose puts back the static view,
 * quality, frame-skip and default-project state, because that state outlives the instance and
 * would otherwise leak into later tests. Menus are rebuilt the same way the buttons build them, on
 * the shared cleared menu, and then clicked by item text. Dialog answers are registered before the
 * click that opens the dialog. Private handlers and fields are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ColorPick.PalletDatas;
using ColorPick.ViewForm;
using GeneralO;
using IceDatas;
using IceTray.Datas;
using IceTray.Files;
using IceTray.Forms;
using IceTray.Freeze;
using IceTray.OnView;
using IceTray.Parts;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using PsdConvert;
using Xunit;
using static IceTray.Tests.TrayUi;

namespace IceTray.Tests
{
    /// <summary>
    /// Main view, tray tabs, the List tab and the files written from the menus, on a shown IceForm.
    /// </summary>
    public class ViewAndProjectTests : IDisposable
    {
        readonly IceForm form;
        readonly string dir;
        /// <summary>
        /// Field initializers run before the constructor body, so this copy of the default view
        /// file is taken before the form exists. A null copy means the file was absent, and Dispose
        /// then deletes it instead of rewriting it.
        /// </summary>
        readonly string keptDefault = File.Exists(ProjectPath.DefaultViewPath) ? File.ReadAllText(ProjectPath.DefaultViewPath) : null;
        /// <summary>
        /// Reflection on the private static _project of ViewParams, so the default project can be
        /// put back after a test such as the size/fps one changes it.
        /// </summary>
        static readonly FieldInfo DefaultField = typeof(ViewParams).GetField("_project", BindingFlags.NonPublic | BindingFlags.Static);
        readonly object keptProject = DefaultField.GetValue(null);

        public ViewAndProjectTests()
        {
            // A GUID in "N" form gives each test its own folder name, so tests never share image
            // sequences or saved files.
            dir = Path.Combine(Path.GetTempPath(), "icetray_view_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            form = new IceForm();
            // Shown rather than only created: the view, tabs and List tab are read or drawn here,
            // and DoEvents pumps the messages Show queued so the form's shown-time work finishes
            // before the test body runs.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Every line below resets a static that some test changes: filter, view position and
            // alpha, view mode, kept quality, frame skip, the default view file and the default
            // project.
            ViewState.VFilter = ImageConvert.ViewFilter.None;
            ViewState.ViewPos = Pos.Default;
            ViewState.ViewPos.Alpha = ViewState.DefaultBlankAlpha;
            ViewState.ViewModeChange(null);
            IceKeeping.ReadDefault = 1f;
            IceParam.FrameSkip = false;
            if (keptDefault == null) File.Delete(ProjectPath.DefaultViewPath);
            else File.WriteAllText(ProjectPath.DefaultViewPath, keptDefault);
            // keptProject may be null if no default was loaded yet; writing it back as it was
            // keeps the next test's first read of ViewParams.Default the same as this one's.
            DefaultField.SetValue(null, keptProject);
            form.Dispose();
            // Deletion is best effort; a file still held open must not turn a passing test into a
            // failure at teardown.
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>The tray's menu button, left click (MenuF.Freeze1 + Freeze2).</summary>
        static ToolStripItemCollection MenuButton()
        {
            // ClearMenu hands back the shared menu emptied, so the items come only from the two
            // Freeze builders, in the same order the button adds them.
            var cms = IceForm.ClearMenu;
            MenuF.Freeze1(cms, Fr);
            MenuF.Freeze2(cms, Fr);
            return cms.Items;
        }

        /// <summary>The View button's right-click menu, as tcViewPos_MouseDown builds it.</summary>
        static ToolStripItemCollection ViewMenu()
        {
            // The three ViewPos builders run in this order because item lookup goes by text in the
            // order the items were added.
            var cms = IceForm.ClearMenu;
            MenusC.ViewPos1(cms);
            MenusC.ViewPos2(cms);
            MenusC.ViewPos3(cms);
            return cms.Items;
        }

        void Handler(string name, MouseButtons button, int x = 0, int y = 0)
        {
            // The handler gets a null sender and a single click at (x, y); the handlers called
            // this way read only the event arguments.
            typeof(IceForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Answers the next file dialog (Mono's own dialog form) with <paramref name="path"/>; the name
        /// it proposed goes to <paramref name="proposed"/>.
        /// </summary>
        static void AnswerFile(string path, Action<string> proposed = null)
        {
            // Registers the answer before the dialog exists, so the caller must call this before
            // the click that opens the dialog. The match is on the type name, because the dialog
            // type is not reachable by name from here.
            Dialog.Answer(o => o.GetType().Name == "DialogForm", f =>
            {
                var label = f.Controls.OfType<Label>().First(l => l.Text == "File name:");
                // The file-name box is the combo whose top is nearest the label's, that is, the
                // one on the same row. Its old text is handed to proposed before being replaced.
                var name = f.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First();
                if (proposed != null) proposed(name.Text);
                name.Text = path;
                // Whichever of Save and Open the dialog shows is pressed, so one helper serves
                // both save and open dialogs.
                f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        static Bitmap Square(int size, Color c)
        {
            var b = new Bitmap(size, size);
            using (var g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        /// <summary>A PNG sequence of <paramref name="count"/> squares, read into the line.</summary>
        void PngSource(RawBar line, string head, int size, Color c, int count = 3)
        {
            // Names are head plus "0" plus the index, so count 3 with head "up" gives up00.png,
            // up01.png and up02.png. Above 10 the names would gain a third digit.
            for (int i = 0; i < count; i++)
                using (var b = Square(size, c)) b.Save(Path.Combine(dir, head + "0" + i + ".png"));
            line.SourcePath = Path.Combine(dir, head + "00.png");
            // SourcePath alone only records the path; this call with the same path is what makes
            // the line read the sequence.
            Fr.Raw.MainWatchChange(line.SourcePath, true);
        }

        // ---- job 2: files given on the command line ----

        [Fact]
        public void CommandLine_LnOpensATab_PaletteFileOpensTheEditor_OthersAreSkipped()
        {
            // A default MainTray saved as a .ln gives the command line a real tray file to open;
            // the palette file holds one red cell to check afterwards.
            string ln = Path.Combine(dir, "cmd.ln");
            var tray = new MainTray();
            tray.LoadFile = ln;
            SaveLoad.Raw_Save(tray, true);
            string itpd = Path.Combine(dir, "pal.itpd");
            var pd = new PalletData { LoadFile = itpd };
            pd.SetColor(Color.Red, 0, 0);
            PalletData.LineSave(pd);
            try
            {
                // what IceForm_Shown does with Environment.GetCommandLineArgs()
                DropStarter.SetFromCommandLine(new[] { "IceTray.exe", Path.Combine(dir, "note.txt"), ln, itpd });
                DropStarter.StartOperate();
                Application.DoEvents();

                // Two tabs: the one the form opened with, plus cmd.ln, which is selected and named
                // after the file.
                Assert.Equal(2, IceForm.TrTab.TabCount);
                Assert.Equal("cmd", IceForm.TrTab.SelectedTab.Text);
                Assert.Equal(ln, Fr.Raw.LoadFile);
                var editor = Assert.Single(Application.OpenForms.OfType<PalletViewForm>(), f => f.Visible);
                // The editor's palette view is found by walking the whole control tree, because it
                // sits nested inside other controls.
                var pal = AllControls(editor).OfType<OnePalletView>().Single();
                Assert.Equal(Color.Red.ToArgb(), pal.MyData.GetColor(0, 0).ToArgb());
            }
            finally { CommandLineDone(); }
        }

        [Fact]
        public void CommandLine_NameTableWithNoPaletteFolder_SaysWhatWasNotRead_AMissingPaletteIsSkipped()
        {
            // A name table whose one entry cannot be found, because PalletTop points at a palette
            // folder that was never created.
            string itpn = Path.Combine(dir, "names.itpn");
            File.WriteAllText(itpn, "skin\n");
            string top = IceConnect.PalletTop;
            IceConnect.PalletTop = Path.Combine(dir, "palette");
            string said = null;
            // the table's 「n個のファイルが読み込まれませんでした」 box, captioned with its name
            Dialog.Answer(f => f.Text == "names.itpn", box => { said = box.Text; box.Close(); });
            try
            {
                // gone.itpd is never written, so the missing-file path is exercised on the same
                // command line.
                DropStarter.SetFromCommandLine(new[] { "IceTray.exe", itpn, Path.Combine(dir, "gone.itpd") });
                DropStarter.StartOperate();
                Application.DoEvents();

                Assert.Equal("names.itpn", said);
                // Exactly one visible editor must come from this command line, even though one of
                // the two files is missing.
                Assert.Single(Application.OpenForms.OfType<PalletViewForm>(), f => f.Visible);
            }
            finally { IceConnect.PalletTop = top; CommandLineDone(); }
        }

        static void CommandLineDone()
        {
            // Clears the starter's private static queue so files from this test cannot be started
            // again by a later one. ToList copies the open editors first, because disposing a form
            // changes OpenForms while it is enumerated.
            typeof(DropStarter).GetField("tank", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (var f in Application.OpenForms.OfType<PalletViewForm>().ToList()) f.Dispose();
        }

        // ---- job 3: the main view composites the frame under the view marker ----

        [Fact]
        public void MainView_CompositesTheUpperLineOverTheLowerOne_AtTheViewMarker()
        {
            // Adds a second line; the new tray's default line stays first, so index 0 is the upper
            // line and index 1 the lower one.
            Item(RightClick(At(MapName.Top)), "アイテム追加", "ライン").PerformClick();
            // A 20-pixel red square over a 60-pixel blue one, so inside the first 20 pixels only
            // red shows and beyond them only blue.
            PngSource(Kids(Fr.Raw)[0], "up", 20, Color.Red);
            PngSource(Kids(Fr.Raw)[1], "low", 60, Color.Blue);
            // a click on the compo strip puts the view marker there
            FrClicker.MarkersSetUp(Fr, At(MapName.Compo, 2));

            var view = IceForm.MyView;
            int vw, vh; float cw, ch, zm;
            // cw and ch are where the frame's origin lands in the view, and zm is its scale. The
            // probes at 4 and 20 image pixels are offsets from that origin.
            ViewState.GetViewsParams(out vw, out vh, out cw, out ch, out zm);
            using (var bmp = new Bitmap(view.Width, view.Height))
            {
                view.DrawToBitmap(bmp, new Rectangle(0, 0, view.Width, view.Height));
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel((int)(cw + 4 * zm), (int)(ch + 4 * zm)).ToArgb());
                // At 20 image pixels the probe is just past the red square's last column (19), so
                // the lower line's blue must show through there.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel((int)(cw + 20 * zm), (int)(ch + 20 * zm)).ToArgb());
            }
        }

        [Fact]
        public void PsdSource_WithTheLayerCountStoredNegative_ReadsEveryLayer()
        {
            var bank = new IceBank();
            // Three layers whose widths are 4, 5 and 6, so the read-back below proves that every
            // layer was read, in order.
            for (int i = 0; i < 3; i++) bank.Datas.Add(new IceByte(Square(4 + i, Color.Red), Point.Empty));
            string psd = Path.Combine(dir, "neg.psd");
            // Written with a 20 by 20 document size and larger than all three layers.
            FileCreate.FileWrite(bank, new PsdHeader(new Size(20, 20)), psd);
            // Photoshop stores the count negated when the merged image has transparency
            var bytes = File.ReadAllBytes(psd);
            // PSD fields are big-endian, so four bytes build one 32-bit length.
            Func<int, int> length = at => (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
            // The PSD file header is 26 bytes. It is followed by two sections that each start with
            // a 4-byte length: the color mode data, then the image resources. Each step skips one
            // of them.
            int count = 26;
            count += 4 + length(count);
            count += 4 + length(count);
            // Skips the 4-byte layer and mask info length and the 4-byte layer info length,
            // landing on the 2-byte layer count, which must read 3.
            count += 8;
            Assert.Equal(3, (bytes[count] << 8) | bytes[count + 1]);
            bytes[count] = 0xFF;
            // 0xFFFD is -3 as a signed 16-bit value, so the reader must take the absolute value to
            // find all three layers.
            bytes[count + 1] = 0xFD;
            File.WriteAllBytes(psd, bytes);

            var line = Kids(Fr.Raw)[0];
            line.SourcePath = psd;
            Item(RightClick(At(MapName.Head, 0, 0)), "ソースメニュー", "読み込み").PerformClick();
            Assert.Equal(new[] { 4, 5, 6 }, Kids(line).Select(c => ((IceImage)c.GetParentData(RawsData.Bank)).Size.Width));
        }

        // ---- jobs 17 and 18: 読み込み and a source dropped on a Head redraw the main view; ファイル名変更 ----

        [Fact]
        public void SourceReadAndSourceDropOnAHead_RedrawTheMainView()
        {
            // Three red 10-pixel squares: src00, src01 and src02.
            for (int i = 0; i < 3; i++)
                using (var b = Square(10, Color.Red)) b.Save(Path.Combine(dir, "src0" + i + ".png"));
            var line = Kids(Fr.Raw)[0];
            line.SourcePath = Path.Combine(dir, "src00.png");
            int redrawn = 0;
            // Any invalidation of the main view counts as a redraw; the counter is reset before
            // the second step so each step is checked on its own.
            IceForm.MyView.Invalidated += (s, e) => redrawn++;
            Item(RightClick(At(MapName.Head, 0, 0)), "ソースメニュー", "読み込み").PerformClick();
            Assert.NotEqual(0, redrawn);

            redrawn = 0;
            // SetRects lays out the head rectangles, which would otherwise not yet hold the
            // positions of this line.
            Fr.SetRects();
            // DragEventArgs carries screen coordinates, so a point five pixels into the head, at
            // half its height, is converted from the tray's client space.
            var at = Fr.PointToScreen(new Point(line.HeadRect.X + 5, line.HeadRect.Y + line.HeadRect.Height / 2));
            var drag = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { Path.Combine(dir, "src01.png") }),
                0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy);
            // Enter must come before Drop, as in a real drag; the drop is only checked after both.
            foreach (var on in new[] { "OnDragEnter", "OnDragDrop" })
                typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Fr, new object[] { drag });
            Assert.Equal(Path.Combine(dir, "src01.png"), line.SourcePath);
            Assert.NotEqual(0, redrawn);

            // ファイル名変更 onto a file that exists replaces it once the dialog's overwrite prompt says OK
            // (in a folder without images: Mono's dialog can hang closing while it makes thumbnails)
            string ren = Directory.CreateDirectory(Path.Combine(dir, "ren")).FullName;
            // Each file holds its own letter, so after the rename the content of b.psd shows which
            // file survived.
            File.WriteAllText(Path.Combine(ren, "a.psd"), "a");
            File.WriteAllText(Path.Combine(ren, "b.psd"), "b");
            line.SourcePath = Path.Combine(ren, "a.psd");
            AnswerFile(Path.Combine(ren, "b.psd"));
            // The overwrite prompt is answered OK; without this answer the rename onto an existing
            // name would wait on the box.
            Dialog.Answer(o => o.GetType().Name == "MessageBoxForm", box => box.DialogResult = DialogResult.OK);
            Item(RightClick(At(MapName.Head, 0, 0)), "ソースメニュー", "ファイル名変更").PerformClick();
            Assert.Equal(Path.Combine(ren, "b.psd"), line.SourcePath);
            // b.psd now holds "a", so the renamed file replaced the target rather than the other
            // way round.
            Assert.Equal(new[] { "a" }, File.ReadAllLines(Path.Combine(ren, "b.psd")));
            Assert.False(File.Exists(Path.Combine(ren, "a.psd")));
        }

        // ---- job 5: tray tabs ----

        [Fact]
        public void TrayTabs_SwitchAndClose_TheFirstRemainingTabBecomesTheTray_TheLastStays()
        {
            var first = Fr;
            // A second tray opened in code becomes the selected tab and the current freezer once
            // its messages are pumped.
            var second = IceForm.Freezer_Open(new MainTray());
            Application.DoEvents();
            Assert.Same(second, Fr);
            // Selecting the tab index is enough to switch the current freezer back, with no extra
            // call.
            IceForm.TrTab.SelectedIndex = 0;
            Assert.Same(first, Fr);

            // Closing the first tab leaves the second one current, and visible because it is the
            // one now shown.
            Item(MenuButton(), "閉じる").PerformClick();
            Application.DoEvents();
            Assert.Equal(1, IceForm.TrTab.TabCount);
            Assert.Same(second, Fr);
            Assert.True(second.Visible);

            // A second close on the only tab is refused: the count stays at 1 and the freezer is
            // unchanged.
            Item(MenuButton(), "閉じる").PerformClick();
            Assert.Equal(1, IceForm.TrTab.TabCount);
            Assert.Same(second, Fr);
        }

        // ---- job 6: lock slide and トレイ倍率変更 ----

        static void Mouse(string name, MouseButtons button, Point p)
        {
            // Calls the freezer's own private handler with the freezer as sender, bypassing the
            // mouse throttling that the public OnMouse calls go through.
            typeof(Freezer).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Fr, new object[] { Fr, new MouseEventArgs(button, 1, p.X, p.Y, 0) });
        }

        [Fact]
        public void Lock_ADragInTheTraySlidesOnlyTheViewMarker()
        {
            Fr.SetRects();
            var cubes = Kids(Kids(Fr.Raw)[0]);
            // With the lock button on, a drag in the tray is expected to move only the view
            // marker.
            Field<Tatch>(form, "tcLock").On = true;
            Point from = new Point(cubes[0].ContRect.Left + 2, cubes[0].ContRect.Top + 2);
            // The drag ends over the third cube's left edge; the asserted frame 4 is the frame
            // under that edge.
            Point to = new Point(cubes[2].ContRect.Left + 2, cubes[0].ContRect.Top + 2);
            Mouse("Freezer_MouseDown", MouseButtons.Left, from);
            Mouse("Freezer_MouseMove", MouseButtons.Left, to);
            Mouse("Freezer_MouseUp", MouseButtons.Left, to);

            Assert.Equal(4, Fr.ViewPoint.Frame);
            // The operate marker stays at frame 0 and no cube gets selected, so the drag neither
            // operated nor rubber-banded.
            Assert.Equal(0, Fr.OperatePoint.Frame);
            Assert.DoesNotContain(cubes, c => c.Selected);
        }

        [Fact]
        public void TrayZoom_ScalesTheProjectAndTheTraysZoom_ClampedTo500()
        {
            var vp = Fr.Raw.ViewSet;
            var size = new Size(vp.W, vp.H);
            int blank = vp.BlankW;
            // 900 typed into the number form is held to the 500 limit, so every size scales by
            // 500% and becomes five times larger.
            Dialog.Answer<Utility.Forms.NumForm>(f => f.Controls.OfType<TextBox>().First().Text = "900", DialogResult.OK);
            Item(MenuButton(), "トレイ倍率変更").PerformClick();

            Assert.Equal(new Size(size.Width * 5, size.Height * 5), new Size(vp.W, vp.H));
            // The blank width is scaled by the same factor as the size, for example a blank of 20
            // becoming 100.
            Assert.Equal(blank * 5, vp.BlankW);
            Assert.Equal(5f, Fr.Raw.Pos.PrimeZoom);
        }

        // ---- job 15: the View button's menu and the blank alpha selector ----

        [Fact]
        public void ViewMenu_QualityFrameSkipPaleFilterAndReset_AlphaSelectorSetsTheBlank()
        {
            Item(ViewMenu(), "保持する画質", "50%").PerformClick();
            Assert.Equal(0.5f, IceKeeping.ReadDefault);
            // The menu is rebuilt to read the check mark, because the one that was clicked belongs
            // to a menu already cleared.
            Assert.True(Item(ViewMenu(), "保持する画質", "50%").Checked);
            Item(ViewMenu(), "フレームスキップ", "ＯＮ").PerformClick();
            Assert.True(IceParam.FrameSkip);

            PngSource(Kids(Fr.Raw)[0], "sq", 40, Color.FromArgb(200, 0, 0));
            // The view marker is put on the first cube so that the view shows the 200-red square
            // being filtered.
            FrClicker.MarkersSetUp(Fr, At(MapName.Content, 0, 0));
            Item(ViewMenu(), "Viewフィルター", "Pale").PerformClick();
            Assert.Equal(ImageConvert.ViewFilter.Pale, ViewState.VFilter);
            // The filter's parent item carries the check mark once any filter other than None is
            // set.
            Assert.True(Item(ViewMenu(), "Viewフィルター").Checked);
            var view = IceForm.MyView;
            int vw, vh; float cw, ch, zm;
            ViewState.GetViewsParams(out vw, out vh, out cw, out ch, out zm);
            using (var bmp = new Bitmap(view.Width, view.Height))
            {
                view.DrawToBitmap(bmp, new Rectangle(0, 0, view.Width, view.Height));
                // half of each other channel is mixed in: (200, 100, 100)
                Assert.Equal(Color.FromArgb(200, 100, 100).ToArgb(), bmp.GetPixel((int)(cw + 8 * zm), (int)(ch + 8 * zm)).ToArgb());
            }

            var selector = Field<ViewAlphaSelector>(form, "viewAlphaSelector1");
            // The rightmost of the selector's controls is clicked; the assertion ties it to an
            // alpha of 100.
            var black = selector.Controls.Cast<Control>().OrderBy(c => c.Left).Last();
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(black, new object[] { EventArgs.Empty });
            Assert.Equal(100f, ViewState.ViewPos.Alpha);

            // A moved view point and an alpha of 100 are both undone by 初期化, which restores the
            // empty point and the default blank alpha.
            ViewState.ViewPos.Point = new Point(30, -20);
            Item(ViewMenu(), "初期化").PerformClick();
            Assert.Equal(Point.Empty, ViewState.ViewPos.Point);
            Assert.Equal((float)ViewState.DefaultBlankAlpha, ViewState.ViewPos.Alpha);
        }

        // ---- job 16: zoom centre ----

        [Fact]
        public void CenterButton_AClickInTheViewSetsTheCentre_ResetClearsItAndRedrawsTheView()
        {
            var center = Field<Tatch>(form, "tcCenter");
            center.On = true;
            // A left press on the centre button after switching it on puts the view into
            // centre-setting mode for the next click.
            Handler("tcCenter_MouseDown", MouseButtons.Left);
            int vw, vh; float cw, ch, zm;
            ViewState.GetViewsParams(out vw, out vh, out cw, out ch, out zm);
            // A click 50 image pixels right of and 30 above the frame origin. The ranges below
            // allow up to two pixels of loss from casting to int and converting back.
            Handler("View_MouseDown", MouseButtons.Left, (int)(cw + 50 * zm), (int)(ch - 30 * zm));
            var p = (Point)Fr.GetOperateData(RawsData.ViewCenter);
            Assert.InRange(p.X, 48, 50);
            Assert.InRange(p.Y, -30, -28);

            bool redrawn = false;
            IceForm.MyView.Invalidated += (s, e) => redrawn = true;
            // A right press builds the button's menu into the shared CMS, which is read directly
            // because ClearMenu would empty it.
            Handler("tcCenter_MouseDown", MouseButtons.Right);
            var cms = (ContextMenuStrip)typeof(IceForm).GetField("CMS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Item(cms.Items, "初期化").PerformClick();
            // The menu is closed by hand, because only PerformClick was called on it.
            cms.Close();
            Assert.Null(Fr.GetOperateData(RawsData.ViewCenter));
            Assert.False(Fr.Raw.ViewSet.UseCenter);
            Assert.True(redrawn);
            // The status bar text shows that the centre is unset after reset.
            Assert.Equal("Center 未設定", IceForm.State.Text);
        }

        // ---- job 21: proxy PSD ----

        [Fact]
        public void ProxyCreate_WritesTheLinesCubesAtTheViewSize_AndMakesTheProxyActive()
        {
            var line = Kids(Fr.Raw)[0];
            PngSource(line, "px", 10, Color.Green);
            // Keeps the PNG path so the test can show that the proxy replaced it as the source.
            string read = line.SourcePath;
            string proxy = Path.Combine(dir, "proxy.psd");
            AnswerFile(proxy);
            Item(RightClick(At(MapName.Head, 0, 0)), "ソースメニュー", "プロキシ作成").PerformClick();

            // ErrorSkip mode reads what it can and reports through IsError, so a broken proxy
            // fails the assertion instead of throwing.
            var psd = new PsdData(proxy, PsdLoadMode.ErrorSkip);
            Assert.False(psd.IsError);
            Assert.Equal(Fr.Raw.ViewSet.ViewSize, psd.Size);
            Assert.Equal(3, psd.Layers.Count);
            // Layers keep the cube size of 10 by 10, while the document takes the view size.
            Assert.Equal(new Size(10, 10), psd.Layers[0].Bitmap.Size);
            Assert.Equal(proxy, line.SourcePath);
            Assert.Equal(proxy, GetData.ActiveSourcePath(line, Para.Active));
            Assert.NotEqual(read, line.SourcePath);
        }

        // ---- job 24: the List tab ----

        [Fact]
        public void ListTab_ProjectFolder_SubfolderParentAndTop_ALnOpensATab()
        {
            string proj = Directory.CreateDirectory(Path.Combine(dir, "proj")).FullName;
            // An empty subfolder is created, and the expected listing below does not contain it.
            Directory.CreateDirectory(Path.Combine(proj, "empty"));
            string sub = Directory.CreateDirectory(Path.Combine(proj, "sub")).FullName;
            var tray = new MainTray();
            tray.LoadFile = Path.Combine(sub, "in.ln");
            SaveLoad.Raw_Save(tray, true);
            var list = IceForm.DataList;
            // Selecting an item and calling the double-click handler is how the List tab opens
            // folders and files.
            Action<string> open = item => { list.SelectedItem = item; UserProjList.DataList_DoubleClick(); };
            UserProjList.MyAdd(proj);
            try
            {
                UserProjList.CurrentFolder = ProjectPath.IceTopFolder;
                UserProjList.Refresh();
                open("proj");
                // At the project folder the parent slot is an empty entry; inside sub it becomes
                // <Parent>.
                Assert.Equal(new[] { "<__Explorer__>", "", "<Top Directory>", "---フォルダ---", "sub", "", "---ファイル---" },
                    list.Items.Cast<string>());
                open("sub");
                Assert.Equal(new[] { "<__Explorer__>", "<Parent>", "<Top Directory>", "---ファイル---", "in.ln" },
                    list.Items.Cast<string>());
                // Opening a .ln adds a tab holding the tray saved under sub.
                open("in.ln");
                Assert.Equal(2, IceForm.TrTab.TabCount);
                Assert.Equal(tray.LoadFile, Fr.Raw.LoadFile);
                open("<Parent>");
                Assert.Equal(proj, UserProjList.CurrentFolder);
                open("<Top Directory>");
                Assert.Contains("proj", list.Items.Cast<string>());
            }
            finally
            {
                // Removal goes by the folder's index in the saved list, so adding and removing
                // stay paired even if other folders are listed.
                UserProjList.MyRemove(Array.IndexOf(UserProjList.GetSaveTexts_Core(), proj), false);
                UserProjList.CurrentFolder = null;
            }
        }

        [Fact]
        public void ListTab_TwoProjectFoldersOfOneName_FromThePathsForm_EachOpensItsOwn()
        {
            // Both folders are named anim, so the name alone cannot tell them apart.
            string a = Directory.CreateDirectory(Path.Combine(dir, "a", "anim")).FullName;
            string b = Directory.CreateDirectory(Path.Combine(dir, "b", "anim")).FullName;
            var list = IceForm.DataList;
            Action<string> open = item => { list.SelectedItem = item; UserProjList.DataList_DoubleClick(); };
            UserProjList.CurrentFolder = ProjectPath.IceTopFolder;
            try
            {
                // パス設定: the folder dialog hands back each folder, then 追加
                using (var f = new PathsForm())
                {
                    foreach (var p in new[] { a, b })
                    {
                        typeof(PathsForm).GetField("projMemo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, p);
                        typeof(PathsForm).GetMethod("btad1_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(f, new object[] { null, EventArgs.Empty });
                    }
                }
                // The first folder is opened by its short name; after going back to the top, the
                // second is found by its full path.
                open("anim");
                Assert.Equal(a, UserProjList.CurrentFolder);
                open("<Top Directory>");
                open(b);
                Assert.Equal(b, UserProjList.CurrentFolder);
            }
            finally
            {
                foreach (var p in new[] { a, b })
                    UserProjList.MyRemove(Array.IndexOf(UserProjList.GetSaveTexts_Core(), p), false);
                UserProjList.CurrentFolder = null;
            }
        }

        // ---- job 26: size/fps dialog ----

        [Fact]
        public void SizeFpsDialog_OK_SetsTheTraysProject_AndCanMakeItTheDefault()
        {
            var vp = Fr.Raw.ViewSet;
            Dialog.Answer<ViewSettingForm>(f =>
            {
                f.Controls["txFPS"].Text = "30";
                f.Controls["txW"].Text = "800";
                f.Controls["txH"].Text = "600";
                f.Controls["txBlankW"].Text = "100";
                // An empty outer blank takes the blank width: the assertion expects 100, the same
                // as txBlankW.
                f.Controls["txOutBlankW"].Text = "";
                ((CheckBox)f.Controls["cbDefault"]).Checked = true;
            }, DialogResult.OK);
            Item(MenuButton(), "サイズ/fps 設定").PerformClick();

            Assert.Equal(30f, vp.FPS);
            Assert.Equal(new Size(800, 600), new Size(vp.W, vp.H));
            Assert.Equal(100, vp.BlankW);
            Assert.Equal(100, vp.OutBlankW);
            // The label shows fps together with a percentage, here 30 fps at 100%.
            Assert.Equal("30fps×100%", Field<Label>(form, "labelFPS").Text);
            var def = ViewParams.Default;
            Assert.Equal(new Size(800, 600), new Size(def.W, def.H));
            Assert.Equal(30f, def.FPS);
        }

        // ---- job 29: blank margin PNG ----

        [Fact]
        public void BlankOut_WritesTheMarginBlack_TheFrameClear_AndTheCentreLines()
        {
            var vp = Fr.Raw.ViewSet;
            // With a 40 by 30 frame and a 20 by 10 blank, the picture is 60 by 40.
            vp.W = 40; vp.H = 30; vp.BlankW = 20; vp.BlankH = 10;
            string png = Path.Combine(dir, "margin.png");
            string named = null;
            AnswerFile(png, n => named = n);
            Item(ViewMenu(), "余白画像出力").PerformClick();

            // The save dialog proposes "blank" as the file name before the answer replaces it.
            Assert.Equal("blank", named);
            using (var bmp = new Bitmap(png))
            {
                Assert.Equal(new Size(60, 40), bmp.Size);
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(2, 2).ToArgb());
                // (15, 10) lies inside the frame, so it stays transparent, while (2, 2) lies in
                // the black margin.
                Assert.Equal(0, bmp.GetPixel(15, 10).A);
                // 30 is half of 60 and 20 is half of 40, so these two probes sit on the vertical
                // and horizontal centre lines.
                Assert.NotEqual(0, bmp.GetPixel(30, 10).A);
                Assert.NotEqual(0, bmp.GetPixel(15, 20).A);
            }
        }

        // ---- job 30: 用紙作成 ----

        [Fact]
        public void NewSheet_FromAHead_WritesAnEmptyAndABlankLayer_AndBecomesItsSource()
        {
            var vp = Fr.Raw.ViewSet;
            vp.W = 40; vp.H = 30; vp.BlankW = 20; vp.BlankH = 10;
            var line = Kids(Fr.Raw)[0];
            // With the operate marker on the first line's head, the sheet is given to that line as
            // its source.
            Fr.OperatePoint = At(MapName.Head, 0, 0);
            string psdPath = Path.Combine(dir, "sheet.psd");
            string named = null;
            AnswerFile(psdPath, n => named = n);
            Item(MenuButton(), "用紙作成").PerformClick();

            // Only the length of the proposed name is checked, not its text.
            Assert.Equal(8, named.Length);
            Assert.Equal(psdPath, line.SourcePath);
            var psd = new PsdData(psdPath, PsdLoadMode.ErrorSkip);
            Assert.False(psd.IsError);
            Assert.Equal(new Size(60, 40), psd.Size);
            Assert.Equal(2, psd.Layers.Count);
            // The second layer spans the whole 60 by 40 sheet; the first is the empty layer.
            Assert.Equal(new Size(60, 40), psd.Layers[1].Bitmap.Size);
            // other readers take it: the section lengths add up to the file (layer info, then the
            // 4-byte global layer mask length), and the empty layer has its channel records too
            byte[] bt = File.ReadAllBytes(psdPath);
            Func<int, int> at = i => bt[i] << 24 | bt[i + 1] << 16 | bt[i + 2] << 8 | bt[i + 3];
            // Offset 34 is read as the layer and mask section length, which requires the two
            // length fields after the header to be zero. The file must then end right after that
            // section.
            Assert.Equal(bt.Length, 34 + 4 + at(34));
            // From offset 38 the layer info length, plus its own field and the 4-byte global mask
            // length, must again reach the end of the file.
            Assert.Equal(bt.Length, 38 + 4 + at(38) + 4);
            Assert.All(psd.Layers, l => Assert.Equal(4, l.channels.Count));

            // with the operate marker on a cube no item takes the sheet
            Fr.OperatePoint = At(MapName.Content, 0, 0);
            // A second sheet is still written to disk, but with the marker on a cube the line's
            // source stays the first sheet.
            AnswerFile(Path.Combine(dir, "sheet2.psd"));
            Item(MenuButton(), "用紙作成").PerformClick();
            Assert.True(File.Exists(Path.Combine(dir, "sheet2.psd")));
            Assert.Equal(psdPath, line.SourcePath);
        }
    }
}
