/*
 * Drives the device diagram's mouse handling without the main window. The constructor builds a
 * LocalDatabase with a sequence manager and a status label, a device, and a DiagramPanel docked in
 * a 900×600 form. It then places two PEQ nodes and clears the selection. Each test sends presses,
 * moves, releases and wheel turns through the Mouse helper in document coordinates, and Pump lets
 * queued window messages run before the asserts read selection, location, size, scale or scroll
 * position. Drag splits each move into four steps so the view sees moves between the press and the
 * release.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Designer.Core;
using Designer.Memory;
using Designer.Sequence;
using Designer.UI;
using Designer.Widget;
using Northwoods.Go;
using Xunit;

namespace Designer.Tests
{
    /// <summary>
    /// The device diagram's mouse jobs as a person does them: a DiagramPanel for a device of the
    /// LocalDatabase, shown in a form, with two PEQ components placed through EditAdd; the mouse
    /// goes in through the view's own OnMouseDown/OnMouseMove/OnMouseUp/OnMouseWheel.
    /// </summary>
    public class ViewJobTests : TestHost
    {
        private readonly Form m_form;
        private readonly DiagramView m_view;
        private readonly DiagramNode m_a;
        private readonly DiagramNode m_b;

        public ViewJobTests()
        {
            // The descriptor load is asserted so that a failed load stops the test here, not later
            // during placement.
            Assert.True(PartADescriptors.Load());
            // This database is wired to no host; a host left connected by a start test would
            // answer another program's sequences, never these.
            ConnecterInterface.setInstance(null);
            LocalDatabase local = new LocalDatabase(null, 0);
            local.Controllers.AddInfo(new SequenceManager(local));
            // The main window hands its status label to the database too (the tools write to it).
            local.Controllers.Add(new StatusLabel());
            Device device = new Device(local, Guid.NewGuid(), "MRX-M1", "Hall", 1, 0);
            local.Devices.AddInfo(device);

            DiagramPanel panel = new DiagramPanel(device);
            panel.Dock = DockStyle.Fill;
            m_form = new Form { ClientSize = new Size(900, 600) };
            m_form.Controls.Add(panel);
            // Showing the form gives the view a window handle and its real size, which
            // DrawToBitmap and the doc-to-view conversions use.
            m_form.Show();
            m_view = panel.View;

            m_a = PlacePeq(m_view, new PointF(200, 200));
            m_b = PlacePeq(m_view, new PointF(500, 200));
            // The selection is cleared so each test starts with nothing selected, whatever the
            // placement left selected.
            m_view.Selection.Clear();
            Pump();
        }

        public override void Dispose()
        {
            // Disposing the form also disposes the panel and view it contains.
            m_form.Dispose();
        }

        private static void Pump()
        {
            // DoEvents runs pending messages such as paints and timer ticks, and the short sleep
            // yields the thread before the next step.
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(5);
        }

        // A press, a drag in steps and a release, all in document coordinates.
        private void Drag(PointF from, PointF to)
        {
            Mouse(m_view, "OnMouseDown", from);
            // Worked example: a drag from (0,0) to (100,40) moves through (25,10), (50,20),
            // (75,30) and (100,40), so the last move lands on the release point.
            for (int i = 1; i <= 4; i++)
            {
                Mouse(m_view, "OnMouseMove", new PointF(from.X + (to.X - from.X) * i / 4, from.Y + (to.Y - from.Y) * i / 4));
            }
            Mouse(m_view, "OnMouseUp", to);
            Pump();
        }

        private void Click(PointF at)
        {
            Mouse(m_view, "OnMouseDown", at);
            Mouse(m_view, "OnMouseUp", at);
            Pump();
        }

        private static PointF Inside(GoObject node)
        {
            return new PointF(node.Left + node.Width / 2, node.Top + node.Height / 2);
        }

        private int ViewWidth(GoObject obj)
        {
            // This is the width in view pixels, so it grows with DocScale: a node 100 units wide
            // at scale 1.25 gives about 125, rounded to whole pixels.
            return m_view.ConvertDocToView(new PointF(obj.Right, obj.Top)).X - m_view.ConvertDocToView(obj.Position).X;
        }

        [Fact]
        public void ViewPaintsItsNodes()
        {
            using (Bitmap bmp = new Bitmap(m_view.Width, m_view.Height))
            {
                m_view.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                // The node's area against the same area of empty sheet below it.
                Point tl = m_view.ConvertDocToView(m_a.Position);
                Point br = m_view.ConvertDocToView(new PointF(m_a.Right, m_a.Bottom));
                // The compared area is shifted down by the node's height plus 40 pixels, so it
                // lies wholly below the node.
                int below = br.Y - tl.Y + 40;
                int differ = 0;
                for (int x = tl.X; x < br.X; x++)
                {
                    for (int y = tl.Y; y < br.Y; y++)
                    {
                        if (bmp.GetPixel(x, y) != bmp.GetPixel(x, y + below)) differ++;
                    }
                }
                // The test passes when more than a tenth of the area differs: for a 60×40 node
                // that is more than 240 pixels.
                Assert.True(differ > (br.X - tl.X) * (br.Y - tl.Y) / 10, "node pixels unlike the empty sheet: " + differ);
            }
        }

        [Fact]
        public void ClickSelectsTheNodeUnderTheMouse()
        {
            Click(Inside(m_a));
            Assert.Same(m_a, m_view.Selection.Primary);
            Assert.Equal(1, m_view.Selection.Count);

            Click(new PointF(100, 500));
            Assert.True(m_view.Selection.IsEmpty);
        }

        [Fact]
        public void RubberBandSelectsTheNodesItEncloses()
        {
            RectangleF both = RectangleF.Union(m_a.Bounds, m_b.Bounds);
            // The band starts and ends 20 units outside the union of both nodes' bounds, so it
            // encloses both completely.
            Drag(new PointF(both.Left - 20, both.Top - 20), new PointF(both.Right + 20, both.Bottom + 20));
            Assert.Equal(2, m_view.Selection.Count);
            Assert.True(m_view.Selection.Contains(m_a) && m_view.Selection.Contains(m_b));
        }

        [Fact]
        public void DraggingANodeMovesIt()
        {
            PointF before = m_a.Location;
            SizeF step = m_view.GridCellSize;
            PointF grip = Inside(m_a);
            // The offsets are whole grid cells, so the expected location is exact with or without
            // grid snapping: with a 10×10 grid the node moves by (40, 20).
            Drag(grip, new PointF(grip.X + step.Width * 4, grip.Y + step.Height * 2));
            Assert.Equal(new PointF(before.X + step.Width * 4, before.Y + step.Height * 2), m_a.Location);
            // The stored location is an integer Point, so truncation gives the expected value:
            // (240.0, 220.0) becomes (240, 220).
            Assert.Equal(Point.Truncate(m_a.Location), m_a.Info.Location);
        }

        [Fact]
        public void DraggingAResizeHandleResizesTheNode()
        {
            Click(Inside(m_a));
            // The node's body (its icon) carries the handles.
            GoObject body = m_a.Icon;
            SizeF before = body.Size;
            SizeF step = m_view.GridCellSize;
            // The drag starts on the body's bottom-right corner, where the selected node is
            // expected to show its resize handle.
            PointF corner = new PointF(body.Right, body.Bottom);
            Drag(corner, new PointF(corner.X + step.Width * 4, corner.Y + step.Height * 2));
            Assert.Equal(new SizeF(before.Width + step.Width * 4, before.Height + step.Height * 2), body.Size);
        }

        [Fact]
        public void DrawingFromAnOutputToAnInputMakesAWire()
        {
            GoObject from = m_a.GetRightPort(0);
            GoObject to = m_b.GetLeftPort(0);
            Drag(from.Center, to.Center);
            DiagramLink link = Assert.Single(m_view.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            Assert.Same(from, link.FromPort);
            Assert.Same(to, link.ToPort);

            // A click on the wire selects the wire as a whole.
            Click(new PointF(100, 500));
            // Both nodes were placed at y 200, so the midpoint of the two port centres, at the
            // output port's Y, lies on the wire.
            Click(new PointF((from.Center.X + to.Center.X) / 2, from.Center.Y));
            Assert.Same(link, m_view.Selection.Primary);
        }

        [Fact]
        public void ZoomInAndOutChangeTheScale()
        {
            float scale = m_view.DocScale;
            int width = ViewWidth(m_a);
            // ZoomIn returns the new scale, one 0.25 step: 1.0 becomes 1.25, and the node's view
            // width grows by about 25%, within a 20–30% range that allows for pixel rounding.
            Assert.Equal(scale + 0.25f, m_view.ZoomIn());
            Assert.Equal(scale + 0.25f, m_view.DocScale);
            Assert.InRange(ViewWidth(m_a), width * 1.2, width * 1.3);
            m_view.ZoomOut();
            Assert.Equal(scale, m_view.DocScale);
        }

        [Fact]
        public void MouseWheelAndScrollBarScrollTheDocument()
        {
            PointF before = m_view.DocPosition;
            // A wheel delta of -120 is one notch toward the user, which scrolls the document down:
            // Y grows and X stays the same.
            Mouse(m_view, "OnMouseWheel", Inside(m_a), MouseButtons.None, -120);
            Assert.True(m_view.DocPosition.Y > before.Y);
            Assert.Equal(before.X, m_view.DocPosition.X);

            // The thumb of the horizontal scroll bar dragged 100 to the right.
            HScrollBar bar = m_view.Controls.OfType<HScrollBar>().Single();
            PointF wheeled = m_view.DocPosition;
            // OnScroll is protected, so reflection raises the scroll as a thumb drag would; a
            // ThumbTrack from Value to Value+100 must move DocPosition.X by exactly 100.
            typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, bar.Value, bar.Value + 100) });
            Assert.Equal(new PointF(wheeled.X + 100, wheeled.Y), m_view.DocPosition);
        }
    }
}
