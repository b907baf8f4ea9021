/*
 * Keeps one lazily created PalletViewForm and hands it out either shown or as a plain Form. Both
 * ShowForm and GetForm go through CreateForm and then PathLoad, so a palette file is read only
 * when the path is given and exists.
 */
using System;
using System.Windows.Forms;
using ColorPick.ViewForm;
using GeneralO;
namespace IceTray.Forms{
	///<summary>PalletFormのインスタンスを作成・管理するクラス</summary>
	public static class PalletViewAgent{
		static PalletViewForm myForm=null;
		static EventHandler ld;
		///<summary>フォームの有効性を判定する、プロパティ</summary>
		public static bool IsEmpty{
			// This is also true after the user closes the form, because the old instance is then
			// disposed and CreateForm builds a new one.
			get{ return myForm==null || myForm.IsDisposed ;}
		}
		static PalletViewForm CreateForm(){
			if(IsEmpty){
				myForm=new PalletViewForm();
                var bt = myForm.MyCtrl.BtForTray;
                bt.Text="トレイ更新";
                // The handler is attached only when a new form is built, so reusing a form never
                // adds a second handler to the same button.
                bt.Click+=(s,e)=>Images.PalletUsing.TrayReset();
			}
			return myForm;
		}
		///<summary>インスタンスを作り(もしくは使い回して)、表示する</summary>
		public static void ShowForm(){
			 ShowForm(null);	
		}
		///<summary>表示しているフォームを、最前面に持ってくる</summary>
		public static void ShowForm(string path){
			var fm=CreateForm();
			PathLoad(fm,path);
			fm.ShowOrActive();
		}
		///<summary>フォームのインスタンスを返す インスタンスが無い場合は作成し返す</summary>
		public static Form GetForm(){
			return GetForm(null);
		}
		///<summary>フォームのインスタンスを返す インスタンスが無い場合は作成し返す</summary>
		public static Form GetForm(string path){
			var fm=CreateForm();
			PathLoad(fm,path);
			return fm;
		}
        static void PathLoad(PalletViewForm fm,string path){
            // A null or missing path keeps whatever palette the form already holds; only a file
            // that exists reloads it.
            if(path==null||!System.IO.File.Exists(path))return ;
            fm.MyCtrl.PalletFromPath(path);

        }
	}
}
