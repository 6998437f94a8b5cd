/*
 * Groups a status text label that is shown only while the status is OFFLINE and hidden for LOST
 * and ONLINE. The constructor builds the label with a bold 12-point font converted to pixel units,
 * adds it to the group and starts in LOST. LayoutChildren keeps the label centred at the group's
 * top edge whenever a child changes. SetFont lets callers replace the label font later.
 */
using System;
using Northwoods.Go;
using Designer.Common;
using System.Drawing;

namespace Designer.Diagram
{
	[Serializable]
	public class DeviceStatusRectangle : GoGroup
	{
		public enum STATUS
		{
			LOST,
			OFFLINE,
			ONLINE
		}

        private DesignerText m_statusLabel;

        public DeviceStatusRectangle()
        {
            m_statusLabel = new DesignerText();
            if (m_statusLabel != null)
            {
                m_statusLabel.Selectable = false;
                m_statusLabel.Editable = false;
                m_statusLabel.Text = "Offline";
                m_statusLabel.TextColor = System.Drawing.Color.Black;
                m_statusLabel.Visible = false;
                Font spread;
                FontConvertion.ConvertUnitPt2Pix(new Font("Noto Sans", 12, FontStyle.Bold, GraphicsUnit.Point), out spread);
                m_statusLabel.Font = spread;
                m_statusLabel.Bold = true;
                Add(m_statusLabel);
            }

            SetStatus(STATUS.LOST);
            base.Selectable = false;
		}

        public override void LayoutChildren(GoObject childchanged)
        {
            // Base layout runs first so the label is placed against the group's settled bounds,
            // with an offset of 4 units down from the top edge.
            base.LayoutChildren(childchanged);

            if (m_statusLabel != null)
            {
                m_statusLabel.SetSpotLocation(GoObject.TopCenter, this, GoObject.TopCenter, new SizeF(0, 4));
            }
        }

        public bool SetStatus(STATUS status)
		{
            if (m_statusLabel == null)
            {
                return false;
            }

            bool ret = true;

			switch (status)
			{
			case STATUS.LOST:
                m_statusLabel.Visible = false;
				break;
			case STATUS.OFFLINE:
                m_statusLabel.Visible = true;
				break;
			case STATUS.ONLINE:
                m_statusLabel.Visible = false;
				break;
			default:
				ret = false;
				break;
			}

			return ret;
		}

        public bool SetFont(Font font)
        {
            bool ret = true;
            if (m_statusLabel != null)
            {
                Font spread;
                FontConvertion.ConvertUnitPt2Pix(font, out spread);
                // PointFont keeps the font in point units, while Font receives the pixel-converted
                // copy, so each is set from the same caller font.
                m_statusLabel.PointFont = font;
                m_statusLabel.Font = spread;
            }
            else 
            {
                ret = false;
            }
            return ret;
        }

    }
}
