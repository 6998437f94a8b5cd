// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): what drawing a new link and moving a link end share. While the mouse
// moves, a temporary link runs from a temporary port standing in for the fixed end (StartPort)
// to a temporary port following the mouse (EndPort); near a valid port (within the view's
// PortGravity) the moving end takes that port's place.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoToolLinking : GoTool
    {
        [NonSerialized]
        private IGoPort myOriginalStartPort;
        [NonSerialized]
        private IGoPort myOriginalEndPort;
        [NonSerialized]
        private IGoPort myStartPort;
        [NonSerialized]
        private IGoPort myEndPort;
        [NonSerialized]
        private IGoLink myLink;
        private bool myForwards = true;
        [NonSerialized]
        private Dictionary<IGoPort, bool> myValidPortsCache = new Dictionary<IGoPort, bool>();

        public GoToolLinking(GoView view) : base(view)
        {
        }

        // The real port the gesture started from (the fixed end).
        public IGoPort OriginalStartPort
        {
            get { return myOriginalStartPort; }
            set { myOriginalStartPort = value; }
        }

        // The real port at the moving end when an existing link is relinked.
        public IGoPort OriginalEndPort
        {
            get { return myOriginalEndPort; }
            set { myOriginalEndPort = value; }
        }

        // The temporary port standing in for the fixed end.
        public IGoPort StartPort
        {
            get { return myStartPort; }
            set { myStartPort = value; }
        }

        // The temporary port following the mouse.
        public IGoPort EndPort
        {
            get { return myEndPort; }
            set { myEndPort = value; }
        }

        // The temporary link.
        public IGoLink Link
        {
            get { return myLink; }
            set { myLink = value; }
        }

        // True when the fixed end is the link's from end (the mouse draws the to end).
        public bool Forwards
        {
            get { return myForwards; }
            set { myForwards = value; }
        }

        // Which ports were found valid (or not) for the current start port.
        public Dictionary<IGoPort, bool> ValidPortsCache
        {
            get
            {
                if (myValidPortsCache == null) myValidPortsCache = new Dictionary<IGoPort, bool>();
                return myValidPortsCache;
            }
        }

        // The port at dc (the innermost object hit, or its nearest parent that is a port).
        public virtual IGoPort PickPort(PointF dc)
        {
            GoView view = View;
            if (view == null) return null;
            for (GoObject obj = view.PickObject(true, false, dc, false); obj != null; obj = obj.Parent)
            {
                IGoPort port = obj as IGoPort;
                if (port != null) return port;
            }
            return null;
        }

        // The valid port nearest to dc within the view's PortGravity (document units), or null.
        public virtual IGoPort PickNearestPort(PointF dc)
        {
            GoView view = View;
            if (view == null) return null;
            float gravity = Math.Max(0, view.PortGravity);
            RectangleF area = new RectangleF(dc.X - gravity, dc.Y - gravity, gravity * 2, gravity * 2);
            IGoPort best = null;
            double bestDist = double.MaxValue;
            List<GoPort> ports = new List<GoPort>();
            foreach (GoLayer layer in view.Layers)
            {
                if (!layer.IsInDocument || !layer.AllowView) continue;
                foreach (GoObject obj in layer) CollectPorts(obj, area, ports);
            }
            foreach (GoPort port in ports)
            {
                if (port == myStartPort || port == myEndPort) continue;
                bool valid;
                if (!ValidPortsCache.TryGetValue(port, out valid))
                {
                    valid = myForwards ? IsValidLink(myOriginalStartPort, port) : IsValidLink(port, myOriginalStartPort);
                    ValidPortsCache[port] = valid;
                }
                if (!valid) continue;
                RectangleF b = port.Bounds;
                float cx = Math.Max(b.X, Math.Min(dc.X, b.Right));
                float cy = Math.Max(b.Y, Math.Min(dc.Y, b.Bottom));
                double dx = dc.X - cx, dy = dc.Y - cy;
                double d = dx * dx + dy * dy;
                if (d <= (double)gravity * gravity && d < bestDist)
                {
                    bestDist = d;
                    best = port;
                }
            }
            return best;
        }

        private static void CollectPorts(GoObject obj, RectangleF area, List<GoPort> ports)
        {
            if (!obj.CanView()) return;
            RectangleF b = obj.Bounds;
            GoPort port = obj as GoPort;
            if (port != null)
            {
                if (b.X <= area.Right && b.Right >= area.X && b.Y <= area.Bottom && b.Bottom >= area.Y) ports.Add(port);
                return;
            }
            GoGroup g = obj as GoGroup;
            if (g == null) return;
            // a group's bounds need not enclose a port placed outside them: look at all children
            foreach (GoObject child in g) CollectPorts(child, area, ports);
        }

        // Whether a new link may start at the port.
        public virtual bool IsValidFromPort(IGoPort fromPort)
        {
            GoPort p = fromPort as GoPort;
            if (p == null || p.IsInView) return false;
            return p.CanLinkFrom();
        }

        // Whether a new link may end at the port.
        public virtual bool IsValidToPort(IGoPort toPort)
        {
            GoPort p = toPort as GoPort;
            if (p == null || p.IsInView) return false;
            return p.CanLinkTo();
        }

        // Whether a link may run from fromPort to toPort.
        public virtual bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            if (fromPort == null || toPort == null) return false;
            if (!IsValidFromPort(fromPort) || !IsValidToPort(toPort)) return false;
            GoPort from = fromPort as GoPort;
            return from.IsValidLink(toPort);
        }

        // A temporary port in the view at pnt; at the fixed end (atEnd false) it takes the real
        // port's place and shape, so the temporary link starts where a real one would.
        public virtual IGoPort CreateTemporaryPort(IGoPort port, PointF pnt, bool forToPort, bool atEnd)
        {
            GoView view = View;
            GoTemporaryPort temp = new GoTemporaryPort();
            GoPort real = port as GoPort;
            if (!atEnd && real != null)
            {
                temp.Bounds = real.Bounds;
                temp.FromSpot = real.FromSpot;
                temp.ToSpot = real.ToSpot;
            }
            else
            {
                temp.Bounds = new RectangleF(pnt.X - 1, pnt.Y - 1, 2, 2);
                temp.FromSpot = GoObject.NoSpot;
                temp.ToSpot = GoObject.NoSpot;
            }
            temp.Real = real;
            if (view != null) view.Layers.Default.Add(temp);
            return temp;
        }

        // The temporary link between two temporary ports, in the view.
        public virtual IGoLink CreateTemporaryLink(IGoPort fromPort, IGoPort toPort)
        {
            GoView view = View;
            GoLink link = new GoLink();
            link.Selectable = false;
            link.FromPort = fromPort;
            link.ToPort = toPort;
            if (view != null) view.Layers.Default.Add(link);
            return link;
        }

        // Makes the moving temporary port look like iport (its place and link spots), or a plain
        // point at its own position when iport is null.
        protected virtual void ImitatePort(IGoPort endport, IGoPort iport)
        {
            GoPort end = endport as GoPort;
            if (end == null) return;
            GoPort real = iport as GoPort;
            if (real != null)
            {
                end.Bounds = real.Bounds;
                end.FromSpot = real.FromSpot;
                end.ToSpot = real.ToSpot;
            }
            else
            {
                end.FromSpot = GoObject.NoSpot;
                end.ToSpot = GoObject.NoSpot;
            }
            GoTemporaryPort temp = end as GoTemporaryPort;
            if (temp != null) temp.Real = real;
        }

        // Moves the loose end to dc, or onto the nearest valid port.
        public virtual void DoLinking(PointF dc)
        {
            IGoPort endport = myEndPort;
            if (endport == null) return;
            GoObject end = endport.GoObject;
            if (end != null)
            {
                SizeF sz = end.Size;
                end.Bounds = new RectangleF(dc.X - sz.Width / 2, dc.Y - sz.Height / 2, sz.Width, sz.Height);
            }
            IGoPort near = PickNearestPort(dc);
            ImitatePort(endport, near);
        }

        public override void DoMouseMove()
        {
            GoInputEventArgs last = LastInput;
            if (last == null) return;
            DoLinking(last.DocPoint);
            if (View != null) View.DoAutoScroll(last.ViewPoint);
        }

        // Removes the temporary objects and resets the tool.
        public override void Stop()
        {
            GoView view = View;
            if (view != null)
            {
                view.StopAutoScroll();
                view.CursorName = "default";
            }
            myForwards = true;
            myOriginalStartPort = null;
            myOriginalEndPort = null;
            RemoveTemporary(myLink != null ? myLink.GoObject : null);
            myLink = null;
            RemoveTemporary(myStartPort != null ? myStartPort.GoObject : null);
            myStartPort = null;
            RemoveTemporary(myEndPort != null ? myEndPort.GoObject : null);
            myEndPort = null;
            ValidPortsCache.Clear();
            StopTransaction();
        }

        private static void RemoveTemporary(GoObject obj)
        {
            if (obj != null && obj.IsInView) obj.Remove();
        }
    }

    // A port that stands in for a link end while a link is drawn or relinked.
    [Serializable]
    internal class GoTemporaryPort : GoPort
    {
        public GoTemporaryPort()
        {
            Selectable = false;
            Pen = null;
            Brush = null;
        }

        internal GoPort Real { get; set; }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
        }
    }
}
