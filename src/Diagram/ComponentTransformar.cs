/*
 * Converts diagram ComponentNode objects to and from the "ComponentNode" XML element.
 * GenerateAttributes writes the node's identity fields, the monitored parameter list, the icon's
 * geometry, colors and brush style, and the label font. ConsumeAttributes reads the same
 * attributes back with defaults and initializes the node's identity first. It then applies
 * appearance, shifting the position by the reader's offset. ConsumeChild attaches Port children by
 * direction and index against the node's database port lists and adds any other child to the node
 * directly.
 */
using Designer.Common;
using Designer.Database;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Designer.Diagram
{
    /// <summary>
    /// Component XML 변환 프로세스
    /// </summary>
    class ComponentTransformar : DesignerTransformer
    {
        #region [ 요소 및 속성 아이디 정보 ] ==================================================
        private static string ELM_KEY = "ComponentNode";
        private static string ATTR_CATEGORY = "category";
        private static string ATTR_CPT_NAME = "cpt_name";
        private static string ATTR_USER_LABEL = "user_label";
        private static string ATTR_CHANNEL = "channel";
        private static string ATTR_MONITOR_PRMADDRS = "moni_prmaddrs";
        private static string ATTR_VISIBLE = "visible";
        private static string ATTR_NODE_POS = "node_pos";
        private static string ATTR_NODE_SIZE = "node_size";
        private static string ATTR_NODE_TXT_COLOR = "node_txt_color";
        private static string ATTR_NODE_BG_COLOR = "node_bk_color";
        private static string ATTR_NODE_FG_COLOR = "node_fg_color";
        private static string ATTR_NODE_BD_COLOR = "node_bd_color";
        private static string ATTR_NODE_BRUSH_STYLE = "node_brush_style";
        private static string ATTR_NODE_FONT = "node_font";

        #endregion ===================================================================
        #region [ 생성자 ]

        /// <summary>
        /// Registers this transformer for ComponentNode under the ComponentNode element and sets
        /// the base flags for shared-object ids and child-element ports.
        /// </summary>
        public ComponentTransformar()
        {
            TransformerType = typeof(ComponentNode);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }
        #endregion

        #region [ XML 생성 관련 메서드 ]

        /// <summary>
        /// Base attributes are always written first; if the object is not a ComponentNode or its
        /// icon is not a DesignerRectangle, only those base attributes are emitted.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            ComponentNode cpt = obj as ComponentNode;
            if (cpt == null)
                return;

            DesignerRectangle icon = cpt.Icon as DesignerRectangle;
            if (icon == null)
                return;

            WriteAttrVal(ATTR_CATEGORY, cpt.CategoryName);
            WriteAttrVal(ATTR_CPT_NAME, cpt.ComponentName);
            WriteAttrVal(ATTR_USER_LABEL, cpt.ComponentLabel);
            WriteAttrVal(ATTR_CHANNEL, cpt.Channel);
            // The list is joined with commas, so ["A1","B2"] becomes "A1,B2"; a null list omits
            // the attribute, which reads back as an empty list.
            if (cpt.MonitorParameters != null)
                WriteAttrVal(ATTR_MONITOR_PRMADDRS, string.Join(",", cpt.MonitorParameters));
            WriteAttrVal(ATTR_NODE_POS, cpt.Icon.Location);
            WriteAttrVal(ATTR_NODE_SIZE, cpt.Icon.Size);
            WriteAttrVal(ATTR_NODE_TXT_COLOR, cpt.TopLabel.TextColor);
            WriteAttrVal(ATTR_NODE_BG_COLOR, icon.BrushColor);
            WriteAttrVal(ATTR_NODE_FG_COLOR, icon.BrushForeColor);
            WriteAttrVal(ATTR_NODE_BD_COLOR, icon.PenColor);
            // The brush style is stored as its integer enum value and cast back to GoBrushStyle
            // when read.
            WriteAttrVal(ATTR_NODE_BRUSH_STYLE, (int)icon.BrushStyle);

            // The font is written as an invariant-culture string, so parsing does not depend on
            // the machine's culture; PointFont is saved, not the display Font.
            FontConverter converter = new FontConverter();
            WriteAttrVal(ATTR_NODE_FONT, converter.ConvertToInvariantString(cpt.TopLabel.PointFont));

            // Visibility is written only when false; the reader defaults it to true, so a missing
            // attribute means visible.
            if (cpt.Visible == false)
                WriteAttrVal(ATTR_VISIBLE, cpt.Visible);
        }
        #endregion
        #region [ XML 읽기 관련 메서드 ]
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            ComponentNode cpt = obj as ComponentNode;
            if (cpt == null)
                return;

            // A DeviceDocument supplies the model name; without one the node keeps only what the
            // base read.
            DeviceDocument doc = (Reader as DesignerDocumentXmlReader).Document as DeviceDocument;
            if (doc == null)
                return;

            // In replace mode the node gets a fresh GUID, and the stored id is read again at the
            // end to record the mapping.
            string uid = IsReplace ? GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, "");
            string category = StringAttr(ATTR_CATEGORY, string.Empty);
            string component = StringAttr(ATTR_CPT_NAME, string.Empty);
            string label = StringAttr(ATTR_USER_LABEL, string.Empty);
            string channel = StringAttr(ATTR_CHANNEL, string.Empty);
            // Empty entries are dropped, so "A1,,B2" gives [A1, B2] and a missing attribute gives
            // an empty list.
            List<string> moniList = new List<string>(StringAttr(ATTR_MONITOR_PRMADDRS, string.Empty).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)); ;

            // Identity and model name are applied before any appearance value is set on the icon
            // and top label below.
            InitializeComponent(cpt, uid, doc.ModelName, category, component, label, channel);


            DesignerRectangle icon = cpt.Icon as DesignerRectangle;

            PointF position = PointFAttr(ATTR_NODE_POS, new PointF());
            SizeF size = SizeFAttr(ATTR_NODE_SIZE, new SizeF());
            Color txColor = ColorAttr(ATTR_NODE_TXT_COLOR, Color.Black);
            Color bgColor = ColorAttr(ATTR_NODE_BG_COLOR, Color.White);
            Color fgColor = ColorAttr(ATTR_NODE_FG_COLOR, Color.Black);
            Color bdColor = ColorAttr(ATTR_NODE_BD_COLOR, Color.Black);
            Northwoods.Go.GoBrushStyle style = Northwoods.Go.GoBrushStyle.Solid;
            // The brush style stays Solid unless the attribute is present.
            if (IsAttrPresent(ATTR_NODE_BRUSH_STYLE))
            {
                int nstyle = Int32Attr(ATTR_NODE_BRUSH_STYLE, (int)Northwoods.Go.GoBrushStyle.Solid);
                style = (Northwoods.Go.GoBrushStyle)nstyle;
            }
            FontConverter converter = new FontConverter();
            object fontData = converter.ConvertFromInvariantString(StringAttr(ATTR_NODE_FONT, null));
            Font font = fontData as Font;
            Font realFont;
            // The parsed font goes to PointFont and the font derived by ConvertUnitPt2Pix goes to
            // Font, so a later write saves the parsed font again.
            FontConvertion.ConvertUnitPt2Pix(font, out realFont);

            bool visible = BooleanAttr(ATTR_VISIBLE, true);
            // Stored coordinates are shifted by the reader's OffsetPoint: a stored (150,80) with
            // offset (50,30) places the icon at (100,50).
            cpt.Icon.Location = new PointF(position.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, position.Y - ((Reader as DesignerDocumentXmlReader).OffsetPoint.Y));
            cpt.Icon.Size = size;
            cpt.TopLabel.TextColor = txColor;
            icon.BrushColor = bgColor;
            icon.BrushForeColor = fgColor;
            icon.PenColor = bdColor;
            icon.BrushStyle = style;
            cpt.TopLabel.PointFont = font;
            cpt.TopLabel.Font = realFont;
            cpt.MonitorParameters = moniList;
            cpt.Visible = visible;

            // Records the new GUID against the id stored in the XML, so other references can be
            // remapped.
            if (IsReplace)
                (Reader as DesignerDocumentXmlReader).ReplaceUniqIDs.Add(uid, StringAttr(ATTR_UNIQ_ID, ""));
        }

        /// <summary>
        /// An overridable hook for identity setup; it returns false only when the node is null.
        /// </summary>
        protected virtual bool InitializeComponent(ComponentNode cpt, string uid, string model, string category, string component, string label, string channel)
        {
            if (cpt == null)
                return false;

            cpt.Initialize(uid, model, category, component, label, channel);

            return true;
        }

        /// <summary>
        /// Children are consumed only when the node carries DBComponent database info. A Port that
        /// matches no database port entry is neither inserted nor added.
        /// </summary>
        public override void ConsumeChild(object parent, object child)
        {
            ComponentNode cpt = parent as ComponentNode;
            if (cpt == null)
                return;

            DBComponent dbCpt = cpt.DatabaseInfo as DBComponent;
            if (dbCpt == null)
                return;

            if (child is Port)
            {
                Port port = child as Port;
                if(port.Direction == DesignerPortDirection.Left)
                {
                    // The port number indexes the database port list, so with 3 left ports No 2 is
                    // accepted and No 3 is skipped.
                    if (port.No  < dbCpt.LeftPorts.Count)
                    {
                        PortInfo dbPort = dbCpt.LeftPorts[port.No];
                        if(dbPort != null)
                        {
                            // The port is configured from its database entry before being inserted
                            // at its index.
                            cpt.SetPort(port, dbPort, false);
                            cpt.InsertLeftPort(port.No, port);
                            return;
                        }
                    }
                }
                else if(port.Direction == DesignerPortDirection.Right)
                {
                    if (port.No < dbCpt.RightPorts.Count)
                    {
                        PortInfo dbPort = dbCpt.RightPorts[port.No];
                        if(dbPort != null)
                        {
                            cpt.SetPort(port, dbPort, false);
                            cpt.InsertRightPort(port.No, port);
                            return;
                        }
                    }
                }
            }                                       
            else
            {
                // Any child that is not a Port is added to the node as a GoObject.
                cpt.Add(child as Northwoods.Go.GoObject);
            }
        }

        #endregion
    }

}
