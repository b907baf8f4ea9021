/*
 * Big-endian byte readers and writers that advance a long offset passed by reference. There are
 * also helpers for code page 932 text, 4-byte alignment and turning raw pixel bytes into a Bitmap.
 * Each read or write moves the offset past the bytes it consumed or produced.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PsdConvert
{
	/// <summary> Psdを読み込むライブラリ </summary>
	internal static class Reader
	{
		/// <summary>バイナリデータから文字を取り出しStringに変換する</summary>
		internal static string ReadEncode(byte[] read, ref long I, int count)
		{
			byte[] st = new byte[count];
			Array.Copy(read, I, st, 0, count);
			I += count;
			string returnString = System.Text.Encoding.GetEncoding(932).GetString(st);
			return returnString;
		}
		/// <summary>読み込みを数値に置き換える</summary>
		internal static uint ReadUInt(byte[] read, ref long I, int count)
		{
			uint sum = 0;
			// Reads the most significant byte first: count 4 over 00 00 01 02 gives 258.
			for (int i = count - 1; i > -1; i--)
			{
				uint piv = read[I];
				piv <<= (8 * i);
				sum |= piv;
				I++;
			}
			return sum;
		}

		/// <summary>読み込みを数値に置き換える</summary>
		internal static int ReadInt(byte[] read, ref long I, int count)
		{
			int sum = 0;
			for (int i = count - 1; i > -1; i--)
			{
				int piv = read[I];
				piv <<= (8 * i);
				sum |= piv;
				I++;
			}
			return sum;
		}
		/// <summary>読み込みを数値に置き換える</summary>
		internal static short ReadShort(byte[] read, ref long I, int count)
		{
			int sum = 0;
			for (int i = count - 1; i > -1; i--)
			{
				int piv = read[I];
				piv <<= (8 * i);
				sum |= piv;
				I++;
			}
			// Keeps the low 16 bits as a signed value, so FF FE with count 2 becomes -2.
			short rlv = (short)sum;
			return rlv;
		}
		/// <summary>読み込みを数値に置き換える</summary>
		internal static byte ReadByte(byte[] read, ref long I, int count)
		{
			// Ignores count and always consumes exactly one byte.
			byte by;
			by = read[I];
			I++;
			return by;
		}
		/// <summary>サイズとバイナリデータから、画像データにして返す</summary>
		internal static Bitmap ImageFromByte(byte[] bt, Size size)
		{
			int wid = size.Width;
			int hi = size.Height;
			if (wid == 0 || hi == 0)
			{
				return null;
			}
			Bitmap bmp = new Bitmap(wid, hi);
			BitmapData bmpd = bmp.LockBits(
			new Rectangle(Point.Empty, bmp.Size),
			System.Drawing.Imaging.ImageLockMode.WriteOnly,
			PixelFormat.Format32bppArgb);
			// Copies at most one full locked image, and a shorter array fills only the leading
			// bytes. Bytes follow the 32bpp ARGB memory layout, which GDI+ stores as B, G, R, A.
			int length = Math.Min(bt.Length, Math.Abs(bmpd.Stride) * bmpd.Height);
			Marshal.Copy(bt, 0, bmpd.Scan0, length);
			bmp.UnlockBits(bmpd);
			return bmp;
		}
		/// <summary>四の倍数になるよう規定の位置に調整する </summary>
		internal static void FourBaiSkip(ref long I)
		{
			// Rounds up to a multiple of 4: offset 13 becomes 16, and 16 stays.
			int soui = (int)(I % 4);
			if (soui != 0)
			{
				I += (4 - soui);
			}
		}

	}
	/// <summary>Psdを出力する処理</summary>
	internal static class Writer
	{
		/// <summary>数値をバイナリ化します</summary>
		internal static void WriteInt(byte[] file, ref long I, int count, int num)
		{
			// Writes the low count bytes, most significant first: count 2 with 258 gives 01 02,
			// and higher bytes are dropped.
			for (int i = count - 1; i > -1; i--)
			{
				file[I] = (byte)(num >> (8 * i));
				I++;
			}
		}
		/// <summary>数値をバイナリ化します</summary>
		internal static void WriteUInt(byte[] file, ref long I, int count, UInt32 num)
		{
			for (int i = count - 1; i > -1; i--)
			{
				file[I] = (byte)(num >> (8 * i));
				I++;
			}
		}

		internal static void WriteByte(byte[] file, ref long I, byte[] bt)
		{
			for (int i = 0; i < bt.Length; i++)
			{
				file[I] = bt[i];
				I++;
			}
		}

		/// <summary>文字列をバイナリ化します</summary>
		internal static void WriteString(byte[] file, ref long I, string st)
		{
			byte[] bt = GetStringBytes(st);
			WriteByte(file, ref I, bt);
		}
		/// <summary>文字のバイト配列を返す </summary>
		internal static byte[] GetStringBytes(string st)
		{
			// Uses code page 932, the same as ReadEncode; one character may take more than one
			// byte.
			return System.Text.Encoding.GetEncoding(932).GetBytes(st);
		}
		/// <summary>文字列をバイナリ化します</summary>
		internal static void WriteStringOld(byte[] file, ref long I, string st)
		{
			// Writes one byte per character, keeping only the low 8 bits of each char.
			for (int i = 0; i < st.Length; i++)
			{
				char ch = st[i];
				byte by = (byte)ch;
				file[I] = by;
				I++;
			}
		}
	}
}
