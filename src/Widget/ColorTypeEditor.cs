/*
 * Property grid editor for Color values. It draws a filled swatch of the current color. On edit it
 * opens a CustomColorDialog seeded with the application-wide custom color list from the global
 * database. The dialog's starting color is read from whichever known color property of a diagram
 * node, text node, port, link or view is being edited, matched by property name. On OK the chosen
 * color is returned and the dialog's custom colors are written back to the global list; on cancel
 * the incoming value is returned unchanged.
 */
using Designer.Memory;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Designer.Core;
using System.Linq.Expressions;

namespace Designer.Widget
{
	class ColorTypeEditor : UITypeEditor
	{
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// The value is unboxed directly, so the property being painted must hold a Color; the
			// swatch fills the whole bounds the grid supplies.
			Color col = (Color)e.Value;
			using (var b = new SolidBrush(col))
			{
				e.Graphics.FillRectangle(b, e.Bounds);
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Color ret = (Color)value;
			string propName = context.PropertyDescriptor.Name;

			GlobalDatabase gdb = GlobalDatabaseInstance.instance();
			// The dialog takes custom colors as ARGB integers, so the stored Color list is
			// converted one by one; an empty list gives an empty array.
			int[] colors = new int[gdb.Application.CustomColors.Count];
			int index = 0;
			foreach (Color color in gdb.Application.CustomColors)
			{
				colors[index] = color.ToArgb();
				index++;
			}

			using (var colorDlg = new CustomColorDialog())
			{
				colorDlg.CustomColors = colors;
				if (context.Instance is DiagramNodeInfo)
				{
					DiagramNodeInfo nodeInfo = (context.Instance as DiagramNodeInfo);
					// Each branch compares the edited property's name with the name
					// Utility.GetPropName takes from a property expression; if no branch matches,
					// the dialog opens with its own default color.
					if (propName == Utility.GetPropName(() => nodeInfo.BackgroundColor))
					{
						colorDlg.Color = nodeInfo.BackgroundColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.BorderColor))
					{
						colorDlg.Color = nodeInfo.BorderColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.ForegroundColor))
					{
						colorDlg.Color = nodeInfo.ForegroundColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.TextColor))
					{
						colorDlg.Color = nodeInfo.TextColor;
					}
				}
				else if (context.Instance is DiagramTextNodeInfo)
				{
					DiagramTextNodeInfo nodeInfo = (context.Instance as DiagramTextNodeInfo);
					if (propName == Utility.GetPropName(() => nodeInfo.BackColor))
					{
						colorDlg.Color = nodeInfo.BackColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.BorderColor))
					{
						colorDlg.Color = nodeInfo.BorderColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.FontColor))
					{
						colorDlg.Color = nodeInfo.FontColor;
					}
				}
				else if (context.Instance is DiagramPortInfo)
				{
					DiagramPortInfo nodeInfo = (context.Instance as DiagramPortInfo);
					if (propName == Utility.GetPropName(() => nodeInfo.BackColor))
					{
						colorDlg.Color = nodeInfo.BackColor;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.LabelColor))
					{
						colorDlg.Color = nodeInfo.LabelColor;
					}
				}
				else if (context.Instance is DiagramLinkInfo)
				{
					DiagramLinkInfo nodeInfo = (context.Instance as DiagramLinkInfo);
					if (propName == Utility.GetPropName(() => nodeInfo.Color ))
					{
						colorDlg.Color = nodeInfo.Color;
					}
					else if (propName == Utility.GetPropName(() => nodeInfo.LabelColor))
					{
						colorDlg.Color = nodeInfo.LabelColor;
					}
				}
				else if (context.Instance is DiagramViewInfo)
				{
					DiagramViewInfo nodeInfo = (context.Instance as DiagramViewInfo);
					if (propName == Utility.GetPropName(() => nodeInfo.BackgroundColor))
					{
						colorDlg.Color = nodeInfo.BackgroundColor;
					}
				}

				if (colorDlg.ShowDialog() == DialogResult.OK)
				{
					// Rebuilding from the ARGB integer gives a plain color made only of its
					// channel values, without any name the dialog's color carried.
					ret = Color.FromArgb(colorDlg.Color.ToArgb());

					// The old list length is kept, so exactly that many dialog entries are copied
					// back, in order; with 16 stored colors, entries 0 to 15 replace them.
					int count = gdb.Application.CustomColors.Count;
					gdb.Application.CustomColors.Clear();
					for (int i = 0; i < count; ++i)
					{
						Color color = Color.FromArgb(colorDlg.CustomColors[i]);
						gdb.Application.CustomColors.Add(color);
					}
				}
			}

			return ret;
		}
	}
}
