/*
 * Handles drops and startup files for the Ice form. A file drop onto the Freezer is first offered
 * to DropStartJudg, which runs an action chosen by extension (".ln" loads a raw through SaveLoad,
 * ".itpd"/".itpn" opens the pallet view). Any other file, and any "IceBlock" payload, is given as
 * a source to the header or the top tray under the drop point. DropStarter keeps accepted
 * command-line paths in the static list tank. SetOne or SetFromCommandLine must fill it before
 * StartOperate runs their actions or GetPalletPath reads the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using IceTray.Forms;
using IceTray.Freeze;
using IceTray.OnView;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using System.Drawing;
using IceTray.Datas.Sc;
using IceTray.Raws.Joint.Table;


namespace IceTray.Files
{
	/// <summary>
	/// Iceフォーム　ドロップ処理クラス
	/// （ファイル起動/パーツドロップ/ShortCutパーツ処理）
	/// </summary>
	static class IceDrop
    {
        /// <summary>
        /// フォームへドラッグ通知するデータが受け入れ可能か否
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        internal static bool CheckArgs(DragEventArgs e)
        {
            // File lists and "IceBlock" payloads are accepted. Every other format, "water"
            // included, is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) return true;
            if (e.Data.GetDataPresent("IceBlock")) return true;
            if (e.Data.GetDataPresent("water")) return false;
            //不明
            return false;
        }

        /// <summary>
        /// Freeze内へのドロップ関数
        /// </summary>
        /// <param name="e"></param>
        internal static bool FreezeDrop(Freezer fr, DragEventArgs e)
        {
            bool rt = false;
            // A file list wins over an "IceBlock" payload when both are present. The result is
            // false when neither is present.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string path = GetPath(e);
                if (path == null) return false;
                rt=FreezeDrop_File(fr, e, path);//ファイル
            }
            else if(e.Data.GetDataPresent("IceBlock"))
            {
                object path = e.Data.GetData("IceBlock");
                if (path == null) return false;
                rt = RawDrop_ScObject(fr, e, path);//ソースドロップ
            }
            return rt;
        }

        private static string GetPath(DragEventArgs e)
        {
            string[] fileNames =
                (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // Only the first dropped file is used; an empty list yields null, which FreezeDrop
            // turns into false.
            if (fileNames.Length == 0)
            {
                return null;
            }
            string path = fileNames[0];
            return path;
        }

        private static bool FreezeDrop_File(Freezer fr, DragEventArgs e, string path)
        {
            // A file with a startup extension is run here and is never set as a source. Only other
            // files fall through to RawDrop_ScObject.
            bool rt= DropStartJudg(path);
            if (rt) return true;
            rt = RawDrop_ScObject(fr, e, path);
            return rt;
        }

        private static bool RawDrop_ScObject(Freezer fr, DragEventArgs e, object path)
        {
            // DragEventArgs carries screen coordinates, so they are mapped to Freezer client space
            // before the map-region lookup and the header hit test.
            Point drag = fr.PointToClient(new Point(e.X, e.Y));//その場点表示
            MapPoint mapPoint = FrClicker.GetFramePoint(fr, drag);

            // Quest and Head regions pick a joint header by position. The Top region targets the
            // main tray. Any other region refuses the drop.
            if (mapPoint.Map == MapName.Quest || mapPoint.Map == MapName.Head)
            {
                return HeaderDrop_Sc(fr.Raw, drag, path);
            }
            else if (mapPoint.Map == MapName.Top)
            {
                return TopDrop_Sc(fr.Raw, path);
            }
            return false;
        }

        private static bool HeaderDrop_Sc(RawBar tray, Point pointer, object path)
        {
            IEnumerable<RawBar> jrs = tray.GetRaws(RawsMode.Views).Where(rw => rw is JointRaw);
            foreach (var j in jrs)
            {
                Rectangle hRect = j.HeadRect;
                // A zero-width header has not been laid out yet, so it is skipped rather than
                // hit-tested. The first visible joint header that contains the pointer receives
                // the source.
                if (hRect.Width == 0) continue;
                if (j.HeadRect.Contains(pointer))
                {
                    return SourceSet.RawScSet(j, path);
                }
            }
            return false;
        }

        private static bool TopDrop_Sc(RawBar tray, object path)
        {
            // Only a MainTray accepts a top drop; any other tray type returns false.
            MainTray jr = tray as MainTray;
            if (jr == null) return false;
            return SourceSet.RawScSet(jr, path);
        }

        /// <summary>
        /// With CheckOnly set, this only reports whether the extension has an action, without
        /// running it. DropStarter.SetOne uses that mode to validate paths early.
        /// </summary>
        internal static bool DropStartJudg(string path, bool CheckOnly = false)
        {
            string ex = Path.GetExtension(path);
            Action<string> actL = _ActAssign(ex);
            if (actL != null)
            {
                if (CheckOnly) return true;
                actL(path);
                return true;
            }
            return false;
        }
        private static Action<string> _ActAssign(string ex)
        {
            // Extensions are compared exactly, so ".LN" or ".ITPD" get no action and return null.
            if (ex == ".ln")
            {
                return path => {
                    SaveLoad.Raw_Load(path);
                };
            }
            if (ex == ".itpd" || ex == ".itpn")
            {
                return path => {
                    PalletViewAgent.ShowForm(path);
                };
            }
            return null;
        }
    }
    /// <summary>
    /// Ice親フォームドロップ開始関数のスタティッククラス
    /// アプリケーションスタートコマンドを意味する
    /// </summary>
    public static class DropStarter
    {
        /// <summary>
        /// Created on the first accepted path. There is no duplicate check, so a path added twice
        /// is run twice by StartOperate.
        /// </summary>
        static List<string> tank;

        /// <summary>
        /// iceフォームのドラッグドロップまたはコマンドで即開始する形式であり得るかチェック
        /// 今のところ、コマンドでは一つしか設定されないが、
        /// 将来的に連続起動に拡張できる
        /// </summary>
        public static StartRunForms DropStartCheck()
        {
            // Only the first argument is checked. It is also appended to tank through SetOne, so
            // it takes part in StartOperate and GetPalletPath later.
            string path=GetDropStringOne();
            if (path != null && SetOne(path))
            {
                StartRunForms sRun = GetPattren(path);
                return sRun;
            }
            return StartRunForms.None;
        }

        private static StartRunForms GetPattren(string path)
        {
            // DropStartCheck calls this only after SetOne accepted the path, which requires one of
            // the three extensions _ActAssign knows. From there the result is Ice or Pallet. The
            // two extension lists must stay in step.
            if (path == null) return StartRunForms.Error;
            string extends = Path.GetExtension(path);
            if (extends == ".ln")
            {
                return StartRunForms.Ice;
            }
            if (extends == ".itpd" || extends == ".itpn")
            {
                return StartRunForms.Pallet;
            }
            return StartRunForms.Error;
        }

        internal static string GetDropStringOne()
        {
            // Index 0 of GetCommandLineArgs is the program itself, so the first user argument is
            // index 1.
            string[] cmds = Environment.GetCommandLineArgs();
            if (cmds.Length > 1)//親フォームのドラッグドロップ処理
            {
                string path = cmds[1];
                return path;
            }
            return null;
        }
        
        internal static void SetFromCommandLine(string[] cmds)
        {
            if (cmds.Length > 1)//親フォームのドラッグドロップ処理
            {
                // Starts at 1 to skip the executable entry. Paths with no startup action are
                // dropped silently.
                for (int i = 1; i < cmds.Length;i++ )
                {
                    string path = cmds[i];
                    SetOne(path);
                }
            }
        }

        internal static bool SetOne(string path)
        {
            if (IceDrop.DropStartJudg(path, true))
            {
                if (tank == null) tank = new List<string>();
                tank.Add(path);
                return true;
            }
            return false;
        }

        internal static void StartOperate()
        {
            if (tank == null) return;
            foreach (string path in tank)
            {
                // Runs each stored path's action in the order the paths were added.
                IceDrop.DropStartJudg(path);
            }
        }

        public static string GetPalletPath()
        {
            if (tank == null) return null;
            if (tank.Count == 0) return null;
            string rt = tank[0];
            return rt;
        }
    }
}
