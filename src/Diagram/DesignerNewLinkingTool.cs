using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// デザイナ用新規リンク作成
    /// </summary>
    abstract class DesignerNewLinkingTool : GoToolLinkingNew
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="v"></param>
        public DesignerNewLinkingTool(GoView v)
            : base(v)
        {
        }
    }
}
