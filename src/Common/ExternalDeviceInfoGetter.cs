/*
 * Looks up speaker details through the connector's external-device query, building the same
 * three-field key of device type, manufacturer and model name in both methods. Each method reads
 * only the first returned row. A failed query, an empty result or a missing field yields an empty
 * string or null rather than an exception.
 */
using System.Collections.Generic;
using Designer.Connector;

namespace Designer.Common
{
    static class ExternalDeviceInfoGetter
    {
        public static string SpeakerType(string speakerModelName)
        {
            var ret = string.Empty;

            var key = new Dictionary<string, object>();
            key.Add("external_devices_type",    "Speakers");
            key.Add("speaker_munifuctuer",      "Ralleria");
            key.Add("speaker_name",             speakerModelName);

            var values = new List<Dictionary<string, object>>();
            if (!ConnectorInterface.get("view_doc_get_external_device_info", key, ref values))
                return string.Empty;
            if (values.Count <= 0)
                return string.Empty;

            var p = values[0];
            if (!p.ContainsKey("speaker_type"))
                return string.Empty;

            return p["speaker_type"].ToString();
        }

        public static List<string> PortNameList(string speakerModelName, int way)
        {
            var deviceKey = new Dictionary<string, object>();
            deviceKey.Add("external_devices_type", "Speakers");
            deviceKey.Add("speaker_munifuctuer", "Ralleria");
            deviceKey.Add("speaker_name", speakerModelName);

            var deviceValues = new List<Dictionary<string, object>>();
            if (!ConnectorInterface.get("view_doc_get_external_device_info", deviceKey, ref deviceValues))
                return null;
            if (deviceValues.Count <= 0)
                return null;

            if (!deviceValues[0].ContainsKey("speaker_ways"))
                return null;
            // The as cast gives null unless the value is a List<string>, so a differently typed
            // way list is treated like a missing one.
            var speaker_ways = deviceValues[0]["speaker_ways"] as List<string>;
            if (speaker_ways == null)
                return null;

            List<string> portnameList = null;
            // Takes the first way name, in list order, whose port list has exactly way entries;
            // with way 2, way A holding three ports and way B holding two, B's list is returned,
            // and null if none match.
            foreach (var wayname in speaker_ways)
            {
                if (deviceValues[0].ContainsKey(wayname))
                {
                    var ports = deviceValues[0][wayname] as List<string>;
                    if (ports != null)
                    {
                        if (ports.Count == way)
                        {
                            portnameList = ports;
                            break;
                        }
                    }
                }
            }

            return portnameList;
        }
    }
}
