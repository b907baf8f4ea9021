/*
 * Base for small fixed-size dialogs: it creates OK and Cancel buttons whose DialogResult
 * ShowDialog returns and whose click closes the form, while subclasses place them and their own
 * controls with ObjectSetter.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Utility.Forms
{
    public abstract class MyFormPrime : Form
    {
        protected Button okButton = new Button();
        protected Button cancelButton = new Button();

        public MyFormPrime()
        {
            okButton.DialogResult = DialogResult.OK;
            cancelButton.DialogResult = DialogResult.Cancel;
            okButton.Text = "OK";
            cancelButton.Text = "Cancel";
            okButton.Click += new EventHandler(closeButton_Click);
            cancelButton.Click += new EventHandler(closeButton_Click);

            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowInTaskbar = false;
            ShowIcon = false;
        }

        void closeButton_Click(object sender, EventArgs e) { Close(); }

        /// <summary>
        /// Setting Parent adds the control to this form; the buttons stay off the form until a
        /// subclass does this.
        /// </summary>
        protected void ObjectSetter(Control c, int left, int top)
        {
            c.Left = left;
            c.Top = top;
            c.Parent = this;
        }
    }
}
