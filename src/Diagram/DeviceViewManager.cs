/*
 * Abstract manager that keeps device sheet views in ViewMap, keyed by the view's UniqueID. It
 * creates views through CreateDeviceDrawView, loads their content, and registers them with the
 * project view manager's rebirth cache so a removed device can be re-added without reloading. The
 * Reply and Get*Labels methods route sequencer responses by "sheet_uniq_id" to the matching
 * DeviceFreeConfigDrawView. Every public method catches all exceptions and returns false or null.
 * AppendDevice must have added a view before any reply for its sheet can be delivered.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;
using System.ComponentModel;
using Designer.Sequence;

namespace Designer.Diagram
{
    /****************************************************************************
    デバイス ビュー マネージャー
    　注……派生クラスを使用する前提の実装です。
    *****************************************************************************/
    abstract class DeviceViewManager : DesignerViewManager
    {
        /****************************************************************************
        × デバイス シート描画ビュー生成
        目的……デバイス シート描画ビューを生成します。
        *****************************************************************************/
        protected abstract DeviceDrawView CreateDeviceDrawView(Dictionary<string, object> key);

        /****************************************************************************
        + コンストラクタ
        目的……全フィールドに初期値を設定し、インスタンスを生成します。
        *****************************************************************************/
        public DeviceViewManager(ViewManager viewManager)
            : base(viewManager)
        { }

        /****************************************************************************
        + 初期化処理
        目的……データをクリアします。
        *****************************************************************************/
        public override bool Init( string path )
        {
            try
            {
                // The path argument is ignored; the method returns false only if clearing the map
                // throws.
                ViewMap.Clear();

                return true;
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        - デバイス シート作成済判定
        目的……指定されたシートの作成状況を返します。
        引数
        sheetUID      : シート ユーザー ID
        *****************************************************************************/
        public virtual bool IsCreateDeviceSheet(string sheetUID)
        {
            // ViewMap is keyed by sheet UniqueID, so a device UID will not match here.
            return ViewMap.ContainsKey(sheetUID);
        }

        /****************************************************************************
        + デバイスの追加
        目的……新規のデバイスをマップに追加します。
        引数
        key : キー情報
        *****************************************************************************/
        public virtual bool AppendDevice(Dictionary<string, object> key)
        {
            try
            {
                // AppendDevice has three outcomes: create and load a new view, re-add a cached
                // view without loading, or, if already mapped, make it the current sheet.
                if (key == null) return false;

                if (!key.ContainsKey("dev_uniq_id")) return false;

                bool res = true;
                string deviceUID = key["dev_uniq_id"].ToString();

                // The project cache is searched by device UID first, so a view kept after
                // RemoveDevice is reused rather than rebuilt.
                DeviceDrawView drawView = GetRebirthDeviceSheetObject(deviceUID) as DeviceDrawView;
                if (drawView == null) {

                    drawView = CreateDeviceDrawView(key);
                    // A new view with an empty UniqueID is rejected and nothing is added.
                    if (drawView != null && drawView.UniqueID != string.Empty) {
                        // An explicit config_sheet_path wins; in that branch the sheet ID and
                        // label are not restored after loading.
                        if (key.ContainsKey("config_sheet_path")) {
                            string configSheetPath = key["config_sheet_path"].ToString();
                            res = drawView.Load(configSheetPath);
                        } else {
                            DeviceDocument doc = drawView.Document as DeviceDocument;       // ドキュメント オブジェクト取得失敗の可能性あり
                            // ID and label are saved before loading and written back after a
                            // successful load, so the loaded content cannot replace them.
                            string tmpuid = doc.SheetUniqueID;
                            string tmpName = doc.SheetLabel;

                            // With no sheet data the saved working file is tried: path = working
                            // folder + "/" + UniqueID + "/Editor/" + file name; if the folder
                            // lookup fails, filePath stays "" and the default Load() runs.
                            if ( doc.GetSheetData() == "" ) {
                                string filePath = "";
                                string processWorkingPath = string.Empty;
                                if ( drawView.GetWorkingProcessFolderPath( ref processWorkingPath ) ) {
                                    filePath = processWorkingPath + "/" + drawView.UniqueID + @"/Editor/" + DNVAL.DEVICE_CONFIG_SHEET_FILENAME;
                                }
                                if ( System.IO.File.Exists( filePath ) ) {
                                    res = drawView.Load( filePath );
                                }
                                else {
                                    res = drawView.Load();
                                }
                            } else {
                                // With sheet data present, Load() is used and the shared
                                // ReadSheetData is cleared afterwards, so it is consumed by one
                                // load.
                                res = drawView.Load();
                                GlobalTemporaryInstance.instance().SheetData.ReadSheetData.Clear();
                            }
                            if ( res ) {
                                doc.SheetUniqueID = tmpuid;
                                doc.SheetLabel = tmpName;
                            }
                        }
                        if (res) {
                            // The view is mapped and cached only after loading succeeds; a failed
                            // load returns false and keeps neither.
                            ViewMap.Add(drawView.UniqueID, drawView, true);
                            ViewManager.ProjectViewManager.RegistRebirthDeviceSheetObject(drawView);
                        }
                    } else {
                        res = false;
                    }
                } else if (!ViewMap.ContainsKey(drawView.UniqueID)) {
                    // A cached but unmapped view is re-added without loading, and res stays true.
                    ViewMap.Add(drawView.UniqueID, drawView, true);
                } else {
                    List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                    // For an already mapped view, the first sheet info entry is sent to the
                    // connector as the current sheet; if none is found, res stays true.
                    if (GetSheetInfo(drawView.UniqueID, ref vals)) {
                        if (vals.Count > 0) {
                            res = Designer.Connector.ConnectorInterface.set("main_window_current_sheet", vals[0], new List<Dictionary<string, object>>());
                        }
                    }
                }
                return res;
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        + デバイスの削除
        目的……指定されたデバイスを削除します。
        引数
        key : キー情報
        *****************************************************************************/
        public virtual bool RemoveDevice(Dictionary<string, object> key)
        {
            try
            {
                // Both dev_uniq_id and dev_model are required; the first mapped view with that
                // DeviceUID is removed, and true is returned even when none matches.
                if (key == null) return false;

                if (!key.ContainsKey("dev_uniq_id") ||
                   !key.ContainsKey("dev_model")) return false;

                bool res = true;
                string deviceUID = key["dev_uniq_id"].ToString();
                string devModel = key["dev_model"].ToString();
                DeviceDrawView target = null;
                foreach (KeyValuePair<string, DesignerDrawView> kvp in ViewMap) {
                    DeviceDrawView drawView = kvp.Value as DeviceDrawView;
                    if (drawView == null) continue;

                    if (drawView.DeviceUID != deviceUID) continue;

                    target = drawView;
                    break;
                }
                if (target != null) {
                    /* 削除対象ビューをマップから解除 */
                    ViewMap.Remove(target.UniqueID);

                    // 窓付きビルディングブロックの判別
                    string devType = "Fixed";
                    // devType starts as "Fixed"; only when it is still "Fixed" after the lookup is
                    // the cache entry purged, otherwise the view stays cached for a later
                    // AppendDevice.
                    Common.DevDescReaderInstance.instance().GetDevDescForConfig( ref devType, devModel );
                    if (devType == "Fixed") {
                        List<string> wkl = new List<string>();
                        wkl.Add(target.DeviceUID);
                        ViewManager.ProjectViewManager.CleanupRebirthDeviceSheetObject(wkl);    // シートキャッシュ強制除去
                    }
                }

                return res;
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        + シート オブジェクト取得
        目的……指定されたデバイスのビューを返します。
        引数
        deviceUID : デバイス ユーザー UID
        *****************************************************************************/
        public override object GetSheetObject(string deviceUID)
        {
            try
            {
                // Looks only in the rebirth cache, not in ViewMap; returns null on a miss or an
                // exception.
                DeviceDrawView res = GetRebirthDeviceSheetObject(deviceUID) as DeviceDrawView;
                if (res != null) return res;
            }
            catch (System.Exception)
            { }

            return null;
        }

        /****************************************************************************
        + アイテムの追加応答
        目的……応答情報を使用して、アイテムの追加処理を実行します。
        引数
        key  : キー情報
        vals : 受信情報ハッシュマップ配列
        *****************************************************************************/
        public override bool ReplyAddObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Replies go only to a mapped DeviceFreeConfigDrawView; any other view type, a
                // missing key or an unknown sheet returns false, and seqno is always passed as 0.
                if (key == null) return false;

                if (!key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (!ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (drawView == null) return false;

                return drawView.ReplyAddObject((uint)0, key, vals);        // 現時点で seqno は使用なし
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        + アイテムの削除応答
        目的……応答情報を使用して、アイテムの削除処理を実行します。
        引数
        key  : キー情報
        vals : 受信情報ハッシュマップ配列
        *****************************************************************************/
        public override bool ReplyDelObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Same routing as ReplyAddObject, delivering a deletion reply.
                if (null == key) return false;

                if (false == key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (false == ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (null == drawView) return false;

                return drawView.ReplyDelObject((uint)0, key, vals);        // 現時点で seqno は使用なし
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        + アイテムの配置編集応答
        目的……応答情報を使用して、アイテムの配置編集処理を実行します。
        引数
        key  : キー情報
        vals : 受信情報ハッシュマップ配列
        *****************************************************************************/
        public virtual bool ReplyEditComponentType(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Same routing, delivering a component type edit reply to the view.
                if (null == key) return false;

                if (false == key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (false == ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (null == drawView) return false;

                return drawView.ReplyEditComponentType((uint)0, key, vals);        // 現時点で seqno は使用なし
            }
            catch (System.Exception)
            { }

            return false;
        }

        /****************************************************************************
        + アイテムの実装編集応答
        目的……応答情報を使用して、アイテムの実装編集処理を実行します。
        引数
        key  : キー情報
        vals : 受信情報ハッシュマップ配列
        *****************************************************************************/
        public virtual bool ReplyEditComponentCard(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Same routing, delivering a component card edit reply to the view.
                if (null == key) return false;

                if (false == key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (false == ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (null == drawView) return false;

                return drawView.ReplyEditComponentCard((uint)0, key, vals);        // 現時点で seqno は使用なし
            }
            catch (System.Exception)
            { }

            return false;
        }

        /// <summary>
        /// The view fills vals through ref; on any early false return vals is left as the caller
        /// passed it.
        /// </summary>
        public virtual bool GetTransmitterSelectLabels(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (null == key) return false;

                if (false == key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (false == ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (null == drawView) return false;

                return drawView.GetTransmitterSelectLabels(key, ref vals);        
            }
            catch (System.Exception)
            { }

            return false;
        }

        /// <summary>
        /// Same routing as the transmitter variant, asking the view for receiver labels.
        /// </summary>
        public virtual bool GetReceiverSelectLabels(Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                if (null == key) return false;

                if (false == key.ContainsKey("sheet_uniq_id")) return false;

                string sheetUID = key["sheet_uniq_id"].ToString();
                if (false == ViewMap.ContainsKey(sheetUID)) return false;

                DeviceFreeConfigDrawView drawView = ViewMap[sheetUID] as DeviceFreeConfigDrawView;
                if (null == drawView) return false;

                return drawView.GetReceiverSelectLabels(key, ref vals);
            }
            catch (System.Exception)
            { }

            return false;
        }
    }
}
