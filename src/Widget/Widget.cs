/*
 * Collects several WinForms controls. There is a SplitContainer that shows resize cursors and
 * wraps the end of a splitter drag in ControllUpdater.BeginUpdate and EndUpdate, text boxes that
 * filter typed and pasted input, a text box that shows a help label while empty and unfocused, and
 * a status-bar label that clears itself after a delay. The two filtering boxes share one pattern:
 * OnKeyDown stores the last key event so that OnKeyPress can skip filtering while Ctrl is held,
 * and WndProc drops a paste message when the clipboard text fails the check. PincodeTextBox
 * derives from WaterMarkTextBox, so the watermark and the four-digit filter work together.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Timers;

using Designer.Core;
using Designer.Common;

namespace Designer.Widget
{
    #region SplitControlContainer
    class SplitControlContainer: SplitContainer
    {
        #region member
        /// <summary>
        /// Set when the splitter starts moving and cleared on mouse up, so only the mouse-up that
        /// ends a drag is wrapped in an update bracket.
        /// </summary>
        private bool m_splitterMoving;
        #endregion

        #region constructor
        public SplitControlContainer()
            : base()
        {
            SplitterMoving += new SplitterCancelEventHandler(DesignerSplitContainer_SplitterMoving);
        }
        ~SplitControlContainer()
        {
            SplitterMoving -= new SplitterCancelEventHandler(DesignerSplitContainer_SplitterMoving);
        }
        #endregion

        #region method
        /// <summary>
        /// Leaving OnPaint empty skips the base painting, so Paint handlers attached to this
        /// container are not raised.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }
        #endregion

        #region event trap
        private void DesignerSplitContainer_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            m_splitterMoving = true;
            // During the drag, a vertical splitter shows a horizontal arrow and a horizontal
            // splitter shows a vertical arrow.
            System.Windows.Forms.Cursor.Current = Orientation == Orientation.Vertical ? Cursors.SizeWE : Cursors.SizeNS;
        }
        #endregion

        #region method overrides
        /// <summary>
        /// Replaces the split cursors that the base class sets over the splitter with the plain
        /// size arrows; OnMouseMove does the same.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (System.Windows.Forms.Cursor.Current == Cursors.VSplit)
            {
                System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
            }
            else if (System.Windows.Forms.Cursor.Current == Cursors.HSplit)
            {
                System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (System.Windows.Forms.Cursor.Current == Cursors.VSplit)
            {
                System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
            }
            else if (System.Windows.Forms.Cursor.Current == Cursors.HSplit)
            {
                System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
            }
        }
        /// <summary>
        /// The base class finishes the splitter move and resizes the panels inside OnMouseUp, so
        /// BeginUpdate must come before it and EndUpdate after. The cursor is reset once the drag
        /// ends.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_splitterMoving == true)
            {
                ControllUpdater.BeginUpdate(this);
            }

            base.OnMouseUp(e);

            if (m_splitterMoving == true)
            {
                ControllUpdater.EndUpdate(this);

                m_splitterMoving = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }
        #endregion
    }
    #endregion

    #region InputOnlyNumberTextBox
    public class InputOnlyNumberTextBox : ContextMenuFilteredTextBox
    {
        #region memeber
        /// <summary>
        /// Characters accepted in addition to the digits 0 to 9.
        /// </summary>
        private readonly char[] _allowKeyChars = new char[] { (char)8, (char)46 };
        /// <summary>
        /// Stored as EventArgs and cast back in OnKeyPress. It stays null until the first KeyDown
        /// and afterwards always holds the latest one.
        /// </summary>
        private EventArgs _lastKeyEventArgs = null;
        #endregion

        #region method overrides
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            _lastKeyEventArgs = e;
        }

        /// <summary>
        /// A key press is cancelled by setting Handled when no Ctrl is held and the character is
        /// neither a digit nor in _allowKeyChars. Nothing is filtered before the first KeyDown has
        /// been seen. With Ctrl held everything passes, so shortcuts such as copy and paste still
        /// work.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // キー入力によるイベントか
            KeyEventArgs ke = _lastKeyEventArgs as KeyEventArgs;
            if (ke != null)
            {
                if (ke.Control == false)
                {
                    if (e.KeyChar < '0' || '9' < e.KeyChar)
                    {
                        if (Array.IndexOf(_allowKeyChars, e.KeyChar) < 0)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        // paste?
        protected override void WndProc(ref Message m)
        {
            // A paste is swallowed, by returning without calling base, when the clipboard text
            // does not parse as a double in the current culture; if the clipboard holds no text,
            // the paste goes through. Parsing accepts signs and exponents, so pasted text can
            // contain characters that typing refuses.
            if (m.Msg == 0x0302)    // WM_PASTE
            {
                // クリップボードテキストチェック
                IDataObject clipboard = Clipboard.GetDataObject();
                if (clipboard != null)
                {
                    if (clipboard.GetDataPresent(DataFormats.Text))
                    {
                        string text = clipboard.GetData(DataFormats.Text) as string;
                        double d = 0;
                        bool rc = double.TryParse(text, out d);
                        if (rc == false)
                        {
                            return;
                        }
                    }
                }
            }

            base.WndProc(ref m);
        }
        #endregion
    }
    #endregion

    #region WaterMarkTextBox
    public class WaterMarkTextBox : ContextMenuFilteredTextBox
    {
        #region member
        /// <summary>
        /// Child label that covers the whole client area and shows HelpText; while it is visible,
        /// it hides whatever the box displays.
        /// </summary>
        private readonly Label _waterMarkLabel;
        private string _helpText;
        private Color _helpColor;
        /// <summary>
        /// The value entered by the user. Text is only a display copy, filled from this field on
        /// enter and copied back to it on leave.
        /// </summary>
        private string _inputText;
        private Color _inputColor;

        /// <summary>
        /// Each setter redraws at once using the current focus state.
        /// </summary>
        public string HelpText
        {
            get { return _helpText; }
            set { this._helpText = value; UpdateText(Focused); }
        }

        public Color HelpColor
        {
            get { return _helpColor; }
            set { this._helpColor = value; UpdateText(Focused); }
        }

        public string InputText
        {
            get { return _inputText; }
            set { this._inputText = value; UpdateText(Focused); }
        }

        public Color InputColor
        {
            get { return _inputColor; }
            set { this._inputColor = value; UpdateText(Focused); }
        }
        #endregion

        #region constructor
        public WaterMarkTextBox()
        {
            _waterMarkLabel = new Label();
            _waterMarkLabel.Visible = false;
            _waterMarkLabel.Bounds = this.Bounds;
            _waterMarkLabel.Click += new EventHandler(_waterMarkLabel_Click);
            this.Controls.Add(_waterMarkLabel);
        }
        #endregion

        #region event trap
        // setbounds core
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // 基本機能
            base.SetBoundsCore(x, y, width, height, specified);

            // Keeps the label covering the client area at 0,0 whatever the box's position.
            _waterMarkLabel.Bounds = new Rectangle(0, 0, width, height);
        }

        // waterrmarklabel click
        private void _waterMarkLabel_Click(object sender, EventArgs e)
        {
            _waterMarkLabel.Visible = false;
            Focus();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // These defaults are applied when the control is created, so a HelpColor or InputColor
            // assigned before creation is replaced.
            _helpColor = Color.LightGray;
            _inputColor = SystemColors.WindowText;

            UpdateText(Focused);
        }

        // フォーカスを受け取ったときの処理
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // text属性の変更
            Text = _inputText;

            // 表示の更新
            UpdateText(true);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Text has to be saved here before UpdateText runs, because UpdateText writes
            // InputText back into Text.
            _inputText = Text;

            // フォーカスがなく、かつ、テキストが入力されていないか
            UpdateText(false);
        }

        /// <summary>
        /// Chooses between the watermark view and the input view. Example: unfocused with
        /// _inputText empty, the label shows in HelpColor and Text is emptied; once the user types
        /// "12" and leaves, _inputText is "12" and the label stays hidden.
        /// </summary>
        private void UpdateText(bool focused)
        {
            // フォーカスがなく、かつ、テキストが入力されていないか
            if (!focused && string.IsNullOrEmpty(_inputText))
            {
                _waterMarkLabel.Text = HelpText;
                _waterMarkLabel.ForeColor = HelpColor;
                _waterMarkLabel.Visible = true;
                // GetParameter変更用
                Text = "";
            }
            else
            {
                _waterMarkLabel.Visible = false;
                Text = InputText;
                ForeColor = InputColor;
            }
        }
        #endregion
    }
    #endregion

    #region PincodeTextBox
    public class PincodeTextBox : WaterMarkTextBox
    {
        #region member
        /// <summary>
        /// Apart from the digits 0 to 9, only this one listed character is accepted.
        /// </summary>
        private readonly char[] _allowKeyChars = new char[] { (char)8 };
        private EventArgs _lastKeyEventArgs = null;

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        #endregion

        #region constructor
        public PincodeTextBox()
            : base()
        {
            // A pin code has at most four characters.
            MaxLength = 4;
        }
        #endregion

        #region method
        /// <summary>
        /// True when every character passes IsJudgmentChar, stopping at the first that fails; an
        /// empty string passes.
        /// </summary>
        private bool IsJudgmentString(string str)
        {
            bool rc = true;
            foreach (char c in str.ToCharArray())
            {
                rc = IsJudgmentChar(c);
                if (!rc)
                {
                    break;
                }
            }
            return rc;
        }
        private bool IsJudgmentChar(char c)
        {
            bool rc = true;
            if (c < '0' || '9' < c)
            {
                if (Array.IndexOf(_allowKeyChars, c) < 0)
                {
                    rc = false;
                }
            }
            return rc;
        }
        #endregion

        #region method overrides
        // paste?
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0302)    // WM_PASTE
            {
                // クリップボードテキストチェック
                IDataObject clipboard = Clipboard.GetDataObject();
                if (clipboard != null)
                {
                    if (clipboard.GetDataPresent(DataFormats.Text))
                    {
                        string text = clipboard.GetData(DataFormats.Text) as string;
                        // The paste is dropped unless every clipboard character passes. For
                        // example, "12a4" is refused and "1234" is pasted.
                        if (!IsJudgmentString(text))
                        {
                            return;
                        }
                    }
                }
            }

            base.WndProc(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            
            _lastKeyEventArgs = e;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // キー入力によるイベントか
            KeyEventArgs ke = _lastKeyEventArgs as KeyEventArgs;
            if (ke != null)
            {
                if (ke.Control == false)
                {
                    // For each key press without Ctrl, Handled is set to false for accepted
                    // characters and true for the rest.
                    e.Handled = !IsJudgmentChar(e.KeyChar);
                }
            }
        }
        #endregion
    }
    #endregion

    #region StatusLabel
    /// <summary>
    /// Status-bar label whose text can be shown with a timeout, after which it clears itself.
    /// </summary>
    class StatusLabel : ToolStripStatusLabel
    {
        #region member
        //--------------------------------------------------------------------------------
        // メンバ変数
        //--------------------------------------------------------------------------------
        private System.Timers.Timer m_timer = null;
        /// <summary>
        /// Ensures Dispose runs its cleanup once; later calls return at once.
        /// </summary>
        private bool m_disposed = false;
        //--------------------------------------------------------------------------------
        #endregion

        #region constructor
        //--------------------------------------------------------------------------------
        // コンストラクタ
        //--------------------------------------------------------------------------------
        public StatusLabel()
            :base()
        {
            BackColor = Color.Transparent;
            ForeColor = SystemColors.ControlText;
            Dock = DockStyle.Fill;
            TextAlign = ContentAlignment.MiddleLeft;
        }
        #endregion

        #region override
        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            if (disposing)
            {
                // The timer is stopped, unhooked and disposed before base disposal.
                if(m_timer != null)
                {
                    if(m_timer.Enabled) m_timer.Stop();
                    m_timer.Elapsed -= new ElapsedEventHandler(Timer_Elapsed);
                    m_timer.Dispose();
                    m_timer = null;
                }

                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);

            m_disposed = true;
        }
        /// <summary>
        /// Any assignment to Text stops a running timer, so setting the text by hand cancels a
        /// pending automatic clear.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (m_timer != null)
                {
                    if (m_timer.Enabled)
                    {
                        m_timer.Stop();
                    }
                }
                base.Text = value;
            }
        }
        #endregion

        #region method
        /// <summary>
        /// Shows txt and starts a one-shot timer that clears the label after interval milliseconds.
        /// A running timer is stopped first, so a second call restarts the countdown. The text is
        /// assigned before Start so that the Text setter does not stop the new timer. With the
        /// default txt, the label is emptied at once.
        /// </summary>
        public void TimerStart(int interval, string txt = "")
        {
            if (m_timer == null)
            {
                m_timer = new System.Timers.Timer();
            }
            if (m_timer != null)
            {
                if (m_timer.Enabled) m_timer.Stop();
                if (!m_timer.Enabled)
                {
                    Text = txt;
                    m_timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                    m_timer.AutoReset = false;
                    m_timer.Interval = interval;

                    m_timer.Start();
                }
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so when the owning ToolStrip
        /// requires it, the clear is posted to the owner's thread with BeginInvoke. With no owner,
        /// or when already on that thread, Text is set directly.
        /// </summary>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            ToolStrip owner = Owner;
            if (owner != null && owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(() => Text = string.Empty));
                return;
            }
            Text = string.Empty;
        }
        #endregion
    }
    #endregion
}
