/*
 * Records palette edits as undo entries and replays them in either direction. Each Set method
 * packs its arguments into an object array in a fixed order, tags it with a pattern in a DoData,
 * and passes it to NewDataSet. UndoList hands entries back to UndoOperator.Do through DoXXdoCore.
 * Do dispatches on the tag and the direction flag, and each handler reads the same array slots by
 * position, casts them and calls the view's ac methods. Slot 0 holds the owning control and slot 1
 * the view; EnableCheck looks only at these two, and the handlers read from slot 1 onward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GeneralO;
using ColorPick.PalletDatas;
using ColorPick.PalletDatas.Group;

namespace ColorPick.ViewForm
{
	internal class UndoList : UndoListPrime
	{
		/// <summary>
		/// Hands each entry and its direction flag to UndoOperator.Do, so the result reported back
		/// is that method's success flag.
		/// </summary>
		protected override Func<DoData , bool , bool> DoXXdoCore
		{
			get
			{
				return ( d , vct ) =>
				{
					return UndoOperator.Do( d , vct );
				};
			}
		}

		/// <summary>
		/// Returns false for every entry, whatever it contains.
		/// </summary>
		protected override bool UniteCheck( DoData data )
		{
			return false;
		}

		/// <summary>
		/// Reports an entry usable only when slots 0 and 1 both hold live controls. A null, a value
		/// that is not a Control (the as cast gives null), a disposed control, or an array shorter
		/// than two slots (caught as an exception) all give false.
		/// </summary>
		protected override bool EnableCheck( object[] data )
		{
			try
			{
				Func<Control , bool> act = ( c ) =>
				{
					if( c == null ) return true;
					if( c.IsDisposed ) return true;

					return false;
				};

				var con = data[0] as Control;
				var vg = data[1] as Control;
				if( act( con ) ) return false;
				if( act( vg ) ) return false;
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// data->cntrol,view,x,y,color,memo
		/// </summary>
		/// <param name="parent">データを保持するコントロール</param>
		/// <param name="view">対象のビューファインダー</param>
		/// <param name="x">色を変えるx座標</param>
		/// <param name="y">色を変えるy座標</param>
		/// <param name="c">変えたい色情報</param>
		/// <param name="memo">以前の色</param>
		public void SetColorSet( Control parent , OnePalletView view , int x , int y , Color c , Color memo )
		{
			// Slot order must match ColorSet's reads: slot 4 is the new colour used on redo, and
			// slot 5 is the previous colour used on undo.
			object[] data = new object[] { parent , view , x, y , c , memo };
			var undo = new DoData( UndoPtrn.ColorSet , data );
			NewDataSet( undo );
		}

		/// <summary>
		/// dat->control,view,x,name,nameMemo
		/// </summary>
		/// <param name="parent">データを保持するコントロール</param>
		/// <param name="view">対象のビューファインダー</param>
		/// <param name="x">色を変えるx座標</param>
		/// <param name="name">指定するネーム</param>
		/// <param name="memo">以前のネーム</param>
		public void SetHeadName( Control parent , OnePalletView view , int x , string name , string memo )
		{
			// Slot 3 is the name applied on redo and slot 4 the name restored on undo, matching
			// HeadName's reads.
			object[] data = new object[] { parent , view , x , name , memo };
			var undo = new DoData( UndoPtrn.HeadName , data );
			NewDataSet( undo );
		}

		/// <summary>
		/// data->control,view,index,colorRow
		/// </summary>
		/// <param name="parent">データを保持するコントロール</param>
		/// <param name="view">対象のビューファインダー</param>
		/// <param name="x">対象の行</param>
		/// <param name="ln">足したライン</param>
		public void SetLineInsert( Control parent , OnePalletView view , int x , ColorRowLine ln , PalletGroup group )
		{
			// The group in slot 4 is read only when the line is put back, through the LineDelete
			// helper.
			object[] data = new object[] { parent , view , x , ln , group };
			var undo = new DoData( UndoPtrn.LineInsert , data );
			NewDataSet( undo );
		}

		/// <summary>
		/// data->control,view,index,colorRow
		/// </summary>
		/// <param name="parent">データを保持するコントロール</param>
		/// <param name="view">対象のビューファインダー</param>
		/// <param name="x">対象の行</param>
		/// <param name="memo">省いたライン</param>
		public void SetLineDelete( Control parent , OnePalletView view , int x , ColorRowLine memo , PalletGroup group )
		{
			// Same slot layout as SetLineInsert, so one pair of helpers serves both patterns with
			// the direction reversed.
			object[] data = new object[] { parent , view , x , memo , group };
			var undo = new DoData( UndoPtrn.LineDelete , data );
			NewDataSet( undo );
		}

		/// <summary>
		/// data->control,view,cat,dog,g1,g2
		/// </summary>
		/// <param name="parent">データを保持するコントロール</param>
		/// <param name="view">対象のビューファインダー</param>
		/// <param name="cat">移動前インデックス</param>
		/// <param name="dog">移動後インデックス</param>
		/// <param name="g1">移動時のグループ</param>
		/// <param name="g2">戻す時のグループ</param>
		public void SetLineMove( Control parent , OnePalletView view , int cat , int dog ,PalletGroup g1 , PalletGroup g2 )
		{
			// Slots 2 and 3 are the source and destination indices; LineMove swaps them and uses
			// g2 instead of g1 when undoing.
			object[] data = new object[] { parent , view , cat , dog,g1,g2 };
			var undo = new DoData( UndoPtrn.LineMove , data );
			NewDataSet( undo );
		}
	}

	internal static class UndoOperator
	{
		/// <summary>
		/// vctUndo true means undo. Returns the handler's success flag, or false for a pattern no
		/// branch knows.
		/// </summary>
		public static bool Do( DoData data , bool vctUndo )
		{
			if( data.Ptrn == UndoPtrn.ColorSet )
			{
				return ColorSet( ( object[] )data.Data , vctUndo );
			}
			else if( data.Ptrn == UndoPtrn.HeadName )
			{
				return HeadName( ( object[] )data.Data , vctUndo );
			}
			else if( data.Ptrn == UndoPtrn.LineInsert )
			{
				// The LineInsert helper calls acLineDelete, so undoing an insert removes the line.
				// Redoing goes through the LineDelete helper, which calls acLineInsert with the
				// stored group. The LineDelete pattern below uses the same helpers the other way
				// round.
				if( vctUndo == true ) return LineInsert( ( object[] )data.Data );
				else return LineDelete( ( object[] )data.Data );
			}
			else if( data.Ptrn == UndoPtrn.LineDelete )
			{
				if( vctUndo == true ) return LineDelete( ( object[] )data.Data );
				else return LineInsert( ( object[] )data.Data );
			}
			else if( data.Ptrn == UndoPtrn.LineMove )
			{
				return LineMove( ( object[] )data.Data , vctUndo );
			}

			return false;
		}

		/// <summary>
		/// data->control,view,x,y,color,memo
		/// </summary>
		private static bool ColorSet( object[] data , bool undo )
		{
			try
			{
				OnePalletView v = ( OnePalletView )data[1];
				int index = ( int )data[2];
				int y = ( int )data[3];
				// For example, after a cell is recoloured from black to red, undo passes black
				// (slot 5) and redo passes red (slot 4).
				Color co = undo ? ( Color )data[5] : ( Color )data[4];

				v.acColorSet( index , y , co , true );
			}
			catch
			{
				// A bad cast or a short array ends in false instead of propagating; the other
				// handlers do the same.
				return false;
			}

			return true;
		}

		/// <summary>
		/// data->control,view,x,name,nameMemo
		/// </summary>
		private static bool HeadName( object[] data , bool undo )
		{
			try
			{
				OnePalletView v = ( OnePalletView )data[1];
				int index = ( int )data[2];
				string nm = undo ? ( string )data[4] : ( string )data[3];

				v.acNameChange( index , nm , true );
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// data->control,view,index,colorRow
		/// </summary>
		private static bool LineInsert( object[] data )
		{
			try
			{
				OnePalletView v = ( OnePalletView )data[1];
				int index = ( int )data[2];
				var line = ( ColorRowLine )data[3];

				v.acLineDelete( index , line , true );
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// data->control,view,index,colorRow
		/// </summary>
		private static bool LineDelete( object[] data )
		{
			try
			{
				OnePalletView v = ( OnePalletView )data[1];
				int index = ( int )data[2];
				var line = ( ColorRowLine )data[3];
				var group = ( PalletGroup )data[4];

				v.acLineInsert( index , line ,group, true );
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// data->control,view,cat,dog,g1,g2
		/// </summary>
		private static bool LineMove( object[] data , bool vctUndo )
		{
			try
			{
				OnePalletView v = ( OnePalletView )data[1];
				var cat = ( int )data[2];
				var dog = ( int )data[3];
				var g1 = ( PalletGroup )data[4];
				var g2 = ( PalletGroup )data[5];
				// Undo moves the line from dog back to cat with g2; redo repeats cat to dog with
				// g1.
				if( vctUndo )
					v.acLineMove( dog , cat , g2 , true );
				else
					v.acLineMove( cat , dog , g1 , true );
			}
			catch
			{
				return false;
			}

			return true;
		}
	}
}
