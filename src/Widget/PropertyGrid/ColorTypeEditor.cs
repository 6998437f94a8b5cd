/*
 * Lets a property grid show a Color property as a filled swatch and edit it through a modal
 * CustomColorDialog. GetEditStyle turns editing off for read-only descriptors. EditValue needs the
 * descriptor to be a CustomDesc and flags it as dialog-edited. It seeds the dialog's custom color
 * slots from the global database's application palette and, on OK, writes the dialog's slots back
 * into that palette. IsEdited on the descriptor records whether the user confirmed the dialog.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Designer.UI;
using System.Drawing;
using Designer.Memory;

namespace Designer.Widget.PropertyGrid
{
    public class ColorTypeEditor : System.Drawing.Design.UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            Color color = (Color)e.Value;

            using (SolidBrush sb = new SolidBrush(color))
            {
                // The swatch fills the whole Bounds rectangle the grid reserves for the value
                // preview.
                e.Graphics.FillRectangle(sb, e.Bounds);
            }
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context there is no descriptor to check, so the base style is used.
            if(context is null)
            {
                return base.GetEditStyle(context);
            }
            if (context.PropertyDescriptor.IsReadOnly)
                return System.Drawing.Design.UITypeEditorEditStyle.None;

            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // A descriptor that is not a CustomDesc gets null and no dialog, because
            // IsEditByDialog and IsEdited exist only on CustomDesc.
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            if (prop is null)
            {
                return null;
            }
            prop.IsEditByDialog = true;

            Color color=Color.Empty;
            string name = context.PropertyDescriptor.Name;

            // UI用カラーパレットをDBから読み出して、カスタムカラー（ガンマ補正OFF）に適用
            GlobalDatabase gdb = GlobalDatabaseInstance.instance();
            // Palette colors are copied as ARGB ints in list order, the form in which the dialog
            // takes its custom color slots.
            int[] customColors = new int[gdb.Application.CustomColors.Count];
            int t = 0;
            foreach (Color InputColor in gdb.Application.CustomColors)
            {
                customColors[t] = InputColor.ToArgb();
                t++;
            }

            // カラーダイアログ呼び出し
            using(CustomColorDialog diag = new CustomColorDialog())
            {
                diag.CustomColors = customColors;
                diag.Color = (Color)value;

                if (diag.ShowDialog() == DialogResult.OK)
                {
                    // Rebuilding from the ARGB int gives a plain value color, not a named one,
                    // even if the dialog returned a named color.
                    color = Color.FromArgb(diag.Color.ToArgb());

                    // The palette keeps its earlier length: only the first nColorCnt dialog slots
                    // are read back, so a 16-entry palette takes slots 0 to 15.
                    int nColorCnt = gdb.Application.CustomColors.Count;
                    gdb.Application.CustomColors.Clear();
                    for (int i = 0; i < nColorCnt; i++)
                    {
                        Color TempColor = Color.FromArgb(diag.CustomColors[i]);
                        gdb.Application.CustomColors.Add(TempColor);
                    }
                    prop.IsEdited = true;
                }
                else
                {
                    prop.IsEdited = false;
                    // On cancel the dialog's color is returned; it was set from the incoming value
                    // above, so the property keeps its color.
                    color=diag.Color;
                }
            }
            return color;
        }
    }
}
