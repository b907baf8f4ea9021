using System;
namespace IceTray.Files.IceLoad
{
    internal static class SettingSaveLoad
    {
        internal static void Projects_Save() { throw new NotImplementedException(); }
        internal static void MainSetting_Save() { throw new NotImplementedException(); }
        internal static void Projects_Load() { throw new NotImplementedException(); }
        internal static void MainSetting_Load() { throw new NotImplementedException(); }
    }
}
