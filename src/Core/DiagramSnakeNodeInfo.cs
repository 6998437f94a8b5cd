/*
 * Lets a property grid edit a DiagramSnakeNode without changing it directly. The grid-facing
 * setters for label, font, colors, brush style, size and wiring steps write only to staged `_tmp`
 * fields. The matching Set* methods write the node, pass the old and new value to the node's
 * Changed with a numeric sub-hint, and then refresh the staged field. The constructor fills the
 * staged fields from the node and builds four PropertyColor wrappers bound to this instance. The
 * Type and Location setters instead write the node at once, inside a document transaction opened
 * by StartValueChange and closed by EndValueChange. GetSubHint maps property names to the same
 * hints, and Copy replays another instance's values through the Set* methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Designer.UI;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using Northwoods.Go;

using System.Xml.Serialization;
using System.Windows.Forms;
using Designer.Memory;

namespace Designer.Core
{
    /// <summary>
    /// スネークノードの情報
    /// </summary>
    [Serializable]
    public class DiagramSnakeNodeInfo :
        IDiagramNodeInfo, IDiagramInfo, ICloneable
    {
        // 関連するノード
        protected DiagramSnakeNode m_node = null;

        // プロパティエディタの用の値
        private PropertyColor m_textColor = null;
        private PropertyColor m_backColor = null;
        private PropertyColor m_foreColor = null;
        private PropertyColor m_borderColor = null;

        // 一次的な情報を保存しておく場所
        private string _tmpLabel;
        /// <summary>
        /// Staged values shown by the grid: property setters only change these, and each Set*
        /// method writes the node first and then overwrites the matching field here, so the two
        /// stay equal after a Set* call.
        /// </summary>
        private Font _tmpFont = null;
        private Color _tmpTextColor;
        private Color _tmpBackColor;
        private Color _tmpForegroundColor;
        private Color _tmpBorderColor;
        private GoBrushStyle _tmpStyle;
        private Size _tmpSize = Size.Empty;
        private float _tmpFromEndSegmentLengthStep = 0f;
        private float _tmpToEndSegmentLengthStep = 0f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DiagramSnakeNodeInfo(DiagramSnakeNode node)
        {
            // The node must be non-null with a TopLabel, and its Icon must be a GoRectangle,
            // otherwise the casts below throw InvalidCastException; Shape must also be present for
            // the brush style read.
            m_node = node;
            _tmpLabel = m_node.TopLabel.Text;
            m_node.GetPointFont(out _tmpFont);
            _tmpTextColor = m_node.TopLabel.TextColor;
            _tmpBackColor = ((GoRectangle)m_node.Icon).BrushColor;
            _tmpForegroundColor = ((GoRectangle)m_node.Icon).BrushForeColor;
            _tmpBorderColor = ((GoRectangle)m_node.Icon).PenColor;
            _tmpStyle = m_node.Shape.BrushStyle;
            _tmpSize = m_node.Icon.Size.ToSize();
            _tmpFromEndSegmentLengthStep = m_node.FromEndSegmentLengthStep;
            _tmpToEndSegmentLengthStep = m_node.ToEndSegmentLengthStep;

            // Each wrapper is given this instance and the name of the matching hidden Color
            // property; they are created after the staged colors so the names refer to filled-in
            // properties.
            m_textColor = new PropertyColor(this, Utility.GetPropName<Color>(() => TextColor));
            m_backColor = new PropertyColor(this, Utility.GetPropName<Color>(() => BackColor));
            m_foreColor = new PropertyColor(this, Utility.GetPropName<Color>(() => ForegroundColor));
            m_borderColor = new PropertyColor(this, Utility.GetPropName<Color>(() => BorderColor));
        }

        /// <summary>
        /// 複製
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the staged Font and other
            // references; the node link and the four wrappers, which are bound to the original
            // instance, are cleared so the clone is detached from both.
            DiagramSnakeNodeInfo info = (DiagramSnakeNodeInfo)MemberwiseClone();
            info.Node = null;
            info.DisplayTextColor = null;
            info.DisplayBackColor = null;
            info.DisplayForegroundColor = null;
            info.DisplayBorderColor = null;
            return info;
        }

        // UID
        [Description("GUID")]
        [CategoryAttribute("\tComponent"), Browsable(false)]
        public Guid UID
        {
            get
            {
                // Requires Node to be set; on a detached clone, where Node is null, this getter
                // throws NullReferenceException.
                return m_node.UID;
            }
        }

        /// <summary>
        /// ノード
        /// </summary>
        [Browsable(false)]
        public DiagramSnakeNode Node
        {
            get { return m_node; }
            set
            {
                m_node = value;
            }
        }

        /// <summary>
        /// 種類名
        /// </summary>
        [CategoryAttribute("\tComponent"),
        DisplayName("Component Type")]
        public string Name
        {
            get
            {
                // With no node or no Snake, an empty string is shown instead of throwing.
                if (m_node != null && m_node.Snake != null)
                {
                    return m_node.Snake.DispName;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Form
        /// </summary>
        [CategoryAttribute("\tComponent"),
        DisplayName("Form"),
        TypeConverter(typeof(FormConverter)),
        Editor(typeof(SnakeTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Type
        {
            get { return m_node.Type; }
            set
            {
                // The change is reported before assigning, so the old value passed with hint 10611
                // is still the node's current Type, and the whole edit lands in one "Info Edit"
                // transaction.
                StartValueChange();
                Changed(10611, m_node.Type, value);
                m_node.Type = value;
                EndValueChange();
            }
        }

        // ラベル
        [CategoryAttribute("\tComponent")]
        public string Label
        {
            get { return _tmpLabel; }
            set
            {
                // Trims and strips control characters before staging, so "  Amp1 " is staged as
                // "Amp1"; a null value throws here because Trim is called on it.
                string label = value.Trim();
                label = Utility.GetStringStroppedCtrlChar(label);
                // Without a node nothing is staged, so the grid keeps showing the previous label.
                if (m_node == null)
                    return;

                DiagramDoc doc = m_node.Document as DiagramDoc;
                if (doc != null)
                {
                    Device device = doc.Device;
                    // The duplicate check runs only when the document's device belongs to a
                    // LocalDatabase that is not busy and the label actually differs; if
                    // DoubleCheck rejects it, the staged label is left unchanged.
                    if (device != null && device.Parent is LocalDatabase)
                    {
                        LocalDatabase db = device.Parent as LocalDatabase;
                        if (!db.Busy && label != _tmpLabel)
                        {
                            if (!m_node.DoubleCheck(label))
                                return;
                        }
                    }
                }

                _tmpLabel = label;
            }
        }
        /// <summary>
        /// Unlike the Label setter, this writes the node: it reports the old and new text with hint
        /// 10600, sets the node label and the staged label, then, if the node is in a DiagramDoc,
        /// saves the sound flow file and records an EditName command.
        /// </summary>
        public void SetLabel(string label)
        {
            string l = label.Trim();
            l = Utility.GetStringStroppedCtrlChar(l);            

            Changed(10600, m_node.Label.Text, label);
            m_node.Label.Text = label;
            _tmpLabel = label;

            DiagramDoc doc = m_node.Document as DiagramDoc;
            if (doc != null)
            {
                doc.SaveSoundFlowFile(false);
                doc.SetSoundFlowCommand(DiagramDoc.InsertType.EditName);
            }
        }
        /// <summary>
        /// フォント
        /// </summary>
        [CategoryAttribute("Display"),
        TypeConverter(typeof(FilteredFontConverter)),
        Editor(typeof(FontTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Font Font
        {
            get { return _tmpFont; }
            set
            {
                // A null font is ignored; sizes above 500 are rebuilt at 500 with the same family,
                // style, unit, charset and vertical flag, so a 720 font is staged as 500.
                if (value == null)
                    return;

                if (value.Size > 500)
                    _tmpFont = new Font(value.FontFamily, 500, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
                else
                    _tmpFont = value;
            }
        }
        public void SetFont(Font font)
        {
            // An oversized font is not applied as given: SetFontSize(500) rebuilds from the
            // label's current font, so only the size is changed and the family and style of the
            // passed font are dropped.
            if (font.Size > 500)
            {
                SetFontSize(500.0f);
                return;
            }

            Font oldfont = null;
            // The staged font and the change report with hint 10601 happen only when the node
            // returns its current font and accepts the new one, so a rejected font leaves both
            // unchanged.
            if (m_node.GetPointFont(out oldfont))
            {
                if (m_node.SetPointFont(font))
                {
                    _tmpFont = font;
                    Changed(10601, oldfont, font);
                }
            }
        }
        public void SetFontName(string name)
        {
            // Each SetFont* helper rebuilds the label's current PointFont with one attribute
            // changed and sends it through SetFont, so the 500 cap and change reporting apply the
            // same way.
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            Font f = new Font(
                name,
                currentfont.Size, currentfont.Style, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);
            
            SetFont(f);
        }
        public void SetFontSize(float size)
        {
            // The cap compares the truncated value, so 500.7 passes here, but SetFont then sees
            // 500.7 > 500 and calls back with exactly 500.0.
            if ((int)size > 500)
                size = 500;

            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;

            // An unchanged size returns before building a font, so no change is reported.
            if (currentfont.Size == size)
                return;

            Font f = new Font(
                currentfont.FontFamily,
                size, currentfont.Style, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);

            SetFont(f);
        }
        public void SetFontUnit(GraphicsUnit unit)
        {
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            Font f = new Font(
                currentfont.FontFamily,
                currentfont.Size, currentfont.Style, unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);

            SetFont(f);
        }
        public void SetFontBold(bool bold)
        {
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            FontStyle fs = currentfont.Style;
            // Only the Bold bit is toggled; for example, Bold|Italic with bold false becomes
            // Italic.
            fs = (bold == true) ? (fs | FontStyle.Bold) : (fs & ~FontStyle.Bold);

            Font f = new Font(
                currentfont.FontFamily,
                currentfont.Size, fs, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);
            SetFont(f);
        }
        public void SetFontItalic(bool italic)
        {
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            FontStyle fs = currentfont.Style;
            fs = (italic == true) ? (fs | FontStyle.Italic) : (fs & ~FontStyle.Italic);

            Font f = new Font(
                currentfont.FontFamily,
                currentfont.Size, fs, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);
            SetFont(f);
        }
        public void SetFontStrikeout(bool strikeout)
        {
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            FontStyle fs = currentfont.Style;
            fs = (strikeout == true) ? (fs | FontStyle.Strikeout) : (fs & ~FontStyle.Strikeout);

            Font f = new Font(
                currentfont.FontFamily,
                currentfont.Size, fs, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);
            SetFont(f);
        }
        public void SetFontUnderline(bool underline)
        {
            Font currentfont = (m_node.TopLabel as DiagramTextBase).PointFont;
            FontStyle fs = currentfont.Style;
            fs = (underline == true) ? (fs | FontStyle.Underline) : (fs & ~FontStyle.Underline);

            Font f = new Font(
                currentfont.FontFamily,
                currentfont.Size, fs, currentfont.Unit, currentfont.GdiCharSet, currentfont.GdiVerticalFont);
            SetFont(f);
        }

        /// <summary>
        /// 文字の色
        /// </summary>
        [Browsable(false),
        Category("Display"),
        DisplayName("Font Color (隠し)"),
        TypeConverter(typeof(ColorTypeConverter)),
        Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color TextColor
        {
            get { return _tmpTextColor; }
            set
            {
                // Color.Empty is ignored; any other color is only staged until SetTextColor writes
                // the label.
                if (value == Color.Empty)
                    return;

                _tmpTextColor = value;
            }
        }
        public void SetTextColor(Color color)
        {
            // With no TopLabel the call does nothing: no report, and the staged color is kept.
            if (m_node.TopLabel != null)
            {
                Changed(10602, m_node.TopLabel.TextColor, color);
                m_node.TopLabel.TextColor = color;
                _tmpTextColor = color;
            }
        }
        /// <summary>
        /// フォント色
        /// </summary>
        [Category("Display"),
        DisplayName("Font Color"),
        TypeConverter(typeof(PropertyColorTypeConverter)),
        Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PropertyColor DisplayTextColor
        {
            get { return m_textColor; }
            set
            {
                m_textColor = value;
            }
        }
        public void SetDisplayTextColor(PropertyColor color)
        {
            // Applies the wrapper's color to the node, then copies it into this instance's own
            // wrapper instead of replacing the wrapper object.
            SetTextColor(color.Color);
            m_textColor.Color = color.Color;
        }
        public void SetDisplayTextColorOpacity(byte opacity)
        {
            // FromArgb keeps the staged color's RGB and replaces only alpha: staged opaque red
            // with opacity 128 becomes (128, 255, 0, 0).
            SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
            m_textColor.Opacity = opacity;
        }

        /// <summary>
        /// 背景の色
        /// </summary>
        [Browsable(false),
        Category("Display"),
        DisplayName("Background Color (隠し)"),
        TypeConverter(typeof(ColorTypeConverter)),
        Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color BackColor
        {
            get { return _tmpBackColor; }
            set
            {
                // As with TextColor, Color.Empty is ignored and other colors are only staged.
                if (value == Color.Empty)
                    return;

                _tmpBackColor = value;
            }
        }
        public void SetBackColor(Color color)
        {
            // Only a GoRectangle icon is handled; for any other icon type, no report is made and
            // nothing is staged.
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                Changed(10603, rect.BrushColor, color);
                rect.BrushColor = color;
                // The same rectangle object is assigned back to Icon after its brush color is
                // changed.
                m_node.Icon = rect;
                _tmpBackColor = color;
            }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        [Category("Display"),
        DisplayName("Background Color"),
        TypeConverter(typeof(PropertyColorTypeConverter)),
        Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PropertyColor DisplayBackColor
        {
            get { return m_backColor; }
            set
            {
                m_backColor = value;
            }
        }
        public void SetDisplayBackColor(PropertyColor color)
        {
            // Follows the text-color pattern: the node is updated through SetBackColor, and the
            // existing wrapper's Color is overwritten.
            SetBackColor(color.Color);
            m_backColor.Color = color.Color;
        }
        public void SetDisplayBackColorOpacity(byte opacity)
        {
            // Uses the staged background color's RGB with the new alpha, as for the text color.
            SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
            m_backColor.Opacity = opacity;
        }

        /// <summary>
        /// 前景の色(模様)
        /// </summary>
        [Browsable(false)]
        [Category("Display"),
        DisplayName("Foreground Color (隠し)"),
        TypeConverter(typeof(ColorTypeConverter)),
        Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color ForegroundColor
        {
            get { return _tmpForegroundColor; }
            set
            {
                // Color.Empty is ignored; the foreground (pattern) color is only staged here.
                if (value == Color.Empty)
                    return;

                _tmpForegroundColor = value;
            }
        }
        public void SetForegroundColor(Color color)
        {
            // Writes BrushForeColor of a GoRectangle icon with hint 10604; other icon types are
            // skipped.
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                Changed(10604, rect.BrushForeColor, color);
                rect.BrushForeColor = color;
                m_node.Icon = rect;
                _tmpForegroundColor = color;
            }
        }
        /// <summary>
        /// 前景色
        /// </summary>
        [Category("Display"),
        DisplayName("Foreground Color"),
        TypeConverter(typeof(PropertyColorTypeConverter)),
        Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PropertyColor DisplayForegroundColor
        {
            get { return m_foreColor; }
            set
            {
                m_foreColor = value;
            }
        }
        public void SetDisplayForegroundColor(PropertyColor color)
        {
            // The node is updated first, then the existing foreground wrapper takes the new color.
            SetForegroundColor(color.Color);
            m_foreColor.Color = color.Color;
        }
        public void SetDisplayForegroundColorOpacity(byte opacity)
        {
            // Keeps the staged foreground RGB and replaces only alpha.
            SetForegroundColor(Color.FromArgb(opacity, _tmpForegroundColor));
            m_foreColor.Opacity = opacity;
        }

        /// <summary>
        /// 枠線の色
        /// </summary>
        [Browsable(false)]
        [Category("Display"),
        DisplayName("Border Color (隠し)"),
        TypeConverter(typeof(ColorTypeConverter)),
        Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color BorderColor
        {
            get { return _tmpBorderColor; }
            set
            {
                // Color.Empty is ignored; the border color is only staged here.
                if (value == Color.Empty)
                    return;

                _tmpBorderColor = value;
            }
        }
        public void SetBorderColor(Color color)
        {
            // The border is the rectangle's pen color and is reported with hint 10605; a
            // non-GoRectangle icon leaves everything unchanged.
            GoRectangle rect = m_node.Icon as GoRectangle;
            if (rect != null)
            {
                Changed(10605, rect.PenColor, color);
                rect.PenColor = color;
                m_node.Icon = rect;
                _tmpBorderColor = color;
            }        
        }
        /// <summary>
        /// 枠線
        /// </summary>
        [Category("Display"),
        DisplayName("Border Color"),
        TypeConverter(typeof(PropertyColorTypeConverter)),
        Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PropertyColor DisplayBorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
            }
        }
        public void SetDisplayBorderColor(PropertyColor color)
        {
            // The node is updated first, then the existing border wrapper takes the new color.
            SetBorderColor(color.Color);
            m_borderColor.Color = color.Color;
        }
        public void SetDisplayBorderColorOpacity(byte opacity)
        {
            // Keeps the staged border RGB and replaces only alpha.
            SetBorderColor(Color.FromArgb(opacity, _tmpBorderColor));
            m_borderColor.Opacity = opacity;
        }

        /// <summary>
        /// 模様
        /// </summary>
        [Category("Display"),
        DisplayName("Brush Style")]
        public GoBrushStyle BrushStyle
        {
            get { return _tmpStyle; }
            // Only staged; SetBrushStyle applies it to the node's Shape.
            set { _tmpStyle = value; }
        }
        public void SetBrushStyle(GoBrushStyle style)
        {
            // There is no equality check here, so the change is reported with hint 10606 even when
            // the style is the same.
            Changed(10606, m_node.Shape.BrushStyle, style);
            m_node.Shape.BrushStyle = style; ;
            _tmpStyle = style;
        }

        /// <summary>
        /// 位置
        /// </summary>
        [Category("Display"),
        TypeConverter(typeof(NoErrorPointConverter))]
        public Point Location
        {
            // Float coordinates are truncated toward zero, so (10.9, 20.2) is shown as (10, 20).
            get { return Point.Truncate(m_node.Icon.Location); }
            set
            {
                // The target is clamped between the view's minimum and maximum locations relative
                // to the parent, using the staged Size rather than the icon's current size.
                Point correctedValue = Point.Truncate(
                    Utility.AdjustPosition(value, Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, m_node.Parent));

                // A target equal to the current truncated location returns before a transaction is
                // opened.
                if (Point.Truncate(m_node.Icon.Location) == correctedValue)
                    return;

                StartValueChange();
                Changed(10607, Point.Truncate(m_node.Icon.Location), correctedValue);
                m_node.Icon.Location = correctedValue;
                // Moving the icon can change the area the parent must cover, so the parent is
                // resized inside the same transaction.
                m_node.RefreshSizeParent();
                EndValueChange();
            }
        }
        /// <summary>
        /// サイズ
        /// </summary>
        [Category("Display"),
        TypeConverter(typeof(NoErrorSizeConverter))]
        public Size Size
        {
            get
            {
                return _tmpSize;
            }
            set
            {
                // Only DiagramRectangle icons are clamped between their MinimumSize and
                // OBJECT_MAX_SIZE, measured from the current Location; other icons are staged as
                // given.
                Size corrected = value;
                if (m_node.Icon is DiagramRectangle)
                {
                    DiagramRectangle asiowidget = m_node.Icon as DiagramRectangle;
                    SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
                    corrected = Utility.AdjustSize(Location, value, DesignerDefVal.VIEW_MAX_LOCATION, asiowidget.MinimumSize, max, m_node.Parent).ToSize();
                }
                this._tmpSize = corrected;
            }
        }
        /// <summary>
        /// Unlike SetSize, there is no clamping, no equality check and no parent refresh; the
        /// staged size is read back from the icon after assignment.
        /// </summary>
        public void SetSizeUndo(Size size)
        {
            Changed(10608, m_node.Icon.Size.ToSize(), size);
            m_node.Icon.Size = size;
            _tmpSize = m_node.Icon.Size.ToSize();
        }
        public void SetSize(Size size)
        {
            // ASIOウィジェットの場合
            if (m_node.Icon is DiagramRectangle)
            {
                DiagramRectangle asiowidget = m_node.Icon as DiagramRectangle;
                // ノードの大きさ
                SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
                // This is the same clamp as the Size setter, so a staged size and an applied size
                // agree for DiagramRectangle icons.
                SizeF corrected = Utility.AdjustSize(Location, size, DesignerDefVal.VIEW_MAX_LOCATION, asiowidget.MinimumSize, max, m_node.Parent);
                size = corrected.ToSize();
            }

            // 大きさが変わるか
            SizeF nodesize = m_node.Icon.Size;
            // ToSize truncates, so an icon 100.6 wide counts as 100, and asking for 100 changes
            // nothing.
            if (nodesize.ToSize() == size)
                return;

            Changed(10608, m_node.Icon.Size.ToSize(), size);
            m_node.Icon.Size = size;
            _tmpSize = m_node.Icon.Size.ToSize();

            // The parent is refreshed only after a real change, so its bounds can follow the new
            // icon size.
            m_node.RefreshSizeParent();
        }
        public void SetSizeWidth(int width)
        {
            // The current icon height is kept; only the width goes through SetSize and its clamp.
            Size size = m_node.Icon.Size.ToSize();
            size.Width = width;
            SetSize(size);
        }
        public void SetSizeHeight(int height)
        {
            // The current icon width is kept; only the height goes through SetSize and its clamp.
            Size size = m_node.Icon.Size.ToSize();
            size.Height = height;
            SetSize(size);
        }
 
        /// <summary>
        /// 出力配線のステップ
        /// </summary>
        [Category("Display"),
        DisplayName("Output Wiring Step"),
        TypeConverter(typeof(NoErrorSingleConverter))]
        public float FromEndSegmentLengthStep
        {
            get
            {
                return _tmpFromEndSegmentLengthStep;
            }
            set
            {
                // Only values above 999 are capped; 1500 becomes 999, while a negative value such
                // as -5 is staged unchanged.
                float val = (999 < value) ? 999 : value;
                _tmpFromEndSegmentLengthStep = val;
            }
        }
        public void SetFromEndSegmentLengthStep(float val)
        {
            val = (999 < val) ? 999 : val;
            // After the same cap, an unchanged step returns early with no report and no rerouting.
            if (m_node.FromEndSegmentLengthStep == val)
                return;

            Changed(10609, m_node.FromEndSegmentLengthStep, val);
            m_node.FromEndSegmentLengthStep = val;
            _tmpFromEndSegmentLengthStep = val;

            // Each link in Links is enumerated as a DiagramLink and rerouted so its route reflects
            // the new step.
            GoNodeLinkEnumerator l = m_node.Links;
            foreach (DiagramLink link in l)
                link.UpdateRoute();
        }

        /// <summary>
        /// 入力配線のステップ
        /// </summary>
        [Category("Display"),
        DisplayName("Input Wiring Step"),
        TypeConverter(typeof(NoErrorSingleConverter))]
        public float ToEndSegmentLengthStep
        {
            get
            {
                return _tmpToEndSegmentLengthStep;
            }
            set
            {
                // This uses the same cap as the output step: 999 is the ceiling, and lower values
                // pass through unchanged.
                float val = (999 < value) ? 999 : value;
                _tmpToEndSegmentLengthStep = val;
            }
        }
        public void SetToEndSegmentLengthStep(float val)
        {
            val = (999 < val) ? 999 : val;
            // An unchanged step does nothing; a changed one is reported with hint 10610 before the
            // node is written.
            if (m_node.ToEndSegmentLengthStep == val)
                return;

            Changed(10610, m_node.ToEndSegmentLengthStep, val);
            m_node.ToEndSegmentLengthStep = val;
            _tmpToEndSegmentLengthStep = val;

            // Links are rerouted after the step changes, as for the output step.
            GoNodeLinkEnumerator l = m_node.Links;
            foreach (DiagramLink link in l)
                link.UpdateRoute();
        }

        /// <summary>
        /// 値変更開始
        /// </summary>
        private bool StartValueChange()
        {
            bool flag = true;

            // Without a document, no transaction is opened and false is returned; callers still go
            // on to change the node.
            if (m_node.Document != null)
            {
                DiagramDoc doc = m_node.Document as DiagramDoc;
                doc.StartTransaction();
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 値変更終了
        /// </summary>
        private bool EndValueChange()
        {
            bool flag = true;

            if (m_node.Document != null)
            {
                DiagramDoc doc = m_node.Document as DiagramDoc;
                // The document is notified before the transaction is finished, so the notification
                // happens inside the same "Info Edit" transaction that StartValueChange opened;
                // the two must be called as a pair.
                doc.InfoValueChanged(m_node);
                doc.FinishTransaction("Info Edit");
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 値が変更された時に呼ばれる
        /// </summary>
        private void Changed(int subhint, object oldval, object newval)
        {
            // A detached instance, such as a clone whose Node was cleared, silently drops change
            // reports.
            if (m_node == null)
                return;

            m_node.Changed(subhint, oldval, newval);
        }

        /// <summary>
        /// プロパティの値の変化通知ヒントを取得する
        /// （値の変化のたびに動的に情報を変えることが出来ない）
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public int GetSubHint(string propertyName)
        {
            // These numbers match the hints passed to Changed by the setters, so "Font" maps to
            // 10601 and Type to 10611; any other name falls through to 10000.
            if(propertyName == Utility.GetPropName<string>(() => Label))
                return 10600;
            if(propertyName == Utility.GetPropName<Font>(() => Font))
                return 10601;
            if (propertyName == Utility.GetPropName<Color>(() => TextColor))
                return 10602;
            if (propertyName == Utility.GetPropName<Color>(() => BackColor))
                return 10603;
            if (propertyName == Utility.GetPropName<Color>(() => ForegroundColor))
                return 10604;
            if (propertyName == Utility.GetPropName<Color>(() => BorderColor))
                return 10605;
            if (propertyName == Utility.GetPropName<GoBrushStyle>(() => BrushStyle))
                return 10606;
            if (propertyName == Utility.GetPropName<Point>(() => Location))
                return 10607;
            if (propertyName == Utility.GetPropName<Size>(() => Size))
                return 10608;
            if (propertyName == Utility.GetPropName<float>(() => FromEndSegmentLengthStep))
                return 10609;
            if (propertyName == Utility.GetPropName<float>(() => ToEndSegmentLengthStep))
                return 10610;
            if (propertyName == Utility.GetPropName<string>(() => Type))
                return 10611;

            return 10000;
        }

        /// <summary>
        /// コピー
        /// </summary>
        public bool Copy(DiagramSnakeNodeInfo srcInfo)
        {
            // Staged values of this instance and the source are compared, and only the differing
            // ones are applied through the Set* methods, so each difference is reported
            // separately; label, type and location are not copied, and true is returned on every
            // path.
            bool ret = true;
            if(this.BackColor != srcInfo.BackColor)
                SetBackColor(srcInfo.BackColor);

            if (this.BorderColor != srcInfo.BorderColor)
                SetBorderColor(srcInfo.BorderColor);

            if (this.BrushStyle != srcInfo.BrushStyle)
                SetBrushStyle(srcInfo.BrushStyle);

            // Font does not overload ==, so this is a reference comparison, and an equal but
            // distinct Font still goes through SetFont.
            if (this.Font != srcInfo.Font)
                SetFont(srcInfo.Font);

            if (this.ForegroundColor != srcInfo.ForegroundColor)
                SetForegroundColor(srcInfo.ForegroundColor);

            if (this.TextColor != srcInfo.TextColor)
                SetTextColor(srcInfo.TextColor);
            // SetSize clamps again for this node's icon, so the copied size can differ from the
            // source's.
            if (this.Size != srcInfo.Size)
                SetSize(srcInfo.Size);

            if (this.FromEndSegmentLengthStep != srcInfo.FromEndSegmentLengthStep)
                SetFromEndSegmentLengthStep(srcInfo.FromEndSegmentLengthStep);

            if (this.ToEndSegmentLengthStep != srcInfo.ToEndSegmentLengthStep)
                SetToEndSegmentLengthStep(srcInfo.ToEndSegmentLengthStep);

            // Ports are paired by index up to this node's left port count; a pair is skipped when
            // either side is not a DiagramPort.
            for (int index = 0; index < Node.LeftPortsCount; index++)
            {
                DiagramPort dstSidePort = Node.GetLeftPort(index) as DiagramPort;
                DiagramPort srcSidePort = srcInfo.Node.GetLeftPort(index) as DiagramPort;
                if ((dstSidePort != null) && (srcSidePort != null))
                    dstSidePort.Info.Copy(srcSidePort.Info);
            }

            // Right ports are paired the same way, by index, up to this node's right port count.
            for (int index = 0; index < Node.RightPortsCount; index++)
            {
                DiagramPort dstSidePort = Node.GetRightPort(index) as DiagramPort;
                DiagramPort srcSidePort = srcInfo.Node.GetRightPort(index) as DiagramPort;
                if ((dstSidePort != null) && (srcSidePort != null))
                    dstSidePort.Info.Copy(srcSidePort.Info);
            }

            return ret;
        }
        
    }
}
