using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Base of the audio-flow (signal path) display of a sheet. A trace marks the links of one
	/// signal path: the links of the path blink (DesignerLink.TraceType.Highlight) and every other
	/// link of the sheet is dimmed (TraceType.Light). Subclasses decide which links a path is made
	/// of (ConvertInfoListToObjList) and what selecting an object asks for (SelectObject).
	/// </summary>
	abstract class AudioFlowViewController
	{
		private GoView m_view;

		private bool m_visible = false;

		/// <summary>
		/// Drives the blinking of the highlighted links.
		/// </summary>
		private Timer m_flashingTimer;

		/// <summary>
		/// The path information of the trace on show (or paused), kept so that a paused trace can
		/// be drawn again on the objects as they are after the pause.
		/// </summary>
		private List<object> m_traceInfoList = null;

		/// <summary>
		/// Links whose trace state this controller has changed.
		/// </summary>
		private List<DesignerLink> m_markedLinks = new List<DesignerLink>();
		private List<DesignerLink> m_highlightLinks = new List<DesignerLink>();

		private bool m_paused = false;

		public AudioFlowViewController(GoView view)
		{
			m_view = view;
			m_flashingTimer = new Timer();
			m_flashingTimer.Interval = DNVAL.FLASHING_TIMER_INTERVAL;
		}

		public GoView View
		{
			get { return m_view; }
		}

		/// <summary>
		/// Whether the audio flow is shown. Turning it off ends the trace on show; turning it on
		/// traces the current primary selection.
		/// </summary>
		public bool Visible
		{
			get { return m_visible; }
			set
			{
				if (m_visible == value)
				{
					return;
				}
				m_visible = value;
				if (!m_visible)
				{
					StopTraceSignalPath();
				}
				else if (m_view != null && m_view.Selection.Primary != null)
				{
					SelectObject(m_view.Selection.Primary);
				}
			}
		}

		/// <summary>
		/// An object was selected. The base knows no path of its own: it ends the trace on show.
		/// </summary>
		public virtual bool SelectObject(GoObject obj)
		{
			StopTraceSignalPath();
			return false;
		}

		/// <summary>
		/// Shows the signal path given as a list of path entries (the host's reply values).
		/// </summary>
		public virtual bool StartTraceSignalPath(List<object> linkInfoList)
		{
			ClearMarks();
			m_paused = false;
			m_traceInfoList = (linkInfoList == null) ? null : new List<object>(linkInfoList);

			if (m_traceInfoList == null || !m_visible)
			{
				return false;
			}
			return MarkLinks();
		}

		/// <summary>
		/// Ends the trace and gives every link back its own colour.
		/// </summary>
		public virtual bool StopTraceSignalPath()
		{
			ClearMarks();
			m_traceInfoList = null;
			m_paused = false;
			return true;
		}

		/// <summary>
		/// Takes the marks off the links for a while (e.g. while objects are copied, so that the
		/// copies do not take the trace colours) and keeps the path for RestartTraceSignalPath.
		/// </summary>
		public virtual bool PauseTraceSignalPath()
		{
			if (m_traceInfoList == null)
			{
				return false;
			}
			ClearMarks();
			m_paused = true;
			return true;
		}

		/// <summary>
		/// Draws a paused trace again, on the links the sheet holds now.
		/// </summary>
		public virtual bool RestartTraceSignalPath()
		{
			if (!m_paused || m_traceInfoList == null)
			{
				return false;
			}
			m_paused = false;
			if (!m_visible)
			{
				return false;
			}
			return MarkLinks();
		}

		/// <summary>
		/// The links of the sheet that the path entries stand for.
		/// </summary>
		protected abstract List<DesignerLink> ConvertInfoListToObjList(List<object> linkList);

		private bool MarkLinks()
		{
			DesignerDocument document = (m_view != null) ? m_view.Document as DesignerDocument : null;
			if (document == null)
			{
				return false;
			}

			List<DesignerLink> pathLinks = ConvertInfoListToObjList(m_traceInfoList);
			if (pathLinks == null || pathLinks.Count == 0)
			{
				return false;
			}

			// Every link is dimmed first: dimming from Off keeps the link's own colour, which
			// Highlight and Off then restore from.
			foreach (GoObject obj in document.GetTypeMatchObjects(document, typeof(DesignerLink)))
			{
				DesignerLink link = obj as DesignerLink;
				if (link == null)
				{
					continue;
				}
				link.Trace = DesignerLink.TraceType.Light;
				if (link.Trace != DesignerLink.TraceType.Off && !m_markedLinks.Contains(link))
				{
					m_markedLinks.Add(link);
				}
			}

			foreach (DesignerLink link in pathLinks)
			{
				if (!m_markedLinks.Contains(link))
				{
					continue;
				}
				link.Trace = DesignerLink.TraceType.Highlight;
				if (!m_highlightLinks.Contains(link))
				{
					m_highlightLinks.Add(link);
					m_flashingTimer.Tick += link.OnTimeoutFlashing;
				}
			}

			if (0 < m_highlightLinks.Count)
			{
				m_flashingTimer.Start();
			}
			return true;
		}

		private void ClearMarks()
		{
			m_flashingTimer.Stop();
			foreach (DesignerLink link in m_highlightLinks)
			{
				m_flashingTimer.Tick -= link.OnTimeoutFlashing;
			}
			m_highlightLinks.Clear();

			foreach (DesignerLink link in m_markedLinks)
			{
				if (link.Trace != DesignerLink.TraceType.Off)
				{
					link.Trace = DesignerLink.TraceType.Off;
				}
			}
			m_markedLinks.Clear();
		}
	}
}
