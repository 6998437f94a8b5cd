// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how a port is drawn (Audio and YdifAudio are the project's own port looks).
namespace Northwoods.Go
{
    public enum GoPortStyle
    {
        None = 0,
        Object = 1,
        Ellipse = 2,
        Triangle = 3,
        Rectangle = 4,
        Diamond = 5,
        Plus = 6,
        Times = 7,
        PlusTimes = 8,
        Audio = 9,
        YdifAudio = 10
    }
}
