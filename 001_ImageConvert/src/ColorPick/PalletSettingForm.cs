/*
 * A dialog for choosing a palette name and a filter code from drop-down lists, and for typing a
 * pattern, for one row. The caller fills the lists with SetList first and then preselects saved
 * values with SetCurrent, because SetList clears both lists and would drop any selection made
 * before it. After the dialog closes, the three properties return the choices, with an empty
 * choice read as null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utility.Forms;

namespace ColorPick
{
    /// <summary>
    /// パレット設定画面: palette name, filter code and pattern of one row.
    /// An empty choice gives null, which keeps the parent's setting; NothingWord clears it.
    /// </summary>
    public class PalletSettingForm : MyFormPrime
    {
        /// <summary>
        /// This is the second fixed entry in both lists. Unlike the empty entry, the properties
        /// return it as it is.
        /// </summary>
        public const string NothingWord = "<無し>";

        ComboBox cbPallet = new ComboBox();
        ComboBox cbAdd = new ComboBox();
        TextBox tbFlag = new TextBox();

        public PalletSettingForm()
        {
            this.Text = "パレット設定";
            this.Size = new Size(320, 200);
            cbPallet.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAdd.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPallet.Width = cbAdd.Width = tbFlag.Width = 180;
            ObjectSetter(new Label() { Text = "パレット", AutoSize = true }, 10, 13);
            ObjectSetter(cbPallet, 110, 10);
            ObjectSetter(new Label() { Text = "フィルター", AutoSize = true }, 10, 43);
            ObjectSetter(cbAdd, 110, 40);
            ObjectSetter(new Label() { Text = "パターン", AutoSize = true }, 10, 73);
            ObjectSetter(tbFlag, 110, 70);
            ObjectSetter(okButton, 110, 120);
            ObjectSetter(cancelButton, 200, 120);
        }

        public void SetList(string[] names, List<string> codes)
        {
            // Each list starts with the empty entry at index 0 and NothingWord at index 1, ahead
            // of the supplied names or codes.
            foreach (var cb in new[] { cbPallet, cbAdd })
            {
                cb.Items.Clear();
                cb.Items.Add("");
                cb.Items.Add(NothingWord);
            }
            if (names != null) cbPallet.Items.AddRange(names);
            if (codes != null) cbAdd.Items.AddRange(codes.ToArray());
        }

        public void SetCurrent(string palletName, string addCode, string pattern)
        {
            Select(cbPallet, palletName);
            Select(cbAdd, addCode);
            tbFlag.Text = pattern ?? "";
        }

        /// <summary>
        /// After SetList, a null value matches the empty entry at index 0, so an unset setting
        /// shows as blank.
        /// </summary>
        static void Select(ComboBox cb, string value)
        {
            // A saved value missing from the lists (a renamed palette, a typed code) stays choosable.
            if (!cb.Items.Contains(value ?? "")) cb.Items.Add(value);
            cb.SelectedIndex = cb.Items.IndexOf(value ?? "");
        }

        /// <summary>
        /// Both null and the empty entry become null. Null covers no selection and an item that is
        /// not a string.
        /// </summary>
        static string Chosen(string text) { return string.IsNullOrEmpty(text) ? null : text; }

        public string PalletName { get { return Chosen(cbPallet.SelectedItem as string); } }
        public string AddName { get { return Chosen(cbAdd.SelectedItem as string); } }
        /// <summary>
        /// The text is not trimmed, so only a completely empty box becomes null.
        /// </summary>
        public string FlagText { get { return Chosen(tbFlag.Text); } }
    }
}
