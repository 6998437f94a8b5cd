// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): maps each original object to its copy during a copy operation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoCopyDictionary : Hashtable
    {
        private readonly List<GoObject> myCopied = new List<GoObject>();

        public GoCopyDictionary()
        {
        }

        // The document the copies are made for (may be null).
        public GoDocument DestinationDocument { get; set; }

        // Copies obj (once) and remembers the original for the delayed fix-ups.
        public virtual GoObject Copy(GoObject obj)
        {
            if (obj == null) return null;
            GoObject done = this[obj] as GoObject;
            if (done != null) return done;
            GoObject copy = obj.CopyObject(this);
            if (copy != null)
            {
                this[obj] = copy;
                myCopied.Add(obj);
            }
            return copy;
        }

        // The copy made of obj (null when obj is null or was not copied).
        public GoObject Lookup(GoObject obj)
        {
            if (obj == null) return null;
            return this[obj] as GoObject;
        }

        // Copies obj and completes the copy: references between copied objects are mapped.
        public GoObject CopyComplete(GoObject obj)
        {
            GoObject copy = Copy(obj);
            FinishDelayedCopies();
            return copy;
        }

        internal void FinishDelayedCopies()
        {
            GoObject[] originals = myCopied.ToArray();
            myCopied.Clear();
            foreach (GoObject orig in originals)
            {
                GoObject copy = this[orig] as GoObject;
                if (copy != null) orig.CopyObjectDelayed(this, copy);
            }
        }
    }
}
