/*
 * Holds the extra settings for one palette that are read from .itpa append files. These are the
 * cheek alpha values, the name sets that choose cheek, erase or change handling for a layer, and
 * name-keyed tables for one-color fills, line color changes, change clouds, hybrid clouds and
 * conversion curves. PalletName.Loader fills these fields while reading. Afterwards
 * PalletName.NameCheck and Convs look them up by exact layer name.
 */
using System.Collections.Generic;
using ImageConvert.Compositer;
using ImageConvert.PalletRuns.PData;

namespace ColorPick.PalletDatas
{
    /// <summary>
    /// パレットの追加情報
    /// </summary>
    internal class Appender
    {
        internal string DefaultFlag;
        /// <summary>
        /// Returns the stored value only when UseCkBase holds and falls back to 20 otherwise, so
        /// the unset marker -1 never leaks out as a byte.
        /// </summary>
        internal byte CkBase
        {
            get
            {
                if (this.UseCkBase) return (byte)_ckBase;
                return ckBaseDefault;
            }
            set
            {
                _ckBase = value;
            }
        }
        internal byte CkPtn
        {
            get
            {
                if (this.UseCkPtn) return (byte)_ckPtn;
                return ckPtnDefault;
            }
            set
            {
                _ckPtn = value;
            }
        }
        /// <summary>
        /// False while the field still holds -1 or equals the default 20, so setting CkBase to 20
        /// reads the same as never setting it.
        /// </summary>
        internal bool UseCkBase
        {
            get
            {
                if (_ckBase < 0) return false;
                if (_ckBase == ckBaseDefault) return false;
                return true;
            }
        }
        /// <summary>
        /// Same rule as UseCkBase, with -1 and the default 30 both counting as unset.
        /// </summary>
        internal bool UseCkPtn
        {
            get
            {
                if (_ckPtn < 0) return false;
                if (_ckPtn == ckPtnDefault) return false;
                return true;
            }
        }
        /// <summary>
        /// Defaults returned by CkBase and CkPtn whenever their fields are unset.
        /// </summary>
        private static readonly byte ckBaseDefault = 20;
        private static readonly byte ckPtnDefault = 30;
        /// <summary>
        /// -1 means not set; the int type lets this marker sit outside the 0–255 range that the
        /// byte setters can write.
        /// </summary>
        private int _ckBase = -1;
        private int _ckPtn = -1;
        /// <summary>
        /// 単色にする色のリスト
        /// </summary>
        internal Dictionary<string, int> ocDic = new Dictionary<string, int>();

        /// <summary>
        /// 下書き線色変え
        /// </summary>
        internal Dictionary<string, int> lcDicIndex = new Dictionary<string, int>();
        /// <summary>
        /// Reached through lcDicIndex, which maps a layer name to a position in this list;
        /// _PalletToBytes only appends, so stored indexes keep pointing at their dictionaries.
        /// </summary>
        internal List<Dictionary<int, byte[]>> lcDicList = new List<Dictionary<int, byte[]>>();

        /// <summary>
        /// 変色雲
        /// </summary>
        internal Dictionary<string, int> ChngCloudRowDic = new Dictionary<string, int>();

        /// <summary>
        /// チーク処理名チェック用
        /// </summary>
        internal HashSet<string> chks = new HashSet<string>() { "chk" };
        /// <summary>
        /// 消し処理名チェック用
        /// </summary>
        internal HashSet<string> erss = new HashSet<string>() { "ers" };
        /// <summary>
        /// 変色処理名チェック用
        /// </summary>
        internal HashSet<string> chns = new HashSet<string>() { "chng" };

        /// <summary>
        /// 混合用雲の判定用
        /// </summary>
        internal Dictionary<string, HybridCloudData> HyCloudDic = new Dictionary<string, HybridCloudData>();

        /// <summary>
        /// 変色雲読み込み用辞書
        /// </summary>
        internal Dictionary<string, ChangeCloudData> ChngCloudDataDic = new Dictionary<string, ChangeCloudData>();

        /// <summary>
        /// 下書き線変換パレット読み込み用辞書
        /// </summary>
        internal Dictionary<string, LineChangeData> LineChngDataDic = new Dictionary<string, LineChangeData>();

        /// <summary>
        /// 変換曲線読み込み用辞書
        /// </summary>
        internal Dictionary<string, SineCurver> CurveDic = new Dictionary<string, SineCurver>();
    }
}
