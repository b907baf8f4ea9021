namespace IceTray.Forms
{
    partial class ViewSettingForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.txFPS = new System.Windows.Forms.TextBox();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txW = new System.Windows.Forms.TextBox();
            this.txH = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txBlankW = new System.Windows.Forms.TextBox();
            this.txBlankH = new System.Windows.Forms.TextBox();
            this.txOutBlankW = new System.Windows.Forms.TextBox();
            this.txOutBlankH = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbDefault = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txFPS
            // 
            this.txFPS.Location = new System.Drawing.Point(90, 24);
            this.txFPS.Name = "txFPS";
            this.txFPS.Size = new System.Drawing.Size(100, 22);
            this.txFPS.TabIndex = 0;
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(350, 318);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(82, 35);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(438, 318);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 35);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "FPS";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 15);
            this.label2.TabIndex = 4;
            this.label2.Text = "サイズ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 219);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 15);
            this.label3.TabIndex = 5;
            this.label3.Text = "出力余白";
            // 
            // txW
            // 
            this.txW.Location = new System.Drawing.Point(90, 77);
            this.txW.Name = "txW";
            this.txW.Size = new System.Drawing.Size(100, 22);
            this.txW.TabIndex = 6;
            // 
            // txH
            // 
            this.txH.Location = new System.Drawing.Point(205, 77);
            this.txH.Name = "txH";
            this.txH.Size = new System.Drawing.Size(100, 22);
            this.txH.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 166);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 15);
            this.label4.TabIndex = 8;
            this.label4.Text = "ビュー余白";
            // 
            // txBlankW
            // 
            this.txBlankW.Location = new System.Drawing.Point(90, 163);
            this.txBlankW.Name = "txBlankW";
            this.txBlankW.Size = new System.Drawing.Size(100, 22);
            this.txBlankW.TabIndex = 9;
            // 
            // txBlankH
            // 
            this.txBlankH.Location = new System.Drawing.Point(205, 163);
            this.txBlankH.Name = "txBlankH";
            this.txBlankH.Size = new System.Drawing.Size(100, 22);
            this.txBlankH.TabIndex = 10;
            // 
            // txOutBlankW
            // 
            this.txOutBlankW.Location = new System.Drawing.Point(90, 216);
            this.txOutBlankW.Name = "txOutBlankW";
            this.txOutBlankW.Size = new System.Drawing.Size(100, 22);
            this.txOutBlankW.TabIndex = 11;
            // 
            // txOutBlankH
            // 
            this.txOutBlankH.Location = new System.Drawing.Point(205, 216);
            this.txOutBlankH.Name = "txOutBlankH";
            this.txOutBlankH.Size = new System.Drawing.Size(100, 22);
            this.txOutBlankH.TabIndex = 12;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(41, 255);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(281, 15);
            this.label5.TabIndex = 13;
            this.label5.Text = "空欄の場合は表示と同じサイズで出力されます";
            // 
            // cbDefault
            // 
            this.cbDefault.AutoSize = true;
            this.cbDefault.Location = new System.Drawing.Point(15, 334);
            this.cbDefault.Name = "cbDefault";
            this.cbDefault.Size = new System.Drawing.Size(248, 19);
            this.cbDefault.TabIndex = 15;
            this.cbDefault.Text = "これをデフォルトプロジェクトに設定する";
            this.cbDefault.UseVisualStyleBackColor = true;
            // 
            // ViewSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 365);
            this.Controls.Add(this.cbDefault);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txOutBlankH);
            this.Controls.Add(this.txOutBlankW);
            this.Controls.Add(this.txBlankH);
            this.Controls.Add(this.txBlankW);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txH);
            this.Controls.Add(this.txW);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.txFPS);
            this.Name = "ViewSettingForm";
            this.Text = "サイズ/fps 設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txFPS;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txW;
        private System.Windows.Forms.TextBox txH;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txBlankW;
        private System.Windows.Forms.TextBox txBlankH;
        private System.Windows.Forms.TextBox txOutBlankW;
        private System.Windows.Forms.TextBox txOutBlankH;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cbDefault;
    }
}
