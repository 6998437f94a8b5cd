// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): mouse and keyboard input of the view. Every Windows Forms input
// becomes a GoInputEventArgs (LastInput; the mouse-down of a gesture is also FirstInput) and
// is handed to the current tool. The default tool starts the view's mouse tools, which are
// kept in three lists (started on mouse-down, on a drag, on a click).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go.Draw;

namespace Northwoods.Go
{
    public partial class GoView
    {
        /// <summary>
        /// Turns each Windows Forms mouse, wheel, hover and key event into a new GoInputEventArgs,
        /// stores it as LastInput (the mouse-down also as FirstInput) and then calls the matching
        /// Do method of the current Tool, so a tool reads the input from the view rather than from
        /// an argument. InitializeTools installs a GoDrawToolManager as both default and current
        /// tool and fills the three mouse-tool lists. Setting Tool stops the old tool before
        /// starting the new one, and a null value falls back to the default tool. DoMouseOver,
        /// DoClick and DoContextClick pick the front-most document object at the input's document
        /// point and walk up its Parent chain, stopping at the first object that handles the event.
        /// Auto scrolling keeps the latest mouse point and a 50 ms timer. Each tick moves
        /// DocPosition by 16 view pixels' worth of document units and replays the last input as a
        /// mouse move to any tool other than the default tool.
        /// </summary>
        private IGoTool myTool;
        private IGoTool myDefaultTool;
        private readonly List<IGoTool> myMouseDownTools = new List<IGoTool>();
        private readonly List<IGoTool> myMouseMoveTools = new List<IGoTool>();
        private readonly List<IGoTool> myMouseUpTools = new List<IGoTool>();
        private GoInputEventArgs myFirstInput = new GoInputEventArgs();
        private GoInputEventArgs myLastInput = new GoInputEventArgs();
        private bool myDoubleClickDown;
        private GoObject myHoverObject;
        private string myCursorName = "default";
        private Cursor myDefaultCursor;
        private ToolTip myToolTip;
        private Timer myAutoScrollTimer;
        private Point myAutoScrollPoint;
        private float myPortGravity = 20;
        private float myArrowMoveLarge = 10;
        private float myArrowMoveSmall = 1;
        private bool myDragsRealtime;
        private bool myExternalDragDropsOnEnter;
        private bool myContextClickSingleSelection = true;
        private GoViewDisableKeys myDisableKeys = GoViewDisableKeys.None;

        private void InitializeTools()
        {
            myDefaultTool = new GoDrawToolManager(this);
            myTool = myDefaultTool;
            myMouseDownTools.Add(new GoToolRelinking(this));
            myMouseDownTools.Add(new GoDrawToolResizing(this));
            myMouseMoveTools.Add(new GoToolLinkingNew(this));
            myMouseMoveTools.Add(new GoDrawToolDragging(this));
            myMouseMoveTools.Add(new GoDrawToolRubberBanding(this));
            myMouseUpTools.Add(new GoToolSelecting(this));
        }

        // ---- tools -----------------------------------------------------------------------------------

        // The tool that gets the input; setting null returns to the default tool. The old tool is
        // stopped, the new one started.
        public virtual IGoTool Tool
        {
            get { return myTool; }
            set
            {
                IGoTool next = value ?? myDefaultTool;
                IGoTool old = myTool;
                if (old == next) return;
                myTool = next;
                if (old != null) old.Stop();
                if (next != null && myTool == next)
                {
                    if (next.View == null) next.View = this;
                    next.Start();
                }
            }
        }

        public IGoTool DefaultTool
        {
            get { return myDefaultTool; }
            set
            {
                myDefaultTool = value;
                if (value != null && value.View == null) value.View = this;
            }
        }

        internal IList<IGoTool> MouseDownTools
        {
            get { return myMouseDownTools.ToArray(); }
        }

        internal IList<IGoTool> MouseMoveTools
        {
            get { return myMouseMoveTools.ToArray(); }
        }

        internal IList<IGoTool> MouseUpTools
        {
            get { return myMouseUpTools.ToArray(); }
        }

        // Replaces the mouse tool of exactly the given type by newtool (removes it when newtool
        // is null) and returns the replaced tool; a tool of a type not installed is added.
        public IGoTool ReplaceMouseTool(Type tooltype, IGoTool newtool)
        {
            foreach (List<IGoTool> list in new[] { myMouseDownTools, myMouseMoveTools, myMouseUpTools })
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null && list[i].GetType() == tooltype)
                    {
                        IGoTool old = list[i];
                        if (newtool != null) list[i] = newtool;
                        else list.RemoveAt(i);
                        return old;
                    }
                }
            }
            if (newtool != null)
            {
                if (newtool is GoDrawToolResizing || newtool is GoToolRelinking) myMouseDownTools.Add(newtool);
                else if (newtool is GoToolSelecting) myMouseUpTools.Add(newtool);
                else myMouseMoveTools.Add(newtool);
            }
            return null;
        }

        // ---- input -------------------------------------------------------------------------------------

        // The latest input.
        public GoInputEventArgs LastInput
        {
            get { return myLastInput; }
        }

        // The mouse-down input of the current gesture.
        public GoInputEventArgs FirstInput
        {
            get { return myFirstInput; }
        }

        private GoInputEventArgs MakeMouseInput(MouseEventArgs e, GoInputState state)
        {
            GoInputEventArgs evt = new GoInputEventArgs();
            evt.MouseEventArgs = e;
            evt.Buttons = e.Button;
            evt.Modifiers = Control.ModifierKeys;
            evt.ViewPoint = e.Location;
            evt.DocPoint = ConvertViewToDoc(e.Location);
            evt.Delta = e.Delta;
            evt.InputState = state;
            return evt;
        }

        private GoInputEventArgs MakeKeyInput(KeyEventArgs e)
        {
            GoInputEventArgs evt = new GoInputEventArgs();
            evt.KeyEventArgs = e;
            evt.Key = e.KeyCode;
            evt.Modifiers = e.Modifiers;
            evt.Buttons = Control.MouseButtons;
            Point p = PointToClient(Cursor.Position);
            evt.ViewPoint = p;
            evt.DocPoint = ConvertViewToDoc(p);
            evt.InputState = GoInputState.None;
            return evt;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus && !ContainsFocus) Focus();
            GoInputEventArgs evt = MakeMouseInput(e, GoInputState.Start);
            myDoubleClickDown = e.Clicks > 1;
            evt.DoubleClick = myDoubleClickDown;
            myFirstInput = evt;
            myLastInput = evt;
            IGoTool tool = Tool;
            if (tool != null) tool.DoMouseDown();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            GoInputEventArgs evt = MakeMouseInput(e, GoInputState.Continue);
            evt.DoubleClick = e.Button != MouseButtons.None && myDoubleClickDown;
            myLastInput = evt;
            OnDocMouseMove(evt.DocPoint);
            IGoTool tool = Tool;
            if (tool != null && tool != myDefaultTool && e.Button != MouseButtons.None) DoDragEnterLeave(evt);
            if (tool != null) tool.DoMouseMove();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            GoInputEventArgs evt = MakeMouseInput(e, GoInputState.Finish);
            evt.DoubleClick = myDoubleClickDown;
            myLastInput = evt;
            IGoTool tool = Tool;
            if (tool != null) tool.DoMouseUp();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            GoInputEventArgs evt = MakeMouseInput(e, GoInputState.None);
            myLastInput = evt;
            IGoTool tool = Tool;
            if (tool != null) tool.DoMouseWheel();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            Point p = PointToClient(Cursor.Position);
            GoInputEventArgs evt = new GoInputEventArgs();
            evt.ViewPoint = p;
            evt.DocPoint = ConvertViewToDoc(p);
            evt.Modifiers = Control.ModifierKeys;
            evt.Buttons = Control.MouseButtons;
            myLastInput = evt;
            IGoTool tool = Tool;
            if (tool != null) tool.DoMouseHover();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (Tool == myDefaultTool) SetHoverObject(null);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Escape:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            myLastInput = MakeKeyInput(e);
            IGoTool tool = Tool;
            if (tool != null) tool.DoKeyDown();
        }

        // Called for every mouse move with its document point (rulers of a subclass follow it).
        internal virtual void OnDocMouseMove(PointF docPoint)
        {
        }

        // ---- hover: enter/leave, mouse-over, cursor, tool tip ------------------------------------

        // The mouse moves without a button over the view (default tool).
        internal void DoMouseOver(GoInputEventArgs evt)
        {
            GoObject docObj = PickObject(true, false, evt.DocPoint, false);
            SetHoverObject(docObj);
            for (GoObject o = docObj; o != null; o = o.Parent)
            {
                if (o.OnMouseOver(evt, this)) break;
            }
            GoHandle handle = PickHandle(evt.DocPoint);
            UpdateCursorFor(handle != null ? handle : docObj);
            DoToolTipObject(docObj);
        }

        internal void DoHover(GoInputEventArgs evt)
        {
            DoToolTipObject(PickObject(true, false, evt.DocPoint, false));
        }

        // While a tool drags, the object under the mouse other than the dragged objects.
        private void DoDragEnterLeave(GoInputEventArgs evt)
        {
            GoObject target = null;
            GoSelection sel = mySelection;
            foreach (GoLayer layer in AllLayersBackwards)
            {
                if (!layer.IsInDocument) continue;
                GoCollection hits = new GoCollection();
                layer.PickObjects(evt.DocPoint, false, hits, int.MaxValue);
                foreach (GoObject o in hits)
                {
                    bool dragged = false;
                    if (sel != null)
                    {
                        foreach (GoObject s in sel)
                        {
                            if (o == s || o.IsChildOf(s)) { dragged = true; break; }
                        }
                    }
                    if (!dragged) { target = o; break; }
                }
                if (target != null) break;
            }
            SetHoverObject(target);
        }

        // Tells the objects left and entered (each with its parents) about the move.
        private void SetHoverObject(GoObject obj)
        {
            GoObject old = myHoverObject;
            if (old == obj) return;
            myHoverObject = obj;
            for (GoObject o = old; o != null; o = o.Parent)
            {
                if (obj != null && (obj == o || obj.IsChildOf(o))) break;
                if (o.OnEnterLeave(old, obj, this)) break;
            }
            for (GoObject o = obj; o != null; o = o.Parent)
            {
                if (old != null && (old == o || old.IsChildOf(o))) break;
                if (o.OnEnterLeave(old, obj, this)) break;
            }
        }

        private void UpdateCursorFor(GoObject obj)
        {
            string name = null;
            for (GoObject o = obj; o != null && name == null; o = o.Parent)
            {
                name = o.GetCursorName(this);
            }
            CursorName = name ?? "default";
        }

        // The name of the cursor shown ("default", "hand", "wait", "SizeAll", ...; any case).
        public virtual string CursorName
        {
            get { return myCursorName; }
            set
            {
                string name = value ?? "default";
                myCursorName = name;
                Cursor c = CursorFromName(name);
                if (Cursor != c) Cursor = c;
            }
        }

        private Cursor CursorFromName(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "hand": return Cursors.Hand;
                case "wait": return Cursors.WaitCursor;
                case "appstarting": return Cursors.AppStarting;
                case "sizeall":
                case "move": return Cursors.SizeAll;
                case "sizenwse": return Cursors.SizeNWSE;
                case "sizenesw": return Cursors.SizeNESW;
                case "sizens": return Cursors.SizeNS;
                case "sizewe": return Cursors.SizeWE;
                case "cross": return Cursors.Cross;
                case "ibeam": return Cursors.IBeam;
                case "no": return Cursors.No;
                case "help": return Cursors.Help;
                case "arrow": return Cursors.Arrow;
                default: return myDefaultCursor ?? Cursors.Default;
            }
        }

        // The cursor shown for the "default" cursor name.
        public new Cursor DefaultCursor
        {
            get { return myDefaultCursor ?? Cursors.Default; }
            set
            {
                myDefaultCursor = value;
                if (string.Equals(myCursorName, "default", StringComparison.OrdinalIgnoreCase)) Cursor = value ?? Cursors.Default;
            }
        }

        public ToolTip ToolTip
        {
            get { return myToolTip; }
            set { myToolTip = value; }
        }

        // Shows the tool tip text of the object (or of its nearest parent that has one).
        public virtual void DoToolTipObject(GoObject obj)
        {
            ToolTip tip = myToolTip;
            if (tip == null) return;
            string text = null;
            for (GoObject o = obj; o != null && string.IsNullOrEmpty(text); o = o.Parent)
            {
                text = o.GetToolTip(this);
            }
            text = text ?? "";
            if (tip.GetToolTip(this) != text) tip.SetToolTip(this, text);
        }

        // Shows where the given document rectangle lies (rulers of a subclass mark it).
        public virtual void UpdateObjectCursors(RectangleF r)
        {
        }

        public virtual void RequestFocus()
        {
            Focus();
        }

        // ---- clicks -----------------------------------------------------------------------------------

        // A click (or double click) at the input point: the object hit and then its parents are
        // asked to handle it.
        internal void DoClick(GoInputEventArgs evt)
        {
            GoObject obj = PickObject(true, false, evt.DocPoint, false);
            for (GoObject o = obj; o != null; o = o.Parent)
            {
                bool handled = evt.DoubleClick ? o.OnDoubleClick(evt, this) : o.OnSingleClick(evt, this);
                if (handled) return;
            }
        }

        // A right-button click: shows the context menu of the object hit (or of its nearest
        // parent that has one), else the view's own.
        public virtual bool DoContextClick(GoInputEventArgs evt)
        {
            GoObject obj = PickObject(true, false, evt.DocPoint, false);
            for (GoObject o = obj; o != null; o = o.Parent)
            {
                ContextMenuStrip menu = o.GetContextMenuStrip(this);
                if (menu != null)
                {
                    menu.Show(this, evt.ViewPoint);
                    return true;
                }
            }
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Show(this, evt.ViewPoint);
                return true;
            }
            return false;
        }

        // ---- picking ------------------------------------------------------------------------------

        // The front-most object at p in the document's (doc) and/or the view's own (view) layers.
        public virtual GoObject PickObject(bool doc, bool view, PointF p, bool selectableOnly)
        {
            foreach (GoLayer layer in AllLayersBackwards)
            {
                if (layer.IsInDocument ? !doc : !view) continue;
                GoObject obj = layer.PickObject(p, selectableOnly);
                if (obj != null) return obj;
            }
            return null;
        }

        // The objects in rect (per style), added to coll (at most max), front layers first.
        public virtual IGoCollection PickObjectsInRectangle(bool doc, bool view, RectangleF rect, GoPickInRectangleStyle style, IGoCollection coll, int max)
        {
            if (coll == null) coll = new GoCollection();
            foreach (GoLayer layer in AllLayersBackwards)
            {
                if (layer.IsInDocument ? !doc : !view) continue;
                if (coll.Count >= max) break;
                layer.PickObjectsInRectangle(rect, style, coll, max);
            }
            return coll;
        }

        // The selection handle at p (handles keep their size in view pixels).
        internal GoHandle PickHandle(PointF p)
        {
            GoSelection sel = mySelection;
            if (sel == null) return null;
            sel.UpdateHandlesIfDirty();
            return sel.PickHandle(p);
        }

        // ---- keys ---------------------------------------------------------------------------------

        public float ArrowMoveLarge
        {
            get { return myArrowMoveLarge; }
            set { myArrowMoveLarge = value; }
        }

        public float ArrowMoveSmall
        {
            get { return myArrowMoveSmall; }
            set { myArrowMoveSmall = value; }
        }

        public GoViewDisableKeys DisableKeys
        {
            get { return myDisableKeys; }
            set { myDisableKeys = value; }
        }

        private bool KeyEnabled(GoViewDisableKeys k)
        {
            return (myDisableKeys & k) == 0;
        }

        // The default tool's keys: editing commands, moving the selection, scrolling.
        internal void DoKeyCommand(GoInputEventArgs evt)
        {
            Keys key = evt.Key;
            bool ctrl = evt.Control, shift = evt.Shift, alt = evt.Alt;
            if (IsEditing) return;
            switch (key)
            {
                case Keys.Delete:
                    if (shift && !ctrl) { if (KeyEnabled(GoViewDisableKeys.Clipboard)) EditCut(); }
                    else if (KeyEnabled(GoViewDisableKeys.Delete)) EditDelete();
                    return;
                case Keys.Insert:
                    if (!KeyEnabled(GoViewDisableKeys.Clipboard)) return;
                    if (ctrl) EditCopy();
                    else if (shift) EditPaste();
                    return;
                case Keys.A:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.SelectAll)) SelectAll(); return; }
                    break;
                case Keys.C:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.Clipboard)) EditCopy(); return; }
                    break;
                case Keys.X:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.Clipboard)) EditCut(); return; }
                    break;
                case Keys.V:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.Clipboard)) EditPaste(); return; }
                    break;
                case Keys.Z:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.Undo) && CanUndo()) Undo(); return; }
                    break;
                case Keys.Y:
                    if (ctrl && !alt) { if (KeyEnabled(GoViewDisableKeys.Undo) && CanRedo()) Redo(); return; }
                    break;
                case Keys.Escape:
                    if (KeyEnabled(GoViewDisableKeys.CancelMouse)) Selection.Clear();
                    return;
                case Keys.F2:
                    if (KeyEnabled(GoViewDisableKeys.Edit)) EditEdit(Selection.Primary);
                    return;
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    DoArrowKey(key, ctrl);
                    return;
                case Keys.PageUp:
                case Keys.PageDown:
                    if (KeyEnabled(GoViewDisableKeys.Page))
                    {
                        RectangleF ext = DocExtent;
                        float sign = key == Keys.PageUp ? -1 : 1;
                        if (shift) DocPosition = new PointF(ext.X + sign * ext.Width, ext.Y);
                        else DocPosition = new PointF(ext.X, ext.Y + sign * ext.Height);
                    }
                    return;
                case Keys.Home:
                case Keys.End:
                    if (KeyEnabled(GoViewDisableKeys.HomeEnd))
                    {
                        RectangleF b = ComputeDocumentBounds();
                        SizeF z = DocExtentSize;
                        PointF pos = DocPosition;
                        if (key == Keys.Home) DocPosition = ctrl ? b.Location : new PointF(b.X, pos.Y);
                        else DocPosition = ctrl ? new PointF(b.Right - z.Width, b.Bottom - z.Height) : new PointF(b.Right - z.Width, pos.Y);
                    }
                    return;
            }
            if (!ctrl && !alt && KeyEnabled(GoViewDisableKeys.SelectsByFirstChar))
            {
                char c = KeyToChar(key);
                if (c != '\0') SelectNextNode(c);
            }
        }

        private static char KeyToChar(Keys key)
        {
            if (key >= Keys.A && key <= Keys.Z) return (char)('A' + (key - Keys.A));
            if (key >= Keys.D0 && key <= Keys.D9) return (char)('0' + (key - Keys.D0));
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9) return (char)('0' + (key - Keys.NumPad0));
            return '\0';
        }

        // Arrow keys move the selection (Control: by ArrowMoveSmall, else ArrowMoveLarge) or,
        // with nothing selected, scroll.
        private void DoArrowKey(Keys key, bool ctrl)
        {
            float dx = 0, dy = 0;
            if (key == Keys.Left) dx = -1;
            else if (key == Keys.Right) dx = 1;
            else if (key == Keys.Up) dy = -1;
            else dy = 1;
            GoSelection sel = Selection;
            if (!sel.IsEmpty && CanMoveObjects() && KeyEnabled(GoViewDisableKeys.ArrowMove))
            {
                float step = ctrl ? ArrowMoveSmall : ArrowMoveLarge;
                MoveSelection(sel, new SizeF(dx * step, dy * step), true);
                ScrollRectangleToVisible(GoDocument.ComputeBounds(sel, this));
            }
            else if (KeyEnabled(GoViewDisableKeys.ArrowScroll))
            {
                SizeF ext = DocExtentSize;
                PointF pos = DocPosition;
                DocPosition = new PointF(pos.X + dx * ext.Width / 10, pos.Y + dy * ext.Height / 10);
            }
        }

        // Wheel: scrolls (Shift: sideways); Control zooms around the mouse point.
        internal void DoWheelScroll(GoInputEventArgs evt)
        {
            if (evt == null || evt.MouseEventArgs == null) return;
            int delta = evt.MouseEventArgs.Delta;
            if (delta == 0) return;
            if (evt.Control)
            {
                PointF before = evt.DocPoint;
                float factor = (float)Math.Pow(1.1, delta / 120.0);
                DocScale = DocScale * factor;
                PointF after = ConvertViewToDoc(evt.ViewPoint);
                PointF pos = DocPosition;
                DocPosition = new PointF(pos.X + before.X - after.X, pos.Y + before.Y - after.Y);
                return;
            }
            int lines = SystemInformation.MouseWheelScrollLines;
            if (lines <= 0) lines = 3;
            float amount = -delta / 120f * lines * 16 / Math.Max(0.01f, myDocScale);
            PointF p = DocPosition;
            if (evt.Shift) DocPosition = new PointF(p.X + amount, p.Y);
            else DocPosition = new PointF(p.X, p.Y + amount);
        }

        // ---- auto scrolling -----------------------------------------------------------------------

        // Scrolls while the mouse (view point) is near or beyond an edge of the display area.
        public virtual void DoAutoScroll(Point viewPnt)
        {
            myAutoScrollPoint = viewPnt;
            if (AutoScrollDirection(viewPnt) == SizeF.Empty)
            {
                StopAutoScroll();
                return;
            }
            if (myAutoScrollTimer == null)
            {
                myAutoScrollTimer = new Timer();
                myAutoScrollTimer.Interval = 50;
                myAutoScrollTimer.Tick += OnAutoScrollTick;
            }
            if (!myAutoScrollTimer.Enabled) myAutoScrollTimer.Start();
        }

        public virtual void StopAutoScroll()
        {
            if (myAutoScrollTimer != null && myAutoScrollTimer.Enabled) myAutoScrollTimer.Stop();
        }

        private SizeF AutoScrollDirection(Point p)
        {
            Rectangle r = DisplayRectangle;
            int margin = 16;
            float dx = 0, dy = 0;
            if (p.X < r.X + margin) dx = -1;
            else if (p.X > r.Right - margin) dx = 1;
            if (p.Y < r.Y + margin) dy = -1;
            else if (p.Y > r.Bottom - margin) dy = 1;
            return new SizeF(dx, dy);
        }

        private void OnAutoScrollTick(object sender, EventArgs e)
        {
            SizeF dir = AutoScrollDirection(myAutoScrollPoint);
            if (dir == SizeF.Empty || Control.MouseButtons == MouseButtons.None)
            {
                StopAutoScroll();
                return;
            }
            float step = 16 / Math.Max(0.01f, myDocScale);
            PointF old = DocPosition;
            DocPosition = new PointF(old.X + dir.Width * step, old.Y + dir.Height * step);
            if (DocPosition == old) return;
            // the tool sees the mouse move over the scrolled document
            GoInputEventArgs last = myLastInput;
            GoInputEventArgs evt = new GoInputEventArgs(last);
            evt.DocPoint = ConvertViewToDoc(myAutoScrollPoint);
            evt.ViewPoint = myAutoScrollPoint;
            myLastInput = evt;
            IGoTool tool = Tool;
            if (tool != null && tool != myDefaultTool) tool.DoMouseMove();
        }

        // ---- tool settings ----------------------------------------------------------------------

        // How near (document units) a link end must come to a port to connect to it.
        public float PortGravity
        {
            get { return myPortGravity; }
            set { myPortGravity = value; }
        }

        // Whether dragging moves the objects themselves (else outlines follow the mouse).
        public bool DragsRealtime
        {
            get { return myDragsRealtime; }
            set { myDragsRealtime = value; }
        }

        // Whether a drag from another control drops as soon as it enters the view.
        public bool ExternalDragDropsOnEnter
        {
            get { return myExternalDragDropsOnEnter; }
            set { myExternalDragDropsOnEnter = value; }
        }

        // Whether a context click selects only the object clicked even when it is selected.
        public bool ContextClickSingleSelection
        {
            get { return myContextClickSingleSelection; }
            set { myContextClickSingleSelection = value; }
        }
    }
}
