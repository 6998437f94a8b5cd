/*
 * Checks edits that go through the host link and come back to the sheets. SheetsEnd wraps the
 * receiver handed to Start and forwards every call. Along the way it records replies by request id
 * and the command and values of each notify, so a test can wait on what the sheets were sent. One
 * test makes a tuning zone from the MRX-M1 device, answering the add-zone dialog from an
 * Application.Idle handler. The other sets a Level value on one DME component, runs the host's
 * copy and paste-parameters commands, and reads the value back from the other component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Diagram;
using Designer.Dialog.AddTuningZone;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What the host keeps of the sheets' edits, as the sheets read it back: the zones made from
    /// devices and the values the component editor's copy and paste give. The program's own start
    /// wiring with the host stand-in; the host's commands through the receiver.
    /// </summary>
    public class HostEditTests : TestHost
    {
        /// <summary>The sheets' end of the host link, handing all on to the receiver; it keeps the host's replies (by request id) and notifies.</summary>
        private class SheetsEnd : Connector.IObject
        {
            /// <summary>
            /// Each call is recorded and then forwarded here, so the program gets the same answers
            /// it would get without the wrapper.
            /// </summary>
            private readonly Connector.IObject m_receiver;
            /// <summary>
            /// Keyed by request id; a later reply with the same id overwrites the earlier values.
            /// </summary>
            public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
            /// <summary>
            /// Each entry is the command and the values joined by one space, which is why tests
            /// match the command with StartsWith.
            /// </summary>
            public readonly List<string> Notifies = new List<string>();

            public SheetsEnd(Connector.IObject receiver)
            {
                m_receiver = receiver;
            }

            public bool request(string reqUID, string command, string key, string vals) { return m_receiver.request(reqUID, command, key, vals); }
            public bool notify(string command, string key, string vals) { Notifies.Add(command + " " + vals); return m_receiver.notify(command, key, vals); }
            public bool add(string command, string key, string vals) { return m_receiver.add(command, key, vals); }
            public bool del(string command, string key, string vals) { return m_receiver.del(command, key, vals); }
            public bool set(string command, string key, string vals) { return m_receiver.set(command, key, vals); }
            public bool get(string command, string key, ref string vals) { return m_receiver.get(command, key, ref vals); }

            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress)
            {
                Replies[reqUID] = vals;
                return m_receiver.reply(reqUID, command, key, vals, resilt, progress);
            }
        }

        [Fact]
        public void AZoneFromNewGroupOpensItsLinkGroupEditorListingAllItsChannels()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            TuningDrawView tuning = Sheet<TuningDrawView>(started);
            project.Selection.Select(Nodes<DeviceNode>(project).Single(d => d.ModelName == "MRX-M1"));
            EventHandler answer = null;
            // The handler runs on every idle tick until the dialog is visible, then unhooks itself
            // before filling it, so the dialog is accepted once; answer is declared first so the
            // lambda can remove itself.
            answer = (s, e) =>
            {
                AddZoneDialog dlg = Application.OpenForms.OfType<AddZoneDialog>().FirstOrDefault();
                if (dlg == null || !dlg.Visible) return;
                Application.Idle -= answer;
                dlg.Controls.OfType<TextBox>().Single().Text = "Stage";
                ((Button)dlg.AcceptButton).PerformClick();
            };
            // The handler is hooked before the call so the dialog can be answered while the call
            // is still running.
            Application.Idle += answer;
            Assert.True(project.AddTuningZoneByDeviceFromSelection("All"));
            // The sequencer must also be idle, so the zone is not selected and opened while its
            // creation is still executing.
            Assert.True(Until(() => Nodes<ZoneNode>(tuning).Count == 1 && !SequencerInstance.instance().IsExecuting()));

            tuning.Selection.Select(Nodes<ZoneNode>(tuning).Single());
            tuning.OnClickOpenEditor(null, EventArgs.Empty);
            Form editor = Assert.Single(Windows(started, "LinkGroup Editor - Stage"));
            string[] lines = editor.Controls.OfType<TextBox>().Single().Lines;
            Assert.Contains("editor_info.editor_path = MRX", lines);
            // Each line containing ].ch_no = holds a channel number after the equals sign; the
            // trimmed numbers must be 0 through 7 in order, so the zone lists eight channels.
            Assert.Equal(Enumerable.Range(0, 8).Select(ch => ch.ToString()), lines.Where(l => l.Contains("].ch_no = ")).Select(l => l.Split('=')[1].Trim()));
        }

        [Fact]
        public void ComponentEditorCopyAndPasteGiveTheTargetTheCopiedValuesOnADmeSheet()
        {
            SheetsEnd sheets = null;
            // The factory keeps the wrapper built around the program's receiver, so the test can
            // read the notifies and replies it records.
            Program.Started started = Start(receiver => sheets = new SheetsEnd(receiver));
            DMEDrawView dme = DeviceSheet<DMEDrawView>(started);
            PlaceOne(dme);
            PlaceOne(dme);
            ProcessorComponentNode source = Nodes<ProcessorComponentNode>(dme)[0], target = Nodes<ProcessorComponentNode>(dme)[1];
            // A value set on the source, as the sheets set one.
            Assert.True(Connector.ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val",
                new Dictionary<string, object> { { "deviceGUID", dme.DeviceUID }, { "prmAddr", source.ComponentAddress + "/Level" }, { "prmValue", "-12" } }, new List<Dictionary<string, object>>()));

            // The host's component editor copies the source's memory and pastes it onto the target.
            Func<ProcessorComponentNode, Dictionary<string, object>> memory = node => new Dictionary<string, object>
            {
                { "object_type", "component" }, { "dev_uniq_id", dme.DeviceUID }, { "dev_model", dme.ModelName }, { "cpt_name", node.ComponentTypeName },
                { "memory_type", "component" }, { "memory_addr", node.ComponentAddress }, { "memory_name", node.ComponentTypeName },
            };
            // Copy and paste are both keyed by the DME sheet's unique id, while memory(...) picks
            // the source or the target component by its address.
            string sheetKey = Key(new Dictionary<string, object> { { "sheet_uniq_id", dme.UniqueID } });
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_component_editor_copy", sheetKey, Vals(memory(source))));
            // Paste is sent only after the clipboard-update notify has arrived and the sequencer
            // is idle, so it can find the copied data.
            Assert.True(Until(() => sheets.Notifies.Any(n => n.StartsWith("designer_notify_update_clipboard_data")) && !SequencerInstance.instance().IsExecuting()));
            Assert.True(started.Receiver.request(GuidCreator.NewGuid(), "designer_component_editor_paste_parameters", sheetKey, Vals(memory(target))));
            // A prm_val notify naming the target's Level address shows that the pasted value
            // reached the sheets.
            Assert.True(Until(() => sheets.Notifies.Any(n => n.StartsWith("prm_val") && n.Contains(target.ComponentAddress + "/Level")) && !SequencerInstance.instance().IsExecuting()));

            // Read back as the sheets read a value.
            string asked = GuidCreator.NewGuid();
            Assert.True(Connector.ConnectorInterface.request(asked, "getData_prm_val", new Dictionary<string, object> { { "deviceGUID", dme.DeviceUID } },
                new List<Dictionary<string, object>> { new Dictionary<string, object> { { "prmAddr", target.ComponentAddress + "/Level" } } }));
            // The reply comes back later through the sheets' end, so the test waits for the
            // request id it chose.
            Assert.True(Until(() => sheets.Replies.ContainsKey(asked)));
            List<Dictionary<string, object>> read = new List<Dictionary<string, object>>();
            // The reply is a serialized list of dictionaries; exactly one is expected, and its
            // prmValue must be the -12 set on the source.
            Serializer.decode(ref read, sheets.Replies[asked]);
            Assert.Equal("-12", read.Single()["prmValue"].ToString());
        }
    }
}
