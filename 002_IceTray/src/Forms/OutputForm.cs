/*
 * A dialog for one item's output settings: the output folder, the head name, frame or cut output,
 * and whether to delete leftover numbered files. The folder can be typed or picked with a folder
 * browser. The dialog is prefilled from the item's existing output data or, when there is none,
 * from the folder of the load path found through the item's parents. OutPutData reads the results
 * through the properties, which turn blank text into null. OverCut is static, so one choice is
 * shared by every item and kept between dialogs, and it changes only when the dialog closes with
 * OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IceTray.Datas;
using IceTray.Raws;
using Utility.Forms;
namespace IceTray.Forms
{
    /// <summary>
    /// 出力設定の設定フォーム
    /// </summary>
    internal class OutputForm : MyFormPrime
    {
        /// <summary>
        /// 出力後、前の出力で残った続きの番号のファイルを消すか
        /// </summary>
        internal static bool OverCut;

        TextBox tbFolder = new TextBox();
        Button btFolder = new Button();
        TextBox tbHead = new TextBox();
        RadioButton rbFrame = new RadioButton();
        RadioButton rbCut = new RadioButton();
        CheckBox cbOverCut = new CheckBox();
        /// <summary>
        /// This stays Normal unless the existing data was Each; the dialog has no control that
        /// changes it.
        /// </summary>
        OutPutMode mode = OutPutMode.Normal;

        internal OutputForm(RawBar rw)
        {
            this.Text = "出力設定";
            this.Size = new Size(420, 220);

            var lbFolder = new Label();
            lbFolder.Text = "出力フォルダ";
            lbFolder.AutoSize = true;
            ObjectSetter(lbFolder, 10, 15);
            tbFolder.Width = 260;
            ObjectSetter(tbFolder, 90, 12);
            btFolder.Text = "参照";
            btFolder.Width = 50;
            ObjectSetter(btFolder, 355, 11);
            btFolder.Click += new EventHandler(btFolder_Click);

            var lbHead = new Label();
            lbHead.Text = "ヘッド名";
            lbHead.AutoSize = true;
            ObjectSetter(lbHead, 10, 45);
            tbHead.Width = 150;
            ObjectSetter(tbHead, 90, 42);

            rbFrame.Text = "フレーム出力";
            rbFrame.AutoSize = true;
            ObjectSetter(rbFrame, 90, 75);
            rbCut.Text = "カット出力";
            rbCut.AutoSize = true;
            ObjectSetter(rbCut, 220, 75);

            cbOverCut.Text = "前の出力の続きの番号のファイルを削除";
            cbOverCut.AutoSize = true;
            cbOverCut.Checked = OverCut;
            ObjectSetter(cbOverCut, 90, 105);

            ObjectSetter(okButton, 200, 145);
            ObjectSetter(cancelButton, 300, 145);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            var od = rw.OutData;
            if (od != null)
            {
                tbFolder.Text = od.OutFolder;
                tbHead.Text = od.MyHead;
                rbFrame.Checked = od.IsFrame;
                // 個別に出力はそのまま、それ以外はフォームの設定で出力する
                if (od.OutMode == OutPutMode.Each) { mode = OutPutMode.Each; }
            }
            else
            {
                // With no output data, the folder box suggests the directory of the load path
                // found by searching the parents. For example, dir\clip.png gives dir.
                var load = rw.GetParentData(RawsData.Load) as string;
                if (load != null) { tbFolder.Text = Path.GetDirectoryName(load); }
            }
            // This is set after both branches, so exactly one of the two buttons is checked. With
            // no data, cut output is the default.
            rbCut.Checked = !rbFrame.Checked;

            // Only a close with OK updates the shared OverCut, so Cancel leaves it as it was.
            this.FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK) { OverCut = cbOverCut.Checked; }
            };
        }

        void btFolder_Click(object sender, EventArgs e)
        {
            var fd = new FolderBrowserDialog();
            // The browser opens at the typed folder only when that folder exists.
            if (Directory.Exists(tbFolder.Text)) { fd.SelectedPath = tbFolder.Text; }
            if (fd.ShowDialog() == DialogResult.OK) { tbFolder.Text = fd.SelectedPath; }
            fd.Dispose();
        }

        /// <summary>
        /// 空欄はnull
        /// </summary>
        internal string OutFolder { get { return tbFolder.Text.Length > 0 ? tbFolder.Text : null; } }
        /// <summary>
        /// A blank head gives null, and appending null to FinalHeadName leaves it unchanged.
        /// </summary>
        internal string HeadName { get { return tbHead.Text.Length > 0 ? tbHead.Text : null; } }
        internal bool IsFrame { get { return rbFrame.Checked; } }
        internal OutPutMode OutMode { get { return mode; } }
    }
}
