/*
 * Changes state values, the stored number and two boolean flags on raws. Each single change
 * reports whether it took effect, and only then does the view refresh. Every setter is read back
 * after writing, and an exception is thrown if the value did not stick. Toggling Open triggers a
 * full reload; other changes only refresh the top view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IceTray.Rawser;
using IceTray.Raws;

namespace IceTray.Act
{
    internal static class StateAction
    {
        //CubeStateOne(RawBar target, StateName stt)
        //CubeStateArray:

        private static void CommonReFree() { IceTop.ReFree(); }

        #region StateName
        /// <summary>
        /// 配列の形でキューブの状態を変える
        /// </summary>
        public static void CubeStateArray(List<RawBar> tank, StateName stt)
        {
            bool b = false;
            foreach (RawBar rw in tank)
            {
                bool isWork = CubeStateOne(rw, stt);
                // b is set once any cube changes; every cube is still processed, and the single
                // refresh happens after the loop instead of once per cube.
                if (isWork == true && b == false) { b = true; }
            }
            if (b) { CommonReFree(); }
        }
        /// <summary>
        /// 一つだけキューブの状態を変える
        /// </summary>
        private static bool CubeStateOne(RawBar target, StateName stt)
        {
            // A cube already in the requested state reports false and causes no refresh.
            if (target.StateCheck(stt) == true) { return false; }
            target.StateChange(stt);
            // An exception is thrown if StateChange did not leave the cube in the requested state.
            if (target.StateCheck(stt) == false) { throw new Exception(); }
            return true;
        }

        #endregion

        #region Number
        //numの数理はRawBar実装で
        //NumberPushはアクトになってからCore分離はまずい・・・

        /// <summary>
        /// 変えたい数値を渡す
        /// </summary>
        public static void NumberPush(RawBar target, int num)
        {
            byte cNum = IceParam.NumbersNumber;
            string gNew = num.ToString();
            // Only the last character of num is used as the new digit, e.g. 37 pushes '7'.
            char pushS = gNew[gNew.Length - 1];
            byte cur = target.Number;
            string before = cur.ToString();
            char[] next = new char[cNum];
            // Keeps at most NumbersNumber-1 leading digits of the current value and appends the
            // new digit; were NumbersNumber 3, current 12 and digit 7 give "127", while current
            // 123 keeps "12" and gives "127" too.
            int take = Math.Min(before.Length, cNum - 1);
            before.CopyTo(0, next, 0, take);
            next[take] = pushS;
            byte gByte = 0;
            string nextNum = new string(next);
            bool isCan = byte.TryParse(nextNum, out gByte);
            // A result that does not parse as a byte, e.g. "256", becomes 0.
            if (isCan == false) { gByte = 0; }
            bool b = Number_Core(target, cur, gByte);
            if (b == true) { CommonReFree(); }
        }

        public static void NumberReset(RawBar target)
        {
            byte cur = target.Number;
            bool b = Number_Core(target, cur, 0);
            if (b == true) { CommonReFree(); }
        }

        private static bool Number_Core(RawBar target, byte current, byte num)
        {
            // An equal value returns false so that no refresh happens; a setter that does not
            // store the value throws.
            if (current == num) { return false; }
            target.Number = num;
            if (target.Number != num) { throw new Exception(); }
            return true;
        }
        #endregion

        #region CubeState

        /// <summary>
        /// Endは一個分ずれてるんだよ! タグだけど
        /// </summary>
        public static void ParaState(RawBar target, Para para)
        {
            bool on = GetPara(target, para);
            // The one-argument form toggles: it reads the flag and asks for the opposite.
            ParaState(target, para, !on);
        }

        public static void ParaState(RawBar target, Para para, bool on)
        {
            bool b = SetPara(target, para, on);
            if (b == true) { ParaAfter(target, para); }
        }
        #endregion

        #region BoolState
        /// <summary>
        /// 重複ならtrueでアクティブ：1カーソル
        /// </summary>
        private static bool SetPara(RawBar target, Para para, bool on)
        {
            bool current = GetPara(target, para);
            // Only CubeActive and Open are supported; any other Para throws, in both setting and
            // reading.
            if (current == on) { return false; }
            if (para == Para.CubeActive) { target.Active = on; }
            else if (para == Para.Open) { target.Open = on; }
            else { throw new Exception(); }
            bool bRes = GetPara(target, para);
            // Reads back after writing and returns whether the flag now holds the requested value.
            return bRes == on;
        }

        private static bool GetPara(RawBar target, Para para)
        {
            if (para == Para.CubeActive) { return target.Active; }
            else if (para == Para.Open) { return target.Open; }
            else { throw new Exception(); }
        }

        private static void ParaAfter(RawBar target, Para para)
        {
            if (para == Para.CubeActive)
            {
                // For CubeActive, OnlyActive runs first, and then the else branch below also
                // refreshes the view.
                RawSub.OnlyActive(target);
            }
            if (para == Para.Open)
            {
                // Toggling Open does a full reload through IceAction instead of a plain refresh.
                IceAction.CommonReload(target);
            }
            else { CommonReFree(); }
        }
        #endregion
    }
}
