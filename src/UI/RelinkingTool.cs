/*
 * Reconnects an existing link to new ports. Start hides the sound-flow display before relinking
 * begins, ImitatePort shows a tooltip for each port the cursor reaches, and DoRelink moves the
 * link. DoRelink then replays the signal-path simulation from that link whenever the global trace
 * mode is not NONE.
 */
using System;
using Northwoods.Go;

namespace Designer.UI
{
    class RelinkingTool : GoToolRelinking
    {
        public RelinkingTool(GoView view)
            : base(view)
        {
        }

        public override void Start()
        {
            DiagramView view = this.View as DiagramView;
            if (view != null)
            {
                view.HideSoundFlow(false);
            }

            base.Start();
        }

        protected override void ImitatePort(IGoPort endport, IGoPort iport)
        {
            base.ImitatePort(endport, iport);

            if (iport != null)
            {
                DiagramPort port = iport as DiagramPort;
                if (port != null)
                {
                    this.View.DoToolTipObject(port);
                }
            }
        }

        public override void DoRelink(IGoLink oldlink, IGoPort fromPort, IGoPort toPort)
        {
            // The same link object is reused rather than replaced: only its end ports change.
            oldlink.FromPort = fromPort;
            oldlink.ToPort = toPort;
            this.TransactionResult = "Relink";
            this.View.RaiseLinkRelinked(oldlink.GoObject);
            this.TraceSignalPath(oldlink);

        }

        private void TraceSignalPath(IGoLink link)
        {
            DiagramView view = this.View as DiagramView;
            if (view == null) return;
            Designer.Memory.MainWindowInfo mwInfo = Designer.Memory.GlobalDatabaseInstance.instance().MainWindowInfo;
            if (mwInfo.TraceSignalPath != Designer.Memory.TraceSignalPathType.NONE)
            {
                // The sound-flow file is saved and a command is set before the simulation starts
                // from the relinked link.
                view.DiagramDoc.SaveSoundFlowFile(false);
                view.DiagramDoc.SetSoundFlowCommand(3);
                view.StartSoundFlowSimulate(link as GoObject);
            }
        }

    }
}
