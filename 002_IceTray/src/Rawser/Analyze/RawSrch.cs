/*
 * Finds which bar in a list a given distance falls on, and how far into that bar it lands. The
 * distance can be measured in rows or in frame length. RawSrch2 uses the row version to walk down
 * stacked joint bars until it reaches the bars crossing a given row, adding up the lead-in frames
 * of every nested joint bar it passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Freeze;

using System.Drawing;

namespace IceTray.Rawser.Analyze
{
    //インデックスをくわえる
    static class RawSrch
    {
        //クロスが含まれないバー 戻す
        public static int Row(
            List<RawBar> Raws, int Any, bool inSet, out int amari)
        {
            // Row steps by each bar's row count, while Index steps by its frame length.
            Point p = VectorSearch(Raws, Any, inSet, false);
            amari = p.Y;
            return p.X;
        }

        /// <summary>
        /// クロスが含まれるバー 戻す
        /// </summary>
        public static int Index(
            List<RawBar> Raws, int Any, bool inSet, out int amari)
        {
            Point p = VectorSearch(Raws, Any, inSet, true);
            amari = p.Y;
            return p.X;
        }



        /// <summary>
        /// 引数の距離にもっとも近いボックスのIndex,位置 両方を戻す
        /// </summary>
        public static Point VectorSearch(
            List<RawBar> Raws,
            int Any, bool inSet, bool side)
        {
            // X is the bar index and Y the offset into it. With inSet, out-of-range distances are
            // clamped onto the first or last bar. Without it, X = -1 marks a distance before the
            // start and X = -2 a distance past the end, with Y giving the overshoot.
            if (Any < 0) {
                if (inSet) { return new Point(0, 0); }
                return new Point(-1, -Any);
            }
            int before = 0;
            int len = 0;

            foreach (RawBar rw in Raws) {
                if (side) { len = rw.Len; }
                else { len = rw.RowCount; }

                // For lengths [5,3], a distance of 6 gives (1,1). A distance of 9 gives (1,2) with
                // inSet and (-2,2) without it.
                if (Any < len) {
                    return new Point(before, Any);
                }
                Any = Any - len;
                before++;
            }
            // Uses the last bar's length, so the position lands on its final unit; an empty list
            // gives (-1,-1).
            if (inSet) { return new Point(Raws.Count - 1, len - 1); }
            return new Point(-2, Any + 1);
        }

    }



    static class RawSrch2
    {

        //フレーム長さを戻す
        public static List<int> CubeLength(
            JointRaw jr, int y, ref int pre)
        {
            List<RawBar> rws =
                GetCrossCubes(jr, y, ref pre);
            List<int> lens = rws.Select(rw => rw.Len).ToList();

            return lens;
        }


        /// <summary>
        /// 指定したところに位置する、クロスの立体を探す
        /// </summary>
        public static List<RawBar> GetCrossCubes(
            JointRaw jr, int y, ref int pre, bool isTop = true)
        {
            // The top-level bar's own lead-in is not added; each nested joint bar reached by the
            // recursion adds its PreFrame to pre.
            if (!isTop) { pre += jr.PreFrame; }

            //横のジョイントなら。
            if (jr.SideJoin) {
                List<RawBar> ret = new List<RawBar>();

                // A side joint hands the row straight to its own crossing search over the visible
                // children.
                RawSearchInfo rsi = jr.RSInfo(false);  //views
                List<RawBar> crs = jr.GetCrossRaws(y, rsi);
                ret.AddRange(crs);
                return ret;
            }
            int amari;
            List<RawBar> raws = jr.ViewRaws;
            // With inSet, the row is clamped into the visible children, and amari is the row
            // offset inside the chosen child.
            int row = RawSrch.Row(raws, y, true, out amari);

            JointRaw cr = raws[row] as JointRaw;
            if (cr == null) {
                return new List<RawBar>() { raws[row] };
            }
            // Recurses with the row made relative to that child.
            return GetCrossCubes(cr, amari, ref pre, false);
        }

    }


}
