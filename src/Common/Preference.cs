/*
 * Reads and writes user preferences through the connector's "sc_cmd:preference" command, where
 * each entry is a dictionary with a "pref_key" and, when there is a value, a "pref_val". The
 * readers build a list of key-only entries and pass it by reference to ConnectorInterface.get,
 * then read the values back out of that same list. The writers build key/value entries and pass
 * them to ConnectorInterface.set with empty options.
 */
#nullable enable
using Designer.Connector;
using System;
using System.Collections.Generic;

namespace Designer.Common
{
    /// <summary>
    /// All members are static and share no state; each call builds its own request list.
    /// </summary>
    class Preference
    {
        /// <summary>
        /// ユーザーの設定情報を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetPreferenceValue(string key)
        {
            // Only the first entry of this list is read after the call, so the reply for the
            // single requested key must come back at index 0.
            List<Dictionary<string, object>> pref_key = new List<Dictionary<string, object>>();
            var dkey = new Dictionary<string, object>
            {
                { "pref_key" , key }
            };
            pref_key.Add(dkey);

            // A failed call, an empty reply list and a first entry without "pref_val" all give
            // string.Empty, so the caller cannot tell an unset preference from a failed read.
            if (!ConnectorInterface.get("sc_cmd:preference", new Dictionary<string, object>(), ref pref_key))
            {
                return string.Empty;
            }

            if(0>= pref_key.Count)
            {
                return string.Empty;
            }

            if( !pref_key[0].ContainsKey("pref_val") )
            {
                return string.Empty;
            }

            return pref_key[0]["pref_val"];
        }

        /// <summary>
        /// キーに指定したユーザーの設定情報を取得する
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static Dictionary<string, object> GetPreferenceValues(List<string> keys)
        {
            // Every requested key starts as string.Empty, and this is what the caller gets for all
            // keys if the connector call fails; a duplicate key makes Add throw ArgumentException.
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (string key in keys)
            {
                values.Add(key, string.Empty);
            }

            List<Dictionary<string, object>> pref = new List<Dictionary<string, object>>();
            foreach (string key in keys)
            {
                var dkey = new Dictionary<string, object>
                {
                    { "pref_key" , key }
                };
                pref.Add(dkey);
            }

            // All keys are fetched in one call, and the reply entries are matched by key text
            // rather than by position.
            if (!ConnectorInterface.get("sc_cmd:preference", new Dictionary<string, object>(), ref pref))
            {
                return values;
            }

            // The first reply entry whose "pref_key" text equals the key sets the result. A match
            // without "pref_val", or no match at all, leaves pref_val null, and that null then
            // replaces the empty default. Values come back as strings through ToString, while
            // GetPreferenceValue returns the raw object.
            foreach (string key in keys)
            {
                string? pref_val = null;
                foreach (Dictionary<string, object> getPref in pref)
                {
                    if (!getPref.ContainsKey("pref_key"))
                    {
                        continue;
                    }

                    if(getPref["pref_key"].ToString() != key)
                    {
                        continue;
                    }

                    if( !getPref.ContainsKey("pref_val") )
                    {
                        break;
                    }

                    pref_val = getPref["pref_val"].ToString();
                    break;
                }

                values[key] = pref_val!;
            }

            return values;
        }

        /// <summary>
        /// ユーザーの設定情報を保存する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool SetPreferenceValue(string key , object value)
        {
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { "pref_key" , key },
                { "pref_val" , value }
            };
            Dictionary<string, object> options = new Dictionary<string, object>();

            // Returns the connector's success flag as it is.
            return ConnectorInterface.set("sc_cmd:preference", options, new List<Dictionary<string, object>>() { values });
        }

        /// <summary>
        /// ユーザーの設定情報を保存する
        /// </summary>
        /// <param name="pref"></param>
        /// <returns></returns>
        public static bool SetPreferenceValues(Dictionary<string, object> pref)
        {
            // Each pair becomes one key/value entry, and all of them are sent in a single set
            // call; an empty dictionary sends an empty list.
            List<Dictionary<string, object>> preferences = new List<Dictionary<string, object>>();

            foreach ( KeyValuePair<string, object> key in pref )
            {
                var value = new Dictionary<string, object>
                {
                    { "pref_key" , key.Key },
                    { "pref_val" , key.Value }
                };

                preferences.Add(value);
            }

            Dictionary<string, object> options = new Dictionary<string, object>();

            return ConnectorInterface.set("sc_cmd:preference", options, preferences);
        }
    }
}
