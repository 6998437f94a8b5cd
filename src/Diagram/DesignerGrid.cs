/*
 * Snaps points to a grid of CellSize cells that starts at Origin. FindNearestGridPoint turns
 * SnapCellSpot into an offset inside one cell. FindNearestInfiniteGridPoint then floors each
 * coordinate to the grid line below it. It moves one cell up when the point lies past half a cell.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Diagram
{
    public class DesignerGrid : GoGrid
    {
        /// <summary>
        /// Find nearest grid point
        /// </summary>
        /// <param name="p">The target point</param>
        /// <param name="obj">Object (It's not used)</param>
        /// <returns>The nearest grid point</returns>
        public override PointF FindNearestGridPoint(PointF p, GoObject obj)
        {
            var size = CellSize;
            var off = GetRectangleSpotLocation(new RectangleF(0, 0, size.Width, size.Height), SnapCellSpot);
            return FindNearestInfiniteGridPoint(p, off.X, off.Y);
        }

        private PointF FindNearestInfiniteGridPoint(PointF p, float offx, float offy)
        {
            float x = p.X, y = p.Y;
            var org = Origin;
            float startx = org.X + offx, starty = org.Y + offy;
            var size = CellSize;
            float dx = size.Width, dy = size.Height;

            // With Origin 0, offset 0 and cell width 10, x = 17 floors to 10; 10 + 10 - 17 = 3 is
            // less than 5, so x snaps to 20.
            float rndx = (float)(Math.Floor((x - startx) / dx)) * dx + startx;
            float rndy = (float)(Math.Floor((y - starty) / dy)) * dy + starty;
            float nearx = rndx;
            if (rndx + dx - x < dx / 2) nearx = rndx + dx;
            float neary = rndy;
            if (rndy + dy - y < dy / 2) neary = rndy + dy;
            return new PointF(nearx, neary);
        }
    }
}
