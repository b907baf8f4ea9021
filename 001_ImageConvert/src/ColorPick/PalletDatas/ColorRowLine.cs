/*
 * Stores palette rows keyed by integer slot, then flattens an array of them into one byte table
 * for lookups by offset. ColorRowLineI keeps colours as packed ints and ColorRowLineC keeps Color
 * values; both drop a slot when given a fully transparent colour. ColorRowLine adds a name, a row
 * alpha and two flag bits, and BorderCRL reports every slot as empty. ColorTable gives each row a
 * column, writes positive slots into matching rows of Data and slots -1 to -3 into extra rows
 * below.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ColorPick.PalletDatas
{
  public class ColorRowLineI : Dictionary<int, int>
  {
    /// <summary>
    /// Alpha 0 clears the slot. Any other colour is stored packed as an int, and TryGet_Color
    /// always rebuilds it with alpha 255.
    /// </summary>
    public void Set(int i, Color c)
    {
      if (c.A == 0) {
        if (this.ContainsKey(i)) { this.Remove(i); }
      }
      else {
        this[i] = ColorBit.ToColorInt(c);
      }
    }
    /// <summary>
    /// Bits 16-23, 8-15 and 0-7 of the stored int become red, green and blue. A missing slot gives
    /// Color.Empty and false.
    /// </summary>
    public bool TryGet_Color(int num, out Color result)
    {
      int p;
      if (this.TryGetValue(num, out p)) {
        result = Color.FromArgb(255, p >> 16 & 255, p >> 8 & 255, p & 255);
        return true;
      }
      result = Color.Empty;
      return false;
    }
    public bool TryGet_Int(int num, out int result)
    {
      return this.TryGetValue(num, out result);
    }
    /// <summary>
    /// Lowest byte first, which TryGet_Color reads as blue, green, red. ColorTable copies these
    /// three bytes into Data as they come.
    /// </summary>
    public bool TryGet_Bytes(int num, out byte[] result)
    {
      int p;
      if (this.TryGetValue(num, out p)) {
        result = new byte[3];
        result[0] = (byte)(p & 255);
        result[1] = (byte)(p >> 8 & 255);
        result[2] = (byte)(p >> 16 & 255);
        return true;
      }
      result = null;
      return false;
    }
  }
  /// <summary>
  /// Same contract as ColorRowLineI, but the Color itself is kept, so a partial alpha survives
  /// TryGet_Color.
  /// </summary>
  public class ColorRowLineC : Dictionary<int, Color>
  {
    public void Set(int i, Color c)
    {
      if (c.A == 0) {
        if (this.ContainsKey(i)) { this.Remove(i); }
      }
      else {
        this[i] = c;
      }
    }
    public bool TryGet_Color(int num, out Color result)
    {
      return this.TryGetValue(num, out result);
    }
    public bool TryGet_Int(int num, out int result)
    {
      Color p;
      if (this.TryGetValue(num, out p)) {
        result = ColorBit.ToColorInt(p);
        return true;
      }
      result = 0;
      return false;
    }
    public bool TryGet_Bytes(int num, out byte[] result)
    {
      Color p;
      if (this.TryGetValue(num, out p)) {
        result = new byte[3];
        result[0] = p.B;
        result[1] = p.G;
        result[2] = p.R;
        return true;
      }
      result = null;
      return false;
    }
  }

  public class ColorRowLine : ColorRowLineB
  {
    /// <summary>
    /// 255 means no row alpha, which is why AlphaActive tests against 255. ColorTable records it
    /// only when it differs.
    /// </summary>
    public byte Alpha = 255;
    public bool AlphaActive { get { return this.Alpha != 255; } }
    public string Name;
    /// <summary>
    /// Bit 0x01 backs CheekOK and bit 0x02 backs EraseOK. Each setter leaves the other bits as they
    /// are.
    /// </summary>
    public byte Flag;
    public bool CheekOK {
      get { return (this.Flag & 0x01) > 0; }
      set {
        if (value) { this.Flag |= 0x01; }
        else { Flag = (byte)(Flag & ~0x01); }
      } }
    public bool EraseOK {
      get { return (this.Flag & 0x02) > 0; }
      set {
        if (value) { this.Flag |= 0x02; }
        else { Flag = (byte)(Flag & ~0x02); }
      } }
    public bool IsEmpty
    {
      get
      {
        if (this.Keys.Count == 0) { return true; }
        return false;
      }
    }
    public virtual Color GetColor(int i)
    {
      Color col;
      if (!this.TryGet_Color(i, out col)) { col = Color.Empty; }
      return col;
    }
    /// <summary>
    /// Tries slot r, then the other of slots 1 and 2. Any r other than 2 tries 1 and then 2.
    /// </summary>
    public bool TryGet_BaseByte(int r, out byte[] bt)
    {
      byte[] numArray = new byte[2];
      if (r == 2) { numArray[0] = 2; numArray[1] = 1; }
      else { numArray[0] = 1; numArray[1] = 2; }
      for (int i = 0; i < numArray.Length; i++) {
        if (this.TryGet_Bytes(numArray[i], out bt)) { return true; }
      }
      bt = null;
      return false;
    }
    /// <summary>
    /// A BorderCRL yields a new empty BorderCRL. Any other row is copied slot by slot with its
    /// Name, Alpha and Flag.
    /// </summary>
    public ColorRowLine ToCopyLine()
    {
      if (this is BorderCRL) { return new BorderCRL(); }
      ColorRowLine line = new ColorRowLine();
      foreach (int p in this.Keys) { line[p] = this[p]; }
      line.Name = this.Name;
      line.Alpha = this.Alpha;
      line.Flag = this.Flag;
      return line;
    }
  }
  public class BorderCRL : ColorRowLine
  {
    public override Color GetColor(int i)
    {
      return Color.Empty;
    }
  }

  /// <summary>
  /// Data is W columns (one per input row) by H + ChangeCount rows, with 4 bytes per cell. Byte 0
  /// is 0x01 when the cell holds a colour, and bytes 1-3 are the colour bytes. Row 0 stays empty
  /// because slot 0 is never written.
  /// </summary>
  public class ColorTable
  {
    private int W;
    private int H;
    public byte[] Data;
    private bool[] aBools;
    private bool[] cBools;
    private bool[] eBools;
    private byte[] btAlpha;
    public ColorTable(ColorRowLine[] list)
    {
      this.W = list.Length;
      // One more than the largest slot in any row, and at least 1. Negative slots don't raise it.
      this.H = this.PrimeMaxRow(list);
      this.Data = new byte[this.W * (this.H + ChangeCount) * 4];
      this.aBools = new bool[this.W];
      this.cBools = new bool[this.W];
      this.eBools = new bool[this.W];
      this.btAlpha = new byte[this.W];
      for (int num = 0; num < list.Length; num++) {
        ColorRowLine row = list[num];
        HeadWrite(num, row);
        TableLineSet(num, row);
      }
    }
    private int PrimeMaxRow(ColorRowLine[] list)
    {
      int r = 1;
      foreach (var ls in list) {
        foreach (var p in ls.Keys) { int a = p + 1; if (a > r) { r = a; } }
      }
      return r;
    }
    private void HeadWrite(int x, ColorRowLine ln)
    {
      if (ln.AlphaActive) { this.aBools[x] = true; this.btAlpha[x] = ln.Alpha;}
      if (ln.CheekOK) { this.cBools[x] = true;}
      if (ln.EraseOK) { this.eBools[x] = true; }
    }
    private void TableLineSet(int x, ColorRowLine ln)
    {
      Action<int, byte[]> set = (int index, byte[] three) =>
      {
        Data[index] = 0x01;
        Buffer.BlockCopy(three, 0, Data, index + 1, 3);
      };
      byte[] bt;
      foreach (var p in ln.Keys) {
        if (p < 0)
        {
          // Slots below -ChangeCount have no row, so construction throws.
          if (p < -ChangeCount) { throw new Exception(); }
          // Slot -k lands in row H + k - 1. With H = 4, slot -1 goes to row 4 and slot -3 to row
          // 6, which is where TryGetPoint_Change(x, k) looks.
          if (ln.TryGet_Bytes(p, out bt))
          { set(((this.H + -p - 1) * this.W + x) * 4, bt); }
        }
        else if (p != 0)
        {
          if (ln.TryGet_Bytes(p, out bt))
          { set((p * this.W + x) * 4, bt); }
        }
      }
    }

    public bool AlphaCheck(int x) { return this.aBools[x]; }
    public bool CheekCheck(int x) { return this.cBools[x]; }
    public bool EraseCheck(int x) { return this.eBools[x]; }
    public byte GetAlpha(int x) { return this.btAlpha[x]; }

    /// <summary>
    /// Only rows 1..H-1 are reachable. On success, point is the cell start + 1, the first of the
    /// three colour bytes.
    /// </summary>
    public bool TryGetPoint(int x, int y, ref int point)
    {
      if (y < 1 || H - 1 < y) { return false; }
      int none = (y * this.W + x) * 4;
      if (this.Data[none] == 0) { return false; }
      point = none + 1;
      return true;
    }
    /// <summary>
    /// Example: code 3 with no row-3 colour falls back to row 2, and code 2 falls back to row 1.
    /// </summary>
    public bool TryGetPoint_Base(int x, int code, ref int point)
    {
      if (this.TryGetPoint(x, code , ref point)) { return true; }
      int main = (code == 2) ? 1 : 2;
      if (this.TryGetPoint(x, main, ref point)) { return true; }
      return false;
    }
    public bool TryGetPoint_Change(int x, int y, ref int point)
    {
      if (!IsChangeNum(y)) { return false; }
      int none = ((this.H + y - 1) * this.W + x) * 4;
      if (this.Data[none] == 0) { return false; }
      point = none + 1;
      return true;
    }

    public HashSet<int> GetEraseList()
    {
      var result = new HashSet<int>();
      for (int i = 0; i < this.eBools.Length; i++) {
        if (this.eBools[i]) { result.Add(i); }
      }
      return result;
    }

    /// <summary>
    /// For each column whose change row holds a colour, the colour int read at the colour bytes is
    /// kept only if reacts maps it. The result maps column to the mapped value. An invalid row
    /// gives an empty dictionary.
    /// </summary>
    public Dictionary<int, int> GetChangeDic(int row, Dictionary<int, int> reacts)
    {
      var propz = new Dictionary<int, int>();
      if (!IsChangeNum(row)) { return propz; }
      int point = 0;
      for (int i = 0; i < this.W; i++ )
      {
        if (TryGetPoint_Change(i, row, ref point))
        {
          int prime = ColorBit.GetColorInt_Prime(this.Data, point);
          int result;
          if (reacts.TryGetValue(prime, out result)) { propz[i] = result; }
        }
      }
      return propz;
    }

    /// <summary>
    /// Number of change rows appended after the slot rows, and so the lowest usable negative slot.
    /// </summary>
    private static readonly int ChangeCount = 3;
    public static bool IsChangeNum(int row)
    {
      if (row < 1) { return false; }
      if (ChangeCount < row) { return false; }
      return true;
    }
  }
}
