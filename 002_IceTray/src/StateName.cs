/*
 * Bit flags for the edit state. Nomal is 0, so HasFlag(Nomal) is true for every value, and
 * EmptyCross equals 0x12.
 */
using System;

namespace IceTray {
	///<summary>エディット状態の保持・判定することが仕事</summary>
	[Flags]
	internal enum StateName{
		/// <summary>ダメージとかの影響を受けていない</summary>
		Nomal	=0,
		/// <summary>見えにくい(ダメージ点滅・アウター等)</summary>
		InVisivle =1,
		/// <summary>クロス部分にいる・クロス関係に関わってする</summary>
		Cross	=2,
		/// <summary>空地にいる</summary>
		Empty	=0x10,
		/// <summary>先頭にする</summary>
		IsLeft	=0x80,
		EmptyCross = Empty | Cross,
		EmptyIsLeft = Empty|IsLeft
	}
}
