/*
 * Represents one Dante interface of a device as a diagram node whose look and ports come from a
 * database record found by m_dbKey. The record supplies the label font, the icon colours and size,
 * and the wiring steps, and the type info for m_typeName supplies the left and right port lists.
 * SetStyleForDatabase writes the node's current style back into that record, and GetProperties
 * exports the same values as one dictionary. SetPortLabels gives label values to the ports,
 * collects each port's pending value and sends all of them in one "setData_prm_val" request. The
 * node refuses copy, delete, duplicate and parameter paste.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// Marked serializable, so the private fields below are carried with the node when it is
    /// serialized.
    /// </summary>
    [Serializable]
    class DanteDeviceInterface : DesignerNode
    {
        /// <summary>
        /// Key passed to DesignerDatabaseInstance on every DatabaseInfo access; if that lookup
        /// gives no DBDanteDeviceInterface, the database-dependent methods below return false or
        /// null.
        /// </summary>
        private string m_dbKey = string.Empty;
        /// <summary>
        /// Type name used by GetDeviceTypeInfo to pick the form name and the port lists, and
        /// written into the notify key.
        /// </summary>
        private string m_typeName = string.Empty;
        private string m_interfaceName = string.Empty;
        /// <summary>
        /// Label text applied to TopLabel during Initialize; nothing else here reads it.
        /// </summary>
        private string m_defaultLabel = string.Empty;
        /// <summary>
        /// Only stored and returned through OffsetLocation; no code in this class uses it for
        /// layout.
        /// </summary>
        private PointF m_offsetLocation = new PointF();

        public override bool IsSelfContained { get { return true; } }

        public string ObjectTypeName { get { return m_typeName; } }

        /// <summary>
        /// Falls back to an empty string when no top label exists yet, so callers never get null.
        /// </summary>
        public string ObjectLabel
        {
            get
            {
                if (TopLabel == null) return string.Empty;
                return TopLabel.Text;
            }
        }
        public string InterfaceName { get { return m_interfaceName; } }

        public PointF OffsetLocation
        {
            get { return m_offsetLocation; }
            set { m_offsetLocation = value; }
        }

        /// <summary>
        /// Not cached: each access does a fresh lookup, which is why the methods below cast it once
        /// into a local.
        /// </summary>
        public override DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(m_dbKey); } }

        /// <summary>
        /// Null when the node's parent is not a DeviceNode; SetPortLabels needs a real parent when
        /// it sends labels.
        /// </summary>
        public DeviceNode Device { get { return this.Parent as DeviceNode; } }

        /// <summary>
        /// Only stores the values; the icon, label and ports are built later from the database
        /// record.
        /// </summary>
        public DanteDeviceInterface(string dbKey, string typeName, string interfaceName, string label)
        {
            this.m_dbKey = dbKey;
            this.m_typeName = typeName;
            this.m_interfaceName = interfaceName;
            this.m_defaultLabel = label;
        }

        /// <summary>
        /// Leaves all fields empty; the five-argument Initialize fills them before the node is
        /// used.
        /// </summary>
        public DanteDeviceInterface()
        {
        }

        /// <summary>
        /// Runs the base initialization first and sets the label text only if a TopLabel exists
        /// afterwards. The record's output step goes to FromEndSegmentLengthStep and its input step
        /// to ToEndSegmentLengthStep, the same pairing SetStyleForDatabase uses in reverse, so a
        /// save and reload keeps both steps.
        /// </summary>
        public override void Initialize(string uid)
        {
            base.Initialize(uid);

            if (TopLabel != null)
            {
                TopLabel.Text = m_defaultLabel;
            }

            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo != null)
            {
                this.FromEndSegmentLengthStep = dbInfo.OutputWiringStep;
                this.ToEndSegmentLengthStep = dbInfo.InputWiringStep;
            }
        }

        /// <summary>
        /// The fields are assigned before Initialize(uid) because that call and DatabaseInfo read
        /// m_dbKey and m_defaultLabel. Loading is true while this runs; an exception from
        /// Initialize leaves it true.
        /// </summary>
        public void Initialize(string uid, string dbKey, string typeName, string interfaceName, string label)
        {
            this.Loading = true;
            this.m_dbKey = dbKey;
            this.m_typeName = typeName;
            this.m_interfaceName = interfaceName;
            this.m_defaultLabel = label;
            this.Initialize(uid);
            this.Loading = false;
        }

        public override string GetObjectName()
        {
            return "DanteDeviceInterface";
        }

        public override string GetCursorName(GoView view)
        {
            return "SizeAll";
        }

        /// <summary>
        /// Returns false if the base key fails or the record is missing, though the base may
        /// already have filled part of key. The type name and database key are added only when
        /// absent, so values already in key are kept.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            if (base.GetNotifyKey(ref key) == false)
            {
                return false;
            }
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return false;
            }

            if (key.ContainsKey("object_type_name") == false)
            {
                key.Add("object_type_name", m_typeName);
            }

            // DB Key
            if (key.ContainsKey("object_db_key") == false)
            {
                key.Add("object_db_key", dbInfo.DatabaseKey);
            }

            return true;
        }
        /// <summary>
        /// Any exception gives false with vals unchanged; on success vals is replaced by a new list
        /// holding one dictionary.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerRectangle rect = Icon as DesignerRectangle;
                if (rect == null)
                {
                    return false;
                }

                // The minimum size runs from the icon's top-left to the far corner of the minimum
                // bounds; for an icon at (10,20) with bounds right 110 and bottom 70 it is 100 x
                // 50.
                RectangleF outerRect = GetMinimumBounds();
                SizeF minSize = new SizeF();
                minSize.Width = outerRect.Right - rect.Left;
                minSize.Height = outerRect.Bottom - rect.Top;

                DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
                if (dbInfo == null)
                {
                    return false;
                }

                // The form name comes from the type info for this node's type; an unknown type
                // gives false.
                DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(ObjectTypeName);
                if (typeInfo == null)
                {
                    return false;
                }

                Dictionary<string, object> val = new Dictionary<string, object>() {
                        {"object_form_name",  typeInfo.Form},
                        {"object_form_edit",  false},
                        {"object_label", ObjectLabel},
                        {"object_font_color", DesignerColor.SimpleString(this.TopLabel.TextColor)},
                        {"background_color", DesignerColor.SimpleString(rect.BrushColor)},
                        {"object_foreground_color",DesignerColor.SimpleString(rect.BrushForeColor)},
                        {"object_border_color", DesignerColor.SimpleString(rect.PenColor)},
                        {"object_brush_style", rect.BrushStyle.ToString()},
                        {"x", Location.X},
                        {"y", Location.Y},
                        {"width", Size.Width},
                        {"height", Size.Height},
                        {"max_width", MaxWidth},
                        {"max_height", MaxHeight},
                        {"min_width", minSize.Width},
                        {"min_height", minSize.Height},
                        {"object_output_wiring_step", FromEndSegmentLengthStep},
                        {"object_input_wiring_step", ToEndSegmentLengthStep},
                        {"object_editable", Editable}
                    };
                // GetFontValue adds the font entries to val; if it fails, the method returns
                // before vals is touched.
                if (GetFontValue(ref val) == false)
                {
                    return false;
                }

                vals = new System.Collections.Generic.List<Dictionary<string, object>>();
                vals.Add(val);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Copies the current label font, icon colours, brush style, wiring steps and icon size
        /// into the database record. The font style is split into four flags, and CreateTopLabel
        /// and CreateIcon read the same fields back.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return false;
            }
            DesignerRectangle rect = Icon as DesignerRectangle;
            if (rect == null)
            {
                return false;
            }

            //フォント名
            dbInfo.FontName = TopLabel.PointFont.Name;
            //フォントサイズ
            dbInfo.FontSize = TopLabel.PointFont.Size;
            // フォントスタイル Bold,Itaric,Strikeout,Underline
            dbInfo.FontBold = (this.TopLabel.PointFont.Style & FontStyle.Bold) != 0;
            dbInfo.FontItalic = (this.TopLabel.PointFont.Style & FontStyle.Italic) != 0;
            dbInfo.FontStrikeout = (this.TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
            dbInfo.FontUnderline = (this.TopLabel.PointFont.Style & FontStyle.Underline) != 0;
            //フォント色
            dbInfo.FontColor = this.TopLabel.TextColor;
            //背景色
            dbInfo.BackColor = rect.BrushColor;
            //前景色
            dbInfo.ForeColor = rect.BrushForeColor;
            //枠線色
            dbInfo.BorderColor = rect.PenColor;
            //アイコン描画形式
            dbInfo.BrushStyle = rect.BrushStyle.ToString();
            //出力側配線ステップ
            dbInfo.OutputWiringStep = this.FromEndSegmentLengthStep;
            //入力側配線ステップ
            dbInfo.InputWiringStep = this.ToEndSegmentLengthStep;
            // The saved size is the icon rectangle's size, not the whole node's size.
            dbInfo.Width = rect.Size.Width;
            dbInfo.Height = rect.Size.Height;

            return true;
        }

        /// <summary>
        /// Builds the icon from the record's size, colours and brush style; null when the record is
        /// missing.
        /// </summary>
        protected override GoObject CreateIcon()
        {
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return null;
            }
            DesignerRectangle iconRect = new DesignerRectangle();
            if (iconRect == null)
            {
                return null;
            }

            iconRect.Size = new SizeF(dbInfo.Width, dbInfo.Height);
            //描画スタイル
            Northwoods.Go.GoBrushStyle style;
            // The brush style is stored as the enum's name; if it cannot be parsed, the rectangle
            // keeps its own default style.
            if (Enum.TryParse(dbInfo.BrushStyle, out style))
            {
                iconRect.BrushStyle = style;
            }
            //背景色
            iconRect.BrushColor = dbInfo.BackColor;
            //前景色
            iconRect.BrushForeColor = dbInfo.ForeColor;
            //枠線色
            iconRect.PenColor = dbInfo.BorderColor;

            return iconRect;
        }

        /// <summary>
        /// Builds the label font from the record's name, size and style flags, while unit,
        /// character set and vertical flag come from the default label font. For example, bold and
        /// underline flags give FontStyle.Bold | FontStyle.Underline.
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return null;
            }

            LabelText text = new LabelText();
            if (text == null)
            {
                return null;
            }

            FontStyle style = FontStyle.Regular;
            if (dbInfo.FontBold) style |= FontStyle.Bold;
            if (dbInfo.FontItalic) style |= FontStyle.Italic;
            if (dbInfo.FontStrikeout) style |= FontStyle.Strikeout;
            if (dbInfo.FontUnderline) style |= FontStyle.Underline;

            Font pointFont = new Font(dbInfo.FontName,
                                      dbInfo.FontSize,
                                      style,
                                      DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                                      DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                                      DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font pixFont;
            // The label keeps both fonts: the point font is what SetStyleForDatabase saves, and
            // the pixel font is what is drawn.
            FontConvertion.ConvertUnitPt2Pix(pointFont, out pixFont);
            text.PointFont = pointFont;
            text.Font = pixFont;

            text.TextColor = dbInfo.FontColor;

            return text;
        }

        /// <summary>
        /// Null when the record or the type info is missing; otherwise the ports come from the
        /// type's left port list.
        /// </summary>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return null;
            }

            DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(ObjectTypeName);
            if (typeInfo == null)
            {
                return null;
            }

            return CreatePorts(typeInfo.LeftPorts);
        }
        /// <summary>
        /// Same as CreateLeftPorts, but for the type's right port list.
        /// </summary>
        protected override List<DesignerPort> CreateRightPorts()
        {
            DBDanteDeviceInterface dbInfo = DatabaseInfo as DBDanteDeviceInterface;
            if (dbInfo == null)
            {
                return null;
            }

            DeviceTypeInfo typeInfo = dbInfo.GetDeviceTypeInfo(ObjectTypeName);
            if (typeInfo == null)
            {
                return null;
            }

            return CreatePorts(typeInfo.RightPorts);
        }

        /// <summary>
        /// Null entries are skipped and ports for which SetPort fails are dropped, so the result
        /// can be shorter than dbPorts and a list index need not equal the port's No.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            List<DesignerPort> ports = new List<DesignerPort>();
            foreach (var info in dbPorts)
            {
                if (info == null) continue;
                ProjectPort port = new ProjectPort();
                if (port != null)
                {
                    if (SetPort(port, info, isNew: true) == true)
                    {
                        ports.Add(port);
                    }
                }
            }
            return ports;
        }

        /// <summary>
        /// Copies number, type, tooltip, monitored parameter, label limit and size from the port
        /// data. Returns false with the port unchanged if either argument is null or the port has
        /// no DBPort record. Label text and colours are set only when isNew is true, so a port that
        /// already exists keeps them.
        /// </summary>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew=false)
        {
            if (port == null || dbPortInfo == null) return false;

            DBPort dbPort = port.DatabaseInfo as DBPort;
            if (dbPort == null) return false;

            port.No = dbPortInfo.No;
            port.Type = dbPortInfo.Type;
            // An unnamed database port gets its one-based number as tooltip: No 0 shows "1".
            if (dbPort.Name == string.Empty)
            {
                port.ToolTipName = (port.No + 1).ToString();
            }
            else
            {
                port.ToolTipName = dbPort.Name;
            }

            // The label parameter address is added only once, so repeated calls don't make
            // duplicate entries.
            if (dbPortInfo.LabelPrmAddress != string.Empty &&
                 port.MonitorParameters.Contains(dbPortInfo.LabelPrmAddress) == false)
            {
                port.MonitorParameters.Add(dbPortInfo.LabelPrmAddress);
            }


            // Only a positive maximum replaces the port's label limit; zero or less keeps the
            // current one.
            if (0 < dbPortInfo.LabelMaxNum)
            {
                port.LabelNumMax = dbPortInfo.LabelMaxNum;
            }

            port.Size = new SizeF(dbPort.Width, dbPort.Height);

            if (isNew == true)
            {
                port.Label.Text = dbPortInfo.Name;
                port.SetColor(dbPort.BackColor);
                port.Label.TextColor = dbPort.FontColor;
            }

            return true;
        }

        protected override void LayoutTopLabel()
        {
            if (Icon == null) return;
            if (TopLabel == null) return;

            // Puts the label's bottom centre on the icon's top centre, so the label sits just
            // above the icon.
            TopLabel.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.TopCenter);
        }

        /// <summary>
        /// If the contained objects give empty bounds, falls back to DNVAL.TR_OBJECT_MIN_SIZE at
        /// the node's location.
        /// </summary>
        public override RectangleF GetMinimumBounds()
        {
            RectangleF r = this.GetBoundsForInObjects();
            if (r.IsEmpty)
            {
                r.Location = this.Location;
                r.Size = DNVAL.TR_OBJECT_MIN_SIZE;
            }
            return r;
        }

        /// <summary>
        /// Only a DesignerDrawView gets a menu. Tag holds this node for the handlers; only the
        /// front/back items have handlers, and the others are added disabled.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView drawView = view as DesignerDrawView;
            if (drawView == null) { return null; }

            DesignerContextMenu menu = new DesignerContextMenu(view);
            menu.Tag = this;
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            ToolStripMenuItem menuItem = new ToolStripMenuItem("Bring to Front", null, new EventHandler(drawView.OnClickBringToFront));
            menuItem.Enabled = true;
            menu.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("Send to Back", null, new EventHandler(drawView.OnClickSendToBack));
            menuItem.Enabled = true;
            menu.Items.Add(menuItem);

            menu.Items.Add(new ToolStripSeparator());

            menuItem = new ToolStripMenuItem("Unbundle Wires", null);
            menuItem.Enabled = false;
            menu.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("Bundle Wires", null);
            menuItem.Enabled = false;
            menu.Items.Add(menuItem);

            menu.Items.Add(new ToolStripSeparator());

            menuItem = new ToolStripMenuItem("Duplicate Port Label - to the right", null);
            menuItem.Enabled = false;
            menu.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem("Duplicate Port Label - to the left", null);
            menuItem.Enabled = false;
            menu.Items.Add(menuItem);
            return menu;
        }

        /// <summary>
        /// Together with the three methods below, stops the node from being copied, deleted,
        /// duplicated or given pasted parameters.
        /// </summary>
        public override bool CanCopy()
        {
            return false;
        }
        public override bool CanDelete()
        {
            return false;
        }
        public override bool CanDuplicate()
        {
            return false;
        }
        public override bool CanPasteParameters()
        {
            return false;
        }
        /// <summary>
        /// Each entry needs port_direction ("Left" or "Right"), port_no and port_label. A null
        /// entry, missing key, other direction or unknown port returns false at once, after earlier
        /// ports were updated and with nothing sent. int.Parse throws on a non-numeric port_no and
        /// nothing here catches it.
        /// </summary>
        public override bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo)
        {
            bool result = true;
            List<Dictionary<string, object>> labels = new List<Dictionary<string, object>>();
            for (int i = 0; i < vals.Count; i++)
            {
                Dictionary<string, object> val = vals[i];
                if (val == null) { return false; }
                if (val.ContainsKey("port_direction") == false ||
                    val.ContainsKey("port_no") == false ||
                    val.ContainsKey("port_label") == false)
                {
                    return false;
                }

                string toPortDirection = val["port_direction"].ToString();
                int toPortNo = int.Parse(val["port_no"].ToString());

                // ポートNoからポートを取得
                ProjectPort toPort = null;
                if (toPortDirection == "Left")
                {
                    toPort = GetLeftPort(toPortNo) as ProjectPort;
                }
                else if (toPortDirection == "Right")
                {
                    toPort = GetRightPort(toPortNo) as ProjectPort;
                }
                if (toPort == null) { return false; }

                // ラベルの値をDispポートに設定して送信保留中の値を取得する
                List<Dictionary<string, object>> v = new List<Dictionary<string, object>>();
                v.Add(val);
                // The notify flag is true only for the port whose No equals notifyPortNo.
                result = toPort.SetPortLabelForSendPending(v, (toPort.No == notifyPortNo) ? true : false);
                if (result == false)
                {
                    return false;
                }

                // Dispポートで送信保留中のラベル値がある場合は、リストに格納する
                if (0 < toPort.SendPendingLabelVal.Count)
                {
                    // Takes a copy before the port's pending value is cleared, so the collected
                    // entry stays intact.
                    Dictionary<string, object> pendingLabel = new Dictionary<string, object>(toPort.SendPendingLabelVal);
                    labels.Add(pendingLabel);
                    toPort.ClearSendPendingLabelVal();
                }
            }

            // A request is sent only when at least one port produced a pending value; otherwise
            // the result of the last port update is returned.
            if (result && 0 < labels.Count)
            {
                // 生成したラベル設定パケットを送信
                Dictionary<string, object> param = new Dictionary<string, object>();
                // All pending labels go out in one request addressed by the parent device's UID,
                // with a fresh GUID as request id.
                param.Add("deviceGUID", Device.DeviceUID);

                // The request's result goes into result and is returned.
                result = ConnectorInterface.request(Common.GuidCreator.NewGuid(),
                                                             "setData_prm_val",
                                                             param, labels);
            }
            return result;
        }
    }
}
