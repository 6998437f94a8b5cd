// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a Windows Forms control hosted by a GoControl knows its GoControl and
// the view (the view is set first).
namespace Northwoods.Go
{
    public interface IGoControlObject
    {
        GoControl GoControl { get; set; }
        GoView GoView { get; set; }
    }
}
