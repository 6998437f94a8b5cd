/*
 * Diagram node that, inside an RMDrawView, adds a Microphone Identify submenu listing its right
 * ports to its context menu, plus the transformer that binds the RMWAPMicrophoneComponent element
 * to the type. Each submenu item is routed to RMDrawView.OnClickMicrophoneIdentify.
 */
using Designer.Database;
using Designer.UI;
using Northwoods.Go.Xml;
using Northwoods.Go;

using WinForms = System.Windows.Forms;

namespace Designer.Diagram
{
    internal class RMWAPMicrophoneComponent : ComponentNode
    {
        public RMWAPMicrophoneComponent( string model, string category, string component, string label, string channel )
            : base( model, category, component, label, channel )
        { }
        public RMWAPMicrophoneComponent()
        { }

		public override WinForms.ContextMenuStrip GetContextMenuStrip( GoView view )
		{
            // Any other view type gets no menu at all.
            var rmView = view as RMDrawView;
            if( rmView == null )
                return null;

			var nodeMenu = base.GetContextMenuStrip( view ) as DesignerContextMenu;
			
			if( nodeMenu == null )
				return null;

            // セパレータ
            nodeMenu.Items.Add( new WinForms.ToolStripSeparator() );

            var category = new WinForms.ToolStripMenuItem( "Microphone Identify", null );
            nodeMenu.Items.Add( category );

            // Adds one item per right port. The text numbers ports from 1, while Tag holds the
            // zero-based index as a string, so the third port shows "3 : ..." with Tag "2". Ports
            // with an empty label read [No Microphone] and are disabled, and entries that are not
            // a Port are skipped without renumbering the rest.
            for( int i = 0; i < RightPortsCount; ++i )
            {
                var port = GetRightPort( i ) as Port;
                if( port == null )
                    continue;

                var portType = port.Label.Text != "";
                var menuItem = new WinForms.ToolStripMenuItem
                    ( (i + 1) + " : " + ((port.Label.Text != "") ? port.Label.Text : "[No Microphone]"), null, rmView.OnClickMicrophoneIdentify );
                menuItem.Enabled = portType;
                menuItem.Tag = i.ToString();
                category.DropDownItems.Add( menuItem );
            }

            return nodeMenu;
		}
    }









    internal class RMWAPMicrophoneComponentTransformar : ComponentTransformar
    {
        private static string ELM_KEY = "RMWAPMicrophoneComponent";

        public RMWAPMicrophoneComponentTransformar()
        {
            TransformerType = typeof( RMWAPMicrophoneComponent );
            ElementName = ELM_KEY;
        }
        public override object Allocate()
        {
            return new RMWAPMicrophoneComponent();
        }
    }
}
