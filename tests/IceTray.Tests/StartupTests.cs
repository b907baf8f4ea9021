/*
 * Starts the real program through Program.IceStart and checks what a run leaves behind, and also
 * tests the settings dialog. RunProgram blocks in the program's own message loop while a WinForms
 * timer waits for the main window to show. The timer then runs the test's action there and closes
 * the window, and an exception from the action or from a UI handler is rethrown after the loop.
 * The fixture deletes both settings files before a test, and afterwards restores their text or
 * absence along with the IceParam values the tests change. Dialog.Answer uses a timer in the same
 * way to fill and close a modal dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IceTray.Files;
using IceTray.Forms;
using Xunit;

namespace IceTray.Tests
{
    public class StartupTests : IDisposable
    {
        static readonly string[] SettingFiles = { ProjectPath.MainSettingPath, ProjectPath.PathSettingPath };
        readonly string[] kept;
        /// <summary>
        /// Captured at construction, before any test changes these static settings.
        /// </summary>
        readonly bool wsz = IceParam.WindowSizeSave, gray = IceParam.GrayNumbersDraw;
        readonly int speed = IceParam.ViewSpeed;

        // The settings files live beside the exe: keep what was there and put it back afterwards.
        public StartupTests()
        {
            // A null entry marks a file that did not exist, so Dispose deletes it instead of
            // writing it.
            kept = SettingFiles.Select(f => File.Exists(f) ? File.ReadAllText(f) : null).ToArray();
            foreach (var f in SettingFiles) File.Delete(f);
        }

        public void Dispose()
        {
            for (int i = 0; i < SettingFiles.Length; i++)
            {
                if (kept[i] == null) File.Delete(SettingFiles[i]);
                else File.WriteAllText(SettingFiles[i], kept[i]);
            }
            IceParam.WindowSizeSave = wsz;
            IceParam.GrayNumbersDraw = gray;
            IceParam.ViewSpeed = speed;
            IceForm.MainForm?.Dispose();
        }

        /// <summary>
        /// Program.IceStart as Main runs it; <paramref name="whileShown"/> runs once the window is up,
        /// then the window is closed as the user closes it.
        /// </summary>
        internal static void RunProgram(Action whileShown)
        {
            // Cleared so that the timer waits for the window this start creates, not one left by
            // an earlier test.
            IceForm.MainForm = null;
            var timer = new Timer() { Interval = 100 };
            Exception error = null;
            timer.Tick += (s, e) =>
            {
                var frm = IceForm.MainForm;
                if (frm == null || !frm.Visible) return;
                // Stopped first so the action runs only once.
                timer.Stop();
                try { whileShown(); }
                catch (Exception ex) { error = ex; }
                // Closing the main window lets IceStart return, which ends the Invoke below.
                frm.Close();
            };
            // An exception in a handler ends the run instead of waiting on the error dialog.
            System.Threading.ThreadExceptionEventHandler fail = (s, e) => { error = e.Exception; IceForm.MainForm.Close(); };
            Application.ThreadException += fail;
            timer.Start();
            // IceStart is not public and is reached by reflection; an exception it throws arrives
            // wrapped in TargetInvocationException.
            try { typeof(Program).GetMethod("IceStart", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); }
            finally
            {
                // Application.ThreadException is static, so the handler is removed even when
                // IceStart throws.
                Application.ThreadException -= fail;
                timer.Dispose();
            }
            if (error != null) throw new Exception("while shown", error);
        }

        [Fact]
        public void Program_Starts_WithOneTray_AndWritesSettingsOnClose()
        {
            bool view = false;
            int tabs = 0;
            RunProgram(() =>
            {
                view = IceForm.MyView.Visible;
                tabs = IceForm.TrTab.TabCount;
            });
            Assert.True(view);
            Assert.Equal(1, tabs);
            Assert.True(IceForm.MainForm.IsDisposed);
            // The constructor deleted both settings files, so they exist only if closing wrote
            // them.
            Assert.All(SettingFiles, f => Assert.True(File.Exists(f), f));
        }

        [Fact]
        public void Settings_WrittenOnClose_AreReadOnNextStart()
        {
            string proj = Path.Combine(Path.GetTempPath(), "h4proj_" + Guid.NewGuid().ToString("N"));
            string app = typeof(Program).Assembly.Location;
            try
            {
                // パス設定 and 環境設定 as the user leaves them, and a resized window.
                RunProgram(() =>
                {
                    UserProjList.MyAdd(proj);
                    ExStarter.MyAdd(".h4x", app);
                    IceParam.WindowSizeSave = true;
                    IceParam.ViewSpeed = 50;
                    IceForm.MainForm.Width = 700;
                });
                // The values are undone in memory, so the second start can only get them back from
                // the files the first close wrote.
                UserProjList.MyRemove(Array.IndexOf(UserProjList.GetSaveTexts_Core(), proj), false);
                ExStarter.MyRemove(".h4x");
                IceParam.WindowSizeSave = false;
                IceParam.ViewSpeed = 100;

                int width = 0;
                RunProgram(() => width = IceForm.MainForm.Width);
                Assert.Contains(proj, UserProjList.GetSaveTexts_Core());
                Assert.Equal(app, ExStarter.GetValues()[Array.IndexOf(ExStarter.GetKeys(), ".h4x")]);
                Assert.True(IceParam.WindowSizeSave);
                Assert.Equal(50, IceParam.ViewSpeed);
                Assert.Equal(700, width);
            }
            finally
            {
                // Removes the test's project and extension entries whether or not the asserts
                // passed.
                UserProjList.MyRemove(Array.IndexOf(UserProjList.GetSaveTexts_Core(), proj), false);
                ExStarter.MyRemove(".h4x");
            }
        }

        [Fact]
        public void ConfSetting_OK_AppliesItsValuesToIceParam()
        {
            using (var frm = new IceForm())
            {
                var cms = new ContextMenuStrip();
                MenuF.Freeze1(cms, IceForm.Free);
                var item = cms.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "環境設定");
                // Flipping the current value makes the change visible whatever it was before.
                bool gray = !IceParam.GrayNumbersDraw;
                Dialog.Answer<ConfSetting>(f =>
                {
                    ((CheckBox)f.Controls["cbGrayNumbers"]).Checked = gray;
                    ((NumericUpDown)f.Controls["nmSpeed"]).Value = 75;
                }, DialogResult.OK);
                item.PerformClick();
                Assert.Equal(gray, IceParam.GrayNumbersDraw);
                Assert.Equal(75, IceParam.ViewSpeed);
                Assert.Equal("設定変更", IceForm.State.Text);
            }
        }
    }

    /// <summary>
    /// Answers the next modal dialog of type T: fills it in, then presses OK or Cancel.
    /// </summary>
    internal static class Dialog
    {
        internal static void Answer<T>(Action<T> fill, DialogResult answer) where T : Form
        {
            Answer(f => f is T, f =>
            {
                fill((T)f);
                // Buttons are searched only among the dialog's top-level controls.
                f.Controls.OfType<Button>().First(b => b.DialogResult == answer).PerformClick();
            });
        }

        /// <summary>Acts in the next shown form that <paramref name="which"/> picks.</summary>
        internal static void Answer(Func<Form, bool> which, Action<Form> act)
        {
            // A timer is used because the click that opens a modal dialog does not return until
            // the dialog closes; the ticks run inside the dialog's loop.
            var timer = new Timer() { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(which);
                if (f == null || !f.Visible) return;
                timer.Stop();
                // Stopped and disposed before act, so it cannot fire again while act runs or
                // closes the dialog.
                timer.Dispose();
                act(f);
            };
            timer.Start();
        }
    }
}
