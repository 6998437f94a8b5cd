/*
 * A TextBox that installs its own Contextmenu strip and routes message 0x007B to TextBoxBase's
 * non-public WmTextBoxContextMenu handler through reflection. If that lookup or call throws, the
 * message falls back to the base WndProc. Dispose releases the strip created in the constructor.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace Designer.Widget
{
    public class ContextMenuFilteredTextBox : TextBox
    {
        private bool m_disposed = false;

        public ContextMenuFilteredTextBox()
        {
            ContextMenuStrip = new Contextmenu();
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed == true)
                return;

            // The strip is disposed and detached only on explicit disposal, before the base class
            // releases the control.
            if (disposing && ContextMenuStrip != null)
            {
                ContextMenuStrip.Dispose();
                ContextMenuStrip = null;
            }

            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x007B:
                    // A missing method makes the Invoke line throw, and the catch then gives the
                    // message to the base WndProc.
                    try
                    {
                        Type type = typeof(TextBoxBase);
                        MethodInfo method = type.GetMethod(
                                "WmTextBoxContextMenu",
                                BindingFlags.Instance | BindingFlags.NonPublic);
                        // The Message is boxed into the argument array, so any change the handler
                        // makes to it is not copied back into m.
                        object[] param = new object[] { m };
                        method.Invoke(this, param);
                    }
                    catch (Exception)
                    {
                        base.WndProc(ref m);
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

    }
}
