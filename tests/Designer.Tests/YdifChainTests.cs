/*
 * Checks how YDIF devices added through the host's wizard get linked on the Project sheet. Each
 * model becomes one blank-line-separated block of wizard answers. The test drops the palette item,
 * waits for the expected number of links, then writes each link as "model unit>model unit" and
 * compares the two sets.
 */
using System.Drawing;
using System.Linq;
using Designer.Diagram;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The YDIF devices the Project sheet adds from the host's wizard, linked through their YDIF
    /// ports as the sheet wires them.
    /// </summary>
    public class YdifChainTests : TestHost
    {
        /// <summary>
        /// Cascade with three devices closes a ring, so the last link returns to the first device;
        /// Distribution with two devices yields one link.
        /// </summary>
        [Theory]
        [InlineData("Cascade", "false", new[] { "MTX5-D", "XMV8140", "XMV8140" }, new[] { "MTX5-D 1>XMV8140 1", "XMV8140 1>XMV8140 2", "XMV8140 2>MTX5-D 1" })]
        [InlineData("Distribution", "true", new[] { "XMV8140", "MTX5-D" }, new[] { "XMV8140 1>MTX5-D 1" })]
        public void YdifDevicesFromTheWizardAreLinkedInAChainOrRing(string mode, string reader, string[] models, string[] links)
        {
            Program.Started started = Start();
            DesignerHost host = Host(started);
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            host.Frame.ValuesText = string.Join("\n\n", models.Select(m =>
                "dev_model=" + m + "\ndev_ydif_mode=" + mode + "\ndev_wordclock_reader=" + reader + "\ndev_wordclock_source=48kHz"));

            // The palette's YDIF devices drag dropped on the sheet, which asks the wizard.
            Drop(host, project, "YDIF devices (wizard)", new Point(100, 100));
            Assert.True(Until(() => Nodes<ProjectLink>(project).Count == links.Length));

            Assert.Equal(models.Length, Nodes<DeviceNode>(project).Count);
            // Both sides are sorted, so the order of links on the sheet does not matter.
            Assert.Equal(links.OrderBy(l => l), Nodes<ProjectLink>(project).Select(l =>
            {
                ProjectPort from = (ProjectPort)l.FromPort, to = (ProjectPort)l.ToPort;
                DeviceNode a = (DeviceNode)from.Parent, b = (DeviceNode)to.Parent;
                // Every link must leave its device's output YDIF port and enter the other device's
                // input YDIF port.
                Assert.Same(a.GetOutputYDIFPort(), from);
                Assert.Same(b.GetInputYDIFPort(), to);
                // A link from unit 1 of XMV8140 to unit 1 of MTX5-D gives "XMV8140 1>MTX5-D 1".
                return a.ModelName + " " + a.UnitID + ">" + b.ModelName + " " + b.UnitID;
            }).OrderBy(l => l));
        }
    }
}
