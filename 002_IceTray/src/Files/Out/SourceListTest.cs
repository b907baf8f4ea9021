/*
 * Times writing and reading 100 bitmaps of 1000×1000 through temporary files and shows the elapsed
 * milliseconds in IceForm.State. WriteTest must run first, because it fills List with the temp
 * paths that ReadTest then opens. ReadTest returns at once if List was never filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ImageConvert;
using System.Windows.Forms;


namespace IceTray.Files.Out
{
	//Bitmapのシリアライズについて
	//保存方式の変更で速くなるかを調べる

	static class SourceListTest
	{
		/// <summary>
		/// List is shared between the write pass and the read pass.
		/// </summary>
		private static List<string> List;

		public static void WriteTest()
		{
			// List is replaced on each run, so the read pass only covers the latest write.
			List = new List<string>();

			DateTime t1 = DateTime.Now;

			for (int k = 0; k < 100; k++)
				test1();

			DateTime t2 = DateTime.Now;

			// The elapsed time comes from DateTime.Now and is truncated to whole milliseconds.
			int msec = (int)(t2 - t1).TotalMilliseconds;

			string dat = "W:  " + msec.ToString() + "ms";

			IceForm.State.Text = dat;
		}

		/// <summary>
		/// 画像サイズと、そのバイトを横に並べて保存する
		/// </summary>
		private static void test2()
		{
			Bitmap bm = new Bitmap(1000, 1000);

			byte[] dat = BitmapConvert.ToByteData(bm);

			string tmpPath = Path.GetTempFileName();

			using (FileStream fs = new FileStream(tmpPath, FileMode.OpenOrCreate))
			{
				BinaryWriter bw = new BinaryWriter(fs);
				// The file layout is width, then height (two Int32 values), then the raw pixel
				// bytes.
				bw.Write(bm.Width);
				bw.Write(bm.Height);
				bw.Write(dat);
			}
			List.Add(tmpPath);

			bm.Dispose();
		}

		/// <summary>
		/// 公式Saveメソッドを使って保存する
		/// </summary>
		private static void test1()
		{
			Bitmap bm = new Bitmap(1000, 1000);

			string tmpPath = Path.GetTempFileName();
			// Saving as BMP overwrites the empty file that GetTempFileName created.
			bm.Save(tmpPath, System.Drawing.Imaging.ImageFormat.Bmp);

			List.Add(tmpPath);

			bm.Dispose();
		}



		public static void ReadTest()
		{
			if (List == null)
				return;

			DateTime t1 = DateTime.Now;

			// rtes1 reads the plain BMP files that test1 writes; rtes2 expects the width/height
			// header that test2 writes.
			rtes1();

			DateTime t2 = DateTime.Now;

			int msec = (int)(t2 - t1).TotalMilliseconds;

			string dat = "R:  " + msec.ToString() + "ms";

			IceForm.State.Text = dat;
		}

		private static void rtes2()
		{
			foreach (string s in List)
			{
				using (FileStream fs = new FileStream(s, FileMode.Open, FileAccess.Read))
				{
					BinaryReader br = new BinaryReader(fs);
					int Cols = br.ReadInt32();
					int Rows = br.ReadInt32();
					// The reader assumes 4 bytes per pixel, so a 1000×1000 image reads 4,000,000
					// bytes.
					int len = Cols * Rows * 4;
					byte[] dat = br.ReadBytes(len);

					Bitmap bm= BitmapConvert.ToBitmap(dat, new Size(Cols, Rows));
					bm.Dispose();
				}
			}
		}

		private static void rtes1()
		{
			foreach (string s in List)
			{
				using (FileStream fs = new FileStream(s, FileMode.Open, FileAccess.Read))
				{
					// The bitmap is disposed inside the using block, while its stream is still
					// open.
					Bitmap bm = new Bitmap(fs);
					bm.Dispose();
				}
			}

		}



		/// <summary>
		/// ファイル名が重ならないか？
		/// </summary>
		public static void nameCheck()
		{
			// Shows a newly created temp file name next to the temp folder path.
			string nm=Path.GetTempFileName();

			string pt = Path.GetTempPath();

			IceForm.State.Text = nm + "   " + pt;
		}
	}
}
