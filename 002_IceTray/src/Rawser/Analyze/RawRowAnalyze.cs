/*
 * Measures a bar as a stack of rows. RowLengths is the core: a plain bar is one row as tall as its
 * height. A joint bar stacks its children's rows, or, when its children sit side by side, takes
 * the rows of its child with the most rows. The other methods turn that list into a total height,
 * a row's top offset or a row count, with FreezeSize.SpaceH as the gap between rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IceTray.Freeze;
using IceTray.Raws;
using IceTray.Raws.Joint;

namespace IceTray.Rawser.Analyze
{
    //マウス位置と距離
    static class RawRowAnalyze
    {
        //合計高さを戻す
        public static int GetHeight(RawBar rw)
        {
            // RowLengths never returns an empty list, because joint bars fall back to a single
            // row.
            List<int> lens = RowLengths(rw);
            if (lens.Count == 0) { throw new Exception(); }

            int ret = 0;
            for (int i = 0; i < lens.Count; i++) {
                ret += lens[i];
            }
            //行の間に出来る隙間
            int sp = FreezeSize.SpaceH * (lens.Count - 1);
            // Gaps lie only between rows, so n rows add n-1 gaps. For example, rows [20,30] with a
            // gap of 4 give 20+30+4 = 54.
            ret += (sp);
            return ret;
        }

        //一致する行のポイント 戻す
        public static int DrawHeightPoint(RawBar rw, int r)
        {
            List<int> lens = RowLengths(rw);
            int sp = FreezeSize.SpaceH;
            // The row index is clamped into range before summing. For rows [20,30] and a gap of 4,
            // row 1 gives 24, row 5 is clamped to 1 and also gives 24, and a negative row gives 0.
            r = Revision(r, lens.Count, true, true);

            int ret = 0;
            for (int i = 0; i < r; i++) {
                ret += lens[i] + sp;
            }
            return ret;
        }



        /// <summary>
        /// 最大列数の立体の、それに対する行を戻す。フル列算出を含むか。
        /// </summary>
        /// <param name="raws">このコンポジット下のクロスでないバー</param>
        public static RawBar GetMaxRowItem(List<RawBar> raws, bool vFull = false)
        {
            RawBar rtn = null;
            int max = 0;
            foreach (RawBar rw in raws) {
                int cc = RowCount(rw, vFull);
                // The strict comparison keeps the first of equal candidates. An empty list yields
                // null, since every bar has at least one row.
                if (max < cc) {
                    max = cc;
                    rtn = rw;
                }
            }
            return rtn;
        }

        //行数を返す
        public static int RowCount(RawBar rw, bool vFull = false)
        {
            List<int> lens = RowLengths(rw, vFull);
            return lens.Count;
        }


        //長さをすべて返す
        public static List<int> RowLengths(
            RawBar rw, bool vFull = false)
        {
            // vFull chooses whether a joint bar is measured over all its children or only the
            // visible ones.
            JointRaw jr = rw as JointRaw;
            if (jr != null) {
                List<int> ret = RowLengths_Core(jr, vFull);
                if (ret == null) {
                    // A joint bar with nothing to measure counts as one row of 50.
                    return new List<int>() { 50 };
                }
                return ret;
            }
            return new List<int>() { rw.ThisHeight };
        }


        private static List<int> RowLengths_Core(JointRaw jr, bool vFull)
        {
            List<RawBar> raws = (vFull) ? jr.FullRaws : jr.ViewRaws;
            // Side-by-side children share their rows, so the child with the most rows sets the row
            // layout.
            if (jr.SideJoin) {
                RawBar re = GetMaxRowItem(raws, vFull);
                if (re == null) { return null; }
                //サイドの場合は最大行を返す
                return RowLengths(re, vFull);
            }
            else {
                if (raws.Count < 1) { return null; }
                // Stacked children follow one another. For example, children with rows [20] and
                // [30,10] give [20,30,10].
                List<int> ret = new List<int>();
                foreach (RawBar re in raws) {
                    ret.AddRange(RowLengths(re, vFull));
                }
                if (ret.Count == 0) { return null; }
                return ret;
            }
        }


        //補正
        private static int Revision(int index, int len, bool inCut, bool outCut)
        {
            // An empty range always maps to 0.
            if (len == 0) { return 0; }
            if (inCut) {
                if (index < 0) { index = 0; }
            }
            if (outCut) {
                if (len - 1 < index) { index = len - 1; }
            }
            return index;
        }

    }




}
