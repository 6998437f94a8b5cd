using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Parts shared by the small dialogs: their OK / Cancel button row and the fixed-dialog
    /// form settings, as their InitializeComponent would set them one by one; the check of
    /// their input that enables OK; and, for the windows whose place and size are kept in a
    /// Window info, restoring and keeping them.
    /// </summary>
    internal static class DialogHelper
    {
        /// <summary>
        /// OK and Cancel buttons (75 x 23) at the given places; Cancel closes the dialog with
        /// DialogResult.Cancel, OK with okResult (None: the dialog's own OK handler decides);
        /// both get the anchor when one is given.
        /// </summary>
        internal static void SetupOkCancel(Button ok, Button cancel, Point okLocation, Point cancelLocation, int okTabIndex,
            DialogResult okResult, AnchorStyles? anchor = null)
        {
            if (anchor.HasValue) ok.Anchor = anchor.Value;
            ok.DialogResult = okResult;
            ok.Location = okLocation;
            ok.Name = "button_ok";
            ok.Size = new Size(75, 23);
            ok.TabIndex = okTabIndex;
            ok.Text = "OK";
            ok.UseVisualStyleBackColor = true;

            if (anchor.HasValue) cancel.Anchor = anchor.Value;
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Location = cancelLocation;
            cancel.Name = "button_cancel";
            cancel.Size = new Size(75, 23);
            cancel.TabIndex = okTabIndex + 1;
            cancel.Text = "Cancel";
            cancel.UseVisualStyleBackColor = true;
        }

        /// <summary>
        /// A fixed-size dialog without minimize / maximize boxes, icon or taskbar button.
        /// </summary>
        internal static void SetupFixedDialog(Form form)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
        }

        /// <summary>
        /// Shows why the input cannot be taken (reason; null when it can) and lets OK be pressed
        /// only when it can. Returns whether it can.
        /// </summary>
        internal static bool ShowCheck(string reason, Label message, Button ok)
        {
            message.Text = (reason != null) ? reason : "";
            ok.Enabled = (reason == null);
            return reason == null;
        }

        /// <summary>
        /// OK: closes the dialog with DialogResult.OK when its input passed its check.
        /// </summary>
        internal static void CloseIfValid(Form form, bool valid)
        {
            if (!valid)
            {
                return;
            }
            form.DialogResult = DialogResult.OK;
            form.Close();
        }

        /// <summary>
        /// Puts the form where the info kept it (its start position, and a kept size).
        /// </summary>
        internal static void RestorePlace(Form form, Window info)
        {
            form.StartPosition = info.WindowStart;
            if (info.WindowStart == FormStartPosition.Manual)
            {
                form.Location = info.WindowPosition;
            }
            if (info.WindowSize.Width > 0 && info.WindowSize.Height > 0)
            {
                form.Size = info.WindowSize;
            }
        }

        /// <summary>
        /// Whether the form's place and size are its own to keep: shown and neither minimized nor maximized.
        /// </summary>
        internal static bool IsPlaceToKeep(Form form)
        {
            return form.Visible && form.WindowState == FormWindowState.Normal;
        }

        /// <summary>
        /// Keeps the form's location in the info.
        /// </summary>
        internal static void KeepLocation(Form form, Window info)
        {
            if (info.WindowPosition != form.Location) info.WindowPosition = form.Location;
        }

        /// <summary>
        /// Keeps the form's size in the info.
        /// </summary>
        internal static void KeepSize(Form form, Window info)
        {
            if (info.WindowSize != form.Size) info.WindowSize = form.Size;
        }
    }
}
