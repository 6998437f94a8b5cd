/*
 * Draws a 16 by 16 grid of cells that the left mouse button switches on or off, with at most 16
 * lit cells across the whole grid. Cells live in a dictionary keyed by their top-left pixel. The
 * mouse handlers store that same pixel as the drag origin and as the hovered cell, so both work
 * directly as lookup keys. A press toggles one cell and records it as the drag origin; moving
 * while the origin is set copies its new state onto other cells until mouse-up clears it. Entering
 * the control starts a timer that raises an overlay alpha, and painting uses that alpha to darken
 * everything outside the hovered cell's row and column band.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Designer.Widget
{
	public class Grid : System.Windows.Forms.Control
	{
        //----------const variable----------
        private readonly Color   BACK_COLOR     = Color.FromArgb( 25,  29,  29);
		private readonly Color      ON_COLOR    = Color.FromArgb(  4, 154,   4);
		private readonly Color    BASE_COLOR    = Color.FromArgb(204, 204, 204);
		private readonly Color     OFF_COLOR    = Color.FromArgb(153, 153, 153);
		/// <summary>
		/// Means no cell; no key can equal it because every cell key has non-negative coordinates.
		/// </summary>
		private readonly Point INVALID_POINT    = new Point(-1, -1);
        private const int    IN_MAX             = 16;
        private const int   OUT_MAX             = 16;
        /// <summary>
        /// Cells are 20 by 20 pixels with a 5 pixel gap, so one starts every 25 pixels and the grid
        /// spans 395 pixels per side.
        /// </summary>
        private const int        GAP            = 5;
        private const int      WIDTH            = 20;
        private const int     HEIGHT            = 20;
        //----------member variable----------
        private Dictionary<Point, Cell> m_cells = new Dictionary<Point, Cell>();
        /// <summary>
        /// Number of lit cells; click and drag both refuse to light a cell once it reaches 16, and
        /// ClearAll resets it to zero.
        /// </summary>
        private uint       m_onCount;
        private Point      m_dragStartPoint    = Point   .Empty;
        private Point      m_crossPoint        = Point   .Empty;
        /// <summary>
        /// Overlay alpha, raised by the timer and reset to 0 on enter and leave.
        /// </summary>
        private int        m_crossPointAlpha;
        private Timer      m_crossPointTimer   = new Timer();

        //----------private class----------
        private class Cell
        {
            private bool m_on;
            private int m_in;
            private int m_out;
            public bool On { get { return m_on; } set { m_on = value; } }
            public int  In { get { return m_in; } set { m_in = value; } }
            public int Out { get { return m_out; } set { m_out = value; } }
            private Rectangle m_rect = Rectangle.Empty;
            public Rectangle Rect { get { return m_rect; } set { m_rect = value; } }

            public Cell(bool on, int input, int output, Rectangle rect)
            {
                this.On  = on;
                this. In = input;
                this.Out = output;
                this.Rect = rect;
            }
        }

        public Grid()
		{//----------Grid constructor----------
            Rectangle rect = base.ClientRectangle;

            //create cells
            for (int outIdx = 0; outIdx < OUT_MAX; outIdx++)
            {
                for (int inIdx = 0; inIdx < IN_MAX; inIdx++)
                {
                    // The column index outIdx sets x and the row index inIdx sets y; In holds the
                    // one-based column and Out the one-based row, so the cell at (25, 50) gets In
                    // 2 and Out 3.
                    int   x = (WIDTH  + GAP) * outIdx;
                    int   y = (HEIGHT + GAP) *  inIdx;
                    int output = inIdx + 1;
                    int  input = outIdx + 1;

                    Point lt = new Point(x, y);

                    Cell cell = new Cell(false, input, output, new Rectangle(lt, new Size(WIDTH, HEIGHT)));
                    
                    // The key equals Rect.Location, which lets the mouse handlers turn a cell's
                    // rectangle back into its key.
                    m_cells.Add(lt, cell);
                }
            }
            // With the empty OnPaintBackground, these settings make OnPaint the only painter and
            // draw each frame into a buffer before it is shown.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            
            m_dragStartPoint = INVALID_POINT;
            m_crossPoint     = INVALID_POINT;
			// Ticks every 30 ms; CrossPointTimerTick raises the alpha on each tick.
			m_crossPointTimer.Interval = 30;
			m_crossPointTimer.Tick += new EventHandler(CrossPointTimerTick);
		}

        //----------ClearAll----------
        public bool ClearAll()
        {
            // Returns false only when the dictionary is missing; otherwise every cell goes off and
            // the count resets, so the 16-cell cap applies afresh.
            if (m_cells == null)
            {
                return false;
            }

            foreach (Cell cell in m_cells.Values)
            {
                if (cell.On)
                {
                    cell.On = false;
                }
            }
            m_onCount = 0;
            Refresh();
            return true;
        }

        //----------OnPaint----------
        protected override void OnPaint(PaintEventArgs e)
		{
            SolidBrush cellBackBrush = null;   

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            //----------draw background----------
            SolidBrush backBrush = new SolidBrush(BACK_COLOR);
			Pen backPen = new Pen(backBrush);
			// The background is filled here because OnPaintBackground draws nothing.
			e.Graphics.DrawRectangle(backPen, ClientRectangle);
			e.Graphics.FillRectangle(backBrush, ClientRectangle);

            //----------draw cells----------
            foreach (KeyValuePair<Point, Cell> node in m_cells)
            {
                cellBackBrush = null;
                //on
                if (node.Value.On)
                {
                    cellBackBrush = new SolidBrush(ON_COLOR);
                }
                else
                {
                    cellBackBrush = new SolidBrush(OFF_COLOR);
                }

                // Each cell is filled by its state and outlined in BASE_COLOR.
                e.Graphics.FillRectangle(cellBackBrush, node.Value.Rect);
                Pen cellPen = new Pen(BASE_COLOR);
                e.Graphics.DrawRectangle(cellPen, node.Value.Rect);
            }

            //----------draw cross point----------
            if (m_crossPoint != INVALID_POINT)
			{
                //cross point
				Rectangle area = m_cells[m_crossPoint].Rect;

				// The bright band starts one pixel before the cell's left and top edges and ends
				// two past its right and bottom; a cell at (25, 50) with Right 45 and Bottom 70
				// gives l 24, t 49, r 47, b 72.
				int   t = area.Top - 1;
				int   b = area.Bottom + 2;
				int   l = area.Left - 1;
				int   r = area.Right + 2;

				// The four rectangles are the corners outside that band, with leftRect covering
				// the bottom-right and bottomRect the bottom-left, so the cell's whole row and
				// column stay bright as a cross.
				Rectangle topRect    = Rectangle.FromLTRB(0, 0, l, t);
                Rectangle rightRect  = Rectangle.FromLTRB(r, 0, DisplayRectangle.Width, t);
                Rectangle bottomRect = Rectangle.FromLTRB(0, b, l, DisplayRectangle.Height);
                Rectangle leftRect   = Rectangle.FromLTRB(r, b, DisplayRectangle.Width, DisplayRectangle.Height);

				Color backColor = Color.FromArgb(m_crossPointAlpha, 0, 0, 0);
				SolidBrush crossBrush = new SolidBrush(backColor);

				e.Graphics.FillRectangle(crossBrush, topRect);
				e.Graphics.FillRectangle(crossBrush, rightRect);
                e.Graphics.FillRectangle(crossBrush, bottomRect);
                e.Graphics.FillRectangle(crossBrush, leftRect);
			}
			else
			{//----------fade----------
				// With no hovered cell the whole control is shaded; after OnMouseLeave the alpha
				// is 0 so nothing shows, but entering over a gap still ramps up the shade.
				Color fadeColor = Color.FromArgb(m_crossPointAlpha, 0, 0, 0);
				SolidBrush fadeBrush = new SolidBrush(fadeColor);
				e.Graphics.FillRectangle(fadeBrush, DisplayRectangle);
			}
		}

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
        

        //----------OnMouseDown----------
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button toggles; other buttons just repaint.
            if (e.Button == MouseButtons.Left)
            {
                foreach (Cell cell in m_cells.Values)
                {
                    Rectangle rect = cell.Rect;
                    if (rect.Contains(e.Location))
                    {
                        // A lit cell is always turned off, an unlit one only while fewer than 16
                        // are on, and the hit cell becomes the drag origin either way.
                        if (cell.On)
                        {
                            cell.On = false;
                            m_onCount--;

                            m_dragStartPoint = cell.Rect.Location;
                            break;
                        }
                        else if (m_onCount < IN_MAX)
                        {
                            cell.On = true;
                            m_onCount++;
                            m_dragStartPoint = cell.Rect.Location;
                            break;
                        }
                        else
                        {
                            // At the cap the click is dropped: no drag origin is set and no
                            // repaint happens.
                            return;
                        }
                    }
                }
            }
            // A click in a gap or outside the grid changes nothing but still repaints.
            Refresh();
        }

        //----------OnMouseMove----------
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Positions in gaps or outside the grid return early, leaving the hovered cell
            // unchanged.
            Point point = findCellPoint(e.Location);
            if (point == INVALID_POINT)
            {//not in cell area
                return;
            }

            if (m_dragStartPoint != INVALID_POINT)
            {//on drag
                // The origin's state after its click decides the drag: an origin just lit lights
                // crossed cells up to the cap, one just cleared turns off any lit cell crossed.
                bool on = m_cells[m_dragStartPoint].On;

                if (on)
                {
                    if (!m_cells[point].On && m_onCount < 16)
                    {
                        m_cells[point].On = on;
                        m_onCount++;
                    }
                }
                else if (m_cells[point].On)
                {
                    m_cells[point].On = on;
                    m_onCount--;
                }
            }

            if (m_crossPoint != point)
            {
                m_crossPoint = point;
            }
            Refresh();
        }

        //----------OnMouseUp----------
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends the drag, so later moves only update the hovered cell.
            m_dragStartPoint = INVALID_POINT;
            base.OnMouseUp(e);
        }

        //----------OnMouseEnter----------
        protected override void OnMouseEnter(EventArgs e)
        {
            // OnMouseLeave stops the timer, so each entry normally restarts the shade from alpha
            // 0.
            if (!m_crossPointTimer.Enabled)
            {
                m_crossPointAlpha = 0;
                m_crossPointTimer.Start();
            }
            // Cursor.Position is in screen coordinates and must be converted to client coordinates
            // before hit-testing.
            Point point = findCellPoint(PointToClient(Cursor.Position));
            if (point != INVALID_POINT)
            {
                m_crossPoint = point;
            }
            base.OnMouseEnter(e);
        }

        //----------OnMouseLeave----------
        protected override void OnMouseLeave(EventArgs e)
        {
            // Clears the hover and the shade at once, so the refresh draws the full-control fill
            // with alpha 0.
            m_crossPoint = INVALID_POINT;
            m_crossPointTimer.Stop();
            m_crossPointAlpha = 0;

            Refresh();
            base.OnMouseLeave(e);
        }

        //----------others----------
        private Point findCellPoint(Point point)
        {
            Point result = INVALID_POINT;

            // Linear search over all 256 cells; the first rectangle that contains the point wins,
            // and a point in a gap gives INVALID_POINT.
            foreach (KeyValuePair<Point, Cell> node in m_cells)
            {
                if (node.Value.Rect.Contains(point))
                {
                    result = node.Key;
                    break;
                }
            }
            return result;
        }

        private void CrossPointTimerTick(object sender, EventArgs e)
		{
			// The alpha climbs 17, 34 and so on, reaching 153 on the ninth tick, about 270 ms
			// after the start, where the timer stops.
			m_crossPointAlpha += 17;	// 17 = 255 / 15
			if (m_crossPointAlpha >= 153)	// 153 = 255 * 0.6
			{
				m_crossPointTimer.Stop();
			}
			Refresh();
		}
    }//class Grid

}//namespace Designer.Widget
