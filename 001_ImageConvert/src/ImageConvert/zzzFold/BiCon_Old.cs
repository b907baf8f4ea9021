/*
 * Converts between Bitmaps and raw 32-bit pixel arrays and edits those arrays in place. Each pixel
 * is four bytes in blue, green, red, alpha order, the memory layout of Format32bppArgb, and every
 * loop addresses a byte as i * 4 plus a channel offset. BiCon_Old scales alpha, recolours opaque
 * pixels, draws a zoomed and faded copy onto a Graphics, and marks alpha differences between two
 * arrays. ByteDraw resamples one pixel array onto another by bilinear interpolation.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using ColorPick;
using IceDatas;

namespace ImageConvert.zzzFold
{
	public static class BiCon_Old
	{
		private static Bitmap ToBitmap32( byte[] bt , Size size )
		{
			// bt is copied whole into the locked bits, so it must not be longer than Width *
			// Height * 4. With 32-bit pixels each row's stride is Width * 4, so rows lie back to
			// back.
			if( size.Width == 0 || size.Height == 0 || bt == null ) return null;

			Bitmap b = new Bitmap( size.Width , size.Height );
			BitmapData d = b.LockBits( new Rectangle( Point.Empty , b.Size ) , ImageLockMode.WriteOnly , PixelFormat.Format32bppArgb );
			Marshal.Copy( bt , 0 , d.Scan0 , bt.Length );
			b.UnlockBits( d );

			return b;
		}

		private static byte[] ToByteData( Bitmap img )
		{
			if( img == null ) return null;

			byte[] c = new byte[ img.Width * img.Height * 4 ];
			BitmapData d = img.LockBits( new Rectangle( Point.Empty , img.Size ) , ImageLockMode.ReadOnly , PixelFormat.Format32bppArgb );
			Marshal.Copy( d.Scan0 , c , 0 , c.Length );
			img.UnlockBits( d );

			return c;
		}

		private static void Draw( Graphics g , Size size , Bitmap source , Pos pos )
		{
			if( source == null ) return;

			int cwidth = size.Width;
			int cheight = size.Height;

			float ax;
			float ay;

			// Centres the scaled image on the canvas, shifted by pos.Point. For a 200 by 100
			// canvas, a 50 by 40 source, Zoom 200 and Point (0,0), the size is 100 by 80, ax = 100
			// - 50 = 50 and ay = 50 - 40 = 10. Halving the canvas size uses integer division.
			float aWidth = source.Width * pos.Zoom / 100f;
			float aHeight = source.Height * pos.Zoom / 100f;
			ay = cheight / 2 + pos.Point.Y - source.Height * pos.Zoom / 100F / 2F;
			ax = cwidth / 2 + pos.Point.X - source.Width * pos.Zoom / 100F / 2F;


			// The faded copy is a new bitmap and is disposed after drawing, while the caller's
			// source is left alone. AlphaConvert returns the same instance only at 100, which this
			// branch never passes.
			if( pos.Alpha != 100 )
			{
				source = AlphaConvert( source , pos.Alpha );
			}

			g.DrawImage( source , ax , ay , aWidth , aHeight );
			if( pos.Alpha != 100 ) source.Dispose();
		}

		private static Bitmap AlphaConvert( Bitmap img , float per )
		{
			if( img == null ) return null;
			if( per == 100 ) return img;

			int w = img.Width;
			int h = img.Height;
			byte[] ct = new byte[ w * h * 4 ];

			BitmapData bData = img.LockBits( new Rectangle( 0 , 0 , w , h ) , ImageLockMode.ReadWrite , PixelFormat.Format32bppArgb );
			Marshal.Copy( bData.Scan0 , ct , 0 , ct.Length );
			img.UnlockBits( bData );

			ByteAlpha( ct , per );

			Bitmap rBit = new Bitmap( w , h );
			BitmapData rData = rBit.LockBits( new Rectangle( 0 , 0 , w , h ) , ImageLockMode.ReadWrite , PixelFormat.Format32bppArgb );
			Marshal.Copy( ct , 0 , rData.Scan0 , ct.Length );
			rBit.UnlockBits( rData );

			return rBit;
		}

		private static void ByteAlpha( byte[] cat , float per )
		{
			int l = cat.Length / 4;

			for( int i = 0 ; i < l ; i++ )
			{
				// Fully transparent pixels are skipped and stay 0. Other alphas are scaled by per
				// percent and clamped: per 50 turns 200 into 100, and per 150 turns 200 into 300,
				// clamped to 255.
				if( cat[ i * 4 + 3 ] != 0 )
				{
					short si = ( short )( per / 100 * cat[ i * 4 + 3 ] );
					if( si < 0 ) si = 0;
					if( 255 < si ) si = 255;
					cat[ i * 4 + 3 ] = ( byte )si;
				}
			}
		}

		private static Bitmap ColorChange( Bitmap img , Color c )
		{
			if( img == null ) return null;

			var cat = ToByteData( img );
			ColorMask( cat , c );

			var dog = ToBitmap32( cat , img.Size );
			return dog;
		}

		private static void ColorMask( byte[] bt , Color color )
		{
			int l = bt.Length / 4;
			byte cr = color.R;
			byte cg = color.G;
			byte cb = color.B;

			for( int i = 0 ; i < l ; i++ )
			{
				// Only the colour bytes change, so alpha and the shape survive; transparent pixels
				// keep their old colour bytes.
				if( bt[ i * 4 + 3 ] != 0 )
				{
					bt[ i * 4 + 0 ] = cb;
					bt[ i * 4 + 1 ] = cg;
					bt[ i * 4 + 2 ] = cr;
				}
			}
		}

		/// <summary>
		/// Compares alpha pixel by pixel and rewrites cat in place. dog is only read and must be at
		/// least as long as cat. A pixel that is transparent in both arrays, or has equal alphas,
		/// keeps its bytes.
		/// </summary>
		public static void DifRed( byte[] cat , byte[] dog )
		{
			//thisByte、destkByte

			int l = cat.Length / 4;

			for( int i = 0 ; i < l ; i++ )
			{
				if( !( cat[ i * 4 + 3 ] == 0 && dog[ i * 4 + 3 ] == 0 ) )
				{
					Color c = Color.Red;
					//このba > 差分ba
					if( cat[ i * 4 + 3 ] > dog[ i * 4 + 3 ] )
					{
						// For example, cat alpha 200 against dog 50 becomes 100 and the pixel goes
						// to ColorBit.SetColor with green. Cat 50 against dog 200 takes 200 and
						// goes with dark red.
						cat[ i * 4 + 3 ] = ( byte )( cat[ i * 4 + 3 ] / 2 );
						c = Color.Green;
						ColorBit.SetColor( cat , i , c );
					}
					//このba < 差分ba
					else if( cat[ i * 4 + 3 ] < dog[ i * 4 + 3 ] )
					{
						cat[ i * 4 + 3 ] = dog[ i * 4 + 3 ];
						c = Color.DarkRed;
						ColorBit.SetColor( cat , i , c );
					}
				}
			}
		}
	}


	public static class ByteDraw
	{
		/// <summary>
		/// THISのsizeでdogをdraw、
		/// </summary>
		public static void Draw( byte[] canvas , int w , int h , byte[] dog , int dw , int dh )
		{
			float xSiz = 1 / dw;
			float ySiz = 1 / dh;

			for( int i = 0 ; i < h ; i++ )
			{
				//ファンシーなY
				float dY = ( i + 0.5f ) / h;
				//子画像で読み込む開始小数点ポイント
				float dy = dY * dh - 0.5f;
				//子画像で読み込む開始Y
				int staY = ( int )dy;
				// AmendmentsのY
				float subY = dy - staY;

				// Maps each canvas row's centre into source rows. With h 4 and dh 8, row 0 gives
				// dy 0.5, so staY is 0 and subY 0.5; row 3 gives dy 6.5 and staY 6. A row whose
				// staY has no source row below it is skipped, and columns are treated the same way
				// below.
				if( !( staY < 0 || dh - 1 < staY + 1 ) )
				{
					for( int loopNum = 0 ; loopNum < w ; loopNum++ )
					{
						//ファンシーなX
						float dX = ( loopNum + 0.5f ) / w;
						//子画像で読み込む開始小数点ポイント
						float dx = dX * dw - 0.5f;
						//子画像で読み込む開始整数X
						int staX = ( int )dx;
						//AmendmentsのX
						float subX = dx - staX;

						if( !( staX < 0 || dw - 1 < staX + 1 ) )
						{
							//子画像で読み込む開始地点
							int dIndex = ( staY * dw + staX ) * 4;
							// Alpha is interpolated first. Where it comes out 0 the canvas pixel
							// is left untouched; otherwise all four bytes are overwritten, not
							// blended.
							float lAF = GetFloat( dog , dIndex , dw , subX , subY , 3 );

							if( lAF != 0 )
							{
								float rAF = GetFloat( dog , dIndex , dw , subX , subY , 2 );
								float gAF = GetFloat( dog , dIndex , dw , subX , subY , 1 );
								float bAF = GetFloat( dog , dIndex , dw , subX , subY , 0 );

								int rStI = ( i * w + loopNum ) * 4;

								canvas[ rStI + 3 ] = ( byte )lAF;
								canvas[ rStI + 2 ] = ( byte )rAF;
								canvas[ rStI + 1 ] = ( byte )gAF;
								canvas[ rStI + 0 ] = ( byte )bAF;
							}
						}
					}
				}
			}
		}

		private static float GetFloat( byte[] dog , int dIndex , int dw , float dxDifRatio , float dyDifRatio , byte bit )
		{
			// Bilinear blend of one byte offset: it mixes pixels staX and staX+1 in the row at
			// dIndex by subX, does the same one row down, then mixes the two results by subY. Byte
			// values 0 and 100 with subX 0.5 give 50. The caller's range checks keep staX+1 and
			// the next row inside dog.
			float tmpAF = dog[ dIndex + bit ] * ( 1f - dxDifRatio ) + dog[ dIndex + 4 + bit ] * dxDifRatio;

			dIndex += dw * 4;
			float tmp2AF = dog[ dIndex + bit ] * ( 1f - dxDifRatio ) + dog[ dIndex + 4 + bit ] * dxDifRatio;
			float lAF = tmpAF * ( 1f - dyDifRatio ) + tmp2AF * dyDifRatio;

			return lAF;
		}

		// 単純な線形補間
		private static byte[ , ] SimpleRescaleImage( byte[ , ] data , int hxSize , int hySize )
		{
			// Takes the source sample at the truncated position instead of blending neighbours,
			// stepping by the size ratio; shrinking 4 columns to 2 takes columns 0 and 2. Any
			// exception makes the method return null.
			try
			{
				// 変換前
				int xSize = data.GetLength( 0 );
				int ySize = data.GetLength( 1 );

				double dXRatio = xSize / ( double )hxSize;    //	左から数えたX座標
				double dYRatio = ySize / ( double )hySize;    //	上から数えたY座標

				double dXPos;
				double dYPos = 0;	// 変換後のピクセルの位置 (上から数えた位置(小数))

				byte[ , ] Rtn = new byte[ hxSize , hySize ];

				for( int yPointlType = 0 ; yPointlType < hySize ; yPointlType++ )
				{
					dXPos = 0;
					for( int xPointlType = 0 ; xPointlType < hxSize ; xPointlType++ )
					{
						Rtn[ xPointlType , yPointlType ] = data[ ( int )dXPos , ( int )dYPos ];
						dXPos += dXRatio;
					}

					dYPos += dYRatio;
				}

				return Rtn;
			}
			catch
			{
			}

			return null;
		}
	}
}
