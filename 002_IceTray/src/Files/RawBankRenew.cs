/*
 * Reloads the image bank of every JointPrime layer in a RawBar from its source path, then
 * optionally runs an auto trace over the bar. RenewStart takes a button lock and hands each layer
 * to BankOneRenew.OneRenewStart. That method picks one case per layer: a layer with no source
 * drops its bank, a source without an active path gets an empty bank, and a path equal to
 * renewPath (or any path when renewPath is null) is re-read and written over the existing bank.
 * Each case reports whether the bank changed, and one change is enough to trigger AutoTraceRun
 * when IceParam.AutoTrace is set.
 */
using System.Collections.Generic;
using System.Windows.Forms ;
using System.Linq ;

using ImageConvert;
using IceTray;
using IceTray.Raws ;


namespace IceTray.Files {
internal static class RawBankRenew {

	// ■レイヤーをまとめて同じ場所のバンクで洗い替えする
	public static void RenewStart ( RawBar tray , string path , bool all ) {
		// Returns with no work when BtLockOn reports true; otherwise the lock is held until
		// BtLockOff at the end.
		if( IceSub.BtLockOn() ) return ;

		// 対象レイヤー取得 - 必要な時陽だけ上書き
		var Prays = tray.GetAllRaws()
			.Where( rw => rw is Raws.Joint.JointPrime )
			.Select( rw => (Raws.Joint.JointPrime) rw ).ToList() ;

		// Turns true once any layer reports a change; the loop still visits every layer so all
		// banks are renewed.
		bool OverRide = false ;
		foreach( var prim in Prays ) {
			bool on = BankOneRenew.OneRenewStart( prim , path , all ) ;
			if( on && !OverRide ) OverRide = true ;
		}

		// 自動ロングマップ
		if( IceParam.AutoTrace ) { if( OverRide ) { AutoTraceRun( tray ) ; } }
		IceSub.BtLockOff() ;
	}

	// ★全画像のイメージレインボーを作っておく？
	// けさ時点では有意義なエラーチェックでないので
	// メソッドにして封入しておく
	public static void AutoTraceRun ( Raws.RawBar rw ) {

		int len = rw.Len ;
		// The original status text is kept so the final text is it plus the done suffix, not
		// stacked on the in-progress suffix.
		string s = IceForm.State.Text ;
		IceForm.State.Text = s + "/トレース中…" ;
		// Refresh repaints the label now, since the loop below holds the UI thread until it
		// finishes.
		IceForm.State.Refresh() ;

		// Each index 0..Len-1 gets its own fresh CollectMode and an empty list; the collected data
		// is not kept here.
		for( int i = 0 ; i < len ; i++ ){
			var coll = new CollectMode( true ) ;
			rw.DataCollect( i , 0 , new List<IceDatas.IceData>() , null , coll ) ;
		}
		IceForm.State.Text = s + "/トレース完了" ;
	}
}

// #############################################################################
// ◆レイヤー単位バンクの置き換え処理

internal static class BankOneRenew {

	/// <summary>
	/// Order matters: ThisSource is tested for null before ActivePath is read from it.
	/// </summary>
	public static bool OneRenewStart ( Raws.Joint.JointPrime rw , string renewPath , bool all ) {


		// バンク元ごと失ったレイヤーは
		if( rw.ThisSource == null ) { return Ptn_SourceNull( rw ) ; }

		// 読み込み元パスが失われて指定がなくパス指定先仕切りのレイヤーは
		string sourcePath = rw.ThisSource.ActivePath ;
		if( sourcePath == null ) { return Ptn_SourcePathLost( rw ) ; }

		// 指定に合致するor全許可 - コレクト作業に入る
		if( sourcePath == renewPath || renewPath == null ) {
			// A null renewPath forces a full read even when all is false.
			bool A = all || renewPath == null ;
			return Ptn_PathBINGO( rw , A , sourcePath ) ;
		}

		// Layers loaded from some other path are left alone and count as unchanged.
		return false ;
	}

	private static bool Ptn_SourceNull ( Raws.Joint.JointPrime rw ) {
		if( rw.MainBank != null ) { rw.MainBank = null ; return true ; }
		return false ;
	}

	// バンクがなければ作り、あれば空にする
	private static bool Ptn_SourcePathLost ( Raws.Joint.JointPrime rw ) {
		var bank = rw.MainBank as IceDatas.IceBank ;

		if( bank == null ) {

			rw.MainBank = new IceDatas.IceBank() ;
			return true ;

		}else {

			// Emptiness is read before ToEmpty so the result says whether content was actually
			// removed.
			bool on = !IceDatas.BankSub.IsEmpty( bank ) ;
			IceDatas.BankSub.ToEmpty( bank ) ;
			return on ;
		}
	}

	private static bool Ptn_PathBINGO
			( Raws.Joint.JointPrime rw , bool AllGet , string sourcePath ) {

		// 読み込み範囲取得 - 画像読み込み
		var readBlock = Images.CreateReadBlock.LetsGo( rw , AllGet , true ) ;
		var datas = Files.Input.ImageInput.Read_Assign( sourcePath , readBlock ) ;

		BankOverride( rw , datas ) ;
		// Reports a change even when the read fails, because BankOverride then drops the bank.
		return true ;
	}

	private static void BankOverride
			( Raws.Joint.JointPrime rw , List<IceDatas.IceImage> datas ) {

		// 読み込みができなかった場合はバンクを外す
		if( datas == null ) { rw.MainBank = null ; return ; }

		// バンク取得 - なかったら作る
		var bank = rw.MainBank as IceDatas.IceBank ;
		// The existing bank object is kept and filled via BankSub.OverRide, so holders of
		// rw.MainBank see the new images; a bank is created only when there is none.
		if( bank == null ) { bank = new IceDatas.IceBank() ; rw.MainBank = bank ; }

		// バンクを作って要素を上書きつー流れ
		var newBank = new IceDatas.IceBank( datas ) ;
		IceDatas.BankSub.OverRide( bank , newBank ) ;
	}
}

}
