using System.Collections.Generic;

using IceTray.Raws;
using IceTray.Freeze;

namespace IceTray.Rawser.Analyze
{
    static class FramePointAnalyze
    {
        /// <summary>
        /// Turns a Y offset inside the bar into a row index, using the same heights and gaps as
        /// drawing.
        /// </summary>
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
            // RowIndex is presumably zero by default on a fresh MapPoint, so this sum then +1
            // gives total view rows, whatever any is once it is not negative.
            MapPoint ret = new MapPoint();
            if (any < 0) {
                ret.RowIndex = -1;
                return ret;
            }
            List<RawBar> raw = rw.ViewRaws;

            for (int i = 0; i < raw.Count; i++) {
                RawBar r = raw[i];
                int rc = r.RowCount;
                ret.RowIndex += rc;
            }
            ret.RowIndex += 1;
            return ret;
        }


    }
}
