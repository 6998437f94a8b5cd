/*
 * Starts the program against the host and puts an MTX5-D device record in the host store. It then
 * drives the MTX sheet's slot menu: it picks a Mini-YGDAI card named in the frame's values, then
 * opens the Sampling Rate Converter window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the fixed-config sheets' shipped data lets their own menus do: the program's own start
    /// wiring with the host stand-in, the sheets' own menu items.
    /// </summary>
    public class FixedSheetDataTests : TestHost
    {
        [Fact]
        public void MtxSlotTakesAMiniYgdaiCardAndThenOpensTheSamplingRateConverter()
        {
            Program.Started started = Start();
            // The device list is set in the host store before DeviceSheet fetches the MTX sheet
            // for it.
            Host(started).Store.Set("dev", new List<Dictionary<string, object>> { new Dictionary<string, object>
            {
                { "dev_uniq_id", GuidCreator.NewGuid() }, { "dev_model", "MTX5-D" }, { "dev_label", "MTX" }, { "dev_unit_id", "1" }, { "dev_last_component_id", "0" },
            } });
            MTXDrawView mtx = DeviceSheet<MTXDrawView>(started);
            MTXSlotComponent slot = Nodes<MTXSlotComponent>(mtx).Single();
            mtx.Selection.Select(slot);
            // The card menu takes its answer from the frame's ValuesText, here cardName=MY4-AEC.
            Host(started).Frame.ValuesText = "cardName=MY4-AEC";

            ToolStripItemCollection items = slot.GetContextMenuStrip(mtx).Items;
            items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Select Mini-YGDAI Card").PerformClick();
            Assert.True(Until(() => slot.CardName == "MY4-AEC"));
            Assert.Equal("MY4-AEC(In)", slot.TopLabel.Text);

            // A new menu is built after the card is in. Its converter item must then be enabled,
            // and clicking it must open exactly one such window.
            ToolStripMenuItem converter = slot.GetContextMenuStrip(mtx).Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Sampling Rate Converter");
            Assert.True(converter.Enabled);
            converter.PerformClick();
            Assert.Single(Windows(started, "sampling_rate_converter"));
        }
    }
}
