/*
 * Duplicates objects dragged on a sheet view by collecting per-object parameter rows, serializing
 * the objects to be copied into XML and running a request/reply exchange through
 * ConnectorInterface. CanExecSequence validates the Key entries and, depending on whether the view
 * is a project sheet or a device free-config sheet, fills m_duplicateVals and m_copyObjs and
 * selects those objects; the later steps read only what it leaves in these fields. Cycle calls
 * ExecSequence once per cycle while running, and ExecSequence runs the step for m_seqState. START
 * renames labels and sends asc_cmd:duplicate_object, the next state polls for its reply, then
 * add_cpt_connect is sent for links among copied components and its reply is merged. Every
 * transition goes through NextState, which reports progress, and reaching INIT after a successful
 * step makes Cycle report success through m_replyCmdInfo.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

using Northwoods.Go;

using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Diagram;

using System;
using System.Threading;

namespace Designer.Sequence
{
    /// <summary>
    /// One instance keeps its step in m_seqState and its collected data in instance fields. Nothing
    /// here clears m_duplicateVals, m_copyObjs or m_cptOldAddrToNewAddrs, so their contents
    /// accumulate over the instance's life.
    /// </summary>
    class Sequence_ObjectsDragDuplicate : Sequence
    {
        /// <summary>
        /// The numeric values matter: INIT is 0, START 1 and the wait/connect steps 2 to 4, and
        /// NextState multiplies the value by 20 to get the progress percentage, e.g.
        /// WAIT_ADD_COMPONENT_CONNECTS (4) reports 80.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT,					// シーケンスの初期化
            SEQ_STATE_START,				// シーケンス開始
            SEQ_STATE_WAIT_DUPLICATE_OBJECTS,
            SEQ_STATE_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_NUM                   // 状態遷移の数
        }

        /// <summary>
        /// Read-only view of the current step; the step changes only through NextState.
        /// </summary>
        public SEQ_STATE SeqState { get => m_seqState; }

        #region mem_val
        /// <summary>
        /// Starts at START rather than INIT, because ExecSequence sends INIT to its default branch
        /// as a failure and Cycle treats INIT as the finished state.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
        /// <summary>
        /// Reply info used by every SendResult in Cycle and Timeout; SeqDuplicateObjects replaces
        /// its Key and Vals after the duplicate request, and SeqWaitAddComponentConnects appends
        /// the connection reply to Vals.
        /// </summary>
        private SequenceCommandInfo m_replyCmdInfo = null;
        /// <summary>
        /// Objects that are serialized into the temporary document and selected on the view; on a
        /// project sheet it also holds each duplicated device's DCPs and their links.
        /// </summary>
        GoCollection m_copyObjs = new GoCollection();
        /// <summary>
        /// Objects treated as inside the copy when links are rebuilt; filled by
        /// GetDuplicateRangeObjectList at the start of SeqAddComponentConnects.
        /// </summary>
        GoCollection m_rangeObjs = new GoCollection();
        /// <summary>
        /// Drop target taken from Key["obj"]; when it is null, object_dir_path stays empty and the
        /// objs entry of the reply key is an empty collection.
        /// </summary>
        DesignerGroup m_duplicateToGroup = null;
        /// <summary>
        /// One parameter dictionary per object to duplicate, built in CanExecSequence and turned
        /// into request rows by the GetDuplicateVal* methods; its object_type entry selects the
        /// handler.
        /// </summary>
        List<Dictionary<string, object>> m_duplicateVals = new List<Dictionary<string, object>>();
        /// <summary>
        /// Drop position parsed from Key["cursor_point"] and written back into the reply key as a
        /// string after the duplicate request succeeds.
        /// </summary>
        PointF m_cursorLocation = new PointF();

        // 新規アドレス重複防止用(key)<旧アドレス(value)<新アドレス
        Dictionary<string, string> m_cptOldAddrToNewAddrs = new Dictionary<string, string>();
        #endregion
        public Sequence_ObjectsDragDuplicate(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
            // Every SendResult in this class reports this object, so the reply carries the
            // caller's Key and Vals until SeqDuplicateObjects replaces them.
            m_replyCmdInfo = cmdInfo.Copy();
        }

        ~Sequence_ObjectsDragDuplicate()
        {

        }

        /// <summary>
        /// Requires the four Key entries view, obj, objs and cursor_point and a DesignerDrawView,
        /// then defers to the sheet-specific check. A view of any other DesignerDrawView type
        /// returns true with nothing collected, so SeqDuplicateObjects later finds m_copyObjs empty
        /// and goes straight to INIT.
        /// </summary>
        protected override bool CanExecSequence()
        {
            // キー不足
            if (!Key.ContainsKey("view") || !Key.ContainsKey("obj") || !Key.ContainsKey("objs") ||
                !Key.ContainsKey("cursor_point"))
            {
                return false;
            }

            // シートビューを取得
            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;
            if (view is ProjectDrawView)
            {
                ret = CanExecSequenceForProjectSheet(view as ProjectDrawView);
            }
            else if (view is DeviceFreeConfigDrawView)
            {
                ret = CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);
            }

            return ret;
        }

        /// <summary>
        /// Builds virtual_device and external_device rows, collects duplicatable objects into
        /// m_copyObjs and selects them, then checks the device-count limit. Returns false if no
        /// selected object passes CanDuplicate, if m_copyObjs ends empty, or if adding the counted
        /// devices would exceed the limit; on success it saves the free-config sheets of the
        /// devices being duplicated.
        /// </summary>
        protected virtual bool CanExecSequenceForProjectSheet(ProjectDrawView view)
        {
            if(view == null)
            {
                return false;
            }

            // 複製するオブジェクトのリスト
            GoCollection copyObjs = Key["objs"] as GoCollection;
            if (copyObjs.Count <= 0)
            {
                return false;
            }
            // Group under the drop point; when it is a DeviceGroup its path becomes the
            // object_dir_path of every row built below.
            m_duplicateToGroup = Key["obj"] as DesignerGroup;

            DeviceGroup deviceGroup = m_duplicateToGroup as DeviceGroup;
            string object_dir_path = "";
            // At the top level the path is the GroupUID alone; otherwise DirectoryPath and
            // GroupUID are joined by a slash, e.g. path "a" and UID "g" give "a/g".
            if (deviceGroup != null)
            {
                if (deviceGroup.DirectoryPath == String.Empty)
                {
                    object_dir_path = deviceGroup.GroupUID;
                }
                else
                {
                    object_dir_path = deviceGroup.DirectoryPath + "/" + deviceGroup.GroupUID;
                }
            }
            // SimpleStringParse receives the current m_cursorLocation together with the Key
            // string, and its result replaces the field.
            m_cursorLocation = DesignerPoint.SimpleStringParse(m_cursorLocation, Key["cursor_point"].ToString());

            bool can_copy = false;
            // Counts DeviceNode objects only; speakers and Dante devices are not checked against
            // ObjectNumCounter.
            int numObjectForCount = 0;
            List<DeviceNode> duplicatedDevices = new List<DeviceNode>();
            foreach (GoObject o in copyObjs)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                // The three type branches exclude each other, but every object then also reaches
                // the CanDuplicate check below, so having a row in m_duplicateVals does not by
                // itself put the object into m_copyObjs.
                if (o is DeviceNode)
                {
                    DeviceNode dev = o as DeviceNode;
                    // 仮想機器を追加
                    dict.Add("object_type", "virtual_device");
                    dict.Add("dev_uniq_id", dev.DeviceUID);
                    dict.Add("dev_unit_id", dev.UnitID);
                    dict.Add("dev_model", dev.ModelName);
                    dict.Add("object_dir_path", object_dir_path);
                    m_duplicateVals.Add(dict);
                    numObjectForCount++;
                    duplicatedDevices.Add(dev);

                    //デバイスに含まれるDCPLINKもCopyしたいのでm_copyObjsにも含めておく
                    //dcp間のLinkは複製して無くてよいのでtoポートとリンクを追加する
                    foreach (DCP dcp in dev.GetDCPList())
                    {
                        // Each DCP of the device and the link on its first left port join
                        // m_copyObjs directly, without the CanDuplicate check, so they go into the
                        // copy even though they were not part of the selection.
                        m_copyObjs.Add(dcp);
                        m_copyObjs.Add(dcp.GetLeftPort(0).Links.First as GoObject);
                    }
                }
                else if (o is ExternalSpeakerNode)
                {
                    ExternalSpeakerNode spk = o as ExternalSpeakerNode;
                    // 外部スピーカーを追加
                    dict.Add("object_type", "external_device");
                    dict.Add("extdev_uniq_id", spk.DeviceUID);
                    dict.Add("extdev_type", "Speaker");
                    dict.Add("extdev_model", spk.ModelName);
                    dict.Add("extdev_label", spk.DeviceLabel);
                    dict.Add("extdev_speaker_way", spk.Way);
                    dict.Add("object_dir_path", object_dir_path);
                    m_duplicateVals.Add(dict);
                }
                else if (o is DanteDeviceNode)
                {
                    DanteDeviceNode dante = o as DanteDeviceNode;
                    int inputNum = 0, outputNum = 0;
                    // A Dante device whose type name GetChannelNum cannot resolve gets no row, and
                    // because of continue it also skips the CanDuplicate check, so it is left out
                    // of the copy entirely.
                    if (!DanteDeviceNode.GetChannelNum(ref inputNum, ref outputNum, dante.DeviceTypeName))
                    {
                        continue;
                    }

                    // Danteデバイスを追加
                    dict.Add("object_type", "external_device");
                    dict.Add("extdev_uniq_id", dante.DeviceUID);
                    dict.Add("extdev_type", "Dante");
                    dict.Add("extdev_label", dante.DanteLabel);
                    dict.Add("object_type_name", dante.DeviceTypeName);
                    dict.Add("input_ch_num", inputNum);
                    dict.Add("output_ch_num", outputNum);
                    dict.Add("object_dir_path", object_dir_path);
                    m_duplicateVals.Add(dict);
                }

                // can_copy becomes true once any selected object passes CanDuplicate; the DCPs and
                // links added above do not count toward it, which is why it is tested before the
                // count of m_copyObjs.
                if (o is IDesignerObject)
                {
                    if ((o as IDesignerObject).CanDuplicate())
                    {
                        m_copyObjs.Add(o);
                        can_copy = true;
                    }
                }
            }
            // 複製できる機器がない場合は
            if (!can_copy)
            {
                return false;
            }

            // オブジェクトが一つもなければ
            if (0 >= m_copyObjs.Count())
            {
                return false;
            }

            // 選択リセット
            view.Selection.Clear();
            // 複製するオブジェクトを選択
            view.Selection.AddRange(m_copyObjs);

            // The view's selection has already been replaced by m_copyObjs at this point, so it
            // stays changed even when the limit check refuses. IsAddDevice is consulted only when
            // at least one DeviceNode is being duplicated, and the refusal message shows
            // DEVICE_ADD_NUM_MAX.
            if (0 < numObjectForCount && ObjectNumCounter.IsAddDevice(numObjectForCount) == false)
            {
                string message = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, new List<string> { DNVAL.DEVICE_ADD_NUM_MAX.ToString() });
                ShowMessageBox("error", message);
                return false;
            }

            // The sheets are saved only when a device is duplicated; speakers and Dante devices
            // alone do not trigger it.
            if (0 < duplicatedDevices.Count)
            {
                //追加するかどうかはプロジェクト保存しなくても分かるようにしています
                view.SaveFreeConfigDeviceSheet(duplicatedDevices);
            }
            return true;
        }

        /// <summary>
        /// Free-config variant: after refusing control-layer audio components and component counts
        /// the view cannot take, it builds one component row per ProcessorComponentNode and
        /// collects duplicatable objects. A node whose database or type info is missing is skipped
        /// entirely, including the CanDuplicate step, so it neither gets a row nor joins
        /// m_copyObjs.
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            // 複製するオブジェクトのリスト
            GoCollection copyObjs = Key["objs"] as GoCollection;
            if (copyObjs.Count <= 0)
            {
                return false;
            }

            // Both checks run before m_duplicateToGroup is set or any row is collected, so a
            // refusal leaves the sequence's fields untouched.
            if (!CheckNonDuplicateComponent(view, copyObjs))
            {
                return false;
            }
            if (!CheckAddComponentCount(view, copyObjs))
            {
                return false;
            }

            m_duplicateToGroup = Key["obj"] as DesignerGroup;

            // When the drop target is a ComponentBlock, each node row is tagged with that block
            // and object_dir_path is built from its UniqueID in the same way as the project case.
            ComponentBlock cptBlock = m_duplicateToGroup as ComponentBlock;
            string object_dir_path = "";
            if (cptBlock != null)
            {
                if (cptBlock.DirectoryPath == String.Empty)
                {
                    object_dir_path = cptBlock.UniqueID;
                }
                else
                {
                    object_dir_path = cptBlock.DirectoryPath + "/" + cptBlock.UniqueID;
                }
            }
            m_cursorLocation = DesignerPoint.SimpleStringParse(m_cursorLocation, Key["cursor_point"].ToString());

            bool can_copy = false;
            foreach (GoObject o in copyObjs)
            {
                if (o is ProcessorComponentNode)
                {
                    ProcessorComponentNode cpt = o as ProcessorComponentNode;
                    // A node whose parent block is also selected is left to that block. When the
                    // drop target is itself a block, the block branch below skips the selected
                    // block too, so neither the node nor the block yields a row.
                    if (cpt.Parent != null && copyObjs.Contains(cpt.Parent))
                    {
                        continue;
                    }

                    DBProcessorComponent info = cpt.DatabaseInfo as DBProcessorComponent;
                    if (info == null)
                    {
                        continue;
                    }

                    ComponentTypeInfo typeInfo = info.GetComponentTypeInfo(cpt.ComponentTypeName);
                    if (typeInfo == null)
                    {
                        continue;
                    }

                    // memory_addr keeps the source address, which GetDuplicateValForComponent
                    // later maps to a newly issued address.
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    // Component（またはCAD_MEMORYを）追加
                    dict.Add("object_type", "component");
                    dict.Add("dev_uniq_id", view.DeviceUID);
                    dict.Add("dev_model", view.ModelName);
                    dict.Add("cpt_uniq_id", cpt.UniqueID);
                    dict.Add("cpt_name", info.Name);
                    dict.Add("memory_type", "component");
                    dict.Add("memory_addr", cpt.ComponentAddress);
                    dict.Add("memory_name", typeInfo.ComponentAddName);
                    dict.Add("object_dir_path", object_dir_path);
                    dict.Add("obj", cptBlock);
                    m_duplicateVals.Add(dict);
                }
                else if (o is ComponentBlock)
                {
                    // When dropping into a ComponentBlock, a selected block is skipped as a whole:
                    // it gets no rows and, because of continue, does not join m_copyObjs.
                    if (cptBlock != null)
                    {
                        continue;
                    }

                    ComponentBlock cptBlock2 = o as ComponentBlock;
                    if (cptBlock2 == null)
                    {
                        return false;
                    }

                    // One row per ProcessorComponentNode inside the block, each with obj set to
                    // null; children of other types are ignored.
                    foreach (GoObject o2 in cptBlock2)
                    {
                        ProcessorComponentNode cpt = o2 as ProcessorComponentNode;
                        if (cpt == null)
                        {
                            continue;
                        }

                        DBProcessorComponent info = cpt.DatabaseInfo as DBProcessorComponent;
                        if (info == null)
                        {
                            continue;
                        }

                        ComponentTypeInfo typeInfo = info.GetComponentTypeInfo(cpt.ComponentTypeName);
                        if (typeInfo == null)
                        {
                            continue;
                        }

                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        // Component（またはCAD_MEMORYを）追加
                        dict.Add("object_type", "component");
                        dict.Add("dev_uniq_id", view.DeviceUID);
                        dict.Add("dev_model", view.ModelName);
                        dict.Add("cpt_uniq_id", cpt.UniqueID);
                        dict.Add("cpt_name", info.Name);
                        dict.Add("memory_type", "component");
                        dict.Add("memory_addr", cpt.ComponentAddress);
                        dict.Add("memory_name", typeInfo.ComponentAddName);
                        dict.Add("object_dir_path", object_dir_path);
                        dict.Add("obj", null);
                        m_duplicateVals.Add(dict);
                    }
                }
                // As in the project case, can_copy and m_copyObjs reflect only objects that
                // reached this point and pass CanDuplicate.
                if (o is IDesignerObject)
                {
                    if ((o as IDesignerObject).CanDuplicate())
                    {
                        m_copyObjs.Add(o);
                        can_copy = true;
                    }
                }
            }
            // 複製できる機器がない場合は
            if (!can_copy)
            {
                return false;
            }

            // オブジェクトが一つもなければ
            if (0 >= m_copyObjs.Count())
            {
                return false;
            }

            // 選択リセット
            view.Selection.Clear();
            // 複製するオブジェクトを選択
            view.Selection.AddRange(m_copyObjs);

            return true;
        }
        /// <summary>
        /// Returns false after a warning when the view's document is on the Control sheet layer and
        /// any selected ProcessorComponentNode, directly or inside a selected ComponentBlock, is an
        /// AudioComponent shown in control mode. On any other layer every selection passes; a
        /// document that is not a DeviceFreeConfigDocument fails without a message.
        /// </summary>
        protected bool CheckNonDuplicateComponent(DeviceFreeConfigDrawView view, GoCollection objs)
        {
            if (view == null)
            {
                return false;
            }

            //シート側のチェック
            DeviceFreeConfigDocument doc = view.Document as DeviceFreeConfigDocument;
            if (doc == null)
            {
                return false;
            }

            if (doc.SheetLayer == "Control")
            {
                bool hasNonDuplicateComponent = false;
                //パラメータ取得
                foreach (GoObject obj in objs)
                {
                    if (obj is ProcessorComponentNode)
                    {
                        ProcessorComponentNode cptNode = obj as ProcessorComponentNode;
                        if (cptNode == null)
                        {
                            continue;
                        }
                        DBProcessorComponent cptInfo = cptNode.DatabaseInfo as DBProcessorComponent;
                        if (cptInfo == null)
                        {
                            continue;
                        }
                        //ノードだったら種別とオブジェクト表示設定を取得してチェック
                        if (cptInfo.Type != "AudioComponent" ||
                           cptNode.ObjectDispMode != "control")
                        {
                            continue;
                        }
                        hasNonDuplicateComponent = true;
                        // This break ends the outer loop; the one in the block branch only leaves
                        // the inner loop, but the flag already stands and decides the result.
                        break;
                    }
                    else if (obj is ComponentBlock)
                    {
                        //ブロックだったら中に入ってチェック
                        ComponentBlock cptBlock = obj as ComponentBlock;
                        if (cptBlock != null)
                        {
                            foreach (GoObject blockobj in cptBlock)
                            {
                                ProcessorComponentNode cptNode = blockobj as ProcessorComponentNode;
                                if (cptNode != null)
                                {
                                    DBProcessorComponent cptInfo = cptNode.DatabaseInfo as DBProcessorComponent;
                                    if (cptInfo != null &&
                                    cptInfo.Type == "AudioComponent" &&
                                    cptNode.ObjectDispMode == "control")
                                    {
                                        hasNonDuplicateComponent = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (hasNonDuplicateComponent)
                {
                    //ここでコントロールには貼り付けられない旨のメッセージを表示
                    string Message = localizer.GetMessage(localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DUPLICATE);
                    ShowMessageBox("warning", Message);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Lists one "DatabaseKey/ComponentTypeName" entry per component instance, including block
        /// children, and lets view.CanAddComponents decide. Repeated types appear once per
        /// instance, so two copies of one type add the same string twice. With no components the
        /// result is true without asking the view.
        /// </summary>
        protected bool CheckAddComponentCount(DeviceFreeConfigDrawView view, GoCollection objs)
        {
            if (view == null || objs == null)
            {
                return false;
            }

            bool result = true;
            List<string> componentTypeNames = new List<string>();
            //パラメータ取得
            foreach (GoObject obj in objs)
            {
                if (obj is ProcessorComponentNode)
                {
                    ProcessorComponentNode cptNode = obj as ProcessorComponentNode;
                    if (cptNode != null)
                    {
                        //ノードだったら
                        componentTypeNames.Add(cptNode.DatabaseInfo.DatabaseKey + "/" + cptNode.ComponentTypeName);
                    }
                }
                else if (obj is ComponentBlock)
                {
                    //ブロックだったら中に入ってチェック
                    ComponentBlock cptBlock = obj as ComponentBlock;
                    if (cptBlock != null)
                    {
                        foreach (GoObject blockobj in cptBlock)
                        {
                            ProcessorComponentNode cptNode = blockobj as ProcessorComponentNode;
                            if (cptNode != null)
                            {
                                componentTypeNames.Add(cptNode.DatabaseInfo.DatabaseKey + "/" + cptNode.ComponentTypeName);
                            }
                        }
                    }
                }
            }

            //足りないならダイアログ表示で中止
            if (0 < componentTypeNames.Count)
            {
                result = view.CanAddComponents(componentTypeNames, true);
                return result;
            }
            return result;
        }

        #region cycle functions
        /// <summary>
        /// While running, each cycle performs one step through ExecSequence. A failed step reports
        /// FAILED with 0, and a successful step that left the state at INIT reports SUCCEEDED with
        /// 100; waiting steps return true without reporting. base.Cycle runs on every call
        /// regardless of state.
        /// </summary>
        protected override void Cycle()
        {
            // シーケンスが継続中なら
            if (ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                // シーケンス実行に失敗したら
                if (!ExecSequence())
                {
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
                }
                else
                {
                    // シーケンス正常完了
                    if (SEQ_STATE.SEQ_STATE_INIT == m_seqState)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
                }
            }
            base.Cycle();
        }

        /// <summary>
        /// Reports failure with whatever m_replyCmdInfo holds at that moment: the caller's Key and
        /// Vals before the duplicate request succeeds, the rewritten ones after it.
        /// </summary>
        protected override void Timeout()
        {
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
        }
        #endregion

        #region exec_sequence
        // セッション実施
        private bool ExecSequence()
        {
            // Runs the handler for the current state only; INIT and NUM fall to the default branch
            // and count as failure, which Cycle reports.
            bool result = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    result = SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_DUPLICATE_OBJECTS:
                    result = SeqWaitDuplicateObjects();
                    break;
                case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS:
                    result = SeqAddComponentConnects();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS:
                    result = SeqWaitAddComponentConnects();
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool SeqStart()
        {
            // Relabeling must run before SeqDuplicateObjects because the external-device handlers
            // copy extdev_label from the rows into the request; both run within the same cycle.
            bool result = true;
            result = SeqChangeObjectLabel();
            if (result)
            {
                result = SeqDuplicateObjects();
            }

            return result;
        }

        //同じ名前であれば連番付与してください
        private bool SeqChangeObjectLabel()
        {
            // Makes each external_device row's label unique, checking speakers against existing
            // speaker labels with a parentheses delimiter and Dante devices against Dante labels
            // with a hyphen delimiter, with 2 passed to GetNameNoDup in both cases. Each chosen
            // label is added to its list, so two copies of the same source in one drag receive
            // different labels. It always returns true.
            bool result = true;

            List<string> existexternalSpeakerLabels = LabelMaker.ExternalSpeakerLabels();
            List<string> existdanteDeviceLabels = LabelMaker.DanteDeviceLabels();
            foreach (Dictionary<string, object> val in m_duplicateVals)
            {
                if (!val.ContainsKey("object_type")) { continue; }
                if (val["object_type"].ToString() != "external_device") { continue; }
                if (!val.ContainsKey("extdev_uniq_id") && !val.ContainsKey("extdev_type") && !val.ContainsKey("extdev_label")) { continue; }

                string uniqId = val["extdev_uniq_id"].ToString();
                string label = val["extdev_label"].ToString();
                string type = val["extdev_type"].ToString();

                if (type == "Speaker")
                {
                    label = LabelMaker.GetNameNoDup(label, existexternalSpeakerLabels,LabelMaker.Delimiter.Parentheses, 2);
                    val["extdev_label"] = label;
                    existexternalSpeakerLabels.Add(label);
                }
                else if (type == "Dante")
                {
                    label = LabelMaker.GetNameNoDup(label, existdanteDeviceLabels, LabelMaker.Delimiter.Hyphen, 2);
                    val["extdev_label"] = label;
                    existdanteDeviceLabels.Add(label);
                }
            }

            return result;
        }
        /// <summary>
        /// Builds the request rows, serializes m_copyObjs and sends asc_cmd:duplicate_object, then
        /// waits in WAIT_DUPLICATE_OBJECTS. With an empty m_copyObjs nothing is sent and the state
        /// goes to INIT, which Cycle reports as success.
        /// </summary>
        private bool SeqDuplicateObjects()
        {
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            // シートビューを取得
            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool result = true;
            List<Dictionary<string, object>> replyVals = new List<Dictionary<string, object>>();

            // On a project sheet, virtual devices need unit IDs, so the number of devices per
            // model is gathered before any row is built.
            if (view is ProjectDrawView)
            {
                //使われているUnitIDを調べて被らないようにして下さい
                // 追加する機器の型番による数をカウント
                Dictionary<string, int> modelAddNums = new Dictionary<string, int>();
                if (0 < m_duplicateVals.Count)
                {
                    foreach (Dictionary<string, object> val in m_duplicateVals)
                    {
                        if (!val.ContainsKey("object_type") || val["object_type"].ToString() != "virtual_device") { continue; }

                        if (val.ContainsKey("dev_model"))
                        {
                            string model = val["dev_model"].ToString();
                            if (modelAddNums.ContainsKey(model))
                            {
                                int num = modelAddNums[model];
                                modelAddNums[model] = num + 1;
                            }
                            else
                            {
                                modelAddNums.Add(model, 1);
                            }
                        }
                    }
                }
                if (0 < m_duplicateVals.Count)
                {
                    // addModelUnitIDs holds the unit IDs already handed out per model in this
                    // pass, and modelUnitIDs the remaining free IDs; both are shared across all
                    // rows so that two devices of one model never get the same ID.
                    Dictionary<string, List<int>> addModelUnitIDs = new Dictionary<string, List<int>>();
                    Dictionary<string, List<int>> modelUnitIDs = new Dictionary<string, List<int>>();
                    foreach (Dictionary<string, object> val in m_duplicateVals)
                    {
                        if (!val.ContainsKey("object_type"))
                        {
                            continue;
                        }
                        string objectType = val["object_type"].ToString();

                        // 仮想機器の場合
                        if (objectType == "virtual_device")
                        {
                            // A device that cannot be prepared ends the step; other handlers' results replace the previous one.
                            result = GetDuplicateValForDevice(ref replyVals, ref addModelUnitIDs, ref modelUnitIDs, modelAddNums, val);
                            if (!result)
                            {
                                return false;
                            }
                        }
                        // 外部機器の場合
                        else if (objectType == "external_device" && val.ContainsKey("extdev_type"))
                        {
                            // Rows with an extdev_type other than Speaker or Dante add nothing to
                            // replyVals.
                            string extdevType = val["extdev_type"].ToString();
                            // 外部スピーカー
                            if (extdevType == "Speaker")
                            {
                                result = GetDuplicateValForExternalSpeaker(ref replyVals, val);

                            }
                            // Danteデバイス
                            else if (extdevType == "Dante")
                            {
                                result = GetDuplicateValForDanteDevice(ref replyVals, val);

                            }
                        }
                    }
                }
            }
            else if (view is DeviceFreeConfigDrawView)
            {
                foreach (Dictionary<string, object> val in m_duplicateVals)
                {
                    if (!val.ContainsKey("object_type") || val["object_type"].ToString() != "component") { continue; }
                    // result holds the outcome of the last component row only; earlier outcomes
                    // are overwritten before the copy step.
                    result = GetDuplicateValForComponent(ref replyVals, val);
                }
            }

            // The request is sent only when m_copyObjs has objects, however many rows the handlers
            // produced.
            if (0 < m_copyObjs.Count())
            {
                // Signal-path tracing is paused around the copy only when the audio flow
                // controller exists and is visible, and restarted afterwards under the same
                // condition.
                bool flowRestart = view.AudioFlowViewController != null ? view.AudioFlowViewController.Visible : false;
                //部分複製するために一時的な襲格納用ドキュメントを作る
                //だがUndoManagerなどは初期化されているのでコピー先にくっつける必要がある
                if (flowRestart)
                {
                    view.AudioFlowViewController.PauseTraceSignalPath();
                }

                // A new document of the view document's own type receives only the objects to
                // copy; its UndoManager is set to null and the view's layers are merged in before
                // anything is copied into it.
                DesignerDocument temp_doc = (DesignerDocument)Activator.CreateInstance(view.Document.GetType());
                temp_doc.UndoManager = null;
                temp_doc.MergeLayersFrom(view.Document);
                GoCollection senderLayerCollection = new GoCollection();
                senderLayerCollection.AddRange(m_copyObjs);
                // Sorting by the view document's z-order keeps the objects' stacking order in the
                // copy, and the zero offset passed to CopyFromCollection keeps their positions.
                view.Document.Layers.SortByZOrder(senderLayerCollection);
                temp_doc.CopyFromCollection(senderLayerCollection, false, true, new SizeF(0, 0), null);

                if (flowRestart)
                {
                    view.AudioFlowViewController.RestartTraceSignalPath();
                }

                //XMLに変換して文字列にします
                string object_cad_data;
                // SaveForCopy writes the temporary document into the memory stream, and its bytes
                // are decoded as UTF-8 into the XML string sent as object_cad_data.
                using (var stream = new MemoryStream())
                {
                    temp_doc.SaveForCopy(stream);
                    var memoryData = stream.ToArray();
                    object_cad_data = Encoding.UTF8.GetString(memoryData);
                }

                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("sheet_uniq_id", view.UniqueID);
                key.Add("object_cad_data", object_cad_data);
                // The request sends the sheet ID and XML as the key and the per-object rows as
                // vals; SeqWaitDuplicateObjects picks up the reply by RequestID and command name.
                result = ConnectorInterface.request(RequestID, "asc_cmd:duplicate_object", key, replyVals);
                if (result)
                {
                    GoCollection deviceGroup = new GoCollection();
                    if (m_duplicateToGroup != null)
                    {
                        deviceGroup.Add(m_duplicateToGroup);
                    }

                    // 同じコマンドのレスポンス（recv_)を処理するのに使用する情報
                    m_replyCmdInfo.Key.Clear();
                    // The dictionary passed as the request key becomes the reply key and gains
                    // objs (the drop target, or empty) and cursor_point as a string. Vals becomes
                    // replyVals, so the final result reports the new IDs assigned here.
                    m_replyCmdInfo.Key = key;
                    m_replyCmdInfo.Key.Add("objs", deviceGroup);
                    m_replyCmdInfo.Key.Add("cursor_point", DesignerPoint.SimpleString(m_cursorLocation));
                    m_replyCmdInfo.Vals.Clear();
                    m_replyCmdInfo.Vals = replyVals;
                }

                // A failed request leaves the state unchanged and returns false, which Cycle
                // reports as failure.
                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_DUPLICATE_OBJECTS);
                }
            }
            else
            {
                result = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return result;
        }

        /// <summary>
        /// Returns true while no reply has arrived, keeping the state so the next cycle polls
        /// again. Replies for another request ID or command, or still EXCUTEING, are ignored; a
        /// FAILED reply fails the step, and once result is false no later entry in the list can
        /// advance the state.
        /// </summary>
        private bool SeqWaitDuplicateObjects()
        {
            bool result = true;
            List<SequenceCommandInfo> recvList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvList);

            if (recvList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo recv in recvList)
            {
                if (recv.RequestID != RequestID || recv.Cmd != "asc_cmd:duplicate_object" || recv.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }

                if (recv.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    result = false;
                }

                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
                }
            }
            return result;
        }
        /// <summary>
        /// Rebuilds links between copied components on a free-config sheet. On a project sheet
        /// every GetDuplicateValForLink call returns false because the view is not a
        /// DeviceFreeConfigDrawView, so replyVals stays empty and the sequence finishes at INIT.
        /// </summary>
        private bool SeqAddComponentConnects()
        {
            bool result = true;

            // m_rangeObjs must be built before any GetDuplicateValForLink call, since that method
            // keeps only links whose two components are both in it.
            m_rangeObjs = GetDuplicateRangeObjectList();

            List<Dictionary<string, object>> replyVals = new List<Dictionary<string, object>>();
            foreach (GoObject o in m_copyObjs)
            {
                if (o is Link)
                {
                    GetDuplicateValForLink(ref replyVals, o as Link);
                }
                else if (o is ComponentBlock)
                {
                    ComponentBlock block = o as ComponentBlock;
                    // Links inside a copied block are passed with the block as parent; links that
                    // are themselves in m_copyObjs are passed without one.
                    foreach (GoObject recvobj in block.GetTypeMatchObjects(block, typeof(Link)))
                    {
                        Link link = recvobj as Link;
                        if (link != null)
                        {
                            GetDuplicateValForLink(ref replyVals, link, block);
                        }
                    }
                }
            }
            if (0 < replyVals.Count)
            {
                DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
                if (view == null)
                {
                    return false;
                }
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("deviceGUID", view.DeviceUID);
                // Connection rows are sent with the free-config sheet's device GUID;
                // SeqWaitAddComponentConnects reads the reply.
                result = ConnectorInterface.request(RequestID, "add_cpt_connect", key, replyVals);

                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
                }
            }
            else
            {
                // No link survived the range test, so there is nothing to connect and the sequence
                // finishes without a second request.
                result = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }
            return result;
        }
        /// <summary>
        /// Same polling rules as SeqWaitDuplicateObjects. On success the connection rows from the
        /// reply are appended to m_replyCmdInfo.Vals after the duplicate rows, and the state moves
        /// to INIT so Cycle reports success.
        /// </summary>
        private bool SeqWaitAddComponentConnects()
        {
            bool result = true;
            List<SequenceCommandInfo> recvList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvList);

            if (recvList.Count == 0)
            {
                return true;
            }

            foreach (SequenceCommandInfo recv in recvList)
            {
                if (recv.RequestID != RequestID || recv.Cmd != "add_cpt_connect" || recv.Result == SEQ_RESULT_FLAG_EXCUTEING)
                {
                    continue;
                }

                if (recv.Result == SEQ_RESULT_FLAG_FAILED)
                {
                    result = false;
                }

                if (result)
                {
                    foreach (Dictionary<string, object> val in recv.Vals)
                    {
                        m_replyCmdInfo.Vals.Add(val);
                    }
                }

                if (result)
                {
                    result = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Sets the state and calls NextStep, then reports progress as the state's value times 20
        /// with the base Key and Vals, e.g. ADD_COMPONENT_CONNECTS (3) sends 60. INIT (0) sends
        /// nothing here because Cycle reports it as 100. It always returns true.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            const int STEP_PERCENT = 20;
            bool ret = true;

            m_seqState = seqState;
            NextStep();

            if ((int)seqState != 0)
            {
                float result = (float)((int)seqState * STEP_PERCENT);
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)result);
            }

            return ret;
        }

        /// <summary>
        /// Builds one virtual_device row giving the copy a new GUID and a free unit ID of its
        /// model. Free IDs for a model are fetched once, for addNum devices from the model's range
        /// start and excluding IDs already given out, then consumed from the front: if the search
        /// returns [5, 7] for two devices, the first gets 5 and the second 7. A missing key,
        /// unknown model or range, failed search or exhausted list returns false; a failed search
        /// also shows a warning.
        /// </summary>
        private bool GetDuplicateValForDevice(ref List<Dictionary<string, object>> vals, ref Dictionary<string, List<int>> addModelUnitIDs, ref Dictionary<string, List<int>> modelUnitIDs, Dictionary<string, int> modelAddNums, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("dev_unit_id") || !val.ContainsKey("dev_model") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            // キーから取得
            string devUniqId = val["dev_uniq_id"].ToString();
            string model = val["dev_model"].ToString();
            if (!modelAddNums.ContainsKey(model))
            {
                return false;
            }
            int addNum = modelAddNums[model];

            //以前仮で確保したユニットID
            List<int> addModelExistUnitIDs = new List<int>();
            // The list stored in addModelUnitIDs is the same instance used below, so adding the
            // chosen ID to it also updates that dictionary entry for later rows.
            if (addModelUnitIDs.ContainsKey(model))
            {
                addModelExistUnitIDs = addModelUnitIDs[model];
            }
            else
            {
                addModelUnitIDs.Add(model, addModelExistUnitIDs);
            }

            // 使用可能なユニット IDを m_modelUnitIDs から探して取得
            List<int> modelAvailableUnitIDs = new List<int>();
            if (modelUnitIDs.ContainsKey(model))
            {
                modelAvailableUnitIDs = modelUnitIDs[model];
            }
            else
            {
                int start = 0;
                int stop = 0;
                if (!UnitIDSearcher.GetUnitIDRange(model, out start, out stop))
                {
                    return false;
                }
                // addModelExistUnitIDs is passed so that IDs already given to earlier rows of this
                // model are not offered again.
                UnitIDSearcher.SearchResult searchResult = UnitIDSearcher.GetAvailableUnitIDs(model, start, addNum, out modelAvailableUnitIDs, addModelExistUnitIDs);
                if (searchResult != UnitIDSearcher.SearchResult.SUCCESS)
                {
                    string message = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID);
                    ShowMessageBox("warning", message);
                    return false;
                }

                // An empty search result is not cached, and the branch below then returns false
                // for this row.
                if (0 < modelAvailableUnitIDs.Count)
                {
                    modelUnitIDs.Add(model, modelAvailableUnitIDs);
                }
            }

            int devUniqIdx = 0;
            if (0 < modelAvailableUnitIDs.Count)
            {
                // The first free ID is taken and removed; storing the list again keeps
                // modelUnitIDs pointing at it even when the list was created in this call.
                devUniqIdx = modelAvailableUnitIDs.First();
                modelAvailableUnitIDs.Remove(devUniqIdx);

                modelUnitIDs[model] = modelAvailableUnitIDs;
            }
            else
            {
                return false;
            }

            addModelExistUnitIDs.Add(devUniqIdx);

            Dictionary<string, object> replyVal = new Dictionary<string, object>();
            replyVal.Add("object_type", "virtual_device");
            replyVal.Add("dev_uniq_id", devUniqId);
            // The source unit ID travels unchanged next to the new one, so the reply pairs old and
            // new IDs.
            replyVal.Add("dev_unit_id", val["dev_unit_id"]);
            replyVal.Add("dev_new_uniq_id", GuidCreator.NewGuid());
            replyVal.Add("dev_new_unit_id", devUniqIdx);
            replyVal.Add("object_dir_path", val["object_dir_path"]);
            replyVal.Add("sheet_uniq_id", view.UniqueID);
            vals.Add(replyVal);

            return ret;
        }
        /// <summary>
        /// Builds an external speaker row with a new GUID, copying the model and the label already
        /// made unique by SeqChangeObjectLabel; the speaker way is included only when the source
        /// row has it. Missing keys or a view that is not a DesignerDrawView return false.
        /// </summary>
        private bool GetDuplicateValForExternalSpeaker(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("extdev_uniq_id") || !val.ContainsKey("extdev_model") || !val.ContainsKey("extdev_label") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            // キーから取得
            string extDevUniqId = val["extdev_uniq_id"].ToString();
            string model = val["extdev_model"].ToString();
            string label = val["extdev_label"].ToString();

            Dictionary<string, object> replyVal = new Dictionary<string, object>();
            replyVal.Add("object_type", "external_device");
            replyVal.Add("extdev_uniq_id", extDevUniqId);
            replyVal.Add("extdev_new_uniq_id", GuidCreator.NewGuid());
            replyVal.Add("extdev_type", "Speaker");
            replyVal.Add("extdev_model", model);
            replyVal.Add("extdev_label", label);
            replyVal.Add("object_dir_path", val["object_dir_path"]);
            replyVal.Add("sheet_uniq_id", view.UniqueID);
            if (val.ContainsKey("extdev_speaker_way"))
            {
                replyVal.Add("extdev_speaker_way", val["extdev_speaker_way"]);
            }

            vals.Add(replyVal);

            return ret;
        }

        /// <summary>
        /// Builds a Dante row from the parsed channel counts; the type name is derived again from
        /// those counts through GetDeviceTypeName instead of being taken from the row's
        /// object_type_name.
        /// </summary>
        private bool GetDuplicateValForDanteDevice(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("extdev_uniq_id") || !val.ContainsKey("extdev_label") || !val.ContainsKey("input_ch_num") ||
                !val.ContainsKey("output_ch_num") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;

            // キーから取得
            string extDevUniqId = val["extdev_uniq_id"].ToString();
            string label = val["extdev_label"].ToString();
            int inputChNum = 0;
            int outputChNum = 0;
            // The counts are stored as ints and pass through ToString and TryParse; a value that
            // does not parse fails the row.
            if (!int.TryParse(val["input_ch_num"].ToString(), out inputChNum) ||
                !int.TryParse(val["output_ch_num"].ToString(), out outputChNum))
            {
                return false;
            }

            string deviceTypeName = DanteDeviceNode.GetDeviceTypeName(inputChNum, outputChNum);

            Dictionary<string, object> replyVal = new Dictionary<string, object>();
            replyVal.Add("object_type", "external_device");
            replyVal.Add("object_type_name", deviceTypeName);
            replyVal.Add("extdev_uniq_id", extDevUniqId);
            replyVal.Add("extdev_new_uniq_id", GuidCreator.NewGuid());
            replyVal.Add("extdev_type", "Dante");
            replyVal.Add("extdev_label", label);
            replyVal.Add("input_ch_num", inputChNum);
            replyVal.Add("output_ch_num", outputChNum);
            replyVal.Add("object_dir_path", val["object_dir_path"]);
            replyVal.Add("sheet_uniq_id", view.UniqueID);

            vals.Add(replyVal);

            return ret;
        }

        /// <summary>
        /// Builds a component row that maps the source address to a new address issued by the view,
        /// with the component ID the view derives from that new address. The old-to-new pair is
        /// recorded for GetDuplicateValForLink; because Dictionary.Add throws ArgumentException on
        /// a repeated key, each source address may appear only once per instance.
        /// </summary>
        private bool GetDuplicateValForComponent(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("memory_name") || !val.ContainsKey("memory_addr") || !val.ContainsKey("object_dir_path"))
            {
                return false;
            }

            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }

            bool ret = true;
            //コマンドを繰り返し叩かれた時の連番取得ようにコンポーネントが増える場合はVIEW側のリストに記録しておく
            string newAddress = view.GetNextComponentAddress();

            Dictionary<string, object> replyVal = new Dictionary<string, object>();
            // キーから取得
            string devUniqId = val["dev_uniq_id"].ToString();
            string cptName = val["memory_name"].ToString();
            string cptAddress = val["memory_addr"].ToString();
            replyVal.Add("object_type", "component");
            replyVal.Add("dev_uniq_id", devUniqId);
            replyVal.Add("cpt_name", cptName);
            replyVal.Add("cpt_address", cptAddress);
            replyVal.Add("cpt_new_address", newAddress);
            replyVal.Add("cpt_new_id", view.GetComponentID(newAddress));
            replyVal.Add("object_dir_path", val["object_dir_path"]);

            vals.Add(replyVal);
            //新規アドレス重複防止用
            m_cptOldAddrToNewAddrs.Add(cptAddress, newAddress);

            return ret;
        }

        /// <summary>
        /// 複製したコンポーネント間のリンク情報を取得する
        /// </summary>
        private bool GetDuplicateValForLink(ref List<Dictionary<string, object>> vals, Link link, ComponentBlock parent = null)
        {
            // For each to-port reached from the link, emits one connection row when both ends'
            // components are in m_rangeObjs, replacing an end's address by its new one when that
            // component was duplicated. A to-port or from-port whose node is not a
            // ProcessorComponentNode ends the method with false, dropping the remaining to-ports.
            if (link == null)
            {
                return false;
            }

            // 機器登録画面のシートビューを取得
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return false;
            }

            // Both ends are resolved through the view's search methods; a null from-port or a null
            // to-port list returns false with nothing added.
            Port fromPort = view.SearchFromConnectedComponentPort(link.FromPort as Port);
            List<Port> toPortList = view.SearchToConnectedComponentPort(link.ToPort as Port);
            if (fromPort == null || toPortList == null)
            {
                return false;
            }

            foreach (Port toPort in toPortList)
            {
                // VCMリンク先のReceiverかどうか
                Transmitter transmitter = view.SearchFromConnectedTransmitter(toPort);
                // isVcmReceiver is true when a Transmitter feeds this to-port; in that case the
                // from end keeps its original address below.
                bool isVcmReceiver = transmitter != null;
                ProcessorComponentNode fromCpt = fromPort.Node as ProcessorComponentNode;
                ProcessorComponentNode toCpt = toPort.Node as ProcessorComponentNode;
                if (fromCpt == null || toCpt == null)
                {
                    return false;
                }
                // Links with either end outside m_rangeObjs are dropped, e.g. a link from a copied
                // component to one that stays behind.
                if (m_rangeObjs.Contains(fromCpt) && m_rangeObjs.Contains(toCpt))
                {
                    // With the map {A: B, C: D}, a link from A to C becomes B to D; when the
                    // to-port is fed from a Transmitter it becomes A to D.
                    string from_cpt = fromCpt.ComponentAddress;
                    string to_cpt = toCpt.ComponentAddress;
                    //コピー対象内のコンポーネントに関しては新規に割り振られたアドレスを取得する
                    if (!isVcmReceiver && m_cptOldAddrToNewAddrs.ContainsKey(fromCpt.ComponentAddress))
                    {
                        from_cpt = m_cptOldAddrToNewAddrs[fromCpt.ComponentAddress];
                    }
                    if (m_cptOldAddrToNewAddrs.ContainsKey(toCpt.ComponentAddress))
                    {
                        to_cpt = m_cptOldAddrToNewAddrs[toCpt.ComponentAddress];
                    }

                    // Except compares key/value pairs with default equality, so a row is dropped
                    // only when an existing row has the same number of entries and equal values
                    // for every key.
                    Dictionary<string, object> replyVal = new Dictionary<string, object>();
                    replyVal.Add("from_cpt", from_cpt);
                    replyVal.Add("from_cpt_port", fromPort.PortID);
                    replyVal.Add("to_cpt", to_cpt);
                    replyVal.Add("to_cpt_port", toPort.PortID);

                    //リンク序列によって重複追加された場合はコンポーネントの追加順が実際にコピーされる順序と違うのでスキップさせる
                    if (!vals.Any(v => v.Count == replyVal.Count && !v.Except(replyVal).Any()))
                        vals.Add(replyVal);
                }
            }

            return true;
        }
        /// <summary>
        /// Returns the objects treated as inside the copy: every object of m_copyObjs, every child
        /// of a copied block, and, for each copied Receiver, the components that feed the
        /// Transmitters linked to it. Without a DeviceFreeConfigDrawView the collection is empty.
        /// </summary>
        private GoCollection GetDuplicateRangeObjectList()
        {
            GoCollection rangeObjs = new GoCollection();

            // 機器登録画面のシートビューを取得
            DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
            if (view == null)
            {
                return rangeObjs;
            }

            // Each object is added once; the Contains checks prevent duplicates when block
            // children also appear among the selected objects.
            foreach (GoObject o in m_copyObjs)
            {
                if (!rangeObjs.Contains(o))
                {
                    rangeObjs.Add(o);
                }

                if (o is Receiver)
                {
                    GetComponentConnectedReceiver(o as Receiver);
                }
                else if (o is ComponentBlock)
                {
                    ComponentBlock block = o as ComponentBlock;
                    foreach (GoObject recv in block)
                    {
                        if (!rangeObjs.Contains(recv))
                        {
                            rangeObjs.Add(recv);
                        }
                        if (recv is Receiver)
                        {
                            GetComponentConnectedReceiver(recv as Receiver);
                        }
                    }
                }
            }
            return rangeObjs;

            // Local function that uses the enclosing method's view and rangeObjs: for each
            // Transmitter linked to the receiver, and each of its left ports that has links, it
            // resolves the source of the first link to a component port and adds that port's
            // component. It returns false only for a null receiver.
            bool GetComponentConnectedReceiver(Receiver recv)
            {
                if (recv == null)
                {
                    return false;
                }

                GoCollection fromReceiverObjs = view.SearchTransmitterConnectedReceiver(recv);
                foreach (GoObject fromReceiverObj in fromReceiverObjs)
                {
                    Transmitter trans = fromReceiverObj as Transmitter;
                    if (trans == null)
                    {
                        continue;
                    }
                    // Every left port is checked, so a Transmitter with several inputs can add
                    // several components, one per linked port.
                    for (int i = 0; i < trans.LeftPortsCount; i++)
                    {
                        Port port = trans.GetLeftPort(i) as Port;
                        if (port == null)
                        {
                            continue;
                        }
                        if (0 < port.Links.Count())
                        {
                            Port fromPort = view.SearchFromConnectedComponentPort(port.Links.First().FromPort as Port);
                            // A link source that does not resolve to a port is skipped.
                            ProcessorComponentNode cpt = fromPort?.Node as ProcessorComponentNode;
                            if (cpt != null && !rangeObjs.Contains(cpt))
                            {
                                rangeObjs.Add(cpt);
                            }
                        }
                    }
                }
                return true;
            }
        }

    }
}
