/*
 * Implements a diagram link that carries one text label, placed at the link's start, middle or
 * end, and keeps that label's text, color, font and placement in step with an outside host.
 * Initialize reads defaults from a per-class information dictionary, which is cached in the shared
 * database after the first connector query. The SetLinkLabel, SetLinkAlignment, SetFont and
 * SetFontColor commands change the label, record a Go change under a numeric sub-hint, and can
 * send a notify command. ChangeValue later matches those sub-hints during undo or redo and reports
 * the restored value. Label operations all go through GetLinkLabel, so most of them fail or fall
 * back to defaults while the link has no label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Common;
using Designer.Connector;
using System.Drawing;
using System.Windows.Forms;
using Designer.UI;

namespace Designer.Diagram
{
    [Serializable]
    class SignalLink :  DesignerLink, IMonitorParameter
    {
        /// <summary>
        /// Returned by GetObjectName, so it is also the database cache key and connector
        /// database_key used by GetObjectInformation for every SignalLink.
        /// </summary>
        public static readonly string ObjectName = "SignalLink";

        /// <summary>
        /// Backing value for LabelLocation; SetLabelLocation also writes it directly, without going
        /// through the property setter.
        /// </summary>
        private LinkLabelLocation m_linkLabelLocation;

        public override bool IsSelfContained
        {
            get { return true; }
        }

        public override LinkLabelLocation LabelLocation
        {
            get { return m_linkLabelLocation; }
            // Unlike SetLabelLocation, this setter never fails: when the link has no label yet it
            // creates one and installs it in the slot for the new location.
            set
            {
                m_linkLabelLocation = value;

                // GetLinkLabel prefers the middle label, then the end, then the start, so an
                // existing label is reused and moved rather than duplicated.
                DesignerText labelText = GetLinkLabel();
                if (labelText == null)
                {
                    labelText = CreateLinkLabel();
                }

                switch (value)
                {
                    case LinkLabelLocation.Left: { this.FromLabel = labelText; } break;
                    case LinkLabelLocation.Center: { this.MidLabel = labelText; } break;
                    case LinkLabelLocation.Right: { this.ToLabel = labelText; } break;
                    // Any other enum value still updates m_linkLabelLocation but leaves the label
                    // slots unchanged.
                    default: { } break;
                }
            }
        }

        public string LabelText
        {
            get
            {
                // Empty text when there is no label, so callers never get null.
                DesignerText labelText = GetLinkLabel();
                if (labelText != null)
                {
                    return labelText.Text;
                }
                return string.Empty;
            }
        }

        public Color LabelColor
        {
            get
            {
                // Falls back to the designer default text color when no label exists.
                DesignerText labelText = GetLinkLabel();
                if (labelText != null)
                {
                    return labelText.TextColor;
                }
                return DesignerDefine.TEXT_DEFAULT_COLOR;
            }
        }

        public Font LabelFont
        {
            get
            {
                // Returns the point-unit font; the label's Font property holds the pixel-converted
                // copy.
                DesignerText labelText = GetLinkLabel();
                if (labelText != null)
                {
                    return labelText.PointFont;
                }
                return DesignerDefine.LINK_LABEL_DEFAULT_FONT;
            }
        }

        private List<string> m_monitorPrms = new List<string>();
        public List<string> MonitorParameters
        {
            get { return m_monitorPrms; }
            set { m_monitorPrms = value; }
        }

        public override string GetObjectName()
        {
            return SignalLink.ObjectName;
        }

        public override void Initialize(string uid)
        {
            // The base initialization must run first so that the label slots and uid exist before
            // the location and style are applied.
            base.Initialize(uid);

            Dictionary<string,object> dictVal = GetObjectInformation();
            if (dictVal != null)
            {
                // Center is the default when the key is missing or its text is not a
                // LinkLabelLocation name.
                LinkLabelLocation location = LinkLabelLocation.Center;
                if (dictVal.ContainsKey("label_location"))
                {
                    LinkLabelLocation linkLabelLocation;
                    if (Enum.TryParse<LinkLabelLocation>(dictVal["label_location"].ToString(), out linkLabelLocation))
                    {
                        location = linkLabelLocation;
                    }
                }
                // Goes through the property setter, which creates the label if needed, so
                // GetLinkLabel below normally finds one.
                this.LabelLocation = location;

                DesignerText labelText = GetLinkLabel();
                if (labelText != null)
                {
                    Font labelFont = DesignerDefine.LINK_LABEL_DEFAULT_FONT;
                    // Only a successful conversion changes the label font; the point font is kept
                    // for reporting and the pixel font is used for drawing.
                    if (FontConvertion.ConvertFromCommandValue(dictVal, out labelFont, labelFont))
                    {
                        Font pixFont;
                        FontConvertion.ConvertUnitPt2Pix(labelFont, out pixFont);
                        labelText.PointFont = labelFont;
                        labelText.Font = pixFont;
                    }

                    Color fontColor = DesignerDefine.TEXT_DEFAULT_COLOR;
                    if (dictVal.ContainsKey("font_color"))
                    {
                        int tryColor;
                        // After removing "0x" the text is read as a hexadecimal ARGB integer, e.g.
                        // "0xFF0000FF" becomes "FF0000FF", which parses to -16776961 and gives
                        // opaque blue.
                        if (int.TryParse(dictVal["font_color"].ToString().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, null, out tryColor))
                        { 
                            fontColor = Color.FromArgb(tryColor);
                        }
                        else
                        {
                            // Text that is not hexadecimal goes to SimpleStringParse, with the
                            // default color passed as the first argument.
                            fontColor = DesignerColor.SimpleStringParse(fontColor, dictVal["font_color"].ToString());
                        }
                    }
                    labelText.TextColor = fontColor;

                    // Maximum label length in characters; SetLinkLabel cuts longer text to this
                    // length.
                    int max = 48;
                    if (dictVal.ContainsKey("label_num_max"))
                    {
                        // If the value does not parse, TryParse writes 0 into max.
                        int.TryParse(dictVal["label_num_max"].ToString(), out max);
                    }
                    labelText.Maximum = max;
                }
            }
        }
        private DesignerText CreateLinkLabel()
        {
            return new LabelText();
        }

        /// <summary>
        /// Looks up the label in priority order middle, end, start, and returns the first slot that
        /// is set; the as-cast yields null if that slot holds something other than a DesignerText.
        /// </summary>
        private DesignerText GetLinkLabel()
        {
            if (this.MidLabel != null)
            {
                return this.MidLabel as DesignerText;
            }
            else if(this.ToLabel!=null)
            {
                return this.ToLabel as DesignerText;
            }
            else if (this.FromLabel != null)
            {
                return this.FromLabel as DesignerText;
            }
            return null;
        }
        /// <summary>
        /// Returns false, and changes nothing, when the link has no label; unlike SetLinkLabel it
        /// records no undo change and sends no notification.
        /// </summary>
        public bool SetLabel(string label)
        {
            bool result = true;
            DesignerText labelText = GetLinkLabel();
            if (labelText != null)
            { 
                labelText.Text = label;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public bool SetLabelColor(Color color)
        {
            bool result = true;
            DesignerText labelText = GetLinkLabel();
            if (labelText != null)
            {
                labelText.TextColor = color;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stores the given font as the point font and a pixel-converted copy for display, matching
        /// the pairing used in Initialize and SetFont.
        /// </summary>
        public bool SetLabelFont(Font font)
        {
            bool result = true;
            DesignerText labelText = GetLinkLabel();
            if (labelText != null)
            {
                Font pixFont;
                FontConvertion.ConvertUnitPt2Pix(font, out pixFont);
                labelText.PointFont = font;
                labelText.Font = pixFont;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Moves an existing label between slots and reroutes the link; unlike the LabelLocation
        /// setter it never creates a label and returns false if none exists.
        /// </summary>
        public bool SetLabelLocation(LinkLabelLocation location)
        {
            bool result = true;
            DesignerText labelText = GetLinkLabel();
            if (labelText != null)
            {
                switch (location)
                {
                    case LinkLabelLocation.Left: { this.FromLabel = labelText;  } break;
                    case LinkLabelLocation.Center: { this.MidLabel = labelText; } break;
                    case LinkLabelLocation.Right: { this.ToLabel = labelText; } break;
                    default: { } break;
                }

                m_linkLabelLocation = location;
                // Rerouting is needed so the label is drawn at its new position on the link.
                this.UpdateRoute();
            }
            else
            {
                result = false;
            }
            return result;
        }

        public override bool SetFont(List<Dictionary<string, object>> vals, bool notify)
        {
            //コマンドを受けたら、配置済み文字列要素に対して、下記処理を行う。
            //　①配置済み文字列要素のフォント情報、フォント色情報を変更
            //　②上記情報を上位側へ「変更通知」のコマンドで通知

            if (vals == null || vals.Count <= 0) return false;

            // Only the first dictionary in the list is read; any others are ignored.
            Dictionary<string, object> valItem = vals[0];

            // コマンドを使用して変更する場合は座標系をＰＴに置き換えする
            DesignerText labelText = GetLinkLabel();
            // A link without a label cannot take a font, so the command fails.
            if (labelText == null) return false;
            Font currFont = labelText.PointFont;
            Font changeFont;
            // The current point font serves as the fallback, so keys missing from the command keep
            // their present values.
            if (!FontConvertion.ConvertFromCommandValue(valItem, out changeFont, currFont)) return false;

            // If the resulting font equals the current one, nothing is recorded or sent, but the
            // method still returns true.
            if (!changeFont.Equals(currFont))
            {
                Font pixFont;
                FontConvertion.ConvertUnitPt2Pix(changeFont, out pixFont);
                labelText.PointFont = changeFont;
                labelText.Font = pixFont;

                // 無矛盾を保つために使わないと思うけど、とりあえずGoオブジェクトの変更通知を出す様にしておく
                this.Changed(10009, 0, currFont, RectangleF.Empty, 0, changeFont, RectangleF.Empty);

                // コマンドを使用して変更する場合は座標系をＰＴに置き換えする
                List<Dictionary<string, object>> showvals = new List<Dictionary<string, object>>();

                Dictionary<string, object> val = new Dictionary<string, object>();
                // The notification payload is rebuilt from the label's new point font, so every
                // one of the six font keys is sent, not only the ones in the command.
                bool res = GetFontValue(ref val);
                if (notify && res)
                {
                    showvals.Add(val);
                    Dictionary<string, object> notifyVals = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref notifyVals))
                    {
                        ConnectorInterface.notify("designer_notify_set_font", notifyVals, showvals);
                    }
                }
            }
            return true;
        }

        public override bool SetFontColor(List<Dictionary<string, object>> vals, bool notify)
        {
            //コマンドを受けたら、配置済み文字列要素に対して、下記処理を行う。
            //　①配置済み文字列要素のフォント情報、フォント色情報を変更
            //　②上記情報を上位側へ「変更通知」のコマンドで通知

            if (vals == null || vals.Count <= 0) return false;
            Dictionary<string, object> valItem = vals[0];
            // The command is rejected without a font_color entry.
            if (!valItem.ContainsKey("font_color")) return false;

            DesignerText labelText = GetLinkLabel();
            // A link with no label returns false here.
            if (labelText == null) return false;
            Color currColor = labelText.TextColor;
            Color changeColor = Color.Empty;
            // Starts from Color.Empty, so text that SimpleStringParse cannot read yields
            // Color.Empty.
            changeColor = DesignerColor.SimpleStringParse(changeColor, valItem["font_color"].ToString());

            // Sub-hint 10010 is the code that ChangeValue routes to ChangedValueForLinkFontColor
            // on undo or redo.
            if (!changeColor.Equals(currColor))
            {
                // 配置済み文字列要素のフォント情報、フォント色情報を変更 

                    labelText.TextColor = changeColor;


                // 無矛盾を保つために使わないと思うけど、とりあえずGoオブジェクトの変更通知を出す様にしておく
                this.Changed(10010, 0, currColor, RectangleF.Empty, 0, changeColor, RectangleF.Empty);

                // 上記情報を上位側へ「変更通知」のコマンド通知 
                List<Dictionary<string, object>> showvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("font_color", DesignerColor.SimpleString(changeColor));
                if (notify)
                {
                    showvals.Add(val);
                    Dictionary<string, object> notifyVals = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref notifyVals))
                    {
                        ConnectorInterface.notify("designer_notify_set_font_color", notifyVals, showvals);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the label's text, maximum length, color, location and font keys to the first
        /// dictionary that the base class fills, then returns a list holding only that dictionary.
        /// It returns false if there is no label, the base call fails, the list is empty, or an Add
        /// hits a key the base already set, because the resulting exception is caught here.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerText labelText = GetLinkLabel();
                if (labelText == null) return false;

                if (base.GetProperties(ref vals) == false)
                {
                    return false;
                }

                if (0 >= vals.Count)
                {
                    return false;
                }

                Dictionary<string, object> val = vals.First();
                if (val == null) return false;

                // リスト項目名、設定値
                val.Add("link_label", labelText.Text);
                val.Add("label_num_max", labelText.Maximum);
                val.Add("font_color", DesignerColor.SimpleString(labelText.TextColor));
                val.Add("label_location", this.LabelLocation.ToString());

                // コマンドを使用して変更する場合は座標系をＰＴに置き換えする
                if (!GetFontValue(ref val)) return false;

                // Replaces the caller's list, so any further dictionaries produced by the base
                // call are dropped.
                vals = new List<Dictionary<string, object>>();
                vals.Add(val);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes six font keys from the label's point font, adding each missing key and
        /// overwriting any existing one, so it can fill a fresh dictionary or one that already
        /// holds these keys. Sizes are therefore in points, not pixels.
        /// </summary>
        private bool GetFontValue(ref Dictionary<string, object> val)
        {
            bool result = true;

            DesignerText labelText = GetLinkLabel();
            if (labelText != null)
            {
                // リスト項目名、設定値
                if (!val.ContainsKey("font_name"))
                {
                    val.Add("font_name", labelText.PointFont.Name);
                }
                else
                {
                    val["font_name"] = labelText.PointFont.Name;
                }

                if (!val.ContainsKey("font_size"))
                {
                    val.Add("font_size", labelText.PointFont.Size);
                }
                else
                {
                    val["font_size"] = labelText.PointFont.Size;
                }

                if (!val.ContainsKey("font_bold"))
                {
                    val.Add("font_bold", labelText.PointFont.Bold);
                }
                else
                {
                    val["font_bold"] = labelText.PointFont.Bold;
                }

                if (!val.ContainsKey("font_italic"))
                {
                    val.Add("font_italic", labelText.PointFont.Italic);
                }
                else
                {
                    val["font_italic"] = labelText.PointFont.Italic;
                }

                if (!val.ContainsKey("font_strikeout"))
                {
                    val.Add("font_strikeout", labelText.PointFont.Strikeout);
                }
                else
                {
                    val["font_strikeout"] = labelText.PointFont.Strikeout;
                }

                if (!val.ContainsKey("font_underline"))
                {
                    val.Add("font_underline", labelText.PointFont.Underline);
                }
                else
                {
                    val["font_underline"] = labelText.PointFont.Underline;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Looks up the class-wide information dictionary in the shared database under the object
        /// name; on a miss it queries the connector, caches the first returned dictionary, and
        /// returns it.
        /// </summary>
        protected override Dictionary<string, object> GetObjectInformation()
        {
            Common.Database db = DatabaseInstance.instance();
            Dictionary<string, object> srcData = db.GetData(GetObjectName());
            if (srcData == null)
            {
                Dictionary<string, object> dataInfo = new Dictionary<string, object>();
                dataInfo.Add("database_key", GetObjectName());
                List<Dictionary<string, object>> lstValue = new List<Dictionary<string, object>>();
                ConnectorInterface.get("view_doc_get_signal_link_info", dataInfo, ref lstValue);
                // If the connector returns nothing, nothing is cached and null is returned, so the
                // next call queries again and Initialize skips its setup.
                if (lstValue.Count > 0)
                {
                    srcData = lstValue[0];
                    db.SetData(GetObjectName(), srcData);
                }
            }

            return srcData;
        }
        /// <summary>
        /// Sets the label text from the link_label entry, records sub-hint 10001 for undo, and can
        /// notify the host. It returns true when the text is unchanged as well as when it changes.
        /// </summary>
        public bool SetLinkLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0) return false;

            Dictionary<string, object> valItem = vals[0];

            DesignerText labelText = GetLinkLabel();
            // A link with no label returns false here.
            if (labelText == null) return false;
            string currLabel = labelText.Text;

            // A command without link_label yields an empty string, which clears the label.
            string changeLabel = string.Empty;
            if (valItem.ContainsKey("link_label"))
            {
                changeLabel = valItem["link_label"].ToString();
            }

            // Text longer than Maximum is cut, e.g. 60 characters with Maximum 48 keep the first
            // 48.
            if (labelText.Maximum < changeLabel.Count())
            {
                changeLabel = changeLabel.Substring(0, labelText.Maximum);
            }

            if (currLabel != changeLabel)
            {
                labelText.Text = changeLabel;

                // 無矛盾を保つために使わないと思うけど、とりあえずGoオブジェクトの変更通知を出す様にしておく
                this.Changed(10001, 0, currLabel, RectangleF.Empty, 0, changeLabel, RectangleF.Empty);

                List<Dictionary<string, object>> showvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> val = new Dictionary<string, object>();

                val.Add("link_label", changeLabel.ToString());
                if (notify)
                {
                    showvals.Add(val);
                    Dictionary<string, object> notifyVals = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref notifyVals))
                    {
                        ConnectorInterface.notify("designer_notify_set_link_label", notifyVals, showvals);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike Initialize, Enum.Parse throws on a location name it does not know instead of
        /// falling back to Center.
        /// </summary>
        public bool SetLinkAlignment(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0) return false;

            Dictionary<string, object> valItem = vals[0];
            if (!valItem.ContainsKey("label_location")) return false;

            LinkLabelLocation currLocation = this.LabelLocation;
            LinkLabelLocation changeLocation = (LinkLabelLocation)Enum.Parse(typeof(LinkLabelLocation), valItem["label_location"].ToString());

            if (currLocation != changeLocation)
            { 
                // The setter moves the label to its new slot; LayoutChildren then places the
                // children for the new position.
                this.LabelLocation = changeLocation;
                
                this.LayoutChildren(null);

                // 無矛盾を保つために使わないと思うけど、とりあえずGoオブジェクトの変更通知を出す様にしておく
                this.Changed(10004, 0, currLocation, RectangleF.Empty, 0, changeLocation, RectangleF.Empty);

                List<Dictionary<string, object>> showvals = new List<Dictionary<string, object>>();
                Dictionary<string, object> val = new Dictionary<string, object>();
                val.Add("label_location", changeLocation.ToString());
                if (notify)
                {
                    showvals.Add(val);
                    Dictionary<string, object> notifyVals = new Dictionary<string, object>();
                    if (this.GetNotifyKey(ref notifyVals))
                    {
                        ConnectorInterface.notify("designer_notify_set_link_alignment", notifyVals, showvals);
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Dispatches on the sub-hints that the setters above pass to Changed; any other hint goes
        /// to the base class. A helper fills in the command name and payload, and a notification is
        /// sent only when both are non-empty and a notify key is available.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string notifyCmd = string.Empty;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictVals = new Dictionary<string, object>();

            if (e.SubHint == 10001)
            {
                ChangedValueForLinkLabel(ref notifyCmd, ref dictVals, e, undo);
            }
            else if (e.SubHint == 10004)
            {
                ChangedValueForLinkAlignment(ref notifyCmd, ref dictVals, e, undo);
            }
            else if (e.SubHint == 10009)
            {
                ChangedValueForLinkFont(ref notifyCmd, ref dictVals, e, undo);
            }
            else if (e.SubHint == 10010)
            {
                ChangedValueForLinkFontColor(ref notifyCmd, ref dictVals, e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            if (notifyCmd != string.Empty && 0 < dictVals.Count)
            {
                vals.Add(dictVals);
                Dictionary<string, object> notifyVals = new Dictionary<string, object>();
                if (this.GetNotifyKey(ref notifyVals))
                {
                    ConnectorInterface.notify(notifyCmd, notifyVals, vals);
                }
            }
        }

        /// <summary>
        /// In undo mode oldVal is the event's OldValue, and in redo mode it is NewValue, so oldVal
        /// always holds the text being restored; only that value is reported, and only when it
        /// differs.
        /// </summary>
        private bool ChangedValueForLinkLabel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string oldVal = string.Empty;
            string newVal = string.Empty;

            if (undo)
            {
                oldVal = e.OldValue as string;
                newVal = e.NewValue as string;
            }
            else
            {
                oldVal = e.NewValue as string;
                newVal = e.OldValue as string;
            }

            cmd = "designer_notify_set_link_label";
            if (oldVal != newVal)
            {
                val.Add("link_label", oldVal);
            }

            return true;
        }

        /// <summary>
        /// Swaps the event values the same way as the label helper, then reapplies the restored
        /// location to the link as well as reporting it.
        /// </summary>
        private bool ChangedValueForLinkAlignment(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            LinkLabelLocation oldVal = LinkLabelLocation.Center;
            LinkLabelLocation newVal = LinkLabelLocation.Center;

            if (undo)
            {
                oldVal = (LinkLabelLocation)e.OldValue;
                newVal = (LinkLabelLocation)e.NewValue;
            }
            else
            {
                oldVal = (LinkLabelLocation)e.NewValue;
                newVal = (LinkLabelLocation)e.OldValue;
            }

            cmd = "designer_notify_set_link_alignment";
            if (oldVal != newVal)
            {
                this.LabelLocation = oldVal;
                val.Add("label_location", oldVal.ToString());
            }

            return true;
        }

        /// <summary>
        /// Applies the same undo/redo swap; each key takes oldVal's value either way, since the
        /// else branches run only when both fonts already agree, so the payload always describes
        /// the complete restored font.
        /// </summary>
        private bool ChangedValueForLinkFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Font oldVal = null;
            Font newVal = null;

            if (undo)
            {
                oldVal = e.OldValue as Font;
                newVal = e.NewValue as Font;
            }
            else
            {
                oldVal = e.NewValue as Font;
                newVal = e.OldValue as Font;
            }

            // If either font is missing, cmd stays empty and ChangeValue sends nothing.
            if (oldVal != null && newVal != null)
            {
                cmd = "designer_notify_set_font";

                if (oldVal.Name != newVal.Name)
                {
                    val.Add("font_name", oldVal.Name);
                }
                else
                {
                    val.Add("font_name", newVal.Name);
                }

                if (oldVal.Size != newVal.Size)
                {
                    val.Add("font_size", oldVal.Size);
                }
                else
                {
                    val.Add("font_size", newVal.Size);
                }

                if (oldVal.Bold != newVal.Bold)
                {
                    val.Add("font_bold", oldVal.Bold);
                }
                else
                {
                    val.Add("font_bold", newVal.Bold);
                }

                if (oldVal.Italic != newVal.Italic)
                {
                    val.Add("font_italic", oldVal.Italic);
                }
                else
                {
                    val.Add("font_italic", newVal.Italic);
                }

                if (oldVal.Strikeout != newVal.Strikeout)
                {
                    val.Add("font_strikeout", oldVal.Strikeout);
                }
                else
                {
                    val.Add("font_strikeout", newVal.Strikeout);
                }

                if (oldVal.Underline != newVal.Underline)
                {
                    val.Add("font_underline", oldVal.Underline);
                }
                else
                {
                    val.Add("font_underline", newVal.Underline);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the two colors through their simple string form, so colors that render to the
        /// same text are treated as unchanged and produce no payload.
        /// </summary>
        private bool ChangedValueForLinkFontColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            Color oldVal = Color.Empty;
            Color newVal = Color.Empty;

            if (undo)
            {
                oldVal = (Color)e.OldValue;
                newVal = (Color)e.NewValue;
            }
            else
            {
                oldVal = (Color)e.NewValue;
                newVal = (Color)e.OldValue;
            }

            cmd = "designer_notify_set_font_color";
            if (DesignerColor.SimpleString(oldVal) != DesignerColor.SimpleString(newVal))
            {
                val.Add("font_color", DesignerColor.SimpleString(oldVal));
            }

            return true;
        }

        /// <summary>
        /// Builds the link's right-click menu only inside a DesignerDrawView; any other view gets
        /// null. Delete, Bring to Front and Send to Back use that view's handlers, and each item is
        /// enabled according to the view's current delete or move permission.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView drawView = view as DesignerDrawView;
            if (drawView == null) return null;

            DesignerContextMenu menuStrip = new DesignerContextMenu(view);
            menuStrip.Tag = this;
            menuStrip.Font = DesignerDefine.CONTEXT_DEFAULT_FONT;

            ToolStripMenuItem itemRemove = new ToolStripMenuItem("Delete",null,new EventHandler(drawView.OnClickDelete));
            itemRemove.Enabled = drawView.CanDeleteObjects();
            menuStrip.Items.Add(itemRemove);

            menuStrip.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem itemBringToFront = new ToolStripMenuItem("Bring to Front", null, new EventHandler(drawView.OnClickBringToFront));
            itemBringToFront.Enabled = drawView.CanMoveObjects();
            menuStrip.Items.Add(itemBringToFront);

            ToolStripMenuItem itemSendToBack = new ToolStripMenuItem("Send to Back", null, new EventHandler(drawView.OnClickSendToBack));
            itemSendToBack.Enabled = drawView.CanMoveObjects();
            menuStrip.Items.Add(itemSendToBack);

            return menuStrip;
        }
    }
}
