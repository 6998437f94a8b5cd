/*
 * Defines a device group on the diagram: a dashed, rounded rectangle whose look and label font
 * come from a shared DBDeviceGroup record, and which holds device, speaker, graphic and nested
 * group nodes. Drag feedback works in steps: OnSelectionDropReject checks nesting depth and paints
 * the border yellow when a drop is allowed, OnEnterLeave puts back the saved border color, and
 * OnSelectionDropped moves the dragged top-level objects in and reports each changed directory
 * path through ConnectorInterface with undo data. Label edits go through SetUserDefinedGroupLabel,
 * which records a change tagged UDGROUP_LABEL that ChangeValue later turns into a notify call on
 * undo or redo. The context menu wires selection, paste, unpack and preset actions to handlers
 * here or on the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Northwoods.Go.Draw;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using Designer.Database;
using Designer.Common;
using Designer.Connector;
using Designer.UI;
using Designer.Properties;

namespace Designer.Diagram
{
    [Serializable]
    internal class DeviceGroup : DesignerGroup
    {
        #region Fields

        /// <summary>
        /// Key used both to fetch this type's DBDeviceGroup style record from the designer database
        /// and as the name returned by GetObjectName.
        /// </summary>
        public static readonly string DatabaseKey = "DeviceGroup";

        #endregion Fields 

        #region Constructors

        public DeviceGroup()
            : base()
        {
        }

        /// <summary>
        /// Stores the id and default label only; the label is applied to TopLabel later, when
        /// Initialize runs.
        /// </summary>
        public DeviceGroup(string uid, string label)
            : base()
        {
            m_groupUID = uid;
            m_defaultLabel = label;
        }

        #endregion Constructors 

        #region Nested Classes

        /// <summary>
        /// UDGROUP_LABEL tags label edits passed to Changed, so ChangeValue can recognise them and
        /// route them to ChangedValueForUserDefinedGroupLabel instead of the base handler.
        /// </summary>
        protected enum UserDefinedGroupSubHint
        {
            SubHintStart = 10015,
            UDGROUP_LABEL = 10016,
        }

        #endregion Nested Classes 

        #region Properties

        // DesignerObject
        public override string UniqueID
        {
            // The group's identity is its group UID, so UniqueID and GroupUID always return the
            // same string.
            get
            {
                return GroupUID;
            }
        }

        /// <summary>
        /// Both flags are true, which lets OnSelectionDropped move whole groups into other groups
        /// and report their new directory path to the connector.
        /// </summary>
        public override bool IsSelfContained
        {
            get { return true; }
        }

        public override bool IsTopObject
        {
            get { return true; }
        }


        public string GroupUID
        {
            get { return m_groupUID; }
        }

        public string GroupLabel
        {
            // Falls back to an empty string when no top label has been created, so callers never
            // see null.
            get
            {
                if (null == TopLabel) { return string.Empty; }
                return TopLabel.Text;
            }
        }

        // Database
        public override Designer.Database.DBObject DatabaseInfo
        {
            // Looked up from the designer database on every access rather than cached; it returns
            // null or another type when no DBDeviceGroup is registered, and callers check for
            // that.
            get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); }
        }

        /// <summary>
        /// Border color that OnEnterLeave restores after the yellow drop highlight; set from the
        /// style record in Initialize and refreshed by SetBorderColor.
        /// </summary>
        public System.Drawing.Color OldBorderColor
        {
            get { return m_oldBorderColor; }
            set { m_oldBorderColor = value; }
        }
        #endregion Properties 

        #region Methods

        /// <summary>
        /// Asks the main window, through the connector, to show the linked preset dialog for this
        /// group, passing only the group UID and an empty value list.
        /// </summary>
        protected virtual void onClickLinkedPresetManagerForGroup(object sender, EventArgs e)
        {
            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("udgroup_uniq_id", GroupUID);
            ConnectorInterface.set("main_window_show_udgroup_linked_preset_dialog", val, new List<Dictionary<string, object>>());
        }

        protected virtual void onClickOnline(object sender, EventArgs e)
        {
        }

        protected virtual void onClickOffline(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pastes the clipboard into this group at the spot where the context menu was opened, not
        /// at the current mouse position.
        /// </summary>
        protected virtual void onClickPasteToGroup(object sender, EventArgs e)
        {
            ToolStripMenuItem ms = sender as ToolStripMenuItem;
            ProjectDrawView view = DesignerContextMenu.FindView(ms) as ProjectDrawView;
            if (null == view) { return; }

            DesignerContextMenu menu = null;
            // The clicked item may sit in a submenu, so the loop climbs OwnerItem links until it
            // reaches the owning DesignerContextMenu; it stops with menu null if no such menu is
            // found.
            while (null != ms && null != ms.GetCurrentParent())
            {
                menu = ms.GetCurrentParent() as DesignerContextMenu;
                if (null != menu) { break; }
                ms = ms.OwnerItem as ToolStripMenuItem;
            }

            if (null != menu)
            {
                // The menu's bounds are in screen coordinates; they are converted to view client
                // coordinates and then to document coordinates before pasting.
                Point pt = view.PointToClient(menu.Bounds.Location);
                PointF ptDocument = view.ConvertViewToDoc(pt);

                view.EditPasteToGroup(ptDocument);
            }
        }

        /// <summary>
        /// Replaces the view selection with every designer object among this group's children and,
        /// for each node, its attached links as well.
        /// </summary>
        protected virtual void onClickSelectAll(object sender, EventArgs e)
        {
            ProjectDrawView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
            if (null == view) { return; }

            view.Selection.Clear();

            // The enumerator is disposed by the using block even when adding to the selection
            // throws.
            using (GoGroupEnumerator ite = this.GetEnumerator())
            {
                while (ite.MoveNext())
                {
                    GoObject obj = ite.Current;
                    if (obj is IDesignerObject)
                    {
                        view.Selection.Add(obj);

                        if (obj is DesignerNode)
                        {
                            foreach (DesignerLink link in (obj as DesignerNode).Links)
                            {
                                view.Selection.Add(link);
                            }
                        }
                    }
                }
            }

            // Called after the selection is rebuilt so the view can react to the new selection.
            view.SelectObject();
        }

        /// <summary>
        /// Selects only DeviceNode and ExternalSpeakerNode children; they are collected first so
        /// the old selection is cleared just once, right before the new set is added.
        /// </summary>
        protected virtual void onClickSelectAllDevices(object sender, EventArgs e)
        {
            ProjectDrawView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
            if (null == view) { return; }

            GoCollection selection = new GoCollection();
            using (GoGroupEnumerator ite = this.GetEnumerator())
            {
                while (ite.MoveNext())
                {
                    GoObject obj = ite.Current;
                    if ((obj is DeviceNode) || (obj is ExternalSpeakerNode))
                    {
                        selection.Add(obj);
                    }
                }
            }

            view.Selection.Clear();
            view.Selection.AddRange(selection);
            view.SelectObject();
        }

        /// <summary>
        /// Same pattern as the device filter, but keeps only DesignerLink children.
        /// </summary>
        protected virtual void onClickSelectAllWires(object sender, EventArgs e)
        {
            ProjectDrawView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
            if (null == view) { return; }

            GoCollection selection = new GoCollection();
            using (GoGroupEnumerator ite = this.GetEnumerator())
            {
                while (ite.MoveNext())
                {
                    GoObject obj = ite.Current;
                    if (obj is DesignerLink)
                    {
                        selection.Add(obj);
                    }
                }
            }

            view.Selection.Clear();
            view.Selection.AddRange(selection);
            view.SelectObject();
        }

        /// <summary>
        /// Graphics here means TextNode, Line and Polygon children; other object types are left
        /// out.
        /// </summary>
        protected virtual void onClickSelectAllGraphics(object sender, EventArgs e)
        {
            ProjectDrawView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
            if (null == view) { return; }

            GoCollection selection = new GoCollection();
            using (GoGroupEnumerator ite = this.GetEnumerator())
            {
                while (ite.MoveNext())
                {
                    GoObject obj = ite.Current;
                    if (obj is TextNode || obj is Line || obj is Polygon)
                    {
                        selection.Add(obj);
                    }
                }
            }

            view.Selection.Clear();
            view.Selection.AddRange(selection);
            view.SelectObject();
        }
        /// <summary>
        /// Delegates to the view, which works on its own current selection rather than on this
        /// group directly.
        /// </summary>
        protected virtual void onClickUnpackGroup(object sender, EventArgs e)
        {
            ProjectDrawView view = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
            if (null == view) { return; }

            view.EditUnpackGroup();
        }

        /// <summary>
        /// Builds the group frame from the DBDeviceGroup style record; when no record is found the
        /// rectangle keeps its default size and colors.
        /// </summary>
        protected override GoObject CreateIcon()
        {
            DesignerRectangle objIcon = new DesignerRectangle();
            if (null == objIcon)
            {
                return null;
            }

            DBDeviceGroup groupConfig = DatabaseInfo as DBDeviceGroup;
            if (null != groupConfig)
            {
                objIcon.Size = new SizeF(groupConfig.Width, groupConfig.Height);

                objIcon.BrushColor = groupConfig.BackColor;
                objIcon.BrushForeColor = groupConfig.ForeColor;
                objIcon.PenColor = groupConfig.BorderColor;

                GoBrushStyle brushStyle;
                // A brush style string that does not parse as a GoBrushStyle is ignored and the
                // rectangle keeps its current brush style.
                if (Enum.TryParse(groupConfig.BrushStyle, out brushStyle))
                {
                    objIcon.BrushStyle = brushStyle;
                }

                objIcon.RoundedCornerSpots = 30;

                // The dashed border is set here and set again in OnEnterLeave and SetBorderColor,
                // so every path that changes the pen ends with the same 6-on, 6-off dash.
                objIcon.Pen.DashStyle = DashStyle.Dash;
                float[] dash = { 6, 6, 6, 6 };

                objIcon.Pen.DashPattern = dash;

            }
            return objIcon;
        }

        /// <summary>
        /// Builds the top label with the font described by the style record; without a record the
        /// label keeps its default font and color.
        /// </summary>
        protected override DesignerText CreateTopLabel()
        {
            LabelText label = new LabelText();
            if (null == label)
            {
                return null;
            }

            DBDeviceGroup groupConfig = DatabaseInfo as DBDeviceGroup;
            if (null != groupConfig)
            {
                // Each boolean in the record adds one style flag, so bold plus underline gives
                // FontStyle.Bold | FontStyle.Underline.
                FontStyle fontSpec = FontStyle.Regular;
                if (groupConfig.FontBold) { fontSpec |= FontStyle.Bold; }
                if (groupConfig.FontItalic) { fontSpec |= FontStyle.Italic; }
                if (groupConfig.FontStrikeout) { fontSpec |= FontStyle.Strikeout; }
                if (groupConfig.FontUnderline) { fontSpec |= FontStyle.Underline; }

                // The record's size is a point size; unit, character set and vertical flag are
                // copied from the default label font.
                Font pointFont = new Font(groupConfig.FontName, groupConfig.FontSize, fontSpec, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
                Font font;
                // PointFont keeps the point-size font for properties and saving, while Font holds
                // the pixel-converted copy used for drawing.
                FontConvertion.ConvertUnitPt2Pix(pointFont, out font);
                label.PointFont = pointFont;
                label.Font = font;
                label.TextColor = groupConfig.FontColor;
            }
            return label;
        }

        /// <summary>
        /// Restores the border saved in m_oldBorderColor and the dashed pen, undoing the yellow
        /// highlight that OnSelectionDropReject sets while a drag is over the group.
        /// </summary>
        public override bool OnEnterLeave(GoObject from, GoObject to, GoView view)
        {
            DesignerRectangle objIcon = Icon as DesignerRectangle;
            if (null != Document)
            {
                // SkipsUndoManager is raised around these purely visual changes so the highlight
                // and its removal never enter the undo history.
                Document.SkipsUndoManager = true;
                objIcon.PenColor = m_oldBorderColor;
                objIcon.Pen.DashStyle = DashStyle.Dash;
                float[] dash = { 6, 6, 6, 6 };

                objIcon.Pen.DashPattern = dash;
                Document.SkipsUndoManager = false;
            }
            return base.OnEnterLeave(from, to, view);
        }

        /// <summary>
        /// Handles a drop onto this group: moves the dragged top-level objects into it, then sends
        /// the directory paths that changed to the connector and raises one document change
        /// carrying both path lists for undo and redo.
        /// </summary>
        public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view)
        {
            // With Control held the drop is reported as handled without moving anything into the
            // group.
            if (view.LastInput.Control) { return true; }

            DesignerDrawView myView = view as DesignerDrawView;
            if (null == myView) { return false; }

            bool success = true;

            // Everything below runs inside one view transaction that is finished at the end, so
            // the move and its notifications form one undoable step.
            view.StartTransaction();

            GoCollection selection = new GoCollection();
            // Maps each moved node to its directory path before the move, so paths can be compared
            // after AddInObjects; the ContainsKey checks keep the first recorded path when a node
            // is reached twice.
            Dictionary<GoNode, string> beforeDirectoryPath = new Dictionary<GoNode, string>();

            foreach (GoObject replaceObj in view.Selection)
            {
                IDesignerObject designerObj = replaceObj as IDesignerObject;
                if (null != designerObj && designerObj.IsTopObject)
                {
                    selection.Add(replaceObj);

                    GoNode node = replaceObj as GoNode;
                    if (null != node && !beforeDirectoryPath.ContainsKey(node))
                    {
                        IDesignerNode myNode = replaceObj as IDesignerNode;
                        if (null != myNode)
                        {
                            beforeDirectoryPath.Add(node, myNode.DirectoryPath);

                            // A dragged group also carries its nested devices, external speakers
                            // and subgroups, whose paths change with it, so their old paths are
                            // recorded too, but only for objects that are self-contained.
                            if (node is DeviceGroup)
                            {
                                GoCollection belongeds = new GoCollection();
                                belongeds.AddRange(myNode.GetTypeMatchObjects(node, typeof(DeviceNode)));
                                belongeds.AddRange(myNode.GetTypeMatchObjects(node, typeof(ExternalSpeakerNode)));
                                belongeds.AddRange(myNode.GetTypeMatchObjects(node, typeof(DeviceGroup)));
                                foreach (GoObject belonged in belongeds)
                                {
                                    GoNode belongedNode = belonged as GoNode;
                                    if (null != belongedNode && !beforeDirectoryPath.ContainsKey(belongedNode))
                                    {
                                        IDesignerObject belongedDesignerObj = belonged as IDesignerObject;
                                        if (null != belongedDesignerObj && belongedDesignerObj.IsSelfContained)
                                        {
                                            beforeDirectoryPath.Add(belongedNode, belongedDesignerObj.DirectoryPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (0 < selection.Count)
            {
                // AddInObjects reparents the collected objects; on success they are put back into
                // the view selection.
                success = AddInObjects(selection, view);
                if (success)
                {
                    view.Selection.AddRange(selection);
                }
            }

            // database
            List<Dictionary<string, object>> belongVals = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> undoVals = new List<Dictionary<string, object>>();
            // Only nodes whose path actually changed produce entries; for example a device moved
            // from /A to /A/G adds a value with the new path /A/G and an undo value with the old
            // path /A.
            foreach (KeyValuePair<GoNode, string> replaceObj in beforeDirectoryPath)
            {
                IDesignerObject designerObj = replaceObj.Key as IDesignerObject;
                if (null != designerObj && designerObj.IsSelfContained && designerObj.DirectoryPath != replaceObj.Value)
                {
                    Dictionary<string, object> val = new Dictionary<string, object>();
                    Dictionary<string, object> undoVal = new Dictionary<string, object>();
                    val.Add("sheet_uniq_id", myView.UniqueID);
                    val.Add("object_dir_path", designerObj.DirectoryPath);
                    undoVal.Add("sheet_uniq_id", myView.UniqueID);
                    undoVal.Add("object_dir_path", replaceObj.Value);
                    // The object type and id key depend on the node class; a node matching none of
                    // the four branches still gets an entry holding only the sheet id and path.
                    if (replaceObj.Key is DeviceNode)
                    {
                        DeviceNode node = replaceObj.Key as DeviceNode;
                        val.Add("object_type", "virtual_device");
                        val.Add("dev_uniq_id", node.DeviceUID);
                        undoVal.Add("object_type", "virtual_device");
                        undoVal.Add("dev_uniq_id", node.DeviceUID);
                    }
                    else if (replaceObj.Key is ExternalSpeakerNode)
                    {
                        ExternalSpeakerNode node = replaceObj.Key as ExternalSpeakerNode;
                        val.Add("object_type", "external_device");
                        val.Add("extdev_uniq_id", node.DeviceUID);
                        undoVal.Add("object_type", "external_device");
                        undoVal.Add("extdev_uniq_id", node.DeviceUID);
                    }
                    else if (replaceObj.Key is DanteDeviceNode)
                    {
                        DanteDeviceNode node = replaceObj.Key as DanteDeviceNode;
                        val.Add("object_type", "external_device");
                        val.Add("extdev_uniq_id", node.DeviceUID);
                        undoVal.Add("object_type", "external_device");
                        undoVal.Add("extdev_uniq_id", node.DeviceUID);
                    }
                    else if (replaceObj.Key is DeviceGroup)
                    {
                        DeviceGroup node = replaceObj.Key as DeviceGroup;
                        val.Add("object_type", "user_defined_group");
                        val.Add("udgroup_uniq_id", node.GroupUID);
                        undoVal.Add("object_type", "user_defined_group");
                        undoVal.Add("udgroup_uniq_id", node.GroupUID);
                    }
                    belongVals.Add(val);
                    undoVals.Add(undoVal);
                }
            }
            if (0 < belongVals.Count)
            {
                // The connector result replaces the AddInObjects result whenever paths were sent;
                // when nothing changed, success is the result of AddInObjects or true if nothing
                // was moved.
                success = ConnectorInterface.set("sc_cmd:object_class", new Dictionary<string, object>(), belongVals);
            }

            if (success)
            {
                if ((0 < belongVals.Count) || (0 < undoVals.Count))
                {
                    // The undo payload carries the list holding the new paths and the redo payload
                    // carries the list holding the old paths, both under the document's undo keys.
                    Dictionary<string, object> undo = new Dictionary<string, object>();
                    undo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    undo.Add(DesignerDocument.UNDO_DATA_VALS, belongVals);

                    Dictionary<string, object> redo = new Dictionary<string, object>();
                    redo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
                    redo.Add(DesignerDocument.UNDO_DATA_VALS, undoVals);

                    // One CHANGED_DIAGRAM change on the document, with this group as the object,
                    // records both payloads so the change can be replayed later.
                    Document.RaiseChanged((int)DesignerChangeProjectEventHint.SubHintStart, (int)DesignerChangeProjectEventHint.CHANGED_DIAGRAM, this, 0, redo, RectangleF.Empty, 0, undo, RectangleF.Empty);
                }
            }
            view.FinishTransaction("UserDefinedGroup droped");

            return success;
        }

        /// <summary>
        /// Runs while a drag hovers over the group; it decides whether the drop is refused and
        /// shows the result through the border color.
        /// </summary>
        public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view)
        {
            DesignerDrawView myView = view as DesignerDrawView;
            if (null == myView) { return base.OnSelectionDropReject(evt, view); }

            // Only the innermost designer group under the drag point checks the drop, so enclosing
            // groups do not also highlight.
            if (this != PickDesignerGroup(evt.DocPoint, false))
            {
                return base.OnSelectionDropReject(evt, view);
            }

            if (null != Document)
            {
                // When the dragged object is itself a device group, the nesting depth is limited
                // to three directory levels.
                DeviceGroup stock = (view.Tool as GoDrawToolDragging).DragSelectionOriginalObject as DeviceGroup;
                if (null != stock)
                {
                    // Check self-level
                    string[] first = DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                    // Depth is the count of non-empty path segments; a target at /A/B/C has three
                    // and accepts no group.
                    if (3 <= first.Count())
                    {
                        evt.DragEventArgs.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        // Get max depth of object
                        int max = 0;
                        // Finds the deepest group path among the dragged group's nested groups,
                        // then makes it relative by subtracting the dragged group's own depth.
                        GoCollection checkObjs = stock.GetTypeMatchObjects(stock, typeof(DeviceGroup));
                        foreach (GoObject replaceObj in checkObjs)
                        {
                            DeviceGroup group = replaceObj as DeviceGroup;
                            if (null != group)
                            {
                                first = group.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                                if (max < first.Count())
                                {
                                    max = first.Count();
                                }
                            }
                        }
                        // Only drag, max depth
                        first = stock.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                        // For example a dragged group at /A/B (2 segments) with a nested group at
                        // /A/B/C/D/E (5 segments) gives 5 - 2 = 3, so the drop is refused.
                        max -= first.Count();
                        if (3 <= max)
                        {
                            evt.DragEventArgs.Effect = DragDropEffects.None;
                        }
                    }
                }
                // Any selected designer object that is not top-level, other than a link, also
                // refuses the drop.
                foreach (GoObject replaceObj in view.Selection)
                {
                    IDesignerObject designerObj = replaceObj as IDesignerObject;
                    if (null != designerObj && !designerObj.IsTopObject && !(replaceObj is DesignerLink))
                    {
                        evt.DragEventArgs.Effect = DragDropEffects.None;
                        break;
                    }
                }

                // An allowed drop turns the border yellow without undo recording; a refused drop
                // resets the input state.
                if (DragDropEffects.None != evt.DragEventArgs.Effect)
                {
                    Document.SkipsUndoManager = true;
                    (Icon as DesignerRectangle).PenColor = Color.Yellow;
                    Document.SkipsUndoManager = false;
                }
                else
                {
                    evt.InputState = GoInputState.None;
                }
            }

            return base.OnSelectionDropReject(evt, view);
        }
        #endregion Methods 

        #region Event Handlers

        /// <summary>
        /// Replaces the group UID; no check is made and the result is always true.
        /// </summary>
        public bool _SetGroupUID(string groupUID)
        {
            bool result = true;
            m_groupUID = groupUID;

            return result;
        }

        /// <summary>
        /// Builds the context menu for this group; it assumes the view is a DesignerDrawView, since
        /// most items call its handlers and Can methods.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip GetContextMenuStrip(GoView view)
        {
            DesignerDrawView myView = view as DesignerDrawView;

            // Only DeviceNode children are counted here, so the group editor item is enabled only
            // when the group holds at least one device.
            GoCollection belongObjs = GetTypeMatchObjects(this, typeof(DeviceNode));
            new DesignerContextMenu(view);
            // Tag holds this group so the menu's handlers can reach it.
            DesignerContextMenu menu = new DesignerContextMenu(view)
            {
                Tag = this,
                Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT,
            };

            // [Open User Defined Group Editor]
            ToolStripMenuItem menuStripItem = new ToolStripMenuItem("Open Group Editor", null, myView.OnClickOpenEditor);
            menuStripItem.Enabled = (0 < belongObjs.Count);
            menu.Items.Add(menuStripItem);

            menu.Items.Add(new ToolStripSeparator());

            // [Cut]
            Image svgCut = SvgReaderInstance.instance().FromSVGIcon("cut", Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem tsmiCut = new ToolStripMenuItem("Cut", svgCut, myView.OnClickCut);
            tsmiCut.Enabled = myView.CanCut();
            tsmiCut.ShortcutKeyDisplayString = "Ctrl+X";
            menu.Items.Add(tsmiCut);

            // [Copy]
            Image svgCopy = SvgReaderInstance.instance().FromSVGIcon("copy", Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem tsmiCopy = new ToolStripMenuItem("Copy", svgCopy, myView.OnClickCopy);
            tsmiCopy.Enabled = myView.CanCopy();
            tsmiCopy.ShortcutKeyDisplayString = "Ctrl+C";
            menu.Items.Add(tsmiCopy);

            // [Paste]
            Image svgPaste = SvgReaderInstance.instance().FromSVGIcon("paste", Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
            ToolStripMenuItem tsmiPaste = new ToolStripMenuItem("Paste", svgPaste, myView.OnClickPaste);
            tsmiPaste.Enabled = myView.CanPaste();
            tsmiPaste.ShortcutKeyDisplayString = "Ctrl+V";
            menu.Items.Add(tsmiPaste);

            // [Paste to Device Group]
            ToolStripMenuItem tsmiDropToUserDefinedGroup = new ToolStripMenuItem("Paste to Device Group", null, onClickPasteToGroup);
            // Enabled from the view's CanPasteToGroup, while the click goes to this group's
            // onClickPasteToGroup, which pastes at the menu position.
            tsmiDropToUserDefinedGroup.Enabled = myView.CanPasteToGroup();
            tsmiDropToUserDefinedGroup.ShortcutKeyDisplayString = "Ctrl+Shift+V";
            menu.Items.Add(tsmiDropToUserDefinedGroup);

            menu.Items.Add(new ToolStripSeparator());

            // [Delete]
            ToolStripMenuItem tsmiDelete = new ToolStripMenuItem("Delete", null, myView.OnClickDelete);
            tsmiDelete.Enabled = true;
            menu.Items.Add(tsmiDelete);

            menu.Items.Add(new ToolStripSeparator());

            // [Select All]
            ToolStripMenuItem tsmiSelectAll = new ToolStripMenuItem("Select All");
            tsmiSelectAll.Enabled = true;
            tsmiSelectAll.DropDownItems.Clear();
            //----- All -----
            ToolStripMenuItem tsmiAll = new ToolStripMenuItem("All", null, onClickSelectAll);
            tsmiAll.ShortcutKeyDisplayString = "Ctrl+A";
            tsmiSelectAll.DropDownItems.Add(tsmiAll);
            //----- All Devices -----
            ToolStripMenuItem tsmiAllDevice = new ToolStripMenuItem("All Devices", null, onClickSelectAllDevices);
            tsmiSelectAll.DropDownItems.Add(tsmiAllDevice);
            //----- All Wires -----
            ToolStripMenuItem tsmiAllWire = new ToolStripMenuItem("All Wires", null, onClickSelectAllWires);
            tsmiAllWire.ShortcutKeyDisplayString = "Ctrl+Shift+A";
            tsmiSelectAll.DropDownItems.Add(tsmiAllWire);
            //----- All Graphics -----
            ToolStripMenuItem tsmiAllGraphics = new ToolStripMenuItem("All Graphics", null, onClickSelectAllGraphics);
            tsmiSelectAll.DropDownItems.Add(tsmiAllGraphics);

            menu.Items.Add(tsmiSelectAll);

            menu.Items.Add(new ToolStripSeparator());

            // [Linked Preset Manager for Group]
            ToolStripMenuItem tsmiPresetManagerGroup = new ToolStripMenuItem("Linked Preset Manager for Group", null, onClickLinkedPresetManagerForGroup);
            tsmiPresetManagerGroup.Enabled = true;
            menu.Items.Add(tsmiPresetManagerGroup);

            menu.Items.Add(new ToolStripSeparator());

            // [Unpack Device Group]
            ToolStripMenuItem tsmiUnpackGroup = new ToolStripMenuItem("Unpack Device Group", null, myView.OnClickUnpackGroup);
            tsmiUnpackGroup.Enabled = myView.CanUnpackGroup();
            menu.Items.Add(tsmiUnpackGroup);

            menu.Items.Add(new ToolStripSeparator());

            // [Bring to Front]
            ToolStripMenuItem tcmiBringFront = new ToolStripMenuItem("Bring to Front", null, myView.OnClickBringToFront);
            tcmiBringFront.Enabled = true;
            menu.Items.Add(tcmiBringFront);

            // [Send to Back:]
            ToolStripMenuItem tcmiSendBack = new ToolStripMenuItem("Send to Back", null, myView.OnClickSendToBack);
            tcmiSendBack.Enabled = true;
            menu.Items.Add(tcmiSendBack);

            return menu;
        }

        /// <summary>
        /// Fills vals with one property dictionary for the properties panel; on any failure it
        /// returns false and leaves vals as it was.
        /// </summary>
        public override bool GetProperties(ref List<Dictionary<string, object>> vals)
        {
            try
            {
                DesignerRectangle design = Icon as DesignerRectangle;
                if (null == design) { return false; }

                // The minimum size runs from the frame's top-left corner to the far edge of the
                // minimum bounds; with the frame left at 100 and the bounds' right edge at 350,
                // min_width is 250.
                RectangleF rect = GetMinimumBounds();
                SizeF minSize = new SizeF();
                minSize.Width = rect.Right - design.Left;
                minSize.Height = rect.Bottom - design.Top;

                Dictionary<string, object> val = new Dictionary<string, object>()
                {
                    /* lbl_Label */  { "udgroup_label",              GroupLabel },
                    /* nup_LblMax */ { "label_num_max",             TopLabel.Maximum },
                    /* clp_FgColor */{ "object_font_color",         DesignerColor.SimpleString(TopLabel.TextColor) },
                    /* clp_BckColor */{ "background_color",         DesignerColor.SimpleString(design.BrushColor) },
                    /* clp_ForeColor */{ "object_foreground_color", DesignerColor.SimpleString(design.BrushForeColor) },
                    /* clp_Border */ { "object_border_color",       DesignerColor.SimpleString(design.PenColor) },
                    /* lbl_Brush */  { "object_brush_style",         design.BrushStyle.ToString() },
                    /* nup_PosX */   { "x",                          Location.X },
                    /* nup_PosY */   { "y",                          Location.Y },
                    /* nup_Width */  { "width",                      Size.Width },
                    /* nup_HEight */ { "height",                     Size.Height },
                    /* lbl_MaxWidth */{ "max_width",                 MaxWidth },
                    /* lbl_MaxHeight */{ "max_height",               MaxHeight },
                    /* lbl_MinWidth */{ "min_width",                 minSize.Width },
                    /* lbl_MinHeight */{ "min_height",               minSize.Height },
                    /* chk_ObjEdit*/ { "object_editable",           Editable },
                };

                // GetFontValue adds the font entries to the same dictionary; if it fails, nothing
                // is handed back.
                if (!GetFontValue(ref val))
                {
                    return false;
                }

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
        /// Copies the group's current font, colors, brush style and size back into the
        /// DBDeviceGroup record that CreateIcon and CreateTopLabel read, so groups built later take
        /// this look.
        /// </summary>
        public override bool SetStyleForDatabase()
        {
            DBDeviceGroup designerConfig = DatabaseInfo as DBDeviceGroup;
            if (null == designerConfig) { return false; }

            DesignerRectangle objIcon = Icon as DesignerRectangle;
            if (null == objIcon) { return false; }

            designerConfig.FontName = TopLabel.PointFont.Name;
            designerConfig.FontSize = TopLabel.PointFont.Size;
            // Each style flag is tested on its own, so a bold italic font sets both FontBold and
            // FontItalic.
            designerConfig.FontBold = (TopLabel.PointFont.Style & FontStyle.Bold) != 0;
            designerConfig.FontItalic = (TopLabel.PointFont.Style & FontStyle.Italic) != 0;
            designerConfig.FontStrikeout = (TopLabel.PointFont.Style & FontStyle.Strikeout) != 0;
            designerConfig.FontUnderline = (TopLabel.PointFont.Style & FontStyle.Underline) != 0;
            designerConfig.FontColor = TopLabel.TextColor;

            designerConfig.BackColor = objIcon.BrushColor;
            designerConfig.ForeColor = objIcon.BrushForeColor;
            designerConfig.BorderColor = objIcon.PenColor;
            designerConfig.BrushStyle = objIcon.BrushStyle.ToString();

            // The size stored is the frame rectangle's size, not the whole group's.
            designerConfig.Width = objIcon.Size.Width;
            designerConfig.Height = objIcon.Size.Height;

            return true;
        }

        /// <summary>
        /// Applies the label from the first dictionary in vals; other entries are ignored, and a
        /// missing udgroup_label key means an empty label.
        /// </summary>
        public virtual bool SetUserDefinedGroupLabel(List<Dictionary<string, object>> vals, bool notify)
        {
            if (null == vals || 0 >= vals.Count)
            {
                return false;
            }

            Dictionary<string, object> val = vals[0];

            // [0] Label Text
            string beforeLabel = Label.Text;
            string newLabel = string.Empty;
            if (val.ContainsKey("udgroup_label"))
            {
                newLabel = val["udgroup_label"].ToString();
            }
            // An unchanged label returns false with no change recorded and no notification.
            if (beforeLabel != newLabel)
            {
                Label.Text = newLabel;

                // Records the old and new text under UDGROUP_LABEL so undo and redo reach
                // ChangeValue with both values.
                Changed((int)UserDefinedGroupSubHint.UDGROUP_LABEL, 0, beforeLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);

                // undo
                List<Dictionary<string, object>> undos = new List<Dictionary<string, object>>();
                {
                    // The payload pairs the group UID with the label as GroupLabel now reads it;
                    // it is sent only when notify is true and GetNotifyKey supplies the key
                    // dictionary.
                    Dictionary<string, object> undo = new Dictionary<string, object>();
                    undo.Add("udgroup_uniq_id", GroupUID);
                    undo.Add("udgroup_label", GroupLabel);
                    if (notify)
                    {
                        undos.Add(undo);

                        Dictionary<string, object> redo = new Dictionary<string, object>();
                        if (GetNotifyKey(ref redo))
                        {
                            ConnectorInterface.notify("designer_notify_set_udgroup_label", redo, undos);
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        #endregion Event Handlers 

        #region Methods

        public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
        }

        /// <summary>
        /// Duplicating a device group is turned off.
        /// </summary>
        public override bool CanDuplicate()
        {
            return false; // Disable
        }

        /// <summary>
        /// Routes label changes to ChangedValueForUserDefinedGroupLabel and all other sub-hints to
        /// the base class; a notification is sent only when a command was set and a value was
        /// added.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            string cmd = string.Empty;
            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            Dictionary<string, object> val = new Dictionary<string, object>();
            switch (e.SubHint)
            {
                case (int)UserDefinedGroupSubHint.UDGROUP_LABEL:
                    ChangedValueForUserDefinedGroupLabel(ref cmd, ref val, e, undo);
                    break;
                default:
                    base.ChangeValue(e, undo);
                    break;
            }
            if (string.Empty != cmd && 0 < val.Count)
            {
                vals.Add(val);

                Dictionary<string, object> redo = new Dictionary<string, object>();
                if (GetNotifyKey(ref redo))
                {
                    ConnectorInterface.notify(cmd, redo, vals);
                }
            }
        }


        /// <summary>
        /// Chooses which recorded label to send: on undo it sends e.OldValue, otherwise e.NewValue;
        /// when the two are equal no value is added, so ChangeValue sends nothing.
        /// </summary>
        private bool ChangedValueForUserDefinedGroupLabel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
        {
            string oldVal = string.Empty;
            string newVal = string.Empty;
            if (undo)
            {
                oldVal = (string)e.OldValue;
                newVal = (string)e.NewValue;
            }
            else
            {
                oldVal = (string)e.NewValue;
                newVal = (string)e.OldValue;
            }

            // The command name is set in every case, so the empty-value check in ChangeValue is
            // what stops the send.
            cmd = "designer_notify_set_udgroup_label";
            if (oldVal != newVal)
            {
                val.Add("udgroup_label", oldVal);
            }
            return true;
        }

        /// <summary>
        /// Inside the control rectangle the cursor is the default and IsExpandMove is cleared;
        /// anywhere else on the group it shows the move cursor and IsExpandMove is set.
        /// </summary>
        public override string GetCursorName(GoView view)
        {
            string ret = string.Empty;
            DesignerDrawView myView = view as DesignerDrawView;

            // Cursor.Position is in screen coordinates; it is converted to client and then
            // document coordinates before the hit test.
            Point pickPoint = myView.PointToClient(Cursor.Position);

            PointF docPoint = myView.ConvertViewToDoc(pickPoint);

            if (InObjectControlRectangle.Contains(docPoint))
            {
                ret = "Default";
                IsExpandMove = false;
            }
            else
            {
                ret = "SizeAll";
                IsExpandMove = true;
            }
            return ret;
        }

        public override string GetObjectName()
        {
            return DatabaseKey;
        }

        /// <summary>
        /// Initializing is set across the setup so the property changes made here can be told apart
        /// from user edits.
        /// </summary>
        public override void Initialize(string uid)
        {
            Initializing = true;

            base.Initialize(uid);

            if (null != TopLabel) { TopLabel.Text = m_defaultLabel; }
            // Groups are kept expanded and the collapse button hidden, so a device group cannot be
            // collapsed from the diagram.
            SetExpand(true);
            if (null != CollapsibleButton) { CollapsibleButton.Visible = false; }

            DBDeviceGroup config = DatabaseInfo as DBDeviceGroup;
            if (null != config)
            {
                // Seeds the saved border color from the style record, so the first highlight reset
                // restores the configured color; the label length limit of 48 is set only when the
                // record exists.
                m_oldBorderColor = config.BorderColor;
                TopLabel.Maximum = 48;
            }
            Initializing = false;
        }

        /// <summary>
        /// Stores the id and default label first because the single-argument Initialize reads
        /// m_defaultLabel when it sets the top label.
        /// </summary>
        public void Initialize(string uid, string label)
        {
            m_groupUID = uid;
            m_defaultLabel = label;

            Initialize(uid);
        }

        /// <summary>
        /// A double click on a device inside the group is passed to that device; anywhere else it
        /// opens the group editor and returns false if the editor does not open.
        /// </summary>
        public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
        {
            DesignerDrawView myView = view as DesignerDrawView;
            if (null == myView) { return false; }
            GoObject Obj = myView.PickObjectDesignerObject(evt.DocPoint, false);

            // [Node]
            if (Obj is DeviceNode)
            {
                (Obj as GoObject).OnDoubleClick(evt, view);
            }
            else
            {
                if (!myView.OpenEditor()) { return false; }
                return base.OnDoubleClick(evt, view);
            }
            return true;
        }
        #endregion Methods

        #region Fields

        /// <summary>
        /// Border color saved for restoring after the drop highlight; empty until Initialize or
        /// SetBorderColor sets it.
        /// </summary>
        private System.Drawing.Color m_oldBorderColor = Color.Empty;
        private string m_defaultLabel = string.Empty;
        /// <summary>
        /// Group identity used as UniqueID and in every connector payload about this group; empty
        /// until a constructor, Initialize or _SetGroupUID sets it.
        /// </summary>
        private string m_groupUID = string.Empty;

        #endregion Fields

        /// <summary>
        /// After the base class applies the new border color, the dashed pen is set again and the
        /// new color is saved, so the next highlight reset returns to this color instead of the old
        /// one.
        /// </summary>
        public override bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify)
        {
            bool result = base.SetBorderColor(vals, notify);
            DesignerRectangle objIcon = Icon as DesignerRectangle;
            objIcon.Pen.DashStyle = DashStyle.Dash;
            float[] dash = { 6, 6, 6, 6 };

            objIcon.Pen.DashPattern = dash;
            m_oldBorderColor = objIcon.PenColor;
            return result;
        }
    }
}
