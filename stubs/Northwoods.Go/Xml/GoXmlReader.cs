// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): reads objects from XML through the registered transformers, from a
// loaded DOM (UseDOM) or streaming one top-level element at a time.
//
// For each element: the transformer registered for its name allocates the object; the
// transformer of the object's type consumes the attributes, then (with the object on
// ObjectStack) the body, whose child elements are read the same way and handed to ConsumeChild,
// and finally ConsumeObjectFinish. Top-level objects are added to RootObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Northwoods.Go.Xml
{
    public partial class GoXmlReader
    {
        private readonly Dictionary<string, IGoXmlTransformer> myByName = new Dictionary<string, IGoXmlTransformer>();
        private readonly Dictionary<Type, IGoXmlTransformer> myByType = new Dictionary<Type, IGoXmlTransformer>();
        private readonly Dictionary<string, object> myShared = new Dictionary<string, object>();
        private readonly ArrayList myObjectStack = new ArrayList();
        private readonly XmlReaderSettings mySettings = new XmlReaderSettings();
        private XmlElement myCurrentElement;
        private XmlElement myRootElement;
        private XmlReader mySource;
        private XmlDocument myScratch;

        public GoXmlReader()
        {
            mySettings.IgnoreComments = true;
            mySettings.IgnoreProcessingInstructions = true;
        }

        // Registers a transformer for its element name and its type (a later one for the same
        // name or type replaces the earlier one).
        public void AddTransformer(IGoXmlTransformer t)
        {
            if (t == null) return;
            t.Reader = this;
            if (t.ElementName != null) myByName[t.ElementName] = t;
            if (t.TransformerType != null) myByType[t.TransformerType] = t;
        }

        public bool UseDOM { get; set; }

        // The object the top-level elements are read into (a document, or a group to paste
        // into); returned by Consume.
        public object RootObject { get; set; }

        public XmlReaderSettings XmlReaderSettings
        {
            get { return mySettings; }
        }

        // The objects whose elements are being read, outermost first.
        public ArrayList ObjectStack
        {
            get { return myObjectStack; }
        }

        internal XmlElement CurrentElement
        {
            get { return myCurrentElement; }
        }

        internal string GetAttribute(string name)
        {
            XmlElement e = myCurrentElement;
            if (e == null || name == null) return null;
            XmlAttribute a = e.Attributes[name];
            return a != null ? a.Value : null;
        }

        // The element's own text (not that of its child elements).
        internal string ReadTextBody()
        {
            XmlElement e = myCurrentElement;
            if (e == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode n in e.ChildNodes)
            {
                if (n.NodeType == XmlNodeType.Text || n.NodeType == XmlNodeType.CDATA || n.NodeType == XmlNodeType.SignificantWhitespace)
                    sb.Append(n.Value);
            }
            return sb.ToString();
        }

        public object Consume(Stream source)
        {
            // An empty stream (a sheet never saved) is read as a document with nothing in it.
            XmlReaderSettings settings = mySettings.Clone();
            if (source.CanSeek && source.Position >= source.Length) settings.ConformanceLevel = ConformanceLevel.Fragment;
            using (XmlReader r = XmlReader.Create(source, settings))
            {
                return Consume(r);
            }
        }

        // Reads the document element's children into RootObject and returns RootObject.
        public virtual object Consume(XmlReader source)
        {
            myShared.Clear();
            myObjectStack.Clear();
            myCurrentElement = null;
            myRootElement = null;
            mySource = null;
            if (RootObject == null) RootObject = new GoCollection();
            try
            {
                if (UseDOM)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(source);
                    myRootElement = doc.DocumentElement;
                    if (myRootElement == null) return RootObject;
                }
                else
                {
                    if (source.MoveToContent() != XmlNodeType.Element) return RootObject;
                    myScratch = new XmlDocument();
                    // the root element alone (its attributes), its children are read one by one
                    XmlElement root = myScratch.CreateElement(source.Name);
                    if (source.HasAttributes)
                    {
                        while (source.MoveToNextAttribute()) root.SetAttribute(source.Name, source.Value);
                        source.MoveToElement();
                    }
                    myRootElement = root;
                    mySource = source;
                }
                myCurrentElement = myRootElement;
                ConsumeRootBody(RootObject);
            }
            finally
            {
                mySource = null;
                myScratch = null;
                myCurrentElement = null;
                myRootElement = null;
            }
            return RootObject;
        }

        // Reads each top-level element as an object and adds it to obj (the root object).
        protected virtual void ConsumeRootBody(object obj)
        {
            foreach (XmlElement e in RootChildren())
            {
                myCurrentElement = e;
                object child = ConsumeObject();
                myCurrentElement = myRootElement;
                if (child != null) AddToRoot(obj, child);
            }
        }

        private IEnumerable<XmlElement> RootChildren()
        {
            if (mySource == null)
            {
                if (myRootElement == null) yield break;
                List<XmlElement> list = new List<XmlElement>();
                foreach (XmlNode n in myRootElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e != null) list.Add(e);
                }
                foreach (XmlElement e in list) yield return e;
                yield break;
            }
            XmlReader r = mySource;
            if (r.IsEmptyElement)
            {
                r.Read();
                yield break;
            }
            int depth = r.Depth;
            r.Read();
            while (!r.EOF)
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    XmlElement e = myScratch.ReadNode(r) as XmlElement;
                    if (e != null) yield return e;
                    continue;
                }
                if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
                {
                    r.Read();
                    yield break;
                }
                r.Read();
            }
        }

        private static void AddToRoot(object root, object child)
        {
            if (child == root) return;
            GoObject obj = child as GoObject;
            if (obj != null)
            {
                // already placed by its transformer
                if (obj.Parent != null || obj.Layer != null) return;
                GoDocument doc = root as GoDocument;
                if (doc != null) { doc.Add(obj); return; }
                GoGroup group = root as GoGroup;
                if (group != null) { group.Add(obj); return; }
                IGoCollection coll = root as IGoCollection;
                if (coll != null) { coll.Add(obj); return; }
            }
            IList list = root as IList;
            if (list != null && !list.Contains(child)) list.Add(child);
        }

        // Reads the current element as an object: allocate, attributes, body (with the object on
        // ObjectStack), finish. Null when no transformer knows the element or none allocates.
        public virtual object ConsumeObject()
        {
            object obj = InvokeAllocate();
            if (obj == null) return null;
            Type t = obj.GetType();
            InvokeConsumeAttributes(t, obj);
            myObjectStack.Add(obj);
            try
            {
                InvokeConsumeBody(t, obj);
            }
            finally
            {
                myObjectStack.RemoveAt(myObjectStack.Count - 1);
            }
            InvokeConsumeObjectFinish(t, obj);
            return obj;
        }

        // Reads the child elements of the current element as objects and hands each to the
        // parent's transformer (ConsumeBody of a transformer with BodyConsumesChildElements).
        internal void ConsumeChildElements(IGoXmlTransformer parentTransformer, object parent)
        {
            XmlElement e = myCurrentElement;
            if (e == null) return;
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode n in e.ChildNodes)
            {
                XmlElement ce = n as XmlElement;
                if (ce != null) children.Add(ce);
            }
            foreach (XmlElement ce in children)
            {
                myCurrentElement = ce;
                object child;
                try
                {
                    child = ConsumeObject();
                }
                finally
                {
                    myCurrentElement = e;
                }
                if (child != null) parentTransformer.ConsumeChild(parent, child);
            }
        }

        public object FindShared(string id)
        {
            object o;
            return id != null && myShared.TryGetValue(id, out o) ? o : null;
        }

        public void MakeShared(string id, object obj)
        {
            if (id != null) myShared[id] = obj;
        }

        private IGoXmlTransformer FindTransformer(Type t)
        {
            for (Type x = t; x != null; x = x.BaseType)
            {
                IGoXmlTransformer tr;
                if (myByType.TryGetValue(x, out tr)) return tr;
            }
            return null;
        }

        private IGoXmlTransformer ElementTransformer()
        {
            IGoXmlTransformer t;
            XmlElement e = myCurrentElement;
            if (e != null && myByName.TryGetValue(e.Name, out t)) return t;
            return null;
        }

        // The transformer of type t, else the one of the current element.
        private IGoXmlTransformer TransformerFor(Type t)
        {
            return FindTransformer(t) ?? ElementTransformer();
        }

        // Allocates the object of the current element through the transformer of its name.
        public object InvokeAllocate()
        {
            IGoXmlTransformer t = ElementTransformer();
            return t != null ? t.Allocate() : null;
        }

        public void InvokeConsumeAttributes(Type t, object obj)
        {
            IGoXmlTransformer tr = TransformerFor(t);
            if (tr != null) tr.ConsumeAttributes(obj);
        }

        public void InvokeConsumeBody(Type t, object obj)
        {
            IGoXmlTransformer tr = TransformerFor(t);
            if (tr != null) tr.ConsumeBody(obj);
        }

        public void InvokeConsumeObjectFinish(Type t, object obj)
        {
            IGoXmlTransformer tr = TransformerFor(t);
            if (tr != null) tr.ConsumeObjectFinish(obj);
        }
    }
}
