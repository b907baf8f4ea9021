/*
 * A settings dialog that shows the current IceParam system options as check boxes and number
 * boxes, laid out from top to bottom. The constructor reads IceParam once, so the dialog shows the
 * values as they were when it was created. Nothing goes back into IceParam until SettingsOperate
 * runs. SettingsOperate copies every control into IceParam and then refreshes the display parts.
 */
using System.Drawing;
using System.Windows.Forms;
using Utility.Forms;

namespace IceTray.Forms
{
    /// <summary>
    /// 環境設定 IceParamのシステム設定を表示し、OKの後 SettingsOperate で反映
    /// </summary>
    internal class ConfSetting : MyFormPrime
    {
        CheckBox cbMaster = new CheckBox();
        CheckBox cbWindowSize = new CheckBox();
        NumericUpDown nmNumbers = new NumericUpDown();
        CheckBox cbGrayNumbers = new CheckBox();
        CheckBox cbNotPallarel = new CheckBox();
        CheckBox cbCvbView = new CheckBox();
        CheckBox cbCvbOut = new CheckBox();
        CheckBox cbFrameSkip = new CheckBox();
        NumericUpDown nmSpeed = new NumericUpDown();
        CheckBox cbRenewSelect = new CheckBox();

        internal ConfSetting()
        {
            Text = "環境設定";
            Size = new Size(380, 380);

            // y is the running top edge. Each Check or Number call places its row at y and moves y
            // down by 28, so the buttons land below the last row.
            int y = 15;
            Check(cbMaster, "cbMaster", "マスターモード", IceParam.MasterMode, ref y);
            Check(cbWindowSize, "cbWindowSize", "ウィンドウサイズを保存する", IceParam.WindowSizeSave, ref y);
            // The digit count is limited to 1 to 3.
            Number(nmNumbers, "nmNumbers", "ナンバーの桁数", 1, 3, IceParam.NumbersNumber, ref y);
            Check(cbGrayNumbers, "cbGrayNumbers", "セレクト中にナンバーズをモノクロ化", IceParam.GrayNumbersDraw, ref y);
            Check(cbNotPallarel, "cbNotPallarel", "表示を交錯させない", IceParam.NotPallarelCompo, ref y);
            Check(cbCvbView, "cbCvbView", "表示でCVBを使う", IceParam.UseCrossVerB_View, ref y);
            Check(cbCvbOut, "cbCvbOut", "出力でCVBを使う", IceParam.UseCrossVerB_OutPut, ref y);
            Check(cbFrameSkip, "cbFrameSkip", "フレームスキップ", IceParam.FrameSkip, ref y);
            // The speed is a percentage from 1 to 1000. Preview divides by it, so the minimum of 1
            // keeps the divisor above zero.
            Number(nmSpeed, "nmSpeed", "プレビューの速度(%)", 1, 1000, IceParam.ViewSpeed, ref y);
            Check(cbRenewSelect, "cbRenewSelect", "更新は選択範囲のみ", IceParam.DefaultRenewSelect, ref y);

            ObjectSetter(okButton, 150, y + 10);
            ObjectSetter(cancelButton, 250, y + 10);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        void Check(CheckBox cb, string name, string text, bool value, ref int y)
        {
            cb.Name = name;
            cb.Text = text;
            cb.Width = 320;
            cb.Checked = value;
            ObjectSetter(cb, 20, y);
            y += 28;
        }

        void Number(NumericUpDown nm, string name, string text, int min, int max, int value, ref int y)
        {
            // The label sits 3 px lower than the box so its text lines up with the box.
            var lb = new Label() { Text = text, Width = 200 };
            ObjectSetter(lb, 20, y + 3);
            nm.Name = name;
            nm.Minimum = min;
            nm.Maximum = max;
            // The stored value is clamped before it is assigned, because NumericUpDown.Value
            // throws outside Minimum..Maximum. For example, a saved speed of 0 shows as 1, and a
            // digit count of 5 shows as 3.
            nm.Value = value < min ? min : (max < value ? max : value);
            nm.Width = 80;
            ObjectSetter(nm, 230, y);
            y += 28;
        }

        /// <summary>
        /// ダイアログの値をIceParamへ
        /// </summary>
        internal void SettingsOperate()
        {
            IceParam.MasterMode = cbMaster.Checked;
            IceParam.WindowSizeSave = cbWindowSize.Checked;
            // The box values are decimals, so they are cast to the byte and int types of the
            // parameters.
            IceParam.NumbersNumber = (byte)nmNumbers.Value;
            IceParam.GrayNumbersDraw = cbGrayNumbers.Checked;
            IceParam.NotPallarelCompo = cbNotPallarel.Checked;
            IceParam.UseCrossVerB_View = cbCvbView.Checked;
            IceParam.UseCrossVerB_OutPut = cbCvbOut.Checked;
            IceParam.FrameSkip = cbFrameSkip.Checked;
            IceParam.ViewSpeed = (int)nmSpeed.Value;
            IceParam.DefaultRenewSelect = cbRenewSelect.Checked;
            // The display parts are refreshed so the new values show at once.
            IceForm.IcePartsRefresh();
        }
    }
}
