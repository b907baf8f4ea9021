/*
 * A PrimeFarder variant that draws only the bar band and the outlined white window, with no map or
 * overhang handling.
 */
using System.Drawing ;
using System.Windows.Forms ;

namespace IceTray.Parts {
	// ★ノーマル版
internal class NormalFarder : IceTray.Parts.PrimeFarder {

	protected override void Paint_MyFarder( Graphics g , Rectangle centerRect ,
			Rectangle white , Rectangle map , Rectangle space ) {

		g.FillRectangle( Drawing.BrLine , centerRect ) ;
		g.FillRectangle( Drawing.BrSite , white ) ;
		g.DrawRectangle( Drawing.ThePen , white ) ;
	}
}

}
