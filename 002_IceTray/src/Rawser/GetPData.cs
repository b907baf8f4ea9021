/*
 * Lookups that walk from an item up its Parent chain. NearView and ViewSettable return the nearest
 * match, TopJoint returns the farthest joint, and AddPos combines every Pos along the way. The
 * view getters all go through NearView and return null when no item on the chain has view
 * settings. Every result is returned as object, so callers cast it and must handle null.
 */
using System;
using System.Drawing;
using IceDatas;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Datas;
namespace IceTray.Rawser
{
    /// <summary>
    /// RawBar.GetParentDataの中身。自分か親を辿って見つかったものを返す
    /// </summary>
    internal static class GetPData
    {
        /// <summary>
        /// 一番上にあるJoint(自分も含む)。無ければnull
        /// </summary>
        internal static JointPrime TopJoint(RawBar rw)
        {
            JointPrime top = null;
            // The walk does not stop at the first joint. It keeps overwriting, so the last joint
            // found, nearest the root, is returned.
            for (RawBar r = rw; r != null; r = r.Parent)
            {
                JointPrime jp = r as JointPrime;
                if (jp != null) { top = jp; }
            }
            return top;
        }

        /// <summary>
        /// ビュー設定が効く一番近い要素(自分も含む)
        /// </summary>
        internal static RawBar ViewSettable(RawBar rw)
        {
            for (RawBar r = rw; r != null; r = r.Parent)
            {
                if (r.ViewSettable) { return r; }
            }
            return null;
        }

        /// <summary>
        /// 一番近いViewParams。parentOnlyなら親から探す
        /// </summary>
        internal static object NearView(RawBar rw, bool parentOnly)
        {
            // With parentOnly the item's own ViewSet is skipped, so the result is what the item
            // inherits.
            RawBar r = parentOnly ? rw.Parent : rw;
            for (; r != null; r = r.Parent)
            {
                if (r.ViewSet != null) { return r.ViewSet; }
            }
            return null;
        }

        /// <summary>
        /// 親達のPosを近い順に重ねたもの。自分のPosにPlusすると画面上の位置になる
        /// parentOnlyでないなら自分のPosから重ねる
        /// </summary>
        internal static object AddPos(RawBar rw, bool parentOnly)
        {
            // With parentOnly and no parent, the result is Pos.Default.
            Pos add = Pos.Default;
            RawBar r = parentOnly ? rw.Parent : rw;
            for (; r != null; r = r.Parent)
            {
                // Positions are added nearest first: the item's own Pos unless parentOnly, then
                // each parent's Pos up to the root.
                add = add.Plus(r.Pos);
            }
            return add;
        }

        /// <summary>
        /// Point(未設定ならnull)
        /// </summary>
        internal static object ViewCenter(RawBar rw)
        {
            // This uses the nearest ViewSet, including the item's own.
            ViewParams vp = NearView(rw, false) as ViewParams;
            if (vp == null) { return null; }
            return vp.CenterPointN;
        }

        /// <summary>
        /// Rectangle(未設定ならnull)
        /// </summary>
        internal static object ViewSerect(RawBar rw)
        {
            ViewParams vp = NearView(rw, false) as ViewParams;
            if (vp == null) { return null; }
            return vp.SerectN;
        }

        /// <summary>
        /// 出力サイズ(Size)
        /// </summary>
        internal static object ViewOutSize(RawBar rw)
        {
            // The out size is null when no item on the chain has view params.
            ViewParams vp = NearView(rw, false) as ViewParams;
            if (vp == null) { return null; }
            return vp.OutSize;
        }
    }
}
