/*
 * Holds one parameter's settings: name, address, X and Y counts and offsets, assign flags, three
 * visibility flags and an option string. All of them are fixed by the constructor and read through
 * getters only.
 */
namespace Designer.Database
{
    class ParametersInfo
    {
        #region Field

        string m_name       = string.Empty;
        string m_addr       = string.Empty;
        /// <summary>
        /// These initial values are always overwritten, since the constructor is the only place the
        /// fields are set and it assigns every one.
        /// </summary>
        int    m_xNum       = 1;
        int    m_yNum       = 1;
        int    m_xOffset    = 0;
        int    m_yOffset    = 0;
        uint   m_assignFlags = 0;
        /// <summary>
        /// The initializer is true, but the constructor's paramVisible defaults to false and is
        /// always assigned, so ParamVisible is false unless true is passed.
        /// </summary>
        bool   m_paramVisible = true;
        bool   m_portVisible  = false;
        bool   m_sameVisible  = false;
        string m_option      = string.Empty;

        #endregion

        #region Property

        public string Name
        {
            get { return m_name; }
        }

        public string Address
        {
            get { return m_addr; }
        }

        public int XNum
        {
            get { return m_xNum; }
        }

        public int YNum
        {
            get { return m_yNum; }
        }

        public int XOffset
        {
            get { return m_xOffset; }
        }

        public int YOffset
        {
            get { return m_yOffset; }
        }

        public uint AssignFlags
        {
            get { return m_assignFlags; }
        }

        public bool ParamVisible
        {
            get { return m_paramVisible; }
        }

        public bool PortVisible
        {
            get { return m_portVisible; }
        }

        public bool SameVisible
        {
            get { return m_sameVisible; }
        }

        public string Option
        {
            get { return m_option; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the arguments as given, with no range checks; counts or offsets of zero or below
        /// are kept as they are.
        /// </summary>
        public ParametersInfo(string name, string addr, int xNum, int yNum, int xOffset, int yOffset, uint assignFlags = 0, bool paramVisible = false, bool portVisible = false, bool sameVisible = false, string option = "")
        {
            m_name         = name;
            m_addr         = addr;
            m_xNum         = xNum;
            m_yNum         = yNum;
            m_xOffset      = xOffset;
            m_yOffset      = yOffset;
            m_assignFlags  = assignFlags;
            m_paramVisible = paramVisible;
            m_portVisible  = portVisible;
            m_sameVisible  = sameVisible;
            m_option       = option;
        }

        #endregion
    }
}
