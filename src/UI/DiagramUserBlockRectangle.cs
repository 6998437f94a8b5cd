using System;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using Designer.Core;

namespace Designer.UI
{
    /// <summary>
    /// Rectangle class for user define block
    /// </summary>
    [Serializable]
    public class DiagramUserBlockRectangle : GoRectangle
    {
        /// <summary>
        /// Public and mutable, yet only the initial value of each instance's m_minSize, so changing
        /// it affects only rectangles created afterward.
        /// </summary>
        public static SizeF DEFAULT_MIN_SIZE = new SizeF(10, 10);
        /// <summary>
        /// Change hint used when the user block size changed
        /// </summary>
        private const int UBLOCK_SIZE_CHANGED_HINT = 10408;
        /// <summary>
        /// Default constructor
        /// </summary>
        public DiagramUserBlockRectangle()
        { }
        bool m_isMove = true;
        /// <summary>
        /// Getter for Mouse move process
        /// </summary>
        public bool IsMove
        {
            get { return m_isMove; }
        }
        /// <summary>
        /// Always returns true; callers use it to restore the movable state after IsMove was
        /// cleared by a hover.
        /// </summary>
        public bool ResetIsMove() 
        {
            m_isMove = true;
            return true;
        }
        SizeF m_minSize = DEFAULT_MIN_SIZE;
        /// <summary>
        /// Getter / Setter for mminimum size
        /// </summary>
        public SizeF MinimumSize
        {
            get { return m_minSize; }
            set { m_minSize = value; }
        }
        /// <summary>
        /// Return control area rectangle
        /// </summary>
        private RectangleF InObjectControlRectangle
        {
            // Inner area inset 10 on every side; for an 80 by 50 block at (0,0) it is
            // (10,10,60,30). Below 20 in either dimension the width or height is negative and the
            // area contains no point.
            get
            {
                float x = Location.X + 10;
                float y = this.Location.Y + 10;
                float w = Size.Width - 20;
                float h = Size.Height - 20;
                return new RectangleF(x, y, w, h);
            }
        }
        /// <summary>
        /// Getter for mouse over process
        /// </summary>
        /// <param name="evt">Event object</param>
        /// <param name="view">Parent veiw</param>
        /// <returns>Result of process</returns>
        public override bool OnMouseOver(GoInputEventArgs evt, GoView view)
        {
            // When the parent is not a DiagramUserBlockNode or is collapsed, neither the cursor
            // nor m_isMove changes here, so IsMove keeps its last value.
            if (this.Parent is DiagramUserBlockNode)
            {
                DiagramUserBlockNode node = this.Parent as DiagramUserBlockNode;
                if (node.IsExpanded)
                {
                    // Pointer over the inner area or the collapse button: default cursor and
                    // IsMove false. Pointer over the 10-wide border band: move cursor and IsMove
                    // true.
                    if (this.InObjectControlRectangle.Contains(evt.DocPoint) || node.CollapsibleButton.Bounds.Contains(evt.DocPoint))
                    {
                        Cursor.Current = Cursors.Default;
                        m_isMove = false;
                    }
                    else {
                        Cursor.Current = Cursors.SizeAll;
                        m_isMove = true;
                    }
                }
            }
            return base.OnMouseOver(evt, view);
        }
        /// <summary>
        /// Getter for enter/leave process
        /// </summary>
        /// <param name="from">Previouse object of this object</param>
        /// <param name="to">Next object of this object</param>
        /// <param name="view">Parent view</param>
        /// <returns>Return result of process</returns>
        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            if (this.Parent is DiagramUserBlockNode)
            {
                DiagramUserBlockNode node = this.Parent as DiagramUserBlockNode;
                if (node.IsExpanded)
                {
                    // Resets the cursor whenever the pointer enters or leaves while the node is
                    // expanded, whichever direction it moves.
                    Cursor.Current = Cursors.Default;
                }
            }
            return base.OnEnterLeave(from, to, view);
        }
        /// <summary>
        /// Getter for new point of this object. process of resize.
        /// </summary>
        /// <param name="newPoint">Current point at mouse down</param>
        /// <param name="whichHandle">Current operation select object</param>
        /// <returns>Return calculated new point value</returns>
        private PointF GetNewPointForDoResize(PointF newPoint, int whichHandle)
        {
            // Only the coordinates a handle actually moves are clamped, so TopRight keeps its X
            // and BottomLeft keeps its Y as dragged.
            PointF o_NewPoint = newPoint;
            switch (whichHandle)
            {
                case GoHandle.TopLeft:
                    {
                        if (o_NewPoint.X < DesignerDefVal.VIEW_MIN_LOCATION.X) { o_NewPoint.X = DesignerDefVal.VIEW_MIN_LOCATION.X; }
                        if (o_NewPoint.Y < DesignerDefVal.VIEW_MIN_LOCATION.Y){o_NewPoint.Y = DesignerDefVal.VIEW_MIN_LOCATION.Y;}
                        break;
                    }
                case GoHandle.TopCenter:
                case GoHandle.TopRight:
                    {
                        if (o_NewPoint.Y < DesignerDefVal.VIEW_MIN_LOCATION.Y) { o_NewPoint.Y = DesignerDefVal.VIEW_MIN_LOCATION.Y; }
                        break;
                    }
                case GoHandle.MiddleLeft:
                case GoHandle.BottomLeft:
                    {
                        if (o_NewPoint.X < DesignerDefVal.VIEW_MIN_LOCATION.X) { o_NewPoint.X = DesignerDefVal.VIEW_MIN_LOCATION.X; }
                        break;
                    }
            }
            return o_NewPoint;
        }
        /// <summary>
        /// Getter for maximum size for this object. process of resize.
        /// </summary>
        /// <param name="newPoint">Current point at mouse down</param>
        /// <param name="whichHandle">Current operation select object</param>
        /// <returns>Return calculated maximum size value</returns>
        private SizeF GetMaxSizeForDoResize(PointF newPoint, int whichHandle)
        {
            // Starts from UBLOCK_MAX_SIZE and only shrinks it, so a drag past VIEW_MAX_LOCATION
            // caps the size at the distance from Location to that edge, e.g. a view edge of 1000
            // with the block at X 700 gives a width of at most 300.
            SizeF o_MaxSize = DesignerDefVal.UBLOCK_MAX_SIZE;
            switch (whichHandle)
            {
                case GoHandle.TopRight:
                case GoHandle.MiddleRight:
                    {
                        // Left and top handles get no cap here because they move Location, and
                        // GetNewPointForDoResize already keeps that point at or beyond
                        // VIEW_MIN_LOCATION.
                        if (newPoint.X > DesignerDefVal.VIEW_MAX_LOCATION.X) {
                            o_MaxSize.Width = Math.Min(o_MaxSize.Width, DesignerDefVal.VIEW_MAX_LOCATION.X - this.Location.X);
                        }
                        break;
                    }
                case GoHandle.BottomLeft:
                case GoHandle.BottomCenter:
                    {
                        if (newPoint.Y > DesignerDefVal.VIEW_MAX_LOCATION.Y) {
                            o_MaxSize.Height = Math.Min(o_MaxSize.Height, DesignerDefVal.VIEW_MAX_LOCATION.Y - this.Location.Y);
                        }
                        break;
                    }
                case GoHandle.BottomRight:
                    {
                        if (newPoint.X > DesignerDefVal.VIEW_MAX_LOCATION.X) {
                            o_MaxSize.Width = Math.Min(o_MaxSize.Width, DesignerDefVal.VIEW_MAX_LOCATION.X - this.Location.X);
                        }
                        if (newPoint.Y > DesignerDefVal.VIEW_MAX_LOCATION.Y) {
                            o_MaxSize.Height = Math.Min(o_MaxSize.Height, DesignerDefVal.VIEW_MAX_LOCATION.Y - this.Location.Y);
                        }
                        break;
                    }
            }
            return o_MaxSize;
        }
        /// <summary>
        /// Resize operation process
        /// </summary>
        /// <param name="view">Parent view</param>
        /// <param name="origRect">Original rectangle of boundary of the selection</param>
        /// <param name="newPoint">Current point for the handle</param>
        /// <param name="whichHandle">Identifer referring to the physical handle</param>
        /// <param name="evttype">Caller state for this 'DoResize'</param>
        /// <param name="min">Minimum size limit definition for this object</param>
        /// <param name="max">Maximum size limit definition for this object</param>
        public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            // Clamping comes first because GetMaxSizeForDoResize tests the clamped point, not the
            // raw mouse point.
            newPoint = GetNewPointForDoResize(newPoint, whichHandle);
            max = GetMaxSizeForDoResize(newPoint, whichHandle);
            // The caller's min is replaced by MinimumSize and its max by the bound computed above,
            // so limits passed in by the view never reach the base resize.
            base.DoResize(view, origRect, newPoint, whichHandle, evttype, this.MinimumSize, max);
            // after a finished resize, refresh the node and record its new size
            if (evttype == GoInputState.Finish)
            {
                if (this.Parent is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode nodeObj = this.Parent as DiagramUserBlockNode;
                    // RefreshSize runs before the comparison, so the size compared and stored is
                    // the icon size after the node has refreshed.
                    nodeObj.RefreshSize(view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    if (nodeObj.Info != null)
                    {
                        Size oldSize = nodeObj.Info.Size;
                        // The change is recorded and Info.Size updated only when the size really
                        // differs, so a finished drag that leaves the size alone adds no change
                        // entry.
                        if (oldSize.Equals(nodeObj.Icon.Size.ToSize()) == false)
                        {
                            // The old value must be passed before Info.Size is overwritten below,
                            // so that the recorded change holds both sizes.
                            nodeObj.Changed(
                                UBLOCK_SIZE_CHANGED_HINT,
                                0,
                                nodeObj.Info.Size,			// old value
                                RectangleF.Empty,				// old aux value
                                0,
                                nodeObj.Icon.Size.ToSize(),		// new value
                                RectangleF.Empty);			// new aux value
                            nodeObj.Info.Size = nodeObj.Icon.Size.ToSize();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Copy class for user define block
    /// </summary>
    [Serializable]
    public class DiagramUserBlockNodeCopyInfo
    {
        Guid m_uid = Guid.Empty;
        /// <summary>
        /// Getter of UID for user define block
        /// </summary>
        public Guid UID { get { return m_uid; } }
        /// <summary>
        /// Constructor that input UID of user define block
        /// </summary>
        /// <param name="uid">UID</param>
        public DiagramUserBlockNodeCopyInfo(Guid uid)
        {
            m_uid = uid;
        }
    }
    /// <summary>
    /// Collapsed node handle class
    /// </summary>
    [Serializable]
    public class CollapsibleHandle : GoCollapsibleHandle
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CollapsibleHandle()
        {
            this.Size = new SizeF(10, 10);
            this.PenWidth = 1.0f;
            this.Style = GoCollapsibleHandleStyle.PlusMinus;
            this.PenColor = Color.FromArgb(204, 204, 204);
            this.BrushColor = Color.FromArgb(102, 102, 102);
        }
        /// <summary>
        /// Painting process when protect is OFF
        /// </summary>
        /// <param name="g">Painted Graphics object</param>
        /// <param name="view">Parent view</param>
        /// <returns>Return value of process</returns>
        private bool UpdateProtectOFF(Graphics g, GoView view)
        {
            bool res = true;
            // The colors are set again on each paint, so they match the constructor's and not any
            // other colors.
            this.PenColor = Color.FromArgb(204, 204, 204);
            this.BrushColor = Color.FromArgb(102, 102, 102);
            base.PaintHandle(g, view);
            return res;
        }
        /// <summary>
        /// Painting process when in view only mode
        /// </summary>
        /// <param name="g">Painted Graphics object</param>
        /// <param name="view">Parent view</param>
        /// <returns>Return value of process</returns>
        private bool UpdateProtectViewOnly(Graphics g, GoView view)
        {
            bool res = true;
            IGoCollapsible coll = this.FindCollapsible();
            // Without a collapsible, nothing is painted and false is returned.
            if (coll == null)
            {
                res = false;
                return res;
            }
            RectangleF r = this.Bounds;
            float cx = r.X + r.Width / 2;
            float cy = r.Y + r.Height / 2;

            PointF[] pts = new PointF[4];
            pts[0] = new PointF(r.Left, r.Top);
            pts[1] = new PointF(r.Right, r.Top);
            pts[2] = new PointF(r.Right, r.Bottom);
            pts[3] = new PointF(r.Left, r.Bottom);
            // View-only mode draws a filled square with a minus sign, adding the vertical stroke
            // to make a plus only while collapsed.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(180, 0, 0)))
            {
                GoShape.DrawPolygon(g, view, null, brush, pts);
            }
            using (Pen pen = new Pen(Color.FromArgb(204, 204, 204)))
            {

                pts = new PointF[2];
                pts[0] = new PointF(r.Left + 2, cy);
                pts[1] = new PointF(r.Right - 2, cy);
                GoShape.DrawLines(g, view, pen, pts);
                if (coll.IsExpanded == false)
                {
                    pts[0] = new PointF(cx, r.Top + 2);
                    pts[1] = new PointF(cx, r.Bottom - 2);
                    GoShape.DrawLines(g, view, pen, pts);
                }
            }
            return res;
        }
        /// <summary>
        /// Painting process when in PROTECT mode
        /// </summary>
        /// <param name="g">Painted Graphics object</param>
        /// <param name="view">Parent view</param>
        /// <returns>Return value of process</returns>
        private bool UpdateProtect(Graphics g, GoView view)
        {
            bool res = true;
            IGoCollapsible coll = this.FindCollapsible();
            if (coll == null)
            {
                res = false;
                return res;
            }
            RectangleF r = this.Bounds;
            // A handle whose collapsible cannot collapse draws nothing in Protect mode. Otherwise
            // the normal handle is drawn first and the padlock figure is drawn over it.
            if (coll.Collapsible)
            {
                UpdateProtectOFF(g, view);

                // With a border the figure is inset by a sixth of the size on each side; a 10 by
                // 10 handle gives about 1.67.
                float dWp = this.Bordered ? r.Width / 6.0f : 0.0f;
                float dHp = this.Bordered ? r.Height / 6.0f : 0.0f;

                using (Pen pen = new Pen(Color.FromArgb(230, 200, 50)))
                {
                    // Filled body from a quarter of the height down to the bottom inset, then a
                    // shackle drawn as an open line from the body's top corners up to the top
                    // inset, 2 units in from each side.
                    PointF[] pts = new PointF[4];
                    pts[0].X = r.X + dWp;
                    pts[0].Y = r.Y + r.Height / 4 + dHp;
                    pts[1].X = r.X + r.Width - dWp;
                    pts[1].Y = r.Y + r.Height / 4 + dHp;
                    pts[2].X = r.X + r.Width - dWp;
                    pts[2].Y = r.Y + r.Height - dHp;
                    pts[3].X = r.X + dWp;
                    pts[3].Y = r.Y + r.Height - dHp;
                    using (SolidBrush brush = new SolidBrush(pen.Color))
                    {
                        GoShape.DrawPolygon(g, view, null, brush, pts);
                    }
                    pts[0].X = r.X + dWp + 2;
                    pts[0].Y = r.Y + r.Height / 4 + dHp;
                    pts[1].X = r.X + dWp + 2;
                    pts[1].Y = r.Y + dHp;
                    pts[2].X = r.X + r.Width - dWp - 2;
                    pts[2].Y = r.Y + dHp;
                    pts[3].X = r.X + r.Width - dWp - 2;
                    pts[3].Y = r.Y + r.Height / 4 + dHp;
                    GoShape.DrawLines(g, view, pen, pts);
                }
            }
            return res;
        }
        /// <summary>
        /// Overrided painting process
        /// </summary>
        /// <param name="g">Painted Graphics object</param>
        /// <param name="view">Parent view</param>
        protected override void PaintHandle(Graphics g, GoView view)
        {
            // The parent is assumed to be a DiagramUserBlockNode; any other parent makes node null
            // and Protect throws.
            DiagramUserBlockNode node = this.Parent as DiagramUserBlockNode;
            if (node.Protect)
            {
                if (node.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect)
                {
                    this.UpdateProtect(g, view);
                }
                else
                {
                    UpdateProtectViewOnly(g, view);
                }
            }
            else
            {
                this.UpdateProtectOFF(g, view);
            }
        }
        /// <summary>
        /// Overrided single click event process
        /// </summary>
        /// <param name="evt">Event object</param>
        /// <param name="view">Parent view</param>
        /// <returns>Return result of process</returns>
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            bool res = true;
            DiagramUserBlockNode node = this.Parent as DiagramUserBlockNode;
            bool bLockMode = true;
            // Clicks are ignored only in Protect lock mode; unprotected or other lock modes toggle
            // as usual.
            if (node.Protect)
            {
                if (node.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect)
                {
                    bLockMode = false;
                }
            }
            if (bLockMode)
            {
                res = base.OnSingleClick(evt, view);
                // After the toggle the property grid is refreshed. The refresh is skipped when the
                // view, database or grid is unavailable.
                DiagramView dView = view as DiagramView;
                if (dView != null)
                {
                    Memory.LocalDatabase db = dView.Device.Parent as Designer.Memory.LocalDatabase;
                    if (db != null)
                    {
                        Widget.PropertyGrid.propertyGrid propGrid = db.GetControllerObject(typeof(Widget.PropertyGrid.propertyGrid)) as Widget.PropertyGrid.propertyGrid;
                        if (propGrid != null)
                        {
                            propGrid.Refresh();
                        }
                    }
                }
            }
            return res;
        }
    }
}
