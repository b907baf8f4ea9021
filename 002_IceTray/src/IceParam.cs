/*
 * Holds process-wide settings as static fields and properties that the rest of the program reads.
 * Most of them are plain flags. NumbersNumber clamps its value to the range 1 to 3, and IsTimeLine
 * is computed from the current Free view.
 */
using IceTray.Freeze;
using IceTray.Raws.Joint;
using IceTray.Raws.Test;

namespace IceTray
{
	public static class IceParam
	{
		//----------  マスターコントローラーセット群  -------------//


		//システム設定

		internal static bool MasterMode = false;

		internal static bool WindowSizeSave = false;

		//ViewのImgNumの数
		static byte _numbersNumber = 1;
		internal static byte NumbersNumber
		{
			get { return _numbersNumber; }
			set
			{
				// Out-of-range values are clamped instead of rejected: 0 becomes 1, 5 becomes 3,
				// and 2 is kept as it is.
				if (value < 1)
					_numbersNumber = 1;

				else if (3 < value)
					_numbersNumber = 3;

				else
					_numbersNumber = value;
			}
		}

		//セレクト中にナンバーズをモノクロ化
		internal static bool GrayNumbersDraw = false;

		//表示を交錯させない
		internal static bool NotPallarelCompo= false;

		//表示でCVBを使うか？
		internal static bool UseCrossVerB_View = false;

		//出力でCVBを使うか？
		internal static bool UseCrossVerB_OutPut = false;

		//フレームスキップをするか？
		static bool _frameSkip = true;
		public static bool FrameSkip
		{
			get { return _frameSkip; }
			set { _frameSkip = value; }
		}

		//プレビューの速度、百が等倍
		static int _viewSpeed = 100;
		/// <summary>
		/// The default of 100 means normal speed. Any value is stored without a range check.
		/// </summary>
		public static int ViewSpeed
		{
			get { return _viewSpeed; }
			set { _viewSpeed = value; }
		}

		//デフォルトで選択したときに実体となるか
		static bool _dRenewSelect = false;
		public static bool DefaultRenewSelect
		{
			get { return _dRenewSelect; }
			set { _dRenewSelect = value; }
		}

		//タイムラインの特殊仕様
		public static bool IsTimeLine
		{
			get
			{
				// The result is false when there is no Free view, and true only when its Raw is a
				// FreeLine.
				if (IceForm.Free == null)
					return false;

				if (!(IceForm.Free.Raw is FreeLine))
					return false;

				return true;
			}
		}


		//ライブエイド
		//----- 使って良かった用の自動再生 -------//
		public static bool AutoTrace = false;

		//FuncProcs専用
		//リストから追加された機能かどうか
		public static bool IsLauncherStart = false;

		// == 手動再生時は、Viewが止まっていても描画を止めない。
		// == 一時しているおやつデータは、すごく重くなることがある。
		//レイヤーウィンドウに表示を切り替えたら描画を止める
		public static bool PreviewStateStop= false;
	}
}
