/*
 * Models an external speaker's input interface as a diagram node: a rectangle with a label above
 * it and a column of left-side ports. Its look comes from the designer database record found by
 * DatabaseKey, and its port list comes from the external speaker record for the current model name
 * and way. The five-argument Initialize, or SetModel, must set model and way before any ports can
 * be matched to database port info. SetStyleForDatabase writes the node's current style back into
 * the shared record. The transformer class writes the node to an XML element and reads it back: it
 * calls Initialize first, then applies saved attributes, then places saved ports by their port
 * number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
    /// <summary>
    /// Diagram node that cannot be copied, deleted or duplicated, with its style read from the
    /// designer database and its left ports rebuilt from the external speaker record for its model
    /// and way.
    /// </summary>
    [Serializable]
    class ExternalSpeakerInterface : DesignerNode
    {
        /// <summary>
        /// Key for this node's style record. DatabaseInfo looks it up through this key on every
        /// access.
        /// </summary>
        public static readonly string DatabaseKey = "ExternalSpeaker:Interface";

        private string m_modelName = string.Empty;
        private string m_categoryName = string.Empty;
        /// <summary>
        /// Text given to TopLabel in Initialize. Later edits to the label change only TopLabel,
        /// which ObjectLabel reads, so this field keeps the initial value.
        /// </summary>
        private string m_defaultLabel = string.Empty;

        /// <summary>
        /// Passed with m_modelName to GetSpeakerInputPorts to pick which input port list applies.
        /// </summary>
        private int m_way;

        private PointF m_offsetLocation;

        public override bool IsSelfContained { get { return true; } }

        public string CategoryName
        {
            get { return m_categoryName; }
        }

        public int Way
        {
            get { return m_way; }
        }

        /// <summary>
        /// Returns an empty string when there is no TopLabel, for example when CreateTopLabel
        /// returned null because the database record was missing.
        /// </summary>
        public string ObjectLabel 
        {
            get { return (null != TopLabel) ? TopLabel.Text : string.Empty; }
        }

        public string ModelName
        {
            get { return m_modelName; }
        }

        public PointF OffsetLocation
        {
            get { return m_offsetLocation; }
            set { m_offsetLocation = value; }
        }

        /// <summary>
        /// Not cached: each access asks the database singleton again, so changes made to the record
        /// through SetStyleForDatabase are seen right away.
        /// </summary>
        public override DBObject DatabaseInfo
        {
            get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); }
        }

        #region *** Init of Object ***

        /// <summary>
        /// Only stores the values. Initialize(uid) must still be called to apply the label and
        /// database wiring steps.
        /// </summary>
        public ExternalSpeakerInterface(string model, string category, int way, string label)
        {
            m_modelName = model;
            m_categoryName = category;
            m_defaultLabel = label;

            m_way = way;
        }

        /// <summary>
        /// Leaves model, category and label empty and way at zero. The five-argument Initialize
        /// fills them, as ConsumeAttributes does.
        /// </summary>
        public ExternalSpeakerInterface()
        {
        }

        /// <summary>
        /// Runs the base initialization, then overwrites the label text with m_defaultLabel. So the
        /// fields must already hold their final values when this is called.
        /// </summary>
        public override void Initialize(string uid)
        {
            base.Initialize(uid);

            if (null != TopLabel)
            {
                TopLabel.Text = m_defaultLabel;
            }

            // The record is read here as DBDeviceInterface. If it is not one, both wiring steps
            // keep their current values.
            DBDeviceInterface dbItem = DatabaseInfo as DBDeviceInterface;
            if (null != dbItem)
            {
                FromEndSegmentLengthStep = dbItem.OutputWiringStep;
                ToEndSegmentLengthStep = dbItem.InputWiringStep;
            }
        }

        /// <summary>
        /// Assigns model, category, way and label before calling Initialize(uid), because that call
        /// reads them. Loading is true for the whole sequence and false afterwards.
        /// </summary>
        public void Initialize(string uid, string model, string category, int way, string label)
        {
            Loading = true;

            m_modelName = model;
            m_categoryName = category;
            m_way = way;
            m_defaultLabel = label;

            Initialize(uid);

            Loading = false;
        }

        #endregion

        #region *** Implementation of GoObject ***

        /// <summary>
        /// Fixed type name returned for this node type.
        /// </summary>
        public override string GetObjectName()
        {
            return "ExternalSpeakerInterface";
        }

        public override string GetCursorName(GoView view)
        {
            return "SizeAll";
        }

        #endregion

        #region *** Implementation of DesignerObject ***

        /// <summary>
        /// Fails when the base key fails or the style record is missing. object_db_key is added
        /// only if absent, so a value already in the dictionary is kept.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            if (false == base.GetNotifyKey(ref key))
            {
                return false;
            }

            DBExternalSpeakerInterface dbItem = DatabaseInfo as DBExternalSpeakerInterface;
            if (null == dbItem)
            {
                return false;
            }

            if (false == key.ContainsKey("object_db_key"))
            {
                key.Add("object_db_key", dbItem.DatabaseKey);
            }

            return true;
        }

        /// <summary>
        /// Builds one property dictionary for the node. On any failure or exception it returns
        /// false and leaves vals unchanged; vals is replaced with a new one-item list only on
        /// success.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerRectangle mainRect = Icon as DesignerRectangle;
                if (null == mainRect)
                {
                    return false;
                }

                // The minimum size runs from the icon's top-left corner to the far edges of the
                // minimum bounds. Example: icon Left 100 and bounds Right 160 give min_width 60.
                RectangleF mimRect = GetMinimumBounds();
                SizeF mimSize = new SizeF();
                mimSize.Width = mimRect.Right - mainRect.Left;
                mimSize.Height = mimRect.Bottom - mainRect.Top;

                DBExternalSpeakerInterface dbItem = DatabaseInfo as DBExternalSpeakerInterface;
                if (null == dbItem)
                {
                    return false;
                }

                Dictionary<string, object> item = new Dictionary<string, object>
                {
                    { "object_form_name", "SP IN" },
                    { "object_form_edit", false },
                    { "object_label", ObjectLabel },
                    { "object_font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
                    { "background_color", DesignerColor.SimpleString(mainRect.BrushColor) },
                    { "object_foreground_color", DesignerColor.SimpleString(mainRect.BrushForeColor) },
                    { "object_border_color", DesignerColor.SimpleString(mainRect.PenColor) },
                    { "object_brush_style", mainRect.BrushStyle.ToString() },
                    { "x", Location.X },
                    { "y", Location.Y },
                    { "width", Size.Width },
                    { "height", Size.Height },
                    { "max_width", MaxWidth },
                    { "max_height", MaxHeight },
                    { "min_width", mimSize.Width },
                    { "min_height", mimSize.Height },
                    { "object_output_wiring_step", FromEndSegmentLengthStep },
                    { "object_input_wiring_step", ToEndSegmentLengthStep },
                    { "object_editable", Editable }
                };

                // Font entries are added by GetFontValue. If that fails, the whole call fails
                // before vals is touched.
                if (false == GetFontValue(ref item))
                {
                    return false;
                }

                vals = new List<Dictionary<string, object>>();
                vals.Add(item);

                return true;
            }
            catch(Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Copies the node's current font, colors, brush, wiring steps and icon size into the
        /// shared database record. CreateIcon and CreateTopLabel read that record, so nodes built
        /// afterwards get this style.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            DBExternalSpeakerInterface dbItem = DatabaseInfo as DBExternalSpeakerInterface;
            if (null == dbItem)
            {
                return false;
            }

            DesignerRectangle mainRect = Icon as DesignerRectangle;
            if (null == mainRect)
            {
                return false;
            }

            // Reads PointFont, the point-unit font, rather than the pixel font used for drawing,
            // so the stored size matches what CreateTopLabel passes to new Font. The font style is
            // split into the four flags that CreateTopLabel combines again.
            dbItem.FontName = TopLabel.PointFont.Name;
            dbItem.FontSize = TopLabel.PointFont.Size;
            dbItem.FontBold = 0 != (TopLabel.PointFont.Style & FontStyle.Bold);
            dbItem.FontItalic = 0 != (TopLabel.PointFont.Style & FontStyle.Italic);
            dbItem.FontStrikeout = 0 != (TopLabel.PointFont.Style & FontStyle.Strikeout);
            dbItem.FontUnderline = 0 != (TopLabel.PointFont.Style & FontStyle.Underline);
            dbItem.FontColor = TopLabel.TextColor;

            dbItem.BackColor = mainRect.BrushColor;
            dbItem.ForeColor = mainRect.BrushForeColor;
            dbItem.BorderColor = mainRect.PenColor;
            // Brush style is stored as the enum name; CreateIcon parses it back by name.
            dbItem.BrushStyle = mainRect.BrushStyle.ToString();

            dbItem.OutputWiringStep = FromEndSegmentLengthStep;
            dbItem.InputWiringStep = ToEndSegmentLengthStep;

            dbItem.Width = mainRect.Size.Width;
            dbItem.Height = mainRect.Size.Height;

            return true;
        }

        #endregion

        #region *** Implementation of DesignerNode ***

        /// <summary>
        /// Builds the rectangle from the style record, or returns null when the record is missing.
        /// </summary>
        protected override GoObject CreateIcon()
        {
            DBExternalSpeakerInterface dbItem = DatabaseInfo as DBExternalSpeakerInterface;
            if (null == dbItem)
            {
                return null;
            }

            DesignerRectangle mainRect = new DesignerRectangle();
            if (null == mainRect)
            {
                return null;
            }

            mainRect.Size = new SizeF(dbItem.Width, dbItem.Height);

            GoBrushStyle brushStyle;
            // An unknown brush style name leaves the rectangle's own default brush style instead
            // of failing.
            if (Enum.TryParse<GoBrushStyle>(dbItem.BrushStyle, out brushStyle))
            {
                mainRect.BrushStyle = brushStyle;
            }

            mainRect.BrushColor = dbItem.BackColor;
            mainRect.BrushForeColor = dbItem.ForeColor;
            mainRect.PenColor = dbItem.BorderColor;

            return mainRect;
        }

        /// <summary>
        /// Builds the label font from the record's name, size and style flags. Unit, character set
        /// and vertical flag come from the default label font. Returns null when the record is
        /// missing.
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            DBExternalSpeakerInterface dbItem = DatabaseInfo as DBExternalSpeakerInterface;
            if (null == dbItem)
            {
                return null;
            }

            LabelText label = new LabelText();
            if (null == label)
            {
                return null;
            }

            FontStyle style = FontStyle.Regular;
            if (dbItem.FontBold) style |= FontStyle.Bold;
            if (dbItem.FontItalic) style |= FontStyle.Italic;
            if (dbItem.FontStrikeout) style |= FontStyle.Strikeout;
            if (dbItem.FontUnderline) style |= FontStyle.Underline;

            Font font = new Font(dbItem.FontName, dbItem.FontSize, style,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font gdiFont;
            // Both fonts are kept: PointFont for saving and comparing, and the converted pixel
            // font for drawing.
            FontConvertion.ConvertUnitPt2Pix(font, out gdiFont);

            label.PointFont = font;
            label.Font = gdiFont;
            label.TextColor = dbItem.FontColor;
            return label;
        }

        /// <summary>
        /// Port info comes from the external speaker record, not from this interface's style
        /// record, and is selected by m_modelName and m_way. Returns null if either lookup fails.
        /// </summary>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            DBExternalSpeaker dbItem = DesignerDatabaseInstance.instance().GetSupportedObject(ExternalSpeakerNode.DatabaseKey) as DBExternalSpeaker;
            if (null == dbItem)
            {
                return null;
            }

            List<PortInfo> dbPorts = dbItem.GetSpeakerInputPorts(m_modelName, m_way);
            if (null == dbPorts)
            {
                return null;
            }

            return CreatePorts(dbPorts);
        }

        /// <summary>
        /// Null entries and ports that SetPort rejects are skipped, so the result can be shorter
        /// than dbPorts. An empty input gives an empty list.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            List<DesignerPort> ports = new List<DesignerPort>();
            foreach (var dbPort in dbPorts)
            {
                if (null == dbPort) continue;

                ProjectPort port = new ProjectPort();
                if (null != port && SetPort(port, dbPort, true))
                {
                    ports.Add(port);
                }
            }
            return ports;
        }

        /// <summary>
        /// Copies number, type and tooltip name into the port. The size always comes from the
        /// port's own DBPort record.
        /// </summary>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false)
        {
            if (null == port || null == dbPortInfo)
            {
                return false;
            }

            DBPort dbPort = port.DatabaseInfo as DBPort;
            if (null == dbPort)
            {
                return false;
            }

            port.No = dbPortInfo.No;
            port.Type = dbPortInfo.Type;
            port.ToolTipName = dbPortInfo.Name;

            // A zero or negative label maximum leaves the port's existing limit in place.
            if (0 < dbPortInfo.LabelMaxNum)
            {
                port.LabelNumMax = dbPortInfo.LabelMaxNum;
            }

            port.Size = new SizeF(dbPort.Width, dbPort.Height);

            // Only new ports get their label text and colors from the database. ConsumeChild
            // passes false, so loaded ports keep their saved label text and colors.
            if (isNew)
            {
                port.Label.Text = dbPortInfo.Name;
                port.SetColor(dbPort.BackColor);
                port.Label.TextColor = dbPort.FontColor;
            }

            return true;
        }

        protected override void LayoutTopLabel()
        {
            if (null == Icon)
            {
                return;
            }

            if (null == TopLabel)
            {
                return;
            }

            float portHeight = DesignerNodeDefine.NODE_BORADSIDE_LABEL_HEIGHT;
            if (0 < TopPortsCount)
            {
                portHeight = GetTopPort(0).Height;
            }

            // Puts the label's bottom center on the icon's top edge, so the label sits just above
            // the rectangle.
            TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopSide);
        }

        /// <summary>
        /// Stores the new model and way, then fits the left ports to that model's port list and
        /// resizes the icon. Returns false only if the speaker record is missing; in that case the
        /// fields have already changed but ports and size have not.
        /// </summary>
        public bool SetModel(string model, string category, string label, int way)
        {
            bool ret = true;

            m_modelName = model;
            m_categoryName = category;
            m_defaultLabel = label;
            m_way = way;

            DBExternalSpeaker dbExternalSpeaker = DesignerDatabaseInstance.instance().GetSupportedObject(ExternalSpeakerNode.DatabaseKey) as DBExternalSpeaker;
            if (null == dbExternalSpeaker)
            {
                return false;
            }

            List<PortInfo> infos = dbExternalSpeaker.GetSpeakerInputPorts(m_modelName, m_way);
            // If the model has no port list, the existing ports stay as they are, but the icon is
            // still resized below.
            if (null != infos)
            {
                // Surplus ports are collected first and removed afterwards, because removing
                // inside the loop would shift indexes and change LeftPortsCount. Example: 4 ports
                // and 2 infos mean indexes 2 and 3 are removed.
                List<Port> delPorts = new List<Port>();

                for (int i = 0; i < LeftPortsCount; ++i)
                {
                    Port port = GetLeftPort(i) as Port;
                    if (null != port)
                    {
                        if (i >= infos.Count)
                        {
                            delPorts.Add(port);
                        }
                    }
                }

                foreach (var port in delPorts)
                {
                    if (null != port) RemoveLeftPort(port);
                }

                for (int i = 0; i < infos.Count; ++i)
                {
                    Port port = GetLeftPort(i) as Port;
                    PortInfo dbPortInfo = infos[i];
                    if (null != dbPortInfo)
                    {
                        // A new port is created and inserted at i only where no Port exists there.
                        // Existing ports get only a new name and tooltip; their number, type and
                        // colors stay unchanged.
                        if (null == port)
                        {
                            port = new ProjectPort();
                            SetPort(port as ProjectPort, dbPortInfo, true);
                            InsertLeftPort(i, port);
                        }

                        port.SetName(infos[i].Name);
                        port.ToolTipName = infos[i].Name;
                    }
                }
            }

            if (null != Icon)
            {
                // One grid row per port plus one extra row. Example: grid height 10 and 3 ports
                // give 40.
                Icon.Height = LeftPortsCount * DNVAL.SHEET_GRID_SIZE.Height + DNVAL.SHEET_GRID_SIZE.Height;

                // Width starts at three grid cells, grows to the widest port label, then rounds up
                // to a whole number of cells. Example: grid width 10 and widest label 37 give
                // ceil(3.7) × 10 = 40.
                float maxLabelWidth = DNVAL.SHEET_GRID_SIZE.Width * 3;
                for (int i = 0; i < LeftPortsCount; ++i)
                {
                    DesignerPort port = GetLeftPort(i);
                    if (null != port && null != port.Label)
                    {
                        if (maxLabelWidth < port.Label.Width)
                        {
                            maxLabelWidth = port.Label.Width;
                        }
                    }
                }
                maxLabelWidth = (float)Math.Ceiling(maxLabelWidth / DNVAL.SHEET_GRID_SIZE.Width) * DNVAL.SHEET_GRID_SIZE.Width;

                Icon.Width = maxLabelWidth;
            }

            return ret;
        }

        /// <summary>
        /// Falls back to the node's location and the default minimum size when the inner objects
        /// have empty bounds.
        /// </summary>
        public override RectangleF GetMinimumBounds()
        {
            RectangleF rect = GetBoundsForInObjects();
            if (rect.IsEmpty)
            {
                rect.Location = Location;
                rect.Size = DNVAL.TR_OBJECT_MIN_SIZE;
            }
            return rect;
        }

        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // The handlers are bound to methods of DesignerDrawView, so any other view gets no
            // menu.
            DesignerDrawView dview = view as DesignerDrawView;
            if (null == dview)
            {
                return null;
            }

            DesignerContextMenu cmenu = new DesignerContextMenu(view)
            {
                Tag = this,
                Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT
            };

            ToolStripMenuItem blMenu = new ToolStripMenuItem("Bring to Front", null, new EventHandler(dview.OnClickBringToFront));
            blMenu.Enabled = true;
            cmenu.Items.Add(blMenu);

            ToolStripMenuItem slMenu = new ToolStripMenuItem("Send to Back", null, new EventHandler(dview.OnClickSendToBack));
            slMenu.Enabled = true;
            cmenu.Items.Add(slMenu);

            cmenu.Items.Add(new ToolStripSeparator());

            // The bundle and duplicate items are shown disabled and have no click handler.
            ToolStripMenuItem unbundleMenu = new ToolStripMenuItem("Unbundle Wires", null);
            unbundleMenu.Enabled = false;
            cmenu.Items.Add(unbundleMenu);

            ToolStripMenuItem bundleMenu = new ToolStripMenuItem("Bundle Wires", null);
            bundleMenu.Enabled = false;
            cmenu.Items.Add(bundleMenu);

            cmenu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem dupRightMenu = new ToolStripMenuItem("Duplicate Port Label - to the right", null);
            dupRightMenu.Enabled = false;
            cmenu.Items.Add(dupRightMenu);

            ToolStripMenuItem dupLeftMenu = new ToolStripMenuItem("Duplicate Port Label - to the left", null);
            dupLeftMenu.Enabled = false;
            cmenu.Items.Add(dupLeftMenu);

            return cmenu;
        }

        /// <summary>
        /// The node refuses copy, delete, duplicate and paste-parameters.
        /// </summary>
        public override bool CanCopy() { return false; }
        public override bool CanDelete() { return false; }
        public override bool CanDuplicate() { return false; }
        public override bool CanPasteParameters() { return false; }

        #endregion
    }

    /// <summary>
    /// Writes an ExternalSpeakerInterface to XML and reads it back. Ports are saved as child
    /// elements, and the element body consumes child elements.
    /// </summary>
    class ExternalSpeakerInterfaceTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "ExternalSpeakerInternal";

        private static string ATTR_MODEL_NAME = "model_name";
        private static string ATTR_WAY = "way";

        private static string ATTR_LABEL = "device_label";

        private static string ATTR_FONT = "node_font";
        private static string ATTR_FONT_COLOR = "node_txt_color";

        private static string ATTR_BG_COLOR = "node_bk_color";
        private static string ATTR_FG_COLOR = "node_fg_color";
        private static string ATTR_BD_COLOR = "node_bd_color";

        private static string ATTR_BRUSH_STYLE = "node_brush_style";

        private static string ATTR_POS = "node_pos";
        private static string ATTR_SIZE = "node_size";

        private static string ATTR_FROM_SEGMENT = "from_segment";
        private static string ATTR_TO_SEGMENT = "to_segment";

        public ExternalSpeakerInterfaceTransformar()
        {
            TransformerType = typeof(ExternalSpeakerInterface);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
            GeneratesPortsAsChildElements = true;
            BodyConsumesChildElements = true;
        }

        /// <summary>
        /// Always writes model, way, icon position and size. The label is written when it is not
        /// empty. Font, colors, brush style and wiring steps are written only when they differ from
        /// the record's Default object, so values left at the default are omitted.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            ExternalSpeakerInterface node = obj as ExternalSpeakerInterface;
            if (null == node)
            {
                return;
            }

            DesignerRectangle mainRect = node.Icon as DesignerRectangle;
            FontConverter fontConv = new FontConverter();
            if (null == mainRect || null == fontConv)
            {
                return;
            }

            // Comparisons use the record's Default object, not the record itself, which
            // SetStyleForDatabase can overwrite.
            DBExternalSpeakerInterface dbObject = node.DatabaseInfo as DBExternalSpeakerInterface;
            if (null == dbObject)
            {
                return;
            }

            DBExternalSpeakerInterface defObj = dbObject.Default as DBExternalSpeakerInterface;
            if (null == defObj)
            {
                return;
            }

            // The default font is built the same way as in CreateTopLabel, so Equals matches a
            // label whose font was never changed.
            Font defLabelFont = null;

            FontStyle fontStyle = FontStyle.Regular;
            if (defObj.FontBold) fontStyle |= FontStyle.Bold;
            if (defObj.FontItalic) fontStyle |= FontStyle.Italic;
            if (defObj.FontStrikeout) fontStyle |= FontStyle.Strikeout;
            if (defObj.FontUnderline) fontStyle |= FontStyle.Underline;

            defLabelFont = new Font(defObj.FontName, defObj.FontSize, fontStyle,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
               
            WriteAttrVal(ATTR_MODEL_NAME, node.ModelName);
            WriteAttrVal(ATTR_WAY, node.Way);

            // The icon's location is saved; ConsumeAttributes subtracts the reader's offset from
            // it when loading.
            WriteAttrVal(ATTR_POS, node.Icon.Location);
            WriteAttrVal(ATTR_SIZE, node.Icon.Size);

            if (node.ObjectLabel != "")
            {
                WriteAttrVal(ATTR_LABEL, node.ObjectLabel);
            }

            if (false == node.TopLabel.PointFont.Equals(defLabelFont))
            {
                WriteAttrVal(ATTR_FONT, fontConv.ConvertToInvariantString(node.TopLabel.PointFont));
            }

            if (node.TopLabel.TextColor != defObj.FontColor)
            {
                WriteAttrVal(ATTR_FONT_COLOR, node.TopLabel.TextColor);
            }

            if (mainRect.BrushColor != defObj.BackColor)
            {
                WriteAttrVal(ATTR_BG_COLOR, mainRect.BrushColor);
            }

            if (mainRect.BrushForeColor != defObj.ForeColor)
            {
                WriteAttrVal(ATTR_FG_COLOR, mainRect.BrushForeColor);
            }

            if (mainRect.PenColor != defObj.BorderColor)
            {
                WriteAttrVal(ATTR_BD_COLOR, mainRect.PenColor);
            }

            if (mainRect.BrushStyle.ToString() != defObj.BrushStyle)
            {
                // Saved as the enum's integer value, while the database holds the name;
                // ConsumeAttributes casts it back.
                WriteAttrVal(ATTR_BRUSH_STYLE, (int)mainRect.BrushStyle);
            }

            if (node.FromEndSegmentLengthStep != defObj.OutputWiringStep)
            {
                WriteAttrVal(ATTR_FROM_SEGMENT, node.FromEndSegmentLengthStep);
            }

            if (node.ToEndSegmentLengthStep != defObj.InputWiringStep)
            {
                WriteAttrVal(ATTR_TO_SEGMENT, node.ToEndSegmentLengthStep);
            }
        }

        /// <summary>
        /// Initializes the node from the saved model, way and label first, which gives it the
        /// database style. Saved attributes then override that style, and each missing attribute
        /// falls back to the value Initialize produced.
        /// </summary>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            ExternalSpeakerInterface node = obj as ExternalSpeakerInterface;
            if (null == node)
            {
                return;
            }

            // When replacing, a fresh GUID is used instead of the saved id.
            string uid = IsReplace ? GuidCreator.NewGuid() : StringAttr(DesignerTransformer.ATTR_UNIQ_ID, "");

            string model = StringAttr(ATTR_MODEL_NAME, string.Empty);
            int way = Int32Attr(ATTR_WAY, 0);
            string label = StringAttr(ATTR_LABEL, string.Empty);
            // Category is not saved, so it is passed as empty and CategoryName is empty after
            // loading.
            node.Initialize(uid, model, "", way, label);

            DesignerRectangle mainRect = node.Icon as DesignerRectangle;
            FontConverter fontConv = new FontConverter();
            if (null == mainRect || null == fontConv)
            {
                return;
            }

            // With no saved font, the current font's invariant string is parsed back, which gives
            // the same font.
            string attrFont = StringAttr(ATTR_FONT, fontConv.ConvertToInvariantString(node.TopLabel.PointFont));
            Font font = fontConv.ConvertFromInvariantString(attrFont) as Font;

            Font gdiFont;
            FontConvertion.ConvertUnitPt2Pix(font, out gdiFont);

            PointF pos = PointFAttr(ATTR_POS, new PointF());
            PointF offset = (Reader as DesignerDocumentXmlReader).OffsetPoint;
            // Example: a saved position of (200,150) with reader offset (50,50) places the icon at
            // (150,100). A missing size gives an empty SizeF.
            node.Icon.Location = new PointF(pos.X - offset.X, pos.Y - offset.Y);
            node.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());

            node.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, node.TopLabel.TextColor);
            node.TopLabel.PointFont = font;
            node.TopLabel.Font = gdiFont;

            mainRect.BrushColor = ColorAttr(ATTR_BG_COLOR, mainRect.BrushColor);
            mainRect.BrushForeColor = ColorAttr(ATTR_FG_COLOR, mainRect.BrushForeColor);
            mainRect.PenColor = ColorAttr(ATTR_BD_COLOR, mainRect.PenColor);
            mainRect.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)mainRect.BrushStyle);

            node.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, node.FromEndSegmentLengthStep);
            node.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, node.ToEndSegmentLengthStep);
        }

        /// <summary>
        /// Relies on ConsumeAttributes having already set ModelName and Way. If either database
        /// lookup fails, the child is dropped, whether it is a port or not.
        /// </summary>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            ExternalSpeakerInterface node = parent as ExternalSpeakerInterface;
            if (null == node)
            {
                return;
            }

            DBExternalSpeaker dbItem = DesignerDatabaseInstance.instance().GetSupportedObject(ExternalSpeakerNode.DatabaseKey) as DBExternalSpeaker;
            if (null == dbItem)
            {
                return;
            }

            List<PortInfo> infos = dbItem.GetSpeakerInputPorts(node.ModelName, node.Way);
            if (null == infos)
            {
                return;
            }

            if (child is Port)
            {
                Port port = child as Port;
                // Only left ports whose number falls inside the model's current port list are
                // kept, and each is inserted at its number. Example: with 2 infos, a saved port
                // numbered 3 is discarded.
                if (DesignerPortDirection.Left == port.Direction && port.No < infos.Count)
                {
                    PortInfo dbInfo = infos[port.No];
                    if (null != dbInfo)
                    {
                        node.SetPort(port, dbInfo);
                        node.InsertLeftPort(port.No, port);
                    }
                }
            }
            else
            {
                // Any child that is not a Port is added straight to the node.
                node.Add(child as GoObject);
            }
        }
    }
}
