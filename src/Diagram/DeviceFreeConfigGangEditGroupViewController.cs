/*
 * Base controller for gang edit groups. It holds the DeviceFreeConfigDrawView it was created with
 * and exposes it through View. Every hook is virtual and does nothing by default. The Notify
 * methods and GetGangEditGroupList return true without using their arguments, so a subclass must
 * override whichever hooks it needs.
 */
using System;
using System.Collections.Generic;

namespace Designer.Diagram
{
    /// <summary>
    /// ギャングエディットグループビューのコントローラ基底クラス
    /// </summary>
    internal class DeviceFreeConfigGangEditGroupViewController
    {
        /// <summary>
        /// ダイアグラム
        /// </summary>
        private DeviceFreeConfigDrawView m_view;

        /// <summary>
        /// ダイアグラム
        /// </summary>
        public DeviceFreeConfigDrawView View
        {
            get { return m_view; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceFreeConfigGangEditGroupViewController(DeviceFreeConfigDrawView view)
        {
            // The view is stored as given, with no null check.
            m_view = view;
        }

        /// <summary>
        /// 新規ギャングエディットグループOn
        /// </summary>
        public virtual void OnClickAddNewGangEditGroup(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ギャングエディットグループにパーツ追加Off
        /// </summary>
        public virtual void OnClickAddToGangEditGroup(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// From->To通知
        /// </summary>
        public virtual bool NotifyAddGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Reports success by default, so callers see the add as accepted unless a subclass
            // overrides this.
            return true;
        }

        /// <summary>
        /// From->To通知
        /// </summary>
        public virtual bool NotifyDelGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return true;
        }

        /// <summary>
        /// ツールバーギャングエディットグループ切り替え状態通知
        /// </summary>
        public virtual void OnToolBarGangEditGroupActive(bool check)
        {
        }
        
        /// <summary>
        /// From->To通知
        /// </summary>
        public virtual bool NotifySetGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return true;
        }

        /// <summary>
        /// From->To通知
        /// </summary>
        public virtual bool NotifySetCurrentGangEditGroup(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            return true;
        }

        /// <summary>
        /// ギャングエディットグループリスト取得
        /// </summary>
        public virtual bool GetGangEditGroupList(ref List<Dictionary<string, object>> gangEditGroupInfoList)
        {
            // Leaves the passed list unchanged while still returning true.
            return true;
        }
    }
}
