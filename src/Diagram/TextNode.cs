/*
 * Implements a diagram text node: a rectangle background with one text label, whose default size,
 * font, colors and alignment come from the database record looked up under the key "Text".
 * External commands arrive as lists of string-keyed dictionaries through the Set* methods. Each
 * reads only the first dictionary, applies the change to the background or label, and records it
 * with Changed under a custom SubHint. When asked, it also sends a notify message through
 * ConnectorInterface, keyed by GetNotifyKey. ChangeValue is the undo and redo side: it routes
 * those SubHint codes to ChangedValueFor* helpers, which reapply a stored value and send the
 * matching notify message. The two alignment fields are combined by TextAlignment into one spot
 * code, which LayoutChildren uses to pin the label inside the background's margins, and
 * GetProperties reports current state under mostly the same key names the setters read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.UI;
using Designer.Database;
using Designer.Connector;
using Designer.Common;

namespace Designer.Diagram {

    /// <summary>
    /// Diagram node for free text that also implements IDesignerObject; most members are virtual,
    /// so derived nodes can replace values such as MaxWidth, DatabaseInfo or the menu behavior.
    /// </summary>
    internal class TextNode : GoTextNode, IDesignerObject {

        /// <summary>
        /// Key for the database lookup in DatabaseInfo; GetObjectName also returns it, and every
        /// notify key sends it as object_db_key.
        /// </summary>
        public static readonly string DatabaseKey = "Text";

        /// <summary>
        /// Custom change codes passed to Changed by the setters and matched in ChangeValue.
        /// Numbering starts at 10000, so FONT is 10001 and MESSAGE is 10009. ChangeValue hands any
        /// code not listed here to the base class.
        /// </summary>
        protected enum SubHint {
            SubHintStart = 10000,
            FONT,
            FONT_COLOR,
            BACKGROUND_COLOR,
            BORDER_COLOR,
            BORDER_WIDTH,
            BRUSH_STYLE,
            HORIZONTAL_ALIGNMENT,
            VERTICAL_ALIGNMENT,
            MESSAGE,
        }

        /// <summary>
        /// Stored by name: ToString gives "Left", "Center" or "Right" for the database,
        /// notifications and GetProperties. CreateLabel and SetHorizontalAlignment parse the same
        /// names back.
        /// </summary>
        public enum HorizontalAlignment {
            Left = 0,
            Center,
            Right,
        }

        /// <summary>
        /// Same naming rule as HorizontalAlignment, with "Top", "Center" and "Bottom".
        /// </summary>
        public enum VerticalAlignment {
            Top = 0,
            Center,
            Bottom,
        }

        #region Property
        /// <summary>
        /// Both alignment fields start at 0, that is Left and Top, until CreateLabel or a setter
        /// changes them. TextAlignment reads them to build the label's spot code.
        /// </summary>
        private HorizontalAlignment m_horizontalAlignment;
        private VerticalAlignment m_verticalAlignment;

        public virtual bool IsSelfContained { get => true; }
        public virtual bool IsTopObject { get => true; }
        public virtual string ObjectDispMode { get => ""; }

        /// <summary>
        /// Upper size limits, reported as max_width and max_height by GetProperties; nothing in
        /// this class compares a size against them.
        /// </summary>
        public virtual int MaxWidth { get => 1000; }
        public virtual int MaxHeight { get => 1000; }
        /// <summary>
        /// Built by ObjectDirectoryPathCreater from this node on every read, so it is never cached.
        /// </summary>
        public virtual string DirectoryPath { get => ObjectDirectoryPathCreater.GetObjectDirectoryPath(this); }
        public string UniqueID { get => m_uniqueID; }
        /// <summary>
        /// Empty until Initialize stores the id; every notify key sends it as object_uniq_id.
        /// </summary>
        private string m_uniqueID = string.Empty;

        /// <summary>
        /// Built on demand by GetContextMenuStrip and reused until it is disposed.
        /// </summary>
        private DesignerContextMenu m_menu;
        /// <summary>
        /// When false, GetContextMenuStrip returns null and the node shows no menu.
        /// </summary>
        private bool m_validMenu = true;
        #endregion

        /// <summary>
        /// Setting either alignment recomputes the label's spot code at once when a label exists.
        /// The label is not moved until LayoutChildren runs, which SetHorizontalAlignment calls
        /// right after.
        /// </summary>
        public HorizontalAlignment TextHorizontalAlignment {
            get => m_horizontalAlignment;
            set {
                m_horizontalAlignment = value;
                if (Label != null) {
                    Label.Alignment = TextAlignment();
                }
            }
        }

        /// <summary>
        /// Same as TextHorizontalAlignment for the vertical axis; the spot code always combines
        /// both fields.
        /// </summary>
        public VerticalAlignment TextVerticalAlignment {
            get => m_verticalAlignment;
            set {
                m_verticalAlignment = value;
                if (Label != null) {
                    Label.Alignment = TextAlignment();
                }
            }
        }

        /// <summary>
        /// Location and Bounds are read from the background rectangle, so the node's position and
        /// extent are those of its background.
        /// </summary>
        public override PointF Location {
            get => Background.Location;
            set => Background.Location = value;
        }

        public override RectangleF Bounds {
            get => Background.Bounds;
            set => base.Bounds = value;
        }

        /// <summary>
        /// Resizing is forwarded to the background so its handles follow the node's setting; the
        /// null check covers calls made before the background exists.
        /// </summary>
        public override bool Resizable {
            get => base.Resizable;
            set {
                base.Resizable = value;
                if (Background != null) {
                    Background.Resizable = value;
                }
            }
        }

        /// <summary>
        /// Editing is forwarded to the label, the part whose text can be edited in place.
        /// </summary>
        public override bool Editable {
            get => base.Editable;
            set {
                base.Editable = value;
                if (Label != null) {
                    Label.Editable = value;
                }
            }
        }

        public virtual bool ValidMenu {
            get => m_validMenu;
            set => m_validMenu = value;
        }

        /// <summary>
        /// Fetched from the database singleton on each access. Callers cast it to DBText and skip
        /// their database step when the cast yields null.
        /// </summary>
        public virtual DBObject DatabaseInfo { get => DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); }

        public TextNode() {
        }

        /// <summary>
        /// Initializing is held true during setup, so LayoutChildren returns early while flags,
        /// margins and size are set, and it is cleared at the end. With a DBText record, the
        /// background takes the stored width and height; otherwise it keeps its current size.
        /// </summary>
        public virtual void Initialize(string uid) {
            Initializing = true;

            m_uniqueID = uid;
            // Resizable and Editable go through the overrides above, so the background and label
            // pick up the same settings.
            Editable = true;
            AutoResizes = false;
            this.Resizable = true;
            this.Reshapable = true;
            this.Selectable = true;
            // A margin of 2 on every side; LayoutChildren uses these as the label's inset from the
            // background edges.
            TopLeftMargin = new SizeF(2.0f, 2.0f);
            BottomRightMargin = new SizeF(2.0f, 2.0f);

            // If Background is still null here, the stored size is not applied.
            var dbTextInfo = DatabaseInfo as DBText;
            if (dbTextInfo != null && Background != null) {
                Background.Size = new SizeF(dbTextInfo.Width, dbTextInfo.Height);
            }

            Initializing = false;
        }

        /// <summary>
        /// Copies the node's current look into the DBText object returned by DatabaseInfo. It
        /// returns false, having written nothing, when the record is not DBText, the background is
        /// not a DesignerRectangle or the label is not a MessageText.
        /// </summary>
        public virtual bool SetStyleForDatabase() {
            // text info
            var dbTextInfo = DatabaseInfo as DBText;
            if (dbTextInfo == null) {
                return false;
            }

            // copy style
            var orgRect = Background as DesignerRectangle;
            if (orgRect == null) {
                return false;
            }
            var orgText = Label as MessageText;
            if (orgText == null) {
                return false;
            }
            // font and color
            dbTextInfo.FontName = orgText.PointFont.Name;
            dbTextInfo.FontSize = orgText.PointFont.Size;
            dbTextInfo.FontBold = (orgText.PointFont.Style & FontStyle.Bold) != 0;
            dbTextInfo.FontItalic = (orgText.PointFont.Style & FontStyle.Italic) != 0;
            dbTextInfo.FontStrikeout = (orgText.PointFont.Style & FontStyle.Strikeout) != 0;
            dbTextInfo.FontUnderline = (orgText.PointFont.Style & FontStyle.Underline) != 0;
            dbTextInfo.FontColor = orgText.TextColor;
            dbTextInfo.BackColor = orgRect.BrushColor;
            dbTextInfo.BorderColor = orgRect.PenColor;
            dbTextInfo.BorderWidth = orgRect.PenWidth;
            // Alignment is saved by enum name, for example "Center", which CreateLabel parses
            // back.
            dbTextInfo.HorizontalAlignment = TextHorizontalAlignment.ToString();
            dbTextInfo.VerticalAlignment = TextVerticalAlignment.ToString();
            dbTextInfo.Width = orgRect.Size.Width;
            dbTextInfo.Height = orgRect.Size.Height;

            return true;
        }

        /// <summary>
        /// Duplication is allowed for this node; pasting parameters onto it is not.
        /// </summary>
        public virtual bool CanDuplicate() {
            return true;
        }

        public virtual bool CanPasteParameters() {
            return false;
        }

        /// <summary>
        /// The object name equals DatabaseKey, so object_type and object_db_key carry the same
        /// value in notify keys.
        /// </summary>
        public virtual string GetObjectName() {
            return DatabaseKey;
        }

        /// <summary>
        /// Factory for the background part: a DesignerRectangle sized and colored from the DBText
        /// record, or left with its own defaults when no record is found.
        /// </summary>
        protected override GoObject CreateBackground() {
            var background = new DesignerRectangle();

            var dbTextInfo = DatabaseInfo as DBText;
            if (dbTextInfo != null) {
                background.Size = new SizeF(dbTextInfo.Width, dbTextInfo.Height);
                background.BrushColor = dbTextInfo.BackColor;
                background.PenColor = dbTextInfo.BorderColor;
                background.PenWidth = dbTextInfo.BorderWidth;
            }

            return background;
        }

        /// <summary>
        /// Factory for the label: a MessageText that shows "Text". With a DBText record, it
        /// rebuilds the font, color and alignment from the stored values.
        /// </summary>
        protected override GoText CreateLabel() {
            var label = new MessageText();
            label.Text = "Text";

            var dbTextInfo = DatabaseInfo as DBText;
            if (dbTextInfo != null) {
                // font
                FontStyle style = FontStyle.Regular;
                if (dbTextInfo.FontBold) {
                    style |= FontStyle.Bold;
                }
                if (dbTextInfo.FontItalic) {
                    style |= FontStyle.Italic;
                }
                if (dbTextInfo.FontStrikeout) {
                    style |= FontStyle.Strikeout;
                }
                if (dbTextInfo.FontUnderline) {
                    style |= FontStyle.Underline;
                }

                // The stored size is taken as points, while unit, character set and vertical flag
                // come from the default label font. ConvertUnitPt2Pix makes the matching pixel
                // font. The label keeps both: PointFont for reporting and saving, Font for
                // drawing.
                Font pointFont = new Font(dbTextInfo.FontName, dbTextInfo.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
                Font windowsFont;
                FontConvertion.ConvertUnitPt2Pix(pointFont, out windowsFont);
                label.PointFont = pointFont;
                label.Font = windowsFont;

                // label color
                label.TextColor = dbTextInfo.FontColor;

                // alignment
                HorizontalAlignment horizon = HorizontalAlignment.Left;
                VerticalAlignment vertical = VerticalAlignment.Top;
                if (Enum.TryParse<HorizontalAlignment>(dbTextInfo.HorizontalAlignment, out horizon)) {
                    m_horizontalAlignment = horizon;
                }
                if (Enum.TryParse<VerticalAlignment>(dbTextInfo.VerticalAlignment, out vertical)) {
                    m_verticalAlignment = vertical;
                }
                // The fields are written directly rather than through the properties, and the
                // combined spot code is set once here.
                label.Alignment = TextAlignment();
            }

            return label;
        }

        // show object stretching from left/top margin to right/bottom margin
        public override void LayoutChildren(GoObject childchanged) {
            // The base layout runs first. The label is then moved so its aligned spot sits on the
            // same spot of the background, except during Initialize, with AutoResizes on, or
            // before both parts exist.
            base.LayoutChildren(childchanged);

            // Just Return if self initializing.
            if (Initializing) {
                return;
            }
            if (AutoResizes) {
                return;
            }
            if (Label == null) {
                return;
            }
            if (Background == null) {
                return;
            }

            // Offsets push the label inward from each edge: positive for left and top, negative
            // for right and bottom, and zero on a centered axis.
            SizeF margin1 = this.TopLeftMargin;
            SizeF margin2 = this.BottomRightMargin;

            float left = margin1.Width;
            float top = margin1.Height;
            float right = -(margin2.Width);
            float bottom = -(margin2.Height);

            float locX = 0;
            float locY = 0;
            // Example with both margins at 2: BottomRight gives an adjust of (-2, -2), so the
            // label's bottom-right corner sits 2 units left of and above the background's; Middle
            // gives (0, 0). An unrecognized code falls to the TopLeft case, with an adjust of (2,
            // 2).
            switch (Label.Alignment) {
                case GoObject.TopLeft:
                default:
                    locX = left;
                    locY = top;
                    break;
                case GoObject.MiddleTop:
                    locX = 0;
                    locY = top;
                    break;
                case GoObject.TopRight:
                    locX = right;
                    locY = top;
                    break;
                case GoObject.MiddleLeft:
                    locX = left;
                    locY = 0;
                    break;
                case GoObject.Middle:
                    locX = 0;
                    locY = 0;
                    break;
                case GoObject.MiddleRight:
                    locX = right;
                    locY = 0;
                    break;
                case GoObject.BottomLeft:
                    locX = left;
                    locY = bottom;
                    break;
                case GoObject.MiddleBottom:
                    locX = 0;
                    locY = bottom;
                    break;
                case GoObject.BottomRight:
                    locX = right;
                    locY = bottom;
                    break;
            }
            SizeF adjust = new SizeF(locX, locY);
            // The label's spot is matched to the same spot on the background, shifted by adjust.
            Label.SetSpotLocation(Label.Alignment, Background, Label.Alignment, adjust);
        }

        /// <summary>
        /// Clamps the requested top-left position to the view's document area before the base move.
        /// Example: for a document at (0, 0) sized 1000 by 800, a node 100 by 50 and a request of
        /// (950, -10), Y rises to 0 and X drops to 900 so the right edge stays at 1000.
        /// </summary>
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc) {
            if (newLoc.X < view.DocumentTopLeft.X) {
                newLoc.X = view.DocumentTopLeft.X;
            }
            if (newLoc.Y < view.DocumentTopLeft.Y) {
                newLoc.Y = view.DocumentTopLeft.Y;
            }
            // The far-edge checks run after the near-edge ones, so a node larger than the document
            // ends up past the near edge: a node 1200 wide in a 1000-wide document gets an X of
            // -200.
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + Size.Width) {
                newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + Size.Height) {
                newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - Size.Height;
            }

            base.DoMove(view, origLoc, newLoc);
        }

        /// <summary>
        /// Returns the node's cached menu, building it on the first call or after disposal. Its
        /// items cover cut, copy, paste, duplicate, delete, group creation and z-order, each wired
        /// to a DesignerDrawView handler through the cast view.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view) {
            if (!ValidMenu) {
                return null;
            }

            var docView = view as DesignerDrawView;

            if (m_menu == null || m_menu.IsDisposed) {
                m_menu = new DesignerContextMenu(view);

                // The menu carries this node in Tag and uses the default connector label font.
                m_menu.Tag = this;
                m_menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                // cut
                var iconCut = SvgReaderInstance.instance().FromSVGIcon("cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
                var iCut = new ToolStripMenuItem("Cut", iconCut, docView.OnClickCut);
                iCut.Enabled = true;
                iCut.ShortcutKeyDisplayString = "Ctrl+X";
                m_menu.Items.Add(iCut);

                var iconCopy = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
                var iCopy = new ToolStripMenuItem("Copy", iconCopy, docView.OnClickCopy);
                iCopy.Enabled = true;
                iCopy.ShortcutKeyDisplayString = "Ctrl+C";
                m_menu.Items.Add(iCopy);

                var iconPaste = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
                var iPaste = new ToolStripMenuItem("Paste", iconPaste, docView.OnClickPaste);
                // Paste is enabled only when the view reports that it can paste.
                iPaste.Enabled = docView.CanPaste();
                iPaste.ShortcutKeyDisplayString = "Ctrl+V";
                m_menu.Items.Add(iPaste);

                m_menu.Items.Add(new ToolStripSeparator());

                var iDuplicate = new ToolStripMenuItem("Duplicate", null, docView.OnClickDuplicate);
                iDuplicate.Enabled = true;
                iDuplicate.ShortcutKeyDisplayString = "Ctrl+D";
                m_menu.Items.Add(iDuplicate);

                var iDelete = new ToolStripMenuItem("Delete", null, docView.OnClickDelete);
                iDelete.Enabled = true;
                m_menu.Items.Add(iDelete);

                m_menu.Items.Add(new ToolStripSeparator());

                // The caption depends on the document type: "Create Device Group" in a
                // ProjectDocument, "Create User Defined Block" elsewhere. Its enabled state is set
                // only when the menu is built.
                var iCreateGroup = new ToolStripMenuItem((Document is ProjectDocument) ? "Create Device Group" : "Create User Defined Block", null, docView.OnClickCreateGroup);
                iCreateGroup.Enabled = docView.CanCreateGroup();
                m_menu.Items.Add(iCreateGroup);

                m_menu.Items.Add(new ToolStripSeparator());

                var iBringToTop = new ToolStripMenuItem("Bring to Front", null, docView.OnClickBringToFront);
                iBringToTop.Enabled = true;
                m_menu.Items.Add(iBringToTop);

                var iSendToBottom = new ToolStripMenuItem("Send to Back", null, docView.OnClickSendToBack);
                iSendToBottom.Enabled = true;
                m_menu.Items.Add(iSendToBottom);

            } else {
                // On reuse, only the Paste item is refreshed. It is found by its text "Paste", so
                // renaming the item would stop this refresh.
                foreach (var dropdown in m_menu.Items) {
                    if (dropdown is ToolStripMenuItem) {
                        ToolStripMenuItem item = dropdown as ToolStripMenuItem;
                        if (item.Text == "Paste") {
                            item.Enabled = docView.CanPaste();
                        }
                    }
                }
            }

            return m_menu;
        }

        /// <summary>
        /// Only the first dictionary is read, and absent keys keep the current value. Values may
        /// be fractional, such as "10.5". Nothing records an undo entry
        /// and notify is not used here. The method returns false when the size is unchanged.
        /// </summary>
        public virtual bool SetSize(List<Dictionary<string, object>> vals, bool notify, GoView view) {
            // Missing keys start from the current size, so {"width": "120"} on a 100 by 50 node
            // gives 120 by 50. The result goes to the background rectangle, the part that Bounds
            // and Location are read from.
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            SizeF orgSize = Size;
            SizeF newSize = Size;
            if (val.ContainsKey("height")) {
                // float.Parse uses the current culture, and text it cannot read throws out of the
                // method.
                newSize.Height = float.Parse(val["height"].ToString());
            }
            if (val.ContainsKey("width")) {
                newSize.Width = float.Parse(val["width"].ToString());
            }
            if (!newSize.Equals(orgSize)) {
                Background.Size = newSize;
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads x and y from the first dictionary, keeping current values for absent keys. It
        /// clamps them to the document area in the same way as DoMove, and moves through DoMove
        /// only when the position changed. notify is not used and nothing is recorded with Changed
        /// here; unparsable numbers throw from float.Parse.
        /// </summary>
        public virtual bool SetLocation(List<Dictionary<string, object>> vals, bool notify, GoView view) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            PointF orgLoc = Location;
            PointF newLoc = Location;

            if (val.ContainsKey("x")) {
                newLoc.X = float.Parse(val["x"].ToString());
            }
            if (val.ContainsKey("y")) {
                newLoc.Y = float.Parse(val["y"].ToString());
            }
            // The clamp runs before the comparison, so a request that clamps back to the current
            // position returns false.
            if (newLoc.X < view.DocumentTopLeft.X) {
                newLoc.X = view.DocumentTopLeft.X;
            }
            if (newLoc.Y < view.DocumentTopLeft.Y) {
                newLoc.Y = view.DocumentTopLeft.Y;
            }
            if (view.DocumentSize.Width + view.DocumentTopLeft.X < newLoc.X + Size.Width) {
                newLoc.X = view.DocumentSize.Width + view.DocumentTopLeft.X - Size.Width;
            }
            if (view.DocumentSize.Height + view.DocumentTopLeft.Y < newLoc.Y + Size.Height) {
                newLoc.Y = view.DocumentSize.Height + view.DocumentTopLeft.Y - Size.Height;
            }

            if (!newLoc.Equals(orgLoc)) {
                DoMove(view, Location, newLoc);
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Font command: ConvertFromCommandValue builds the new font from the first dictionary and
        /// the current font, and a failed conversion or an equal font returns false. Otherwise the
        /// label takes the point font plus its pixel conversion and the change is recorded under
        /// FONT. With notify, the full font description from GetFontValue is sent.
        /// </summary>
        public virtual bool SetFont(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            // The point font is the comparison base when the label is a MessageText; any other
            // label falls back to its drawing font.
            Font orgFont;
            MessageText orgText = Label as MessageText;
            if (orgText != null) {
                orgFont = orgText.PointFont;
            } else {
                orgFont = Label.Font;
            }
            Font newFont;
            if (!FontConvertion.ConvertFromCommandValue(val, out newFont, orgFont)) {
                return false;
            }

            if (!newFont.Equals(orgFont)) {
                Font windowsFont;
                FontConvertion.ConvertUnitPt2Pix(newFont, out windowsFont);
                if (orgText != null) {
                    orgText.PointFont = newFont;
                    orgText.Font = windowsFont;
                }
                // Both fonts are stored in the change record; ChangedValueForFont later reapplies
                // one of them.
                Changed((int)SubHint.FONT, 0, orgFont, RectangleF.Empty, 0, newFont, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                var ret = GetFontValue(ref params_info);
                // Notification needs notify, a MessageText label for GetFontValue, and a
                // DesignerDocument for the key. Missing any of these skips it without changing the
                // return value.
                if (notify) {
                    // notify
                    if (ret) {
                        params_list.Add(params_info);
                        var key = new Dictionary<string, object>();
                        if (GetNotifyKey(ref key)) {
                            ConnectorInterface.notify("designer_notify_set_object_font", key, params_list);
                        }
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Font color command under object_font_color. The string is parsed by
        /// DesignerColor.SimpleStringParse and compared with the current label color, and a missing
        /// key or unchanged color returns false. The notify payload sends the color back in
        /// SimpleString form, not the raw input.
        /// </summary>
        public virtual bool SetFontColor(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("object_font_color")) {
                return false;
            }

            Color orgFontColor = Label.TextColor;
            Color newFontColor = Color.Empty;
            newFontColor = DesignerColor.SimpleStringParse(newFontColor, val["object_font_color"].ToString());
            if (!newFontColor.Equals(orgFontColor)) {
                Label.TextColor = newFontColor;
                // The record keeps both colors so ChangedValueForFontColor can put either one
                // back.
                Changed((int)SubHint.FONT_COLOR, 0, orgFontColor, RectangleF.Empty, 0, newFontColor, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("object_font_color", DesignerColor.SimpleString(newFontColor));
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_object_font_color", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as SetFontColor for the background fill under background_color. It also
        /// returns false when the background is not a DesignerRectangle.
        /// </summary>
        public virtual bool SetBackgroundColor(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("background_color")) {
                return false;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect == null) {
                return false;
            }
            
            Color orgColor = backRect.BrushColor;
            Color newColor = Color.Empty;
            newColor = DesignerColor.SimpleStringParse(newColor, val["background_color"].ToString());
            if (!newColor.Equals(orgColor)) {
                backRect.BrushColor = newColor;
                Changed((int)SubHint.BACKGROUND_COLOR, 0, orgColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("background_color", DesignerColor.SimpleString(newColor));
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_object_background_color", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This node has no foreground color to set, so the command always returns false;
        /// GetProperties still reports object_foreground_color from the brush.
        /// </summary>
        public virtual bool SetForegroundColor(List<Dictionary<string, object>> vals, bool notify) {
            // for text object
            return false;
        }

        /// <summary>
        /// Same pattern for the border pen color under object_border_color, recorded under
        /// BORDER_COLOR.
        /// </summary>
        public virtual bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("object_border_color")) {
                return false;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect == null) {
                return false;
            }

            Color orgColor = backRect.PenColor;
            Color newColor = Color.Empty;
            newColor = DesignerColor.SimpleStringParse(newColor, val["object_border_color"].ToString());
            if (!newColor.Equals(orgColor)) {
                backRect.PenColor = newColor;
                Changed((int)SubHint.BORDER_COLOR, 0, orgColor, RectangleF.Empty, 0, newColor, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("object_border_color", DesignerColor.SimpleString(newColor));
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_object_border_color", key, params_list);
                    }
                }
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Border width command. A missing object_border_width key is not rejected: the width is
        /// taken as 0, so an empty dictionary on a node with width 1 sets it to 0. The width is
        /// read from and written to Shape.PenWidth, recorded as a float under BORDER_WIDTH and sent
        /// back as a string.
        /// </summary>
        public virtual bool SetBorderWidth(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            float orgWidth = Shape.PenWidth;
            float newWidth = 0.0f;
            if (val.ContainsKey("object_border_width")) {
                newWidth = float.Parse(val["object_border_width"].ToString());
            }
            // Exact float comparison: parsing "1.0" against a current width of 1 counts as
            // unchanged.
            if (orgWidth != newWidth) {
                Shape.PenWidth = newWidth;
                Changed((int)SubHint.BORDER_WIDTH, 0, orgWidth, RectangleF.Empty, 0, newWidth, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("object_border_width", newWidth.ToString());
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_object_border_width", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Brush style command: the value is a GoBrushStyle name parsed with Enum.Parse, which
        /// throws on an unknown name, and the exception is not caught here. An unchanged style
        /// returns false.
        /// </summary>
        public virtual bool SetBrushStyle(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("object_brush_style")) {
                return false;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect == null) {
                return false;
            }

            GoBrushStyle orgBrushStyle = backRect.BrushStyle;
            GoBrushStyle newBrushStyle = GoBrushStyle.None;
            newBrushStyle = (GoBrushStyle)Enum.Parse(typeof(GoBrushStyle), val["object_brush_style"].ToString());
            if (!newBrushStyle.Equals(orgBrushStyle)) {
                backRect.BrushStyle = newBrushStyle;
                Changed((int)SubHint.BRUSH_STYLE, 0, orgBrushStyle, RectangleF.Empty, 0, newBrushStyle, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("object_brush_style", newBrushStyle.ToString());
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_object_brush_style", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Horizontal alignment command. The name is applied through TextHorizontalAlignment so the
        /// label's spot code changes, then LayoutChildren moves the label before the change is
        /// recorded. Example: going from Left to Right with vertical Top changes the spot from
        /// TopLeft to TopRight.
        /// </summary>
        public virtual bool SetHorizontalAlignment(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("text_horizontal_alignment")) {
                return false;
            }

            HorizontalAlignment orgAlignment = m_horizontalAlignment;
            // Enum.Parse here is case-sensitive, accepts numeric strings and throws on any other
            // unknown text.
            HorizontalAlignment newAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val["text_horizontal_alignment"].ToString());
            if (!newAlignment.Equals(orgAlignment)) {
                TextHorizontalAlignment = newAlignment;
                // Explicit layout call so the label moves to its new spot right away.
                LayoutChildren(null);
                Changed((int)SubHint.HORIZONTAL_ALIGNMENT, 0, orgAlignment, RectangleF.Empty, 0, newAlignment, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("text_horizontal_alignment", newAlignment.ToString());
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_text_horizontal_alignment", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as SetHorizontalAlignment for the vertical axis, under
        /// text_vertical_alignment.
        /// </summary>
        public virtual bool SetVerticalAlignment(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            if (!val.ContainsKey("text_vertical_alignment")) {
                return false;
            }

            VerticalAlignment orgAlignment = m_verticalAlignment;
            VerticalAlignment newAlignment = (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), val["text_vertical_alignment"].ToString());
            if (!newAlignment.Equals(orgAlignment)) {
                TextVerticalAlignment = newAlignment;
                LayoutChildren(null);
                Changed((int)SubHint.VERTICAL_ALIGNMENT, 0, orgAlignment, RectangleF.Empty, 0, newAlignment, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("text_vertical_alignment", newAlignment.ToString());
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_text_vertical_alignment", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Label text command. A missing label key counts as an empty string, so an empty
        /// dictionary clears a non-empty label. Texts are compared with ordinal string inequality,
        /// so a change of case counts as a change.
        /// </summary>
        public virtual bool SetMessage(List<Dictionary<string, object>> vals, bool notify) {
            if (vals == null || vals.Count <= 0) {
                return false;
            }
            var val = vals[0];

            string orgMsg = Label.Text;
            string newMsg = string.Empty;
            if (val.ContainsKey("label")) {
                newMsg = val["label"].ToString();
            }
            if (orgMsg != newMsg) {
                Label.Text = newMsg;
                Changed((int)SubHint.MESSAGE, 0, orgMsg, RectangleF.Empty, 0, newMsg, RectangleF.Empty);

                var params_list = new List<Dictionary<string, object>>();
                var params_info = new Dictionary<string, object>();
                params_info.Add("label", newMsg.ToString());
                if (notify) {
                    // notify
                    params_list.Add(params_info);
                    var key = new Dictionary<string, object>();
                    if (GetNotifyKey(ref key)) {
                        ConnectorInterface.notify("designer_notify_set_text_message", key, params_list);
                    }
                }
            } else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the identity part of a notify message: sheet id and type from the
        /// DesignerDocument, plus this node's id, object name and database key. A null key gets a
        /// new dictionary; an existing one has those five entries overwritten or added and keeps
        /// any others. Returns false, leaving key untouched, when the node's document is not a
        /// DesignerDocument.
        /// </summary>
        public virtual bool GetNotifyKey(ref Dictionary<string, object> key) {
            var doc = Document as DesignerDocument;
            if (doc == null) {
                return false;
            }

            if (key == null) {
                key = new Dictionary<string, object>
                {
                    { "sheet_uniq_id", doc.SheetUniqueID },
                    { "sheet_type", doc.SheetType },
                    { "object_uniq_id", UniqueID },
                    { "object_type", GetObjectName() },
                    { "object_db_key", DatabaseKey },
                };
            } else {
                if (key.ContainsKey("sheet_uniq_id")) {
                    key["sheet_uniq_id"] = doc.SheetUniqueID;
                } else {
                    key.Add("sheet_uniq_id", doc.SheetUniqueID);
                }
                if (key.ContainsKey("sheet_type")) {
                    key["sheet_type"] = doc.SheetType;
                } else {
                    key.Add("sheet_type", doc.SheetType);
                }
                if (key.ContainsKey("object_uniq_id")) {
                    key["object_uniq_id"] = UniqueID;
                } else {
                    key.Add("object_uniq_id", UniqueID);
                }
                if (key.ContainsKey("object_type")) {
                    key["object_type"] = GetObjectName();
                } else {
                    key.Add("object_type", GetObjectName());
                }
                if (key.ContainsKey("object_db_key")) {
                    key["object_db_key"] = DatabaseKey;
                } else {
                    key.Add("object_db_key", DatabaseKey);
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the node's state into one dictionary inside a new list assigned to vals. Colors
        /// come in SimpleString form, border width and brush style as strings, position and size as
        /// floats, followed by limits, alignment names, editability, and the font keys and label
        /// from GetFontValue. It returns false when the background is not a DesignerRectangle, the
        /// label is not a MessageText, or any exception occurs; vals is replaced only on success.
        /// </summary>
        public virtual bool GetProperties(ref List<Dictionary<string, object>> vals) {
            try {
                var backRect = Background as DesignerRectangle;
                if (backRect == null) {
                    return false;
                }

                // node layer
                var val = new Dictionary<string, object>{
                    { "object_font_color", DesignerColor.SimpleString(Label.TextColor) },
                    { "background_color", DesignerColor.SimpleString(backRect.BrushColor) },
                    { "object_foreground_color", DesignerColor.SimpleString(backRect.BrushForeColor) },
                    { "object_border_color", DesignerColor.SimpleString(backRect.PenColor) },
                    { "object_border_width", backRect.PenWidth.ToString() },
                    { "object_brush_style", backRect.BrushStyle.ToString() },
                    { "x", Location.X },
                    { "y", Location.Y },
                    { "width", Size.Width },
                    { "height", Size.Height },
                    { "max_width", MaxWidth },
                    { "max_height", MaxHeight },
                    { "min_width", DNVAL.OBJECT_MIN_SIZE.Width },
                    { "min_height", DNVAL.OBJECT_MIN_SIZE.Height },
                    { "text_vertical_alignment", TextVerticalAlignment.ToString() },
                    { "text_horizontal_alignment", TextHorizontalAlignment.ToString() },
                    { "object_editable", Editable },
                    };

                // get from Font Label
                if (!GetFontValue(ref val)) {
                    return false;
                }

                vals = new List<Dictionary<string, object>>();
                vals.Add(val);
            } catch (Exception) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds or overwrites the six font keys and label in val, taking the point font so sizes
        /// are reported in points. Returns false and adds nothing when the label is not a
        /// MessageText.
        /// </summary>
        private bool GetFontValue(ref Dictionary<string, object> val) {
            bool ret = true;

            var orgText = Label as MessageText;
            if (orgText != null) {
                if (!val.ContainsKey("object_font_name")) {
                    val.Add("object_font_name", orgText.PointFont.Name);
                } else {
                    val["object_font_name"] = orgText.PointFont.Name;
                }
                if (!val.ContainsKey("object_font_size")) {
                    val.Add("object_font_size", orgText.PointFont.Size);
                } else {
                    val["object_font_size"] = orgText.PointFont.Size;
                }
                if (!val.ContainsKey("object_font_bold")) {
                    val.Add("object_font_bold", orgText.PointFont.Bold);
                } else {
                    val["object_font_bold"] = orgText.PointFont.Bold;
                }
                if (!val.ContainsKey("object_font_italic")) {
                    val.Add("object_font_italic", orgText.PointFont.Italic);
                } else {
                    val["object_font_italic"] = orgText.PointFont.Italic;
                }
                if (!val.ContainsKey("object_font_strikeout")) {
                    val.Add("object_font_strikeout", orgText.PointFont.Strikeout);
                } else {
                    val["object_font_strikeout"] = orgText.PointFont.Strikeout;
                }
                if (!val.ContainsKey("object_font_underline")) {
                    val.Add("object_font_underline", orgText.PointFont.Underline);
                } else {
                    val["object_font_underline"] = orgText.PointFont.Underline;
                }
                if (!val.ContainsKey("label")) {
                    val.Add("label", Label.Text);
                } else {
                    val["label"] = Label.Text;
                }
            } else {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Walks the children of node as a GoGroup and collects each child whose runtime type
        /// equals type, implements it as an interface, or derives from it. DesignerGroup children
        /// are searched recursively, and a matching group is added before its own matches.
        /// </summary>
        public virtual GoCollection GetTypeMatchObjects(GoNode node, Type type) {
            GoCollection col = new GoCollection();
            Func<Type, Type, bool> matchType = null;

            // Recursive check: an equal type matches; otherwise any interface of target equal to
            // want matches; otherwise the base type is tried, ending with false once BaseType is
            // null after object. Example: TextNode against IDesignerObject matches at the
            // interface step, and against GoTextNode at the first base-type step.
            matchType = (target, want) => {

                if (target == null) {
                    return false;
                }
                if (want == null) {
                    return false;
                }
                if (target != want) {

                    var tfaces = target.GetInterfaces();
                    if (tfaces != null) {

                        foreach (var face in tfaces) {
                            if (face == want) {
                                return true;
                            }
                        }
                    }
                    return (matchType(target.BaseType, want));
                }
                return true;
            };

            foreach (GoObject obj in (GoGroup)node) {

                if (matchType(obj.GetType(), type)) {
                    col.Add(obj);
                }

                if (obj is DesignerGroup) {
                    DesignerGroup group = obj as DesignerGroup;
                    col.AddRange(GetTypeMatchObjects(group, type));
                }
            }

            return col;
        }

        /// <summary>
        /// Combines the two alignment fields into one GoObject spot code, taking the row from
        /// vertical and the column from horizontal. Bottom with Center gives MiddleBottom, and
        /// Center with Center gives Middle; values outside the named members leave TopLeft.
        /// </summary>
        private int TextAlignment() {
            int alignment = GoObject.TopLeft;

            switch (m_verticalAlignment) {
                case VerticalAlignment.Top:
                    switch (m_horizontalAlignment) {
                        case HorizontalAlignment.Left:
                            alignment = GoObject.TopLeft;
                            break;
                        case HorizontalAlignment.Center:
                            alignment = GoObject.MiddleTop;
                            break;
                        case HorizontalAlignment.Right:
                            alignment = GoObject.TopRight;
                            break;
                    }
                    break;
                case VerticalAlignment.Center:
                    switch (m_horizontalAlignment) {
                        case HorizontalAlignment.Left:
                            alignment = GoObject.MiddleLeft;
                            break;
                        case HorizontalAlignment.Center:
                            alignment = GoObject.Middle;
                            break;
                        case HorizontalAlignment.Right:
                            alignment = GoObject.MiddleRight;
                            break;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    switch (m_horizontalAlignment) {
                        case HorizontalAlignment.Left:
                            alignment = GoObject.BottomLeft;
                            break;
                        case HorizontalAlignment.Center:
                            alignment = GoObject.MiddleBottom;
                            break;
                        case HorizontalAlignment.Right:
                            alignment = GoObject.BottomRight;
                            break;
                    }
                    break;
            }

            return alignment;
        }

        /// <summary>
        /// Undo and redo entry point for change records. Each custom SubHint goes to its
        /// ChangedValueFor helper, which reapplies the stored value and fills cmd and val; any
        /// other code is handled by the base class and sends nothing. A notification goes out only
        /// when a helper set cmd, added at least one entry to val, and GetNotifyKey succeeds.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo) {

            var cmd = String.Empty;
            var operations = new List<Dictionary<string, object>>();
            var val = new Dictionary<string, object>();

            if (e.SubHint == (int)SubHint.FONT) {
                ChangedValueForFont(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.FONT_COLOR) {
                ChangedValueForFontColor(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.BACKGROUND_COLOR) {
                ChangedValueForBackgroundColor(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.BORDER_COLOR) {
                ChangedValueForBorderColor(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.BORDER_WIDTH) {
                ChangedValueForBorderWidth(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.BRUSH_STYLE) {
                ChangedValueForBrushStyle(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.HORIZONTAL_ALIGNMENT) {
                ChangedValueForHorizontalAlignment(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.VERTICAL_ALIGNMENT) {
                ChangedValueForVerticalAlignment(ref cmd, ref val, e, undo);
            } else if (e.SubHint == (int)SubHint.MESSAGE) {
                ChangedValueForMessage(ref cmd, ref val, e, undo);
            } else {
                base.ChangeValue(e, undo);
            }

            if (cmd != String.Empty && 0 < val.Count) {
                operations.Add(val);
                var key = new Dictionary<string, object>();
                if (GetNotifyKey(ref key)) {
                    ConnectorInterface.notify(cmd, key, operations);
                }
            }
        }

        /// <summary>
        /// In each ChangedValueFor helper, the variable named old holds the value being put back:
        /// the record's OldValue when undo is true, and its NewValue on redo. The variable named
        /// new holds the other value.
        /// </summary>
        private bool ChangedValueForFont(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            var oldFont = (Font)null;
            var newFont = (Font)null;
            if (undo) {
                oldFont = e.OldValue as Font;
                newFont = e.NewValue as Font;
            } else {
                oldFont = e.NewValue as Font;
                newFont = e.OldValue as Font;
            }

            // The restored point font and its pixel conversion replace both label fonts, as in
            // SetFont.
            MessageText label = Label as MessageText;
            Font windowsFont;
            FontConvertion.ConvertUnitPt2Pix(oldFont, out windowsFont);
            label.PointFont = oldFont;
            label.Font = windowsFont;

            // cmd is set only when both fonts are present, so a record missing either font sends
            // nothing. Each pair of branches ends with the restored font's value, because the else
            // branch runs only when both values are equal. Undoing a change from Arial 10 to Arial
            // 12 sends object_font_size 10.
            if (oldFont != null && newFont != null) {
                cmd = "designer_notify_set_object_font";
                if (oldFont.Name != newFont.Name) {
                    val.Add("object_font_name", oldFont.Name);
                } else {
                    val.Add("object_font_name", newFont.Name);
                }

                if (oldFont.Size != newFont.Size) {
                    val.Add("object_font_size", oldFont.Size);
                } else {
                    val.Add("object_font_size", newFont.Size);
                }
                if (oldFont.Bold != newFont.Bold) {
                    val.Add("object_font_bold", oldFont.Bold);
                } else {
                    val.Add("object_font_bold", newFont.Bold);
                }
                if (oldFont.Italic != newFont.Italic) {
                    val.Add("object_font_italic", oldFont.Italic);
                } else {
                    val.Add("object_font_italic", newFont.Italic);
                }
                if (oldFont.Strikeout != newFont.Strikeout) {
                    val.Add("object_font_strikeout", oldFont.Strikeout);
                } else {
                    val.Add("object_font_strikeout", newFont.Strikeout);
                }
                if (oldFont.Underline != newFont.Underline) {
                    val.Add("object_font_underline", oldFont.Underline);
                } else {
                    val.Add("object_font_underline", newFont.Underline);
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the label color, then adds object_font_color only when the two colors give
        /// different SimpleString text. cmd is always set, but val may stay empty, in which case
        /// ChangeValue sends nothing.
        /// </summary>
        private bool ChangedValueForFontColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            Color oldFontColor = Color.Empty;
            Color newFontColor = Color.Empty;
            if (undo) {
                oldFontColor = (Color)e.OldValue;
                newFontColor = (Color)e.NewValue;
            } else {
                oldFontColor = (Color)e.NewValue;
                newFontColor = (Color)e.OldValue;
            }

            Label.TextColor = oldFontColor;

            cmd = "designer_notify_set_object_font_color";
            if (DesignerColor.SimpleString(oldFontColor) != DesignerColor.SimpleString(newFontColor)) {
                val.Add("object_font_color", DesignerColor.SimpleString(oldFontColor));
            }

            return true;
        }

        /// <summary>
        /// Same steps for the background fill. The color is restored only when the background is a
        /// DesignerRectangle, but the notify entry is built either way.
        /// </summary>
        private bool ChangedValueForBackgroundColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            Color oldColor = Color.Empty;
            Color newColor = Color.Empty;
            if (undo) {
                oldColor = (Color)e.OldValue;
                newColor = (Color)e.NewValue;
            } else {
                oldColor = (Color)e.NewValue;
                newColor = (Color)e.OldValue;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect != null) {
                backRect.BrushColor = oldColor;
            }

            cmd = "designer_notify_set_object_background_color";
            if (DesignerColor.SimpleString(oldColor) != DesignerColor.SimpleString(newColor)) {
                val.Add("background_color", DesignerColor.SimpleString(oldColor));
            }

            return true;
        }

        /// <summary>
        /// Same steps for the border pen color, reported under object_border_color.
        /// </summary>
        private bool ChangedValueForBorderColor(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            Color oldColor = Color.Empty;
            Color newColor = Color.Empty;
            if (undo) {
                oldColor = (Color)e.OldValue;
                newColor = (Color)e.NewValue;
            } else {
                oldColor = (Color)e.NewValue;
                newColor = (Color)e.OldValue;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect != null) {
                backRect.PenColor = oldColor;
            }

            cmd = "designer_notify_set_object_border_color";
            if (DesignerColor.SimpleString(oldColor) != DesignerColor.SimpleString(newColor)) {
                val.Add("object_border_color", DesignerColor.SimpleString(oldColor));
            }

            return true;
        }

        /// <summary>
        /// Restores Shape.PenWidth. The record's values are unboxed as float, matching what
        /// SetBorderWidth recorded.
        /// </summary>
        private bool ChangedValueForBorderWidth(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            float oldWidth = 0.0f;
            float newWidth = 0.0f;
            if (undo) {
                oldWidth = (float)e.OldValue;
                newWidth = (float)e.NewValue;
            } else {
                oldWidth = (float)e.NewValue;
                newWidth = (float)e.OldValue;
            }

            Shape.PenWidth = oldWidth;

            cmd = "designer_notify_set_object_border_width";
            if (oldWidth != newWidth) {
                val.Add("object_border_width", oldWidth.ToString());
            }

            return true;
        }

        /// <summary>
        /// Restores the brush style on a DesignerRectangle background and reports it by enum name.
        /// </summary>
        private bool ChangedValueForBrushStyle(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            GoBrushStyle oldBrushStyle = GoBrushStyle.None;
            GoBrushStyle newBrushStyle = GoBrushStyle.None;
            if (undo) {
                oldBrushStyle = (GoBrushStyle)e.OldValue;
                newBrushStyle = (GoBrushStyle)e.NewValue;
            } else {
                oldBrushStyle = (GoBrushStyle)e.NewValue;
                newBrushStyle = (GoBrushStyle)e.OldValue;
            }

            var backRect = Background as DesignerRectangle;
            if (backRect != null) {
                backRect.BrushStyle = oldBrushStyle;
            }

            cmd = "designer_notify_set_object_brush_style";
            if (oldBrushStyle != newBrushStyle) {
                val.Add("object_brush_style", oldBrushStyle.ToString());
            }

            return true;
        }

        /// <summary>
        /// The restored value is written straight into the field rather than through
        /// TextHorizontalAlignment. The name is reported only when the two values differ.
        /// </summary>
        private bool ChangedValueForHorizontalAlignment(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            HorizontalAlignment oldAlignment = HorizontalAlignment.Center;
            HorizontalAlignment newAlignment = HorizontalAlignment.Center;
            if (undo) {
                oldAlignment = (HorizontalAlignment)e.OldValue;
                newAlignment = (HorizontalAlignment)e.NewValue;
            } else {
                oldAlignment = (HorizontalAlignment)e.NewValue;
                newAlignment = (HorizontalAlignment)e.OldValue;
            }
            m_horizontalAlignment = oldAlignment;

            cmd = "designer_notify_set_text_horizontal_alignment";
            if (oldAlignment != newAlignment) {
                val.Add("text_horizontal_alignment", oldAlignment.ToString());
            }

            return true;
        }

        /// <summary>
        /// Vertical counterpart of ChangedValueForHorizontalAlignment, writing the field directly
        /// as well.
        /// </summary>
        private bool ChangedValueForVerticalAlignment(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            VerticalAlignment oldAlignment = VerticalAlignment.Center;
            VerticalAlignment newAlignment = VerticalAlignment.Center;
            if (undo) {
                oldAlignment = (VerticalAlignment)e.OldValue;
                newAlignment = (VerticalAlignment)e.NewValue;
            } else {
                oldAlignment = (VerticalAlignment)e.NewValue;
                newAlignment = (VerticalAlignment)e.OldValue;
            }
            m_verticalAlignment = oldAlignment;

            cmd = "designer_notify_set_text_vertical_alignment";
            if (oldAlignment != newAlignment) {
                val.Add("text_vertical_alignment", oldAlignment.ToString());
            }

            return true;
        }

        /// <summary>
        /// Sets cmd, and adds the restored text under label when the two texts differ.
        /// </summary>
        private bool ChangedValueForMessage(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo) {
            var oldMessage = String.Empty;
            var newMessage = String.Empty;
            if (undo) {
                oldMessage = (string)e.OldValue;
                newMessage = (string)e.NewValue;
            } else {
                oldMessage = (string)e.NewValue;
                newMessage = (string)e.OldValue;
            }

            cmd = "designer_notify_set_text_message";
            if (oldMessage != newMessage) {
                val.Add("label", oldMessage);
            }

            return true;
        }

        /// <summary>
        /// Every view gets the SizeAll cursor over this node.
        /// </summary>
        public override string GetCursorName(GoView view) {
            return "SizeAll";
        }
    }
}
