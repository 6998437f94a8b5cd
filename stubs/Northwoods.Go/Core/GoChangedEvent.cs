// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): general change codes usable as hints or subhints.
namespace Northwoods.Go
{
    public enum GoChangedEvent
    {
        Font = 20001,
        FontColor = 20002,
        InsertingIntoCollection = 20003
    }
}
