/*
 * Carries one copied diagram node with its identifier, a data string and an option string. All
 * four are set once in the constructor and exposed only through getters; option is an empty string
 * when omitted.
 */
using System;
using System.ComponentModel;

using Designer.Core;

namespace Designer.UI
{
    [Serializable]
    public class DiagramNodeCopyInfo
    {
        private Guid m_uid;
        private DiagramNode m_node;
        private string m_data;
        private string m_option = "";

        public Guid UID { get { return m_uid; } }
        public DiagramNode Node { get { return m_node; } }
        public string Data { get { return m_data; } }
        public string Option { get { return m_option; } }

        public DiagramNodeCopyInfo(Guid uid, DiagramNode node, string data, string option = "")
        {
            m_uid = uid;
            m_node = node;
            m_data = data;
            m_option = option;
        }
    }
}
