/*
 * Keeps a snapshot of an input/output block node's label, font, colours, brush style, size and
 * wiring steps for the property grid, and pushes edits back onto the node. The constructor copies
 * the node's current values into the _tmp fields. Most property setters only clamp a value and
 * store it in those fields. The matching Set methods apply the value to the node, pass the old and
 * new values to Changed for undo and redo, and then refresh the _tmp field. Type and Location are
 * different: they write straight to the node inside a StartValueChange/EndValueChange transaction.
 * GetSubHint maps a property name to its change hint, and Copy replays another instance's
 * differing values through the Set methods.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.UI;
using Designer.Widget;
using Designer.Widget.PropertyGrid;
using System.Linq.Expressions;


namespace Designer.Core
{
   /// <summary>
   /// 入出力情報ノード用ノード情報の管理
   /// </summary>
   [Serializable]
   public class DiagramIOBlockNodeInfo : IDiagramNodeInfo, IDiagramInfo, ICloneable
   {
      /// <summary>
      /// 入出力情報ノードオブジェクトへの参照
      /// </summary>
      protected DiagramIOBlockNode m_node;                     // DiagramIOBlockNodeオブジェクトへの参照

      /// <summary>
      /// テキストカラー(最終）
      /// </summary>
      private PropertyColor m_textColor;

      /// <summary>
      /// 背景カラー(最終）
      /// </summary>
      private PropertyColor m_backColor;

      /// <summary>
      /// 前景カラー(最終）
      /// </summary>
      private PropertyColor m_foreColor;

      /// <summary>
      /// 枠線カラー(最終）
      /// </summary>
      private PropertyColor m_borderColor;

      #region フィールド
      /// <summary>
      /// ラベル
      /// </summary>
      private string _tmpLabel;

      /// <summary>
      /// フォント
      /// </summary>
      private Font _tmpFont;

      /// <summary>
      /// テキストカラー
      /// </summary>
      private Color _tmpTextColor;

      /// <summary>
      /// 背景カラー
      /// </summary>
      private Color _tmpBackColor;

      /// <summary>
      /// 前景カラー
      /// </summary>
      private Color _tmpForegroundColor;

      /// <summary>
      /// 枠線カラー
      /// </summary>
      private Color _tmpBorderColor;

      /// <summary>
      /// ブラシスタイル
      /// </summary>
      private GoBrushStyle _tmpStyle;

      /// <summary>
      /// サイズ
      /// </summary>
      private Size _tmpSize;

      /// <summary>
      /// 出力配線ステップ
      /// </summary>
      private float _tmpFromEndSegmentLengthStep;

      /// <summary>
      /// 入力配線ステップ
      /// </summary>
      private float _tmpToEndSegmentLengthStep;

      #endregion

      #region コンストラクタ
      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="node">入出力情報ノード</param>
      public DiagramIOBlockNodeInfo(DiagramIOBlockNode node)
      {
         // Every _tmp value is read from the node as it stands, so the grid opens on the node's
         // current state. The icon is cast to GoRectangle for the brush, fore and pen colours, and
         // each PropertyColor wrapper is tied to this instance by the name of the hidden Color
         // property it fronts.
         _tmpSize = Size.Empty;

         // 保持しているオブジェクトからコピー
         m_node = node;

         // ラベル
         _tmpLabel = m_node.TopLabel.Text;
         // フォント
         m_node.GetPointFont(out _tmpFont);

         // テキストカラー
         _tmpTextColor = m_node.TopLabel.TextColor;

         // 背景色
         _tmpBackColor = (m_node.Icon as GoRectangle).BrushColor;

         // 前景色
         _tmpForegroundColor = (m_node.Icon as GoRectangle).BrushForeColor;

         // 枠線カラー
         _tmpBorderColor = (m_node.Icon as GoRectangle).PenColor;

         // ブラシスタイル
         _tmpStyle = m_node.Shape.BrushStyle;

         // サイズ
         _tmpSize = m_node.Icon.Size.ToSize();

         // 出力配線
         _tmpFromEndSegmentLengthStep = m_node.FromEndSegmentLengthStep;

         // 入力配線
         _tmpToEndSegmentLengthStep = m_node.ToEndSegmentLengthStep;

         // 要素型の保持
         // テキストカラー
         m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));

         // 背景カラー
         m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));

         // 前景カラー
         m_foreColor= new PropertyColor(this, Utility.GetPropName(() => ForegroundColor));

         // 枠線カラー
         m_borderColor = new PropertyColor(this, Utility.GetPropName(() => BorderColor));
      }
      #endregion

      // 情報クローン
      #region 情報クローン

      /// <summary>
      /// コピー生成用オブジェクトを作成
      /// </summary>
      /// <returns>コピー用オブジェクト</returns>
      public object Clone()
      {
         // MemberwiseClone copies every field as a reference or value as it is, so without the
         // resets below the copy would point at the same node and share the same PropertyColor
         // wrappers as the source; the _tmp snapshot values carry over unchanged.
         DiagramIOBlockNodeInfo clone = (DiagramIOBlockNodeInfo)MemberwiseClone();

         // 保持しているオブジェクトへの参照は切断する。
         clone.Node = null;
         // The display wrappers are cleared rather than shared because each was constructed with
         // the source instance; the copy has none until new ones are assigned.
         clone.DisplayTextColor = null;
         clone.DisplayBackColor = null;
         clone.DisplayForegroundColor = null;
         clone.DisplayBorderColor = null;

         // UID and every Set method read m_node, so the returned copy cannot serve them until Node
         // is assigned again.
         return clone;
      }
      #endregion

      // プロパティアクセサ
      #region プロパティアクセサ

      /// <summary>
      /// GUID
      /// </summary>
      [CategoryAttribute("	Component"), DescriptionAttribute("GUID"), Browsable(false)]
      public Guid UID { get { return m_node.UID; } }

      /// <summary>
      /// 入出力情報ノードオブジェクトへの参照
      /// </summary>
      [Browsable(false)]
      public DiagramIOBlockNode Node
      {
         get { return m_node; }
         set { m_node = value; }
      }

      [CategoryAttribute("	Component"), DisplayName("Form"), TypeConverter(typeof(FormConverter))]
      public string Type
      {
          get
          {
              return m_node.Type;
          }
          set
          {
              // The transaction opens before the change is recorded, so the Changed entry and the
              // assignment below fall inside one "Info Edit" step that EndValueChange closes. The
              // old type is read before the assignment so the record holds the replaced value.
              StartValueChange();
              Changed((int)THint.ChangedIOBlockType, m_node.Type, value);
              m_node.Type = value;
              EndValueChange();
          }
      }


      #region 【表示】プロパティ

      /// <summary>
      /// ラベル
      /// </summary>
      [CategoryAttribute("	Component")]
      public string Label
      {
          get { return _tmpLabel; }

          set
          {
              // Only the pending text is stored here; the node's label changes through SetLabel.
              _tmpLabel = value;
          }
      }

      /// <summary>
      /// ラベル設定
      /// </summary>
      /// <param name="label">ラベル文字列</param>
      public void SetLabel(string label)
      {
          // The text currently on the node's Label is taken as the old value before it is
          // overwritten; afterwards the pending field matches what the node shows.
          Changed((int)THint.ChangedIOBlockLabel, m_node.Label.Text, label);
          m_node.Label.Text = label;
          _tmpLabel = label;
      }

      /// <summary>
      /// フォント
      /// </summary>
      [CategoryAttribute("Display"), Editor(typeof(FontTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(FilteredFontConverter))]
      public Font Font
      {
          get { return _tmpFont; }

          set
          {
              // A null font coming from the grid is ignored, leaving the previous pending font in
              // place.
              if (value == null)
              {
                  return;
              }
              // ***** フォントサイズの制限 *****
              if (value.Size > 500f)
              {
                  // Sizes above 500 are cut to 500 while family, style, unit, character set and
                  // vertical flag are kept; for example a size of 720 becomes the same face at
                  // 500.
                  _tmpFont = new Font(value.FontFamily, 500, value.Style, 
                      value.Unit, value.GdiCharSet, value.GdiVerticalFont);
              }
              else
              {
                  // At or below the limit the passed Font object itself is kept, not a copy of it.
                  _tmpFont = value;
              }
          }
      }

      /// <summary>
      /// フォント設定
      /// </summary>
      /// <param name="font">フォント</param>
      public void SetFont(Font font)
      {
          // ***** フォントサイズの制限 *****
          if (500f < font.Size)
          {
              // An oversized font is not applied as passed. SetFontSize(500f) rebuilds the font
              // from the node's current top-label font, so in this case only the size changes and
              // the family and style of the passed font are not taken over.
              SetFontSize(500f);
              return;
          }

          Font oldFont;
          // Because && short-circuits, SetPointFont runs only if the node's current font could be
          // read. The pending font and the undo record change only when both calls succeed, so a
          // failed set leaves this instance as it was.
          if (m_node.GetPointFont(out oldFont) && m_node.SetPointFont(font))
          {
              // 保持しているフォントを更新
              _tmpFont = font;
              // The record is written after the node holds the new font, using the font read just
              // before as the old value.
              Changed((int)THint.ChangedIOBlockFont, oldFont, font);
          }
      }

      /// <summary>
      /// フォント名設定
      /// </summary>
      /// <param name="name">フォント名</param>
      public void SetFontName(string name)
      {
          // Copies the node's current top-label font with only the family name replaced and sends
          // it through SetFont, so the 500 limit and undo recording apply here as well.
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          Font font  = new Font(name, oldFont.Size, oldFont.Style, oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// フォントサイズ設定
      /// </summary>
      /// <param name="size">フォントサイズ</param>
      public void SetFontSize(float size)
      {
          // ***** フォントサイズの制限 *****
          if ((int)size > 500)
          {
              // The test casts to int, which truncates. 500.9 becomes 500 and is not clamped here,
              // while 501 becomes 500f. SetFont's own check then sends any size still above 500
              // back here, where it becomes exactly 500.
              size = 500f;
          }

          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          // 同じサイズは設定しない
          if (oldFont.Size == size)
          {
              // An unchanged size returns before any Font is built, so it produces no undo entry.
              return;
          }
          // Only the size differs from the node's current font; family, style, unit and character
          // set are carried over.
          Font font = new Font(oldFont.FontFamily, size, oldFont.Style, 
              oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// フォント単位設定
      /// </summary>
      /// <param name="unit">単位</param>
      public void SetFontUnit(GraphicsUnit unit)
      {
          // The numeric size stays the same while the unit changes, so the rendered size follows
          // the new GraphicsUnit; for example 12 in points and 12 in pixels differ.
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          Font font = new Font(oldFont.FontFamily, oldFont.Size, 
              oldFont.Style, unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// 太字設定
      /// </summary>
      /// <param name="bold">太字設定</param>
      public void SetFontBold(bool bold)
      {
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          // Bold is added with OR or removed with AND NOT, and the other flags are kept; for
          // example Bold|Italic with bold false becomes Italic alone.
          FontStyle style = oldFont.Style;
          // 太字を設定
          style = bold ? style | FontStyle.Bold : style & ~FontStyle.Bold;

          // Font.Style cannot be changed on an existing Font, so a new Font is built and passed to
          // SetFont, which records the change.
          Font font = new Font(oldFont.FontFamily, oldFont.Size, 
              style, oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// 斜体設定
      /// </summary>
      /// <param name="italic">斜体設定</param>
      public void SetFontItalic(bool italic)
      {
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          // Italic is toggled the same way; Regular with italic true gives Italic, and Bold|Italic
          // with italic false gives Bold.
          FontStyle style = oldFont.Style;
          // 斜体を設定
          style = italic ? style | FontStyle.Italic : style & ~FontStyle.Italic;

          Font font = new Font(oldFont.FontFamily, oldFont.Size,
             style, oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// 取消線設定
      /// </summary>
      /// <param name="strikeout">取消線設定</param>
      public void SetFontStrikeout(bool strikeout)
      {
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          // Strikeout is set or cleared without touching the bold, italic or underline flags.
          FontStyle style = oldFont.Style;
          // 取消線を設定
          style = strikeout ? style | FontStyle.Strikeout : style & ~FontStyle.Strikeout;

          Font font = new Font(oldFont.FontFamily, oldFont.Size, style, 
              oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// 下線設定
      /// </summary>
      /// <param name="underline">下線設定</param>
      public void SetFontUnderline(bool underline)
      {
          Font oldFont = (m_node.TopLabel as DiagramTextBase).PointFont;
          // Underline toggles on its own; Bold|Underline with underline false leaves Bold.
          FontStyle style = oldFont.Style;
          // 下線を設定
          style = underline ? style | FontStyle.Underline : style & ~FontStyle.Underline;

          Font font = new Font(oldFont.FontFamily, oldFont.Size, style, 
              oldFont.Unit, oldFont.GdiCharSet, oldFont.GdiVerticalFont);
          SetFont(font);
      }

      /// <summary>
      /// テキストカラー
      /// </summary>
      [CategoryAttribute("Display"), DisplayName("Font Color (隠し)")]
      [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ColorTypeConverter))]
      [Browsable(false)]
      public Color TextColor
      {
          get { return _tmpTextColor; }

          set
          {
              // Color.Empty from the grid is ignored, so the pending colour keeps its last real
              // value.
              if (value == Color.Empty)
              {
                  return;
              }
              _tmpTextColor = value;
          }
      }

      /// <summary>
      /// テキストカラー設定
      /// </summary>
      /// <param name="color">テキストカラー</param>
      public void SetTextColor(Color color)
      {
          // When the node has no top label, nothing is recorded or changed, and the pending colour
          // stays as it was.
          if (m_node.TopLabel != null)
          {
              // The label's colour is read before the assignment so that the undo record stores
              // the replaced value.
              Changed((int)THint.ChangedIOBlockTextColor, m_node.TopLabel.TextColor, color);
              m_node.TopLabel.TextColor = color;
              _tmpTextColor = color;
          }
      }

      /// <summary>
      /// テキストカラー
      /// </summary>
      [CategoryAttribute("Display"), DisplayName("Font Color")]
      [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(PropertyColorTypeConverter))]
      public PropertyColor DisplayTextColor
      {
          get { return m_textColor; }

          set
          {
              // Replacing the wrapper does not touch the node; the colour reaches the node only
              // through SetDisplayTextColor or SetTextColor.
              m_textColor = value;
          }
      }

      /// <summary>
      /// 表示テキストカラー設定
      /// </summary>
      /// <param name="color">表示カラー</param>
      public void SetDisplayTextColor(PropertyColor color)
      {
          // The wrapper's colour goes to the node first and is then copied into this instance's
          // own wrapper; the argument object itself is not stored.
          SetTextColor(color.Color);
          m_textColor.Color = color.Color;
      }

      /// <summary>
      /// 表示テキストカラー透過度設定
      /// </summary>
      /// <param name="opacity">透過度</param>
      public void SetDisplayTextColorOpacity(byte opacity)
      {
          // FromArgb keeps the red, green and blue of the pending text colour and replaces only
          // the alpha; for example opacity 128 on opaque red gives alpha 128 with red 255, green
          // 0, blue 0.
          SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
          // The wrapper's opacity is set after the node, so both report the same alpha.
          m_textColor.Opacity = opacity;
      }

      /// <summary>
      /// 背景カラー
      /// </summary>
      [DisplayName("Background Color (隠し)"), Browsable(false)]
      [CategoryAttribute("Display")]
      [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ColorTypeConverter))]
      public Color BackColor
      {
         get { return _tmpBackColor; }

         set
         {
             // An empty colour leaves the pending background colour unchanged.
             if (value == Color.Empty)
             {
                 return;
             }
             _tmpBackColor = value;
         }
      }

      /// <summary>
      /// 背景色設定
      /// </summary>
      /// <param name="color">色</param>
      public void SetBackColor(Color color)
      {
          // The brush colour can only be set when the icon is a GoRectangle; for any other icon
          // the call does nothing, including writing no undo entry.
          if (m_node.Icon as GoRectangle != null)
          {
              Changed((int)THint.ChangedIOBlockBackColor, (m_node.Icon as GoRectangle).BrushColor,
                  color);
              (m_node.Icon as GoRectangle).BrushColor = color;
              m_node.Icon = (m_node.Icon as GoRectangle);
              _tmpBackColor = color;
          }
      }

      /// <summary>
      /// 背景カラー
      /// </summary>
      [CategoryAttribute("Display"), DisplayName("Background Color")]
      [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(PropertyColorTypeConverter))]
      public PropertyColor DisplayBackColor
      {
          get { return m_backColor; }

          set
          {
              m_backColor = value;
          }
      }

      /// <summary>
      /// 表示背景色設定
      /// </summary>
      /// <param name="color">表示色</param>
      public void SetDisplayBackColor(PropertyColor color)
      {
          // Same order as for the text colour: SetBackColor updates the node first, then the
          // wrapper's Color is set.
          SetBackColor(color.Color);
          m_backColor.Color = color.Color;
      }

      /// <summary>
      /// 表示背景色透過度設定
      /// </summary>
      /// <param name="opacity">透過度</param>
      public void SetDisplayBackColorOpacity(byte opacity)
      {
          //算出した透過色を設定
          SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
          // 透過度の設定
          m_backColor.Opacity = opacity;
      }

      /// <summary>
      /// 前景カラー
      /// </summary>
      [DisplayName("Foreground Color (隠し)"), Browsable(false)]
      [CategoryAttribute("Display")]
      [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ColorTypeConverter))]
      public Color ForegroundColor
      {
         get { return _tmpForegroundColor; }

         set
         {
             // An empty colour leaves the pending foreground colour unchanged.
             if (value == Color.Empty )
             {
                 return;
             }

             _tmpForegroundColor = value;
         }
      }

      /// <summary>
      /// 前景カラー
      /// </summary>
      /// <param name="color">表示色</param>
      public void SetForegroundColor(Color color)
      {
          // The fore colour lives on the GoRectangle icon, so a non-rectangle icon leaves both the
          // node and the pending value untouched.
          if (m_node.Icon as GoRectangle != null)
          {
              Changed((int)THint.ChangedIOBlockForegroundColor, (m_node.Icon as GoRectangle).BrushForeColor,
                  color);
              (m_node.Icon as GoRectangle).BrushForeColor = color;
              m_node.Icon = (m_node.Icon as GoRectangle);
              _tmpForegroundColor = color;
          }
      }

      /// <summary>
      /// 前景カラー
      /// </summary>
      [CategoryAttribute("Display"), DisplayName("Foreground Color")]
      [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(PropertyColorTypeConverter))]
      public PropertyColor DisplayForegroundColor
      {
          get { return m_foreColor; }

          set
          {
              m_foreColor = value;
          }
      }

      /// <summary>
      /// 前景カラー設定
      /// </summary>
      /// <param name="color">色</param>
      public void SetDisplayForegroundColor(PropertyColor color)
      {
          // SetForegroundColor updates the node and records undo; then the wrapper receives the
          // same colour.
          SetForegroundColor(color.Color);
          m_foreColor.Color = color.Color;
      }

      /// <summary>
      /// 表示前景色透過度設定
      /// </summary>
      /// <param name="opacity">透過度</param>
      public void SetDisplayForegroundColorOpacity(byte opacity)
      {
          //算出した透過色を設定
          SetForegroundColor(Color.FromArgb(opacity, _tmpForegroundColor));
          // 透過度の設定
          m_foreColor.Opacity = opacity;
      }

      /// <summary>
      /// 枠線カラー
      /// </summary>
      [DisplayName("Border Color (隠し)"), Browsable(false)]
      [CategoryAttribute("Display")]
      [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ColorTypeConverter))]
      public Color BorderColor
      {
         get { return _tmpBorderColor; }

         set
         {
             // An empty colour leaves the pending border colour unchanged.
             if (value == Color.Empty)
             {
                 return;
             }
             _tmpBorderColor = value;
         }
      }

      /// <summary>
      /// 枠線カラー
      /// </summary>
      /// <param name="color">色</param>
      public void SetBorderColor(Color color)
      {
          // The border colour is the rectangle's pen colour; as with the other icon colours, icons
          // of other types skip the change.
          if (m_node.Icon as GoRectangle != null)
          {
              Changed((int)THint.ChangedIOBlockBorderColor, (m_node.Icon as GoRectangle).PenColor,
                  color);
              (m_node.Icon as GoRectangle).PenColor = color;
              m_node.Icon = (m_node.Icon as GoRectangle);
              _tmpBorderColor = color;
          }
      }

      /// <summary>
      /// 枠線カラー
      /// </summary>
      [CategoryAttribute("Display"), DisplayName("Border Color")]
      [Editor(typeof(PropertyColorTypeEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(PropertyColorTypeConverter))]
      public PropertyColor DisplayBorderColor
      {
          get { return m_borderColor; }

          set
          {
              m_borderColor = value;
          }
      }

      /// <summary>
      /// 枠線カラー設定
      /// </summary>
      /// <param name="color">表示の色</param>
      public void SetDisplayBorderColor(PropertyColor color)
      {
          // SetBorderColor applies and records the node change before the wrapper is updated.
          SetBorderColor(color.Color);
          m_borderColor.Color = color.Color;
      }

      /// <summary>
      /// 表示枠線色透過度設定
      /// </summary>
      /// <param name="opacity">透過度</param>
      public void SetDisplayBorderColorOpacity(byte opacity)
      {
          //算出した透過色を設定
          SetBorderColor(Color.FromArgb(opacity, _tmpBorderColor));
          // 透過度の設定
          m_borderColor.Opacity = opacity;
      }

      /// <summary>
      /// ブラシスタイル
      /// </summary>
      [DisplayName("Brush Style"), CategoryAttribute("Display")]
      public GoBrushStyle BrushStyle
      {
         get { return _tmpStyle; }

         set
         {
             // Only the pending style is stored; SetBrushStyle applies it to the node's Shape.
             _tmpStyle = value;
         }
      }

      /// <summary>
      /// ブラシスタイル
      /// </summary>
      /// <param name="style">スタイル</param>
      public void SetBrushStyle(GoBrushStyle style)
      {
          // The old style is read from Shape, the same object the constructor read, so the undo
          // record and the pending value describe one property.
          Changed((int)THint.ChangedIOBlockBrushStyle, m_node.Shape.BrushStyle, style);
          m_node.Shape.BrushStyle = style;
          _tmpStyle = style;
      }

      /// <summary>
      /// 位置
      /// </summary>
      [CategoryAttribute("Display"), TypeConverter(typeof(NoErrorPointConverter))]
      public Point Location
      {
          get
          {
              // The icon's float location is truncated toward zero, so 10.7, 5.2 shows as 10, 5.
              return Point.Truncate(m_node.Icon.Location);
          }

          set
          {
              // 移動時に設定が可能な範囲で入力値を調整
              Point location = Point.Truncate( 
                  Utility.AdjustPosition(value, Size, DesignerDefVal.VIEW_MIN_LOCATION,
                  DesignerDefVal.VIEW_MAX_LOCATION, m_node.Parent));

              // 変更なしならスルー
              if (Point.Truncate(m_node.Icon.Location) == location)
              {
                  // Returning before the transaction keeps an unchanged location out of the undo
                  // history.
                  return;
              }

              // The location change, its undo record and the size refresh below are grouped in one
              // transaction.
              StartValueChange();
              Changed((int)THint.ChangedIOBlockLocation, Point.Truncate(m_node.Icon.Location), location);
              m_node.Icon.Location = location;
              // NodeにSizeの変更を要求する
              m_node.RefreshSizeParent();
              // Notifies the document that this node's info changed and closes the transaction
              // opened above.
              EndValueChange();
          }
      }

      /// <summary>
      /// サイズ
      /// </summary>
      [CategoryAttribute("Display"), TypeConverter(typeof(NoErrorSizeConverter))]
      public Size Size
      {
          get { return _tmpSize; }

          set
          {
            // 変更可能範囲に収まるように設定
            // 図面作成画面時のみ
            if (m_node.Icon is DiagramRectangle)
            {
                // Only DiagramRectangle icons are adjusted. Utility.AdjustSize gets the current
                // Location, the view maximum, the icon's minimum size and the object maximum size;
                // other icon types store the value as given.
                DiagramRectangle icon = m_node.Icon as DiagramRectangle;
                // 最大サイズ
                SizeF maxSize = DesignerDefVal.OBJECT_MAX_SIZE;

                value = Utility.AdjustSize(Location, value, DesignerDefVal.VIEW_MAX_LOCATION, icon.MinimumSize,
                    maxSize, m_node.Parent).ToSize();
            }

            // Only the pending size changes here; SetSize applies it to the node.
            _tmpSize = value;
          }
      }

      /// <summary>
      /// アンドゥリドゥサイズ描画用メソッド
      /// </summary>
      /// <param name="size">サイズ</param>
      public void SetSizeUndo(Size size)
      {
          // Unlike SetSize, this applies the size with no adjustment, no unchanged check and no
          // RefreshSizeParent, though Changed still records the step.
          Changed((int)THint.ChangedIOBlockSize, m_node.Icon.Size.ToSize(), size);
          m_node.Icon.Size = size;
          // The pending size is read back from the icon, so it matches the size the icon actually
          // ended up with.
          _tmpSize = m_node.Icon.Size.ToSize();
      }

      /// <summary>
      /// サイズ設定
      /// </summary>
      /// <param name="size">サイズ</param>
      public void SetSize(Size size)
      {
          // 変更可能範囲に収まるように設定
          // 図面作成画面時のみ
          if (m_node.Icon is DiagramRectangle)
          {
              DiagramRectangle icon = m_node.Icon as DiagramRectangle;

              // 最大サイズ
              SizeF maxSize = DesignerDefVal.OBJECT_MAX_SIZE;

              // Same adjustment as the Size setter, repeated because SetSize is also reached from
              // SetSizeWidth, SetSizeHeight and Copy with unadjusted sizes.
              SizeF ajSize =
                  Utility.AdjustSize(Location, size, DesignerDefVal.VIEW_MAX_LOCATION, icon.MinimumSize,
                  maxSize, m_node.Parent);

              size = ajSize.ToSize();
          }

          // 異なる場合のみ、変更する
          if (m_node.Icon.Size.ToSize() == size)
          {
              // The comparison uses the icon size truncated to integers, after adjustment; an
              // unchanged size writes no undo entry and does not refresh the parent.
              return;
          }

          // Undo
          Changed((int)THint.ChangedIOBlockSize, m_node.Icon.Size.ToSize(), size);
          // 表示要素のサイズ更新
          m_node.Icon.Size = size;
          // The value is read back from the icon rather than copied from size, so the pending
          // value reflects what the icon accepted.
          _tmpSize = m_node.Icon.Size.ToSize();

          // サイズ変更時に連鎖状況を変更する
          m_node.RefreshSizeParent();
      }
      /// <summary>
      /// 横幅設定
      /// </summary>
      /// <param name="width">横幅</param>
      public void SetSizeWidth( int width)
      {
          // Starts from the icon's current size, not _tmpSize, so a pending but unapplied height
          // from the grid is not carried along.
          Size size = m_node.Icon.Size.ToSize();
          size.Width = width;
          SetSize(size);
      }
      /// <summary>
      /// 縦幅設定
      /// </summary>
      /// <param name="height">縦幅</param>
      public void SetSizeHeight( int height)
      {
          // Takes the width from the icon's current size as well, so only the height changes
          // before SetSize adjusts it.
          Size size = m_node.Icon.Size.ToSize();
          size.Height = height;
          SetSize(size);
      }


      /// <summary>
      /// 出力配線ステップ
      /// </summary>
      [DisplayName("Output Wiring Step"), CategoryAttribute("Display")]
      [TypeConverter(typeof(NoErrorSingleConverter))]
      public float FromEndSegmentLengthStep
      {
          get { return _tmpFromEndSegmentLengthStep; }
          set
          {
              // 最大設定数
              float step;

              // Only the upper bound is enforced: 1200 becomes 999, while zero or negative values
              // are stored as given.
              if (999f < value)
              {
                  step = 999f;
              }
              else
              {
                  step = value;
              }

              _tmpFromEndSegmentLengthStep = step;
          }
      }

      public void SetFromEndSegmentLengthStep(float val)
      {
          float step;

          // Same upper bound of 999 as the property setter, so a direct call cannot exceed it
          // either.
          if (999f < val)
          {
              step = 999f;
          }
          else
          {
              step = val;
          }

          // 変更がないならスルー
          if (m_node.FromEndSegmentLengthStep == step)
          {
              // An equal step returns early, so links are not rerouted and no undo entry is
              // written.
              return;
          }

          // Undo
          Changed((int)THint.ChangedIOBlockOutputStep, m_node.FromEndSegmentLengthStep, step);
          m_node.FromEndSegmentLengthStep = step;
          _tmpFromEndSegmentLengthStep = step;

          // 更新予約
          GoNodeLinkEnumerator enm = m_node.Links;
          // Each link on the node is rerouted so that its end segment reflects the new step; the
          // foreach casts every link to DiagramLink.
          foreach (DiagramLink link in enm)
          {
              link.UpdateRoute();
          }
      }

      /// <summary>
      /// 入力配線ステップ
      /// </summary>
      [DisplayName("Input Wiring Step"), CategoryAttribute("Display")]
      [TypeConverter(typeof(NoErrorSingleConverter))]
      public float ToEndSegmentLengthStep
      {
          get { return _tmpToEndSegmentLengthStep; }
          set
          {
              // 最大設定数
              float step;

              // The input step has the same 999 ceiling and no lower bound.
              if (999f < value)
              {
                  step = 999f;
              }
              else
              {
                  step = value;
              }

              _tmpToEndSegmentLengthStep = step;
          }
      }

      public void SetToEndSegmentLengthStep(float val)
      {
          float step;

          // The same clamp as SetFromEndSegmentLengthStep; for example 999.5 becomes 999.
          if (999f < val)
          {
              step = 999f;
          }
          else
          {
              step = val;
          }

          // 変更がないならスルー
          if (m_node.ToEndSegmentLengthStep == step)
          {
              // An unchanged input step causes no rerouting and no undo entry.
              return;
          }

          // Undo
          Changed((int)THint.ChangedIOBlockInputStep, m_node.ToEndSegmentLengthStep, step);

          m_node.ToEndSegmentLengthStep = step;
          _tmpToEndSegmentLengthStep = step;

          // 更新予約
          GoNodeLinkEnumerator enm = m_node.Links;
          // Links are rerouted the same way as for the output step.
          foreach (DiagramLink link in enm)
          {
              link.UpdateRoute();
          }
      }

      #endregion

      #endregion

      #region 内部メソッド
      /// <summary>
      /// 情報変更フラグON
      /// </summary>
      /// <returns>実行判定</returns>
      private bool StartValueChange()
      {
         bool ret = true;
         // With no document, no transaction is started and false is returned; the Type and
         // Location setters still go on to record and apply the change.
         if (m_node.Document != null)
         {
            DiagramDoc doc = m_node.Document as DiagramDoc;

             // Undo・Redo用コールの開始
            doc.StartTransaction();
         }
         else
         {
            ret = false;
         }
         return ret;
      }

      /// <summary>
      /// 情報変更フラグOFF
      /// </summary>
      /// <returns>実行判定</returns>
      private bool EndValueChange()
      {
         bool ret = true;
         if (m_node.Document != null)
         {
            DiagramDoc doc = m_node.Document as DiagramDoc;
            // The document is told which node's info changed before the transaction is closed
            // under the name "Info Edit".
            doc.InfoValueChanged(m_node);

            doc.FinishTransaction("Info Edit");
         }
         else
         {
            ret = false;
         }
         return ret;
      }

      /// <summary>
      /// ヒント更新（UNDO、REDO対応）
      /// </summary>
      /// <param name="subhint">変更対象</param>
      /// <param name="oldval">変更前の値</param>
      /// <param name="newval">変更後の値</param>
      private void Changed(int subhint, Object oldval, Object newval)
      {
          // A detached instance, such as a fresh Clone, records nothing here.
          if (m_node == null)
          {
              return;
          }

          m_node.Changed(subhint, oldval, newval );
      }
      #endregion

        // プロパティ取得メソッド
        #region プロパティ取得メソッド
        /// <summary>
        /// プロパティのサブヒント取得
        /// </summary>
        /// <returns>サブヒント</returns>
        public int GetSubHint(string propertyName)
        {
            // Each branch compares against a name taken from a lambda over the property. The
            // Display wrapper properties and any unknown name fall through to ChangedNone.
            if (propertyName == Utility.GetPropName(() => Label))
            {
                return (int)THint.ChangedIOBlockLabel;
            }
            else if (propertyName == Utility.GetPropName(() => Font))
            {
                return (int)THint.ChangedIOBlockFont;
            }
            else if (propertyName == Utility.GetPropName(() => TextColor))
            {
                return (int)THint.ChangedIOBlockTextColor;
            }
            else if (propertyName == Utility.GetPropName(() => BackColor))
            {
                return (int)THint.ChangedIOBlockBackColor;
            }
            else if (propertyName == Utility.GetPropName(() => ForegroundColor))
            {
                return (int)THint.ChangedIOBlockForegroundColor;
            }
            else if (propertyName == Utility.GetPropName(() => BorderColor))
            {
                return (int)THint.ChangedIOBlockBorderColor;
            }
            else if (propertyName == Utility.GetPropName(() => BrushStyle))
            {
                return (int)THint.ChangedIOBlockBrushStyle;
            }
            else if (propertyName == Utility.GetPropName(() => Location))
            {
                return (int)THint.ChangedIOBlockLocation;
            }
            else if (propertyName == Utility.GetPropName(() => Size))
            {
                return (int)THint.ChangedIOBlockSize;
            }
            else if (propertyName == Utility.GetPropName(() => FromEndSegmentLengthStep))
            {
                return (int)THint.ChangedIOBlockOutputStep;
            }
            else if (propertyName == Utility.GetPropName(() => ToEndSegmentLengthStep))
            {
                return (int)THint.ChangedIOBlockInputStep;
            }
            else if (propertyName == Utility.GetPropName(() => Type))
            {
                return (int)THint.ChangedIOBlockType;
            }

            // 見つからなかったら変更なしを意味する
            return (int)THint.ChangedNone;
        }

        #endregion

        // 情報をコピーする。
        #region 情報をコピーする
        /// <summary>
        /// 情報をコピーする。
        /// </summary>
        /// <param name="srcInfo">コピー対象の情報</param>
        /// <returns>コピー結果判定</returns>
        public bool Copy(DiagramIOBlockNodeInfo srcInfo)
        {
            // ret is never set to false, so Copy always returns true.
            bool ret = true;

            #region 【表示】プロパティ

            // 背景カラー
            if (BackColor != srcInfo.BackColor)
            {
                // Each differing value goes through its Set method, so each one writes its own
                // undo entry; Label, Type and Location are not copied.
                SetBackColor(srcInfo.BackColor);
            }

            // 枠線カラー
            if (BorderColor != srcInfo.BorderColor)
            {
                SetBorderColor(srcInfo.BorderColor);
            }

            // ブラシスタイル
            if (BrushStyle != srcInfo.BrushStyle)
            {
                SetBrushStyle(srcInfo.BrushStyle);
            }

            // フォント
            if (Font != srcInfo.Font)
            {
                // Font defines no == operator, so != compares references, and an equal but
                // separate Font object is still applied through SetFont.
                SetFont(srcInfo.Font);
            }

            // 前景カラー
            if (ForegroundColor != srcInfo.ForegroundColor)
            {
                SetForegroundColor(srcInfo.ForegroundColor);
            }

            // テキストカラー
            if (TextColor != srcInfo.TextColor)
            {
                SetTextColor(srcInfo.TextColor);
            }

            // サイズ
            if (Size != srcInfo.Size)
            {
                // SetSize adjusts the size for this node's location and icon, so the size that
                // ends up on the node can differ from the source's.
                SetSize(srcInfo.Size);
            }

            // 出力配線ステップ
            if (FromEndSegmentLengthStep != srcInfo.FromEndSegmentLengthStep)
            {
                SetFromEndSegmentLengthStep(srcInfo.FromEndSegmentLengthStep);
            }

            // 入力配線ステップ
            if (ToEndSegmentLengthStep != srcInfo.ToEndSegmentLengthStep)
            {
                SetToEndSegmentLengthStep(srcInfo.ToEndSegmentLengthStep);
            }
            #endregion

            // ポートインフォ
            for (int index = 0; index < Node.LeftPortsCount; index++)
            {
                // Left ports are paired by index up to this node's left port count, and a pair is
                // copied only when both sides are DiagramPort instances.
                DiagramPort selfPort = Node.GetLeftPort(index) as DiagramPort;
                DiagramPort setPort = srcInfo.Node.GetLeftPort(index) as DiagramPort;
                if ((selfPort != null) && (setPort != null))
                {
                    selfPort.Info.Copy( setPort.Info);
                }
            }

            // ポートインフォ
            for (int index = 0; index < Node.RightPortsCount; index++)
            {
                // Right ports are paired the same way, using this node's right port count as the
                // bound.
                DiagramPort selfPort = Node.GetRightPort(index) as DiagramPort;
                DiagramPort setPort = srcInfo.Node.GetRightPort(index) as DiagramPort;
                if ((selfPort != null) && (setPort != null))
                {
                    selfPort.Info.Copy( setPort.Info);
                }
            }

            return ret;
        }
        #endregion
    }
}
