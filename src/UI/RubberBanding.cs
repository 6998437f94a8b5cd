/*
 * Rubber-band selection in a DiagramView, with extra rules for user block nodes and their ports.
 * CanStart also lets a band begin over a fixed user block. Start records the user block under the
 * cursor, and that start object confines SelectInRectangle to the block's contents until Stop
 * clears it. DoMouseMove grows and draws the band. DoRubberBand picks objects according to the
 * modifier keys of the last input, may trim links, and adds the result to the view's selection. A
 * status-bar message is set when a band may start and emptied on Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.Memory;
using Designer.Widget;

namespace Designer.UI
{
    [Serializable]
    class RubberBanding : GoDrawToolRubberBanding
    {
        /// <summary>
        /// Set by Start and reset to null by Stop. While it is non-null, SelectInRectangle works
        /// only inside this block.
        /// </summary>
        public GoObject RubberBandingStartObject
        {
            get { return m_rubberBandingStartObject; }
        }
        public RubberBanding(GoView view) : base(view)
        {
            // While this is true, DoMouseMove scrolls the view toward the last input point as the
            // band is dragged.
            this.AutoScrolling = true;
        }
        public override bool CanStart()
        {
            bool result = base.CanStart();
            // When the base tool declines, a band may still start on a user block whose IsMove is
            // false, provided the press point is not on a DiagramPort. DraggingTool refuses to
            // drag such a block, so pressing on it selects by band instead.
            if (!result)
            {
                DiagramView v = this.View as DiagramView;
                if (v != null)
                {
                    Point p = v.PointToClient(System.Windows.Forms.Cursor.Position);
                    GoObject obj = v.PickObjectDiagramObject(this.View.ConvertViewToDoc(p), false);
                    if (obj != null && obj is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode node = obj as DiagramUserBlockNode;
                        if (!node.IsMove)
                        {
                            // This second pick uses the first input's document point, whereas the
                            // block test above used the current cursor position.
                            GoObject pickedObj = this.View.PickObject(true, false, FirstInput.DocPoint, false);
                            if (!(pickedObj is DiagramPort))
                            {
                                result = true;
                            }
                        }
                    }
                }
            }

            // The status-bar hint is shown for every accepted start, whether the base tool or the
            // rule above accepted it.
            if (result)
            {
                DiagramView v = this.View as DiagramView;
                if (v != null)
                {
                    LocalDatabase database = v.Device.Parent as LocalDatabase;
                    if (database != null)
                    {
                        StatusLabel label = database.GetControllerObject(typeof(StatusLabel)) as StatusLabel;
                        label.Text = Designer.Properties.Resources.STATUSBAR_RUBBERBANDING;
                    }
                }
            }

            return result;
        }
        public override void Start()
        {
            base.Start();

            DiagramView v = this.View as DiagramView;
            if (v != null)
            {
                Point p = v.PointToClient(System.Windows.Forms.Cursor.Position);
                // PickObjectUserBlock may yield null; SelectInRectangle then takes its view-wide
                // path.
                m_rubberBandingStartObject = v.PickObjectUserBlock(this.View.ConvertViewToDoc(p), false);
            }
        }
        public override void Stop()
        {
            base.Stop();
            DiagramView v = this.View as DiagramView;
            if (v != null)
            {
                LocalDatabase database = v.Device.Parent as LocalDatabase;
                if (database != null)
                {
                    StatusLabel label = database.GetControllerObject(typeof(StatusLabel)) as StatusLabel;
                    label.Text = "";
                }
                // The signal flow display is hidden whenever a band ends.
                v.HideSoundFlow(false);
            }

            // Clearing the start object means the next band begins with no block restriction.
            m_rubberBandingStartObject = null;
        }

        /// <summary>
        /// Gathers candidates from every document layer, each capped by the view's
        /// MaximumSelectionCount. If the view cannot select objects the result is empty. An
        /// exception from any layer ends the scan, and whatever was gathered up to that point is
        /// returned.
        /// </summary>
        private GoCollection PickObjects(DiagramView v, RectangleF rect, GoPickInRectangleStyle s)
        {
            GoCollection result = new GoCollection();
            if (this.View.CanSelectObjects())
            {
                try
                {
                    foreach (GoLayer layer in this.View.Layers)
                    {
                        if (layer.IsInDocument)
                        {
                            layer.PickObjectsInRectangle(rect, s, result, this.View.MaximumSelectionCount);
                        }
                    }
                }
                catch { }
            }
            return result;
        }
        /// <summary>
        /// With a start block, candidates are limited to that block's contents. Without one, the
        /// view-wide pick drops the inner parts of user blocks but keeps their ports. The style
        /// decides whether touching or full containment counts.
        /// </summary>
        private GoCollection SelectInRectangle(DiagramView v, RectangleF rect, GoPickInRectangleStyle s)
        {
            GoCollection coll = null;
            if (this.RubberBandingStartObject != null)
            {
                coll = new GoCollection();

                DiagramUserBlockNode node = this.RubberBandingStartObject as DiagramUserBlockNode;
                // GetInObjects is called before the node's objects are enumerated below.
                node.GetInObjects();
                // An IDiagramNode inside the block is taken whole when its shape bounds meet the
                // band. Otherwise each of its ports that meets the band is taken on its own. Links
                // and text nodes inside the block are tested on their own bounds.
                if (s == GoPickInRectangleStyle.SelectableOnlyIntersectsBounds)
                {
                    GoCollection subColl = new GoCollection();
                    foreach (GoObject obj in node)
                    {
                        if (obj is IDiagramNode)
                        {
                            IDiagramNode diagramNode = obj as IDiagramNode;
                            if (Utility.IntersectsRect(diagramNode.Shape.Bounds, rect))
                            {
                                subColl.Add(diagramNode as GoObject);
                            }
                            else
                            {
                                foreach (IGoPort port in diagramNode.Ports)
                                {
                                    GoPort p = port as GoPort;
                                    if (Utility.IntersectsRect(p.Bounds, rect))
                                    {
                                        subColl.Add(p);
                                    }
                                }
                            }
                        }
                        else if(obj is GoLabeledLink || obj is GoTextNode)
                        {
                            if (Utility.IntersectsRect(obj.Bounds, rect))
                            {
                                subColl.Add(obj);
                            }
                        }
                    }
                    coll.AddRange(subColl);
                    // When nothing inside meets the band, the block itself becomes the result, so
                    // the band still selects something.
                    if (0 >= coll.Count)
                    {
                        coll.Add(node);
                    }
                }
                else
                {
                    coll = PickObjects(v, rect, s);
                    GoCollection subColl = new GoCollection();
                    foreach (GoObject obj in coll)
                    {
                        bool bAdd = true;
                        GoObject parent = null;
                        // Walks up the parents: objects outside the start block are dropped; its
                        // inner objects and its own ports are kept.
                        for (parent = obj.Parent; parent != null; parent = parent.Parent)
                        {
                            if (parent == node)
                            {
                                if (node.Contains(obj) && (obj is DiagramPort))
                                {
                                    bAdd = false;
                                    break;
                                }
                                bAdd = false;
                                break;
                            }
                        }
                        if (bAdd)
                        {
                            subColl.Add(obj);
                        }
                    }

                    // Removal is done in a separate pass because coll is enumerated in the loop
                    // above.
                    foreach (GoObject obj in subColl)
                    {
                        coll.Remove(obj);
                    }

                    // If nothing inside the block remains, the block is selected only when the
                    // last input point, in document coordinates, lies on its icon.
                    if (0 >= coll.Count)
                    {
                        PointF ptView = this.View.ConvertViewToDoc(base.LastInput.ViewPoint);
                        if (node.Icon.Bounds.Contains(ptView))
                        {
                            coll.Add(node);
                        }
                    }
                }
            }
            else
            {
                // An object is removed when it has a user block ancestor; the walk stops at the
                // first one it meets. The exception is a DiagramPort that this ancestor reports
                // containing. Objects with no user block ancestor are kept, so a band over the
                // diagram selects top-level objects and block ports, but not the blocks' other
                // inner parts.
                coll = PickObjects(v, rect, s);
                GoCollection subColl = new GoCollection();
                foreach (GoObject obj in coll)
                {
                    GoObject parent = null;
                    for (parent = obj.Parent; parent != null; parent = parent.Parent)
                    {
                        if (parent is DiagramUserBlockNode)
                        {
                            DiagramUserBlockNode node = parent as DiagramUserBlockNode;
                            if (node.Contains(obj) && (obj is DiagramPort))
                            {
                                break;
                            }
                            subColl.Add(obj);
                            break;
                        }
                    }
                }
                foreach (GoObject obj in subColl)
                {
                    coll.Remove(obj);
                }
                
            }


            return coll;
        }

        public override void DoMouseMove()
        {
            // On the first move the tool becomes active with a zero-size box at the first point,
            // unless Modal is set. The selection is cleared only when Shift, Alt and Control were
            // all up at the first input and FirstPickBeforeSelect is false, so a band with
            // modifiers adds to the existing selection.
            if (!base.Active)
            {
                if (Modal)
                {
                    return;
                }
                base.Active = true;
                base.Box = new Rectangle(base.FirstInput.ViewPoint.X, base.FirstInput.ViewPoint.Y, 0, 0);
                if (((((!base.FirstInput.Shift && !base.FirstInput.Alt) && !base.FirstInput.Control) && !base.Selection.IsEmpty) && (base.Selection.Count > 0)) && !base.FirstPickBeforeSelect)
                {
                    base.Selection.Clear();
                    base.View.Refresh();
                }
            }
            else
            {
                // Later moves recompute the box from the first and last points and redraw it as an
                // XOR rectangle.
                base.Box = this.ComputeRubberBandBox();
                base.View.DrawXorBox(base.Box, true);
                if (this.AutoScrolling)
                {
                    base.View.DoAutoScroll(base.LastInput.ViewPoint);
                }
            }
            // The cursor update runs on every move, whether the band is active or not.
            GoDrawView v = this.View as GoDrawView;
            if (v != null)
            {
                v.UpdateMouseCursors(base.LastInput.DocPoint);
            } 
        }
        public override void DoRubberBand(Rectangle box)
        {
            
            DiagramView dv = this.View as DiagramView;
            if (dv == null)
            {
                return;
            }
            GoCollection coll = null;
            RectangleF boxDocRect = dv.ConvertViewToDoc(box);
            // With Control held, objects that merely touch the band count, and the ports of nodes
            // that are only partly covered can be picked one by one.
            if (LastInput.Control)
            {
                coll = this.SelectInRectangle(dv, boxDocRect, GoPickInRectangleStyle.SelectableOnlyIntersectsBounds);
            }
            else if (LastInput.Shift && LastInput.Alt)
            {
                // With Shift and Alt held, only contained objects count, and each is turned into
                // ports. A port is kept as it is, and a node is replaced by all its left and right
                // ports. Example: a node with 2 left and 3 right ports adds 5 ports. Links and
                // text nodes are dropped.
                coll = new GoCollection();
                GoCollection tmpColl = this.SelectInRectangle(dv, boxDocRect, GoPickInRectangleStyle.SelectableOnlyContained);
                foreach (GoObject obj in tmpColl)
                {
                    if (obj is DiagramPort)
                    {
                        coll.Add(obj);
                    }
                    else if (obj is IDiagramNode)
                    {
                        IDiagramNode node = obj as IDiagramNode;
                        for (int i = 0; i < node.LeftPortsCount; ++i)
                        {
                            coll.Add(node.GetLeftPort(i));
                        }
                        for (int i = 0; i < node.RightPortsCount; ++i)
                        {
                            coll.Add(node.GetRightPort(i));
                        }
                    }
                }
            }
            else if (LastInput.Shift)
            {
                // With Shift alone, only left-side ports are kept, and a contained node adds its
                // left ports.
                coll = new GoCollection();
                GoCollection tmpColl = this.SelectInRectangle(dv, boxDocRect, GoPickInRectangleStyle.SelectableOnlyContained);
                foreach (GoObject obj in tmpColl)
                {
                    if (obj is DiagramPort)
                    {
                        DiagramPort port = obj as DiagramPort;
                        if (port.LeftSide)
                        {
                            coll.Add(obj);
                        }
                    }
                    else if (obj is IDiagramNode)
                    {
                        IDiagramNode node = obj as IDiagramNode;
                        for (int i = 0; i < node.LeftPortsCount; ++i)
                        {
                            coll.Add(node.GetLeftPort(i));
                        }
                    }
                }
            }
            else if (LastInput.Alt)
            {
                // With Alt alone, only right-side ports are kept, and a contained node adds its
                // right ports.
                coll = new GoCollection();
                GoCollection tmpColl = this.SelectInRectangle(dv, boxDocRect, GoPickInRectangleStyle.SelectableOnlyContained);
                foreach (GoObject obj in tmpColl)
                {
                    if (obj is DiagramPort)
                    {
                        DiagramPort port = obj as DiagramPort;
                        if (!port.LeftSide)
                        {
                            coll.Add(obj);
                        }
                    }
                    else if (obj is IDiagramNode)
                    {
                        IDiagramNode node = obj as IDiagramNode;
                        for (int i = 0; i < node.RightPortsCount; ++i)
                        {
                            coll.Add(node.GetRightPort(i));
                        }
                    }
                }
            }
            else
            {
                // With no modifier, the contained objects are used just as SelectInRectangle
                // returns them.
                coll = this.SelectInRectangle(dv, boxDocRect, GoPickInRectangleStyle.SelectableOnlyContained);
            }



            GoView v = this.View;

            // This trim follows the view's own SelectInRectangleStyle, not the style chosen above.
            // A DiagramLink stays when its RealLink bounds lie inside the band, or when the link
            // crosses some band edge at a point inside the band. Any other link is removed.
            if (v.SelectInRectangleStyle == GoPickInRectangleStyle.SelectableOnlyIntersectsBounds)
            {
                RectangleF rectDoc = this.View.ConvertViewToDoc(box);
                // The copy is widened by 0.1 because RectangleF.Contains excludes the right and
                // bottom edges. For a band at x=10 with width 40, a crossing at x=50 fails on
                // rectDoc (50 < 50 is false) but passes here (50 < 50.1).
                RectangleF tmpRectDoc = new RectangleF(rectDoc.Location, new SizeF(rectDoc.Width + 0.1f, rectDoc.Height + 0.1f));

                List<DiagramLink> linksToRemove = new List<DiagramLink>();
                foreach (GoObject obj in coll)
                {
                    if (obj is DiagramLink)
                    {
                        DiagramLink link = obj as DiagramLink;

                        if (!rectDoc.Contains(link.RealLink.Bounds))
                        {
                            PointF ptIntersectViewTop;
                            bool bIntersectViewTop = link.RealLink.GetNearestIntersectionPoint(new PointF(rectDoc.Left, rectDoc.Top), new PointF(rectDoc.Right, rectDoc.Top), out ptIntersectViewTop);
                            if (!bIntersectViewTop || !tmpRectDoc.Contains(ptIntersectViewTop))
                            {
                                PointF ptIntersectViewLeft;
                                bool bIntersectViewLeft = link.RealLink.GetNearestIntersectionPoint(new PointF(rectDoc.Left, rectDoc.Top), new PointF(rectDoc.Left, rectDoc.Bottom), out ptIntersectViewLeft);
                                if (!bIntersectViewLeft || !tmpRectDoc.Contains(ptIntersectViewLeft))
                                {
                                    PointF ptIntersectViewRight;
                                    bool bIntersectViewRight = link.RealLink.GetNearestIntersectionPoint(new PointF(rectDoc.Right, rectDoc.Top), new PointF(rectDoc.Right, rectDoc.Bottom), out ptIntersectViewRight);
                                    if (!bIntersectViewRight || !tmpRectDoc.Contains(ptIntersectViewRight))
                                    {
                                        PointF ptIntersectViewBottom;
                                        bool bIntersectViewBottom = link.RealLink.GetNearestIntersectionPoint(new PointF(rectDoc.Left, rectDoc.Bottom), new PointF(rectDoc.Right, rectDoc.Bottom), out ptIntersectViewBottom);
                                        if (!bIntersectViewBottom || !tmpRectDoc.Contains(ptIntersectViewBottom))
                                        {
                                            linksToRemove.Add(link);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Links are collected first and removed afterwards, because coll is enumerated in
                // the loop above.
                foreach (DiagramLink link in linksToRemove)
                {
                    coll.Remove(link);
                }
            }

            // The result is added to the current selection rather than replacing it; any clearing
            // already happened in DoMouseMove.
            v.Selection.AddRange(coll);
        }

        private GoObject m_rubberBandingStartObject;
    }

}
