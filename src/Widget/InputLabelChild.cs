/*
 * Text box used by InputLabel for typed entry: it reports its text to the Input callback on Enter,
 * on losing focus while shown, and on paste.
 */
using System;
using System.Windows.Forms;

namespace Designer.Widget
{
	class InputLabelChild : TextBox
	{
		private Action<string> Input;
		private bool m_disposed;
		private readonly char[] _allowKeyChars = { '\b', '.' };

		public InputLabelChild(Action<string> input)
		{
			this.Input = input;
			this.TextAlign = HorizontalAlignment.Center;
			this.ImeMode = ImeMode.Disable;
		}

		protected override void Dispose(bool disposing)
		{
			if ( m_disposed )
				return;

			if (disposing)
			{
				//  イベント参照解放
				this.Input = null;

				GC.SuppressFinalize(this);
			}

			base.Dispose(disposing);
			m_disposed = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.Input(this.Text);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// Escape only hides the box; the focus loss of a hidden box commits nothing.
				this.Visible = false;
			}

			base.OnKeyDown(e);
		}

		//  数字のみ入力できるようにする。
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			// Digits, backspace and the decimal point pass; every other character, minus sign
			// included, is marked handled and dropped.
			if (( '0' > e.KeyChar || '9' < e.KeyChar ))
			{
				if (Array.IndexOf(_allowKeyChars, e.KeyChar) < 0)
				{
					e.Handled = true;
				}
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Only a shown box commits; one hidden by Escape or disposed does not.
			if (this.Visible && this.Input != null)
			{
				this.Input(this.Text);
			}

			base.OnLostFocus(e);
		}

		//  CTRL+V 処理修正
		protected override void WndProc(ref Message m)
		{
			// When this message arrives with text on the clipboard, the text goes straight to
			// Input and the default handling is skipped, so it never enters the box or the key
			// filter.
			if (m.Msg == 0x302)
			{
				IDataObject iData = Clipboard.GetDataObject();
				if (iData != null && iData.GetDataPresent(DataFormats.Text))
				{
					string strRet = (string)iData.GetData(DataFormats.Text);
					this.Input(strRet);
					return;
				}
			}

			base.WndProc(ref m);
		}
	}
}
