using System;
using IceTray.Raws;
using IceTray.Datas;
namespace IceTray.Rawser
{
    /// <summary>
    /// アイテム自身が持っているデータの取得
    /// </summary>
    internal static class GetData
    {
        /// <summary>
        /// Activeは有効なスロット(Read/Work/Proxy)、WorkはWork指定(無ければActive)のパス。
        /// ソースが無ければnull
        /// </summary>
        internal static string ActiveSourcePath(RawBar rw, Para p)
        {
            SourceData sc = rw.ThisSource;
            if (sc == null) { return null; }

            if (p == Para.Active) { return sc.ActivePath; }
            if (p == Para.Work) { return sc.WorkPath; }
            // Only Active and Work are supported; any other Para throws.
            throw new Exception();
        }
    }
}
