using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Common
{
    /// <summary>
    /// A dictionary whose enumeration order can be sorted. Until Sort is called entries come in the
    /// order they were added; Sort puts them in key order (tree nodes by their text), Sort with a
    /// comparer in the comparer's order. Adding or removing afterwards may break that order, so
    /// callers sort again after a change.
    /// </summary>
    [Serializable]
    public class SortDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SortDictionary()
        {
        }

        /// <summary>
        /// Sorts the entries by key.
        /// </summary>
        public void Sort()
        {
            Sort(Comparer<KeyValuePair<TKey, TValue>>.Create((a, b) => CompareKeys(a.Key, b.Key)));
        }

        /// <summary>
        /// Sorts the entries with the given comparer. The sort is stable: entries the comparer
        /// finds equal keep their order.
        /// </summary>
        public void Sort(IComparer<KeyValuePair<TKey, TValue>> comparer)
        {
            List<KeyValuePair<TKey, TValue>> pairs = this.OrderBy(pair => pair, comparer).ToList();
            // A cleared dictionary hands out its entry slots again from the first, so adding the
            // pairs back makes the enumeration follow the sorted order.
            Clear();
            foreach (KeyValuePair<TKey, TValue> pair in pairs)
            {
                Add(pair.Key, pair.Value);
            }
        }

        private static int CompareKeys(TKey a, TKey b)
        {
            TreeNode nodeA = a as TreeNode;
            TreeNode nodeB = b as TreeNode;
            if (nodeA != null && nodeB != null)
            {
                return string.Compare(nodeA.Text, nodeB.Text, StringComparison.CurrentCulture);
            }
            if (a is IComparable || a is IComparable<TKey>)
            {
                return Comparer<TKey>.Default.Compare(a, b);
            }
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }
    }
}
