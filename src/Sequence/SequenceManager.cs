using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.Sequence
{
    /// <summary>
    /// シーケンス管理
    /// Runs the main window's sequences one at a time. ResistLocal queues a command of the main
    /// window; on its Forms timer (so it is made on the UI thread) the manager starts the
    /// sequence of the next command once the running one has ended, hands it what the host sent
    /// (ResistReceive, from any thread) and passes its results on as SeqNotify. It is registered
    /// in the LocalDatabase's Controllers, where the main window's parts look it up.
    /// </summary>
    public class SequenceManager
    {
        private const int INTERVAL_TIME = 10;

        private LocalDatabase m_localDB;
        private Sequence m_execSeq = null;
        private List<SequenceCommand> m_seqs = new List<SequenceCommand>();
        private List<SequenceCommand> m_receivedCommands = new List<SequenceCommand>();
        private System.Threading.Mutex m_mutex = new System.Threading.Mutex();
        private System.Windows.Forms.Timer m_timer;

        /// <summary>
        /// 結果通知
        /// </summary>
        public event SeqEventHandler SeqNotify;

        public SequenceManager(LocalDatabase db)
        {
            m_localDB = db;

            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = INTERVAL_TIME;
            m_timer.Tick += new EventHandler(OnTimedEvent);
            m_timer.Start();
        }

        /// <summary>
        /// ローカルコマンド登録. False when the command has no sequence.
        /// </summary>
        /// <param name="cmd">コマンド (cmd_X)</param>
        /// <param name="info">コマンド情報</param>
        public bool ResistLocal(string cmd, Dictionary<string, object> info)
        {
            if (!IsSequenceCommand(cmd))
            {
                return false;
            }
            m_seqs.Add(new SequenceCommand(cmd, info));
            return true;
        }

        /// <summary>
        /// ホストからの応答・通知 (key = rep_X / ntf_X). Kept for the running sequence; dropped
        /// when none runs.
        /// </summary>
        public bool ResistReceive(string key, Dictionary<string, object> info)
        {
            m_mutex.WaitOne();
            m_receivedCommands.Add(new SequenceCommand(key, info));
            m_mutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// 実行中かどうか (a sequence runs or waits to run)
        /// </summary>
        public bool IsExecuting()
        {
            return m_execSeq != null || m_seqs.Count != 0;
        }

        private void OnTimedEvent(object source, EventArgs e)
        {
            m_mutex.WaitOne();
            List<SequenceCommand> received = new List<SequenceCommand>(m_receivedCommands);
            m_receivedCommands.Clear();
            m_mutex.ReleaseMutex();

            if (m_execSeq != null)
            {
                foreach (SequenceCommand command in received)
                {
                    m_execSeq.PushReceiveInfo(command);
                }
                if (m_execSeq.ExecState == Sequence.EXEC_STATE.EXEC_STATE_END)
                {
                    m_execSeq.SeqNotify -= Sequence_SeqNotify;
                    m_execSeq = null;
                }
            }
            else if (m_seqs.Count != 0)
            {
                SequenceCommand command = m_seqs[0];
                m_seqs.RemoveAt(0);
                m_execSeq = CreateSequence(command.Key, command.Info);
                m_execSeq.SeqNotify += Sequence_SeqNotify;
            }
        }

        private void Sequence_SeqNotify(object sender, SeqEventArgs e)
        {
            SeqEventHandler handler = SeqNotify;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private static bool IsSequenceCommand(string cmd)
        {
            switch (cmd)
            {
                case "cmd_CaedSet":
                case "cmd_Compile":
                case "cmd_ComponentsAdd":
                case "cmd_ComponentsDel":
                case "cmd_CptLinkItemsAdd":
                case "cmd_ObjectAdd":
                case "cmd_ObjectAddPaste":
                case "cmd_ObjectAddPasteToUserBlock":
                case "cmd_ObjectCopy":
                case "cmd_ObjectCut":
                case "cmd_ObjectDelete":
                case "cmd_ObjectDragDuplicate":
                case "cmd_ObjectDuplicate":
                case "cmd_ObjectSetPaste":
                case "cmd_ParameterValueSet":
                case "cmd_SingleCommander":
                case "cmd_UndoRedo":
                case "cmd_ZoneGroupsSet":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The sequence of a command, by the command name it gives its base.
        /// </summary>
        private Sequence CreateSequence(string cmd, Dictionary<string, object> info)
        {
            switch (cmd)
            {
                case "cmd_CaedSet": return new Sequence_CardSet(info, m_localDB, null, true);
                case "cmd_Compile":
                    // The host compiles: one set of the command, answered by its reply.
                    info[Sequence_SingleCommander.SeqCmdAttrKey.SEND_CMD] = Core.CmdName.COMMAND_COMPILE;
                    info[Sequence_SingleCommander.SeqCmdAttrKey.REPLY_CMD] = Core.CmdName.REPLY_COMPILE;
                    info["type"] = (int)Sequence_SingleCommander.CMD_TYPE.CMD_TYPE_SET;
                    return new Sequence_SingleCommander(info, m_localDB, null, true);
                case "cmd_ComponentsAdd": return new Sequence_ComponentsAdd(info, m_localDB, null, true);
                case "cmd_ComponentsDel": return new Sequence_ComponentsDel(info, m_localDB, null, true);
                case "cmd_CptLinkItemsAdd": return new Sequence_GlobalComponentLinkItemsAdd(info, m_localDB, null, true);
                case "cmd_ObjectAdd": return new Sequence_ObjectAdd(info, m_localDB, null, true);
                case "cmd_ObjectAddPaste": return new Sequence_ObjectAddPaste(info, m_localDB, null, true);
                case "cmd_ObjectAddPasteToUserBlock": return new Sequence_ObjectAddPasteToUserBlock(info, m_localDB, null, true);
                case "cmd_ObjectCopy": return new Sequence_ObjectCopy(info, m_localDB, null, true);
                case "cmd_ObjectCut": return new Sequence_ObjectCut(info, m_localDB, null, true);
                case "cmd_ObjectDelete": return new Sequence_ObjectDelete(info, m_localDB, null, true);
                case "cmd_ObjectDragDuplicate": return new Sequence_ObjectDragDuplicate(info, m_localDB, null, true);
                case "cmd_ObjectDuplicate": return new Sequence_ObjectDuplicate(info, m_localDB, null, true);
                case "cmd_ObjectSetPaste": return new Sequence_ObjectSetPaste(info, m_localDB, null, true);
                case "cmd_ParameterValueSet": return new Sequence_ParameterValueSet(info, m_localDB, null, true);
                case "cmd_SingleCommander": return new Sequence_SingleCommander(info, m_localDB, null, true);
                case "cmd_UndoRedo": return new Sequence_UndoRedo(info, m_localDB, null, true);
                default: return new Sequence_ZoneGroupsSet(info, m_localDB, null, true);
            }
        }
    }
}
