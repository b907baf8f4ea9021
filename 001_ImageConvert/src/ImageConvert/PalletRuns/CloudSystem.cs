/*
 * Applies layer effects to the palette maps. LinesAssign sorts the layers in slot 3 of the layer
 * array into effect slots 4 to 7 by name and registers hybrid data in NameMemory; CloudOperate and
 * ChangeCloudSet later read that data through HyCloudGet. CloudOperate draws cheeks, erases, folds
 * any change-cloud maps already in Bases into their parents and prepares line masks.
 * ChangeCloudSet creates new change-cloud maps and appends them to Bases.
 */
using System.Collections.Generic;
using System.Drawing;
using ColorPick.PalletDatas;
using IceDatas;
using ImageConvert.ByteImages;
using ImageConvert.PalletRuns.PData;
using ImageConvert.Compositer;

namespace ImageConvert.PalletRuns
{
    internal static class CloudSystem
    {
        //--------制作・配置--------//
        internal static List<IceImage> LinesAssign(List<IceImage>[] Layers, NameMemory nm)
        {
            List<IceImage> Lines = new List<IceImage>();
            // Layers needs at least eight slots; slots 4 to 7 are created on demand by LayerAdd.
            var caters = Layers[3];
            if (caters == null) return Lines;
            foreach (var ly in caters)
            {
                //雲変形
                if (PalletName.NameCheck.Cheek(nm.Name, ly))
                {
                    LayerAdd(Layers, ly, 4);
                }
                else if (PalletName.NameCheck.Erase(nm.Name, ly))
                {
                    LayerAdd(Layers, ly, 5);
                }
                else if (PalletName.NameCheck.IsHybrid(nm.Name, nm, ly))
                {
                    LayerAdd(Layers, ly, 6);
                }
                else if (PalletName.NameCheck.IsChangeClouder(nm.Name, ly))
                {
                    LayerAdd(Layers, ly, 7);
                }
                else
                {
                    // Layers that match no effect are returned as plain draft lines.
                    Lines.Add(ly);
                }
            }
            return Lines;
        }
        internal static void LayerAdd(List<IceImage>[] Layers, IceImage ly, int i)
        {
            if (Layers[i] == null) Layers[i] = new List<IceImage>();
            Layers[i].Add(ly);
        }
        //--------混合雲演算--------//
        internal static void CloudOperate(List<IceImage>[] Layers, List<PalletMap> Bases, List<IceImage> Lines, NameMemory nm)
        {
            // Cheeks are drawn before erasing, and LineColorPrepare matches hybrid masks against
            // the Lines list that LinesAssign returned.
            CheekOpe(Layers, Bases, nm.Name);
            EraseOpe(Layers, Bases, nm);
            CloudiaComposit(Bases);
            LineColorPrepare(Layers, Lines, nm);
        }
        private static void CheekOpe(List<IceImage>[] Layers, List<PalletMap> Bases, PalletName pn)
        {
            var list = Layers[4];
            if (list != null)
            {
                foreach (var ch in list)
                    CheekOperate.PalletBaseDraw(ch, Bases, pn);
            }
        }
        private static void EraseOpe(List<IceImage>[] Layers, List<PalletMap> Bases, NameMemory nm)
        {
            var list = Layers[5];
            if (list != null)
            {
                var er = nm.MyTable;
                var erlist = er.GetEraseList();
                // One erase converter, under key "e", is shared by every layer and map.
                var conv = PalletName.Convs.GetConv(nm.Name, "e");
                foreach (var ly in list)
                {
                    // The layer's left and top offset places its pixels on every map.
                    var p = new Point(ly.L, ly.T);
                    foreach (var s in Bases)
                        s.EraseCloud(ly.FullData, ly.Size, p, erlist, conv);
                }
            }
            {
                var alist = Layers[6];
                if (alist != null)
                {
                    foreach (var ly in alist)
                    {
                        var cloud = nm.HyCloudGet(ly);
                        var erlist = cloud.GetErase();
                        var conv = PalletName.Convs.GetConv(nm.Name, "e");
                        if (erlist != null)
                        {
                            // Hybrid layers erase only when their data has an erase list, whose
                            // entries are turned into palette indexes through Reacter.
                            var index = Run_Data.CreateList_Index(erlist, nm.Reacter);
                            var p = new Point(ly.L, ly.T);
                            foreach (var bs in Bases)
                                bs.EraseCloud(ly.FullData, ly.Size, p, index, conv);
                        }
                    }
                }
            }
        }
        //--------変色雲--------//
        internal static void ChangeCloudSet(List<IceImage>[] Layers, List<PalletMap> Bases, NameMemory nm)
        {
            //変色雲
            var list = Layers[7];
            if (list != null)
            {
                foreach (var ly in list)
                {
                    ChangeCloudData cloud = null;
                    // A data block is used before a row number for the same layer; with neither,
                    // the layer is skipped.
                    if (PalletName.NameCheck.TryGetChangeData(nm.Name, ly, ref cloud))
                    {
                        var dic = cloud.GetDic();
                        var d2 = Run_Data.CreateDic_IndexChanger(dic, nm.Reacter);
                        ChagneCloudCreate_Junction(ly, d2, Bases, nm);
                    }
                    else
                    {
                        int row = 0;
                        if (PalletName.NameCheck.TryGetChangeRow(nm.Name, ly, ref row))
                        {
                            // The change map comes from the chosen row of MyTable, mapped through
                            // Reacter.
                            var dic = nm.MyTable.GetChangeDic(row, nm.Reacter);
                            ChagneCloudCreate_Junction(ly, dic, Bases, nm);
                        }
                    }
                }
            }
            //混合用・変色雲
            {
                var list2 = Layers[6];
                if (list2 != null)
                {
                    foreach (var ly in list2)
                    {
                        var cloud = nm.HyCloudGet(ly);
                        var dic1 = cloud.GetChange();
                        // Hybrid layers add a change cloud only when their data defines a change
                        // map.
                        if (dic1 != null)
                        {
                            var d2 = Run_Data.CreateDic_IndexChanger(dic1, nm.Reacter);
                            ChagneCloudCreate_Junction(ly, d2, Bases, nm);
                        }
                    }
                }
            }
        }
        private static void ChagneCloudCreate_Junction(IceImage data, Dictionary<int, int> dic, List<PalletMap> Bases, NameMemory nm)
        {
            var sn = PalletName.Convs.GetConv(nm.Name, "c");
            // New maps are collected first and added after the loop, because adding to Bases while
            // enumerating it would throw.
            var temp = new List<PMap_CCloud>();
            foreach (var pm in Bases)
            {
                // Existing change-cloud maps are skipped, so clouds are never stacked on other
                // clouds.
                if (pm is PMap_CCloud) continue;
                var ccd = new PMap_CCloud(data, null);
                pm.ChangeCloudTry(ccd, dic, sn);
                // A cloud is kept only when ChangeCloudTry set its Parent.
                if (ccd.Parent != null) temp.Add(ccd);
            }
            Bases.AddRange(temp);
        }
        private static void CloudiaComposit(List<PalletMap> Bases)
        {
            // FindAll returns a separate list, so removing from Bases inside the loop is allowed.
            var list = Bases.FindAll(m => m is PMap_CCloud);
            if (list.Count == 0) return;
            foreach (PMap_CCloud pmc in list)
            {
                var t = pmc.Parent;
                // Each cloud is merged into its parent and removed, leaving Bases with no
                // PMap_CCloud entries.
                t.CloudComposit(pmc);
                Bases.Remove(pmc);
            }
        }
        //--------タマゴ絵マスク--------//
        internal static void LineColorPrepare(List<IceImage>[] Layers, List<IceImage> Lines, NameMemory nm)
        {
            var list = Layers[6];
            if (list == null) return;
            foreach (var ly in list)
            {
                var cloud = nm.HyCloudGet(ly);
                // Maps draft line names to three-byte colors; each matching line gets this hybrid
                // layer as its mask.
                Dictionary<string, byte[]> dic = cloud.GetLineMask();
                if (dic != null)
                {
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        var il = Lines[i];
                        byte[] three = null;
                        if (dic.TryGetValue(il.Name, out three))
                        {
                            var conv = PalletName.Convs.GetConv(nm.Name, "l");
                            // A line matched by several hybrid layers keeps the last layer as its
                            // mask in NameMemory.
                            nm.MaskDataSet(il, ly, three, conv);
                        }
                    }
                }
            }
        }
    }
}
