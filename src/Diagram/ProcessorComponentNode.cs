/*
 * Represents one processor component as a diagram node whose icon, top label and left and right
 * ports are built from a DBProcessorComponent, found by series name and database key, with the
 * component type and card choosing which port lists apply. EditType, EditCard, AddDynamicPorts and
 * DelDynamicPorts rebuild or recolor ports and move existing links by a monitor key. Each of them
 * records an undoable change through Changed with a ProcessorComponentSubHint and sends a
 * connector notification whose key comes from GetNotifyKey. ChangeValue replays those records on
 * undo and redo and sends the matching notification. Port labels follow device parameters through
 * each port's monitor address, formed from the component address and the port's label parameter
 * address. The string fields set by the constructor or by Initialize must be filled before the
 * database-driven members run, since each of them resolves DatabaseInfo from those fields.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// プロセッサ(コンポーネント)の機器表現を行います
    /// </summary>
    [Serializable()]
    internal class ProcessorComponentNode : DesignerNode, IMonitorParameter
    {
        //--------------------------------------------------
        // 定数定義
        //--------------------------------------------------
        protected enum ProcessorComponentSubHint
        {
            /// <summary>
            /// SubHintStart has the same value as ComponentType, so a change record carrying that
            /// number takes the ComponentType branch of ChangeValue. The four hints are the ones
            /// EditType, EditCard, AddDynamicPorts and DelDynamicPorts pass to Changed, and
            /// ChangeValue dispatches on them; any other hint goes to the base class.
            /// </summary>
            SubHintStart = 10016,
            ComponentType = 10016,
            Card = 10017,
            AddDynamicPorts = 10018,
            DelDynamicPorts = 10019,
        }
        public static readonly string DatabaseComponentKey = "Component";


        private float m_resource = 0;
        /// <summary>
        /// Child image shown while the component is marked invalid; null means no mark, and
        /// InvalidMarkVisible reads its state from this reference alone.
        /// </summary>
        private GoImage m_invalidMark = null;

        /// <summary>
        /// Color given to ports whose number is not below the enabled-port count, both when
        /// CreatePorts builds them through SetPort and when EditCard recolors them.
        /// </summary>
        protected Color DisablePortColor = Color.FromArgb(Convert.ToInt32("0xFF333333", 16));        // (グレー系)

        //--------------------------------------------------
        // メンバ変数
        //--------------------------------------------------
        /// <summary>
        /// シリーズ名
        /// </summary>
        private string m_modelName = string.Empty;
        /// <summary>
        /// データベースキー
        /// </summary>
        private string m_dbKey = string.Empty;
        /// <summary>
        /// プロセッサ表示モード::プロセッサ表示モード
        /// </summary>
        private string m_mode = string.Empty;
        /// <summary>
        /// プロセッサ種別名
        /// </summary>
        private string m_typeName = string.Empty;
        /// <summary>
        /// プロセッサ初期ラベル
        /// </summary>
        private string m_defaultLabel = string.Empty;
        /// <summary>
        /// プロセッサアドレス
        /// </summary>
        private string m_componentAddr = string.Empty;
        /// <summary>
        /// プロセッサID
        /// </summary>
        private string m_componentID = string.Empty;
        /// <summary>
        /// プロセッサ筐体
        /// </summary>
        private string m_cardName = string.Empty;

        /// <summary>モニタする機器パラメータ群</summary>
        private List<string> m_monitorPrms = new List<string>();

        //--------------------------------------------------
        // メソッド
        //--------------------------------------------------
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">シリーズ名</param>
        /// <param name="dbKey">データベースキー</param>
        /// <param name="mode">プロセッサ表示モード</param>
        /// <param name="typeName">プロセッサ種別名</param>
        /// <param name="label">プロセッサ初期ラベル</param>
        /// <param name="addr">プロセッサアドレス</param>
        /// <param name="id">プロセッサID</param>
        /// <param name="card">プロセッサ筐体</param>
        public ProcessorComponentNode(string mode, string model, string dbKey, string typeName, string label, string addr, string id, string card = "")
            : base()
        {
            // Only stores the values. The database-driven members read them through DatabaseInfo
            // and the properties, and Initialize(uid) copies m_defaultLabel into the top label.
            // Arguments arrive in the order mode, model, dbKey, so mode comes before the series
            // name.
            m_mode = mode;
            m_modelName = model;
            m_dbKey = dbKey;
            m_typeName = typeName;
            m_defaultLabel = label;
            m_componentAddr = addr;
            m_componentID = id;
            m_cardName = card;
        } //ProcessorComponentNode()

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProcessorComponentNode()
        {
        } //ProcessorComponentNode()
        #endregion
        #region プロパティ
        /// <summary>
        /// [virtual][get]ノードを独立して配置できるかどうかを取得する値
        /// </summary>
        public override bool IsSelfContained
        {
            get
            {
                // Both IsSelfContained and IsTopObject are fixed to true for every processor
                // component node.
                return true;
            }
        }

        /// <summary>
        /// [virtual][get]独立配置している機器の最も上位に配置しなければならないかどうかを表す値
        /// </summary>
        public override bool IsTopObject
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// [get]シリーズ名
        /// </summary>
        public string ModelName
        {
            get
            {
                // The series name is the first key of the lookup chain in DatabaseInfo, and
                // GetNotifyKey sends it as dev_model.
                return m_modelName;
            }
        }

        /// <summary>
        /// [get]プロセッサ初期ラベル
        /// </summary>
        public String DefaultLabel
        {
            get
            {
                return m_defaultLabel;
            }
        }

        /// <summary>
        /// [virtual][override][get]プロセッサ表示モードを取得する
        /// </summary>
        public override string ObjectDispMode
        {
            get
            {
                // The display mode selects which port lists are taken from the type info
                // throughout this class. Together with the AudioComponent type it also decides the
                // control-mode limits on pasting, deleting and automatic removal.
                return m_mode;
            }
        }

        /// <summary>
        /// [get]プロセッサ種別名
        /// </summary>
        public string ComponentTypeName
        {
            get
            {
                // Selects the ComponentTypeInfo inside the database entry. After initialization
                // only EditType and the ComponentType branch of ChangeValue change it.
                return m_typeName;
            }
        }

        /// <summary>
        /// [get]プロセッサアドレス
        /// </summary>
        public string ComponentAddress
        {
            get
            {
                // Prefix of every port monitor address built by SetPort and
                // UpdatePortLabelParameterAddress. It is also sent as cpt_address in notify keys
                // and properties.
                return m_componentAddr;
            }
        }

        /// <summary>
        /// [get]プロセッサID
        /// </summary>
        public string ComponentID
        {
            get
            {
                return m_componentID;
            }
        }

        /// <summary>
        /// [get]プロセッサ表示ラベル
        /// </summary>
        public string ComponentLabel
        {
            get
            {
                // With no top label the displayed label is an empty string rather than null.
                // Otherwise it is the label's current text, which EditCard, for example, replaces
                // with the form name, so it can differ from DefaultLabel.
                if (TopLabel == null)
                {
                    return string.Empty;
                }
                return TopLabel.Text;
            }
        }

        /// <summary>
        /// [get]プロセッサ筐体名
        /// </summary>
        public string CardName
        {
            get
            {
                // Empty means no card. CreateLeftPorts, CreateRightPorts and EditCard then leave
                // the enabled port counts at 0, and GetContextMenuStrip looks up the type info
                // without a card.
                return m_cardName;
            }
        }

        public float Resource
        {
            get
            {
                return m_resource;
            }
        }
        /// <summary>
        /// [get]データベースから取得したDBオブジェクト
        /// </summary>
        public override DBObject DatabaseInfo
        {
            get
            {
                // シリーズ名からデバイス定義ファイルに定義された種別名を取得
                string devSery = string.Empty;
                // Resolved afresh on every read, with no caching. The series name is mapped to a
                // device-definition type name, the device is fetched from the designer database
                // under "Device:" plus that name (a type "X" gives "Device:X"), and the processor
                // entry is taken from it by series name and m_dbKey. Any failed step yields null,
                // and each caller in this class stops or falls back on null.
                if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref devSery, ModelName))
                {
                    return null;
                }

                // 種別名からデバイスをデータベースから取得
                DBDevice curDevice = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + devSery) as DBDevice;
                if (curDevice == null)
                {
                    return null;
                }

                // プロセッサ情報を返却
                return curDevice.GetProcessorComponent(ModelName, m_dbKey);
            }
        }

        public bool InvalidMarkVisible
        {
            get
            {
                if (m_invalidMark != null)
                {
                    return true;
                }
                return false;
            }
            set
            {
                // Acts only on a real change, so setting the current value again neither adds a
                // second image nor sends a notification. Turning the mark on creates it and adds
                // it as a child; turning it off removes the child and drops the reference.
                if((m_invalidMark != null) != value)
                {
                    if (value == true)
                    {
                        m_invalidMark = CreateInvalidMark();
                        if (m_invalidMark != null)
                        {
                            this.Add(m_invalidMark);
                        }
                    }
                    else
                    {
                        if (m_invalidMark != null)
                        {
                            this.Remove(m_invalidMark);
                            m_invalidMark = null;
                        }
                    }

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key))
                    {
                        Dictionary<string, object> cpt_val = new Dictionary<string, object>();
                        cpt_val.Add("cpt_valid", !value);

                        List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                        vals.Add(cpt_val);
                        // The connector gets a single-entry list holding the inverse of the new
                        // value, e.g. showing the mark sends cpt_valid = false. Nothing is sent if
                        // no notify key can be built.
                        ConnectorInterface.notify("designer_notify_set_component_valid", key, vals);
                    }
                }
            }
        }

        /// <summary>
        /// [virtual][get][set]モニタする機器パラメータを取得、設定
        /// </summary>
        public List<string> MonitorParameters
        {
            get
            {
                // The list is returned by reference, so a caller that adds to it changes this
                // node's own monitor set; the setter replaces the reference outright.
                return m_monitorPrms;
            }
            set
            {
                m_monitorPrms = value;
            }
        }
        #endregion

        #region 初期化メソッド
        /// <summary>
        /// [virtual][override]ノードの値を初期化する
        /// </summary>
        /// <param name="uid">UID</param>
        public override void Initialize(string uid)
        {
            // The label text and wiring steps are applied after base initialization, and each is
            // skipped when the label or the database entry is missing. The output step goes to
            // FromEndSegmentLengthStep and the input step to ToEndSegmentLengthStep, the same
            // pairing SetStyleForDatabase writes back.
            base.Initialize(uid);

            if (TopLabel != null)
            {
                TopLabel.Text = m_defaultLabel;
            }

            // 格納用の幅・高さ値を取得
            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo != null)
            {
                FromEndSegmentLengthStep = curDbInfo.OutputWiringStep;
                ToEndSegmentLengthStep = curDbInfo.InputWiringStep;
            }
        } //Initialize()

        /// <summary>
        /// ノードの値を初期化する
        /// </summary>
        /// <param name="uid">UID</param>
        /// <param name="mode">プロセッサの表示モード</param>
        /// <param name="model">シリーズ名</param>
        /// <param name="dbKey">データベースキー</param>
        /// <param name="typeName">プロセッサ種別名</param>
        /// <param name="label">機器表示ラベル</param>
        /// <param name="addr">プロセッサアドレス</param>
        /// <param name="id">プロセッサID</param>
        /// <param name="card">プロセッサ筐体</param>
        public void Initialize(string uid, string mode, string model, string dbKey, string typeName, string label, string addr, string id, string card = "")
        {
            // 復帰開始
            Loading = true;

            // Loading is set before the fields are replaced and Initialize(uid) runs, and is reset
            // to false once both are done.
            m_mode = mode;
            m_modelName = model;
            m_dbKey = dbKey;
            m_typeName = typeName;
            m_defaultLabel = label;
            m_componentAddr = addr;
            m_componentID = id;
            m_cardName = card;

            Initialize(uid);

            // 復帰完了
            Loading = false;
        }
        #endregion

        #region [virtual][override]DesignerNode用パブリックメソッド
        /// <summary>
        /// [virtual][override]オブジェクト名を取得する
        /// </summary>
        /// <returns>オブジェクト名</returns>
        public override string GetObjectName()
        {
            // When the database entry can't be resolved, the name falls back to the fixed
            // "AudioComponent"; otherwise it is the entry's Type.
            DBProcessorComponent curInfo = DatabaseInfo as DBProcessorComponent;
            if (curInfo == null)
            {
                return "AudioComponent";
            }
            else
            {
                return curInfo.Type;
            }
        } //GetObjectName()

        /// <summary>
        /// [virtual][override]ポインタがこのオブジェクト上にある場合のマウスカーソルの名前を取得する
        /// </summary>
        /// <param name="view">GoObject上にあるDrawView</param>
        /// <returns>マウスカーソルの名前</returns>
        public override string GetCursorName(GoView view)
        {
            // A view that allows moving objects gets the four-way move cursor; otherwise the base
            // class decides.
            if (view.CanMoveObjects())
            {
                return "SizeAll";
            }
            return base.GetCursorName(view);
        } //GetCursorName()

        /// <summary>
        /// [virtual][override]コネクター通知キーを取得する
        /// </summary>
        /// <param name="key">コネクター通知キー</param>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            // Fails unless the base key builds and the database entry resolves. Each entry is
            // added only when missing, so anything the caller put in beforehand is kept, such as
            // the cpt_address and object_disp_mode the dynamic-port change handlers seed.
            if (!base.GetNotifyKey(ref key))
            {
                return false;
            }

            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return false;
            }

            if (!key.ContainsKey("dev_model"))
            {
                key.Add("dev_model", ModelName);
            }
            if (!key.ContainsKey("object_internal_name"))
            {
                key.Add("object_internal_name", curDbInfo.InternalName);
            }
            if (!key.ContainsKey("cpt_name"))
            {
                key.Add("cpt_name", curDbInfo.Name);
            }
            if (!key.ContainsKey("cpt_alias"))
            {
                key.Add("cpt_alias", curDbInfo.Alias);
            }
            if (!key.ContainsKey("cpt_address"))
            {
                key.Add("cpt_address", ComponentAddress);
            }
            if (!key.ContainsKey("object_type_name"))
            {
                key.Add("object_type_name", m_typeName);
            }

            // cardName is added even when empty, so a component with no card sends an empty
            // string.
            if (!key.ContainsKey("cardName"))
            {
                key.Add("cardName", m_cardName);
            }

            // データベースオブジェクト
            if (!key.ContainsKey("object_db_key"))
            {
                key.Add("object_db_key", curDbInfo.DatabaseKey);
            }

            return true;
        } //GetNotifyKey()

        /// <summary>
        /// [virtual][override]プロパティ情報を取得する
        /// </summary>
        /// <param name="vals">プロパティ情報</param>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                // Every failure path returns false and leaves vals as it was, including any
                // exception thrown while reading the label, icon or database entry; vals is
                // replaced only once everything has succeeded.
                DesignerRectangle icon = Icon as DesignerRectangle;
                if (icon == null)
                {
                    return false;
                }
                // The minimum size runs from the icon's top-left corner to the bottom-right of
                // GetMinimumBounds. For example, bounds ending at x 220, y 150 with the icon at
                // 100, 80 give min_width 120 and min_height 70.
                RectangleF rc = GetMinimumBounds();
                SizeF sz = new SizeF();
                sz.Width = rc.Right - icon.Left;
                sz.Height = rc.Bottom - icon.Top;
                DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
                if (dbInfo == null)
                {
                    return false;
                }
                // Here the type info is looked up with the card name as well; the layout and
                // duplicate-label methods pass only the type name.
                ComponentTypeInfo componentTypeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName, m_cardName);
                if (componentTypeInfo == null)
                {
                    return false;
                }

                // ブロック制御から呼び出された場合
                bool cblockProtect = false;
                // Inside a ComponentBlock the node counts as protected only when the block is
                // protected and its lock mode is Protect; outside a block the flag stays false.
                if (Parent is ComponentBlock)
                {
                    ComponentBlock curBlock = Parent as ComponentBlock;
                    cblockProtect = curBlock.Protect && (curBlock.LockMode == ComponentBlock.LockModeType.Protect);
                }

                // プロパティ属性(バインディング用)
                var param_info_list = new List<Object>();
                // One dictionary per parameter of the selected type, in the type's own order,
                // collected into prm_info_list.
                foreach (ParametersInfo prmInfo in componentTypeInfo.Parameters)
                {
                    var prm_dict = new Dictionary<string, object>
                    {
                        { "prm_name", prmInfo.Name },
                        { "prm_address", prmInfo.Address },
                        { "prm_x_num", prmInfo.XNum },
                        { "prm_y_num", prmInfo.YNum },
                        { "prm_x_offset", prmInfo.XOffset },
                        { "prm_y_offset", prmInfo.YOffset },
                        { "assign_flags", prmInfo.AssignFlags },
                        { "prm_param_visible", prmInfo.ParamVisible },
                        { "visible", prmInfo.PortVisible },
                        { "prm_same_visible", prmInfo.SameVisible },

                        { "prm_option", prmInfo.Option },
                    };
                    param_info_list.Add(prm_dict);
                }

                // プロパティ属性
                var prop_attr = new Dictionary<string, object>
                {
                    { "object_internal_name", dbInfo.InternalName },
                    { "cpt_name", dbInfo.Name },
                    { "cpt_alias", dbInfo.Alias },

                    { "object_form_name", componentTypeInfo.ComponentFormName },
                    { "object_form_edit", dbInfo.IsFormEdit },

                    { "cpt_address", ComponentAddress },
                    { "cpt_id", ComponentID },
                    { "cpt_valid", !InvalidMarkVisible },
                    { "object_label", ComponentLabel },
                    { "object_disp_mode", ObjectDispMode },
                    { "object_font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
                    { "background_color", DesignerColor.SimpleString(icon.BrushColor) },
                    { "object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor) },
                    { "object_border_color", DesignerColor.SimpleString(icon.PenColor) },
                    { "object_brush_style", icon.BrushStyle.ToString() },
                    { "x", Location.X },
                    { "y", Location.Y },
                    { "width", Size.Width },
                    { "height", Size.Height },
                    { "max_width", MaxWidth },                                          //裏情報
                    { "max_height", MaxHeight },                                        //裏情報
                    { "min_width", sz.Width },
                    { "min_height", sz.Height },

                    { "object_output_wiring_step", FromEndSegmentLengthStep },          //裏情報
                    { "object_input_wiring_step", ToEndSegmentLengthStep },             //裏情報

                    { "assign_flags",  dbInfo.AssignFlags },
                    { "prm_info_list", param_info_list },

                    { "object_dir_path", DirectoryPath },
                    { "object_editable", Editable },
                    { "cblock_protect", cblockProtect },
                };
                // SLOT IN and SLOT OUT entries also report the card as card_model. The same two
                // names switch CreateLeftPorts and CreateRightPorts to card-based enabled counts.
                if (dbInfo.Name == "SLOT IN" || dbInfo.Name == "SLOT OUT")
                {
                    prop_attr["card_model"] = m_cardName;
                }

                // Font values are merged into the same dictionary, and a failure there fails the
                // whole call.
                if (!GetFontValue(ref prop_attr))
                {
                    return false;
                }

                vals = new List<Dictionary<string, object>>();
                vals.Add(prop_attr);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        } //GetProperties()

        /// <summary>
        /// [virtual][override]プロパティウィンドウの情報を取得する
        /// </summary>
        /// <param name="val">プロパティウィンドウの情報</param>
        public override bool GetWindowInfo(ref Dictionary<string, object> val)
        {
            // The property window gets only the component name and address.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }

            val = new Dictionary<string, object>();
            val.Add("cpt_name", dbInfo.Name);
            val.Add("cpt_address", ComponentAddress);
            return true;
        } //GetWindowInfo()

        /// <summary>
        /// [virtual][override]パラメータの貼り付け可否を取得する
        /// </summary>
        /// <returns>貼り付け可否</returns>
        public override bool CanPasteParameters()
        {
            // An AudioComponent shown in control mode never accepts pasted parameters; every other
            // case defers to the base class.
            DBProcessorComponent curInfo = DatabaseInfo as DBProcessorComponent;
            if (curInfo == null)
            {
                return false;
            }

            // 貼り付け不可
            if (curInfo.Type == "AudioComponent" && ObjectDispMode == "control")
            {
                return false;
            }

            return base.CanPasteParameters();
        } //CanPasteParameters()

        /// <summary>
        /// [virtual][override]指定した表示で、名前欠落ポートのラベルを左側の名前有りにコピーできるか
        /// </summary>
        /// <param name="view">現在のビュー</param>
        /// <returns>可否</returns>
        public override bool CanDuplicatePortLabelToLeft(GoView view)
        {
            // Only the free-configuration device view allows this. Returns true at the first left
            // port that has a non-empty DuplicatePort entry, a non-empty label of its own and at
            // least one link.
            if (!(view is DeviceFreeConfigDrawView))
            {
                return false;
            }
            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return false;
            }
            List<PortInfo> portInfos = typeInfo.GetLeftPorts(ObjectDispMode);
            if (portInfos == null)
            {
                return false;
            }

            for (int i = 0; i < LeftPortsCount; i++)
            {
                Port curPort = GetLeftPort(i) as Port;
                // Ports beyond the end of the type's left port list get no PortInfo and are passed
                // over.
                PortInfo portInfo = i < portInfos.Count ? portInfos[i] : null;
                if ((curPort != null) && (portInfo != null))
                {
                    if ((portInfo.DuplicatePort != string.Empty)
                        && (curPort.Label.Text != string.Empty)
                        && (0 < curPort.LinksCount))
                    {
                        return true;
                    }
                }
            }
            return false;
        } //CanDuplicatePortLabelToLeft()


        /// <summary>
        /// [virtual][override]指定した表示で、名前欠落ポートのラベルを右側の名前有りにコピーできるか
        /// </summary>
        /// <param name="view">現在のビュー</param>
        /// <returns>可否</returns>
        public override bool CanDuplicatePortLabelToRight(GoView view)
        {
            // Same view and lookup checks as the left-side version, but a right port's candidate
            // label depends on the form of its DuplicatePort entry.
            if (!(view is DeviceFreeConfigDrawView))
            {
                return false;
            }
            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return false;
            }
            List<PortInfo> portInfos = typeInfo.GetRightPorts(ObjectDispMode);
            if (portInfos == null)
            {
                return false;
            }

            for (int i = 0; i < RightPortsCount; i++)
            {
                Port curPort = GetRightPort(i) as Port;
                PortInfo portInfo = i < portInfos.Count ? portInfos[i] : null;
                if ((curPort != null) && (portInfo != null))
                {
                    if (portInfo.DuplicatePort != string.Empty)
                    {
                        string duplicateLabel = string.Empty;
                        // "in:N" takes the label of left port N, e.g. "in:2" parses to 2 and reads
                        // GetLeftPort(2). An "out:" entry uses this right port's own label. Any
                        // other form, an unparsable number or a missing left port skips the port.
                        // The candidate counts only when it is non-empty and this right port has a
                        // link.
                        if (portInfo.DuplicatePort.Contains("in:"))
                        {
                            string numStr = portInfo.DuplicatePort.Replace("in:", "");
                            int num = 0;
                            if (!int.TryParse(numStr, out num))
                            {
                                continue;
                            }
                            Port port = GetLeftPort(num) as Port;
                            if (port == null)
                            {
                                continue;
                            }
                            duplicateLabel = port.Label.Text;
                        }
                        else if (portInfo.DuplicatePort.Contains("out:"))
                        {
                            duplicateLabel = curPort.Label.Text;
                        }
                        else
                        {
                            continue;
                        }

                        if ((duplicateLabel != string.Empty)
                            && (0 < curPort.LinksCount))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        } //CanDuplicatePortLabelToRight()

        /// <summary>
        /// ポート番号からDuplicateポートを取得する
        /// </summary>
        /// <param name="portNo">ポート番号</param>
        public Port GetDuplicatePort(int portNo)
        {
            // ポートの対を示す情報を除外
            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            // Searches the right-side infos for the one whose No equals portNo. An empty
            // DuplicatePort ends the search with null.
            if (curDbInfo == null)
            {
                return null;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return null;
            }

            List<PortInfo> portInfos = typeInfo.GetRightPorts(ObjectDispMode);
            if (portInfos == null)
            {
                return null;
            }

            // in:num形式の情報を取得する
            foreach (PortInfo portInfo in portInfos)
            {
                // "in:N" returns left port N and "out:N" returns right port N, e.g. "out:4" gives
                // GetRightPort(4). An unparsable number or a missing port moves on to later infos
                // instead of returning.
                if (portNo == portInfo.No)
                {
                    if (portInfo.DuplicatePort == string.Empty)
                    {
                        return null;
                    }

                    // 左ポートに配置している情報を取得
                    if (portInfo.DuplicatePort.Contains("in:"))
                    {
                        string numStr = portInfo.DuplicatePort.Replace("in:", "");
                        int num = 0;
                        if (!int.TryParse(numStr, out num))
                        {
                            continue;
                        }
                        Port port = GetLeftPort(num) as Port;
                        if (port == null)
                        {
                            continue;
                        }
                        return port;
                    }
                    // 右ポートに配置している情報を取得
                    else if (portInfo.DuplicatePort.Contains("out:"))
                    {
                        string numStr = portInfo.DuplicatePort.Replace("out:", "");
                        int num = 0;
                        if (!int.TryParse(numStr, out num))
                        {
                            continue;
                        }
                        Port port = GetRightPort(num) as Port;
                        if (port == null)
                        {
                            continue;
                        }
                        return port;
                    }
                }
            }

            return null;
        } //GetDuplicatePort()

        /// <summary>
        /// ポート情報と互換がある出力側のポートを返す
        /// </summary>
        /// <param name="inPort">入力側ポート情報</param>
        /// <returns>出力側ポート情報</returns>
        public Port GetDuplicatePortFlowInToOut(Port inPort)
        {
            // Null input or a failed lookup returns null.
            if (inPort == null)
            {
                return null;
            }

            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return null;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return null;
            }
            List<PortInfo> portInfos = typeInfo.GetRightPorts(ObjectDispMode);
            if (portInfos == null)
            {
                return null;
            }

            PortInfo outPortInfo = null;
            foreach (PortInfo portInfo in portInfos)
            {
                if (portInfo.DuplicateFlow != string.Empty)
                {
                    // Only infos with a non-empty DuplicateFlow are considered. The first whose
                    // DuplicatePort, with "in:" removed, parses to the input port's No is chosen,
                    // and the right port at that info's No is returned. For example, an info with
                    // No 5 and DuplicatePort "in:1" maps left port 1 to GetRightPort(5); an "out:"
                    // entry fails to parse and is skipped.
                    string numStr = portInfo.DuplicatePort.Replace("in:", "");
                    int num = 0;
                    if (!int.TryParse(numStr, out num))
                    {
                        continue;
                    }
                    if (num == inPort.No)
                    {
                        outPortInfo = portInfo;
                        break;
                    }
                }
            }
            if (outPortInfo == null)
            {
                return null;
            }
            return GetRightPort(outPortInfo.No) as Port;
        } //GetDuplicatePortFlowInToOut()

        /// <summary>
        /// ポート情報と互換がある入力側のポートを返す
        /// </summary>
        /// <param name="outPort">出力側ポート情報</param>
        /// <returns>入力側ポート情報</returns>
        public Port GetDuplicatePortFlowOutToIn(Port outPort)
        {
            // Works the other way round. Among flow-marked right-side infos whose DuplicatePort
            // parses after removing "in:", the first whose own No equals the output port's No
            // supplies the parsed number, and the left port at that index is returned. A matching
            // info with an unparsable entry is passed over before its No is compared.
            if (outPort == null)
            {
                return null;
            }

            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return null;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return null;
            }
            List<PortInfo> portInfos = typeInfo.GetRightPorts(ObjectDispMode);
            if (portInfos == null)
            {
                return null;
            }

            PortInfo inPortInfo = null;
            int inPortNo = 0;
            foreach (PortInfo portInfo in portInfos)
            {
                if (portInfo.DuplicateFlow != string.Empty)
                {
                    string numStr = portInfo.DuplicatePort.Replace("in:", "");
                    int num = 0;
                    if (!int.TryParse(numStr, out num))
                    {
                        continue;
                    }
                    if (portInfo.No == outPort.No)
                    {
                        inPortInfo = portInfo;
                        inPortNo = num;
                        break;
                    }
                }
            }
            if (inPortInfo == null)
            {
                return null;
            }
            return GetLeftPort(inPortNo) as Port;
        } //GetDuplicatePortFlowOutToIn()
        #endregion

        #region [virtual][override]DataBridge用パブリックメソッド
        /// <summary>
        /// [virtual][override]現在の情報からデータベースを更新する
        /// </summary>
        /// <returns>更新可否</returns>
        public override bool SetStyleForDatabase()
        {
            // Writes the label font and color, the icon brush, colors and size, and the wiring
            // steps back into the database entry. CreateTopLabel, CreateIcon and Initialize(uid)
            // read these same fields. Nothing is written when the entry or a DesignerRectangle
            // icon is missing.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }

            DesignerRectangle icon = Icon as DesignerRectangle;
            if (icon == null)
            {
                return false;
            }

            dbInfo.FontName = TopLabel.PointFont.Name;
            dbInfo.FontSize = TopLabel.PointFont.Size;
            // Each style flag is tested on its own, e.g. Bold|Underline sets FontBold and
            // FontUnderline and clears the other two.
            dbInfo.FontBold = (TopLabel.PointFont.Style & FontStyle.Bold) != 0;
            dbInfo.FontItalic = (TopLabel.PointFont.Style & FontStyle.Italic) != 0;
            dbInfo.FontStrikeout = (TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
            dbInfo.FontUnderline = (TopLabel.PointFont.Style & FontStyle.Underline) != 0;
            dbInfo.FontColor = TopLabel.TextColor;
            dbInfo.BackColor = icon.BrushColor;
            dbInfo.ForeColor = icon.BrushForeColor;
            dbInfo.BorderColor = icon.PenColor;
            // The brush style is stored by its enum name; CreateIcon parses it back with
            // Enum.TryParse.
            dbInfo.BrushStyle = icon.BrushStyle.ToString();

            dbInfo.OutputWiringStep = FromEndSegmentLengthStep;
            dbInfo.InputWiringStep = ToEndSegmentLengthStep;

            dbInfo.Width = icon.Size.Width;
            dbInfo.Height = icon.Size.Height;
            return true;
        } //SetStyleForDatabase()
        #endregion

        #region [virtual]DesignerNode非公開メソッド(生成)
        /// <summary>
        /// [virtual][override]機器アイコンを生成する
        /// </summary>
        /// <returns>機器アイコン</returns>
        protected override GoObject CreateIcon()
        {
            // Returns null when the entry can't be resolved; the layout methods in this class all
            // return early while Icon is null.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return null;
            }

            DesignerRectangle icon = new DesignerRectangle();
            icon.Size = new SizeF(dbInfo.Width, dbInfo.Height);

            // 格納領域：背景・文字・線の塗りべた状態をデータベースから取得
            GoBrushStyle curGoBrushStyle;
            // An unknown style name keeps the rectangle's default brush style instead of throwing.
            if (Enum.TryParse(dbInfo.BrushStyle, out curGoBrushStyle))
            {
                icon.BrushStyle = curGoBrushStyle;
            }

            icon.BrushColor = dbInfo.BackColor;
            icon.BrushForeColor = dbInfo.ForeColor;
            icon.PenColor = dbInfo.BorderColor;

            return icon;
        } //CreateIcon()

        /// <summary>
        /// [virtual][override]機器図上部ラベルを生成する
        /// </summary>
        /// <returns>機器図上部ラベル</returns>
        protected override DesignerText CreateTopLabel()
        {
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return null;
            }

            // The four stored flags are OR-ed onto Regular, so all four false gives a Regular
            // font.
            LabelText curLabelText = new LabelText();

            // データベースから取得したデータからフォント状態を作成
            FontStyle fontTyp = FontStyle.Regular;
            if (dbInfo.FontBold)
            {
                fontTyp |= FontStyle.Bold;
            }
            if (dbInfo.FontItalic)
            {
                fontTyp |= FontStyle.Italic;
            }
            if (dbInfo.FontStrikeout)
            {
                fontTyp |= FontStyle.Strikeout;
            }
            if (dbInfo.FontUnderline)
            {
                fontTyp |= FontStyle.Underline;
            }
            // The size comes from the database in the unit of DNVAL.OBJECT_DEFAULT_LABEL_FONT,
            // which also supplies the character set and vertical flag. FontConvertion then builds
            // a pixel version. The label keeps both: PointFont is what SetStyleForDatabase writes
            // back, and Font receives the converted one.
            Font pointFont = new Font(dbInfo.FontName, dbInfo.FontSize, fontTyp, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font pixelFont;
            FontConvertion.ConvertUnitPt2Pix(pointFont, out pixelFont);

            // フォント
            curLabelText.PointFont = pointFont;
            curLabelText.Font = pixelFont;

            // 文字色
            curLabelText.TextColor = dbInfo.FontColor;

            return curLabelText;
        } //CreateTopLabel()

        /// <summary>
        /// [virtual][override]左ポート群を生成する
        /// </summary>
        /// <returns>左ポート群</returns>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            // SLOT IN and SLOT OUT look up the type info with the card and take the enabled count
            // from the card description's output figure. With no card the count stays 0, so each
            // port numbered 0 or above is created in DisablePortColor. Other components use the
            // list length as the count, e.g. 8 infos numbered 0 to 7 all get their database color.
            // Any failed lookup returns null.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return null;
            }

            // スロットイン、スロットアウト
            if (dbInfo.Name == "SLOT IN" || dbInfo.Name == "SLOT OUT")
            {
                ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName, m_cardName);
                if (typeInfo == null)
                {
                    return null;
                }
                int enablePortNum = 0;
                if (m_cardName != "" && !CardDescReaderInstance.instance().GetCardDescForOutput(ref enablePortNum, m_cardName))
                {
                    return null;
                }
                return CreatePorts(typeInfo.GetLeftPorts(ObjectDispMode), enablePortNum);
            }
            // その他
            else
            {
                ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName);
                if (typeInfo == null)
                {
                    return null;
                }
                List<PortInfo> leftPorts = typeInfo.GetLeftPorts(ObjectDispMode);
                return CreatePorts(leftPorts, leftPorts.Count);
            }
        } //CreateLeftPorts()

        /// <summary>
        /// [virtual][override]右ポート群を生成する
        /// </summary>
        /// <returns>右ポート群</returns>
        protected override List<DesignerPort> CreateRightPorts()
        {
            // Mirrors CreateLeftPorts but takes the count from the card description's input
            // figure. EditCard uses the same pairing: right ports against inputs, left ports
            // against outputs.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return null;
            }

            // スロットイン、スロットアウト
            if (dbInfo.Name == "SLOT IN" || dbInfo.Name == "SLOT OUT")
            {
                ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName, m_cardName);
                if (typeInfo == null)
                {
                    return null;
                }
                int enablePortNum = 0;
                if (m_cardName != "" && !CardDescReaderInstance.instance().GetCardDescForInput(ref enablePortNum, m_cardName))
                {
                    return null;
                }
                return CreatePorts(typeInfo.GetRightPorts(ObjectDispMode), enablePortNum);
            }
            // その他
            else
            {
                // プロセッサ表示
                ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName);
                if (typeInfo == null)
                {
                    return null;
                }
                List<PortInfo> rightPorts = typeInfo.GetRightPorts(ObjectDispMode);
                return CreatePorts(rightPorts, rightPorts.Count);
            }
        } //CreateRightPorts()

        /// <summary>
        /// 機器ポート一覧を生成する
        /// </summary>
        /// <param name="dbPorts">DB上の機器ポート一覧</param>
        /// <param name="enablePortNum">有効なポートの数</param>
        /// <returns>機器ポート一覧</returns>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts, int enablePortNum)
        {
            // Null infos are skipped, and a port is kept only when SetPort succeeds. A port number
            // below enablePortNum gets its database color, the rest DisablePortColor; e.g.
            // enablePortNum 2 with infos numbered 0 to 3 gives two ports of each kind.
            List<DesignerPort> ports = new List<DesignerPort>();

            // 機器ポート生成
            foreach (PortInfo portInfo in dbPorts)
            {
                if (portInfo != null)
                {
                    Port port = new Port();
                    if (port != null)
                    {
                        {
                            // This passes the database port number, which SetPort also assigns
                            // to No.
                            if (SetPort(port, portInfo, true, (portInfo.No < enablePortNum)) == true)
                            {
                                ports.Add(port);
                            }
                        }
                    }
                }
            }

            return ports;
        } //CreatePorts()

        protected GoImage CreateInvalidMark()
        {
            // Builds an 18 by 18 image from the invalid-component SVG resource, rendered with the
            // default label font at scale 1, and makes it non-selectable.
            GoImage image = new GoImage();
            // 図形生成
            image.Image = SvgReaderInstance.instance().FromSVGIcon("component_invalid", Properties.Resources.icon_component_invalid, DNVAL.OBJECT_DEFAULT_LABEL_FONT , 1f);
            image.Size = new SizeF(18, 18);
            image.Selectable = false;

            return image;
        }

        /// <summary>
        /// 機器ポートにDB上のポート情報を設定する
        /// </summary>
        /// <param name="port">機器ポート</param>
        /// <param name="dbPortInfo">DB上のポート情報</param>
        /// <param name="isNew">新規生成したポートかどうか</param>
        /// <param name="enable">有効なポートかどうか</param>
        /// <returns>設定可否</returns>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false, bool enable = true)
        {
            // Fails before touching any field when the port has no DBPort entry. Otherwise it
            // copies number and type from the database info, fixes the display mode to "free", and
            // rebuilds the monitor list. With component address "3" and label parameter address
            // "name" the port monitors "3/name"; an empty label parameter address leaves the list
            // empty.
            if (port == null)
            {
                return false;
            }
            DBPort dbPort = port.DatabaseInfo as DBPort;
            if (dbPort == null)
            {
                return false;
            }

            port.No = dbPortInfo.No;
            port.ObjectDispMode = "free";
            port.Type = dbPortInfo.Type;

            // 監視するパラメータアドレス
            port.MonitorParameters.Clear();
            if (dbPortInfo.LabelPrmAddress != string.Empty)
            {
                string portAddr = ComponentAddress + "/" + dbPortInfo.LabelPrmAddress;
                port.MonitorParameters.Add(portAddr);
            }

            port.InternalName = dbPortInfo.InternalName;
            // A nameless info gets a tooltip one above its number, e.g. No 0 shows "1".
            // DelDynamicPorts later matches names against this tooltip.
            if (dbPortInfo.Name == string.Empty)
            {
                port.ToolTipName = (port.No + 1).ToString();
            }
            else
            {
                port.ToolTipName = dbPortInfo.Name;
            }
            // The size comes from the port's own DBPort entry, not from the component's port info.
            port.Size = new SizeF((float)dbPort.Width, (float)dbPort.Height);
            port.CptComIndex = dbPortInfo.CptComIndex;

            // 新規生成時は色を設定
            if (isNew)
            {
                // Colors are set only for new ports, so reconfiguring an existing port in
                // ChangeValue or EditType keeps its current colors; EditCard recolors separately.
                if (enable)
                {
                    port.SetColor(dbPort.BackColor);
                }
                else
                {
                    port.SetColor(DisablePortColor);
                }
                port.Label.TextColor = dbPort.FontColor;
            }
            return true;
        } //SetPort()
        #endregion

        #region [virtual]DesignerNode非公開メソッド(レイアウト)
        /// <summary>
        /// [virtual][override]部品のレイアウトを行っている GoObfectに変更があった時、自動的に呼び出される
        /// </summary>
        /// <param name="childchanged">変更があったオブジェクト</param>
        public override void LayoutChildren(GoObject childchanged)
        {
            // The invalid mark is placed after the base layout so that it follows the top label's
            // final position.
            base.LayoutChildren(childchanged);
            LayoutInvalidMark();
        }


        /// <summary>
        /// [virtual][override]機器図上部ラベルのレイアウトを行う
        /// </summary>
        protected override void LayoutTopLabel()
        {
            // Needs both icon and label. The label's bottom-middle is pinned to the icon's
            // top-middle, so the label sits directly above the icon and centered on it.
            if (Icon == null)
            {
                return;
            }

            if (TopLabel == null)
            {
                return;
            }

            // 表示位置をデータベース内容から作った図の中央上部に配置
            TopLabel.SetSpotLocation(GoObject.MiddleBottom, Icon, GoObject.MiddleTop);
        } //LayoutTopLabel()

        /// <summary>
        /// [virtual]無効マークのレイアウトを行う
        /// </summary>
        protected virtual void LayoutInvalidMark()
        {
            // Does nothing without an icon or a mark. The mark's middle-right is put at the
            // label's middle-left, shifted 3 units further left, so it sits just before the label.
            if (Icon == null)
            {
                return;
            }

            if(m_invalidMark == null)
            {
                return;
            }

            m_invalidMark.SetSpotLocation(GoObject.MiddleRight, TopLabel, GoObject.MiddleLeft, new SizeF(-3, 0));
        }

        /// <summary>
        /// [virtual][override]左ポート群のレイアウトを行う
        /// </summary>
        protected override void LayoutLeftPorts()
        {
            // Skipped while the node is hidden, which is why EditType makes the node visible
            // around its layout calls.
            if (Icon == null)
            {
                return;
            }
            if (!Visible)
            {
                return;
            }
            DBProcessorComponent curInfo = DatabaseInfo as DBProcessorComponent;
            if (curInfo == null)
            {
                return;
            }
            ComponentTypeInfo typeInfo = curInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return;
            }

            // ポートの配置開始位置。いちおう余白をつける
            float StartHeight = DNVAL.PORT_START_POSITION;

            // 処理単位左側の機器ポート情報群をもとに機器ポート配置処理を行う
            for (int i = 0; i < LeftPortsCount; i++)
            {
                // Each port moves the running offset down by 1 before it and by its height plus 1
                // after it. A Space value adds (height + 1) times Space, and 1 more, before the
                // port. With start S and 10-high ports, a first port with no space lands S + 1
                // below the icon top and the running offset becomes S + 12; a second port with
                // Space 2 lands at S + 12 + 1 + 22 + 1 = S + 36.
                Port curPort = GetLeftPort(i) as Port;
                // The type's list is fetched again on each pass and paired with ports by index.
                // Ports beyond the list's end are still placed, just without extra space.
                List<PortInfo> portInfos = typeInfo.GetLeftPorts(ObjectDispMode);
                PortInfo portInfo = i < portInfos.Count ? portInfos[i] : null;
                if (curPort != null)
                {
                    // Left ports sit with their right edge against the icon's left edge.
                    StartHeight += 1;
                    if( (portInfo != null) && (0 < portInfo.Space) )
                    {
                        StartHeight += (curPort.Height + 1)*portInfo.Space;
                        StartHeight += 1;
                    }
                    // ポートのレイアウト情報を設定
                    curPort.Position = new PointF(Icon.Left - curPort.Width, Icon.Top + StartHeight);

                    // ラベル類のレイアウトを呼び出し
                    curPort.LayoutChildren();

                    // 配置開始位置を次の機器ポートの高さ分変更
                    StartHeight += curPort.Height;
                    StartHeight += 1;
                }
            }
        } //LayoutLeftPorts()

        /// <summary>
        /// [virtual][override]右ポート群のレイアウトを行う
        /// </summary>
        protected override void LayoutRightPorts()
        {
            // Same offset arithmetic as LayoutLeftPorts, with the same hidden-node and lookup
            // guards.
            if (Icon == null)
            {
                return;
            }
            if (!Visible)
            {
                return;
            }
            DBProcessorComponent curInfo = DatabaseInfo as DBProcessorComponent;
            if (curInfo == null)
            {
                return;
            }
            ComponentTypeInfo typeInfo = curInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return;
            }

            // ポートの配置開始位置。いちおう余白をつける
            float StartHeight = DNVAL.PORT_START_POSITION;

            // 処理単位右側の機器ポート情報群をもとに機器ポート配置処理を行う
            for (int i = 0; i < RightPortsCount; i++)
            {
                // Right ports start at the icon's right edge.
                Port curPort = GetRightPort(i) as Port;
                List<PortInfo> portInfos = typeInfo.GetRightPorts(ObjectDispMode);
                PortInfo portInfo = i < portInfos.Count ? portInfos[i] : null;
                if (curPort != null)
                {
                    StartHeight += 1;
                    if( (portInfo != null) && (0 < portInfo.Space) )
                    {
                        StartHeight += (curPort.Height + 1)*portInfo.Space;
                        StartHeight += 1;
                    }
                    // ポートのレイアウト情報を設定
                    curPort.Position = new PointF(Icon.Right, Icon.Top + StartHeight);

                    // ラベル類のレイアウトを呼び出し
                    curPort.LayoutChildren();

                    // 配置開始位置を次の機器ポートの高さ分変更
                    StartHeight += curPort.Height;
                    StartHeight += 1;
                }
            }
        } //LayoutRightPort()
        #endregion

        #region [virtual]DesignerNode非公開メソッド(追加処理)
        /// <summary>
        /// [virtual][protected][override]機器図の最小アイコンサイズを取得する
        /// </summary>
        /// <returns>最小アイコンサイズ</returns>
        protected override SizeF GetMinimumIconSize()
        {
            // Adds to the base minimum only the extra gaps that Space entries ask for, taking the
            // taller of the two sides. The ports' own heights and their 1-unit gaps are not
            // counted by this method.
            SizeF minSize = base.GetMinimumIconSize();

            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return minSize;
            }

            ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return minSize;
            }

            float leftPortHeight = 0;
            float rightPortHeight = 0;

            var leftPorts = typeInfo.GetLeftPorts(ObjectDispMode);
            for (int i = 0; i < leftPorts.Count; i++)
            {
                PortInfo portInfo = leftPorts[i];
                if ((portInfo != null) && (0 < portInfo.Space))
                {
                    // Gaps are sized from the default port height, not from actual ports. For
                    // example, a left side with Space values 0 and 2 adds (H + 1) * 2 + 1 for
                    // default height H.
                    leftPortHeight += (DNVAL.PORT_DEFAULT_SIZE.Height + 1) * portInfo.Space;
                    leftPortHeight += 1;
                }
            }
            var rightPorts = typeInfo.GetRightPorts(ObjectDispMode);
            for (int i = 0; i < rightPorts.Count; i++)
            {
                PortInfo portInfo = rightPorts[i];
                if ((portInfo != null) && (0 < portInfo.Space))
                {
                    rightPortHeight += (DNVAL.PORT_DEFAULT_SIZE.Height + 1) * portInfo.Space;
                    rightPortHeight += 1;
                }
            }

            // Only the larger side's gap total is added, since both columns share the icon's
            // height.
            minSize.Height += Math.Max(leftPortHeight, rightPortHeight);

            return minSize;
        } //GetMinimumIconSize()
        #endregion
        #region [virtual][override]GraphObject用パブリックメソッド
        /// <summary>
        /// [virtual][override]オブジェクトをダブルクリックした時の処理
        /// </summary>
        /// <param name="evt">マウスのイベント</param>
        /// <param name="view">現在のビュー</param>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            // Only a DesignerDrawView opens the editor, and then the base handler also runs; any
            // other view returns false without calling the base.
            DesignerDrawView curView = view as DesignerDrawView;
            if (curView == null)
            {
                return false;
            }
            curView.OpenEditor();

            return base.OnDoubleClick(evt, view);
        }

        /// <summary>
        /// [virtual][override]オブジェクトのコンテキストメニューを取得する
        /// </summary>
        /// <param name="view">機器図</param>
        /// <returns>機器の編集メニュー</returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            // 自由配置の機器図または部品図以外は無視
            DeviceFreeConfigDrawView curView = view as DeviceFreeConfigDrawView;
            // Only the free-configuration view gets a menu. Null is also returned when the
            // database entry or the type info can't be found.
            if (curView == null)
            {
                return null;
            }

            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return null;
            }

            ComponentTypeInfo typeInfo = null;
            // With no card the type info is looked up by type name alone, otherwise by type and
            // card.
            if (m_cardName == "")
            {
                typeInfo = curDbInfo.GetComponentTypeInfo(m_typeName);
            }
            else
            {
                typeInfo = curDbInfo.GetComponentTypeInfo(m_typeName, m_cardName);
            }

            if (typeInfo == null)
            {
                return null;
            }

            bool isFixed = false;
            // A type whose details carry a fixed component ID marks the node as fixed, and of the
            // items below only Duplicate depends on that.
            if ((typeInfo.Ditails != null) && (typeInfo.Ditails.FixedComponentID != string.Empty))
            {
                isFixed = true;
            }

            DesignerContextMenu menu = new DesignerContextMenu(view);
            menu.Tag = this;
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            {
                var item = new ToolStripMenuItem("Open Component Editor", null, curView.OnClickOpenEditor);
                // The editor item needs at least one type info on the entry and an editor or
                // window defined for the current type.
                item.Enabled = ((curDbInfo.ComponentTypeInfoCount != 0) && ((typeInfo.Editor != null) || (typeInfo.Window != null))) ? true : false;
                menu.Items.Add(item);
            }
            menu.Items.Add(new ToolStripSeparator());

            // カット
            {
                Image image = SvgReaderInstance.instance().FromSVGIcon("cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
                var item = new ToolStripMenuItem("Cut", image, curView.OnClickCut);
                // Each item's enabled state combines the view's own permission with this node's
                // Deletable, Editable or Movable flag; disabled items are still shown.
                item.Enabled = (curView.CanCut() && Deletable) ? true : false;
                item.ShortcutKeyDisplayString = "Ctrl+X";
                menu.Items.Add(item);
            }


            // コピー
            {
                Image image = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
                var item = new ToolStripMenuItem("Copy", image, curView.OnClickCopy);
                item.Enabled = (curView.CanCopy() && Editable) ? true : false;
                item.ShortcutKeyDisplayString = "Ctrl+C";
                menu.Items.Add(item);
            }

            // 貼り付け
            {
                Image image = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
                var item = new ToolStripMenuItem("Paste", image, curView.OnClickPaste);
                item.Enabled = (curView.CanPaste() && Editable) ? true : false;
                item.ShortcutKeyDisplayString = "Ctrl+V";
                menu.Items.Add(item);
            }
            {
                var item = new ToolStripMenuItem("Paste Parameters", null, curView.OnClickPasteParameters);
                item.Enabled = (curView.CanPasteParameters() && Editable) ? true : false;
                item.ShortcutKeyDisplayString = "Shift+V";
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());

            // 複製
            {
                var item = new ToolStripMenuItem("Duplicate", null, curView.OnClickDuplicate);
                item.Enabled = (curView.CanDuplicate() && Editable && !isFixed) ? true : false;
                item.ShortcutKeyDisplayString = "Ctrl+D";
                menu.Items.Add(item);
            }

            // 削除
            {
                var item = new ToolStripMenuItem("Delete", null, curView.OnClickDelete);
                // Deleting is disabled for an AudioComponent shown in control mode, the same case
                // CanPasteParameters rejects; EditType removes such a node itself once it has no
                // ports left.
                bool IsAudioComponentControl = (curDbInfo.Type == "AudioComponent" && ObjectDispMode == "control") ? false : true;
                item.Enabled = (curView.CanDelete() && Deletable && IsAudioComponentControl) ? true : false;
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());


            // パラメータセットへの追加
            {
                var item = new ToolStripMenuItem("Add to Parameter Set");
                item.Enabled = (curView.CanAddToParameterSet() && Editable) ? true : false;
                menu.Items.Add(item);
                // The parameter-set submenu is filled only when the item is enabled: first an
                // entry for a new set, then, if any sets exist, a separator and one entry per set.
                if (item.Enabled)
                {
                    var newItem = new ToolStripMenuItem("Add New Parameter Set", null, curView.OnClickAddNewParameterSet);
                    item.DropDownItems.Add(newItem);

                    List<Dictionary<string, object>> param_set_list = null;
                    // The view's parameter-set controller fills the list; a null or empty list
                    // leaves only the new-set entry.
                    curView.ParamSetViewController.GetParameterSetList(ref param_set_list);
                    if (param_set_list != null && 0 < param_set_list.Count)
                    {
                        item.DropDownItems.Add(new ToolStripSeparator());

                        var sortDictionary = new SortDictionary<string, ToolStripMenuItem>();

                        foreach (var param_set in param_set_list)
                        {
                            if (param_set.ContainsKey("d:prmSetBundle") && param_set.ContainsKey("label"))
                            {
                                // Only sets carrying both a bundle id and a label are listed. The
                                // id is converted from bytes to a string and stored as the item's
                                // Tag, and all set items share one click handler.
                                string uid = UuidMaker.ByteToString(param_set["d:prmSetBundle"] as byte[]);
                                string name = param_set["label"].ToString();
                                var addItem = new ToolStripMenuItem(name, null, curView.OnClickAddToParameterSet);
                                addItem.Tag = uid;
                                // Equal labels are made into distinct dictionary keys by appending
                                // spaces, e.g. a second "Main" becomes "Main " and a third "Main
                                // ", so every set keeps its own item.
                                while (sortDictionary.ContainsKey(name))
                                {
                                    name += ' ';
                                }
                                sortDictionary.Add(name, addItem);
                            }
                        }

                        // Items are added in the order the dictionary enumerates them after Sort
                        // has been called.
                        sortDictionary.Sort();

                        foreach (var addItem in sortDictionary)
                        {
                            item.DropDownItems.Add(addItem.Value);
                        }
                    }
                }
            }

            // リモートセットアップリストへの追加
            {
                var item = new ToolStripMenuItem("Add to Remote Control List", null, curView.OnClickAddToRemoteSetupList);
                item.Enabled = (curView.CanAddToRemoteControlList()  && Editable) ? true : false;
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());

            // 前面に移動
            {
                var item = new ToolStripMenuItem("Bring to Front", null, curView.OnClickBringToFront);
                // Both ordering items need the view's move permission and this node's Movable
                // flag.
                item.Enabled = (curView.CanMoveObjects() && Movable) ? true : false;
                menu.Items.Add(item);
            }

            // 背面に移動
            {
                var item = new ToolStripMenuItem("Send to Back", null, curView.OnClickSendToBack);
                item.Enabled = (curView.CanMoveObjects() && Movable) ? true : false;
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());

            // ワイヤの束を解除する
            {
                var item = new ToolStripMenuItem("Unbundle Wires", null, curView.OnClickUnbundleWires);
                item.Enabled = (curView.CanUnbundleWires() && Editable) ? true : false;
                menu.Items.Add(item);
            }

            // ワイヤの束をまとめる
            {
                var item = new ToolStripMenuItem("Bundle Wires", null, curView.OnClickBundleWires);
                item.Enabled = (curView.CanBundleWires() && Editable) ? true : false;
                menu.Items.Add(item);
            }

            menu.Items.Add(new ToolStripSeparator());

            // ポート名右
            {
                var item = new ToolStripMenuItem("Duplicate Port Label - to the right", null, curView.OnClickDuplicatePortLabelToRight);
                // Both duplicate-label items are enabled from the view's own checks combined with
                // Editable.
                item.Enabled = (curView.CanDuplicatePortLabelToRight() && Editable) ? true : false;
                menu.Items.Add(item);
            }
            // ポート名左
            {
                var item = new ToolStripMenuItem("Duplicate Port Label - to the left", null, curView.OnClickDuplicatePortLabelToLeft);
                item.Enabled = (curView.CanDuplicatePortLabelToLeft() && Editable) ? true : false;
                menu.Items.Add(item);
            }
            menu.Items.Add(new ToolStripSeparator());

            // ユーザーブロックに追加
            {
                var item = new ToolStripMenuItem("Create User Defined Block", null, curView.OnClickCreateGroup);
                item.Enabled = (curView.CanCreateGroup() && Editable) ? true : false;
                menu.Items.Add(item);
            }

            return menu;
        } //GetContextMenuStrip()

        /// <summary>
        /// [virtual][override]指定したポート名一覧を設定する
        /// </summary>
        /// <param name="vals">ポート名一覧</param>
        public override bool SetPortLabels(List<Dictionary<string, object>> vals, bool notify, int notifyPortNo)
        {
            // Works only inside a DeviceDocument. Each entry needs port_direction, port_no and
            // port_label. A null entry, a missing key, a direction other than "Left" or "Right", a
            // missing port or a label the port rejects returns false at once, and nothing is sent.
            // port_no goes through int.Parse, so a non-numeric value throws instead of returning
            // false.
            DeviceDocument curDevice = Document as DeviceDocument;
            if (curDevice == null)
            {
                return false;
            }

            bool result = true;
            List<Dictionary<string, object>> curLabelVals = new List<Dictionary<string, object>>();
            for(int i=0; i<vals.Count; i++)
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

                string direction = val["port_direction"].ToString();
                int portNo = int.Parse(val["port_no"].ToString());

                Port curPort = null;
                if (direction == "Left")
                {
                    curPort = GetLeftPort(portNo) as Port;
                }
                else if (direction == "Right")
                {
                    curPort = GetRightPort(portNo) as Port;
                }
                if (curPort == null)
                {
                    return false;
                }

                var ports = new List<Dictionary<string, object>>();
                ports.Add(val);
                // Each port stages its value for sending, and notify is true only for the port
                // whose No equals notifyPortNo. Staged values are copied into one batch and
                // cleared from the port.
                result = curPort.SetPortLabelForSendPending(ports, (curPort.No == notifyPortNo));
                if(!result)
                {
                    return false;
                }
                if (0 < curPort.SendPendingLabelVal.Count)
                {
                    curLabelVals.Add(new Dictionary<string, object>(curPort.SendPendingLabelVal));
                    curPort.ClearSendPendingLabelVal();
                }
            }

            // ポートのラベル類が通知用に保持している値をまとめて送信する
            if (result && (0 < curLabelVals.Count))
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("deviceGUID", curDevice.DeviceUID);
                // All staged values go out in one setData_prm_val request, keyed by the device
                // GUID with a fresh request id. With nothing staged no request is made and true is
                // returned.
                result = ConnectorInterface.request(GuidCreator.NewGuid(), "setData_prm_val", key, curLabelVals);
            }

            return result;
        } //SetPortLabels()

        public bool SetPortLabelFromGetPrm(string addr, string label)
        {
            // Starts the recursive search at this node.
            return _SetPortLabelFromGetPrm(this, addr, label);
        }
        private bool _SetPortLabelFromGetPrm(GoGroup group, string addr, string label)
        {
            // Child groups are descended before the port test, so an object that is a GoGroup is
            // searched into rather than matched. Every port whose first monitor address equals
            // addr gets the label as a reply update, and the result is true even when nothing
            // matched.
            foreach (GoObject curObject in group)
            {
                if (curObject is GoGroup)
                {
                    _SetPortLabelFromGetPrm(curObject as GoGroup, addr, label);
                }
                else if (curObject is Port && curObject is IMonitorParameter)
                {
                    Port curPort = curObject as Port;
                    IMonitorParameter curMonitor = curObject as IMonitorParameter;
                    // Only the first monitor address is compared, the one SetPort builds from the
                    // label parameter address.
                    if ( (curPort != null) && (curMonitor != null) && (0 < curMonitor.MonitorParameters.Count()) && curMonitor.MonitorParameters[0] == addr)
                    {
                        Dictionary<string, object> cur = new Dictionary<string, object>();
                        cur.Add("port_label", label);
                        curPort.SetPortLabelForReply(new List<Dictionary<string, object>>{ cur }, false);
                    }
                }
            }
            return true;
        }

        public bool SetPortLabelFromPrmChanged(string addr, string label)
        {
            return _SetPortLabelFromPrmChanged(this, addr, label);
        }
        private bool _SetPortLabelFromPrmChanged(GoGroup group, string addr, string label)
        {
            // Same tree walk as _SetPortLabelFromGetPrm, but each matching port applies the label
            // through its own parameter-changed method instead of a reply update.
            foreach (GoObject curObject in group)
            {
                if (curObject is GoGroup)
                {
                    _SetPortLabelFromPrmChanged(curObject as GoGroup, addr, label);
                }
                else if (curObject is Port && curObject is IMonitorParameter)
                {
                    Port curPort = curObject as Port;
                    IMonitorParameter curMonitor = curObject as IMonitorParameter;
                    if ((curPort != null) && (curMonitor != null) && (0 < curMonitor.MonitorParameters.Count()) && curMonitor.MonitorParameters[0] == addr)
                    {
                        curPort.SetPortLabelFromPrmChanged(addr, label);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// [virtual][override]オブジェクトの値の変更を行う
        /// </summary>
        /// <param name="e">スキーマ情報</param>
        /// <param name="undo">元に戻す処理かどうか</param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // コネクター通知送信用
            string cmd = string.Empty;
            // The four processor hints fill cmd with either one value dictionary (type and card
            // changes) or a ready list plus seeded key fields (dynamic ports). Every other hint
            // goes to the base class, leaving cmd empty, so this method sends nothing for it.
            Dictionary<string, object> key = new Dictionary<string, object>();
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();


            // プロセッサパーツ固有処理かの判定
            Dictionary<string, object> val = new Dictionary<string, object>();
            if (e.SubHint == (int)ProcessorComponentSubHint.ComponentType)                  // プロセッサ種
            {
                ChangedValueForComponentType(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)ProcessorComponentSubHint.Card)                      // プロセッサ基板
            {
                ChangedValueForCard(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)ProcessorComponentSubHint.AddDynamicPorts)           // ポートの動的追加
            {
                ChangedValueForAddDynamicPorts(ref cmd, ref key, ref vals, e, undo);
            }
            else if (e.SubHint == (int)ProcessorComponentSubHint.DelDynamicPorts)           // ポートの動的削除
            {
                ChangedValueForDelDynamicPorts(ref cmd, ref key, ref vals, e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // A filled val is appended to vals and sent; the dynamic-port handlers leave val empty
            // and supply vals directly. Either way a notification goes out only if GetNotifyKey
            // succeeds.
            if ((cmd != string.Empty) && (0 < val.Count))
            {
                vals.Add(val);
                if (GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify(cmd, key, vals);
                }
            }
            else if((cmd != string.Empty) && (0 < vals.Count))
            {
                if (GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify(cmd, key, vals);
                }
            }
        }
        /// <summary>
        /// プロセッサの種別に関する変更の情報を取得
        /// </summary>
        /// <returns>True=成功/False=失敗</returns>
        private bool ChangedValueForComponentType(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            // 情報取得
            string oldTypeName = e.OldValue as string;
            // Despite the names, oldTypeName ends up holding the value being applied: e.OldValue
            // when undoing and e.NewValue when redoing. For example, after EditType("B") replaced
            // "A", undo sets m_typeName back to "A" and redo sets it to "B".
            string newTypeName = e.NewValue as string;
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

            // メンバー変数の更新
            m_typeName = oldTypeName;

            // The type name is already updated at this point, so it stays changed even when a
            // lookup below fails.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo oldTypeInfo = dbInfo.GetComponentTypeInfo(oldTypeName);
            if (oldTypeInfo == null)
            {
                return false;
            }
            ComponentTypeInfo newTypeInfo = dbInfo.GetComponentTypeInfo(newTypeName);
            if (newTypeInfo == null)
            {
                return false;
            }

            // パブリックメソッドから呼び出された場合

            if (oldTypeName != null && newTypeName != null)
            {
                // The notification carries the form name of the applied type in both branches,
                // since equal names select the same info.
                cmd = "designer_notify_set_object_form";
                if (oldTypeName != newTypeName)
                {
                    val.Add("object_form_name", oldTypeInfo.ComponentFormName);
                }
                else
                {
                    val.Add("object_form_name", newTypeInfo.ComponentFormName);
                }
            }

            // Ports that already exist at each index are reconfigured in place from the applied
            // type's static lists, keeping their colors; no port is added or removed here.
            List<PortInfo> leftPortInfos = oldTypeInfo.GetLeftPorts(ObjectDispMode);
            for (int i = 0; i < leftPortInfos.Count; i++)
            {
                Port curPort = GetLeftPort(i) as Port;
                if (i < leftPortInfos.Count)
                {
                    PortInfo portInfo = leftPortInfos[i];
                    if (curPort != null)
                    {
                        SetPort(curPort, portInfo);
                    }
                }
            }
            List<PortInfo> rightPortInfos = oldTypeInfo.GetRightPorts(ObjectDispMode);
            for (int i = 0; i < rightPortInfos.Count; i++)
            {
                Port curPort = GetRightPort(i) as Port;
                if (i < rightPortInfos.Count)
                {
                    PortInfo portInfo = rightPortInfos[i];
                    if (curPort != null)
                    {
                        SetPort(curPort, portInfo);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// プロセッサの筐体に関する変更の情報を取得
        /// </summary>
        /// <returns>True=成功/False=失敗</returns>
        private bool ChangedValueForCard(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            // 情報取得
            string oldCardName = e.OldValue as string;
            // Same swap as the type handler: oldCardName holds e.OldValue on undo and e.NewValue
            // on redo, and becomes m_cardName. Both card-specific type infos must exist. When both
            // names are non-null, the applied card's card_model is queued for
            // designer_notify_set_component_card. Port colors and the top label are not changed
            // here.
            string newCardName = e.NewValue as string;
            if (undo)
            {
                oldCardName = e.OldValue as string;
                newCardName = e.NewValue as string;
            }
            else
            {
                oldCardName = e.NewValue as string;
                newCardName = e.OldValue as string;
            }

            // メンバー変数の更新
            m_cardName = oldCardName;

            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo oldTypeInfo = dbInfo.GetComponentTypeInfo(m_typeName, oldCardName);
            if (oldTypeInfo == null)
            {
                return false;
            }
            ComponentTypeInfo newTypeInfo = dbInfo.GetComponentTypeInfo(m_typeName, newCardName);
            if (newTypeInfo == null)
            {
                return false;
            }

            // パブリックメソッドから呼び出された場合

            if (oldCardName != null && newCardName != null)
            {
                cmd = "designer_notify_set_component_card";
                if (oldCardName != newCardName)
                {
                    val.Add("card_model", oldTypeInfo.CardName);
                }
                else
                {
                    val.Add("card_model", newTypeInfo.CardName);
                }
            }

            return true;
        }
        /// <summary>
        /// ポートを追加する時の情報を取得
        /// </summary>
        /// <returns>True=成功/False=失敗</returns>
        private bool ChangedValueForAddDynamicPorts(ref string cmd, ref Dictionary<string, object> key, ref List<Dictionary<string, object>> vals, GoChangedEventArgs e, bool undo)
        {
            // Builds only the notification from the dictionary AddDynamicPorts recorded:
            // cpt_address and object_disp_mode go into the key, and each name becomes a port_name
            // entry. The ports on the diagram aren't touched by this method.
            Dictionary<string, object> addInfo = e.NewValue as Dictionary<string, object>;

            if (addInfo.ContainsKey("cpt_address"))
            {
                key.Add("cpt_address", addInfo["cpt_address"]);
            }
            if (addInfo.ContainsKey("object_disp_mode"))
            {
                key.Add("object_disp_mode", addInfo["object_disp_mode"]);
            }
            if (addInfo.ContainsKey("list"))
            {
                List<string> names = addInfo["list"] as List<string>;
                foreach (string name in names)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("port_name", name);
                    vals.Add(param);
                }
            }

            // Undoing an addition tells the connector the ports were deleted; redoing it announces
            // them as added again.
            if (undo)
            {
                cmd = "designer_notify_del_component_dynamic_port";
            }
            else
            {
                cmd = "designer_notify_add_component_dynamic_port";
            }

            return true;
        }
        /// <summary>
        /// ポートを削除する時の情報を取得
        /// </summary>
        /// <returns>True=成功/False=失敗</returns>
        private bool ChangedValueForDelDynamicPorts(ref string cmd, ref Dictionary<string, object> key, ref List<Dictionary<string, object>> vals, GoChangedEventArgs e, bool undo)
        {
            // Mirror of the add handler: the same recorded fields, but undo sends the add command
            // and redo the delete command.
            Dictionary<string, object> delInfo = e.NewValue as Dictionary<string, object>;

            if (delInfo.ContainsKey("cpt_address"))
            {
                key.Add("cpt_address", delInfo["cpt_address"]);
            }
            if (delInfo.ContainsKey("object_disp_mode"))
            {
                key.Add("object_disp_mode", delInfo["object_disp_mode"]);
            }
            if (delInfo.ContainsKey("list"))
            {
                List<string> names = delInfo["list"] as List<string>;
                foreach (string name in names)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("port_name", name);
                    vals.Add(param);
                }
            }

            if (undo)
            {
                cmd = "designer_notify_add_component_dynamic_port";
            }
            else
            {
                cmd = "designer_notify_del_component_dynamic_port";
            }

            return true;
        }
        #endregion
        #region [virtual]DesignerNode用パブリックメソッド
        /// <summary>
        /// [virtual]プロセッサの種別を変更する
        /// </summary>
        /// <param name="componentTypeName">プロセッサの種別</param>
        public virtual bool EditType(string componentTypeName)
        {
            // An empty name is rejected, and the current name returns true with no effect. Both
            // the current and the requested type infos must exist before anything is changed.
            if (componentTypeName == string.Empty)
            {
                return false;
            }

            string oldTypeName = m_typeName;
            string newTypeName = componentTypeName;
            if (oldTypeName == newTypeName)
            {
                return true;
            }

            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo oldTypeInfo = dbInfo.GetComponentTypeInfo(oldTypeName);
            if (oldTypeInfo == null)
            {
                return false;
            }
            ComponentTypeInfo newTypeInfo = dbInfo.GetComponentTypeInfo(newTypeName);
            if (newTypeInfo == null)
            {
                return false;
            }


            // 左側に存在するリンクの一覧
            List<Link> oldLinks = new List<Link>();

            // 左側に存在する監視のうち動的でない監視：(前方マッチ-重複をチェックする:重複したリンク)
            Dictionary<string, Link> staticLinks = new Dictionary<string, Link>();

            // 左側向けリンク情報の柔軟なリンク
            for (int i = 0; i < LeftPortsCount; i++)
            {
                // Detaches links from left ports, taking only the first link of each linked port.
                // The monitor key is the port's first monitor address if it has one, else its
                // internal name, else its number plus one as text; an unnamed port No 3 with no
                // monitor gives "4". A port whose first monitor address is empty is skipped and
                // keeps its link.
                Port curPort = GetLeftPort(i) as Port;
                if ((curPort != null) && (0 < curPort.LinksCount))
                {
                    // 旧リンクかどうか調べる
                    Link oldLink = curPort.Links.First() as Link;
                    // The link's ToPort is cleared. The first link seen for a key is remembered
                    // for reattaching, and every detached link also goes into oldLinks, whose
                    // remaining members are deleted at the end.
                    if (oldLink != null)
                    {
                        // 監視できるかどうか
                        string monitor = (curPort.InternalName != "") ? curPort.InternalName : (curPort.No + 1).ToString();
                        if (0 < curPort.MonitorParameters.Count)
                        {
                            monitor = curPort.MonitorParameters.First();
                            if (monitor == string.Empty)
                            {
                                continue;
                            }
                        }

                        // 旧リンクをポートの登録を解除する
                        oldLink.ToPort = null;

                        // 既に同じパラメータを監視しているリンクが右側に無いかどうか
                        if (!staticLinks.ContainsKey(monitor))
                        {
                            // 右側に登録できるので動的でないリンク一覧に登録
                            staticLinks.Add(monitor, oldLink);
                        }

                        // 旧リンク一覧に登録（右側で同じパラメータを監視しているリンクが無いか探す時に使用)
                        oldLinks.Add(oldLink);
                    }
                }
            }

            // ポートを消す前に現在のポートがどんな情報を取得する必要があるかを調べる
            List<PortInfo> oldLeftStaticPorts = oldTypeInfo.GetLeftPorts(ObjectDispMode);
            List<PortInfo> oldLeftDynamicPorts = oldTypeInfo.GetDynamicLeftPorts(ObjectDispMode);

            // Only the new type's static and dynamic lists drive the rebuild below.
            List<PortInfo> newLeftStaticPorts = newTypeInfo.GetLeftPorts(ObjectDispMode);
            List<PortInfo> newLeftDynamicPorts = newTypeInfo.GetDynamicLeftPorts(ObjectDispMode);

            List<string> oldLeftDynamicPortNames = new List<string>();
            foreach (PortInfo info in oldLeftDynamicPorts)
            {
                oldLeftDynamicPortNames.Add(info.InternalName);
            }

            List<string> newLeftDynamicPortNames = new List<string>();
            foreach (PortInfo info in newLeftDynamicPorts)
            {
                newLeftDynamicPortNames.Add(info.InternalName);
            }

            // 左側
            List<Port> removeLeftPorts = new List<Port>();
            Dictionary<string, string> leftDynamicPortNames = new Dictionary<string, string>();

            // 左側のポートを取得して配置を解除できるかどうか調べる
            for (int i = 0; i < LeftPortsCount; i++)
            {
                // Picks the ports to remove. A static port survives only if its index is within
                // the new static count, e.g. 6 static ports against 4 new ones removes the last 2.
                // Every dynamic port is removed, with its label remembered under its internal
                // name.
                Port curPort = GetLeftPort(i) as Port;
                if (curPort != null)
                {
                    if (!curPort.Dynamic)
                    {
                        if (newLeftStaticPorts.Count <= i)
                        {
                            removeLeftPorts.Add(curPort);
                        }
                    }
                    else
                    {
                        removeLeftPorts.Add(curPort);
                        leftDynamicPortNames.Add(curPort.InternalName, curPort.Label.Text);
                    }
                }
            }

            // 左側のポートの配置を解除
            foreach (Port curPort in removeLeftPorts)
            {
                // Removal runs after the scan so that the index loop above isn't disturbed by
                // shifting ports.
                if (curPort != null)
                {
                    RemoveLeftPort(curPort);
                }
            }

            // 左側の静的なリンク情報が保持できるかどうか調べて可能な場合はそのままコピーする
            for (int i = 0; i < newLeftStaticPorts.Count; i++)
            {
                // Fills the static slots. A surviving port at index i is reconfigured and keeps
                // its colors, while a missing one is created with database colors and inserted at
                // i. Growing from 4 to 6 static ports reconfigures 0 to 3 and inserts at 4 and 5.
                Port curPort = GetLeftPort(i) as Port;
                if (i < newLeftStaticPorts.Count)
                {
                    PortInfo portInfo = newLeftStaticPorts[i];
                    if (curPort == null)
                    {
                        // 機器ポートを生成
                        curPort = new Port();
                        SetPort(curPort, portInfo, true);

                        // 生成した機器ポートを設置
                        InsertLeftPort(i, curPort);
                    }
                    else
                    {
                        SetPort(curPort, portInfo, false);
                    }
                }
            }

            // 左側の動的なリンク情報が保持できるかどうか調べて可能な場合はそのままコピーする
            foreach (var leftDynamicPort in leftDynamicPortNames)
            {
                // A dynamic port is recreated only when the new type defines one with the same
                // internal name. It gets its previous label back and is appended after the static
                // ports; the others are not recreated.
                PortInfo portInfo = null;
                string lable = "";
                foreach (PortInfo info in newLeftDynamicPorts)
                {
                    if (info.InternalName == leftDynamicPort.Key)
                    {
                        portInfo = info;
                        lable = leftDynamicPort.Value;
                        break;
                    }
                }

                if (portInfo != null)
                {
                    // 機器ポートを生成
                    Port curPort = new Port();
                    SetPort(curPort, portInfo, true);
                    curPort.Label.Text = lable;
                    curPort.Dynamic = true; 
                    AddLeftPort(curPort);
                }
            }

            // 左側の監視を動的登録
            foreach (var staticLink in staticLinks)
            {
                // Each remembered left link is reattached to the first current left port with the
                // same monitor key and taken out of oldLinks so it survives. A key that no port
                // matches leaves its link in oldLinks.
                for (int j = 0; j < LeftPortsCount; j++)
                {
                    Port curPort = GetLeftPort(j) as Port;
                    if (curPort != null)
                    {
                        // 監視できるかどうか
                        string monitor = (curPort.InternalName != "") ? curPort.InternalName : (curPort.No + 1).ToString();
                        if (0 < curPort.MonitorParameters.Count)
                        {
                            monitor = curPort.MonitorParameters.First();
                            if (monitor == string.Empty)
                            {
                                continue;
                            }
                        }

                        if (monitor == staticLink.Key)
                        {
                            // 左側にあるリンクを固定側にリンクとして登録する
                            staticLink.Value.ToPort = curPort;
                            // UpdateRoute redraws the link against its new end port.
                            staticLink.Value.UpdateRoute();

                            // 右側に同一チャンネルの情報があるので、それは左用のポートの記録から削除しておく
                            if (!oldLinks.Contains(staticLink.Value))
                            {
                                break;
                            }
                            oldLinks.Remove(staticLink.Value);

                            break;
                        }
                    }
                }
            }

            #region 右側
            // 右側に存在するリンクの一覧
            Dictionary<string, List<Link>> rightLinks = new Dictionary<string, List<Link>>();

            // 右側向けリンク情報の柔軟なリンク
            for (int i = 0; i < RightPortsCount; i++)
            {
                // The right side repeats the process using FromPort, but takes every link on a
                // port, grouped under the port's monitor key. If two ports share a key only the
                // first port's group is kept for reattaching, while all their links still enter
                // oldLinks.
                Port curPort = GetRightPort(i) as Port;
                if ((curPort != null) && (0 < curPort.LinksCount))
                {
                    // 監視できるかどうか
                    string monitor = (curPort.InternalName != "") ? curPort.InternalName : (curPort.No + 1).ToString();
                    if (0 < curPort.MonitorParameters.Count)
                    {
                        monitor = curPort.MonitorParameters.First();
                        if (monitor == string.Empty)
                        {
                            continue;
                        }
                    }

                    // 旧リンクをポートの登録を解除する
                    List<Link> rightLink = new List<Link>();
                    foreach (Link link in curPort.Links.ToList())
                    {
                        // Links are detached while iterating a copy of the port's link list, so
                        // clearing FromPort doesn't disturb the enumeration.
                        link.FromPort = null;
                        rightLink.Add(link);
                        oldLinks.Add(link);
                    }
                    // 既に同じパラメータを監視しているリンクが右側に無いかどうか
                    if (!rightLinks.ContainsKey(monitor))
                    {
                        // 右側に登録できるので動的でないリンク一覧に登録
                        rightLinks.Add(monitor, rightLink);
                    }
                }
            }

            // ポートを消す前に現在のポートがどんな情報を取得する必要があるかを調べる
            List<PortInfo> oldRightStaticPorts = oldTypeInfo.GetRightPorts(ObjectDispMode);
            List<PortInfo> oldRightDynamicPorts = oldTypeInfo.GetDynamicRightPorts(ObjectDispMode);

            List<PortInfo> newRightStaticPorts = newTypeInfo.GetRightPorts(ObjectDispMode);
            List<PortInfo> newRightDynamicPorts = newTypeInfo.GetDynamicRightPorts(ObjectDispMode);

            List<string> oldRightDynamicPortNames = new List<string>();
            foreach (PortInfo info in oldRightDynamicPorts)
            {
                oldRightDynamicPortNames.Add(info.InternalName);
            }

            List<string> newRightDynamicPortNames = new List<string>();
            foreach (PortInfo info in newRightDynamicPorts)
            {
                newRightDynamicPortNames.Add(info.InternalName);
            }

            //右側
            removeLeftPorts.Clear();
            // The left-side working lists are cleared and reused for the right side.
            leftDynamicPortNames.Clear();

            // 右側のポートを取得して配置を解除できるかどうか調べる
            for (int i = 0; i < RightPortsCount; i++)
            {
                // Same removal rule as on the left: static right ports beyond the new static count
                // and every dynamic right port.
                Port curPort = GetRightPort(i) as Port;
                if (curPort != null)
                {
                    if (!curPort.Dynamic)
                    {
                        if (newRightStaticPorts.Count <= i)
                        {
                            removeLeftPorts.Add(curPort);
                        }
                    }
                    else
                    {
                        removeLeftPorts.Add(curPort);
                        leftDynamicPortNames.Add(curPort.InternalName, curPort.Label.Text);
                    }
                }
            }


            // 右側のポートの配置を解除
            foreach (Port curPort in removeLeftPorts)
            {
                if (curPort != null)
                {
                    RemoveRightPort(curPort);
                }
            }

            // 右側の静的なリンク情報が保持できるかどうか調べて可能な場合はそのままコピーする
            for (int i = 0; i < newRightStaticPorts.Count; i++)
            {
                // Same static fill as on the left, inserting with InsertRightPort.
                Port curPort = GetRightPort(i) as Port;
                if (i < newRightStaticPorts.Count)
                {
                    PortInfo portInfo = newRightStaticPorts[i];
                    if (curPort == null)
                    {
                        // 機器ポートを生成
                        curPort = new Port();
                        SetPort(curPort, portInfo, true);

                        // 生成した機器ポートを設置
                        InsertRightPort(i, curPort);
                    }
                    else
                    {
                        SetPort(curPort, portInfo, false);
                    }
                }
            }

            // 右側の動的なリンク情報が保持できるかどうか調べて可能な場合はそのままコピーする
            foreach (var leftDynamicPort in leftDynamicPortNames)
            {
                // Dynamic right ports are recreated by internal name with their old labels, as on
                // the left.
                PortInfo portInfo = null;
                string lable = "";
                foreach (PortInfo info in newRightDynamicPorts)
                {
                    if (info.InternalName == leftDynamicPort.Key)
                    {
                        portInfo = info;
                        lable = leftDynamicPort.Value;
                        break;
                    }
                }

                if (portInfo != null)
                {
                    // 機器ポートを生成
                    Port curPort = new Port();
                    SetPort(curPort, portInfo, true);
                    curPort.Label.Text = lable;                                             
                    curPort.Dynamic = true;
                    AddRightPort(curPort);
                }
            }

            //右側の監視を動的登録
            foreach (var rightLink in rightLinks)
            {
                // Each remembered group is reattached as a whole to the first right port with a
                // matching key, and each link's route is redrawn.
                for (int j = 0; j < RightPortsCount; j++)
                {
                    Port curPort = GetRightPort(j) as Port;
                    if (curPort != null)
                    {
                        // 監視できるかどうか
                        string monitor = (curPort.InternalName != "") ? curPort.InternalName : (curPort.No + 1).ToString();
                        if (0 < curPort.MonitorParameters.Count)
                        {
                            monitor = curPort.MonitorParameters.First();
                            if (monitor == string.Empty)
                            {
                                continue;
                            }
                        }

                        if (monitor == rightLink.Key)
                        {
                            // 右側にあるリンクを固定側にリンクとして登録する
                            foreach (Link curlink in rightLink.Value)
                            {
                                curlink.FromPort = curPort;
                                curlink.UpdateRoute();

                                // 右側に同一チャンネルの情報があるので、それ左用のポートの記録から削除しておく
                                if (oldLinks.Contains(curlink))
                                {
                                    oldLinks.Remove(curlink);
                                }
                            }
                            break;
                        }
                    }
                }
            }
            #endregion

            // プロセッサ側の問題で接続できないものを接続削除
            foreach (Link link in oldLinks)
            {
                // Every link that was detached and not reattached on either side is deleted here.
                link.Remove();
            }


            // IconをLeftPortsの大きい方に合わせる
            if (Icon != null)
            {
                // The icon height is reset from the larger port count, one grid height per port
                // plus one. With 3 left and 5 right ports it becomes 6 grid heights.
                int larger = LeftPortsCount < RightPortsCount ? RightPortsCount : LeftPortsCount;
                Icon.Height = (larger * DNVAL.SHEET_GRID_SIZE.Height) + DNVAL.SHEET_GRID_SIZE.Height;
            }

            // メンバー変数の更新
            m_typeName = newTypeName;

            // Launcherに通知を送る
            this.Changed((int)ProcessorComponentSubHint.ComponentType, 0, oldTypeName, RectangleF.Empty, 0, newTypeName, RectangleF.Empty);

            // アンプ制御ユニット の出力ポートを全て削除したら機器図から削除する
            if (dbInfo.Type == "AudioComponent" && ObjectDispMode == "control"
                && (LeftPortsCount == 0) && (RightPortsCount == 0))
            {
                // An AudioComponent in control mode with no ports left on either side is removed
                // from its document instead of being redrawn.
                Document.Remove(this);
            }
            else
            {
                // プロセッサが表示しているパーツメニューのパーツ種別名を更新する
                Dictionary<string, object> key = new Dictionary<string, object>();
                // Otherwise the connector is told the new type's form name.
                if (GetNotifyKey(ref key))
                {
                    Dictionary<string, object> prm = new Dictionary<string, object>();
                    prm.Add("object_form_name", newTypeInfo.ComponentFormName);
                    List<Dictionary<string, object>> obj = new List<Dictionary<string, object>>();
                    obj.Add(prm);

                    ConnectorInterface.notify("designer_notify_set_object_form", key, obj);
                }

                // Port layout returns early while the node is hidden, so a hidden node is made
                // visible just long enough to lay out its ports, then hidden again.
                bool currentVisible = Visible;
                if(!currentVisible)
                {
                    Visible = true;
                }

                // 機器の図を更新する
                LayoutLeftPorts();
                LayoutRightPorts();

                if(!currentVisible)
                {
                    Visible = false;
                }
            }
            return true;
        }

        /// <summary>
        /// [virtual]プロセッサの筐体を変更する
        /// </summary>
        /// <param name="cardName">プロセッサの筐体</param>
        public virtual bool EditCard(string cardName)
        {
            // Changing to the current card returns true with no effect. The new type info is
            // looked up with the current type and the new card. With an empty card name both
            // enabled counts stay 0; otherwise both come from the card description, and either
            // lookup failing aborts before any change.
            string oldCardName = m_cardName;
            string newCardName = cardName;
            if (oldCardName == newCardName)
            {
                return true;
            }

            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo newTypeInfo = dbInfo.GetComponentTypeInfo(m_typeName, newCardName);
            if (newTypeInfo == null)
            {
                return false;
            }

            //使えるポートの数
            int enablePortNumInput = 0;//入力
            int enablePortNumOutput = 0;//出力
            if(newCardName!="")
            {
                //使えるポート数をもらう
                CardDescReader cardDescReader = CardDescReaderInstance.instance();
                if (!cardDescReader.GetCardDescForInput(ref enablePortNumInput, newCardName))
                {
                    return false;
                }
                if (!cardDescReader.GetCardDescForOutput(ref enablePortNumOutput, newCardName))
                {
                    return false;
                }
            }

            //使えないポートは色を薄くする
            //もとのポートすべてに対して当てはめて更新

            //左側の色を更新
            for (int i = 0; i < LeftPortsCount; i++)
            {
                // Only existing ports are recolored. Left ports compare their number with the
                // output count; with 4 outputs, left ports No 0 to 3 get their database color and
                // No 4 onward DisablePortColor. Ports without a DBPort entry are left as they are.
                Port curPort = GetLeftPort(i) as Port;
                if (curPort != null)
                {
                    DBPort curDatabase = curPort.DatabaseInfo as DBPort;
                    if (curDatabase != null)
                    {
                        if (curPort.No < enablePortNumOutput)
                        {
                            curPort.SetColor(curDatabase.BackColor);
                        }
                        else
                        {
                            curPort.SetColor(DisablePortColor);
                        }
                    }
                }
            }

            //右側の色を更新
            for (int i = 0; i < RightPortsCount; i++)
            {
                // Right ports are compared with the input count in the same way.
                Port curPort = GetRightPort(i) as Port;
                if (curPort != null)
                {
                    DBPort curDatabase = curPort.DatabaseInfo as DBPort;
                    if (curDatabase != null)
                    {
                        if (curPort.No < enablePortNumInput)
                        {
                            curPort.SetColor(curDatabase.BackColor);
                        }
                        else
                        {
                            curPort.SetColor(DisablePortColor);
                        }
                    }
                }
            }

            // メンバー変数の更新
            m_cardName = newCardName;

            // 表示ラベルを変更する
            TopLabel.Text = newTypeInfo.ComponentFormName;

            // Launcherに通知を送る
            this.Changed((int)ProcessorComponentSubHint.Card, 0, oldCardName, RectangleF.Empty, 0, newCardName, RectangleF.Empty);

            // プロセッサが表示しているパーツメニューのパーツ種別名を更新する
            {
                // By now the card is stored, the label shows the new info's form name and the
                // change is recorded under the Card hint with old and new names; the connector
                // then receives the new card_model.
                Dictionary<string, object> key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key))
                {
                    
                    Dictionary<string, object> prm = new Dictionary<string, object>();
                    prm.Add("card_model", newTypeInfo.CardName);
                    List<Dictionary<string, object>> obj = new List<Dictionary<string, object>>();
                    obj.Add(prm);
                    ConnectorInterface.notify("designer_notify_set_component_card", key, obj);
                }
            }

            return true;
        }

        /// <summary>
        /// [virtual]機器図にポート(動的追加 名称通知付き)をする
        /// </summary>
        /// <param name="type">プロセッサの種別</param>
        /// <param name="names">追加するポートの名称一覧</param>
        public virtual bool AddDynamicPorts(string type, List<string> names)
        {
            // The type info comes from the current type name, while type chooses which display
            // mode's dynamic port lists are searched and is also recorded and sent with the
            // change.
            DBProcessorComponent dbInfo = DatabaseInfo as DBProcessorComponent;
            if (dbInfo == null)
            {
                return false;
            }

            ComponentTypeInfo typeInfo = dbInfo.GetComponentTypeInfo(m_typeName);
            if (typeInfo == null)
            {
                return false;
            }

            int startLeftStaticPortNoLeft = 0;
            int startLeftStaticPortNoRight = 0;

            List<Port> curLeftPorts = new List<Port>();
            List<Port> curRightPorts = new List<Port>();

            // Counts the static ports on each side and collects the dynamic ones in their current
            // order. A new dynamic port is inserted after all static ports, so these counts are
            // the base insert index.
            for (int i = 0; i < LeftPortsCount; i++)
            {
                Port curPort = GetLeftPort(i) as Port;
                if (curPort != null)
                {
                    if(curPort.Dynamic)
                    {
                        curLeftPorts.Add(curPort);
                    }
                    else
                    {
                        startLeftStaticPortNoLeft++;
                    }
                }
            }
            for (int i = 0; i < RightPortsCount; i++)
            {
                Port curPort = GetRightPort(i) as Port;
                if (curPort != null)
                {
                    if (curPort.Dynamic)
                    {
                        curRightPorts.Add(curPort);
                    }
                    else
                    {
                        startLeftStaticPortNoRight++;
                    }
                }
            }

            foreach (string name in names)
            {
                // Empty names are skipped. A name can add a port on the left, the right or both,
                // since each side is searched separately by PortInfo.Name.
                if (name == string.Empty)
                {
                    continue;
                }
                {
                    PortInfo curInfo = null;

                    // 処理単位左側の機器ポート情報群をもとに機器ポート配置処理を行う
                    foreach (PortInfo portInfo in typeInfo.GetDynamicLeftPorts(type))
                    {
                        if ((portInfo != null) && (name == portInfo.Name))
                        {
                            curInfo = portInfo;
                            break;
                        }
                    }

                    if (curInfo != null)
                    {
                        // このポート番号の前に動的なポートがいくつあるか調べる
                        int curLeftDynamicPortNo = 0;
                        // The offset counts existing dynamic ports until the first whose No is not
                        // below the new port's No. With 4 static ports and dynamic ports numbered
                        // 2 and 5, a new No 3 gets offset 1 and goes to index 5. The local list is
                        // updated too, so later names see the new port.
                        foreach (Port left in curLeftPorts)
                        {
                            if (left != null)
                            {
                                if (left.No >= curInfo.No)
                                {
                                    break;
                                }
                                ++curLeftDynamicPortNo;
                            }
                        }

                        Port cur = new Port();
                        SetPort(cur, curInfo, true);
                        cur.Dynamic = true;
                        InsertLeftPort(startLeftStaticPortNoLeft + curLeftDynamicPortNo, cur);
                        curLeftPorts.Insert(curLeftDynamicPortNo, cur);
                    }
                }

                {
                    PortInfo curInfo = null;

                    // 処理単位右側の機器ポート情報群をもとに機器ポート配置処理を行う
                    foreach (PortInfo portInfo in typeInfo.GetDynamicRightPorts(type))
                    {
                        if ((portInfo != null) && (name == portInfo.Name))
                        {
                            curInfo = portInfo;
                            break;
                        }
                    }


                    if (curInfo != null)
                    {
                        // このポート番号の前に動的なポートがいくつあるか調べる
                        int curRightDynamicPortNo = 0;
                        foreach (Port right in curRightPorts)
                        {
                            if (right != null)
                            {
                                if (right.No >= curInfo.No)
                                {
                                    break;
                                }
                                ++curRightDynamicPortNo;
                            }
                        }

                        Port cur = new Port();
                        SetPort(cur, curInfo, true);
                        cur.Dynamic = true;
                        InsertRightPort(startLeftStaticPortNoRight + curRightDynamicPortNo, cur);
                        curRightPorts.Insert(curRightDynamicPortNo, cur);
                    }
                }
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("cpt_address", ComponentAddress);
            param.Add("object_disp_mode", type);
            param.Add("list", names);
            // The change record keeps the address, mode and full name list, including names that
            // matched nothing, for ChangeValue to replay. The notification then adds
            // object_disp_mode to the key and sends one port_name entry per name.
            this.Changed((int)ProcessorComponentSubHint.AddDynamicPorts, 0, null, RectangleF.Empty, 0, param, RectangleF.Empty);

            Dictionary<string, object> key = new Dictionary<string, object>();
            if (GetNotifyKey(ref key))
            {
                key.Add("object_disp_mode", type);

                var vals = new List<Dictionary<string, object>>();
                foreach (string name in names)
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();
                    val.Add("port_name", name);
                    vals.Add(val);
                }
                ConnectorInterface.notify("designer_notify_add_component_dynamic_port", key, vals);
            }
            return true;
        }

        /// <summary>
        /// [virtual]機器図にポート(動的削除 名称通知付き)をする
        /// </summary>
        /// <param name="type">プロセッサの種別</param>
        /// <param name="names">削除するポートの名称一覧</param>
        public virtual bool DelDynamicPorts(string type, List<string> names)
        {
            // Needs no database lookup; only dynamic ports are gathered on each side, so static
            // ports are never removed here.
            List<Port> curLeftPorts = new List<Port>();
            List<Port> curRightPorts = new List<Port>();

            for (int i = 0; i < LeftPortsCount; i++)
            {
                Port curPort = GetLeftPort(i) as Port;
                if (curPort != null)
                {
                    if(curPort.Dynamic)
                    {
                        curLeftPorts.Add(curPort);
                    }
                }
            }
            for (int i = 0; i < RightPortsCount; i++)
            {
                Port curPort = GetRightPort(i) as Port;
                if (curPort != null)
                {
                    if (curPort.Dynamic)
                    {
                        curRightPorts.Add(curPort);
                    }
                }
            }

            // For each non-empty name, the first dynamic port on each side whose ToolTipName
            // equals it is removed. That tooltip is the PortInfo name SetPort copied in, or the
            // number plus one for a nameless info.
            foreach (string name in names)
            {
                if (name == string.Empty)
                {
                    continue;
                }
                {
                    Port curPort = null;

                    // 処理単位左側の機器ポート情報群をもとに機器ポート配置処理を行う
                    foreach (Port port in curLeftPorts)
                    {
                        if ((port != null) && (name == port.ToolTipName))
                        {
                            curPort = port;
                            break;
                        }
                    }

                    if (curPort != null)
                    {
                        RemoveLeftPort(curPort);
                    }
                }

                {
                    Port curPort = null;

                    // 処理単位右側の機器ポート情報群をもとに機器ポート配置処理を行う
                    foreach (Port port in curRightPorts)
                    {
                        if ((port != null) && (name == port.ToolTipName))
                        {
                            curPort = port;
                            break;
                        }
                    }

                    if (curPort != null)
                    {
                        RemoveRightPort(curPort);
                    }
                }
            }

            // Recorded and notified as in AddDynamicPorts, but under the DelDynamicPorts hint with
            // the delete command, again listing every requested name.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("cpt_address", ComponentAddress);
            param.Add("object_disp_mode", type);
            param.Add("list", names);
            this.Changed((int)ProcessorComponentSubHint.DelDynamicPorts, 0, null, RectangleF.Empty, 0, param, RectangleF.Empty);

            Dictionary<string, object> key = new Dictionary<string, object>();
            if (GetNotifyKey(ref key))
            {
                key.Add("object_disp_mode", type);

                var vals = new List<Dictionary<string, object>>();
                foreach (string name in names)
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();
                    val.Add("port_name", name);
                    vals.Add(val);
                }
                ConnectorInterface.notify("designer_notify_del_component_dynamic_port", key, vals);
            }
            return true;
        }

        /// <summary>
        /// ポートのラベルを更新する
        /// </summary>
        /// <param name="portAddrLabel">パラメータアドレスとラベルの対</param>
        public bool UpdatePortLabel(Dictionary<string, object> portAddrLabel)
        {
            // Null input returns false. Each key is a monitor address and each value's text is the
            // label for ports monitoring it. The node is made visible for the duration, and its
            // previous visibility is restored afterwards.
            if(portAddrLabel == null)
            {
                return false;
            }

            bool currentVisible = Visible;
            if (!currentVisible)
            {
                Visible = true;
            }
            foreach (var info in portAddrLabel)
            {
                SetPortLabelFromGetPrm(info.Key, info.Value.ToString());
            }
            if (!currentVisible)
            {
                Visible = false;
            }

            return true;
        }

        /// <summary>
        /// ポートが監視するパラメータアドレスを更新する
        /// </summary>
        public bool UpdatePortLabelParameterAddress()
        {
            // Rebuilds each static port's monitor address from the current ComponentAddress, in
            // the same form SetPort uses, e.g. address "7" and label parameter "lbl" give "7/lbl".
            // A port whose info has no label parameter address ends with an empty list, and ports
            // beyond the type's static lists are left unchanged.
            DBProcessorComponent curDbInfo = DatabaseInfo as DBProcessorComponent;
            if (curDbInfo == null)
            {
                return false;
            }
            ComponentTypeInfo typeInfo = curDbInfo.GetComponentTypeInfo(ComponentTypeName);
            if (typeInfo == null)
            {
                return false;
            }

            List<PortInfo> leftPortInfos = typeInfo.GetLeftPorts(ObjectDispMode);
            for (int i = 0; i < leftPortInfos.Count; i++)
            {
                Port curPort = GetLeftPort(i) as Port;
                if (i < leftPortInfos.Count)
                {
                    PortInfo portInfo = leftPortInfos[i];
                    if (curPort != null)
                    {
                        curPort.MonitorParameters.Clear();

                        if (portInfo.LabelPrmAddress != string.Empty)
                        {
                            string portAddr = ComponentAddress + "/" + portInfo.LabelPrmAddress;
                            curPort.MonitorParameters.Add(portAddr);
                        }
                    }
                }
            }
            List<PortInfo> rightPortInfos = typeInfo.GetRightPorts(ObjectDispMode);
            for (int i = 0; i < rightPortInfos.Count; i++)
            {
                Port curPort = GetRightPort(i) as Port;
                if (i < rightPortInfos.Count)
                {
                    PortInfo portInfo = rightPortInfos[i];
                    if (curPort != null)
                    {
                        curPort.MonitorParameters.Clear();

                        if (portInfo.LabelPrmAddress != string.Empty)
                        {
                            string portAddr = ComponentAddress +"/" + portInfo.LabelPrmAddress;
                            curPort.MonitorParameters.Add(portAddr);
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    } //ProcessorComponentNode
} //Designer.Diagram
