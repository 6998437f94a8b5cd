/*
 * Paints the collapse/expand handle of a ComponentBlock and filters clicks on it according to the
 * parent's Protect flag and LockMode. An unprotected parent gets the base handle in a grey
 * palette. A parent protected in LockMode.Protect gets a yellow box-and-arch shape drawn over that
 * handle, and clicks on it are swallowed. Any other protected mode gets a dark red fill with a
 * minus sign, or a plus sign when collapsed. Any other parent type gets the unmodified base
 * behaviour.
 */
using System.Drawing;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
	internal class ComponentBlockCollapsibleButton : CollapsibleHandle
	{

		/// <summary>
		/// Assigns the pen and brush colours to the handle itself, so they persist after this call.
		/// The other two painters call this first, which puts the grey base handle under their
		/// overlays.
		/// </summary>
		private bool UpdateProtectOFF(Graphics g, GoView view)
		{
			bool res = true;

			this.PenColor = Color.FromArgb(204, 204, 204);
			this.BrushColor = Color.FromArgb(102, 102, 102);

			base.PaintHandle(g, view);

			return res;
		}

		/// <summary>
		/// Returns false and paints nothing when FindCollapsible returns null.
		/// </summary>
		private bool UpdateProtectViewOnly(Graphics g, GoView view)
		{
			bool res = true;
			var con = FindCollapsible();
			if (con == null)
			{
				res = false;
				return res;
			}

			UpdateProtectOFF(g, view);

			RectangleF bnd = this.Bounds;
			float cx = bnd.X + (bnd.Width / 2);
			float cy = bnd.Y + (bnd.Height / 2);

			var pts = new PointF[4];

			// Corners are inset by half the pen width. Example: bounds (0,0,10,10) with PenWidth 2
			// give corners (1,1), (9,1), (9,9) and (1,9).
			pts[0] = new PointF(bnd.Left + (this.PenWidth / 2), bnd.Top + (this.PenWidth / 2));
			pts[1] = new PointF(bnd.Right - (this.PenWidth / 2), bnd.Top + (this.PenWidth / 2));
			pts[2] = new PointF(bnd.Right - (this.PenWidth / 2), bnd.Bottom - (this.PenWidth / 2));
			pts[3] = new PointF(bnd.Left + (this.PenWidth / 2), bnd.Bottom - (this.PenWidth / 2));

			using (SolidBrush bs = new SolidBrush(Color.FromArgb(180, 0, 0)))
			{
				// With a null pen only the fill is drawn, and it covers the grey handle painted
				// just before.
				GoShape.DrawPolygon(g, view, null, bs, pts);
			}
			using (Pen p2 = new Pen(Color.FromArgb(204, 204, 204)))
			{
				PointF[] pts3 = new PointF[2];
				// The horizontal bar is always drawn, with a 2-unit margin at each end; the
				// vertical bar below is added only while collapsed, turning the minus into a plus.
				pts3[0] = new PointF(bnd.Left + 2, cy);
				pts3[1] = new PointF(bnd.Right - 2, cy);
				GoShape.DrawLines(g, view, p2, pts3);

				if (!con.IsExpanded)
				{
					pts3 = new PointF[2];
					pts3[0] = new PointF(cx, bnd.Top + 2);
					pts3[1] = new PointF(cx, bnd.Bottom - 2);
					GoShape.DrawLines(g, view, p2, pts3);
				}
			}
			return res;
		}

		/// <summary>
		/// When the container is not Collapsible nothing is drawn at all, not even the base handle,
		/// yet the result is still true.
		/// </summary>
		private bool UpdateProtect(Graphics g, GoView view)
		{
			bool res = true;

			var con = FindCollapsible();
			if (con == null)
			{
				res = false;
				return res;
			}

			RectangleF bnd = this.Bounds;

			if (con.Collapsible)
			{
				UpdateProtectOFF(g, view);

				float cx = bnd.X + (bnd.Width / 2);
				float cy = bnd.Y + (bnd.Height / 2);

				float deltaX = 0F;
				float deltaY = 0F;

				// Bordered shrinks the shape by a sixth of the size on every side. Example: 12×12
				// bounds at the origin give delta 2, a filled body spanning x 2–10 and y 5–10, and
				// a line from (4,5) up to (4,2), across to (8,2) and down to (8,5).
				if (Bordered)
				{
					deltaX = bnd.Width / 6;
					deltaY = bnd.Height / 6;
				}

				using (Pen bdpan = new Pen(Color.FromArgb(230, 200, 50)))
				{
					PointF[] pts = new PointF[4];
					pts[0].X = bnd.X + deltaX;
					pts[0].Y = bnd.Y + bnd.Height / 4 + deltaY;
					pts[1].X = bnd.X + bnd.Width - deltaX;
					pts[1].Y = bnd.Y + bnd.Height / 4 + deltaY;
					pts[2].X = bnd.X + bnd.Width - deltaX;
					pts[2].Y = bnd.Y + bnd.Height - deltaY;
					pts[3].X = bnd.X + deltaX;
					pts[3].Y = bnd.Y + bnd.Height - deltaY;
					using (SolidBrush bs = new SolidBrush(bdpan.Color))
					{
						GoShape.DrawPolygon(g, view, null, bs, pts);
					}
					pts = new PointF[4];
					pts[0].X = bnd.X + deltaX + 2;
					pts[0].Y = bnd.Y + bnd.Height / 4 + deltaY;
					pts[1].X = bnd.X + deltaX + 2;
					pts[1].Y = bnd.Y + deltaY;
					pts[2].X = bnd.X + bnd.Width - deltaX - 2;
					pts[2].Y = bnd.Y + deltaY;
					pts[3].X = bnd.X + bnd.Width - deltaX - 2;
					pts[3].Y = bnd.Y + bnd.Height / 4 + deltaY;
					GoShape.DrawLines(g, view, bdpan, pts);
				}
			}

			return res;
		}
		protected override void PaintHandle(Graphics g, GoView view)
		{
			var cb = Parent as ComponentBlock;
			if (cb != null)
			{
				if (cb.Protect)
				{
					if (cb.LockMode == ComponentBlock.LockModeType.Protect)
					{
						UpdateProtect(g, view);
					}
					else
					{
						UpdateProtectViewOnly(g, view);
					}
				}
				else
				{
					UpdateProtectOFF(g, view);
				}
			}
			else
			{
				base.PaintHandle(g, view);
			}
		}

		/// <summary>
		/// Returns true, meaning handled, without calling the base only for a parent protected in
		/// LockMode.Protect. In every other case the base click handling runs.
		/// </summary>
		public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
		{
			var cb = Parent as ComponentBlock;
			if (cb != null)
			{
				var proc = true;
				if (cb.Protect)
				{
					if (cb.LockMode == ComponentBlock.LockModeType.Protect)
					{
						proc = false;
					}
				}
				if (proc)
				{
					return base.OnSingleClick(evt, view);
				}

				return true;
			}
			else
			{
				return base.OnSingleClick(evt, view);
			}
		}

	}
}
