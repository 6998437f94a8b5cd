/*
 * Shows a numeric value as label text with a fixed number of decimals and a unit suffix, and lets
 * the user change it in three ways. Dragging vertically or turning the wheel calls ValueInc or
 * ValueDec, and double-clicking opens a hidden child text box for typed entry. The text box hands
 * its text back through the clickAction lambda built in the constructor, which hides the box,
 * parses and clamps the number, and passes it to ValueChanged. The label never updates its own
 * text; it changes only when the owner calls SetValue. Setup must run before any input, since the
 * callbacks are invoked without null checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Widget
{
    /// <summary>
    /// パラメータ入力用ラベル
    /// </summary>
    class PrmInputLabel : Label
    {
        /// <summary> マウス座標 </summary>
        Point m_pos = Point.Empty;
        /// <summary> ドラッグしたか？ </summary>
        private bool m_press;
        /// <summary> 表示単位接尾辞 </summary>
        private string m_unit = string.Empty;
        /// <summary> 小数点以下の表示桁数 </summary>
        private int m_cutPlace;
        /// <summary> テキストボックス </summary>
        private PrmInputText m_textBox = null;
        private Action<float> ValueChanged;
        private Action ValueInc;
        private Action ValueDec;
        /// <summary>
        /// ValueMax and ValueMin are used only to clamp typed entries; drag and wheel steps are not
        /// clamped here.
        /// </summary>
        private Func<float> ValueMax;
        private Func<float> ValueMin;

        private bool m_disposed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrmInputLabel()
        {
            // Runs on Enter, on focus loss while the box is shown, and on paste in PrmInputText. A
            // failed parse leaves val at 0, so empty or unreadable text becomes 0, or min when min
            // is above 0. Typing 250 with max 100 sends 100.
            Action<string> clickAction = (string ValStr) =>
            {
                // The box is hidden first, so the focus loss that follows sees it invisible and
                // does not commit the same text a second time.
                m_textBox.Visible = false;

                // 値を更新
                float val = 0;
                float.TryParse(ValStr, out val);
                // 値の範囲外になった時、範囲内に留める
                if (val > ValueMax()) 
                {
                    val = ValueMax();
                }
                else if (val < ValueMin())
                {
                    val = ValueMin();
                }
                ValueChanged(val); 
            };

            // インスタンス生成
            // 親クラスがラベルで、子クラスがテキストボックスに値を入力して、
            // それを親クラスに送る役目をする
            m_textBox = new PrmInputText(clickAction);
            // The box is added hidden at the label's top-left, so when shown it covers the label.
            // Its size and font are copied only at double-click time.
            m_textBox.Visible = false;

            // フォームにコントロールを追加
            Controls.Add(m_textBox);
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
                    if (m_textBox != null)
                    {
                        // Only the reference is cleared. The box is still in Controls, so
                        // base.Dispose disposes it along with the label's other children.
                        m_textBox = null;
                    }
                    ValueChanged = null;
                    ValueInc = null;
                    ValueDec = null;
                    ValueMax = null;
                    ValueMin = null;
                    GC.SuppressFinalize(this);
                }
                base.Dispose(disposing);
            }
            m_disposed = true;
        }

        /// <summary>
        /// 値を操作する外部インスタンスのメソッド設定
        /// </summary>
        /// <param name="value"></param>
        public bool Setup(Action<float> change, Action Inc, Action Dec, Func<float> max, Func<float> min, string unit, int cutPlace = 0)
        {
            ValueChanged = change;
            ValueInc = Inc;
            ValueDec = Dec;
            ValueMax = max;
            ValueMin = min;
            m_unit = unit;
            // cutPlace defaults to 0, which shows whole numbers.
            m_cutPlace = cutPlace;

            return true;
        }

        /// <summary>
        /// 値を変更したい場合に使う
        /// </summary>
        /// <param name="value"></param>
        public bool SetValue(float value)
        {
            // With cutPlace 1 and unit "Hz", 3.46 shows as "3.5Hz". Formatting follows the current
            // culture, as does float.TryParse when the text is read back.
            Text = value.ToString(string.Format("F{0}", m_cutPlace)) + m_unit;
            return true;
        }

        /// <summary>
        /// マウスダブルクリックイベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The unit is removed so only the number is edited. The empty check is needed
                // because string.Replace throws when asked to replace an empty string.
                m_textBox.Text = string.IsNullOrEmpty(m_unit) ? Text : Text.Replace(m_unit, "");
                m_textBox.Size = Size;
                m_textBox.Font = Font;
                m_textBox.Visible = true;
                // Focus moves to the box so typing goes there, and leaving the box later commits
                // the entry.
                m_textBox.Focus();
            }
            // 親クラス
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// マウスボタン押下イベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_press = true;
                // This is the point the next move is measured from.
                m_pos = e.Location;
            }
            // Focus is taken on any button, since Windows sends wheel messages to the focused
            // window.
            Focus();

            // 親クラス
            base.OnMouseDown(e);
        }

        /// <summary>
        /// マウス移動イベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!m_press)
            {
                return;
            }
            // Positive when the pointer moved up since the last event. Going from y=20 to y=15
            // gives 5, which is one ValueInc no matter how many pixels were crossed, so drag speed
            // depends on how often move events arrive.
            int offset = m_pos.Y - e.Y;
            // The reference point moves with every event, unlike Dial, which measures from the
            // press point.
            m_pos = e.Location;
            if (offset > 0)
            {
                ValueInc();
            }
            else if (offset < 0)
            {
                ValueDec();
            }

            // 親クラス
            base.OnMouseMove(e);
        }

        /// <summary>
        /// マウスボタン解放イベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing any button ends the drag.
            m_press = false;

            // 親クラス
            base.OnMouseUp(e);
        }

        /// <summary>
        /// マウスホイールイベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Each wheel event is one step, and a Delta of zero counts as a decrement.
            if (e.Delta > 0)
            {
                ValueInc();
            }
            else
            {
                ValueDec();
            }

            // 親クラス
            base.OnMouseWheel(e);
        }
    }
}
