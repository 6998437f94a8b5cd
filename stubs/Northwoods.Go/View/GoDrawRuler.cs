// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): a ruler along the top or left edge of a GoDrawView, in document units
// at the view's scale and scroll position; it marks the mouse position and the extent of the
// selected (or dragged) objects.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{
    public partial class GoDrawRuler : UserControl
    {
        // Subdivisions of the numbered interval for the finer mark levels.
        private static readonly int[] theDivisions = { 1, 2, 10, 20, 100 };

        private GoRulerMark[] myMarks = new GoRulerMark[]
        {
            new GoRulerMark(0, 1, true),
            new GoRulerMark(0.5f, 1, false),
            new GoRulerMark(0.75f, 1, false),
        };
        private float myDocScale = 1f;
        private float myOrigin;
        private float? myMousePosition;
        private float myObjectStart = float.NaN;
        private float myObjectEnd = float.NaN;

        internal GoDrawRuler(GoDrawView owner, bool horizontal)
        {
            Owner = owner;
            Horizontal = horizontal;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.ControlText;
            Font = new Font(FontFamily.GenericSansSerif, 7f);
            if (horizontal) Height = 20;
            else Width = 20;
        }

        internal GoDrawView Owner { get; private set; }
        internal bool Horizontal { get; private set; }

        public GoRulerMark[] Marks
        {
            get { return myMarks; }
            set { myMarks = value; Invalidate(); }
        }

        // Pixels per document unit.
        public float DocScale
        {
            get { return myDocScale; }
            set
            {
                if (value <= 0 || myDocScale == value) return;
                myDocScale = value;
                Invalidate();
            }
        }

        // The document coordinate at the ruler's start.
        internal float Origin
        {
            get { return myOrigin; }
            set
            {
                if (myOrigin == value) return;
                myOrigin = value;
                Invalidate();
            }
        }

        internal void SetMousePosition(float? docCoord)
        {
            if (myMousePosition == docCoord) return;
            myMousePosition = docCoord;
            Invalidate();
        }

        internal void SetObjectRange(float start, float end)
        {
            if (myObjectStart.Equals(start) && myObjectEnd.Equals(end)) return;
            myObjectStart = start;
            myObjectEnd = end;
            Invalidate();
        }

        private float ToPixel(float doc)
        {
            return (doc - myOrigin) * myDocScale;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int length = Horizontal ? ClientSize.Width : ClientSize.Height;
            int thickness = Horizontal ? ClientSize.Height : ClientSize.Width;
            if (length <= 0 || thickness <= 0) return;
            float s = myDocScale > 0 ? myDocScale : 1f;
            // the numbered interval: at least 50 pixels apart
            float step = 1;
            float[] nice = { 1, 2, 5 };
            for (int k = 0; k < 12; k++)
            {
                bool found = false;
                foreach (float n in nice)
                {
                    float cand = n * (float)Math.Pow(10, k);
                    if (cand * s >= 50) { step = cand; found = true; break; }
                }
                if (found) break;
            }
            float docStart = myOrigin;
            float docEnd = myOrigin + length / s;
            GoRulerMark[] marks = myMarks ?? new GoRulerMark[0];
            using (Pen pen = new Pen(ForeColor, 1))
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            {
                for (int level = marks.Length - 1; level >= 0; level--)
                {
                    GoRulerMark mark = marks[level];
                    if (mark == null) continue;
                    int div = level < theDivisions.Length ? theDivisions[level] : theDivisions[theDivisions.Length - 1] * (level - theDivisions.Length + 2);
                    float interval = step / div;
                    if (interval * s < 4) continue;
                    pen.Width = Math.Max(1, mark.Length);
                    float from = thickness * Math.Max(0, Math.Min(1, mark.Position));
                    long i0 = (long)Math.Ceiling(docStart / interval);
                    long i1 = (long)Math.Floor(docEnd / interval);
                    for (long i = i0; i <= i1; i++)
                    {
                        float doc = i * interval;
                        float px = ToPixel(doc);
                        if (Horizontal) g.DrawLine(pen, px, from, px, thickness);
                        else g.DrawLine(pen, from, px, thickness, px);
                        if (mark.Labeled && interval * s >= 40)
                        {
                            string text = doc.ToString("0.##", CultureInfo.InvariantCulture);
                            if (Horizontal) g.DrawString(text, Font, textBrush, px + 2, 0);
                            else g.DrawString(text, Font, textBrush, 0, px + 1);
                        }
                    }
                }
                PaintMarker(g, myObjectStart, Owner != null ? Owner.ObjectCursorColor(Horizontal, 0) : ForeColor, thickness);
                PaintMarker(g, (myObjectStart + myObjectEnd) / 2, Owner != null ? Owner.ObjectCursorColor(Horizontal, 1) : ForeColor, thickness);
                PaintMarker(g, myObjectEnd, Owner != null ? Owner.ObjectCursorColor(Horizontal, 2) : ForeColor, thickness);
                if (myMousePosition.HasValue)
                {
                    Color mc = Owner != null ? Owner.MouseCursorColor(Horizontal) : ForeColor;
                    PaintMarker(g, myMousePosition.Value, mc, thickness);
                }
            }
        }

        private void PaintMarker(Graphics g, float doc, Color color, int thickness)
        {
            if (float.IsNaN(doc) || color == Color.Empty) return;
            float px = ToPixel(doc);
            using (Pen p = new Pen(color, 1))
            {
                p.DashStyle = DashStyle.Dot;
                if (Horizontal) g.DrawLine(p, px, 0, px, thickness);
                else g.DrawLine(p, 0, px, thickness, px);
            }
        }
    }
}
