/*
 * Builds composite nodes from stacked coloured rectangles. RoomNode is a subgraph holding a
 * transparent 100x100 frame, one SampleNode and one SampleNode2. RoomNode2 is a single general
 * node whose icon is a group of a red 100x50 rectangle above a blue one, with a text at the red
 * one's corner. Its layout arranges the left ports in threes around the mid-height of each half.
 */
using System;
using System.Drawing;
using System.Resources;
using Northwoods.Go;

namespace Designer
{
    [Serializable]
    public class RoomNode : GoSubGraphBase
    {
        public RoomNode()
            : base()
        {
            GoRectangle rr = new GoRectangle();
            // The transparent pen hides the frame's outline while the rectangle still takes up
            // 100x100.
            rr.Pen = new Pen(Color.Transparent, 1);
            rr.Size = new SizeF(100, 100);
            rr.Selectable = false;

            Add(rr);
            Add(new SampleNode());
            Add(new SampleNode2());
        }
    }

    class RoomNode2 : GoGeneralNode
    {
        public RoomNode2()
            : base()
        {
            // A null resource manager and empty icon name are passed; CreateIcon below ignores
            // both and builds its own icon.
            Initialize(null, "", "", "", 0, 0);


            for (int i = 0; i < 6; i++)
            {
                this.AddLeftPort(new GoGeneralNodePort());
            }

        }

        protected override GoObject CreateIcon(ResourceManager res, string iconname)
        {
            GoGroup result = new GoGroup();

            GoRectangle r = new GoRectangle();
            r.Size = new SizeF(100, 50);
            r.FillSimpleGradient(Color.Red, Color.Red, GoObject.MiddleTop);
            r.PenColor = Color.Red;
            r.Selectable = false;
            result.Add(r);
            // The names let LayoutChildren find the red rectangle and the text again through
            // FindChild.
            result.AddChildName("r1", r);

            r = new GoRectangle();
            r.Size = new SizeF(100, 50);
            r.FillSimpleGradient(Color.Blue, Color.Blue, GoObject.MiddleTop);
            r.PenColor = Color.Blue;
            r.Location = new PointF(0, 50);
            r.Selectable = false;
            result.Add(r);
            result.AddChildName("r2", r);

            GoText text = new GoText();
            text.Text = "test";
            text.Selectable = false;
            result.Add(text);
            result.AddChildName("txt", text);

            return result;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // SelectionObject is cast to the group built by CreateIcon; the text is moved to the
            // red rectangle's corner on every layout.
            GoGroup result = SelectionObject as GoGroup;
            GoRectangle r1 = result.FindChild("r1") as GoRectangle;

            GoText text = result.FindChild("txt") as GoText;
            text.Location = r1.Location;

            // Half the red rectangle's height, 25 for its 50 units, is the mid-line each set of
            // three ports is centred on.
            int main_sp = (int)r1.Height / 2;

            // With three or fewer left ports, only the base layout applies.
            if (LeftPortsCount > 3)
            {
                int p_height;
                int p_height_sum;
                int p_half_height_sum;
                int move_value;
                GoGeneralNodePort port;
                for (int i = 0; i < 3; i++)
                {
                    // The offset is main_sp minus half of three port heights plus i heights: for
                    // 8-high ports, i = 0, 1, 2 give 13, 21, 29, spanning 13 to 37 around 25.
                    p_height = (int)GetLeftPort(i).Height;
                    p_height_sum = p_height * 3;
                    p_half_height_sum = p_height_sum / 2;
                    move_value = main_sp - p_half_height_sum + p_height * i;

                    port = GetLeftPort(i);
                    port.Top = result.Location.Y + move_value;
                }

                for (int i = 3; i < LeftPortsCount; i++)
                {
                    p_height = (int)GetLeftPort(i).Height;
                    p_height_sum = p_height * 3;
                    p_half_height_sum = p_height_sum / 2;
                    // Ports from index 3 reuse the same offsets counted from i - 3 but start at
                    // the red rectangle's bottom, so they sit over the blue half; any port past
                    // the sixth keeps stacking below.
                    move_value = main_sp - p_half_height_sum + p_height * (i - 3);

                    port = GetLeftPort(i);
                    port.Top = r1.Bounds.Bottom + move_value;
                }
            }
        }
    }
}
