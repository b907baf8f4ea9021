using System;
using System.Windows.Forms;
using IceTray.Raws;
namespace IceTray.Forms
{
    internal class OutputForm : Form
    {
        internal static bool OverCut;
        internal OutputForm(RawBar rw) { throw new NotImplementedException(); }
    }
}
