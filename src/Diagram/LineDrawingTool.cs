using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Mouse mode "drawing_line" of a sheet: press the left button at the start point, drag and
	/// release at the end point; the line becomes a Line object of the sheet's document (one
	/// undoable step) and is selected. Points snap to the grid when the sheet snaps. The mode stays
	/// until the sheet switches to another one (Escape or the right button end it).
	/// </summary>
	class LineDrawingTool : GoTool
	{
		private GoStroke m_preview = null;
		private PointF m_startPoint = PointF.Empty;

		public LineDrawingTool(DesignerDrawView view) : base(view)
		{
		}

		protected DesignerDrawView DrawView
		{
			get { return View as DesignerDrawView; }
		}

		public override void Stop()
		{
			RemovePreview();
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
				return;
			}

			RemovePreview();
			m_startPoint = DrawView.FindPoint(FirstInput.DocPoint);

			m_preview = new GoStroke();
			m_preview.Selectable = false;
			m_preview.Pen = new Pen(Color.Gray, 1) { DashStyle = DashStyle.Dash };
			m_preview.AddPoint(m_startPoint);
			m_preview.AddPoint(m_startPoint);
			View.Layers.Default.Add(m_preview);
		}

		public override void DoMouseMove()
		{
			if (m_preview == null || LastInput == null)
			{
				return;
			}
			m_preview.SetPoint(1, DrawView.FindPoint(LastInput.DocPoint));
		}

		public override void DoMouseUp()
		{
			if (m_preview == null || LastInput == null)
			{
				return;
			}
			PointF endPoint = DrawView.FindPoint(LastInput.DocPoint);
			RemovePreview();

			// A click without a drag draws nothing.
			if (endPoint == m_startPoint)
			{
				return;
			}

			Line line = new Line();
			line.AddPoint(m_startPoint);
			line.AddPoint(endPoint);

			DesignerDrawView view = DrawView;
			view.StartTransaction();
			view.Document.Add(line);
			view.FinishTransaction("Draw Line");

			view.Selection.Select(line);
			view.SelectObject();
		}

		public override void DoCancelMouse()
		{
			RemovePreview();
			StopTool();
		}

		private void RemovePreview()
		{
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
