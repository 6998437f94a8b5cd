/*
 * Gives a device in a fresh local database a DiagramView, and adds throwaway categories to the
 * global database, each with a one-in one-out component. It then opens the context menus of a node
 * and of a user block. The remote-list test swaps the host link for a Recorder to catch the
 * command JSON. Dispose removes every category made, so the shared global database is left as
 * found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The device diagram's context menus and what they send to the host.</summary>
    public class DiagramContextMenuTests : IDisposable
    {
        private readonly LocalDatabase m_local;
        private readonly Device m_device;
        /// <summary>
        /// Holds each category that NewNode puts in the process-wide global database, so that
        /// Dispose can delete it again.
        /// </summary>
        private readonly List<Category> m_categories = new List<Category>();

        public DiagramContextMenuTests()
        {
            m_local = new LocalDatabase(null, 1);
            m_device = new Device(m_local, Guid.NewGuid(), "MRX7-D", "Test", 1, 0);
            m_local.Devices.AddInfo(m_device);
        }

        public void Dispose()
        {
            foreach (Category category in m_categories)
            {
                GlobalDatabaseInstance.instance().Categories.DelInfo(category);
            }
        }

        /// <summary>A one-in one-out component whose category has the given remote bits, assignable to the remote list.</summary>
        private DiagramNode NewNode(DiagramView view, int rmtBit, PointF location)
        {
            GlobalDatabase g = GlobalDatabaseInstance.instance();
            // rmtBit goes into both the remote bits and the name, so two nodes with different bits
            // in one test get distinct categories. A new Guid is made on each call.
            Category category = new Category(g, Guid.NewGuid(), "Test" + rmtBit, "Test", "Test", "", rmtBit,
                false, "none", (int)CmdAttrVal.PRM_ASSIGN.PRM_ASSIGN_REMOTE_SETUP, "", new Size(60, 40), "", false);
            Component component = new Component(category, Guid.NewGuid(), "Test" + rmtBit, "");
            component.Inputs.AddInfo(new Channel(component, 0, "In", true, 0, 0, -1));
            component.Outputs.AddInfo(new Channel(component, 0, "Out", true, 0, 0, -1));
            category.Components.AddInfo(component);
            g.Categories.AddInfo(category);
            // The category is recorded right after it is registered, so Dispose removes it even if
            // a later step throws.
            m_categories.Add(category);

            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, category, component, m_device.ID, "Node", view.GridCellSize);
            // The number that GetNextComponentNo writes into no becomes the node's No. The remote
            // command later sends it in prmAddr as 512/No.
            int no = 0;
            view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            return node;
        }

        /// <summary>
        /// Searches one menu level by shown text. Returns null when nothing matches or when the
        /// match is not a ToolStripMenuItem.
        /// </summary>
        private static ToolStripMenuItem Item(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text == text)
                {
                    return item as ToolStripMenuItem;
                }
            }
            return null;
        }

        [Fact]
        public void NodeContextMenuOpensWithTheEditCommands()
        {
            DiagramView view = new DiagramView(m_device);
            DiagramNode node = NewNode(view, 0, new PointF(100, 100));
            view.Document.Add(node);
            view.Selection.Select(node);

            ContextMenuStrip menu = node.GetContextMenuStrip(view);

            // FindView must lead from the Delete item back to this view, so the menu's items know
            // the view they were built for.
            Assert.Same(view, DesignerContextMenu.FindView(Item(menu.Items, "Delete")));
            Assert.True(Item(menu.Items, "Delete").Enabled);
            Assert.True(Item(menu.Items, "Copy").Enabled);
        }

        [Fact]
        public void UserBlockAddsOnlyItsMeterComponentsToTheRemoteList()
        {
            var host = new Recorder();
            // The Recorder becomes the process-wide host link; finally puts null back so later
            // tests do not see it.
            ConnecterInterface.setInstance(host);
            try
            {
                DiagramView view = new DiagramView(m_device);
                DiagramUserBlockNode block = new DiagramUserBlockNode(Guid.NewGuid(), GlobalDatabaseInstance.instance().UserBlock,
                    0, 0, m_device.ID, "Block", view.GridCellSize, SizeF.Empty);
                view.Document.Add(block);
                DiagramNode meter = NewNode(view, (int)Category.CPT_RMT_BIT_MASK.Meter, new PointF(100, 100));
                DiagramNode prm = NewNode(view, (int)Category.CPT_RMT_BIT_MASK.Parameter, new PointF(200, 100));
                view.Document.Add(meter);
                view.Document.Add(prm);
                // Both nodes are added to the document first and then to the block, so the block's
                // contents are exactly the meter node and the parameter node.
                block.AddDiagramObject(meter, view);
                block.AddDiagramObject(prm, view);
                view.Selection.Select(block);

                ContextMenuStrip menu = block.GetContextMenuStrip(view);
                ToolStripMenuItem remote = Item(menu.Items, "Add to Remote Control List");
                Assert.True(remote.Enabled);
                // Add to end is a sub-item of the remote menu. Clicking it sends the command
                // through the Recorder's set.
                Item(remote.DropDownItems, "Add to end").PerformClick();

                // Recorder stores each set as key, space, JSON, so the prefix picks out the
                // remote-control command. Only the first match is checked.
                string sent = host.Sets.Find(s => s.StartsWith("cmdSeq_RmtCtrl "));
                Assert.NotNull(sent);
                // The block's contents go as several components (select mode 1), searched from the
                // end (type 1); of the two only the metered one, as its meter (type 2).
                Assert.Contains("\"type\":1", sent);
                Assert.Contains("\"selectMode\":1", sent);
                Assert.Contains("\"rmtctrolType\":2", sent);
                // The meter node's address is 512/ followed by its No. The parameter node's
                // address must not appear anywhere in the command.
                Assert.Contains("\"prmAddr\":\"512/" + meter.No + "\"", sent);
                Assert.DoesNotContain("512/" + prm.No, sent);
            }
            finally
            {
                ConnecterInterface.setInstance(null);
            }
        }

        /// <summary>Keeps every set the UI sends, as "command json".</summary>
        private class Recorder : IObject
        {
            /// <summary>
            /// Only set is recorded, and get answers false, so any read from the host finds
            /// nothing.
            /// </summary>
            public readonly List<string> Sets = new List<string>();
            public bool notify(string key, string info) { return true; }
            public bool add(string key, string info) { return true; }
            public bool del(string key, string info) { return true; }
            public bool set(string key, string info) { Sets.Add(key + " " + info); return true; }
            public bool get(string key, ref string info) { return false; }
        }
    }
}
