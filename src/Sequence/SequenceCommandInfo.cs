/*
 * Carries one sequencer command: request ID, type, command name, result code, progress, message, a
 * Key dictionary, a list of Vals dictionaries, and the object that sent it. Every constructor that
 * takes key data first creates new Key and Vals containers, then fills them through the base
 * class's CopyKey and CopyVals. As a result, the new instance never holds its source's container
 * objects. Copy reuses the full constructor and then sets Type and Sender, because that
 * constructor does not take them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Common;
using Designer.Sequence;
using Designer.Diagram;


namespace Designer.Sequence
{
    //------------------------------------------------------------
    // コマンド情報クラス
    public class SequenceCommandInfo : CommandInfo
    {
        /// <summary>
        /// The caller that issued the request, set by Sequencer.Request from its sender argument.
        /// The constructors here leave it null, and only Copy carries it over.
        /// </summary>
        private object m_sender = null;
        public object Sender
        {
            get { return m_sender; }
            set { m_sender = value; }
        }

        public SequenceCommandInfo() : base ()
        {
        }

        public SequenceCommandInfo(CommandInfo info)
        {
            this.RequestID = info.RequestID;
            this.Type = info.Type;
            this.Cmd = info.Cmd;
            this.Result = info.Result;
            this.Progress = info.Progress;
            this.Msg = info.Msg;
            this.Key = new Dictionary<string, object>();
            this.Vals = new List<Dictionary<string, object>>();
            this.CopyKey(info.Key);
            this.CopyVals(info.Vals);
        }

        /// <summary>
        /// Result, progress and message default to 0, 0 and empty. Type stays as the base
        /// constructor leaves it.
        /// </summary>
        public SequenceCommandInfo(String reqID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint resultCode=(uint)0, int progress=0, string msg="") : base ()
        {
            this.RequestID = reqID;
            this.Cmd = cmd;
            this.Result = resultCode;
            this.Progress = progress;
            this.Msg = msg;

            this.Key = new Dictionary<string, object>();
            this.Vals = new List<Dictionary<string, object>>();

            this.CopyKey(key);
            this.CopyVals(vals);
        }

        public SequenceCommandInfo(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals) : base ()
        {
            this.Cmd = cmd;
            this.Key = new Dictionary<string, object>();
            this.Vals = new List<Dictionary<string, object>>();

            this.CopyKey(key);
            this.CopyVals(vals);
        }

        public SequenceCommandInfo Copy()
        {
            SequenceCommandInfo copyInfo = new SequenceCommandInfo(this.RequestID, this.Cmd, this.Key, this.Vals, this.Result, this.Progress, this.Msg);
            copyInfo.Type = this.Type;

            copyInfo.Sender = this.Sender;

            return copyInfo;
        }
    }
}
