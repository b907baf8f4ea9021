/*
 * Thin wrappers that turn an insert, exchange or length request on a joint into a call on
 * IceAction. That call checks the request, changes the joint and reloads the view. Inserts work
 * out a position first: 0 for the top, the current child count for the end, or a caller-given
 * index. Exchange overloads wrap single raws into one-element lists so that every variant ends in
 * the same list-based call. AddLoad is the exception and writes to the joint directly.
 */
using System.Collections.Generic;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;

namespace IceTray.Act
{
    //ちょっと自信がない・・・

    /// <summary>
    /// nullはないことを確認すべきの他、ドッキングしてなかったらドッキングしてから投げる
    /// </summary>
    internal static class ActRigger
    {
        /// <summary>
        /// ジョイントトップに追加
        /// </summary>
        public static void AddTop(JointPrime jr, RawBar target)
        {
            // Index 0 puts the target ahead of every existing child; AddRaw still runs its own
            // type and index checks and reloads only if the insert succeeds.
            IceAction.AddRaw(jr, target, 0);
        }
        /// <summary>
        /// ジョイントの末端に追加
        /// </summary>
        public static void AddBottom(JointPrime jr, RawBar target)
        {
            // The child count is used as the index so the raw goes after the last child, e.g. with
            // 3 children the index is 3, which IsCanAddIndex accepts as the upper bound.
            int topIndex = jr.GetRaws(RawsMode.Joint).Count;
            IceAction.AddRaw(jr, target, topIndex);
        }
        /// <summary>
        /// ジョイントの末端に追加(Joinner用)
        /// </summary>
        public static void AddLoad(JointPrime jr, RawBar target)
        {
            int topIndex = jr.GetRaws(RawsMode.Joint).Count;
            // Unlike AddBottom, this goes straight to AddJoinner with no RawCheckAll, index check,
            // Fitter conversion or reload.
            jr.AddJoinner(target, topIndex);
        }
        /// <summary>
        /// indexを指定し規定サイズの同じものを追加する
        /// </summary>
        public static void DefaultInsert(JointPrime jr, int index)
        {
            RawBar target = GetDefaultPlus(jr, index);
            // The type gate is checked here before inserting, and AddRaw checks it once more.
            if (jr.RawCheckAll(target) == true)
            {
                IceAction.AddRaw(jr, target, index);
            }
        }
        /// <summary>
        /// createできなかったらdueするから
        /// </summary>
        private static RawBar GetDefaultPlus(JointPrime jr, int refIndex)
        {
            RawBar target = jr.GetDefaultRaw();
            return target;
        }

        /// <summary>
        /// New
        /// </summary>
        public static void ExcStart(JointPrime target, RawBar rem, RawBar add)
        {
            // Both sides are wrapped into one-element lists so all four overloads end in the
            // list/list version.
            ExcStart(target, new List<RawBar>() { rem }, new List<RawBar>() { add });
        }
        /// <summary>
        /// New:remの後にaddsを入れる
        /// </summary>
        public static void ExcStart(JointPrime target, RawBar rem, List<RawBar> adds)
        {
            ExcStart(target, new List<RawBar>() { rem }, adds);
        }
        /// <summary>
        /// New
        /// </summary>
        public static void ExcStart(JointPrime target, List<RawBar> rems, RawBar add)
        {
            ExcStart(target, rems, new List<RawBar>() { add });
        }
        /// <summary>
        /// New
        /// </summary>
        public static void ExcStart(JointPrime target, List<RawBar> rems, List<RawBar> adds)
        {
            // ExchangeRaw reloads only when the exchange reports success.
            IceAction.ExchangeRaw(target, rems, adds);
        }
        /// <summary>
        /// オーバーロード
        /// </summary>
        public static void LenChange(RawBar rw, bool plus)
        {
            // true maps to +1 and false to -1.
            int dif = plus ? 1 : -1;
            LenChange(rw, dif);
        }
        /// <summary>
        /// 1つだけ変える
        /// </summary>
        public static void LenChange(RawBar rw, int dif)
        {
            // The new length is the current Len plus dif, e.g. 4 and -1 give 3; LenJust reloads
            // only if the stored Len actually differs afterwards.
            int len = rw.Len + dif;
            IceAction.LenJust(rw, len);
        }
    }
}
