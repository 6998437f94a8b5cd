using System;
using System.Windows.Forms;

namespace Designer.UI
{
    /// <summary>
    /// The tree node of the group trees (link groups, gang edit groups).
    /// </summary>
    [Serializable]
    public class CustomNode : TreeNode
    {
        public CustomNode(string text)
            : base(text)
        {
        }
    }
}
