/*
 * Defines the port type that signal links attach to. It keeps a tooltip name and a list of monitor
 * parameter addresses, and it adds its number as port_no to connector notify keys. Its descriptive
 * information comes from a shared database cache that is filled from the connector on a miss. Link
 * rules allow only pairs of SignalPorts with different directions, and a Top port accepts no new
 * link once it has one. For orthogonal links, the end segment length is staggered so that several
 * linked ports on one side of a node get different distances, and geometry helpers check whether a
 * stub would run into the other node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Common;
using System.Drawing;
using Designer.Connector;

namespace Designer.Diagram
{
    [Serializable]
    class SignalPort : DesignerPort, IMonitorParameter
    {
        public static readonly string ObjectName = "SignalPort";
        private string m_toolTipName = string.Empty;
        public string ToolTipName
        {
            get { return m_toolTipName; }
            set { m_toolTipName = value; }
        }

        /// <summary>
        /// Replaced wholesale by the transformers, which split the stored "/"-joined attribute;
        /// DeviceSignalPort uses the first entry as its parameter address.
        /// </summary>
        private List<string> m_monitorPrms = new List<string>();
        public List<string> MonitorParameters
        {
            get { return m_monitorPrms; }
            set { m_monitorPrms = value; }
        }

        public SignalPort()
            : base()
        { }
        public override string GetObjectName()
        {
            return ObjectName;
        }

        /// <summary>
        /// Writes port_no over any existing entry rather than calling Add, which would throw on a
        /// duplicate key, and only when the base produced a key.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            bool result = base.GetNotifyKey(ref key);
            if (result == true)
            {
                if (key.ContainsKey("port_no"))
                {
                    key["port_no"] = this.No;
                    return result;
                }
                key.Add("port_no", this.No);
            }
            return result;
        }

        public override void Initialize(string uid)
        {
            base.Initialize(uid);
            Style = (GoPortStyle)25;
        }

        /// <summary>
        /// Cached in the database under "SignalPort"; on a miss the connector is queried and only
        /// its first row is cached. If both return nothing the result is null, and the next call
        /// queries the connector again.
        /// </summary>
        public override Dictionary<string, object> GetObjectInformation()
        {
            Common.Database database = DatabaseInstance.instance();
            Dictionary<string, object> portInfo = database.GetData(GetObjectName());
            if (portInfo == null)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("database_key", GetObjectName());
                List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>(0);
                ConnectorInterface.get("view_doc_get_signal_port_info", key, ref vals);
                if (0 < vals.Count)
                {
                    portInfo = vals[0];
                    database.SetData(GetObjectName(), portInfo);
                }
            }

            return portInfo;
        }

        public override bool IsValidLink(IGoPort toPort)
        {
            // It set the link to only cross type port
            if (!(toPort is SignalPort)) return false;
            // Rejects two ports facing the same way, e.g. two Left ports.
            if ((toPort as SignalPort).Direction == this.Direction) return false;
            return base.IsValidLink(toPort);
        }

        public override bool CanLinkFrom()
        {
            // A Top port refuses a further link as either end once it has one; other directions
            // defer to the base rules.
            if (Direction == DesignerPortDirection.Top && 0 < LinksCount) return false;

            return base.CanLinkFrom();
        }

        public override bool CanLinkTo()
        {
            if (Direction == DesignerPortDirection.Top && 0 < LinksCount) return false;

            return base.CanLinkTo();
        }

        public override string GetToolTip(GoView view)
        {
            // An empty ToolTipName falls back to the label text.
            if (m_toolTipName != string.Empty)
                return m_toolTipName;
            return Label.Text;
        }

        //It changes spaces according to nodes in [nodes'] diagram.
        public override float GetToEndSegmentLength(IGoLink link)
        {
            return GetEndSegmentLength(link, true);
        }

        // It changes spaces according to nodes in [another] nodes' diagram.
        public override float GetFromEndSegmentLength(IGoLink link)
        {
            return GetEndSegmentLength(link, false);
        }

        /// <summary>
        /// Returns EndSegmentLength unchanged for a null link, a hidden port, a non-orthogonal link
        /// or a missing other port, and also when the parent and grandparent are not both
        /// DesignerNodes. Otherwise it starts from the horizontal span to the grandparent's edge
        /// and adds a per-port offset so that stacked links do not overlap.
        /// </summary>
        private float GetEndSegmentLength(IGoLink link, bool atEnd)
        {
            float endSegmentLength = this.EndSegmentLength;

            if (link == null) return endSegmentLength;
            if (this.Visible == false) return endSegmentLength;


            // Check whether if link is orthogonal
            bool orthogonal = true;
            // A DesignerRealLink takes its orthogonal setting from the GoLabeledLink containing
            // it; other link types count as orthogonal.
            if (link is GoLabeledLink)
            {
                orthogonal = (link as GoLabeledLink).Orthogonal;
            }
            else if (link is DesignerRealLink)
            {
                DesignerRealLink drl = link as DesignerRealLink;
                if (drl != null && drl.Parent is GoLabeledLink)
                {
                    orthogonal = (drl.Parent as GoLabeledLink).Orthogonal;
                }
            }
            if (!orthogonal) return endSegmentLength;

            IGoPort otherPort = link.GetOtherPort(this);
            if (otherPort == null) return endSegmentLength;

            GoObject go = otherPort.GoObject;
            if (go == null) return endSegmentLength;

            PointF othCenter = go.Center;

            DesignerNode parent = base.Parent as DesignerNode;
            if (parent == null) return endSegmentLength;

            DesignerNode grandparent = parent.Parent as DesignerNode;
            if (grandparent == null) return endSegmentLength;

            if (atEnd)
            {
                // E.g. a grandparent whose left edge is at 100 and a port whose right edge is at
                // 112 give 12.
                endSegmentLength = this.Right - grandparent.Bounds.Left;
            }
            else
            {
                endSegmentLength = grandparent.Bounds.Right - this.Left;
            }

            const float endSegmentLengthStepDefault = 4;
            float endSegmentLengthStep = (float)(atEnd ? endSegmentLengthStepDefault : endSegmentLengthStepDefault * 2);
            if (parent != null)
                endSegmentLengthStep = atEnd ? grandparent.ToEndSegmentLengthStep : grandparent.FromEndSegmentLengthStep;
            // A zero step from the grandparent turns staggering off.
            if (endSegmentLengthStep == 0)
                return endSegmentLength;

            bool leftSide = false;
            if (parent != null)
            {
                // A port counts as left-side when its center is left of its parent's center or its
                // direction is Left; only that side's ports are counted below.
                leftSide = Center.X < parent.Center.X;
                if (!leftSide) leftSide = Direction == DesignerPortDirection.Left;
            }

            // thisPortIndex ends as the number of linked ports listed before this one on its side,
            // and linksCount as the total number of linked ports on that side.
            int thisPortIndex = 0;
            int linksCount = 0;
            if (parent != null)
            {
                if (leftSide)
                {
                    int totalLeftPorts = parent.LeftPortsCount;
                    for (int i = 0; i < totalLeftPorts; ++i)
                    {
                        DesignerPort port = parent.GetLeftPort(i);
                        if (port == null) continue;
                        if (port == this)
                            thisPortIndex = linksCount;
                        if (0 < port.LinksCount)
                            ++linksCount;
                    }
                }
                else
                {
                    int totalLeftPorts = parent.RightPortsCount;
                    for (int i = 0; i < totalLeftPorts; ++i)
                    {
                        DesignerPort port = parent.GetRightPort(i);
                        if (port == null) continue;
                        if (port == this)
                            thisPortIndex = linksCount;
                        if (0 < port.LinksCount)
                            ++linksCount;
                    }
                }
            }

            // With at most one linked port on the side there is nothing to stagger.
            if (linksCount <= 1) return endSegmentLength;

            RectangleF nodeRect = go.ParentNode.Bounds;
            // The other port's node is grown by the base length on every side, so a stub reaching
            // into that margin counts as a collision.
            InflateRect(ref nodeRect, endSegmentLength, endSegmentLength);
            PointF pt = Center;
            bool vert = true;
            float dist = endSegmentLength;
            float tolerance = vert ? Height : Width;
            // The other port counts as above or below only when its center is more than this
            // port's Height away in Y; otherwise the base length is returned. With base 12, step 4
            // and three linked ports, index 0 gives 12 + 0 + 2 = 14 for a target above and 12 +
            // 2*4 = 20 for one below, so the order is reversed.
            if (vert ? (othCenter.Y < pt.Y - tolerance) : (othCenter.X < pt.X - tolerance))
            {
                dist = endSegmentLength + thisPortIndex * endSegmentLengthStep + endSegmentLengthStep / 2;
                // If the horizontal stub, pointing left for a left-side port, hits the grown node,
                // the plain base length is used instead.
                if (vert && IntersectsLineSegment(nodeRect, pt, new PointF(pt.X + (leftSide ? -dist : dist), pt.Y)))
                    return endSegmentLength;
                if (!vert && IntersectsLineSegment(nodeRect, pt, new PointF(pt.X, pt.Y + (leftSide ? -dist : dist))))
                    return endSegmentLength;
            }
            else if (vert ? (othCenter.Y > pt.Y + tolerance) : (othCenter.X > pt.X + tolerance))
            {
                dist = endSegmentLength + (linksCount - 1 - thisPortIndex) * endSegmentLengthStep;
                if (vert && IntersectsLineSegment(nodeRect, pt, new PointF(pt.X + (leftSide ? -dist : dist), pt.Y)))
                    return endSegmentLength;
                if (!vert && IntersectsLineSegment(nodeRect, pt, new PointF(pt.X, pt.Y + (leftSide ? -dist : dist))))
                    return endSegmentLength;
            }

            return dist;
        }

        /// <summary>
        /// Grows the rectangle by w on the left and right and by h on the top and bottom, e.g. (10,
        /// 10, 20, 20) grown by 5 becomes (5, 5, 30, 30).
        /// </summary>
        private static void InflateRect(ref RectangleF a, float w, float h)
        {
            a.X -= w;
            a.Width += (w * 2);
            a.Y -= h;
            a.Height += (h * 2);
        }

        /// <summary>
        /// Axis-aligned segments use a direct overlap test with edges included. Any other segment
        /// intersects if either end lies inside the rectangle or it crosses one of the four edges.
        /// </summary>
        private static bool IntersectsLineSegment(RectangleF rect, PointF p1, PointF p2)
        {
            if (p1.X == p2.X)
            {
                return rect.Left <= p1.X && p1.X <= rect.Right &&
                        Math.Min(p1.Y, p2.Y) <= rect.Bottom &&
                        Math.Max(p1.Y, p2.Y) >= rect.Top;
            }
            if (p1.Y == p2.Y)
            {
                return rect.Top <= p1.Y && p1.Y <= rect.Bottom &&
                        Math.Min(p1.X, p2.X) <= rect.Right &&
                        Math.Max(p1.X, p2.X) >= rect.Left;
            }
            if (ContainsRect(rect, p1))
                return true;
            if (ContainsRect(rect, p2))
                return true;
            if (IntersectingLines(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), p1, p2))
                return true;
            if (IntersectingLines(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), p1, p2))
                return true;
            if (IntersectingLines(new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom), p1, p2))
                return true;
            if (IntersectingLines(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), p1, p2))
                return true;
            return false;
        }

        /// <summary>
        /// True when the point lies inside the rectangle, edges included.
        /// </summary>
        private static bool ContainsRect(RectangleF a, PointF b)
        {
            return a.X <= b.X && b.X <= a.X + a.Width && a.Y <= b.Y && b.Y <= a.Y + a.Height;
        }

        private static bool IntersectingLines(PointF a1, PointF a2, PointF b1, PointF b2)
        {
            // Each segment must have the other's two ends on opposite sides of its line or
            // touching it; a product of zero covers touching.
            return ComparePointWithLine(a1, a2, b1) * ComparePointWithLine(a1, a2, b2) <= 0 &&
                 ComparePointWithLine(b1, b2, a1) * ComparePointWithLine(b1, b2, a2) <= 0;
        }

        /// <summary>
        /// Returns the side of p relative to line a1-a2 as -1, 0 or 1 from the sign of the cross
        /// product. For a collinear p, dot products decide instead: with a1 (0,0) and a2 (10,0), p
        /// (5,0) gives 0, p (15,0) gives 1 and p (-3,0) gives -1, so collinear but disjoint
        /// segments do not intersect.
        /// </summary>
        private static int ComparePointWithLine(PointF a1, PointF a2, PointF p)
        {
            float x = a2.X - a1.X;
            float y = a2.Y - a1.Y;
            float s = p.X - a1.X;
            float t = p.Y - a1.Y;

            float result = s * y - t * x;
            if (result == 0)
            {
                result = s * x + t * y;
                if (0 < result)
                {
                    s -= x;
                    t -= y;
                    result = s * x + t * y;
                    if (result < 0) result = 0;
                }
            }

            if (result < 0) return -1;
            if (0 < result) return 1;
            return 0;
        }
    }
}
