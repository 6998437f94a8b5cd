/*
 * Diagram node for a Snake block, built on a GoDiagram general node: a Snake named "SnakeInput"
 * carries its numbered channel ports on the left, and one named "SnakeOutput" carries them on the
 * right. InitializeWidget stores the snake, label text and grid size before the base Initialize,
 * whose icon and label creation run through the CreateIcon and CreateLabel overrides here.
 * LayoutChildren sizes the rectangle from visible ports, label widths and the side image, clamps
 * and grid-snaps it, then re-places the image and right ports. A cached context menu forwards
 * commands to the DiagramView, and the sound-flow methods match ports by UID string and channel
 * number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Memory;
using Designer.Core;
using Designer.EnterCS;

using Designer.Properties;
using Designer.Widget.PropertyGrid;

namespace Designer.UI
{
    // Composite Node: Snake.
    [Serializable]
    public class DiagramSnakeNode : GoGeneralNode, IDiagramNode, IDisposable
    {
        /// <summary>
        /// Key under which InitializeWidget registers the side image with AddChildName;
        /// LayoutChildren looks the image up again through FindChild with the same key, so both
        /// must use this constant.
        /// </summary>
        private const string KEY_IMG = "KEY_IMG";

        /// <summary>
        /// Identity used by GetCptIDForSoundFlow and the sound-flow matching methods in its string
        /// form. CopyObject resets it to Guid.Empty on a copy unless the document is doing a
        /// complete copy.
        /// </summary>
        private Guid m_uid = Guid.Empty;
        public Guid UID { get { return m_uid; } set { m_uid = value; } }

        /// <summary>
        /// Holds the result of Clone on the snake passed to InitializeWidget. Its Name decides the
        /// side: "SnakeInput" uses left ports, "SnakeOutput" uses right ports, and most branches in
        /// this class test for those two exact strings.
        /// </summary>
        private Snake m_snake = null;
        public Snake Snake { get { return m_snake; } set { m_snake = value; } }

        private Guid m_devUid = Guid.Empty;
        public Guid DevUID { get { return m_devUid; } set { m_devUid = value; } }

        /// <summary>
        /// Set by InitializeWidget to the channel count followed by "Ch", so a count of 8 gives
        /// "8Ch". UpdateCptInfo changes the port count but doesn't rewrite this value.
        /// </summary>
        private string m_type = "";
        public string Type { get { return m_type; } set { m_type = value; } }

        /// <summary>
        /// Direct cast, so a UserObject of another type throws here, while a null UserObject yields
        /// null. IDiagramNodeInfo below uses "as" and gives null for any other type instead.
        /// </summary>
        public DiagramSnakeNodeInfo Info { get { return (DiagramSnakeNodeInfo)UserObject; } set { UserObject = value; } }
        public IDiagramNodeInfo IDiagramNodeInfo { get { return UserObject as IDiagramNodeInfo; } }

        /// <summary>
        /// Filled by CopyObject with the UID of the node that was copied, and only when the copy
        /// had a non-empty UID and no CopyInfo yet.
        /// </summary>
        private DiagramSnakeNodeCopyInfo m_copyInfo = null;
        public DiagramSnakeNodeCopyInfo CopyInfo { get { return m_copyInfo; } set { m_copyInfo = value; } }

        /// <summary>
        /// The node's location is the rectangle icon's top-left corner, not the corner of the full
        /// bounds. Those bounds also include the ports sticking out to the left and the label.
        /// </summary>
        public override PointF Location { get { return Icon.Location; } set { Icon.Location = value; } }

        /// <summary>
        /// Counts only the ports on the snake's active side: left ports for "SnakeInput", right
        /// ports for "SnakeOutput". A null snake or any other name gives 0.
        /// </summary>
        public int ChannelCount
        {
            get
            {
                // Guards the Name checks below, since a node may be built with a null snake and
                // then has no ports or image.
                if (Snake == null)
                    return 0;

                if (Snake.Name == "SnakeInput")
                {
                    return this.LeftPortsCount;
                }
                else if (Snake.Name == "SnakeOutput")
                {
                    return this.RightPortsCount;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// m_defLbl is the text CreateLabel gives the top label. m_gridSize is the cell size
        /// LayoutChildren snaps to. Both must be assigned before the base Initialize runs.
        /// </summary>
        private string m_defLbl = string.Empty;
        private SizeF m_gridSize = SizeF.Empty;

        /// <summary>
        /// Info is attached only after InitializeWidget has returned. Any layout that happens
        /// during initialization sees a null Info, so LayoutChildren skips its clamp and reposition
        /// step then.
        /// </summary>
        public DiagramSnakeNode(Guid uid, Snake snake, int channelCount, Guid devuid, string name, SizeF gridSize)
        {
            // With load left false, this call also creates channelCount ports on the snake's side.
            InitializeWidget(uid, snake, channelCount, devuid, name, gridSize);

            UserObject = new DiagramSnakeNodeInfo(this);
        }

        /// <summary>
        /// Returns the result of ResizeOffset, or true when the icon is not a DiagramRectangle.
        /// When load is true, the channel loop is skipped and this call adds no ports.
        /// </summary>
        public bool InitializeWidget(Guid uid, Snake snake, int channelCount, Guid devuid, string name, SizeF gridSize, bool load = false)
        {
            bool bRet = true;


            // These fields are assigned before Initialize because the CreateIcon and CreateLabel
            // overrides read m_snake and m_defLbl. At that point m_snake is still the passed
            // snake, so the icon colours and label font come from it, not from the clone made
            // below.
            m_uid = uid;
            m_snake = snake;
            m_gridSize = gridSize;
            m_defLbl = name;

            // Builds the base icon and labels through the overrides in this class. Empty strings
            // and zero sizes are passed because those overrides set the real shape and text.
            Initialize(null, "", "", "", 0, 0);


            if (m_snake != null)
            {
                m_snake = snake.Clone<Snake>(null);

                // Recorded whenever a snake is present, even if its Name matches neither side and
                // no ports get added.
                this.Type = channelCount.ToString() + "Ch";

                if (!load)
                {
                    // set channel.
                    for (int index = 0; index < channelCount; index++)
                    {
                        // Port names are 1-based while the Channel index and order argument are
                        // 0-based. For example, index 0 becomes port "1" and index 7 becomes port
                        // "8".
                        string name1 = (index + 1).ToString();
                        if (m_snake.Name == "SnakeInput")
                        {
                            // Input channels become left ports with the INPUT port type.
                            Channel chInfo = new Channel(null, index, name1, true, (int)ENUM_SFS_EFFECTENABLE.EXTEND, (int)ENUM_SFS_PORT_TYPE.INPUT, index);
                            DiagramPort pIN = new DiagramPort(chInfo);
                            AddLeftPort(pIN);
                        }
                        else if (m_snake.Name == "SnakeOutput")
                        {
                            // Output channels become right ports with the OUTPUT port type.
                            Channel chInfo = new Channel(null, index, name1, true, (int)ENUM_SFS_EFFECTENABLE.EXTEND, (int)ENUM_SFS_PORT_TYPE.OUTPUT, index);
                            DiagramPort pIN = new DiagramPort(chInfo);
                            AddRightPort(pIN);
                        }
                    }
                }

                // set length.
                this.FromEndSegmentLengthStep = m_snake.FromEndSegmentLengthStep;
                this.ToEndSegmentLengthStep = m_snake.ToEndSegmentLengthStep;

                // set image.
                DiagramImage pImage = new DiagramImage((m_snake.Name == "SnakeInput") ? Designer.Properties.Resources.TREE_TRANSMITTER : Designer.Properties.Resources.TREE_RECEIVER);
                this.Add(pImage);

                // Registered by name so LayoutChildren can find the image again and position it
                // inside the rectangle.
                this.AddChildName(KEY_IMG, pImage);
            }

            // avoid the ports being arranged to the top-left corner
            this.FromEndSegmentLengthStep = 0;
            this.ToEndSegmentLengthStep = 0;

            // Port labels are drawn inside the rectangle on both sides. LayoutChildren adds their
            // widths to the rectangle's width for that reason.
            this.LeftPortLabelsInside = true;
            this.RightPortLabelsInside = true;


            // adjust origin.
            DiagramRectangle shape = Icon as DiagramRectangle;
            // Only a DiagramRectangle icon gets snapped and a minimum size. CreateIcon in this
            // class returns that type.
            if (shape != null)
            {
                bRet = this.ResizeOffset(gridSize);

                // The minimum height is the icon height rounded up to the grid, while the minimum
                // width is pinned to 10. For example, a 45-high icon on a 10×10 grid gives a
                // minimum of 10×50.
                SizeF sz = GetSizeOffset(Icon.Size, gridSize);

                sz.Width = 10;
                shape.MinimumSize = sz;
            }

            return bRet;
        }

        /// <summary>
        /// Only the cached context menu is released. The field is cleared so a later
        /// GetContextMenuStrip call builds a new menu.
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
        /// Expects a font measured in points. It stores that font as PointFont and a pixel-unit
        /// conversion as Font on the top label. It returns false, leaving the label unchanged, for
        /// a null font, a non-point unit, a top label that isn't a DiagramTextBase, or a failed
        /// conversion.
        /// </summary>
        public bool SetPointFont(Font font)
        {
            bool retval = true;
            if (font == null)
            {
                retval = false;
            }
            else if (font.Unit != GraphicsUnit.Point)
            {
                retval = false;
            }

            if (retval)
            {
                DiagramTextBase pText = this.TopLabel as DiagramTextBase;
                if (pText != null)
                {
                    Font ptFont;
                    if (Utility.ConvertFontUnitPt2Pix(font, out ptFont))
                    {
                        pText.PointFont = font;
                        pText.Font = ptFont;
                    }
                    else
                    {
                        retval = false;
                    }
                }
                else
                {
                    retval = false;
                }
            }

            return retval;
        }

        /// <summary>
        /// The out font is null on every false path. It returns false when the top label isn't a
        /// DiagramTextBase or has no PointFont stored, for example when SetPointFont or CreateLabel
        /// never set one.
        /// </summary>
        public bool GetPointFont(out Font font)
        {
            bool retval = true;

            font = null;

            if (!(this.TopLabel is DiagramTextBase))
            {
                retval = false;   
            }
            else
            {
                DiagramTextBase pText = this.TopLabel as DiagramTextBase;
                if (pText != null)
                {
                    font = pText.PointFont;
                    if (font == null)
                    {
                        retval = false;
                    }
                }
                else
                {
                    retval = false;
                }
            }
            
            return retval;
        }

        /// <summary>
        /// Channel numbers map straight to port indexes for this node, so the number passed in is
        /// returned unchanged.
        /// </summary>
        public int GetChannelIndex(int no)
        {
            return no;
        }

        /// <summary>
        /// Resizes the active side to ChCount ports, then relabels the node and re-lays it out. It
        /// always returns true. Ports are only removed from, or appended at, the end, so existing
        /// ports keep their indexes and channels.
        /// </summary>
        public bool UpdateCptInfo(string name, int ChCount)
        {
            bool bRet = true;

            // adjust port count and id.
            if (this.Snake.Name == "SnakeInput")
            {
                if (this.LeftPortsCount > ChCount)
                {
                    // Trims from the highest index down. For example, 8 ports with ChCount 4
                    // removes indexes 7, 6, 5 and 4 in that order.
                    while (this.LeftPortsCount > ChCount)
                    {
                        this.RemoveLeftPort(this.LeftPortsCount - 1);
                    }
                }
                else if (this.LeftPortsCount < ChCount)
                {
                    // New ports continue the numbering from the current count. Growing from 4 to 6
                    // adds ports named "5" and "6" with indexes 4 and 5.
                    for (int index = this.LeftPortsCount; index < ChCount; index++)
                    {
                        string name1 = (index + 1).ToString();
                        Channel ch = new Channel(null, index, name1, true, (int)ENUM_SFS_EFFECTENABLE.EXTEND, (int)ENUM_SFS_PORT_TYPE.INPUT, index);
                        this.AddLeftPort(new DiagramPort(ch));
                    }
                }
            }
            else if (this.Snake.Name == "SnakeOutput")
            {
                if (this.RightPortsCount > ChCount)
                {
                    while (this.RightPortsCount > ChCount)
                    {
                        this.RemoveRightPort(this.RightPortsCount - 1);
                    }
                }
                else if (this.RightPortsCount < ChCount)
                {
                    for (int index = this.RightPortsCount; index < ChCount; index++)
                    {
                        string name1 = (index + 1).ToString();
                        Channel ch = new Channel(null, index, name1, true, (int)ENUM_SFS_EFFECTENABLE.EXTEND, (int)ENUM_SFS_PORT_TYPE.OUTPUT, index);
                        this.AddRightPort(new DiagramPort(ch));
                    }
                }
            }

            // cpt name.
            this.Info.SetLabel(name);

            // adjust size.
            this.LayoutChildren(this.Icon);

            // send event.
            Changed((int)DiagramDoc.ChangedEventHint.Modified, this.Info.Size, this.Icon.Size.ToSize());

            this.Info.Size = this.Icon.Size.ToSize();

            return bRet;
        }

        /// <summary>
        /// Builds only the top label. For any other label request it returns null, so the node gets
        /// no bottom label.
        /// </summary>
        protected override GoText CreateLabel(bool top, string text)
        {
            DiagramDoubleCheckText label = null;

            if (top)
            {
                // Defaults are white text at the snake default size, editable but not selectable
                // on its own. The text is m_defLbl, which must already be set.
                label = new DiagramDoubleCheckText();
                label.TextColor = Color.White;
                label.FontSize = DiagramDefine.SNAKE_FONT_SIZE_DEF;
                label.Editable = true;
                label.Selectable = false;
                label.Text = m_defLbl;

                if (m_snake != null)
                {
                    // A snake's font and colour replace the defaults set above.
                    label.Font = m_snake.Font;
                    label.TextColor = m_snake.FontColor;
                }

                // The point-unit font is kept in PointFont. Font is then switched to the pixel
                // conversion, or stays the point font if the conversion fails, the same pairing
                // SetPointFont keeps.
                label.PointFont = label.Font;

                Font ptFont;
                if (Utility.ConvertFontUnitPt2Pix(label.Font, out ptFont))
                {
                    label.Font = ptFont;
                }
                
            }

            return label;
        }
        
        /// <summary>
        /// The rectangle starts at the default snake width and keeps its current height. With a
        /// snake, it takes a two-colour gradient, border colour and brush style from it. Without
        /// one, it keeps the rectangle's defaults.
        /// </summary>
        protected override GoObject CreateIcon(System.Resources.ResourceManager res, string iconname)
        {
            DiagramRectangle shape = new DiagramRectangle();

            if (m_snake != null)
            {
                shape.Size = new SizeF(DiagramDefine.SNAKE_WIDTH_DEF, shape.Size.Height);
                shape.FillSimpleGradient(m_snake.ForegroundColor, m_snake.BackgroundColor);
                shape.PenColor = m_snake.BorderColor;
                shape.BrushStyle = m_snake.BrushStyle;
            }

            // The rectangle is not selectable apart from the node it belongs to.
            shape.Selectable = false;

            return shape;
        }

        /// <summary>
        /// The base copy shares the source's Info object, so a cloned Info is bound to the new
        /// node. The colour wrappers are also rebuilt so they refer to the new Info rather than the
        /// source's.
        /// </summary>
        public override GoObject CopyObject(GoCopyDictionary env)
        {
            DiagramSnakeNode node = base.CopyObject(env) as DiagramSnakeNode;

            node.Info = Info.Clone() as DiagramSnakeNodeInfo;
            node.Info.Node = node;

            // Each wrapper is bound to the copy's Info and named after the Info property its
            // lambda selects.
            node.Info.DisplayTextColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.TextColor));
            node.Info.DisplayBackColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.BackColor));
            node.Info.DisplayForegroundColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.ForegroundColor));
            node.Info.DisplayBorderColor = new PropertyColor(node.Info, Utility.GetPropName<Color>(() => node.Info.BorderColor));

            if (Document is DiagramDoc)
            {
                DiagramDoc doc = Document as DiagramDoc;
                // A complete copy keeps UID, menu and CopyInfo exactly as in the source.
                if (doc.CompleteCopy)
                    return node;
            }

            // For any other copy with an identity, the UID is cleared. The source UID is kept in
            // CopyInfo unless the copy already carries one.
            if (node.m_uid != Guid.Empty)
            {
                node.m_uid = Guid.Empty;
                // The cached menu's Tag and handlers belong to the source node, so the copy drops
                // it. It builds its own menu on its first GetContextMenuStrip call.
                node.m_menu = null; // for different menu.
                if (node.CopyInfo == null)
                {
                    node.CopyInfo = new DiagramSnakeNodeCopyInfo(this.UID);
                }
            }


            return node;
        }

        /// <summary>
        /// Moves the icon to a grid-aligned point when the sheet snaps to grid, and otherwise to
        /// location unchanged. A location outside the view's sheet bounds is used as is, without
        /// snapping. It always returns true.
        /// </summary>
        public bool RelocationOffset(PointF location, GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
        {
            bool bRet = true;

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            PointF pt = PointF.Empty;
            if (gdb.Sheet.SnapToGrid)
            {
                // adjust origin.
                if (view != null)
                {
                    bool bOffset = true;
                    // if out of sheet range, align to sheet range.
                    if (view.Sheet != null)
                    {
                        if (!view.Sheet.Bounds.Contains(location))
                        {
                            pt = location;
                            bOffset = false;
                        }
                    }
                    if (bOffset)
                    {

                        if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR)
                        {
                            // NEAR defers to the view's own nearest-grid-point rule.
                            pt = view.FindNearestGridPoint(location);
                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT)
                        {
                            // X
                            float fX_ofs = (location.X % view.GridCellSize.Height);
                            // TOP_LEFT rounds down to the cell corner. With 10×10 cells, location
                            // (23, 47) becomes (20, 40).
                            float fY_ofs = (location.Y % view.GridCellSize.Width);

                            float fX = location.X - fX_ofs; // loc + (height - ofsX).
                            float fY = location.Y - fY_ofs; // loc + (width - ofsY).

                            pt = new PointF(fX, fY);
                        }
                        else if (type == DiagramDefine.RELOCATION_OFFSET_TYPE.BOTTOM_RIGHT)
                        {
                            // X
                            float fX_ofs = view.GridCellSize.Height - (location.X % view.GridCellSize.Height);
                            // BOTTOM_RIGHT moves to the next cell boundary. With 10×10 cells,
                            // location (23, 47) becomes (30, 50).
                            float fY_ofs = view.GridCellSize.Width - (location.Y % view.GridCellSize.Width);

                            float fX = location.X + fX_ofs; // loc + (height - ofsX).
                            float fY = location.Y + fY_ofs; // loc + (width - ofsY).

                            pt = new PointF(fX, fY);
                        }
                    }


                }
            }
            else
            {
                pt = location;
            }

            if (Icon.Location.X != pt.X || Icon.Location.Y != pt.Y)
            {
                // The location is written only when it differs, so no assignment happens when
                // nothing moves.
                Icon.Location = pt;
            }

            return bRet;
        }


        /// <summary>
        /// Rounds the icon size up to grid multiples, and only while the sheet snaps to grid. It
        /// always returns true.
        /// </summary>
        public bool ResizeOffset(SizeF gridSize)
        {
            bool bRet = true;

            GlobalDatabase gdb = GlobalDatabaseInstance.instance();

            if (gdb.Sheet.SnapToGrid)
            {
                SizeF sz = GetSizeOffset(Icon.Size, gridSize);

                if (Icon.Size.Width != sz.Width || Icon.Size.Height != sz.Height)
                {
                    Icon.Size = sz;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Rounds each dimension up to the next multiple of the matching grid dimension, and exact
        /// multiples stay unchanged. For example, object (95, 43) on grid (10, 10) gives width
        /// 95+5=100 and height 43+7=50. A zero grid dimension makes the float remainder NaN, and
        /// that NaN carries into the result.
        /// </summary>
        public SizeF GetSizeOffset(SizeF objSize, SizeF gridSize)
        {
            // X
            float fOfsX = objSize.Height % gridSize.Height;
            float fOfsY = objSize.Width % gridSize.Width;

            if (fOfsX != 0)
            {
                fOfsX = (gridSize.Height - fOfsX);
            }
            if (fOfsY != 0)
            {
                fOfsY = (gridSize.Width - fOfsY);
            }

            float fH = objSize.Height + fOfsX; // height + (height - ofsX).
            float fW = objSize.Width + fOfsY; // width + (width - ofsY).

            // The ceiling removes any fraction left over when the grid itself has a fractional
            // size.
            SizeF size = new SizeF((float)Math.Ceiling(fW), (float)Math.Ceiling(fH));

            return size;
        }


        /// <summary>
        /// Arrange the left side ports in a single vertical column by changing their GoObject.Position.
        /// </summary>
        protected override void LayoutLeftPorts()
        {
            // Left ports hang outside the rectangle, because each is shifted left by its own width
            // from the rectangle's left edge.
            PointF inner = this.Icon.Position;

            float y = DiagramDefine.SNAKE_MARGIN_EDGE_HEIGHT;

            for (int i = 0; i < this.LeftPortsCount; i++)
            {
                DiagramPort pin = this.GetLeftPort(i) as DiagramPort;

                y += 1;    // top

                float topLabelH = 0;

                y += topLabelH;

                // Each port takes 1 + its height + 1 of vertical space, starting at the edge
                // margin. With margin M and 8-high ports, the first port sits at M+1 below the top
                // and the second at M+11.
                pin.Position = new PointF(inner.X - pin.Width, inner.Y + y);
                pin.LayoutLabel();

                y += pin.Height;

                y += 1; // bottom.
            }
        }

        /// <summary>
        /// Arrange the right side ports in a single vertical column by changing their GoObject.Position.
        /// </summary>
        protected override void LayoutRightPorts()
        {
            // Right ports start at the rectangle's right edge, so they move whenever its width
            // changes.
            PointF inner = new PointF(this.Icon.Right - 0, this.Icon.Top);

            float y = DiagramDefine.SNAKE_MARGIN_EDGE_HEIGHT;

            for (int i = 0; i < this.RightPortsCount; i++)
            {
                DiagramPort pout = this.GetRightPort(i) as DiagramPort;

                y += 1;    // top

                float topLabelH = 0;
                y += topLabelH;

                // Uses the same vertical stacking as LayoutLeftPorts, so left and right ports with
                // the same index line up when their heights match.
                pout.Position = new PointF(inner.X, inner.Y + y);
                pout.LayoutLabel();

                y += pout.Height;

                y += 1; // bottom.
            }
        }

        /// <summary>
        /// Arrange the primary icon by changing its GoObject.Position.
        /// </summary>
        protected override void LayoutIcon()
        {
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            // The base lays out ports and labels first. The rectangle size computed below then
            // depends on those port labels' widths.
            base.LayoutChildren(childchanged);

            DiagramRectangle shape = Icon as DiagramRectangle;
            if (shape != null)
            {
                // The loops below count 10 units per visible port on each side and record the
                // widest label and whether any label has text. Hidden ports add neither height nor
                // width.
                bool hastexti = false;
                bool hastexto = false;

                float texti = 0;
                float textw = 0;
                int c = this.LeftPortsCount;
                float maxi = 0;
                for (int i = 0; i < c; i++)
                {
                    GoGeneralNodePort p = this.GetLeftPort(i);
                    if (p != null && p.Visible)
                    {
                        maxi += 10;
                        if (p.Label != null)
                        {
                            texti = Math.Max(p.Label.Width, texti);
                            if (p.Label.Text != "")
                            {
                                hastexti = true;
                            }
                        }
                    }
                }

                c = this.RightPortsCount;
                float maxo = 0;
                for (int i = 0; i < c; i++)
                {
                    GoGeneralNodePort p = this.GetRightPort(i);
                    if (p != null && p.Visible)
                    {
                        maxo += 10;
                        if (p.Label != null)
                        {
                            textw = Math.Max(p.Label.Width, textw);
                            if (p.Label.Text != "")
                            {
                                hastexto = true;
                            }
                        }
                    }
                }

                // The height needed is the taller side plus 10. For example, 4 visible left ports
                // and 2 right ports give max(40, 20) + 10 = 50.
                float max = Math.Max(maxi, maxo);

                max += 10;

                float maxw = 0;
                float maxwtext = 0;

                DiagramImage img = this.FindChild(KEY_IMG) as DiagramImage;
                Rectangle random;
                if (img != null)
                {
                    // The image's bounds, truncated and inflated by 1 on every side, give its
                    // width plus 2. A 16-wide image contributes 18.
                    random = Rectangle.Truncate(img.Bounds);
                    random.Inflate(1, 1);

                    maxw = random.Width;
                    maxwtext = random.Width;
                }

                // Label widths add to the image width: both sides plus 10 when both have text, or
                // the one side that has text. The rectangle never shrinks below its current width.
                // For example, an 18-wide image with a 20-wide input label and a 30-wide output
                // label needs 78.
                if (hastexti && hastexto)
                {
                    maxw = Math.Max(shape.Width, maxw + texti + textw + 10);
                    maxwtext = maxwtext + texti + textw + 10;
                }
                else if (!hastexti && hastexto)
                {
                    maxw = Math.Max(shape.Width, maxw + textw - 0);
                    maxwtext = maxwtext + textw - 0;
                }
                else if (hastexti && !hastexto)
                {
                    maxw = Math.Max(shape.Width, maxw + texti - 0);
                    maxwtext = maxwtext + texti - 0;
                }
                else
                {
                    // Without any label text, the minimum width falls back to the rectangle's
                    // default minimum if that is wider than the image.
                    maxw = Math.Max(shape.Width, maxw);
                    maxwtext = Math.Max(DiagramRectangle.DEFAULT_MIN_SIZE.Width, maxwtext);
                }

                // The current height is kept when it is larger than the port requirement, so a
                // user-enlarged rectangle doesn't shrink here.
                float width = Math.Max(shape.Height, max); // Height: ports align to right every time.

                SizeF size = new SizeF(maxw, width);
                SizeF mSize = new SizeF(maxwtext, max);

                // The clamp and reposition step needs Info, which is null during construction. The
                // minimum size is capped at the view maximum before AdjustSize, and the adjusted
                // location is written back to Info as whole numbers.
                if (Info != null)
                {
                    SizeF maxSize = new SizeF(DiagramDefine.VIEW_MAX_WIDTH, DiagramDefine.VIEW_MAX_HEIGHT);

                    if (mSize.Width > maxSize.Width)
                        mSize.Width = maxSize.Width;
                    if (mSize.Height > maxSize.Height)
                        mSize.Height = maxSize.Height;

                    size = Utility.AdjustSize(
                        Point.Truncate(shape.Location), 
                        size, 
                        DesignerDefVal.VIEW_MAX_LOCATION, 
                        mSize, 
                        maxSize, 
                        Parent);

                    PointF loc = Utility.AdjustPosition(
                        Info.Location, 
                        size, 
                        DesignerDefVal.VIEW_MIN_LOCATION, 
                        DesignerDefVal.VIEW_MAX_LOCATION, 
                        Parent);
                    Info.Location = Point.Truncate(loc);
                }
                // Snapping uses the grid size stored at initialization, not the view's current
                // grid.
                if (GlobalDatabaseInstance.instance().Sheet.SnapToGrid)
                {
                    size = GetSizeOffset(size, m_gridSize);
                    mSize = GetSizeOffset(mSize, m_gridSize);
                }
                shape.Size = size;
                shape.MinimumSize = mSize;

                // The image goes 3 units inside the rectangle's top, at the right for input snakes
                // and the left for others. When the rectangle is less than 6 wider than the image,
                // it is centred instead, with a half-unit shift for input snakes.
                if (img != null && m_snake != null)
                {
                    if (m_snake.Name == "SnakeInput")
                    {
                        float x = 0;
                        if (shape.Width - img.Width < 6)
                        {
                            x = (shape.Right - img.Width) - ((shape.Width - img.Width) / 2) + 0.5f;
                        }
                        else
                        {
                            x = (shape.Right - img.Width) - 3;
                        }

                        float y = shape.Top + 3;

                        img.Location = new PointF(x, y);
                    }
                    else
                    {
                        float x = 0;
                        if (shape.Width - img.Width < 6)
                        {
                            x = shape.Left + (shape.Width - img.Width) / 2;
                        }
                        else
                        {
                            x = shape.Left + 3;
                        }
                        
                        float y = shape.Top + 3;

                        img.Location = new PointF(x, y);
                    }
                }

                // Resizing changed the rectangle's right edge, which the right ports are placed
                // against. They are laid out again here, while left ports depend only on the
                // unchanged left edge.
                this.LayoutRightPorts();
            }
        }

        public override void DoMove(GoView view, PointF origLoc, PointF newLoc)
        {
            // A drag writes only newLoc, truncated to whole pixels, into Info.Location. This
            // override doesn't reposition any child itself.
            Info.Location = Point.Truncate(newLoc);
        }

        // 20141211 skip undo mng
        public bool SetPortsEnableUndoSkip(bool direction, Dictionary<int, bool> enables)
        {
            // direction true selects left ports and false right ports, and keys are port indexes.
            // Keys with no matching DiagramPort are skipped. Each enable change is made while the
            // port skips the undo manager, so it isn't recorded for undo. It always returns true.
            bool bRet = true;

            foreach (KeyValuePair<int, bool> dic in enables)
            {
                DiagramPort pPort = (direction ? GetLeftPort(dic.Key) : GetRightPort(dic.Key)) as DiagramPort;
                if (pPort != null)
                {
                    pPort.SkipsUndoManager = true;

                    pPort.SetEnable(dic.Value);

                    pPort.SkipsUndoManager = false;
                }
            }

            return bRet;
        }

        // 20141211 skip undo mng
        public bool SetLabelUndoSkip(string label)
        {
            bool bRet = true;

            // Undo skipping is switched on only around the text change, so later edits to the
            // label are recorded again. It always returns true.
            this.Label.SkipsUndoManager = true;

            this.Label.Text = label;

            this.Label.SkipsUndoManager = false;

            return bRet;
        }

        /// <summary>
        /// Rebuilds Info and every port's Info from the node's current state, dropping the previous
        /// info objects. Every entry in Ports is taken as a DiagramPort. It always returns true.
        /// </summary>
        public bool UpdateInfo()
        {
            bool bRet = true;

            DiagramSnakeNodeInfo pSnkInfo = new DiagramSnakeNodeInfo(this);
            pSnkInfo.Node = this;
            this.Info = pSnkInfo;

            foreach (DiagramPort pPort in this.Ports)
            {
                DiagramPortInfo pPortInfo = new DiagramPortInfo(pPort);
                pPortInfo.Port = pPort;
                pPort.Info = pPortInfo;
            }

            return bRet;
        }


        /// <summary>
        /// One menu per node, built lazily by GetContextMenuStrip. Dispose releases it, and
        /// CopyObject clears it in copies so they never share the source's menu.
        /// </summary>
        DesignerContextMenu m_menu = null;
        
        /// <summary>
        /// The first call builds the menu and sets each item's Enabled from the view's checks.
        /// Later calls keep the items and only refresh Enabled by matching each item's text, so any
        /// change to an item's text has to be made in both branches.
        /// </summary>
        public override ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DiagramView pDiagramView = view as DiagramView;

            if (m_menu == null || m_menu.IsDisposed)
            {
                m_menu = new DesignerContextMenu(view);
                // Tag links the menu to this node. The handlers resolve the view through
                // DesignerContextMenu.FindView on the clicked item.
                m_menu.Tag = this;

                ToolStripMenuItem miFindPair = new ToolStripMenuItem("Find Pair", null, FindPair);
                miFindPair.ShortcutKeyDisplayString = "Ctrl+F";
                m_menu.Items.Add(miFindPair);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem miCut = new ToolStripMenuItem("Cut", Resources.TOOLBAR_CUT, Cut);
                miCut.Enabled = pDiagramView.JudgementEnableCut();
                m_menu.Items.Add(miCut);
                ToolStripMenuItem miCopy = new ToolStripMenuItem("Copy", Resources.TOOLBAR_COPY, Copy);
                miCopy.Enabled = pDiagramView.JudgementEnableCopy();
                m_menu.Items.Add(miCopy);
                ToolStripMenuItem miPaste = new ToolStripMenuItem("Paste", Resources.TOOLBAR_PASTE, Paste);
                miPaste.Enabled = pDiagramView.JudgementEnablePaste();
                m_menu.Items.Add(miPaste);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem miDuplicate = new ToolStripMenuItem("Duplicate", null, Duplicate);
                miDuplicate.Enabled = pDiagramView.JudgementEnableDuplicate();
                m_menu.Items.Add(miDuplicate);
                ToolStripMenuItem miDelete = new ToolStripMenuItem("Delete", null, Delete);
                miDelete.Enabled = pDiagramView.JudgementEnableDelete();
                m_menu.Items.Add(miDelete);
                m_menu.Items.Add(new ToolStripSeparator());

                // 20140925 support bring to front or send to back.
                ToolStripMenuItem miToFront = new ToolStripMenuItem("Bring to Front", null, EvtBringToFrontObj);
                miToFront.Enabled = pDiagramView.JudgementEnableBringToFront();
                m_menu.Items.Add(miToFront);
                ToolStripMenuItem miToBack = new ToolStripMenuItem("Send to Back", null, EvtSendToBackObj);
                miToBack.Enabled = pDiagramView.JudgementEnableSendToBack();
                m_menu.Items.Add(miToBack);
                m_menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem miUnbundleWires = new ToolStripMenuItem("Unbundle Wires", null, UnbundleWires);
                miUnbundleWires.Enabled = pDiagramView.JudgementEnableUnbundleWires();
                m_menu.Items.Add(miUnbundleWires);
                ToolStripMenuItem miBundleWires = new ToolStripMenuItem("Bundle Wires", null, BundleWires);
                miBundleWires.Enabled = pDiagramView.JudgementEnableBundleWires();
                m_menu.Items.Add(miBundleWires);
                m_menu.Items.Add(new ToolStripSeparator());
                
                // The "to the right" item runs LabelDownPorts and the "to the left" item runs
                // LabelUpPorts. Both are enabled by checks that take this node.
                ToolStripMenuItem miLabelDownPorts = new ToolStripMenuItem("Duplicate Port Label - to the right", null, LabelDownPorts);
                miLabelDownPorts.Enabled = pDiagramView.JudgementEnableLabelDownPorts(this);
                m_menu.Items.Add(miLabelDownPorts);
                ToolStripMenuItem miLabelUpPorts = new ToolStripMenuItem("Duplicate Port Label - to the left", null, LabelUpPorts);
                miLabelUpPorts.Enabled = pDiagramView.JudgementEnableLabelUpPorts(this);
                m_menu.Items.Add(miLabelUpPorts);
                m_menu.Items.Add(new ToolStripSeparator());

                // create user defined block.
                ToolStripMenuItem miCreateUserBlock = new ToolStripMenuItem("Create User Defined Block", null, CreateUserBlock);
                miCreateUserBlock.Enabled = pDiagramView.JudgementEnableCreateUserBlock();
                m_menu.Items.Add(miCreateUserBlock);
            }
            else
            {
                foreach (object item in m_menu.Items)
                {
                    if (item is ToolStripMenuItem)
                    {
                        ToolStripMenuItem mi = item as ToolStripMenuItem;

                        switch (mi.Text)
                        {
                            // Find Pair stays enabled in every state, so it has nothing to
                            // refresh.
                            case "Find Pair":
                                break;
                            case "Cut":
                                mi.Enabled = pDiagramView.JudgementEnableCut();
                                break;
                            case "Copy":
                                mi.Enabled = pDiagramView.JudgementEnableCopy();
                                break;
                            case "Paste":
                                mi.Enabled = pDiagramView.JudgementEnablePaste();
                                break;
                            case "Duplicate":
                                mi.Enabled = pDiagramView.JudgementEnableDuplicate();
                                break;
                            case "Delete":
                                mi.Enabled = pDiagramView.JudgementEnableDelete();
                                break;
                            case "Bring to Front":
                                mi.Enabled = pDiagramView.JudgementEnableBringToFront();
                                break;
                            case "Send to Back":
                                mi.Enabled = pDiagramView.JudgementEnableSendToBack();
                                break;
                            case "Unbundle Wires":
                                mi.Enabled = pDiagramView.JudgementEnableUnbundleWires();
                                break;
                            case "Bundle Wires":
                                mi.Enabled = pDiagramView.JudgementEnableBundleWires();
                                break;
                            case "Duplicate Port Label - to the right":
                                mi.Enabled = pDiagramView.JudgementEnableLabelDownPorts(this);
                                break;
                            case "Duplicate Port Label - to the left":
                                mi.Enabled = pDiagramView.JudgementEnableLabelUpPorts(this);
                                break;
                            case "Create User Defined Block":
                                mi.Enabled = pDiagramView.JudgementEnableCreateUserBlock();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return m_menu;
        }

        /// <summary>
        /// Scrolls and rescales the view so this node is visible. It does nothing when the item's
        /// view isn't a DiagramView.
        /// </summary>
        void FindPair(object sender, EventArgs e)
        {
            DiagramView pDiagramView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.ScrollRectangleToVisibleAndRescale(this);
        }
        void Cut(object sender, EventArgs e)
        {
            // Cut, Copy, Paste, Duplicate, Delete, ordering and wire bundling all follow one
            // pattern. Each resolves the view from the clicked item, returns quietly unless it is
            // a DiagramView, and runs the view's command on the current selection.
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.EditCut();
        }
        void Copy(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.EditCopy();
        }
        void Paste(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            // 20150320 support inside original block paste.
            pDiagramView.PasteInfo.OpenContextObject = this;
            pDiagramView.EditPaste();
        }
        void Duplicate(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.EditDuplicate();
        }
        void Delete(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.EditDelete();
        }
        void EvtBringToFrontObj(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.BringToFrontObj();
        }
        void EvtSendToBackObj(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.SendToBackObj();
        }
        void UnbundleWires(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.UnbundleWires();
        }
        void BundleWires(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            pDiagramView.BundleWires();
        }
        void LabelDownPorts(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            // The file is saved and the command mode set before any ports are collected. Both
            // steps happen even when the snake has no ports and nothing is started afterwards.
            pDiagramView.DiagramDoc.SaveSoundFlowFile(true);
            pDiagramView.DiagramDoc.SetSoundFlowCommand(DiagramDefine.SFS_CMD_ALL);

            // All ports on the snake's active side are passed, in index order, with the move-down
            // command.
            List<GoObject> gos = new List<GoObject>();
            if (Snake.Name == "SnakeInput")
            {
                for (int i = 0; i < LeftPortsCount; i++)
                {
                    gos.Add(GetLeftPort(i));
                }
            }
            else if (Snake.Name == "SnakeOutput")
            {
                for (int i = 0; i < RightPortsCount; i++)
                {
                    gos.Add(GetRightPort(i));
                }
            }

            if (gos.Count > 0)
            {
                UInt16 command = SFS_IDE_CMD.EVT_PORT_TEXT_MOVE_DOWN_SELECT;

                pDiagramView.StartSoundFlowSimulate(gos, command);
            }
        }
        void LabelUpPorts(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view == null)
                return;

            DiagramView pDiagramView = view as DiagramView;
            if (pDiagramView == null)
                return;

            // Mirrors LabelDownPorts, with the same save and command steps, but sends the move-up
            // command.
            pDiagramView.DiagramDoc.SaveSoundFlowFile(true);
            pDiagramView.DiagramDoc.SetSoundFlowCommand(DiagramDefine.SFS_CMD_ALL);

            List<GoObject> gos = new List<GoObject>();
            if (Snake.Name == "SnakeInput")
            {
                for (int i = 0; i < LeftPortsCount; i++)
                {
                    gos.Add(GetLeftPort(i));
                }
            }
            else if (Snake.Name == "SnakeOutput")
            {
                for (int i = 0; i < RightPortsCount; i++)
                {
                    gos.Add(GetRightPort(i));
                }
            }

            if (gos.Count > 0)
            {
                UInt16 command = SFS_IDE_CMD.EVT_PORT_TEXT_MOVE_UP_SELECT;

                pDiagramView.StartSoundFlowSimulate(gos, command);
            }
        }

        void CreateUserBlock(object sender, EventArgs e)
        {
            GoView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem);
            if (view != null && view is DiagramView)
            {
                DiagramView pDiagramView = view as DiagramView;

                // Acts on the view's current selection, which need not include this node.
                pDiagramView.CreateUserBlockFromSelelctObject();
            }
        }

        /// <summary>
        /// Validates a new label text. Null or empty is rejected. Snakes not named "SnakeInput"
        /// accept any other text. For input snakes, the trimmed, control-character-stripped text
        /// must differ from every input snake label in the document, this node's own current label
        /// included. For example, with labels "A" and "B" in use, " A " becomes "A", raises the
        /// warning box and returns false.
        /// </summary>
        public bool DoubleCheck(string newName)
        {
            if (newName == null)
                return false;
            else if (newName == string.Empty)
                return false;
            else if (newName == "")
                return false;

            if (Snake.Name != "SnakeInput")
                return true;

            // The label comparison needs the document's object list, so an input snake outside a
            // DiagramDoc rejects every name.
            if (!(Document is DiagramDoc))
                return false;
            
            DiagramDoc pDoc = Document as DiagramDoc;
            List<string> lstUsedLabels = new List<string>();
            
            foreach (GoObject go in pDoc.GetTypeMatchObjects(this.GetType()))
            {
                if (go is DiagramSnakeNode)
                {
                    DiagramSnakeNode pSnk = go as DiagramSnakeNode;
                    if (pSnk.Snake == null || pSnk.Snake.Name != "SnakeInput")
                        continue;

                    if (pSnk.Info == null)
                        continue;

                    lstUsedLabels.Add(pSnk.Info.Label);
                }
            }

            string comparisonString = newName.Trim();
            comparisonString = Utility.GetStringStroppedCtrlChar(comparisonString);
            if (lstUsedLabels.Contains(comparisonString))
            {
                MessageBox.Show(Resources.SAME_NAME_USED, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        public void Changed(int subhint, object oldval, object newval)
        {
            // Shortcut for the base Changed that carries only old and new values, with zero
            // integers and empty rectangles.
            this.Changed(subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty);
        }

        /// <summary>
        /// True only when the node sits directly inside a DiagramUserBlockNode whose Protect flag
        /// is set. A node with any other parent is never protected.
        /// </summary>
        public bool IsProtect()
        {
            bool bRet = false;

            if (Parent is DiagramUserBlockNode)
            {
                DiagramUserBlockNode pUserBlock = Parent as DiagramUserBlockNode;

                bRet = pUserBlock.Protect;
            }

            return bRet;
        }

        /// <summary>
        /// False when online, in setup, or when the selection is protected. In every other case it
        /// is true.
        /// </summary>
        public bool CanCreateUserBlock(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            if (isOnline)
                return false;
            else if (isSetup)
                return false;
            else if (isProtectedSelection)
                return false;

            return true;
        }

        public bool CanCut(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            // delete가 가능하지 않은 객체는 Cut이 불가능하다.
            bool bRet = CanDelete(isOnline, isSetup, isProtectedSelection);

            if (bRet)
            {
                // Copy가 불가능할 경우 Cut이 안된다.
                bRet = CanCopy(isOnline, isProtectedSelection);
            }

            return bRet;
        }

        /// <summary>
        /// A protected selection fails first. Otherwise the base rule decides, and being online
        /// overrides a positive answer. Setup state has no effect on copying.
        /// </summary>
        public bool CanCopy(bool isOnline, bool isProtectedSelection)
        {
            if (isProtectedSelection)
                return false;

            bool bRet = base.CanCopy();
            if (bRet)
            {
                if (isOnline)
                    bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Uses the same three conditions as CanCreateUserBlock and CanDelete.
        /// </summary>
        public bool CanDuplicate(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            if (isOnline)
                return false;
            else if (isSetup)
                return false;
            else if (isProtectedSelection)
                return false;

            return true;
        }

        public bool CanDelete(bool isOnline, bool isSetup, bool isProtectedSelection)
        {
            if (isOnline)
                return false;
            else if (isSetup)
                return false;
            else if (isProtectedSelection)
                return false;

            return true;
        }

        /// <summary>
        /// Every port on this node reports the same identifier, the UID's string form.
        /// </summary>
        public string GetCptIDForSoundFlow(DiagramPort port)
        {
            return Utility.ToString(UID);
        }

        /// <summary>
        /// Matches when uid equals this node's UID string and portNo parses to the port's No. For
        /// example, portNo "3" matches a port with No 3, while "3a" fails to parse and returns
        /// false, as does a port that isn't a DiagramPort.
        /// </summary>
        public bool IsMatchForSoundFlow(IGoPort port, string uid, string portNo)
        {
            if (port == null)
                return false;
            else if (uid == string.Empty)
                return false;
            else if (uid == "")
                return false;

            if (Utility.ToString(UID) != uid)
            {
                return false;
            }
            else
            {
                int nPortNo = 0;
                bool bRet = int.TryParse(portNo, out nPortNo);
                if (!bRet)
                    return false;

                if (!(port is DiagramPort))
                    return false;

                DiagramPort p = port as DiagramPort;
                if (nPortNo != p.No) // 20150302 compare channel info
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resolves a port from its sound-flow identifiers: IN picks a left port and OUT a right
        /// port at index no. A wrong uid, an unparsable number or type, or an index at or beyond
        /// the side's count returns null.
        /// </summary>
        public DiagramPort GetPortForSoundFlow(string uid, string no, string chType)
        {
            if (uid == string.Empty)
                return null;
            else if (uid == "")
                return null;

            if (Utility.ToString(UID) != uid)
            {
                return null;
            }
            else
            {
                int nChNo = 0;
                bool bRet = int.TryParse(no, out nChNo);
                if (!bRet)
                    return null;

                SFSDef.SFS_PORT_TYPE nChType = SFSDef.SFS_PORT_TYPE.IN;
                // Enum.TryParse accepts member names and numeric strings. A numeric value that is
                // neither IN nor OUT matches no case and yields null.
                bRet = Enum.TryParse(chType, out nChType);
                if (!bRet)
                    return null;

                DiagramPort pPort = null;
                switch (nChType)
                {
                    case SFSDef.SFS_PORT_TYPE.IN:
                        if (nChNo < LeftPortsCount)
                        {
                            pPort = GetLeftPort(nChNo) as DiagramPort;
                        }
                        break;
                    case SFSDef.SFS_PORT_TYPE.OUT:
                        if (nChNo < RightPortsCount)
                        {
                            pPort = GetRightPort(nChNo) as DiagramPort;
                        }
                        break;
                }

                return pPort;
            }
        }

        public int GetSfsLblDirection(bool left, int chNo)
        {
            // Reads the direction mask from the channel of the chosen side's port. A missing port
            // or channel falls back to the all-direction value.
            DiagramPort port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;
            if (port != null && port.Channel != null)
            {
                return port.Channel.SfsLblDirection;
            }
            return (int)ENUM_SFS_EFFECTMASK.ALL_DIRECTION;
        }

        public int GetSfsLblUse(bool left, int chNo)
        {
            // Without a port or channel, the default depends on the side: left ports report OUT
            // and right ports report IN.
            DiagramPort port = left ? GetLeftPort(chNo) as DiagramPort : GetRightPort(chNo) as DiagramPort;

            if (port != null && port.Channel != null)
            {
                return port.Channel.SfsLblUse;
            }

            return left ? (int)ENUM_SFS_LATEST.OUT : (int)ENUM_SFS_LATEST.IN;
        }

        /// <summary>
        /// Decides whether the "to the right" duplication is allowed for selectPort. The checks run
        /// in order and each can only turn the answer to false: the channel must have every bit of
        /// the move-next mask, the port must not be protected, a linked port-label target found
        /// must have a non-empty label, and then a side-specific test applies.
        /// </summary>
        public bool CanSfsLblDownPort(DiagramPort selectPort)
        {
            bool bRet = false;

            if (selectPort == null)
                return bRet;
            else if (selectPort.Channel == null)
                return bRet;

            bRet = (selectPort.Channel.SfsLblDirection & (int)ENUM_SFS_EFFECTMASK.PORT_N_TO_MOVENEXT) == (int)ENUM_SFS_EFFECTMASK.PORT_N_TO_MOVENEXT;
            if (bRet)
            {
                if (Utility.isProtectedObject(selectPort))
                    bRet = false;
            }

            if (bRet)
            {
                // 연결된 Port Label대상과 다른 type의 Port
                DiagramPort portLbl = BaseLinkTool.GetPortLabelPorts(selectPort);
                if (portLbl != null && portLbl.Info != null)
                {
                    bRet = (portLbl.Info.Label != string.Empty);
                }
            }

            if (bRet)
            {
                // A right-side port qualifies only if it has at least one link.
                if (!selectPort.LeftSide)
                {
                    if (bRet)
                    {
                        bRet = (selectPort.LinksCount > 0);
                    }
                }
                else
                {
                    // A left-side port needs a partner: some snake not named "SnakeInput" with
                    // this node's label and an unprotected right port at the same channel number.
                    // For example, input snake "Stage" port channel 2 needs a snake labelled
                    // "Stage" with right port 2.
                    DiagramDoc pDoc = Document as DiagramDoc;
                    DiagramSnakeNodeInfo srcInfo = this.Info;
                    if (pDoc != null && srcInfo != null)
                    {
                        string strLbl = srcInfo.Label;
                        int portInx = selectPort.Channel.No;

                        bool bFind = false;
                        foreach (GoObject go in pDoc.GetAllDiagramObjects())
                        {
                            if (go is DiagramSnakeNode)
                            {
                                DiagramSnakeNode pSnk = go as DiagramSnakeNode;
                                Snake snk = pSnk.Snake;
                                DiagramSnakeNodeInfo dstInfo = pSnk.Info;

                                if (snk != null && dstInfo != null)
                                {
                                    if (snk.Name == "SnakeInput")
                                        continue;

                                    if (dstInfo.Label != strLbl)
                                        continue;

                                    DiagramPort port = pSnk.GetRightPort(portInx) as DiagramPort;
                                    if (port != null && !Utility.isProtectedObject(port))
                                    {
                                        bFind = true;
                                    }

                                    if (bFind)
                                        break;
                                }
                            }
                        }

                        bRet = bFind;
                    }
                }
               
            }

            return bRet;
        }

        /// <summary>
        /// Mirror of CanSfsLblDownPort for the "to the left" duplication. It uses the move-previous
        /// mask, requires links on left-side ports, and for right-side ports looks for a snake not
        /// named "SnakeOutput" with the same label and an unprotected left port at the channel
        /// number.
        /// </summary>
        public bool CanSfsLblUpPort(DiagramPort selectPort)
        {
            bool bRet = false;

            if (selectPort == null)
                return bRet;
            else if (selectPort.Channel == null)
                return bRet;

            bRet = (selectPort.Channel.SfsLblDirection & (int)ENUM_SFS_EFFECTMASK.PORT_N_TO_MOVEPRE) == (int)ENUM_SFS_EFFECTMASK.PORT_N_TO_MOVEPRE;
            if (bRet)
            {
                if (Utility.isProtectedObject(selectPort))
                    bRet = false;
            }

            if (bRet)
            {
                // 연결된 Port Label대상과 다른 type의 Port
                DiagramPort portLbl = BaseLinkTool.GetPortLabelPorts(selectPort);
                if (portLbl != null && portLbl.Info != null)
                {
                    bRet = (portLbl.Info.Label != string.Empty);
                }
            }

            if (bRet)
            {

                if (selectPort.LeftSide)
                {
                    if (bRet)
                    {
                        bRet = (selectPort.LinksCount > 0);
                    }
                }
                else
                {
                    DiagramDoc pDoc = Document as DiagramDoc;
                    DiagramSnakeNodeInfo srcInfo = this.Info;
                    if (pDoc != null && srcInfo != null)
                    {
                        string strLbl = srcInfo.Label;
                        int portInx = selectPort.Channel.No;

                        bool bFind = false;
                        foreach (GoObject go in pDoc.GetAllDiagramObjects())
                        {
                            if (go is DiagramSnakeNode)
                            {
                                DiagramSnakeNode pSnk = go as DiagramSnakeNode;
                                Snake snk = pSnk.Snake;
                                DiagramSnakeNodeInfo dstInfo = pSnk.Info;

                                if (snk != null && dstInfo != null)
                                {
                                    if (snk.Name == "SnakeOutput")
                                        continue;

                                    if (dstInfo.Label != strLbl)
                                        continue;

                                    DiagramPort port = pSnk.GetLeftPort(portInx) as DiagramPort;
                                    if (port != null && !Utility.isProtectedObject(port))
                                    {
                                        bFind = true;
                                    }

                                    if (bFind)
                                        break;
                                }
                            }
                        }

                        bRet = bFind;
                    }
                }
           
            }

            return bRet;
        }

        /// <summary>
        /// Only a node directly inside a DiagramUserBlockNode in a DiagramDoc triggers a resize.
        /// The parent block is refitted to the document's grid with NEAR alignment.
        /// </summary>
        public void RefreshSizeParent()
        {
            if (Parent is DiagramUserBlockNode && Document is DiagramDoc)
            {
                DiagramUserBlockNode pUser = Parent as DiagramUserBlockNode;
                DiagramDoc pDoc = Document as DiagramDoc;
                pUser.RefreshSize(pDoc.GridCellSize, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            }
        }

        /// <summary>
        /// Explicit interface members forward to the inherited GoGeneralNode values, so
        /// IDiagramNode callers see the same counts and document.
        /// </summary>
        int IDiagramNode.LeftPortsCount { get { return LeftPortsCount; } }
        int IDiagramNode.RightPortsCount { get { return RightPortsCount; } }
        GoDocument IDiagramNode.Document { get { return Document; } }
    }
}
