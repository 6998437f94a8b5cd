/*
 * Runs the multi-link tool only when the view allows linking. The check comes before
 * base.CanStart, so a refused start leaves the selection untouched.
 */
using Northwoods.Go;

namespace Designer.Diagram
{
    class DeviceFixedConfigMultiLinkTool : DesignerMultiLinkTool
    {
        #region constructor
        public DeviceFixedConfigMultiLinkTool(GoView v)
            : base(v)
        {

        }
        #endregion
        #region method

        public override bool CanStart()
        {
            if (View.CanLinkObjects() == false)
            {
                return false;
            }

            return base.CanStart();
        }

        #endregion
    }
}
