/*
 * Writes and reads DeviceInterface nodes as XML elements named by ELM_KEY, with ports stored as
 * child elements. On writing, the model, database key, type, interface name, position and size are
 * always stored, the label only when non-empty, and the font, colors, brush style and wiring steps
 * only when they differ from the database defaults. On reading, ConsumeAttributes renames old
 * SpeakerOut types, initializes the node, and then overlays any stored attributes, falling back to
 * the values the node already holds. ConsumeChild then matches each port child to the device
 * type's port list by its No.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Database;
using Designer.Common;

namespace Designer.Diagram
{
    class DeviceInterfaceTransformar : DesignerTransformer
    {
        /// <summary>
        /// Element name under which these nodes are written and matched when reading.
        /// </summary>
        static string ELM_KEY = "DeviceInternal";

        #region xml node instances
        static string ATTR_MODEL_NAME = "model";
        static string ATTR_DB_KEY = "db_key";
        static string ATTR_OBJECT_TYPE_NAME = "type_name";
        static string ATTR_INTERFACE_NAME = "interface_name";
        static string ATTR_LABEL = "user_label";
        static string ATTR_FONT = "node_font";
        static string ATTR_FONT_COLOR = "node_txt_color";
        static string ATTR_BG_COLOR = "node_bk_color";
        static string ATTR_FG_COLOR = "node_fg_color";
        static string ATTR_BD_COLOR = "node_bd_color";
        static string ATTR_BRUSH_STYLE = "node_brush_style";
        static string ATTR_POS = "node_pos";
        static string ATTR_SIZE = "node_size";
        static string ATTR_FROM_SEGMENT = "from_segment";
        static string ATTR_TO_SEGMENT = "to_segment";
        #endregion

        public DeviceInterfaceTransformar()
        {
            // Ports are written as child elements, which come back through ConsumeChild on
            // reading; shared objects are identified by their id attribute.
            this.TransformerType = typeof(DeviceInterface);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;
            this.BodyConsumesChildElements = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DeviceInterface node = obj as DeviceInterface;
            if (node == null)
            {
                return;
            }
            // Nothing beyond the base attributes is written when the icon is not a
            // DesignerRectangle or the node lacks an interface entry or its Default entry.
            DesignerRectangle icon = node.Icon as DesignerRectangle;
            System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
            if (icon == null || fontConv == null)
            {
                return;
            }
            DBDeviceInterface dbInterface = node.DatabaseInfo as DBDeviceInterface;
            if (dbInterface == null)
            {
                return;
            }
            // The Default entry is the baseline that every optional attribute is compared against.
            DBDeviceInterface db = dbInterface.Default as DBDeviceInterface;
            if (db == null)
            {
                return;
            }

            // The default font is rebuilt the same way as the node label font, so an unchanged
            // label compares equal and is not written.
            System.Drawing.Font newFont = null;
            System.Drawing.FontStyle style = FontStyle.Regular;
            if (db.FontBold)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (db.FontItalic)
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            if (db.FontStrikeout)
            {
                style |= System.Drawing.FontStyle.Strikeout;
            }
            if (db.FontUnderline)
            {
                style |= System.Drawing.FontStyle.Underline;
            }
            newFont = new System.Drawing.Font(
                db.FontName,
                db.FontSize,
                style,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont
                );

            WriteAttrVal(ATTR_MODEL_NAME, node.ModelName);
            WriteAttrVal(ATTR_DB_KEY, node.DatabaseInfo.DatabaseKey);
            WriteAttrVal(ATTR_OBJECT_TYPE_NAME, node.ObjectTypeName);
            WriteAttrVal(ATTR_INTERFACE_NAME, node.InterfaceName);
            // Position and size are written unconditionally; the position is the icon location,
            // from which the reader later subtracts the document offset.
            WriteAttrVal(ATTR_POS, node.Icon.Location);
            WriteAttrVal(ATTR_SIZE, node.Icon.Size);

            if (node.ObjectLabel != "")
            {
                WriteAttrVal(ATTR_LABEL, node.ObjectLabel);
            }
            // The font is stored as an invariant string of the point font, not the pixel font, so
            // the reader can rebuild both.
            if (node.TopLabel.PointFont.Equals(newFont) == false)
            {
                WriteAttrVal(ATTR_FONT, fontConv.ConvertToInvariantString(node.TopLabel.PointFont));
            }
            if (node.TopLabel.TextColor != db.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, node.TopLabel.TextColor);
            }
            if (icon.BrushColor != db.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
            }
            if (icon.BrushForeColor != db.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
            }
            if (icon.PenColor != db.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
            }
            // Brush style is compared by name against the stored name but written as its integer
            // value, which is how ConsumeAttributes reads it back.
            if (icon.BrushStyle.ToString() != db.BrushStyle)
            {
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);
            }

            // Wiring step lengths are written only when they differ from the input and output
            // steps in the defaults.
            if (node.FromEndSegmentLengthStep != db.InputWiringStep)
            {
                WriteAttrVal(ATTR_FROM_SEGMENT, node.FromEndSegmentLengthStep);
            }

            if (node.ToEndSegmentLengthStep != db.OutputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, node.ToEndSegmentLengthStep);
            }
            return;
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DeviceInterface node = obj as DeviceInterface;
            if (node == null)
            {
                return;
            }

            // Missing attributes read as empty strings, and a missing interface name falls back to
            // the type name.
            string model = StringAttr(ATTR_MODEL_NAME, string.Empty);
            string dbKey = StringAttr(ATTR_DB_KEY, string.Empty);
            string typeName = StringAttr(ATTR_OBJECT_TYPE_NAME, string.Empty);
            string interfaceName = StringAttr(ATTR_INTERFACE_NAME, typeName);
            // Old type names are converted before Initialize so the node is set up with the
            // renamed key and type.
            ConvertV100_TypeName(model, ref dbKey, ref typeName, ref interfaceName);

            // When IsReplace is set a new id is generated instead of reusing the stored one.
            string uid = (IsReplace) ? GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, "");
            string label = StringAttr(ATTR_LABEL, string.Empty);
            // Initialize runs before the overrides below, so each missing attribute falls back to
            // the value the node holds after Initialize.
            node.Initialize(uid, model, dbKey, typeName, interfaceName, label);

            DesignerRectangle icon = node.Icon as DesignerRectangle;
            System.Drawing.FontConverter fontConv = new System.Drawing.FontConverter();
            if (icon == null || fontConv == null)
            {
                return;
            }
            
            // A missing font attribute defaults to the node's current point font, which the round
            // trip through the converter leaves unchanged.
            string fontStr = StringAttr(ATTR_FONT, fontConv.ConvertToInvariantString(node.TopLabel.PointFont));
            var pfont = fontConv.ConvertFromInvariantString(fontStr) as System.Drawing.Font;
            System.Drawing.Font pixFont;
            FontConvertion.ConvertUnitPt2Pix(pfont, out pixFont);

            PointF pos = PointFAttr(ATTR_POS, new PointF());
            PointF offset = (Reader as DesignerDocumentXmlReader).OffsetPoint;
            // The reader's offset is subtracted from the stored position: stored (120, 80) with
            // offset (20, 30) places the icon at (100, 50).
            node.Icon.Location = new PointF(pos.X - offset.X, pos.Y - offset.Y);
            // Unlike the other attributes, size falls back to an empty SizeF, not to the current
            // size.
            node.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());
            node.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, node.TopLabel.TextColor);
            node.TopLabel.PointFont = pfont;
            node.TopLabel.Font = pixFont;
            
            icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
            icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
            icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
            // Brush style is read as the integer written by GenerateAttributes and cast back to
            // the enum.
            icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

            node.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, (float)node.FromEndSegmentLengthStep);
            node.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, (float)node.ToEndSegmentLengthStep);
            return;
        }

        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            var node = parent as DeviceInterface;
            if (node == null)
            {
                return;
            }

            DBDeviceInterface db = node.DatabaseInfo as DBDeviceInterface;
            if (db == null)
            {
                return;
            }

            // Ports are matched against the port lists of the node's device type; without an
            // interface entry or type info the child is ignored entirely, port or not.
            DeviceTypeInfo info = db.GetDeviceTypeInfo(node.ObjectTypeName);
            if (info == null)
            {
                return;
            }

            if ((child as Port) != null)
            {
                Port port = child as Port;
                // Any direction other than Left is treated as a right port.
                if (port.Direction == DesignerPortDirection.Left)
                {
                    // A port whose No is outside the list or whose entry is null is not attached;
                    // for a list of 4, No 0 to 3 are inserted at that index and No 4 is dropped.
                    if (port.No < info.LeftPorts.Count)
                    {
                        var portInfo = info.LeftPorts[port.No];
                        if (portInfo != null)
                        {
                            // The port is refreshed from its type info before it is inserted at
                            // its own index.
                            node.SetPort(port, portInfo, false);
                            node.InsertLeftPort(port.No, port);
                        }
                    }
                }
                else
                {
                    if (port.No < info.RightPorts.Count)
                    {
                        var portInfo = info.RightPorts[port.No];
                        if (portInfo != null)
                        {
                            node.SetPort(port, portInfo, false);
                            node.InsertRightPort(port.No, port);
                        }
                    }
                }
            }
            else
            {
                // Children that are not ports are added to the node directly.
                node.Add(child as GoObject);
            }
            return;
        }

        /// <summary>
        /// Always returns true; type names other than SpeakerOut pass through unchanged.
        /// </summary>
        protected bool ConvertV100_TypeName(string model, ref string dbKey, ref string typeName, ref string interfaceName)
        {
            // convert SpeakerOut(SpeakerOut) to SpeakerOut_4ch(SpeakerOut_4ch) or SpeakerOut_8ch(SpeakerOut_8ch)
            if (typeName == "SpeakerOut")
            {
                // The database key depends only on whether the model name contains the checked
                // substring, while the channel count depends on the four models listed below.
                if (model.Contains("XMV"))
                {
                    dbKey = "XMV:Interface:Analog";
                }
                else
                {
                    dbKey = "PC-D:Interface:Analog";
                }
                if (model == "XMV8140" || model == "XMV8140-D" ||
                    model == "XMV8280" || model == "XMV8280-D")
                {
                    // SpeakerOut_8ch
                    typeName = "SpeakerOut_8ch";
                    interfaceName = "SpeakerOut_8ch";
                }
                else
                {
                    // SpeakerOut_4ch
                    typeName = "SpeakerOut_4ch";
                    interfaceName = "SpeakerOut_4ch";
                }
            }
            return true;
        }
    }
}
