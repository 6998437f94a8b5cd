namespace Designer.ObjectInsert {
	partial class ObjectInsertSrcSelector {
		/// <summary> 
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナーで生成されたコード

		/// <summary> 
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.radio_ch1 = new System.Windows.Forms.RadioButton();
			this.radio_ch6 = new System.Windows.Forms.RadioButton();
			this.radio_ch2 = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.radio_pos16 = new System.Windows.Forms.RadioButton();
			this.radio_pos8 = new System.Windows.Forms.RadioButton();
			this.radio_pos4 = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.radio_ch1);
			this.panel1.Controls.Add(this.radio_ch6);
			this.panel1.Controls.Add(this.radio_ch2);
			this.panel1.Location = new System.Drawing.Point(0, 50);
			this.panel1.Margin = new System.Windows.Forms.Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(150, 50);
			this.panel1.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 12);
			this.label2.TabIndex = 35;
			this.label2.Text = "CH";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// radio_ch1
			// 
			this.radio_ch1.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch1.Location = new System.Drawing.Point(64, 12);
			this.radio_ch1.Name = "radio_ch1";
			this.radio_ch1.Size = new System.Drawing.Size(28, 24);
			this.radio_ch1.TabIndex = 1;
			this.radio_ch1.TabStop = true;
			this.radio_ch1.Text = "1";
			this.radio_ch1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch1.UseVisualStyleBackColor = true;
			// 
			// radio_ch6
			// 
			this.radio_ch6.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch6.Location = new System.Drawing.Point(120, 12);
			this.radio_ch6.Name = "radio_ch6";
			this.radio_ch6.Size = new System.Drawing.Size(28, 24);
			this.radio_ch6.TabIndex = 3;
			this.radio_ch6.TabStop = true;
			this.radio_ch6.Text = "6";
			this.radio_ch6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch6.UseVisualStyleBackColor = true;
			// 
			// radio_ch2
			// 
			this.radio_ch2.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_ch2.Location = new System.Drawing.Point(92, 12);
			this.radio_ch2.Name = "radio_ch2";
			this.radio_ch2.Size = new System.Drawing.Size(28, 24);
			this.radio_ch2.TabIndex = 2;
			this.radio_ch2.TabStop = true;
			this.radio_ch2.Text = "2";
			this.radio_ch2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_ch2.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.radio_pos16);
			this.panel2.Controls.Add(this.radio_pos8);
			this.panel2.Controls.Add(this.radio_pos4);
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Margin = new System.Windows.Forms.Padding(2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(150, 50);
			this.panel2.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(51, 12);
			this.label1.TabIndex = 31;
			this.label1.Text = "SOURCE";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// radio_pos16
			// 
			this.radio_pos16.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_pos16.Location = new System.Drawing.Point(120, 12);
			this.radio_pos16.Name = "radio_pos16";
			this.radio_pos16.Size = new System.Drawing.Size(28, 24);
			this.radio_pos16.TabIndex = 3;
			this.radio_pos16.TabStop = true;
			this.radio_pos16.Text = "16";
			this.radio_pos16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_pos16.UseVisualStyleBackColor = true;
			this.radio_pos16.CheckedChanged += new System.EventHandler(this.radio_pos16_CheckedChanged);
			// 
			// radio_pos8
			// 
			this.radio_pos8.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_pos8.Location = new System.Drawing.Point(92, 12);
			this.radio_pos8.Name = "radio_pos8";
			this.radio_pos8.Size = new System.Drawing.Size(28, 24);
			this.radio_pos8.TabIndex = 2;
			this.radio_pos8.TabStop = true;
			this.radio_pos8.Text = "8";
			this.radio_pos8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_pos8.UseVisualStyleBackColor = true;
			// 
			// radio_pos4
			// 
			this.radio_pos4.Appearance = System.Windows.Forms.Appearance.Button;
			this.radio_pos4.Location = new System.Drawing.Point(64, 12);
			this.radio_pos4.Name = "radio_pos4";
			this.radio_pos4.Size = new System.Drawing.Size(28, 24);
			this.radio_pos4.TabIndex = 1;
			this.radio_pos4.TabStop = true;
			this.radio_pos4.Text = "4";
			this.radio_pos4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radio_pos4.UseVisualStyleBackColor = true;
			// 
			// ObjectInsertSrcSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "ObjectInsertSrcSelector";
			this.Size = new System.Drawing.Size(150, 100);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radio_ch1;
		private System.Windows.Forms.RadioButton radio_ch6;
		private System.Windows.Forms.RadioButton radio_ch2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton radio_pos16;
		private System.Windows.Forms.RadioButton radio_pos8;
		private System.Windows.Forms.RadioButton radio_pos4;
	}
}
