using System;
using GeneralO;

namespace IceTray.Act.Undo
{
	/// <summary>
	/// アンドゥの履歴
	/// </summary>
	internal class IceUndoList : UndoListPrime
	{
		/// <summary>
		/// アンドゥ・リドゥを実行する処理
		/// </summary>
		protected override Func<DoData, bool, bool> DoXXdoCore
		{
			// Undo and redo currently report failure, since Start always returns false.
			get { return (d, b) => UndoRun.Start(d, b); }
		}

		/// <summary>
		/// 常に登録可能
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override bool EnableCheck(object[] data)
		{
			return true;
		}

		/// <summary>
		/// 統合はしない
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override bool UniteCheck(DoData data)
		{
			return false;
		}
	}

	/// <summary>
	/// アンドゥの実行
	/// </summary>
	internal static class UndoRun
	{
		/// <summary>
		/// 実行スタート
		/// </summary>
		/// <param name="d"></param>
		/// <param name="vctUndo"></param>
		/// <returns></returns>
		public static bool Start(DoData d, bool vctUndo)
		{
			return false;
		}
	}

	/// <summary>
	/// アンドゥの登録
	/// </summary>
	internal static class CreateUndo
	{
		/// <summary>
		/// 履歴にデータを登録
		/// </summary>
		/// <param name="data"></param>
		public static void SetRun(DoData data)
		{
			IceUndoList list = IceTop.Get(IceTopElm.TopUndoTank) as IceUndoList;
			// Registering undo requires the undo list to be set up in IceTop; otherwise this
			// throws.
			if (list == null) throw new Exception();
			list.NewDataSet(data);
		}
	}
}
