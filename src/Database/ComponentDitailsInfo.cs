using System.Collections.Generic;

namespace Designer.Database
{
    //元件执行时当条信息
    class ComponentDitailsInfo : ObjectDitailsInfo
    {
        /// <summary>
        /// Starts as string.Empty rather than null, and the setter stores whatever it is given,
        /// null included.
        /// </summary>
        private string m_fixedCptID = string.Empty;
        /// <summary>
        /// 固定设备编号
        /// </summary>
        public string FixedComponentID
        {
            get { return m_fixedCptID; }
            set { m_fixedCptID = value; }
        }

        /// <summary>
        /// Capacity is kept as text; nothing here parses it or checks its range.
        /// </summary>
        private string m_capacity = string.Empty;
        /// <summary>
        /// 容量
        /// </summary>
        public string Capacity
        {
            get { return m_capacity; }
            set { m_capacity = value; }
        }

    }

    //节点、元件初始化信息
    class ComponentInitializeInfo
    {
        private List<KeyValuePair<string, object>> m_parameters;
        /// <summary>
        /// 连接点初始化参数
        /// </summary>
        public List<KeyValuePair<string, object>> Parameters
        {
            // There is no setter, so the list cannot be replaced after construction, but callers
            // can still add or remove entries through this reference.
            get { return m_parameters; }
        }

        /// <summary>
        /// 连接点初始化参数类
        /// </summary>
        public ComponentInitializeInfo(List<KeyValuePair<string, object>> parameters)
        {
            // The caller's list is stored as it is, not copied, so later changes to it show
            // through Parameters; a null argument is kept too.
            m_parameters = parameters;
        }
    }
}
