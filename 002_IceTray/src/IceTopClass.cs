using System.Drawing;

namespace IceTray {
	///<summary>操作するモードの指定・及び種類</summary>
	public enum Para {
		/**<summary>X座標</summary>*/	X,
		/**<summary>Y座標</summary>*/	Y,
		/**<summary>アクティブ状態</summary>*/	Active,
		/**<summary>動作状態</summary>*/	Work,
		/**<summary>座標 X,Yの同時操作</summary>*/	Point,
		/**<summary>揺れ 幅,高さの同時操作</summary>*/	Size,
		/**<summary>動作・編集 全てのモード</summary>*/	Operate,
		/**<summary>マウスが乗っているか判定。</summary>*/	MouseOn,
		/**<summary>描画範囲にいるか判定(Inside)</summary>*/	CubeActive,
		/**<summary>マウスで操作できるか</summary>*/	Open,
		/**<summary>操作モードでない</summary>*/	None,
	}

	///<summary>操作する対象を指定するフラグ</summary>
	public enum IceTopElm {
		/**<summary>専用フォーム</summary>*/	TopForm,
		/**<summary>素材関連</summary>*/	TopRaw,
		/**<summary>トレイの操作(Root以外)</summary>*/	TopTray,
		/**<summary>View関係</summary>*/	TopView,
		/**<summary>フリーズ衝突</summary>*/	TopFree,
		/**<summary>過去のデータ</summary>*/	TopUndoTank,
	}

	///<summary>編集状態を再描画そのたを連絡で操作する</summary>
	public enum IceTopOpr {
		/// <summary>
		/// Zero means no operation; Inval is 1 and ReLoad is 2.
		/// </summary>
		None	=0,
		/**<summary>ForAllに使う</summary>*/	Inval,
		ReLoad,
		/// <summary>
		/// WithCheck is a single high bit, so the next members follow it: InvalWithCheck is 0x81
		/// and ReloadWithCheck is 0x82.
		/// </summary>
		WithCheck	=0x80,
		/// <summary>
		/// Equals Inval (1) with the 0x80 bit set; masking off 0x80 gives back Inval.
		/// </summary>
		InvalWithCheck,
		ReloadWithCheck
	}
}
