/*
 * Lets the user drop a copy of a prototype object onto the diagram with a single click. The caller
 * sets the prototype and its parameter list before the tool starts. Start puts the prototype in
 * the view's default layer, mouse moves drag it under the cursor, and mouse-up builds a new node
 * or text node and hands it to the view's EditAdd. Stop takes the prototype out of the view and
 * clears both values, so they must be set again before the next use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;

namespace Designer.UI
{
    [Serializable]
    class ClickCreateTool : GoTool
    {
        private GoObject m_Prototype = null;
        private List<object> m_prmList = null;

        public ClickCreateTool(GoView view)
            : base(view)
        {
        }

        public override void Start()
        {
            if (this.View == null) return;
            if (this.Prototype == null) return;

            // The prototype is added to the view here rather than in the Prototype setter, because
            // the setter only stores the first value it is given.
            this.View.Layers.Default.Add(this.Prototype);
        }
        
        public override void Stop()
        {
            if (this.Prototype == null) return;
            this.Prototype.Remove();
            m_Prototype = null;
            // The parameter list is cleared only when a prototype exists, because of the early
            // return above.
            this.m_prmList = null;
        }

        public override void DoMouseMove()
        {
            if (this.Prototype == null) return;

            // A DiagramNode prototype is placed by its offset; any other prototype is moved by its
            // location.
            DiagramNode node = this.Prototype as DiagramNode;
            if (node != null)
                node.RelocationOffset(base.LastInput.DocPoint, this.View, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            else
                this.Prototype.Location = base.LastInput.DocPoint;
        }

        public override void DoMouseUp()
        {
            if (this.View == null) return;
            if (this.Prototype == null) return;
            if (this.PrmList == null) return;
            // The second mouse-up of a double-click is ignored, so a double-click creates at most
            // one object.
            if (this.LastInput.DoubleClick) return;

            GoObject newPackage = null;
            if (this.Prototype is DiagramNode)
            {
                DiagramNode org = (this.Prototype as DiagramNode);
                int newIdnumber = 0;
                DiagramDoc doc = this.View.Document as DiagramDoc;
                // newIdnumber is filled in by reference with the document's next component number
                // and becomes the new node's number.
                doc.GetNextComponentNo(ref newIdnumber);
                
                // The parameter dictionaries are rewritten in place, so the list passed to EditAdd
                // below carries the new number. For example, with newIdnumber 12, a prmAddr of
                // "a/7/b" becomes "a/12/b". Values with no '/' are left unchanged.
                foreach (Dictionary<string, object> prop in this.PrmList)
                {
                    if (prop.ContainsKey("prmAddr"))
                    {
                        string[] prmText = prop["prmAddr"].ToString().Split('/');
                        if (prmText.Length >= 2)
                        {
                            prmText[1] = newIdnumber.ToString();
                            prop["prmAddr"] = string.Join("/", prmText);
                        }
                    }
                }

                DiagramNode newNode = new DiagramNode(Guid.NewGuid(),newIdnumber, org.Category, org.Component, org.DevUID, org.Label.Text, this.View.GridCellSize);
                // The new node takes its position from the prototype's icon, which is where the
                // last mouse move placed it.
                newNode.RelocationOffset(org.Icon.Location, this.View, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                newNode.Type = org.Type;
                newPackage = newNode;
            }
            else if (this.Prototype is DiagramTextNode)
            {
                // A text node is copied as it is and gets no component number.
                newPackage = (this.Prototype as DiagramTextNode).Copy();
            }

            if (newPackage != null)
            {
                List<object> paramList = new List<object>();
                Dictionary<string, object> newObjectDic = new Dictionary<string, object>();
                newObjectDic.Add("object", newPackage);
                newObjectDic.Add("list", this.PrmList);
                paramList.Add(newObjectDic);

                DiagramView view = this.View as DiagramView;
                view.EditAdd(paramList, true);
            }
        }

        public GoObject Prototype
        {
            get { return m_Prototype; }
            // Does nothing while the tool has no view. The first value is only stored. Later
            // values replace the old prototype in the default layer.
            set
            {
                if (this.View == null)
                {
                    return;
                }

                if (m_Prototype == null)
                {
                    m_Prototype = value;
                    return;
                }
                if (this.View != null)
                {
                    this.View.Layers.Default.Remove(m_Prototype);
                    m_Prototype = value;
                    this.View.Layers.Default.Add(m_Prototype);
                }
            }
        }
        public List<object> PrmList
        {
            get { return m_prmList; }
            set { m_prmList = value; }
        }
    }
}
