/*
 * Shows editable, aligned text on a resizable rectangle in a GoDiagram view, built on GoTextNode.
 * The constructor sets margins and interaction flags, copies a Text settings object into the
 * background shape, then attaches a DiagramTextNodeInfo as the user object. The label comes from
 * CreateLabel as a TextAligned, seeded from the global database's default Text. TextAligned paints
 * its own lines and pushes text edits back into the parent node's Info, and the node repositions
 * the label in LayoutChildren whenever the alignment changes. Copying clears the copy's UID and
 * records the source UID in a DiagramTextNodeCopyInfo; the context menu is built once and then
 * only refreshed.
 */
namespace Designer.UI
{
	using System;
	using System.Drawing;
	using System.Linq.Expressions;
	using System.Reflection;
	using System.Windows.Forms;
	
	using Northwoods.Go;
	
	using Designer.Core;
	using Designer.Memory;
	using Designer.Widget.PropertyGrid;
	
	/// <summary>
	/// Node that carries a UID, a Text settings object and a DiagramTextNodeInfo; its Dispose
	/// releases only the context menu.
	/// </summary>
	[Serializable]
	public class DiagramTextNode : GoTextNode,IDisposable
	{
		#region Inner Class

		/// <summary>
		/// Label text that re-lays out its parent node when the alignment changes and draws its own
		/// background, shadow, border and text.
		/// </summary>
		[Serializable]
		public class TextAligned : DiagramTextBase
		{
			/// <summary>
			/// Setting the alignment makes a parent DiagramTextNode run LayoutChildren with this
			/// label, so the label moves to the new spot; without such a parent the value is only
			/// stored.
			/// </summary>
			public override int Alignment
			{
				get{return base.Alignment;}
				set
				{
					base.Alignment = value;
					
					DiagramTextNode w = base.ParentNode as DiagramTextNode;
					if(w != null){
						w.LayoutChildren(this);
					}
				}
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public TextAligned():base()
			{
				// Looks up GoText's non-public field myStandardStringFormat by reflection and,
				// when it exists, replaces it with a new default StringFormat; if it is absent the
				// base value stays. The binding flags accept a static field too, and a static
				// value would be shared by every GoText.
				Type t = typeof(GoText);
				FieldInfo fi = t.GetField("myStandardStringFormat",BindingFlags.Static|BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.SetField);
				if(fi !=null){
					StringFormat strFormat = new StringFormat();
					fi.SetValue(this,strFormat);
				}
			}

			#region Utility Methods

			/// <summary>
			/// Draws in layers: the background, with an offset shadow rectangle when shadowed;
			/// then, for a transparent background, an offset shadow border and shadow text; then
			/// the border and the text in TextColor. When PaintGreek reports that it handled the
			/// drawing, the rest is skipped.
			/// </summary>
			public override void Paint(Graphics g, GoView view)
			{
				if (PaintGreek(g, view)) return;
				
				//基底クラスにあったFontへのNull代入問題を本クラスにて修正
				RectangleF b = this.Bounds;
				if (!this.TransparentBackground)
				{
					if (this.Shadowed)
					{
						SizeF offset = this.GetShadowOffset(view);
						Brush shadowbrush = this.GetShadowBrush(view);
						GoShape.DrawRectangle(g, view, null, shadowbrush, b.X + offset.Width, b.Y + offset.Height,
							b.Width, b.Height);
					}
					Color bg = this.BackgroundColor;
					// White uses the shared system brush, which must not be disposed; any other
					// color gets a new SolidBrush, so the disposal below tests the same color.
					Brush bgbrush = (bg == Color.White) ? Brushes.White : new SolidBrush(this.BackgroundColor);
					GoShape.DrawRectangle(g, view, null, bgbrush, b.X, b.Y, b.Width, b.Height);
					if (bg != Color.White) { bgbrush.Dispose(); }
				}
				string str = this.Text;
				// The pen width is one screen unit expressed in document units. If
				// GetViewWorldScale returns a width of 2, worldpeniscale becomes 0.5, so borders
				// stay the same thickness on screen at any zoom.
				float worldpeniscale = 1f;
				if (view != null)
				{
					SizeF worldscale = Utility.GetViewWorldScale(view);
					worldpeniscale /= worldscale.Width;
				}
				if (this.Shadowed && this.TransparentBackground)
				{
					RectangleF shadowrect = b;
					SizeF offset = this.GetShadowOffset(view);
					shadowrect.X += offset.Width;
					shadowrect.Y += offset.Height;
					if (this.Bordered)
					{
						Pen shadowpen = this.GetShadowPen(view, worldpeniscale);
						// The border is widened by one pen width and shifted left by half of one,
						// so the stroke straddles the left and right edges evenly. With pen 0.5, X
						// 10 and width 100, it spans 9.75 to 110.25.
						GoShape.DrawRectangle(g, view, shadowpen, null, shadowrect.X - (worldpeniscale / 2f),
							shadowrect.Y, shadowrect.Width + worldpeniscale, shadowrect.Height);
					}
					if (str.Length > 0)
					{
						Brush shadowtextbrush = this.GetShadowBrush(view);
						this.paintText(str, g, view, shadowrect, shadowtextbrush);
					}
				}
				Color fg = this.TextColor;
				if (this.Bordered)
				{
					Pen p = new Pen(fg, worldpeniscale);
					GoShape.DrawRectangle(g, view, p, null, b.X - (worldpeniscale / 2f), b.Y,
						b.Width + worldpeniscale, b.Height);
					p.Dispose();
				}
				if (str.Length > 0)
				{
					// Same shared-brush rule as the background: Black uses the system brush, and
					// other colors get a brush that is disposed after drawing.
					Brush textbrush = (fg == Color.Black) ? Brushes.Black : new SolidBrush(this.TextColor);
					this.paintText(str, g, view, b, textbrush);
					if (fg != Color.Black) { textbrush.Dispose(); }
				}

			}

			/// <summary>
			/// Draws str inside rect one line at a time, moving down by each line's height. When
			/// Clipping is on, it narrows the Graphics clip to rect for the duration and restores
			/// it afterwards. In single-line mode, everything after the first line break is
			/// dropped.
			/// </summary>
			private void paintText(string str, Graphics g, GoView view, RectangleF rect, Brush textbrush)
			{
				if (str.Length == 0) return;
				
				Font f = this.Font;
				if (f == null) return;
				Font localfont = null;
				
				float fheight = f.GetHeight();
				
				bool clip = this.Clipping;
				
				Region originalclip = null;
				Region newclip = null;
				if (clip)
				{
					// The clip becomes the overlap of the text rectangle and the current clip
					// bounds. Without overlap, IntersectionRect gives zero width or height, so
					// nothing shows.
					RectangleF newrect = this.IntersectionRect(rect, g.ClipBounds);
					originalclip = g.Clip;
					newclip = new Region(newrect); g.Clip = newclip;
				}
				if (!this.Multiline)
				{ // should really rescale instead of just showing the first line in its entirety
					int index = this.FindFirstLineBreak(str, 0);
					if (index >= 0) str = str.Substring(0, index);
				}
				
				StringFormat strFormat =getStringFormat(view);
				// When printing with AutoResizes set, the base class's font search picks the
				// largest font between one unit below the current size and the current size. That
				// font is created here and disposed at the end.
				if (view.IsPrinting && AutoResizes)
				{
					localfont = findLargestFont(g, this.Bounds, f.Size - 1f, f.Size);
					f = localfont;
				}
				
				float ypos = 0.0f;
				int startindex = 0;
				int endindex = -1;
				int nextline = -1;
				bool done = false;
				
				// Each pass draws the text from startindex up to the next break. For "ab\r\ncd",
				// the first pass gets endindex 2 and nextline 4 and draws "ab". The next pass
				// finds no break, so endindex becomes 6, "cd" is drawn, and done ends the loop.
				while (!done)
				{
					endindex = this.FindFirstLineBreak(str, startindex, ref nextline);
					if (endindex == -1) { endindex = str.Length; done = true; }
					if (startindex <= endindex)
					{
						string line = str.Substring(startindex, endindex - startindex);
						if (line.Length > 0)
						{
							// Each line is drawn in the part of rect below the lines already
							// drawn. The extra 0.01 keeps the layout height above zero when ypos
							// reaches the full height.
							RectangleF newrect = new RectangleF(rect.X, rect.Y + ypos, rect.Width, rect.Height - ypos + 0.01f);
							g.DrawString(line, f, textbrush, newrect, strFormat);
							// With wrapping, one source line can take several rows, so the height
							// measured with the same width and format is added; otherwise one font
							// height is added.
							if (this.Wrapping)
							{
								int li = 0;
								int ci = 0;
								SizeF measuredSize = g.MeasureString(line, f, new SizeF(newrect.Width, newrect.Height), strFormat, out li, out ci);
								ypos += measuredSize.Height;
							}
							else
							{
								ypos += fheight;
							}
						}
						else
						{
							// Empty lines, as between two consecutive breaks, still advance by one
							// font height, so blank lines keep their space.
							ypos += fheight;
						}
					}
					// On the last pass nextline is not updated, but done has already been set, so
					// the stale value is never used.
					startindex = nextline;
				}
				if (localfont != null) { localfont.Dispose(); }
				
				// The original clip is put back before the temporary region that was assigned to
				// g.Clip is disposed.
				if (clip && originalclip != null) { g.Clip = originalclip; }
				if (newclip != null) { newclip.Dispose(); }
			}

			/// <summary>
			/// Text changes go through changedText before the base notification, so the parent
			/// node's Info label stays in step with this label.
			/// </summary>
			public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
			{
				if (subhint == GoText.ChangedText)
				{
					changedText(oldVal as string, newVal as string);
				}
				base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
			}
			
			/// <summary>
			/// ここであえて仮想メソッドオーバーライドを行っている理由は、対象メソッドの中でUndManager周りの処理が入っていて
			///スキップ出来ないため、併せて３行で済む処理はここに押し込むべきと判断した。
			/// </summary>
			protected override bool changedText(string oldLabel, string newLabel)
			{
				// Only an edit with both old and new labels, made while the undo manager is not
				// skipped, is forwarded. The parent's Info.Label takes the new text and the parent
				// raises CHANGED_TEXT with both strings. The method returns true in every case.
				if (newLabel != null && oldLabel != null && !this.SkipsUndoManager)
				{
					DiagramTextNode tn = this.ParentNode as DiagramTextNode;
					if (tn != null && tn.Info != null)
					{
						tn.Info.Label = newLabel;
						tn.Changed(DiagramTextNodeInfo.CHANGED_TEXT,0,oldLabel,RectangleF.Empty,0,newLabel, RectangleF.Empty);
					}
				}
				return true;
			}

			private int FindFirstLineBreak(string str, int start)
			{
				int next = 0;
				return this.FindFirstLineBreak(str, start, ref next);
			}

			/// <summary>
			/// Returns the index of the first '\r' or '\n' at or after start, or -1 when there is
			/// none. It sets nextline just past the break, counting "\r\n" as one two-character
			/// break, and leaves nextline untouched when no break is found.
			/// </summary>
			private int FindFirstLineBreak(string str, int start, ref int nextline)
			{
				char[] linebreaks = { '\r', '\n' };
				int index = str.IndexOfAny(linebreaks, start);
				if (index >= 0)
				{
					// for some reason, if you do a DrawString with a line ending just '\r' instead of "\r\n",
					// the '\r' is not rendered; wheras a line ending of just '\n' works fine.
					if (str[index] == '\r' && index + 1 < str.Length && str[index + 1] == '\n') { nextline = index + 2; }
					else { nextline = index + 1; }
				}
				return index;
			}

			/// <summary>
			/// Calls GoText's non-public getStringFormat(view) by reflection, so drawing uses the
			/// base class's format. Any exception during lookup or invocation, including a missing
			/// method, yields a default StringFormat.
			/// </summary>
			private StringFormat getStringFormat(GoView view)
			{
				try
				{
					Type t = typeof(GoText);
					MethodInfo mi = t.GetMethod("getStringFormat", BindingFlags.Instance | BindingFlags.NonPublic);
					object[] prms = { view };
					return mi.Invoke(this, prms) as StringFormat;
				}
				catch(Exception)
				{
					return new StringFormat();
				}
			}

			/// <summary>
			/// Intersection of two rectangles, with width and height clamped at zero. (0,0,10,10)
			/// and (5,5,10,10) give (5,5,5,5); disjoint rectangles give an empty size at the larger
			/// corner.
			/// </summary>
			private RectangleF IntersectionRect(RectangleF a, RectangleF b)
			{
				float xx = Math.Max(a.X, b.X);
				float yy = Math.Max(a.Y, b.Y);
				float ax = a.X + a.Width;
				float bx = b.X + b.Width;
				float ww = Math.Min(ax, bx) - xx;
				float ay = a.Y + a.Height;
				float by = b.Y + b.Height;
				float hh = Math.Min(ay, by) - yy;
				return new RectangleF(xx, yy, Math.Max(0.0f, ww), Math.Max(0.0f, hh));
			}
			
			/// <summary>
			/// Calls the base class's non-public findLargestFont by reflection. If anything throws,
			/// a clone of the WinForms default font is returned, so the caller may dispose the
			/// result either way.
			/// </summary>
			private Font findLargestFont(Graphics g, RectangleF rect, float minfsize, float maxfsize)
			{
				// 比較的呼び出しは少ない想定なので、YAGNIにより先取りな抽出を避けた。
				try
				{
					Type t = typeof(GoText);
					MethodInfo mi = t.GetMethod("findLargestFont", BindingFlags.Instance | BindingFlags.NonPublic);
					object[] prms = { g, rect, minfsize, maxfsize };
					return mi.Invoke(this, prms) as Font;
				}
				catch (Exception)
				{
					return (Font)Control.DefaultFont.Clone();
				}
			}
			#endregion
		}

		/// <summary>
		/// Holds the UID of the node a copy was made from; CopyObject attaches it to copies whose
		/// UID it clears.
		/// </summary>
		[Serializable]
		public class DiagramTextNodeCopyInfo
		{
			private Guid m_uid = Guid.Empty;
			public Guid UID
			{
				get{return m_uid;}
			}

			public DiagramTextNodeCopyInfo(Guid uid)
			{
				this.m_uid = uid;
			}
		}
		#endregion
		
		#region fields
		
		/// <summary>
		/// Holds what textObj.Clone returned in InitializeWidget; stays null until that call
		/// succeeds.
		/// </summary>
		private Text m_text = null;
		
		/// <summary>
		/// Identity of this node; CopyObject resets it to Guid.Empty on the copy.
		/// </summary>
		private Guid m_uid = Guid.Empty;
		
		private DiagramTextNodeCopyInfo m_copyInfo = null;
		
		/// <summary>
		/// Size cap that DoResize passes to the base class in place of the caller's maximum.
		/// </summary>
		private readonly SizeF m_maxSize = new SizeF(1000f,1000f);
		
		/// <summary>
		/// Context menu built lazily by GetContextMenuStrip and reused; Dispose releases it.
		/// </summary>
		private DesignerContextMenu m_menu = null;
		
		public Guid UID
		{
			get{return m_uid;}set{this.m_uid = value;}
		}
		
		public DiagramTextNodeInfo Info
		{
			// Stored as the GoObject user object; reads null when the user object has another
			// type.
			get{return this.UserObject as DiagramTextNodeInfo;}
			set{this.UserObject = value;}
		}
		
		public Text Text
		{
			get{return m_text;}
		}
		
		public DiagramTextNodeCopyInfo CopyInfo
		{
			get{return m_copyInfo;}
			set{m_copyInfo = value;}
		}
		
		/// <summary>
		/// Location is read and written on the background shape, not computed from the whole node.
		/// </summary>
		public override PointF Location
		{
			get{return this.Shape.Location;}
			set{this.Shape.Location = value;}
		}
		#endregion
		
		#region constructor
		public DiagramTextNode(Guid uid, Text textObj):base()
		{
			// AutoResizes is off so that LayoutChildren applies its own margin placement.
			// InitializeWidget runs before the Info is attached, and its result is ignored, so a
			// null textObj leaves the shape at its defaults.
			this.AutoResizes = false;
			this.Resizable = true;
			this.Reshapable = true;
			this.Selectable = true;
			
			this.TopLeftMargin = new SizeF(2,2);
			this.BottomRightMargin = new SizeF(2,2);
			
			this.InitializeWidget(uid,textObj);
			
			this.UserObject = new DiagramTextNodeInfo(this);
		}
		#endregion
		
		#region public method
		public bool InitializeWidget(Guid uid, Text textObj)
		{
			// With a null textObj nothing changes and the result is false. Otherwise the UID, a
			// clone of the settings, and the background color, border color, border width and size
			// are applied to the shape.
			if(textObj == null) return false;
			this.m_uid = uid;
			this.m_text = textObj.Clone<Text>(null);
			
			base.Shape.BrushColor = textObj.BackgroundColor;
			base.Shape.PenColor = textObj.BorderColor;
			base.Shape.PenWidth = (float)textObj.BorderWidth;
			base.Shape.Size = textObj.Size;
			return true;
		}
		
		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// Only the context menu is released; the field is cleared so that a later
			// GetContextMenuStrip builds a new one.
			if(m_menu != null && !m_menu.IsDisposed){
				m_menu.Dispose();
				m_menu = null;
			}
		}

		public bool SetPointFont(Font font)
		{
			// Accepts only a font measured in points: it becomes the label's PointFont, and its
			// pixel conversion becomes the label's Font. Null, a non-point unit, a label that is
			// not TextAligned, or a failed conversion return false and leave the label unchanged.
			bool hr = true;
			if(font == null){
				hr = false;
				return hr;
			}
			else{
				if(font.Unit != GraphicsUnit.Point){
					hr = false;
					return hr;
				}
			}
			
			if(hr){
				TextAligned ta = this.Label as TextAligned;
				if(ta != null){
					Font pixfont;
					if(Utility.ConvertFontUnitPt2Pix(font,out pixfont)){
						ta.PointFont = font;
						ta.Font = pixfont;
					}
					else{
						hr = false;
					}
				}
				else{
					hr = false;
				}
			}
			return hr;
		}

		public bool GetPointFont(out Font font)
		{
			// Gives true with the label's stored point font, or false with font null when the
			// label is not TextAligned or holds no point font.
			bool hr = true;
			font = null;
			
			if(!(this.Label is TextAligned)){
				hr = false;
				return hr;
			}
			TextAligned ta = this.Label as TextAligned;
			if(ta != null){
				font =ta.PointFont;
				if(font == null){
					hr = false;
					return hr;
				}
			}
			else{
				hr = false;
				return hr;
			}
			return hr;
		}

		protected override GoObject CreateBackground()
		{
			// The background rectangle takes no selection, resizing or reshaping, so those actions
			// fall to the node.
			DiagramRectangle back = new DiagramRectangle();
			back.Selectable = false;
			back.Resizable = false;
			back.Reshapable = false;
			return back;
		}
		
		public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
		{
			// Moving skips the base implementation and writes the new location into Info,
			// truncated toward zero; (10.7, 3.2) becomes (10, 3).
			Info.Location = Point.Truncate(newLoc);
		}

		public override void DoResize(GoView view, RectangleF origRect, PointF newPoint, int whichHandle, GoInputState evttype, SizeF min, SizeF max)
		{
			// The caller's maximum is replaced, capping any resize at 1000 by 1000.
			base.DoResize(view, origRect, newPoint, whichHandle, evttype, min, this.m_maxSize);
		}

		/// <summary>
		/// オフセット付き位置調整
		/// </summary>
		public bool RelocationOffset(PointF location, GoView view)
		{
			// With grid snapping on and a view given, a point inside the sheet snaps to the
			// nearest grid point; any other point goes through AdjustPosition with the node size
			// and the view location limits and is truncated. With snapping on and no view, nothing
			// moves. The result is true in every branch.
			bool hr = true;
			GlobalDatabase instance = GlobalDatabaseInstance.instance();
			if(instance.Sheet.SnapToGrid)
			{
				if(view != null){
					bool flag = true;
					if(view.Sheet != null){
						if(!view.Sheet.Bounds.Contains(location)){
							flag = false;
						}
					}
					if(flag){
						PointF offsetpos = view.FindNearestGridPoint(location);
						offsetpos = Utility.AdjustPosition(offsetpos,Info.Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, base.Parent);
						Shape.Location = offsetpos;
					}
					else{
						//ビューを超えたグリッドスナップ出来ない場所の場合は元座標へ
						PointF b = Utility.AdjustPosition(location,Info.Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, base.Parent);
						Shape.Location = Point.Truncate(b);
					}
				}
			}
			else{
				PointF b = Utility.AdjustPosition(location,Info.Size, DesignerDefVal.VIEW_MIN_LOCATION, DesignerDefVal.VIEW_MAX_LOCATION, base.Parent);
				Shape.Location = Point.Truncate(b);
			}
			return hr;
		}

		private int Alignment(Text textObj)
		{
			// Maps the Text's vertical and horizontal alignment to a GoObject spot; Center with
			// Right, for example, gives MiddleRight. Any combination not listed stays TopLeft.
			int align = GoObject.TopLeft;
			
			if(textObj.VAlignment == Text.VerticalAlignment.Top){
				if(textObj.HAlignment == Text.HorizontalAlignment.Left){
					align = GoObject.TopLeft;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Center){
					align = GoObject.MiddleTop;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Right){
					align = GoObject.TopRight;
				}
			}
			else if(textObj.VAlignment == Text.VerticalAlignment.Center){
				if(textObj.HAlignment == Text.HorizontalAlignment.Left){
					align = GoObject.MiddleLeft;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Center){
					align = GoObject.Middle;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Right){
					align = GoObject.MiddleRight;
				}
			}
			else if(textObj.VAlignment == Text.VerticalAlignment.Bottom){
				if(textObj.HAlignment == Text.HorizontalAlignment.Left){
					align = GoObject.BottomLeft;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Center){
					align = GoObject.MiddleBottom;
				}
				else if(textObj.HAlignment == Text.HorizontalAlignment.Right){
					align = GoObject.BottomRight;
				}
			}
			return align;
		}
		
		protected override GoPort CreatePort(int spot)
		{
			// Returning null creates no port for any spot.
			return null;
		}

		protected override GoText CreateLabel()
		{
			// Builds the label as editable, multiline and trimmed with an ellipsis. When the
			// global database has a default Text, it copies that Text's font, color, name and
			// alignment. The point font is kept as given and Font becomes its pixel form; if the
			// conversion fails, the label keeps its base font.
			TextAligned gotext = new TextAligned();
			
			gotext.Selectable = false;
			gotext.Multiline = true;
			gotext.AutoRescales = false;
			gotext.Resizable = true;
			gotext.Reshapable = true;
			gotext.Editable = true;
			gotext.StringTrimming = StringTrimming.EllipsisCharacter;
			
			GlobalDatabase db = GlobalDatabaseInstance.instance();
			if(db != null){
				Text text = db.Text;
				if(text != null){
					gotext.PointFont = text.Font;
					
					Font fontpix;
					if(Utility.ConvertFontUnitPt2Pix(text.Font,out fontpix)){
						gotext.Font = fontpix;
					}
					gotext.TextColor = text.FontColor;
					gotext.Text = text.Name;
					gotext.Alignment = this.Alignment(text);
				}
			}
			return gotext;
		}

		public override void LayoutChildren(GoObject childchanged)
		{
			// After the base layout, this places the label on the background at the spot named by
			// its alignment, pushed inward by the margins. Left and top use TopLeftMargin as is,
			// right and bottom use BottomRightMargin negated, and a middle axis uses zero. With
			// BottomRight and margins 2,2, the label's corner sits 2 left of and 2 above the
			// background's corner.
			base.LayoutChildren(childchanged);
			
			if (this.Initializing) return;
			
			// only do anything special if AutoResizes is false; otherwise this would conflict badly
			// with what the base class does in that case
			if(this.AutoResizes) return;
			
			if(this.Label == null) return;
			if(Background == null) return;
			
			SizeF padding = this.TopLeftMargin;
			SizeF bottomright = this.BottomRightMargin;
			float paddingleft = padding.Width;
			float paddingtop = padding.Height;
			float paddingright = -bottomright.Width;
			float paddingbottom = -bottomright.Height;
			float x=0f;
			float y=0f;
			switch(this.Label.Alignment){
				case GoObject.TopLeft:{
					x = paddingleft;
					y = paddingtop;
					break;
				}
				case GoObject.MiddleLeft:{
					x = paddingleft;
					y = 0f;
					break;
				}
				case GoObject.BottomLeft:{
					x = paddingleft;
					y = paddingbottom;
					break;
				}
				case GoObject.Middle:{
					x = 0f;
					y = 0f;
					break;
				}
				case GoObject.MiddleBottom:{
					x = 0f;
					y = paddingbottom;
					break;
				}
				case GoObject.MiddleTop:{
					x = 0f;
					y = paddingtop;
					break;
				}
				case GoObject.TopRight:{
					x = paddingright;
					y  = paddingtop;
					break;
				}
				case GoObject.MiddleRight:{
					x = paddingright;
					y = 0f;
					break;
				}
				case GoObject.BottomRight:{
					x = paddingright;
					y = paddingbottom;
					break;
				}
				// Unknown alignment values are placed like TopLeft.
				default:{
					x = paddingleft;
					y = paddingtop;
					break;
				}
			}
			SizeF adjustedpadding = new SizeF(x,y);
			// The label's alignment spot is set on the same spot of the background, shifted by the
			// chosen offset.
			this.Label.SetSpotLocation(this.Label.Alignment, this.Background, this.Label.Alignment, adjustedpadding);
		}

		#endregion
		
		#region override method
		public override GoObject CopyObject(GoCopyDictionary env)
		{
			// The copy gets a clone of the Info, pointed at the copied node and given new
			// PropertyColor wrappers bound to the clone's TextColor, BackColor and BorderColor. A
			// copy with a UID has it cleared, and it gets a CopyInfo naming this node's UID unless
			// it already has one.
			DiagramTextNode dtpn = (base.CopyObject(env) as DiagramTextNode);
			DiagramTextNodeInfo dtpni = UserObject as DiagramTextNodeInfo;
			if(dtpn != null && dtpni != null){
				DiagramTextNodeInfo newinfo = dtpni.Clone() as DiagramTextNodeInfo;
				newinfo.TextNode = dtpn;
				// created new color object
				newinfo.DisplayTextColor = new PropertyColor(newinfo, Utility.GetPropName(()=>newinfo.TextColor));
				newinfo.DisplayBackColor = new PropertyColor(newinfo, Utility.GetPropName(()=>newinfo.BackColor));
				newinfo.DisplayBorderColor = new PropertyColor(newinfo, Utility.GetPropName(()=>newinfo.BorderColor));
				dtpn.UserObject = newinfo;
				
				// コピーしたものはUIDを新規コピー元のUIDでボードへ貼り付けが不可能な状態にする
				if(dtpn.m_uid != Guid.Empty)
				{
					dtpn.m_uid = Guid.Empty;
					
					// 複数回の上記クリアが行われないためメニューの内容もクリア
					dtpn.m_menu = null;
					
					// 貼り付け準備が完了しているかどうか
					if(dtpn.CopyInfo == null){
						dtpn.CopyInfo = new DiagramTextNodeCopyInfo(this.UID);
					}
				}
			}
			return dtpn;
		}

		public override ContextMenuStrip GetContextMenuStrip (GoView view) {
			// The menu is built on the first request, or after disposal, and tagged with this
			// node. Later requests reuse it and only recompute each item's Enabled state from the
			// view. The switch matches item captions, so renaming a caption means renaming its
			// case too.
			DiagramView dView = view as DiagramView;
			if(m_menu == null || m_menu.IsDisposed){
				m_menu = new DesignerContextMenu(dView);
				m_menu.Tag = this;
				
				ToolStripMenuItem cut = new ToolStripMenuItem("Cut",Designer.Properties.Resources.TOOLBAR_CUT,new EventHandler(this.Cut));
				cut.Enabled = dView.JudgementEnableCut();
				m_menu.Items.Add(cut);
				ToolStripMenuItem copy = new ToolStripMenuItem("Copy",Designer.Properties.Resources.TOOLBAR_COPY,new EventHandler(this.Copy));
				copy.Enabled = dView.JudgementEnableCopy();
				m_menu.Items.Add(copy);
				ToolStripMenuItem paste = new ToolStripMenuItem("Paste",Designer.Properties.Resources.TOOLBAR_PASTE,new EventHandler(this.Paste));
				paste.Enabled = dView.JudgementEnablePaste();
				m_menu.Items.Add(paste);
				m_menu.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem duplicate = new ToolStripMenuItem("Duplicate",null,new EventHandler(this.Duplicate));
				duplicate.Enabled = dView.JudgementEnableDuplicate();
				m_menu.Items.Add(duplicate);
				ToolStripMenuItem delete = new ToolStripMenuItem("Delete",null,new EventHandler(this.Delete));
				delete.Enabled = dView.JudgementEnableDelete();
				m_menu.Items.Add(delete);
				m_menu.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem btf = new ToolStripMenuItem("Bring to Front",null,new EventHandler(this.BringToFrontObj));
				btf.Enabled = dView.JudgementEnableBringToFront();
				m_menu.Items.Add(btf);
				ToolStripMenuItem stf = new ToolStripMenuItem("Send to Back",null,new EventHandler(this.SendToBackObj));
				stf.Enabled = dView.JudgementEnableSendToBack();
				m_menu.Items.Add(stf);
				m_menu.Items.Add(new ToolStripSeparator());
				ToolStripMenuItem cub = new ToolStripMenuItem("Create User Defined Block",null,new EventHandler(this.CreateUserBlock));
				cub.Enabled = dView.JudgementEnableCreateUserBlock();
				m_menu.Items.Add(cub);
			}
			else{
				foreach(object item in m_menu.Items)
				{
					if(item is ToolStripMenuItem){
						ToolStripMenuItem tsmi = item as ToolStripMenuItem;
						switch(tsmi.Text)
						{
							case "Cut":{
								tsmi.Enabled = dView.JudgementEnableCut();
								break;
							}
							case "Copy":{
								tsmi.Enabled = dView.JudgementEnableCopy();
								break;
							}
							case "Paste":{
								tsmi.Enabled = dView.JudgementEnablePaste();
								break;
							}
							case "Duplicate":{
								tsmi.Enabled = dView.JudgementEnableDuplicate();
								break;
							}
							case "Delete":{
								tsmi.Enabled = dView.JudgementEnableDelete();
								break;
							}
							case "Bring to Front":{
								tsmi.Enabled = dView.JudgementEnableBringToFront();
								break;
							}
							case "Send to Back":{
								tsmi.Enabled = dView.JudgementEnableSendToBack();
								break;
							}
							case "Create User Defined Block":{
								tsmi.Enabled = dView.JudgementEnableCreateUserBlock();
								break;
							}
							default:{
								break;
							}
						}
					}
				}
			}
			return m_menu;
		}
		#endregion

		#region コンテキストメニュー操作
		private void Cut(object sender, System.EventArgs e)
		{
			// Each handler finds the view through the clicked menu item, does nothing unless that
			// view is a DiagramView, and then calls the view's matching command.
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			
			dView.EditCut();
		}

		private void Copy(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			
			dView.EditCopy();
		}

		private void Paste(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			// This node is stored as the context object before EditPaste runs, so it is already
			// set during the paste.
			dView.PasteInfo.OpenContextObject = this;
			dView.EditPaste();
		}

		private void Duplicate(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			dView.EditDuplicate();
		}

		private void Delete(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			dView.EditDelete();
		}

		private void BringToFrontObj(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			dView.BringToFrontObj();
		}

		private void SendToBackObj(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view == null){
				return;
			}
			DiagramView dView = view as DiagramView;
			if(dView == null) return;
			dView.SendToBackObj();
		}

		private void CreateUserBlock(object sender, System.EventArgs e)
		{
			GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
			if(view != null){
				// Unlike the other handlers, this one tests the view type with is before casting;
				// a null or foreign view does nothing.
				if(view is DiagramView)
				{
					DiagramView dView = view as DiagramView;
					dView.CreateUserBlockFromSelelctObject();
				}
			}
		}
		#endregion

		#region 旧編集ツール呼び出し
		public bool UpdateInfo()
		{
			bool hr = true;
			
			// Replaces Info with a new DiagramTextNodeInfo for this node, copies the label's Font
			// into it, and passes that font to SetPointFont. SetPointFont's result is ignored, and
			// the method returns true.
			DiagramTextNodeInfo newRT = new DiagramTextNodeInfo(this);
			newRT.TextNode = this;
			this.Info = newRT;
			
			this.Info.Font = this.Label.Font;
			this.SetPointFont(this.Label.Font);
			
			return hr;
		}
		#endregion
		
		public void Changed(int subhint, object oldval, object newval)
		{
			// Shorthand for raising a change without integer or rectangle values, matching how
			// changedText raises CHANGED_TEXT.
			this.Changed(subhint,0,oldval,RectangleF.Empty,0,newval,RectangleF.Empty);
		}
	}
}
