/*
 * A stacked container whose view is led by a CompoLine standing for the whole group; when closed,
 * that line is all that shows. FullRaws puts the CompoLine at index 0 ahead of JoinRaws unless
 * this is a freeze item, so view indexes run one ahead of JoinRaws. Menus and context clicks go to
 * the child under the row or point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using IceTray.Act;
using IceTray.Freeze;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;

namespace IceTray.Raws.Joint
{
	abstract class JointRaw_Row : JointRaw_Plus
	{
		protected bool readTrain = false;

		public override bool Openable {
			get {
				if ( RawPrime.IsFreezeItem( this ) ) return false;
				return true;
			}
		}
		public override bool SideJoin {
			get {
				return false;
			}
		}

		public override bool IsOutPutEachOK {
			get {
				return true;
			}
		}
		public override bool TrainReading {
			get {
				return readTrain;
			}
			set {
				readTrain = value;
			}
		}

		#region Compo
		
		protected CompoLine compo;

		/// <summary>
		/// Created on first read and then reused, so the same CompoLine is returned each time.
		/// </summary>
		public override CompoLine Compo {
			get {
				if ( compo == null ) compo = new CompoLine( this );
				return compo;
			}
		}

		public override List<RawBar> ViewRaws {
			get {
				if ( Open ) return FullRaws;
				else return new List<RawBar>() { Compo };
			}
		}
		
		public override List<RawBar> FullRaws {
			get {
				// A new list is built on each call, so changes to it do not reach JoinRaws.
				var jrws = new List<RawBar>();
				jrws.AddRange( JoinRaws );
				
				if ( ! RawPrime.IsFreezeItem( this ) ) {
					jrws.Insert( 0, Compo );
				}
				
				return jrws;
			}
		}
		
		#endregion
		
		#region ContentDraw

		public override void ContentDraw( Graphics g, Rectangle map, Size sp )
		{
			if ( IsNormal ) {
				base.ContentDraw( g, map, sp );
			}
			else {
				// A non-normal item draws faded child cubes at alpha 80.
				_Draw_ChildConts( g, map, 80 );
			}
		}
		#endregion
		
		#region MenuAdd

		public override void HeadMenusAdd( ContextMenuStrip cms, int row, MenuOption mode )
		{
			int over;
			int ind = RawSrch.Row( ViewRaws, row, true, out over );
			
			var rw = ViewRaws[ ind ];
			rw.HeadMenusAdd( cms, over, mode );
			
			// An offset of 0 means the row is the child's first row, where the child edit items
			// are added.
			if ( over == 0 ) {
				// Headname
				HeadMenu_Child( cms, rw );
			}
			
			// Tables are cared for (RawAfter) only directly under the main tray, as in __AddRaw.
			if ( this is MainTray ) MenuEXC.LineChange( cms, this, rw );
		}
		
		protected void HeadMenu_Child( ContextMenuStrip cms, RawBar Target )
		{
			if ( JoinRaws.Count < 2 ) return;
			if ( ! JoinRaws.Contains( Target ) ) return;
			cms.Items.Add( new ToolStripSeparator() );

			MenuRM.ActiveOn( cms, Target );
			MenuRM.Erase( cms, this, Target );

			// Move up needs a previous child, so the first child gets no such item.
			int mind = JoinRaws.IndexOf( Target ) - 1;
			if ( mind < 0 ) return;
			MenuRM.MoveUp( cms, this, Target, mind );
		}
		
		public override void ContMenusAdd( ContextMenuStrip cms, Point p, MenuOption mode )
		{
			var info = RSInfo( false, false, true );
			var mp = MapSearch( p, info );

			// Menus appear only when the point is inside a child on both axes.
			if ( mp.SideIn && mp.RowIn ) {
				int ind = mp.GetIndex( SideJoin );
				var rw = ViewRaws[ ind ];
				
				var frame = mp.Frame - rw.PreFrame;
				var px = new Point( frame, mp.Row );
				rw.ContMenusAdd( cms, px, mode );
				
				if ( this is Table.CubeBox ) {
					MenuEXC.CubeOrSprit( cms, this, rw );
				}
			}
		}

		#endregion
	}
}
