/*
 * Reads and writes Port objects as the XML element "SignalPort" through the Northwoods Go XML
 * transformer. When writing, the number and direction are always stored, but colors only when they
 * differ from the database defaults, and the label only when it is not empty. When reading, the
 * port is first initialized under a new GUID, and then each attribute overrides the value just
 * set, with the current value kept when the attribute is absent.
 */
using System;

using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    ///  出力先変換クラス.
    /// </summary>
    class PortTransformar : DesignerTransformer
    {
        private static String ELM_KEY = "SignalPort"; 
        private static String ATTR_PORT_NO = "no";
        private static String ATTR_PORT_LABEL = "label";
        private static String ATTR_PORT_DIRECTION = "direction";
        private static String ATTR_PORT_BG_COLOR = "bg_color";
        private static String ATTR_PORT_LABEL_COLOR = "label_color";

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public PortTransformar()
            : base()
        {
            this.TransformerType = typeof(Port);
            this.ElementName = ELM_KEY;

            // Objects referenced more than once are written once and shared through their id
            // attribute.
            this.IdAttributeUsedForSharedObjects = true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="obj"></param>
        public override void GenerateAttributes(object obj)
        {
            base.GenerateAttributes(obj);
            Port str = obj as Port;
            if (null == str)
            {
                return;
            }

            // Port attributes are written only when the port has a DBPort entry with a DBPort
            // Default; otherwise only the base attributes are output.
            Database.DBPort data = str.DatabaseInfo as Database.DBPort;
            if (null == data)
            {
                return;
            }

            Database.DBPort dftdata = data.Default as Database.DBPort;
            if (null == dftdata)
            {
                return;
            }

            base.WriteAttrVal(ATTR_PORT_NO, str.No);
            base.WriteAttrVal(ATTR_PORT_DIRECTION, (int)str.Direction);

            // Colors are compared against the Default entry, not the entry itself, and only
            // differing colors are written.
            if (str.Color != dftdata.BackColor)
            {
                base.WriteAttrVal(ATTR_PORT_BG_COLOR, str.Color);
            }

            if (str.Label.TextColor != dftdata.FontColor)
            {
                base.WriteAttrVal(ATTR_PORT_LABEL_COLOR, str.Label.TextColor);
            }

            if (str.Label.Text != string.Empty)
            {
                base.WriteAttrVal(ATTR_PORT_LABEL, str.Label.Text);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="obj"></param>
        public override void ConsumeAttributes(object obj)
        {
            base.ConsumeAttributes(obj);
            Port str = obj as Port;
            if (null == str)
            {
                return;
            }

            // ポート生成
            str.Initialize(Common.GuidCreator.NewGuid());
            // Initialize runs first because it resets size and colors from the database;
            // attributes read afterwards override those values. A missing number becomes 0, and
            // missing values keep what Initialize set.
            str.No = base.Int32Attr(ATTR_PORT_NO, 0);
            str.Direction = (DesignerPortDirection)base.Int32Attr(ATTR_PORT_DIRECTION, (int)str.Direction);
            str.SetColor(base.ColorAttr(ATTR_PORT_BG_COLOR, str.BrushColor));
            str.Label.TextColor = base.ColorAttr(ATTR_PORT_LABEL_COLOR, str.Label.TextColor);
            str.Label.Text = base.StringAttr(ATTR_PORT_LABEL, str.Label.Text);
        }
    }
}
