/*
 * Lets the user pick devices to add to a sum parameter group, using a dialog of at most four check
 * boxes. The constructor keeps only the local database's devices whose names the global
 * application lists as supported. It orders them by the two-hex-digit prefix of their display
 * label and binds the first four to check boxes, hiding and zero-sizing the unused rows. A device
 * starts checked and disabled when the group already holds an item for it whose Address is "512".
 * After the dialog closes, getDelectDevices returns only boxes that are checked and still enabled,
 * so devices already in the group are left out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// 编辑求和组时的设备选择窗体
    /// </summary>
    public class DeviceSelectDialog : Form
    {
        /// <summary>
        /// Orders devices by the first two characters of their display label read as hexadecimal,
        /// e.g. "0A" (10) before "1F" (31). A label shorter than two characters, or one that does
        /// not start with two hex digits, throws. Both values lie in 0..255, so the subtraction
        /// cannot overflow.
        /// </summary>
        private class DeviceCompare : IComparer<Device>
        {
            public int Compare(Device x, Device y)
            {
                int xPrefix = Convert.ToInt32(x.GetDisplayLabel().Substring(0, 2), 16);
                int yPrefix = Convert.ToInt32(y.GetDisplayLabel().Substring(0, 2), 16);
                return xPrefix - yPrefix;
            }
        }

        /// <summary>
        /// 设备复选框与设备键值对
        /// </summary>
        private Dictionary<CheckBox, Device> m_devices;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox deviceCheckBox1;
        private System.Windows.Forms.CheckBox deviceCheckBox2;
        private System.Windows.Forms.CheckBox deviceCheckBox3;
        private System.Windows.Forms.CheckBox deviceCheckBox4;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="prmGroup"></param>
        /// <param name="localDB"></param>
        public DeviceSelectDialog(SumParameterGroup prmGroup, LocalDatabase localDB)
        {
            InitializeComponent();
            InitializeWidget(prmGroup, localDB);
        }

        /// <summary>
        /// 初始化设备选择组件
        /// </summary>
        /// <returns></returns>
        private bool InitializeWidget(SumParameterGroup prmGroup, LocalDatabase localDB)
        {
            bool result = true;

            m_devices = new Dictionary<CheckBox, Device>();

            // 求和组件最多显示4个设备，只显示应用程序支持的设备
            Designer.Memory.Application app = GlobalDatabaseInstance.instance().Application;
            // A device must appear in both lists: supported by the local database and named among
            // the application's supported devices.
            List<Device> devs = new List<Device>();
            foreach (Device dev in localDB.SupportedDevices)
            {
                if (app.SupportedDevices.Contains(dev.Name))
                {
                    devs.Add(dev);
                }
            }
            devs.Sort(new DeviceCompare());

            // i counts every sorted device, but only positions 0 to 3 get a check box; the default
            // branch skips any further devices, so they are never offered.
            int i = 0;
            foreach (Device dev in devs)
            {
                string dispLabel = dev.GetDisplayLabel();

                switch (i)
                {
                    case 0:
                        deviceCheckBox1.Visible = true;
                        deviceCheckBox1.Text = dispLabel;
                        m_devices.Add(deviceCheckBox1, dev);
                        // Each used row gets a fixed height of the box height plus 5, e.g. 16 + 5
                        // = 21 pixels with the size set in InitializeComponent.
                        tableLayoutPanel.RowStyles[0] = new RowStyle(SizeType.Absolute, 
                            deviceCheckBox1.Size.Height + 5);
                        break;
                    case 1:
                        deviceCheckBox2.Visible = true;
                        deviceCheckBox2.Text = dispLabel;
                        m_devices.Add(deviceCheckBox2, dev);
                        tableLayoutPanel.RowStyles[1] = new RowStyle(SizeType.Absolute, 
                            deviceCheckBox2.Size.Height + 5);
                        break;
                    case 2:
                        deviceCheckBox3.Visible = true;
                        deviceCheckBox3.Text = dispLabel;
                        m_devices.Add(deviceCheckBox3, dev);
                        tableLayoutPanel.RowStyles[2] = new RowStyle(SizeType.Absolute, 
                            deviceCheckBox3.Size.Height + 5);
                        break;
                    case 3:
                        deviceCheckBox4.Visible = true;
                        deviceCheckBox4.Text = dispLabel;
                        m_devices.Add(deviceCheckBox4, dev);
                        tableLayoutPanel.RowStyles[3] = new RowStyle(SizeType.Absolute, 
                            deviceCheckBox4.Size.Height + 5);
                        break;
                    default:
                        break;
                }
                i++;
            }

            // Rows without a device are hidden and set to height 0. Since the table and the form
            // both grow and shrink with their content, the dialog ends up only as tall as the
            // listed devices; with no devices only the button row remains.
            if (devs.Count < 1)
            {
                deviceCheckBox1.Visible = false;
                tableLayoutPanel.RowStyles[0] = new RowStyle(SizeType.Absolute, 0);
            }
            if (devs.Count < 2)
            {
                deviceCheckBox2.Visible = false;
                tableLayoutPanel.RowStyles[1] = new RowStyle(SizeType.Absolute, 0);
            }
            if (devs.Count < 3)
            {
                deviceCheckBox3.Visible = false;
                tableLayoutPanel.RowStyles[2] = new RowStyle(SizeType.Absolute, 0);
            }
            if (devs.Count < 4)
            {
                deviceCheckBox4.Visible = false;
                tableLayoutPanel.RowStyles[3] = new RowStyle(SizeType.Absolute, 0);
            }

            // 查询求和组中已经包含的设备，将求和组中已经包含的设备复选框选中但不可编辑
            foreach (KeyValuePair<CheckBox, Device> kv in m_devices)
            {
                // Only devices that got a check box are examined. A box is locked once the group
                // has an item with this device's UID and Address "512", and the inner loop stops
                // at that first match.
                foreach (ParameterGroupItem item in prmGroup.Items)
                {
                    if (item.DevUID == kv.Value.ID)
                    {
                        if (item.Address == "512")
                        {
                            kv.Key.Checked = true;
                            kv.Key.Enabled = false;
                            break;
                        }
                    }
                }
            }

            // 设置默认按钮
            this.AcceptButton = okButton;

            return result;
        }

        /// <summary>
        /// 获取选择的设备列表
        /// </summary>
        /// <returns></returns>
        public List<Device> getDelectDevices()
        {
            // Checked but disabled boxes are the locked devices already in the group, so the
            // Enabled test leaves them out; an empty list means nothing new was chosen.
            List<Device> retDevs = new List<Device>();

            foreach (KeyValuePair<CheckBox, Device> kv in m_devices)
            {
                if (kv.Key.Enabled && kv.Key.Checked)
                {
                    retDevs.Add(kv.Value);
                }
            }

            return retDevs;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            // Clearing the map drops the check box to device pairs, and the field is left null;
            // getDelectDevices reads this map, so it has to be called before the dialog is
            // disposed.
            if (disposing)
            {
                if (m_devices != null)
                {
                    m_devices.Clear();
                    m_devices = null;
                }

                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSelectDialog));
            this.deviceCheckBox1 = new System.Windows.Forms.CheckBox();
            this.deviceCheckBox2 = new System.Windows.Forms.CheckBox();
            this.deviceCheckBox3 = new System.Windows.Forms.CheckBox();
            this.deviceCheckBox4 = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // deviceCheckBox1
            // 
            this.deviceCheckBox1.AutoSize = true;
            this.deviceCheckBox1.Location = new System.Drawing.Point(3, 3);
            this.deviceCheckBox1.Name = "deviceCheckBox1";
            this.deviceCheckBox1.Size = new System.Drawing.Size(65, 16);
            this.deviceCheckBox1.TabIndex = 0;
            this.deviceCheckBox1.Text = "Device1";
            this.deviceCheckBox1.UseVisualStyleBackColor = true;
            // 
            // deviceCheckBox2
            // 
            this.deviceCheckBox2.AutoSize = true;
            this.deviceCheckBox2.Location = new System.Drawing.Point(3, 25);
            this.deviceCheckBox2.Name = "deviceCheckBox2";
            this.deviceCheckBox2.Size = new System.Drawing.Size(65, 16);
            this.deviceCheckBox2.TabIndex = 1;
            this.deviceCheckBox2.Text = "Device1";
            this.deviceCheckBox2.UseVisualStyleBackColor = true;
            // 
            // deviceCheckBox3
            // 
            this.deviceCheckBox3.AutoSize = true;
            this.deviceCheckBox3.Location = new System.Drawing.Point(3, 47);
            this.deviceCheckBox3.Name = "deviceCheckBox3";
            this.deviceCheckBox3.Size = new System.Drawing.Size(65, 16);
            this.deviceCheckBox3.TabIndex = 2;
            this.deviceCheckBox3.Text = "Device1";
            this.deviceCheckBox3.UseVisualStyleBackColor = true;
            // 
            // deviceCheckBox4
            // 
            this.deviceCheckBox4.AutoSize = true;
            this.deviceCheckBox4.Location = new System.Drawing.Point(3, 69);
            this.deviceCheckBox4.Name = "deviceCheckBox4";
            this.deviceCheckBox4.Size = new System.Drawing.Size(65, 16);
            this.deviceCheckBox4.TabIndex = 3;
            this.deviceCheckBox4.Text = "Device1";
            this.deviceCheckBox4.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(0, 0);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(81, 0);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.deviceCheckBox4, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.deviceCheckBox1, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.deviceCheckBox3, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.deviceCheckBox2, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(164, 118);
            this.tableLayoutPanel.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Location = new System.Drawing.Point(3, 91);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(158, 24);
            this.panel1.TabIndex = 7;
            // 
            // DeviceSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(182, 136);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceSelectDialog";
            this.Text = "Select Device";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
