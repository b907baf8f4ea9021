/*
 * Turns a vertical offset into a row index within a bar. It uses the row heights and the fixed gap
 * between rows from RawRowAnalyze for pixel offsets, or the children's row counts for
 * GetRow_Complete.
 */
using System.Collections.Generic;

using IceTray.Raws;
using IceTray.Freeze;

namespace IceTray.Rawser.Analyze
{
    static class FramePointAnalyze
    {
        public static int GetRow(RawBar rw, int Y)
        {
            List<int> ints = RawRowAnalyze.RowLengths(rw);
            int space = FreezeSize.SpaceH;

            int r = DarumaDrop(ints, Y, space);
            return r;
        }


        //行
        private static int DarumaDrop(List<int> ints, int Any, int space)
        {
            // Starts at -1 and subtracts each row plus a gap until the offset goes negative. For
            // rows [20,30] and gap 4, an offset of 10 gives 0, 22 (in the gap) gives 0, 30 gives
            // 1, 60 gives 2 (one past the last row), and any negative offset gives -1.
            int result = -1;
            foreach (int z in ints) {
                if (Any < 0) { break; }
                Any -= (z + space);
                result++;
            }
            if (0 < Any) { result++; }
            return result;
        }

        //マップで使用
        public static MapPoint GetRow_Complete(RawBar rw, int any)
        {
            // Walks the view rows down by each child's row count; past the last row gives the
            // child count.
            MapPoint ret = new MapPoint();
            // A negative offset returns -1 at once, without walking the children.
            if (any < 0) {
                ret.RowIndex = -1;
                return ret;
            }
            List<RawBar> raw = rw.ViewRaws;

            for (int i = 0; i < raw.Count; i++) {
                RawBar r = raw[i];
                int rc = r.RowCount;
                if (any < rc) { ret.RowIndex = i; return ret; }
                any -= rc;
            }
            ret.RowIndex = raw.Count;
            return ret;
        }


    }
}
