/*
 * Handles editor-related actions for the free-configuration device sheet: finding and selecting an
 * object from an outside key, opening object-select dialogs through ConnectorInterface, and
 * showing, hiding, closing or locking component editors. Most methods reach the wider application
 * through string-keyed requests (ConnectorInterface.get/set, the sequencer) whose payloads are
 * lists of Dictionary<string, object>. Results come back by mutating the list passed by ref, so
 * callers check both the bool and the list count. The show/hide/close/lock methods first resolve
 * the device's dev_unit_id with "sc_cmd:dev", then build one payload per component. They send
 * nothing if any component fails validation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.Sequence;
using Northwoods.Go;
using Designer.Database;

namespace Designer.Diagram
{
    /// <summary>
    /// 自由配置図面の描画画
    /// </summary>
    abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        /// <summary>
        /// Finds the first visible object matching the key, scrolls to it and selects it, and
        /// queues an editor-open request when it is a processor component. A "cpt_address" key
        /// takes priority over "object_uniq_id"; with neither key, or no match, the selection is
        /// cleared. The result is false only when the document is not a DesignerDocument; a missing
        /// object still returns true. The vals argument is not read here.
        /// </summary>
        public override bool SelectObject(Dictionary<string, object> key,
                                          List<Dictionary<string, object>> vals)
        {
            DesignerDocument designerDocument = this.Document as DesignerDocument;
            if (designerDocument == null)
                return false;

            // Stays null unless one of the search loops accepts a candidate; the branch at the end
            // of the method depends on this.
            GoObject target = null;

            // Address search covers only ProcessorComponentNode objects and compares
            // ComponentAddress to the key's string form.
            if (key.ContainsKey("cpt_address"))
            {
                string cptAddress = key["cpt_address"].ToString();

                foreach (GoObject obj in designerDocument.GetTypeMatchObjects(designerDocument, typeof(ProcessorComponentNode)))
                {
                    ProcessorComponentNode node = obj as ProcessorComponentNode;
                    if (node == null)
                        continue;

                    if (node.ComponentAddress != cptAddress)
                        continue;

                    // A component inside a ComponentBlock is skipped if the block is hidden, or if
                    // it is protected while its LockMode is Protect. A protected block with
                    // another lock mode is still searched.
                    if (obj.Parent is ComponentBlock)
                    {
                        if (!((GoObject)obj.Parent).Visible)
                            continue;

                        ComponentBlock block = obj.Parent as ComponentBlock;
                        if (block.Protect && (block.LockMode == ComponentBlock.LockModeType.Protect))
                            continue;

                        // The block is expanded before the node's own visibility is checked, so a
                        // collapsed block's member can be reached. A block may be expanded even
                        // when the node is then skipped.
                        if (!block.IsExpanded)
                            block.Expand();
                    }

                    if (!((GoObject)node).Visible)
                        continue;

                    target = obj;
                    break;
                }
            }
            else if (key.ContainsKey("object_uniq_id"))
            {
                // Unique-ID search covers every IDesignerObject, not just components, so
                // transmitters, blocks and other nodes can be selected too.
                string objectUniqID = key["object_uniq_id"].ToString();

                foreach (GoObject obj in designerDocument.GetTypeMatchObjects(designerDocument, typeof(IDesignerObject)))
                {
                    IDesignerObject node = obj as IDesignerObject;
                    if (node == null)
                        continue;

                    if (node.UniqueID != objectUniqID)
                        continue;

                    if (obj.Parent is ComponentBlock)
                    {
                        if (!((GoObject)obj.Parent).Visible)
                            continue;

                        ComponentBlock block = obj.Parent as ComponentBlock;
                        // Unlike the address search, any Protect setting excludes the block's
                        // members here, whatever its LockMode.
                        if (block.Protect)
                            continue;

                        if (!block.IsExpanded)
                            block.Expand();
                    }

                    if (obj.Visible)
                    {
                        target = obj;
                        break;
                    }
                }
            }

            if (target != null)
            {
                // The view scrolls to the bounds before selecting, so the selected object is on
                // screen when any follow-up editor request runs.
                ScrollRectangleToVisible(target.Bounds);
                SelectObject(target, false);

                // An optional "prmAddr" travels with the node so the editor can open at that
                // parameter. An empty string means no address and is left out of the editor
                // payload later.
                string prmAddr = "";
                if (key.ContainsKey("prmAddr"))
                    prmAddr = key["prmAddr"].ToString();

                // Only processor components get an editor; other matched objects are just
                // selected.
                ProcessorComponentNode node2 = target as ProcessorComponentNode;
                if(node2 != null)
                {
                    Dictionary<ProcessorComponentNode, string> infoList = new Dictionary<ProcessorComponentNode, string>();
                    infoList.Add(node2, prmAddr);

                    // The editor is opened through PostRequest rather than directly. The
                    // node-to-prmAddr map it carries has the same shape as the one passed to the
                    // private OpenComponentEditor overload.
                    PostRequestInfo reqInfo = new PostRequestInfo();
                    reqInfo.Tag = POST_REQ_TAG_OPEN_CPT_EDITOR;
                    reqInfo.Info = infoList;
                    PostRequest(reqInfo);
                }
            }
            else
            {
                // Clearing the selection and calling the parameterless SelectObject leaves nothing
                // selected when the key matched no visible object.
                Selection.Clear();
                SelectObject();
            }

            return true;
        }


        /// <summary>
        /// Returns true for a processor component named exactly "SLOT IN" or "SLOT OUT", or for one
        /// that has more than one component type. Any other DBObject, including a component with
        /// zero or one type, gives false.
        /// </summary>
        private bool IsFormEditObject(Database.DBObject dbObj)
        {
            if (dbObj is Database.DBProcessorComponent)
            {
                Database.DBProcessorComponent dbCpt = dbObj as Database.DBProcessorComponent;

                //ランスロに搭載のスロットは専用ダイアログで対応するため除外する
                if ((dbCpt.Name == "SLOT IN") || (dbCpt.Name == "SLOT OUT"))
                {
                    return true;
                }

                if (1 < dbCpt.ComponentTypeInfoCount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the database-driven "add component" dialog and fills addCptInfoList with one entry
        /// per chosen component name. Each entry maps that name to its list of initial parameters,
        /// each with prmAddr and prmValue. Existing components on the sheet are sent as
        /// "cpt_added_list" so the dialog knows what is already placed.
        /// </summary>
        private bool OpenComponentSelectDialog(string dbKey, ref Dictionary<string, object> addCptInfoList)
        {
            //既存のコンポーネントを取得
            List<Dictionary<string, object>> sendList = new List<Dictionary<string, object>>();
            DesignerDocument designerDocument = this.Document as DesignerDocument;
            if (designerDocument == null)
                return false;

            // Each existing component contributes at most one entry: the first property set it
            // reports, rewritten in place by GetNotifyKey. Nodes with no properties, or whose
            // notify key cannot be built, are left out.
            foreach (GoObject obj in designerDocument.GetTypeMatchObjects(designerDocument, typeof(ProcessorComponentNode)))
            {
                ProcessorComponentNode node = obj as ProcessorComponentNode;
                if (node == null)
                    continue;

                List<Dictionary<string, object>> notifyKey = new List<Dictionary<string, object>>();
                if (!node.GetProperties(ref notifyKey))
                    continue;

                if (notifyKey.Count == 0)
                    continue;

                Dictionary<string, object> Val = notifyKey.First();
                if (!node.GetNotifyKey(ref Val))
                {
                    continue;
                }
                sendList.Add(Val);
            }

            // DB検索によるコンポーネント追加ダイアログを開く
            List<Dictionary<string, object>> addCptInfool = new List<Dictionary<string, object>>();
            Dictionary<string, object> targetInfo = new Dictionary<string, object>();
            targetInfo.Add("dev_uniq_id", this.DeviceUID);
            targetInfo.Add("dev_model", this.ModelName);
            targetInfo.Add("object_db_key", dbKey);
            targetInfo.Add("cpt_added_list", sendList);
            addCptInfool.Add(targetInfo);
            // The dialog result is written back into addCptInfool through the ref argument. A
            // failed call or an empty result list means the user got no usable answer.
            if (!ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref addCptInfool))
                return false;
            if (addCptInfool.Count <= 0)
                return false;

            // Every returned item must carry a non-zero "dialog_result" and a non-empty
            // "object_type_name". The first bad item returns false, but names added by earlier
            // items stay in addCptInfoList.
            foreach (var info in addCptInfool)
            {
                if (!info.ContainsKey("dialog_result") || !info.ContainsKey("object_type_name"))
                    return false;
                int ret = 0;
                if (!int.TryParse(info["dialog_result"].ToString(), out ret))
                    return false;

                if (ret == 0)
                    return false;

                string cptName = info["object_type_name"].ToString();
                if (cptName == string.Empty)
                    return false;

                List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
                if (info.ContainsKey("list"))
                {
                    // The parameter list is read only as List<object>. Any other collection type
                    // yields null and leaves the component with an empty parameter list; entries
                    // lacking prmAddr or prmValue are dropped one by one.
                    List<object> prmList = info["list"] as List<object>;
                    if (prmList != null)
                    {
                        foreach (object obj in prmList)
                        {
                            Dictionary<string, object> dict = obj as Dictionary<string, object>;
                            if (dict == null)
                                continue;

                            if ((!dict.ContainsKey("prmAddr")) ||
                                (!dict.ContainsKey("prmValue")))
                                continue;

                            list.Add(dict);
                        }
                    }
                }
                // Dictionary.Add throws ArgumentException if the same component name comes back
                // twice, or if the caller's dictionary already holds it.
                addCptInfoList.Add(cptName, list);
            }
            return true;
        }

        /// <summary>
        /// Asks the same object-select dialog, keyed by model and database key, for a component
        /// type and card. It reads only the first returned item. The method succeeds with a
        /// non-zero dialog_result and a non-empty cptName; cardName may come back empty.
        /// </summary>
        private bool OpenCardSelectDialog(string dbKey, ref string componentTypeName, ref string cardName)
        {
            List<Dictionary<string, object>> reqArgList = new List<Dictionary<string, object>>();
            Dictionary<string, object> cptTypeInfo = new Dictionary<string, object>();
            cptTypeInfo.Add("dev_model", this.ModelName);
            cptTypeInfo.Add("object_db_key", dbKey);
            reqArgList.Add(cptTypeInfo);
            if (!ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref reqArgList))
                return false;
            if (reqArgList.Count <= 0)
                return false;
            cptTypeInfo = reqArgList[0];
            if (
                (!cptTypeInfo.ContainsKey("dialog_result")) ||
                (!cptTypeInfo.ContainsKey("cptName")) ||
                (!cptTypeInfo.ContainsKey("cardName"))
                )
                return false;

            int ret = 0;
            if (!int.TryParse(cptTypeInfo["dialog_result"].ToString(), out ret))
                return false;

            if (ret == 0)
                return false;

            // The ref outputs are assigned only after the result checks pass. componentTypeName
            // may already be set when the empty-name check fails, but cardName keeps its caller
            // value in that case.
            componentTypeName = cptTypeInfo["cptName"].ToString();
            if (componentTypeName == string.Empty)
                return false;

            cardName = cptTypeInfo["cardName"].ToString();
            return true;
        }

        /// <summary>
        /// 拡張型コンポーネントのダイアログを開く
        /// </summary>
        /// <param name="dbKey"></param>
        /// <param name="objectTypeName"></param>
        /// <returns></returns>
        private bool OpenComponentBlockSelectDialog(string dbKey, ref string objectTypeName)
        {
            List<Dictionary<string, object>> reqArgList = new List<Dictionary<string, object>>();
            Dictionary<string, object> typeInfo = new Dictionary<string, object>();

            typeInfo.Add("object_db_key", dbKey);

            // 使用禁止を選択できないようにするためにシートの種別を渡す
            typeInfo.Add("sheet_layer", (Document as DeviceDocument).SheetLayer);

            if (objectTypeName != string.Empty)
            {
                // 編集時には存在しないオブジェクトは使用禁止
                typeInfo.Add("object_type_name", objectTypeName);
            }

            reqArgList.Add(typeInfo);
            if (!ConnectorInterface.get("main_window_show_object_select_dialog", new Dictionary<string, object>(), ref reqArgList))
                return false;
            if (reqArgList.Count <= 0)
                return false;

            // Only the first returned item counts; any extra items from the dialog are ignored.
            typeInfo = reqArgList[0];
            if ((!typeInfo.ContainsKey("dialog_result")) ||
                (!typeInfo.ContainsKey("object_type_name")))
                return false;

            int ret = 0;
            if (!int.TryParse(typeInfo["dialog_result"].ToString(), out ret))
                return false;

            if (ret == 0)
                return false;

            objectTypeName = typeInfo["object_type_name"].ToString();
            if (objectTypeName == string.Empty)
                return false;

            return true;
        }

        /// <summary>
        /// Opens editors for every ProcessorComponentNode in the current selection, with no
        /// parameter address. Other selected objects are ignored. It returns true even when nothing
        /// was opened or the open failed.
        /// </summary>
        public override bool OpenEditor()
        {
            Dictionary<ProcessorComponentNode, string> nodes = new Dictionary<ProcessorComponentNode, string>();
            foreach (GoObject obj in Selection)
            {
                if (obj is ProcessorComponentNode)
                {
                    nodes.Add(obj as ProcessorComponentNode, "");
                }
            }
            if (0 < nodes.Count)
            {
                OpenComponentEditor(nodes);
            }
            return true;
        }

        /// <summary>
        /// Maps outside requests, each naming an "object_db_key" and an "object_type_name", to
        /// nodes on this sheet. For each request, only the first node whose database key and
        /// component type name both match is opened. Requests missing either key are skipped.
        /// </summary>
        public override bool OpenComponentEditor(List<Dictionary<string, object>> openCptInfos)
        {
            DesignerDocument designerDocument = Document as DesignerDocument;
            if (designerDocument == null)
                return false;

            Dictionary<ProcessorComponentNode, string> openNodes = new Dictionary<ProcessorComponentNode, string>();
            // The component collection is fetched once and reused for every request, rather than
            // searched fresh each time.
            GoCollection col = designerDocument.GetTypeMatchObjects(designerDocument, typeof(ProcessorComponentNode));
            foreach (Dictionary<string, object> objOpenInfo in openCptInfos)
            {
                if (!objOpenInfo.ContainsKey("object_db_key") || !objOpenInfo.ContainsKey("object_type_name"))
                    continue;

                foreach (GoObject obj in col)
                {
                    ProcessorComponentNode node = obj as ProcessorComponentNode;
                    if (node == null)
                        continue;

                    if (node.DatabaseInfo.DatabaseKey != objOpenInfo["object_db_key"].ToString())
                        continue;

                    if (node.ComponentTypeName != objOpenInfo["object_type_name"].ToString())
                        continue;

                    // If two requests match the same node, Dictionary.Add throws
                    // ArgumentException, since a node can appear only once in openNodes.
                    openNodes.Add(node, "");
                    break;
                }
            }

            if (0 < openNodes.Count)
            {
                OpenComponentEditor(openNodes);
            }
            return true;
        }

        /// <summary>
        /// Opens editors for the given nodes, each paired with an optional parameter address. A
        /// component type can have a file-based Editor, a Window, or both, and each kind is sent
        /// through its own connector command. The device's dev_unit_id is resolved first; if that
        /// fails, no editor opens.
        /// </summary>
        private bool OpenComponentEditor(Dictionary<ProcessorComponentNode, string> nodes)
        {
            DeviceDocument deviceDocument = Document as DeviceDocument;
            if (deviceDocument == null)
                return false;

            // DeviceUIDから、該当のアイテムを取得
            Dictionary<string, object> getParam = new Dictionary<string, object>();
            List<Dictionary<string, object>> getArgcParams = new List<Dictionary<string, object>>();
            getArgcParams.Add(new Dictionary<string, object>()
                              {
                                  {"dev_uniq_id", deviceDocument.DeviceUID}
                              });
            // The "sc_cmd:dev" lookup replaces the contents of getArgcParams. The first item must
            // hold a dev_unit_id that parses as an int, or the whole open is abandoned.
            if (!ConnectorInterface.get("sc_cmd:dev", getParam, ref getArgcParams))
                return false;
            if (getArgcParams.Count <= 0)
                return false;

            if (!getArgcParams[0].ContainsKey("dev_unit_id"))
                return false;
            int devUnitID = 0;
            if (!int.TryParse(getArgcParams[0]["dev_unit_id"].ToString(), out devUnitID))
                return false;

            // 新規編集対象の、エディタ設定を記録
            List<Dictionary<string, object>> editorDataForOpen = new List<Dictionary<string, object>>(); // ファイル編集用エディタ
            List<Dictionary<string, object>> cptEditorDataForOpen = new List<Dictionary<string, object>>(); // ウィンドウ処理用エディタ

            // A null node, a non-component database entry, or a component with no type info ends
            // the method with false at once. Nothing collected so far is sent, so one bad node
            // blocks all of them.
            foreach (KeyValuePair<ProcessorComponentNode, string> kvp in nodes)
            {
                ProcessorComponentNode node = kvp.Key;

                if (node == null)
                    return false;

                Database.DBProcessorComponent cptInfo = node.DatabaseInfo as Database.DBProcessorComponent;
                if (cptInfo == null)
                    return false;

                if (cptInfo.ComponentTypeInfoCount == 0)
                    return false;

                // The node's ComponentTypeName selects which type entry supplies the editor and
                // window definitions.
                Database.ComponentTypeInfo cptTypeInfo = cptInfo.GetComponentTypeInfo(node.ComponentTypeName);
                // エディタ情報
                if (cptTypeInfo.Editor != null)
                {
                    // エディタをシートに送信する際の情報
                    Dictionary<string, object> editorTargetInfoForEditor = new Dictionary<string, object>();
                    editorTargetInfoForEditor.Add("editor_id", cptTypeInfo.Editor.EditorID);
                    editorTargetInfoForEditor.Add("editor_type", cptTypeInfo.Editor.EditorType);
                    editorTargetInfoForEditor.Add("editor_path", cptTypeInfo.Editor.Path);
                    editorTargetInfoForEditor.Add("cpt_name", cptTypeInfo.ComponentAddName);
                    editorTargetInfoForEditor.Add("cpt_address", node.ComponentAddress);
                    editorTargetInfoForEditor.Add("cpt_id", node.ComponentID);
                    editorTargetInfoForEditor.Add("object_label", node.ComponentLabel);

                    // The address is added only when the caller supplied one, as SelectObject
                    // does. OpenEditor and the public overload pass "" and get no prmAddr key.
                    if (kvp.Value != string.Empty)
                    {
                        // ファイルエディタを開くために取得したアドレス情報
                        editorTargetInfoForEditor.Add("prmAddr", kvp.Value);
                    }

                    // Optional editor attributes are sent only when non-empty, so the receiver
                    // sees a missing key rather than an empty string.
                    if (cptTypeInfo.Editor.Auto != string.Empty)
                    {
                        editorTargetInfoForEditor.Add("editor_auto", cptTypeInfo.Editor.Auto);
                    }

                    if (cptTypeInfo.Editor.Hint != string.Empty)
                    {
                        editorTargetInfoForEditor.Add("editor_hint", cptTypeInfo.Editor.Hint);
                    }

                    bool protect = false;
                    {
                        // BEGIN HACK
                        // ウィンドウ版ではコンポーネントブロックからでも開くことができるが
                        // ファイル版では不可能なので暫定的にプロテクトを掛ける
                        var block = node.Parent as ComponentBlock;
                        // The editor is protected only when the parent block is protected and its
                        // LockMode is anything other than Off. Nodes outside a block are never
                        // protected. The value goes out as 1 or 0, not as a bool.
                        if (block != null && block.Protect && block.LockMode != ComponentBlock.LockModeType.Off)
                            protect = true;
                        // END
                    }
                    editorTargetInfoForEditor.Add("editor_protect", protect ? 1 : 0);

                    // エディタをシートに送信する際の情報を追加
                    if (editorTargetInfoForEditor.ContainsKey("editor_type"))
                    {
                        // 送信情報
                        Dictionary<string, object> editorTargetInfoMain = new Dictionary<string, object>();
                        // Each file-based editor entry is wrapped with device identity: unique ID,
                        // unit ID and model. The receiver can then route it to the right device.
                        editorTargetInfoMain.Add("dev_uniq_id", deviceDocument.DeviceUID);
                        editorTargetInfoMain.Add("dev_unit_id", devUnitID);
                        editorTargetInfoMain.Add("dev_model", ModelName);
                        editorTargetInfoMain.Add("editor_info", editorTargetInfoForEditor);
                        editorDataForOpen.Add(editorTargetInfoMain);
                    }
                }

                if (cptTypeInfo.Window != null)
                {
                    Dictionary<string, object> cptEditorInfo = new Dictionary<string, object>();
                    // Window-based editors take their payload from the node itself. A node whose
                    // GetWindowInfo fails is left out quietly rather than aborting.
                    if (node.GetWindowInfo(ref cptEditorInfo))
                    {
                        cptEditorInfo.Add("dev_uniq_id", deviceDocument.DeviceUID);
                        cptEditorDataForOpen.Add(cptEditorInfo);
                    }
                }
            }

            bool ret = true;

            // ファイルベースのエディタ
            if (0 < editorDataForOpen.Count)
            {
                Dictionary<string, object> editorTargetInfo = new Dictionary<string, object>();
                editorTargetInfo.Add("editor_type", "Component");
                editorTargetInfo.Add("sheet_uniq_id", UniqueID);

                // One "editor_show_editor" call carries every file-based editor entry, tagged with
                // this sheet's UniqueID and the "Component" editor type.
                ret = ConnectorInterface.set("editor_show_editor", editorTargetInfo, editorDataForOpen);
            }

            // BTLM用
            if (0 < cptEditorDataForOpen.Count)
            {
                // When both kinds are present, ret is overwritten by the window call. The method's
                // result then reflects only the window dialog, not the file editors.
                Cursor.Current = Cursors.WaitCursor;
                ret = ConnectorInterface.set("main_window_show_component_dialog", new Dictionary<string, object>(), cptEditorDataForOpen);
                Cursor.Current = Cursors.Default;
            }

            return ret;
        }

        /// <summary>
        /// Sends "editor_hide_editor" for every component that has a file-based editor. Each entry
        /// is identified only by editor type, component add-name and ComponentID. Window-based
        /// editors are not touched. Failure rules match OpenComponentEditor: one invalid node, or
        /// an unresolved dev_unit_id, sends nothing.
        /// </summary>
        private bool HideComponentEditor(List<ProcessorComponentNode> cpts)
        {
            // The sheet-level header is built before the document check, and it is used only if at
            // least one entry is collected.
            Dictionary<string, object> editorTargetInfo = new Dictionary<string, object>();
            editorTargetInfo.Add("editor_type", "Component");
            editorTargetInfo.Add("sheet_uniq_id", UniqueID);

            DeviceDocument deviceDocument = Document as DeviceDocument;
            if (deviceDocument == null)
                return false;

            // DeviceUIDから、該当のアイテムを取得
            Dictionary<string, object> getParam = new Dictionary<string, object>();
            List<Dictionary<string, object>> getArgcParams = new List<Dictionary<string, object>>();
            getArgcParams.Add(new Dictionary<string, object>()
                              {
                                  {"dev_uniq_id", deviceDocument.DeviceUID}
                              });
            if (!ConnectorInterface.get("sc_cmd:dev", getParam, ref getArgcParams))
                return false;
            if (getArgcParams.Count <= 0)
                return false;

            if (!getArgcParams[0].ContainsKey("dev_unit_id"))
                return false;
            int devUnitID = 0;
            if (!int.TryParse(getArgcParams[0]["dev_unit_id"].ToString(), out devUnitID))
                return false;

            // 対象の、エディタ設定を記録
            List<Dictionary<string, object>> dataForEditor = new List<Dictionary<string, object>>(); // ファイル編集用エディタ

            // Unlike OpenComponentEditor, the nodes are not null-checked here, so a null entry
            // throws on DatabaseInfo.
            foreach (ProcessorComponentNode node in cpts)
            {
                Database.DBProcessorComponent cptInfo = node.DatabaseInfo as Database.DBProcessorComponent;
                if (cptInfo == null)
                    return false;

                if (cptInfo.ComponentTypeInfoCount == 0)
                    return false;

                Database.ComponentTypeInfo cptTypeInfo = cptInfo.GetComponentTypeInfo(node.ComponentTypeName);
                // エディタ情報
                if (cptTypeInfo.Editor != null)
                {
                    Dictionary<string, object> targetInfoForEditor = new Dictionary<string, object>();
                    targetInfoForEditor.Add("editor_type", cptTypeInfo.Editor.EditorType);
                    targetInfoForEditor.Add("cpt_name", cptTypeInfo.ComponentAddName);
                    targetInfoForEditor.Add("cpt_id", node.ComponentID);

                    // エディタをシートに送信する際の情報を追加
                    if (targetInfoForEditor.ContainsKey("editor_type"))
                    {
                        // 送信情報
                        Dictionary<string, object> editorTargetInfoMain = new Dictionary<string, object>();
                        editorTargetInfoMain.Add("dev_uniq_id", deviceDocument.DeviceUID);
                        editorTargetInfoMain.Add("dev_unit_id", devUnitID);
                        editorTargetInfoMain.Add("dev_model", ModelName);
                        editorTargetInfoMain.Add("editor_info", targetInfoForEditor);
                        dataForEditor.Add(editorTargetInfoMain);
                    }
                }
            }

            bool ret = true;

            // ファイルベースのエディタ
            if (0 < dataForEditor.Count)
            {
                // The wait cursor is shown only around the connector call. With no file-based
                // editors among the nodes, nothing is sent and true is returned.
                Cursor.Current = Cursors.WaitCursor;
                ret = ConnectorInterface.set("editor_hide_editor", editorTargetInfo, dataForEditor);
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        /// <summary>
        /// Same payload and validation as HideComponentEditor, but sends "editor_close_editor". The
        /// same three identity fields select the editor to close.
        /// </summary>
        private bool CloseComponentEditor(List<ProcessorComponentNode> cpts)
        {
            Dictionary<string, object> editorTargetInfo = new Dictionary<string, object>();
            editorTargetInfo.Add("editor_type", "Component");
            editorTargetInfo.Add("sheet_uniq_id", UniqueID);

            DeviceDocument deviceDocument = Document as DeviceDocument;
            if (deviceDocument == null)
                return false;

            // DeviceUIDから、該当のアイテムを取得
            Dictionary<string, object> getParam = new Dictionary<string, object>();
            List<Dictionary<string, object>> getArgcParams = new List<Dictionary<string, object>>();
            getArgcParams.Add(new Dictionary<string, object>()
                              {
                                  {"dev_uniq_id", deviceDocument.DeviceUID}
                              });
            if (!ConnectorInterface.get("sc_cmd:dev", getParam, ref getArgcParams))
                return false;
            if (getArgcParams.Count <= 0)
                return false;

            if (!getArgcParams[0].ContainsKey("dev_unit_id"))
                return false;
            int devUnitID = 0;
            if (!int.TryParse(getArgcParams[0]["dev_unit_id"].ToString(), out devUnitID))
                return false;

            // 対象の、エディタ設定を記録
            List<Dictionary<string, object>> dataForEditor = new List<Dictionary<string, object>>(); // ファイル編集用エディタ

            // Any node without a DBProcessorComponent, or with no type info, returns false before
            // anything is sent.
            foreach (ProcessorComponentNode node in cpts)
            {
                Database.DBProcessorComponent cptInfo = node.DatabaseInfo as Database.DBProcessorComponent;
                if (cptInfo == null)
                    return false;

                if (cptInfo.ComponentTypeInfoCount == 0)
                    return false;

                Database.ComponentTypeInfo cptTypeInfo = cptInfo.GetComponentTypeInfo(node.ComponentTypeName);
                // エディタ情報
                if (cptTypeInfo.Editor != null)
                {
                    Dictionary<string, object> targetInfoForEditor = new Dictionary<string, object>();
                    targetInfoForEditor.Add("editor_type", cptTypeInfo.Editor.EditorType);
                    targetInfoForEditor.Add("cpt_name", cptTypeInfo.ComponentAddName);
                    targetInfoForEditor.Add("cpt_id", node.ComponentID);

                    // エディタをシートに送信する際の情報を追加
                    if (targetInfoForEditor.ContainsKey("editor_type"))
                    {
                        // 送信情報
                        Dictionary<string, object> editorTargetInfoMain = new Dictionary<string, object>();
                        editorTargetInfoMain.Add("dev_uniq_id", deviceDocument.DeviceUID);
                        editorTargetInfoMain.Add("dev_unit_id", devUnitID);
                        editorTargetInfoMain.Add("dev_model", ModelName);
                        editorTargetInfoMain.Add("editor_info", targetInfoForEditor);
                        dataForEditor.Add(editorTargetInfoMain);
                    }
                }
            }

            bool ret = true;

            // ファイルベースのエディタ
            if (0 < dataForEditor.Count)
            {
                Cursor.Current = Cursors.WaitCursor;
                // The result of the close request becomes the method's result; with nothing to
                // close it stays true.
                ret = ConnectorInterface.set("editor_close_editor", editorTargetInfo, dataForEditor);
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        /// <summary>
        /// Same payload and validation as HideComponentEditor, but sends "editor_lock_editor" for
        /// the listed components' file-based editors.
        /// </summary>
        private bool LockComponentEditor(List<ProcessorComponentNode> cpts)
        {
            Dictionary<string, object> editorTargetInfo = new Dictionary<string, object>();
            editorTargetInfo.Add("editor_type", "Component");
            editorTargetInfo.Add("sheet_uniq_id", UniqueID);

            DeviceDocument deviceDocument = Document as DeviceDocument;
            if (deviceDocument == null)
                return false;

            // DeviceUIDから、該当のアイテムを取得
            Dictionary<string, object> getParam = new Dictionary<string, object>();
            List<Dictionary<string, object>> getArgcParams = new List<Dictionary<string, object>>();
            getArgcParams.Add(new Dictionary<string, object>()
                              {
                                  {"dev_uniq_id", deviceDocument.DeviceUID}
                              });
            if (!ConnectorInterface.get("sc_cmd:dev", getParam, ref getArgcParams))
                return false;
            if (getArgcParams.Count <= 0)
                return false;

            if (!getArgcParams[0].ContainsKey("dev_unit_id"))
                return false;
            int devUnitID = 0;
            if (!int.TryParse(getArgcParams[0]["dev_unit_id"].ToString(), out devUnitID))
                return false;

            // 対象の、エディタ設定を記録
            List<Dictionary<string, object>> dataForEditor = new List<Dictionary<string, object>>(); // ファイル編集用エディタ

            // Components whose type has no file-based Editor add no entry, so a list made only of
            // window-based components sends nothing and returns true.
            foreach (ProcessorComponentNode node in cpts)
            {
                Database.DBProcessorComponent cptInfo = node.DatabaseInfo as Database.DBProcessorComponent;
                if (cptInfo == null)
                    return false;

                if (cptInfo.ComponentTypeInfoCount == 0)
                    return false;

                Database.ComponentTypeInfo cptTypeInfo = cptInfo.GetComponentTypeInfo(node.ComponentTypeName);
                // エディタ情報
                if (cptTypeInfo.Editor != null)
                {
                    Dictionary<string, object> targetInfoForEditor = new Dictionary<string, object>();
                    targetInfoForEditor.Add("editor_type", cptTypeInfo.Editor.EditorType);
                    targetInfoForEditor.Add("cpt_name", cptTypeInfo.ComponentAddName);
                    targetInfoForEditor.Add("cpt_id", node.ComponentID);

                    // エディタをシートに送信する際の情報を追加
                    if (targetInfoForEditor.ContainsKey("editor_type"))
                    {
                        // 送信情報
                        Dictionary<string, object> editorTargetInfoMain = new Dictionary<string, object>();
                        editorTargetInfoMain.Add("dev_uniq_id", deviceDocument.DeviceUID);
                        editorTargetInfoMain.Add("dev_unit_id", devUnitID);
                        editorTargetInfoMain.Add("dev_model", ModelName);
                        editorTargetInfoMain.Add("editor_info", targetInfoForEditor);
                        dataForEditor.Add(editorTargetInfoMain);
                    }
                }
            }

            bool ret = true;

            // ファイルベースのエディタ
            if (0 < dataForEditor.Count)
            {
                Cursor.Current = Cursors.WaitCursor;
                // The lock request is sent once for the whole batch, not once per component.
                ret = ConnectorInterface.set("editor_lock_editor", editorTargetInfo, dataForEditor);
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        /// <summary>
        /// Applies a new label from the first vals entry's "object_label" to the selected
        /// transmitter and receivers as one sequencer command. Each is paired with link-change
        /// notices gathered by the helper methods. The key must be non-null, but its contents are
        /// not read.
        /// </summary>
        bool SetObjectInfoForTransmitterReceiverLabel(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
                return false;

            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> param = vals[0];
            if (param == null)
                return false;

            if (!param.ContainsKey("object_label"))
                return false;

            string changeLabel = param["object_label"].ToString();
            List<Dictionary<string, object>> informs = new List<Dictionary<string, object>>();
            var col = new GoCollection();
            // A transmitter is taken only if it is the primary selection, so at most one
            // transmitter joins the change. Every selected receiver is included.
            foreach (GoObject obj in this.Selection)
            {
                if (obj is Transmitter)
                {
                    Transmitter transmitter = obj as Transmitter;
                    if (Selection.Primary != transmitter)
                        continue;

                    col.Add(transmitter);
                    // 送信用とセットにする
                    GetComponentLinkListIfTransmitterLabelChange(transmitter, changeLabel, ref informs);
                }
                else if (obj is Receiver)
                {
                    Receiver receiver = obj as Receiver;
                    col.Add(receiver);
                    // 受信用とセットにする
                    GetComponentLinkListIfReceiverLabelChange(receiver, changeLabel, ref informs);
                }
            }

            // The request runs under a new GUID with command "seqcmd_tr_set_for_label". It is sent
            // even when no transmitter or receiver was selected, with an empty "objs" collection.
            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params.Add("view", this);
            Params.Add("dev_uniq_id", DeviceUID);
            Params.Add("object_label", changeLabel);
            Params.Add("objs", col);

            return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_tr_set_for_label", Params, informs, this);
        }

        /// <summary>
        /// Relabels ports on the first IDesignerNode whose UniqueID equals key["object_uniq_id"].
        /// Each vals entry names a side ("Left" or "Right"), a port number and a label. The changes
        /// are collected and applied by one RequestSetPortLabels call, and the method returns true
        /// even when nothing matched.
        /// </summary>
        protected override bool SetObjectInfoForObjectPortLabels(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DesignerDocument doc = Document as DesignerDocument;
            if (doc == null) return false;

            if (!key.ContainsKey("object_uniq_id"))
                return false;

            Dictionary<Port, string> changeLabels = new Dictionary<Port, string>();

            string uniqID = key["object_uniq_id"].ToString();
            foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(IDesignerNode)))
            {
                IDesignerNode node = obj as IDesignerNode;
                if (node == null)
                    continue;
                if (node.UniqueID != uniqID)
                    continue;

                for (int i = 0; i < vals.Count; i++)
                {
                    Dictionary<string, object> Val = vals[i];
                    if (Val == null) continue;
                    if (!Val.ContainsKey("port_direction"))
                        continue;
                    if (!Val.ContainsKey("port_no"))
                        continue;
                    if (!Val.ContainsKey("port_label"))
                        continue;

                    string direction = Val["port_direction"].ToString();
                    // int.Parse throws FormatException if "port_no" is not an integer. Entries
                    // without all three keys are skipped before this point.
                    int index = int.Parse(Val["port_no"].ToString());
                    // Any direction other than exactly "Left" or "Right" leaves port null, so that
                    // entry is ignored. An index the node cannot resolve has the same effect, if
                    // the lookup returns null.
                    Port port = null;
                    if (direction == "Left")
                    {
                        port = node.GetLeftPort(index) as Port;
                    }
                    else if (direction == "Right")
                    {
                        port = node.GetRightPort(index) as Port;
                    }

                    if (port != null)
                    {
                        string strLabel = Val["port_label"].ToString();

                        //ラベル長が指定されたバイト数よりも長い場合は丸める
                        if (0 < port.Label.Maximum)
                        {
                            strLabel = LabelMaker.GetByteLabel(strLabel, port.Label.Maximum);
                        }

                        // Naming the same port twice in vals makes Dictionary.Add throw
                        // ArgumentException.
                        changeLabels.Add(port, strLabel);
                    }
                }
                // Only the first node with the matching unique ID is processed; the loop stops
                // there whether or not any port changed.
                break;
            }

            if (0 < changeLabels.Count)
                RequestSetPortLabels(changeLabels);
			
            return true;
        }

        /// <summary>
        /// Switches the sheet's interaction mode only when "sheet_mode" differs from the current
        /// Mode. A repeated request is a no-op that still returns true. False is returned only for
        /// null arguments, an empty vals list, or a missing "sheet_mode" key.
        /// </summary>
        public override bool SetSheetMode(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
                return false;

            if (0 >= vals.Count)
                return false;

            Dictionary<string, object> val = vals.First();
            if (!val.ContainsKey("sheet_mode"))
                return false;

            string beforeMode = this.Mode;
            string nextMode = val["sheet_mode"].ToString();
            if (beforeMode != nextMode)
            {
                if (nextMode == "stamping")
                {
                    // Stamping mode is handled here by installing a DeviceFreeConfigStampTool
                    // built from the request values. Focus is requested so the tool receives input
                    // at once. Every other mode goes to the base class.
                    this.Tool = new DeviceFreeConfigStampTool(val, this);
                    this.RequestFocus();
                }
                else
                {
                    base.SetSheetMode(key, vals);
                }
            }
            return true;
        }

        /// <summary>
        /// Makes the label of a processor component, transmitter or component block unique among
        /// labels gathered by LabelMaker for this view. It passes a collection holding only obj.
        /// The label is rewritten through the object's SetLabel only when GetNameNoDup returns a
        /// different name, with notify passed through. Other object types are left alone, and the
        /// result is always true.
        /// </summary>
        protected virtual bool SetUniqueObjectLabel(GoObject obj, bool notify = false)
        {
            GoCollection col = new GoCollection();
            col.Add(obj);

            if (obj is ProcessorComponentNode)
            {
                ProcessorComponentNode cpt = obj as ProcessorComponentNode;
                List<string> labels = LabelMaker.ProcessorComponentLabels(this, col);
                // The candidate uses the Parentheses delimiter with argument 2. If the current
                // label is not in the list, GetNameNoDup may return it unchanged, and then
                // SetLabel is not called.
                string uniqLabel = LabelMaker.GetNameNoDup(cpt.ComponentLabel, labels, LabelMaker.Delimiter.Parentheses, 2);
                if (cpt.ComponentLabel != uniqLabel)
                {
                    Dictionary<string, object> changeVal = new Dictionary<string,object>();
                    changeVal.Add("object_label", uniqLabel);
                    cpt.SetLabel(new List<Dictionary<string,object>>(){changeVal}, notify);
                }
            }
            else if (obj is Transmitter)
            {
                Transmitter transmitter = obj as Transmitter;
                List<string> labels = LabelMaker.TransmitterLabels(this, col);
                string uniqLabel = LabelMaker.GetNameNoDup(transmitter.ObjectLabel, labels, LabelMaker.Delimiter.Parentheses, 2);
                if (transmitter.ObjectLabel != uniqLabel)
                {
                    Dictionary<string, object> changeVal = new Dictionary<string, object>();
                    changeVal.Add("object_label", uniqLabel);
                    transmitter.SetLabel(new List<Dictionary<string, object>>() { changeVal }, notify);
                }
            }
            else if (obj is ComponentBlock)
            {
                ComponentBlock block = obj as ComponentBlock;
                // Component blocks use their own label set, so a block may share a label with a
                // component or transmitter.
                List<string> labels = LabelMaker.ComponentBlockLabels(this, col);
                string uniqLabel = LabelMaker.GetNameNoDup(block.ObjectLabel, labels, LabelMaker.Delimiter.Parentheses, 2);
                if (block.ObjectLabel != uniqLabel)
                {
                    Dictionary<string, object> changeVal = new Dictionary<string, object>();
                    changeVal.Add("object_label", uniqLabel);
                    block.SetLabel(new List<Dictionary<string, object>>() { changeVal }, notify);
                }
            }
            return true;
        }
    }
}
