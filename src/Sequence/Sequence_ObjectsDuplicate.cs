/*
 * Duplicates the objects selected in a designer view by asking the connector to create copies,
 * then, on a device free-config sheet, re-creating the connections between the copied components.
 * CanExecSequence reads the selection once, filling m_duplicateVals with per-object request data
 * and m_copyObjs with the objects to copy. Cycle then drives ExecSequence through the SEQ_STATE
 * steps. SeqStart renames labels, builds the request entries and sends the serialized copy as
 * asc_cmd:duplicate_object; after its reply, link entries built from m_rangeObjs and
 * m_cptOldAddrToNewAddrs go out as add_cpt_connect. Reaching SEQ_STATE_INIT ends the run with
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// Runs one duplicate operation: the collections below are filled while CanExecSequence checks
    /// the selection and are read by the later states, so the check must run before the first Cycle
    /// step.
    /// </summary>
    internal class Sequence_ObjectsDuplicate : Sequence
    {
        /// <summary>
        /// Steps of the duplicate run. The numeric value of each state also sets the progress sent
        /// by NextState at 20 per step, so WAIT_DUPLICATE_OBJECTS reports 40 and
        /// WAIT_ADD_COMPONENT_CONNECTS reports 80. SEQ_STATE_INIT is the finished state and has no
        /// case in ExecSequence.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_DUPLICATE_OBJECTS,
            SEQ_STATE_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
            SEQ_STATE_NUM
        }

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at SEQ_STATE_START rather than INIT, because INIT marks a finished run; Cycle
        /// reports success only in the cycle in which a step moves the state to INIT.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Key and Vals reported in the final success or failure result. It starts as a copy of the
        /// command, is replaced by the duplicate request's key and entries once that request is
        /// sent, and later receives the add_cpt_connect reply entries as well.
        /// </summary>
        SequenceCommandInfo m_replyCmdInfo = null;

        /// <summary>
        /// Objects handed to the document copy: selected objects whose CanDuplicate is true, plus,
        /// on a project sheet, the DCPs of each selected device and the first link on each DCP's
        /// left port.
        /// </summary>
        Northwoods.Go.GoCollection m_copyObjs = new Northwoods.Go.GoCollection();
        /// <summary>
        /// Objects whose connections count as inside the duplicate; rebuilt by
        /// GetDuplicateRangeObjectList when the ADD_COMPONENT_CONNECTS step runs.
        /// </summary>
        Northwoods.Go.GoCollection m_rangeObjs = new Northwoods.Go.GoCollection();

        /// <summary>
        /// One entry per object to duplicate, keyed by the names the GetDuplicateValFor methods
        /// expect. Written during the check, with labels rewritten by SeqChangeObjectLabel before
        /// the request entries are built.
        /// </summary>
        List<Dictionary<string, object>> m_duplicateVals = new List<Dictionary<string, object>>();
        /// <summary>
        /// Maps each copied component's old address to the address allocated for its copy, so link
        /// entries can point at the copies; it also makes each old address produce only one
        /// component entry.
        /// </summary>
        Dictionary<string, string> m_cptOldAddrToNewAddrs = new Dictionary<string, string>();

        // コンストラクタ・デストラクタ
        public Sequence_ObjectsDuplicate(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false) : base(cmdInfo, seq, waitCursor, 0)
        {
            // Keeps a Copy() of the command; its Key and Vals are what Cycle and Timeout report
            // until SeqDuplicateObjects swaps in the request's own key and entries.
            m_replyCmdInfo = cmdInfo.Copy();
        }

        ~Sequence_ObjectsDuplicate()
        {
        }

        // Sequenceクラスの仮想関数オーバーライド
        protected override bool CanExecSequence()
        {
            // Every step needs the target view under the "view" key; without it the sequence does
            // not run.
            if(Key.ContainsKey("view") == false) { return false; }
            Designer.Diagram.DesignerDrawView view = Key["view"] as Designer.Diagram.DesignerDrawView;
            if (view == null) { return false; }

            bool ret = true;
            // Only the two known sheet views get extra checks; any other DesignerDrawView passes
            // with ret left true.
            if (view is Designer.Diagram.ProjectDrawView)
            {
                ret = CanExecSequenceForProjectSheet(view as Designer.Diagram.ProjectDrawView);
            }
            else if (view is Designer.Diagram.DeviceFreeConfigDrawView)
            {
                ret = CanExecSequenceForDeviceFreeConfigSheet(view as Designer.Diagram.DeviceFreeConfigDrawView);
            }

            return ret;
        }

        /// <summary>
        /// Fills m_duplicateVals and m_copyObjs from a project sheet selection of virtual devices,
        /// external speakers and Dante devices, then refuses the run when nothing can be duplicated
        /// or the device count would pass the limit. Returns true only after the free-config sheets
        /// of the selected devices have been saved.
        /// </summary>
        protected virtual bool CanExecSequenceForProjectSheet(Designer.Diagram.ProjectDrawView view)
        {
            if (view == null) { return false; }

            // 選択オブジェクトがデバイス
            Northwoods.Go.GoCollection selection = view.Selection;
            // Parents are recorded for the whole selection before any object is processed; a
            // parent that is a DeviceGroup decides the object_dir_path of the copy.
            Dictionary<Northwoods.Go.GoObject, Northwoods.Go.GoObject> parentList = new Dictionary<Northwoods.Go.GoObject, Northwoods.Go.GoObject>();
            foreach(Northwoods.Go.GoObject obj in selection)
            {
                parentList.Add(obj, obj.Parent as Northwoods.Go.GoObject);
            }
            bool bExist = false;
            int iAddDeviceNum = 0;
            List<Designer.Diagram.DeviceNode> addDeviceList = new List<Diagram.DeviceNode>();
            foreach (Northwoods.Go.GoObject obj in selection)
            {
                Dictionary<string, object> val = new Dictionary<string, object>();
                Designer.Diagram.DeviceGroup group = parentList[obj] as Designer.Diagram.DeviceGroup;
                string dir = "";
                if (group != null)
                {
                    // Path of the group holding the object: DirectoryPath "A" with GroupUID "g1"
                    // gives "A/g1", an empty DirectoryPath gives just "g1", and objects outside a
                    // group keep "".
                    dir = group.DirectoryPath == string.Empty ? group.GroupUID : group.DirectoryPath + "/" + group.GroupUID;
                }

                // デバイス
                if (obj is Designer.Diagram.DeviceNode)
                {
                    Designer.Diagram.DeviceNode device = obj as Designer.Diagram.DeviceNode;

                    // Virtual device entries carry the current unit ID and the model;
                    // GetDuplicateValForDevice uses the model to reserve a new unit ID for the
                    // copy.
                    val.Add("object_type", "virtual_device");
                    val.Add("dev_uniq_id", device.DeviceUID);
                    val.Add("dev_unit_id", device.UnitID);
                    val.Add("dev_model", device.ModelName);
                    val.Add("object_dir_path", dir);
                    // obj holds the parent group, or null when the device is not inside one.
                    val.Add("obj", group);
                    m_duplicateVals.Add(val);

                    // 個数
                    iAddDeviceNum++;

                    // ユニークIDをリカバリ用に保存
                    addDeviceList.Add(device);

                    // デバイスフリーコンフィグ
                    foreach (Designer.Diagram.DCP dcp in device.GetDCPList())
                    {
                        // Each DCP of the device and the first link on its left port 0 are copied
                        // along with it; this happens whether or not the device itself passes the
                        // CanDuplicate test below.
                        m_copyObjs.Add(dcp);

                        // DCPに接続しているリンクも合わせて処理
                        m_copyObjs.Add(dcp.GetLeftPort(0).Links.First as Northwoods.Go.GoObject);
                    }
                }

                // 外部スピーカ
                else if (obj is Designer.Diagram.ExternalSpeakerNode)
                {
                    Designer.Diagram.ExternalSpeakerNode node = obj as Designer.Diagram.ExternalSpeakerNode;

                    // Speaker entries carry the model and the speaker way; the label is made
                    // unique later by SeqChangeObjectLabel.
                    val.Add("object_type", "external_device");
                    val.Add("extdev_uniq_id", node.DeviceUID);
                    val.Add("extdev_type", "Speaker");
                    val.Add("extdev_model", node.ModelName);
                    val.Add("extdev_label", node.DeviceLabel);
                    val.Add("extdev_speaker_way", node.Way);
                    val.Add("object_dir_path", dir);
                    val.Add("obj", group);
                    m_duplicateVals.Add(val);
                }

                // Danteデバイス
                else if (obj is Designer.Diagram.DanteDeviceNode)
                {
                    Designer.Diagram.DanteDeviceNode node = obj as Designer.Diagram.DanteDeviceNode;

                    int inputChNum = 0, outputChNum = 0;
                    // A Dante device whose type name yields no channel counts is skipped entirely,
                    // including the CanDuplicate test below, so it is neither sent nor copied.
                    if (Designer.Diagram.DanteDeviceNode.GetChannelNum(ref inputChNum, ref outputChNum, node.DeviceTypeName) == false)
                    {
                        continue;
                    }

                    // The channel counts are stored so GetDuplicateValForDanteDevice can rebuild
                    // the copy's type name from them.
                    val.Add("object_type", "external_device");
                    val.Add("extdev_uniq_id", node.DeviceUID);
                    val.Add("extdev_type", "Dante");
                    val.Add("extdev_label", node.DanteLabel);
                    val.Add("object_type_name", node.DeviceTypeName);
                    val.Add("input_ch_num", inputChNum);
                    val.Add("output_ch_num", outputChNum);
                    val.Add("object_dir_path", dir);
                    val.Add("obj", group);
                    m_duplicateVals.Add(val);
                }

                // 処理対象判定
                if (obj is Designer.Diagram.IDesignerObject && (obj as Designer.Diagram.IDesignerObject).CanDuplicate())
                {
                    // Only objects whose own CanDuplicate is true are copied and set bExist; an
                    // entry already placed in m_duplicateVals stays there even when this test
                    // fails.
                    m_copyObjs.Add(obj);
                    bExist = true;
                }
            }

            // チェックエラー時
            if (!bExist)
            {
                // At least one selected object must be duplicable; a selection with none is
                // refused.
                return false;
            }

            // 複写対象オブジェクトが存在する
            if (m_copyObjs.Count() <= 0)
            {
                return false;
            }

            // 追加デバイス数が上限以下
            if ((0 < iAddDeviceNum) && (Designer.Common.ObjectNumCounter.IsAddDevice(iAddDeviceNum) == false))
            {
                // The limit is checked for the number of devices about to be added, so three
                // selected devices ask IsAddDevice(3); the message shows DEVICE_ADD_NUM_MAX.
                string message = Common.localizer.GetMessage(
                    Common.localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, new List<string>() { DNVAL.DEVICE_ADD_NUM_MAX.ToString() });
                ShowMessageBox("error", message);
                return false;
            }

            if (0 < addDeviceList.Count)
            {
                // Reached only after every check has passed, so the sheets of the selected devices
                // are saved only for a run that will go ahead.
                view.SaveFreeConfigDeviceSheet(addDeviceList);
            }

            return true;
        }

        /// <summary>
        /// Free-config sheet version: refuses control-layer audio components and selections that
        /// would exceed the component limit, records one component entry per processor component
        /// selected directly or inside a selected top-level block, and finally narrows the view's
        /// selection to the objects being copied.
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(Designer.Diagram.DeviceFreeConfigDrawView view)
        {
            if (view == null) { return false; }

            // スタンダードコンポーネント/フリーコンフィグ上制御用途のAudioComponentが含まれていない
            if (CheckNonDuplicateComponent(view, view.Selection) == false)
            {
                return false;
            }

            // 選択オブジェクト
            Northwoods.Go.GoCollection selection = view.Selection;
            if (CheckAddComponentCount(view, selection) == false)
            {
                return false;
            }
            Dictionary<Northwoods.Go.GoObject, Northwoods.Go.GoObject> parentList = new Dictionary<Northwoods.Go.GoObject, Northwoods.Go.GoObject>();
            foreach (Northwoods.Go.GoObject obj in selection)
            {
                parentList.Add(obj, obj.Parent as Northwoods.Go.GoObject);
            }
            bool bExist = false;
            foreach (Northwoods.Go.GoObject obj in selection)
            {
                // The parent block, if any, gives the directory path of the copy the same way a
                // group does on the project sheet: its DirectoryPath, "/", then its UniqueID.
                Designer.Diagram.ComponentBlock block = parentList[obj] as Designer.Diagram.ComponentBlock;
                string dir = "";
                if (block != null)
                {
                    dir = block.DirectoryPath == string.Empty ? block.UniqueID : block.DirectoryPath + "/" + block.UniqueID;
                }

                // コンポーネント
                if (obj is Designer.Diagram.ProcessorComponentNode)
                {
                    Designer.Diagram.ProcessorComponentNode node = obj as Designer.Diagram.ProcessorComponentNode;

                    Designer.Database.DBProcessorComponent info = node.DatabaseInfo as Designer.Database.DBProcessorComponent;
                    // Components without database info or type info are skipped, including the
                    // CanDuplicate test below, so they are not copied either.
                    if (info == null) { continue; }

                    Designer.Database.ComponentTypeInfo cptDispInfo = info.GetComponentTypeInfo(node.ComponentTypeName);
                    if (cptDispInfo == null) { continue; }

                    Dictionary<string, object> val = new Dictionary<string, object>();
                    // memory_addr is the component's current address; GetDuplicateValForComponent
                    // later pairs it with a newly allocated one.
                    val.Add("object_type", "component");
                    val.Add("dev_uniq_id", view.DeviceUID);
                    val.Add("dev_model", view.ModelName);
                    val.Add("cpt_uniq_id", node.UniqueID);
                    val.Add("cpt_name", info.Name);
                    val.Add("memory_type", "component");
                    val.Add("memory_addr", node.ComponentAddress);
                    val.Add("memory_name", cptDispInfo.ComponentAddName);
                    val.Add("object_dir_path", dir);
                    val.Add("obj", block);
                    m_duplicateVals.Add(val);
                }
                else if (obj is Designer.Diagram.ComponentBlock)
                {
                    // ブロックに属するオブジェクトは除く
                    if (block != null) { continue; }

                    Designer.Diagram.ComponentBlock cptBlock = obj as Designer.Diagram.ComponentBlock;
                    if (cptBlock == null) { return false; }

                    // Every processor component in the block gets an entry with obj null; its
                    // directory path is that of the block's own parent, which is "" here because
                    // blocks nested in another block were skipped above.
                    foreach(Northwoods.Go.GoObject cpt in cptBlock as Northwoods.Go.GoGroup)
                    {
                        Designer.Diagram.ProcessorComponentNode node = cpt as Designer.Diagram.ProcessorComponentNode;
                        if (node == null) { continue; }

                        Designer.Database.DBProcessorComponent info = node.DatabaseInfo as Designer.Database.DBProcessorComponent;
                        if (info == null) { continue; }

                        Designer.Database.ComponentTypeInfo cptDispInfo = info.GetComponentTypeInfo(node.ComponentTypeName);
                        if (cptDispInfo == null) { continue; }

                        Dictionary<string, object> val = new Dictionary<string, object>();
                        val.Add("object_type", "component");
                        val.Add("dev_uniq_id", view.DeviceUID);
                        val.Add("dev_model", view.ModelName);
                        val.Add("cpt_uniq_id", node.UniqueID);
                        val.Add("cpt_name", info.Name);
                        val.Add("memory_type", "component");
                        val.Add("memory_addr", node.ComponentAddress);
                        val.Add("memory_name", cptDispInfo.ComponentAddName);
                        val.Add("object_dir_path", dir);
                        val.Add("obj", null);
                        m_duplicateVals.Add(val);
                    }
                }

                // 処理対象判定
                if (obj is Designer.Diagram.IDesignerObject && (obj as Designer.Diagram.IDesignerObject).CanDuplicate())
                {
                    m_copyObjs.Add(obj);
                    bExist = true;
                }
            }

            // チェックエラー時
            if (!bExist)
            {
                return false;
            }

            // 複写対象オブジェクトが存在する
            if (m_copyObjs.Count() <= 0)
            {
                return false;
            }

            // 選択状態を複写対象オブジェクトに更新
            view.Selection.Clear();
            // The selection is replaced by m_copyObjs, dropping selected objects that did not pass
            // the checks above.
            view.Selection.AddRange(m_copyObjs);

            return true;
        }

        /// <summary>
        /// Applies only when the document's SheetLayer is "Control": returns false with a warning
        /// when any selected processor component, or one directly inside a selected block, has
        /// database type AudioComponent and ObjectDispMode "control". Other layers, and selections
        /// without such a component, return true; a missing view or a document of another type
        /// returns false.
        /// </summary>
        protected bool CheckNonDuplicateComponent(Designer.Diagram.DeviceFreeConfigDrawView view, Northwoods.Go.GoCollection objs)
        {
            if(view == null) { return false; }

            Designer.Diagram.DeviceFreeConfigDocument document = view.Document as Designer.Diagram.DeviceFreeConfigDocument;
            if(document == null) { return false; }

            if (document.SheetLayer == "Control")
            {
                bool bExistsAudioCpt = false;

                // スタンダードコンポーネント/フリーコンフィグ上制御用途のAudioComponentが含まれていない
                foreach (Northwoods.Go.GoObject obj in objs)
                {
                    if(obj is Designer.Diagram.ProcessorComponentNode)
                    {
                        Designer.Diagram.ProcessorComponentNode node = obj as Designer.Diagram.ProcessorComponentNode;
                        if (node == null) { continue; }

                        Designer.Database.DBProcessorComponent info = node.DatabaseInfo as Designer.Database.DBProcessorComponent;
                        if (info == null) { continue; }

                        if(info.Type != "AudioComponent") { continue; }

                        if(node.ObjectDispMode != "control") { continue; }

                        bExistsAudioCpt = true;

                        // The break leaves only the current loop; the flag is already set, so the
                        // remaining objects cannot change the outcome.
                        break;
                    }
                    else if(obj is Designer.Diagram.ComponentBlock)
                    {
                        Designer.Diagram.ComponentBlock block = obj as Designer.Diagram.ComponentBlock;
                        if (block == null) { continue; }

                        foreach (Northwoods.Go.GoObject cpt in block as Northwoods.Go.GoGroup)
                        {
                            Designer.Diagram.ProcessorComponentNode node = cpt as Designer.Diagram.ProcessorComponentNode;
                            if (node == null) { continue; }

                            Designer.Database.DBProcessorComponent info = node.DatabaseInfo as Designer.Database.DBProcessorComponent;
                            if (info == null) { continue; }

                            if (info.Type != "AudioComponent") { continue; }

                            if (node.ObjectDispMode != "control") { continue; }

                            bExistsAudioCpt = true;

                            break;
                        }
                    }
                }

                if(bExistsAudioCpt)
                {
                    string message = Common.localizer.GetMessage(
                    Common.localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DUPLICATE, null);
                    ShowMessageBox("warning", message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one "DatabaseKey/ComponentTypeName" string per component the duplicate would add,
        /// repeats included, so two copies of the same type count twice, and lets the view decide
        /// whether they fit. An empty list passes, and a null view or collection fails.
        /// </summary>
        protected bool CheckAddComponentCount(Designer.Diagram.DeviceFreeConfigDrawView view, Northwoods.Go.GoCollection objs)
        {
            if (view == null || objs == null) { return false; }

            bool ret = true;

            // 複製結果追加予定のコンポーネント一覧生成
            List<string> newCptList = new List<string>();
            foreach (Northwoods.Go.GoObject obj in objs)
            {
                // コンポーネント
                if (obj is Designer.Diagram.ProcessorComponentNode)
                {
                    Designer.Diagram.ProcessorComponentNode node = obj as Designer.Diagram.ProcessorComponentNode;
                    if (node != null)
                    {
                        newCptList.Add(node.DatabaseInfo.DatabaseKey + "/" + node.ComponentTypeName);
                    }
                }
                else if(obj is Designer.Diagram.ComponentBlock)
                {
                    Designer.Diagram.ComponentBlock cptBlock = obj as Designer.Diagram.ComponentBlock;
                    if(cptBlock != null)
                    {
                        foreach (Northwoods.Go.GoObject cpt in cptBlock as Northwoods.Go.GoGroup)
                        {
                            Designer.Diagram.ProcessorComponentNode node = cpt as Designer.Diagram.ProcessorComponentNode;
                            if (node != null)
                            {
                                newCptList.Add(node.DatabaseInfo.DatabaseKey + "/" + node.ComponentTypeName);
                            }
                        }
                    }
                }
            }

            // コンポーネント追加上限チェック
            if (0 < newCptList.Count)
            {
                // A false result stops the duplicate before any entry is recorded, since this
                // check runs ahead of the recording loop.
                ret = view.CanAddComponents(newCptList, true);
                return ret;
            }

            return ret;
        }

        // Cycle時呼出まで
        protected override void Cycle()
        {
            // Runs one step per call while the base state is EXEC_STATE_RUN. Success with 100
            // progress is sent only when the step just run left the state at INIT; a false step
            // result sends failure with 0 progress. base.Cycle runs afterwards in every case.
            if (ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // シーケンス実行
                if (ExecSequence())
                {
                    // 完了時は成功を通知
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100, "");
                    }
                }
                else
                {
                    // 複製失敗
                    SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0, "");
                }
            }

            // 親クラスのCycle()を呼び出す。
            base.Cycle();
        }

        // タイムアウトの発生
        protected override void Timeout()
        {
            // 複製失敗
            SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0, "");
        }

        // シーケンスの実行
        private bool ExecSequence()
        {
            bool ret = true;

            // Dispatches on the current state; INIT and NUM have no case and return false.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    ret = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_DUPLICATE_OBJECTS:
                    ret = SeqWaitDuplicateObjects();
                    break;

                case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS:
                    ret = SeqAddComponentConnects();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS:
                    ret = SeqWaitAddComponentConnects();
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Labels are made unique before SeqDuplicateObjects reads m_duplicateVals, so the request
        /// carries the new labels; a failure in either step returns false and Cycle reports
        /// failure.
        /// </summary>
        private bool SeqStart()
        {
            bool ret = true;

            // ラベル名を変更
            ret = SeqChangeObjectLabel();

            // 検索した複写オブジェクトを複写する
            if (ret)
            {
                ret = SeqDuplicateObjects();
            }

            return ret;
        }

        /// <summary>
        /// Gives each external speaker and Dante entry a label not yet in use. Starting from the
        /// existing labels, each new label is added to the list before the next entry is handled,
        /// so two copies of a speaker labelled "X" get two different names. Speakers use the
        /// parentheses delimiter and Dante devices the hyphen.
        /// </summary>
        private bool SeqChangeObjectLabel()
        {
            bool ret = true;

            List<string> speakerLabels = Designer.Common.LabelMaker.ExternalSpeakerLabels();
            List<string> danteLabels = Designer.Common.LabelMaker.DanteDeviceLabels();
            foreach (Dictionary<string, object> val in m_duplicateVals)
            {
                if (val.ContainsKey("object_type") && val["object_type"].ToString() == "external_device")
                {
                    if (val.ContainsKey("extdev_uniq_id") == false && val.ContainsKey("extdev_type") == false && val.ContainsKey("extdev_label") == false)
                    {
                        continue;
                    }

                    string extdevUID = val["extdev_uniq_id"].ToString();
                    string extdevLabel = val["extdev_label"].ToString();
                    string extdevType = val["extdev_type"].ToString();

                    if (extdevType == "Speaker")
                    {
                        extdevLabel = Common.LabelMaker.GetNameNoDup(extdevLabel, speakerLabels,
                            Common.LabelMaker.Delimiter.Parentheses, 2);
                        val["extdev_label"] = extdevLabel;
                        speakerLabels.Add(extdevLabel);
                    }
                    else if (extdevType == "Dante")
                    {
                        extdevLabel = Common.LabelMaker.GetNameNoDup(extdevLabel, danteLabels,
                            Common.LabelMaker.Delimiter.Hyphen, 2);
                        val["extdev_label"] = extdevLabel;
                        danteLabels.Add(extdevLabel);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the request entries from m_duplicateVals for the view's sheet type, serializes
        /// m_copyObjs into CAD data and sends asc_cmd:duplicate_object, moving to
        /// WAIT_DUPLICATE_OBJECTS when the send succeeds. With nothing to copy the run goes
        /// straight to INIT.
        /// </summary>
        private bool SeqDuplicateObjects()
        {
            if (Key.ContainsKey("view") == false) { return false; }

            Designer.Diagram.DesignerDrawView view = Key["view"] as Designer.Diagram.DesignerDrawView;
            if (view == null) { return false; }

            bool ret = true;

            // 変数確保
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

            if (view is Designer.Diagram.ProjectDrawView)
            {
                // デバイスの個数をカウント
                Dictionary<string, int> modelAddNums = new Dictionary<string, int>();
                // Counts the devices to add per model, so two devices of model M and one of N give
                // {M:2, N:1}; GetDuplicateValForDevice uses the count to reserve that many unit
                // IDs in a single search.
                if (0 < m_duplicateVals.Count)
                {
                    foreach (Dictionary<string, object> item in m_duplicateVals)
                    {
                        if (!item.ContainsKey("object_type") || item["object_type"].ToString() != "virtual_device" ||
                            !item.ContainsKey("dev_model"))
                        {
                            continue;
                        }

                        string model = item["dev_model"].ToString();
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

                if (0 < m_duplicateVals.Count)
                {
                    // Shared across all device entries of this call: addModelUnitIDs collects the
                    // unit IDs already handed out per model, and modelUnitIDs the free ones left
                    // over from the first search for that model.
                    Dictionary<string, List<int>> addModelUnitIDs = new Dictionary<string, List<int>>();
                    Dictionary<string, List<int>> modelUnitIDs = new Dictionary<string, List<int>>();
                    foreach (Dictionary<string, object> val in m_duplicateVals)
                    {
                        if (val.ContainsKey("object_type") == false) { continue; }
                        string objectType = val["object_type"].ToString();

                        if (objectType == "virtual_device")
                        {
                            // A device entry that cannot be built fails the whole duplicate, so no
                            // request is sent without it.
                            if (!GetDuplicateValForDevice(ref vals, ref addModelUnitIDs, ref modelUnitIDs, modelAddNums, val)) { return false; }
                        }
                        else if (objectType == "external_device" && val.ContainsKey("extdev_type"))
                        {
                            string extdevType = val["extdev_type"].ToString();

                            if (extdevType == "Speaker")
                            {
                                ret = GetDuplicateValForExternalSpeaker(ref vals, val);
                            }
                            else if (extdevType == "Dante")
                            {
                                ret = GetDuplicateValForDanteDevice(ref vals, val);
                            }
                        }
                    }
                }

            }
            else if (view is Designer.Diagram.DeviceFreeConfigDrawView)
            {
                // On a free-config sheet only component entries become request entries, each
                // getting a new address that is recorded for SeqAddComponentConnects.
                foreach(Dictionary<string, object> val in m_duplicateVals)
                {
                    if (val.ContainsKey("object_type") == false) { continue; }
                    string objectType = val["object_type"].ToString();

                    if (objectType == "component")
                    {
                        ret = GetDuplicateValForComponent(ref vals, val);
                    }
                }
            }

            // 複写対象があれば複写実行
            if (0 < m_copyObjs.Count())
            {
                // Signal-path tracing is paused while the selection is copied and resumed
                // afterwards, only when the audio flow view exists and is visible.
                bool isFlowViewVisible = (view.AudioFlowViewController != null) ? view.AudioFlowViewController.Visible : false;

                // AudioFlowViewが表示されている場合、地点の情報を取りやめる
                if (isFlowViewVisible)
                {
                    view.AudioFlowViewController.PauseTraceSignalPath();
                }

                // 複写
                string objectCadData;
                // The copy goes into a fresh document of the view document's own type, with no
                // undo manager so the copy records no undo steps, and with the same layers merged
                // in.
                Diagram.DesignerDocument copyDocument = (Diagram.DesignerDocument)Activator.CreateInstance(view.Document.GetType());
                copyDocument.UndoManager = null;
                copyDocument.MergeLayersFrom(view.Document);
                Northwoods.Go.GoCollection sortObjs = new Northwoods.Go.GoCollection();
                sortObjs.AddRange(m_copyObjs);
                // Objects are sorted by z-order first so the copies keep the original stacking
                // order.
                view.Document.Layers.SortByZOrder(sortObjs);
                copyDocument.CopyFromCollection(sortObjs, false, true, new System.Drawing.SizeF(), null);

                // AudioFlowViewが表示されていた場合、地点の情報を追跡開始する
                if (isFlowViewVisible)
                {
                    view.AudioFlowViewController.RestartTraceSignalPath();
                }

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // The copied document is saved to memory and sent as a UTF-8 string in
                    // object_cad_data, next to the sheet's id.
                    copyDocument.SaveForCopy(stream);
                    objectCadData = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }

                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("sheet_uniq_id", view.UniqueID);
                key.Add("object_cad_data", objectCadData);
                // RequestID ties the reply to this run; the wait step ignores replies carrying
                // another id.
                ret = Connector.ConnectorInterface.request(RequestID, "asc_cmd:duplicate_object", key, vals);

                // 複製リクエスト送信成功
                if(ret)
                {
                    // After a successful send the final result reports this request's key and
                    // entries instead of the original command's; Vals is the same list that later
                    // receives the add_cpt_connect reply entries.
                    m_replyCmdInfo.Key.Clear();
                    m_replyCmdInfo.Key = key;
                    m_replyCmdInfo.Vals.Clear(); ;
                    m_replyCmdInfo.Vals = vals;
                }

                // 次へ
                if (ret) { ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_DUPLICATE_OBJECTS); }
            }
            else
            {
                // 次へ
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT );
            }

            return ret;
        }


        /// <summary>
        /// Polls for the reply to the duplicate request. With nothing received it returns true and
        /// stays in this state for the next cycle.
        /// </summary>
        private bool SeqWaitDuplicateObjects()
        {
            bool ret = true;

            // 受信情報を取得
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfoList);

            // 受信情報が無い
            if (recvInfoList.Count == 0)
            {
                return true;
            }

            // 受信情報の取得
            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                // Only this run's asc_cmd:duplicate_object replies count. A result of 0x00000001u
                // is passed over like an unrelated reply, 0x80000000u fails the run, and any other
                // result moves on to ADD_COMPONENT_CONNECTS.
                if (recvInfo.RequestID != RequestID) { continue; }
                if (recvInfo.Cmd != "asc_cmd:duplicate_object") { continue; }
                if (recvInfo.Result == 0x00000001u) { continue; }

                // 異常終了
                if (recvInfo.Result == 0x80000000u)
                {
                    ret = false;
                }

                // 次へ
                if (ret)
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
                }
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds connections among the copies: every copied link and every link inside a copied
        /// block goes through GetDuplicateValForLink, and the entries are sent as add_cpt_connect
        /// for the view's device. With no entries the run goes straight to INIT; when the view is
        /// not a DeviceFreeConfigDrawView no link entries are made, so a project-sheet duplicate
        /// ends here.
        /// </summary>
        private bool SeqAddComponentConnects()
        {
            bool ret = true;
            // The range must be rebuilt before any link is examined, because
            // GetDuplicateValForLink keeps only links whose two ends both lie in it.
            m_rangeObjs = GetDuplicateRangeObjectList();

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (Northwoods.Go.GoObject obj in m_copyObjs)
            {
                if(obj is Designer.Diagram.Link)
                {
                    GetDuplicateValForLink(ref vals, obj as Designer.Diagram.Link);
                }
                else if(obj is Designer.Diagram.ComponentBlock)
                {
                    Designer.Diagram.ComponentBlock cptBlock = obj as Designer.Diagram.ComponentBlock;
                    foreach (Northwoods.Go.GoObject linkObj in cptBlock.GetTypeMatchObjects(cptBlock, typeof(Designer.Diagram.Link)))
                    {
                        Designer.Diagram.Link link = linkObj as Designer.Diagram.Link;
                        if (link != null)
                        {
                            GetDuplicateValForLink(ref vals, link, cptBlock);
                        }
                    }
                }
            }

            if(0 < vals.Count)
            {
                // The device of the free-config view is the target of the connection request.
                Designer.Diagram.DeviceFreeConfigDrawView view = Key["view"] as Designer.Diagram.DeviceFreeConfigDrawView;
                if (view == null) { return false; }

                Dictionary<string, object> reqKey = new Dictionary<string, object>();
                reqKey.Add("deviceGUID", view.DeviceUID);

                ret = Connector.ConnectorInterface.request(RequestID, "add_cpt_connect", reqKey, vals);
                
                if (ret)
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
                }
            }
            else
            {
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return ret;
        }

        /// <summary>
        /// Same polling rules as the duplicate wait, for the add_cpt_connect reply. On success the
        /// reply's entries are appended to m_replyCmdInfo.Vals and the state goes to INIT, which
        /// makes Cycle report success with them.
        /// </summary>
        private bool SeqWaitAddComponentConnects()
        {
            bool ret = true;

            // 受信情報を取得
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();
            PopReceiveInfoList(ref recvInfoList);

            // 受信情報が無い
            if (recvInfoList.Count == 0)
            {
                return true;
            }

            // 受信情報の取得
            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                if (recvInfo.RequestID != RequestID) { continue; }
                if (recvInfo.Cmd != "add_cpt_connect") { continue; }
                if (recvInfo.Result == 0x00000001u) { continue; }

                // 異常終了
                if (recvInfo.Result == 0x80000000u)
                {
                    ret = false;
                }

                if (ret)
                {
                    foreach(Dictionary<string, object> item in recvInfo.Vals)
                    {
                        m_replyCmdInfo.Vals.Add(item);
                    }
                }

                // 次へ
                if (ret)
                {
                    ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores the new state, advances the base step through NextStep and, unless the new state
        /// is INIT, reports progress of 20 times the state number, so ADD_COMPONENT_CONNECTS (3)
        /// sends 60. The progress result uses the base Key and Vals, not m_replyCmdInfo. Always
        /// returns true.
        /// </summary>
        private bool NextState(SEQ_STATE seqState)
        {
            bool ret = true;

            m_seqState = seqState;
            NextStep();
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float progress = 20.0f * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress, "");
            }

            return ret;
        }

        /// <summary>
        /// Builds the request entry for one virtual device, giving the copy a new GUID and a free
        /// unit ID for its model. Fails when a key is missing, the model was not counted, the
        /// model's unit ID range is unknown or no free ID is found; only the last case shows a
        /// warning.
        /// </summary>
        private bool GetDuplicateValForDevice(ref List<Dictionary<string, object>> vals, ref Dictionary<string, List<int>> addModelUnitIDs, ref Dictionary<string, List<int>> modelUnitIDs, Dictionary<string, int> modelAddNums, Dictionary<string, object> val)
        {
            // キーの存在チェック
            if(val.ContainsKey("dev_uniq_id") == false || val.ContainsKey("dev_unit_id") == false || val.ContainsKey("dev_model") == false ||
                val.ContainsKey("object_dir_path") == false)
            {
                return false;
            }

            Designer.Diagram.DesignerDrawView view = Key["view"] as Designer.Diagram.DesignerDrawView;
            if (view == null) { return false; }

            bool ret = true;
            string devUID = val["dev_uniq_id"].ToString();
            string devModel = val["dev_model"].ToString();

            // 追加数確認
            if (modelAddNums.ContainsKey(devModel) == false)
            {
                return false;
            }
            // addNum is how many IDs the first search for this model asks for.
            int addNum = modelAddNums[devModel];

            // 追加する予定のユニットID一覧取得
            List<int> addUnitIDs = new List<int>();
            // The list object is stored in addModelUnitIDs on first use, so adding to addUnitIDs
            // below also updates the dictionary for later devices of the same model.
            if (addModelUnitIDs.ContainsKey(devModel))
            {
                addUnitIDs = addModelUnitIDs[devModel];
            }
            else
            {
                addModelUnitIDs.Add(devModel, addUnitIDs);
            }

            List<int> unitIDs = new List<int>();
            if (modelUnitIDs.ContainsKey(devModel))
            {
                unitIDs = modelUnitIDs[devModel];
            }
            else
            {
                // Only the first device of a model runs the search; it asks for addNum IDs
                // starting at the model's range start and passes along the IDs already assigned.
                int rangeStart = 0;
                int rangeEnd = 0;
                if (Designer.Common.UnitIDSearcher.GetUnitIDRange(devModel, out rangeStart, out rangeEnd) == false)
                {
                    // ユニットID追加範囲の取得に失敗
                    return false;
                }

                Designer.Common.UnitIDSearcher.SearchResult searchResult =
                    Designer.Common.UnitIDSearcher.GetAvailableUnitIDs(
                        devModel, rangeStart, addNum, out unitIDs, addUnitIDs);
                if (searchResult != Designer.Common.UnitIDSearcher.SearchResult.SUCCESS)
                {
                    // ユニットIDの空きが無い/不明エラー
                    string message = Designer.Common.localizer.GetMessage(
                           Designer.Common.localizer.TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID, null);
                    ShowMessageBox("warning", message);
                    return false;
                }
                if (0 < unitIDs.Count) { modelUnitIDs.Add(devModel, unitIDs); }
            }

            int newUnitID = 0;
            if (0 < unitIDs.Count)
            {
                // Takes the first remaining ID. A search for model M with addNum 2 that returns
                // [5, 6] gives the first device 5, leaves [6] for the second, and an empty list
                // refuses the entry.
                newUnitID = unitIDs.First();
                unitIDs.Remove(newUnitID);
                modelUnitIDs[devModel] = unitIDs;
            }
            else
            {
                return false;
            }
            addUnitIDs.Add(newUnitID);

            Dictionary<string, object> dupVal = new Dictionary<string, object>();
            dupVal.Add("object_type", "virtual_device");
            dupVal.Add("dev_uniq_id", devUID);
            dupVal.Add("dev_unit_id", val["dev_unit_id"]);
            // The copy gets a fresh GUID, while dev_uniq_id and dev_unit_id still name the source
            // device.
            dupVal.Add("dev_new_uniq_id", Designer.Common.GuidCreator.NewGuid());
            dupVal.Add("dev_new_unit_id", newUnitID);
            dupVal.Add("object_dir_path", val["object_dir_path"]);
            dupVal.Add("sheet_uniq_id", view.UniqueID);
            vals.Add(dupVal);

            return ret;
        }
        /// <summary>
        /// Builds a speaker entry from the renamed label with a fresh GUID; the speaker way is
        /// included only when the source entry has one.
        /// </summary>
        private bool GetDuplicateValForExternalSpeaker(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // キーの存在チェック
            if (val.ContainsKey("extdev_uniq_id") == false || val.ContainsKey("extdev_model") == false ||
                val.ContainsKey("extdev_label") == false || val.ContainsKey("object_dir_path") == false)
            {
                return false;
            }

            Designer.Diagram.DesignerDrawView view = Key["view"] as Designer.Diagram.DesignerDrawView;
            if (view == null) { return false; }

            bool ret = true;
            string extdevUID = val["extdev_uniq_id"].ToString();
            string extdevModel = val["extdev_model"].ToString();
            string extdevLabel = val["extdev_label"].ToString();

            Dictionary<string, object> dupVal = new Dictionary<string, object>();
            dupVal.Add("object_type", "external_device");
            dupVal.Add("extdev_uniq_id", extdevUID);
            dupVal.Add("extdev_new_uniq_id", Designer.Common.GuidCreator.NewGuid());
            dupVal.Add("extdev_type", "Speaker");
            dupVal.Add("extdev_model", extdevModel);
            dupVal.Add("extdev_label", extdevLabel);
            dupVal.Add("object_dir_path", val["object_dir_path"]);
            dupVal.Add("sheet_uniq_id", view.UniqueID);

            // 外部スピーカの場合はオプションで出力wayがある
            if(val.ContainsKey("extdev_speaker_way"))
            {
                dupVal.Add("extdev_speaker_way", val["extdev_speaker_way"]);
            }
            vals.Add(dupVal);

            return ret;
        }

        /// <summary>
        /// Builds a Dante entry, re-deriving the type name from the channel counts through
        /// GetDeviceTypeName rather than reusing the stored object_type_name. The counts are read
        /// back through ToString and TryParse, and a count that does not parse fails the entry.
        /// </summary>
        private bool GetDuplicateValForDanteDevice(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // キーの存在チェック
            if (val.ContainsKey("extdev_uniq_id") == false || val.ContainsKey("extdev_label") == false ||
                val.ContainsKey("input_ch_num") == false || val.ContainsKey("output_ch_num") == false ||
                val.ContainsKey("object_dir_path") == false)
            {
                return false;
            }

            Designer.Diagram.DesignerDrawView view = Key["view"] as Designer.Diagram.DesignerDrawView;
            if (view == null) { return false; }

            bool ret = true;
            string extdevUID = val["extdev_uniq_id"].ToString();
            string extdevLabel = val["extdev_label"].ToString();

            int inputChNum = 0;
            int outputChNum = 0;
            if (!int.TryParse(val["input_ch_num"].ToString(), out inputChNum) ||
                !int.TryParse(val["output_ch_num"].ToString(), out outputChNum))
            {
                return false;
            }

            string extdevModel = Diagram.DanteDeviceNode.GetDeviceTypeName(inputChNum, outputChNum);

            Dictionary<string, object> dupVal = new Dictionary<string, object>();
            dupVal.Add("object_type", "external_device");
            dupVal.Add("object_type_name", extdevModel);
            dupVal.Add("extdev_uniq_id", extdevUID);
            dupVal.Add("extdev_new_uniq_id", Designer.Common.GuidCreator.NewGuid());
            dupVal.Add("extdev_type", "Dante");
            dupVal.Add("extdev_label", extdevLabel);
            dupVal.Add("input_ch_num", inputChNum);
            dupVal.Add("output_ch_num", outputChNum);
            dupVal.Add("object_dir_path", val["object_dir_path"]);
            dupVal.Add("sheet_uniq_id", view.UniqueID);
            vals.Add(dupVal);

            return ret;
        }

        /// <summary>
        /// Builds one component entry with a newly allocated address and its component ID, and
        /// records old to new in m_cptOldAddrToNewAddrs. An address already in the map returns true
        /// without a second entry, so a component listed twice is duplicated once.
        /// </summary>
        private bool GetDuplicateValForComponent(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
        {
            // キーの存在チェック
            if (val.ContainsKey("dev_uniq_id") == false || val.ContainsKey("memory_name") == false || val.ContainsKey("memory_addr") == false ||
                val.ContainsKey("object_dir_path") == false)
            {
                return false;
            }

            Designer.Diagram.DeviceFreeConfigDrawView view = Key["view"] as Designer.Diagram.DeviceFreeConfigDrawView;
            if (view == null) { return false; }

            bool ret = true;
            if (m_cptOldAddrToNewAddrs.ContainsKey(val["memory_addr"].ToString())) { return ret; }
            // A new address is taken from the view only for an address not seen before in this
            // run.
            string newCptAddr = view.GetNextComponentAddress();

            Dictionary<string, object> dupVal = new Dictionary<string, object>();
            string devUID = val["dev_uniq_id"].ToString();
            string cptName = val["memory_name"].ToString();
            string cptAddr = val["memory_addr"].ToString();

            dupVal.Add("object_type", "component");
            dupVal.Add("dev_uniq_id", devUID);
            dupVal.Add("cpt_name", cptName);
            dupVal.Add("cpt_address", cptAddr);
            dupVal.Add("cpt_new_address", newCptAddr);
            // cpt_new_id is derived by the view from the new address.
            dupVal.Add("cpt_new_id", view.GetComponentID(newCptAddr));
            dupVal.Add("object_dir_path", val["object_dir_path"]);
            vals.Add(dupVal);

            m_cptOldAddrToNewAddrs.Add(cptAddr, newCptAddr);

            return ret;
        }

        /// <summary>
        /// Turns one link into add_cpt_connect entries: its ends are resolved to component ports,
        /// and one entry is made per reached destination port when both components lie in
        /// m_rangeObjs. Returns false when the view is not a free-config view, a port cannot be
        /// resolved or an end is not a processor component; entries already added for earlier
        /// destination ports stay in vals.
        /// </summary>
        private bool GetDuplicateValForLink(ref List<Dictionary<string, object>> vals, Designer.Diagram.Link link, Designer.Diagram.ComponentBlock parent = null)
        {
            if (link == null) { return false; }
            Designer.Diagram.DeviceFreeConfigDrawView view = Key["view"] as Designer.Diagram.DeviceFreeConfigDrawView;
            if (view == null) { return false; }

            // コンポーネントを描くリンク（入力-出力）
            Designer.Diagram.Port fromPort = view.SearchFromConnectedComponentPort(link.FromPort as Designer.Diagram.Port);
            List<Designer.Diagram.Port> toPorts = view.SearchToConnectedComponentPort(link.ToPort as Designer.Diagram.Port);
            if(fromPort == null || toPorts == null) { return false; }

            foreach (Designer.Diagram.Port toPort in toPorts)
            {
                // On a receiver path only the destination is remapped. With a1 to b1 and a2 to b2
                // in the map, a link from a1 to a2 becomes b1 to b2, but when a2's port is reached
                // through a transmitter it becomes a1 to b2.
                bool bIsReceiverPath = (view.SearchFromConnectedTransmitter(toPort) != null) ? true : false;

                Designer.Diagram.ProcessorComponentNode fromCpt = fromPort.Node as Designer.Diagram.ProcessorComponentNode;
                Designer.Diagram.ProcessorComponentNode toCpt = toPort.Node as Designer.Diagram.ProcessorComponentNode;
                if (fromCpt == null || toCpt == null) { return false; }

                // Connections leading outside the duplicated range are dropped, so copies connect
                // only to each other and to the components gathered for copied receivers.
                if (m_rangeObjs.Contains(fromCpt) && m_rangeObjs.Contains(toCpt))
                {
                    string fromPortCptAddr = fromCpt.ComponentAddress;
                    string toPortCptAddr = toCpt.ComponentAddress;

                    // 受信系経路以外の場合は変換後のコンポーネントアドレスを取得
                    if (!bIsReceiverPath && m_cptOldAddrToNewAddrs.ContainsKey(fromCpt.ComponentAddress))
                    {
                        fromPortCptAddr = m_cptOldAddrToNewAddrs[fromCpt.ComponentAddress];
                    }
                    if (m_cptOldAddrToNewAddrs.ContainsKey(toCpt.ComponentAddress))
                    {
                        toPortCptAddr = m_cptOldAddrToNewAddrs[toCpt.ComponentAddress];
                    }

                    // パラメータ生成
                    Dictionary<string, object> dupVal = new Dictionary<string, object>();
                    dupVal.Add("from_cpt", fromPortCptAddr);
                    dupVal.Add("from_cpt_port", fromPort.PortID);
                    dupVal.Add("to_cpt", toPortCptAddr);
                    dupVal.Add("to_cpt_port", toPort.PortID);

                    // 追加
                    bool bAlreadyAdded = vals.Any(item => item.Count == dupVal.Count &&
                        dupVal.All(kv => item.ContainsKey(kv.Key) && Equals(item[kv.Key], kv.Value)));
                    // Two entries count as the same when they have the same keys with Equals
                    // values, so a connection met more than once is sent once.
                    if (bAlreadyAdded == false)
                    {
                        vals.Add(dupVal);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Collects m_copyObjs, the objects inside each copied block, and, for each copied
        /// receiver, the components feeding the transmitters linked to it; each object is added
        /// once. Returns an empty collection when the view is not a free-config view.
        /// </summary>
        private Northwoods.Go.GoCollection GetDuplicateRangeObjectList()
        {
            Northwoods.Go.GoCollection rangeObjs = new Northwoods.Go.GoCollection();
            Designer.Diagram.DeviceFreeConfigDrawView view = Key["view"] as Designer.Diagram.DeviceFreeConfigDrawView;

            // For each transmitter linked to the receiver, follows the first link on each
            // connected left port back to its source component and adds it to rangeObjs, which
            // lets GetDuplicateValForLink keep connections from those sources into the copied
            // receivers.
            bool GetComponentConnectedReceiver(Designer.Diagram.Receiver recv)
            {
                if(recv == null) { return false; }

                // 経路上の送信コンポーネント取得
                foreach (Northwoods.Go.GoObject transmitObj in view.SearchTransmitterConnectedReceiver(recv))
                {
                    Designer.Diagram.Transmitter transmit = transmitObj as Designer.Diagram.Transmitter;
                    if (transmit != null)
                    {
                        // 外部デバイス出力ポートまで
                        for (int j = 0; j < transmit.LeftPortsCount; j++)
                        {
                            Designer.Diagram.Port transmitPort = transmit.GetLeftPort(j) as Designer.Diagram.Port;
                            // Only left ports with at least one link are followed, and only
                            // through their first link.
                            if (transmitPort != null && 0 < transmitPort.Links.Count())
                            {
                                // 出力されているポート先を辿る
                                Designer.Diagram.ProcessorComponentNode transmitCptNode =
                                    view.SearchFromConnectedComponentPort(transmitPort.Links.First().FromPort as Designer.Diagram.Port)?.Node as Designer.Diagram.ProcessorComponentNode;
                                if (transmitCptNode != null)
                                {
                                    if (rangeObjs.Contains(transmitCptNode) == false)
                                    {
                                        rangeObjs.Add(transmitCptNode);
                                    }
                                }
                            }
                        }
                    }
                }

                return true;
            }

            // The local function reads view, so it is called only after this null check.
            if (view == null) { return rangeObjs; }
            foreach (Northwoods.Go.GoObject obj in m_copyObjs)
            {
                // Every copied object belongs to the range itself, alongside anything gathered for
                // it below.
                if (rangeObjs.Contains(obj) == false)
                {
                    rangeObjs.Add(obj);
                }

                if(obj is Designer.Diagram.Receiver)
                {
                    GetComponentConnectedReceiver(obj as Designer.Diagram.Receiver);
                }
                else if(obj is Designer.Diagram.ComponentBlock)
                {
                    // ブロック内のオブジェクト取得
                    foreach (Northwoods.Go.GoObject objInBlock in obj as Designer.Diagram.ComponentBlock)
                    {
                        // Objects directly inside a copied block count too, and receivers among
                        // them have their transmitter sources gathered as well.
                        if (rangeObjs.Contains(objInBlock) == false)
                        {
                            rangeObjs.Add(objInBlock);
                        }

                        if (objInBlock is Designer.Diagram.Receiver)
                        {
                            GetComponentConnectedReceiver(objInBlock as Designer.Diagram.Receiver);
                        }
                    }
                }
            }

            return rangeObjs;
        }
    }
}
