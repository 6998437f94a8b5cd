/*
 * Maps DiagramPort objects to and from "Port" XML elements using the Go XML transformer framework.
 * The first transformer writes a port's number, position, size, label, direction, owning-node
 * reference, validity and colors. On reading, it resolves the node by shared id, rebuilds the
 * port's channel from that node and then applies the stored values. Ports on a DiagramNode take
 * their channel from the component's Inputs or Outputs, while other IDiagramNode owners get a
 * newly built Channel. The second transformer writes only the number and direction.
 */
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Core;
using Designer.UI;
using Designer.Memory;

namespace Designer.UI
{
	class DiagramPortXmlTransformar : GoXmlTransformer
	{
        /// <summary>
        /// GenerateAttributes and ConsumeAttributes share these keys, so renaming one makes saved
        /// values unreadable and they fall back to the defaults.
        /// </summary>
        static string ELM_KEY = "Port";

        static string ATTR_KEY_NO = "no";
        static string ATTR_KEY_POS = "pos";
        static string ATTR_KEY_SIZE = "size";
        static string ATTR_KEY_LABEL = "label";
        static string ATTR_KEY_DIRECTION = "direction";
        static string ATTR_KEY_NODE = "node";
        static string ATTR_KEY_VALID = "valid";
        static string ATTR_KEY_BG_COLOR = "bg_color";
        static string ATTR_KEY_LABEL_COLOR = "label_color";

        static string ATTR_VAL_INPUT = "input";
        static string ATTR_VAL_OUTPUT = "output";

        public DiagramPortXmlTransformar()
        {
            this.TransformerType = typeof(DiagramPort);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var port = obj as DiagramPort;
            if (port != null)
            {
                this.WriteAttrVal(ATTR_KEY_NO, port.No.ToString());
                this.WriteAttrVal(ATTR_KEY_POS, port.Position);
                this.WriteAttrVal(ATTR_KEY_SIZE, port.Size);
                this.WriteAttrVal(ATTR_KEY_LABEL, port.Label.Text);

                // LeftSide true is written as "input", false as "output"; reading maps this back.
                string dir = port.LeftSide ? ATTR_VAL_INPUT : ATTR_VAL_OUTPUT;
                this.WriteAttrVal(ATTR_KEY_DIRECTION, dir);
                // The node is stored as its shared id, which Reader.FindShared must resolve when
                // the file is read.
                this.WriteAttrVal(ATTR_KEY_NODE, this.Writer.FindShared(port.Node));
                this.WriteAttrVal(ATTR_KEY_VALID, port.Valid);
                this.WriteAttrVal(ATTR_KEY_BG_COLOR, port.BackColor);
                this.WriteAttrVal(ATTR_KEY_LABEL_COLOR, port.Label.TextColor);
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            var port = obj as DiagramPort;
            // Ports without an Info get only the base attributes.
            if (port != null && port.Info != null)
            {
                // Missing attributes fall back as follows: the number and label keep the port's
                // current values, and the position and size become zero.
                int no = this.Int32Attr(ATTR_KEY_NO, port.No);
                PointF pos = this.PointFAttr(ATTR_KEY_POS, new PointF());
                SizeF size = this.SizeFAttr(ATTR_KEY_SIZE, new SizeF());
                string label = this.StringAttr(ATTR_KEY_LABEL, port.Label.Text);
                string direction = this.StringAttr(ATTR_KEY_DIRECTION, "");
                string node_object_id = this.StringAttr(ATTR_KEY_NODE, "");

                object node = this.Reader.FindShared(node_object_id);
                // An unresolved node sets the reader's Result to false and stops with the port
                // only partly filled.
                if (node == null)
                {
                    (this.Reader as DiagramXmlReader).Result = false;
                    return;
                }
                if (node is DiagramNode)
                {
                    var diagramNode = node as DiagramNode;
                    if (diagramNode != null && diagramNode.Component != null)
                    {
                        bool leftSide = true;
                        Channel port_model = null;
                        Infos<Channel> infos = null;
                        // Any direction other than "input", including a missing one, is treated as
                        // output.
                        if (direction == ATTR_VAL_INPUT)
                        {
                            leftSide = true;
                            infos = diagramNode.Component.Inputs;
                        }
                        else
                        {
                            leftSide = false;
                            infos = diagramNode.Component.Outputs;
                        }
                        if (infos != null)
                        {
                            // Channels are looked up by number as text; for example, no 3 looks up
                            // "3".
                            port_model = infos.FindInfo(no.ToString());
                        }

                        if (port_model != null)
                        {
                            port.InitializeWidget(port_model);
                            port.LeftSide = leftSide;
                            port.Info.SetLabel(label);
                            port.Position = pos;
                            port.Size = size;

                            // Validity defaults to true; only an explicit false disables the port.
                            bool valid = this.BooleanAttr(ATTR_KEY_VALID, true);
                            if (!valid)
                                port.SetEnable(false);

                            // SetBackColor does nothing while the port is not Valid, so the stored
                            // color may not be applied.
                            Color bg_color = this.ColorAttr(ATTR_KEY_BG_COLOR, DiagramPort.VALID_BACK_COLOR);
                            port.Info.SetBackColor(bg_color);

                            Color label_color = this.ColorAttr(ATTR_KEY_LABEL_COLOR, Color.White);
                            port.Info.SetTextColor(label_color);

                        }
                        else
                        {
                            (this.Reader as DiagramXmlReader).Result = false;
                            return;
                        }
                    }
                }
                else if (node is IDiagramNode)
                {
                    var diagramNode = node as IDiagramNode;
                    if (diagramNode != null)
                    {
                        bool leftSide = (direction == ATTR_VAL_INPUT);

                        // The label index is one-based: a channel index of 0 gives "1".
                        string port_index = (diagramNode.GetChannelIndex(no) + 1).ToString();

                        Channel port_model = new Channel(null, no, port_index, true, diagramNode.GetSfsLblDirection(leftSide, no), diagramNode.GetSfsLblUse(leftSide, no), no);
                        port.InitializeWidget(port_model);
                        port.LeftSide = leftSide;
                        port.Info.SetLabel(label);
                        port.Position = pos;
                        port.Size = size;

                        bool valid = this.BooleanAttr(ATTR_KEY_VALID, true);
                        if (!valid)
                            port.SetEnable(false);

                        Color bg_color = this.ColorAttr(ATTR_KEY_BG_COLOR, DiagramPort.VALID_BACK_COLOR);
                        // Colors are assigned to the port directly, not through Info, so no change
                        // is recorded and Info's working copies keep their old values.
                        port.BackColor = bg_color;

                        Color label_color = this.ColorAttr(ATTR_KEY_LABEL_COLOR, Color.White);
                        port.Label.TextColor = label_color;

                    }
                }
            }
        }

        public override object Allocate()
        {
            // Creates an empty port; ConsumeAttributes then gives it its channel, side and values.
            return new DiagramPort(null);
        }
    }

    /// <summary>
    /// Writes the same element name with only the number and direction; it overrides neither
    /// ConsumeAttributes nor Allocate.
    /// </summary>
    class DiagramPortXmlTransformarForSoundFlow : GoXmlTransformer
    {
        static string ELM_KEY = "Port";

        static string ATTR_KEY_NO = "no";
        static string ATTR_KEY_DIRECTION = "direction";

        static string ATTR_VAL_INPUT = "input";
        static string ATTR_VAL_OUTPUT = "output";

        public DiagramPortXmlTransformarForSoundFlow()
        {
            this.TransformerType = typeof(DiagramPort);
            this.ElementName = ELM_KEY;
            this.IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);

            var port = obj as DiagramPort;
            if (port != null)
            {
                this.WriteAttrVal(ATTR_KEY_NO, port.No.ToString());

                // Same direction rule as above: LeftSide true is written as "input", false as
                // "output".
                string dir = port.LeftSide ? ATTR_VAL_INPUT : ATTR_VAL_OUTPUT;
                this.WriteAttrVal(ATTR_KEY_DIRECTION, dir);
            }
        }
    }
}
