/*
 * Settings form that lists saved project folders and pairs of file extensions with programs. Each
 * refresh reloads arrays from Files.UserProjList and Files.ExStarter. The list boxes show only
 * file names, and a selected index maps back into the arrays to get the full path. Selecting a row
 * shows that path in the status box, with a note if it no longer exists. The browse buttons store
 * a pending path that the add buttons then register. A right-click opens a context menu that
 * deletes an entry or moves it up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IceTray.Forms
{
	//ユーザーレベルでの設定

	public partial class PathsForm : Form
	{
		/// <summary>
		/// projList runs parallel to the bxProj rows, so row i holds projList[i].
		/// </summary>
		private string[] projList;
		/// <summary>
		/// appKey and appCont are read by separate calls and matched only by index: row i of bxEx
		/// belongs to row i of bxExe.
		/// </summary>
		private string[] appKey, appCont;
		/// <summary>
		/// Each memo stays null until its dialog is accepted, and the matching add button does
		/// nothing until then.
		/// </summary>
		private string projMemo, appMemo;		
		
		public PathsForm()
		{
			InitializeComponent();

			ListsRefresh_Proj();
			ListsRefresh_App();
		}


		

		//--------------  更新  ---------------//

		//プロジェクトパス
		private void ListsRefresh_Proj()
		{
			projList = Files.UserProjList.GetSaveTexts_Core();

			bxProj.Items.Clear();

			foreach (string dat in projList)
			{
				string fnm= System.IO.Path.GetFileName(dat);
				bxProj.Items.Add(fnm);
			}

			// Invalidate only repaints the list box; the items were already replaced above.
			bxProj.Invalidate();
		}

		//アプリケーション
		private void ListsRefresh_App()
		{
			appKey = Files.ExStarter.GetKeys();
			appCont = Files.ExStarter.GetValues();

			bxEx.Items.Clear();

			foreach (string dat in appKey)
			{
				bxEx.Items.Add(dat);
			}

			bxExe.Items.Clear();

			foreach (string dat in appCont)
			{
				string fnm = System.IO.Path.GetFileName(dat);
				bxExe.Items.Add(fnm);
			}

			bxEx.Invalidate();
			bxExe.Invalidate();
		}


		//-----------  ステータスに書き出す  ---------//

		private void bxProj_SelectedIndexChanged(object sender, EventArgs e)
		{
			int indx = bxProj.SelectedIndex;

			if (-1 < indx && indx < projList.Length)
			{
				string datPath = projList[indx];

				if (!System.IO.Directory.Exists(datPath))
					datPath += "   ※このディレクトリは存在しません";

				MyState(datPath);
			}
		}


		/// <summary>
		/// Selecting an extension selects the same row in bxExe, which raises that list's handler
		/// and shows the program path.
		/// </summary>
		private void bxEx_SelectedIndexChanged(object sender, EventArgs e)
		{
			int indx = bxEx.SelectedIndex;

			if (-1 < indx && indx < bxExe.Items.Count)
			{
				bxExe.SelectedIndex = indx;
			}
		}

		private void bxExe_SelectedIndexChanged(object sender, EventArgs e)
		{
			int indx = bxExe.SelectedIndex;

			if (-1 < indx && indx < appCont.Length)
			{
				string datPath = appCont[indx];

				if (!System.IO.File.Exists(datPath))
					datPath += "   ※このファイルは存在しません";

				MyState(datPath);
			}
		}

		//クリック時はフォーカスを消す
		private void PathsForm_Click(object sender, EventArgs e)
		{
			bxProj.ClearSelected();
			bxEx.ClearSelected();
			bxExe.ClearSelected();
		}




		//------------  追加ボタン  --------------//

		private void btad1_Click(object sender, EventArgs e)
		{
			// UserProjList.MyAdd is called with true, and the list is reloaded afterwards so the
			// new entry appears.
			if (projMemo == null)
				return;

			Files.UserProjList.MyAdd(projMemo, true);

			ListsRefresh_Proj();
		}

		private void btad2_Click(object sender, EventArgs e)
		{
			if (appMemo == null)
				return;
			string ext = tbEx.Text;
			
			// An empty extension is ignored, even when a program has been chosen.
			if (ext.Length == 0)
				return;

			Files.ExStarter.MyAdd(ext, appMemo);

			ListsRefresh_App();
		}

		private void bts1_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog fold = new FolderBrowserDialog();
			if (fold.ShowDialog() == DialogResult.OK)
			{
				projMemo = fold.SelectedPath;
				tbProj.Text = System.IO.Path.GetFileName(projMemo);
			}
		}

		private void bts2_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();

			if (ofd.ShowDialog() == DialogResult.OK)
			{
				appMemo= ofd.FileName;
				tbExe.Text = System.IO.Path.GetFileName(appMemo);
			}
		}




		//ステータス表示
		private void tbProj_Click(object sender, EventArgs e)
		{
		if (projMemo == null)
				return;

			MyState(projMemo);
		}

		private void tbExe_Click(object sender, EventArgs e)
		{
			if (appMemo == null)
				return;
				
			MyState(appMemo);
		}

		private void tbEx_Click(object sender, EventArgs e)
		{
			MyState("※拡張子はカンマから入力する必要があります");
		}

		//状態取得/セット
		private void MyState(string st)
		{
			tbState.Text = st;
		}

		//------------------ 削除メニューを開く -------------//

		private void bxProj_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The index is captured now and used later by the menu delegates, so they act on
				// the row that was selected when the menu opened.
				int index = bxProj.SelectedIndex;

				if (-1 < index && index < projList.Length)
				{
					ToolStripMenuItem tm1 = new ToolStripMenuItem("削除");
					tm1.Click += delegate(object s, EventArgs E)
					{
						Files.UserProjList.MyRemove(index,true);
						ListsRefresh_Proj();
					};

					ToolStripMenuItem tm2 = new ToolStripMenuItem("上へ");
					tm2.Click += delegate(object s, EventArgs E)
					{
						Files.UserProjList.ItemSlide(index);
						ListsRefresh_Proj();
					};

					//リストにする
					ContextMenuStrip ctm = IceForm.ClearMenu;

					ctm.Items.AddRange(new ToolStripMenuItem[] { tm1 ,tm2 });
					GeneralO.Extend_Cms.Show_MouseDif(ctm);
				}

			}

		}


		private void bxExe_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// This handler reads the bxEx selection, so bxExe_MouseUp copies its own row to
				// bxEx before calling it.
				int index = bxEx.SelectedIndex;

				if (-1 < index && index < appKey.Length)
				{
					string key= appKey[index];

					ToolStripMenuItem tm1 = new ToolStripMenuItem("削除");
					tm1.Click += delegate(object s, EventArgs E)
					{
						// The entry is removed by its extension key, not by its index.
						Files.ExStarter.MyRemove(key);
						ListsRefresh_App();
					};

					//リストにする
					ContextMenuStrip ctm = IceForm.ClearMenu;

					ctm.Items.AddRange(new ToolStripMenuItem[] { tm1 });

					GeneralO.Extend_Cms.Show_MouseDif(ctm);
				}

			}
		}

		private void bxExe_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				int index = bxExe.SelectedIndex;
				if (-1 < index && index < appCont.Length)
				{
					bxEx.SelectedIndex = index;

					bxExe_MouseClick(sender, e);
				}
			}
		}
	}
}
