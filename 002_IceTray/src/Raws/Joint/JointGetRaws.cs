using System;
using System.Collections.Generic;
namespace IceTray.Raws.Joint
{
    internal static class JointGetRaws
    {
        internal static List<RawBar> ReadRaws(JointPrime jp, bool trainReading) { throw new NotImplementedException(); }
        internal static List<RawBar> SelectedRaws(JointPrime jp) { throw new NotImplementedException(); }
        internal static List<RawBar> ViewsRaws(JointPrime jp) { throw new NotImplementedException(); }
        internal static List<RawBar> OutPut_Each(JointPrime jp, bool isLenStraight) { throw new NotImplementedException(); }
    }
}
