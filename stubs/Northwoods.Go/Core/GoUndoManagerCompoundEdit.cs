// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the changes of one transaction.
using System;
using System.Collections;

namespace Northwoods.Go
{
    public partial class GoUndoManagerCompoundEdit
    {
        private readonly ArrayList myEdits = new ArrayList();

        public GoUndoManagerCompoundEdit()
        {
        }

        // The GoChangedEventArgs records, in the order they happened.
        public IList AllEdits
        {
            get { return myEdits; }
        }

        public string Name { get; set; }

        public bool IsComplete { get; set; }

        public virtual void AddEdit(GoChangedEventArgs e)
        {
            myEdits.Add(e);
        }

        public virtual bool CanUndo()
        {
            return myEdits.Count > 0;
        }

        public virtual bool CanRedo()
        {
            return myEdits.Count > 0;
        }

        public virtual void Undo()
        {
            for (int i = myEdits.Count - 1; i >= 0; i--)
            {
                GoChangedEventArgs e = myEdits[i] as GoChangedEventArgs;
                if (e != null) e.Replay(true);
            }
        }

        public virtual void Redo()
        {
            for (int i = 0; i < myEdits.Count; i++)
            {
                GoChangedEventArgs e = myEdits[i] as GoChangedEventArgs;
                if (e != null) e.Replay(false);
            }
        }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }
    }
}
