/*
 * Maps file names to full paths so files can be looked up by name.
 */
using System.Collections.Generic;
using System.IO;

namespace GeneralO
{
    public static class MyPathList
    {
        public static Dictionary<string, string> ToPathDic(string[] paths) { return ToPathDic(paths, false); }
        public static Dictionary<string, string> ToPathDic(string[] paths, bool withoutEx)
        {
            var dic = new Dictionary<string, string>();
            foreach (var path in paths)
            {
                // Later paths overwrite earlier ones with the same key: with withoutEx, "a/x.png"
                // and "b/x.jpg" both give key "x", and "b/x.jpg" remains.
                var key = withoutEx ? Path.GetFileNameWithoutExtension(path) : Path.GetFileName(path);
                //path file exの場合
                //key hogehoge .exかhogehogeか
                dic[key] = path;
            }
            return dic;
        }


    }
}
