// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the children of a group, forwards or backwards.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoGroupEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject>
    {
        private readonly GoObject[] myItems;
        private readonly bool myForward;
        private int myIndex;

        internal GoGroupEnumerator(List<GoObject> list, bool forward)
        {
            myItems = list.ToArray();
            myForward = forward;
            myIndex = forward ? -1 : myItems.Length;
        }

        public GoObject Current
        {
            get
            {
                if (myItems == null || myIndex < 0 || myIndex >= myItems.Length) throw new InvalidOperationException();
                return myItems[myIndex];
            }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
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

        public void Reset()
        {
            myIndex = myForward ? -1 : (myItems == null ? 0 : myItems.Length);
        }

        public void Dispose()
        {
        }

        public GoGroupEnumerator GetEnumerator()
        {
            GoGroupEnumerator e = this;
            e.Reset();
            return e;
        }

        IEnumerator<GoObject> IEnumerable<GoObject>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
