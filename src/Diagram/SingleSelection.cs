/*
 * A selection that holds at most one object. Adding an object clears the current selection first,
 * and adding a collection keeps only its first element.
 */
using System;
using System.Linq;

using Northwoods.Go;

namespace Designer.Diagram
{
    internal class SingleSelection : DesignerSelection
    {
        public SingleSelection( DesignerDrawView view )
            : base( view )
        {
        }

        public override void Add( GoObject obj ) 
        {
			// A null object returns before Clear, so the current selection stays as it is.
			if ( obj == null )
				return;

            Clear();
            base.Add( obj );
		}

        public override void AddRange( IGoCollection coll )
        {
            if( coll == null )
            {
                return;
            }

            Clear();
            // An empty collection still clears the selection but adds nothing.
            if( 0 < coll.Count )
            {
                base.Add( coll.First() );
            }
        }
    }
}
