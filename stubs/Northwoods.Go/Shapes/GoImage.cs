// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an image stretched over its bounds.
using System;
using System.Drawing;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoImage : GoObject
    {
        internal const int ChangedImage = 1601;

        private Image myImage;

        public GoImage()
        {
        }

        // Setting an image to an object of default size gives it the image's size.
        public virtual Image Image
        {
            get { return myImage; }
            set
            {
                Image old = myImage;
                if (old == value) return;
                myImage = value;
                Changed(ChangedImage, 0, old, NullRect, 0, value, NullRect);
                if (value != null && old == null && Bounds.Width == 10 && Bounds.Height == 10)
                {
                    try
                    {
                        Size = new SizeF(value.Width, value.Height);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            Image img = Image;
            if (img == null) return;
            RectangleF b = Bounds;
            if (b.Width <= 0 || b.Height <= 0) return;
            if (Shadowed)
            {
                SizeF off = GetShadowOffset(view);
                using (Brush sb = GetShadowBrush(view)) g.FillRectangle(sb, b.X + off.Width, b.Y + off.Height, b.Width, b.Height);
            }
            try
            {
                g.DrawImage(img, b);
            }
            catch (ArgumentException)
            {
                // a disposed image paints nothing
            }
            catch (InvalidOperationException)
            {
            }
        }

        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            if (e.SubHint == ChangedImage)
            {
                myImage = e.GetValue(undo) as Image;
                return;
            }
            base.ChangeValue(e, undo);
        }
    }
}
