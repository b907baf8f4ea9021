/*
 * Builds folder and file paths from the folder holding the running executable, and picks a default
 * folder for saving. Reading the "other" and "_temp" paths creates those folders if they are
 * absent. ExStarter keeps a static table that maps file extensions to programs. FileStart opens a
 * file with its registered program first and falls back to the shell's own association. The table
 * is loaded from extension and path line pairs ending at an end marker, and GetSaveTexts writes it
 * back in the same format.
 */
using IceTray.Raws;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IceTray.Files
{
    /// <summary>
    /// 各種ファイルパスを名称と共に定義.
    /// </summary>
    static class ProjectPath
    {
        /// <summary>
        /// IceTray.exe のあるフォルダ
        /// </summary>
        public static string IceTopFolder
        {
            // Application.ExecutablePath is the full path of the running exe, so this returns its
            // directory; every other path here is built on it.
            get { var p = Application.ExecutablePath;
            var path = Path.GetDirectoryName(p);
            return path;
            }
        }
        /// <summary>
        /// その他フォルダ, 存在しなければ作製
        /// </summary>
        public static string OtherPath
        {
            get { var p = IceTopFolder; var path = Path.Combine(p, "other");
            // Each read checks for the folder and creates it if missing, so callers can write into
            // the returned path at once.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path; }
        }
        /// <summary>
        /// パレットフォルダ
        /// </summary>
        public static string PalletFolder
        {
            // Unlike OtherPath and TempFolder, reading this does not create the folder.
            get { var p = IceTopFolder; var path = Path.Combine(p, "palette");
            return path; }
        }
        /// <summary>
        /// TempFolder, 存在しなければ作製
        /// </summary>
        public static string TempFolder
        {
            get { var p = IceTopFolder; var path = Path.Combine(p, "_temp");
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path;
            }
        }
        /// <summary>
        /// Setting.itps へのパス
        /// </summary>
        public static string MainSettingPath
        {
            get { var p = IceTopFolder; var path = Path.Combine(p,"Setting.itps");
            return path; }
        }
        /// <summary>
        /// ProjectPath.itps へのパス
        /// </summary>
        public static string PathSettingPath
        {
            get { var p = IceTopFolder; var path = Path.Combine(p,"ProjectPath.itps");
            return path; }
        }
        /// <summary>
        /// 起動時実行 DefaultProject.itps へのパス
        /// </summary>
        public static string DefaultViewPath
        { get { var p = IceTopFolder; var path = Path.Combine(p, "DefaultProject.itps"); return path; } }
        /// <summary>
        /// 表示されてるRawのファイル名もしくは
        /// ユーザー設定か直近の開かれていたフォルダ
        /// </summary>
        public static string SaveDefaultFolder
        {
            get
            {
                // Priority is: the folder of the file loaded in the free view, if that folder
                // still exists; then the user's current folder, unless it is the exe folder
                // itself; then OtherPath, which creates that folder if needed.
                var loadPath = IceForm.Free.Raw.LoadFile;
                if (loadPath != null)
                {
                    string d = Path.GetDirectoryName(loadPath);
                    if (Directory.Exists(d)) return d;
                }
                if (UserProjList.CurrentFolder != null && 
                    UserProjList.CurrentFolder != IceTopFolder) {
                    return UserProjList.CurrentFolder;
                }
                return OtherPath;
            }
        }

        /// <summary>
        /// The line's parent load path wins over its active source path, and each returns only its
        /// directory. With neither, the search falls back to SaveDefaultFolder.
        /// </summary>
        public static string GetSave_FromRaw(RawBar ln)
        {
            var load = ln.GetParentData(RawsData.Load) as string;
            var active = Rawser.GetData.ActiveSourcePath(ln, Para.Active);
            if (load != null)
                return Path.GetDirectoryName(load);
            if (active != null)
                return Path.GetDirectoryName(active);
            return SaveDefaultFolder;
        }
    }
    /// <summary>
    /// ファイルアプリのパスとデータ保持周り
    /// </summary>
    static class ExStarter
    {
        /// <summary>
        /// Keys are extensions as Path.GetExtension returns them, with the leading dot, such as
        /// ".png". The table stays null until the first MyAdd, and every reader checks for that.
        /// </summary>
        static Dictionary<string, string> AppList; //拡張子アプリ
        public static bool FileStart(string file)
        {
            // A missing file returns false without starting anything.
            if (!File.Exists(file)) return false;
            // A registered program is tried first. If it is absent or fails, Process.Start on the
            // file itself uses the shell association. Any exception is swallowed and reported as
            // false.
            if (AppList != null && FileStart_Ex(file)) return true;
            try { System.Diagnostics.Process.Start(file); return true; }
            catch { }
            return false;
        }
        static bool FileStart_Ex(string file)
        {
            string exCode = Path.GetExtension(file);
            string exe = null;
            AppList.TryGetValue(exCode, out exe);
            if (exe != null && File.Exists(exe))
            {
                // The file path is wrapped in double quotes so a path with spaces reaches the
                // program as one argument.
                try { System.Diagnostics.Process.Start(exe, "\"" + file + "\""); return true; }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// System.Diagnostics.Process.Start(path) エクスプローラで開く
        /// </summary>
        /// <param name="path"></param>
        public static void Explorer(string path)
        {
            // Problems are reported in the status text instead of being thrown.
            if (!Directory.Exists(path)) { IceForm.State.Text = "フォルダが存在しません"; return; }
            try { System.Diagnostics.Process.Start(path); }
            catch { IceForm.State.Text = "フォルダ表示エラー"; }
        }
        /// <summary>
        /// タブ内ライン、もしくはそのまま開く
        /// </summary>
        /// <param name="path"></param>
        public static void LineFile_Open(string path)
        {
            // Each tab whose first control is a Freezer is checked for the same load path,
            // compared as an exact string. A match selects that tab instead of loading the file a
            // second time.
            foreach (TabPage tp in IceForm.TrTab.Controls)
            {
                var fr = tp.Controls[0] as Freeze.Freezer;
                if (fr != null)
                {
                    string lp = fr.Raw.LoadFile;
                    if (path == lp) { IceForm.TrTab.SelectedTab = tp; return; }
                }
            }
            SaveLoad.Raw_Load(path);
        }
        public static void MyAdd(string ex, string path)
        {
            // A null or empty extension, or a null path, is ignored. An extension that already
            // exists has its program overwritten.
            if (ex == null) return;
            if (ex.Length == 0) return;
            if (path == null) return;
            if (AppList == null) AppList = new Dictionary<string, string>();
            AppList[ex] = path;
        }
        public static void MyRemove(string key)
        {
            if (AppList == null) return;
            if (!AppList.ContainsKey(key)) return;
            AppList.Remove(key);
        }
        public static string[] GetKeys()
        {
            // Returns an empty array while nothing has been added.
            if (AppList == null) return new string[0];
            List<string> a = new List<string>(AppList.Keys);
            return a.ToArray();
        }
        public static string[] GetValues()
        {
            if (AppList == null) return new string[0];
            List<string> a = new List<string>(AppList.Values);
            return a.ToArray();
        }
        /// <summary>
        /// ".png" | .exe | ".jpg"　対に掛かれているテキストで設定する
        /// </summary>
        /// <param name="sr"></param>
        public static void Applies_Read(StreamReader sr)
        {
            // A non-empty line is read as an extension and the line after it as its program path.
            // Blank lines are skipped. Reading stops at "<ApplyPaths_End>" or at the end of the
            // stream. If the stream ends right after an extension line, the path is null and MyAdd
            // drops the pair.
            string line = sr.ReadLine();
            while (line != null)
            {
                if (line == "<ApplyPaths_End>") break;
                if (line.Length != 0)
                {
                    string ex = line;
                    string s = sr.ReadLine();
                    MyAdd(ex, s);
                }
                line = sr.ReadLine();
            }
        }
        /// <summary>
        /// 拡張子/プログラムパス対　をテキストで保存する
        /// </summary>
        public static string[] GetSaveTexts()
        {
            // Before any entry exists this returns nothing at all, not even the markers. Otherwise
            // the output is the start marker, then alternating extension and path lines, then the
            // end marker, which is the format Applies_Read consumes.
            if (AppList == null) return new string[0];
            List<string> list = new List<string>();
            list.Add("<ApplyPaths>");
            foreach (var k in AppList.Keys)
            {
                list.Add(k);
                list.Add(AppList[k]);
            }
            list.Add("<ApplyPaths_End>");
            return list.ToArray();
        }
    }
}
