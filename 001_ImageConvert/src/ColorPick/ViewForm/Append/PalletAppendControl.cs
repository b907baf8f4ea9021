/*
 * Edits a palette's append settings: a default flag string and two byte values labelled CkBaseA
 * and CkPtnA. Dropping an .itpa file loads it through PalletName.Loader.ReadAppend into pn, fills
 * the text boxes and stores the path in LoadFile. The save button rewrites that file, or asks for
 * a path when none is stored. Saving writes UTF-8 lines in key/value pairs, and each byte value is
 * written only when pn's matching Use flag is set.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Utility;
using ColorPick;
using ColorPick.PalletDatas;

namespace ColorPick.ViewForm.Append {
	public class PalletAppendControl :UserControl{
		public PalletAppendControl () {
			InitializeComponent ();
			// この部分が実はコントロールになっているので必要な部分
			AllowDrop = true;
			DragEnter += (s, e) => This_DragEnter (s, e);
			DragDrop += (s, e) => This_DragDrop (s, e);
		}

		#region

		string _loadFile;
		/// <summary>
		/// Assigning a path relabels the save button, and null clears its text, so the button shows
		/// whether a save target exists.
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

		PalletName pn = new PalletName ();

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

		/// <summary>
		/// Only the first dropped path whose extension is exactly ".itpa" is loaded; the comparison
		/// is case-sensitive, so a ".ITPA" file is ignored.
		/// </summary>
		void This_DragDrop (object sender, DragEventArgs e) {
			string[] chars = (string[])e.Data.GetData (DataFormats.FileDrop, false);
			foreach (string c in chars) {
				if (Path.GetExtension (c) == ".itpa") {
					Lord_FromPath (c);
					break;
				}
			}
		}
		#endregion

		#region ファイルライト呼び出し

		/// <summary>Pathから読み込む</summary>
		void Lord_FromPath (string path) {
			if (!File.Exists (path)) {
				return;
			}

			// ファイル名
			lbFlag.Text = Path.GetFileName (path);
			// A fresh PalletName replaces the old one so values from an earlier file don't carry
			// over, but a text box keeps its previous text when the matching Use flag is off.
			pn = new PalletName ();
			PalletName.Loader.ReadAppend (path, pn);
			tbFlag.Text = pn.Apnd.DefaultFlag;
			if (pn.Apnd.UseCkBase) {
				tbCkBase.Text = pn.Apnd.CkBase.ToString ();
			}
			if (pn.Apnd.UseCkPtn) {
				tbCkPtn.Text = pn.Apnd.CkPtn.ToString ();
			}
			LoadFile = path;
		}

		#endregion

		#region　保存関係
		void btSave_Click (object sender, EventArgs e) {
			// 保存先がなければ聞く
			if (LoadFile == null) {
				SaveFileDialog sfd = new SaveFileDialog ();
				sfd.Filter = "appendファイル|*.itpa";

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
			using (FileStream fs = new FileStream (path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
				using (StreamWriter sw = new StreamWriter (fs, Encoding.UTF8)) {
					string flag = tbFlag.Text;
					if (0 < flag.Length) {
						sw.WriteLine ("DefaultFlag");
						sw.WriteLine (flag);
					}
					byte bb;
					// Text that is not a whole number from 0 to 255 fails TryParse, leaving pn
					// unchanged and writing nothing for that key; for example "300" is skipped.
					if (byte.TryParse (tbCkBase.Text, out bb)) {
						pn.Apnd.CkBase = bb;
						if (pn.Apnd.UseCkBase) {
							sw.WriteLine ("CheekBaseAlpha");
							sw.WriteLine (bb.ToString ());
						}
					}
					if (byte.TryParse (tbCkPtn.Text, out bb)) {
						pn.Apnd.CkPtn = bb;
						if (pn.Apnd.UseCkPtn) {
							sw.WriteLine ("CheekPatternAlpha");
							sw.WriteLine (bb.ToString ());
						}
					}
				}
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
            this.lbFlag = new System.Windows.Forms.Label();
            this.btSave = new System.Windows.Forms.Button();
            this.tbFlag = new System.Windows.Forms.TextBox();
            this.lbCkBase = new System.Windows.Forms.Label();
            this.lbCkPtn = new System.Windows.Forms.Label();
            this.tbCkBase = new System.Windows.Forms.TextBox();
            this.tbCkPtn = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lbFlag
            // 
            this.lbFlag.AutoSize = true;
            this.lbFlag.Location = new System.Drawing.Point(15, 11);
            this.lbFlag.Name = "lbFlag";
            this.lbFlag.Size = new System.Drawing.Size(78, 15);
            this.lbFlag.TabIndex = 0;
            this.lbFlag.Text = "DefaultFlag";
            // 
            // btSave
            // 
            this.btSave.Location = new System.Drawing.Point(70, 108);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 29);
            this.btSave.TabIndex = 3;
            this.btSave.Text = "新規作成";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // tbFlag
            // 
            this.tbFlag.Location = new System.Drawing.Point(99, 8);
            this.tbFlag.Name = "tbFlag";
            this.tbFlag.Size = new System.Drawing.Size(79, 22);
            this.tbFlag.TabIndex = 4;
            // 
            // lbCkBase
            // 
            this.lbCkBase.AutoSize = true;
            this.lbCkBase.Location = new System.Drawing.Point(15, 45);
            this.lbCkBase.Name = "lbCkBase";
            this.lbCkBase.Size = new System.Drawing.Size(88, 15);
            this.lbCkBase.TabIndex = 5;
            this.lbCkBase.Text = "CkBaseA (%)";
            // 
            // lbCkPtn
            // 
            this.lbCkPtn.AutoSize = true;
            this.lbCkPtn.Location = new System.Drawing.Point(15, 70);
            this.lbCkPtn.Name = "lbCkPtn";
            this.lbCkPtn.Size = new System.Drawing.Size(78, 15);
            this.lbCkPtn.TabIndex = 6;
            this.lbCkPtn.Text = "CkPtnA (%)";
            // 
            // tbCkBase
            // 
            this.tbCkBase.Location = new System.Drawing.Point(110, 42);
            this.tbCkBase.Name = "tbCkBase";
            this.tbCkBase.Size = new System.Drawing.Size(45, 22);
            this.tbCkBase.TabIndex = 7;
            // 
            // tbCkPtn
            // 
            this.tbCkPtn.Location = new System.Drawing.Point(110, 67);
            this.tbCkPtn.Name = "tbCkPtn";
            this.tbCkPtn.Size = new System.Drawing.Size(45, 22);
            this.tbCkPtn.TabIndex = 8;
            // 
            // PalletAppendControl
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tbCkPtn);
            this.Controls.Add(this.tbCkBase);
            this.Controls.Add(this.lbCkPtn);
            this.Controls.Add(this.lbCkBase);
            this.Controls.Add(this.tbFlag);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.lbFlag);
            this.Name = "PalletAppendControl";
            this.Size = new System.Drawing.Size(212, 200);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private Label lbFlag;
		private Button btSave;
		private TextBox tbFlag;
		private Label lbCkBase;
		private Label lbCkPtn;
		private TextBox tbCkBase;
		private TextBox tbCkPtn;

		#endregion

	}
}
