/*
 * Builds a general diagram node that carries a key, a name, a protect flag and a protect mode. Its
 * constructor passes everything to InitializeWidget, which stores these values and then adds input
 * ports on the left and output ports on the right. Each port wraps a Channel whose index starts at
 * a given seek offset. That lets a node show a slice of a larger channel range.
 */
using System;
using Northwoods.Go;
using Designer.Memory;

namespace Designer.UI
{
    [Serializable]
    public class DiagramDummyNodeForSoundFlow: GoGeneralNode
    {
        private string m_key = string.Empty;
        private string m_name = string.Empty;
        private bool m_protect;
        private int m_protectMode;

        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int ProtectMode
        {
            get { return m_protectMode; }
            set { m_protectMode = value; }
        }
        public bool Protect
        {
            get { return m_protect; }
            set { m_protect = value; }
        }
        public DiagramDummyNodeForSoundFlow(string key, int inPortNum, int outPortNum, int seekIdxIn, int seekIdxOut,string name, bool protect, int protectMode)
        {
            InitializeWidget(key, inPortNum, outPortNum, seekIdxIn, seekIdxOut, name, protect, protectMode);
        }
        /// <summary>
        /// Ports are appended to whatever the node already has, in order: all inputs first, then
        /// all outputs.
        /// </summary>
        public void InitializeWidget(string key, int input, int output, int seekIdxIn, int seekIdxOut, string name,bool protect, int protectMode)
        {
            m_key = key;
            m_name = name;
            m_protect = protect;
            m_protectMode = protectMode;

            for (int i = 0; i < input; i++)
            {
                // Labels count from one past the index, so with seekIdxIn 4 the first input gets
                // index 4 and label "5"; a zero or negative count adds no ports.
                int idx = i + seekIdxIn;
                string strV = (idx + 1).ToString();
                Channel pin = new Channel(null, idx, strV, true, 0, 0, -1);
                DiagramPort leftPort = new DiagramPort(pin);
                AddLeftPort(leftPort);
            }

            for (int i = 0; i < output; i++)
            {
                int idx = i + seekIdxOut;
                string strV = (idx + 1).ToString();
                Channel pin = new Channel(null, idx, strV, true, 0, 0, -1);
                DiagramPort rightPort = new DiagramPort(pin);
                AddRightPort(rightPort);
            }
        }
    }
}
