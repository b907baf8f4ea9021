/*
 * Dialog that edits a ViewParams. The constructor copies its values into the text boxes through
 * ProjectRead. The private properties parse the boxes back and fall back to the current values
 * when the text does not parse. ProjectSave writes them into the same ViewParams, optionally
 * stores it as the saved default, and refreshes through IceForm.
 */
using System;
using System.Windows.Forms;
using IceTray.Datas;

namespace IceTray.Forms
{
    public partial class ViewSettingForm : Form
    {
        private ViewParams proj;

        public ViewSettingForm()
        {
            InitializeComponent();
            // Without an argument, the form edits a fresh copy from ViewParams.Default, not the
            // stored default itself.
            proj = ViewParams.Default;
            ProjectRead();
        }

        public ViewSettingForm(ViewParams p)
        {
            InitializeComponent();
            proj = p;
            ProjectRead();
        }

        private void ProjectRead()
        {
            txW.Text = proj.W.ToString();
            txH.Text = proj.H.ToString();
            txFPS.Text = proj.FPS.ToString();
            txBlankW.Text = proj.BlankW.ToString();
            txBlankH.Text = proj.BlankH.ToString();

            //出力余白が表示と同じなら空欄のまま
            if (proj.BlankW != proj.OutBlankW)
            {
                txOutBlankW.Text = proj.OutBlankW.ToString();
            }
            if (proj.BlankH != proj.OutBlankH)
            {
                txOutBlankH.Text = proj.OutBlankH.ToString();
            }
        }

        private int W
        {
            get
            {
                int v;
                // Text that does not parse keeps the current value; parsed values are clamped
                // later by the ViewParams setters, so 0 is saved as 1.
                return int.TryParse(txW.Text, out v) ? v : proj.W;
            }
        }

        private int H
        {
            get
            {
                int v;
                return int.TryParse(txH.Text, out v) ? v : proj.H;
            }
        }

        private float FPS
        {
            get
            {
                float v;
                return float.TryParse(txFPS.Text, out v) ? v : proj.FPS;
            }
        }

        private int BlankW
        {
            get
            {
                int v;
                return int.TryParse(txBlankW.Text, out v) ? v : proj.BlankW;
            }
        }

        private int BlankH
        {
            get
            {
                int v;
                return int.TryParse(txBlankH.Text, out v) ? v : proj.BlankH;
            }
        }

        private int OutBlankW
        {
            get
            {
                int v;
                // An empty output-margin box falls back to the view margin typed in the form,
                // which matches ProjectRead leaving the box empty when both margins are equal.
                return int.TryParse(txOutBlankW.Text, out v) ? v : BlankW;
            }
        }

        private int OutBlankH
        {
            get
            {
                int v;
                return int.TryParse(txOutBlankH.Text, out v) ? v : BlankH;
            }
        }

        private bool ToDefaultSetting
        {
            get { return cbDefault.Checked; }
        }

        public void ProjectSave()
        {
            proj.FPS = FPS;
            proj.W = W;
            proj.H = H;
            proj.BlankW = BlankW;
            proj.BlankH = BlankH;
            proj.OutBlankW = OutBlankW;
            proj.OutBlankH = OutBlankH;

            // Saving as default writes proj to the default file and reloads it, so later
            // ViewParams.Default calls start from these values.
            if (cbDefault.Checked)
            {
                ViewParams.DefaultView_Save(proj);
            }

            IceForm.IcePartsRefresh();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
