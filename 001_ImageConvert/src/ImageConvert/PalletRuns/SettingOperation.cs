/*
 * PalletInfo is one palette setting made of three strings that may be null, with rules for
 * applying overrides and for merging its pattern with a default flag. PalletFilterCode supplies
 * fixed filter-name strings and two lists of them, each built once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ImageConvert.PalletRuns
{
    struct PROption
    {
        static PROption FromFrag(string flag)
        {
            return new PROption();
        }
    }

    //設定の単位
    public struct PalletInfo
    {
        public string PalletName;
        public string AddCode;
        public string Pattern;

        /// <summary>
        /// Returns Pattern as it is unless data is a PalletName with a non-null DefaultFlag. A null
        /// Pattern then yields that default.
        /// </summary>
        public string FinalPattern(
            ColorPick.PalletDatas.PalletPrime data)
        {
            string result = Pattern;
            ColorPick.PalletDatas.PalletName pn = data as ColorPick.PalletDatas.PalletName;
            if (pn == null) return result;
            string dog = pn.Apnd.DefaultFlag;
            if (dog == null) return result;
            if (result == null) return dog;
            return PatternCompo(dog, result);
        }

        /// <summary>
        /// A "/" in the own pattern means the default is dropped and the slashes are removed.
        /// Otherwise a "+" in either string joins default and own with all "+" removed. Example:
        /// default "A+" and own "B" give "AB"; own "/B" gives "B"; with no "+" at all, the own
        /// pattern is returned.
        /// </summary>
        static string PatternCompo(string defo, string myptn)
        {
            if (defo == null || myptn == null) throw new Exception();
            if (myptn.Contains("/"))
            {
                myptn = myptn.Replace("/", "");
                return myptn;
            }
            if (defo.Contains("+") || myptn.Contains("+"))
            {
                string result = defo + myptn;
                result = result.Replace("+", "");
                return result;
            }
            return myptn;
        }

        /// <summary>
        /// For each field, null in dog keeps the current value, NothingWord clears it to null, and
        /// any other value replaces it.
        /// </summary>
        public void Override(PalletInfo dog)
        {
            if (dog.PalletName != null)
            {
                if (dog.PalletName == ColorPick.PalletSettingForm.NothingWord)
                    this.PalletName = null;
                else
                    this.PalletName = dog.PalletName;
            }

            if (dog.AddCode != null)
            {
                if (dog.AddCode == ColorPick.PalletSettingForm.NothingWord)
                    this.AddCode = null;
                else
                    this.AddCode = dog.AddCode;
            }
            if (dog.Pattern != null)
            {
                if (dog.Pattern == ColorPick.PalletSettingForm.NothingWord)
                    this.Pattern = null;
                else
                    this.Pattern = dog.Pattern;
            }
        }

        public bool IsDataMatch(PalletInfo cat)
        {
            // String comparison by value; null matches only null.
            if (this.PalletName != cat.PalletName) return false;
            if (this.AddCode != cat.AddCode) return false;
            if (this.Pattern != cat.Pattern) return false;
            return true;
        }

        public bool IsEmpty
        {
            get
            {
                if (PalletName != null) return false;
                if (AddCode != null) return false;
                if (Pattern != null) return false;
                return true;
            }
        }
    }



    public static class PalletFilterCode
    {
        //フィルター関連

        static List<string> _codeList_Full = null;
        /// <summary>
        /// Each list is built on first access and the same instance is returned after that, so a
        /// caller's changes are seen by all later callers.
        /// </summary>
        static List<string> _codeList_Compact = null;
        public static List<string> CodeList_Full
        {
            get
            {
                if (_codeList_Full == null)
                {
                    List<string> result = new List<string>()
                    {
                        BlackOnly,
                        BlackAndBorders,
                        NotBorders,
                        BlackAndBordersPlus,
                        NotBordersPlus
                    };
                    _codeList_Full = result;
                    return result;
                }
                else
                    return _codeList_Full;
            }
        }



        /// <summary>
        /// The first three codes of the full list, without the Plus variants.
        /// </summary>
        public static List<string> CodeList_Compact
        {
            get
            {
                if (_codeList_Compact == null)
                {
                    List<string> result = new List<string>()
                    {
                        BlackOnly,
                        BlackAndBorders,
                        NotBorders
                    };
                    _codeList_Compact = result;
                    return result;
                }
                else
                    return _codeList_Compact;
            }
        }

        public static string BlackOnly { get { return "BlackOnly"; } }

        public static string BlackAndBorders { get { return "BlackAndBorders"; } }

        public static string NotBorders { get { return "NotBorders"; } }

        public static string BlackAndBordersPlus { get { return "BlackAndBordersPlus"; } }

        public static string NotBordersPlus { get { return "NotBordersPlus"; } }

        /// <summary>
        /// This and the two codes below are in neither list.
        /// </summary>
        public static string HairTest { get { return "HairTest"; } }

        /// <summary>
        /// The value is "TopComposit", which is not the property name.
        /// </summary>
        public static string TopCompo { get { return "TopComposit"; } }

        public static string PaletteReverse { get { return "PaletteReverse"; } }
    }
}
