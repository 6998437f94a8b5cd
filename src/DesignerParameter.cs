/*
 * Holds appearance and setting data for three kinds of diagram block, plus a card record with a
 * number, a name and in/out counts. Property setters store a field and then report the property
 * name through CallSetNotify. Paired save and load methods write and read these values as
 * attributes of one XML element per object. Style data and preference data go to separate elements
 * with their own methods. StyleLoad keeps the element it read, and a later StyleSave copies that
 * element's attributes before writing its own. Attributes the class does not know therefore
 * survive a load and save round trip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using Northwoods.Go;

namespace Designer {
    namespace Memory {
        /// <summary>
        /// Block with a font, colors, brush style, display names and input/output counts.
        /// Appearance is saved through StyleSave and StyleLoad. The selected input and output are
        /// saved through PreferenceSave and PreferenceLoad. Both kinds of element are named
        /// "UserBlock", so the caller must keep them under different parents.
        /// </summary>
        [Serializable()]
        public class UserBlock : ObjectBase {
            #region プロパティ
            /// <summary>
            /// The element last passed to StyleLoad, or null before any load. StyleSave copies all
            /// of its attributes first, so unknown attributes are written back out unchanged.
            /// </summary>
            private XmlElement m_styleElm = null;
            /// <summary>
            /// Each notifying setter in this document works the same way. It assigns the field and
            /// then passes the property name to CallSetNotify. The name is taken from a lambda by
            /// Utility.GetPropName, so renaming the property keeps the reported name in step.
            /// </summary>
            public Font Font {
                get {
                    return m_font;
                }
                set {
                    m_font = value;
                    this.CallSetNotify(Utility.GetPropName<Font>(() => this.Font), null, true);
                }
            }
            public Color FontColor {
                get {
                    return m_fontColor;
                }
                set {
                    m_fontColor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.FontColor), null, true);
                }
            }
            public Color BackgroundColor {
                get {
                    return m_bgcolor;
                }
                set {
                    m_bgcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.BackgroundColor), null, true);
                }
            }
            public Color BorderColor {
                get {
                    return m_bdcolor;
                }
                set {
                    m_bdcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.BorderColor), null, true);
                }
            }
            /// <summary>
            /// Not written by StyleSave or PreferenceSave in this class, so it is not part of
            /// either XML element.
            /// </summary>
            public bool RequireDlg {
                get {
                    return m_isRequireDlg;
                }
                set {
                    this.m_isRequireDlg = value;
                    this.CallSetNotify(Utility.GetPropName<bool>(() => this.RequireDlg), null, true);
                }
            }

            public Color ForegroundColor {
                get {
                    return m_fgcolor;
                }
                set {
                    m_fgcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.ForegroundColor), null, true);
                }
            }
            public GoBrushStyle BrushStyle {
                get {
                    return m_brushStyle;
                }
                set {
                    m_brushStyle = value;
                    this.CallSetNotify(Utility.GetPropName<GoBrushStyle>(() => this.BrushStyle), null, true);
                }
            }
            /// <summary>
            /// Like RequireDlg, InputMax and OutputMax, neither display name is written by this
            /// class's save methods.
            /// </summary>
            public string DispName {
                get {
                    return m_dispName;
                }
                set {
                    m_dispName = value;
                    this.CallSetNotify(Utility.GetPropName<string>(() => this.DispName), null, true);
                }
            }
            public string ShortDispName {
                get {
                    return this.m_sdispName;
                }
                set {
                    m_sdispName = value;
                    this.CallSetNotify(Utility.GetPropName<string>(() => this.ShortDispName), null, true);
                }
            }
            /// <summary>
            /// No shown code compares Input with InputMax. Setting either one does not clamp the
            /// other.
            /// </summary>
            public int InputMax {
                get {
                    return m_inputMax;
                }
                set {
                    m_inputMax = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.InputMax), null, true);
                }
            }
            /// <summary>
            /// Saved by PreferenceSave as the "in" attribute and read back by PreferenceLoad.
            /// </summary>
            public int Input {
                get {
                    return m_input;
                }
                set {
                    m_input = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.Input), null, true);
                }
            }
            public int OutputMax {
                get {
                    return m_outputMax;
                }
                set {
                    m_outputMax = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.OutputMax), null, true);
                }
            }
            /// <summary>
            /// Saved by PreferenceSave as the "out" attribute.
            /// </summary>
            public int Output {
                get {
                    return m_output;
                }
                set {
                    m_output = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.Output), null, true);
                }
            }

            /// <summary>
            /// Unlike the other setters, this one stores the value without calling CallSetNotify.
            /// StyleSave writes it as "from_end_segment_length_step".
            /// </summary>
            public float FromEndSegmentLengthStep {
                get {
                    return m_fromEndSegmentLengthStep;
                }
                set {
                    m_fromEndSegmentLengthStep = value;
                }
            }

            /// <summary>
            /// Also stored without calling CallSetNotify. It is saved as
            /// "to_end_segment_length_step".
            /// </summary>
            public float ToEndSegmentLengthStep {
                get {
                    return m_toEndSegmentLengthStep;
                }
                set {
                    m_toEndSegmentLengthStep = value;
                }
            }
            #endregion

            /// <summary>
            /// Colors start as Color.Empty, whose ToArgb is 0. StyleSave writes that as "00", and
            /// StyleLoad reads "00" back as Color.FromArgb(0).
            /// </summary>
            private Color m_fontColor = Color.Empty;
            private Color m_bgcolor = Color.Empty;
            private Color m_fgcolor = Color.Empty;
            private Color m_bdcolor = Color.Empty;
            /// <summary>
            /// Used when StyleLoad finds no "brush_style" attribute.
            /// </summary>
            private GoBrushStyle m_brushStyle = GoBrushStyle.Solid;
            private string m_dispName = string.Empty;
            private string m_sdispName = string.Empty;
            /// <summary>
            /// Assigned in the constructor and replaced by StyleLoad when a "font" attribute is
            /// present.
            /// </summary>
            private Font m_font;
            private bool m_isRequireDlg = false;
            private int m_inputMax = 0;
            private int m_input = 0;
            private int m_outputMax = 0;
            private int m_output = 0;
            private float m_fromEndSegmentLengthStep = 0.0f;
            private float m_toEndSegmentLengthStep = 0.0f;

            #region ctor
            /// <summary>
            /// Sets the default font of Microsoft Sans Serif at 8 points. It writes the field
            /// directly, so no notification is raised during construction.
            /// </summary>
            public UserBlock(Core.Info parent)
                : base(parent) {
                this.m_font = new Font("Microsoft Sans Serif", 8);
                this.SetUniqID("");
            }
            #endregion

            #region セーブ＆ロード
            /// <summary>
            /// Builds a new "UserBlock" element and appends it to parentElm, so parentElm must
            /// belong to a document. The method returns true whenever it finishes.
            /// </summary>
            public bool StyleSave(XmlElement parentElm) {
                bool ret = true;
                FontConverter fc = new FontConverter();
                SizeConverter sc = new SizeConverter();
                XmlElement elm = parentElm.OwnerDocument.CreateElement("UserBlock");
                // Kept attributes are copied before the known ones are set. A known attribute is
                // therefore always overwritten with the current field value.
                if (null != this.m_styleElm) {
                    foreach (XmlAttribute xa in this.m_styleElm.Attributes) {
                        elm.SetAttribute(xa.Name, xa.Value);
                    }
                }
                // Uses the invariant-culture form, so the text StyleLoad reads back does not
                // depend on the current culture.
                elm.SetAttribute("font", fc.ConvertToInvariantString(this.m_font));
                // "X2" pads to at least two hex digits. An opaque color has a negative ToArgb and
                // prints as eight digits. For example, red is 0xFFFF0000, ToArgb gives -65536, and
                // the text written is "FFFF0000".
                elm.SetAttribute("font_color", m_fontColor.ToArgb().ToString("X2"));
                elm.SetAttribute("bg_color", this.m_bgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("bd_color", this.m_bdcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("fg_color", this.m_fgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("brush_style", this.m_brushStyle.ToString());
                // float.ToString uses the current culture. StyleLoad's TryParse also uses the
                // current culture, so the decimal separator must match between save and load.
                elm.SetAttribute("from_end_segment_length_step", this.m_fromEndSegmentLengthStep.ToString());
                elm.SetAttribute("to_end_segment_length_step", this.m_toEndSegmentLengthStep.ToString());
                parentElm.AppendChild(elm);
                return ret;
            }
            /// <summary>
            /// Reads each known attribute that is present and writes the field directly, so no
            /// CallSetNotify fires. A missing attribute leaves its field as it was.
            /// </summary>
            public bool StyleLoad(XmlElement elm) {
                bool ret = true;
                // The element is kept before any parsing. It is retained even if a later attribute
                // throws.
                this.m_styleElm = elm;
                if (elm.HasAttribute("font")) {
                    FontConverter fc = new FontConverter();
                    this.m_font = (Font)fc.ConvertFromInvariantString(elm.Attributes["font"].Value);
                }
                if (elm.HasAttribute("font_color")) {
                    // Convert.ToInt32 with base 16 reads eight hex digits as a two's-complement
                    // value. For example, "FFFF0000" becomes -65536, which FromArgb turns back
                    // into red. Text that is not hex throws, and the attributes after it are not
                    // read.
                    this.m_fontColor = Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
                }
                if (elm.HasAttribute("bg_color")) {
                    this.m_bgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
                }
                if (elm.HasAttribute("bd_color")) {
                    this.m_bdcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bd_color"].Value, 16));
                }
                if (elm.HasAttribute("fg_color")) {
                    this.m_fgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["fg_color"].Value, 16));
                }
                if (elm.HasAttribute("brush_style")) {
                    // Enum.Parse matches the member name that StyleSave wrote with ToString. An
                    // unknown name throws ArgumentException.
                    this.m_brushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), elm.Attributes["brush_style"].Value);
                }
                if (elm.HasAttribute("from_end_segment_length_step")) {
                    float val = 0.0f;
                    // Parsed into a temporary value so that a failed parse keeps the previous step
                    // value instead of setting 0.
                    bool success = float.TryParse(elm.Attributes["from_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_fromEndSegmentLengthStep = val;
                    }
                }
                if (elm.HasAttribute("to_end_segment_length_step")) {
                    float val = 0.0f;
                    bool success = float.TryParse(elm.Attributes["to_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_toEndSegmentLengthStep = val;
                    }
                }
                return ret;
            }

            /// <summary>
            /// Writes only the selected input and output. It always returns true.
            /// </summary>
            public bool PreferenceSave(XmlElement parentElm) {
                bool ret = true;
                XmlElement elm = parentElm.OwnerDocument.CreateElement("UserBlock");

                elm.SetAttribute("in", this.m_input.ToString());
                elm.SetAttribute("out", this.m_output.ToString());

                parentElm.AppendChild(elm);
                return ret;
            }

            /// <summary>
            /// int.Parse throws on text that is not an integer. The fields are set directly,
            /// without notification.
            /// </summary>
            public bool PreferenceLoad(XmlElement elm) {
                bool ret = true;

                if (elm.HasAttribute("in")) {
                    this.m_input = int.Parse(elm.Attributes["in"].Value);
                }
                if (elm.HasAttribute("out")) {
                    this.m_output = int.Parse(elm.Attributes["out"].Value);
                }

                return ret;
            }
            #endregion
        }


        /// <summary>
        /// Block with the same style data and StyleSave/StyleLoad handling as UserBlock. It has no
        /// display names, dialog flag, selected input/output or preference methods.
        /// </summary>
        [Serializable()]
        public class IOBlock : ObjectBase {
            #region プロパティ
            /// <summary>
            /// Same role as in UserBlock. Its attributes are copied into each new element by
            /// StyleSave.
            /// </summary>
            private XmlElement m_styleElm = null;
            public Font Font {
                get {
                    return this.m_font;
                }
                set {
                    this.m_font = value;
                    this.CallSetNotify(Utility.GetPropName<Font>(() => this.Font), null, true);
                }
            }
            public Color FontColor {
                get {
                    return m_fontColor;
                }
                set {
                    m_fontColor = value;
                    CallSetNotify(Utility.GetPropName<Color>(() => this.FontColor), null, true);
                }
            }
            public Color BackgroundColor {
                get {
                    return m_bgcolor;
                }
                set {
                    m_bgcolor = value;
                    CallSetNotify(Utility.GetPropName<Color>(() => this.BackgroundColor), null, true);
                }
            }
            public Color BorderColor {
                get {
                    return this.m_bdcolor;
                }
                set {
                    m_bdcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.BorderColor), null, true);
                }
            }
            public Color ForegroundColor {
                get {
                    return m_fgcolor;
                }
                set {
                    m_fgcolor = value;
                    CallSetNotify(Utility.GetPropName<Color>(() => this.ForegroundColor), null, true);
                }
            }
            public GoBrushStyle BrushStyle {
                get {
                    return m_brushStyle;
                }
                set {
                    m_brushStyle = value;
                    CallSetNotify(Utility.GetPropName<GoBrushStyle>(() => this.BrushStyle), null, true);
                }
            }
            /// <summary>
            /// InputMax and OutputMax are not written by StyleSave in this class.
            /// </summary>
            public int InputMax {
                get {
                    return m_inputMax;
                }
                set {
                    m_inputMax = value;
                    CallSetNotify(Utility.GetPropName<int>(() => this.InputMax), null, true);
                }
            }
            public int OutputMax {
                get {
                    return m_outputMax;
                }
                set {
                    m_outputMax = value;
                    CallSetNotify(Utility.GetPropName<int>(() => this.OutputMax), null, true);
                }
            }
            /// <summary>
            /// Stored without CallSetNotify, as in UserBlock.
            /// </summary>
            public float FromEndSegmentLengthStep {
                get {
                    return m_fromEndSegmentLengthStep;
                }
                set {
                    m_fromEndSegmentLengthStep = value;
                }
            }

            /// <summary>
            /// Stored without CallSetNotify, as in UserBlock.
            /// </summary>
            public float ToEndSegmentLengthStep {
                get {
                    return m_toEndSegmentLengthStep;
                }
                set {
                    m_toEndSegmentLengthStep = value;
                }
            }
            #endregion

            private Color m_fontColor = Color.Empty;
            private Color m_bgcolor = Color.Empty;
            private Color m_fgcolor = Color.Empty;
            private Color m_bdcolor = Color.Empty;
            private GoBrushStyle m_brushStyle = GoBrushStyle.Solid;
            private Font m_font;
            private int m_inputMax = 0;
            private int m_outputMax = 0;
            private float m_fromEndSegmentLengthStep = 0.0f;
            private float m_toEndSegmentLengthStep = 0.0f;

            /// <summary>
            /// Sets the same default font as UserBlock, directly and without notification.
            /// </summary>
            public IOBlock(Core.Info parent)
                : base(parent) {
                this.m_font = new Font("Microsoft Sans Serif", 8);
                this.SetUniqID("");
            }

            #region セーブ＆ロード
            /// <summary>
            /// Same steps as UserBlock.StyleSave, but the element is named "IOBLOCK" in capitals.
            /// XML names are case-sensitive, so any reader must match this spelling exactly.
            /// </summary>
            public bool StyleSave(XmlElement parentElm) {
                bool ret = true;
                FontConverter fc = new FontConverter();
                SizeConverter sc = new SizeConverter();
                // This spelling differs from "UserBlock" and "Snake". Changing it breaks reading
                // of previously saved elements.
                XmlElement elm = parentElm.OwnerDocument.CreateElement("IOBLOCK");
                if (null != this.m_styleElm) {
                    foreach (XmlAttribute xa in this.m_styleElm.Attributes) {
                        elm.SetAttribute(xa.Name, xa.Value);
                    }
                }
                elm.SetAttribute("font", fc.ConvertToInvariantString(this.m_font));
                elm.SetAttribute("font_color", m_fontColor.ToArgb().ToString("X2"));
                elm.SetAttribute("bg_color", this.m_bgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("bd_color", this.m_bdcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("fg_color", this.m_fgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("brush_style", this.m_brushStyle.ToString());
                elm.SetAttribute("from_end_segment_length_step", this.m_fromEndSegmentLengthStep.ToString());
                elm.SetAttribute("to_end_segment_length_step", this.m_toEndSegmentLengthStep.ToString());
                parentElm.AppendChild(elm);
                return ret;
            }
            /// <summary>
            /// Same parsing and failure behavior as UserBlock.StyleLoad. A hex or enum value that
            /// cannot be parsed throws, and missing attributes keep their current values.
            /// </summary>
            public bool StyleLoad(XmlElement elm) {
                bool ret = true;
                this.m_styleElm = elm;
                if (elm.HasAttribute("font")) {
                    FontConverter fc = new FontConverter();
                    this.m_font = (Font)fc.ConvertFromInvariantString(elm.Attributes["font"].Value);
                }
                if (elm.HasAttribute("font_color")) {
                    this.m_fontColor = Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
                }
                if (elm.HasAttribute("bg_color")) {
                    this.m_bgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
                }
                if (elm.HasAttribute("bd_color")) {
                    this.m_bdcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bd_color"].Value, 16));
                }
                if (elm.HasAttribute("fg_color")) {
                    this.m_fgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["fg_color"].Value, 16));
                }
                if (elm.HasAttribute("brush_style")) {
                    this.m_brushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), elm.Attributes["brush_style"].Value);
                }
                if (elm.HasAttribute("from_end_segment_length_step")) {
                    float val = 0.0f;
                    bool success = float.TryParse(elm.Attributes["from_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_fromEndSegmentLengthStep = val;
                    }
                }
                if (elm.HasAttribute("to_end_segment_length_step")) {
                    float val = 0.0f;
                    bool success = float.TryParse(elm.Attributes["to_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_toEndSegmentLengthStep = val;
                    }
                }
                return ret;
            }
            #endregion
        }


        /// <summary>
        /// Block with style data, display names and a channel number. The style element and the
        /// preference element are both named "Snake" and both carry a "name" attribute from the
        /// inherited Name.
        /// </summary>
        [Serializable()]
        public class Snake : ObjectBase {
            public const string SNAKE_NAME_INPUT = "SnakeInput";
            public const string SNAKE_NAME_OUTPUT = "SnakeOutput";

            #region プロパティ
            private XmlElement m_styleElm = null;
            public Font Font {
                get {
                    return this.m_font;
                }
                set {
                    this.m_font = value;
                    this.CallSetNotify(Utility.GetPropName<Font>(() => this.Font), null, true);
                }
            }
            public Color FontColor {
                get {
                    return m_fontColor;
                }
                set {
                    m_fontColor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.FontColor), null, true);
                }
            }
            public Color BackgroundColor {
                get {
                    return m_bgcolor;
                }
                set {
                    m_bgcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.BackgroundColor), null, true);
                }
            }
            public Color BorderColor {
                get {
                    return m_bdcolor;
                }
                set {
                    m_bdcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.BorderColor), null, true);
                }
            }
            public bool RequireDlg {
                get {
                    return m_isRequireDlg;
                }
                set {
                    this.m_isRequireDlg = value;
                    this.CallSetNotify(Utility.GetPropName<bool>(() => this.RequireDlg), null, true);
                }
            }

            public Color ForegroundColor {
                get {
                    return m_fgcolor;
                }
                set {
                    m_fgcolor = value;
                    this.CallSetNotify(Utility.GetPropName<Color>(() => this.ForegroundColor), null, true);
                }
            }
            public GoBrushStyle BrushStyle {
                get {
                    return m_brushStyle;
                }
                set {
                    m_brushStyle = value;
                    this.CallSetNotify(Utility.GetPropName<GoBrushStyle>(() => this.BrushStyle), null, true);
                }
            }
            public string DispName {
                get {
                    return m_dispName;
                }
                set {
                    m_dispName = value;
                    this.CallSetNotify(Utility.GetPropName<string>(() => this.DispName), null, true);
                }
            }
            public string ShortDispName {
                get {
                    return this.m_sdispName;
                }
                set {
                    m_sdispName = value;
                    this.CallSetNotify(Utility.GetPropName<string>(() => this.ShortDispName), null, true);
                }
            }
            /// <summary>
            /// InputMax and OutputMax are not written by either save method in this class.
            /// </summary>
            public int InputMax {
                get {
                    return m_inputMax;
                }
                set {
                    m_inputMax = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.InputMax), null, true);
                }
            }
            public int OutputMax {
                get {
                    return m_outputMax;
                }
                set {
                    m_outputMax = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.OutputMax), null, true);
                }
            }
            /// <summary>
            /// Saved by PreferenceSave as the "ch" attribute.
            /// </summary>
            public int Channel {
                get {
                    return m_channel;
                }
                set {
                    m_channel = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.Channel), null, true);
                }
            }

            /// <summary>
            /// Stored without CallSetNotify, as in the other block classes.
            /// </summary>
            public float FromEndSegmentLengthStep {
                get {
                    return m_fromEndSegmentLengthStep;
                }
                set {
                    m_fromEndSegmentLengthStep = value;
                }
            }

            /// <summary>
            /// Stored without CallSetNotify, as in the other block classes.
            /// </summary>
            public float ToEndSegmentLengthStep {
                get {
                    return m_toEndSegmentLengthStep;
                }
                set {
                    m_toEndSegmentLengthStep = value;
                }
            }
            #endregion

            private Color m_fontColor = Color.Empty;
            private Color m_bgcolor = Color.Empty;
            private Color m_fgcolor = Color.Empty;
            private Color m_bdcolor = Color.Empty;
            private GoBrushStyle m_brushStyle = GoBrushStyle.Solid;
            private string m_dispName = string.Empty;
            private string m_sdispName = string.Empty;
            private Font m_font;
            private bool m_isRequireDlg = false;
            private int m_inputMax = 0;
            private int m_outputMax = 0;
            private int m_channel = 0;
            private float m_fromEndSegmentLengthStep = 0.0f;
            private float m_toEndSegmentLengthStep = 0.0f;

            #region ctor
            /// <summary>
            /// Sets the same default font as the other blocks, directly and without notification.
            /// </summary>
            public Snake(Core.Info parent)
                : base(parent) {
                this.m_font = new Font("Microsoft Sans Serif", 8);
                this.SetUniqID("");
            }
            #endregion

            #region セーブ＆ロード
            /// <summary>
            /// Same steps as UserBlock.StyleSave, with an extra "name" attribute.
            /// </summary>
            public bool StyleSave(XmlElement parentElm) {
                bool ret = true;
                FontConverter fc = new FontConverter();
                SizeConverter sc = new SizeConverter();
                XmlElement elm = parentElm.OwnerDocument.CreateElement("Snake");
                if (null != this.m_styleElm) {
                    foreach (XmlAttribute xa in this.m_styleElm.Attributes) {
                        elm.SetAttribute(xa.Name, xa.Value);
                    }
                }
                // Set after the kept attributes are copied, so it replaces any "name" that came
                // from the loaded element.
                elm.SetAttribute("name", this.Name);
                elm.SetAttribute("font", fc.ConvertToInvariantString(this.m_font));
                elm.SetAttribute("font_color", m_fontColor.ToArgb().ToString("X2"));
                elm.SetAttribute("bg_color", this.m_bgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("bd_color", this.m_bdcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("fg_color", this.m_fgcolor.ToArgb().ToString("X2"));
                elm.SetAttribute("brush_style", this.m_brushStyle.ToString());
                elm.SetAttribute("from_end_segment_length_step", this.m_fromEndSegmentLengthStep.ToString());
                elm.SetAttribute("to_end_segment_length_step", this.m_toEndSegmentLengthStep.ToString());
                parentElm.AppendChild(elm);
                return ret;
            }
            /// <summary>
            /// Reads the same attributes as the other StyleLoad methods. It does not read "name"
            /// back, so Name is left unchanged.
            /// </summary>
            public bool StyleLoad(XmlElement elm) {
                bool ret = true;
                this.m_styleElm = elm;
                if (elm.HasAttribute("font")) {
                    FontConverter fc = new FontConverter();
                    this.m_font = (Font)fc.ConvertFromInvariantString(elm.Attributes["font"].Value);
                }
                if (elm.HasAttribute("font_color")) {
                    this.m_fontColor = Color.FromArgb(Convert.ToInt32(elm.Attributes["font_color"].Value, 16));
                }
                if (elm.HasAttribute("bg_color")) {
                    this.m_bgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bg_color"].Value, 16));
                }
                if (elm.HasAttribute("bd_color")) {
                    this.m_bdcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["bd_color"].Value, 16));
                }
                if (elm.HasAttribute("fg_color")) {
                    this.m_fgcolor = Color.FromArgb(Convert.ToInt32(elm.Attributes["fg_color"].Value, 16));
                }
                if (elm.HasAttribute("brush_style")) {
                    this.m_brushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), elm.Attributes["brush_style"].Value);
                }
                if (elm.HasAttribute("from_end_segment_length_step")) {
                    float val = 0.0f;
                    bool success = float.TryParse(elm.Attributes["from_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_fromEndSegmentLengthStep = val;
                    }
                }
                if (elm.HasAttribute("to_end_segment_length_step")) {
                    float val = 0.0f;
                    bool success = float.TryParse(elm.Attributes["to_end_segment_length_step"].Value, out val);
                    if (success) {
                        this.m_toEndSegmentLengthStep = val;
                    }
                }
                return ret;
            }
            #endregion

            #region 環境設定セーブ＆ロード
            /// <summary>
            /// Writes the inherited Name and the channel. It always returns true.
            /// </summary>
            public bool PreferenceSave(XmlElement parentElm) {
                bool ret = true;
                XmlElement elm = parentElm.OwnerDocument.CreateElement("Snake");

                elm.SetAttribute("name", this.Name);
                elm.SetAttribute("ch", this.m_channel.ToString());

                parentElm.AppendChild(elm);
                return ret;
            }

            /// <summary>
            /// Reads only "ch" and leaves Name unchanged.
            /// </summary>
            public bool PreferenceLoad(XmlElement elm) {
                bool ret = true;

                if (elm.HasAttribute("ch")) {
                    // Parses straight into the field. On failure int.TryParse sets its out
                    // argument to 0, so text like "abc" resets the channel to 0 instead of keeping
                    // the old value. The float steps in StyleLoad use a temporary and keep the old
                    // value.
                    int.TryParse(elm.Attributes["ch"].Value, out this.m_channel);
                }

                return ret;
            }
            #endregion
        }

        /// <summary>
        /// Derives from Core.Info rather than ObjectBase. It holds a name, a number and
        /// input/output counts, saved as a "Card" element by Save and read back by Load.
        /// </summary>
        [Serializable()]
        public class Card : Core.Info {
            #region プロパティ
            public const string IN = "in";
            public const string OUT = "out";
            public string Name {
                get {
                    return m_name;
                }
                set {
                    m_name = value;
                    this.CallSetNotify(Utility.GetPropName<string>(() => this.Name), null, true);
                }
            }
            /// <summary>
            /// Starts at -1 and stays -1 until set or loaded.
            /// </summary>
            public int No {
                get {
                    return m_no;
                }
                set {
                    m_no = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.No), null, true);
                }
            }
            public int In {
                get {
                    return m_in;
                }
                set {
                    m_in = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.In), null, true);
                }
            }
            public int Out {
                get {
                    return m_out;
                }
                set {
                    m_out = value;
                    this.CallSetNotify(Utility.GetPropName<int>(() => this.Out), null, true);
                }
            }
            #endregion

            private string m_name = string.Empty;
            private int m_no = -1;
            private int m_in = 0;
            private int m_out = 0;

            #region ctor
            /// <summary>
            /// Chains to the one-argument constructor, then assigns the fields directly, so no
            /// notification is raised. The unique ID comes from the name here, while Load builds it
            /// from the number.
            /// </summary>
            public Card(Core.Info parent, string name, int inNum, int outNum)
                : this(parent) {
                this.m_name = name;
                this.m_in = inNum;
                this.m_out = outNum;
                this.SetUniqID(this.m_name);
            }

            /// <summary>
            /// Leaves the name empty, No at -1 and both counts at 0.
            /// </summary>
            public Card(Core.Info parent)
                : base(parent) {
            }
            #endregion

            #region セーブ＆ロード
            /// <summary>
            /// Writes all four values, including a No of -1 if it was never set. After appending,
            /// it calls ResetModify so the object counts as unmodified at the point of saving.
            /// </summary>
            public bool Save(XmlElement parentElm) {
                bool ret = true;
                XmlElement elm = parentElm.OwnerDocument.CreateElement("Card");
                elm.SetAttribute("no", this.m_no.ToString());
                elm.SetAttribute("name", this.m_name);
                elm.SetAttribute("in", this.m_in.ToString());
                elm.SetAttribute("out", this.m_out.ToString());

                parentElm.AppendChild(elm);

                this.ResetModify();
                return ret;
            }

            /// <summary>
            /// Assigns through the properties, so each present attribute triggers CallSetNotify.
            /// ResetModify then clears the modify state. int.Parse throws on text that is not an
            /// integer, which leaves the later fields unread and skips the reset.
            /// </summary>
            public bool Load(XmlElement elm) {
                bool ret = true;

                if (elm.HasAttribute("no")) {
                    this.No = int.Parse(elm.Attributes["no"].Value);
                }
                if (elm.HasAttribute("name")) {
                    this.Name = elm.Attributes["name"].Value;
                }
                if (elm.HasAttribute("in")) {
                    this.In = int.Parse(elm.Attributes["in"].Value);
                }
                if (elm.HasAttribute("out")) {
                    this.Out = int.Parse(elm.Attributes["out"].Value);
                }
                // The ID is built from the number, not the name. For example, no="3" gives "3". If
                // "no" is missing, the current m_no is used, which is "-1" for a card still at its
                // default.
                this.SetUniqID(m_no.ToString());

                this.ResetModify();

                return ret;
            }

            /// <summary>
            /// Returns the name, so anything that shows the object through ToString displays the
            /// card name.
            /// </summary>
            public override string ToString() {
                return m_name;
            }
            #endregion
        }
    }
}
