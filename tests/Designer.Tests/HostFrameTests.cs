using System.Drawing;
using Designer.Diagram;
using Host;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the host's frame sends to the sheets: the program's own start wiring, the values box's
    /// rows as the frame reads them.
    /// </summary>
    public class HostFrameTests : TestHost
    {
        [Fact]
        public void StampingWithAListFromTheValuesBoxPlacesTheListedObjects()
        {
            Program.Started started = Start();
            DMEDrawView sheet = DeviceSheet<DMEDrawView>(started);
            string answer;
            Assert.True(Host(started).SendCommand("designer_sheet_mode", sheet.UniqueID, out answer,
                HostFrame.Values("sheet_mode=stamping\nlist=[DME:Component:Mixer, DME:Component:Delay]")));

            PointF at = new PointF(200, 200);
            Mouse(sheet, "OnMouseMove", at);
            Mouse(sheet, "OnMouseDown", at);
            Mouse(sheet, "OnMouseUp", at);
            Assert.True(Until(() => Nodes<ProcessorComponentNode>(sheet).Count == 2 && !Sequence.SequencerInstance.instance().IsExecuting()));
        }
    }
}
