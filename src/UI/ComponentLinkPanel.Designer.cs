namespace Designer.UI
{
    partial class ComponentLinkPanel
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // event
                this.treeView_link.SetNotify -= new Designer.Core.SetEventHandler(this.treeView_link_SetNotify);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentLinkPanel));
            this.tableLayoutPanel_linkButtons = new System.Windows.Forms.TableLayoutPanel();
            this.button_link_delete = new Designer.Widget.DrawButton();
            this.button_link_add = new Designer.Widget.DrawButton();
            this.button_active = new Designer.Widget.DrawButton();
            this.tableLayoutPanel_linkToolBar = new System.Windows.Forms.TableLayoutPanel();
            this.button_link_collapse = new Designer.Widget.DesignerButton(this.components);
            this.button_link_expand = new Designer.Widget.DesignerButton(this.components);
            this.treeView_link = new Designer.UI.ComponentLinkTreeView(this.components);
            this.tableLayoutPanel_all = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel_linkButtons.SuspendLayout();
            this.tableLayoutPanel_linkToolBar.SuspendLayout();
            this.tableLayoutPanel_all.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_linkButtons
            // 
            this.tableLayoutPanel_linkButtons.ColumnCount = 3;
            this.tableLayoutPanel_linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_linkButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel_linkButtons.Controls.Add(this.button_link_delete, 2, 0);
            this.tableLayoutPanel_linkButtons.Controls.Add(this.button_link_add, 1, 0);
            this.tableLayoutPanel_linkButtons.Controls.Add(this.button_active, 0, 0);
            this.tableLayoutPanel_linkButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_linkButtons.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_linkButtons.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_linkButtons.Name = "tableLayoutPanel_linkButtons";
            this.tableLayoutPanel_linkButtons.RowCount = 1;
            this.tableLayoutPanel_linkButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_linkButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_linkButtons.Size = new System.Drawing.Size(196, 24);
            this.tableLayoutPanel_linkButtons.TabIndex = 13;
            // 
            // button_link_delete
            // 
            this.button_link_delete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_link_delete.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_link_delete.IconDisImage = null;
            this.button_link_delete.IconOffImage = null;
            this.button_link_delete.IconOnImage = null;
            this.button_link_delete.Location = new System.Drawing.Point(132, 3);
            this.button_link_delete.Margin = new System.Windows.Forms.Padding(2, 3, 2, 1);
            this.button_link_delete.MaximumSize = new System.Drawing.Size(0, 18);
            this.button_link_delete.Name = "button_link_delete";
            this.button_link_delete.On = false;
            this.button_link_delete.Size = new System.Drawing.Size(62, 18);
            this.button_link_delete.TabIndex = 7;
            this.button_link_delete.Text = "Delete";
            this.button_link_delete.Toggle = false;
            this.button_link_delete.UseVisualStyleBackColor = true;
            this.button_link_delete.Click += new System.EventHandler(this.button_link_delete_Click);
            // 
            // button_link_add
            // 
            this.button_link_add.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_link_add.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_link_add.IconDisImage = null;
            this.button_link_add.IconOffImage = null;
            this.button_link_add.IconOnImage = null;
            this.button_link_add.Location = new System.Drawing.Point(67, 3);
            this.button_link_add.Margin = new System.Windows.Forms.Padding(2, 3, 1, 1);
            this.button_link_add.MaximumSize = new System.Drawing.Size(0, 18);
            this.button_link_add.Name = "button_link_add";
            this.button_link_add.On = false;
            this.button_link_add.Size = new System.Drawing.Size(62, 18);
            this.button_link_add.TabIndex = 5;
            this.button_link_add.Text = "New";
            this.button_link_add.Toggle = false;
            this.button_link_add.UseVisualStyleBackColor = true;
            this.button_link_add.Click += new System.EventHandler(this.button_link_add_Click);
            // 
            // button_active
            // 
            this.button_active.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button_active.Font = new System.Drawing.Font("MS UI Gothic", 8.5F);
            this.button_active.IconDisImage = null;
            this.button_active.IconOffImage = null;
            this.button_active.IconOnImage = null;
            this.button_active.Location = new System.Drawing.Point(2, 3);
            this.button_active.Margin = new System.Windows.Forms.Padding(2, 3, 1, 1);
            this.button_active.MaximumSize = new System.Drawing.Size(0, 18);
            this.button_active.Name = "button_active";
            this.button_active.On = false;
            this.button_active.Size = new System.Drawing.Size(62, 18);
            this.button_active.TabIndex = 8;
            this.button_active.Text = "Active";
            this.button_active.Toggle = false;
            this.button_active.UseVisualStyleBackColor = true;
            this.button_active.Click += new System.EventHandler(this.button_active_Click);
            // 
            // tableLayoutPanel_linkToolBar
            // 
            this.tableLayoutPanel_linkToolBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.tableLayoutPanel_linkToolBar.ColumnCount = 3;
            this.tableLayoutPanel_linkToolBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel_linkToolBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel_linkToolBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_linkToolBar.Controls.Add(this.button_link_collapse, 1, 0);
            this.tableLayoutPanel_linkToolBar.Controls.Add(this.button_link_expand, 0, 0);
            this.tableLayoutPanel_linkToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_linkToolBar.Location = new System.Drawing.Point(2, 24);
            this.tableLayoutPanel_linkToolBar.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.tableLayoutPanel_linkToolBar.Name = "tableLayoutPanel_linkToolBar";
            this.tableLayoutPanel_linkToolBar.RowCount = 1;
            this.tableLayoutPanel_linkToolBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_linkToolBar.Size = new System.Drawing.Size(192, 24);
            this.tableLayoutPanel_linkToolBar.TabIndex = 10;
            // 
            // button_link_collapse
            // 
            this.button_link_collapse.FlatImage = ((System.Drawing.Image)(resources.GetObject("button_link_collapse.FlatImage")));
            this.button_link_collapse.Location = new System.Drawing.Point(22, 5);
            this.button_link_collapse.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.button_link_collapse.Name = "button_link_collapse";
            this.button_link_collapse.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.button_link_collapse.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.button_link_collapse.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.button_link_collapse.PressImage = ((System.Drawing.Image)(resources.GetObject("button_link_collapse.PressImage")));
            this.button_link_collapse.Size = new System.Drawing.Size(15, 15);
            this.button_link_collapse.TabIndex = 1;
            this.button_link_collapse.Click += new System.EventHandler(this.button_link_collapse_Click);
            // 
            // button_link_expand
            // 
            this.button_link_expand.FlatImage = ((System.Drawing.Image)(resources.GetObject("button_link_expand.FlatImage")));
            this.button_link_expand.Location = new System.Drawing.Point(5, 5);
            this.button_link_expand.Margin = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.button_link_expand.Name = "button_link_expand";
            this.button_link_expand.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.button_link_expand.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.button_link_expand.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.button_link_expand.PressImage = ((System.Drawing.Image)(resources.GetObject("button_link_expand.PressImage")));
            this.button_link_expand.Size = new System.Drawing.Size(15, 15);
            this.button_link_expand.TabIndex = 0;
            this.button_link_expand.Click += new System.EventHandler(this.button_link_expand_Click);
            // 
            // treeView_link
            // 
            this.treeView_link.AllowDrop = true;
            this.treeView_link.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.treeView_link.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView_link.CheckBoxes = true;
            this.treeView_link.ContinueInfoMessage = "Drag and drop Components into the Gang Edit Group while holding CTRL key.";
            this.treeView_link.ContinueInfoVisible = true;
            this.treeView_link.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_link.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView_link.FirstInfoMessage = "Click \'New\' button to create Gang Edit Group.";
            this.treeView_link.FirstInfoVisible = true;
            this.treeView_link.HideSelection = false;
            this.treeView_link.ItemHeight = 18;
            this.treeView_link.Location = new System.Drawing.Point(3, 51);
            this.treeView_link.Name = "treeView_link";
            this.treeView_link.NodeSearch = true;
            this.treeView_link.Size = new System.Drawing.Size(190, 256);
            this.treeView_link.TabIndex = 12;
            // 
            // tableLayoutPanel_all
            // 
            this.tableLayoutPanel_all.ColumnCount = 1;
            this.tableLayoutPanel_all.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_all.Controls.Add(this.tableLayoutPanel_linkToolBar, 0, 1);
            this.tableLayoutPanel_all.Controls.Add(this.treeView_link, 0, 2);
            this.tableLayoutPanel_all.Controls.Add(this.tableLayoutPanel_linkButtons, 0, 0);
            this.tableLayoutPanel_all.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_all.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_all.Name = "tableLayoutPanel_all";
            this.tableLayoutPanel_all.RowCount = 3;
            this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel_all.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_all.Size = new System.Drawing.Size(196, 310);
            this.tableLayoutPanel_all.TabIndex = 2;
            // 
            // ComponentLinkPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.Controls.Add(this.tableLayoutPanel_all);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ComponentLinkPanel";
            this.Size = new System.Drawing.Size(196, 310);
            this.tableLayoutPanel_linkButtons.ResumeLayout(false);
            this.tableLayoutPanel_linkToolBar.ResumeLayout(false);
            this.tableLayoutPanel_all.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Widget.DesignerButton button_link_expand;
        private Widget.DesignerButton button_link_collapse;
        private ComponentLinkTreeView treeView_link;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_linkButtons;
        private Widget.DrawButton button_link_delete;
        private Widget.DrawButton button_link_add;
        private Widget.DrawButton button_active;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_all;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_linkToolBar;
    }
}
