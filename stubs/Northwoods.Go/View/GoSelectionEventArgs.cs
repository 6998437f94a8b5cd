// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): names the object a view event is about (a link created, ...).
using System;

namespace Northwoods.Go
{
    public partial class GoSelectionEventArgs : EventArgs
    {
        public GoSelectionEventArgs(GoObject obj)
        {
            GoObject = obj;
        }

        public GoObject GoObject { get; private set; }
    }
}
