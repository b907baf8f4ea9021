/*
 * Turns an image layer into per-pixel palette column indexes and renders them to colour through a
 * ColorTable, then combines such maps with masks and with each other. The constructor keeps, for
 * each opaque pixel whose colour ReactDic maps, its alpha and the mapped index in MyData.
 * BaseCreate fills RGBA CreateData from MyTable. The cover, erase and change methods align another
 * image or map by left-top offsets and edit CreateData or MyData where both overlap. PMap_OneReact
 * and PMap_CCloud skip the colour scan and fill MyData their own way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ImageConvert.ByteImages
{
  public class PalletMap
  {
    public Size Size
    {
      get { return new Size(this.W, this.H); }
    }
    public Point Point
    {
      get
      {
        // Centre from left-top plus half the size, using integer division.
        int x = this.L + W / 2;
        int y = this.T + H / 2;
        return new Point(x, y);
      }
    }
    protected int W;
    protected int H;
    private int L;
    private int T;


    /// <summary>
    /// Maps a packed colour int to a table column. Results are stored as a byte, so only 0..255
    /// fit.
    /// </summary>
    public Dictionary<int, int> ReactDic;
    /// <summary>
    /// refData is source RGBA, 4 bytes per pixel, with alpha at +3. MyData is 2 bytes per pixel:
    /// alpha, then column index, with alpha 0 meaning empty. CreateData holds rendered RGBA and is
    /// null until BaseCreate.
    /// </summary>
    protected byte[] refData;
    protected byte[] MyData;
    public byte[] CreateData;
    /// <summary>
    /// Must be assigned before BaseCreate or any method that reads the table.
    /// </summary>
    public ColorPick.PalletDatas.ColorTable MyTable;


    /// <summary>
    /// Read by the base constructor, so subclasses override it with a constant to skip ColorScan.
    /// </summary>
    protected virtual bool IsAnotherScan { get { return false; } }

    public PalletMap(IceDatas.IceImage ly, Dictionary<int, int> reacts)
    {
      this.W = ly.Size.Width;
      this.H = ly.Size.Height;
      // With both sizes 0, the arrays stay null and the null checks in the combining methods skip
      // this map.
      if (this.W == 0 && this.H == 0) { return; }
      this.L = ly.L;
      this.T = ly.T;
      this.ReactDic = reacts;
      this.refData = ly.FullData;
      this.MyData = new byte[this.W * this.H * 2];
      if (IsAnotherScan) { return; }
      this.ColorScan();
    }
    /// <summary>
    /// Pixels with alpha 0 or an unmapped colour stay 0 in MyData.
    /// </summary>
    private void ColorScan()
    {
      int point = 0;
      for (int y = 0; y < this.H; y++)
      {
        for (int x = 0; x < this.W; x++)
        {
          byte alpha = this.refData[(point << 2) + 3];
          if (alpha != 0)
          {
            int cint = ColorPick.ColorBit.GetColorInt(this.refData, point);
            int rslt;
            if (this.ReactDic.TryGetValue(cint, out rslt))
            {
              this.MyData[point << 1] = alpha;
              this.MyData[(point << 1) + 1] = (byte)rslt;
            }
          }
          point++;
        }
      }
    }

    #region Create

    /// <summary>
    /// The colour comes from row BaseCode of the pixel's column, falling back between rows 1 and 2.
    /// Pixels with no colour stay transparent. A column alpha scales pixel alpha: 200 with 128
    /// gives 200 * 128 / 255 = 100.
    /// </summary>
    public void BaseCreate(int BaseCode)
    {
      int size = this.W * this.H;
      if (size == 0) { return; }
      this.CreateData = new byte[size * 4];
      int ipoint = 0;
      for (int i = 0; i < size; i++)
      {
        if (this.MyData[i << 1] != 0)
        {
          byte index = this.MyData[(i << 1) + 1];
          if (this.MyTable.TryGetPoint_Base(index, BaseCode, ref ipoint))
          {
            // ipoint is already past the marker byte, so only the three colour bytes are copied.
            Buffer.BlockCopy(this.MyTable.Data, ipoint, this.CreateData, (i << 2), 3);
            if (this.MyTable.AlphaCheck(index))
            {
              byte ca = MyTable.GetAlpha(index);
              CreateData[(i << 2) + 3] = (byte)(this.MyData[i << 1] * ca / 255);
            }
            else
            {
              CreateData[(i << 2) + 3] = this.MyData[i << 1];
            }
          }
        }
      }
    }
    #endregion

    #region Layer
    public IceDatas.IceByte GetLayer()
    {
      var lay = new IceDatas.IceByte(this.CreateData, this.Size, new IceDatas.Pos(this.Point));
      return lay;
    }
    #endregion

    #region Composit
    /// <summary>
    /// Own pixel (x - dL, y - dT) lies under dog pixel (x, y). For example, L 10 and dLT.X 7 give
    /// dL 3, so dog column 3 is own column 0. Where both have alpha, row 1 of the pixel's column is
    /// composited with the dog alpha.
    /// </summary>
    public void MaskCover(byte[] dog, Size dogS, Point dLT)
    {
      if (this.CreateData == null || dog == null) { return; }
      int dw = dogS.Width;
      int dh = dogS.Height;
      int dL = L - dLT.X;
      int dT = T - dLT.Y;

      int mypoint = 0;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        // Own index at dog column 0. Stepping it with x gives (y - dT) * W + x - dL.
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog[(dpoint << 2) + 3];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          if (this.MyTable.TryGetPoint(mi, 1, ref mypoint))
          {
            ByteComposit.PixelComposit_Mask(this.CreateData, mypoint_row << 2, this.MyTable.Data, mypoint, ca);
          }
          dpoint++; mypoint_row++;
        }
      }
    }

    /// <summary>
    /// The mask is another map's MyData. Its alpha weights the composite, and its index picks the
    /// row of this pixel's column, so an index outside 1..H-1 adds nothing.
    /// </summary>
    public void BoderCover(PalletMap dog)
    {
      if (this.CreateData == null || dog.MyData == null) { return; }
      var fakeDog = dog;
      int dw = fakeDog.W;
      int dh = fakeDog.H;
      int dL = this.L - fakeDog.L;
      int dT = this.T - fakeDog.T;

      int mypoint = 0;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = fakeDog.MyData[dpoint << 1];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          byte di = fakeDog.MyData[(dpoint << 1) + 1];
          if (this.MyTable.TryGetPoint(mi, di, ref mypoint))
          {
            ByteComposit.PixelComposit_Mask(this.CreateData, mypoint_row << 2, this.MyTable.Data, mypoint, ca);
          }
          dpoint++; mypoint_row++;
        }
      }
    }

    /// <summary>
    /// For columns in ers, output alpha becomes the MyData alpha times (255 - conv[ca]) / 255. For
    /// example, ma 200 with conv[ca] 255 gives 0. It starts from MyData, not from the value
    /// BaseCreate wrote.
    /// </summary>
    public void EraseCloud(byte[] dog, Size dogS, Point dLT, HashSet<int> ers, Compositer.IceConv conv)
    {
      if (this.CreateData == null || dog == null) { return; }
      int dw = dogS.Width;
      int dh = dogS.Height;
      int dL = L - dLT.X;
      int dT = T - dLT.Y;

      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog[(dpoint << 2) + 3];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          if (ers.Contains(mi))
          {
            byte use = (byte)(ma * (255 - conv[ca]) / 255);
            this.CreateData[(mypoint_row << 2) + 3] = use;
          }
          dpoint++; mypoint_row++;
        }
      }
    }

    /// <summary>
    /// Only pixels in CheekOK columns are composited with the dog pixel.
    /// </summary>
    public void CheekOnAttack(byte[] dog, Size dSize, Point dLT)
    {
      if (this.CreateData == null || dog == null) { return; }
      int dw = dSize.Width;
      int dh = dSize.Height;
      int dL = this.L - dLT.X;
      int dT = this.T - dLT.Y;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog[(dpoint << 2) + 3];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          if (!this.MyTable.CheekCheck(mi)) { dpoint++; mypoint_row++; continue; }
          ByteComposit.PixelComposit_Jozan_Mask(this.CreateData, mypoint_row << 2, dog, dpoint << 2);
          dpoint++; mypoint_row++;
        }
      }
    }

    /// <summary>
    /// Rewrites MyData indexes, so it changes output only if BaseCreate runs later. The dog's index
    /// picks change row 1..3 of this pixel's column. That colour, looked up in ReactDic, replaces
    /// the pixel's index.
    /// </summary>
    public void ChangeLayerAttack(PalletMap dog)
    {
      if (this.MyData == null || dog.MyData == null) { return; }
      int dw = dog.W;
      int dh = dog.H;
      int dL = this.L - dog.L;
      int dT = this.T - dog.T;
      int key;
      int mypoint = 0;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog.MyData[dpoint << 1];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          int di = dog.MyData[(dpoint << 1) + 1];
          if (!this.MyTable.TryGetPoint_Change(mi, di, ref mypoint)) { dpoint++; mypoint_row++; continue; }
          int col = ColorPick.ColorBit.GetColorInt_Prime(this.MyTable.Data, mypoint);
          if (!this.ReactDic.TryGetValue(col, out key)) { dpoint++; mypoint_row++; continue; }
          this.MyData[(mypoint_row << 1) + 1] = (byte)key;
          dpoint++; mypoint_row++;
        }
      }
    }
    /// <summary>
    /// Writes into dog, not this map. Where this pixel's index is a Changer key, dog gets alpha
    /// Converter[ca] and the Changer value as its index. The first such pixel links dog to this
    /// map's ReactDic and MyTable, which its BaseCreate needs.
    /// </summary>
    internal void ChangeCloudTry(PMap_CCloud dog, Dictionary<int, int> Changer, Compositer.IceConv Converter)
    {
      if (this.MyData == null || dog.refData == null) { return; }
      int dw = dog.W;
      int dh = dog.H;
      int dL = this.L - dog.L;
      int dT = this.T - dog.T;
      int key;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog.refData[(dpoint << 2) + 3];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.MyData[mypoint_row << 1];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          byte mi = this.MyData[(mypoint_row << 1) + 1];
          if (!Changer.TryGetValue(mi, out key)) { dpoint++; mypoint_row++; continue; }
          if (dog.Parent == null) { dog.Parent = this; dog.ReactDic = this.ReactDic; dog.MyTable = this.MyTable; }
          dog.MyData[dpoint << 1] = Converter[ca];
          dog.MyData[(dpoint << 1) + 1] = (byte)key;
          dpoint++; mypoint_row++;
        }
      }
    }
    /// <summary>
    /// Composites only where both rendered pixels have alpha, so both maps need BaseCreate first.
    /// </summary>
    internal void CloudComposit(PMap_CCloud dog)
    {
      if (this.CreateData == null || dog.CreateData == null) { return; }
      int dw = dog.W;
      int dh = dog.H;
      int dL = this.L - dog.L;
      int dT = this.T - dog.T;
      for (int y = 0; y < dh; y++)
      {
        if (y - dT < 0 || this.H - 1 < y - dT) { continue; }
        int dpoint = y * dw;
        int mypoint_row = (y - dT) * this.W - dL;
        for (int x = 0; x < dw; x++)
        {
          if (x - dL < 0 || this.W - 1 < x - dL) { dpoint++; mypoint_row++; continue; }
          byte ca = dog.CreateData[(dpoint << 2) + 3];
          if (ca == 0) { dpoint++; mypoint_row++; continue; }
          byte ma = this.CreateData[(mypoint_row << 2) + 3];
          if (ma == 0) { dpoint++; mypoint_row++; continue; }
          ByteComposit.PixelComposit_Mask(this.CreateData, mypoint_row << 2, dog.CreateData, dpoint << 2, ca);
          dpoint++; mypoint_row++;
        }
      }
    }

    private void SheetOn(byte[] dogBt, Action act, Size dogS, Point dogLT, int dnxt, int alp)
    {
      int dw = dogS.Width;
      int myL = this.L - dogLT.X;
      int myT = this.T - dogLT.Y;

      int dsrtY = Math.Max(0, myT);
      int drowY = Math.Min(this.H, myT + dogS.Height) - dsrtY;
      int dsrtX = Math.Max(0, myL);
      int drowX = Math.Min(this.W, myL + dogS.Width) - dsrtX;
      int dpoint = dsrtY * dw + dsrtX;
      int mpoint = (dsrtY - myL) * this.W + (dsrtX - myT);
      for (int y = 0; y < drowY; y++)
      {
        for (int x = 0; x < drowX; x++)
        {
          dpoint++; mpoint++;
        }
        dpoint += dw;
        mpoint += this.W;
      }
    }
    #endregion
  }

  class PMap_OneReact : PalletMap
  {
    protected override bool IsAnotherScan { get { return true; } }
    /// <summary>
    /// Skips ColorScan. OneColorScan later gives every opaque pixel the index of one colour,
    /// whatever its own colour is.
    /// </summary>
    public PMap_OneReact(IceDatas.IceImage ly, Dictionary<int, int> reacts)
      : base(ly, reacts)
    { }

    public void OneColorScan(int color)
    {
      int key;
      // A colour missing from ReactDic leaves MyData empty.
      if (!this.ReactDic.TryGetValue(color, out key)) { return; }
      int point = 0;
      for (int y = 0; y < this.H; y++)
      {
        for (int x = 0; x < this.W; x++)
        {
          byte alpha = this.refData[(point << 2) + 3];
          if (alpha != 0)
          {
            this.MyData[point << 1] = alpha;
            this.MyData[(point << 1) + 1] = (byte)key;
          }
          point++;
        }
      }
    }


  }
  class PMap_CCloud : PalletMap
  {
    /// <summary>
    /// Set by the first pixel ChangeCloudTry writes, and null until then.
    /// </summary>
    public PalletMap Parent;

    protected override bool IsAnotherScan { get { return true; } }
    public PMap_CCloud(IceDatas.IceImage ly, Dictionary<int, int> reacts)
      : base(ly, reacts)
    { }
  }
}
