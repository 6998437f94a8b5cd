namespace Designer.Dialog.AddDevice
{
    partial class AddDeviceBasic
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

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// A designer-generated code.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label_ModelName = new System.Windows.Forms.Label();
            this.label_NumberOfDevices = new System.Windows.Forms.Label();
            this.label_UnitIDStartingFrom = new System.Windows.Forms.Label();
            this.label_DeviceName = new System.Windows.Forms.Label();
            this.textBox_DeviceName = new System.Windows.Forms.TextBox();
            this.numericUpDown_NumberOfDevices = new Designer.Widget.DesignerNumericUpDown();
            this.startingUnitIdBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfDevices)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.Controls.Add(this.label_ModelName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label_NumberOfDevices, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label_UnitIDStartingFrom, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label_DeviceName, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.textBox_DeviceName, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDown_NumberOfDevices, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.startingUnitIdBox, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 199);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label_ModelName
            // 
            this.label_ModelName.AutoSize = true;
            this.label_ModelName.Location = new System.Drawing.Point(2, 2);
            this.label_ModelName.Margin = new System.Windows.Forms.Padding(2);
            this.label_ModelName.Name = "label_ModelName";
            this.label_ModelName.Size = new System.Drawing.Size(64, 12);
            this.label_ModelName.TabIndex = 0;
            this.label_ModelName.Text = "ModelName";
            // 
            // label_NumberOfDevices
            // 
            this.label_NumberOfDevices.AutoSize = true;
            this.label_NumberOfDevices.Location = new System.Drawing.Point(2, 46);
            this.label_NumberOfDevices.Margin = new System.Windows.Forms.Padding(2);
            this.label_NumberOfDevices.Name = "label_NumberOfDevices";
            this.label_NumberOfDevices.Size = new System.Drawing.Size(103, 12);
            this.label_NumberOfDevices.TabIndex = 0;
            this.label_NumberOfDevices.Text = "Number of Devices";
            // 
            // label_UnitIDStartingFrom
            // 
            this.label_UnitIDStartingFrom.AutoSize = true;
            this.label_UnitIDStartingFrom.Location = new System.Drawing.Point(2, 90);
            this.label_UnitIDStartingFrom.Margin = new System.Windows.Forms.Padding(2);
            this.label_UnitIDStartingFrom.Name = "label_UnitIDStartingFrom";
            this.label_UnitIDStartingFrom.Size = new System.Drawing.Size(115, 12);
            this.label_UnitIDStartingFrom.TabIndex = 0;
            this.label_UnitIDStartingFrom.Text = "Unit ID Starting From";
            // 
            // label_DeviceName
            // 
            this.label_DeviceName.AutoSize = true;
            this.label_DeviceName.Location = new System.Drawing.Point(2, 134);
            this.label_DeviceName.Margin = new System.Windows.Forms.Padding(2);
            this.label_DeviceName.Name = "label_DeviceName";
            this.label_DeviceName.Size = new System.Drawing.Size(73, 12);
            this.label_DeviceName.TabIndex = 0;
            this.label_DeviceName.Text = "Device Name";
            // 
            // textBox_DeviceName
            // 
            this.textBox_DeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.textBox_DeviceName, 2);
            this.textBox_DeviceName.Location = new System.Drawing.Point(161, 134);
            this.textBox_DeviceName.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.textBox_DeviceName.Name = "textBox_DeviceName";
            this.textBox_DeviceName.Size = new System.Drawing.Size(238, 19);
            this.textBox_DeviceName.TabIndex = 2;
            // 
            // numericUpDown_NumberOfDevices
            // 
            this.numericUpDown_NumberOfDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numericUpDown_NumberOfDevices.Location = new System.Drawing.Point(161, 46);
            this.numericUpDown_NumberOfDevices.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.numericUpDown_NumberOfDevices.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_NumberOfDevices.Name = "numericUpDown_NumberOfDevices";
            this.numericUpDown_NumberOfDevices.Size = new System.Drawing.Size(118, 19);
            this.numericUpDown_NumberOfDevices.TabIndex = 0;
            this.numericUpDown_NumberOfDevices.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // startingUnitIdBox
            // 
            this.startingUnitIdBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startingUnitIdBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.startingUnitIdBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startingUnitIdBox.FormattingEnabled = true;
            this.startingUnitIdBox.IntegralHeight = false;
            this.startingUnitIdBox.Location = new System.Drawing.Point(163, 91);
            this.startingUnitIdBox.MaxDropDownItems = 10;
            this.startingUnitIdBox.Name = "startingUnitIdBox";
            this.startingUnitIdBox.Size = new System.Drawing.Size(114, 20);
            this.startingUnitIdBox.TabIndex = 1;
            // 
            // AddDeviceBasic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "AddDeviceBasic";
            this.Size = new System.Drawing.Size(400, 199);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_NumberOfDevices)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label_ModelName;
        private System.Windows.Forms.Label label_NumberOfDevices;
        private System.Windows.Forms.Label label_UnitIDStartingFrom;
        private System.Windows.Forms.Label label_DeviceName;
        private System.Windows.Forms.TextBox textBox_DeviceName;
        private Widget.DesignerNumericUpDown numericUpDown_NumberOfDevices;
        private System.Windows.Forms.ComboBox startingUnitIdBox;
    }
}
