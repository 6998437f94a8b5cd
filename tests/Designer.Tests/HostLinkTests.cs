/*
 * Checks that ConnectorInterface encodes a command's key map and value maps into text that
 * Serializer decodes back to the same values. A Recorder is installed as the link's other side
 * with setInstance before any call, and what it captured is decoded. Recorder keeps the command,
 * key and value text of its last call. Its get hands back the Answer text and reports false while
 * Answer is null.
 */
using System.Collections.Generic;
using Designer;
using Designer.Connector;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The host link: what ConnectorInterface sends is what the other side decodes.</summary>
    public class HostLinkTests
    {
        /// <summary>Keeps what the UI sent and answers a get with what it was given.</summary>
        class Recorder : Designer.Connector.IObject
        {
            /// <summary>
            /// Answer is the encoded text that get passes back to the caller; while it is null, get
            /// returns false.
            /// </summary>
            public string Command, Key, Vals, Answer;
            public bool request(string reqUID, string command, string key, string vals) { Command = command; Key = key; Vals = vals; return true; }
            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress) { Command = command; Key = key; Vals = vals; return true; }
            public bool notify(string command, string key, string vals) { Command = command; Key = key; Vals = vals; return true; }
            public bool add(string command, string key, string vals) { Command = command; Key = key; Vals = vals; return true; }
            public bool del(string command, string key, string vals) { Command = command; Key = key; Vals = vals; return true; }
            public bool set(string command, string key, string vals) { Command = command; Key = key; Vals = vals; return true; }
            /// <summary>
            /// vals is assigned Answer even when Answer is null, so the false return is the only
            /// sign that no answer came.
            /// </summary>
            public bool get(string command, string key, ref string vals) { Command = command; Key = key; vals = Answer; return Answer != null; }
        }

        [Fact]
        public void SetSendsKeyMapAndValueMapsThatDecodeBack()
        {
            var host = new Recorder();
            ConnectorInterface.setInstance(host);
            // The key mixes an int, a string and a byte array under a "d:" key, and each must
            // decode back to the same value.
            var key = new Dictionary<string, object> { { "devID", 7 }, { "name", "Zone A" }, { "d:blob", new byte[] { 1, 2, 255 } } };
            var inner = new Dictionary<string, object> { { "x", 3 }, { "label", "L" } };
            // One value map nests a list of maps, a map holding a uint, and a list of strings, so
            // each kind of nesting passes through the encoder.
            var vals = new List<Dictionary<string, object>> {
                new Dictionary<string, object> {
                    { "ports", new List<Dictionary<string, object>> { inner, new Dictionary<string, object> { { "x", 4 } } } },
                    { "pos", new Dictionary<string, object> { { "y", 5u } } },
                    { "names", new List<string> { "a", "b" } } } };

            Assert.True(ConnectorInterface.set("designer_test", key, vals));
            Assert.Equal("designer_test", host.Command);

            var k = new Dictionary<string, object>();
            Assert.True(Serializer.decode(ref k, host.Key));
            Assert.Equal(7, k["devID"]);
            Assert.Equal("Zone A", k["name"]);
            Assert.Equal(new byte[] { 1, 2, 255 }, (byte[])k["d:blob"]);

            var v = new List<Dictionary<string, object>>();
            Assert.True(Serializer.decode(ref v, host.Vals));
            // A nested list decodes as List<object> rather than the typed list that was sent, so
            // each port is cast back to a map on its own.
            var ports = (List<object>)v[0]["ports"];
            Assert.Equal(2, ports.Count);
            Assert.Equal(3, ((Dictionary<string, object>)ports[0])["x"]);
            Assert.Equal("L", ((Dictionary<string, object>)ports[0])["label"]);
            Assert.Equal(5, ((Dictionary<string, object>)v[0]["pos"])["y"]);
            Assert.Equal(new List<string> { "a", "b" }, v[0]["names"]);
        }

        [Fact]
        public void GetRefillsValuesOnlyWhenTheHostAnswers()
        {
            var host = new Recorder();
            ConnectorInterface.setInstance(host);
            var vals = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "old", "1" } } };

            // With Answer still null the get fails, and the value list given by ref is left as it
            // was.
            Assert.False(ConnectorInterface.get("designer_get", new Dictionary<string, object>(), ref vals));
            Assert.Equal("1", vals[0]["old"]);

            var answer = "";
            // The answer is built with Serializer.encode, the same format the link has to decode.
            Serializer.encode(ref answer, new List<Dictionary<string, object>> { new Dictionary<string, object> { { "valid", 0 } } });
            host.Answer = answer;
            Assert.True(ConnectorInterface.get("designer_get", new Dictionary<string, object>(), ref vals));
            // A successful get replaces the whole list instead of merging into it: the "old" map
            // is gone and only the answered map remains.
            Assert.Single(vals);
            Assert.Equal(0, vals[0]["valid"]);
        }

        [Fact]
        public void TextUnderAKeyBeginningWithDUnderscoreDecodesBackAsText()
        {
            var text = "";
            // A "d_" key holding text sits beside a "d:" key holding bytes; only the "d:" value
            // has to come back as a byte array, and the text stays a string.
            Assert.True(Serializer.encode(ref text, new Dictionary<string, object> { { "d_note", "plain" }, { "d:blob", new byte[] { 1, 2 } } }));
            var back = new Dictionary<string, object>();
            Assert.True(Serializer.decode(ref back, text));
            Assert.Equal("plain", back["d_note"]);
            Assert.Equal(new byte[] { 1, 2 }, (byte[])back["d:blob"]);
        }
    }
}
