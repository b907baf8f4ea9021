/*
 * Runs the full recolor pipeline for one bank. It scans the layers, builds base and border maps,
 * assigns line images, creates the base maps and covers them with cover images and border maps,
 * applies the cloud handling, and then composites each base layer and each line image into a
 * CutmComper, returning its result. NameMemory carries the lookup, the table and the masks between
 * stages, so the stage order in GetChange matters.
 */
using System.Collections.Generic;
using System.Drawing;
using ColorPick.PalletDatas;
using ImageConvert.ByteImages;
using ImageConvert.Compositer;
using IceDatas;

namespace ImageConvert.PalletRuns
{
	static class Run_Core_New
	{
		public static IceKeeping GetChange(PalletPrime pd, IceBank bank, string pattern)
		{
			List<IceImage>[] Layers = LayersScan.Scan(bank, pattern);

			// basic is 2 when a cover slot exists and 1 otherwise; it is passed to every base
			// map's BaseCreate.
			int basic = Layers[1] == null ? 1 : 2;

			PalletName pn = pd as PalletName;
			NameMemory nm = new NameMemory(pn);

			List<PalletMap> BaseMaps = MapsCreate.BaseMapsCreate(Layers, nm);
			List<PalletMap> BorderMaps = MapsCreate.BorderMapsCreate(Layers, BaseMaps, pn);

			List<IceImage> Lines = CloudSystem.LinesAssign(Layers, nm);

			List<IceImage> Covers = Layers[1];

			CloudSystem.ChangeCloudSet(Layers, BaseMaps, nm);

			// The bases are created first. Then every cover is masked onto every base at the
			// cover's left/top position, and then every border map is applied to every base.
			BaseCreate(BaseMaps, basic);
			if (Covers != null)
			{
				CoverCover(BaseMaps, Covers);
			}
			BorderCover(BaseMaps, BorderMaps);

			CloudSystem.CloudOperate(Layers, BaseMaps, Lines, nm);

			CutmComper cstm = new CutmComper(bank);
			List<IceImage> stack = new List<IceImage>();
			// Base layers are composited in BaseMaps order, and all of them before any line image.
			BaseCollect(stack, BaseMaps);
			BaseComposit(cstm, stack);

			LineComposit(cstm, Lines, nm);

			IceKeeping res = cstm.ResultKeeping();
			return res;
		}

		static void BaseCreate(List<PalletMap> Bases, int basic)
		{
			foreach (PalletMap item in Bases)
			{
				item.BaseCreate(basic);
			}
		}

		static void CoverCover(List<PalletMap> Bases, List<IceImage> Covers)
		{
			foreach (IceImage cv in Covers)
			{
				foreach (PalletMap item in Bases)
				{
					Point p = new Point(cv.L, cv.T);
					item.MaskCover(cv.FullData, cv.Size, p);
				}
			}
		}
		static void BorderCover(List<PalletMap> Bases, List<PalletMap> Borders)
		{
			foreach (PalletMap item in Borders)
			{
				foreach (PalletMap bs in Bases)
				{
					bs.BoderCover(item);
				}
			}
		}

		static void BaseCollect(List<IceImage> stack, List<PalletMap> Bases)
		{
			foreach (PalletMap item in Bases)
			{
				IceByte ret = item.GetLayer();
				stack.Add(ret);
			}
		}

		static void BaseComposit(CutmComper cstm, List<IceImage> stack)
		{
			foreach (IceImage item in stack)
			{
				cstm.OneCompoStart(item);
			}
		}


		static void LineComposit(CutmComper cstm, List<IceImage> stack, NameMemory nm)
		{
			// ocr, llc, msk and boxicnv are declared outside the loop and reused for every line
			// image; a mask is prepared only for items where TryMaskGet returns non-null.
			int ocr = 0;
			Dictionary<int, byte[]> llc = null;
			byte[] msk = null;
			IceConv boxicnv = null;
			foreach (IceImage item in stack)
			{
				// MaskPrepare
				IceImage msk1 = nm.TryMaskGet(item);
				if(msk1 != null)
				{
					nm.MaskPartsGet(msk1, out msk, out boxicnv);
					cstm.MaskPrepare(msk1, msk, boxicnv);
				}

				// One-color naming wins over a line changer; when neither matches, the item is
				// composited with no extra prepare call.
				if (PalletName.NameCheck.TryGetOneColor(nm.Name, item, ref ocr))
				{
					cstm.Prepare_OneColor(ocr);
				}
				else if (PalletName.NameCheck.TryGetLineChanger(nm.Name, item,ref llc)) 
				{
					cstm.Prepare_LineChange(llc);
				}
				cstm.OneCompoStart(item);
			}
		}
	}
}
