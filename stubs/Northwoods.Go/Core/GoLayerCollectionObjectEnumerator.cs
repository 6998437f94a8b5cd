// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): enumerates the top-level objects of all layers, back to front.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    public partial struct GoLayerCollectionObjectEnumerator : IEnumerator<GoObject>, IEnumerable<GoObject>
    {
        private readonly GoObject[] myItems;
        private int myIndex;

        internal GoLayerCollectionObjectEnumerator(GoLayerCollection layers)
        {
            List<GoObject> all = new List<GoObject>();
            if (layers != null)
            {
                foreach (GoLayer l in layers) all.AddRange(l.myObjects);
            }
            myItems = all.ToArray();
            myIndex = -1;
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
            if (myIndex + 1 >= myItems.Length) { myIndex = myItems.Length; return false; }
            myIndex++;
            return true;
        }

        public void Reset()
        {
            myIndex = -1;
        }

        public void Dispose()
        {
        }

        public GoLayerCollectionObjectEnumerator GetEnumerator()
        {
            GoLayerCollectionObjectEnumerator e = this;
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
