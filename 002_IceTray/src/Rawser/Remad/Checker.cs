/*
 * Static checks run before joint edits: whether a raw type may join a joint, whether removing
 * would leave too few children, whether an insert index is in range, and whether a list is made
 * only of the joint's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Test;

namespace IceTray.Rawser.Remad
{
    internal static class Checker
    {
        /// <summary>move全般での除外済み</summary>
        internal static bool BefoerRawCheck(JointPrime jr, RawBar rw)
        {
            // Null arguments throw; types are compared exactly, so subclasses of the trays or of
            // ChildCube do not match.
            if (jr == null || rw == null) { throw new Exception(); }
            //対応表タイプ
            if (jr.GetType() == typeof(MainTray) || jr.GetType() == typeof(ChildTray))
            {
                if (rw.GetType() == typeof(ChildCube)) { return true; }//渡される時はコンバートされてるから
            }
            return false;
        }

        internal static bool IsCanRemove(JointPrime jr)
        {
            return IsCanRemove(jr, 1);
        }

        internal static bool IsCanRemove(JointPrime jr, int count)
        {
            // Removing count children needs at least count+1, e.g. 3 children allow removing 2 but
            // not 3; a FreeLine may be emptied.
            if (jr.GetRaws(RawsMode.Joint).Count < count + 1)
            {
                if (jr is FreeLine) { return true; }
                return false;
            }
            return true;
        }

        /// <summary>３なら４まで入れられる：入れ替え時は減らしてから足す</summary>
        internal static bool IsCanAddIndex(JointPrime jr, int index)
        {
            if (index < 0) { return false; }
            int lnh = jr.GetRaws(RawsMode.Joint).Count;
            // Valid indexes run from 0 to Count inclusive, e.g. 3 children allow 0 to 3, where 3
            // means append.
            if (lnh < index) { return false; }
            return true;
        }

        internal static bool ChildCheck(JointPrime parent, List<RawBar> cs)
        {
            List<RawBar> ch = parent.GetRaws(RawsMode.Joint);
            foreach (RawBar r in cs)
            {
                // Every raw in cs must be a child of parent; an empty cs returns true.
                if (ch.Contains(r) == false) { return false; }
            }
            return true;
        }
    }
}
