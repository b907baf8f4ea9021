/*
 * Saves and loads two settings files. The project list file holds the user project list followed
 * by the per-extension application entries. The main settings file holds the IceParam options as
 * key/value line pairs between start and end markers, with an optional window-size block after
 * them. Loading returns early when a file does not exist, so the current values stay in place.
 */
using System.IO;
namespace IceTray.Files.IceLoad
{
    /// <summary>
    /// exeの横の設定ファイル ProjectPath.itps と Setting.itps の保存・読込
    /// </summary>
    internal static class SettingSaveLoad
    {
        /// <summary>
        /// These are the start and end markers of the key/value block; the end marker stops the
        /// pair loop in Settings_Read.
        /// </summary>
        const string SETTING = "Settings---";
        const string SETTING_END = "Settings---End";
        /// <summary>
        /// This marker starts the window-size block, which the main form writes after the settings
        /// block.
        /// </summary>
        const string WINDOW = "WindowSize---";

        /// <summary>
        /// プロジェクトフォルダと拡張子別アプリを ProjectPath.itps へ
        /// </summary>
        internal static void Projects_Save()
        {
            // The whole file is overwritten each time, with user projects written before
            // applications.
            using (var sw = new StreamWriter(ProjectPath.PathSettingPath))
            {
                foreach (string s in UserProjList.GetSaveTexts()) sw.WriteLine(s);
                foreach (string s in ExStarter.GetSaveTexts()) sw.WriteLine(s);
            }
        }

        /// <summary>
        /// システム設定と(WindowSizeSaveなら)ウィンドウサイズを Setting.itps へ
        /// </summary>
        internal static void MainSetting_Save()
        {
            using (var sw = new StreamWriter(ProjectPath.MainSettingPath))
            {
                sw.WriteLine(SETTING);
                Write(sw, "MasterMode", IceParam.MasterMode);
                Write(sw, "WindowSizeSave", IceParam.WindowSizeSave);
                Write(sw, "NumbersNumber", IceParam.NumbersNumber);
                Write(sw, "GrayNumbersDraw", IceParam.GrayNumbersDraw);
                Write(sw, "NotPallarelCompo", IceParam.NotPallarelCompo);
                Write(sw, "UseCrossVerB_View", IceParam.UseCrossVerB_View);
                Write(sw, "UseCrossVerB_OutPut", IceParam.UseCrossVerB_OutPut);
                Write(sw, "FrameSkip", IceParam.FrameSkip);
                Write(sw, "ViewSpeed", IceParam.ViewSpeed);
                Write(sw, "DefaultRenewSelect", IceParam.DefaultRenewSelect);
                sw.WriteLine(SETTING_END);

                // Without WindowSizeSave no window block is written, so the next load never calls
                // WindowSizeRead.
                if (IceParam.WindowSizeSave)
                    IceForm.MainForm.WindowSizeWrite(sw);
            }
        }

        /// <summary>
        /// The value is written in its ToString form, for example True or False for a bool, which
        /// bool.TryParse reads back.
        /// </summary>
        static void Write(StreamWriter sw, string key, object value)
        {
            sw.WriteLine(key);
            sw.WriteLine(value);
        }

        internal static void Projects_Load()
        {
            string path = ProjectPath.PathSettingPath;
            if (!File.Exists(path)) return;
            using (var sr = new StreamReader(path))
            {
                // A tagged line hands the reader to the matching reader, which consumes lines
                // itself. The loop then resumes with whatever line follows.
                for (string s = sr.ReadLine(); s != null; s = sr.ReadLine())
                {
                    if (s == "<UserProjects>") UserProjList.Projects_Read(sr);
                    else if (s == "<ApplyPaths>") ExStarter.Applies_Read(sr);
                    // タグの無い行はプロジェクトのパスとして読む
                    else if (s.Length != 0) UserProjList.Projects_Read(sr, s);
                }
            }
        }

        internal static void MainSetting_Load()
        {
            string path = ProjectPath.MainSettingPath;
            if (!File.Exists(path)) return;
            using (var sr = new StreamReader(path))
            {
                // Lines outside the two markers are skipped. That includes the lines a marker's
                // reader has not consumed.
                for (string s = sr.ReadLine(); s != null; s = sr.ReadLine())
                {
                    if (s == SETTING) Settings_Read(sr);
                    else if (s == WINDOW) IceForm.MainForm.WindowSizeRead(sr);
                }
            }
            // fps表示の速度など
            IceForm.IcePartsRefresh();
        }

        static void Settings_Read(StreamReader sr)
        {
            // Each key is followed by exactly one value line. The loop stops at the end marker or
            // at the end of the stream.
            for (string key = sr.ReadLine(); key != null && key != SETTING_END; key = sr.ReadLine())
            {
                // If the file ends right after a key, v is null and both parses fail, so nothing
                // is set.
                string v = sr.ReadLine();
                bool b;
                int i;
                // Both parses run on every value, and each case uses only the one that fits its
                // type. A value that fails to parse leaves the current setting unchanged.
                bool isB = bool.TryParse(v, out b);
                bool isI = int.TryParse(v, out i);
                // An unknown key is skipped, but its value line has already been read, so the
                // following pairs stay aligned.
                switch (key)
                {
                    case "MasterMode": if (isB) IceParam.MasterMode = b; break;
                    case "WindowSizeSave": if (isB) IceParam.WindowSizeSave = b; break;
                    // The int is narrowed to byte; the dialog offers only 1 to 3.
                    case "NumbersNumber": if (isI) IceParam.NumbersNumber = (byte)i; break;
                    case "GrayNumbersDraw": if (isB) IceParam.GrayNumbersDraw = b; break;
                    case "NotPallarelCompo": if (isB) IceParam.NotPallarelCompo = b; break;
                    case "UseCrossVerB_View": if (isB) IceParam.UseCrossVerB_View = b; break;
                    case "UseCrossVerB_OutPut": if (isB) IceParam.UseCrossVerB_OutPut = b; break;
                    case "FrameSkip": if (isB) IceParam.FrameSkip = b; break;
                    case "ViewSpeed": if (isI) IceParam.ViewSpeed = i; break;
                    case "DefaultRenewSelect": if (isB) IceParam.DefaultRenewSelect = b; break;
                }
            }
        }
    }
}
