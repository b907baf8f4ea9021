/*
 * Adjusts a raw before it is inserted into a joint. When the joint is exactly a MainTray or
 * ChildTray, a ChildCube is replaced by a WrapBGLine built by RawConvert. Any other raw, or any
 * other joint, passes through unchanged.
 */
using System;
using IceTray.Raws;
using IceTray.Raws.Joint;

namespace IceTray.Rawser.Remad
{
    /// <summary>
    /// Changerとの違いはAdd時に動作するかどうか
    /// </summary>
    internal static class Fitter
    {
        /// <summary>来たタイプ同士がカップリング時に使用されるのかどうか返す→無くした</summary>
        internal static bool Check(Type tp, Type tc)
        {
            if (tp == typeof(MainTray) || tp == typeof(ChildTray))
            {
                if (tc == typeof(ChildCube)) { return true; }
            }
            return false;
        }
        /// <summary>喰われる時に入れるジョイントが指定して来たらコンバートする</summary>
        internal static RawBar TryChange(JointPrime jr, RawBar prime)
        {
            //Lineに変換 * ++ ** ---  ！DualCubeもある
            Type jrT = jr.GetType();
            // The joint type is matched exactly, so a subclass of either tray gets no conversion.
            if (jrT == typeof(MainTray) || jrT == typeof(ChildTray))
            {
                return PtnTray(prime);
            }
            else { return prime; }
        }

        /// <summary>渡されたらType型で分岐するように設定したんだった</summary>
        private static RawBar PtnTray(RawBar prime)
        {
            //タイプチェンジ
            ChildCube nc = prime as ChildCube;
            // The raw is tested with as, so subclasses of ChildCube are converted too.
            if (nc != null)
            {
                return RawConvert.BGLine_FromCube(nc);
            }
            //なにもせず
            return prime;
        }
    }
}
