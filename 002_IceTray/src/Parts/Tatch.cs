/*
 * A text button control. A left press sets mouseDown until release, which draws the text in the
 * pressed colour. In SwitchMode, On toggles on the press unless UnUse is set. Paint draws an outer
 * frame and, unless SubTatchMode is set, an inner frame inset by Width/30.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IceTray.Parts {
	internal class Tatch : UserControl {
		bool on = true ;
		public bool On {
			get { return on ; }
			set { on = value ; }
		}

		// 特殊状態管理フラグ
		bool unUse ;
		public bool UnUse {
			get { return unUse ; }
			set { unUse = value ; }
		}

		// スイッチ動作モードか
		bool switchMode ;
		bool mouseDown ;
		public bool SwitchMode {
			get { return switchMode ; }
			set { switchMode = value ; }
		}

		// ボタンタッチ表示
		// trueならサブ外枠なし
		bool subTatchMode ;
		public bool SubTatchMode {
			get { return subTatchMode ; }
			set { subTatchMode = value ; }
		}

		bool fontCenter ;
		public int FontSize = 10 ;



		public bool FontCenter {
			get { return fontCenter ; }
			set { fontCenter = value ; }
		}

		public Tatch() {
			this.DoubleBuffered = true ;
			this.Size = new Size( 50 , 30 ) ;

			Paint += new PaintEventHandler( Tatch_Paint ) ;
			MouseDown += new MouseEventHandler( Tatch_MouseDown ) ;
		}

		private void Tatch_Paint( object sender , PaintEventArgs e ) {

			var g = e.Graphics ;
			Rectangle rect = new Rectangle( 0 , 0 , this.Width - 1 , this.Height - 1 ) ;
			Pen pen = null ;
			Brush brush = null ;
			// The font, pen and brush are made on each paint and disposed at its end.
			Font fo = GeneralO.DrawTemp.GetFont( FontSize ) ;

			if( on ) {
				pen = new Pen( Color.DarkGreen ) ;
				brush = new SolidBrush( Color.Black ) ;
			} else {
				pen = new Pen( Color.DarkGray ) ;
				brush = new SolidBrush( Color.Gray ) ;
			}

			// The pressed colour is skipped while UnUse is set.
			if( mouseDown && !unUse ) {
				brush = new SolidBrush( Color.DarkGreen ) ;
			}

			// Width 50 gives an inset of 1; widths under 30 give 0, so the inner frame lies on the
			// outer one.
			int flex = Size.Width / 30 ;

			g.DrawRectangle( pen , rect ) ;

			// メニューで抜くことを示す見た目(^^
			if( !subTatchMode ) { g.DrawRectangle( pen , new Rectangle(
				rect.X + flex , rect.Y + flex ,
				rect.Width - flex * 2 , rect.Height - flex * 2 ) ) ; }

			g.DrawString( this.Text , fo , brush , new Point( 0 , -2 ) ) ;

			fo.Dispose() ;
			pen.Dispose() ;
			brush.Dispose() ;
		}

		private void Tatch_MouseDown( object sender , MouseEventArgs e ) {

			// タッチフラグ成立式
			if( e.Button == MouseButtons.Left ) {
				mouseDown = true ;
				// Attached on each left press and removed again in Tatch_MouseUp.
				MouseUp += new MouseEventHandler( Tatch_MouseUp ) ;

				// スイッチ動作ならスイッチを切り替える
				if( switchMode && !unUse ) {
					// The toggle happens on the press, not on release.
					on = !on ;
				}

				this.Invalidate() ;
			}
		}

		private void Tatch_MouseUp( object sender , MouseEventArgs e ) {
			mouseDown = false ;
			MouseUp -= new MouseEventHandler( Tatch_MouseUp ) ;
			this.Invalidate();
		}
	}
}
