/*
 * Map from sheet UID to DesignerDrawView whose Add, Remove and Clear also send sheet-added or
 * sheet-deleted notifications through ConnectorInterface, returning false instead of throwing.
 * Because Dictionary's members are not virtual, these versions run only when called through a
 * ViewMap-typed reference.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;

namespace Designer.Diagram {
    //! ビューのマップクラス
    class ViewMap : Dictionary<string, DesignerDrawView> {
        /*! シートを通知する */
        public bool Add(string uid, DesignerDrawView view, bool isCurrentSheet = false) {
            try {
                // An empty UID or a null view is refused; a null UID makes ContainsKey throw,
                // which is caught and returns false.
                if(uid == string.Empty || view == null) {
                    return false;
                }
                if (this.ContainsKey(uid)) {
                    return false;
                }
                // シートリストに追加
                base.Add(uid, view);
                // The view's notify info gets a "visible" entry set from isCurrentSheet before the
                // add notification is sent.
                List<Dictionary<string, object>> sheets = new List<Dictionary<string, object>>() { view.GetNotifyInfo() };
                foreach (Dictionary<string, object> sheet in sheets) {
                    sheet.Add("visible", isCurrentSheet);
                }
                // DSエンジンに伝達する
                Connector.ConnectorInterface.notify("designer_notify_add_sheet", new Dictionary<string, object>(), sheets);
                // The entry is stored before notifying, so if notify throws, false is returned
                // while the view stays in the map.
                return true;
            } catch (Exception ex) {
                return false;
            }
        }
        /// <summary>
        /// シート情報通知
        /// <para>シート情報をクリアする</para>
        /// </summary>
        public bool Remove(string uid) {
            try {
                if (uid == null) {
                    return false;
                }
                if(ContainsKey(uid) == false) {
                    return false;
                }
                DesignerDrawView view = this[uid];
                // A key mapped to a null view is left in place and reported as false.
                if(view == null) {
                    return false;
                }
                if (base.Remove(uid)){
                    // DSエンジンに伝達する
                    List<Dictionary<string, object>> sheets = new List<Dictionary<string, object>>() { view.GetNotifyInfo() };
                    Connector.ConnectorInterface.notify("designer_notify_del_sheet", new Dictionary<string, object>(), sheets);
                }
                // The delete notification is sent only after base.Remove succeeds.
                return true;
            } catch (Exception ex) {
                return false;
            }
        }

        /*! すべてのシートを通知する */
        public bool Clear() {
            try {
                foreach (KeyValuePair<string, DesignerDrawView> pair in this) {
                    // Null entries send no notification but are still removed by the clear that
                    // follows.
                    if(pair.Value == null) {
                        continue;
                    }
                    // Each view is looked up again by its own UniqueID, so keys are expected to
                    // equal UniqueID; if one differs, the indexer throws, false is returned and
                    // nothing is cleared.
                    string uid = pair.Value.UniqueID;
                    // DSエンジンに伝達する
                    List<Dictionary<string, object>> sheets = new List<Dictionary<string, object>>() { this[uid].GetNotifyInfo() };
                    Connector.ConnectorInterface.notify("designer_notify_del_sheet", new Dictionary<string, object>(), sheets);
                }
                // シートリストすべて消去
                base.Clear();
                return true;
            } catch (Exception ex) {
                return false;
            }
        }
    }
}
