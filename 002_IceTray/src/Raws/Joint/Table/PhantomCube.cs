/*
 * Empty filler cube that goes into an ImageLine where a Joint_Row_ForDual has no raw for a row, or
 * where its raw is shorter than the row. SetLen with a positive count fixes Len at that count and
 * stops the cube from using its parent's length. Otherwise Len falls back to the base value.
 */
using System.Windows.Forms;

using IceTray.Freeze;
using IceTray.Act;

using IceTray;
using IceTray.Raws;
using IceTray.Files;



namespace IceTray.Raws.Joint.Table {
//=============================
/// <summary>仮のパッケージ</summary>
internal class PhantomCube : CubePrime {
	public PhantomCube(RawBar parent) {
		// Marked empty; Parent is set directly without adding the cube to the parent's children.
		IsEmpty = true;
		Parent = parent;
	}

	//======================
	
	/// <summary>Element が使えるか</summary>
	public override bool IsParentLenUse {
		get { 
			if ( useLen ) {	return false; }
			
			//-------

			return true;
		}
	}

	//=========================
	#region // Len //
	//=========================

	/// <summary>ｆ</summary>
	 public override int Len {
		get { 
			if ( useLen ) {
				return frame;

			}
			else {
				return base.Len;
			}
		} 
		// The setter discards values, so Len changes only through SetLen.
		set {
		} 
	}

	int frame;

	bool useLen;

	public void SetLen(int f) {

		
		// Zero or a negative count clears useLen, so Len returns to the base value and the parent
		// length is used again.
		if ( f > 0 ) {
			useLen = true;
		}
		else {
			useLen = false;
		}
		
		frame = f;
	}


	#endregion

}
 }
