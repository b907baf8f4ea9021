using System.Collections.Generic;
using IceTray.Rawser;
using IceTray.Datas;
using IceTray.Rawser.Analyze;
using IceDatas;
using IceTray.Act;
using System.Windows.Forms;
namespace IceTray.Raws.Joint.Table
{
	/// <summary>
	/// テーブル のベース
	/// </summary>
	abstract class JointRaw_Table : JointRaw_Line
	{
		/// <summary>
		/// テーブルモードは直線テーブル
		/// </summary>
		public override bool IsTableLine { get { return true; } }

		/// <summary>
		/// テーブルは常時可能
		/// </summary>
		public override bool Openable { get { return true; } }

		/// <summary>
		/// ボックスは表メッシュ状になっている
		/// </summary>
		/// <param name="f"></param>
		/// <param name="row"></param>
		/// <param name="Bank"></param>
		protected override void DataCollect_Side(int f, int row,
			List<IceData> Bank, CollectMode mode)
		{
			// Full mesh collection is used when everything is requested or when the row is the
			// component row; other rows fall back to line behaviour.
			bool CompoShow = mode.AllGet || row == CompoRow; 

			if (CompoShow) __AllGet_Table(f, Bank, mode);
			else
			{
				// Setting AllGetBlock on the shared mode object changes it for the base call and
				// for any later use by the caller.
				mode.AllGetBlock = true;
				base.DataCollect_Side(f, row, Bank, mode);
			}
		}



		/// <summary>
		/// 一番行の多い要素の行の数
		/// </summary>
		protected int MaxItemRowCount
		{
			get
			{
				var mx = RawRowAnalyze.GetMaxRowItem(JoinRaws, true);
				return mx.FullRaws.Count;
			}
		}

		/// <summary>
		/// ラインのずれを許可しないように動かす
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected int PrimeRowLaundering(int value)
		{
			var mx = MaxItemRowCount;

			//最大値から次の数字だとずれてしまうので 制約する 
			if (mx - 2 < value) value = mx - 2;
			if (value < 0) value = 0;

			return value;
		}
	}
}
