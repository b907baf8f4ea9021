namespace IceTray.Forms
{
	partial class PathsForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.bxProj = new System.Windows.Forms.ListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.bts1 = new System.Windows.Forms.Button();
			this.btad1 = new System.Windows.Forms.Button();
			this.tbProj = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.bxEx = new System.Windows.Forms.ListBox();
			this.bxExe = new System.Windows.Forms.ListBox();
			this.tbEx = new System.Windows.Forms.TextBox();
			this.tbExe = new System.Windows.Forms.TextBox();
			this.bts2 = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btad2 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tbState = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(39, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(81, 15);
			this.label1.TabIndex = 0;
			this.label1.Text = "ショートカット";
			// 
			// bxProj
			// 
			this.bxProj.FormattingEnabled = true;
			this.bxProj.ItemHeight = 15;
			this.bxProj.Location = new System.Drawing.Point(42, 43);
			this.bxProj.Name = "bxProj";
			this.bxProj.Size = new System.Drawing.Size(154, 259);
			this.bxProj.TabIndex = 1;
			this.bxProj.SelectedIndexChanged += new System.EventHandler(this.bxProj_SelectedIndexChanged);
			this.bxProj.MouseUp += new System.Windows.Forms.MouseEventHandler(this.bxProj_MouseClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.bts1);
			this.groupBox1.Controls.Add(this.btad1);
			this.groupBox1.Controls.Add(this.tbProj);
			this.groupBox1.Location = new System.Drawing.Point(42, 319);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 114);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "プロジェクト追加";
			// 
			// bts1
			// 
			this.bts1.Location = new System.Drawing.Point(164, 48);
			this.bts1.Name = "bts1";
			this.bts1.Size = new System.Drawing.Size(50, 23);
			this.bts1.TabIndex = 8;
			this.bts1.Text = "選択";
			this.bts1.UseVisualStyleBackColor = true;
			this.bts1.Click += new System.EventHandler(this.bts1_Click);
			// 
			// btad1
			// 
			this.btad1.Location = new System.Drawing.Point(143, 85);
			this.btad1.Name = "btad1";
			this.btad1.Size = new System.Drawing.Size(75, 23);
			this.btad1.TabIndex = 3;
			this.btad1.Text = "追加";
			this.btad1.UseVisualStyleBackColor = true;
			this.btad1.Click += new System.EventHandler(this.btad1_Click);
			// 
			// tbProj
			// 
			this.tbProj.Location = new System.Drawing.Point(6, 49);
			this.tbProj.Name = "tbProj";
			this.tbProj.ReadOnly = true;
			this.tbProj.Size = new System.Drawing.Size(152, 22);
			this.tbProj.TabIndex = 3;
			this.tbProj.Click += new System.EventHandler(this.tbProj_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(296, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(123, 15);
			this.label2.TabIndex = 3;
			this.label2.Text = "起動アプリケーション";
			// 
			// bxEx
			// 
			this.bxEx.FormattingEnabled = true;
			this.bxEx.ItemHeight = 15;
			this.bxEx.Location = new System.Drawing.Point(301, 72);
			this.bxEx.Name = "bxEx";
			this.bxEx.Size = new System.Drawing.Size(76, 184);
			this.bxEx.TabIndex = 4;
			this.bxEx.SelectedIndexChanged += new System.EventHandler(this.bxEx_SelectedIndexChanged);
			this.bxEx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.bxExe_MouseClick);
			// 
			// bxExe
			// 
			this.bxExe.FormattingEnabled = true;
			this.bxExe.ItemHeight = 15;
			this.bxExe.Location = new System.Drawing.Point(383, 72);
			this.bxExe.Name = "bxExe";
			this.bxExe.Size = new System.Drawing.Size(156, 184);
			this.bxExe.TabIndex = 5;
			this.bxExe.SelectedIndexChanged += new System.EventHandler(this.bxExe_SelectedIndexChanged);
			this.bxExe.MouseUp += new System.Windows.Forms.MouseEventHandler(this.bxExe_MouseUp);
			// 
			// tbEx
			// 
			this.tbEx.Location = new System.Drawing.Point(131, 21);
			this.tbEx.Name = "tbEx";
			this.tbEx.Size = new System.Drawing.Size(70, 22);
			this.tbEx.TabIndex = 6;
			this.tbEx.Click += new System.EventHandler(this.tbEx_Click);
			// 
			// tbExe
			// 
			this.tbExe.Location = new System.Drawing.Point(23, 49);
			this.tbExe.Name = "tbExe";
			this.tbExe.ReadOnly = true;
			this.tbExe.Size = new System.Drawing.Size(178, 22);
			this.tbExe.TabIndex = 7;
			this.tbExe.Click += new System.EventHandler(this.tbExe_Click);
			// 
			// bts2
			// 
			this.bts2.Location = new System.Drawing.Point(207, 49);
			this.bts2.Name = "bts2";
			this.bts2.Size = new System.Drawing.Size(50, 23);
			this.bts2.TabIndex = 8;
			this.bts2.Text = "選択";
			this.bts2.UseVisualStyleBackColor = true;
			this.bts2.Click += new System.EventHandler(this.bts2_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.bts2);
			this.groupBox2.Controls.Add(this.btad2);
			this.groupBox2.Controls.Add(this.tbExe);
			this.groupBox2.Controls.Add(this.tbEx);
			this.groupBox2.Location = new System.Drawing.Point(272, 319);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(267, 114);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "アプリ追加";
			// 
			// btad2
			// 
			this.btad2.Location = new System.Drawing.Point(182, 85);
			this.btad2.Name = "btad2";
			this.btad2.Size = new System.Drawing.Size(75, 23);
			this.btad2.TabIndex = 3;
			this.btad2.Text = "追加";
			this.btad2.UseVisualStyleBackColor = true;
			this.btad2.Click += new System.EventHandler(this.btad2_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(299, 54);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(52, 15);
			this.label3.TabIndex = 10;
			this.label3.Text = "拡張子";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(380, 54);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(102, 15);
			this.label4.TabIndex = 11;
			this.label4.Text = "実行ファイルパス";
			// 
			// tbState
			// 
			this.tbState.Location = new System.Drawing.Point(42, 449);
			this.tbState.Multiline = true;
			this.tbState.Name = "tbState";
			this.tbState.ReadOnly = true;
			this.tbState.Size = new System.Drawing.Size(497, 72);
			this.tbState.TabIndex = 13;
			this.tbState.Text = "ステータス表示";
			// 
			// PathsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(592, 561);
			this.Controls.Add(this.tbState);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.bxExe);
			this.Controls.Add(this.bxEx);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.bxProj);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "PathsForm";
			this.Text = "PathList";
			this.Click += new System.EventHandler(this.PathsForm_Click);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox bxProj;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btad1;
		private System.Windows.Forms.TextBox tbProj;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox bxEx;
		private System.Windows.Forms.ListBox bxExe;
		private System.Windows.Forms.TextBox tbEx;
		private System.Windows.Forms.TextBox tbExe;
		private System.Windows.Forms.Button bts2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button bts1;
		private System.Windows.Forms.Button btad2;
		private System.Windows.Forms.TextBox tbState;
	}
}
