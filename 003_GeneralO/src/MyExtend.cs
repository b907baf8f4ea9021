/*
 * Gathers static helpers: paths under the executable's folder, a shared status label and palette
 * root, value clamping, and string splitting and number formatting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace GeneralO {
	/// <summary>
	/// Maniraの設定パスです。
	/// 場所を探索しないで確定させてます。
	/// →なので、移動する場合はここを変更してください
	/// </summary>
	public static class SysPath{
		public static string SettingPath{
			get{
				var m = AppliFolder;
				return Path.Combine(m,"setting.conf");
			}
		}
		/// <summary>
		/// This is the folder containing the running executable, and the other SysPath paths are
		/// combined under it on each read.
		/// </summary>
		public static string AppliFolder{
			get{
				var m = Application.ExecutablePath;
				return Path.GetDirectoryName(m);
			}
		}
		public static string PalletFolder{
			get{
				var m = AppliFolder;
				return Path.Combine(m,"palette");
			}
		}
		public static string IceTempFolder{
			get{
				var m = AppliFolder;
				return Path.Combine(m,"_temp");
			}
		}
	}
	public static class IceConnect{
		static string ptDir;
		static Label iceState;
		public static string PalletTop{
			get{return ptDir;}
			set{ptDir = value;}
		}
		/// <summary>
		/// Setされていればそれを使う。されてなけりゃ推測する
		/// </summary>
		public static string TryGetPalletTop(string secondPrime){
			// A root set through PalletTop takes precedence; otherwise the folder part of the
			// given path is used, so a\b\c.txt gives a\b.
			if(PalletTop != null){
				return PalletTop;
			}
			return Path.GetDirectoryName(secondPrime);
		}
		
		/// <summary>
		/// こいつになんか表示される
		/// </summary>
		public static Label IceState{set{iceState = value;}}
		
		/// <summary>
		/// Does nothing while no label is assigned or when st is null. With isPlus the text is
		/// appended, and Refresh repaints the label at once instead of waiting for the message
		/// loop.
		/// </summary>
		public static void State(string st,bool isPlus = false){
			if(st == null)return;
			if(iceState == null)return;
			if(isPlus){
				st = iceState.Text + st;
			}
			iceState.Text = st;
			iceState.Refresh();
		}
	} 
	public static class MyMath{
		/// <summary>
		/// From Ice.cs
		/// </summary>
		public static int MinMax(int num,int min,int max){
			// min is applied first, so if min exceeds max the result is max: MinMax(5,10,3) gives
			// 3.
			if(num < min)num = min;
			if(max < num)num = max;
			return num;
		}
		public static float MinMax(float num,float min,float max){
			if(num < min)num = min;
			if(max < num)num = max;
			return num;
		}
	}

	/// <summary>
	/// MyMath用テキスト
	/// </summary>
	public static class MyText{
		public static string[] SplitJoin(string st){
			return SplitJoin(st,',');
		}
		public static string[] SplitJoin(string st,char c){
			// A null string is split as empty, yielding one empty element rather than null.
			if(st == null){st="";}
			string[] sp = st.Split(c);
			return sp;
		}
		
		/// <summary>
		/// それ専用のフラグを探り当てる
		/// </summary>
		public static bool FlagCheck(string st,char flag){
			if(st == null)return false;
			if(st.Contains(flag))return true;
			return false;
		}
		public static bool CodeCheck(string st,string flag){
			if(st == null)return false;
			if(st.Contains(flag))return true;
			return false;
		}
	}
	/// <summary>
	/// MyText用数列
	/// </summary>
	public static class MyNumText{
		public static string StringNumOnly(string st){
			var result = System.Text.RegularExpressions.Regex.Replace(st,"[^0-9]","");
			return result;
		}
		
		public static string ZeroNum(int num){
			// Pads to at least two digits: 5 gives 05, and 123 stays 123.
			string st = string.Format("{0:D2}",num);
			return st;
		}
		
		public static string NumberJoin(List<int> ints){
			return NumberJoin(ints,",");
		}
		public static string NumberJoin(List<int> ints,string c){
			var sts = ints.Select(i => i.ToString());
			return string.Join(c,sts);
		}
		
		public static List<int> SplitNumeric(string st){
			var ds = MyText.SplitJoin(st);
			// Entries that fail to parse become 0, so 3,x,5 yields 3, 0, 5.
			Func<string,int> am = s =>{int i;int.TryParse(s,out i);return i;};
			var nums = ds.Select(am).ToList();
			return nums;
		}
	}
}
