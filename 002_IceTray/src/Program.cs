/*
 * Starts the WinForms app and keeps a single main window: it shows or activates the form already
 * held in IceForm.MainForm, or creates one and runs the message loop on it.
 */
using System;
using System.Windows.Forms;

namespace IceTray
{
    public static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // WinForms requires this call before any control is created, so it must stay ahead of
            // the IceForm construction in IceStart.
            Application.SetCompatibleTextRenderingDefault(false);
            MyStart();
        }
        static void MyStart()
        {
            IceStart();
        }
        static void IceStart()
        {
            // A null or disposed form means there is no usable window, so a new one is made and
            // stored before the loop starts.
            var frm = IceForm.MainForm;
            if (frm == null || frm.IsDisposed)
            {
                var new_frm = new IceForm();
                IceForm.MainForm = new_frm;
                // Blocks until the form closes, so Main returns only after the window is gone.
                Application.Run(new_frm);
            }
            else
            {
                // A hidden form is shown again; a visible one is only brought to the front.
                if (!frm.Visible)
                    frm.Show();
                else
                    frm.Activate();
            }
        }
    }
}
