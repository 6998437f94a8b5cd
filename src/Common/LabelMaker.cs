/*
 * Produces display labels. It makes a name unique against a list by adding or changing a numeric
 * suffix in "(n)" or "-n" form, puts a hex prefix on sheet labels and cuts labels to a UTF-8 byte
 * limit. It also collects the existing labels of zones, device groups, external devices, processor
 * components, transmitters and component blocks. Label lists come either from
 * Connector.ConnectorInterface.get queries or from objects in a view's DesignerDocument. Each
 * collector returns an empty list, not null, when its source is unavailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Designer.Common
{
    class LabelMaker
    {
        /// <summary>
        /// Chooses the suffix form for both GetNameNoDup and NameDecomposition: "Name(3)" or
        /// "Name-3".
        /// </summary>
        public enum Delimiter
        { 
            Parentheses,   // ()形式で連番を付与
            Hyphen,        // -形式で連番を付与
        }

        /// <summary>
        /// 引数nameの名称が引数nameListにリストされている名称と重複するか確認し、重複しない名称を返す。
        /// 重複する場合は適切な数字を付与した名称を作成して返す。
        /// </summary>
        /// <param name="name">重複するかどうか確認する名称</param>
        /// <param name="nameList">リストされた名称 名称が重複しているか確認する時はこの名称と比較する</param>
        /// <param name="addNum">重複に対して名称に後付けする数字</param>
        /// <returns>重複チェックを行った名称</returns>
        public static string GetNameNoDup(string name, List<string> nameList, Delimiter delimiter = Delimiter.Parentheses, int addNum = 2)
        {
            // A name comes back unchanged when no list entry matches it; otherwise a suffix is
            // added or replaced, as traced below.
            string ret = string.Empty;
            var isDup = false;

            foreach (var nameOfList in nameList)
            {
                // An entry matches when each string contains the other, compared without case in
                // the current culture, so "mic" matches "MIC" but not "Mic 1".
                if (name.IndexOf(nameOfList, StringComparison.CurrentCultureIgnoreCase) >= 0 && nameOfList.IndexOf(name, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    isDup = true;
                    break;
                }
            }

            if(isDup == false)
            {
                return name;
            }

            var first = 0;
            var last = 0;
            uint num = 0;
            var subName = string.Empty;

            // An already suffixed name such as "Mic(2)" takes the branch that picks a free number.
            // A plain name such as "Mic" takes the else branch, which adds a first suffix and
            // checks again.
            isDup = NameDecomposition(name, out first, out last, out num, out subName, delimiter);
            if (isDup)
            {
                var first_t = 0;
                var last_t = 0;
                uint num_t = 0;
                var subName_t = string.Empty;

                // Collects the suffix numbers already used with the same base. A list entry equal
                // to the base itself counts as number 0, and "Base(n)" counts as n. The base
                // comparison here is ordinal and case-sensitive.
                var nameNumDic = new Dictionary<string, uint>();
                foreach (var nameOfList in nameList)
                {
                    if(NameDecomposition(nameOfList, out first_t, out last_t, out num_t, out subName_t, delimiter))
                    {
                        if(string.Equals(subName, subName_t))
                        {
                            if (!nameNumDic.ContainsKey(nameOfList))
                            {
                                nameNumDic.Add(nameOfList, num_t);
                            }
                        }
                    }
                    else
                    {
                        if(string.Equals(subName, nameOfList))
                        {
                            if (!nameNumDic.ContainsKey(nameOfList))
                            {
                                nameNumDic.Add(nameOfList, 0);
                            }
                        }
                    }
                }

                // If the name's own number is not among them, the name is kept; otherwise the
                // smallest free number from 2 upward is used. Example: name "Mic(2)" with the list
                // "Mic", "Mic(2)", "Mic(3)" gives used numbers 0, 2 and 3, so the result is
                // "Mic(4)".
                if(!nameNumDic.ContainsValue(num))
                {
                    ret = name;
                }
                else
                {
                    uint num_1 = 2;
                    while(nameNumDic.ContainsValue(num_1))
                    {
                        num_1++;
                    }
                    if(delimiter == Delimiter.Parentheses)
                    {
                        ret = subName + "(" + num_1 + ")";
                    }
                    else if(delimiter == Delimiter.Hyphen)
                    {
                        ret = subName + "-" + num_1;
                    }
                }
            }
            else
            {
                var newName = "";
                if(delimiter == Delimiter.Parentheses)
                {
                    // The post-increment puts the current addNum into the text and passes the next
                    // value on. Example: "Mic" against the list "Mic", "Mic(2)" becomes "Mic(2)".
                    // That still matches and decomposes to base "Mic" with used numbers 0 and 2,
                    // so the result is "Mic(3)".
                    newName = name + "(" + (addNum++) + ")";
                }
                else if(delimiter == Delimiter.Hyphen)
                {
                    newName = name + "-" + (addNum++);
                }
                // For either Delimiter value the appended name always decomposes, so the recursive
                // call either returns it or takes the free-number branch, and recursion goes only
                // one level deeper.
                ret = GetNameNoDup(newName, nameList, delimiter, addNum);
            }

            return ret;
        }

        /// <summary>
        /// Splits a name into a base and a number. For Parentheses the base is the text before the
        /// last "(" and the number is the text up to a ")" that must be the final character. For
        /// Hyphen the base is the text before the last "-" and the number is everything after it.
        /// Returns false when the number part doesn't parse as uint, as with "Mic()", "f(x) gain"
        /// or "A-B".
        /// </summary>
        private static bool NameDecomposition(string name, out int first, out int last, out uint num, out string subName, Delimiter delimiter)
        {
            var isSucceed = false;
            first = 0;
            last = 0;
            num = 0;
            subName = "";

            if(delimiter == Delimiter.Parentheses)
            {
                first = name.LastIndexOf("(");
                if(first >= 0)
                {
                    last = name.LastIndexOf(")");
                    if(last > first && last == name.Length - 1)
                    {
                        subName = name.Substring(0, first);
                        if(uint.TryParse(name.Substring(first + 1, last - first - 1), out num))
                        {
                            isSucceed = true;
                        }
                    }
                }
            }
            else if(delimiter == Delimiter.Hyphen)
            {
                first = name.LastIndexOf("-");
                if(first >= 0)
                {
                    subName = name.Substring(0, first);
                    if(uint.TryParse(name.Substring(first + 1), out num))
                    {
                        isSucceed = true;
                    }
                }
            }

            return isSucceed;
        }
        /// <summary>
        /// デバイスシートの初期名を生成して返す
        /// </summary>
        /// <param name="unitid"></param>
        /// <returns>16進の2桁 + スペース + (入力パネルまたは出力パネル) 現状では(入力パネルまたは出力パネルと固定)</returns>
        public static string DeviceSheetLabel(string unitid, string label)
        {
            // A numeric unitid becomes at least two uppercase hex digits, a space, then the label:
            // "12" gives "0C label" and "300" gives "12C label". Text that int.TryParse rejects
            // leaves just the label.
            string ret = "";
            int id = 0;
            if (int.TryParse(unitid, out id))
            {
                ret = id.ToString("X2") + " " + label;
            }
            else
            {
                ret = label;
            }

            return ret;
        }

        public static string GetByteLabel(string label, int maxByteSize)
        {
            // Decoding with an empty replacement drops a multi-byte character cut by the byte
            // limit instead of showing a replacement mark. Encoding with the exception fallback
            // makes GetBytes throw on text UTF-8 can't encode, such as a lone surrogate.
            var enc = System.Text.Encoding.GetEncoding(
                System.Text.Encoding.UTF8.CodePage,
                System.Text.EncoderFallback.ExceptionFallback,
                new System.Text.DecoderReplacementFallback(""));

            var bytes = enc.GetBytes(label);
            // Example: "aあ" is 4 bytes (1 + 3). With maxByteSize 2 the kept bytes are "a" plus the
            // first byte of "あ", which decodes to nothing, so the result is "a". maxByteSize 0
            // gives an empty string.
            return enc.GetString(bytes, 0, Math.Min(maxByteSize, bytes.Length));
        }

        public static List<string> ZoneLabels()
        {
            var ret = new List<string>();
            var retZoneInfo = new List<Dictionary<string, object>>();
            // When the get call reports success, each returned record's "zone_label" value is
            // added in the order returned; when it fails, the list stays empty.
            if (Connector.ConnectorInterface.get("sc_cmd:zone",
                new Dictionary<string, object>(), ref retZoneInfo))
            {
                foreach (var zoneInfo in retZoneInfo)
                {
                    ret.Add(zoneInfo["zone_label"].ToString());
                }
            }

            return ret;
        }
        public static List<string> ZoneLabels(Northwoods.Go.GoView view)
        {
            var ret = new List<string>();
            if(view == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if(doc == null)
            {
                return ret;
            }
            // Labels come from each ZoneNode among the objects GetTypeMatchObjects returns; the
            // cast skips any other object. A null view, or a Document that isn't a
            // DesignerDocument, gives an empty list.
            var zoneList = doc.GetTypeMatchObjects(doc, typeof(Diagram.ZoneNode));
            foreach(var goObj in zoneList)
            {
                var zone = goObj as Diagram.ZoneNode;
                if(zone != null)
                {
                    ret.Add(zone.TopLabel.Text);
                }
            }

            return ret;
        }

        public static List<string> DeviceGroupLabels()
        {
            var ret = new List<string>();
            var retGroupInfo = new List<Dictionary<string, object>>();
            // Follows the zone query, reading "udgroup_label" from each record.
            if (Connector.ConnectorInterface.get("sc_cmd:udgroup",
                new Dictionary<string, object>(), ref retGroupInfo))
            {
                foreach (var groupInfo in retGroupInfo)
                {
                    ret.Add(groupInfo["udgroup_label"].ToString());
                }
            }

            return ret;
        }

        public static List<string> DeviceGroupLabels(Northwoods.Go.GoView view)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            // Same document lookup as the zone overload, here over DeviceGroup objects and their
            // GroupLabel.
            var groupList = doc.GetTypeMatchObjects(doc, typeof(Diagram.DeviceGroup));
            foreach (var goObj in groupList)
            {
                var group = goObj as Diagram.DeviceGroup;
                if (group != null)
                {
                    ret.Add(group.GroupLabel);
                }
            }

            return ret;
        }

        public static List<string> ExternalSpeakerLabels()
        {
            var ret = new List<string>();
            var retExternalSpeakerInfo = new List<Dictionary<string, object>>();
            if (Connector.ConnectorInterface.get("sc_cmd:external_device",
                new Dictionary<string, object>(), ref retExternalSpeakerInfo))
            {
                foreach (var speaker in retExternalSpeakerInfo)
                {
                    // Records without "extdev_type", or whose type text isn't exactly "Speaker"
                    // (case-sensitive), are skipped.
                    if (!speaker.ContainsKey("extdev_type") || speaker["extdev_type"].ToString() != "Speaker")
                    {
                        continue;
                    }
                    ret.Add(speaker["extdev_label"].ToString());
                }
            }

            return ret;
        }

        public static List<string> ExternalSpeakerLabels(Northwoods.Go.GoView view)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            // Same document lookup, over ExternalSpeakerNode objects and their DeviceLabel.
            var externalSpeakerList = doc.GetTypeMatchObjects(doc, typeof(Diagram.ExternalSpeakerNode));
            foreach (var goObj in externalSpeakerList)
            {
                var externalSpeaker = goObj as Diagram.ExternalSpeakerNode;
                if (externalSpeaker != null)
                {
                    ret.Add(externalSpeaker.DeviceLabel);
                }
            }

            return ret;
        }

        public static List<string> DanteDeviceLabels()
        {
            var ret = new List<string>();
            var retExternalSpeakerInfo = new List<Dictionary<string, object>>();
            if (Connector.ConnectorInterface.get("sc_cmd:external_device",
                new Dictionary<string, object>(), ref retExternalSpeakerInfo))
            {
                foreach (var speaker in retExternalSpeakerInfo)
                {
                    // The same external-device query, filtered to type "Dante" instead.
                    if (!speaker.ContainsKey("extdev_type") || speaker["extdev_type"].ToString() != "Dante")
                    {
                        continue;
                    }
                    ret.Add(speaker["extdev_label"].ToString());
                }
            }

            return ret;
        }

        public static List<string> DanteDeviceLabels(Northwoods.Go.GoView view)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            // Same document lookup, over DanteDeviceNode objects and their DanteLabel.
            var DanteDeviceList = doc.GetTypeMatchObjects(doc, typeof(Diagram.DanteDeviceNode));
            foreach (var goObj in DanteDeviceList)
            {
                var danteDevice = goObj as Diagram.DanteDeviceNode;
                if (danteDevice != null)
                {
                    ret.Add(danteDevice.DanteLabel);
                }
            }

            return ret;
        }

        /// <summary>
        /// VUブロックまたはLPFブロックのリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static List<string> ProcessorComponentLabels(Northwoods.Go.GoView view)
        {
            // An empty collection means no object is skipped.
            return ProcessorComponentLabels(view, new Northwoods.Go.GoCollection());
        }
        /// <summary>
        /// VUブロックまたはLPFブロックのリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="skipObjs">取得しないオブジェクト(重複を想定している場合に指定してください)</param>
        /// <returns></returns>
        public static List<string> ProcessorComponentLabels(Northwoods.Go.GoView view, Northwoods.Go.GoCollection skipObjs)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }
            // The view must be a DesignerDrawView, because only components whose ObjectDispMode
            // equals the view's current display mode are listed.
            var drawview = view as Diagram.DesignerDrawView;
            if(drawview == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            var ProcessorComponentList = doc.GetTypeMatchObjects(doc, typeof(Diagram.ProcessorComponentNode));
            foreach (var goObj in ProcessorComponentList)
            {
                var ProcessorComponent = goObj as Diagram.ProcessorComponentNode;
                // A component is listed only when it is in the view's current display mode and is
                // not in skipObjs.
                if (ProcessorComponent != null && drawview.GetObjectDispMode() == ProcessorComponent.ObjectDispMode && !skipObjs.Contains(ProcessorComponent))
                {
                    ret.Add(ProcessorComponent.ComponentLabel);
                }
            }

            return ret;
        }

        /// <summary>
        /// 送信機のリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static List<string> TransmitterLabels(Northwoods.Go.GoView view)
        {
            // An empty collection means no transmitter is skipped.
            return TransmitterLabels(view, new Northwoods.Go.GoCollection());
        }
        /// <summary>
        /// 送信機のリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="skipObjs">取得しないオブジェクト(重複を想定している場合に指定してください)</param>
        /// <returns></returns>
        public static List<string> TransmitterLabels(Northwoods.Go.GoView view, Northwoods.Go.GoCollection skipObjs)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }
            var drawview = view as Diagram.DesignerDrawView;
            if (drawview == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            var ProcessorComponentList = doc.GetTypeMatchObjects(doc, typeof(Diagram.Transmitter));
            foreach (var goObj in ProcessorComponentList)
            {
                var Transmitter = goObj as Diagram.Transmitter;
                // Transmitters follow the same display-mode and skip rules as processor
                // components, but their ObjectLabel is read.
                if (Transmitter != null && drawview.GetObjectDispMode() == Transmitter.ObjectDispMode && !skipObjs.Contains(Transmitter))
                {
                    ret.Add(Transmitter.ObjectLabel);
                }
            }

            return ret;
        }

        /// <summary>
        /// コンポーネントブロックのリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static List<string> ComponentBlockLabels(Northwoods.Go.GoView view)
        {
            // An empty collection means no component block is skipped.
            return ComponentBlockLabels(view, new Northwoods.Go.GoCollection());
        }
        /// <summary>
        /// コンポーネントブロックのリストを取得する
        /// </summary>
        /// <param name="view"></param>
        /// <param name="skipObjs">取得しないオブジェクト(重複を想定している場合に指定してください)</param>
        /// <returns></returns>
        public static List<string> ComponentBlockLabels(Northwoods.Go.GoView view, Northwoods.Go.GoCollection skipObjs)
        {
            var ret = new List<string>();
            if (view == null)
            {
                return ret;
            }
            var drawview = view as Diagram.DesignerDrawView;
            if (drawview == null)
            {
                return ret;
            }

            var doc = view.Document as Diagram.DesignerDocument;
            if (doc == null)
            {
                return ret;
            }
            var ProcessorComponentList = doc.GetTypeMatchObjects(doc, typeof(Diagram.ComponentBlock));
            foreach (var goObj in ProcessorComponentList)
            {
                var ComponentBlock = goObj as Diagram.ComponentBlock;
                // Component blocks follow the same display-mode and skip rules, reading
                // ObjectLabel.
                if (ComponentBlock != null && drawview.GetObjectDispMode() == ComponentBlock.ObjectDispMode && !skipObjs.Contains(ComponentBlock))
                {
                    ret.Add(ComponentBlock.ObjectLabel);
                }
            }

            return ret;
        }
    }
}
