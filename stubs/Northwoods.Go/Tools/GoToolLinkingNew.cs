// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): draws a new link from a port. On release near a valid port the view
// creates the link (View.CreateLink) and announces it (RaiseLinkCreated); otherwise DoNoNewLink.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoToolLinkingNew : GoToolLinking
    {
        public GoToolLinkingNew(GoView view) : base(view)
        {
        }

        public override bool CanStart()
        {
            GoView view = View;
            GoInputEventArgs first = FirstInput;
            if (view == null || first == null) return false;
            if (first.Buttons != MouseButtons.Left) return false;
            if (!view.CanLinkObjects()) return false;
            IGoPort port = PickPort(first.DocPoint);
            if (port == null) return false;
            return IsValidFromPort(port) || IsValidToPort(port);
        }

        public override void Start()
        {
            GoView view = View;
            if (view == null || FirstInput == null)
            {
                StopTool();
                return;
            }
            IGoPort port = OriginalStartPort ?? PickPort(FirstInput.DocPoint);
            if (port == null)
            {
                StopTool();
                return;
            }
            OriginalStartPort = port;
            // A tool run by another tool (not the view's current tool) leaves the transaction to
            // the tool that runs it.
            if (view.Tool == this) StartTransaction();
            StartNewLink(port, FirstInput.DocPoint);
        }

        // Creates the temporary ports and link for a gesture starting at port.
        public virtual void StartNewLink(IGoPort port, PointF dc)
        {
            if (port == null) return;
            if (IsValidFromPort(port))
            {
                Forwards = true;
                StartPort = CreateTemporaryPort(port, port.GoObject.Center, false, false);
                EndPort = CreateTemporaryPort(port, dc, true, true);
                Link = CreateTemporaryLink(StartPort, EndPort);
            }
            else
            {
                Forwards = false;
                StartPort = CreateTemporaryPort(port, port.GoObject.Center, true, false);
                EndPort = CreateTemporaryPort(port, dc, false, true);
                Link = CreateTemporaryLink(EndPort, StartPort);
            }
        }

        public override void DoMouseUp()
        {
            GoInputEventArgs last = LastInput;
            IGoPort near = last != null ? PickNearestPort(last.DocPoint) : null;
            IGoPort from = Forwards ? OriginalStartPort : near;
            IGoPort to = Forwards ? near : OriginalStartPort;
            if (near != null && IsValidLink(from, to)) DoNewLink(from, to);
            else DoNoNewLink(from, to);
            StopTool();
        }

        // Creates the real link through the view.
        public virtual void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            GoView view = View;
            if (view == null) return;
            IGoLink link = view.CreateLink(fromPort, toPort);
            if (link != null)
            {
                TransactionResult = "New Link";
                view.RaiseLinkCreated(link.GoObject);
            }
            else
            {
                TransactionResult = null;
            }
        }

        // The gesture ended without a valid target: nothing is created.
        public virtual void DoNoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            TransactionResult = null;
        }

        public override void DoCancelMouse()
        {
            TransactionResult = null;
            StopTool();
        }
    }
}
