/*
 * Exercises single panels and dialogs without the full program. Each test builds a LocalDatabase
 * with no host, adds only what it needs, and reads the controls' state directly. Tests that show
 * components first load the part descriptors, and that load must succeed. Together they check that
 * dialogs keep OK disabled on bad input, that trees rebuild as infos are added, renamed and
 * removed, and that a palette node dropped on a view becomes a placed component.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Memory;
using Designer.UI;
using Xunit;

namespace Designer.Tests
{
    /// <summary>The main window's panels and dialogs.</summary>
    public class PanelTests
    {
        [Fact]
        public void NameDialogRefusesAnEmptyOrATakenName()
        {
            // Built with the taken list {"Param. Set(1)"} and the default "Param. Set(2)". Because
            // the default is free, OK starts enabled and textValue returns it.
            using (var dialog = new textInputDialog("Parameter Set", "Name", new List<string> { "Param. Set(1)" }, "Param. Set(2)", false))
            {
                Assert.True(dialog.button_ok.Enabled);
                Assert.Equal("Param. Set(2)", dialog.textValue());

                // Text made only of whitespace counts as empty, so OK turns off.
                dialog.textBox_value.Text = "  ";
                Assert.False(dialog.button_ok.Enabled);

                // Taken names are compared without case, as the default names are made.
                dialog.textBox_value.Text = "param. set(1)";
                Assert.False(dialog.button_ok.Enabled);
                Assert.Equal(Properties.Resources.SAME_NAME_USED, dialog.label_message.Text);

                // Enter (the accept button) does not close the dialog with a taken name.
                dialog.button_ok.PerformClick();
                Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            }
        }

        [Fact]
        public void ComponentPaletteListsTheLoadedCategoriesByGroup()
        {
            // The palette is built from the loaded descriptors, so Load has to succeed before
            // Setup.
            Assert.True(PartADescriptors.Load());
            using (var panel = new ComponentPanel())
            {
                // A database made from null and 0 is enough for Setup to fill the tree.
                panel.Setup(new LocalDatabase(null, 0));
                List<TreeNode> top = panel.treeView.Nodes.Cast<TreeNode>().ToList();

                // Single also checks that the Filter group appears exactly once among the top
                // nodes.
                TreeNode filter = top.Single(n => n.Text == "Filter");
                Assert.Contains("PEQ", filter.Nodes.Cast<TreeNode>().Select(n => n.Text));
                // The slot in/out categories are placed together, as the view's SLOT.
                List<string> io = top.Single(n => n.Text == "Input/Output").Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
                Assert.Contains("SLOT", io);
                Assert.DoesNotContain("Slot In", io);
                // The objects that are no category are offered too.
                Assert.Contains("Text", top.Select(n => n.Text));
            }
        }

        [Fact]
        public void ParameterSetTreeFollowsTheSetsAndReportsTheSelectedSet()
        {
            var local = new LocalDatabase(null, 0);
            // The device's fourth argument, "Hall", is the text its member node is later expected
            // to show.
            var device = new Device(local, System.Guid.NewGuid(), "MRX-M1", "Hall", 1, 0);
            local.Devices.AddInfo(device);
            using (var tree = new ParameterSetsTreeView())
            {
                tree.Setup(local);
                // Reading Handle forces the tree's window to be created.
                Assert.NotEqual(System.IntPtr.Zero, tree.Handle);   // selection events need the window
                // The panels find the tree among the controllers.
                Assert.Contains(tree, local.Controllers);
                SumParameterGroup reported = null;
                // The handler keeps only the last reported info, and keeps null when the report
                // carries anything other than a set, which the check after deletion relies on.
                tree.SetNotify += (sender, e) => reported = e.Info as SumParameterGroup;

                // Only database calls follow; the tree is never told to refresh, yet it must show
                // the set and its member.
                var set = new SumParameterGroup(local, System.Guid.NewGuid(), "Param. Set(1)", 0, 0);
                local.ParameterGroups.AddInfo(set);
                var member = new ParameterGroupItem(set, 2, device.ID, "512");
                set.Items.AddInfo(member);

                // Assert.Single both checks for one node and returns it, so its children can be
                // inspected next.
                TreeNode setNode = Assert.Single(tree.Nodes.Cast<TreeNode>());
                Assert.Equal("Param. Set(1)", setNode.Text);
                TreeNode memberNode = Assert.Single(setNode.Nodes.Cast<TreeNode>());
                Assert.Equal("Hall", memberNode.Text);

                // A member selected reports its set; only the set's own node is "the selected set".
                tree.SelectedNode = memberNode;
                Assert.Same(set, reported);
                Assert.Null(tree.getSelectParameterGroup());
                Assert.Same(member, tree.getSelectParameterGroupItem());

                // Changing the info's label relabels its node with no further call.
                set.Label = "Lobby";
                Assert.Equal("Lobby", setNode.Text);

                // Removing the set from the database empties the tree and leaves the last report
                // null.
                local.ParameterGroups.DelInfo(set);
                Assert.Empty(tree.Nodes);
                Assert.Null(reported);
            }
        }

        [Fact]
        public void LockingUserBlocksNeedsThePinTypedTwiceAlike()
        {
            Assert.True(PartADescriptors.Load());
            var local = new LocalDatabase(null, 0);
            local.Devices.AddInfo(new Device(local, System.Guid.NewGuid(), "MRX-M1", "Hall", 1, 0));
            // The dialog is built on a database holding a single device, which the checked list
            // shows at index 0.
            using (var dialog = new UserBlockLockDialog(local))
            {
                // Nothing locked: nothing to protect, no PIN asked.
                Assert.True(dialog.button_ok.Enabled);

                // Checking the one device means something is locked, so a PIN is needed and OK
                // turns off until a matching one is given.
                dialog.checkedListBox_device.SetItemChecked(0, true);
                Assert.False(dialog.button_ok.Enabled);
                // "1234" and "1243" differ only in order. The mismatch keeps OK off and shows the
                // difference message.
                dialog.textBox_pin.Text = "1234";
                dialog.textBox_confirm.Text = "1243";
                Assert.False(dialog.button_ok.Enabled);
                Assert.Equal(Properties.Resources.PINCODE_INPUT_ERROR_DIFF, dialog.label_message.Text);

                dialog.textBox_confirm.Text = "1234";
                Assert.True(dialog.button_ok.Enabled);
                // Lock holds a single entry, for the checked device, and its value is true.
                Assert.True(Assert.Single(dialog.Lock).Value);
                Assert.Equal("1234", dialog.PINCode);
            }
        }

        [Fact]
        public void ComponentDraggedFromThePalettePlacesItInTheView()
        {
            Assert.True(PartADescriptors.Load());
            var local = new LocalDatabase(null, 0);
            // The database gets a SequenceManager controller before the device and the view are
            // built.
            local.Controllers.AddInfo(new Designer.Sequence.SequenceManager(local));
            var device = new Device(local, System.Guid.NewGuid(), "MRX-M1", "Hall", 1, 0);
            local.Devices.AddInfo(device);
            var view = new DiagramView(device);
            using (var panel = new ComponentPanel())
            {
                panel.Setup(local);
                TreeNode peq = panel.treeView.Nodes.Cast<TreeNode>().Single(n => n.Text == "Filter").Nodes.Cast<TreeNode>().Single(n => n.Text == "PEQ");

                // What the palette's drag hands the view: the tree node itself.
                var drop = new DragEventArgs(new DataObject(peq), 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
                // DoExternalDrop is non-public, so it is invoked through reflection with the built
                // event args.
                typeof(DiagramView).GetMethod("DoExternalDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(view, new object[] { drop });

                System.Func<DiagramNode> placed = () => view.DiagramDoc.GetComponentObjects(false).OfType<DiagramNode>().FirstOrDefault();
                // Until's result is not asserted here; if nothing was placed, placed() returns
                // null and the next line throws.
                TestHost.Until(() => placed() != null);
                Assert.Equal("PEQ", placed().Category.DispName);
            }
        }

        [Fact]
        public void ComponentTypeDialogOffersTheCategorysChoiceStartingFromTheCurrentType()
        {
            Assert.True(PartADescriptors.Load());
            Category fader = GlobalDatabaseInstance.instance().GetCategory(Category.GUID_FADER);
            // Picks the fader component whose "channel" detail is "2"; Single requires exactly one
            // such component.
            Component twoChannels = fader.Components.Cast<Component>().Single(c => c.Ditail["channel"] == "2");

            // Opened to change type, with an empty dictionary as the last argument. The dialog
            // must start on the component passed in and show its name.
            using (var dialog = new ObjectInsertDialog(fader, twoChannels, ObjectInsertDialog.CALL_TYPE.CHANGE_TYPE, new Dictionary<string, int>()))
            {
                Assert.Same(twoChannels, dialog.GetComponent());
                Assert.Equal("Fader 2 Channel", dialog.GetComponentName());
            }
        }
    }
}
