using System.Collections.Generic;
using Designer.Memory;

namespace Designer.Sequence
{
    /// <summary>
    /// The main-window family's part of the sequence base: its constructor and its LocalDatabase.
    /// </summary>
    public abstract partial class Sequence
    {
        private LocalDatabase m_localDB;

        /// <summary>
        /// コンストラクタ (SequenceManager)
        /// </summary>
        /// <param name="cmd">コマンド</param>
        /// <param name="info">コマンド情報</param>
        /// <param name="rep">応答コマンド</param>
        /// <param name="db">ローカルDB</param>
        /// <param name="seq">親シーケンス</param>
        /// <param name="waitCursor">実行中はウェイトカーソル</param>
        /// <param name="timeout">ステップ毎の制限時間 ms (0 = 既定)</param>
        protected Sequence(string cmd, Dictionary<string, object> info, string rep, LocalDatabase db, Sequence seq = null, bool waitCursor = false, int timeout = 0)
        {
            m_seqCmd = new SequenceCommandInfo();
            m_seqCmd.Cmd = cmd;
            m_cmd = cmd;
            m_repCmd = rep;
            m_info = info;
            m_localDB = db;
            Start(seq, waitCursor, timeout);
        }

        protected LocalDatabase LocalDB
        {
            get { return m_localDB; }
        }
    }
}
