// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): where a gesture is (or that a handler cancels it).
namespace Northwoods.Go
{
    public enum GoInputState
    {
        None = 0,
        Start = 1,
        Continue = 2,
        Finish = 3,
        Cancel = 4,
    }
}
