using IceTray.Parts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using IceTray.Rawser;
using IceTray.Datas;
using IceTray.Act;
using ImageConvert;
using ColorPick;
using ColorPick.PalletDatas;
using IceDatas;
using ImageConvert.PalletRuns;

namespace IceTray.Images
{
	/// <summary>
	/// 受け渡しパターンからレシピを作成するクラス
	/// </summary>
	internal class Recipe
	{
		/// <summary>
		/// 同時作成を避ける為のロックオブジェクト
		/// </summary>
		private static readonly object lockKey = new object();

		/// <summary>
		/// 前回に作った画像
		/// </summary>
		private IceKeeping CreatedData;

		/// <summary>
		/// 前回に作成した時の元画像
		/// </summary>
		private IceImage MemoryData;
		/// <summary>
		/// 前回の元画像についていたバージョン情報
		/// </summary>
		private string MemoryBankID;

		/// <summary>
		/// 前回の作成時に使用した設定
		/// </summary>
		private PalletInfo MemoryInfo;

		/// <summary>
		/// 前回使用したパレットの削除ID
		/// </summary>
		private string MemoryDeleteID;

		/// <summary>
		/// 作成中は書き換えを禁止する為の判断
		/// </summary>
		private bool isLock;

		/// <summary>
		/// 渡されたデータからビュー用のデータを作って返すメインメソッド そのまま返すなら元データを返し なにもなら null
		/// <para>
		///  notPallarel が true の時は並列作業をしない
		/// </para>
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public IceImage DataThrough(IceImage data, PalletInfo run, bool notPallarel)
		{
			//データがはいらないのはやめ
			if (data == null) return data;

			//作成中は受け取ろうとしない
			if (isLock) return null;
			// The flag is set before building so that a re-entrant call during a synchronous build
			// returns null instead of starting a second build.
			isLock = true;

			//文章はビューとして処理して返す
			IceImage res;
			try { res = ThrowData(data, run, notPallarel); }
			//ロックを解除
			finally { isLock = false; }
			//作成結果があればそれを返す
			if (res != null) return res;      
			//データがないなら返さない
			if (CreatedData == null) return null;

			//現在のデータを返す
			return CreatedData.ToView();
		}

		/// <summary>
		/// 最終処理
		/// </summary>
		/// <param name="data"></param>
		/// <param name="run"></param>
		/// <returns></returns>
		private IceImage ThrowData(IceImage data, PalletInfo run, bool notPallarel)
		{
			//再作成条件に合うなら
			if (BoolCreate(data, run))
			{
				//メイン処理で作成する場合
				if (notPallarel)
				{
					// Synchronous path: the result lands in CreatedData, so this method still
					// returns null and the caller falls back to CreatedData.ToView().
					Go_DataCreate(data, run);
				}
				else
				{
					//バンク形式なら
					if (data is IceBank)
					{
						//作業中を通知
						RecipeParallel.Run(data, run, true, this);
						//仮のデータを送る
						return TextImage.ViewWaiting;
					}
					else
					{
						//それ以外なら
						RecipeParallel.Run(data, run, false, this);
						// Non-bank data is shown as-is while the background build runs; a bank has
						// no direct view, so the placeholder is shown instead.
						return data.ToView();
					}
				}

			}
			// Null means nothing new was started; the caller then returns the previously created
			// image if there is one.
			return null;
		}
		/// <summary>
		/// データを作らないといけないかの判定
		/// </summary>
		/// <param name="data"></param>
		/// <param name="run"></param>
		/// <returns></returns>
		private bool BoolCreate(IceImage data, PalletInfo run)
		{
			// Any change in source object, its version, the palette settings or the palette delete
			// ID forces a rebuild; all must match to reuse CreatedData.
			if (MemoryData == null) return true;
			if (!MemoryData.Equals(data)) return true;
			if (MemoryBankID != data.VerID) return true;
			if (!run.IsDataMatch(MemoryInfo)) return true;
			// The delete ID is global, so removing a palette invalidates every cached result, even
			// ones that did not use it.
			if (MemoryDeleteID != PalletUsing.DeleteID) return true;
			return false;
		}

		/// <summary>
		/// 引数でデータを作って渡す 内容的にはメイン処理と同じメソッドの呼び出し
		/// </summary>
		/// <param name="bank"></param>
		/// <param name="run"></param> 
		internal void Go_DataCreate(IceImage bank, PalletInfo run)
		{
			//パレットを作成
			PalletPrime pt = PalletUsing.PalletCreate(run.PalletName);
			//作成したデータをそとへ
			CreatedData = PalletRun.Run(bank, run, pt);
			
			//元のデーターをバックアップ
			MemoryData = bank;
			//バージョンをバックアップ
			MemoryBankID = bank.VerID;
			//設定をバックアップ
			MemoryInfo = run;
			//削除IDをバックアップ
			MemoryDeleteID = PalletUsing.DeleteID;
		}
	}


	/// <summary>
	/// 並行処理をする時のクラス
	/// </summary>
	internal static class RecipeParallel
	{
		/// <summary>
		/// Go_DataCreate するタスクの一時保存場
		/// </summary>
		private static Dictionary<Recipe, Task> going = new Dictionary<Recipe, Task>();
		/// <summary>
		/// Go_DataCreateのを開始するときの同時書きこみ防止
		/// </summary>
		private static readonly object lockKey = new object();

		/// <summary>
		/// バンク形式の作成中の数
		/// </summary>
		private static int bCount = 0;
		/// <summary>
		/// それ以外の作成中の数
		/// </summary>
		private static int iCount = 0;
		/// <summary>
		/// 数の同時書きこみ防止
		/// </summary>
		private static readonly object numLockKey = new object();

		/// <summary>
		/// 作成スタート
		/// </summary>
		/// <param name="data"></param>
		/// <param name="run"></param>
		/// <param name="isBank"></param>
		/// <param name="rc"></param>
		public static void Run(IceImage data, PalletInfo run, bool isBank, Recipe rc)
		{
			// The check and the Add in TaskCreate must happen under one lock, or two callers could
			// both see no entry and add twice, throwing on the duplicate key.
			lock (lockKey)
			{
				// At most one running task per Recipe; later requests are dropped, and the next
				// DataThrough call rebuilds if the inputs changed.
				if (going.ContainsKey(rc))
				{
					return;//タスクが作られてるなら何もせず抜ける
				}
				TaskCreate(data, run, isBank, rc);
			}
		}

		/// <summary>
		/// 処理の並列化スタート
		/// </summary>
		/// <param name="data"></param>
		/// <param name="run"></param>
		/// <param name="isBank"></param>
		/// <param name="rc"></param>
		private static void TaskCreate(IceImage data, PalletInfo run, bool isBank, Recipe rc)
		{
			//稼働状況を表示
			StateShow(true, isBank);

			Task tsk = new Task(
			() =>
			{
				try
				{
					rc.Go_DataCreate(data, run);
					//再表示
					if (isBank) IceForm.ReView(IceTray.OnView.ViewReflect.Freeze);
				}
				catch
				{
					// Any failure in the build, including the redraw, only shows a message; the
					// counters and the dictionary are still cleaned up in finally.
					IceForm.ParallelState("合成エラー");
				}
				finally
				{
					TaskOut(rc, isBank);
				}
			});
			// The entry is added before Start so TaskOut finds it even if the task finishes at
			// once.
			going.Add(rc, tsk);
			tsk.Start();
		}

		/// <summary>
		/// 処理の並列化エンド
		/// </summary>
		/// <param name="rc"></param>
		/// <param name="isBank"></param>
		private static void TaskOut(Recipe rc, bool isBank)
		{
			//稼働を表示
			StateShow(false, isBank);
			//ゴミを削除
			lock (lockKey)
			{
				if (going.Remove(rc)) return;
			}
			System.Windows.Forms.MessageBox.Show("削除しようとしたレシピが無い");
		}

		/// <summary>
		///  稼働状況を表示
		/// </summary>
		/// <param name="isPlus"></param>
		/// <param name="isBank"></param>
		private static void StateShow(bool isPlus, bool isBank)
		{
			string st;
			//上乗せ処理
			lock (numLockKey)
			{
				//バンクかどうかで数をかえる
				if (isBank)
				{
					if (isPlus) bCount++;
					else bCount--;
				}
				else
				{
					if (isPlus) iCount++;
					else iCount--;
				}

				//稼働状況を足す
				st = "IceTray";
				// The title shows counts only while some job is running; at zero for both it goes
				// back to the plain name.
				if (bCount != 0 || iCount != 0)
				{
					// Example: two bank builds and one other gives "IceTray  合成処理数 : F-2 , L-1".
					st += "  合成処理数 : F-" + bCount + " , L-" + iCount;
				}
			}
			// Invoke marshals the title change onto the UI thread because this runs from worker
			// tasks; with no main form the update is skipped.
			var main = IceForm.MainForm;
			if (main == null) return;

			//タイトルに稼働状況を表示
			main.Invoke(new MethodInvoker(() => { main.Text = st; }));
		}

		/// <summary>
		/// ダミー例外を送る時のメソッド
		/// </summary>
		internal static void RecipeExcept()
		{
			throw new Exception();
		}
	}
}
