using Designer.Diagram;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// A delete on a device sheet as the host drives it: the program's own start wiring with the
    /// host stand-in, the designer_* commands sent through the receiver like a host menu.
    /// </summary>
    public class DeviceSheetDeleteUndoTests : TestHost
    {
        [Fact]
        public void OneUndoBringsADeletedComponentBackAndOneRedoDeletesItAgain()
        {
            Program.Started started = Start();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);

            Assert.True(Send(started, "designer_object_delete", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(Send(started, "designer_sheet_undo", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1));
            Assert.True(Send(started, "designer_sheet_redo", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0));
        }
    }
}
