/*
 * Keeps one window's placement (start mode, size, position and state) and writes it to or reads it
 * from an XML element named after the window. The setters raise change notifications, and the
 * WindowState setter also remembers the previous state. PreferenceSave and PreferenceLoad work on
 * the fields directly. Load therefore raises no notification and leaves the remembered previous
 * state alone.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using Designer.Core;

namespace Designer.Memory
{
    /// <summary>
    /// ウィンドウ情報
    /// </summary>
    [Serializable]
    public class Window : Info
    {
        private string m_windowName = "";
        private FormStartPosition m_windowStartPosition = FormStartPosition.CenterScreen;
        /// <summary>
        /// Size and position are set to zero in the constructor, and PreferenceLoad replaces them
        /// only when the matching attribute exists.
        /// </summary>
        private Size m_windowSize = Size.Empty;
        private Point m_windowPoint = Point.Empty;
        private FormWindowState m_windowState;
        private FormWindowState m_windowStateBefore;

        public Window(Info parent, string name)
            : base(parent)
        {
            m_windowName = name;
            m_windowPoint = new Point(0, 0);
            m_windowSize = new Size(0, 0);

            SetUniqID("");
        }

        #region 
        /// <summary>
        /// Read-only here. It changes only when WindowPosition is set or a "start" attribute is
        /// loaded.
        /// </summary>
        public FormStartPosition WindowStart
        {
            get { return m_windowStartPosition; }
        }

        public Size WindowSize
        {
            get { return m_windowSize; }
            set
            {
                m_windowSize = value;
                CallSetNotify(Utility.GetPropName<Size>(() => WindowSize), null, true);
            }
        }

        public Point WindowPosition
        {
            get { return m_windowPoint; }
            set
            {
                m_windowPoint = value;
                // Setting a position switches the start mode to Manual, so the stored point is
                // used when the window opens and is not overridden by centring.
                m_windowStartPosition = FormStartPosition.Manual;
                CallSetNotify(Utility.GetPropName<Point>(() => WindowPosition), null, true);
            }
        }

        public FormWindowState WindowState
        {
            get { return m_windowState; }
            set
            {
                // The old state is copied before it is overwritten. This gives PreferenceSave a
                // state to write in place of Minimized.
                m_windowStateBefore = m_windowState;
                m_windowState = value;
                CallSetNotify(Utility.GetPropName<FormWindowState>(() => WindowState), null, true);
            }
        }
        public FormWindowState WindowStateBefore
        {
            get { return m_windowStateBefore; }
        }
        #endregion

        /// <summary>
        /// The element name is the window name, so it must be a valid XML element name or
        /// CreateElement throws. The new element is appended to parentElm and is also handed back
        /// through elm.
        /// </summary>
        public virtual bool PreferenceSave(XmlElement parentElm, ref XmlElement elm)
        {
            bool result = true;
            SizeConverter sizeConv = new SizeConverter();
            PointConverter pointConv = new PointConverter();

            elm = parentElm.OwnerDocument.CreateElement(m_windowName);
            elm.SetAttribute("start", m_windowStartPosition.ToString());
            // Invariant strings keep the text independent of the user's culture. For example, a
            // Size of 800 by 600 is written as "800, 600".
            elm.SetAttribute("size", sizeConv.ConvertToInvariantString(m_windowSize));
            elm.SetAttribute("position", pointConv.ConvertToInvariantString(m_windowPoint));
            // A minimized window is saved with its previous state, so loading the settings does
            // not reopen it minimized.
            if (m_windowState == FormWindowState.Minimized)
            {
                elm.SetAttribute("state", m_windowStateBefore.ToString());//restore
            }
            else
            {
                elm.SetAttribute("state", m_windowState.ToString());
            }

            parentElm.AppendChild(elm);

            return result;
        }

        /// <summary>
        /// Fills only the fields whose attributes are present. Enum.Parse and the converters throw
        /// on text they cannot read, and those exceptions pass to the caller.
        /// </summary>
        public virtual bool PreferenceLoad(XmlElement elm)
        {
            bool result = true;

            if (elm.HasAttribute("start"))
            {
                m_windowStartPosition = (FormStartPosition)Enum.Parse(typeof(FormStartPosition), elm.Attributes["start"].Value);
            }

            if (elm.HasAttribute("size"))
            {
                SizeConverter sizeConv = new SizeConverter();
                m_windowSize = (Size)sizeConv.ConvertFromInvariantString(elm.Attributes["size"].Value);
            }

            if (elm.HasAttribute("position"))
            {
                PointConverter pointConv = new PointConverter();
                m_windowPoint = (Point)pointConv.ConvertFromInvariantString(elm.Attributes["position"].Value);
            }

            if (elm.HasAttribute("state"))
            {
                m_windowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), elm.Attributes["state"].Value);
            }
            return result;
        }
    }
}
