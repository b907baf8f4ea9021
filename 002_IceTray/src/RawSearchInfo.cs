/*
 * Packs bar search conditions into one byte, and each property sets or clears only its own bit: 1
 * IsSideJoin, 2 IsTableLine, 4 VirtualFull, 8 InSet, 64 ForCrossLine, 128 ForOperate.
 */
namespace IceTray
{
	/// <summary>バー検索時の条件フラグ</summary>
	internal struct RawSearchInfo
	{
		private byte state;

		public bool IsSideJoin
		{
			get { return ( state & 1 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 1 );
				else state = ( byte )( state & ~1 );
			}
		}

		public bool IsTableLine
		{
			get { return ( state & 2 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 2 );
				else state = ( byte )( state & ~2 );
			}
		}

		public bool VirtualFull
		{
			get { return ( state & 4 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 4 );
				else state = ( byte )( state & ~4 );
			}
		}

		public bool InSet
		{
			get { return ( state & 8 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 8 );
				else state = ( byte )( state & ~8 );
			}
		}

		public bool ForCrossLine
		{
			get { return ( state & 64 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 64 );
				else state = ( byte )( state & ~64 );
			}
		}

		public bool ForOperate
		{
			get { return ( state & 128 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( state | 128 );
				else state = ( byte )( state & ~128 );
			}
		}

		/// <summary>
		/// The parameter is ignored; this only clears every flag.
		/// </summary>
		public RawSearchInfo( bool dummy )
		{
			state = 0;
		}

		public RawSearchInfo( bool side , bool full )
		{
			// All flags are cleared first, so any flag not set here starts false.
			state = 0;
			IsSideJoin = side;
			VirtualFull = full;
		}

		public RawSearchInfo( bool side , bool full , bool table )
		{
			// Same as the two-flag form plus IsTableLine; InSet, ForCrossLine and ForOperate stay
			// false.
			state = 0;
			IsSideJoin = side;
			VirtualFull = full;
			IsTableLine = table;
		}
	}
}
