/*
 * Sets a raw's Pos and refreshes the top view with IceTop.ReFree, returning early on a null target
 * or an unchanged position so no redraw happens.
 */
using System;
using IceDatas;
using IceTray.Raws.Joint;
using IceTray.Raws;
using IceTray.Rawser.Remad;

namespace IceTray.Act
{
    internal static class DataAction
    {
        private static void CommonReFree() { IceTop.ReFree(); }

        private static void Pos(RawBar target, Pos pos)
        {
            if (target == null) { return; }
            if (target.Pos.Equals(pos)) { return; }
            target.Pos = pos;
            CommonReFree();
        }
    }
}
