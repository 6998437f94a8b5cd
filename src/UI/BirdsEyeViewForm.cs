/*
 * Hosts a BirdsEyeView in a tool window that remembers its place and is hidden, not closed, when
 * the user closes it. The constructor builds the view and restores the saved place before it sets
 * m_loaded. After that, OnMove and OnResize store each move and resize, and Setup passes the
 * observed diagram to the inner view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Floating bird's-eye view (MainWindowInfo.BirdEyeViewState Window). Its place and size are
    /// kept in GlobalDatabase.BirdWindowInfo; closing it by its close box hides it and sets the
    /// bird's-eye state to Hide, as the menu's Hide item does.
    /// </summary>
    public class BirdsEyeViewForm : Form
    {
        private BirdsEyeView m_view;
        /// <summary>
        /// Stays false while the constructor runs, so that moves and resizes raised by
        /// InitializeComponent and RestorePlace are not written back into BirdWindowInfo.
        /// </summary>
        private bool m_loaded = false;

        /// <summary>
        /// 表示中のバードアイビュー
        /// </summary>
        public BirdsEyeView View
        {
            get { return m_view; }
        }

        public BirdsEyeViewForm()
        {
            InitializeComponent();

            DialogHelper.RestorePlace(this, GlobalDatabaseInstance.instance().BirdWindowInfo);
            m_loaded = true;
        }

        /// <summary>
        /// 表示対象のビューを設定
        /// </summary>
        public void Setup(DiagramView view)
        {
            m_view.Setup(view);
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepLocation(this, GlobalDatabaseInstance.instance().BirdWindowInfo);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepSize(this, GlobalDatabaseInstance.instance().BirdWindowInfo);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only a close by the user is turned into a hide. Any other close reason lets the
                // form close.
                e.Cancel = true;
                this.Hide();
                GlobalDatabaseInstance.instance().MainWindowInfo.BirdEyeViewState = MainWindowInfo.BIRD_EYE_VIEW_STATE.Hide;
            }
        }

        private void InitializeComponent()
        {
            this.m_view = new BirdsEyeView();
            this.SuspendLayout();
            // 
            // m_view
            // 
            this.m_view.AllowCopy = false;
            this.m_view.AllowDelete = false;
            this.m_view.AllowDragOut = false;
            this.m_view.AllowDrop = false;
            this.m_view.AllowEdit = false;
            this.m_view.AllowInsert = false;
            this.m_view.AllowLink = false;
            this.m_view.BackColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.m_view.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_view.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_view.DocScale = 0.125F;
            this.m_view.DragsRealtime = true;
            this.m_view.Name = "m_view";
            this.m_view.ShowsNegativeCoordinates = false;
            // 
            // BirdsEyeViewForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.m_view);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BirdsEyeViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Bird's Eye View";
            this.ResumeLayout(false);
        }
    }
}
