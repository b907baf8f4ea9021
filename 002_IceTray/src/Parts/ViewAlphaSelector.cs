/*
 * A row of four OneRect swatches for alpha 0, 12, 75 and 100. RectsSetting builds them from the
 * control's current size. Clicking one marks only it On, writes its value to
 * ViewState.ViewPos.Alpha and calls IceForm.ReFree with Freeze.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IceTray;
using IceTray.OnView ;

namespace IceTray.Parts {
	internal class ViewAlphaSelector : UserControl {

		OneRect[] rects ;

		public ViewAlphaSelector() {
			Paint += new PaintEventHandler( ViewAlphaSelector_Paint ) ;
		}

		private void ViewAlphaSelector_Paint( object sender , PaintEventArgs e ) {
			var g = e.Graphics ;
			var p = new Pen( Color.Black ) ;
			g.DrawRectangle( p , 0 , 0 , this.Width - 1 , this.Height - 1 ) ;
			g.Dispose() ;
			p.Dispose() ;
		}

		public void RectsSetting () {

			rects = new OneRect[4] ;

			int[] nums = new int[4] { 0 , 12 , 75 , 100 } ;
			int top = 3 ;

			int wHei = this.Height - top * 2 ;

			for( int i = 0 ; i < rects.Length ; i++ ) {
				rects[i] = new OneRect() ;
				var o = rects[i] ;

				o.Parent = this ;
				o.Num = nums[i] ;
				o.Click += new EventHandler( rect_Click ) ;
				o.Top = top ;
				o.Height = wHei ;

				int wL = this.Width ;
				// The swatches are square with equal gaps. Width 269 and Height 40 give wHei 34
				// and flex (269-136)/5 = 26, so Left = 26 + 60*i.
				int flex = ( wL - wHei * 4 ) / 5 ;
				o.Left = flex + ( wHei + flex ) * i ;
				o.Width = wHei ;
			}
		}

		void rect_Click ( object sender , EventArgs e ) {
			var rC = (OneRect) sender ;

			// Every swatch is repainted so the old red frame goes away.
			foreach( var one in this.rects ) {
				if( one == rC ) {
					one.On = true ;
				}else {
					one.On = false ;
				}
				one.Invalidate() ;
			}

			int N = rC.Num ;
			ViewState.ViewPos.Alpha = N ;
			IceForm.ReFree( ViewReflect.Freeze ) ;
		}

		private void InitializeComponent() {
			this.SuspendLayout() ;
			this.Name = "ViewAlphaSelector" ;
			this.Size = new Size( 269 , 238 ) ;
			this.ResumeLayout( false ) ;
		}

		private class OneRect : UserControl {
			public int Num ;
			public bool On ;

			public OneRect () {

				Paint += new PaintEventHandler( OneRect_Paint ) ;
			}
			private void OneRect_Paint ( object sender , PaintEventArgs e ) {

				var g = e.Graphics ;

				// Alpha 0 is drawn as an empty outline instead of a fill.
				if( Num == 0 ) {
					var p = new Pen( Color.Black ) ;
					g.DrawRectangle( p , 0 , 0 , this.Width - 1 , this.Height - 1 ) ;
					p.Dispose() ;
				}else {
					// Num 12 gives 3060/100 = 30.6, cut to 30.
					var alpha = (int) ( Num * 255 / 100f ) ;
					var col = Color.FromArgb( alpha , Color.Black ) ;
					var b = new SolidBrush( col ) ;
					g.FillRectangle( b , 0 , 0 , this.Width , this.Height ) ;
					b.Dispose() ;
				}
				// The red frame is drawn after the fill so it sits on top.
				if( On ) {
					var p = new Pen( Color.Red ) ;
					g.DrawRectangle( p , 0 , 0 , this.Width - 1 , this.Height - 1 ) ;
					p.Dispose() ;
				}
				g.Dispose() ;
			}
		}
	}
}
