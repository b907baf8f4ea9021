/*
 * Shows a scrollable stack of pallet views and connects them to an info bar, an undo list, and the
 * color picker and name panels of the parent PalletViewForm. Pallets come from dropped or passed
 * file paths (.itpd gives one pallet, .itpn a list of them) or from the new button. Each is added
 * to Pallets and laid out top to bottom. A mouse press on a pallet records it as AP, and on a
 * normal read also stores its line and row as ActiveLine and memoRow. Picker results then go to
 * AP, while ChangeColorSet writes into ActiveLine and refreshes the labels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ColorPick.ViewForm.Picker;//[PickAID]color pick tool
using PalletData = ColorPick.PalletDatas.PalletData;//1pallet
using ColorRowLine = ColorPick.PalletDatas.ColorRowLine;//color line
using System.IO;
using System.Linq;
namespace ColorPick.ViewForm
{
	/// <summary>
	/// pallet全体
	/// </summary>
	public partial class PalletViewControl : UserControl
	{

		#region ▽create
		/// <summary>
		/// Every view added by __PalletAdd, in display order; PalletArrangement stacks them in this
		/// order, and CPF_ColorSelected ignores an AP that is not in this list.
		/// </summary>
		List<OnePalletView> Pallets=new List<OnePalletView>();
		internal UndoList Undo=new UndoList();
		/// <summary>
		/// Pallet last pressed; po_MouseClick sets it even when the press is not a normal read.
		/// </summary>
		OnePalletView AP;
		/// <summary>
		/// ActiveLine and memoRow are set together, only on a normal read; ChangeColorSet does
		/// nothing while ActiveLine is null.
		/// </summary>
		ColorRowLine ActiveLine;
		int memoRow;

		/// <summary>
		/// c
		/// </summary>
		public PalletViewControl()
		{
			InitializeComponent();


			//[DRUG]ドラックアンドドロップ 渡され側
			Undo.ButtonsSet(btUndo,btRedo);//ボタン登録はこの辺で
			this.AllowDrop=true;//ドラッグされるのを許可の設定
			this.DragEnter+=new DragEventHandler(PalletViewForm_DragEnter);
			this.DragDrop+=new DragEventHandler(PalletViewForm_DragDrop);
			//[PickAID]
			btColorPickShow.Click+=delegate(object s,EventArgs e){
				ColorPickFormShow();
			};
			//[NameTABLE]
			btPalletNameShow.Click+=delegate(object s,EventArgs e){
				NameControlShow();
			};
		}
		#endregion

		#region ▽drug&drop
		void PalletViewForm_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))//ドラッグされてきたのがファイルか調べる
			{
				e.Effect=DragDropEffects.Copy;//ファイルならドロップ効果をCopyに
			}
			else//ファイル以外の場合はドロップ処理
			{
				e.Effect=DragDropEffects.None;//ファイル以外ならドロップ効果をNoneに
			}
		}
		void PalletViewForm_DragDrop(object sender, DragEventArgs e)
		{
			string[] fs=(string[])e.Data.GetData(DataFormats.FileDrop,false);//ドロップされたすべてのファイル名を配列に取得
			foreach(string path in fs){
				PalletFromPath(path);//それぞれ読み取る
			}
		}
		/// <summary>
		/// 1pallet分のデータからViewを作る
		/// </summary>
		/// <param name="path"></param>
		public void PalletFromPath(string path)
		{
			// Only the exact, case-sensitive extensions .itpd and .itpn are handled; any other
			// file is ignored without notice.
			string ex=System.IO.Path.GetExtension(path);
			if(ex==".itpd"){
				PalletData pd=PalletData.LineLoad(path);
				__PalletAdd(pd);
			}
			else if(ex==".itpn"){
				// An .itpn file loads a list of pallets, and each entry becomes its own view.
				var list=PalletDatas.PalletName.Loader.OnNameLoad(path,null);
				foreach(var a in list){
					__PalletAdd(a);
				}
			}
		}
		#endregion

		#region ▽Add & Arrangement
		private void __PalletAdd(PalletData p)
		{
			// A null pallet, as from the new button, is replaced by a new PalletData, so a view is
			// still created.
			if(p==null)p=new PalletData();
			OnePalletView po=new OnePalletView(p,this);
			Pallets.Add(po);

			// Layout runs before the handlers are hooked; afterwards, a resize of any one view
			// lays out the whole stack again.
			PalletArrangement();//整列
			po.MouseDown+=new MouseEventHandler(po_MouseClick);
			po.SizeChanged+=delegate{PalletArrangement();};
		}
		private void PalletArrangement()
		{
			// Starts from AutoScrollPosition, which is zero or negative when scrolled, so
			// positions are in scrolled coordinates; scrolled down 100 px, the first view gets Top
			// = -100.
			Point ap=PPanel.AutoScrollPosition;
			int x=ap.X;
			int y=ap.Y;
			foreach(OnePalletView po in Pallets){
				// The save button sits at x, the view to its right, and the button's bottom lines
				// up with the view's bottom; the next view starts 10 px lower, so heights 50 and
				// 80 give tops 0 and 60.
				po.BtSave.Parent=PPanel;
				po.Parent=PPanel;

				po.Top=y;
				po.BtSave.Left=x;
				po.Left=po.BtSave.Right;
				po.BtSave.Top=po.Bottom-po.BtSave.Height;
				y+=po.Height+10;//次を足す
			}
		}
		#endregion

		#region ▽Mouse inMine
		void po_MouseClick(object sender,MouseEventArgs e)
		{
			OnePalletView v=sender as OnePalletView;
			if(v==null)throw new Exception();

			// MouseDown_Allow decides whether this press is a normal read; only then are the
			// labels and ActiveLine/memoRow updated.
			bool b=v.MouseDown_Allow(e);
			if(b){//通常の読み取り
				Point lp=v.VPoint;//選択されている座標
				// X of VPoint picks the color line, Y the row within it.
				ColorRowLine ln=v.MyData.GetLine(lp.X);//ローカル変数lineに読み込ませる
				int rr=lp.Y;
				InfoPost(ln,rr);//情報掲示
				ActiveLine=ln;
				memoRow=rr;
			}

			AP=v;
		}
		#endregion



		/// <summary>
		/// 現在操作中のパレットビューとその色
		/// </summary>
		public void InfoPost(ColorRowLine ln,int r)
		{
			// A null line shows a placeholder label and clears all three colors of the change
			// viewer.
			if(ln==null){
				//爆弾処理
				_LabelWrite("[未作成]",Color.Empty);
				changeView.SetColors(Color.Empty,Color.Empty,Color.Empty);
				return;
			}
			string name=ln.Name;
			Color color=ln.GetColor(r);
			// A negative row sets the nc flag, which leaves the color text empty.
			bool negative=r<0;
			byte alpha=ln.Alpha;
			bool chk=ln.CheekOK;
			bool era=ln.EraseOK;
			
			_LabelWrite(name,color,alpha,chk,era,negative);
			//[changeColoring]
			Color w=ln.GetColor(-1);
			Color h=ln.GetColor(-2);
			Color d=ln.GetColor(-3);
			changeView.SetColors(w,h,d);
		}
		void _LabelWrite(string name,Color color){
			_LabelWrite(name,color,255,false,false,false);
		}
		/// <summary>
		/// Color text is built only when nc is false: RGB only if the color's alpha is non-zero,
		/// then " A=" when alpha is not 255, then C and E flags; color (10,20,30,255), alpha 128,
		/// erase on gives "[R=10, G=20, B=30] A=128  E".
		/// </summary>
		void _LabelWrite(string name,Color color,byte alpha,bool cheek,bool erase,bool nc){
			Func<Color,string> s=delegate(Color c){
				string r="[R="+c.R.ToString()+", G="+c.G.ToString()+", B="+c.B.ToString()+"]";
				return r;
			};
			string n=name==null?"-":name;
			lbName.Text=n;
			string cs=null;
			if(nc==false){
				if(color.A!=0)cs=s(color);
				if(alpha!=255)cs+=" A="+alpha.ToString();
				if(cheek)cs+="  C";
				if(erase)cs+="  E";
			}
			lbColor.Text=cs;
		}

		//[pick ok]
		public void CPF_ColorSelected(object sender, ColorPick.ViewForm.Picker.ColorEventArgs e)
		{
			// Picker results are dropped if nothing has been pressed yet or the pressed view is
			// not in this control.
			if(AP==null)return;//プロット無し
			if(Pallets.Contains(AP)==false)return;//選択中のものはこのビュー中になし

			AP.acColorSet_Prepare(e.Color);
			AP.Invalidate();
		}

		/// <summary>
		/// viewにカラーセットするだけ
		/// </summary>
		/// <param name="c"></param>
		/// <param name="r"></param>
		public void ChangeColorSet(Color c,int r)
		{
			// Writes row r of the active line, then refreshes the labels for memoRow, the row last
			// read, which need not equal r.
			if(ActiveLine!=null){
				ActiveLine.Set(r,c);
				InfoPost(ActiveLine,memoRow);
			}
		}
		#region ▽ButtonEvent
		private void button1_Click(object sender, EventArgs e)
		{
			__PalletAdd(null);
		}
		private void button3_Click(object sender, EventArgs e)
		{//作ったフォルダを開かせたい
			string p=GeneralO.SysPath.PalletFolder;
			if(Directory.Exists(p)==false){
				Directory.CreateDirectory(p);
			}
			
			// Process.Start on a folder path opens it in the shell; a Win32Exception is shown in
			// the name label instead of being thrown.
			try{ System.Diagnostics.Process.Start(p); }//階層指定
			catch(System.ComponentModel.Win32Exception){ lbName.Text="フォルダ表示エラー"; }
		}
		//[other menu]
		void MenuButton(object sender,EventArgs e)
		{
			var save_all=new ToolStripMenuItem("全てを保存");
			save_all.Click+=delegate(object s,EventArgs a) {
				_AllSave();
			};
			var hide=new ToolStripMenuItem("非表示");
			hide.Click+=delegate(object s,EventArgs a) {
				Parent.Visible=false;
			};
			ContextMenuStrip m=new ContextMenuStrip();
			m.Items.AddRange(
				new ToolStripMenuItem[]
				{save_all,hide}
			);
			// The menu is anchored below the sender's bottom-left corner; the sender must be a
			// Control.
			Control c=sender as Control;//直後castが無いと横位置が合わない
			m.Show(c,new Point(0,c.Height));
		}
		void _AllSave()
		{
			// Pallets without LoadFile are skipped and counted, and the count is reported; the
			// others are saved through LineSave.
			int n=0;
			foreach(OnePalletView op in Pallets)
			{
				PalletData pd=op.MyData;
				if(pd.LoadFile==null){//ファイル名なければ飛ばす
					++n;
				}
				else{
					PalletData.LineSave(pd);
				}
			}
			if(n>0)MessageBox.Show(n.ToString()+"個のパレットを除き保存しました");
		}
		void Dispose_Bottun(object sender, EventArgs e)
		{
			// Disposes the whole parent container, not just this control.
			this.Parent.Dispose();
		}
		void btUndo_Click(object sender, EventArgs e)
		{
			Undo.DoUndo();
			Undo.ButtonsCheck();
		}
		void btRedo_Click(object sender, EventArgs e)
		{
			Undo.DoRedo();
			Undo.ButtonsCheck();
		}
		#endregion

		#region ▽Color Picker ctrl
		bool colorPickShow=false;//色選択画面消毒用
		//[PickAID]cpf data
		public void ColorPickFormShow(Color?cn=null,bool zettaiOn=false)
		{
			// The parent must be a PalletViewForm; any other parent throws.
			PalletViewForm parent=this.Parent as PalletViewForm;
			if(parent==null)throw new Exception();
			// Each call toggles the picker; zettaiOn forces it open, so ColorPickOn runs again
			// even when it was already open.
			colorPickShow=!colorPickShow;
			//[first open]初回時常時開くモード
			if(zettaiOn)colorPickShow=true;
			if(colorPickShow){//thisFormを頭に、cpfをthisFormの親に
				ColorPickControl cpf=parent.ColorPickOn();//闇詠唱余裕
				if(cn!=null){
					// For a non-transparent start color, _PanelClick(1) runs before AdvanceReload
					// gets the color.
					if(cn.Value.A!=0)cpf._PanelClick(1);
					cpf.AdvanceReload(cn);
				}
			}
			else{
				parent.ColorPickOff();
			}
		}
		#endregion

		#region ▽Pallet Name table
		bool namePanelShow=false;//文字表示判定
		void NameControlShow()
		{
			PalletViewForm parent=this.Parent as PalletViewForm;
			if(parent==null)throw new Exception();
			// Toggles the name panel and switches the button caption between the close and edit
			// texts.
			namePanelShow=!namePanelShow;
			if(namePanelShow){
				parent.NameControlOn();
				btPalletNameShow.Text="閉じる";
			}
			else{
				parent.NameControlOff();
				btPalletNameShow.Text="Name編集";
			}
		}
		#endregion

		#region ▼public items
		//[forPO]forParticularOpen
		public Button BtForTray{get{return btForTray;}}
		public Button BtColorOpen{get{return btColorPickShow;}}
		public Label LbForCheck{get{return lbColor;}}
		#endregion
	}
}
