/*
 * Gives a fixed-size WinForms box that accepts dropped files and runs a caller-supplied action on
 * one dropped file path. The DragEnter handling goes to Extend_Once.EnterDefault. The drop goes
 * through DragAnalyze.TryGetOneDropFile, and the action set with SetAction receives the path.
 */
using GeneralO;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GeneralO
{
    public class DropRunBox : UserControl
    {
        public void SetAction(Action<string> a)
        {
            this.act = a;
        }

        /// <summary>
        /// Stays null until SetAction is called; while null, drops are ignored.
        /// </summary>
        private Action<string> act;

        public DropRunBox()
        {
            this.Size = new Size(100, 100);
            this.AllowDrop = true;
            this.DragEnter += (s, e) => Extend_Once.EnterDefault(e);
            this.DragDrop += this.DropRunBox_DragDrop;
            this.Paint += this.DropRunBox_Paint;
        }

        private void DropRunBox_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            var rect = this.GetDrawRect();
            g.DrawString("即時実行", DrawTool.Font9, DrawTool.BlackBrush, rect);
        }

        private void DropRunBox_DragDrop(object sender, DragEventArgs e)
        {
            string fPath = DragAnalyze.TryGetOneDropFile(e);
            // The null path returned when there is no file drop fails File.Exists, so that case
            // needs no separate check.
            if (File.Exists(fPath))
            {
                if (this.act != null) this.act(fPath);
            }
        }
    }
}
