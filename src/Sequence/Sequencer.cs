/*
 * Runs queued sequence requests one at a time from a 10 ms Windows Forms timer. Request appends a
 * command to a FIFO list, while RegistReply and RegistNotify add replies and notifications to a
 * separate reserved list under a mutex. Each tick takes and empties the reserved list under that
 * mutex. If a sequence is running, it receives those commands and is released once it reports END.
 * Otherwise the oldest request is popped, and StartSequense maps its command name to a sequence
 * class. A finished sequence is cleared on one tick and the next request starts on a later tick;
 * IsExecuting reports whether, and which, command is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Sequence;
using Designer.Diagram;

namespace Designer.Sequence
{
    // Sequencer Singletonクラス
    public sealed class SequencerInstance
    {
        /// <summary>
        /// Created on the first instance() call and reused afterwards. Creating it starts a Windows
        /// Forms timer, whose Tick events are raised through the message loop of the thread that
        /// created it.
        /// </summary>
        private static Sequencer sequencer;
        public static Sequencer instance()
        {
            return sequencer != null ? sequencer : (sequencer = new Sequencer());
        }
    }

    /// <summary>
    /// Sequencer
    /// シーケンサのプロセス間割り込み実装
    /// </summary>
    public sealed class Sequencer
    {
        /// <summary>
        /// Timer period in milliseconds. At most one request is started per tick.
        /// </summary>
        private const int INTERVAL_TIME = 10;

        // プロセス間(特にThread間)でのやり取りではメソッドを跨いでくるのでステートを使う
        private Sequence m_execSeq;                                     // 実行中シーケンスリクエスト(Notifyは含まない)
        private List<SequenceCommandInfo> m_seqs;                       // シーケンスコマンドリクエストキュー
        // Timer
        private System.Windows.Forms.Timer m_timer;
        // Mutex
        private System.Threading.Mutex m_mutex = new System.Threading.Mutex();
        // 予約リプライ・ノーティファイ
        private List<SequenceCommandInfo> m_reservedCommands = new List<SequenceCommandInfo>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Sequencer()
        {
            // シーケンスリクエストキュー
            m_seqs = new List<SequenceCommandInfo>();

            // タイマー
            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = INTERVAL_TIME;
            // OnTimedEvent is the only place that starts or releases a sequence, so all sequence
            // execution happens on timer ticks.
            m_timer.Tick += new EventHandler(OnTimedEvent);
            // Ticking starts at construction; no further call is needed to enable it.
            m_timer.Start();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Sequencer()
        {
            // Stops and releases the timer so no further Tick reaches this instance. Removing a
            // freshly built delegate works because delegates compare equal by target and method.
            if (m_timer != null)
            {
                m_timer.Tick -= new EventHandler(OnTimedEvent);
                m_timer.Stop();
                m_timer.Dispose();
                m_timer = null;
            }
        }

        //----------------------------------------------------------------------
        public bool RegistNotify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // The mutex serialises this with the tick, which copies and clears m_reservedCommands
            // in one locked step.
            m_mutex.WaitOne();
            SequenceCommandInfo regInfo = new SequenceCommandInfo();
            regInfo.Type = "notify";
            regInfo.Cmd = cmd;
            regInfo.Key = key;
            regInfo.Vals = vals;
            m_reservedCommands.Add(regInfo);
            m_mutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// Same as RegistNotify, but tagged reply and also carrying the request ID, result code,
        /// progress and message.
        /// </summary>
        public bool RegistReply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
        {
            m_mutex.WaitOne();
            SequenceCommandInfo regInfo = new SequenceCommandInfo();
            regInfo.Type = "reply";
            regInfo.RequestID = reqUID;
            regInfo.Cmd = cmd;
            regInfo.Key = key;
            regInfo.Vals = vals;
            regInfo.Result = reqResult;
            regInfo.Progress = progress;
            regInfo.Msg = msg;
            m_reservedCommands.Add(regInfo);
            m_mutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// コマンドリクエスト
        /// </summary>
        public bool Request(string reqID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, object sender)
        {
            bool ret = true;
            // Adds the sending view under SEQKEY_VIEW when it is missing. This writes into the
            // caller's own dictionary, and sequences such as Sequence_DMECptDynamicPortsDel refuse
            // to run without the key.
            if (key.ContainsKey(SequenceCommandKey.SEQKEY_VIEW) == false && sender is DesignerDrawView)
                key.Add(SequenceCommandKey.SEQKEY_VIEW, sender as DesignerDrawView);

            // コマンド情報追加
            SequenceCommandInfo reqCmd = new SequenceCommandInfo(reqID, cmd, key, vals);
            if (reqCmd != null)
            {
                // Type and Sender are set here because the constructor used does not take them.
                reqCmd.Type = "request";
                reqCmd.Sender = sender;
                // Appended at the end while Pop takes from the front, so requests start in arrival
                // order.
                m_seqs.Add(reqCmd);
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// コマンドリクエストキューからリクエストを取り出す
        /// 取り出し後はキューから削除
        /// </summary>
        private SequenceCommandInfo Pop()
        {
            SequenceCommandInfo command = null;
            // An empty queue yields null, which StartSequense ignores.
            if (m_seqs.Count != 0)
            {
                // First() followed by RemoveAt(0) keeps FIFO order; the remaining entries shift
                // down by one.
                command = m_seqs.First();
                m_seqs.RemoveAt(0);
            }
            return command;
        }

        /// <summary>
        /// 定周期実行
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(Object source, EventArgs e)
        {
            // Mutex Lock
            m_mutex.WaitOne();

            // Works on a snapshot so the mutex is held only for the copy and clear, not while
            // sequences run.
            List<SequenceCommandInfo> reservedCommands = new List<SequenceCommandInfo>();
            reservedCommands.AddRange(m_reservedCommands);
            m_reservedCommands.Clear();

            // Mutex Unlock
            m_mutex.ReleaseMutex();

            // 予約済のレスポンス・ノーティファイをシーケンスの待ちキューに挿入する
            if (m_execSeq != null)
            {
                // The running sequence receives the whole snapshot, even when it is empty.
                // ExecSequense then checks whether that sequence has reached END.
                m_execSeq.PushReceiveInfo(reservedCommands);
                ExecSequense();
            }
            else
            {
                // Commands reserved while nothing runs were already taken off the list above and
                // go nowhere; only a queued request is started here.
                StartSequense(Pop());
            }
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        private bool ExecSequense()
        {
            // Returns false only when no sequence is held.
            bool ret = true;

            // 前回実行中のシーケンスがなければなにもしない
            if (m_execSeq == null)
            {
                ret = false;
            }

            // 実行中のシーケンスが終了していれば前回実行中のシーケンスを無効にする
            if (ret == true)
            {
                if (m_execSeq.ExecState == Sequence.EXEC_STATE.EXEC_STATE_END)
                {
                    // Releasing the sequence is what lets a later tick pop a new request, so a
                    // sequence that never reaches END holds the queue. Example: a sequence that
                    // reports END is released on tick N, and the next request is popped on tick
                    // N+1, about 10 ms later.
                    m_execSeq = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// シーケンス開始
        /// </summary>
        private bool StartSequense(SequenceCommandInfo seqCmd)
        {
            bool ret = true;

            // 前回実行中のシーケンスが残っていたらなにもしない
            if (m_execSeq != null)
            {
                // OnTimedEvent calls this only when m_execSeq is null, so this guard does not fire
                // from the tick.
                ret = false;
            }

            // 前回実行中のシーケンスがなければ開始する
            if (ret == true)
            {
                if (seqCmd != null)
                {
                    if (ret == true)
                    {
                        // Maps the command name to its sequence class. An unknown name leaves
                        // m_execSeq null, so the request is dropped and the method still returns
                        // true. The third constructor argument is the sequence's waitCursor flag.
                        if (seqCmd.Cmd == "seqcmd_objects_add")
                        {
                            // Seqのコンストラクタ内で即実行を仕込んでいる
                            m_execSeq = new Sequence_ObjectsAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_del")
                        {
                            m_execSeq = new Sequence_ObjectsDel(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_copy")
                        {
                            m_execSeq = new Sequence_ObjectsCopy(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_paste")
                        {
                            m_execSeq = new Sequence_ObjectsPaste(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_paste_to_group")
                        {
                            m_execSeq = new Sequence_ObjectsPasteToGroup(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_paste_prms")
                        {
                            m_execSeq = new Sequence_ObjectsPasteParameters(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_duplicate")
                        {
                            m_execSeq = new Sequence_ObjectsDuplicate(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_drag_duplicate")
                        {
                            m_execSeq = new Sequence_ObjectsDragDuplicate(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_cut")
                        {
                            m_execSeq = new Sequence_ObjectsCut(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_move_to_group")
                        {
                            m_execSeq = new Sequence_ObjectsMoveToGroup(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_move_to_sheet")
                        {
                            m_execSeq = new Sequence_ObjectsMoveToSheet(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_objects_form_edit")
                        {
                            m_execSeq = new Sequence_ObjectsFormEdit(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_devices_set_for_label")
                        {
                            m_execSeq = new Sequence_DevicesSetForLabel(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_devices_set_for_unitid")
                        {
                            m_execSeq = new Sequence_DevicesSetForUnitID(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_devices_set_for_dcp_config")
                        {
                            m_execSeq = new Sequence_DevicesSetForDCPConfig(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_ydif_devices_add")
                        {
                            m_execSeq = new Sequence_YDIFDevicesAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_network_devices_add")
                        {
                            m_execSeq = new Sequence_NetworkDevicesAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_network_devices_add_if_restore")
                        {
                            m_execSeq = new Sequence_NetworkDevicesAddIfRestore(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_network_devices_set_for_unitid")
                        {
                            m_execSeq = new Sequence_NetworkDevicesSetForUnitID(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_network_devices_set_for_match_info")
                        {
                            m_execSeq = new Sequence_NetworkDevicesSetForMatchInfo(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_user_defined_group_pack")
                        {
                            m_execSeq = new Sequence_UserDefinedGroupsPack(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_user_defined_group_unpack")
                        {
                            m_execSeq = new Sequence_UserDefinedGroupsUnpack(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_sync_from_device_finished_update")
                        {
                            m_execSeq = new Sequence_SyncFromDeviceFinishedUpdate(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_myslot_edit")
                        {
                            m_execSeq = new Sequence_MYSlotEdit(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_components_type_edit")
                        {
                            m_execSeq = new Sequence_ComponentsSetForType(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_components_card_edit")
                        {
                            m_execSeq = new Sequence_ComponentsSetForCard(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_link_relink")
                        {
                            m_execSeq = new Sequence_ComponentLinkRelink(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_parameter_set_with_assign_add")
                        {
                            m_execSeq = new Sequence_ParameterSetWithAssignsAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_parameter_set_with_assign_add")
                        {
                            m_execSeq = new Sequence_DMEParameterSetWithAssignsAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_blocks_pack")
                        {
                            m_execSeq = new Sequence_ComponentBlocksPack(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_ports_label_edit")
                        {
                            m_execSeq = new Sequence_PortsLabelEdit(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_tr_link_add")
                        {
                            m_execSeq = new Sequence_TransmitterReceiverLinkAdd(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_tr_set_for_label")
                        {
                            m_execSeq = new Sequence_TransmitterReceiverSetForLabel(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_ctrl_prmset_cpt_edit")
                        {
                            m_execSeq = new Sequence_DMECtrlPrmSetCptsSet(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_ctrl_snapshot_edit")
                        {
                            m_execSeq = new Sequence_DMECtrlSnapshotCptsSet(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_ctrl_gpiout_cpt_update")
                        {
                            // The only entry started with waitCursor false.
                            m_execSeq = new Sequence_DMECtrlGPIOutCptUpdate(seqCmd, null, false);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_dcp_cpt_config")
                        {
                            m_execSeq = new Sequence_DMEDCPCptsConfig(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_dme_cpt_dynamic_port")
                        {
                            // The dynamic port deletion sequence needs SEQKEY_VIEW in its key, or
                            // its CanExecSequence refuses it.
                            m_execSeq = new Sequence_DMECptDynamicPortsDel(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_editor_copy_fixed")
                        {
                            m_execSeq = new Sequence_ComponentEditorCopyForFixed(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_editor_paste_prms_fixed")
                        {
                            m_execSeq = new Sequence_ComponentEditorPasteParametersForFixed(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_editor_copy_free")
                        {
                            m_execSeq = new Sequence_ComponentEditorCopy(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_component_editor_paste_prms_free")
                        {
                            m_execSeq = new Sequence_ComponentEditorPasteParameters(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_local_parameter_copy")
                        {
                            m_execSeq = new Sequence_LocalParameterCopy(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_parameter_copy")
                        {
                            m_execSeq = new Sequence_ParameterCopy(seqCmd, null, true);
                        }
                        else if (seqCmd.Cmd == "seqcmd_parameter_paste")
                        {
                            m_execSeq = new Sequence_ParameterPaste(seqCmd, null, true);
                        }
                    }
                }
            }
            // True unless a sequence was already held, including when seqCmd was null or its name
            // matched nothing.
            return ret;
        }

        /// <summary>
        /// 引数に指定したシーケンスが実行中かどうかを返す
        /// 引数を指定しなかったら、なにかが動いているかどうかを返す
        /// </summary>
        /// <param name="cmd">コマンドラインラベル名</param>
        /// <returns></returns>
        public bool IsExecuting(string cmd = "")
        {
            // An empty name asks whether anything is running. Otherwise the result is true only
            // when the running sequence's Cmd equals cmd exactly, so a request still waiting in
            // the queue gives false.
            if (cmd == string.Empty)
            {
                return m_execSeq != null ? true : false;
            }
            else
            {
                return m_execSeq != null ? m_execSeq.Cmd == cmd : false;
            }
        }
    }
}
