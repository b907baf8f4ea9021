/*
 * Reads the process command line to find startup words and dropped files. Index 0 of
 * GetCommandLineArgs is the program itself, so each method looks from index 1. A word counts only
 * when it is not an existing file path, so a file dropped onto the executable is never mistaken
 * for a word.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GeneralO
{
    public static class MyDropStart
    {
        public static string TryGetStartWord()
        {
            var v = Environment.GetCommandLineArgs();
            // With only the program path, for example args ["app.exe"], the result is null.
            if (v.Length > 1)
            {
                var st = v[1];
                if (!File.Exists(st))
                    return st; //ファイルドロップなら除外
            }

            return null;
        }
        public static string TryGetSecondWord()
        {
            var v = Environment.GetCommandLineArgs();
            if (v.Length > 2)
            {
                var st = v[2];
                if (!File.Exists(st))
                    return st; //ファイルドロップなら除外
            }

            return null;
        }
        public static string TryGetOneFile()
        {
            var v = Environment.GetCommandLineArgs();
            if (v.Length > 1)
            {
                // Directories fail File.Exists, so the result is the first argument that is an
                // existing file.
                for (int i = 1; i < v.Length; i++)
                {
                    if (File.Exists(v[i])) return v[i];
                }
            }

            return null;
        }
        public static List<string> TryGetDropFiles()
        {
            var li = new List<string>();
            // Never returns null; with no file arguments the list is empty.
            var v = Environment.GetCommandLineArgs();
            if (v.Length > 1)
            {
                for (int i = 1; i < v.Length; i++)
                {
                    if (File.Exists(v[i])) li.Add(v[i]);
                }
            }

            return li;
        }
    }
}
