/*
 * Part of a diagram view for a free-configuration device sheet. It applies server replies that add
 * or relabel Transmitter and Receiver nodes, packs component data for paste, and finds
 * ProcessorComponentNode objects by component address. It also gathers component properties and
 * port links for the server to compile parameters. Property edits arrive through SetObjectInfo,
 * which sends form, type, card and label commands to helpers; these check the edit against
 * Selection.Primary and then pass a rebuilt key and value list to the sequencer. Methods that
 * change the diagram open a transaction first and end it with FinishTransaction on success or
 * AbortTransaction otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Database;
using Designer.Sequence;

namespace Designer.Diagram
{
    /// <summary>
    /// デバイスフリーコンフィグ
    /// </summary>
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        #region /* Command */
        /// <summary>
        /// サーバからの応答：トランスミッタ／レシーバの追加およびポートのリンク
        /// </summary>
        public bool ReplyAddTransmitterReceiverLink(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Null inputs fail at once: nothing is touched and no transaction is opened.
            if((null == vals) ||
                (null == key)) {
                return false;
            }

            // The result code is checked before the key is read. 0x80000000 returns false and
            // 0x00000001 returns true, both without changing the diagram; any other code falls
            // through and the reply is applied.
            if(0x80000000 == resultCode) {
                return false;
            }
            else if(0x00000001 == resultCode) {
                return true;
            }

            // A key marked undoredo is accepted without creating a node, so replaying history does
            // not add a second Transmitter or Receiver.
            if(key.ContainsKey("undoredo")) {
                return true;
            }

            // All five entries must be present before anything is built. parent_obj is optional
            // and is read separately below.
            if((!key.ContainsKey("cursor_point")) ||
                (!key.ContainsKey("object_db_key")) ||
                (!key.ContainsKey("object_type_name")) ||
                (!key.ContainsKey("object_label")) ||
                (!key.ContainsKey("objs"))) {
                return false;
            }
            
            PointF curAbsolutePoint = new PointF();
            // The cursor position arrives as a string and is parsed into a PointF, with the new
            // empty point passed as the starting value.
            curAbsolutePoint = DesignerPoint.SimpleStringParse(curAbsolutePoint, key["cursor_point"].ToString());

            string objDatabaseKey = key["object_db_key"].ToString();
            string objTypeName = key["object_type_name"].ToString();
            string objLabel = key["object_label"].ToString();
            // objs must be a List<Port>. Any other type gives null, and the reply is refused below
            // before the transaction starts.
            List<Port> objPorts = key["objs"] as List<Port>;

            DesignerGroup objParentGroup = null;
            if(key.ContainsKey("parent_obj")) {
                objParentGroup = key["parent_obj"] as DesignerGroup;
            }

            if(null == objPorts) {
                return false;
            }

            bool result = true;

            // トランザクションを開始
            StartTransaction();

            // 追加
            GoObject obj = null;
            // The database key picks the node class, and each new node gets this sheet's display
            // mode and a fresh GUID through Initialize. An unknown key sets result to false, which
            // leads to AbortTransaction and nothing is added.
            if(objDatabaseKey == Transmitter.DatabaseKey) {
                Transmitter transmitter = new Transmitter(GetObjectDispMode(), objTypeName, objLabel);
                transmitter.Initialize(Designer.Common.GuidCreator.NewGuid());
                obj = transmitter;
            }
            else if(objDatabaseKey == Receiver.DatabaseKey) {
                Receiver receiver = new Receiver(GetObjectDispMode(), objTypeName, objLabel);
                receiver.Initialize(Designer.Common.GuidCreator.NewGuid());
                obj = receiver;
            }
            else {
                result = false;
            }

            if(true == result) {
                if(null != obj) {
                    // The node is placed at the parsed cursor point before it is added, either
                    // directly to the document or into the parent group when one was given.
                    obj.Location = curAbsolutePoint;

                    if(null == objParentGroup) {
                        // ドキュメントに直接追加
                        Document.Add(obj);
                    }
                    else {
                        // グループに追加
                        objParentGroup.AddInObjects(new GoCollection { obj } , this);
                    }

                    // Links are made in list order, using a slot index that advances only when
                    // both the source port and the slot port are non-null. For example, with ports
                    // A, null, B, port A takes slot 0 and port B takes slot 1. A null slot port
                    // leaves the index where it is, so the next source port tries the same slot.
                    if(obj is Transmitter) {
                        // リンク接続
                        Transmitter transmitter = obj as Transmitter;
                        int linkDestNo = 0;
                        foreach(Port objPort in objPorts) {
                            Port linkDestPort = transmitter.GetLeftPort(linkDestNo) as Port;
                            if((null != objPort) &&
                                (null != linkDestPort)) {
                                // For a Transmitter, the existing port is the link source and the
                                // new node's left port is the destination.
                                DoNewLink(objPort, linkDestPort);
                                linkDestNo++;
                            }
                        }
                    }
                    else if(obj is Receiver) {
                        // リンク接続
                        Receiver receiver = obj as Receiver;
                        int linkDestNo = 0;
                        foreach(Port objPort in objPorts) {
                            Port linkDestPort = receiver.GetRightPort(linkDestNo) as Port;
                            if((null != objPort) &&
                                (null != linkDestPort)) {
                                // The direction is reversed for a Receiver: the new node's right
                                // port is the source and the existing port is the destination.
                                DoNewLink(linkDestPort, objPort);
                                linkDestNo++;
                            }
                        }
                    }

                    // The new node is selected after all of its links exist.
                    SelectObject(obj, false);
                }
            }
            
            if(true == result) {
                // The original key and vals are packed into the change notice under the undo keys.
                // The notice is raised only when a node was created.
                Dictionary<string, object> dataInfo = new Dictionary<string, object>();
                dataInfo.Add(DesignerDocument.UNDO_DATA_KEY, key);
                dataInfo.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged((int)DesignerDocument.ModifyHint.NotifyExecuteCommand, (int)CommandDef.Command_List.cmd_reply_add_to_tr_rx_and_link, this, 0, null, RectangleF.Empty, 0, dataInfo, RectangleF.Empty);
            }
            
            // The node creation and all its links are committed or rolled back together as one
            // transaction.
            if(true == result) {
                // トランザクションを終了
                FinishTransaction("Add to Transmitter Or Receiver And Link");
            }
            else {
                // トランザクションを中止
                AbortTransaction();
            }
            // Once the inputs pass validation, the method returns true whether the transaction was
            // committed or aborted. The result flag only decides between commit and abort.
            return true;
        }

        /// <summary>
        /// サーバからの応答：トランスミッタ／レシーバーのラベル変更
        /// </summary>
        public bool ReplyEditTransmitterReceiverLabel(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // The guards match the add reply: null inputs and the two special result codes return
            // before any change, and an undoredo key is accepted without relabeling.
            if((null == vals) ||
                (null == key)) {
                return false;
            }

            if(0x80000000 == resultCode) {
                return false;
            }
            else if(0x00000001 == resultCode) {
                return true;
            }

            if(key.ContainsKey("undoredo")) {
                return true;
            }

            // Both objs and the new label are required. The whole key is later passed to SetLabel,
            // wrapped in a one-element list.
            if((!key.ContainsKey("objs")) ||
                (!key.ContainsKey("object_label"))) {
                return false;
            }

            // objs is read as a GoCollection. Entries that are neither a Transmitter nor a
            // Receiver are passed over.
            GoCollection objs = key["objs"] as GoCollection;
            string setValue = key["object_label"].ToString();

            bool result = true;

            // トランザクションを開始
            StartTransaction();

            foreach(GoObject obj in objs) {
                // isPrime tells SetLabel whether this object is the selection's primary object.
                bool isPrime = (Selection.Primary == obj);
                if (obj is Transmitter)
                {
                    result = (obj as Transmitter).SetLabel(new List<Dictionary<string, object>> { key }, isPrime);
                }
                else if (obj is Receiver)
                {
                    result = (obj as Receiver).SetLabel(new List<Dictionary<string, object>> { key }, isPrime);
                }
            }

            // result holds the value returned for the last Transmitter or Receiver handled. It
            // stays true when objs contains none of them.
            if (true == result)
            {
                Dictionary<string, object> dataInfo = new Dictionary<string, object>();
                dataInfo.Add(DesignerDocument.UNDO_DATA_KEY, key);
                dataInfo.Add(DesignerDocument.UNDO_DATA_VALS, vals);
                Document.RaiseChanged((int)DesignerDocument.ModifyHint.NotifyExecuteCommand, (int)CommandDef.Command_List.cmd_reply_add_to_tr_rx_and_link, this, 0, null, RectangleF.Empty, 0, dataInfo, RectangleF.Empty);
            }

            if(true == result) {
                // トランザクションを終了
                FinishTransaction("edit transmitter receiver label");
            }
            else {
                // トランザクションを中止
                AbortTransaction();
            }
            // As in the add reply, true is returned after validation whether the transaction was
            // committed or aborted.
            return true;
        }
        #endregion /* Command */

        #region /* Clipboard の制御 */
        /// <summary>
        /// 指定の "ProcessorComponentNode" を Paste 情報に追加
        /// </summary>
        private bool GetPasteValForComponent(
            ref List<Dictionary<string, object>> addObjVals
            , GoObject obj
            , List<Dictionary<string, object>> vals
            )
        {
            // 変換可能な "ProcessorComponentNode" 以外で false
            ProcessorComponentNode pcomNode = obj as ProcessorComponentNode;
            // Objects other than a ProcessorComponentNode leave addObjVals unchanged and return
            // false.
            if(null == pcomNode) {
                return false;
            }

            // One dictionary is appended to the caller's list for this component. It carries the
            // component's address, label and type name, the type's add name, and this sheet's and
            // device's IDs.
            Dictionary<string, object> addObjVal = new Dictionary<string, object>();
            DBProcessorComponent dbComponent = pcomNode.DatabaseInfo as DBProcessorComponent;
            // The type info is looked up by the node's current type name, and its ComponentAddName
            // is sent as cptName.
            ComponentTypeInfo componentType = dbComponent.GetComponentTypeInfo(pcomNode.ComponentTypeName);

            addObjVal.Add("object_type", "component");
            addObjVal.Add("object_db_key", dbComponent.DatabaseKey);
            addObjVal.Add("dev_uniq_id", DeviceUID);
            addObjVal.Add("prmAddr", pcomNode.ComponentAddress);
            addObjVal.Add("object_label", pcomNode.ComponentLabel);
            addObjVal.Add("object_type_name", pcomNode.ComponentTypeName);
            addObjVal.Add("cptName", componentType.ComponentAddName);
            addObjVal.Add("sheet_uniq_id", UniqueID);
            addObjVals.Add(addObjVal);
            return true;
        }
        #endregion /* Clipboard の制御 */

        #region /* 他プロパティの取得 */
        /// <summary>
        /// 通知用付加情報の取得
        /// </summary>
        public override Dictionary<string, object> GetNotifyInfo()
        {
            // Only a DeviceFreeConfigDocument can supply the block lock fields, so any other
            // document gives null rather than the base info.
            DeviceFreeConfigDocument doc = Document as DeviceFreeConfigDocument;
            if(null == doc) {
                return null;
            }
            // The base dictionary is extended with the document's block lock status and pin code.
            // Dictionary.Add throws if the base info already holds either key.
            Dictionary<string, object> notifyInfo = base.GetNotifyInfo();
            notifyInfo.Add("devsheet_cblock_protect", doc.BlockLockStatus);
            notifyInfo.Add("devsheet_cblock_passward", doc.BlockPinCode);
            return notifyInfo;
        }

        /// <summary>
        /// オブジェクト表示モードを取得
        /// </summary>
        public override string GetObjectDispMode()
        {
            // This sheet always reports the audio display mode. That is the same literal
            // GetComponentInfo and GetComponentLinks compare against when they prefer a node.
            return "audio";
        }

        /// <summary>
        /// 次のコンポーネントアドレスを取得
        /// </summary>
        public virtual string GetNextComponentAddress()
        {
            // A negative ID from GetNextComponentID gives an empty address. Otherwise the ID is
            // stored through SetLastComponentID before it is converted.
            int id = GetNextComponentID();
            if(0 > id) {
                return "";
            }

            SetLastComponentID(id);
            // The ID is turned into text and mapped through GetComponentAddress, which subclasses
            // may override. The base mapping returns it unchanged, so ID 7 gives the address "7".
            return GetComponentAddress(id.ToString());
        }

        /// <summary>
        /// IDからアドレスを取得
        /// </summary>
        public virtual string GetComponentAddress(string componentID) {
            // By default this is an identity mapping, and GetComponentID is its inverse. An
            // override of either one must stay consistent with the other.
            return componentID;
        }

        /// <summary>
        /// アドレスからIDを取得
        /// </summary>
        public virtual string GetComponentID(string componentAddress) {
            return componentAddress;
        }

        /// <summary>
        /// アドレスからプロセッサコンポーネントを取得
        /// </summary>
        public virtual ProcessorComponentNode GetConponent(string componentAddress) {
            // Scans every ProcessorComponentNode the document reports and returns the first whose
            // address matches exactly. Returns null when none matches or when the document is not
            // a DesignerDocument.
            DesignerDocument doc = Document as DesignerDocument;
            if(null == doc) {
                return null;
            }
            foreach(GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode))) {
                ProcessorComponentNode node = obj as ProcessorComponentNode;
                if((null != node) &&
                    (node.ComponentAddress == componentAddress)) {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// アドレスからプロセッサコンポーネントのリストを取得
        /// </summary>
        public virtual List<ProcessorComponentNode> GetConponentList(List<string> componentAddressList) {
            // The result follows the document's order, not the order of componentAddressList. An
            // address listed twice still yields each node once, while several nodes sharing one
            // address are all returned. A non-DesignerDocument gives an empty list.
            List<ProcessorComponentNode> list = new List<ProcessorComponentNode>();
            DesignerDocument doc = Document as DesignerDocument;
            if(null == doc) {
                return list;
            }
            foreach(GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode))) {
                ProcessorComponentNode node = obj as ProcessorComponentNode;
                if((null != node) &&
                    (componentAddressList.Contains(node.ComponentAddress))) {
                    list.Add(node);
                }
            }
            return list;
        }

        /// <summary>
        /// プロセッサコンポーネント情報の取得
        /// <para>
        /// サーバで処理パラメータのコンパイルを行うために、デバイスコンフィグ内で持っている情報の一つを参照する。
        /// 参照する情報は任意で良いので、特解な理由がなければプロパティが表示さているプロセッサコンポーネントの情報とする。
        /// 他のビューのキャンバスでプロパティが表示されているプロセッサコンポーネントの情報を参照することで、
        /// プロパティが表示されている以外のプロセッサコンポーネントからパラメータをコンパイルする時にエラーをだす可能性がある。
        /// そのためDeviceFreeConfigDrawViewのみプロパティが表示されているプロセッサコンポーネントを優先して参照する。
        /// </para>
        /// </summary>
        public virtual bool GetComponentInfo(Dictionary<string, object> key , List<Dictionary<string, object>> vals) {
            // Fails on null inputs or when the key has no cpt_address. On success exactly one
            // dictionary is appended to vals.
            if((null == key) ||
                (null == vals)) {
                return false;
            }

            if(!key.ContainsKey("cpt_address")) {
                return false;
            }

            ProcessorComponentNode targetNode = null;
            // cpt_address is read with "as string", so a value that is not a string becomes null
            // and matches only nodes whose address is null.
            string targetCptAddr = key["cpt_address"] as string;

            DesignerDocument doc = Document as DesignerDocument;
            if(null == doc) {
                return false;
            }
            // 表示中のプロセッサコンポーネントを参照
            foreach(GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode))) {
                ProcessorComponentNode node = obj as ProcessorComponentNode;
                if(null == node) {
                    continue;
                }

                if(node.ComponentAddress != targetCptAddr) {
                    continue;
                }

                if(node.ObjectDispMode != "audio") {
                    continue;
                }

                targetNode = node;
                break;
            }

            // Only when no audio node matches does the second pass take the first node at the
            // address in any display mode.
            if(null == targetNode){
                // 指定デバイス表示モード以外のプロセッサコンポーネントを参照
                foreach(GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode))) {
                    ProcessorComponentNode node = obj as ProcessorComponentNode;
                    if(null == node) {
                        continue;
                    }

                    if(node.ComponentAddress != targetCptAddr) {
                        continue;
                    }

                    targetNode = node;
                    break;
                }
            }

            if(null == targetNode){
                return false;
            }

            List<Dictionary<string , object>> compInfos = new List<Dictionary<string , object>>();
            // GetProperties fills a list, and only its first entry is used. An empty list counts
            // as failure.
            if(!targetNode.GetProperties(ref compInfos)) {
                return false;
            }

            if(0 == compInfos.Count) {
                return false;
            }

            Dictionary<string , object> compInfo = compInfos.First();

            // GetNotifyKey receives that same dictionary by ref and must succeed before the
            // dictionary is appended to vals.
            if(!targetNode.GetNotifyKey(ref compInfo)) {
                return false;
            }

            vals.Add(compInfo);

            return true;
        }

        /// <summary>
        /// プロセッサコンポーネントに接続している情報の取得
        /// <para>
        /// サーバで処理パラメータのコンパイルを行うために、デバイスコンフィグ内で持っている情報の一つを参照する。
        /// 参照する情報は任意で良いので、特解な理由がなければプロパティが表示さているプロセッサコンポーネントの接続情報とする。
        /// 他のビューのキャンバスでプロパティが表示されているプロセッサコンポーネントの接続情報を参照することで、
        /// プロパティが表示されている以外のプロセッサコンポーネントからパラメータをコンパイルする時にエラーをだす可能性がある。
        /// そのためDeviceFreeConfigDrawViewのみプロパティが表示されているプロセッサコンポーネントを優先して参照する。
        /// </para>
        /// </summary>
        public virtual bool GetComponentLinks(Dictionary<string, object> key , List<Dictionary<string, object>> vals)
        {
            // Appends one dictionary per link found. Each holds link_from_info and link_to_info,
            // and each of those holds cpt_address, port_no and prmAddr. Returns true even when no
            // link is found.
            if((null == key) ||
                (null == vals)) {
                return false;
            }

            if(!key.ContainsKey("cpt_address")) {
                return false;
            }

            ProcessorComponentNode targetNode = null;
            string targetCptAddr = key["cpt_address"] as string;

            DesignerDocument doc = Document as DesignerDocument;
            if(null == doc) {
                return false;
            }
            // 表示中のプロセッサコンポーネントを参照
            foreach(GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode))) {
                ProcessorComponentNode node = obj as ProcessorComponentNode;
                if(null == node) {
                    continue;
                }

                if(node.ComponentAddress != targetCptAddr) {
                    continue;
                }

                if(node.ObjectDispMode != "audio") {
                    continue;
                }

                targetNode = node;
                break;
            }

            if(null == targetNode){
                return false;
            }

            // ポートからリンク情報を取得
            // ---左側ポート
            for(int i = 0; i < targetNode.LeftPortsCount; i++) {
                Port port = targetNode.GetLeftPort(i) as Port;
                if((null != port) &&
                    (0 < port.LinksCount)) {

                    //2局設定が無い場合はNULL
                    Port linkto_port = SearchFromConnectedComponentPort(port.Links.First().FromPort as Port);
                    if(null != linkto_port) {
                        ProcessorComponentNode parentNode = linkto_port.ParentNode as ProcessorComponentNode;
                        if(null != parentNode) {
                            Dictionary<string , object> mlptLinkInfo = new Dictionary<string , object>();

                            // 接続元情報
                            string fromPrmAddr = string.Empty;
                            // prmAddr joins the component address and the port's first monitor
                            // parameter with a slash. For example, address 3 and parameter out1
                            // give 3/out1. A port with no monitor parameters sends an empty
                            // string.
                            if(0 < linkto_port.MonitorParameters.Count) {
                                fromPrmAddr = parentNode.ComponentAddress + "/" + linkto_port.MonitorParameters.First();
                            }
                            Dictionary<string , object> fromInfo = new Dictionary<string , object>();
                            fromInfo.Add("cpt_address" , parentNode.ComponentAddress);
                            fromInfo.Add("port_no" , linkto_port.No);
                            fromInfo.Add("prmAddr" , fromPrmAddr);
                            mlptLinkInfo.Add("link_from_info" , fromInfo);

                            // 接続先情報
                            string toPrmAddr = string.Empty;
                            if(0 < port.MonitorParameters.Count) {
                                toPrmAddr = targetNode.ComponentAddress + "/" + port.MonitorParameters.First();
                            }
                            Dictionary<string , object> toInfo = new Dictionary<string , object>();
                            toInfo.Add("cpt_address" , targetNode.ComponentAddress);
                            toInfo.Add("port_no" , port.No);
                            toInfo.Add("prmAddr" , toPrmAddr);
                            mlptLinkInfo.Add("link_to_info" , toInfo);

                            vals.Add(mlptLinkInfo);
                        }
                    }
                }
            }
            // ---右側ポート
            for(int i = 0; i < targetNode.RightPortsCount; i++) {
                Port port = targetNode.GetRightPort(i) as Port;
                if((null != port) &&
                    (0 < port.LinksCount)) {
                    foreach(DesignerLink link in port.Links) {
                        List<Port> linkto_ports = SearchToConnectedComponentPort(link.ToPort as Port);
                        // A null list means nothing was reached through this link, and the link
                        // adds no entry.
                        if(null != linkto_ports) {

                            foreach(Port linkto_port in linkto_ports) {
                                ProcessorComponentNode parentNode = linkto_port.ParentNode as ProcessorComponentNode;
                                if(null != parentNode) {
                                    Dictionary<string , object> mlptLinkInfo = new Dictionary<string , object>();

                                    // 接続元情報
                                    string fromPrmAddr = string.Empty;
                                    if(0 < port.MonitorParameters.Count) {
                                        fromPrmAddr = targetNode.ComponentAddress + "/" + port.MonitorParameters.First();
                                    }
                                    Dictionary<string , object> fromInfo = new Dictionary<string , object>();
                                    fromInfo.Add("cpt_address" , targetNode.ComponentAddress);
                                    fromInfo.Add("port_no" , port.No);
                                    fromInfo.Add("prmAddr" , fromPrmAddr);
                                    mlptLinkInfo.Add("link_from_info" , fromInfo);

                                    // 接続先情報
                                    string toPrmAddr = string.Empty;
                                    if(0 < linkto_port.MonitorParameters.Count) {
                                        toPrmAddr = parentNode.ComponentAddress + "/" + linkto_port.MonitorParameters.First();
                                    }
                                    Dictionary<string , object> toInfo = new Dictionary<string , object>();
                                    toInfo.Add("cpt_address" , parentNode.ComponentAddress);
                                    toInfo.Add("port_no" , linkto_port.No);
                                    toInfo.Add("prmAddr" , toPrmAddr);
                                    mlptLinkInfo.Add("link_to_info" , toInfo);

                                    vals.Add(mlptLinkInfo);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }


        #endregion /* 他プロパティの取得 */

        #region /* プロパティの制御 */
        /// <summary>
        /// オブジェクトの情報を設定 </summary>
        public override bool SetObjectInfo(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // These four commands go straight to helpers, whose result is returned at once and
            // without the transaction below. The helpers end in sequencer requests rather than
            // editing the diagram here.
            if (cmd == "designer_object_form")
            {
                return SetObjectInfoForObjectForm(key, vals);
            }
            else if(cmd == "designer_component_form") {
                return SetObjectInfoForComponentForm(key, vals);
            }
            else if(cmd == "designer_component_card") {
                return SetObjectInfoForComponentCard(key, vals);
            }
            else if(cmd == "designer_transmitter_receiver_label") {
                return SetObjectInfoForTransmitterReceiverLabel(key , vals);
            }

            // Other commands run inside a transaction. result stays false unless a block lock
            // change succeeds; a false result then falls back to the base class inside the same
            // transaction.
            bool result = false;

            // トランザクションを開始
            StartTransaction();

            // object_uniq_id is read without a ContainsKey check, so the key must carry it for
            // every command that reaches this point.
            string objUniqId = key["object_uniq_id"].ToString();
            
            {// オブジェクト情報
                // Every selected ComponentBlock gets the lock mode command, with isPrime true only
                // for the block whose UniqueID equals object_uniq_id. Objects that are not blocks
                // are passed over.
                foreach(GoObject obj in Selection) {
                    bool isPrime = true;

                    ComponentBlock cblock = obj as ComponentBlock;
                    if(null != cblock) {
                        if(cblock.UniqueID != objUniqId) {
                            isPrime = false;
                        }

                        if(cmd == "designer_component_block_lock_mode") {
                            result = cblock.SetLockMode(vals, isPrime);
                        }
                    }
                }
            }
            
            // The base handling runs only when no block lock change succeeded, and its result then
            // decides between commit and abort.
            if(false == result) {
                result = base.SetObjectInfo(cmd , key , vals);
            }

            if(result == true) {
                // トランザクションを終了
                FinishTransaction("set object info");
            }
            else {
                // トランザクションを中止
                AbortTransaction();
            }
            return result;
        }

        /// <summary>
        /// オブジェクトの情報を設定 </summary>
        private bool SetObjectInfoForObjectForm(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Needs a non-null key and at least one value dictionary. Only vals[0] is read, and
            // object_uniq_id and object_type_name must both be present and non-empty.
            if((null == key) ||
                (null == vals)) {
                return false;
            }

            // 変更後の値を取得
            if(0 >= vals.Count) {
                return false;
            }

            Dictionary<string, object> objValue = vals[ 0 ];
            if(null == objValue) {
                return false;
            }
            
            if(!key.ContainsKey("object_uniq_id") ||
                !objValue.ContainsKey("object_type_name")) {
                return false;
            }

            string objUniqId = key["object_uniq_id"].ToString();
            string setTypeName = objValue["object_type_name"].ToString();

            if(objUniqId == string.Empty ||
                setTypeName == string.Empty) {
                return false;
            }

            // オブジェクトを検索
            bool result = true;
            // sendValues starts with the edited values and collects extra entries from the
            // type-specific helpers before a single sequencer request is made.
            List<Dictionary<string , object>> sendValues = new List<Dictionary<string , object>>();
            // The edit applies only to the primary selection, and only when its UniqueID matches
            // object_uniq_id. A Transmitter or Receiver edit also requires object_label.
            if(Selection.Primary is Transmitter) {
// Transmitter
                Transmitter node = Selection.Primary as Transmitter;
                if(node.UniqueID != objUniqId) {
                    result = false;
                }
                if(result) {
                    if(!objValue.ContainsKey("object_label")) {
                        result = false;
                    }
                }
                if(result) {
                    sendValues.Add(objValue);

                    // This helper adds to sendValues the link entries affected by the new type
                    // name. If it fails, no request is sent.
                    if(!GetComponentLinkListIfTransmitterFormChange(
                        node
                        , setTypeName
                        , ref sendValues
                        )) {
                        result = false;
                    }

                    // ラベルが変更される場合、トランスミッタ先に接続してる端末への影響を考慮
                    if(result
                        && (objValue["object_label"].ToString() != node.TopLabel.Text))
                    {
                        // Label-related entries are gathered only when the new label differs from
                        // the node's current top label text.
                        GetComponentLinkListIfTransmitterLabelChange(node , objValue["object_label"].ToString() , ref sendValues);
                    }
                }
            }
            else if(Selection.Primary is Receiver) {
// Receiver
                Receiver node = Selection.Primary as Receiver;
                if(node.UniqueID != objUniqId) {
                    result = false;
                }
                if(result) {
                    if(!objValue.ContainsKey("object_label")) {
                        result = false;
                    }
                }
                if(result) {
                    sendValues.Add(objValue);

                    if(!GetComponentLinkListIfReceiverFormChange(
                        node
                        , setTypeName
                        , ref sendValues
                        )) {
                        result = false;
                    }

                    // ラベルが変更される場合、レシーバに接続してる端末への影響を考慮
                    if(result
                        && (objValue["object_label"].ToString() != node.TopLabel.Text)) {
                        // Same label check as for a Transmitter, using the Receiver helper.
                        GetComponentLinkListIfReceiverLabelChange(node , objValue["object_label"].ToString() , ref sendValues);
                    }
                }
            }
            else if(Selection.Primary is ComponentBlock) {
// ComponentBlock
                ComponentBlock node = Selection.Primary as ComponentBlock;
                // A ComponentBlock needs no label, so only the type-change helper runs.
                if(node.UniqueID != objUniqId) {
                    result = false;
                }
                if(result) {
                    sendValues.Add(objValue);

                    if(!GetComponentLinkListIfComponentBlockFormChange(
                        node
                        , setTypeName
                        , ref sendValues
                        )) {
                        result = false;
                    }
                }
            }
            else {
                // Any other primary selection, including none, fails without sending a request.
                result = false;
            }

            if(result) {
                Dictionary<string, object> sequenceKeyInfo = new Dictionary<string, object>();
                sequenceKeyInfo.Add("sheet_uniq_id", UniqueID);
                sequenceKeyInfo.Add("dev_uniq_id", DeviceUID);
                sequenceKeyInfo.Add("obj", Selection.Primary);

                // The request key names the sheet, the device and the primary object, and the
                // gathered values are sent with it. The request's return value becomes the
                // method's result.
                result = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_form_edit", sequenceKeyInfo, sendValues, this);
            }

            return result;
        }

        /// <summary>
        /// オブジェクトの情報を設定 </summary>
        private bool SetObjectInfoForComponentForm(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if(null == key ||
                 null == vals) {
                return false;
            }

            // 変更後の値を取得
            if(0 >= vals.Count) {
                return false;
            }

            Dictionary<string, object> objValue = vals[ 0 ];
            if(null == objValue) {
                return false;
            }

            // object_type_name in vals[0] is the target type. It must be non-empty, and the
            // primary selection must be the ProcessorComponentNode named by object_uniq_id.
            if(!key.ContainsKey("object_uniq_id") ||
                !objValue.ContainsKey("object_type_name")) {
                return false;
            }
            
            // 指定オブジェクトを検索
            
            string objUniqId = key["object_uniq_id"].ToString();
            string setTypeName = objValue["object_type_name"].ToString();

            if(objUniqId == string.Empty ||
                setTypeName == string.Empty) {
                return false;
            }

            ProcessorComponentNode targetNode = Selection.Primary as ProcessorComponentNode;
            if(null == targetNode) {
                return false;
            }

            if(targetNode.UniqueID != objUniqId) {
                return false;
            }

            DBProcessorComponent compInfo = targetNode.DatabaseInfo as DBProcessorComponent;
            if(null == compInfo) {
                return false;
            }

            // Both the target type and the current type must be known to the node's database
            // entry. Either lookup returning null stops the edit.
            ComponentTypeInfo setTypeInfo = compInfo.GetComponentTypeInfo(setTypeName);
            if(null == setTypeInfo) {
                return false;
            }

            ComponentTypeInfo currentTypeInfo = compInfo.GetComponentTypeInfo(targetNode.ComponentTypeName);
            if(null == currentTypeInfo) {
                return false;
            }

            List<Dictionary<string, object>> currentTypeInitialize = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> setTypeInitialize = new List<Dictionary<string, object>>();

            // 変更後の初期化情報
            if(null != setTypeInfo.InitializeInfo) {
                // Each initialization parameter becomes a prmAddr made of the component address, a
                // slash and the parameter key. A value that parses as uint is sent as a uint,
                // otherwise as its text: "16" is sent as 16, while "-1" or "on" stays a string.
                foreach(KeyValuePair<string , object> initInfo in setTypeInfo.InitializeInfo.Parameters) {
                    string prmAddr = targetNode.ComponentAddress + "/" + initInfo.Key;
                    Dictionary<string, object> tmpInfo = new Dictionary<string, object>();
                    tmpInfo.Add("prmAddr", prmAddr);
                    uint prmValue = 0;
                    if(uint.TryParse(initInfo.Value.ToString() , out prmValue)) {
                        // uintに変換できるならuintを入れる、してないとダメ
                        tmpInfo.Add("prmValue", prmValue);
                    }
                    else{
                        tmpInfo.Add("prmValue", initInfo.Value.ToString());
                    }
                    setTypeInitialize.Add(tmpInfo);
                }
            }

            // 現在の初期化情報
            if(null != currentTypeInfo.InitializeInfo) {
                // The current type's parameters are packed the same way, so the request carries
                // both the old and the new initial values.
                foreach(KeyValuePair<string , object> initInfo in currentTypeInfo.InitializeInfo.Parameters) {
                    string prmAddr = targetNode.ComponentAddress + "/" + initInfo.Key;
                    Dictionary<string, object> tmpInfo = new Dictionary<string, object>();
                    tmpInfo.Add("prmAddr", prmAddr);
                    uint prmValue = 0;
                    if(uint.TryParse(initInfo.Value.ToString() , out prmValue)){
                        tmpInfo.Add("prmValue", prmValue);
                    }
                    else {
                        tmpInfo.Add("prmValue", initInfo.Value.ToString());
                    }
                    currentTypeInitialize.Add(tmpInfo);
                }
            }

            // プロセッサコンポーネントの表示後の名称に合わせて端子ラベルも変更する
            key.Clear();
            // The caller's key is cleared and refilled with only the sheet and device IDs, so the
            // caller sees this change after the call returns.
            key.Add("sheet_uniq_id", UniqueID);
            key.Add("dev_uniq_id", DeviceUID);

            // 基本情報の変更
            vals.Clear();

            // objValue is the same dictionary as the caller's vals[0]. Clearing it drops the form
            // fields, and it is refilled with old values paired with new: entries for add name,
            // type name and initialization list.
            objValue.Clear();
            objValue.Add("dev_uniq_id", DeviceUID);
            objValue.Add("prmAddr", targetNode.ComponentAddress);
            objValue.Add("new:cptName", setTypeInfo.ComponentAddName);
            objValue.Add("cptName", currentTypeInfo.ComponentAddName);
            objValue.Add("new:object_type_name", setTypeName);
            objValue.Add("object_type_name", targetNode.ComponentTypeName);
            objValue.Add("new:list", setTypeInitialize);
            objValue.Add("list", currentTypeInitialize);

            vals.Add(objValue);

            // vals.Addする値は条件によって増減するので、
            // このタイミングでvals.Addしないと古いSlotOut見てスロットIDを取得しにいくとかしちゃってバグる
            if(!GetComponentLinkListIfComponentFormChange(
                targetNode
                , setTypeName
                , ref vals
                ))
            {
                return false;
            }

            {// 端子ラベル情報
                // The label parameter addresses of all left and right ports of the current type
                // are collected as keys with empty values. Ports with no label address are
                // skipped, and each address is kept once.
                Dictionary<string , object> portAddrInfo = new Dictionary<string , object>();
                {// 未変更の情報
                    List<PortInfo> leftPortInfoList = currentTypeInfo.GetLeftPorts();
                    for(int i = 0; i < leftPortInfoList.Count; i++) {
                        PortInfo portInfo = leftPortInfoList[ i ];
                        if(portInfo == null) {
                            continue;
                        }
                        if(portInfo.LabelPrmAddress == string.Empty) {
                            continue;
                        }
                        string prmAddr = targetNode.ComponentAddress + "/" + portInfo.LabelPrmAddress;
                        if(!portAddrInfo.ContainsKey(prmAddr)) {
                            portAddrInfo.Add(prmAddr, "");
                        }
                    }
                    List<PortInfo> rightPortInfoList = currentTypeInfo.GetRightPorts();
                    for(int i = 0; i < rightPortInfoList.Count; i++) {
                        PortInfo portInfo = rightPortInfoList[ i ];
                        if(portInfo == null) {
                            continue;
                        }
                        if(portInfo.LabelPrmAddress == string.Empty) {
                            continue;
                        }
                        string prmAddr = targetNode.ComponentAddress + "/" + portInfo.LabelPrmAddress;
                        if(!portAddrInfo.ContainsKey(prmAddr)) {
                            portAddrInfo.Add(prmAddr, "");
                        }
                    }
                }

                // 取得
                objValue.Add("port_addr_info", portAddrInfo);

                // 変更後から未設定のアドレスのみ
                Dictionary<string , object> setPortAddrInfo = new Dictionary<string , object>();
                {// 変更後の情報
                    // The same collection is built for the target type and stored under
                    // new:port_addr_info. Both collections are added to objValue after it is
                    // already in vals; the list holds that same dictionary, so they are sent.
                    List<PortInfo> leftPortInfoList = setTypeInfo.GetLeftPorts();
                    for(int i = 0; i < leftPortInfoList.Count; i++) {
                        PortInfo portInfo = leftPortInfoList[ i ];
                        if(portInfo == null) {
                            continue;
                        }
                        if(portInfo.LabelPrmAddress == string.Empty) {
                            continue;
                        }
                        string prmAddr = targetNode.ComponentAddress + "/" + portInfo.LabelPrmAddress;
                        if(!setPortAddrInfo.ContainsKey(prmAddr)) {
                            setPortAddrInfo.Add(prmAddr, "");
                        }
                    }
                    List<PortInfo> rightPortInfoList = setTypeInfo.GetRightPorts();
                    for(int i = 0; i < rightPortInfoList.Count; i++) {
                        PortInfo portInfo = rightPortInfoList[ i ];
                        if(portInfo == null) {
                            continue;
                        }
                        if(portInfo.LabelPrmAddress == string.Empty) {
                            continue;
                        }
                        string prmAddr = targetNode.ComponentAddress + "/" + portInfo.LabelPrmAddress;
                        if(!setPortAddrInfo.ContainsKey(prmAddr)) {
                            setPortAddrInfo.Add(prmAddr, "");
                        }
                    }
                }

                // 取得
                objValue.Add("new:port_addr_info", setPortAddrInfo);
            }

            // The sequencer request's return value is the method's result. Nothing in the diagram
            // is changed here.
            return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_components_type_edit", key, vals, this);
        }

        /// <summary>
        /// オブジェクトの情報を設定 </summary>
        private bool SetObjectInfoForComponentCard(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if(null == key ||
                 null == vals) {
                return false;
            }

            // 変更後の値を取得
            if(0 >= vals.Count) {
                return false;
            }

            Dictionary<string, object> objValue = vals[ 0 ];
            if(null == objValue) {
                return false;
            }

            // vals[0] must carry slotID and cardName, and key must carry object_uniq_id. The
            // unique ID and the slot ID must both be non-empty.
            if(!key.ContainsKey("object_uniq_id") ||
                !objValue.ContainsKey("slotID") ||
                !objValue.ContainsKey("cardName")) {
                return false;
            }
            
            // 指定オブジェクトを検索
            
            string objUniqId = key["object_uniq_id"].ToString();
            string setSlotId = objValue["slotID"].ToString();
            string setCardName = objValue["cardName"].ToString();

            // カードがMY4-AECに変更する場合、
            // 既存のSlotOutを使用する場合、OUTに関する予約情報を全て出力
            // 新規にSlotOutを作成する場合、IN予約情報解除
            PointF addSlotOutLocation = PointF.Empty;

            if(objUniqId == string.Empty ||
                setSlotId == string.Empty) {
                return false;
            }

            ProcessorComponentNode targetNode = Selection.Primary as ProcessorComponentNode;
            if(null == targetNode) {
                return false;
            }

            if(targetNode.UniqueID != objUniqId) {
                return false;
            }

            // When the edited node is a SLOT IN node, its location is kept for placing any
            // component added further down.
            if(targetNode.DatabaseInfo.Name == "SLOT IN") {
                addSlotOutLocation = (targetNode as GoObject).Location;
            }

            // As in the type edit, the caller's key, vals and vals[0] are cleared and refilled.
            // The first entry pairs the node's current card name with new:cardName.
            key.Clear();
            key.Add("sheet_uniq_id", UniqueID);

            vals.Clear();

            objValue.Clear();
            objValue.Add("dev_uniq_id", DeviceUID);
            objValue.Add("slotID", setSlotId);
            objValue.Add("cardName", targetNode.CardName);
            objValue.Add("prmAddr", targetNode.ComponentAddress);
            objValue.Add("new:cardName", setCardName);

            vals.Add(objValue);

            DesignerDocument doc = Document as DesignerDocument;
            if(null == doc) {
                return false;
            }
            // Finds the first other SLOT IN or SLOT OUT component on the sheet and appends a card
            // entry for it. If that partner is a SLOT IN node, its location becomes the placement
            // point.
            foreach(GoObject obj in doc.GetTypeMatchObjects(doc , typeof(DesignerNode))) {
                if(Selection.Primary == obj) {
                    continue;
                }

                ProcessorComponentNode comNode = obj as ProcessorComponentNode;
                if(null == comNode) {
                    continue;
                }

                string name = comNode.DatabaseInfo.Name;

                if(name == "SLOT IN" ||
                    name == "SLOT OUT") {
                    if(comNode.DatabaseInfo.Name == "SLOT IN") {
                        addSlotOutLocation = (comNode as GoObject).Location;
                    }

                    Dictionary<string, object> unit = new Dictionary<string, object>();
                    unit.Add("dev_uniq_id", DeviceUID);
                    unit.Add("slotID", setSlotId);
                    unit.Add("cardName", comNode.CardName);
                    unit.Add("prmAddr", comNode.ComponentAddress);
                    unit.Add("new:cardName", setCardName);

                    vals.Add(unit);

                    break;
                }
            }

            // Exactly two entries are required: the edited node and one partner slot node. If no
            // partner was found, the edit is refused.
            if(vals.Count != 2) {
                return false;
            }

            string seriesName = string.Empty;
            // The device's series name is needed to build the database key of a component added
            // along with the new card.
            if(!DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesName , ModelName)) {
                return false;
            }
            
            // When the card changes to the card name tested here from a different card, the
            // database key is the series name, then :Component:, then that card name. For example,
            // series S gives S:Component: followed by the card name. The component entries found
            // for that key are appended, each marked with an add field.
            if(objValue[ "new:cardName" ].ToString() == "MY4-AEC" &&
                targetNode.CardName != "MY4-AEC") {
                // 直前のカードと違う場合のみ実行
                Dictionary<string , object> searchInfo = new Dictionary<string , object>();
                string objDatabaseKey = seriesName + ":Component:MY4-AEC";
                searchInfo.Add("object_db_key", objDatabaseKey);
                List<Dictionary<string , object>> addObjVals = new List<Dictionary<string , object>>();
                Dictionary<string , string> addLineVals = new Dictionary<string , string>();

                // GetAddComponentInfo fills both addObjVals and addLineVals, but only addObjVals
                // is sent. A failed lookup cancels the whole edit.
                if(GetAddComponentInfo(searchInfo , addSlotOutLocation , ref addObjVals , ref addLineVals)) {
                    foreach(Dictionary<string , object> objItem in addObjVals) {
                        objItem.Add("add", "");
                        vals.Add(objItem);
                    }
                }
                else {
                    return false;
                }
            }
            else if(objValue[ "new:cardName" ].ToString() != "MY4-AEC" &&
                targetNode.CardName == "MY4-AEC") {
                // 直前のカードがMY4-AECの場合は、削除用のパケットを作る
                // RAWリストを参照して処理する
                foreach(GoObject obj in doc.GetTypeMatchObjects(doc , typeof(ProcessorComponentNode))) {
                    if(Selection.Primary == obj) {
                        continue;
                    }
                    ProcessorComponentNode node = obj as ProcessorComponentNode;
                    if(null != node) {
                        DBProcessorComponent dbComponent = node.DatabaseInfo as DBProcessorComponent;
                        if(null != dbComponent) {
                            ComponentTypeInfo componentType = dbComponent.GetComponentTypeInfo(node.ComponentTypeName);
                            if(null == componentType) {
                                continue;
                            }
                            if(dbComponent.Name == "MY4-AEC") {
                                Dictionary<string , object> delObjVal = new Dictionary<string , object>();
                                delObjVal.Add("del", "");
                                delObjVal.Add("object_type", "component");
                                delObjVal.Add("object_db_key", dbComponent.DatabaseKey);
                                delObjVal.Add("dev_uniq_id", DeviceUID);
                                delObjVal.Add("prmAddr", node.ComponentAddress);
                                delObjVal.Add("object_label", node.ComponentLabel);
                                delObjVal.Add("object_type_name", node.ComponentTypeName);
                                delObjVal.Add("cptName", componentType.ComponentAddName);
                                delObjVal.Add("sheet_uniq_id", UniqueID);
                                delObjVal.Add("obj", node);
                                vals.Add(delObjVal);

                                break;
                            }
                        }
                    }
                }
            }
            
            // The card edit is sent as a single request holding the slot entries and any add or
            // del entries.
            return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_components_card_edit", key, vals, this);
        }

        #endregion /* プロパティの制御 */
    }
}
