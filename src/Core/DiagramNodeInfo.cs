/*
 * Exposes one diagram node's component and display settings to a property grid and applies edits
 * to the node so they can be undone. Most property setters only store the edited value in a
 * staging field, sometimes clamped or filtered. Most Set methods record the old and new value
 * through the node's Changed with a hint, write the value into the node's label, icon or shape,
 * and then refresh the staging field. The Type and Location setters instead wrap the node update
 * in a document transaction that ends by reporting the info change. GetSubHint maps a property
 * name to the hint used in change records, and Copy replays another info's differing values, then
 * those of its ports by index.
 */
using System;
using System.Linq.Expressions;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using Designer.UI;

namespace Designer.Core
{
    [Serializable]
    public class DiagramNodeInfo : IDiagramNodeInfo, ICloneable
    {
        /// <summary>
        /// The node every getter reads and every Set method writes. It is null only after Clone,
        /// and Changed then does nothing.
        /// </summary>
        protected DiagramNode m_node = null;

        /// <summary>
        /// Grid-facing colour wrappers, one for each of the text, background, foreground and border
        /// colours. Each is created with this info and the name of the matching hidden Color
        /// property, and the Set...Opacity methods update them after the node has changed.
        /// </summary>
        private PropertyColor m_textColor = null;

        private PropertyColor m_backColor = null;

        private PropertyColor m_foreColor = null;

        private PropertyColor m_borderColor = null;

        #region プロパティ変更通知用

        /// <summary>
        /// Staging values shown and edited by the grid. They start as a snapshot of the node, the
        /// property setters overwrite them without touching the node, and each Set method rewrites
        /// its field after applying the value, so node and field agree again.
        /// </summary>
        string _tmpLabel = String.Empty;
        Font _tmpFont = null;
        Color _tmpTextColor = Color.Empty;
        Color _tmpBackColor = Color.Empty;
        Color _tmpForegroundColor = Color.Empty;
        Color _tmpBorderColor = Color.Empty;
        GoBrushStyle _tmpStyle = new GoBrushStyle();
        Size _tmpSize = Size.Empty;
        float _tmpFromEndSegmentLengthStep = 0;
        float _tmpToEndSegmentLengthStep = 0;

        #endregion

        /// <summary>
        /// Snapshots the node's current label, font, colours, brush style, icon size and link step
        /// values into the staging fields. The explicit GoRectangle casts throw
        /// InvalidCastException unless the node's Icon is a GoRectangle.
        /// </summary>
        public DiagramNodeInfo(DiagramNode node)
        {
            m_node = node;

            _tmpLabel = m_node.TopLabel.Text;
            // GetPointFont fills the staging font through its out parameter; its bool result is
            // not checked here.
            m_node.GetPointFont(out _tmpFont);

            _tmpTextColor = m_node.TopLabel.TextColor;
            _tmpBackColor = ((GoRectangle)m_node.Icon).BrushColor;
            _tmpForegroundColor = ((GoRectangle)m_node.Icon).BrushForeColor;
            _tmpBorderColor = ((GoRectangle)m_node.Icon).PenColor;
            _tmpStyle = m_node.Shape.BrushStyle;

            _tmpSize = m_node.Icon.Size.ToSize();
            _tmpFromEndSegmentLengthStep = m_node.FromEndSegmentLengthStep;
            _tmpToEndSegmentLengthStep = m_node.ToEndSegmentLengthStep;

            // Utility.GetPropName takes the property as an expression, so the colour wrapper gets
            // the property's name rather than its value.
            m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));

            m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));

            m_foreColor = new PropertyColor(this, Utility.GetPropName(() => ForegroundColor));

            m_borderColor = new PropertyColor(this, Utility.GetPropName(() => BorderColor));
        }

        public object Clone()
        {
            // MemberwiseClone is shallow: the staging fields, including the Font reference, are
            // shared with the original.
            DiagramNodeInfo newInfo = (DiagramNodeInfo)this.MemberwiseClone();
            // Clearing the node and the four colour wrappers keeps the copy from writing to the
            // original's node or wrappers; Changed on the copy then returns without effect.
            newInfo.Node = null;
            newInfo.DisplayTextColor = null;
            newInfo.DisplayBackColor = null;
            newInfo.DisplayForegroundColor = null;
            newInfo.DisplayBorderColor = null;

            return newInfo;
        }

        [Browsable(false)]
        public DiagramNode Node
        {
            get { return m_node; }
            set { m_node = value; }
        }

        #region プロパティ

        [Browsable(false)]
        [Category("Component")]
        [Description("コンポーネントのGUID。")]
        public Guid UID
        {
            get { return this.m_node.UID; }
        }

        [Category("Component")]
        [DisplayName("Component Type")]
        [TypeConverter(typeof(FormConverter))]
        public string Name
        {
            // Falls back to an empty string when the node has no category.
            get { return this.m_node.Category != null ? this.m_node.Category.DispName : ""; }
        }

        [Category("Component")]
        [DisplayName("Form")]
        [Editor(typeof(ComponentTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FormConverter))]
        public string Type
        {
            get { return this.m_node.Type; }
            set
            {
                // The Type change runs inside a document transaction. EndValueChange reports the
                // change to the document before closing the transaction.
                StartValueChange();
                this.m_node.Type = value;
                EndValueChange();
            }
        }

        /// <summary>
        /// Returns false when the node is not in a DiagramDoc. Returns true without raising
        /// anything when the type is already equal to label. Otherwise it raises a document change
        /// carrying the old and new type with empty rectangles, sets the type and reports the info
        /// change, all without opening a transaction.
        /// </summary>
        public bool SetType(string label)
        {
            bool ret = true;
            DiagramDoc doc = m_node.Document as DiagramDoc;

            if (doc == null)
                return false;

            if (m_node.Type == label)
                return true;

            doc.RaiseChanged(
                10001,
                11001,
                this,
                0, m_node.Type,
                new RectangleF(),
                0, label, new RectangleF()
                );

            this.m_node.Type = label;

            doc.InfoValueChanged(this.m_node);

            return ret;
        }

        [Category("Component")]
        public string Label
        {
            // The setter only stages the text; SetLabel is what changes the node's label.
            get { return _tmpLabel; }
            set { _tmpLabel = value; }
        }

        public void SetLabel(string label)
        {
            // The change is recorded with the label's current text as the old value before the
            // text is replaced.
            Changed(DiagramDocHint.HINT_OBJECT_INFO_LABEL, m_node.TopLabel.Text, label);
            this.m_node.TopLabel.Text = label;
            _tmpLabel = label;
        }

        [Category("Component")]
        [TypeConverter(typeof(FormConverter))]
        public int ID
        {
            get { return m_node.No; }
        }

        #endregion


        // Display
        #region プロパティ

        [Category("Display")]
        [Editor(typeof(FontTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FilteredFontConverter))]
        public Font Font
        {
            get { return _tmpFont; }
            set
            {
                // A null font from the editor is ignored and keeps the staged font.
                if (value == null)
                { return; }

                // Sizes above 500 are clamped by building a new font that keeps every other
                // attribute; for example, a 720-point font is staged as the same font at 500.
                if (value.Size > 500f)
                {
                    _tmpFont = new Font(value.FontFamily, 500f, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
                }
                else
                {
                    _tmpFont = value;
                }
            }
        }

        /// <summary>
        /// Applies a font to the node's label and records it. For sizes above 500, it delegates to
        /// SetFontSize(500), which rebuilds the font from the label's current font.
        /// </summary>
        public void SetFont(Font font)
        {
            if (font.Size > 500f)
            {
                SetFontSize(500f);
                return;
            }

            Font oldfont;
            // Short-circuit order: the node font is only set if the old font could be read.
            // Staging and the change record happen only if both calls succeed, and here the record
            // follows the update.
            if (m_node.GetPointFont(out oldfont) && m_node.SetPointFont(font))
            {
                _tmpFont = font;
                Changed(DiagramDocHint.HINT_OBJECT_INFO_FONT, oldfont, font);
            }
        }
        public void SetFontName(string name)
        {
            // Like the other SetFont... helpers, this copies the label's current PointFont,
            // changes one attribute and routes the result through SetFont. The cast assumes
            // TopLabel is a DiagramText.
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            Font font = new Font(name, orgFont.Size, orgFont.Style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        public void SetFontSize(float size)
        {
            // Clamps first, so a request for 800 is compared and applied as 500.
            if (size > 500f)
            {
                size = 500f;
            }

            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            // Returns early when the size is unchanged, so no undo record is created for a no-op.
            if (orgFont.Size == size)
            {
                return;
            }

            Font font = new Font(orgFont.FontFamily, size, orgFont.Style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }
        public void SetFontUnit(GraphicsUnit unit)
        {
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            Font font = new Font(orgFont.FontFamily, orgFont.Size, orgFont.Style, unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        public void SetFontBold(bool bold)
        {
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            FontStyle style = orgFont.Style;
            // Sets or clears only the Bold bit and keeps the other style flags; for example,
            // Italic with bold true becomes Bold | Italic.
            style = bold ? style | FontStyle.Bold : style & ~FontStyle.Bold;
            Font font = new Font(orgFont.FontFamily, orgFont.Size, style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        public void SetFontItalic(bool italic)
        {
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            FontStyle style = orgFont.Style;
            style = italic ? style | FontStyle.Italic : style & ~FontStyle.Italic;
            Font font = new Font(orgFont.FontFamily, orgFont.Size, style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        public void SetFontStrikeout(bool strikeout)
        {
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            FontStyle style = orgFont.Style;
            style = strikeout ? style | FontStyle.Strikeout : style & ~FontStyle.Strikeout;
            Font font = new Font(orgFont.FontFamily, orgFont.Size, style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        public void SetFontUnderline(bool underline)
        {
            Font orgFont = (m_node.TopLabel as DiagramText).PointFont;
            FontStyle style = orgFont.Style;
            style = underline ? style | FontStyle.Underline : style & ~FontStyle.Underline;
            Font font = new Font(orgFont.FontFamily, orgFont.Size, style, orgFont.Unit, orgFont.GdiCharSet, orgFont.GdiVerticalFont);
            this.SetFont(font);
        }

        [Category("Display")]
        [Browsable(false)]
        [DisplayName("Font Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color TextColor
        {
            get { return _tmpTextColor; }
            set
            {
                // Color.Empty is ignored, so the staged text colour is never reset to empty
                // through this setter.
                if (value == Color.Empty)
                { return; }

                _tmpTextColor = value;
            }
        }

        /// <summary>
        /// Does nothing when the node has no top label, and then the staging field is not updated
        /// either.
        /// </summary>
        public void SetTextColor(Color color)
        {
            // Undo対象とする
            if (m_node.TopLabel != null)
            {
                Changed(DiagramDocHint.HINT_OBJECT_INFO_TEXT_COLOR, m_node.TopLabel.TextColor, color);
                m_node.TopLabel.TextColor = color;
                _tmpTextColor = color;
            }
        }

        [Category("Display")]
        [DisplayName("Font Color")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayTextColor
        {
            // This visible wrapper stands in for the hidden TextColor property in the grid.
            get { return m_textColor; }
            set { m_textColor = value; }
        }

        public void SetDisplayTextColor(PropertyColor color)
        {
            // The node is updated first; then only the Color of the wrapper this info already
            // holds is overwritten, so the wrapper passed in is not stored.
            this.SetTextColor(color.Color);
            m_textColor.Color = color.Color;
        }

        public void SetDisplayTextColorOpacity(byte opacity)
        {
            // Keeps the RGB of the staged text colour and replaces only its alpha; for example,
            // opacity 128 on staged opaque red gives ARGB (128, 255, 0, 0). The staged colour is
            // used, so a value staged but not yet applied is what gets its alpha changed.
            this.SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
            m_textColor.Opacity = opacity;
        }

        [Category("Display")]
        [Browsable(false)]
        [DisplayName("Background Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color BackColor
        {
            get { return _tmpBackColor; }
            set
            {
                if (value == Color.Empty)
                { return; }

                _tmpBackColor = value;
            }
        }

        /// <summary>
        /// Applies only when the icon is a GoRectangle; otherwise nothing is recorded or staged.
        /// </summary>
        public void SetBackColor(Color color)
        {
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                // Undo対象とする
                Changed(DiagramDocHint.HINT_OBJECT_INFO_BACK_COLOR, rect.BrushColor, color);
                rect.BrushColor = color;
                // The same rectangle object is assigned back to the node's Icon after its brush
                // colour changes.
                m_node.Icon = rect;
                _tmpBackColor = color;
            }
        }

        [Category("Display")]
        [DisplayName("Background Color")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayBackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; }
        }

        public void SetDisplayBackColor(PropertyColor color)
        {
            this.SetBackColor(color.Color);
            m_backColor.Color = color.Color;
        }

        public void SetDisplayBackColorOpacity(byte opacity)
        {
            // Same alpha-only rule as the text colour: the RGB comes from the staged background
            // colour.
            this.SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
            m_backColor.Opacity = opacity;
        }

        [Category("Display")]
        [Browsable(false)]
        [DisplayName("Foreground Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color ForegroundColor
        {
            get { return _tmpForegroundColor; }
            set
            {
                if (value == Color.Empty)
                { return; }

                _tmpForegroundColor = value;
            }
        }

        public void SetForegroundColor(Color color)
        {
            // Same pattern as SetBackColor, but for the rectangle's brush foreground colour.
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                // Undo対象とする
                Changed(DiagramDocHint.HINT_OBJECT_INFO_FORE_COLOR, rect.BrushForeColor, color);
                rect.BrushForeColor = color;
                m_node.Icon = rect;
                _tmpForegroundColor = color;
            }
        }

        [Category("Display")]
        [DisplayName("Foreground Color")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayForegroundColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; }
        }

        public void SetDisplayForegroundColor(PropertyColor color)
        {
            this.SetForegroundColor(color.Color);
            m_foreColor.Color = color.Color;
        }

        public void SetDisplayForegroundColorOpacity(byte opacity)
        {
            this.SetForegroundColor(Color.FromArgb(opacity, _tmpForegroundColor));
            m_foreColor.Opacity = opacity;
        }

        [Category("Display")]
        [Browsable(false)]
        [DisplayName("Border Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color BorderColor
        {
            get { return _tmpBorderColor; }
            set
            {
                if (value == Color.Empty)
                { return; }

                _tmpBorderColor = value;
            }
        }

        public void SetBorderColor(Color color)
        {
            // Same pattern as SetBackColor, but for the rectangle's pen colour.
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                // Undo対象とする
                Changed(DiagramDocHint.HINT_OBJECT_INFO_BORDER_COLOR, rect.PenColor, color);
                rect.PenColor = color;
                m_node.Icon = rect;
                _tmpBorderColor = color;
            }
        }

        [Category("Display")]
        [DisplayName("Border Color")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayBorderColor
        {
            get { return m_borderColor; }
            set { m_borderColor = value; }
        }

        public void SetDisplayBorderColor(PropertyColor color)
        {
            this.SetBorderColor(color.Color);
            m_borderColor.Color = color.Color;
        }

        public void SetDisplayBorderColorOpacity(byte opacity)
        {
            this.SetBorderColor(Color.FromArgb(opacity, _tmpBorderColor));
            m_borderColor.Opacity = opacity;
        }

        [Category("Display")]
        [DisplayName("Brush Style")]
        public GoBrushStyle BrushStyle
        {
            get { return _tmpStyle; }
            set { _tmpStyle = value; }
        }

        public void SetBrushStyle(GoBrushStyle style)
        {
            // Undo対象とする
            Changed(DiagramDocHint.HINT_OBJECT_INFO_BRUSH_STYLE, m_node.Shape.BrushStyle, style);
            m_node.Shape.BrushStyle = style;

            _tmpStyle = style;
        }

        [Category("Display")]
        [TypeConverter(typeof(NoErrorPointConverter))]
        public Point Location
        {
            // The icon's floating-point location is truncated to whole units for the grid.
            get { return Point.Truncate(m_node.Icon.Location); }
            set
            {
                // サイズに合わせて位置を修正する
                System.Drawing.Point loc = Point.Truncate(Utility.AdjustPosition(value, this.Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, m_node.Parent));


                // Returns before opening a transaction when the adjusted point equals the current
                // one, so no empty transaction or record is created.
                if (Point.Truncate(m_node.Icon.Location) == loc)
                    return;

                this.StartValueChange();

                // Undo対象とする
                Changed(DiagramDocHint.HINT_OBJECT_INFO_LOCATION, Point.Truncate(m_node.Icon.Location), loc);
                m_node.Icon.Location = loc;

                // 親のサイズに位置とサイズを調整する
                m_node.RefreshSizeParent();

                this.EndValueChange();
            }
        }

        [Category("Display")]
        [TypeConverter(typeof(NoErrorSizeConverter))]
        public Size Size
        {
            get { return _tmpSize; }
            set
            {
                Size sz = value;

                // Only DiagramRectangle icons are clamped, using the current location, the view's
                // maximum location, the icon's MinimumSize, OBJECT_MAX_SIZE and the parent. Other
                // icons stage the value as given.
                if (m_node.Icon is DiagramRectangle)
                {
                    DiagramRectangle rectIcon = m_node.Icon as DiagramRectangle;

                    SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
                    sz = Utility.AdjustSize(this.Location, sz, DesignerDefVal.VIEW_MAX_LOCATION, rectIcon.MinimumSize, max, m_node.Parent).ToSize();
                }

                // The setter only stages the size; SetSize or SetSizeUndo applies it to the node.
                _tmpSize = sz;
            }
        }

        /// <summary>
        /// Records and applies the size with no clamping, no equality check and no parent refresh.
        /// The staged size is then read back from the icon, so it holds whatever the icon accepted.
        /// </summary>
        public void SetSizeUndo(Size size)
        {
            Changed(DiagramDocHint.HINT_OBJECT_INFO_SIZE, m_node.Icon.Size.ToSize(), size);
            m_node.Icon.Size = size;
            _tmpSize = m_node.Icon.Size.ToSize();
        }

        /// <summary>
        /// Clamps the size for DiagramRectangle icons the same way the Size setter does, and skips
        /// any size equal to the icon's current size.
        /// </summary>
        public void SetSize(Size size)
        {
            if (m_node.Icon is DiagramRectangle)
            {
                DiagramRectangle rectIcon = m_node.Icon as DiagramRectangle;
                SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
                SizeF newSize = Utility.AdjustSize(this.Location, size, DesignerDefVal.VIEW_MAX_LOCATION, rectIcon.MinimumSize, max, m_node.Parent);

                size = newSize.ToSize();
            }

            var iconSize = m_node.Icon.Size;
            if (iconSize.ToSize() == size)
                return;

            // Undo対象とする
            Changed(DiagramDocHint.HINT_OBJECT_INFO_SIZE, m_node.Icon.Size.ToSize(), size);
            m_node.Icon.Size = size;
            // Reading the icon back keeps the staging field equal to the size the icon really
            // took.
            _tmpSize = m_node.Icon.Size.ToSize();

            // Runs after the resize so the parent is adjusted to the node's new size.
            m_node.RefreshSizeParent();
        }

        public void SetSizeWidth(int width)
        {
            // Starts from the icon's real size, not the staged one, and replaces only the width
            // before the usual clamping in SetSize.
            Size newSize = m_node.Icon.Size.ToSize();
            newSize.Width = width;
            this.SetSize(newSize);
        }

        public void SetSizeHeight(int height)
        {
            Size newSize = m_node.Icon.Size.ToSize();
            newSize.Height = height;
            this.SetSize(newSize);
        }

        [Category("Display")]
        [DisplayName("Output Wiring Step")]
        [TypeConverter(typeof(NoErrorSingleConverter))]
        public float FromEndSegmentLengthStep
        {
            get { return _tmpFromEndSegmentLengthStep; }
            set
            {
                // Only an upper bound applies: 1500 is staged as 999, while zero and negative
                // values pass unchanged.
                float num = (999f < value ? 999f : value);
                _tmpFromEndSegmentLengthStep = num;
            }
        }

        public void SetFromEndSegmentLengthStep(float val)
        {
            // Uses the same 999 cap as the property setter, then returns early if the node already
            // has that value.
            val = (999f < val ? 999f : val);

            if (m_node.FromEndSegmentLengthStep == val)
                return;

            Changed(DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_FROM, m_node.FromEndSegmentLengthStep, val);

            m_node.FromEndSegmentLengthStep = val;
            _tmpFromEndSegmentLengthStep = val;

            GoNodeLinkEnumerator links = m_node.Links;
            // Every link attached to the node is re-routed so the new step shows at once. The
            // foreach casts each link to DiagramLink, and a link of another type would throw
            // InvalidCastException.
            foreach (DiagramLink link in links)
            {
                link.UpdateRoute();
            }
        }

        [Category("Display")]
        [DisplayName("Input Wiring Step")]
        [TypeConverter(typeof(NoErrorSingleConverter))]
        public float ToEndSegmentLengthStep
        {
            get { return _tmpToEndSegmentLengthStep; }
            set
            {
                float num = (999f < value ? 999f : value);
                _tmpToEndSegmentLengthStep = num;
            }
        }

        public void SetToEndSegmentLengthStep(float val)
        {
            // Mirrors SetFromEndSegmentLengthStep for the input-side step: cap at 999, skip if
            // unchanged, record, apply, stage and re-route the links.
            val = (999f < val ? 999f : val);

            if (m_node.ToEndSegmentLengthStep == val)
                return;
            Changed(DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_TO, m_node.ToEndSegmentLengthStep, val);

            m_node.ToEndSegmentLengthStep = val;
            _tmpToEndSegmentLengthStep = val;

            GoNodeLinkEnumerator links = m_node.Links;
            foreach (DiagramLink link in links)
            {
                link.UpdateRoute();
            }
        }

        #endregion


        /// <summary>
        /// Opens a document transaction and returns false when the node has no document. Callers
        /// pair it with EndValueChange and do not check the result, so the node is still changed
        /// outside a transaction.
        /// </summary>
        private bool StartValueChange()
        {
            bool ret = true;

            if (m_node.Document != null)
            {
                DiagramDoc doc = m_node.Document as DiagramDoc;
                doc.StartTransaction();
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        private bool EndValueChange()
        {
            bool ret = true;

            if (m_node.Document != null)
            {
                DiagramDoc doc = m_node.Document as DiagramDoc;

                // The info change is reported before the transaction closes, so it is part of the
                // same "Info Edit" unit.
                doc.InfoValueChanged(this.m_node);

                doc.FinishTransaction("Info Edit");
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        #region GoObjectの実装

        /// <summary>
        /// Forwards a change record to the node with a subhint from DiagramDocHint and the old and
        /// new values. Without a node, as after Clone, it does nothing.
        /// </summary>
        public void Changed(int subhint, object oldval, object newval)
        {
            if (m_node == null) { return; }

            m_node.Changed(subhint, oldval, newval);
        }

        /// <summary>
        /// Compares the name against each property's name from Utility.GetPropName. For example,
        /// the name of Size gives HINT_OBJECT_INFO_SIZE. Unlisted names, such as Type or the
        /// Display colour properties, fall through to the general HINT_OBJECT_INFO.
        /// </summary>
        public int GetSubHint(string propertyName)
        {
            if (propertyName == Utility.GetPropName(() => Label))
            { return DiagramDocHint.HINT_OBJECT_INFO_LABEL; }
            else if (propertyName == Utility.GetPropName(() => Font))
            { return DiagramDocHint.HINT_OBJECT_INFO_FONT; }
            else if (propertyName == Utility.GetPropName(() => TextColor))
            { return DiagramDocHint.HINT_OBJECT_INFO_TEXT_COLOR; }
            else if (propertyName == Utility.GetPropName(() => BackColor))
            { return DiagramDocHint.HINT_OBJECT_INFO_BACK_COLOR; }
            else if (propertyName == Utility.GetPropName(() => ForegroundColor))
            { return DiagramDocHint.HINT_OBJECT_INFO_FORE_COLOR; }
            else if (propertyName == Utility.GetPropName(() => BorderColor))
            { return DiagramDocHint.HINT_OBJECT_INFO_BORDER_COLOR; }
            else if (propertyName == Utility.GetPropName(() => BrushStyle))
            { return DiagramDocHint.HINT_OBJECT_INFO_BRUSH_STYLE; }
            else if (propertyName == Utility.GetPropName(() => Location))
            { return DiagramDocHint.HINT_OBJECT_INFO_LOCATION; }
            else if (propertyName == Utility.GetPropName(() => Size))
            { return DiagramDocHint.HINT_OBJECT_INFO_SIZE; }
            else if (propertyName == Utility.GetPropName(() => FromEndSegmentLengthStep))
            { return DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_FROM; }
            else if (propertyName == Utility.GetPropName(() => ToEndSegmentLengthStep))
            { return DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_TO; }

            return DiagramDocHint.HINT_OBJECT_INFO;
        }

        /// <summary>
        /// Compares staged values on both infos and calls the matching Set method only for those
        /// that differ, so each difference becomes its own change record. Label, Type and Location
        /// are not copied, and the method always returns true.
        /// </summary>
        public bool Copy(DiagramNodeInfo srcInfo)
        {
            bool ret = true;

            if (this.BackColor != srcInfo.BackColor)
            {
                this.SetBackColor(srcInfo.BackColor);
            }
            if (this.BorderColor != srcInfo.BorderColor)
            {
                this.SetBorderColor(srcInfo.BorderColor);
            }
            if (this.BrushStyle != srcInfo.BrushStyle)
            {
                this.SetBrushStyle(srcInfo.BrushStyle);
            }
            if (this.Font != srcInfo.Font)
            {
                this.SetFont(srcInfo.Font);
            }
            if (this.ForegroundColor != srcInfo.ForegroundColor)
            {
                this.SetForegroundColor(srcInfo.ForegroundColor);
            }
            if (this.TextColor != srcInfo.TextColor)
            {
                this.SetTextColor(srcInfo.TextColor);
            }

            if (this.Size != srcInfo.Size)
            {
                // Goes through SetSize, so the source size is clamped to this node's location,
                // parent and icon limits and may not arrive exactly.
                this.SetSize(srcInfo.Size);
            }
            if (this.FromEndSegmentLengthStep != srcInfo.FromEndSegmentLengthStep)
            {
                this.SetFromEndSegmentLengthStep(srcInfo.FromEndSegmentLengthStep);
            }
            if (this.ToEndSegmentLengthStep != srcInfo.ToEndSegmentLengthStep)
            {
                this.SetToEndSegmentLengthStep(srcInfo.ToEndSegmentLengthStep);
            }

            // 入力PORT
            for (int i = 0; i < this.Node.LeftPortsCount; i++)
            {
                DiagramPort port = this.Node.GetLeftPort(i) as DiagramPort;
                DiagramPort srcPort = srcInfo.Node.GetLeftPort(i) as DiagramPort;

                if (port != null && srcPort != null)
                {
                    port.Info.Copy(srcPort.Info);
                }
            }

            // 出力PORT
            for (int i = 0; i < this.Node.RightPortsCount; i++)
            {
                DiagramPort port = this.Node.GetRightPort(i) as DiagramPort;
                DiagramPort srcPort = srcInfo.Node.GetRightPort(i) as DiagramPort;

                if (port != null && srcPort != null)
                {
                    port.Info.Copy(srcPort.Info);
                }
            }

            return ret;
        }

        #endregion
    }
}
