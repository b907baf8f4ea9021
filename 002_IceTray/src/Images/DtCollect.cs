/*
 * Matches a flat list of loaded images to the raw structure by read counting. NumberCheck gives
 * each counting raw a 1-based slot, either its explicit Number or its rank among unnumbered raws,
 * and also the total slot count. DataExtract and TrainPakkageing use those slots to pick or bundle
 * images. CreateReadBlock builds the matching ReadBlock tree, with one block per slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IceDatas;
using IceTray.Files;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.Rawser;
using ImageConvert.BankLoad;

//以下全てRowsDataからデータを作成するラッパー
namespace IceTray.Images
{
    /// <summary>
    /// データを複合する一時クラス
    /// </summary>
    static class DtCollect
    {
        
        public static List<IceImage> TrainPakkageing(List<IceImage> datas, List<RawBar> Joint)
        {
            List<IceImage> results = new List<IceImage>();
            for (int d = 0, r = 0; d < datas.Count && r < Joint.Count; d++, r++)
            {
                // Joint entries and images advance together. An entry with one read raw takes one
                // image unchanged, even if that raw does not count.
                RawBar relLine = Joint[r];
                List<RawBar> raws =  relLine.GetRaws(RawsMode.Read);
                int len = raws.Count;
                if (len == 1)
                {
                    results.Add(datas[d]);
                    continue;
                }
                List<IceImage> dts = new List<IceImage>();
                int i;
                // One image is consumed for each counting raw, and the group becomes an IceBank.
                // Example: images A, B, C with entries of 2 counting raws and 1 raw give [A,B] and
                // C.
                for (i = 0; i < len && d < datas.Count; i++)
                {
                    if (raws[i].ReadCount)
                    {
                        dts.Add(datas[d]);
                        d++;
                    }
                }
                // Steps back because the outer loop's d++ would otherwise skip the image after the
                // group.
                d--;
                var bnk = new IceBank(dts);
                results.Add(bnk);
            }
            return results;
        }
        
        public static IceImage OnePakkageingCheck(RawBar rw, IceImage data)
        {
            if (data == null) return data;
            ReadBlock rb = CreateReadBlock.LetsGo(rw, false, false);
            // An image read by a single counted slot is still wrapped in an IceBank of one. A null
            // image passes through unchanged.
            if (rb.ReadCountIsOne)
            {
                List<IceImage> dts = new List<IceImage>() { data };
                var bnk = new IceBank(dts);
                return bnk;
            }
            return data;
        }

        public static int NumberCheck(List<RawBar> raws)
        { return NumberCheck(raws, -1); }

        /// <summary>
        /// カウントエクストラクト位置のメモリを求める
        /// </summary>
        /// <param name="raws">Rawリスト</param>
        /// <param name="I">基点メモリ</param>
        /// <returns>カウント位置のメモリ</returns>
        public static int NumberCheck(List<RawBar> raws, int I)
        {
            int returns = 0;
            int maxNumber = 0;
            // Example: raws a (Number 0), b (Number 3), c (not counted), d (Number 0) give slots
            // a=1, b=3, c=0, d=2. The total is max(3, 2) = 3. Explicit and implicit numbers can
            // share a slot.
            for (int i = 0; i < raws.Count; i++)
            {
                RawBar rw = raws[i];
                if (!rw.ReadCount)
                {
                    if (i == I)
                    {
                        return 0;
                    }
                    continue;
                }
                int num = rw.Number;
                if (num == 0)
                {
                    returns++;
                    if (i == I)
                    {
                        return returns;
                    }
                }
                else
                {
                    if (i == I)
                    {
                        return num;
                    }
                    if (num > maxNumber)
                    {
                        maxNumber = num;
                    }
                }
            }
            return Math.Max(maxNumber, returns);
        }
        /// <summary>
        /// ターゲットを基点としてデータを抜き出します
        /// </summary>
        /// <param name="Raws"></param>
        /// <param name="Target"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static IceImage DataExtract(List<RawBar> Raws, RawBar Target, List<IceImage> datas)
        {
            if (datas == null)
            {
                return null;
            }
            int myIndex = Raws.IndexOf(Target);
            if (myIndex < 0 || Raws.Count <= myIndex)
            {
                return null;
            }
            int I = DtCollect.NumberCheck(Raws, myIndex);
            // Slots are 1-based; a raw that does not count gets slot 0, becomes -1 here and
            // returns null.
            I--;
            if (I < 0 || datas.Count <= I)
            {
                return null;
            }
            IceImage rt = datas[I];
            return rt;
        }
    }
    /// <summary>
    ///IceImageを採取するデータセット 
    /// </summary>
    static class CreateReadBlock
    {
        public static ReadBlock LetsGo(RawBar prime, bool AllGet, bool isTop = true)
        {
            // Reading is decided by selection. A ChildTray counts if it or its Compo is selected,
            // and a JointRaw_Row uses its Compo's ReadSelected. AllGet overrides both.
            bool read = AllGet || (prime is ChildTray ? prime.Compo.Selected || prime.Selected : prime is JointRaw_Row ? prime.Compo.ReadSelected : prime.Selected);
            JointRaw jr = prime as JointRaw;
            if (jr != null)
            {
                ReadBlockBank result = new ReadBlockBank(read);
                if (read)
                {
                    // Once a joint is read, all its descendants are read too.
                    AllGet = true;
                }
                JointChange(result, jr, AllGet, isTop);
                result.Mirror = jr;
                return result;
            }
            return new ReadBlock(read) { IsCubeItem = CheckIsCubeItem(prime),Mirror=prime};
        }

        private static void JointChange(ReadBlockBank result, JointRaw jr, bool AllGet, bool isTop)
        {
            result.IsFrontShift = jr.ReadFromUnderUnder;//元ファイルにバーが入ったら前シフトする
            result.IsCubeItem = CheckIsCubeItem(jr);
            result.IsLineItem = CheckIsLineItem(jr, isTop);
            if (result.IsLineItem)
            {
                result.ViewName = SaveLoad.SaveText(jr.GetType(), SaveType.State);
            }
            var list = jr.GetRaws(RawsMode.Read);
            int max = DtCollect.NumberCheck(list);
            // The array size is the total from NumberCheck. Each child's slot is at most that
            // total, so every index fits. A child sharing a slot with an earlier one replaces it.
            var content = new ReadBlock[max];//ビュー用番号つき領域
            for (int i = 0; i < list.Count; i++)
            {
                int index = DtCollect.NumberCheck(list, i) - 1;//カウント全部（外野打席含む）
                if (index >= 0)
                {
                    content[index] = LetsGo(list[i], AllGet, false);
                }
            }
            for (int i = 0; i < content.Length; i++)
            {
                if (content[i] == null)
                {
                    // Slots no child filled get an empty placeholder marked as a cube, so Blocks
                    // always has one entry per slot.
                    content[i] = new ReadBlock(AllGet);
                    content[i].IsCubeItem = true;
                }
                result.Blocks.Add(content[i]);
            }
        }

        private static bool CheckIsLineItem(RawPrime raw, bool isTop)
        {
            // Any JointRaw is a line item at the top. Nested ones are not when they are one-cube
            // packages.
            if (!isTop && raw.OneCubePakkage) return false;
            if (raw is JointRaw) return true;
            return false;
        }
        /// <summary>
        /// CuPreviewView上でキューブとして表現されるか否
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private static bool CheckIsCubeItem(RawPrime raw)
        {
            if (raw is CubePrime) return true;
            if (raw is CubeBox) return true;
            if (raw is DualCube) return true;
            return false;
        }
    }
}
