/*
 * Holds one item's output settings: the mode, the output folder, the item's own head name, that
 * head joined onto its parents' heads, and the choice of frame or cut output. The settings come
 * from three sources: the output dialog, a bare mode, or a keyword block in a saved file.
 * OutPut_Save writes the same block back out. OverRide layers a parent's data (own=false) and the
 * item's own data (own=true) onto one object to give the settings that take effect.
 */
using System.IO;
using IceTray.Files;
using IceTray.Forms;
namespace IceTray.Datas
{
    /// <summary>
    /// アイテムごとの出力設定
    /// </summary>
    internal class OutPutData
    {
        internal OutPutData(OutputForm form)
        {
            OutMode = form.OutMode;
            OutFolder = form.OutFolder;
            MyHead = form.HeadName;
            // This starts as the item's own head. OverRide later replaces it with the parent's
            // chain or appends to it.
            FinalHeadName = MyHead;
            IsFrame = form.IsFrame;
        }
        /// <summary>
        /// Folder and both heads stay null, and IsFrame stays false.
        /// </summary>
        internal OutPutData(OutPutMode mode)
        {
            OutMode = mode;
        }
        /// <summary>
        /// "OutPut---"の次の行から"OutPutEnd---"まで読む
        /// </summary>
        internal OutPutData(StreamReader sr, string path)
        {
            // Keys may come in any order, and a key that is absent keeps its default. Unknown
            // lines are skipped. Reading stops at the end marker or at the end of the stream.
            for (string st = sr.ReadLine(); st != null; st = sr.ReadLine())
            {
                if (st == "Mode")
                {
                    // A missing or non-numeric value leaves the mode unchanged, and the value line
                    // is consumed either way.
                    try { OutMode = (OutPutMode)int.Parse(sr.ReadLine()); }
                    catch { }
                }
                if (st == "Folder") { OutFolder = SaveLoad.PathRead(sr, path); }
                if (st == "Head") { MyHead = sr.ReadLine(); }
                // Frame has no value line; the keyword alone means frame output.
                if (st == "Frame") { IsFrame = true; }
                if (st == "OutPutEnd---") { break; }
            }
            // This is set after the loop, so it matches the head that was read, or is null when
            // none was.
            FinalHeadName = MyHead;
        }

        internal OutPutMode OutMode { get; set; }
        internal string OutFolder;
        /// <summary>
        /// 親のヘッドに自分のヘッドを繋いだもの(ファイル名の頭)
        /// </summary>
        internal string FinalHeadName;
        /// <summary>
        /// 自分のヘッド(アイテムの名前になる)
        /// </summary>
        internal string MyHead;
        internal bool IsFrame;

        /// <summary>
        /// 親の設定(own=false)の上に自分の設定(own=true)を重ねる。
        /// フォルダと形式は近い方が勝ち、モードは自分のものだけ。ヘッドは親のものの後ろに自分のものを繋ぐ。
        /// </summary>
        internal void OverRide(OutPutData other, bool own)
        {
            // A null folder in other keeps the folder already set here.
            if (other.OutFolder != null) { OutFolder = other.OutFolder; }
            // IsFrame is copied unconditionally, so the last data layered in decides it.
            IsFrame = other.IsFrame;
            if (own)
            {
                OutMode = other.OutMode;
                MyHead = other.MyHead;
                // Appending works with a null start: null + "B" gives "B", and "A_" + "B" gives
                // "A_B".
                FinalHeadName += other.MyHead;
            }
            else
            {
                // The parent's whole chain replaces whatever was here.
                FinalHeadName = other.FinalHeadName;
            }
        }

        /// <summary>
        /// フォルダはソースと同じく.lnからの相対で書く
        /// </summary>
        internal static void OutPut_Save(StreamWriter sw, OutPutData data, string path)
        {
            sw.WriteLine("OutPut---");
            // Only modes other than Normal are written, each as its integer value on the next
            // line.
            if (data.OutMode != OutPutMode.Normal)
            {
                sw.WriteLine("Mode");
                sw.WriteLine(((int)data.OutMode).ToString());
            }
            if (data.OutFolder != null)
            {
                sw.WriteLine("Folder");
                SaveLoad.PathWrite(sw, path, data.OutFolder);
            }
            if (data.MyHead != null)
            {
                sw.WriteLine("Head");
                sw.WriteLine(data.MyHead);
            }
            // Frame is written as a keyword only, with no value line, to match the reader.
            if (data.IsFrame) { sw.WriteLine("Frame"); }
            sw.WriteLine("OutPutEnd---");
        }
    }
}
