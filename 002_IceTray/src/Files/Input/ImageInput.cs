/*
 * Loads an image file into a list of IceImage, with one slot per ReadBlock. A .psd file is
 * converted through PsdData and BankLoader, using the whole block as the load detail. A .png,
 * .bmp, .jpg or .jpeg file goes to FromImage with the block's InDatas, and that method reads a
 * numbered run of files starting at the given path. Failures set IceForm.State text and return
 * null. The extension match is exact and case-sensitive, so ".PNG" reaches the unsupported branch.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.IO;

using PsdConvert;

using IceDatas;
using ImageConvert.ByteImages;
using ImageConvert;
using ImageConvert.BankLoad;
using IceTray.Files.Out;


namespace IceTray.Files.Input {
internal static class ImageInput {
	
	/// <summary>引数で受け取った情報を元に　データを画像型に変換して返す </summary>
	public static List<IceImage> Read_Assign(string path, ReadBlock block ) {

		// A null path returns null without touching the status text.
		if ( path == null ) { return null; }
		
		//--------------
		// ファイルが無い

		if ( !File.Exists(path) ) {
			IceForm.State.Text = "ファイルが存在しません";
			return null;
		}

		//------------
		// 基本ファイルの　拡張子
		
		string ex = Path.GetExtension(path);

		//-----------


		if (ex == ".psd") {
			
			// Only the PSD route receives the whole block; the plain-image route receives only its
			// InDatas as an array.
			return FromPsdRead2(path, block);
		}
		else if ( ex == ".png"
			|| ex == ".bmp"
			|| ex == ".jpg"
			|| ex == ".jpeg") {


			//---------
			// ＰＳＤ以外は　引数の型が違う
			
			ReadBlock[] blocks = block.InDatas.ToArray();

			return FromImage(path, blocks);

		}
		else {
			IceForm.State.Text = "対応してない拡張子です";

			return null;
		}
	}


	//-----------------------

	/// <summary>Psd 読み込み</summary>
	public static List<IceImage> FromPsdRead2(string path, ReadBlock allBlock) {

		// Refresh repaints the status label now, so the message shows before the long PSD load
		// starts.
		IceForm.State.Text = "読み込んでいます";
		IceForm.State.Refresh();
		//-------
		// 前までは処理の過程で全画像を変換していたが、
		//いまは 読み込みディテールを渡すことで対処している

		PsdData psd = new PsdData(path, PsdLoadMode.Normal);
		IceBank bank = BankLoader.Assign(psd.Layers, allBlock, IceForm.State);

		IceForm.State.Text += "完了";
		//----------

		List<IceImage> ins = new List<IceImage>();

		// The result always has exactly allBlock.InDatas.Count entries. Bank entries past that
		// count are dropped, and missing ones become null. For example, 3 InDatas and a bank of 2
		// give [img0, img1, null]. A bank entry that is not an IceImage also becomes null through
		// the "as" cast.
		for ( int i = 0; i < allBlock.InDatas.Count; i++ ) {
			
			if ( i < bank.Datas.Count ) {
				IceImage img = bank.Datas[i] as IceImage;

				ins.Add(img);
			}
			else {
				ins.Add(null);
			}

		}

		return ins;
	}




	//---------------------------

	/// <summary>通常画像 読み込み</summary>
	public static List<IceImage> FromImage(string path, ReadBlock[] Blocks) {

		int count = Blocks.Length;

		List<IceImage> list = new List<IceImage>();

		//---------------------

		for (int i = 0; i < count; i++) {
			
			//------------
			// 番号で　途中で処理を抜ける時用

			if ( !File.Exists(path) ) {
				// Stops as soon as a file in the numbered run is absent, so the list can be
				// shorter than Blocks.
				break;
			}
		
			//------------

			if ( Blocks[i].IsHaveRead ) {
				// FileShare.ReadWrite lets the read succeed while another process still holds the
				// file open for writing.
				FileStream map = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

				try {
				 
					Bitmap img = (Bitmap)Image.FromStream(map);
					ImageMap imgmp = new ImageMap(img);

					IceImage ic = imgmp.GetZeroCutData();
					list.Add(ic);
				}
				finally {
					// The stream is closed in finally only after ImageMap has been built from the
					// bitmap, so the image is used while its stream is still open.
					map.Close();
				}
			
			}
			else {
				// An unread block keeps its slot, so the bank keeps its image.
				list.Add(null);
			}
			//------------
			// 番号　加算

			path = RangeOut.NextNumFile(path);
			
			// A null from NextNumFile ends the run early, again leaving fewer entries than blocks.
			if ( path == null ) {
				break;
			}
		}

		return list;
	}
}
}
