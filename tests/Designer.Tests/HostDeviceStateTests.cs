/*
 * Drives the program as TestHost starts it, to check what survives a restart and what the host's
 * frame pushes onto devices. The first test links two PEQ nodes and places one DME component,
 * saves, restarts, and then expects the reloaded DME component to show its invalid mark and the
 * reloaded wire to be picked up by signal-path tracing. The second test types key=value rows into
 * the frame's values box and presses its set button. The first row brings a DME device online so
 * it can be muted, and the second gives it an alert count so alert information opens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Diagram;
using Designer.Memory;
using Designer.UI;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the host keeps of the project's devices, through the program's start wired to the
    /// host stand-in: the components each device was given, kept with the saved project, and a
    /// device's status and alert count as the host's frame sets them.
    /// </summary>
    public class HostDeviceStateTests : TestHost
    {
        /// <summary>The trace setting is process-wide: the next test starts without it.</summary>
        public override void Dispose()
        {
            GlobalDatabaseInstance.instance().MainWindowInfo.TraceSignalPath = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
            base.Dispose();
        }

        [Fact]
        public void AfterARestartTheDmeComponentsAreMarkedUnlicensedAndTheDiagramTraces()
        {
            // The second started program below is checked against what this one saves, so
            // everything it is expected to reload must be placed here before the save click.
            Program.Started first = Restart();
            first.MainWindow.Show();
            DiagramView view = CurrentView(first);
            DiagramNode a = PlacePeq(view, new PointF(100, 200)), b = PlacePeq(view, new PointF(300, 200));
            Assert.NotNull(view.CreateLink(a.GetRightPort(0), b.GetLeftPort(0)));
            ProjectWithDevices(first);
            PlaceOne(DeviceSheet<DMEDrawView>(first));
            Field<ToolStripMenuItem>(first.MainWindow, "saveToolStripMenuItem").PerformClick();
            // The test waits for the view's modified flag to clear before restarting, so the
            // second start reloads the saved project rather than an earlier one.
            Assert.True(Until(() => !view.GetModify()));

            Program.Started again = Restart();
            again.MainWindow.Show();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(again);
            // Exactly one component was placed on the DME sheet before saving, so after the
            // restart it must come back once and carry the invalid mark.
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1 && Nodes<ProcessorComponentNode>(dme).All(c => c.InvalidMarkVisible)));

            DiagramView loaded = CurrentView(again);
            DiagramLink wire = Assert.Single(loaded.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            Field<ToolStripMenuItem>(again.MainWindow, "traceSignalPathToolStripMenuItem").PerformClick();
            // The click point lies midway between the source port's right edge and the target
            // port's left edge, at the wire's vertical centre, so it lands on the wire and not on
            // a node; ports with right 140 and left 260 give x = 200.
            PointF onWire = new PointF((((GoObject)wire.FromPort).Right + ((GoObject)wire.ToPort).Left) / 2, wire.Center.Y);
            Mouse(loaded, "OnMouseDown", onWire);
            Mouse(loaded, "OnMouseUp", onWire);
            // The private field is read afresh on each poll and may be null before any trace, so
            // it is null-checked before its keys are searched for the wire.
            Func<Dictionary<DiagramLink, DiagramLink>> highlighted = () => Field<Dictionary<DiagramLink, DiagramLink>>(loaded, "m_OrigLink2CopyLink");
            Assert.True(Until(() => highlighted() != null && highlighted().Keys.Contains(wire)));
        }

        [Fact]
        public void ADeviceTheFrameSetsOnlineOffersDeviceMuteAndOneWithAnAlertOffersAlertInformation()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            DeviceNode dme = Nodes<DeviceNode>(project).Single(d => d.ModelName.StartsWith("DME"));
            Host.HostFrame frame = Host(started).Frame;
            Button set = All(frame).OfType<Button>().Single(b => b.Text == "Set device status / alerts");

            // The device is matched by its label here and by its unique id in the alert row below,
            // so both ways of keying a row are used; rows are separated by newlines.
            frame.ValuesText = "dev_label=" + dme.DeviceLabel + "\ndev_status=online";
            set.PerformClick();
            Assert.True(Until(() => dme.CanDeviceMute() && Utility.isOnlineSystem(started.LocalDatabase)));
            project.Selection.Select(dme);
            project.OnClickDeviceMute(project, EventArgs.Empty);
            Assert.True(Until(() => dme.DeviceMute));
            // The DME sheet's Device Mute button: offered, and on as the host kept it.
            DMEToolBar bar = (DMEToolBar)DeviceSheet<DMEDrawView>(started).ToolBar;
            Assert.True(Until(() => bar.DeviceMuteEnable && bar.DeviceMute));

            // This is checked before the alert row is sent, so its later true result comes from
            // the alert count and not from the online status.
            Assert.False(project.CanAlertInformation());
            frame.ValuesText = "dev_uniq_id=" + dme.DeviceUID + "\ndev_alerted=2";
            set.PerformClick();
            Assert.True(Until(() => project.CanAlertInformation()));
            project.OnClickAlertInformation(project, EventArgs.Empty);
            Assert.Single(Windows(started, "Alert Information - " + dme.DeviceLabel));
        }
    }
}
