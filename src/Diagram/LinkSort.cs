/*
 * Orders links by the No of their from-ports, ascending. For example, port numbers 3 and 5 give
 * -2, so x sorts first. A null link or a from-port that is not a Port compares as equal.
 */
using System.Collections.Generic;

using Northwoods.Go;

namespace Designer.Diagram
{
	internal class LinkSort : IComparer<Link>
    {
        public int Compare(Link x, Link y)
        {
            if ((x == null) || (y == null))
            {
                return 0;
            }

            Port xfp = x.FromPort as Port;
            Port yfp = y.FromPort as Port;

            if(xfp == null || yfp == null)
            {
                return 0;
            }

            return xfp.No - yfp.No;
        }
    }
}
