using System;
using System.Collections.Generic;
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
    public class ViewJobTests : IDisposable
    {
        private const string PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        private readonly Form m_form;
        private readonly DiagramView m_view;
        private readonly DiagramNode m_a;
        private readonly DiagramNode m_b;
        private readonly SequenceManager m_manager;

        public ViewJobTests()
        {
            Assert.True(PartADescriptors.Load());
            // This database is wired to no host; a host left connected by a start test would
            // answer another program's sequences, never these.
            ConnecterInterface.setInstance(null);
            LocalDatabase local = new LocalDatabase(null, 0);
            m_manager = new SequenceManager(local);
            local.Controllers.AddInfo(m_manager);
            // The main window hands its status label to the database too (the tools write to it).
            local.Controllers.Add(new StatusLabel());
            Device device = new Device(local, Guid.NewGuid(), "MRX-M1", "Hall", 1, 0);
            local.Devices.AddInfo(device);

            DiagramPanel panel = new DiagramPanel(device);
            panel.Dock = DockStyle.Fill;
            m_form = new Form { ClientSize = new Size(900, 600) };
            m_form.Controls.Add(panel);
            m_form.Show();
            m_view = panel.View;

            m_a = Place(device, new PointF(200, 200));
            m_b = Place(device, new PointF(500, 200));
            m_view.Selection.Clear();
            Pump();
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        private DiagramNode Place(Device device, PointF location)
        {
            Category peq = GlobalDatabaseInstance.instance().GetCategory(PEQ);
            DiagramNode node = new DiagramNode(Guid.NewGuid(), 0, peq, peq.Components[0], device.ID, "PEQ", m_view.GridCellSize);
            int no = 0;
            m_view.DiagramDoc.GetNextComponentNo(ref no);
            node.No = no;
            node.Location = location;
            var entry = new Dictionary<string, object> { { "object", node }, { "list", new List<object>() } };
            Assert.True(m_view.EditAdd(new List<object> { entry }, false));
            DateTime end = DateTime.Now.AddSeconds(10);
            while ((!m_view.Document.Contains(node) || m_manager.IsExecuting()) && DateTime.Now < end)
            {
                Pump();
            }
            Assert.True(m_view.Document.Contains(node));
            return node;
        }

        private static void Pump()
        {
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(5);
        }

        private void Raise(string handler, MouseButtons button, PointF doc, int delta = 0)
        {
            Point p = m_view.ConvertDocToView(doc);
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { new MouseEventArgs(button, handler == "OnMouseMove" ? 0 : 1, p.X, p.Y, delta) });
        }

        // A press, a drag in steps and a release, all in document coordinates.
        private void Drag(PointF from, PointF to)
        {
            Raise("OnMouseDown", MouseButtons.Left, from);
            for (int i = 1; i <= 4; i++)
            {
                Raise("OnMouseMove", MouseButtons.Left, new PointF(from.X + (to.X - from.X) * i / 4, from.Y + (to.Y - from.Y) * i / 4));
            }
            Raise("OnMouseUp", MouseButtons.Left, to);
            Pump();
        }

        private void Click(PointF at)
        {
            Raise("OnMouseDown", MouseButtons.Left, at);
            Raise("OnMouseUp", MouseButtons.Left, at);
            Pump();
        }

        private static PointF Inside(GoObject node)
        {
            return new PointF(node.Left + node.Width / 2, node.Top + node.Height / 2);
        }

        private int ViewWidth(GoObject obj)
        {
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
                int below = br.Y - tl.Y + 40;
                int differ = 0;
                for (int x = tl.X; x < br.X; x++)
                {
                    for (int y = tl.Y; y < br.Y; y++)
                    {
                        if (bmp.GetPixel(x, y) != bmp.GetPixel(x, y + below)) differ++;
                    }
                }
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
            Drag(grip, new PointF(grip.X + step.Width * 4, grip.Y + step.Height * 2));
            Assert.Equal(new PointF(before.X + step.Width * 4, before.Y + step.Height * 2), m_a.Location);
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
            PointF corner = new PointF(body.Right, body.Bottom);
            Drag(corner, new PointF(corner.X + step.Width * 4, corner.Y + step.Height * 2));
            Assert.Equal(new SizeF(before.Width + step.Width * 4, before.Height + step.Height * 2), body.Size);
        }

        [Fact]
        public void DrawingFromAnOutputToAnInputMakesAWire()
        {
            GoObject from = (GoObject)m_a.GetRightPort(0);
            GoObject to = (GoObject)m_b.GetLeftPort(0);
            Drag(from.Center, to.Center);
            DiagramLink link = Assert.Single(m_view.DiagramDoc.GetTypeMatchObjects<DiagramLink>());
            Assert.Same(from, link.FromPort);
            Assert.Same(to, link.ToPort);

            // A click on the wire selects the wire as a whole.
            Click(new PointF(100, 500));
            Click(new PointF((from.Center.X + to.Center.X) / 2, from.Center.Y));
            Assert.Same(link, m_view.Selection.Primary);
        }

        [Fact]
        public void ZoomInAndOutChangeTheScale()
        {
            float scale = m_view.DocScale;
            int width = ViewWidth(m_a);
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
            Raise("OnMouseWheel", MouseButtons.None, Inside(m_a), -120);
            Assert.True(m_view.DocPosition.Y > before.Y);
            Assert.Equal(before.X, m_view.DocPosition.X);

            // The thumb of the horizontal scroll bar dragged 100 to the right.
            HScrollBar bar = m_view.Controls.OfType<HScrollBar>().Single();
            PointF wheeled = m_view.DocPosition;
            typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, bar.Value, bar.Value + 100) });
            Assert.Equal(new PointF(wheeled.X + 100, wheeled.Y), m_view.DocPosition);
        }
    }
}
