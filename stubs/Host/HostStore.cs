// Stand-in of the native host program (not the product's host): its project store, kept in a
// folder that outlives the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Host
{
    /// <summary>
    /// The project the stand-in host holds: a working folder and tables of rows (devices,
    /// preferences, sheets' data, zones, groups, external devices ...), one table per sc_cmd name,
    /// and the components each device was given (cpt_info from the sheets, cpts from the main window).
    /// A row is a dictionary as the designer sends it; a table whose rows carry an id (e.g.
    /// dev_uniq_id) keeps one row per id. All lives under one folder (Root: the environment
    /// variable DESIGNER_HOST_STORE, else DesignerHost in the user's local application data):
    /// the preferences (preference.xml) are written when set; a saved project (Project/: its
    /// tables, the working folder's files, a style saved with it) is written by Save and read
    /// back by Load.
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

        /// <summary>Where the designer keeps its sheets; the settings live two levels up (Root).</summary>
        public string WorkingFolder { get; private set; }
        public string Root { get; private set; }

        private string ProjectFolder { get { return Path.Combine(Root, "Project"); } }

        /// <summary>The designer's current style (its StylePath: the settings folder's Style).</summary>
        public string StyleFile { get { return Path.Combine(Root, "Style", "DesigerStyle.xml"); } }

        /// <summary>The style saved with the project.</summary>
        public string ProjectStyleFile { get { return Path.Combine(ProjectFolder, "DesigerStyle.xml"); } }

        public HostStore()
        {
            Root = Environment.GetEnvironmentVariable("DESIGNER_HOST_STORE");
            if (string.IsNullOrEmpty(Root))
            {
                Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DesignerHost");
            }
            WorkingFolder = Path.Combine(Root, "Work", "Project");
            ReadTable(Path.Combine(Root, "preference.xml"), "preference");
            if (Table("preference").Count == 0)
            {
                // The host's preferences at its first run: the sheets' audio flow (Ctrl+T toggles it) off.
                Set("preference", new List<Dictionary<string, object>> { new Dictionary<string, object> { { "pref_key", "Designer:Sheet:AudioFlow" }, { "pref_val", "False" } } });
            }
        }

        /// <summary>
        /// The saved project in place of the one held (the preferences stay): its tables and its
        /// working folder's files. False (and the project held kept) when none was saved.
        /// </summary>
        public bool Load()
        {
            string tables = Path.Combine(ProjectFolder, "Tables");
            if (!Directory.Exists(tables))
            {
                return false;
            }
            New();
            foreach (string file in Directory.GetFiles(tables, "*.xml"))
            {
                ReadTable(file, Path.GetFileNameWithoutExtension(file));
            }
            Copy(Path.Combine(ProjectFolder, "Work"), WorkingFolder);
            return true;
        }

        /// <summary>An empty project: no tables but the preferences, an empty working folder.</summary>
        public void New()
        {
            foreach (string table in m_tables.Keys.Where(t => t != "preference").ToList())
            {
                m_tables.Remove(table);
            }
            Copy(null, WorkingFolder);
        }

        /// <summary>Keeps the project held: its tables, the working folder's files and, when asked, the current style.</summary>
        public void Save(bool withStyle)
        {
            string tables = Path.Combine(ProjectFolder, "Tables");
            Copy(null, tables);
            foreach (string table in m_tables.Keys.Where(t => t != "preference"))
            {
                WriteTable(Path.Combine(tables, table + ".xml"), table);
            }
            Copy(WorkingFolder, Path.Combine(ProjectFolder, "Work"));
            if (withStyle && File.Exists(StyleFile))
            {
                File.Copy(StyleFile, ProjectStyleFile, true);
            }
        }

        private void ReadTable(string file, string table)
        {
            if (File.Exists(file))
            {
                m_tables[table] = DesignerHost.DecodeVals(File.ReadAllText(file));
            }
        }

        private void WriteTable(string file, string table)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, DesignerHost.Encode(Table(table)));
        }

        /// <summary>Makes to an empty folder, then a copy of from's files and folders (none when from is null or missing).</summary>
        private static void Copy(string from, string to)
        {
            if (Directory.Exists(to))
            {
                Directory.Delete(to, true);
            }
            Directory.CreateDirectory(to);
            if (from == null || !Directory.Exists(from))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        /// <summary>All rows of a table.</summary>
        public List<Dictionary<string, object>> All(string table)
        {
            return Get(table, new Dictionary<string, object>(), new List<Dictionary<string, object>>());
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

        /// <summary>Adds each row, or updates the row with the same id. True when a row or a value is new.</summary>
        public bool Set(string table, List<Dictionary<string, object>> vals)
        {
            List<Dictionary<string, object>> rows = Table(table);
            string idKey;
            s_idKeys.TryGetValue(table, out idKey);
            bool changed = false;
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
                    changed = true;
                }
                else
                {
                    foreach (KeyValuePair<string, object> field in val)
                    {
                        changed |= !row.ContainsKey(field.Key) || row[field.Key].ToString() != field.Value.ToString();
                        row[field.Key] = field.Value;
                    }
                }
            }
            if (changed && table == "preference")
            {
                WriteTable(Path.Combine(Root, "preference.xml"), table);
            }
            return changed;
        }

        /// <summary>Removes the rows matching the filter rows.</summary>
        public void Del(string table, Dictionary<string, object> key, List<Dictionary<string, object>> filters)
        {
            List<Dictionary<string, object>> ids = IdFilters(key, filters);
            Table(table).RemoveAll(r => ids.Any(f => Matches(r, f, true)));
        }

        /// <summary>
        /// A row of a table without ids (the components each device was given, cpt_info and
        /// cpts): the rows holding all of match's fields are removed, then row is added (none when null).
        /// </summary>
        public void Keep(string table, Dictionary<string, object> match, Dictionary<string, object> row)
        {
            Table(table).RemoveAll(r => match.All(f => r.ContainsKey(f.Key) && r[f.Key].ToString() == f.Value.ToString()));
            if (row != null)
            {
                Table(table).Add(row);
            }
        }

        /// <summary>A component address placed on a device (add_cpt_info), kept with the project.</summary>
        public void AddComponent(string device, string address)
        {
            Dictionary<string, object> component = new Dictionary<string, object> { { "deviceGUID", device }, { "prmAddr", address } };
            Keep("cpt_info", component, component);
        }

        public void DelComponent(string device, string address)
        {
            Keep("cpt_info", new Dictionary<string, object> { { "deviceGUID", device }, { "prmAddr", address } }, null);
        }

        /// <summary>The component addresses placed on a device.</summary>
        public List<string> Components(string device)
        {
            return Table("cpt_info").Where(r => r["deviceGUID"].ToString() == device).Select(r => r["prmAddr"].ToString()).ToList();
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
