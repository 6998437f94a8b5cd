/*
 * Defines two non-selectable general nodes, each drawn as one filled 100x50 rectangle with no
 * labels. SampleNode is red with four left ports. SampleNode2 is blue with two, and its rectangle
 * is set 50 units down. RoomNode adds one of each as its parts.
 */
using System.Drawing;
using System.Resources;
using Northwoods.Go;
using System;

namespace Designer
{
    [Serializable]
    class SampleNode : GoGeneralNode
    {
        public SampleNode() : base()
        {
            this.Initialize(null, "", "", "", 0, 0);
            this.Selectable = false;

            for (int i = 0; i < 4; i++)
            {
                this.AddLeftPort(new GoGeneralNodePort());
            }
        }

        protected override GoObject CreateIcon(ResourceManager res, string iconname)
        {
            GoRectangle r = new GoRectangle();
            r.Size = new SizeF(100, 50);
            // A gradient from red to red gives a solid fill.
            r.FillSimpleGradient(Color.Red, Color.Red, GoObject.MiddleTop);
            r.PenColor = Color.Red;
            r.Selectable = false;
            return r;
        }

        protected override GoText CreateLabel(bool top, string text)
        {
            // Returning null for both the top and bottom label leaves the node with no label
            // objects.
            return null;
        }
    }

    [Serializable]
    class SampleNode2 : GoGeneralNode
    {
        public SampleNode2() : base()
        {
            this.Initialize(null, "", "", "", 0, 0);
            this.Selectable = false;

            for (int i = 0; i < 2; i++)
            {
                this.AddLeftPort(new GoGeneralNodePort());
            }
        }

        protected override GoObject CreateIcon(ResourceManager res, string iconname)
        {
            GoRectangle r = new GoRectangle();
            r.Size = new SizeF(100, 50);
            r.FillSimpleGradient(Color.Blue, Color.Blue, GoObject.MiddleTop);
            r.PenColor = Color.Blue;
            // The offset of 50 equals SampleNode's rectangle height, the same place the blue half
            // takes in RoomNode2's icon.
            r.Location = new PointF(0, 50);
            r.Selectable = false;
            return r;
        }

        protected override GoText CreateLabel(bool top, string text)
        {
            return null;
        }
    }
}
