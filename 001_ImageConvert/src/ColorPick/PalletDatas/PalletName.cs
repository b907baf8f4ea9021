/*
 * Builds a palette from a .itpn list file. The Loader resolves each listed name to a .itpd palette
 * or a .itpa append file under the palette folder. Palettes become datas, and append files fill
 * Apnd. ColorLines flattens the rows of every loaded palette in load order. NameCheck decides by
 * layer name which special handling a layer gets, and Convs picks a conversion curve by pattern
 * key. Both read only what the Loader put into Apnd, so loading has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using GeneralO;
using ImageConvert;
using ImageConvert.Compositer;
using IceDatas;
using ImageConvert.PalletRuns;
using ImageConvert.PalletRuns.PData;

namespace ColorPick.PalletDatas
{
    /// <summary>
    /// パレットの実際の色本体のクラス
    /// </summary>
    public class PalletName : PalletPrime
    {
        #region 変換曲線
        /// <summary>
        /// Curves are found by short pattern keys; CloudSystem asks for "e" when erasing, "c" for
        /// change clouds and "l" for line masks.
        /// </summary>
        public static class Convs
        {
            /// <summary>
            /// パターン名に対応するコンバータを返します
            /// </summary>
            public static IceConv GetConv(PalletName pn, string ptn)
            {
                SineCurver sn;
                // Falls back to the curve stored under "a", which also receives every
                // <ConvertCurve> block that names no keys. With no curve at all, a plain IceConv
                // is returned.
                pn.Apnd.CurveDic.TryGetValue(ptn, out sn);
                if (sn == null) pn.Apnd.CurveDic.TryGetValue("a", out sn);
                IceConv ret = sn != null ? new SineConv(sn) : new IceConv();
                return ret;
            }
            private static Func<byte, byte> CreateSineConv(SineCurver sn)
            {
                Func<byte, byte> f = b => sn.UserConvert(b);
                return f;
            }
        }
        #endregion
        #region 念のためコントロールをかわす場所
        /// <summary>
        /// Every check looks up the layer's Name in a set or dictionary filled from the append
        /// file, so matching is by exact, case-sensitive name.
        /// </summary>
        public static class NameCheck
        {
            /// <summary>
            /// チェックベースで使われます
            /// </summary>
            internal static bool Cheek(PalletName body, IceImage ly)
            {
                return body.Apnd.chks.Contains(ly.Name);
            }
            /// <summary>
            /// 消し処理
            /// </summary>
            internal static bool Erase(PalletName body, IceImage ly)
            {
                return body.Apnd.erss.Contains(ly.Name);
            }
            /// <summary>
            /// 色変え
            /// </summary>
            internal static bool Chang(PalletName body, IceImage ly)
            {
                return body.Apnd.chns.Contains(ly.Name);
            }
            /// <summary>
            /// 単色化
            /// </summary>
            internal static bool TryGetOneColor(PalletName body, IceImage ly, ref int c)
            {
                // c becomes 0 when the name is missing, because TryGetValue always assigns its out
                // argument.
                return body.Apnd.ocDic.TryGetValue(ly.Name, out c);
            }
            /// <summary>
            /// 下書き線色変え
            /// </summary>
            internal static bool TryGetLineChanger(PalletName body, IceImage ly, ref Dictionary<int, byte[]> dic)
            {
                var com = body.Apnd;
                int index;
                // An index set by a LineChangePallet line is tried before a data block registered
                // under the same name.
                if (com.lcDicIndex.TryGetValue(ly.Name, out index))
                {
                    // An index outside lcDicList falls through to the data-block lookup instead of
                    // throwing.
                    if (-1 < index && index < com.lcDicList.Count)
                    {
                        dic = com.lcDicList[index];
                        return true;
                    }
                }
                LineChangeData cd;
                if (com.LineChngDataDic.TryGetValue(ly.Name, out cd))
                {
                    dic = cd.GetDic();
                    return true;
                }
                // dic is left untouched when neither source matches.
                return false;
            }
            /// <summary>
            /// 変色雲判定
            /// </summary>
            internal static bool IsChangeClouder(PalletName body, IceImage ly)
            {
                var p = body.Apnd;
                // Either a row number or a data block marks a layer as a change cloud;
                // CloudSystem.ChangeCloudSet then tries the data block first.
                if (p.ChngCloudRowDic.ContainsKey(ly.Name)) return true;
                if (p.ChngCloudDataDic.ContainsKey(ly.Name)) return true;
                return false;
            }
            /// <summary>
            /// 横に変色雲対応
            /// </summary>
            internal static bool TryGetChangeRow(PalletName body, IceImage ly, ref int c)
            {
                return body.Apnd.ChngCloudRowDic.TryGetValue(ly.Name, out c);
            }
            /// <summary>
            /// データによる変色雲対応
            /// </summary>
            internal static bool TryGetChangeData(PalletName body, IceImage ly, ref ChangeCloudData cloud)
            {
                return body.Apnd.ChngCloudDataDic.TryGetValue(ly.Name, out cloud);
            }
            /// <summary>
            /// 混合用雲判定
            /// </summary>
            internal static bool IsHybrid(PalletName body, NameMemory memo, IceImage ly)
            {
                var p = body.Apnd;
                // Besides answering, this registers the layer's hybrid data in memo, and
                // NameMemory.HyCloudGet later depends on that, so the call is a required step and
                // not only a test.
                if (p.HyCloudDic.ContainsKey(ly.Name))
                {
                    HybridCloudData th = null;
                    var b = p.HyCloudDic.TryGetValue(ly.Name, out th);
                    if(!b)throw new Exception();
                    memo.HyCloudSet(ly, th);
                    return true;
                }
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Builds a new list on every read by joining the rows of each palette in load order. Row
        /// indexes therefore run across palettes: with palettes of 5 and 3 rows, the second
        /// palette's first row is index 5.
        /// </summary>
        internal override List<ColorRowLine> ColorLines
        {
            get
            {
                List<ColorRowLine> list = new List<ColorRowLine>();
                foreach (var t in this.datas) list.AddRange(t.Lines);
                return list;
            }
        }
        /// <summary>
        /// Replaced as a whole by TryLoad with the list that OnNameLoad returns.
        /// </summary>
        private List<PalletData> datas = new List<PalletData>();
        internal Appender Apnd = new Appender();
        /// <summary>
        /// パレット変換した下書きごとのパレットのコンストラクタ
        /// </summary>
        public PalletName() : base() { }
        #region 読み込み
        public static class Loader
        {
            /// <summary>
            /// 名前の内容の読み込みを試みます
            /// </summary>
            public static PalletName TryLoad(string topDir, string header)
            {
                // A missing folder is reported to the user and gives null.
                if (!Directory.Exists(topDir))
                {
                    MessageBox.Show("パレット用フォルダが存在しません");
                    return null;
                }
                // Every .itpn file below topDir is gathered and keyed by MyPathList.ToPathDic so
                // that header selects one. With no match, null is returned without a message.
                string[] array = Directory.GetFiles(topDir, "*.itpn", SearchOption.AllDirectories);
                var dic = MyPathList.ToPathDic(array, true);
                if (dic.ContainsKey(header))
                {
                    var path = dic[header];
                    PalletName p = new PalletName();
                    // Passing p lets the .itpa entries write into p.Apnd while the .itpd palettes
                    // come back as the list.
                    p.datas = OnNameLoad(path, p);
                    return p;
                }
                return null;
            }

            #region 読み込み
            /// <summary>
            /// このファイルにのっとった名前を作り、含まれたパレットを読み込む
            /// 読み込んだパレットはAppendに追加される
            /// </summary>
            public static List<PalletData> OnNameLoad(string path, PalletName body = null)
            {
                List<PalletData> list = new List<PalletData>();
                List<string> heads = new List<string>();

                // Counts every non-empty line, including lines with other extensions. After the
                // resolved paths are subtracted, the remainder is reported: 4 lines of which 3
                // resolve to files gives a message for 1.
                int allFile = 0;//重複も含めた全体の問題なさそうなファイルの数
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sr = new StreamReader(fs))
                {
                    string st = sr.ReadLine();
                    while (st != null)
                    {
                        if (st.Length != 0)
                        {
                            allFile++;
                            string h = ToitodHeads(st);
                            // Lines with any other extension are counted above but dropped here.
                            if (h != null) heads.Add(h);
                        }
                        st = sr.ReadLine();
                    }
                }
                // Names are resolved under the palette top folder derived from the list file's own
                // path.
                string top = IceConnect.TryGetPalletTop(path);
                List<string> tpds = ItpdPathList(top, heads);
                // Each resolved name is subtracted, so only names that matched no file stay
                // counted.
                allFile -= tpds.Count;//読み込めたのとかぶったのを引く
                // Files are handled in list order, so a later .itpa replaces keyed settings of an
                // earlier one. Append files are skipped when body is null.
                foreach (string tpd in tpds)
                {
                    string ext = Path.GetExtension(tpd);
                    if (ext == ".itpd")
                    {
                        PalletData pd = PalletData.LineLoad(tpd);
                        list.Add(pd);
                    }
                    else if (ext == ".itpa")
                    {
                        if (body != null) ReadAppend(tpd, body);
                    }
                }
                if (0 < allFile) MessageBox.Show(allFile + "個のファイルが読み込まれませんでした", Path.GetFileName(path));
                return list;
            }
            private static string ToitodHeads(string st)
            {
                string ext = Path.GetExtension(st);
                // A name without an extension is taken as a palette, so "skin" becomes
                // "skin.itpd"; any other extension gives null.
                if (ext == ".itpd" || ext == ".itpa") return st;
                if (ext.Length == 0) return st + ".itpd";
                return null;
            }
            #endregion

            #region 追加読み込み
            public static void ReadAppend(string path, PalletName body)
            {
                // A missing append file is ignored without a message.
                if (!File.Exists(path)) return;
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sr = new StreamReader(fs))
                {
                    string st = sr.ReadLine();
                    while (st != null)
                    {
                        if (st.Length != 0)
                        {
                            // Every line is offered to all four handlers. A matching handler reads
                            // its value lines from sr itself, so the outer loop continues after
                            // them.
                            _App1(st, sr, body);
                            _App2(st, sr, body);
                            _App3(st, sr, body);
                            _App4(st, sr, body);
                        }
                        st = sr.ReadLine();
                    }
                }
            }
            private static void _App1(string st, StreamReader sr, PalletName body)
            {
                // The next line is the value, and at the end of the file null is stored.
                if (st == "DefaultFlag") body.Apnd.DefaultFlag = sr.ReadLine();
                if (st == "CheekBaseAlpha")
                {
                    // An unparsable or missing value makes byte.Parse throw, and the earlier value
                    // is kept; the value line is consumed either way.
                    try { body.Apnd.CkBase = byte.Parse(sr.ReadLine()); }
                    catch { }
                }
                // Two spellings are accepted for the same setting.
                if (st == "CheekPatternAlpha" || st == "CheekPtrnAlpha")
                {
                    try { body.Apnd.CkPtn = byte.Parse(sr.ReadLine()); }
                    catch { }
                }
            }
            private static void _App2(string st, StreamReader sr, PalletName body)
            {
                // Empty or missing names are skipped by CheckNameAdd, and names repeated across
                // lines are kept once.
                if (st == "CheekName") CheckNameAdd(sr.ReadLine(), body.Apnd.chks);
                if (st == "EraseName") CheckNameAdd(sr.ReadLine(), body.Apnd.erss);
                if (st == "ChangeName") CheckNameAdd(sr.ReadLine(), body.Apnd.chns);
            }
            private static void _App3(string st, StreamReader sr, PalletName body)
            {
                // The name and the value are read from the next two lines in that order.
                if (st == "OneColor")
                {
                    var name = sr.ReadLine();
                    var color = sr.ReadLine();
                    OneColorSet(name, color, body);
                }
                if (st == "LineChangePallet")
                {
                    var name = sr.ReadLine();
                    var change = sr.ReadLine();
                    LineChangeSet(name, change, body);
                }
                if (st == "ChangeCloudRow")
                {
                    var name = sr.ReadLine();
                    var row = sr.ReadLine();
                    ChangeCloudRowSet(name, row, body);
                }
            }
            private static void _App4(string st, StreamReader sr, PalletName body)
            {
                // Data blocks read themselves from sr and return the name to register under; a
                // null name registers nothing.
                if (st == LineChangeData.StartWord)
                {
                    LineChangeData d = new LineChangeData();
                    var name = d.DataRead(sr);
                    if (name != null) body.Apnd.LineChngDataDic[name] = d;
                }
                if (st == ChangeCloudData.StartWord)
                {
                    ChangeCloudData cd = new ChangeCloudData();
                    var name = cd.DataRead(sr);
                    if (name != null) body.Apnd.ChngCloudDataDic[name] = cd;
                }
                if (st == "<HybridCloud>")
                {
                    var d = new HybridCloudData();
                    var f = d.DataRead(sr);
                    if (f != null) body.Apnd.HyCloudDic[f] = d;
                }
                if (st == "<ConvertCurve>")
                {
                    var d = new SineCurver();
                    var names = d.DataRead(sr);
                    // A curve with no names becomes the fallback "a", and one curve object is
                    // shared by all the names it lists.
                    if (names.Count == 0) names.Add("a");
                    foreach (var n in names) body.Apnd.CurveDic[n] = d;
                }
            }

            #region 各行処理
            private static void CheckNameAdd(string st, HashSet<string> target)
            {
                if (st != null && st.Length > 0)
                {
                    if (!target.Contains(st)) target.Add(st);
                }
            }
            private static void OneColorSet(string name, string cString, PalletName body)
            {
                if (name == null || cString == null) return;
                if (name.Length == 0) return;
                var c = ColorBit.StringToColor(cString);
                // A color with alpha 0 is rejected, matching the rule that alpha 0 means no color.
                if (c.A == 0) return;
                int i = ColorBit.ToColorInt(c);
                body.Apnd.ocDic[name] = i;
            }
            private static void LineChangeSet(string name, string pdStr, PalletName body)
            {
                if (name == null || pdStr == null) return;
                if (name.Length == 0) return;
                // The value names a palette file, and ".itpd" is added when it has no extension.
                string tpd = ToitodHeads(pdStr);
                if (tpd == null) return;
                // Resolved against the palette top obtained with a null path, unlike OnNameLoad,
                // which derives it from the list file; only the first match is loaded.
                string palletTop = IceConnect.TryGetPalletTop(null);
                var paths = ItpdPathList(palletTop, new List<string>() { tpd });
                if (paths.Count < 1) return;
                var tpdPath = paths[0];
                var pallet = PalletData.LineLoad(tpdPath);
                _PalletToBytes(name, pallet, body);
            }
            private static void _PalletToBytes(string name, PalletData prime, PalletName body)
            {
                //パレットからByteの辞書を作る
                var dic = new Dictionary<int, byte[]>();
                // Only rows holding a column-0 entry take part. Column 0 becomes the key and
                // column 1's bytes the value, or an empty array when the row has no column 1.
                var lines = prime.Get_UsingLineArray();
                foreach (var c in lines)
                {
                    int val;
                    if (c.TryGet_Int(0, out val))
                    {
                        byte[] bytes;
                        if (c.TryGet_Bytes(1, out bytes))
                            dic[val] = bytes;
                        else dic[val] = new byte[0];
                    }
                }
                //Bodyに追加する
                body.Apnd.lcDicList.Add(dic);
                // The name points at the dictionary just appended; a repeated name moves to the
                // newest one, and the older dictionary stays in the list.
                body.Apnd.lcDicIndex[name] = body.Apnd.lcDicList.Count - 1;
            }
            private static void ChangeCloudRowSet(string name, string row, PalletName body)
            {
                if (name == null || row == null) return;
                if (name.Length == 0) return;
                byte r;
                // Only text that parses as 0–255 is stored; anything else is ignored.
                if (byte.TryParse(row, out r))
                {
                    body.Apnd.ChngCloudRowDic[name] = (int)r;
                }
            }
            #endregion
            #endregion

            /// <summary>
            /// ファイルヘッダーのリストにあわせて、パスのリストを返します
            /// サブフォルダは順サーチで一番浅いものを使います
            /// 見つからなかったものは空になります
            /// </summary>
            public static List<string> ItpdPathList(string topDir, List<string> heads)
            {
                // Names with no file are left out, so the result can be shorter than heads.
                List<string> ret = new List<string>();
                if (topDir == null || !Directory.Exists(topDir)) return ret;
                var outDic = GetItpdPathDic(topDir, false);
                var inDic = GetItpdPathDic(topDir, true);
                foreach (var h in heads)
                {
                    // A file directly in topDir is used before one in a subfolder; among subfolder
                    // files with the same name, the last one enumerated is kept.
                    if (outDic.ContainsKey(h)) ret.Add(outDic[h]);
                    else if (inDic.ContainsKey(h)) ret.Add(inDic[h]);
                }
                return ret;
            }
            private static Dictionary<string, string> GetItpdPathDic(string top, bool all)
            {
                var so = all ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                Dictionary<string, string> ret = new Dictionary<string, string>();
                // "*.itp*" takes the four-letter extensions on Mono as well, where "*.itp" matches
                // only ".itp"; the exact check below keeps only .itpd and .itpa.
                string[] ext = Directory.GetFiles(top, "*.itp*", so);
                foreach (var s in ext)
                {
                    var extst = Path.GetExtension(s);
                    // Keys are file names with their extension, so "skin.itpd" and "skin.itpa" are
                    // separate entries.
                    if (extst == ".itpd" || extst == ".itpa")
                    {
                        var name = Path.GetFileName(s);
                        ret[name] = s;
                    }
                }
                return ret;
            }
        }
        #endregion
    }
}
