/*
 * Single-line text dialog built directly on Form: OK and Cancel set DialogResult, Enter confirms,
 * and the text box gets focus once the form is shown.
 */
using System.Windows.Forms;

namespace Utility.Forms
{
    public class PaletteTextForm : Form
    {
        public TextBox tb = null;

        /// <summary>
        /// Runs the parameterless constructor first, which creates tb, before filling in the text.
        /// </summary>
        public PaletteTextForm(string st) : this() { tb.Text = st; }
        public PaletteTextForm()
        {
            tb = new TextBox();

            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ShowInTaskbar = false;
            this.ShowIcon = false;
            this.Text = "テキスト入力";
            this.Width = 300;
            this.Height = 150;

            Button OKButton = new Button();
            Button CancelButton = new Button();
            OKButton.Text = "OK";
            CancelButton.Text = "キャンセル";

            OKButton.Parent = this;
            OKButton.DialogResult = DialogResult.OK;
            OKButton.Left = 80;
            OKButton.Top = 80;
            CancelButton.Parent = this;
            CancelButton.DialogResult = DialogResult.Cancel;
            CancelButton.Left = 170;
            CancelButton.Top = 80;
            tb.Width = 250;
            tb.Parent = this;
            tb.Left = 10;
            tb.Top = 10;

            // KeyPreview lets the form see Enter before the focused control, so Enter confirms
            // from any control.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(PaletteTextForm_KeyDown);
            this.Shown += (a, b) => { tb.Focus(); };
        }

        private void PaletteTextForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            { this.DialogResult = DialogResult.OK; this.Close(); }
        }

        public string GetText()
        {
            // An empty box yields null, so callers test for null rather than for an empty string.
            if (tb.Text == null) { return null; }
            if (tb.Text.Length > 0) { return tb.Text; }
            return null;
        }

        void ce(object a, System.EventArgs b) { tb.Focus(); }
    }
}
