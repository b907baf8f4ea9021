/*
 * Fills in how joint items collect output data. A side-joined frame is checked against cross-fade
 * line tables. A cross frame mixes two other frames of this item with separate alphas, and a
 * left-line frame takes one other frame. Any other frame takes the child under it through
 * DataCollect_Junction. Stacked items collect either every child from back to front or only the
 * child under the point, and a CompoLine hit expands to all children. Cross-fade lines and item
 * numbers are also drawn here.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using IceTray.Act;
using IceTray.Images;
using IceTray.Freeze;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceDatas;

namespace IceTray.Raws.Joint
{
	abstract class JointRaw_Plus : JointRaw
	{
		protected override void DataCollect_Side( int f, int row,
			List<IceData> Bank, CollectMode mode )
		{
			// The junction result is gathered up front but only reaches Bank on the normal path.
			var dList = new List<IceData>();
			DataCollect_Junction( f, row, dList, mode );

			bool[] crossLine, leftLine, viewLine;
			CrossFade.GetCheckLens( this, row, out crossLine, out leftLine, out viewLine );

			// crossLine //
			if ( crossLine[ f ] ) {
				DataCollect_CrossHit( crossLine, viewLine, f, row, Bank, mode );
				return;
			}

			// leftLine //
			else if ( leftLine[ f ] ) {
				DataCollect_LeftHit( leftLine, viewLine, f, row, Bank, mode );
				return;
			}

			// normal //
			else Bank.AddRange( dList );
		}

		void DataCollect_CrossHit( bool[] CrossLine, bool[] ViewLine, int f, int row,
			List<IceData> Bank, CollectMode mode )
		{
			bool bUse; int bFrom; int bInd;
			CrossFade.InSideCrossCheck(
				CrossLine, ViewLine, f, true, true, out bUse, out bFrom, out bInd, Len );

			if ( bFrom == f ) {
				// InSideCrossCheck 連続クロスバグ回避

				return;
			}
			
			bool aUse; int aInd; int aFrom;
			CrossFade.InSideCrossCheck(
				CrossLine, ViewLine, f, false, true, out aUse, out aInd, out aFrom, Len );

			// CrossRatio gets bInd for the after frame and aFrom for the before frame, both
			// against their sum wide. For example, bInd 2 and aFrom 3 give wide 5.
			int wide = bInd + aFrom;
			if ( ! bUse && ! aUse ) return;
			
			// print //
			var useVerMode = ( mode.IsOutPut ) ? IceParam.UseCrossVerB_OutPut : IceParam.UseCrossVerB_View;

			// With the cross-version flag for output or view set, both frames go into one ViewBank
			// that is added to Bank as a single item. Otherwise they go straight into Bank.
			var vbank = new ViewBank();
			var vb = useVerMode ? vbank.Datas : Bank;
			
			// These flags make the recursive calls skip line positions unless IsCrossGetAddPos
			// applies.
			mode.NotLinePos = true;
			mode.CrossGet = true;
			
			if ( aUse ) {
				var alpha = CrossFade.CrossRatio( mode.OutPut_Center, bInd, wide, false, f, this );
				
				var pos = Pos.Default;
				pos.PrimeAlpha = alpha;

				DataCollect( aInd, row, vb, null, mode );
				vb.Add( new PosData( pos ) );
			}
			
			if ( bUse ) {
				var alpha2 = CrossFade.CrossRatio( mode.OutPut_Center, aFrom, wide, true, f, this );
				
				var pos2 = Pos.Default;
				pos2.PrimeAlpha = alpha2;
				
				DataCollect( bFrom, row, vb, null, mode );
				vb.Add( new PosData( pos2 ) );
			}
			
			if ( useVerMode ) Bank.Add( vbank );
		}
		
		void DataCollect_LeftHit( bool[] LeftLine, bool[] ViewLine, int f, int row,
			List<IceData> Bank, CollectMode mode )
		{
			bool Lef_Use; int Lef_Ind; int Lef_From;
			CrossFade.InSideCrossCheck(
				LeftLine, ViewLine, f, false, true, out Lef_Use, out Lef_Ind, out Lef_From, Len );

			if ( Lef_Ind == f ) {
				// InSideCrossCheck 連続クロスバグ回避

				return;
			}
			
			// print //
			if ( Lef_Use ) {
				mode.NotLinePos = true;
				mode.CrossGet = true;

				DataCollect( Lef_Ind, row, Bank, null, mode );
			}
		}
		
		protected override void DataCollect_Row( int f, int row,
			List<IceData> Bank, CollectMode mode )
		{
			if ( mode.AllGet ) {
				__AllGet_Row( f, Bank, mode );
			}
			else DataCollect_Junction( f, row, Bank, mode );
		}

		protected void __AllGet_Row( int f, List<IceData> Bank, CollectMode mode )
		{
			// All, Blockのみチェック
			// Outputは常に通るのでここでチェック
			if ( mode.AllGetBlock ) return;
			mode.AllGet = true;

			// Children are collected from last to first, skipping CompoLine. Each uses row 0, with
			// its frame made local by its PreFrame.
			var rws = FullRaws;
			for ( int i = 0 ; i < rws.Count ; i++ ) {
				var back = rws.Count - 1 - i;
				var rw = rws[back];
				if ( rw is CompoLine ) continue;
				rw.DataCollect( f - rw.PreFrame, 0, Bank, null, mode );
			}
		}

		protected void __AllGet_Table( int f, List<IceData> Bank, CollectMode mode )
		{
			// All, Blockのみチェック
			// Outputは常に通る
			if ( mode.AllGetBlock ) return;
			// Blocking further all-gets keeps nested rows from expanding again, and the full list
			// includes hidden rows. Rows run from last to first.
			mode.AllGet = false;
			mode.AllGetBlock = true;
			mode.VirtualFull = true;

			int count = RawRowAnalyze.RowCount( this, true );
			for ( int i = 0 ; i < count ; i++ ) {
				int row = count - 1 - i;
				DataCollect_Side( f, row, Bank, mode );
			}
		}

		protected virtual void DataCollect_Junction( int frame, int row,
			List<IceData> Bank, CollectMode mode )
		{
			var isTray = this is MainTray;
			var virtualFull = mode.VirtualFull;
			
			var info = RSInfo( virtualFull, isTray, true );
			var info2 = MapSearch( new Point( frame, row ), info );
			
			bool sideOrRow = info2.SideOrRowIn( SideJoin );
			if ( ! sideOrRow ) return;

			int ind = info2.GetIndex( SideJoin );
			frame = info2.Frame;
			row = info2.Row;

			var sts = virtualFull ? FullRaws : ViewRaws;
			// An index outside the list adds nothing. A CompoLine hit collects all children once
			// and then sets AllGetBlock.
			if ( GeneralO.Extend_Once.IndexContains( sts, ind ) ) {
				var rw = sts[ ind ];
				if ( rw is CompoLine ) {
					if ( ! mode.AllGetBlock ) {
						__AllGet_Row( frame, Bank, mode );
						
						mode.AllGetBlock = true;
					}
				}
				else {
					rw.DataCollect(
						frame - rw.PreFrame, row, Bank, null, mode );
				}
			}
		}

		#region ContentDraw

		public override void ContentDraw( Graphics g, Rectangle map, Size sp )
		{
			base.ContentDraw( g, map, sp );
			
			// Cross-fade lines are drawn only from MainTray, which walks down stacked children to
			// each side-joined item.
			if ( this is MainTray ) __CrossFadeLineDraw( g );
			if ( IsNumberDraw ) _NumbersDraw( g );
		}

		void __CrossFadeLineDraw( Graphics g )
		{
			if ( SideJoin ) {
				for ( int row = 0 ; row < RowCount ; row ++ ) {
					var info = RSInfo( false );
					info.ForCrossLine = true;
					var cross = GetCrossRaws( row, info );
					
					CrossFade.ContentDraw_CrossDraw( cross, g );
				}
			}
			else {
				foreach ( var raw in ViewRaws ) {
					if ( raw is JointRaw_Plus )
						( (JointRaw_Plus)raw ).__CrossFadeLineDraw( g );
				}
			}
		}
		
		protected virtual bool IsNumberDraw {
			get {
				return SideJoin;
			}
		}
		
		void _NumbersDraw( Graphics g )
		{
			var rws = GetRaws( RawsMode.Read );
			
			for ( int i = 0 ; i < rws.Count ; i ++ ) {
				var raw = rws[i];
				// Items that are not counted, and open items other than JointRaw_Row, get no
				// number.
				if ( ! raw.ReadCount ) continue;
				if ( raw.Open && ! ( raw is JointRaw_Row ) ) continue;
				
				int num = raw.Number;
				
				// Zero means no own number. One is then computed from the list and drawn gray, but
				// only when GrayNumbersDraw is set.
				if ( num == 0 ) {
					if ( IceParam.GrayNumbersDraw ) {
						num = DtCollect.NumberCheck( rws, i );
						
						CCDraw.NumberDraw( g, raw.ContRect,
							num, Color.FromArgb( 180, 180, 180 ) );
					}
				}
				else CCDraw.NumberDraw( g, raw.ContRect, num, Color.Black );
			}
		}
		
		#endregion
	}
}
