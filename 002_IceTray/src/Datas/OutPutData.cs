using System;
using System.IO;
using IceTray.Forms;
namespace IceTray.Datas
{
    internal class OutPutData
    {
        internal OutPutData(OutputForm form) { throw new NotImplementedException(); }
        internal OutPutData(OutPutMode mode) { throw new NotImplementedException(); }
        internal OutPutData(StreamReader sr, string path) { throw new NotImplementedException(); }
        internal OutPutMode OutMode { get; set; }
        internal string OutFolder;
        internal string FinalHeadName;
        internal string MyHead;
        internal bool IsFrame;
        internal void OverRide(OutPutData other, bool own) { throw new NotImplementedException(); }
        internal static void OutPut_Save(StreamWriter sw, OutPutData data, string path) { throw new NotImplementedException(); }
    }
}
