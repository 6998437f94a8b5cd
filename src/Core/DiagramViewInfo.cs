using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using Designer.UI;
using Designer.Widget.PropertyGrid;

namespace Designer.Core
{
    /// <summary>
    /// The editable values of a device diagram itself (what the property grid shows when nothing
    /// is selected): its background colour and the lock of its user defined blocks. They are kept
    /// in the "Sheet" element of the saved diagram.
    /// </summary>
    public class DiagramViewInfo
    {
        private const string ELM_SHEET = "Sheet";
        private const string ATTR_BG_COLOR = "bg_color";
        private const string ATTR_USERBLOCK_LOCK = "userblock_lock";

        private DiagramView m_view = null;
        private Color m_backgroundColor = Color.White;

        public DiagramViewInfo(DiagramView view)
        {
            m_view = view;
            Memory.GlobalDatabase gb = Memory.GlobalDatabaseInstance.instance();
            if (gb != null && gb.Sheet != null)
            {
                m_backgroundColor = gb.Sheet.BackgroundColor;
            }
        }

        [Browsable(false)]
        public DiagramView View
        {
            get { return m_view; }
        }

        /// <summary>
        /// Background colour of the diagram; setting it paints the view (and the document's
        /// paper) with it.
        /// </summary>
        [Category("Display")]
        [DisplayName("Background Color")]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set
            {
                if (value == Color.Empty)
                {
                    return;
                }
                m_backgroundColor = value;
                if (m_view != null)
                {
                    m_view.BackColor = value;
                    if (m_view.Document != null)
                    {
                        m_view.Document.PaperColor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the background colour as an undoable edit of the document.
        /// </summary>
        public void SetBackgroundColor(Color color)
        {
            Color old = m_backgroundColor;
            if (old == color)
            {
                return;
            }
            if (m_view != null && m_view.Document != null)
            {
                m_view.Document.RaiseChanged((int)DesignerDefVal.DOC_HINT.VIEW_COLOR, 0, this, 0, old, RectangleF.Empty, 0, color, RectangleF.Empty);
            }
            BackgroundColor = color;
        }

        /// <summary>
        /// Lock of the diagram's user defined blocks; setting it applies the lock to the blocks.
        /// </summary>
        [Browsable(false)]
        public bool UserBlockLock
        {
            get { return m_view != null && m_view.UserBlockLock; }
            set
            {
                if (m_view == null)
                {
                    return;
                }
                m_view.UserBlockLock = value;
                if (m_view.Document is DiagramDoc)
                {
                    m_view.SetUserBlockLock();
                }
            }
        }

        /// <summary>
        /// Writes the "Sheet" element under the diagram's root element.
        /// </summary>
        public bool Save(XmlElement root)
        {
            if (root == null)
            {
                return false;
            }
            XmlElement sheet = root.OwnerDocument.CreateElement(ELM_SHEET);
            sheet.SetAttribute(ATTR_BG_COLOR, m_backgroundColor.ToArgb().ToString());
            sheet.SetAttribute(ATTR_USERBLOCK_LOCK, UserBlockLock.ToString());
            root.AppendChild(sheet);
            return true;
        }

        /// <summary>
        /// Reads the "Sheet" element written by Save; missing attributes keep the current values.
        /// </summary>
        public bool Load(XmlElement sheet)
        {
            if (sheet == null)
            {
                return false;
            }
            int argb;
            if (sheet.HasAttribute(ATTR_BG_COLOR) && int.TryParse(sheet.GetAttribute(ATTR_BG_COLOR), out argb))
            {
                BackgroundColor = Color.FromArgb(argb);
            }
            bool locked;
            if (sheet.HasAttribute(ATTR_USERBLOCK_LOCK) && bool.TryParse(sheet.GetAttribute(ATTR_USERBLOCK_LOCK), out locked) && m_view != null)
            {
                // Only the flag is restored here; the blocks read their own protect state.
                m_view.UserBlockLock = locked;
            }
            return true;
        }
    }
}
