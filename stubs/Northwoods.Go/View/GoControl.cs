// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): an object of a view that hosts a Windows Forms control (of type
// ControlType) over its bounds, e.g. the text box editing a GoText (EditedObject).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go
{
    [Serializable]
    public partial class GoControl : GoObject
    {
        private Type myControlType;
        [NonSerialized]
        private GoObject myEditedObject;
        [NonSerialized]
        private Dictionary<GoView, Control> myControls;

        public GoControl()
        {
            Selectable = false;
        }

        public Type ControlType
        {
            get { return myControlType; }
            set { myControlType = value; }
        }

        // The object being edited through the control.
        public GoObject EditedObject
        {
            get { return myEditedObject; }
            set { myEditedObject = value; }
        }

        // The control shown in view (made, placed over the bounds and added on first use).
        public virtual Control GetControl(GoView view)
        {
            if (view == null) return null;
            if (myControls == null) myControls = new Dictionary<GoView, Control>();
            Control c;
            if (myControls.TryGetValue(view, out c) && c != null && !c.IsDisposed) return c;
            c = CreateControl(view);
            if (c == null) return null;
            myControls[view] = c;
            IGoControlObject gco = c as IGoControlObject;
            if (gco != null)
            {
                gco.GoView = view;
                gco.GoControl = this;
            }
            c.Bounds = view.ConvertDocToView(Bounds);
            view.Controls.Add(c);
            c.BringToFront();
            return c;
        }

        protected virtual Control CreateControl(GoView view)
        {
            Type t = myControlType;
            if (t == null || !typeof(Control).IsAssignableFrom(t)) return null;
            return Activator.CreateInstance(t) as Control;
        }

        // Keeps the control over the object after scrolling, zooming or a size change.
        internal void UpdateControlBounds(GoView view)
        {
            if (myControls == null || view == null) return;
            Control c;
            if (!myControls.TryGetValue(view, out c) || c == null || c.IsDisposed) return;
            Rectangle r = view.ConvertDocToView(Bounds);
            if (c.Bounds != r) c.Bounds = r;
        }

        // Takes the control out of the view (the edit is over).
        internal void ReleaseControl(GoView view)
        {
            if (myControls == null || view == null) return;
            Control c;
            if (!myControls.TryGetValue(view, out c)) return;
            myControls.Remove(view);
            if (c == null || c.IsDisposed) return;
            bool hadFocus = c.ContainsFocus;
            view.Controls.Remove(c);
            if (view.IsHandleCreated && !view.IsDisposed)
            {
                // disposed after the event that ended the edit has finished with it
                view.BeginInvoke(new MethodInvoker(c.Dispose));
            }
            else
            {
                c.Dispose();
            }
            if (hadFocus && view.CanFocus) view.Focus();
        }

        // Ends the edit: the edited text finishes its edit (which takes this control away);
        // otherwise the view just stops showing the control.
        public virtual void DoEndEdit(GoView view)
        {
            GoText text = myEditedObject as GoText;
            if (text != null)
            {
                text.DoEndEdit(view);
            }
            if (view != null && view.EditControl == this) view.EditControl = null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            // the hosted control paints itself
        }
    }
}
