/*
 * Joint_Row_ForDual is the base for rows placed in a DualLine. It lazily creates a Compo_ForDual
 * and reports its parent's line mode. It maps a table row to one of its own children, shifted by
 * the parent's PrimeRow, and uses that mapping both to fill ImageLines and to hit-test.
 * Tray_ForDual is a row that accepts any raw. It starts with one Line_ForDual, and its menu adds
 * lines at the top and background cubes at the bottom.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using IceTray.Act;
using IceTray.Freeze;




namespace IceTray.Raws.Joint.Table {

internal abstract class Joint_Row_ForDual :JointRaw_Row {
	//----------------------------
	
	protected override bool IsCrossGetAddPos {
		get { return true; }
	}


	//=============================
	// 継承

	/// <summary>SideJoin 用しかない　コンポーネント</summary>
	public override CompoLine Compo {
		get {
			// Created on first use and then reused, so each row has one component.
			if (compo == null) {
				compo = new Compo_ForDual(this);
			}

			return compo;
		}
	}

	//=============================


	/// <summary>父を有りの値で</summary>
	protected DualLine ParentDualLine {
		get {
			DualLine d = Parent as DualLine;
			
			// Throws when the parent is not a DualLine.
			if (d == null) { throw new Exception(); }

			return d;
		}
	}



	/// <summary>親の モード</summary>
	public LineMode ParentLineMode {
		get {
			// A row with no parent reports Unknown; a parent that is not a DualLine throws.
			if (Parent == null) { return LineMode.Unknown; }

			DualLine d = ParentDualLine;
			return d.LineMode;
		}
	}
	//=============================

	/// <summary>下線ラインにセットする</summary>
	public virtual void ImageLineSet(int row, ImageLine line, bool isCompo) {
			

		//-----------
		// ちゃんとセット
			
		if (isCompo) {
			// The compo row receives only the component.
			line.ImageAddJoin(this.Compo);
			return;
		}
				
		//-----------

		bool isSet = false;
			
		List<RawBar> fulls = FullRaws;

		RawSearchInfo info = RSInfo(true);

		// The converted index then selects from FullRaws.
		int tRow = RowConvert(row, info);
		// Both failure codes, -1 and -2, are below 0, so either one leads to a phantom filler.
		if (-1 < tRow) {
			
			RawBar rw = fulls[tRow];
			line.ImageAddJoin(rw);
				
			//-----------------

			if ( rw.Len < this.Len ) {


				// A raw shorter than this row is padded. If this Len is 6 and the raw's Len is 4,
				// a phantom of length 2 follows it.
				__PhantomCubeSet(line, Len - rw.Len);
			}

			//-----------------
				
			isSet = true;
		}
			
		//-----------
		if ( !isSet ) {
			__PhantomCubeSet(line);
		}
		
	}

	//--------------------



	//---------------------------
	
	protected void __PhantomCubeSet( ImageLine line , int len = 0 ) {

		PhantomCube ph = new PhantomCube(this);
		// A len of 0 skips SetLen, so the phantom keeps using its parent's length.
		if ( len > 0 ) {
			ph.SetLen(len);
		}
		
		line.ImageAddJoin(ph);
	}

	//=============================
		
	protected override MapPoint MapSearch(Point p, RawSearchInfo info) {
		//------------------

		int pD1 = p.Y;

		// The Y coordinate is treated as a table row and mapped to a child row; X is passed on as
		// the content position.
		int row = RowConvert(pD1, info);

		Point pD2 = new Point(row, 0);

		int tr = p.X;


		//--------------

		MapPoint m = new MapPoint(MapName.Content);

		m.FromContentPoint(SideJoin, pD2, tr);
		return m;
			
	}
		
		
	/// <summary>
	/// The compo row passes through unchanged. Any other row is lowered by one, then lowered again
	/// by how far PrimeRow + 1 exceeds the child count. The result gives -1 when below 0 and -2
	/// when past the last child; otherwise the one is added back. For example, with CompoRow 0, two
	/// children and PrimeRow 3, the shift is 2. Row 3 maps to 1, row 2 gives -1 and row 5 gives -2.
	/// </summary>
	int RowConvert(int row , RawSearchInfo info) {

		//----------------------

		if ( row == this.CompoRow ) {
			return row;
		}
		
		//-------------

		bool decrement = true;

		if ( decrement ) {
			row -= 1;//0 がコンポーネント
		}
			
		//----------------

		int pr = PrimeRow;
		
		//--------------

		if ( pr + 1 > JoinRaws.Count ) {
			int disp = pr + 1 - JoinRaws.Count;
				
			row -= disp;
		}
			
		//-----------


		if ( row < 0 ) {
			return -1;
		}

		//------------
			
		if ( JoinRaws.Count -1 < row ) {
			return -2;
		}

		//--------------

		if ( decrement ) {
			row += 1;//0 がコンポーネント
		}

		//--------------
			
		return row;
	}

	//------------------------

	int PrimeRow {
		get {
			// Reads PrimeRow from the parent, so this requires the parent to be a DualLine.
			DualLine d = Parent as DualLine;
			
			return	d.PrimeRow;
		}
	}
	//--------------------------------

	

}

//===============================
/// <summary>DualLine 用のトレイ</summary>
internal class Tray_ForDual :Joint_Row_ForDual {

	public override bool IsParentOpenUse {
		get { return true; }
	}

	//--------------------

	protected override bool RawCheck(RawBar rw) {
		// Any raw may be added to this tray.
		return true;
	}

	//--------------------

	public Tray_ForDual() {
		// A new tray starts with one Line_ForDual.
		AddJoinn(new Line_ForDual());
	}

	public Tray_ForDual(List<RawBar> raws) {
		foreach ( RawBar rw in raws ) {
			AddJoinn(rw);
		}
	}

	//--------------------

	public override void CompoMenusAdd(ContextMenuStrip cms, int f) {
		__AddRaws(cms);

		cms.Items.Add(new ToolStripSeparator());
	}

	private void __AddRaws(ContextMenuStrip cms) {

		ToolStripMenuItem tsm1 = new ToolStripMenuItem("ライン追加");

		tsm1.Click += (a, b) => {
			// New lines go to the top of the tray.
			ActRigger.AddTop(this, new Line_ForDual());
		};

		cms.Items.Add(tsm1);

		//----------------

		ToolStripMenuItem tsm2 = new ToolStripMenuItem("ＢＧ追加");

		tsm2.Click += (a, b) => {
			// Background cubes go to the bottom.
			ActRigger.AddBottom(this, new Cube_ForDual());
		};

		cms.Items.Add(tsm2);
	}
}
}
