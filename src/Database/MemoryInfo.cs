/*
 * Holds a memory entry's name, type, address and uses as strings, set once in the constructor and
 * readable only through getters.
 */
namespace Designer.Database {
    class MemoryInfo {

        private string m_name = string.Empty;
        private string m_type = string.Empty;
        /// <summary>
        /// The address is kept as the given text, and nothing here parses it as a number.
        /// </summary>
        private string m_address = string.Empty;
        private string m_uses = string.Empty;

        public string Name  { get { return m_name; } }
        public string Type  { get { return m_type; } }
        public string Address { get { return m_address; } }
        public string Uses  { get { return m_uses; } }

        public MemoryInfo(string name, string type, string addr, string uses) {
            m_name = name;
            m_type = type;
            m_address = addr;
            m_uses = uses;
        }
    }
}
