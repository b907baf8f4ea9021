/*
 * Parses three kinds of colour-rule sections from a line-based text stream. Each DataRead consumes
 * lines until its closing marker or the end of the stream and skips blank lines. Keyword lines act
 * as headers for the one or two value lines after them, and the method returns the value that
 * followed the last Name header. Colours are parsed by ColorBit.StringToColor and stored as
 * integers. ChangeCloudData and LineChangeData each fill one dictionary, while HybridCloudData
 * fills up to three collections that stay null until a matching entry is read.
 */
using System.Collections.Generic;
using System.IO;

namespace ImageConvert.PalletRuns.PData
{
	class ChangeCloudData
	{
		internal static readonly string StartWord = "<ChangeCloud>";
		internal static readonly string LastWord = "</ChangeCloud>";

		/// <summary>
		/// Maps a source colour integer to its replacement; a later Set for the same source
		/// overwrites the earlier one.
		/// </summary>
		Dictionary<int , int> myDic = new Dictionary<int , int>();

		/// <summary>
		/// 終わりにReadLine必要
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		public string DataRead( StreamReader sr )
		{
			string rName = null;

			string l;
			// Lines other than the keywords and the marker are ignored. Value lines are consumed
			// in the same pass as their keyword, so a value that spells a keyword is never read as
			// one.
			while( ( l = sr.ReadLine() ) != null )
			{
				if( l.Length == 0 ) continue;

				if( l == LastWord )
				{
					return rName;
				}

				// If the stream ends right after Name, ReadLine gives null and rName becomes null.
				if( l == "Name" ) rName = sr.ReadLine();
				if( l == "Set" )
				{
					string c1 = sr.ReadLine();
					string c2 = sr.ReadLine();
					SetColor( c1 , c2 );
				}
			}

			return rName;
		}

		private void SetColor( string c1 , string c2 )
		{
			// A Set header at the end of the stream leaves null values, which are dropped here.
			if( c1 == null || c2 == null ) return;
			var col1 = ColorPick.ColorBit.StringToColor( c1 );
			var col2 = ColorPick.ColorBit.StringToColor( c2 );
			// An entry is dropped if either colour is fully transparent, so neither side of a
			// stored mapping has alpha 0.
			if( col1.A == 0 || col2.A == 0 ) return;
			int int1 = ColorPick.ColorBit.ToColorInt( col1 );
			int int2 = ColorPick.ColorBit.ToColorInt( col2 );
			myDic[int1] = int2;
		}

		public Dictionary<int , int> GetDic()
		{
			return myDic;
		}
	}

	class ReIndexer : Dictionary<int , int>
	{

	}

	class LineChangeData
	{
		internal static readonly string StartWord = "<LineChange>";
		internal static readonly string LastWord = "</LineChange>";

		public bool DefaultBlock { get; private set; }

		Dictionary<int , byte[]> myDic = new Dictionary<int , byte[]>();

		/// <summary>
		/// 終わりにReadLine必要
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		public string DataRead( StreamReader sr )
		{
			string rName = null;

			string l;
			while( ( l = sr.ReadLine() ) != null )
			{
				if( l.Length == 0 ) continue;

				if( l == LastWord )
				{
					return rName;
				}

				if( l == "Name" ) rName = sr.ReadLine();
				if( l == "Set" )
				{
					string c1 = sr.ReadLine();
					string c2 = sr.ReadLine();
					SetColor( c1 , c2 );
				}
			}

			return rName;
		}

		private void SetColor( string c1 , string c2 )
		{
			if( c1 == null || c2 == null ) return;
			var col1 = ColorPick.ColorBit.StringToColor( c1 );
			var col2 = ColorPick.ColorBit.StringToColor( c2 );
			// Unlike ChangeCloudData, a transparent target is kept and stored as an empty byte
			// array; a transparent source is still dropped.
			if( col1.A == 0 ) return;

			int int1 = ColorPick.ColorBit.ToColorInt( col1 );
			byte[] bt = col2.A == 0 ? new byte[0] : ColorPick.ColorBit.ColorToByte( col2 );

			//ここからExecByteに変わる
			myDic[int1] = bt;
		}

		public Dictionary<int , byte[]> GetDic()
		{
			return myDic;
		}
	}

	class HybridCloudData
	{
		internal static readonly string StartWord = "<HybridCloud>";
		internal static readonly string LastWord = "</HybridCloud>";

		/// <summary>
		/// 削除する色
		/// </summary>
		HashSet<int> ersRactList;
		/// <summary>
		/// 置換える色
		/// </summary>
		Dictionary<int , int> chnRactDic;
		/// <summary>
		/// 各Lineに適用する色
		/// </summary>
		Dictionary<string , byte[]> lnColorDic;

		/// <summary>
		/// 終わりにReadLine必要
		/// </summary>
		/// <param name="sr"></param>
		/// <returns></returns>
		public string DataRead( StreamReader sr )
		{
			string rName = null;

			string l;
			while( ( l = sr.ReadLine() ) != null )
			{
				if( l.Length == 0 ) continue;

				if( l == LastWord )
				{
					return rName;
				}

				if( l == "Name" ) rName = sr.ReadLine();
				// EraseReact is followed by one value line, while ChangeReact and LineChange are
				// each followed by two.
				if( l == "EraseReact" )
				{
					string c1 = sr.ReadLine();
					EraseAdd( c1 );
				}
				if( l == "ChangeReact" )
				{
					string c1 = sr.ReadLine();
					string c2 = sr.ReadLine();
					ChangeAdd( c1 , c2 );
				}
				if( l == "LineChange" )
				{
					string c1 = sr.ReadLine();
					string c2 = sr.ReadLine();
					LineMaskAdd( c1 , c2 );
				}
			}

			return rName;
		}

		private void EraseAdd( string st )
		{
			if( st == null ) return;

			var col1 = ColorPick.ColorBit.StringToColor( st );
			if( col1.A == 0 ) return;

			int int1 = ColorPick.ColorBit.ToColorInt( col1 );

			// The set is created on the first valid entry, so GetErase returns null when the
			// section had none; GetChange and GetLineMask behave the same way.
			if( ersRactList == null ) ersRactList = new HashSet<int>();
			ersRactList.Add( int1 );
		}

		private void ChangeAdd( string st , string change )
		{
			if( st == null || change == null ) return;

			var col1 = ColorPick.ColorBit.StringToColor( st );
			var col2 = ColorPick.ColorBit.StringToColor( change );
			if( col1.A == 0 || col2.A == 0 ) return;

			int int1 = ColorPick.ColorBit.ToColorInt( col1 );
			int int2 = ColorPick.ColorBit.ToColorInt( col2 );

			if( chnRactDic == null ) chnRactDic = new Dictionary<int , int>();
			chnRactDic[int1] = int2;
		}

		private void LineMaskAdd( string st , string change )
		{
			// The first value is not parsed and serves as the dictionary key as exact text; only
			// the second is parsed as a colour.
			if( st == null || change == null ) return;

			var col2 = ColorPick.ColorBit.StringToColor( change );
			if( col2.A == 0 ) return;

			byte[] bt = ColorPick.ColorBit.ColorToByte( col2 );
			//色の変更指定をRowに対して対応させたかった。

			if( lnColorDic == null ) lnColorDic = new Dictionary<string , byte[]>();
			lnColorDic[st] = bt;
		}

		public HashSet<int> GetErase()
		{
			return ersRactList;
		}

		public Dictionary<int , int> GetChange()
		{
			return chnRactDic;
		}

		public Dictionary<string , byte[]> GetLineMask()
		{
			return lnColorDic;
		}
	}
}
