/*
 * Fixed-size number dialog that places one text box above the inherited OK and Cancel buttons.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Utility.Forms
{
    public class PercentForm : MyFormPrime
    {
        TextBox numberText = new TextBox();

        public PercentForm(int n)
        {
            this.Size = new Size(350, 150);
            this.Text = "数値入力";

            ObjectSetter(numberText, 30, 10);
            
            // The inherited buttons appear on the form only once placed here.
            ObjectSetter(okButton, 50, 50);
            ObjectSetter(cancelButton, 150, 50);
        }

    }
}
