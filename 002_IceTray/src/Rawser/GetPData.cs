using System;
using IceTray.Raws;
using IceTray.Raws.Joint;
namespace IceTray.Rawser
{
    internal static class GetPData
    {
        internal static JointPrime TopJoint(RawBar rw) { throw new NotImplementedException(); }
        internal static RawBar ViewSettable(RawBar rw) { throw new NotImplementedException(); }
        internal static object NearView(RawBar rw, bool flag) { throw new NotImplementedException(); }
        internal static object AddPos(RawBar rw, bool flag) { throw new NotImplementedException(); }
        internal static object ViewCenter(RawBar rw) { throw new NotImplementedException(); }
        internal static object ViewSerect(RawBar rw) { throw new NotImplementedException(); }
        internal static object ViewOutSize(RawBar rw) { throw new NotImplementedException(); }
    }
}
