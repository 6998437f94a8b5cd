/*
 * Lets the user drag database objects from a list onto a device free-config diagram and add them.
 * The constructor copies the key list and checks it against the view. It then asks the view for
 * placement info for each key and builds faded preview nodes for the component keys, storing each
 * one with its cursor offset in Stamps. Start and CanStart refuse to run while no placement info
 * was gathered. Mouse moves drag the previews along with the cursor. Mouse up copies the entries,
 * replaces component addresses that are already taken, sets the target group and sends one add
 * request through the sequencer.
 */
using Designer.Common;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// デバイスフリコン図 部品貼り付けツール
    /// </summary>
    internal class DeviceFreeConfigStampTool : StampTool
    {
        /// <summary>
        /// Database keys from the paste info's "list" entry; they are checked against the view
        /// again at each drop and by CanNextAddObjects.
        /// </summary>
        private List<string> m_addDbKeys = new List<string>();
        /// <summary>
        /// Placement info the view returns for the keys, one dictionary per object. While it is
        /// empty the tool won't start, and each drop works on copies so it can be reused.
        /// </summary>
        private List<Dictionary<string, object>> m_addVals = new List<Dictionary<string, object>>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="val">貼り付け情報</param>
        /// <param name="view">表示対象の図DrawView</param>
        public DeviceFreeConfigStampTool(Dictionary<string, object> val, GoView view) : base(view)
        {
            // Without a "list" entry, or with one that isn't a List<string>, m_addVals stays
            // empty, so CanStart returns false and Start stops the tool.
            if (!val.ContainsKey("list"))
            {
                return;
            }
            List<string> db_keys = val["list"] as List<string>;
            if (null == db_keys)
            {
                return;
            }
            m_addDbKeys.AddRange(db_keys);

            // For a view of another type the keys are kept but no placement info is gathered,
            // which also keeps the tool from starting.
            DeviceFreeConfigDrawView drawView = view as DeviceFreeConfigDrawView;
            if (null != drawView)
            {
                // 貼り付けの確認
                if (!drawView.CanAddObjects(m_addDbKeys, true))
                {
                    // A refused paste leaves m_addVals empty.
                    return;
                }

                ShowStartMessage();

                // Each key becomes a one-entry request holding only "object_db_key", which
                // GetAddObjectInfo expands into m_addVals.
                List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
                foreach (string db_key in m_addDbKeys)
                {
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    info.Add("object_db_key", db_key);
                    infos.Add(info);
                }

                // ここではアドレスは任意の値で良い
                if (!drawView.GetAddObjectInfo(infos, PointF.Empty, null, ref m_addVals))
                {
                    // Partial results are dropped so the tool can't start with incomplete
                    // placement info.
                    m_addVals.Clear();
                    return;
                }

                // チェック後着色しない形で貼り付けオブジェクトを作成し管理へ追加する
                CreateStampObject(m_addVals);
            }
        }

        /// <summary>
        /// 貼り付けオブジェクトを作成
        /// 作成した貼り付けオブジェクトは管理へ追加される
        /// </summary>
        /// <param name="vals">作成情報</param>
        /// <returns>作成が成功したかどうかを返す</returns>
        private bool CreateStampObject(List<Dictionary<string, object>> vals)
        {
            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if (null == drawView)
            {
                // Returns false only for a view of another type; skipped entries don't change the
                // result.
                return false;
            }
            bool result = true;
            string series_name = drawView.SeriesName;

            // 作成された機器内の部品は確認せず貼り付けオブジェクトを作成する
            foreach (Dictionary<string, object> val in vals)
            {
                if (!val.ContainsKey("object_db_key"))
                {
                    continue;
                }
                string filter_key_string = val["object_db_key"].ToString();

                GoObject obj = null;

                // 部品定義 
                if (filter_key_string.StartsWith(series_name + ":" + ProcessorComponentNode.DatabaseComponentKey))
                {
                    // Only keys that begin with the series name, a colon and the component key
                    // prefix get a preview. For example, with series "S" and prefix "P", "S:P1"
                    // matches and any other key is skipped.
                    obj = CreateStampComponent(val);
                }
                if (null != obj)
                {
                    PointF cursor_point = PointF.Empty;
                    if (val.ContainsKey("cursor_point"))
                    {
                        // The stored string is the object's offset from the cursor, which
                        // DoMouseMove adds to the mouse position. A missing entry keeps the
                        // preview at the cursor itself.
                        cursor_point = DesignerPoint.SimpleStringParse(cursor_point, val["cursor_point"].ToString());
                    }

                    Stamps.Add(obj, cursor_point);
                }
            }
            return result;
        }

        /// <summary>
        /// 貼り付けオブジェクトを作成(部分部品)
        /// </summary>
        /// <param name="val">作成情報</param>
        /// <returns>作成したオブジェクトを返す</returns>
        private GoObject CreateStampComponent(Dictionary<string, object> val)
        {
            // 必要な情報がなければ貼り付けオブジェクトを作成しない
            if (!val.ContainsKey("object_db_key") || !val.ContainsKey("dev_uniq_id") || !val.ContainsKey("object_label") ||
                !val.ContainsKey("object_type_name") || !val.ContainsKey("prmAddr") || !val.ContainsKey("sheet_uniq_id"))
            {
                // All six keys must exist; dev_uniq_id and sheet_uniq_id are only checked here,
                // not read.
                return null;
            }
            // cardName is optional and defaults to an empty string.
            string cardName = "";
            if (val.ContainsKey("cardName"))
            {
                cardName = val["cardName"].ToString();
            }

            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if (null == drawView)
            {
                return null;
            }
            string filter_key = val["object_db_key"].ToString();
            string param_addr = val["prmAddr"].ToString();
            // The view maps the parameter address to the id passed to the node.
            string id = drawView.GetComponentID(param_addr);

            ProcessorComponentNode node = new ProcessorComponentNode(
                drawView.GetObjectDispMode(),
                drawView.ModelName,
                filter_key,
                val["object_type_name"].ToString(),
                val["object_label"].ToString(), 
                param_addr,
                id,
                cardName
            );
            // Each preview is initialized with a freshly generated GUID.
            node.Initialize(GuidCreator.NewGuid());

            GoShape icon = node.Icon as GoShape;
            if (null != icon)
            {
                // An alpha of 64 out of 255 makes the icon's fill and foreground about 25% opaque,
                // marking the node as a preview. For example, opaque red becomes ARGB(64,255,0,0).
                icon.BrushColor = Color.FromArgb(64, icon.BrushColor);
                icon.BrushForeColor = Color.FromArgb(64, icon.BrushForeColor);
            }

            return node as GoObject;
        }

        /// <summary>
        /// ツールが開始可能かどうか
        /// </summary>
        /// <returns>可能かどうか</returns>
        public override bool CanStart()
        {
            // Both the gathered placement info and the base tool's own conditions are required.
            if (0 < m_addVals.Count && base.CanStart())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ツールを開始
        /// </summary>
        public override void Start()
        {
            if (0 < m_addVals.Count)
            {
                base.Start();
            }
            else
            {
                // With nothing to paste, the tool stops itself instead of waiting for input.
                Stop();
                this.StopTool();
            }
        }

        /// <summary>
        /// 貼り付けオブジェクトの作成をもう一度実行可能かどうか
        /// </summary>
        /// <returns>可能かどうか</returns>
        public bool CanNextAddObjects()
        {
            // Checks, with false so no error is displayed, whether the same set could be pasted
            // again. The device keys are checked first, then component entries as "key/type"
            // strings; for example, key "S:P1" of type "T" becomes "S:P1/T".
            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if (null == drawView)
            {
                return false;
            }

            // 機器
            if (!drawView.CanAddObjects(m_addDbKeys, false))
            {
                return false;
            }

            // 機器内の部品
            List<string> add_keys = new List<string>();
            string series_name = drawView.SeriesName;
            foreach (Dictionary<string, object> val in m_addVals)
            {
                if (!val.ContainsKey("object_db_key")|| !val.ContainsKey("object_type_name"))
                {
                    continue;
                }
                string filter_key_string = val["object_db_key"].ToString();
                string type_name = val["object_type_name"].ToString();

                if (filter_key_string.StartsWith(series_name + ":" + ProcessorComponentNode.DatabaseComponentKey))
                {
                    add_keys.Add(filter_key_string + "/" + type_name);
                }
            }
            // The component check runs only when at least one component entry exists.
            if (0 < add_keys.Count())
            {
                if (!drawView.CanAddComponents(add_keys, false))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// マウスが移動された
        /// </summary>
        public override void DoMouseMove()
        {
            // Snapping moves the anchor to the nearest grid point before the offsets are added, so
            // the previews keep their relative spacing.
            PointF ptDoc = PointF.Empty;
            if (SheetSnapToGrid)
            {
                ptDoc = View.FindNearestGridPoint(LastInput.DocPoint);
            }
            else
            {
                ptDoc = LastInput.DocPoint;
            }

            foreach (var item in Stamps)
            {
                PointF point = ptDoc;
                point.X += item.Value.X;
                point.Y += item.Value.Y;
                item.Key.Location = point;
            }
        }

        /// <summary>
        /// マウスボタンが離された
        /// </summary>
        public override void DoMouseUp()
        {
            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if (null == drawView)
            {
                return;
            }

            // The second release of a double click sends no request, so it adds nothing more.
            if (LastInput.DoubleClick)
            {
                return;
            }

            // 貼り付け不可
            if (!drawView.CanAddObjects(m_addDbKeys, false))
            {
                // The tool stops first, then the same check is repeated with true to show the
                // error.
                Stop();
                this.StopTool();
                // エラー表示
                drawView.CanAddObjects(m_addDbKeys, true);
                return;
            }

            // リクエスト作成
            PointF clientPos = drawView.ConvertViewToDoc(drawView.PointToClient(Cursor.Position));
            DesignerGroup addGroup = drawView.PickObjectGroup(clientPos, false) as DesignerGroup;
            // A collapsible group that is collapsed is ignored, so objects dropped on it get no
            // parent.
            if (null != addGroup && addGroup.Collapsible && addGroup.IsExpanded == false)
            {
                addGroup = null;
            }

            string series_name = drawView.SeriesName;
            PointF basePoint = PointF.Empty;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> val in m_addVals)
            {
                if (!val.ContainsKey("object_db_key"))
                {
                    continue;
                }
                // Each entry is copied so the address and parent changes don't alter m_addVals,
                // which stays usable for further drops.
                Dictionary<string, object> v = new Dictionary<string, object>(val);

                // コンポーネントの場合
                string filter_key = v["object_db_key"].ToString();
                if (filter_key.StartsWith(series_name + ":" + ProcessorComponentNode.DatabaseComponentKey))
                {
                    // 貼り付けるコンポーネントのアドレスをチェック、被りがあった場合は置き換える(貼り付け対象や一緒に貼り付けるデータも置き換える)
                    GetComponentReplaceInfo(ref v);
                }

                if (v.ContainsKey("cursor_point"))
                {
                    // The entry's cursor offset plus the drop point, snapped when enabled, gives
                    // the request's cursor_point. With several entries, the last one that has an
                    // offset sets it.
                    basePoint = DesignerPoint.SimpleStringParse(basePoint, v["cursor_point"].ToString());
                    PointF dropPoint = SheetSnapToGrid ? View.FindNearestGridPoint(LastInput.DocPoint) : LastInput.DocPoint;
                    basePoint.X += dropPoint.X;
                    basePoint.Y += dropPoint.Y;
                }

                // parent_obj is set to the picked group or else removed, so no value left in the
                // placement info carries over.
                if (null != addGroup)
                {
                    if (v.ContainsKey("parent_obj"))
                    {
                        v["parent_obj"] = addGroup;
                    }
                    else
                    {
                        v.Add("parent_obj", addGroup);
                    }
                }
                else
                {
                    if (v.ContainsKey("parent_obj"))
                    {
                        v.Remove("parent_obj");
                    }
                }

                vals.Add(v);
            }

            // The sheet id and base point go in the request parameters and the per-object entries
            // go in its data. The view is passed along with the request.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("sheet_uniq_id", drawView.UniqueID);
            param.Add("cursor_point", DesignerPoint.SimpleString(basePoint));

            // 貼り付けリクエスト実行
            Sequence.SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", param, vals, drawView);
        }

        /// <summary>
        /// 貼り付ける部品のアドレスチェックする
        /// </summary>
        /// <param name="addVal">データ配置情報</param>
        /// <returns>true:成功, false:失敗</returns>
        private bool GetComponentReplaceInfo(ref Dictionary<string, object> addVal)
        {
            // アドレスチェック
            if (!addVal.ContainsKey("prmAddr"))
            {
                return false;
            }

            DeviceFreeConfigDrawView drawView = View as DeviceFreeConfigDrawView;
            if (null == drawView)
            {
                return false;
            }

            string addr = addVal["prmAddr"].ToString();
            // GetConponent looks up a placed component at this address; null means the address is
            // unused and the entry is kept as it is.
            GoObject placed = drawView.GetConponent(addr);
            // すでに配置されていない
            if (null == placed)
            {
                // Only a taken address is replaced, with the view's next component address. Other
                // fields of the entry, including anything derived from the old address, aren't
                // updated here.
                return true;
            }

            // 空きアドレスを取得する
            addVal["prmAddr"] = drawView.GetNextComponentAddress();

            return true;
        }
    }
}
