/*
 * Component line for a Joint_Row_ForDual parent. Its height follows the parent's open state and
 * the DualLine mode. Its content is drawn with an alpha and colour chosen from whether a DualCube
 * parent is open and holds a single cube.
 */
using System;
using System.Drawing;

using IceTray.Files;
using IceTray.Act;


namespace IceTray.Raws.Joint.Table {
//===============================
#region ***** 用のコンポ ******
//===============================

/// <summary>Cube_ForDual 用のコンポ</summary>
internal class Compo_ForDual :CompoLine
{
	public Compo_ForDual(RawBar rw)
		: base(rw)
	{}

	//-----------------------
	#region ***** Camera *******

	//-----------------------

	private Joint_Row_ForDual ParentForDual
	{
		get
		{
			Joint_Row_ForDual d = Parent as Joint_Row_ForDual;
			if (d == null)
			{
				// Throws when the parent is not a Joint_Row_ForDual, so CubeH fails for any other
				// parent.
				throw new Exception();
			}
			return d;
		}
	}

	//-----------------------

	/// <summary>長さを取得　LenW と同じ　横にしか伸びない</summary>
	protected override int CubeH
	{
		get
		{
			Joint_Row_ForDual d = ParentForDual;
			
			// Returns 20 when the parent is open and the mode is anything but Single, including
			// Unknown. It returns 30 when the parent is closed or the mode is Single.
			if ( d.Open 
				&&	d.ParentLineMode != LineMode.Single  )
			{
				return 20;
			}

			return 30;
		}
		set { base.CubeH = value; }
	}
	#endregion


	//---------------------------
	
	/// <summary>内容描画</summary>
	public override void ContentDraw(Graphics g, Rectangle map, Size sp)
	{
		// Parents that are not a DualCube, such as Tray_ForDual, fall through to alpha 255. An
		// open DualCube with one cube draws faint at 50. A closed DualCube whose only cube is
		// normal draws at 255 in black.
		DualCube d = Parent as DualCube;
		if (d != null)
		{
			if (d.Open)
			{
				if (d.IsOneCube)
				{
					ContentDraw_Compo(g, map, 50);
					return; //１つの場合だけ濃く
				}
			}
			else
			{
				if (d.IsOneCubeAndNormal)
				{
					ContentDraw_Compo(g, map, 255, Color.Black);
					return;  //ノーマルだけ　開いてないと色変更)
				}
			}
		}

		ContentDraw_Compo(g, map, 255);
	}

}

#endregion
}
