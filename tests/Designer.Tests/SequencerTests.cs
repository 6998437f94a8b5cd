/*
 * Exercises the two drivers that sit in front of sequences. Each test installs the host link its
 * driver sends through: Connector.ConnectorInterface for Sequencer, and Core.ConnecterInterface
 * for SequenceManager. It then starts a sequence by command name and waits with TestHost.Until
 * until the host records the outgoing command. After that it feeds the reply back through the
 * driver and waits for IsExecuting to turn false. Results reach the test through an
 * ISequenceObserver for Sequencer and through the SeqNotify event for SequenceManager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The two drivers of sequences: the hosted sheets' Sequencer and the main window's
    /// SequenceManager start the sequence of a request, hand it the host's reply and pass its
    /// result on to the requester.
    /// </summary>
    // Sets the process-wide host links; test classes that do so belong in this one collection.
    [Collection("Host link")]
    public class SequencerTests
    {
        /// <summary>The hosted sheets' host end: keeps each request.</summary>
        class SheetHost : Designer.Connector.IObject
        {
            public readonly List<string[]> Requests = new List<string[]>();
            /// <summary>
            /// Every request is recorded, whatever its id, so Requests.Count &gt; 0 is the first
            /// send of any sequence.
            /// </summary>
            public bool request(string reqUID, string command, string key, string vals) { Requests.Add(new[] { reqUID, command }); return true; }
            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress) { return true; }
            public bool notify(string command, string key, string vals) { return true; }
            public bool add(string command, string key, string vals) { return true; }
            public bool del(string command, string key, string vals) { return true; }
            public bool set(string command, string key, string vals) { return true; }
            /// <summary>
            /// get always fails, so a sequence here can read nothing from the host.
            /// </summary>
            public bool get(string command, string key, ref string vals) { return false; }
        }

        /// <summary>The main window's host end: keeps each set command.</summary>
        class MainWindowHost : Designer.IObject
        {
            /// <summary>
            /// Only the key of each set call is kept; for the compile test that key is the
            /// sequence's outgoing command name.
            /// </summary>
            public readonly List<string> Sets = new List<string>();
            public bool notify(string key, string info) { return true; }
            public bool add(string key, string info) { return true; }
            public bool del(string key, string info) { return true; }
            public bool set(string key, string info) { Sets.Add(key); return true; }
            public bool get(string key, ref string info) { return false; }
        }

        class Observer : ISequenceObserver
        {
            public readonly List<Tuple<string, uint>> Results = new List<Tuple<string, uint>>();
            /// <summary>
            /// Only the command and result code are kept; progress and message are not asserted in
            /// this class.
            /// </summary>
            public bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "")
            {
                Results.Add(Tuple.Create(cmd, resultCode));
                return true;
            }
        }

        [Fact]
        public void SequencerRunsTheRequestedSequenceUntilTheHostReplies()
        {
            var host = new SheetHost();
            Designer.Connector.ConnectorInterface.setInstance(host);
            var observer = new Observer();
            var sequencer = new Sequencer();
            var vals = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "dev_uniq_id", "d1" }, { "dev_label", "Amp" } } };

            // Request returns true for a known command name and starts its sequence. IsExecuting
            // with that name stays true while it waits for the host.
            Assert.True(sequencer.Request("req-1", "seqcmd_devices_set_for_label", new Dictionary<string, object>(), vals, observer));
            TestHost.Until(() => host.Requests.Count > 0);
            Assert.True(sequencer.IsExecuting("seqcmd_devices_set_for_label"));

            // The reply is matched by "req-1" and carries result 0u with progress 100. It leads to
            // the SUCCEEDED result the observer gets last.
            sequencer.RegistReply("req-1", "asc_cmd:set_device_label", new Dictionary<string, object>(), new List<Dictionary<string, object>>(), 0u, 100, "");
            // The parameterless IsExecuting turns false once no sequence is left running.
            TestHost.Until(() => !sequencer.IsExecuting());

            Assert.False(sequencer.IsExecuting());
            Assert.Equal(Tuple.Create("seqcmd_devices_set_for_label", Sequence.Sequence.SEQ_RESULT_FLAG_SUCCEEDED), observer.Results[observer.Results.Count - 1]);
        }

        [Fact]
        public void CompileRunsThroughTheSequenceManagerAndRaisesSeqNotify()
        {
            var host = new MainWindowHost();
            Designer.Core.ConnecterInterface.setInstance(host);
            // SequenceManager is built over a LocalDatabase, and its requests carry "_venueNo" in
            // the info dictionary.
            var manager = new SequenceManager(new Designer.Memory.LocalDatabase(null, 1));
            var notified = new List<SeqEventArgs>();
            manager.SeqNotify += (sender, e) => notified.Add(e);
            var info = new Dictionary<string, object> { { "_venueNo", 1 } };

            // A registered name such as "cmd_Compile" is accepted. An unknown name makes
            // ResistLocal return false.
            Assert.True(manager.ResistLocal("cmd_Compile", info));
            Assert.False(manager.ResistLocal("cmd_NoSuchSequence", info));
            // The compile sequence sends its command through the main window link's set, under the
            // key "cmd_Compile".
            TestHost.Until(() => host.Sets.Count > 0);
            Assert.Equal("cmd_Compile", host.Sets[0]);
            Assert.True(manager.IsExecuting());

            // The reply comes under "rep_Compile" with result true. The last SeqNotify then
            // carries Result 0u, and the manager is no longer executing.
            manager.ResistReceive("rep_Compile", new Dictionary<string, object> { { "result", true } });
            TestHost.Until(() => !manager.IsExecuting());

            SeqEventArgs last = notified[notified.Count - 1];
            Assert.Equal(0u, last.Result);
            Assert.False(manager.IsExecuting());
        }
    }
}
