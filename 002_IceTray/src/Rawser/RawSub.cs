using System;
using System.Drawing;
using IceTray.Raws;
using IceTray.Freeze;
namespace IceTray.Rawser
{
    internal static class RawSub
    {
        internal static void PosCopy(Freezer fr, bool cut) { throw new NotImplementedException(); }
        internal static void PosPaste(Freezer fr) { throw new NotImplementedException(); }
        internal static void Select(RawBar top, Rectangle area) { throw new NotImplementedException(); }
        internal static void OnlyActive(RawBar target) { throw new NotImplementedException(); }
    }
}
