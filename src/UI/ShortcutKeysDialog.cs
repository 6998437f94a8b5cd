/*
 * Location and size are read from and written to GlobalDatabase's ShortcutKeysWindowInfo. They are
 * restored once in the constructor, then written on each move or resize that
 * DialogHelper.IsPlaceToKeep accepts. Escape is handled in ProcessDialogKey, since the form sets
 * no CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Help > Shortcut Keys: a modeless window with the table of keyboard and mouse shortcuts
    /// (ShortcutTableLayoutPanel). Its place and size are kept in
    /// GlobalDatabase.ShortcutKeysWindowInfo.
    /// </summary>
    public class ShortcutKeysDialog : Form
    {
        private ShortcutTableLayoutPanel m_table;
        /// <summary>
        /// False until the saved place is restored, so moves and resizes raised by
        /// InitializeComponent and RestorePlace are not written back over the saved place.
        /// </summary>
        private bool m_loaded = false;

        public ShortcutKeysDialog()
        {
            InitializeComponent();

            DialogHelper.RestorePlace(this, GlobalDatabaseInstance.instance().ShortcutKeysWindowInfo);
            m_loaded = true;
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepLocation(this, GlobalDatabaseInstance.instance().ShortcutKeysWindowInfo);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepSize(this, GlobalDatabaseInstance.instance().ShortcutKeysWindowInfo);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.Close();
                // True marks the key as handled, so it goes no further.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            this.m_table = new ShortcutTableLayoutPanel();
            this.SuspendLayout();
            // 
            // ShortcutKeysDialog
            // 
            this.ClientSize = new System.Drawing.Size(434, 361);
            this.Controls.Add(this.m_table);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "ShortcutKeysDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Shortcut Keys";
            this.ResumeLayout(false);
        }
    }
}
