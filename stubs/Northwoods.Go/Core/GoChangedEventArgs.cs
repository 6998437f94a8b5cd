// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): one change of a document or of one of its objects; also the
// record the undo manager keeps.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoChangedEventArgs : EventArgs
    {
        public GoChangedEventArgs()
        {
        }

        public GoChangedEventArgs(GoDocument doc, int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            Document = doc;
            Hint = hint;
            SubHint = subhint;
            Object = obj;
            OldInt = oldI;
            OldValue = oldVal;
            OldRect = oldRect;
            NewInt = newI;
            NewValue = newVal;
            NewRect = newRect;
        }

        public GoChangedEventArgs(GoChangedEventArgs e)
            : this(e.Document, e.Hint, e.SubHint, e.Object, e.OldInt, e.OldValue, e.OldRect, e.NewInt, e.NewValue, e.NewRect)
        {
        }

        public GoDocument Document { get; internal set; }
        public int Hint { get; internal set; }
        public int SubHint { get; internal set; }
        public object Object { get; internal set; }
        public GoObject GoObject { get { return Object as GoObject; } }
        public int OldInt { get; internal set; }
        public object OldValue { get; internal set; }
        public RectangleF OldRect { get; internal set; }
        public int NewInt { get; internal set; }
        public object NewValue { get; internal set; }
        public RectangleF NewRect { get; internal set; }

        // The value to restore: the old one when undoing, the new one when redoing.
        public object GetValue(bool undo)
        {
            return undo ? OldValue : NewValue;
        }

        public int GetInt(bool undo)
        {
            return undo ? OldInt : NewInt;
        }

        public RectangleF GetRect(bool undo)
        {
            return undo ? OldRect : NewRect;
        }

        public float GetFloat(bool undo)
        {
            object v = GetValue(undo);
            return v is float ? (float)v : Convert.ToSingle(v);
        }

        // Undo or redo this change on the object that reported it (or on the document).
        internal void Replay(bool undo)
        {
            GoObject obj = Object as GoObject;
            if (Hint == GoObject.HintChanged && obj != null)
            {
                obj.ChangeValue(this, undo);
            }
            else if (Document != null)
            {
                Document.ChangeValue(this, undo);
            }
        }

        public override string ToString()
        {
            return "GoChangedEventArgs(" + Hint + "," + SubHint + "," + (Object == null ? "null" : Object.GetType().Name) + ")";
        }
    }
}
