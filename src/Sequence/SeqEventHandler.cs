/*
 * Declares the handler signature for sequence events, taking SeqEventArgs.
 */
using Designer.Core;
using Designer.UI;

namespace Designer.Sequence
{
    public delegate void SeqEventHandler(object sender, SeqEventArgs e);
}
