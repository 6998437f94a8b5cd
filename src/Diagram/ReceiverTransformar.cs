/*
 * Converts Receiver diagram objects to and from XML elements. On writing, GenerateAttributes
 * always stores the type name, position and size. It stores the label, font, colours, brush style
 * and segment steps only when they differ from the defaults in the receiver's database info, so
 * saved elements carry just the overrides. On reading, ConsumeAttributes initializes the panel
 * from its id, layer and type, then applies each stored attribute, keeping the panel's current
 * value when an attribute is absent. ConsumeChild then fits each child port into the matching port
 * slot of the object type.
 */
using Designer.Common;
using Designer.Database;
using Northwoods.Go;
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;

namespace Designer.Diagram
{
    /// <summary>
    /// XmlElement と GoObject のトランスフォーマー
    /// </summary>
    class ReceiverTransformar : DesignerTransformer
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReceiverTransformar()
        {
            this.TransformerType = typeof(Receiver);
            // ELM_KEY sets the element name, so each Receiver is saved as a "Receiver" element.
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;
            this.BodyConsumesChildElements = true;
        }

        /// <summary>
        /// 属性情報を XmlElement に格納
        /// </summary>
        /// <param name="obj"></param>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);
            // Base attributes are always written, but the receiver-specific ones are skipped when
            // the object is not a Receiver, its icon is not a DesignerRectangle, or it has no
            // database info or default.
            Receiver panel = obj as Receiver;
            if (panel == null) { return; }

            DesignerRectangle rect = panel.Icon as DesignerRectangle;
            FontConverter converter = new FontConverter();
            if (rect == null || converter == null) { return; }

            DBReceiver objInfo = panel.DatabaseInfo as DBReceiver;
            if (objInfo == null) { return; }
            DBReceiver def = objInfo.Default as DBReceiver;
            if (def == null) { return; }

            // The default font takes its name, size and style from the database default, and its
            // unit, charset and vertical flag from the standard label font. The font equality
            // check below only skips writing when all of these match.
            Font def_font = null;
            FontStyle def_style = FontStyle.Regular;
            // Style flags are OR-ed together; for example, bold and italic defaults give
            // FontStyle.Bold | FontStyle.Italic.
            if (def.FontBold) def_style |= FontStyle.Bold;
            if (def.FontItalic) def_style |= FontStyle.Italic;
            if (def.FontStrikeout) def_style |= FontStyle.Strikeout;
            if (def.FontUnderline) def_style |= FontStyle.Underline;
            def_font = new Font(def.FontName, def.FontSize, def_style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // The type name, position and size have no default to compare against, so they are
            // always written.
            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, panel.ObjectTypeName);
            WriteAttrVal(ATTR_POS, panel.Icon.Location);
            WriteAttrVal(ATTR_SIZE, panel.Icon.Size);
            // An empty label is omitted.
            if (panel.ObjectLabel != "") WriteAttrVal(ATTR_LABEL, panel.ObjectLabel);
            if (!panel.TopLabel.PointFont.Equals(def_font)) WriteAttrVal(ATTR_FONT, converter.ConvertToInvariantString(panel.TopLabel.PointFont));
            if (panel.TopLabel.TextColor != def.FontColor) WriteAttrVal(ATTR_FONT_COLOR, panel.TopLabel.TextColor);
            if (rect.BrushColor != def.BackColor) WriteAttrVal(ATTR_BG_COLOR, rect.BrushColor);
            if (rect.BrushForeColor != def.ForeColor) WriteAttrVal(ATTR_FG_COLOR, rect.BrushForeColor);
            if (rect.PenColor != def.BorderColor) WriteAttrVal(ATTR_BD_COLOR, rect.PenColor);
            // The brush style is compared by its enum name against the stored default string but
            // written as an integer, which Int32Attr reads back on load.
            if (rect.BrushStyle.ToString() != def.BrushStyle) WriteAttrVal(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
            if (panel.FromEndSegmentLengthStep != def.InputWiringStep) WriteAttrVal(ATTR_FROM_SEGMENT, panel.FromEndSegmentLengthStep);
            if (panel.ToEndSegmentLengthStep != def.OutputWiringStep) WriteAttrVal(ATTR_TO_SEGMENT, panel.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// XElement → Element
        /// </summary>
        /// <param name="obj"></param>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            Receiver panel = obj as Receiver;
            if (panel == null) { return; }

            FontConverter converter = new FontConverter();
            if (converter == null) { return; }

            // オブジェクトID
            string id = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");
            // When IsReplace is set, the object gets a fresh GUID. The reader's ReplaceUniqIDs
            // records the new id together with the original one.
            if (this.IsReplace)
            {
                string newId = GuidCreator.NewGuid();
                (this.Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newId, id);
                id = newId;
            }

            // レイヤー種類
            string layerType = "";
            // Only "Audio" and "Control" map to a layer type; any other layer name leaves it
            // empty.
            string layerName = StringAttr(DesignerTransformer.ATTR_LAYER, "");
            if (layerName == "Audio") layerType = "audio";
            else if (layerName == "Control") layerType = "control";

            // パネル初期化
            string object_type = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            string object_label = StringAttr(ATTR_LABEL, string.Empty);
            // The attributes below are applied after Initialize, so any stored value overrides
            // what it set up.
            panel.Initialize(id, layerType, object_type, object_label);

            // 矩形情報
            DesignerRectangle rect = panel.Icon as DesignerRectangle;
            if (rect == null) { return; }

            // デフォルトフォント
            string defFont = StringAttr(ATTR_FONT, converter.ConvertToInvariantString(panel.TopLabel.PointFont));
            System.Drawing.Font fontPt = converter.ConvertFromInvariantString(defFont) as Font;
            // PointFont keeps the point-unit font, while Font receives the pixel-unit conversion
            // used for drawing.
            FontConvertion.ConvertUnitPt2Pix(fontPt, out System.Drawing.Font font);

            // 各属性情報を取得
            PointF pos = (PointFAttr(ATTR_POS, new PointF())); panel.Icon.Location = new PointF(pos.X - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (this.Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
            // A missing size gives an empty SizeF of 0 by 0.
            panel.Icon.Size = (SizeFAttr(ATTR_SIZE, new SizeF()));
            // Attributes omitted at save time because they matched the default fall back to the
            // panel's current value here.
            panel.TopLabel.TextColor = (ColorAttr(ATTR_FONT_COLOR, panel.TopLabel.TextColor));
            panel.TopLabel.PointFont = fontPt;
            panel.TopLabel.Font = font;
            rect.BrushColor = (ColorAttr(ATTR_BG_COLOR, rect.BrushColor));
            rect.BrushForeColor = (ColorAttr(ATTR_FG_COLOR, rect.BrushForeColor));
            rect.PenColor = (ColorAttr(ATTR_BD_COLOR, rect.PenColor));
            rect.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
            panel.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, panel.FromEndSegmentLengthStep);
            panel.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, panel.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// XElement → 各エレメント
        /// </summary>
        /// <param name="parent">親エレメント</param>
        /// <param name="child">子エレメント</param>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            Receiver panel = parent as Receiver;
            if (panel == null) { return; }

            DBReceiver objInfo = panel.DatabaseInfo as DBReceiver;
            if (objInfo == null) { return; }

            // If the type name has no ObjectTypeInfo, every child is dropped, including children
            // that are not ports.
            ObjectTypeInfo obj = objInfo.GetObjectTypeInfo(panel.ObjectTypeName);
            if (obj == null) { return; }

            if (child is Port)
            {
                Port port = (child as Port);
                if (port.Direction == DesignerPortDirection.Left)
                {
                    // Only a port whose No lies below the left port count and whose PortInfo is
                    // not null is attached; any other port is silently ignored.
                    if (port.No < obj.LeftPorts.Count)
                    {
                        PortInfo portInfo = obj.LeftPorts[port.No];
                        if (portInfo != null)
                        {
                            // SetPort applies the type's port settings, and then the port is
                            // placed in the slot given by its No.
                            panel.SetPort(port, portInfo, false);
                            panel.InsertLeftPort(port.No, port);
                        }
                    }
                }
                else if (port.Direction == DesignerPortDirection.Right)
                {
                    if (port.No < obj.RightPorts.Count)
                    {
                        PortInfo portInfo = obj.RightPorts[port.No];
                        if (portInfo != null)
                        {
                            panel.SetPort(port, portInfo, false);
                            panel.InsertRightPort(port.No, port);
                        }
                    }
                }
            }
            else
            {
                // Children that are not ports are added straight to the panel.
                panel.Add(child as GoObject);
            }
        }

        // パネルエレメント定数
        static string ELM_KEY = "Receiver";

        // パネル属性定数
        static string ATTR_OBJECT_TYPE_NAME = "type_name";
        /// <summary>
        /// These names are shared by GenerateAttributes and ConsumeAttributes, so renaming one
        /// stops saved documents from loading that value.
        /// </summary>
        static string ATTR_LABEL = "label";
        static string ATTR_FONT = "font";
        static string ATTR_FONT_COLOR = "font_color";
        static string ATTR_BG_COLOR = "bg_color";
        static string ATTR_FG_COLOR = "fg_color";
        static string ATTR_BD_COLOR = "bd_color";
        static string ATTR_BRUSH_STYLE = "brush_style";
        static string ATTR_POS = "pos";
        static string ATTR_SIZE = "size";
        static string ATTR_FROM_SEGMENT = "from_segment";
        static string ATTR_TO_SEGMENT = "to_segment";
    }
}
