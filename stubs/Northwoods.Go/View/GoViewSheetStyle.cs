// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): whether a view shows its sheet (WholeSheet: zoomed to show all of it).
namespace Northwoods.Go
{
    public enum GoViewSheetStyle
    {
        None = 0,
        Sheet = 1,
        WholeSheet = 2,
    }
}
