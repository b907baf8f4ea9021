/*
 * Provides fixed color tables: two color lists and two maps from color to an integer code, each
 * built fresh on every call so callers may change the result freely.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ImageConvert.PalletRuns
{
    static class Old_Data
    {

        /// <summary>
        /// 枠取りの色を並べて返す。fromIceBankSetで、どのIceDataが枠なのかを調べるときに使う。
        /// </summary>
        /// <returns></returns>
        static internal List<Color> BorderCheckList()
        {
            // All colors here are opaque (alpha 255) and built with FromArgb from RGB values.
            List<Color> l = new List<Color>{  Color.FromArgb(0, 255, 255),
                                                    Color.FromArgb(0, 0, 255),
                                                    Color.FromArgb(255, 0, 0),
                                                    Color.FromArgb(255, 0, 255)};
            return l;
        }

        /// <summary>
        /// 表示しない系
        /// </summary>
        /// <returns></returns>
        static internal List<Color> BorderCheckList_Plus()
        {
            List<Color> l = new List<Color>{  Color.FromArgb(0, 255, 0),
                                                    Color.FromArgb(0, 200, 0),
                                                    Color.FromArgb(200, 0, 0),
                                                    Color.FromArgb(80, 255, 150),
                                                    Color.FromArgb(255, 150, 80),
                                                    Color.FromArgb(255, 255, 255)};
            return l;
        }

        static internal Dictionary<Color, int> BorderDictionary()
        {
            // Several colors share a code: two map to 2, two to 3, two to -1 and two to -2.
            // Lookups need opaque colors built from ARGB values, since a named color like
            // Color.Red is not equal to FromArgb(255, 0, 0).
            Dictionary<Color, int> d = new Dictionary<Color, int>{
            {Color.FromArgb(0, 255, 255), 1},
            {Color.FromArgb(0, 0, 255), 2},
            {Color.FromArgb(255, 0, 0), 3},
            {Color.FromArgb(255, 0, 255), 4},
            {Color.FromArgb(255, 255, 0), 5},
            {Color.FromArgb(0, 0, 0), 6},

            //ここから別バージョン。これで書いた方が良いかも。
            {Color.FromArgb(50, 100, 255), 2},
            {Color.FromArgb(255, 50, 100), 3},

            {Color.FromArgb(0, 200, 0), -1},
            {Color.FromArgb(80, 255, 150), -1},
            {Color.FromArgb(200, 0, 0), -2},
            {Color.FromArgb(255, 150, 80), -2},


            };
            return d;
        }

        /// <summary>
        /// さらに、色のふりかえアレンジ
        /// </summary>
        static internal Dictionary<Color, int> BorderDictionary_Chng()
        {
            // Codes differ from BorderDictionary for the same colors: FromArgb(255, 0, 0) gives -2
            // here but 3 there, and yellow and cyan both give -3.
            Dictionary<Color, int> d = new Dictionary<Color, int>{
            {Color.FromArgb(255, 0, 0), -2},
            {Color.FromArgb(0, 255, 0), -1},
            {Color.FromArgb(255, 255, 0), -3},
            {Color.FromArgb(0, 255, 255), -3}
            
            
            };
            return d;
        }
    }
}
