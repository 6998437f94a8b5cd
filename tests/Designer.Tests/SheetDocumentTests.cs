/*
 * Checks what sheets keep and report when driven by host commands: an image set on sheets, the
 * orientation chosen in the print setup dialog and its effect on the print area, and the notices
 * the host gets for deleted objects. Tap is set as Connector's instance between the sheets and the
 * host, passes every call through unchanged and records the objects of each delete notice. Print
 * answers the setup dialog, and the system print dialog over it, from timer ticks that look at the
 * last open form, because the send that opens them returns only after they close. Tests set Tap
 * only after the objects they need are placed, so only later deletes are recorded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Designer.Diagram;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// What a sheet keeps and tells of itself: its image on a device sheet, the print setup
    /// dialog's choices, the objects it deletes; the program wired to the host stand-in.
    /// </summary>
    public class SheetDocumentTests : TestHost
    {
        /// <summary>The sheets' link to the host, keeping the objects of each designer_notify_del_objects.</summary>
        private class Tap : Connector.IObject
        {
            /// <summary>
            /// The host's end of the link, taken from the start's Host; every call is passed on to
            /// it.
            /// </summary>
            private readonly Connector.IObject m_host;
            public readonly List<Dictionary<string, object>> Deleted = new List<Dictionary<string, object>>();
            /// <summary>
            /// The cast requires the host object to implement Connector.IObject.
            /// </summary>
            public Tap(object host) { m_host = (Connector.IObject)host; }
            public bool notify(string command, string key, string vals)
            {
                // Only delete notices are decoded; their objects are appended, so several deletes
                // accumulate in one list.
                if (command == "designer_notify_del_objects")
                {
                    List<Dictionary<string, object>> objects = new List<Dictionary<string, object>>();
                    // The values must decode as a list of object dictionaries; a failed decode
                    // fails the test from inside the link.
                    Assert.True(Serializer.decode(ref objects, vals));
                    Deleted.AddRange(objects);
                }
                // Forwarded whatever the command, and the host's result returned, so the sheets
                // see the host as before.
                return m_host.notify(command, key, vals);
            }
            /// <summary>
            /// The remaining calls pass straight through without being recorded.
            /// </summary>
            public bool request(string reqUID, string command, string key, string vals) { return m_host.request(reqUID, command, key, vals); }
            public bool reply(string reqUID, string command, string key, string vals, uint result, int progress) { return m_host.reply(reqUID, command, key, vals, result, progress); }
            public bool add(string command, string key, string vals) { return m_host.add(command, key, vals); }
            public bool del(string command, string key, string vals) { return m_host.del(command, key, vals); }
            public bool set(string command, string key, string vals) { return m_host.set(command, key, vals); }
            public bool get(string command, string key, ref string vals) { return m_host.get(command, key, ref vals); }
        }

        [Fact]
        public void AnImageIsSetOnTheDmeAndMrxSheets()
        {
            Program.Started started = Start();
            // The image goes under the folder named by DESIGNER_HOST_STORE, and that folder is
            // created first in case it is missing.
            string image = Path.Combine(Environment.GetEnvironmentVariable("DESIGNER_HOST_STORE"), "image.png");
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            // A blank 40 by 30 bitmap saved as PNG and disposed once written.
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                bitmap.Save(image, ImageFormat.Png);
            }

            // The same set command is checked on a DME device sheet and on the MRX sheet.
            foreach (DesignerDrawView sheet in new DesignerDrawView[] { DeviceSheet<DMEDrawView>(started), Sheet<MRXDrawView>(started) })
            {
                // Sent through the receiver's set, with the sheet id and image path in the key and
                // empty values.
                Assert.True(started.Receiver.set("designer_sheet_image", Key(new Dictionary<string, object> { { "sheet_uniq_id", sheet.UniqueID }, { "image_name", image } }), Vals()));
                Assert.Equal(image, sheet.ImageName);
                // The image node must be in the sheet's document and visible, not merely named.
                Assert.True(sheet.Document.Contains(sheet.ImageNode) && sheet.ImageNode.Visible);
            }
        }

        /// <summary>
        /// The sheet's print through its setup dialog, as the host's menu opens it: with choose,
        /// Portrait is picked and printed (the system print dialog answered OK), else the dialog is
        /// closed; whether the setup dialog opened on Portrait.
        /// </summary>
        private static bool Print(Program.Started started, DesignerDrawView sheet, bool choose)
        {
            // Set from a tick and read after Send returns; it stays false if no setup dialog is
            // ever seen.
            bool portrait = false;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The setup dialog, then the system print dialog over it (answered OK).
                Form top = System.Windows.Forms.Application.OpenForms.Cast<Form>().Last();
                Dialog.Print.PrintSetupDialog dialog = top as Dialog.Print.PrintSetupDialog;
                // Tag marks a setup dialog as handled, so later ticks that still see it on top do
                // not act on it again.
                if (dialog != null && dialog.Tag == null)
                {
                    dialog.Tag = true;
                    RadioButton portraitButton = Field<RadioButton>(dialog, "rb_portrait");
                    // The orientation the dialog opened with, recorded before any change.
                    portrait = portraitButton.Checked;
                    if (!choose)
                    {
                        // Without choose, the dialog is closed at once and nothing is printed.
                        timer.Stop();
                        dialog.Close();
                        return;
                    }
                    portraitButton.Checked = true;
                    // Clicked through BeginInvoke so the tick returns first; the system print
                    // dialog then opens over the setup dialog and is caught by the branch below.
                    dialog.BeginInvoke((Action)Field<Button>(dialog, "btn_print").PerformClick);
                }
                else if (dialog == null && top.Modal)
                {
                    // Any other modal form is taken as the system print dialog; its OK button,
                    // found at any depth, is clicked later through BeginInvoke.
                    timer.Stop();
                    top.BeginInvoke((Action)All(top).OfType<Button>().First(b => b.Text == "OK").PerformClick);
                }
            };
            timer.Start();
            Assert.True(Send(started, "designer_show_print_dialog", sheet.UniqueID));
            // Stopped here too in case no dialog appeared, so the timer cannot act after the call.
            timer.Stop();
            return portrait;
        }

        [Fact]
        public void PortraitChosenAndPrintedIsKeptForThePrintAreaAndTheNextPrint()
        {
            Program.Started started = Start();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            // The project sheet starts wider than it is tall.
            Assert.True(project.Sheet.Width > project.Sheet.Height);

            // The setup dialog first opens not on Portrait; Portrait is then chosen and printed.
            Assert.False(Print(started, project, true));
            // The host tells the sheets of the kept preference.
            Assert.True(Until(() => !project.GetPrintPageSettings().Landscape));
            // After the change, asking for the print area makes the sheet taller than it is wide.
            Assert.True(Send(started, "designer_sheet_print_area", project.UniqueID));
            Assert.True(project.Sheet.Height > project.Sheet.Width);
            // The next setup dialog opens on Portrait, showing the choice was kept; this time it
            // is closed without printing.
            Assert.True(Print(started, project, false));
        }

        [Fact]
        public void DeletingADeviceAndGroupingDevicesTellTheHostOfEachObject()
        {
            Program.Started started = Start();
            ProjectDrawView project = ProjectWithDevices(started);
            Tap tap = new Tap(started.Host);
            // Set after the devices are placed, so only later deletes are recorded; Dispose
            // unconnects it at the end.
            Connector.ConnectorInterface.setInstance(tap);
            List<DeviceNode> devices = Nodes<DeviceNode>(project);

            project.Selection.Select(devices[0]);
            // Making a group from the first device must report that device to the host as deleted.
            project.EditCreateGroup();
            Assert.True(Until(() => Nodes<DeviceGroup>(project).Count == 1));
            Assert.Contains(tap.Deleted, o => o["object_uniq_id"].Equals(devices[0].UniqueID));

            project.Selection.Select(devices[1]);
            // The second device is deleted through the host's delete command.
            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            Assert.True(Until(() => Nodes<DeviceNode>(project).Count == 1));
            Assert.Contains(tap.Deleted, o => o["object_uniq_id"].Equals(devices[1].UniqueID));
        }

        [Fact]
        public void DeletingAnExternalSpeakerTellsTheHostOfItsInputsToo()
        {
            Program.Started started = Start();
            ProjectDrawView project = Sheet<ProjectDrawView>(started);
            // Dropped through TestHost.Drop, using the palette's own drag text for the item.
            Drop(Host(started), project, ExternalSpeakerNode.DatabaseKey, new Point(100, 100));
            Assert.True(Until(() => Nodes<ExternalSpeakerNode>(project).Count == 1));
            Tap tap = new Tap(started.Host);
            Connector.ConnectorInterface.setInstance(tap);

            project.Selection.Select(Nodes<ExternalSpeakerNode>(project).Single());
            // The inputs' id is read before the delete, while the object still exists.
            string inputs = Nodes<ExternalSpeakerInterface>(project).Single().UniqueID;
            Assert.True(Send(started, "designer_object_delete", project.UniqueID));
            // Waits both for the node to go and for at least one delete notice.
            Assert.True(Until(() => Nodes<ExternalSpeakerNode>(project).Count == 0 && tap.Deleted.Count > 0));
            // The inputs object is reported among the deleted, though only the speaker node was
            // selected.
            Assert.Contains(tap.Deleted, o => o["object_uniq_id"].Equals(inputs));
        }
    }
}
