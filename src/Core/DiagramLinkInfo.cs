/*
 * Keeps the editable settings of one DiagramLink for a property grid and applies them to the link.
 * Each setting has two paths. The plain property setter only stores a pending value in a _tmp
 * field. The matching Set method writes the value to the link or its label, reports the old and
 * new values through Changed with a DiagramPropKey sub-hint, and then updates the pending field so
 * both agree. GetSubHint maps a property name to the same sub-hint, and Copy replays another
 * instance's values through the Set methods. The constructor and most Set methods dereference the
 * link, so they need it non-null; Changed alone tolerates a missing link.
 */
using System;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;

using Designer.UI;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Linq;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using Northwoods.Go;

namespace Designer.Core
{
    /// <summary>
    /// リンクの情報を持つクラス。
    /// </summary>
    [Serializable]//シリアライズを可能にするための属性
    public class DiagramLinkInfo : IDiagramInfo, ICloneable
    {
        /// <summary>
        /// Text placement along the wire; SetTextAlignment maps Left to the link's FromLabel slot,
        /// Center to MidLabel and Right to ToLabel.
        /// </summary>
        public enum Alignment
        {
            Center = 0,
            Right = 1,
            Left = 2
        }

        /// <summary>
        /// Wire routing mode; Manual corresponds to GoLinkAdjustingStyle.Stretch and Automatic to
        /// Calculate, both in the constructor and in SetLinkAdjustingStyleNonUpdate.
        /// </summary>
        public enum LineRouting
        {
            /// <summary>
            /// 手動ルーティング
            /// </summary>
            Manual = 0,

            /// <summary>
            /// 自動ルーティング
            /// </summary>
            Automatic = 1
        }

        /// <summary>
        /// リンク内部テキストのテキスト配置
        /// </summary>
        private Alignment m_textAlignment = Alignment.Center;

        /// <summary>
        /// リンクのルーティング指定
        /// </summary>
        private LineRouting m_LineRouting = LineRouting.Manual;

        /// <summary>
        /// 対応するリンクのインスタンスへの参照を保持
        /// </summary>
        protected DiagramLink m_link = null; //リンクへの参照

        /// <summary>
        /// テキストの色
        /// </summary>
        private PropertyColor m_textColor;

        /// <summary>
        /// 背景色
        /// </summary>
        private PropertyColor m_backColor;

        /// <summary>
        /// ラベル
        /// </summary>
        private string _tmpLabel;

        /// <summary>
        /// リンクの色
        /// </summary>
        private Color _tmpBackColor;

        /// <summary>
        /// リンクの幅
        /// </summary>
        private float _tmpWireWidth;

        /// <summary>
        /// フォント
        /// </summary>
        private Font _tmpFont;

        /// <summary>
        /// フォントの色
        /// </summary>
        private Color _tmpTextColor;

        /// <summary>
        /// テキスト配置
        /// </summary>
        private Alignment _tmpAlignment;

        /// <summary>
        /// ルーティング指定
        /// </summary>
        private LineRouting _tmpLinkAdjustingStyle;

        /// <summary>
        /// ブロック回避
        /// </summary>
        private bool _tmpAutoBlockAvoidance;

        /// <summary>
        /// 直交リンク
        /// </summary>
        private bool _tmpOrthogonal;

        /// <summary>
        /// 直交リンクのスタイル
        /// </summary>
        private GoStrokeStyle _tmpOrthgonalLineStyle;

        /// <summary>
        /// Snapshots the link's current state into the pending fields and into the applied
        /// alignment and routing fields. The link must not be null, since GetTextObj and the pen
        /// reads dereference it.
        /// </summary>
        public DiagramLinkInfo(DiagramLink link)
        {
            // Label and colors start empty so that a link without a DiagramLinkText label still
            // has defined values; the font then stays null.
            _tmpLabel = String.Empty;
            _tmpBackColor = Color.Empty;
            _tmpTextColor = Color.Empty;

            m_link = link; //リンクへの参照

            // GetTextObj takes the first label slot that is set, checking MidLabel, then ToLabel,
            // then FromLabel; a label of another GoText type yields null here and leaves the text
            // values at their defaults.
            DiagramLinkText linkText = GetTextObj() as DiagramLinkText;
            if (linkText != null)
            {
                _tmpLabel = linkText.Text;
                _tmpFont = linkText.PointFont;
                _tmpTextColor = linkText.TextColor;
            }

            _tmpBackColor = m_link.PenColor;
            _tmpWireWidth = m_link.PenWidth;
            // Checks the slots in the order Mid, From, To; a link with no label reports Center.
            _tmpAlignment = GetTextAlignment();
            m_textAlignment = _tmpAlignment;
            // Any adjusting style other than Stretch counts as Automatic.
            _tmpLinkAdjustingStyle = m_link.AdjustingStyle == GoLinkAdjustingStyle.Stretch ? LineRouting.Manual : LineRouting.Automatic;
            m_LineRouting = _tmpLinkAdjustingStyle;
            _tmpAutoBlockAvoidance = m_link.AvoidsNodes;
            _tmpOrthogonal = m_link.Orthogonal;
            _tmpOrthgonalLineStyle = m_link.Style;

            // Each PropertyColor is given this owner and the name of the hidden Color property it
            // stands for, taken from a lambda expression through Utility.GetPropName.
            this.m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));
            this.m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));
        }

        /// <summary>
        /// Shallow copy: value fields are duplicated, but reference fields such as the font and
        /// both PropertyColor objects are shared with this instance. Link is cleared, so the clone
        /// is detached and its Changed calls do nothing; Set methods that touch the link need a new
        /// Link first.
        /// </summary>
        public object Clone()
        {
            var clone = (DiagramLinkInfo)this.MemberwiseClone();
            clone.Link = null;
            return clone;
        }

        #region Public Properties

        /// <summary>
        /// 親となるリンクのインスタンスを設定/取得する
        /// </summary>
        [Browsable(false)]
        public DiagramLink Link
        {
            get { return this.m_link; }
            set { this.m_link = value; }
        }

        /// <summary>
        /// Assigning Label only stores the pending text; SetLabel is what changes the link.
        /// </summary>
        [DisplayName("Label")]
        [Category("\tWire")]
        public string Label
        {
            get { return _tmpLabel; }
            set { _tmpLabel = value; }
        }
        /// <summary>
        /// Does nothing when the link has no label object, so a label cannot be created from here.
        /// Changed receives the current text as the old value before it is overwritten.
        /// </summary>
        public void SetLabel(string label)
        {
            GoText text = GetTextObj();

            if (text != null)
            {
                Changed((int)Forms.DiagramPropKey.LinkLabel, text.Text, label);
                text.Text = label;
                _tmpLabel = label;
            }
        }

        /// <summary>
        /// Hidden from the grid; DisplayBackColor is its visible counterpart.
        /// </summary>
        [DisplayName("Wire Color (隠し)")]
        [TypeConverter(typeof(ColorTypeConverter))]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [Category("Display")]
        [Browsable(false)]
        public Color BackColor
        {
            get { return _tmpBackColor; }
            set
            {
                // Color.Empty is treated as no value and leaves the stored color unchanged.
                if (value == Color.Empty)
                {
                    return;
                }
                _tmpBackColor = value;
            }
        }
        /// <summary>
        /// Applies the color as the link's pen color; a change is reported even when the color is
        /// the same, unlike SetWireWidth.
        /// </summary>
        public void SetBackColor(Color color)
        {
            Changed((int)Forms.DiagramPropKey.LinkFillColor, m_link.PenColor, color);
            m_link.PenColor = color;
            _tmpBackColor = color;
        }

        [DisplayName("Wire Color")]
        [Category("Display")]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        public PropertyColor DisplayBackColor
        {
            get { return this.m_backColor; }
            set { this.m_backColor = value; }
        }

        /// <summary>
        /// Applies the color first, then copies it into the PropertyColor wrapper so the grid shows
        /// the same value.
        /// </summary>
        public void SetDisplayBackColor(PropertyColor color)
        {
            this.SetBackColor(color.Color);
            this.m_backColor.Color = color.Color;
        }

        public void SetDisplayBackColorOpacity(byte opacity)
        {
            // Color.FromArgb(alpha, baseColor) keeps the RGB of the current wire color and
            // replaces only the alpha; for example opacity 128 on opaque red (255,255,0,0) gives
            // (128,255,0,0).
            this.SetBackColor(Color.FromArgb(opacity, this._tmpBackColor));
            this.m_backColor.Opacity = opacity;
        }

        [Category("Display")]
        [DisplayName("Wire Width")]
        [TypeConverter(typeof(NoErrorSingleConverter))]
        public float WireWidth
        {
            get { return _tmpWireWidth; }
            set
            {
                var newValue = value;

                // Only the upper bound is enforced; for example 150 is stored as 100, while zero
                // or negative widths pass through unchanged.
                if (newValue > 100)
                {
                    newValue = 100;
                }

                _tmpWireWidth = newValue;
            }
        }
        /// <summary>
        /// Clamps the same way as the WireWidth setter, then returns without reporting anything
        /// when the link already has that width, so setting 150 on a link at 100 does nothing.
        /// </summary>
        public void SetWireWidth(float width)
        {
            if (width > 100)
            {
                width = 100;
            }

            if (m_link.PenWidth == width)
            {
                return;
            }
            Changed((int)Forms.DiagramPropKey.LinkPenWidth, m_link.PenWidth, width);
            m_link.PenWidth = width;
            _tmpWireWidth = width;
        }

        [Category("Display")]
        [Editor(typeof(FontTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FilteredFontConverter))]
        public Font Font
        {
            get
            {
                return _tmpFont;
            }
            // A null font is ignored; a font larger than 500 is replaced by a copy with the same
            // family, style, unit and character set at size 500, so a 720 font is stored as 500.
            set
            {
                if (value == null)
                {
                    return;
                }

                //サイズが大きいフォントをサポートしない
                const float MaxSize = 500;
                if (value.Size > MaxSize)
                {
                    _tmpFont = new Font(value.FontFamily, MaxSize, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
                    return;
                }

                _tmpFont = value;
            }
        }
        /// <summary>
        /// Needs the label object to be a DiagramTextBase, otherwise nothing happens. The given
        /// font is kept as the label's PointFont and pending Font, while the copy produced by
        /// Utility.ConvertFontUnitPt2Pix becomes the label's Font; if that conversion returns false
        /// nothing is changed or reported.
        /// </summary>
        public void SetFont(Font font)
        {
            DiagramTextBase text = GetTextObj() as DiagramTextBase;

            if (text != null)
            {
                //サイズが大きいフォントをサポートしない
                const float MaxSize = 500;
                // An oversized font is not applied itself; SetFontSize(500) resizes the label's
                // current point font instead, so the requested font's family and style are dropped
                // in this case.
                if (font.Size > MaxSize)
                {
                    SetFontSize(MaxSize);
                    return;
                }

                System.Drawing.Font newFont;
                if (Utility.ConvertFontUnitPt2Pix(font, out newFont))
                {
                    text.Font = newFont;
                    _tmpFont = font;
                    // The old point font is captured before it is replaced so that Changed
                    // receives the previous value.
                    var oldValue = text.PointFont;
                    text.PointFont = font;
                    Changed((int)Forms.DiagramPropKey.LinkFont, oldValue, font);
                }
            }
        }

        /// <summary>
        /// Like the other SetFont helpers below, this rebuilds the label's current PointFont with
        /// one attribute changed and passes it to SetFont, so clamping, conversion and change
        /// reporting all happen there. The label object is used as a DiagramLinkText and must be
        /// one.
        /// </summary>
        public void SetFontName(string name)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                var font = new Font(name, old.Size, old.Style, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        /// <summary>
        /// The size is clamped to 500 before the comparison, so asking for 800 when the font is
        /// already 500 reports nothing.
        /// </summary>
        public void SetFontSize(float size)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                //サイズが大きいフォントをサポートしない
                const float MaxSize = 500;
                if (size > MaxSize)
                {
                    size = MaxSize;
                }

                var label = text as DiagramLinkText;
                var old = label.PointFont;
                if (old.Size == size)
                {
                    return;
                }

                var font = new Font(old.FontFamily, size, old.Style, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        public void SetFontUnit(System.Drawing.GraphicsUnit unit)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                var font = new Font(old.FontFamily, old.Size, old.Style, unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        public void SetFontBold(bool bold)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                FontStyle newStyle = old.Style;
                // Sets or clears only the bold bit and keeps the others; for example Bold|Italic
                // with bold false becomes Italic. The italic, strikeout and underline helpers
                // below do the same for their own bits.
                newStyle = bold ? newStyle | FontStyle.Bold : newStyle & ~FontStyle.Bold;
                var font = new Font(old.FontFamily, old.Size, newStyle, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        public void SetFontItalic(bool italic)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                FontStyle newStyle = old.Style;
                newStyle = italic ? newStyle | FontStyle.Italic : newStyle & ~FontStyle.Italic;
                var font = new Font(old.FontFamily, old.Size, newStyle, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        public void SetFontStrikeout(bool strikeout)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                FontStyle newStyle = old.Style;
                newStyle = strikeout ? newStyle | FontStyle.Strikeout : newStyle & ~FontStyle.Strikeout;
                var font = new Font(old.FontFamily, old.Size, newStyle, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }

        public void SetFontUnderline(bool underline)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                var label = text as DiagramLinkText;
                var old = label.PointFont;
                FontStyle newStyle = old.Style;
                newStyle = underline ? newStyle | FontStyle.Underline : newStyle & ~FontStyle.Underline;
                var font = new Font(old.FontFamily, old.Size, newStyle, old.Unit, old.GdiCharSet, old.GdiVerticalFont);
                SetFont(font);
            }
        }
        [DisplayName("Font Color (隠し)")]
        [TypeConverter(typeof(ColorTypeConverter))]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [Category("Display")]
        [Browsable(false)]
        public Color TextColor
        {
            get { return _tmpTextColor; }
            set
            {
                // Color.Empty again means no value and is ignored.
                if (value == Color.Empty)
                {
                    return;
                }
                _tmpTextColor = value;
            }
        }
        /// <summary>
        /// Only applies when the link has a label object; otherwise neither the label nor the
        /// pending color changes.
        /// </summary>
        public void SetTextColor(Color color)
        {
            GoText text = GetTextObj();
            if (text != null)
            {
                Changed((int)Forms.DiagramPropKey.LinkTextColor, text.TextColor, color);
                text.TextColor = color;
                _tmpTextColor = color;
            }
        }

        [DisplayName("Font Color")]
        [Category("Display")]
        [TypeConverter(typeof(PropertyColorTypeConverter))]
        [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
        public PropertyColor DisplayTextColor
        {
            get { return m_textColor; }
            set { m_textColor = value; }
        }

        public void SetDisplayTextColor(PropertyColor color)
        {
            this.SetTextColor(color.Color);
            this.m_textColor.Color = color.Color;
        }

        public void SetDisplayTextColorOpacity(byte opacity)
        {
            // Keeps the current text color's RGB and replaces its alpha, as
            // SetDisplayBackColorOpacity does for the wire color.
            SetTextColor(Color.FromArgb((int)opacity, _tmpTextColor));
            m_textColor.Opacity = opacity;
        }
        [DisplayName("Alignment")]
        [Category("Display")]
        public Alignment TextAlignment
        {
            get { return _tmpAlignment; }
            set { _tmpAlignment = value; }
        }
        /// <summary>
        /// Moves the label object into the slot for the requested alignment and then reroutes the
        /// link. The change is reported before the move even when there is no label, in which case
        /// null is assigned to the chosen slot.
        /// </summary>
        public void SetTextAlignment(Alignment align)
        {
            GoText text = GetTextObj();

            // The old value reported is m_textAlignment, which the constructor reads from the
            // link.
            Changed((int)Forms.DiagramPropKey.LinkTextAlignment, m_textAlignment, align);

            if (align == Alignment.Left)
            {
                m_link.FromLabel = text;
            }
            else if (align == Alignment.Center)
            {
                m_link.MidLabel = text;
            }
            else if (align == Alignment.Right)
            {
                m_link.ToLabel = text;
            }

            // Both the applied and the pending values are updated, so the next change reports this
            // alignment as the old value.
            m_textAlignment = align;
            _tmpAlignment = align;

            m_link.UpdateRoute();
        }

        [DisplayName("Wire Routing")]
        [Category("Style")]
        [RefreshProperties(RefreshProperties.All)]
        public LineRouting LinkAdjustingStyle
        {
            get { return _tmpLinkAdjustingStyle; }
            set { _tmpLinkAdjustingStyle = value; }
        }
        /// <summary>
        /// Applies the routing mode, turns avoidance on for Automatic, and reroutes at the end;
        /// SetAutoBlockAvoidance reroutes as well, so Automatic updates the route twice.
        /// </summary>
        public void SetLinkAdjustingStyle(LineRouting lineRouting)
        {
            SetLinkAdjustingStyleNonUpdate(lineRouting);

            //リンク種類を"自動ブロック回避"すると、"Wireのブロック回避"が"Yes"になる
            if (m_LineRouting == LineRouting.Automatic)
            {
                SetAutoBlockAvoidance(true);
            }

            m_link.UpdateRoute();
        }
        /// <summary>
        /// Applies the mode without rerouting, for callers that reroute themselves. Manual also
        /// turns avoidance off through the reporting path; Automatic leaves avoidance as it is.
        /// </summary>
        public void SetLinkAdjustingStyleNonUpdate(LineRouting lineRouting)
        {
            // The applied m_LineRouting, not the pending field, supplies the old value, so a value
            // typed into the grid but not yet applied is never reported as old.
            Changed((int)Forms.DiagramPropKey.LinkAdjustingStyle, m_LineRouting, lineRouting);
            m_LineRouting = lineRouting;
            _tmpLinkAdjustingStyle = lineRouting;

            //リンク種類が手動の場合、"Wireのブロック回避"が"No"になる
            if (m_LineRouting == LineRouting.Manual)
            {
                m_link.AdjustingStyle = GoLinkAdjustingStyle.Stretch;
                SetAutoBlockAvoidanceNonUpdate(false);
            }
            else
            {
                m_link.AdjustingStyle = GoLinkAdjustingStyle.Calculate;
            }
        }

        [DisplayName("Auto Block Avoidance")]
        [Category("Style")]
        public bool AutoBlockAvoidance
        {
            get { return _tmpAutoBlockAvoidance; }
            set { _tmpAutoBlockAvoidance = value; }
        }
        public void SetAutoBlockAvoidance(bool avoid)
        {
            SetAutoBlockAvoidanceNonUpdate(avoid);
            m_link.UpdateRoute();
        }
        /// <summary>
        /// The old value is read from the link itself, so it reflects the link even if the pending
        /// field differs.
        /// </summary>
        public void SetAutoBlockAvoidanceNonUpdate(bool avoid)
        {
            Changed((int)Forms.DiagramPropKey.LinkAvoidsNodes, m_link.AvoidsNodes, avoid);
            m_link.AvoidsNodes = avoid;
            _tmpAutoBlockAvoidance = avoid;
        }

        [Category("Style")]
        [DisplayName("Orthogonal Wire")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Orthogonal
        {
            get { return _tmpOrthogonal; }
            set { _tmpOrthogonal = value; }
        }
        /// <summary>
        /// Turning orthogonal on re-applies the adjusting style that matches the applied routing.
        /// With Manual routing it also clears AvoidsNodes directly on the link, which records no
        /// change and leaves the pending AutoBlockAvoidance unchanged. Turning orthogonal off while
        /// routing is Automatic switches routing to Manual through SetLinkAdjustingStyle, which
        /// also turns avoidance off.
        /// </summary>
        public void SetOrthogonal(bool ortho)
        {
            Changed((int)Forms.DiagramPropKey.LinkOrthogonal, m_link.Orthogonal, ortho);
            m_link.Orthogonal = ortho;
            _tmpOrthogonal = ortho;

            if (m_link.Orthogonal)
            {
                //リンク種類が手動の場合、"Wireのブロック回避"が"No"になる
                if (m_LineRouting == LineRouting.Manual)
                {
                    m_link.AdjustingStyle = GoLinkAdjustingStyle.Stretch;
                    m_link.AvoidsNodes = false;
                }
                else
                {
                    m_link.AdjustingStyle = GoLinkAdjustingStyle.Calculate;
                }
            }
            else
            {
                // Reads the pending LinkAdjustingStyle rather than m_LineRouting; after any Set
                // call both hold the same value.
                if (LinkAdjustingStyle == LineRouting.Automatic)
                {
                    //リンク種類を"手動ルーティング"にする
                    SetLinkAdjustingStyle(LineRouting.Manual);
                }
            }
            m_link.UpdateRoute();
        }

        [Category("Style")]
        [DisplayName("Orthogonal Wire Style")]
        public GoStrokeStyle OrthgonalLineStyle
        {
            get { return _tmpOrthgonalLineStyle; }
            set { _tmpOrthgonalLineStyle = value; }
        }
        /// <summary>
        /// Reports the link's current style as the old value, applies the new one, then reroutes.
        /// </summary>
        public void SetOrthgonalLineStyle(GoStrokeStyle style)
        {
            Changed((int)Forms.DiagramPropKey.LinkStyle, m_link.Style, style);
            m_link.Style = style;
            _tmpOrthgonalLineStyle = style;
            m_link.UpdateRoute();
        }

        [Browsable(false)]
        public Point Location
        {
            // Point.Truncate drops fractions toward zero, so (12.7, -3.4) becomes (12, -3). The
            // setter ignores assignments, so the position always comes from the link.
            get
            {
                PointF PTLocation = m_link.Location;

                return Point.Truncate(PTLocation);
            }
            set
            {
            }
        }

        [Browsable(false)]
        public Size Size
        {
            // SizeF.ToSize also truncates, so a link 10.9 by 5.5 reports 10 by 5.
            get
            {
                SizeF SZSize = m_link.Size;

                return SZSize.ToSize();
            }
            set
            {
            }
        }
        public void SetSize(Size size)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Forwards the change record to the link; a detached instance, such as a fresh Clone, has
        /// no link and reports nothing.
        /// </summary>
        public void Changed(int subhint, object oldval, object newval)
        {
            if (m_link == null)
            {
                return;
            }
            m_link.Changed(subhint, oldval, newval);
        }

        /// <summary>
        /// Matches the name against this class's property names and returns the same sub-hints that
        /// the Set methods report. BackColor maps to LinkFillColor even though it drives the pen
        /// color. Any other name, including the Display wrappers, Location and Size, gives Unknown.
        /// </summary>
        public int GetSubHint(string propertyName)
        {
            if (propertyName == Utility.GetPropName(() => Label))
            {
                return (int)Forms.DiagramPropKey.LinkLabel;
            }
            else if (propertyName == Utility.GetPropName(() => BackColor))
            {
                return (int)Forms.DiagramPropKey.LinkFillColor;
            }
            else if (propertyName == Utility.GetPropName(() => WireWidth))
            {
                return (int)Forms.DiagramPropKey.LinkPenWidth;
            }
            else if (propertyName == Utility.GetPropName(() => Font))
            {
                return (int)Forms.DiagramPropKey.LinkFont;
            }
            else if (propertyName == Utility.GetPropName(() => TextColor))
            {
                return (int)Forms.DiagramPropKey.LinkTextColor;
            }
            else if (propertyName == Utility.GetPropName(() => TextAlignment))
            {
                return (int)Forms.DiagramPropKey.LinkTextAlignment;
            }
            else if (propertyName == Utility.GetPropName(() => AutoBlockAvoidance))
            {
                return (int)Forms.DiagramPropKey.LinkAvoidsNodes;
            }
            else if (propertyName == Utility.GetPropName(() => LinkAdjustingStyle))
            {
                return (int)Forms.DiagramPropKey.LinkAdjustingStyle;
            }
            else if (propertyName == Utility.GetPropName(() => Orthogonal))
            {
                return (int)Forms.DiagramPropKey.LinkOrthogonal;
            }
            else if (propertyName == Utility.GetPropName(() => OrthgonalLineStyle))
            {
                return (int)Forms.DiagramPropKey.LinkStyle;
            }
            else
            {
                return (int)Forms.DiagramPropKey.Unknown;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Begins a document transaction when the link belongs to a document, and returns false
        /// when it has none. The document is used as a DiagramDoc.
        /// </summary>
        private bool StartValueChange()
        {
            bool result = true;
            if (m_link.Document != null)
            {
                DiagramDoc doc = m_link.Document as DiagramDoc;
                doc.StartTransaction();
            }
            else
            {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Counterpart of StartValueChange: tells the document that the link's info changed and
        /// closes the transaction under the name "Info Edit". Without a document it does nothing
        /// and returns false.
        /// </summary>
        private bool EndValueChange()
        {
            bool result = true;
            if (m_link.Document != null)
            {
                DiagramDoc doc = m_link.Document as DiagramDoc;
                doc.InfoValueChanged(m_link);
                doc.FinishTransaction("Info Edit");
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The lookup order is Mid, To, From, while GetTextAlignment checks From before To; with
        /// both end labels and no mid label, the text found is ToLabel while the alignment reads
        /// Left.
        /// </summary>
        public GoText GetTextObj()
        {
            GoText retObj = null;

            if (m_link.MidLabel != null)
            {
                // A slot that holds a non-GoText object gives null, without trying the remaining
                // slots.
                retObj = m_link.MidLabel as GoText;
            }
            else if (m_link.ToLabel != null)
            {
                retObj = m_link.ToLabel as GoText;
            }
            else if (m_link.FromLabel != null)
            {
                retObj = m_link.FromLabel as GoText;
            }

            return retObj;
        }

        private Alignment GetTextAlignment()
        {
            if (m_link.MidLabel != null)
            {
                return Alignment.Center;
            }
            else if (m_link.FromLabel != null)
            {
                return Alignment.Left;
            }
            else if (m_link.ToLabel != null)
            {
                return Alignment.Right;
            }
            else
            {
                return Alignment.Center;
            }
        }

        #endregion


        /// <summary>
        /// Copies srcInfo's pending values onto this link through the Set methods, calling each
        /// only where the pending values differ, so each applied difference records its own change.
        /// Always returns true.
        /// </summary>
        public bool Copy(DiagramLinkInfo srcInfo)
        {
            bool result = true;

            if (Label != srcInfo.Label)
            {
                SetLabel(srcInfo.Label);
            }
            if (BackColor != srcInfo.BackColor)
            {
                SetBackColor(srcInfo.BackColor);
            }
            // A null source font is skipped.
            if (Font != srcInfo.Font && srcInfo.Font != null)
            {
                SetFont(srcInfo.Font);
            }
            if (TextColor != srcInfo.TextColor)
            {
                SetTextColor(srcInfo.TextColor);
            }
            // Order matters: style, orthogonal and routing run before avoidance because
            // SetOrthogonal and SetLinkAdjustingStyle can change avoidance themselves. For
            // example, copying Automatic routing with avoidance off first turns avoidance on; the
            // later avoidance check reads the updated pending value, sees a difference and sets it
            // off again.
            if (OrthgonalLineStyle != srcInfo.OrthgonalLineStyle)
            {
                SetOrthgonalLineStyle(srcInfo.OrthgonalLineStyle);
            }
            if (Orthogonal != srcInfo.Orthogonal)
            {
                SetOrthogonal(srcInfo.Orthogonal);
            }
            if (LinkAdjustingStyle != srcInfo.LinkAdjustingStyle)
            {
                SetLinkAdjustingStyle(srcInfo.LinkAdjustingStyle);
            }
            if (AutoBlockAvoidance != srcInfo.AutoBlockAvoidance)
            {
                SetAutoBlockAvoidance(srcInfo.AutoBlockAvoidance);
            }
            if (TextAlignment != srcInfo.TextAlignment)
            {
                SetTextAlignment(srcInfo.TextAlignment);
            }
            if (WireWidth != srcInfo.WireWidth)
            {
                SetWireWidth(srcInfo.WireWidth);
            }

            return result;
        }
    }
}
