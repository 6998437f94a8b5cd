/*
 * Customizes dragging in a DiagramView. CanStart refuses a drag that begins over a user block node
 * whose IsMove is false. Start aborts with a warning on an online system unless Control is held.
 * CreateDragSelection builds rectangle outlines that move in place of the real objects, and
 * DoDragging reports their combined bounds to the view on each step. The first member of the drag
 * selection is a hidden rectangle for the current object, and DoDragging skips it by relying on
 * that order.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.Memory;
using Designer.Properties;

namespace Designer.UI
{
    [Serializable]
    class DraggingTool:GoDrawToolDragging
    {
        public DraggingTool(GoView view) : base(view)
        {
        }
        public override bool CanStart()
        {
            bool result = base.CanStart();
            if (result)
            {
                DiagramView v = this.View as DiagramView;
                if (v != null)
                {
                    // The test uses the live cursor position, converted to client and then
                    // document coordinates, not the tool's recorded input point.
                    Point p = v.PointToClient(System.Windows.Forms.Cursor.Position);
                    GoObject obj = v.PickObjectDiagramObject(this.View.ConvertViewToDoc(p), false);
                    if (obj != null && obj is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode node = obj as DiagramUserBlockNode;
                        if (!node.IsMove)
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }
        public override void Start()
        {
            DiagramView dv = this.View as DiagramView;
            // The online check is skipped while Control is held. Otherwise an online database
            // shows a warning, and StopTool ends the tool before base.Start runs, so no drag
            // begins.
            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                LocalDatabase database = dv.Device.Parent as LocalDatabase;
                if(Utility.isOnlineSystem(database))
                {
                    MessageBox.Show(Resources.MTXEDITOR_ONLINE,
                            "MRX Designer",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                    this.StopTool();
                    return;
                }
            }


            base.Start();
        }
        public override GoSelection CreateDragSelection()
        {
            GoSelection dragSelection = new GoSelection(null);

            DiagramDragRectangle region = new DiagramDragRectangle(this.CurrentObject.Bounds.Location, this.CurrentObject.Bounds.Size);
            // The offset is the current object's Location minus its Position, so the hidden region
            // keeps the same relation to its location point as the object it stands for.
            region.Offset = GoTool.SubtractPoints(this.CurrentObject.Location, this.CurrentObject.Position);
            region.Visible = false;

            this.View.Layers.Default.Add(region);
            dragSelection.Add(region);

            // EffectiveSelection is used when it is present, otherwise the plain selection. Only
            // IDiagramNode and GoTextNode objects get an outline sized to their shape; any other
            // selected object, such as a link, gets none.
            GoSelection objects = (this.EffectiveSelection != null) ? this.EffectiveSelection : this.Selection;
            foreach (GoObject obj in objects)
            {
                DiagramDragRectangle outline = null;
                if (obj is IDiagramNode)
                {
                    IDiagramNode node = obj as IDiagramNode;
                    outline = new DiagramDragRectangle((this.View as DiagramView).GetObjectLocation(node.Shape.Location), node.Shape.Size);
                }
                else if (obj is GoTextNode)
                {
                    GoTextNode node = obj as GoTextNode;
                    outline = new DiagramDragRectangle((this.View as DiagramView).GetObjectLocation(node.Shape.Location), node.Shape.Size);
                }
                if (outline != null)
                {
                    // Each outline goes into the default layer so it is drawn. It is added after
                    // the region, so the region stays First in the drag selection.
                    this.View.Layers.Default.Add(outline);
                    dragSelection.Add(outline);
                }
            }

            return dragSelection;
        }

        public override void  DoDragging(GoInputState evttype)
        {
            base.DoDragging(evttype);
            GoSelection select = this.DragSelection;
            if(select == null)
                select = this.EffectiveSelection;
            if (select.Count > 0)
            {
                DiagramView dv = this.View as DiagramView;
                if (dv != null)
                {
                    float minLeft = 0, minTop = 0, maxRight = 0, maxBottom = 0;
                    foreach (GoObject obj in select)
                    {
                        // The hidden region is skipped, and all-zero bounds serve as the "nothing
                        // yet" marker. Example: outlines (10,10,20,20) and (40,5,10,10) give
                        // minLeft 10, minTop 5, maxRight 50 and maxBottom 30, so the rectangle is
                        // (10,5,40,25). If only the region is present, the rectangle stays all
                        // zero.
                        if (obj != select.First)
                        {
                            if (minLeft == 0 && minTop == 0 && maxRight == 0 && maxBottom == 0)
                            {
                                minLeft = obj.Left;
                                minTop = obj.Top;
                                maxRight = obj.Right;
                                maxBottom = obj.Bottom;
                            }
                            else
                            {
                                minLeft = Math.Min(minLeft, obj.Left);
                                minTop = Math.Min(minTop, obj.Top);
                                maxRight = Math.Max(maxRight, obj.Right);
                                maxBottom = Math.Max(maxBottom, obj.Bottom);
                            }
                        }
                    }
                    dv.BaseUpdateObjectCursors(new RectangleF(minLeft, minTop, maxRight - minLeft, maxBottom - minTop));
                }
            }

            // When the drag finishes, the signal path display is redrawn, but only while signal
            // tracing is switched on.
            if (evttype == GoInputState.Finish)
            {
                DiagramView dv = this.View as DiagramView;
                if (dv != null)
                {
                    MainWindowInfo setting = GlobalDatabaseInstance.instance().MainWindowInfo;
                    if (setting.TraceSignalPath != Settings.TrackSignalType.None)
                    {
                        dv.ShowSoundFlow();
                    }
                }
            }
        }
    }
}
