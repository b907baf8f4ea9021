/*
 * Extension that treats a Size with width or height below one as unusable.
 */
using System.Drawing;

namespace IceDatas
{
	static class ExPand2
	{
		public static bool IsUnUse( this Size s )
		{
			if( s.Width  < 1 ) return true;
			if( s.Height < 1 ) return true;
			return false;
		}
	}
}
