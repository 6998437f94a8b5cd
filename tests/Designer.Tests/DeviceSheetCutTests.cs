using Designer.Diagram;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// A cut on a device sheet through the host's menu commands: the program's own start wired to
    /// the host stand-in.
    /// </summary>
    public class DeviceSheetCutTests : TestHost
    {
        [Fact]
        public void ACutDmeComponentIsCopiedSoAPastePlacesItAgain()
        {
            Program.Started started = Restart();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);
            Assert.True(Send(started, "designer_object_cut", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(dme.CanPaste());
            Assert.True(Send(started, "designer_object_paste", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1 && !SequencerInstance.instance().IsExecuting()));
        }
    }
}
