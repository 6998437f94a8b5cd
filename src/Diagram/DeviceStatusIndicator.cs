/*
 * Draws a small non-selectable ellipse whose fill colour shows one of three device states, with an
 * alert flag whose single fill overrides the state colour. SetStatus both repaints and records the
 * state, and the Alerted setter calls it again with the stored state so that toggling the flag
 * repaints at once.
 */
using Northwoods.Go;
using System;
using System.Drawing;

namespace Designer.Diagram
{
	[Serializable]
	class DeviceStatusIndicator : GoEllipse
	{
		public enum STATUS
		{
			LOST,
			OFFLINE,
			ONLINE
		}

		private STATUS		m_status;
		private bool		m_alerted;

		public STATUS Status
		{
			get
			{
				return m_status;
			}
		}

		public bool Alerted
		{
			get
			{
				return m_alerted;
			}
			set
			{
				m_alerted = value;
				// Reapplies the stored state so the fill follows the new flag; clearing Alerted
				// while the state is ONLINE brings back the ONLINE colour.
				SetStatus(m_status);
			}
		}

		public DeviceStatusIndicator()
		{
			SetStatus(STATUS.LOST);
			base.PenWidth = 1;
			base.PenColor = Color.FromArgb(0x04, 0x00, 0x00);
			base.Size = DNVAL.SHEET_GRID_SIZE;
			base.Selectable = false;
		}

		public override string GetCursorName(GoView view)
		{
			return "Default";
		}

		public bool SetStatus(STATUS status)
		{
			bool ret = true;

			// While alerted, the state is still accepted and stored; only its colour is hidden.
			if (m_alerted)
			{
                base.BrushColor = Color.FromArgb(0xff, 0x00, 0x00);
                base.BrushForeColor = Color.FromArgb(0xff, 0x00, 0x00);
                base.BrushMidColor = Color.FromArgb(0xff, 0x00, 0x00);
			}
			else
			{
				switch (status)
				{
				case STATUS.LOST:
                    base.BrushColor = Color.FromArgb(0x32, 0x33, 0x33);
                    base.BrushForeColor = Color.FromArgb(0x32, 0x33, 0x33);
                    base.BrushMidColor = Color.FromArgb(0x32, 0x33, 0x33);
					break;
				case STATUS.OFFLINE:
					base.BrushColor = Color.FromArgb(0x56, 0xC9, 0x34);
					base.BrushForeColor = Color.FromArgb(0x56, 0xC9, 0x34);
                    base.BrushMidColor = Color.FromArgb(0x56, 0xC9, 0x34);
					break;
				case STATUS.ONLINE:
					base.BrushColor = Color.FromArgb(0x29, 0xAB, 0xE2);
					base.BrushForeColor = Color.FromArgb(0x29, 0xAB, 0xE2);
                    base.BrushMidColor = Color.FromArgb(0x29, 0xAB, 0xE2);
					break;
				// Reached only by a value cast from outside the three members; the stored state is
				// kept and false is returned.
				default:
					ret = false;
					break;
				}
			}

			if (ret)
			{
				m_status = status;
			}

			return ret;
		}
	}
}
