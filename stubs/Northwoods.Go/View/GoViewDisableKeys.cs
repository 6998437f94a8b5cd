// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the key commands of a view that are switched off.
using System;

namespace Northwoods.Go
{
    [Flags]
    public enum GoViewDisableKeys
    {
        None = 0,
        ArrowMove = 1,
        ArrowScroll = 2,
        Delete = 4,
        SelectAll = 8,
        Clipboard = 16,
        Edit = 32,
        CancelMouse = 64,
        Undo = 128,
        Page = 256,
        HomeEnd = 512,
        SelectsByFirstChar = 1024,
        All = 0xFFFF,
    }
}
