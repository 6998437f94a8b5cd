/*
 * Draws a single numbered channel as a cell inside a ZoneDevice, which in turn sits inside a
 * ZoneNode. The cell is a coloured rectangle with the channel name centred on it. Initialize must
 * run before use, since it creates both children; until then LayoutChildren does nothing. The
 * tooltip looks up a port label for this channel through the TuningDrawView. Dragging a channel
 * forwards the move to the enclosing zone. ChannelSort orders channels by index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Designer.Common;
using Designer.UI;

using Northwoods.Go;

namespace Designer.Diagram
{
    internal class ZoneChannel : GoGroup
    {
        /// <summary>
        /// The minimum channel cell is three grid cells each way, so with a 10-unit grid it is 30
        /// by 30.
        /// </summary>
        public static readonly int CHANNEL_MIN_WITDH_LENGTH = (int)DNVAL.SHEET_GRID_SIZE.Width * 3;
        public static readonly int CHANNEL_MIN_HEIGHT_LENGTH = (int)DNVAL.SHEET_GRID_SIZE.Height * 3;

        private DesignerRectangle m_background;
        private DesignerText m_name;

        /// <summary>
        /// Position of the channel in its device; ZoneDevice places the cell at this index times
        /// the cell width.
        /// </summary>
        private int m_chIndex;

        public int ChannelIndex
        {
            get { return m_chIndex; }
        }

        // Get Only
        public string	Name
        {
            get
            {
                return this.m_name.Text;
            }
        }

        // Get Only
        public ZoneDevice Device
        {
            get
            {
                // Null when the channel is not inside a ZoneDevice.
                return Parent as ZoneDevice;
            }
        }

        // Get Only
        public ZoneNode Zone
        {
            get
            {
                if (Device == null) { return null; }

                return Device.Parent as ZoneNode;
            }
        }

        public ZoneChannel()
        {

        }

        public bool Initialize(int chIndex, string name)
        {
            // Stores the index and builds the two children; it always returns true.
            m_chIndex = chIndex;

            Selectable = true;
            Editable = false;

            Movable = true;
            Resizable = false;
            Reshapable = false;

            Copyable = false;

            m_background = new DesignerRectangle();
            m_background.BrushColor = Color.FromArgb(255, 52, 69, 75);
            m_background.PenColor = Color.FromArgb(255, 133, 153, 148);
            m_background.Selectable = false;
            m_background.Editable = false;
            m_background.Movable = false;
            m_background.Resizable = false;
            m_background.Reshapable = false;
            m_background.Copyable = false;
            Add(m_background);

            m_name = new DesignerText();
            m_name.Selectable = false;
            m_name.Editable = false;
            m_name.Movable = false;
            m_name.Resizable = false;
            m_name.Reshapable = false;
            m_name.Deletable = false;
            m_name.Copyable = false;
            // Centred alignment; LayoutChildren also centres the name over the background.
            m_name.Alignment = GoObject.Middle;
            m_name.Text = name;
            m_name.TextColor = Color.White;
            m_name.FontSize = 18.0f;

            Font pixelFont = null;
            // The 18-point size is converted to a pixel-unit font before it is assigned.
            FontConvertion.ConvertUnitPt2Pix(m_name.Font, out pixelFont);
            m_name.Font = pixelFont;

            Add(m_name);

            return true;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (m_background == null || m_name == null) { return; }

            // Bottom minus half the height is the vertical centre: a background at top 0, height
            // 40, with a 20-high name gives Top = 40 - 20 - 10 = 10. The horizontal line does the
            // same with Right and Width.
            m_name.Top = m_background.Bottom - (m_background.Height / 2f) - (m_name.Height / 2f);
            m_name.Left = m_background.Right - (m_background.Width / 2f) - (m_name.Width / 2f);
        }

        public override string GetToolTip(GoView view)
        {
            TuningDrawView tView = view as TuningDrawView;

            if (tView == null)
            {
                return base.GetToolTip(view); 
            }

            // The port lookup needs the parent device's UID, so a channel outside a device gets
            // the default tooltip.
            if (Device == null)
            {
                return base.GetToolTip(view);
            }

            List<Dictionary<string, object>> ports = new List<Dictionary<string, object>>();

            Dictionary<string, object> columns = new Dictionary<string,object>();
            // Identifies the sheet holding the device and the device itself for
            // GetObjectSignalPorts, which fills ports with one dictionary per row.
            columns.Add("sheet_uniq_id", tView.ViewManager.GetSheetUID(Device.DeviceUID));
            columns.Add("object_uniq_id", Device.DeviceUID);
            
            if (!tView.GetObjectSignalPorts(columns, ref ports))
            {
                return base.GetToolTip(view);
            }

            foreach (Dictionary<string, object> row in ports)
            {
                // The first row that lacks either key, or whose index does not parse, ends the
                // search with the default tooltip, even if a later row would match.
                if (!row.ContainsKey("out_port_inedx") || !row.ContainsKey("out_port_label"))
                {
                    return base.GetToolTip(view);
                }

                int portID = 0;

                if (!int.TryParse(row["out_port_inedx"].ToString(), out portID))
                {
                    return base.GetToolTip(view);
                }

                // Returns the label of the first row whose out_port_inedx equals this channel's
                // index.
                if (m_chIndex == portID)
                {
                    return row["out_port_label"].ToString(); 
                }
            }

            return base.GetToolTip(view);
        }

        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            TuningDrawView sheetView = view as TuningDrawView;

            DesignerContextMenu ctxMenu = new DesignerContextMenu(view);
            // Tag carries this channel along with the menu.
            ctxMenu.Tag = this;

            // Click handlers are methods of the TuningDrawView the menu was opened from.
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

            // Bring to Front and Send to Back are shown but disabled, and have no handlers.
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
            // This is the channel's offset from the zone. Subtracting it turns the channel's
            // target location into the zone's: a channel at (120,80) in a zone at (100,50) has
            // offset (20,30), so a drop at (220,180) becomes (200,150) for the zone.
            float offsetX = Location.X - Zone.Location.X;
            float offsetY = Location.Y - Zone.Location.Y;

            newLoc.X -= offsetX;
            newLoc.Y -= offsetY;

            // The zone is moved instead of the channel, so the whole zone moves together.
            Zone.DoMove(view, origLoc, newLoc);
        }
    }

    internal class ChannelSort : IComparer<ZoneChannel>
    {
        /// <summary>
        /// Ascending by ChannelIndex; ZoneDevice.Channels uses it to sort its list.
        /// </summary>
        public int Compare(ZoneChannel x, ZoneChannel y)
        {
            return x.ChannelIndex - y.ChannelIndex;
        }
    }
}
