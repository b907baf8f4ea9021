/*
 * Converts between Color values, packed 0xRRGGBB integers and pixel buffers stored as four bytes
 * per pixel in blue, green, red, alpha order. The index-based helpers multiply the pixel index by
 * four and never touch the alpha byte, so colors read back are opaque and writes leave alpha as it
 * was. The string pair writes a color as nine decimal digits, three per channel, so
 * StringFromColor output parses back through StringToColor.
 */
using System;
using System.Drawing;

namespace ColorPick {
    public static class ColorBit {
        public static Color GetColor(byte[] bt, int i) {
            return Color.FromArgb(bt[(i << 2) + 2], bt[(i << 2) + 1], bt[(i << 2) + 0]);
        }

        public static void SetColor(byte[] bt, int i, Color c) {
            bt[(i << 2) + 2] = c.R;
            bt[(i << 2) + 1] = c.G;
            bt[(i << 2) + 0] = c.B;
        }

        public static int GetColorInt(byte[] bt, int i) {
            return bt[(i << 2) + 2] << 16 | bt[(i << 2) + 1] << 8 | bt[(i << 2) + 0];
        }
        /// <summary>
        /// Takes a byte offset, not a pixel index, so pass 4 * pixel index to get the same value as
        /// GetColorInt.
        /// </summary>
        public static int GetColorInt_Prime(byte[] bt, int i) {
            return bt[i + 2] << 16 | bt[i + 1] << 8 | bt[i];
        }

        public static int ToColorInt(Color X) {
            return X.R << 16 | X.G << 8 | X.B;
        }
        public static int ToColorInt(byte r, byte g, byte b) {
            return r << 16 | g << 8 | b;
        }


        public static byte[] IntToByte(int cint) {
            return new byte[] { (byte)(cint & 0xFF), (byte)(cint >> 8 & 0xFF), (byte)(cint >> 16 & 0xFF) };
        }
        public static byte[] ColorToByte(Color c) {
            return new byte[] { c.B, c.G, c.R };
        }


        /// <summary>テキストから色を作る（アルファ値なし）</summary>
        public static Color StringToColor(string st) {
            st = GeneralO.MyNumText.StringNumOnly(st);
            char[] st_char = st.ToCharArray();
            // Fewer than nine characters after StringNumOnly gives Color.Empty, and characters
            // past the ninth are ignored; for example "255128000" gives R 255, G 128, B 0.
            if (st_char.Length < 9) { return Color.Empty; }
            char[] sub_char = new char[3];
            try {
                Array.Copy(st_char, 0, sub_char, 0, 3);
                byte r = byte.Parse(new string(sub_char));
                Array.Copy(st_char, 3, sub_char, 0, 3);
                byte g = byte.Parse(new string(sub_char));
                Array.Copy(st_char, 6, sub_char, 0, 3);
                byte b = byte.Parse(new string(sub_char));
                Color result = Color.FromArgb(r, g, b);
                return result;
            }
            catch {
                return Color.Empty;
            }
        }

        /// <summary>文字を色から作る（アルファ値はなし）</summary>
        public static string StringFromColor(Color c) {
            // Each channel is left-padded to three digits, so R 5, G 128, B 0 becomes "005128000".
            Func<byte, string> st = (bt) => {
                char[] _st = new[] { '0', '0', '0' };
                var num = bt.ToString().ToCharArray();
                int num0 = 3 - num.Length;
                if (num0 < 0) { return "xxx"; }
                Array.Copy(num, 0, _st, num0, num.Length);
                return new string(_st);
            };
            var result = st(c.R) + st(c.G) + st(c.B);
            return result;
        }


    }
}
