/*
 * Hosts a PalletViewControl that fills the tool-window form, plus two optional panels that are
 * created on first use and then shown or hidden: a ColorPickControl placed below it and a
 * PalletAndAppend panel placed at its right. Turning the picker on grows the client height by the
 * picker's height and puts the main control back to its old height, and turning it off shrinks the
 * client back. Turning the side panel on narrows the main control to make room for it. The Off
 * methods need the panel that the matching On method creates. Colors chosen in the picker go to
 * the main control's CPF_ColorSelected.
 */
using System.Windows.Forms;
using System.Drawing;
using ColorPick.ViewForm.Picker;
using ColorPick.ViewForm.Append;

namespace ColorPick.ViewForm
{
    /// <summary>
    /// 単色です。
    /// </summary>
    public class PalletViewForm : Form
    {
        /// <summary>
        /// Anchored on all four sides, so any change to ClientSize stretches or shrinks it by the
        /// same amount.
        /// </summary>
        public PalletViewControl MyCtrl;

        /// <summary>
        /// Null until the first ColorPickOn, and created again only after it has been disposed.
        /// </summary>
        private Picker.ColorPickControl cpc;
        private Append.PalletAndAppend pnc;

        public PalletViewForm()
        {
            MyCtrl = new PalletViewControl();
            // The form starts at the control's own size, so at first only the control shows.
            ClientSize = MyCtrl.Size;
            MyCtrl.Parent = this;
            MyCtrl.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom |
                AnchorStyles.Left | AnchorStyles.Right;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            this.Text = "PaletteView";
            ResumeLayout(false);
        }

        #region "ColorPick関連"

        public Picker.ColorPickControl ColorPickOn()
        {
            if (cpc == null || cpc.IsDisposed)
            {
                _ColorPickCreate();
            }
            MyCtrl.BtColorOpen.Text = "閉じる";
            // Growing ClientSize also stretches MyCtrl through its Bottom anchor, so its height is
            // saved and then restored. Example: MyCtrl is 200 high and the picker is 150 high, so
            // the client becomes 350 high, MyCtrl goes back to 200 and the picker's top is 200.
            int preHeight = MyCtrl.Height;
            // A form narrower than the picker (font scaling under Mono) is widened so 適用 shows.
            ClientSize = new Size(
                System.Math.Max(ClientSize.Width, cpc.Width),
                MyCtrl.Height + cpc.Height);
            MyCtrl.Height = preHeight;
            // The side panel is anchored top and bottom, so it was stretched too and gets the same
            // height back.
            if (pnc != null && !pnc.IsDisposed)
            {
                pnc.Height = preHeight;
            }
            cpc.Top = MyCtrl.Height;
            cpc.Width = this.ClientSize.Width;
            cpc.Visible = true;
            return cpc;
        }

        public void ColorPickOff()
        {
            cpc.Visible = false;
            MyCtrl.BtColorOpen.Text = "再表示";
            // The width is kept and the height drops to MyCtrl's height. Shrinking the client
            // shrinks MyCtrl through its anchors, so both heights are then set back.
            int preW = this.ClientSize.Width;
            Size sz = MyCtrl.Size;
            ClientSize = new Size(preW, sz.Height);
            MyCtrl.Height = sz.Height;
            if (pnc != null && !pnc.IsDisposed)
            {
                pnc.Height = sz.Height;
            }
        }

        void _ColorPickCreate()
        {
            cpc = new Picker.ColorPickControl();
            cpc.Parent = this;
            // Keeps the picker pinned to the bottom edge and stretched across the width when the
            // form is resized.
            cpc.Anchor =
                AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            cpc.ColorSelected += (s, e) =>
            {
                MyCtrl.CPF_ColorSelected(s, e);
            };
        }

        #endregion

        #region "ネーミング等関連"

        public void NameControlOn()
        {
            if (pnc == null || pnc.IsDisposed)
            {
                _NameControlCreate();
            }
            // MyCtrl gives up the panel's width. Example: the client is 500 wide and the panel is
            // 120 wide, so MyCtrl becomes 380 wide and the panel starts at MyCtrl.Right, which is
            // 380 when MyCtrl.Left is 0.
            int wid = pnc.Width;
            MyCtrl.Width = ClientSize.Width - wid;
            pnc.Left = MyCtrl.Right;
            pnc.Height = MyCtrl.Height;
            pnc.Visible = true;
        }

        public void NameControlOff()
        {
            pnc.Visible = false;
            // The hidden panel keeps its size and position.
            MyCtrl.Width = ClientSize.Width;
        }

        void _NameControlCreate()
        {
            pnc = new PalletAndAppend();
            pnc.Parent = this;
            pnc.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        }


        #endregion
    }
}
