using System;
using System.Windows.Forms;
namespace IceTray.Forms
{
    internal class PosSetForm : Form
    {
        internal IceDatas.Pos pos;
        internal PosSetForm(IceDatas.Pos start) { throw new NotImplementedException(); }
        internal void PosSet() { throw new NotImplementedException(); }
    }
}
