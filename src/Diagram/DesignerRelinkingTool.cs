/*
 * Keeps the library's failed-relink handling and afterwards calls the DesignerDrawView's
 * SelectObject when the view is left with nothing selected.
 */
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// デザイナ用リンク繋ぎ変え
    /// </summary>
    class DesignerRelinkingTool : GoToolRelinking
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="v"></param>
        public DesignerRelinkingTool(GoView v)
            : base(v)
        {
        }

        /// <summary>
        /// リンク繋ぎ変えを失敗したメソッド
        /// </summary>
        /// <param name="oldlink"></param>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        public override void DoNoRelink(IGoLink oldlink, IGoPort fromPort, IGoPort toPort)
        {
 	        base.DoNoRelink(oldlink, fromPort, toPort);

            // Checked after the base call has run, so SelectObject is used only when the selection
            // is empty at that point.
            if (View.Selection.Count <= 0)
            {
                DesignerDrawView designerView = View as DesignerDrawView;
                if(designerView!=null)
                {
                    designerView.SelectObject();
                }
            }
        }
    }
}
