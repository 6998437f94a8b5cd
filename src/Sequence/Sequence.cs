using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Common;

namespace Designer.Sequence
{
    /// <summary>
    /// シーケンス基底クラス
    /// Base of every Sequence_* class. A sequence runs itself: a top-level sequence (no parent)
    /// starts its own Forms timer on creation, so it must be made on the UI thread; a child
    /// sequence is stepped by its parent's timer right after the parent's own step. Each step:
    /// the first one asks CanExecSequence (a refusal ends the sequence as failed), later ones
    /// call Timeout when no NextStep came within the timeout, then Cycle. Cycle runs once more
    /// in the step that ends the sequence, so subclasses can close what they opened; after that
    /// the timer stops. Received replies and notifies wait in a queue until the subclass pops
    /// them.
    /// Two families share it:
    /// - the hosted-sheet sequences, made by the Sequencer from a SequenceCommandInfo; results go
    ///   to the request's sender when it is an ISequenceObserver, under the request's command;
    /// - the main-window sequences, made by the SequenceManager from a command name, an info
    ///   dictionary, a reply name and the LocalDatabase; results go out as SeqNotify.
    /// A result other than SEQ_RESULT_FLAG_EXCUTEING ends the sequence. The main-window
    /// constructor and LocalDB are in Sequence.LocalDB.cs.
    /// </summary>
    public abstract partial class Sequence
    {
        /// <summary>
        /// 実行状態
        /// </summary>
        public enum EXEC_STATE
        {
            EXEC_STATE_INIT = 0,    // 実行前
            EXEC_STATE_RUN,         // 実行中
            EXEC_STATE_END,         // 終了
        }

        // 結果フラグ (values as Core.CmdAttrVal)
        public const uint SEQ_RESULT_FLAG_SUCCEEDED = 0u;
        public const uint SEQ_RESULT_FLAG_EXCUTEING = 1u;
        public const uint SEQ_RESULT_FLAG_FAILED = 0x80000000u;
        // CmdAttrVal.SEQ_RESULT_FLAG_ABORTED
        public const uint SEQ_RESULT_FLAG_CANCELED = 0x80000001u;
        // the paste replies' "not compatible" (Sequence_ParameterPaste, ..._ComponentEditorPasteParameters)
        public const uint SEQ_RESULT_FLAG_INVALID = 0x80000006u;
        // host API results: still processing / failed
        public const uint API_RESULT_PROCESSING = SEQ_RESULT_FLAG_EXCUTEING;
        public const uint API_RESULT_FAILED = SEQ_RESULT_FLAG_FAILED;
        protected const uint RESULT_OK = SEQ_RESULT_FLAG_SUCCEEDED;

        /// <summary>
        /// Step interval of the timer, in milliseconds.
        /// </summary>
        private const int INTERVAL_TIME = 10;
        /// <summary>
        /// Timeout used when the constructor is given none (0), in milliseconds.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 60000;

        private SequenceCommandInfo m_seqCmd;
        private string m_cmd;
        private string m_repCmd;
        private Dictionary<string, object> m_info;

        private Sequence m_parent;
        private List<Sequence> m_children = new List<Sequence>();
        private bool m_waitCursor;
        private int m_timeout;
        private DateTime m_stepTime;
        private EXEC_STATE m_execState = EXEC_STATE.EXEC_STATE_INIT;
        private bool m_stepping = false;
        private System.Windows.Forms.Timer m_timer;

        private List<SequenceCommandInfo> m_receiveInfos = new List<SequenceCommandInfo>();
        private List<SequenceCommand> m_receiveCommands = new List<SequenceCommand>();
        private List<string> m_waitRequestIDList = new List<string>();

        /// <summary>
        /// Results of a main-window sequence (the SequenceManager listens to the ones it made).
        /// </summary>
        internal event SeqEventHandler SeqNotify;

        /// <summary>
        /// コンストラクタ (Sequencer)
        /// </summary>
        /// <param name="cmdInfo">リクエスト</param>
        /// <param name="seq">親シーケンス</param>
        /// <param name="waitCursor">実行中はウェイトカーソル</param>
        /// <param name="timeout">ステップ毎の制限時間 ms (0 = 既定)</param>
        protected Sequence(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false, int timeout = 0)
        {
            m_seqCmd = cmdInfo;
            m_cmd = cmdInfo.Cmd;
            Start(seq, waitCursor, timeout);
        }

        #region properties
        public EXEC_STATE ExecState
        {
            get { return m_execState; }
        }
        public string Cmd
        {
            get { return m_cmd; }
        }
        public SequenceCommandInfo SeqCmd
        {
            get { return m_seqCmd; }
        }
        public string RequestID
        {
            get { return m_seqCmd.RequestID; }
        }
        public Dictionary<string, object> Key
        {
            get { return m_seqCmd.Key; }
        }
        /// <summary>
        /// Setting adds the rows to the request's list (CommandInfo.Vals).
        /// </summary>
        public List<Dictionary<string, object>> Vals
        {
            get { return m_seqCmd.Vals; }
            protected set { m_seqCmd.Vals = value; }
        }
        public Dictionary<string, object> Info
        {
            get { return m_info; }
        }
        protected List<string> WaitRequestIDList
        {
            get { return m_waitRequestIDList; }
        }
        #endregion

        #region subclass entry
        /// <summary>
        /// 実行可否 (asked once, in the first step)
        /// </summary>
        protected virtual bool CanExecSequence()
        {
            return true;
        }

        /// <summary>
        /// 周期処理
        /// </summary>
        protected virtual void Cycle()
        {
        }

        /// <summary>
        /// 制限時間超過
        /// </summary>
        protected abstract void Timeout();
        #endregion

        #region receive
        /// <summary>
        /// 受信情報の追加 (replies and notifies from the Sequencer or the parent)
        /// </summary>
        public void PushReceiveInfo(List<SequenceCommandInfo> infos)
        {
            m_receiveInfos.AddRange(infos);
        }
        public void PushReceiveInfo(SequenceCommandInfo info)
        {
            m_receiveInfos.Add(info);
        }
        public void PushReceiveInfo(SequenceCommand command)
        {
            m_receiveCommands.Add(command);
        }

        /// <summary>
        /// 受信情報の取り出し (moves everything received so far into the list)
        /// </summary>
        protected void PopReceiveInfoList(ref List<SequenceCommandInfo> infos)
        {
            if (infos == null)
            {
                infos = new List<SequenceCommandInfo>();
            }
            infos.AddRange(m_receiveInfos);
            m_receiveInfos.Clear();
        }
        protected void PopReceiveInfoList(ref List<SequenceCommand> commands)
        {
            if (commands == null)
            {
                commands = new List<SequenceCommand>();
            }
            commands.AddRange(m_receiveCommands);
            m_receiveCommands.Clear();
        }
        #endregion

        #region result
        /// <summary>
        /// 結果通知 (Sequencer family): to the request's sender, under this sequence's command.
        /// </summary>
        protected void SendResult(uint result, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "")
        {
            if (result != SEQ_RESULT_FLAG_EXCUTEING)
            {
                m_execState = EXEC_STATE.EXEC_STATE_END;
            }
            ISequenceObserver observer = m_seqCmd.Sender as ISequenceObserver;
            if (observer != null)
            {
                observer.SequenceNotify(m_cmd, result, key, vals, progress, msg);
            }
        }

        /// <summary>
        /// 結果通知 (SequenceManager family): SeqNotify with the command and reply names.
        /// </summary>
        protected void SendResult(uint result, Dictionary<string, object> info, int progress = 0, string msg = "")
        {
            if (result != SEQ_RESULT_FLAG_EXCUTEING)
            {
                m_execState = EXEC_STATE.EXEC_STATE_END;
            }
            SeqEventHandler handler = SeqNotify;
            if (handler != null)
            {
                handler(this, new SeqEventArgs(m_cmd, m_repCmd, result, info, progress, msg));
            }
        }

        /// <summary>
        /// 次ステップへ (the timeout counts again from now)
        /// </summary>
        protected void NextStep()
        {
            m_stepTime = DateTime.Now;
        }
        #endregion

        #region dialogs
        /// <summary>
        /// メッセージ表示 (Sequencer family): type "error", "warning", otherwise information,
        /// shown by the host.
        /// </summary>
        protected void ShowMessageBox(string type, string message)
        {
            if (type == "error")
            {
                MessageBoxController.ShowError(message);
            }
            else if (type == "warning")
            {
                MessageBoxController.ShowWarning(message);
            }
            else
            {
                MessageBoxController.ShowInformation(message);
            }
            NextStep();
        }

        /// <summary>
        /// メッセージ表示 (SequenceManager family)
        /// </summary>
        protected DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result = MessageBox.Show(text, caption, buttons, icon);
            NextStep();
            return result;
        }
        protected DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            DialogResult result = MessageBox.Show(text, caption, buttons, icon, defaultButton);
            NextStep();
            return result;
        }

        /// <summary>
        /// ダイアログ表示
        /// </summary>
        protected DialogResult ShowDialog(Form dialog)
        {
            DialogResult result = dialog.ShowDialog();
            NextStep();
            return result;
        }
        #endregion

        #region drive
        private void Start(Sequence seq, bool waitCursor, int timeout)
        {
            m_parent = seq;
            m_waitCursor = waitCursor;
            m_timeout = (timeout > 0) ? timeout : DEFAULT_TIMEOUT;
            m_stepTime = DateTime.Now;
            if (m_waitCursor)
            {
                Application.UseWaitCursor = true;
            }
            if (m_parent != null)
            {
                m_parent.m_children.Add(this);
            }
            else
            {
                m_timer = new System.Windows.Forms.Timer();
                m_timer.Interval = INTERVAL_TIME;
                m_timer.Tick += new EventHandler(OnTimedEvent);
                m_timer.Start();
            }
        }

        private void OnTimedEvent(object source, EventArgs e)
        {
            Step();
        }

        /// <summary>
        /// One step of this sequence and then of its running children.
        /// </summary>
        private void Step()
        {
            // A message box or dialog inside a step keeps the timer ticking.
            if (m_stepping || m_execState == EXEC_STATE.EXEC_STATE_END)
            {
                return;
            }
            m_stepping = true;
            try
            {
                if (m_execState == EXEC_STATE.EXEC_STATE_INIT)
                {
                    if (CanExecSequence())
                    {
                        m_execState = EXEC_STATE.EXEC_STATE_RUN;
                        NextStep();
                    }
                    else if (m_info != null)
                    {
                        SendResult(SEQ_RESULT_FLAG_FAILED, m_info, 0, "");
                    }
                    else
                    {
                        SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
                    }
                }

                if (m_execState == EXEC_STATE.EXEC_STATE_RUN)
                {
                    if ((DateTime.Now - m_stepTime).TotalMilliseconds > m_timeout)
                    {
                        Timeout();
                    }
                    Cycle();
                }

                foreach (Sequence child in m_children.ToArray())
                {
                    child.Step();
                    if (child.m_execState == EXEC_STATE.EXEC_STATE_END)
                    {
                        m_children.Remove(child);
                    }
                }
            }
            finally
            {
                m_stepping = false;
            }

            if (m_execState == EXEC_STATE.EXEC_STATE_END)
            {
                Finish();
            }
        }

        private void Finish()
        {
            if (m_timer != null)
            {
                m_timer.Tick -= new EventHandler(OnTimedEvent);
                m_timer.Stop();
                m_timer.Dispose();
                m_timer = null;
            }
            if (m_waitCursor)
            {
                m_waitCursor = false;
                Application.UseWaitCursor = false;
            }
        }
        #endregion
    }
}
