/*
 * Hosts one user control in a borderless, non-top-level popup with a title row (icon, text, pin
 * button, close button) and an 8-pixel resize strip on one side. The constructor builds the
 * layout, then uses WINDOW_MODE to collapse either the left or the right strip so only the other
 * one remains. Assigning Panel swaps the hosted control into the inner panel. Either button hides
 * the form and raises SetNotify with a key naming the button and the title as its info. Losing
 * activation hides the form unless the mouse is over it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;


using Designer.Core;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using Designer.Memory;
using Designer.Properties;

namespace Designer.UI
{
    public partial class SidePopupForm : Form
    {
        /// <summary>
        /// Keys placed in InfoEventArgs.Key when the pin or close button hides the popup, so
        /// SetNotify handlers can tell the two apart.
        /// </summary>
        public const string EVENT_KEY_PIN = "pin";
        public const string EVENT_KEY_CLOSE = "close";

        /// <summary>
        /// Selects which resize strip InitializeWidget removes: LeftPopup drops the left strip and
        /// RightPopup drops the right one.
        /// </summary>
        public enum WINDOW_MODE
        {
            LeftPopup,
            RightPopup
        }

        public event SetEventHandler SetNotify;

        private MainWindow m_mainWindow = null;
        private bool m_pin = false;
        /// <summary>
        /// Control currently shown inside the panel; it is replaced only through SetPanel.
        /// </summary>
        private UserControl m_uc = null;
        private WINDOW_MODE m_mode;

        public new string Title
        {
            get { return this.label.Text; }
            set { this.label.Text = value; }
        }

        public new Image PanelIcon
        {
            get { return this.pictureBox.Image; }
            set { this.pictureBox.Image = value; }
        }

        public UserControl Panel
        {
            get { return this.m_uc; }
            set { SetPanel(value); }
        }

        public bool Pin
        {
            get { return this.m_pin; }
            set { this.m_pin = value; }
        }

        public MainWindow MainWindow
        {
            get { return this.m_mainWindow; }
        }

        public WINDOW_MODE Mode
        {
            get { return this.m_mode; }
        }

        public ResizePanel LeftPanel
        {
            get { return this.leftPanel; }
        }

        public ResizePanel RightPanel
        {
            get { return this.rightPanel; }
        }

        public SidePopupForm(MainWindow mainWindow, WINDOW_MODE mode)
        {
            InitializeComponent();
            InitializeWidget(mainWindow, mode);
        }

        /// <summary>
        /// Always returns true. Setting the column width to zero, as well as hiding the strip,
        /// stops the layout from reserving its 8 pixels, so only the opposite strip remains.
        /// Setting TopLevel to false lets the form be added to another control's Controls. The
        /// button images set here replace the ones loaded by InitializeComponent.
        /// </summary>
        private bool InitializeWidget(MainWindow mainWindow, WINDOW_MODE mode)
        {
            bool returnValue = true;

            this.m_mainWindow = mainWindow;
            this.m_mode = mode;
            if (this.m_mode == WINDOW_MODE.LeftPopup)
            {
                this.leftPanel.Visible = false;
                this.tableLayoutPanel4.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, 0);
            }
            else if (this.m_mode == WINDOW_MODE.RightPopup)
            {
                this.rightPanel.Visible = false;
                this.tableLayoutPanel4.ColumnStyles[2] = new ColumnStyle(SizeType.Absolute, 0);
            }

            this.ShowInTaskbar = false;
            this.TopLevel = false;
            this.buttonFold.FlatImage = global::Designer.Properties.Resources.PIN_HOLD_OFF;
            this.buttonFold.PressImage = global::Designer.Properties.Resources.PIN_HOLD_ON;
            this.buttonHide.FlatImage = global::Designer.Properties.Resources.CLOSE_OFF;
            this.buttonHide.PressImage = global::Designer.Properties.Resources.CLOSE_ON;

            
            return returnValue;
        }

        /// <summary>
        /// Removes the previous control only when a different one is given, then shows and adds the
        /// new one. uc must not be null, because its Visible property is set right away.
        /// </summary>
        private bool SetPanel(UserControl uc)
        {
            bool returnValue = true;

            if (this.m_uc != uc)
            {
                if (this.panel.Controls.Contains(this.m_uc))
                {
                    this.panel.Controls.Remove(this.m_uc);
                }
            }
            this.m_uc = uc;
            this.m_uc.Visible = true;
            this.panel.Controls.Add(this.m_uc);

            return returnValue;
        }

        private void buttonFold_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            CallSetNotify(SidePopupForm.EVENT_KEY_PIN, this.Title);
        }

        private void buttonHide_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            CallSetNotify(SidePopupForm.EVENT_KEY_CLOSE, this.Title);
        }

        /// <summary>
        /// When there are no subscribers, nothing is raised; the result is always true.
        /// </summary>
        protected bool CallSetNotify(string key, string name)
        {
            bool returnValue = true;

            InfoEventArgs e = new InfoEventArgs();
            e.Info = name;
            e.Key = key;

            if (null != SetNotify)
            {
                SetNotify(this, e);
            }

            return returnValue;
        }

        /// <summary>
        /// Hides the popup when it loses activation unless IsContain reports the mouse inside it.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            Point mousePoint = Cursor.Position;

            if (!IsContain())
            {
                this.Visible = false;
                this.Hide();
            }
        }

        /// <summary>
        /// Returns false for a hidden form. Otherwise it maps the screen mouse position into client
        /// coordinates and tests that point against the client rectangle. Because the form has no
        /// border, the rectangle also covers the title row and resize strips. For example, with the
        /// client origin at screen (100, 200) and a 216x100 client area, a mouse at (150, 250) maps
        /// to (50, 50), which is inside.
        /// </summary>
        public bool IsContain()
        {
            bool returnValue = true;

            if (this.Visible)
            {
                Point mousePoint = Control.MousePosition;
                Point point = this.PointToClient(mousePoint);
                returnValue = this.ClientRectangle.Contains(point);
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }
    }
}
