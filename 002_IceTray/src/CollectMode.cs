/*
 * Packs collection flags into one byte, and each boolean property reads or writes only its own bit
 * through a mask. A copy of the struct therefore carries every flag by value. The constructor
 * clears all bits and then sets only AllGet.
 */
namespace IceTray
{
	/// <summary>取得時の各種フラグをまとめて持つ構造体</summary>
	internal struct CollectMode
	{
		/// <summary>
		/// Bit layout: 1 AllGet, 2 AllGetBlock, 4 NotLinePos, 16 CrossGet, 32 VirtualFull, 64
		/// OutPut_Frame, 128 OutPut_Center.
		/// </summary>
		private byte state;

		public bool AllGet
		{
			get { return ( state & 1 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 1 );
				else state = ( byte )( state & ~1 );
			}
		}

		public bool AllGetBlock
		{
			get { return ( state & 2 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 2 );
				else state = ( byte )( state & ~2 );
			}
		}

		public bool NotLinePos
		{
			get { return ( state & 4 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 4 );
				else state = ( byte )( state & ~4 );
			}
		}

		public bool CrossGet
		{
			get { return ( state & 16 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 16 );
				else state = ( byte )( state & ~16 );
			}
		}

		public bool VirtualFull
		{
			get { return ( state & 32 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 32 );
				else state = ( byte )( state & ~32 );
			}
		}

		public bool OutPut_Frame
		{
			get { return ( state & 64 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 64 );
				else state = ( byte )( state & ~64 );
			}
		}

		public bool OutPut_Center
		{
			get { return ( state & 128 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 128 );
				else state = ( byte )( state & ~128 );
			}
		}

		public bool IsOutPut
		{
			// True when either output bit, 64 or 128, is set.
			get { return OutPut_Frame || OutPut_Center; }
		}

		public CollectMode( bool allGet )
		{
			state = 0;
			AllGet = allGet;
		}
	}
}
