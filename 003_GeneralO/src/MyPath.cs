/*
 * Validates path syntax and creates directories when the syntax is valid.
 */
using System.IO;

namespace GeneralO
{
    public static class MyPath
    {
        public static bool CheckPath(string path)
        {
            try
            {
                // GetFullPath throws for null, empty or badly formed paths, and that becomes false
                // here.
                Path.GetFullPath(path);
            }
            catch
            {
                return false;
            }
            return true;
        }
        public static bool CheckAndCreateDir(string path)
        {
            if (CheckPath(path))
            {
                // Exceptions from CreateDirectory, for example a denied access, are not caught and
                // reach the caller.
                if(!Directory.Exists(path)) Directory.CreateDirectory(path);

                return true;
            }
            return false;
        }
    }
}
