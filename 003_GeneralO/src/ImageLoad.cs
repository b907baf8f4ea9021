/*
 * Loads a Bitmap from a file path, optionally filtering by extension first. The overloads narrow
 * down to FromPath(string), which returns null for a missing file or for content that cannot be
 * decoded.
 */
using System;
using System.Linq;

using System.Drawing;
using System.IO;

namespace GeneralO
{
	public static class ImageLoad
	{
		#region Fileから生成
		public static string[] DefaultEX
		{
			get { return new string[] { ".png", ".bmp", ".jpg", ".jpeg" }; }
		}

		/// <summary>
		/// 渡せば既定のフィルタをかけて画像を取ってくる
		/// </summary>
		public static Bitmap FromPathDefault(string path)
		{
			return FromPath(path, DefaultEX);
		}


		/// <summary>
		/// 拡張子ひとつ,nullok
		/// </summary>
		public static Bitmap FromPath(string path, string exOne)
		{
			return FromPath(path, new string[] { exOne });
		}

		/// <summary>
		/// 拡張子リストでフィルタをかける,nullok
		/// </summary>
		public static Bitmap FromPath(string path, string[] exList)
		{
			if (path.IsNothing()) return null;

			string ex = Path.GetExtension(path);
			// The extension match is exact and case-sensitive, so "photo.PNG" does not match
			// ".png" and the method returns null.
			if (!exList.Contains(ex)) return null;

			return FromPath(path);

		}

		/// <summary>
		/// ファイルチェックをし、通過すれば渡す
		/// </summary>
		public static Bitmap FromPath(string path)
		{
			Bitmap resList = null;

			if (File.Exists(path))
			{
				using (FileStream fs = new FileStream
							(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					try
					{
						// Copying into a new Bitmap lets the stream close after loading, and
						// decode errors are swallowed, leaving null. FileShare.ReadWrite allows
						// reading a file that another process has open for writing.
						using (Image loaded = Image.FromStream(fs))
							resList = new Bitmap(loaded);
					}
					catch
					{ }
				}
			}

			return resList;
		}
		#endregion
	}
}
