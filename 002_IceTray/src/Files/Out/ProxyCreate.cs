/*
 * Converts a tree-based project into a PSD proxy. After a save dialog, it gathers the project's
 * read tree and turns it into a nested IceBank whose leaves are rendered images. It writes that
 * bank at the current view size and records the path as the source's ProxyPath. BankCreate walks
 * the tree recursively, and each CubePrime leaf is rendered by GetOneView, which passes the first
 * collected IceView to ZoomErase for rescaling.
 */
using System.Collections.Generic;
using PsdConvert;
using IceDatas;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Datas;
using IceTray.Images;
using System.Windows.Forms;

using ImageConvert.BankLoad;

namespace IceTray.Files.Out
{
	static class ProxyCreate
	{
		/// <summary>
		/// 指定のプロジェクトを
		/// プロキシつきプロジェクトにコンバート可能
		/// </summary>
		/// <param name="rw"></param>
		public static void Start(RawBar rw)
		{
			//ソースを持っていないとしても、必要
			SourceData sd= rw.ThisSource;
			// Each guard returns silently, so the caller gets no sign of which check stopped the
			// conversion.
			if (sd == null) return;

			//ツリーを利用していなければならない
			JointRaw joj= rw as JointRaw;
			if (joj == null) return;

			//ファイルを作成する
			string savePath = ImageOut.DialogSavePsdPath();
			if (savePath == null) return;

			ReadBlock imgs = CreateReadBlock.LetsGo(rw, true, true);

			IceBank bank = BankCreate(imgs);

			// The PSD header uses the view size, not the sizes of the individual images.
			System.Drawing.Size size = IceForm.MyProj.ViewSize;

			FileCreate.FileWrite(bank, new PsdHeader(size), savePath);

			//プロキシパスをセットする
			sd.ProxyPath = savePath;

			IceForm.ReFree(OnView.ViewReflect.Freeze);
			//リフレッシュ
			IceForm.IcePartsRefresh();
		}



		/// <summary>
		/// Each InDatas entry produces exactly one output entry, in the same order. Entries whose
		/// Mirror is not a RawBar become ZeroSizeData, so positions in the bank still match
		/// positions in the tree.
		/// </summary>
		private static IceBank BankCreate(ReadBlock block)
		{
			IceBank outDat = new IceBank();

			for (int k = 0; k < block.InDatas.Count; k++)
			{
				ReadBlock rd = block.InDatas[k];

				RawBar r = rd.Mirror as RawBar;
				if (r != null)//リーフ（ブロックではない）
				{
					if (r is CubePrime)
					{
						IceImage moImg = GetOneView(r);

						outDat.Datas.Add(moImg);
					}
					else
					{
						// A RawBar that is not a CubePrime is treated as a group, and its children
						// are nested into a sub-bank.
						IceBank im = BankCreate(rd);
						outDat.Datas.Add(im);
					}
				}
				else//空白の穴埋め
				{
					//大きさ無し
					IceImage moImg = new ZeroSizeData();
					outDat.Datas.Add(moImg);
				}

			}

			return outDat;
		}

		/// <summary>
		/// １視点のプロジェクトだと想定して描画する
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		private static IceImage GetOneView(RawBar m)
		{
			//オブジェクトを実際に生成したいと思う
			List <IceData> datas = new List<IceData>();

			CollectMode collect =
				new CollectMode(true);

			// Only the first IceView among the collected data is used; everything after it is
			// ignored.
			m.DataCollect(0, 0, datas, null, collect);

			foreach (IceData d in datas)
			{
				IceView vd = d as IceView;

				//アイスビューでは無い時
				if (vd == null) continue;

				//ズームを初期化
				IceByte newBym= ZoomErase(vd);

				return newBym;
			}

			//基本的にここに来ることはない
			return new ZeroSizeData();
		}

		/// <summary>
		/// 座標は無視して，サイズと画像データを作る
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private static IceByte ZoomErase(IceImage data)
		{
			// The position is kept as it is. Only the bitmap is rescaled: a PrimeZoom of 0.5
			// passes 0.5 to ZoomChange, and 1.0 leaves the bitmap untouched.
			System.Drawing.Point pt = data.Point;

			float pZoom = data.Pos.PrimeZoom;

			System.Drawing.Bitmap bm= data.Img;

			//ズーム時はズーム
			if (pZoom != 1.0f)
				bm = ImageConvert.BitmapConvert.ZoomChange(bm, pZoom);

			IceByte outData = new IceByte(bm, pt);
			return outData;
		}

	}
}
