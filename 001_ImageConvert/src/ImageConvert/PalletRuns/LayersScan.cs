/*
 * Picks up to four images from a bank into slots 0 to 3 of an eight-slot array, then turns each
 * picked image into a list of its objects; later passes read the returned array by slot index.
 * Flag "e" in the pattern switches to the nested lookup and strips border objects out of slot 3.
 * Flag "a" then folds every leftover bank object into slot 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IceDatas;

namespace ImageConvert.PalletRuns
{
	static class LayersScan
	{
		internal static List<IceImage>[] Scan(IceBank bank, string pattern)
		{
			IceImage[] Layers = new IceImage[8];
			List<IceImage>[] vLayers = new List<IceImage>[8];

			bool withe = PalletRun.FlagCheck(pattern, "e");
			bool othr = PalletRun.FlagCheck(pattern, "a");

			if (withe) { Scan_OldVer(bank, Layers); }
			else
			{
				Scan_Direct(bank, Layers);
			}

			SetLayers(bank, Layers, vLayers, withe);

			if (othr) { OthersSet(bank, vLayers); }

			return vLayers;
		}

		static void Scan_Direct(IceBank bank, IceImage[] targets)
		{
			List<IceImage> lst = bank.InDataList(false);
			int cnt = lst.Count;
			if (cnt < 1) { return; }
			// With one entry, it goes to slot 3; a second entry adds slot 0 from the first; slot 2
			// needs at least three entries and takes the second.
			targets[3] = lst[cnt - 1];

			if (cnt < 2) { return; }
			targets[0] = lst[0];
			if (cnt < 3) { return; }
			targets[2] = lst[1];
		}

		#region OldVer

		static void Scan_OldVer(IceBank bank, IceImage[] targets)
		{
			List<IceImage> lst = bank.InDataList(false);
			int cnt = lst.Count;
			if (cnt < 1) { return; }
			_LineBorder(targets, lst[cnt - 1]);
			if (cnt < 2) { return; }
			_MaskBase(targets, lst[0]);
		}

		/// <summary>
		/// dog fills slot 3 only if it has at least one child, and its first child fills slot 2
		/// only when it has two or more.
		/// </summary>
		static void _LineBorder(IceImage[] targets, IceImage dog)
		{
			List<IceImage> lst = dog.InDataList(false);
			int cnt = lst.Count;
			if (cnt < 1) { return; }
			targets[3] = dog;
			if (cnt < 2) { return; }
			targets[2] = lst[0];
		}

		/// <summary>
		/// The first child fills slot 0; with two or more children, the last one also fills slot 1.
		/// </summary>
		static void _MaskBase(IceImage[] targets, IceImage dog)
		{
			List<IceImage> lst = dog.InDataList(false);
			int cnt = lst.Count;
			if (cnt < 1) { return; }
			targets[0] = lst[0];
			if (cnt < 2) { return; }
			targets[1] = lst[cnt - 1];
		}
		#endregion

		static void SetLayers(IceBank bank, IceImage[] targets, List<IceImage>[] Layers, bool e)
		{
			Action<int> tr = (i) => { if (targets[i] != null) { Layers[i] = new List<IceImage>(targets[i].InObjects()); } };
			tr(0);
			tr(1);
			tr(2);
			tr(3);
			// Runs only after all four lists exist, so that slot 3 can be filtered against slot 2.
			if (e) { BordersRemove(Layers); }
		}

		static void BordersRemove(List<IceImage>[] Layers)
		{
			List<IceImage> ols = Layers[3];
			List<IceImage> brds = Layers[2];
			if (ols != null && brds != null)
			{
				HashSet<IceImage> brhs = new HashSet<IceImage>(brds);
				ols.RemoveAll(brhs.Contains);
			}
		}

		static void OthersSet(IceBank bank, List<IceImage>[] Layers)
		{
			List<IceImage> ots = Layers[3];
			if (ots == null) { return; }
			HashSet<IceImage> memo = new HashSet<IceImage>();
			Action<int> tr = (i) => { if (Layers[i] != null) { foreach (IceImage item in Layers[i]) { memo.Add(item); } } };
			tr(0);
			tr(1);
			tr(2);
			tr(3);
			// The result is every bank object not already in slots 0 to 3, followed by the old
			// slot 3 list, so those items end up last.
			List<IceImage> all = new List<IceImage>(bank.InObjects());
			all.RemoveAll(memo.Contains);
			all.AddRange(ots);
			Layers[3] = all;
		}
	}



}
