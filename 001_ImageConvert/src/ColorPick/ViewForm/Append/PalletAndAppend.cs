/*
 * Hosts a PalletNameControl that fills the client area and a PalletAppendControl anchored beneath
 * it, which starts hidden. The button inside the name control calls LabelAppend_Click. That method
 * flips apView and either shrinks the name control by 150 pixels to make room for the append panel
 * or restores the name control to full height and hides the panel.
 */
using System;
using System.Windows.Forms;

namespace ColorPick.ViewForm.Append {
	public class PalletAndAppend : UserControl {

		PalletNameControl cont = new PalletNameControl();
		PalletAppendControl append = new PalletAppendControl();

		public PalletAndAppend () {
			this.ClientSize = new System.Drawing.Size (246, 418);
			this.Text = "NameAndAppend";

			// コンテナ作成
			cont.Parent = this;
			cont.Size = this.ClientSize;
			cont.Anchor = AnchorStyles.Top |
			AnchorStyles.Bottom |
			AnchorStyles.Left |
			AnchorStyles.Right;

			// 追加情報
			append.Parent = this;
			append.Visible = false;
			append.Anchor = AnchorStyles.Bottom |
			AnchorStyles.Left |
			AnchorStyles.Right;

			btApp.Text = "append";
			btApp.Parent = cont;
			btApp.Top = cont.Height - btApp.Height - 1;
			btApp.Left = cont.Right - btApp.Width - 1;
			btApp.Anchor = AnchorStyles.Bottom |
			AnchorStyles.Right;
			btApp.Click += (s, e) =>  LabelAppend_Click(s, e);

			btApp.Visible = false;

			this.ResumeLayout (false);
		}

		bool apView = false;
		Button btApp = new Button ();

		void LabelAppend_Click (object sender, EventArgs e) {
			apView = !apView;
			// With the 246x418 client area, showing the panel leaves cont 268 pixels high and
			// places append at y=268 with height 150 and the full width.
			int appH = 150;
			if (apView) {
				cont.Height = this.ClientSize.Height - appH;
				append.Height = appH;
				append.Width = this.ClientSize.Width;
				append.Top = cont.Bottom;
				append.Visible = true;
			} else {
				cont.Height = this.ClientSize.Height;
				append.Visible = false;
			}
		}
	}
}
