/*
 * Holds one command message: a type string (four constants are declared for it), a command name, a
 * key dictionary, a list of value rows, a numeric result, a progress value, message text and a
 * request id. Most properties read and write their field directly. The Key and Vals setters are
 * the exception: they append the given entries to the existing collections instead of replacing
 * them, so assigning twice keeps both sets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace Designer
{
    public class CommandInfo
    {
        /* define */
        public const string TYPE_REQUEST = "request";
        public const string TYPE_NOTIFY = "notify";
        public const string TYPE_REPLY = "reply";
        public const string TYPE_ABORT = "abort";
        /* flags */
        string m_type = "";
        string m_cmd = "";
        Dictionary<string, object> m_key = new Dictionary<string, object>();
        List<Dictionary<string, object>> m_vals = new List<Dictionary<string, object>>();
        /// <summary>
        /// Has no initializer, so it stays 0 until Result is set.
        /// </summary>
        uint m_result;
        int m_progress = 0;
        string m_msg = "";
        string m_reqID = "";


        /* get/set */
        public string Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
        public string Cmd
        {
            get
            {
                return m_cmd;
            }
            set
            {
                m_cmd = value;
            }
        }
        public Dictionary<string, object> Key
        {
            get
            {
                return m_key;
            }
            set
            {
                // Merges into m_key rather than replacing it. A dictionary that shares a key with
                // the current contents makes Dictionary.Add throw partway through, and the pairs
                // added before the throw are kept.
                CopyKey(value);
            }
        }
        public List<Dictionary<string, object>> Vals
        {
            get
            {
                return m_vals;
            }
            set
            {
                CopyVals(value);
            }
        }
        public uint Result
        {
            get
            {
                return m_result;
            }
            set
            {
                m_result = value;
            }
        }
        public int Progress
        {
            get
            {
                return m_progress;
            }
            set
            {
                m_progress = value;
            }
        }
        public string Msg
        {
            get
            {
                return m_msg;
            }
            set
            {
                m_msg = value;
            }
        }
        public string RequestID
        {
            get
            {
                return m_reqID;
            }
            set
            {
                m_reqID = value;
            }
        }


        /// <summary>
        /// Always returns true. A duplicate key shows up as an ArgumentException from Add, not as a
        /// false return.
        /// </summary>
        protected bool CopyKey(Dictionary<string, object> key)
        {
            bool result = true;
            foreach (KeyValuePair<string, object> pair in key)
            {
                m_key.Add(pair.Key, pair.Value);
            }
            return result;
        }
        /// <summary>
        /// Stores the caller's row dictionaries themselves, so later edits to those rows are
        /// visible through Vals. An empty list leaves Vals unchanged, and the method always returns
        /// true.
        /// </summary>
        protected bool CopyVals(List<Dictionary<string, object>> vals)
        {
            bool result = true;
            foreach (Dictionary<string, object> val in vals)
            {
                m_vals.Add(val);
            }
            return result;
        }
    }
}
