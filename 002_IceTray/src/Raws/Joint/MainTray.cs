/*
 * The root tray. It keeps RevFrame clamped to 0..99 and holds the view settings and a list of
 * compo markers. It saves and reloads the markers and RevFrame under their own keys. It builds the
 * content, head and top menus, with a RevFrame submenu added to the top menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using IceTray.Act;
using IceTray.Images;
using IceTray.Parts;
using IceTray.Datas;
using IceTray.Freeze;

namespace IceTray.Raws.Joint
{
	class MainTray : TrayPrime
	{
		public override string TopName {
			get {
				return "   Tray";
			}
		}
		
		protected int revFrame = 0;

		public override int RevFrame {
			get {
				return revFrame;
			}
			set {
				revFrame = value;
				// Out-of-range values are clamped; for example, 120 becomes 99 and -3 becomes 0.
				if ( revFrame < 0 ) revFrame = 0;
				if (99 < revFrame) revFrame = 99;
				LenHeightChange( this );
			}
		}

		ViewParams view = ViewParams.Default;
		public override ViewParams ViewSet {
			get {
				return view;
			}
			set {
				view = value;
			}
		}

		List<int> _cMarkers = new List<int>();
		public override List<int> CMarkers {
			get {
				return _cMarkers;
			}
		}
		
		public MainTray()
		{
			AddJoinn( new NewLine() );
		}
		public MainTray( RawBar rw )
		{
			// Wraps an existing raw as the only child, taking over its load file and view
			// settings.
			LoadFile = rw.LoadFile;
			ViewSet = rw.ViewSet;
			AddJoinn( rw );
		}
		
		public MainTray( StreamReader sr, string path )
		{
			Raw_Load( sr, path, true, true ) ;
		}
		
		protected override void Raw_Save_Each( StreamWriter sw, string path )
		{
			// Each key is written only when not at its default, so on load the defaults stay in
			// place otherwise.
			if ( CMarkers.Count > 0 ) {
				sw.WriteLine( "CompoMarker" );
				sw.WriteLine( string.Join( ",", CMarkers ) );
			}
			if ( RevFrame != 0 ) {
				sw.WriteLine( "RevFrame" );
				sw.WriteLine( RevFrame.ToString() );
			}
		}
		protected override void Raw_Load_Each( string st, StreamReader sr )
		{
			if ( st == "CompoMarker" ) {
				// A bad entry stops parsing without error, and markers parsed before it stay in
				// the list.
				try {
					var cms = sr.ReadLine().Split( ',' );
					foreach ( var stt in cms ) {
						_cMarkers.Add( int.Parse( stt ) );
					}
				}
				catch {
				}
			}
			if ( st == "RevFrame" ) {
				try {
					RevFrame = int.Parse( sr.ReadLine() );
				}
				catch {
				}
			}
		}

		public override void GetMenus( ContextMenuStrip cms, MapPoint map )
		{
			if ( ( map.Map == MapName.Content ) || ( map.Map == MapName.Head ) ) {
				var mode = new MenuOption( false );
				// Output items are disabled unless output data exists and is in Each mode.
				if ( OutData == null ) mode.NotOutPut = true;
				else if ( OutData.OutMode != OutPutMode.Each ) mode.NotOutPut = true;
				if ( map.Map == MapName.Content ) {
					ContMenusAdd( cms, map.ToPoint, mode );
				}
				else {
					HeadMenusAdd( cms, map.Row, mode );
				}
			}
			else if ( map.Map == MapName.Top ) TopMenusAdd( cms );
		}
		
		protected override void __ForMainTraysMenu( ContextMenuStrip cms )
		{
			___RevFrameMenu( cms );
		}
		
		void ___RevFrameMenu( ContextMenuStrip cms )
		{
			var samp = RevFrameControler.GetForToolStrip();
			
			var sett = new ToolStripMenuItem( "リセット" );
			// The reset item sets RevFrame to 0, which also triggers LenHeightChange.
			sett.Click += ( a, b ) => { RevFrame = 0; };
			
			var mi = new ToolStripMenuItem( "余韻フレーム" );
			mi.DropDownItems.AddRange( new ToolStripItem[] { samp, sett } );
			cms.Items.Add( mi );
		}
	}
}
