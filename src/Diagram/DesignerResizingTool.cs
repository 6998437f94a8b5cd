/*
 * Extends the drawing resize tool with follow-up work once a resize gesture finishes. For a link
 * it switches automatic routing to manual, and for a text node it forces the text to be redrawn.
 * Both steps run only in the Finish state, after the base resize has been applied. Which step runs
 * depends on the type of the resized object's parent.
 */
using System.Collections.Generic;

using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Designer.Diagram
{
    internal class DesignerResizingTool : GoDrawToolResizing
    {
        public DesignerResizingTool( DesignerDrawView view )
            : base( view )
        { 
        }

        public override void DoResizing( GoInputState evttype )
        {
            base.DoResizing( evttype );
            if( evttype == GoInputState.Finish )
            {
                if( CurrentObject.Parent is DesignerLink )
                {
                    LinkResizeChanged();
                }
                else if ( CurrentObject.Parent is TextNode )
                {
                    TextResizeChanged();
                }
            }
        }

        // LINKリサイズ
        private bool LinkResizeChanged()
        {
            DesignerLink _link = CurrentObject.Parent as DesignerLink;
            if( _link == null )
            {
                return false;
            }

            // ドラッグ領域が大きい場合のみ、
            // リサイズされた状態とみなしroutingをmanualに設定する
            if( !IsBeyondDragSize() )
            {
                return false;
            }

            // Only an automatically routed link is changed. A link that is already manual keeps
            // its routing, and the method still returns true.
            if( _link.LinkRouting == LinkRouting.Automatic )
            {
                // Both property changes are made inside one document transaction named link
                // resizing, so they are recorded together.
                View.Document.StartTransaction();
                {
                    // リンクルーティングをautomaticからmanualに・・・
                    Dictionary<string, object> _key = new Dictionary<string, object>();
                    // One dictionary holds both new values, and the same one-element list is
                    // handed to each setter.
                    _key.Add( "link_routing", LinkRouting.Manual );
                    _key.Add( "link_auto_block_avoidance", false );
                    List<Dictionary<string, object>> _vals = new List<Dictionary<string, object>>();
                    _vals.Add( _key );
                    // ※保存しない要素のため直接変更
                    _link.SetLinkAutoBlockAvoidance( _vals, true );
                    _link.SetLinkRouting( _vals, true );
                }
                View.Document.FinishTransaction( "link resizing" );
            }

            return true;
        }

        // TEXTサイズ
        private bool TextResizeChanged()
        {
            TextNode _node = CurrentObject.Parent as TextNode;
            if ( _node == null )
            {
                return false;
            }

            string _text = _node.Text;
            // Blanking the text and refreshing the view before restoring the original string makes
            // the node lay out its text again for its new bounds.
            _node.Text = "";
            View.UpdateView();
            _node.Text =  _text;

            return true;
        }
    }
}
