/*
 * Holds one command request as a key plus named details, copying the details into its own
 * dictionary the same way the event arguments do, and can produce a duplicate of itself.
 */
namespace Designer.Sequence
{
    using System.Collections.Generic;

    public class SequenceCommand
    {
        /// <summary>
        /// コマンド種別
        /// </summary>
        private string m_key = "";
        /// <summary>
        /// 付加情報
        /// </summary>
        private Dictionary<string, object> m_info = null;

        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        public Dictionary<string, object> Info
        {
            get { return m_info; }
            // Assigning merges entries into the owned dictionary rather than replacing it, and a
            // repeated key throws ArgumentException.
            set { CopyInfo(value); }
        }


        /// <param name="key">コマンド種別</param>
        /// <param name="info">コマンド情報</param>
        public SequenceCommand(string key, Dictionary<string, object> info)
        {
            m_info = new Dictionary<string,object>();

            Key = key;
            Info = info;
        }

        /// <summary>
        /// 情報を複製して返します。
        /// </summary>
        /// <returns>コマンド情報複製</returns>
        public SequenceCommand Copy()
        {
            // Rebuilding through the constructor gives the duplicate its own dictionary with the
            // same entries, so adding or removing keys on one leaves the other alone, while
            // reference-type values stay shared.
            return new SequenceCommand(Key, Info);
        }

        private bool CopyInfo(Dictionary<string, object> info)
        {
            bool result = true;
            foreach (var row in info)
            {
                m_info.Add(row.Key, row.Value);
            }
            return result;
        }
    }
}
