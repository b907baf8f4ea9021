/*
 * Image layers that hold pixel bytes at four bytes per pixel, together with a size and a centre
 * point. IceByte takes its bytes from a layer, a bank, a Bitmap or a raw array. IceBank holds
 * child items and composites them into its own buffer when asked; setting VerID marks that buffer
 * out of date. ViewBank puts its children in display order, applying clip items and
 * SetUnder/SetViewTop groups, and can blend two children that have different zoom into one view.
 * BankSub works out a bank's bounding canvas from its children's centres, merges one bank's child
 * list into another, and clears lists.
 */
using ColorPick;
using ImageConvert;
using ImageConvert.ByteImages;
using PsdConvert;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IceDatas
{
    //レイヤーや、レイヤーのツリーまで実装。
    public class IceByte : IceImage
    {
        public IceByte() { }
        public IceByte(PsdConvert.LayerData ly) 
        {
            InfoSet(ly,true);
            // The layer's FullData array becomes this object's pixel buffer.
            data = ly.FullData;
        }
        public IceByte(IceBank bank)
        {
            InfoSet(bank,true);
            data = bank.Data;
        }

        public IceByte(Bitmap im, Point p)
        {
            // A null bitmap gives an empty size and no pixel data.
            if (im == null)
            {
                Size = Size.Empty;
                return;
            }
            this.Size = new Size(im.Width, im.Height);
            im = BitmapConvert.ZoomChange(im, this.Size);
            data = BitmapConvert.ToByteData(im);
            this.Pos = new Pos(p);
        }

        public IceByte(byte[] bt, Size s, Pos p)
        {
            // A null array leaves size, position and data at their defaults.
            if (bt == null) return;
            data = bt;
            this.Pos = p;
            size = s;
        }
    
    }

    //全てのデータを包括。レイヤーなどはIceを継承。
    public class IceBank : IceByte
    {
        /// <summary>
        /// Datas returns this same list, so changes made through it change the bank.
        /// </summary>
        protected List<IceData> datas = new List<IceData>();
        public List<IceData> Datas { get{ return datas;} }

        public bool Open;

        string verID;
        /// <summary>
        /// Any set, even to the same value, clears the composited flag, so the next SetComposit
        /// rebuilds the buffer.
        /// </summary>
        public override string VerID
        {
            get { return verID; }
            set
            {
                verID = value;
                composited = false;
            }
        }

        bool composited = false;
        public override bool NeedComposit { get { return !composited; } }

        /// <summary>
        /// リストを重ねたバイトデータを、
        /// 作って保持します。
        /// </summary>
        public override void SetComposit(bool straight)
        {
            if (!NeedComposit) return;
            // The flag is set before the work, so an empty result also counts as done until VerID
            // changes again.
            composited = true;
            List<IceImage> DatasIn;
            if (straight)
                DatasIn = this.InObjects();
            else
                DatasIn = this.InDataList(false);
            // Sets this bank's Size and Point to the box that bounds all sized children,
            // compositing nested banks first.
            BankSub.Composit_CanvasSize(DatasIn, this);

            if (ExPand2.IsUnUse(size))
            {
                this.data = null;
                size = Size.Empty;
                return;
            }

            // A new zeroed buffer, so pixels that no child covers stay zero.
            data = new Byte[size.Width * size.Height * 4];


            foreach (IceImage dt in DatasIn)
            {
                Point blkp = dt.Point;
                // Each child's offset from the bank's centre. Example: the bank is at (50,40) and
                // a child is at (60,30), which gives (10,-10).
                Point soup = new Point(blkp.X - this.Point.X, dt.Point.Y - this.Point.Y);
                ByteComposit.ByteCanvas(data, this.size, soup, dt.FullData, dt.Size);
            }
        }

        /// <summary>
        /// これ一つに変換する。
        /// </summary>
        public IceImage ToOneByte()
        {
            // Wraps this bank's current Data and does not composite first.
            IceImage result = new IceByte(this);
            return result;
        }

        public IceBank() { }
        public IceBank(List<IceImage> ins)
        {
            foreach (IceImage l in ins)
                datas.Add(l);
        }
    }

    //遠近感が込められてるバンク。
    public class ViewBank : IceBank
    {
        /// <summary>
        /// Walks the children in order and builds the visible list. SetUnder saves the current
        /// result count for a new level, and SetViewTop closes that level and allows group
        /// clipping. A clip item that follows a SetViewTop clips every item added since the
        /// matching SetUnder; otherwise it clips only the last item. Nested ViewBanks are first
        /// reduced to one view.
        /// </summary>
        public List<IceData> GetArrangeDatas()
        {
            List<IceData> result = new List<IceData>();
            bool clipAble = false;
            // under[0] stays 0, so an AllClip item at the first level clips from index 0. There
            // are 255 level slots.
            int l = 1;//0番は無いからこう。
            int omote = 0;
            int[] under = new int[255];
            foreach (IceData data in datas)
            {
                if (data.Clip)
                {
                    if (clipAble)
                    {
                        // Example: SetUnder comes when the result holds 3 items, so under[1] is 3
                        // and l is 2. Two items are added, then SetViewTop sets l back to 1, and a
                        // clip item clips result[3] and result[4]. clipAble stays true, so later
                        // clip items clip the same group.
                        for (int i = under[l]; i < result.Count; i++)
                        {
                            IceData hime = result[i];
                            data.ClipOperate(hime);
                        }
                    }
                    else
                        if (result.Count > 0)
                            data.ClipOperate(result[result.Count - 1]);
                }
                else if (data.GetType() == typeof(SetUnder))
                {
                    under[l] = omote;
                    l++;
                    clipAble = false;
                }
                else if (data.GetType() == typeof(SetViewTop))
                {
                    l = Math.Max(0, l - 1);
                    clipAble = true;
                }
                else if (data.AllClip)
                {
                    // Starts at the index saved for the enclosing level, with the level index kept
                    // at 0 or above.
                    for (int i = under[Math.Max(0, l - 1)]; i < result.Count; i++)
                    {
                        data.ClipOperate(result[i]);
                    }
                }
                else if (data is ViewBank)
                {
                    IceView send = ((ViewBank)data).CrossCompo();
                    clipAble = false;
                    result.Add(send);
                    omote++;
                }
                else
                {
                    clipAble = false;
                    // Any other child must be an IceView, or this cast throws.
                    result.Add((IceView)data);
                    omote++;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles only zero, one or two arranged items; three or more give a ZeroSizeData. With
        /// two items, a zero-size side yields the other item. Otherwise positions are divided by
        /// their zoom, the item with the smaller zoom is rescaled, both are blended, and the result
        /// is placed at this bank's Point times the larger zoom.
        /// </summary>
        IceView CrossCompo()
        {
            List<IceData> dataList = GetArrangeDatas();
            if (dataList.Count == 0)
                return new ZeroSizeData();
            if (dataList.Count == 1)
                return (IceView)dataList[0];
            if (dataList.Count == 2)
            {
                IceView dataA = (dataList[0] is IceView) ?(IceView)dataList[0]
                    : new ZeroSizeData();
                IceView dataB = (dataList[1] is IceView) ? (IceView)dataList[1]
                    : new ZeroSizeData();
                if (dataA is ZeroSizeData)
                    return dataB;
                if (dataB is ZeroSizeData)
                    return dataA;

                float dif;
                float max;
                PosCompere(dataA, dataB, out max, out dif);

                ZoomNomalize(dataA, dataB, dif);

                List<IceImage> orderList = new List<IceImage>()
                {
                    dataA, dataB
                };
                byte[] newDatas = SetComposit_Cross(orderList);//このクラスのを使い回すのはだめ。
                // SetComposit_Cross overwrites this bank's Size and Point with the canvas of the
                // pair.
                if (size == Size.Empty) return new ZeroSizeData(); 
                Pos pos = new Pos(this.Point) * max;
                IceView result = new IceView(newDatas, this.Size, pos);
                return result;
            }
            else
                return new ZeroSizeData();
        }

        /// <summary>
        /// Changes the Pos of both items. Example: zoom A is 2 and zoom B is 0.5, so max is 2 and
        /// dif is 4; A's position is multiplied by 0.5 and B's by 2.
        /// </summary>
        static void PosCompere(IceView dataA, IceView dataB, out float max, out float dif)
        {
            Pos pA = dataA.Pos;
            Pos pB = dataB.Pos;
            float aZoom = pA.PrimeZoom;
            float bZoom = pB.PrimeZoom;
            max = aZoom > bZoom ? aZoom : bZoom;
            dif = aZoom / bZoom;
            pA *= (1 / aZoom);
            pB *= (1 / bZoom);
            dataA.Pos = pA;
            dataB.Pos = pB;

        }
        static void ZoomNomalize(IceView dataA, IceView dataB, float difZoom)
        {
            IceView ic_zoom = null;
            // dif above 1 means A has the larger zoom, so B is scaled by 1/dif; below 1, A is
            // scaled by dif. Example: with dif 4, B's image and position are scaled by 0.25.
            if (difZoom > 1)
            {
                ic_zoom = dataB;
                difZoom = 1 / difZoom;
            }
            else if (difZoom < 1)
            {
                ic_zoom = dataA;
            }
            else
                return;

            ic_zoom.Img = BitmapConvert.ZoomChange(ic_zoom.Img, difZoom);
            ic_zoom.Pos *= difZoom;
        }

        byte[] SetComposit_Cross(List<IceImage> list)
        {
            BankSub.Composit_CanvasSize(list, this);
            // Returns null on an empty canvas; CrossCompo checks Size afterwards.
            if (this.size == Size.Empty)
                return null;
            byte[] result = new Byte[size.Width * size.Height * 4];
            // The map wraps result, so CrossCompo2 writes straight into the returned array. The
            // first item gets weight 1, and the second gets weight 1 with its PrimeAlpha.
            ImageMap parent = new ImageMap(result, size, this.Point);
            IceView cDt = list[0] as IceView;
            byte[] cDtByte = BitmapConvert.ToByteData(cDt.Img);
            ImageMap cDtMap =new ImageMap(cDtByte, cDt.Img.Size, cDt.Point);
            IceView gDt = list[1] as IceView;
            byte[] gDtByte = BitmapConvert.ToByteData(gDt.Img);
            ImageMap gDtMap = new ImageMap(gDtByte, gDt.Img.Size, gDt.Point);
            float gAlpha = gDt.Pos.PrimeAlpha;
            parent.CrossCompo2(
                cDtMap, 1,
                gDtMap, 1, gAlpha);

            return result;
        }

        /// <summary>
        /// リストを重ねる時、
        /// BitmapConvertから、ClipBitmapを
        /// 使って表示するかどうかで分離する。
        /// 180建てるかどうか。
        /// 外部で指定して分け、指定させる。
        /// 関数で予め分けて計算してもいいね。
        /// 
        /// 
        /// 
        /// 180建てor360もの
        /// その2種類の使いわけを考慮する必要がある。
        /// </summary>
        public Bitmap OutPutImage(Size size)
        {
            // Draws the arranged items onto a new bitmap of the given size, in list order. The
            // caller owns the returned bitmap.
            Bitmap result = new Bitmap(size.Width, size.Height);
            Graphics cv = Graphics.FromImage(result);
            List<IceData> DtFx = GetArrangeDatas();
            foreach (IceData data in DtFx)
            {
               ImageDraw.DrawToBitmap(cv, size, data.Img, data.Pos);
            }
            cv.Dispose();
            return result;
        }
    }

    public static class BankSub
    {
        public static void Composit_CanvasSize(IceBank bank)
        {
            List<IceImage> Ds = bank.InObjects();
            Composit_CanvasSize(Ds, bank);
        }
        /// <summary>
        /// A Point is taken as the center, so left and top subtract half the size, rounded down,
        /// and right and bottom add the rest. Child banks are composited first so their size is
        /// current. No sized child gives Size.Empty.
        /// </summary>
        public static void Composit_CanvasSize(List<IceImage> Ds,IceBank bank)
        {
            int? top = null;
            int? right = null;
            int? left = null;
            int? bottom = null;
            foreach (IceImage data in Ds)
            {
                if (data is IceBank)
                {
                    data.SetComposit();
                }
                if (data.Size.Width > 0 && data.Size.Height > 0)
                {
                    // Example: a child at (10,10) that is 5 wide and 4 high gives top 8, bottom
                    // 12, left 8 and right 13, so the bank is 5 by 4 with its centre back at
                    // (10,10).
                    int j = data.Point.Y - data.Size.Height / 2;
                    if (top == null || top.Value > j)
                        top = j;
                    int w = data.Point.Y + (data.Size.Height + 1) / 2;
                    if (bottom==null || bottom.Value < w)
                        bottom = w;
                    int i = data.Point.X + (data.Size.Width + 1) / 2;
                    if (right == null || right.Value < i)
                        right = i;
                    int l = data.Point.X - data.Size.Width / 2;
                    if (left == null || left.Value > l)
                        left = l;
                }
            }
            if (top == null)
            {
                bank.Size = Size.Empty;
                return;
            }

            int width = right.Value - left.Value;
            int height = bottom.Value - top.Value;
            bank.Size = new Size(width,height);
            bank.Point = new Point(left.Value + width / 2, top.Value + height / 2);
        }

        public static bool IsEmpty(IceBank target)
        {
            // A null bank throws. The result is true when InDatas yields no non-null item, which
            // includes yielding nothing.
            if (target == null) throw new Exception();
            bool result = true;
            foreach (IceImage im in target.InDatas())
            {
                if (im != null)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 外部ファイルから何も探さないが、
        /// 更新通知フラグがたったら申請する。
        /// Dogの配下の変更は全て、
        /// Catの配下に変更させる。
        /// ＊尚、Dの構築はさせない。
        /// Dに下層の型をはめこみ、Cに入れてるので、ビューでは、
        /// Cのデータを参照して、元となるデータから自分のデータ(自分含む)へ
        /// 更新通知は行すぎないようにする。
        /// </summary>
        public static void OverRide(IceBank cat, IceBank dog)
        {
            // Merges by index. cat is padded with ZeroSizeData up to dog's count, and pairs of
            // nested banks are merged recursively. Any other non-null dog item replaces cat's item
            // by reference, while a null dog item leaves cat's item in place. Finally cat is cut
            // to dog's count.
            List<IceData> ices = dog.Datas;

            for (int i = 0; i < ices.Count; i++)
            {
                if (cat.Datas.Count < i + 1)
                {
                    cat.Datas.Add(new ZeroSizeData());
                }

                {
                    IceData db = ices[i];
                    if (db != null)
                    {
                        IceBank db2 = cat.Datas[i] as IceBank;
                        IceBank dg2 = db as IceBank;
                        if (db2 != null && dg2 != null)
                        {
                            OverRide(db2, dg2);
                        }
                        else
                        {
                            cat.Datas[i] = ices[i];
                        }
                    }
                }
            }

            if (cat.Datas.Count > ices.Count)
            {
                cat.Datas.RemoveRange(ices.Count, cat.Datas.Count - ices.Count);
            }
            // The new VerID forces cat to be composited again; banks merged recursively get one as
            // well.
            cat.VerID = GeneralO.MyRandom.Get(8);
        }

        public static void ToEmpty(IceBank target)
        {
            if (target.Datas.Count == 0)
                return;
            // VerID is not changed here, so a composited buffer stays marked current.
            target.Datas.Clear();
        }
    }
}
