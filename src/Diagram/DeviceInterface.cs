/*
 * A diagram node for an interface part placed inside a device node, whose look and ports come from
 * a database object found by its key through the shared database instance. The icon, top label and
 * left and right ports are built from that object's defaults and device type info, and
 * SetStyleForDatabase writes the current style back. GetProperties and GetNotifyKey report state
 * as string-keyed dictionaries. SetPortLabels applies imported port labels and gathers the ports'
 * pending values into one setData_prm_val request carrying the parent device's id. The user cannot
 * copy, delete or duplicate it through the interface.
 */
using System;
using System.Collections.Generic;

using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Drawing;
using System.Xml.Schema;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Designer.UI;
using Designer.Database;
using Designer.Common;

namespace Designer.Diagram {
    [Serializable()]
    internal class DeviceInterface : DesignerNode {
        #region member variable
        private String m_modelName = String.Empty;
        // DBに紐づくキー
        private String m_dbKey = String.Empty;
        private String m_typeName = String.Empty;
        private String m_interfaceName = String.Empty;
        /// <summary>
        /// Label text applied to the top label each time Initialize(uid) runs.
        /// </summary>
        private String m_defaultLabel = String.Empty;

        /// <summary>
        /// Offset location is only stored and returned by this class.
        /// </summary>
        private PointF m_offsetLocation = new PointF();
        #endregion
        #region property
        public override bool IsSelfContained{get{return true;}}
        public String ObjectTypeName { get { return m_typeName; } }
        public String ObjectLabel
        {
            get
            {
                // Returns an empty string rather than null when there is no top label.
                if (TopLabel == null) return string.Empty;
                return TopLabel.Text;
            }
        }
        public String ModelName { get { return m_modelName; } }
        public String InterfaceName { get { return m_interfaceName; } }
        public PointF OffsetLocation
        {
            get { return m_offsetLocation; }
            set { m_offsetLocation = value; }
        }

        // 紐づくDB
        public override Database.DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(m_dbKey); } }
        /// <summary>
        /// I/F部品が読まれているデバイス部品を返す
        /// </summary>
        public DeviceNode Device{get{ return Parent as DeviceNode; }}
        #endregion

        #region 初期化処理
        /// <summary>
        /// Stores the keys only; Initialize(uid) must still be called to apply the default label
        /// and wiring steps.
        /// </summary>
        public DeviceInterface(String model, String dbKey, String typeName, String interfaceName, String label)
        {
            m_modelName = model;
            m_dbKey = dbKey;
            m_typeName = typeName;
            m_interfaceName = interfaceName;
            m_defaultLabel = label;
        }

        /// <summary>
        /// Leaves every key empty until the six-argument Initialize sets them.
        /// </summary>
        public DeviceInterface()
        {
        }

        /// <summary>
        /// The default label is applied only when a top label exists. The wiring steps are applied
        /// only when the key resolves to a DBDeviceInterface; otherwise the current values stay.
        /// </summary>
        public override void Initialize(String uid) {
            base.Initialize(uid);

            if(TopLabel != null)
            {
                TopLabel.Text = m_defaultLabel;
            }

            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj != null)
            {
                FromEndSegmentLengthStep = dbobj.OutputWiringStep;
                ToEndSegmentLengthStep = dbobj.InputWiringStep;
            }
        }

        public void Initialize(String uid, String model, String dbKey, String typeName, String interfaceName, String label)
        {
            // The keys are stored before Initialize(uid) because it reads DatabaseInfo and the
            // default label. Loading stays true for that whole span and is not reset if Initialize
            // throws.
            this.Loading = true;
            m_modelName = model;
            m_dbKey = dbKey;
            m_typeName = typeName;
            m_interfaceName = interfaceName;
            m_defaultLabel = label;

            Initialize(uid);
            this.Loading = false;
        }
        #endregion

        #region public interfaces
        public override String GetObjectName()
        {
            return "DeviceInterface";
        }

        public override String GetCursorName(GoView view)
        {
            return "SizeAll";
        }

        /// <summary>
        /// Keys already present, for example from the base, are kept. False is returned when the
        /// base fails or the key resolves to no DBDeviceInterface.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<String, object> key)
        {
            if (!base.GetNotifyKey(ref key))
            {
                return false;
            }
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return false;

            if (!key.ContainsKey("object_type_name")) key.Add("object_type_name", m_typeName);
            if (!key.ContainsKey("object_db_key")) key.Add("object_db_key", dbobj.DatabaseKey);

            return true;
        }

        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                // A missing icon, database object or device type info, a failing GetFontValue, or
                // any exception yields false and leaves vals untouched.
                DesignerRectangle icon = this.Icon as DesignerRectangle;
                if (icon == null) return false;

                // ラベル文字列から現在の最小サイズを取得
                RectangleF range = GetMinimumBounds();
                SizeF min_size = new SizeF();
                // Minimum size runs from the icon's top-left corner to the far edges of the
                // minimum bounds; bounds right 150 with icon left 100 give a minimum width of 50.
                min_size.Width = range.Right - icon.Left;
                min_size.Height = range.Bottom - icon.Top;

                Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
                if (dbobj == null) return false;
                Database.DeviceTypeInfo devobj = dbobj.GetDeviceTypeInfo(ObjectTypeName);
                if (devobj == null) return false;

                Dictionary<string, object> val = new Dictionary<string, object>()
                {
                    {"object_form_name",        (object)devobj.Form},          // Form文字列
                    {"object_form_edit",        (object)false},                   // 編集フォームの呼び出しが必要な部品の場合true
                    {"object_label",            (object)ObjectLabel},               // 付加情報ラベル
                    {"object_font_color",       (object)DesignerColor.SimpleString(TopLabel.TextColor)},             // 付加情報ラベルの文字色
                    {"background_color",        (object)DesignerColor.SimpleString(icon.BrushColor)},                // 部品背景色
                    {"object_foreground_color", (object)DesignerColor.SimpleString(icon.BrushForeColor)},           // 部品文字色
                    {"object_border_color",     (object)DesignerColor.SimpleString(icon.PenColor)},                // 部品枠線色
                    {"object_brush_style",      (object)icon.BrushStyle.ToString()},  // 部品背景塗りつぶし種別
                    {"x",                       (object)Location.X},                 // 部品座標X
                    {"y",                       (object)Location.Y},                 // 部品座標Y
                    {"width",                   (object)Size.Width},                        // 部品サイズ幅
                    {"height",                  (object)Size.Height},                        // 部品サイズ高さ
                    {"max_width",               (object)MaxWidth},               // 最大幅
                    {"max_height",              (object)MaxHeight},               // 最大高さ
                    {"min_width",               (object)min_size.Width},               // 最小幅
                    {"min_height",              (object)min_size.Height},               // 最小高さ
                    {"object_output_wiring_step",   (Object)FromEndSegmentLengthStep},  // OUTPUT線の引き出し幅
                    {"object_input_wiring_step",    (Object)ToEndSegmentLengthStep},  // INPUT線の引き出し幅	
                    {"object_editable",         (object)Editable},                   // 利用者による編集可否
                };

                // フォント情報を設定する
                if (!this.GetFontValue(ref val)) return false;

                // vals is replaced with a new one-element list, so any list passed in is
                // discarded.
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
        /// Copies the current font, colors, brush style, wiring steps and icon size into the
        /// database object, the values CreateIcon and CreateTopLabel read. Returns false if that
        /// object or the rectangle icon is missing.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return false;

            DesignerRectangle icon = this.Icon as DesignerRectangle;
            if (icon == null) return false;

            dbobj.FontName = TopLabel.PointFont.Name;
            dbobj.FontSize = TopLabel.PointFont.Size;
            // Each flag is tested separately; a Bold | Italic font sets FontBold and FontItalic
            // true and the other two false.
            dbobj.FontBold = ((TopLabel.PointFont.Style & System.Drawing.FontStyle.Bold) != 0);
            dbobj.FontItalic = ((TopLabel.PointFont.Style & System.Drawing.FontStyle.Italic) != 0);
            dbobj.FontStrikeout = ((TopLabel.PointFont.Style & System.Drawing.FontStyle.Strikeout) != 0);
            dbobj.FontUnderline = ((TopLabel.PointFont.Style & System.Drawing.FontStyle.Underline) != 0);
            dbobj.FontColor = TopLabel.TextColor;
            dbobj.BackColor = icon.BrushColor;
            dbobj.ForeColor = icon.BrushForeColor;
            dbobj.BorderColor = icon.PenColor;
            // Stored by enum name, the form Enum.TryParse in CreateIcon reads back.
            dbobj.BrushStyle = icon.BrushStyle.ToString();
            dbobj.OutputWiringStep = FromEndSegmentLengthStep; 
            dbobj.InputWiringStep = ToEndSegmentLengthStep; 
            dbobj.Width = icon.Size.Width;
            dbobj.Height = icon.Size.Height;
            return true;
        }
        #endregion

        #region DesignerNode member funciton override
        // DesignerNode インタフェースのデフォルトから部品色付きの長方形を作って返す
        protected override GoObject CreateIcon()
        {
            // Returns null when the key resolves to no DBDeviceInterface.
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return null;

            DesignerRectangle icon = new DesignerRectangle();
            if (icon == null) return null;

            // opSelectable設定は上位で変更するので、ここで制御する必要はなし

            icon.Size = new SizeF(dbobj.Width, dbobj.Height);
            GoBrushStyle style;
            // If the stored name does not parse as a GoBrushStyle, the rectangle keeps its own
            // default brush style.
            if (Enum.TryParse(dbobj.BrushStyle, out style))
            {
                icon.BrushStyle = style;
            }
            icon.BrushColor = dbobj.BackColor;
            icon.BrushForeColor = dbobj.ForeColor;
            icon.PenColor = dbobj.BorderColor;

            return icon;
        }
        // DesignerNode インタフェースのデフォルトからラベル付きのラベルを作って返す
        protected override DesignerText CreateTopLabel()
        {
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return null;

            LabelText label = new LabelText();
            if (label == null) return null;
            // Flags are ORed onto Regular, and unit and character set come from the default label
            // font. Both the point-size font and its pixel conversion are kept on the label.
            FontStyle style = FontStyle.Regular;
            if (dbobj.FontBold) style |= FontStyle.Bold;
            if (dbobj.FontItalic) style |= FontStyle.Italic;
            if (dbobj.FontStrikeout) style |= FontStyle.Strikeout;
            if (dbobj.FontUnderline) style |= FontStyle.Underline;
            Font font = new Font(dbobj.FontName, dbobj.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font pixfont;
            Common.FontConvertion.ConvertUnitPt2Pix(font, out pixfont);
            label.PointFont = font;
            label.Font = pixfont;
            label.TextColor = dbobj.FontColor;

            return label;
        }
        // DesignerNode インタフェースのデフォルトからラベル付きの左方のポートを作って返す
        protected override List<DesignerPort> CreateLeftPorts()
        {
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return null;
            // Ports come from the device type info found by this node's type name; either lookup
            // failing gives null rather than an empty list.
            Database.DeviceTypeInfo devobj = dbobj.GetDeviceTypeInfo(ObjectTypeName);
            if (devobj == null) return null;
            return CreatePorts(devobj.LeftPorts);
        }
        // 継承先で必要に応じて実装.右に描画されるポートインスタンスを作成して返す
        protected override List<DesignerPort> CreateRightPorts()
        {
            Database.DBDeviceInterface dbobj = this.DatabaseInfo as Database.DBDeviceInterface;
            if (dbobj == null) return null;
            Database.DeviceTypeInfo devobj = dbobj.GetDeviceTypeInfo(ObjectTypeName);
            if (devobj == null) return null;
            return CreatePorts(devobj.RightPorts);
        }

        #endregion

        #region DeviceNode member funciton
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            // Null entries are skipped and ports for which SetPort fails are left out, so the
            // result can be shorter than dbPorts.
            List<DesignerPort> ports = new List<DesignerPort>();

            foreach (PortInfo dbPortInfo in dbPorts)
            {
                if (dbPortInfo == null) continue;
                ProjectPort outport = new ProjectPort();
                if (outport == null) continue;

                if (SetPort(outport, dbPortInfo, true)) ports.Add(outport);
            }

            return ports;
        }

        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false)
        {
            // Returns false without changing the port when the port, the port info or the port's
            // DBPort is missing.
            if (port == null) return false;
            if (dbPortInfo == null) return false;

            Database.DBPort dbobj = port.DatabaseInfo as Database.DBPort;
            if (dbobj == null) return false;

            port.No = dbPortInfo.No;
            port.Type = dbPortInfo.Type;
            // An empty name falls back to the 1-based port number, so port No 0 gets the tooltip
            // 1.
            if (dbPortInfo.Name == string.Empty)
            {
                port.ToolTipName = (port.No + 1).ToString();
            }
            else
            {
                port.ToolTipName = dbPortInfo.Name;
            }
            if (dbPortInfo.LabelPrmAddress != string.Empty)
            {
                // The monitor parameter address is added only once, however often SetPort runs.
                if (!port.MonitorParameters.Contains(dbPortInfo.LabelPrmAddress))
                {
                    port.MonitorParameters.Add(dbPortInfo.LabelPrmAddress);
                }
            }
            // A zero or negative maximum leaves the port's current LabelNumMax.
            if (0 < dbPortInfo.LabelMaxNum)
            {
                port.LabelNumMax = dbPortInfo.LabelMaxNum;
            }
            port.Size = new SizeF((float)dbobj.Width, (float)dbobj.Height);
            // Label text and colors are set only for newly created ports; existing ports keep
            // their current label text and colors.
            if (isNew)
            {
                port.Label.Text = dbPortInfo.Name;
                port.SetColor(dbobj.BackColor);
                port.Label.TextColor = dbobj.FontColor;
            }

            return true;
        }
        #endregion

        #region DesignerNode member funciton override
        /// <summary>
        /// Places the top label against the icon and does nothing when either is missing.
        /// </summary>
        protected override void LayoutTopLabel()
        {
            if (Icon == null) return;
            if (TopLabel == null) return;
            TopLabel.SetSpotLocation(128, Icon, 32);   // 上部枠線にポートが存在しないことを前提に、外枠からラベル中央下までを考える
        }
        // ラベル文字列から現在の最小サイズを取得
        public override System.Drawing.RectangleF GetMinimumBounds()
        {
            // デフォルトの最小サイズを取得
            RectangleF range = GetBoundsForInObjects();

            // 付属オブジェクトが存在しない、又は非SelfContainedであれば、自身の位置と既定の最小サイズを割り当て
            if (range.IsEmpty)
            {
                range.Location = this.Location;
                range.Size =  DNVAL.TR_OBJECT_MIN_SIZE;
            }

            return range;
        }
        #endregion

        #region IDesignerObject member funciton override
        /// <summary>
        /// Returns null outside a DesignerDrawView. The bundle items are enabled from the view's
        /// current state, and the two duplicate-label items are always disabled and have no
        /// handler.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView doc = view as DesignerDrawView;
            if (doc == null) return null;
            DesignerContextMenu ctxmenu = new DesignerContextMenu(view) { Tag = this, Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT };

            ctxmenu.Items.Add(new ToolStripMenuItem("Bring to Front", null, doc.OnClickBringToFront) { Enabled = true });
            ctxmenu.Items.Add(new ToolStripMenuItem("Send to Back", null, doc.OnClickSendToBack) { Enabled = true });
            ctxmenu.Items.Add(new ToolStripSeparator());
            ctxmenu.Items.Add(new ToolStripMenuItem("Unbundle Wires", null, doc.OnClickUnbundleWires) { Enabled = doc.CanUnbundleWires() });
            ctxmenu.Items.Add(new ToolStripMenuItem("Bundle Wires", null, doc.OnClickBundleWires) { Enabled = doc.CanBundleWires() });
            ctxmenu.Items.Add(new ToolStripSeparator());
            ctxmenu.Items.Add(new ToolStripMenuItem("Duplicate Port Label - to the right", null) { Enabled = false });
            ctxmenu.Items.Add(new ToolStripMenuItem("Duplicate Port Label - to the left", null) { Enabled = false });
            return ctxmenu;
        }
        #endregion

        #region IDesignerNode member funciton implement
        // ユーザインタフェースからコピーを行えないようにする
        public override bool CanCopy()
        {
            return false;
        }
        // ユーザインタフェースから削除を行えないようにする
        public override bool CanDelete()
        {
            return false;
        }
        // ユーザインタフェースから複製を行えないようにする
        public override bool CanDuplicate()
        {
            return false;
        }
        // Paste時に通知を行わない
        public override bool CanPasteParameters()
        {
            return false;
        }
        #endregion

        #region Import対応
        // ポート名称を設定する（主にImport対応で使用する）
        public override bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo)
        {
            // Processing stops at the first entry that is null, lacks port_direction, port_no or
            // port_label, names a direction other than Left or Right, matches no port, or fails to
            // apply. Ports already updated keep their labels, and nothing is sent.
            bool ret = true;
            List<Dictionary<string, object>> sendPendingVals = new List<Dictionary<string, object>>();

            for (int i = 0; i < vals.Count; i++)
            {
                Dictionary<string, object> val = vals[i];
                if (val == null)
                {
                    return false;
                }
                if (!val.ContainsKey("port_direction") || !val.ContainsKey("port_no") || !val.ContainsKey("port_label"))
                {
                    return false;
                }
                string port_direction = val["port_direction"].ToString();
                // int.Parse throws on a port_no that is not an integer, and this method does not
                // catch it.
                int port_no = int.Parse(val["port_no"].ToString());
                ProjectPort pPort = null;

                if (port_direction == "Left")
                {
                    pPort = GetLeftPort(port_no) as ProjectPort;
                }
                else if (port_direction == "Right")
                {
                    pPort = GetRightPort(port_no) as ProjectPort;
                }
                if (pPort == null)
                {
                    return false;
                }

                List<Dictionary<string, object>> tmp_vals = new List<Dictionary<string, object>>();
                tmp_vals.Add(val);
                // Each entry is applied on its own as a one-element list, with notification only
                // for the port whose No equals notifyPortNo.
                ret = pPort.SetPortLabelForSendPending(tmp_vals, (pPort.No == notifyPortNo ? true : false));
                if (!ret)
                {
                    return false;
                }

                if (0 < pPort.SendPendingLabelVal.Count)
                {
                    // The port's pending values are copied before they are cleared, so each port
                    // with pending values adds one dictionary to the batch.
                    sendPendingVals.Add(new Dictionary<string, object>(pPort.SendPendingLabelVal));
                    pPort.ClearSendPendingLabelVal();
                }
            }

            // The result of the send request is stored in ret and returned.
            if (ret && 0 < sendPendingVals.Count)
            {
                // With nothing pending, no request is made and true is returned; otherwise one
                // request carries every collected dictionary, the parent device's id and a fresh
                // GUID.
                Dictionary<string, object> optionVal = new Dictionary<string, object>();
                optionVal.Add("deviceGUID", Device.DeviceUID);
                ret = Connector.ConnectorInterface.request(Common.GuidCreator.NewGuid(), "setData_prm_val", optionVal, sendPendingVals);
            }
            return ret;
        }
        #endregion
    }
}
