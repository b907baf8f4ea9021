/*
 * Image layer that keeps a bitmap and a position, built from a ready bitmap or by converting raw
 * pixel bytes of a known size. The constructors return early on null input, leaving the image
 * unset and the position at Pos.Default. Point is read from the position and ignores assignment,
 * so moving the layer must go through Pos.
 */
using System.Drawing;

using ImageConvert;

namespace IceDatas
{
	public class IceView : IceImage
	{
		protected Bitmap _img;
		private bool posLock = false;
		protected Pos pos = Pos.Default;
		protected IceView() : base( ){ }

		#region 
		public IceView( Bitmap img , Size s , Pos p )
		{
			if( img == null ) return;
			_img = img;
			pos = p;
			size = s;
		}
		public IceView( IceData data ) : this( data.FullData , data.Size , data.Pos )
		{
		}
		public IceView( byte[] fullData , Size s , Pos p )
		{
			if( fullData == null ) return;
			_img = BitmapConvert.ToBitmap( fullData , s );
			size = s;
			pos = p;
		}
		#endregion
		public override Bitmap Img
		{
			get { return _img; }
			set { _img = value; }
		}
		public override Pos Pos
		{
			get { return pos; }
			set { pos = value; }
		}
		public override Point Point
		{
			get { return pos.Point; }
			set {  }
		}
		public override bool PosLock
		{
			get { return posLock; }
			set { posLock = value; }
		}
	}
}
