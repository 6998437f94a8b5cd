using System;
using System.Collections.Generic;

namespace Designer.Core
{
    /// <summary>
    /// 情報リスト
    /// A list of information objects that reports additions and removals made through AddInfo and
    /// DelInfo. Plain List methods (Add, Remove, Clear) change the list silently, so loaders fill a
    /// list without notifying anybody and views hear only of later edits.
    /// </summary>
    [Serializable]
    public class Infos<T> : List<T>, IDisposable
    {
        /// <summary>
        /// 追加通知 (raised after the item is in the list; e.Info is the item)
        /// </summary>
        [field: NonSerialized]
        public event AddEventHandler AddNotify;

        /// <summary>
        /// 削除通知 (raised after the item has left the list; e.Info is the item)
        /// </summary>
        [field: NonSerialized]
        public event DelEventHandler DelNotify;

        private bool m_modify = false;

        public Infos()
        {
        }

        /// <summary>
        /// 追加
        /// </summary>
        public bool AddInfo(T info)
        {
            Add(info);
            m_modify = true;
            if (AddNotify != null)
            {
                AddNotify(this, MakeArgs(info));
            }
            return true;
        }

        /// <summary>
        /// 削除. Returns false when the item is not in the list; nothing is reported then.
        /// </summary>
        public bool DelInfo(T info)
        {
            bool ret = Remove(info);
            if (ret)
            {
                m_modify = true;
                if (DelNotify != null)
                {
                    DelNotify(this, MakeArgs(info));
                }
            }
            return ret;
        }

        /// <summary>
        /// 検索. Items that are Info are matched on their UniqID, other items on their text. The
        /// compare ignores case, since GUID ids are written both in lower case (Guid.ToString("B"))
        /// and in upper case (the GUID constants). Returns the first match or default(T).
        /// </summary>
        public T FindInfo(string uniqId)
        {
            foreach (T item in this)
            {
                if (item == null)
                {
                    continue;
                }
                Info info = item as Info;
                string id = (info != null) ? info.UniqID : item.ToString();
                if (string.Equals(id, uniqId, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The modified flag is set by AddInfo and DelInfo and cleared by ResetModify; changes
        /// inside the items are reported by the items themselves.
        /// </summary>
        public bool GetModify()
        {
            return m_modify;
        }

        public bool ResetModify()
        {
            m_modify = false;
            return true;
        }

        /// <summary>
        /// 廃棄: disposes the items that can be disposed, empties the list and drops the listeners.
        /// </summary>
        public void Dispose()
        {
            foreach (T item in this.ToArray())
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            Clear();
            AddNotify = null;
            DelNotify = null;
        }

        private static InfoEventArgs MakeArgs(T info)
        {
            InfoEventArgs args = new InfoEventArgs();
            args.Info = info;
            Info data = info as Info;
            if (data != null)
            {
                args.Key = data.UniqID;
            }
            return args;
        }
    }
}
