/*
 * Collects small helpers: a user control that paints a border and centered text, static factories
 * for file streams opened for reading or writing, and temp-file helpers. The temp-file helpers
 * pick a random name under SysPath.IceTempFolder and can delete that folder. Callers own every
 * stream or writer these methods return and must dispose it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO.__Fold
{

	class CenterTexterTest : UserControl
	{
		string GetText()
		{
			// While this returns null, ThisPaint draws only the border.
			return null;
		}
		internal CenterTexterTest()
		{
			this.Paint += new PaintEventHandler(ThisPaint);
		}
		
		void ThisPaint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Subtracting 1 from width and height keeps the right and bottom border lines inside
			// the client area, since DrawRectangle covers one pixel beyond the given size.
			Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);

			using (Pen p = new Pen(Color.Black))
			{
				g.DrawRectangle(p, rect);
			}

			string s = GetText();
			if (s == null) return;

			using (Brush b = new SolidBrush(Color.Black))
			{

				using (Font f = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular))
				{
					StringFormat sf = GetMyFormat();
					g.DrawString(s, f, b, rect, sf);
				}
			}
		}

		StringFormat GetMyFormat()
		{
			// EllipsisPath shortens long text by putting an ellipsis in the middle and keeping the
			// end, and NoWrap keeps the text on one line.
			return new StringFormat()
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisPath,
				FormatFlags = StringFormatFlags.NoWrap
			};
		}
	}

	public static class TempMediate
	{
		public static string GetIceTempOne()
		{
			return null;
		}

		public static BinaryWriter GetTempWriter(out string path)
		{
			// GetTempFileName creates an empty file, which FileMode.Create then truncates;
			// disposing the returned writer closes the FileStream.
			path = Path.GetTempFileName();
			FileStream f = new FileStream(path, FileMode.Create, FileAccess.Write);
			BinaryWriter bw = new BinaryWriter(f);
			return bw;
		}


		public static void Seek(string path)
		{
			if (path == null) return;


			File.Exists(path);
		}
	}

	public static class StreamFactory
	{
		public static FileStream FsForRead(string path)
		{
			FileStream fs
			  = new FileStream
				  (path, FileMode.Open, FileAccess.Read, FileShare.Read);
			return fs;
		}
		private static StreamReader SrFromPath(string path)
		{
			FileStream fs =
				new FileStream(
					path,
					FileMode.Open,
					FileAccess.Read,
					FileShare.Read
					);


			StreamReader sr = new StreamReader(fs);
			return sr;
		}



		static FileStream FsForTempW(string path)
		{
			// FileMode.Create truncates an existing file to zero length.
			FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
			return fs;
		}





		static FileStream FsForWrite(string path)
		{
			// OpenOrCreate does not truncate, so writing fewer bytes than the file already holds
			// leaves its old tail in place.
			FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write);
			return fs;
		}
	}

	internal static class IceTemp
	{
		#region テスト
		public static void test()
		{
			//Stream をつくり
			using (Stream s = GetTempStream())
			{
				//SW を作成
				using (StreamWriter sw = new StreamWriter(s))
				{ }
			}
		}


		public static void test2()
		{

			using (MemoryStream m = new MemoryStream())
			{
				
				m.WriteByte( (byte)0xff );

				using (StreamReader sr = new StreamReader(m))
				{
				}
			}

			using (MemoryStream m = new MemoryStream())
			{
			}
		}

		#endregion






		static Stream GetTempStream()
		{
			string pass = GetTempFilePath();
			Stream s = new FileStream(pass, FileMode.Create, FileAccess.Write);
			return s;
		}
		static string GetTempFilePath()
		{
			// Tries up to 50 random names from MyRandom.Get(12) and throws if every one already
			// exists.
			for (int i = 0; i < 50; i++)
			{
				//テンポラリの重複を防ぐため、乱数を入れる
				string rm = MyRandom.Get(12);
				string path = Path.Combine(SysPath.IceTempFolder, rm);
				if (!File.Exists(path))
				{
					return path;
				}
			}
			throw new Exception();
		}

		public static void AllDelete()
		{
			string f = SysPath.IceTempFolder;
			if (!Directory.Exists(f)) return;

			// A recursive delete removes the folder with all its contents; the method has already
			// returned if the folder is absent.
			Directory.Delete(f, true);
		}
	}
}
