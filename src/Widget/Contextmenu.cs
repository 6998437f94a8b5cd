/*
 * Context menu of text-editing commands for a TextBox: Undo, Cut, Copy, Paste, Delete and Select
 * All, with labels taken from the string resources. Each handler looks up the control that opened
 * the menu through SourceControl. It does nothing when that control is not a TextBox, so the menu
 * can be attached to other controls without failing.
 */
using System;
using System.Windows.Forms;
using Designer.Properties;

namespace Designer.Widget {
    //================================================================================
    // Contextmenu
    //================================================================================
    internal class Contextmenu : ContextMenuStrip {
        public Contextmenu() {
            // Each item passes its handler as the click callback and sets no image.
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_UNDO, null, Undo));
            Items.Add(new ToolStripSeparator());
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_CUT, null, Cut));
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_COPY, null, Copy));
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_PASTE, null, Paste));
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_DELETE, null, Delete));
            Items.Add(new ToolStripSeparator());
            Items.Add(new ToolStripMenuItem(Resources.TEXTBOX_CONTEXT_SELECTALL, null, SelectAll));
        }

        #region Event

        /// <summary>
        /// SourceControl is the control the menu was opened on; when it is null or not a TextBox
        /// the command is skipped.
        /// </summary>
        private void Undo(object sender, EventArgs e) {
            TextBox ctrl = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            ctrl.Undo();
        }

        private void Cut(object sender, EventArgs e) {
            TextBox ctrl  = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            ctrl.Cut();
        }

        private void Copy(object sender, EventArgs e) {
            TextBox ctrl  = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            ctrl.Copy();
        }

        private void Paste(object sender, EventArgs e) {
            TextBox ctrl  = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            ctrl.Paste();
        }

        private void Delete(object sender, EventArgs e) {
            TextBox ctrl  = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            // Replacing the selection with an empty string removes it; when nothing is selected
            // the text is left untouched.
            if (ctrl.SelectedText.Length > 0) {
                ctrl.SelectedText = "";
            }
        }

        private void SelectAll(object sender, EventArgs e) {
            TextBox ctrl  = SourceControl as TextBox;
            if (ctrl == null) {
                return;
            }
            ctrl.SelectAll();
        }
        #endregion
    }
}
