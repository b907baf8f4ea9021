/*
 * Defines a table whose rows are CubeBox items holding cubes, and builds its context menus.
 * RawCheck admits only items whose exact type is CubeBox, and the constructors seed the rows from
 * scratch, from a line's MainCubes, or from a stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IceTray.Datas;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using GeneralO;
using IceTray.Act;
using IceTray.Parts;
using IceDatas;
using IceTray.Images;
using ImageConvert;
using IceTray.OnView;
using IceTray.Raws.Joint.Table;
using System.IO;
using IceTray.Raws;

namespace IceTray.Raws.Joint.Table
{
	/// <summary>
	/// ボックス モードは CubeBox の集合体
	/// 箱が潰れないように Openable に制約
	/// </summary>
	class BoxTable : JointRaw_Table
	{
		#region プロパティ

		public override bool IsParallelRaw
		{
			get { return true; }
		}

		/// <summary>
		/// ヘッダーに表示する名前
		/// </summary>
		public override string HeadName
		{
			get { return "   Box"; }
		}

		/// <summary>
		/// cube の高さ
		/// </summary>
		protected override int CubeH
		{ get { return 20;} set { } }

		#endregion



		#region コンストラクタ

		/// <summary>
		/// 普通
		/// </summary>
		public BoxTable()
		{
			for (int i = 0; i < 3; i++) AddJoinn(new CubeBox());
		}

		/// <summary>
		/// ラインから変換する時 MainCube があればそれを受け継ぐ
		/// </summary>
		public BoxTable(NewLine ln)
		{
			// Only MainCube entries are carried over, each wrapped in its own CubeBox; everything
			// else in the line is dropped, and a line with no MainCube gives an empty table.
			foreach (var raw in ln.FullRaws)
			{
				MainCube cb = raw as MainCube;
				if (cb != null)
				{
					CubeBox jr = new CubeBox(cb);
					AddJoinn(jr);
				}
			}
		}
		#endregion

		/// <summary>
		/// Box形式のに変形できる ならばTrue
		/// </summary>
		/// <param name="rw"></param>
		/// <returns></returns>
		protected override bool RawCheck(RawBar rw)
		{
			//ボックスは CubeBox のみ
			if (rw.GetType() == typeof(CubeBox)) return true;
			// Comparing with GetType rather than is means subclasses of CubeBox are rejected too.
			return false;
		}


		/// <summary>
		/// 何もないRawを送る時は箱Cubeを
		/// </summary>
		/// <returns></returns>
		internal override RawBar GetDefaultRaw()
		{
			//CubeBox 新型
			CubeBox bx = new CubeBox();
			return bx;
		}

		#region 保存読み込み
		public BoxTable(StreamReader sr, string path)
		{
			Raw_Load(sr, path, true, false);
		}

		#endregion

		#region メニュー

		public override void HeadMenusAdd(ContextMenuStrip cms, int row, MenuOption mode)
		{
			MenuRM.Open(cms, this);
			cms.Items.Add(new ToolStripSeparator());

			//Box は先頭に Cube追加コマンド
			if (Open)
			{
				// Select is lazy, so the cast runs only on the first row; an empty table yields
				// null and the add and remove entries are skipped.
				CubeBox cbx 
					= JoinRaws.Select(rw => (CubeBox)rw).FirstOrDefault();
				if (cbx != null)
				{
					cbx.MenuAdd_CubeAdd(cms);
				}

				cms.Items.Add(new ToolStripSeparator());
			}

			base.HeadMenusAdd(cms, row, mode);
		}


		protected override void MenuAdd_Selected(ContextMenuStrip cms)
		{
			List<RawBar> slc = GetRaws(RawsMode.Selected);
			if (slc.Count == 0) return;
			cms.Items.Add(new ToolStripSeparator());

			// Selected items that lie inside any box's joint cubes are gathered for a bulk
			// conversion; the break keeps an item from being added once for each box that holds
			// it.
			List<RawBar> jntcube = new List<RawBar>();
			foreach (var rw in slc)
			{
				foreach (var box in JoinRaws)
				{
					List<RawBar> bcbs = box.GetRaws(RawsMode.Joint);
					if (bcbs.Contains(rw))
					{
						jntcube.Add(rw);
						break;
					}
				}
			}
			if (jntcube.Count != 0)
			{
				ToolStripMenuItem ts = new ToolStripMenuItem("一括変換");
				MenuRM.StatesChange(ts.DropDownItems, jntcube);
				cms.Items.Add(ts);
			}

			//セレクトされた要素が直下にあるか調べる
			List<RawBar> summery = new List<RawBar>();
			// A second pass picks selected items that are themselves boxes of this table, for the
			// head-level bulk conversion.
			foreach (var rw in slc)
			{
				if (JoinRaws.Contains(rw)) summery.Add(rw);
			}
			if (summery.Count != 0)
			{
				ToolStripMenuItem ts = new ToolStripMenuItem("一括ヘッド変換");
				MenuRM.StatesChange(ts.DropDownItems, summery);
				cms.Items.Add(ts);
			}
		}
		#endregion
	}
}
