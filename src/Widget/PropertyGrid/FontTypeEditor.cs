/*
 * Edits a Font property through a modal CustomFontDialog, offered only for writable descriptors
 * and applied only for CustomDesc ones. On OK it returns a new Font built from the dialog's
 * choice, with the size rounded to a whole number, and marks the descriptor edited. On cancel it
 * returns null and clears IsEdited.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;

namespace Designer.Widget.PropertyGrid
{
    public class FontTypeEditor : System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context is null)
            {
                return base.GetEditStyle(context);
            }
            if (context.PropertyDescriptor.IsReadOnly)
                return System.Drawing.Design.UITypeEditorEditStyle.None;

            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A descriptor that is not a CustomDesc gets null and no dialog.
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            if (prop is null)
            {
                return null;
            }
            prop.IsEditByDialog = true;

            Font font=null;

            using(CustomFontDialog diag=new CustomFontDialog())
            {
                diag.Font = (Font)value;

                if (diag.ShowDialog() == DialogResult.OK)
                {
                    // Adding 0.5 and then truncating rounds halves up for positive sizes, so 10.5
                    // becomes 11 and 10.4 becomes 10.
                    float fSize = (int)(diag.Font.Size + 0.5f);
                    // Every other trait is copied from the dialog's font, so only the size differs
                    // from the user's choice.
                    font = new Font(diag.Font.FontFamily, fSize, diag.Font.Style,
                        diag.Font.Unit, diag.Font.GdiCharSet, diag.Font.GdiVerticalFont);
                    prop.IsEdited = true;
                }
                else
                {
                    prop.IsEdited = false;
                }
            }
            return font;
        }
    }
}
