/*
 * Base for containers whose children sit side by side along frames (SideJoin true) or are stacked
 * as rows (SideJoin false). Layout, hit-testing, key handling and data collection all branch on
 * SideJoin. MapSearch turns a point into a child index and a local position, which GetOperateRaw
 * and KeyDown use to reach the child under the point. DataCollect wraps the output between
 * SetUnder and SetViewTop and leaves per-mode collection to DataCollect_Side and DataCollect_Row
 * in subclasses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using IceTray.Freeze;
using IceTray.Images;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceDatas;

namespace IceTray.Raws.Joint
{
	abstract class JointRaw : JointPrime
	{
		protected bool open = true;

		public virtual bool SideJoin {
			get {
				return true;
			}
		}

		protected override bool IsLenStraight {
			get {
				return SideJoin;
			}
		}

		protected override bool IsRowCountStraight {
			get {
				return ! SideJoin;
			}
		}

		/// <summary>
		/// Precedence: a parent-driven state wins, then the own flag for openable items. A
		/// non-openable JointRaw_Row still counts as open, so its ViewRaws show all children.
		/// </summary>
		public override bool Open {
			get {
				if ( IsParentOpenUse ) return GetParent_Open();
				if ( Openable ) return open;
				if ( this is JointRaw_Row ) return true;
				return false;
			}
			set {
				if ( IsParentOpenUse && Parent != null ) Parent.Open = value;
				if ( Openable ) {
					open = value;

					// Selection moves with visibility: opening clears this item's flag and closing
					// clears every child's, so only what is shown stays selected.
					if ( value ) Selected = false;
					else {
						foreach ( RawBar rw in JoinRaws ) rw.Selected = false;
					}
				}
			}
		}

		#region Search

		public override List<RawBar> GetCrossRaws( int row, RawSearchInfo info )
		{
			var cross = new List<RawBar>();
			var sts = info.VirtualFull ? FullRaws : ViewRaws;
			
			// Side : not line
			// row : line
			if ( SideJoin ) {
				foreach ( var rw in sts ) {
					// In a table each child must itself be a JointRaw, searched with its own info;
					// any other child type throws.
					if ( IsTableLine ) {
						// Table
						var jrw = rw as JointRaw;
						if ( jrw == null ) throw new Exception();
						var info2 = jrw.RSInfo( info.VirtualFull );
						cross.AddRange( rw.GetCrossRaws( row, info2 ) );
					}
					else cross.Add( rw );
				}
			}
			
			// Side : line
			// row : not line
			else {
				// Stacked mode yields only the one child whose rows contain the given row; the row
				// offset in over is not used.
				int over;
				int ind = RawSrch.Row( sts, row, true, out over );
				var rw = sts[ ind ];
				cross.Add( rw );
			}
			
			return cross;
		}

		#endregion
		
		#region Content
		
		public override void ContenterSet(
			PointF draw, Size hole, Size sp, PointF zoom, int frame )
		{
			var hei = OldThisHeight( sp.Height );
			var hei2 = new Size( hole.Width, hei );
			
			base.ContenterSet( draw, hei2, sp, zoom, frame );
			
			// CoverRect grows by half a spacing on each side, scaled by zoom. With sp 10x20 and
			// zoom 1, it widens by 5 and grows taller by 10 per side.
			var rect = ContRect;
			rect.Inflate( (int)( sp.Width * zoom.X / 2f ),
				(int)( sp.Height * zoom.Y / 2f ) );
			CoverRect = rect;
			
			_Set_ChildConts( draw, hole, sp, zoom, frame, ViewRaws, SideJoin );
			_Set_MoveRects( draw, hole, sp, zoom, frame );
		}
		
		protected virtual void _Set_ChildConts( PointF draw, Size hole, Size sp,
			PointF zoom, int start, List<RawBar> raws, bool side )
		{
			var bace_x = draw.X;
			var bace_y = draw.Y;
			var wid = hole.Width;	// no strething
			
			foreach ( var rw in raws ) {
				// Side mode passes the same draw origin and advances only the start frame.
				// Children with Len 3 then 5, starting at 0, get starts 0 and 3.
				if ( side ) {
					rw.ContenterSet( draw, wid, sp, zoom, start );
					start += rw.Len;
				}
				else {
					// Stacked mode adds each child's PreFrame to the start and moves down by the
					// child's height plus one spacing, times zoom.
					var pos = new PointF( bace_x, bace_y );
					rw.ContenterSet( pos, wid, sp, zoom, start + rw.PreFrame );
					bace_y += ( rw.OldThisHeight( sp.Height ) + sp.Height ) * zoom.Y;
				}
			}
		}

		protected void _Set_MoveRects( PointF draw, Size hole, Size sp,
			PointF zoom, int zero )
		{
			// The move marker is a one-frame rectangle at frame zero minus one, or empty when
			// MoveRects says not to draw it.
			if ( MoveRects.IsMoveDraw( this ) ) {
				int zero1 = zero - 1;
				MoveRect = SetRect.GetContRectData(
					draw.X, draw.Y, hole.Width, hole.Height,
					sp.Width, zoom, zero1, 1 );
			}
			else MoveRect = Rectangle.Empty;
		}

		#endregion

		#region  Draw

		public override void ContentDraw( Graphics g, Rectangle map, Size sp )
		{
			foreach ( var rw in ViewRaws ) rw.ContentDraw( g, map, sp );
		}

		protected void _Draw_ChildConts( Graphics g, Rectangle map, byte alpha )
		{
			foreach ( var rw in ViewRaws ) {
				// A CompoLine draws itself with a fixed 10x10 spacing; other children become black
				// cubes at the given alpha.
				if ( rw is CompoLine ) {
					rw.ContentDraw( g, map, new Size( 10, 10 ) );
				}
				else CCDraw.CubeDraw( g, rw.ContRect, rw, Color.Black, alpha );
			}
		}

		#endregion

		#region MapSearch

		public override RawBar GetOperateRaw( MapPoint p )
		{
			if ( p.Map == MapName.Content ) {
				var info = RSInfo( false, this is MainTray, true );
				var mp = MapSearch( new Point( p.Frame, p.Row ), info );
				
				// In side mode, a point inside a child goes to that child only when IsChildOperate
				// is set; otherwise this item is the target. A point outside every child gets no
				// target.
				if ( SideJoin ) {
					if ( mp.SideIn ) {
						if ( IsChildOperate ) {
							return ViewRaws[ mp.SideIndex ].GetOperateRaw( mp );
						}
						else return this;
					}
					else return null;
				}
				else {
					if ( mp.RowIn ) {
						var rw = ViewRaws[ mp.RowIndex ];
						// The frame is made local to the child by removing its PreFrame before
						// delegating.
						mp.Frame -= rw.PreFrame;
						return rw.GetOperateRaw( mp );
					}
					else return null;
				}
			}
			
			else if ( p.Map == MapName.Head ) {
				if ( SideJoin ) return this;
				else {
					var info = RSInfo( false, this is MainTray, true );
					var mp = MapSearch( new Point( p.Frame, p.Row ), info );
					// ヘッドはColumnのみ判定
					mp.Map = MapName.Head;
					var rw = ViewRaws[ mp.RowIndex ];
					return rw.GetOperateRaw( mp );
				}
			}
			
			else if ( p.Map == MapName.Top ) {
				if ( IsFreezeItem( this ) ) return this;
			}
			
			return null;
		}
		
		#endregion
		
		#region  Search
		
		protected virtual MapPoint MapSearch( Point p, RawSearchInfo info )
		{
			int frame;
			int row;
			
			// Side : not line
			// row : line
			if ( SideJoin ) {
				frame = p.X;
				row = p.Y;
			}
			
			// Side : line
			// row : not line
			else {
				frame = p.Y;
				row = p.X;
			}
			
			Point pi;
			if ( info.VirtualFull ) {
				pi = RawSrch.VectorSearch( FullRaws, frame, info.InSet, SideJoin );
			}
			else {
				pi = RawSrch.VectorSearch( ViewRaws, frame, info.InSet, SideJoin );
			}
			
			var cp = new MapPoint( MapName.Content );
			cp.FromContentPoint( SideJoin, pi, row );
			return cp;
		}
		
		public override RawSearchInfo RSInfo( bool virtualFull )
		{
			return new RawSearchInfo( SideJoin, virtualFull, IsTableLine );
		}
		
		protected RawSearchInfo RSInfo( bool virtualFull, bool inset, bool forOpe )
		{
			var info = new RawSearchInfo( SideJoin, virtualFull, IsTableLine )
				{ InSet = inset, ForOperate = forOpe };
			return info;
		}
		
		#endregion

		#region Frame

		int pFrame = 0;
		public override int PreFrame {
			get {
				return pFrame;
			}
			set {
				pFrame = value;
				LenHeightChange( this );
			}
		}

		int hFrame;
		/// <summary>
		/// A stored HFrame only takes effect when IsParentFreeLine is set; otherwise the getter
		/// reports 0.
		/// </summary>
		public override int HFrame {
			get {
				if ( IsParentFreeLine ) return hFrame;
				else return 0;
			}
			set {
				hFrame = value;
			}
		}
		
		#endregion

		#region Edit

		public override void KeyDown( Point p, System.Windows.Forms.KeyEventArgs e )
		{
			var info = RSInfo( false, false, true );
			var mp = MapSearch( p, info );
			var ind = mp.GetIndex( SideJoin );
			
			// Outside every child, the only action is Insert past the end in side mode, which
			// appends a default child at index JoinRaws.Count.
			if ( ! mp.SideOrRowIn( SideJoin ) ) {
				if ( SideJoin && e.KeyCode == System.Windows.Forms.Keys.Insert &&
					mp.SideOver )
				{
					ind = JoinRaws.Count;
					Act.ActRigger.DefaultInsert( this, ind );
				}
				return;
			}
			
			var rw = ViewRaws[ ind ];
			if ( ! SideJoin ) mp.Frame -= rw.PreFrame;
			
			var opRw = rw.GetOperateRaw( mp );
			// When the child hands operation to another item, the key goes to the child with the
			// child-local point, and nothing else runs.
			if ( rw != opRw ) {
				rw.KeyDown( mp.ToPoint, e );
				return;
			}
			if ( IceKey.KeyMain.NumkeyCheckAndRun( e.KeyCode, rw ) ) return;
			
			switch ( e.KeyCode ) {
				case System.Windows.Forms.Keys.Oemplus:
					Act.ActRigger.LenChange( rw, true );
					break;
				case System.Windows.Forms.Keys.OemMinus:
					Act.ActRigger.LenChange( rw, false );
					break;
				
				case System.Windows.Forms.Keys.Delete:
					if ( ! SideJoin ) break;

					Act.IceAction.RemoveRaw( this, JoinRaws[ ind ] );
					break;
				
				case System.Windows.Forms.Keys.Insert:
					if ( ! SideJoin ) break;

					Act.ActRigger.DefaultInsert( this, ind );
					break;
			}
		}

		#endregion

		#region Output

		public override void DataCollect(
			int f, int row, List<IceData> Bank, IceImage Data, CollectMode mode )
		{
			if ( ! Visible ) return;
			// Hidden items and frames outside 0 to Len-1 add nothing, not even the SetUnder and
			// SetViewTop markers.
			if ( f < 0 || Len <= f ) return;
			
			Bank.Add( new SetUnder() );
			if ( SideJoin ) {
				DataCollect_Side( f, row, Bank, mode );
			}
			else {
				DataCollect_Row( f, row, Bank, mode );
			}
			Bank.Add( new SetViewTop() );
			
			if ( __IsAddPos( mode ) ) {
				if ( pos.IsNotD ) {
					Bank.Add( new PosData( pos ) );
				}
				
				if ( __IsOTPos() ) {
					Bank.Add( new PosData( ViewSet.OverTopPos ) );
				}
			}
		}
		
		bool __IsAddPos( CollectMode mode )
		{
			// Cross-fade collection can force positions even when NotLinePos is set, if this item
			// allows IsCrossGetAddPos.
			if ( IsCrossGetAddPos && mode.CrossGet ) return true;
			if ( mode.NotLinePos ) return false;
			return true;
		}
		
		bool __IsOTPos()
		{
			// The over-top position is added only for a nested item that has a ViewSet, is not the
			// form's root raw, and has that position set.
			if ( ViewSet == null ) return false;
			if ( Parent == null ) return false;
			if ( this == IceForm.MyRaw ) return false;
			if ( ViewSet.OverTopPos.IsNotD ) return true;
			return false;
		}

		protected virtual void DataCollect_Side(
			int f, int row, List<IceData> Bank, CollectMode mode )
		{
		}

		protected virtual void DataCollect_Row(
			int f, int row, List<IceData> Bank, CollectMode mode )
		{
		}

		#endregion
	}
}
