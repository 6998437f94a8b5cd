/*
 * Wraps a single connector object, held in one static field, behind static methods that take
 * dictionaries instead of text. Each call turns the key dictionary into a Map XML string and the
 * value list into a List XML string through Serializer.encode. It then runs a garbage collection
 * and hands both strings to the stored IObject method of the same name; get also decodes the
 * returned value text back into the caller's list. setInstance has to run first: until then the
 * field is null, the forwarded call throws, and the catch turns that into false, as it does for
 * encoding failures and any other exception.
 */
using System;
using System.Collections.Generic;

namespace Designer.Connector
{
    public sealed class ConnectorInterface
    {
        /// <summary>Command names some sequences send through these constants.</summary>
        public const string CMD_ADD_NETWORK_DEVICES = "asc_cmd:add_network_device";
        /// <summary>
        /// Command names are plain text passed as the command argument; nothing in this class
        /// checks that a command is one of these constants.
        /// </summary>
        public const string CMD_SET_NETWORK_DEVICES_FOR_MATCH_INFO = "asc_cmd:set_network_device_match_info";
        public const string CMD_SETDATA_PRM_VAL = "setData_prm_val";

        /// <summary>Values of the "operation" and "object_type" keys.</summary>
        public const string VAL_ACTION_ADD = "add";
        public const string VAL_ACTION_DEL = "del";
        public const string VAL_OBJ_TYPE_COMPONENT = "component";

        /// <summary>Reply results: still running (1) and failed (0x80000000); anything else is done.</summary>
        public static class ResultCode
        {
            public const uint RESULT_INITIALIZED = 1u;
            public const uint RESULT_OTHER_FAILED = 0x80000000u;
        }

        /// <summary>
        /// Returns whatever setInstance last stored, or null if it has not run yet; callers of the
        /// returned object must pass already-encoded strings.
        /// </summary>
        public static IObject instance()
        {
            return m_connector;
        }

        /// <summary>
        /// 要求を送信する
        /// </summary>
        /// <param name="reqUID">応答者は要求発行者にユニークな識別子(※)</param>
        /// <param name="command">相手方に送信するメッセージ</param>
        /// <param name="key">keyの情報を記述したMapベースの辞書型情報</param>
        /// <param name="vals">値の情報を記述したMapベースの辞書型情報のリスト</param>
        /// <returns>成否</returns>
        public static bool request(string reqUID, string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                // Both strings start empty and encode writes them only on success, so an early
                // false return never forwards half-built text.
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                // Forces a full collection after encoding and before the forward, so every call
                // also waits for that collection.
                GC.Collect();
                // The connector's own boolean becomes the result; a null connector throws here and
                // the catch returns false.
                return m_connector.request(reqUID, command, key_, val_ );
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 応答を送信する
        /// </summary>
        /// <param name="reqUID">	応答者は受領した要求の識別子(※)</param>
        /// <param name="command">相手方に送信するメッセージ</param>
        /// <param name="key">keyの情報を記述したMapベースの辞書型情報</param>
        /// <param name="vals">値の情報を記述したMapベースの辞書型情報のリスト</param>
        ///  <param name="result">結果情報</param>
        ///  <param name="progress">進捗パーセンテージ</param>
        /// <returns>成否</returns>
        public static bool reply(string reqUID, string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals, UInt32 result, Int32 progress)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                GC.Collect();
                // result and progress are forwarded as given, with no range check, so a progress
                // outside 0 to 100 reaches the connector unchanged.
                return m_connector.reply(reqUID, command, key_, val_, result, progress );
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// HMからHMへ通知を発行する
        /// </summary>
        /// <param name="command">相手方に送信するメッセージ</param>
        /// <param name="key">keyの情報を記述したMapベースの辞書型情報</param>
        /// <param name="vals">値の情報を記述したMapベースの辞書型情報のリスト</param>
        /// <returns>成否</returns>
        public static bool notify(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                GC.Collect();
                // The connector's notify is called without using any return value, so this method
                // reports true whenever the call does not throw.
                m_connector.notify(command, key_, val_);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Like request but without an identifier; add, del and set differ only in which connector
        /// method receives the command and the two encoded strings.
        /// </summary>
        public static bool add(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                GC.Collect();
                return m_connector.add(command, key_, val_ );
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool del(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                GC.Collect();
                return m_connector.del(command, key_, val_ );
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool set(string command, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }
                GC.Collect();
                return m_connector.set(command, key_, val_ );
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// vals is both input and output: its current contents are encoded and sent, and on success
        /// it is cleared and refilled from the text the connector writes back.
        /// </summary>
        public static bool get(string command, Dictionary<string, object> key, ref List<Dictionary<string, object>> vals)
        {
            try
            {
                String key_ = "";
                String val_ = "";
                if (!Serializer.encode(ref key_, key))
                {
                    return false;
                }

                if (!Serializer.encode(ref val_, vals))
                {
                    return false;
                }

                // The connector may overwrite val_ through the ref parameter; if it returns false,
                // vals is left exactly as the caller passed it.
                bool res = m_connector.get(command, key_, ref val_ );

                if (res)
                {
                    // Clearing first matters because decode appends to the list. If the returned
                    // text is empty, decode succeeds and vals ends up empty; if decoding fails
                    // partway, vals keeps the maps added before the failure.
                    vals.Clear();
                    res = Serializer.decode(ref vals, val_);
                }
                GC.Collect();
                return res;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Replaces any previously stored connector and always returns true; storing null makes
        /// every later call return false.
        /// </summary>
        public static bool setInstance( IObject io )
        {
            m_connector = io;
            return true;
        }

        /// <summary>
        /// Read by every static method at the time of each call, so a later setInstance redirects
        /// all subsequent calls.
        /// </summary>
        private static IObject m_connector;
    }


}
