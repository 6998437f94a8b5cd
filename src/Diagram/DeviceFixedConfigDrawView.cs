/*
 * Provides a diagram view for a device's fixed configuration sheet that is locked against editing
 * by default. Loaded text nodes and component groups are made unselectable. Insert, delete, move,
 * edit, resize and link checks, and object drags and drops, pass only while the debug menu item
 * exists and is checked, and toggling that item unlocks or relocks those objects. Copy and
 * paste-parameters are posted to the sequencer as requests. Opening or closing component editors
 * turns selected nodes or database keys into DBComponent records and sends one command through
 * ConnectorInterface, and a right-click menu is built on first use and then reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Sequence;
using Designer.UI;

using Northwoods.Go;

namespace Designer.Diagram
{
    class DeviceFixedConfigDrawView : DeviceDrawView
    {
        /// <summary>
        /// Context menu built by ShowContextMenu on the first right-click and reused afterwards;
        /// disposed and set to null in Dispose.
        /// </summary>
        private DesignerContextMenu m_menu;
        /// <summary>
        /// Debug toggle read by every editing permission and drag gate in this class; a null item
        /// counts the same as an unchecked one, so editing stays refused.
        /// </summary>
        private ToolStripMenuItem m_debugMenuItem;
        private ToolStripMenuItem m_debugEditMenuItem;

        /// <summary>
        /// Fixed document extent of 6000 by 4200 units, independent of the sheet's content.
        /// </summary>
        public override SizeF DocumentSize
        {
            get { return new SizeF(6000f, 4200f); }
        }
 
        /// <summary>
        /// Origin pinned at (0,0), so together with DocumentSize the sheet spans 0 to 6000
        /// horizontally and 0 to 4200 vertically.
        /// </summary>
        public override PointF DocumentTopLeft
        { 
            get
            {
                return new PointF(0f, 0f);
            }     
        }

        /// <summary>
        /// Reads fall through to the base cursor name, while assignments are discarded, so callers
        /// cannot change the cursor name of this view.
        /// </summary>
        public override string CursorName
        {
            get
            {
                return base.CursorName;
            }
            set
            {
            }
        }

    #region  コンストラクタ・Disposeメソッド


        /// <summary> 
        /// コンストラクタ
        /// </summary>
        public DeviceFixedConfigDrawView(string devUID, string model, string dbKey, DesignerViewManager viewManager) 
            : base(devUID, model, dbKey, viewManager) 
        {
        }


        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on the disposing path; each field is set to null
            // after disposal, so a second Dispose call skips it before the base class runs.
            if (disposing == true)
            {
                if (m_menu != null)
                {
                    m_menu.Dispose();
                    m_menu = null;
                }
                if (m_debugMenuItem != null)
                {
                    m_debugMenuItem.Dispose();
                    m_debugMenuItem = null;
                }
                if (m_debugEditMenuItem != null)
                {
                    m_debugEditMenuItem.Dispose();
                    m_debugEditMenuItem = null;
                }

            }

            base.Dispose(disposing);
        }
    #endregion

    #region  Documentに対する制御
        /// <summary>
        /// Documentを新規作成する
        /// </summary>
        public override GoDocument CreateDocument()
        {
            DeviceFixedConfigDocument doc = new DeviceFixedConfigDocument();
            if (doc == null) { return null; }

            // A document whose Initialize fails is discarded, and the caller receives null instead
            // of a partly set-up document.
            if (!doc.Initialize()) { return null; }
            return doc;
        }


        /// <summary>
        /// SelectionClassを新規作成する
        /// </summary>
        public override GoSelection CreateSelection()
        {
            return new SingleSelection(this);
        }

        /// <summary>
        /// ビューとドキュメントの初期化
        /// </summary>
        public override void Initialize(Dictionary<string, object> info)
        {
            // Undo recording is suspended while the base class builds the initial content, so the
            // setup steps do not land in the undo history; recording is switched back on
            // afterwards.
            Document.SkipsUndoManager = true;
            base.Initialize(info);
            Document.SkipsUndoManager = false;
        }


        /// <summary>
        /// シート情報を持つGsxファイルを読み込む
        /// </summary>
        public override bool Load(string path)
        {
            // Loading is refused with false when the document is not a DeviceFixedConfigDocument,
            // before the base load reads the file.
            var doc = Document as DeviceFixedConfigDocument;
            if(doc == null) return false;

            bool status = true;
            status = base.Load(path);
            // After a successful load, every text node and component group is locked: its menu is
            // disabled and it cannot be selected. MenuEventDebug sets the same two flags, so both
            // places must change together.
            if (status)
            {
                foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(TextNode)))
                {
                    var node = obj as TextNode;
                    if (node != null)
                    {
                        node.ValidMenu = false;
                        node.Selectable = false;
                    }
                }

                foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(ComponentGroup)))
                {
                    var group = obj as ComponentGroup;
                    if (group != null)
                    {
                        group.ValidMenu = false;
                        group.Selectable = false;
                    }
                }
            
            }
            return status;
        }


    #endregion

    #region DrawViewからOverrideするための制御

        /// <summary>
        /// Alignment of location and size is not offered on this sheet.
        /// </summary>
        public override bool CanLocationAlign()
        {
            return false;
        }

        public override bool CanSizeAlign()
        {
            return false;
        }
    
    #endregion

    #region Edit Menu

        /// <summary>
        /// Copying is not done locally: a copy request with a fresh GUID goes to the sequencer,
        /// with this view passed both under "view" and as the requester.
        /// </summary>
        public override void EditCopy()
        {
            if (CanCopy())
            {
                var prms = new Dictionary<string, object>();
                prms.Add("view", this);
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_copy", prms, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Follows the same pattern as EditCopy with the paste-parameters sequence command;
        /// CanPasteParameters gates it on copied data and a copyable selection.
        /// </summary>
        public override void EditPasteParameters()
        {
            if (CanPasteParameters())
            {
                var prms = new Dictionary<string, object>();
                prms.Add("view", this);
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste_prms", prms, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Overridden with an empty body, so the base implementation does not run for this view.
        /// </summary>
        public override void CopySelection(GoSelection sel, SizeF offset, bool grid)
        {
        }

        /// <summary>
        /// Builds one component configuration from a dropped database key and the screen cursor
        /// position, then hands it to AddComponentNode. A channel may follow a colon: "Amp:3" gives
        /// cpt_name "Amp" and ch_no "3", while a key without a colon keeps the whole key as the
        /// name and an empty ch_no.
        /// </summary>
        private bool AddComponent(Dictionary<string, object> dropData, Point cursorPoint)
        {
            // Pointを受ける引数がobjectではないので、Go.LayerPickCollection<GoObject> selectionを渡せない。
            var valDic = new Dictionary<string, object>();
            var objInfo = new List<Dictionary<string, object>>();

            var dbkey = dropData["object_db_key"].ToString();
            var cptName = dbkey;
            string ch_no = string.Empty;

            if (dbkey.Contains(':'))
            {
                // Only the first two colon-separated parts are used, so "A:2:x" still yields name
                // "A" and channel "2".
                cptName = dbkey.Split(':')[0];
                ch_no = dbkey.Split(':')[1];
            }
            
            // cursorPoint is in screen coordinates. It is converted to client coordinates, then to
            // document coordinates, before DesignerPoint.SimpleString serializes it.
            PointF pt = this.ConvertViewToDoc(this.PointToClient(cursorPoint));

            var doc = Document as DeviceDocument;

            // The label equals the component name and cpt_address is left empty; the entry
            // includes every key that AddComponentNode requires.
            var cptConfig = new Dictionary<string, object>();
            cptConfig.Add("object_type", "component");
            cptConfig.Add("dev_uniq_id", doc.DeviceUID);
            cptConfig.Add("dev_model", doc.ModelName);
            cptConfig.Add("ch_no", ch_no);
            cptConfig.Add("cpt_address", "");
            cptConfig.Add("cpt_name", cptName);
            cptConfig.Add("object_label", cptName);
            cptConfig.Add("cursor_point", DesignerPoint.SimpleString(pt));

            objInfo.Add(cptConfig);

            return AddComponentNode(valDic, objInfo);
        }


        /// <summary>
        /// Creates one ComponentNode per configuration entry. Entries lacking cpt_name or any of
        /// dev_uniq_id, dev_model, cpt_address, object_label and cursor_point are skipped silently,
        /// and the method still returns true; false comes only from a null argument. The key
        /// dictionary is checked only for null.
        /// </summary>
        public bool AddComponentNode(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (vals == null) { return false; }
            if (key == null) { return false; }

            for (int i = 0; i < vals.Count; i++)
            {
                var config = vals[i];
                if (config.ContainsKey("cpt_name"))
                {
                    var cptName = config["cpt_name"].ToString();

                    if (
                          (config.ContainsKey("dev_uniq_id")) &&
                          (config.ContainsKey("dev_model")) &&
                          (config.ContainsKey("cpt_address")) &&
                          (config.ContainsKey("object_label")) &&
                          (config.ContainsKey("cursor_point")))
                    {
                        // The node is placed at the point parsed from cursor_point.
                        var cursorPt = DesignerPoint.SimpleStringParse(default(PointF), config["cursor_point"].ToString());
                        var model_name = config["dev_model"].ToString();
                        var cpt_address = config["cpt_address"].ToString();
                        var object_label = config["object_label"].ToString();

                        var ch_no = config["ch_no"].ToString();

                        var cptN = new ComponentNode(model_name, "", cptName, object_label, ch_no);
                        if (cptN != null)
                        {

                            // Each node receives a fresh GUID before it is added.
                            cptN.Initialize(GuidCreator.NewGuid());

                            // Every node is added in its own transaction, so a list of three valid
                            // configs yields three separate "add component node" transactions.
                            StartTransaction();
                            cptN.Location = cursorPt;

                            Document.Add(cptN);
                            FinishTransaction("add component node");
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ファイルのドラッグを処理する
        /// </summary>
        /// <param name="evt">実際のコールバックから取得したパラメータ</param>
        protected override void DoFileDrag(DragEventArgs evt)
        {
            // File drags keep the base behaviour and, unlike object drags, are not gated by the
            // debug item.
            base.DoFileDrag(evt);
        }


        /// <summary>
        /// 他から流入して来たオブジェクトのドラッグを処理する
        /// </summary>
        protected override void DoObjectDrag(DragEventArgs evt)
        {
            // Object drags coming from outside are ignored unless the debug item exists and is
            // checked.
            if (m_debugMenuItem == null) { return; }
            if (!m_debugMenuItem.Checked) { return; }

            base.DoObjectDrag(evt);
        }


        /// <summary>
        /// 他から流入して来たオブジェクトのドロップを処理する
        /// </summary>
        /// <param name="dragInfo">実際のコールバックから取得したパラメータ</param>
        protected override void DoObjectDropEvent(DragInfo dragInfo)
        {
            // Uses the same gate as DoObjectDrag, so a drag that is ignored there is not dropped
            // here either.
            if (m_debugMenuItem == null) { return; }
            if (!m_debugMenuItem.Checked) { return; }

            base.DoObjectDropEvent(dragInfo);
        }
        #endregion
    #region 機能有効判定

        /// <summary>
        /// 編集有効判定制御「オブジェクトの追加」
        /// </summary>
        public override bool CanInsertObjects()
        {
            // All six editing permission checks in this region share one rule: the action is
            // allowed only while the debug menu item is present and checked.
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }

        /// <summary>
        /// 編集有効判定制御「オブジェクトの削除」
        /// </summary>
        public override bool CanDeleteObjects()
        {
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }

        /// <summary>
        /// 編集有効判定制御「オブジェクトの移動」
        /// </summary>
        public override bool CanMoveObjects()
        {
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }

        /// <summary>
        /// 編集有効判定制御「オブジェクトの編集」
        /// </summary>
        public override bool CanEditObjects()
        {
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }

        /// <summary>
        /// 編集有効判定制御「オブジェクトのサイズ変更」
        /// </summary>
        public override bool CanResizeObjects()
        {
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }

        /// <summary>
        /// 編集有効判定制御「オブジェクトのポート接続」
        /// </summary>
        public override bool CanLinkObjects()
        {
            if (m_debugMenuItem == null) { return false; }
            if (!m_debugMenuItem.Checked) { return false; }

            return true;
        }
    #endregion


    #region DrawView
        public override bool DoContextClick(GoInputEventArgs evt)
        {
            // When the base class handles the click, this returns false and no menu appears.
            // Otherwise it returns true for any button, but only the right button opens the menu.
            if (base.DoContextClick(evt)) { return false; }

            if (evt.Buttons == MouseButtons.Right)
            {
                ShowContextMenu();
            }
            return true;
        }

        /// <summary>
        /// Builds the menu on first use and reuses it later. Later calls refresh only the enabled
        /// state of "Close All Editor Windows", found by comparing item text, so renaming that item
        /// means updating the comparison in the else branch as well.
        /// </summary>
        private bool ShowContextMenu()
        {
            bool status = true;

            if (m_menu == null)
            {
                m_menu = new DesignerContextMenu(this);

                    // Paste, Select All and Snap to Grid are created disabled; the Select All
                    // submenu items still have their click handlers attached.
                    var pasteImage = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
                var pasteMenu = new ToolStripMenuItem("Paste", pasteImage);
                    pasteMenu.Enabled = false;
                    pasteMenu.ShortcutKeyDisplayString = "Ctrl+V";
                    m_menu.Items.Add(pasteMenu);

                    m_menu.Items.Add(new ToolStripSeparator());

                    var selectAllMenu = new ToolStripMenuItem("Select All");
                    selectAllMenu.Enabled = false;
                    selectAllMenu.DropDownItems.Clear();
                    var selectAll = new ToolStripMenuItem("All", null, onClickSelectAll); selectAll.ShortcutKeyDisplayString = "Ctrl+A";
                    selectAllMenu.DropDownItems.Add(selectAll);
                    selectAllMenu.DropDownItems.Add(new ToolStripMenuItem("All Components", null, onClickSelectAllComponents));
                    var selectAllWire = new ToolStripMenuItem("All Wires", null, onClickSelectAllWires); selectAllWire.ShortcutKeyDisplayString = "Ctrl+Shift+A";
                    selectAllMenu.DropDownItems.Add(selectAllWire);
                    selectAllMenu.DropDownItems.Add(new ToolStripMenuItem("All Graphics", null, onClickSelectAllGraphics));
                    m_menu.Items.Add(selectAllMenu);

                // Enabled state comes from CanCloseAllEditorWindows when the menu is built and is
                // refreshed on every later showing.
                var closeAllCheck = new ToolStripMenuItem("Close All Editor Windows", null, onClickCloseAllEditor);
                    closeAllCheck.Enabled = CanCloseAllEditorWindows();
                    m_menu.Items.Add(closeAllCheck);

                m_menu.Items.Add(new ToolStripSeparator());

                var snapCheck = new ToolStripMenuItem("Snap to Grid");
                snapCheck.Enabled = false;
                    m_menu.Items.Add(snapCheck);
            }
            else
            {
                foreach(var menuItem in m_menu.Items)
                {
                    if(menuItem is ToolStripMenuItem)
                    {
                        var check = menuItem as ToolStripMenuItem;
                        if(check.Text == "Close All Editor Windows")
                        {
                            check.Enabled = CanCloseAllEditorWindows();
                        }
                    }
                }

            }

            // Cursor.Position is in screen coordinates; converting it to client coordinates places
            // the menu at the pointer inside this view.
            m_menu.Show(this, this.PointToClient(Cursor.Position));

            return status;
        }

        /// <summary>
        /// Flips the debug item and applies the new state to every text node and component group.
        /// Checked makes them selectable with menus; unchecked locks them again as Load does. The
        /// toggle comes first, so the value read afterwards is the new state. Nothing happens
        /// without the item or a DeviceFixedConfigDocument.
        /// </summary>
        void MenuEventDebug(object sender, EventArgs e)
        {
            if (m_debugMenuItem == null) { return; }
            var doc = Document as DeviceFixedConfigDocument;
            if(doc == null) return;

            m_debugMenuItem.Checked = !m_debugMenuItem.Checked;
            bool flg = m_debugMenuItem.Checked;

            foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(TextNode)))
            {
                var node = obj as TextNode;
                if (node != null)
                {
                    node.ValidMenu = flg;
                    node.Selectable = flg;
                }
            }

            foreach (var obj in doc.GetTypeMatchObjects(doc, typeof(ComponentGroup)))
            {
                var group = obj as ComponentGroup;
                if (group != null)
                {
                    group.ValidMenu = flg;
                    group.Selectable = flg;
                }
            }
        }


        /// <summary>
        /// The clicked item's text serves as the database key, so an item labelled "Amp:2" adds
        /// component "Amp" on channel "2" at the current pointer position.
        /// </summary>
        void MenuEventAddComponent(object sender, EventArgs e)
        {
            var menu = sender as ToolStripMenuItem;
            if (menu != null)
            {
                var dropData = new Dictionary<string, object>();
                dropData.Add("object_db_key", menu.Text);
                AddComponent(dropData, System.Windows.Forms.Cursor.Position);
            }
        }

        /// <summary>
        /// Saves the sheet into an Editor folder under UniqueID inside the working process folder,
        /// creating the folder first when absent; nothing is saved if the working folder path
        /// cannot be obtained.
        /// </summary>
        void MenuEventSave(object sender, EventArgs e)
        {
            var visiblePath = string.Empty;

            if (GetWorkingProcessFolderPath(ref visiblePath))
            {
                var sheetFolderPath = visiblePath + "/" + UniqueID + "/Editor";
                if (!Directory.Exists(sheetFolderPath))
                {
                    Directory.CreateDirectory(sheetFolderPath);
                }

                var sheetFilePath = sheetFolderPath + "/" + DNVAL.DEVICE_CONFIG_SHEET_XML_FILENAME;
                Save(sheetFilePath, true);
            }
        }

        /// <summary>
        /// Adds a text node at the point FindPoint derives from the pointer's document position and
        /// selects it; adding and selecting share one transaction.
        /// </summary>
        void MenuAddText(object sender, EventArgs e)
        {
            StartTransaction();
            var text = new TextNode();
            text.Initialize(GuidCreator.NewGuid());

            text.Location = FindPoint(ConvertViewToDoc(PointToClient(Cursor.Position)));

            Document.Add(text);
            Selection.Select(text);
            FinishTransaction("add text node");
        }

        /// <summary>
        /// Follows the same steps as MenuAddText, but for a component group block.
        /// </summary>
        void MenuAddComponentGroup(object sender, EventArgs e)
        {
            StartTransaction();
            var block = new ComponentGroup();
            block.Initialize(GuidCreator.NewGuid());

            block.Location = FindPoint(ConvertViewToDoc(PointToClient(Cursor.Position)));

            Document.Add(block);
            Selection.Select(block);
            FinishTransaction("add Component Group Block");
        }

        /// <summary>
        /// Follows the same steps for a transmitter created with fixed audio arguments.
        /// </summary>
        void MenuAddTransmitter(object sender, EventArgs e)
        {
            StartTransaction();
            var obj = new Transmitter("audio", "Transmitter_16ch", "Transmitter");
            obj.Initialize(GuidCreator.NewGuid());

            obj.Location = FindPoint(ConvertViewToDoc(PointToClient(Cursor.Position)));

            Document.Add(obj);
            Selection.Select(obj);
            FinishTransaction("add Transmitter");
        }

        /// <summary>
        /// Follows the same steps for a receiver created with fixed audio arguments.
        /// </summary>
        void MenuAddReceiver(object sender, EventArgs e)
        {
            StartTransaction();
            var obj = new Receiver("audio", "Receiver_16ch", "Receiver");
            obj.Initialize(GuidCreator.NewGuid());

            obj.Location = FindPoint(ConvertViewToDoc(PointToClient(Cursor.Position)));

            Document.Add(obj);
            Selection.Select(obj);
            FinishTransaction("add Receiver");
        }

        /// <summary>
        /// Undo and redo are never offered in this view.
        /// </summary>
        public override bool CanUndo()
        {
            return false;
        }

        public override bool CanRedo()
        {
            return false;
        }

        /// <summary>
        /// Cut, paste, paste to group and delete are refused regardless of the debug item; only
        /// copy defers to the base class.
        /// </summary>
        public override bool CanCut()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return base.CanCopy();
        }

        public override bool CanPaste()
        {
            return false;
        }

 

        /// <summary>
        /// Paste-parameters needs three things: copied data with at least one entry, a non-empty
        /// selection, and every non-null selected object reporting CanCopy. The first object that
        /// fails CanCopy ends the check with false.
        /// </summary>
        public override bool CanPasteParameters()
        {
            bool ret = true;

            var sel = new GoCollection();
            var selInfo = new List<Dictionary<string, object>>();

            var prm = GlobalTemporaryInstance.instance().CopyData;
            if(0 >= prm.CopyInfoList.Count()) return false;
            
                
            if(0 >= Selection.Count) return false;
            foreach(var obj in Selection)
            {
                if(obj != null && !obj.CanCopy()) return false;
            }
            return ret;
        }

        public override bool CanPasteToGroup()
        {
            return false;
        }

        public override bool CanDelete()
        {
            return false;
        }
        #endregion
        #region Edit operator menu
        /// <summary>
        /// Duplicate, and group create, unpack and protect, are unavailable on this sheet.
        /// </summary>
        public override bool CanDuplicate()
        {
            return false;
        }

        public override bool CanCreateGroup()
        {
            return false;
        }

        public override bool CanUnpackGroup()
        {
            return false;
        }

        public override bool CanProtectGroup()
        {
            return false;
        }

        #endregion
        #region isEnableMenu
        /// <summary>
        /// Always true, so the close-all entry in the context menu is always enabled.
        /// </summary>
        public bool CanCloseAllEditorWindows()
        {
            return true;
        }
        #endregion

        #region 右クリックメニュー(各オブジェクトのメニューにはSelectAllはないので) 
        /// <summary>
        /// Each handler here only forwards to the matching selection method.
        /// </summary>
        void onClickSelectAll(object sender, EventArgs e)
        {
            SelectAll();
        }
        void onClickSelectAllComponents(object sender, EventArgs e)
        {
            SelectAllComponents();
        }
        void onClickSelectAllWires(object sender, EventArgs e)
        {
            SelectAllWires();
        }
        void onClickSelectAllGraphics(object sender, EventArgs e)
        {
            SelectAllGraphics();
        }
        /// <summary>
        /// Asks the main window, through ConnectorInterface, to close all editor windows,
        /// identifying both this sheet and its device.
        /// </summary>
        void onClickCloseAllEditor(object sender, EventArgs e)
        {
            //// ステートメント追加（コマンド）
            Dictionary<string, object> sendDic = new Dictionary<string, object>();

            sendDic.Add("sheet_uniq_id", this.UniqueID);
            sendDic.Add("dev_uniq_id", this.DeviceUID);

            ConnectorInterface.set("main_window_close_all_editor", sendDic, new List<Dictionary<string, object>>());
        }
        #endregion
        #region Editor

        /// <summary>
        /// Collects the component nodes behind the selection: nodes directly, every component node
        /// inside a selected group, and the parent node of a selected port. A node can appear
        /// twice, for instance when it and one of its ports are both selected. Editors are
        /// requested only when something was collected, and true is returned either way.
        /// </summary>
        public override bool OpenEditor()
        {
            var sendCptList = new List<ComponentNode>();

            foreach(var obj in this.Selection)
            {
                if(obj is ComponentNode)
                {
                    sendCptList.Add(obj as ComponentNode);
                }
                else if(obj is ComponentGroup)
                {
                    var group = obj as ComponentGroup;
                    if(group != null)
                    {
                        foreach(var cpt in group.GetTypeMatchObjects(group, typeof(ComponentNode)))
                        {
                            sendCptList.Add(cpt as ComponentNode);
                        }
                    }

                }
                else if(obj is Port)
                {
                    var cptNode = obj.Parent as ComponentNode;
                    if (cptNode != null)
                    {
                        sendCptList.Add(cptNode);
                    }
                }
            }

            if (0 < sendCptList.Count)
            {
                OpenComponentEditor(sendCptList);
            }

            return true;
        }
        /// <summary>
        /// With exactly one component whose editor defines both an open message key and type, the
        /// localized message is shown first. A "question" answered No returns true without opening;
        /// info, warning and error only inform. With two or more components, no message appears.
        /// </summary>
        protected virtual bool OpenComponentEditor(List<ComponentNode> cpts)
        {
            if (1 == cpts.Count())
            {
                var cpt = cpts.First();
                if (cpt == null) { return false; }

                var dbCpt = cpt.DatabaseInfo as DBComponent;
                if (dbCpt == null) { return false; }

                if ((dbCpt.Editor != null) &&
                    (dbCpt.Editor.OpenMessageKey != string.Empty) &&
                    (dbCpt.Editor.OpenMessageType != string.Empty)
                    )
                {
                    var msg = localizer.GetMessage(dbCpt.Editor.OpenMessageKey, null);
                    var msgType = dbCpt.Editor.OpenMessageType;

                    if (msgType == "question")
                    {
                        var yesOrNo = true;
                        MessageBoxController.ShowQuestion(msg, ref yesOrNo);
                        if (!yesOrNo)
                        {
                            return true;
                        }
                    }
                    else if (msgType == "info")
                    {
                        MessageBoxController.ShowInformation(msg);
                    }
                    else if (msgType == "warning")
                    {
                        MessageBoxController.ShowWarning(msg);
                    }
                    else if (msgType == "error")
                    {
                        MessageBoxController.ShowError(msg);
                    }
                }
            }

            var dbCpts = new List<DBComponent>();
            foreach (var item in cpts)
            {
                // A null entry, or one without a DBComponent, aborts the whole request with false
                // rather than skipping that entry.
                if (item == null) { return false; }

                var dbCpt = item.DatabaseInfo as DBComponent;
                if (dbCpt == null) { return false; }

                dbCpts.Add(dbCpt);
            }
            return OpenComponentEditor(dbCpts);
        }
        /// <summary>
        /// Resolves the device series for the document's model and looks up the device as "Device:"
        /// plus that series. Each entry's object_db_key then maps to a component, and entries
        /// lacking the key or naming an unknown component are skipped.
        /// </summary>
        public override bool OpenComponentEditor(List<Dictionary<string, object>> openCptInfos)
        { // cpt_db_key は、dev_model + cpt_name　で構成されているので・・・
            var doc = Document as DeviceDocument;
            if (doc == null) { return false; }
            var devDescSeries = string.Empty;
            // When the series cannot be determined, no lookup happens and the method returns
            // false.
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref devDescSeries, doc.ModelName))
            {
                return false;
            }

            var db = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + devDescSeries) as DBDevice;
            if (db == null) { return false; }

            var dbCpts = new List<DBComponent>();
            foreach (var oci in openCptInfos)
            {
                if (oci.ContainsKey("object_db_key"))
                {
                    var dbCpt = db.GetComponent(this.ModelName, oci["object_db_key"].ToString());
                    if (dbCpt != null)
                    {
                        dbCpts.Add(dbCpt);
                    }
                }
            }
            return OpenComponentEditor(dbCpts);
        }
        /// <summary>
        /// Performs the same lookup as the dictionary overload but takes the keys directly. Unknown
        /// keys are dropped, so a list of only unknown keys leads to an empty request that sends
        /// nothing.
        /// </summary>
        public virtual bool OpenComponentEditor(List<string> cptDbKeys)
        { // cpt_db_key は、dev_model + cpt_name　で構成されているので・・・
            var doc = Document as DeviceDocument;
            if (doc == null) { return false; }
            var devDescSeries = string.Empty;
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref devDescSeries, doc.ModelName))
            {
                return false;
            }

            var db = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + devDescSeries) as DBDevice;
            if (db == null) { return false; }


            var dbCpts = new List<DBComponent>();
            foreach (var sdk in cptDbKeys)
            {
                var dbCpt = db.GetComponent(this.ModelName, sdk);
                if (dbCpt != null)
                {
                    dbCpts.Add(dbCpt);
                }
            }
            return OpenComponentEditor(dbCpts);
        }


        /// <summary>
        /// Opening and closing differ only in the command string passed to ControlComponentEditor.
        /// </summary>
        protected virtual bool OpenComponentEditor(List<DBComponent> dbCpts)
        {
            return ControlComponentEditor("editor_show_editor", dbCpts);
        }

        protected virtual bool CloseComponentEditor(List<DBComponent> dbCpts)
        {
            return ControlComponentEditor("editor_close_editor", dbCpts);
        }

        /// <summary>
        /// Builds one entry per component that has an editor, tagged with device UID, numeric unit
        /// id and model, and sends them all in a single ConnectorInterface call. Components without
        /// an editor are skipped; when none remain, nothing is sent and true is returned.
        /// </summary>
        private bool ControlComponentEditor(string command, List<DBComponent> dbCpts)
        {

            if (command == "") { return false; }

            var device = new Dictionary<string, object>();
            if (!GetDeviceInfo(ref device)) { return false; }

            // The unit id must be present and must parse as an integer, for example "2" becomes 2;
            // otherwise no command is sent and false is returned.
            if (!device.ContainsKey("dev_unit_id")) { return false; }

            var unitNo = 0;
            if (!int.TryParse(device["dev_unit_id"].ToString(), out unitNo)) { return false; }


            var cptsInfo = new List<Dictionary<string, object>>();
            foreach (var item in dbCpts)
            {
                if (item == null) { return false; }
                if (item.Editor != null)
                {
                    var cpt = new Dictionary<string, object>();

                    cpt.Add("editor_id", item.Editor.EditorID);
                    cpt.Add("editor_type", item.Editor.EditorType);
                    cpt.Add("editor_path", item.Editor.Path);

                    // Port number and name are added only for components bound to a channel,
                    // detected by a non-empty ChannelName.
                    if (item.ChannelName != string.Empty)
                    {
                        cpt.Add("port_no", item.ChannelIndex);
                        cpt.Add("port_name", item.ChannelName);
                    }
                    if (cpt.ContainsKey("editor_type"))
                    {
                        var cptInfo = new Dictionary<string, object>();
                        cptInfo.Add("dev_uniq_id", this.DeviceUID);
                        cptInfo.Add("dev_unit_id", unitNo);
                        cptInfo.Add("dev_model", this.ModelName);
                        cptInfo.Add("editor_info", cpt);

                        cptsInfo.Add(cptInfo);
                    }
                }
            }

            var status = true;

            if (0 < cptsInfo.Count)
            {
                var sendDic = new Dictionary<string, object>();
                sendDic.Add("editor_type", "Component");
                sendDic.Add("sheet_uniq_id", UniqueID);

                // The send result becomes the return value; sheet_uniq_id lets the receiver
                // associate the editors with this sheet.
                status = ConnectorInterface.set(command, sendDic, cptsInfo);
            }
            return status;
        }
        #endregion

    }
}
