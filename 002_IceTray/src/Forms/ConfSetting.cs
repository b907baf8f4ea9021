using System;
using System.Windows.Forms;
namespace IceTray.Forms
{
    internal class ConfSetting : Form
    {
        internal void SettingsOperate() { throw new NotImplementedException(); }
    }
}
