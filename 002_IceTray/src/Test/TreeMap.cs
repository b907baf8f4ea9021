/*
 * Flattens a JointRaw tree into jagged integer lists and formats them as text. A side-joined raw
 * gives one list per row. Otherwise its children are walked, and nested joints are expanded
 * recursively into the same result.
 */
using System.Collections.Generic;
using IceTray.Raws;
using IceTray.Raws.Joint;

namespace IceTray.Test
{
    /// <summary>
    /// Jagデータ（List＜List!int＞）のマップ関数　置き場
    /// </summary>
    static class TreeMap
    {
        public static List<List<int>> TrayToIntJag(JointRaw item)
        {
            List<List<int>> hList = new List<List<int>>();
            RawSearchInfo sInfo = item.RSInfo(false);
            // Side-joined case: one list per row, holding the Len of each cross raw in that row.
            if (sInfo.IsSideJoin)
            {
                int row = item.RowCount;
                for (int i = 0; i < row; i++)
                {
                    var bars = item.GetCrossRaws(i, sInfo);
                    var list = new List<int>();
                    foreach (var bar in bars)
                    {
                        list.Add(bar.Len);
                    }
                    hList.Add(list);
                }
            }
            else
            {
                var children = item.ViewRaws;
                foreach (var bar in children)
                {
                    if (bar is JointRaw)
                    {
                        var buff = TrayToIntJag(bar as JointRaw);
                        // Rows from a nested joint are appended to the same flat list, so depth is
                        // lost.
                        hList.AddRange(buff);
                    }
                    else
                    {
                        // Any child that is not a joint adds the one-element row [1].
                        hList.Add(new List<int> { 1 });
                    }
                }
            }
            return hList;
        }

        public static string JagToString(List<int> list)
        {
            var xx = new List<List<int>> { list };
            return JagToString(xx);
        }
        public static string JagToString(List<List<int>> list)
        {
            var nn = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
                nn[i] = string.Join(",", list[i]);
            // Numbers are joined by commas and rows by slashes, e.g. [[1,2],[3]] gives "1,2/3". An
            // empty list gives an empty string.
            string h = string.Join("/", nn);
            return h;
        }

    }

}
