// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an input concerning one object (e.g. a drop on it); a handler may
// set InputState to Cancel to refuse.
using System;

namespace Northwoods.Go
{
    public partial class GoObjectEventArgs : GoInputEventArgs
    {
        public GoObjectEventArgs(GoObject obj, GoInputEventArgs evt) : base(evt)
        {
            GoObject = obj;
        }

        public GoObject GoObject { get; set; }
    }
}
