/*
 * Covers the per-item output settings and the PNG output run, with a new IceForm and temp folder
 * for each test. SetByForm fills the settings dialog as a user would, and Menu reaches the items
 * of the output context menu, so settings go through the program's own UI. The tests then check
 * save and reload, cut and paste of settings, folder resolution after a move, and the files
 * written. SourcedTray gives the tray a three-colour PNG source, so each output file can be told
 * apart by its centre pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IceTray.Act;
using IceTray.Datas;
using IceTray.Files;
using IceTray.Forms;
using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using Xunit;

namespace IceTray.Tests
{
    /// <summary>
    /// 出力設定 (OutputForm, OutPutData) kept in the .ln, and the PNG output run (RangeOut).
    /// </summary>
    public class OutputTests : IDisposable
    {
        /// <summary>
        /// Colour i fills source file s0i.png and so cube i; the checks below read it back from the
        /// centre of each written PNG.
        /// </summary>
        static readonly Color[] Colors = { Color.Red, Color.Lime, Color.Blue };
        readonly string dir;
        readonly IceForm form;

        public OutputTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "iceout_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            OutputForm.OverCut = false;
            // A run that threw in an earlier test leaves the button lock on.
            IceSub.BtLockOff();
            form = new IceForm();
        }

        public void Dispose()
        {
            form.Dispose();
            // Any failure of cleanup is swallowed so it cannot turn a passing test into a failure.
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void OutputSettings_SavedAndOpenedAgain_AreKept()
        {
            var tray = IceForm.Free.Raw;
            var line = tray.GetRaws(RawsMode.Joint)[0];
            string ln = Path.Combine(dir, "p.ln");
            // Gives the save a target: the file opened again below is this same path.
            tray.LoadFile = ln;
            SetByForm(tray, Path.Combine(dir, "out"), "walk", true, false);
            Menu(tray, "個別に出力").PerformClick();
            // The tray is set to Each and the line to Non, so the saved file must keep two
            // different modes.
            Menu(line, "出力しない").PerformClick();

            SaveLoad.Raw_Save(tray, true);
            SaveLoad.Raw_Load(ln);

            // Raw_Load opens the file as a new tab; NotSame checks that the settings come back on
            // a new object and not the one still in memory.
            var back = Opened();
            Assert.NotSame(tray, back);
            Assert.Equal(OutPutMode.Each, back.OutData.OutMode);
            Assert.Equal(Norm(Path.Combine(dir, "out")), Norm(back.OutData.OutFolder));
            Assert.Equal("walk", back.OutData.MyHead);
            Assert.True(back.OutData.IsFrame);
            var lineBack = back.GetRaws(RawsMode.Joint)[0];
            Assert.Equal(OutPutMode.Non, lineBack.OutData.OutMode);
            // A line set to output nothing carries no folder of its own after the round trip.
            Assert.Null(lineBack.OutData.OutFolder);
        }

        [Fact]
        public void OutputSettings_CutFromTheTray_PastedOntoTheLine()
        {
            var tray = IceForm.Free.Raw;
            var line = tray.GetRaws(RawsMode.Joint)[0];
            SetByForm(tray, Path.Combine(dir, "out"), "walk", true, false);
            var data = tray.OutData;

            Menu(tray, "切り取り").PerformClick();
            Menu(line, "貼り付け").PerformClick();

            // Cut empties the tray's settings and paste hands the very same OutPutData object to
            // the line, not a copy.
            Assert.Null(tray.OutData);
            Assert.Same(data, line.OutData);
        }

        [Fact]
        public void OutputFolder_InsideProject_FollowsTheMovedProject_OutsideStaysAbsolute()
        {
            var tray = IceForm.Free.Raw;
            var line = tray.GetRaws(RawsMode.Joint)[0];
            Directory.CreateDirectory(Path.Combine(dir, "a"));
            Directory.CreateDirectory(Path.Combine(dir, "b"));
            string ln = Path.Combine(dir, "a", "p.ln");
            tray.LoadFile = ln;
            SetByForm(tray, Path.Combine(dir, "a", "out"), "x", true, false);
            SetByForm(line, Path.Combine(dir, "elsewhere"), "y", true, false);
            SaveLoad.Raw_Save(tray, true);

            string moved = Path.Combine(dir, "b", "p.ln");
            File.Move(ln, moved);
            SaveLoad.Raw_Load(moved);

            var back = Opened();
            // Moving p.ln from a to b moves the tray's output folder from a/out to b/out, while
            // the line keeps its folder outside the project as it was.
            Assert.Equal(Norm(Path.Combine(dir, "b", "out")), Norm(back.OutData.OutFolder));
            Assert.Equal(Norm(Path.Combine(dir, "elsewhere")), Norm(back.GetRaws(RawsMode.Joint)[0].OutData.OutFolder));
        }

        [Fact]
        public void OutputButton_FrameMode_WritesOnePngPerFrame_AndRenamesTheTray()
        {
            var tray = SourcedTray();
            string outDir = Path.Combine(dir, "out");
            SetByForm(tray, outDir, "walk", true, false);

            PressOutput();

            var files = Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(s => s).ToArray();
            // Frame mode numbers from 00: three cubes of two frames give six files, walk00 to
            // walk05.
            Assert.Equal(new[] { "walk00.png", "walk01.png", "walk02.png", "walk03.png", "walk04.png", "walk05.png" }, files);
            for (int f = 0; f < 6; f++)
            {
                // f / 2 maps a frame to its cube: frames 0 and 1 are red, 2 and 3 green, 4 and 5
                // blue.
                Assert.Equal(Colors[f / 2].ToArgb(), Centre(Path.Combine(outDir, files[f])));
            }
            Assert.Equal("walk", tray.Name);
        }

        [Fact]
        public void OutputRun_CutMode_WritesOnePngPerCut_OverCutDeletesStaleNumbers()
        {
            var tray = SourcedTray();
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            File.WriteAllText(Path.Combine(outDir, "cut04.png"), "stale");
            File.WriteAllText(Path.Combine(outDir, "cut05.png"), "stale");
            SetByForm(tray, outDir, "cut", false, false);

            Menu(tray, "出力実行").PerformClick();
            // Without OverCut the stale file beyond the three cuts is left in place.
            Assert.True(File.Exists(Path.Combine(outDir, "cut04.png")));

            SetByForm(tray, outDir, "cut", false, true);
            Menu(tray, "出力実行").PerformClick();

            var files = Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(s => s).ToArray();
            // Cut mode numbers from 01, one file per cube, and with OverCut the stale cut04 and
            // cut05 are gone.
            Assert.Equal(new[] { "cut01.png", "cut02.png", "cut03.png" }, files);
            for (int c = 0; c < 3; c++)
            {
                Assert.Equal(Colors[c].ToArgb(), Centre(Path.Combine(outDir, files[c])));
            }
        }

        [Fact]
        public void EachOutput_ChildTakesNearestFolder_AndHeadAfterTheParentsHead()
        {
            var tray = SourcedTray();
            var line = tray.GetRaws(RawsMode.Joint)[0];
            string trayDir = Path.Combine(dir, "tray");
            string lineDir = Path.Combine(dir, "line");
            SetByForm(tray, trayDir, "A_", true, false);
            Menu(tray, "個別に出力").PerformClick();
            // The line has no folder and is in cut mode, so its output goes to the tray's folder,
            // with the tray's head in front of its own.
            SetByForm(line, null, "walk", false, false);

            PressOutput();

            Assert.Equal(new[] { "A_walk01.png", "A_walk02.png", "A_walk03.png" },
                Directory.GetFiles(trayDir).Select(Path.GetFileName).OrderBy(s => s).ToArray());
            Assert.Equal("walk", line.Name);

            // Once the line has its own folder in frame mode, its six frames go there instead,
            // still headed A_.
            SetByForm(line, lineDir, "run", true, false);
            PressOutput();

            Assert.Equal(6, Directory.GetFiles(lineDir, "A_run*.png").Length);
        }

        [Fact]
        public void OutputRun_NoFolderOnTheItemOrAbove_ShowsTheStatus_AndWritesNothing()
        {
            var tray = SourcedTray();
            var line = tray.GetRaws(RawsMode.Joint)[0];
            string outDir = Path.Combine(dir, "out");
            SetByForm(tray, outDir, "walk", true, false);
            SetByForm(line, null, "run", true, false);
            // Removing the tray's settings leaves the line with a head but no folder on itself or
            // above.
            Menu(tray, "削除").PerformClick();

            Menu(line, "出力実行").PerformClick();

            Assert.Equal("出力フォルダが設定されていません", IceForm.State.Text);
            Assert.False(Directory.Exists(outDir));
        }

        // A tray whose one line of three 2-frame cubes reads red, green and blue from a PNG
        // sequence, shown in the tray tab as the program holds it.
        RawBar SourcedTray()
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(src);
            for (int i = 0; i < 3; i++)
            {
                using (var b = new Bitmap(8, 8, PixelFormat.Format32bppArgb))
                {
                    using (var g = Graphics.FromImage(b)) { g.Clear(Colors[i]); }
                    // The files are numbered s00 to s02; only s00 is set as the source below, and
                    // the others are read as the rest of its sequence.
                    b.Save(Path.Combine(src, "s0" + i + ".png"), ImageFormat.Png);
                }
            }
            var tray = IceForm.Free.Raw;
            tray.ViewSet.W = 8;
            tray.ViewSet.H = 8;
            tray.GetRaws(RawsMode.Joint)[0].SourcePath = Path.Combine(src, "s00.png");
            // Makes the tray read its sources now, so the cubes hold images before any output
            // runs.
            tray.MainWatchChange(null, true);
            return tray;
        }

        // The tray tab that SaveLoad.Raw_Load opened last.
        static RawBar Opened()
        {
            var pages = IceForm.TrTab.TabPages;
            // The first control of the last tab is cast to Freezer; any other control there
            // throws.
            return ((Freezer)pages[pages.Count - 1].Controls[0]).Raw;
        }

        // The Output button, which outputs the tray of the current tab.
        void PressOutput()
        {
            // The handler is not public, so it is reached by reflection with a null sender and a
            // left click.
            typeof(IceForm).GetMethod("tcOutput_MouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        // 出力設定 > 設定フォーム, filled in and OK'd as a user does.
        static void SetByForm(RawBar rw, string folder, string head, bool frame, bool overCut)
        {
            // The settings dialog is modal, so the menu click below does not return until it
            // closes; the Idle handler fills the dialog and presses OK from inside the dialog's
            // own loop.
            EventHandler fill = null;
            fill = (s, e) =>
            {
                var f = Application.OpenForms.OfType<OutputForm>().FirstOrDefault();
                // Idle also fires before the dialog is open; those calls just wait.
                if (f == null) { return; }
                // Unhooked first so the dialog is filled only once.
                Application.Idle -= fill;
                Control(f, "tbFolder").Text = folder ?? "";
                Control(f, "tbHead").Text = head;
                ((RadioButton)Control(f, frame ? "rbFrame" : "rbCut")).Checked = true;
                ((CheckBox)Control(f, "cbOverCut")).Checked = overCut;
                f.AcceptButton.PerformClick();
            };
            Application.Idle += fill;
            Menu(rw, "設定フォーム").PerformClick();
        }

        static Control Control(Form f, string name)
        {
            return (Control)typeof(OutputForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
        }

        static ToolStripMenuItem Menu(RawBar rw, string text)
        {
            var cms = new ContextMenuStrip();
            // Builds a fresh menu on each call; OutPut puts one root item first, and the named
            // items are in its drop-down, where Single needs exactly one match.
            MenuRS.OutPut(cms, rw);
            var root = (ToolStripMenuItem)cms.Items[0];
            return root.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        static int Centre(string png)
        {
            // For the 8 by 8 outputs this is the pixel at 4, 4.
            using (var b = new Bitmap(png)) { return b.GetPixel(b.Width / 2, b.Height / 2).ToArgb(); }
        }

        static string Norm(string p)
        {
            return p.Replace('\\', '/');
        }
    }
}
