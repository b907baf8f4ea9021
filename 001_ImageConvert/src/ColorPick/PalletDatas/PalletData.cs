/*
 * Holds a palette as an ordered list of color row lines plus a list of groups, and reads and
 * writes it as a line-oriented text file. Callers address a color by line index and a displayed
 * row; GetColor and SetColor pass the row through _RowConvert, which remaps it according to
 * ViewPtn, while MaxRow maps stored keys back the other way to find how many displayed rows are in
 * use. Saving writes one keyword block per line and then one per group; loading walks the same
 * keywords, and each block reader hands back, by ref, the keyword that ended it so the main loop
 * can dispatch on it without reading it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System;
using ColorPick.PalletDatas.Group;
using GeneralO;
using ColorPick;
using Utility;

namespace ColorPick.PalletDatas
{

    /// <summary>
    /// パレット読み込みの高階要素
    /// </summary>
    public class PalletData : PalletPrime
    {
        /// <summary>
        /// Returns the same list instance as Lines, so the base-class view and the editing methods
        /// here work on one shared list.
        /// </summary>
        internal override List<ColorRowLine> ColorLines
        {
            get { return Lines; }
        }

        internal List<ColorRowLine> Lines = new List<ColorRowLine>();
        /// <summary>
        /// Filled in this class only by the loading constructor, and written after all lines when
        /// saving.
        /// </summary>
        internal PalletGroupList Groups = new PalletGroupList();

        /// <summary>　表示パターン　</summary>
        public int ViewPtn = 0;

        /// <summary>　読み込んだファイルのパス。　</summary>
        internal string LoadFile = null;

        /// <summary>
        /// フォームで共有する、デフォルトの行数
        /// </summary>
        int max = 3;

        public PalletData(){}

        /// <summary>
        /// Returns null rather than throwing when the index is outside 0..Count-1; GetColor turns
        /// that null into Color.Empty.
        /// </summary>
        public ColorRowLine GetLine(int x)
        {
            if (-1 < x && x < ColorLines.Count)
            { return ColorLines[x]; }
            return null;
        }

        /// <returns>無ければ、Emptyを返すよ。</returns>
        public Color GetColor(int index, int row, bool convert = true)
        {
            ColorRowLine crl = GetLine(index);
            if (crl != null)
            {
                // With convert set, the displayed row is mapped to a stored key first; pass false
                // when the row is already a stored key.
                if (convert)
                { row = _RowConvert(row, false); }
                return crl.GetColor(row);
            }
            return Color.Empty;
        }


        /// <summary>
        /// 指定位置に、色をセットする。できる。
        /// </summary>
        public void SetColor(Color c, int x, int row, bool convert=true)
        {
            // x may equal Lines.Count, which appends one new line; anything further out throws, so
            // lines can only grow one at a time.
            if (x < 0 || Lines.Count < x)
            { throw new Exception(); }

            if (x == Lines.Count)
            { Lines.Add(new ColorRowLine()); }

            ColorRowLine crl = Lines[x];

            if (convert) { row = _RowConvert(row, false);}

            // A color with alpha 0 is treated as an erase request and handed to the line as
            // Color.Empty instead of being stored with its RGB.
            if (c.A == 0)
            {
                //色を消したいとき。
                crl.Set(row, Color.Empty);
                if (x == Lines.Count - 1 && crl.Keys.Count == 0)
                { Lines.RemoveAt(x); }
            }
            else
            { crl.Set(row, c); }
        }
        /// <summary>
        /// ぱれっとファイルからの、みかけ左右を補正する、最終手段。
        /// </summary>
        public int _RowConvert(int prime, bool reverse = false)
        {
            // Pattern 0 is the identity; patterns 1 and 2 permute rows 1..3 and 1..5, and every
            // other row or pattern passes through unchanged. Example, pattern 1: forward 1 -> 3, 2
            // -> 1, 3 -> 2; rows 0 and 4 stay as they are.
            if (ViewPtn == 0) { return prime; }

            Dictionary<int,int> dic = null;
            if (ViewPtn == 1)
            {
                dic = new Dictionary<int, int>(){   {1, 3},
                                                    {2, 1},
                                                    {3, 2}  };
            }
            else if (ViewPtn == 2)
            {
                dic = new Dictionary<int, int>(){   {1, 5},
                                                    {2, 3},
                                                    {3, 1},
                                                    {4, 2},
                                                    {5, 4}  };
            }
            if (dic != null)
            {
                // Reverse mode searches the values for prime and returns its key, undoing the
                // forward map; under pattern 2, reverse of 1 is 3 because forward maps 3 to 1.
                if (reverse)
                {
                    foreach (int Key in dic.Keys)
                    { if (dic[Key] == prime) { return Key; } }
                }
                else
                {
                    if (dic.ContainsKey(prime))
                    { return dic[prime]; }
                }
            }
            return prime;
        }

        /// <summary>
        /// 見た目的に、範囲外のラインかどうか。
        /// </summary>
        public bool IsBorder(int index)
        {
            if (-1 < index && index < ColorLines.Count)
            {
                ColorRowLine crl = ColorLines[index];
                if (crl is BorderCRL)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// フォーム呼び出し時と共有する数値をインクリメント・デクリメントする。
        /// </summary>
        public void MaxChange(bool up)
        {
            // Growing sets max one past the deepest row in use, and MaxRow already returns at
            // least max, so the count rises by at least one; shrinking steps down by one and stops
            // at 1.
            if (up)
            { max = MaxRow()+1; }
            else
            {
                max--;
                if(max<1){max = 1;}
            }
        }

        /// <summary>
        /// ファイルのラインの中から、格納されている色が一番下にあるものを持ってくる。
        /// </summary>
        public int MaxRow()
        {
            int m = 0;
            foreach (ColorRowLine crl in Lines)
            {
                foreach (int FN in crl.Keys)
                {
                    // Stored keys are mapped back to displayed rows and turned into a count: key 1
                    // under pattern 1 reverses to row 2 and counts as 3 rows. Negative keys give 0
                    // or less and never raise the count.
                    int N = _RowConvert(FN, true) + 1;
                    if (N > m)
                    { m = N; }
                }
            }
            // Never reports fewer rows than the shared default held in max.
            return Math.Max(max, m);
        }


        public int LinesCount()
        { return Lines.Count; }

        #region フォーム読み込み保存

        /// <summary>
        /// ラインを保存する
        /// </summary>
        public static void LineSave(PalletData pd)
        {
            string load = pd.LoadFile;
            // With no remembered path the user picks one in the palette folder; cancelling leaves
            // the file untouched and LoadFile still null.
            if (load == null)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                // 初期ディレクトリ
                sfd.InitialDirectory = GeneralO.SysPath.PalletFolder;
                sfd.Filter = "パレットファイル|*.itpd";

                DialogResult res = sfd.ShowDialog();
                if (res == DialogResult.OK)
                { load = sfd.FileName; }
                else
                { return; }
            }

            // FileMode.Create truncates an existing file, so every save rewrites the whole
            // palette.
            using (FileStream stream = new FileStream(load, FileMode.Create,
                FileAccess.Write, FileShare.ReadWrite))
            using (StreamWriter sw = new StreamWriter(stream))
            {
                pd.Pallet_Save(sw);
                // The path is remembered only after writing returns, so later saves go to the same
                // file without asking.
                pd.LoadFile = load;
            }


        }

        /// <summary>
        /// ラインを保存する本体。
        /// </summary>
        void Pallet_Save(StreamWriter sw)
        {
            foreach (ColorRowLine crl in Lines)
            {
                // Border lines are written as the bare keyword empty plus an optional Name pair,
                // without colors; the loader recreates them as BorderCRL from that keyword.
                if (crl.GetType() == typeof(BorderCRL))
                {
                    sw.WriteLine("empty");
                    if (crl.Name != null)
                    {
                        sw.WriteLine("Name");
                        sw.WriteLine(crl.Name);
                    }
                }
                else
                {
                    __SaveOneLine(sw, crl);
                }

            }
            // Groups follow all lines; the loader relies on this order because a group block ends
            // only at the next group keyword or end of file.
            foreach (PalletGroup pg in Groups)
            {
                __SaveGroup(sw, pg);
            }
        }
        void __SaveOneLine(StreamWriter sw, ColorRowLine ln)
        {
            sw.WriteLine("line");

            //1行。前提知識…Keysには、保存するものしか入っていない。
            int max = 0;
            // The slot count is one past the highest non-negative key; negative keys give 0 or
            // less here and are written separately below. Example: keys {0, 2, -1} give 3 slots.
            foreach (int i in ln.Keys)
            { max = Math.Max(max, i + 1); }

            //基本6色。先に確定しておくとオーバーフローを起こさないかも。
            Color c;
            // Missing slots are written as X so positions survive: keys {0, 2} produce color, X,
            // color, and the loader skips X while still advancing its index.
            for (int i = 0; i < max; i++)
            {
                if (ln.TryGet_Color(i, out c))
                { sw.WriteLine(c.ToArgb().ToString()); }
                else
                { sw.WriteLine("X"); }
            }

            //オーバーフローフラグ。
            if (ln.TryGet_Color(-1, out c)) { sw.WriteLine("ChangeA"); sw.WriteLine(c.ToArgb().ToString()); }
            // Together with the ChangeA line above, keys -1, -2 and -3 are saved under ChangeA,
            // ChangeB and ChangeC, each followed by the ARGB integer.
            if (ln.TryGet_Color(-2, out c)) { sw.WriteLine("ChangeB"); sw.WriteLine(c.ToArgb().ToString()); }
            if (ln.TryGet_Color(-3, out c)) { sw.WriteLine("ChangeC"); sw.WriteLine(c.ToArgb().ToString()); }

            //アルファに違った値を入れたかどうか。
            if (ln.AlphaActive)
            {
                // Alpha is written only when AlphaActive is set and Flag only when nonzero, so a
                // file without them leaves those properties as a new ColorRowLine has them.
                sw.WriteLine("AlphaChange");
                sw.WriteLine(ln.Alpha.ToString());
            }

            //フラグ値。
            if (ln.Flag != 0)
            {
                sw.WriteLine("Flag");
                sw.WriteLine(ln.Flag.ToString());
            }

            //なまえ
            if (ln.Name != null)
            {
                sw.WriteLine("Name");
                sw.WriteLine(ln.Name);
            }

        }
        void __SaveGroup(StreamWriter sw, PalletGroup ln)
        {
            sw.WriteLine("group");
            sw.WriteLine("Start");
            sw.WriteLine(ln.Start);
            sw.WriteLine("Len");
            sw.WriteLine(ln.Len);
            if (ln.Name != null)
            {
                sw.WriteLine("Name");
                sw.WriteLine(ln.Name);
            }
        }

        /// <summary>
        /// パスを入力して、PalletDataのラインにセットする。
        /// </summary>
        /// <param name="path"></param>
        public static PalletData LineLoad( string path)
        {
            PalletData pd = null;
            // Any exception from opening the file propagates to the caller; the reader is closed
            // as soon as the constructor returns.
            using (FileStream stream = new FileStream(path, FileMode.Open,
                FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(stream))
            { pd = new PalletData(sr, path); }

            return pd;
        }
        public PalletData(StreamReader sr, string load)
        {
            //1行づつ読む
            string st = sr.ReadLine();
            while (st != null)
            {
                // Each branch leaves st holding the next unconsumed keyword, or null at end, so no
                // extra line may be read after them; only unknown lines are skipped here.
                if (st == "line" || st=="empty")
                {
                    //一行を読み込む
                    ColorRowLine crl = __LoadOneLine(sr, ref st);
                    Lines.Add(crl);
                }
                else if (st == "group")
                {
                    PalletGroup pg = __LoadGroup(sr, ref st);
                    Groups.Add(pg);
                }
                else
                { st = sr.ReadLine(); }
            }
            // Groups are checked only once all are read, then the path is remembered so a later
            // LineSave overwrites this file without a dialog.
            Groups.DoubleCheck();
            LoadFile = load;
        }
        /// <summary>
        /// クラスを見てきて、一行分の読み込み。
        /// 最後の読んだ言葉を、refで次のやつに持ち込む。
        /// </summary>
        ColorRowLine __LoadOneLine(StreamReader sr, ref string lastWord)
        {
            ColorRowLine crl = new ColorRowLine();
            // The header keyword decides the type: empty produces a BorderCRL, line a plain
            // ColorRowLine.
            if (lastWord == "empty") { crl = new BorderCRL(); }
            //0から、色を補っていく
            int i = 0;
            string st=null;
            st = sr.ReadLine();
            // Reads until the next block keyword or end of stream; a keyword such as ChangeA, Flag
            // or Name consumes the following line as its value.
            for (; st != null; st = sr.ReadLine())
            {
                //次へ！
                if(st=="line" || st=="empty"|| st=="group")
                { break; }

                if (st == "ChangeA")
                { Color? r = ReadColor(sr.ReadLine()); if (r != null) { crl.Set(-1, r.Value); } }
                else if (st == "ChangeB")
                { Color? r = ReadColor(sr.ReadLine()); if (r != null) { crl.Set(-2, r.Value); } }
                else if (st == "ChangeC")
                { Color? r = ReadColor(sr.ReadLine()); if (r != null) { crl.Set(-3, r.Value); } }
                else if (st == "AlphaChange")
                { crl.Alpha = ReadByte(sr.ReadLine()); }
                else if (st == "Flag")
                { crl.Flag = ReadByte(sr.ReadLine()); }
                else if (st == "Name")
                { crl.Name = sr.ReadLine(); }
                else if (st == "CheekOK")
                { crl.CheekOK = true; }
                else//通常読み込み
                {
                    //正しく欠番なく読み込んだか
                    //一行を保存
                    Color? r = ReadColor(st);
                    if (r != null) { crl.Set(i, r.Value); }
                    i++;
                }
            }
            // Hands the stopping keyword, or null at end of stream, back to the constructor's
            // loop.
            lastWord = st;
            return crl;
        }
        PalletGroup __LoadGroup(StreamReader sr, ref string lastWord)
        {
            // A group starts at 0 with length 0 and no name; an unparsable Start or Len value is
            // ignored and keeps the current value.
            PalletGroup crl = new PalletGroup(0, 0, null);
            string st = null;
            st = sr.ReadLine();
            // Only another group keyword ends this block; lines other than Name, Start and Len are
            // skipped.
            for (; st != null; st = sr.ReadLine())
            {
                //次へ！
                if (st == "group")
                { break; }

                if (st == "Name")
                { crl.Name = sr.ReadLine(); }
                else if (st == "Start")
                {
                    try { crl.Start = short.Parse(sr.ReadLine()); }
                    catch { }
                }
                else if (st == "Len")
                {
                    try { crl.Len = short.Parse(sr.ReadLine()); }
                    catch { }
                }                        
            }
            lastWord = st;
            return crl;
        }

        /// <summary>
        /// 文字列Colorをintで読み込んで、Color.FromArgbで作り出す。
        /// </summary>
        Color? ReadColor(string st)
        {
            // Color.FromArgb(int) takes alpha from the high byte, reversing ToArgb from saving;
            // text that is not a 32-bit integer, including X or null, yields null.
            try
            {
                int i = Int32.Parse(st);
                Color c = Color.FromArgb(i);
                return c;
            }
            catch { return null; }
        }

        /// <summary>
        /// Unparsable, null or out-of-range text (outside 0..255) falls back to 255.
        /// </summary>
        byte ReadByte(string st)
        {
            try
            {
                byte i = Byte.Parse(st);
                return i;
            }
            catch { return 255; }
        }
        #endregion 
    }

}
