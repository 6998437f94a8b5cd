/*
 * Implements a diagram group drawn as a dashed, rounded rectangle that holds device nodes,
 * external speaker nodes and nested groups on a sheet. Its border color and label length come from
 * object information that is fetched once through the connector and cached in the shared database.
 * When a selection is dropped on it, it records each node's directory path, adopts the objects,
 * sends every changed path to the application and raises a document change carrying both the old
 * and the new paths. While a drag hovers over it, it refuses the drop if nesting would reach too
 * many levels, and otherwise turns the border yellow until OnEnterLeave restores the saved color.
 * Label edits are tagged with their own sub-hint so that undo and redo can send the label
 * notification again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.Common;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram {
  [Serializable]
  class UserDefinedGroup : DesignerGroup {
    /// <summary>
    /// Serves as the name returned by GetObjectName and as the database key under which the object
    /// information shared by all groups is cached.
    /// </summary>
    public static readonly string    ObjectName = "DeviceGroup";
    public static readonly string    DragName = "Device Group";

    /// <summary>
    /// Read by both GroupUID and UniqueID. It is set only by the two-argument constructor,
    /// Initialize(uid, label) or _SetGroupUID. The single-argument Initialize override does not set
    /// it.
    /// </summary>
    private string              m_groupUID = string.Empty;

    /// <summary>
    /// Text written into TopLabel when Initialize runs.
    /// </summary>
    private string              m_defaultLabel = string.Empty;

    /// <summary>
    /// Border color to restore after the yellow drag highlight. Initialize sets it from the
    /// configuration, and SetBorderColor updates it.
    /// </summary>
    private Color               m_oldBorderColor = Color.Empty;

    public UserDefinedGroup() {
    }

    /// <summary>
    /// Only stores the UID and label. Initialize must still run to apply the label and the
    /// configuration.
    /// </summary>
    public UserDefinedGroup(string uid, string label) {
      this.m_groupUID = uid;
      this.m_defaultLabel = label;
    }

    /// <summary>
    /// Forces the group to the expanded state and hides the collapse button, so a group can never
    /// be collapsed. The Initializing flag is set around the whole setup.
    /// </summary>
    public override void Initialize(string uid) {
      Initializing = true;

      base.Initialize(uid);

      if (TopLabel != null) {
        TopLabel.Text = m_defaultLabel;
      }

      SetExpand(true);
      if (CollapsibleButton != null) {
        CollapsibleButton.Visible = false;
      }

      Dictionary<string, object> info = this.GetObjectInformation();
      if (null != info) {
        // 枠線色
        Color color = DesignerDefine.XMV_DEFAULT_COLOR;
        // Parses the value as hex after removing every "0x" from it. For example, "0xFF0000FF"
        // parses to an Int32 whose ARGB bytes are alpha FF and blue FF, so the color is opaque
        // blue. Text that does not parse as hex goes to SimpleStringParse, with the default color
        // passed as its first argument.
        if (info.ContainsKey("border_color")) {
          int colorValue;
          if (Int32.TryParse(GetObjectInformation()["border_color"].ToString().Replace("0x", ""),
                             System.Globalization.NumberStyles.HexNumber,
                             null,
                             out colorValue)) {
            color = System.Drawing.Color.FromArgb(colorValue);
          }
          else {
            color = DesignerColor.SimpleStringParse(color, GetObjectInformation()["border_color"].ToString());
          }
        }
        // When the configuration has no border_color, the default color is saved instead.
        m_oldBorderColor = color;

        // ラベル文字数
        int maxLabel = 48;
        // A value that fails TryParse leaves maxLabel at 0, because TryParse zeroes its out
        // argument on failure. The label maximum then becomes 0, not 48.
        if (info.ContainsKey("label_num_max")) {
          Int32.TryParse(info["label_num_max"].ToString(), out maxLabel);
        }
        TopLabel.Maximum = maxLabel;
      }

      Initializing = false;
    }

    /// <summary>
    /// This is the initialization path that also sets the group UID, because the override it calls
    /// does not.
    /// </summary>
    public void Initialize(string uid, string label) {
      this.m_groupUID = uid;
      this.m_defaultLabel = label;

      this.Initialize(uid);
    }

    #region UserDefinedGroup関連
    public override string GetObjectName() {
      return ObjectName;
    }
    /// <summary>
    /// Checks the database cache first. On a miss it asks the connector, using ObjectName as
    /// database_key, and caches the first row returned. If the connector returns no rows, the
    /// method returns null and caches nothing, so the next call queries again. Because the key is
    /// the same for every instance, all groups share one information dictionary.
    /// </summary>
    public override Dictionary<string, object> GetObjectInformation() {
      Common.Database db = DatabaseInstance.instance();
      Dictionary<string, object> info = db.GetData(UserDefinedGroup.ObjectName);
      if (null == info) {
        Dictionary<string, object> val = new Dictionary<string, object>();
        val.Add("database_key", UserDefinedGroup.ObjectName);
        List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
        ConnectorInterface.get("view_doc_get_user_defined_group_info", val, ref result);
        if (0 < result.Count) {
          info = result[0];
          db.SetData(UserDefinedGroup.ObjectName, info);
        }
      }

      return info;
    }

    /// <summary>
    /// Builds a single property row for the property view. It returns false, leaving vals
    /// untouched, when the icon is not a DesignerRectangle, when GetFontValue fails, or when any
    /// exception is thrown.
    /// </summary>
    public override bool GetProperties(ref List<Dictionary<string, object>> vals) {
      try {
        DesignerRectangle rect = this.Icon as DesignerRectangle;
        if (null == rect) {
          return false;
        }

        RectangleF min = GetMinimumBounds();
        SizeF minSize = new SizeF();
        // The minimum size is measured from the icon's top-left corner to the far edge of the
        // minimum bounds. For example, with the icon Left at 100 and minimum bounds Right at 260,
        // min_width is 160.
        minSize.Width = min.Right - rect.Left;
        minSize.Height = min.Bottom - rect.Top;

        Dictionary<string, object> val = new Dictionary<string, object>() {
            { "udgroup_label", GroupLabel },
            { "label_num_max", TopLabel.Maximum },
            { "font_color", DesignerColor.SimpleString(TopLabel.TextColor) },
            { "background_color", DesignerColor.SimpleString(rect.BrushColor) },
            { "foreground_color", DesignerColor.SimpleString(rect.BrushForeColor) },
            { "border_color",  DesignerColor.SimpleString(rect.PenColor) },
            { "brush_style",   rect.BrushStyle.ToString() },
            { "x", Location.X },
            { "y", Location.Y },
            { "width", base.Size.Width },
            { "height", base.Size.Height },
            { "max_width", this.MaxWidth },
            { "max_height", this.MaxHeight },
            { "min_width", minSize.Width },
            { "min_height", minSize.Height },
        };
        if (!GetFontValue(ref val)) {
          return false;
        }

        vals = new List<Dictionary<string, object>>();
        vals.Add(val);

        return true;
      }
      catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// Applies a dash pattern of 6 on and 6 off with rounded corners. OnEnterLeave and
    /// SetBorderColor re-apply the same pattern after they change the pen.
    /// </summary>
    protected override GoObject CreateIcon() {
      DesignerRectangle ret = base.CreateIcon() as DesignerRectangle;
      System.Diagnostics.Debug.Assert(null != ret);
      ret.RoundedCornerSpots = 30;
      ret.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
      float[] dashPattern = { 6.0f, 6.0f, 6.0f, 6.0f };
      ret.Pen.DashPattern = dashPattern;
      return ret;
    }

    /// <summary>
    /// Device groups are excluded from duplication.
    /// </summary>
    public override bool CanDuplicate() {
      return false;
    }

    /// <summary>
    /// Holding Ctrl returns true without adopting the dropped objects or updating any paths.
    /// </summary>
    public override bool OnSelectionDropped(GoObjectEventArgs evt, GoView view) {
      // 移動したオブジェクトをgroupの子供にしつつ、directoryPathを更新
      // Ctrlキーは操作する
      if (view.LastInput.Control) {
        return true;
      }
      DesignerDrawView docView = view as DesignerDrawView;
      if (null == docView) {
        return false;
      }
      bool ret = true;

      view.StartTransaction();

      {
        // Records each node's directory path before adoption. A selected group also contributes
        // its contained devices, speakers and groups, because their paths change with it. The
        // ContainsKey checks keep the first recorded path when a node is reached twice.
        Dictionary<GoNode, string> defaults = new Dictionary<GoNode, string>();
        foreach (GoObject obj in view.Selection) {
          var node = obj as GoNode;
          if (null != node && !defaults.ContainsKey(node)) {
            IDesignerNode objWait = obj as IDesignerNode;
            if (null != objWait) {
              defaults.Add(node, objWait.DirectoryPath);
              if (node is UserDefinedGroup) {
                GoCollection cols = new GoCollection();
                cols.AddRange(objWait.GetTypeMatchObjects(node, typeof(DeviceNode)));
                cols.AddRange(objWait.GetTypeMatchObjects(node, typeof(ExternalSpeakerNode)));
                cols.AddRange(objWait.GetTypeMatchObjects(node, typeof(UserDefinedGroup)));
                foreach (GoObject enumNode in cols) {
                  if (enumNode is GoNode nd) {
                    if (false == defaults.ContainsKey(nd)) {
                      IDesignerNode enumNodeWait = nd as IDesignerNode;
                      if (null != enumNodeWait) {
                        defaults.Add(nd, enumNodeWait.DirectoryPath);
                      }
                    }
                  }
                }
              }
            }
          }
        }

        GoCollection cols2 = new GoCollection();
        cols2.AddRange(view.Selection);
        // On success, the adopted objects are added back into the view's selection.
        ret = this.AddInObjects(cols2, view);
        if (ret) {
          view.Selection.AddRange(cols2);
        }

        List<Dictionary<string, object>> insVals = new List<Dictionary<string, object>>();
        List<Dictionary<string, object>> undoVals = new List<Dictionary<string, object>>();
        // Compares each recorded node's path after adoption. A node whose path changed yields an
        // insert row holding the new path and an undo row holding the old path, both tagged with
        // the object type and its unique ID.
        foreach(KeyValuePair<GoNode, string> pair in defaults) {
          IDesignerNode objWait = pair.Key as IDesignerNode;
          if (null == objWait) {
            continue;
          }

          // 元と同じ場合
          if (objWait.DirectoryPath == pair.Value) {
            continue;
          }

          Dictionary<string, object> insert = new Dictionary<string, object>();
          Dictionary<string, object> undo = new Dictionary<string, object>();
          insert.Add("sheet_uniq_id", docView.UniqueID);
          insert.Add("object_dir_path", objWait.DirectoryPath);
          undo.Add("sheet_uniq_id", docView.UniqueID);
          undo.Add("object_dir_path", pair.Value);
          if (pair.Key is DeviceNode) {
            DeviceNode node = pair.Key as DeviceNode;
            insert.Add("object_type", "virtual_device");
            insert.Add("dev_uniq_id", node.DeviceUID);
            undo.Add("object_type", "virtual_device");
            undo.Add("dev_uniq_id", node.DeviceUID);
          }
          else if(pair.Key is ExternalSpeakerNode) {
            ExternalSpeakerNode node = pair.Key as ExternalSpeakerNode;
            insert.Add("object_type", "external_device");
            insert.Add("extdev_uniq_id", node.DeviceUID);
            undo.Add("object_type", "external_device");
            undo.Add("extdev_uniq_id", node.DeviceUID);
          }
          else if (pair.Key is UserDefinedGroup) {
            UserDefinedGroup node = pair.Key as UserDefinedGroup;
            insert.Add("object_type", "user_defined_group");
            insert.Add("udgroup_uniq_id", node.GroupUID);
            undo.Add("object_type", "user_defined_group");
            undo.Add("udgroup_uniq_id", node.GroupUID);
          }

          insVals.Add(insert);
          undoVals.Add(undo);
        }

        // UDG内のオブジェクトのディレクトリパス変更を通知
        if (0 < insVals.Count) {
          ret = ConnectorInterface.set("main_application_set_object_class", new Dictionary<string, object>(), insVals);
        }
        if (ret) {
          if (0 < insVals.Count || 0 < undoVals.Count) {
            // undoコマンドを登録
            Dictionary<string, object> undoCommand = new Dictionary<string, object>();
            undoCommand.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
            // The rows with new paths travel as the change's new value and the rows with old paths
            // as its old value, so reverting change 10003 sends the old paths back.
            undoCommand.Add(DesignerDocument.UNDO_DATA_VALS, insVals);

            Dictionary<string, object> redoCommand = new Dictionary<string, object>();
            redoCommand.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
            redoCommand.Add(DesignerDocument.UNDO_DATA_VALS, undoVals);

            this.Document.RaiseChanged(10003, 10003,
                                        this, 0, redoCommand, RectangleF.Empty, 0, undoCommand, RectangleF.Empty);
          }
        }
      }

      // Reached on every path after StartTransaction, so the transaction is always closed, even
      // when adoption or the connector call fails.
      view.FinishTransaction("UserDefinedGroup droped");

      return ret;
    }

    /// <summary>
    /// Acts only in a DesignerDrawView and only when this group is the innermost group under the
    /// drop point. Every other case goes straight to the base method.
    /// </summary>
    public override bool OnSelectionDropReject(GoObjectEventArgs evt, GoView view) {
      if (false == (view is DesignerDrawView)) {
        return base.OnSelectionDropReject(evt, view);
      }

      DesignerGroup group = this.PickDesignerGroup(evt.DocPoint, false);
      if (group != this) {
        return base.OnSelectionDropReject(evt, view);
      }

      if (null != this.Document) {
        // UD Groupに入る場合、3層を超えていると不許可
        UserDefinedGroup draging = (view.Tool as GoDrawToolDragging).DragSelectionOriginalObject as UserDefinedGroup;
        if (null != draging) {
          // When the dragged object is a group, the drop is refused if this group's own path
          // already has three or more segments.
          string[] structures = this.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
          if (structures.Count() >= 3) {
            evt.DragEventArgs.Effect = DragDropEffects.None;
          }
          else {
            // Otherwise it measures how deep the dragged group's nested groups reach below it. For
            // example, if the dragged group is "A/B" (2 segments) and its deepest inner group is
            // "A/B/C/D" (4), the depth is 2 and the drop is allowed. A deepest path of 5 segments
            // gives 3, and the drop is refused.
            int hierarchyNum = 0;
            foreach (GoObject obj in draging.GetTypeMatchObjects(draging, typeof(UserDefinedGroup))) {
              if (obj is UserDefinedGroup childgroup) {
                structures = childgroup.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                if (hierarchyNum < structures.Count()) {
                  hierarchyNum = structures.Count();
                }
              }
            }

            structures = draging.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
            hierarchyNum -= structures.Count();
            if (3 <= hierarchyNum) {
              evt.DragEventArgs.Effect = DragDropEffects.None;
            }
          }
        }

        // Highlights the border in yellow while the drop is still allowed. SkipsUndoManager keeps
        // this visual change out of the undo history.
        if (evt.DragEventArgs.Effect != DragDropEffects.None) {
          Document.SkipsUndoManager = true;
          (Icon as DesignerRectangle).PenColor = System.Drawing.Color.Yellow;
          Document.SkipsUndoManager = false;
        }
      }

      return base.OnSelectionDropReject(evt, view);
    }

    /// <summary>
    /// Restores the saved border color and the dash pattern, again without recording an undo entry.
    /// This clears the yellow highlight set in OnSelectionDropReject.
    /// </summary>
    public override bool OnEnterLeave(GoObject from, GoObject to, GoView view) {
      DesignerRectangle rect = Icon as DesignerRectangle;
      if (null != Document) {
        Document.SkipsUndoManager = true;
        rect.PenColor = m_oldBorderColor;
        rect.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        float[] dashPattern = { 6.0f, 6.0f, 6.0f, 6.0f };
        rect.Pen.DashPattern = dashPattern;
        Document.SkipsUndoManager = false;
      }

      return base.OnEnterLeave(from, to, view);
    }
    #endregion

    #region option
    public override void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) {
      base.Changed(subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
    }

    /// <summary>
    /// Always returns true. Because both GroupUID and UniqueID read this field, it changes both.
    /// </summary>
    public bool _SetGroupUID(string groupUID) {
      bool ret = true;
      m_groupUID = groupUID;
      return ret;
    }

    /// <summary>
    /// Runs after the base method whatever that method returns. It re-applies the dash pattern and
    /// saves the new pen color, so a later hover restores this color rather than the one set in
    /// Initialize.
    /// </summary>
    public override bool SetBorderColor(List<Dictionary<string, object>> vals, bool notify) {
      bool ret = base.SetBorderColor(vals, notify);

      DesignerRectangle rect = Icon as DesignerRectangle;
      rect.Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
      float[] dashPattern = { 6.0f, 6.0f, 6.0f, 6.0f };
      rect.Pen.DashPattern = dashPattern;
      m_oldBorderColor = rect.PenColor;

      return ret;
    }
    #endregion

    #region property method
    public string GroupUID {
      get {
        return this.m_groupUID;
      }
    }
    public override string UniqueID {
      get {
        return this.m_groupUID;
      }
    }
    public override bool IsSelfContained {
      get {
        return true;
      }
    }
    /// <summary>
    /// Returns an empty string when there is no TopLabel.
    /// </summary>
    public string GroupLabel {
      get {
        if (null == TopLabel) {
          return string.Empty;
        }
        return TopLabel.Text;
      }
    }
    /// <summary>
    /// Reads only the first row. A row without udgroup_label is treated as an empty label, which
    /// clears any existing label. It returns false when vals is null or empty, or when the label is
    /// unchanged. A change is recorded through Changed with the UDGROUP_LABEL sub-hint so undo can
    /// replay it. The notification is sent only when notify is set and GetNotifyKey succeeds.
    /// </summary>
    public virtual bool SetUserDefinedGroupLabel(List<Dictionary<string, object>> vals, bool notify) {
      if (null == vals || 0 >= vals.Count) {
        return false;
      }

      Dictionary<string, object> val = vals[0];
      string oldval = this.Label.Text;
      string newval = string.Empty;
      if (val.ContainsKey("udgroup_label")) {
        newval = val["udgroup_label"].ToString();
      }

      if (oldval != newval) {
        this.Label.Text = newval;
        this.Changed((int)UserDefinedGroupSubHint.UDGROUP_LABEL, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty);
        List<Dictionary<string, object>> vlist = new List<Dictionary<string, object>>();
        Dictionary<string, object> veach = new Dictionary<string, object>();
        veach.Add("udgroup_unique_id", this.GroupUID);
        veach.Add("udgroup_label", this.GroupLabel);
        if (notify) {
          vlist.Add(veach);
          Dictionary<string, object> key = new Dictionary<string, object>();
          if (this.GetNotifyKey(ref key)) {
            ConnectorInterface.notify("designer_notify_set_udgroup_label", key, vlist);
          }
        }
      }
      else {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Handles replayed changes. A label sub-hint builds a notification here. Every other sub-hint
    /// goes to the base method, and command stays empty so nothing extra is sent from this method.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo) {
      string command = string.Empty;
      List<Dictionary<string, object>> edits = new List<Dictionary<string, object>>();
      Dictionary<string, object> eachone = new Dictionary<string, object>();
      if (e.SubHint == (int)UserDefinedGroupSubHint.UDGROUP_LABEL) {
        ChangedValueForUserDefinedGroupLabel(ref command, ref eachone, e, undo);
      }
      else {
        base.ChangeValue(e, undo);
      }

      if (command != string.Empty && 0 < eachone.Count) {
        edits.Add(eachone);
        Dictionary<string, object> key = new Dictionary<string, object>();
        if (this.GetNotifyKey(ref key)) {
          ConnectorInterface.notify(command, key, edits);
        }
      }
    }

    /// <summary>
    /// Picks the label that the replay restores. On undo this is e.OldValue, otherwise e.NewValue,
    /// and it is stored as "oldval". For example, after a change from "Rack" to "Stage", undo sends
    /// "Rack" and redo sends "Stage". If the two values are equal, no row is added, so ChangeValue
    /// sends nothing. The method always returns true.
    /// </summary>
    private bool ChangedValueForUserDefinedGroupLabel(ref string cmd,
                                                      ref Dictionary<string, object> val,
                                                      GoChangedEventArgs e, bool undo) {
      string oldval = string.Empty;
      string newval = string.Empty;

      if (undo) {
        oldval = (string)e.OldValue;
        newval = (string)e.NewValue;
      }
      else {
        oldval = (string)e.NewValue;
        newval = (string)e.OldValue;
      }

      cmd = "designer_notify_set_udgroup_label";
      if (oldval != newval) {
        val.Add("udgroup_label", oldval);
      }
      return true;
    }
    #endregion

    #region contextmenu
    /// <summary>
    /// A view that is not a DesignerDrawView returns false without opening the editor or calling
    /// the base method.
    /// </summary>
    public override bool OnDoubleClick(GoInputEventArgs evt, GoView view) {
      DesignerDrawView docView = view as DesignerDrawView;
      if (null == docView) {
        return false;
      }

      docView.OpenEditor();

      return base.OnDoubleClick(evt, view);
    }

    /// <summary>
    /// Builds a new menu on each call, with the menu's Tag set to this group. The Cut, Copy, Paste,
    /// Paste to Device Group and Unpack Device Group items are enabled according to the view's
    /// state.
    /// </summary>
    public override ContextMenuStrip GetContextMenuStrip(GoView view) {
      DesignerDrawView docView = view as DesignerDrawView;

      // method gets
      GoCollection col_device = this.GetTypeMatchObjects(this, typeof(DeviceNode));

      ToolStripMenuItem item;

      DesignerContextMenu devicemenu = new DesignerContextMenu(view);
      DesignerContextMenu menu = new DesignerContextMenu(view) {
        Tag = this,
        Font = DesignerDefine.CONTEXT_DEFAULT_FONT,
      };

      // Open Group Editor
      item = new ToolStripMenuItem("Open Group Editor", null, docView.OnClickOpenEditor);
      // Enabled only when GetTypeMatchObjects finds at least one DeviceNode in this group.
      item.Enabled = 0 < col_device.Count;
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Cut
      item = new ToolStripMenuItem("Cut", Properties.Resources.cut, docView.OnClickCut);
      item.Enabled = docView.CanCut();
      menu.Items.Add(item);

      // Copy
      item = new ToolStripMenuItem("Copy", Properties.Resources.copy, docView.OnClickCopy);
      item.Enabled = docView.CanCopy();
      menu.Items.Add(item);

      // Paste
      item = new ToolStripMenuItem("Paste", Properties.Resources.paste, docView.OnClickPaste);
      item.Enabled = docView.CanPaste();
      menu.Items.Add(item);

      // Paste to Device Group
      item = new ToolStripMenuItem("Paste to Device Group", null, this.onClickPasteToGroup);
      item.Enabled = docView.CanPasteToGroup();
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Delete
      item = new ToolStripMenuItem("Delete", null, docView.OnClickDelete);
      item.Enabled = true;
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Select All
      item = new ToolStripMenuItem("Select All");
      item.Enabled = true;
      item.DropDownItems.Clear();
      item.DropDownItems.Add(new ToolStripMenuItem("All", null, this.onClickSelectAll));
      item.DropDownItems.Add(new ToolStripMenuItem("All Devices", null, this.onClickSelectAllDevices));
      item.DropDownItems.Add(new ToolStripMenuItem("All Wires", null, this.onClickSelectAllWires));
      item.DropDownItems.Add(new ToolStripMenuItem("All Graphics", null, this.onClickSelectAllGraphics));
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Linked Preset Manager for Group
      item = new ToolStripMenuItem("Linked Preset Manager for Group", null, this.onClickLinkedPresetManagerForGroup);
      item.Enabled = true;
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Unpack Device Group
      item = new ToolStripMenuItem("Unpack Device Group", null, docView.OnClickUnpackGroup);
      item.Enabled = docView.CanUnpackGroup();
      menu.Items.Add(item);
      menu.Items.Add(new ToolStripSeparator());

      // Bring to Front
      item = new ToolStripMenuItem("Bring to Front", null, docView.OnClickBringToFront);
      item.Enabled = true;
      menu.Items.Add(item);

      // Send to back
      item = new ToolStripMenuItem("Send to Back", null, docView.OnClickSendToBack);
      item.Enabled = true;
      menu.Items.Add(item);

      return menu;
    }

    /// <summary>
    /// Walks up through owner items until it reaches the DesignerContextMenu. It converts the
    /// menu's screen location into client coordinates and then document coordinates, so the paste
    /// lands where the menu opened. If no such menu is found, nothing is pasted.
    /// </summary>
    protected virtual void onClickPasteToGroup(object sender, EventArgs e) {
      ToolStripMenuItem item = sender as ToolStripMenuItem;
      ProjectDrawView view = DesignerContextMenu.FindView(item) as ProjectDrawView;
      if (null == view) {
        return;
      }

      DesignerContextMenu parent = null;
      while (null != item && null != item.GetCurrentParent()) {
        parent = item.GetCurrentParent() as DesignerContextMenu;
        if (null != parent) {
          break;
        }
        item = item.OwnerItem as ToolStripMenuItem;
      }
      if (null != parent) {
        Point point = view.PointToClient(parent.Bounds.Location);
        var viewPoint = view.ConvertViewToDoc(point);
        view.PasteToGroup(viewPoint);
      }
    }

    /// <summary>
    /// Iterates only the group's direct children. For each designer node it also selects every
    /// attached link, which can include links whose other end lies outside the group.
    /// </summary>
    protected virtual void onClickSelectAll(object sender, EventArgs e) {
      ProjectDrawView docView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
      if (null == docView) {
        return;
      }

      docView.Selection.Clear();
      foreach(var obj in this) {
        if (!(obj is IDesignerObject)) {
          continue;
        }

        docView.Selection.Add(obj);

        DesignerNode node = obj as DesignerNode;
        if (null != node) {
          foreach (IGoLink link in node.Links) {
            DesignerLink dlink = (DesignerLink)link;
            docView.Selection.Add(dlink);
          }
        }
      }

      docView.NotifySelectObject();
    }

    /// <summary>
    /// Selects the device and external speaker nodes that are direct children of the group,
    /// replacing the current selection.
    /// </summary>
    protected virtual void onClickSelectAllDevices(object sender, EventArgs e) {
      ProjectDrawView docView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
      if (null == docView) {
        return;
      }

      GoCollection selection = new GoCollection();
      foreach (GoObject obj in this) {
        if (obj is DeviceNode || obj is ExternalSpeakerNode) {
          selection.Add(obj);
        }
      }
      docView.Selection.Clear();
      docView.Selection.AddRange(selection);
      docView.NotifySelectObject();
    }

    /// <summary>
    /// Selects only the links that are direct children of the group. Links attached to its nodes
    /// but held elsewhere are not selected.
    /// </summary>
    protected virtual void onClickSelectAllWires(object sender, EventArgs e) {
      ProjectDrawView docView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
      if (null == docView) {
        return;
      }

      GoCollection selection = new GoCollection();
      foreach (GoObject obj in this) {
        if (obj is DesignerLink) {
          selection.Add(obj);
        }
      }
      docView.Selection.Clear();
      docView.Selection.AddRange(selection);
      docView.NotifySelectObject();
    }

    /// <summary>
    /// Selects the text nodes, lines and polygons that are direct children of the group.
    /// </summary>
    protected virtual void onClickSelectAllGraphics(object sender, EventArgs e) {
      ProjectDrawView docView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
      if (null == docView) {
        return;
      }

      GoCollection selection = new GoCollection();
      foreach (GoObject obj in this) {
        if (obj is TextNode || obj is Line || obj is Polygon) {
          selection.Add(obj);
        }
      }
      docView.Selection.Clear();
      docView.Selection.AddRange(selection);
      docView.NotifySelectObject();
    }

    /// <summary>
    /// Asks the main application to open the linked preset dialog for this group's UID. The
    /// connector's result is not checked.
    /// </summary>
    protected virtual void onClickLinkedPresetManagerForGroup(object sender, EventArgs e) {
      Dictionary<string, object> val = new Dictionary<string, object>();
      val.Add("udgroup_unique_id", this.GroupUID);
      ConnectorInterface.set("main_view_set_udgroup_linked_preset_dialog", val, new List<Dictionary<string, object>>());
    }
    #endregion

    #region UserDefinedGroup event
    protected virtual void onClickOnline(object sender, EventArgs e) {

    }
    protected virtual void onClickOffline(object sender, EventArgs e) {

    }
    /// <summary>
    /// Hands the unpack operation to the view's EditUnpackGroup.
    /// </summary>
    protected virtual void onClickUnpackGroup(object sender, EventArgs e) {
      ProjectDrawView docView = DesignerContextMenu.FindView(sender as ToolStripMenuItem) as ProjectDrawView;
      if (null == docView) {
        return;
      }

      docView.EditUnpackGroup();
    }

    /// <summary>
    /// Starts at 10014, so UDGROUP_LABEL is 10015. Changed uses it to tag label edits, and
    /// ChangeValue uses it to recognise them.
    /// </summary>
    protected enum UserDefinedGroupSubHint {
      SubHintStart = 10014,
      UDGROUP_LABEL,
    }
    #endregion
  }
}
