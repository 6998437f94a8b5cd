using System;
using System.Windows.Forms;


namespace Designer.Widget
{
    /// <summary>
    /// パラメータ入力用テキストボックス
    /// </summary>
    class PrmInputText : ContextMenuFilteredTextBox
    {
        private Action<string> Input;
        // 入力を許可する文字
        readonly Char[] _allowKeyChars = new[] { '\b', '.' };
        private bool m_disposed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrmInputText(Action<string> input)
        {
            Input = input;
            TextAlign = HorizontalAlignment.Center;
            ImeMode = ImeMode.Disable;
        }

        /// <summary>
        /// 後始末
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if(disposing)
                {
                    Input = null;
                    GC.SuppressFinalize(this);
                }
                base.Dispose(disposing);
            }
            m_disposed = true;
        }

        /// <summary>
        /// キー押下イベントイベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                Input(Text);
            }
            else if(e.KeyCode == Keys.Escape)
            {
                // Escape hides the box without committing; the focus loss of a hidden box
                // does not commit.
                Visible = false;
            }

            // 親クラス
            base.OnKeyDown(e);
        }

        /// <summary>
        /// キー入力イベントハンドラー
        /// 入力イベント判定
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // 親クラス
            base.OnKeyPress(e);

            // Only digits, backspace and the dot pass; a minus sign cannot be typed, so negative
            // values are entered only by paste.
            if (e.KeyChar < '0' || '9' < e.KeyChar)
            {
                if (Array.IndexOf(_allowKeyChars, e.KeyChar) < 0)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// フォーカス喪失時イベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLostFocus(EventArgs e)
        {
            // Focus loss commits while the box is shown, so any path that moves focus away from
            // it applies the current text. A box that is hidden (by Escape, or after a commit) or
            // disposed commits nothing.
            if (Visible && Input != null)
            {
                Input(Text);
            }

            // 親クラス
            base.OnLostFocus(e);
        }

        /// <summary>
        /// ウインドウプロシージャ
        /// </summary>
        /// <param name="m">Windowsメッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // 0x302 is WM_PASTE; clipboard text goes straight to the commit callback instead of
            // into the box, bypassing the key filter.
            if(m.Msg == 0x302)// ペースト要求
            {
                IDataObject iData = Clipboard.GetDataObject();
                if (iData != null && iData.GetDataPresent(DataFormats.Text))
                {
                    string VS = (string)iData.GetData(DataFormats.Text);
                    Input(VS);
                    // Returning skips the default paste so the text is never inserted.
                    return;
                }
            }
            base.WndProc(ref m);
        }

    }
}
