/*
 * Writes a DeviceNode to, and reads it back from, an XML element named "Device" through the GoXml
 * transformer hooks. On write, the node's own ports, then its child nodes, then its links are
 * defined and generated, and attributes are written; most style attributes are written only when
 * they differ from the device's database defaults. On read, attributes re-initialise the node,
 * optionally swapping its unique and unit IDs from the reader's replace list. Child ports are then
 * matched to the device type's port lists by side and index. Once all children are in,
 * ConsumeObjectFinish rebuilds interfaces and restores the expanded state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;
using Designer.Database;
using System.Drawing;

namespace Designer.Diagram
{
    class DeviceTransformar : DesignerTransformer
    {
        static private string ELM_KEY = "Device";

        /// <summary>
        /// These attribute names are both written and read back, so renaming one stops saved
        /// documents from supplying that value, which then falls back to the default passed on
        /// read.
        /// </summary>
        static private string ATTR_MODEL_NAME       = "model_name";
        static private string ATTR_DEVICE_UNITID    = "unit_id";
        static private string ATTR_LABEL            = "device_label";
        static private string ATTR_POS              = "node_pos";
        static private string ATTR_SIZE             = "node_size";
        static private string ATTR_FONT_COLOR       = "node_txt_color";
        static private string ATTR_BG_COLOR         = "node_bk_color";
        static private string ATTR_FG_COLOR         = "node_fg_color";
        static private string ATTR_BD_COLOR         = "node_bd_color";
        static private string ATTR_BRUSH_STYLE      = "node_brush_style";
        static private string ATTR_FONT             = "node_font";
        static private string ATTR_FROM_SEGMENT     = "node_from_segment";
        static private string ATTR_TO_SEGMENT       = "node_to_segment";
        static private string ATTR_EXPANDED         = "node_expanded";
        static private string ATTR_HIDDEN_SIZE      = "node_hidden_size";
        
        public DeviceTransformar()
        {
            // The base class does not emit ports as child elements; GenerateBody writes the node's
            // own ports itself. With BodyConsumesChildElements set, each child element read back
            // is passed to ConsumeChild.
            this.TransformerType = typeof(DeviceNode);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = false;
            this.BodyConsumesChildElements = true;
        }

        public override void GenerateDefinitions(object obj)
        {
            base.GenerateDefinitions(obj);

            DeviceNode comp = obj as DeviceNode;
            if (comp == null)
            {
                return;
            }

            // The type must match exactly, so a node whose runtime type is a subclass of
            // DeviceNode gets none of its ports handled here.
            foreach (GoPort port in comp.Ports)
            {
                if (port.Node.GetType() == this.TransformerType)
                {
                    Writer.DefineObject(port);
                }
            }

            // Links are collected and handled after the loop, so every child node comes before any
            // link whatever their order among the children.
            GoCollection links = new GoCollection();

            foreach (GoObject partblock in comp)
            {
                if (partblock is GoNode)
                {
                    GoNode node = partblock as GoNode;
                    Writer.DefineObject(node);
                }
                else if (partblock is GoLabeledLink)
                {
                    links.Add(partblock);
                }
            }

            foreach (GoLabeledLink link in links)
            {
                Writer.DefineObject(link);
            }
        }

        public override void GenerateBody(object obj)
        {
            base.GenerateBody(obj);

            DeviceNode comp = obj as DeviceNode;
            if (comp == null)
            {
                return;
            }

            foreach (GoPort port in comp.Ports)
            {
                if (port.Node.GetType() == this.TransformerType)
                {
                    Writer.GenerateObject(port);
                }
            }

            GoCollection links = new GoCollection();

            foreach (GoObject partblock in comp)
            {
                if (partblock is GoNode)
                {
                    GoNode node = partblock as GoNode;
                    Writer.GenerateObject(node);
                }
                else if (partblock is GoLabeledLink)
                {
                    links.Add(partblock);
                }
            }

            foreach (GoLabeledLink link in links)
            {
                Writer.GenerateObject(link);
            }
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DeviceNode comp = obj as DeviceNode;
            if (comp == null)
            {
                return;
            }

            DesignerRectangle rect = comp.Icon as DesignerRectangle;
            FontConverter fc = new FontConverter();

            // Without a DesignerRectangle icon, database info or database defaults, the method
            // stops here: only the base attributes are written and none of the device's own.
            if (rect == null || fc == null)
            {
                return;
            }

            DBDevice dbDev = comp.DatabaseInfo as DBDevice;
            if (dbDev == null)
            {
                return;
            }

            DBDevice dbDevDef = dbDev.Default as DBDevice;
            if (dbDevDef == null)
            {
                return;
            }

            // Make default font
            Font defFont = null;
            // The default font is rebuilt from the database flags; for example, FontBold and
            // FontItalic both set give Bold | Italic, with unit and character set taken from
            // DNVAL.OBJECT_DEFAULT_LABEL_FONT.
            FontStyle fstyle = FontStyle.Regular;

            if (dbDevDef.FontBold)
            {
                fstyle |= FontStyle.Bold;
            }

            if (dbDevDef.FontItalic)
            {
                fstyle |= FontStyle.Italic;
            }

            if (dbDevDef.FontStrikeout)
            {
                fstyle |= FontStyle.Strikeout;
            }

            if (dbDevDef.FontUnderline)
            {
                fstyle |= FontStyle.Underline;
            }

            defFont = new Font(dbDevDef.FontName, dbDevDef.FontSize, fstyle,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

            // These five are always written once the checks above pass. Each attribute below is
            // written only when it differs from its default, so an unchanged value is absent from
            // the XML and reloads as whatever the node holds at load time.
            WriteAttrVal(ATTR_MODEL_NAME, comp.ModelName);
            WriteAttrVal(ATTR_DEVICE_UNITID, comp.UnitID.ToString());
            WriteAttrVal(ATTR_POS, comp.Icon.Location);
            WriteAttrVal(ATTR_SIZE, comp.Icon.Size);
            WriteAttrVal(ATTR_HIDDEN_SIZE, comp.HiddenSize);

            if (comp.DeviceLabel != "")
            {
                WriteAttrVal(ATTR_LABEL, comp.DeviceLabel);
            }

            // Font.Equals compares family, size, style, unit and character set, so any difference
            // writes the whole font as an invariant string, which ConsumeAttributes parses back
            // with the same converter.
            if (!comp.TopLabel.PointFont.Equals(defFont))
            {
                WriteAttrVal(ATTR_FONT, fc.ConvertToInvariantString(comp.TopLabel.PointFont));
            }

            if (comp.TopLabel.TextColor != dbDevDef.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, comp.TopLabel.TextColor);
            }

            if (rect.BrushColor != dbDevDef.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, rect.BrushColor);
            }

            if (rect.BrushForeColor != dbDevDef.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, rect.BrushForeColor);
            }

            if (rect.PenColor != dbDevDef.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, rect.PenColor);
            }

            // The database holds the brush style as the enum's name, while the XML stores its
            // integer value.
            if (rect.BrushStyle.ToString() != dbDevDef.BrushStyle)
            {
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
            }

            if (comp.FromEndSegmentLengthStep != dbDevDef.InputWiringStep)
            {
                WriteAttrVal(ATTR_FROM_SEGMENT, comp.FromEndSegmentLengthStep);
            }

            if (comp.ToEndSegmentLengthStep != dbDevDef.OutputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, comp.ToEndSegmentLengthStep);
            }

            // Written only when expanded; an absent attribute reads back as the node's current
            // IsExpanded.
            if (comp.IsExpanded)
            {
                WriteAttrVal(ATTR_EXPANDED, comp.IsExpanded);
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DeviceNode comp = obj as DeviceNode;
            if (comp == null)
            {
                return;
            }

            // Both IDs are read first because a replace may swap them before Initialize uses them.
            string uniqID = this.StringAttr(ATTR_UNIQ_ID, comp.DeviceUID);
            int unitID = this.Int32Attr(ATTR_DEVICE_UNITID, comp.UnitID);

            // When replacing, a device with no matching replace entry returns before Initialize
            // and before every attribute below is applied. On a match, the reader records the new
            // UID against the old one.
            if (IsReplace)
            {
                string newUID = string.Empty;
                int newUnitID = 0;
                if (!GetReplaceInfo(uniqID, ref newUID, ref newUnitID))
                {
                    return;
                }

                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(newUID, uniqID);
                uniqID = newUID;
                unitID = newUnitID;
            }

            string modelName = this.StringAttr(ATTR_MODEL_NAME, null);
            string label = this.StringAttr(ATTR_LABEL, null);
            // Icon and TopLabel are fetched only after Initialize, so the settings below apply to
            // the objects on the node after that call.
            comp.Initialize(uniqID, unitID, modelName, label);

            DesignerRectangle rect = comp.Icon as DesignerRectangle;
            FontConverter fc = new FontConverter();

            if (rect == null || fc == null)
            {
                return;
            }

            // When no font attribute was saved, the label's current PointFont round-trips through
            // the converter, so deviceFont equals it. The point font becomes PointFont and its
            // pixel conversion becomes Font.
            string defFontString = this.StringAttr(ATTR_FONT, fc.ConvertToInvariantString(comp.TopLabel.PointFont));
            Font deviceFont = fc.ConvertFromInvariantString(defFontString) as Font;
            Font convertedFont;
            FontConvertion.ConvertUnitPt2Pix(deviceFont, out convertedFont);

            PointF pos = this.PointFAttr(ATTR_POS, PointF.Empty);
            // Saved positions are shifted by the reader's offset; for example, a stored (120, 80)
            // with offset (100, 50) lands at (20, 30).
            PointF offset = (Reader as DesignerDocumentXmlReader).OffsetPoint;
            comp.Icon.Location = new PointF(pos.X - offset.X, pos.Y - offset.Y);
            comp.Icon.Size = this.SizeFAttr(ATTR_SIZE, SizeF.Empty);

            comp.TopLabel.TextColor = this.ColorAttr(ATTR_FONT_COLOR, comp.TopLabel.TextColor);
            comp.TopLabel.PointFont = deviceFont;
            comp.TopLabel.Font = convertedFont;
            rect.BrushColor = this.ColorAttr(ATTR_BG_COLOR, rect.BrushColor);
            rect.BrushForeColor = this.ColorAttr(ATTR_FG_COLOR, rect.BrushForeColor);
            rect.PenColor = this.ColorAttr(ATTR_BD_COLOR, rect.PenColor);
            rect.BrushStyle = (GoBrushStyle)this.Int32Attr(ATTR_BRUSH_STYLE, (int)rect.BrushStyle);
            comp.FromEndSegmentLengthStep = this.SingleAttr(ATTR_FROM_SEGMENT, comp.FromEndSegmentLengthStep);
            comp.ToEndSegmentLengthStep = this.SingleAttr(ATTR_TO_SEGMENT, comp.ToEndSegmentLengthStep);
            comp.IsExpanded = this.BooleanAttr(ATTR_EXPANDED, comp.IsExpanded);
            // HiddenSize falls back to the node's Size as read at this point, after the icon has
            // been moved and resized above.
            comp.HiddenSize = this.SizeFAttr(ATTR_HIDDEN_SIZE, comp.Size);
        }

        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            DeviceNode comp = parent as DeviceNode;
            if (comp == null)
            {
                return;
            }

            // Without database info or a type entry for the model, the child is dropped entirely,
            // non-port children included.
            DBDevice dev = comp.DatabaseInfo as DBDevice;
            if (dev == null)
            {
                return;
            }

            DeviceTypeInfo devicetype = dev.GetDeviceTypeInfo(comp.ModelName);
            if (devicetype == null)
            {
                return;
            }

            // Each port is matched by its No index to the device type's list for its side. A port
            // whose index is past the list's end, such as No 3 when the type has three left ports,
            // or whose entry is null, is never added to the node.
            if (child is Port)
            {
                Port port = child as Port;
                if (port.Direction == DesignerPortDirection.Left)
                {
                    if (port.No < devicetype.LeftPorts.Count)
                    {
                        PortInfo padtypeport = devicetype.LeftPorts[port.No];
                        if (padtypeport != null)
                        {
                            // The port is configured from its type entry before being inserted at
                            // position No; the same two steps repeat for the other sides.
                            comp.SetPort(port, padtypeport, false);
                            comp.InsertLeftPort(port.No, port);
                        }
                    }
                }
                else if (port.Direction == DesignerPortDirection.Right)
                {
                    if (port.No < devicetype.RightPorts.Count)
                    {
                        PortInfo padtypeport = devicetype.RightPorts[port.No];
                        if (padtypeport != null)
                        {
                            comp.SetPort(port, padtypeport, false);
                            comp.InsertRightPort(port.No, port);
                        }
                    }
                }
                else if (port.Direction == DesignerPortDirection.Top)
                {
                    if (port.No < devicetype.TopPorts.Count)
                    {
                        PortInfo padtypeport = devicetype.TopPorts[port.No];
                        if (padtypeport != null)
                        {
                            comp.SetPort(port, padtypeport, false);
                            comp.InsertTopPort(port.No, port);
                        }
                    }
                }
                else if (port.Direction == DesignerPortDirection.Bottom)
                {
                    if (port.No < devicetype.BottomPorts.Count)
                    {
                        PortInfo padtypeport = devicetype.BottomPorts[port.No];
                        if (padtypeport != null)
                        {
                            comp.SetPort(port, padtypeport, false);
                            comp.InsertBottomPort(port.No, port);
                        }
                    }
                }
            }
            else
            {
                comp.Add(child as GoObject);
            }
        }

        public override void ConsumeObjectFinish(object obj)
        {
            base.ConsumeObjectFinish(obj);
            DeviceNode node = obj as DeviceNode;

            if (node == null)
            {
                return;
            }

            // Runs after every child has been consumed, so interfaces are rebuilt from the
            // complete child set.
            node.RecreateInterfaces();

            // Lower to default-layer for restoring the layer order.
            node.InsertAfter(null, node.CollapsibleButton);
            // The expanded state loaded in ConsumeAttributes is applied only now that the children
            // exist. The collapse button is then shown only if the node holds at least one
            // DeviceInterface, so zero interfaces hides it.
            node.SetExpand(node.IsExpanded);
            GoCollection childIfs = node.GetTypeMatchObjects(node, typeof(DeviceInterface));
            node.CollapsibleButton.Visible = (0 < childIfs.Count);
        }

        /// <summary>
        /// Looks in the reader's replace list for a virtual_device entry whose dev_uniq_id equals
        /// oldUID and returns its new UID and unit ID. Any entry without object_type, or a
        /// virtual_device entry lacking one of the three ID keys, ends the whole search with false
        /// even if a later entry would match. Entries of other types are skipped.
        /// </summary>
        protected virtual bool GetReplaceInfo(string oldUID, ref string newUID, ref int newUnitID)
        {
            DesignerDocumentXmlReader reader = Reader as DesignerDocumentXmlReader;
            if (reader == null)
            {
                return false;
            }

            // load replace info.
            if (reader.ReplaceInfoList == null)
            {
                return false;
            }

            foreach (Dictionary<string, object> dvidict in reader.ReplaceInfoList)
            {
                if (!dvidict.ContainsKey("object_type"))
                {
                    return false;
                }

                if (dvidict["object_type"].ToString() == "virtual_device")
                {
                    if (!dvidict.ContainsKey("dev_uniq_id") || !dvidict.ContainsKey("dev_new_uniq_id") || !dvidict.ContainsKey("dev_new_unit_id"))
                    {
                        return false;
                    }

                    if (dvidict["dev_uniq_id"].ToString() == oldUID)
                    {
                        newUID = dvidict["dev_new_uniq_id"].ToString();
                        // int.Parse throws if the stored unit ID is not an integer string.
                        newUnitID = int.Parse(dvidict["dev_new_unit_id"].ToString());

                        // Removing the entry means it is used once; a second device with the same
                        // old UID finds no match. Returning right after the removal keeps the loop
                        // from continuing over the changed list.
                        reader.ReplaceInfoList.Remove(dvidict);

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
