/*
 * Keeps the user's registered project folders and drives a three-level browser for them in the
 * form's data list. Refresh first works out the mode from CurrentFolder and then rebuilds the list
 * box. The Top mode lists the registered projects. The Project mode lists a project's subfolders
 * that hold .ln files, followed by its .ln files. The Under mode lists the .ln files of a deeper
 * folder. A double-click maps the picked text back to a folder, which becomes CurrentFolder and
 * triggers another Refresh, or to an .ln file, which is opened. The project list is read from and
 * written to a save stream as plain lines between marker lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using IceTray.Freeze;
using IceTray.Datas;

//*****************************************************************
//プロジェクトのリスト編集
///</summary>
namespace IceTray.Files
{
    /// <summary>
    //プロジェクトのリスト編集
    /// </summary>
    static class UserProjList
    {
        /// <summary>
        /// Set only by ModeChange and read by both ListWrite and the double-click handler, so the
        /// handler always acts in the same mode the list was built with.
        /// </summary>
        static SelectMode mode = SelectMode.Top;
        static List<string> projects = new List<string>();
        /// <summary>
        /// Maps each display name shown in Top mode to its full path; it is rebuilt only by
        /// TopSearch and read only by DataSelect_Top.
        /// </summary>
        static Dictionary<string, string> dic = new Dictionary<string, string>();

        public static string CurrentFolder = null;

        enum SelectMode { Top, Project, Under, LastUse }

        /// <summary>
        /// Falls back to the top folder when no folder has been chosen yet, then builds the list.
        /// </summary>
        public static void FirstCheck()
        {
            if (CurrentFolder == null) {
                CurrentFolder = ProjectPath.IceTopFolder;
            }
            Refresh();
        }

        public static void Refresh()
        {
            ModeChange();
            ListWrite();
        }

        private static void ModeChange()
        {
            // Order matters here: the top folder wins even if it is also registered as a project.
            if (CurrentFolder == ProjectPath.IceTopFolder) {
                mode = SelectMode.Top;
                return;
            }
            // A registered project or the "other" path opens at the project level, and any other
            // folder counts as a level below one. For example, stepping from a project into its
            // subfolder switches to Under, and stepping back up to the project switches to Project
            // again.
            if (projects.Contains(CurrentFolder) ||
                CurrentFolder == ProjectPath.OtherPath) {
                mode = SelectMode.Project;
                return;
            }
            mode = SelectMode.Under;
        }

        private static void ListWrite()
        {
            ListBox list = IceForm.DataList;
            list.Items.Clear();

            // The Explorer entry is always the first row, whatever the mode.
            list.Items.Add(WORD_EXP);

            switch (mode) {
                case SelectMode.Top:
                    TopSearch(list);
                    break;
                case SelectMode.Project:
                    Project_Search(list);
                    break;
                case SelectMode.Under:
                    Project_Search(list, true);
                    break;
            }
        }

        private static void TopSearch(ListBox list)
        {
            // The blank line and the border give the list a fixed head, so the project names
            // always start at the third row.
            list.Items.Add(__EMPTY__);
            list.Items.Add(__BrdrD__);
            dic.Clear();
            string name;
            foreach (string s in projects) {
                name = Path.GetFileName(s);
                // Missing folders are still shown but get an "X " prefix and no dictionary entry,
                // so double-clicking them does nothing. For example, C:\A\Proj and D:\B\Proj both
                // existing show up as "Proj" and "D:\B\Proj".
                if (Directory.Exists(s)) {
                    // A folder whose final name is already listed is listed by its full path.
                    if (dic.ContainsKey(name)) { name = s; }
                    dic.Add(name, s);
                }
                else {
                    name = "X " + name;
                }

                list.Items.Add(name);
            }
            list.Items.Add(__EMPTY__);
            list.Items.Add(WORD_OTHER);
        }

        private static void Project_Search(
            ListBox list, bool under = false)
        {
            // In Under mode the parent link takes the slot that holds a blank row in Project mode,
            // so the row layout is the same in both modes.
            if (under) {
                list.Items.Add(WORD_UP);
            }
            else {
                list.Items.Add(__EMPTY__);
            }
            list.Items.Add(WORD_TOP);
            // If the folder has vanished, only the navigation rows are left.
            if (!Directory.Exists(CurrentFolder)) {
                return;
            }
            // Subfolders are listed only at project level, and only those that directly contain at
            // least one .ln file.
            if (!under) {
                list.Items.Add(__BrdrD__);
                string[] dirs = Directory.GetDirectories(
                    CurrentFolder, "*",
                    SearchOption.TopDirectoryOnly);
                foreach (string s in dirs) {
                    string[] files = Directory.GetFiles(
                        s, "*.ln", SearchOption.TopDirectoryOnly);
                    if (0 < files.Length) {
                        string name = Path.GetFileName(s);
                        list.Items.Add(name);
                    }
                }
                list.Items.Add(__EMPTY__);
            }
            list.Items.Add(__BrdrF__);
            string[] fs = Directory.GetFiles(
                CurrentFolder, "*.ln", SearchOption.TopDirectoryOnly);
            foreach (string s in fs) {
                string name = Path.GetFileName(s);
                list.Items.Add(name);
            }
        }

        private static string __EMPTY__ { get { return ""; } }
        private static string __BrdrD__ { get { return "---フォルダ---"; } }
        private static string __BrdrF__ { get { return "---ファイル---"; } }
        private static string WORD_EXP { get { return "<__Explorer__>"; } }
        private static string WORD_TOP { get { return "<Top Directory>"; } }
        private static string WORD_UP { get { return "<Parent>"; } }
        private static string WORD_OTHER { get { return "<Others>"; } }



        #region データリスト ダブルクリック

        /// <summary>
        /// Handles a double-click on the data list; non-string or empty selections are ignored.
        /// </summary>
        public static void DataList_DoubleClick()
        {
            string item = IceForm.DataList.SelectedItem as string;
            if (item == null) { return; }

            // The Explorer entry opens the current folder in every mode, without navigating.
            if (item == WORD_EXP) {
                ExStarter.Explorer(CurrentFolder);
                return;
            }

            string next = null;
            switch (mode) {
                case SelectMode.Top:
                    next = DataSelect_Top(item);
                    break;
                case SelectMode.Project:
                    next = DataSelect_ProjectUnder(item, mode);
                    break;
                case SelectMode.Under:
                    next = DataSelect_ProjectUnder(item, mode);
                    break;
            }
            // A null result means either nothing to navigate to or a file was opened, so the list
            // is left as it is.
            if (next != null) {
                CurrentFolder = next;
                Refresh();
            }
        }

        private static string DataSelect_Top(string item)
        {
            string s = null;
            // The "others" entry leads to the fixed other path rather than to a dictionary entry.
            if (item == WORD_OTHER) {
                return ProjectPath.OtherPath;
            }
            // A name found in the dictionary is used only if its folder still exists when clicked.
            if (dic.TryGetValue(item, out s)) {
                if (Directory.Exists(s)) {
                    return s;
                }
            }
            return null;
        }

        private static string DataSelect_ProjectUnder(string item, SelectMode mode)
        {
            if (item == WORD_TOP) {
                return ProjectPath.IceTopFolder;
            }
            // The parent link counts only in Under mode. Elsewhere the label falls through to the
            // name check, where its angle brackets are invalid file-name characters on Windows, so
            // it yields null.
            if (item == WORD_UP && mode == SelectMode.Under) {
                if (Directory.Exists(CurrentFolder)) {
                    return Path.GetDirectoryName(CurrentFolder);
                }
                return null;
            }
            // Rejecting invalid characters screens out the bracketed labels before they are joined
            // to the path. The empty row combines to CurrentFolder itself, so clicking it only
            // rebuilds the same list. A border row matches neither a folder nor ".ln", so clicking
            // it does nothing.
            char[] cs = Path.GetInvalidFileNameChars();
            if (item.IndexOfAny(cs) < 0) {
                string path = Path.Combine(CurrentFolder, item);
                if (Directory.Exists(path)) {
                    return path;
                }
                // Opening a file returns null, so the current folder stays as it is.
                if (Path.GetExtension(path) == ".ln") {
                    ExStarter.LineFile_Open(path);
                }
            }
            return null;
        }

        #endregion


        /// <summary>
        //ここからセーブ・ロード
        /// </summary>
        public static void Projects_Read(StreamReader sr, string first = null)
        {
            // Reads project paths until the end marker or the end of the stream. The caller passes
            // in, as first, any line it has already consumed. Blank lines are skipped. Refresh is
            // suppressed so that loading does not touch the list box.
            if (first != null) {
                MyAdd(first, false);
            }
            for (string line = sr.ReadLine(); line != null; line = sr.ReadLine()) {
                // Must match the end marker written by GetSaveTexts.
                if (line == "<UserProjects_End>") {
                    return;
                }
                if (0 < line.Length) {
                    MyAdd(line, false);
                }
            }
        }

        public static string[] GetSaveTexts()
        {
            // With no projects nothing is written, not even the markers.
            if (0 < projects.Count) {
                List<string> Ptx = new List<string>() {
                    "<UserProjects>"
                };
                Ptx.AddRange(GetSaveTexts_Core());
                Ptx.Add("<UserProjects_End>");

                return Ptx.ToArray();
            }
            else {
                return new string[0];
            }
        }
        public static string[] GetSaveTexts_Core()
        {
            List<string> U = new List<string>();
            foreach (string line in projects) {
                U.Add(line);
            }
            return U.ToArray();
        }

        //ここまでセーブ・ロード

        //MyProjに追加
        public static void MyAdd(string path, bool refresh = true)
        {
            // Filters applied to every entry added: null values, exact duplicates
            // (case-sensitive), paths with invalid characters and relative paths are all dropped
            // silently.
            if (path == null) {
                return;
            }
            if (projects.Contains(path)) {
                return;
            }
            char[] cs = Path.GetInvalidPathChars();
            if (-1 < path.IndexOfAny(cs)) {
                return;
            }
            if (!Path.IsPathRooted(path)) {
                return;
            }

            projects.Add(path);
            if (refresh) {
                Refresh();
            }
        }


        //MyProjから削除
        public static void MyRemove(int index, bool refresh = true)
        {
            // Out-of-range indexes are ignored rather than thrown.
            if (index < 0) {
                return;
            }
            if (projects.Count - 1 < index) {
                return;
            }
            projects.RemoveAt(index);
            if (refresh) {
                Refresh();
            }
        }

        //MyProjを左へズラす
        public static void ItemSlide(int index)
        {
            // Moves an entry one place earlier, so index 0 cannot move. For example, [A,B,C] with
            // index 2 becomes [A,C,B]. Remove by value hits the right entry because MyAdd keeps
            // the list free of duplicates.
            if (index < 1) {
                return;
            }
            if (projects.Count - 1 < index) {
                return;
            }
            string s = projects[index];
            projects.Remove(s);
            projects.Insert(index - 1, s);
            Refresh();
        }

    }
}
