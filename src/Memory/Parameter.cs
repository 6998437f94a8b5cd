using System;
using Designer.Core;

namespace Designer.Memory
{
    /// <summary>
    /// パラメータ情報
    /// One cell (x, y) of a "Parameters" group of a component descriptor. DescLoader makes one per
    /// named cell. The string address names the cell as "category:element:elementNo:parameter:
    /// parameterNo:x:y" and holds no '/', because it is sent as the last part of "512/cptNo/addr".
    /// </summary>
    [Serializable()]
    public class Parameter : Info
    {
        protected string m_elm;
        protected int m_elmNo;
        protected int m_x;
        protected int m_y;
        protected string m_prm;
        protected string m_categoryName;
        protected int m_prmNo;
        protected int m_assign;
        protected string m_prmType;
        protected CmdAttrVal.MAPI_LINK_TYPE m_linkType;
        protected string m_name;
        protected int m_sortPriority;
        protected int m_subSortPriority;

        /// <summary>
        /// 要素名
        /// </summary>
        public string Element { get { return m_elm; } }
        /// <summary>
        /// 要素番号
        /// </summary>
        public int ElementNo { get { return m_elmNo; } }
        /// <summary>
        /// 配列 X
        /// </summary>
        public int PrmX { get { return m_x; } }
        /// <summary>
        /// 配列 Y
        /// </summary>
        public int PrmY { get { return m_y; } }
        /// <summary>
        /// 制御パラメタ名称
        /// </summary>
        public string Prm { get { return m_prm; } }
        /// <summary>
        /// 制御パラメタ番号
        /// </summary>
        public int PrmNo { get { return m_prmNo; } }
        /// <summary>
        /// 割付情報 (CmdAttrVal.PRM_ASSIGN bits)
        /// </summary>
        public int Assign { get { return m_assign; } }
        /// <summary>
        /// パラメタタイプ
        /// </summary>
        public string PrmType { get { return m_prmType; } }
        /// <summary>
        /// リンクタイプ
        /// </summary>
        public CmdAttrVal.MAPI_LINK_TYPE LinkType { get { return m_linkType; } }
        /// <summary>
        /// 表示名
        /// </summary>
        public string Name { get { return m_name; } }
        /// <summary>
        /// 表示順 (of the Parameters group; 99999 when the descriptor gives none)
        /// </summary>
        public int SortPriority { get { return m_sortPriority; } }
        /// <summary>
        /// 配列順 (within the group; 99999 when the descriptor gives none)
        /// </summary>
        public int SubSortPriority { get { return m_subSortPriority; } }

        /// <summary>
        /// 文字列アドレス
        /// </summary>
        public string StringAddr
        {
            get { return m_categoryName + ":" + GetStringAddrForNonCategory(); }
        }

        /// <summary>
        /// 数値アドレス "elementNo/parameterNo/x/y"
        /// </summary>
        public string NumberAddr
        {
            get { return m_elmNo + "/" + m_prmNo + "/" + m_x + "/" + m_y; }
        }

        public Parameter(Component parent, string elm, int elmNo, int x, int y, string prm, string categoryName, int prmNo,
                         int assign, string prmType, CmdAttrVal.MAPI_LINK_TYPE linkType, string name, int sortPriority, int subSortPriority)
            : base(parent)
        {
            m_elm = elm;
            m_elmNo = elmNo;
            m_x = x;
            m_y = y;
            m_prm = prm;
            m_categoryName = categoryName;
            m_prmNo = prmNo;
            m_assign = assign;
            m_prmType = prmType;
            m_linkType = linkType;
            m_name = name;
            m_sortPriority = sortPriority;
            m_subSortPriority = subSortPriority;

            SetUniqID(StringAddr);
        }

        /// <summary>
        /// The address without the category name. Parameters of different components of the same
        /// kind (a gang edit group) compare equal on it.
        /// </summary>
        public string GetStringAddrForNonCategory()
        {
            return m_elm + ":" + m_elmNo + ":" + m_prm + ":" + m_prmNo + ":" + m_x + ":" + m_y;
        }

        /// <summary>
        /// The X index when the parameter is one of a row along X (its component holds the same
        /// element and parameter at another X), else null. A remote position is the component's
        /// base position plus this X.
        /// </summary>
        public int? GetX()
        {
            Component cpt = Parent as Component;
            if (cpt != null)
            {
                foreach (Parameter p in cpt.Parameters)
                {
                    if (p.m_x != m_x && p.m_elm == m_elm && p.m_elmNo == m_elmNo && p.m_prm == m_prm && p.m_prmNo == m_prmNo)
                    {
                        return m_x;
                    }
                }
            }
            return null;
        }
    }
}
