using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Bird's-eye view: a GoOverview of the current DiagramView (DiagramPanel hands each view
    /// over with Setup when its tab becomes current). Docked under the right side panels in the
    /// main window, and inside BirdsEyeViewForm when floating.
    /// </summary>
    public class BirdsEyeView : GoOverview
    {
        private bool m_allowCopy = true;
        private bool m_allowDelete = true;
        private bool m_allowDragOut = true;
        private bool m_allowEdit = true;
        private bool m_allowInsert = true;
        private bool m_allowLink = true;

        // What the user may do in this view; each one can only narrow what the overview allows.
        public bool AllowCopy { get { return m_allowCopy; } set { m_allowCopy = value; } }
        public bool AllowDelete { get { return m_allowDelete; } set { m_allowDelete = value; } }
        public bool AllowDragOut { get { return m_allowDragOut; } set { m_allowDragOut = value; } }
        public bool AllowEdit { get { return m_allowEdit; } set { m_allowEdit = value; } }
        public bool AllowInsert { get { return m_allowInsert; } set { m_allowInsert = value; } }
        public bool AllowLink { get { return m_allowLink; } set { m_allowLink = value; } }

        public override bool CanDeleteObjects() { return m_allowDelete && base.CanDeleteObjects(); }
        public override bool CanEditObjects() { return m_allowEdit && base.CanEditObjects(); }
        public override bool CanInsertObjects() { return m_allowInsert && base.CanInsertObjects(); }
        public override bool CanLinkObjects() { return m_allowLink && base.CanLinkObjects(); }

        public BirdsEyeView()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// 表示対象のビューを設定
        /// </summary>
        public void Setup(DiagramView view)
        {
            this.Observed = view;
            UpdateSheet();
        }

        /// <summary>
        /// Shows the paper outline as the diagram view does (Sheet.PaperEnable) and sizes it from
        /// the print page setting.
        /// </summary>
        public void UpdateSheet()
        {
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            if (global.Sheet.PaperEnable)
            {
                this.BackgroundHasSheet = true;
                this.SheetStyle = GoViewSheetStyle.Sheet;
                if (this.Sheet != null)
                {
                    this.Sheet.UpdateBounds(global.Sheet.GetPrintPageSetting(), this.PrintScale);
                }
            }
            else
            {
                this.BackgroundHasSheet = false;
                this.SheetStyle = GoViewSheetStyle.None;
            }
            this.UpdateScrollBars();
            this.Invalidate();
        }
    }
}
