using System;
namespace IceTray.Freeze
{
    internal static class Preview
    {
        internal static void NextFrame(Freezer fr, int step) { throw new NotImplementedException(); }
        internal static void NextCube(Freezer fr, bool forward) { throw new NotImplementedException(); }
        internal static void UpDownFrame(Freezer fr, bool up) { throw new NotImplementedException(); }
        internal static void timerShow_Tick(object sender, EventArgs e) { throw new NotImplementedException(); }
        internal static void TimerSet(System.Windows.Forms.Timer timer) { throw new NotImplementedException(); }
        internal static bool IsPreview { get { throw new NotImplementedException(); } }
        internal static void TimerSwitch() { throw new NotImplementedException(); }
        internal static void TimerSwitch(bool on) { throw new NotImplementedException(); }
        internal static void ViewPointReset(Freezer fr, MapPoint point, bool flag) { throw new NotImplementedException(); }
    }
}
