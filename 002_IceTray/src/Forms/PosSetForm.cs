/*
 * A dialog for typing an item's X, Y, zoom and alpha values. It keeps the starting position in pos
 * and shows each value as text. After the dialog, the caller runs PosSet to parse each box back
 * into pos and then reads pos.
 */
using System.Drawing;
using System.Windows.Forms;
using Utility.Forms;

namespace IceTray.Forms
{
    /// <summary>
    /// 位置・倍率・透明度の数値入力
    /// </summary>
    internal class PosSetForm : MyFormPrime
    {
        internal IceDatas.Pos pos;
        TextBox txX = new TextBox();
        TextBox txY = new TextBox();
        TextBox txZoom = new TextBox();
        TextBox txAlpha = new TextBox();

        internal PosSetForm(IceDatas.Pos start)
        {
            pos = start;
            Text = "数値入力";
            Size = new Size(300, 230);

            Row(txX, "txX", "X", pos.PointX, 15);
            Row(txY, "txY", "Y", pos.PointY, 45);
            Row(txZoom, "txZoom", "倍率(%)", pos.Zoom, 75);
            Row(txAlpha, "txAlpha", "透明度(0-100)", pos.Alpha, 105);

            ObjectSetter(okButton, 80, 145);
            ObjectSetter(cancelButton, 180, 145);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The text comes from float.ToString with the current culture, the same culture
        /// float.TryParse uses when the value is read back.
        /// </summary>
        void Row(TextBox tx, string name, string text, float value, int top)
        {
            tx.Name = name;
            var lb = new Label() { Text = text, Width = 110 };
            ObjectSetter(lb, 20, top + 3);
            tx.Width = 120;
            tx.Text = value.ToString();
            ObjectSetter(tx, 140, top);
        }

        /// <summary>
        /// 入力値をposへ、数値でない欄は元の値のまま
        /// </summary>
        internal void PosSet()
        {
            pos.PointX = Num(txX, pos.PointX);
            pos.PointY = Num(txY, pos.PointY);
            pos.Zoom = Num(txZoom, pos.Zoom);
            pos.Alpha = Num(txAlpha, pos.Alpha);
        }

        static float Num(TextBox tx, float old)
        {
            float v;
            // For example, "12.5" gives 12.5f, while "abc" or an empty box keeps the old value.
            return float.TryParse(tx.Text, out v) ? v : old;
        }
    }
}
