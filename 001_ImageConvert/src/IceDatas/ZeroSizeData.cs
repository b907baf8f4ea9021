/*
 * View that always reports an empty Size and discards every Size assignment.
 */
using System.Drawing;

using PsdConvert;

namespace IceDatas
{
	public class ZeroSizeData : IceView
	{
		public ZeroSizeData() :base(){ }
		public ZeroSizeData( LayerData ly ) : base() { InfoSet( ly , false ); }

		public override Size Size
		{
			get { return Size.Empty; }
			set {  }
		}
	}
}
