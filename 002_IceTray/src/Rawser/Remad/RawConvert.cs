/*
 * Builds new raw structures from existing ones. Each conversion creates the target container,
 * copies the shared container fields with RawCopy, then creates a fresh child for each source
 * child and copies Pos, state and Len into it with CubeCopy, so the source objects are never
 * placed in the new tree. The Change methods instead put a newly built line on IceForm.Free and
 * refresh it with Freeze.
 */
using System;
using System.Collections.Generic;

using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.Raws.Test;
using IceTray.Raws.OldLines;

namespace IceTray.Rawser.Remad
{
    /// <summary>
    /// 転換したときに初めて生じるフレームやデータ入力
    /// </summary>
    internal static class RawConvert
    {
        //データレイヤーの受け渡し
        /// <summary>LineをDuelLineにする</summary>
        public static DualLine Dual_FromLine(NewLine ln)
        {
            DualLine nln = new DualLine(new List<RawBar>());
            RawCopy(nln, ln);
            List<RawBar> ra = ln.GetRaws(RawsMode.Joint);
            foreach (RawBar rw in ra)
            {
                DualCube rbb = new DualCube();
                // The child is attached before its fields are copied; DualCube_FormCubeBox and
                // DualCube_FromSCube copy first and attach afterwards.
                nln.AddJoinn(rbb);
                CubeCopy(rbb, rw);
            }
            return nln;
        }
        /// <summary>BoxTableをDuelLineにする</summary>
        public static DualLine Dual_FromBoxL(BoxTable ln)
        {
            DualLine nln = new DualLine(new List<RawBar>());
            RawCopy(nln, ln);
            List<RawBar> ra = ln.GetRaws(RawsMode.Joint);
            // The foreach casts each child to CubeBox, so any other child type throws
            // InvalidCastException.
            foreach (CubeBox rw in ra)
            {
                DualCube rbb = new DualCube();
                nln.AddJoinn(rbb);
                CubeCopy(rbb, rw);
            }
            return nln;
        }
        /// <summary>BoxをDuelCubeにする</summary>
        public static DualCube DualCube_FormCubeBox(CubeBox ln)
        {
            DualCube nln = new DualCube(0);
            RawCopy(nln, ln);
            List<RawBar> ra = ln.GetRaws(RawsMode.Joint);
            foreach (RawBar rw in ra)
            {
                // Children that are JointRaw become nested Line_ForDual lines of MainCubes; every
                // other child becomes a Cube_ForDual, which gives a two-level result.
                JointRaw jr = rw as JointRaw;
                if (jr != null)
                {
                    Line_ForDual l4d = DualCube_FromSCube(jr);
                    nln.AddJoinn(l4d);
                }
                else
                {
                    Cube_ForDual c4d = new Cube_ForDual();
                    CubeCopy(c4d, rw);
                    nln.AddJoinn(c4d);
                }
            }
            return nln;
        }

        private static Line_ForDual DualCube_FromSCube(JointRaw jr)
        {
            Line_ForDual l4d = new Line_ForDual(0);
            RawCopy(l4d, jr);
            List<RawBar> ra = jr.GetRaws(RawsMode.Joint);
            foreach (RawBar rw in ra)
            {
                MainCube c4d = new MainCube();
                CubeCopy(c4d, rw);
                l4d.AddJoinn(c4d);
            }
            return l4d;
        }
        /// <summary>テーブルの分析</summary>
        public static NewLine Line_FromTable(JointRaw_Table ln)
        {
            NewLine nln = new NewLine(0);
            RawCopy(nln, ln);
            List<RawBar> ra = ln.GetRaws(RawsMode.Joint);
            foreach (RawBar rw in ra)
            {
                MainCube rbb = new MainCube();
                nln.AddJoinn(rbb);
                CubeCopy(rbb, rw);
            }
            return nln;
        }
        /// <summary>Cubeが来たら新レイヤーへ</summary>
        public static WrapBGLine BGLine_FromCube(ChildCube cb)
        {
            ChildCube new1 = new ChildCube();
            new1.StateCopy(cb, true, false);
            WrapBGLine ip = new WrapBGLine(new1);
            RawCopy(ip, cb);
            // The shared fields and Invisible are carried over. The wrapper holds a new ChildCube
            // with the original's state and length; its Pos stays on the wrapper alone.
            ip.Invisible = cb.Invisible;
            return ip;
        }

        //同種間移動
        /// <summary>LineをLineに</summary>
        public static NewLine ToLine_Copy(NewLine ln)
        {
            NewLine nln = new NewLine(0);
            RawCopy(nln, ln);
            List<RawBar> ra = ln.GetRaws(RawsMode.Joint);
            foreach (RawBar rw in ra)
            {
                MainCube rbb = new MainCube();
                nln.AddJoinn(rbb);
                CubeCopy(rbb, rw);
            }
            return nln;
        }
        /// <summary>キューブをキューブに</summary>
        public static MainCube Cube_Copy(CubePrime cb)
        {
            MainCube bb = new MainCube();
            CubeCopy(bb, cb);
            return bb;
        }

        //RawBarの受け渡し
        //共通
        private static void RawCopy(RawBar create, RawBar prime)
        {
            // RawCopy carries container-level data only (Pos, source, output and pallet info); Len
            // and state come from CubeCopy.
            create.Pos = prime.Pos;
            create.ThisSource = prime.ThisSource;
            create.OutData = prime.OutData;
            create.ThisPalletInfo = prime.ThisPalletInfo;
        }
        //ただのキューブ間用
        private static void CubeCopy(RawBar create, RawBar prime)
        {
            create.Pos = prime.Pos;
            // The cast throws if prime is not a RawPrime.
            create.StateCopy((RawPrime)prime);
            create.Len = prime.Len;
        }

        /// <summary>
        /// Open側のLine群を変える 本体
        /// </summary>
        /// <param name="ln"> デフォと思われる </param>
        public static void ChangeOpenLine(OldLine ln)
        {
            // The old line is wrapped in an OpenLine that keeps its LoadFile and ViewSet, and it
            // replaces the raw shown in IceForm.Free.
            OpenLine ra = new OpenLine(ln);
            ra.LoadFile = ln.LoadFile;
            ra.ViewSet = ln.ViewSet;
            IceForm.Free.Raw = ra;//ip or ra
            IceForm.ReFree(OnView.ViewReflect.Freeze);
        }
        /// <summary>
        /// 既存列をNewLineに転換
        /// </summary>
        /// <param name="ln">デフォ</param>
        public static void ChangeNewLine(OldLine ln)//そもそもパラだけならNewLineにしなくて良いと思います
        {
            NewLine fu = new NewLine(ln);
            // The old line becomes a NewLine that is the first child of a new MainTray.
            MainTray ra = new MainTray(fu);
            ra.LoadFile = ln.LoadFile;
            ra.ViewSet = ln.ViewSet;
            IceForm.Free.Raw = ra;//ip or ra
            IceForm.ReFree(OnView.ViewReflect.Freeze);
        }
        public static void ChangeNewLine(OpenLine ln)
        {
            List<RawBar> datas = ln.datas;
            MainTray newLine = null;
            List<RawBar> Rowl = new List<RawBar>();
            // Only items whose type is exactly OldLine are converted; TopOnLine, Ray and any other
            // type are dropped.
            foreach (RawBar fo in datas)
            {
                Type t = fo.GetType();
                if (t == typeof(TopOnLine)) { }
                else if (t == typeof(OldLine)) { Rowl.Add(new NewLine((OldLine)(object)fo)); }
                else if (t == typeof(Ray)) { }
            }
            //nulllは誰か→スマン最初で入れ忘れたから裾尾センシング
            foreach (RawBar rw in Rowl)
            {
                // The first converted line goes to the MainTray constructor and the rest are
                // appended, e.g. 3 OldLines give one constructor call and two AddJoinn calls; with
                // none, an empty MainTray is made below.
                if (newLine == null) { newLine = new MainTray(rw); }
                else { newLine.AddJoinn(rw); }
            }
            if (newLine == null) { newLine = new MainTray(); }
            //保存
            newLine.Pos = ln.Pos;
            newLine.OutData = ln.OutData;
            newLine.LoadFile = ln.LoadFile;
            newLine.ViewSet = ln.ViewSet;
            IceForm.Free.Raw = newLine;//ip or ra
            IceForm.ReFree(OnView.ViewReflect.Freeze);
        }
    }
}
