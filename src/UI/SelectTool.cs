/*
 * After the base selection step and RaiseSelectionFinished, a DiagramView with signal tracing
 * switched on starts a signal-flow simulation when a port or link is the primary selection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.Memory;
using Designer.Properties;
namespace Designer.UI
{
	[Serializable]
	class SelectTool :GoToolSelecting {
		public SelectTool(GoView view) : base(view) {
		}

		/// <summary>
		/// Selects/deselects current object based on the modifier: 
		/// toggle if shift is used, select if otherwise
		/// </summary>
		/// <param name="evt">input event</param>
		public override void DoSelect(GoInputEventArgs evt) {
			base.DoSelect(evt);
            View.RaiseSelectionFinished();
            if (!(View is DiagramView))
                return;
            DiagramView dv = View as DiagramView;
            GoObject primary = View.Selection.Primary;
            
            MainWindowInfo setting = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (setting.TraceSignalPath != Settings.TrackSignalType.None)
            {
                // Any other primary selection, including none, hides the flow display instead.
                if (primary is DiagramPort || primary is DiagramLink)
                {
                    dv.StartSoundFlowSimulate(primary);
                }
                else
                {
                    dv.HideSoundFlow(false);
                }
            }
        }
	}
}
