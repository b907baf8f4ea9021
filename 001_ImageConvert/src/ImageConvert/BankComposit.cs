/*
 * Flattens the images of an IceBank onto one RGBA byte canvas, copying only the pixels a color
 * filter selects. The public methods size the canvas from the bank and build the filter, then run
 * a per-layer loop. The internal loops share one placement rule: each layer is centred on the
 * canvas and shifted by its offset from the bank position. They differ only in what they write for
 * each visible pixel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ImageConvert
{
	static class BankComposit
	{
		/// <summary>
		/// キーリストだけを対象に合成します。
		/// </summary>
		public static IceDatas.IceKeeping FilterComposit(List<Color> dic, IceDatas.IceBank bank, bool notReverse)
		{

			List<IceDatas.IceImage> images = bank.InObjects();
			// This must run before bank.Size and bank.Point are read, since the canvas and the
			// layer offsets depend on them.
			IceDatas.BankSub.Composit_CanvasSize(images, bank);
			if (IceDatas.ExPand2.IsUnUse(bank.Size))
			{
				return new IceDatas.ZeroSizeData().ToKeep();
			}
			//キャンパスを作る
			Size canvasSize = bank.Size;
			Point calPos = bank.Point;
			// The canvas uses four zeroed bytes per pixel, so any pixel no layer writes stays
			// fully transparent.
			byte[] can = new byte[canvasSize.Width * canvasSize.Height * 4];
			var hash = new HashSet<Color>(dic);
			Func<Color, bool> isCopy = null;
			// When notReverse is true, only listed colors are copied; when it is false, every
			// color except the listed ones is copied.
			if (notReverse)
			{
				isCopy = c => hash.Contains(c);
			}
			else
			{
				isCopy = c => !hash.Contains(c);
			}
			//あとはそこに書き込むだけだ
			foreach (IceDatas.IceImage item in images)
			{
				int piv = item.Size.Width * item.Size.Height;
				// Zero-area layers are skipped before placement, so they never reach the
				// negative-offset exception.
				if (piv == 0) { continue; }
				FilterComposit_OneLayerDraw(
					can, canvasSize,
					new Point(item.Point.X - calPos.X, item.Point.Y - calPos.Y),
					item.FullData, item.Size, isCopy);
			}
			return new IceDatas.IceKeeping(can, canvasSize, calPos);
		}

		static void FilterComposit_OneLayerDraw(byte[] can, Size canS, Point dif, byte[] dog, Size dogS, Func<Color, bool> isCopy)
		{
			// Centres the layer and adds its offset: canvas width 100, layer width 40 and dif.X 5
			// give a start column of 50 - 20 + 5 = 35.
			int difX = (canS.Width / 2) - (dogS.Width / 2) + dif.X;
			int difY = (canS.Height / 2) - (dogS.Height / 2) + dif.Y;
			if (difX < 0 || difY < 0)
			{
				throw new Exception();
			}
			int canP = (difY * canS.Width) + difX;
			int dogP = 0;
			// These are the canvas pixels to jump at each row end to reach the start column on the
			// next row; 100 - 40 gives 60. The outer loop walks layer rows and the inner loop
			// walks columns.
			int dogE = canS.Width - dogS.Width;
			for (int with = 0; with < dogS.Height; with++)
			{
				for (int height = 0; height < dogS.Width; height++)
				{
					// Byte 3 of each pixel is treated as alpha, and zero-alpha pixels never reach
					// the filter.
					if (dog[(dogP * 4) + 3] != 0)
					{
						Color col = ColorPick.ColorBit.GetColor(dog, dogP);
						if (isCopy(col))
						{
							ByteComposit.PixelComposit(can, canP * 4, dog, dogP * 4);
						}
					}
					canP++;
					dogP++;
				}
				canP += dogE;
			}
		}



		//-----------

		public static IceDatas.IceKeeping FilterComposit2(HashSet<int> hash, IceDatas.IceBank bank, bool notReverse)
		{

			List<IceDatas.IceImage> images = bank.InObjects();
			IceDatas.BankSub.Composit_CanvasSize(images, bank);
			if (IceDatas.ExPand2.IsUnUse(bank.Size))
			{
				return new IceDatas.ZeroSizeData().ToKeep();
			}
			//キャンパスを作る
			Size canvasSize = bank.Size;
			Point calPos = bank.Point;
			byte[] can = new byte[canvasSize.Width * canvasSize.Height * 4];
			Func<int, bool> isCopy = null;
			if (notReverse)
			{
				// The caller's set is captured as given and looked up at every pixel.
				isCopy = c => hash.Contains(c);
			}
			else
			{
				isCopy = c => !hash.Contains(c);
			}
			//あとはそこに書き込むだけだ
			foreach (IceDatas.IceImage item in images)
			{
				int piv = item.Size.Width * item.Size.Height;
				if (piv == 0) { continue; }
				OneLayerFlt_IsCopy(
					can, canvasSize,
					new Point(item.Point.X - calPos.X, item.Point.Y - calPos.Y),
					item.FullData, item.Size, isCopy);
			}
			return new IceDatas.IceKeeping(can, canvasSize, calPos);
		}

		internal static void OneLayerFlt_IsCopy(byte[] can, Size canS, Point dif, byte[] dog, Size dogS, Func<int, bool> isCopy)
		{
			int difX = (canS.Width / 2) - (dogS.Width / 2) + dif.X;
			int difY = (canS.Height / 2) - (dogS.Height / 2) + dif.Y;
			if (difX < 0 || difY < 0)
			{
				throw new Exception();
			}
			int canP = (difY * canS.Width) + difX;
			int dogP = 0;
			int dogE = canS.Width - dogS.Width;
			for (int with = 0; with < dogS.Height; with++)
			{
				for (int height = 0; height < dogS.Width; height++)
				{
					if (dog[(dogP * 4) + 3] != 0)
					{
						int col = ColorPick.ColorBit.GetColorInt(dog, dogP);
						if (isCopy(col))
						{
							ByteComposit.PixelComposit(can, canP * 4, dog, dogP * 4);
						}
					}
					canP++;
					dogP++;
				}
				canP += dogE;
			}
		}

		//-----------

		internal static void OneLayerFlt_OneColor(byte[] can, Size canS, Point dif,
		  byte[] dog, Size dogS, byte[] three)
		{
			int difX = (canS.Width / 2) - (dogS.Width / 2) + dif.X;
			int difY = (canS.Height / 2) - (dogS.Height / 2) + dif.Y;
			if (difX < 0 || difY < 0)
			{
				throw new Exception();
			}
			int canP = (difY * canS.Width) + difX;
			int canE = canS.Width - dogS.Width;
			int dogP = 0;
			for (int with = 0; with < dogS.Height; with++)
			{
				for (int height = 0; height < dogS.Width; height++)
				{
					if (dog[dogP * 4 + 3] != 0)
					{
						// Each visible layer pixel is painted with the single color in three,
						// passing the layer pixel's alpha along with it.
						ByteComposit.PixelComposit(can, canP * 4, three, 0, dog[dogP * 4 + 3]);
					}
					canP++;
					dogP++;
				}
				canP += canE;
			}
		}

		internal static void OneLayerFlt_Change(byte[] can, Size canS, Point dif, byte[] dog, Size dogS,
		  Dictionary<int, byte[]> dic, bool dfoStay)
		{
			int difX = (canS.Width / 2) - (dogS.Width / 2) + dif.X;
			int difY = (canS.Height / 2) - (dogS.Height / 2) + dif.Y;
			if (difX < 0 || difY < 0)
			{
				throw new Exception();
			}
			int canP = (difY * canS.Width) + difX;
			int dogE = canS.Width - dogS.Width;
			int dogP = 0;
			for (int with = 0; with < dogS.Height; with++)
			{
				for (int height = 0; height < dogS.Width; height++)
				{
					if (dog[(dogP * 4) + 3] != 0)//ドット有り?)
					{
						int col = ColorPick.ColorBit.GetColorInt(dog, dogP);
						byte[] bs;
						// With dfoStay true, unlisted colors keep their pixel and entries shorter
						// than 3 bytes drop it; with dfoStay false it is the other way round.
						// Entries of 3 or more bytes paint the replacement color with the layer
						// pixel's alpha.
						if (dic.TryGetValue(col, out bs))
						{
							if (bs.Length < 3)
							{
								if (!dfoStay)
								{
									ByteComposit.PixelComposit(can, canP * 4, dog, dogP * 4);
								}
							}
							else
							{
								ByteComposit.PixelComposit(can, canP * 4, bs, 0, dog[(dogP * 4) + 3]);
							}
						}
						else if (dfoStay)
						{
							ByteComposit.PixelComposit(can, canP * 4, dog, dogP * 4);
						}
					}
					canP++;
					dogP++;
				}
				canP += dogE;
			}
		}

	}
}
