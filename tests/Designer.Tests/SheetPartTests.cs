/*
 * Checks two sheet parts on their own. A signal port nested in an internal node, inside a device,
 * inside a project document, builds its notify key from the ids of its ancestors. A tool bar
 * toggle group reports a change made through a button's own Toggle property but not one made
 * through SetToggle. The first test installs a host end that answers every verb with true except
 * get, so the link is connected but hands back no data.
 */
using System.Collections.Generic;
using Designer.Connector;
using Designer.Diagram;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// Hosted-sheet parts: the signal ports of a device's internal nodes and the tool bar's toggle
    /// button group.
    /// </summary>
    [Collection("Host link")]
    public class SheetPartTests
    {
        /// <summary>The host end: knows nothing the sheets ask about.</summary>
        class NoAnswers : Designer.Connector.IObject
        {
            public bool request(string reqUID, string command, string key, string vals) { return true; }
            public bool reply(string reqUID, string command, string key, string vals, uint resilt, int progress) { return true; }
            public bool notify(string command, string key, string vals) { return true; }
            public bool add(string command, string key, string vals) { return true; }
            public bool del(string command, string key, string vals) { return true; }
            public bool set(string command, string key, string vals) { return true; }
            /// <summary>
            /// get returns false and leaves vals as it was, so any lookup a sheet makes over the
            /// link finds nothing; the other verbs report success and do nothing.
            /// </summary>
            public bool get(string command, string key, ref string vals) { return false; }
        }

        [Fact]
        public void PortOfADevicesInternalNodeNamesTheDeviceInItsNotifyKey()
        {
            // The connector instance is process-wide; the Host link collection keeps xUnit from
            // running the tests that replace it in parallel.
            ConnectorInterface.setInstance(new NoAnswers());
            ProjectDocument doc = new ProjectDocument();
            doc.Initialize();
            DeviceNode device = new DeviceNode("{DEV-7}", 7, "MTX5-D", "Amp");
            device.Initialize("{DEV-7}", 7, "MTX5-D", "Amp");
            DeviceInternalNode inner = new DeviceInternalNode();
            inner.Initialize("{INNER}", "MTX5-D", "Card", "Card");
            DeviceSignalPort port = new DeviceSignalPort();
            port.Initialize("{PORT}");
            // The tree is built bottom up (port into internal node, node into device, device into
            // document), and the key is read only after the whole chain is attached.
            inner.Add(port);
            device.Add(inner);
            doc.Add(device);

            Dictionary<string, object> key = new Dictionary<string, object>();
            // GetNotifyKey fills the passed dictionary; the device id comes from the port's
            // grandparent and the parent id from the internal node directly above it.
            Assert.True(port.GetNotifyKey(ref key));
            Assert.Equal("{DEV-7}", key["dev_uniq_id"]);
            Assert.Equal("{INNER}", key["port_parent_uniq_id"]);
        }

        [Fact]
        public void ToggleButtonGroupReportsTheUsersToggleButNotOneSetInCode()
        {
            DesignerToolBarToggleButtonGroup group = new DesignerToolBarToggleButtonGroup(new List<string> { "A", "B", "C" });
            List<DesignerToolBarToggleButton> toggled = new List<DesignerToolBarToggleButton>();
            group.Toggled += (s, e) => toggled.Add(e.Button);

            // The direct Toggle set on button 1 is expected to raise Toggled once, while
            // SetToggle(2, true) changes state silently and returns true.
            group.Buttons[1].Toggle = true;
            Assert.True(group.SetToggle(2, true));

            Assert.Equal(new[] { group.Buttons[1] }, toggled);
            // Buttons 1 and 2 read as on together afterwards, so turning one on leaves the other
            // on here; button 0 was never touched and stays off.
            Assert.True(group.GetToggle(1));
            Assert.True(group.GetToggle(2));
            Assert.False(group.GetToggle(0));
        }
    }
}
