/*
 * Composites layers one at a time onto one byte canvas, 4 bytes per pixel, whose size and origin
 * come from an IceBank, and returns the result as an IceKeeping. Before each OneCompoStart call a
 * caller may choose a filter mode with a Prepare method and a mask with MaskPrepare. Both settings
 * apply to that one call only, because the mode returns to Normal and the mask is cleared
 * afterwards. With a mask, the layer is first drawn through the chosen filter onto its own copy,
 * recoloured through the mask, and then composited plainly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using IceDatas;
using ImageConvert.ByteImages;
using ColorPick;


namespace ImageConvert.Compositer
{
	class CutmComper
	{
		HashSet<IceImage> hash;

		private enum CompPtn{ Normal = 0 , OneColor , LineChange , Filter , None }
		private CompPtn next = CompPtn.Normal;

		private Size mySz;
		private Point myPt;
		private byte[] myData;  //最終結果か

		private byte[] three;
		private Dictionary<int,byte[]> lcDic;
		private Func<int,bool> isCopy;
		private IceImage cloud;
		private byte[] color;
		private IceConv conv;
		
		public CutmComper( IceBank prime )
		{
			var list = prime.InObjects();
			// Called before prime.Size and prime.Point are read below.
			BankSub.Composit_CanvasSize( list , prime );
			hash = new HashSet<IceImage>( list );

			mySz = prime.Size;
			myPt = prime.Point;
			
			// An unusable size leaves myData null, and CompoCheck then skips every layer; a 3x2
			// canvas takes 24 bytes.
			if( !mySz.IsUnUse() ) myData = new byte[mySz.Height * mySz.Width * 4];
			
		}

		public void OneCompoStart( IceImage ly )
		{
			if( CompoCheck( ly ) )
			{
				if( MaskPrepared() ) OneCompo_Mask( ly );
				else
				{
					Point p = GetDif( ly );
					Assign( myData , mySz , p , ly.FullData , ly.Size );
				}
			}
			else if( MaskPrepared() ) cloud = null;
			next = CompPtn.Normal;
		}

		private void OneCompo_Mask( IceImage ly )
		{
			byte[] canvas = MaskCanvas( ly );

			//色付け
			MaskSprinkle( canvas , ly );
			
			// Reset before Assign so the copy, already filtered in MaskCanvas, is composited
			// plainly rather than filtered twice.
			next = CompPtn.Normal;
			Point p = GetDif( ly );
			Assign( myData , mySz , p , canvas , ly.Size );
			cloud = null;
		}

		private void Assign( byte[] canvas , Size cSize , Point dif , byte[] draw , Size dSize )
		{
			// Dispatches on the mode set by the Prepare methods; a mode whose data was never
			// supplied throws, and None matches no branch, so nothing is drawn.
			if( next == CompPtn.Normal    )  ByteComposit.ByteCanvas( canvas , cSize , dif , draw , dSize );
			else if( next == CompPtn.OneColor  )
			{
				if( three == null ) throw new Exception();
				BankComposit.OneLayerFlt_OneColor( canvas , cSize , dif , draw , dSize , three );
			}
			else if( next == CompPtn.LineChange)
			{
				if( lcDic == null ) throw new Exception();
				BankComposit.OneLayerFlt_Change( canvas , cSize , dif , draw , dSize , lcDic , false );
			}
			else if( next == CompPtn.Filter    )
			{
				if( isCopy == null ) throw new Exception();
				BankComposit.OneLayerFlt_IsCopy( canvas , cSize , dif , draw , dSize , isCopy );
			}
		}

		public void Prepare_OneColor( int obj )
		{
			next = CompPtn.OneColor;
			byte[] btsObj = ColorBit.IntToByte( obj );
			three = btsObj;
		}

		public void Prepare_LineChange( Dictionary<int,byte[]> obj )
		{
			next = CompPtn.LineChange;
			lcDic = obj;
		}

		public void Prepare_Filter( Func<int,bool> obj )
		{
			next = CompPtn.Filter;
			isCopy = obj;
		}

		/// <summary>
		/// The mask stays set until the next OneCompoStart call, which clears it whether or not the
		/// layer is drawn.
		/// </summary>
		public void MaskPrepare( IceImage mask , byte[] bt , IceConv func )
		{
			cloud = mask;
			color = bt;
			conv = func;
		}

		private bool MaskPrepared()
		{
			return ! ( cloud == null );
		}

		private byte[] MaskCanvas( IceImage ly )
		{
			if( next == CompPtn.Normal )
			{
				// In Normal mode the copy is the layer's bytes unchanged, so recolouring never
				// writes into the layer's own buffer.
				byte[] n = ly.FullData.Clone() as byte[];
				if( n== null ) throw new Exception( );
				return n;
			}
			// Otherwise the active filter draws the layer onto a blank buffer of the same size at
			// offset zero.
			byte[] tst = new byte[ ly.FullData.Length ];
			Assign( tst , ly.Size , Point.Empty , ly.FullData , ly.Size );
			return tst;
		}

		private void MaskSprinkle( byte[] canvas , IceImage ly )
		{
			// Wraps the layer copy and the mask, each with its own size and point, then applies
			// CloudChange with the stored color and conv.
			ImageMapLC tester = new ImageMapLC( canvas , ly.Size , ly.Point );
			ImageMapLC mask = new ImageMapLC( cloud.FullData , cloud.Size , cloud.Point );
			tester.CloudChange( mask , color , conv );
		}

		#region indexer
		/// <summary>
		/// Reads or writes the colour bytes given to MaskPrepare; color is null before that call.
		/// </summary>
		public byte this[ int idx ]
		{
			get { return color[idx]; }
			set { color[idx] = value; }
		}


		private IceImage Cloud { get { return cloud ?? null; } }
		private IceImage Cloud2 { get; set; }
		#endregion

		#region testingLeft
		private byte[] Change<T>( T a ) where T : IceImage { return a.FullData;}
		void test()
		{
			IceBank ib = new IceBank();
			Change<IceBank>( ib );
			Change<IceImage>( ib );
			IceImage nc = new IceByte();
			var nib = (IceBank)nc;
		}
		#endregion

		#region other

		/// <summary>
		/// A layer is drawn only when the canvas exists and the layer is at least 1x1.
		/// </summary>
		private bool CompoCheck( IceImage ly )
		{
			if( myData == null ) return false;
			if( ly.Size.IsUnUse() ) return false;
			return true;
		}

		/// <summary>
		/// Layer position relative to the canvas origin; a layer at (10,5) on a canvas at (4,1)
		/// lands at (6,4).
		/// </summary>
		private Point GetDif( IceImage ly )
		{
			Point p = ly.Point;
			return new Point( p.X - myPt.X , ly.Point.Y - myPt.Y );
		}
		#endregion

		#region ResultKeeping
		/// <summary>
		/// If the canvas was never allocated, IceKeeping receives null and leaves its image unset.
		/// </summary>
		public IceKeeping ResultKeeping()
		{
			IceKeeping keeping = new IceKeeping( myData , mySz , myPt );
			return keeping;
		}
		#endregion
	}
}
