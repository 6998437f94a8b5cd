/*
 * Reads an object type's name, form and port lists from an XML element. The constructors forward
 * to one of two LoadObjectTypeInfo overloads: one takes a single count that fills {num}
 * placeholders, and the other takes separate input and output counts for {in} and {out}. Both
 * resolve placeholders in the name and form attributes, then build the right and left port lists
 * through LoadPorts. LoadPorts either generates numbered ports from a count or reads individual
 * port elements through LoadPort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Designer.Database
{
    /// <summary>
    /// Values are written only by the loaders; RightPorts and LeftPorts return the lists
    /// themselves.
    /// </summary>
    class ObjectTypeInfo
    {
        #region Const number

        private const string TAG_RIGHT_PORTS             = "RightPorts";
        private const string TAG_RIGHT_PORT              = "RightPort";
        private const string TAG_LEFT_PORTS              = "LeftPorts";
        private const string TAG_LEFT_PORT               = "LeftPort";
        /// <summary>
        /// Public, unlike the other attribute keys; ATTR_KEY_PORT_NAME has the same value and is
        /// used on individual port elements.
        /// </summary>
        public const string  ATTR_KEY_NAME               = "name";
        private const string ATTR_KEY_FORM               = "form";
        private const string ATTR_KEY_OFFSET             = "offset";
        private const string ATTR_KEY_PORT_NUM           = "num";
        private const string ATTR_KEY_PORT_NO            = "no";
        private const string ATTR_KEY_PORT_NAME          = "name";
        private const string ATTR_KEY_PORT_TYPE          = "type";

        #endregion

        #region Field

        string     m_name      = string.Empty;
        string     m_form      = string.Empty;
        int        m_offset    = 0;

        /// <summary>
        /// The port loaders only append to these lists, so loading into the same instance twice
        /// adds the ports twice.
        /// </summary>
        List<PortInfo> m_rightPorts = new List<PortInfo>();
        List<PortInfo> m_leftPorts = new List<PortInfo>();
        /// <summary>
        /// Placeholders for name, form and the ports' num attribute; the +offset forms add the
        /// element's offset attribute to the count.
        /// </summary>
        private const string REPLACE_NUM = "{num}";
        private const string REPLACE_NUM_OFFSET = "{num+offset}";
        public const string REPLACE_IN_NUM = "{in}";
        private const string REPLACE_IN_OFFSET = "{in+offset}";
        public const string REPLACE_OUT_NUM = "{out}";
        private const string REPLACE_OUT_OFFSET = "{out+offset}";

        #endregion

        #region Property

        public string ObjectTypeName
        {
            get { return m_name; }
        }

        public string ObjectFormName
        {
            get { return m_form; }
        }

        public int Offset
        {
            get { return m_offset; }
        }

        public List<PortInfo> RightPorts
        {
            get { return m_rightPorts; }
        }

        public List<PortInfo> LeftPorts
        {
            get { return m_leftPorts; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The loader's result is not kept, so a failed load still produces an object whose fields
        /// stay at their defaults or at whatever was read before the failure.
        /// </summary>
        public ObjectTypeInfo(XmlElement elm)
        {
            LoadObjectTypeInfo(elm);
        }

        /// <summary>
        /// A num of 0 or less takes the same path as the first constructor.
        /// </summary>
        public ObjectTypeInfo(XmlElement elm, int num)
        {
            LoadObjectTypeInfo(elm, num);
        }

        /// <summary>
        /// inNum sizes the left ports and outNum the right ports.
        /// </summary>
        public ObjectTypeInfo(XmlElement elm, int inNum, int outNum)
        {
            LoadObjectTypeInfo(elm, inNum, outNum);
        }

        #endregion

        #region Method

        /// <summary>
        /// Fills name, form, offset and ports. With num above 0, placeholders are resolved;
        /// otherwise name and form are kept as written, and port counts must be literal integers.
        /// </summary>
        public virtual bool LoadObjectTypeInfo(XmlElement elm, int num = 0)
        {
            try
            {
                // The name and form attributes are required; without them the call returns false
                // before anything is assigned.
                if (!elm.HasAttribute(ATTR_KEY_NAME) ||
                    !elm.HasAttribute(ATTR_KEY_FORM))
                {
                    return false;
                }

                m_name   = elm.Attributes[ATTR_KEY_NAME].Value;
                m_form   = elm.Attributes[ATTR_KEY_FORM].Value;
                // Offset is reset so a missing offset attribute means 0; a non-integer offset
                // throws, and the catch returns false.
                m_offset = 0;

                if (elm.HasAttribute(ATTR_KEY_OFFSET))
                {
                    m_offset = int.Parse(elm.Attributes[ATTR_KEY_OFFSET].Value);
                }

                // Only a positive num triggers substitution and the {num}-aware port loader.
                if (0 < num)
                {
                    // Plain {num} wins over {num+offset}, so if a name holds both, only {num} is
                    // replaced. Example: name "Out{num+offset}" with offset 1 and num 3 gives
                    // "Out4".
                    if (m_name.Contains(REPLACE_NUM))
                    {
                        m_name = m_name.Replace(REPLACE_NUM, num.ToString());
                    }
                    else if (m_name.Contains(REPLACE_NUM_OFFSET))
                    {
                        m_name = m_name.Replace(REPLACE_NUM_OFFSET, (num + m_offset).ToString());
                    }

                    // The form is resolved independently of the name, with the same precedence.
                    if (m_form.Contains(REPLACE_NUM))
                    {
                        m_form = m_form.Replace(REPLACE_NUM, num.ToString());
                    }
                    else if (m_form.Contains(REPLACE_NUM_OFFSET))
                    {
                        m_form = m_form.Replace(REPLACE_NUM_OFFSET, (num + m_offset).ToString());
                    }

                    // Only the first RightPorts element is read; its absence is not an error and
                    // leaves the list empty.
                    if (0 < elm.GetElementsByTagName(TAG_RIGHT_PORTS).Count)
                    {
                        XmlElement portsElm = elm.GetElementsByTagName(TAG_RIGHT_PORTS)[0] as XmlElement;
                        if (portsElm == null)
                        {
                            return false;
                        }

                        if (!LoadPorts(portsElm, TAG_RIGHT_PORT, num, ref m_rightPorts))
                        {
                            return false;
                        }
                    }

                    if (0 < elm.GetElementsByTagName(TAG_LEFT_PORTS).Count)
                    {
                        XmlElement portsElm = elm.GetElementsByTagName(TAG_LEFT_PORTS)[0] as XmlElement;
                        if (portsElm == null)
                        {
                            return false;
                        }

                        if (!LoadPorts(portsElm, TAG_LEFT_PORT, num, ref m_leftPorts))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Without a positive num, the literal-count loader is used; a num attribute of
                    // "{num}" then fails int.Parse, and the load returns false.
                    if (0 < elm.GetElementsByTagName(TAG_RIGHT_PORTS).Count)
                    {
                        XmlElement portsElm = elm.GetElementsByTagName(TAG_RIGHT_PORTS)[0] as XmlElement;
                        if (portsElm == null)
                        {
                            return false;
                        }

                        if (!LoadPorts(portsElm, TAG_RIGHT_PORT, ref m_rightPorts))
                        {
                            return false;
                        }
                    }

                    if (0 < elm.GetElementsByTagName(TAG_LEFT_PORTS).Count)
                    {
                        XmlElement portsElm = elm.GetElementsByTagName(TAG_LEFT_PORTS)[0] as XmlElement;
                        if (portsElm == null)
                        {
                            return false;
                        }

                        if (!LoadPorts(portsElm, TAG_LEFT_PORT, ref m_leftPorts))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same flow as the single-count overload, but with input and output counts. The offset
        /// stays local here, so this overload does not update the Offset property.
        /// </summary>
        public virtual bool LoadObjectTypeInfo(XmlElement elm, int inNum, int outNum)
        {
            try
            {
                if (!elm.HasAttribute(ATTR_KEY_NAME) ||
                    !elm.HasAttribute(ATTR_KEY_FORM))
                {
                    return false;
                }

                m_name   = elm.Attributes[ATTR_KEY_NAME].Value;
                m_form   = elm.Attributes[ATTR_KEY_FORM].Value;

                int offset = 0;

                if (elm.HasAttribute(ATTR_KEY_OFFSET))
                {
                    offset = int.Parse(elm.Attributes[ATTR_KEY_OFFSET].Value);
                }

                // The check spans both strings: if either holds {in}, both are replaced, and
                // {in+offset} is considered only when neither holds {in}. Example: name
                // "Mix{in}x{out}" with inNum 2 and outNum 3 gives "Mix2x3".
                if (m_name.Contains(REPLACE_IN_NUM) || m_form.Contains(REPLACE_IN_NUM))
                {
                    m_name = m_name.Replace(REPLACE_IN_NUM, inNum.ToString());
                    m_form = m_form.Replace(REPLACE_IN_NUM, inNum.ToString());
                }
                else if (m_name.Contains(REPLACE_IN_OFFSET) || m_form.Contains(REPLACE_IN_OFFSET))
                {
                    m_name = m_name.Replace(REPLACE_IN_OFFSET, (inNum + offset).ToString());
                    m_form = m_form.Replace(REPLACE_IN_OFFSET, (inNum + offset).ToString());
                }

                if (m_name.Contains(REPLACE_OUT_NUM) || m_form.Contains(REPLACE_OUT_NUM))
                {
                    m_name = m_name.Replace(REPLACE_OUT_NUM, outNum.ToString());
                    m_form = m_form.Replace(REPLACE_OUT_NUM, outNum.ToString());
                }
                else if (m_name.Contains(REPLACE_OUT_OFFSET) || m_form.Contains(REPLACE_OUT_OFFSET))
                {
                    m_name = m_name.Replace(REPLACE_OUT_OFFSET, (outNum + offset).ToString());
                    m_form = m_form.Replace(REPLACE_OUT_OFFSET, (outNum + offset).ToString());
                }

                // Right ports are sized by outNum and left ports by inNum when their num attribute
                // is the {num} placeholder.
                if (0 < elm.GetElementsByTagName(TAG_RIGHT_PORTS).Count)
                {
                    XmlElement portsElm = elm.GetElementsByTagName(TAG_RIGHT_PORTS)[0] as XmlElement;
                    if (portsElm == null)
                    {
                        return false;
                    }

                    if (!LoadPorts(portsElm, TAG_RIGHT_PORT, outNum, ref m_rightPorts))
                    {
                        return false;
                    }
                }

                if (0 < elm.GetElementsByTagName(TAG_LEFT_PORTS).Count)
                {
                    XmlElement portsElm = elm.GetElementsByTagName(TAG_LEFT_PORTS)[0] as XmlElement;
                    if (portsElm == null)
                    {
                        return false;
                    }

                    if (!LoadPorts(portsElm, TAG_LEFT_PORT, inNum, ref m_leftPorts))
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Either generates portNum ports numbered 0 to portNum - 1, with empty names and the
        /// shared optional type, or, without a num attribute, reads each port element through
        /// LoadPort and skips those it rejects. There is no try block, so int.Parse failures
        /// propagate to the calling LoadObjectTypeInfo, which returns false.
        /// </summary>
        protected virtual bool LoadPorts(XmlElement elm, string portTagName, ref List<PortInfo> ports)
        {
            if (elm.HasAttribute(ATTR_KEY_PORT_NUM))
            {
                int portNum = int.Parse(elm.Attributes[ATTR_KEY_PORT_NUM].Value);

                string type  = "";
                if (elm.HasAttribute(ATTR_KEY_PORT_TYPE))
                {
                    type = elm.Attributes[ATTR_KEY_PORT_TYPE].Value;
                }

                // A count of 0 or less creates no ports.
                for (int i = 0; i < portNum; i++)
                {
                    PortInfo portInfo = new PortInfo(i, "", type);
                    if (portInfo == null)
                    {
                        return false;
                    }

                    ports.Add(portInfo);
                }
            }
            else
            {
                foreach (XmlNode node in elm.GetElementsByTagName(portTagName))
                {
                    XmlElement portElm = node as XmlElement;
                    if (portElm != null)
                    {
                        PortInfo portInfo = null;
                        if (LoadPort(portElm, ref portInfo))
                        {
                            ports.Add(portInfo);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same as the other LoadPorts, except that a num attribute equal to the {num} placeholder
        /// takes its count from the num argument; any other value is parsed and replaces the
        /// argument. Example: num="{num}" with num 4 yields ports 0 to 3.
        /// </summary>
        protected virtual bool LoadPorts(XmlElement elm, string portTagName, int num, ref List<PortInfo> ports)
        {
            if (elm.HasAttribute(ATTR_KEY_PORT_NUM))
            {
                string portNum = elm.Attributes[ATTR_KEY_PORT_NUM].Value;

                string type    = "";
                if (elm.HasAttribute(ATTR_KEY_PORT_TYPE))
                {
                    type = elm.Attributes[ATTR_KEY_PORT_TYPE].Value;
                }

                if (portNum != REPLACE_NUM)
                {
                    num = int.Parse(portNum);
                }

                for (int i = 0; i < num; i++)
                {
                    PortInfo portInfo = new PortInfo(i, "", type);
                    if (portInfo == null)
                    {
                        return false;
                    }

                    ports.Add(portInfo);
                }
            }
            else
            {
                foreach (XmlNode node in elm.GetElementsByTagName(portTagName))
                {
                    XmlElement portElm = node as XmlElement;
                    if (portElm != null)
                    {
                        PortInfo portInfo = null;
                        if (LoadPort(portElm, ref portInfo))
                        {
                            ports.Add(portInfo);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one port from its no, name and type attributes. Missing attributes return false
        /// and leave port null, which LoadPorts treats as a skip, but a non-integer no throws
        /// instead and fails the whole load.
        /// </summary>
        protected virtual bool LoadPort(XmlElement elm, ref PortInfo port)
        {
            if (elm == null)
            {
                return false;
            }

            if (!elm.HasAttribute(ATTR_KEY_PORT_NO) || 
                !elm.HasAttribute(ATTR_KEY_PORT_NAME) || 
                !elm.HasAttribute(ATTR_KEY_PORT_TYPE))
            {
                return false;
            }

            int no = int.Parse(elm.Attributes[ATTR_KEY_PORT_NO].Value);
            string name = elm.Attributes[ATTR_KEY_PORT_NAME].Value;
            string type = elm.Attributes[ATTR_KEY_PORT_TYPE].Value;

            port = new PortInfo(no, name, type);
            if (port == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
