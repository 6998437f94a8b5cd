/*
 * A RadioButton drawn as a flat tab of fixed height whose colors follow Checked and whose width
 * follows its text. The constructor applies the base styling and then runs both Build methods once
 * for the initial state. The OnTextChanged and OnCheckedChanged overrides rerun them on every
 * change. Width is the measured text plus NameSpace padding, pinned by equal minimum and maximum
 * sizes so layout cannot stretch or shrink the tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Designer.Widget;
using Designer.Memory;
using Designer.Core;
using Designer.Common;

namespace Designer.UI
{
	/// <summary>
	/// タブ切替用ボタン
	/// </summary>
	public class DesignerTabButton : RadioButton
	{

		Color BACK_COLOR_ON = Color.FromArgb(53, 53, 53);
		Color BACK_COLOR_OFF = Color.FromArgb(32, 31, 31);
		Color TEXT_COLOR_ON = Color.FromArgb(51, 184, 184);
		Color TEXT_COLOR_OFF = Color.FromArgb(153, 153, 153);

		public const int BUTTON_HEIGHT = 28;
		/// <summary>
		/// Extra width in pixels added to the measured text; setting NameSpace re-measures at once.
		/// </summary>
		int m_nameSpace = 30;

		public int NameSpace {
			get { return m_nameSpace; }
			set { m_nameSpace = value; BuildTextChanged(Text); }
		}

		//-----------------------------------------------------------------------------------
		// Constructor
		//-----------------------------------------------------------------------------------

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DesignerTabButton()
		{
			InitilizeWidget();
		}

		//-----------------------------------------------------------------------------------
		// Function
		//-----------------------------------------------------------------------------------

		/// <summary>
		/// Widgetの初期化
		/// </summary>
		private bool InitilizeWidget()
		{
			var result = true;

			Appearance = System.Windows.Forms.Appearance.Button;
			FlatAppearance.BorderSize = 0;
			FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			Font = new System.Drawing.Font("MS UI Gothic", 9, System.Drawing.FontStyle.Bold);
			UseVisualStyleBackColor = false;
			TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			Margin = new Padding(0);
			// The 135 width is only a starting value; the BuildTextChanged call below replaces
			// both sizes.
			MaximumSize = new System.Drawing.Size(135, BUTTON_HEIGHT);
			MinimumSize = new System.Drawing.Size(135, BUTTON_HEIGHT);

			BuildCheckedChanged(Checked);
			BuildTextChanged(Text);

			return result;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			BuildTextChanged(Text);
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			BuildCheckedChanged(Checked);
		}

		private bool BuildCheckedChanged(bool on)
		{
			var result = true;
			if (on)
			{
				BackColor = BACK_COLOR_ON;
				// Hover, press and checked colors all equal the base color, so the mouse never
				// changes the tab's look and only Checked does.
				FlatAppearance.MouseOverBackColor = BACK_COLOR_ON;
				FlatAppearance.MouseDownBackColor = BACK_COLOR_ON;
				FlatAppearance.CheckedBackColor = BACK_COLOR_ON;
				FlatAppearance.BorderColor = BACK_COLOR_ON;
				ForeColor = TEXT_COLOR_ON;
			}
			else
			{
				BackColor = BACK_COLOR_OFF;
				FlatAppearance.MouseOverBackColor = BACK_COLOR_OFF;
				FlatAppearance.MouseDownBackColor = BACK_COLOR_OFF;
				FlatAppearance.CheckedBackColor = BACK_COLOR_OFF;
				FlatAppearance.BorderColor = BACK_COLOR_OFF;
				ForeColor = TEXT_COLOR_OFF;
			}
			return result;
		}

		private bool BuildTextChanged(string str)
		{
			var result = true;

			// The bitmap only supplies a Graphics for MeasureString; nothing is drawn on it.
			using (var b = new Bitmap(300, 300))
			using (var graphics = Graphics.FromImage(b))
			{
				SizeF size = graphics.MeasureString(str, Font);
				// Example: text measuring 60.4 wide with NameSpace 30 gives 90.4, which the int
				// cast below truncates to 90.
				float w = size.Width + m_nameSpace;

				MaximumSize = new System.Drawing.Size((int)w, BUTTON_HEIGHT);
				MinimumSize = new System.Drawing.Size((int)w, BUTTON_HEIGHT);
			}

			return result;
		}
	}
}
