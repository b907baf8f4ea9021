/*
 * Rearranges the child list of a JointPrime in three ways: it splits a MainCube in two, replaces
 * some items with another list, or moves one item within a list or between lists. Each operation
 * first runs a precheck that returns false before anything changes. After that, each add or remove
 * step returns false at the first failure, and steps already done stay done. ExcCore inserts
 * before it removes. MoveCore removes before it inserts, so it shifts the insert index when the
 * removal shortens the target list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Test;
using IceTray.Rawser.Analyze;

namespace IceTray.Rawser.Remad {
    /// <summary>
    /// JointPrimeの移動を制御
    /// </summary>
    internal static class ExMove {

        /// <summary>
        /// The clone gets the length left after amari and the original's state, and goes right
        /// after the original; cb keeps amari as SecretLen. For example, Len 10 with amari 3 gives
        /// a clone of Len 7.
        /// </summary>
        internal static bool Split(JointPrime target, MainCube cb, int amari) {
            int index = 0;
            if(!Split_PreCheck(target, cb, amari, ref index)) {
                return false;
            }

            MainCube clone = new MainCube();
            clone.Len = cb.Len - amari;
            clone.StateCopy(cb);
            cb.SecretLen = amari;

            return target.AddJoinn(clone, index + 1);
        }
        /// <summary>
        /// Rejects a zero amari and a cube missing from the joint list; index is written only on
        /// success.
        /// </summary>
        internal static bool Split_PreCheck(JointPrime target, MainCube cb, int amari, ref int index) {
            if(amari == 0) {
                return false;
            }
            int current = target.GetRaws(RawsMode.Joint).IndexOf(cb);
            if(current < 0) {
                return false;
            }
            index = current;

            return true;
        }

        #region ExCore
        /// <summary>
        /// rems列の一つか複数を位置に合わせてadds列で置き換える
        /// </summary>
        /// <param name="target"></param>
        /// <param name="rems"></param>
        /// <param name="adds"></param>
        internal static bool ExcCore(JointPrime target, List<RawBar> rems, List<RawBar> adds) {
            if(!Ex_PreChecks(target, rems, adds, null)) {
                return false;
            }
            // Inserting at one fixed index pushes earlier inserts down, so the list is reversed
            // first: for [A,B,C] at 2, inserting C, then B, then A leaves A,B,C in order.
            int index = GetAddIndex(target, rems);
            List<RawBar> addList = GetReverse(adds);
            foreach(RawBar add in addList) {
                if(!target.AddJoinner(add, index)) {
                    return false;
                }
            }

            // Removal runs after every insert, so positions found by GetAddIndex stay valid while
            // inserting.
            foreach(RawBar rem in rems) {
                if(!target.RemoveJoint(rem)) {
                    return false;
                }
            }
            return true;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        /// <summary>
        /// target列がrems列を含むか、addPがadds列を含みその数だけ取り除けるかチェック
        /// addPがnullの場合adds側のチェックは行わない
        /// </summary>        
        private static bool Ex_PreChecks(JointPrime target, List<RawBar> rems, List<RawBar> adds, JointPrime addP) {

            if(target == null) {
                return false;
            }
            if(rems == null) {
                return false;
            }
            if(adds == null) {
                return false;
            }

            if(!Checker.ChildCheck(target, rems)) {
                return false;
            }

            // ExcCore passes null here, so only the rems side is checked there.
            if(addP != null) {
                if(!Checker.ChildCheck(addP, adds)) {
                    return false;
                }
                if(!Checker.IsCanRemove(addP, adds.Count)) {
                    return false;
                }
            }
            return true;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        /// <summary>
        /// rems列が複数の場合置き換え列を挿入する座標をrems内で最も浅い座標になるように返す
        /// </summary>
        private static int GetAddIndex(JointPrime target, List<RawBar> rems) {
            List<RawBar> rawsList = target.GetRaws(RawsMode.Joint);
            // Starting at Count means an empty rems list appends to the end; otherwise the
            // smallest position wins, so rems at 5 and 3 give 3.
            int result = rawsList.Count;
            foreach(RawBar rem in rems) {
                int index = rawsList.IndexOf(rem);
                if(index < result) {
                    result = index;
                }
            }
            // IndexOf returns -1 for an item that is not in the list, which makes the result
            // negative and throws here.
            if(result < 0) {
                throw new Exception();
            }
            return result;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        /// <summary>
        /// 置き換えるリストを逆順に受け取る
        /// </summary>        
        private static List<RawBar> GetReverse(List<RawBar> adds) {
            // ToList makes a new list, so the caller's adds keep their order.
            List<RawBar> result = adds.ToList<RawBar>();
            result.Reverse();
            return result;
        }
        #endregion
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー

        #region MoveCore
        /// <summary>
        /// JointRawの移動動作のコア部分。位置合わせ調整を行いtarget列にある指定位置にcatを移動させる。
        /// </summary>
        internal static bool MoveCore(JointPrime target, int index, RawBar cat, JointPrime catP) {
            // A null source list means the item moves within target.
            if(catP == null) {
                catP = target;
            }

            if(!Move_PreCheck(target, index, cat, catP)) {
                return false;
            }

            // Within one list, moving later to index Count would go past the end once cat is
            // removed, so it becomes Count - 1. For example, 4 items with cat at 1 and insert 4
            // give 3, which appends after the removal. Other later positions are not shifted.
            if(Move_IsInsideJustCount(target, catP, index, cat)) {
                index--;
            }

            if(!catP.RemoveJoint(cat)) {
                return false;
            }
            if(!target.AddJoinner(cat, index)) {
                return false;
            }
            return true;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static bool Move_PreCheck(JointPrime target, int index, RawBar cat, JointPrime catP) {

            if(target == null) {
                return false;
            }
            if(cat == null) {
                return false;
            }
            if(catP == null) {
                return false;
            }

            if(!target.RawCheckAll(cat)) {
                return false;
            }
            if(!Checker.ChildCheck(catP, new List<RawBar>() { cat })) {
                return false;
            }
            // All of these checks run before anything is removed, so IsCanAddIndex sees the target
            // list at its full length.
            if(!Checker.IsCanRemove(catP)) {
                return false;
            }
            if(!Checker.IsCanAddIndex(target, index)) {
                return false;
            }
            return true;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        /// <summary>新しい挿入点が現在と同じ列にあり、かつ現在の位置より後ろである時true</summary>
        private static bool Move_IsInsideUpper(JointPrime target, JointPrime catP, int insert, int current) {
            if(target != catP) {
                return false;
            }
            if(current < insert) {
                return true;
            }

            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        /// <summary>
        /// 移動する点が現在の位置は除いて最下部まで移動したとき
        /// </summary>
        private static bool Move_IsInsideJustCount(JointPrime target, JointPrime catP, int insert, RawBar cat) {
            // Throws if cat is not in catP's joint list.
            int current = catP.GetRaws(RawsMode.Joint).IndexOf(cat);
            if(current < 0) {
                throw new Exception();
            }
            if(!Move_IsInsideUpper(target, catP, insert, current)) {
                return false;
            }
            if(target.GetRaws(RawsMode.Joint).Count == insert) {
                return true;
            }
            return false;
        }
        #endregion
    }
}
