/*
 * Builds PalletMap objects from the scanned layer lists: bases from slot 0 and borders from slot
 * 2. BaseMapsCreate also stores the color lookup and table it builds into the NameMemory.
 * BorderMapsCreate applies change layers directly to the base maps, so it must run after the bases
 * exist.
 */
using System.Collections.Generic;
using ColorPick.PalletDatas;
using ImageConvert.ByteImages;
using IceDatas;

namespace ImageConvert.PalletRuns
{
	static class MapsCreate
	{
		internal static List<PalletMap> BaseMapsCreate(List<IceImage>[] Layers, NameMemory nm)
		{
			List<PalletMap> ret = new List<PalletMap>();
			List<IceImage> Datas = Layers[0];
			// When slot 0 is empty, this returns an empty list and leaves Reacter and MyTable on
			// nm unset.
			if (Datas == null) { return ret; }


			ColorRowLine[] crls = nm.Name.Get_UsingLineArray();
			Dictionary<int, int> reacter = Run_Data.CreateDic_ColorInt_Index(crls);
			ColorTable table = new ColorTable(crls);
			nm.Reacter = reacter;
			nm.MyTable = table;

			// ccol is passed by ref and reused; it is handed on only when TryGetOneColor returns
			// true.
			int ccol = 0;
			foreach (IceImage item in Datas)
			{
				if (PalletName.NameCheck.TryGetOneColor(nm.Name, item, ref ccol))
				{
					BaseOneColorAdd(item, reacter, ret, ccol);
				}
				else
				{
					PalletMap pMap = new PalletMap(item, reacter);
					ret.Add(pMap);
				}
			}
			foreach (PalletMap item in ret)
			{
				item.MyTable = table;
			}
			return ret;
		}

		internal static List<PalletMap> BorderMapsCreate(List<IceImage>[] Layers, List<PalletMap> Bases, PalletName pn)
		{
			List<PalletMap> ret = new List<PalletMap>();
			List<IceImage> Borders = Layers[2];
			if (Borders == null) { return ret; }
			Dictionary<int, int> brd = Run_Data.GetDic_Border();
			foreach (IceImage item in Borders)
			{
				// The checks run in order: a change item is applied to the bases, a cloud-change
				// item goes to slot 7 through CloudSystem, and only the remaining items produce
				// border maps.
				if(PalletName.NameCheck.Chang(pn,item))
				{
					ChangeOperate(item, Bases);
				}
				else if (PalletName.NameCheck.IsChangeClouder(pn, item))
				{
					CloudSystem.LayerAdd(Layers, item, 7);
				}
				else
				{
					PalletMap pMap = new PalletMap(item, brd);
					ret.Add(pMap);
				}
			}
			return ret;
		}

		static void BaseOneColorAdd(IceImage data, Dictionary<int, int> reacts, List<PalletMap> res, int cint)
		{
			PMap_OneReact san = new PMap_OneReact(data, reacts);
			san.OneColorScan(cint);
			res.Add(san);
		}

		static void ChangeOperate(IceImage chng, List<PalletMap> Bases)
		{
			// Each change item gets its own map built from the absolute change dictionary, and
			// every base map receives it.
			Dictionary<int, int> abschg = Run_Data.GetDic_Chng_Abs();
			PalletMap cmm = new PalletMap(chng, abschg);
			foreach (PalletMap item in Bases)
			{
				item.ChangeLayerAttack(cmm);
			}
		}
	}
}
