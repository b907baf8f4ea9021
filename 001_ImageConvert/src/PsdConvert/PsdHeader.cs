/*
 * Holds PSD header fields, with defaults for an 8-bit, three-channel image. It writes them as
 * big-endian bytes in the same order PsdData reads them.
 */
using System.Drawing;

namespace PsdConvert
{
	/// <summary>Psdファイルにおける、ヘッダ情報の部分 </summary>
	public class PsdHeader
	{
		/// <summary> 署名、8BPSを指定する。</summary>
		public string Sig = "8BPS";
		/// <summary> バージョン。Ps3拡張ならば2。 </summary>
		public int Ver = 1;
		/// <summary> 画像ファイルのチャンネル数。
		/// 3＝Rgb。4=Cmyk。カラーモードがグレースケールかカラーマップならは1。
		/// カラーモードが二値画像の場合は2となる </summary>
		public int ChanNum = 3;
		/// <summary>色数</summary>
		public int Depth = 8;
		/// <summary>カラーモード
		/// 1グレイスケール、3カラー、0ビットマップ
		/// </summary>
		public int ColorMode = 3;

		/// <summary>予約セクション</summary>
		public int reserve;
		/// <summary>幅</summary>
		public int Width;
		/// <summary>高さ</summary>
		public int Height;

		/// <summary>カラーモードデータ領域長
		/// ビットマップ、多次調色モードのカラーテーブルを含みます。
		/// </summary>
		public int ColorModeDataSize;
		public int ImageResourceSize;

		public PsdHeader()
		{
		}
		public PsdHeader(Size size)
		{
			this.Width = size.Width;
			this.Height = size.Height;
		}

		/// <summary> byte配列化して出力する </summary>
		public byte[] ByteData()
		{
			// ByteSize sizes the buffer so that ByteWrite fills it exactly.
			int size = ByteSize;
			byte[] write = new byte[size];
			long I = 0;
			ByteWrite(write, ref I);
			return write;
		}
		/// <summary> byte配列化して出力する </summary>
		public void ByteWrite(byte[] write, ref long I)
		{
			Writer.WriteString(write, ref I, Sig);
			Writer.WriteInt(write, ref I, 2, Ver);
			// The 6 reserved bytes, and below them the bodies of both length-prefixed blocks, are
			// skipped rather than written, so in a fresh array they stay zero.
			I += 6;//予約セクション
			Writer.WriteInt(write, ref I, 2, ChanNum);
			Writer.WriteInt(write, ref I, 4, Height);
			Writer.WriteInt(write, ref I, 4, Width);
			Writer.WriteInt(write, ref I, 2, Depth);
			Writer.WriteInt(write, ref I, 2, ColorMode);

			Writer.WriteInt(write, ref I, 4, ColorModeDataSize);
			I += ColorModeDataSize;
			Writer.WriteInt(write, ref I, 4, ImageResourceSize);
			I += ImageResourceSize;
		}

		/// <summary>ファイル作成に必要なバイト数</summary>
		public int ByteSize
		{
			get
			{
				int size = 0;
				// 4 signature + 2 version + 6 reserved + 2 channels + 4 height + 4 width + 2 depth
				// + 2 color mode = 26. With both block lengths 0, the total is 34.
				size += 26;//固定分
				size += 4 + ColorModeDataSize;
				size += 4 + ImageResourceSize;
				return size;
			}
		}
		public Size GetSize()
		{
			return new Size(Width, Height);
		}
	}
}
