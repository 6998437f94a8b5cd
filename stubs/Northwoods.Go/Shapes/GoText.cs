// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a text item (font, colors, alignment spot, multi-line, wrapping,
// clipping, auto-resizing) with in-place editing through a TextBox.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoText : GoObject
    {
        public const int ChangedText = 1501;
        internal const int ChangedFont = 1502;
        internal const int ChangedTextColor = 1503;
        internal const int ChangedBackgroundColor = 1504;
        internal const int ChangedTransparentBackground = 1505;
        internal const int ChangedAlignment = 1506;
        internal const int ChangedBordered = 1507;
        internal const int ChangedMultiline = 1508;
        internal const int ChangedWrapping = 1509;
        internal const int ChangedWrappingWidth = 1510;
        internal const int ChangedClipping = 1511;
        internal const int ChangedAutoResizes = 1512;
        internal const int ChangedMaximum = 1513;
        internal const int ChangedStringTrimming = 1514;
        internal const int ChangedEditableWhenSelected = 1515;
        internal const int ChangedRightToLeft = 1516;
        internal const int ChangedRightToLeftFromView = 1517;
        internal const int ChangedGdiCharSet = 1518;

        // The format every GoText starts from (replaceable, it is shared by all texts).
        private static StringFormat myStandardStringFormat = MakeStandardStringFormat();

        [NonSerialized] private static Bitmap myMeasureBitmap;
        [NonSerialized] private static Graphics myMeasureGraphics;

        private string myText = "";
        private Font myFont;
        private Color myTextColor = Color.Black;
        private Color myBackgroundColor = Color.White;
        private bool myTransparentBackground = true;
        private bool myBordered;
        private int myAlignment = TopLeft;
        private bool myMultiline;
        private bool myWrapping;
        private float myWrappingWidth = 150;
        private bool myClipping;
        private bool myAutoResizes = true;
        private int myMaximum = int.MaxValue;
        private StringTrimming myStringTrimming = StringTrimming.None;
        private bool myEditableWhenSelected;
        private bool myRightToLeft;
        private bool myRightToLeftFromView = true;
        private byte myGdiCharSet = 1;
        [NonSerialized] private GoControl myEditor;

        public GoText()
        {
            Resizable = false;
            myFont = DefaultFont;
            Size = MeasureSize();
        }

        private static Font DefaultFont
        {
            get { return new Font(FontFamily.GenericSansSerif, 10f); }
        }

        private static StringFormat MakeStandardStringFormat()
        {
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
            sf.Trimming = StringTrimming.None;
            return sf;
        }

        // ---- text and appearance ---------------------------------------------------------------

        public virtual string Text
        {
            get { return myText; }
            set
            {
                if (value == null) value = "";
                string old = myText;
                if (old == value) return;
                myText = value;
                Changed(ChangedText, 0, old, NullRect, 0, value, NullRect);
                UpdateSize();
            }
        }

        public virtual Font Font
        {
            get { return myFont; }
            set
            {
                if (value == null) return;
                Font old = myFont;
                if (old == value || (old != null && old.Equals(value))) return;
                myFont = value;
                Changed(ChangedFont, 0, old, NullRect, 0, value, NullRect);
                UpdateSize();
            }
        }

        public virtual float FontSize
        {
            get { return myFont.Size; }
            set
            {
                if (value <= 0 || value == myFont.Size) return;
                Font = new Font(myFont.FontFamily, value, myFont.Style, myFont.Unit, myGdiCharSet);
            }
        }

        public virtual string FamilyName
        {
            get { return myFont.FontFamily.Name; }
            set
            {
                if (string.IsNullOrEmpty(value) || value == myFont.FontFamily.Name) return;
                Font = new Font(value, myFont.Size, myFont.Style, myFont.Unit, myGdiCharSet);
            }
        }

        public virtual bool Bold
        {
            get { return myFont.Bold; }
            set { SetStyle(FontStyle.Bold, value); }
        }

        public virtual bool Italic
        {
            get { return myFont.Italic; }
            set { SetStyle(FontStyle.Italic, value); }
        }

        public virtual bool Underline
        {
            get { return myFont.Underline; }
            set { SetStyle(FontStyle.Underline, value); }
        }

        private void SetStyle(FontStyle flag, bool on)
        {
            FontStyle st = on ? (myFont.Style | flag) : (myFont.Style & ~flag);
            if (st == myFont.Style) return;
            Font = new Font(myFont.FontFamily, myFont.Size, st, myFont.Unit, myGdiCharSet);
        }

        public virtual Color TextColor
        {
            get { return myTextColor; }
            set { SetValue(ref myTextColor, value, ChangedTextColor, false); }
        }

        public virtual Color BackgroundColor
        {
            get { return myBackgroundColor; }
            set { SetValue(ref myBackgroundColor, value, ChangedBackgroundColor, false); }
        }

        public virtual bool TransparentBackground
        {
            get { return myTransparentBackground; }
            set { SetValue(ref myTransparentBackground, value, ChangedTransparentBackground, false); }
        }

        public virtual bool Bordered
        {
            get { return myBordered; }
            set { SetValue(ref myBordered, value, ChangedBordered, true); }
        }

        // The spot of the text that stays in place when the text resizes; also how lines align.
        public virtual int Alignment
        {
            get { return myAlignment; }
            set { SetValue(ref myAlignment, value, ChangedAlignment, false); }
        }

        public virtual bool Multiline
        {
            get { return myMultiline; }
            set { SetValue(ref myMultiline, value, ChangedMultiline, true); }
        }

        public virtual bool Wrapping
        {
            get { return myWrapping; }
            set { SetValue(ref myWrapping, value, ChangedWrapping, true); }
        }

        public virtual float WrappingWidth
        {
            get { return myWrappingWidth; }
            set { SetValue(ref myWrappingWidth, Math.Max(value, 1), ChangedWrappingWidth, true); }
        }

        public virtual bool Clipping
        {
            get { return myClipping; }
            set { SetValue(ref myClipping, value, ChangedClipping, false); }
        }

        public virtual bool AutoResizes
        {
            get { return myAutoResizes; }
            set { SetValue(ref myAutoResizes, value, ChangedAutoResizes, true); }
        }

        // The longest text the in-place editor accepts (0 or less: no limit).
        public virtual int Maximum
        {
            get { return myMaximum; }
            set { SetValue(ref myMaximum, value, ChangedMaximum, false); }
        }

        public virtual StringTrimming StringTrimming
        {
            get { return myStringTrimming; }
            set { SetValue(ref myStringTrimming, value, ChangedStringTrimming, true); }
        }

        public virtual bool EditableWhenSelected
        {
            get { return myEditableWhenSelected; }
            set { SetValue(ref myEditableWhenSelected, value, ChangedEditableWhenSelected, false); }
        }

        public virtual bool RightToLeft
        {
            get { return myRightToLeft; }
            set { SetValue(ref myRightToLeft, value, ChangedRightToLeft, true); }
        }

        // When set, the text is right-to-left exactly when the view is.
        public virtual bool RightToLeftFromView
        {
            get { return myRightToLeftFromView; }
            set { SetValue(ref myRightToLeftFromView, value, ChangedRightToLeftFromView, true); }
        }

        public virtual byte GdiCharSet
        {
            get { return myGdiCharSet; }
            set { SetValue(ref myGdiCharSet, value, ChangedGdiCharSet, false); }
        }

        private void SetValue<T>(ref T field, T value, int subhint, bool resize)
        {
            T old = field;
            if (Equals(old, value)) return;
            field = value;
            Changed(subhint, 0, old, NullRect, 0, value, NullRect);
            if (resize) UpdateSize();
        }

        internal bool IsRightToLeft(GoView view)
        {
            if (myRightToLeftFromView && view != null) return view.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            return myRightToLeft;
        }

        // ---- measuring -------------------------------------------------------------------------

        private static Graphics MeasureGraphics
        {
            get
            {
                if (myMeasureGraphics == null)
                {
                    myMeasureBitmap = new Bitmap(1, 1);
                    myMeasureGraphics = Graphics.FromImage(myMeasureBitmap);
                    myMeasureGraphics.PageUnit = GraphicsUnit.Pixel;
                    myMeasureGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                }
                return myMeasureGraphics;
            }
        }

        // The text that is shown: only the first line unless Multiline.
        internal string DisplayText
        {
            get
            {
                string s = myText ?? "";
                if (!myMultiline)
                {
                    int i = s.IndexOfAny(new[] { '\r', '\n' });
                    if (i >= 0) s = s.Substring(0, i);
                }
                return s;
            }
        }

        private SizeF MeasureSize()
        {
            return MeasureString(MeasureGraphics, DisplayText, myFont, getStringFormat(null));
        }

        private SizeF MeasureString(Graphics g, string s, Font f, StringFormat sf)
        {
            float lineh = f.GetHeight(g);
            if (string.IsNullOrEmpty(s)) return new SizeF(Math.Max(lineh / 4, 2), lineh);
            SizeF sz;
            lock (MeasureGraphics)
            {
                if (myWrapping) sz = g.MeasureString(s, f, new SizeF(myWrappingWidth, 100000), sf);
                else sz = g.MeasureString(s, f, new PointF(0, 0), sf);
            }
            // trailing empty line
            if (s.EndsWith("\n") || s.EndsWith("\r")) sz.Height += lineh;
            float w = sz.Width + 2;
            if (myWrapping) w = Math.Min(w, myWrappingWidth + 2);
            return new SizeF(w, Math.Max(sz.Height, lineh));
        }

        // Resizes to the text when AutoResizes, keeping the alignment spot in place.
        internal void UpdateSize()
        {
            if (!myAutoResizes || myFont == null) return;
            SizeF s = MeasureSize();
            RectangleF b = Bounds;
            if (Math.Abs(b.Width - s.Width) < 0.01f && Math.Abs(b.Height - s.Height) < 0.01f) return;
            PointF anchor = GetRectangleSpotLocation(b, myAlignment);
            RectangleF nb = new RectangleF(0, 0, s.Width, s.Height);
            PointF spot = GetRectangleSpotLocation(nb, myAlignment);
            Bounds = new RectangleF(anchor.X - spot.X, anchor.Y - spot.Y, s.Width, s.Height);
        }

        // The StringFormat for painting and measuring: the standard format set up for the
        // alignment, wrapping, trimming and direction of this text (reached by the project by
        // reflection).
        private StringFormat getStringFormat(GoView view)
        {
            StringFormat sf = new StringFormat(myStandardStringFormat ?? StringFormat.GenericTypographic);
            int a = myAlignment;
            if (a == TopLeft || a == MiddleLeft || a == BottomLeft) sf.Alignment = StringAlignment.Near;
            else if (a == TopRight || a == MiddleRight || a == BottomRight) sf.Alignment = StringAlignment.Far;
            else sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            if (myWrapping) sf.FormatFlags &= ~StringFormatFlags.NoWrap;
            else sf.FormatFlags |= StringFormatFlags.NoWrap;
            if (IsRightToLeft(view)) sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            else sf.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
            sf.Trimming = myStringTrimming;
            return sf;
        }

        // The largest font between minfsize and maxfsize (same family and style) with which the
        // text fits into rect (reached by the project by reflection).
        private Font findLargestFont(Graphics g, RectangleF rect, float minfsize, float maxfsize)
        {
            Font f = myFont;
            if (minfsize <= 0) minfsize = 0.5f;
            if (maxfsize < minfsize) maxfsize = minfsize;
            StringFormat sf = getStringFormat(null);
            string s = DisplayText;
            float lo = minfsize, hi = maxfsize;
            Font best = null;
            for (int i = 0; i < 12 && hi - lo > 0.05f; i++)
            {
                float mid = (lo + hi) / 2;
                Font test = new Font(f.FontFamily, mid, f.Style, f.Unit, myGdiCharSet);
                if (Fits(g, s, test, sf, rect))
                {
                    if (best != null) best.Dispose();
                    best = test;
                    lo = mid;
                }
                else
                {
                    test.Dispose();
                    hi = mid;
                }
            }
            Font top = new Font(f.FontFamily, maxfsize, f.Style, f.Unit, myGdiCharSet);
            if (Fits(g, s, top, sf, rect))
            {
                if (best != null) best.Dispose();
                return top;
            }
            top.Dispose();
            return best ?? new Font(f.FontFamily, minfsize, f.Style, f.Unit, myGdiCharSet);
        }

        private bool Fits(Graphics g, string s, Font f, StringFormat sf, RectangleF rect)
        {
            SizeF sz;
            if (myWrapping) sz = g.MeasureString(s, f, new SizeF(rect.Width, 100000), sf);
            else sz = g.MeasureString(s, f, new PointF(0, 0), sf);
            return sz.Width <= rect.Width + 0.5f && sz.Height <= rect.Height + 0.5f;
        }

        // ---- painting --------------------------------------------------------------------------

        // Draws the text as a gray bar when it would be too small to read; true when it did.
        public virtual bool PaintGreek(Graphics g, GoView view)
        {
            if (view == null || view.IsPrinting) return false;
            // This stub greeks by fixed heights of the scaled font: below 4 it draws a gray bar,
            // and below 1.5 it draws nothing. The library's GoView instead offers PaintGreekScale
            // and PaintNothingScale settings for this, which this stub never reads.
            float scale = view.DocScale;
            float h = myFont.GetHeight() * scale;
            if (h >= 4) return false;
            RectangleF b = Bounds;
            if (h >= 1.5f)
            {
                using (Pen p = new Pen(Color.FromArgb(128, myTextColor), 0))
                {
                    float y = b.Y + b.Height / 2;
                    g.DrawLine(p, b.X, y, b.Right, y);
                }
            }
            return true;
        }

        public override void Paint(Graphics g, GoView view)
        {
            if (PaintGreek(g, view)) return;
            RectangleF rect = Bounds;
            if (!myTransparentBackground)
            {
                if (Shadowed)
                {
                    SizeF off = GetShadowOffset(view);
                    using (Brush sb = GetShadowBrush(view)) g.FillRectangle(sb, rect.X + off.Width, rect.Y + off.Height, rect.Width, rect.Height);
                }
                using (SolidBrush bb = new SolidBrush(myBackgroundColor)) g.FillRectangle(bb, rect);
            }
            if (myBordered)
            {
                using (Pen p = new Pen(myTextColor, 0)) g.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);
            }
            string s = DisplayText;
            if (s.Length == 0) return;
            StringFormat sf = getStringFormat(view);
            Region oldClip = null;
            if (myClipping)
            {
                oldClip = g.Clip;
                g.SetClip(rect, CombineMode.Intersect);
            }
            if (Shadowed && myTransparentBackground)
            {
                SizeF off = GetShadowOffset(view);
                using (Brush sb = GetShadowBrush(view))
                    g.DrawString(s, myFont, sb, new RectangleF(rect.X + 1 + off.Width, rect.Y + off.Height, Math.Max(rect.Width - 2, 1), rect.Height + 0.01f), sf);
            }
            // vertical alignment within bounds taller than the text
            float dy = 0;
            int a = myAlignment;
            bool middle = a == Middle || a == MiddleLeft || a == MiddleRight;
            bool bottom = a == BottomLeft || a == MiddleBottom || a == BottomRight;
            if (middle || bottom)
            {
                SizeF ts = MeasureString(g, s, myFont, sf);
                float extra = rect.Height - ts.Height;
                if (extra > 0) dy = middle ? extra / 2 : extra;
            }
            using (SolidBrush tb = new SolidBrush(myTextColor))
            {
                RectangleF r = new RectangleF(rect.X + 1, rect.Y + dy, Math.Max(rect.Width - 2, 1), rect.Height - dy + 0.01f);
                g.DrawString(s, myFont, tb, r, sf);
            }
            if (oldClip != null)
            {
                g.Clip = oldClip;
                oldClip.Dispose();
            }
            sf.Dispose();
        }

        // ---- editing ---------------------------------------------------------------------------

        public virtual GoControl Editor
        {
            get { return myEditor; }
        }

        // A GoControl hosting a TextBox over the text.
        public virtual GoControl CreateEditor(GoView view)
        {
            GoControl ctrl = new GoControl();
            ctrl.ControlType = typeof(GoTextEditorBox);
            RectangleF r = Bounds;
            r.Inflate(2, 2);
            if (myMultiline || myWrapping) r.Height += myFont.GetHeight() * 2;
            if (myWrapping) r.Width = Math.Max(r.Width, myWrappingWidth + 4);
            else r.Width += 20;
            ctrl.Bounds = r;
            return ctrl;
        }

        public virtual void DoBeginEdit(GoView view)
        {
            if (view == null || myEditor != null) return;
            view.StartTransaction();
            RemoveSelectionHandles(view.Selection);
            myEditor = CreateEditor(view);
            if (myEditor == null)
            {
                view.AbortTransaction();
                return;
            }
            myEditor.EditedObject = this;
            view.EditControl = myEditor;
            Control c = myEditor.GetControl(view);
            if (c != null) c.Focus();
        }

        public virtual void DoEndEdit(GoView view)
        {
            GoControl ed = myEditor;
            if (ed == null) return;
            myEditor = null;
            ed.EditedObject = null;
            if (view != null)
            {
                view.EditControl = null;
                view.RaiseObjectEdited(this);
                view.FinishTransaction("Text Edit");
            }
        }

        // Accepts newtext as the text; false rejects the edit (the editor stays open).
        public virtual bool DoEdit(GoView view, string oldtext, string newtext)
        {
            Text = newtext;
            return true;
        }

        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            if (view == null || !CanEdit() || !view.CanEditObjects()) return false;
            if (myEditableWhenSelected)
            {
                // only when the text or the part it belongs to is already selected
                bool selected = false;
                for (GoObject o = this; o != null && !selected; o = o.Parent) selected = view.Selection.Contains(o);
                if (!selected) return false;
            }
            DoBeginEdit(view);
            return true;
        }

        // ---- copy and undo ---------------------------------------------------------------------

        public override GoObject CopyObject(GoCopyDictionary env)
        {
            GoText copy = (GoText)base.CopyObject(env);
            if (copy != null) copy.myEditor = null;
            return copy;
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            object v = e.GetValue(undo);
            switch (e.SubHint)
            {
                case ChangedText: myText = (string)v ?? ""; UpdateSize(); return;
                case ChangedFont: if (v is Font) { myFont = (Font)v; UpdateSize(); } return;
                case ChangedTextColor: TextColor = (Color)v; return;
                case ChangedBackgroundColor: BackgroundColor = (Color)v; return;
                case ChangedTransparentBackground: TransparentBackground = (bool)v; return;
                case ChangedAlignment: Alignment = (int)v; return;
                case ChangedBordered: Bordered = (bool)v; return;
                case ChangedMultiline: Multiline = (bool)v; return;
                case ChangedWrapping: Wrapping = (bool)v; return;
                case ChangedWrappingWidth: WrappingWidth = (float)v; return;
                case ChangedClipping: Clipping = (bool)v; return;
                case ChangedAutoResizes: AutoResizes = (bool)v; return;
                case ChangedMaximum: Maximum = (int)v; return;
                case ChangedStringTrimming: StringTrimming = (StringTrimming)v; return;
                case ChangedEditableWhenSelected: EditableWhenSelected = (bool)v; return;
                case ChangedRightToLeft: RightToLeft = (bool)v; return;
                case ChangedRightToLeftFromView: RightToLeftFromView = (bool)v; return;
                case ChangedGdiCharSet: GdiCharSet = (byte)v; return;
            }
            base.ChangeValue(e, undo);
        }
    }

    // The TextBox GoText uses as its in-place editor: Enter (single line) or leaving accepts the
    // text, Escape cancels.
    internal class GoTextEditorBox : TextBox, IGoControlObject
    {
        private GoControl myGoControl;
        private GoView myGoView;
        private bool myEnding;

        public GoControl GoControl
        {
            get { return myGoControl; }
            set
            {
                myGoControl = value;
                GoText text = value != null ? value.EditedObject as GoText : null;
                if (text == null) return;
                Text = text.Text;
                Multiline = text.Multiline || text.Wrapping;
                AcceptsReturn = text.Multiline;
                WordWrap = text.Wrapping;
                if (text.Maximum > 0 && text.Maximum < int.MaxValue) MaxLength = text.Maximum;
                int a = text.Alignment;
                if (a == GoObject.TopLeft || a == GoObject.MiddleLeft || a == GoObject.BottomLeft) TextAlign = HorizontalAlignment.Left;
                else if (a == GoObject.TopRight || a == GoObject.MiddleRight || a == GoObject.BottomRight) TextAlign = HorizontalAlignment.Right;
                else TextAlign = HorizontalAlignment.Center;
                float scale = myGoView != null ? myGoView.DocScale : 1f;
                try
                {
                    Font = new Font(text.Font.FontFamily, Math.Max(text.Font.Size * scale, 1f), text.Font.Style, text.Font.Unit, text.GdiCharSet);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        public GoView GoView
        {
            get { return myGoView; }
            set { myGoView = value; }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && !AcceptsReturn)
            {
                e.Handled = true;
                Accept();
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                End();
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            Accept();
            base.OnLeave(e);
        }

        private void Accept()
        {
            if (myEnding) return;
            GoControl c = myGoControl;
            GoText t = c != null ? c.EditedObject as GoText : null;
            if (t == null) return;
            if (t.DoEdit(myGoView, t.Text, Text)) End();
        }

        private void End()
        {
            if (myEnding) return;
            myEnding = true;
            try
            {
                GoControl c = myGoControl;
                if (c != null) c.DoEndEdit(myGoView);
            }
            finally
            {
                myEnding = false;
            }
        }
    }
}
