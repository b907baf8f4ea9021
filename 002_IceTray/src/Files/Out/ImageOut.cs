/*
 * Shows file dialogs that pick paths for opening, saving or renaming files, and writes a
 * background image at the project's full size, either as a PNG or as a new PSD. OutBlank_Image
 * draws the blank fill and the center lines onto a bitmap sized from IceForm.MyProj. BlankOut and
 * NewPsdCreate both build on that bitmap and then ask for a destination through DialogSavePath.
 * NewPsdCreate also points a given RawBar at the new file and refreshes the views.
 */
using System.Windows.Forms;
using System.Drawing;
using IceTray.Datas;
using ImageConvert;
using IceDatas;
using IceTray.Raws;
using IceTray.Images;
using IceTray.OnView;

namespace IceTray.Files.Out
{
	//ビットマップから背景画つきファイルを保存する
	static class ImageOut
	{
		//パスを取得
		internal static string DialogOpenPath()
		{
			// OpenFileDialog クラスのインスタンスを作成
			OpenFileDialog ofd = new OpenFileDialog();

			// Dialogs that have no source path to start from open in the project's default save
			// folder.
			ofd.InitialDirectory = ProjectPath.SaveDefaultFolder;
			// ダイアログを表示する
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				return ofd.FileName;
			}
			else
			{
				return null;
			}
		}

		internal static string DialogSavePsdPath()
		{
			return DialogSavePath(null, null);
		}

		/// <summary>
		/// A null filter falls back to the PSD filter, and a null name is replaced by
		/// GeneralO.MyRandom.Get(8). The method returns the chosen path, or null on cancel.
		/// </summary>
		internal static string DialogSavePath(string exTxt, string name)
		{
			if (exTxt == null)
				exTxt = "psdファイル|*.psd";

			if (name == null)
				name = GeneralO.MyRandom.Get(8);

			// SaveFileDialog クラスのインスタンスを作成
			SaveFileDialog ofd = new SaveFileDialog();

			ofd.Filter = exTxt;
			ofd.FileName = name;
			ofd.InitialDirectory = ProjectPath.SaveDefaultFolder;

			// ダイアログを表示する
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				return ofd.FileName;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// psdファイル，ファイル名のダイアログを表示
		/// </summary>
		/// <param name="prime"></param>
		/// <returns></returns>
		internal static string DialogChangePath(string prime)
		{
			// A null or missing source returns null, which is the same result as a cancelled
			// dialog, so callers cannot tell these cases apart.
			if (prime == null)
				return null;

			if (!System.IO.File.Exists(prime))
				return null;

			// SaveFileDialog クラスのインスタンスを作成
			SaveFileDialog ofd = new SaveFileDialog();

			ofd.InitialDirectory = System.IO.Path.GetDirectoryName(prime);
			ofd.FileName = System.IO.Path.GetFileNameWithoutExtension(prime);

			// The default extension is taken from the source, so a name typed without an extension
			// keeps the source's type.
			ofd.DefaultExt = System.IO.Path.GetExtension(prime);

			// ダイアログを表示する
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				string outstr = ofd.FileName;

				// The destination comes from the dialog, so a name that already exists has had its
				// overwrite confirmed and is replaced; the exists check only covers the source
				// vanishing while the dialog was open.
				if(System.IO.File.Exists(prime) && !string.Equals(System.IO.Path.GetFullPath(prime), System.IO.Path.GetFullPath(outstr), System.StringComparison.OrdinalIgnoreCase))
				{
					if(System.IO.File.Exists(outstr))
						System.IO.File.Delete(outstr);
					// When both paths match ignoring case, no move happens and the dialog's path
					// is returned unchanged.
					System.IO.File.Move(prime, outstr);
				}

				return outstr;
			}
			else
			{
				return null;
			}
		}






		

		/// <summary>
		/// バックグラウンド画像を作成
		/// </summary>
		/// <returns></returns>
		private static Bitmap OutBlank_Image(float zoom = 1.0f)
		{
			ViewParams pm = IceForm.MyProj;

			// The bitmap takes the full project size from FullWidth and FullHeight, not the view
			// size.
			int Cols = pm.FullWidth;
			int Rows = pm.FullHeight;

			// ビットマップとそのGraphicsの作成 
			Bitmap bm = new Bitmap(Cols, Rows);

			using (Graphics gg = Graphics.FromImage(bm))
			{
				float halfW = bm.Width / 2f;
				float halfH = bm.Height / 2f;

				//背景
				BlankDraw.OnBlank(gg, 0, 0, Cols, Rows, pm.W, pm.H, 255);
				BlankDraw.CenterLine(gg, halfW, halfH, Cols, Rows, 0);
			}

			// The bitmap is drawn at full size first and then scaled by 1/zoom, so a zoom of 2
			// passes 0.5 to ZoomChange.
			if (zoom != 1.0f)
				bm = BitmapConvert.ZoomChange(bm, 1f/zoom);

			return bm;
		}





		internal static void BlankOut()
		{
			// The using block disposes the bitmap whether the user saves or cancels.
			using (Bitmap outImg = OutBlank_Image())
			{

				if (outImg == null)
					MessageBox.Show("画像作成失敗");
				else
				{
					string savePath = DialogSavePath("pngファイル|*.png", "blank");

					if (savePath != null)
						outImg.Save(savePath);
				}
			}
		}













		/// <summary>
		/// 新規psdを作る
		/// </summary>
		/// <param name="zoom"></param>
		internal static void NewPsdCreate(float zoom, RawBar rw)
		{
			Bitmap outImg = OutBlank_Image(zoom);

			if (outImg == null)
			{
				MessageBox.Show("Size Error");
				return;
			}
			// The image becomes a single IceByte placed at the origin.
			IceByte id = new IceByte(outImg, System.Drawing.Point.Empty);


			string savePath = DialogSavePsdPath();
			if (savePath == null)
				return;

			IceBank b = new IceBank();

			// The bank is written with a ZeroSizeData entry first and the image second.
			b.Datas.Add(new ZeroSizeData());
			b.Datas.Add(id);

			// The header size is taken from the zoomed bitmap, so it matches the image layer.
			Size size = new Size(outImg.Width, outImg.Height);

			PsdConvert.FileCreate.FileWrite(b, new PsdConvert.PsdHeader(size), savePath);

			// Without a RawBar the file is only written, and no view is refreshed.
			if (rw != null)
			{
				rw.SourcePath = savePath;

				IceForm.ReFree(OnView.ViewReflect.Freeze);
				IceForm.IcePartsRefresh();
			}

		}

	}
}
