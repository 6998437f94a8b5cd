/*
 * Draws a rotary dial from two bitmap resources plus a white grip line whose angle comes from
 * m_ratio. It turns vertical mouse drags and wheel turns into value requests sent to an owner
 * through the callbacks given to Setup. The dial never changes its own value in response to input:
 * a drag passes a converted value to ValueChanged, the wheel calls ValueInc or ValueDec, and the
 * grip moves only when SetValue is called. ParamToRatio and RatioToParam convert between the
 * owner's min-to-max range and a ratio of 0 to CONTROL_RANGE, reading the min, max and step
 * callbacks fresh each time. Setup has to run before SetValue or any mouse input, because every
 * callback is invoked without a null check.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Designer.Widget
{
    /// <summary>
    /// ダイアル
    /// </summary>
    class Dial : Control
    {
        /// <summary> イメージベース </summary>
        readonly Image IMG_BASE = Properties.Resources.DIAL_BASE;
        /// <summary> イメージノブ </summary>
        readonly Image IMG_KNOB = Properties.Resources.DIAL_GRAY;
        /*
         * 以下のやり方をするにあたって、下記が理由
         * 画面の初期表示時点で、相対値換算する項目値を取得できていない（＝細かいことは後でも良い）
         */
        private const float CONTROL_RANGE = 300.0f;             // マウス座標の分解能的な（１周の角度を何段階に割ればいい塩梅か見つける）
        /// <summary> ドラッグ開始点 </summary>
        Point m_pressPos = Point.Empty;
        /// <summary> ドラッグしたか？ </summary>
        private bool m_press;
        /// <summary> ノブの割合 </summary>
        private float m_ratio;
        /// <summary> マウス旧値 </summary>
        private float m_offset;
        /// <summary> スケール </summary>
        private float m_scale = 1.0f;
        /// <summary>
        /// Read only in OnPaint, where it is truncated to an int, so 1.5 draws like 1. Setting it
        /// does not call Invalidate, so a new scale appears at the next repaint.
        /// </summary>
        public float scale
        {
            get
            {
                return m_scale;
            }
            set
            {
                m_scale = value;
            }
        }

        /// <summary> 値変更時のコールバック </summary>
        private Action<float> ValueChanged;
        /// <summary>
        /// Called once per wheel event: ValueInc for a forward turn and ValueDec otherwise.
        /// </summary>
        private Action ValueInc;
        private Action ValueDec;
        /// <summary>
        /// Read on every conversion instead of being cached, so a change in the owner's limits or
        /// step applies at the next SetValue or drag.
        /// </summary>
        private Func<float> ValueMax;
        private Func<float> ValueMin;
        private Func<float> ValueStep;

        /// <summary>
        /// Set after the first Dispose call, so a repeat call skips disposing the images and the
        /// base control again.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Dial()
        {
            // Custom painting into an off-screen buffer, with background erasing folded into
            // WM_PAINT, keeps the dial from flickering while it is redrawn after each SetValue.
            SetStyle(ControlStyles.OptimizedDoubleBuffer |
                    ControlStyles.UserPaint |
                    ControlStyles.AllPaintingInWmPaint, true);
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
                    if (IMG_BASE != null)
                    {
                        // The images are disposed with the control, so OnPaint must not run after
                        // this.
                        IMG_BASE.Dispose();
                    }
                    if (IMG_KNOB != null)
                    {
                        IMG_KNOB.Dispose();
                    }
                    ValueChanged = null;
                    ValueInc = null;
                    ValueDec = null;
                    ValueMax = null;
                    ValueMin = null;
                    ValueStep = null;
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
        public bool Setup(Action<float> change, Action Inc, Action Dec, Func<float> max, Func<float> min, Func<float> step)
        {
            ValueChanged = change;
            ValueInc = Inc;
            ValueDec = Dec;
            ValueMax = max;
            ValueMin = min;
            ValueStep = step;

            return true;
        }

        /// <summary>
        /// 値を変更したい場合に使う
        /// </summary>
        /// <param name="value"></param>
        public bool SetValue(float value)
        {
            // 値をノブの割合に変換
            m_ratio = ParamToRatio(value);
            // Invalidate only schedules a repaint, and the next OnPaint draws the new angle. No
            // callback fires here, so a value set by the owner does not echo back through
            // ValueChanged.
            Invalidate();

            return true;
        }

        /// <summary>
        /// ペイントイベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            int scale = (int)m_scale;               // 拡大率
            Graphics g = e.Graphics;

            // ベースイメージ描画
            g.DrawImage(IMG_BASE, 0, 0, IMG_BASE.Width * scale, IMG_BASE.Height * scale);

            // ノブイメージ描画
            int x = (IMG_BASE.Width - IMG_KNOB.Width) / 2 * scale;      // 左
            // Integer division centres the knob on the base before scaling. For example, a base 40
            // wide and a knob 31 wide give an offset of 4, times the scale.
            int y = (IMG_BASE.Height - IMG_KNOB.Height) / 2 * scale;    // 上
            g.DrawImage(IMG_KNOB, x, y, IMG_KNOB.Width * scale, IMG_KNOB.Height * scale);

            // グリップ描画
            g.TranslateTransform(DisplayRectangle.Width / 2 - 1, DisplayRectangle.Height / 2);
            // The origin is now at the control's centre. m_ratio runs from 0 to 300, so the grip,
            // drawn pointing straight down, is rotated clockwise from 30 to 330 degrees, leaving a
            // 60-degree gap at the bottom. A ratio of 150 gives 180 degrees, pointing straight up.
            g.RotateTransform(30 + m_ratio);      // ノブの割合に応じて角度を足す
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The translate and rotate are not reset, so anything that Paint handlers draw through
            // base.OnPaint below is also rotated.
            using (Pen pen = new Pen(Color.White, 2 * scale))
            {
                // The line runs from 6 to 12 units from the centre, times the scale, leaving the
                // middle of the knob empty.
                g.DrawLine(pen, new Point(0, 6 * scale), new Point(0, 12 * scale));
            }

            // 親クラス
            base.OnPaint(e);
        }

        /// <summary>
        /// マウスボタン押下イベントハンドラー
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button starts a drag. m_offset stores the current ratio so the drag
            // continues from where the grip is instead of jumping to zero.
            if (e.Button == MouseButtons.Left)
            {
                m_press = true;
                m_pressPos = e.Location;
                m_offset = m_ratio;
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
            // Without a left press first, moves do nothing, so hovering never changes the value.
            if (!m_press)
            {
                return;
            }

            // 変化値
            Point now = e.Location;
            // マウスドラッグ距離（Y座標＋ドラッグ開始値）
            float delta = (float)m_pressPos.Y - now.Y + m_offset;
            // 範囲内に収める
            if (delta < 0.0f) { delta = 0.0f; }
            // Upward movement raises delta: with the grip at ratio 100, pressing at y=80 and
            // moving to y=30 gives 80 - 30 + 100 = 150. The clamp makes dragging past either end
            // stop at min or max, and ValueChanged fires on every move even when the clamped value
            // is unchanged.
            if (delta > CONTROL_RANGE) { delta = CONTROL_RANGE; }
            // 増減方向に倍率をかけて、数値の間隔調整
            // 数値は、パラメータの範囲分解能
            ValueChanged(RatioToParam(delta));          // ここに書かれている処理をイベントで取り出す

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
            // Each wheel event is one step however large Delta is, and a Delta of zero counts as a
            // decrement.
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

        /// <summary>
        /// 値をノブの割合に変換
        /// 計算の為, float にしておく
        /// </summary>
        /// <returns></returns>
        private float ParamToRatio(float val)
        {
            float ratio = 0;
            // Step cancels out, leaving (val - min) * 300 / (max - min). With min 0, max 100 and
            // val 25, the ratio is 75, which is also the grip's angle past its start in degrees.
            ratio = (val - ValueMin()) / ValueStep() * (CONTROL_RANGE / ParamRange());
            return ratio;
        }
        /// <summary>
        /// ノブの割合を値に変換
        /// 計算の為, float にしておく
        /// </summary>
        /// <returns></returns>
        private float RatioToParam(float ratio)
        {
            // This is the inverse of ParamToRatio. Step cancels here as well, leaving min + (max -
            // min) * ratio / 300, so values that fall between steps are not rounded.
            float val = 0;
            // With max 100, min 0, step 1, a delta of 150 gives 100 * 150 / 300 * 1 = 50. ValueMin
            // is added, so the result starts at the minimum.
            val = ParamRange() * ratio / CONTROL_RANGE * ValueStep() + ValueMin();
            return val;
        }
        /// <summary>
        /// 値の割合計算式
        /// </summary>
        /// <returns></returns>
        private float ParamRange()
        {
            float val = 0;
            // Counts how many steps span the range. For example, max 10, min 0 and step 0.5 give
            // 20.
            val = (ValueMax() - ValueMin()) / ValueStep();     // 最小と最大の値の差を求める
            return val;
        }
    }
}
