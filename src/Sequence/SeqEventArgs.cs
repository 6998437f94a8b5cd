/*
 * Carries the outcome of a sequence command to event handlers: the command sent, the command
 * received in reply, a numeric result, a progress value, a message and a set of named details. The
 * details are copied entry by entry into a dictionary the instance owns, so later changes to the
 * caller's dictionary do not show here, though the value objects themselves are shared.
 */
namespace Designer.Sequence
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// シーケンスイベント通知用
    /// </summary>
    public class SeqEventArgs : EventArgs
    {
        #region フィールド
        /// <summary>コマンド</summary>
        private string m_cmd = string.Empty;
        /// <summary>結果で返ってくるコマンド</summary>
        private string m_rescmd = string.Empty;
        /// <summary>実行結果</summary>
        private UInt32 m_result;
        /// <summary>コマンド情報</summary>
        private Dictionary<string, object> m_info = null;
        /// <summary>進捗率</summary>
        private int m_progress = 0;
        /// <summary>メッセージ</summary>
        private string m_message = "";
        #endregion
        #region 外部公開用プロパティ
        public string Command
        {
            get { return m_cmd; }
            set { m_cmd = value; }
        }
        public string ResultCommand
        {
            get { return m_rescmd; }
            set { m_rescmd = value; }
        }
        public UInt32 Result
        {
            get { return m_result; }
            set { m_result = value; }
        }
        /// <summary>
        /// Reading returns the owned dictionary itself. Assigning merges the given entries into it
        /// instead of replacing it, so a key already present makes Dictionary.Add throw
        /// ArgumentException, and a null dictionary throws when enumerated.
        /// </summary>
        public Dictionary<string, object> Info
        {
            get { return m_info; }
            set { CopyInfo(value); }
        }
        public int Progress
        {
            get { return m_progress; }
            set { m_progress = value; }
        }
        public string Message
        {
            get { return m_message; }
            set { m_message = value;}
        }
        #endregion
        #region コンストラクタ

        /// <param name="cmd">コマンド</param>
        /// <param name="rescmd">帰ってくるコマンド</param>
        /// <param name="result">実行結果</param>
        /// <param name="info">詳細情報</param>
        /// <param name="progress">進捗</param>
        public SeqEventArgs(string cmd, string rescmd, UInt32 result, Dictionary<string, object> info, int progress, string message)
        {
            // Must run before Info is assigned, since the Info setter adds into m_info and would
            // fail on a null field.
            m_info = new Dictionary<string, object>();

            Command = cmd;
            ResultCommand = rescmd;
            Result = result;
            Info = info;
            Progress = progress;
            Message = message;
        }
        #endregion

        #region 内部処理
        /// <summary>
        /// Adds each pair to m_info with Add, so entries accumulate across calls; the returned flag
        /// is always true.
        /// </summary>
        private bool CopyInfo(Dictionary<string, object> info)
        {
            bool result = true;
            foreach (var row in info)
            {
                m_info.Add(row.Key, row.Value);
            }
            return result;
        }
        #endregion
    }
}
