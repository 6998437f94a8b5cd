/*
 * Brings the DCP components on a design sheet in line with a list of unit entries by deleting and
 * then adding components. CanExecSequence does the planning. For each entry it resolves the DCP
 * component type for the unit ID, finds any existing DMEDCPComponent with that unit ID, and
 * decides whether to add, delete or replace. The results fill m_delCpts, m_addCpts and the reply
 * list in m_replyCmdInfo. The state machine then runs a Sequence_ObjectsDel child and after it a
 * Sequence_ObjectsAdd child, forwarding replies to each. Results are reported with the reply list
 * instead of the incoming values.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.Diagram;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Designer.Sequence
{
    /// <summary>
    /// The state order DEL, WAIT_DEL, ADD, WAIT_ADD keeps deletions ahead of additions. A replaced
    /// unit's delete and add entries share the same prmAddr, so the old component is removed before
    /// the new one is added there.
    /// </summary>
    internal class Sequence_DMEDCPCptsConfig : Sequence
    {
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_SEQ_DEL_OBJECTS,
            SEQ_STATE_WAIT_SEQ_DEL_OBJECTS,
            SEQ_STATE_SEQ_ADD_OBJECTS,
            SEQ_STATE_WAIT_SEQ_ADD_OBJECTS,
            SEQ_STATE_NUM,
        }

        public SEQ_STATE SeqState { get { return m_seqState; } }
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Created only when m_addCpts is non-empty; SeqWaitAddObjects polls its state and forwards
        /// replies to it.
        /// </summary>
        private Sequence_ObjectsAdd m_seqCptAdd;
        /// <summary>
        /// Created only when m_delCpts is non-empty and waited on by SeqWaitDelObjects in the same
        /// way.
        /// </summary>
        private Sequence_ObjectsDel m_seqCptDel;
        /// <summary>
        /// Filled by CanExecSequence and passed as the Vals of the add child sequence.
        /// </summary>
        private List<Dictionary<string, object>> m_addCpts = new List<Dictionary<string, object>>();
        /// <summary>
        /// Filled by CanExecSequence and passed as the Vals of the delete child sequence.
        /// </summary>
        private List<Dictionary<string, object>> m_delCpts = new List<Dictionary<string, object>>();
        /// <summary>
        /// Holds what is reported back: the original Cmd and Key, plus the per-unit add/delete list
        /// built in CanExecSequence.
        /// </summary>
        private SequenceCommandInfo m_replyCmdInfo = new SequenceCommandInfo();

        /// <summary>
        /// ＣＰＴ＿DCPの追加
        /// </summary>
        /// <param name="cmdInfo"></param>
        /// <param name="seq"></param>
        /// <param name="waitCursor"></param>
        public Sequence_DMEDCPCptsConfig(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
            // Only Cmd and Key are copied here; Vals is set later, when CanExecSequence finishes
            // planning.
            m_replyCmdInfo.Cmd = cmdInfo.Cmd;
            m_replyCmdInfo.Key = cmdInfo.Key;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequence_DMEDCPCptsConfig()
        {
        }


        /// <summary>
        /// シーケンスが走行できるかどうかを返す
        /// </summary>
        /// <returns>true:走行可、false:走行不可</returns>
        protected override bool CanExecSequence()
        {
            // The view and its DMEDocument are needed both to find existing DCP components and to
            // resolve component addresses and device IDs.
            if (!Key.ContainsKey("view")) { return false; }
            DMEDrawView draw = Key["view"] as DMEDrawView;
            if (draw == null) { return false; }
            DMEDocument doc = draw.Document as DMEDocument;
            if (doc == null) { return false; }

            // Collects the DCP components already on the document. The per-entry search below
            // matches against it by DCPUnitID.
            GoCollection collection = doc.GetTypeMatchObjects(doc, typeof(DMEDCPComponent));
            if (collection == null)
            {
                return false;
            }

            // Without the DCP processor component for this device model no type information can be
            // resolved, so nothing can be planned.
            DBProcessorComponent dbDCPComponent = GetDBDCPComponent();
            if (dbDCPComponent == null)
            {
                return false;
            }

            bool retval = true;
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            // Any entry that cannot be resolved refuses the whole sequence, though entries already
            // planned stay in m_addCpts and m_delCpts.
            foreach (Dictionary<string, object> Info in this.Vals)
            {
                // AMP_UNIT_ID
                if (!Info.ContainsKey("dev_unit_id"))
                {
                    return false;
                }
                int dev_unit_id = 0;
                // dev_unit_id is parsed from its string form, so values stored as int or as
                // numeric text both work; anything else refuses the sequence.
                if (!int.TryParse(Info["dev_unit_id"].ToString(), out dev_unit_id))
                {
                    return false;
                }

                // コンポーネント情報取得
                string dbComponentName = "DCP_" + dev_unit_id;
                // The type name is "DCP_" followed by the unit ID, so unit 3 looks up "DCP_3".
                ComponentTypeInfo compTypeInfo = dbDCPComponent.GetComponentTypeInfo(dbComponentName);
                if (compTypeInfo == null)
                {
                    return false;
                }

                // コンポーネント アドレス
                string cptPrmAddr = draw.GetComponentAddress(compTypeInfo.Ditails.FixedComponentID);
                // An empty address from GetComponentAddress means the fixed component ID has no
                // address on this view.
                if (cptPrmAddr == string.Empty)
                {
                    return false;
                }

                // 追加済みのコンポーネントを検索
                DMEDCPComponent amp = null;
                // Takes the first DCP component with the same unit ID; no match leaves amp null,
                // meaning the unit is not on the sheet yet.
                foreach (GoObject obj in collection)
                {
                    if (obj is DMEDCPComponent && ((DMEDCPComponent)obj).DCPUnitID == dev_unit_id)
                    {
                        amp = (DMEDCPComponent)obj;
                        break;
                    }
                }

                // 追加、削除するモデル名を取得
                string dev_label = string.Empty;
                string dev_model = string.Empty;
                // Label and model are used only when both keys are present; if either is missing,
                // the model stays empty and the entry counts as a removal request.
                if (Info.ContainsKey("dev_label") && Info.ContainsKey("dev_model"))
                {
                    dev_label = Info["dev_label"].ToString();
                    dev_model = Info["dev_model"].ToString();
                }

                // 追加、削除を判断
                bool isAdd = false;
                bool isDel = false;
                // The decision table, for unit 3 with existing model A: dev_model B deletes then
                // adds, dev_model A does nothing, and no dev_model deletes. With no existing
                // component, a model adds and no model does nothing.
                if (dev_model != string.Empty)
                {
                    if (amp != null)
                    {
                        if (amp.DCPModelName != dev_model)
                        {
                            isDel = true;
                            isAdd = true;
                        }
                    }
                    else
                    {
                        // Same model as the existing component leaves both flags false, so the
                        // entry adds nothing to any list.
                        isAdd = true;
                    }
                }
                else if (amp != null)
                {
                    isDel = true;
                }

                // 追加
                if (isAdd)
                {
                    // コンポーネント設定登録時に使用する情報
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // This entry feeds Sequence_ObjectsAdd: it names the component to create and
                    // the address to create it at.
                    dic.Add("object_type", ConnectorInterface.VAL_OBJ_TYPE_COMPONENT);
                    dic.Add("dev_uniq_id", draw.DeviceUID);
                    dic.Add("cptName", compTypeInfo.ComponentAddName);
                    dic.Add("prmAddr", cptPrmAddr);
                    m_addCpts.Add(dic);

                    // コンポーネント アドレス設定時に使用する情報
                    Dictionary<string, object> dic2 = new Dictionary<string, object>();
                    // This entry goes into the reply list. It carries what the receiver needs to
                    // register the new component: database key, label, type name, sheet, unit ID
                    // and model.
                    dic2.Add("operation", ConnectorInterface.VAL_ACTION_ADD);
                    dic2.Add("object_db_key", dbDCPComponent.DatabaseKey);
                    dic2.Add("dev_uniq_id", draw.DeviceUID);
                    dic2.Add("object_label", dev_label);
                    dic2.Add("object_type_name", dbComponentName);
                    dic2.Add("prmAddr", cptPrmAddr);
                    dic2.Add("sheet_uniq_id", draw.UniqueID);
                    dic2.Add("dev_unit_id", dev_unit_id);
                    dic2.Add("dev_model", dev_model);
                    list.Add(dic2);
                }
                // 削除
                if (isDel)
                {
                    // コンポーネント設定時に使用する情報
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // This entry feeds Sequence_ObjectsDel and identifies the component only by
                    // device and address.
                    dic.Add("object_type", ConnectorInterface.VAL_OBJ_TYPE_COMPONENT);
                    dic.Add("dev_uniq_id", draw.DeviceUID);
                    dic.Add("prmAddr", cptPrmAddr);
                    m_delCpts.Add(dic);

                    // コンポーネント アドレス設定時に使用する情報
                    Dictionary<string, object> dic2 = new Dictionary<string, object>();
                    // The reply entry for a deletion carries the existing diagram object itself
                    // under "obj" rather than descriptive fields.
                    dic2.Add("operation", ConnectorInterface.VAL_ACTION_DEL);
                    dic2.Add("obj", amp);
                    list.Add(dic2);
                }
            }
            // For a replaced unit the list holds an add entry followed by a delete entry for the
            // same unit.
            m_replyCmdInfo.Vals = list;

            return retval;
        }

        /// <summary>
        /// Resolves the DCP processor component in three lookups: view model to series, series to
        /// database device, device model to its processor components. A miss at any step returns
        /// null.
        /// </summary>
        protected DBProcessorComponent GetDBDCPComponent()
        {
            if (!Key.ContainsKey("view")) { return null; }
            DMEDrawView draw = Key["view"] as DMEDrawView;
            if (draw == null) { return null; }

            string series = string.Empty;
            // The series name is filled through the ref argument; a false return means the model
            // has no known series.
            if (!DevDescReaderInstance.instance().GetDevDescForSeries(
                ref series,
                draw.ModelName))
            {
                return null;
            }

            // Database devices are looked up by the key "Device:" followed by the series name.
            DBDevice dbDevice = DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + series) as DBDevice;
            if (dbDevice == null)
            {
                return null;
            }

            List<DBProcessorComponent> processorComponents = dbDevice.GetProcessorComponents(draw.ModelName);
            if (processorComponents == null)
            {
                return null;
            }

            // DCPのコンポーネント取得
            DBProcessorComponent dcpComponent = null;
            foreach (DBProcessorComponent component in processorComponents)
            {
                // The match is on the DMEDCPComponent.DatabaseKey member, and the first match
                // wins.
                if (component.DatabaseKey == DMEDCPComponent.DatabaseKey)
                {
                    dcpComponent = component;
                    break;
                }
            }
            if (dcpComponent == null)
            {
                return null;
            }

            return dcpComponent;
        }


        /// <summary>
        /// シーケンス走行
        /// </summary>
        protected override void Cycle()
        {
            if (this.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                if (ExecSequence())
                {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        // Success and failure both report m_replyCmdInfo's Key and the planned
                        // per-unit list, not the incoming Vals.
                        SendResult(Sequence.SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
                }
                else
                {
                    // The failure result still carries the planned list, whatever state was
                    // reached.
                    SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals);
                }
            }

            base.Cycle();
        }

        /// <summary>
        /// コマンド処理を強制終了させる
        /// </summary>
        protected override void Timeout()
        {
            // A timeout reports failure with the same reply data as Cycle.
            SendResult(Sequence.SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals);
        }

        private bool ExecSequence()
        {
            bool retval = true;

            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    retval = SeqStart();
                    break;

                case SEQ_STATE.SEQ_STATE_SEQ_DEL_OBJECTS:
                    retval = SeqDelObjects();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_SEQ_DEL_OBJECTS:
                    retval = SeqWaitDelObjects();
                    break;

                case SEQ_STATE.SEQ_STATE_SEQ_ADD_OBJECTS:
                    retval = SeqAddObjects();
                    break;

                case SEQ_STATE.SEQ_STATE_WAIT_SEQ_ADD_OBJECTS:
                    retval = SeqWaitAddObjects();
                    break;

                default:
                    retval = false;
                    break;
            }

            return retval;
        }


        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqStart()
        {
            bool retval = true;

            // 内部用実行？
            if (!Key.ContainsKey("internal_update"))
            {
                // Without "internal_update" in Key, the deletions and additions run. With it, the
                // sequence completes at once and only reports the planned list.
                retval = NextState(SEQ_STATE.SEQ_STATE_SEQ_DEL_OBJECTS);
            }
            else
            {
                retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqDelObjects()
        {
            bool retval = true;

            // An empty delete list skips both delete states and goes straight to the add step.
            if (0 < m_delCpts.Count)
            {
                SequenceCommandInfo cmdInfo = new SequenceCommandInfo();
                cmdInfo.Cmd = string.Empty;
                cmdInfo.Key = this.Key;
                cmdInfo.Vals = m_delCpts;
                // The child gets this sequence as its parent and an empty Cmd, with this
                // sequence's Key and the planned delete entries.
                m_seqCptDel = new Sequence_ObjectsDel(cmdInfo, this);
                if (m_seqCptDel == null)
                {
                    retval = false;
                }

                if (retval == true)
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQ_DEL_OBJECTS);
                }
            }
            else
            {
                // The add step runs in a later cycle, after NextState has recorded the state.
                retval = NextState(SEQ_STATE.SEQ_STATE_SEQ_ADD_OBJECTS);
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqWaitDelObjects()
        {
            bool retval = true;

            // While the child is running, every reply this sequence receives is handed to the
            // child, which matches them against its own request.
            if (m_seqCptDel.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommandInfo> SequenceCommandInfoListToBeRegistered = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref SequenceCommandInfoListToBeRegistered);

                foreach (SequenceCommandInfo SCI in SequenceCommandInfoListToBeRegistered)
                {
                    m_seqCptDel.PushReceiveInfo(SCI);
                }
            }
            else
            {
                // Once the child has stopped, its own SEQ_STATE_INIT is the only success signal;
                // any other state fails this sequence.
                if (m_seqCptDel.SeqState != Sequence_ObjectsDel.SEQ_STATE.SEQ_STATE_INIT)
                {
                    retval = false;
                }
                else
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_SEQ_ADD_OBJECTS);
                }
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqAddObjects()
        {
            bool retval = true;

            // An empty add list finishes the sequence, so a plan with neither adds nor deletes
            // succeeds without sending anything.
            if (0 < m_addCpts.Count)
            {
                SequenceCommandInfo cmdInfo = new SequenceCommandInfo();
                cmdInfo.Cmd = string.Empty;
                cmdInfo.Key = this.Key;
                cmdInfo.Vals = m_addCpts;
                // The child is set up like the delete child, but with the planned add entries as
                // its values.
                m_seqCptAdd = new Sequence_ObjectsAdd(cmdInfo, this);
                if (m_seqCptAdd == null)
                {
                    retval = false;
                }

                if (retval == true)
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQ_ADD_OBJECTS);
                }
            }
            else
            {
                retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return retval;
        }

        /// <returns>true:成功、false:しっぱい</returns>
        private bool SeqWaitAddObjects()
        {
            bool retval = true;

            // Replies are forwarded to the add child while it runs, as in SeqWaitDelObjects.
            if (m_seqCptAdd.ExecState == Sequence.EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommandInfo> SequenceCommandInfoListToBeRegistered = new List<SequenceCommandInfo>();
                PopReceiveInfoList(ref SequenceCommandInfoListToBeRegistered);

                foreach (SequenceCommandInfo SCI in SequenceCommandInfoListToBeRegistered)
                {
                    m_seqCptAdd.PushReceiveInfo(SCI);
                }
            }
            else
            {
                // The add child must have reached its own INIT state; otherwise the whole
                // configuration is reported as failed.
                if (m_seqCptAdd.SeqState != Sequence_ObjectsAdd.SEQ_STATE.SEQ_STATE_INIT)
                {
                    retval = false;
                }
                else
                {
                    retval = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return retval;
        }

        private bool NextState(SEQ_STATE seqState)
        {
            bool retval = true;

            m_seqState = seqState;

            NextStep();

            if (m_seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // SEQ_STATE_NUM is 6, so each state is worth 100 / 6 = 16.67 percent. Entering
                // SEQ_STATE_SEQ_DEL_OBJECTS (2) reports 33, and entering SEQ_STATE_SEQ_ADD_OBJECTS
                // (4) reports 66 after truncation.
                float percent = (float)(100.0f / (int)SEQ_STATE.SEQ_STATE_NUM) * (int)m_seqState;
                SendResult(Sequence.SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)percent);
            }

            return retval;
        }
    }
}
