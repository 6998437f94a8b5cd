using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Mouse mode "drawing_polygon" of a sheet: each left click adds a corner, a double click adds
	/// the last one and closes the shape; a polygon of at least three corners becomes a Polygon
	/// object of the sheet's document (one undoable step) and is selected. Corners snap to the grid
	/// when the sheet snaps. Escape or the right button drop the corners clicked so far and end the
	/// mode; otherwise the mode stays until the sheet switches to another one.
	/// </summary>
	class PolygonDrawingTool : GoTool
	{
		private List<PointF> m_points = new List<PointF>();
		private GoStroke m_preview = null;

		public PolygonDrawingTool(DesignerDrawView view) : base(view)
		{
		}

		protected DesignerDrawView DrawView
		{
			get { return View as DesignerDrawView; }
		}

		public override void Stop()
		{
			ClearDrawing();
		}

		public override void DoMouseDown()
		{
			if (DrawView == null || FirstInput == null)
			{
				return;
			}
			if (FirstInput.Buttons != MouseButtons.Left)
			{
				DoCancelMouse();
			}
		}

		public override void DoMouseMove()
		{
			if (m_preview == null || LastInput == null)
			{
				return;
			}
			// The last point of the outline follows the mouse.
			m_preview.SetPoint(m_preview.PointsCount - 1, DrawView.FindPoint(LastInput.DocPoint));
		}

		public override void DoMouseUp()
		{
			if (DrawView == null || LastInput == null)
			{
				return;
			}
			if (LastInput.Buttons != MouseButtons.None && LastInput.Buttons != MouseButtons.Left)
			{
				return;
			}

			PointF p = DrawView.FindPoint(LastInput.DocPoint);
			// The second click of a double click lands on the corner the first click added.
			if (m_points.Count == 0 || m_points[m_points.Count - 1] != p)
			{
				m_points.Add(p);
				UpdatePreview(p);
			}

			if (LastInput.DoubleClick)
			{
				FinishPolygon();
			}
		}

		public override void DoCancelMouse()
		{
			ClearDrawing();
			StopTool();
		}

		private void UpdatePreview(PointF mousePoint)
		{
			if (m_preview == null)
			{
				m_preview = new GoStroke();
				m_preview.Selectable = false;
				m_preview.Pen = new Pen(Color.Gray, 1) { DashStyle = DashStyle.Dash };
				View.Layers.Default.Add(m_preview);
			}
			List<PointF> points = new List<PointF>(m_points);
			points.Add(mousePoint);
			m_preview.SetPoints(points.ToArray());
		}

		private void FinishPolygon()
		{
			List<PointF> points = new List<PointF>(m_points);
			ClearDrawing();

			if (points.Count < 3)
			{
				return;
			}

			Polygon polygon = new Polygon();
			polygon.SetPoints(points.ToArray());

			DesignerDrawView view = DrawView;
			view.StartTransaction();
			view.Document.Add(polygon);
			view.FinishTransaction("Draw Polygon");

			view.Selection.Select(polygon);
			view.SelectObject();
		}

		private void ClearDrawing()
		{
			m_points.Clear();
			if (m_preview == null)
			{
				return;
			}
			GoStroke preview = m_preview;
			m_preview = null;
			if (preview.Layer != null)
			{
				preview.Layer.Remove(preview);
			}
		}
	}
}
