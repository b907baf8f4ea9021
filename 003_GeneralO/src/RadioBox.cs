/*
 * Lays out one radio button per given label, spread evenly across the control, with the first one
 * checked. A size change repositions the buttons. Callers read the selection by index or by text.
 */
using GeneralO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GeneralO
{
    public class RadioBox : UserControl
    {
        public RadioBox(string[] sts)
        {
            // A null array throws; an empty one is replaced by a single "dummy" button so the
            // control always has a button to check.
            if (sts == null) throw new Exception();
            if (sts.Length < 1) sts = new string[] { "dummy" };
            for (int i = 0; i < sts.Length; i++)
            {
                var rb = this.New(sts[i]);
                this.list.Add(rb);
            }

            // The handler is attached before the size is set so that setting 200x50 already runs
            // the layout.
            this.SizeChanged += this.This_SizeChanged;

            this.Size = new Size(200, 50);
            this.list[0].Checked = true;
        }

        private List<RadioButton> list = new List<RadioButton>();

        private RadioButton New(string st)
        {
            return new RadioButton() { Text = st, AutoSize = true, Parent = this };
        }

        private void This_SizeChanged(object sender, EventArgs e)
        {
            var tw = this.Width;
            var one = this.Height;

            var count = this.list.Count;
            // The width is split into equal slots and each button is centred in its own slot:
            // width 200 with two 40-pixel-wide buttons gives half 100 and Left values 30 and 130.
            var half = tw / count;

            for (int i = 0; i < this.list.Count; i++)
            {
                var rb = this.list[i];
                rb.Left = (half * i) + half / 2 - rb.Width / 2;
                rb.Top = one / 2 - rb.Height / 2;
            }
        }

        public int GetCheckIndex()
        {
            // Returns -1 when no button is checked.
            var index = this.list.FindIndex(rb => rb.Checked);

            return index;
        }
        public string GetCheckText()
        {
            var found = this.list.Find(rb => rb.Checked);
            // No checked button gives "" instead of null.
            if (found == null) return "";
            else return found.Text;
        }
    }

    public class RadioBoxPP : RadioBox
    {
        public RadioBoxPP() : base(new string[] { ".png", ".psd", })
        {

        }
    }
}
