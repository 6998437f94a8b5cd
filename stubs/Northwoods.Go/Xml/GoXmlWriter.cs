// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): writes objects as XML through the registered transformers.
//
// Generate writes one root element (RootElementName) holding an element per object of Objects.
// Before any element is written every object is "defined": objects whose transformer uses
// shared ids get their id (in z-order, zero-padded so that the ids also sort as text) and each
// transformer's GenerateDefinitions runs once, so references (a link's ports, a port's node)
// resolve whatever the order of the elements. An element is: GenerateElement, GenerateAttributes,
// GenerateBody (nested elements through GenerateObject), GenerateElementFinish.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Northwoods.Go.Xml
{
    public partial class GoXmlWriter
    {
        private readonly Dictionary<Type, IGoXmlTransformer> myByType = new Dictionary<Type, IGoXmlTransformer>();
        private readonly Dictionary<object, string> myShared = new Dictionary<object, string>();
        private readonly HashSet<object> myDefined = new HashSet<object>();
        private readonly HashSet<object> myGenerated = new HashSet<object>();
        private readonly XmlWriterSettings mySettings = new XmlWriterSettings();
        private XmlWriter myXmlWriter;
        private int myNextId = 1;
        private object myParentObject;

        public GoXmlWriter()
        {
            mySettings.Indent = true;
        }

        // Registers a transformer for its type (a later one for the same type replaces the
        // earlier one); objects of a subtype use the transformer of their nearest base type.
        public void AddTransformer(IGoXmlTransformer t)
        {
            if (t == null) return;
            t.Writer = this;
            if (t.TransformerType != null) myByType[t.TransformerType] = t;
        }

        // Name of the root element ("diagram" when not set).
        public string RootElementName { get; set; }

        // When set, the nodes of Objects are written before the other objects.
        public bool NodesGeneratedFirst { get; set; }

        // The objects to write (a document, a layer, a collection).
        public IEnumerable Objects { get; set; }

        // The object that holds Objects (the document when Objects is a document), which a
        // writer may write after its objects.
        public object ParentObject
        {
            get
            {
                if (myParentObject != null) return myParentObject;
                GoLayer layer = Objects as GoLayer;
                if (layer != null) return layer.Document;
                if (Objects is GoDocument || Objects is GoObject) return Objects;
                return null;
            }
            set { myParentObject = value; }
        }

        public XmlWriterSettings XmlWriterSettings
        {
            get { return mySettings; }
        }

        internal XmlWriter XmlWriter
        {
            get { return myXmlWriter; }
        }

        // The writer streams, so there is no element under construction.
        internal XmlElement CurrentElement
        {
            get { return null; }
        }

        internal void WriteStartElement(string name)
        {
            if (myXmlWriter != null) myXmlWriter.WriteStartElement(name);
        }

        internal void WriteEndElement()
        {
            if (myXmlWriter != null) myXmlWriter.WriteEndElement();
        }

        internal void WriteAttribute(string name, string val)
        {
            if (myXmlWriter != null) myXmlWriter.WriteAttributeString(name, val);
        }

        internal void WriteText(string s)
        {
            if (myXmlWriter != null) myXmlWriter.WriteString(s);
        }

        public virtual void Generate(Stream output)
        {
            myShared.Clear();
            myDefined.Clear();
            myGenerated.Clear();
            myNextId = 1;
            XmlWriterSettings settings = mySettings.Clone();
            settings.CloseOutput = false;
            using (XmlWriter w = XmlWriter.Create(output, settings))
            {
                myXmlWriter = w;
                try
                {
                    w.WriteStartDocument();
                    w.WriteStartElement(string.IsNullOrEmpty(RootElementName) ? "diagram" : RootElementName);
                    if (Objects != null)
                    {
                        foreach (object obj in Objects) Define(obj);
                    }
                    GenerateObjects();
                    w.WriteEndElement();
                    w.WriteEndDocument();
                    w.Flush();
                }
                finally
                {
                    myXmlWriter = null;
                }
            }
        }

        // Writes the objects of Objects (nodes first when NodesGeneratedFirst).
        protected virtual void GenerateObjects()
        {
            if (Objects == null) return;
            List<object> objs = new List<object>();
            foreach (object obj in Objects) objs.Add(obj);
            if (NodesGeneratedFirst)
            {
                foreach (object obj in objs)
                {
                    if (obj is IGoNode) GenerateObject(obj);
                }
                foreach (object obj in objs)
                {
                    if (!(obj is IGoNode)) GenerateObject(obj);
                }
            }
            else
            {
                foreach (object obj in objs) GenerateObject(obj);
            }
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

        // Gives the object its shared id (when its transformer uses them) and runs its
        // transformer's GenerateDefinitions, once; then the same for a group's children.
        private void Define(object obj)
        {
            if (obj == null || myDefined.Contains(obj)) return;
            IGoXmlTransformer t = FindTransformer(obj.GetType());
            if (t != null)
            {
                myDefined.Add(obj);
                GoXmlTransformer gt = t as GoXmlTransformer;
                if (gt == null || gt.IdAttributeUsedForSharedObjects) DefineObject(obj);
                t.GenerateDefinitions(obj);
            }
            GoGroup g = obj as GoGroup;
            if (g != null)
            {
                foreach (GoObject child in g.myChildren.ToArray()) Define(child);
            }
        }

        // Writes the element of obj through its transformer (once per object; nothing when no
        // transformer is registered for its type).
        public virtual void GenerateObject(object obj)
        {
            if (obj == null || myGenerated.Contains(obj)) return;
            IGoXmlTransformer t = FindTransformer(obj.GetType());
            if (t == null) return;
            Define(obj);
            myGenerated.Add(obj);
            t.GenerateElement(obj);
            t.GenerateAttributes(obj);
            t.GenerateBody(obj);
            t.GenerateElementFinish(obj);
        }

        // The shared id of obj, or null when it has none.
        public string FindShared(object obj)
        {
            string id;
            return obj != null && myShared.TryGetValue(obj, out id) ? id : null;
        }

        // Gives obj a shared id (if it has none yet) and returns it.
        public string DefineObject(object obj)
        {
            if (obj == null) return null;
            string id;
            if (!myShared.TryGetValue(obj, out id))
            {
                id = (myNextId++).ToString("D6", CultureInfo.InvariantCulture);
                myShared[obj] = id;
            }
            return id;
        }
    }
}
