/*
 * Saves and loads diagram IO block nodes as "IOBlock" elements through the GoXml transformer
 * framework. When writing, GenerateAttributes adds the node's identity, geometry, colors, font,
 * brush style, segment steps and an optional copy-source id to the base attributes. When reading,
 * Allocate first builds a blank node. ConsumeAttributes then restores the node from those
 * attributes, using the IOBlock row from the global database. ConsumeChild then puts each child
 * object, such as the ports written as child elements, back into the node.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Memory;

namespace Designer.UI
{
    internal class DiagramIOBlockNodeXmlTransformar : GoXmlTransformer
    {
        public DiagramIOBlockNodeXmlTransformar()
        {
            // The flags set here make ports go out as child elements, and make those child
            // elements come back through ConsumeChild when the body is read.
            this.TransformerType = typeof(DiagramIOBlockNode);
            this.ElementName = DiagramIOBlockNodeXmlTransformar.ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;

            this.BodyConsumesChildElements = true;
        }

        public override void GenerateAttributes(Object obj)
        {
            base.GenerateAttributes(obj);

            DiagramIOBlockNode node = obj as DiagramIOBlockNode;
            if (null != node)
            {
                // The "B" format writes the GUID in braces, which Guid.Parse accepts when the file
                // is read back.
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_UID, node.UID.ToString("B"));
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_TYPE, node.Info.Type);
                // The integer location and size are cast to float types to use the float attribute
                // writers. On read, Point.Ceiling rounds the position up, so 10.2 becomes 11,
                // while ToSize truncates the size.
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_POS, (PointF)node.Info.Location);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_SIZE, (SizeF)node.Info.Size);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_LABEL, node.Info.Label);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_LABEL_COLOR, node.Info.TextColor);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_BG_COLOR, node.Info.BackColor);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_FG_COLOR, node.Info.ForegroundColor);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_BD_COLOR, node.Info.BorderColor);
                // The brush style is stored as its integer enum value. If the attribute is missing
                // on read, the style falls back to Solid.
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_BRUSH_STYLE, (int)node.Info.BrushStyle);
                var fontConverter = new FontConverter();
                // The invariant converter keeps the font string the same in every locale, so a
                // file saved under one culture parses under another.
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_FONT, fontConverter.ConvertToInvariantString(node.Info.Font));
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_FROM_SEGMENT, node.Info.FromEndSegmentLengthStep);
                this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_TO_SEGMENT, node.Info.ToEndSegmentLengthStep);
                // The copy-source id is written only when CopyInfo exists, and the read side
                // checks that the attribute is present before parsing it.
                if(null != node.CopyInfo)
                {
                    this.WriteAttrVal(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_COPY_SRC_UID, node.CopyInfo.UID.ToString("B"));
                }
            }
        }

        public override void ConsumeAttributes(Object obj)
        {
            base.ConsumeAttributes(obj);

            DiagramIOBlockNode node = obj as DiagramIOBlockNode;
            if (null != node)
            {
                // Missing attributes fall back to defaults: null strings, a zero point and size,
                // empty colors and zero segment steps. The uid must be present and be a valid
                // GUID, because Guid.Parse throws on null or malformed text.
                string guidString = this.StringAttr(ATTR_KEY_UID, null);
                string type = this.StringAttr(ATTR_KEY_TYPE, null);
                PointF pt = this.PointFAttr(ATTR_KEY_POS, new PointF());
                SizeF size = this.SizeFAttr(ATTR_KEY_SIZE, new SizeF());
                string label = this.StringAttr(ATTR_KEY_LABEL, null);
                Color labelColor = this.ColorAttr(ATTR_KEY_LABEL_COLOR, new Color());
                Color bgColor = this.ColorAttr(ATTR_KEY_BG_COLOR, new Color());
                Color fgColor = this.ColorAttr(ATTR_KEY_FG_COLOR, new Color());
                Color bdColor = this.ColorAttr(ATTR_KEY_BD_COLOR, new Color());

                GoBrushStyle bs = GoBrushStyle.Solid;
                if (this.IsAttrPresent(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_BRUSH_STYLE))
                {
                    bs = (GoBrushStyle)this.Int32Attr(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_BRUSH_STYLE, (int)GoBrushStyle.Solid);
                }
                var fontConverter = new FontConverter();
                Font fontInfo = fontConverter.ConvertFromInvariantString(this.StringAttr(ATTR_KEY_FONT, null)) as Font;
                float fromLineSegment = this.SingleAttr(ATTR_KEY_FROM_SEGMENT, 0.0f);
                float toLineSegment = this.SingleAttr(ATTR_KEY_TO_SEGMENT, 0.0f);

                // If the database has no IOBlock row, none of the stored values are applied. The
                // node keeps its placeholder state, and only the copy info below can still be set.
                var row = GlobalDatabaseInstance.instance().IOBlock;

                if (null != row)
                {
                    // The node is first initialized with a zero position and a 10x10 size. The
                    // setters that follow then replace these with the stored location, size and
                    // styling.
                    node.InitializeWidget(Guid.Parse(guidString), row, 0, 0, label, new SizeF(10f, 10f), true);
                    node.Type = type;
                    node.Info.Location = Point.Ceiling(pt);
                    node.Info.SetSize(size.ToSize());
                    node.Info.SetLabel(label);
                    node.Info.SetTextColor(labelColor);
                    node.Info.SetBackColor(bgColor);
                    node.Info.SetForegroundColor(fgColor);
                    node.Info.SetBorderColor(bdColor);
                    node.Info.SetFont(fontInfo);
                    node.Info.SetBrushStyle(bs);
                    node.Info.SetFromEndSegmentLengthStep(fromLineSegment);
                    node.Info.SetToEndSegmentLengthStep(toLineSegment);
                }

                if (this.IsAttrPresent(DiagramIOBlockNodeXmlTransformar.ATTR_KEY_COPY_SRC_UID))
                {
                    string uidStr = this.StringAttr(ATTR_KEY_COPY_SRC_UID, null);
                    node.CopyInfo = new DiagramIOBlockNodeCopyInfo(Guid.Parse(uidStr));
                }
            }
        }

        /// <summary>
        /// The placeholder has an empty GUID and no row. ConsumeAttributes gives it its real
        /// identity afterwards.
        /// </summary>
        public override Object Allocate()
        {
            return new DiagramIOBlockNode(Guid.Empty, null, 0, 0, string.Empty, new SizeF(10f, 10f));
        }

        public override void ConsumeChild(Object parent, Object child)
        {
            base.ConsumeChild(parent, child);

            // The node is treated as a group, so each consumed child object becomes one of its
            // members.
            DiagramIOBlockNode node = parent as DiagramIOBlockNode;
            ((GoGroup)node).Add(child as GoObject);
        }

        /// <summary>
        /// These names define the XML format. A renamed key no longer matches attributes already in
        /// saved files, so those values would load as their defaults.
        /// </summary>
        private static string ELM_KEY = "IOBlock";
        private static string ATTR_KEY_UID = "uid";
        private static string ATTR_KEY_TYPE = "type";
        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_SIZE = "size";
        private static string ATTR_KEY_LABEL = "label";
        private static string ATTR_KEY_LABEL_COLOR = "label_color";
        private static string ATTR_KEY_FONT = "font";
        private static string ATTR_KEY_BG_COLOR = "bg_color";
        private static string ATTR_KEY_FG_COLOR = "fg_color";
        private static string ATTR_KEY_BD_COLOR = "bd_color";
        private static string ATTR_KEY_BRUSH_STYLE = "brush_style";
        private static string ATTR_KEY_FROM_SEGMENT = "from_segment";
        private static string ATTR_KEY_TO_SEGMENT = "to_segment";
        private static string ATTR_KEY_COPY_SRC_UID = "copy_src_uid";
    }
}
