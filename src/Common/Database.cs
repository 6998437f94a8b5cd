/*
 * Caches per-object property dictionaries in memory, keyed by object name, with each read and
 * write of the shared map serialized by one mutex. GetData hands out a copy of a cached entry. The
 * model and speaker lookups fall back to a connector query on a miss and cache the first returned
 * row. DatabaseInstance lazily creates one shared Database reached through instance().
 */
using System.Collections.Generic;
using System.Threading;
using Designer.Connector;
using Designer.Diagram;

namespace Designer.Common
{
    public class Database
    {
        // キー
        Dictionary<string, Dictionary<string, object>> m_database 
            = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// ミューテックス
        /// </summary>
        Mutex m_mutex = new Mutex();

        /// <summary>
        /// Stores the given dictionary itself, not a copy, replacing any earlier entry under the
        /// same name; the result is always true.
        /// </summary>
        public bool SetData(string objname, Dictionary<string, object> database)
        {
            bool ret = true;
            m_mutex.WaitOne();
            if (m_database.ContainsKey(objname))
            {
                m_database[objname] = database;
            }
            else
            {
                m_database.Add(objname, database);
            }
            m_mutex.ReleaseMutex();

            return ret;
        }
        public Dictionary<string, object> GetData(string objname)
        {
            Dictionary<string, object> ret = null;
            m_mutex.WaitOne();
            if (m_database.ContainsKey(objname))
            {
                // Returns a new dictionary with the same entries, so callers can add or remove
                // keys without changing the cache, though the values themselves stay shared.
                ret = new Dictionary<string, object>(m_database[objname]);
            }
            m_mutex.ReleaseMutex();
            return ret;
        }

        public Dictionary<string, object> GetDeviceModelData(string model)
        {
            Dictionary<string, object> ret = GetData(model);
            // The mutex is not held between this check and SetData, so two callers missing at once
            // can each run the query, and the later SetData replaces the earlier row.
            if (ret == null)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("database_key", model);

                List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
                ConnectorInterface.get("view_doc_get_model_info", key, ref results);

                if (results.Count > 0)
                {
                    // Only the first row is used; on this path the caller receives the very
                    // dictionary placed in the cache, while later hits get copies.
                    ret = results[0];
                    SetData(model, ret);
                }
            }

            return ret;
        }
        public Dictionary<string, object> GetSpeakerInfo()
        {
            Dictionary<string, object> ret = GetData(ExternalSpeakerNode.ObjectName);
            if (ret == null)
            {
                Dictionary<string, object> key = new Dictionary<string, object>();
                key.Add("database_key", ExternalSpeakerNode.ObjectName);

                List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
                ConnectorInterface.get("view_doc_get_speakers_info", key, ref results);

                if (results.Count > 0)
                {
                    ret = results[0];
                    SetData(ExternalSpeakerNode.ObjectName, ret);
                }
            }

            return ret;
        }

        #region 各種情報の解放

        public bool Clear()
        {
            bool ret = true;
            m_mutex.WaitOne();
            m_database.Clear();
            m_mutex.ReleaseMutex();

            return ret;
        }

        #endregion 各種情報の解放
    }

    public sealed class DatabaseInstance
    {
        static Database database;
        public  static Database instance()
        {
            if (null == database)
            {
                database = new Database();
            }
            return database;
        }
    }
}
