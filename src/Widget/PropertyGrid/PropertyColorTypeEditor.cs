/*
 * Shows and edits the color held inside an IPropertyColor object. PaintValue draws a swatch of
 * that color and falls back to the base painter for other values. EditValue follows the plain
 * color editor's flow: it seeds CustomColorDialog from the global application palette, writes the
 * dialog's custom slots back on OK and sets IsEdited. Instead of a bare Color, it returns a Clone
 * of the incoming object with its Color replaced.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Designer.UI;
using System.Drawing;

namespace Designer.Widget.PropertyGrid
{
    public class PropertyColorTypeEditor : System.Drawing.Design.UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            if (!(e.Value is IPropertyColor))
            {
                base.PaintValue(e);
                return;
            }

            // The swatch fills the grid's Bounds with the object's Color.
            IPropertyColor pMaterialColor = (IPropertyColor)e.Value;
            using (SolidBrush sb = new SolidBrush(pMaterialColor.Color))
            {
                e.Graphics.FillRectangle(sb, e.Bounds);
            }
        }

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
            CustomDesc prop = context.PropertyDescriptor as CustomDesc;
            // Both a CustomDesc descriptor and an IPropertyColor value are required; otherwise
            // null is returned before any dialog opens.
            if (prop is null)
            {
                return null;
            }

            if (!(value is IPropertyColor))
            {
                return null;
            }
            IPropertyColor pMaterialColor = (IPropertyColor)value;

            prop.IsEditByDialog = true;

            Color color = Color.Empty;
            string name = context.PropertyDescriptor.Name;

            // UI用カラーパレットをDBから読み出して、カスタムカラー（ガンマ補正OFF）に適用
            Designer.Memory.GlobalDatabase gdb = Designer.Memory.GlobalDatabaseInstance.instance();
            // Palette entries go to the dialog as ARGB ints in list order.
            int[] customColors = new int[gdb.Application.CustomColors.Count];
            int t = 0;
            foreach (Color InputColor in gdb.Application.CustomColors)
            {
                customColors[t] = InputColor.ToArgb();
                t++;
            }

            // カラーダイアログ呼び出し
            using (CustomColorDialog diag = new CustomColorDialog())
            {
                diag.CustomColors = customColors;
                diag.Color = pMaterialColor.Color;

                if (diag.ShowDialog() == DialogResult.OK)
                {
                    // FromArgb of the ARGB int gives a plain value color, not a named one.
                    color = Color.FromArgb(diag.Color.ToArgb());

                    // The palette keeps its previous length, and only that many dialog slots are
                    // read back.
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
                    // On cancel the dialog's color is used; it was set from the object's current
                    // Color above, so the clone carries the same color.
                    color = diag.Color;
                }
            }

            // The new color goes on the object that Clone returns, not on value itself. That
            // object is what the grid receives, after OK or cancel.
            IPropertyColor pNewMaterialColor = pMaterialColor.Clone() as IPropertyColor;
            pNewMaterialColor.Color = color;

            return pNewMaterialColor;
        }
    }
}
