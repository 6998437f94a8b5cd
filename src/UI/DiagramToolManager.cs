/*
 * Changes how the End key scrolls the view: it jumps to the right edge of the document bounds, and
 * with Ctrl to the bottom-right corner. When bit 512 is set in the view's DisableKeys, End falls
 * back to the default handling, as every other key does.
 */
using System.Drawing;
using Northwoods.Go;
using System.Windows.Forms;
using Northwoods.Go.Draw;

namespace Designer.UI
{
	public class DiagramToolManager : GoDrawToolManager
	{
		public DiagramToolManager(GoView view) : base(view)
		{
		}

		public override void DoKeyDown()
		{
			GoInputEventArgs arg = LastInput;
			bool ctrl = arg.Control;
			bool shift = arg.Shift;
			GoViewDisableKeys dkey = View.DisableKeys;

			switch (arg.Key)
			{
				case Keys.End:
					if ((dkey & (GoViewDisableKeys)512) == 0)
					{
						RectangleF r = View.ComputeDocumentBounds();
						SizeF z = View.DocExtentSize;
						PointF p;
						if (ctrl)
						{
							// The view's left edge is placed so it ends at the bounds' right edge,
							// e.g. bounds X=0, Width=1000 with an extent width of 300 gives X=700.
							// Without Ctrl the vertical position is kept.
							p = new PointF(r.X + r.Width - z.Width, r.Y + r.Height - z.Height);
						}
						else
						{
							p = new PointF(r.X + r.Width - z.Width,
										   View.DocPosition.Y);
						}
						View.DocPosition = new PointF(p.X, p.Y);
					}
					else
					{
						base.DoKeyDown();
					}
					break;
				default:
					base.DoKeyDown();
					break;
			}
		}
	}
}
