/*
 * Defines a collapsible diagram block whose icon, label font, colors, ports and inner interface
 * columns are all built from the database entry found under DatabaseKey and from its current
 * object type. The type name is parsed as a prefix, an underscore and an NxM pair, and those two
 * counts decide which IN_ and OUT_ interface objects are created inside the block. Lock mode and
 * the Protect flag narrow what users may do: collapse, read-only inner objects, and refusals in
 * the Can* checks and the context menu. Each change to type, lock mode or protection is recorded
 * through Changed with a private sub hint. ChangeValue replays that record on undo or redo, and
 * the new state is reported outward through ConnectorInterface.notify. The Get*InsidePort and
 * Get*OutsidePort methods translate between the block's outer port numbers and the ports on its
 * inner interfaces.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.UI;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// A group that counts as a self-contained top object. Its children are the icon, label,
    /// collapse button, left and right ports, and ComponentBlockInterface objects, plus whatever
    /// users place inside while it is expanded.
    /// </summary>
    [Serializable]
    class ComponentBlock : DesignerGroup
    {
        /// <summary>
        /// Off leaves the block fully editable. When Protect is true, ViewOnly makes the inner
        /// objects read-only and Protect collapses the block. LockModeName and SetLockMode convert
        /// between these values and the strings "Off", "View Only" and "Protect".
        /// </summary>
        public enum LockModeType
        {
            Off = 0,
            ViewOnly,
            Protect,
        };

        // -----------------------------------------
        // definitions
        // -----------------------------------------
        public static readonly string DatabaseKey = "ComponentBlock";
        /// <summary>
        /// ChangeValue sends these three values (10016, 10017, 10018) to this class's handlers and
        /// passes every other sub hint to the base class.
        /// </summary>
        protected enum ComponentBlockSubHint
        {
            SubHintStart = 10016,
            ObjectType = SubHintStart,
            LockMode,
            Protect,
        }

        // -----------------------------------------
        // property
        // -----------------------------------------
        private string m_typeName = string.Empty;
        private string m_mode = string.Empty;
        /// <summary>
        /// Label text given to the constructor or the Initialize overload; Initialize(uid) copies
        /// it into TopLabel.
        /// </summary>
        private string m_defaultLabel = string.Empty;
        /// <summary>
        /// Held as the enum but recorded in Changed and notifications as its display name from
        /// LockModeName.
        /// </summary>
        LockModeType m_lockMode;
        /// <summary>
        /// Changed through the Protect setter, or directly by ChangedValueForProtect during undo or
        /// redo.
        /// </summary>
        bool m_protect = false;

        /// <summary>
        /// Returning true makes a parent's Visible setter (below) hide this block together with a
        /// collapsed parent, in the same way this block hides its own self-contained children.
        /// </summary>
        public override bool IsSelfContained
        {
            get { return true; }
        }

        /// <summary>
        /// Returning true makes this block appear in a parent's cblock_child_list in GetProperties,
        /// the way this block gathers its own top-object children.
        /// </summary>
        public override bool IsTopObject
        {
            get { return true; }
        }

        public string ObjectTypeName
        {
            get { return m_typeName; }
        }

        /// <summary>
        /// Returns an empty string rather than null when no top label exists, so callers such as
        /// GetProperties always get a string.
        /// </summary>
        public string ObjectLabel
        {
            get
            {
                if (TopLabel == null)
                {
                    return string.Empty;
                }
                return TopLabel.Text;
            }
        }

        public override string ObjectDispMode
        {
            get { return m_mode; }
        }

        public LockModeType LockMode
        {
            get { return m_lockMode; }
        }

        /// <summary>
        /// Maps the lock mode to the exact strings that SetLockMode and ChangedValueForLockMode
        /// parse back, so these three texts must stay in step with those switch statements.
        /// </summary>
        public string LockModeName
        {
            get
            {
                string ret = "";
                switch (m_lockMode)
                {
                    case LockModeType.Off:
                        ret = "Off";
                        break;

                    case LockModeType.ViewOnly:
                        ret = "View Only";
                        break;

                    case LockModeType.Protect:
                        ret = "Protect";
                        break;

                    default:
                        return ret;
                }

                return ret;
            }
        }

        /// <summary>
        /// Applies the side effects of protection, records an undo entry and notifies listeners.
        /// This happens even when the new value equals the current one.
        /// </summary>
        public bool Protect
        {
            get { return m_protect; }
            set
            {
                var old_val = m_protect;
                m_protect = value;

                // Turning protection on collapses the block under Protect lock mode, and makes
                // inner objects read-only under ViewOnly. Under Off it changes nothing visible.
                if (m_protect)
                {
                    if (m_lockMode == LockModeType.Protect)
                    {
                        Collapse();
                    }
                    else if (m_lockMode == LockModeType.ViewOnly)
                    {
                        this.SetEditVisibleForInObjects(false);
                    }
                }
                else
                {
                    // Turning protection off always restores editing of the inner objects,
                    // whatever the lock mode is.
                    this.SetEditVisibleForInObjects(true);
                }

                // The old and new booleans are stored in the change record. ChangedValueForProtect
                // reads them back as e.OldValue and e.NewValue.
                this.Changed((int)ComponentBlockSubHint.Protect, 0, old_val,
                                    RectangleF.Empty, 0, m_protect, RectangleF.Empty);

                // The notification goes out only when GetNotifyKey can build a key, which requires
                // a DBComponentBlock database entry.
                var key = new Dictionary<string, object>();
                if (this.GetNotifyKey(ref key))
                {
                    var cval = new Dictionary<string, object>();
                    cval.Add("cblock_protect", m_protect);

                    var cvals = new List<Dictionary<string, object>>();
                    cvals.Add(cval);

                    ConnectorInterface.notify("designer_notify_set_component_block_protect", key, cvals);
                }
            }
        }

        /// <summary>
        /// Every lookup in this class goes through this property. A result that is not a
        /// DBComponentBlock makes most methods return false, null or an empty list.
        /// </summary>
        public override DBObject DatabaseInfo
        {
            get
            {
                return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey);
            }
        }

        /// <summary>
        /// Always true, and the setter ignores its value, so CreateCollapsibleButton always creates
        /// a button.
        /// </summary>
        public override bool Collapsible
        {
            get { return true; }
            set { }
        }

        public override bool Loading
        {
            get
            {
                return base.Loading;
            }
            set
            {
                base.Loading = value;
            }
        }

        /// <summary>
        /// Extra horizontal offset that CreateInterfaces adds to every OUT_ interface. With the
        /// default 228 and an OffsetX of 12, the interface sits 240 to the right of the icon's
        /// location. SetType does not add it.
        /// </summary>
        public virtual float DefaultSpaceWidth
        {
            get { return m_defaultSpaseWidth; }
            set { m_defaultSpaseWidth = value; }
        }

        private float m_defaultSpaseWidth = 228f;

        /// <summary>
        /// After the base change, each self-contained child follows the expanded state and not the
        /// new visibility. As a result, showing a collapsed block keeps its inner objects hidden
        /// and unprintable.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;

                var objs = this.GetTypeMatchObjects(this, typeof(IDesignerObject));
                foreach (var obj in objs)
                {
                    var designer_obj = obj as IDesignerObject;
                    if (designer_obj == null) continue;
                    if (designer_obj.IsSelfContained == false) continue;

                    obj.Visible = this.IsExpanded;
                    obj.Printable = this.IsExpanded;
                }
            }
        }

        /// <summary>
        /// The resting border color. OnEnterLeave restores it after OnSelectionDropReject paints
        /// the border yellow. It is set from the database in Initialize and from the icon pen in
        /// SetBorderColor.
        /// </summary>
        public Color OldBorderColor
        {
            get { return m_oldBorderColor; }
            set { m_oldBorderColor = value; }
        }
        private Color m_oldBorderColor = Color.Empty;

        // -----------------------------------------
        // constructor/destructor
        // -----------------------------------------
        public ComponentBlock(string mode, string typeName, string label, LockModeType lockMode = LockModeType.Off)
            : base()
        {
            // Only stores the values. No children exist until Initialize runs.
            m_mode = mode;
            m_typeName = typeName;
            m_defaultLabel = label;
            m_lockMode = lockMode;
        }

        /// <summary>
        /// Leaves the type name, mode and label empty and the lock mode Off. CreateInterfaces and
        /// the port builders then find no matching type.
        /// </summary>
        public ComponentBlock()
            : base()
        {

        }

        // -----------------------------------------
        // user function
        // -----------------------------------------
        public override void Initialize(string uid)
        {
            // The Initializing flag stays set while children are created and styled. It is cleared
            // only after the block has been collapsed.
            Initializing = true;

            base.Initialize(uid);

            // Interfaces are created only on this path. The Initialize overload sets Loading
            // first, so CreateInterfaces is skipped there.
            if (!Loading)
            {
                var interfaces = CreateInterfaces();
                foreach (var if_obj in interfaces)
                {
                    this.Add(if_obj);
                }
            }

            // Overwrites whatever text the base created with the default label passed to the
            // constructor or the overload.
            if (TopLabel != null)
            {
                TopLabel.Text = m_defaultLabel;
            }

            // Reads the database border color, which also serves as the initial hover-restore
            // color, and the wiring steps for outgoing and incoming links.
            var db_cblock = this.DatabaseInfo as DBComponentBlock;
            if (db_cblock != null)
            {
                m_oldBorderColor = db_cblock.BorderColor;
                FromEndSegmentLengthStep = db_cblock.OutputWiringStep;
                ToEndSegmentLengthStep = db_cblock.InputWiringStep;
            }

            // Every block starts collapsed, whether it was created new or loaded.
            SetExpand(false);

            Initializing = false;
        }

        public void Initialize(string uid, string mode, string typeName, string label, LockModeType lockMode = LockModeType.Off)
        {
            // The fields are assigned before Initialize(uid) runs so the label and type name are
            // in place. Loading stays true throughout, so no default interfaces are added.
            Loading = true;

            m_mode = mode;
            m_typeName = typeName;
            m_defaultLabel = label;
            m_lockMode = lockMode;

            this.Initialize(uid);

            Loading = false;
        }

        /// <summary>
        /// Returns false until the block belongs to a document. Otherwise it places every interface
        /// relative to the icon and widens the expanded size to fit them.
        /// </summary>
        public override bool InitializeLayout()
        {
            // parent is  full configure, not configure parts
            if (this.Document == null)
            {
                return false;
            }

            // layout interface for fitting width
            bool is_layout = false;
            var if_objs = this.GetTypeMatchObjects(this, typeof(ComponentBlockInterface));
            foreach (var if_obj in if_objs)
            {
                var cbif_obj = if_obj as ComponentBlockInterface;
                if (cbif_obj != null)
                {
                    // The interface's location is the icon's location shifted by its stored
                    // offset. For example, icon (100,50) with offset (12,36) gives (112,86).
                    cbif_obj.Location = new PointF(Icon.Location.X + cbif_obj.OffsetLocation.X, Icon.Location.Y + cbif_obj.OffsetLocation.Y);
                    cbif_obj.LayoutChildren(null);
                    is_layout = true;
                }
            }

            if (is_layout == true)
            {
                var rect = GetBoundsForInObjects(false);
                // ExpandSize only grows here. For example, contents 300 wide with grid width g
                // become max(300 + 2g, current width), and the height becomes max(current height,
                // content height).
                rect.Size = new SizeF(Math.Max(rect.Size.Width + (DNVAL.SHEET_GRID_SIZE.Width * 2), ExpandSize.Width),
                                        Math.Max(ExpandSize.Height, rect.Height));
                ExpandSize = rect.Size;
            }

            return true;
        }

        /// <summary>
        /// Moves interfaces horizontally only and leaves each Y as it is. It returns false when the
        /// block has no document.
        /// </summary>
        public virtual bool InitializeLayoutInterfaces()
        {
            // parent is  full configure, not configure parts
            if (this.Document == null)
            {
                return false;
            }

            var if_objs = this.GetTypeMatchObjects(this, typeof(ComponentBlockInterface));
            foreach (var if_obj in if_objs)
            {
                var cbif_obj = if_obj as ComponentBlockInterface;
                if (cbif_obj != null)
                {
                    // An interface with left ports is pulled to 6 grid widths inside the icon's
                    // right edge. Any other interface goes 3 grid widths inside the left edge.
                    if (0 < cbif_obj.LeftPortsCount)
                    {
                        cbif_obj.Location = new PointF(Icon.Right - DNVAL.SHEET_GRID_SIZE.Width * 6, cbif_obj.Location.Y);
                    }
                    else
                    {
                        cbif_obj.Location = new PointF(Icon.Left + DNVAL.SHEET_GRID_SIZE.Width * 3, cbif_obj.Location.Y);
                    }

                    cbif_obj.LayoutChildren(null);
                }
            }

            return true;
        }

        public override string GetObjectName()
        {
            return DatabaseKey;
        }

        /// <summary>
        /// Extends the base key with the type name and database key. It fails when the base fails
        /// or the database entry is missing.
        /// </summary>
        public override bool GetNotifyKey(ref Dictionary<string, object> key)
        {
            if (base.GetNotifyKey(ref key) == false)
            {
                return false;
            }

            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return false;
            }

            // Entries already present in the key are kept, so a value supplied by the caller wins
            // over this block's own.
            if (key.ContainsKey("object_type_name") == false)
            {
                key.Add("object_type_name", m_typeName);
            }

            if (key.ContainsKey("object_db_key") == false)
            {
                key.Add("object_db_key", cblock_database.DatabaseKey);
            }

            return true;
        }

        /// <summary>
        /// Builds one property dictionary for the block and replaces vals only on success. Any
        /// exception, a missing icon rectangle, a missing type info or a failed font lookup yields
        /// false and leaves vals as it was.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerRectangle rect = this.Icon as DesignerRectangle;
                if (rect == null)
                {
                    return false;
                }
                // The minimum size is measured from the icon's top-left to the far corner of
                // GetMinimumBounds. For example, icon at (100,50) and bounds ending at (400,260)
                // give a minimum of 300 by 210.
                RectangleF tmp_rect = this.GetMinimumBounds();

                SizeF min_size = new SizeF();
                min_size.Width = tmp_rect.Right - rect.Left;
                min_size.Height = tmp_rect.Bottom - rect.Top;

                var cblock_database = this.DatabaseInfo as DBComponentBlock;
                if (cblock_database == null)
                {
                    return false;
                }

                var oti_database = cblock_database.GetObjectTypeInfo(this.ObjectTypeName);
                if (oti_database == null)
                {
                    return false;
                }

                var child_objs = new List<Dictionary<string, object>>();
                foreach (var obj in this)
                {
                    var d_obj = obj as IDesignerObject;
                    if (d_obj != null && d_obj.IsTopObject == true)
                    {
                        var tmp_props = new List<Dictionary<string, object>>();
                        // For each top-object child only its first property dictionary is used,
                        // and it is added only if the child's notify key can be merged into that
                        // same dictionary.
                        if (d_obj.GetProperties(ref tmp_props) && 0 < tmp_props.Count)
                        {
                            var tmp_prop = tmp_props.First<Dictionary<string, object>>();
                            if (d_obj.GetNotifyKey(ref tmp_prop))
                            {
                                child_objs.Add(tmp_prop);
                            }
                        }
                    }
                }

                // object_form_edit is true only when the database holds more than one object type,
                // so a single-type block reports that its form cannot be switched.
                var val = new Dictionary<string, object>()
                {
                    { "object_form_name", oti_database.ObjectFormName},
                    { "object_form_edit", (1 < cblock_database.ObjectTypeInfoCount ? true : false)},
                    { "object_label", this.ObjectLabel},
                    { "object_disp_mode", this.ObjectDispMode},
                    { "object_font_color", Designer.Common.DesignerColor.SimpleString(TopLabel.TextColor)},
                    { "background_color", Designer.Common.DesignerColor.SimpleString(rect.BrushColor)},
                    { "object_foreground_color", Designer.Common.DesignerColor.SimpleString(rect.BrushForeColor)},
                    { "object_border_color", Designer.Common.DesignerColor.SimpleString(rect.PenColor)},
                    { "object_brush_style", rect.BrushStyle.ToString()},
                    { "x", this.Location.X},
                    { "y", this.Location.Y},
                    { "width", this.Size.Width},
                    { "height", this.Size.Height},
                    { "max_width", this.MaxWidth},
                    { "max_height", this.MaxHeight},
                    { "min_width", min_size.Width},
                    { "min_height", min_size.Height},
                    { "object_output_wiring_step", FromEndSegmentLengthStep},
                    { "object_input_wiring_step", ToEndSegmentLengthStep},
                    { "cblock_lock_mode", LockModeName},
                    { "cblock_protect", Protect},
                    { "cblock_child_list", child_objs},
                    { "object_editable", Editable},
                };
                if (GetFontValue(ref val) == false)
                {
                    return false;
                }

                // A new list is created and vals is replaced with it, rather than the caller's
                // list being appended to.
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
        /// Copies the label font, colors, brush style, wiring steps and both sizes into the
        /// database entry that CreateIcon, CreateTopLabel and Initialize read from. Blocks styled
        /// from that entry afterwards look like this one.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return false;
            }

            var rect_icon = this.Icon as DesignerRectangle;
            if (rect_icon == null)
            {
                return false;
            }

            cblock_database.FontName = this.TopLabel.PointFont.Name;
            cblock_database.FontSize = this.TopLabel.PointFont.Size;
            cblock_database.FontBold = ((this.TopLabel.PointFont.Style & FontStyle.Bold) != 0);
            cblock_database.FontItalic = ((this.TopLabel.PointFont.Style & FontStyle.Italic) != 0);
            cblock_database.FontStrikeout = ((this.TopLabel.PointFont.Style & FontStyle.Strikeout) != 0);
            cblock_database.FontUnderline = ((this.TopLabel.PointFont.Style & FontStyle.Underline) != 0);
            cblock_database.FontColor = this.TopLabel.TextColor;
            cblock_database.BackColor = rect_icon.BrushColor;
            cblock_database.ForeColor = rect_icon.BrushForeColor;
            cblock_database.BorderColor = rect_icon.PenColor;
            cblock_database.BrushStyle = rect_icon.BrushStyle.ToString();
            cblock_database.OutputWiringStep = FromEndSegmentLengthStep;
            cblock_database.InputWiringStep = ToEndSegmentLengthStep;
            cblock_database.CloseWidth = CollapseSize.Width;
            cblock_database.CloseHeight = CollapseSize.Height;
            cblock_database.OpenWidth = ExpandSize.Width;
            cblock_database.OpenHeight = ExpandSize.Height;

            return true;
        }

        // -----------------------------------------
        // virtual function
        // -----------------------------------------
        protected override GoObject CreateIcon()
        {
            // Without a DBComponentBlock no icon is created. When one exists, the icon starts at
            // the collapsed size.
            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return null;
            }

            var icon = new DesignerRectangle();
            if (icon == null)
            {
                return null;
            }
            icon.Size = new SizeF(cblock_database.CloseWidth, cblock_database.CloseHeight);
            // Both sizes are set here from the database, so later collapse and expand switch
            // between the stored close and open sizes.
            this.CollapseSize = new SizeF(cblock_database.CloseWidth, cblock_database.CloseHeight);
            this.ExpandSize = new SizeF(cblock_database.OpenWidth, cblock_database.OpenHeight);
            icon.BrushColor = cblock_database.BackColor;
            icon.BrushForeColor = cblock_database.ForeColor;
            icon.PenColor = cblock_database.BorderColor;

            GoBrushStyle brushStyle;
            // A brush style string that does not name a GoBrushStyle member keeps the rectangle's
            // default brush style.
            if (Enum.TryParse(cblock_database.BrushStyle, out brushStyle) == true)
            {
                icon.BrushStyle = brushStyle;
            }

            return icon;
        }

        protected override DesignerText CreateTopLabel()
        {
            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return null;
            }

            // Combines the four database font flags into one FontStyle. For example, bold and
            // underline set give Bold | Underline.
            var label = new LabelText();
            var label_style = FontStyle.Regular;
            if (cblock_database.FontBold)
            {
                label_style |= FontStyle.Bold;
            }
            if (cblock_database.FontItalic)
            {
                label_style |= FontStyle.Italic;
            }
            if (cblock_database.FontStrikeout)
            {
                label_style |= FontStyle.Strikeout;
            }
            if (cblock_database.FontUnderline)
            {
                label_style |= FontStyle.Underline;
            }

            // Unit, character set and vertical setting are taken from the default label font. Only
            // name, size and style come from the database.
            var pt_font = new Font(cblock_database.FontName, cblock_database.FontSize, label_style,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet,
                                   DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
            Font pix_font;
            // The label keeps the point-sized font as PointFont, which SetStyleForDatabase writes
            // back, and draws with the pixel-converted font.
            Designer.Common.FontConvertion.ConvertUnitPt2Pix(pt_font, out pix_font);
            label.PointFont = pt_font;
            label.Font = pix_font;
            label.TextColor = cblock_database.FontColor;

            return label;
        }

        protected override CollapsibleHandle CreateCollapsibleButton()
        {
            // Collapsible always returns true, so this always produces a
            // ComponentBlockCollapsibleButton.
            if (this.Collapsible == false) { return null; }

            return new ComponentBlockCollapsibleButton();
        }

        /// <summary>
        /// Ports come from the object type info matching the current type name. An unknown type
        /// yields null, not an empty list.
        /// </summary>
        protected override List<DesignerPort> CreateLeftPorts()
        {
            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return null;
            }
            var oti_database = cblock_database.GetObjectTypeInfo(ObjectTypeName);
            if (oti_database == null)
            {
                return null;
            }

            return CreatePorts(oti_database.LeftPorts);
        }

        protected override List<DesignerPort> CreateRightPorts()
        {
            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return null;
            }
            var oti_database = cblock_database.GetObjectTypeInfo(ObjectTypeName);
            if (oti_database == null)
            {
                return null;
            }

            return CreatePorts(oti_database.RightPorts);
        }

        /// <summary>
        /// Null entries are skipped, and ports that SetPort rejects are dropped. The result can
        /// therefore be shorter than dbPorts, and later ports take earlier indexes.
        /// </summary>
        protected List<DesignerPort> CreatePorts(List<PortInfo> dbPorts)
        {
            var ports = new List<DesignerPort>();
            foreach (var port in dbPorts)
            {
                if (port == null)
                {
                    continue;
                }

                var new_port = new Port();
                // isNew is true, so each new port also takes the database back color and label
                // color.
                if (new_port != null && SetPort(new_port, port, true))
                {
                    ports.Add(new_port);
                }
            }

            return ports;
        }

        /// <summary>
        /// Creates the IN_ and OUT_ interfaces that the type name's NxM counts call for. Any
        /// missing database part or malformed name returns an empty list.
        /// </summary>
        protected virtual List<ComponentBlockInterface> CreateInterfaces()
        {
            var ret = new List<ComponentBlockInterface>();

            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return ret;
            }

            var interf_database = cblock_database.InterfaceDatabase;
            if (interf_database == null)
            {
                return ret;
            }

            // The name must split into exactly two parts on underscore, and the second into
            // exactly two parts on lowercase x. A non-numeric part makes int.Parse throw.
            string[] tmpNames = this.m_typeName.Split('_');
            if( tmpNames.Length != 2 )
            {
                return ret;
            }
            tmpNames = tmpNames[1].Split('x');
            if (tmpNames.Length != 2)
            {
                return ret;
            }
            // For a type name such as A_32x8, the block gets 32 inputs and 8 outputs.
            int inSize = int.Parse( tmpNames[0] );
            int outSize = int.Parse( tmpNames[1] );

            foreach ( var interf in cblock_database.InterfaceInfoList )
            {
                string typeName = string.Empty;
                string preName = string.Empty;
                int maxSize = 0;
                int offsetW = 0;
                
                // Keys are checked with Contains, not StartsWith. Keys with neither marker are
                // ignored.
                if ( interf.Key.Contains("IN_") )
                {
                    preName = "IN_";
                    maxSize = inSize;
                    offsetW = interf.Value.OffsetX;
                }   
                else if( interf.Key.Contains("OUT_") )
                {
                    preName = "OUT_";
                    maxSize = outSize;
                    // Output interfaces are pushed right by DefaultSpaceWidth so they sit past the
                    // input column.
                    offsetW = interf.Value.OffsetX + (int)m_defaultSpaseWidth;
                }
                else
                {    
                    continue;
                }

                // The number after the prefix decides the interface type. With 32 inputs, IN_1
                // gives 16 (less than 32) and becomes type IN_16. IN_17 gives 32 (not less than
                // 32) and becomes IN_32. IN_33 exceeds 32 and is skipped.
                int portNo = int.Parse(interf.Key.Replace(preName, ""));
                int ex1PortNo = portNo + 15;

                // With 8 outputs, OUT_1 gives 16 (not less than 8), so it becomes type OUT_8.
                // OUT_9 is skipped.
                if( portNo <= maxSize )
                {
                     typeName = preName + maxSize.ToString();
                    if( ex1PortNo < maxSize )
                    {
                         typeName = preName + ex1PortNo.ToString();
                    }

                    var oti_interf = interf_database.GetObjectTypeInfo(typeName);
                    if (oti_interf == null)
                    {
                        continue;
                    }
                    var comp_interface = new ComponentBlockInterface(ObjectDispMode, typeName,
                                                            interf.Value.Name, oti_interf.ObjectFormName);
                    if (comp_interface == null)
                    {
                        continue;
                    }

                    // Each interface gets a fresh GUID before its offset is set. InitializeLayout
                    // later turns that offset into a location.
                    comp_interface.Initialize(GuidCreator.NewGuid());
                    comp_interface.OffsetLocation = new PointF( offsetW, interf.Value.OffsetY );

                    ret.Add(comp_interface);
                }
            }

            return ret;        }

        /// <summary>
        /// Inner interfaces are laid out after the base layout so they see the block's final
        /// positions.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            LayoutInterfaces();
        }

        protected override void LayoutTopLabel()
        {
            if (this.Icon == null)
            {
                return;
            }

            if (TopLabel == null)
            {
                return;
            }

            // The label's bottom center is pinned to the icon's top center, so the label sits
            // above the block.
            TopLabel.SetSpotLocation(GoObject.BottomCenter, this.Icon, GoObject.TopCenter);
        }

        protected override void LayoutLeftPorts()
        {
            base.LayoutLeftPorts();

            if (0 < LeftPortsCount)
            {
                DesignerPort lpb = GetLeftPort(0);
                if (lpb != null)
                {
                    // The first left port's label is placed 2 units to the right of the collapse
                    // button so the two do not overlap.
                    lpb.Label.SetSpotLocation(GoObject.LeftCenter, this.CollapsibleButton,
                                        GoObject.RightCenter, new SizeF(2, 0));
                }
            }
        }

        /// <summary>
        /// Only re-runs each interface's own child layout. Interface locations are set by
        /// InitializeLayout, InitializeLayoutInterfaces or SetType.
        /// </summary>
        protected virtual void LayoutInterfaces()
        {
            // layout the in/out interfaces
            var if_objs = this.GetTypeMatchObjects(this, typeof(ComponentBlockInterface));
            foreach (var obj in if_objs)
            {
                var cbif_obj = obj as ComponentBlockInterface;
                if (cbif_obj != null)
                {
                    cbif_obj.LayoutChildren(null);
                }
            }
        }

        /// <summary>
        /// Protection vetoes these edit operations before the base rules are checked.
        /// </summary>
        public override bool CanDelete()
        {
            if (Protect == true) { return false; }

            return base.CanDelete();
        }

        public override bool CanCopy()
        {
            if (Protect == true) { return false; }

            return base.CanCopy();
        }

        public override bool CanPasteParameters()
        {
            if (Protect == true) { return false; }

            return base.CanPasteParameters();
        }

        public override bool CanPasteToGroup()
        {
            if (Protect == true) { return false; }
            // Pasting into the block also needs it to be expanded, because collapsed contents are
            // hidden.
            if (IsExpanded == false) { return false; }

            return base.CanPasteToGroup();
        }

        public override bool CanDuplicate()
        {
            if (Protect == true) { return false; }

            return base.CanDuplicate();
        }

        /// <summary>
        /// True when at least one left port has a non-empty label and at least one link. Protection
        /// is not checked.
        /// </summary>
        public override bool CanDuplicatePortLabelToLeft(GoView view)
        {
            for (int i = 0; i < this.LeftPortsCount; i++)
            {
                var obj = this.GetLeftPort(i) as Port;
                if (obj == null) { continue; }
                if (obj.Label.Text == string.Empty) { continue; }
                if (0 < obj.LinksCount)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanDuplicatePortLabelToRight(GoView view)
        {
            for (int i = 0; i < this.RightPortsCount; i++)
            {
                var obj = this.GetRightPort(i) as Port;
                if (obj == null) { continue; }
                if (obj.Label.Text == string.Empty) { continue; }
                if (0 < obj.LinksCount)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanBundleWires()
        {
            if (Protect == true) { return false; }

            return base.CanBundleWires();
        }

        public override bool CanUnbundleWires()
        {
            if (Protect == true) { return false; }

            return base.CanUnbundleWires();
        }

        /// <summary>
        /// A block never offers to create a group from itself.
        /// </summary>
        public override bool CanCreateGroup()
        {
            return false;
        }

        public override bool CanUnpackGroup()
        {
            if (Protect == true) { return false; }

            return base.CanUnpackGroup();
        }

        /// <summary>
        /// The block is brought to the front after expanding so its opened contents draw above
        /// neighboring objects.
        /// </summary>
        public override void Expand()
        {
            SetExpand(true);
            ObjectLayerController.BringToFront(this);
        }

        /// <summary>
        /// Refuses drops into this block when it is collapsed, protected, or when the dragged
        /// object is itself a ComponentBlock. Otherwise it highlights the border yellow as a drop
        /// target.
        /// </summary>
        public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
        {
            var d_view = view as DesignerDrawView;
            if (d_view == null) { return base.OnSelectionDropReject(evt, view); }

            // Only acts when this block is the group under the drop point. Drops over inner groups
            // or elsewhere fall straight through to the base.
            var pick_group = this.PickDesignerGroup(evt.DocPoint, false);
            if (pick_group != this) { return base.OnSelectionDropReject(evt, view); }

            if (this.Document != null)
            {
                // Each check below runs only while the effect is still allowed, so the first
                // refusal wins.
                if (this.IsExpanded == false)
                {
                    evt.DragEventArgs.Effect = DragDropEffects.None;
                }

                if (evt.DragEventArgs.Effect != DragDropEffects.None && this.Protect == true)
                {
                    evt.DragEventArgs.Effect = DragDropEffects.None;
                }

                if (evt.DragEventArgs.Effect != DragDropEffects.None)
                {
                    var d_tool = view.Tool as GoDrawToolDragging;
                    // Dragging one ComponentBlock into another is always refused.
                    if (d_tool.DragSelectionOriginalObject is ComponentBlock)
                    {
                        evt.DragEventArgs.Effect = DragDropEffects.None;
                    }
                }

                // The highlight is painted only while the drop is still allowed.
                if (evt.DragEventArgs.Effect != DragDropEffects.None)
                {
                    // GoDocument.changeValue() をコールさせないようにして、UndoRedo 非対象?にしてもらう
                    this.Document.SkipsUndoManager = true;
                    {
                        var rect = this.Icon as DesignerRectangle;
                        rect.PenColor = Color.Yellow;
                    }
                    this.Document.SkipsUndoManager = false;
                }
            }

            return base.OnSelectionDropReject(evt, view);
        }

        /// <summary>
        /// Restores the remembered border color whenever the pointer enters or leaves, which
        /// removes the yellow drop highlight.
        /// </summary>
        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            var rect = this.Icon as DesignerRectangle;

            if (this.Document != null)
            {
                // GoDocument.changeValue() をコールさせないようにして、UndoRedo 非対象?にしてもらう
                this.Document.SkipsUndoManager = true;
                {
                    rect.PenColor = this.OldBorderColor;
                }
                this.Document.SkipsUndoManager = false;
            }

            return base.OnEnterLeave(from, to, view);
        }

        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            // Toggling is skipped only when protection is on and the lock mode is Protect. The
            // block must also already be selected, so the first double click on an unselected
            // block does not toggle.
            if (Protect == false || LockMode != LockModeType.Protect)
            {
                if (view.Selection.Contains(this))
                {
                    if (IsExpanded)
                    {
                        this.Collapse();
                    }
                    else
                    {
                        this.Expand();
                    }
                }
            }
            return base.OnDoubleClick(evt, view);
        }

        /// <summary>
        /// Besides choosing a cursor, this sets IsExpandMove, which decides whether a drag from
        /// this spot moves the whole block.
        /// </summary>
        public override string GetCursorName(GoView view)
        {
            if (view.CanMoveObjects())
            {
                // The screen cursor position is converted to view and then document coordinates so
                // it can be compared with the bounds of children.
                var p = view.PointToClient(Cursor.Position);
                var docP = view.ConvertViewToDoc(p);

                string ret = string.Empty;
                if (this.Collapsible == true)
                {
                    // ComponentBlock の振る舞いを、SelectionDropReject と属性ごと移動するように設定した
                    //  -> 展開ボタン / InObjectsArea で動かそうとした時に移動しないようにしたいため
                    //      は、マウスオーバー中に以下の２つの属性を付加している
                    if (IsExpanded == true)
                    {
                        // While the block is expanded, its inner area and the collapse button keep
                        // the default cursor and do not move the block. Any other spot on the
                        // block moves it.
                        if (InObjectControlRectangle.Contains(docP) == true ||
                            CollapsibleButton.Bounds.Contains(docP) == true)
                        {
                            ret = "Default";
                            this.IsExpandMove = false;
                        }
                        else
                        {
                            ret = "SizeAll";
                            this.IsExpandMove = true;
                        }
                    }
                    else
                    {
                        if (this.CollapsibleButton.Bounds.Contains(docP) == true)
                        {
                            ret = "Default";
                            this.IsExpandMove = false;
                        }
                        else
                        {
                            ret = "SizeAll";
                            this.IsExpandMove = true;
                        }
                    }
                }
                else
                {
                    ret = base.GetCursorName(view);
                }

                return ret;
            }

            return base.GetCursorName(view);
        }

        /// <summary>
        /// A menu is built only inside a DeviceFreeConfigDrawView. Each item forwards to that
        /// view's click handler and mostly uses the view's Can* checks for enabling.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            var dlv = view as DeviceFreeConfigDrawView;
            if (dlv == null)
            {
                return null;
            }

            var context_menu_strip = new DesignerContextMenu(view);
            context_menu_strip.Tag = this;
            context_menu_strip.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            var menu_expand_check_img = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("check", Designer.Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
            // The check icon is passed only while expanded, matching the Checked state. The item
            // is disabled while protected.
            var menu_expand = new ToolStripMenuItem("Open User Defined Block", this.IsExpanded == true ? menu_expand_check_img : null, new EventHandler(dlv.OnClickExpand));
            menu_expand.Enabled = (!Protect);
            menu_expand.Checked = this.IsExpanded;
            context_menu_strip.Items.Add(menu_expand);
            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_cut_icon = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("cut", Designer.Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
            var menu_cut = new ToolStripMenuItem("Cut", menu_cut_icon, new EventHandler(dlv.OnClickCut));
            menu_cut.Enabled = dlv.CanCut();
            menu_cut.ShortcutKeyDisplayString = "Ctrl+X";
            context_menu_strip.Items.Add(menu_cut);

            var menu_copy_icon = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("copy", Designer.Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
            var menu_copy = new ToolStripMenuItem("Copy", menu_copy_icon, new EventHandler(dlv.OnClickCopy));
            menu_copy.Enabled = dlv.CanCopy();
            menu_copy.ShortcutKeyDisplayString = "Ctrl+C";
            context_menu_strip.Items.Add(menu_copy);

            var menu_paste_icon = Designer.Common.SvgReaderInstance.instance().FromSVGIcon("paste", Designer.Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
            var menu_paste = new ToolStripMenuItem("Paste", menu_paste_icon, new EventHandler(dlv.OnClickPaste));
            menu_paste.Enabled = (dlv.CanPaste() && !Protect);
            menu_paste.ShortcutKeyDisplayString = "Ctrl+V";
            context_menu_strip.Items.Add(menu_paste);

            // Component Block is Can not be create a group.
            var menu_paste_to_group = new ToolStripMenuItem("Paste to User Defined Block", null, new EventHandler(dlv.OnClickPasteToGroup));
            menu_paste_to_group.Enabled = dlv.CanPasteToGroup();
            context_menu_strip.Items.Add(menu_paste_to_group);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_duplicate = new ToolStripMenuItem("Duplicate", null, new EventHandler(dlv.OnClickDuplicate));
            menu_duplicate.Enabled = dlv.CanDuplicate();
            menu_duplicate.ShortcutKeyDisplayString = "Ctrl+D";
            context_menu_strip.Items.Add(menu_duplicate);

            var menu_delete = new ToolStripMenuItem("Delete", null, new EventHandler(dlv.OnClickDelete));
            menu_delete.Enabled = dlv.CanDelete();
            context_menu_strip.Items.Add(menu_delete);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            // The selection items appear only while expanded, because only then are the inner
            // objects reachable.
            if (this.IsExpanded == true)
            {
                // Select All
                var menu_select_all = new ToolStripMenuItem("Select All", null, new EventHandler(dlv.OnClickSelectAll));
                menu_select_all.ShortcutKeyDisplayString = "Ctrl+A";
                context_menu_strip.Items.Add(menu_select_all);

                // Select All Wires
                var menu_select_all_wires = new ToolStripMenuItem("Select All Wires", null, new EventHandler(dlv.OnClickSelectAllWires));
                menu_select_all_wires.ShortcutKeyDisplayString = "Ctrl+Shift+A";
                context_menu_strip.Items.Add(menu_select_all_wires);

                context_menu_strip.Items.Add(new ToolStripSeparator());
            }

            var menu_param_set = new ToolStripMenuItem("Add to Parameter Set", null);
            menu_param_set.Enabled = (dlv.CanAddToParameterSet() && this.Editable && !Protect);
            context_menu_strip.Items.Add(menu_param_set);
            // The submenu is filled only when adding is allowed. It holds a create-new entry, then
            // one entry per existing parameter set.
            if (menu_param_set.Enabled == true)
            {
                var menu_add_new_param_set = new ToolStripMenuItem("Add New Parameter Set", null, new EventHandler(dlv.OnClickAddNewParameterSet));
                menu_param_set.DropDownItems.Add(menu_add_new_param_set);

                List<Dictionary<string, object>> param_sets = null;
                dlv.ParamSetViewController.GetParameterSetList(ref param_sets);
                if (param_sets != null && 0 < param_sets.Count)
                {
                    menu_param_set.DropDownItems.Add(new ToolStripSeparator());

                    var sorter = new SortDictionary<string, ToolStripMenuItem>();

                    foreach (var param_set in param_sets)
                    {
                        if (param_set.ContainsKey("d:prmSetBundle") == false) { continue; }
                        if (param_set.ContainsKey("label") == false) { continue; }

                        // Sets missing either the bundle id or a label are skipped. The menu
                        // item's Tag holds the bundle id as a string for the click handler.
                        var tmp_guid = UuidMaker.ByteToString(param_set["d:prmSetBundle"] as byte[]);
                        var tmp_label = param_set["label"].ToString();
                        var tmp_menu = new ToolStripMenuItem(tmp_label, null, new EventHandler(dlv.OnClickAddToParameterSet));
                        tmp_menu.Tag = tmp_guid;

                        // Duplicate labels are padded with trailing spaces only for the sorter
                        // key. The item was already created with the unpadded label, so two sets
                        // with the same label both appear under that label.
                        while (sorter.ContainsKey(tmp_label) == true)
                        {
                            tmp_label += " ";
                        }

                        sorter.Add(tmp_label, tmp_menu);
                    }

                    // After sorting, entries are added to the submenu in the sorter's enumeration
                    // order.
                    sorter.Sort();

                    foreach (var pair in sorter)
                    {
                        menu_param_set.DropDownItems.Add(pair.Value);
                    }
                }
            }

            var menu_add_to_remote_control_list = new ToolStripMenuItem("Add to Remote Control List", null, new EventHandler(dlv.OnClickAddToRemoteSetupList));
            menu_add_to_remote_control_list.Enabled = (dlv.CanAddToRemoteControlList() && this.Editable && !Protect);
            context_menu_strip.Items.Add(menu_add_to_remote_control_list);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_to_front = new ToolStripMenuItem("Bring to Front", null, new EventHandler(dlv.OnClickBringToFront));
            menu_to_front.Enabled = (dlv.CanMoveObjects() == true ? true : false);
            context_menu_strip.Items.Add(menu_to_front);

            var menu_to_back = new ToolStripMenuItem("Send to Back", null, new EventHandler(dlv.OnClickSendToBack));
            menu_to_back.Enabled = (dlv.CanMoveObjects() == true ? true : false);
            context_menu_strip.Items.Add(menu_to_back);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_unbundle_wires = new ToolStripMenuItem("Unbundle Wires", null, new EventHandler(dlv.OnClickUnbundleWires));
            menu_unbundle_wires.Enabled = (dlv.CanUnbundleWires());
            context_menu_strip.Items.Add(menu_unbundle_wires);

            var menu_bundle_wires = new ToolStripMenuItem("Bundle Wires", null, new EventHandler(dlv.OnClickBundleWires));
            menu_bundle_wires.Enabled = (dlv.CanBundleWires());
            context_menu_strip.Items.Add(menu_bundle_wires);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_duplicate_port_label_to_right = new ToolStripMenuItem("Duplicate Port Label - to the right", null, new EventHandler(dlv.OnClickDuplicatePortLabelToRight));
            menu_duplicate_port_label_to_right.Enabled = dlv.CanDuplicatePortLabelToRight();
            context_menu_strip.Items.Add(menu_duplicate_port_label_to_right);
            var menu_duplicate_port_label_to_left = new ToolStripMenuItem("Duplicate Port Label - to the left", null, new EventHandler(dlv.OnClickDuplicatePortLabelToLeft));
            menu_duplicate_port_label_to_left.Enabled = dlv.CanDuplicatePortLabelToLeft();
            context_menu_strip.Items.Add(menu_duplicate_port_label_to_left);

            context_menu_strip.Items.Add(new ToolStripSeparator());

            var menu_unpack = new ToolStripMenuItem("Unpack User Defined Block", null, new EventHandler(dlv.OnClickUnpackGroup));
            menu_unpack.Enabled = (dlv.CanUnpackGroup());
            context_menu_strip.Items.Add(menu_unpack);

            return context_menu_strip;
        }

        /// <summary>
        /// Finds the right-side port on the IN_ interface that carries the given outer left port.
        /// It walks the IN_ interfaces in child order, summing their right port counts.
        /// </summary>
        public Port GetLeftInsidePort(Port outsidePort)
        {
            if (outsidePort == null) { return null; }

            int insidePortNo = 0;
            int portNum = 0;
            ComponentBlockInterface boxColumn = null;
            var interfaces = this.GetTypeMatchObjects(this, typeof(ComponentBlockInterface));
            foreach (var intf in interfaces)
            {
                var boxIntf = intf as ComponentBlockInterface;
                if (boxIntf == null) { continue; }

                if (!boxIntf.InterfaceName.Contains("IN_")) { continue; }
                var tmpName = boxIntf.InterfaceName.Replace("IN_", "");

                int tmpNo = 0;
                if (int.TryParse(tmpName, out tmpNo) == false) { continue; }

                // The interface's first outer port index is its number minus one, so IN_17 starts
                // at outer port 16.
                tmpNo = tmpNo - 1;
                // The walk stops at the first interface that starts after the outer port. This
                // relies on the IN_ interfaces appearing in ascending order among the children.
                if (outsidePort.No < tmpNo ) { break; }

                boxColumn = boxIntf;
                // For example, with IN_1 and IN_17 each having 16 right ports, outer port 20 first
                // gives 20 at IN_1, then 20 minus 16 = 4 at IN_17, so the result is IN_17's right
                // port 4.
                insidePortNo = (outsidePort.No - portNum);

                portNum = portNum + boxIntf.RightPortsCount;
            }

            if (boxColumn == null) { return null; }

            // Returns null when no IN_ interface qualifies, or when the indexed port is not a
            // Port.
            return boxColumn.GetRightPort(insidePortNo) as Port;
        }

        /// <summary>
        /// Mirror of GetLeftInsidePort for outputs. It walks the OUT_ interfaces and counts their
        /// left ports, because outer right ports map to interface left ports.
        /// </summary>
        public Port GetRightInsidePort(Port outsidePort)
        {
            if (outsidePort == null) { return null; }

            int insidePortNo = 0;
            int portNum = 0;
            ComponentBlockInterface boxColumn = null;
            var interfaces = this.GetTypeMatchObjects(this, typeof(ComponentBlockInterface));
            foreach (var intf in interfaces)
            {
                var boxIntf = intf as ComponentBlockInterface;
                if (boxIntf == null) { continue; }

                if (!boxIntf.InterfaceName.Contains("OUT_")) { continue; }
                var tmpName = boxIntf.InterfaceName.Replace("OUT_", "");

                int tmpNo = 0;
                if (int.TryParse(tmpName, out tmpNo) == false) { continue; }

                tmpNo = tmpNo - 1;
                if (outsidePort.No < tmpNo) { break; }

                boxColumn = boxIntf;
                insidePortNo = (outsidePort.No - portNum);

                portNum = portNum + boxIntf.LeftPortsCount;
            }

            if (boxColumn == null) { return null; }

            return boxColumn.GetLeftPort(insidePortNo) as Port;
        }

        /// <summary>
        /// Inverse of GetLeftInsidePort. For example, right port 4 on IN_17 maps to outer left port
        /// 16 + 4 = 20.
        /// </summary>
        public Port GetLeftOutsidePort(Port insidePort)
        {
            if (insidePort == null) { return null; }
            var comInterface = insidePort.ParentNode as ComponentBlockInterface;
            if (comInterface == null) { return null; }
            if (!comInterface.InterfaceName.Contains("IN_")) { return null; }

            string tmpNo = comInterface.InterfaceName.Replace("IN_", "");
            int interfaceNo = 0;
            if (int.TryParse(tmpNo, out interfaceNo) == false) { return null; }

            // Any port whose parent is not a ComponentBlockInterface named with IN_ and a numeric
            // suffix returns null before this point.
            interfaceNo = interfaceNo - 1;
            int PortNo = interfaceNo + insidePort.No;

            return this.GetLeftPort(PortNo) as Port;
        }

        /// <summary>
        /// Inverse of GetRightInsidePort. For example, left port 3 on OUT_9 maps to outer right
        /// port 8 + 3 = 11.
        /// </summary>
        public Port GetRightOutsidePort(Port insidePort)
        {
            if (insidePort == null) { return null; }
            var comInterface = insidePort.ParentNode as ComponentBlockInterface;
            if (comInterface == null) { return null; }
            if (!comInterface.InterfaceName.Contains("OUT_")) { return null; }

            string tmpNo = comInterface.InterfaceName.Replace("OUT_", "");
            int interfaceNo = 0;
            if (int.TryParse(tmpNo, out interfaceNo) == false) { return null; }

            interfaceNo = interfaceNo - 1;
            int PortNo = interfaceNo + insidePort.No;
            return this.GetRightPort(PortNo) as Port;
        }

        /// <summary>
        /// Replays this class's three sub hints during undo or redo and sends the matching
        /// notification. Every other change goes to the base class.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            var notify = string.Empty;
            var vals = new List<Dictionary<string, object>>();
            var val = new Dictionary<string, object>();

            if (e.SubHint == (int)ComponentBlockSubHint.ObjectType)
            {
                ChangedValueForObjectType(ref notify, ref val, e, undo);
            }
            else if (e.SubHint == (int)ComponentBlockSubHint.LockMode)
            {
                ChangedValueForLockMode(ref notify, ref val, e, undo);
            }
            else if (e.SubHint == (int)ComponentBlockSubHint.Protect)
            {
                ChangedValueForProtect(ref notify, ref val, e, undo);
            }
            else
            {
                base.ChangeValue(e, undo);
            }

            // The base path leaves notify empty, so nothing is sent here for it. A handler that
            // returns before setting cmd also sends nothing.
            if (notify != string.Empty && 0 < val.Count)
            {
                vals.Add(val);
                var key = new Dictionary<string, object>();
                if (this.GetNotifyKey(ref key))
                {
                    ConnectorInterface.notify(notify, key, vals);
                }
            }
        }

        /// <summary>
        /// On undo the stored old name becomes the value to apply. Only the stored type name and a
        /// form-name notification change here; ports and interfaces are not rebuilt.
        /// </summary>
        private bool ChangedValueForObjectType(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string tmp_newValue = null;
            string tmp_oldValue = null;
            if (undo)
            {
                tmp_newValue = e.OldValue as string;
                tmp_oldValue = e.NewValue as string;
            }
            else
            {
                tmp_newValue = e.NewValue as string;
                tmp_oldValue = e.OldValue as string;
            }

            // The type name is assigned before the database checks, so it changes even when a
            // lookup below fails.
            this.m_typeName = tmp_newValue;

            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null)
            {
                return false;
            }
            var new_oti_database = cblock_database.GetObjectTypeInfo(tmp_newValue);
            if (new_oti_database == null)
            {
                return false;
            }
            var old_oti_database = cblock_database.GetObjectTypeInfo(tmp_oldValue);
            if (old_oti_database == null)
            {
                return false;
            }

            // Both branches report the form name of the name being applied, because the two names
            // are equal when the else branch runs.
            if (tmp_newValue != null && tmp_oldValue != null)
            {
                cmd = "designer_notify_set_object_form";
                if (tmp_newValue != tmp_oldValue)
                {
                    val.Add("object_form_name", new_oti_database.ObjectFormName);
                }
                else
                {
                    val.Add("object_form_name", old_oti_database.ObjectFormName);
                }
            }

            return true;
        }

        /// <summary>
        /// Swaps old and new on undo, then applies the lock mode named by the value being restored.
        /// </summary>
        private bool ChangedValueForLockMode(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string tmp_newValue = null;
            string tmp_oldValue = null;
            if (undo)
            {
                tmp_newValue = e.OldValue as string;
                tmp_oldValue = e.NewValue as string;
            }
            else
            {
                tmp_newValue = e.NewValue as string;
                tmp_oldValue = e.OldValue as string;
            }

            LockModeType newLockMode = LockModeType.Off;
            switch (tmp_newValue)
            {
                case "Off":
                    newLockMode = LockModeType.Off;
                    break;

                case "View Only":
                    newLockMode = LockModeType.ViewOnly;
                    break;

                case "Protect":
                    newLockMode = LockModeType.Protect;
                    break;

                // An unrecognized name leaves the lock mode unchanged and cmd empty, so
                // ChangeValue sends no notification.
                default:
                    return false;
            }

            m_lockMode = newLockMode;

            if (tmp_newValue != null && tmp_oldValue != null)
            {
                cmd = "designer_notify_set_component_block_lock_mode";
                if (tmp_newValue != tmp_oldValue)
                {
                    val.Add("cblock_lock_mode", tmp_newValue);
                }
                else
                {
                    val.Add("cblock_lock_mode", tmp_oldValue);
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the Protect flag during undo or redo. The field is set directly, so the
        /// collapse and read-only side effects of the Protect setter do not run again.
        /// </summary>
        private bool ChangedValueForProtect(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            // Despite its name, old_val holds the value to apply: e.OldValue on undo and
            // e.NewValue on redo.
            bool old_val = true;
            bool new_val = true;
            if (undo)
            {
                old_val = (bool)e.OldValue;
                new_val = (bool)e.NewValue;
            }
            else
            {
                old_val = (bool)e.NewValue;
                new_val = (bool)e.OldValue;
            }

            // The same applied value is reported in the notification below.
            m_protect = old_val;

            cmd = "designer_notify_set_component_block_protect";
            val.Add("cblock_protect", old_val);

            return true;
        }

        /// <summary>
        /// Switches the block to another object type. It trims or adds outer ports, adds, retypes
        /// or removes inner interfaces, grows the icon to fit, then records the change and
        /// optionally notifies.
        /// </summary>
        public virtual bool SetType(List<Dictionary<string, object>> vals, bool notify)
        {
            if (vals == null || vals.Count <= 0) { return false; }

            var props = vals[0];
            if (props == null) { return false; }

            if (props.ContainsKey("object_type_name") == false) { return false; }
            var oldName = this.m_typeName;
            var newName = props["object_type_name"].ToString();

            // An unchanged name succeeds without touching ports or recording an undo entry.
            if (oldName == newName) { return true; }

            var cblock_database = this.DatabaseInfo as DBComponentBlock;
            if (cblock_database == null) { return false; }

            var newType = cblock_database.GetObjectTypeInfo(newName);
            if (newType == null) { return false; }

            DesignerDocument doc = this.Document as DesignerDocument;
            if (doc == null) { return false; }
            var porttype = doc.GetCurrentPortType();

            // Ports past the new type's count are collected first and removed afterwards, so
            // removal does not shift indexes during the scan.
            List<Port> removePorts = new List<Port>();
            for (int i = 0; i < this.LeftPortsCount; i++)
            {
                Port tmpPort = this.GetLeftPort(i) as Port;
                if (tmpPort == null) { continue; }
                if (newType.LeftPorts.Count <= i)
                {
                    removePorts.Add(tmpPort);
                }
            }
    
            // After this loop, existing ports at indexes inside the new count stay as they are and
            // are not re-set from the new type info.
            foreach (var rmPort in removePorts)
            {
                if (rmPort != null)
                {
                    this.RemoveLeftPort(rmPort);
                }
            }

            // 使用する端子の個数、端子名を更新
            for (int i = 0; i < newType.LeftPorts.Count; i++)
            {
                var portInfo = newType.LeftPorts.ElementAt(i);
                Port port = this.GetLeftPort(i) as Port;
                // Only indexes without a port get a new one, built from the new type info with the
                // default colors.
                if ( port == null && portInfo != null )
                {
                    port = new Port();
                    this.SetPort(port, portInfo, true);
                    this.InsertLeftPort(i, port);
                }
            }

            // The same trim-then-fill steps are repeated for the right ports.
            removePorts.Clear();
            for (int i = 0; i < this.RightPortsCount; i++)
            {
                Port tmpPort = this.GetRightPort(i) as Port;
                if (tmpPort == null) { continue; }
                if (newType.RightPorts.Count <= i)
                {
                    removePorts.Add(tmpPort);
                }
            }

            foreach (var rmPort in removePorts)
            {
                if (rmPort != null)
                {
                    this.RemoveRightPort(rmPort);
                }
            }

            // 使用する端子の個数、端子名を更新
            for (int i = 0; i < newType.RightPorts.Count; i++)
            {
                var portInfo = newType.RightPorts.ElementAt(i);
                Port port = this.GetRightPort(i) as Port;
                if (port == null && portInfo != null)
                {
                    port = new Port();
                    this.SetPort(port, portInfo, true);
                    this.InsertRightPort(i, port);
                }
            }

            // The ports have already changed by this point. A malformed name returns false here
            // without updating m_typeName or recording a change.
            string[] tmpNames = newName.Split('_');
            if (tmpNames.Length != 2)
            {
                return false;
            }
            tmpNames = tmpNames[1].Split('x');
            if (tmpNames.Length != 2)
            {
                return false;
            }
            int inSize = int.Parse(tmpNames[0]);
            int outSize = int.Parse(tmpNames[1]);

            // Running placement points for newly created interfaces. Inputs start 36 inside the
            // icon's top-left.
            var inPosition = new PointF(Icon.Left + 36, Icon.Top + 36);
            // When collapsed, the icon is narrower than the open block, so the output column is
            // measured from the left edge plus the expanded width.
            var outPosition = (IsExpanded == true) ? new PointF(Icon.Right - 72, Icon.Top + 36) : new PointF(Icon.Left + ExpandSize.Width - 72, Icon.Top + 36);
            
            // Existing interfaces are matched to database entries by interface name, which decides
            // whether each entry is retyped, removed or created.
            foreach (var interf in cblock_database.InterfaceInfoList)
            {
                ComponentBlockInterface cbInterface = null;
                foreach (var obj in this)
                {
                    var tmpIf = obj as ComponentBlockInterface;
                    if (tmpIf == null) { continue; }
                    if (tmpIf.InterfaceName == interf.Value.Name)
                    {
                        cbInterface = tmpIf;
                        break;
                    }
                }

                // The type choice follows the same rule as CreateInterfaces, except that outputs
                // get no DefaultSpaceWidth added to their offset.
                string typeName = string.Empty;
                string preName = string.Empty;
                int maxSize = 0;
                int offsetW = 0;
                
                if (interf.Key.Contains("IN_"))
                {
                    preName = "IN_";
                    maxSize = inSize;
                    offsetW = interf.Value.OffsetX;
                }   
                else if (interf.Key.Contains("OUT_"))
                {
                    preName = "OUT_";
                    maxSize = outSize;
                    offsetW = interf.Value.OffsetX;
                }
                else
                {
                    continue;
                }

                int portNo = int.Parse(interf.Key.Replace(preName, ""));
                int ex1PortNo = portNo + (15);

                // An entry beyond the new count leaves typeName empty, which removes an existing
                // interface or skips creating one.
                if (portNo <= maxSize)
                {
                    typeName = preName + maxSize.ToString();
                    if (ex1PortNo < maxSize)
                    {
                        typeName = preName + ex1PortNo.ToString();
                    }
                }

                // Retyping an existing interface passes notify false, so only this block sends the
                // form notification.
                if (cbInterface != null)
                {
                    if (typeName == string.Empty)
                    {
                        this.Remove(cbInterface);
                    }
                    else
                    {
                        var argProps = new Dictionary<string, object>();
                        argProps.Add("object_type_name", typeName);
                        var argVals = new List<Dictionary<string, object>>();
                        argVals.Add(argProps);
                        cbInterface.SetType(argVals, false);
                    }
                }
                else if (typeName != string.Empty)
                {
                    // An interface type missing from the interface database is silently skipped.
                    var newOti = cblock_database.InterfaceDatabase.GetObjectTypeInfo(typeName);
                    if (newOti == null) { continue; }
                    var cbIf = new ComponentBlockInterface(this.ObjectDispMode, typeName, interf.Value.Name, newOti.ObjectFormName);
                    if (cbIf == null) { continue; }
                    cbIf.Initialize(GuidCreator.NewGuid());
                    cbInterface = cbIf;
                    cbInterface.OffsetLocation = new PointF(offsetW, interf.Value.OffsetY);
                    this.Add(cbInterface);

                    if (interf.Key.Contains("IN_"))
                    {
                        cbInterface.Location = inPosition;
                    }
                    else if (interf.Key.Contains("OUT_"))
                    {
                        cbInterface.Location = outPosition;
                    }
                    // A new interface is visible only while the block is expanded, matching what
                    // the Visible setter does for other inner objects.
                    cbInterface.Visible = this.IsExpanded;
                }

                // The next new interface in the same column goes 24 below this one. For example,
                // an input at top T+36 with height 100 moves the next input to T+160. Existing
                // interfaces also advance the column although they are not moved.
                if (cbInterface != null)
                {
                    if (interf.Key.Contains("IN_"))
                    {
                        inPosition = new PointF(cbInterface.Left, cbInterface.Bottom + 24);
                    }
                    else if (interf.Key.Contains("OUT_"))
                    {
                        outPosition = new PointF(cbInterface.Left, cbInterface.Bottom + 24);
                    }
                }
            }

            // The icon height only grows, to cover the content's minimum bounds. Its width is left
            // unchanged.
            if (this.Icon != null)
            {
                var tmp_rect = this.GetMinimumBounds();
                SizeF min_size = new SizeF();
                min_size.Width = tmp_rect.Right - Icon.Left;
                min_size.Height = tmp_rect.Bottom - Icon.Top;
                Icon.Height = Icon.Height < min_size.Height ? min_size.Height : Icon.Height;
            }

            // The change is recorded with the old and new names, which ChangedValueForObjectType
            // swaps during undo.
            this.m_typeName = newName;
            this.Changed((int)ComponentBlockSubHint.ObjectType, 0, oldName, RectangleF.Empty, 0, newName, RectangleF.Empty);

            var key = new Dictionary<string, object>();
            if (notify && this.GetNotifyKey(ref key))
            {
                var valNew = new Dictionary<string, object>();
                valNew.Add("object_form_name", newType.ObjectFormName);
                var valsNew = new List<Dictionary<string, object>>();
                valsNew.Add(valNew);

                ConnectorInterface.notify("designer_notify_set_object_form", key, valsNew);
            }

            return true;
        }

        /// <summary>
        /// After the base applies the color, the icon's pen color becomes the resting color, so the
        /// hover restore keeps the user's choice.
        /// </summary>
        public override bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
        {
            bool ret = base.SetBorderColor(vals, notify);

            var rect = this.Icon as DesignerRectangle; 
            this.m_oldBorderColor = rect.PenColor;

            return ret;
        }

        /// <summary>
        /// Refused while protected. It parses one of the three lock mode names, records the change,
        /// and notifies whenever a key can be built, whatever the notify argument is.
        /// </summary>
        public virtual bool SetLockMode(List<Dictionary<string, object>> vals, bool notify)
        {
            if (this.Protect == true) { return false; }
            if (vals == null || vals.Count <= 0) { return false; }

            var props = vals[0];
            if (props == null) { return false; }

            if (props.ContainsKey("cblock_lock_mode") == false) { return false; }
            var newLockMode = props["cblock_lock_mode"].ToString();
            var oldLockMode = this.LockModeName;

            // Setting the current mode again succeeds with no undo entry and no notification.
            if (oldLockMode == newLockMode) { return true; }

            LockModeType changedLockMode = LockModeType.Off;
            switch (newLockMode)
            {
                case "Off":
                    changedLockMode = LockModeType.Off;
                    break;

                case "View Only":
                    changedLockMode = LockModeType.ViewOnly;
                    break;

                case "Protect":
                    changedLockMode = LockModeType.Protect;
                    break;

                default:
                    return false;
            }

            m_lockMode = changedLockMode;

            // The names and not the enum values are stored, and ChangedValueForLockMode parses
            // them back.
            this.Changed((int)ComponentBlockSubHint.LockMode, 0, oldLockMode, RectangleF.Empty, 0, newLockMode, RectangleF.Empty);

            var key = new Dictionary<string, object>();
            if (this.GetNotifyKey(ref key))
            {
                var cval = new Dictionary<string, object>();
                cval.Add("cblock_lock_mode", newLockMode);

                var cvals = new List<Dictionary<string, object>>();
                cvals.Add(cval);

                ConnectorInterface.notify("designer_notify_set_component_block_lock_mode", key, cvals);
            }

            return true;
        }

        /// <summary>
        /// Switches editing, moving, resizing and deleting together for direct children that are
        /// designer objects. It always returns true.
        /// </summary>
        protected bool SetEditVisibleForInObjects(bool edit)
        {
            foreach (var obj in this)
            {
                if ((obj is IDesignerObject) == false) { continue; }
                // Ports are left alone, so the block's own connection points keep their settings.
                if (obj is Port) { continue; }

                obj.Editable = edit;
                obj.Movable = edit;
                obj.Resizable = edit;
                obj.Deletable = edit;
            }
            return true;
        }

        /// <summary>
        /// Copies number, tooltip, type and size onto a port from the port's own database entry and
        /// the given port info. It fails when the port has no DBPort entry.
        /// </summary>
        public bool SetPort(Port port, PortInfo dbPortInfo, bool isNew = false)
        {
            if (port == null) { return false; }

            var dbPort = port.DatabaseInfo as DBPort;
            if (dbPort == null)
            {
                return false;
            }

            string type = dbPort.Type;
            // The block's display mode overrides the database port type. Audio and control blocks
            // force their port type, and other modes keep the database type.
            if (this.ObjectDispMode == "audio")
            {
                type = DNVAL.PORT_TYPE_AUDIO;
            }
            else if (this.ObjectDispMode == "control")
            {
                type = DNVAL.PORT_TYPE_CONTROL;
            }

            port.No = dbPortInfo.No;
            port.ObjectDispMode = "free";
            port.Type = type;
            // An unnamed port shows its one-based number. For example, port No 0 shows "1".
            if ( dbPortInfo.Name == string.Empty )
            {
                port.ToolTipName = ( port.No + 1 ).ToString();
            }
            else
            {
                port.ToolTipName = dbPortInfo.Name;
            }

            port.Size = new SizeF((float)dbPort.Width, (float)dbPort.Height);

            // Colors are applied only to new ports, so reconfiguring an existing port keeps its
            // current colors.
            if (isNew)
            {
                port.SetColor(dbPort.BackColor);
                port.Label.TextColor = dbPort.FontColor;
            }

            return true;
        }
    }
}
