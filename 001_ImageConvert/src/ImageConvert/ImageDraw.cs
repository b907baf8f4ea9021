/*
 * Maps images from layer coordinates into a view. Each position marks the image centre, is scaled
 * by a layer zoom and a view zoom, and is offset by a view centre. The DrawToView overloads and
 * DrawToBitmap work out a destination rectangle and pass it to _Draw. _Draw draws directly when
 * the image is fully opaque and unfiltered; otherwise it applies a colour matrix for alpha and the
 * pale filter. DrawTestRange outlines the same rectangle in red and circles one point.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageConvert
{
	public static class ImageDraw
	{
		/// <summary>
		/// posとzoomViewを元に、図を配置
		/// </summary>
		public static void DrawToView( Graphics g , Bitmap image , float posX , float posY , float cenX , float cenY , float posZ , float viewZ , float alpha )
		{
			if( image == null ) return;

			// Width 100, posX 0, posZ 2, viewZ 1 and cenX 300 give x = 300 + (0 - 50*2)*1 = 200;
			// the halving is integer division, so an odd width of 101 also halves to 50.
			float x = cenX + ( posX - image.Size.Width  / 2 * posZ ) * viewZ;
			float y = cenY + ( posY - image.Size.Height / 2 * posZ ) * viewZ;
			float w, h;
			{
				Size s = image.Size;
				w = s.Width  * posZ * viewZ;
				h = image.Size.Height * posZ * viewZ;
				_Draw( g , image , x , y , w , h , alpha , ViewFilter.None );
			}
		}

		public static void DrawToView( Graphics g , Bitmap image , float imgW , float imgH , float posX , float posY , float cenX , float cenY , float viewZ , float alpha )
		{
			if( image == null ) return;
			// imgW and imgH give the drawn size instead of the bitmap's own size, and no layer
			// zoom is applied.
			float x = cenX + ( posX - imgW / 2 ) * viewZ;
			float y = cenY + ( posY - imgH / 2 ) * viewZ;
			float w = imgW * viewZ;
			float h = imgH * viewZ;
			
			_Draw( g , image , x , y , w , h , alpha , ViewFilter.None );
		}

		public static void DrawTestRange( Graphics g , Bitmap image , float imgW , float imgH , float posX , float posY , float cenX , float cenY , float viewZ , float fx, float fy )
		{
			float x = cenX + ( posX - imgW / 2 ) * viewZ;
			float y = cenY + ( posY - imgH / 2 ) * viewZ;
			float w = imgW * viewZ;
			float h = imgH * viewZ;

			RectangleF rec = new RectangleF( x, y , w , h );
			GeneralO.Extend_Rectangle.DrawRectangle( g , GeneralO.DrawTool.RedPen , rec );

			// The marker is 10 units across, or 1/60 of the drawn width when that is larger.
			float sz = Math.Max( 10 , w / 60 );
			float fox = cenX + ( posX - fx ) * viewZ;
			float foy = cenY + ( posY - fy ) * viewZ;
			RectangleF recf = GeneralO.Extend_Rectangle2.ToCenter( new RectangleF( fox, foy , sz, sz ) );
			g.DrawEllipse( GeneralO.DrawTool.RedPen , recf );

		}

		/// <summary>
		/// サイズとposを元に、図を配置
		/// </summary>
		public static void DrawToBitmap( Graphics g , Size size , Bitmap image , IceDatas.Pos pos )
		{
			if( image == null ) return;
			float w = size.Width;
			float h = size.Height;
			// The bitmap centre serves as view centre, with view zoom 1 and no filter, so pos is
			// measured from the middle of the target.
			PointF zero = new PointF( w / 2 , h / 2 );

			DrawToView( g , image , pos , zero , 1 , ViewFilter.None );
		}

		/// <summary>
		/// posとzoomViewを元に、図を配置
		/// </summary>
		public static void DrawToView( Graphics g , Bitmap image , IceDatas.Pos pos , PointF zero , float vZoom , ViewFilter view )
		{
			if( image == null ) return;
			float primeZoom = pos.PrimeZoom;
			// Same mapping as the first overload, with PrimeZoom as the layer zoom and PrimeAlpha
			// as the opacity.
			float x = zero.X + ( pos.PointX - (image.Width  / 2) * primeZoom ) * vZoom;
			float y = zero.Y + ( pos.PointY - (image.Height / 2) * primeZoom ) * vZoom;
			float w = image.Width  * primeZoom * vZoom;
			float h = image.Height * primeZoom * vZoom;

			_Draw( g , image , x , y , w , h , pos.PrimeAlpha , view );
		}

		private static void _Draw( Graphics g , Bitmap image , float x , float y , float w , float h , float alpha , ViewFilter vFilter )
		{
			// With full opacity and no filter, no ImageAttributes are needed.
			if( alpha == 1 & vFilter == ViewFilter.None )
			{
				g.DrawImage( image , x , y , w , h );
				return;
			}
			var myAtr = new ImageAttributes();

			float rt = 1;
			float gt = 1;
			float bt = 1;
			float add = 0;
			float pparam = 0f;
			// Pale feeds half of each other channel into every colour channel, so pure red (1,0,0)
			// becomes (1,0.5,0.5) and colours lighten.
			if( vFilter == ViewFilter.Pale ) pparam = 0.5f;

			// Row 3 scales the source alpha by the alpha argument; row 4 holds the colour offsets,
			// all zero here.
			float[][] objs = {
				new float[]{ rt , pparam , pparam, 0 , 0 } ,
				new float[]{ pparam , gt , pparam, 0 , 0 } ,
				new float[]{ pparam, pparam ,bt  , 0 , 0 } ,
				new float[]{ 0 , 0 , 0 , alpha , 0 } ,
				new float[]{ add , add , add , 0 , 1 } ,
			};

			myAtr.SetColorMatrix( new ColorMatrix( objs ) );

			// The three points are the destination's upper-left, upper-right and lower-left
			// corners, and the whole bitmap is the source.
			g.DrawImage( image , new PointF[]{
			        new PointF( x , y ) ,
			        new PointF( x + w , y ) ,
			        new PointF( x , y + h ) ,
			} , new Rectangle( 0 , 0 , image.Width , image.Height ) , GraphicsUnit.Pixel , myAtr );
		}
		
		public static void DrawToView_Easy( Bitmap image , IceDatas.Pos pos , PointF vCenter , float vZoom )
		{
			float vcx = vCenter.X;
			float vcy = vCenter.Y;
			float zoom = pos.PrimeZoom;
			int w = image.Width;
			int h = image.Height;
		}

		private static void DrawOperator( float zero , float point , float center , int image , float zoom , float viewZ )
		{
			zero += ( point + center ) * viewZ;
			float div = (float)( image / 2 + center ) / (float)image;
			
			float second = (float)( center ) / (float)image;
			float third = (float)( image / 2 );
			float fourth = image * zoom / 2;
		}
	}
}
