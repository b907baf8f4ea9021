/*
 * Opens file streams and saves or loads text and bytes. MyStream opens files in a fixed read or
 * write mode, and MySave.GetArrayFromFile uses it to read a file line by line through the shared
 * GetArray path. The Try overloads report success as a bool and catch write errors instead of
 * throwing. Saving an empty string array deletes the target file instead of writing an empty one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace GeneralO
{
    public static class MyStream
    {
        public static FileStream GetReadFs(string path)
        {
            // FileShare.Read lets other readers open the file at the same time.
            FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
            return fs;
        }
        public static FileStream GetWriteFs(string path)
        {
            // FileMode.Create truncates an existing file to zero length before writing.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            return fs;
        }

        public static StreamReader GetReader(string path)
        {
            return new StreamReader(GetReadFs(path));
        }

        public static StreamWriter GetWriter(string path)
        {
            // The writer owns the stream, so disposing the writer closes the file.
            return new StreamWriter(GetWriteFs(path));
        }
    }
    
    public static class MySave
    {
        public static string[] GetArray(StringBuilder sb)
        {
            return GetArray(sb.ToString());
        }
        public static string[] GetArray(string all)
        {
            var sr = new StringReader(all);
            return GetArray(sr);
        }

        public static string[] GetArray(TextReader sr)
        {
            var li = new List<string>();
            while (true)
            {
                var one = sr.ReadLine();
                // ReadLine returns null only at end of input; an empty line comes back as "" and
                // is kept.
                if (one == null) break;

                li.Add(one);
            }

            return li.ToArray();
        }

        public static string[] GetArrayFromFile(string path)
        {
            // The using block closes the reader and its file once the lines have been read.
            using (var sr = MyStream.GetReader(path))
            {
                return GetArray(sr);
            }
        }


        public static bool Try(string path, string[] data)
        {
            // IsNothing paths fail before any file access.
            if (path.IsNothing()) return false;

            // An empty array counts as "nothing to keep": an existing file is deleted and the
            // result is true even if no file existed.
            if (data.Length == 0)
            {
                MySave.RemoveMode(path);
                return true;
            }

            try
            {
                // Write failures are swallowed and reported as false, so callers get no exception
                // detail.
                File.WriteAllLines(path, data);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private static void RemoveMode(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }
        
        public static bool Try(string path, string data)
        {
            if (path.IsNothing()) return false;

            try
            {
                File.WriteAllText(path, data);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static bool Try(string path, byte[] data)
        {
            if (path.IsNothing()) return false;

            try
            {
                File.WriteAllBytes(path, data);
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        public static bool ArrayCompare(string[] a, string[] b)
        {
            // Both being null still gives false, so null never equals null here.
            if (a == null || b == null) return false;
            if (a.Length != b.Length) return false;

            for (int i = 0; i < a.Length; i++)
            {
                // Strings are compared by ordinal content, element by element in order.
                if (a[i] != b[i]) return false;
            }
            return true;
        }
    }
}
