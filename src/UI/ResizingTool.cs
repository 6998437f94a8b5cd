/*
 * Resizes diagram objects and keeps related display state in step with the change. Each resize
 * step refreshes the view's object cursors from the new bounds. When a resize finishes, it
 * refreshes the size of an enclosing user block, may switch a link to manual routing, and shows
 * the sound flow again if signal tracing is on. DoMouseMove sets a flag, and LinkChanged reads and
 * resets it.
 */
using Northwoods.Go;
using Northwoods.Go.Draw;
using System.Drawing;
using Designer.Memory;

namespace Designer.UI
{
    class ResizingTool : GoDrawToolResizing
    {
        /// <summary>
        /// Set by any mouse move and cleared only when LinkChanged switches a link's routing. It is
        /// not cleared when LinkChanged returns early.
        /// </summary>
        private bool m_isMoving = false;

        public ResizingTool(DiagramView view)
            : base(view)
        {
        }

        public override void DoResizing(GoInputState evttype)
        {
            base.DoResizing(evttype);
            
            DiagramView view = this.View as DiagramView;
            if (view != null && this.CurrentObject != null)
            {
                RectangleF rect = RectangleF.Empty;
                if (this.CurrentObject is IDiagramNode)
                {
                    IDiagramNode node = (this.CurrentObject as IDiagramNode);
                    // For a diagram node, the cursor area is the icon's bounds and not the bounds
                    // of the whole node.
                    rect = node.Icon.Bounds;
                }
                else
                {
                    rect = this.CurrentObject.Bounds;
                }

                view.BaseUpdateObjectCursors(rect);
            }

            if (evttype == GoInputState.Finish)
            {
                // This applies when the resized object sits inside a node that is itself inside a
                // user block, and the block is then resized to fit.
                if (!(this.CurrentObject.Parent is DiagramUserBlockNode))
                {
                    GoObject obj = this.CurrentObject.Parent;
                    if (obj != null && obj.Parent is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode userBlock = obj.Parent as DiagramUserBlockNode;
                        userBlock.RefreshSize(this.View, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    }
                }

                if (this.CurrentObject.Parent is DiagramLink)
                {
                    LinkChanged();
                }

                

                DiagramView diagramView = this.View as DiagramView;
                if (diagramView != null)
                {
                    MainWindowInfo mwInfo = GlobalDatabaseInstance.instance().MainWindowInfo;
                    if (mwInfo.TraceSignalPath != TraceSignalPathType.NONE)
                    {
                        diagramView.ShowSoundFlow();
                    }
                }
            }
        }

        public override void DoMouseMove()
        {
            base.DoMouseMove();
            m_isMoving = true;
        }

        /// <summary>
        /// Returns true and switches the link from Automatic to Manual routing only if the drag
        /// went past the drag size and the mouse moved. A Manual link is left as it is, but the
        /// flag is still cleared.
        /// </summary>
        private bool LinkChanged()
        {
            DiagramLink aLink = this.CurrentObject.Parent as DiagramLink;
            if (aLink == null) return false;

            if (this.IsBeyondDragSize() == false)
            {
                return false;
            }

            if (m_isMoving == false)
            {
                return false;
            }

            if (aLink.Info.LinkAdjustingStyle == Core.DiagramLinkInfo.LineRouting.Automatic)
            {
                // The NonUpdate setter is used, so the new routing style does not re-route the
                // link that was just adjusted.
                aLink.Info.SetLinkAdjustingStyleNonUpdate(Core.DiagramLinkInfo.LineRouting.Manual);
            }
            m_isMoving = false;
            return true;
        }
    }
}
