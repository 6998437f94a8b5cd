/*
 * Implements a collapsible diagram group for a Dante device. It builds its icon, top label, status
 * visuals and interface child nodes from the DBDanteDevice database entry, then lays them out and
 * keeps the label, device form (type name) and font in step with an external connector. SetLabel,
 * SetDanteDeviceForm, SetFont and SetFontColor send connector commands where needed, apply the
 * value locally, record a Changed event tagged with a subhint, and can notify listeners.
 * ChangeValue replays those recorded events on undo and redo by subhint. Status strings arrive
 * through SetDeviceStatus and are applied outside the undo manager. Initialize must run before
 * Status, layout or status calls, because it creates the indicator and rectangle they use.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using System.Linq;
using Designer.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using Northwoods.Go;

namespace Designer.Diagram
{
    [Serializable]
    internal class DanteDeviceNode : DesignerGroup, IPortGroupNode, IDanteDevice
    {
        /// <summary>
        /// Subhints passed to Changed and matched in ChangeValue. DanteDeviceLabel shares
        /// SubHintStart's value, and the next two members take the following consecutive values, so
        /// they must not collide with subhints used by the base classes.
        /// </summary>
        protected enum DanteDeviceSubHint
        {
            SubHintStart = 10016,

            DanteDeviceLabel = 10016,
            DanteDeviceForm,
            DeviceStatusUpdate
        }

        /// <summary>
        /// Used both to look up this node's database entry and as the object name returned by
        /// GetObjectName.
        /// </summary>
        public static readonly string DatabaseKey = "DanteDevice";

        /// <summary>
        /// Drawn over the icon and kept at the icon's bounds by LayoutIcon. It stays null until
        /// Initialize runs.
        /// </summary>
        private DeviceStatusRectangle m_statusRect = null;
        /// <summary>
        /// Sits above the icon to the left of the label. Status, LayoutTopLabel and the status
        /// methods all read it, so it must exist before they run.
        /// </summary>
        private DeviceStatusIndicator m_statusIndicator = null;

        /// <summary>
        /// Only stores the identity and default label. Nothing visual exists until Initialize(uid)
        /// is called.
        /// </summary>
        public DanteDeviceNode(string devUID, string devTypeName, string label) : base()
        {
            m_deviceUID = devUID;
            m_deviceTypeName = devTypeName;
            m_defaultLabel = label;
        }

        /// <summary>
        /// Leaves UID, type name and label empty. The three-argument Initialize fills them in
        /// afterwards.
        /// </summary>
        public DanteDeviceNode() : base()
        {
        }

        public override string UniqueID     { get { return DeviceUID; } }
        public string DeviceUID { get { return m_deviceUID; } }
        public string DeviceTypeName { get { return m_deviceTypeName; } }
        /// <summary>
        /// Returns an empty string rather than null when the label has not been created.
        /// </summary>
        public string DanteLabel { get { return null == TopLabel ? string.Empty : TopLabel.Text; } }
        /// <summary>
        /// Maps the indicator state to the same lowercase strings that SetDeviceStatus accepts and
        /// that the context menu compares with "online". Any other state gives an empty string.
        /// </summary>
        public string Status
        {
            get
            {
                switch(m_statusIndicator.Status)
                {
                    case DeviceStatusIndicator.STATUS.LOST: return "lost";
                    case DeviceStatusIndicator.STATUS.OFFLINE: return "offline";
                    case DeviceStatusIndicator.STATUS.ONLINE: return "online";
                    default : return "";
                }
            }
        }
        /// <summary>
        /// Looked up from the database singleton on every access rather than cached. Callers cast
        /// it to DBDanteDevice and treat null as "no style data".
        /// </summary>
        public override DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } }
        /// <summary>
        /// Always collapsible. The setter ignores its value.
        /// </summary>
        public override bool Collapsible { get { return true; } set {} }
        public override bool IsSelfContained { get { return true; } }
        public override bool IsTopObject { get { return true; } }
        public override bool Loading
        {
            get
            {
                return base.Loading;
            }
            set
            {
                base.Loading = value;
            }
        }

        private string m_deviceUID = string.Empty;
        private string m_deviceTypeName = string.Empty;
        private string m_defaultLabel = string.Empty;

        /// <summary>
        /// Builds the node's children in order. First base initialization, then the default label
        /// text, the status indicator and the status rectangle, then the interface nodes, then
        /// database-driven wiring steps and label limits. It finishes collapsed. The Initializing
        /// flag brackets the whole sequence.
        /// </summary>
        public override void Initialize(string uid)
        {
            Initializing = true;

            base.Initialize(uid);

            if(null != TopLabel)
            {
                TopLabel.Text = m_defaultLabel;
            }

            // The indicator is created before any layout, because LayoutTopLabel returns early
            // while it is null.
            m_statusIndicator = CreateStatusIndicator();
            if (null != m_statusIndicator) Add(m_statusIndicator);

            m_statusRect = CreateStatusRect();
            // Inserted directly after Icon in the group's child order, so it draws above the icon
            // and below children added later.
            if (null!= m_statusRect) InsertAfter(Icon, m_statusRect);

            // Interfaces are created only when not loading. The three-argument overload sets
            // Loading, so on that path no interface nodes are added here.
            if (false == Loading)
            {
                foreach (var inf in CreateInterfaces())
                {
                    Add(inf);
                }
            }

            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null != dbInfo)
            {
                FromEndSegmentLengthStep = dbInfo.OutputWiringStep;
                ToEndSegmentLengthStep = dbInfo.InputWiringStep;
                TopLabel.Maximum = dbInfo.LabelMaxNum;
                TopLabel.RegExp = dbInfo.LabelRegExp;
            }

            // Every node starts collapsed, whatever the Expanded flag in the database says. That
            // flag only decides which size CreateIcon treats as collapsed.
            SetExpand(false);

            Initializing = false;
        }

        /// <summary>
        /// Sets the identity fields before calling Initialize(uid), which reads DeviceTypeName and
        /// the default label. Loading is held true for the whole call, so interface creation is
        /// skipped.
        /// </summary>
        public void Initialize(string uid, string devTypeName, string label)
        {
            Loading = true;

            m_deviceUID = uid;
            m_deviceTypeName = devTypeName;
            m_defaultLabel = label;
            Initialize(uid);

            Loading = false;
        }

        /// <summary>
        /// Places each direct DanteDeviceInterface child at Icon.Location plus its OffsetLocation.
        /// For example, an icon at (100,50) and an offset of (10,20) puts the interface at
        /// (110,70). It then lays out that interface's own children. Returns false without changes
        /// when the node is not in a document.
        /// </summary>
        public override bool InitializeLayout()
        {
            if (null == Document)
                return false;

            foreach (var obj in GetTypeMatchObjects(this, typeof(DanteDeviceInterface)))
            {
                var i = obj as DanteDeviceInterface;
                if (null != i)
                {
                    i.Location = new PointF(Icon.Location.X + i.OffsetLocation.X, Icon.Location.Y + i.OffsetLocation.Y);
                    i.LayoutChildren(null);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the current appearance back into the shared database entry: label font in points,
        /// colours, brush style, wiring steps, sizes and expanded state. Returns false when there
        /// is no database entry or the icon is not a DesignerRectangle.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null == dbInfo) return false;

            DesignerRectangle rect = Icon as DesignerRectangle;
            if (null == rect) return false;

            // The point font is stored rather than the pixel font, so CreateTopLabel can rebuild
            // the same font from these fields.
            dbInfo.FontName = TopLabel.PointFont.Name;
            dbInfo.FontSize = TopLabel.PointFont.Size;
            dbInfo.FontBold = (0 != (TopLabel.PointFont.Style & FontStyle.Bold));
            dbInfo.FontItalic = (0 != (TopLabel.PointFont.Style & FontStyle.Italic));
            dbInfo.FontStrikeout = (0 != (TopLabel.PointFont.Style & FontStyle.Strikeout));
            dbInfo.FontUnderline = (0 != (TopLabel.PointFont.Style & FontStyle.Underline));
            dbInfo.FontColor = TopLabel.TextColor;
            dbInfo.BackColor = rect.BrushColor;
            dbInfo.ForeColor = rect.BrushForeColor;
            dbInfo.BorderColor = rect.PenColor;
            dbInfo.BrushStyle = rect.BrushStyle.ToString();
            dbInfo.OutputWiringStep = FromEndSegmentLengthStep;
            dbInfo.InputWiringStep = ToEndSegmentLengthStep;
            dbInfo.Width = rect.Size.Width;
            dbInfo.Height = rect.Size.Height;
            dbInfo.HiddenWidth = HiddenSize.Width;
            dbInfo.HiddenHeight = HiddenSize.Height;
            dbInfo.Expanded = IsExpanded;

            return true;
        }

        public override string GetObjectName()
        {
            return DatabaseKey;
        }

        /// <summary>
        /// Parses the text after the first underscore as "&lt;inputs&gt;x&lt;outputs&gt;". For
        /// example, "DanteDevice_2x4" gives the substring "2x4", the parts "2" and "4", and so
        /// inputNum=2 and outputNum=4. With no underscore, IndexOf returns -1 and the whole string
        /// is split. A part count other than two, or a non-numeric part, returns false. On failure
        /// the ref values may already have been overwritten by TryParse.
        /// </summary>
        public static bool GetChannelNum(ref int inputNum, ref int outputNum, string devTypeName)
        {
            int index = devTypeName.IndexOf("_");
            string str = devTypeName.Substring(index + 1);
            string[] words = str.Split('x');
            if (words.Count() != 2) return false;
            if (!int.TryParse(words[0], out inputNum)) return false;
            if (!int.TryParse(words[1], out outputNum)) return false;
            return true;
        }

        /// <summary>
        /// Inverse of GetChannelNum. For example, (2,4) gives "DanteDevice_2x4".
        /// </summary>
        public static string GetDeviceTypeName(int inputNum, int outputNum)
        {
            return "DanteDevice_" + inputNum.ToString() +"x"+ outputNum.ToString();
        }

        public override bool CanPasteParameters()
        {
            return CanCopy();
        }

        /// <summary>
        /// Builds the icon rectangle from the database entry. The icon starts at the collapsed
        /// size. When Expanded is true, Width/Height is the expanded size and
        /// HiddenWidth/HiddenHeight is the collapsed size. When Expanded is false, the two are
        /// swapped. For example, with Width=200, Height=150, HiddenWidth=80 and HiddenHeight=40:
        /// Expanded=true gives icon and CollapseSize 80x40 and ExpandSize 200x150, while
        /// Expanded=false gives icon and CollapseSize 200x150 and ExpandSize 80x40.
        /// </summary>
        protected override GoObject CreateIcon()
        {
            DesignerRectangle icon = new DesignerRectangle { };

            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null != dbInfo)
            {
                SizeF sz = new SizeF();
                SizeF hiddenSz = new SizeF();
                //set expanded size
                if (dbInfo.Expanded)
                {
                    sz.Width = dbInfo.Width;
                    sz.Height = dbInfo.Height;
                    hiddenSz.Width = dbInfo.HiddenWidth;
                    hiddenSz.Height = dbInfo.HiddenHeight;
                }
                else//set hidden size
                {
                    sz.Width = dbInfo.HiddenWidth;
                    sz.Height = dbInfo.HiddenHeight;
                    hiddenSz.Width = dbInfo.Width;
                    hiddenSz.Height = dbInfo.Height;
                }

                icon.Size = hiddenSz;
                CollapseSize = hiddenSz;
                ExpandSize = sz;

                icon.BrushColor = dbInfo.BackColor;
                icon.BrushForeColor = dbInfo.ForeColor;
                icon.PenColor = dbInfo.BorderColor;
                GoBrushStyle style;
                // The brush style is stored by enum name. A name that does not parse leaves the
                // rectangle's default brush style.
                if (System.Enum.TryParse<GoBrushStyle>(dbInfo.BrushStyle, out style))
                {
                    icon.BrushStyle = style;
                }
            }

            return icon;
        }

        /// <summary>
        /// Rebuilds the label font from the database's name, size and style flags, using the unit
        /// and character-set settings of the default label font. The label keeps two fonts:
        /// PointFont for storage and properties, and a pixel-converted Font for drawing.
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            LabelText label = new LabelText { };

            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null != dbInfo)
            {
                FontStyle style = FontStyle.Regular;
                if (dbInfo.FontBold) style |= FontStyle.Bold;
                if (dbInfo.FontItalic) style |= FontStyle.Italic;
                if (dbInfo.FontStrikeout) style |= FontStyle.Strikeout;
                if (dbInfo.FontUnderline) style |= FontStyle.Underline;
                Font font = new Font(dbInfo.FontName, dbInfo.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                    DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
                Font gdiFont;
                FontConvertion.ConvertUnitPt2Pix(font, out gdiFont);
                label.PointFont = font;
                label.Font = gdiFont;
                label.TextColor = dbInfo.FontColor;
            }

            return label;
        }

        
        public virtual DeviceStatusIndicator CreateStatusIndicator()
        {
            return new DeviceStatusIndicator { };
        }

        /// <summary>
        /// Returns null when the node is not collapsible, which this class never reports but a
        /// subclass could.
        /// </summary>
        protected override CollapsibleHandle CreateCollapsibleButton()
        {
            if (!Collapsible) return null;

            return new CollapsibleHandle { };
        }


        /// <summary>
        /// The size taken from the database is temporary, because LayoutIcon sets the bounds to the
        /// icon's bounds on every layout.
        /// </summary>
        public virtual DeviceStatusRectangle CreateStatusRect()
        {
            var statusRect = new DeviceStatusRectangle { };

            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null != dbInfo)
            {
                statusRect.Size = new SizeF(dbInfo.Width, dbInfo.Height);
            }

            return statusRect;
        }


        /// <summary>
        /// Creates one interface node for each entry in InterfaceInfoList whose name is listed in
        /// the device type's SupportedInterface, keeping the list's order. For each one,
        /// InterfaceDatabases is searched in order, and the first database that knows the type
        /// supplies the category key and form. An interface no database knows is skipped. With no
        /// database entry or unknown device type, an empty list is returned.
        /// </summary>
        protected virtual List<DanteDeviceInterface> CreateInterfaces()
        {
            var interfaces = new List<DanteDeviceInterface>();
            
            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null == dbInfo) return interfaces;

            DeviceTypeInfo devCategory = dbInfo.GetDeviceTypeInfo(DeviceTypeName);
            if (null == devCategory) return interfaces;

            foreach (var objType in dbInfo.InterfaceInfoList)
            {
                if (devCategory.SupportedInterface.Contains(objType.Name))
                {
                    string actCategory = string.Empty;
                    string itfTypeName = objType.Name;
                    DeviceTypeInfo itfCategory = null;
                    foreach (var itfInfo in dbInfo.InterfaceDatabases)
                    {
                        itfCategory = itfInfo.GetDeviceTypeInfo(itfTypeName);
                        if (null != itfCategory)
                        {
                            actCategory = itfInfo.DatabaseKey;
                            break;
                        }
                    }

                    if (null != itfCategory)
                    {
                        var inf = new DanteDeviceInterface(actCategory, itfTypeName, objType.Name, itfCategory.Form);
                        if (null != inf)
                        {
                            // Each interface gets a new GUID, so interfaces created again for
                            // another device never share IDs.
                            inf.Initialize(GuidCreator.NewGuid());
                            inf.OffsetLocation = new PointF(objType.OffsetX, objType.OffsetY);
                            interfaces.Add(inf);
                        }
                    }
                }
            }

            return interfaces;
        }

        /// <summary>
        /// The base layout runs first, so interface children are laid out against the icon and
        /// label positions it has just set.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            LayoutInterfaces();
        }

        /// <summary>
        /// Puts the status indicator's bottom-left corner 6 units above the icon's top-left corner.
        /// The label's bottom-left corner then goes at the indicator's bottom-right corner, moved 5
        /// right and 5 down. All three objects must exist; otherwise nothing moves.
        /// </summary>
        protected override void LayoutTopLabel()
        {
            if (null == Icon) return;
            if (null == TopLabel) return;
            if (null == m_statusIndicator) return;
            m_statusIndicator.SetSpotLocation(GoObject.BottomLeft, Icon, GoObject.TopLeft , new SizeF(0, -6));
            TopLabel.SetSpotLocation(GoObject.BottomLeft, m_statusIndicator, GoObject.BottomRight, new Size(5,5));
        }

        /// <summary>
        /// Keeps the status rectangle exactly covering the icon after any resize or move.
        /// </summary>
        protected override void LayoutIcon()
        {
            base.LayoutIcon();
            if(null != m_statusRect)
                m_statusRect.Bounds = Icon.Bounds;
        }

        /// <summary>
        /// Only when collapsed, every port of every direct DesignerNode child is moved to the
        /// middle of the matching icon edge: left ports to middle-left, right to middle-right, top
        /// to top-centre, bottom to bottom-centre. Links then attach to the collapsed box. When
        /// expanded, ports keep their own positions.
        /// </summary>
        protected override void LayoutInObjectsPorts()
        {
            if (false == Collapsible) return;
            if (true == IsExpanded) return;

            foreach (var obj in GetTypeMatchObjects(this, typeof(DesignerNode)))
            {
                var node = obj as DesignerNode;
                if (null != node)
                {
                    for (int i = 0; i < node.LeftPortsCount; ++i)
                    {
                        var port = node.GetLeftPort(i);
                        if (null != port)
                        {
                            port.SetSpotLocation(GoObject.MiddleLeft, Icon, GoObject.MiddleLeft);
                        }
                    }

                    for (int i = 0; i < node.RightPortsCount; ++i)
                    {
                        var port = node.GetRightPort(i);
                        if (null != port)
                        {
                            port.SetSpotLocation(GoObject.MiddleRight, Icon, GoObject.MiddleRight);
                        }
                    }

                    for (int i = 0; i < node.TopPortsCount; ++i)
                    {
                        var port = node.GetTopPort(i);
                        if (null != port)
                        {
                            port.SetSpotLocation(GoObject.TopCenter, Icon, GoObject.TopCenter);
                        }
                    }

                    for (int i = 0; i < node.BottomPortsCount; ++i)
                    {
                        var port = node.GetBottomPort(i);
                        if (null != port)
                        {
                            port.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.BottomCenter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike InitializeLayout, this does not reposition interfaces. It only lays out their
        /// children again, and does nothing outside a document.
        /// </summary>
        protected virtual void LayoutInterfaces()
        {
            if (null == Document)
                return;

            foreach (var obj in GetTypeMatchObjects(this, typeof(DanteDeviceInterface)))
            {
                var i = obj as DanteDeviceInterface;
                if (null != i)
                {
                    i.LayoutChildren(null);
                }
            }
        }

        /// <summary>
        /// Replays a recorded change by subhint. Font, label and form handlers reapply the value
        /// and fill cmd and val. The status handler and the base path leave cmd empty, so only the
        /// first three send a notification. The notification goes out after the value has been
        /// applied.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Dictionary<string, object> val = new Dictionary<string, object>();

            if ((int)GoChangedEvent.Font == e.SubHint)
            {
                ChangedValueForFont(ref cmd, ref val, e, undo);
            }
            else if ((int)DanteDeviceSubHint.DanteDeviceLabel == e.SubHint)
            {
                ChangedValueForDanteDeviceLabel(ref cmd, ref val, e, undo);
            }
            else if ((int)DanteDeviceSubHint.DanteDeviceForm == e.SubHint)
            {
                ChangedValueForDanteDeviceForm(ref cmd, ref val, e, undo);
            }
            else if ((int)DanteDeviceSubHint.DeviceStatusUpdate == e.SubHint)
            {
                ChangedValueForStatusUpdate(e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // A handler that fails before setting cmd, or that gets a null value, produces no
            // notification.
            if (string.Empty != cmd &&  0 < val.Count)
            {
                vals.Add(val);

                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify(cmd, key, vals);
                }
            }
        }

        /// <summary>
        /// On undo the event's OldValue is applied, and on redo its NewValue. The value to apply is
        /// held in oldFont. Both the point font and the converted pixel font are set. Every
        /// notified entry ends up with the applied font's value, because the else branches run only
        /// when both fonts already agree.
        /// </summary>
        bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Font oldFont = null;
            Font newFont = null;
            if (undo)
            {
                oldFont = e.OldValue as Font;
                newFont = e.NewValue as Font;
            }
            else
            {
                oldFont = e.NewValue as Font;
                newFont = e.OldValue as Font;
            }


            LabelText label = TopLabel as LabelText;
            Font gdiFont = null;
            FontConvertion.ConvertUnitPt2Pix(oldFont, out gdiFont);
            label.PointFont = oldFont;
            label.Font = gdiFont;
            if(null!= TopLabel)
            {
                TopLabel.PointFont = oldFont;
                TopLabel.Font = gdiFont;
            }
            if (null != oldFont && null != newFont)
            {
                cmd = "designer_notify_set_object_font";
                if (oldFont.Name != newFont.Name)
                {
                    val.Add("object_font_name", oldFont.Name);
                }
                else
                {
                    val.Add("object_font_name", newFont.Name);
                }
                if (oldFont.Size != newFont.Size)
                {
                    val.Add("object_font_size", oldFont.Size);
                }
                else
                {
                    val.Add("object_font_size", newFont.Size);
                }
                if (oldFont.Bold != newFont.Bold)
                {
                    val.Add("object_font_bold", oldFont.Bold);
                }
                else
                {
                    val.Add("object_font_bold", newFont.Bold);
                }
                if (oldFont.Italic != newFont.Italic)
                {
                    val.Add("object_font_italic", oldFont.Italic);
                }
                else
                {
                    val.Add("object_font_italic", newFont.Italic);
                }
                if (oldFont.Strikeout != newFont.Strikeout)
                {
                    val.Add("object_font_strikeout", oldFont.Strikeout);
                }
                else
                {
                    val.Add("object_font_strikeout", newFont.Strikeout);
                }
                if (oldFont.Underline  != newFont.Underline)
                {
                    val.Add("object_font_underline", oldFont.Underline);
                }
                else
                {
                    val.Add("object_font_underline", newFont.Underline);
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the label chosen by undo or redo (held in oldLabel). It sends that label to
        /// both the external-device and Dante-device connector commands before changing the
        /// displayed text. A failed call returns false with the text and cmd unchanged, so no
        /// notification is sent.
        /// </summary>
        bool ChangedValueForDanteDeviceLabel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string oldLabel = null;
            string newLabel = null;
            if (undo)
            {
                oldLabel = e.OldValue as string;
                newLabel = e.NewValue as string;
            }
            else
            {
                oldLabel = e.NewValue as string;
                newLabel = e.OldValue as string;
            }

            //update external device label
            Dictionary<string, object> extdevVal = new Dictionary<string, object>();
            extdevVal.Add("extdev_uniq_id", DeviceUID);
            extdevVal.Add("extdev_label", oldLabel);
            if (false == ConnectorInterface.set("sc_cmd:external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            //update dante device database
            if (false == ConnectorInterface.set("sc_cmd:dante_external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            TopLabel.Text = oldLabel;
            if (null != oldLabel && null != newLabel)
            {
                cmd = "designer_notify_set_dante_device_label";
                if (oldLabel != newLabel)
                {
                    val.Add("object_label", oldLabel);
                }
                else
                {
                    val.Add("object_label", newLabel);
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the type name chosen by undo or redo (held in oldTypeName). The name must be
        /// known to the database and parse as "&lt;in&gt;x&lt;out&gt;", so that the channel counts
        /// can be sent to both connector commands. Only after both succeed is m_deviceTypeName
        /// changed and the notification filled, including the form name from the type info.
        /// </summary>
        bool ChangedValueForDanteDeviceForm(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string oldTypeName = null;
            string newTypeName = null;
            if (undo)
            {
                oldTypeName = e.OldValue as string;
                newTypeName = e.NewValue as string;
            }
            else
            {
                oldTypeName = e.NewValue as string;
                newTypeName = e.OldValue as string;
            }

            //get form name
            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null == dbInfo) return false;
            DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(oldTypeName);
            if (null == typeInfo) return false;

            int ich = 0; int och = 0;
            if (false == GetChannelNum(ref ich, ref och, oldTypeName)) return false;

            //update external device
            Dictionary<string, object> extdevVal = new Dictionary<string, object>();
            extdevVal.Add("extdev_uniq_id", DeviceUID);
            extdevVal.Add("input_ch_num", ich);
            extdevVal.Add("output_ch_num", och);
            if (false == ConnectorInterface.set("sc_cmd:external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            //update dante device database
            if (false == ConnectorInterface.set("sc_cmd:dante_external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            m_deviceTypeName = oldTypeName;
            if (null != oldTypeName && null != newTypeName)
            {
                cmd = "designer_notify_set_dante_device_form";
                if (oldTypeName != newTypeName)
                {
                    val.Add("object_type_name", oldTypeName);
                }
                else
                {
                    val.Add("object_type_name", newTypeName);
                }
                val.Add("object_form_name", typeInfo.Form);
            }

            return true;
        }

        /// <summary>
        /// Ignores the direction and the event values. It always resets both status visuals to LOST
        /// and clears the alert. SkipsUndoManager is set around these edits so they create no undo
        /// records of their own.
        /// </summary>
        bool ChangedValueForStatusUpdate(GoChangedEventArgs e, bool undo)
        {
            if(null!= Document)
                Document.SkipsUndoManager = true;

            m_statusRect.SetStatus(DeviceStatusRectangle.STATUS.LOST);
            m_statusIndicator.SetStatus(DeviceStatusIndicator.STATUS.LOST);
            m_statusIndicator.Alerted = false;

            if (null != Document)
                Document.SkipsUndoManager = false;

            return true;
        }

        /// <summary>
        /// Sets the UID directly, with no connector call, Changed record or notification. Always
        /// returns true.
        /// </summary>
        public bool _SetDeviceUID(string deviceUID)
        {
            bool ret = true;
            m_deviceUID = deviceUID;
            return ret;
        }

        /// <summary>
        /// Sets the label text directly, with no connector calls or notification. Always returns
        /// true.
        /// </summary>
        public bool _SetLabel(string label)
        {
            bool ret = true;

            TopLabel.Text = label;

            return ret;
        }

        /// <summary>
        /// Reads "object_label" from the first dictionary only. An unchanged label returns true
        /// without any connector traffic. Otherwise both connector commands must succeed before the
        /// text changes. The Changed record stores old and new labels under the DanteDeviceLabel
        /// subhint, so undo reaches ChangedValueForDanteDeviceLabel.
        /// </summary>
        public override bool SetLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals || 0 >= vals.Count) return false;
            Dictionary<string, object> val = vals.First();
            if (null == val) return false;
            if (false == val.ContainsKey("object_label")) return false;
            LabelText label = TopLabel as LabelText;
            if (null == label) return false;

            string actLabel = val["object_label"].ToString();
            string oldLabel = label.Text;

            if (actLabel == oldLabel) return true;

            //update external device
            Dictionary<string, object> extdevVal = new Dictionary<string, object>();
            extdevVal.Add("extdev_uniq_id", DeviceUID);
            extdevVal.Add("extdev_label", actLabel);
            if (false == ConnectorInterface.set("sc_cmd:external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            //update dante device database
            if (false == ConnectorInterface.set("sc_cmd:dante_external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            label.Text = actLabel;
            Changed((int)DanteDeviceSubHint.DanteDeviceLabel, 0, oldLabel, RectangleF.Empty,
                                        0, actLabel, RectangleF.Empty);

            if (notify)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    Dictionary<string, object> changeVal = new Dictionary<string, object>();
                    changeVal.Add("object_label", actLabel);
                    List<Dictionary<string, object>> vs = new List<Dictionary<string, object>>();
                    vs.Add(changeVal);
                    ConnectorInterface.notify("designer_notify_set_dante_device_label", key, vs);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads "object_type_name" from the first dictionary. The new type must exist in the
        /// database and parse into channel counts; for example, "DanteDevice_8x2" sends
        /// input_ch_num=8 and output_ch_num=2. An unchanged type returns true at once. After both
        /// connector commands succeed, the type name is stored and recorded for undo, and the
        /// notification carries the form name from the type info.
        /// </summary>
        public virtual bool SetDanteDeviceForm(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals || 0 >= vals.Count) return false;
            Dictionary<string, object> val = vals.First();
            if (null == val) return false;
            if (false == val.ContainsKey("object_type_name")) return false;

            string actTypeName = val["object_type_name"].ToString(); 
            string oldTypeName = m_deviceTypeName;

            if (actTypeName == oldTypeName) return true;

            //get form name
            DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
            if (null == dbInfo) return false;
            DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(actTypeName);
            if (null == typeInfo) return false;

            int stx = 0; int srx = 0;
            if (false == GetChannelNum(ref stx, ref srx, actTypeName)) return false;

            //update external device
            Dictionary<string, object> extdevVal = new Dictionary<string, object>();
            extdevVal.Add("extdev_uniq_id", DeviceUID);
            extdevVal.Add("input_ch_num", stx);
            extdevVal.Add("output_ch_num", srx);
            if (false == ConnectorInterface.set("sc_cmd:external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            //update dante device database
            if (false == ConnectorInterface.set("sc_cmd:dante_external_device", new Dictionary<string, object>(), new List<Dictionary<string, object>> { extdevVal }))
            {
                return false;
            }

            m_deviceTypeName = actTypeName;
            
            Changed((int)DanteDeviceSubHint.DanteDeviceForm, 0, oldTypeName, RectangleF.Empty,
                                        0, actTypeName, RectangleF.Empty);

            if (notify)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    Dictionary<string, object> changeVal = new Dictionary<string, object>();
                    changeVal.Add("object_type_name", actTypeName);
                    changeVal.Add("object_form_name", typeInfo.Form);
                    List<Dictionary<string, object>> vs = new List<Dictionary<string, object>>();
                    vs.Add(changeVal);
                    ConnectorInterface.notify("designer_notify_set_dante_device_form", key, vs);
                }
            }

            return true;
        }


        /// <summary>
        /// The new font is built from the command values with the current point font passed in. An
        /// equal font returns false, unlike SetLabel's unchanged case. The notification is sent
        /// only when notify is set and GetFontValue produced values. Before that check, the Changed
        /// record is made whether or not notify is set.
        /// </summary>
        public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals || 0 >= vals.Count) return false;

            Dictionary<string, object> val = vals[0];
            var label = TopLabel as LabelText;
            if (null == label) return false;
            Font oldFont = label.PointFont;
            Font newFont = null;
            if (false == FontConvertion.ConvertFromCommandValue(val, out newFont, oldFont)) return false;
            if (false == newFont.Equals(oldFont))
            {
                Font gdiFont = null;
                FontConvertion.ConvertUnitPt2Pix(newFont, out gdiFont);
                label.PointFont = newFont;
                label.Font = gdiFont;
                Changed((int)GoChangedEvent.Font, 0, oldFont, RectangleF.Empty,
                                    0, newFont, RectangleF.Empty);

                List<Dictionary<string, object>> vs = new List<Dictionary<string, object>>();
                Dictionary<string, object> changeVal = new Dictionary<string, object>();
                bool setVal = GetFontValue(ref changeVal);
                if (notify)
                {
                    if (setVal)
                    {
                        vs.Add(changeVal);
                        Dictionary<string, object> key = new Dictionary<string, object>();
                        if (GetNotifyKey(ref key))
                        {
                            ConnectorInterface.notify("designer_notify_set_object_font", key, vs);
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses "object_font_color" with Color.Empty passed as the fallback. A colour equal to
        /// the current one returns false. The notification sends the colour back in its string
        /// form.
        /// </summary>
        public override bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals || 0 >= vals.Count) return false;

            Dictionary<string, object> val = vals[0];

            if (false == val.ContainsKey("object_font_color")) return false;
            var label = TopLabel as LabelText;
            if (null == label) return false;
            Color oldFontClr = label.TextColor;
            var newFontClr = Color.Empty;
            newFontClr = DesignerColor.SimpleStringParse(newFontClr, val["object_font_color"].ToString());
            if (false == newFontClr.Equals(oldFontClr))
            {
                label.TextColor = newFontClr;
                Changed((int)GoChangedEvent.FontColor, 0, oldFontClr, RectangleF.Empty,
                                    0, newFontClr, RectangleF.Empty);

                List<Dictionary<string, object>> vs = new List<Dictionary<string, object>>();

                Dictionary<string, object> changeVal = new Dictionary<string, object>();
                changeVal.Add("object_font_color", DesignerColor.SimpleString(newFontClr));
                if (notify)
                {
                    vs.Add(changeVal);
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key))
                    {
                        ConnectorInterface.notify("designer_notify_set_object_font_color", key, vs);
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps "lost", "offline" and "online" to indicator states. Any other string maps to LOST.
        /// Changes are made only when the incoming string differs from the current Status string,
        /// and outside the undo manager.
        /// </summary>
        public virtual bool SetDeviceStatus(System.Collections.Generic.Dictionary<string, object> val)
        {
            if (null == val) return false;
            if (false == val.ContainsKey("dev_status")) return false;
            bool ret = true;

            string status = val["dev_status"].ToString();
            DeviceStatusIndicator.STATUS stat = DeviceStatusIndicator.STATUS.LOST;
            if ("lost" == status) stat = DeviceStatusIndicator.STATUS.LOST;
            else if ("offline" == status) stat = DeviceStatusIndicator.STATUS.OFFLINE;
            else if ("online" == status) stat = DeviceStatusIndicator.STATUS.ONLINE;

            if(Status != status)
            {
                if (null != Document)
                    Document.SkipsUndoManager = true;

                // The rectangle's status is cast from the indicator's enum by underlying value, so
                // both enums must keep matching member order.
                ret = m_statusRect.SetStatus((DeviceStatusRectangle.STATUS)stat);
                ret = m_statusIndicator.SetStatus(stat);

                if (null != Document)
                    Document.SkipsUndoManager = false;
            }

            return ret;
        }

        /// <summary>
        /// Records an event with the DeviceStatusUpdate subhint and null values. Undoing or redoing
        /// it runs ChangedValueForStatusUpdate, which marks the device lost.
        /// </summary>
        public bool UpdateStatus()
        {
            Changed((int)DanteDeviceSubHint.DeviceStatusUpdate, 0, null, RectangleF.Empty,
                                        0, null, RectangleF.Empty);
            return true;
        }

        /// <summary>
        /// Collects only direct children of this group that are DanteDeviceInterface nodes. Nested
        /// objects are not searched.
        /// </summary>
        public List<DesignerNode> GetInternalNodes()
        {
            var list = new List<DesignerNode>();
            foreach (var obj in this)
            {
                if (obj is DanteDeviceInterface)
                {
                    list.Add(obj as DanteDeviceInterface);
                }
            }
            return list;
        }

        public bool GetSignalPorts(ref List<Dictionary<string, object>> vals)
        {
            return true;
        }

        /// <summary>
        /// Returns left port 0 of the first interface whose type name contains "DanteIn" and has at
        /// least one left port. Returns null if none matches or that port is not a ProjectPort.
        /// </summary>
        public virtual ProjectPort GetDanteInputPort()
        {
            var internals = GetInternalNodes();
            if (null == internals) return null;

            foreach (var node in internals)
            {
                var inf = node as DanteDeviceInterface;
                if(null != inf)
                {
                    if (inf.ObjectTypeName.Contains("DanteIn") && 0 != inf.LeftPortsCount)
                    {
                        return inf.GetLeftPort(0) as ProjectPort;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns right port 0 of the first interface whose type name contains "DanteOut" and has
        /// at least one right port. Returns null otherwise.
        /// </summary>
        public virtual ProjectPort GetDanteOutputPort()
        {
            var internals = GetInternalNodes();
            if (null == internals) return null;

            foreach (var node in internals)
            {
                var inf = node as DanteDeviceInterface;
                if (null != inf)
                {
                    if (inf.ObjectTypeName.Contains("DanteOut") && 0 != inf.RightPortsCount)
                    {
                        return inf.GetRightPort(0) as ProjectPort;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The base key is filled first. Device UID, database key and type name are added only when
        /// missing, so values set by the base are kept. The base result is returned unchanged.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            bool ret = base.GetNotifyKey(ref key);
            if (false == key.ContainsKey("dev_uniq_id"))  key.Add("dev_uniq_id", DeviceUID);
            if (false == key.ContainsKey("object_db_key"))  key.Add("object_db_key", DatabaseInfo.DatabaseKey);
            if (false == key.ContainsKey("object_type_name"))  key.Add("object_type_name", DeviceTypeName);
            return ret;
        }

        /// <summary>
        /// Builds a single property dictionary. The minimum size runs from the icon's top-left
        /// corner to the minimum bounds' bottom-right corner; for example, an icon at left 100, top
        /// 50 with minimum bounds ending at 300, 200 gives min 200x150. Font entries are then added
        /// by GetFontValue. vals is replaced only on success. Any exception returns false.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerRectangle icon = Icon as DesignerRectangle;
                if (null == icon) return false;

                DBDanteDevice dbInfo = DatabaseInfo as DBDanteDevice;
                if (null == dbInfo) return false;
                DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(DeviceTypeName);
                if (null == typeInfo) return false;

                var minBounds = GetMinimumBounds();
                SizeF minSize = new SizeF ();
                minSize.Width = minBounds.Right - icon.Left;
                minSize.Height = minBounds.Bottom - icon.Top;


                Dictionary<string, object> val = new Dictionary<string, object>
                {
                    //dante device node
                    { "object_label", DanteLabel},
                    { "label_num_max", TopLabel.Maximum },
                    { "label_reg_exp", TopLabel.RegExp },
                    { "object_form_name", typeInfo.Form },
                    //top label
                    { "object_font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
                    //icon
                    { "background_color", DesignerColor.SimpleString(icon.BrushColor) },
                    { "object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor) },
                    { "object_border_color", DesignerColor.SimpleString(icon.PenColor) },
                    { "object_brush_style", icon.BrushStyle.ToString() },
                    { "x", Location.X },
                    { "y", Location.Y },
                    { "width", Size.Width },
                    { "height", Size.Height },
                    { "max_width", MaxWidth},
                    { "max_height", MaxHeight },
                    { "min_width", minSize.Width },
                    { "min_height", minSize.Height },
                    { "object_output_wiring_step", FromEndSegmentLengthStep },
                    { "object_input_wiring_step", ToEndSegmentLengthStep },
                    { "object_hidden_width", HiddenSize .Width },
                    { "object_hidden_height", HiddenSize .Height },
                    { "object_expanded", IsExpanded }
                };

                if (false == GetFontValue(ref val)) return false;

                vals = new List<Dictionary<string, object>>();
                vals.Add(val);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty menu when the view is not a ProjectDrawView. Otherwise it builds the
        /// device menu with the node in Tag. "Open Device" is checked while expanded and runs the
        /// view's expand handler. Cut and Delete are disabled while the device reports "online".
        /// Paste follows the view's CanPaste. Create Device Group follows CanCreateGroup.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerContextMenu cms = new DesignerContextMenu(view);
            if (null == cms) return null;

            ProjectDrawView pv = view as ProjectDrawView;
            if(null == pv) return cms;

            cms = new DesignerContextMenu(view);
            if(null== cms) return cms;
            cms.Tag = this;
            cms.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;


            bool onlyCutFlag = pv.CanPaste();

            var checkImage = SvgReaderInstance.instance().FromSVGIcon("check", Designer.Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem menuOpen = new ToolStripMenuItem("Open Device", IsExpanded ? checkImage : null, pv.OnClickExpand);
            menuOpen.Enabled = true;
            menuOpen.Checked = IsExpanded;
            cms.Items.Add(menuOpen);
            cms.Items.Add(new ToolStripSeparator());

            //cut
            var cutImage = SvgReaderInstance.instance().FromSVGIcon("cut", Designer.Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem menuCut = new ToolStripMenuItem("Cut", cutImage, pv.OnClickCut);
            menuCut.Enabled = "online" != Status ? true : false;
            menuCut.ShortcutKeyDisplayString = "Ctrl+X";
            cms.Items.Add(menuCut);

            //copy
            var copyImage = SvgReaderInstance.instance().FromSVGIcon("copy", Designer.Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem menuCopy = new ToolStripMenuItem("Copy", copyImage, pv.OnClickCopy);
            menuCopy.Enabled = true;
            menuCopy.ShortcutKeyDisplayString = "Ctrl+C";
            cms.Items.Add(menuCopy);

            //paste
            var pasteImage = SvgReaderInstance.instance().FromSVGIcon("paste", Designer.Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem menuPaste = new ToolStripMenuItem("Paste", pasteImage, pv.OnClickPaste);
            menuPaste.Enabled = onlyCutFlag;
            menuPaste.ShortcutKeyDisplayString = "Ctrl+V";
            cms.Items.Add(menuPaste);

            //paste parameter
            ToolStripMenuItem menuPasteParam = new ToolStripMenuItem("Paste Parameters", null, pv.OnClickPasteParameters);
            menuPasteParam.Enabled = false;
            menuPasteParam.ShortcutKeyDisplayString = "Shift+V";
            cms.Items.Add(menuPasteParam);

            cms.Items.Add(new ToolStripSeparator());

            //duplicate
            ToolStripMenuItem menuDuplicate = new ToolStripMenuItem("Duplicate", null, pv.OnClickDuplicate);
            menuDuplicate.Enabled = true;
            menuDuplicate.ShortcutKeyDisplayString = "Ctrl+D";
            cms.Items.Add(menuDuplicate);

            //delete
            ToolStripMenuItem menuDelete = new ToolStripMenuItem("Delete", null, pv.OnClickDelete);
            menuDelete.Enabled = "online" != Status ? true : false;
            cms.Items.Add(menuDelete);

            cms.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem menuCreateGroup = new ToolStripMenuItem("Create Device Group", null, pv.OnClickCreateGroup);
            menuCreateGroup.Enabled = pv.CanCreateGroup();
            cms.Items.Add(menuCreateGroup);

            cms.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem menuFront = new ToolStripMenuItem("Bring to Front", null, pv.OnClickBringToFront);
            menuFront.Enabled = true;
            cms.Items.Add(menuFront);

            ToolStripMenuItem menuBack = new ToolStripMenuItem("Send to Back", null, pv.OnClickSendToBack);
            menuBack.Enabled = true;
            cms.Items.Add(menuBack);

            return cms;
        }
    }
}
