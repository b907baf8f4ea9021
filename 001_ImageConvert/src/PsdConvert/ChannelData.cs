/*
 * Holds one layer channel as packed rows and moves it between a source buffer, a 32-bit pixel
 * array and an output buffer. Reading runs SizesRead to size the rows, then DataRead_Set to note
 * where the bytes start; the Data getter fills the rows on first use. ByteOperate32 and
 * ByteOperate8 unpack rows into pixel arrays, and RleDataCreate packs one byte offset of a pixel
 * array into rows. WriteDataSize and WriteData emit a compression flag, the row lengths and the
 * row bytes. Subclasses fix the channel id and the byte offset within a four-byte pixel, and the
 * mask uses its own rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PsdConvert
{
	public abstract class ChannelData
	{
		protected LayerData LyData;
		public uint DataSize;

		/// <summary>
		/// Source buffer recorded by DataRead_Set; rows are copied from it starting at dataStart.
		/// </summary>
		byte[] Prime;
		public long dataStart;

		/// <summary>
		/// nullだとSyncronizeした結果byteにはデータが打ち込まれない。nullでないのにbyteにデータが入らないのは違う
		/// </summary>
		byte[][] data;

		/// <summary>
		/// False between SizesRead and the first Data access, which is when DataRead_Run copies the
		/// bytes. DataRead_Set must have run by then, or Prime is null.
		/// </summary>
		bool dataReading = true;

		/// <summary>圧縮値0（生）で保存されたチャンネル</summary>
		bool raw;

		/// <summary>
		/// The default -1 and the overrides 0, 1, 2 and -2 follow the PSD channel ids for
		/// transparency, red, green, blue and user mask.
		/// </summary>
		public virtual short ID { get { return -1; } }

		/// <summary>
		/// Byte offset of this channel inside a blue, green, red, alpha pixel; the default 3 is
		/// alpha.
		/// </summary>
		public virtual short bit { get { return 3; } }

		protected virtual int LayerW { get { return LyData.W; } }
		protected virtual int LayerH { get { return LyData.H; } }

		public byte[][] Data
		{
			get
			{
				if( data == null ) return null;

				if( !dataReading ) DataRead_Run();

				return data;
			}
		}

		#region READ

		public void SizesRead( byte[] read , ref long I , int compression )
		{
			data = new byte[LayerH][];
			// A raw channel is its height in rows of its width in bytes, with no row-count table.
			raw = compression == 0;

			for( int i = 0 ; i < LayerH ; i++ )
			{
				// A compressed row gets its stored byte count, read as a 2-byte value that
				// advances I; a raw row gets LayerW bytes.
				data[i] = new byte[raw ? LayerW : Reader.ReadUInt( read , ref I , 2 )];
			}

			dataReading = false;
		}


		public void DataRead_Set( byte[] read , ref long I )
		{
			Prime = read;
			dataStart = I;
			I += ( long )DataSize;
		}

		public void DataRead_Run()
		{
			long st = dataStart;

			for( int i = 0 ; i < data.Length ; i++ )
			{
				for( int j = 0 ; j < data[i].Length ; j++ )
				{
					// Bytes past the end of Prime are not copied, so those row bytes stay 0.
					if( st < Prime.Length )
					{
						data[i][j] = Prime[st];
						st++;
					}
				}
				// A raw row is packed here, so the readers below take it as a stored RLE row.
				if( raw && 0 < data[i].Length ) data[i] = RLECreate2( data[i] );
			}

			// Later Data reads return the rows without copying again.
			dataReading = true;
		}

		/// <summary>
		/// dataからbyteを作り上げる
		/// </summary>
		public void ByteOperate32( byte[] bt )
		{
			ByteOperate32( bt , bit );
		}


		/// <summary>
		/// dataからbyteを作り上げる
		/// </summary>
		public void ByteOperate32( byte[] bt , short bit )
		{
			if( Data == null ) return;

			short s = bit;

			for( int h = 0 ; h < LayerH ; h++ )
			{
				byte[] d = Data[h];

				int loopNum = h * LayerW;
				int count = 0;
				RLEMode st = RLEMode.Ready;
				// Rows are PackBits-style. A header of 128 is skipped, a header n above 128
				// repeats the next byte 257 - n times, and n below 128 introduces n + 1 literal
				// bytes. FE 07 gives 07 three times, and 02 0A 0B 0C gives 0A 0B 0C. Row h starts
				// at pixel h * LayerW, and each value goes to offset s of its pixel.
				for( int i = 0 ; i < d.Length ; i++ )
				{
					// Stops the row once the next pixel would fall outside bt, so a too-small
					// array cuts the row short instead of failing.
					if( loopNum * 4 + 4 > bt.Length ) break;

					if( st == RLEMode.Ready )
					{
						if( d[i] == 128 ) { }
						else if( ( d[i] & 128 ) > 0 )
						{
							count = ( 257 - d[i] );
							st = RLEMode.Count;
						}
						else
						{
							count = ( d[i] + 1 );
							st = RLEMode.Zero;
						}
						continue;
					}
					if( st == RLEMode.Count )
					{
						for( int j = 0 ; j < count ; j++ )
						{
							if( loopNum * 4 + s >= bt.Length ) break;
							bt[loopNum * 4 + s] = d[i];
							loopNum++;
						}
						st = RLEMode.Ready;
						continue;
					}
					if( st == RLEMode.Zero )
					{
						bt[loopNum * 4 + s] = d[i];
						count--;
						loopNum++;
						if( count == 0 ) st = RLEMode.Ready;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// dataからbyteを作り上げる
		/// </summary>
		public void ByteOperate8( byte[] bt )
		{
			// Same decoding as ByteOperate32, but with one byte per pixel, so bt holds LayerW *
			// LayerH bytes.
			if( Data == null ) return;

			for( int h = 0 ; h < LayerH ; h++ )
			{
				byte[] d = Data[h];

				int loopNum = h * LayerW;
				int count = 0;
				RLEMode st = RLEMode.Ready;
				for( int i = 0 ; i < d.Length ; i++ )
				{
					if( loopNum < 0 || loopNum >= bt.Length ) break;

					if( st == RLEMode.Ready )
					{
						if( d[i] == 128 ) { }
						else if( ( d[i] & 128 ) > 0 )
						{
							count = ( 257 - d[i] );
							st = RLEMode.Count;
						}
						else
						{
							count = ( d[i] + 1 );
							st = RLEMode.Zero;
						}
						continue;
					}
					if( st == RLEMode.Count )
					{
						for( int j = 0 ; j < count ; j++ )
						{
							if( loopNum >= bt.Length ) break;
							bt[loopNum] = d[i];
							loopNum++;
						}
						st = RLEMode.Ready;
						continue;
					}
					if( st == RLEMode.Zero )
					{
						bt[loopNum] = d[i];
						count--;
						loopNum++;
						if( count == 0 ) st = RLEMode.Ready;
						continue;
					}
				}
			}
		}


		/// <summary>
		/// データを画像化
		/// </summary>
		public System.Drawing.Bitmap AlphaMap
		{
			get
			{
				if( Data == null ) return null;

				// Only offset 3 is filled, so the image has zero colour bytes and takes this
				// channel's values as alpha.
				byte[] bt = new byte[LayerW * 4 * LayerH];

				ByteOperate32( bt , 3 );

				System.Drawing.Bitmap b = Reader.ImageFromByte( bt , new System.Drawing.Size( LayerW , LayerH ) );

				return b;
			}
		}

		#endregion

		
		public void RleDataCreate( byte[] bitmap )
		{
			// Each row takes offset bit from every pixel of a 32-bit array of at least LayerW *
			// LayerH * 4 bytes and packs it.
			if( LayerH < 1 ) return;
			if( bitmap == null ) return;

			data = new byte[LayerH][];

			for( int i = 0 ; i < data.Length ; i++ )
			{
				byte[] rowByte = new byte[LayerW];
				for( int j = 0 ; j < rowByte.Length ; j++ )
				{
					short bi = bit;
					rowByte[j] = bitmap[( i * LayerW + j ) * 4 + bi];
				}
				data[i] = RLECreate2( rowByte );
			}
		}

		/// <summary>
		/// Same packing as RLECreate2, returned as a list.
		/// </summary>
		static List<byte> RLECreate( byte[] prime )
		{
			var res = new List<byte>();

			int I = 0;
			do
			{
				/*
				 * 0-128 -> 1～128個のデータがすぐ後ろにあります。
				 * -1～-127 -> 2～128個の同じデータがあります
				 * -128 -> 何もありません
				 * 
				 * 2とかはない
				 */

				RLEMode st = RLEMode.Count;
				int count = 0;

				byte[] tmp = new byte[128];
				for( int i = 0 ; i < tmp.Length ; i++ )
				{
					count = i + 1;
					if( i == 0 ) tmp[0] = prime[ I ];
					else
					{
						if( st == RLEMode.Count )
						{
							if( prime[I] == tmp[0] ) { }
							else if( i == 1 )
							{
								st = RLEMode.Zero;
								tmp[i] = prime[I];
							}
							else
							{
								count--;
								break;
							}
						}
						else
						{
							if( prime[I] != tmp[i - 1] )
							{
								tmp[i] = prime[I];
							}
							else
							{
								count--;
								break;
							}
						}
					}
					I++;
					if( I == prime.Length ) break;
				}

				if( st == RLEMode.Count && count > 1 )
				{
					res.Add( ( byte )( 257 - count ) );
					res.Add( tmp[0] );
				}
				else
				{
					res.Add( ( byte )( count - 1 ) );
					for( int j = 0 ; j < count ; j++ )
					{
						res.Add( tmp[j] );
					}
				}
			} while( I != prime.Length );


			return res;
		}

		/// <summary>
		/// Packs a non-empty row; an empty one fails at prime[0], which is why DataRead_Run checks
		/// the length first. Each pass gathers at most 128 bytes. It starts as a run and turns
		/// literal if the second byte differs. A run ends at the first different byte, and a
		/// literal ends before a byte equal to its predecessor, which then starts the next packet.
		/// 5 5 5 7 gives FE 05 00 07, 1 2 2 2 gives 01 01 02 FF 02, and a lone byte becomes a
		/// one-byte literal.
		/// </summary>
		static byte[] RLECreate2( byte[] prime )
		{
			System.IO.MemoryStream rStream = new System.IO.MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter( rStream );

			int I = 0;
			do
			{
				/*
				 * 0-128 -> 1～128個のデータがすぐ後ろにあります。
				 * -1～-127 -> 2～128個の同じデータがあります
				 * -128 -> 何もありません
				 * 
				 * 2とかはない
				 */

				RLEMode st = RLEMode.Count;
				int count = 0;

				byte[] tmp = new byte[128];
				for( int i = 0 ; i < tmp.Length ; i++ )
				{
					count = i + 1;
					if( i == 0 ) tmp[0] = prime[I];
					else
					{
						if( st == RLEMode.Count )
						{
							if( prime[I] == tmp[0] ) { }
							else if( i == 1 )
							{
								st = RLEMode.Zero;
								tmp[i] = prime[I];
							}
							else
							{
								count--;
								break;
							}
						}
						else
						{
							if( prime[I] != tmp[i - 1] )
							{
								tmp[i] = prime[I];
							}
							else
							{
								count--;
								break;
							}
						}
					}
					I++;
					if( I == prime.Length ) break;
				}

				// A 128-byte run gets header 129 and a 128-byte literal gets header 127, so both
				// fit in one byte.
				if( st == RLEMode.Count && count > 1 )
				{
					bw.Write( ( byte )( 257 - count ) );
					bw.Write( tmp[0] );
				}
				else
				{
					bw.Write( ( byte )( count - 1 ) );
					bw.Write( tmp , 0 , count );
				}
			} while( I != prime.Length );

			byte[] r = rStream.ToArray();
			bw.Close();
			return r;
		}

		#region For CloudChange

		/// <summary>
		/// The rows are used as they are, so they must already be packed the way ByteOperate and
		/// WriteData read them.
		/// </summary>
		internal void SetDirectRLE( byte[][] d )
		{
			data = d;
		}

		#endregion


		#region Write

		public uint WriteDataSize
		{
			get
			{
				// Two bytes of compression flag, two bytes per row length, then the packed bytes;
				// rows of 3 and 5 bytes give 2 + 4 + 8 = 14. With no rows only the flag is
				// counted, matching WriteData.
				if( LayerH == 0 ) return 2;

				int countHead = 2;
				int countData = LayerH * 2;
				int countBody = 0;
				for( int i = 0 ; i < Data.Length ; i++ )
				{
					countBody += Data[i].Length;
				}
				return (uint)( countHead + countData + countBody );
			}
		}

		/// <summary>
		/// bt needs WriteDataSize free bytes from I. Writes flag 0 when there are no rows;
		/// otherwise it writes flag 1, every row length, then every row in order, advancing I.
		/// </summary>
		public void WriteData( byte[] bt , ref long I )
		{
			if( LayerH <= 0 )
			{
				Writer.WriteInt( bt , ref I , 2 , 0 );
				return;
			}

			Writer.WriteInt( bt , ref I , 2 , 1 );

			foreach( var c in Data )
			{
				Writer.WriteInt( bt , ref I , 2 , c.Length );
			}
			foreach( var c in Data )
			{
				for( int i = 0 ; i < c.Length ; i++ )
				{
					bt[I] = c[i];
					I++;
				}
			}
		}
		#endregion
	}

	public class R_Channel : ChannelData
	{
		public R_Channel( LayerData ly )
		{
			LyData = ly;
		}

		public override short ID { get { return 0; } }

		public override short bit
		{
			get
			{
				return 2;
			}
		}
	}

	public class G_Channel : ChannelData
	{
		public G_Channel( LayerData ly )
		{
			LyData = ly;
		}

		public override short ID { get { return 1; } }

		public override short bit
		{
			get
			{
				return 1;
			}
		}
	}

	public class B_Channel : ChannelData
	{
		public B_Channel( LayerData ly )
		{
			LyData = ly;
		}

		public override short ID { get { return 2; } }

		public override short bit
		{
			get
			{
				return 0;
			}
		}
	}

	public class Alpha_Channel : ChannelData
	{
		public Alpha_Channel( LayerData ly )
		{
			LyData = ly;
		}
	}

	public class Mask_Channel : ChannelData
	{
		public int X;
		public int Y;
		public int W;
		public int H;

		/// <summary>
		/// The mask's rows come from its own rectangle instead of the layer's size.
		/// </summary>
		protected override int LayerW { get { return W; } }
		protected override int LayerH { get { return H; } }

		public override short ID { get { return -2; } }

		public Mask_Channel( LayerData ly )
		{
			LyData = ly;
		}

		/// <summary>
		/// Arguments are top, left, bottom, right. For 10, 20, 50, 60 this gives X 20, Y 10, W 40,
		/// H 40; Abs keeps the size positive if the edges are swapped.
		/// </summary>
		public void SizeSet( int t , int l , int b , int r )
		{
			X = l;
			Y = t;
			W = Math.Abs( r - l );
			H = Math.Abs( t - b );
		}
	}

	static class FourChangelCreate
	{
		/// <summary>
		/// このメソッドは使いません
		/// </summary>
		/// <param name="ly"></param>
		/// <param name="bts"></param>
		static internal void Old( LayerData ly , byte[] bts )
		{
			// Creates the alpha, red, green and blue channels from the same pixel array, each
			// packing its own byte offset, and adds them to the layer in that order.
			Alpha_Channel ala = new Alpha_Channel( ly );
			ala.RleDataCreate( bts );
			ly.channels.Add( ala );

			R_Channel r = new R_Channel( ly );
			r.RleDataCreate( bts );
			ly.channels.Add( r );

			G_Channel g = new G_Channel( ly );
			g.RleDataCreate( bts );
			ly.channels.Add( g );

			B_Channel b = new B_Channel( ly );
			b.RleDataCreate( bts );
			ly.channels.Add( b );
		}
	}
}
