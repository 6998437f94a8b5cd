/*
 * Extends the designer select tool for DME views. After the normal click selection, if the view's
 * probe view controller is visible, the controller is also told which designer object lies under
 * the mouse cursor.
 */
using Northwoods.Go;

namespace Designer.Diagram
{ 
    internal class DMESelectTool : DesignerSelectTool
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view"></param>
        public DMESelectTool( GoView view )
            : base( view )
        {
        }

        /// <summary>
        /// オブジェクトやテキストを選択する。
        /// </summary>
        /// <param name="evt"></param>
        public override void DoSelect( GoInputEventArgs evt )
        {
            // マウスクリック
            // 指定した場所にオブジェクトがあれば、そのオブジェクトを取得できる。
            // （指定した位置にある最前面オブジェクト取得）
            base.DoSelect( evt );

            DMEDrawView _drawview = base.View as DMEDrawView;
            if ( _drawview != null && _drawview.ProbeViewController != null && _drawview.ProbeViewController.Visible )
            {
                // This uses the cursor's current screen position rather than the event's. It is
                // converted to view client coordinates and then to document coordinates before the
                // object is picked.
                System.Drawing.Point pnt = _drawview.PointToClient( System.Windows.Forms.Cursor.Position );
                GoObject _port = _drawview.PickObjectDesignerObject( _drawview.ConvertViewToDoc( pnt ), false );
                _drawview.ProbeViewController.SelectPort( _port );
            }
        }
    }
}
