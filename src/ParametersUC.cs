/*
 * Hosts a parameters tree view beneath a 24-pixel toolbar holding expand-all and collapse-all
 * buttons, all laid out by InitializeComponent. The constructor runs the designer layout first and
 * then InitializeWidget, so the widget settings win over the designer's. DeviceAdded and
 * DeviceDeleted pass device events straight to the tree view, and the toolbar buttons expand or
 * collapse every node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;
namespace Designer
{
    /// <summary>
    /// パラメータ一覧用UserControl
    /// </summary>
    public class ParametersUC : UserControl
    {
        // 描画系コンポーネント
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Two rows: row 0 is the toolbar at a fixed 24 pixels, and row 1 gives the tree view all
        /// remaining height.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel parametersPanel;
        private ParametersTreeView parametersTreeView;
        private System.Windows.Forms.TableLayoutPanel toolbarPanel;
        private Widget.DesignerButton expandAllBtn;
        private Widget.DesignerButton collapseAllBtn;

        /// <summary>
        /// パラメータ一覧ツリー
        /// </summary>
        public ParametersTreeView ParametersTreeView { get { return parametersTreeView; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParametersUC()
        {
            InitializeComponent();
            // Must follow InitializeComponent; it replaces the designer's Margin of 5 with 0 and
            // adds Dock.Fill.
            InitializeWidget();
        }

        /// <summary>
        /// Widgetの初期化
        /// </summary>
        private bool InitializeWidget()
        {
            var result = true;
            Dock = DockStyle.Fill;
            Margin = new Padding(0);
            BackColor = Color.FromArgb(0xCC, 0xCC, 0xCC);

            return result;
        }

        private void expandAllBtn_Click(object sender, EventArgs e)
        {
            parametersTreeView.ExpandAll();
        }

        private void collapseAllBtn_Click(object sender, EventArgs e)
        {
            parametersTreeView.CollapseAll();
        }

        /// <summary>
        /// デバイスが追加された場合の処理を呼び出し実行
        /// </summary>
        /// <param name="device">追加されたデバイス</param>
        /// <returns>実行結果 true:成功 / false:失敗</returns>
        public bool DeviceAdded(Device device)
        {
            bool result = true;

            // The result is fixed at true and does not reflect the tree view call.
            parametersTreeView.DeviceAdded(device);

            return result;
        }

        /// <summary>
        /// デバイスが削除された場合の処理を呼び出し実行
        /// </summary>
        /// <param name="device">削除されたデバイス</param>
        /// <returns>実行結果 true:成功 / false:失敗</returns>
        public bool DeviceDeleted(Device device)
        {
            bool result = true;

            parametersTreeView.DeviceDeleted(device);

            return result;
        }

        /// <summary>
        /// (dispose)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The tree view and both buttons were constructed with this container, so disposing it
            // releases them; setting it to null keeps a second Dispose from repeating this.
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Designer.ParametersUC));
            this.parametersPanel = new System.Windows.Forms.TableLayoutPanel();
            this.parametersTreeView = new Designer.UI.ParametersTreeView(this.components);
            this.toolbarPanel = new System.Windows.Forms.TableLayoutPanel();
            this.collapseAllBtn = new Designer.Widget.DesignerButton(this.components);
            this.expandAllBtn = new Designer.Widget.DesignerButton(this.components);
            this.parametersPanel.SuspendLayout();
            this.toolbarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // parametersPanel
            // 
            this.parametersPanel.ColumnCount = 1;
            this.parametersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parametersPanel.Controls.Add(this.parametersTreeView, 0, 1);
            this.parametersPanel.Controls.Add(this.toolbarPanel, 0, 0);
            this.parametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersPanel.Location = new System.Drawing.Point(0, 0);
            this.parametersPanel.Margin = new System.Windows.Forms.Padding(5);
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.RowCount = 2;
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.parametersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.parametersPanel.Size = new System.Drawing.Size(305, 557);
            this.parametersPanel.TabIndex = 0;
            // 
            // parametersTreeView
            // 
            this.parametersTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.parametersTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.parametersTreeView.ContinueInfoMessage = "";
            this.parametersTreeView.ContinueInfoVisible = false;
            this.parametersTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.parametersTreeView.FirstInfoMessage = "";
            this.parametersTreeView.FirstInfoVisible = false;
            this.parametersTreeView.ItemHeight = 18;
            this.parametersTreeView.Location = new System.Drawing.Point(2, 28);
            this.parametersTreeView.Margin = new System.Windows.Forms.Padding(2, 4, 2, 2);
            this.parametersTreeView.Name = "parametersTreeView";
            this.parametersTreeView.NodeSearch = true;
            this.parametersTreeView.Size = new System.Drawing.Size(301, 527);
            this.parametersTreeView.TabIndex = 0;
            // 
            // toolbarPanel
            // 
            this.toolbarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.toolbarPanel.ColumnCount = 2;
            this.toolbarPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.toolbarPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.toolbarPanel.Controls.Add(this.collapseAllBtn, 1, 0);
            this.toolbarPanel.Controls.Add(this.expandAllBtn, 0, 0);
            this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolbarPanel.Location = new System.Drawing.Point(2, 2);
            this.toolbarPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.toolbarPanel.MaximumSize = new System.Drawing.Size(0, 24);
            this.toolbarPanel.MinimumSize = new System.Drawing.Size(0, 24);
            this.toolbarPanel.Name = "toolbarPanel";
            this.toolbarPanel.RowCount = 1;
            this.toolbarPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.toolbarPanel.Size = new System.Drawing.Size(301, 24);
            this.toolbarPanel.TabIndex = 1;
            // 
            // collapseAllBtn
            // 
            this.collapseAllBtn.FlatImage = ((System.Drawing.Image)(resources.GetObject("collapseAllBtn.FlatImage")));
            this.collapseAllBtn.Location = new System.Drawing.Point(22, 5);
            this.collapseAllBtn.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.collapseAllBtn.Name = "collapseAllBtn";
            this.collapseAllBtn.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.collapseAllBtn.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.collapseAllBtn.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.collapseAllBtn.PressImage = ((System.Drawing.Image)(resources.GetObject("collapseAllBtn.PressImage")));
            this.collapseAllBtn.Size = new System.Drawing.Size(15, 15);
            this.collapseAllBtn.TabIndex = 1;
            this.collapseAllBtn.Click += new System.EventHandler(this.collapseAllBtn_Click);
            // 
            // expandAllBtn
            // 
            this.expandAllBtn.FlatImage = ((System.Drawing.Image)(resources.GetObject("expandAllBtn.FlatImage")));
            this.expandAllBtn.Location = new System.Drawing.Point(5, 5);
            this.expandAllBtn.Margin = new System.Windows.Forms.Padding(5, 5, 0, 0);
            this.expandAllBtn.Name = "expandAllBtn";
            this.expandAllBtn.OnMouseEnterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
            this.expandAllBtn.OnMouseLeaveBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.expandAllBtn.OnPressBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(53)))), ((int)(((byte)(53)))), ((int)(((byte)(53)))));
            this.expandAllBtn.PressImage = ((System.Drawing.Image)(resources.GetObject("expandAllBtn.PressImage")));
            this.expandAllBtn.Size = new System.Drawing.Size(15, 15);
            this.expandAllBtn.TabIndex = 0;
            this.expandAllBtn.Click += new System.EventHandler(this.expandAllBtn_Click);
            // 
            // ParametersUC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.Controls.Add(this.parametersPanel);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ParametersUC";
            this.Size = new System.Drawing.Size(305, 557);
            this.parametersPanel.ResumeLayout(false);
            this.toolbarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
