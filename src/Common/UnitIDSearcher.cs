using System;
using System.Collections.Generic;
using Designer.Connector;

namespace Designer.Common
{
    /// <summary>
    /// Finds unit IDs that new devices of a model may take: inside the model's unit ID range (its
    /// device description) and not taken by a device of the same model the host already holds.
    /// </summary>
    public static class UnitIDSearcher
    {
        public enum SearchResult
        {
            /// <summary>As many free IDs as asked for were found.</summary>
            SUCCESS = 0,
            /// <summary>Fewer free IDs are left than asked for.</summary>
            NOT_EXIST_FREE_UNIT_ID,
            /// <summary>The model has no unit ID range.</summary>
            CAN_NOT_USE_UNIQUE_ID_IN_MODEL,
            /// <summary>The devices the host holds could not be read.</summary>
            FAILURE,
        }

        /// <summary>The model's unit ID range from its device description.</summary>
        public static bool GetUnitIDRange(string model, out int min, out int max)
        {
            min = 0;
            max = 0;
            return DevDescReaderInstance.instance().GetDevDescForUnitID(ref min, ref max, model);
        }

        /// <summary>Every free unit ID of the model's range.</summary>
        public static SearchResult GetAvailableUnitIDs(string model, out List<int> unitIDs)
        {
            unitIDs = new List<int>();
            int min, max;
            if (!GetUnitIDRange(model, out min, out max))
            {
                return SearchResult.CAN_NOT_USE_UNIQUE_ID_IN_MODEL;
            }
            return GetAvailableUnitIDs(model, min, max - min + 1, out unitIDs, new List<int>(), false);
        }

        /// <summary>
        /// The first num free unit IDs from start upwards within the model's range, leaving out
        /// those in exclude (IDs already given out in the same operation).
        /// </summary>
        public static SearchResult GetAvailableUnitIDs(string model, int start, int num, out List<int> unitIDs, List<int> exclude)
        {
            return GetAvailableUnitIDs(model, start, num, out unitIDs, exclude, true);
        }

        private static SearchResult GetAvailableUnitIDs(string model, int start, int num, out List<int> unitIDs, List<int> exclude, bool exact)
        {
            unitIDs = new List<int>();
            int min, max;
            if (!GetUnitIDRange(model, out min, out max))
            {
                return SearchResult.CAN_NOT_USE_UNIQUE_ID_IN_MODEL;
            }

            HashSet<int> used = new HashSet<int>(exclude ?? new List<int>());
            List<Dictionary<string, object>> devs = new List<Dictionary<string, object>>();
            if (!ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref devs))
            {
                return SearchResult.FAILURE;
            }
            foreach (Dictionary<string, object> dev in devs)
            {
                int id;
                if (dev.ContainsKey("dev_model") && dev["dev_model"].ToString() == model
                    && dev.ContainsKey("dev_unit_id") && int.TryParse(dev["dev_unit_id"].ToString(), out id))
                {
                    used.Add(id);
                }
            }

            for (int id = Math.Max(start, min); id <= max && unitIDs.Count < num; id++)
            {
                if (!used.Contains(id))
                {
                    unitIDs.Add(id);
                }
            }
            if (exact ? unitIDs.Count < num : unitIDs.Count == 0)
            {
                return SearchResult.NOT_EXIST_FREE_UNIT_ID;
            }
            return SearchResult.SUCCESS;
        }
    }
}
