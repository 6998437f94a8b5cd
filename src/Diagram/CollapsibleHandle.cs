/*
 * A plus/minus collapse handle with a thin black outline and white fill, sized from
 * DEFAULT_MIN_SIZE, that ignores double-clicks.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Diagram
{
    [Serializable]
    public class CollapsibleHandle : GoCollapsibleHandle
    {
        #region public method
        // Constructor
		public CollapsibleHandle() :
			base()
		{
			this.Size = DEFAULT_MIN_SIZE;
			this.PenWidth = 1.0f;
			this.Style = GoCollapsibleHandleStyle.PlusMinus;
			this.PenColor = Color.Black;
			this.BrushColor = Color.White;
		}

        /// <summary>
        /// Returns true without calling the base, so a double-click on the handle runs no base
        /// behaviour.
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            return true;
        }
        #endregion

        #region field
        /// <summary>
        /// A mutable static read by the constructor, so changing it affects only handles created
        /// afterwards.
        /// </summary>
        public static SizeF DEFAULT_MIN_SIZE = DNVAL.SHEET_GRID_SIZE;
        #endregion
    }
}
