/*
 * Maps DiagramNode objects to and from "Node" XML elements through the GoXml transformer hooks. On
 * save, the full transformer writes identity, catalog references and visual properties. On load,
 * Allocate supplies a blank node, and ConsumeAttributes resolves the stored component GUID against
 * the global database, re-initializes the node and reapplies the saved appearance. ConsumeChild
 * then attaches each child element's object to the node. If the component is not found, the shared
 * DiagramXmlReader's Result is set to false instead. A second transformer writes only category,
 * component name and number, and has no read side.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// XML code processing class
    /// </summary>
    class DiagramNodeXmlTransformar : GoXmlTransformer
    {
        private static string ELM_KEY = "Node";
        private static string ATTR_KEY_UID = "uid";
        private static string ATTR_KEY_CATEGORY = "category";
        private static string ATTR_KEY_NAME = "name";
        private static string ATTR_KEY_NO = "no";
        private static string ATTR_KEY_CPT = "cpt";
        private static string ATTR_KEY_DEV = "dev";
        private static string ATTR_KEY_TYPE = "type";
        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_SIZE = "size";
        private static string ATTR_KEY_LABEL = "label";
        private static string ATTR_KEY_LABEL_COLOR = "label_color";
        private static string ATTR_KEY_FONT = "font";
        private static string ATTR_KEY_BG_COLOR = "bg_color";
        private static string ATTR_KEY_FG_COLOR = "fg_color";
        private static string ATTR_KEY_BD_COLOR = "bd_color";
        private static string ATTR_KEY_BRUSH_STYLE = "brush_style";
        private static string ATTR_KEY_FROM_SEGMENT = "from_segment";
        private static string ATTR_KEY_TO_SEGMENT = "to_segment";
        /// <summary>
        /// Copy source
        /// </summary>
        private static string ATTR_KEY_COPY_SRC_UID = "copy_src_uid";
        /// <summary>
        /// Set the data using when copying
        /// </summary>
        private static string ATTR_KEY_COPY_DATA = "copy_data";
        /// <summary>
        /// The option used when copying
        /// </summary>
        private static string ATTR_KEY_COPY_OPTION = "copy_option";

        /// <summary>
        /// Brush style used when the attribute is missing
        /// </summary>
        private const int DEFAULT_BRUSH_STYLE = 2;
        /// <summary>
        /// Initial node size before the attribute size is applied
        /// </summary>
        private const float INITIAL_NODE_SIZE = 10.0f;

        /// <summary>
        /// Registers the transformer for DiagramNode under the "Node" element. Ports are written as
        /// child elements, and the body consumes child elements, which is what routes nested
        /// objects into ConsumeChild on load.
        /// </summary>
        public DiagramNodeXmlTransformar()
            : base()
        {
            this.TransformerType = typeof(DiagramNode);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;
            this.BodyConsumesChildElements = true;
        }

        /// <summary>
        /// Node attributes are added after the base attributes. GUIDs are written in braced "B"
        /// form, which ConsumeAttributes later compares as strings. The brush style is written as
        /// its integer value and the font as an invariant string, so both read back independently
        /// of the current culture.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DiagramNode node = obj as DiagramNode;
            if (node != null)
            {
                this.WriteAttrVal(ATTR_KEY_UID, node.UID.ToString("B"));
                this.WriteAttrVal(ATTR_KEY_CATEGORY, node.Category.Name);
                this.WriteAttrVal(ATTR_KEY_NAME, node.Component.Name);
                this.WriteAttrVal(ATTR_KEY_NO, node.No);
                this.WriteAttrVal(ATTR_KEY_CPT, node.Component.ID.ToString("B"));
                this.WriteAttrVal(ATTR_KEY_DEV, node.DevUID.ToString("B"));
                this.WriteAttrVal(ATTR_KEY_TYPE, node.Type);
                this.WriteAttrVal(ATTR_KEY_POS, node.Info.Location);
                this.WriteAttrVal(ATTR_KEY_SIZE, node.Info.Size);
                this.WriteAttrVal(ATTR_KEY_LABEL, node.Info.Label);
                this.WriteAttrVal(ATTR_KEY_LABEL_COLOR, node.Info.TextColor);
                this.WriteAttrVal(ATTR_KEY_BG_COLOR, node.Info.BackColor);
                this.WriteAttrVal(ATTR_KEY_FG_COLOR, node.Info.ForegroundColor);
                this.WriteAttrVal(ATTR_KEY_BD_COLOR, node.Info.BorderColor);
                this.WriteAttrVal(ATTR_KEY_BRUSH_STYLE, (int)node.Info.BrushStyle);
                FontConverter fontc = new FontConverter();
                this.WriteAttrVal(ATTR_KEY_FONT, fontc.ConvertToInvariantString(node.Info.Font));
                this.WriteAttrVal(ATTR_KEY_FROM_SEGMENT, node.Info.FromEndSegmentLengthStep);
                this.WriteAttrVal(ATTR_KEY_TO_SEGMENT, node.Info.ToEndSegmentLengthStep);

                // Copy attributes are only written when the node carries copy info. The option is
                // left out when empty, and the reader then falls back to an empty string.
                if (node.CopyInfo != null)
                {
                    this.WriteAttrVal(ATTR_KEY_COPY_SRC_UID, node.CopyInfo.UID.ToString("B"));
                    this.WriteAttrVal(ATTR_KEY_COPY_DATA, node.CopyInfo.Data);
                    if (node.CopyInfo.Option != string.Empty)
                    {
                        this.WriteAttrVal(ATTR_KEY_COPY_OPTION, node.CopyInfo.Option);
                    }
                }
            }
        }

        /// <summary>
        /// All attributes are read first with fallbacks: missing colors become the default Color,
        /// position and size become zero, and segment steps become 0. Only after that is the
        /// component looked up and the node rebuilt.
        /// </summary>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DiagramNode node = obj as DiagramNode;
            if (node != null)
            {
                // Loading the attribute
                string uid = this.StringAttr(ATTR_KEY_UID, (string)null);
                // The fallback is the node's current No, which is 0 for a node created by
                // Allocate.
                int no = this.Int32Attr(ATTR_KEY_NO, node.No);
                string cpt = this.StringAttr(ATTR_KEY_CPT, (string)null);
                string dev = this.StringAttr(ATTR_KEY_DEV, (string)null);
                PointF pos = this.PointFAttr(ATTR_KEY_POS, new PointF());
                SizeF size = this.SizeFAttr(ATTR_KEY_SIZE, new SizeF());
                string label = this.StringAttr(ATTR_KEY_LABEL, (string)null);
                Color label_c = this.ColorAttr(ATTR_KEY_LABEL_COLOR, new Color());
                Color bg_c = this.ColorAttr(ATTR_KEY_BG_COLOR, new Color());
                Color fg_c = this.ColorAttr(ATTR_KEY_FG_COLOR, new Color());
                Color bd_c = this.ColorAttr(ATTR_KEY_BD_COLOR, new Color());
                // Without a brush_style attribute the node gets DEFAULT_BRUSH_STYLE. Otherwise the
                // stored integer is cast back to GoBrushStyle, which mirrors the int cast in
                // GenerateAttributes.
                GoBrushStyle brush_style = (GoBrushStyle)DEFAULT_BRUSH_STYLE;
                if (this.IsAttrPresent(ATTR_KEY_BRUSH_STYLE))
                {
                    brush_style = (GoBrushStyle)this.Int32Attr(ATTR_KEY_BRUSH_STYLE, DEFAULT_BRUSH_STYLE);
                }
                FontConverter fontc = new FontConverter();
                // This is the inverse of the invariant-string conversion used on write.
                Font font = fontc.ConvertFromInvariantString(this.StringAttr(ATTR_KEY_FONT, null)) as Font;
                float from_segment = this.SingleAttr(ATTR_KEY_FROM_SEGMENT, 0.0f);
                float to_segment = this.SingleAttr(ATTR_KEY_TO_SEGMENT, 0.0f);

                // Find the category and component by cpt
                Category info_cat = null;
                Component info_cpt = null;
                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                // Linear search over every component of every category, comparing the braced ID
                // string with the cpt attribute; the first match wins. The comparison is
                // case-sensitive, so it relies on cpt being in the same "B" format that
                // GenerateAttributes produced.
                foreach (Category cat in gdb.Categories)
                {
                    foreach (Component cpt_info in cat.Components)
                    {
                        Guid id = cpt_info.ID;
                        if (id.ToString("B") == cpt)
                        {
                            info_cat = cat;
                            info_cpt = cpt_info;
                            break;
                        }
                    }
                    // The inner break only leaves the component loop, so this check is what stops
                    // the category loop once a match is found.
                    if (info_cat != null && info_cpt != null)
                    {
                        break;
                    }
                }

                // Initialize the created node (override with what is set from the attribute)
                if (info_cat != null && info_cpt != null)
                {
                    // The node is re-initialized with a 10 by 10 placeholder size. The saved size
                    // replaces it later through SetSize, after the type and appearance are set.
                    node.InitializeWidget(Guid.Parse(uid), no, info_cat, info_cpt, Guid.Parse(dev), label, new SizeF(INITIAL_NODE_SIZE, INITIAL_NODE_SIZE), true);
                    Guid category_id = node.Category.ID;
                    // Only for these two category IDs is the type taken from the saved type
                    // attribute, keeping the current node.Type if the attribute is absent. For
                    // every other category the saved type is ignored and recomputed from the
                    // component.
                    if (category_id.ToString("B").ToUpper() == "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}"
                        || node.Category.ID.ToString("B").ToUpper() == "{43E6237F-AF05-43C0-A8B7-E9B167385835}")
                    {
                        node.Type = this.StringAttr(ATTR_KEY_TYPE, node.Type);
                    }
                    else
                    {
                        // The type comes from the component's "dispType" detail entry, or is an
                        // empty string when that key is missing.
                        node.Type = info_cpt.Ditail.ContainsKey("dispType") ? info_cpt.Ditail["dispType"] : "";
                    }
                    // Point.Ceiling rounds each coordinate up, so a saved position of (10.2, 5.0)
                    // becomes (11, 5).
                    node.Info.Location = Point.Ceiling(pos);
                    node.Info.SetLabel(label);
                    node.Info.SetFont(font);
                    node.Info.SetTextColor(label_c);
                    node.Info.SetBackColor(bg_c);
                    node.Info.SetForegroundColor(fg_c);
                    node.Info.SetBorderColor(bd_c);
                    node.Info.SetBrushStyle(brush_style);
                    // SizeF.ToSize truncates each dimension, so a saved size of 40.7 by 20.2
                    // becomes 40 by 20.
                    node.Info.SetSize(size.ToSize());
                    node.Info.SetFromEndSegmentLengthStep(from_segment);
                    node.Info.SetToEndSegmentLengthStep(to_segment);
                }
                else
                {
                    // If the component is not found, the read is marked as failed
                    (Reader as DiagramXmlReader).Result = false;
                }

                // Copy info is restored only when the node has none yet and both the source UID
                // and the data attributes exist. A missing option becomes an empty string,
                // matching the writer, which omits an empty option.
                if (node.CopyInfo == null)
                {
                    if (this.IsAttrPresent(ATTR_KEY_COPY_SRC_UID)
                        && this.IsAttrPresent(ATTR_KEY_COPY_DATA))
                    {
                        string src = this.StringAttr(ATTR_KEY_COPY_SRC_UID, (string)null);
                        string data = this.StringAttr(ATTR_KEY_COPY_DATA, (string)null);
                        string option = string.Empty;
                        if (this.IsAttrPresent(ATTR_KEY_COPY_OPTION))
                        {
                            option = this.StringAttr(ATTR_KEY_COPY_OPTION, (string)null);
                        }
                        // The saved source UID string is parsed back into a Guid. The second
                        // constructor argument is passed as null.
                        node.CopyInfo = new DiagramNodeCopyInfo(Guid.Parse(src), null, data, option);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a blank node with empty GUIDs and no category or component. ConsumeAttributes
        /// fills it in afterwards.
        /// </summary>
        public override object Allocate()
        {
            return new DiagramNode(Guid.Empty, 0, null, null, Guid.Empty, string.Empty, new SizeF(10, 10));
        }

        /// <summary>
        /// After the base handling, each child object read from a nested element is added to the
        /// node as a GoObject, which is how ports and other parts are reattached.
        /// </summary>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            DiagramNode group = parent as DiagramNode;
            group.Add(child as GoObject);
        }
    }

    /// <summary>
    /// XML code processing class
    /// Class that limits attributes to serialize
    /// </summary>
    class DiagramNodeXmlTransformarForSoundFlow : GoXmlTransformer
    {
        private static string ELM_KEY = "Node";
        private static string ATTR_KEY_CATEGORY = "category";
        private static string ATTR_KEY_COMPONENT = "component";
        private static string ATTR_KEY_NO = "no";

        public DiagramNodeXmlTransformarForSoundFlow()
            : base()
        {
            this.TransformerType = typeof(DiagramNode);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;
            this.BodyConsumesChildElements = true;
        }

        /// <summary>
        /// Writes only category name, component name and number, and only when the node has both a
        /// category and a component. Nothing is written beyond the base attributes otherwise.
        /// </summary>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DiagramNode node = obj as DiagramNode;
            Category category = node.Category;
            Component component = node.Component;

            if (node != null && category != null && component != null)
            {
                this.WriteAttrVal(ATTR_KEY_CATEGORY, category.Name);
                this.WriteAttrVal(ATTR_KEY_COMPONENT, component.Name);
                this.WriteAttrVal(ATTR_KEY_NO, node.No);
            }
        }
    }
}
