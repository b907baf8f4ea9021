/*
 * Form for previewing a tone curve built by SineCurver. The udNum, udSep and udBst boxes rebuild
 * the SineCurver, and the combo box picks its pattern; each change repaints the curve graph and
 * the converted strip. The graph plots the 256 outputs of the IceConv from GetConv. The two strips
 * show a ramp of 0 to 255 in the fourth byte of each pixel, drawn over white, before and after
 * passing each value through the same conversion.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ImageConvert.Compositer;
using ImageConvert;

namespace Utility.Forms
{
	public class SineForm : Form
	{
		#region object
		private readonly Brush BR = new SolidBrush( Color.White );
		private readonly Pen   PN = new Pen( Color.Black );
		private readonly Pen   GP = new Pen( Color.LightGray );

		private System.ComponentModel.IContainer components = null;
		private PictureBox pbCurve;
		private NumericUpDown udNum;
		private NumericUpDown udSep;
		private Button button1;
		private PictureBox pbPrime;
		private PictureBox pbAfter;
		private ComboBox cbPtn;
		private NumericUpDown udBst;

		private SineCurver sn;
		private SineCurver.ConvPtn ptn;
		#endregion

		public SineForm()
		{
			InitializeComponent();
			// Raised above the control's default limit of 100 so the boost can reach 1000.
			this.udBst.Maximum = 1000;
			this.sn = new SineCurver( 50, 50 );
			// Each of these assignments raises ValueChanged and rebuilds sn from the boxes; after
			// this first one udSep still reads 0, and only the next two bring the values to 50, 50
			// and boost 100.
			this.udNum.Value = 50;
			this.udSep.Value = 50;
			this.udBst.Value = 100;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.pbCurve = new System.Windows.Forms.PictureBox();
			this.udNum = new System.Windows.Forms.NumericUpDown();
			this.udSep = new System.Windows.Forms.NumericUpDown();
			this.button1 = new System.Windows.Forms.Button();
			this.pbPrime = new System.Windows.Forms.PictureBox();
			this.pbAfter = new System.Windows.Forms.PictureBox();
			this.cbPtn = new System.Windows.Forms.ComboBox();
			this.udBst = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.pbCurve)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udNum)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udSep)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPrime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAfter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udBst)).BeginInit();
			this.SuspendLayout();
			// 
			// pbCurve
			// 
			this.pbCurve.Location = new System.Drawing.Point( 38, 32 );
			this.pbCurve.Name = "pbCurve";
			this.pbCurve.Size = new System.Drawing.Size( 259, 215 );
			this.pbCurve.TabIndex = 0;
			this.pbCurve.TabStop = false;
			this.pbCurve.Paint += new System.Windows.Forms.PaintEventHandler( this.pbGraph_Paint );
			// 
			// udNum
			// 
			this.udNum.Location = new System.Drawing.Point( 349, 77 );
			this.udNum.Name = "udNum";
			this.udNum.Size = new System.Drawing.Size( 120, 22 );
			this.udNum.TabIndex = 1;
			this.udNum.ValueChanged += new System.EventHandler( this.udNum_ValueChanged );
			// 
			// udSep
			// 
			this.udSep.Location = new System.Drawing.Point( 349, 137 );
			this.udSep.Name = "udSep";
			this.udSep.Size = new System.Drawing.Size( 120, 22 );
			this.udSep.TabIndex = 2;
			this.udSep.ValueChanged += new System.EventHandler( this.udNum_ValueChanged );
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point( 367, 348 );
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size( 102, 39 );
			this.button1.TabIndex = 3;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler( this.button1_Click );
			// 
			// pbPrime
			// 
			this.pbPrime.Location = new System.Drawing.Point( 38, 296 );
			this.pbPrime.Name = "pbPrime";
			this.pbPrime.Size = new System.Drawing.Size( 282, 38 );
			this.pbPrime.TabIndex = 4;
			this.pbPrime.TabStop = false;
			this.pbPrime.Paint += new System.Windows.Forms.PaintEventHandler( this.pbPrime_Paint );
			// 
			// pbAfter
			// 
			this.pbAfter.Location = new System.Drawing.Point( 38, 349 );
			this.pbAfter.Name = "pbAfter";
			this.pbAfter.Size = new System.Drawing.Size( 282, 38 );
			this.pbAfter.TabIndex = 5;
			this.pbAfter.TabStop = false;
			this.pbAfter.Paint += new System.Windows.Forms.PaintEventHandler( this.pbAfter_Paint );
			// 
			// cbPtn
			// 
			this.cbPtn.FormattingEnabled = true;
			this.cbPtn.Items.AddRange( new object[] {
				"Normal",
				"Dual",
				"",
				"Triple",
				"OneHalf",
				"",
				"None" } );
			this.cbPtn.Location = new System.Drawing.Point( 348, 247 );
			this.cbPtn.Name = "cbPtn";
			this.cbPtn.Size = new System.Drawing.Size( 121, 23 );
			this.cbPtn.TabIndex = 7;
			this.cbPtn.Text = "変換パターン";
			this.cbPtn.SelectedIndexChanged += new System.EventHandler( this.cbPtn_SelectedIndexChanged );
			// 
			// udBst
			// 
			this.udBst.Location = new System.Drawing.Point( 348, 296 );
			this.udBst.Name = "udBst";
			this.udBst.Size = new System.Drawing.Size( 120, 22 );
			this.udBst.TabIndex = 8;
			this.udBst.ValueChanged += new System.EventHandler( this.udNum_ValueChanged );
			// 
			// SineForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 15F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 496, 410 );
			this.Controls.Add( this.udBst );
			this.Controls.Add( this.cbPtn );
			this.Controls.Add( this.pbAfter );
			this.Controls.Add( this.pbPrime );
			this.Controls.Add( this.button1 );
			this.Controls.Add( this.udSep );
			this.Controls.Add( this.udNum );
			this.Controls.Add( this.pbCurve );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "SineForm";
			this.Text = "SineCurve";
			((System.ComponentModel.ISupportInitialize)(this.pbCurve)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udNum)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udSep)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPrime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbAfter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udBst)).EndInit();
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Writes the chosen pattern into sn on every call, so a pattern picked earlier survives
		/// when the numeric handlers replace sn.
		/// </summary>
		private IceConv GetConv()
		{
			sn.MyPtn = this.ptn;
			return new SineConv( sn );
		}
		
		/// <summary>
		/// One less than the control size keeps DrawRectangle's border inside the box; a 259x215
		/// box gives 258x214.
		/// </summary>
		private Rectangle ActiveRect( object sender , out int w , out int h )
		{
			Control c = sender as Control;
			w = c.Width  - 1;
			h = c.Height - 1;
			return new Rectangle( 0 , 0 , w , h );
		}

		#region REFRESH
		private void pbGraph_Paint( object sender, PaintEventArgs e )
		{
			Graphics g = e.Graphics;
			int w,h;
			Rectangle recBorder = ActiveRect( sender, out w, out h );

			g.FillRectangle( BR , recBorder );
			g.DrawRectangle( PN , recBorder );

			g.DrawLines( PN , GetPoints( w, h ) );

			float halfw = w / 2f;
			float halfh = h / 2f;
			g.DrawLine( GP , halfw , 0 , halfw , h );
			g.DrawLine( GP , 0 , halfh , w     , halfh );
		}

		private PointF[] GetPoints( int w , int h )
		{
			IceConv conv = GetConv();
			var li = new List<PointF>();
			for( int x = 0; x < 256; x ++ )
			{
				// With w 258, input 255 maps to x 258; y is flipped so output 0 sits at the bottom
				// (ny = h) and 255 at the top.
				byte y = conv[(byte)x];
				float nx = x / 255f * w;
				float ny = y / 255f * h;
				ny = h - ny;
				li.Add( new PointF( nx , ny ) );
			}

			var ps = li.ToArray();
			return ps;
		}
		#endregion

		#region Parameter
		/// <summary>
		/// All three numeric boxes share this handler.
		/// </summary>
		private void udNum_ValueChanged( object sender, EventArgs e )
		{
			int ampP = 50;
			int sepP = 50;
			int boostP = 100;

			decimal ampD = this.udNum.Value;
			// A failed parse sets the out value to 0, not to the default assigned above.
			int.TryParse( ampD.ToString() , out ampP );

			decimal sepD = this.udSep.Value;
			int.TryParse( sepD.ToString() , out sepP );

			sn = new SineCurver( ampP , sepP );

			// Boost is applied only when it parses; otherwise the new SineCurver keeps its own
			// BoostPer.
			if( int.TryParse( this.udBst.Value.ToString() , out boostP ) ) sn.BoostPer = boostP;
			
			this.MyRefresh();
		}

		private void cbPtn_SelectedIndexChanged( object sender, EventArgs e )
		{
			// The unnamed entries match none of the names, so ptn stays as it was, but the views
			// still repaint.
			string val = cbPtn.SelectedItem as string;
			if( val == null ) return;

			if( val == "Normal" )  ptn = SineCurver.ConvPtn.Normal;
			if( val == "Dual"   )  ptn = SineCurver.ConvPtn.Dual;
			if( val == "Triple" )  ptn = SineCurver.ConvPtn.Three;
			if( val == "OneHalf" ) ptn = SineCurver.ConvPtn.OneHalf;
			if( val == "None"   )  ptn = SineCurver.ConvPtn.None;

			MyRefresh();
		}
		#endregion

		/// <summary>
		/// pbPrime is not repainted because it shows the unconverted ramp, which no setting
		/// changes.
		/// </summary>
		private void MyRefresh()
		{
			this.pbCurve.Invalidate();
			this.pbAfter.Invalidate();
		}

		private void button1_Click(object sender, EventArgs e)
		{

		}

		#region samplePointer
		private void pbPrime_Paint( object sender, PaintEventArgs e )
		{
			Graphics g = e.Graphics;
			int w,h;
			Rectangle recBorder = ActiveRect( sender, out w, out h );


			var btsLin = GetSampleCloud( h );
			var btsRes = this.WhiteComposit( btsLin );
			g.DrawImage( btsRes , 0 , 0 );
			g.DrawRectangle( PN , recBorder );
		}

		private void pbAfter_Paint( object sender, PaintEventArgs e )
		{
			Graphics g = e.Graphics;
			int w,h;
			Rectangle recBorder = ActiveRect( sender, out w, out h );


			var btsLin = GetAfterCloud( h );
			var btsRes = this.WhiteComposit( btsLin );
			g.DrawImage( btsRes , 0 , 0 );
			g.DrawRectangle( PN , recBorder );
		}

		private Bitmap GetAfterCloud( int h )
		{
			// The ramp is converted in place before it is repeated, so every row shows the same
			// converted line.
			var btsSample = GetSampleLine();
			this.LineConvert( btsSample );

			// One 1024-byte row per unit of height; the bitmap is 256 pixels wide because each
			// pixel takes 4 bytes.
			var btsAllSample = new byte[ btsSample.Length * h ];
			for( int i = 0; i < h; i ++ )
			{
				System.Buffer.BlockCopy( btsSample , 0 , btsAllSample , btsSample.Length * i , btsSample.Length );
			}
			var bmpSample = BitmapConvert.ToBitmap( btsAllSample , new Size( btsSample.Length / 4 , h ) );
			return bmpSample;
		}

		private Bitmap GetSampleCloud( int h )
		{
			var btsSample = GetSampleLine();
			var btsAllSample = new byte[ btsSample.Length * h ];
			for( int i = 0; i < h; i ++ )
			{
				System.Buffer.BlockCopy( btsSample , 0 , btsAllSample , btsSample.Length * i , btsSample.Length );
			}
			var bmpSample = BitmapConvert.ToBitmap( btsAllSample , new Size( btsSample.Length / 4 , h ) );
			return bmpSample;
		}

		private byte[] GetSampleLine()
		{
			int w = 256;
			// Only the fourth byte of each pixel is set, to the pixel index, giving a ramp from 0
			// to 255 with the other bytes left zero.
			byte[] bts = new byte[ w * 4 ];
			for( int i = 0; i < w; i ++ )
			{
				int idx = i * 4;
				if( i >= 0  &&  i < 256 ) bts[ idx + 3 ] = (byte)i;
			}
			
			return bts;
		}
		#endregion

		private Bitmap WhiteComposit( Bitmap dog )
		{
			// Fills a new bitmap of the same size with white and draws the strip on top.
			var ret = new Bitmap( dog.Width , dog.Height );
			using( var g = Graphics.FromImage( ret ) )
			{
				g.FillRectangle( BR , 0 , 0 , ret.Width , ret.Height );
				g.DrawImage( dog , 0 , 0 );
			}
			return ret;
		}

		private void LineConvert( byte[] line )
		{
			IceConv conv = GetConv();
			int len = line.Length / 4;
			for( int i = 0; i < len; i ++ )
			{
				// Only the first 256 pixels are converted; conv maps the fourth byte of each pixel
				// through its lookup.
				if( i < 256 )
				{
					int idx = i * 4;
					line[idx+3] = conv[line[idx+3]];
				}
			}
		}
	}
}
