/*
 * Base for designer data objects that hold a parent link, a modified flag and an ID, and raise
 * SetNotify when a value is set. A subclass calls CallSetNotify after a change. Handlers get an
 * InfoEventArgs that carries the changed object, a key and the previous value. The object then
 * counts as modified until ResetModify clears it.
 */
using System;
using System.ComponentModel;

namespace Designer.Core {

    /// <summary>
    /// Changeイベント引数
    /// </summary>
    public class InfoEventArgs : EventArgs {
        protected string m_key = "";
        protected object m_info = null;
        protected object m_beforeinfo = null;
        public string Key {
            get { return m_key; }
            set { m_key = value; }
        }
        public object Info {
            get { return m_info; }
            set { m_info = value; }
        }
        /// <summary>
        /// Value before the change, as passed to CallSetNotify; null when the caller gave none.
        /// </summary>
        public object Before {
            get { return m_beforeinfo; }
            set { m_beforeinfo = value; }
        }

        #region 初期化
        public InfoEventArgs() {
        }

        #endregion
    }

    /// <summary>
    /// Info
    /// </summary>
    [Serializable]
    public abstract class Info : IDisposable {

        /// <summary>
        /// セット
        /// </summary>
        public event SetEventHandler SetNotify;

        #region プロパティ

        /// <summary>
        /// Parent
        /// </summary>
        [Browsable(false)]
        public Info Parent {
            get { return m_parent; }
        }
        [Browsable(false)]
        public string UniqID {
            get { return m_uniqID; }
        }

        private Info m_parent;
        private bool m_modify = false;
        private string m_uniqID = "";

        #endregion
        #region 実体

        #region 初期化
        public Info(Info parent) {
            m_parent = parent;

        }
        public virtual void Dispose() {

        }

        /// <summary>
        /// Shallow copy through MemberwiseClone: the modified flag, UniqID and the SetNotify
        /// subscriber list carry over to the copy, and only the parent is replaced, by the argument
        /// or null by default.
        /// </summary>
        public virtual T Clone<T>(Info parent = null) {
            T data = (T)MemberwiseClone();
            Info info = data as Info;
            if (info != null) {
                info.m_parent = parent;
            }
            return data;
        }
        #endregion

        #region 状態取得
        public virtual bool GetModify() {
            return m_modify;
        }
        public bool ResetModify() {
            bool ret = true;
            m_modify = false;
            return ret;
        }
        #endregion

        #region 通知

        protected bool SetUniqID(string id) {
            bool ret = true;
            m_uniqID = id;
            return ret;
        }

        /// <summary>
        /// Notifies with an empty key and no previous value, and marks the object modified.
        /// </summary>
        protected bool CallSetNotify() {
            return CallSetNotify("", null);
        }

        protected bool CallSetNotify(string key, object before = null, bool isSaveInfo = true) {
            bool ret = true;
            InfoEventArgs args = new InfoEventArgs();
            args.Info = this;
            args.Before = before;
            args.Key = key;

            // Handlers run before m_modify is set, so a handler that calls GetModify still sees
            // the earlier state.
            if (SetNotify != null) {
                SetNotify(this, args);
            }
            // Passing false raises the event without marking the object modified.
            if (isSaveInfo == true) {
                m_modify = true;
            }
            return ret;
        }
        #endregion
        #endregion

    }
}
