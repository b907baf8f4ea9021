/*
 * Chooses how an IceImage becomes an IceKeeping. PalletRun.Run sends data that is not an IceBank,
 * or a bank with neither pallet nor add code, to a plain full composite. Otherwise an add code
 * goes to FilterRun, and a pallet goes to the old or new core depending on the pattern. FilterRun
 * builds sets of packed 0xRRGGBB colors for the filter codes and passes them to BankComposit,
 * while Run_Data supplies the color lists and the dictionaries that map colors to line indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ColorPick;
using ColorPick.PalletDatas;
using ImageConvert.Compositer;
using IceDatas;
using GeneralO;

namespace ImageConvert.PalletRuns {
	public static class PalletRun {
		public static IceKeeping Run(IceImage data, PalletInfo info, PalletPrime pallet) {
			string addCode = info.AddCode;
			string pattern = info.FinalPattern(pallet);


			IceBank bank = data as IceBank;
			// && binds tighter than ||, so the fallback runs when there is no bank, or when pallet
			// and addCode are both null.
			if (bank == null || pallet == null && addCode == null) {
				return Run_TrueComposit(data);
			}

			TimeCheck.Start();
			IceKeeping result = Assign(bank, addCode, pattern, pallet);
			return result;
		}

		private static IceKeeping Assign(IceBank bank, string addCode, string pattern, PalletPrime pd) {
			// Run calls this only with a bank and at least one of addCode or pd set, and an add
			// code takes priority over the pallet.
			if (addCode != null) {
				return FilterRun.Throw(bank, addCode);
			}

			if (bank != null && pd != null) {
				return Run_Normal(pd, bank, pattern);
			}

			throw new Exception();
		}

		private static IceKeeping Run_Normal(PalletPrime pd, IceBank bank, string pattern) {
			IceKeeping result;
			// An "o" anywhere in the pattern selects the old core, because FlagCheck is a
			// substring test; a null pattern selects the new core.
			bool oldflag = FlagCheck(pattern, "o");
			if (oldflag) {
				result = Run_Core_Old.GetChange(pd, bank, pattern);
			}
			else {
				result = Run_Core_New.GetChange(pd, bank, pattern);
			}
			return result;
		}

		internal static IceKeeping Run_TrueComposit(IceImage data) {
			// The composite flag is set before ToKeep converts the data.
			data.SetComposit(true);
			var result = data.ToKeep();
			return result;
		}

		internal static bool FlagCheck(string st, string flag) {
			if (st == null) { return false; }
			return st.Contains(flag) ? true : false;
		}
	}

	internal static class FilterRun {

		internal static IceKeeping Throw(IceBank bank, string code) {
			// A code that is in neither group falls back to a full composite.
			if (ModernGroup.Contains(code)) {
				return Run_Filter(bank, code);
			}
			else if (NextGroup.Contains(code)) {
				return NextFilter(bank);
			}
			return PalletRun.Run_TrueComposit(bank);
		}

		internal static IceKeeping Run_Filter(IceBank bank, string code) {
			List<int> createList = new List<int>();

			// Only the two Not codes clear isAlpha. Black and the two border lists share no entry,
			// so the five codes yield sets of 1, 5, 4, 11 and 10 colors in order.
			bool isAlpha = true;
			if (code == PalletFilterCode.BlackOnly) {
				createList.Add(ColorBit.ToColorInt(0, 0, 0));
			}
			else if (code == PalletFilterCode.BlackAndBorders) {
				createList.Add(ColorBit.ToColorInt(0, 0, 0));
				createList.AddRange(Run_Data.Border_Base());
			}
			else if (code == PalletFilterCode.NotBorders) {
				isAlpha = false;
				createList.AddRange(Run_Data.Border_Base());
			}
			else if (code == PalletFilterCode.BlackAndBordersPlus) {
				createList.Add(ColorBit.ToColorInt(0, 0, 0));
				createList.AddRange(Run_Data.Border_Base());
				createList.AddRange(Run_Data.Border_Plus());
			}
			else if (code == PalletFilterCode.NotBordersPlus) {
				isAlpha = false;
				createList.AddRange(Run_Data.Border_Base());
				createList.AddRange(Run_Data.Border_Plus());
			}
			else {
				// Throw passes only ModernGroup codes, and all of them are handled above, so only
				// a direct call with another code reaches this line.
				throw new Exception();
			}

			var intFilter = new HashSet<int>(createList);

			var result = BankComposit.FilterComposit2(intFilter, bank, isAlpha);
			return result;
		}


		static HashSet<string> ModernGroup {
			// A new set is built on each access, so the only way to change membership is to edit
			// this list.
			get {
				var hs = new HashSet<string>() {
				PalletFilterCode.BlackOnly,
				PalletFilterCode.BlackAndBorders,
				PalletFilterCode.NotBorders,
				PalletFilterCode.BlackAndBordersPlus,
				PalletFilterCode.NotBordersPlus,
			};
				return hs;
			}
		}

		static HashSet<string> NextGroup {
			get {
				var hs = new HashSet<string>() {
				PalletFilterCode.HairTest,
			};
				return hs;
			}
		}
		internal static IceKeeping NextFilter(IceBank bank) {

			#region 仮コードディクショナリ
			var tempCodeDic = new Dictionary<int, byte[]>();
			tempCodeDic[ColorBit.ToColorInt(0, 0, 0)] = new byte[0];
			tempCodeDic[ColorBit.ToColorInt(0, 255, 255)] = new byte[] { 255, 255, 255 };

			#endregion


			// The result comes from a CutmComper created over the bank.
			var comper = new CutmComper(bank);

			foreach (var bit in bank.InObjects()) {
			}

			IceKeeping result = comper.ResultKeeping();
			return result;
		}

		/// <summary>
		/// Color-list counterpart of Run_Filter that uses Old_Data and BankComposit.FilterComposit;
		/// an unknown code falls back to a full composite instead of throwing.
		/// </summary>
		internal static IceKeeping Run_Filter_Assign_Old(IceBank bank, string code) {
			List<Color> createList = new List<Color>();

			bool isAlpha = true;
			if (code == PalletFilterCode.BlackOnly) {
				createList.Add(Color.FromArgb(0, 0, 0));
			}
			else if (code == PalletFilterCode.BlackAndBorders) {
				createList.Add(Color.FromArgb(0, 0, 0));
				createList.AddRange(Old_Data.BorderCheckList());
			}
			else if (code == PalletFilterCode.NotBorders) {
				isAlpha = false;
				createList.AddRange(Old_Data.BorderCheckList());
			}
			else if (code == PalletFilterCode.BlackAndBordersPlus) {
				createList.Add(Color.FromArgb(0, 0, 0));
				createList.AddRange(Old_Data.BorderCheckList());
				createList.AddRange(Old_Data.BorderCheckList_Plus());
			}
			else if (code == PalletFilterCode.NotBordersPlus) {
				isAlpha = false;
				createList.AddRange(Old_Data.BorderCheckList());
				createList.AddRange(Old_Data.BorderCheckList_Plus());
			}
			else {
				return PalletRun.Run_TrueComposit(bank);
			}

			var result = BankComposit.FilterComposit(createList, bank, isAlpha);
			return result;
		}

	}

	/// <summary>一時利用データが入る</summary>
	internal static class Run_Data {
		/// <summary>
		/// Colors are packed with ToColorInt, so (0, 255, 255) becomes 0x00FFFF, which is 65535.
		/// </summary>
		internal static List<int> Border_Base() {

			var result = new List<int>() {
				ColorBit.ToColorInt(0,255,255),
				ColorBit.ToColorInt(0,0,255),
				ColorBit.ToColorInt(255,0,0),
				ColorBit.ToColorInt(255,0,255),
			};
			return result;
		}
		internal static List<int> Border_Plus() {
			var result = new List<int>() {
				ColorBit.ToColorInt(0,255,0),
				ColorBit.ToColorInt(0,200,0),
				ColorBit.ToColorInt(200,0,0),
				ColorBit.ToColorInt(80,255,150),
				ColorBit.ToColorInt(255,150,80),
				ColorBit.ToColorInt(255,255,255),
		    };
			return result;
		}

		internal static Dictionary<int, int> GetDic_Border() {
			var result = new Dictionary<int, int>() {
				{ColorBit.ToColorInt(0,255,255),1},
				{ColorBit.ToColorInt(0,0,255),2},
				{ColorBit.ToColorInt(255,0,0),3},
				{ColorBit.ToColorInt(255,0,255),4},
				{ColorBit.ToColorInt(255,255,0),5},
			};
			return result;
		}

		internal static Dictionary<int, int> GetDic_Chng() {
			var result = new Dictionary<int, int>() {
				{ColorBit.ToColorInt(255,0,0),-2},
				{ColorBit.ToColorInt(0,255,0),-1},
			};
			return result;
		}
		internal static Dictionary<int, int> GetDic_Chng_Abs() {
			var result = new Dictionary<int, int>() {
				{ColorBit.ToColorInt(0,255,0),1},
				{ColorBit.ToColorInt(255,0,0),2},
			};
			return result;
		}

		internal static Dictionary<int, int> CreateDic_ColorInt_Index(ColorRowLine[] lines) {
			var result = new Dictionary<int, int>();
			for (int i = 0; i < lines.Length; i++) {
				var c = lines[i].GetColor(0);
				if (c.A == 0) { continue; }
				int y = ColorBit.ToColorInt(c);
				result[y] = i;
			}
			return result;
		}

		/// <summary>
		/// Turns colors into line indexes through reacts, dropping colors that have no line and
		/// merging colors that share one.
		/// </summary>
		internal static HashSet<int> CreateList_Index(HashSet<int> list, Dictionary<int, int> reacts) {
			var result = new HashSet<int>();
			foreach (var y in list) {
				if (reacts.TryGetValue(y, out int i)) {
					if (!result.Contains(i)) {
						result.Add(i);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// For each pair in cDic, both the key and the value are looked up in reacts, and the key's
		/// index maps to the value's index; a pair with either side missing is dropped.
		/// </summary>
		internal static Dictionary<int, int> CreateDic_IndexChanger(Dictionary<int, int> cDic, Dictionary<int, int> reacts) {
			var result = new Dictionary<int, int>();
			foreach (var abs in cDic.Keys) {
				int o = cDic[abs];
				if (reacts.TryGetValue(abs, out int a) && reacts.TryGetValue(o, out int b)) {
					result[a] = b;
				}
			}
			return result;
		}
	}

}
