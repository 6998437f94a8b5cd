/*
 * Shows one device component as a GoDiagram general node: a rectangle icon coloured from the
 * component's Category, a top label, input ports down the left side and output ports down the
 * right. InitializeWidget builds the icon, label and ports, and UpdateCptInfo later swaps the
 * component while keeping ports by index. The layout methods size the icon to fit its ports and,
 * when Snap to Grid is on, round sizes and positions to the grid. Edits and moves go through the
 * node's DiagramNodeInfo and return through ChangeValue on undo and redo, which writes each value
 * to both the drawn part and the Info. A context menu, built once per node, forwards commands to
 * the DiagramView, and the IDiagramNode members answer the view's enable checks and the sound-flow
 * port lookups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Northwoods.Go;

using Designer.Core;
using Designer.Memory;
using Designer.Properties;
using Designer.Widget.PropertyGrid;

namespace Designer.UI
{
    /// <summary>
    /// Node of one component (an instance of a Category's Component) on a device diagram. Its
    /// left ports are the component's inputs and its right ports its outputs; its label is the
    /// component label the user gives it; its numbered address on the device is "512/No". The
    /// editable values (colours, font, size, wiring steps) live in its Info (DiagramNodeInfo).
    /// The XML form is written and read by DiagramNodeXmlTransformar (UI/DiagramNode.cs).
    /// </summary>
    [Serializable]
    public class DiagramNode : GoGeneralNode, IDiagramNode, IDisposable
    {
        #region members
        /// <summary>
        /// Empty until a UID is given. CopyObject resets it to empty on a copy that is not a
        /// complete copy.
        /// </summary>
        private Guid m_uid = Guid.Empty;
        /// <summary>
        /// Used by EvtOpenEditor to build the parameter address "512/" followed by this number.
        /// </summary>
        private int m_no = 0;
        private Category m_category = null;
        private Component m_component = null;
        private Guid m_devUid = Guid.Empty;
        /// <summary>
        /// Taken from the component's Ditail "dispType" entry; empty when there is no component or
        /// the entry is missing.
        /// </summary>
        private string m_type = string.Empty;
        /// <summary>
        /// Text of the top label. CreateLabel reads it, so InitializeWidget must set it before it
        /// calls Initialize.
        /// </summary>
        private string m_defLbl = string.Empty;
        /// <summary>
        /// Grid cell size given at initialisation. LayoutChildren rounds the icon size and minimum
        /// size to it when Snap to Grid is on.
        /// </summary>
        private SizeF m_gridSize = SizeF.Empty;
        /// <summary>
        /// Null on a node that is not a copy. CopyObject fills it from the source node the first
        /// time the copy loses its UID.
        /// </summary>
        private DiagramNodeCopyInfo m_copyInfo = null;
        /// <summary>
        /// Not serialized, so a node that was serialized and read back starts with no menu, and
        /// GetContextMenuStrip builds a new one on first use.
        /// </summary>
        [NonSerialized]
        private DesignerContextMenu m_menu = null;
        #endregion

        #region properties
        /// <summary>
        /// Key of the node compared, as a string, by the sound-flow lookups and returned by
        /// GetCptIDForSoundFlow.
        /// </summary>
        public Guid UID
        {
            get { return m_uid; }
            set { m_uid = value; }
        }

        /// <summary>
        /// Component number on the device (its address is "512/No").
        /// </summary>
        public int No
        {
            get { return m_no; }
            set { m_no = value; }
        }

        /// <summary>
        /// Read-only: only InitializeWidget, UpdateCptInfo and undo/redo of a component change set
        /// it.
        /// </summary>
        public Category Category
        {
            get { return m_category; }
        }

        public Component Component
        {
            get { return m_component; }
        }

        /// <summary>
        /// Name of the component (the host knows the component by it).
        /// </summary>
        public string Name
        {
            // Empty string, not null, when the node has no component.
            get { return m_component != null ? m_component.Name : string.Empty; }
        }

        public Guid DevUID
        {
            get { return m_devUid; }
            set { m_devUid = value; }
        }

        /// <summary>
        /// The form of the component shown as "Form" in the property grid.
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// The Info is kept as the GoObject UserObject. This returns null when UserObject holds
        /// anything other than a DiagramNodeInfo.
        /// </summary>
        public DiagramNodeInfo Info
        {
            get { return UserObject as DiagramNodeInfo; }
            set { UserObject = value; }
        }

        /// <summary>
        /// Same UserObject seen through its interface, for code that works with any diagram node
        /// kind.
        /// </summary>
        public IDiagramNodeInfo IDiagramNodeInfo
        {
            get { return UserObject as IDiagramNodeInfo; }
        }

        /// <summary>
        /// Set on a copy: the source node's UID and the data the copy takes over from it.
        /// </summary>
        public DiagramNodeCopyInfo CopyInfo
        {
            get { return m_copyInfo; }
            set { m_copyInfo = value; }
        }

        /// <summary>
        /// The node is placed by its icon; ports and label follow the icon.
        /// </summary>
        public override PointF Location
        {
            // Reading and writing both go to the icon when there is one, so moving the node moves
            // the icon, and LayoutChildren places ports and label around it.
            get { return Icon != null ? Icon.Location : base.Location; }
            set
            {
                if (Icon != null)
                {
                    Icon.Location = value;
                }
                else
                {
                    base.Location = value;
                }
            }
        }
        #endregion

        #region constructor / initialize
        /// <summary>
        /// Builds with load false, so the ports come from the component's inputs and outputs.
        /// </summary>
        public DiagramNode(Guid uid, int no, Category category, Component component, Guid devUid, string name, SizeF gridSize)
        {
            InitializeWidget(uid, no, category, component, devUid, name, gridSize);
        }

        /// <summary>
        /// (Re)builds the node for a component: icon and label from the category's style, one
        /// left port per input and one right port per output of the component (none when load is
        /// set: the ports are read from the saved diagram), and a new Info.
        /// </summary>
        public bool InitializeWidget(Guid uid, int no, Category category, Component component, Guid devUid, string name, SizeF gridSize, bool load = false)
        {
            // Only ResizeOffset can change this value, and ResizeOffset as shown always returns
            // true.
            bool ret = true;

            m_uid = uid;
            m_no = no;
            m_category = category;
            m_component = component;
            m_devUid = devUid;
            // A null name becomes empty, so the label never gets null text.
            m_defLbl = name ?? string.Empty;
            m_gridSize = gridSize;
            // Ditail is read only when it has the key, so a missing "dispType" gives an empty form
            // rather than a lookup failure.
            m_type = (component != null && component.Ditail.ContainsKey("dispType")) ? component.Ditail["dispType"] : string.Empty;
            // A menu from a previous initialisation is dropped and not disposed here.
            // GetContextMenuStrip builds a new one on next use.
            m_menu = null;

            // Ports of a previous initialisation go; Initialize replaces icon and label.
            while (LeftPortsCount > 0)
            {
                // Ports are removed from the last index down, so the loop ends at zero ports
                // whatever the count was before.
                RemoveLeftPort(LeftPortsCount - 1);
            }
            while (RightPortsCount > 0)
            {
                RemoveRightPort(RightPortsCount - 1);
            }

            // GoGeneralNode.Initialize creates the icon and labels through CreateIcon and
            // CreateLabel, which read m_category and m_defLbl. Those fields must therefore be set
            // first. The label texts passed here are ignored, because CreateLabel uses m_defLbl,
            // and no ports are asked for because they are added below.
            Initialize(null, "", "", "", 0, 0);

            // With load set no ports are made here; the caller adds them from the saved data.
            if (component != null && !load)
            {
                foreach (Channel channel in component.Inputs)
                {
                    AddLeftPort(new DiagramPort(channel));
                }
                foreach (Channel channel in component.Outputs)
                {
                    AddRightPort(new DiagramPort(channel));
                }
            }

            if (category != null)
            {
                // The link end-segment steps come from the category and can later be changed
                // through the Info and undone through ChangeValue.
                FromEndSegmentLengthStep = category.FromEndSegmentLengthStep;
                ToEndSegmentLengthStep = category.ToEndSegmentLengthStep;
            }
            else
            {
                FromEndSegmentLengthStep = 0;
                ToEndSegmentLengthStep = 0;
            }

            // Port labels are drawn inside the icon, which is why LayoutChildren widens the icon
            // to hold the label texts.
            LeftPortLabelsInside = true;
            RightPortLabelsInside = true;

            DiagramRectangle rect = Icon as DiagramRectangle;
            if (rect != null && IsGrid(gridSize))
            {
                // Rounds the icon up to whole grid cells. The minimum size then takes the rounded
                // height but the default minimum width, so the user can narrow the node back down
                // to that width.
                ret = ResizeOffset(gridSize);
                SizeF size = GetSizeOffset(Icon.Size, gridSize);
                size.Width = DiagramRectangle.DEFAULT_MIN_SIZE.Width;
                rect.MinimumSize = size;
            }

            // Runs before the new Info is set. On a first initialisation UserObject is still
            // empty, so LayoutChildren skips its Info-dependent size clamping.
            LayoutChildren(Icon);

            // Any Info from an earlier initialisation is replaced, so earlier colour, font and
            // size edits are not carried over.
            UserObject = new DiagramNodeInfo(this);

            return ret;
        }

        /// <summary>
        /// Releases only the context menu; the GoDiagram parts are left to the document.
        /// </summary>
        public void Dispose()
        {
            if (m_menu != null && !m_menu.IsDisposed)
            {
                m_menu.Dispose();
                m_menu = null;
            }
        }

        /// <summary>
        /// Rebuilds the Info (and the ports' infos), e.g. after the node came off the clipboard.
        /// </summary>
        public bool UpdateInfo()
        {
            // A fresh Info is built from the node's current state, and its Node is set again
            // explicitly before the Info is attached.
            DiagramNodeInfo info = new DiagramNodeInfo(this);
            info.Node = this;
            this.Info = info;
            // Enumerating the node yields its child objects, so each DiagramPort among them also
            // gets a new DiagramPortInfo bound to that port. Icon and labels are skipped by the
            // type test.
            foreach (GoObject obj in this)
            {
                DiagramPort port = obj as DiagramPort;
                if (port != null)
                {
                    DiagramPortInfo portInfo = new DiagramPortInfo(port);
                    portInfo.Port = port;
                    port.Info = portInfo;
                }
            }
            return true;
        }
        #endregion

        #region component
        public Category GetCategory()
        {
            return m_category;
        }

        public Component GetComponent()
        {
            return m_component;
        }

        /// <summary>
        /// Changes the node to another component (of the same or another category): the ports
        /// are made to match the new component's inputs and outputs (ports of channels it still
        /// has keep their links and labels) and the form follows the new component.
        /// </summary>
        public bool UpdateCptInfo(Category category, Component component)
        {
            // Returns false and changes nothing when either argument is null.
            if (category == null || component == null)
            {
                return false;
            }
            // Recorded, so undo and redo put the component back with the ports the change records.
            Changed(DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMName, 0, new object[] { m_category, m_component }, RectangleF.Empty, 0, new object[] { category, component }, RectangleF.Empty);
            m_category = category;
            m_component = component;
            // Computed the same way as in InitializeWidget. The undo case in ChangeValue restores
            // category and component but does not recompute this field.
            m_type = component.Ditail.ContainsKey("dispType") ? component.Ditail["dispType"] : string.Empty;

            UpdatePorts(true, component.Inputs);
            UpdatePorts(false, component.Outputs);

            // Port counts may have changed, so the icon is laid out again and an enclosing user
            // block is asked to fit the node again.
            LayoutChildren(Icon);
            RefreshSizeParent();
            return true;
        }

        /// <summary>
        /// Matches one side's ports to a channel list by index. For example, 4 ports and 2
        /// channels: ports 3 and 2 are removed, then ports 0 and 1 get the new channels. 4 ports
        /// and 6 channels: ports 0 to 3 are updated and two new ports are added for channels 4 and
        /// 5.
        /// </summary>
        private void UpdatePorts(bool left, Infos<Channel> channels)
        {
            int count = channels.Count;
            // Surplus ports are removed from the end first, so the ports that remain keep their
            // indexes and their links.
            while ((left ? LeftPortsCount : RightPortsCount) > count)
            {
                if (left)
                {
                    RemoveLeftPort(LeftPortsCount - 1);
                }
                else
                {
                    RemoveRightPort(RightPortsCount - 1);
                }
            }
            for (int i = 0; i < count; i++)
            {
                if (i < (left ? LeftPortsCount : RightPortsCount))
                {
                    DiagramPort port = (left ? GetLeftPort(i) : GetRightPort(i)) as DiagramPort;
                    if (port != null)
                    {
                        // A port that stays gets a clone of the channel, with its enable state
                        // taken from that channel. A newly added port, further down, is built from
                        // the list's channel object itself.
                        port.Channel = channels[i].Clone<Channel>(null);
                        port.SetEnable(channels[i].Enable);
                    }
                }
                else if (left)
                {
                    AddLeftPort(new DiagramPort(channels[i]));
                }
                else
                {
                    AddRightPort(new DiagramPort(channels[i]));
                }
            }
        }

        /// <summary>
        /// Channel numbers of a component are its port indexes.
        /// </summary>
        public int GetChannelIndex(int no)
        {
            // Identity mapping: channel 3 is port index 3 on its side.
            return no;
        }
        #endregion

        #region label / icon
        /// <summary>
        /// Takes a point-unit font: the label keeps it for saving and shows its pixel form.
        /// </summary>
        public bool SetPointFont(Font font)
        {
            // Only point-unit fonts are accepted; a pixel or other unit font returns false and
            // leaves the label as it was.
            if (font == null || font.Unit != GraphicsUnit.Point)
            {
                return false;
            }
            DiagramTextBase label = TopLabel as DiagramTextBase;
            if (label == null)
            {
                return false;
            }
            Font pix;
            // If the conversion to pixels fails, nothing is stored, so PointFont and Font never
            // get out of step.
            if (!Utility.ConvertFontUnitPt2Pix(font, out pix))
            {
                return false;
            }
            // The label keeps both fonts: PointFont for the Info and saving, Font in pixels for
            // drawing.
            label.PointFont = font;
            label.Font = pix;
            return true;
        }

        /// <summary>
        /// The point-unit font of the label (not the pixel font it is drawn with).
        /// </summary>
        public bool GetPointFont(out Font font)
        {
            font = null;
            DiagramTextBase label = TopLabel as DiagramTextBase;
            if (label == null)
            {
                return false;
            }
            font = label.PointFont;
            // False also when the label exists but never got a point font.
            return font != null;
        }

        /// <summary>
        /// Only the top label (the component label, editable in place) is made.
        /// </summary>
        protected override GoText CreateLabel(bool top, string text)
        {
            // Returning null for the bottom label means the node has only the top label.
            if (!top)
            {
                return null;
            }
            // White, size 7 is the default for a node without a category; a category font and
            // colour override it below.
            DiagramText label = new DiagramText();
            label.TextColor = Color.White;
            label.FontSize = 7;
            label.Editable = true;
            label.Selectable = false;
            label.Text = m_defLbl;
            if (m_category != null)
            {
                if (m_category.Font != null)
                {
                    label.Font = m_category.Font;
                }
                label.TextColor = m_category.FontColor;
            }
            // The font chosen so far is taken as a point font. If the pixel conversion fails, the
            // label draws with that point font unchanged.
            label.PointFont = label.Font;
            Font pix;
            if (Utility.ConvertFontUnitPt2Pix(label.Font, out pix))
            {
                label.Font = pix;
            }
            return label;
        }

        /// <summary>
        /// A rectangle in the category's colours, brush and size.
        /// </summary>
        protected override GoObject CreateIcon(ResourceManager res, string iconname)
        {
            // Without a category the rectangle keeps its default size, colours and brush.
            DiagramRectangle rect = new DiagramRectangle();
            if (m_category != null)
            {
                // An empty category size keeps the rectangle's default size rather than giving a
                // zero-sized icon.
                if (!m_category.Size.IsEmpty)
                {
                    rect.Size = m_category.Size;
                }
                rect.FillSimpleGradient(m_category.ForegroundColor, m_category.BackgroundColor, 32);
                rect.PenColor = m_category.BorderColor;
                rect.BrushStyle = m_category.BrushStyle;
            }
            // The icon itself cannot be selected; selection goes to the node as a whole.
            rect.Selectable = false;
            return rect;
        }
        #endregion

        #region copy
        /// <summary>
        /// The copy gets its own Info. Unless the document makes a complete copy, it also loses
        /// its UID (the paste gives it a new one) and records the source in CopyInfo.
        /// </summary>
        public override GoObject CopyObject(GoCopyDictionary env)
        {
            // Returns null when the base copy is not a DiagramNode, and every other step is
            // skipped.
            DiagramNode node = base.CopyObject(env) as DiagramNode;
            if (node == null)
            {
                return null;
            }
            // The copy starts without a menu and builds its own on first use, so it never shares
            // the source's menu, whose Tag points at the source.
            node.m_menu = null;
            if (this.Info != null)
            {
                // The Info is cloned and then re-pointed at the copy. Each Display colour wrapper
                // is rebuilt on the copy's Info with the name of the matching colour property, so
                // an edit through the copy's property grid goes to the copy's Info.
                node.Info = this.Info.Clone() as DiagramNodeInfo;
                node.Info.Node = node;
                node.Info.DisplayTextColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.TextColor));
                node.Info.DisplayBackColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.BackColor));
                node.Info.DisplayForegroundColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.ForegroundColor));
                node.Info.DisplayBorderColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.BorderColor));
            }

            DiagramDoc doc = Document as DiagramDoc;
            // A complete copy keeps the source UID and gets no CopyInfo.
            if (doc != null && doc.CompleteCopy)
            {
                return node;
            }

            // A source with an empty UID gives a copy with no CopyInfo. When the copy already has
            // a CopyInfo, it is kept, so the source recorded first is not replaced.
            if (node.m_uid != Guid.Empty)
            {
                node.m_uid = Guid.Empty;
                if (node.CopyInfo == null)
                {
                    node.CopyInfo = new DiagramNodeCopyInfo(this.UID, this, string.Empty);
                }
            }
            return node;
        }
        #endregion

        #region grid
        private static bool IsGrid(SizeF gridSize)
        {
            // A grid counts only when both sides are positive; a zero or negative cell size turns
            // all rounding off.
            return gridSize.Width > 0 && gridSize.Height > 0;
        }

        /// <summary>
        /// Places the icon at location, snapped to the grid of the view when Snap to Grid is on
        /// (nearest grid point, or the grid corner above-left / below-right); a location off the
        /// sheet is kept as it is.
        /// </summary>
        public bool RelocationOffset(PointF location, GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            PointF pos = location;
            // With Snap to Grid off or no view, the icon goes to the location as given.
            if (db.Sheet.SnapToGrid && view != null)
            {
                // A view with no sheet counts every location as on the sheet.
                bool onSheet = view.Sheet == null || view.Sheet.Bounds.Contains(location);
                SizeF cell = view.GridCellSize;
                if (onSheet && IsGrid(cell))
                {
                    if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
                    {
                        pos = view.FindNearestGridPoint(location);
                    }
                    else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT)
                    {
                        // Rounds down to the cell corner, for example location (37, 52) with 10 by
                        // 10 cells gives (30, 50).
                        pos = new PointF(location.X - location.X % cell.Width, location.Y - location.Y % cell.Height);
                    }
                    else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.BOTTOM_RIGHT)
                    {
                        // Rounds up to the next cell corner: (37, 52) gives (40, 60). A coordinate
                        // already on a grid line still moves a full cell, so (40, 50) gives (50,
                        // 60).
                        pos = new PointF(location.X + cell.Width - location.X % cell.Width, location.Y + cell.Height - location.Y % cell.Height);
                    }
                }
            }
            // The icon is written only when the position differs, so an unchanged position sets
            // nothing.
            if (Icon != null && Icon.Location != pos)
            {
                Icon.Location = pos;
            }
            // Always true in the code shown.
            return true;
        }

        /// <summary>
        /// Rounds the icon size up to whole grid cells when Snap to Grid is on.
        /// </summary>
        public bool ResizeOffset(SizeF gridSize)
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            // Does nothing when snapping is off, the grid is not positive or there is no icon.
            if (db.Sheet.SnapToGrid && IsGrid(gridSize) && Icon != null)
            {
                SizeF size = GetSizeOffset(Icon.Size, gridSize);
                if (size != Icon.Size)
                {
                    Icon.Size = size;
                }
            }
            return true;
        }

        /// <summary>
        /// objSize rounded up to whole grid cells.
        /// </summary>
        public SizeF GetSizeOffset(SizeF objSize, SizeF gridSize)
        {
            if (!IsGrid(gridSize))
            {
                return objSize;
            }
            // Each remainder becomes the amount missing to the next cell, or stays 0 on an exact
            // multiple. Example: size 45 by 23 on a 10 by 10 grid gives w = 5 and h = 7, so the
            // result is 50 by 30; 40 by 30 stays 40 by 30.
            float h = objSize.Height % gridSize.Height;
            float w = objSize.Width % gridSize.Width;
            if (h != 0)
            {
                h = gridSize.Height - h;
            }
            if (w != 0)
            {
                w = gridSize.Width - w;
            }
            // The ceiling also turns a fractional result into a whole number.
            return new SizeF((float)Math.Ceiling(objSize.Width + w), (float)Math.Ceiling(objSize.Height + h));
        }
        #endregion

        #region layout
        /// <summary>
        /// Extra space after port index i of a side (the component's InputSpaces / OutputSpaces
        /// group its channels).
        /// </summary>
        private float GetSpaceAfter(bool left, int i)
        {
            float space = 0;
            if (m_component != null)
            {
                // Every ChannelSpace whose To equals i is added, so two entries for the same index
                // add up. For example, spaces of 4 and 6 both ending at index 2 give 10 after port
                // 2.
                foreach (ChannelSpace cs in (left ? m_component.InputSpaces : m_component.OutputSpaces))
                {
                    if (cs.To == i)
                    {
                        space += cs.Space;
                    }
                }
            }
            return space;
        }

        protected override void LayoutLeftPorts()
        {
            if (Icon == null)
            {
                return;
            }
            // Left ports hang outside the icon's left edge: each port's right edge touches
            // Icon.Position.X.
            PointF p = Icon.Position;
            float y = 5;
            for (int i = 0; i < LeftPortsCount; i++)
            {
                DiagramPort port = GetLeftPort(i) as DiagramPort;
                if (port == null)
                {
                    continue;
                }
                // The first port sits 6 below the icon top. Each following port comes its height
                // plus 1 plus its gap further down, so ports 8 high with no spaces sit at 6, 16,
                // 26.
                y++;
                port.Position = new PointF(p.X - port.Width, p.Y + y);
                port.LayoutLabel();
                y += port.Height + 1 + GetSpaceAfter(true, i);
            }
        }

        protected override void LayoutRightPorts()
        {
            if (Icon == null)
            {
                return;
            }
            // Right ports start at the icon's right edge, so they depend on the icon width and
            // have to be placed again after the width changes.
            PointF p = new PointF(Icon.Right, Icon.Top);
            float y = 5;
            for (int i = 0; i < RightPortsCount; i++)
            {
                DiagramPort port = GetRightPort(i) as DiagramPort;
                if (port == null)
                {
                    continue;
                }
                // Same vertical spacing as the left side, so inputs and outputs with the same
                // index line up when the spaces match.
                y++;
                port.Position = new PointF(p.X, p.Y + y);
                port.LayoutLabel();
                y += port.Height + 1 + GetSpaceAfter(false, i);
            }
        }

        /// <summary>
        /// Empty: the layout never moves or sizes the icon here; the icon is the anchor, and
        /// LayoutChildren sizes it.
        /// </summary>
        protected override void LayoutIcon()
        {
        }

        /// <summary>
        /// Grows the icon to hold its ports (10 a port plus the channel spaces) and their label
        /// texts, keeps it inside the view (and its user block), and rounds it to the grid.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
        {
            // The base layout runs first to place the ports and labels; the icon is then sized
            // from what it placed.
            base.LayoutChildren(childchanged);

            DiagramRectangle rect = Icon as DiagramRectangle;
            if (rect == null)
            {
                return;
            }
            bool leftText = false;
            bool rightText = false;
            float leftW = 0;
            float rightW = 0;
            float leftH = 0;
            float rightH = 0;
            // Hidden ports take no room. Example: three visible left ports with a space of 5 after
            // port 0 give leftH = 35; two right ports give rightH = 20; height is then 45.
            for (int i = 0; i < LeftPortsCount; i++)
            {
                GoGeneralNodePort port = GetLeftPort(i);
                if (port != null && port.Visible)
                {
                    leftH += 10 + GetSpaceAfter(true, i);
                    if (port.Label != null)
                    {
                        leftW = Math.Max(port.Label.Width, leftW);
                        leftText |= port.Label.Text != "";
                    }
                }
            }
            for (int i = 0; i < RightPortsCount; i++)
            {
                GoGeneralNodePort port = GetRightPort(i);
                if (port != null && port.Visible)
                {
                    rightH += 10 + GetSpaceAfter(false, i);
                    if (port.Label != null)
                    {
                        rightW = Math.Max(port.Label.Width, rightW);
                        rightText |= port.Label.Text != "";
                    }
                }
            }
            float height = Math.Max(leftH, rightH) + 10;
            float minWidth;
            // Labels on both sides need both widths plus 10 between them; a side without label
            // text adds nothing. With no label text anywhere the default minimum width is used.
            if (leftText && rightText)
            {
                minWidth = leftW + rightW + 10;
            }
            else if (rightText)
            {
                minWidth = rightW;
            }
            else if (leftText)
            {
                minWidth = leftW;
            }
            else
            {
                minWidth = DiagramRectangle.DEFAULT_MIN_SIZE.Width;
            }
            // The size only grows, never shrinks below the current icon size, while msize is the
            // smallest the user may resize to.
            SizeF size = new SizeF(Math.Max(rect.Width, minWidth), Math.Max(rect.Height, height));
            SizeF msize = new SizeF(minWidth, height);

            // Skipped until an Info exists, which is the case during the first initialisation.
            // Otherwise the minimum is capped at OBJECT_MAX_SIZE, and Utility.AdjustSize gets the
            // location, the view's maximum location, minimum, maximum and the parent to settle the
            // final size.
            if (Info != null)
            {
                SizeF max = DesignerDefVal.OBJECT_MAX_SIZE;
                if (msize.Width > max.Width) { msize.Width = max.Width; }
                if (msize.Height > max.Height) { msize.Height = max.Height; }
                size = Utility.AdjustSize(Point.Truncate(rect.Location), size, DesignerDefVal.VIEW_MAX_LOCATION, msize, max, Parent);
            }
            // Rounds with the grid size given at initialisation, not the view's current cell size.
            if (GlobalDatabaseInstance.instance().Sheet.SnapToGrid)
            {
                size = GetSizeOffset(size, m_gridSize);
                msize = GetSizeOffset(msize, m_gridSize);
            }
            if (rect.Size != size)
            {
                rect.Size = size;
            }
            rect.MinimumSize = msize;
            // The right ports were placed against the old icon width by the base layout, so they
            // are placed again against the new right edge.
            LayoutRightPorts();
        }

        /// <summary>
        /// A move is made through the Info, so it is one undoable "Info Edit" that keeps the node
        /// inside the view and its user block.
        /// </summary>
        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            // Goes through Info.Location so the move becomes an Info edit. The point is truncated,
            // so (12.7, 30.2) becomes (12, 30), and origLoc is not used on this path.
            if (Info != null)
            {
                Info.Location = Point.Truncate(newLoc);
            }
            else
            {
                // A node without an Info moves the standard GoDiagram way.
                base.DoMove(view, origLoc, newLoc);
            }
        }

        /// <summary>
        /// A node inside a user block makes the block fit it again.
        /// </summary>
        public void RefreshSizeParent()
        {
            // Only a direct parent that is a user block in a DiagramDoc is resized, with the
            // document's grid cell size and nearest-point snapping.
            if (Parent is DiagramUserBlockNode && Document is DiagramDoc)
            {
                DiagramUserBlockNode block = Parent as DiagramUserBlockNode;
                DiagramDoc doc = Document as DiagramDoc;
                block.RefreshSize(doc.GridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            }
        }
        #endregion

        #region change / undo
        public void Changed(int subhint, object oldval, object newval)
        {
            // Shorthand that records a change with no integer values and empty rectangles, for
            // edits carried fully by oldval and newval.
            Changed(subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty);
        }

        /// <summary>
        /// Undo / redo of the Info edits (DiagramDocHint subhints): the node takes the old or new
        /// value back and the Info's shown value follows.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // The same handler serves both directions; only the chosen value differs.
            object value = undo ? e.OldValue : e.NewValue;
            DiagramNodeInfo info = Info;
            GoRectangle rect = Icon as GoRectangle;
            // Each case writes the value to the drawn part and then to the Info, so the property
            // grid shows what is drawn. A value of the wrong type leaves that part unchanged.
            switch (e.SubHint)
            {
                case DiagramDocHint.HINT_OBJECT_INFO_LABEL:
                    // A non-string value becomes null through the "as" cast.
                    if (TopLabel != null) { TopLabel.Text = value as string; }
                    if (info != null) { info.Label = value as string; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_FONT:
                    // SetPointFont refuses a null or non-point font, so such a value changes
                    // neither the label nor the Info.
                    SetPointFont(value as Font);
                    if (info != null && value is Font) { info.Font = value as Font; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_TEXT_COLOR:
                    if (TopLabel != null && value is Color) { TopLabel.TextColor = (Color)value; }
                    if (info != null && value is Color) { info.TextColor = (Color)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_BACK_COLOR:
                    if (rect != null && value is Color) { rect.BrushColor = (Color)value; }
                    if (info != null && value is Color) { info.BackColor = (Color)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_FORE_COLOR:
                    if (rect != null && value is Color) { rect.BrushForeColor = (Color)value; }
                    if (info != null && value is Color) { info.ForegroundColor = (Color)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_BORDER_COLOR:
                    if (rect != null && value is Color) { rect.PenColor = (Color)value; }
                    if (info != null && value is Color) { info.BorderColor = (Color)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_BRUSH_STYLE:
                    if (Shape != null && value is GoBrushStyle) { Shape.BrushStyle = (GoBrushStyle)value; }
                    if (info != null && value is GoBrushStyle) { info.BrushStyle = (GoBrushStyle)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_LOCATION:
                    // The location is written only to the icon; the Info is not updated here.
                    if (Icon != null && value is Point) { Icon.Location = (Point)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_SIZE:
                    if (Icon != null && value is Size) { Icon.Size = (Size)value; }
                    if (info != null && value is Size) { info.Size = (Size)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_FROM:
                    if (value is float) { FromEndSegmentLengthStep = (float)value; }
                    if (info != null && value is float) { info.FromEndSegmentLengthStep = (float)value; }
                    return;
                case DiagramDocHint.HINT_OBJECT_INFO_END_SEGMENT_TO:
                    if (value is float) { ToEndSegmentLengthStep = (float)value; }
                    if (info != null && value is float) { info.ToEndSegmentLengthStep = (float)value; }
                    return;
                // Generic modified notices have nothing to restore and are not passed to the base.
                case (int)DiagramDoc.ChangedEventHint.Modified:
                    return;
                case DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMName:
                    // Reads the two-element array recorded by UpdateCptInfo; only the two fields
                    // are restored, without rebuilding the ports.
                    m_category = ((object[])value)[0] as Category;
                    m_component = ((object[])value)[1] as Component;
                    return;
            }
            // Hints not handled above go to the GoDiagram base handling.
            base.ChangeValue(e, undo);
        }
        #endregion

        #region context menu
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DiagramView diagramView = view as DiagramView;
            if (diagramView == null)
            {
                // Views other than DiagramView get the standard GoDiagram menu.
                return base.GetContextMenuStrip(view);
            }
            // The menu is built once and reused. It is built again only after Dispose or after it
            // was disposed elsewhere.
            if (m_menu == null || m_menu.IsDisposed)
            {
                m_menu = new DesignerContextMenu(view);
                // The Tag lets code that receives the menu find this node.
                m_menu.Tag = this;

                AddItem("Open Component Editor", null, EvtOpenEditor);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Cut", Resources.TOOLBAR_CUT, EvtCut);
                AddItem("Copy", Resources.TOOLBAR_COPY, EvtCopy);
                AddItem("Paste", Resources.TOOLBAR_PASTE, EvtPaste);
                AddItem("Paste Parameters", null, EvtPasteParameters);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Duplicate", null, EvtDuplicate);
                AddItem("Delete", null, EvtDelete);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Bring to Front", null, EvtBringToFront);
                AddItem("Send to Back", null, EvtSendToBack);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Unbundle Wires", null, EvtUnbundleWires);
                AddItem("Bundle Wires", null, EvtBundleWires);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Duplicate Port Label - to the right", null, EvtLabelDownPorts);
                AddItem("Duplicate Port Label - to the left", null, EvtLabelUpPorts);
                m_menu.Items.Add(new ToolStripSeparator());
                AddItem("Create User Defined Block", null, EvtCreateUserBlock);
            }
            // Enable states are computed again each time the menu opens, because selection and
            // online state change in between.
            foreach (object item in m_menu.Items)
            {
                ToolStripMenuItem mi = item as ToolStripMenuItem;
                if (mi != null)
                {
                    // The lookup goes by item text, so a text changed in one place must be changed
                    // in IsItemEnabled as well, or the item falls to the default and is always
                    // enabled.
                    mi.Enabled = IsItemEnabled(diagramView, mi.Text);
                }
            }
            return m_menu;
        }

        private void AddItem(string text, Image image, EventHandler handler)
        {
            m_menu.Items.Add(new ToolStripMenuItem(text, image, handler));
        }

        private bool IsItemEnabled(DiagramView view, string text)
        {
            switch (text)
            {
                case "Open Component Editor": return view.JudgementEnableCptEditor();
                case "Cut": return view.JudgementEnableCut();
                case "Copy": return view.JudgementEnableCopy();
                case "Paste": return view.JudgementEnablePaste();
                case "Paste Parameters": return view.JudgementEnablePasteParameter();
                case "Duplicate": return view.JudgementEnableDuplicate();
                case "Delete": return view.JudgementEnableDelete();
                case "Bring to Front": return view.JudgementEnableBringToFront();
                case "Send to Back": return view.JudgementEnableSendToBack();
                case "Unbundle Wires": return view.JudgementEnableUnbundleWires();
                case "Bundle Wires": return view.JudgementEnableBundleWires();
                case "Duplicate Port Label - to the right": return view.JudgementEnableLabelDownPorts(this);
                case "Duplicate Port Label - to the left": return view.JudgementEnableLabelUpPorts(this);
                case "Create User Defined Block": return view.JudgementEnableCreateUserBlock();
                // Texts not listed, including a renamed item, stay enabled.
                default: return true;
            }
        }

        private static DiagramView FindView(object sender)
        {
            // The view comes from the clicked item's menu. Null when the sender is not a menu item
            // or the view is not a DiagramView, and each handler then does nothing.
            return DesignerContextMenu.FindView(sender as ToolStripMenuItem) as DiagramView;
        }

        /// <summary>
        /// Opens the host's editor of this component.
        /// </summary>
        private void EvtOpenEditor(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            // Needs the Info for the component label; without a view or Info nothing is sent.
            if (view == null || Info == null)
            {
                return;
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The "B" format writes the device UID in braces, such as
            // {00000000-0000-0000-0000-000000000000}.
            param.Add("devUID", m_devUid.ToString("B"));
            param.Add("cptName", Name);
            param.Add("cptLabel", Info.Label);
            param.Add("prmAddr", "512/" + m_no);
            param.Add("lockMode", Utility.GetLockModeForSystemEditor(this));
            // The host receives the command name and the parameter dictionary; this node does not
            // wait for a reply.
            ConnecterInterface.set("cmd_CptEditor", param);
        }

        private void EvtCut(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.EditCut(); }
        }

        private void EvtCopy(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.EditCopy(); }
        }

        private void EvtPaste(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view == null) { return; }
            // The node whose menu was opened is handed to the paste before it starts.
            view.PasteInfo.OpenContextObject = this;
            view.EditPaste();
        }

        private void EvtPasteParameters(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.EditSetPaste(); }
        }

        private void EvtDuplicate(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.EditDuplicate(); }
        }

        private void EvtDelete(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.EditDelete(); }
        }

        private void EvtBringToFront(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.BringToFrontObj(); }
        }

        private void EvtSendToBack(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.SendToBackObj(); }
        }

        private void EvtUnbundleWires(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.UnbundleWires(); }
        }

        private void EvtBundleWires(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.BundleWires(); }
        }

        private void EvtCreateUserBlock(object sender, EventArgs e)
        {
            DiagramView view = FindView(sender);
            if (view != null) { view.CreateUserBlockFromSelelctObject(); }
        }

        /// <summary>
        /// Hands the labels of the selected ports (or of all ports of a side) on downstream.
        /// </summary>
        private void EvtLabelDownPorts(object sender, EventArgs e)
        {
            // Down uses the right side and TO_EXPORT; up, below, uses the left side and
            // FROM_EXPORT.
            StartLabelSimulate(sender, false, (ushort)SFSDef.SFS_DIRECTION.TO_EXPORT);
        }

        /// <summary>
        /// Hands the labels of the ports on upstream.
        /// </summary>
        private void EvtLabelUpPorts(object sender, EventArgs e)
        {
            StartLabelSimulate(sender, true, (ushort)SFSDef.SFS_DIRECTION.FROM_EXPORT);
        }

        private void StartLabelSimulate(object sender, bool left, ushort flow)
        {
            DiagramView view = FindView(sender);
            if (view == null)
            {
                return;
            }
            // The sound-flow file is saved and the simulator command set before the ports are
            // checked, so both happen even when no port qualifies and no simulation starts.
            view.DiagramDoc.SaveSoundFlowFile(true);
            view.DiagramDoc.SetSoundFlowCommand(DiagramEnums.SOUND_FLOW_COMMAD.TO_SIMULATOR);
            List<GoObject> ports = new List<GoObject>();
            int count = left ? LeftPortsCount : RightPortsCount;
            for (int i = 0; i < count; i++)
            {
                DiagramPort port = (left ? GetLeftPort(i) : GetRightPort(i)) as DiagramPort;
                // Left ports are checked with the upstream rule and right ports with the
                // downstream rule.
                if (port != null && (left ? CanSfsLblUpPort(port) : CanSfsLblDownPort(port)))
                {
                    ports.Add(port);
                }
            }
            if (ports.Count > 0)
            {
                view.StartSoundFlowSimulate(ports, flow);
            }
        }
        #endregion

        #region IDiagramNode
        public bool IsProtect()
        {
            DiagramUserBlockNode block = Parent as DiagramUserBlockNode;
            // Only a direct parent block is checked; a node with no parent block is never
            // protected.
            return block != null && block.Protect;
        }

        public bool CanCreateUserBlock(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            return !isOnline && !isSetup && !isProtectedSelection;
        }

        public bool CanCut(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // Cut needs both delete and copy to be allowed. Copy ignores setup mode, but delete
            // does not.
            return CanDelete(isOnline, isSetup, isProtectedSelection) && CanCopy(isOnline, isProtectedSelection);
        }

        public bool CanCopy(bool isOnline, bool isProtectedSelection)
        {
            if (isProtectedSelection || isOnline)
            {
                return false;
            }
            return base.CanCopy();
        }

        public bool CanDuplicate(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            return !isOnline && !isSetup && !isProtectedSelection;
        }

        public bool CanDelete(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            return !isOnline && !isSetup && !isProtectedSelection && base.CanDelete();
        }

        public string GetCptIDForSoundFlow(DiagramPort port)
        {
            // The port is not used: every port of the node gets the same id, the UID as a string.
            return Utility.ToString(UID);
        }

        public bool IsMatchForSoundFlow(IGoPort port, string uid, string portNo)
        {
            // The UID is compared as text, so uid has to be in the same form Utility.ToString
            // gives.
            if (port == null || string.IsNullOrEmpty(uid) || Utility.ToString(UID) != uid)
            {
                return false;
            }
            int no;
            // A non-numeric portNo never matches.
            if (!int.TryParse(portNo, out no))
            {
                return false;
            }
            DiagramPort p = port as DiagramPort;
            return p != null && p.No == no;
        }

        public DiagramPort GetPortForSoundFlow(string uid, string no, string chType)
        {
            if (string.IsNullOrEmpty(uid) || Utility.ToString(UID) != uid)
            {
                return null;
            }
            int num;
            SFSDef.SFS_PORT_TYPE type;
            // chType has to parse as a SFS_PORT_TYPE name or number. Any parsed type other than IN
            // picks a right port.
            if (!int.TryParse(no, out num) || !Enum.TryParse(chType, out type))
            {
                return null;
            }
            if (type == SFSDef.SFS_PORT_TYPE.IN)
            {
                // An index outside the side's port range gives null instead of a port.
                return num >= 0 && num < LeftPortsCount ? GetLeftPort(num) as DiagramPort : null;
            }
            return num >= 0 && num < RightPortsCount ? GetRightPort(num) as DiagramPort : null;
        }

        public int GetSfsLblDirection(bool left, int chNo)
        {
            DiagramPort port = (left ? GetLeftPort(chNo) : GetRightPort(chNo)) as DiagramPort;
            if (port != null && port.Channel != null)
            {
                return port.Channel.SfsLblDirection;
            }
            // A port without a channel allows both directions.
            return (int)(SFSDef.SFS_PORT_SHOW_NAME_MODE.DOWN | SFSDef.SFS_PORT_SHOW_NAME_MODE.UP);
        }

        public int GetSfsLblUse(bool left, int chNo)
        {
            DiagramPort port = (left ? GetLeftPort(chNo) : GetRightPort(chNo)) as DiagramPort;
            if (port != null && port.Channel != null)
            {
                return port.Channel.SfsLblUse;
            }
            // A port without a channel gets the plain use flag of its own side.
            return left ? (int)SFSDef.DB_SFS_PORT_USE_FLAG.LEFT_OK : (int)SFSDef.DB_SFS_PORT_USE_FLAG.RIGHT_OK;
        }

        /// <summary>
        /// A port label can go downstream when its channel allows it, the port is not protected
        /// and has a label: an output port through its link, an input port through an output of
        /// this component that takes its name (SfsLblUse Left with this input's number).
        /// </summary>
        public bool CanSfsLblDownPort(DiagramPort selectPort)
        {
            return CanSfsLblPort(selectPort, SFSDef.SFS_PORT_SHOW_NAME_MODE.DOWN, false);
        }

        /// <summary>
        /// The upstream counterpart of CanSfsLblDownPort: an input port through its link, an
        /// output port through an input that takes its name (SfsLblUse Right).
        /// </summary>
        public bool CanSfsLblUpPort(DiagramPort selectPort)
        {
            return CanSfsLblPort(selectPort, SFSDef.SFS_PORT_SHOW_NAME_MODE.UP, true);
        }

        private bool CanSfsLblPort(DiagramPort selectPort, SFSDef.SFS_PORT_SHOW_NAME_MODE mode, bool linkSideLeft)
        {
            if (selectPort == null || selectPort.Channel == null)
            {
                return false;
            }
            // Every bit of mode must be set in the channel's direction. A channel allowing only
            // DOWN fails the UP check.
            if ((selectPort.Channel.SfsLblDirection & (int)mode) != (int)mode)
            {
                return false;
            }
            if (Utility.isProtectedObject(selectPort))
            {
                return false;
            }
            // A label port with an Info and an empty label blocks the port; when no label port is
            // found, the check passes on.
            DiagramPort labelPort = BaseLinkTool.GetPortLabelPorts(selectPort);
            if (labelPort != null && labelPort.Info != null && labelPort.Info.Label == string.Empty)
            {
                return false;
            }
            // A port on the linking side qualifies only when it has at least one link.
            if (selectPort.LeftSide == linkSideLeft)
            {
                return selectPort.LinksCount > 0;
            }
            // Through the component: a port of the other side lending this port's name.
            short use = linkSideLeft ? (short)GlobalDefine.SfsLblUseName.Right : (short)GlobalDefine.SfsLblUseName.Left;
            int count = linkSideLeft ? LeftPortsCount : RightPortsCount;
            for (int i = 0; i < count; i++)
            {
                DiagramPort other = (linkSideLeft ? GetLeftPort(i) : GetRightPort(i)) as DiagramPort;
                if (other != null && other.Channel != null && other.Channel.SfsLblUse == use
                    && other.Channel.SfsLblUseNo == selectPort.Channel.No && !Utility.isProtectedObject(other))
                {
                    return true;
                }
            }
            // No port of the other side takes this port's name.
            return false;
        }

        /// <summary>
        /// Explicit implementation: callers holding an IDiagramNode get the GoDiagram document of
        /// the node.
        /// </summary>
        GoDocument IDiagramNode.Document
        {
            get { return Document; }
        }
        #endregion
    }
}
