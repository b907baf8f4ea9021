/*
 * Represents one PSD layer record, built empty, from an IceData placed on a canvas, or parsed from
 * raw bytes. Parsing has two stages: the byte constructor reads the record (bounds, channel list
 * with sizes, blend info, flags and extra data), and SecondRead later reads each channel's image
 * data in the same channel order. Writing mirrors this: InfoSize rebuilds ExData, so it must run
 * before WriteInfo, and WriteChannel emits the channel data. FullData merges the channels into a
 * four-byte-per-pixel buffer and applies any mask channel last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IceDatas;
using ImageConvert;

namespace PsdConvert
{
	public class LayerData
	{
		#region Info

		public string Name
		{
			// Returns "no name" when nothing was set, so ExtraCreate always gets a string.
			get { return name == null ? "no name" : name; }
			set { name = value; }
		}
		string name;

		public string Sig;

		public string BlendMode;

		public int chanNum;

		public int X;
		public int Y;
		public int W;
		public int H;

		public Size Size { get { return new Size(W, H); } }

		public byte Opacity;

		public Point CenterPoint;

		byte flag;

		public byte Flag { get { return flag; } }

		/// <summary>
		/// Bit 0x01 set means Cover; bit 0x02 set means hidden, so Visible is its inverse.
		/// </summary>
		public bool Cover { get { return (flag & 0x01) > 0; } }
		public bool Visible { get { return (flag & 0x02) == 0; } }

		public bool IsTop;
		public bool IsUnder;
		public bool IsSet { get { return IsUnder || IsTop; } }

		public bool Clipping;
		public bool SetOpen;

		public byte[] ExData;
		public byte[] TailData;

		Mask_Channel Mask;

		public List<ChannelData> channels = new List<ChannelData>();

		public byte[] AlphaData
		{
			get
			{
				// If several channels have ID -1, the last one wins; the result is W*H bytes, or
				// null when no such channel exists.
				ChannelData data = null;
				foreach (ChannelData item in channels)
				{
					if (item.ID == -1) { data = item; }
				}
				if (data != null)
				{
					byte[] bt = new byte[W * H];
					data.ByteOperate8(bt);

					return bt;
				}
				return null;
			}
		}
		public Bitmap AlphaBitmap
		{
			get
			{
				ChannelData data = null;
				foreach (ChannelData item in channels)
				{
					if (item.ID == -1) { data = item; }
				}
				if (data != null)
				{
					return data.AlphaMap;
				}
				return null;
			}
		}
		public byte[] FullData
		{
			get
			{
				byte[] bts = new byte[W * H * 4];
				// Without an Alpha_Channel, the alpha byte of each pixel is preset to 255 (indices
				// 3, 7, 11 and so on); otherwise it is left for the channels to fill.
				if (!channels.Any(c => c is Alpha_Channel)) { for (int i = 3; i < bts.Length; i += 4) { bts[i] = 255; } }
				Mask_Channel mask = null;
				foreach (ChannelData item in channels)
				{
					// The mask channel is held back and applied only after all other channels have
					// written their bytes.
					if (item is Mask_Channel) { mask = (Mask_Channel)item; }
					else
					{
						item.ByteOperate32(bts);
					}
				}
				if (mask != null)
				{
					// The mask offset is relative to the layer origin: a mask at (12,8) on a layer
					// at (10,5) gives (2,3).
					Point df = new Point(mask.X - X, mask.Y - Y);
					byte[] aq = new byte[mask.W * mask.H];
					mask.ByteOperate8(aq);
					ByteComposit.ByteMask(bts, Size, df, aq, new Size(mask.W, mask.H));
				}
				return bts;
			}
		}
		public Bitmap Bitmap
		{
			get
			{
				Bitmap ret = Reader.ImageFromByte(FullData, Size);
				return ret;
			}
		}

		int compression = 1;

		#endregion
		#region MakeData
		#region Constructor
		public LayerData()
		{
			Sig = "8BIM";
			BlendMode = "norm";
			chanNum = 4;
		}

		internal LayerData(IceData data, Size canvas, bool eye)
		{
			name = data.Name;

			Sig = "8BIM";
			BlendMode = "norm";
			chanNum = 4;

			// Centers the data on the canvas, then shifts it by its point: a canvas 100 wide, data
			// 40 wide and point X 5 give X = 50 - 20 + 5 = 35.
			X = (canvas.Width / 2) - (data.Size.Width / 2) + data.Point.X;
			Y = (canvas.Height / 2) - (data.Size.Height / 2) + data.Point.Y;
			W = data.Size.Width;
			H = data.Size.Height;
			Opacity = data.PsdOpac;
			Clipping = data.PsdClip;

			// This must be set before SetFlag, because IsSet supplies bit 0x10 of the flag.
			if (data is SetTop) { IsTop = true; } else if (data is SetUnder) { IsUnder = true; }

			// eye false marks the layer hidden through bit 0x02.
			SetFlag(data.PsdCovr, !eye);
			byte[] btmp = data.FullData;
			SetChannels(btmp);
		}
		#endregion
		#region FuncForMData
		public void SetFlag(bool covr, bool unvs)
		{
			// Example: covered, visible and a set top give 0x10 | 0x00 | 0x01 = 0x11.
			int p0 = covr ? 0x01 : 0;
			int p1 = unvs ? 0x02 : 0;
			int p2 = (IsSet ? 0x10 : 0);
			flag = (byte)(p2 | p1 | p0);
		}

		public void SetChannels(byte[] bts)
		{
			ChannelFourRoad chan = new ChannelFourRoad();
			chan.Operation(this, bts);
		}
		#endregion
		#endregion
		#region Read
		internal LayerData(byte[] read, ref long I, int pW, int pH)
		{
			// Bounds are stored as top, left, bottom, right; W and H are absolute differences, so
			// left 10 and right 50 give W 40.
			Y = Reader.ReadInt(read, ref I, 4);
			X = Reader.ReadInt(read, ref I, 4);
			int nylh = Reader.ReadInt(read, ref I, 4);
			int nxrw = Reader.ReadInt(read, ref I, 4);

			W = Math.Abs(nxrw - X);
			H = Math.Abs(nylh - Y);

			// This is the layer center relative to the canvas center: X 10, W 40 and a canvas 200
			// wide give 10 + 20 - 100 = -70.
			CenterPoint = new Point((X + (W / 2)) - (pW / 2), (Y + (H / 2)) - (pH / 2));

			chanNum = Reader.ReadInt(read, ref I, 2);
			for (int i = 0; i < chanNum; i++)
			{
				ChannelData chan = null;
				short chaind = Reader.ReadShort(read, ref I, 2);
				// ID -2 is the mask channel and is also kept in Mask; -1 maps to Alpha_Channel, 0,
				// 1 and 2 map to R_Channel, G_Channel and B_Channel, and any other ID falls back
				// to Alpha_Channel.
				if (chaind == -2) { Mask = new Mask_Channel(this); chan = Mask; }
				else if(chaind == -1) { chan = new Alpha_Channel(this); }
				else if(chaind ==  0) { chan = new R_Channel(this); }
				else if(chaind ==  1) { chan = new G_Channel(this); }
				else if(chaind ==  2) { chan = new B_Channel(this); }

				if (chan == null) { chan = new Alpha_Channel(this); }
				// Only the stored data size is read here; the pixel data is read later in
				// SecondRead.
				chan.DataSize = Reader.ReadUInt(read, ref I, 4);
				channels.Add(chan);
			}

			Sig = Reader.ReadEncode(read, ref I, 4);
			BlendMode = Reader.ReadEncode(read, ref I, 4);
			Opacity = Reader.ReadByte(read, ref I, 1);

			// One clipping byte (1 means clipped), one flag byte, then one byte that is read and
			// discarded.
			if (Reader.ReadInt(read, ref I, 1) == 1) { Clipping = true; }
			flag = Reader.ReadByte(read, ref I, 1);
			Reader.ReadInt(read, ref I, 1);

			int reccount = Reader.ReadInt(read, ref I, 4);
			// The length is checked against the bytes remaining, so a bad count throws instead of
			// copying past the end.
			if (reccount < 0 || reccount > read.Length - I) { throw new ArgumentOutOfRangeException("read"); }
			ExData = new byte[reccount];
			Array.Copy(read, I, ExData, 0, reccount);
			I = I + reccount;

			ExtraRead();
		}

		public void SecondRead(byte[] read, ref long I)
		{
			for (int i = 0; i < channels.Count; i++)
			{
				int pI = (int)I;
				compression = Reader.ReadInt(read, ref I, 2);
				channels[i].SizesRead(read, ref I, compression);
				channels[i].DataRead_Set(read, ref I);
				I = pI + channels[i].DataSize;
			}
		}
		#endregion
		#region Write
		public int InfoSize()
		{
			int ret = 0;
			// 18 bytes for four 4-byte bounds and a 2-byte channel count, 6 per channel for a
			// 2-byte ID and a 4-byte size, and 12 for the two four-character codes and four single
			// bytes.
			ret += 18;
			ret += (channels.Count * 6);
			ret += 12;

			// Rebuilds ExData from the current name and set type; WriteInfo writes whatever ExData
			// holds, so this call must come first.
			ExtraCreate();
			ret += (4 + ExData.Length);
			return ret;
		}
		public int DataSize()
		{
			int ret = 0;
			foreach (ChannelData item in channels)
			{
				ret += (int)item.WriteDataSize;
			}
			return ret;
		}
		public void WriteInfo(byte[] bt, ref long I)
		{
			Writer.WriteInt(bt, ref I, 4, Y);
			Writer.WriteInt(bt, ref I, 4, X);
			Writer.WriteInt(bt, ref I, 4, Y + H);
			Writer.WriteInt(bt, ref I, 4, X + W);
			Writer.WriteInt(bt, ref I, 2, channels.Count);
			foreach (ChannelData item in channels)
			{
				Writer.WriteInt(bt, ref I, 2, item.ID);
				Writer.WriteUInt(bt, ref I, 4, item.WriteDataSize);
			}
			Writer.WriteString(bt, ref I, Sig);
			Writer.WriteString(bt, ref I, BlendMode);
			Writer.WriteInt(bt, ref I, 1, Opacity);
			if (Clipping)
			{
				Writer.WriteInt(bt, ref I, 1, 1);
			}
			else
			{
				Writer.WriteInt(bt, ref I, 1, 0);
			}
			Writer.WriteInt(bt, ref I, 1, Flag);
			Writer.WriteInt(bt, ref I, 1, 0);
			Writer.WriteInt(bt, ref I, 4, ExData.Length);
			ExData.CopyTo(bt, I); I = I + ExData.Length;
		}

		public void WriteChannel(byte[] bt, ref long I)
		{
			foreach (ChannelData item in channels)
			{
				item.WriteData(bt, ref I);
			}
		}
		#endregion
		#region EData
		void ExtraRead()
		{
			if (ExData == null) { return; }
			long I = 0;
			// ExData begins with a length-prefixed mask block; a block of 16 bytes or more gives
			// the mask bounds.
			int mask = Reader.ReadInt(ExData, ref I, 4);
			if (mask < 0 || mask > ExData.Length - I) { throw new ArgumentOutOfRangeException("ExData"); }
			if (mask != 0)
			{
				byte[] bt = new byte[mask];
				for (int i = 0; i < bt.Length; i++)
				{
					bt[i] = ExData[I + i];
				}
				MaskRead(bt);
				I = I + mask;
			}

			// The next length-prefixed block is skipped unread; then come a one-byte name length
			// and the name, after which FourBaiSkip adjusts I.
			int skx = Reader.ReadInt(ExData, ref I, 4);
			I = I + skx;
			int nao = Reader.ReadInt(ExData, ref I, 1);
			Name = Reader.ReadEncode(ExData, ref I, nao);
			Reader.FourBaiSkip(ref I);

			// Everything after the name is kept as TailData and scanned for set markers.
			int rng = ExData.Length - (int)I;
			TailData = new byte[rng];
			Array.Copy(ExData, I, TailData, 0, rng);
			TailRead();
		}

		void MaskRead(byte[] bt)
		{
			long I = 0;
			if (bt.Length >= 16)
			{
				int y = Reader.ReadInt(bt, ref I, 4);
				int x = Reader.ReadInt(bt, ref I, 4);
				int yh = Reader.ReadInt(bt, ref I, 4);
				int xw = Reader.ReadInt(bt, ref I, 4);
				Mask.SizeSet(y, x, yh, xw);
			}
		}

		void TailRead()
		{
			if (TailData == null) { return; }
			for (int i = 0; i < TailData.Length; i++)
			{
				// Looks for a four-byte marker followed by the key "lsct"; type 3 sets IsUnder, 2
				// sets IsTop, and 1 sets both IsTop and SetOpen.
				if (TailData[i] == 0x38 && i + 3 < TailData.Length && TailData[i + 1] == 0x42 && TailData[i + 2] == 0x49 && TailData[i + 3] == 0x4D)
				{
					long I = i + 4;
					string keystr = Reader.ReadEncode(TailData, ref I, 4);
					if (keystr == "lsct")
					{
						Reader.ReadInt(TailData, ref I, 4);
						int typ = Reader.ReadInt(TailData, ref I, 4);
						if (typ == 3) { IsUnder = true; } else if (typ == 2) { IsTop = true; } else if (typ == 1) { IsTop = true; SetOpen = true; }
					}
				}
			}
		}

		void ExtraCreate()
		{
			byte[] name = Writer.GetStringBytes(Name);
			byte[] tail = new byte[] { };
			if (IsSet)
			{
				// This is the inverse of TailRead: IsUnder writes 3, an open top writes 1 and a
				// closed top writes 2.
				int typ = IsUnder ? 3 : (SetOpen ? 1 : 2);
				tail = CreateTail2((byte)typ);
			}
			long Is = 0;
			// Layout: 8 zero bytes, read back by ExtraRead as an empty mask block and an empty
			// skipped block, then the name length byte and the name, a FourBaiSkip step, then the
			// tail.
			Is += 8;
			Is += 1 + (name.Length);
			Reader.FourBaiSkip(ref Is);
			Is += tail.Length;
			byte[] wit = new byte[Is];

			long I = 8;
			Writer.WriteInt(wit, ref I, 1, name.Length);
			Writer.WriteByte(wit, ref I, name);
			Reader.FourBaiSkip(ref I);
			Writer.WriteByte(wit, ref I, tail);

			ExData = wit;
		}

		static byte[] CreateTail1()
		{
			byte[] ret = new byte[16];
			return ret;
		}

		static byte[] CreateTail2(byte flag)
		{
			// 16 bytes: the 8-character key, then bytes 8 to 11 ending in 4, then bytes 12 to 15
			// ending in flag, which TailRead reads back as the type.
			byte[] ret = new byte[16];
			string lsct = "8BIMlsct";
			byte[] btlsct = Writer.GetStringBytes(lsct);
			long I = 0;
			Writer.WriteByte(ret, ref I, btlsct);
			ret[11] = 4;
			ret[15] = flag;
			return ret;
		}

		#endregion
	}
}
