/*
 * Post-processing run on a bar tree after loading or after an action. Care first makes sure every
 * joint level holds at least one bar. Then, for the top's direct children, it copies each
 * BoxTable's open state to its children and asks SynchroSystem to synchronise parallel tables.
 * Finally it rebuilds the sub-lines of DualLine bars.
 */
using System.Collections.Generic;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.Act;

namespace IceTray.Rawser.Control
{
    static class RawAfter
    {

        #region メソッド

        /// <summary>
        /// 初期読み込み後処理
        /// </summary>
        /// <param name="rw"></param>
        internal static void LoadAfter(RawBar rw)
        {
            JointPrime jp;
            if ((jp = rw as JointPrime) != null)
            {
                // ActPtn.Other is one of the patterns SynchroCheck accepts, so a freshly loaded
                // tree gets its parallel tables synchronised.
                Care(jp, jp, ActPtn.Other);
            }
        }


        /// <summary>
        /// アクションによって変化した要素と階層を、
        /// ケアすべきレイヤーまでパスしてく。
        /// </summary>
        /// <param name="top"></param>
        /// <param name="changed"></param>
        /// <param name="ptn"></param>
        internal static void Care(JointPrime top, RawBar changed, ActPtn ptn)
        {
            //空な場合は挿入
            EmptyCheck(top);

            //テーブル
            TableCheck(top, changed, ptn);
        }

        /// <summary>
        /// 抜けすぎてバーが生成されない場合に生成する。
        /// 恐らく操作してもバーが無い状態に抜けてしまった場合にここに入る。
        /// </summary>
        /// <param name="top"></param>
        static void EmptyCheck(JointPrime top)
        {
            // A level with no bars gets its default bar, and the list is fetched again so the
            // recursion also visits the inserted bar.
            List<RawBar> rws = top.GetRaws(RawsMode.Joint);
            if (rws.Count == 0)
            {
                var r = top.GetDefaultRaw();
                top.AddJoinn(r);
            }

            rws = top.GetRaws(RawsMode.Joint);
            foreach (RawBar raw in rws)
            {
                var j = raw as JointRaw;
                if (j != null)
                {
                    // Recursion reaches every nested JointRaw, unlike TableCheck, which looks only
                    // at top's direct children.
                    EmptyCheck(j);
                }
            }
        }

        static void TableCheck(JointPrime top, RawBar changed,ActPtn ptn)
        {
            List<RawBar> rws = top.GetRaws(RawsMode.Joint);
            foreach (RawBar raw in rws)
            {
                BoxTable bt;
                if ((bt = raw as BoxTable) != null)
                {
                    OpenSynchro(raw);
                }
                SynchroCheck(raw, changed, ptn);
            }
            // Sub-lines are rebuilt in a second pass, so each DualLine is built after all its
            // siblings have been opened and synchronised.
            foreach (RawBar raw in rws)
            {
                DualLine dl = raw as DualLine;
                if (dl != null)
                {
                    dl.SubLinesCreate();
                }
            }
        }


        static void SynchroCheck(RawBar check, RawBar changed, ActPtn ptn)
        {
            var jtb = check as JointRaw_Table;
            if (jtb != null)
            {
                // Only parallel tables are synchronised, and only for Add, Rem or Other; any other
                // pattern leaves them as they are.
                if (jtb.IsParallelRaw)
                {
                    //テーブルに変化が起きた場合は
                    //同期させる
                    if (ptn == ActPtn.Add ||
                    ptn == ActPtn.Rem ||
                    ptn == ActPtn.Other)
                    {
                        SynchroSystem.TableSynchro(jtb, changed, ptn);
                    }
                }
            }
        }

        static void OpenSynchro(RawBar parent)
        {
            bool open = parent.Open;
            List<RawBar> bars = parent.GetRaws(RawsMode.Joint);
            foreach (RawBar cutRaw in bars)
            {
                // Each direct child takes the parent's Open flag; only children whose flag differs
                // are assigned.
                if (cutRaw.Open != open)
                {
                    cutRaw.Open = open;
                }

            }
        }

        #endregion
    }
}
