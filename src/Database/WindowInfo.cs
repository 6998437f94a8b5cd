/*
 * Wraps a single type string, set once by the constructor and exposed read-only through Type.
 */
using System;

namespace Designer.Database
{
    class WindowInfo
    {
        #region Field

        private string m_type = string.Empty;

        #endregion

        #region Property

        public string Type
        {
            get { return m_type; }
        }

        #endregion

        #region Constructor

        public WindowInfo(string type)
        {
            m_type = type;
        }

        #endregion
    }
}
