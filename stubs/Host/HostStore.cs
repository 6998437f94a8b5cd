// Stand-in of the native host program (not the product's host): its in-memory project store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Host
{
    /// <summary>
    /// The project the stand-in host holds: a working folder in a temp directory and tables of
    /// rows (devices, preferences, sheets' data, zones, groups, external devices ...), one table
    /// per sc_cmd name. A row is a dictionary as the designer sends it; a table whose rows carry
    /// an id (e.g. dev_uniq_id) keeps one row per id.
    /// </summary>
    public class HostStore
    {
        /// <summary>The id field of the tables that keep one row per id.</summary>
        private static readonly Dictionary<string, string> s_idKeys = new Dictionary<string, string>
        {
            { "dev", "dev_uniq_id" },
            { "preference", "pref_key" },
            { "sheet_data", "sheet_uniq_id" },
            { "zone", "zone_uniq_id" },
            { "udgroup", "udgroup_uniq_id" },
            { "external_device", "extdev_uniq_id" },
            { "dante_external_device", "extdev_uniq_id" },
            { "gang_edit_group", "gang_group_uniq_id" },
        };

        /// <summary>The table an object of asc_cmd:add_object / del_object belongs to, by object_type.</summary>
        public static readonly Dictionary<string, string> ObjectTables = new Dictionary<string, string>
        {
            { "virtual_device", "dev" },
            { "external_device", "external_device" },
            { "zone", "zone" },
            { "zoneitem", "zoneitem" },
            { "user_defined_group", "udgroup" },
        };

        private readonly Dictionary<string, List<Dictionary<string, object>>> m_tables = new Dictionary<string, List<Dictionary<string, object>>>();

        /// <summary>Component addresses placed on each device (deviceGUID → prmAddr), from add_cpt_info / del_cpt_info.</summary>
        private readonly Dictionary<string, List<string>> m_components = new Dictionary<string, List<string>>();

        /// <summary>Where the designer keeps its sheets; the settings live two levels up (Root).</summary>
        public string WorkingFolder { get; private set; }
        public string Root { get; private set; }

        public HostStore()
        {
            Root = Path.Combine(Path.GetTempPath(), "DesignerHost-" + Guid.NewGuid().ToString("N"));
            WorkingFolder = Path.Combine(Root, "Work", "Project");
            Directory.CreateDirectory(WorkingFolder);
        }

        /// <summary>Rows of a table matching the filter rows (all rows when no filter has an id field).</summary>
        public List<Dictionary<string, object>> Get(string table, Dictionary<string, object> key, List<Dictionary<string, object>> filters)
        {
            List<Dictionary<string, object>> rows = Table(table);
            List<Dictionary<string, object>> ids = IdFilters(key, filters);
            if (ids.Count == 0)
            {
                return rows.Select(r => new Dictionary<string, object>(r)).ToList();
            }
            return rows.Where(r => ids.Any(f => Matches(r, f, false))).Select(r => new Dictionary<string, object>(r)).ToList();
        }

        /// <summary>Adds each row, or updates the row with the same id.</summary>
        public void Set(string table, List<Dictionary<string, object>> vals)
        {
            List<Dictionary<string, object>> rows = Table(table);
            string idKey;
            s_idKeys.TryGetValue(table, out idKey);
            foreach (Dictionary<string, object> val in vals)
            {
                Dictionary<string, object> row = null;
                if (idKey != null && val.ContainsKey(idKey))
                {
                    row = rows.FirstOrDefault(r => r.ContainsKey(idKey) && r[idKey].ToString() == val[idKey].ToString());
                }
                if (row == null)
                {
                    rows.Add(new Dictionary<string, object>(val));
                }
                else
                {
                    foreach (KeyValuePair<string, object> field in val)
                    {
                        row[field.Key] = field.Value;
                    }
                }
            }
        }

        /// <summary>Removes the rows matching the filter rows.</summary>
        public void Del(string table, Dictionary<string, object> key, List<Dictionary<string, object>> filters)
        {
            List<Dictionary<string, object>> ids = IdFilters(key, filters);
            Table(table).RemoveAll(r => ids.Any(f => Matches(r, f, true)));
        }

        public void AddComponent(string device, string address)
        {
            if (!m_components.ContainsKey(device))
            {
                m_components[device] = new List<string>();
            }
            if (!m_components[device].Contains(address))
            {
                m_components[device].Add(address);
            }
        }

        public void DelComponent(string device, string address)
        {
            if (m_components.ContainsKey(device))
            {
                m_components[device].Remove(address);
            }
        }

        /// <summary>The component addresses placed on a device.</summary>
        public List<string> Components(string device)
        {
            List<string> addresses;
            return m_components.TryGetValue(device, out addresses) ? new List<string>(addresses) : new List<string>();
        }

        private List<Dictionary<string, object>> Table(string table)
        {
            if (!m_tables.ContainsKey(table))
            {
                m_tables[table] = new List<Dictionary<string, object>>();
            }
            return m_tables[table];
        }

        /// <summary>The id fields (…_uniq_id, pref_key) of the key and of each filter row.</summary>
        private static List<Dictionary<string, object>> IdFilters(Dictionary<string, object> key, List<Dictionary<string, object>> filters)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            Dictionary<string, object> keyIds = Ids(key);
            foreach (Dictionary<string, object> filter in filters)
            {
                Dictionary<string, object> ids = Ids(filter);
                foreach (KeyValuePair<string, object> field in keyIds)
                {
                    ids[field.Key] = field.Value;
                }
                if (ids.Count > 0)
                {
                    result.Add(ids);
                }
            }
            if (result.Count == 0 && keyIds.Count > 0)
            {
                result.Add(keyIds);
            }
            return result;
        }

        private static Dictionary<string, object> Ids(Dictionary<string, object> row)
        {
            return row.Where(f => f.Key.EndsWith("_uniq_id") || f.Key == "pref_key")
                      .ToDictionary(f => f.Key, f => f.Value);
        }

        /// <summary>
        /// A row matches when each id field it has equals the filter's; a row with none of the
        /// filter's fields matches only a look-up, never a removal.
        /// </summary>
        private static bool Matches(Dictionary<string, object> row, Dictionary<string, object> ids, bool removal)
        {
            bool any = false;
            foreach (KeyValuePair<string, object> field in ids)
            {
                if (row.ContainsKey(field.Key))
                {
                    if (row[field.Key].ToString() != field.Value.ToString())
                    {
                        return false;
                    }
                    any = true;
                }
            }
            return any || !removal;
        }
    }
}
