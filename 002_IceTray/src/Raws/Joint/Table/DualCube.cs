/*
 * Row types that live inside a DualLine. DualCube is a Joint_Row_ForDual that holds Cube_ForDual
 * children and its own frame length, and it offers different menus when open and when closed.
 * Line_ForDual always reports itself open, starts with MainCube children and adds an erase entry
 * to its menu. Cube_ForDual is a cube that uses its parent's length and offers length-change and
 * erase menus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using IceTray;
using IceTray.Files;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.OnView;
using IceTray.Rawser;
using IceTray.Act;




namespace IceTray.Raws.Joint.Table {
//===============================
#region ***** 親オブジェクト　の派生　******
//===============================

internal class DualCube :Joint_Row_ForDual {

	//----------------------------
	// CutTagset じゃないが Tagsetしちゃだめんぽ
	
	protected int frame = 2;

	//----------------------------


	//====================================
	#region ***** Len *******

	//====================================
	
	public override int Len {
		get {
			return frame;
		}

		set {
			// The length is clamped to at least 1, so setting 0 or -5 stores 1. LenHeightChange
			// then recomputes the height.
			int n = Math.Max(1, value);
			frame = n;
			
			LenHeightChange(this);
		}
	}

	#endregion
	//====================================



	//----------------------
	// Dual は 全部　開いてる

	public override bool IsParentOpenUse {
		get { 
			// A DualCube always counts as open for its parent.
			return true;
		}
	}

	//--------------------

	protected override bool ReadReverse {
		get {
			return true;
		}
	}

	//--------------------

	public override bool OneCubePakkage {
		get {return true;}
	}

	//--------------------

	public override bool ReadFromUnderUnder {
		get { return false; }
	}

	//-------------------------------
	//***** アイテム分別 ******

	protected override bool RawCheck(RawBar rw )  {
		//--------------------------------
		// コンポーネント は　true じゃないといけない

		if (rw.GetType() == typeof(Cube_ForDual)) {
			return true;
		}

		return false;
	}



	//====================================
	#region ***** コンストラクタ *******
	//====================================

	public DualCube()			: this(1) { }
	/// <summary>
	/// Adds num cubes; the parameterless constructor adds one. With num 0 there are no children,
	/// and IsOneCube would then throw.
	/// </summary>
	public DualCube(int num) {
		for ( int i = 0 ; i < num; i++ ) {
			AddJoinn(new Cube_ForDual());
		}
	}
	#endregion
	//====================================

	

	#region ***** メニュー *******
	//==================
	

	public override void CompoMenusAdd(ContextMenuStrip cms, int f) {
		//---------------- 
		
		if (Open) {
			// When open, offers to add a cube; when closed, the length-change menu is offered
			// instead.
			ToolStripMenuItem tsm = new ToolStripMenuItem( "キューブ追加" );
			cms.Items.Add(tsm);
			
			tsm.Click += ( a , b ) => {
				ActRigger.AddBottom(this, new Cube_ForDual());
			};
		}
		else {
			
			MenuRM.LenChange(cms, this);
		}

		//----------------
	
		cms.Items.Add(new ToolStripSeparator());

		//----------------
	
		ToolStripMenuItem tsm2 = new ToolStripMenuItem("変換");
		
		// Fills the "変換" submenu with state changes for this cube.
		MenuRM.StatesChange(
			tsm2.DropDownItems, this);

		cms.Items.Add(tsm2);

		//----------------
	
		cms.Items.Add(new ToolStripSeparator());

	}
	#endregion

	#region ***** ＯｎｅＣｕｂｅ *******
	//=======================================


	/// <summary>一つのキューブ か</summary>
	public bool IsOneCube {
		get {
			
			// More than one child gives false and exactly one gives true; no children throws.
			if (JoinRaws.Count > 1) { return false; }
			if (JoinRaws.Count == 1) { return true; }

			throw new Exception();
		}
	}

	//======================

	public bool IsOneCubeAndNormal {
		get {
			if (IsOneCube) {
				
				// The single child qualifies only when it is normal and its Pos.IsNotD is false.
				RawBar rw = JoinRaws[0];
				
				//--------------
				// ノーマル以外は 論外

				if (rw.IsNormal == false) { return false;}
				
				//--------------------

				if (rw.Pos.IsNotD) { return false; } 
				
				//-------------
				
				return true;
			}
			
			return false;
		}
	}
	#endregion




}
#endregion

//===============================
#region ***** DualLine の ライン より上 ******

internal class Line_ForDual :NewLine
{
	//--------------------------------

	/// <summary>ノンオープン なのにオープン</summary>
	public override bool Open
	{
		// Always reports open; the setter discards the value.
		get { return true; }
		set { }
	}


	//---------------------------

	public Line_ForDual()
		: this(3)
	{ }

	/// <summary>
	/// Builds on base(0), then adds count MainCube children; the default count is 3.
	/// </summary>
	public Line_ForDual(int count)
		: base(0)
	{
		for (int i = 0; i < count; i++)
		{
			AddJoinn(new MainCube());
		}
	}
	#region ***** メニュー *******

	public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
	{
		base.ContMenusAdd(cms, p, mode);
		// Adds an entry that erases this line from its parent, labelled as line deletion.
		MenuRM.Erase(cms, Parent, this, "ライン削除");
	}

	/// <summary>
	/// Empty override, so this line adds no selection menu.
	/// </summary>
	protected override void MenuAdd_Selected(ContextMenuStrip cms)
	{
		
	}

	#endregion

}
#endregion

//===============================
#region ***** DualLine の Cube ******

internal class Cube_ForDual :CubePrime
{
	public Cube_ForDual() { }

	//---------------------------

	/// <summary>Element が使えるか</summary>
	public override bool IsParentLenUse
	{
		// This cube always uses its parent's length.
		get { return true; }
	}

	//-----------------------------
		
	public override void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode)
	{
		base.ContMenusAdd(cms, p, mode);

		cms.Items.Add(new ToolStripSeparator());

		MenuRM.LenChange(cms, this);

		//-----------
		
		cms.Items.Add(new ToolStripSeparator());

		// Adds an erase entry that removes this cube from its parent.
		MenuRM.Erase(cms, Parent, this);

	}


}
#endregion

}
