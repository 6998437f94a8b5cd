/*
 * Checks the part-A data layer against the shipped descriptors. It covers loading descriptors into
 * the global database, saving a local system to a temp folder and reading it back, removing the
 * last device, round-tripping preferences through a folder, and the JSON that ConnecterInterface
 * sends. PartADescriptors.Load mirrors the shipped descriptor folder to where DescLoader reads,
 * then loads it under a lock. Each test instance gets its own temp folder, made in the constructor
 * and deleted in Dispose. The link tests install their own Recorder and set the link back to null
 * in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Designer.Core;
using Designer.Memory;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// DescLoader reads descriptor/ beside the running executable (Application.StartupPath). Under
    /// dotnet test that is the test host's folder, not the test output that holds the shipped
    /// copy, so the copy is mirrored there before loading.
    /// </summary>
    internal static class PartADescriptors
    {
        /// <summary>
        /// All callers share this one lock, so two loads never copy files into the same folder at
        /// the same time.
        /// </summary>
        private static readonly object s_lock = new object();

        public static bool Load()
        {
            lock (s_lock)
            {
                // from is the test output's descriptor folder, which holds the shipped copy; to is
                // the folder beside Application.StartupPath that DescLoader reads.
                string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "descriptor");
                string to = Path.Combine(System.Windows.Forms.Application.StartupPath, "descriptor");
                // Copying is skipped when both paths resolve to the same folder; TrimEnd('/')
                // keeps a trailing slash from counting as a difference.
                if (Path.GetFullPath(from).TrimEnd('/') != Path.GetFullPath(to).TrimEnd('/'))
                {
                    foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                    {
                        // Each file keeps its path relative to from: with from "/out/descriptor",
                        // the file "/out/descriptor/sub/x.xml" gives "/sub/x.xml", is trimmed to
                        // "sub/x.xml" and lands at to/sub/x.xml; without the trim Path.Combine
                        // would treat the rest as rooted.
                        string target = Path.Combine(to, file.Substring(from.Length).TrimStart('/', '\\'));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // A file is copied only when the target is missing or its text differs, so
                        // repeated loads leave a current mirror untouched.
                        if (!File.Exists(target) || File.ReadAllText(target) != File.ReadAllText(file))
                        {
                            File.Copy(file, target, true);
                        }
                    }
                }
                // DescLoader.load runs after the mirror is complete and still inside the lock; its
                // result is what each test asserts true.
                return DescLoader.load();
            }
        }
    }

    /// <summary>The part-A data layer: descriptors, the system file, the settings file, the host link.</summary>
    public class PartADataTests : IDisposable
    {
        /// <summary>
        /// Keys of two categories (PEQ, ANALOG_IN) and of one component inside PEQ, written as
        /// upper-case braced GUID text.
        /// </summary>
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        private const string PEQ_4BAND = "{6E4175B3-8DD4-4645-9CA2-3822BA228438}";
        private const string ANALOG_IN = "{F022CC5C-E2B0-4A0B-B024-556E2271D314}";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh folder name, and
        /// Dispose deletes that folder recursively.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "partadata-" + Guid.NewGuid().ToString("N"));

        public PartADataTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void DescriptorsLoadCategoriesComponentsParametersAndStyles()
        {
            Assert.True(PartADescriptors.Load());
            GlobalDatabase g = GlobalDatabaseInstance.instance();

            Assert.Contains("MRX-M1", g.Application.SupportedDevices);
            // The sequences look categories up by upper-case GUID text, the loader stores them in
            // the lower-case "B" form.
            Category peq = g.Categories.FindInfo(PEQ);
            Assert.NotNull(peq);
            // Assert.Same rather than Equal, so both lookups have to reach the one stored Category
            // instance.
            Assert.Same(peq, g.GetCategory(new Guid(PEQ).ToString("B")));
            Assert.Equal("PEQ", peq.DispName);

            Component cpt = peq.GetComponent(PEQ_4BAND);
            Assert.Single(cpt.Inputs);
            Channel output = Assert.Single(cpt.Outputs);
            // The output takes its label from input 0, handed either way (hex "0x03").
            Assert.Equal(0, output.SfsLblUseNo);
            Assert.Equal(3, output.SfsLblDirection);
            // Bypass plus Freq/Gain/Q for bands A to D, each cell named by its own child.
            Assert.Equal(13, cpt.Parameters.Count);
            Parameter gainC = cpt.Parameters.Find(p => p.Name == "BandC:Gain");
            Assert.Same(cpt, gainC.Parent);
            Assert.Equal(2, gainC.PrmX);
            Assert.Equal(CmdAttrVal.MAPI_LINK_TYPE.MAPI_LINK_TYPE_LEVEL_GAIN, gainC.LinkType);
            Assert.Equal(2, gainC.GetX());
            // Bypass has no cell index, so its GetX is null, while a band parameter's GetX equals
            // its PrmX.
            Assert.Null(cpt.Parameters.Find(p => p.Name == "Bypass").GetX());
            // The cell index 2 appears as the sixth colon-separated field of the address.
            Assert.Equal("PEQ:Band:1:Gain:3:2:0", gainC.StringAddr);

            // An x_inc template names the cells "Ch01".."Ch08".
            Component analogIn = g.GetCategory(ANALOG_IN).Components[0];
            Assert.Equal(8, analogIn.Outputs.Count);
            // With 16 parameters for 8 channels, the last one, at index 15, belongs to Ch08.
            Assert.Equal(16, analogIn.Parameters.Count);
            Assert.Equal("Ch08:On", analogIn.Parameters[15].Name);

            Assert.Equal(3, g.Cards.Count);
            Assert.Equal("User Defined Block", g.UserBlock.DispName);
            Assert.Equal(64, g.IOBlock.InputMax);
            Assert.Equal("Transmitter", g.SnakeInput.DispName);
            Assert.Equal("Receiver", g.SnakeOutput.DispName);
        }

        [Fact]
        public void SavedSystemLoadsBackTheSupportedDevicesAndTheirLinkGroups()
        {
            Assert.True(PartADescriptors.Load());
            LocalDatabase local = new LocalDatabase(null, 3);
            Device hall = new Device(local, Guid.NewGuid(), "MRX-M1", "Hall", 2, 0);
            LinkGroup link = new LinkGroup(hall, 7, "512", "Main", true, 1, 0);
            link.Items.AddInfo(new LinkGroupItem(link, 0, hall.ID, "512/30001/PEQ:Band:1:Gain:3:0:0"));
            hall.LinkGroups.AddInfo(link);
            local.Devices.AddInfo(hall);
            // A device whose model is not among the supported ones; after the save and load only
            // Hall is expected back.
            local.Devices.AddInfo(new Device(local, Guid.NewGuid(), "Unknown-Model", "Other", 3, 0));
            Assert.True(local.GetModify());

            // Save clears the modified flag that the adds set.
            Assert.True(local.Save(m_dir));
            Assert.False(local.GetModify());

            LocalDatabase back = new LocalDatabase(null, 3);
            Assert.True(back.Load(m_dir));
            Device loaded = Assert.Single(back.Devices);
            // Devices are found by their ID in the lower-case braced "B" text.
            Assert.Same(loaded, back.Devices.FindInfo(hall.ID.ToString("B")));
            Assert.Equal("Hall", loaded.Label);
            Assert.Equal(2, loaded.No);
            // The device's link group is merged into the system's groups, with its item.
            SumLinkGroup sum = back.GetLinkGroup(7);
            Assert.Equal("Main", sum.Label);
            Assert.Equal("512/30001/PEQ:Band:1:Gain:3:0:0", Assert.Single(sum.Items).Address);
            // The load, including the merge of the device's groups, must leave the system
            // unmarked.
            Assert.False(back.GetModify());
        }

        [Fact]
        public void RemovingTheLastDeviceDropsTheSharedGroupsAndTellsTheHost()
        {
            var host = new Recorder();
            ConnecterInterface.setInstance(host);
            try
            {
                LocalDatabase local = new LocalDatabase(null, 1);
                Device dev = new Device(local, Guid.NewGuid(), "MRX-M1", "Hall", 1, 0);
                local.Devices.AddInfo(dev);
                // This link group belongs to the system rather than to the device, and it has to
                // go once no device remains.
                local.LinkGroups.AddInfo(new SumLinkGroup(local, 9, "512", "L", true, 0, 0));
                var deleted = new List<object>();
                // DelNotify records each removed group, so the test can check there was exactly
                // one removal.
                local.LinkGroups.DelNotify += (s, e) => deleted.Add(e.Info);

                Assert.True(local.Devices.DelInfo(dev));

                Assert.Empty(local.LinkGroups);
                Assert.Single(deleted);
                Assert.Equal("ntf_DelLinkGroup", host.Command);
                // The notice carries, as JSON, the venue number 1 passed to LocalDatabase and the
                // group's link ID 9.
                Assert.Equal("{\"_venueNo\":1, \"linkId\":9}", host.Info);
                // A second delete of the same device returns false, since the device is no longer
                // in the list.
                Assert.False(local.Devices.DelInfo(dev));
            }
            finally
            {
                ConnecterInterface.setInstance(null);
            }
        }

        [Fact]
        public void SettingsWrittenByPreferenceSaveLoadBack()
        {
            Assert.True(PartADescriptors.Load());
            GlobalDatabase g = GlobalDatabaseInstance.instance();
            MainWindowInfo mw = g.MainWindowInfo;
            Category peq = g.GetCategory(PEQ);
            // The global database outlives this test, so the four preference values are kept here
            // and put back in finally.
            var before = Tuple.Create(mw.TraceSignalPath, mw.LeftSideTabWidth, g.CurrentCard, peq.Current);
            try
            {
                mw.TraceSignalPath = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Upstream;
                mw.LeftSideTabWidth = 321;
                g.CurrentCard = "16in/16out Card";
                peq.Current = new Guid(PEQ_4BAND);
                // The values are saved, overwritten with different ones and then loaded, so each
                // assert shows its value came back from the folder.
                Assert.True(g.PreferenceSave(m_dir));

                mw.TraceSignalPath = MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off;
                mw.LeftSideTabWidth = 100;
                g.CurrentCard = "";
                peq.Current = Guid.Empty;
                Assert.True(g.PreferenceLoad(m_dir));

                Assert.Equal(MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Upstream, mw.TraceSignalPath);
                Assert.Equal(321, mw.LeftSideTabWidth);
                Assert.Equal("16in/16out Card", g.CurrentCard);
                Assert.Equal(new Guid(PEQ_4BAND), peq.Current);
            }
            finally
            {
                mw.TraceSignalPath = before.Item1;
                mw.LeftSideTabWidth = before.Item2;
                g.CurrentCard = before.Item3;
                peq.Current = before.Item4;
            }
        }

        [Fact]
        public void HostLinkSendsJsonAndReadsTheGetAnswerBack()
        {
            var host = new Recorder { Answer = "{\"venuePeakHold\":\"1\"}" };
            ConnecterInterface.setInstance(host);
            try
            {
                var prms = new Dictionary<string, object> { { "_venueNo", 2 }, { "linkEnable", true } };
                Assert.True(ConnecterInterface.set("cmd_venueLinkGroup", prms));
                Assert.Equal("set", host.Verb);
                // The int 2 is sent as a JSON number, while the bool true is sent as the string
                // "True".
                Assert.Equal("{\"_venueNo\":2, \"linkEnable\":\"True\"}", host.Info);

                // get sends prms and fills it from the decoded answer, so venuePeakHold arrives as
                // the string "1".
                Assert.True(ConnecterInterface.get("cmd_Venue", ref prms));
                Assert.Equal("get", host.Verb);
                Assert.Equal("1", prms["venuePeakHold"]);

                host.Answer = null;
                var keep = new Dictionary<string, object> { { "_venueNo", 2 } };
                // With no answer the get fails and the map keeps the value it had.
                Assert.False(ConnecterInterface.get("cmd_Venue", ref keep));
                Assert.Equal(2, keep["_venueNo"]);
            }
            finally
            {
                ConnecterInterface.setInstance(null);
            }
            // Once the link is set to null, set returns false.
            Assert.False(ConnecterInterface.set("cmd_Venue", new Dictionary<string, object>()));
        }

        [Fact]
        public void HostLinkSendsQuotesBackslashesAndLineBreaksInTextAsValidJson()
        {
            var host = new Recorder();
            ConnecterInterface.setInstance(host);
            try
            {
                // A quote, a tab, backslashes and a line break, each of which must be escaped for
                // the JSON to parse back to the same text.
                string label = "Say \"hi\"\tC:\\Data\\x\nnext";
                Assert.True(ConnecterInterface.set("cmd_venueLinkGroup", new Dictionary<string, object> { { "label", label } }));
                Assert.Equal(label, JsonConverter.fromJson(host.Info)["label"]);
            }
            finally
            {
                ConnecterInterface.setInstance(null);
            }
        }

        [Fact]
        public void HostLinkReadsNumbersAndFlagsOfTheGetAnswer()
        {
            var host = new Recorder { Answer = "{\"venuePeakHold\":1, \"enabled\":true}" };
            ConnecterInterface.setInstance(host);
            try
            {
                var prms = new Dictionary<string, object>();
                Assert.True(ConnecterInterface.get("cmd_DevSlot", ref prms));
                // The JSON number 1 is read as the string "1", and the flag true comes back as
                // text that bool.Parse accepts.
                Assert.Equal("1", prms["venuePeakHold"]);
                Assert.True(bool.Parse(prms["enabled"].ToString()));
                // The answer sent on as it was read, as the card set does.
                Assert.True(ConnecterInterface.set("cmd_DevSlot", prms));
                // Sending the read map straight back must produce JSON that parses to an equal
                // map.
                Assert.Equal(prms, JsonConverter.fromJson(host.Info));
            }
            finally
            {
                ConnecterInterface.setInstance(null);
            }
        }

        /// <summary>Keeps the last command the UI sent; a get is answered with Answer.</summary>
        private class Recorder : IObject
        {
            public string Verb, Command, Info, Answer;
            private bool Keep(string verb, string key, string info) { Verb = verb; Command = key; Info = info; return true; }
            public bool notify(string key, string info) { return Keep("notify", key, info); }
            public bool add(string key, string info) { return Keep("add", key, info); }
            public bool del(string key, string info) { return Keep("del", key, info); }
            public bool set(string key, string info) { return Keep("set", key, info); }
            public bool get(string key, ref string info)
            {
                // The outgoing info is recorded before it can be replaced, so Info holds what the
                // UI sent.
                Keep("get", key, info);
                // With no Answer, the ref argument stays as it was passed and false is returned.
                if (Answer == null) return false;
                info = Answer;
                return true;
            }
        }
    }
}
