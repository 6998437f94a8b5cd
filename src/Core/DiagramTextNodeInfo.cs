/*
 * Backs the property grid for one diagram text node with two layers of state. Property setters
 * only store pending values in the _tmp fields. The Set methods write a value onto the node,
 * report it through Changed with a subhint code, and then sync the pending field. The grid reads
 * from the pending fields, except Location, which reads and writes the node directly inside a
 * document transaction. The font variants rebuild a Font from the node's current label font and
 * pass it to SetFont. The Display color methods go through the plain color setters before updating
 * their PropertyColor. GetSubHint maps edited property names to subhint codes, and Copy replays
 * another info's values.
 */
using System;
using System.Drawing;

using System.Linq.Expressions;

using System.ComponentModel;
using System.Drawing.Design;

using Northwoods.Go;

using Designer.UI;
using Designer.Memory;
using Designer.Widget;
using Designer.Widget.PropertyGrid;

using static Designer.Memory.Text;

namespace Designer.Core
{
	[Serializable()]
	public class DiagramTextNodeInfo : IDiagramInfo, ICloneable
	{
		/// <summary>
		/// Subhint codes passed to the node with each Changed call; the base code is what
		/// GetSubHint returns for any property name it does not map.
		/// </summary>
		private const int HISTORY_DIAGRAM_TEXT_NODE_INFO_EDIT = 10000;
		private const int SUBHINT_TEXT = 10300;
		private const int SUBHINT_FONT = 10301;
		private const int SUBHINT_TEXT_COLOR = 10302;
		private const int SUBHINT_VERTICAL_ALIGNMENT = 10303;
		private const int SUBHINT_HORIZONTAL_ALIGNMENT = 10304;
		private const int SUBHINT_BACK_COLOR = 10305;
		private const int SUBHINT_BORDER_COLOR = 10306;
		private const int SUBHINT_BORDER_WIDTH = 10307;
		private const int SUBHINT_POSITION = 10308;
		private const int SUBHINT_SIZE = 10309;
		// Subhint the text node reports when its label is edited in place.
		public const int CHANGED_TEXT = SUBHINT_TEXT;

		/// <summary>
		/// Seeds every pending field from the node's current state so the grid opens showing the
		/// node as it is. Alignment is read only when node.Text is non-null; otherwise both the
		/// committed and pending alignments keep their enum defaults, and later alignment codes are
		/// built from those.
		/// </summary>
		public DiagramTextNodeInfo(DiagramTextNode node)
		{
			m_node = node;
			if (node.Text != null)
			{
				m_verAlign = node.Text.VAlignment;
				m_horiAlign = node.Text.HAlignment;
				_tmpVerticalAlignment = node.Text.VAlignment;
				_tmpHorizontalAlignment = node.Text.HAlignment;
			}

			_tmpLabel = m_node.Label.Text;
			m_node.GetPointFont(out _tmpFont);
			_tmpTextColor = m_node.Label.TextColor;
			_tmpBackColor = m_node.Shape.BrushColor;
			_tmpBorderColor = m_node.Shape.PenColor;
			_tmpBorderWidth = m_node.Shape.PenWidth;
			_tmpSize = m_node.Shape.Size.ToSize();

			// 表示用のカラーをここで設定しておく.
			m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));
			m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));
			m_borderColor = new PropertyColor(this, Utility.GetPropName(() => BorderColor));
		}

		/// <summary>
		/// MemberwiseClone shares reference fields such as the Font and the three PropertyColor
		/// objects, so the clone drops its node and display colors; with TextNode null, the clone's
		/// Changed calls return without doing anything.
		/// </summary>
		public object Clone()
		{
			DiagramTextNodeInfo info = (DiagramTextNodeInfo)this.MemberwiseClone();
			info.TextNode = null;
			info.DisplayTextColor = null;
			info.DisplayBackColor = null;
			info.DisplayBorderColor = null;
			return info;
		}


		[Browsable(false)]
		[Category("\tObject"), Description("テキストのGUID。")]
		public Guid UID
		{
			get
			{
				return m_node.UID;
			}
		}


		[Browsable(false)]
		public DiagramTextNode TextNode
		{
			get
			{
				return m_node;
			}
			set
			{
				m_node = value;
			}
		}


		[DisplayName("Text"), Category("\tObject")]
		public string Label
		{
			get
			{
				return _tmpLabel;
			}
			set
			{
				_tmpLabel = value;
			}
		}
		/// <summary>
		/// Reports the change with the node's current text as the old value, so Changed must run
		/// before the node is overwritten; the pending label is synced last so the grid shows the
		/// committed text.
		/// </summary>
		public void SetLabel(string label)
		{
			Changed(SUBHINT_TEXT, m_node.Label.Text, label);
			m_node.Label.Text = label;

			_tmpLabel = label;
		}


		[Category("Display")]
		[TypeConverter(typeof(FilteredFontConverter))]
		[Editor(typeof(FontTypeEditor), typeof(UITypeEditor))]
		public Font Font
		{
			get
			{
				return _tmpFont;
			}
			// Null is ignored, and sizes above 500 are capped by building a copy at size 500, e.g.
			// a 720-point font becomes 500 with the same family and style; the node is not touched
			// here.
			set
			{
				if (value == null)
					return;

				if (value.Size > 500)
					_tmpFont = new Font(value.FontFamily, 500, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
				else
					_tmpFont = value;
			}
		}
		/// <summary>
		/// A size above 500 goes through SetFontSize(500), which rebuilds from the node's current
		/// font rather than from the argument. Otherwise the pending font is set and the change
		/// reported only when the node yields its old font and accepts the new one; if either call
		/// returns false, nothing is recorded.
		/// </summary>
		public void SetFont(Font font)
		{
			if (font.Size > 500)
			{
				this.SetFontSize(500);
			}
			else
			{
				Font old_font;
				if (m_node.GetPointFont(out old_font))
				{
					if (m_node.SetPointFont(font))
					{
						_tmpFont = font;
						Changed(SUBHINT_FONT, old_font, font);
					}
				}
			}
		}


		/// <summary>
		/// Each font variant below copies the node label's current point font, changes one
		/// attribute and hands the result to SetFont, so the unchanged attributes come from the
		/// node, not from the pending font.
		/// </summary>
		public void SetFontName(string name)
		{
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			Font new_font = new Font(name, font.Size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		/// <summary>
		/// Caps the size at 500 and returns early when it equals the current size, so a repeated
		/// request reports no change; e.g. 720 is capped to 500 and, if the font is already 500,
		/// nothing happens.
		/// </summary>
		public void SetFontSize(float size)
		{
			if (size > 500)
				size = 500;
			
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			if (font.Size == size)
				return;			
			Font new_font = new Font(font.FontFamily, size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		public void SetFontUnit(GraphicsUnit unit)
		{
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			Font new_font = new Font(font.FontFamily, font.Size, font.Style, unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		public void SetFontBold(bool bold)
		{			
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			FontStyle style = font.Style;
			// Adds the flag with OR or clears it with AND NOT, leaving other style flags intact;
			// e.g. Bold|Italic with bold false becomes Italic.
			style = (bold) ? style | FontStyle.Bold : style & ~FontStyle.Bold;
			
			Font new_font = new Font(font.FontFamily, font.Size, style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		public void SetFontItalic(bool italic)
		{
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			FontStyle style = font.Style;
			style = (italic) ? style | FontStyle.Italic : style & ~FontStyle.Italic;
			
			Font new_font = new Font(font.FontFamily, font.Size, style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		public void SetFontStrikeout(bool strikeout)
		{
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			FontStyle style = font.Style;
			style = (strikeout) ? style | FontStyle.Strikeout : style & ~FontStyle.Strikeout;
			
			Font new_font = new Font(font.FontFamily, font.Size, style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}
		public void SetFontUnderline(bool underline)
		{
			var main = m_node.Label as DiagramTextNode.TextAligned;
			Font font = main.PointFont;
			
			FontStyle style = font.Style;
			style = (underline) ? style | FontStyle.Underline : style & ~FontStyle.Underline;
			
			Font new_font = new Font(font.FontFamily, font.Size, style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			SetFont(new_font);
		}


		[TypeConverter(typeof(ColorTypeConverter))]
		[Category("Display")]
		[DisplayName("Font Color (隠し)")]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[Browsable(false)]
		public Color TextColor
		{
			get
			{
				return _tmpTextColor;
			}
			set
			{
				// Color.Empty is ignored so an empty grid value cannot overwrite the pending
				// color; the Set methods do not apply this filter.
				if (value == Color.Empty)
					return;
				
				_tmpTextColor = value;
			}
		}
		public void SetTextColor(Color color)
		{
			Changed(SUBHINT_TEXT_COLOR, m_node.Label.TextColor, color);
			m_node.Label.TextColor = color;

			_tmpTextColor = color;
		}


		[Category("Display")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		[DisplayName("Font Color")]
		public PropertyColor DisplayTextColor
		{
			get
			{
				return m_textColor;
			}
			set
			{
				m_textColor = value;
			}
		}
		/// <summary>
		/// Commits the color to the node first, then mirrors it onto the display PropertyColor so
		/// the grid and node agree.
		/// </summary>
		public void SetDisplayTextColor(PropertyColor color)
		{
			SetTextColor(color.Color);
			m_textColor.Color = color.Color;
		}
		public void SetDisplayTextColorOpacity(Byte opacity)
		{
			// Color.FromArgb keeps the pending color's red, green and blue and replaces only
			// alpha, e.g. opacity 128 on opaque red gives red at alpha 128.
			SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
			m_textColor.Opacity = opacity;
		}
		

		[Category("Display")]
		[DisplayName("Vertical-Alignment")]
		public VerticalAlignment VerAlign
		{
			get
			{
				return _tmpVerticalAlignment;
			}
			set
			{
				_tmpVerticalAlignment = value;
			}
		}
		/// <summary>
		/// Combines the new vertical alignment with the last committed horizontal alignment
		/// (m_horiAlign, not the pending one) into a single code from a fixed table, e.g. Center
		/// with Center gives 1. If no branch matches, the code stays 2.
		/// </summary>
		public void SetVerAlign(VerticalAlignment valign)
		{
			int tam = 2;

			if (valign == VerticalAlignment.Top)
			{
				if (m_horiAlign == HorizontalAlignment.Left)
					tam = 2;
				else if (m_horiAlign == HorizontalAlignment.Center)
					tam = 32;
				else if (m_horiAlign == HorizontalAlignment.Right)
					tam = 4;
			}
			else if (valign == VerticalAlignment.Center)
			{
				if (m_horiAlign == HorizontalAlignment.Left)
					tam = 256;
				else if (m_horiAlign == HorizontalAlignment.Center)
					tam = 1;
				else if (m_horiAlign == HorizontalAlignment.Right)
					tam = 64;
			}
			else if (valign == VerticalAlignment.Bottom)
			{
				if (m_horiAlign == HorizontalAlignment.Left)
					tam = 16;
				else if (m_horiAlign == HorizontalAlignment.Center)
					tam = 128;
				else if (m_horiAlign == HorizontalAlignment.Right)
					tam = 8;
			}

			// Changed reads the old committed alignment, so it must run before m_verAlign is
			// replaced.
			Changed(SUBHINT_VERTICAL_ALIGNMENT, m_verAlign, valign);
			m_verAlign = valign;

			_tmpVerticalAlignment = valign;
			m_node.Label.Alignment = tam;
		}


		[DisplayName("Horizontal-Alignment")]
		[Category("Display")]
		public HorizontalAlignment HoriAlign
		{
			get
			{
				return _tmpHorizontalAlignment;
			}
			set
			{
				_tmpHorizontalAlignment = value;
			}
		}
		/// <summary>
		/// Mirrors SetVerAlign, pairing the new horizontal alignment with the committed m_verAlign,
		/// e.g. Right with Bottom gives 8. Calling the two methods in turn leaves the node with a
		/// code for both choices.
		/// </summary>
		public void SetHoriAlign(HorizontalAlignment halign)
		{
			int tam = 2;

			if (halign == HorizontalAlignment.Left)
			{
				if (m_verAlign == VerticalAlignment.Top)
					tam = 2;
				else if (m_verAlign == VerticalAlignment.Center)
					tam = 256;
				else if (m_verAlign == VerticalAlignment.Bottom)
					tam = 16;
			}
			else if (halign == HorizontalAlignment.Center)
			{
				if (m_verAlign == VerticalAlignment.Top)
					tam = 32;
				else if (m_verAlign == VerticalAlignment.Center)
					tam = 1;
				else if (m_verAlign == VerticalAlignment.Bottom)
					tam = 128;
			}
			else if (halign == HorizontalAlignment.Right)
			{
				if (m_verAlign == VerticalAlignment.Top)
					tam = 4;
				else if (m_verAlign == VerticalAlignment.Center)
					tam = 64;
				else if (m_verAlign == VerticalAlignment.Bottom)
					tam = 8;
			}

			Changed(SUBHINT_HORIZONTAL_ALIGNMENT, m_horiAlign, halign);
			m_horiAlign = halign;

			_tmpHorizontalAlignment = halign;
			m_node.Label.Alignment = tam;
		}


		[TypeConverter(typeof(ColorTypeConverter))]
		[DisplayName("Background Color (隠し)")]
		[Category("Display")]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[Browsable(false)]
		public Color BackColor
		{
			get
			{
				return _tmpBackColor;
			}
			set
			{
				if (value == Color.Empty)
					return;
				_tmpBackColor = value;
			}
		}
		public void SetBackColor(Color color)
		{
			Changed(SUBHINT_BACK_COLOR, m_node.Shape.BrushColor, color);
			m_node.Shape.BrushColor = color;

			_tmpBackColor = color;
		}


		[Category("Display")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		[DisplayName("Background Color")]
		public PropertyColor DisplayBackColor
		{
			get
			{
				return m_backColor;
			}
			set
			{
				m_backColor = value;
			}
		}
		public void SetDisplayBackColor(PropertyColor color)
		{
			SetBackColor(color.Color);
			m_backColor.Color = color.Color;
		}
		public void SetDisplayBackColorOpacity(Byte opacity)
		{
			// Same alpha replacement as the text color: the pending background's RGB is kept and
			// only its alpha changes.
			SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
			m_backColor.Opacity = opacity;
		}


		[TypeConverter(typeof(ColorTypeConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[DisplayName("Border Color (隠し)")]
		[Category("Display")]
		[Browsable(false)]
		public Color BorderColor
		{
			get
			{
				return _tmpBorderColor;
			}
			set
			{
				if (value == Color.Empty)
					return;
				_tmpBorderColor = value;
			}
		}
		public void SetBorderColor(Color color)
		{
			Changed(SUBHINT_BORDER_COLOR, m_node.Shape.PenColor, color);
			m_node.Shape.PenColor = color;

			_tmpBorderColor = color;
		}


		[DisplayName("Border Color")]
		[Category("Display")]
		[TypeConverter(typeof(PropertyColorTypeConverter))]
		[Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
		public PropertyColor DisplayBorderColor
		{
			get
			{
				return m_borderColor;
			}
			set
			{
				m_borderColor = value;
			}
		}
		public void SetDisplayBorderColor(PropertyColor color)
		{
			SetBorderColor(color.Color);
			m_borderColor.Color = color.Color;
		}
		public void SetDisplayBorderColorOpacity(Byte opacity)
		{
			SetBorderColor(Color.FromArgb(opacity, _tmpBorderColor));
			m_borderColor.Opacity = opacity;
		}


		[DisplayName("Border Width")]
		[Category("Display")]
		[TypeConverter(typeof(NoErrorSingleConverter))]
		public float BorderWidth
		{
			get
			{
				return _tmpBorderWidth;
			}
			// Clamps to 1..100 before storing, e.g. 0 becomes 1 and 250 becomes 100.
			set
			{
				float WIDTH_MIN = 1;
				float WIDTH_MAX = 100;

				float w = value;
				w = (w > WIDTH_MAX) ? WIDTH_MAX : w;
				w = (w < WIDTH_MIN) ? WIDTH_MIN : w;
				_tmpBorderWidth = w;
			}
		}
		/// <summary>
		/// Applies the same clamp, then returns early only if both the node and the pending width
		/// already equal the result, so a stale pending value still gets synced.
		/// </summary>
		public void SetBorderWidth(float width)
		{
			float WIDTH_MIN = 1;
			float WIDTH_MAX = 100;

			width = (width > WIDTH_MAX) ? WIDTH_MAX : width;
			width = (width < WIDTH_MIN) ? WIDTH_MIN : width;
			if (m_node.Shape.PenWidth == width && _tmpBorderWidth == width)
				return;

			Changed(SUBHINT_BORDER_WIDTH, m_node.Shape.PenWidth, width);
			m_node.Shape.PenWidth = width;
			_tmpBorderWidth = width;
		}


		[Category("Display")]
		[TypeConverter(typeof(NoErrorPointConverter))]
		public Point Location
		{
			get
			{
				// Truncates the node's floating-point location toward zero, e.g. (12.7, 3.2) reads
				// as (12, 3).
				return Point.Truncate(this.m_node.Location);
			}
			set
			{
				// Unlike the other properties, this writes straight to the node. The position is
				// first adjusted against the pending Size, the view's location bounds and the
				// parent, and an unchanged result returns without opening a transaction.
				Point newLocation = Point.Truncate(Utility.AdjustPosition(value,
											this.Size,
											DesignerDefVal.VIEW_MIN_LOCATION,
											DesignerDefVal.VIEW_MAX_LOCATION,
											this.m_node.Parent));

				if (Point.Truncate(this.m_node.Location) == newLocation)
					return;

				// The change report, the move and the user block resize happen inside one document
				// transaction, so they are committed together as an Info Edit.
				StartValueChange();
				Changed(SUBHINT_POSITION, Point.Truncate(m_node.Location), newLocation);
				m_node.Location = newLocation;
				RefreshSizeUserBlock();
				EndValueChange();
			}
		}


		[Category("Display")]
		[TypeConverter(typeof(NoErrorSizeConverter))]
		public Size Size
		{
			get
			{
				return _tmpSize;
			}
			set
			{
				_tmpSize = value;
			}
		}
		public void SetSize(Size size)
		{
			SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
			// Adjusts the requested size against the current Location, the view's maximum
			// location, a 10 by 10 minimum and the object maximum, before comparing it with the
			// node's size in whole units.
			SizeF newSize = Utility.AdjustSize(this.Location, size, DesignerDefVal.VIEW_MAX_LOCATION, new SizeF(10, 10), max, this.m_node.Parent);
			size = newSize.ToSize();

			SizeF curSize = m_node.Shape.Size;

			if (curSize.ToSize() == size)
				return;

			Changed(SUBHINT_SIZE, m_node.Shape.Size.ToSize(), size);
			m_node.Shape.Size = size;

			// Re-reads the size from the node instead of using the argument, so the pending value
			// reflects what the node actually stored.
			_tmpSize = m_node.Shape.Size.ToSize();

			RefreshSizeUserBlock();
		}

		public void SetSizeWidth(int width)
		{
			// Starts from the node's committed size, not the pending one, so only the width
			// differs from what is drawn.
			Size size = m_node.Shape.Size.ToSize();
			size.Width = width;
			SetSize(size);
		}
		public void SetSizeHeight(int height)
		{
			Size size = m_node.Shape.Size.ToSize();
			size.Height = height;
			SetSize(size);
		}

		/// <summary>
		/// Opens a transaction on the node's document; returns false without doing anything when
		/// the node has no document.
		/// </summary>
		private bool StartValueChange()
		{
			bool result = true;

			if (m_node.Document != null)
			{
				DiagramDoc dod = m_node.Document as DiagramDoc;
				dod.StartTransaction();
			}
			else
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// Notifies the document that this node's info changed, then closes the transaction; it
		/// pairs with StartValueChange.
		/// </summary>
		private bool EndValueChange()
		{
			bool result = true;

			if (m_node.Document != null)
			{
				DiagramDoc dod = m_node.Document as DiagramDoc;
				dod.InfoValueChanged(m_node);
				dod.FinishTransaction("Info Edit");
			}
			else
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Forwards the change record to the node; a detached info, such as a clone with TextNode
		/// null, drops it silently.
		/// </summary>
		public void Changed(int subhint, object oldval, object newval)
		{
			if (m_node == null)
			{
				return;
			}
			m_node.Changed(subhint, oldval, newval);
		}


		public int GetSubHint(string propertyName)
		{
			// Compares the name against each property name obtained through Utility.GetPropName.
			// Any unmapped name, including the Display color properties, gets the general edit
			// code.
			if (propertyName == Utility.GetPropName(() => Label))
				return SUBHINT_TEXT;
			else if (propertyName == Utility.GetPropName(() => Font))
				return SUBHINT_FONT;
			else if (propertyName == Utility.GetPropName(() => TextColor))
				return SUBHINT_TEXT_COLOR;
			else if (propertyName == Utility.GetPropName(() => VerAlign))
				return SUBHINT_VERTICAL_ALIGNMENT;
			else if (propertyName == Utility.GetPropName(() => HoriAlign))
				return SUBHINT_HORIZONTAL_ALIGNMENT;
			else if (propertyName == Utility.GetPropName(() => BackColor))
				return SUBHINT_BACK_COLOR;
			else if (propertyName == Utility.GetPropName(() => BorderColor))
				return SUBHINT_BORDER_COLOR;
			else if (propertyName == Utility.GetPropName(() => BorderWidth))
				return SUBHINT_BORDER_WIDTH;
			else if (propertyName == Utility.GetPropName(() => Location))
				return SUBHINT_POSITION;
			else if (propertyName == Utility.GetPropName(() => Size))
				return SUBHINT_SIZE;
			else
				return HISTORY_DIAGRAM_TEXT_NODE_INFO_EDIT;
		}

		#region シート保存用

		/// <summary>
		/// ユーザーブロック単位でリサイズを行うためのメソッド
		/// </summary>
		private void RefreshSizeUserBlock()
		{
			if (m_node == null)
			{
				return;
			}

			// The parent recomputes its size only when it is a user block node and the document is
			// a DiagramDoc. It uses the document's grid cell size and the NEAR offset type; in
			// every other case nothing happens.
			if (m_node.Parent is DiagramUserBlockNode && m_node.Document is DiagramDoc)
			{
				DiagramUserBlockNode userBlockParent = m_node.Parent as DiagramUserBlockNode;
				DiagramDoc diadoc = m_node.Document as DiagramDoc;

				userBlockParent.RefreshSize(diadoc.GridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
			}
		}
		/// <summary>
		/// Replays another info's pending values onto this node through the Set methods, calling
		/// each only where the values differ, so only real changes are reported. Horizontal
		/// alignment is applied before vertical, so the final code combines both new values. Font
		/// is compared with !=, which for Font is reference inequality, so an equal but separate
		/// Font is still applied. The result is always true.
		/// </summary>
		public bool Copy(DiagramTextNodeInfo srcInfo)
		{
			bool ret = true;

			// 変更点がある場合だけ変更する。
			// テキスト
			if (Label != srcInfo.Label)
			{
				SetLabel(srcInfo.Label);
			}
			// 背景色
			if(BackColor != srcInfo.BackColor)
			{
				SetBackColor(srcInfo.BackColor);
			}
			// 囲む色
			if (BorderColor != srcInfo.BorderColor)
			{
				SetBorderColor(srcInfo.BorderColor);
			}
			// 囲む線の太さ
			if (BorderWidth != srcInfo.BorderWidth)
			{
				SetBorderWidth(srcInfo.BorderWidth);
			}
			// フォント
			if(Font != srcInfo.Font)
			{
				SetFont(srcInfo.Font);
			}
			// 文字色
			if(TextColor != srcInfo.TextColor)
			{
				SetTextColor(srcInfo.TextColor);
			}
			// 水平配置
			if (HoriAlign != srcInfo.HoriAlign)
			{
				SetHoriAlign(srcInfo.HoriAlign);
			}
			// 垂直配置
			if (VerAlign != srcInfo.VerAlign)
			{
				SetVerAlign(srcInfo.VerAlign);
			}
			// サイズ
			if(Size != srcInfo.Size)
			SetSize(srcInfo.Size);

			return ret;
		}

		#endregion

		/// <summary>
		/// Committed alignments, updated only by SetVerAlign and SetHoriAlign and read when
		/// building the combined alignment code.
		/// </summary>
		private VerticalAlignment m_verAlign;
		private HorizontalAlignment m_horiAlign;
		private DiagramTextNode m_node;

		/// <summary>
		/// Display-side colors bound to this info by property name; the Display Set methods keep
		/// them in step with the node.
		/// </summary>
		private PropertyColor m_textColor;
		private PropertyColor m_backColor;
		private PropertyColor m_borderColor;


		#region 作成中の情報を保っておく箇所

		/// <summary>
		/// Pending values shown and edited in the grid; property setters change only these, and the
		/// Set methods sync them after writing to the node.
		/// </summary>
		private String				 _tmpLabel;
		private Font                 _tmpFont;
		private Color                _tmpTextColor;
		private VerticalAlignment    _tmpVerticalAlignment;
		private HorizontalAlignment  _tmpHorizontalAlignment;

		private Color                _tmpBackColor;
		private Color                _tmpBorderColor;
		private float                _tmpBorderWidth;
		private Size                 _tmpSize = Size.Empty;
		
		#endregion
	}
}
