/*
 * Context menu for a diagram view. It remembers the GoView it belongs to, applies the default
 * label font, and sizes item icons through the scaling converter. FindView recovers that view from
 * any item, even one nested in a submenu.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Designer.Common;
using Northwoods.Go;

namespace Designer.UI
{
    /// <summary>
    /// コントロールの右クリックコンテキストで表示させるメニュー
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class DesignerContextMenu : ContextMenuStrip
    {
        // view
        private GoView m_view;

        // ビュー取得
        public GoView View { get { return m_view; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DesignerContextMenu(GoView view)
            : base()
        {
            m_view = view;
            Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;
            ImageScalingSize = ScalingConverterInstance.instance().calculateSizeByScale(DNVAL.CONTEXT_ICON_SIZE);
        }

        /// <summary>
        /// 指定メニューのビューを取得
        /// </summary>
        /// <remarks>動的生成されたメニューのOwnerを辿って取得する</remarks>
        public static GoView FindView(ToolStripItem menuItem)
        {
            if (menuItem == null) return null;

            DesignerContextMenu menu = null;
            // Climbs from an item to its parent item, since a submenu item's Owner is its
            // dropdown. The loop stops at the first ancestor whose Owner is this menu type, and
            // null is returned when there is none.
            for (; menuItem != null; menuItem = menuItem.OwnerItem)
            {
                if (menuItem.Owner is DesignerContextMenu)
                {
                    menu = menuItem.Owner as DesignerContextMenu;
                    break;
                }
            }

            if (menu == null) return null;
            return menu.View;
        }
    }
}
