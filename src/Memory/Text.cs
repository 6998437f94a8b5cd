/*
 * Holds the display style of a text item: font, font colour, horizontal and vertical alignment,
 * background and border colour, and border width, each setter raising a change notification.
 * StyleSave writes these to a "Text" XML element and StyleLoad reads them back. The two share the
 * element recorded by StyleLoad, so attributes outside this set are carried through a later save.
 */
using System;
using System.Drawing;
using System.Xml;
using Northwoods.Go;

namespace Designer.Memory
{
    [Serializable()]
    public class Text : ObjectBase
    {
        public enum VerticalAlignment
        {
            Top,
            Center,
            Bottom,
        };
        
        public enum HorizontalAlignment
        {
            Left,
            Center,
            Right,
        };

        /// <summary>
        /// Set by StyleLoad and read by StyleSave; while it is null, StyleSave writes only its own
        /// attributes.
        /// </summary>
        private XmlElement m_styleElm = null;
        private Color m_fontColor = Color.Empty;
        private Font m_font = null;
        /// <summary>
        /// new HorizontalAlignment() is the enum's zero value, Left, and the next field likewise
        /// starts at Top.
        /// </summary>
        private HorizontalAlignment m_hAlignment = new HorizontalAlignment();
        private VerticalAlignment m_vAlignment = new VerticalAlignment();
        private Color m_bgcolor = Color.Empty;
        private Color m_bdcolor = Color.Empty;
        private int m_bdwidth = 0;

        public Font Font { get { return m_font; } set { m_font = value; CallSetNotify(Utility.GetPropName(() => Font), null); } }
        public Color FontColor { get { return m_fontColor; } set { m_fontColor = value; CallSetNotify(Utility.GetPropName(() => FontColor), null); } }
        public HorizontalAlignment HAlignment { get { return m_hAlignment; } set { m_hAlignment = value; CallSetNotify(Utility.GetPropName(() => HAlignment), null); } }
        public VerticalAlignment VAlignment { get { return m_vAlignment; } set { m_vAlignment = value; CallSetNotify(Utility.GetPropName(() => VAlignment), null); } }
        public Color BackgroundColor { get { return m_bgcolor; } set { m_bgcolor = value; CallSetNotify(Utility.GetPropName(() => BackgroundColor), null); } }
        public Color BorderColor { get { return m_bdcolor; } set { m_bdcolor = value; CallSetNotify(Utility.GetPropName(() => BorderColor), null); } }
        public int BorderWidth { get { return m_bdwidth; } set { m_bdwidth = value; CallSetNotify(Utility.GetPropName(() => BorderWidth), null); } }

        /// <summary>
        /// テキスト情報コンストラクタ
        /// </summary>
        public Text(Designer.Core.Info parent) : base(parent)
        {
            // Default font, replaced only when StyleLoad finds a "font" attribute.
            m_font = new Font("Microsoft Sans Serif", 8);
            // Repeats the SetUniqID("") call the ObjectBase constructor already makes.
            SetUniqID("");
        }

        /// <summary>
        /// 設定ファイルにテキストを保存
        /// </summary>
        /// <param name="parentElm">親で利用するエレメント</param>
        public Boolean StyleSave(XmlElement parentElm)
        {
            bool ret = true;
            FontConverter fontConverter = new FontConverter();

            XmlElement newElm = parentElm.OwnerDocument.CreateElement("Text");

            // Recorded attributes are copied first so the SetAttribute calls below overwrite the
            // ones this class owns and leave the rest as loaded.
            if (m_styleElm != null) {
                // 詳細系が取得した保存前の要素記録があれば、情報を取得しておく。
                foreach (XmlAttribute attrib in m_styleElm.Attributes) {
                    newElm.SetAttribute(attrib.Name, attrib.Value);
                }
            }
            newElm.SetAttribute("font", fontConverter.ConvertToInvariantString(m_font));
            // Colours are written as ToArgb in hex; an opaque colour has a negative ARGB value and
            // so produces eight digits, which StyleLoad's base-16 Convert.ToInt32 turns back into
            // the same value.
            newElm.SetAttribute("font_color", m_fontColor.ToArgb().ToString("X2"));
            // Alignments are stored by enum member name, e.g. "Center", and parsed by name in
            // StyleLoad.
            newElm.SetAttribute("h_alignment", m_hAlignment.ToString());
            newElm.SetAttribute("v_alignment", m_vAlignment.ToString());
            newElm.SetAttribute("bg_color", m_bgcolor.ToArgb().ToString("X2"));
            newElm.SetAttribute("bd_color", m_bdcolor.ToArgb().ToString("X2"));
            newElm.SetAttribute("bd_width", m_bdwidth.ToString());
            parentElm.AppendChild(newElm);

            return ret;
        }

        /// <summary>
        /// 設定ファイルからテキストを読込
        /// </summary>
        /// <param name="elm">親エレメント</param>
        public Boolean StyleLoad(XmlElement elm)
        {
            bool ret = true;

            // 詳細系が取得した要素を記録しておく。
            m_styleElm = elm;

            // Absent attributes leave current values unchanged; fields are set directly, so no
            // change notification is raised while loading.
            if (elm.HasAttribute("font")) {
                FontConverter fontConverter = new FontConverter();
                m_font = (Font)fontConverter.ConvertFromInvariantString(elm.Attributes["font"].Value);
            }
            if (elm.HasAttribute("font_color")) {
                m_fontColor = Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
            }
            if (elm.HasAttribute("h_alignment")) {
                // Enum.Parse throws on a name that is not a member of the enum.
                m_hAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), elm.Attributes["h_alignment"].Value);
            }
            if (elm.HasAttribute("v_alignment")) {
                m_vAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), elm.Attributes["v_alignment"].Value);
            }
            if (elm.HasAttribute("bg_color")) {
                m_bgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
            }
            if (elm.HasAttribute("bd_color")) {
                m_bdcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bd_color"].Value, 16));
            }
            if (elm.HasAttribute("bd_width")) {
                // int.Parse throws on non-numeric text, so a malformed width stops the load after
                // the earlier attributes have already been applied.
                m_bdwidth = int.Parse(elm.Attributes["bd_width"].Value);
            }
            // The result is always true; failure shows up only as an exception from one of the
            // conversions above.
            return ret;
        }
    }
}
