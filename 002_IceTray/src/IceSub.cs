using System.Windows.Forms;

using IceTray.Raws;
using IceTray.Raws.Test;
using IceTray.Raws.Joint;
using IceTray.Freeze;



/// <summary>
/// 他な機能 Ver5.0
/// </summary>
namespace IceTray
{
	//ボタンイベントのＬＯＫ
	static class IceSub
	{
		/// <summary>
		/// Single static flag; one thread only, with no counting, so any BtLockOff releases the
		/// lock.
		/// </summary>
		static bool btLock = false;
		/// <summary>
		/// false : ＬＯＫではなかった
		/// </summary>
		/// <returns></returns>
		public static bool BtLockOn()
		{
			//すでにロックされてる場合はtrueで対応も終了
			if (btLock)
				return true;

			//ロック中フラグを立ててロック
			btLock = true;

			//ロックしてない時はfalseで処理続行
			return false;
		}

		public static void BtLockOff()
		{
			// Pending messages, such as queued clicks, are handled while still locked, so they see
			// the lock as on and are dropped.
			Application.DoEvents();

			//ロック外してフラグ放棄
			btLock = false;
		}




		/// <summary>
		/// メインフォームの存在をチェック
		/// 概ね　true 通過
		/// </summary>
		/// <returns></returns>
		public static bool MainIsEmpty()
		{
			IceForm ifrom= IceForm.MainForm;
			if(ifrom == null || ifrom.IsDisposed)
				return true;

			return false;
		}

		/// <summary>
		/// basket is only written when the main form is live; otherwise it keeps its value.
		/// </summary>
		public static bool MainIsEmpty(ref IceForm basket)
		{
			IceForm ifrom = IceForm.MainForm;
			if (ifrom == null || ifrom.IsDisposed)
				return true;

			basket = ifrom;

			return false;
		}

	}
}
