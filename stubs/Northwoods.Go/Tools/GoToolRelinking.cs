// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): moves one end of a selected link to another port by dragging the
// link's end handle. While dragging, a temporary link shows the new route; the tool's Link is
// the link being relinked; on release near a valid port DoRelink reconnects it, otherwise
// DoNoRelink leaves it as it was.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoToolRelinking : GoToolLinking
    {
        // Handle ids of the from and to ends of a relinkable link.
        internal const int RelinkFromHandle = GoStroke.RelinkableFromHandle;
        internal const int RelinkToHandle = GoStroke.RelinkableToHandle;

        [NonSerialized]
        private IGoLink myOldLink;
        [NonSerialized]
        private IGoLink myPreview;

        public GoToolRelinking(GoView view) : base(view)
        {
        }

        internal static bool IsRelinkHandle(GoHandle handle)
        {
            return handle != null && (handle.HandleID == RelinkFromHandle || handle.HandleID == RelinkToHandle);
        }

        // The link whose end handle this is (a labeled link rather than its stroke).
        private static IGoLink FindLink(GoHandle handle)
        {
            if (handle == null) return null;
            for (GoObject o = handle.HandledObject; o != null; o = o.Parent)
            {
                IGoLink l = o as IGoLink;
                if (l == null) continue;
                IGoLink outer = o.Parent as IGoLink;
                return outer ?? l;
            }
            return handle.SelectedObject as IGoLink;
        }

        public override bool CanStart()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null) return false;
            if (first.Buttons != MouseButtons.Left) return false;
            if (!view.CanLinkObjects()) return false;
            GoHandle handle = view.PickHandle(first.DocPoint);
            if (!IsRelinkHandle(handle)) return false;
            return FindLink(handle) != null;
        }

        public override void Start()
        {
            GoView view = View;
            GoHandle handle = view != null && FirstInput != null ? view.PickHandle(FirstInput.DocPoint) : null;
            IGoLink link = FindLink(handle);
            if (link == null)
            {
                StopTool();
                return;
            }
            bool forwards = handle.HandleID == RelinkToHandle;
            if (view.Tool == this) StartTransaction();
            StartRelink(link, forwards, FirstInput.DocPoint);
        }

        // Starts moving the to end (forwards) or the from end of oldlink.
        public virtual void StartRelink(IGoLink oldlink, bool forwards, PointF dc)
        {
            if (oldlink == null) return;
            myOldLink = oldlink;
            Forwards = forwards;
            IGoPort fixedPort = forwards ? oldlink.FromPort : oldlink.ToPort;
            IGoPort movingPort = forwards ? oldlink.ToPort : oldlink.FromPort;
            OriginalStartPort = fixedPort;
            OriginalEndPort = movingPort;
            StartPort = CreateTemporaryPort(fixedPort, fixedPort != null && fixedPort.GoObject != null ? fixedPort.GoObject.Center : dc, !forwards, false);
            EndPort = CreateTemporaryPort(movingPort, dc, forwards, true);
            myPreview = forwards ? CreateTemporaryLink(StartPort, EndPort) : CreateTemporaryLink(EndPort, StartPort);
            Link = oldlink;
        }

        // Valid as a relink: the link being relinked does not count as an existing link (not even
        // at the end that stays, e.g. a port that takes one link only).
        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            if (myOldLink != null && fromPort == myOldLink.FromPort && toPort == myOldLink.ToPort) return true;
            GoPort fixedPort = myOldLink == null ? null : (Forwards ? myOldLink.FromPort : myOldLink.ToPort) as GoPort;
            int at = fixedPort == null ? -1 : fixedPort.myLinks.FindIndex(l => l.AbstractLink == myOldLink);
            if (at < 0) return base.IsValidLink(fromPort, toPort);
            GoLink counted = fixedPort.myLinks[at];
            fixedPort.myLinks.RemoveAt(at);
            try { return base.IsValidLink(fromPort, toPort); }
            finally { fixedPort.myLinks.Insert(at, counted); }
        }

        public override void DoMouseUp()
        {
            GoInputEventArgs last = LastInput;
            IGoLink oldlink = myOldLink;
            IGoPort near = last != null ? PickNearestPort(last.DocPoint) : null;
            IGoPort from = Forwards ? OriginalStartPort : near;
            IGoPort to = Forwards ? near : OriginalStartPort;
            if (oldlink != null)
            {
                if (near != null && IsValidLink(from, to)) DoRelink(oldlink, from, to);
                else DoNoRelink(oldlink, from, to);
            }
            StopTool();
        }

        // Reconnects oldlink to the given ports.
        public virtual void DoRelink(IGoLink oldlink, IGoPort fromPort, IGoPort toPort)
        {
            if (oldlink == null) return;
            oldlink.FromPort = fromPort;
            oldlink.ToPort = toPort;
            TransactionResult = "Relink";
            if (View != null) View.RaiseLinkRelinked(oldlink.GoObject);
        }

        // The end was dropped away from a valid port: the link keeps its ports.
        public virtual void DoNoRelink(IGoLink oldlink, IGoPort fromPort, IGoPort toPort)
        {
            TransactionResult = null;
        }

        public override void Stop()
        {
            myOldLink = null;
            if (myPreview != null && myPreview.GoObject.IsInView) myPreview.GoObject.Remove();
            myPreview = null;
            base.Stop();
        }

        public override void DoCancelMouse()
        {
            TransactionResult = null;
            StopTool();
        }
    }
}
