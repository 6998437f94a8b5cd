/*
 * Defines a shared base for diagram ports that owns a caption label and an optional image, places
 * both around the port by its direction, and exposes values to a host through string-keyed
 * dictionaries. Property setters read the first dictionary of a list and apply a changed value.
 * They record the change with a custom sub-hint and, when asked, send a notification whose key
 * comes from GetNotifyKey. On undo or redo, ChangeValue routes those sub-hints to handlers that
 * restore colors and report the restored value to the host through the same notification names.
 * Layout reads the direction, so Direction should be set before LayoutChildren.
 */
using Database = Designer.Database;
using Common = Designer.Common;
using Connector = Designer.Connector;
using UI = Designer.UI;
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;

namespace Designer.Diagram
{
    /// <summary>
    /// Abstract port that subclasses specialise by object name, label creation and property
    /// handlers; it is serializable so it can travel with the diagram document.
    /// </summary>
    [Serializable]
    abstract class DesignerPort : GoPort, IDesignerPort
    {
        // Port shapes of audio and control ports.
        public static readonly GoPortStyle STYLE_AUDIO = GoPortStyle.Audio;
        public static readonly GoPortStyle STYLE_CONTROL = GoPortStyle.Triangle;

        /// <summary>
        /// Subclasses return the type name sent as "object_type" in every notification key.
        /// </summary>
        public abstract string GetObjectName();

        /// <summary>
        /// Undo sub-hint codes; starting at 10000 makes PORT_LABEL 10001, PORT_LABEL_COLOR 10002,
        /// PORT_COLOR 10003 and PORT_NUM 10004.
        /// </summary>
        protected enum DesignerPortSubHint
        {
            SubHintStart = 10000,
            PORT_LABEL,
            PORT_LABEL_COLOR,
            PORT_COLOR,
            PORT_NUM,
        }

        // Composition
        public string UniqueID { get { return m_uniqueID; } }
        /// <summary>
        /// Base defaults: not self-contained, not a top object, and an empty display mode whose
        /// setter ignores the value.
        /// </summary>
        public virtual bool IsSelfContained { get { return false; } }
        public virtual bool IsTopObject { get { return false; } }
        public virtual string ObjectDispMode { get { return ""; } set { } }

        /// <summary>
        /// Port number reported as "port_no" by GetProperties.
        /// </summary>
        public int No { get { return m_no; } set { m_no = value; } }
        public DesignerText Label { get { return m_label; } }
        /// <summary>
        /// The port color is the brush color, which SetColor and SetPortColor keep equal to the pen
        /// color.
        /// </summary>
        public Color Color { get { return BrushColor; } }


        /// <summary>
        /// Passes through to the label's maximum, which CreatePortLabel sets to 48.
        /// </summary>
        public int LabelNumMax { get { return m_label.Maximum; } set { m_label.Maximum = value; } }

        /// <summary>
        /// The setter only stores the value and has no other side effect.
        /// </summary>
        public virtual string OverImageType
        {
            get
            {
                return m_overImageType;
            }
            set
            {
                if (m_overImageType != value)
                {
                    m_overImageType = value;
                }
            }
        }
        /// <summary>
        /// Null until a subclass assigns one; LayoutOverImage does nothing while it is null.
        /// </summary>
        public PortOverImage OverImage { get { return m_overImage; } set { m_overImage = value; } }

        /// <summary>
        /// Only stored and reported as "object_label_editable"; it does not change the label's own
        /// Editable flag.
        /// </summary>
        public bool LabelEditable { get { return m_isLabelEditable; } set { m_isLabelEditable = value; } }

        /// <summary>
        /// Setting a direction also moves both link spots to the middle of that side, so links
        /// enter and leave on the side the port faces.
        /// </summary>
        public DesignerPortDirection Direction
        {
            get
            {
                return m_direction;
            }
            set
            {
                m_direction = value;

                // A value outside the four handled cases leaves FromSpot and ToSpot as they were.
                switch (value)
                {
                    case DesignerPortDirection.Left:
                        {
                            this.FromSpot = GoObject.MiddleLeft;
                            this.ToSpot = GoObject.MiddleLeft;
                        }
                        break;
                    case DesignerPortDirection.Top:
                        {
                            this.FromSpot = GoObject.MiddleTop;
                            this.ToSpot = GoObject.MiddleTop;
                        }
                        break;
                    case DesignerPortDirection.Right:
                        {
                            this.FromSpot = GoObject.MiddleRight;
                            this.ToSpot = GoObject.MiddleRight;
                        }
                        break;
                    case DesignerPortDirection.Bottom:
                        {
                            this.FromSpot = GoObject.MiddleBottom;
                            this.ToSpot = GoObject.MiddleBottom;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Fixed at construction by Initialize and reported as "object_uniq_id".
        /// </summary>
        private String m_uniqueID;
        private string m_overImageType = string.Empty;
        private DesignerPortDirection m_direction;
        private int m_no;
        private DesignerText m_label;
        private PortOverImage m_overImage;
        /// <summary>
        /// Defaults to true for every new port.
        /// </summary>
        bool m_isLabelEditable = true;
        /// <summary>
        /// Base defaults for database, size limits and directory; subclasses override them where
        /// they have such data.
        /// </summary>
        public virtual Database.DBObject DatabaseInfo { get { return null; } }
        public virtual int MaxWidth { get { return 0; } }
        public virtual int MaxHeight { get { return 0; } }
        public virtual string DirectoryPath { get { return string.Empty; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public DesignerPort()
        {
            // Initialize is virtual and runs here, so a subclass override runs before that
            // subclass's own constructor body.
            Initialize(Common.GuidCreator.NewGuid());
        }

        /// <summary>
        /// Returns "Default" while the image is showing, so the image never gets the linking
        /// cursor; otherwise a port that can link in either direction keeps the base cursor.
        /// </summary>
        public override string GetCursorName(GoView view)
        {
            if (OverImage != null)
            {
                if (OverImage.Visible)
                {
                    return "Default";
                }
                else
                {
                    return CanLinkFrom() || CanLinkTo() ? base.GetCursorName(view) : "Default";
                }
            }
            else
            {
                return CanLinkFrom() || CanLinkTo() ? base.GetCursorName(view) : "Default";
            }
        }

        /// <summary>
        /// Base ports are neither duplicated nor given pasted parameters.
        /// </summary>
        public virtual bool CanDuplicate()
        {
            return false;
        }

        public virtual bool CanPasteParameters()
        {
            return false;
        }

        /// <summary>
        /// Prepares a port under a given unique id; the label is created last, after size and flags
        /// are set.
        /// </summary>
        public virtual void Initialize(String uid)
        {
            this.Editable = true;
            this.Selectable = true;
            // Ports can be selected and edited but cannot be deleted, copied or moved on their
            // own.
            this.Deletable = false;
            this.Copyable = false;
            this.Movable = false;
            // The straight end segment of each link is one grid cell wide.
            this.EndSegmentLength = DNVAL.SHEET_GRID_SIZE.Width;

            this.m_uniqueID = uid;
            Size = DNVAL.PORT_DEFAULT_SIZE;

            m_label = CreatePortLabel();
        }

        public virtual bool SetStyleForDatabase()
        {
            return true;
        }

        /// <summary>
        /// Builds the caption label from the default link-label font, white and not editable.
        /// </summary>
        protected virtual DesignerText CreatePortLabel()
        {
            DesignerText label = new DesignerText();

            Font tempFont = DNVAL.LINK_LABEL_DEFAULT_FONT;
            Font font;
            // Keeps the point-size font as PointFont and uses the pixel-converted copy for
            // drawing.
            Common.FontConvertion.ConvertUnitPt2Pix(tempFont, out font);
            label.PointFont = tempFont;
            label.Font = font;

            label.TextColor = Color.White;
            label.Editable = false;
            label.Maximum = 48;

            return label;
        }

        /// <summary>
        /// Returns a hidden, non-selectable image that subclasses can attach.
        /// </summary>
        protected virtual PortOverImage CreatePortOverImage()
        {
            PortOverImage overImage = new PortOverImage();
            overImage.Selectable = false;
            overImage.Visible = false;
            return overImage;
        }

        /// <summary>
        /// Label first, then image; both depend on the current direction and bounds.
        /// </summary>
        public virtual void LayoutChildren()
        {
            LayoutLabel();
            LayoutOverImage();
        }

        /// <summary>
        /// Only left and right ports show a caption, and only when it has text; top and bottom
        /// ports always hide it.
        /// </summary>
        public virtual void LayoutLabel()
        {
            switch (m_direction)
            {
                case DesignerPortDirection.Left:
                    {
                        Label.Visible = Label.Text == string.Empty ? false : true;
                        // The label starts 2 units right of the port and 5 above its position; for
                        // Bounds.Right 100 and Position.Y 50 it lands at (102, 45).
                        Label.Position = new PointF(this.Bounds.Right + 2, Position.Y - 5);
                    }
                    break;
                case DesignerPortDirection.Top:
                    {
                        Label.Visible = false;
                    }
                    break;
                case DesignerPortDirection.Right:
                    {
                        Label.Visible = Label.Text == string.Empty ? false : true;
                        // Mirror of the left case: the label's right edge ends 2 units left of the
                        // port, so a wider label shifts further left.
                        Label.Position = new PointF(this.Bounds.Left - 2 - Label.Width, Position.Y - 5);
                    }
                    break;
                case DesignerPortDirection.Bottom:
                    {
                        Label.Visible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Places the image against the parent's icon on the side the port faces; it returns early
        /// when there is no image or the parent is neither a DesignerNode nor a DesignerGroup.
        /// </summary>
        public virtual void LayoutOverImage()
        {
            if (m_overImage == null)
            {
                return;
            }
            GoObject parent = null;
            if(Parent is DesignerNode)
            {
                parent = (Parent as DesignerNode).Icon;
            }
            else if(Parent is DesignerGroup)
            {
                parent = (Parent as DesignerGroup).Icon;
            }
            else
            {
                return;
            }

            switch (m_direction)
            {
                case DesignerPortDirection.Left:
                    {
                        // The image's middle-right touches the icon's middle-left, so it sits just
                        // outside the icon's left edge.
                        OverImage.SetSpotLocation(GoObject.MiddleRight, parent, GoObject.MiddleLeft);
                    }
                    break;
                case DesignerPortDirection.Top:
                    {
                        OverImage.SetSpotLocation(GoObject.MiddleBottom, parent, GoObject.MiddleTop);
                    }
                    break;
                case DesignerPortDirection.Right:
                    {
                        OverImage.SetSpotLocation(GoObject.MiddleLeft, parent, GoObject.MiddleRight);
                    }
                    break;
                case DesignerPortDirection.Bottom:
                    {
                        // For bottom ports the image is centred on the icon's bottom-middle point
                        // instead of sitting outside the edge.
                        this.OverImage.SetSpotLocation(GoObject.Middle, parent, GoObject.MiddleBottom);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the five identity entries that name this port to the host; without a
        /// DesignerDocument or an IDesignerNode parent it returns false and leaves the key
        /// untouched.
        /// </summary>
        public virtual bool GetNotifyKey(ref Dictionary<string, Object> key)
        {
            DesignerDocument doc = Document as DesignerDocument;
            if (doc == null)
            {
                return false;
            }
            IDesignerNode parent = Parent as IDesignerNode;
            if (parent == null)
            {
                return false;
            }
            // A null key gets a new dictionary; an existing one keeps its other entries and has
            // these five added or overwritten.
            if (key == null)
            {
                key = new Dictionary<string, Object>() {
                    {"sheet_uniq_id",       doc.SheetUniqueID},
                    {"sheet_type",          doc.SheetType},
                    {"object_uniq_id",      UniqueID},
                    {"object_type",         GetObjectName()},
                    {"port_parent_uniq_id", parent.UniqueID},
                };
            }
            else
            {
                if (key.ContainsKey("sheet_uniq_id")) key["sheet_uniq_id"] = doc.SheetUniqueID;
                else key.Add("sheet_uniq_id", doc.SheetUniqueID);

                if (key.ContainsKey("sheet_type")) key["sheet_type"] = doc.SheetType;
                else key.Add("sheet_type", doc.SheetType);

                if (key.ContainsKey("object_uniq_id")) key["object_uniq_id"] = UniqueID;
                else key.Add("object_uniq_id", UniqueID);

                if (key.ContainsKey("object_type")) key["object_type"] = GetObjectName();
                else key.Add("object_type", GetObjectName());

                if (key.ContainsKey("port_parent_uniq_id")) key["port_parent_uniq_id"] = parent.UniqueID;
                else key.Add("port_parent_uniq_id", parent.UniqueID);
            }
            return true;
        }

        /// <summary>
        /// The definition values the host keeps for this kind of port; none at this level.
        /// </summary>
        public virtual Dictionary<string, Object> GetObjectInformation()
        {
            return null;
        }

        /// <summary>
        /// Reports the port's editable values as one dictionary in a new list; if building it
        /// throws, it returns false and vals keeps its old value.
        /// </summary>
        public virtual bool GetProperties(ref List<Dictionary<string, Object>> vals)
        {
            try
            {
                // "port_name" and "port_label" both carry the label text, and colors are written
                // in the SimpleString form that the setters parse.
                Dictionary<string, Object> val = new Dictionary<string, Object>() {
                    {"port_no",             m_no},
                    {"port_name",           m_label.Text},
                    {"port_label",          m_label.Text},
                    {"label_num_max",       LabelNumMax},
                    {"object_font_color",   Common.DesignerColor.SimpleString(m_label.TextColor)},
                    {"port_color",          Common.DesignerColor.SimpleString(BrushColor)},
                    {"port_direction",     m_direction},
                    {"object_editable",     Editable},
                    {"object_label_editable", LabelEditable},
                };
                vals = new List<Dictionary<string, Object>>();
                vals.Add(val);

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Every port gets a fresh designer context menu for the given view.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            return new UI.DesignerContextMenu(view);
        }

        /// <summary>
        /// Changes the label text and places it again, since the width matters for right ports; it
        /// records no undo and sends no notification.
        /// </summary>
        public bool SetName(String name)
        {
            if (m_label != null)
            {
                m_label.Text = name;
                LayoutLabel();
            }
            return true;
        }

        /// <summary>
        /// Brush and pen always get the same color; this path records no undo.
        /// </summary>
        public bool SetColor(Color color)
        {
            BrushColor = color;
            PenColor = color;
            return true;
        }

        /// <summary>
        /// Font changes are accepted without any effect at this level.
        /// </summary>
        public virtual bool SetFont(List<Dictionary<string, Object>> vals, bool notify)
        {
            return true;
        }

        /// <summary>
        /// Reads "object_font_color" from the first dictionary and, only if it differs from the
        /// current label color, applies it, records it for undo and optionally notifies the host.
        /// </summary>
        public virtual bool SetFontColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val          = vals[0];
            Color                      currColor    = this.Label.TextColor;
            Color                      color        = Color.Empty;

            // The parse starts from Color.Empty.
            if (val.ContainsKey("object_font_color")) color = Common.DesignerColor.SimpleStringParse(color, val["object_font_color"].ToString());
            if (color.Equals(currColor) == false)
            {
                this.Label.TextColor = color;
                // Stores both colors under PORT_LABEL_COLOR so ChangeValue can restore either one
                // on undo or redo.
                base.Changed((int)DesignerPortSubHint.PORT_LABEL_COLOR, 0, currColor, RectangleF.Empty, 0, color, RectangleF.Empty);

                List<Dictionary<string, Object>> gvals = new List<Dictionary<string, Object>>();
                Dictionary<string, Object>       gval  = new Dictionary<string, Object>();
                gval.Add("object_font_color", Common.DesignerColor.SimpleString(color));

                // With notify false the change is still applied and recorded; only the host
                // message is skipped, as it is when no notify key can be built.
                if (notify)
                {
                    gvals.Add(gval);
                    Dictionary<string, Object> notifyKey = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref notifyKey))
                    {
                        Connector.ConnectorInterface.notify("designer_notify_set_object_font_color", notifyKey, gvals);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads "port_label" from the first dictionary, starting from an empty string, and applies
        /// it only when it differs from the current text.
        /// </summary>
        public virtual bool SetPortLabel(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val          = vals[0];
            String                     currText     = this.Label.Text;
            String                     text         = string.Empty;

            if (val.ContainsKey("port_label")) text = val["port_label"].ToString();
            if (currText != text)
            {
                SetName(text);
                // Walks up from the parent node and resizes every enclosing DesignerGroup, so
                // group bounds follow the new label width at each nesting level.
                GoObject g = ParentNode;
                while (g != null)
                {
                    if (g is DesignerGroup)
                    {
                        (g as DesignerGroup).ResizeGroup();
                    }
                    g = g.Parent;
                }
                // Recorded after the text is set, so the undo entry holds the old and new strings.
                base.Changed((int)DesignerPortSubHint.PORT_LABEL, 0, currText, RectangleF.Empty, 0, text, RectangleF.Empty);

                List<Dictionary<string, Object>> gvals = new List<Dictionary<string, Object>>();
                Dictionary<string, Object>       gval  = new Dictionary<string, Object>();
                gval.Add("port_label", text.ToString());

                if (notify)
                {
                    gvals.Add(gval);
                    Dictionary<string, Object> notifyKey = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref notifyKey))
                    {
                        Connector.ConnectorInterface.notify("designer_notify_set_port_label", notifyKey, gvals);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads "port_color" from the first dictionary and, only if it differs from the brush
        /// color, sets brush and pen, records it for undo and optionally notifies the host.
        /// </summary>
        public virtual bool SetPortColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val          = vals[0];
            Color                      currColor    = this.BrushColor;
            Color                      color        = Color.Empty;

            // The parse starts from Color.Empty.
            if (val.ContainsKey("port_color")) color = Common.DesignerColor.SimpleStringParse(color, val["port_color"].ToString());
            if (color.Equals(currColor) == false)
            {
                this.BrushColor = color;
                this.PenColor = color;
                base.Changed((int)DesignerPortSubHint.PORT_COLOR, 0, currColor, RectangleF.Empty, 0, color, RectangleF.Empty);

                List<Dictionary<string, Object>> gvals = new List<Dictionary<string, Object>>();
                Dictionary<string, Object>       gval  = new Dictionary<string, Object>();
                gval.Add("port_color", Common.DesignerColor.SimpleString(color));

                if (notify)
                {
                    gvals.Add(gval);
                    Dictionary<string, Object> notifyKey = new Dictionary<string, Object>();
                    if (GetNotifyKey(ref notifyKey))
                    {
                        Connector.ConnectorInterface.notify("designer_notify_set_port_color", notifyKey, gvals);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// These properties do not apply to a base port, so the setters return false; subclasses
        /// override the ones they support.
        /// </summary>
        public virtual bool SetBackgroundColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetForegroundColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetBorderColor(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetBrushStyle(List<Dictionary<string, Object>> vals, bool notify)
        {
            return false;
        }
        public virtual bool SetSize(List<Dictionary<string, Object>> vals, bool notify, GoView view)
        {
            return false;
        }
        public virtual bool SetLocation(List<Dictionary<string, Object>> vals, bool notify, GoView view)
        {
            return false;
        }

        /// <summary>
        /// Routes this class's sub-hints to handlers that fill a command and value; any other
        /// change goes to the base class.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            String                     cmd     = string.Empty;
            List<Dictionary<string, Object>> vals    = new List<Dictionary<string, Object>>();
            Dictionary<string, Object>       val     = new Dictionary<string, Object>();

            if (e.SubHint == (int)DesignerPortSubHint.PORT_LABEL)
            {
                ChangedValueForPortLabel(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)DesignerPortSubHint.PORT_LABEL_COLOR)
            {
                ChangedValueForPortLabelColor(ref cmd, ref val, e, undo);
            }
            else if (e.SubHint == (int)DesignerPortSubHint.PORT_COLOR)
            {
                ChangedValueForPortColor(ref cmd, ref val, e, undo);
            }
            else 
            {
                // The base path leaves cmd empty, so no host notification follows.
                base.ChangeValue(e, undo);
            }

            // The host is told only when a handler set a command and produced a value; an
            // unchanged value adds nothing, so nothing is sent.
            if (cmd != string.Empty && 0 < val.Count)
            {
                vals.Add(val);
                Dictionary<string, Object>       key     = new Dictionary<string, Object>();
                if (GetNotifyKey(ref key))
                {
                    Connector.ConnectorInterface.notify(cmd, key, vals);
                }
            }
        }

        /// <summary>
        /// Picks the old value when undoing and the new value when redoing, so the reported
        /// "port_label" is always the text being restored.
        /// </summary>
        protected virtual bool ChangedValueForPortLabel(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            String oldName  = string.Empty;
            String newName  = string.Empty;
            // Example: with old "In" and new "Gain", undo reports "In" and redo reports "Gain".
            if (undo)
            {
                oldName     = (String)e.OldValue;
                newName     = (String)e.NewValue;
            }
            else
            {
                oldName     = (String)e.NewValue;
                newName     = (String)e.OldValue;
            }

            cmd = "designer_notify_set_port_label";
            if (oldName != newName)
            {
                val.Add("port_label", oldName);
            }
            return true;
        }

        /// <summary>
        /// Restores the label color being returned to, old on undo and new on redo, and reports it
        /// as "object_font_color".
        /// </summary>
        protected virtual bool ChangedValueForPortLabelColor(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            Color oldColor  = Color.Empty;
            Color newColor  = Color.Empty;
            if (undo)
            {
                oldColor = (Color)e.OldValue;
                newColor = (Color)e.NewValue;
            }
            else
            {
                oldColor = (Color)e.NewValue;
                newColor = (Color)e.OldValue;
            }

            cmd = "designer_notify_set_object_font_color";
            // Colors are compared by their SimpleString text, so two colors with the same text
            // count as no change.
            if (Common.DesignerColor.SimpleString(oldColor) != Common.DesignerColor.SimpleString(newColor))
            {
                Color color = Color.Empty;
                // The applied color is the parsed SimpleString form, so the label gets exactly the
                // value that is reported.
                color = Common.DesignerColor.SimpleStringParse(color, Common.DesignerColor.SimpleString(oldColor));

                this.Label.TextColor = color;
                val.Add("object_font_color", Common.DesignerColor.SimpleString(oldColor));
            }

            return true;
        }

        /// <summary>
        /// Same pattern as the label color, but it restores brush and pen and reports "port_color".
        /// </summary>
        protected virtual bool ChangedValueForPortColor(ref string cmd, ref Dictionary<string, Object> val, GoChangedEventArgs e, bool undo)
        {
            Color oldColor = Color.Empty;
            Color newColor = Color.Empty;
            if (undo)
            {
                oldColor = (Color)e.OldValue;
                newColor = (Color)e.NewValue;
            }
            else
            {
                oldColor = (Color)e.NewValue;
                newColor = (Color)e.OldValue;
            }

            // The command name is set even when the colors match; ChangeValue then sends nothing
            // because val is empty.
            cmd = "designer_notify_set_port_color";
            if (Common.DesignerColor.SimpleString(oldColor) != Common.DesignerColor.SimpleString(newColor))
            {
                Color color = Color.Empty;
                color = Common.DesignerColor.SimpleStringParse(color, Common.DesignerColor.SimpleString(oldColor));

                this.BrushColor = color;
                this.PenColor = color;
                val.Add("port_color", Common.DesignerColor.SimpleString(oldColor));
            }

            return true;
        }
    }
}
