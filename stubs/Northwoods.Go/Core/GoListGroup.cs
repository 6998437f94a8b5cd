// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a group whose children form a scrollable list.
using System;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoListGroup : GoGroup
    {
        private int myTopIndex;

        // Index of the first visible item.
        public int TopIndex
        {
            get { return myTopIndex; }
            set
            {
                int v = Math.Max(0, Math.Min(value, Math.Max(0, Count - 1)));
                myTopIndex = v;
            }
        }
    }
}
