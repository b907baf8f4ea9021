/*
 * Serves as the base for palettes that expose their rows through ColorLines and build lookup
 * tables from them. In GetReactDic and GetColorsDic, a row index is the row's position in
 * ColorLines, and BorderCRL rows are skipped but still use up an index, so both maps stay aligned
 * with the flat list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GeneralO;
using ImageConvert;
using ImageConvert.Compositer;

namespace ColorPick.PalletDatas
{
    /// <summary>
    /// 親パレットのクラスです
    /// </summary>
    public abstract class PalletPrime
    {
        /// <summary>
        /// パレットの色の行のリスト
        /// </summary>
        internal abstract List<ColorRowLine> ColorLines { get; }

        protected PalletPrime() { }

        #region アクセス
        /// <summary>
        /// ピクセルへの反映用のカラーバイトが入っています
        /// </summary>
        public ColorRowLine[] Get_UsingLineArray()
        {
            // ColorLines may build a new list on each read, so each method reads it only once.
            var list = this.ColorLines;

            List<ColorRowLine> uselist = new List<ColorRowLine>();
            foreach (var cl in list)
            {
                if (cl is BorderCRL) continue;
                // Rows with no column-0 entry are left out, so the array can be shorter than
                // ColorLines and its positions do not match row numbers.
                if (cl.ContainsKey(0)) uselist.Add(cl);
            }

            var ret = uselist.ToArray();
            return ret;
        }
        /// <summary>
        /// 色から行番号への辞書を返します
        /// </summary>
        public Dictionary<Color, int> GetReactDic()
        {
            List<ColorRowLine> list = this.ColorLines;
            Dictionary<Color, int> dic = new Dictionary<Color, int>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is BorderCRL) continue;
                Color c = list[i].GetColor(0);
                // A column-0 color with alpha 0 is skipped. When rows share a color, the later row
                // wins: rows 2 and 7 both red gives red→7.
                if (c.A != 0) dic[c] = i;
            }
            return dic;
        }
        /// <summary>
        /// 行番号から色の行への辞書を返します
        /// </summary>
        public Dictionary<int, ColorRowLine> GetColorsDic()
        {
            List<ColorRowLine> list = this.ColorLines;
            Dictionary<int, ColorRowLine> dic = new Dictionary<int, ColorRowLine>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is BorderCRL) continue;
                dic[i] = list[i];
            }
            return dic;
        }
        #endregion
    }
}
