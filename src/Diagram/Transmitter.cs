/*
 * Represents a transmitter node on a diagram. It builds a rectangle icon, a label centered above
 * the icon, a picture near the icon's top-right corner and left-side ports, all from the
 * DBTransmitter entry stored under the "Transmitter" key and from the object-type entry named by
 * m_typeName. Initialize(uid, mode, typeName, label) stores the strings, then runs
 * Initialize(uid), which adds the picture, applies the trimmed label and copies the wiring steps.
 * Property export, style saving and label or type changes read the same icon and label objects.
 * Changes go to the backend through Connector.ConnectorInterface.notify, with a key built by
 * GetNotifyKey. A receiver is paired with this node by matching label text, and their ports are
 * paired by index or port number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;
using System.Drawing;
using System.Runtime.CompilerServices;
using Designer.Database;
using Designer.UI;
using Designer.Common;

namespace Designer.Diagram
{
    /// <summary>
    /// オブジェクト送信器の実装クラス
    /// </summary>
    [Serializable]
    class Transmitter : DesignerNode
    {
        /// <summary>表示画像オブジェクト</summary>
        private InvertImage m_image;

        /// <summary>オブジェクトタイプ名称</summary>
        private string m_typeName = string.Empty;

        /// <summary>表示モード</summary>
        private string m_mode = string.Empty;

        /// <summary>初期ラベル</summary>
        private string m_defaultLabel = string.Empty;

        /// <summary>オブジェクトタイプの名称を取得します。</summary>
        public string ObjectTypeName { get { return this.m_typeName; } }

        /// <summary>オブジェクトラベルを取得します。</summary>
        public string ObjectLabel
        {
            get
            {
                // Returns an empty string instead of null when there is no label object, so label
                // comparisons such as the one in GetConnectionPort and the exported "object_label"
                // never see null.
                if (null == this.TopLabel) { return string.Empty; }
                return this.TopLabel.Text;
            }
        }

        /// <summary>モード名称を取得します。</summary>
        public override string ObjectDispMode { get { return this.m_mode; } }

        /// <summary>オブジェクト情報を取得します。</summary>
        public override DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } }

        /// <summary>描画オブジェクトの塊か否かを取得します。</summary>
        public override bool IsSelfContained { get { return true; } }

        /// <summary>処理対象先頭オブジェクトか否かを取得します。</summary>
        /// <returns>処理対象先頭オブジェクトか否か</returns>
        public override bool IsTopObject { get { return true; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">表示モード</param>
        /// <param name="typeName">オブジェクトタイプ名称</param>
        /// <param name="label">ラベル</param>
        public Transmitter(string mode, string typeName, string label)
        {
            // Only the strings are stored here; no child objects are created until Initialize(uid)
            // adds the picture and applies the default label.
            this.m_mode = mode;
            this.m_typeName = typeName;
            this.m_defaultLabel = label;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Transmitter()
        {
        }

        /// <summary>
        /// オブジェクト追加
        /// </summary>
        /// <param name="uid">オブジェクトUID</param>
        public override void Initialize(string uid)
        {
            // Base initialization runs first; the steps after it check the picture and TopLabel
            // for null and skip themselves when either is absent.
            base.Initialize(uid);
            // CreateImage is virtual; if an override returns something that is not an InvertImage,
            // m_image stays null, nothing is added, and LayoutImage returns early.
            this.m_image = this.CreateImage() as InvertImage;
            if (null != this.m_image) { this.Add(this.m_image); }

            // The stored default label is trimmed before use, e.g. "  TX1 " becomes "TX1", which
            // matches the trimming SetLabel applies to later edits.
            if (null != this.TopLabel) { this.TopLabel.Text = this.m_defaultLabel.Trim(); }

            // The wiring steps are copied from the database entry; when DatabaseInfo is not a
            // DBTransmitter, the current step values are left as they are.
            DBTransmitter dbInfo = this.DatabaseInfo as DBTransmitter;
            if (null != dbInfo) {
                this.FromEndSegmentLengthStep = dbInfo.OutputWiringStep;
                this.ToEndSegmentLengthStep = dbInfo.InputWiringStep;
            }
        }

        /// <summary>
        /// オブジェクト追加
        /// </summary>
        /// <param name="uid">オブジェクトUID</param>
        /// <param name="mode">表示モード</param>
        /// <param name="typeName">オブジェクトタイプ名称</param>
        /// <param name="label">ラベル</param>
        public void Initialize(string uid, string mode, string typeName, string label)
        {
            //ロード状態の設定
            this.Loading = true;

            // 文字列の保存
            this.m_mode = mode;
            // The type name and label are stored before Initialize(uid) runs, so the overridden
            // Initialize and the creation methods see the new values rather than the constructor's
            // values.
            this.m_typeName = typeName;
            this.m_defaultLabel = label;

            // 基礎情報の設定
            this.Initialize(uid);
            // Loading spans the whole Initialize(uid) call, so any code that checks it treats the
            // node as loading for the entire setup.
            this.Loading = false;
        }

        /// <summary>オブジェクト名称を獲得する。</summary>
        /// <returns>オブジェクト名称</returns>
        public override string GetObjectName() { return this.DatabaseInfo.Name; }

        /// <summary>カーソルタイプを取得します。</summary>
        /// <param name="view">ビュー</param>
        /// <returns>カーソル名称</returns>
        public override string GetCursorName(GoView view) {
            // The same cursor name is returned for every view; the view argument is not consulted.
            return "SizeAll";
        }

        /// <summary>バックエンドの通知用キー情報を取得します。</summary>
        /// <param name="key">通信対象キー情報</param>
        /// <returns>処理結果(true:正常,false:異常)</returns>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // The base entries are gathered first, and the entries below are added only when their
            // keys are absent, so a value already placed by the base class or the caller is kept.
            if (false == base.GetNotifyKey(ref key)) { return false; }
            DBTransmitter info = this.DatabaseInfo as DBTransmitter;
            // A missing DBTransmitter entry fails the call even after the base succeeded; in that
            // case the key may already contain the base entries.
            if (null == info) { return false; }

            if (false == key.ContainsKey("object_type_name")) {
                key.Add("object_type_name", this.m_typeName);
            }
            if (false == key.ContainsKey("object_db_key")) {
                key.Add("object_db_key", info.DatabaseKey);
            }
            return true;
        }

        /// <summary>
        /// アイコンの情報を取得する。
        /// </summary>
        /// <param name="vals">設定値</param>
        /// <returns>アイコン情報</returns>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            // Every failure path, including any exception caught below, returns false without
            // touching vals; vals is replaced only once all values have been collected.
            try
            {
                // アイコン部(定位置に配置しているオブジェクト)
                DesignerRectangle icon = this.Icon as DesignerRectangle;
                if (null == icon) { return false; }

                // 最小サイズの取得
                System.Drawing.RectangleF min = this.GetMinimumBounds();
                System.Drawing.SizeF minSize = new System.Drawing.SizeF();
                // The minimum size is measured from the icon's top-left corner to the far corner
                // of the minimum bounds; e.g. an icon at (100,50) with bounds reaching right 180
                // and bottom 130 gives a min_width of 80 and a min_height of 80.
                minSize.Width = min.Right - icon.Left;
                minSize.Height = min.Bottom - icon.Top;

                DBTransmitter dbInfo = this.DatabaseInfo as DBTransmitter;
                if (null == dbInfo) { return false; }
                // The form name comes from the type entry that matches the current m_typeName; an
                // unknown type name makes the whole export fail.
                ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(this.ObjectTypeName);
                if (null == typeInfo) { return false; }

                Dictionary<string, object> val = new Dictionary<string, object>()
                {
                    { "object_form_name", typeInfo.ObjectFormName },
                    { "object_form_edit", 1 < dbInfo.ObjectTypeInfoList.Count },
                    { "object_label", this.ObjectLabel},
                    { "object_font_color", DesignerColor.SimpleString(this.TopLabel.TextColor) },
                    { "background_color", DesignerColor.SimpleString(icon.BrushColor) },
                    { "object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor) },
                    { "object_border_color", DesignerColor.SimpleString(icon.PenColor) },
                    { "object_brush_style", icon.BrushStyle.ToString() },
                    { "x", this.Location.X },
                    { "y", this.Location.Y },
                    { "width", this.Size.Width },
                    { "height", this.Size.Height },
                    { "max_width", this.MaxWidth },
                    { "max_height", this.MaxHeight },
                    { "min_width", minSize.Width },
                    { "min_height", minSize.Height },
                    { "object_output_wiring_step", this.FromEndSegmentLengthStep },
                    { "object_input_wiring_step", this.ToEndSegmentLengthStep },
                    { "object_editable", this.Editable },
                };
                // GetFontValue adds font entries to the same dictionary; if it fails, the export
                // stops and the caller's list is left unchanged.
                if (!this.GetFontValue(ref val)) { return false; }

                // A fresh list with a single dictionary replaces whatever the caller passed in;
                // nothing is appended to the old list.
                vals = new List<Dictionary<string, object>>();
                vals.Add(val);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// 左方向にポート情報を複製できるか否かを判定する。[post]
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <returns>処理結果(true:成功/false:失敗)</returns>
        public override bool CanDuplicatePortLabelToLeft(GoView view)
        {
            // Only a DeviceFreeConfigDrawView allows label duplication; every other view gets
            // false.
            if (null == view as DeviceFreeConfigDrawView) { return false; }
            // Succeeds at the first left port that has a non-empty label and at least one link;
            // ports that are not Port instances, have no label or have no links are skipped.
            for (int i = 0; i < this.LeftPortsCount; ++i) {
                Port port = this.GetLeftPort(i) as Port;
                if (null == port) { continue; }
                if (port.Label.Text == string.Empty) { continue; }
                if (0 < port.LinksCount) { return true; }
            }
            return false;
        }

        /// <summary>
        /// 右方向にポート情報を複製できるか否かを判定する。[pre]
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <returns>処理結果(true:成功/false:失敗)</returns>
        public override bool CanDuplicatePortLabelToRight(GoView view)
        {
            // Applies the same view restriction as the left-direction check.
            DeviceFreeConfigDrawView deviceView = view as DeviceFreeConfigDrawView;
            if (null == deviceView) { return false; }

            for (int i = 0; i < this.LeftPortsCount; ++i) {
                Port precedePort = this.GetLeftPort(i) as Port;
                if (null == precedePort) { continue; }
                if (precedePort.Label.Text == string.Empty) { continue; }

                // この送信器に接続している受信器取得
                GoCollection transmitters = deviceView.SearchReceiverConnectedTransmitter(this);
                if (0 == transmitters.Count) { continue; }

                foreach (GoObject elem in transmitters)
                {
                    Receiver transmitter = elem as Receiver;
                    if (null == transmitter) { continue; }

                    // フォローポートを取得
                    Port followPort = transmitter.GetRightPort(i) as Port;
                    if (null == followPort) { continue; }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// DBに保存するためのスタイル情報を取得する。
        /// </summary>
        /// <returns>処理結果(true:成功/false:失敗)</returns>
        public override bool SetStyleForDatabase()
        {
            // Copies the current look of the label and icon into the DBTransmitter returned by
            // DatabaseInfo, which is the same entry that CreateIcon and CreateTopLabel read.
            DBTransmitter dbInfo = this.DatabaseInfo as DBTransmitter;
            if (null == dbInfo) { return false; }
            DesignerRectangle icon = this.Icon as DesignerRectangle;
            if (null == icon) { return false; }

            // PointFont is saved rather than the drawing Font; CreateTopLabel builds PointFont
            // from these point values and derives the pixel font from it, so the round trip stays
            // in points.
            dbInfo.FontName = this.TopLabel.PointFont.Name;
            dbInfo.FontSize = this.TopLabel.PointFont.Size;
            // Each style flag is tested separately by masking; e.g. Bold|Underline sets FontBold
            // and FontUnderline and clears FontItalic and FontStrikeout.
            dbInfo.FontBold = (this.TopLabel.PointFont.Style & FontStyle.Bold) != 0;
            dbInfo.FontItalic = (this.TopLabel.PointFont.Style & FontStyle.Italic) != 0;
            dbInfo.FontStrikeout = (this.TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
            dbInfo.FontUnderline = (this.TopLabel.PointFont.Style & FontStyle.Underline) != 0;
            dbInfo.FontColor = this.TopLabel.TextColor;
            dbInfo.BackColor = icon.BrushColor;
            dbInfo.ForeColor = icon.BrushForeColor;
            dbInfo.BorderColor = icon.PenColor;
            // The brush style is saved as its enum name, which CreateIcon parses back with
            // TryParse.
            dbInfo.BrushStyle = icon.BrushStyle.ToString();
            dbInfo.OutputWiringStep = this.FromEndSegmentLengthStep;
            dbInfo.InputWiringStep = this.ToEndSegmentLengthStep;
            // The saved size is the icon's size, not the whole node's bounds, so the label and the
            // picture are not counted.
            dbInfo.Width = icon.Size.Width;
            dbInfo.Height = icon.Size.Height;
            return true;
        }

        /// <summary>
        /// 基礎オブジェクト(アイコンオブジェクト)の生成。
        /// </summary>
        protected override GoObject CreateIcon()
        {
            // Without a DBTransmitter entry no icon is built and null is returned.
            DBTransmitter info = this.DatabaseInfo as DBTransmitter;
            if (null == info) { return null; }
            DesignerRectangle icon = new DesignerRectangle();
            if (null == icon) { return null; }
            icon.Size = new SizeF(info.Width, info.Height);

            GoBrushStyle brushStyleEnum;
            // A brush style string that does not parse as a GoBrushStyle leaves the rectangle's
            // default style; the three colors are applied either way.
            if (System.Enum.TryParse<GoBrushStyle>(info.BrushStyle, out brushStyleEnum)) { icon.BrushStyle = brushStyleEnum; }
            icon.BrushColor = info.BackColor;
            icon.BrushForeColor = info.ForeColor;
            icon.PenColor = info.BorderColor;
            return icon;
        }

        /// <summary>
        /// 表示画像オブジェクトの生成。
        /// </summary>
        protected virtual GoImage CreateImage()
        {
            InvertImage image = new InvertImage();
            if (null == image) { return null; }
            // The picture is a fixed resource and cannot be selected on its own.
            image.Image = Designer.Properties.Resources.object_transmitter;
            image.Selectable = false;
            return image;
        }
 
        /// <summary>
        /// ラベルオブジェクトの生成。
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            DBTransmitter info = this.DatabaseInfo as DBTransmitter;
            if (null == info) { return null; }
            
            LabelText label = new LabelText();
            // The style starts at Regular and each database flag ORs in its bit; e.g. FontBold
            // plus FontItalic gives Bold|Italic.
            FontStyle style = FontStyle.Regular;
            if (info.FontBold) { style |= FontStyle.Bold; }
            if (info.FontItalic) { style |= FontStyle.Italic; }
            if (info.FontStrikeout) { style |= FontStyle.Strikeout; }
            if (info.FontUnderline) { style |= FontStyle.Underline; }
            // Name, size and style come from the database, while the unit, character set and
            // vertical flag are taken from DNVAL.OBJECT_DEFAULT_LABEL_FONT.
            Font adjust = new Font(info.FontName, info.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font gdiFont;
            // The converted pixel font is used for drawing; the unconverted font is kept in
            // PointFont, which SetStyleForDatabase saves.
            FontConvertion.ConvertUnitPt2Pix(adjust, out gdiFont);
            label.PointFont = adjust;
            label.Font = gdiFont;
            label.TextColor = info.FontColor;
            return label;
        }

        /// <summary>
        /// ポートリストの生成
        /// </summary>
        /// <returns>ポートリスト</returns>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            // Returns null when the database entry or the type entry for m_typeName is missing;
            // otherwise the list comes from CreatePorts and may be empty.
            DBTransmitter object_info = this.DatabaseInfo as DBTransmitter;
            if (null == object_info) { return null; }
            ObjectTypeInfo type_info = object_info.GetObjectTypeInfo(this.m_typeName);
            if (null == type_info) { return null; }

            // ポートの作成
            return this.CreatePorts(type_info.LeftPorts);
        }

        /// <summary>
        /// ポートリストの生成
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            // Null entries and ports that SetPort rejects are skipped, so the list can be shorter
            // than dbPorts, and a list index can differ from the port's No.
            List<DesignerPort> createPorts = new List<DesignerPort>();
            foreach (PortInfo data in dbPorts)
            {
                if (null == data) { continue; }
                Port port = new Port();
                // isNew is passed as true, so every new port also gets the background and label
                // colors from its style.
                if ((null == port) || !this.SetPort(port, data, true)) { continue; }
                createPorts.Add(port);
            }
            return createPorts;
        }


        /// <summary>
        /// ポートの設定。
        /// </summary>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false)
        {
            if (null == port) { return false; }
            if (null == dbPortInfo) { return false; }
            // The port must already carry a DBPort style through its own DatabaseInfo; its size
            // and colors are taken from that style.
            DBPort dbPortStyle = port.DatabaseInfo as DBPort;
            if (null == dbPortStyle) { return false; }

            // ポートタイプの設定
            string treatType = dbPortInfo.Type;
            // The node's display mode overrides the database type: "audio" and "control" force the
            // matching fixed port types, and any other mode keeps dbPortInfo.Type.
            if (ObjectDispMode == "audio") { treatType = DNVAL.PORT_TYPE_AUDIO; }
            else if (ObjectDispMode == "control") { treatType = DNVAL.PORT_TYPE_CONTROL; }

            port.No = dbPortInfo.No;
            // Every port is set to the "free" display mode, whatever this node's own mode is.
            port.ObjectDispMode = "free";
            port.Type = treatType;
            // An unnamed port gets a one-based number as its tooltip; e.g. port No 0 shows "1".
            if (dbPortInfo.Name == string.Empty) { port.ToolTipName = (port.No + 1).ToString(); }
            else { port.ToolTipName = dbPortInfo.Name; }
            port.Size = new SizeF(dbPortStyle.Width, dbPortStyle.Height);
            // Colors are applied only to new ports, so reconfiguring an existing port keeps its
            // current colors.
            if (isNew)
            {
                port.SetColor(dbPortStyle.BackColor);
                port.Label.TextColor = dbPortStyle.FontColor;
            }
            return true;
        }

        /// <summary>
        /// オブジェクトの配置。
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            // The base layout runs first, so the picture is placed relative to the icon's final
            // position.
            base.LayoutChildren(childchanged);
            this.LayoutImage();
        }

        /// <summary>
        /// ラベルオブジェクトの配置。
        /// </summary>
        protected override void LayoutTopLabel()
        {
            if (null == this.Icon) { return; }
            if (null == TopLabel) { return; }

            // ラベル位置(アイコン上部中央)
            this.TopLabel.SetSpotLocation(GoObject.BottomCenter, this.Icon, GoObject.TopCenter);
        }

        /// <summary>
        /// 表示画像オブジェクトの配置。
        /// </summary>
        protected virtual void LayoutImage()
        {
            if (null == this.Icon) { return; }
            if (null == this.m_image) { return; }

            // 表示画像の調整(アイコン右上)
            this.m_image.SetSpotLocation(GoObject.TopRight, this.Icon, GoObject.TopRight);
            // After the top-right corners are aligned, the picture moves 3 units left and 3 down;
            // e.g. an icon corner at (200,40) puts the picture's top-right at (197,43).
            this.m_image.Location = new PointF(this.m_image.Location.X - 3, this.m_image.Location.Y + 3);
        }

        /// <summary>
        /// オブジェクトの最小サイズ取得
        /// </summary>
        /// <returns>最小サイズ</returns>
        public override System.Drawing.RectangleF GetMinimumBounds()
        {
            // 領域サイズの取得
            RectangleF min = this.GetBoundsForInObjects();

            // オブジェクトが存在しない時に初期サイズを設定
            if (true == min.IsEmpty) {
                // When the children give a rectangle with no positive width or height, the node's
                // location with DNVAL.TR_OBJECT_MIN_SIZE is used instead.
                min.Location = this.Location;
                min.Size = DNVAL.TR_OBJECT_MIN_SIZE;
            }
            return min;
        }

        /// <summary>
        /// 当オブジェクト用の右クリックコンテキストメニューを作成する。
        /// </summary>
        /// <param name="view">ビュー</param>
        /// <returns>コンテキストメニュー</returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // Stays null, and so no menu is shown, unless the document is a
            // DeviceFreeConfigDocument; a view that is not a DesignerDrawView also returns null.
            DesignerContextMenu contextMenu = null;

            // 書式部品入力画面での作成
            if (base.Document is DeviceFreeConfigDocument)
            {
                DesignerDrawView drawView = view as DesignerDrawView;
                if (null == drawView) { return null; }
                contextMenu = new DesignerContextMenu(view);
                // Tag carries this node along with the menu.
                contextMenu.Tag = this;
                contextMenu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                // 対となる受信器を表示
                ToolStripMenuItem findPairMenu = new ToolStripMenuItem("Find Pair", null, drawView.OnClickFindPair);
                // Find Pair is always enabled, and it is the only item given real ShortcutKeys;
                // the others only display a shortcut string.
                findPairMenu.Enabled = true;
                findPairMenu.ShortcutKeys = (Keys.Control | Keys.F);
                contextMenu.Items.Add(findPairMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // カットの設定
                System.Drawing.Image cutImage = SvgReaderInstance.instance().FromSVGIcon("cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
                ToolStripMenuItem cutMenu = new ToolStripMenuItem("Cut", cutImage, drawView.OnClickCut);
                // Each item's enabled state is read from the view once, when the menu is built.
                cutMenu.Enabled = drawView.CanCut();
                cutMenu.ShortcutKeyDisplayString = "Ctrl+X";
                contextMenu.Items.Add(cutMenu);

                // コピーの設定
                System.Drawing.Image copyImage = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
                ToolStripMenuItem copyMenu = new ToolStripMenuItem("Copy", copyImage, drawView.OnClickCopy);
                copyMenu.Enabled = drawView.CanCopy();
                copyMenu.ShortcutKeyDisplayString = "Ctrl+C";
                contextMenu.Items.Add(copyMenu);

                // 貼り付けの設定
                System.Drawing.Image pasteImage = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
                ToolStripMenuItem pasteMenu = new ToolStripMenuItem("Paste", pasteImage, drawView.OnClickPaste);
                pasteMenu.Enabled = drawView.CanPaste();
                pasteMenu.ShortcutKeyDisplayString = "Ctrl+V";
                contextMenu.Items.Add(pasteMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // 複製の設定
                ToolStripMenuItem duplicateMenu = new ToolStripMenuItem("Duplicate", null, drawView.OnClickDuplicate);
                duplicateMenu.Enabled = drawView.CanDuplicate();
                duplicateMenu.ShortcutKeyDisplayString = "Ctrl+D";
                contextMenu.Items.Add(duplicateMenu);

                // 削除の設定
                ToolStripMenuItem deleteMenu = new ToolStripMenuItem("Delete", null, drawView.OnClickDelete);
                deleteMenu.Enabled = drawView.CanDelete();
                contextMenu.Items.Add(deleteMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // 前面へ移動の設定
                ToolStripMenuItem bringMenu = new ToolStripMenuItem("Bring to Front", null, drawView.OnClickBringToFront);
                bringMenu.Enabled = drawView.CanMoveObjects();
                contextMenu.Items.Add(bringMenu);

                // 背面へ移動の設定
                ToolStripMenuItem sendMenu = new ToolStripMenuItem("Send to Back", null, drawView.OnClickSendToBack);
                sendMenu.Enabled = drawView.CanMoveObjects();
                contextMenu.Items.Add(sendMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // ワイヤのまとめを解除の設定
                ToolStripMenuItem unBundleWiresMenu = new ToolStripMenuItem("Unbundle Wires", null, drawView.OnClickUnbundleWires);
                unBundleWiresMenu.Enabled = drawView.CanUnbundleWires();
                contextMenu.Items.Add(unBundleWiresMenu);

                // ワイヤのまとめを設定
                ToolStripMenuItem bundleWiresMenu = new ToolStripMenuItem("Bundle Wires", null, drawView.OnClickBundleWires);
                bundleWiresMenu.Enabled = drawView.CanBundleWires();
                contextMenu.Items.Add(bundleWiresMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // ポートのラベルを右方向に複製
                ToolStripMenuItem duplicateRightMenu = new ToolStripMenuItem("Duplicate Port Label - to the right", null, drawView.OnClickDuplicatePortLabelToRight);
                // Enabling uses the view's own parameterless checks, not this node's
                // CanDuplicatePortLabelToRight or CanDuplicatePortLabelToLeft overrides.
                duplicateRightMenu.Enabled = drawView.CanDuplicatePortLabelToRight();
                contextMenu.Items.Add(duplicateRightMenu);

                // ポートのラベルを左方向に複製
                ToolStripMenuItem duplicateLeftMenu = new ToolStripMenuItem("Duplicate Port Label - to the left", null, drawView.OnClickDuplicatePortLabelToLeft);
                duplicateLeftMenu.Enabled = drawView.CanDuplicatePortLabelToLeft();
                contextMenu.Items.Add(duplicateLeftMenu);
                contextMenu.Items.Add(new ToolStripSeparator());

                // ユーザ定義部品の作成
                ToolStripMenuItem groupMenu = new ToolStripMenuItem("Create User Defined Block", null, drawView.OnClickCreateGroup);
                groupMenu.Enabled = drawView.CanCreateGroup();
                contextMenu.Items.Add(groupMenu);
            }
            return contextMenu;
        }

        /// <summary>
        /// 対のポートを取得
        /// </summary>
        /// <param name="port">元となるポート</param>
        /// <returns>対のポート(種別はエラーとなる可能性がある)</returns>
        public Port GetConnectionPort(Port port)
        {
            // The pair is found by label: the first Receiver in the document whose ObjectLabel
            // equals this node's label, so the collection's order decides which one wins when
            // several receivers share a label.
            if (null == port) { return null; }

            // ドキュメントの検索
            DesignerDocument doc = base.Document as DesignerDocument;
            if (null == doc) { return null; }

            // 受信器の検索
            Receiver reiceiver = null;
            GoCollection objList = doc.GetTypeMatchObjects(doc, typeof(Receiver));
            foreach (GoObject go in objList) {
                Receiver work = go as Receiver;
                if (null == work) { continue; }
                if (work.ObjectLabel != this.ObjectLabel) { continue; }
                reiceiver = work;
                break;
            }

            // 対となるポートの取得
            if (null == reiceiver) { return null; }
            // The partner port is the receiver's right port whose index equals the source port's
            // No; e.g. left port No 2 pairs with right port 2, and the result is null if that port
            // is missing or not a Port.
            return reiceiver.GetRightPort(port.No) as Port;
        }

        /// <summary>値を変更する。</summary>
        /// <param name="e">値変更情報</param>
        /// <param name="undo">UndoRedo可否</param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string sendCommand = string.Empty;
            List<Dictionary<string, object>> sendData = new List<Dictionary<string, object>>();
            Dictionary<string, object> variables = new Dictionary<string, object>();

            // オブジェクトタイプの変更
            if (e.SubHint == (int)TransmitterSubHint.ObjectType) { this.ChangedValueForObjectType(ref sendCommand, ref variables, e, undo); }
            else { base.ChangeValue(e, undo); }

            // 送信情報の取得
            if ((sendCommand != string.Empty) && (0 < variables.Count))
            {
                // Designer.Diagram.DesignerObject.OnChangeObjectType() 参考
                sendData.Add(variables);
                Dictionary<string, object> key = new Dictionary<string, object>();
                // If the notify key cannot be built, the change stays local and nothing is sent.
                if (true == this.GetNotifyKey(ref key)) { Connector.ConnectorInterface.notify(sendCommand, key, sendData); }
            }
            return;
        }

        /// <summary>
        /// オブジェクトタイプ変更時の送信情報を獲得する。([pre]ObjectForm)
        /// </summary>
        /// <param name="cmd">送信コマンド</param>
        /// <param name="val">送信情報</param>
        /// <param name="e">値変更情報</param>
        /// <param name="undo">UndoRedo有無</param>
        /// <returns>処理結果(true:正常,false:異常)</returns>
        private bool ChangedValueForObjectType(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            // 値の取得
            string oldValue = null;
            string newValue = null;
            // With undo true the type reverts to e.OldValue; otherwise the names are swapped, and
            // the type becomes e.NewValue.
            if (true == undo) {
                oldValue = e.OldValue as string;
                newValue = e.NewValue as string;
            }
            else {
                oldValue = e.NewValue as string;
                newValue = e.OldValue as string;
            }

            // オブジェクトタイプ情報の変更
            this.m_typeName = oldValue;

            // ステンシルに登録されたオブジェクト情報取得
            DBTransmitter dbInfo = this.DatabaseInfo as DBTransmitter;
            if (null == dbInfo) { return false; }
            // Both names must resolve to type entries; if either is unknown, the method returns
            // false with cmd left empty, so ChangeValue sends nothing.
            ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(oldValue);
            if (null == typeInfo) { return false; }
            ObjectTypeInfo typeInfo2 = dbInfo.GetObjectTypeInfo(newValue);
            if (null == typeInfo2) { return false; }

            // 送信情報の検査
            if ((null != oldValue) && (null != newValue))
            {
                cmd = "designer_notify_set_object_form";
                // The form name sent belongs to the name just applied: when the names differ that
                // is oldValue's entry, and when they match, newValue's entry is looked up by the
                // same string.
                if (oldValue != newValue) {
                    // 送信桁
                    val.Add("object_form_name", typeInfo.ObjectFormName);
                }
                else {
                    // 送信桁
                    val.Add("object_form_name", typeInfo2.ObjectFormName);
                }
            }
            return true;
        }

        /// <summary>ラベルの設定を行う。</summary>
        /// <param name="vals">ラベル情報</param>
        /// <param name="notify">通知設定(true:バックエンドに送信, false:バックエンドに未送信)</param>
        /// <returns>設定結果(true:成功, false:失敗)</returns>
        public override bool SetLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            // Only the first dictionary is used, and the list must contain at least one entry.
            if (null == vals) { return false; }
            if (1 > vals.Count) { return false; }
            Dictionary<string, object> val = vals[0];
            if (null == val) { return false; }

            // 送信データの確認
            if (false == val.ContainsKey("object_label")) { return false; }
            string oldLabel = this.TopLabel.Text;
            string newLabel = val["object_label"].ToString();

            // ラベル名称の検査
            newLabel = newLabel.Trim();
            // An empty or whitespace-only label is rejected; an unchanged label returns true
            // without raising a change or notifying the backend.
            if (string.Empty == newLabel) { return false; }
            if (oldLabel == newLabel) { return true; }

            // ラベル名称の変更
            this.TopLabel.Text = newLabel;
            // A change event is raised with the old and new text, using the same sub hint that
            // SetType uses for label changes.
            this.Changed(10001, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);

            // バックエンドへの通知
            if (true == notify)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                // The backend is told only when notify is set and a key can be built; the local
                // label has already changed either way.
                if (true == this.GetNotifyKey(ref key))
                {
                    // 変更を行う環境値
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("object_label", newLabel);

                    // 送信情報
                    List<Dictionary<string, object>> sendData = new List<Dictionary<string, object>>();
                    sendData.Add(data);
                    Connector.ConnectorInterface.notify("designer_notify_set_object_label", key, sendData);
                }
            }

            return true;
        }

        /// <summary>オブジェクトタイプの設定。([post]ObjectForm)</summary>
        /// <param name="vals">設定データ</param>
        /// <param name="notify">通知設定(true:バックエンドに送信, false:バックエンドに未送信)</param>
        /// <returns>設定結果(true:成功/false:失敗)</returns>
        public virtual bool SetType(List<Dictionary<string, object>> vals, bool notify)
        {
            // Only the first dictionary is used, and the list must contain at least one entry.
            if (null == vals) { return false; }
            if (1 > vals.Count) { return false; }
            Dictionary<string, object> val = vals[0];
            if (null == val) { return false; }

            // データの確認
            if (!val.ContainsKey("object_type_name") || !val.ContainsKey("object_label")) { return false; }
            string oldTypeName = this.m_typeName;
            string newTypeName = val["object_type_name"].ToString();
            string oldLabel = this.TopLabel.Text;
            string newLabel = val["object_label"].ToString();

            // オブジェクトタイプ名称の検査
            if ((oldTypeName == newTypeName) && (oldLabel == newLabel)) { return true; }

            // 新しいオブジェクトタイプ情報の取得
            DBTransmitter dbInfo = this.DatabaseInfo as DBTransmitter;
            if (null == dbInfo) { return false; }
            ObjectTypeInfo typeInfo = dbInfo.GetObjectTypeInfo(newTypeName);
            if (null == typeInfo) { return false; }

            // ドキュメント取得
            DesignerDocument doc = base.Document as DesignerDocument;
            if (null == doc) { return false; }
            // New ports take the document's current port type, not the type from typeInfo or the
            // display-mode rule that SetPort applies.
            string defPortType = doc.GetCurrentPortType();

            // 不要なポートの回避
            List<Port> dispPorts = new List<Port>();
            // Ports at indexes at or past the new type's port count are collected first and
            // removed afterwards, so removal does not shift indexes during the scan; e.g. going
            // from 4 ports to 2 removes ports 2 and 3.
            for (int i = 0; i < this.LeftPortsCount; ++i)
            {
                Port port = this.GetLeftPort(i) as Port;
                if (null == port) { continue; }
                if (i >= typeInfo.LeftPorts.Count) { dispPorts.Add(port); }
            }

            // 不要なポートの削除 (未配線時のため処理追加しない)
            foreach (Port port in dispPorts)
            {
                if (null == port) { continue; }
                this.RemoveLeftPort(port);
            }

            // ポートが不足した場合の追加
            for (int i = 0; i < typeInfo.LeftPorts.Count; ++i)
            {
                Port port = this.GetLeftPort(i) as Port;
                if (null == port) {
                    // ポートの追加
                    port = new Port();
                    port.No = i;
                    port.Type = defPortType;
                    this.InsertLeftPort(i, port);
                }
            }

            // オブジェクトサイズの変更
            if (null != this.Icon) { this.Icon.Height = this.LeftPortsCount * DNVAL.SHEET_GRID_SIZE.Height + DNVAL.SHEET_GRID_SIZE.Height; }

            // オブジェクトタイプ名称更新
            this.m_typeName = newTypeName;
            this.TopLabel.Text = newLabel;
            // The type change uses TransmitterSubHint.ObjectType, the sub hint that ChangeValue
            // routes to ChangedValueForObjectType when the change is replayed; the label change is
            // recorded separately after it.
            this.Changed((int)TransmitterSubHint.ObjectType, 0, oldTypeName, RectangleF.Empty, 0, newTypeName, RectangleF.Empty);
            this.Changed(10001, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);

            // バックエンドへの通知
            Dictionary<string, object> key = new Dictionary<string, object>();
            // GetNotifyKey reads m_typeName, which already holds the new type, so the key carries
            // the new type name alongside the new form and label.
            if ((true == notify) && (true == this.GetNotifyKey(ref key)))
            {
                // 変更を行う対象値
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("object_form_name", typeInfo.ObjectFormName);
                data.Add("object_label", newLabel);

                // 送信情報
                List<Dictionary<string, object>> sendData = new List<Dictionary<string, object>>();
                sendData.Add(data);
                Connector.ConnectorInterface.notify("designer_notify_set_object_form", key, sendData);
            }
            return true;
        }

        /// <summary>画面子品情報を獲得する時の基礎品データ列挙型</summary>
        public static readonly string DatabaseKey = "Transmitter";

        /// <summary>送信器 - 独自処理のヒント番号</summary>
        protected enum TransmitterSubHint
        {
            ///<summary>値範囲 - 開始値</summary>
            SubHintStart = 10016,
            /// <summary>オブジェクトタイプ</summary>
            ObjectType = SubHintStart,
        }
    }
}
