/*
 * Draws a link inside a DesignerLink group and ties its visibility and routing to state on the
 * owning DesignerDocument. During painting it marks the document with the link's grandparent, and
 * CanView hides the link unless that grandparent matches. Highlight pen color and width follow the
 * normal pen, and route calculation publishes the owning DesignerLink on the document while it
 * runs.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// Serializable link whose parent is expected to be a group, normally a DesignerLink.
    /// </summary>
    [Serializable]
    class DesignerRealLink : GoLink
    {
        public override bool AvoidsNodes
        {
            set
            {
                // Turning node avoidance off while the adjusting style is Calculate switches it to
                // Stretch before the base setter runs.
                if (!value && AdjustingStyle == GoLinkAdjustingStyle.Calculate)
                {
                    AdjustingStyle = GoLinkAdjustingStyle.Stretch;
                }
                base.AvoidsNodes = value;
            }
            get
            {
                return base.AvoidsNodes;
            }
        }

        public override Color PenColor 
        { 
            get
            {
                return base.PenColor;
            }
            set
            {
                base.PenColor = value;
                // The highlight always uses the same color as the pen.
                this.HighlightPenColor = value;
            }
        }

        public override float PenWidth
        {
            get
            {
                return base.PenWidth;
            }
            set
            {
                base.PenWidth = value;
                // The highlight is 3 wider than the pen; a pen width of 2 gives a highlight width
                // of 5.
                this.HighlightPenWidth = value + 3;
            }
        }

        /// <summary>
        /// Only holds a color, empty by default; nothing in this class reads it.
        /// </summary>
        public virtual Color BackupPenColor
        {
            get
            {
                return m_backupPenColor;
            }
            set
            {
                m_backupPenColor = value;
            }
        }
        private Color m_backupPenColor = Color.Empty;

        public DesignerRealLink()
            : base()
        {
        }

        public override void CalculateRoute()
        {
            // The document sees the owning DesignerLink as the link being routed only during the
            // base calculation, and the mark is set back to null afterwards.
            if (Document is DesignerDocument)
            {
                (Document as DesignerDocument).CalculatingLink = Parent as DesignerLink;
            }
            base.CalculateRoute();
            if (Document is DesignerDocument)
            {
                (Document as DesignerDocument).CalculatingLink = null;
            }
        }

        /// <summary>
        /// Outside painting this follows the base result; while the paint mark is on, the link
        /// shows only when the marked parent equals its own parent's parent.
        /// </summary>
        public override bool CanView()
        {
            bool can = base.CanView();
            if (!can) return false;

            DesignerDocument document       = Document as DesignerDocument;
            GoGroup          parent         = Parent as GoGroup;

            if (document != null && parent != null && document.PaintRealLinkEnable == true)
            {
                can = (document.PaintRealLinkParent == parent.Parent) ? true : false;
            }
            return can;
        }

        /// <summary>
        /// Any exception from painting is swallowed, and the finally block clears the document mark
        /// in every case.
        /// </summary>
        public override void Paint(Graphics g, GoView view)
        {
            DesignerDocument document = null;

            try
            {
                document = Document as DesignerDocument;
                GoGroup parent = Parent as GoGroup;
                // PARENT를 DOCUMENT에 설정하여 CAN VIEW에서 PARENT검사
                PaintBefore(document, parent);

                base.Paint(g, view);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // DOCUMENT에 설정한 PARENT 제거
                PrintAfter(document);
            }
        }

        /// <summary>
        /// Returns false and sets nothing when either the document or the parent group is missing.
        /// </summary>
        bool PaintBefore(DesignerDocument document, GoGroup parent)
        {
            bool result = true;
            try
            {
                if (document != null && parent != null)
                {
                    document.PaintRealLinkEnable = true;
                    document.PaintRealLinkParent = parent.Parent;
                }
                else
                {
                    result = false;
                }
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Turns the paint mark off and clears the stored parent; returns false when there is no
        /// document.
        /// </summary>
        bool PrintAfter(DesignerDocument document)
        {
            bool result = true;
            try
            {
                if (document != null)
                {
                    document.PaintRealLinkEnable = false;
                    document.PaintRealLinkParent = null;
                }
                else
                {
                    result = false;
                }
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
