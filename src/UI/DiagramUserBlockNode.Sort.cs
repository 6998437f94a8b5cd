using System;
using System.Collections.Generic;

namespace Designer.UI
{
    /// <summary>
    /// IOBlock Object sort class
    /// </summary>
    public class IOBlockSort : IComparer<DiagramIOBlockNode>
    {
        /// <summary>
        /// invoked when comparing target
        /// </summary>
        /// <param name="x">target1</param>
        /// <param name="y">target2</param>
        /// <returns>return compared result</returns>
        public int Compare(DiagramIOBlockNode x, DiagramIOBlockNode y)
        {
            // Orders by Type only; nodes with equal Type compare as 0, and null arguments are not
            // handled.
            return x.Type.CompareTo(y.Type);
        }
    }
}
