/*
 * Non-selectable label text that forwards single and double clicks to the label it was built with,
 * showing the default cursor.
 */
using Northwoods.Go;
using Designer.Database;

namespace Designer.Diagram
{
    class UnitIDText : LabelText
    {
        private DesignerText m_label = null;

        public UnitIDText(DesignerText label)
        {
            m_label = label;
            this.Selectable = false;
        }

        public override string GetCursorName(GoView view)
        {
            return "Default";
        }

        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            // Without a wrapped label the click is left unhandled; a double click is handled
            // exactly like a single click.
            if (m_label == null) { return false; }
            return m_label.OnSingleClick(evt, view);
        }

        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            return OnSingleClick(evt, view);
        }
    }
}
