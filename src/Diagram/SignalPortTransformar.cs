/*
 * Writes a SignalPort's number, position, size, label, label limit, tooltip name, direction,
 * colors, style and monitor addresses as attributes of a "SignalPort" element, and reads them
 * back. ConsumeAttributes reads every attribute first and then calls Initialize with the UID
 * before assigning the values, so the restored values override what Initialize set.
 */
using Northwoods.Go;
using System.Collections.Generic;
using System.Drawing;

namespace Designer.Diagram
{
    internal class SignalPortTransformar : DesignerTransformer
    {
        private static string ELM_KEY = "SignalPort";
        // Separator of the monitor addresses in ATTR_MONITOR_PRMADDRS.
        private const string ALIAS_SEP = "/";
        private static string ATTR_PORT_NO = "no";
        private static string ATTR_PORT_POS = "pos";
        private static string ATTR_PORT_SIZE = "size";
        private static string ATTR_PORT_LABEL = "label";
        private static string ATTR_PORT_LABEL_MAX_NUM = "label_max_num";
        private static string ATTR_PORT_NAME = "name";
        private static string ATTR_PORT_DIRECTION = "direction";
        private static string ATTR_PORT_BG_COLOR = "bg_color";
        private static string ATTR_PORT_LABEL_COLOR = "label_color";
        private static string ATTR_PORT_STYLE = "style";
        private static string ATTR_MONITOR_PRMADDRS = "moni_prmaddrs";

        public SignalPortTransformar()
        {
            TransformerType = typeof(SignalPort);
            ElementName = ELM_KEY;
            IdAttributeUsedForSharedObjects = true;
        }

        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);
            SignalPort port = obj as SignalPort;
            if (port != null)
            {
                WriteAttrVal(ATTR_PORT_NO, port.No);
                WriteAttrVal(ATTR_PORT_POS, port.Position);
                WriteAttrVal(ATTR_PORT_SIZE, port.Size);
                WriteAttrVal(ATTR_PORT_LABEL, port.Label.Text);
                WriteAttrVal(ATTR_PORT_LABEL_MAX_NUM, port.LabelNumMax);
                WriteAttrVal(ATTR_PORT_NAME, port.ToolTipName);
                WriteAttrVal(ATTR_PORT_DIRECTION, (int)port.Direction);
                WriteAttrVal(ATTR_PORT_BG_COLOR, port.Color);
                WriteAttrVal(ATTR_PORT_LABEL_COLOR, port.Label.TextColor);
                WriteAttrVal(ATTR_PORT_STYLE, (int)port.Style);
                // Joined with the same "/" as ALIAS_SEP so ConsumeAttributes can split it back; an
                // empty list writes an empty string.
                WriteAttrVal(ATTR_MONITOR_PRMADDRS, string.Join("/", port.MonitorParameters));
            }
        }

        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);

            SignalPort port = obj as SignalPort;
            if (port != null)
            {
                // In replace mode the port gets a new GUID instead of the stored UID.
                string uid = IsReplace ? Common.GuidCreator.NewGuid() : StringAttr(ATTR_UNIQ_ID, "");
                int no = Int32Attr(ATTR_PORT_NO, 0);
                PointF pos = PointFAttr(ATTR_PORT_POS, new PointF());
                SizeF size = SizeFAttr(ATTR_PORT_SIZE, new SizeF());
                // Missing label and name attributes fall back to the label text the port has
                // before Initialize runs.
                string label = StringAttr(ATTR_PORT_LABEL, port.Label.Text);
                int labelMaxNum = Int32Attr(ATTR_PORT_LABEL_MAX_NUM, 0);
                string name = StringAttr(ATTR_PORT_NAME, port.Label.Text);
                string direction = StringAttr(ATTR_PORT_DIRECTION, string.Empty);
                Color color = ColorAttr(ATTR_PORT_BG_COLOR, new Color());
                Color labelColor = ColorAttr(ATTR_PORT_LABEL_COLOR, new Color());
                string style = StringAttr(ATTR_PORT_STYLE, string.Empty);
                string strParams = StringAttr(ATTR_MONITOR_PRMADDRS, string.Empty);
                List<string> prms = new List<string>(strParams.Split(new string[] { ALIAS_SEP }, System.StringSplitOptions.RemoveEmptyEntries));

                port.Initialize(uid);
                port.No = no;
                // The stored position is shifted by the reader's OffsetPoint, e.g. (50, 40) with
                // offset (20, 10) places the port at (30, 30).
                port.Location = new PointF(pos.X - (Reader as DesignerDocumentXmlReader).OffsetPoint.X, pos.Y - (Reader as DesignerDocumentXmlReader).OffsetPoint.Y);
                port.Size = size;
                port.Label.Text = label;
                port.LabelNumMax = labelMaxNum;
                port.ToolTipName = name;
                port.SetColor(color);
                port.Label.TextColor = labelColor;
                port.MonitorParameters = prms;

                // Direction and style are read as strings; if either is missing or not an integer,
                // the port keeps its value from after Initialize, which for Style is the one
                // SignalPort.Initialize assigns.
                int iDirection = 0;
                if (int.TryParse(direction, out iDirection))
                    port.Direction = (DesignerPortDirection)iDirection;
                iDirection = 0;
                if (int.TryParse(style, out iDirection))
                    port.Style = (GoPortStyle)iDirection;
            }
        }
    }
}
