/*
 * Deletes the objects listed in Vals through a chain of connector requests, run as a state machine
 * that takes one step each time Cycle is called. CanExecSequence first refuses the delete if the
 * view is missing, if a listed device is online, or if an audio component is listed on the control
 * layer. ExecSequence then dispatches on m_seqState. If any listed entry has one of the generic
 * object types, one delete request is sent and the sequence ends after its answer. Otherwise port
 * labels are edited through a child sequence, and then component connections, component info and
 * card info are deleted in that order, with each request state followed by its own wait state.
 * Every state change goes through NextState, which reports progress, and reaching SEQ_STATE_INIT
 * makes Cycle report success at 100 percent.
 */
namespace Designer.Sequence
{
    using System.Collections.Generic;
    using Designer.Common;
    using Designer.Connector;
    using Designer.Database;
    using Designer.Diagram;
    using Northwoods.Go;

    /// <summary>
    /// オブジェクト削除シーケンスクラス
    /// </summary>
    internal class Sequence_ObjectsDel : Sequence
    {
        /// <summary>
        /// The numeric values also serve as progress steps: NextState reports 100 / SEQ_STATE_NUM *
        /// value percent, so the order of these values sets the order of the progress reported.
        /// </summary>
        public enum SEQ_STATE
        {
            /// <summary>
            /// Terminal state: once a step moves here, Cycle reports success. ExecSequence has no
            /// case for it, so it returns false through the default branch.
            /// </summary>
            SEQ_STATE_INIT = 0,                          // 初期化ステート
            SEQ_STATE_START = 1,                         // 開始ステート
            /// <summary>
            /// Shares the value 1 with SEQ_STATE_START, so ExecSequence handles it through the
            /// SEQ_STATE_START case.
            /// </summary>
            SEQ_STATE_DEL_OBJECTS = 1,                   // オブジェクト削除ステート
            SEQ_STATE_WAIT_DEL_OBJECTS = 2,              // オブジェクト削除応答待ちステート
            SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT = 3,      // ポートラベル変更シーケンスステート
            SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT = 4, // ポートラベル変更シーケンス応答待ちステート
            SEQ_STATE_DEL_COMPONENT_CONNECTS = 5,        // コンポーネント接続_削除ステート
            SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS = 6,   // コンポーネント接続_削除応答待ちステート
            SEQ_STATE_DEL_COMPONENTS = 7,                // コンポーネント情報_削除ステート
            SEQ_STATE_WAIT_DEL_COMPONENTS = 8,           // コンポーネント情報_削除応答待ちステート
            SEQ_STATE_DEL_CARDS = 9,                     // カード情報_削除ステート
            SEQ_STATE_WAIT_DEL_CARDS = 10,               // カード情報_削除応答待ちステート
            /// <summary>
            /// Implicitly 11, one past SEQ_STATE_WAIT_DEL_CARDS; it is used only as the divisor for
            /// progress.
            /// </summary>
            SEQ_STATE_NUM                                // ステート総数
        }

        /// <summary>
        /// ポートラベル変更シーケンス
        /// </summary>
        private Sequence_PortsLabelEdit m_seqPortsLabelEdit;

        /// <summary>
        /// シーケンスステイト
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// シーケンスステイト
        /// </summary>
        public SEQ_STATE SeqState { get { return this.m_seqState; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequence_ObjectsDel(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor)
        {
        }

        /// <summary>
        /// シーケンス実行可否
        /// </summary>
        /// <returns>true=可, false=不可</returns>
        protected override bool CanExecSequence()
        {
            // The "view" entry of Key is required; without it the delete is refused.
            if (true != this.Key.ContainsKey("view"))
            {
                return false;
            }

            // The as cast gives null for any other object type, and that also refuses the delete.
            DesignerDrawView view = this.Key["view"] as DesignerDrawView;
            if (null == view)
            {
                return false;
            }

            // Views that are neither project sheets nor device-free-config sheets pass with no
            // further checks.
            bool ret = true;
            if (view is ProjectDrawView)
            {
                ret = this.CanExecSequenceForProjectSheet(view as ProjectDrawView);
            }
            else if (view is DeviceFreeConfigDrawView)
            {
                ret = this.CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);
            }

            return ret;
        }

        /// <summary>
        /// シーケンス実行可否(プロジェクトシート)
        /// </summary>
        /// <param name="view">変更対象</param>
        /// <returns>true=可, false=不可</returns>
        protected virtual bool CanExecSequenceForProjectSheet(ProjectDrawView view)
        {
            if (null == view)
            {
                return false;
            }

            // On project sheets an empty Vals list is refused, although the device-free-config
            // check has no such test.
            if (0 >= this.Vals.Count)
            {
                return false;
            }

            bool isOnline = false;
            // The scan stops at the first DeviceNode whose Status is "online". The user is then
            // warned and the whole delete is refused, not only that node.
            foreach (Dictionary<string, object> val in this.Vals)
            {
                if (true == val.ContainsKey("obj"))
                {
                    DeviceNode dvNode = val["obj"] as DeviceNode;
                    if (null != dvNode)
                    {
                        if ("online" == dvNode.Status)
                        {
                            isOnline = true;
                            break;
                        }
                    }
                }
            }

            if (true == isOnline)
            {
                string message = localizer.GetMessage(localizer.TR_KEY_ONLINE_DEVICE_DELETE);
                this.ShowMessageBox("warning", message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// シーケンス実行可否(デバイスフリー構成シート)
        /// </summary>
        /// <param name="view">変更対象</param>
        /// <returns>true=可, false=不可</returns>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
        {
            if (null == view)
            {
                return false;
            }

            // The cast to GoView reaches the Northwoods document; if the document is of another
            // type, the delete is refused.
            DeviceFreeConfigDocument doc = ((GoView)view).Document as DeviceFreeConfigDocument;
            if (null == doc)
            {
                return false;
            }

            // The audio-component rule applies only on the "Control" sheet layer; every other
            // layer passes.
            if (doc.SheetLayer == "Control")
            {
                // コントロール層かつ、AudioComponentの場合の削除禁止チェック
                bool isAudio = false;
                foreach (Dictionary<string, object> val in this.Vals)
                {
                    if (true == val.ContainsKey("obj"))
                    {
                        ProcessorComponentNode cptNode = val["obj"] as ProcessorComponentNode;
                        if (null != cptNode)
                        {
                            DBProcessorComponent cptInfo = cptNode.DatabaseInfo as DBProcessorComponent;
                            if (null != cptInfo)
                            {
                                // Both conditions must hold: the database type must be
                                // "AudioComponent" and the node must be shown in "control" display
                                // mode.
                                if (("AudioComponent" == cptInfo.Type) && ("control" == cptNode.ObjectDispMode))
                                {
                                    isAudio = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (true == isAudio)
                {
                    string message = localizer.GetMessage(localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DELETE);
                    this.ShowMessageBox("warning", message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// シーケンス主処理
        /// </summary>
        protected override void Cycle()
        {
            // A step runs only while the base class reports the run state, but base.Cycle below
            // runs on every call.
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                if (this.ExecSequence() == false)
                {
                    // A step that returns false is reported as a failure with 0 progress, and
                    // m_seqState stays where it was.
                    this.SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
                }
                else
                {
                    // Success is reported only after a step has moved the state to SEQ_STATE_INIT,
                    // for example after SeqWaitDelCards, or when SeqDelComponents finds no
                    // component entry.
                    if (this.m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        this.SendResult(SEQ_RESULT_FLAG_SUCCEEDED, this.Key, this.Vals, 100, "");
                    }
                }
            }

            /* 親クラスの主処理 */
            base.Cycle();
        }

        /// <summary>
        /// 応答タイムアウト
        /// </summary>
        protected override void Timeout()
        {
            // A timeout is reported the same way as a failed step, with 0 progress.
            this.SendResult(SEQ_RESULT_FLAG_FAILED, this.Key, this.Vals, 0, "");
        }

        /// <summary>
        /// シーケンスの実行
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool ExecSequence()
        {
            bool ret = true;

            // Each case calls one step method. Request steps send a connector request and move to
            // their wait state, and wait steps move on once a matching answer arrives.
            // SEQ_STATE_INIT and SEQ_STATE_NUM fall to the default branch and give false.
            switch (this.m_seqState)
            {
                /* オブジェクト削除要求 */
                case SEQ_STATE.SEQ_STATE_START:
                    {
                        ret = this.SeqDelObjects();
                    }
                    break;
                /* オブジェクト削除応答待ち */
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_OBJECTS:
                    {
                        ret = this.SeqWaitDelObjects();
                    }
                    break;
                /* ポートラベル変更シーケンス実行 */
                case SEQ_STATE.SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT:
                    {
                        ret = this.SeqSetPortsLabelEdit();
                    }
                    break;
                /* ポートラベル変更シーケンス応答待ち */
                case SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT:
                    {
                        ret = this.SeqWaitSetPortsLabelEdit();
                    }
                    break;
                /* コンポーネント間接続情報削除要求 */
                case SEQ_STATE.SEQ_STATE_DEL_COMPONENT_CONNECTS:
                    {
                        ret = this.SeqDelComponentConnects();
                    }
                    break;
                /* コンポーネント間接続情報削除応答待ち */
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS:
                    {
                        ret = this.SeqWaitDelComponentConnects();
                    }
                    break;
                /* コンポーネント情報削除要求 */
                case SEQ_STATE.SEQ_STATE_DEL_COMPONENTS:
                    {
                        ret = this.SeqDelComponents();
                    }
                    break;
                /* コンポーネント情報削除応答待ち */
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENTS:
                    {
                        ret = this.SeqWaitDelComponents();
                    }
                    break;
                /* カード情報削除要求 */
                case SEQ_STATE.SEQ_STATE_DEL_CARDS:
                    {
                        ret = this.SeqDelCards();
                    }
                    break;
                /* カード情報削除応答待ち */
                case SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS:
                    {
                        ret = this.SeqWaitDelCards();
                    }
                    break;
                /* ここにはこない */
                default:
                    {
                        /* エラー処理 */
                        ret = false;
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// オブジェクト削除要求
        /// <returns>false=失敗, true=成功</returns>
        /// </summary>
        private bool SeqDelObjects()
        {
            bool result = true;

            // Only entries whose object_type is one of the five listed kinds are sent, and each
            // dictionary is passed as it is, with all its keys.
            List<Dictionary<string, object>> target_obj = new List<Dictionary<string, object>>();
            foreach (var val in this.Vals)
            {
                if (val.ContainsKey("object_type"))
                {
                    string type = val["object_type"].ToString();
                    if (("virtual_device" == type)
                        || ("external_device" == type)
                        || ("zone" == type)
                        || ("zoneitem" == type)
                        || ("user_defined_group" == type)
                        )
                    {
                        target_obj.Add(val);
                    }
                }
            }

            // If any such entry exists, the sequence ends after its answer, because
            // SeqWaitDelObjects moves to SEQ_STATE_INIT. Port labels, connections, components and
            // cards are therefore handled only when no such entry is present.
            if (0 < target_obj.Count)
            {
                // The request carries this sequence's RequestID and Key. SeqWaitDelObjects matches
                // answers on that RequestID and on the command string.
                result = ConnectorInterface.request(
                    this.RequestID,
                    "asc_cmd:del_object",
                    this.Key,
                    target_obj
                );

                // If sending fails, the state stays at SEQ_STATE_START and false is returned,
                // which Cycle reports as a failure.
                if (true == result)
                {
                    result = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_OBJECTS);
                }
            }
            else
            {
                /* 次ステップ */
                result = this.NextState(SEQ_STATE.SEQ_STATE_SEQ_SET_PORTS_LABEL_EDIT);
            }

            return result;
        }

        /// <summary>
        /// オブジェクト削除応答待ち
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqWaitDelObjects()
        {
            bool result = true;
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();

            /* 処理対象が存在しない場合は正常とする */
            this.PopReceiveInfoList(ref recvInfoList);
            // If no answers are queued yet, the step succeeds without changing state, so the next
            // Cycle call checks again.
            if (0 == recvInfoList.Count)
            {
                return true;
            }

            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                // Answers that carry another RequestID or another command are skipped.
                if (recvInfo.RequestID != this.RequestID)
                {
                    continue;
                }

                if (recvInfo.Cmd != "asc_cmd:del_object")
                {
                    continue;
                }

                // A Result of 1u leaves the state unchanged, so the wait goes on. A Result of
                // 0x80000000u makes the step return false. Any other value ends the sequence at
                // SEQ_STATE_INIT.
                if (recvInfo.Result != 1u)
                {
                    if (recvInfo.Result == 0x80000000u)
                    {
                        result = false;
                    }

                    // Once result is false it stays false, so a later matching answer in the same
                    // batch cannot advance the state.
                    if (true == result)
                    {
                        /* 終了 */
                        result = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// ポートラベル変更シーケンス実行
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqSetPortsLabelEdit()
        {
            bool result = true;

            // An entry qualifies only if it has obj, new:label and label; qualifying entries are
            // passed unchanged to the child sequence.
            List<Dictionary<string, object>> cmd = new List<Dictionary<string, object>>();
            foreach (var val in this.Vals)
            {
                if (val.ContainsKey("obj") &&
                    val.ContainsKey("new:label") &&
                    val.ContainsKey("label")
                    )
                {
                    cmd.Add(val);
                }
            }

            // If no entry qualifies, no child is created and the sequence goes straight to
            // deleting component connections.
            if (0 < cmd.Count)
            {
                /* ポートラベル変更シーケンス起動 */
                SequenceCommandInfo cmdInfo = new SequenceCommandInfo("", this.Key, cmd);
                // The child gets a freshly made UUID as its RequestID, separate from this
                // sequence's own RequestID, and this sequence is passed to it as its parent.
                cmdInfo.RequestID = UuidMaker.NewUuidString();

                /* 各コンポーネント本体の設定 */
                this.m_seqPortsLabelEdit = new Sequence_PortsLabelEdit(cmdInfo, this);
                if (null == this.m_seqPortsLabelEdit)
                {
                    result = false;
                }

                if (true == result)
                {
                    /* 次ステップ */
                    result = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_SEQ_SET_PORTS_LABEL_EDIT);
                }
            }
            else
            {
                /* 次ステップ */
                result = this.NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENT_CONNECTS);
            }

            return result;
        }

        /// <summary>
        /// ポートラベル変更シーケンス応答待ち
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqWaitSetPortsLabelEdit()
        {
            bool result = true;

            // m_seqPortsLabelEdit is set in SeqSetPortsLabelEdit just before that method moves to
            // this state, which is the only path into it.
            if (this.m_seqPortsLabelEdit.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();

                /* 応答取得 */
                this.PopReceiveInfoList(ref recvInfoList);

                // Every answer popped here is forwarded to the child unfiltered; this sequence
                // does not inspect them itself.
                foreach (SequenceCommandInfo recvInfo in recvInfoList)
                {
                    /* ポートラベル変更シーケンスへ応答を渡す */
                    this.m_seqPortsLabelEdit.PushReceiveInfo(recvInfo);
                }
            }
            else
            {
                // Once the child stops running, its own SeqState decides the outcome: only
                // SEQ_STATE_INIT counts as success, and any other state fails this sequence too.
                if (this.m_seqPortsLabelEdit.SeqState != Sequence_PortsLabelEdit.SEQ_STATE.SEQ_STATE_INIT)
                {
                    /* エラー終了 */
                    result = false;
                }
                else
                {
                    /* 次ステップ */
                    result = this.NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENT_CONNECTS);
                }
            }

            return result;
        }

        /// <summary>
        /// コンポーネント間接続情報削除要求
        /// <returns>false=失敗, true=成功</returns>
        /// </summary>
        private bool SeqDelComponentConnects()
        {
            bool result = true;

            List<Dictionary<string, object>> target_obj = new List<Dictionary<string, object>>();
            foreach (var val in this.Vals)
            {
                // An entry counts as a connection only if it has all four endpoint keys. Only
                // those four values are copied into the payload; all other keys are dropped.
                if (val.ContainsKey("from_cpt") &&
                    val.ContainsKey("from_cpt_port") &&
                    val.ContainsKey("to_cpt") &&
                    val.ContainsKey("to_cpt_port")
                    )
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("from_cpt", val["from_cpt"]);
                    dic.Add("from_cpt_port", val["from_cpt_port"]);
                    dic.Add("to_cpt", val["to_cpt"]);
                    dic.Add("to_cpt_port", val["to_cpt_port"]);

                    target_obj.Add(dic);
                }
            }

            // If there are no connection entries, the step skips straight to deleting component
            // info.
            if (0 < target_obj.Count)
            {
                // The device id comes from Key, not from the entries. If it is absent, the step
                // fails before any request is sent and the state is left unchanged.
                if (false == this.Key.ContainsKey("dev_uniq_id"))
                {
                    return false;
                }

                Dictionary<string, object> key = new Dictionary<string, object>();
                // The request key names the value deviceGUID, although it is stored under
                // dev_uniq_id.
                key.Add("deviceGUID", this.Key["dev_uniq_id"]);

                result = ConnectorInterface.request(
                    this.RequestID,
                    "del_cpt_connect",
                    key,
                    target_obj
                );

                if (true == result)
                {
                    // After sending, SeqWaitDelComponentConnects matches answers by RequestID and
                    // by the del_cpt_connect command.
                    result = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENT_CONNECTS);
                }
            }
            else
            {
                /* 次ステップ */
                result = this.NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENTS);
            }

            return result;
        }

        /// <summary>
        /// コンポーネント間接続情報削除応答待ち
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqWaitDelComponentConnects()
        {
            bool result = true;
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();

            /* 処理対象が存在しない場合は正常とする */
            this.PopReceiveInfoList(ref recvInfoList);
            // As in SeqWaitDelObjects, an empty batch keeps the step waiting instead of failing.
            if (0 == recvInfoList.Count)
            {
                return true;
            }

            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                if (recvInfo.RequestID != this.RequestID)
                {
                    continue;
                }

                if (recvInfo.Cmd != "del_cpt_connect")
                {
                    continue;
                }

                // Same answer rule as the other wait steps: 1u keeps waiting, 0x80000000u fails,
                // and any other value moves on to deleting component info.
                if (recvInfo.Result != 1u)
                {
                    if (recvInfo.Result == 0x80000000u)
                    {
                        result = false;
                    }

                    if (true == result)
                    {
                        /* 次ステップ */
                        result = this.NextState(SEQ_STATE.SEQ_STATE_DEL_COMPONENTS);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// コンポーネント情報削除要求
        /// <returns>false=失敗, true=成功</returns>
        /// </summary>
        private bool SeqDelComponents()
        {
            bool result = true;

            // cmpPrmAddrList holds the addresses already added, so that each prmAddr is sent only
            // once.
            List<string> cmpPrmAddrList = new List<string>();
            Dictionary<string, object> key = new Dictionary<string, object>();
            List<Dictionary<string, object>> target_obj = new List<Dictionary<string, object>>();
            foreach (var val in this.Vals)
            {
                if (val.ContainsKey("object_type") &&
                    ("component" == val["object_type"].ToString())
                    )
                {
                    // A component entry missing either dev_uniq_id or prmAddr fails the whole step
                    // before any request is sent.
                    if (false == val.ContainsKey("dev_uniq_id") ||
                        false == val.ContainsKey("prmAddr"))
                    {
                        return false;
                    }

                    // Only the first component entry's dev_uniq_id becomes deviceGUID; the device
                    // ids of later entries are not compared.
                    if (false == key.ContainsKey("deviceGUID"))
                    {
                        key.Add("deviceGUID", val["dev_uniq_id"]);
                    }

                    string prmAddr = val["prmAddr"].ToString();
                    // For example, component entries with prmAddr "A", "B", "A" give a payload of
                    // two entries, A and B, each holding only prmAddr.
                    if (false == cmpPrmAddrList.Contains(prmAddr))
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("prmAddr", prmAddr);
                    
                        target_obj.Add(dic);
                        cmpPrmAddrList.Add(prmAddr);
                    }
                }
            }

            // If there is no component entry, the sequence ends at SEQ_STATE_INIT, so card info is
            // deleted only after component info has been.
            if (0 < target_obj.Count)
            {
                result = ConnectorInterface.request(
                    this.RequestID,
                    "del_cpt_info",
                    key,
                    target_obj
                );

                if (true == result)
                {
                    result = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_COMPONENTS);
                }
            }
            else
            {
                /* 次ステップ */
                result = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return result;
        }

        /// <summary>
        /// コンポーネント情報削除応答待ち
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqWaitDelComponents()
        {
            bool result = true;
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();

            /* 処理対象が存在しない場合は正常とする */
            this.PopReceiveInfoList(ref recvInfoList);
            if (0 == recvInfoList.Count)
            {
                return true;
            }

            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                if (recvInfo.RequestID != this.RequestID)
                {
                    continue;
                }

                if (recvInfo.Cmd != "del_cpt_info")
                {
                    continue;
                }

                // Same answer rule as the other wait steps; a Result other than 1u and 0x80000000u
                // moves on to deleting card info.
                if (recvInfo.Result != 1u)
                {
                    if (recvInfo.Result == 0x80000000u)
                    {
                        result = false;
                    }

                    if (true == result)
                    {
                        /* 次ステップ */
                        result = this.NextState(SEQ_STATE.SEQ_STATE_DEL_CARDS);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// カード情報削除要求
        /// <returns>false=失敗, true=成功</returns>
        /// </summary>
        private bool SeqDelCards()
        {
            bool result = true;

            // Entries are deduplicated on the device id and slot id joined by "/", for example
            // "D1/3".
            List<string> cardSlotIDList = new List<string>();
            Dictionary<string, object> key = new Dictionary<string, object>();
            List<Dictionary<string, object>> target_obj = new List<Dictionary<string, object>>();
            foreach (var val in this.Vals)
            {
                if (val.ContainsKey("object_type") &&
                    ("component" == val["object_type"].ToString())
                    )
                {
                    // Component entries without dev_uniq_id or slotID are skipped rather than
                    // failing the step, unlike in SeqDelComponents.
                    if (val.ContainsKey("dev_uniq_id") && val.ContainsKey("slotID"))
                    {
                        string deviceUniqueid = val["dev_uniq_id"].ToString();
                        string slotid = val["slotID"].ToString();
                        string uniqueSlotIDStr = deviceUniqueid + "/" + slotid;

                        // For example, entries (D1, 3), (D1, 3) and (D1, 4) give two payload
                        // entries, with slotID "3" and slotID "4".
                        if (false == cardSlotIDList.Contains(uniqueSlotIDStr))
                        {
                            // The key holds the device id of the first card added; the payload
                            // entries carry only slotID.
                            if (false == key.ContainsKey("deviceGUID"))
                            {
                                key.Add("deviceGUID", deviceUniqueid);
                            }

                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("slotID", slotid);

                            target_obj.Add(dic);
                            cardSlotIDList.Add(uniqueSlotIDStr);
                        }
                    }
                }
            }

            // If there is no card to delete, the sequence ends at SEQ_STATE_INIT.
            if (0 < target_obj.Count)
            {
                result = ConnectorInterface.request(
                    this.RequestID,
                    "del_card_info",
                    key,
                    target_obj
                );

                if (true == result)
                {
                    result = this.NextState(SEQ_STATE.SEQ_STATE_WAIT_DEL_CARDS);
                }
            }
            else
            {
                /* 次ステップ */
                result = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
            }

            return result;
        }

        /// <summary>
        /// カード情報削除応答待ち
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        private bool SeqWaitDelCards()
        {
            bool result = true;
            List<SequenceCommandInfo> recvInfoList = new List<SequenceCommandInfo>();

            /* 処理対象が存在しない場合は正常とする */
            this.PopReceiveInfoList(ref recvInfoList);
            if (0 == recvInfoList.Count)
            {
                return true;
            }

            foreach (SequenceCommandInfo recvInfo in recvInfoList)
            {
                if (recvInfo.RequestID != this.RequestID)
                {
                    continue;
                }

                if (recvInfo.Cmd != "del_card_info")
                {
                    continue;
                }

                // Same answer rule as the other wait steps; any Result other than 1u and
                // 0x80000000u ends the sequence at SEQ_STATE_INIT, which Cycle reports as success.
                if (recvInfo.Result != 1u)
                {
                    if (recvInfo.Result == 0x80000000u)
                    {
                        result = false;
                    }

                    if (true == result)
                    {
                        /* 終了 */
                        result = this.NextState(SEQ_STATE.SEQ_STATE_INIT);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 次のステートに移行する
        /// </summary>
        /// <returns>false=失敗, true=成功</returns>
        /// <param name="seqState">次のステート</param>
        private bool NextState(SEQ_STATE seqState)
        {
            // result is never changed, so this method always returns true, and each caller's
            // outcome depends only on its own request call.
            bool result = true;

            /* シーケンスステートを変更 */
            this.m_seqState = seqState;

            /* 次に進むための余計な応答を受信するための設定 */
            this.NextStep();

            // The state is set and NextStep is called before progress is sent. SEQ_STATE_INIT
            // sends no progress here because Cycle reports it as success with 100.
            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                /* 進捗状況をコールバック返却する */
                float progress = 100.0f / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                // For example, moving to SEQ_STATE_WAIT_DEL_COMPONENTS (8) gives 100 / 11 * 8 ≈
                // 72.7, which the int cast truncates to 72.
                this.SendResult(SEQ_RESULT_FLAG_EXCUTEING, this.Key, this.Vals, (int)progress, "");
            }

            return result;
        }
    }
}
