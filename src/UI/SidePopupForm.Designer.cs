namespace Designer.UI
{
    partial class SidePopupForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SidePopupForm));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.label = new System.Windows.Forms.Label();
            this.buttonFold = new Designer.Widget.DesignerButton(this.components);
            this.buttonHide = new Designer.Widget.DesignerButton(this.components);
            this.panel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.rightPanel = new ResizePanel();
            this.leftPanel = new ResizePanel();
            this.tableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.panel, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel2.Controls.Add(this.pictureBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonFold, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.buttonHide, 3, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.MaximumSize = new System.Drawing.Size(0, 34);
            this.tableLayoutPanel2.MinimumSize = new System.Drawing.Size(0, 34);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(200, 34);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox.Location = new System.Drawing.Point(5, 9);
            this.pictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox.MaximumSize = new System.Drawing.Size(15, 15);
            this.pictureBox.MinimumSize = new System.Drawing.Size(15, 15);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(15, 15);
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label.ForeColor = System.Drawing.Color.FromArgb(51, 178, 178);
            this.label.Location = new System.Drawing.Point(28, 0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(127, 34);
            this.label.TabIndex = 0;
            this.label.Text = "TEXT";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonFold
            // 
            this.buttonFold.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonFold.FlatImage = ((System.Drawing.Image)(resources.GetObject("buttonFold.FlatImage")));
            this.buttonFold.Location = new System.Drawing.Point(160, 9);
            this.buttonFold.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFold.MaximumSize = new System.Drawing.Size(15, 15);
            this.buttonFold.MinimumSize = new System.Drawing.Size(15, 15);
            this.buttonFold.Name = "buttonFold";
            this.buttonFold.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.buttonFold.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.buttonFold.OnPressBackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.buttonFold.PressImage = ((System.Drawing.Image)(resources.GetObject("buttonFold.PressImage")));
            this.buttonFold.Size = new System.Drawing.Size(15, 15);
            this.buttonFold.TabIndex = 1;
            this.buttonFold.Click += new System.EventHandler(this.buttonFold_Click);
            // 
            // buttonHide
            // 
            this.buttonHide.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonHide.FlatImage = ((System.Drawing.Image)(resources.GetObject("buttonHide.FlatImage")));
            this.buttonHide.Location = new System.Drawing.Point(181, 9);
            this.buttonHide.Margin = new System.Windows.Forms.Padding(0);
            this.buttonHide.MaximumSize = new System.Drawing.Size(15, 15);
            this.buttonHide.MinimumSize = new System.Drawing.Size(15, 15);
            this.buttonHide.Name = "buttonHide";
            this.buttonHide.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.buttonHide.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.buttonHide.OnPressBackColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.buttonHide.PressImage = ((System.Drawing.Image)(resources.GetObject("buttonHide.PressImage")));
            this.buttonHide.Size = new System.Drawing.Size(15, 15);
            this.buttonHide.TabIndex = 2;
            this.buttonHide.Click += new System.EventHandler(this.buttonHide_Click);
            // 
            // panel
            // 
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(5, 34);
            this.panel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 5);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(190, 61);
            this.panel.TabIndex = 1;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel4.Controls.Add(this.rightPanel, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.leftPanel, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(216, 100);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // rightPanel
            // 
            this.rightPanel.BackColor = System.Drawing.Color.Black;
            this.rightPanel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightPanel.Location = new System.Drawing.Point(208, 0);
            this.rightPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rightPanel.MaximumSize = new System.Drawing.Size(8, 0);
            this.rightPanel.MinimumSize = new System.Drawing.Size(8, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(8, 100);
            this.rightPanel.TabIndex = 3;
            this.rightPanel.Type = ResizePanel.TYPE.Right;
            // 
            // leftPanel
            // 
            this.leftPanel.BackColor = System.Drawing.Color.Black;
            this.leftPanel.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftPanel.Location = new System.Drawing.Point(0, 0);
            this.leftPanel.Margin = new System.Windows.Forms.Padding(0);
            this.leftPanel.MaximumSize = new System.Drawing.Size(8, 0);
            this.leftPanel.MinimumSize = new System.Drawing.Size(8, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(8, 100);
            this.leftPanel.TabIndex = 2;
            this.leftPanel.Type = ResizePanel.TYPE.Left;
            // 
            // SidePopupForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.ClientSize = new System.Drawing.Size(216, 100);
            this.Controls.Add(this.tableLayoutPanel4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SidePopupForm";
            this.Text = "Side Popup";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private ResizePanel rightPanel;
        private System.Windows.Forms.PictureBox pictureBox;
        private Designer.Widget.DesignerButton buttonFold;
        private Designer.Widget.DesignerButton buttonHide;
        private ResizePanel leftPanel;
    }
}
