/*
 * A small bordered control showing one color: a 45-pixel swatch drawn in its Paint handler, R/G/B
 * labels and a name label. ColorSet stores the color, rewrites the labels and repaints at once;
 * ColorGet returns it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ColorPick.ViewForm.Picker {
    public class SelectColorPanel : UserControl {
        private Label lbR;
        private Label lbG;
        private Label lbB;

        private void InitializeComponent() {
            this.lbR = new System.Windows.Forms.Label();
            this.lbG = new System.Windows.Forms.Label();
            this.lbB = new System.Windows.Forms.Label();
            this.lbName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbR
            // 
            this.lbR.AutoSize = true;
            this.lbR.Location = new System.Drawing.Point(15, 82);
            this.lbR.Name = "lbR";
            this.lbR.Size = new System.Drawing.Size(43, 15);
            this.lbR.TabIndex = 0;
            this.lbR.Text = "label1";
            // 
            // lbG
            // 
            this.lbG.AutoSize = true;
            this.lbG.Location = new System.Drawing.Point(14, 105);
            this.lbG.Name = "lbG";
            this.lbG.Size = new System.Drawing.Size(43, 15);
            this.lbG.TabIndex = 1;
            this.lbG.Text = "label2";
            // 
            // lbB
            // 
            this.lbB.AutoSize = true;
            this.lbB.Location = new System.Drawing.Point(15, 129);
            this.lbB.Name = "lbB";
            this.lbB.Size = new System.Drawing.Size(43, 15);
            this.lbB.TabIndex = 2;
            this.lbB.Text = "label3";
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(0, 0);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(43, 15);
            this.lbName.TabIndex = 4;
            this.lbName.Text = "label4";
            // 
            // SelectColorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbB);
            this.Controls.Add(this.lbG);
            this.Controls.Add(this.lbR);
            this.Name = "SelectColorPanel";
            this.Size = new System.Drawing.Size(80, 160);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Current color. It starts as Color.Empty, so the labels show dashes until ColorSet gets
        /// an opaque color.
        /// </summary>
        Color C;
        public SelectColorPanel() {
            InitializeComponent();
            ColorSet(Color.Empty);

            this.DoubleBuffered = true;
            this.Paint += pbColor_Paint;
            
        }
        public void NameSet(string st) {
            lbName.Text = st;
        }
        public void ColorSet(Color c) {
            C = c;
            lbR.Text = "R: " + c.R;
            lbG.Text = "G: " + c.G;
            lbB.Text = "B: " + c.B;

            // Any color with alpha 0, including Color.Empty, shows dashes instead of numbers, and
            // its swatch fill draws nothing visible.
            if(c.A == 0) {
                lbR.Text = "R: --";
                lbG.Text = "G: --";
                lbB.Text = "B: --";
            }
            // Refresh repaints synchronously, so the swatch matches the labels straight away.
            this.Refresh();
        }
        public Color ColorGet() {
            return C;
        }
        private void pbColor_Paint(object sender, PaintEventArgs e) {
            Graphics g = e.Graphics;
            Rectangle rect = new Rectangle(15, 25, 45, 45);
            g.FillRectangle(new SolidBrush(C), rect);

            Color c = Color.Black;
            g.DrawRectangle(new Pen(c), rect);
        }
        private Label lbName;
    }
}
