/*
 * Declares enumerations for undo kinds, directions, border combinations and placement flags.
 */
namespace GeneralO {
	public enum UndoPtrn{
		ColorSet,
		HeadName,
		LineInsert,
		LineDelete,
		LineMove,
		UnKnown,
	}
	public enum VectPtn{
		None,
		Left,
		Right,
		Top,
		Bottom,
		LT,RT,LB,RB
	}
	public enum BordPtn{
		All,//0
		None,//1
		
		Left,
		Top,
		Right,//4
		Bottom,
		
		LT,
		RT,
		LB,
		RB,
		
		LR,
		TB,
		
		LTR,
		TRB,
		RBL,
		BLT,
	}
	/// <summary>
	/// 木構造を作る為の配置ポインターのでーたー
	/// Left.
	/// </summary>
	public enum SetPtn{Right = 1,Left = 17,Bottom = 2,Top = 34,
		/// <summary>
		/// Left is Side plus SideRev (1+16=17) and Top is Vert plus VertRev (2+32=34); VertFit and
		/// SideFit reuse 1 and 2.
		/// </summary>
		Side = 1,Vert = 2,VertFit = 1,SideFit = 2,
		SideRev = 16,
		VertRev = 32,None = 0}
}
