/*
 * Diagram node for a processor slot, plus the XML transformer that recreates it. The node takes
 * its card name from the second colon-separated part of its component type name. It adds that card
 * name to notification keys and to the first property dictionary. Port counts come from the card
 * description reader, output counts for left ports and input counts for right ports. EditType
 * checks a new type, recolors ports against those counts and resets the label, and the context
 * menu gains a Sampling Rate Converter entry enabled only for two card names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Diagram;
using Designer.Common;
using Designer.Database;
using Designer.UI;
using WinForms = System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// Slot node serialized with the diagram; its card name is not stored but is worked out again
    /// from ComponentTypeName on every read.
    /// </summary>
    [Serializable]
    internal class MRXSlotComponent : ProcessorComponentNode
    {
        public string CardName 
        {
            // Yields an empty string when the type name is empty or has fewer than two
            // colon-separated parts, because GetCardName then leaves the initial value untouched.
            get
            {
                string cardName = "";
                GetCardName( ComponentTypeName, ref cardName );
                return cardName;
            } 
        }

        public static readonly string InDatabaseKey = "MRX:Component:SlotIn";
        public static readonly string OutDatabaseKey = "MRX:Component:SlotOut";

        /// <summary>
        /// Passes the fixed category "audio" ahead of the caller's arguments to the base
        /// constructor.
        /// </summary>
        public MRXSlotComponent( string model, string dbKey, string typeName, string label, string addr, string id )
            : base("audio", model, dbKey, typeName, label, addr, id )
        { }
        /// <summary>
        /// Parameterless form used by the transformer's Allocate.
        /// </summary>
        public MRXSlotComponent()
        { }

        public override bool GetNotifyKey( ref Dictionary<string, object> key )
        {
            // A base failure is returned as is, without adding the card name.
            if( !base.GetNotifyKey( ref key ))
                return false;

            // A cardName entry already supplied by the base is kept, not overwritten.
            if( !key.ContainsKey( "cardName" ))
                key.Add( "cardName", CardName );

            return true;
        }
        public override bool GetProperties( ref List<Dictionary<string, object>> vals )
        {
            bool result = base.GetProperties( ref vals );
            // Only the first dictionary gets the card name, and only when the base succeeded and
            // returned at least one entry.
            if( result && 0 < vals.Count )
            {
                var val = vals.First();
                if( !val.ContainsKey( "cardName" ))
                    val.Add( "cardName", CardName );
            }
            return result;
        }

        protected override List<DesignerPort> CreateLeftPorts()
        {
            // Returns null when the database info is not a DBProcessorComponent or the type has no
            // entry.
            DBProcessorComponent dbc = DatabaseInfo as DBProcessorComponent;
            if( dbc == null )
                return null;

            ComponentTypeInfo info = dbc.GetComponentTypeInfo( ComponentTypeName );
            if( info == null )
                return null;

            var dbPorts = info.GetLeftPorts( ObjectDispMode );

            // With an empty card name the count stays 0 and no card description is read; a failed
            // lookup for a named card returns null instead of ports.
            int count = 0;
            string cardName = CardName;
            if( cardName != "" )
            {
                // Left ports are sized from the card's output count, while the right ports below
                // use its input count.
                if( !CardDescReaderInstance.instance().GetCardDescForOutput( ref count, cardName ) )
                    return null;
            }

            return CreatePorts( dbPorts, count );
        }
        protected override List<DesignerPort> CreateRightPorts()
        {
            DBProcessorComponent dbc = DatabaseInfo as DBProcessorComponent;
            if( dbc == null )
                return null;

            ComponentTypeInfo info = dbc.GetComponentTypeInfo( ComponentTypeName );
            if( info == null )
                return null;

            var dbPorts = info.GetRightPorts( ObjectDispMode );

            int count = 0;
            string cardName = CardName;
            if( cardName != "" )
            {
                if( !CardDescReaderInstance.instance().GetCardDescForInput( ref count, cardName ) )
                    return null;
            }

            return CreatePorts( dbPorts, count );
        }

        public override bool EditType( string componentTypeName )
        {
            DBProcessorComponent dbc = DatabaseInfo as DBProcessorComponent;
            if( dbc == null )
                return false;

            // The new type is checked before base.EditType, so an unknown type returns false
            // without changing the node.
            ComponentTypeInfo info = dbc.GetComponentTypeInfo( componentTypeName );
            if( info == null )
                return false;

            string oldCardName = "";

            // If either card lookup fails after the base succeeded, the method returns false even
            // though the base type change has already been applied.
            bool result = base.EditType( componentTypeName );
            if( result == true )
            {
                // The card name is read from the new type name passed in, not from the previous
                // one.
                GetCardName( componentTypeName, ref oldCardName );

                int inputPortCount = 0;
                int outputPortCount = 0;
                string cardName = oldCardName;
                if( cardName != "" )
                {
                    var desc = CardDescReaderInstance.instance();
                    if( !desc.GetCardDescForInput( ref inputPortCount, cardName ))
                        return false;
                    if( !desc.GetCardDescForOutput( ref outputPortCount, cardName ))
                        return false;
                }

                // Left ports are compared with the output count: with outputPortCount 4, a port
                // numbered 3 keeps its database BackColor and one numbered 4 gets
                // DisablePortColor. With an empty card name both counts stay 0, so every port is
                // disabled. Entries that are not a Port or have no DBPort info are skipped.
                for( int i = 0; i < LeftPortsCount; ++i )
                {
                    var designerPort = GetLeftPort( i ) as Port;
                    if( designerPort == null )
                        continue;

                    var dbPort = designerPort.DatabaseInfo as DBPort;
                    if( dbPort == null )
                        continue;
                    
                    if( designerPort.No < outputPortCount ) // 他機器からの接続可能
                        designerPort.SetColor( dbPort.BackColor );
                    else // 他機器からの接続不可
                        designerPort.SetColor( DisablePortColor );
                }
                // Right ports use the input count in the same way.
                for( int i = 0; i < RightPortsCount; ++i )
                {
                    var designerPort = GetRightPort( i ) as Port;
                    if( designerPort == null )
                        continue;
                    
                    var dbPort = designerPort.DatabaseInfo as DBPort;
                    if( dbPort == null ) 
                        continue;
                    
                    if( designerPort.No < inputPortCount ) // 他機器との接続可能
                        designerPort.SetColor( dbPort.BackColor );
                    else // 他機器との接続不可
                        designerPort.SetColor( DisablePortColor );
                }

                // Resets the label to the new type's ComponentFormName through the object_label
                // key.
                var d = new Dictionary<string, object>();
                d.Add( "object_label", info.ComponentFormName );
                SetLabel( new List<Dictionary<string, object>>() { d }, true );
            }
            return result;
        }

        /// <summary>
        /// Splitting on colons drops empty parts, so "A::B:C" gives A, B, C and cardName becomes
        /// "B". Returns false only for an empty type name; with a single part it returns true and
        /// leaves cardName as passed in.
        /// </summary>
        public static bool GetCardName( string typeName, ref string cardName )
        {
            if( typeName == "" )
                return false;

            var cardNames = new List<string>( typeName.Split( new[] { ":" }, StringSplitOptions.RemoveEmptyEntries ));
            if( 2 <= cardNames.Count )
                cardName = cardNames[1];

            return true;
        }
		
		public override WinForms.ContextMenuStrip GetContextMenuStrip( Northwoods.Go.GoView view )
		{
            // Any view other than MRXDrawView gets no menu; that view's
            // OnClickSamplingRateConverter handles the added item.
            var mrxView = view as MRXDrawView;
            if( mrxView == null )
                return null;
            
			var nodeMenu = base.GetContextMenuStrip( view ) as DesignerContextMenu;
			
			if( nodeMenu == null )
				return null;
			
            // コンポーネントエディタの次に挿入
            int openIndex = -1;
            // The anchor is found by exact item text, so if no base item reads "Open Component
            // Editor" the new entries go to the end of the menu.
            for( int i = 0; i < nodeMenu.Items.Count; ++i )
            {
                if( nodeMenu.Items[i].Text == "Open Component Editor" )
                {
                    openIndex = i + 1;
                    break;
                }
            }
            // The separator and then the item are placed directly after the editor entry, with the
            // item one position after the separator.
            if( 0 <= openIndex )
            {
                // セパレータ
                nodeMenu.Items.Insert( openIndex, new WinForms.ToolStripSeparator() );

                var menuItem = new WinForms.ToolStripMenuItem( "Sampling Rate Converter", null, mrxView.OnClickSamplingRateConverter );
                // The enabled state is decided once, when the menu is built.
                menuItem.Enabled = CanSamplingRateConverter();
                nodeMenu.Items.Insert( openIndex+1, menuItem );
            }
            else
            {
                // セパレータ
                nodeMenu.Items.Add( new WinForms.ToolStripSeparator() );

                var menuItem = new WinForms.ToolStripMenuItem( "Sampling Rate Converter", null, mrxView.OnClickSamplingRateConverter );
                menuItem.Enabled = CanSamplingRateConverter();
                nodeMenu.Items.Add( menuItem );

            }

            return nodeMenu;
		}

        /// <summary>
        /// True only for the two listed card names, compared exactly and case-sensitively.
        /// </summary>
        protected bool CanSamplingRateConverter()
        {
            string cardName = CardName;
            if( cardName == "MY4-AEC" ||
                cardName == "MY8-AE96S" )
                return true;
            else
                return false;
        }
    }








    /// <summary>
    /// Binds the XML element name MRXSlotComponent to this node type; Allocate returns a blank
    /// instance made with the parameterless constructor.
    /// </summary>
    internal class MRXSlotComponentTransformar : ProcessorComponentTransformar
    {
        private static string ELM_KEY = "MRXSlotComponent";

        public MRXSlotComponentTransformar()
        {
            TransformerType = typeof( MRXSlotComponent );
            ElementName = ELM_KEY;
        }
        public override object Allocate()
        {
            return new MRXSlotComponent();
        }
    }
}
