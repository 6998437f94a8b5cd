/*
 * Drives the project and tuning sheets through a real ViewManager, wired to a DesignerHost and
 * receiver in the same order the start uses. A zone is made through the Add Zone dialog, found on
 * the tuning sheet and round-tripped through the tuning document's Save and Load. Zone rows are
 * checked for ordering and for removal. The line and polygon tools are driven with mouse and key
 * events invoked by reflection on the view's protected handlers. Mode and property changes go
 * through ViewManager as dictionaries keyed by sheet and object unique ids.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Diagram;
using Designer.Dialog.AddTuningZone;
using Designer.Sequence;
using Host;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The hosted sheets' own view parts: the tuning sheet's zones (made from the project sheet's
    /// Add Zone dialog, saved and read back) and the drawing tools the host's tool bars select.
    /// </summary>
    [Collection("Host link")]
    public class SheetTests
    {
        /// <summary>The main window's end of the host link, which these tests do not start.</summary>
        class NoMainWindow : Designer.IObject
        {
            public bool notify(string key, string info) { return true; }
            public bool add(string key, string info) { return true; }
            public bool del(string key, string info) { return true; }
            public bool set(string key, string info) { return true; }
            /// <summary>
            /// get returns false, so nothing the host asks of the main window finds an answer; the
            /// other verbs succeed without effect.
            /// </summary>
            public bool get(string key, ref string info) { return false; }
        }

        /// <summary>Part B alone, wired to the host stand-in as the start wires it.</summary>
        private static ViewManager Start(out DesignerHost host)
        {
            // The host is built around the receiver and becomes the connector instance before the
            // ViewManager exists. The receiver is then connected to it and to the shared sequencer
            // before Init runs, after which the frame holds the sheets the tests look up.
            HostReceiver receiver = new HostReceiver();
            host = new DesignerHost(receiver, new NoMainWindow());
            ConnectorInterface.setInstance(host);
            ViewManager viewManager = new ViewManager();
            receiver.Connect(viewManager, SequencerInstance.instance(), null, null);
            viewManager.Init();
            return viewManager;
        }

        private static List<ZoneNode> Zones(TuningDrawView tuning)
        {
            // Collects every ZoneNode in the tuning document by type match; the cast throws
            // InvalidCastException if the view's document is not a TuningDocument.
            return ((TuningDocument)tuning.Document).GetTypeMatchObjects(tuning.Document, typeof(ZoneNode)).OfType<ZoneNode>().ToList();
        }

        [Fact]
        public void ZoneFromTheAddZoneDialogIsOnTheTuningSheetAndReadsBackFromItsSavedData()
        {
            ViewManager viewManager = Start(out DesignerHost host);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            TuningDrawView tuning = host.Frame.Sheets.OfType<TuningDrawView>().Single();

            // The user types a label into the dialog and presses OK.
            EventHandler answer = null;
            // Hooked on Application.Idle so it runs from the message loop while the dialog is up;
            // it ignores idles until the dialog exists and is visible, then answers it once.
            answer = (s, e) =>
            {
                AddZoneDialog dlg = Application.OpenForms.OfType<AddZoneDialog>().FirstOrDefault();
                if (dlg == null || !dlg.Visible) return;
                // Unhooking before acting keeps later idle events, including those pumped by
                // Until, from typing into the dialog again.
                Application.Idle -= answer;
                // The label is padded with spaces and the zone is expected to read Lobby, so the
                // padding must be dropped between the dialog and the zone.
                dlg.Controls.OfType<TextBox>().Single().Text = "  Lobby  ";
                ((Button)dlg.AcceptButton).PerformClick();
            };
            Application.Idle += answer;
            Assert.True(project.AddTuningZoneByDeviceFromSelection("All"));

            // The zone reaches the tuning sheet only after the call returns; Until pumps events up
            // to 2000 times with 10 ms sleeps, roughly 20 seconds, before giving up.
            Assert.True(TestHost.Until(() => Zones(tuning).Count == 1));
            ZoneNode zone = Zones(tuning).Single();
            Assert.Equal("Lobby", zone.TopLabel.Text);

            // The zone with a device row of two channels goes through the sheet's saved data.
            zone.AddChannel("{DEV-1}", "Amp\tA", 0x1A, 4, 2, "Out 3");
            // Channels 2 and then 0 are added for the same device, so one device row is expected
            // back listing indexes 0 then 2, with Out 3 second.
            zone.AddChannel("{DEV-1}", "Amp\tA", 0x1A, 4, 0, "Out 1");
            MemoryStream saved = new MemoryStream();
            // ToArray copies the saved bytes into a fresh stream, so the reloaded document shares
            // nothing with the live sheet.
            Assert.True(((TuningDocument)tuning.Document).Save(saved));

            TuningDocument read = new TuningDocument();
            read.Initialize();
            Assert.True(read.Load(new MemoryStream(saved.ToArray())));
            ZoneNode back = read.GetTypeMatchObjects(read, typeof(ZoneNode)).OfType<ZoneNode>().Single();
            // Id, label and location must all survive the save and load.
            Assert.Equal(zone.ZoneUID, back.ZoneUID);
            Assert.Equal("Lobby", back.TopLabel.Text);
            Assert.Equal(zone.Location, back.Location);
            ZoneDevice device = back.Devices.Single();
            Assert.Equal("Amp\tA", device.DeviceLabel);
            // 0x1A is 26, the unit id given to AddChannel above.
            Assert.Equal(0x1A, device.UnitID);
            Assert.Equal(new[] { 0, 2 }, device.Channels.Select(c => c.ChannelIndex));
            Assert.Equal("Out 3", device.Channels[1].Name);
        }

        [Fact]
        public void RemovingAZonesLastChannelOfADeviceTakesTheDeviceOut()
        {
            ZoneNode zone = new ZoneNode();
            // Built with no sheet or host. AddChannel takes device id, label, unit id, a value not
            // checked here, channel index and channel name.
            zone.Initialize("{ZONE}", "Zone");
            zone.AddChannel("{DEV-2}", "B", 2, 2, 0, "1");
            // DEV-2 with unit 2 goes in before DEV-1 with unit 1, so the expected order DEV-1,
            // DEV-2 can only come from sorting by unit id.
            zone.AddChannel("{DEV-1}", "A", 1, 2, 1, "2");
            // The size is taken while both rows exist, so the height drop after the removal can be
            // compared.
            SizeF withTwo = zone.Size;

            // Rows follow the unit id order whatever order they came in.
            Assert.Equal(new[] { "{DEV-1}", "{DEV-2}" }, zone.Devices.Select(d => d.DeviceUID));

            // DEV-1 holds only channel 1, so deleting it empties that device and its whole row
            // goes, leaving only DEV-2.
            zone.DelChannel("{DEV-1}", 1);
            Assert.Equal(new[] { "{DEV-2}" }, zone.Devices.Select(d => d.DeviceUID));
            Assert.True(zone.Size.Height < withTwo.Height);
        }

        /// <summary>The mouse over the sheet, as Windows Forms hands it to the view.</summary>
        private static void Mouse(Control view, string handler, MouseButtons button, Point at, int clicks = 1)
        {
            // The handlers are protected on Control, so they are found with NonPublic and invoked
            // by reflection; the call dispatches virtually, so the view's override runs. The point
            // is in view coordinates and the wheel delta is 0.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { new MouseEventArgs(button, clicks, at.X, at.Y, 0) });
        }

        private static void SetMode(ViewManager viewManager, DesignerDrawView view, string mode)
        {
            // The key names the sheet by unique id, and the single value row carries the mode
            // string; the test fails if SetSheetMode returns false.
            Assert.True(viewManager.SetSheetMode(
                new Dictionary<string, object> { { "sheet_uniq_id", view.UniqueID } },
                new List<Dictionary<string, object>> { new Dictionary<string, object> { { "sheet_mode", mode } } }));
        }

        [Fact]
        public void LineDrawnWithTheLineToolIsALineOfTheSheetsDocument()
        {
            ViewManager viewManager = Start(out DesignerHost host);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            SetMode(viewManager, project, "drawing_line");
            Assert.Equal("drawing_line", project.Mode);

            // The points are in view coordinates. The expected corners pass through
            // ConvertViewToDoc and FindPoint, so the test holds whatever adjustment FindPoint
            // makes.
            Point from = new Point(40, 50), to = new Point(200, 130);
            Mouse(project, "OnMouseDown", MouseButtons.Left, from);
            // The move to (120, 90) is only part of the drag; the line's corners are the down and
            // up points alone.
            Mouse(project, "OnMouseMove", MouseButtons.Left, new Point(120, 90));
            Mouse(project, "OnMouseMove", MouseButtons.Left, to);
            Mouse(project, "OnMouseUp", MouseButtons.Left, to);

            Line line = project.Document.OfType<Line>().Single();
            Assert.Equal(new[] { project.FindPoint(project.ConvertViewToDoc(from)), project.FindPoint(project.ConvertViewToDoc(to)) },
                line.CopyPointsArray());
            // The finished line is expected as the primary selection.
            Assert.Same(line, project.Selection.Primary);
            // The preview stroke is gone and the sheet stays in line mode for the next line.
            Assert.Empty(project.Layers.Default.OfType<GoStroke>());
            Assert.Equal("drawing_line", project.Mode);

            // Undo takes the line off the sheet again.
            project.Undo();
            // One Undo removes the whole line, including its creation from the drag.
            Assert.Empty(project.Document.OfType<Line>());
        }

        [Fact]
        public void PolygonNeedsThreeCornersAndEscapeEndsTheMode()
        {
            ViewManager viewManager = Start(out DesignerHost host);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            SetMode(viewManager, project, "drawing_polygon");

            // Two corners and a double click: no polygon.
            Mouse(project, "OnMouseDown", MouseButtons.Left, new Point(40, 40));
            Mouse(project, "OnMouseUp", MouseButtons.Left, new Point(40, 40));
            // A click count of 2 is a double click, which ends the shape; with only two corners
            // placed, no polygon may result.
            Mouse(project, "OnMouseDown", MouseButtons.Left, new Point(160, 40), 2);
            Mouse(project, "OnMouseUp", MouseButtons.Left, new Point(160, 40), 2);
            Assert.Empty(project.Document.OfType<Polygon>());

            Point[] corners = { new Point(40, 40), new Point(160, 40), new Point(100, 140) };
            // Two single clicks and a double click on the third corner close a three-corner
            // polygon, each corner converted as the line's were.
            foreach (Point p in corners.Take(2))
            {
                Mouse(project, "OnMouseDown", MouseButtons.Left, p);
                Mouse(project, "OnMouseUp", MouseButtons.Left, p);
            }
            Mouse(project, "OnMouseDown", MouseButtons.Left, corners[2], 2);
            Mouse(project, "OnMouseUp", MouseButtons.Left, corners[2], 2);
            Polygon polygon = project.Document.OfType<Polygon>().Single();
            Assert.Equal(corners.Select(p => project.FindPoint(project.ConvertViewToDoc(p))), polygon.CopyPointsArray());

            // Escape is sent through the protected OnKeyDown, as a real key press would reach the
            // view, and must return the sheet to selecting.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(project, new object[] { new KeyEventArgs(Keys.Escape) });
            Assert.Equal("selecting", project.Mode);
        }
        /// <summary>A line drawn with the line tool; it is left selected.</summary>
        private static Line DrawLine(ViewManager viewManager, ProjectDrawView project)
        {
            // Single fails if the document already holds a line, so each caller starts from a
            // sheet without one.
            SetMode(viewManager, project, "drawing_line");
            Mouse(project, "OnMouseDown", MouseButtons.Left, new Point(40, 50));
            Mouse(project, "OnMouseMove", MouseButtons.Left, new Point(200, 130));
            Mouse(project, "OnMouseUp", MouseButtons.Left, new Point(200, 130));
            return project.Document.OfType<Line>().Single();
        }

        private static bool SetLineInfo(ViewManager viewManager, ProjectDrawView project, Line line, string cmd, string name, object value)
        {
            // cmd selects the property command, and the single value row holds one name and value
            // pair, passed as text in these tests.
            return viewManager.SetObjectInfo(cmd,
                new Dictionary<string, object> { { "sheet_uniq_id", project.UniqueID }, { "object_uniq_id", line.UniqueID } },
                new List<Dictionary<string, object>> { new Dictionary<string, object> { { name, value } } });
        }

        [Fact]
        public void LineTakesBackTheFractionalLocationItReported()
        {
            ViewManager viewManager = Start(out DesignerHost host);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            Line line = DrawLine(viewManager, project);

            // The host's property panel sends the x the line reported (a float), moved by 10.5.
            float x = line.Location.X + 10.5f;
            Assert.True(SetLineInfo(viewManager, project, line, "designer_object_location", "x", x.ToString()));
            Assert.Equal(x, line.Location.X);
        }

        [Fact]
        public void UndoOfALineWidthChangePutsTheOldWidthBack()
        {
            ViewManager viewManager = Start(out DesignerHost host);
            ProjectDrawView project = host.Frame.Sheets.OfType<ProjectDrawView>().Single();
            Line line = DrawLine(viewManager, project);
            // The current width is read first, so the test does not rely on the default; undo must
            // restore exactly this value and redo must reapply it plus 4.
            float width = line.LineWidth;

            Assert.True(SetLineInfo(viewManager, project, line, "designer_object_border_width", "object_border_width", (width + 4).ToString()));
            Assert.Equal(width + 4, line.LineWidth);
            project.Undo();
            Assert.Equal(width, line.LineWidth);
            project.Redo();
            Assert.Equal(width + 4, line.LineWidth);
        }
    }
}
