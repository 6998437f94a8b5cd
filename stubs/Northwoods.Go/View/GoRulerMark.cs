// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): one level of tick marks of a ruler. A ruler's Marks go from the
// coarsest level (index 0, the numbered interval) to finer subdivisions; Position is where the
// level's ticks start across the ruler (0 = from the outer edge, i.e. full length; 0.8 = short
// ticks near the document side), Length the tick width in pixels, Labeled whether the ticks
// carry their value.
using System;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoRulerMark
    {
        public GoRulerMark(float position, int length, bool labeled)
        {
            Position = position;
            Length = length;
            Labeled = labeled;
        }

        public float Position { get; set; }
        public int Length { get; set; }
        public bool Labeled { get; set; }
    }
}
