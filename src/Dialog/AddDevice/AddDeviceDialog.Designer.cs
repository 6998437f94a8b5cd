namespace Designer.Dialog.AddDevice
{
    partial class AddDeviceDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the resources in use.
        /// </summary>
        /// <param name="disposing">true if managed resources are to be released.</param>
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
        /// A designer-generated code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDeviceDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.okCancel1 = new Designer.Dialog.OkCancel();
            this.addDeviceBasic1 = new Designer.Dialog.AddDevice.AddDeviceBasic();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.okCancel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.addDeviceBasic1, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(7, 8);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(332, 180);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // okCancel1
            // 
            this.okCancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.okCancel1.Location = new System.Drawing.Point(1, 151);
            this.okCancel1.Margin = new System.Windows.Forms.Padding(1);
            this.okCancel1.Name = "okCancel1";
            this.okCancel1.Size = new System.Drawing.Size(330, 28);
            this.okCancel1.TabIndex = 0;
            // 
            // addDeviceBasic1
            // 
            this.addDeviceBasic1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addDeviceBasic1.Location = new System.Drawing.Point(1, 1);
            this.addDeviceBasic1.Margin = new System.Windows.Forms.Padding(1);
            this.addDeviceBasic1.Name = "addDeviceBasic1";
            this.addDeviceBasic1.Size = new System.Drawing.Size(330, 148);
            this.addDeviceBasic1.TabIndex = 1;
            // 
            // AddDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 196);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddDeviceDialog";
            this.Text = "Settings";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// A designer variable.
        /// </summary>
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// The OK and cancel buttons.
        /// </summary>
        protected OkCancel okCancel1;
        /// <summary>
        /// A user control of adding device.
        /// </summary>
        private AddDeviceBasic addDeviceBasic1;
    }
}
