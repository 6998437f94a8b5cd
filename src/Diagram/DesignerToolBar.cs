/*
 * Builds a dark WinForms toolbar and the buttons it holds. AddWidget appends a control and reruns
 * UpdateToolBar. That sizes the bar to the widgets' total width plus margins, gives every widget
 * one shared height, overlaps neighbouring buttons by two pixels and clips the bar to a rounded
 * outline. DesignerToolBarButton sizes itself from its text, its image and a minimum size derived
 * from the font. It repaints its colours and image whenever its own Enabled flag or its border
 * width changes. The toggle and select subclasses add an on/off state.
 */
using Designer.Common;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;


namespace Designer.Diagram
{
    /// <summary>
    /// ToolBar
    /// </summary>
    internal class DesignerToolBar : Control
    {
        /// <summary>
        /// Minimum bar height in pixels; UpdateToolBar never makes the bar shorter than this.
        /// </summary>
        public const int HEIGHT = 40;
        public const int RADIUS = 6;

        public DesignerDrawView View { get { return m_view; } }

        private DesignerDrawView m_view;
        /// <summary>
        /// Gap between the bar edge and its widgets; the constructor replaces the initial 16 by 16
        /// with 0.4 of the font's line height.
        /// </summary>
        private SizeF m_marginSize = new SizeF(16, 16);

        public DesignerToolBar(DesignerDrawView view)
        {
            m_view = view;

            this.BackColor = DesignerToolBarDefine.BACK_BAR_COLOR;
            // The bar starts with no size; UpdateToolBar sets it once widgets are added.
            this.Size = new Size(0, 0);

            var size = StringSizeCalculator.StringSize("A", DesignerToolBarDefine.TEXT_FONT, new Size(100, 100));
            // Margins scale with the font: a line height of 15 gives a margin of 6 on every side.
            var marginSize = size.Height * 0.4f;
            m_marginSize.Width = marginSize;
            m_marginSize.Height = marginSize;
        }

        /// <summary>
        /// Layout follows Controls order, so the widget lands at the right end; the whole bar is
        /// laid out again and the result is always true.
        /// </summary>
        public bool AddWidget(Control widget)
        {
            Controls.Add(widget);
            UpdateToolBar();

            return true;
        }
        /// <summary>
        /// Hook for subclasses; here it does nothing and returns true.
        /// </summary>
        public virtual bool UpdateStatus()
        {
            return true;
        }


        /// <summary>
        /// Works in two passes. The first sums all widths and finds the tallest non-line widget
        /// plus both vertical margins to size the bar. The second gives every widget the shared
        /// height and places them left to right.
        /// </summary>
        protected virtual bool UpdateToolBar()
        {
            int sumw = (int)m_marginSize.Width * 2;
            int maxh = HEIGHT;
            foreach (Control widget in Controls)
            {
                sumw += widget.Width;
                // Separator lines are left out of the height because the second pass stretches
                // them past the others anyway.
                if (!(widget is DesignerToolBarLine))
                {
                    maxh = Math.Max(maxh, widget.Height + (int)m_marginSize.Height * 2);
                }
            }

            maxh = Math.Max(maxh, HEIGHT);
            this.Size = new Size(sumw, maxh);

            // The shared widget height is the bar height minus both margins: with a margin of 6
            // and no widget taller than 28, this gives 40 - 12 = 28.
            var wh = maxh - (int)m_marginSize.Height * 2;
            wh = Math.Max(wh, HEIGHT - (int)m_marginSize.Height * 2);
            var csp = new Point((int)m_marginSize.Width, (int)m_marginSize.Height);
            bool fbtn = false;
            int slide = 0;
            foreach (Control widget in Controls)
            {
                widget.Size = new Size(widget.Width, wh);
                // A button placed right after another button moves 2 pixels left so the two
                // borders overlap; slide totals these shifts so the bar can be narrowed
                // afterwards.
                if (fbtn && widget is DesignerToolBarButton)
                {
                    slide += 2;
                    csp = new Point(csp.X - 2, csp.Y);
                }
                widget.Location = csp;
                // The next position uses this widget's width; the line adjustment below changes
                // only this line's own height and Y.
                csp = new Point(csp.X + widget.Width, widget.Location.Y);
                if (widget is DesignerToolBarLine)
                {
                    // The line height is designed to extend from an above control and an below control with same height
                    widget.Size = new Size(widget.Width, wh + (int)m_marginSize.Height);
                    // With a margin of 6 and a shared height of 28, the line becomes 34 tall and
                    // starts 3 pixels higher, reaching halfway into both margins.
                    widget.Location = new Point(
                        widget.Location.X,
                        widget.Location.Y - (int)m_marginSize.Height / 2);
                }
                fbtn = widget is DesignerToolBarButton;
            }

            // Removes 2 pixels per overlap, so the right margin keeps its full width.
            this.Size = new Size(this.Size.Width - slide, this.Height);

            // Clips the control to the rounded outline, so the parent shows through outside the
            // corners.
            this.Region = new Region(GetGraphicsPath(false));

            return true;
        }

        /// <summary>
        /// Builds a rounded rectangle over the current Width and Height, with corner arcs in a
        /// fixed 12-pixel box. With forPaint, the path is inset by one pixel and the arc box
        /// shrinks to 10. The path must be rebuilt after every size change, as UpdateToolBar does.
        /// </summary>
        protected GraphicsPath GetGraphicsPath(bool forPaint = false)
        {
            int radius = 12;
            var ret = new GraphicsPath();
            if (radius > 2)
            {
                var offset = forPaint ? 1 : 0;
                radius -= forPaint ? 2 : 0;
                ret.StartFigure();
                // Arcs are added clockwise from the top-left corner; the path joins them with
                // straight edges and CloseFigure closes the left side.
                ret.AddArc(offset, offset, radius, radius, 180, 90);
                ret.AddArc(Width - radius - offset, offset, radius, radius, 270, 90);
                ret.AddArc(Width - radius - offset, Height - radius - offset, radius, radius, 0, 90);
                ret.AddArc(offset, Height - radius - offset, radius, radius, 90, 90);
                ret.CloseFigure();
            }
            else
            {
                var offset = forPaint ? 1 : 0;
                ret.AddRectangle(new Rectangle(0, 0, Width - offset, Height - offset));
            }

            return ret;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            ControllUpdater.BeginUpdate(this);
            base.OnPaint(e);
            ControllUpdater.EndUpdate(this);
        }
    }

    /// <summary>
    /// ToolBar Button
    /// </summary>
    internal class DesignerToolBarButton : Button
    {
        /// <summary>
        /// Images for the enabled and disabled look; UpdatButton assigns the matching one through
        /// the Image setter below.
        /// </summary>
        private Image m_offImage = null;
        private Image m_disableImage = null;
        /// <summary>
        /// Lower bound for the button size. Initialize sets it from the font before Text is first
        /// assigned.
        /// </summary>
        private SizeF m_minSize;

        /// <summary>
        /// Resizes the button to the measured text plus 20 pixels of padding, raised to at least
        /// m_minSize; the image width is not added here.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                var size = StringSizeCalculator.StringSize(value, DesignerToolBarDefine.TEXT_FONT, new Size(500, 500));
                size.Width += 20;
                base.Text = value;
                this.Size = Size.Round(size);
                this.Size = new Size(
                    Math.Max(this.Size.Width, (int)m_minSize.Width),
                    Math.Max(this.Size.Height, (int)m_minSize.Height));
            }
        }
        /// <summary>
        /// Shadows Button.Image, and a null value is ignored, so the previous image stays. With
        /// text, the image goes before it and the width is text + 20 + image width, for example 40
        /// + 20 + 16 = 76. Without text, the image overlays the text area and the width follows the
        /// image alone. In both cases the current height is only raised to the minimum.
        /// </summary>
        public new Image Image
        {
            get { return base.Image; }
            set
            {
                if (value != null)
                {
                    base.Image = value;
                    if (this.Text != string.Empty)
                    {

                        this.TextImageRelation = TextImageRelation.ImageBeforeText;
                        var size = Size.Empty;
                        var textsize = StringSizeCalculator.StringSize(Text, DesignerToolBarDefine.TEXT_FONT, new Size(500, 500));
                        textsize.Width += 20;
                        size = Size.Round(textsize);
                        size.Width = size.Width + value.Size.Width;
                        this.Size = new Size(
                             Math.Max(size.Width, (int)m_minSize.Width),
                             Math.Max(this.Size.Height, (int)m_minSize.Height));
                    }
                    else
                    {
                        this.TextImageRelation = TextImageRelation.Overlay;
                        this.Size = new Size(
                            Math.Max(value.Size.Width, (int)m_minSize.Width),
                            Math.Max(this.Size.Height, (int)m_minSize.Height));
                    }
                }
            }
        }

        private bool m_enable = true;
        /// <summary>
        /// Shadows Control.Enabled instead of overriding it, so setting it changes only this flag
        /// and the colours and image applied by UpdatButton; the base property is not assigned.
        /// </summary>
        public virtual bool Enabled
        {
            get { return m_enable; }
            set
            {
                m_enable = value;
                UpdatButton();
            }
        }

        /// <summary>
        /// A width of 0 makes a flat button: UpdatButton then uses the bar colour as background and
        /// the flat hover and press shades.
        /// </summary>
        public virtual int BoaderWidth
        {
            get { return this.FlatAppearance.BorderSize; }
            set
            {
                this.FlatAppearance.BorderSize = value;
                UpdatButton();
            }
        }

        public DesignerToolBarButton(string text)
        {
            Initialize(text, null, null);
        }

        public DesignerToolBarButton(Image offImage, Image disableImage)
        {
            Initialize("", offImage, disableImage);
        }
        public DesignerToolBarButton(string text, Image offImage, Image disableImage)
        {
            Initialize(text, offImage, disableImage);
        }


        /// <summary>
        /// Minimum height is 1.6 line heights. Minimum width is two line heights when both images
        /// are given, and one otherwise. m_minSize must be set before Text, because the Text setter
        /// clamps to it.
        /// </summary>
        protected virtual bool Initialize(string text, Image offImage, Image disableImage)
        {
            m_offImage = offImage;
            m_disableImage = disableImage;
            var size = StringSizeCalculator.StringSize("A", DesignerToolBarDefine.TEXT_FONT, new Size(50, 50));
            m_minSize.Height = size.Height * 1.6f;
            if (offImage != null && disableImage != null)
            {
                m_minSize.Width = size.Height * 2.0f;
            }
            else
            {
                m_minSize.Width = size.Height * 1.0f;
            }
            this.Text = text;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 1;
            this.Font = DesignerToolBarDefine.TEXT_FONT;
            // The button does not take keyboard focus.
            this.SetStyle(ControlStyles.Selectable, false);
            UpdatButton();

            return true;
        }
        /// <summary>
        /// Applies the enabled or disabled palette and image. Assigning Image goes through the
        /// shadowing setter, so a null image leaves the current one in place, and a non-null image
        /// can resize the button.
        /// </summary>
        protected virtual bool UpdatButton()
        {
            if (this.Enabled)
            {
                this.ForeColor = DesignerToolBarDefine.TEXT_OFF_COLOR;
                this.BackColor = 0 < this.BoaderWidth ? DesignerToolBarDefine.BACK_OFF_COLOR : DesignerToolBarDefine.BACK_BAR_COLOR;
                this.FlatAppearance.BorderColor = DesignerToolBarDefine.BORDER_OFF_COLOR;
                this.FlatAppearance.MouseOverBackColor = 0 < this.BoaderWidth ?
                    DesignerToolBarDefine.BACK_OFF_MOUSE_OVER_COLOR : DesignerToolBarDefine.BACK_OFF_FLAT_MOUSE_OVER_COLOR;
                this.FlatAppearance.MouseDownBackColor = 0 < this.BoaderWidth ?
                    DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR : DesignerToolBarDefine.BACK_OFF_FLAT_MOUSE_DOWN_COLOR;
                this.FlatAppearance.CheckedBackColor = DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR;
                this.Image = m_offImage;
            }
            else
            {
                this.BackColor = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.ForeColor = DesignerToolBarDefine.TEXT_DISABLE_COLOR;
                this.FlatAppearance.BorderColor = DesignerToolBarDefine.BORDER_DISABLE_COLOR;
                this.FlatAppearance.MouseOverBackColor = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.FlatAppearance.MouseDownBackColor = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.FlatAppearance.CheckedBackColor = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.Image = m_disableImage;
            }

            return true;
        }

        /// <summary>
        /// Raises the pressed button above its neighbours, which overlap it by 2 pixels.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.BringToFront();

            base.OnMouseDown(e);
        }
    }
    /// <summary>
    /// Button that flips its Toggle state on each click while its own Enabled flag is true, and
    /// shows on, off or disabled colours and images.
    /// </summary>
    internal class DesignerToolBarToggleButton : DesignerToolBarButton
    {
        private bool m_toggle = false;
        /// <summary>
        /// Copies of the images, kept next to the base's private ones because this override of
        /// UpdatButton also needs the on image.
        /// </summary>
        private Image m_offImage = null;
        private Image m_onImage = null;
        private Image m_disableImage = null;

        public event System.EventHandler Toggled;
        /// <summary>
        /// Only a real change repaints and raises Toggled, so assigning the same value twice fires
        /// once.
        /// </summary>
        public bool Toggle
        {
            get { return m_toggle; }
            set
            {
                if (this.m_toggle != value)
                {
                    this.m_toggle = value;
                    UpdatButton();
                    if (this.Toggled != null)
                    {
                        this.Toggled(this, System.EventArgs.Empty);
                    }
                }
            }
        }



        public DesignerToolBarToggleButton(string text) : base(text)
        {
        }

        /// <summary>
        /// The size stays as the base constructor measured it with TEXT_FONT; the new font is not
        /// measured.
        /// </summary>
        public DesignerToolBarToggleButton(string text, Font font) : base(text)
        {
            this.Font = font;
        }

        public DesignerToolBarToggleButton(Image offImage, Image onImage, Image disableImage)
            : base(offImage, disableImage)
        {
            m_offImage = offImage;
            m_onImage = onImage;
            m_disableImage = disableImage;
            // Runs again because the base constructor already called this override before these
            // fields were set, when all three images were still null.
            UpdatButton();
        }
        public DesignerToolBarToggleButton(string text, Image offImage, Image onImage, Image disableImage)
            : base(text, offImage, disableImage)
        {
            m_offImage = offImage;
            m_onImage = onImage;
            m_disableImage = disableImage;
            UpdatButton();
        }

        /// <summary>
        /// base.OnClick is never called here, so Click handlers are not raised for this button.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            if (!this.Enabled)
            {
                return;
            }
            this.Toggle = !this.Toggle;
            // An on button is brought to the front and an off button sent behind, so in the
            // 2-pixel overlap the on button draws above its neighbours.
            if (this.Toggle)
            {
                this.BringToFront();
            }
            else
            {
                this.SendToBack();
            }
        }

        protected override bool UpdatButton()
        {
            if (this.Enabled)
            {
                if (m_toggle)
                {
                    this.ForeColor = DesignerToolBarDefine.TEXT_ON_COLOR;
                    this.BackColor = DesignerToolBarDefine.BACK_ON_COLOR;
                    this.FlatAppearance.BorderColor
                        = DesignerToolBarDefine.BORDER_ON_COLOR;
                    this.FlatAppearance.MouseOverBackColor
                        = DesignerToolBarDefine.BACK_ON_MOUSE_OVER_COLOR;
                    this.FlatAppearance.MouseDownBackColor
                        = DesignerToolBarDefine.BACK_ON_COLOR;
                    this.FlatAppearance.CheckedBackColor
                        = DesignerToolBarDefine.BACK_ON_COLOR;
                    this.Image = m_onImage;
                }
                else
                {
                    this.ForeColor = DesignerToolBarDefine.TEXT_OFF_COLOR;
                    this.BackColor = DesignerToolBarDefine.BACK_OFF_COLOR;
                    this.FlatAppearance.BorderColor
                        = DesignerToolBarDefine.BORDER_OFF_COLOR;
                    this.FlatAppearance.MouseOverBackColor
                        = DesignerToolBarDefine.BACK_OFF_MOUSE_OVER_COLOR;
                    this.FlatAppearance.MouseDownBackColor
                        = DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR;
                    this.FlatAppearance.CheckedBackColor
                        = DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR;
                    this.Image = m_offImage;
                }
            }
            else
            {
                this.ForeColor = DesignerToolBarDefine.TEXT_DISABLE_COLOR;
                this.BackColor = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.FlatAppearance.BorderColor
                    = DesignerToolBarDefine.BORDER_DISABLE_COLOR;
                this.FlatAppearance.MouseOverBackColor
                    = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.FlatAppearance.MouseDownBackColor
                    = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.FlatAppearance.CheckedBackColor
                    = DesignerToolBarDefine.BACK_DISABLE_COLOR;
                this.Image = m_disableImage;
            }

            return true;
        }
    }

    /// <summary>
    /// Button whose Select state is set from outside; a click only raises Selected, and whoever
    /// handles it decides whether the button becomes selected.
    /// </summary>
    internal class DesignerToolBarSelectButton : DesignerToolBarButton
    {
        private bool m_select = false;

        public event System.EventHandler Selected;
        /// <summary>
        /// Repaints directly rather than through UpdatButton, so it ignores Enabled and leaves the
        /// image as it is; setting it does not raise Selected.
        /// </summary>
        public bool Select
        {
            get { return m_select; }
            set
            {
                if (this.m_select != value)
                {
                    this.m_select = value;
                    if (this.m_select)
                    {
                        this.ForeColor = DesignerToolBarDefine.TEXT_ON_COLOR;
                        this.BackColor = DesignerToolBarDefine.BACK_ON_COLOR;
                        this.FlatAppearance.BorderColor = DesignerToolBarDefine.BORDER_ON_COLOR;
                        this.FlatAppearance.MouseOverBackColor = DesignerToolBarDefine.BACK_ON_MOUSE_OVER_COLOR;
                        this.FlatAppearance.MouseDownBackColor = DesignerToolBarDefine.BACK_ON_COLOR;
                        this.FlatAppearance.CheckedBackColor = DesignerToolBarDefine.BACK_ON_COLOR;
                    }
                    else
                    {
                        this.ForeColor = DesignerToolBarDefine.TEXT_OFF_COLOR;
                        this.BackColor = DesignerToolBarDefine.BACK_OFF_COLOR;
                        this.FlatAppearance.BorderColor = DesignerToolBarDefine.BORDER_OFF_COLOR;
                        this.FlatAppearance.MouseOverBackColor = DesignerToolBarDefine.BACK_OFF_MOUSE_OVER_COLOR;
                        this.FlatAppearance.MouseDownBackColor = DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR;
                        this.FlatAppearance.CheckedBackColor = DesignerToolBarDefine.BACK_OFF_MOUSE_DOWN_COLOR;
                    }
                }
            }
        }

        public DesignerToolBarSelectButton(string text) : base(text)
        {
        }

        public DesignerToolBarSelectButton(Image offImage, Image disableImage)
            : base(offImage, disableImage)
        {
        }

        public DesignerToolBarSelectButton(string text, Image offImage, Image disableImage)
            : base(text, offImage, disableImage)
        {
        }

        protected override void OnClick(System.EventArgs e)
        {
            if (this.Selected != null)
            {
                this.Selected(this, System.EventArgs.Empty);
            }
        }
    }
}
