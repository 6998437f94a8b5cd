using System;
using System.Collections.Generic;

namespace Designer.Core
{
    /// <summary>
    /// ホスト接続
    /// The designer main window's link to its host. Each command goes out as the command name and
    /// its values written as JSON text (JsonConverter) through the host's Designer.IObject, which
    /// the start hands over with setInstance. A get carries the request in the same text the host
    /// fills with its answer; the answer is read back into the caller's dictionary. Later replies
    /// and notifications come back through the host's own calls into the program, not through
    /// here. Without a host every call returns false.
    /// </summary>
    public static class ConnecterInterface
    {
        private static IObject m_instance = null;

        /// <summary>
        /// ホストの登録 (null disconnects)
        /// </summary>
        public static void setInstance(IObject instance)
        {
            m_instance = instance;
        }

        /// <summary>
        /// 設定
        /// </summary>
        public static bool set(string command, Dictionary<string, object> info)
        {
            IObject host = m_instance;
            return (host != null) && host.set(command, JsonConverter.toJson(Values(info)));
        }

        /// <summary>
        /// 取得. On success the dictionary is replaced by the host's answer.
        /// </summary>
        public static bool get(string command, ref Dictionary<string, object> info)
        {
            IObject host = m_instance;
            if (host == null)
            {
                return false;
            }
            string text = JsonConverter.toJson(Values(info));
            if (false == host.get(command, ref text))
            {
                return false;
            }
            info = string.IsNullOrEmpty(text) ? new Dictionary<string, object>() : JsonConverter.fromJson(text);
            return true;
        }

        /// <summary>
        /// 追加
        /// </summary>
        public static bool add(string command, Dictionary<string, object> info)
        {
            IObject host = m_instance;
            return (host != null) && host.add(command, JsonConverter.toJson(Values(info)));
        }

        /// <summary>
        /// 削除
        /// </summary>
        public static bool del(string command, Dictionary<string, object> info)
        {
            IObject host = m_instance;
            return (host != null) && host.del(command, JsonConverter.toJson(Values(info)));
        }

        /// <summary>
        /// 通知
        /// </summary>
        public static bool ntf(string command, Dictionary<string, object> info)
        {
            IObject host = m_instance;
            return (host != null) && host.notify(command, JsonConverter.toJson(Values(info)));
        }

        private static Dictionary<string, object> Values(Dictionary<string, object> info)
        {
            return info ?? new Dictionary<string, object>();
        }
    }
}
