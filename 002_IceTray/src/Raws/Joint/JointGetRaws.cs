/*
 * Builds the item lists that JointPrime returns for several modes: read order, selected items,
 * items on view, and items output separately. Each method returns a new list, except ReadRaws
 * without train reading, which returns the PreRead list it gets.
 */
using System;
using System.Collections.Generic;
using IceTray.Rawser;
namespace IceTray.Raws.Joint
{
    /// <summary>
    /// JointPrime.GetRawsのモード別のリスト
    /// </summary>
    internal static class JointGetRaws
    {
        /// <summary>
        /// 読み込みの順。バンクから取り出す順(PreRead)と同じでないと番号がずれる。
        /// データ直列なら子の読み込みリストを順に繋げる(DtCollect.TrainPakkageingが子ごとにまとめ直す)
        /// </summary>
        internal static List<RawBar> ReadRaws(JointPrime jp, bool trainReading)
        {
            List<RawBar> pre = jp.GetRaws(RawsMode.PreRead);
            // Without train reading, the PreRead list itself is returned rather than a copy.
            if (!trainReading) { return pre; }

            List<RawBar> rt = new List<RawBar>();
            foreach (RawBar rw in pre)
            {
                // Each child adds its own Read list in PreRead order, so the result is the
                // children's reads joined into one flat sequence.
                rt.AddRange(rw.GetRaws(RawsMode.Read));
            }
            return rt;
        }

        /// <summary>
        /// 中にある選択されたもの全て(自分は含まない)。コンポの選択はその持ち主の選択
        /// </summary>
        internal static List<RawBar> SelectedRaws(JointPrime jp)
        {
            List<RawBar> rt = new List<RawBar>();
            foreach (RawBar rw in jp.GetAllRaws())
            {
                if (rw == jp) { continue; }
                // An item also counts as selected when its compo is read-selected, so selecting a
                // compo selects the item that owns it.
                if (rw.Selected || (rw.Compo != null && rw.Compo.ReadSelected)) { rt.Add(rw); }
            }
            return rt;
        }

        /// <summary>
        /// ViewRawsを辿った表示中のもの全て(自分は含まない)
        /// </summary>
        internal static List<RawBar> ViewsRaws(JointPrime jp)
        {
            List<RawBar> rt = new List<RawBar>();
            foreach (RawBar rw in jp.ViewRaws)
            {
                rt.Add(rw);
                // Each nested joint is followed directly by its own Views list.
                if (rw is JointPrime) { rt.AddRange(rw.GetRaws(RawsMode.Views)); }
            }
            return rt;
        }

        /// <summary>
        /// 個別に出力するもの。縦に並ぶ段はそれぞれ、横に続くものは自分で一本
        /// </summary>
        internal static List<RawBar> OutPut_Each(JointPrime jp, bool isLenStraight)
        {
            // When lengths run straight on, the whole joint is output as one item.
            if (isLenStraight) { return new List<RawBar>() { jp }; }
            return jp.GetRaws(RawsMode.Joint);
        }
    }
}
