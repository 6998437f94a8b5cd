using System.Windows.Forms;
using Designer.Diagram;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The components a paste or a duplicate gives on a device sheet, as the host keeps them with
    /// the project: the program's own start wired to the host stand-in, the host's menu commands.
    /// </summary>
    public class PastedComponentTests : TestHost
    {
        [Fact]
        public void PastedAndDuplicatedDmeComponentsAreMarkedUnlicensedAfterASaveAndARestart()
        {
            Program.Started first = Restart();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(first);
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);
            Assert.True(Send(first, "designer_object_copy", dme.UniqueID));
            Assert.True(Until(() => dme.CanPaste()));
            Assert.True(Send(first, "designer_object_paste", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 2 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(Send(first, "designer_object_duplicate", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 3 && !SequencerInstance.instance().IsExecuting()));
            Press(dme, Keys.Control | Keys.S);
            Assert.True(Until(() => !dme.IsModified()));

            DMEDrawView again = DeviceSheet<DMEDrawView>(Restart());
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(again).Count == 3 && Nodes<ProcessorComponentNode>(again).TrueForAll(c => c.InvalidMarkVisible)));
        }
    }
}
