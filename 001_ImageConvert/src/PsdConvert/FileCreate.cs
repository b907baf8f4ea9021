using System;
using System.Linq;
using System.Drawing;
using System.IO;

using IceDatas;

namespace PsdConvert
{
	/// <summary>
	/// 切ったデータをPSDファイルに変換して保存
	/// </summary>
	public static class FileCreate
	{
		/// <summary>
		/// Length fields are written before the layers, so the buffer is sized from every layer's
		/// info and data size first.
		/// </summary>
		public static void FileWrite( PsdData psd , string path )
		{
			int headerSize = psd.Header.ByteSize;
			// Fourteen bytes cover the two 4-byte length fields and the 2-byte layer count written
			// below, and the 4-byte global layer mask length left zero at the end.
			int restLength = 14;
			foreach( var layer in psd.Layers )
			{
				restLength += layer.InfoSize();
				restLength += layer.DataSize();
			}
			// Layer
			int sumByte = headerSize + restLength;
			byte[] outBt = new byte[sumByte];

			//単純に結合
			long index = 0;
			psd.Header.ByteWrite( outBt , ref index );
			// Each length leaves out its own 4-byte field; the inner one also the global layer mask length.
			Writer.WriteInt( outBt , ref index , 4 , restLength - 4 );
			Writer.WriteInt( outBt , ref index , 4 , restLength - 12  );
			Writer.WriteInt( outBt , ref index , 2 , psd.Layers.Count  );

			// All layer records must come before any channel data.
			foreach( var layer in psd.Layers ) layer.WriteInfo( outBt, ref index );
			foreach( var layer in psd.Layers ) layer.WriteChannel( outBt, ref index );

			using( var inputStream = new FileStream( path , FileMode.Create , FileAccess.Write ) ) inputStream.Write( outBt , 0 , outBt.Length );
		}

		public static void FileWrite( IceBank bank , PsdHeader header , string path )
		{
			PsdData data = new PsdData( header );
			Size s = data.Size;
			
			foreach( var d in bank.Datas ) LayerCreateAdd( data , d , s , true );

			FileWrite( data , path );
		}

		/// <summary>
		/// A nested bank becomes a group: a closing marker layer, its children, then an opening
		/// layer carrying the group. Every layer but the closing marker is written with eye set to
		/// true.
		/// </summary>
		private static void LayerCreateAdd( PsdData psd , IceData data , Size canvas , bool eye = false )
		{
			IceBank ice = data as IceBank;
			if( ice != null )
			{
				SetUnder under = new SetUnder();
				LayerData uCreate = new LayerData( under , canvas , false );
				psd.Layers.Add( uCreate );
				foreach( var d in ice.Datas ) LayerCreateAdd( psd , d , canvas , true ); //もう一回
				SetTop top = new SetTop( ice );
				LayerData tCreate = new LayerData( top , canvas , eye );
				psd.Layers.Add( tCreate );
				return;
			}
			LayerData create = new LayerData( data , canvas , eye );
			psd.Layers.Add( create );
		}
	}
}
