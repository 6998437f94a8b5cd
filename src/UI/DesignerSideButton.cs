/*
 * Builds a vertical strip of fixed-size icon buttons inside a one-column TableLayoutPanel, with
 * one 36-pixel row per button and buttons looked up by their text. DesignerSideButtonControl keeps
 * the buttons in m_buttons in display order and copies that order into RowStyles and the table
 * cells whenever a button is added, inserted or removed. Each DesignerSideButton swaps between its
 * off and on icon and background colour as the mouse leaves and enters. It raises SetNotify with
 * its text as the key on both click and mouse enter, and the strip re-raises that key through its
 * own SetNotify with itself as Info.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Designer.Core;

namespace Designer.UI
{
    #region DesignerSideButtonControl
    /// <summary>
    /// Lookup goes by ImageText, so AddButton and InsertButton return false instead of adding a
    /// second button with the same text.
    /// </summary>
    public class DesignerSideButtonControl : TableLayoutPanel
    {
        #region event
        public event SetEventHandler SetNotify = null;
        #endregion

        #region member
        /// <summary>
        /// Buttons in display order; after every add, insert or delete, row i of the table holds
        /// m_buttons[i].
        /// </summary>
        private List<DesignerSideButton> m_buttons = null;
        private IContainer components = null;
        public int ButtonCount { get { return m_buttons.Count; } }
        #endregion

        #region constructor
        public DesignerSideButtonControl()
        {
            InitializeComponent();
            InitilizeWidget();
        }

        public DesignerSideButtonControl(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            InitilizeWidget();
        }
        #endregion

        #region method init
        private bool InitilizeWidget()
        {
            bool rc = true;

            m_buttons = new List<DesignerSideButton>();

            // The single 24-pixel column and the minimum and maximum width of BUTTON_WIDTH keep
            // the strip exactly one button wide. A height of 0 in both sizes leaves the height
            // unconstrained.
            this.Margin = new Padding(0);
            this.BackColor = Color.Black;
            ColumnCount = 1;
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24));
            MaximumSize = new Size(DesignerSideButton.BUTTON_WIDTH, 0);
            MinimumSize = new Size(DesignerSideButton.BUTTON_WIDTH, 0);

            return rc;
        }
        #endregion

        #region method button
        public bool AddButton(string name, Image onImage, Image offImage)
        {
            if (GetButton(name) != null)
            {
                return false;
            }

            bool rc = true;

            DesignerSideButton btn = new DesignerSideButton();
            btn.SetNotify += new SetEventHandler(SideBtn_Clicked);
            btn.ImageText = name;
            btn.OnIcon = onImage;
            btn.OffIcon = offImage;
            // New buttons go in the row after the last existing control, so Controls.Count is the
            // next free row index.
            int index = Controls.Count;
            // The button's MinimumSize and MaximumSize pin it to 24 by 34, so each row is 34 + 2 =
            // 36 pixels high.
            System.Windows.Forms.RowStyle rowStyle = new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, btn.Size.Height + 2);
            // Before the first button is placed, any existing row styles are dropped so that
            // RowStyles and buttons match one to one from the start.
            if (index == 0)
            {
                RowStyles.Clear();
            }
            RowStyles.Add(rowStyle);
            Controls.Add(btn, 0, index);
            m_buttons.Add(btn);

            return rc;
        }

        /// <summary>
        /// Inserts at a list position. The index is capped at the current count, so any larger
        /// value appends. Every row is reassigned afterwards because Controls.Add only places the
        /// new button and would leave later buttons in their old rows.
        /// </summary>
        public bool InsertButton(string name, Image onImage, Image offImage, int index)
        {
            if (GetButton(name) != null)
            {
                return false;
            }

            if(index > m_buttons.Count) index = m_buttons.Count;

            DesignerSideButton btn = new DesignerSideButton();
            btn.SetNotify += new SetEventHandler(SideBtn_Clicked);
            btn.ImageText = name;
            btn.OnIcon = onImage;
            btn.OffIcon = offImage;
            System.Windows.Forms.RowStyle rowStyle = new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, btn.Size.Height + 2);
            if (Controls.Count == 0)
            {
                RowStyles.Clear();
            }
            // All rows share the same height, so appending the new style at the end is enough even
            // when the button goes in the middle.
            RowStyles.Add(rowStyle);
            m_buttons.Insert(index, btn);
            Controls.Add(btn, 0, index);
            // Example: with buttons A and B, inserting C at 1 gives m_buttons A, C, B, and this
            // loop moves B from row 1 to row 2.
            for (int i = 0; i < m_buttons.Count; i++)
            {
                SetRow(m_buttons[i], i);
            }

            return true;
        }

        /// <summary>
        /// Returns true whether or not a button named name exists. On a match the whole table is
        /// cleared and rebuilt from m_buttons, so the remaining buttons close the gap and the row
        /// styles match the new count.
        /// </summary>
        public bool DelButton(string name)
        {
            bool rc = true;
            DesignerSideButton btn = GetButton(name);
            if(btn != null)
            {
                m_buttons.Remove(btn);
                RowStyles.Clear();
                Controls.Clear();
                int index = 0;
                foreach (DesignerSideButton button in m_buttons)
                {
                    System.Windows.Forms.RowStyle rowStyle = new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, button.Size.Height + 2);
                    RowStyles.Add(rowStyle);
                    Controls.Add(button, 0, index);
                    index++;
                }
            }
            return rc;
        }

        public bool IsButton(string name)
        {
            if (GetButton(name) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Linear search by ImageText that returns the first match, or null when none matches; null
        /// entries are skipped.
        /// </summary>
        private DesignerSideButton GetButton(string name)
        {
            DesignerSideButton btn = null;
            foreach (DesignerSideButton button in m_buttons)
            {
                if (button != null)
                {
                    if (button.ImageText == name)
                    {
                        btn = button;
                        break;
                    }
                }
            }
            return btn;
        }

        /// <summary>
        /// Returns the text of the button at index in display order, or an empty string when index
        /// is at or past the end.
        /// </summary>
        public string GetButtonName(int index)
        {
            string name = string.Empty;
            if (m_buttons.Count > index)
            {
                name = m_buttons[index].ImageText;
            }
            return name;
        }
        #endregion

        #region method event
        /// <summary>
        /// Only the key of the button's event is kept. Info is replaced with this strip, so
        /// subscribers see the strip as the source.
        /// </summary>
        private void SideBtn_Clicked(object sender, InfoEventArgs e)
        {
            CallSetNotify(e.Key);
        }
        /// <summary>
        /// Raises SetNotify only when a handler is attached; the return value is always true.
        /// </summary>
        protected bool CallSetNotify(string key)
        {
            bool rc = true;

            InfoEventArgs args = new InfoEventArgs();
            {
                args.Info = this;
                args.Key = key;
            }

            if (SetNotify != null)
            {
                SetNotify(this, args);
            }

            return rc;
        }
        #endregion

        #region method overrides
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null)
            {
                components.Dispose();
                components = null;
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        #endregion
    }
    #endregion

    #region DesignerSideButton
    /// <summary>
    /// One fixed-size button of the strip; its Text is both its identity and the key it reports.
    /// </summary>
    public class DesignerSideButton : Panel
    {
        #region static member
        public const int BUTTON_WIDTH = 24;
        public const int BUTTON_HEIGHT = 34;
        #endregion

        #region event
        public event SetEventHandler SetNotify = null;
        #endregion

        #region member
        /// <summary>
        /// Wraps Control.Text, which the strip uses as the button name.
        /// </summary>
        public string ImageText
        {
            get { return Text; }
            set { Text = value; }
        }
        /// <summary>
        /// Assigning either icon redraws the button in its mouse-leave state. The button disposes
        /// both icons in Dispose, so an Image assigned here belongs to the button from then on and
        /// is not meant to be shared with another button.
        /// </summary>
        private Image m_onIcon = null;
        public Image OnIcon
        {
            get { return m_onIcon; }
            set { m_onIcon = value; BuildMouseEnter(false); }
        }
        private Image m_offIcon = null;
        public Image OffIcon
        {
            get { return m_offIcon; }
            set { m_offIcon = value; BuildMouseEnter(false); }
        }
        /// <summary>
        /// Background colours for the leave and enter states.
        /// </summary>
        private Color BACK_COLOR_LEAVE = Color.FromArgb(53, 53, 53);
        private Color BACK_COLOR_ENTER = Color.FromArgb(102, 102, 102);
        #endregion

        #region constructor
        public DesignerSideButton()
        {
            InitilizeWidget();
        }
        #endregion

        #region method init
        private bool InitilizeWidget()
        {
            bool rc = true;

            Margin = new Padding(0);
            BackgroundImageLayout = ImageLayout.Center;
            MinimumSize = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
            MaximumSize = new Size(BUTTON_WIDTH, BUTTON_HEIGHT);
            // Shows the leave colour from the start; no icon is set yet, so the background image
            // stays empty.
            BuildMouseEnter(false);

            return rc;
        }
        #endregion

        #region method builder
        /// <summary>
        /// Sets the colour and background image for the hover state given by enter. The icon is
        /// cloned so that the BackgroundImage can be disposed on the next swap without disposing
        /// OnIcon or OffIcon themselves.
        /// </summary>
        private bool BuildMouseEnter(bool enter)
        {
            bool rc = true;
            object img = null;
            if (enter)
            {
                this.BackColor = BACK_COLOR_ENTER;
                if (m_onIcon != null)
                {
                    img = m_onIcon.Clone();
                }
            }
            else
            {
                this.BackColor = BACK_COLOR_LEAVE;
                if (m_offIcon != null)
                {
                    img = m_offIcon.Clone();
                }
            }
            // When the icon for the requested state is null, the current background image is kept
            // and only the colour changes. For example, with only OffIcon set, hovering lightens
            // the colour but keeps the off image.
            if (img != null)
            {
                if (BackgroundImage != null)
                {
                    BackgroundImage.Dispose();
                    BackgroundImage = null;
                }
                BackgroundImage = img is Image ? img as Image : null;
            }
            return rc;
        }
        #endregion

        #region method overrides
        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; then the original icons, which the button owns, are
            // released.
            base.Dispose(disposing);
            if (disposing)
            {
                if (m_onIcon != null)
                {
                    m_onIcon.Dispose();
                    m_onIcon = null;
                }
                if (m_offIcon != null)
                {
                    m_offIcon.Dispose();
                    m_offIcon = null;
                }
            }
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Click and mouse enter both raise the same key, so listeners cannot tell them apart
            // from the key alone.
            CallSetNotify(ImageText);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            BuildMouseEnter(true);
            // Hovering raises SetNotify too, not only a click.
            CallSetNotify(ImageText);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            BuildMouseEnter(false);
        }
        #endregion

        #region method
        /// <summary>
        /// Same pattern as the strip's CallSetNotify, with this button as Info.
        /// </summary>
        protected bool CallSetNotify(string key)
        {
            bool rc = true;
            
            InfoEventArgs args = new InfoEventArgs();
            {
                args.Info = this;
                args.Key = key;
            }
            
            if (SetNotify != null)
            {
                SetNotify(this, args);
            }

            return rc;
        }
        #endregion
    }
    #endregion
}
