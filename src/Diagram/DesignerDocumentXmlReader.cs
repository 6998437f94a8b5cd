/*
 * Reads diagram XML into a DesignerDocument. The base reader parses the stream and calls
 * ConsumeObject for each element. ConsumeObject fills each object while it sits on ObjectStack,
 * and it turns failures and icon-less nodes or groups into null. For a full load (not a paste),
 * Consume afterwards places recorded objects into their named layers, removes detached link ports,
 * and drops links that lack an end node. It then sorts m_readObjects and brings each entry to
 * front in that order.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Common;

namespace Designer.Diagram
{
    internal class DesignerDocumentXmlReader : GoXmlReader
    {
        private GoDocument m_document;
        public GoDocument Document { get { return m_document; } }

        private bool m_result = true;
        public bool Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        private bool m_isPaste = false;
        public bool IsPaste
        {
            get { return m_isPaste; }
            set { m_isPaste = value; }
        }

        private PointF m_offsetPoint = PointF.Empty;

        private Dictionary<string, string> m_replaceUniqIDs = new Dictionary<string, string>();

        /// <summary>
        /// Builds a new collection on every call from the non-null values of m_readObjects, in the
        /// dictionary's current order.
        /// </summary>
        public GoCollection ConsumeObjects
        {
            get
            {
                GoCollection collection = new GoCollection();

                foreach (KeyValuePair<string, GoObject> pair in m_readObjects)
                {
                    if (pair.Value != null)
                    {
                        collection.Add(pair.Value);
                    }
                }

                return collection;
            }
        }

        /// <summary>
        /// Keyed entries whose order after Sort sets the front-to-back stacking in Consume. A null
        /// value here makes Consume return null.
        /// </summary>
        private SortDictionary<string, GoObject> m_readObjects = new SortDictionary<string, GoObject>();

        public Dictionary<string, GoObject> ReadObjects
        {
            get
            {
                return m_readObjects;
            }
        }

        /// <summary>
        /// Object-to-layer-name pairs, applied in Consume only when IsPaste is false.
        /// </summary>
        private Dictionary<GoObject, string> m_layerObjects = new Dictionary<GoObject, string>();

        public Dictionary<GoObject, string> LayerObjects
        {
            get
            {
                return m_layerObjects;
            }
        }

        public PointF OffsetPoint
        {
            get { return m_offsetPoint; }
            set { m_offsetPoint = value; }
        }

        private List<Dictionary<string, object>> m_replaceInfoList = null;
        public List<Dictionary<string, object>> ReplaceInfoList
        {
            get { return m_replaceInfoList; }
            set { m_replaceInfoList = value; }
        }

        public Dictionary<string, string> ReplaceUniqIDs
        {
            get { return m_replaceUniqIDs; }
            set { m_replaceUniqIDs = value; }
        }

        public DesignerDocumentXmlReader(GoDocument document)
        {
            m_document = document;
            // With character checking off, the reader does not reject characters that are invalid
            // in XML.
            this.XmlReaderSettings.CheckCharacters = false;
        }

        public override object Consume(XmlReader source)
        {
            // A root that is not a DesignerDocument yields null, and none of the post-processing
            // below runs.
            DesignerDocument designerDocument = base.Consume(source) as DesignerDocument;
            if (designerDocument == null)
            {
                return null;
            }

            if (this.IsPaste == false)
            {
                foreach (KeyValuePair<GoObject, string> pair in m_layerObjects)
                {
                    GoLayer layer = designerDocument.GetLayer(pair.Value);
                    // The Contains check keeps an object from being added to its layer twice.
                    // Unknown layer names are skipped.
                    if ((layer != null) && (layer.Contains(pair.Key) == false))
                    {
                        layer.Add(pair.Key);
                    }
                }

                // Runs after all recorded objects are placed, so the update sees the final layer
                // contents.
                designerDocument.UpdateLayer(designerDocument.SheetLayer);
                foreach (GoObject obj in designerDocument.GetTypeMatchObjects(designerDocument, typeof(DesignerLink)))
                {
                    DesignerLink link = obj as DesignerLink;
                    if (link == null)
                    {
                        continue;
                    }

                    if (link.ToPort != null)
                    {
                        DesignerPort port = link.ToPort as DesignerPort;
                        // A port with no Parent is not attached to any node, so both it and its
                        // label are removed.
                        if (port.Parent == null)
                        {
                            designerDocument.Remove(port.Label);
                            designerDocument.Remove(port);
                        }
                    }

                    if (link.FromPort != null)
                    {
                        DesignerPort port = link.FromPort as DesignerPort;
                        if (port.Parent == null)
                        {
                            designerDocument.Remove(port.Label);
                            designerDocument.Remove(port);
                        }
                    }

                    // Checked after the port removals, so a link left without either end node is
                    // removed as well.
                    if ((link.ToNode == null) || (link.FromNode == null))
                    {
                        designerDocument.Remove(link);
                    }
                }
            }
            // Sorting first makes the BringToFront calls stack objects in key order, with the last
            // entry on top.
            m_readObjects.Sort();
            foreach(KeyValuePair < string,GoObject> pair in m_readObjects)
            {
                if(pair.Value == null)
                {
                    // A single null entry makes the whole read return null, even though the layer
                    // and link work above has already run.
                    return null;
                }

                ObjectLayerController.BringToFront(pair.Value);
            }
            return designerDocument;
        }

        public override object ConsumeObject()
        {
            object obj = null;

            try
            {
                obj = this.InvokeAllocate();
                if (obj != null)
                {
                    if (obj is DesignerDocument)
                    {
                        // A document element maps to the existing RootObject instead of the newly
                        // allocated instance, so its attributes land on the document being read
                        // into.
                        obj = this.RootObject;
                    }

                    Type objtype = obj.GetType();

                    this.InvokeConsumeAttributes(objtype, obj);

                    // The object stays on the stack while its body is read, then is popped before
                    // the finish step.
                    this.ObjectStack.Add(obj);

                    this.InvokeConsumeBody(objtype, obj);

                    if (this.ObjectStack.Count > 0)
                    {
                        this.ObjectStack.RemoveAt(this.ObjectStack.Count - 1);
                    }

                    this.InvokeConsumeObjectFinish(objtype, obj);

                    // Nodes and groups whose Icon is still null after reading are returned as
                    // null.
                    if(obj is DesignerNode)
                    {
                        if( (obj as DesignerNode).Icon == null)
                        {
                            obj = null;
                        }
                    }
                    else if(obj is DesignerGroup)
                    {
                        if((obj as DesignerGroup).Icon == null)
                        {
                            obj = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during reading discards the object instead of stopping the read.
                obj = null;
            }

            return obj;
        }
    }
}
