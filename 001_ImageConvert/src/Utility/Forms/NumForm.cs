/*
 * Dialog for entering a whole number that shows the parsed value, clamped to a minimum and
 * maximum, in a label as the user types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Utility.Forms
{
    public class NumForm : MyFormPrime
    {
        TextBox tx = new TextBox();
        Label lb = new Label();

        /// <summary>
        /// The range is 0..100 until SetMinMax is called.
        /// </summary>
        int minNum;
        int maxNum = 100;

        public NumForm(string txt = "数値入力")
        {
            this.Text = txt;
            this.Size = new Size(300, 150);
            tx.Width = 150;
            ObjectSetter(tx, 50, 20);
            ObjectSetter(lb, 50, 45);
            tx.TextChanged += new EventHandler(tx_TextChanged);

            ObjectSetter(okButton, 80, 80);
            ObjectSetter(cancelButton, 180, 80);
        }

        public void SetMinMax(int min, int max)
        {
            minNum = min;
            maxNum = max;
        }

        void tx_TextChanged(object sender, EventArgs e)
        {
            int i;
            if(TryGet_Num(out i)){lb.Text = i.ToString();}
            else { lb.Text = "--"; }
            lb.Invalidate();
        }

        /// <summary>
        /// Out-of-range values are clamped rather than rejected; non-numeric or overflowing text
        /// returns false with res 0. Example: with 0..100, 250 gives 100, while abc gives false and
        /// the label shows --.
        /// </summary>
        public bool TryGet_Num(out int res)
        {
            try
            {
                int i = Int32.Parse(tx.Text);
                if (i < minNum) { i = minNum; }
                else if (maxNum < i) { i = maxNum; }
                res = i;
                return true;
            }
            catch { }
            res = 0;
            return false;
        }
    }
}
