/*
 * Shows a width/height pair as a small box, with the width in the left half, the height in the
 * right half and "/" in the middle. Values are clamped ints from 0 to 99999. In PerMode they are
 * per-mille, shown as percent and read or written as fractions through the *PerPrime methods. The
 * Set methods only store values. WHChanged is raised by EventStart, which the editing subclasses
 * call after user input. SizeTexterV opens a text box over the clicked half, and SizeTexterV2
 * places that box directly inside the control. Both commit the typed value when the box loses
 * focus.
 */
using GeneralO;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GeneralO
{
    public class SizeTexter : UserControl
    {
        /// <summary>
        /// NullMode takes precedence over PerMode and shows dashes in place of both values.
        /// </summary>
        public bool NullMode = false;
        public bool PerMode = false;

        public EventHandler WHChanged;

        public SizeTexter()
        {
            this.Height = 24;
            this.Width = 120;
            this.DoubleBuffered = true;
            this.Paint += this.SizeTexter_Paint_ptn2;
        }

        public SizeTexter(int i) : this()
        {

        }

        // paint

        private void SizeTexter_Paint_ptn2(object sender, PaintEventArgs e)
        {
            // A disabled control draws only a grey outline, with no texts.
            Graphics g = e.Graphics;

            var rect = this.GetDrawRect();
            if (!this.Enabled)
            {
                g.DrawRectangle(DrawTool.PreGrayPen, rect);
                return;
            }

            var rectL = GetHalfRect(rect, true);
            var rectR = GetHalfRect(rect, false);

            //テキスト
            var ts = this.GetTexts();
            using (var format = DrawTemp.GetFormat())
            {
                // The separator is centred in the full rectangle, so it lands between the two
                // halves.
                g.DrawString(ts[0], DrawTool.Font9, DrawTool.BlackBrush, rect, format);
                g.DrawString(ts[1], DrawTool.Font9, DrawTool.BlackBrush, rectL, format);
                g.DrawString(ts[2], DrawTool.Font9, DrawTool.BlackBrush, rectR, format);
            }
            g.DrawRectangle(DrawTool.Pen, rect);
        }
        private Rectangle GetHalfRect(Rectangle prime, bool left)
        {
            var half = prime.Width / 2;
            if (left)
            {
                return new Rectangle(prime.X, prime.Y, half, prime.Height);
            }
            else
            {
                // Each half is prime.Width / 2 wide; for an odd width such as 121 the middle pixel
                // column belongs to neither half.
                return new Rectangle(prime.Right - half, prime.Y, half, prime.Height);
            }
        }
        private String[] GetTexts()
        {
            string c = "/";

            if (NullMode)
            {
                return new String[] { c, "──", "──", };
            }

            if (PerMode)
            {
                // Stored per-mille values become percent: 500 shows as "50%".
                float fw = this._w / 10f;
                var wStr = fw.ToString() + "%";

                float fh = this._h / 10f;
                var hStr = fh.ToString() + "%";

                return new String[] { c, wStr, hStr, };
            }
            else
            {
                var wStr = this._w.ToString();
                var hStr = this._h.ToString();

                return new String[] { c, wStr, hStr, };
            }
        }

        // prop

        public int GetWidth { get { return this._w; } }
        /// <summary>
        /// These getters return the stored values and are unaffected by PerMode or NullMode.
        /// </summary>
        public int GetHeight { get { return this._h; } }
        public Size GetSize { get { return new Size(this._w, this._h); } }

        public void SetWidth(int w)
        {
            this._w = w;
            // Values are clamped to 0 to 99999, so -5 becomes 0 and 120000 becomes 99999.
            if (this._w < 0) this._w = 0;
            if (99999 < this._w) this._w = 99999;
        }
        public void SetHeight(int h)
        {
            this._h = h;
            if (this._h < 0) this._h = 0;
            if (99999 < this._h) this._h = 99999;
        }
        public void SetSize(Size size)
        {
            this.SetSize(size.Width, size.Height);
        }
        public void SetSize(int w, int h)
        {
            this.SetWidth(w);
            this.SetHeight(h);
        }


        private int _w = 100;
        private int _h = 100;

        /// <summary>
        /// Per-mille to fraction: 250 returns 0.25.
        /// </summary>
        public float GetWidthPerPrime() { var per = this._w / 1000f; return per; }
        public float GetHeightPerPrime() { var per = this._h / 1000f; return per; }
        public void SetWidthPerPrime(float w)
        {
            // A fraction becomes clamped per-mille: 0.25 gives 250 and 1.7 gives 1000. The cast
            // truncates, so 0.2509 gives 250.
            int per = (int)(w * 1000); if (per < 0) per = 0; if (1000 < per) per = 1000;
            this.SetWidth(per);
        }
        public void SetHeightPerPrime(float h)
        {
            int per = (int)(h * 1000); if (per < 0) per = 0; if (1000 < per) per = 1000;
            this.SetHeight(per);
        }

        //protected event

        protected void EventStart()
        {
            // Raised only from here, so SetWidth, SetHeight and SetSize called from code never
            // fire it.
            if (this.WHChanged != null) this.WHChanged(this, new EventArgs());
        }
    }

    public class SizeTexterV : SizeTexter
    {
        public SizeTexterV() : base()
        {
            this.MouseClick += this.SizeTexterV_MouseClick;
        }
        private void SizeTexterV_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            var half = this.Width / 2;

            // < half : left , half =< : right
            var left = e.X < half;

            this.StartToolStripInput(half, left);
        }

        protected virtual void StartToolStripInput(int half, bool left)
        {
            TextBox tb = new TextBox();
            Panel panel = new Panel();

            tb.Size = new Size(half, this.Height);
            tb.Parent = panel;

            // The box covers the clicked half: x 0 for width, x half for height.
            int startX = left ? 0 : +half;

            var host = ControlHostFactory.GetDDStraight(panel);
            host.Show_ControlUnder(this, new Point(startX, -5));

            //イベント
            tb.KeyDown += (s, e) =>
            {
                // Return closes the host, which takes focus from the box so that LostFocus commits
                // the value.
                if (e.KeyCode == Keys.Return) host.Close();
            };
            // The value is committed on LostFocus, not on Return, so leaving the box by any route
            // applies it.
            tb.LostFocus += (s, e) =>
            {
                this.EndToolStripInput(tb, left);
            };

            tb.Focus();

        }
        protected void EndToolStripInput(TextBox tb, bool left)
        {
            var nText = tb.Text;

            if (this.PerMode)
            {
                float result;
                // In PerMode the typed number is percent: "25" becomes 0.25, is stored as 250 and
                // shows as "25%".
                if (float.TryParse(nText, out result))
                {
                    result /= 100f;

                    if (left)
                    {
                        this.SetWidthPerPrime(result);
                    }
                    else
                    {
                        this.SetHeightPerPrime(result);
                    }

                    this.EventStart();
                }
            }
            else
            {
                int result;
                // Text that does not parse leaves the value unchanged and raises no event, but the
                // box is still disposed and the control repainted.
                if (int.TryParse(nText, out result))
                {
                    if (left)
                    {
                        this.SetWidth(result);
                    }
                    else
                    {
                        this.SetHeight(result);
                    }

                    this.EventStart();
                }
            }

            tb.Dispose();
            this.Invalidate();
        }
    }

    public class SizeTexterV2 : SizeTexterV
    {
        protected override void StartToolStripInput(int half, bool left)
        {
            var tb = new TextBox();
            this.mytb = tb;

            tb.TextAlign = HorizontalAlignment.Center;

            // The box sits inside this control over the clicked half, not in a separate host.
            tb.Left = left ? 0 : half;
            tb.Size = new Size(half, this.Height);
            tb.Parent = this;

            //イベント
            tb.KeyDown += (s, e) =>
            {
                // Return moves focus to the control itself, which fires the box's LostFocus and
                // commits the value.
                if (e.KeyCode == Keys.Return) this.Focus();
            };
            tb.LostFocus += (s, e) =>
            {
                this.EndToolStripInput(tb, left);
            };

            tb.Focus();

        }

        public void TextVanish()
        {
            // Only the latest box is tracked; the IsDisposed check allows calling this after the
            // commit has already disposed it.
            var tb = this.mytb;
            if (tb != null)
            {
                if (!tb.IsDisposed) tb.Dispose();
            }
        }

        TextBox mytb;
    }
}
