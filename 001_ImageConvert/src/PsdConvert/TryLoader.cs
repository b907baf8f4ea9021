/*
 * Opens a .psd file as PsdData, returning null for missing files, other extensions or load errors.
 */
using System.Windows.Forms;
using System.IO;

namespace PsdConvert
{
	public static class TryLoader
	{
		public static PsdData Start(string path)
		{
			if (!File.Exists(path)) { return null; }
			//エラー判定
			if (Path.GetExtension(path) != ".psd") { return null; }
			//PSDデータ化
			PsdData psd = new PsdData(path, PsdLoadMode.ErrorSkip);
			if (psd.IsError) { return null; }
			return psd;
		}

		/// <summary>
		/// ErrorSkip returns false silently; other modes ask via OK/Cancel, and true means OK.
		/// </summary>
		internal static bool CatchError(string mes, PsdLoadMode mode)
		{
			if (mode == PsdLoadMode.ErrorSkip) { return false;}
			return CatchError_Show(mes);
		}
		private static bool CatchError_Show(string mes) {
			string title = "PSD読み込み";
			DialogResult dr = MessageBox.Show(mes, title, MessageBoxButtons.OKCancel);
			if (dr == DialogResult.OK) { return true; }
			return false;
		}
	}
}
