/*
 * Editing actions on items: copying, cutting and pasting a position through IceForm.Clip,
 * selecting the items on view that fall inside a drawn area, and keeping one active child per
 * parent. The clipboard actions work on the item the freezer reports as being operated on, and
 * they do nothing when there is none.
 */
using System;
using System.Drawing;
using IceDatas;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Freeze;
namespace IceTray.Rawser
{
    /// <summary>
    /// The class holds no state of its own; the position clipboard lives in IceForm.Clip.
    /// </summary>
    internal static class RawSub
    {
        /// <summary>
        /// 操作中のアイテムのPosをIceForm.Clipへ。cutなら元はデフォルトに戻す
        /// </summary>
        internal static void PosCopy(Freezer fr, bool cut)
        {
            RawBar op = fr.GetOperate(Para.Operate);
            if (op == null) { return; }

            IceForm.Clip = op.Pos;
            // A cut resets the item to Pos.Default after its Pos has been stored in Clip.
            if (cut) { op.Pos = Pos.Default; }
        }

        /// <summary>
        /// ClipのPosを操作中のアイテムへ。Clipは残るので何度でも貼れる
        /// </summary>
        internal static void PosPaste(Freezer fr)
        {
            // Clip may hold other kinds of objects, and anything that is not a Pos is ignored.
            if (!(IceForm.Clip is Pos)) { return; }
            RawBar op = fr.GetOperate(Para.Operate);
            if (op == null) { return; }

            op.Pos = (Pos)IceForm.Clip;
        }

        /// <summary>
        /// 範囲選択。選択をすべて外してから、表示されているもので範囲にかかるものを選択する
        /// 開いているJointはヘッドで、キューブ・コンポ・閉じているものは中身の矩形で判定
        /// </summary>
        internal static void Select(RawBar top, Rectangle area)
        {
            // Every item GetAllRaws returns, and every compo on those items, is cleared first, so
            // nothing outside the area stays selected.
            foreach (RawBar rw in top.GetAllRaws())
            {
                rw.Selected = false;
                if (rw.Compo != null) { rw.Compo.Selected = false; }
            }

            JointPrime jp = top as JointPrime;
            // A top that is not a joint has no view list, so selection stops after the clearing.
            if (jp == null) { return; }
            Select_Child(jp, area);
        }

        static void Select_Child(JointPrime jp, Rectangle area)
        {
            foreach (RawBar rw in jp.ViewRaws)
            {
                JointPrime child = rw as JointPrime;
                // The children of a closed joint keep their cleared state, because the recursion
                // only enters open joints.
                bool closed = rw.Openable && !rw.Open;
                if (child != null)
                {
                    bool on = area.IntersectsWith(child.HeadRect);
                    if (closed) { on = on || area.IntersectsWith(child.ContRect); }
                    child.Selected = on;
                    if (!closed) { Select_Child(child, area); }
                }
                else
                {
                    // Items that are not joints are tested on their content rectangle only, and
                    // their compo's Selected flag stays cleared.
                    rw.Selected = area.IntersectsWith(rw.ContRect);
                }
            }
        }

        /// <summary>
        /// アクティブになったら同じ親の他の子のアクティブを外す
        /// </summary>
        internal static void OnlyActive(RawBar target)
        {
            // Deactivating an item never changes its siblings.
            if (!target.Active) { return; }
            if (target.Parent == null) { return; }

            // Only the items in the parent's Joint list are cleared.
            foreach (RawBar rw in target.Parent.GetRaws(RawsMode.Joint))
            {
                if (rw != target) { rw.Active = false; }
            }
        }
    }
}
