/*
 * Small int-backed enums grouped into nested namespaces. Members are numbered from 0 in
 * declaration order unless a value is given, so inserting or reordering members shifts their
 * numbers. Only StartRunForms and ViewReflect are declared public, and the rest default to
 * internal.
 */
using System;
using System.ComponentModel;

namespace IceTray
{
    namespace Datas
    {
        enum OutPutMode : int{
            Normal	,
            Non		,
            Each	,
        }
    }
    namespace Files
    {
        enum SaveType : int
        {
            Word	,
            Head	,
            End		,
            OldEnd	,
            State	,
        }
        /// <summary>
        /// フォーム関係局所的な操作に繋がる。
        /// </summary>
        public enum StartRunForms : int
        {
            /// <summary>Forms.Parts.RootForm[既存]</summary>
            Ice		,
            /// <summary>Forms.PalletViewForm</summary>
            Pallet	,
            /// <summary>起動できるフォーム無し。正規の判定。</summary>
            None	,
            /// <summary>フォームオブジェクトがnullでなかった時のエラー</summary>
            Error	,
        }
    }
    namespace Raws.Joint.Table
    {
        enum LineMode : int{
            Single	,
            Table  	,
            Dual	,
            Unknown	,
        }
    }
	namespace OnView.Rects{
		enum PoprtMode:int{
			None	,
			Ready	,
			Point	,
			PointAll	,
			PointWidth	,
			PointHeight	,
			Zoom	,
			ZoomAll	,
			Alpha	,
			AlphaAll	,
			light	,
			last	,
		}
	}
	namespace Freeze{
		enum MapName:int{
			Content	,
			Compo	,
			Head		,
			Top		,
			None	,
			Quest	,
		}
	}
	namespace Rawser{
		enum RawsMode:int{
			Joint			,
			All			,
			PreRead		,
			Read			,
			Selected		,
			Views			,
			OutPutEach	,
			Cross		,
		}
	}
	namespace Act{
		enum ActClass:int{
			Undo	,
			Redo	,
		}
		enum ActPtn:int{
			Len	,
			PreFrame	,
			Add		,
			Rem		,
			State	,
			Other	,
			Error	,
		}
	}
	namespace OnView{
		enum OnViewMode:int{
			None	,
			RawPos	,
			ViewPos	,
			Center	,
			Serect	,
		}
        /// <summary>
        /// Pins Freeze, Sc and Through to 0, 1 and 2, the same numbers they would get by default,
        /// so reordering the members cannot change their values.
        /// </summary>
        public enum ViewReflect : int{
            Freeze  =0,
            Sc      =1,
            Through =2,
        }
	};
    
	enum RawsData:int{
			Bank	=0,
			AddPos	,
			NearView,
			Load	,
			/// <summary>
			/// Advanced only hides the member from editor completion lists by default and leaves
			/// its value unchanged, which is 4, counting Bank 0, AddPos 1, NearView 2 and Load 3.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Advanced)]	OutData,
			PosString	,
			ViewCenter	,
			[EditorBrowsable(EditorBrowsableState.Advanced)]	ViewSerect	,
			[EditorBrowsable(EditorBrowsableState.Advanced)]	ViewOutSize	,
        };
}
