using System.Drawing;

using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Designer.Diagram
{
	/// <summary>
	/// Drag tool of the designer sheets: moves the selection (Ctrl copies it through the view's
	/// CopySelection) and keeps the document point where the drag started, which the sheets'
	/// drop handlers use to work out how far the objects were dragged.
	/// </summary>
	class DesignerDragTool : GoDrawToolDragging
	{
		private PointF m_startDocPoint = PointF.Empty;

		public DesignerDragTool(DesignerDrawView view) : base(view)
		{
		}

		/// <summary>
		/// The document point of the mouse-down that started the drag.
		/// </summary>
		public PointF StartDocPoint
		{
			get { return m_startDocPoint; }
		}

		public override void Start()
		{
			if (FirstInput != null)
			{
				m_startDocPoint = FirstInput.DocPoint;
			}
			base.Start();
		}
	}
}
