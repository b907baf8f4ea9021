/*
 * Holds a position on the freeze view in a few packed fields: the pane, before/inside/after flags
 * for the side and row axes, a frame, a row and two indexes. The pane uses the low four bits of
 * state and the range flags the high four, so setting one never disturbs the other. Callers fill
 * it through the constructor, FromContentPoint or SetSideIn, and test it with IsRightMap and
 * IsUnderMap.
 */
using System;
using System.Drawing;

using IceTray.Freeze;

namespace IceTray
{
	/// <summary>欄とフレーム・列の位置を持つ構造体</summary>
	internal struct MapPoint
	{
		/// <summary>
		/// Bits 1, 2, 4 and 8 each mark one pane; 16 and 32 are SidePre and SideOver; 64 and 128
		/// are RowPre and RowOver.
		/// </summary>
		private byte state;
		private short frame;
		private byte row;
		private short index;
		private byte turn;

		public MapPoint( MapName map )
		{
			state = 0;
			frame = 0;
			row = 0;
			index = 0;
			turn = 0;
			Map = map;
		}

		public MapName Map
		{
			get
			{
				// If several pane bits were set, the first in this order wins; the setter always
				// leaves just one.
				if ( ( state & 1 ) > 0 ) return MapName.Content;
				if ( ( state & 2 ) > 0 ) return MapName.Compo;
				if ( ( state & 4 ) > 0 ) return MapName.Head;
				if ( ( state & 8 ) > 0 ) return MapName.Top;
				return MapName.None;
			}
			set
			{
				switch ( value )
				{
					// Masking with 240 clears the pane bits and keeps the range flags.
					case MapName.Content : state = ( byte )( ( state & 240 ) | 1 ) ; return ;
					case MapName.Compo : state = ( byte )( ( state & 240 ) | 2 ) ; return ;
					case MapName.Head : state = ( byte )( ( state & 240 ) | 4 ) ; return ;
					case MapName.Top : state = ( byte )( ( state & 240 ) | 8 ) ; return ;
					default : state = ( byte )( state & 240 ) ; return ;
				}
			}
		}

		public int Frame
		{
			get { return frame; }
			// Stored as a short, so values outside its range wrap.
			set { frame = ( short )value; }
		}

		///<summary>内部では+1して保持する</summary>
		public int Row
		{
			// Row is stored plus one in a byte, so a default point reads -1. Example: Row 3 stores
			// 4.
			get { return row - 1; }
			set { row = ( byte )( value + 1 ); }
		}

		public bool SidePre
		{
			get { return ( state & 16 ) > 0; }
			set
			{
				// Pre and Over on one axis exclude each other, so setting one clears the other; In
				// means neither is set.
				if ( value ) state = ( byte )( ( state & ~32 ) | 16 );
				else state = ( byte )( state & ~16 );
			}
		}

		public bool SideOver
		{
			get { return ( state & 32 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( ( state & ~16 ) | 32 );
				else state = ( byte )( state & ~32 );
			}
		}

		public bool SideIn
		{
			get { return ( state & 48 ) == 0; }
			set
			{
				// Setting true clears both side flags, while setting false throws.
				if ( value ) state = ( byte )( state & ~48 );
				else throw new Exception();
			}
		}

		public bool RowPre
		{
			get { return ( state & 64 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( ( state & ~128 ) | 64 );
				else state = ( byte )( state & ~64 );
			}
		}

		public bool RowOver
		{
			get { return ( state & 128 ) > 0; }
			set
			{
				if ( value ) state = ( byte )( ( state & ~64 ) | 128 );
				else state = ( byte )( state & ~128 );
			}
		}

		public bool RowIn
		{
			get { return ( state & 192 ) == 0; }
			set
			{
				if ( value ) state = ( byte )( state & ~192 );
				else throw new Exception();
			}
		}

		public int SideIndex
		{
			get { return index; }
			set { index = ( short )value; }
		}

		public int RowIndex
		{
			get { return turn; }
			// Stored in a byte, so values outside 0..255 wrap.
			set { turn = ( byte )value; }
		}

		public int GetIndex( bool side )
		{
			if ( side ) return SideIndex;
			return RowIndex;
		}

		public bool SideOrRowIn( bool side )
		{
			if ( side ) return SideIn;
			return RowIn;
		}

		public void SetSideIn( int difX , int len , bool side )
		{
			// Classifies difX against 0..len-1 on the chosen axis: negative sets Pre, inside sets
			// In, and len or more sets Over. Example: len 4 and difX 4 give Over.
			if ( difX < 0 )
			{
				if ( side ) SidePre = true;
				else RowPre = true;
				return;
			}
			if ( 0 <= difX && difX < len )
			{
				if ( side ) SideIn = true;
				else RowIn = true;
				return;
			}
			if ( side ) SideOver = true;
			else RowOver = true;
		}

		public bool IsSideAndRowIn
		{
			get { return SideIn && RowIn; }
		}

		public bool IsRightMap
		{
			get
			{
				if ( Map == MapName.Content ) return true;
				if ( Map == MapName.Compo ) return true;
				return false;
			}
		}

		public bool IsUnderMap
		{
			get
			{
				if ( Map == MapName.Content ) return true;
				if ( Map == MapName.Head ) return true;
				return false;
			}
		}

		public Point ToPoint
		{
			get { return new Point( Frame , Row ); }
		}

		///<summary>Xが-1で前、-2で後ろ、それ以外はインデックスとして読み込む</summary>
		public void FromContentPoint( bool Side , Point cat , int amari )
		{
			// X of -1 marks before and -2 marks after; any other X is stored as the index. For
			// side, Y is the frame and amari the row; for row the roles swap.
			Map = MapName.Content;
			if ( Side )
			{
				if ( cat.X == -1 ) SidePre = true;
				else if ( cat.X == -2 ) SideOver = true;
				else SideIndex = cat.X;
				Frame = cat.Y;
				Row = amari;
				return;
			}
			if ( cat.X == -1 ) RowPre = true;
			else if ( cat.X == -2 ) RowOver = true;
			else RowIndex = cat.X;
			Row = cat.Y;
			Frame = amari;
		}

		public static bool operator ==( MapPoint dog , MapPoint cat )
		{
			// Compares the packed state, frame and row fields.
			if ( cat.state != dog.state ) return false;
			if ( cat.frame != dog.frame ) return false;
			if ( cat.row != dog.row ) return false;
			return true;
		}

		public static bool operator !=( MapPoint dog , MapPoint cat )
		{
			if ( dog == cat ) return false;
			return true;
		}

		public override bool Equals( object o )
		{
			return false;
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
