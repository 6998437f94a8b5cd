using System;
using Northwoods.Go;

namespace Designer.UI
{
    /// <summary>
    /// Base of the user defined block node (DiagramUserBlockNode): a general node (icon, label,
    /// ports on both sides) that also holds diagram objects as children and can be collapsed.
    /// The block itself provides IsExpanded, Collapse and Expand; this base keeps whether the
    /// block may be collapsed.
    /// </summary>
    [Serializable]
    public class DiagramUserBlockNodeBase : GoGeneralNode
    {
        private bool m_collapsible = true;

        public DiagramUserBlockNodeBase()
        {
        }

        /// <summary>
        /// Whether the block's collapse handle may collapse and expand it.
        /// </summary>
        public bool Collapsible
        {
            get { return m_collapsible; }
            set { m_collapsible = value; }
        }
    }
}
