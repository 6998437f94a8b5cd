// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an ordered list of diagram objects without duplicates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoCollection : IGoCollection
    {
        private readonly List<GoObject> myObjects = new List<GoObject>();
        private Dictionary<GoObject, bool> myMap;

        public GoCollection()
        {
        }

        public virtual int Count
        {
            get { return myObjects.Count; }
        }

        public virtual bool IsEmpty
        {
            get { return myObjects.Count == 0; }
        }

        public virtual GoObject First
        {
            get { return myObjects.Count > 0 ? myObjects[0] : null; }
        }

        public virtual GoObject Last
        {
            get { return myObjects.Count > 0 ? myObjects[myObjects.Count - 1] : null; }
        }

        public virtual void Add(GoObject obj)
        {
            if (obj == null || Contains(obj)) return;
            myObjects.Add(obj);
            Map[obj] = true;
        }

        public virtual void AddRange(IGoCollection coll)
        {
            if (coll == null) return;
            foreach (GoObject obj in new List<GoObject>(coll)) Add(obj);
        }

        public virtual bool Remove(GoObject obj)
        {
            if (obj == null || !Map.ContainsKey(obj)) return false;
            myObjects.Remove(obj);
            Map.Remove(obj);
            return true;
        }

        public virtual bool Contains(GoObject obj)
        {
            return obj != null && Map.ContainsKey(obj);
        }

        public virtual void Clear()
        {
            myObjects.Clear();
            Map.Clear();
        }

        public virtual GoObject[] CopyArray()
        {
            return myObjects.ToArray();
        }

        public GoObject[] ToArray()
        {
            return myObjects.ToArray();
        }

        internal void SortInternal(Comparison<GoObject> cmp)
        {
            GoObject[] arr = myObjects.ToArray();
            // stable sort
            List<KeyValuePair<int, GoObject>> l = new List<KeyValuePair<int, GoObject>>();
            for (int i = 0; i < arr.Length; i++) l.Add(new KeyValuePair<int, GoObject>(i, arr[i]));
            l.Sort((a, b) => { int c = cmp(a.Value, b.Value); return c != 0 ? c : a.Key.CompareTo(b.Key); });
            myObjects.Clear();
            foreach (KeyValuePair<int, GoObject> kv in l) myObjects.Add(kv.Value);
        }

        private Dictionary<GoObject, bool> Map
        {
            get
            {
                if (myMap == null) myMap = new Dictionary<GoObject, bool>();
                return myMap;
            }
        }

        // Enumerates a snapshot, so the collection may change while it is enumerated.
        public IEnumerator<GoObject> GetEnumerator()
        {
            return ((IEnumerable<GoObject>)myObjects.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<GoObject> Backwards
        {
            get
            {
                GoObject[] arr = myObjects.ToArray();
                for (int i = arr.Length - 1; i >= 0; i--) yield return arr[i];
            }
        }
    }
}
