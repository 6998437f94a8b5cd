/*
 * Reads a node's port definitions from XML into left and right lists of PortInfo, filling
 * placeholders in names and label addresses from the node's channel index and name. LoadRightPorts
 * and LoadLeftPorts each pass their own child tag and list to LoadPorts. LoadPorts either expands
 * a single template child into a numbered run of ports (loop mode) or takes each child as one
 * port. Ports are only ever appended, so loading the same element twice yields duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Designer.Database
{
    internal class DBNode : DBObject
    {
        #region Member Variables
        public const string TAG_RIGHT_PORTS      = "RightPorts";
        const string TAG_RIGHT_PORT       = "RightPort";
        public const string TAG_LEFT_PORTS       = "LeftPorts";
        const string TAG_LEFT_PORT        = "LeftPort";

        // Port属性
        const string ATTR_KEY_LOOP                = "loop";
        const string ATTR_KEY_PORT_NUM            = "port_number";
        const string ATTR_KEY_PORT_START_NO       = "port_start_no";
        const string ATTR_KEY_NO                  = "no";
        const string ATTR_KEY_NAME                = "name";
        const string ATTR_KEY_LABEL_ADDR          = "label_address";
        const string ATTR_KEY_LABEL_MAX_NUM       = "label_num_max";
        public const string ATTR_KEY_TYPE         = "type";
        public const string ATTR_KEY_SPACE        = "space";

        // Port情報への置換定義
        const string REPLACE_PORT_INDEX           = "{port_index}";
        const string REPLACE_PORT_COUNT           = "{port_count}";

        // チャンネル固有情報への置換定義
        public const string REPLACE_CH_INDEX      = "{ch}";
        public const string REPLACE_CH_NO         = "{ch_num}";
        public const string REPLACE_CH_NAME       = "{ch_name}";

        private int m_chIndex   = 0;
        private string m_chName = string.Empty;
        /// <summary>
        /// These lists are filled only by LoadPorts. The RightPorts and LeftPorts properties return
        /// these same list objects, so changes made through them show up here.
        /// </summary>
        private List<PortInfo> m_rightPorts = new List<PortInfo>();
        private List<PortInfo> m_leftPorts = new List<PortInfo>();
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// The channel index and name are stored for placeholder replacement; with the defaults,
        /// {ch_name} becomes empty and {ch} becomes "0".
        /// </summary>
        public DBNode(string path, DesignerDatabase database, int chIndex = 0, string chName = "") : base(path, database) 
        {
            m_chIndex = chIndex;
            m_chName = chName;
        }
        #endregion

        #region Methods

        public virtual bool LoadRightPorts(XmlElement elm)
        {
            return LoadPorts(elm, TAG_RIGHT_PORT, ref m_rightPorts);
        }

        public virtual bool LoadLeftPorts(XmlElement elm)
        {
            return LoadPorts(elm, TAG_LEFT_PORT, ref m_leftPorts);
        }

        /// <summary>
        /// Returns false for a null element. In loop mode it also returns false for a missing or
        /// non-integer port_number, a non-integer port_start_no or label_num_max, or a missing
        /// template child. The loop attribute turns on loop mode only when it parses as true; an
        /// absent or unparseable value means explicit mode.
        /// </summary>
        protected virtual bool LoadPorts(XmlElement elm, string tagName, ref List<PortInfo> ports)
        {
            if (elm == null) return false;
            bool loop = false;
            if (elm.HasAttribute(ATTR_KEY_LOOP))
            {
                bool.TryParse(elm.Attributes[ATTR_KEY_LOOP].Value, out loop);
            }
            if (loop)
            {
                if (elm.HasAttribute(ATTR_KEY_PORT_NUM) == false) return false;
                int portNum = 0;
                int portStartNo = 0;
                if (int.TryParse(elm.Attributes[ATTR_KEY_PORT_NUM].Value, out portNum) == false) return false;
                if (elm.HasAttribute(ATTR_KEY_PORT_START_NO) && int.TryParse(elm.Attributes[ATTR_KEY_PORT_START_NO].Value, out portStartNo) == false) return false;
                XmlElement elmChild = elm.GetElementsByTagName(tagName)[0] as XmlElement;
                if (elmChild == null) return false;
                string no       = elmChild.Attributes[ATTR_KEY_NO].Value;
                string name     = string.Empty;
                string portType = elmChild.Attributes[ATTR_KEY_TYPE].Value;
                string addr     = string.Empty;
                int maxNum      = 0;

                if (elmChild.HasAttribute(ATTR_KEY_NAME))
                {
                    name = elmChild.Attributes[ATTR_KEY_NAME].Value.Replace(REPLACE_CH_NAME, ChannelName);
                }
                if (elmChild.HasAttribute(ATTR_KEY_LABEL_ADDR))
                {
                    addr = elmChild.Attributes[ATTR_KEY_LABEL_ADDR].Value.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                }
                if (elmChild.HasAttribute(ATTR_KEY_LABEL_MAX_NUM) && int.TryParse(elmChild.Attributes[ATTR_KEY_LABEL_MAX_NUM].Value, out maxNum) == false) return false;
                // Ports are generated for i from port_start_no up to but not including
                // port_number, so port_number is an end bound, not a count. With port_number 4,
                // port_start_no 1, no "{port_index}" and name "In{port_count}", ports 1, 2 and 3
                // are made, named In2, In3 and In4. A number that does not parse after replacement
                // skips that port.
                for (int i = portStartNo; i < portNum; i++)
                {
                    string replaceNo     = no;
                    string replaceName   = name;
                    string replaceAddr   = addr;
                    if (replaceNo.Contains(REPLACE_PORT_INDEX))
                    {
                        replaceNo = replaceNo.Replace(REPLACE_PORT_INDEX, i.ToString());
                    }
                    if (replaceName.Contains(REPLACE_PORT_COUNT))
                    {
                        replaceName = replaceName.Replace(REPLACE_PORT_COUNT, (i + 1).ToString());
                    }
                    if (replaceAddr.Contains(REPLACE_PORT_INDEX))
                    {
                        replaceAddr = replaceAddr.Replace(REPLACE_PORT_INDEX, i.ToString());
                    }
                    int portNo = 0;
                    if (int.TryParse(replaceNo, out portNo))
                    {
                        PortInfo info = new PortInfo(portNo, replaceName, portType);
                        if (info == null) return false;    
                        // Template ports always get a space of 0; the space attribute is read only
                        // in explicit mode.
                        info.Space          = 0;
                        info.LabelPrmAddress = replaceAddr;
                        info.LabelMaxNum    = maxNum;
                        ports.Add(info);
                    }
                }
                return true;
            }
            else
            {
                // GetElementsByTagName matches descendants at any depth. A child lacking no, name
                // or type, or with a non-integer no, label_num_max or space, is skipped instead of
                // failing the whole load.
                foreach (var current in elm.GetElementsByTagName(tagName))
                {
                    XmlElement elmChild = current as XmlElement;
                    if (elmChild == null) continue;
                    if (elmChild.HasAttribute(ATTR_KEY_NO) == false) continue;
                    if (elmChild.HasAttribute(ATTR_KEY_NAME) == false) continue;
                    if (elmChild.HasAttribute(ATTR_KEY_TYPE) == false) continue;
                    int no      = 0;
                    string name = elmChild.Attributes[ATTR_KEY_NAME].Value.Replace(REPLACE_CH_NAME, ChannelName);
                    // Only explicit mode replaces {ch_num} in names, and it is one-based: channel
                    // index 2 gives "3", while {ch} in the label address gives "2".
                    name = name.Replace(REPLACE_CH_NO, (ChannelIndex + 1).ToString());
                    string portType = elmChild.Attributes[ATTR_KEY_TYPE].Value;
                    string addr     = string.Empty;
                    int maxNum      = 0;
                    int space       = 0;
                    if (int.TryParse(elmChild.Attributes[ATTR_KEY_NO].Value, out no) == false) continue;

                    if (elmChild.HasAttribute(ATTR_KEY_LABEL_ADDR))
                    {
                        addr = elmChild.Attributes[ATTR_KEY_LABEL_ADDR].Value.Replace(REPLACE_CH_INDEX, ChannelIndex.ToString());
                    }
                    if (elmChild.HasAttribute(ATTR_KEY_LABEL_MAX_NUM) && int.TryParse(elmChild.Attributes[ATTR_KEY_LABEL_MAX_NUM].Value, out maxNum) == false) continue;
                    if (elmChild.HasAttribute(ATTR_KEY_SPACE) && int.TryParse(elmChild.Attributes[ATTR_KEY_SPACE].Value, out space) == false) continue;
                    PortInfo info = new PortInfo(no, name, portType);
                    if (info == null) return false;
                    info.Space = space;
                    info.LabelPrmAddress = addr;
                    info.LabelMaxNum = maxNum;
                    ports.Add(info);
                }
                return true;
            }
        }

        public int ChannelIndex
        {
            get { return m_chIndex; }
        }

        public string ChannelName 
        {
            get { return m_chName; }
        }

        #region Accessor
        public List<PortInfo> RightPorts
        {
            get
            {
                return m_rightPorts;
            }
        }

        public List<PortInfo> LeftPorts
        {
            get
            {
                return m_leftPorts;
            }
        }
        #endregion

        #endregion
    }
}
