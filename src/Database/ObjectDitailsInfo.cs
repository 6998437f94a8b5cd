/*
 * Holds a single settable integer limit, which is zero until assigned.
 */
namespace Designer.Database {
    class ObjectDitailsInfo {

        int m_numLimit;

        public int NumberLimit { get { return m_numLimit; } set { m_numLimit = value; } }
    }
}
