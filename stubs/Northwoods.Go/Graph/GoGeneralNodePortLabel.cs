// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the text label of a GoGeneralNodePort. When its text changes, the port
// reports the change too (subhint 2430, old and new text).
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoGeneralNodePortLabel : GoText
    {
        internal GoGeneralNodePort myPort;

        public GoGeneralNodePortLabel()
        {
            Selectable = false;
        }

        // The port this label belongs to.
        internal GoGeneralNodePort Port
        {
            get { return myPort; }
        }

        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            if (subhint == ChangedText && myPort != null && myPort.Label == this && !Initializing)
            {
                myPort.Changed(GoGeneralNodePort.ChangedLabelText, 0, oldVal, NullRect, 0, newVal, NullRect);
            }
        }

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoGeneralNodePortLabel copy = (GoGeneralNodePortLabel)base.CopyObject(env);
            if (copy != null) copy.myPort = env != null ? env.Lookup(myPort) as GoGeneralNodePort : null;
            return copy;
        }
    }
}
