/*
 * Shared base for MainTray and ChildTray. It refuses a ChildTray inside a ChildTray, supplies
 * NewLine as the default child, fixes height at 20 and builds the top context menu in separated
 * sections. Add-item entries appear only while open, and the box, dual and tray items only on
 * MainTray. MainTray adds its own items through __ForMainTraysMenu.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using IceTray.Act;
using IceTray.Raws.Joint.Table;
using IceTray.Rawser;

namespace IceTray.Raws.Joint
{
	abstract class TrayPrime : JointRaw_Row
	{
		protected override bool RawCheck( RawBar rw )
		{
			// NGチェック
			if ( this is ChildTray && rw is ChildTray ) return false;

			return true;
		}

		internal override RawBar GetDefaultRaw()
		{
			return new NewLine();
		}

		protected override int CubeH {
			get {
				return 20;
			}
			set {
				// nothing
			}
		}
		
		#region MenuAdd

		public override void TopMenusAdd( ContextMenuStrip cms )
		{
			// Open
			if ( ! ( this is MainTray ) ) {
				MenuRM.Open( cms, this );
				
				// sep
				cms.Items.Add( new ToolStripSeparator() );
			}
			
			if ( Open ) {
				__AddRaw( cms );
				cms.Items.Add( new ToolStripSeparator() );
			}
			
			// OutPut
			MenuRS.OutPut( cms, this );
			
			// Source
			cms.Items.Add( new ToolStripSeparator() );
			MenuRS.Source( cms, this, false );
			
			// ぱれっとめにゅー
			cms.Items.Add( new ToolStripSeparator() );
			MenuRM.PalletMenu( cms, this );
			
			// Train
			cms.Items.Add( new ToolStripSeparator() );
			MenuRM.ReadTrain( cms, this );
			
			// Hook for subclasses, called last so their items close the menu.
			__ForMainTraysMenu( cms );
		}

		void __AddRaw( ContextMenuStrip cms )
		{
			var nl = new ToolStripMenuItem( "ライン" );
			// A line is added at the top, and a BG line at the bottom.
			nl.Click += ( s, e ) => { ActRigger.AddTop( this, new NewLine() ); };
			
			var wrap = new ToolStripMenuItem( "ＢＧ（下に追加）" );
			wrap.Click += ( s, e ) => { ActRigger.AddBottom( this, new WrapBGLine() ); };
			
			var rwa = new ToolStripMenuItem( "アイテム追加" );
			rwa.DropDownItems.AddRange( new ToolStripItem[] { nl, wrap } );
			cms.Items.Add( rwa );
			
			// Unit Raw
			if ( this is MainTray ) {
				var tb = new ToolStripMenuItem( "ボックスライン" );
				tb.Click += ( s, e ) => { ActRigger.AddTop( this, new BoxTable() ); };
				var dl = new ToolStripMenuItem( "デュアルライン" );
				dl.Click += ( s, e ) => { ActRigger.AddTop( this, new DualLine() ); };
				
				var tr = new ToolStripMenuItem( "トレイ" );
				tr.Click += ( s, e ) => { ActRigger.AddTop( this, new ChildTray() ); };
				rwa.DropDownItems.AddRange( new ToolStripItem[] { dl, tb, tr } );
			}
		}
		
		protected virtual void __ForMainTraysMenu( ContextMenuStrip cms )
		{
		}
		#endregion
	}
}
