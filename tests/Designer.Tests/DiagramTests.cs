/*
 * Exercises the device DiagramView without the host. A component with two inputs and two outputs
 * goes into the global database, and a device into a fresh local database. The work path points at
 * a per-test temp folder. Tests save and reload a diagram through that folder, add a node through
 * EditAdd with a SequenceManager registered, and undo a move made in a transaction. Dispose takes
 * the category back out and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The device diagram: saving and loading it, placing a component, undo.</summary>
    public class DiagramTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder name, so a diagram saved by one test is never
        /// loaded by another.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "diagram-" + Guid.NewGuid().ToString("N"));
        private readonly LocalDatabase m_local;
        private readonly Device m_device;
        private readonly Category m_category;
        private readonly Component m_component;

        public DiagramTests()
        {
            Directory.CreateDirectory(m_dir);
            GlobalDatabase g = GlobalDatabaseInstance.instance();
            // The shared global database's WorkPath is pointed at this test's folder before
            // anything is saved.
            g.Application.WorkPath = m_dir;

            // A component with two inputs and two outputs, known to the global database so a
            // loaded node finds it again by its ID.
            m_category = new Category(g, Guid.NewGuid(), "TestMixer", "Test Mixer", "Mixer", "", 0,
                false, "none", 0, "", new Size(60, 40), "", false);
            m_component = new Component(m_category, Guid.NewGuid(), "TestMixer2x2", "");
            for (int i = 0; i < 2; i++)
            {
                m_component.Inputs.AddInfo(new Channel(m_component, i, "In " + (i + 1), true, 0, 0, -1));
                m_component.Outputs.AddInfo(new Channel(m_component, i, "Out " + (i + 1), true, 0, 0, -1));
            }
            m_category.Components.AddInfo(m_component);
            g.Categories.AddInfo(m_category);

            m_local = new LocalDatabase(null, 1);
            m_device = new Device(m_local, Guid.NewGuid(), "MRX7-D", "Test", 1, 0);
            m_local.Devices.AddInfo(m_device);
        }

        public void Dispose()
        {
            GlobalDatabaseInstance.instance().Categories.DelInfo(m_category);
            // IOException from deleting the folder is swallowed so Dispose still completes. The
            // category has already been removed by then.
            try { Directory.Delete(m_dir, true); } catch (IOException) { }
        }

        private DiagramNode NewNode(DiagramView view, string label, PointF location)
        {
            // Every node made here shares one category and component, so nodes differ only in
            // label, location, UID and No.
            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, m_category, m_component, m_device.ID, label, view.GridCellSize);
            int no = 0;
            view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            return node;
        }

        private static DiagramNode FindNode(DiagramDoc doc, Guid uid)
        {
            // Treats each object from GetComponentObjects(false) as a DiagramNode and matches on
            // UID. Returns null when no node has that UID.
            foreach (GoObject obj in doc.GetComponentObjects(false))
            {
                if ((obj as DiagramNode).UID == uid)
                {
                    return obj as DiagramNode;
                }
            }
            return null;
        }

        [Fact]
        public void SavedDiagramLoadsBackWithItsNodesPortsAndWire()
        {
            DiagramView view = new DiagramView(m_device);
            DiagramNode a = NewNode(view, "Mixer A", new PointF(100, 100));
            DiagramNode b = NewNode(view, "Mixer B", new PointF(300, 100));
            view.Document.Add(a);
            view.Document.Add(b);
            // Wires A's second output (right port 1) to B's first input (left port 0), so each end
            // of the reloaded link can be checked by index.
            IGoLink wire = view.CreateLink(a.GetRightPort(1), b.GetLeftPort(0));
            Assert.NotNull(wire);

            Assert.True(view.Save(m_dir));
            // The file goes under the work folder, in a subfolder named by the device ID in braces
            // (format "B"), as designer.diagram.
            Assert.True(File.Exists(Path.Combine(m_dir, m_device.ID.ToString("B"), "designer.diagram")));

            DiagramView loaded = new DiagramView(m_device);
            // A new view of the same device reads the file back. Nodes are matched by UID, since
            // the loaded objects are new instances.
            Assert.True(loaded.Load(m_dir));

            DiagramNode la = FindNode(loaded.DiagramDoc, a.UID);
            DiagramNode lb = FindNode(loaded.DiagramDoc, b.UID);
            Assert.NotNull(la);
            Assert.NotNull(lb);
            Assert.Equal(2, loaded.DiagramDoc.GetComponentObjects(false).Count);
            Assert.Equal("Mixer A", la.Label.Text);
            Assert.Equal(a.No, la.No);
            // Assert.Same: the loaded node refers to the very component registered in the global
            // database, found again by its ID.
            Assert.Same(m_component, la.Component);
            Assert.Equal(2, la.LeftPortsCount);
            Assert.Equal(2, la.RightPortsCount);
            Assert.Equal(2, lb.LeftPortsCount);

            List<DiagramLink> links = loaded.DiagramDoc.GetTypeMatchObjects<DiagramLink>();
            Assert.Single(links);
            // The link's ends must be the loaded nodes' own port objects, not equal copies.
            Assert.Same(la.GetRightPort(1), links[0].FromPort);
            Assert.Same(lb.GetLeftPort(0), links[0].ToPort);
            // A diagram just loaded counts as unmodified.
            Assert.False(loaded.GetModify());
        }

        [Fact]
        public void LoadFailsWhenASavedComponentIsNoLongerKnown()
        {
            DiagramView view = new DiagramView(m_device);
            view.Document.Add(NewNode(view, "Mixer", new PointF(100, 100)));
            Assert.True(view.Save(m_dir));

            // With the category removed, the saved node's component can no longer be found, and
            // Load must return false.
            GlobalDatabaseInstance.instance().Categories.DelInfo(m_category);
            DiagramView loaded = new DiagramView(m_device);
            Assert.False(loaded.Load(m_dir));
        }

        [Fact]
        public void EditAddPlacesANodeWithItsComponentsPorts()
        {
            SequenceManager manager = new SequenceManager(m_local);
            // EditAdd runs with a SequenceManager among the local database's controllers. The
            // node's arrival is then checked through Until.
            m_local.Controllers.AddInfo(manager);
            DiagramView view = new DiagramView(m_device);
            DiagramNode node = NewNode(view, "Mixer", new PointF(50, 50));

            // Each entry carries the node under "object" and an empty "list".
            var entry = new Dictionary<string, object> { { "object", node }, { "list", new List<object>() } };
            Assert.True(view.EditAdd(new List<object> { entry }, false));

            Assert.True(TestHost.Until(() => view.Document.Contains(node)));
            Assert.Equal(m_component.Inputs.Count, node.LeftPortsCount);
            Assert.Equal(m_component.Outputs.Count, node.RightPortsCount);
            // Ports follow the component's channels in order, so left port 1 carries the second
            // input, "In 2".
            Assert.Equal("In 2", (node.GetLeftPort(1) as DiagramPort).Channel.Name);
            Assert.Same(node, view.Selection.Primary);
        }

        [Fact]
        public void UndoAfterAMoveRestoresThePosition()
        {
            DiagramView view = new DiagramView(m_device);
            DiagramNode node = NewNode(view, "Mixer", new PointF(100, 100));
            view.Document.Add(node);
            PointF before = node.Location;

            view.Selection.Select(node);
            // The move sits inside a transaction named "Move", so Undo reverts it as one step.
            view.StartTransaction();
            view.MoveSelection(view.Selection, new SizeF(40, 20), false);
            view.FinishTransaction("Move");
            Assert.Equal(new PointF(before.X + 40, before.Y + 20), node.Location);

            view.Undo();
            Assert.Equal(before, node.Location);
            // Undo restores both the node's float Location and its Info's whole-number Location.
            // Point.Truncate of (100, 100) is (100, 100).
            Assert.Equal(Point.Truncate(before), node.Info.Location);
        }
    }
}
