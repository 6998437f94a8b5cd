// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): how the points of a stroke are joined. Saved by number (0 when
// missing) and read by name.
namespace Northwoods.Go
{
    public enum GoStrokeStyle
    {
        Line = 0,
        Bezier = 1,
        RoundedLine = 2,
        LineWithJumpOvers = 3,
        RoundedLineWithJumpOvers = 4,
        LineWithJumpGaps = 5,
        RoundedLineWithJumpGaps = 6
    }
}
