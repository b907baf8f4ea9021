using System;
using System.Linq;

namespace GeneralO
{
    public static class MyRename
    {
        /// <summary>
        /// 括弧付き番号文字列化
        /// </summary>
        public static string ToKakkoNum(int num)
        {
            // Wraps the number in parentheses, for example 3 becomes "(3)".
            return "(" + num.ToString() + ")";
        }

        /// <summary>
        /// ゼロ番号化　2桁保障
        /// </summary>
        public static string ToZeroNum(int num)
        {
            return ToZeroNum(num, 2);
        }
        /// <summary>
        /// ゼロ番号化
        /// </summary>
        public static string ToZeroNum(int num, int count)
        {
            // Left-pads with zeros to count characters: ToZeroNum(7, 3) gives "007". A number
            // already at least count characters long, such as 123 with count 2, is returned
            // unchanged.
            var str = num.ToString();
            if (str.Length < count)
            {
                //ゼロバッファ
                var buf = new char[count];
                for (int i = 0; i < buf.Length; i++)
                {
                    buf[i] = '0';
                }

                //strコピー
                var lst = str.ToArray();
                // The digits are copied to the right end of the zero buffer; for "7" and count 3
                // they start at index 2.
                Array.Copy(lst, 0, buf, count - lst.Length, lst.Length);

                //再出力
                str = new string(buf);
            }

            return str;
        }

    }
}
