/*
 * Maps a DMEDocument to and from an element named DMEDocument and adds one boolean attribute,
 * layer_link, to what the base transformer handles. In both directions the base attributes are
 * processed first. When the object passed in is not a DMEDocument, only those base attributes are
 * written or read.
 */
using System.Windows;


using Designer.Common;

namespace Designer.Diagram
{
    class DMEDocumentTransformar : DeviceFreeConfigDocumentTransformar
    {
        static string ELM_KEY = @"DMEDocument";
        static string ATTR_KEY_LAYER_LINK = @"layer_link";

        public DMEDocumentTransformar()
            : base()
        {
            TransformerType = typeof( DMEDocument );
            ElementName = ELM_KEY;
        }

        public override void GenerateAttributes( object obj )
        {
            base.GenerateAttributes( obj );

            DMEDocument _doc = obj as DMEDocument;
            if ( _doc == null )
            {
                return;
            }

            WriteAttrVal( ATTR_KEY_LAYER_LINK, _doc.LayerLink );
        }

        public override void ConsumeAttributes( object obj )
        {
            base.ConsumeAttributes( obj );

            DMEDocument _doc = obj as DMEDocument;
            if ( _doc == null )
            {
                return;
            }

            // A missing layer_link attribute reads as true, so a document read without it comes
            // back with LayerLink set.
            bool _layerLinkF = BooleanAttr( ATTR_KEY_LAYER_LINK, true );

            _doc.LayerLink = _layerLinkF;
        }
    }
}
