/*
 * Draws one device inside a zone as a group: a background rectangle, a name label placed to its
 * left, and a row of ZoneChannel children placed by channel index. The channel list is rebuilt
 * from the group's children on every call to Channels, so adding, finding and removing channels
 * all scan the current children. LayoutChildren sizes the channel cells from the background and
 * ChannelNumMax, then grows the background when the cells need more room. The label reads as the
 * unit ID in two hex digits followed by the device label, and it is rebuilt whenever either one
 * changes. Moves are forwarded to the enclosing zone, and DeviceSort orders devices by a
 * LabelMaker string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Designer.UI;
using Designer.Common;

using Northwoods.Go;

namespace Designer.Diagram
{
    internal class ZoneDevice : GoGroup
    {
        /// <summary>
        /// Padding of half a grid cell between the background edge and the channel row.
        /// </summary>
        public static readonly int CHANNEL_MAEGIN = (int)DNVAL.SHEET_GRID_SIZE.Width / 2;
        private string	m_devUID = string.Empty;
        private string	m_devLabel = string.Empty;

        private DesignerRectangle m_background;
        private DesignerText m_name;
        private int m_unitID;

        /// <summary>
        /// Number of channel slots the background is divided into; LayoutChildren divides by it.
        /// </summary>
        private int m_chNumMax;

        // Get Only
        public string DeviceUID
        {
            get
            {
                return this.m_devUID;
            }
        }

        // Get Only
        public string DeviceLabel
        {
            get
            {
                return this.m_devLabel;
            }
        }

        // Get Only
        public int UnitID
        {
            get
            {
                return m_unitID;
            }
        }

        public int ChannelNumMax
        {
            get
            {
                return m_chNumMax;
            }

            set
            {
                m_chNumMax = value;
            }
        }

        public List<ZoneChannel> Channels
        {
            get
            {
                // A new list is built and sorted on every call, so callers that edit it do not
                // change the group. Children with indices 3, 0 and 1 come back as 0, 1, 3.
                List<ZoneChannel> outList = new List<ZoneChannel>();

                foreach (GoObject obj in this)
                {
                    ZoneChannel ch = obj as ZoneChannel;

                    if (ch != null)
                    {
                        outList.Add(ch);
                    }
                }

                outList.Sort(new ChannelSort());

                return outList;
            }
        }

        public ZoneNode Zone
        {
            get
            {
                return Parent as ZoneNode;
            }
        }
        /// <summary>
        /// Reports only the background's bounds, so the name drawn to the left of the background is
        /// not included.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                return m_background.Bounds;
            }

            set
            {
                base.Bounds = value;
            }
        }
        public virtual DesignerRectangle Background
        {
            get
            {
                return m_background;
            }
        }

        public ZoneDevice()
        {

        }

        /// <summary>
        /// Sets the identity fields and creates the background and name; it always returns true and
        /// must run before layout or label changes.
        /// </summary>
        public bool Initialize(string devUID, string devLabel, int unitID, int chNumMax)
        {
            m_devUID = devUID;
            m_devLabel = devLabel;
            m_unitID = unitID;
            m_chNumMax = chNumMax;

            Selectable = true;
            Editable = false;

            Movable = true;
            Resizable = false;
            Reshapable = false;

            Copyable = false;

            m_background = new DesignerRectangle();
            m_background.Selectable = false;
            m_background.Movable = false;
            m_background.Resizable = false;
            m_background.Reshapable = false;
            m_background.Deletable = false;
            m_background.Copyable = false;
            m_background.BrushColor = Color.FromArgb(255, 133, 153, 148);
            m_background.PenColor = Color.FromArgb(255, 89, 104, 100);
            Add(m_background);

            m_name = new DesignerText();
            m_name.Selectable = false;
            m_name.Editable = false;
            m_name.Movable = false;
            m_name.Resizable = false;
            m_name.Reshapable = false;
            m_name.Deletable = false;
            m_name.Copyable = false;

            // The unit ID is formatted as two uppercase hex digits: unit 10 with label "Amp" reads
            // "0A Amp".
            string unitLabel = string.Format("{0} {1}", unitID.ToString("X2"), devLabel);

            m_name.Text = unitLabel;
            m_name.TextColor = Color.White;
            m_name.FontSize = 12.0f;

            Font pixelFont = null;
            FontConvertion.ConvertUnitPt2Pix(m_name.Font, out pixelFont);
            m_name.Font = pixelFont;

            Add(m_name);

            return true;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (m_background == null || m_name == null) { return; }

            // Cells start one margin inside the background's top-left corner.
            float x = m_background.Bounds.X + CHANNEL_MAEGIN;
            float y = m_background.Bounds.Y + CHANNEL_MAEGIN;

            // Each cell takes an equal share of the inner width, but is never smaller than the
            // channel minimum. Example: a 200 by 40 background, margin 5, 4 slots and minimum 30
            // give w = max(190/4, 30) = 47.5 and h = max(30, 30) = 30.
            float w = Math.Max((m_background.Bounds.Width - (CHANNEL_MAEGIN * 2)) / m_chNumMax, ZoneChannel.CHANNEL_MIN_WITDH_LENGTH);
            float h = Math.Max(m_background.Bounds.Height - (CHANNEL_MAEGIN * 2), ZoneChannel.CHANNEL_MIN_HEIGHT_LENGTH);

            // The total width the cells need; with the numbers above it is 47.5 * 4 + 10 = 200, so
            // the background does not grow.
            float chWidTotal = w * m_chNumMax + (CHANNEL_MAEGIN * 2);
            float chHeiTotal = h + (CHANNEL_MAEGIN * 2);
            
            foreach (ZoneChannel ch in this.Channels)
            {
                // Placement uses ChannelIndex, not the position in the list, so a missing index
                // leaves an empty slot. In the example, index 2 starts at x + 95.
                float chX = x + ch.ChannelIndex * w;

                ch.Bounds = new RectangleF(chX, y, w, h);
            }

            // The background only ever grows here; it is never shrunk back.
            if (m_background.Width < chWidTotal)
            {
                m_background.Width = chWidTotal;
            }

            if (m_background.Height < chHeiTotal)
            {
                m_background.Height = chHeiTotal;
            }

            if (m_name != null)
            {
                // Vertically centres the name on the background, with its right edge 15 units to
                // the left of the background.
                m_name.Top = m_background.Bounds.Y + m_background.Bounds.Height / 2f - m_name.Height / 2f;
                m_name.Right = m_background.Bounds.X - 15f;
            }
        }

        /// <summary>
        /// Linear scan over a freshly built channel list.
        /// </summary>
        public bool ContainsChannel(int chIndex)
        {
            foreach (ZoneChannel ch in this.Channels)
            {
                if (ch.ChannelIndex == chIndex) { return true; }
            }

            return false;
        }

        public ZoneChannel GetChannel(int chIndex)
        {
            foreach (ZoneChannel ch in this.Channels)
            {
                if (ch.ChannelIndex == chIndex) { return ch; }
            }

            return null;
        }

        public bool AddChannel(int chIndex, string name)
        {
            // When the index already exists, nothing changes and the method still returns true;
            // the existing channel keeps its name.
            if (ContainsChannel(chIndex)) { return true; }

            ZoneChannel ch = new ZoneChannel();
            ch.Initialize(chIndex, name);
            this.Add(ch);

            // Lays the group out again so the new channel gets its cell bounds.
            this.LayoutChildren(null);

            return true;
        }

        public bool DelChannel(int chIndex)
        {
            // Removing an absent index counts as success.
            if (!ContainsChannel(chIndex)) { return true; }

            ZoneChannel ch = this.GetChannel(chIndex);

            if (ch == null) { return false; }

            // LayoutChildren is not called here, so the background keeps its current size.
            Remove(ch);

            return true;
        }

        public bool SetDeviceUnitID(int unitID)
        {
            bool result = true;

            // Stores the new ID and rebuilds the label in the same format Initialize uses; it
            // always returns true.
            m_unitID = unitID;

            string unitLabel = string.Format("{0} {1}", m_unitID.ToString("X2"), m_devLabel);
            m_name.Text = unitLabel;

            return result;
        }

        public bool SetDeviceLabel(string label)
        {
            bool result = true;

            // Stores the new label and rebuilds the name text with the current unit ID; it always
            // returns true.
            m_devLabel = label;

            string unitLabel = string.Format("{0} {1}", m_unitID.ToString("X2"), m_devLabel);
            m_name.Text = unitLabel;

            return result;
        }

        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            TuningDrawView sheetView = view as TuningDrawView;

            DesignerContextMenu ctxMenu = new DesignerContextMenu(view);
            // Tag carries this device along with the menu; the items and handlers match those of
            // ZoneChannel.
            ctxMenu.Tag = this;

            ToolStripMenuItem openOutPortEditMenuItem = new ToolStripMenuItem("Open Link Group Editor", null, new System.EventHandler(sheetView.OnClickOpenEditor));
            openOutPortEditMenuItem.Enabled = true;
            ctxMenu.Items.Add(openOutPortEditMenuItem);

            ToolStripMenuItem openDeviceSheetMenuItem = new ToolStripMenuItem("Open Device Sheet", null, new System.EventHandler(sheetView.OnClickDeviceSheet));
            openDeviceSheetMenuItem.Enabled = true;
            ctxMenu.Items.Add(openDeviceSheetMenuItem);

            ToolStripMenuItem indentifyMenuItem = new ToolStripMenuItem("Identify", null, new System.EventHandler(sheetView.OnClickIdentify));
            indentifyMenuItem.Enabled = true;
            ctxMenu.Items.Add(indentifyMenuItem);

            ctxMenu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("Delete", null, new System.EventHandler(sheetView.OnClickDelete));
            deleteMenuItem.Enabled = true;
            ctxMenu.Items.Add(deleteMenuItem);

            ctxMenu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem bringToFrontMenuItem = new ToolStripMenuItem("Bring to Front");
            bringToFrontMenuItem.Enabled = false;
            ctxMenu.Items.Add(bringToFrontMenuItem);

            ToolStripMenuItem sendToBackMenuItem = new ToolStripMenuItem("Send to Back");
            sendToBackMenuItem.Enabled = false;
            ctxMenu.Items.Add(sendToBackMenuItem);

            return ctxMenu;
        }

        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            // Offsets the target by the device's position within the zone and moves the zone
            // instead, as in ZoneChannel.DoMove.
            float offsetX = Location.X - Zone.Location.X;
            float offsetY = Location.Y - Zone.Location.Y;
         
            newLoc.X -= offsetX;
            newLoc.Y -= offsetY;

            Zone.DoMove(view, origLoc, newLoc);
        }
    }

    internal class DeviceSort : IComparer<ZoneDevice>
    {
        public int Compare(ZoneDevice x, ZoneDevice y)
        {
            // Passes UnitID as a decimal string, not the "X2" hex used in the on-screen name, and
            // the labels are compared as strings, not by number.
            string xText = LabelMaker.DeviceSheetLabel(x.UnitID.ToString(), x.DeviceLabel);
            string yText = LabelMaker.DeviceSheetLabel(y.UnitID.ToString(), y.DeviceLabel);
    
            return xText.CompareTo(yText);
        }
    }
}
