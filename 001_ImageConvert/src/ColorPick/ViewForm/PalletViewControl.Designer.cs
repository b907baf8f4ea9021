namespace ColorPick.ViewForm
{
	partial class PalletViewControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		void InitializeComponent()
		{
			this.btMenu = new System.Windows.Forms.Button();
			this.btColorPickShow = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.btForTray = new System.Windows.Forms.Button();
			this.btPalletNameShow = new System.Windows.Forms.Button();
			this.PPanel = new CustomPanel();
			this.lbName = new System.Windows.Forms.Label();
			this.lbColor = new System.Windows.Forms.Label();
			this.changeView = new ChangeColorViewer();
			this.btUndo = new System.Windows.Forms.Button();
			this.btRedo = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btMenu
			// 
			this.btMenu.Location = new System.Drawing.Point(480, 5);
			this.btMenu.Name = "btMenu";
			this.btMenu.Size = new System.Drawing.Size(110, 30);
			this.btMenu.TabIndex = 4;
			this.btMenu.Text = "その他のメニュー";
			this.btMenu.UseVisualStyleBackColor = true;
			this.btMenu.Visible = false;
			this.btMenu.Click += new System.EventHandler(this.MenuButton);
			// 
			// btColorPickShow
			// 
			this.btColorPickShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btColorPickShow.Location = new System.Drawing.Point(0, 364);
			this.btColorPickShow.Name = "btColorPickShow";
			this.btColorPickShow.Size = new System.Drawing.Size(100, 30);
			this.btColorPickShow.TabIndex = 5;
			this.btColorPickShow.Text = "色選択パネル";
			this.btColorPickShow.UseVisualStyleBackColor = true;
			// 
			// btClose
			// 
			this.btClose.Location = new System.Drawing.Point(596, 5);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(67, 30);
			this.btClose.TabIndex = 6;
			this.btClose.Text = "閉じる";
			this.btClose.UseVisualStyleBackColor = true;
			this.btClose.Visible = false;
			this.btClose.Click += new System.EventHandler(this.Dispose_Bottun);
			// 
			// btForTray
			// 
			this.btForTray.Location = new System.Drawing.Point(33, 5);
			this.btForTray.Name = "btForTray";
			this.btForTray.Size = new System.Drawing.Size(104, 30);
			this.btForTray.TabIndex = 8;
			this.btForTray.Text = "使用不可";
			this.btForTray.UseVisualStyleBackColor = true;
			// 
			// btPalletNameShow
			// 
			this.btPalletNameShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btPalletNameShow.Location = new System.Drawing.Point(752, -1);
			this.btPalletNameShow.Name = "btPalletNameShow";
			this.btPalletNameShow.Size = new System.Drawing.Size(100, 30);
			this.btPalletNameShow.TabIndex = 9;
			this.btPalletNameShow.Text = "Name編集";
			this.btPalletNameShow.UseVisualStyleBackColor = true;
			// 
			// PPanel
			// 
			this.PPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.PPanel.AutoScroll = true;
			this.PPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PPanel.Location = new System.Drawing.Point(0, 39);
			this.PPanel.Name = "PPanel";
			this.PPanel.Size = new System.Drawing.Size(851, 326);
			this.PPanel.TabIndex = 3;
			// 
			// lbName
			// 
			this.lbName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(106, 372);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(31, 15);
			this.lbName.TabIndex = 10;
			this.lbName.Text = "info";
			// 
			// lbColor
			// 
			this.lbColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbColor.AutoSize = true;
			this.lbColor.Location = new System.Drawing.Point(211, 372);
			this.lbColor.Name = "lbColor";
			this.lbColor.Size = new System.Drawing.Size(17, 15);
			this.lbColor.TabIndex = 11;
			this.lbColor.Text = "  ";
			// 
			// changeView
			// 
			this.changeView.AllowDrop = true;
			this.changeView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.changeView.Location = new System.Drawing.Point(620, 367);
			this.changeView.Name = "changeView";
			this.changeView.Size = new System.Drawing.Size(140, 23);
			this.changeView.TabIndex = 12;
			// 
			// btUndo
			// 
			this.btUndo.Location = new System.Drawing.Point(152, 5);
			this.btUndo.Name = "btUndo";
			this.btUndo.Size = new System.Drawing.Size(30, 29);
			this.btUndo.TabIndex = 13;
			this.btUndo.Text = "←";
			this.btUndo.UseVisualStyleBackColor = true;
			this.btUndo.Visible = false;
			this.btUndo.Click += new System.EventHandler(this.btUndo_Click);
			// 
			// btRedo
			// 
			this.btRedo.Location = new System.Drawing.Point(188, 6);
			this.btRedo.Name = "btRedo";
			this.btRedo.Size = new System.Drawing.Size(30, 29);
			this.btRedo.TabIndex = 14;
			this.btRedo.Text = "→";
			this.btRedo.UseVisualStyleBackColor = true;
			this.btRedo.Visible = false;
			this.btRedo.Click += new System.EventHandler(this.btRedo_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(224, 5);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 30);
			this.button1.TabIndex = 15;
			this.button1.Text = "新規作成";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(334, 5);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(112, 30);
			this.button3.TabIndex = 16;
			this.button3.Text = "フォルダを開く";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// PalletViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btRedo);
			this.Controls.Add(this.btUndo);
			this.Controls.Add(this.changeView);
			this.Controls.Add(this.lbColor);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.btPalletNameShow);
			this.Controls.Add(this.btColorPickShow);
			this.Controls.Add(this.btForTray);
			this.Controls.Add(this.PPanel);
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.btMenu);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Name = "PalletViewControl";
			this.Size = new System.Drawing.Size(851, 393);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.Button btRedo;
		private System.Windows.Forms.Button btUndo;
		private ChangeColorViewer changeView;
		private System.Windows.Forms.Label lbColor;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button btPalletNameShow;
		private System.Windows.Forms.Button btForTray;
		private CustomPanel PPanel;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Button btColorPickShow;
		private System.Windows.Forms.Button btMenu;
	}
}
