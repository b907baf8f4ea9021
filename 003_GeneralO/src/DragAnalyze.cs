/*
 * Reads what a WinForms drag-and-drop carries, mainly dropped file paths. The path getters pull
 * the FileDrop string array, return null when the drop carries none, and keep only entries that
 * exist on disk. TryGetOneDropFile checks IsFileDrop before GetOneDropFile, and CursorChange uses
 * the same check to pick the drag cursor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GeneralO
{
    public static class DragAnalyze
    {
        public static bool IsFileDrop(DragEventArgs e)
        {
            // Passing false means only data already stored as FileDrop counts; the data object is
            // not asked to convert another format.
            return e.Data.GetDataPresent(DataFormats.FileDrop, false);
        }
        public static bool IsWordDrop(DragEventArgs e ,string st)
        {
            // The format named by st is looked up by name with the default conversion setting, so
            // convertible formats also count.
            return e.Data.GetDataPresent(st);
        }
        public static void CursorChange(DragEventArgs e)
        {
            // File drops show the copy cursor; anything else shows the no-drop cursor.
            if (DragAnalyze.IsFileDrop(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        public static object ObjChange(DragEventArgs e ,string st)
        {
            var v = e.Data.GetData(st);
            return v;
        }

        /// <summary>
        /// (Null Safety)
        /// </summary>
        public static string GetOneDropFile(DragEventArgs e)
        {
            // The as cast gives null instead of throwing when the data is missing or is not a
            // string array.
            var arr = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (arr == null) return null;

            foreach (var one in arr)
            {
                // Directories and vanished paths are skipped, so the result is the first entry
                // that is an existing file, or null.
                if (File.Exists(one)) return one;
            }

            return null;
        }

        /// <summary>
        /// (Null Safety)
        /// </summary>
        public static string[] GetDropFiles(DragEventArgs e)
        {
            var arr = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (arr == null) return null;

            var li = new List<string>();
            foreach (var one in arr)
            {
                if (File.Exists(one))
                {
                    li.Add(one);
                }
                else if (Directory.Exists(one))
                {
                    // A dropped folder adds only its direct files; subfolders and their contents
                    // are not included.
                    li.AddRange(Directory.GetFiles(one, "*", SearchOption.TopDirectoryOnly));
                }
            }

            // An empty array means file-drop data was present but nothing in it existed.
            return li.ToArray();
        }

        /// <summary>
        /// (Null Safety)
        /// </summary>
        public static string TryGetOneDropFile(DragEventArgs e)
        {
            if (DragAnalyze.IsFileDrop(e))
            {
                var fPath = DragAnalyze.GetOneDropFile(e);
                return fPath;
            }

            return null;
        }
    }
}
