/*
 * Keeps a palette name list in a list box, one item per line of an .itpn text file. Dropping an
 * .itpn file replaces the list and stores its path in LoadFile. Right-clicking the list offers
 * menu items to add a line typed into PaletteTextForm or to remove the selected item. The save
 * button writes every item back as a UTF-8 line, either to LoadFile or, when none is set, to a
 * path chosen in a dialog that opens in SysPath.PalletFolder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Utility;
using Utility.Forms;
using GeneralO;

namespace ColorPick.ViewForm.Append {
	public class PalletNameControl :UserControl{
		public PalletNameControl () {
			InitializeComponent ();

			AllowDrop = true;
			DragEnter += (s, e) => This_DragEnter (s, e);
			DragDrop += (s, e) => This_DragDrop (s, e);
			listBox.MouseDown += (s, e) => Label_MouseDown (s, e);
		}

		#region　所在日

		string _loadFile;
		/// <summary>
		/// Assigning a path relabels the save button, so the first successful load or save replaces
		/// its designer text with the save label.
		/// </summary>
		string LoadFile {
			get { return _loadFile; }
			set {
				// 保存ボタンの名前がかわる
				if (value != null) {
					btSave.Text = "保存";
				} else {
					btSave.Text = "";
				}
				_loadFile = value;
			}
		}

		#endregion

		#region　フォームD&D

		void This_DragEnter (object sender, DragEventArgs e) {
			if (e.Data.GetDataPresent (DataFormats.FileDrop)) {
				// ドラッグされてきたデータに format をチェックします。ここでは FileDrop (ファイルがドロップ) された時とします。
				e.Effect = DragDropEffects.Copy;
				// OKならコピー操作のカーソル
			} else {
				e.Effect = DragDropEffects.None;
				// それ以外は何もできない操作のカーソル
			}
		}

		void This_DragDrop (object sender, DragEventArgs e) {
			string[] chars = (string[])e.Data.GetData (DataFormats.FileDrop, false);
			foreach (string c in chars) {
				if (Path.GetExtension (c) == ".itpn") {
					Lord_FromPath (c);
					break;
				}
			}
		}
		#endregion

		#region ファイルライト呼び出し

		/// <summary>Pathから読み込む</summary>
		void Lord_FromPath (string path) {
			if (!File.Exists(path)) {
				return;
			}

			// ファイル名
			label1.Text = Path.GetFileName (path);
			// データ
			listBox.Items.Clear ();
			// FileShare.ReadWrite lets the file open even while another handle has it open for
			// writing; each line, blank ones included, becomes one list item.
			using (FileStream fs = new FileStream (path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				using (StreamReader sr = new StreamReader (fs)) {
					string line = sr.ReadLine();
					while(line != null){
						listBox.Items.Add (line);
						line = sr.ReadLine ();
					}
				}
			}
			LoadFile = path;
		}

		#endregion

		#region　保存関係
		void btSave_Click (object sender, EventArgs e) {
			// 保存先がなければ聞く
			if (LoadFile == null) {
				SaveFileDialog sfd = new SaveFileDialog ();
				// フォルダ初期ポジション
				sfd.InitialDirectory = SysPath.PalletFolder;
				// フィルター
				sfd.Filter = "|*.itpn";
				if (sfd.ShowDialog () == DialogResult.OK) {
					string path = sfd.FileName;
					this._SaveGo (path);
					LoadFile = path;
				}
			} else {
				this._SaveGo (LoadFile);
			}
		}

		void _SaveGo (string path) {
			// FileMode.Create truncates an existing file, so afterwards it holds exactly the
			// current items and nothing from before.
			using (FileStream fs = new FileStream (path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
				using (StreamWriter sw = new StreamWriter (fs, Encoding.UTF8)) {
					foreach (string s in this.listBox.Items) {
						sw.WriteLine (s);
					}
				}
			}
		}
		#endregion

		#region アイテム追加削除

		void Label_MouseDown (object sender, MouseEventArgs e) {
			if (e.Button == System.Windows.Forms.MouseButtons.Right) {

				ToolStripMenuItem item = new ToolStripMenuItem ("追加");
				item.Click += (a, b) => {
					PaletteTextForm ptf = new PaletteTextForm ();
					if (ptf.ShowDialog () == DialogResult.OK) {
						string str = ptf.GetText ();
						if (str != null) {
							this.listBox.Items.Add (str);
						}
					}
				};

				ToolStripMenuItem item2 = new ToolStripMenuItem ("削除");
				item2.Click += (a, b) => {
					// SelectedIndex is -1 when nothing is selected, and the delete item then does
					// nothing.
					int i = listBox.SelectedIndex;
					if (-1 < i) {
						listBox.Items.RemoveAt (i);
					}
				};

				// A new menu is built on every right-click and shown at the screen cursor
				// position.
				ContextMenuStrip context = new ContextMenuStrip ();
				context.Items.AddRange (new ToolStripItem[] { item, item2 });
				context.Show (Cursor.Position);
			}
		}
		#endregion


		#region デザイナー

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
            this.btSave = new System.Windows.Forms.Button();
            this.listBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btSave
            // 
            this.btSave.Location = new System.Drawing.Point(149, 108);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 30);
            this.btSave.TabIndex = 0;
            this.btSave.Text = "新規作成";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // listBox
            // 
            this.listBox.FormattingEnabled = true;
            this.listBox.ItemHeight = 15;
            this.listBox.Location = new System.Drawing.Point(3, 3);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(128, 199);
            this.listBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 205);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "not file";
            // 
            // PalletNameControl
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.btSave);
            this.Name = "PalletNameControl";
            this.Size = new System.Drawing.Size(271, 431);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private Button btSave;
		private Label label1;
		private ListBox listBox;


		#endregion

	}
}
