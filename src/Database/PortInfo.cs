/*
 * Describes one port. Number, name and type come from the constructor, and the remaining fields
 * are filled in afterwards through setters. ObjectTypeInfo creates these with numbers counting
 * from 0 or taken from a port element's no attribute.
 */
using System;

namespace Designer.Database
{
    class PortInfo
    {
        #region Field

        int    m_no                 = 0;
        string m_name               = string.Empty;
        string m_type               = string.Empty;
        string m_internalName       = string.Empty;
        string m_tooltip            = string.Empty;
        string m_labelAddr          = string.Empty;
        int    m_labelMaxNum        = 0;
        string m_duplicatePort      = string.Empty;
        string m_duplicateFlow      = string.Empty;
        int    m_space              = 0;
        /// <summary>
        /// Starts at -1 rather than 0; this class sets no other value.
        /// </summary>
        int    m_cptComIndex        = -1;

        #endregion

        #region Property

        public int No
        {
            get { return m_no;  }
            // No is settable, so a port can be renumbered after creation, unlike Name and Type.
            set { m_no = value; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public string Type
        {
            get { return m_type; }
        }

        public string InternalName
        {
            get { return m_internalName;  }
            set { m_internalName = value; }
        }

        public string LabelPrmAddress
        {
            get { return m_labelAddr;  }
            set { m_labelAddr = value; }
        }

        public string ToolTip
        {
            get { return m_tooltip;  }
            set { m_tooltip = value; }
        }

        public int LabelMaxNum
        {
            get { return m_labelMaxNum;  }
            set { m_labelMaxNum = value; }
        }

        public string DuplicatePort
        {
            get { return m_duplicatePort;  }
            set { m_duplicatePort = value; }
        }
        
        public string DuplicateFlow
        {
            get { return m_duplicateFlow;  }
            set { m_duplicateFlow = value; }
        }

        public int Space
        {
            get { return m_space;  }
            set { m_space = value; }
        }
        
        public int CptComIndex
        {
            get { return m_cptComIndex;  }
            set { m_cptComIndex = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only number, name and type are set here; the other strings start empty, and LabelMaxNum
        /// and Space start at 0. Generated ports pass an empty name.
        /// </summary>
        public PortInfo(int no, string name, string type)
        {
            m_no   = no;
            m_name = name;
            m_type = type;
        }

        #endregion
    }
}
