/*
 * Shows a networked device on the diagram as a collapsible group: a box icon with a top label, a
 * hexadecimal unit ID label, a status indicator and overlay rectangles, plus ports and nested
 * interface nodes. All of these are built from the DBDevice entry found through the model's series
 * name. Initialize must run after construction. Notifications for status, alert, parameter and
 * mute update the visuals with the undo manager suspended. Font and font-color edits raise Changed
 * so that ChangeValue can replay them. The class also keeps a linked chain of DCP nodes, an
 * identify blink driven by a WinForms timer, peripheral highlighting and the right-click menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// The fields hold identity only until Initialize runs. After that, UnitID and DeviceLabel are
    /// read back from the label objects, so those labels become the values that count.
    /// </summary>
    [Serializable]
    class DeviceNode : DesignerGroup, IPortGroupNode, IDanteDevice
    {
        #region Const, Field

        /// <summary>
        /// Returned as both UniqueID and DeviceUID and used as the key in every connector request
        /// and notify call. _SetDeviceUID replaces it, but registrations already made in
        /// ProjectDocument under the old value stay as they are.
        /// </summary>
        private string m_deviceUID = string.Empty;

        /// <summary>
        /// Only meaningful until Initialize creates the unit ID label. From then on UnitID parses
        /// the label text, so a later change has to go through _SetUnitID to keep the field and the
        /// label in step.
        /// </summary>
        private int m_unitID = 0;
        private string m_modelName = string.Empty;
        /// <summary>
        /// Copied into TopLabel once during Initialize. Later edits to the label are not written
        /// back here.
        /// </summary>
        private string m_defaultLabel = string.Empty;

        /// <summary>
        /// Shows the unit ID in hexadecimal with at least two digits (10 becomes "0A", 300 becomes
        /// "12C"). SetFont, SetFontColor and the font undo path apply the same font and color to it
        /// as to TopLabel.
        /// </summary>
        private DesignerText m_unitIDLabel = null;
        private GoRectangle m_blinkRect = null;
        /// <summary>
        /// Counts how many times the blink rectangle has been hidden in the current identify run.
        /// The tick handler stops once this reaches 7, and OnSingleClick sets it to 7 to end the
        /// run on the next tick.
        /// </summary>
        private int m_blinkCount = 0;
        private DeviceStatusRectangle m_statusRect = null;
        /// <summary>
        /// The status rectangle and the indicator are always set together. The Status property
        /// reads only the indicator, so the indicator must exist before Status, CanDeviceMute or
        /// the context menu are used.
        /// </summary>
        private DeviceStatusIndicator m_statusIndicator = null;
        private GoRectangle m_peripheralHighlightRect = null;
        /// <summary>
        /// The highlight rectangle and its badge start hidden and are shown only through
        /// SetPeripheralHighlight. LayoutChildren places them around the group's full bounds.
        /// </summary>
        private TextBadge m_peripheralHighlightLabel = null;

        /// <summary>
        /// Written only by NotifyDeviceMuteChanged. It is read through DeviceMute, which also
        /// requires the model to support device mute.
        /// </summary>
        private bool m_mute = false;

        /// <summary>
        /// An address-to-value store that GetParameterAddress, GetParameterValue and
        /// SetParameterValue search linearly. SetParameterValue updates entries that already exist
        /// and never adds new ones.
        /// </summary>
        private List<ParameterInfo> m_parameters = new List<ParameterInfo>();

        /// <summary>
        /// Non-null only while an identify blink is running. StartIdentifyBlinking creates and
        /// starts it, and the tick handler stops and disposes it and sets it back to null.
        /// </summary>
        System.Windows.Forms.Timer m_timer = null;

        /// <summary>
        /// DEVICE_STATUS_UPDATE is the sub-hint that UpdateStatus raises through Changed and that
        /// ChangeValue routes to ChangedValueForStatusUpdate.
        /// </summary>
        protected enum DeviceSubHint
        {
            SubHintStart = 10015,

            DEVICE_STATUS_UPDATE = 10016,
        }

        #endregion

        #region Override property

        /// <summary>
        /// 固有IDを取得する
        /// </summary>
        public override string UniqueID { get { return DeviceUID; } }

        #endregion

        #region Class property

        /// <summary>
        /// DeviceUIDを取得する
        /// </summary>
        public string DeviceUID { get { return m_deviceUID; } }

        /// <summary>
        /// Unit IDを取得する
        /// </summary>
        public int UnitID
        {
            get
            {
                if (m_unitIDLabel == null)
                {
                    return m_unitID;
                }
                // Base 16 reverses the "X2" formatting used when the label is written, so a label
                // of "1F" yields 31. Label text that is not valid hexadecimal makes
                // Convert.ToInt32 throw.
                return Convert.ToInt32(m_unitIDLabel.Text, 16);
            }
        }

        /// <summary>
        /// Model名を取得する
        /// </summary>
        public string ModelName { get { return m_modelName; } }

        public string DeviceLabel
        {
            get
            {
                // Returns an empty string rather than null when the base class has not created a
                // top label.
                if (TopLabel == null)
                {
                    return string.Empty;
                }
                return TopLabel.Text;
            }
        }

        public string Status
        {
            get
            {
                // Maps the indicator's state to the lowercase strings compared throughout this
                // class. Any other state yields an empty string, which matches neither "online"
                // nor "lost", so Cut, Delete and Identify all stay enabled for it.
                if (m_statusIndicator.Status == DeviceStatusIndicator.STATUS.LOST)
                    return "lost";
                else if (m_statusIndicator.Status == DeviceStatusIndicator.STATUS.OFFLINE)
                    return "offline";
                else if (m_statusIndicator.Status == DeviceStatusIndicator.STATUS.ONLINE)
                    return "online";
                return "";
            }
        }

        /// <summary>
        /// xml name (Stereo-Bidirectional-codec-AD)
        /// </summary>
        public string SeriesName
        {
            get
            {
                // Returns an empty string when the device description reader is unavailable or has
                // no series for ModelName. That empty result then turns the DatabaseInfo key into
                // just "Device:".
                Common.DevDescReader devDesc = Common.DevDescReaderInstance.instance();

                if (devDesc == null)
                {
                    return string.Empty;
                }

                string series = string.Empty;
                if (!devDesc.GetDevDescForSeries(ref series, ModelName))
                {
                    return string.Empty;
                }
                return series;
            }
        }

        public override Database.DBObject DatabaseInfo
        {
            get
            {
                // Looked up again on every access. When the series is unknown, the lookup uses
                // "Device:" alone, and callers that cast the result to DBDevice receive null and
                // skip their styling or ports.
                return Database.DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + SeriesName);
            }
        }

        /// <summary>
        /// 縮小できる？
        /// </summary>
        public  override bool Collapsible { get { return true; } set { ;} }

        /// <summary>
        /// UnitIDラベル
        /// </summary>
        public virtual DesignerText UnitIDLabel { get { return m_unitIDLabel; } }

        /// <summary>
        /// 単独
        /// </summary>
        public override bool IsSelfContained { get { return true; } }

        /// <summary>
        /// タイマーコントロールレベルのオブジェクトか？
        /// </summary>
        public override bool IsTopObject { get { return true; } }
 
        /// <summary>
        /// Danteのサポート・非サポートを取得する
        /// </summary>
        public virtual bool IsSupportedForDante
        {
            get {
                // Each call rebuilds the list from the device description reader. The result is
                // true only when the model's interface IO list contains the exact entry "Dante".
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForInterfaceIO(ref list, ModelName);
                if (list.Contains("Dante"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// SPライブラリ処理のサポート・非サポートを取得する
        /// </summary>
        public virtual bool IsSupportedForSPLibrary
        {
            get
            {
                // Reads the model's function list again on every call and looks for the exact name
                // "SpeakerProcessorLibrary". The following Is* properties work the same way with
                // their own function names.
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForFunctions(ref list, ModelName);
                if (list.Contains("SpeakerProcessorLibrary"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// ゾーン処理のサポート・非サポートを取得する
        /// </summary>
        public virtual bool IsSupportedForZone
        {
            get
            {
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForFunctions(ref list, ModelName);
                if (list.Contains("Zone"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 装置ミュートのサポート・非サポートを取得する
        /// </summary>
        public virtual bool IsSupportedForDeviceMute
        {
            get
            {
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForFunctions(ref list, ModelName);
                if (list.Contains("DeviceMute"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// ペリフェラル処理のサポート・非サポートを取得する
        /// </summary>
        public virtual bool IsSupportedForPeripheral
        {
            get
            {
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForFunctions(ref list, ModelName);
                // Peripheral support is keyed on the function name "ADECIA" in the model's
                // function list.
                if (list.Contains("ADECIA"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// デバイスミュートの状態を取得する
        /// </summary>
        public bool DeviceMute
        {
            get
            {
                // A stored mute of true is reported as false when the model lacks DeviceMute
                // support. The context menu's check mark follows this result.
                if (IsSupportedForDeviceMute)
                {
                    if (m_mute)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public override bool Loading
        {
            get
            {
                // Passes straight through to the base class. The four-argument Initialize sets
                // this flag so that the interface-building step is skipped.
                return base.Loading;
            }
            set
            {
                base.Loading = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="devUID"></param>
        /// <param name="unitID"></param>
        /// <param name="model"></param>
        /// <param name="label"></param>
        public DeviceNode(string devUID , int unitID , string model , string label)
        {
            // Only stores identity; no visual objects exist until Initialize(string) is called.
            // The parameterless constructor leaves the UID, model and label empty and the unit ID
            // at 0.
            m_deviceUID = devUID;
            m_unitID = unitID;
            m_modelName = model;
            m_defaultLabel = label;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceNode()
        {

        }
        #endregion

        #region Virtual object function

        /// <summary>
        /// オブジェクトを初期化する
        /// </summary>
        /// <param name="uid">対象位置</param>
        public override void Initialize(string uid)
        {

         
            // Initializing stays true from here until the last line. That span covers the base
            // build, the decorations and both connector requests.
            Initializing = true;
       
            //親クラスの初期化
            base.Initialize(uid);

            // TopLabel is created by base.Initialize, so the default label can only be applied
            // after that call.
            if (null != TopLabel)
            {
                TopLabel.Text = m_defaultLabel;
            }

            //UnitIDラベルを作成する
            m_unitIDLabel = CreateUnitIDLabel();
            // The label gets the "X2" hex form of m_unitID, and from then on UnitID reads its
            // value back from this text.
            if (m_unitIDLabel != null)
            {
                m_unitIDLabel.Text = m_unitID.ToString("X2");
                this.Add(m_unitIDLabel);
            }

            //ステータス表示を作成する
            m_statusIndicator = CreateStatusIndicator();
            if (m_statusIndicator != null)
            {
                this.Add(m_statusIndicator);
            }

            //ステータス表示用の長方形を作成する
            m_statusRect = CreateStatusRect();
            if (m_statusRect != null)
            {
                // The overlays are stacked by inserting each one right after Icon. That pushes
                // earlier insertions further back in the group's child order.
                this.InsertAfter(Icon, m_statusRect);
            }

            // ペリフェラル強調用長方形を作成
            m_peripheralHighlightRect = CreatePeripheralHighlightRect();
            if (null != m_peripheralHighlightRect)
            {
                this.InsertAfter(Icon, m_peripheralHighlightRect);
            }

            // ペリフェラル強調用ラベルを作成
            m_peripheralHighlightLabel = CreatePeripheralHighlightLabel();
            if (null != m_peripheralHighlightLabel)
            {
                // The badge is placed right after the highlight rectangle, so the two stay next to
                // each other in the child order.
                this.InsertAfter(m_peripheralHighlightRect, m_peripheralHighlightLabel);
            }
            
            // 点滅動作用長方形を作成
            m_blinkRect = CreateBlinkRect();
            if (null != m_blinkRect)
            {
                // After this insertion the child order is Icon, blink rectangle, highlight
                // rectangle, highlight badge, status rectangle. Changing the order of these steps
                // changes that stacking.
                this.InsertAfter(Icon, m_blinkRect);
            }

            // Interfaces are built only when Loading is false. On the four-argument Initialize
            // path no interfaces are added, and the collapse button is left as it is.
            if (Loading == false)
            {
                //インターフェイスを作成する
                List<DeviceInterface> interfaces = CreateInterfaces();
                //インターフェイスをDeviceNodeに追加する
                if (0 < interfaces.Count)
                {
                    foreach (DeviceInterface objectInterface in interfaces)
                    {
                        this.Add(objectInterface);
                    }
                }
                else
                {
                    // With no interfaces there is nothing to expand, so the button is hidden.
                    // GetContextMenuStrip then disables "Open Device" because it checks this
                    // button's visibility.
                    CollapsibleButton.Visible = false;
                }
            }

            //デバイス情報によりスタイルをセットする
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            // When the database entry is found, link end-segment steps and the top label's maximum
            // length come from it. Otherwise the base defaults stay in place.
            if (dev != null)
            {
                //ポートの長さステップ
                FromEndSegmentLengthStep = dev.OutputWiringStep;
                ToEndSegmentLengthStep = dev.InputWiringStep;

                //ラベルの最大文字数（ユニットIDの2文字を減らす）
                TopLabel.Maximum = dev.LabelMaxNum;
            }

            //表示・非表示設定　デフォルトは「無し」
            SetExpand(false);

            //get parameter for device interface input port
            List<Dictionary<String, Object>> listID12 = new List<Dictionary<string, object>>();
            // Collects the first monitor parameter address of every port on every child interface.
            // Ports without a non-empty first address are left out.
            foreach (GoObject obj in this)
            {
                DeviceInterface intf = obj as DeviceInterface;
                if (intf != null)
                {
                    foreach (IGoPort portObj in intf.Ports)
                    {
                        Port port = portObj as Port;
                        // Only MonitorParameters[0] is requested. Any further addresses a port
                        // holds are not included in the value request.
                        if (port != null && port.MonitorParameters != null && 0 < port.MonitorParameters.Count && port.MonitorParameters[0] != string.Empty)
                        {
                            Dictionary<String, Object> valsID12 = new Dictionary<string, object>();
                            valsID12.Add("prmAddr", port.MonitorParameters[0]);
                            listID12.Add(valsID12);
                        }
                    }
                }
            }
            //このDeviceNodeのデバイスミュートのサポートがなければパフォーマンス向上のためこのDeviceNodeのデバイスミュートの状態取得要求をしない。
            if (IsSupportedForDeviceMute)
            {
                // The mute request carries the device GUID and also receives the same parameter
                // list built above.
                Dictionary<String, Object> valsID17 = new Dictionary<string, object>();
                valsID17.Add("deviceGUID", DeviceUID);
                Connector.ConnectorInterface.request(Common.GuidCreator.NewGuid(), "get_dev_mute", valsID17, listID12);
            }

            if (0 < listID12.Count)
            {
                // Skipped when no port has a monitored address, so a device without labelled ports
                // sends no value request at all.
                Dictionary<String, Object> valsID18 = new Dictionary<string, object>();
                valsID18.Add("deviceGUID", DeviceUID);
                Connector.ConnectorInterface.request(Common.GuidCreator.NewGuid(), "getData_prm_val", valsID18, listID12);
            }

            Initializing = false;
        }

        /// <summary>
        /// オブジェクトを初期化する
        /// </summary>
        /// <param name="uid">対象位置</param>
        /// <param name="unitID">ユニットID</param>
        /// <param name="model">モデル名</param>
        /// <param name="label">ラベルテキスト</param>
        public void Initialize(string uid , int unitID , string model , string label)
        {
            // Loading is set around the whole build so that Initialize(uid) skips
            // CreateInterfaces, and it is cleared again afterwards.
            Loading = true;

            //各パラメータ値をセットする
            m_deviceUID = uid;
            m_unitID = unitID;
            m_modelName = model;
            m_defaultLabel = label;

            //オブジェクトを初期化する
            Initialize(uid);

            Loading = false;
        }

        /// <summary>
        /// オブジェクトを再配置する
        /// </summary>
        /// <returns>成否</returns>
        public override bool InitializeLayout()
        {
            // Returns false without moving anything while the group is not yet in a document.
            if (null == Document) { return false; } 
            //インターフェイスを配置する
            foreach (GoObject obj in GetTypeMatchObjects(this, typeof(DeviceInterface)))
            {
                DeviceInterface intf = obj as DeviceInterface;
                if (intf != null)
                {
                    // Each interface is placed at the icon's top-left plus its database offset.
                    // For example, an icon at (100, 50) with an offset of (10, 40) puts the
                    // interface at (110, 90).
                    intf.Location = new PointF(Icon.Location.X + intf.OffsetLocation.X , Icon.Location.Y + intf.OffsetLocation.Y);
                    intf.LayoutChildren(null);
                }
            }

            return true;
        }

        /// <summary>
        /// データベースをスタイル情報にセットする
        /// </summary>
        /// <returns>成否</returns>
        public override bool SetStyleForDatabase()
        {
            // Copies the current appearance into this series' DBDevice entry. CreateIcon,
            // CreateTopLabel, CreateUnitIDLabel and the overlay factories read that entry when
            // nodes are built.
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null) { return false; }

            DesignerRectangle rectangle = Icon as DesignerRectangle;
            if (rectangle == null) { return false; }

            //データベースへ書き込み
            dev.FontName = TopLabel.PointFont.Name;
            dev.FontSize = TopLabel.PointFont.Size;
            // The style flags are tested one by one, so a Bold and Italic font stores true for
            // both and false for the others.
            dev.FontBold = (TopLabel.PointFont.Style & FontStyle.Bold) != 0;
            dev.FontItalic = (TopLabel.PointFont.Style & FontStyle.Italic) != 0;
            dev.FontStrikeout = (TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
            dev.FontUnderline = (TopLabel.PointFont.Style & FontStyle.Underline) != 0;
            dev.FontColor = TopLabel.TextColor;
            dev.BackColor = rectangle.BrushColor;
            dev.ForeColor = rectangle.BrushForeColor;
            dev.BorderColor = rectangle.PenColor;
            // The brush style is stored as its enum name, and CreateIcon parses it back with
            // Enum.TryParse.
            dev.BrushStyle = rectangle.BrushStyle.ToString();
            dev.OutputWiringStep = this.FromEndSegmentLengthStep;
            dev.InputWiringStep = this.ToEndSegmentLengthStep;
            dev.Width = rectangle.Size.Width;
            dev.Height = rectangle.Size.Height;
            dev.HiddenWidth = this.HiddenSize.Width;
            dev.HiddenHeight = this.HiddenSize.Height;
            dev.Expanded = this.IsExpanded;

            return true;
        }

        /// <summary>
        /// オブジェクト名を取得する
        /// 各オブジェクト名
        /// </summary>
        public override string GetObjectName()
        {
            // The model name serves as the object name, so two devices of the same model report
            // the same name.
            return ModelName;
        }

        /// <summary>
        /// オブジェクトの追加可能状態
        /// </summary>
        /// <returns>オブジェクト追加の可不可</returns>
        public  override bool CanInsertChildObject()
        {
            // Always false, so no objects can be inserted into a device group.
            return false;
        }

        /// <summary>
        /// パラメータの貼り付け対応
        /// </summary>
        /// <returns>対応の可不可</returns>
        public override bool CanPasteParameters()
        {
            //コピー可能か？
            bool result = CanCopy();

            // Requires CanCopy first. Only then is the model's function list checked for
            // "PasteParameters".
            if (result)
            {
                List<string> list = new List<string>();
                Common.DevDescReaderInstance.instance().GetDevDescForFunctions(ref list, ModelName);
                result = list.Contains("PasteParameters");
            }

            return result;
        }

        /// <summary>
        /// Device Muteの状態取得
        /// </summary>
        /// <returns>対応の可不可</returns>
        public virtual Boolean CanDeviceMute()
        {
            // Device mute is offered only while the device is online, and only for models that
            // list DeviceMute.
            if (Status != "online")
            {
                return false;
            }
            return IsSupportedForDeviceMute;
        }
        #endregion

        #region Create

        /// <summary>
        /// アイコンを作成する
        /// </summary>
        /// <returns>アイコン</returns>
        protected override GoObject CreateIcon()
        {
            // With no database entry, a plain DesignerRectangle is returned, and CollapseSize and
            // ExpandSize keep their previous values.
            DesignerRectangle icon = new DesignerRectangle();

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {
                SizeF defaultExpandSize;
                defaultExpandSize = new SizeF();
                SizeF defaultCollapseSize;
                defaultCollapseSize = new SizeF();

                //デフォルトの表示状態により、面積を設定する
                if (dev.Expanded)
                {
                    defaultExpandSize.Width = dev.Width;
                    defaultExpandSize.Height = dev.Height;
                    defaultCollapseSize.Width = dev.HiddenWidth;
                    defaultCollapseSize.Height = dev.HiddenHeight;
                }
                else
                {
                    defaultExpandSize.Width = dev.HiddenWidth;
                    defaultExpandSize.Height = dev.HiddenHeight;
                    defaultCollapseSize.Width = dev.Width;
                    defaultCollapseSize.Height = dev.Height;
                }

                icon.Size = defaultCollapseSize;
                CollapseSize = defaultCollapseSize;
                ExpandSize = defaultExpandSize;
                icon.BrushColor = dev.BackColor;
                icon.BrushForeColor = dev.ForeColor;
                icon.PenColor = dev.BorderColor;

                GoBrushStyle style;
                // An unparseable brush style leaves the rectangle's default brush style unchanged.
                if (Enum.TryParse<GoBrushStyle>(dev.BrushStyle, out style))
                {
                    icon.BrushStyle = style;
                }
            }

            return icon;
        }

        /// <summary>
        /// 最上部のラベルを作成する
        /// </summary>
        /// <returns>ラベル</returns>
        protected override DesignerText CreateTopLabel()
        {
            // The label keeps two fonts: PointFont holds the stored point size for saving and
            // notifications, and Font holds the pixel version actually drawn. Both must be updated
            // together, as SetFont does.
            LabelText label = new LabelText();

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {

                FontStyle style = FontStyle.Regular;
                if (dev.FontBold) { style |= FontStyle.Bold; }
                if (dev.FontItalic) { style |= FontStyle.Italic; }
                if (dev.FontStrikeout) { style |= FontStyle.Strikeout; }
                if (dev.FontUnderline) { style |= FontStyle.Underline; }

                // Unit, character set and vertical flag come from the default label font. Only the
                // face, size and style come from the database.
                Font font = new Font(dev.FontName, dev.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

                Font pixFont;
                Common.FontConvertion.ConvertUnitPt2Pix(font, out pixFont);

                label.PointFont = font;
                label.Font = pixFont;
                label.TextColor = dev.FontColor;
            }

            return label;
        }
        /// <summary>
        /// UnitIDラベルを作成する
        /// </summary>
        /// <returns>ラベル</returns>
        public virtual DesignerText CreateUnitIDLabel()
        {
            // The UnitIDText is given TopLabel and receives the same database font and color, so
            // both labels start out looking the same.
            UnitIDText label = new UnitIDText(TopLabel);

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {

                FontStyle style = FontStyle.Regular;
                if (dev.FontBold) { style |= FontStyle.Bold; }
                if (dev.FontItalic) { style |= FontStyle.Italic; }
                if (dev.FontStrikeout) { style |= FontStyle.Strikeout; }
                if (dev.FontUnderline) { style |= FontStyle.Underline; }

                Font font = new Font(dev.FontName, dev.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

                Font pixFont;
                Common.FontConvertion.ConvertUnitPt2Pix(font, out pixFont);

                label.PointFont = font;
                label.Font = pixFont;
                label.TextColor = dev.FontColor;
            }

            //基本情報テキストは編集不可とする
            label.Editable = false;

            return label;
        }

        /// <summary>
        /// ステータス表示を作成する
        /// </summary>
        /// <returns>ステータス表示</returns>
        public virtual DeviceStatusIndicator CreateStatusIndicator()
        {
            // A plain indicator with no database styling. Subclasses may override this or return
            // null, and Initialize and LayoutTopLabel check for null.
            return new DeviceStatusIndicator();
        }

        /// <summary>
        /// 折りたたみボタンを作成する
        /// </summary>
        /// <returns>折りたたみボタン</returns>
        protected override CollapsibleHandle CreateCollapsibleButton()
        {
            // Collapsible always returns true in this class, so a handle is always created unless
            // a subclass overrides Collapsible.
            if (!Collapsible)
            {
                return null;
            }

            return new CollapsibleHandle();
        }

        /// <summary>
        /// ステータス表示用長方形を作成する
        /// </summary>
        /// <returns>ステータス表示用長方形</returns>
        public virtual DeviceStatusRectangle CreateStatusRect()
        {
            // Starts at the database's Width/Height, but LayoutIcon later sets its bounds to the
            // icon's bounds.
            DeviceStatusRectangle rect = new DeviceStatusRectangle();

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {
                rect.Size = new SizeF(dev.Width, dev.Height);
            }

            return rect;
        }

        /// <summary>
        /// ペリフェラル強調用長方形を作成する
        /// </summary>
        /// <returns>ペリフェラル強調用長方形</returns>
        public virtual GoRectangle CreatePeripheralHighlightRect()
        {
            // The rectangle uses a 2-pixel pen, 6x6 rounded corners and the unselected color.
            // LayoutChildren resizes it from the group's bounds, so the database size here is only
            // the starting size.
            GoRoundedRectangle rect = new GoRoundedRectangle();

            rect.PenWidth = 2;
            rect.PenColor = DNVAL.DEVICE_PERIPHERAL_UNSELECT_COLOR;

            rect.Visible = false;

            rect.Corner = new SizeF(6, 6);

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {
                rect.Size = new SizeF(dev.Width, dev.Height);
            }

            return rect;
        }

        /// <summary>
        /// ペリフェラル強調用ラベルを作成する
        /// </summary>
        /// <returns>ペリフェラル強調用ラベル</returns>
        public virtual TextBadge CreatePeripheralHighlightLabel()
        {
            TextBadge label = new TextBadge();

            label.Visible = false;

            // Fixed 60x20 size specification. The text is set later by SetPeripheralHighlight.
            label.SizeSpec = new SizeF(60, 20);

            return label;
        }

        /// <summary>
        /// ブリンク用長方形を作成する
        /// </summary>
        /// <returns>ブリンク用長方形</returns>
        public virtual GoRectangle CreateBlinkRect()
        {
            // The same color is used for brush, fore brush and pen, so the whole rectangle appears
            // as one solid color when it is shown.
            GoRectangle rect = new GoRectangle();

            rect.BrushColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;
            rect.BrushForeColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;
            rect.PenColor = DNVAL.DEVICE_IDENTIFY_BLINK_COLOR;

            rect.Visible = false;

            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev != null)
            {
                rect.Size = new SizeF(dev.Width, dev.Height);
            }

            return rect;
        }

        /// <summary>
        /// 上部のポートを作成する
        /// </summary>
        /// <returns>ポート一覧</returns>
        protected override List<DesignerPort> CreateTopPorts()
        {
            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            // Returns null rather than an empty list when the device or its type entry is missing.
            // The other three sides follow the same pattern with their own port lists.
            if (dev == null)
            {
                return null;
            }

            Database.DeviceTypeInfo typeInfo = dev.GetDeviceTypeInfo(ModelName);
            if (typeInfo == null)
            {
                return null;
            }

            // The top ports are the ones LayoutTopPorts places along the icon's top edge, starting
            // from the right.
            return CreatePorts(typeInfo.TopPorts);
        }

        /// <summary>
        /// 下部のポートを作成する
        /// </summary>
        /// <returns>ポート一覧</returns>
        protected override List<DesignerPort> CreateBottomPorts()
        {
            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null)
            {
                return null;
            }

            Database.DeviceTypeInfo typeInfo = dev.GetDeviceTypeInfo(ModelName);
            if (typeInfo == null)
            {
                return null;
            }

            return CreatePorts(typeInfo.BottomPorts);
        }

        /// <summary>
        /// 左部のポートを作成する
        /// </summary>
        /// <returns>ポート一覧</returns>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null)
            {
                return null;
            }

            Database.DeviceTypeInfo typeInfo = dev.GetDeviceTypeInfo(ModelName);
            if (typeInfo == null)
            {
                return null;
            }

            return CreatePorts(typeInfo.LeftPorts);
        }

        /// <summary>
        /// 右部のポートを作成する
        /// </summary>
        /// <returns>ポート一覧</returns>
        protected override List<DesignerPort> CreateRightPorts()
        {
            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null)
            {
                return null;
            }

            Database.DeviceTypeInfo type = dev.GetDeviceTypeInfo(ModelName);
            if (type == null)
            {
                return null;
            }

            return CreatePorts(type.RightPorts);
        }

        /// <summary>
        /// ポートを作成する
        /// </summary>
        /// <param name="dbPorts">ポート情報</param>
        /// <returns>ポート一覧</returns>
        protected List<DesignerPort> CreatePorts(List<Database.PortInfo> dbPorts)
        {
            // One ProjectPort is made per database entry. Null entries are skipped, and a port is
            // added only when SetPort succeeds.
            List<DesignerPort> ports = new List<DesignerPort>();

            foreach (Database.PortInfo portInfo in dbPorts)
            {
                if (portInfo == null) { continue; }

                //ポートを作成する
                ProjectPort prjPort = new ProjectPort();
                // isNew is true here, so a new port also gets its label text and colors from the
                // database.
                if (prjPort != null && SetPort(prjPort, portInfo, true))
                {
                    ports.Add(prjPort);
                }
            }

            return ports;
        }

        /// <summary>
        /// ポート情報の中身を設定する
        /// </summary>
        /// <param name="port">ポート</param>
        /// <param name="dbPortInfo">ポート情報</param>
        /// <returns>成否</returns>
        public bool SetPort(Port port , Database.PortInfo dbPortInfo , bool isNew=false)
        {
            // Fails when either argument is null or the port's own DatabaseInfo is not a DBPort.
            // In those cases nothing on the port is changed.
            if (port == null || dbPortInfo == null)
            {
                return false;
            }

            Database.DBPort dbPort = port.DatabaseInfo as Database.DBPort;
            if (dbPort == null)
            {
                return false;
            }

            port.No = dbPortInfo.No;
            port.Type = dbPortInfo.Type;
            // Tooltip fallback order: explicit tooltip, then name, then the one-based port number.
            // For example, a port with No 0 and no tooltip or name shows "1".
            if (dbPortInfo.ToolTip == string.Empty)
            {
                if (dbPortInfo.Name == string.Empty)
                {
                    port.ToolTipName = (port.No + 1).ToString();
                }
                else
                {
                    port.ToolTipName = dbPortInfo.Name;
                }
            }
            else
            {
                port.ToolTipName = dbPortInfo.ToolTip;
            }
            // A label parameter address is added to MonitorParameters only once, so calling this
            // repeatedly does not create duplicates. Initialize later requests only the first
            // entry.
            if (dbPortInfo.LabelPrmAddress != string.Empty)
            {
                if (!port.MonitorParameters.Contains(dbPortInfo.LabelPrmAddress))
                {
                    port.MonitorParameters.Add(dbPortInfo.LabelPrmAddress);
                }
            }
            // A LabelMaxNum of zero or less keeps the port's existing limit.
            if (0 < dbPortInfo.LabelMaxNum)
            {
                port.LabelNumMax = dbPortInfo.LabelMaxNum;
            }

            //サイズ設定
            port.Size = new SizeF(dbPort.Width, dbPort.Height);

            // Existing ports (isNew false) keep their label text and colors. Only number, type,
            // tooltip, monitor address, limit and size are refreshed.
            if (isNew)
            {
                //ラベルテキスト設定
                port.Label.Text = dbPortInfo.Name;

                //ポートの色設定
                port.SetColor(dbPort.BackColor);
                port.Label.TextColor = dbPort.FontColor;
            }

            return true;
        }

        /// <summary>
        /// インターフェイスを作成する
        /// </summary>
        /// <returns>インターフェイス</returns>
        protected virtual List<DeviceInterface> CreateInterfaces()
        {
            // Always returns a list, possibly empty, so Initialize can count it without a null
            // check.
            List<DeviceInterface> interfaces = new List<DeviceInterface>();

            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null)
            {
                return interfaces;
            }

            //デバイスデータベースのタイプ情報
            Database.DeviceTypeInfo devType = dev.GetDeviceTypeInfo(ModelName);
            if (devType == null)
            {
                return interfaces;
            }

            //対象デバイスで創出すべきインターフェイスを作成する
            foreach (Database.InterfaceInfo interfaceInfo in dev.InterfaceInfoList)
            {
                //対象デバイスでサポートしているか？
                if (devType.SupportedInterface.Contains(interfaceInfo.Name) == false)
                {
                    continue;
                }

                // The interface's type key stays empty until an interface database that knows the
                // name is found.
                string intfType = string.Empty;
                //対象デバイスに挿入しているインターフェイスか？
                string typeName = interfaceInfo.Name;

                Database.DeviceTypeInfo intfDevType = null;
                // The first interface database whose type lookup succeeds wins, and its
                // DatabaseKey becomes the interface's type.
                foreach (Database.DBDeviceInterface intfDatabase in dev.InterfaceDatabases)
                {
                    //タイプ情報を取得する
                    intfDevType = intfDatabase.GetDeviceTypeInfo(typeName);
                    if (intfDevType != null)
                    {
                        intfType = intfDatabase.DatabaseKey;
                        break;
                    }
                }

                // An interface name that no interface database knows is skipped rather than
                // created without a type entry.
                if (intfDevType == null)
                {
                    continue;
                }

                //インターフェイスを作成する
                DeviceInterface intf = new DeviceInterface(ModelName , intfType, typeName, interfaceInfo.Name, intfDevType.Form);
                if (intf != null)
                {
                    // Each interface gets a fresh GUID and the database offset. InitializeLayout
                    // later uses that offset to place it relative to the icon.
                    intf.Initialize(Common.GuidCreator.NewGuid());
                    intf.OffsetLocation = new PointF(interfaceInfo.OffsetX, interfaceInfo.OffsetY);

                    interfaces.Add(intf);
                }
            }

            return interfaces;
        }

        /// <summary>
        /// すべてのインターフェイスを作り直す
        /// </summary>
        public bool RecreateInterfaces()
        {
            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null)
            {
                return false;
            }

            //デバイスデータベースのタイプ情報
            Database.DeviceTypeInfo devType = dev.GetDeviceTypeInfo(ModelName);
            if (devType == null)
            {
                return false;
            }

            //すでに存在するインターフェイス名リストを退避する
            List<string> existingInterfaceName = new List<string>();   
            // Names of interfaces already present are collected first, so only missing ones are
            // created. Calling this twice adds nothing the second time.
            foreach (DeviceInterface deviceIntf in GetTypeMatchObjects(this, typeof(DeviceInterface)))
            {
                existingInterfaceName.Add(deviceIntf.InterfaceName);
            }

            //対象デバイスで創出すべきインターフェイスを作成する
            foreach (Database.InterfaceInfo interfaceInfo in dev.InterfaceInfoList)
            {
                //デバイスタイプでサポートしていないインターフェイスは対象外
                if (!devType.SupportedInterface.Contains(interfaceInfo.Name))
                {
                    continue;
                }

                //すでに存在しているインターフェイスは対象外
                if (existingInterfaceName.Contains(interfaceInfo.Name))
                {
                    // An interface already present is kept untouched, including its ports and
                    // links.
                    continue;
                }

                //対象デバイスに挿入しているインターフェイスか？
                string intfType = string.Empty;
                string typeName = interfaceInfo.Name;

                Database.DeviceTypeInfo intfDevType = null;
                foreach (Database.DBDeviceInterface intfDatabase in dev.InterfaceDatabases)
                {
                    //タイプ情報を取得する
                    intfDevType = intfDatabase.GetDeviceTypeInfo(typeName);
                    if (intfDevType != null)
                    {
                        intfType = intfDatabase.DatabaseKey;
                        break;
                    }
                }

                if (intfDevType == null)
                {
                    continue;
                }

                //インターフェイスを作成する
                DeviceInterface intf = new DeviceInterface(ModelName, intfType, typeName, interfaceInfo.Name, intfDevType.Form);
                if (intf != null)
                {
                    // Unlike CreateInterfaces, each new interface is added to the group and
                    // positioned immediately, because no InitializeLayout pass follows.
                    intf.Initialize(Common.GuidCreator.NewGuid());
                    intf.OffsetLocation = new PointF(interfaceInfo.OffsetX, interfaceInfo.OffsetY);

                    //追加
                    this.Add(intf);
                    //位置調整
                    intf.Location = new PointF(Icon.Location.X + intf.OffsetLocation.X, Icon.Location.Y + intf.OffsetLocation.Y);
                    intf.LayoutChildren(null);
                }
            }

            return true;
        }

        #endregion

        #region Layout

        /// <summary>
        /// オブジェクトを再配置する
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            // The base layout runs first, so the top label and interfaces are placed against the
            // icon's updated position.
            base.LayoutChildren(childchanged);

            //最上部ラベルを移動する
            LayoutTopLabel();

            //インターフェイスを再配置する
            LayoutInterfaces();

            // ペリフェラル強調用長方形を再配置する
            if (null != m_peripheralHighlightRect)
            {
                // サイズもここで更新
                RectangleF bounds = GetAllBounds();
                // Inflating by 12 on each side makes the highlight 24 wider and 24 taller than
                // everything in the group. For example, bounds of 200x150 become 224x174.
                bounds.Inflate(12f, 12f);

                m_peripheralHighlightRect.Bounds = bounds;
            }

            // ペリフェラル強調用ラベルを再配置する
            if (null != m_peripheralHighlightLabel)
            {
                // The badge's top-right corner is aligned to the rectangle's top-right and moved
                // up by half its own height, so the badge sits across the rectangle's top edge.
                m_peripheralHighlightLabel.SetSpotLocation(GoObject.TopRight, m_peripheralHighlightRect, GoObject.TopRight, new SizeF(0, -(m_peripheralHighlightLabel.Height / 2)));
            }
        }

        /// <summary>
        /// 最上部のラベルを再配置する
        /// </summary>
        protected override void LayoutTopLabel()
        {
            if (Icon == null) { return; }
            if (TopLabel == null) { return; }
            if (m_unitIDLabel == null) { return; }
            // All four objects must exist, otherwise none of them is moved. This lets the base
            // class call the method before Initialize has created the unit ID label and indicator.
            if (m_statusIndicator == null) { return; }

            //UnitIDラベルをステータス表示一覧の右側に配置する
            m_statusIndicator.SetSpotLocation(GoObject.BottomLeft, Icon, GoObject.TopLeft , new SizeF(0 , -6));
            // The labels are chained from left to right above the icon. The indicator sits 6 above
            // the icon's top-left corner, the unit ID label follows the indicator (5 right, 5
            // down), and the top label follows the unit ID label 5 to the right.
            m_unitIDLabel.SetSpotLocation(GoObject.BottomLeft, m_statusIndicator , GoObject.BottomRight , new Size(5 , 5));

            //最上部ラベルをUnitIDラベルより右側に配置する
            TopLabel.SetSpotLocation(GoObject.BottomLeft, m_unitIDLabel, GoObject.BottomRight, new Size(5, 0)); 
        }

        /// <summary>
        /// アイコンを再配置する
        /// </summary>
        protected override void LayoutIcon()
        {
            // The status and blink rectangles are given the icon's bounds after every icon layout,
            // so they always cover it exactly.
            base.LayoutIcon();

            //ステータス表示用長方形を再配置する
            if (m_statusRect != null) { m_statusRect.Bounds = Icon.Bounds; }

            //ブリンク用長方形を再配置する
            if (m_blinkRect != null) { m_blinkRect.Bounds = Icon.Bounds; }
        }

        /// <summary>
        /// 上ポートを再配置する
        /// </summary>
        protected override void LayoutTopPorts()
        {
            // A hidden group keeps its old port positions.
            if (Icon == null) { return; }
            if (Visible == false) { return; }

            // The starting offset reserves space from the icon's right edge before the first port.
            float offset = DNVAL.PORT_START_POSITION + DNVAL.PORT_DEFAULT_SIZE.Width;

            for (int count = 0 ; count < TopPortsCount ; count++)
            {
                DesignerPort port = GetTopPort(count);

                if (port != null)
                {
                    //右端から位置を決定
                    offset += 1;
                    // Ports run from right to left with a 1-unit margin on each side. If the
                    // starting offset were 20 and each port 10 wide, the first port would start at
                    // Right−21 and the second at Right−33.
                    port.Position = new PointF(Icon.Right - offset, Icon.Top - port.Height);
                    //リンクの位置を再計算
                    port.LayoutChildren();
                    //ポートのオフセットを足す
                    offset += port.Width;
                    offset += 1;
                }
            }
        }

        /// <summary>
        /// 下ポートを再配置する
        /// </summary>
        protected override void LayoutBottomPorts()
        {
            if (Icon == null) { return; }
            if (Visible == false) { return; }

            float offset = DNVAL.PORT_START_POSITION + DNVAL.PORT_DEFAULT_SIZE.Width;

            for (int count = 0 ; count < BottomPortsCount ; count++)
            {
                DesignerPort port = GetBottomPort(count);

                if (port != null)
                {
                    //右端から位置を決定
                    offset += 1;
                    // Same right-to-left placement as the top ports, but with each port's top edge
                    // on the icon's bottom edge.
                    port.Position = new PointF(Icon.Right - offset, Icon.Bottom);
                    //リンクの位置を再計算
                    port.LayoutChildren();
                    //ポートのオフセットを足す
                    offset += port.Width;
                    offset += 1;
                }
            }
        }

        /// <summary>
        /// 内部オブジェクトのポートを再配置する
        /// </summary>
        protected override void LayoutInObjectsPorts()
        {
            //畳み込み可能ではないなら、下位の再配置はしない
            if (!Collapsible)
            {
                // Only collapsed groups move inner ports. While expanded, inner nodes keep their
                // own port positions.
                return;
            }

            //展開中は、下位の再配置はしない
            if (IsExpanded)
            {
                return;
            }

            //グループ内の名オブジェクトに対して、親オブジェクト付きの接続可ポートのスタイルを更新
            foreach (GoObject group in GetTypeMatchObjects(this, typeof(DesignerNode)))
            {
                // Every port of every inner DesignerNode is moved onto the matching side or center
                // of the collapsed icon, so links to hidden inner ports attach to the visible box.
                DesignerNode node = group as DesignerNode;
                if (node != null)
                {
                    for (int count = 0; count < node.LeftPortsCount; count ++)
                    {
                        GoPort port = node.GetLeftPort(count);
                        if (port != null)
                        {
                            // All left ports are stacked on the same middle-left point, so several
                            // of them overlap there.
                            port.SetSpotLocation(GoObject.MiddleLeft, Icon, GoObject.MiddleLeft);
                        }
                    }
                    for (int count = 0; count < node.RightPortsCount; count++)
                    {
                        GoPort port = node.GetRightPort(count);
                        if (port != null)
                        {
                            port.SetSpotLocation(GoObject.MiddleRight, Icon, GoObject.MiddleRight);
                        }
                    }
                    for (int count = 0; count < node.TopPortsCount; count++)
                    {
                        GoPort port = node.GetTopPort(count);
                        if (port != null)
                        {
                            port.SetSpotLocation(GoObject.TopCenter, Icon, GoObject.TopCenter);
                        }
                    }
                    for (int count = 0; count < node.BottomPortsCount; count++)
                    {
                        GoPort port = node.GetBottomPort(count);
                        if (port != null)
                        {
                            port.SetSpotLocation(GoObject.BottomCenter, Icon, GoObject.BottomCenter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// インターフェイスを再配置する
        /// </summary>
        protected virtual void LayoutInterfaces()
        {
            // Each interface is only re-laid out internally here. Its position comes from
            // InitializeLayout or RecreateInterfaces.
            if (null == Document) { return; } 
            foreach (GoObject obj in GetTypeMatchObjects(this, typeof(DeviceInterface)))
            {
                DeviceInterface intf = obj as DeviceInterface;
                if (intf != null)
                {
                    intf.LayoutChildren(null);
                }
            }
        }

        #endregion

        #region Change

        /// <summary>
        /// オブジェクトの値を変更する
        /// </summary>
        /// <param name="e">通知情報</param>
        /// <param name="undo">取り消し動作か？</param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // cmdName stays empty unless the font case fills it. Only that case sends a
            // notification from this method.
            string cmdName = string.Empty;
            List<Dictionary<string,object>> changeVals = new List<Dictionary<string,object>>();
            Dictionary<string,object> changeObj = new Dictionary<string,object>();

            switch (e.SubHint)
            {
                //フォント
                case 10002:
                    ChangedValueForFont(ref cmdName, ref changeObj, e, undo);
                    break;
                // DEVICE_STATUS_UPDATE comes from UpdateStatus and has its own handler, which
                // sends no notification.
                case (int)DeviceSubHint.DEVICE_STATUS_UPDATE:
                    ChangedValueForStatusUpdate(e, undo);
                    break;
                //上記以外
                default:
                    // Any other sub-hint, including the font-color hint 10003 raised by
                    // SetFontColor, is handled by the base class.
                    base.ChangeValue(e, undo);
                    break;
            }

            // A notification goes out only when a command name was set and GetNotifyKey succeeds.
            // The value list may be empty if no font values were recorded.
            if (cmdName != string.Empty)
            {
                if (0 < changeObj.Count)
                {
                    changeVals.Add(changeObj);
                }

                //通知キーとを作成する
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    //SCへ通知する
                    Connector.ConnectorInterface.notify(cmdName, key, changeVals);
                }
            }
        }

        /// <summary>
        /// フォントが変更された時の処理
        /// </summary>
        /// <param name="cmd">対象コマンド名</param>
        /// <param name="val">対象値</param>
        /// <param name="e">通知情報</param>
        /// <param name="undo">取り消し機能か</param>
        /// <returns>成否</returns>
        private bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            // oldFont holds the font to apply and newFont the other side of the change. When
            // undoing, the event's OldValue is applied; when redoing, its NewValue is applied.
            Font oldFont = null ;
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

            // The pixel font is derived from the applied point font, and both labels receive both
            // fonts, as SetFont does.
            LabelText label = TopLabel as LabelText;

            Font pixFont;
            Common.FontConvertion.ConvertUnitPt2Pix(oldFont, out pixFont);

            label.PointFont = oldFont;
            label.Font = pixFont;

            //ユニットIDのラベルがあれば同時に変更
            if (m_unitIDLabel != null)
            {
                m_unitIDLabel.PointFont = oldFont;
                m_unitIDLabel.Font = pixFont;
            } 

            // Each key is added once. When a property differs, the applied font's value is taken;
            // when it is equal, both fonts hold the same value, so the applied font's value is
            // sent in every case.
            if (oldFont != null && newFont != null)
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
                if (oldFont.Underline != newFont.Underline)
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
        /// Ignores the event's values and the undo flag. Every replay of this sub-hint sets the
        /// device to LOST and clears the alert.
        /// </summary>
        private bool ChangedValueForStatusUpdate(GoChangedEventArgs e, bool undo)
        {
            //履歴に残さない
            if (Document != null)
            {
                Document.SkipsUndoManager = true;
            }
            // Both status visuals are reset together. Status then reads "lost", which disables
            // Identify and enables Cut and Delete in the menu.
            m_statusRect.SetStatus(DeviceStatusRectangle.STATUS.LOST);
            m_statusIndicator.SetStatus(DeviceStatusIndicator.STATUS.LOST);
            m_statusIndicator.Alerted = false;

            //履歴に残す
            if (Document != null)
            {
                Document.SkipsUndoManager = false;
            }

            return true;
        }
        #endregion

        #region Attribute

        /// <summary>
        /// Device UIDをセットする
        /// </summary>
        /// <param name="deviceUID">Device UID</param>
        /// <returns>成否</returns>
        public bool _SetDeviceUID(string deviceUID)
        {
            bool result = true;

            m_deviceUID = deviceUID;

            return result;
        }

        /// <summary>
        /// Unit IDをセットする
        /// </summary>
        /// <param name="unitID">Unit ID</param>
        /// <returns>成否</returns>
        public bool _SetUnitID(int unitID)
        {
            bool result = true;

            m_unitID = unitID;

            // Writes the "X2" form to the label so that UnitID reads the new value back. The label
            // must already exist, so this requires Initialize to have run.
            m_unitIDLabel.Text = m_unitID.ToString("X2");

            return result;
        }

        /// <summary>
        /// ラベルを変更する
        /// </summary>
        /// <param name="label">テキスト</param>
        /// <returns>成否</returns>
        public bool _SetLabel(string label)
        {
            bool result = true;

            // Changes only the label text. No Changed event or connector notification is raised
            // here.
            TopLabel.Text = label;

            return result;
        }

        /// <summary>
        /// フォントを変更する
        /// </summary>
        /// <param name="vals">フォント情報《Split_Label[0]：コマンド名　Split_Label[1]：コマンド値》</param>
        /// <param name="notify">通知するか？</param>
        /// <returns>成否</returns>
        public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            // Only the first dictionary in the list is used; any further entries are ignored.
            if (vals == null || vals.Count <= 0) { return false; }
            Dictionary<string, object> val = vals[0];

            //フォント設定
            LabelText label = TopLabel as LabelText;
            if (label == null)
            {
                return false;
            }

            Font oldFont = label.PointFont;
            Font newFont = null;
            // The new font is built from the command values, starting from the current point font.
            // Conversion failure leaves both labels unchanged and returns false.
            if (Common.FontConvertion.ConvertFromCommandValue(val, out newFont , oldFont) == false)
            {
                return false;
            }

            // An identical font is reported as false, with no Changed event and no notification.
            if (newFont.Equals(oldFont) == false)
            {
                Font pixFont;
                Common.FontConvertion.ConvertUnitPt2Pix(newFont, out pixFont);

                // The pixel font is derived from the new point font and applied to both labels.
                // The Changed call below then records the old and new fonts under sub-hint 10002,
                // which ChangeValue replays through ChangedValueForFont.
                label.PointFont = newFont;
                label.Font = pixFont;

                //ユニットIDのラベルがあれば同時に変更
                if (m_unitIDLabel != null)
                {
                    m_unitIDLabel.PointFont = newFont;
                    m_unitIDLabel.Font = pixFont;
                }

                //UndoができるようにChangedイベントを呼び出す
                Changed(10002, 0, oldFont, RectangleF.Empty
                                       , 0, newFont, RectangleF.Empty);

                //変更をSCへ通知
                List<Dictionary<string, object>> notifyVals = new List<Dictionary<string, object>>();
                Dictionary<string, object> changeVal = new Dictionary<string, object>();
                // The notification values come from GetFontValue, read after the new font is
                // applied. No notification is sent when notify is false or that read fails.
                bool changeResult = GetFontValue(ref changeVal);

                if (notify && changeResult)
                {
                    notifyVals.Add(changeVal);

                    //通知キーを作成する
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key))
                    {
                        //通知する
                        Connector.ConnectorInterface.notify("designer_notify_set_object_font", key, notifyVals);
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
        /// Works like SetFont, but for color. It needs the "object_font_color" key and records
        /// sub-hint 10003 for undo. An unchanged color returns false with no event.
        /// </summary>
        public override bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0) { return false; }
            Dictionary<string, object> val = vals[0];

            if(val.ContainsKey("object_font_color") == false)
            {
                return false;
            }

            LabelText label = TopLabel as LabelText;
            if (label == null)
            {
                return false;
            }
            Color oldColor = label.TextColor;

            Color newColor = Color.Empty;
            // The color string is parsed starting from Color.Empty, and the result is compared
            // with the current color below.
            newColor = Common.DesignerColor.SimpleStringParse(newColor, val["object_font_color"].ToString());

            if (newColor.Equals(oldColor) == false)
            {
                //フォントの色を設定
                label.TextColor = newColor;
                //ユニットIDのラベルがあれば同時に変更
                if (m_unitIDLabel != null)
                {
                    m_unitIDLabel.TextColor = newColor;
                }

                //UndoができるようにChangedイベントを呼び出す
                Changed(10003, 0, oldColor, RectangleF.Empty
                                       , 0, newColor, RectangleF.Empty);


                //変更をSCへ通知
                List<Dictionary<string, object>> notifyVals = new List<Dictionary<string, object>>();
                Dictionary<string, object> changeVal = new Dictionary<string, object>();
                // The stored color string is built from the parsed color itself, so the value sent
                // matches what the labels now show.
                changeVal.Add("object_font_color", Common.DesignerColor.SimpleString(newColor));
                if (notify)
                {
                    notifyVals.Add(changeVal);

                    //通知キーを作成する
                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key))
                    {
                        //通知する
                        Connector.ConnectorInterface.notify("designer_notify_set_object_font_color", key, notifyVals);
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
        /// デバイスステータスを変更する
        /// </summary>
        /// <param name="val">ステータス</param>
        /// <returns>成否</returns>
        public virtual bool SetDeviceStatus(Dictionary<string,object> val)
        {
            // 値入力チェック
            if (val == null) { return false; }
            // The input must contain "dev_status". Strings other than lost, offline or online
            // still pass this check and are treated as LOST below.
            if (val.ContainsKey("dev_status") == false) { return false; }

            bool result = true;

            string status = val["dev_status"].ToString();
            // Starts as LOST, so an unrecognised status string results in LOST and leaves the
            // online registration unchanged.
            DeviceStatusIndicator.STATUS st = DeviceStatusIndicator.STATUS.LOST;
            if (status == "lost")
            {
                st = DeviceStatusIndicator.STATUS.LOST;
                // オンラインデバイスマップから削除
                ProjectDocument doc = this.Document as ProjectDocument;
                // The online registration in ProjectDocument is updated on every call, even when
                // the status is unchanged and nothing is redrawn.
                if (doc != null)
                {
                    doc.UnregistDeviceOnline(DeviceUID);
                }
            }
            else if (status == "offline")
            {
                st = DeviceStatusIndicator.STATUS.OFFLINE;
                // オンラインデバイスマップから削除
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    doc.UnregistDeviceOnline(DeviceUID);
                }
            }
            else if (status == "online")
            {
                st = DeviceStatusIndicator.STATUS.ONLINE;
                // オンラインデバイスマップに登録
                ProjectDocument doc = this.Document as ProjectDocument;
                if (doc != null)
                {
                    doc.RegistDeviceOnline(DeviceUID);
                }
            }

            // The visuals are redrawn only when the status changes. An unknown string such as
            // "busy" always differs from Status, so it resets the visuals to LOST.
            if (Status != status)
            {
                //undo履歴に残さない
                if (Document != null)
                {
                    Document.SkipsUndoManager = true;
                }
                // The rectangle's STATUS is obtained by casting the indicator's value, so the two
                // enums must have matching underlying values. The result returned is only the
                // indicator's, because the next line overwrites it.
                result = m_statusRect.SetStatus((DeviceStatusRectangle.STATUS)st);
                result = m_statusIndicator.SetStatus(st);
                //undo履歴に残す
                if (Document != null)
                {
                    Document.SkipsUndoManager = false;
                }
            }

            return result;
        }

        /// <summary>
        /// デバイスアラートを変更する
        /// </summary>
        /// <param name="val">アラート値</param>
        /// <returns>成否</returns>
        public virtual bool SetDeviceAlert(Dictionary<string,object> val)
        {
            // 値入力チェック
            if (val == null) { return false; }
            if (val.ContainsKey("dev_alerted") == false) { return false; }

            bool result = true;
            // Any positive number counts as alerted. A value that is not an unsigned integer makes
            // uint.Parse throw.
            bool alerted = ((uint.Parse(val["dev_alerted"].ToString()) > 0) ? true : false);
            // The alert is changed only on a real change, with the undo manager suspended so the
            // change is not recorded.
            if (m_statusIndicator.Alerted != alerted)
            {
                //undo履歴に残さない
                if (Document != null)
                {
                    Document.SkipsUndoManager = true;
                }
                m_statusIndicator.Alerted = alerted;
                //undo履歴に残す
                if (Document != null)
                {
                    Document.SkipsUndoManager = false;
                }
            }

            return result;
        }

        /// <summary>
        /// DCPリアル設定を設定する
        /// </summary>
        /// <param name="vals">デバイス情報</param>
        /// <returns>成否</returns>
        public virtual bool SetDCPRealConfig(List<Dictionary<string, object>> vals)
        {
            // 値入力チェック
            if (vals == null) { return false; }

            // DCP存在確認
            if (vals.Count <= 0) { return false; }
            // Entries that are null or lack deviceID or modelName are skipped without failing the
            // whole call.
            for (int vi = 0; vi < vals.Count; vi++)
            {
                Dictionary<string, object> val = vals[vi];
                if (val == null) { continue; }
                if (val.ContainsKey("deviceID") == false) { continue; }
                if (val.ContainsKey("modelName") == false) { continue; }

                int unitID = 0;
                // A deviceID that does not parse is skipped. Otherwise the first DCP in the linked
                // chain with that unit ID is updated.
                if (int.TryParse(val["deviceID"].ToString(), out unitID))
                {
                    string modelName = val["modelName"].ToString();
                    DCP dcpNode = null;
                    //リアル構成にDCPが存在しているか？
                    foreach (DCP dcp in GetDCPList())
                    {
                        if (dcp.UnitID == unitID)
                        {
                            dcpNode = dcp;
                            break;
                        }
                    }

                    if (dcpNode != null)
                    {
                        //ステータスを変更させる
                        string status = "lost";
                        // An empty model name marks that DCP as lost. Otherwise the DCP takes this
                        // device's own current status string.
                        if (modelName != string.Empty)
                        {
                            status = this.Status;
                        }
                        Dictionary<string, object> debVals = new Dictionary<string, object>();
                        debVals.Add("dev_status", status);
                        dcpNode.SetDeviceStatus(debVals);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// パラメータの変更通知
        /// </summary>
        /// <param name="addr">通知されたパラメータアドレス</param>
        /// <param name="value">設定値</param>
        /// <returns></returns>
        public bool NotifyPrmChanged(string addr, object value)
        {
            // パラメータ値保存
            SetParameterValue(addr, value);

            // 再帰下位オブジェクトへ通知
            return _NotifyPrmChanged(this, addr, value);
        }

        /// <summary>
        /// パラメータの変更通知用下位関数
        /// </summary>
        /// <param name="group">検索対象オブジェクト群</param>
        /// <param name="addr">通知されたパラメータアドレス</param>
        /// <param name="value">設定値</param>
        /// <returns>成否</returns>
        private bool _NotifyPrmChanged(GoGroup group, string addr, object value)
        {
            // 検索：対象オブジェクト群
            foreach (GoObject obj in group)
            {
                // オブジェクト群が存在したら、再帰で処理
                if (obj is GoGroup)
                {
                    _NotifyPrmChanged(obj as GoGroup, addr, value);
                }
                // パラメータ監視が必要なポート及び、通知されたパラメータの値だったらポートネームを変更
                else if ((obj is ProjectPort) && (obj is IMonitorParameter))
                {
                    // Recursion covers nested groups such as interfaces. Only ProjectPorts that
                    // also implement IMonitorParameter are considered.
                    ProjectPort port = obj as ProjectPort;
                    IMonitorParameter iMonitorParameter = obj as IMonitorParameter;
                    // The port matches when its first monitored address contains addr as a
                    // substring, not only when the two are equal. A null value updates nothing.
                    if ((port != null) && (iMonitorParameter != null) && (iMonitorParameter.MonitorParameters.Count() > 0)
                                && iMonitorParameter.MonitorParameters[0].Contains(addr) && (value != null))
                    { 
                        port.SetPortLabelFromPrmChanged(addr, value.ToString());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// DeviceMuteの状態を設定する
        /// </summary>
        /// <param name="mute">ミュートON、OFF</param>
        /// <returns></returns>
        public bool NotifyDeviceMuteChanged(bool mute)
        {
            // パラメータ値保存
            m_mute = mute;

            // Only the flag is stored. The display changes the next time the context menu is built
            // and reads DeviceMute.
            return true;
        }

        /// <summary>
        /// DCP構成を変更する
        /// </summary>
        /// <param name="vals">変更内容</param>
        /// <param name="view">ビュー</param>
        /// <returns></returns>
        public bool SetDeviceDCPConfig(List<Dictionary<string, object>> vals , DesignerDrawView view)
        {
            //DCPポートがない場合は、処理しない
            if (GetDCPPort() == null) { return false; }

            //†DCPを作成する

            //一旦すべて削除
            foreach (DCP dcp in GetDCPList())
            {
                // The existing chain is removed first, so the new list fully replaces it even when
                // it has fewer entries.
                dcp.Remove();
            }

            // New DCPs start at this device's right edge and are laid out to the right on the same
            // Y position.
            PointF location = new PointF(Location.X + Width , Location.Y);

            DesignerGroup pGroup = this.Parent as DesignerGroup;

            // When the device sits inside a DesignerGroup, new DCPs are collected here and added
            // to that group in one call after the loop. Otherwise each one goes straight into the
            // document.
            GoCollection cols = new GoCollection();

            DCP preDcp = null;
            for (int loop = 0 ; loop < vals.Count ; loop ++)
            {
                Dictionary<string, object> val = vals[loop];
                // A null entry or one missing any of the three keys stops processing. DCPs created
                // before that point stay in place and linked.
                if (val == null) { return false; }

                if (val.ContainsKey("dev_unit_id") == false ||
                    val.ContainsKey("dev_model") == false || val.ContainsKey("dev_label") == false)
                {
                    return false;
                }

                int unitID = 0;
                // A unit ID that does not parse becomes 0, because TryParse leaves the out value
                // at zero.
                int.TryParse(val["dev_unit_id"].ToString(), out unitID);
                string model = val["dev_model"].ToString();
                string label = val["dev_label"].ToString();

                // An entry with an empty model is skipped without moving the position, so the next
                // DCP is placed as if the empty entry were not there.
                if (model == string.Empty)
                {
                    continue;
                }

                // Each DCP is placed 36 units after the previous right edge. With the device at X
                // 100 and width 200, the first DCP goes at X 336; if it is 50 wide, the next goes
                // at 422.
                location = new PointF(location.X + 36 , location.Y);

                //デバイスを作成する
                DCP dcp = new DCP(unitID, model, label);
                dcp.Initialize(Common.GuidCreator.NewGuid());

                //位置を設定する
                dcp.Location = location;

                if (pGroup == null)
                {
                    Document.Add(dcp);
                }
                else
                {
                    cols.Add(dcp);
                }

                location = new PointF(location.X + dcp.Width, location.Y);

                //ポート対象ポートを探す
                ProjectPort srcPort = null;
                // The first DCP links from this device's DCP port. Each later one links from the
                // previous DCP's right-side DCP port, which forms the chain that GetDCPList
                // follows.
                if (preDcp != null)
                {
                    srcPort = preDcp.GetDCPPort(DesignerPortDirection.Right);
                }
                else
                {
                    srcPort = GetDCPPort();
                }

                //リンクを繋げる
                ProjectPort dstPort = dcp.GetDCPPort(DesignerPortDirection.Left);
                // Processing stops with false when either port is missing, so no link is made to a
                // DCP without its ports.
                if (srcPort == null || dstPort == null)
                {
                    return false;
                }
                // Links are created through the view, so the view must be non-null whenever at
                // least one DCP is created.
                view.CreateLink(srcPort, dstPort);

                preDcp = dcp;
            }

            //Parentが存在する場合は、そのgroupに追加する
            if (pGroup != null)
            {
                if (0 < cols.Count)
                {
                    pGroup.AddInObjects(cols, view);
                }
            }

            return true;
        }

        /// <summary>
        /// DCP構成を取得する
        /// </summary>
        /// <param name="vals">DCP構成</param>
        /// <returns>成否</returns>
        public bool GetDeviceDCPConfig(ref List<Dictionary<string, object>> vals)
        {
            // A device without a DCP port succeeds with vals untouched. GetProperties then leaves
            // out the DCP list key.
            if (GetDCPPort() == null)
            {
                return true;
            }

            List<DCP> dcpList = GetDCPList();

            // Always writes exactly 8 entries for unit IDs 0 to 7 in order. Each ID is looked up
            // among the linked DCPs, and the first DCP found with that ID is used.
            for (int dcpID = 0; dcpID < 8; dcpID++)
            {
                int searchUnitID = dcpID;

                DCP target = null;
                foreach (DCP dcp1 in dcpList)
                {
                    if (dcp1.UnitID == searchUnitID)
                    {
                        target = dcp1;
                        break;
                    }
                }

                if (target != null)
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();

                    val.Add("dev_unit_id", target.UnitID);
                    val.Add("dev_model", target.ModelName);
                    val.Add("dev_label", target.DeviceLabel);

                    vals.Add(val);
                }
                else
                {
                    // An unused unit ID still produces an entry, with an empty model and label, so
                    // the result always has all 8 slots.
                    Dictionary<string, object> val = new Dictionary<string, object>();
                    val.Add("dev_unit_id", searchUnitID);
                    val.Add("dev_model", string.Empty);
                    val.Add("dev_label", string.Empty);

                    vals.Add(val);
                }
            }


            return true;
        }

        /// <summary>
        /// DCP構成を取得する
        /// </summary>
        /// <returns>DCP構成</returns>
        public List<DCP> GetDCPList()
        {
            List<DCP> dcpList = new List<DCP>();

            // With no DCP port, or nothing linked to it, the list is empty.
            ProjectPort port = this.GetDCPPort();
            if (port == null)
            {
                return dcpList;
            }

            DCP dcp1 = null;
                
            if (port.LinksCount > 0)
            {
                // Only the first link of each port is followed, so the chain is a single path and
                // other links are ignored.
                dcp1 = port.Links.First.ToNode as DCP;
            }
            if (dcp1 == null)
            {
                return dcpList;
            }
            dcpList.Add(dcp1);

            DCP dcp = dcp1;
            while (dcp != null)
            {
                // The walk ends at the first node that is not a DCP, has no right port, or has no
                // link on right port 0.
                if (dcp.RightPortsCount < 1)
                {
                    break;
                }

                ProjectPort nextPort = dcp.GetRightPort(0) as ProjectPort;
                if (nextPort == null || nextPort.LinksCount <= 0)
                {
                    break;
                }

                // Each step moves to the node at the end of the first link from right port 0.
                // SetDeviceDCPConfig builds its links in this same direction.
                dcp = nextPort.Links.First.ToNode as DCP;
                if (dcp != null)
                {
                    dcpList.Add(dcp);
                }
            }

            return dcpList;
        }

        /// <summary>
        /// DCPを設定しているか？
        /// </summary>
        /// <returns></returns>
        public ProjectPort GetDCPPort()
        {
            ProjectPort dcpPort = null;

            // Returns the first port on this group whose type is the DCP port type, or null.
            // Callers treat null as "no DCP support".
            foreach (IGoPort port in this.Ports)
            {
                ProjectPort prjport = port as ProjectPort;
                if (prjport != null && prjport.Type == DNVAL.PORT_TYPE_DCP)
                {
                    dcpPort = prjport;
                    break;
                }
            }

            return dcpPort;
        }

        /// <summary>
        /// 入力YDIFの取得
        /// </summary>
        /// <returns></returns>
        public ProjectPort GetInputYDIFPort()
        {
            ProjectPort ydifPort = null;

            // Only top ports are searched for the input and only bottom ports for the output. The
            // first port of the YDIF audio type wins.
            for (int loop = 0; loop < TopPortsCount; loop++)
            {
                ProjectPort prjport = GetTopPort(loop) as ProjectPort;
                if (prjport != null && prjport.Type == DNVAL.PORT_TYPE_AUDIO_FOR_YDIF)
                {
                    ydifPort = prjport;
                    break;
                }
            }

            return ydifPort;
        }


        /// <summary>
        /// 出力YDIFの取得
        /// </summary>
        /// <returns></returns>
        public ProjectPort GetOutputYDIFPort()
        {
            ProjectPort ydifPort = null;

            for (int loop = 0; loop < BottomPortsCount; loop++)
            {
                ProjectPort prjport = GetBottomPort(loop) as ProjectPort;
                if (prjport != null && prjport.Type == DNVAL.PORT_TYPE_AUDIO_FOR_YDIF)
                {
                    ydifPort = prjport;
                    break;
                }
            }

            return ydifPort;
        }
        
        /// <summary>
        /// ステータスを更新する
        /// </summary>
        /// <returns>成否</returns>
        public bool UpdateStatus()
        {
            // Raises DEVICE_STATUS_UPDATE with no values. When ChangeValue receives this sub-hint
            // it resets the status visuals to LOST.
            Changed((int)DeviceSubHint.DEVICE_STATUS_UPDATE, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);

            return true;
        }

        /// <summary>
        /// Identify情報を開始する
        /// </summary>
        /// <returns>成否</returns>
        public bool StartIdentifyBlinking()
        {
            // Resetting the count restarts a running blink from zero. A new timer is created only
            // when none exists.
            m_blinkCount = 0;
            if (m_timer == null)
            {
                m_timer = new System.Windows.Forms.Timer();
                // The interval is 500 ms, so each show or hide step takes half a second.
                m_timer.Interval = 500;
                m_timer.Tick += new System.EventHandler(OnIdentifyBlinkingInterval);
                m_timer.Start();
            }

            return true;
        }

        /// <summary>
        /// グループ内の内部ノードを取得する
        /// </summary>
        /// <returns>ノード</returns>
        public List<DesignerNode> GetInternalNodes()
        {
            List<DesignerNode> nodes = new List<DesignerNode>();

            // Only direct children are checked, and only DeviceInterface children are returned.
            foreach (GoObject childObject in this)
            {
                if (childObject is DeviceInterface)
                {
                    nodes.Add(childObject as DeviceInterface);
                }
            }

            return nodes;
        }

        /// <summary>
        /// 出力Signal Portを取得する
        /// </summary>
        /// <param name="vals">出力Signal Port情報</param>
        /// <returns>成否</returns>
        public bool GetSignalPorts(ref List<Dictionary<string, object>> vals)
        {
            // Uses the first child interface that has right ports and a type name containing
            // "SpeakerOut". Without one the method returns false and adds nothing.
            DeviceInterface signalInterface = null;

            // 出力Signal Port有りINTERFACE
            foreach (GoObject childObject in this)
            {
                DeviceInterface Interface = childObject as DeviceInterface;
                if (Interface == null)
                {
                    continue;
                }
                if (Interface.RightPortsCount == 0)
                { 
                    continue;
                } 
                if (!Interface.ObjectTypeName.Contains("SpeakerOut"))
                {
                    continue;
                }
                signalInterface = Interface;
                break;
            }

            if (signalInterface == null)
            {
                return false;
            }
                
            for (int i = 0; i < signalInterface.RightPortsCount; i ++)
            {
                Port port = signalInterface.GetRightPort(i) as Port;
                if(port == null)
                {
                    continue;
                }
                //SignalPortの有り、無し
                if (port.Links.Count() <= 0)
                {
                    // An unlinked port still produces an entry with its index, name and label, so
                    // GetChMenu lists free outputs too.
                    Dictionary<string, object> val = new Dictionary<string, object>()
                        {
                            { "out_port_inedx", port.No },
                            { "out_port_name", port.ToolTipName },
                            { "out_port_label", port.Label.Text }
                        };
                    vals.Add(val);
                }
                else
                {
                    // A linked port produces one entry per link that ends at an external speaker.
                    // Links to other kinds of node add nothing, so a port linked only elsewhere
                    // does not appear.
                    foreach (IGoLink leftLink in port.Links)
                    {
                        DesignerLink link = leftLink as DesignerLink;
                        if (link != null)
                        {
                            // Links can run in either direction, so the far end is whichever port
                            // is not this one.
                            Port toPort = (port == link.ToPort) ? 
                                    link.FromPort as Port : link.ToPort as Port;
                            if (toPort != null)
                            {
                                // The far port must belong to an ExternalSpeakerInterface whose
                                // parent is an ExternalSpeakerNode with DBExternalSpeaker data, or
                                // the link is skipped.
                                ExternalSpeakerInterface toIntf = toPort.Node as ExternalSpeakerInterface;
                                if (toIntf != null)
                                {
                                    ExternalSpeakerNode toNode = toIntf.Parent as ExternalSpeakerNode;
                                    if (toNode != null)
                                    {
                                        Database.DBExternalSpeaker speaker = toNode.DatabaseInfo as Database.DBExternalSpeaker;
                                        if (speaker != null)
                                        {
                                            // Key names such as "out_port_inedx" must stay spelled
                                            // exactly as they are, because GetChMenu reads them
                                            // back by the same strings.
                                            Dictionary<string, object> val = new Dictionary<string, object>()
                                                {
                                                    { "out_port_inedx", port.No },
                                                    { "out_port_name", port.ToolTipName },
                                                    { "out_port_label", port.Label.Text },
                                                    { "object_uniq_id", toNode.UniqueID },
                                                    { "extdev_uniq_id", toNode.DeviceUID },
                                                    { "extdev_model", toNode.ModelName },
                                                    { "extdev_speaker_type" , speaker.GetSpeakerType(toNode.ModelName)} ,
                                                    { "extdev_speaker_way", toNode.Way },
                                                    { "extdev_label", toNode.DeviceLabel },
                                                    { "connect_port_inedx", toPort.No },
                                                    { "connect_port_name", toPort.ToolTipName },
                                                    { "connect_port_label", toPort.Label.Text }
                                                };
                                            vals.Add(val);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Dante対応オブジェクトのDante入力Port名を取得する
        /// </summary>
        /// <returns>Dante入力Port名</returns>
        public virtual ProjectPort GetDanteInputPort()
        {
            // Searches the interface children for the first type name containing "DanteIn" that
            // has at least one left port, and returns that port as the device's Dante input.
            List<DesignerNode> interfaces = GetInternalNodes();
            if (interfaces == null)
            { 
                return null;
            }

            foreach (DesignerNode node in interfaces)
            {
                DeviceInterface intf = node as DeviceInterface;
                if (intf == null)
                { 
                    continue;
                }

                if (intf.ObjectTypeName.Contains("DanteIn"))
                {
                    //公開ポート設定前提
                    if (intf.LeftPortsCount == 0)
                    { 
                        continue;
                    }

                    return intf.GetLeftPort(0) as ProjectPort;
                }
            }

            return null;
        }
        /// <summary>
        /// Dante対応オブジェクトのDante出力Port名を取得す
        /// </summary>
        /// <returns>Dante出力Port名</returns>
        public virtual ProjectPort GetDanteOutputPort()
        {
            List<DesignerNode> interfaces = GetInternalNodes();
            if (interfaces == null)
            { 
                return null;
            }

            foreach (DesignerNode node in interfaces)
            {
                DeviceInterface intf = node as DeviceInterface;
                if (intf == null)
                { 
                    continue;
                }
                // Mirrors the input search with "DanteOut" and right port 0.
                if (intf.ObjectTypeName.Contains("DanteOut"))
                {
                    //公開ポート設定前提
                    if (intf.RightPortsCount == 0)
                    { 
                        continue;
                    } 

                    return intf.GetRightPort(0) as ProjectPort;
                }
            }

            return null;
        }

        /// <summary>
        /// 通知のキーを取得する
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>成否</returns>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // The base result is returned unchanged. The two keys are added only when the base did
            // not already supply them.
            bool result = base.GetNotifyKey(ref key);

            //SCとの連絡で利用
            if (!key.ContainsKey("dev_uniq_id"))
            {
                key.Add("dev_uniq_id", DeviceUID);
            }
            if (!key.ContainsKey("object_db_key"))
            {
                // DatabaseInfo is looked up again here. Its key includes the series name.
                key.Add("object_db_key", DatabaseInfo.DatabaseKey);
            }

            return result;
        }

        /// <summary>
        /// 設定値を取得する
        /// </summary>
        /// <param name="vals">取得値</param>
        /// <returns>成否</returns>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // Any exception while collecting the values becomes a false result instead of
            // propagating.
            try
            {
                DesignerRectangle rect = Icon as DesignerRectangle;
                if (rect == null) { return false; }

                // The minimum size is measured from the icon's top-left to the right and bottom of
                // the minimum bounds. For example, an icon at (100, 50) and minimum bounds ending
                // at (260, 170) give 160x120.
                RectangleF minRect = GetMinimumBounds();

                SizeF minSize;
                minSize = new SizeF();
                minSize.Width = minRect.Right - rect.Left;
                minSize.Height = minRect.Bottom - rect.Top;
                List<Dictionary<string, object>> dcpConfigVals = new List<Dictionary<string, object>>();
                // For a device with a DCP port this always adds 8 DCP entries; otherwise the list
                // stays empty.
                if (!GetDeviceDCPConfig(ref dcpConfigVals))
                {
                    return false;
                }
                //通知値を作成する
                Dictionary<string, object> val = new Dictionary<string, object>()
                    { 
                        { "dev_unit_id" , this.UnitID },
                        { "dev_model" , this.ModelName },
                        { "dev_label" , this.DeviceLabel },
                        { "label_num_max" , this.TopLabel.Maximum } ,
                        { "object_font_color" , Common.DesignerColor.SimpleString(this.TopLabel.TextColor) } ,
                        { "background_color" , Common.DesignerColor.SimpleString(rect.BrushColor) } ,
                        { "object_foreground_color" , Common.DesignerColor.SimpleString(rect.BrushForeColor) } ,
                        { "object_border_color" , Common.DesignerColor.SimpleString(rect.PenColor) } ,
                        { "object_brush_style" , rect.BrushStyle.ToString() } ,
                        { "x" , Location.X } ,
                        { "y" , Location.Y } ,
                        { "width" , base.Size.Width } ,
                        { "height" , base.Size.Height } ,
                        { "max_width" , this.MaxWidth } ,
                        { "max_height" , this.MaxHeight } ,
                        { "min_width" , minSize.Width } ,
                        { "min_height" , minSize.Height } ,
                        { "object_output_wiring_step" , this.FromEndSegmentLengthStep } ,
                        { "object_input_wiring_step" , this.ToEndSegmentLengthStep } ,
                        { "object_hidden_width" , this.HiddenSize.Width } ,
                        { "object_hidden_height" , this.HiddenSize.Height } ,
                        { "object_expanded" , this.IsExpanded },
                    };
                // The DCP list is included only when it has entries, so devices without a DCP port
                // do not send this key.
                if (0 < dcpConfigVals.Count)
                {
                    val["dev_dcp_config_list"] = dcpConfigVals;
                }
                //フォントの値を作成する
                if(GetFontValue(ref val) == false)
                {
                    return false;
                }

                // vals is replaced by a new one-entry list rather than appended to.
                vals = new List<Dictionary<string, object>>();
                vals.Add(val);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Private function

        /// <summary>
        /// アクション通知用のタイマー・インターバル
        /// </summary>
        /// <param name="source">呼出し元</param>
        /// <param name="e">通知情報</param>
        private void OnIdentifyBlinkingInterval(Object source, EventArgs e)
        {
            //通知回数に到達した場合
            if (m_blinkCount >= 7)
            {
                //タイマーを停止する
                if (m_timer != null)
                {
                    // Unhooks and disposes the timer and clears the reference, so
                    // StartIdentifyBlinking creates a new one next time.
                    m_timer.Stop();
                    m_timer.Tick -= new EventHandler(this.OnIdentifyBlinkingInterval);
                    m_timer.Dispose();
                    m_timer = null;
                }

                //ブリンク用の矩形を非表示にする
                m_blinkRect.Visible = false;

                m_blinkCount = 0;

                return;
            }

            //点滅用の矩形の表示状態を切り替える
            if (m_blinkRect != null)
            {
                //表示中なら非表示に変更する
                if (m_blinkRect.Visible)
                {
                    // The count rises only when the rectangle is hidden. Ticks 1 to 14 give 7
                    // show/hide pairs, and tick 15 sees 7 and stops, about 7.5 seconds in all.
                    m_blinkCount++;
                    m_blinkRect.Visible = false;
                }
                else
                {
                    m_blinkRect.Visible = true;
                }

            }
        }

        #endregion

        #region Action notify
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            // Setting the count to the stop value makes the next tick end the blink and hide the
            // rectangle.
            m_blinkCount = 7;

            return base.OnSingleClick(evt, view);
        }

        /// <summary>
        /// ダブルクリックされた場合
        /// </summary>
        /// <param name="evt">対象イベント</param>
        /// <param name="view">対象ビュー</param>
        /// <returns>成否</returns>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            //プロジェクトビューを取得する
            ProjectDrawView prjView = view as ProjectDrawView;
            // Returns false without calling the base handler when the view is not a project view
            // or the device type is unknown.
            if (prjView == null) { return false; }

            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null) { return false; }

            Database.DeviceTypeInfo info = dev.GetDeviceTypeInfo(ModelName);
            if (info == null) { return false; }

            // A device type without an editor opens a device sheet instead, with an empty monitor
            // list keyed by this device's UID.
            if (info.Editor == null)
            {
                Dictionary<string , List<Dictionary<string,object>>> monitorTargets = new Dictionary<string , List<Dictionary<string,object>>>();
                if (monitorTargets == null) { return false; }

                monitorTargets.Add(DeviceUID, new List<Dictionary<string,object>>());
                if (!prjView.OpenDeviceSheet(monitorTargets))
                {
                    return false;
                }

            }
            else
            {
                //エディターを開く
                if (!prjView.OpenEditor())
                {
                    return false;
                }
            }

            // The base double-click handler runs only after the sheet or editor opened
            // successfully.
            return base.OnDoubleClick(evt , view);
        }
        #endregion

        #region Action notify

        /// <summary>
        /// 右クリックでのメニュー表示
        /// </summary>
        /// <param name="view">対象ビュー</param>
        /// <returns>コンテキストメニュー</returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            //デザイナコンテキストメニューを作成
            Designer.UI.DesignerContextMenu menuStrip = new Designer.UI.DesignerContextMenu(view);
            // Returns null when the device or its type entry is missing. It returns a bare menu
            // when the view is not a ProjectDrawView.
            if (menuStrip == null) { return null; }

            //デバイス情報
            Database.DBDevice dev = this.DatabaseInfo as Database.DBDevice;
            if (dev == null) { return null; }

            Database.DeviceTypeInfo info = dev.GetDeviceTypeInfo(ModelName);
            if (info == null) { return null; }

            //プロジェクトビューを取得する
            ProjectDrawView prjView = view as ProjectDrawView;
            if (prjView == null) {return menuStrip; }

            //メニュー作成
            menuStrip = new UI.DesignerContextMenu(view);
            // Tag identifies this device to the click handlers, which run on the project view.
            if (menuStrip == null) { return menuStrip; }

            //決められたタグを設定
            menuStrip.Tag = this;

            //ペーストが可能か？

            //異なるビューペースト
            bool paste = prjView.CanPaste();

            // Device Sheet有無確認
            Designer.Database.DBSheet deviceSheet = Designer.Database.DesignerDatabaseInstance.instance().GetSupportedSheet(SeriesName);
            //エディタ・シート開く
            ToolStripMenuItem openEditorItem;


            //展開のボタン
            Image checkMarkImage = Common.SvgReaderInstance.instance().FromSVGIcon("check" , Designer.Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            // Checked when the device is expanded. Enabled only while the collapse button is
            // visible, which Initialize turns off for a device without interfaces.
            ToolStripMenuItem collapseItem = new ToolStripMenuItem("Open Device", IsExpanded ? checkMarkImage : null, new EventHandler(prjView.OnClickExpand));
            collapseItem.Enabled = CollapsibleButton.Visible && true;
            collapseItem.Checked = IsExpanded;
            menuStrip.Items.Add(collapseItem);

            // Device Sheetがあるなら「Open Device Sheet」メニューを追加する
            if (deviceSheet != null)
            {
                ToolStripMenuItem openSheetItem = new ToolStripMenuItem(
                                "Open Device Sheet", null, new EventHandler(prjView.OnClickOpenSheet));
                openSheetItem.Enabled = true;
                menuStrip.Items.Add(openSheetItem);
            }
            else
            {
                // otherwise, 「Open Device Editor」メニューを追加
                openEditorItem = new ToolStripMenuItem("Open Device Editor", null, new EventHandler(prjView.OnClickOpenEditor));
                // Used only when no device sheet exists for this series, and enabled only when the
                // type has an editor.
                openEditorItem.Enabled = (info.Editor != null) && true;
                menuStrip.Items.Add(openEditorItem);
            }

            //識別ボタン
            ToolStripMenuItem identifyItem = new ToolStripMenuItem("Identify" , null , new EventHandler(prjView.OnClickIdentify));
            // Identify is enabled for every status except lost. Cut and Delete below are disabled
            // while the device is online.
            identifyItem.Enabled = (this.Status != "lost") && true;
            menuStrip.Items.Add(identifyItem);
            // アラート情報メニュー
            ToolStripMenuItem alertInformationItem = new ToolStripMenuItem("Alert Information", null, new EventHandler(prjView.OnClickAlertInformation));
            alertInformationItem.Enabled = prjView.CanAlertInformation();
            menuStrip.Items.Add(alertInformationItem);
            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());

            //切り取りボタン
            Image cutImage = Common.SvgReaderInstance.instance().FromSVGIcon("cut" , Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem cutItem = new ToolStripMenuItem("Cut", cutImage, new EventHandler(prjView.OnClickCut));
            cutItem.Enabled = (this.Status != "online") && true;
            cutItem.ShortcutKeyDisplayString = "Ctrl+X";
            menuStrip.Items.Add(cutItem);
            //複製ボタン
            Image copyImage = Common.SvgReaderInstance.instance().FromSVGIcon("copy" , Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem copyItem = new ToolStripMenuItem("Copy", copyImage , new EventHandler(prjView.OnClickCopy));
            copyItem.Enabled = true;
            copyItem.ShortcutKeyDisplayString = "Ctrl+C";
            menuStrip.Items.Add(copyItem);
            //貼り付けボタン
            Image pasteImage = Common.SvgReaderInstance.instance().FromSVGIcon("paste" , Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
            ToolStripMenuItem pasteItem = new ToolStripMenuItem("Paste", pasteImage , new EventHandler(prjView.OnClickPaste));
            pasteItem.Enabled = paste;
            pasteItem.ShortcutKeyDisplayString = "Ctrl+V";
            menuStrip.Items.Add(pasteItem);

            //パラメータ貼り付けボタン
            ToolStripMenuItem pasteParametersItem = new ToolStripMenuItem("Paste Parameters", null, new EventHandler(prjView.OnClickPasteParameters));
            // Needs both a pasteable clipboard in the view and CanPasteParameters.
            pasteParametersItem.Enabled = paste && CanPasteParameters();
            pasteParametersItem.ShortcutKeyDisplayString = "Shift+V";
            menuStrip.Items.Add(pasteParametersItem);

            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());

            //複製
            ToolStripMenuItem duplicateItem = new ToolStripMenuItem("Duplicate", null, new EventHandler(prjView.OnClickDuplicate));
            duplicateItem.Enabled = true;
            duplicateItem.ShortcutKeyDisplayString = "Ctrl+D";
            menuStrip.Items.Add(duplicateItem);
            //削除ボタン
            ToolStripMenuItem deleteItem = new ToolStripMenuItem("Delete", null, new EventHandler(prjView.OnClickDelete));
            deleteItem.Enabled = (Status != "online") && true;
            menuStrip.Items.Add(deleteItem);

            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());

            // グループ対応 ▼
            bool SupportedZone = IsSupportedForZone;
            ToolStripMenuItem devGroupMenu = new ToolStripMenuItem("Add to Link Group");
            devGroupMenu.Enabled = SupportedZone;
            // The channel submenu is filled only for models that support zones. Otherwise the item
            // is added disabled and empty.
            if (SupportedZone)
            {
                GetChMenu(ref devGroupMenu);
            }
            menuStrip.Items.Add(devGroupMenu);
            // グループ対応 ▲

            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());
            // グループ生成メニュー
            ToolStripMenuItem createGroupItem = new ToolStripMenuItem("Create Device Group", null, new EventHandler(prjView.OnClickCreateGroup));
            createGroupItem.Enabled = prjView.CanCreateGroup();
            menuStrip.Items.Add(createGroupItem);

            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());

            //一番ともにするボタン
            ToolStripMenuItem parentItem = new ToolStripMenuItem("Bring to Front" , null , new EventHandler(prjView.OnClickBringToFront));
            parentItem.Enabled = true;
            menuStrip.Items.Add(parentItem);
            //一番後ろにするボタン
            ToolStripMenuItem backItem = new ToolStripMenuItem("Send to Back" , null , new EventHandler(prjView.OnClickSendToBack));
            backItem.Enabled = true;
            menuStrip.Items.Add(backItem);

            //セパレータ
            menuStrip.Items.Add(new ToolStripSeparator());

            // Device Muteメニュー
            ToolStripMenuItem deviceMute = new ToolStripMenuItem("Device Mute", DeviceMute ? checkMarkImage : null, new EventHandler(prjView.OnClickDeviceMute));
            // Enabled only while online with device mute support. The check mark follows
            // DeviceMute.
            deviceMute.Enabled = this.CanDeviceMute();
            deviceMute.Checked = DeviceMute ? true :false;
            menuStrip.Items.Add(deviceMute);

            return menuStrip;
        }

        /// <summary>
        /// 「新規ゾーン」メニュー・クリック時動作
        /// </summary>
        protected virtual void onClickAddNewZone(System.Object sender, System.EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }

            //オーナーアイテム確認
            if (item.OwnerItem == null)
            {
                return;
            }

            //デザイナコンテキストメニューを作成
            ProjectDrawView prjView = Designer.UI.DesignerContextMenu.FindView(item) as ProjectDrawView;
            if (prjView == null)
            {
                return;
            }
            // The owner item's Name holds the output port index chosen in GetChMenu, or "All".
            prjView.AddTuningZoneByDeviceFromSelection(item.OwnerItem.Name);
        }

        /// <summary>
        /// 「000：OOOO」メニュー・クリック時動作
        /// </summary>
        protected virtual void onClickAddToZone(System.Object sender, System.EventArgs e)
        {
            // The clicked item's Name holds the zone's unique ID, and its owner's Name holds the
            // port index or "All". Both are passed to the view.
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }

            //オーナーアイテム確認
            if (item.OwnerItem == null)
            {
                return;
            }

            //デザイナコンテキストメニューを作成
            ProjectDrawView prjView = Designer.UI.DesignerContextMenu.FindView(item) as ProjectDrawView;
            if (prjView == null)
            {
                return;
            }
            //アイテムの.Nameに選んだZoneのUnique IDが入っている
            prjView.AddTuningZoneItemByDeviceFromSelection(item.Name, item.OwnerItem.Name);
        }

        
        /// <summary>
        /// chメニューを取得する
        /// </summary>
        /// <param name="item">対象メニュー</param>
        /// <returns>成否</returns>
        protected virtual bool GetChMenu(ref ToolStripMenuItem item)
        {
            //接続Signal Port情報を取得
            List<Dictionary<string, object>> ports = new List<Dictionary<string, object>>();
            // Fails, and leaves the menu empty, when the device has no SpeakerOut interface.
            if (!GetSignalPorts(ref ports))
            {
                return false;
            }

            //同じ名前のSignal PortがあるかdictionaryのSortで調べるため、Signal PortのラベルKey、メニューValueのdictionaryを作る
            Common.SortDictionary<string, ToolStripMenuItem> subMenuDictionary = new Common.SortDictionary<string, ToolStripMenuItem>();
            foreach (Dictionary<string, object> val in ports)
            {
                if (val.ContainsKey("out_port_inedx") == false
                    || val.ContainsKey("out_port_name") == false
                    || val.ContainsKey("out_port_label") == false)
                    continue;

                string    portIndex = val["out_port_inedx"].ToString();
                string    portName  = val["out_port_name"].ToString();

                // Ports are grouped by tooltip name. When names repeat, only the first port's
                // index is kept as the submenu Name.
                if (!subMenuDictionary.ContainsKey(portName))
                {
                    ToolStripMenuItem subMenu = new ToolStripMenuItem(portName);
                    subMenu.Name = portIndex;
                    subMenu.DropDownItems.Add(new ToolStripMenuItem("New Group", null, new EventHandler(onClickAddNewZone)));
                    GetExistingZoneMenu(ref subMenu);         //グループ対応	既存のゾーンをバインドするメニューをサブメニューに積む
                    subMenuDictionary.Add(portName, subMenu);
                }
            }
            //メニューに作成した複数のメニューをSortした順に積む
            foreach (KeyValuePair<string, ToolStripMenuItem> aMenu in subMenuDictionary)
            {
                item.DropDownItems.Add(aMenu.Value);
            }

            // 「All」メニュー積む。
            ToolStripMenuItem subMenuAll = new ToolStripMenuItem("All");
            // The "All" entry is always appended after the per-port submenus, with the Name "All"
            // that the click handlers pass on.
            subMenuAll.Name = "All";
            subMenuAll.DropDownItems.Add(new ToolStripMenuItem("New Group", null, new EventHandler(onClickAddNewZone)));
            GetExistingZoneMenu(ref subMenuAll);         //グループ対応	既存のゾーンをバインドするメニューをサブメニューに積む
            item.DropDownItems.Add(subMenuAll);

            return true;
        }

        /// <summary>
        /// 既存のゾーンをバインドするメニューをサブメニューに積む。
        /// </summary>
        /// <param name="item">対象メニュー</param>
        /// <returns>成否</returns>
        protected virtual bool GetExistingZoneMenu(ref ToolStripMenuItem item)
        {
            //zone群情報取得
            List<Dictionary<string, object>> zones = new List<Dictionary<string, object>>();
            // Zones are fetched from the connector every time a submenu is built. A failed fetch
            // leaves only "New Group" in that submenu.
            if (!Designer.Connector.ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref zones))
            {
                return false;
            }

            // The separator is added only when zones exist, so it divides "New Group" from the
            // zone list.
            if (zones.Count > 0) { item.DropDownItems.Add(new ToolStripSeparator()); }

            //全ゾーン情報を一時管理　// Sortで昇順
            Common.SortDictionary<string, ToolStripMenuItem> zoneMenuDictionary = new Common.SortDictionary<string, ToolStripMenuItem>();
            foreach (Dictionary<string, object> val in zones)
            {
                if (val.ContainsKey("zone_uniq_id") == false
                    || val.ContainsKey("zone_label") == false)
                    continue;

                string chID    = val["zone_uniq_id"].ToString();
                string chLabel = val["zone_label"].ToString();

                // The menu text and Name are fixed here, before the key is adjusted, so the text
                // keeps the original label.
                ToolStripMenuItem newMenu = new ToolStripMenuItem(chLabel, null, new EventHandler(onClickAddToZone));
                newMenu.Name = chID;
                // Duplicate labels get trailing spaces until the key is unique. Two zones named
                // "Main" become the keys "Main" and "Main ".
                while (zoneMenuDictionary.ContainsKey(chLabel))
                { chLabel = chLabel + " "; }
                zoneMenuDictionary.Add(chLabel, newMenu);
            }
            // Sorting by the padded keys puts equal labels next to each other in insertion order.
            zoneMenuDictionary.Sort();
            //メニューに末尾空白のついたラベルで積む
            foreach (KeyValuePair<string, ToolStripMenuItem> aMenu in zoneMenuDictionary)
            {
                item.DropDownItems.Add(aMenu.Value);
            }
            return true;
        }

        #endregion

        #region Virtual function

        /// <summary>
        /// パラメータのアドレスを取得する
        /// </summary>
        /// <param name="name">パラメータ名</param>
        /// <returns>対象アドレス</returns>
        public virtual string GetParameterAddress(string name)
        {
            // An empty name returns an empty string. Otherwise the address of the first entry with
            // that name is returned, or an empty string if none matches.
            if (name == string.Empty)
            {
                return string.Empty;
            }

            foreach (ParameterInfo info in m_parameters)
            {
                if (info.Name == name)
                {
                    return info.Address;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// パラメータの値を取得する
        /// </summary>
        /// <param name="addr">パラメータアドレス</param>
        /// <returns></returns>
        public virtual object GetParameterValue(string addr)
        {
            //値確認
            if (addr == string.Empty)
            {
                return null;
            }

            //パラメータ一覧より現在の値を取得する
            foreach (ParameterInfo info in m_parameters)
            {
                // Returns the value of the first entry with that address, or null when the address
                // is empty or unknown.
                if (info.Address == addr)
                {
                    return info.Value;
                }
            }

            return null;
        }
        
        /// <summary>
        /// パラメータの値を変更する
        /// </summary>
        /// <param name="addr">アドレス</param>
        /// <param name="value">値</param>
        /// <returns>成否</returns>
        public virtual bool SetParameterValue(string addr, object value)
        {
            //値確認
            if (addr == string.Empty || value == null)
            {
                return false;
            }

            //パラメータ一覧へセットする
            foreach (ParameterInfo info in m_parameters)
            {
                // Only an existing entry is updated. An unknown address, an empty address or a
                // null value returns false and adds nothing.
                if (info.Address == addr)
                {
                    info.Value = value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ペリフェラル強調表示を色とテキストで設定する
        /// </summary>
        /// <param name="primary">表示色 true:選択色(プライマリー) false:非選択色(セカンダリ)</param>
        /// <param name="on">true:表示 false:非表示</param>
        /// <param name="text">強調テキスト</param>
        public virtual bool SetPeripheralHighlight(bool primary, bool on, string text = "")
        {
            //undo履歴に残さない
            if (Document != null)
            {
                Document.SkipsUndoManager = true;
            }

            string periType = "";
            // Models with no peripheral type in the device description are left unchanged, and the
            // undo manager is turned back on before returning false.
            if (!(Common.DevDescReaderInstance.instance().GetDevDescForADECIA(ref periType, ModelName)))
            {
                //undo履歴に残す
                if (Document != null)
                {
                    Document.SkipsUndoManager = false;
                }
                return false;
            }

            // Primary uses the selected color with a solid line. Otherwise the unselected color
            // with a dash pattern is used.
            if (primary)
            {
                m_peripheralHighlightRect.PenColor = DNVAL.DEVICE_PERIPHERAL_SELECT_COLOR;
                m_peripheralHighlightRect.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }
            else
            {
                m_peripheralHighlightRect.PenColor = DNVAL.DEVICE_PERIPHERAL_UNSELECT_COLOR;
                m_peripheralHighlightRect.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // Dash lengths 4 and 2 repeat, giving 4-unit dashes with 2-unit gaps, scaled by
                // the pen width.
                float[] dashValsArray = { 4f, 2f, 4f, 2f };
                m_peripheralHighlightRect.Pen.DashPattern = dashValsArray;
            }

            // A "core" device shows only the rectangle: the badge is cleared and hidden whatever
            // text was passed.
            if (periType == "core")
            {
                m_peripheralHighlightLabel.Text = "";
                m_peripheralHighlightRect.Visible = on;
                m_peripheralHighlightLabel.Visible = false;
            }
            else
            {
                m_peripheralHighlightLabel.Text = text;
                m_peripheralHighlightRect.Visible = on;
                // For other peripheral types, the badge is shown with the rectangle only when the
                // text is not empty.
                if (m_peripheralHighlightLabel.Text == "")
                {
                    m_peripheralHighlightLabel.Visible = false;
                }
                else
                {
                    m_peripheralHighlightLabel.Visible = on;
                }
            }

            // 配置再計算
            m_peripheralHighlightLabel.LayoutChildren(null);
            //undo履歴に残す
            if (Document != null)
            {
                // The undo manager is turned back on here as well, so both return paths restore
                // it.
                Document.SkipsUndoManager = false;
            }
            return true;
        }

        #endregion

    }
}
