using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Designer.Core;

namespace Designer
{
    /// <summary>
    /// Orders diagram items by where they stand: objects, ports, link tools (by the port they
    /// start from) and diagram infos. It is an IComparer of object, so it sorts a List of any of
    /// these types. Items with no place sort as (0, 0).
    /// </summary>
    public class CompareLocation : IComparer<object>
    {
        public enum SORT_TYPE
        {
            /// <summary>Top to bottom; on the same height, left to right.</summary>
            PRIORITY_TOP_ASCENDING,
            /// <summary>Left to right; in the same column, top to bottom.</summary>
            Left,
            /// <summary>Top to bottom; on the same height, left to right.</summary>
            Top,
            /// <summary>As Left.</summary>
            XASC,
            /// <summary>As Top.</summary>
            YASC,
        }

        private readonly SORT_TYPE m_sortType;

        public CompareLocation(SORT_TYPE sortType)
        {
            m_sortType = sortType;
        }

        public int Compare(object x, object y)
        {
            PointF a = LocationOf(x);
            PointF b = LocationOf(y);
            switch (m_sortType)
            {
                case SORT_TYPE.Left:
                case SORT_TYPE.XASC:
                    return a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y);
                default:
                    return a.Y != b.Y ? a.Y.CompareTo(b.Y) : a.X.CompareTo(b.X);
            }
        }

        private static PointF LocationOf(object item)
        {
            GoObject obj = item as GoObject;
            if (obj == null && item is IGoGraphPart)
            {
                obj = ((IGoGraphPart)item).GoObject;
            }
            if (obj == null && item is GoToolLinking)
            {
                IGoPort port = ((GoToolLinking)item).OriginalStartPort;
                obj = port != null ? port.GoObject : null;
            }
            if (obj != null)
            {
                return obj.Location;
            }
            IDiagramInfo info = item as IDiagramInfo;
            if (info != null)
            {
                return info.Location;
            }
            return PointF.Empty;
        }
    }
}
