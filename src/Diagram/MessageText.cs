/*
 * Multiline, resizable message text. Its edits go to the view manager when it belongs to a
 * TextNode, and its paint bounds are worked out from the measured text placed inside the parent
 * node by Alignment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;

namespace Designer.Diagram
{
    [Serializable]
    class MessageText : DesignerText
    {
        public MessageText()
            : base()
        {
            // Set up as a free-form text box: multiline, with AutoRescales off, resizable and
            // reshapable, and editable once selected.
            Multiline = true;
            AutoRescales = false;
            Resizable = true;
            Reshapable = true;
            EditableWhenSelected = true;
        }

        /// <summary>
        /// Only a TextNode parent that is an IDesignerObject gets a key. In that case the text is
        /// sent to ViewManager.SetObjectInfo under "label" with the parent's UniqueID, and true is
        /// returned without applying it here. Any other parent falls through to the base DoEdit,
        /// which filters and applies the text.
        /// </summary>
        public override bool DoEdit(GoView view, string oldtext, string newtext)
        {
            bool ret = true;

            string key = "";
            string info = "";

            if( this.Parent is TextNode )
            {
                key = "designer_text_message" ;
                info = "label";
            }

            IDesignerObject iDesignerObject = Parent as IDesignerObject;
            if(iDesignerObject != null && key != "" && info != "")
            {

                Dictionary<string,Object> ident = new Dictionary<string,Object> ();
                ident.Add("object_uniq_id", iDesignerObject.UniqueID);

                Dictionary<string, Object> info_list = new Dictionary<string, Object>();
                info_list.Add(info, newtext);

                // 通知
                DesignerDocument document = Document as DesignerDocument;
                document.ViewManager.SetObjectInfo(document.SheetUniqueID,key, ident, new List<Dictionary<string, Object>>(new Dictionary<string, Object>[]{info_list}));
            }
            else
            {
                ret = base.DoEdit(view,oldtext,newtext);
            }
            return ret;
        }

        /// <summary>
        /// Ignores the incoming rect and builds one from the text. Width is the widest line
        /// measured with TextRenderer, height is Font.Height per line, and lines are split only at
        /// "\r\n". The box is then placed in ParentNode by Alignment: horizontally at the left, the
        /// centre or the right edge. Vertically it goes at the top, the centre or the bottom,
        /// except that text as tall as the node or taller starts at ParentNode.Location's Y. An
        /// Alignment not listed leaves the origin at (0, 0).
        /// </summary>
        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            SizeF size = SizeF.Empty;
            PointF ptf = PointF.Empty;

            foreach (String s in this.Text.Split(new String[] { "\r\n" }, StringSplitOptions.None))
            {
                Size s1 = TextRenderer.MeasureText(s, this.Font);

                if (size.Width < s1.Width)
                {
                    size.Width = s1.Width;
                }

                size.Height = size.Height + this.Font.Height;
            }

            switch (this.Alignment)
            {
                case GoObject.TopLeft:
                    ptf = this.ParentNode.Location;
                    break;

                case GoObject.MiddleLeft:
                    // Example: node Location (100,50), height 40, centre Y 70. Two lines of font
                    // height 15 make the text 30 tall, so y = 70 - 15 = 55; three lines (45) reach
                    // past 40, so y is 50.
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = this.ParentNode.Location;
                    }
                    else
                    {
                        ptf = new PointF(
                            this.ParentNode.Location.X,
                            this.ParentNode.Center.Y - (size.Height / 2));
                    }
                    break;

                case GoObject.BottomLeft:
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = this.ParentNode.Location;
                    }
                    else
                    {
                        ptf = new PointF(
                            this.ParentNode.Location.X,
                            this.ParentNode.Bottom - size.Height);
                    }
                    break;

                case GoObject.MiddleTop:
                    ptf = new PointF(
                        this.ParentNode.Center.X - (size.Width / 2),
                        this.ParentNode.Location.Y);
                    break;

                case GoObject.Middle:
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = new PointF(
                            this.ParentNode.Center.X - (size.Width / 2),
                            this.ParentNode.Location.Y);
                    }
                    else
                    {
                        ptf = new PointF(
                           this.ParentNode.Center.X - (size.Width / 2),
                           this.ParentNode.Center.Y - (size.Height / 2));
                    }
                    break;

                case GoObject.MiddleBottom:
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = new PointF(
                            this.ParentNode.Center.X - (size.Width / 2),
                            this.ParentNode.Location.Y);
                    }
                    else
                    {
                        ptf = new PointF(
                           this.ParentNode.Center.X - (size.Width / 2),
                           this.ParentNode.Bottom - size.Height);
                    }
                    break;

                case GoObject.TopRight:
                    ptf = new PointF(
                        this.ParentNode.Right - size.Width,
                        this.ParentNode.Location.Y);
                    break;

                case GoObject.MiddleRight:
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = new PointF(
                            this.ParentNode.Right - size.Width,
                            this.ParentNode.Location.Y);
                    }
                    else
                    {
                        ptf = new PointF(
                            this.ParentNode.Right - size.Width,
                            this.ParentNode.Center.Y - (size.Height / 2));
                    }
                    break;

                case GoObject.BottomRight:
                    if (this.ParentNode.Height <= size.Height)
                    {
                        ptf = new PointF(
                            this.ParentNode.Right - size.Width,
                            this.ParentNode.Location.Y);
                    }
                    else
                    {
                        ptf = new PointF(
                            this.ParentNode.Right - size.Width,
                            this.ParentNode.Bottom - size.Height);
                    }
                    break;
            }

            // The computed box, not the incoming rect, is what the base expands into the paint
            // bounds.
            return base.ExpandPaintBounds(new RectangleF(ptf, size), view);
        }
    }
}
