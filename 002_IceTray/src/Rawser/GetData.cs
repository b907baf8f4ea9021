using System;
using IceTray.Raws;
namespace IceTray.Rawser
{
    internal static class GetData
    {
        internal static string ActiveSourcePath(RawBar rw, Para p) { throw new NotImplementedException(); }
    }
}
