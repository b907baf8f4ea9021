/*
 * A table line whose children are Joint_Row_ForDual rows, such as DualCube and Tray_ForDual.
 * SubLinesCreate turns those children into SubJoins, one ImageLine per table row. Each child adds
 * its compo, its raw for that row, or a phantom filler, and layout and cross-row search then work
 * on SubJoins rather than on the children. When closed, only the ImageLine for CompoRow is used.
 * SubJoins starts empty, so SubLinesCreate must run before _Set_ChildConts or GetCrossRaws index
 * into it. LineMode and PrimeRow both change the height. PrimeRow is saved and loaded. The header
 * menu offers opening, adding items, switching the line mode and moving the prime row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using IceTray;
using IceTray.Raws;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.Act;
using GeneralO;
using IceTray.Files;
using IceTray.Files.Out;



namespace IceTray.Raws.Joint.Table
{
	//===============================
	#region ***** DualLine ******

	internal class DualLine :JointRaw_Table
	{
		//================================
		#region *** 基本情報 ***
		//================================
		List<RawBar> SubJoins = new List<RawBar>();

		/// <summary>
		/// New lines start in Dual mode.
		/// </summary>
		LineMode lineMode = LineMode.Dual;

		/// <summary>
		/// Stored as a byte; the public property launders values on both read and write.
		/// </summary>
		byte primeRow = 0;
		
		public LineMode LineMode {
			get { return lineMode; }
			// Changing the mode also forces the line open and recomputes its height.
			set { 
				lineMode = value;
				open = true; 
				LenHeightChange(this);
			}
		}


		public int PrimeRow {
			get {
				// Each read passes the stored value through PrimeRowLaundering before returning
				// it.
				int n = PrimeRowLaundering(primeRow);
				return n;
			}
			set {
				// The value is laundered before the byte cast, then the height is recomputed.
				primeRow = (byte)PrimeRowLaundering(value);
				LenHeightChange(this);
			}
		}
		

		//================================
		

		public override string HeadName { get { return "LineD"; } }

		//================================

		protected override bool RawCheck(RawBar rw) {

			// An "is" test, so any subclass of Joint_Row_ForDual is accepted.
			if (rw is Joint_Row_ForDual) {
				return true;
			}

			return false;
		}

		//================================

		internal override RawBar GetDefaultRaw() {
			return new DualCube();
		}
		#endregion

		//================================
		#region ***** コンストラクタ ******
		//================================

		public DualLine() {

			// A new line starts with three DualCube rows.
			AddJoinn(new DualCube());
			AddJoinn(new DualCube());
			AddJoinn(new DualCube());

		}

		//================================

		/// <summary>src なしの　コンストラクタ</summary>
		public DualLine(List<RawBar> raws) {

			foreach (RawBar rw in raws) {
				AddJoinn(rw);
			}
		}
		#endregion

		//====================
		// 下の行作成

		public void SubLinesCreate() {

			// SubJoins is rebuilt from scratch on each call and stays empty when there are no
			// children.
			SubJoins = new List<RawBar>();

			if (JoinRaws.Count == 0) { return; }

			int rows = RawRowAnalyze.RowCount(this, true);

			// 行数分生成

			for (int i = 0; i < rows; i++) {
				
				ImageLine li = new ImageLine();
				
				SubJoins.Add(li);

				// Only the row whose index equals CompoRow is flagged, so children add their compo
				// there and their own raws elsewhere.
				int compo = this.CompoRow;

				bool isCompo = i == compo;

				// Each child adds at least one item to this ImageLine, in child order. The cast
				// holds because RawCheck accepts only Joint_Row_ForDual.
				foreach( Joint_Row_ForDual rd in  JoinRaws ) {
					
					rd.ImageLineSet(i, li, isCompo);
				}

			}


		}



		#region ***** 書き込み *******
		//=============================
		
		protected override void Raw_Save_Each(StreamWriter sw , string path) {
		//=============================
			//----------------
			// PrimeRow

			if (PrimeRow != 0) {
				// Written only when nonzero; a file without the key loads with the default of 0.
				sw.WriteLine("PrimeRow");
				sw.WriteLine(PrimeRow.ToString());
			}
		}

		protected override void Raw_Load_Each(string st, StreamReader sr) {
			//----------------
			// primeRow

			if (st == "PrimeRow") {

				try {
					// A parse failure is swallowed and leaves the previous value. A parsed value
					// goes through the setter, so it is laundered and the height is recomputed.
					PrimeRow = int.Parse(sr.ReadLine());
				} catch {
				}
			}
		}
		#endregion



		#region ***** Content *******
		//=============================
		protected override void _Set_ChildConts(PointF draw, Size hole, Size sp, PointF zoom, int start, List<RawBar> raws, bool side) {

			// An open line lays out every ImageLine. A closed one lays out only the compo row,
			// which needs SubJoins to hold at least CompoRow + 1 entries. Side is always passed as
			// false.
			var rs =SubJoins;

			if (!Open) {
				
				int	a = CompoRow;
				List<RawBar>  cpr = new List<RawBar>() { SubJoins[a] };
				rs = cpr;
			}
			
			base._Set_ChildConts(draw, hole, sp, zoom, start, rs, false);

		}


		#region ***** 範囲内の列を取得 *******
		public override List<RawBar> GetCrossRaws(int row, RawSearchInfo info) {
			//--------------

			if (info.ForCrossLine && !Open) {
				// For a cross-line search on a closed line only row 0 is valid, and it maps to the
				// compo row's ImageLine.
				if (row != 0) { throw new Exception(); }
				int rw = CompoRow;
				return SubJoins[rw].ViewRaws;
			}

			//--------------
			
			if (GeneralO.Extend_Once.IndexContains(SubJoins, row)) {
				// A row accepted by IndexContains returns that ImageLine's visible raws; any other
				// row throws.
				RawBar rw = SubJoins[row];
				
				return rw.ViewRaws;					
			}		

			//--------------
			
			throw new Exception();
		}
		#endregion
		#endregion


		// 独自のメニュー


		#region ***** メニュー *******
		public override void HeadMenusAdd(ContextMenuStrip cms, int row, MenuOption mode) {
			//--------------
			// 編集ツール
			
			MenuRM.Open(cms, this);

			cms.Items.Add(new ToolStripSeparator());

			//---------------- アイテム追加

			__AddRaw(cms);
			// Adds the line-mode submenu.
			__LineMode(cms);
			
			//---------------- 表示行の上げ下げ

			if (Open) { 

				cms.Items.Add(new ToolStripSeparator());

				// The prime-row submenu is offered only while the line is open.
				__TargetRowChange(cms);
			}

			//---------------  

			cms.Items.Add(new ToolStripSeparator());

			//-------


			base.HeadMenusAdd(cms, row , mode);
		}



		//--------------------------------

		private void __AddRaw(ContextMenuStrip cms) {

			//----------------

			ToolStripMenuItem tsm1 = new ToolStripMenuItem("キューブ");
			
			tsm1.Click += (s, e) => {
				// Appends a new DualCube at the bottom.
				ActRigger.AddBottom(this, new DualCube()); };

			//----------------

			ToolStripMenuItem tsm2 = new ToolStripMenuItem("トレイ");

			tsm2.Click += (s, e) => {
				// Appends a new Tray_ForDual at the bottom.
				ActRigger.AddBottom(this, new Tray_ForDual()); };

			///----------------

			ToolStripMenuItem mn = new ToolStripMenuItem("アイテム追加");

			mn.DropDownItems.AddRange(new ToolStripItem[] { tsm1, tsm2 });
			
			//----------------

			cms.Items.Add(mn);

		}


		//--------------------------------


		/// <summary>表示列変更のメニュー</summary>
		private void __TargetRowChange(ContextMenuStrip cms) {

			ToolStripMenuItem ts = new ToolStripMenuItem("基本ラインの高さ");

			//-----------------
			// 上げる

			if (0 < primeRow) {

				// "Raise" is offered only when the stored primeRow is above 0.
				ToolStripMenuItem tsm1 = new ToolStripMenuItem("上げる");

				tsm1.Click += (a, b) => {
					// The line is reloaded after the change so the new layout shows.
					PrimeRow -= 1;
					IceAction.CommonReload(this);

				};

				ts.DropDownItems.Add(tsm1);
			}

			//-----------------
			// 下げる

			int n =  MaxItemRowCount;

			// "Lower" is offered while primeRow < MaxItemRowCount - 2. With MaxItemRowCount 5, it
			// appears for 0 to 2, so 3 is the highest value reached this way.
			if (primeRow < n - 2) {

				ToolStripMenuItem tsm2 = new ToolStripMenuItem("下げる");

				tsm2.Click += (a, b) => {
					PrimeRow += 1;
					IceAction.CommonReload(this);
				};

				ts.DropDownItems.Add(tsm2);
			}

			//-----------------

			if (0 != ts.DropDownItems.Count) {
				// The submenu is added only when it got at least one item.
				cms.Items.Add(ts);
			}
		}

		//----------------------------
		

		private void __LineMode(ContextMenuStrip cms) {
			
			ToolStripMenuItem ts = new ToolStripMenuItem("ラインモード");
			
			string[] strs = { "シングル", "デュアル", "テーブル" };

			// Labels pair with states by index. The loop runs over states, so items are made for
			// Single and Dual.
			LineMode[] states = new LineMode[] {
				LineMode.Single,
				LineMode.Dual
			};

			for (int i = 0; i < states.Length; i++) {
				// Copied into a local so each click handler keeps its own index.
				int index = i;
				
				var tsm2 = new ToolStripMenuItem(strs[index]);
			
				// Ticks the entry that matches the current mode.
				if (LineMode == states[index]) {
					tsm2.Checked = true;
				}
				
				tsm2.Click += (a, b) => {
					
					LineMode = states[index];
					// The tray is reloaded after the mode changes, so the compo row takes its new height.
					IceAction.CommonReload(this);
				};
				
				ts.DropDownItems.Add(tsm2);
			}

			cms.Items.Add(ts);

		}



		//----------------------------
		// 固有の選択メニュー

		protected override void MenuAdd_Selected(ContextMenuStrip cms) {
			// The batch-conversion submenu converts only the selected items that are CubePrime.
			List<RawBar> raws = GetRaws(Rawser.RawsMode.Selected);
			List<RawBar> rs = new List<RawBar>();
			
			foreach (RawBar rw in raws) {
				if (rw is CubePrime) {
					rs.Add(rw);
				}
			}

			if (raws.Count != 0) {
				cms.Items.Add(new ToolStripSeparator());

				var tsm = new ToolStripMenuItem("一括変換");
				
				MenuRM.StatesChange(tsm.DropDownItems, rs);

				cms.Items.Add(tsm);
			}
		}


		#endregion



	}
	#endregion








}
