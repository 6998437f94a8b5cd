/*
 * Label that shows a numeric value with a unit and lets the user change it by dragging vertically,
 * by turning the mouse wheel, or by double-clicking to type into a hidden child text box. Changes
 * are not applied to the label itself. They go to callbacks handed over by Setup, which must run
 * before any input since the handlers call them. Typed values are clamped to the limits the
 * callbacks return before being reported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Widget
{
	class InputLabel : Label
	{
		private Action<float> ValueChanged;
		private Action ValueInc;
		private Action ValueDec;
		private Func<float> ValueMax;
		private Func<float> ValueMin;

		private Boolean m_press = false;
		private Point m_pos = Point.Empty;
		private InputLabelChild m_textBox = null;
		private int m_cutPlace = 0;
		private string m_unit = string.Empty;
		private bool m_disposed;

		public InputLabel()
		{
			// Unparsable text leaves val at 0, which is then clamped like any value: with min 0
			// and max 100, 150 becomes 100 and -5 becomes 0.
			var input = new Action<string>((ValStr) =>
				{
					m_textBox.Visible = false;
					float val = 0;
					float.TryParse(ValStr, out val);

					if (val > this.ValueMax.Invoke())
						val = this.ValueMax.Invoke();
					else if (val < this.ValueMin.Invoke())
						val = this.ValueMin.Invoke();

					this.ValueChanged(val);
				});
			m_textBox = new InputLabelChild(input);
			m_textBox.Visible = false;
			this.Controls.Add(m_textBox);
		}

		protected override void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			if (disposing)
			{
				if (m_textBox != null)
				{
					m_textBox = null;
				}
				//  イベント参照解放
				this.ValueChanged = null;
				this.ValueInc = null;
				this.ValueDec = null;
				this.ValueMax = null;
				this.ValueMin = null;

				GC.SuppressFinalize(this);
			}

			base.Dispose(disposing);
			m_disposed = true;
		}

		public bool Setup(Action<float> change, Action Inc, Action Dec, Func<float> max, Func<float> min, string unit, int cutPlace = 0)
		{
			this.ValueChanged = change;
			this.ValueInc = Inc;
			this.ValueDec = Dec;
			this.ValueMax = max;
			this.ValueMin = min;
			m_unit = unit;
			m_cutPlace = cutPlace;

			return true;
		}

		public bool SetValue(float value)
		{
			// cutPlace sets the decimal places: with 2 and unit mm, 3.14159 shows as 3.14mm.
			this.Text = value.ToString(string.Format("F{0}", m_cutPlace)) + m_unit;

			return true;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// The unit is stripped so the box holds only the number for editing.
				m_textBox.Text = string.IsNullOrEmpty(m_unit) ? this.Text : this.Text.Replace(m_unit, "");
				m_textBox.Size = this.Size;
				m_textBox.Font = this.Font;
				m_textBox.Visible = true;
				m_textBox.Focus();
			}

			base.OnMouseDoubleClick(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				m_press = true;
				m_pos = e.Location;
			}
			this.Focus();
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!m_press)
				return;

			// Moving up makes plas positive; each move event steps the value once, whatever the
			// distance, so dragging from Y 50 to 47 calls ValueInc a single time.
			int plas = m_pos.Y - e.Y;
			m_pos = e.Location;

			if (plas > 0)
			{
				this.ValueInc();
			}
			else if (plas < 0)
			{
				this.ValueDec();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_press = false;

			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Any delta that is not positive, zero included, steps the value down.
			if (e.Delta > 0)
			{
				this.ValueInc();
			}
			else
			{
				this.ValueDec();
			}

			base.OnMouseWheel(e);
		}
	}
}
