/*
 * Abstract base for designer objects that adds a name, a path and a size to Info; each setter
 * stores the value and then calls CallSetNotify with the property's name.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Memory
{
    [Serializable()]
    public abstract class ObjectBase : Designer.Core.Info
    {
        private string m_name = String.Empty;
        private string m_path = String.Empty;
        private Size m_size = new Size();

        public string Name {
            get { return m_name; }
            set { m_name = value; CallSetNotify(Utility.GetPropName(() => Name), null); }
        }
        public string Path {
            get { return m_path; }
            set { m_path = value; CallSetNotify(Utility.GetPropName(() => Path), null); }
        }
        public Size Size {
            get { return m_size; }
            set { m_size = value; CallSetNotify(Utility.GetPropName(() => Size), null); }
        }
        public ObjectBase(Designer.Core.Info parent) : base(parent)
        {
            // Category and Text each call SetUniqID again in their own constructors after this one
            // runs.
            SetUniqID("");
        }
    }
}
