/*
 * Gives a double-buffered base control that paints in four fixed layers, in order fill, core,
 * text, border. Subclasses override the virtual steps they need. Only the border has a default, a
 * black rectangle. RootRecterText fills the text layer with centred, unwrapped text taken from
 * GetText.
 */
using GeneralO;
using System.Drawing;
using System.Windows.Forms;

namespace GeneralR
{
    public class RootRecter : UserControl
    {
        //constructor

        public RootRecter()
        {
            // Double buffering stops flicker when the layered paint redraws the whole control.
            this.DoubleBuffered = true;

            this.Paint += (s, e) =>
            {
                this.ThisPaint(e.Graphics, this.GetDrawRect());
            };
        }

        //function

        private void ThisPaint(Graphics g,Rectangle rect)
        {
            // Order matters: later layers draw over earlier ones, so the border stays visible
            // above fill, content and text.
            this.FillDraw(g, rect);
            this.CoreDraw(g, rect);
            this.TextDraw(g, rect);
            this.BordDraw(g, rect);
        }

        protected virtual void CoreDraw(Graphics g, Rectangle rect)
        {
        }
        protected virtual void TextDraw(Graphics g, Rectangle rect)
        {

        }
        protected virtual void FillDraw(Graphics g, Rectangle rect)
        {

        }

        protected virtual void BordDraw(Graphics g, Rectangle rect)
        {
            g.DrawRectangle(DrawTool.Pen, rect);
        }

        void ag(object s, PaintEventArgs e)
        {
            this.ThisPaint(e.Graphics, this.GetDrawRect());
        }
    }

    public class RootRecterText : RootRecter
    {
        private Font myFont= new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);

        protected override void TextDraw(Graphics g, Rectangle rect)
        {
            // Subclasses can override GetText to show something other than the Text property;
            // returning null skips the text layer.
            var st = this.GetText();
            if (st == null) return;
            
            var format = this.GetMyFormat();
            g.DrawString(st, this.myFont, DrawTool.BlackBrush, rect, format);
        }

        protected virtual string GetText()
        {
            return this.Text;
        }

        private StringFormat myFormat;
        /// <summary>
        /// The format is built on first use and cached per instance, so repeated paints reuse one
        /// StringFormat.
        /// </summary>
        private StringFormat GetMyFormat()
        {
            if (myFormat == null)
            {
                var format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;

                this.myFormat = format;

                return format;
            }
            else
            {
                return this.myFormat;
            }
        }
    }
}
