/*
 * Turns a raw 4-byte-per-pixel buffer into a view image rescaled by ReadZoom, and builds its
 * position with 100 divided by ReadZoom, which is 100 at the default zoom of 1.
 */
using System.Drawing;

using ImageConvert;

namespace IceDatas
{
	/// <summary>
	/// CutmComperが使う、放置用のデータ
	/// </summary>
	public class IceKeeping : IceView
	{
		public static float ReadDefault = 1f;   //CPU/MEM負荷軽減の為、
		/// <summary>
		/// Copied from ReadDefault as each instance is built, so changing ReadDefault affects only
		/// instances created later.
		/// </summary>
		private readonly float ReadZoom = ReadDefault;

		public IceKeeping( byte[] bt , Size s , Point p )
		{
			// An unusable size or null bytes leave the image unset.
			if( s.IsUnUse() ) return;
			if( bt == null ) return;
			Bitmap data = BitmapConvert.ToBitmap( bt , s );
			_img = BitmapConvert.ZoomChange( data , ReadZoom );
			data.Dispose();
			pos = new Pos( p , 1f / ReadZoom * 100f );
			size = s;
		}
	}
}
