/*
 * Shows a read-only manual loaded once from a folder beside the program. An RTF file is preferred
 * over a plain-text one; if neither can be used, an error or not-found note appears in the same
 * box. The constructor restores the window's saved place and size from OperationManualWindowInfo.
 * After that, each move or resize of the shown, normal-state window is written back to it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Help > Operation Manual: a modeless window showing the operation manual that ships next
    /// to the program (manual/OperationManual.rtf, or manual/OperationManual.txt). When neither
    /// file is there it says so and names the folder. Its place and size are kept in
    /// GlobalDatabase.OperationManualWindowInfo.
    /// </summary>
    public class OperationManualDialog : Form
    {
        private const string MANUAL_FOLDER = "manual";
        private const string MANUAL_NAME = "OperationManual";

        private RichTextBox m_text;
        private bool m_loaded = false;

        public OperationManualDialog()
        {
            InitializeComponent();
            // Whether loading worked shows only in the box's text: the manual itself, an error
            // message, or the not-found note.
            LoadManual();

            DialogHelper.RestorePlace(this, GlobalDatabaseInstance.instance().OperationManualWindowInfo);
            // m_loaded is set last so that the moves and resizes caused by InitializeComponent and
            // RestorePlace are not saved as if the user had made them.
            m_loaded = true;
        }

        private bool LoadManual()
        {
            string folder = Path.Combine(System.Windows.Forms.Application.StartupPath, MANUAL_FOLDER);
            string rtf = Path.Combine(folder, MANUAL_NAME + ".rtf");
            string txt = Path.Combine(folder, MANUAL_NAME + ".txt");
            try
            {
                if (File.Exists(rtf))
                {
                    m_text.LoadFile(rtf, RichTextBoxStreamType.RichText);
                    return true;
                }
                if (File.Exists(txt))
                {
                    m_text.Text = File.ReadAllText(txt);
                    return true;
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught here, and its message takes the place of the manual
                // text.
                m_text.Text = ex.Message;
                return false;
            }
            // This is reached only when neither the RTF file nor the text file exists.
            m_text.Text = "The operation manual was not found in " + folder + ".";
            return false;
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // A minimized, maximized or hidden window is not saved, so the info keeps the last
            // normal place.
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepLocation(this, GlobalDatabaseInstance.instance().OperationManualWindowInfo);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_loaded && DialogHelper.IsPlaceToKeep(this))
            {
                DialogHelper.KeepSize(this, GlobalDatabaseInstance.instance().OperationManualWindowInfo);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // No CancelButton is set, so Escape is caught here to close the window; returning true
            // marks the key as handled.
            if (keyData == Keys.Escape)
            {
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void InitializeComponent()
        {
            this.m_text = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // m_text
            // 
            this.m_text.BackColor = System.Drawing.Color.White;
            this.m_text.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_text.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_text.Name = "m_text";
            this.m_text.ReadOnly = true;
            // 
            // OperationManualDialog
            // 
            this.ClientSize = new System.Drawing.Size(684, 511);
            this.Controls.Add(this.m_text);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "OperationManualDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Operation Manual";
            this.ResumeLayout(false);
        }
    }
}
