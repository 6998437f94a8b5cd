/*
 * Saves a user defined block node to the diagram's XML and restores it. When writing,
 * GenerateAttributes stores the block's identity, sizes, expanded state, look, protection and lock
 * mode as attributes, and GenerateBody writes its inner objects before its inner links. When
 * reading, Allocate makes an empty placeholder block and ConsumeAttributes rebuilds it from the
 * global UserBlock definition with the stored values. ConsumeChild then adds each child element to
 * the block, and ConsumeObjectFinish applies the stored expanded state last. Both sides use the
 * same attribute name fields, so a name change affects writing and reading together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// Writes a user defined block as a "UserBlock" element holding its ports, the objects inside
    /// it (IO groups, components, texts) and its inner links as child elements, and reads it back.
    /// </summary>
    internal class DiagramUserBlockNodeXmlTransformar : GoXmlTransformer
    {
        /// <summary>
        /// These names form the stored XML format; renaming one breaks loading of files already
        /// saved.
        /// </summary>
        private static string ELM_KEY = "UserBlock";
        /// <summary>
        /// The GUID attributes (uid, dev, copy_src_uid) are written in the braced "B" form, which
        /// Guid.Parse reads back in ConsumeAttributes.
        /// </summary>
        private static string ATTR_KEY_UID = "uid";
        private static string ATTR_KEY_DEV = "dev";
        private static string ATTR_KEY_TYPE = "type";
        private static string ATTR_KEY_POS = "pos";
        private static string ATTR_KEY_EXPAND_SIZE = "expand_size";
        private static string ATTR_KEY_COLLAPSE_SIZE = "collapse_size";
        private static string ATTR_KEY_EXPAND = "expand";
        private static string ATTR_KEY_LABEL = "label";
        private static string ATTR_KEY_LABEL_COLOR = "label_color";
        private static string ATTR_KEY_FONT = "font";
        private static string ATTR_KEY_BG_COLOR = "bg_color";
        private static string ATTR_KEY_FG_COLOR = "fg_color";
        private static string ATTR_KEY_BD_COLOR = "bd_color";
        private static string ATTR_KEY_BRUSH_STYLE = "brush_style";
        private static string ATTR_KEY_FROM_SEGMENT = "from_segment";
        private static string ATTR_KEY_TO_SEGMENT = "to_segment";
        private static string ATTR_KEY_PROTECT = "protect";
        private static string ATTR_KEY_LOCK_MODE = "lock_mode";
        private static string ATTR_KEY_COPY_SRC_UID = "copy_src_uid";

        public DiagramUserBlockNodeXmlTransformar()
        {
            // Only DiagramUserBlockNode objects are handled, in elements named "UserBlock". Ports
            // and body objects come as child elements, and each one read reaches ConsumeChild.
            this.TransformerType = typeof(DiagramUserBlockNode);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
            this.GeneratesPortsAsChildElements = true;
            this.BodyConsumesChildElements = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            DiagramUserBlockNode node = obj as DiagramUserBlockNode;
            if (node != null)
            {
                // A braced form such as {00000000-0000-0000-0000-000000000000} is written; this is
                // only an example of the format, not a stored value.
                this.WriteAttrVal(ATTR_KEY_UID, node.UID.ToString("B"));
                this.WriteAttrVal(ATTR_KEY_DEV, node.DevUID.ToString("B"));
                this.WriteAttrVal(ATTR_KEY_TYPE, node.Type);
                // The integer location is stored as a PointF. Reading takes Point.Ceiling, so
                // whole-number positions come back unchanged.
                this.WriteAttrVal(ATTR_KEY_POS, (PointF)node.Info.Location);
                this.WriteAttrVal(ATTR_KEY_EXPAND_SIZE, node.ExpandSize);
                this.WriteAttrVal(ATTR_KEY_COLLAPSE_SIZE, node.CollapseSize);
                // This value is applied only in ConsumeObjectFinish, after the children have been
                // added, so showing or hiding them covers every child.
                this.WriteAttrVal(ATTR_KEY_EXPAND, node.IsExpanded);
                this.WriteAttrVal(ATTR_KEY_LABEL, node.Info.Label);
                this.WriteAttrVal(ATTR_KEY_LABEL_COLOR, node.Info.TextColor);
                this.WriteAttrVal(ATTR_KEY_BG_COLOR, node.Info.BackColor);
                this.WriteAttrVal(ATTR_KEY_FG_COLOR, node.Info.ForegroundColor);
                this.WriteAttrVal(ATTR_KEY_BD_COLOR, node.Info.BorderColor);
                this.WriteAttrVal(ATTR_KEY_BRUSH_STYLE, (int)node.Info.BrushStyle);
                // The invariant string form keeps the stored font text the same whatever the
                // machine's culture settings are.
                FontConverter fontc = new FontConverter();
                this.WriteAttrVal(ATTR_KEY_FONT, fontc.ConvertToInvariantString(node.Info.Font));
                this.WriteAttrVal(ATTR_KEY_FROM_SEGMENT, node.Info.FromEndSegmentLengthStep);
                this.WriteAttrVal(ATTR_KEY_TO_SEGMENT, node.Info.ToEndSegmentLengthStep);
                this.WriteAttrVal(ATTR_KEY_PROTECT, node.Protect);
                this.WriteAttrVal(ATTR_KEY_LOCK_MODE, (int)node.LockMode);
                // The attribute is present only for blocks that carry CopyInfo. On reading,
                // IsAttrPresent decides whether a CopyInfo is created.
                if (node.CopyInfo != null)
                {
                    this.WriteAttrVal(ATTR_KEY_COPY_SRC_UID, node.CopyInfo.UID.ToString("B"));
                }
            }
        }

        /// <summary>
        /// After the ports, the objects inside the block and then its inner links, so that a link
        /// reads back after the ports it joins.
        /// </summary>
        public override void GenerateBody(object obj)
        {
            base.GenerateBody(obj);

            DiagramUserBlockNode node = obj as DiagramUserBlockNode;
            if (node != null)
            {
                // Links are held back so that every non-link object is written first and all links
                // follow it.
                List<GoObject> links = new List<GoObject>();
                foreach (GoObject inner in node.GetInObjects())
                {
                    if (inner is DiagramLink)
                    {
                        links.Add(inner);
                    }
                    else
                    {
                        this.Writer.GenerateObject(inner);
                    }
                }
                foreach (GoObject link in links)
                {
                    this.Writer.GenerateObject(link);
                }
            }
        }

        /// <summary>
        /// The block is rebuilt from the shared UserBlock definition without ports or IO groups
        /// (they come as child elements) and placed before its children are read, so they keep
        /// their stored positions.
        /// </summary>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            DiagramUserBlockNode node = obj as DiagramUserBlockNode;
            if (node != null)
            {
                // uid and dev have null defaults. Both must be present, because Guid.Parse in
                // InitializeWidget's call throws on null.
                string uid = this.StringAttr(ATTR_KEY_UID, null);
                string dev = this.StringAttr(ATTR_KEY_DEV, null);
                string type = this.StringAttr(ATTR_KEY_TYPE, null);
                PointF pos = this.PointFAttr(ATTR_KEY_POS, new PointF());
                // Missing sizes keep the placeholder's own sizes from Allocate: 10 by 10 expanded
                // and empty collapsed.
                SizeF expandSize = this.SizeFAttr(ATTR_KEY_EXPAND_SIZE, node.ExpandSize);
                SizeF collapseSize = this.SizeFAttr(ATTR_KEY_COLLAPSE_SIZE, node.CollapseSize);
                string label = this.StringAttr(ATTR_KEY_LABEL, null);
                // A missing color reads as an empty Color value.
                Color labelColor = this.ColorAttr(ATTR_KEY_LABEL_COLOR, new Color());
                Color bgColor = this.ColorAttr(ATTR_KEY_BG_COLOR, new Color());
                Color fgColor = this.ColorAttr(ATTR_KEY_FG_COLOR, new Color());
                Color bdColor = this.ColorAttr(ATTR_KEY_BD_COLOR, new Color());
                // The brush style is stored as an int and cast back. When it is missing, the
                // placeholder's current style is used.
                GoBrushStyle brushStyle = (GoBrushStyle)this.Int32Attr(ATTR_KEY_BRUSH_STYLE, (int)node.Info.BrushStyle);
                FontConverter fontc = new FontConverter();
                Font font = fontc.ConvertFromInvariantString(this.StringAttr(ATTR_KEY_FONT, null)) as Font;
                float fromSegment = this.SingleAttr(ATTR_KEY_FROM_SEGMENT, 0.0f);
                float toSegment = this.SingleAttr(ATTR_KEY_TO_SEGMENT, 0.0f);

                GlobalDatabase gdb = GlobalDatabaseInstance.instance();
                // The stored type string is turned into a pair of channel counts, passed as Key
                // and Value to InitializeWidget.
                KeyValuePair<int, int> channels = DiagramUserBlockNode.ConvertTypeToChannel(type);
                node.InitializeWidget(Guid.Parse(uid), gdb.UserBlock, channels.Key, channels.Value, Guid.Parse(dev), label, gdb.Sheet.Grid, true);
                // These values are set after InitializeWidget, so the stored sizes and look
                // replace whatever the initialization gave the block.
                node.ExpandSize = expandSize;
                node.CollapseSize = collapseSize;
                // Ceiling rounds each coordinate up, so a stored (12.4, 7.0) becomes (13, 7).
                node.Info.Location = Point.Ceiling(pos);
                node.Info.SetLabel(label);
                node.Info.SetTextColor(labelColor);
                node.Info.SetBackColor(bgColor);
                node.Info.SetForegroundColor(fgColor);
                node.Info.SetBorderColor(bdColor);
                node.Info.SetBrushStyle(brushStyle);
                node.Info.SetFont(font);
                node.Info.SetFromEndSegmentLengthStep(fromSegment);
                node.Info.SetToEndSegmentLengthStep(toSegment);
                // Older elements without these attributes read as lock mode OFF and not protected.
                node.Info.SetLockMode((DiagramUserBlockNode.LOCK_MODE)this.Int32Attr(ATTR_KEY_LOCK_MODE, (int)DiagramUserBlockNode.LOCK_MODE.OFF));
                node.Info.SetProtect(this.BooleanAttr(ATTR_KEY_PROTECT, false));

                if (this.IsAttrPresent(ATTR_KEY_COPY_SRC_UID))
                {
                    node.CopyInfo = new DiagramUserBlockNodeCopyInfo(Guid.Parse(this.StringAttr(ATTR_KEY_COPY_SRC_UID, null)));
                }
            }
        }

        /// <summary>
        /// An empty placeholder block with no definition; ConsumeAttributes initializes it.
        /// </summary>
        public override object Allocate()
        {
            // Every real value is filled in by ConsumeAttributes, which is why empty GUIDs, a null
            // definition and zero channels are enough here.
            return new DiagramUserBlockNode(Guid.Empty, null, 0, 0, Guid.Empty, string.Empty, new SizeF(10, 10), SizeF.Empty);
        }

        /// <summary>
        /// Ports, objects and links read from the element body become children of the block.
        /// </summary>
        public override void ConsumeChild(object parent, object child)
        {
            base.ConsumeChild(parent, child);

            DiagramUserBlockNode node = parent as DiagramUserBlockNode;
            // Ports, inner objects and links all take this path, in the order GenerateBody wrote
            // them.
            node.Add(child as GoObject);
        }

        /// <summary>
        /// Once its children are in, the block takes its stored expanded or collapsed state (which
        /// shows or hides them) and its collapse handle goes to the front, as on a copy.
        /// </summary>
        public override void ConsumeObjectFinish(object obj)
        {
            base.ConsumeObjectFinish(obj);

            DiagramUserBlockNode node = obj as DiagramUserBlockNode;
            if (node != null)
            {
                // A block saved without the expand attribute opens expanded.
                node.Info.SetExpand(this.BooleanAttr(ATTR_KEY_EXPAND, true));
                // The collapse handle is moved again here because the children added in
                // ConsumeChild came after it.
                node.InsertAfter(null, node.CollapsibleButton);
            }
        }
    }
}
