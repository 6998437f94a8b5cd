/*
 * Maps ComponentGroup objects to and from XML elements named "ComponentGroup". On write,
 * definitions and body both emit child nodes first and then all labeled links, whatever their
 * position among the children. Attributes always carry position, size and group name, and the
 * label when it is non-empty. Font and color values are written only where they differ from the
 * database's Default entry. On read, a uid is chosen (a new one in replace mode), the group is
 * initialized, style attributes override the current values, and each consumed child is added into
 * the group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Northwoods.Go;

using Designer.Common;

namespace Designer.Diagram
{
	class ComponentGroupTransformer : DesignerTransformer
	{
		private static string ELM_KEY = "ComponentGroup";

		/// <summary>
		/// These keys must match between GenerateAttributes and ConsumeAttributes; renaming one
		/// stops existing documents from supplying that value.
		/// </summary>
		private static string ATTR_NAME = "group_name";
		private static string ATTR_LABEL = "group_label";

		private static string ATTR_POS = "node_pos";
		private static string ATTR_SIZE = "node_size";
		private static string ATTR_FONT_COLOR = "node_txt_color";
		private static string ATTR_BG_COLOR = "node_bk_color";
		private static string ATTR_FG_COLOR = "node_fg_color";
		private static string ATTR_BD_COLOR = "node_bd_color";
		private static string ATTR_BRUSH_STYLE = "node_brush_style";

		private static string ATTR_FONT = "node_font";

		private static string ATTR_MONITOR_PRMADDRS = "moni_prmaddrs";


		/// <summary>
		/// BodyConsumesChildElements makes nested child elements reach ConsumeChild on read.
		/// </summary>
		public ComponentGroupTransformer() : base()
		{
			TransformerType = typeof(ComponentGroup);

			ElementName = ELM_KEY;

			IdAttributeUsedForSharedObjects = true;
			GeneratesPortsAsChildElements = false;
			BodyConsumesChildElements = true;
		}

		public override void GenerateDefinitions(object obj)
		{
			base.GenerateDefinitions(obj);

            // Define children
            if (obj is ComponentGroup component)
            {
                // Links are collected here and defined only after every child node has been
                // defined.
                GoCollection childLinks = new GoCollection();
                foreach (GoObject child in component)
                {
                    if (child is GoNode)
                    {
                        var node = child as GoNode;
                        Writer.DefineObject(node);
                    }
                    else if (child is GoLabeledLink)
                    {
                        childLinks.Add(child);
                    }
                }
                foreach (GoLabeledLink link in childLinks)
                    Writer.DefineObject(link);
            }
		}

		/// <summary>
		/// Uses the same node-then-link order as GenerateDefinitions.
		/// </summary>
		public override void GenerateBody(object obj)
		{
			base.GenerateBody(obj);

            // Generate child objects
            if (obj is ComponentGroup component)
            {
                GoCollection childLinks = new GoCollection();
                foreach (GoObject child in component)
                {
                    if (child is GoNode)
                    {
                        var node = child as GoNode;
                        Writer.GenerateObject(node);
                    }
                    else if (child is GoLabeledLink)
                    {
                        childLinks.Add(child);
                    }
                }
                foreach (GoLabeledLink link in childLinks)
                    Writer.GenerateObject(link);
            }
		}

		/// <summary>
		/// Returns after writing only base attributes when the icon is not a DesignerRectangle or
		/// no DBComponentGroup Default entry exists. The reference font is built from the Default
		/// entry the same way CreateTopLabel builds it, so an unchanged label font is not written.
		/// </summary>
		public override void GenerateAttributes(object obj)
		{
			base.GenerateAttributes(obj);

			var group = obj as ComponentGroup;
			if (group == null)
				return;

			DesignerRectangle icon = group.Icon as DesignerRectangle;
			Font font = null;

			System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
			if (icon == null || fontConv == null)
				return;
			var dbGroup = group.DatabaseInfo as Database.DBComponentGroup;
			if (dbGroup == null)
				return;

			Database.DBComponentGroup userInfo = dbGroup.Default as Database.DBComponentGroup;
			if (userInfo == null)
				return;

			font = null;
			FontStyle fontStyle = FontStyle.Regular;
			if (userInfo.FontBold)
				fontStyle |= FontStyle.Bold;
			if (userInfo.FontItalic)
				fontStyle |= FontStyle.Italic;
			if (userInfo.FontStrikeout)
				fontStyle |= FontStyle.Strikeout;
			if (userInfo.FontUnderline)
				fontStyle |= FontStyle.Underline;

			font = new Font(
				userInfo.FontName,
				(float)userInfo.FontSize,
				fontStyle,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
				DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

			WriteAttrVal(ATTR_POS, group.Icon.Location);
			WriteAttrVal(ATTR_SIZE, group.Icon.Size);

			WriteAttrVal(ATTR_NAME, group.GroupName);

			// An empty label is omitted; on read, a missing label arrives as null.
			if (group.GroupLabel != "")
				WriteAttrVal(ATTR_LABEL, group.GroupLabel);

			if (group.TopLabel.PointFont.Equals(font) == false)
				WriteAttrVal(ATTR_FONT, fontConv.ConvertToInvariantString(group.TopLabel.PointFont));
			if (group.TopLabel.TextColor != userInfo.FontColor)
				WriteAttrVal(ATTR_FONT_COLOR, group.TopLabel.TextColor);

			if (icon.BrushColor != userInfo.BackColor)
				WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
			if (icon.BrushForeColor != userInfo.ForeColor)
				WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
			if (icon.PenColor != userInfo.BorderColor)
				WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
			// Compared by enum name against the stored string, but written as its integer value,
			// which ConsumeAttributes reads back with Int32Attr.
			if (icon.BrushStyle.ToString() != userInfo.BrushStyle)
				WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

			if (group.MonitorParameters != null)
			{
				// ["A1","B2"] becomes "A1,B2"; an empty list joins to "" and no attribute is
				// written.
				string prmAddrs = string.Join(",", group.MonitorParameters);
				if (prmAddrs != "")
					WriteAttrVal(ATTR_MONITOR_PRMADDRS, prmAddrs);
			}
		}

		public override void ConsumeAttributes(object obj)
		{
			base.ConsumeAttributes(obj);

			var component = obj as ComponentGroup;
			if (component == null)
				return;

			string uid = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");

			// Replace mode issues a fresh GUID and records the new-to-old mapping in the reader's
			// ReplaceUniqIDs.
			if (IsReplace)
			{
				string newUID = GuidCreator.NewGuid();
				(Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newUID, uid);
				uid = newUID;
			}

			string name = StringAttr(ATTR_NAME, null);
			string label = StringAttr(ATTR_LABEL, null);

			// Every fallback below reads the icon's or label's current value, so attributes
			// missing from the element keep what Initialize left in place.
			component.Initialize(uid, name, label);

			DesignerRectangle icon = component.Icon as DesignerRectangle;
			System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
			if (icon == null || fontConv == null)
				return;

			// With no font attribute, the current PointFont is turned into a string and parsed
			// back unchanged.
			string fontStr = StringAttr(ATTR_FONT, fontConv.ConvertToInvariantString(component.TopLabel.PointFont));
			Font pointfont = fontConv.ConvertFromInvariantString(fontStr) as Font;
			Designer.Common.FontConvertion.ConvertUnitPt2Pix(pointfont, out Font pixfont);

			var pos = PointFAttr(ATTR_POS, default(PointF));
			// Positions are shifted by the reader's OffsetPoint; a stored (100,50) with offset
			// (20,10) becomes (80,40).
			component.Icon.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
			// A missing size attribute yields a 0×0 SizeF.
			component.Icon.Size = SizeFAttr(ATTR_SIZE, default(SizeF));
			component.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, component.TopLabel.TextColor);
			component.TopLabel.PointFont = pointfont;
			component.TopLabel.Font = pixfont;

			icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
			icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
			icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
			icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);


			// RemoveEmptyEntries means a missing attribute gives an empty list, and "A1,,B2" gives
			// ["A1","B2"].
			List<string> strParms = new List<string>(StringAttr(ATTR_MONITOR_PRMADDRS, string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
			component.MonitorParameters = strParms;
		}

		/// <summary>
		/// Every consumed child object, node or link, is added into the group.
		/// </summary>
		public override void ConsumeChild(object parent, object child)
		{
			base.ConsumeChild(parent, child);

			(parent as ComponentGroup).Add(child as GoObject);
		}
	}
}
