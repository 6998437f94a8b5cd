/*
 * Property grid editor that opens CustomFontDialog seeded with the font of a diagram node, text
 * node or link, and returns the chosen font with its size rounded to a whole number.
 */
using Designer.Core;
using Designer.Widget;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Designer.Widget
{
	class FontTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Returns the incoming value on cancel.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			Font ret = null;

			using (var fontDlg = new CustomFontDialog())
			{
				if (context.Instance is DiagramNodeInfo)
				{
					fontDlg.Font = ((DiagramNodeInfo)(context.Instance)).Font;
				}
				else if (context.Instance is DiagramTextNodeInfo)
				{
					fontDlg.Font = ((DiagramTextNodeInfo)(context.Instance)).Font;
				}
				else if (context.Instance is DiagramLinkInfo)
				{
					fontDlg.Font = ((DiagramLinkInfo)(context.Instance)).Font;
				}

				if (fontDlg.ShowDialog() == DialogResult.OK)
				{
					// Adding 0.5 before the int cast rounds to nearest: 10.4 gives 10 and 12.6
					// gives 13; family, style, unit and GDI settings are kept from the dialog.
					float fontSize = (int)(fontDlg.Font.Size+0.5f);
					ret = new Font(fontDlg.Font.FontFamily
								 , fontSize
								 , fontDlg.Font.Style
								 , fontDlg.Font.Unit
								 , fontDlg.Font.GdiCharSet
								 , fontDlg.Font.GdiVerticalFont);
				}
			}

			return ret ?? value;
		}
	}
}
