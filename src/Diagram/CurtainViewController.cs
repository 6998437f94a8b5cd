using System.Drawing;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Lays a half-transparent curtain over a sheet so that only some objects stand out: the
	/// curtain covers the whole sheet and is put into the layer just behind a given object, so
	/// that object and everything in front of it (e.g. objects brought to front before) stay
	/// uncovered. The curtain is not selectable, not printed and not recorded for undo.
	/// </summary>
	class CurtainViewController
	{
		private static readonly Color CURTAIN_COLOR = Color.FromArgb(128, 0, 0, 0);

		private DesignerDrawView m_view;

		private GoRectangle m_curtain = null;

		public CurtainViewController(DesignerDrawView view)
		{
			m_view = view;
		}

		public DesignerDrawView View
		{
			get { return m_view; }
		}

		public bool Visible
		{
			get { return m_curtain != null && m_curtain.Layer != null; }
		}

		/// <summary>
		/// Shows the curtain just behind the top-level object that holds <paramref name="before"/>.
		/// </summary>
		public bool ShowCurtain(GoObject before)
		{
			HideCurtain();

			if (m_view == null || before == null)
			{
				return false;
			}
			GoObject top = before.TopLevelObject;
			if (top == null || top.Layer == null)
			{
				return false;
			}

			RectangleF bounds = new RectangleF(m_view.DocumentTopLeft, m_view.DocumentSize);
			bounds = RectangleF.Union(bounds, m_view.DocExtent);

			GoRectangle curtain = new GoRectangle();
			curtain.SkipsUndoManager = true;
			curtain.Selectable = false;
			curtain.Movable = false;
			curtain.Resizable = false;
			curtain.Deletable = false;
			curtain.Copyable = false;
			curtain.Printable = false;
			curtain.Pen = null;
			curtain.BrushColor = CURTAIN_COLOR;
			curtain.Bounds = bounds;

			GoLayer layer = top.Layer;
			layer.Add(curtain);
			layer.MoveBefore(top, curtain);

			m_curtain = curtain;
			return true;
		}

		public bool HideCurtain()
		{
			if (m_curtain == null)
			{
				return false;
			}
			GoRectangle curtain = m_curtain;
			m_curtain = null;
			if (curtain.Layer != null)
			{
				curtain.Layer.Remove(curtain);
			}
			return true;
		}
	}
}
