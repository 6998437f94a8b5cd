/*
 * Routes editing, zoom, alignment, layout, query and notification requests to per-sheet draw views
 * held in a map keyed by sheet UID. Most per-sheet methods share one shape: look the UID up,
 * return false if it is absent, forward the call to that view, and turn any exception into false,
 * null or an empty string. Broadcast methods such as IsModified, PrintArea, GetSheetInfoList,
 * Notify and Reply walk every map entry in enumeration order. Requests not tied to one sheet go to
 * the ViewManager given to the constructor. Persistence methods here are placeholders, and this
 * class only reads the map.
 */
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// ビューマネージャクラス
    /// </summary>
    abstract class DesignerViewManager
    {
        #region member variables

        /// <summary>
        /// UIDとDesignerDrawViewのマップ
        /// </summary>
        private ViewMap m_uid2View = new ViewMap();

        /// <summary>
        /// ビューマップ
        /// </summary>
        protected ViewMap ViewMap
        {
            // Returns the one map created with the field, which nothing here replaces, so whatever
            // entries a derived class puts in it are exactly what every lookup in this class sees.
            get { return this.m_uid2View; }
        }

        /// <summary>
        /// Set only by the constructor. GetSheetUID, GetSheetObjectForViewMananger,
        /// GetRebirthDeviceSheetObject, SetSelectObjectForDebugProperty, OpenDeviceSheet and
        /// SaveFreeConfigDeviceSheet all call through it; if it is null, each of them throws inside
        /// its own try block and returns its failure value instead (empty string, null, false, or
        /// nothing at all).
        /// </summary>
        private ViewManager m_viewManager = null;

        /// <summary>
        /// Exposes the manager passed at construction, so callers reach the same instance the
        /// delegating methods below use.
        /// </summary>
        public ViewManager ViewManager
        {
            get { return this.m_viewManager; }
        }

        /// <summary>
        /// The sheet type of the sheets this manager keeps; empty when it keeps no single type.
        /// </summary>
        public virtual string SheetType
        {
            get { return string.Empty; }
        }

        #endregion

        #region constractor/destractor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewManager"></param>
        public DesignerViewManager(ViewManager viewManager)
        {
            // The argument is stored without a null check; a null manager only shows up later, as
            // failure results from the methods that call through it.
            this.m_viewManager = viewManager;
        }

        #endregion

        #region DesignerViewManagerインタフェース

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual bool Init(string path)
        {
            // Reports success for any path, null included, without reading it; only an override
            // gives this a different result.
            return true;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public virtual bool Save(bool isClearModify)
        {
            // Reports success without writing anything and without clearing any view's modified
            // state, whatever isClearModify says.
            return true;
        }
        /// <summary>
        /// Same as the overload above; the path is ignored as well.
        /// </summary>
        public virtual bool Save(string path, bool isClearModify)
        {
            return true;
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool Load(List<Dictionary<string, object>> vals)
        {
            // Accepts any list, null or empty included, and reports success without loading
            // anything from it.
            return true;
        }
        /// <summary>
        /// Path overload with the same behaviour: nothing is read and true is returned.
        /// </summary>
        public virtual bool Load(string path)
        {
            return true;
        }

        /// <summary>
        /// 更新判定を取得
        /// </summary>
        /// <returns></returns>
        public virtual bool IsModified()
        {
            // Stops at the first view whose IsModified is true, so with three sheets where the
            // second one is modified, the third is never asked. An empty map gives false.
            try
            {
                foreach (var drawView in ViewMap)
                {
                    // Null entries are skipped so a later modified sheet is still found.
                    if (drawView.Value == null) continue;
                    if (drawView.Value.IsModified())
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure while checking is reported as unmodified.
                return false;
            }
        }

        /// <summary>
        /// シートが存在しているかを取得
        /// </summary>
        /// <param name="sheetUID">シート一意のID</param>
        /// <returns></returns>
        public bool ExistSheet(string sheetUID)
        {
            try
            {
                // False covers both an absent sheet and a lookup that threw, so a caller cannot
                // tell those two cases apart from the result.
                return ViewMap.ContainsKey(sheetUID);
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ツールバーのステータスを更新
        /// </summary>
        /// <param name="sheetUID">アクティブシートのUID</param>
        public bool UpdateToolBarStatus(string sheetUID)
        {
            try
            {
                // This is the pattern most per-sheet commands share: an unknown UID returns false
                // before any view is touched. True means only that the view was found and its call
                // returned without throwing, not that anything changed.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ViewMap[sheetUID].UpdateToolBarStatus();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクト追加通知
        /// </summary>
        /// <param name="dobj"></param>
        public bool AddedObject(string sheetUID, IDesignerObject dobj)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Hands the added object on to that sheet's view; this manager keeps no record of
                // it itself.
                ViewMap[sheetUID].AddedObject(dobj);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクト削除通知
        /// </summary>
        /// <param name="dobj"></param>
        public bool DeletedObject(string sheetUID, IDesignerObject dobj)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Mirror of AddedObject for removals; the object goes to the view unchanged.
                ViewMap[sheetUID].DeletedObject(dobj);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 印刷
        /// </summary>
        public bool Print(string sheetUID)
        {
            try
            {
                // The view is used through its GoView base here. Print's own outcome is not
                // inspected, so the result only says whether the sheet existed and the call did
                // not throw.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).Print();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// アンドウ（操作を元に戻す）
        /// </summary>
        public bool Undo(string sheetUID)
        {
            try
            {
                // Undo goes through the GoView base, and no outcome of the call is inspected, so
                // true comes back whether or not anything was actually undone.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).Undo();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// リドゥ（操作をやり直す）
        /// </summary>
        public bool Redo(string sheetUID)
        {
            try
            {
                // Same shape as Undo for the redo direction; an empty redo history still yields
                // true as long as nothing throws.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).Redo();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Cut（切り取り）
        /// </summary>
        public bool Cut(string sheetUID)
        {
            try
            {
                // EditCut acts on the view's current selection; with nothing selected, the method
                // still returns true when the call does not throw.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).EditCut();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Copy（コピー）
        /// </summary>
        public bool Copy(string sheetUID)
        {
            try
            {
                // The source sheet is chosen only by the UID, not by which sheet has focus, so a
                // caller must pass the sheet whose selection it wants copied.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).EditCopy();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Paste
        /// </summary>
        public bool Paste(string sheetUID)
        {
            try
            {
                // Pastes into the sheet named by the UID, even if another sheet currently has
                // focus.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).EditPaste();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Paste parameters
        /// </summary>
        public bool PasteParameters(string sheetUID)
        {
            try
            {
                // Casts to DesignerDrawView to reach a paste variant the GoView base does not
                // offer; as with the other edit commands, true reflects only a call that did not
                // throw.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditPasteParameters();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Paste to user defined group
        /// </summary>
        public bool PasteToUserDefinedGroup(string sheetUID)
        {
            try
            {
                // Which group receives the pasted objects is decided entirely inside the view;
                // this method only picks the sheet.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditPasteToGroup();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        public bool Delete(string sheetUID)
        {
            try
            {
                // EditDelete removes the view's current selection; no list of removed objects is
                // returned here.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((GoView)ViewMap[sheetUID]).EditDelete();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 複製
        /// </summary>
        public bool Duplicate(string sheetUID)
        {
            try
            {
                // Duplication is done by the view's own EditDuplicate, reached through the
                // DesignerDrawView cast.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditDuplicate();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// グループ化
        /// </summary>
        public bool CreateUserDefinedGroup(string sheetUID)
        {
            try
            {
                // Grouping uses the view's EditCreateGroup, which works on whatever is selected in
                // that sheet.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditCreateGroup();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// グループ化解除
        /// </summary>
        public bool UnpackUserDefinedGroup(string sheetUID)
        {
            try
            {
                // The inverse of CreateUserDefinedGroup, again reached through the
                // DesignerDrawView cast.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditUnpackGroup();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ズームイン
        /// </summary>
        public bool ZoomIn(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // How far one step zooms is decided inside the view; only the named sheet's view
                // is called.
                ViewMap[sheetUID].ZoomIn();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ズームアウト
        /// </summary>
        public bool ZoomOut(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Counterpart of ZoomIn, with the same lookup and result rules.
                ViewMap[sheetUID].ZoomOut();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ズームリセット
        /// </summary>
        public bool ZoomNormal(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Resets only the named sheet's view, leaving every other sheet as it is.
                ViewMap[sheetUID].ZoomNormal();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ズームフィット
        /// </summary>
        public bool ZoomToFit(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Fitting is computed by the view from its own contents; this method adds nothing
                // beyond the lookup.
                ViewMap[sheetUID].ZoomToFit();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ズーム入力
        /// </summary>
        public bool Zoom(string sheetUID, Dictionary<string, object> key)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // The key dictionary goes to the view unchanged; which entries carry the zoom
                // value is left to the view's Zoom.
                ViewMap[sheetUID].Zoom(key);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 印刷範囲の表示更新
        /// </summary>
        public bool PrintArea()
        {
            try
            {
                // Each view's UpdateSheet is called in turn; an exception from any one of them
                // ends the loop and returns false, and views updated before it keep their update.
                foreach (var drawView in ViewMap)
                {
                    drawView.Value.UpdateSheet();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 左端
        /// </summary>
        public bool AlignLeftSides(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Unlike the edit commands above, alignment returns the view's own result. The
                // null argument is passed as is, and its meaning is left to the view's
                // AlignLeftSides.
                return ViewMap[sheetUID].AlignLeftSides(null);
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 水平中央
        /// </summary>
        public bool AlignHorizontalCenters(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pattern as AlignLeftSides: null argument, view's result returned.
                return ViewMap[sheetUID].AlignHorizontalCenters(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 右端
        /// </summary>
        public bool AlignRightSides(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pattern as AlignLeftSides for the right edges.
                return ViewMap[sheetUID].AlignRightSides(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 上端
        /// </summary>
        public bool AlignTops(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pattern as AlignLeftSides for the top edges.
                return ViewMap[sheetUID].AlignTops(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 垂直中央
        /// </summary>
        public bool AlignVerticalCenters(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pattern as AlignLeftSides for vertical centres.
                return ViewMap[sheetUID].AlignVerticalCenters(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 下端
        /// </summary>
        public bool AlignBottoms(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pattern as AlignLeftSides for the bottom edges.
                return ViewMap[sheetUID].AlignBottoms(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 水平方向の距離を同じにする
        /// </summary>
        public bool DistributeHorizontally(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Spacing is computed by the view; its bool result comes straight back to the
                // caller.
                return ViewMap[sheetUID].DistributeHorizontally(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 垂直方向の距離を同じにする
        /// </summary>
        public bool DistributeVertically(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Vertical counterpart of DistributeHorizontally.
                return ViewMap[sheetUID].DistributeVertically(null);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 高さを同じにする
        /// </summary>
        public bool SameHeights(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Takes no argument, unlike the align calls; the view's result is returned.
                return ViewMap[sheetUID].SameHeights();
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 幅を同じにする
        /// </summary>
        public bool SameWidths(string sheetUID)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Width counterpart of SameHeights.
                return ViewMap[sheetUID].SameWidths();
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ワイヤーをまとめる
        /// </summary>
        public bool BundleWires(string sheetUID)
        {
            try
            {
                // Bundling is done by the view's EditBundleWires through the DesignerDrawView
                // cast; true means only that the call did not throw.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditBundleWires();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ワイヤーを分解する
        /// </summary>
        public bool UnbundleWires(string sheetUID)
        {
            try
            {
                // Inverse of BundleWires, with the same result rule.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((DesignerDrawView)ViewMap[sheetUID]).EditUnbundleWires();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクト情報を設定
        /// </summary>
        /// <param name="val"></param>
        public bool SetObjectInfo(string sheetUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // cmd, key and vals are forwarded untouched and the view's bool is returned; only
                // the unknown-UID and exception cases are decided here.
                return ViewMap[sheetUID].SetObjectInfo(cmd, key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクトの追加
        /// </summary>
        public bool AddObject(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Object creation and its result are entirely the view's; this layer adds only the
                // sheet lookup.
                return ViewMap[sheetUID].AddObject(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクトの削除
        /// </summary>
        public bool DelObject(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Same pass-through shape as AddObject, for deletion.
                return ViewMap[sheetUID].DelObject(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 選択オブジェクトの設定
        /// </summary>
        public bool SelectObject(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Which objects get selected is read by the view from key and vals.
                return ViewMap[sheetUID].SelectObject(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 全選択
        /// </summary>
        public bool SelectAll(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // The arguments are forwarded as is, even though the operation covers the whole
                // sheet.
                return ViewMap[sheetUID].SelectAll(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// カレントシートの設定
        /// </summary>
        public bool SetCurrentSheet(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // key and vals are not used. The view is focused through its Control base, and
                // Focus's own bool is not checked, so true means only that the sheet exists and no
                // exception occurred.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ((Control)ViewMap[sheetUID]).Focus();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 前面に移動
        /// </summary>
        public bool SetBringToFront(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // key and vals are not used; the view's EditBringToFront is called, and true is
                // returned whenever it does not throw.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ViewMap[sheetUID].EditBringToFront();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 後面に移動
        /// </summary>
        public bool SetSendToBack(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Same as SetBringToFront, in the other direction.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                ViewMap[sheetUID].EditSendToBack();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// レイアウト状態の保存
        /// </summary>
        public bool SetSaveStyle(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // The view's SaveStyle result is returned; what gets stored is decided by the
                // view.
                return ViewMap[sheetUID].SaveStyle(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// レイアウト状態の復帰
        /// </summary>
        public bool SetLoadStyle(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                // Counterpart of SetSaveStyle; the view's LoadStyle result is returned.
                return ViewMap[sheetUID].LoadStyle(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シート情報の取得
        /// </summary>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool GetSheetInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // sheet_uniq_id is required. Its value becomes the UID through ToString, so a
                // number 42 becomes "42" and must match a map key exactly; a null value throws
                // inside the try and gives false.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                // vals is replaced, not appended to: on success the caller's list becomes a new
                // one-item list holding the view's notify info, and on any false return it keeps
                // whatever it held before.
                if (drawView == null) return false;

                //シート情報の取得
                vals = new List<Dictionary<string, object>>() { drawView.GetNotifyInfo() };
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Same as the key-based overload but with the UID given directly, so no sheet_uniq_id
        /// lookup or ToString conversion happens.
        /// </summary>
        public virtual bool GetSheetInfo(string sheetUID, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //ドローンビューの取得
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //シート情報の取得
                vals = new List<Dictionary<string, object>>() { drawView.GetNotifyInfo() };
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Appends to the caller's list rather than replacing it, one entry per non-null view in
        /// enumeration order, and key is not read. vals must already exist: with a null list and an
        /// empty map the result is still true, but with any non-null view the first Add throws and
        /// false comes back. Entries added before an exception stay in the list.
        /// </summary>
        public virtual bool GetSheetInfoList(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //シート毎にシート情報を取得する
                foreach (var drawView in ViewMap)
                {
                    var val = drawView.Value;
                    if (val == null) continue;
                    //シート情報の取得
                    vals.Add(val.GetNotifyInfo());
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シートのモードを設定
        /// </summary>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool SetSheetMode(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // The view decides which mode to apply from key and vals and returns its own
                // result.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetMode(key, vals);
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 背景画像の設定
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetImage(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Image details travel in key and vals to the view; the result is the view's.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetImage(key, vals);
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シートの背景色を設定する
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetColor(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Colour values are read by the view; this method only routes the call.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetColor(key, vals);
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シートのタグを設定する
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetLabel(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {

            try
            {
                // Same routing pattern; the label content comes from key and vals.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetLabel(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シートのレイヤを設定する
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetLayer(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {

            try
            {
                // Same routing pattern; layer settings are interpreted by the view.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetLayer(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// レイヤの下切り替えを行います。
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetLayerSwitchDown(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Routes the downward layer switch to the view and returns its result.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetLayerSwitchDown(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// レイヤの上切り替えを行います。
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="val">辞書値</param>
        public virtual bool SetSheetLayerSwitchUp(string sheetUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {

            try
            {
                // Upward counterpart of SetSheetLayerSwitchDown.
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                return ViewMap[sheetUID].SetSheetLayerSwitchUp(key, vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクト情報を取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual bool GetObjectInfo(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same sheet_uniq_id rules as GetSheetInfo. The whole key, sheet_uniq_id included,
                // goes on to the view's GetObjectInfo, so both the result and the contents of vals
                // come from there.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //オブジェクト情報の取得
                return drawView.GetObjectInfo(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public virtual bool GetObjectInfoList(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // List variant with the same key checks; filling vals is left to the view.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //オブジェクト情報の取得
                return drawView.GetObjectInfoList(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 指定オブジェクトが含まれているシートを取得
        /// </summary>
        public virtual DesignerDrawView GetViewContainObject(string objUID)
        {
            try
            {
                // Only the empty string is rejected here; a null objUID passes this check and goes
                // to each view's IsExistObject.
                if (objUID == string.Empty) return null;
                foreach (var val in ViewMap)
                {
                    var drawView = val.Value;
                    if (drawView == null) continue;
                    // The first view in enumeration order that reports the object wins, and no
                    // sheet after it is checked.
                    if (drawView.IsExistObject(objUID)) return drawView;
                }
            }
            catch(Exception ex)
            {
            }
            // Reached when no view matched and also after a swallowed exception, so a null result
            // does not tell those cases apart.
            return null;
        }

        /// <summary>
        /// 機器UIDからシートUIDを取得
        /// </summary>
        public virtual string GetSheetUID(string uniqueID)
        {
            try
            {
                // Resolved by the view manager, not by this map. Any exception gives an empty
                // string, the same value a caller would see for "not found" if the manager returns
                // one.
                return ViewManager.GetSheetUID(uniqueID);
            }
            catch(Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// オブジェクトの接続情報を取得(リンクポート情報)
        /// </summary>
        public virtual bool GetObjectPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same sheet_uniq_id rules as GetObjectInfo; port data is filled into vals by the
                // view.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                return drawView.GetObjectPorts(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクトの接続情報を取得(リンク情報)
        /// </summary>
        /// <param name="key">辞書キー配列</param>
        /// <param name="vals">辞書値</param>
        public virtual bool GetObjectLinks(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; link data comes from the view's GetObjectLinks.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                return drawView.GetObjectLinks(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクトの接続情報を取得(シグナルポート情報)
        /// </summary>
        public virtual bool GetObjectSignalPorts(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; signal port data comes from the view.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //オブジェクト情報の取得
                return drawView.GetObjectSignalPorts(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// スケール値を取得
        /// </summary>
        public virtual bool GetZoom(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; the current scale is written into vals by the view's GetZoom.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //スケール値の取得
                return drawView.GetZoom(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// データ設定対象オブジェクト情報の取得
        /// </summary>
        public virtual bool GetSelectObject(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; the view decides which objects count as the data-setting target.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //オブジェクト情報の取得
                return drawView.GetSelectObject(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// ファンクション実行可否
        /// </summary>
        public virtual bool GetFuncEnable(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; enablement flags are produced by the view.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //ファンクション実行可否の取得
                return drawView.GetFuncEnable(key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// シート毎、指定のコンテキスト実行可否
        /// </summary>
        public virtual bool GetEnable(string cmd, Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                //引数のチェック
                if (key == null) return false;
                // Same checks; cmd is passed through so the view can answer for one specific
                // command.
                if (key.ContainsKey("sheet_uniq_id") == false) return false;

                //ドローンビューの取得
                var sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;
                var drawView = ViewMap[sheetUID];
                if (drawView == null) return false;

                //実行可否の取得
                return drawView.GetEnable(cmd, key, ref vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクト追加通知応答
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool ReplyAddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Returns false without reading key or vals; only an override changes the result.
            return false;
        }

        /// <summary>
        ///オブジェクト削除通知応答
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool ReplyDelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Same as ReplyAddObject: false, arguments unread.
            return false;
        }

        /// <summary>
        /// ワイヤーリンク更新
        /// </summary>
        public virtual void OnLinkChanged(string sheetUID)
        {
            // There is no try block here, unlike the other per-sheet methods, so an exception from
            // the view reaches the caller. An unknown UID returns quietly.
            if (!ViewMap.ContainsKey(sheetUID)) return;
            ViewMap[sheetUID].OnLinkChanged();
        }

        /// <summary>
        /// 変更通知
        /// </summary>
        /// <param name="command"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool Notify(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            // Both key and vals must be non-null, although the views receive them unchanged; if
            // either is null, no view is notified at all.
            try
            {
                //引数のチェック
                if (key == null || vals == null)
                {
                    return false;
                }

                //シート毎に変更を通知する
                foreach (var drawView in ViewMap)
                {
                    var val = drawView.Value;
                    if (val == null) continue;
                    // Each view's own result is not used, so true means every non-null view was
                    // called without throwing. An exception from one view stops the views after it
                    // from being notified.
                    val.Notify(command, key, vals);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 応答通知
        /// </summary>
        /// <param name="command"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public virtual bool Reply(string reqUID, string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals,
            uint reqResult, int progress, string msg)
        {
            // The same null rule as Notify applies to key and vals; reqResult, progress and msg
            // are not checked.
            try
            {
                //引数のチェック
                if (key == null || vals == null)
                {
                    return false;
                }

                //シート毎に応答を通知する
                foreach (var drawView in ViewMap)
                {
                    var val = drawView.Value;
                    if (val == null) continue;
                    // Every non-null view receives the reply, not only one chosen by reqUID;
                    // matching the reply to its request is left to each view.
                    val.Reply(reqUID, command, key, vals, reqResult, progress, msg);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// スプリットビューコンポーネントのUIビュー生成
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public virtual object GetSheetObjectForViewMananger(string uid)
        {
            try
            {
                // Delegates to the view manager rather than searching this map, and turns any
                // exception into null.
                return ViewManager.GetSheetObject(uid);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 再生産の定義バインディング(スプリットビューコンポーネントのUIビュー)取得
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public virtual object GetRebirthDeviceSheetObject(string uid)
        {
            try
            {
                // Goes two levels deep through the view manager; if ProjectViewManager is null,
                // the exception is caught and null is returned.
                return ViewManager.ProjectViewManager.GetRebirthDeviceSheetObject(uid);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// ドキュメントツリーのノードからドローンビューを取得
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public virtual object GetSheetObject(string uid)
        {
            try
            {
                object obj = null;
                // Walks every entry and returns the value of the first one whose key equals uid,
                // or null when none does. A null entry stored under a matching key also gives
                // null.
                foreach (var val in ViewMap)
                {
                    if (val.Key != uid) continue;
                    obj = val.Value;
                    break;
                }
                return obj;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// デバッグウィンドウにてオブジェクトが選択された事を設定する
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        public void SetSelectObjectForDebugProperty(object obj)
        {
            try
            {
                // Exceptions from the view manager are swallowed, so the caller gets no signal
                // that the selection was not passed on.
                ViewManager.SetSelectObjectForDebugProperty(obj);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// シート或いは機器ロード通知
        /// </summary>
        public virtual bool OpenDeviceSheet(List<Dictionary<string, object>> vals)
        {
            try
            {
                // Forwarded to ViewManager.AddDeviceSheet; this manager's own map is not touched
                // here.
                return ViewManager.AddDeviceSheet(vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 自由記載プロパティのセーブ
        /// </summary>
        public virtual bool SaveFreeConfigDeviceSheet(List<Dictionary<string, object>> vals)
        {
            try
            {
                // Forwarded to the view manager; any exception becomes false.
                return ViewManager.SaveFreeConfigDeviceSheet(vals);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// アンドゥ・リドゥでの値を更新する
        /// </summary>
        /// <param name="sheetUID">シートのUID</param>
        /// <param name="e">オブジェクトの変更イベント</param>
        /// <param name="undo">undo:true</param>
        public void UndoRedoChangeValue(string sheetUID, GoChangedEventArgs e, bool undo)
        {
            try
            {
                // An unknown UID returns without effect and exceptions are swallowed, so the
                // caller gets no signal in either case.
                if (!ViewMap.ContainsKey(sheetUID)) return;
                ViewMap[sheetUID].UndoRedoChangeValue(e, undo);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region helper

        /// <summary>
        /// Finds the view for a key by sheet UID or device UID. Unlike the public methods, it has
        /// no try block.
        /// </summary>
        protected virtual DesignerDrawView FindView(Dictionary<string, object> key)
        {
            if (key == null) return null;
            string uid = "";
            //ドローンビューを探す
            if (key.ContainsKey("sheet_uniq_id"))
            {
                // sheet_uniq_id takes precedence: a key holding sheet_uniq_id "S1" and dev_uniq_id
                // "D1" looks up "S1" only, and "D1" is never tried even when "S1" is missing.
                uid = key["sheet_uniq_id"].ToString();
            }
            else if (key.ContainsKey("dev_uniq_id"))
            {
                // A device UID is looked up in the same map as sheet UIDs, so it finds a view only
                // if an entry is stored under that device UID.
                uid = key["dev_uniq_id"].ToString();
            }
            else
            {
                return null;
            }

            // A null value under the chosen key throws from ToString out to the caller; a UID not
            // in the map gives null.
            if (!ViewMap.ContainsKey(uid)) return null;
            return ViewMap[uid];
        }

        #endregion
    }
}
