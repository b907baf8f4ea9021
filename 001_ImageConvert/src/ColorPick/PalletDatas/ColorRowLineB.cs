/*
 * Stores a row of palette colors keyed by column index, each color kept as a three-byte array in
 * B,G,R order. Set writes or clears a cell, and the TryGet methods read a cell back as a Color, a
 * packed int or the raw bytes.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ColorPick.PalletDatas
{
    public class ColorRowLineB : Dictionary<int, byte[]>
    {
        /// <summary>
        /// 値の追加や削除をまとめてやる
        /// </summary>
        public void Set(int i, Color c)
        {
            // Alpha 0 means there is no color here, so the cell is removed instead of stored; the
            // alpha of any other color is dropped.
            if (c.A == 0)
            {
                if (this.ContainsKey(i)) this.Remove(i);
                return;
            }
            // Stored as B,G,R, which is why the readers pass b[2], b[1] and b[0] as red, green and
            // blue.
            byte[] three = new byte[3];
            three[0] = c.B;
            three[1] = c.G;
            three[2] = c.R;
            this[i] = three;
        }

        #region アクセス

        public bool TryGet_Color(int num, out Color result)
        {
            byte[] b;
            if (this.TryGetValue(num, out b))
            {
                result = Color.FromArgb(b[2], b[1], b[0]);
                return true;
            }
            else
            {
                // A missing cell gives Color.Empty with a false result.
                result = Color.Empty;
                return false;
            }
        }
        public bool TryGet_Int(int num, out int result)
        {
            byte[] b;
            if (this.TryGetValue(num, out b))
            {
                result = ColorBit.ToColorInt(b[2], b[1], b[0]);
                return true;
            }
            else
            {
                result = 0;
                return false;
            }
        }
        public bool TryGet_Bytes(int num, out byte[] result)
        {
            return this.TryGetValue(num, out result);
        }
        #endregion
    }
}
