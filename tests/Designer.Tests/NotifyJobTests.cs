/*
 * Drives the parameter-set, link-group and gang-edit panels of a started program from start to
 * finish, and checks both the panel trees and the local database. In each test, an answer for the
 * dialog a button is about to open is armed first, the panel's click handler is then pressed, and
 * Until is asked to see the host's reply reach the tree and the database. The answer must be armed
 * before the press because the press itself opens the dialog. A WinForms timer, ticking on the UI
 * thread's message loop, then finds that dialog and clicks it. The constructor starts the program,
 * shows the main window, and keeps the database and the current diagram view that every test works
 * on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The side panels' jobs as a person does them: the program wired to the host stand-in, the
    /// panel's buttons pressed and its dialogs answered; what the host tells back shows in the
    /// panel.
    /// </summary>
    public class NotifyJobTests : TestHost
    {
        /// <summary>
        /// A fresh program, database and current device view is made for each test, since xUnit
        /// builds a new instance of the class for every Fact.
        /// </summary>
        private readonly Program.Started m_started;
        private readonly LocalDatabase m_db;
        private readonly DiagramView m_view;

        public NotifyJobTests()
        {
            m_started = Start();
            m_db = m_started.LocalDatabase;
            m_started.MainWindow.Show();
            m_view = CurrentView(m_started);
        }

        /// <summary>Answers the next shown form that has a button with the given text.</summary>
        private static void AnswerWhenShown(string button, Action<Form> fill = null)
        {
            // Every 50 ms the timer scans the visible open forms. It stops at the first form
            // holding a matching button, so one call answers exactly one dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    // Ampersands mark mnemonics in WinForms button text, so they are removed
                    // before comparing; "&OK" matches "OK".
                    Button press = All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (press != null)
                    {
                        timer.Stop();
                        // The fill runs before the click, so the form's fields already hold the
                        // answer when the button's handler reads them.
                        fill?.Invoke(form);
                        press.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
        }

        private static void Name(string name)
        {
            // The next form with an OK button is cast to textInputDialog, so the next dialog to
            // show must be that name dialog.
            AnswerWhenShown("OK", f => ((textInputDialog)f).textBox_value.Text = name);
        }

        /// <summary>A PEQ placed on the current device diagram; the device knows it once the host reports it.</summary>
        private DiagramNode PlacePeq()
        {
            // Uses the base helper's overload on the current view at (200, 200). It then waits
            // until the device resolves the node's number, so that later steps addressing the node
            // by No find it.
            DiagramNode node = PlacePeq(m_view, new PointF(200, 200));
            Assert.True(Until(() => m_view.Device.GetDiagramObject(node.No) != null));
            return node;
        }

        [Fact]
        public void ParameterSetGetsADeviceAndIsDeleted()
        {
            // The panels and their trees are private fields of the main window, fetched by name
            // through Field.
            ParameterSetsPanel panel = Field<ParameterSetsPanel>(m_started.MainWindow, "m_prmGroupPanel");
            TreeView tree = Field<TreeView>(panel, "grpTreeView");
            // The name is armed before the add button is pressed, because the press opens the name
            // dialog.
            Name("Lobby");
            Press(panel, "toolStripButtonAddGroup_Click");
            Assert.True(Until(() => tree.Nodes.Count == 1));
            // Single both checks that there is exactly one set in the database and returns it.
            SumParameterGroup set = m_db.ParameterGroups.Single();

            tree.SelectedNode = tree.Nodes[0];
            // The device dialog is answered by ticking its first check box that is both visible
            // and enabled.
            AnswerWhenShown("OK", f => All(f).OfType<CheckBox>().First(c => c.Visible && c.Enabled).Checked = true);
            Press(panel, "toolStripButtonAddDevice_Click");
            Assert.True(Until(() => tree.Nodes[0].Nodes.Count == 1));
            // The set's one member is expected at address "512", the same first segment the
            // link-group test builds its parameter address from.
            Assert.Equal("512", set.Items.Single().Address);
            // Devices look up their sets by the set ID in braces format ("B"), and exactly one
            // device must hold this set.
            Assert.Single(m_db.Devices, d => d.PrmGroups.FindInfo(set.ID.ToString("B")) != null);

            tree.SelectedNode = tree.Nodes[0];
            // Deleting a set asks for confirmation, so "Yes" is armed before the delete button is
            // pressed.
            AnswerWhenShown("Yes");
            Press(panel, "toolStripButtonDelGroup_Click");
            Assert.True(Until(() => tree.Nodes.Count == 0));
            Assert.Empty(m_db.ParameterGroups);
            // The set list must be empty as soon as the tree is, while each device's set list is
            // polled until it is empty too.
            Assert.True(Until(() => m_db.Devices.All(d => d.PrmGroups.Count == 0)));
        }

        [Fact]
        public void LinkGroupGetsAParameterAndIsDeleted()
        {
            DiagramNode peq = PlacePeq();
            LinkGroupPanel panel = Field<LinkGroupPanel>(m_started.MainWindow, "m_linkGroupPanel");
            LinkGroupTreeView tree = Field<LinkGroupTreeView>(panel, "linkGroupTreeView");
            Name("Mics");
            Press(panel, "button_Add_Click");
            Assert.True(Until(() => tree.Nodes.Count == 1));
            SumLinkGroup group = m_db.LinkGroups.Single();
            Assert.Equal("Mics", group.Label);

            // As the Parameters panel adds a parameter to the group.
            string address = "512/" + peq.No + "/" + peq.Component.Parameters[0].StringAddr;
            // Sends straight to ConnecterInterface the command the Parameters panel would send. It
            // carries the device UID, the group's number as linkId, and one item whose prmAddr is
            // "512/<node No>/<first parameter's address>"; for node 3 with parameter address "1",
            // that is "512/3/1".
            ConnecterInterface.add("cmd_devLinkGroupItems", new Dictionary<string, object>
            {
                { "devUID", m_view.Device.ID.ToString("B") }, { "linkId", group.No },
                { "list", new List<object> { new Dictionary<string, object> { { "prmAddr", address } } } }, { "enabled", true },
            });
            // The condition needs one child under the group node and one node three levels below
            // the group, where the parameter shows.
            Assert.True(Until(() => tree.Nodes[0].Nodes.Count == 1 && tree.Nodes[0].Nodes[0].Nodes[0].Nodes.Count == 1));
            Assert.Equal(address, group.Items.Single().Address);

            tree.SelectedNode = tree.Nodes[0];
            AnswerWhenShown("Yes");
            // Delete is called on the tree itself, with "Yes" armed for its confirmation, and it
            // must report true.
            Assert.True(tree.Delete());
            Assert.True(Until(() => tree.Nodes.Count == 0));
            Assert.Empty(m_db.LinkGroups);
        }

        [Fact]
        public void GangEditGroupGetsAComponentAndIsMadeActive()
        {
            DiagramNode peq = PlacePeq();
            ComponentLinkPanel panel = Field<ComponentLinkPanel>(m_started.MainWindow, "m_cptLinkPanel");
            ComponentLinkTreeView tree = Field<ComponentLinkTreeView>(panel, "treeView_link");
            Name("Stage");
            Press(panel, "button_link_add_Click");
            Assert.True(Until(() => tree.Nodes.Count == 1));
            CptLinkGroup group = m_db.CptLinkGroups.Single();

            // As the Parameters panel adds a component to the group.
            var item = new Dictionary<string, object>
            {
                { "_venueNo", m_db.SystemNo }, { "CptLinkUID", group.ID.ToString("B") }, { "devUID", m_view.Device.ID.ToString("B") },
                { "prmAddr", 0x0200 }, { "cptNo", peq.No }, { "type", Utility.getComponentLinkGroup(peq.Component) },
            };
            // Here the item is not sent through ConnecterInterface but registered with the
            // database's SequenceManager as a local command, which ResistLocal must accept.
            var manager = (Sequence.SequenceManager)m_db.GetControllerObject(typeof(Sequence.SequenceManager));
            Assert.True(manager.ResistLocal("cmd_CptLinkItemsAdd", new Dictionary<string, object> { { "list", new List<object> { item } } }));
            // Waits until the group holds the item and the manager has no command running, so the
            // checks that follow see the finished sequence.
            Assert.True(Until(() => group.Items.Count == 1 && !manager.IsExecuting()));
            // prmAddr 0x0200 is 512 in decimal, and the stored address is "512/" plus the
            // component number, for example "512/4" for node 4.
            Assert.Equal("512/" + peq.No, group.Items.Single().Address);
            Assert.True(tree.Nodes[0].Nodes.Count > 0);

            tree.SelectedNode = tree.Nodes[0];
            Press(panel, "button_active_Click");
            // Pressing the active button must make this group the database's current gang-edit
            // group by its ID, with the active flag set.
            Assert.True(Until(() => m_db.CurCptLink == group.ID));
            Assert.True(m_db.CptLinkActive);
        }
    }
}
