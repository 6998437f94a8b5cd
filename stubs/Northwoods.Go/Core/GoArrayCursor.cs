// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the position over a fixed array of items that the enumerator
// structs (GoGroupEnumerator, GoLayerCollectionObjectEnumerator, GoNodeLinkEnumerator,
// GoPortLinkEnumerator) step through, forwards or backwards.
using System;

namespace Northwoods.Go
{
    internal struct GoArrayCursor<T> where T : class
    {
        private readonly T[] myItems;
        private readonly bool myForward;
        private int myIndex;

        internal GoArrayCursor(T[] items, bool forward)
        {
            myItems = items;
            myForward = forward;
            myIndex = 0;
            Reset();
        }

        internal T[] Items
        {
            get { return myItems; }
        }

        internal T Current
        {
            get
            {
                if (myItems == null || myIndex < 0 || myIndex >= myItems.Length) throw new InvalidOperationException();
                return myItems[myIndex];
            }
        }

        internal bool MoveNext()
        {
            if (myItems == null) return false;
            if (myForward)
            {
                if (myIndex + 1 >= myItems.Length) { myIndex = myItems.Length; return false; }
                myIndex++;
                return true;
            }
            if (myIndex - 1 < 0) { myIndex = -1; return false; }
            myIndex--;
            return true;
        }

        internal void Reset()
        {
            myIndex = myForward ? -1 : (myItems == null ? 0 : myItems.Length);
        }
    }
}
