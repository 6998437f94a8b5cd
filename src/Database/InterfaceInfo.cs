/*
 * Holds an interface name with x and y offsets; all three are set in the constructor and exposed
 * only through getters, so they cannot change afterward.
 */
namespace Designer.Database {
    class InterfaceInfo {
        private string m_name = string.Empty;
        private int m_offsetX;
        private int m_offsetY;

        public string Name      { get { return m_name; } }
        public int OffsetX      { get { return m_offsetX; } }
        public int OffsetY      { get { return m_offsetY; } }

        public InterfaceInfo(string name, int offsetX, int offsetY) {
            m_name = name;
            m_offsetX = offsetX;
            m_offsetY = offsetY;
        }
    }
}
