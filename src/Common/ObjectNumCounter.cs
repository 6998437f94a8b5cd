/*
 * Checks whether adding objects would exceed a fixed or per-type limit. Each method counts the
 * existing objects, adds the caller's planned number offsetAddNum, and compares the sum with a
 * limit. Devices, zones and zone items are counted from lists returned by ConnectorInterface.get.
 * Processor components are counted by walking the view's DesignerDocument. A failed query or a
 * missing document reports false, so callers see it the same as a reached limit.
 */
using System;
using System.Collections.Generic;

using Northwoods.Go;

using Designer.Connector;
using Designer.Database;
using Designer.Diagram;
using System.Linq;

namespace Designer.Common
{
    // 現在のオブジェクト数を取得するための静的クラス
    internal class ObjectNumCounter
    {
        #region パブリックメソッド
        // 機器数の追加可能チェック
        public static bool IsAddDevice(int offsetAddNum = 0)
        {
            var deviceList = new List<Dictionary<string, Object>>();
            // The query fills deviceList through the ref argument, and the empty dictionary means
            // no filter is applied.
            if (!ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, Object>(), ref deviceList))
            {
                return false;
            }

            // カウント
            int count = 0;
            foreach (Dictionary<string, Object> item in deviceList)
            {
                // Only rows tied to a sheet, that is with a non-empty sheet_uniq_id, count toward
                // the device limit, and rows lacking the key are skipped.
                if (item.ContainsKey("sheet_uniq_id") && item["sheet_uniq_id"].ToString() != string.Empty)
                {
                    ++count;
                }
            }

            // 追加数をプラス
            count += offsetAddNum;

            // Up to 254 devices are allowed: with 253 counted and offsetAddNum 1 the sum is 254
            // and passes, while with 254 counted it is 255 and fails.
            if (254 < count)
            {
                return false;
            }

            return true;
        }

        // ゾーンの追加可能チェック
        public static bool IsAddZone(int offsetAddNum = 0)
        {
            var zoneList = new List<Dictionary<string, Object>>();
            if (!ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, Object>(), ref zoneList))
            {
                return false;
            }

            int count = zoneList.Count() + offsetAddNum;
            // Every returned zone counts, with no filter, so 64 in total is still allowed and 65
            // is not.
            if (64 < count)
            {
                return false;
            }

            return true;
        }

        // ゾーン内のアイテムの追加可能チェック
        public static bool IsAddZoneItem(string zoneUID, int offsetAddNum = 0)
        {
            var zoneItemInfo = new Dictionary<string, Object>();
            zoneItemInfo.Add("zone_uniq_id", zoneUID);

            var zoneItemList = new List<Dictionary<string, Object>>();
            // Only items of the given zone are requested, so the 64-item limit applies to each
            // zone separately.
            if (!ConnectorInterface.get("sc_cmd:zoneitem", zoneItemInfo, ref zoneItemList))
            {
                return false;
            }

            int count = zoneItemList.Count() + offsetAddNum;
            if (64 < count)
            {
                return false;
            }

            return true;
        }

        // プロセッサのコンポーネントの追加可能チェック
        public static bool IsAddProcessorComponent(Diagram.DeviceFreeConfigDrawView view, ComponentTypeInfo cptTypeInfo, int offsetAddNum = 0)
        {
            var ditails = cptTypeInfo.Ditails;
            // A type without details, or with NumberLimit 0, has no limit and can always be added.
            if (ditails == null)
            {
                return true;
            }
            if (ditails.NumberLimit == 0)
            {
                return true;
            }

            // Document参照
            DesignerDocument document = view.Document as DesignerDocument;
            if (document == null)
            {
                return false;
            }

            // 全てのプロセッサを取得
            List<ProcessorComponentNode> allProcessors = new List<ProcessorComponentNode>();
            foreach (GoObject obj in document.GetTypeMatchObjects(document, typeof(ProcessorComponentNode)))
            {
                ProcessorComponentNode processor = obj as ProcessorComponentNode;
                if (processor != null)
                {
                    DBProcessorComponent dataInfo = processor.DatabaseInfo as DBProcessorComponent;
                    if (dataInfo != null)
                    {
                        // 同じコンポーネントか？
                        ComponentTypeInfo componentTypeInfo = dataInfo.GetComponentTypeInfo(processor.ComponentTypeName);
                        // Type infos are compared by reference, so only processors resolving to
                        // the very same ComponentTypeInfo instance are counted.
                        if (componentTypeInfo == cptTypeInfo)
                        {
                            allProcessors.Add(processor);
                        }
                    }
                }
            }

            // カウント
            int count = allProcessors.Count() + offsetAddNum;

            // 制限数より大きかったら
            if (ditails.NumberLimit < count)
            {
                // With NumberLimit 4, three existing processors and offsetAddNum 1, the sum 4
                // still passes, and adding one more would fail.
                return false;
            }

            return true;
        }
        #endregion パブリックメソッド
    }
}
