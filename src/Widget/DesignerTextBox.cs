/*
 * Text box that installs its own context menu of edit commands. On WM_CONTEXTMENU it routes the
 * message to TextBoxBase's non-public context-menu handler through reflection, and falls back to
 * base processing if that call throws. Dispose releases the menu it created. Each menu handler
 * acts on the text box the menu was opened from.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Designer.Widget
{
    /// <summary>
    /// デザインルール文字テキストボックス
    /// </summary>
    internal class DesignerTextBox : TextBox
    {
        public DesignerTextBox()
        {
            ContextMenuStrip = new DesignerTextBoxContextMenu();
        }

        // デザイナービューが非アクティブの際にコンテキストメニューを表示しないように対策
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x7b /*WM_CONTEXTMENU*/)
            {
                try
                {
                    // Looked up by name on every message. A missing method gives a null mi, and
                    // the exception from invoking it sends the message to base.WndProc.
                    MethodInfo mi = typeof(TextBoxBase).GetMethod("WmTextBoxContextMenu", BindingFlags.NonPublic | BindingFlags.Instance);
                    object[] param = { m };
                    mi.Invoke(this, param);
                }
                catch (Exception) { base.WndProc(ref m); }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private bool m_disposed = false;
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                // Runs only when disposing: the menu created in the constructor is released before
                // the base class disposes.
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Dispose();
                    ContextMenuStrip = null;
                }
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// テキストボックス用のポップアップメニュー
    /// </summary>
    internal class DesignerTextBoxContextMenu : ContextMenuStrip
    {
        public DesignerTextBoxContextMenu()
        {
            // Ampersands mark access keys, and each item is wired to the handler of the same name.
            Items.Add(new ToolStripMenuItem("&Undo", null, Undo));
            Items.Add(new ToolStripSeparator());
            Items.Add(new ToolStripMenuItem("Cu&t", null, Cut));
            Items.Add(new ToolStripMenuItem("&Copy", null, Copy));
            Items.Add(new ToolStripMenuItem("&Paste", null, Paste));
            Items.Add(new ToolStripMenuItem("&Delete", null, Delete));
            Items.Add(new ToolStripSeparator());
            Items.Add(new ToolStripMenuItem("Select &All", null, SelectAll));
        }

        private void Undo(object sender, EventArgs e)
        {
            // SourceControl is the control the menu was opened from. If it is not a TextBox, every
            // handler does nothing.
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            textbox.Undo();
        }

        private void Cut(object sender, EventArgs e)
        {
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            textbox.Cut();
        }

        private void Copy(object sender, EventArgs e)
        {
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            textbox.Copy();
        }

        private void Paste(object sender, EventArgs e)
        {
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            textbox.Paste();
        }

        private void Delete(object sender, EventArgs e)
        {
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            // Removes only a selection; with nothing selected, no character is deleted.
            if (textbox.SelectedText.Length > 0)
                textbox.SelectedText = "";
        }

        private void SelectAll(object sender, EventArgs e)
        {
            TextBox textbox = SourceControl as TextBox;
            if (textbox == null) return;
            textbox.SelectAll();
        }
    }
}
