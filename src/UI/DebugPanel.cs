using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// Debug panel: shows every property of the diagram object last selected (the node, link,
    /// port or view behind the selected info class, as MainWindow.buildDebugPropertyGrid hands
    /// it over) in a plain property grid.
    /// </summary>
    public class DebugPanel : UserControl
    {
        internal System.Windows.Forms.PropertyGrid propertyGrid;

        public DebugPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 表示対象の設定 (null: 表示なし)
        /// </summary>
        public void SelectPropertyInfo(object obj)
        {
            this.propertyGrid.SelectedObject = obj;
        }

        private void InitializeComponent()
        {
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpVisible = true;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // DebugPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.Controls.Add(this.propertyGrid);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "DebugPanel";
            this.Size = new System.Drawing.Size(211, 400);
            this.ResumeLayout(false);
        }
    }
}
