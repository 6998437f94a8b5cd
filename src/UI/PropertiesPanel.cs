/*
 * Wraps a property grid under a toolbar of two sort buttons and a style button. Setup registers
 * the grid in the LocalDatabase's Controllers collection and gives the grid the database, and
 * Dispose removes it again. SelectPropertyInfo shows an object in the grid and disables the style
 * button when that object is a DiagramPortInfo whose port is not valid. The two sort buttons
 * behave as a pair: each click sets the grid's sort mode and turns the other button off.
 */
using Northwoods.Go;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Memory;
using Designer.Core;
using Designer.Widget.PropertyGrid;
using Designer.Widget;


namespace Designer.UI
{
    /// <summary>
    /// プロパティパネル
    /// </summary>
    public class PropertiesPanel : UserControl
    {
        //-----------------------------------------------------------------------------------
        // fields
        //-----------------------------------------------------------------------------------

        private LocalDatabase m_localDB;

        //-----------------------------------------------------------------------------------
        // Constructor
        //-----------------------------------------------------------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PropertiesPanel()
        {
            InitializeComponent();
            // Needs propertyGrid, sortAlphabetBtn and styleBtn, which exist only after
            // InitializeComponent.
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
            BackColor = System.Drawing.Color.FromArgb(0xCC, 0xCC, 0xCC);

            // Category sorting is the starting mode, matching the designer's sortCategoryBtn.On =
            // true, so the alphabet button is turned off to keep the pair consistent.
            propertyGrid.PropertySort = PropertySort.Categorized;
            sortAlphabetBtn.On = false;

            styleBtn.setup(propertyGrid);
            return result;
        }

        //-----------------------------------------------------------------------------------
        // Method
        //-----------------------------------------------------------------------------------

        /// <summary>
        /// LocalDatabaseを渡す
        /// </summary>
        /// <param name="localDB"></param>
        public bool Setup(LocalDatabase localDB)
        {
            bool result = true;
            m_localDB = localDB;

            // Paired with the Remove in Dispose.
            m_localDB.Controllers.Add(propertyGrid);
            propertyGrid.setLocalDB(m_localDB);
            return result;
        }

        /// <summary>
        /// infoプロパティを開く
        /// </summary>
        /// <param name="info"></param>
        public bool SelectPropertyInfo(object info)
        {
            bool result = true;
            propertyGrid.SelectedObject = info;

            bool enableStyleBtn = true;
            // Example: a DiagramPortInfo whose Port.Valid is false disables the style button; any
            // other object, including null, leaves it enabled.
            if (propertyGrid.SelectedObject is DiagramPortInfo)
            {
                DiagramPortInfo portInfo = propertyGrid.SelectedObject as DiagramPortInfo;
                if (portInfo != null && !portInfo.Port.Valid)
                {
                    // 無効ポートはスタイルボタン無効
                    enableStyleBtn = false;
                }
            }
            // Recomputed on every selection, so a button disabled for an invalid port is enabled
            // again when the next object is selected.
            styleBtn.Enabled = enableStyleBtn;

            return result;
        }


        private void sortCategoryBtn_Click(object sender, System.EventArgs e)
        {
            propertyGrid.PropertySort = PropertySort.Categorized;
            // Only the other button is switched off here; the clicked button's own On is not set.
            sortAlphabetBtn.On = false;
        }

        private void sortAlphabetBtn_Click(object sender, System.EventArgs e)
        {
            propertyGrid.PropertySort = PropertySort.Alphabetical;
            sortCategoryBtn.On = false;
        }

        /// <summary>
        /// (dispose)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Takes the grid out of the database's Controllers so the database stops holding it
            // once the panel is gone.
            if (disposing && m_localDB != null)
            {
                m_localDB.Controllers.Remove(propertyGrid);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }

        //-----------------------------------------------------------------------------------
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.propertyGridPanel = new System.Windows.Forms.TableLayoutPanel();
            this.propertyGridToolbarPanel = new System.Windows.Forms.TableLayoutPanel();
            this.sortCategoryBtn = new Designer.Widget.BaseToolStripButton();
            this.sortAlphabetBtn = new Designer.Widget.BaseToolStripButton();
            this.styleBtn = new Designer.UI.StyleButton();
            this.propertyGrid = new Designer.Widget.PropertyGrid.propertyGrid();
            this.propertyGridPanel.SuspendLayout();
            this.propertyGridToolbarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGridPanel
            // 
            this.propertyGridPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGridPanel.ColumnCount = 1;
            this.propertyGridPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.propertyGridPanel.Controls.Add(this.propertyGridToolbarPanel, 0, 0);
            this.propertyGridPanel.Controls.Add(this.propertyGrid, 0, 1);
            this.propertyGridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridPanel.Location = new System.Drawing.Point(0, 2);
            this.propertyGridPanel.Margin = new System.Windows.Forms.Padding(0);
            this.propertyGridPanel.Name = "propertyGridPanel";
            this.propertyGridPanel.RowCount = 2;
            this.propertyGridPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.propertyGridPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.propertyGridPanel.Size = new System.Drawing.Size(187, 464);
            this.propertyGridPanel.TabIndex = 0;
            // 
            // propertyGridToolbarPanel
            // 
            this.propertyGridToolbarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.propertyGridToolbarPanel.ColumnCount = 3;
            this.propertyGridToolbarPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.propertyGridToolbarPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.propertyGridToolbarPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.propertyGridToolbarPanel.Controls.Add(this.sortCategoryBtn, 0, 0);
            this.propertyGridToolbarPanel.Controls.Add(this.sortAlphabetBtn, 1, 0);
            this.propertyGridToolbarPanel.Controls.Add(this.styleBtn, 2, 0);
            this.propertyGridToolbarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridToolbarPanel.Location = new System.Drawing.Point(2, 0);
            this.propertyGridToolbarPanel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.propertyGridToolbarPanel.MaximumSize = new System.Drawing.Size(0, 25);
            this.propertyGridToolbarPanel.MinimumSize = new System.Drawing.Size(0, 25);
            this.propertyGridToolbarPanel.Name = "propertyGridToolbarPanel";
            this.propertyGridToolbarPanel.RowCount = 1;
            this.propertyGridToolbarPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.propertyGridToolbarPanel.Size = new System.Drawing.Size(183, 25);
            this.propertyGridToolbarPanel.TabIndex = 1;
            // 
            // sortCategoryBtn
            // 
            this.sortCategoryBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.sortCategoryBtn.Location = new System.Drawing.Point(3, 3);
            this.sortCategoryBtn.Name = "sortCategoryBtn";
            this.sortCategoryBtn.OffImage = global::Designer.Properties.Resources.PROPERTIES_SORT_CATE_OFF;
            this.sortCategoryBtn.On = true;
            this.sortCategoryBtn.OnImage = global::Designer.Properties.Resources.PROPERTIES_SORT_CATE_ON;
            this.sortCategoryBtn.Size = new System.Drawing.Size(19, 19);
            this.sortCategoryBtn.TabIndex = 3;
            this.sortCategoryBtn.Click += new System.EventHandler(this.sortCategoryBtn_Click);
            // 
            // sortAlphabetBtn
            // 
            this.sortAlphabetBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.sortAlphabetBtn.Location = new System.Drawing.Point(28, 3);
            this.sortAlphabetBtn.Name = "sortAlphabetBtn";
            this.sortAlphabetBtn.OffImage = global::Designer.Properties.Resources.PROPERTIES_SORT_AZ_OFF;
            this.sortAlphabetBtn.On = false;
            this.sortAlphabetBtn.OnImage = global::Designer.Properties.Resources.PROPERTIES_SORT_AZ_ON;
            this.sortAlphabetBtn.Size = new System.Drawing.Size(19, 19);
            this.sortAlphabetBtn.TabIndex = 4;
            this.sortAlphabetBtn.Click += new System.EventHandler(this.sortAlphabetBtn_Click);
            // 
            // styleBtn
            // 
            this.styleBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.styleBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.styleBtn.Location = new System.Drawing.Point(100, 3);
            this.styleBtn.Name = "styleBtn";
            this.styleBtn.OffImage = global::Designer.Properties.Resources.PROPERTIES_STYLE_OFF;
            this.styleBtn.On = false;
            this.styleBtn.OnImage = global::Designer.Properties.Resources.PROPERTIES_STYLE_ON;
            this.styleBtn.Size = new System.Drawing.Size(80, 19);
            this.styleBtn.TabIndex = 5;
            // 
            // propertyGrid
            // 
            this.propertyGrid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.propertyGrid.CanShowVisualStyleGlyphs = false;
            this.propertyGrid.CategoryForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGrid.CategorySplitterColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGrid.DisabledItemForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGrid.HelpBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.propertyGrid.Location = new System.Drawing.Point(1, 27);
            this.propertyGrid.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(185, 437);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.propertyGrid.ViewBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            // 
            // PropertiesPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.propertyGridPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PropertiesPanel";
            this.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.Size = new System.Drawing.Size(187, 466);
            this.propertyGridPanel.ResumeLayout(false);
            this.propertyGridToolbarPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel propertyGridPanel;
        private propertyGrid propertyGrid;
        private System.Windows.Forms.TableLayoutPanel propertyGridToolbarPanel;
        private Widget.BaseToolStripButton sortCategoryBtn;
        private Widget.BaseToolStripButton sortAlphabetBtn;
        private StyleButton styleBtn;
        //-----------------------------------------------------------------------------------
    }
}
