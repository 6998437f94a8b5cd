namespace Designer.UI
{
    partial class ParameterSetsPanel
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterSetsPanel));
            this.splitContainer = new Designer.Widget.SplitControlContainer();
            this.tableLayoutPanel_group = new System.Windows.Forms.TableLayoutPanel();
            this.button_duplicate = new Designer.Widget.DrawButton();
            this.button_delete = new Designer.Widget.DrawButton();
            this.button_addDevice = new Designer.Widget.DrawButton();
            this.grpTreeView = new Designer.UI.ParameterSetsTreeView(this.components);
            this.button_add = new Designer.Widget.DrawButton();
            this.tableLayoutPanel_prmgrpToolbar = new System.Windows.Forms.TableLayoutPanel();
            this.designerButton_expand = new Designer.Widget.DesignerButton(this.components);
            this.designerButton_collapse = new Designer.Widget.DesignerButton(this.components);
            this.tableLayoutPanel_snapshot = new System.Windows.Forms.TableLayoutPanel();
            this.snapshotListView = new Designer.UI.SnapshotListView(this.components);
            this.label_snapshot = new System.Windows.Forms.Label();
            this.button_store = new Designer.Widget.DrawButton();
            this.button_recall = new Designer.Widget.DrawButton();
            this.button_clear = new Designer.Widget.DrawButton();
            this.snapshotHeader1 = new Designer.UI.SnapshotHeader();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tableLayoutPanel_group.SuspendLayout();
            this.tableLayoutPanel_prmgrpToolbar.SuspendLayout();
            this.tableLayoutPanel_snapshot.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = System.Drawing.Color.Gray;
            this.splitContainer.Panel1.Controls.Add(this.tableLayoutPanel_group);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.BackColor = System.Drawing.Color.Gray;
            this.splitContainer.Panel2.Controls.Add(this.tableLayoutPanel_snapshot);
            this.splitContainer.Size = new System.Drawing.Size(211, 629);
            this.splitContainer.SplitterDistance = 343;
            this.splitContainer.TabIndex = 0;
            // 
            // tableLayoutPanel_group
            // 
            this.tableLayoutPanel_group.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.tableLayoutPanel_group.ColumnCount = 3;
            this.tableLayoutPanel_group.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tableLayoutPanel_group.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_group.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_group.Controls.Add(this.button_duplicate, 0, 1);
            this.tableLayoutPanel_group.Controls.Add(this.button_delete, 2, 0);
            this.tableLayoutPanel_group.Controls.Add(this.button_addDevice, 1, 0);
            this.tableLayoutPanel_group.Controls.Add(this.grpTreeView, 0, 3);
            this.tableLayoutPanel_group.Controls.Add(this.button_add, 0, 0);
            this.tableLayoutPanel_group.Controls.Add(this.tableLayoutPanel_prmgrpToolbar, 0, 2);
            this.tableLayoutPanel_group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_group.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_group.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_group.Name = "tableLayoutPanel_group";
            this.tableLayoutPanel_group.RowCount = 4;
            this.tableLayoutPanel_group.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel_group.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel_group.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_group.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_group.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_group.Size = new System.Drawing.Size(211, 343);
            this.tableLayoutPanel_group.TabIndex = 0;
            // 
            // button_duplicate
            // 
            this.button_duplicate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_duplicate.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_duplicate.IconDisImage = null;
            this.button_duplicate.IconOffImage = null;
            this.button_duplicate.IconOnImage = null;
            this.button_duplicate.Location = new System.Drawing.Point(2, 24);
            this.button_duplicate.Margin = new System.Windows.Forms.Padding(2, 1, 1, 4);
            this.button_duplicate.Name = "button_duplicate";
            this.button_duplicate.On = false;
            this.button_duplicate.Size = new System.Drawing.Size(67, 18);
            this.button_duplicate.TabIndex = 7;
            this.button_duplicate.Text = "Duplicate";
            this.button_duplicate.Toggle = false;
            this.button_duplicate.UseVisualStyleBackColor = true;
            this.button_duplicate.Click += new System.EventHandler(this.toolStripButtonDuplicate_Click);
            // 
            // button_delete
            // 
            this.button_delete.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_delete.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_delete.IconDisImage = null;
            this.button_delete.IconOffImage = null;
            this.button_delete.IconOnImage = null;
            this.button_delete.Location = new System.Drawing.Point(142, 4);
            this.button_delete.Margin = new System.Windows.Forms.Padding(2, 4, 2, 1);
            this.button_delete.Name = "button_delete";
            this.button_delete.On = false;
            this.button_delete.Size = new System.Drawing.Size(67, 18);
            this.button_delete.TabIndex = 6;
            this.button_delete.Text = "Delete";
            this.button_delete.Toggle = false;
            this.button_delete.UseVisualStyleBackColor = true;
            this.button_delete.Click += new System.EventHandler(this.toolStripButtonDelGroup_Click);
            // 
            // button_addDevice
            // 
            this.button_addDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_addDevice.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_addDevice.IconDisImage = null;
            this.button_addDevice.IconOffImage = null;
            this.button_addDevice.IconOnImage = null;
            this.button_addDevice.Location = new System.Drawing.Point(72, 4);
            this.button_addDevice.Margin = new System.Windows.Forms.Padding(2, 4, 1, 1);
            this.button_addDevice.Name = "button_addDevice";
            this.button_addDevice.On = false;
            this.button_addDevice.Size = new System.Drawing.Size(67, 18);
            this.button_addDevice.TabIndex = 5;
            this.button_addDevice.Text = "Add Device";
            this.button_addDevice.Toggle = false;
            this.button_addDevice.UseVisualStyleBackColor = true;
            this.button_addDevice.Click += new System.EventHandler(this.toolStripButtonAddDevice_Click);
            // 
            // grpTreeView
            // 
            this.grpTreeView.AllowDrop = true;
            this.grpTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.grpTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanel_group.SetColumnSpan(this.grpTreeView, 3);
            this.grpTreeView.ContinueInfoMessage = "";
            this.grpTreeView.ContinueInfoVisible = true;
            this.grpTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTreeView.FirstInfoMessage = "";
            this.grpTreeView.FirstInfoVisible = true;
            this.grpTreeView.HideSelection = false;
            this.grpTreeView.ItemHeight = 18;
            this.grpTreeView.Location = new System.Drawing.Point(2, 74);
            this.grpTreeView.Margin = new System.Windows.Forms.Padding(2, 4, 2, 2);
            this.grpTreeView.Name = "grpTreeView";
            this.grpTreeView.NodeSearch = true;
            this.grpTreeView.Size = new System.Drawing.Size(207, 267);
            this.grpTreeView.TabIndex = 3;
            // 
            // button_add
            // 
            this.button_add.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_add.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_add.IconDisImage = null;
            this.button_add.IconOffImage = null;
            this.button_add.IconOnImage = null;
            this.button_add.Location = new System.Drawing.Point(2, 4);
            this.button_add.Margin = new System.Windows.Forms.Padding(2, 4, 1, 1);
            this.button_add.Name = "button_add";
            this.button_add.On = false;
            this.button_add.Size = new System.Drawing.Size(67, 18);
            this.button_add.TabIndex = 4;
            this.button_add.Text = "New";
            this.button_add.Toggle = false;
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new System.EventHandler(this.toolStripButtonAddGroup_Click);
            // 
            // tableLayoutPanel_prmgrpToolbar
            // 
            this.tableLayoutPanel_prmgrpToolbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.tableLayoutPanel_prmgrpToolbar.ColumnCount = 2;
            this.tableLayoutPanel_group.SetColumnSpan(this.tableLayoutPanel_prmgrpToolbar, 3);
            this.tableLayoutPanel_prmgrpToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel_prmgrpToolbar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_prmgrpToolbar.Controls.Add(this.designerButton_expand, 0, 0);
            this.tableLayoutPanel_prmgrpToolbar.Controls.Add(this.designerButton_collapse, 1, 0);
            this.tableLayoutPanel_prmgrpToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_prmgrpToolbar.Location = new System.Drawing.Point(2, 46);
            this.tableLayoutPanel_prmgrpToolbar.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.tableLayoutPanel_prmgrpToolbar.Name = "tableLayoutPanel_prmgrpToolbar";
            this.tableLayoutPanel_prmgrpToolbar.RowCount = 1;
            this.tableLayoutPanel_prmgrpToolbar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_prmgrpToolbar.Size = new System.Drawing.Size(207, 24);
            this.tableLayoutPanel_prmgrpToolbar.TabIndex = 9;
            // 
            // designerButton_expand
            // 
            this.designerButton_expand.FlatImage = ((System.Drawing.Image)(resources.GetObject("designerButton_expand.FlatImage")));
            this.designerButton_expand.Location = new System.Drawing.Point(5, 5);
            this.designerButton_expand.Margin = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.designerButton_expand.Name = "designerButton_expand";
            this.designerButton_expand.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.designerButton_expand.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.designerButton_expand.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.designerButton_expand.PressImage = ((System.Drawing.Image)(resources.GetObject("designerButton_expand.PressImage")));
            this.designerButton_expand.Size = new System.Drawing.Size(15, 15);
            this.designerButton_expand.TabIndex = 0;
            this.designerButton_expand.Click += new System.EventHandler(this.designerButton_expand_Click);
            // 
            // designerButton_collapse
            // 
            this.designerButton_collapse.FlatImage = ((System.Drawing.Image)(resources.GetObject("designerButton_collapse.FlatImage")));
            this.designerButton_collapse.Location = new System.Drawing.Point(22, 5);
            this.designerButton_collapse.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.designerButton_collapse.Name = "designerButton_collapse";
            this.designerButton_collapse.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.designerButton_collapse.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.designerButton_collapse.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.designerButton_collapse.PressImage = ((System.Drawing.Image)(resources.GetObject("designerButton_collapse.PressImage")));
            this.designerButton_collapse.Size = new System.Drawing.Size(15, 15);
            this.designerButton_collapse.TabIndex = 1;
            this.designerButton_collapse.Click += new System.EventHandler(this.designerButton_collapse_Click);
            // 
            // tableLayoutPanel_snapshot
            // 
            this.tableLayoutPanel_snapshot.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.tableLayoutPanel_snapshot.ColumnCount = 3;
            this.tableLayoutPanel_snapshot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_snapshot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_snapshot.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel_snapshot.Controls.Add(this.snapshotListView, 0, 3);
            this.tableLayoutPanel_snapshot.Controls.Add(this.label_snapshot, 0, 0);
            this.tableLayoutPanel_snapshot.Controls.Add(this.button_store, 0, 1);
            this.tableLayoutPanel_snapshot.Controls.Add(this.button_recall, 1, 1);
            this.tableLayoutPanel_snapshot.Controls.Add(this.button_clear, 2, 1);
            this.tableLayoutPanel_snapshot.Controls.Add(this.snapshotHeader1, 0, 2);
            this.tableLayoutPanel_snapshot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_snapshot.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_snapshot.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_snapshot.Name = "tableLayoutPanel_snapshot";
            this.tableLayoutPanel_snapshot.RowCount = 4;
            this.tableLayoutPanel_snapshot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_snapshot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel_snapshot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_snapshot.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_snapshot.Size = new System.Drawing.Size(211, 282);
            this.tableLayoutPanel_snapshot.TabIndex = 0;
            // 
            // snapshotListView
            // 
            this.snapshotListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.snapshotListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanel_snapshot.SetColumnSpan(this.snapshotListView, 3);
            this.snapshotListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.snapshotListView.FullRowSelect = true;
            this.snapshotListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.snapshotListView.HideSelection = false;
            this.snapshotListView.Location = new System.Drawing.Point(2, 68);
            this.snapshotListView.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.snapshotListView.Name = "snapshotListView";
            this.snapshotListView.Size = new System.Drawing.Size(207, 212);
            this.snapshotListView.TabIndex = 3;
            this.snapshotListView.UseCompatibleStateImageBehavior = false;
            this.snapshotListView.View = System.Windows.Forms.View.Details;
            // 
            // label_snapshot
            // 
            this.label_snapshot.AutoSize = true;
            this.label_snapshot.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.tableLayoutPanel_snapshot.SetColumnSpan(this.label_snapshot, 3);
            this.label_snapshot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_snapshot.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_snapshot.ForeColor = System.Drawing.Color.White;
            this.label_snapshot.Location = new System.Drawing.Point(2, 0);
            this.label_snapshot.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label_snapshot.MaximumSize = new System.Drawing.Size(0, 24);
            this.label_snapshot.MinimumSize = new System.Drawing.Size(0, 24);
            this.label_snapshot.Name = "label_snapshot";
            this.label_snapshot.Size = new System.Drawing.Size(207, 24);
            this.label_snapshot.TabIndex = 1;
            this.label_snapshot.Text = "Snapshot";
            this.label_snapshot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_store
            // 
            this.button_store.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_store.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_store.IconDisImage = null;
            this.button_store.IconOffImage = null;
            this.button_store.IconOnImage = null;
            this.button_store.Location = new System.Drawing.Point(2, 28);
            this.button_store.Margin = new System.Windows.Forms.Padding(2, 4, 1, 1);
            this.button_store.Name = "button_store";
            this.button_store.On = false;
            this.button_store.Size = new System.Drawing.Size(67, 18);
            this.button_store.TabIndex = 4;
            this.button_store.Text = "Store";
            this.button_store.Toggle = false;
            this.button_store.UseVisualStyleBackColor = true;
            this.button_store.Click += new System.EventHandler(this.toolStripButtonStore_Click);
            // 
            // button_recall
            // 
            this.button_recall.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_recall.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_recall.IconDisImage = null;
            this.button_recall.IconOffImage = null;
            this.button_recall.IconOnImage = null;
            this.button_recall.Location = new System.Drawing.Point(72, 28);
            this.button_recall.Margin = new System.Windows.Forms.Padding(2, 4, 1, 1);
            this.button_recall.Name = "button_recall";
            this.button_recall.On = false;
            this.button_recall.Size = new System.Drawing.Size(67, 18);
            this.button_recall.TabIndex = 5;
            this.button_recall.Text = "Recall";
            this.button_recall.Toggle = false;
            this.button_recall.UseVisualStyleBackColor = true;
            this.button_recall.Click += new System.EventHandler(this.toolStripButtonRecall_Click);
            // 
            // button_clear
            // 
            this.button_clear.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_clear.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_clear.IconDisImage = null;
            this.button_clear.IconOffImage = null;
            this.button_clear.IconOnImage = null;
            this.button_clear.Location = new System.Drawing.Point(142, 28);
            this.button_clear.Margin = new System.Windows.Forms.Padding(2, 4, 2, 1);
            this.button_clear.Name = "button_clear";
            this.button_clear.On = false;
            this.button_clear.Size = new System.Drawing.Size(67, 18);
            this.button_clear.TabIndex = 6;
            this.button_clear.Text = "Clear";
            this.button_clear.Toggle = false;
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.toolStripButtonClear_Click);
            // 
            // snapshotHeader1
            // 
            this.tableLayoutPanel_snapshot.SetColumnSpan(this.snapshotHeader1, 3);
            this.snapshotHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.snapshotHeader1.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.snapshotHeader1.Location = new System.Drawing.Point(2, 50);
            this.snapshotHeader1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.snapshotHeader1.Name = "snapshotHeader1";
            this.snapshotHeader1.Size = new System.Drawing.Size(207, 17);
            this.snapshotHeader1.TabIndex = 7;
            this.snapshotHeader1.Text = "snapshotHeader1";
            // 
            // ParameterSetsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.splitContainer);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ParameterSetsPanel";
            this.Size = new System.Drawing.Size(211, 629);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.tableLayoutPanel_group.ResumeLayout(false);
            this.tableLayoutPanel_prmgrpToolbar.ResumeLayout(false);
            this.tableLayoutPanel_snapshot.ResumeLayout(false);
            this.tableLayoutPanel_snapshot.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_group;
        private Designer.UI.ParameterSetsTreeView grpTreeView;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_snapshot;
        private System.Windows.Forms.Label label_snapshot;
        private Designer.UI.SnapshotListView snapshotListView;
        
        private Widget.DrawButton button_add;
		private Widget.DrawButton button_duplicate;
        private Widget.DrawButton button_delete;
        private Widget.DrawButton button_addDevice;
        private Widget.SplitControlContainer splitContainer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_prmgrpToolbar;
        private Designer.Widget.DesignerButton designerButton_expand;
        private Designer.Widget.DesignerButton designerButton_collapse;
        private Widget.DrawButton button_store;
        private Widget.DrawButton button_recall;
        private Widget.DrawButton button_clear;
        private SnapshotHeader snapshotHeader1;
    }
}
