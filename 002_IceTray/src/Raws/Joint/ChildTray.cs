/*
 * A tray nested inside another tray that always starts with at least one NewLine. The empty
 * constructor adds one, and loading adds one only when the file yields no items.
 */
using System.IO;
using System.Windows.Forms;

using IceTray.Freeze;
using IceTray.Act;

namespace IceTray.Raws.Joint
{
	class ChildTray : TrayPrime
	{
		public override string HeadName {
			get {
				return "TrayC";
			}
		}
		
		public override string TopName {
			get {
				return "TrayC";
			}
		}
		
		public ChildTray()
		{
			AddJoinn( new NewLine() );
		}
		
		public ChildTray( StreamReader sr, string path )
		{
			Raw_Load( sr, path, true, true ) ;
			
			if ( JoinRaws.Count == 0 ) {
				AddJoinn( new NewLine() );
			}
		}
	}
}
