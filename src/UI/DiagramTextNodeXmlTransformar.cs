/*
 * Writes a DiagramTextNode to an XML element named Text and reads it back. Saving records the
 * node's GUID and, when the node carries a DiagramTextNodeInfo, that info's pending values plus an
 * optional copy source GUID. Loading parses the GUID and passes each value back through the info's
 * Set methods, so the node and the pending fields are updated together and each change is
 * reported. Allocate supplies the empty node that loading fills, and ConsumeChild attaches nested
 * objects to it.
 */
using System;
using System.Drawing;

using Designer.Core;
using Designer.Memory;
using static Designer.Memory.Text;

using Northwoods.Go;
using Northwoods.Go.Xml;

namespace Designer.UI
{
	/// <summary>
	/// DiagramTextNode 表示用データのフォーマットを提供する為のトランスフォーマークラス.
	/// </summary>
	internal class DiagramTextNodeXmlTransformar
		: GoXmlTransformer
	{
		static private String ELM_KEY			  = "Text";
		static private String ATTR_KEY_UID        = "uid";
		static private String ATTR_KEY_FONT		  = "font";
		static private String ATTR_KEY_FONT_COLOR = "font_color";
		static private String ATTR_KEY_V_ALIGNMENT= "v_alignment";
		static private String ATTR_KEY_H_ALIGNMENT= "h_alignment";
		static private String ATTR_KEY_TEXT		  = "text";
		static private String ATTR_KEY_BG_COLOR	  = "bg_color";
		static private String ATTR_KEY_BD_COLOR	  = "bd_color";
		static private String ATTR_KEY_BD_WIDTH   = "db_width";
		static private String ATTR_KEY_POS		  = "pos";
		static private String ATTR_KEY_SIZE       = "size";
		static private String ATTR_KEY_COPY_SRC_UID = "copy_src_uid";
		
		public DiagramTextNodeXmlTransformar()
		{
			this.TransformerType = typeof(DiagramTextNode);
			this.ElementName = ELM_KEY;
			this.IdAttributeUsedForSharedObjects = true;
		}

		/// <summary>
		/// 属性値XMLを生成.
		/// </summary>
		override public void GenerateAttributes(Object obj)
		{
			base.GenerateAttributes(obj);

			DiagramTextNode node = obj as DiagramTextNode;
			if (node != null)
			{
				// The B format writes the GUID in braces, which Guid.Parse accepts on load.
				base.WriteAttrVal(ATTR_KEY_UID, node.UID.ToString("B"));

				DiagramTextNodeInfo info = node.UserObject as DiagramTextNodeInfo;
				if (info != null )
				{
					FontConverter fontConverter = new FontConverter();
					// The font is stored as an invariant-culture string so it reads back the same
					// regardless of the machine's culture.
					base.WriteAttrVal(ATTR_KEY_FONT, fontConverter.ConvertToInvariantString(info.Font));
					base.WriteAttrVal(ATTR_KEY_FONT_COLOR, info.TextColor);
					base.WriteAttrVal(ATTR_KEY_V_ALIGNMENT, info.VerAlign.ToString());
					base.WriteAttrVal(ATTR_KEY_H_ALIGNMENT, info.HoriAlign.ToString());
					base.WriteAttrVal(ATTR_KEY_TEXT, info.Label);
					base.WriteAttrVal(ATTR_KEY_BG_COLOR, info.BackColor);
					base.WriteAttrVal(ATTR_KEY_BD_COLOR, info.BorderColor);
					base.WriteAttrVal(ATTR_KEY_BD_WIDTH, info.BorderWidth);
					// Size and Location are written as float pairs; loading rounds them up with
					// Ceiling.
					base.WriteAttrVal(ATTR_KEY_SIZE, (SizeF)info.Size);
					base.WriteAttrVal(ATTR_KEY_POS, (PointF)info.Location);
					if (node.CopyInfo != null)
					{
						base.WriteAttrVal(ATTR_KEY_COPY_SRC_UID, node.CopyInfo.UID.ToString("B"));
					}
				}
			}
		}

		/// <summary>
		/// 属性値XMLから値を取得.
		/// </summary>
		override public void ConsumeAttributes( Object obj )
		{
			base.ConsumeAttributes(obj);

			DiagramTextNode node = obj as DiagramTextNode;
			if (node != null)
			{
				// A missing uid attribute makes Guid.Parse throw.
				node.UID = Guid.Parse(base.StringAttr(ATTR_KEY_UID, null));

				DiagramTextNodeInfo info = node.UserObject as DiagramTextNodeInfo;
				if (info != null)
				{
					info.SetLabel(base.StringAttr(ATTR_KEY_TEXT, null));
					FontConverter fontConverter = new FontConverter();
					info.SetFont(fontConverter.ConvertFromInvariantString(base.StringAttr(ATTR_KEY_FONT, null)) as Font);
					// A missing color attribute yields Color.Empty, which the Set methods apply as
					// is, because only the property setters skip Empty.
					info.SetTextColor(base.ColorAttr(ATTR_KEY_FONT_COLOR, Color.Empty));
					info.SetBackColor(base.ColorAttr(ATTR_KEY_BG_COLOR, Color.Empty));
					
					String valignStr = base.StringAttr(ATTR_KEY_V_ALIGNMENT, null);
					// Vertical is set before horizontal; SetHoriAlign then pairs the loaded
					// horizontal with the just-set vertical, so the node ends with the code for
					// both loaded values.
					info.SetVerAlign((VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), valignStr));

					String halignStr = base.StringAttr(ATTR_KEY_H_ALIGNMENT, null);
					info.SetHoriAlign((HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), halignStr));

					info.SetBorderColor(base.ColorAttr(ATTR_KEY_BD_COLOR, Color.Empty));
					// A missing width defaults to 0, which SetBorderWidth raises to the minimum of
					// 1.
					info.SetBorderWidth(base.SingleAttr(ATTR_KEY_BD_WIDTH, 0));
					// Ceiling rounds up, e.g. 10.2 by 5.0 becomes 11 by 5.
					info.SetSize(Size.Ceiling(base.SizeFAttr(ATTR_KEY_SIZE, SizeF.Empty)));
					// Location goes through the property setter, which adjusts the point and, when
					// it changes and the node has a document, wraps the move in a transaction.
					info.Location = Point.Ceiling(base.PointFAttr(ATTR_KEY_POS, PointF.Empty));
					
					// コピー元のUIDを格納しておく
					if (base.IsAttrPresent(ATTR_KEY_COPY_SRC_UID))
					{
					    String srcUID = base.StringAttr(ATTR_KEY_COPY_SRC_UID, null);
					    node.CopyInfo = new DiagramTextNode.DiagramTextNodeCopyInfo(Guid.Parse(srcUID));
					}
				}
			}
		}

		/// <summary>
		/// DiagramTextNode を作成.
		/// </summary>
		public override Object Allocate()
		{
			GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
			// The node starts with Guid.Empty; ConsumeAttributes replaces it with the stored uid.
			return new DiagramTextNode(Guid.Empty, globalDB.Text);
		}

		/// <summary>
		/// DiagramTextNode の子要素消費（子要素追加）.
		/// </summary>
		public override void ConsumeChild(Object parent, Object child )
		{
			base.ConsumeChild(parent, child);
			DiagramTextNode node = parent as DiagramTextNode;
			// Each child read from XML is added to the text node as a GoObject.
			node.Add(child as GoObject);
		}
	}
}
