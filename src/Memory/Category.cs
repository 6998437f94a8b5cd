/*
 * Describes one palette category of designer components: identity and type data fixed at
 * construction, display styling that raises change notifications, and a list of Component entries.
 * Callers look up components by braced GUID string or by largest parameter count, and read a
 * quantity limit held as a keyword string with a count after a colon. Two XML pairs persist
 * different state: PreferenceSave/PreferenceLoad keep only the id and the selected component,
 * while StyleSave/StyleLoad keep colours, font, brush style and segment steps. StyleLoad records
 * the element it read, so a later StyleSave writes that element's other attributes back alongside
 * the refreshed ones.
 */
using System;
using System.Xml;
using System.Drawing;
using Designer.Core;
using Northwoods.Go;
using System.Linq;

namespace Designer.Memory
{
    [Serializable()]
    public class Category : ObjectBase
    {
        #region Const
        /// <summary>
        /// Braced, upper-case GUID strings, the same shape GetComponent compares against, since it
        /// formats each ID with "B" and upper-cases it.
        /// </summary>
        public const string GUID_ANALOG_IN = "{F022CC5C-E2B0-4A0B-B024-556E2271D314}";
        public const string GUID_STEREO_IN = "{CB22BD0F-0436-45A9-BD65-2929BAB346BA}";
        public const string GUID_ANALOG_OUT = "{582714A6-15E7-4833-BF36-E191A48F5AD1}";
        public const string GUID_YDIF_IN = "{4FDD5B92-750F-4BDD-BBEF-62CBA40E2C6F}";
        public const string GUID_YDIF_OUT = "{DC55D10E-C48F-43A8-8C73-C076C1E25D7A}";
        public const string GUID_DANTE_IN_16 = "{740A0B5C-E776-4819-9A60-314585F696BF}";
        public const string GUID_DANTE_IN_32 = "{764D3BC7-90E0-42AB-9BBC-719F56B362CE}";
        public const string GUID_DANTE_IN_48 = "{8F260524-18A3-4CD5-A2EB-32D883FE316C}";
        public const string GUID_DANTE_IN_64 = "{865EDEC1-FA25-4C96-82F6-A35AEEFC3B9F}";
        public const string GUID_DANTE_OUT_16 = "{413368B9-7B96-4B2E-9FAD-8B4FA35C6679}";
        public const string GUID_DANTE_OUT_32 = "{CA050B08-2291-4BD3-9DDF-4998A8A87FC1}";
        public const string GUID_DANTE_OUT_48 = "{3C3571BB-4961-45C8-B5EA-63F6E96A4F5A}";
        public const string GUID_DANTE_OUT_64 = "{C061AF09-F6DB-424E-BECF-ACC955719565}";
        public const string GUID_SLOT_IN = "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}";
        public const string GUID_SLOT_OUT = "{43E6237F-AF05-43C0-A8B7-E9B167385835}";
        public const string GUID_SD_PLAY = "{677DBC65-B79D-480A-8C4C-9ED212389091}";

        public const string GUID_AEC = "{68253805-CA42-49FB-A4E3-68EECEA2160C}";
        public const string GUID_PJPAEC = "{8ECB92E6-1D2A-440E-B3D6-9212633079B8}";
        public const string GUID_AGC = "{9537C4C0-EDE4-4754-9CCC-F88D09AEEEEB}";
        public const string GUID_ANC = "{1BA190C9-BE38-429B-9DB9-80C653DBBD31}";
        public const string GUID_NONGAP_ANC = "{99409886-0897-459B-A73C-91C492FAF6C8}";
        public const string GUID_DELAY50 = "{4034D447-ED7B-4D1D-8BF8-99239F5F24CE}";
        public const string GUID_DELAY250 = "{03B819DB-94E2-455B-AB95-B8D653985D23}";
        public const string GUID_DELAY500 = "{14D7ACCB-E3E5-4009-B913-B9B57668505D}";
        public const string GUID_DELAY1000 = "{DD313444-3FB7-4BCE-B398-8EF09D3B92A4}";
        public const string GUID_COMP = "{E2810E2A-4607-4241-AA1C-F3CF5DF0ED3F}";
        public const string GUID_DUCKING = "{E8E9B712-A259-4F88-86F4-758E7C32F71D}";
        public const string GUID_GATE = "{6E7D9E8D-6374-43E8-B843-84D3DA4E8E3B}";
        public const string GUID_LIMITER = "{1A20A281-E4FC-46C8-8B39-FE0A2FEECB7A}";
        public const string GUID_PAGING_DUCKER = "{5F35D436-5ADE-4B4B-819B-C8B50F1C3B9A}";
        public const string GUID_EFFECT = "{A7D5100C-FED4-4ECD-A446-B1C1F89C0702}";
        public const string GUID_GEQ = "{9EB53046-1BF4-45CC-AC5E-F0A158044F3A}";
        public const string GUID_PEQ = "{37E6BC25-1636-4E81-8550-081A68CF7D8F}";
        public const string GUID_FADER = "{BFC9293F-0E40-48C7-B083-98089958B808}";
        public const string GUID_FBS = "{901FFDC6-BE92-4F7A-8756-676DC0169A1D}";
        public const string GUID_PITCHSHIFT_FBS = "{49CEB044-2740-40AA-B4A4-A35D64BE192A}";
        public const string GUID_BPF = "{775041FB-0925-4E9E-8BFA-BBF7FCA4B6CC}";
        public const string GUID_HPF = "{BD8A7002-93DB-4AD8-BFC5-7C7EE821EF79}";
        public const string GUID_LPF = "{499EA599-8840-41F4-BE83-76C37ABD835C}";
        public const string GUID_METER = "{9E2F2411-0891-4DFA-801A-8F5301C3395D}";
        public const string GUID_DELAY_MIXER250 = "{08320455-715F-4B75-B379-DFF663B35952}";
        public const string GUID_DELAY_MIXER500 = "{4C762065-D39A-49B9-BE6F-BDC4395501DF}";
        public const string GUID_AUTO_MIXER = "{582ACAB1-2FEB-4ABA-96A5-B7438A23FC4B}";
        public const string GUID_ROOM_COMBINER_AUTO_MIXER = "{C244EF90-6098-4A72-9132-7910D5F57623}";
        public const string GUID_MATRIX_MIXER = "{F1894D28-C685-4D94-9BDB-609587CE04E1}";
        public const string GUID_ROOM_COMBINER = "{BEE763E0-B291-4A21-AAC3-BA54B3C4B155}";
        public const string GUID_POLARITY = "{0C73A167-8398-46D1-8ED7-7493148F6C6E}";
        public const string GUID_SOLMEVAN = "{9E529452-0E52-4684-8439-4356DBA2A657}";
        public const string GUID_OSCILLATOR = "{F7A428E5-1DCC-4489-9E33-565687BABC2C}";
        public const string GUID_PAGING = "{0BD2AC65-9302-44A2-A9DA-0AC83EB0E397}";
        public const string GUID_ROUTER = "{ED8F31A3-8BF9-4D09-9899-65B0C53ABCC1}";
        public const string GUID_SOURCE_SELECTOR = "{7F72EFA9-D94D-48CE-8EA2-386EAD537959}";
        public const string GUID_SPEECH_PRIVACY = "{AE9FA3FE-E6EE-4F93-87F5-9B723C7EEC4F}";
        public const string GUID_SPEAKER_PROCESSOR = "{5F04151C-01ED-4CDC-A225-6D040530477F}";
        public const string GUID_AUDIO_DETECTOR = "{C4AA104A-9CE4-4A21-95DD-1E04C3DB33BF}";
        public const string GUID_SUMMER = "{0987DAFA-E307-448C-AEFE-C78CA7B9E14F}";

        /// <summary>
        /// Values for Type; the constructor stores whatever string it receives, so nothing here
        /// forces Type to be one of them.
        /// </summary>
        public const string TYPE_DEF = "component/default";
        public const string TYPE_NORMAL = "component/normal";
        public const string TYPE_MULTI = "component/multi";
        public const string TYPE_AUTO = "component/auto";
        /// <summary>
        /// Keywords searched for inside the limit string by GetLimitType; the count, when present,
        /// follows a colon.
        /// </summary>
        public const string LIMIT_NONE = "none";
        public const string LIMIT_NUM = "num";
        public const string LIMIT_CH = "ch";
        #endregion

        /// <summary>
        /// Each named value occupies its own bit, so they can be OR-ed, e.g. Meter | Parameter
        /// gives 0x03.
        /// </summary>
        public enum CPT_RMT_BIT_MASK
        {
            Nothing = 0,
            Meter = 0x01,
            Parameter = 0x02,
        };
        /// <summary>
        /// Element last passed to StyleLoad and null until then; StyleSave copies its attributes
        /// first so ones this class does not write are kept on save.
        /// </summary>
        private XmlElement m_styleElm = null;
        protected Guid m_id = Guid.Empty;
        protected string m_type = string.Empty;
        protected int m_rmtBit = 0;
        protected bool m_ch_edit = false;
        /// <summary>
        /// Raw limit text from the constructor; it must not be null, because GetLimitType calls
        /// Contains on it.
        /// </summary>
        protected string m_limit = string.Empty;
        protected int m_assign = 0;
        protected Color m_bgcolor = Color.Empty;
        protected Color m_fgcolor = Color.Empty;
        protected Color m_bdcolor = Color.Empty;
        protected Font m_font = null;
        protected Color m_fontcolor = Color.Empty;
        protected string m_support = string.Empty;
        /// <summary>
        /// Created empty by the constructor; Clone refills the copy's list with clones parented to
        /// the cloned category.
        /// </summary>
        protected Infos<Component> m_components = null;
        /// <summary>
        /// Guid.Empty until assigned or read back by PreferenceLoad; PreferenceSave writes it in
        /// braced form.
        /// </summary>
        protected Guid m_current = Guid.Empty;
        protected bool m_isRequireDlg = false;
        protected string m_dispName = string.Empty;
        protected string m_group = string.Empty;
        protected GoBrushStyle m_brushStyle = GoBrushStyle.Linear;
        protected float m_fromEndSegmentLengthStep = 0.0F;
        protected float m_toEndSegmentLengthStep = 0.0F;

        /// <summary>
        /// ID
        /// </summary>
        public Guid ID { get { return m_id; } }
        /// <summary>
        /// タイプ
        /// </summary>
        public string Type { get { return m_type; } }
        /// <summary>
        /// リモートビット情報
        /// </summary>
        public int RmtBit { get { return m_rmtBit; } }
        /// <summary>
        /// チャネルを編集う
        /// </summary>
        public bool ChEdit { get { return m_ch_edit; } }
        /// <summary>
        /// パネルにアサイン
        /// </summary>
        public int Assign { get { return m_assign; } }
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackgroundColor { get { return m_bgcolor; } set { m_bgcolor = value; CallSetNotify(Utility.GetPropName(() => BackgroundColor), null); } }
        /// <summary>
        /// 前景色
        /// </summary>
        public Color ForegroundColor { get { return m_fgcolor; } set { m_fgcolor = value; CallSetNotify(Utility.GetPropName(() => ForegroundColor), null); } }
        /// <summary>
        /// 枠色
        /// </summary>
        public Color BorderColor { get { return m_bdcolor; } set { m_bdcolor = value; CallSetNotify(Utility.GetPropName(() => BorderColor), null); } }
        /// <summary>
        /// コンポーネント名フォント
        /// </summary>
        public Font Font { get { return m_font; } set { m_font = value; CallSetNotify(Utility.GetPropName(() => Font), null); } }
        /// <summary>
        /// コンポーネント名フォント色
        /// </summary>
        public Color FontColor { get { return m_fontcolor; } set { m_fontcolor = value; CallSetNotify(Utility.GetPropName(() => FontColor), null); } }
        /// <summary>
        /// サポートライン
        /// </summary>
        public string Support { get { return m_support; } }
        /// <summary>
        /// コンポーネント情報
        /// </summary>
        public Infos<Component> Components { get { return m_components; } }
        /// <summary>
        /// 選択中のコンポーネント
        /// </summary>
        public Guid Current { get { return m_current; } set { m_current = value; CallSetNotify(Utility.GetPropName(() => Current), null); } }
        /// <summary>
        /// パネルに反映するためのダイアログ要求するか
        /// </summary>
        public bool RequireDlg { get { return m_isRequireDlg; } set { m_isRequireDlg = value; CallSetNotify(Utility.GetPropName(() => RequireDlg), null); } }
        /// <summary>
        /// 表示名
        /// </summary>
        public string DispName { get { return m_dispName; } }
        /// <summary>
        /// 分類
        /// </summary>
        public string Group { get { return m_group; } }
        public GoBrushStyle BrushStyle { get { return m_brushStyle; } set { m_brushStyle = value; CallSetNotify(Utility.GetPropName(() => BrushStyle), null); } }
        /// <summary>
        /// These two setters, unlike the colour, font and brush setters, do not call CallSetNotify.
        /// </summary>
        public float FromEndSegmentLengthStep { get { return m_fromEndSegmentLengthStep; } set { m_fromEndSegmentLengthStep = value; } }
        public float ToEndSegmentLengthStep { get { return m_toEndSegmentLengthStep; } set { m_toEndSegmentLengthStep = value; } }

        /// <summary>
        /// 部品情報コンストラクタ
        /// </summary>
        public Category(Designer.Core.Info parent, Guid id, string name, string dispName, string group, string type, int rmtBit,
                                bool ch_edit, string limit, int assign, string path, Size size, string support, bool requireDlg) : base(parent)
        {
            m_id = id;
            m_type = type;
            m_rmtBit = rmtBit;
            m_ch_edit = ch_edit;
            m_limit = limit;
            m_assign = assign;
            // Default font used until StyleLoad finds a "font" attribute.
            m_font = new Font("Microsoft Sans Serif", 8);
            m_support = support;
            m_components = new Infos<Component>();
            m_current = Guid.Empty;

            // Name, Path, Size and RequireDlg go through property setters, so each raises
            // CallSetNotify during construction, whereas the other values are written straight
            // into fields.
            Name = name;
            Path = path;
            Size = size;
            RequireDlg = requireDlg;
            m_dispName = dispName;
            m_group = group;
            // Runs after the base constructor's SetUniqID("") call and passes the category ID in
            // braced "B" format.
            SetUniqID(m_id.ToString("B"));
        }

        /// <summary>
        /// 複製機能
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">親情報</param>
        /// <returns>複製した新しいオブジェクト</returns>
        public override T Clone<T>(Core.Info parent)
        {
            // base.Clone builds the copy; the rest rebuilds the copy's component list so each
            // entry is a clone created with the new category as its parent.
            T retObj = base.Clone<T>(parent);
            Category retCategory = retObj as Category;
            if (retCategory != null) {
                // Clones are collected in a separate list and swapped in after the loop, so the
                // list being enumerated is not changed while the foreach runs.
                Infos<Component> newComponents = new Infos<Component>();
                Component tmpCPT;
                foreach (Component cpt in retCategory.Components) {
                    tmpCPT = cpt.Clone<Component>(retCategory);
                    newComponents.Add(tmpCPT);
                }
                retCategory.Components.Clear();
                foreach (Component cpt in newComponents) {
                    retCategory.Components.Add(cpt);
                }
            }
            return retObj;
        }

        /// <summary>
        /// 数量制限を取得
        /// </summary>
        /// <returns>数量制限</returns>
        public String GetLimitType()
        {
            String retStr = String.Empty;
            // Checks run in this order with substring matching, so a string holding several
            // keywords yields the first one tested; e.g. "num:4" gives LIMIT_NUM, and a string
            // with none of the keywords, including the empty string, gives String.Empty.
            if (m_limit.Contains(LIMIT_NONE)) {
                retStr = LIMIT_NONE;
            }
            else if (m_limit.Contains(LIMIT_NUM)) {
                retStr = LIMIT_NUM;
            }
            else if (m_limit.Contains(LIMIT_CH)) {
                retStr = LIMIT_CH;
            }
            return retStr;
        }

        /// <summary>
        /// 数量制限指定数取得
        /// </summary>
        /// <returns>数量制限指定数</returns>
        public int GetLimitNum()
        {
            // Stays 0 for LIMIT_NONE or an unknown type, and whenever the text after the colon is
            // not an integer.
            int retVal = 0;
            String limitType = GetLimitType();
            if (limitType == LIMIT_NUM || limitType == LIMIT_CH) {
                // With no colon, idx is -1 and Substring(0) takes the whole string, so "num" fails
                // to parse and leaves 0; with "ch:8", idx is 2 and Substring(3) yields "8", giving
                // 8.
                int idx = m_limit.IndexOf(':');
                // TryParse sets retVal to 0 on failure, so a bad count reads as zero rather than
                // throwing.
                int.TryParse(m_limit.Substring(idx + 1), out retVal);
            }
            return retVal;
        }

        /// <summary>
        /// コンポーネント情報取得
        /// </summary>
        /// <param name="cptGuid">コンポーネントガイド文字列</param>
        /// <returns>コンポーネント情報/null</returns>
        public Component GetComponent(string cptGuid)
        {
            Component retCptInfo = null;
            foreach (Component item in Components) {
                // The comparison is exact and case-sensitive against an upper-cased braced string,
                // so cptGuid must itself be upper case and wrapped in braces or nothing matches
                // and null is returned; the first match wins.
                if (item.ID.ToString("B").ToUpper() == cptGuid) {
                    retCptInfo = item;
                    break;
                }
            }
            return retCptInfo;
        }

        /// <summary>
        /// パラメータ情報最大数を持つコンポーネント取得
        /// </summary>
        /// <returns>コンポーネント情報</returns>
        public Component GetComponentForMaxPrms()
        {
            // Returns null for an empty list; on a tie the earlier component is kept, because only
            // a strictly larger Parameters.Count replaces the current choice.
            Component retCptInfo = null;
            foreach (Component item in Components) {
                if (retCptInfo == null) {
                    retCptInfo = item;
                }
                else if (retCptInfo.Parameters.Count < item.Parameters.Count) {
                    retCptInfo = item;
                }
            }
            return retCptInfo;
        }

        /// <summary>
        /// 設定ファイルにカテゴリーを保存
        /// </summary>
        /// <param name="parentElm">親で利用するエレメント</param>
        public Boolean PreferenceSave(XmlElement parentElm)
        {
            // ret is never set to false, so the method always returns true.
            bool ret = true;

            // Only the id and the selected component are written here; styling goes through
            // StyleSave.
            XmlElement newElm = parentElm.OwnerDocument.CreateElement("Category");
            newElm.SetAttribute("id", m_id.ToString("B"));
            newElm.SetAttribute("current", m_current.ToString("B"));
            parentElm.AppendChild(newElm);

            return ret;
        }
        /// <summary>
        /// 設定ファイルからカテゴリーを読込
        /// </summary>
        /// <param name="elm">親エレメント</param>
        public Boolean PreferenceLoad(XmlElement elm)
        {
            bool ret = true;

            // Only "current" is read back; the "id" attribute written by PreferenceSave is not
            // used here, and Guid.Parse throws if the value is not a valid GUID.
            if (elm.HasAttribute("current")) {
                m_current = Guid.Parse(elm.Attributes["current"].Value);
            }

            return ret;
        }
        /// <summary>
        /// 画面遷移ファイルにカテゴリーを保存
        /// </summary>
        /// <param name="parentElm">親で利用するエレメント</param>
        public Boolean StyleSave(XmlElement parentElm)
        {
            bool ret = true;
            FontConverter fontConverter = new FontConverter();

            XmlElement newElm = parentElm.OwnerDocument.CreateElement("Category");

            // Copying the recorded attributes first lets the SetAttribute calls below overwrite
            // the ones this class owns while leaving any other recorded attributes in place.
            if (m_styleElm != null) {
                // 詳細系が取得した保存前の要素記録があれば、情報を取得しておく。
                foreach (XmlAttribute attrib in m_styleElm.Attributes) {
                    newElm.SetAttribute(attrib.Name, attrib.Value);
                }
            }

            newElm.SetAttribute("id", m_id.ToString("B"));
            // ToArgb gives a signed int and "X2" pads to at least two hex digits; opaque red (ARGB
            // 0xFFFF0000, int -65536) is written "FFFF0000", and Color.Empty (ARGB 0) is written
            // "00".
            newElm.SetAttribute("bg_color", m_bgcolor.ToArgb().ToString("X2"));
            newElm.SetAttribute("fg_color", m_fgcolor.ToArgb().ToString("X2"));
            newElm.SetAttribute("bd_color", m_bdcolor.ToArgb().ToString("X2"));
            // The invariant-culture font string is read back by StyleLoad with
            // ConvertFromInvariantString.
            newElm.SetAttribute("font", fontConverter.ConvertToInvariantString(m_font));
            newElm.SetAttribute("font_color", m_fontcolor.ToArgb().ToString("X2"));
            newElm.SetAttribute("brush_style", m_brushStyle.ToString());
            // float.ToString uses the current culture, as does StyleLoad's float.TryParse, so the
            // decimal separator in the file follows the machine's culture settings.
            newElm.SetAttribute("from_end_segment_length_step", m_fromEndSegmentLengthStep.ToString());
            newElm.SetAttribute("to_end_segment_length_step", m_toEndSegmentLengthStep.ToString());
            parentElm.AppendChild(newElm);

            return ret;
        }

        /// <summary>
        /// 画面遷移ファイルからカテゴリーを読込
        /// </summary>
        /// <param name="elm">親エレメント</param>
        public Boolean StyleLoad(XmlElement elm)
        {
            bool ret = true;

            // 詳細系が取得した要素を記録しておく。
            m_styleElm = elm;

            // Each attribute is optional; a missing one leaves the current value, and values go
            // straight into fields, so loading raises no change notifications.
            if (elm.HasAttribute("bg_color")) {
                // Convert.ToInt32 with base 16 accepts the eight-digit form written for high-alpha
                // colours, so "FFFF0000" becomes -65536 and FromArgb restores opaque red; "00"
                // comes back as a zero ARGB colour, which does not compare equal to Color.Empty.
                m_bgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
            }
            if (elm.HasAttribute("fg_color")) {
                m_fgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["fg_color"].Value, 16));
            }
            if (elm.HasAttribute("bd_color")) {
                m_bdcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bd_color"].Value, 16));
            }
            if (elm.HasAttribute("font")) {
                FontConverter fontConverter = new FontConverter();
                m_font = (Font)fontConverter.ConvertFromInvariantString(elm.Attributes["font"].Value);
            }
            if (elm.HasAttribute("font_color")) {
                m_fontcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
            }
            if (elm.HasAttribute("brush_style")) {
                // Enum.Parse throws if the stored name is not a GoBrushStyle member.
                m_brushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), elm.Attributes["brush_style"].Value);
            }
            if (elm.HasAttribute("from_end_segment_length_step")) {
                float fromEnd = 0.0F;
                // A value that fails to parse is ignored and the current step is kept, unlike the
                // colour, font and brush attributes, whose conversions throw on bad input.
                bool res = float.TryParse(elm.Attributes["from_end_segment_length_step"].Value, out fromEnd);
                if (res) {
                    m_fromEndSegmentLengthStep = fromEnd;
                }
            }
            if (elm.HasAttribute("to_end_segment_length_step")) {
                float toEnd = 0.0F;
                bool res = float.TryParse(elm.Attributes["to_end_segment_length_step"].Value, out toEnd);
                if (res) {
                    m_toEndSegmentLengthStep = toEnd;
                }
            }
            return ret;
        }
    }
}
