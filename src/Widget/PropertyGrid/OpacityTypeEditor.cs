/*
 * Opens an OpacityDialog for objects that implement IPropertyColor and hands the confirmed opacity
 * back to the grid. The modal style is offered without checking the read-only state.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Designer.UI;

namespace Designer.Widget.PropertyGrid
{
    class OpacityTypeEditor : System.Drawing.Design.UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            //コンポーネントタイプ判定
            if (!(context.Instance is IPropertyColor))
            {
                // An instance that is not an IPropertyColor goes straight to the base editor,
                // which returns the value unchanged.
                return base.EditValue(context, provider, value);
            }

            // ダイアログ呼び出し
            using (OpacityDialog dlgOpacity = new OpacityDialog(context.Instance as IPropertyColor))
            {
                Utility.SetDlgStartPositionCursorNear(dlgOpacity, Cursor.Position, true, 0);
                if (dlgOpacity.ShowDialog() == DialogResult.OK)
                {
                    //値を戻す
                    value = dlgOpacity.OpacityValue;
                }
            }

            // value holds OpacityValue after OK, or the original value after cancel; the base call
            // passes it through.
            return base.EditValue(context, provider, value);
        }
    }
}
