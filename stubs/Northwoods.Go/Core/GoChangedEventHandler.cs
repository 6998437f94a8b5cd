// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): handler of GoDocument.Changed.
namespace Northwoods.Go
{
    public delegate void GoChangedEventHandler(object sender, GoChangedEventArgs e);
}
