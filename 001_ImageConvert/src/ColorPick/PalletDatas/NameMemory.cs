/*
 * Holds working state for one palette during a conversion run: its PalletName, target ColorTable
 * and Reacter map, plus lookups keyed by IceImage that are created only on first use. CloudSystem
 * registers hybrid cloud data through NameCheck.IsHybrid and line masks through LineColorPrepare.
 * Other steps then read that data back. The getters throw for anything that was not registered
 * first, so the setting steps must run before them.
 */
using System;
using System.Collections.Generic;
using ImageConvert;
using ImageConvert.Compositer;
using ImageConvert.ByteImages;
using ImageConvert.PalletRuns;
using ImageConvert.PalletRuns.PData;
using IceDatas;

namespace ColorPick.PalletDatas
{
    /// <summary>
    /// 名前ボディとテーブルを組み合わせたやつ
    /// </summary>
    internal class NameMemory
    {
        /// <summary>
        /// 変換したパレットの名前
        /// </summary>
        public PalletName Name;
        /// <summary>
        /// 変換先のテーブル
        /// </summary>
        public ColorTable MyTable;
        /// <summary>
        /// 変換表
        /// </summary>
        public Dictionary<int, int> Reacter;

        /// <summary>
        /// 下書き線→マスクレイヤー
        /// </summary>
        private Dictionary<IceImage, IceImage> LineMaskDic = null;
        /// <summary>
        /// マスクレイヤー→リピート画像データ
        /// </summary>
        private Dictionary<IceImage, byte[]> MaskByteDic = null;
        /// <summary>
        /// マスクレイヤー→コンバータ
        /// </summary>
        private Dictionary<IceImage, IceConv> MaskConvDic = null;
        /// <summary>
        /// 混合用雲への読み込みデータ
        /// </summary>
        private Dictionary<IceImage, HybridCloudData> HyCloudUseDic = null;

        /// <summary>
        /// A null name throws at once, so every instance starts with Name set.
        /// </summary>
        public NameMemory(PalletName n)
        {
            if (n == null) throw new Exception();
            this.Name = n;
        }

        #region 下書き線色変え
        /// <summary>
        /// 下書き線色変えに必要なデータをまとめてセットする
        /// </summary>
        internal void MaskDataSet(IceImage cat, IceImage mask, byte[] three, IceConv conv)
        {
            //LIne→Mask辞書データ
            if (LineMaskDic == null) LineMaskDic = new Dictionary<IceImage, IceImage>();
            // The line points to its mask layer, and the mask then keys both the color bytes and
            // the converter. If several lines share one mask, the mask keeps only the last bytes
            // and converter written.
            LineMaskDic[cat] = mask;
            //Mask→リピートデータ
            if (MaskByteDic == null) MaskByteDic = new Dictionary<IceImage, byte[]>();
            MaskByteDic[mask] = three;
            //Mask→コンバータ
            if (MaskConvDic == null) MaskConvDic = new Dictionary<IceImage, IceConv>();
            MaskConvDic[mask] = conv;
        }
        /// <summary>
        /// 下書き線から紐付くマスクを取得する
        /// </summary>
        internal IceImage TryMaskGet(IceImage line)
        {
            // Returns null both when nothing has been registered and when this line has no mask.
            if (LineMaskDic == null) return null;
            IceImage ret;
            if (LineMaskDic.TryGetValue(line, out ret)) return ret;
            return null;
        }
        /// <summary>
        /// 下書き線色変え用の部品を取得する
        /// </summary>
        internal void MaskPartsGet(IceImage mask, out byte[] three, out IceConv conv)
        {
            // Unlike TryMaskGet, a missing entry throws here, so pass only a mask that was
            // registered through MaskDataSet.
            if (MaskByteDic == null) throw new Exception();
            if (!MaskByteDic.TryGetValue(mask, out three)) throw new Exception();
            if (MaskConvDic == null) throw new Exception();
            if (!MaskConvDic.TryGetValue(mask, out conv)) throw new Exception();
        }
        #endregion
        #region 混合用雲
        /// <summary>
        /// 混合用雲への読み込みデータをセットする
        /// </summary>
        internal void HyCloudSet(IceImage holder, HybridCloudData hy)
        {
            // Registering the same layer again replaces its earlier data.
            if (HyCloudUseDic == null) HyCloudUseDic = new Dictionary<IceImage, HybridCloudData>();
            HyCloudUseDic[holder] = hy;
        }
        /// <summary>
        /// 混合用雲への読み込みデータを取得する
        /// </summary>
        internal HybridCloudData HyCloudGet(IceImage cat)
        {
            // Throws when no hybrid data was registered for this layer, so callers must pass only
            // layers that IsHybrid accepted.
            if (HyCloudUseDic == null) throw new Exception();
            HybridCloudData ret;
            if (HyCloudUseDic.TryGetValue(cat, out ret)) return ret;
            throw new Exception();
        }
        #endregion
    }
}
