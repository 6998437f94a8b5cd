/*
 * Declares the handler signature for clipboard-change notifications: a sender plus plain
 * EventArgs.
 */
using System;
using System.Windows.Forms;

namespace Designer.Common
{
    public delegate void ClipboardChanged(object sender, EventArgs ev);
}
