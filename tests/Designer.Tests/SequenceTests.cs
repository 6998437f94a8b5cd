/*
 * Drives single sequences directly, without a Sequencer. Each test installs a fresh RecordingHost
 * as the process-wide host link and builds a request whose Sender is a RecordingObserver. It then
 * constructs a sequence, which starts on its own timer, and polls TestHost.Until until the host
 * has seen a request or ExecState reaches EXEC_STATE_END. Replies are handed in with
 * PushReceiveInfo, carrying the request id they answer. The observer's (command, result, progress)
 * tuples are what the assertions check. The host link is shared, so each test replaces it before
 * creating its sequence.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Sequence;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Sequences run themselves on their Forms timer: they send their host command, finish on the
    /// host's reply or through their timeout, and report to the requester.
    /// </summary>
    // Sets the process-wide host links; test classes that do so belong in this one collection.
    public class SequenceTests
    {
        /// <summary>
        /// The host end: keeps each request of the tests' own ids ("req-..."); a sheet an earlier
        /// test left open may still ask the host on its timer.
        /// </summary>
        class RecordingHost : Designer.Connector.IObject
        {
            /// <summary>
            /// Each entry is {reqUID, command}, so a test can check both the id and the command
            /// name its sequence used.
            /// </summary>
            public readonly List<string[]> Requests = new List<string[]>();
            /// <summary>
            /// Keyed by command name; get serializes the list stored for a command into vals, which
            /// lets a test script what a sequence reads from the host.
            /// </summary>
            public readonly Dictionary<string, List<Dictionary<string, object>>> Answers = new Dictionary<string, List<Dictionary<string, object>>>();
            public bool request(string reqUID, string command, string key, string vals)
            {
                // Only ids with this prefix are recorded, so Requests[0] stays the test's own
                // request: "req-1" is kept, any other id is dropped.
                if (reqUID.StartsWith("req-"))
                {
                    // Only the id and command are kept; key and vals are not recorded.
                    Requests.Add(new[] { reqUID, command });
                }
                // True is returned for filtered ids too, so every send looks accepted to the
                // sender.
                return true;
            }
            /// <summary>
            /// The reply, notify, add, del and set calls are all accepted and ignored.
            /// </summary>
            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress) { return true; }
            public bool notify(string command, string key, string vals) { return true; }
            public bool add(string command, string key, string vals) { return true; }
            public bool del(string command, string key, string vals) { return true; }
            public bool set(string command, string key, string vals) { return true; }
            /// <summary>
            /// A command with no entry in Answers makes get return false; thanks to the
            /// short-circuit, Serializer.encode is never called and vals is left as passed.
            /// </summary>
            public bool get(string command, string key, ref string vals)
            {
                return Answers.ContainsKey(command) && Serializer.encode(ref vals, Answers[command]);
            }
        }

        /// <summary>The requester: keeps each result (command, result, progress).</summary>
        class RecordingObserver : ISequenceObserver
        {
            public readonly List<Tuple<string, uint, int>> Results = new List<Tuple<string, uint, int>>();
            /// <summary>
            /// Only cmd, resultCode and progress are kept; key, vals and msg are dropped. It always
            /// reports the notification as handled.
            /// </summary>
            public bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "")
            {
                Results.Add(Tuple.Create(cmd, resultCode, progress));
                return true;
            }
        }

        /// <summary>Asks the host once and waits for an answer that never comes.</summary>
        class UnansweredSequence : Sequence.Sequence
        {
            /// <summary>
            /// Set from the return value of request, so the request goes out only once while
            /// running. RecordingHost returns true, which makes every later cycle skip the send; a
            /// false return would send again on the next cycle.
            /// </summary>
            bool m_sent;
            /// <summary>
            /// The key and vals come from cmdInfo; the given timeout is passed to the base
            /// constructor. The test passes 200 so that the sequence ends through Timeout.
            /// </summary>
            public UnansweredSequence(SequenceCommandInfo cmdInfo, int timeout) : base(cmdInfo, null, false, timeout) { }
            protected override void Cycle()
            {
                // The send happens only in EXEC_STATE_RUN. base.Cycle still runs on every tick
                // after it, so the override only adds the one send ahead of the base step.
                if (ExecState == EXEC_STATE.EXEC_STATE_RUN && !m_sent)
                {
                    m_sent = ConnectorInterface.request(RequestID, "asc_cmd:never_answered", Key, Vals);
                }
                base.Cycle();
            }
            protected override void Timeout()
            {
                // It reports SEQ_RESULT_FLAG_FAILED with progress 0. This is the single tuple the
                // timeout test expects, since no reply ever reports anything else.
                SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");
            }
        }

        /// <summary>
        /// Builds a TYPE_REQUEST command with an empty key and the given vals. Sender carries the
        /// observer, which is where the tests find the sequence's results.
        /// </summary>
        static SequenceCommandInfo Request(string reqID, string cmd, object sender, List<Dictionary<string, object>> vals)
        {
            var info = new SequenceCommandInfo(reqID, cmd, new Dictionary<string, object>(), vals);
            info.Type = CommandInfo.TYPE_REQUEST;
            info.Sender = sender;
            return info;
        }

        [Fact]
        public void SequenceSendsItsHostRequestAndFinishesOnTheReply()
        {
            var host = new RecordingHost();
            ConnectorInterface.setInstance(host);
            var observer = new RecordingObserver();
            var vals = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "dev_uniq_id", "d1" }, { "dev_label", "Amp" } } };

            // Construction alone starts the run. Until waits for the first host request because
            // the send happens on a later timer tick.
            var seq = new Sequence_DevicesSetForLabel(Request("req-1", "seqcmd_devices_set_for_label", observer, vals), null, true);
            TestHost.Until(() => host.Requests.Count > 0);

            // The label edit goes out as asc_cmd:set_device_label under the request's own id
            // "req-1".
            Assert.Equal(new[] { "req-1", "asc_cmd:set_device_label" }, host.Requests[0]);
            Assert.Equal(Sequence.Sequence.EXEC_STATE.EXEC_STATE_RUN, seq.ExecState);

            // A reply to another request does not end it; its own reply does.
            seq.PushReceiveInfo(new SequenceCommandInfo("other", "asc_cmd:set_device_label", new Dictionary<string, object>(), new List<Dictionary<string, object>>()));
            // This reply matches "req-1" and carries SUCCEEDED, so it is the one that lets
            // ExecState reach EXEC_STATE_END.
            seq.PushReceiveInfo(new SequenceCommandInfo("req-1", "asc_cmd:set_device_label", new Dictionary<string, object>(), new List<Dictionary<string, object>>(), Sequence.Sequence.SEQ_RESULT_FLAG_SUCCEEDED));
            TestHost.Until(() => seq.ExecState == Sequence.Sequence.EXEC_STATE.EXEC_STATE_END);

            Assert.Equal(Sequence.Sequence.EXEC_STATE.EXEC_STATE_END, seq.ExecState);
            // The observer sees an in-progress report (EXCUTEING, progress 66) before the final
            // one, so the first and last tuples are checked separately.
            Assert.Equal(Tuple.Create("seqcmd_devices_set_for_label", Sequence.Sequence.SEQ_RESULT_FLAG_EXCUTEING, 66), observer.Results[0]);
            Assert.Equal(Tuple.Create("seqcmd_devices_set_for_label", Sequence.Sequence.SEQ_RESULT_FLAG_SUCCEEDED, 100), observer.Results[observer.Results.Count - 1]);
        }

        [Fact]
        public void SequenceWhoseReplyNeverComesEndsThroughItsTimeout()
        {
            var host = new RecordingHost();
            ConnectorInterface.setInstance(host);
            var observer = new RecordingObserver();

            // The empty vals and a timeout of 200 leave the sequence waiting on a request that
            // RecordingHost never answers.
            var seq = new UnansweredSequence(Request("req-2", "seqcmd_test", observer, new List<Dictionary<string, object>>()), 200);
            TestHost.Until(() => seq.ExecState == Sequence.Sequence.EXEC_STATE.EXEC_STATE_END);

            // A single request proves m_sent held across all the cycles that ran before the
            // timeout.
            Assert.Single(host.Requests);
            Assert.Equal(Tuple.Create("seqcmd_test", Sequence.Sequence.SEQ_RESULT_FLAG_FAILED, 0), Assert.Single(observer.Results));
        }

        [Fact]
        public void SequenceThatCannotRunFailsWithoutAskingTheHost()
        {
            var host = new RecordingHost();
            ConnectorInterface.setInstance(host);
            var observer = new RecordingObserver();

            // A type edit with no components is refused by CanExecSequence.
            var seq = new Sequence_ComponentsSetForType(Request("req-3", "seqcmd_components_type_edit", observer, new List<Dictionary<string, object>>()), null, true);
            // The refusal still ends the sequence through its timer, so the test polls for
            // EXEC_STATE_END as in the other tests.
            TestHost.Until(() => seq.ExecState == Sequence.Sequence.EXEC_STATE.EXEC_STATE_END);

            // No request is recorded, and the one result is FAILED with progress 0.
            Assert.Empty(host.Requests);
            Assert.Equal(Tuple.Create("seqcmd_components_type_edit", Sequence.Sequence.SEQ_RESULT_FLAG_FAILED, 0), Assert.Single(observer.Results));
        }

        [Fact]
        public void ComponentEditorPasteSucceedsOnTheHostsSuccessReply()
        {
            var host = new RecordingHost();
            // Answers that get returns to the paste sequence: the copied item is on d0 at
            // memory_addr 1, and the device list holds d0 and d1, both with dev_model M.
            host.Answers["main_application_get_copy_info"] = new List<Dictionary<string, object>> { new Dictionary<string, object> {
                { "object_type", "component" }, { "dev_uniq_id", "d0" }, { "cpt_name", "PEQ" }, { "memory_type", "parameter" }, { "memory_addr", "1" }, { "memory_name", "A" } } };
            host.Answers["main_application_get_device"] = new List<Dictionary<string, object>> {
                new Dictionary<string, object> { { "dev_uniq_id", "d0" }, { "dev_model", "M" } },
                new Dictionary<string, object> { { "dev_uniq_id", "d1" }, { "dev_model", "M" } } };
            ConnectorInterface.setInstance(host);
            var observer = new RecordingObserver();
            // The paste target is d1 at memory_addr 2, with the same model M and memory_name A as
            // the copied item.
            var vals = new List<Dictionary<string, object>> { new Dictionary<string, object> {
                { "object_type", "component" }, { "dev_uniq_id", "d1" }, { "dev_model", "M" }, { "memory_type", "parameter" }, { "memory_addr", "2" }, { "memory_name", "A" } } };

            var seq = new Sequence_ComponentEditorPasteParameters(Request("req-4", "seqcmd_component_editor_paste_prms_free", observer, vals), null, true);
            TestHost.Until(() => host.Requests.Count > 0);
            // The first request the paste sends is main_application_request_paste_prms_object
            // under "req-4".
            Assert.Equal(new[] { "req-4", "main_application_request_paste_prms_object" }, host.Requests[0]);

            seq.PushReceiveInfo(new SequenceCommandInfo("req-4", "main_application_request_paste_prms_object", new Dictionary<string, object>(), new List<Dictionary<string, object>>(), Sequence.Sequence.SEQ_RESULT_FLAG_SUCCEEDED));
            TestHost.Until(() => seq.ExecState == Sequence.Sequence.EXEC_STATE.EXEC_STATE_END);

            // Only the result code of the last notification is checked; progress values are not
            // asserted here.
            Assert.Equal(Sequence.Sequence.SEQ_RESULT_FLAG_SUCCEEDED, observer.Results[observer.Results.Count - 1].Item2);
        }
    }
}
