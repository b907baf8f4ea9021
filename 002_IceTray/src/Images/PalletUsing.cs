/*
 * Holds the palette names found as .itpn files in the project palette folder, keeps a per-tray
 * cache of loaded palettes, and builds the menu items that set a raw's palette name and filter
 * code. Load must run before the palette features work: until then PalletNames is null, so
 * IsPalletUse is false, PalletCreate returns null and PalletSellect_UsePalette throws. TrayReset
 * empties the cache and draws a new DeleteID. Each menu item captures its raw and the pair of
 * values it will write. Clicking one writes that pair into the raw's PalletInfo and refreshes the
 * view; the item matching the current pair is shown checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IceTray.Files;
using IceTray.Raws.Joint;
using ImageConvert.PalletRuns;
using GeneralO;

namespace IceTray.Images
{
    static class PalletUsing
    {
        /// <summary>
        /// Null means Load has not run yet; an empty array means the folder was missing.
        /// </summary>
        public static string[] PalletNames = null;
        public static bool IsPalletUse
        {
            get
            {
                if (PalletNames == null) return false;
                else return true;
            }
        }

        #region パレットの使用
        /// <summary>
        /// Keyed by palette name. PalletCreate fills it on first request and TrayReset clears it,
        /// so loaded palettes are reused within a tray.
        /// </summary>
        static Dictionary<string, ColorPick.PalletDatas.PalletPrime> UsingPallet = new Dictionary<string, ColorPick.PalletDatas.PalletPrime>();
        /// <summary>
        /// パレット条件をロードする
        /// </summary>
        public static void Load()
        {
            string folderPath = ProjectPath.PalletFolder;
            // A missing folder gives an empty array rather than null, so IsPalletUse still becomes
            // true.
            if (!Directory.Exists(folderPath))
            {
                PalletNames = new string[0];
                return;
            }

            // Only files directly in the folder with the .itpn extension count, and names are
            // stored without the extension, so "warm.itpn" is listed as "warm".
            string[] paths = Directory.GetFiles(folderPath, "*.itpn", SearchOption.TopDirectoryOnly);    //フォルダのパスの取得
            PalletNames = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                string path = paths[i];
                PalletNames[i] = Path.GetFileNameWithoutExtension(path);
            }
        }
        public static string DeleteID;
        /// <summary>
        /// トレイ毎に呼ぶ奴
        /// </summary>
        public static void TrayReset()
        {
            UsingPallet.Clear();
            DeleteID = MyRandom.Get(8);
            // After the cache is cleared and a new 8-character DeleteID is drawn, the top view is
            // invalidated so it can redraw.
            IceTop.LoL(IceTopElm.TopView, IceTopOpr.InvalWithCheck);
        }

        /// <summary>
        /// Returns a leading null entry, then every palette name, then the full filter code list;
        /// two palettes and three codes give six entries.
        /// </summary>
        public static List<string> PalletMenuStrings()
        {
            List<string> list = new List<string>();
            list.Add(null);
            list.AddRange(PalletNames);
            list.AddRange(PalletFilterCode.CodeList_Full);
            return list;
        }
        
        public static void PalletSellect_UsePalette(ContextMenuStrip cms, JointRaw raw)
        {
            // Requires Load to have run.
            if (PalletUsing.PalletNames  == null) throw new Exception();
            PalletInfo info = raw.ThisPalletInfo;
            // The raw's current pair of palette name and add code; an item is ticked only when its
            // own pair matches both values.
            string[] Compares = new string[2] { info.PalletName, info.AddCode};

            ToolStripMenuItem topmenu = new ToolStripMenuItem("パレット選択");
            {
                ToolStripMenuItem menu;
                //--通常設定--
                menu = CreatePalletSetMenu("（無し）", raw, new string[2] { null, null }, Compares);
                // The first item sets both values to null.
                topmenu.DropDownItems.Add(menu);

                //--パレット設定--
                {
                    ToolStripMenuItem subtop = new ToolStripMenuItem("--パレット--");
                    // Disabled items serve only as section headings.
                    subtop.Enabled = false;
                    topmenu.DropDownItems.Add(subtop);
                    foreach (string name in PalletNames)
                    {
                        // Palette items set the name and clear the add code, and filter items do
                        // the opposite, so one click never sets both.
                        string[] setnames = new string[2] { name, null };
                        menu = CreatePalletSetMenu(name, raw, setnames, Compares);
                        topmenu.DropDownItems.Add(menu);
                    }
                }

                //--フィルター設定--
                {
                    ToolStripMenuItem subtop = new ToolStripMenuItem("--フィルター--");
                    subtop.Enabled = false;
                    topmenu.DropDownItems.Add(subtop);
                    List<string> filCoeds = PalletFilterCode.CodeList_Full;     //filCoedsはフルサイズのやつ
                    foreach (string code in filCoeds)
                    {
                        string[] setnames = new string[2] 
                        {
                            null,
                            code,
                        };
                        menu = CreatePalletSetMenu(code, raw, setnames, Compares);
                        topmenu.DropDownItems.Add(menu);
                    }

                    cms.Items.Add(topmenu);
                }
            }
        }
        /// <summary>
        /// Offers only the compact filter list, with no palette section and no check on
        /// PalletNames.
        /// </summary>
        public static void PalletSellect_NonPalette(ContextMenuStrip cms, JointRaw raw)
        {
            PalletInfo info = raw.ThisPalletInfo;
            string[] Compares = new string[2] { info.PalletName, info.AddCode };

            ToolStripMenuItem topmenu = new ToolStripMenuItem("フィルター選択");
            {
                ToolStripMenuItem menu;
                //--通常設定--
                menu = CreatePalletSetMenu("（無し）", raw, new string[2] { null, null }, Compares);
                topmenu.DropDownItems.Add(menu);

                //--フィルター設定--
                List<string> filCoeds = PalletFilterCode.CodeList_Compact;     //filCoedsはコンパクトサイズのやつ
                foreach (string code in filCoeds)
                {
                    string[] setnames = new string[2] { null, code, };
                    menu = CreatePalletSetMenu(code, raw, setnames, Compares);
                    topmenu.DropDownItems.Add(menu);
                }

                cms.Items.Add(topmenu);
            }
        }


        static ToolStripMenuItem CreatePalletSetMenu(string menuName, JointRaw raw, string[] setNames, string[] compereNames)
        {
            if (setNames == null && compereNames == null) throw new Exception();
            if (setNames.Length != 2 || compereNames.Length != 2) throw new Exception();
            // An item is checked when both values equal the raw's current pair, using string
            // equality in which null equals null.
            bool Checked = NamesCompere(setNames, compereNames);
            #region メニュー
            ToolStripMenuItem menu = new ToolStripMenuItem(menuName);
            if (Checked) menu.Checked = true;

            // The handler reads ThisPalletInfo, changes two fields and assigns the result back
            // through the property setter, which for ChildCube also updates PalletActive.
            menu.Click += (a, b) =>
            {
                //現状ちゃんとbank作成時に参照してくれてるので更新処理とか必要ないぽ
                PalletInfo info = raw.ThisPalletInfo;
                info.PalletName = setNames[0];
                info.AddCode = setNames[1];
                raw.ThisPalletInfo = info;

                IceForm.ReFree(OnView.ViewReflect.Freeze);
                IceForm.State.Text = menuName;
                // With AutoTrace on, the trace is run again for this raw after the change.
                if (IceParam.AutoTrace) RawBankRenew.AutoTraceRun(raw);
            };
            #endregion
            return menu;
        }

        static bool NamesCompere(string[] setNames, string[] compereNames)
        {
            // Walks setNames by its own length; the caller has already checked that both arrays
            // hold 2 items.
            for (int i = 0; i < setNames.Length; i++)
            {
                if (setNames[i] != compereNames[i]) return false;
            }
            return true;
        }
        #endregion

        #region パレットファイルの呼び出し
        /// <summary>
        /// パレットの名前を渡して、パレットのインスタンスを返す
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ColorPick.PalletDatas.PalletPrime PalletCreate(string name)
        {
            // Returns null before Load, and for a null name, which is what the clearing item
            // stores.
            if (PalletNames == null) return null;
            if (name == null) return null;       //パスがないならnullポインタを返す
            ColorPick.PalletDatas.PalletPrime pp;
            // The lookup and load run under lockobj, so concurrent callers add only one entry per
            // name; whatever TryLoad returns is cached as it is.
            lock (lockobj)
            {
                if (!UsingPallet.ContainsKey(name))
                {
                    pp = ColorPick.PalletDatas.PalletName.Loader.TryLoad(ProjectPath.PalletFolder, name);
                    if (!UsingPallet.ContainsKey(name)) UsingPallet.Add(name, pp);
                }
            }
            UsingPallet.TryGetValue(name, out pp);
            return pp;
        }
        #endregion

        #region パレット設定画面のMenuStrip
        /// <summary>
        /// Opens the palette settings dialog filled with the lists and the raw's current name, code
        /// and pattern. On OK, a new PalletInfo holding just those three values replaces the raw's;
        /// the quick menus instead change only two fields of the existing info.
        /// </summary>
        public static void PalletSettingFormShow(ContextMenuStrip cms, JointRaw raw)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem("パレット設定画面");
            menu.Click += (a, b) =>
            {
                PalletInfo nowPalInfo = raw.ThisPalletInfo;

                ColorPick.PalletSettingForm setting = new ColorPick.PalletSettingForm();
                setting.SetList(PalletUsing.PalletNames, PalletFilterCode.CodeList_Full);
                setting.SetCurrent(nowPalInfo.PalletName, nowPalInfo.AddCode, nowPalInfo.Pattern);
                if (setting.ShowDialog() == DialogResult.OK)
                {
                    string palName = setting.PalletName;
                    string addCode = setting.AddName;
                    string patText = setting.FlagText;

                    PalletInfo newPalInfo = new PalletInfo();
                    newPalInfo.PalletName = palName;
                    newPalInfo.AddCode = addCode;
                    newPalInfo.Pattern = patText;
                    raw.ThisPalletInfo = newPalInfo;
                    IceForm.ReFree(OnView.ViewReflect.Freeze);
                }
            };
            cms.Items.Add(menu);
        }
        #endregion

        /// <summary>
        /// Guards UsingPallet inside PalletCreate.
        /// </summary>
        static object lockobj = new object();
    }
}
