/*
 * Writes a raw's image output as numbered PNG files into its output folder. OutPut_Child reads the
 * inherited OutPutData and branches: the "Each" mode recurses into child raws, frame mode renders
 * one image per frame, and the joint path renders one image per joint child. The optional OverCut
 * pass then deletes leftover files that continue the numbering of the last file written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IceDatas;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Forms;
using IceTray.Datas;
using IceTray.Rawser;
using System.Drawing;//New集約可能
using IceTray.Freeze;//New集約可能
using System.Windows.Forms;
using System.IO;

namespace IceTray.Files.Out
{
    static class RangeOut
    {
        /// <summary>
        /// 出力窓ダイアログから呼んで出力処理を開始する関数
        /// </summary>
        /// <param name="rw"></param>
        public static void OutPut_First(RawBar rw)
        {
            // Only this entry point reports a missing or disabled OutData in the status bar; the
            // recursive calls just return.
            if (rw.OutData == null)
            {
                IceForm.State.Text = "出力データが設定されていません";
                return;
            }
            if (rw.OutData.OutMode == OutPutMode.Non)
            {
                IceForm.State.Text = "出力しない設定です";
                return;
            }
            OutPut_Child(rw);
        }
        static void OutPut_Each(RawBar raw)
        {
            if(!raw.IsOutPutEachOK)
            {
                MessageBox.Show("無効なアイテムに「個別に出力」が設定されています");
                return;
            }
            List<RawBar> raws = raw.GetRaws(RawsMode.OutPutEach);
            // If the "Each" list held the raw itself, OutPut_Child would send it straight back
            // into this method, so that case is refused.
            if (raws.Contains(raw))
            {
                MessageBox.Show("EachParentエラー");
                return;
            }
            foreach (RawBar rw in raws)
            {
                OutPut_Child(rw);
            }
        }

        static void OutPut_Child(RawBar rw)
        {
            var od = rw.GetParentData(rw, RawsData.OutData) as OutPutData;
            if (od == null) return;//有り得ません
            // The settings come from GetParentData, so a child without its own OutData uses an
            // ancestor's mode and folder.
            if (od.OutMode == OutPutMode.Non) return;
            if (od.OutMode == OutPutMode.Each)
            {
                OutPut_Each(rw);
                return;
            }
            string FolderName = od.OutFolder;
            if (FolderName == null) { IceForm.State.Text = "出力フォルダが設定されていません"; return; }
            string head = od.FinalHeadName;
            // The raw is renamed to the output head before any file is written.
            rw.Name = od.MyHead;
            IceForm.State.Text = head;
            IceForm.State.Text += "出力";

            Directory.CreateDirectory(FolderName);
            IceImage data = rw.GetParentData(RawsData.Bank) as IceImage;//data.Countは数を上回ることがあるから操作しないように
            object addPos = rw.GetParentData(RawsData.AddPos);
            Pos AddPos;
            if (addPos is Pos) AddPos = (Pos)addPos;
            else AddPos = Pos.Default;
            Size map;
            try
            {
                map = (Size)rw.GetParentData(RawsData.ViewOutSize);
                // A zero or negative size is thrown into the same catch as a missing or non-Size
                // value, which unboxing rejects. All three stop the output with one message.
                if (map.Width < 1 || map.Height < 1) throw new Exception();
            }
            catch
            {
                MessageBox.Show("サイズ取得エラー");
                return;
            }
            if (od.IsFrame)
            {
                Line_Movie(rw, head, FolderName, map, AddPos, data);
            }
            else
            {
                Line_Joint_Prepare(rw, head,FolderName, map, AddPos, data);
            }


            IceForm.State.Text += "プロセス終了";
        }

        static void Line_Movie(RawBar ln, string head, string FolderName, Size map, Pos AddPos, IceImage Data)
        {
            string lastFileDmy = null;
            // Each frame from 0 to Len-1 is rendered. Single-digit counts get a leading zero, so
            // head "a" gives a00.png … a09.png, a10.png.
            for (int i = 0; i < ln.Len; i++)
            {
                int I = i;//レイ全体の値
                IceForm.State.Text += "■";
                IceForm.State.Refresh();
                //カウント生成
                string Count = i.ToString();
                if (Count.Length == 1) Count = "0" + Count;
                lastFileDmy = head + Count;
                lastFileDmy = FolderName + "\\" + lastFileDmy + ".png";
                var dts=new ViewBank();
                var md = new CollectMode(true);
                md.OutPut_Frame = true;
                ln.DataCollect(I, 0, dts.Datas, Data, md);
                dts.Datas.Add(new PosData(AddPos));
                Bitmap b = dts.OutPutImage(map);
                using (var fs = File.Create(lastFileDmy)) { b.Save(fs, System.Drawing.Imaging.ImageFormat.Png); }
                b.Dispose();
            }
            // lastFileDmy is null when Len is 0, and OverCut then does nothing.
            if (OutputForm.OverCut)
            {
                OverCut(lastFileDmy);
            }
        }

        static void Line_Joint(JointRaw main, JointRaw refLine, string head, string FolderName, Size map, Pos AddPos, IceImage Data)
        {
            // Rendering starts at frame 0 for a plain line. For a row, it starts at the reference
            // line's PreFrame.
            int I = main == refLine ? 0 : refLine.PreFrame;
            List<RawBar> data = refLine.GetRaws(RawsMode.Joint);
            int PCount = 0;
            int FCount = 0;
            string lastFileDmy = null;
            foreach (var i in data)
            {
                FCount++;
                IceForm.State.Text += "■";
                IceForm.State.Refresh();
                
                //カウント生成
                if (refLine.IsNotNumberringOutput)
                {
                    lastFileDmy = head;
                }
                else
                {
                    // FCount is incremented before use, so joint files start at 01, not 00 as in
                    // Line_Movie.
                    string Count = FCount.ToString();
                    if (Count.Length == 1) Count = "0" + Count;
                    lastFileDmy = head + Count;
                }
                lastFileDmy = FolderName + "\\" + lastFileDmy + ".png";
                var dts = new ViewBank();
                var md = new CollectMode(true);
                // Each image is framed by SetUnder and SetViewTop markers around the collected
                // data, and the offset is added after them.
                md.OutPut_Center = true;
                dts.Datas.Add(new SetUnder());
                main.DataCollect(I, 0, dts.Datas, Data, md);
                dts.Datas.Add(new SetViewTop());
                dts.Datas.Add(new PosData(AddPos));
                Bitmap b = dts.OutPutImage(map);
                using (var fs = File.Create(lastFileDmy)) { b.Save(fs, System.Drawing.Imaging.ImageFormat.Png); }
                b.Dispose();
                PCount++;
                I += i.Len;
            }
            if (OutputForm.OverCut)
            {
                OverCut(lastFileDmy);
            }
        }
        static void Line_Joint_Prepare(RawBar rw, string head, string FolderName, Size map, Pos AddPos, IceImage Data)
        {
            JointRaw jr = rw as JointRaw;
            if (jr != null)
            {
                JointRaw main = jr;
                JointRaw refLn = jr;
                // A row renders through main, but its file count and frame steps come from the
                // first nested line found by _GetRefLine.
                if (main is JointRaw_Row)
                {
                    refLn = _GetRefLine((JointRaw_Row)main);
                }
                if (refLn == null)
                {
                    IceForm.State.Text += "[joint変換エラー]";
                    return;
                }
                Line_Joint(main, refLn, head, FolderName, map, AddPos, Data);
            }
            else
            {
                IceForm.State.Text += "[joint変換エラー]";
            }
        }
        static JointRaw_Line _GetRefLine(JointRaw_Row row)
        {
            var g = row.GetRaws(RawsMode.Joint);
            if(g.Count>0)
            {
                RawBar fst = g[0];
                // Descends through first children until something other than a row is reached. The
                // result is null when a level is empty or the first child is not a JointRaw_Line.
                if (fst is JointRaw_Row) fst = _GetRefLine((JointRaw_Row)fst);
                return fst as JointRaw_Line;
            }
            return null;        
        }

        static void OverCut(string path)
        {
            if (path == null) return;
            // Deletes the file numbered one past the last written, then the next, stopping at the
            // first gap. Files left by an earlier, longer output are removed.
            for (string name = NextNumFile(path); name != null; name = NextNumFile(name))
            {
                File.Delete(name);
                IceForm.State.Text += "×";
            }
        }

        public static string NextNumFile(string st)
        {
            string dir = Path.GetDirectoryName(st);
            string LastBody = Path.GetFileNameWithoutExtension(st);
            string extension = Path.GetExtension(st);
            // Tries ever shorter suffixes of the name as a number and returns the first
            // incremented candidate that exists. For img09.png: "img09", "mg09" and "g09" fail to
            // parse, then "09" gives img10.png. If that is absent, "9" gives img010.png. The width
            // grows when needed, so "99" becomes "100".
            for (int i = 0; i < LastBody.Length; i++)
            {
                try
                {
                    char[] c = new char[LastBody.Length - i];
                    LastBody.CopyTo(i, c, 0, LastBody.Length - i);
                    int cp = int.Parse(new string(c));
                    cp++;
                    string cps = cp.ToString();
                    // Left-pads the incremented number with zeros to the original digit width, so
                    // "09"+1 becomes "10" and "007"+1 becomes "008".
                    char[] cc = new char[Math.Max(c.Length, cps.Length)];
                    for (int j = 0; j < cc.Length; j++)
                    {
                        "0".CopyTo(0, cc, j, 1);
                    }
                    cps.CopyTo(0, cc, cc.Length - cps.Length, cps.Length);
                    char[] src = new char[i];
                    LastBody.CopyTo(0, src, 0, i);
                    string srcs = new string(src);
                    string rt = dir + "\\" + srcs+new string(cc)+extension;
                    if (File.Exists(rt))
                    {
                        return rt;
                    }

                }
                catch
                {
                }
            }
            return null;
        }

    }
}
