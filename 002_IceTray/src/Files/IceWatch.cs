/*
 * Launches an external file and can then watch a file's folder so that edits reload into the main
 * tray. One FileSystemWatcher at a time is kept in IceForm.Watch. Its Changed events are
 * marshalled onto IceForm.MainForm's thread, so the handler can touch the form directly.
 * CheckAndWatch re-enables that watcher, or builds one for the active source path when none exists
 * yet.
 */
using System.IO;
using System.Windows.Forms;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.OnView;

namespace IceTray.Files
{
	/// <summary>
	/// 起動ファイルを生存監視、及び更新確認
	/// </summary>
	static class IceWatch
    {
        /// <summary>
        /// 別形式のファイルを起動し、そのファイルの入力を監視
        /// このプログラムをもう一枚稼働させます
        /// </summary>
        public static void FileRunAndWatch(string runFile)
        {
            FileRunAndWatch(runFile, null, false);
        }
        /// <summary>
        /// 別形式のファイルを起動し、そのファイルの入力を監視
        /// このプログラムをもう一枚稼働させます
        /// </summary>
        public static void FileRunAndWatch(string runFile, string checkFile, bool watchstart)
        {
            // A missing runFile does nothing. Any exception from starting the file or creating the
            // watcher is swallowed.
            if (runFile == null || !File.Exists(runFile))
            {
                return;
            }
            try
            {
                bool flag = ExStarter.FileStart(runFile);
                if (flag && watchstart)
                {
                    // When no separate checkFile is given, the launched file's own folder is
                    // watched.
                    if (checkFile == null)
                    {
                        checkFile = runFile;
                    }
                    var fswRef = WatchCreate(checkFile);
                    fswRef.EnableRaisingEvents = true;
                    IceForm.TcWatch.On = true;
                    IceForm.TcWatch.Invalidate();//色替え反映
                }
            }
            catch
            {
            }
        }

        public static void CheckAndWatch(RawBar rw)
        {
            FileSystemWatcher fsw = IceForm.Watch;
            // With no watcher yet, one is built for the active source. If there is no source, the
            // watch indicator is switched off instead.
            if (fsw == null)
            {
                string path = GetData.ActiveSourcePath(rw, Para.Active);
                if (path != null)
                {
                    FileSystemWatcher fswRef = WatchCreate(path);
                    fswRef.EnableRaisingEvents = true;
                    return;
                }
                IceForm.TcWatch.On = false;
                return;
            }
            fsw.EnableRaisingEvents = true;
        }

        /// <summary>
        /// ファイルウォッチャーを常時生存状態のように初期化
        /// IceTrayに自動読込機能を付与する
        /// </summary>
        public static FileSystemWatcher WatchCreate(string file)
        {
            // No Filter is set, so changes to any file in the folder fire events, each carrying
            // that file's own path. Subfolders are excluded.
            var fsw = new FileSystemWatcher(Path.GetDirectoryName(file));
            fsw.SynchronizingObject = IceForm.MainForm;
            fsw.IncludeSubdirectories = false;
            fsw.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime;
            // Events stay off here; each caller turns them on after creation.
            fsw.EnableRaisingEvents = false;
            fsw.Changed += new FileSystemEventHandler(watcher_Changed);
            IceForm.Watch = fsw;

            IceForm.TcWatch.Enabled = true;
            return fsw;
        }

        static void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            string path = e.FullPath;
            // ".ln" files are ignored, so saving a layout file into the watched folder does not
            // trigger a reload.
            if (Path.GetExtension(path) == ".ln")
            {
                return;
            }
            IceForm.Free.Raw.MainWatchChange(path, !IceParam.DefaultRenewSelect);
            IceForm.ReView(ViewReflect.Freeze);
        }
    }
}
