/*
 * Checks the Sampling Rate Converter item of an MRX slot's context menu without starting the
 * program. Recorder takes the host link's place through ConnectorInterface.setInstance. It decodes
 * the key of every request, notify and set into a dictionary, so the test can read which command
 * went out last and for which device. The Collection attribute puts this class with the other
 * tests in that collection, so xUnit does not run them in parallel while the connector instance is
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Diagram;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The MRX slot component's context menu and what it sends to the host.</summary>
    [Collection("Host link")]
    public class MRXSlotMenuTests
    {
        /// <summary>The host end: keeps each set and notify the UI sent, with its key.</summary>
        class Recorder : Designer.Connector.IObject
        {
            public readonly List<Tuple<string, Dictionary<string, object>>> Sent = new List<Tuple<string, Dictionary<string, object>>>();
            /// <summary>
            /// Only the key is decoded and kept; the values are dropped.
            /// </summary>
            void Keep(string command, string key)
            {
                Dictionary<string, object> k = new Dictionary<string, object>();
                Serializer.decode(ref k, key);
                Sent.Add(Tuple.Create(command, k));
            }
            public bool request(string reqUID, string command, string key, string vals) { Keep(command, key); return true; }
            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress) { return true; }
            public bool notify(string command, string key, string vals) { Keep(command, key); return true; }
            public bool add(string command, string key, string vals) { return true; }
            public bool del(string command, string key, string vals) { return true; }
            public bool set(string command, string key, string vals) { Keep(command, key); return true; }
            public bool get(string command, string key, ref string vals) { return false; }
        }

        [Fact]
        public void SamplingRateConverterOfAnMRXSlotOpensTheHostsSettingDialogForTheDevice()
        {
            Recorder host = new Recorder();
            // The connector instance is set before the view and the slot exist, so anything they
            // send reaches the recorder.
            ConnectorInterface.setInstance(host);
            // The view gets unique id {MRX-1} and model MRX-M1, the values the recorded key must
            // carry.
            MRXDrawView view = new MRXDrawView("{MRX-1}", "MRX-M1", null);
            MRXSlotComponent slot = new MRXSlotComponent("MRX-M1", MRXSlotComponent.InDatabaseKey, "Slot:MY4-AEC", "Slot", "512/30001", "30001");

            ContextMenuStrip menu = slot.GetContextMenuStrip(view);
            ToolStripMenuItem item = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Sampling Rate Converter");
            Assert.True(item.Enabled);
            item.PerformClick();

            // The click's command must be the last one recorded.
            Tuple<string, Dictionary<string, object>> sent = host.Sent.Last();
            Assert.Equal("main_window_show_setting_dialog", sent.Item1);
            Assert.Equal("sampling_rate_converter", sent.Item2["type"]);
            Assert.Equal("{MRX-1}", sent.Item2["dev_uniq_id"]);
            Assert.Equal("MRX-M1", sent.Item2["dev_model"]);
        }
    }
}
