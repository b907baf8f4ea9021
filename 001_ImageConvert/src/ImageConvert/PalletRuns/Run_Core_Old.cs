/*
 * Builds a recolored layer stack from a layer bank and a palette. Layers are sorted into roles by
 * a PalletCommand list. Base and border layers become PalletMapOld maps, and border maps may add
 * more base maps. Base maps emit byte layers, then cover layers mask them, border maps are laid
 * over them and cheek layers are applied. Layers no role claimed are copied as they are, and the
 * result is composited and returned. The pattern string carries flags: "d" chooses the direct
 * command list, "b" the alternate cover mask and "h" an added black row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IceDatas;
using ColorPick.PalletDatas;
using ImageConvert.ByteImages;

namespace ImageConvert.PalletRuns {
    static class Run_Core_Old {
        /// <summary>片組み用の変換カット</summary>
        public static IceKeeping GetChange(PalletPrime pd, IceBank bank, string pattern) {
            //レイヤーの処理
            List<IceImage>[] Layers = RayerBankSetUp(bank, pattern);
            // The row count passed to BaseCreate is 2 by default. It drops to 1 when there are no
            // cover layers, or when the pattern is exactly "b" rather than merely containing it.
            int ChangeColorRow = 2; if(Layers[(int)RoleC.Cover].Count == 0) { ChangeColorRow = 1; }
            if(pattern == "b") { ChangeColorRow = 1; }

            Dictionary<int, ColorRowLine> dic = pd.GetColorsDic();
            Dictionary<Color, int> reacts = pd.GetReactDic();
            // Adds pure black at key 6 to each palette line that lacks one, editing the dictionary
            // returned by GetColorsDic.
            if(PalletRun.FlagCheck(pattern, "h")) { HighDeepBlack(dic); }

            //マップの作成
            List<PalletMapOld> ColorBases = BaseMapsCreate(Layers, reacts, false);
            // ColorBases is passed by ref because border layers marked for a color change can
            // append new base maps. This happens before the loops below, so those maps are emitted
            // and masked too.
            List<PalletMapOld> Borders = BorderMapsCreate(Layers, dic, reacts, ref ColorBases);
            
            //レイヤーをもらう
            IceBank rary = new IceBank();
            foreach(PalletMapOld map in ColorBases) {
                byte[] BaseByte = map.BaseCreate(dic, ChangeColorRow);
                IceByte rb = new IceByte(BaseByte, map.Size, new Pos(map.Point));
                rary.Datas.Add(rb);
            }
            foreach(IceImage ly in Layers[(int)RoleC.Cover]) {
                foreach(PalletMapOld map in ColorBases) {
                    Point p =new Point(ly.L, ly.T);
                    // Every cover layer masks every base map, using the cover's own position.
                    if(PalletRun.FlagCheck(pattern, "b")) map.MaskCover_B(ly.FullData, ly.Size, p);
                    else map.MaskCover(ly.FullData, ly.Size, p);
                }
            }
            foreach(PalletMapOld line in Borders) {
                foreach(PalletMapOld map in ColorBases) {
                    map.BoderCover(line);
                }
            }
            // Recomputed after every role is filled, so OtherLayersAdd skips all layers already
            // consumed.
            List<IceImage> Used = __TrainData(Layers);
            OtherLayersAdd(rary, bank, Used, ColorBases, pd);

            rary.SetComposit(true);
            return rary.ToKeep();
        }
        /// <summary>片取り命令に沿ったパーツを取ってくる</summary>
        static List<IceImage>[] RayerBankSetUp(IceBank bank, string pattern) {
            // One slot per role before RoleC.Last. Slots start null, and the first __TrainData
            // call in the loop fills them with empty lists, which is what makes the Add below
            // safe.
            List<IceImage>[] Layers = new List<IceImage>[(int)RoleC.Last];
            List<PalletCommand> Params = PalletRun.FlagCheck(pattern, "d") ? PalletCommand.DirectStack : PalletCommand.Default;

            foreach(PalletCommand c in Params) {
                IceImage target = __CurrentSetting(bank, c);
                // Layers claimed by an earlier command are skipped, so each layer gets one role
                // and the first command wins.
                List<IceImage> UsedLayrs = __TrainData(Layers);
                List<IceImage> Objects = target.InObjects();
                int role = (int)c.Role;
                foreach(IceImage obj in Objects) {
                    if(!UsedLayrs.Contains(obj)) Layers[role].Add(obj);
                }
            }
            return Layers;
        }
        /// <summary>設定ﾌｧｲﾙの該当する場所をとってくる</summary>
        static IceImage __CurrentSetting(IceBank bank, PalletCommand c) {
            // The walk starts at the bank root. A step with no matching child leaves target
            // unchanged, so later steps continue from the current node. Example: Under then Top on
            // a root whose first child holds a, b, c ends at c.
            IceImage target = bank;
            List<LocatC> Command = c.GetLocate;

            for(int i = 0; i < Command.Count; i++) {
                LocatC com = Command[i];
                IceImage[] datas = target.InDatas();
                if(com == LocatC.Under) {
                    int n = 0;
                    if(n < datas.Length) target = datas[n];
                } else if(com == LocatC.SecondUndes) {
                    int n = 1;
                    if(n < datas.Length) target = datas[n];
                } else if(com == LocatC.Top) {
                    int n = datas.Length - 1;
                    if(-1 < n) target = datas[n];
                }
            }
            return target;
        }
        /// <summary>今回使われたデータの取得</summary>
        static List<IceImage> __TrainData(List<IceImage>[] Layers) {
            List<IceImage> res = new List<IceImage>();
            for(int i = 0; i < Layers.Length; i++) {
                // Side effect: null slots are filled with empty lists before collecting.
                if(Layers[i] == null) Layers[i] = new List<IceImage>();
                res.AddRange(Layers[i]);
            }
            return res;
        }
        /// <summary>カラーマップの作成</summary>
        static List<PalletMapOld> BaseMapsCreate(List<IceImage>[] Layers, Dictionary<Color, int> reacts, bool Reverse) {
            List<PalletMapOld> Ary = new List<PalletMapOld>();
            // Slot 0 is RoleC.Base.
            foreach(IceImage ly in Layers[0]) {
                PalletMapOld map = new PalletMapOld(ly, reacts, Reverse);
                Ary.Add(map);
            }
            return Ary;
        }
        /// <summary>枠取りマップの作成</summary>
        static List<PalletMapOld> BorderMapsCreate(List<IceImage>[] Layers, Dictionary<int, ColorRowLine> dic, Dictionary<Color, int> reacts, ref List<PalletMapOld> Bases) {
            List<PalletMapOld> fins = new List<PalletMapOld>();
            Dictionary<Color, int> reacts1 = Old_Data.BorderDictionary();
            Dictionary<Color, int> reacts2 = Old_Data.BorderDictionary_Chng();
            List<PalletMapOld> NewMaps = new List<PalletMapOld>();
            // Slot 2 is RoleC.Border. A layer named exactly "chng" uses the color-change
            // dictionary instead of the plain border one.
            foreach(IceImage ly in Layers[2]) {
                PalletMapOld map = __ChangeNameCheck(ly) ? new PalletMapOld(ly, reacts2) : new PalletMapOld(ly, reacts1);
                fins.Add(map);
                if(map.IsColorChange) {
                    // A null result adds nothing. New maps are collected and appended after the
                    // loop, so Bases is not changed while each border map reads it.
                    PalletMapOld colmap = map.GetChangeNewMap(Bases, dic, reacts);
                    if(colmap != null) NewMaps.Add(colmap);
                }
            }
            if(NewMaps.Count != 0) Bases.AddRange(NewMaps);
            return fins;
        }
        /// <summary>使われていないレイヤーを追加</summary>
        static void OtherLayersAdd(IceBank res, IceBank bank, List<IceImage> Used, List<PalletMapOld> Bases, PalletPrime pp) {
            // Recurses through nested banks. Layers named cheek, chk or ck go to __InCheak at any
            // depth, even if they are banks. Banks are entered whether or not they were used, and
            // only unused non-bank layers are copied as bytes.
            foreach(IceImage ly in bank.InDatas()) {
                if(ly.Name == "cheek" || ly.Name == "chk" || ly.Name == "ck") {
                    __InCheak(res, ly, Used, Bases, pp);

                } else if(ly is IceBank) {
                    OtherLayersAdd(res, (IceBank)ly, Used, Bases, pp);

                } else if(!Used.Contains(ly)) {
                    IceByte otr = ly.ToByte();
                    res.Datas.Add(otr);
                }
            }
        }
        static void __InCheak(IceBank res, IceImage target, List<IceImage> Used, List<PalletMapOld> Bases, PalletPrime pp) {
            // Each unused child of a cheek layer is turned into cheek bytes and applied to every
            // base map at the child's position.
            foreach(IceImage cc in target.InObjects()) {
                if(!Used.Contains(cc)) {
                    byte[] Data = cc.FullData;
                    Size size = cc.Size;
                    Point p = new Point(cc.L, cc.T);

                    byte[] Cheek = CheekOperate.ToCheekByte(Data, size, pp);
                    foreach(PalletMapOld map in Bases) {
                        map.CheekOn(Cheek, size, p);
                    }
                }
            }
        }
        static void HighDeepBlack(Dictionary<int, ColorRowLine> dic) {
            foreach(int key in dic.Keys) {
                ColorRowLine line = dic[key];
                if(!line.ContainsKey(6)) line.Set(6, Color.FromArgb(0, 0, 0));
            }
        }
        /// <summary>レイヤーの名前導ﾝを見て換え用か見取る</summary>
        static bool __ChangeNameCheck(IceImage ly) {
            // Exact, case-sensitive match.
            if(ly.Name == "chng") return true;
            return false;
        }
        /// <summary>差分作成:下地の色の逆取り</summary>
        static IceKeeping Special_PalletReverse(PalletName pd, IceBank bank) {
            //レイヤーの処理
            List<IceImage>[] Layers = RayerBankSetUp(bank, null);

            //マップの作成
            List<PalletMapOld> ColorBases = BaseMapsCreate(Layers, pd.GetReactDic(), true);
            // The fixed palette has a single entry, key 0, whose row 1 is pure red, and BaseCreate
            // below uses row count 1.
            ColorRowLine line = new ColorRowLine();
            line.Set(1, Color.FromArgb(255, 0, 0));
            Dictionary<int, ColorRowLine> dic = new Dictionary<int, ColorRowLine>() { { 0, line } };

            //レイヤーをもらう
            IceBank rary = new IceBank();
            List<IceImage> objs = bank.InObjects();
            foreach(IceImage ar in objs) {
                if(Layers[0].Contains(ar)) {
                    // ColorBases was built from Layers[0] in the same order, so the index found
                    // here picks the matching map. Output follows the bank's object order.
                    int ind = Layers[0].IndexOf(ar);
                    byte[] BaseByte = ColorBases[ind].BaseCreate(dic, 1);
                    IceView rb = new IceView(BaseByte, ar.Size, ar.Pos);
                    rary.Datas.Add(rb);
                }
            }

            rary.SetComposit(true);
            return rary.ToKeep();
        }
    }
}
