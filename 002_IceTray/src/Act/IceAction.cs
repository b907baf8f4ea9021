/*
 * Edit actions on raws and joints: resize, pre-frame shift, add, remove, exchange, move and split.
 * Each action changes the data first and calls CommonReload only when the change really took
 * effect. CommonReload finds the top joint of the changed raw, runs RawAfter.Care with a pattern
 * naming the kind of edit, then reloads the top view through IceTop.LoL.
 */
using System;
using System.Collections.Generic;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using IceTray.Rawser.Remad;
using IceTray.Rawser.Control;
using IceTray.Raws.OldLines;

namespace IceTray.Act
{
    /// <summary>
    /// 基本全部public
    /// </summary>

    /// <summary>
    /// このクラスは、leaseのコードがパクリ元のものが確定した段階で削除の予定であります
    /// 全てのコードは現用動作可能です(大体)
    /// 
    /// nullチェックしてない、管轄外のコードは無いはず
    /// アレはLeaseの頃のもの
    /// 
    /// 重複根本対応する
    /// LにしてもMにしてもどこかに統一して欲しいな
    /// </summary>
    internal static class IceAction
    {
        //cube系：
        //LenJust：レンジ
        //PreFrame：↓を参照

        //MoveRaw

        internal static void CommonReload(RawBar rw)
        {
            // Callers outside this class get the generic ActPtn.Other pattern.
            CommonReload(rw, ActPtn.Other);
        }

        /// <summary>
        /// 全体の再再描
        /// </summary>
        private static void CommonReload(RawBar rw, ActPtn ptn)
        {
            // If no top joint is found, the after-care step is skipped with a debug message, but
            // the view reload below still runs.
            JointPrime jr = GetPData.TopJoint(rw);
            if (jr != null)
            {
                RawAfter.Care(jr, rw, ptn);
            }
            else { IceForm.DebugState("エラー：アフターできなかった"); }
            IceTop.LoL(IceTopElm.TopFree, IceTopOpr.ReLoad);
        }

        #region CubePrime
        //len
        /// <summary>箱の長さを変える</summary>
        public static void LenJust(RawBar rw, int len, bool isRedo = false)
        {
            int oldLen = rw.Len;
            // Len is compared after the assignment, not against the requested value, so a reload
            // happens only when the stored Len really changed.
            rw.Len = len;
            if (rw.Len != oldLen)
            {
                CommonReload(rw, ActPtn.Len);
            }
        }

        /// <summary>プリフレームを変える</summary>
        public static void PreFrame(RawBar rw, int dif, bool isRedo = false)
        {
            int current = rw.PreFrame;
            int next = current + dif;
            // Like LenJust, the stored value is compared after setting it; a real change reloads
            // with the generic pattern.
            rw.PreFrame = next;
            if (rw.PreFrame != current)
            {
                CommonReload(rw);
            }
        }

        #endregion

        #region AboutRaw

        public static void AddRaw(JointPrime jr, RawBar target, int i)
        {
            // The checks run in order: type pairing, then index range, then conversion; a failure
            // at any step returns without touching the joint.
            if (jr.RawCheckAll(target) == false) { return; }

            bool isCanAdd = Checker.IsCanAddIndex(jr, i);
            if (isCanAdd == false) { return; }

            // For tray joints Fitter may replace the target with a wrapper, and the reload then
            // works from that replacement.
            target = Fitter.TryChange(jr, target);
            bool b = jr.AddJoinn(target, i);
            if (b == true) { CommonReload(target, ActPtn.Add); }
        }

        public static void RemoveRaw(JointPrime jr, RawBar target)
        {
            int resultIndex = 0;
            bool b = jr.RemoveJoint(target, ref resultIndex);
            // The reload starts from the joint rather than from target, since target has been
            // taken out of it.
            if (b == true) { CommonReload(jr, ActPtn.Rem); }
        }

        public static void ExchangeRaw(JointPrime jr, List<RawBar> rems, List<RawBar> adds)
        {
            bool b = ExMove.ExcCore(jr, rems, adds);
            // Reloads only when ExcCore reports that the exchange happened.
            if (b == true) { CommonReload(jr); }
        }

        /// <summary>
        /// newはなかったです
        /// </summary>
        public static void MoveRaw(JointPrime target, int index, RawBar cat, JointPrime catP)
        {
            bool b = ExMove.MoveCore(target, index, cat, catP);
            // Reloads from the receiving joint only when MoveCore succeeds.
            if (b == true) { CommonReload(target); }
        }

        public static void Split(JointPrime target, MainCube cat, int amari)
        {
            bool b = ExMove.Split(target, cat, amari);
            // Reloads only when the split succeeds.
            if (b == true) { CommonReload(target); }
        }
        #endregion
    }
}
