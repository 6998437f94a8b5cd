// Stand-in of the Northwoods.Go diagram library, written from the project's use of it
// (not the maker's code): the base of the per-type XML transformers, with the attribute
// helpers. The base behaviour is what the project's transformers rely on when they call base:
// the shared-object id attribute, Allocate by the registered type, child elements consumed
// into ConsumeChild, and ports written as child elements.
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Northwoods.Go.Xml
{
    public partial class GoXmlTransformer : IGoXmlTransformer
    {
        // Name of the attribute that carries an object's shared id.
        internal const string IdAttributeName = "id";

        public GoXmlTransformer()
        {
        }

        // The type of object this transformer writes and reads (subclasses use it too, unless a
        // transformer is registered for the subclass).
        public Type TransformerType { get; set; }

        // The element name written for, and recognised as, such an object.
        public string ElementName { get; set; }

        // When set, the object is given a shared id, written as the "id" attribute, so that
        // other elements can refer to it (Writer.FindShared / Reader.FindShared).
        public bool IdAttributeUsedForSharedObjects { get; set; }

        // When set, the child elements of the element are read as objects and handed to
        // ConsumeChild.
        public bool BodyConsumesChildElements { get; set; }

        // When set, the ports of a node are written as child elements of the node's element.
        public bool GeneratesPortsAsChildElements { get; set; }

        public GoXmlReader Reader { get; set; }

        public GoXmlWriter Writer { get; set; }

        // The writer of the element being generated (null when not writing).
        public XmlWriter XmlWriter
        {
            get { return Writer != null ? Writer.XmlWriter : null; }
        }

        // The element being generated when the writer builds a DOM (null when it streams).
        public XmlElement WriterElement
        {
            get { return Writer != null ? Writer.CurrentElement : null; }
        }

        // ---- reading -----------------------------------------------------------------------

        // A new object of TransformerType. A document element fills the reader's root object
        // when that is a document of this type.
        public virtual object Allocate()
        {
            Type t = TransformerType;
            if (t == null) return null;
            if (Reader != null && typeof(GoDocument).IsAssignableFrom(t) && t.IsInstanceOfType(Reader.RootObject))
            {
                return Reader.RootObject;
            }
            if (t.IsAbstract || t.IsInterface) return null;
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        // Registers the object under its shared id when this transformer uses shared ids.
        public virtual void ConsumeAttributes(object obj)
        {
            if (IdAttributeUsedForSharedObjects && Reader != null)
            {
                string id = StringAttr(IdAttributeName, null);
                if (id != null) Reader.MakeShared(id, obj);
            }
        }

        // Reads the child elements as objects and hands each to ConsumeChild, when
        // BodyConsumesChildElements is set.
        public virtual void ConsumeBody(object obj)
        {
            if (BodyConsumesChildElements && Reader != null)
            {
                Reader.ConsumeChildElements(this, obj);
            }
        }

        public virtual void ConsumeChild(object parent, object child)
        {
        }

        public virtual void ConsumeObjectFinish(object obj)
        {
        }

        // ---- writing -----------------------------------------------------------------------

        // Called before the object's element is written (once per object), so that the objects
        // it refers to can be given their shared ids first (Writer.DefineObject).
        public virtual void GenerateDefinitions(object obj)
        {
        }

        public virtual void GenerateElement(object obj)
        {
            if (Writer != null) Writer.WriteStartElement(ElementName);
        }

        // Writes the shared id when this transformer uses shared ids.
        public virtual void GenerateAttributes(object obj)
        {
            if (IdAttributeUsedForSharedObjects && Writer != null)
            {
                string id = Writer.FindShared(obj);
                if (id != null) WriteAttrVal(IdAttributeName, id);
            }
        }

        // Writes the ports of a node as child elements, when GeneratesPortsAsChildElements is set.
        public virtual void GenerateBody(object obj)
        {
            if (!GeneratesPortsAsChildElements || Writer == null) return;
            IGoNode node = obj as IGoNode;
            if (node == null) return;
            foreach (IGoPort port in node.Ports)
            {
                Writer.GenerateObject(port.GoObject);
            }
        }

        public virtual void GenerateElementFinish(object obj)
        {
            if (Writer != null) Writer.WriteEndElement();
        }

        // ---- writing attributes ----------------------------------------------------------------

        public void WriteAttrVal(string name, string val)
        {
            if (Writer != null && val != null) Writer.WriteAttribute(name, val);
        }

        public void WriteAttrVal(string name, int val)
        {
            WriteAttrVal(name, val.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteAttrVal(string name, float val)
        {
            WriteAttrVal(name, F(val));
        }

        public void WriteAttrVal(string name, bool val)
        {
            WriteAttrVal(name, val ? "true" : "false");
        }

        // Named colours by name (so that they read back as the same named colour), others as
        // #AARRGGBB; the empty colour as an empty value.
        public void WriteAttrVal(string name, Color val)
        {
            WriteAttrVal(name, ColorToString(val));
        }

        public void WriteAttrVal(string name, PointF val)
        {
            WriteAttrVal(name, F(val.X) + " " + F(val.Y));
        }

        public void WriteAttrVal(string name, SizeF val)
        {
            WriteAttrVal(name, F(val.Width) + " " + F(val.Height));
        }

        public void WriteAttrVal(string name, PointF[] val)
        {
            if (val == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (PointF p in val)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(F(p.X)).Append(' ').Append(F(p.Y));
            }
            WriteAttrVal(name, sb.ToString());
        }

        // Text content of the element (after its attributes).
        public void WriteTextBody(string s)
        {
            if (Writer != null && s != null) Writer.WriteText(s);
        }

        private static string F(float f)
        {
            return f.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static string ColorToString(Color c)
        {
            if (c.IsEmpty) return "";
            if (c.IsNamedColor) return c.Name;
            return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        internal static bool TryParseColor(string s, out Color c)
        {
            c = Color.Empty;
            if (s == null) return false;
            s = s.Trim();
            if (s.Length == 0) return true;
            if (s[0] == '#')
            {
                uint v;
                string hex = s.Substring(1);
                if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
                if (hex.Length == 6) { c = Color.FromArgb(255, (int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255); return true; }
                if (hex.Length == 8) { c = Color.FromArgb((int)(v >> 24), (int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255); return true; }
                return false;
            }
            if (s.IndexOf(',') >= 0)
            {
                string[] parts = s.Split(',');
                int[] n = new int[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n[i])) return false;
                    if (n[i] < 0 || n[i] > 255) return false;
                }
                if (n.Length == 3) { c = Color.FromArgb(n[0], n[1], n[2]); return true; }
                if (n.Length == 4) { c = Color.FromArgb(n[0], n[1], n[2], n[3]); return true; }
                return false;
            }
            int argb;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
            {
                c = Color.FromArgb(argb);
                return true;
            }
            Color named = Color.FromName(s);
            if (named.IsKnownColor) { c = named; return true; }
            return false;
        }

        // ---- reading attributes ----------------------------------------------------------------

        public bool IsAttrPresent(string name)
        {
            return Reader != null && Reader.GetAttribute(name) != null;
        }

        public string StringAttr(string name, string defval)
        {
            string s = Reader != null ? Reader.GetAttribute(name) : null;
            return s ?? defval;
        }

        public int Int32Attr(string name, int defval)
        {
            int v;
            string s = StringAttr(name, null);
            return s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defval;
        }

        public float SingleAttr(string name, float defval)
        {
            float v;
            string s = StringAttr(name, null);
            return s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defval;
        }

        public bool BooleanAttr(string name, bool defval)
        {
            string s = StringAttr(name, null);
            if (s == null) return defval;
            s = s.Trim();
            bool v;
            if (bool.TryParse(s, out v)) return v;
            if (s == "1") return true;
            if (s == "0") return false;
            return defval;
        }

        public Color ColorAttr(string name, Color defval)
        {
            Color c;
            return TryParseColor(StringAttr(name, null), out c) ? c : defval;
        }

        public PointF PointFAttr(string name, PointF defval)
        {
            float[] f = Floats(StringAttr(name, null));
            return f != null && f.Length >= 2 ? new PointF(f[0], f[1]) : defval;
        }

        public SizeF SizeFAttr(string name, SizeF defval)
        {
            float[] f = Floats(StringAttr(name, null));
            return f != null && f.Length >= 2 ? new SizeF(f[0], f[1]) : defval;
        }

        public PointF[] PointFArrayAttr(string name, PointF[] defval)
        {
            float[] f = Floats(StringAttr(name, null));
            if (f == null) return defval;
            PointF[] pts = new PointF[f.Length / 2];
            for (int i = 0; i < pts.Length; i++) pts[i] = new PointF(f[2 * i], f[2 * i + 1]);
            return pts;
        }

        private static float[] Floats(string s)
        {
            if (s == null) return null;
            string[] parts = s.Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            float[] r = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out r[i])) return null;
            }
            return r;
        }

        // The text content of the element being read ("" when it has none).
        public string ReadTextBody()
        {
            return Reader != null ? Reader.ReadTextBody() : "";
        }
    }
}
