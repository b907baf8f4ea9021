/*
 * Parses a PSD file into a header and a list of layers. The constructor loads the whole file and
 * moves one shared offset through the fixed header. It skips the color mode data and image
 * resource blocks by their lengths, then reads every layer record before any layer's second pass.
 */
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace PsdConvert
{
	/// <summary> データ集はpackの対象です </summary>
	public class PsdData
	{
		/// <summary> ヘッダ部分情報 </summary>
		public PsdHeader Header = new PsdHeader();
		/// <summary> レイヤー一枚一枚の情報達 </summary>
		public List<LayerData> Layers = new List<LayerData>();

		/// <summary> レイヤー、マスク情報領域の長さ </summary>
		public int InfoBlockSize;
		/// <summary> レイヤー情報その物のレングス </summary>
		public int LyInfoSize;
		/// <summary> レイヤー数 </summary>
		public int LayNum;
		/// <summary> 読み込みを中断したか </summary>
		internal bool IsError;

		/// <summary> 外部からヘッダへのアクセサ </summary>
		public Size Size
		{
			get { return new Size(Header.Width, Header.Height); }
		}

		/// <summary> 
		/// PSDファイルのパスから生成するコンストラクタ </summary>
		/// <param name="path">パス</param>
		/// <param name="mode">生成方針</param>
		public PsdData(string path, PsdLoadMode mode = PsdLoadMode.Normal)
		{
			// A missing path leaves an empty object with IsError false.
			if (!File.Exists(path))
			{
				return;
			}
			FileStream file = new FileStream(path, FileMode.Open);
			byte[] read = new byte[file.Length];
			file.Read(read, 0, (int)file.Length);
			file.Dispose();
			//↑一気にロード

			long I = 0;

			// Each failed check asks TryLoader.CatchError with the load mode. A false answer sets
			// IsError and stops, leaving the object partly filled.
			string sig = Reader.ReadEncode(read, ref I, 4);
			if (sig != "8BPS")
			{
				string mes = "シグネチャーが一致しません。読み込みを続けますか？";
				if (!TryLoader.CatchError(mes, mode))
				{ this.IsError = true; return; }
			}

			// Big-endian fields in file order: version 2 bytes, reserved 6, channels 2, height 4,
			// width 4.
			Header.Ver = Reader.ReadInt(read, ref I, 2);//バージョン
			Header.reserve = Reader.ReadInt(read, ref I, 6);//予約セクション
			Header.ChanNum = Reader.ReadInt(read, ref I, 2);//チャンネル
			Header.Height = Reader.ReadInt(read, ref I, 4);
			Header.Width = Reader.ReadInt(read, ref I, 4);

			//カラー深度(色味を何段階で表現出来るか)
			int depthInt = Reader.ReadInt(read, ref I, 2);
			if (depthInt != 8)
			{
				string mes = "カラー深度は８のみ対応してます。読み込みを続けますか？";
				if (!TryLoader.CatchError(mes, mode))
				{ this.IsError = true; return; }
			}

			//カラーモード
			int colorMode = Reader.ReadInt(read, ref I, 2);
			if (colorMode != 3)////0ビットマップ、1グレイスケール、3カラー
			{
				string mes = "カラーモードがＲＧＢではなく、対応してません。読み込みを続けますか？";
				if (!TryLoader.CatchError(mes, mode))
				{ this.IsError = true; return; }
			}

			//カラーモードデータ領域長(４文字)
			Header.ColorModeDataSize = Reader.ReadInt(read, ref I, 4);
			I = I + Header.ColorModeDataSize;//読み飛ばし

			//イメージリソース領域長(４文字)
			Header.ImageResourceSize = Reader.ReadInt(read, ref I, 4);
			I = I + Header.ImageResourceSize;//読み飛ばし

			//レイヤー、マスク情報領域の長さ(４文字)
			InfoBlockSize = Reader.ReadInt(read, ref I, 4);
			//レイヤー情報その物のレングス
			LyInfoSize = Reader.ReadInt(read, ref I, 4);
			//レイヤー数(負数は透明の合成結果を持つファイル、その絶対値が数)
			LayNum = System.Math.Abs(Reader.ReadShort(read, ref I, 2));

			//可変長の末尾部分が開始
			for (int i = 0; i < LayNum; i++)
			{
				// Layer records are read back to back from the shared offset. LayNum is a signed
				// 16-bit count made positive, so 0xFFFD gives 3 layers.
				LayerData layer = new LayerData(read, ref I, Header.Width, Header.Height);
				Layers.Add(layer);
			}
			// The second pass starts where the last record ended and must visit layers in the same
			// order, because each call advances the same offset.
			for (int i = 0; i < LayNum; i++)
			{
				Layers[i].SecondRead(read, ref I);
			}
		}

		/// <summary>
		/// 新規作成用のコンストラクタです
		/// </summary>
		public PsdData(PsdHeader head)
		{
			// Keeps the given header object itself, and Layers stays empty.
			this.Header = head;
		}

	}
}
