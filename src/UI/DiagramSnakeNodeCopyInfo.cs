/*
 * A serializable holder for a snake node's GUID, which is set in the constructor and read-only
 * afterwards.
 */
using System;

namespace Designer.UI
{
    // スネークノードコピー用情報
    [Serializable]
    public class DiagramSnakeNodeCopyInfo {
        // ノードのUID
        public Guid UID
        {
            get { return m_uid; }
        }
        private Guid m_uid = Guid.Empty;

        // コンストラクタ
        public DiagramSnakeNodeCopyInfo(Guid uid)
        {
            m_uid = uid;
        }
    }
}
