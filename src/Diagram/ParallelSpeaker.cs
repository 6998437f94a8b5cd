/*
 * Defines a diagram node for a parallel speaker. Its icon, label font, colors and wiring steps are
 * built from the DBParallelSpeaker record found under DatabaseKey, and its left and right ports
 * come from that record's type info for the model name. The four-argument Initialize sets unit,
 * model and label before base initialization runs, and SetStyleForDatabase writes the current look
 * back into that record. GetProperties and GetNotifyKey supply values for serialization.
 * GetConnectDevice follows left-port links upstream through chained speakers to the device that
 * feeds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;

namespace Designer.Diagram
{
    [Serializable]
    class ParallelSpeaker : DesignerNode
    {
        /// <summary>
        /// Key passed to GetSupportedObject to fetch this node's database record.
        /// </summary>
        public static readonly string DatabaseKey = "ParallelSpeaker";

        #region メンバ変数

        private int m_unitID = 0;
        private string m_modelName = String.Empty;
        private string m_defaultLabel = String.Empty;

        #endregion

        #region プロパティ

        public override Boolean IsSelfContained
        {
            get { return true; }
        }

        public override Boolean IsTopObject
        {
            get { return true; }
        }

        public String DeviceUID { get { return UniqueID; } }
        public String ModelName { get { return m_modelName; } }
        public Int32 UnitID { get { return m_unitID; } }
        /// <summary>
        /// Returns an empty string when there is no top label.
        /// </summary>
        public String DeviceLabel { get { return (TopLabel != null) ? TopLabel.Text : String.Empty; } }
        /// <summary>
        /// The record is looked up again on every access, not cached, so each caller gets whatever
        /// is currently registered under DatabaseKey.
        /// </summary>
        public override Designer.Database.DBObject DatabaseInfo { get { return Database.DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } }

        #endregion

        #region コンストラクタ

        public ParallelSpeaker(Int32 unitID, String model, String label)
        {
            m_unitID = unitID;
            m_modelName = model;
            m_defaultLabel = label;
        }

        /// <summary>
        /// Leaves unit, model and label at their defaults. The four-argument Initialize fills them
        /// in later, as ParallelSpeakerTransformar does when it reads a saved diagram.
        /// </summary>
        public ParallelSpeaker()
        {
        }

        #endregion

        #region 初期化

        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        /// <param name="uid">ユニークID</param>
        public override void Initialize(String uid)
        {
            // Wiring steps are copied from the record after base initialization. Without a
            // DBParallelSpeaker record, the values from the base are kept.
            base.Initialize(uid);

            Database.DBParallelSpeaker db = DatabaseInfo as Database.DBParallelSpeaker;
            if (db != null)
            {
                this.FromEndSegmentLengthStep = db.OutputWiringStep;
                this.ToEndSegmentLengthStep = db.InputWiringStep;
            }
        }

        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        /// <param name="uid">ユニークID</param>
        /// <param name="unitID">装置/筐体ID</param>
        /// <param name="model">モデルの種類</param>
        /// <param name="label">ラベル名</param>
        public void Initialize(String uid, int unitID, String model, String label)
        {
            // The model name that CreateLeftPorts and CreateRightPorts look up is set before
            // Initialize(uid) runs. Loading is true only while that call runs.
            Loading = true;
            m_unitID = unitID;
            m_modelName = model;
            m_defaultLabel = label;
            Initialize(uid);
            Loading = false;
        }

        #endregion

        #region 画面動作

        public override string GetObjectName()
        {
            return DatabaseInfo.Name;
        }

        public override string GetCursorName(GoView view)
        {
            // Shows the move cursor over the node in every view.
            return "SizeAll";
        }

        public override Boolean CanDelete() { return false; }
        public override Boolean CanCopy() { return false; }
        public override Boolean CanDuplicate() { return false; }
        public override Boolean CanPasteParameters() { return false; }

        /// <summary>
        /// Returns the first port in Ports whose direction matches and whose type is the parallel
        /// type, or null if none matches. SetParallelPort is what gives a port that type.
        /// </summary>
        public ProjectPort GetParallelPort(DesignerPortDirection direction)
        {
            ProjectPort value = null;
            foreach (IGoPort port in this.Ports)
            {
                ProjectPort port2 = port as ProjectPort;
                if (port2 != null && port2.Direction == direction && port2.Type == DNVAL.PORT_TYPE_PARALLEL)
                {
                    value = port2;
                    break;
                }
            }
            return value;
        }

        #endregion

        #region シリアライズ対応メソッド

        public override Boolean GetNotifyKey(ref Dictionary<String, Object> key)
        {
            // Returns false if the base key fails. Otherwise it adds the device id and database
            // key only when they are missing, so entries already in the dictionary are kept.
            if (base.GetNotifyKey(ref key) == false) { return false; }

            if (key.ContainsKey("dev_uniq_id") == false) { key.Add("dev_uniq_id", this.DeviceUID); }
            if (key.ContainsKey("object_db_key") == false) { key.Add("object_db_key", this.DatabaseInfo.DatabaseKey); }

            return true;
        }

        public override Boolean GetProperties(ref List<Dictionary<String, Object>> vals)
        {
            try
            {
                // Needs a DesignerRectangle icon; any other icon gives false.
                var icon = this.Icon as DesignerRectangle;
                if (icon == null) { return false; }

                // The minimum size runs from the icon's top-left corner to the right and bottom
                // edges of the minimum bounds. For example, bounds ending at 120,80 with the icon
                // at 20,30 give 100 by 50.
                var uppLeftPos = this.GetMinimumBounds();
                var minSize = new SizeF(uppLeftPos.Right - icon.Left, uppLeftPos.Bottom - icon.Top);

                // アイコン情報をシリアライズ用辞書に追加

                var dict = new Dictionary<String, Object>()
                {
                    {"dev_unit_id", this.UnitID},
                    {"dev_model", this.ModelName},
                    {"object_label", this.DeviceLabel},
                    {"label_num_max", this.TopLabel.Maximum},
                    {"object_font_color", Common.DesignerColor.SimpleString(this.TopLabel.TextColor)},
                    {"background_color", Common.DesignerColor.SimpleString(icon.BrushColor)},
                    {"object_foreground_color", Common.DesignerColor.SimpleString(icon.BrushForeColor)},
                    {"object_border_color", Common.DesignerColor.SimpleString(icon.PenColor)},
                    {"object_brush_style", icon.BrushStyle.ToString()},
                    {"x", this.Location.X},
                    {"y", this.Location.Y},
                    {"width", this.Size.Width},
                    {"height", this.Size.Height},
                    {"max_width", this.MaxWidth},       // サイズ最大値
                    {"max_height", this.MaxHeight},     // サイズ最大値
                    {"min_width", minSize.Width},       // サイズ最小値（未使用）
                    {"min_height", minSize.Height},     // サイズ最小値（未使用）
                    {"object_output_wiring_step", this.FromEndSegmentLengthStep},
                    {"object_input_wiring_step", this.ToEndSegmentLengthStep},
                };

                // Font entries are added by the base helper. If it fails, nothing is written to
                // vals.
                if (GetFontValue(ref dict) == false) { return false; }

                // vals is replaced by a new list holding only this dictionary, and whatever the
                // caller passed in is discarded.
                vals = new List<Dictionary<string, object>>();
                vals.Add(dict);

                return true;
            }
            catch (Exception)
            {
                // Any exception, for example from a missing top label, is returned as false
                // instead of being thrown.
                return false;
            }
        }

        #endregion

        #region データベース対応メソッド

        /// <summary>
        /// 現在のスタイルをデータベースに格納
        /// </summary>
        /// <returns></returns>
        public override Boolean SetStyleForDatabase()
        {
            // Writes the current label font, icon colors and wiring steps into the record that
            // CreateTopLabel, CreateIcon and Initialize read. It returns false and writes nothing
            // when there is no DBParallelSpeaker record or no DesignerRectangle icon.
            var db = this.DatabaseInfo as Database.DBParallelSpeaker;
            if (db == null) { return false; }

            var icon = this.Icon as DesignerRectangle;
            if (icon == null) { return false; }

            // オブジェクトパレット上での初期テキスト情報

            db.FontName = this.TopLabel.PointFont.Name;
            db.FontSize = this.TopLabel.PointFont.Size;
            // The font style is split into separate booleans; CreateTopLabel combines them back
            // into a FontStyle.
            db.FontBold = ((this.TopLabel.PointFont.Style & FontStyle.Bold) != 0);
            db.FontItalic = ((this.TopLabel.PointFont.Style & FontStyle.Italic) != 0);
            db.FontStrikeout = ((this.TopLabel.PointFont.Style & FontStyle.Strikeout) != 0);
            db.FontUnderline = ((this.TopLabel.PointFont.Style & FontStyle.Underline) != 0);
            db.FontColor = this.TopLabel.TextColor;

            // オブジェクトパレット上でのアイコン情報

            db.BackColor = icon.BrushColor;
            db.ForeColor = icon.BrushForeColor;
            db.BorderColor = icon.PenColor;
            // The brush style is stored as its enum name, and CreateIcon parses it back with
            // Enum.TryParse.
            db.BrushStyle = icon.BrushStyle.ToString();

            // ポートのスタイル情報

            db.OutputWiringStep = this.FromEndSegmentLengthStep;
            db.InputWiringStep = this.ToEndSegmentLengthStep;

            return true;
        }

        #endregion

        #region アイコン、ポートの生成

        protected override GoObject CreateIcon()
        {
            var db = this.DatabaseInfo as Database.DBParallelSpeaker;
            // Returns null when there is no DBParallelSpeaker record.
            if (db == null) { return null; }

            // アイコンの生成
            var icon = new DesignerRectangle();
            if (icon == null) { return null; }

            icon.Size = new SizeF(db.Width, db.Height);

            GoBrushStyle style;
            // If the style name cannot be parsed, the rectangle keeps its own default brush style.
            if (Enum.TryParse<GoBrushStyle>(db.BrushStyle, out style)) { icon.BrushStyle = style; }
            icon.BrushColor = db.BackColor;
            icon.BrushForeColor = db.ForeColor;
            icon.PenColor = db.BorderColor;

            return icon;
        }

        protected override DesignerText CreateTopLabel()
        {
            // A label is always returned. Without a record it keeps its LabelText defaults.
            var label = new LabelText();
            var db = this.DatabaseInfo as Database.DBParallelSpeaker;
            if (db != null)
            {
                FontStyle fontStyle = FontStyle.Regular;
                if (db.FontBold) { fontStyle |= FontStyle.Bold; }
                if (db.FontItalic) { fontStyle |= FontStyle.Italic; }
                if (db.FontStrikeout) { fontStyle |= FontStyle.Strikeout; }
                if (db.FontUnderline) { fontStyle |= FontStyle.Underline; }
                // Unit, character set and the vertical flag come from the default label font. Only
                // name, size and style come from the record.
                Font ptFont = new Font(db.FontName, db.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
                Font pixFont;
                Common.FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);
                // Both fonts are kept. PointFont is what SetStyleForDatabase and the transformer
                // compare and save, while Font gets the pixel version.
                label.PointFont = ptFont;
                label.Font = pixFont;
                label.TextColor = db.FontColor;
            }

            return label;
        }

        protected override List<DesignerPort> CreateLeftPorts()
        {
            var db = this.DatabaseInfo as Database.DBParallelSpeaker;
            if (db == null) { return null; }

            // The port list depends on the model: the record's type info for ModelName supplies
            // it, and null is returned when either the record or the type info is missing.
            var typeInfo = db.GetObjectTypeInfo(this.ModelName);
            if (typeInfo == null) { return null; }

            return this.CreatePorts(typeInfo.LeftPorts);
        }

        protected override List<DesignerPort> CreateRightPorts()
        {
            var db = this.DatabaseInfo as Database.DBParallelSpeaker;
            if (db == null) { return null; }

            // Same lookup as CreateLeftPorts, but it uses the right-hand port list.
            var typeInfo = db.GetObjectTypeInfo(this.ModelName);
            if (typeInfo == null) { return null; }

            return this.CreatePorts(typeInfo.RightPorts);
        }

        /// <summary>
        /// Builds one ProjectPort per non-null entry, in list order. Number, type and name come
        /// from the entry, while size and colors come from the port's own DBPort record. An entry
        /// whose port has no such record is skipped.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<Database.PortInfo> dbPorts)
        {
            List<DesignerPort> ports = new List<DesignerPort>();

            foreach (var dbPort in dbPorts)
            {
                if (dbPort == null) { continue; }

                // 最初のポートを作成

                var port = new ProjectPort();
                if (port == null) { continue; }
                var db = port.DatabaseInfo as Designer.Database.DBPort;
                if (db == null) { continue; }

                port.No = dbPort.No;
                port.Type = dbPort.Type;
                port.SetName(dbPort.Name);
                port.Size = new SizeF(db.Width, db.Height);
                port.SetColor(db.BackColor);
                port.Label.TextColor = db.FontColor;

                // A label limit of zero or less leaves the port's default LabelNumMax in place.
                if (0 < dbPort.LabelMaxNum) { port.LabelNumMax = dbPort.LabelMaxNum; }

                ports.Add(port);
            }

            return ports;
        }

        /// <summary>
        /// パラレルスピーカーポートの初期化フラグ
        /// </summary>
        /// <param name="port"></param>
        /// <param name="isNew"></param>
        public Boolean SetParallelPort(Port port, Boolean isNew = false)
        {
            // Makes the port the parallel port that GetParallelPort looks for: number 0, parallel
            // type, no label limit and default size. Returns false only for a null port.
            if (port == null) { return false; }

            port.No = 0;
            port.Type = DNVAL.PORT_TYPE_PARALLEL;
            port.LabelNumMax = 0;
            port.Size = DNVAL.PORT_DEFAULT_SIZE;

            // Only a new port has its label text cleared and its default colors set, so an
            // existing port keeps its label text and colors.
            if (isNew)
            {
                port.Label.Text = "";
                port.SetColor(DNVAL.PORT_DEFAULT_BACK_COLOR);
                port.Label.TextColor = DNVAL.PORT_DEFAULT_LABEL_COLOR;
            }

            return true;
        }

        #endregion

        #region レイアウト関数

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // The top label is laid out after the base pass, so it is placed last.
            LayoutTopLabel();
        }
        #endregion

        #region コンテキストメニュー

        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            var prjView = view as ProjectDrawView;
            // A menu is offered only in a ProjectDrawView, whose handlers and Can checks drive
            // every item. Any other view gets null.
            if (prjView == null) { return null; }

            var menu = new UI.DesignerContextMenu(view) { Tag = this, Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT };

            // グループ（回路図パーツ化）
            {
                var item = new System.Windows.Forms.ToolStripMenuItem("Create Device Group", null, new EventHandler(prjView.OnClickCreateGroup));
                // Each item is always added but is disabled when the view's matching check returns
                // false.
                item.Enabled = prjView.CanCreateGroup();
                menu.Items.Add(item);
            }

            menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

            // オブジェクトの奥行操作
            {
                var item = new System.Windows.Forms.ToolStripMenuItem("Bring to Front", null, new EventHandler(prjView.OnClickBringToFront));
                item.Enabled = prjView.CanMoveObjects();
                menu.Items.Add(item);
            }
            {
                var item = new System.Windows.Forms.ToolStripMenuItem("Send to Back", null, new EventHandler(prjView.OnClickSendToBack));
                item.Enabled = prjView.CanMoveObjects();
                menu.Items.Add(item);
            }

            menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

            // 配線の多重化・解除
            {
                var item = new System.Windows.Forms.ToolStripMenuItem("Unbundle Wires", null, new EventHandler(prjView.OnClickUnbundleWires));
                item.Enabled = prjView.CanUnbundleWires();
                menu.Items.Add(item);
            }
            {
                var item = new System.Windows.Forms.ToolStripMenuItem("Bundle Wires", null, new EventHandler(prjView.OnClickBundleWires));
                item.Enabled = prjView.CanBundleWires();
                menu.Items.Add(item);
            }

            return menu;
        }

        #endregion

        #region パレラルスピーカー固有メソッド

        /// <summary>
        /// ターゲットデバイス取得
        /// </summary>
        /// <returns></returns>
        public virtual DeviceNode GetConnectDevice()
        {
            // Walks upstream. From each speaker's first left port it follows that port's first
            // link to the link's source node. Another speaker continues the walk, and a DeviceNode
            // ends it by returning that device. Anything else ends it with null: an unlinked port,
            // a link that is not a ProjectLink, or another kind of node. For example, calling this
            // on speaker B in the chain device D, then speaker A, then B returns D.
            DeviceNode prevDevice = null;
            ParallelSpeaker parallelSpeaker = this;
            HashSet<ParallelSpeaker> visited = new HashSet<ParallelSpeaker>();
            while(parallelSpeaker != null && visited.Add(parallelSpeaker))
            {
                ProjectPort leftPort = parallelSpeaker.GetLeftPort(0) as ProjectPort;
                if (leftPort == null || 0 >= leftPort.LinksCount) { break; }
                ProjectLink link = leftPort.Links.First() as ProjectLink;
                if (link == null) { break; }

                if (link.FromNode is ParallelSpeaker)
                {
                    // A cycle of speakers linked to each other ends the walk with null once a
                    // speaker repeats, since visited speakers are kept.
                    parallelSpeaker = link.FromNode as ParallelSpeaker;
                }
                else if (link.FromNode is DeviceNode)
                {
                    prevDevice = link.FromNode as DeviceNode;
                    break;
                }
                else
                {
                    break;
                }
            }
            return prevDevice;
        }
        #endregion
    }

}
