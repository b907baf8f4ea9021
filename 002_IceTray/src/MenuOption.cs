/*
 * Packs menu-building options into one byte, and each boolean property sets or clears only its own
 * bit (1, 2, 4 and 16). The constructor ignores its argument and only clears all bits, like a
 * default value.
 */
namespace IceTray
{
	/// <summary>メニュー構築時のオプションフラグ</summary>
	internal struct MenuOption
	{
		private byte state;

		public bool NotOutPut
		{
			get { return ( state & 1 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 1 );
				else state = ( byte )( state & ~1 );
			}
		}

		public bool NonTartet
		{
			get { return ( state & 2 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 2 );
				else state = ( byte )( state & ~2 );
			}
		}

		public bool IsLastTarget
		{
			get { return ( state & 4 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 4 );
				else state = ( byte )( state & ~4 );
			}
		}

		public bool NotOption
		{
			get { return ( state & 16 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 16 );
				else state = ( byte )( state & ~16 );
			}
		}

		public MenuOption( bool dummy )
		{
			state = 0;
		}
	}
}
