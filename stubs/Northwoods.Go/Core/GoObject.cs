// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the root of every diagram item.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoObject
    {
        // Spots: positions on a rectangle; also resize-handle ids and text alignments. The values
        // are bit flags as the project uses them (a label placed with SetSpotLocation(128, icon,
        // 32) puts its bottom centre on the icon's top centre; RoundedCornerSpots = 30 rounds the
        // four corners).
        public const int NoSpot = 0;
        public const int Middle = 1;
        public const int MiddleCenter = 1;
        public const int TopLeft = 2;
        public const int TopRight = 4;
        public const int BottomRight = 8;
        public const int BottomLeft = 16;
        public const int MiddleTop = 32;
        public const int TopCenter = 32;
        public const int MiddleRight = 64;
        public const int RightCenter = 64;
        public const int MiddleBottom = 128;
        public const int BottomCenter = 128;
        public const int MiddleLeft = 256;
        public const int LeftCenter = 256;
        public const int TopSide = 512;

        // Subhints of GoObject changes (the value of the change record's SubHint).
        public const int ChangedBounds = 1001;
        internal const int ChangedVisible = 1003;
        internal const int ChangedSelectable = 1004;
        internal const int ChangedMovable = 1005;
        internal const int ChangedCopyable = 1006;
        internal const int ChangedResizable = 1007;
        internal const int ChangedReshapable = 1008;
        internal const int ChangedDeletable = 1009;
        internal const int ChangedEditable = 1010;
        internal const int ChangedAutoRescales = 1011;
        internal const int ChangedPrintable = 1012;
        internal const int ChangedShadowed = 1013;

        // Document hints.
        internal const int HintChanged = 901;
        internal const int HintInserted = 902;
        internal const int HintRemoved = 903;

        internal static readonly RectangleF NullRect = RectangleF.Empty;

        private RectangleF myBounds = new RectangleF(0, 0, 10, 10);
        internal GoGroup myParent;
        internal GoLayer myLayer;
        private bool myVisible = true;
        private bool myPrintable = true;
        private bool mySelectable = true;
        private bool myMovable = true;
        private bool myCopyable = true;
        private bool myDeletable = true;
        private bool myEditable;
        private bool myResizable = true;
        private bool myReshapable = true;
        private bool myAutoRescales = true;
        private bool myShadowed;
        private bool mySkipsUndoManager;
        private bool myInitializing;

        public GoObject()
        {
        }

        // ---- ownership -------------------------------------------------------------------

        public GoGroup Parent
        {
            get { return myParent; }
        }

        public virtual GoLayer Layer
        {
            get
            {
                GoObject top = this;
                while (top.myParent != null) top = top.myParent;
                return top.myLayer;
            }
        }

        public virtual GoDocument Document
        {
            get
            {
                GoLayer layer = Layer;
                return layer != null ? layer.Document : null;
            }
        }

        internal GoView View
        {
            get
            {
                GoLayer layer = Layer;
                return layer != null ? layer.View : null;
            }
        }

        public GoObject TopLevelObject
        {
            get
            {
                GoObject top = this;
                while (top.myParent != null) top = top.myParent;
                return top;
            }
        }

        public bool IsTopLevel
        {
            get { return myParent == null; }
        }

        // True when the object belongs to a layer of a view (not of a document), e.g. a handle
        // or a temporary link/port of a tool.
        public bool IsInView
        {
            get
            {
                GoLayer layer = Layer;
                return layer != null && layer.IsInView;
            }
        }

        // The nearest object (itself or a containing group) that is a node.
        public virtual GoObject ParentNode
        {
            get
            {
                for (GoObject o = this; o != null; o = o.myParent)
                {
                    if (o is IGoNode) return o;
                }
                return TopLevelObject;
            }
        }

        public bool IsChildOf(GoObject obj)
        {
            if (obj == null) return false;
            for (GoObject p = myParent; p != null; p = p.myParent)
            {
                if (p == obj) return true;
            }
            return false;
        }

        public void Remove()
        {
            GoGroup p = myParent;
            if (p != null)
            {
                p.Remove(this);
                return;
            }
            GoLayer layer = myLayer;
            if (layer != null) layer.Remove(this);
        }

        // ---- geometry --------------------------------------------------------------------

        public virtual RectangleF Bounds
        {
            get { return myBounds; }
            set
            {
                RectangleF old = myBounds;
                if (old.Equals(value)) return;
                if (float.IsNaN(value.X) || float.IsNaN(value.Y) || float.IsNaN(value.Width) || float.IsNaN(value.Height)) return;
                if (value.Width < 0) value.Width = 0;
                if (value.Height < 0) value.Height = 0;
                myBounds = value;
                Changed(ChangedBounds, 0, null, old, 0, null, value);
                OnBoundsChanged(old);
            }
        }

        // Sets the stored bounds without any of the side effects a subclass attaches to a move
        // (a group does not move its children); the change is still recorded and the parent told.
        internal void SetBoundsInternal(RectangleF value)
        {
            RectangleF old = myBounds;
            if (old.Equals(value)) return;
            myBounds = value;
            Changed(ChangedBounds, 0, null, old, 0, null, value);
            GoGroup p = myParent;
            if (p != null) p.OnChildBoundsChanged(this, old);
        }

        internal RectangleF RawBounds
        {
            get { return myBounds; }
        }

        // Called after the bounds have changed through the Bounds property.
        protected virtual void OnBoundsChanged(RectangleF old)
        {
            GoGroup p = myParent;
            if (p != null) p.OnChildBoundsChanged(this, old);
        }

        public virtual PointF Location
        {
            get { return Position; }
            set { Position = value; }
        }

        public virtual PointF Position
        {
            get
            {
                RectangleF b = Bounds;
                return new PointF(b.X, b.Y);
            }
            set
            {
                // Moves the object by the distance between the new and the current position. The
                // stored bounds are moved (a subclass may report other bounds, e.g. those of its
                // main child, while its setter still takes the whole object's).
                RectangleF b = Bounds;
                float dx = value.X - b.X, dy = value.Y - b.Y;
                if (dx == 0 && dy == 0) return;
                RectangleF raw = myBounds;
                Bounds = new RectangleF(raw.X + dx, raw.Y + dy, raw.Width, raw.Height);
            }
        }

        public virtual SizeF Size
        {
            get { return Bounds.Size; }
            set
            {
                RectangleF b = Bounds;
                Bounds = new RectangleF(b.X, b.Y, value.Width, value.Height);
            }
        }

        public virtual PointF Center
        {
            get { return GetSpotLocation(Middle); }
            set { SetSpotLocation(Middle, value); }
        }

        public virtual float Width
        {
            get { return Bounds.Width; }
            set
            {
                RectangleF b = Bounds;
                Bounds = new RectangleF(b.X, b.Y, value, b.Height);
            }
        }

        public virtual float Height
        {
            get { return Bounds.Height; }
            set
            {
                RectangleF b = Bounds;
                Bounds = new RectangleF(b.X, b.Y, b.Width, value);
            }
        }

        public virtual float Left
        {
            get { return Bounds.X; }
            set { Position = new PointF(value, Bounds.Y); }
        }

        public virtual float Top
        {
            get { return Bounds.Y; }
            set { Position = new PointF(Bounds.X, value); }
        }

        public virtual float Right
        {
            get { return Bounds.Right; }
            set
            {
                RectangleF b = Bounds;
                Position = new PointF(value - b.Width, b.Y);
            }
        }

        public virtual float Bottom
        {
            get { return Bounds.Bottom; }
            set
            {
                RectangleF b = Bounds;
                Position = new PointF(b.X, value - b.Height);
            }
        }

        public virtual void SetSizeKeepingLocation(SizeF s)
        {
            PointF loc = Location;
            Size = s;
            Location = loc;
        }

        public virtual PointF GetSpotLocation(int spot)
        {
            return GetRectangleSpotLocation(Bounds, spot);
        }

        public virtual PointF GetRectangleSpotLocation(RectangleF r, int spot)
        {
            switch (spot)
            {
                case TopLeft: return new PointF(r.X, r.Y);
                case MiddleTop: return new PointF(r.X + r.Width / 2, r.Y);
                case TopRight: return new PointF(r.Right, r.Y);
                case MiddleRight: return new PointF(r.Right, r.Y + r.Height / 2);
                case BottomRight: return new PointF(r.Right, r.Bottom);
                case MiddleBottom: return new PointF(r.X + r.Width / 2, r.Bottom);
                case BottomLeft: return new PointF(r.X, r.Bottom);
                case MiddleLeft: return new PointF(r.X, r.Y + r.Height / 2);
                case TopSide: return new PointF(r.X + r.Width / 2, r.Y);
                default: return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
            }
        }

        public virtual void SetSpotLocation(int spot, PointF newp)
        {
            PointF cur = GetSpotLocation(spot);
            float dx = newp.X - cur.X;
            float dy = newp.Y - cur.Y;
            if (dx == 0 && dy == 0) return;
            PointF pos = Position;
            Position = new PointF(pos.X + dx, pos.Y + dy);
        }

        public void SetSpotLocation(int spot, GoObject obj, int otherSpot)
        {
            SetSpotLocation(spot, obj.GetSpotLocation(otherSpot));
        }

        public void SetSpotLocation(int spot, GoObject obj, int otherSpot, SizeF offset)
        {
            PointF p = obj.GetSpotLocation(otherSpot);
            SetSpotLocation(spot, new PointF(p.X + offset.Width, p.Y + offset.Height));
        }

        // ---- flags -------------------------------------------------------------------------

        public virtual bool Visible
        {
            get { return myVisible; }
            set
            {
                bool old = myVisible;
                if (old == value) return;
                myVisible = value;
                Changed(ChangedVisible, 0, old, NullRect, 0, value, NullRect);
                GoGroup p = myParent;
                if (p != null) p.OnChildBoundsChanged(this, Bounds);
            }
        }

        public virtual bool Printable
        {
            get { return myPrintable; }
            set { SetFlag(ref myPrintable, value, ChangedPrintable); }
        }

        public virtual bool Selectable
        {
            get { return mySelectable; }
            set { SetFlag(ref mySelectable, value, ChangedSelectable); }
        }

        public virtual bool Movable
        {
            get { return myMovable; }
            set { SetFlag(ref myMovable, value, ChangedMovable); }
        }

        public virtual bool Copyable
        {
            get { return myCopyable; }
            set { SetFlag(ref myCopyable, value, ChangedCopyable); }
        }

        public virtual bool Deletable
        {
            get { return myDeletable; }
            set { SetFlag(ref myDeletable, value, ChangedDeletable); }
        }

        public virtual bool Editable
        {
            get { return myEditable; }
            set { SetFlag(ref myEditable, value, ChangedEditable); }
        }

        public virtual bool Resizable
        {
            get { return myResizable; }
            set { SetFlag(ref myResizable, value, ChangedResizable); }
        }

        public virtual bool Reshapable
        {
            get { return myReshapable; }
            set { SetFlag(ref myReshapable, value, ChangedReshapable); }
        }

        public virtual bool AutoRescales
        {
            get { return myAutoRescales; }
            set { SetFlag(ref myAutoRescales, value, ChangedAutoRescales); }
        }

        public virtual bool Shadowed
        {
            get { return myShadowed; }
            set { SetFlag(ref myShadowed, value, ChangedShadowed); }
        }

        private void SetFlag(ref bool field, bool value, int subhint)
        {
            bool old = field;
            if (old == value) return;
            field = value;
            Changed(subhint, 0, old, NullRect, 0, value, NullRect);
        }

        // While set, changes of this object are not recorded by the undo manager.
        public bool SkipsUndoManager
        {
            get { return mySkipsUndoManager; }
            set { mySkipsUndoManager = value; }
        }

        // While set, changes of this object are not reported to the document (set-up code) and
        // groups do not lay out their children.
        public bool Initializing
        {
            get { return myInitializing; }
            set { myInitializing = value; }
        }

        public virtual GoObject SelectionObject
        {
            get { return this; }
        }

        public virtual bool CanView()
        {
            if (!Visible) return false;
            for (GoObject p = myParent; p != null; p = p.myParent)
            {
                if (!p.Visible) return false;
            }
            return true;
        }

        public virtual bool CanSelect()
        {
            if (!Selectable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowSelect) return false;
            return true;
        }

        public virtual bool CanMove()
        {
            if (!Movable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowMove) return false;
            return true;
        }

        public virtual bool CanCopy()
        {
            if (!Copyable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowCopy) return false;
            return true;
        }

        public virtual bool CanDelete()
        {
            if (!Deletable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowDelete) return false;
            return true;
        }

        public virtual bool CanResize()
        {
            if (!Resizable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowResize) return false;
            return true;
        }

        public virtual bool CanReshape()
        {
            return Reshapable && CanResize();
        }

        public virtual bool CanEdit()
        {
            if (!Editable) return false;
            GoLayer layer = Layer;
            if (layer != null && !layer.AllowEdit) return false;
            return true;
        }

        // ---- copying ------------------------------------------------------------------------

        public GoObject Copy()
        {
            GoCopyDictionary env = new GoCopyDictionary();
            return env.CopyComplete(this);
        }

        // Makes a shallow copy of this object, not yet in any group or layer; subclasses call
        // this and then copy what must not be shared.
        public virtual GoObject CopyObject(GoCopyDictionary env)
        {
            if (env != null)
            {
                object done = env[this];
                if (done != null) return done as GoObject;
            }
            GoObject copy = (GoObject)MemberwiseClone();
            copy.myParent = null;
            copy.myLayer = null;
            if (env != null) env[this] = copy;
            return copy;
        }

        // The object being moved to another layer or group: taking it out on the way deletes nothing.
        internal static GoObject Moving;

        // Called on an object and all its children after the layer of its top-level object changed
        // (mainObj: the object actually added to or removed from a layer or group).
        internal virtual void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject mainObj)
        {
        }

        internal static void NotifyLayerChanged(GoObject obj, GoLayer oldLayer, GoLayer newLayer, GoObject mainObj)
        {
            if (oldLayer == newLayer) return;
            obj.OnLayerChanged(oldLayer, newLayer, mainObj);
            GoGroup g = obj as GoGroup;
            if (g != null)
            {
                foreach (GoObject c in g.myChildren.ToArray()) NotifyLayerChanged(c, oldLayer, newLayer, mainObj);
            }
        }

        // Called for every copied object once all objects of a copy operation are copied, so that
        // references between copied objects (a link's ports) can be mapped to the copies.
        internal virtual void CopyObjectDelayed(GoCopyDictionary env, GoObject newobj)
        {
        }

        // ---- hit testing -------------------------------------------------------------------

        public virtual bool ContainsPoint(PointF p)
        {
            RectangleF b = Bounds;
            float fuzz = 1e-3f;
            return p.X >= b.X - fuzz && p.X <= b.Right + fuzz && p.Y >= b.Y - fuzz && p.Y <= b.Bottom + fuzz;
        }

        public virtual bool ContainedByRectangle(RectangleF r)
        {
            RectangleF b = Bounds;
            return b.X >= r.X && b.Y >= r.Y && b.Right <= r.Right && b.Bottom <= r.Bottom;
        }

        // The point where the line from p1 towards p2 first meets the bounds; false when it
        // does not meet them.
        public virtual bool GetNearestIntersectionPoint(PointF p1, PointF p2, out PointF result)
        {
            return GetNearestIntersectionPointRect(Bounds, p1, p2, out result);
        }

        internal static bool GetNearestIntersectionPointRect(RectangleF r, PointF p1, PointF p2, out PointF result)
        {
            PointF[] corners =
            {
                new PointF(r.X, r.Y), new PointF(r.Right, r.Y), new PointF(r.Right, r.Bottom), new PointF(r.X, r.Bottom)
            };
            return NearestIntersectionOnPolygon(corners, true, p1, p2, out result);
        }

        internal static bool NearestIntersectionOnPolygon(PointF[] pts, bool closed, PointF p1, PointF p2, out PointF result)
        {
            bool found = false;
            double best = double.MaxValue;
            result = p1;
            int n = pts.Length;
            int count = closed ? n : n - 1;
            for (int i = 0; i < count; i++)
            {
                PointF a = pts[i];
                PointF b = pts[(i + 1) % n];
                PointF hit;
                if (IntersectLines(p1, p2, a, b, out hit))
                {
                    double dx = hit.X - p1.X, dy = hit.Y - p1.Y;
                    double d = dx * dx + dy * dy;
                    if (d < best)
                    {
                        best = d;
                        result = hit;
                        found = true;
                    }
                }
            }
            return found;
        }

        // Intersection of the infinite line p1-p2 with the segment a-b.
        internal static bool IntersectLines(PointF p1, PointF p2, PointF a, PointF b, out PointF hit)
        {
            hit = PointF.Empty;
            double rx = p2.X - p1.X, ry = p2.Y - p1.Y;
            double sx = b.X - a.X, sy = b.Y - a.Y;
            double den = rx * sy - ry * sx;
            if (Math.Abs(den) < 1e-9) return false;
            double qpx = a.X - p1.X, qpy = a.Y - p1.Y;
            double u = (qpx * ry - qpy * rx) / den;
            if (u < -1e-6 || u > 1 + 1e-6) return false;
            hit = new PointF((float)(a.X + u * sx), (float)(a.Y + u * sy));
            return true;
        }

        // Returns this object when it is hit; with selectableOnly, the object itself or the
        // nearest selectable parent.
        public virtual GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!CanView()) return null;
            if (!ContainsPoint(p)) return null;
            if (!selectableOnly) return this;
            for (GoObject o = this; o != null; o = o.myParent)
            {
                if (o.CanSelect()) return o;
            }
            return null;
        }

        // ---- moving and resizing ----------------------------------------------------------------

        public virtual PointF ComputeMove(PointF origLoc, PointF newLoc)
        {
            return newLoc;
        }

        public virtual void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            Location = ComputeMove(origLoc, newLoc);
        }

        public virtual void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
        {
            if (evttype == GoInputState.Cancel)
            {
                Bounds = origRect;
                return;
            }
            RectangleF r = ComputeResize(origRect, newPoint, whichHandle, min, max, CanReshape());
            if (ResizesRealtime || evttype == GoInputState.Finish)
            {
                Bounds = r;
            }
        }

        internal virtual bool ResizesRealtime
        {
            get { return true; }
        }

        public virtual RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
        {
            float x = origRect.X, y = origRect.Y, right = origRect.Right, bottom = origRect.Bottom;
            switch (handle)
            {
                case TopLeft: x = newPoint.X; y = newPoint.Y; break;
                case MiddleTop: y = newPoint.Y; break;
                case TopRight: right = newPoint.X; y = newPoint.Y; break;
                case MiddleRight: right = newPoint.X; break;
                case BottomRight: right = newPoint.X; bottom = newPoint.Y; break;
                case MiddleBottom: bottom = newPoint.Y; break;
                case BottomLeft: x = newPoint.X; bottom = newPoint.Y; break;
                case MiddleLeft: x = newPoint.X; break;
                default: return origRect;
            }
            float w = right - x;
            float h = bottom - y;
            if (!reshape && origRect.Width > 0 && origRect.Height > 0)
            {
                // keep the aspect ratio
                float sx = w / origRect.Width;
                float sy = h / origRect.Height;
                float s = Math.Max(sx, sy);
                if (handle == MiddleTop || handle == MiddleBottom) s = sy;
                else if (handle == MiddleLeft || handle == MiddleRight) s = sx;
                w = origRect.Width * s;
                h = origRect.Height * s;
            }
            w = Math.Max(min.Width, Math.Min(max.Width, w));
            h = Math.Max(min.Height, Math.Min(max.Height, h));
            // anchor the side opposite the handle
            switch (handle)
            {
                case TopLeft: x = origRect.Right - w; y = origRect.Bottom - h; break;
                case MiddleTop: y = origRect.Bottom - h; if (!reshape) x = origRect.X + (origRect.Width - w) / 2; break;
                case TopRight: x = origRect.X; y = origRect.Bottom - h; break;
                case MiddleRight: x = origRect.X; if (!reshape) y = origRect.Y + (origRect.Height - h) / 2; break;
                case BottomRight: x = origRect.X; y = origRect.Y; break;
                case MiddleBottom: y = origRect.Y; if (!reshape) x = origRect.X + (origRect.Width - w) / 2; break;
                case BottomLeft: x = origRect.Right - w; y = origRect.Y; break;
                case MiddleLeft: x = origRect.Right - w; if (!reshape) y = origRect.Y + (origRect.Height - h) / 2; break;
            }
            if (handle == MiddleTop || handle == MiddleBottom)
            {
                if (reshape) { x = origRect.X; w = origRect.Width; }
            }
            if (handle == MiddleLeft || handle == MiddleRight)
            {
                if (reshape) { y = origRect.Y; h = origRect.Height; }
            }
            return new RectangleF(x, y, w, h);
        }

        // ---- selection handles --------------------------------------------------------------

        public virtual void AddSelectionHandles(GoSelection sel, GoObject selectedObj)
        {
            if (sel == null) return;
            RemoveSelectionHandles(sel);
            GoView view = sel.View;
            bool resizable = CanResize() && (view == null || view.CanResizeObjects());
            if (!resizable)
            {
                sel.CreateBoundingHandle(this, selectedObj);
                return;
            }
            int[] spots = { TopLeft, MiddleTop, TopRight, MiddleRight, BottomRight, MiddleBottom, BottomLeft, MiddleLeft };
            foreach (int spot in spots)
            {
                sel.CreateResizeHandle(this, selectedObj, GetSpotLocation(spot), spot, true);
            }
        }

        public virtual void RemoveSelectionHandles(GoSelection sel)
        {
            if (sel != null) sel.RemoveHandles(this);
        }

        // ---- painting ----------------------------------------------------------------------

        public virtual void Paint(Graphics g, GoView view)
        {
        }

        public virtual RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                rect = RectangleF.Union(rect, new RectangleF(rect.X + off.Width, rect.Y + off.Height, rect.Width, rect.Height));
            }
            return rect;
        }

        public virtual SizeF GetShadowOffset(GoView view)
        {
            return view != null ? view.ShadowOffset : new SizeF(5, 5);
        }

        public virtual Brush GetShadowBrush(GoView view)
        {
            Color c = view != null ? view.ShadowColor : Color.FromArgb(63, Color.Gray);
            return new SolidBrush(c);
        }

        public virtual Pen GetShadowPen(GoView view, float width)
        {
            Color c = view != null ? view.ShadowColor : Color.FromArgb(63, Color.Gray);
            return new Pen(c, width);
        }

        // ---- user interaction ------------------------------------------------------------------

        public virtual string GetToolTip(GoView view)
        {
            return null;
        }

        public virtual string GetCursorName(GoView view)
        {
            return null;
        }

        public virtual ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            return null;
        }

        public virtual bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnMouseOver(GoInputEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            return false;
        }

        public virtual bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            return false;
        }

        public virtual bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
        {
            return false;
        }

        // ---- change notification and undo ---------------------------------------------------

        // Reports a change of this object to its document (hint 901), which records it for undo.
        public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (myInitializing) return;
            GoLayer layer = Layer;
            if (layer == null) return;
            GoDocument doc = layer.Document;
            if (doc != null)
            {
                doc.RaiseChanged(HintChanged, subhint, this, oldI, oldVal, oldRect, newI, newVal, newRect);
            }
            else if (layer.View != null)
            {
                layer.View.OnViewObjectChanged(this, subhint, oldRect, newRect);
            }
        }

        // Undo (undo = true) or redo a change this object reported.
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedBounds:
                    {
                        RectangleF r = e.GetRect(undo);
                        if (this is GoGroup) SetBoundsInternal(r);
                        else Bounds = r;
                        break;
                    }
                case ChangedVisible: Visible = (bool)e.GetValue(undo); break;
                case ChangedSelectable: Selectable = (bool)e.GetValue(undo); break;
                case ChangedMovable: Movable = (bool)e.GetValue(undo); break;
                case ChangedCopyable: Copyable = (bool)e.GetValue(undo); break;
                case ChangedResizable: Resizable = (bool)e.GetValue(undo); break;
                case ChangedReshapable: Reshapable = (bool)e.GetValue(undo); break;
                case ChangedDeletable: Deletable = (bool)e.GetValue(undo); break;
                case ChangedEditable: Editable = (bool)e.GetValue(undo); break;
                case ChangedAutoRescales: AutoRescales = (bool)e.GetValue(undo); break;
                case ChangedPrintable: Printable = (bool)e.GetValue(undo); break;
                case ChangedShadowed: Shadowed = (bool)e.GetValue(undo); break;
            }
        }

        // Whether changes of this object should be left out of the undo history.
        internal bool SkipsUndoManagerInHierarchy
        {
            get
            {
                for (GoObject o = this; o != null; o = o.myParent)
                {
                    if (o.mySkipsUndoManager) return true;
                }
                return false;
            }
        }
    }
}
