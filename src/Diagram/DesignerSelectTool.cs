/*
 * Selecting tool that performs the base selection and then, when the view is a DesignerDrawView,
 * calls its parameterless SelectObject; other views get only the base behavior.
 */
using Northwoods.Go;
using System.Windows.Forms;
using Northwoods.Go.Draw;
namespace Designer.Diagram {
    //! 選択ツール
    class DesignerSelectTool : GoToolSelecting {
        /*! コンストラクタ */
        public DesignerSelectTool(GoView view) : base(view) {
            
        }

        /*! 選択した時の動作 */
        public override void DoSelect(GoInputEventArgs evt) {
            base.DoSelect(evt);

            DesignerDrawView drawView = View as DesignerDrawView;
            if(drawView != null) {
                drawView.SelectObject();
            }
        }
    }
}
