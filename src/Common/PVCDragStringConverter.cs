using System;
using System.Collections.Generic;
using System.Linq;
using Designer.Common;

namespace Designer.Common
{
    /// <summary>
    /// Turns drag information into drag text (an empty string stands for both an unsupported
    /// pattern and any failed step) and reads the host's drag texts back (fromDragString).
    /// </summary>
    internal class PVCDragStringConverter
    {
        #region ENUMS

        public enum DRAG_PATTERN
        {
            DRAG_PATTERN_ADD_OBJECTS,
            DRAG_PATTERN_ADD_YDIF_DEVICES,
            DRAG_PATTERN_ADD_NETWORK_DEVICES,
            DRAG_PATTERN_ADD_DANTE_DEVICES,
            DRAG_PATTERN_ASSIGN_ZONE_CHANNEL,
            DRAG_PATTERN_ASSIGN_COMPONENT,
            DRAG_PATTERN_ASSIGN_PARAMETER,
            DRAG_PATTERN_ASSIGN_PARAMETER_SET,
            DRAG_PATTERN_ASSIGN_SNAPSHOT
        }

        #endregion

        #region const variable

        protected const string ROOT                     = "pvd_drag";

        protected const string PROCESS                  = "process";
        protected const string DRAG_OBJECTS             = "objects";
        protected const string DRAG_YDIF_DEVICES        = "ydif_devices";
        protected const string DRAG_NETWORK_DEVICES     = "network_devices";
        protected const string DRAG_DANTE_DEVICES       = "dante_devices";
        protected const string DRAG_ZONE_CHANNEL_ASSIGNS= "zone_channel_assigns";
        protected const string DRAG_COMPONENT_ASSIGNS   = "component_assigns";
        protected const string DRAG_PARAMETER_ASSIGNS   = "parameter_assigns";
        protected const string DRAG_PARAMETER_SET_ASSIGNS = "parameter_sets_assigns";
        protected const string DRAG_SNAPSHOT_ASSIGNS    = "snapshot_assigns";

        protected const string KEY_OBJECT_NAME          = "object_name";
        protected const string KEY_DEVICE_UNIQ_ID       = "device_uniq_id";
        protected const string KEY_DEVICE_UNIT_ID       = "device_unit_id";
        protected const string KEY_DEVICE_MODEL         = "device_model";
        protected const string KEY_DANTE_LABEL          = "dante_label";
        protected const string KEY_ZONE_TYPE            = "zone_type";
        protected const string KEY_CH                   = "ch";
        protected const string KEY_ADDRESS              = "address";
        protected const string KEY_ASSIGN_FLAGS         = "assign_flags";
        protected const string KEY_PRMSET_UNIQ_ID       = "prmset_uniq_id";
        protected const string KEY_SNAPSHOT_INDEX       = "snapshot_index";
        protected const string KEY_TYPE                 = "type";
        protected const string KEY_ENABLE               = "enable";

        /// <summary>The process names, in DRAG_PATTERN order.</summary>
        protected static readonly string[] PROCESSES = { DRAG_OBJECTS, DRAG_YDIF_DEVICES, DRAG_NETWORK_DEVICES, DRAG_DANTE_DEVICES,
            DRAG_ZONE_CHANNEL_ASSIGNS, DRAG_COMPONENT_ASSIGNS, DRAG_PARAMETER_ASSIGNS,
            DRAG_PARAMETER_SET_ASSIGNS, DRAG_SNAPSHOT_ASSIGNS };

        #endregion





        #region public static function

        /// <summary>
        /// 文字列変換
        /// ドラッグ文字列への変換
        /// </summary>
        /// <param name="infoList">変換前の情報</param>
        public static string toDragString(int pattern, List<Dictionary<string, object>> infoList)
        {
            Dictionary<string, object> paramInfo = new Dictionary<string, object>();
            switch (pattern)
            {
                // Patterns arrive as int; component assignment asks the core for its text, every
                // other pattern is written as the text fromDragString reads.
                case (int)DRAG_PATTERN.DRAG_PATTERN_ASSIGN_COMPONENT: return toDragStringForAssignComponent(infoList);
                default: return toDragStringForItems(pattern, infoList);
            }
        }

        /// <summary>
        /// Reads a drag text the host made for its lists:
        ///   &lt;pvd_drag process="objects" enable="true"&gt;&lt;item object_db_key="Device:MTX" .../&gt;...&lt;/pvd_drag&gt;
        /// process names the pattern (the DRAG_* names, in DRAG_PATTERN order), enable says whether
        /// the items may be dropped (true when absent), and each child element gives one info
        /// entry of its attributes. As in the host link's text (Serializer), a binary value
        /// d:name is written as the attribute d_name in base64 and read back as bytes
        /// (e.g. d_prmSetBundle, a parameter set's id). Text that is not such a drag text gives false.
        /// </summary>
        public static bool fromDragString(ref int pattern, ref List<Dictionary<string, object>> infoList, ref bool enable, string dragString)
        {
            if (string.IsNullOrEmpty(dragString))
            {
                return false;
            }
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                doc.LoadXml(dragString);
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            System.Xml.XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != ROOT)
            {
                return false;
            }
            int index = Array.IndexOf(PROCESSES, root.GetAttribute(PROCESS));
            if (index < 0)
            {
                return false;
            }
            bool canDrop = true;
            if (root.HasAttribute(KEY_ENABLE) && !bool.TryParse(root.GetAttribute(KEY_ENABLE), out canDrop))
            {
                return false;
            }

            List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
            foreach (System.Xml.XmlNode node in root.ChildNodes)
            {
                System.Xml.XmlElement item = node as System.Xml.XmlElement;
                if (item == null)
                {
                    continue;
                }
                Dictionary<string, object> info = new Dictionary<string, object>();
                foreach (System.Xml.XmlAttribute attr in item.Attributes)
                {
                    if (attr.Name.StartsWith("d_"))
                    {
                        info["d:" + attr.Name.Substring(2)] = Convert.FromBase64String(attr.Value);
                    }
                    else
                    {
                        info[attr.Name] = attr.Value;
                    }
                }
                infos.Add(info);
            }

            pattern = index;
            enable = canDrop;
            infoList = infos;
            return true;
        }

        /// <summary>
        /// The drag text of a pattern fromDragString reads back: one item element of each info
        /// entry's fields under the pattern's process name, a binary value d:name as d_name in base64
        /// (empty text for an unknown pattern).
        /// </summary>
        protected static string toDragStringForItems(int pattern, List<Dictionary<string, object>> infoList)
        {
            if (pattern < 0 || PROCESSES.Length <= pattern) return "";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement root = doc.CreateElement(ROOT);
            root.SetAttribute(PROCESS, PROCESSES[pattern]);
            foreach (Dictionary<string, object> info in infoList)
            {
                System.Xml.XmlElement item = doc.CreateElement("item");
                foreach (KeyValuePair<string, object> field in info)
                {
                    byte[] data = field.Value as byte[];
                    if (data != null)
                    {
                        item.SetAttribute("d_" + field.Key.Substring(2), Convert.ToBase64String(data));
                    }
                    else
                    {
                        item.SetAttribute(field.Key, Convert.ToString(field.Value));
                    }
                }
                root.AppendChild(item);
            }
            doc.AppendChild(root);
            return doc.OuterXml;
        }

        /// <summary>
        /// 文字列変換
        /// ドラッグ文字列への変換を行う
        /// 機器をパラメータに割り当てするためのドラッグ文字列の作成
        /// </summary>
        /// <param name="infoList">変換前の情報</param>
        protected static string toDragStringForAssignComponent(List<Dictionary<string, object>> infoList)
        {

            Dictionary<string, object> dict = infoList.FirstOrDefault();
            if(dict == null) return "";
            // Only the first entry is checked for keys, and its device id is the one sent for
            // every entry in the list.
            if(!dict.ContainsKey("dev_uniq_id")){ return "";}
            if(!dict.ContainsKey("cblock_protect")){ return "";}

            Dictionary<string, object> deviceIdInfo = new Dictionary<string, object>();
            deviceIdInfo.Add("dev_uniq_id", dict["dev_uniq_id"].ToString());

            List<Dictionary<string, object>> callParameterList = new List<Dictionary<string, object>>();
            for (int i = 0; i < infoList.Count; ++i)
            {
                // bool.Parse accepts only "True" or "False", in any letter case and with
                // surrounding whitespace; any other value throws FormatException.
                if (!bool.Parse(infoList[i]["cblock_protect"].ToString()))
                {
                    // Each unprotected entry must carry all six component keys, or indexing throws
                    // KeyNotFoundException.
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    info.Add("cpt_address", infoList[i]["cpt_address"]);
                    info.Add("cpt_name", infoList[i]["cpt_name"]);
                    info.Add("cpt_id", infoList[i]["cpt_id"]);
                    info.Add("object_internal_name", infoList[i]["object_internal_name"]);
                    info.Add("object_label", infoList[i]["object_label"]);
                    info.Add("cpt_add_name", infoList[i]["cpt_add_name"]);
                    callParameterList.Add(info);
                }
            }
            // When every component is protected there is nothing to drag, so empty text is
            // returned without calling the core.
            if(callParameterList.Count() == 0) return "";

            // The core gets the device id separately and the component list by reference; on
            // success it is expected to leave its reply in that same list.
            if (!Connector.ConnectorInterface.get("view_get_cpt_drag_string", 
                                                        deviceIdInfo, 
                                                        ref callParameterList)) return "";


            // Only the first reply entry is used, and its "data" value is the drag text.
            Dictionary<string, object> resultDict = callParameterList.FirstOrDefault();
            if(resultDict == null) return "";
            if(!resultDict.ContainsKey("data")) return "";

            return resultDict["data"].ToString();

        }

        #endregion
    }
}
