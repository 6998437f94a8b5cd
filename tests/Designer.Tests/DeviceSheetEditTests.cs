/*
 * Drives delete, undo, redo, cut and paste on a DME device sheet through the same command path a
 * host menu uses. Each test places one processor component, selects it and sends designer_*
 * commands addressed by the sheet's UniqueID. It then polls with Until until the component count
 * settles and the sequencer is idle.
 */
using Designer.Diagram;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// A delete and a cut on a device sheet as the host drives them: the program's own start wiring
    /// with the host stand-in, the designer_* commands sent through the receiver like a host menu.
    /// </summary>
    public class DeviceSheetEditTests : TestHost
    {
        [Fact]
        public void OneUndoBringsADeletedComponentBackAndOneRedoDeletesItAgain()
        {
            Program.Started started = Start();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);

            Assert.True(Send(started, "designer_object_delete", dme.UniqueID));
            // The wait also covers the sequencer no longer executing, so the undo is sent only
            // after the delete's sequence has run to its end.
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0 && !SequencerInstance.instance().IsExecuting()));
            Assert.True(Send(started, "designer_sheet_undo", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1));
            Assert.True(Send(started, "designer_sheet_redo", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0));
        }

        [Fact]
        public void ACutDmeComponentIsCopiedSoAPastePlacesItAgain()
        {
            Program.Started started = Restart();
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            PlaceOne(dme);
            dme.Selection.Select(Nodes<ProcessorComponentNode>(dme)[0]);
            Assert.True(Send(started, "designer_object_cut", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 0 && !SequencerInstance.instance().IsExecuting()));
            // CanPaste must already be true once the cut has finished, which shows the cut left a
            // copy behind as it removed the component.
            Assert.True(dme.CanPaste());
            Assert.True(Send(started, "designer_object_paste", dme.UniqueID));
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(dme).Count == 1 && !SequencerInstance.instance().IsExecuting()));
        }
    }
}
