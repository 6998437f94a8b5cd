/*
 * Sends editor lock and update requests for processor components through ConnectorInterface,
 * decides which edit-menu operations are allowed, and traces wiring between processor components
 * across box blocks, block interfaces and transmitter/receiver pairs. Both editor methods share
 * one preamble: they read the device unit ID from the device record, build one entry for each
 * editor-capable component, and send all entries in one batch only when there is at least one.
 * Each overridden Can* check returns false while DeviceStatus is "online" and otherwise defers to
 * the base view, and a few of them also test the selection. The four search methods walk from port
 * to port. The From variants follow the FromPort of a port's first link one step at a time, while
 * the To variants fan out over every link level by level and collect either the component ports
 * reached or the links crossed.
 */
using Northwoods.Go;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Database;
using Designer.Common;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// <c>DesignerDrawView</c>のフリースタイルコンフィグ図面用の拡張クラス
    /// </summary>
    /// <remarks>
    /// フリースタイルコンフィグ図面に特化した処理を記述する
    /// </remarks>
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        #region ブラウザエディタ制御メソッド

        /// <summary>
        /// コンポーネントのエディタのロックを解除し、起動できるようにする
        /// </summary>
        /// <param name="cpts">ロック解除するコンポーネント</param>
        /// <returns>true: 成功、false: 失敗</returns>
        private bool UnlockComponentEditor(List<ProcessorComponentNode> cpts)
        {
            // These shared arguments (the editor category and this sheet's UniqueID) go with the
            // whole batch, separate from the per-component lock entries built below.
            Dictionary<string, object> kwargs = new Dictionary<string, object>();
            kwargs.Add("editor_type", "Component");
            kwargs.Add("sheet_uniq_id", this.UniqueID);

            // 図面ドキュメント取得
            DeviceDocument doc = this.Document as DeviceDocument;
            // Without a DeviceDocument there is no DeviceUID to look up, so the unlock fails
            // before any request is sent.
            if (doc == null)
            {
                return false;
            }

            // 装置のユニットIDを取得
            Dictionary<string, object> filter1 = new Dictionary<string, object>();
            // The query row is seeded with the device's unique ID and passed by ref, filter1 stays
            // empty, and dev_unit_id is then read from the first row of that same list.
            List<Dictionary<string, object>> retdata1 = new List<Dictionary<string, object>>();
            retdata1.Add(new Dictionary<string, object>() {
                { "dev_uniq_id", doc.DeviceUID }
            });
            // A failed query, an empty result, a missing dev_unit_id key or a value that does not
            // parse as an int each return false, so no lock request is ever sent with an unknown
            // unit.
            if (ConnectorInterface.get("sc_cmd:dev", filter1, ref retdata1) == false)
            {
                return false;
            }
            if (retdata1.Count <= 0)
            {
                return false;
            }
            if (retdata1[0].ContainsKey("dev_unit_id") == false)
            {
                return false;
            }
            int unitId = 0;
            // The value goes through ToString before parsing, so a stored number 3 and a stored
            // string "3" both give unitId 3, which is then copied into every lock entry.
            if (int.TryParse(retdata1[0]["dev_unit_id"].ToString(), out unitId) == false)
            {
                return false;
            }

            // Entries are only collected here and sent together after the loop, so a failure part
            // way through the list sends nothing at all.
            List<Dictionary<string, object>> lockInfoList = new List<Dictionary<string, object>>();
            foreach (ProcessorComponentNode cpt in cpts)
            {
                // A component without processor DB info or without any component type info makes
                // the whole call return false, even when earlier components already produced
                // entries.
                DBProcessorComponent dbInfo = cpt.DatabaseInfo as DBProcessorComponent;
                if (dbInfo == null)
                {
                    return false;
                }
                if (dbInfo.ComponentTypeInfoCount == 0)
                {
                    return false;
                }
                // The type info is chosen by the node's own ComponentTypeName, and components
                // whose type has no Editor are skipped without failing the call.
                ComponentTypeInfo cptInfo = dbInfo.GetComponentTypeInfo(cpt.ComponentTypeName);

                // エディタ起動が必要なコンポーネントの場合
                if (cptInfo.Editor != null)
                {
                    // エディタ情報
                    Dictionary<string, object> editor = new Dictionary<string, object>();
                    editor.Add("editor_type", cptInfo.Editor.EditorType);
                    editor.Add("cpt_name", cptInfo.ComponentAddName);
                    editor.Add("cpt_id", cpt.ComponentID);

                    if (editor.ContainsKey("editor_type"))
                    {
                        // ロック情報として追加
                        Dictionary<string, object> lockInfo = new Dictionary<string, object>();
                        // Each entry repeats the device identity (UID, unit ID and model) next to
                        // its editor dictionary, so every entry names both its device and its
                        // component.
                        lockInfo.Add("dev_uniq_id", doc.DeviceUID);
                        lockInfo.Add("dev_unit_id", unitId);
                        lockInfo.Add("dev_model", this.ModelName);
                        lockInfo.Add("editor_info", editor);
                        lockInfoList.Add(lockInfo);
                    }
                }
            }

            bool ret = true;
            // When no component has an editor the connector is not called and the method reports
            // success; for example, three components whose types all have a null Editor return
            // true.
            if (0 < lockInfoList.Count)
            {
                // The wait cursor is shown only around the connector call and reset to the default
                // afterwards, and the call's result becomes the method's result.
                Cursor.Current = Cursors.WaitCursor;
                ret = ConnectorInterface.set("editor_unlock_editor", kwargs, lockInfoList);
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        /// <summary>
        /// エディタ起動可能なコンポーネントの稼動状態を更新する
        /// </summary>
        /// <param name="objs">稼動状態を更新するオブジェクト</param>
        /// <returns>true: 成功、false: 失敗</returns>
        /// <remarks>オブジェクトの稼動中／稼働停止をセット（エディタ起動の可否をセット）する</remarks>
        private bool UpdateComponentEditor(GoCollection objs)
        {
            // Uses the same arguments and unit-ID lookup as UnlockComponentEditor, but it sends
            // editor_update_editor and gives a fuller editor description for each component.
            Dictionary<string, object> kwargs = new Dictionary<string, object>();
            kwargs.Add("editor_type", "Component");
            kwargs.Add("sheet_uniq_id", this.UniqueID);

            // 図面ドキュメント取得
            DeviceDocument doc = this.Document as DeviceDocument;
            if (doc == null)
            {
                return false;
            }

            // 装置のユニットIDを取得
            Dictionary<string, object> filter1 = new Dictionary<string, object>();
            List<Dictionary<string, object>> retdata1 = new List<Dictionary<string, object>>();
            retdata1.Add(new Dictionary<string, object>() {
                { "dev_uniq_id", doc.DeviceUID }
            });
            if (ConnectorInterface.get("sc_cmd:dev", filter1, ref retdata1) == false)
            {
                return false;
            }
            if (retdata1.Count <= 0)
            {
                return false;
            }
            if (retdata1[0].ContainsKey("dev_unit_id") == false)
            {
                return false;
            }
            int unitId = 0;
            if (int.TryParse(retdata1[0]["dev_unit_id"].ToString(), out unitId) == false)
            {
                return false;
            }

            List<string> cptAdds = new List<string>();
            List<Dictionary<string, object>> lockInfoList = new List<Dictionary<string, object>>();
            // Every object in the collection must be a ProcessorComponentNode with DB type info; a
            // single object of any other kind in the selection makes the whole update return false
            // before anything is sent.
            foreach (GoObject obj in objs)
            {
                ProcessorComponentNode cpt = obj as ProcessorComponentNode;
                if (cpt == null)
                {
                    return false;
                }
                DBProcessorComponent dbInfo = cpt.DatabaseInfo as DBProcessorComponent;
                if (dbInfo == null)
                {
                    return false;
                }
                if (dbInfo.ComponentTypeInfoCount == 0)
                {
                    return false;
                }
                // As in the unlock, the type is found by the node's ComponentTypeName, and types
                // without an Editor add nothing.
                ComponentTypeInfo cptInfo = dbInfo.GetComponentTypeInfo(cpt.ComponentTypeName);

                // エディタ起動が必要なコンポーネントの場合
                if (cptInfo.Editor != null)
                {
                    // Components are deduplicated by ComponentAddress, so only the first node seen
                    // for an address adds an entry; nodes at addresses A, A and B produce two
                    // entries.
                    if (cptAdds.Contains(cpt.ComponentAddress) == false)
                    {
                        // エディタ情報
                        Dictionary<string, object> editor = new Dictionary<string, object>();
                        editor.Add("editor_type", cptInfo.Editor.EditorType);
                        editor.Add("object_label", cpt.ComponentLabel);
                        editor.Add("cpt_address", cpt.ComponentAddress);
                        editor.Add("cpt_name", cptInfo.ComponentAddName);
                        editor.Add("cpt_id", cpt.ComponentID);
                        // Besides the label, address, name and ID, the editor dictionary carries
                        // the Editor's Auto, Hint, Path and EditorID values for each component.
                        editor.Add("editor_auto", cptInfo.Editor.Auto);
                        editor.Add("editor_hint", cptInfo.Editor.Hint);
                        editor.Add("editor_path", cptInfo.Editor.Path);
                        editor.Add("editor_id", cptInfo.Editor.EditorID);

                        if (editor.ContainsKey("editor_type"))
                        {
                            // ロック情報として追加
                            Dictionary<string, object> lockInfo = new Dictionary<string, object>();
                            // The entry wraps the editor dictionary with the same device UID, unit
                            // ID and model fields used by the unlock request.
                            lockInfo.Add("dev_uniq_id", doc.DeviceUID);
                            lockInfo.Add("dev_unit_id", unitId);
                            lockInfo.Add("dev_model", this.ModelName);
                            lockInfo.Add("editor_info", editor);
                            lockInfoList.Add(lockInfo);
                        }
                        // The address is recorded for every component whose type has an Editor, so
                        // later nodes with the same address are skipped.
                        cptAdds.Add(cpt.ComponentAddress);
                    }
                }
            }

            bool ret = true;
            // An empty batch is not sent and counts as success, and the wait cursor surrounds only
            // the connector call.
            if (0 < lockInfoList.Count)
            {
                Cursor.Current = Cursors.WaitCursor;
                ret = ConnectorInterface.set("editor_update_editor", kwargs, lockInfoList);
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        #endregion

        #region 編集メニュー項目制御メソッド（フリーコンフィグ図面版）

        /// <summary>
        /// 図面上に新規にオブジェクトを追加できるか
        /// </summary>
        /// <returns>true: 追加できる、false: 追加できない</returns>
        public override bool CanInsertObjects()
        {
            // While the device is online the drawing is read-only. This override and each sibling
            // Can* override below return false before asking the base view, so the online state
            // takes precedence over every base rule.
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanInsertObjects();
        }

        /// <summary>
        /// 図面上に配置されているオブジェクトを削除できるか
        /// </summary>
        /// <returns>true: 削除できる、false: 削除できない</returns>
        public override bool CanDeleteObjects()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanDeleteObjects();
        }

        /// <summary>
        /// 図面上に配置されているオブジェクトを移動できるか
        /// </summary>
        /// <returns>true: 移動できる、false: 移動できない</returns>
        public override bool CanMoveObjects()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanMoveObjects();
        }

        /// <summary>
        /// 図面上に配置されているオブジェクトを編集（コピー・移動・削除）できるか
        /// </summary>
        /// <returns>true: 編集できる、false: 編集できない</returns>
        public override bool CanEditObjects()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanEditObjects();
        }

        /// <summary>
        /// 図面上に配置されているオブジェクトのサイズを変更できるか
        /// </summary>
        /// <returns>true: サイズを変更できる、false: サイズを変更できない</returns>
        public override bool CanResizeObjects()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanResizeObjects();
        }

        /// <summary>
        /// 図面上のオブジェクトにおいて配線できるか
        /// </summary>
        /// <returns>true: 配線できる、false: 配線できない</returns>
        public override bool CanLinkObjects()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanLinkObjects();
        }

        /// <summary>
        /// 直前の操作が取り消し可能か
        /// </summary>
        /// <returns>true: 直前の操作が取り消し可能、false: 直前の操作が取り消し不可能</returns>
        public override bool CanUndo()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanUndo();
        }

        /// <summary>
        /// 直前の取り消し操作が再実行可能か
        /// </summary>
        /// <returns>true: 直前の取り消し操作が再実行可能、false: 直前の取り消し操作が再実行不可能</returns>
        public override bool CanRedo()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanRedo();
        }

        /// <summary>
        /// クリップボードの内容が貼り付け可能か
        /// </summary>
        /// <returns>true: 貼付可能、false: 貼付不可能</returns>
        public override bool CanPaste()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanPaste();
        }

        /// <summary>
        /// 選択されているボックスブロックにクリップボードの内容が貼り付け可能か
        /// </summary>
        /// <returns>true: 貼付可能、false: 貼付不可能</returns>
        public override bool CanPasteToGroup()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            bool ret = false;
            // CanPaste repeats the online check and applies the base paste rule. Pasting into a
            // group also needs a selected ComponentBlock that accepts the paste.
            if (CanPaste() == false)
            {
                return false;
            }
            // Objects in the selection that are not blocks are ignored, and the first accepting
            // block ends the scan; a text plus a block whose CanPasteToGroup is false gives false.
            foreach (GoObject obj in this.Selection)
            {
                ComponentBlock block = obj as ComponentBlock;
                if (block != null)
                {
                    if (block.CanPasteToGroup())
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 右方向への端子ラベル複製が可能か
        /// </summary>
        /// <returns>true: 複製できる、false: 複製できない</returns>
        /// <remarks>派生先の図面で配線ロック等の処理が入る場合は、派生先側でオーバーライドし制御する</remarks>
        public override bool CanDuplicatePortLabelToRight()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanDuplicatePortLabelToRight();
        }

        /// <summary>
        /// 左方向への端子ラベル複製が可能か
        /// </summary>
        /// <returns>true: 複製できる、false: 複製できない</returns>
        /// <remarks>派生先の図面で配線ロック等の処理が入る場合は、派生先側でオーバーライドし制御する</remarks>
        public override bool CanDuplicatePortLabelToLeft()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanDuplicatePortLabelToLeft();
        }

        /// <summary>
        /// オンラインモードの場合、配線のまとめ操作は禁止を返却
        /// </summary>
        /// <returns></returns>
        public override bool CanBundleWires()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanBundleWires();
        }

        /// <summary>
        /// オンラインモードの場合、配線の分解操作は禁止を返却
        /// </summary>
        /// <returns></returns>
        public override bool CanUnbundleWires()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanUnbundleWires();
        }

        /// <summary>
        /// オンラインモードの場合、配置位置の整列処理は禁止を返却
        /// </summary>
        /// <returns></returns>
        public override bool CanLocationAlign()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanLocationAlign();
        }
                 
        /// <summary>
        /// オンラインモードの場合、配置オブジェクトのサイズ揃え処理は禁止を返却
        /// </summary>
        /// <returns></returns>
        public override bool CanSizeAlign()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanSizeAlign();
        }
     
        /// <summary>
        /// ボックスブロックを作成できるか
        /// </summary>
        /// <returns>true: 作成できる、false: 作成できない</returns>
        public override bool CanCreateGroup()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            // The base rule is checked first. When it allows grouping, at least one selected
            // object must be neither a ComponentBlock nor a direct child of one.
            bool ret = base.CanCreateGroup();
            if (ret)
            {
                ret = false;
                // 図面上のオブジェクトを先にチェックする
                foreach (GoObject obj in this.Selection)
                {
                    // Example: a block together with two components inside it gives false, while
                    // adding one free component on the sheet gives true because that component
                    // passes both tests.
                    if ((obj is ComponentBlock) == false &&
                        (obj.Parent is ComponentBlock) == false)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 選択されたボックスブロックのグループを解除できるか
        /// </summary>
        /// <returns>true: 作成できる、false: 作成できない</returns>
        public override bool CanUnpackGroup()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            // Unpacking needs the base rule and at least one selected ComponentBlock that itself
            // reports CanUnpackGroup; other selected objects never make this true.
            bool ret = base.CanUnpackGroup();
            if (ret)
            {
                ret = false;
                foreach (GoObject obj in this.Selection)
                {
                    ComponentBlock block = obj as ComponentBlock;
                    if (block != null)
                    {
                        if (block.CanUnpackGroup())
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 図面上のオブジェクトを保護できるか
        /// </summary>
        /// <returns>true: 保護できる、false: 保護できない</returns>
        public override bool CanProtectGroup()
        {
            if (this.DeviceStatus == "online")
            {
                return false;
            }

            return base.CanProtectGroup();
        }

        /// <summary>
        /// 選択されたボックスブロックをインターフェース設定に追加できるか  
        /// </summary>
        /// <returns></returns>
        public virtual bool CanAddToParameterSet()
        {
            // The default is false, so this action stays disabled unless a derived drawing
            // overrides it.
            return false;
        }

        /// <summary>
        /// 選択された図形・コンポーネントをステーション監視リストに追加できるか  
        /// </summary>
        /// <returns></returns>
        public virtual bool CanAddToRemoteControlList()
        {
            // The default is false, so adding to the monitoring list stays disabled unless a
            // derived drawing overrides it.
            return false;
        }


        /// <summary>
        /// コンポーネントや配線の追加ができるか
        /// </summary>
        /// <param name="dbKeys">コンポーネント DB キー</param>
        /// <param name="isShowErrorMsg">追加できない場合にエラーメッセージを表示するか(初期値：true)</param>
        /// <returns>true: 追加できる、false: 追加できない</returns>
        public bool CanAddObjects(List<string> dbKeys, bool isShowErrorMsg = true)
        {
            // An empty key list gives false here, while CanAddComponents gives true for an empty
            // list.
            if (dbKeys.Count <= 0)
            {
                return false;
            }
            bool ret = false;
            // The result is true if any key resolves to a processor component, transmitter,
            // receiver, component block or text database. Unknown keys and other kinds are ignored
            // rather than rejected, so a list holding one unknown key and one text key gives true.
            foreach (string dbKey in dbKeys)
            {
                DBObject db = DatabaseInfo.GetSupportedObjectDatabase(dbKey);
                if (db != null)
                {
                    if (db is DBProcessorComponent)
                    {
                        ret = true;
                    }
                    else if (db is DBTransmitter)
                    {
                        ret = true;
                    }
                    else if (db is DBReceiver)
                    {
                        ret = true;
                    }
                    else if (db is DBComponentBlock)
                    {
                        ret = true;
                    }
                    else if (db is DBText)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// コンポーネントの追加ができるか
        /// </summary>
        /// <param name="names">カテゴリ名/コンポーネント名</param>
        /// <param name="isShowErrorMsg">追加できない場合にエラーメッセージを表示するか(初期値：true)</param>
        /// <returns>true: 追加できる、false: 追加できない</returns>
        public virtual bool CanAddComponents(List<string> names, bool isShowErrorMsg = true)
        {
            // なにも渡されない場合は、true
            if (names.Count <= 0)
            {
                // An empty name list needs no checks and is reported as addable.
                return true;
            }

            // コンポーネント追加上限数を超えるかをチェック
            if (0 < this.ComponentAddMaxCount)
            {
                // フリースタイルコンフィグ図面かチェック
                DeviceFreeConfigDocument fdoc = this.Document as DeviceFreeConfigDocument;
                // A ComponentAddMaxCount of zero or less turns the sheet-wide limit off. When the
                // limit is positive, the document must be a DeviceFreeConfigDocument or the add is
                // refused without a message.
                if (fdoc == null)
                {
                    return false;
                }

                // フリースタイルコンフィグ図面上のコンポーネント数を算出
                int cnt = fdoc.GetTypeMatchObjects(fdoc, typeof(ProcessorComponentNode)).Count + names.Count;
                // コンポーネント追加上限数を超える場合
                if (this.ComponentAddMaxCount < cnt)
                {
                    // The total is the ProcessorComponentNodes already on the sheet plus the
                    // requested names. With a limit of 10, 8 existing nodes and 3 names give 11,
                    // so the message gets {num} replaced by 10 and the method returns false.
                    string message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_MAX_COUNT, null);
                    message = message.Replace("{num}", this.ComponentAddMaxCount.ToString());
                    if (isShowErrorMsg)
                    {
                        // エラーメッセージを表示
                        MessageBoxController.ShowWarning(message);
                    }
                    // 配置上限数を超えるため、処理終了
                    return false;
                }
            }

            bool ret = false;
            Dictionary<ComponentTypeInfo, int> cptInfoToCnt = new Dictionary<ComponentTypeInfo, int>();
            foreach (string name in names)
            {
                // Each name must be category/shortname. Empty segments are dropped, so "cat//cpt"
                // still gives two parts, but "cpt" or "a/b/c" does not and fails the whole list
                // with no message.
                List<string> n = new List<string>(name.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries));
                if (n.Count != 2)
                {
                    return false;
                }
                string category = n[0];
                string shortname = n[1];
                // The category selects a processor component database and the short name selects a
                // type in it. An unknown category or type refuses the whole list, again with no
                // message.
                DBProcessorComponent info = DatabaseInfo.GetSupportedObjectDatabase(category) as DBProcessorComponent;
                if (info == null)
                {
                    return false;
                }
                ComponentTypeInfo cptInfo = info.GetComponentTypeInfo(shortname);
                if (cptInfo == null)
                {
                    return false;
                }

                // Requests are tallied under their ComponentTypeInfo key, so each type's limit is
                // checked against the total requested for it at once; two requests that resolve to
                // the same key give a count of 2.
                if (cptInfoToCnt.ContainsKey(cptInfo) == true)
                {
                    cptInfoToCnt[cptInfo]++;
                }
                else
                {
                    cptInfoToCnt.Add(cptInfo, 1);
                }
                // Reaching this point for any name marks the list as addable, subject to the
                // per-type limits checked next.
                ret = true;
            }

            //追加可能数チェック
            if (0 < cptInfoToCnt.Count)
            {
                string errMsg = "";
                // Every type over its limit adds one line to a combined message joined by
                // newlines, so all violations are reported together rather than only the first
                // one.
                foreach (KeyValuePair<ComponentTypeInfo, int> work in cptInfoToCnt)
                {
                    //追加可能数チェック
                    if (ObjectNumCounter.IsAddProcessorComponent(this, work.Key, work.Value) == false)
                    {
                        if (errMsg != "")
                        {
                            errMsg += "\n";
                        }
                        string message = localizer.GetMessage(localizer.TR_KEY_ADD_COMPONENT_LIMIT_NUM, null);
                        message = message.Replace("{name}", work.Key.ComponentFormName);
                        // ObjectNumCounter decides whether work.Value more of the type can be
                        // added. The message only displays the type's form name and its
                        // NumberLimit.
                        message = message.Replace("{num}", work.Key.Ditails.NumberLimit.ToString());

                        errMsg += message;
                    }
                }

                //エラーが存在する場合
                if (errMsg != "")
                {
                    // The combined warning is shown only when isShowErrorMsg is true, but any
                    // violation still returns false.
                    if (isShowErrorMsg)
                    {
                        MessageBoxController.ShowWarning(errMsg);
                    }
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// コンポーネントの貼付ができるか
        /// </summary>
        /// <param name="copyCpts">貼付元のコンポーネント</param>
        /// <param name="message">エラー時のメッセージ</param>
        /// <returns></returns>
        virtual public bool CanPasteComponent(GoCollection copyCpts, ref string message)
        {
            // The default allows every paste and leaves message unchanged; a derived drawing can
            // override it to refuse and give its reason through message.
            return true;
        }

        /// <summary>
        /// パラメータ集へコンポーネントの貼付できるか
        /// </summary>
        /// <param name="copyCpt">貼付元のコンポーネント</param>
        /// <param name="pasteCpts">パラメータ集内の既存コンポーネント</param>
        /// <param name="message">エラー時のメッセージ</param>
        /// <returns></returns>
        virtual public bool CanPasteParametersComponents(ProcessorComponentNode copyCpt, List<ProcessorComponentNode> pasteCpts, ref string message)
        {
            // The default allows every paste into a parameter set and leaves message unchanged, so
            // any restriction has to come from an override.
            return true;
        }

        #endregion


        /// <summary>
        /// ポートを起点に接続された、最初の他プロセッサコンポーネントのポートを検索する
        /// </summary>
        /// <param name="port">起点ポート</param>
        /// <returns>最初に見つかったポート（見つからなかったら、null）</returns>
        /// <remarks>
        /// フリースタイルコンフィグ図面生成時に呼び出し、左端ポートから右方向に向けて配線を辿り、プロセッサコンポーネント最初に見つかるポートを取得する
        /// <see cref="Designer.Connector.ApiDevStationProcess.ConvertFreeConfigData"/>
        /// </remarks>
        public Port SearchFromConnectedComponentPort(Port port)
        {
            // A null start port, a port outside a DesignerDocument, or a view without one gives
            // null.
            if (port == null)
            {
                return null;
            }
            // Two documents are searched. searchObjOwner holds the start port, and owner is this
            // view's document, which is used only when a receiver's transmitter is missing from
            // the start port's document.
            DesignerDocument searchObjOwner = port.Document as DesignerDocument;
            if (searchObjOwner == null)
            {
                return null;
            }
            DesignerDocument owner = this.Document as DesignerDocument;
            if (owner == null)
            {
                return null;
            }
            Port retPort = null;

            // 次に辿るポートが見つからない場合、または起点ポートに戻った場合にループを停止
            Port nextPort = null;
            // The walk moves one port at a time, and a null nextPort ends it. A
            // ProcessorComponentNode port sets retPort and leaves nextPort null, so the first
            // component port reached is the result.
            for (Port checkPort = port; checkPort != null; checkPort = nextPort)
            {
                nextPort = null;
                // Example: a receiver labelled R at port 2 jumps to left port 2 of a transmitter
                // also labelled R in the same display mode. That port's first link leads from a
                // component port, which is returned.
                if (checkPort.ParentNode is ProcessorComponentNode)
                {
                    // 左端ポートが、プロセッサコンポーネントに接続されていた場合
                    retPort = checkPort;
                }
                else if (checkPort.ParentNode is ComponentBlock)
                {
                    // On a block, a left-side port follows its first link's FromPort and a
                    // right-side port crosses into the block through GetRightInsidePort; a port
                    // without links, or with another direction, ends the walk.
                    if (checkPort.Direction == DesignerPortDirection.Left)
                    {
                        // 左端ポートが、ボックスブロックにより中継されていた場合
                        if (0 < checkPort.Links.Count())
                        {
                            nextPort = checkPort.Links.First().FromPort as Port;
                        }
                    }
                    else if (checkPort.Direction == DesignerPortDirection.Right)
                    {
                        // 左端ポートからボックスブロックに配線後、ボックスブロックから延びて
                        // いればさらに配線を辿る
                        ComponentBlock parent = checkPort.ParentNode as ComponentBlock;
                        if (parent != null)
                        {
                            nextPort = parent.GetRightInsidePort(checkPort);
                        }
                    }
                }
                else if (checkPort.ParentNode is ComponentBlockInterface)
                {
                    // Interface ports mirror the block case: the left side follows its first link,
                    // and the right side crosses to the parent block's port given by
                    // GetLeftOutsidePort.
                    if (checkPort.Direction == DesignerPortDirection.Left)
                    {
                        // 左端ポートが、ボックスブロックのインターフェースにより中継されていた場合
                        if (0 < checkPort.Links.Count())
                        {
                            nextPort = checkPort.Links.First().FromPort as Port;
                        }
                    }
                    else if (checkPort.Direction == DesignerPortDirection.Right)
                    {
                        // 左端ポートからボックスブロックのインターフェースに配線後、インターフェースから延びて
                        // いればさらに配線を辿る
                        ComponentBlock parent = (checkPort.ParentNode as ComponentBlockInterface).Parent as ComponentBlock;
                        if (parent != null)
                        {
                            nextPort = parent.GetLeftOutsidePort(checkPort);
                        }
                    }
                }
                else if (checkPort.ParentNode is Transmitter)
                {
                    // 左端ポートが発信機により発信されていた場合
                    if (0 < checkPort.Links.Count())
                    {
                        // A transmitter port keeps walking through the FromPort of its first link,
                        // and ends the walk if it has no link.
                        nextPort = checkPort.Links.First().FromPort as Port;
                    }
                }
                else if (checkPort.ParentNode is Receiver)
                {
                    // 左端ポートが受信機で受信されていた場合
                    // それぞれ左の端子に対応する発信機の端子を検索する
                    Receiver receiver = checkPort.ParentNode as Receiver;
                    // A receiver has no wire to follow, so the walk jumps to a transmitter with
                    // the same display mode and label and takes its left port with the receiver
                    // port's number; the first match stops the scan.
                    foreach (var item in searchObjOwner.GetTypeMatchObjects(searchObjOwner, typeof(Transmitter)))
                    {
                        Transmitter transmitter = item as Transmitter;

                        //表示モード・名称が同一のものか
                        if (transmitter != null &&
                            receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                            receiver.ObjectLabel == transmitter.ObjectLabel)
                        {
                            Port objPort = transmitter.GetLeftPort(checkPort.No) as Port;
                            if (objPort != null)
                            {
                                // 見つかった
                                nextPort = objPort;
                                break;
                            }
                        }
                    }
                    // This view's document is searched the same way only when the start port's
                    // document has no matching transmitter port.
                    if (nextPort == null)
                    {
                        // 左端ポートに対応する発信機の端子が現在の図面から見つからない場合は、配線表示のみの図面から検索する
                        foreach (var item in owner.GetTypeMatchObjects(owner, typeof(Transmitter)))
                        {
                            Transmitter transmitter = item as Transmitter;

                            //表示モード・名称が同一のものか
                            if (transmitter != null &&
                                receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                                receiver.ObjectLabel == transmitter.ObjectLabel)
                            {
                                Port objPort = transmitter.GetLeftPort(checkPort.No) as Port;
                                if (objPort != null)
                                {
                                    // 見つかった
                                    nextPort = objPort;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The walk stops when the next hop would be the start port again, so a chain that
                // leads back to where it began does not repeat.
                if (port == nextPort)
                {
                    // 起点ポートに戻ったため、ループ停止
                    break;
                }
            }

            // The result is null when the walk ended on an unhandled kind of node or on a port
            // with nothing to follow before any component port was reached.
            return retPort;
        }

        /// <summary>
        /// ポートを起点に他プロセッサコンポーネントのすべてのポートを検索する
        /// </summary>
        /// <param name="port">起点ポート</param>
        /// <returns>見つかったポート（見つからなかったら、空リスト）</returns>
        /// <remarks>
        /// フリースタイルコンフィグ図面生成時に呼び出す
        /// プロセッサコンポーネントの先にプロセッサコンポーネントがいる場合、すべてのポートが有力候補となる
        /// </remarks>
        public List<Port> SearchToConnectedComponentPort(Port port)
        {
            // A null start port, or either document not being a DesignerDocument, gives null
            // rather than an empty list.
            if (port == null)
            {
                return null;
            }
            DesignerDocument searchObjOwner = port.Document as DesignerDocument;
            if (searchObjOwner == null)
            {
                return null;
            }
            DesignerDocument owner = this.Document as DesignerDocument;
            if (owner == null)
            {
                return null;
            }
            List<Port> retPorts = new List<Port>();
            List<Port> checkPorts = new List<Port>();
            checkPorts.Add(port);
            // The search is breadth-first. checkPorts holds the current level and nextCheckPorts
            // the ports reached from it, so every branch is followed and every component port
            // reached is collected; a port reached along two paths is added twice.
            while (0 < checkPorts.Count)
            {
                List<Port> nextCheckPorts = new List<Port>();
                foreach (Port checkPort in checkPorts)
                {
                    // A component port is an end point: it is recorded and nothing further is
                    // queued from it.
                    if (checkPort.ParentNode is ProcessorComponentNode)
                    {
                        //最終的にプロセッサコンポーネントに接続されていた場合
                        retPorts.Add(checkPort);
                    }
                    else if (checkPort.ParentNode is ComponentBlock)
                    {
                        // A block's left port steps inward through GetLeftInsidePort. A right port
                        // fans out to the ToPort of every link, which is how one output reaches
                        // several components.
                        if (checkPort.Direction == DesignerPortDirection.Left)
                        {
                            //ボックスブロックにより中継されていた場合
                            ComponentBlock parent = checkPort.ParentNode as ComponentBlock;
                            if (parent != null)
                            {
                                nextCheckPorts.Add(parent.GetLeftInsidePort(checkPort));
                            }
                        }
                        else if (checkPort.Direction == DesignerPortDirection.Right)
                        {
                            //ボックスブロックから延びている場合は、配線を検索していく
                            foreach (IGoLink item in checkPort.Links)
                            {
                                Port toPort = item.ToPort as Port;
                                if (toPort != null)
                                {
                                    nextCheckPorts.Add(toPort);
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is ComponentBlockInterface)
                    {
                        // An interface's left port steps out to the parent block's port from
                        // GetRightOutsidePort, and an interface's right port fans out over all its
                        // links.
                        if (checkPort.Direction == DesignerPortDirection.Left)
                        {
                            //ボックスブロックのインターフェースにより中継されていた場合
                            ComponentBlock parent = (checkPort.ParentNode as ComponentBlockInterface).Parent as ComponentBlock;
                            if (parent != null)
                            {
                                nextCheckPorts.Add(parent.GetRightOutsidePort(checkPort));
                            }
                        }
                        else if (checkPort.Direction == DesignerPortDirection.Right)
                        {
                            //ボックスブロックのインターフェースから延びている場合は、配線を検索していく
                            foreach (IGoLink item in checkPort.Links)
                            {
                                Port toPort = item.ToPort as Port;
                                if (toPort != null)
                                {
                                    nextCheckPorts.Add(toPort);
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is Transmitter)
                    {
                        Transmitter transmitter = checkPort.ParentNode as Transmitter;
                        //発信機により発信されていた場合
                        foreach (var item in searchObjOwner.GetTypeMatchObjects(searchObjOwner, typeof(Receiver)))
                        {
                            Receiver receiver = item as Receiver;
                            //表示モード・名称が同一のものか
                            if (receiver != null &&
                                receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                                receiver.ObjectLabel == transmitter.ObjectLabel)
                            {
                                Port objPort = receiver.GetRightPort(checkPort.No) as Port;
                                // それぞれ左の端子に対応する発信機の端子を検索する
                                if (objPort != null)
                                {
                                    // 見つかった
                                    nextCheckPorts.Add(objPort);
                                }
                            }
                        }
                        // 発信機の端子から受信機の端子を探しだせない場合は、配線表示のみの図面から検索する
                        if (0 >= nextCheckPorts.Count)
                        {
                            // This fallback runs only while nextCheckPorts is still empty, and
                            // that list counts ports queued for this whole level, not only for
                            // this transmitter.
                            foreach (var item in owner.GetTypeMatchObjects(owner, typeof(Receiver)))
                            {
                                Receiver receiver = item as Receiver;
                                //表示モード・名称が同一のものか
                                if (receiver != null &&
                                    receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                                    receiver.ObjectLabel == transmitter.ObjectLabel)
                                {
                                    Port objPort = receiver.GetRightPort(checkPort.No) as Port;
                                    // それぞれ左の端子に対応する発信機の端子を検索する
                                    if (objPort != null)
                                    {
                                        // 見つかった
                                        nextCheckPorts.Add(objPort);
                                    }
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is Receiver)
                    {
                        //受信機で受信されていた場合は、配線を検索していく
                        foreach (IGoLink item in checkPort.Links)
                        {
                            // Receiver ports continue downstream through the ToPort of every link.
                            Port toPort = item.ToPort as Port;
                            if (toPort != null)
                            {
                                nextCheckPorts.Add(toPort);
                            }
                        }
                    }
                    else
                    {
                        // どれにも該当しない場合は、ここで終了
                        break;
                    }
                }
                // The loop ends when a level queues nothing. A port whose parent is of an
                // unhandled kind stops the scan of the rest of its level, but ports queued before
                // it are still checked on the next pass.
                checkPorts = nextCheckPorts;
            }
            return retPorts;
        }

        /// <summary>
        /// ポートを起点に接続された、最初の他プロセッサコンポーネントの配線を検索する
        /// </summary>
        /// <param name="port">起点ポート</param>
        /// <returns>最初に見つかった配線（見つからなかったら、空リスト）</returns>
        /// <remarks>フリースタイルコンフィグ図面生成時に呼び出す</remarks>
        public List<Link> SearchFromConnectedComponentLink(Port port)
        {
            // Bad input gives null as in the port searches. Otherwise the result is the list of
            // links crossed on the way upstream, ordered from the start port outward.
            if (port == null)
            {
                return null;
            }
            DesignerDocument searchObjOwner = port.Document as DesignerDocument;
            if (searchObjOwner == null)
            {
                return null;
            }
            List<Link> retLinks = new List<Link>();

            // 次に辿るポートが見つからない場合にループを停止
            Port nextPort = null;
            // Follows the same path as SearchFromConnectedComponentPort but records the first link
            // each time a link is followed. Block and interface crossings and the
            // receiver-to-transmitter jump add no link, and the walk ends on a component port, an
            // unhandled kind, or when no next port is found.
            for (Port checkPort = port; checkPort != null; checkPort = nextPort)
            {
                nextPort = null;
                if (checkPort.ParentNode is ProcessorComponentNode)
                {
                    //最終的にプロセッサコンポーネントに接続されていた場合は、終了
                    break;
                }
                else if (checkPort.ParentNode is ComponentBlock)
                {
                    if (checkPort.Direction == DesignerPortDirection.Left)
                    {
                        //ボックスブロックにより中継されていた場合
                        if (0 < checkPort.Links.Count())
                        {
                            nextPort = checkPort.Links.First().FromPort as Port;
                            //配線を追加
                            retLinks.Add(checkPort.Links.First() as Link);
                        }
                    }
                    else if (checkPort.Direction == DesignerPortDirection.Right)
                    {
                        //ボックスブロックから延びている場合は、配線を検索していく
                        ComponentBlock parent = checkPort.ParentNode as ComponentBlock;
                        if (parent != null)
                        {
                            nextPort = parent.GetRightInsidePort(checkPort);
                        }
                    }
                }
                else if (checkPort.ParentNode is ComponentBlockInterface)
                {
                    if (checkPort.Direction == DesignerPortDirection.Left)
                    {
                        //ボックスブロックのインターフェースにより中継されていた場合
                        if (0 < checkPort.Links.Count())
                        {
                            nextPort = checkPort.Links.First().FromPort as Port;
                            //配線を追加
                            retLinks.Add(checkPort.Links.First() as Link);
                        }
                    }
                    else if (checkPort.Direction == DesignerPortDirection.Right)
                    {
                        //ボックスブロックのインターフェースから延びている場合は、配線を検索していく
                        ComponentBlock parent = (checkPort.ParentNode as ComponentBlockInterface).Parent as ComponentBlock;
                        if (parent != null)
                        {
                            nextPort = parent.GetLeftOutsidePort(checkPort);
                        }
                    }
                }
                else if (checkPort.ParentNode is Transmitter)
                {
                    //発信機により発信されていた場合
                    if (0 < checkPort.Links.Count())
                    {
                        nextPort = checkPort.Links.First().FromPort as Port;
                        //配線を追加
                        retLinks.Add(checkPort.Links.First() as Link);
                    }
                }
                else if (checkPort.ParentNode is Receiver)
                {
                    //受信機で受信されていた場合は、配線を検索していく
                    Receiver receiver = checkPort.ParentNode as Receiver;
                    // Only the start port's document is searched for the matching transmitter
                    // here, and the first transmitter left port found is used.
                    foreach (var item in searchObjOwner.GetTypeMatchObjects(searchObjOwner, typeof(Transmitter)))
                    {
                        Transmitter transmitter = item as Transmitter;
                        //表示モード・名称が同一のものか
                        if (transmitter != null &&
                            receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                            receiver.ObjectLabel == transmitter.ObjectLabel)
                        {
                            Port objPort = transmitter.GetLeftPort(checkPort.No) as Port;
                            // それぞれ左の端子に対応する発信機の端子を検索する
                            if (objPort != null)
                            {
                                nextPort = objPort;
                                break;
                            }
                        }
                    }
                }
            }

            // Example: receiver, then transmitter, then one link from a component gives a single
            // link, while a start port that sits directly on a component gives an empty list.
            return retLinks;
        }

        /// <summary>
        /// ポートを起点に他プロセッサコンポーネントのすべての配線を検索する
        /// </summary>
        /// <param name="port">起点ポート</param>
        /// <returns>見つかった配線（見つからなかったら、空リスト）</returns>
        /// <remarks>フリースタイルコンフィグ図面生成時に呼び出す</remarks>
        public List<Link> SearchToConnectedComponentLink(Port port)
        {
            // Bad input gives null. Otherwise the result is every link crossed downstream,
            // gathered level by level.
            if (port == null)
            {
                return null;
            }
            DesignerDocument searchObjOwner = port.Document as DesignerDocument;
            if (searchObjOwner == null)
            {
                return null;
            }
            List<Link> retLinks = new List<Link>();

            List<Port> retPorts = new List<Port>();
            List<Port> checkPorts = new List<Port>();
            checkPorts.Add(port);
            // Uses the same breadth-first expansion as SearchToConnectedComponentPort, but each
            // link followed from a right-side block or interface port or from a receiver is added
            // to retLinks when its ToPort is a Port.
            while (0 < checkPorts.Count)
            {
                List<Port> nextCheckPorts = new List<Port>();
                foreach (Port checkPort in checkPorts)
                {
                    // The continue ends only this port's path, so ports later in this level are
                    // still processed. Ports already queued into nextCheckPorts are still
                    // visited on the next pass.
                    if (checkPort.ParentNode is ProcessorComponentNode)
                    {
                        //最終的にプロセッサコンポーネントに接続されていた場合
                        retPorts.Add(checkPort);

                        //終了
                        continue;
                    }
                    else if (checkPort.ParentNode is ComponentBlock)
                    {
                        if (checkPort.Direction == DesignerPortDirection.Left)
                        {
                            //ボックスブロックにより中継されていた場合
                            ComponentBlock parent = checkPort.ParentNode as ComponentBlock;
                            if (parent != null)
                            {
                                // Crossing into or out of a block queues a port to check but adds
                                // no link, because no wire is crossed.
                                nextCheckPorts.Add(parent.GetLeftInsidePort(checkPort));
                            }
                        }
                        else if (checkPort.Direction == DesignerPortDirection.Right)
                        {
                            //ボックスブロック
                            foreach (IGoLink item in checkPort.Links)
                            {
                                Link link = item as Link;
                                Port toPort = link.ToPort as Port;
                                if (toPort != null)
                                {
                                    nextCheckPorts.Add(toPort);
                                    // The link is recorded together with its destination, so
                                    // retLinks grows in the same order the ports are queued.
                                    retLinks.Add(link);
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is ComponentBlockInterface)
                    {
                        if (checkPort.Direction == DesignerPortDirection.Left)
                        {
                            //ボックスブロックのインターフェースにより中継されていた場合
                            ComponentBlock parent = (checkPort.ParentNode as ComponentBlockInterface).Parent as ComponentBlock;
                            if (parent != null)
                            {
                                nextCheckPorts.Add(parent.GetRightOutsidePort(checkPort));
                            }
                        }
                        else if (checkPort.Direction == DesignerPortDirection.Right)
                        {
                            //ボックスブロックのインターフェースから延びている場合は、配線を検索していく
                            foreach (IGoLink item in checkPort.Links)
                            {
                                Link link = item as Link;
                                Port toPort = link.ToPort as Port;
                                if (toPort != null)
                                {
                                    nextCheckPorts.Add(toPort);
                                    retLinks.Add(link);
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is Transmitter)
                    {
                        //発信機により発信されていた場合
                        Transmitter transmitter = checkPort.ParentNode as Transmitter;
                        // The transmitter jump queues every matching receiver port in the start
                        // port's document only, and adds no link.
                        foreach (var item in searchObjOwner.GetTypeMatchObjects(searchObjOwner, typeof(Receiver)))
                        {
                            Receiver receiver = item as Receiver;
                            //表示モード・名称が同一のものか
                            if (receiver != null &&
                                receiver.ObjectDispMode == transmitter.ObjectDispMode &&
                                receiver.ObjectLabel == transmitter.ObjectLabel)
                            {
                                Port objPort = receiver.GetRightPort(checkPort.No) as Port;
                                if (objPort != null)
                                {
                                    // 見つかった
                                    nextCheckPorts.Add(objPort);
                                }
                            }
                        }
                    }
                    else if (checkPort.ParentNode is Receiver)
                    {
                        //受信機で受信されていた場合
                        foreach (IGoLink item in checkPort.Links)
                        {
                            Link link = item as Link;
                            Port toPort = link.ToPort as Port;
                            if (toPort != null)
                            {
                                nextCheckPorts.Add(toPort);
                                retLinks.Add(link);
                            }
                        }
                    }
                    else
                    {
                        // どれにも該当しない場合は、ここで終了
                        break;
                    }
                }
                // The walk ends when a level queues nothing. A port of an unhandled kind breaks
                // out of the current level early, keeping what was queued before it.
                checkPorts = nextCheckPorts;
            }

            // A link reached along more than one path appears once for each path.
            return retLinks;
        }
    }
}
