using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Orders parameter tree nodes the way the descriptor lists them for display: by the
    /// Parameters group's sortPriority, then by the cell's subSortPriority. Nodes equal on both
    /// keep their order (SortDictionary.Sort is stable).
    /// </summary>
    public class PrmCompare : IComparer<KeyValuePair<TreeNode, Parameter>>
    {
        public int Compare(KeyValuePair<TreeNode, Parameter> a, KeyValuePair<TreeNode, Parameter> b)
        {
            if (a.Value == null || b.Value == null)
            {
                return (a.Value == null ? 1 : 0) - (b.Value == null ? 1 : 0);
            }
            int ret = a.Value.SortPriority.CompareTo(b.Value.SortPriority);
            if (ret == 0)
            {
                ret = a.Value.SubSortPriority.CompareTo(b.Value.SubSortPriority);
            }
            return ret;
        }
    }
}
