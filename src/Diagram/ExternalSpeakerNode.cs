/*
 * Models an external speaker on the diagram as a collapsible group whose look comes from the
 * database record under DatabaseKey and whose ports belong to an ExternalSpeakerInterface child.
 * Initialize builds the icon and label from that record and adds the interface, unless Loading is
 * set. SetStyleForDatabase writes the current look back to the same record. Label and model edits
 * go through SetSpeakerLabel and SetSpeakerModel, which record an undoable change and notify the
 * host through ConnectorInterface. ChangeValue replays those changes on undo or redo and sends the
 * restored value back to the host. The rest walks the interface's left-port links to list
 * connected DeviceNodes for menus, zone commands and the recall-preset dialog.
 */
using Designer.Common;
using Designer.Connector;
using Designer.Database;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Designer.Diagram
{
  [Serializable]
  class ExternalSpeakerNode : DesignerGroup, IPortGroupNode
  {
    #region "Types"
    /// <summary>
    /// Sub-hints tag this node's Changed records so ChangeValue can tell label and model changes
    /// apart from the base class's own changes.
    /// </summary>
    protected enum SpeakerSubHint
    {
      SubHintStart = 10015,
      /// <summary>
      /// Counting on from SubHintStart, SPEAKER_LABEL is 10016 and SPEAKER_MODEL is 10017.
      /// </summary>
      SPEAKER_LABEL,
      SPEAKER_MODEL,
    }
    #endregion
    #region "Constants"
    public static readonly string DatabaseKey = "ExternalSpeaker";
    // The name the host keeps the speakers' definitions under (view_doc_get_speakers_info).
    public static readonly string ObjectName = DatabaseKey;
    #endregion
    #region "Fields"
    string m_deviceUID = string.Empty;
    string m_modelName = string.Empty;
    string m_categoryName = string.Empty;
    int m_way;
    /// <summary>
    /// Text put into TopLabel by Initialize; the constructors and the five-argument Initialize fill
    /// it.
    /// </summary>
    string m_defaultLabel = string.Empty;
    #endregion
    #region "Public Properties"
    /// <summary>
    /// The diagram identity of a speaker is its device UID.
    /// </summary>
    public override string UniqueID { get { return DeviceUID; } }
    public override bool IsSelfContained { get { return true; } }
    public override bool IsTopObject { get { return true; } }
    public string DeviceUID { get { return m_deviceUID; } }
    public string ModelName { get { return m_modelName; } }
    public string CategoryName { get { return m_categoryName; } }
    public string DeviceLabel { get { return (null != TopLabel ? TopLabel.Text : string.Empty); } }
    public int Way { get { return m_way; } }
    /// <summary>
    /// Always collapsible; the setter discards any assigned value.
    /// </summary>
    public override bool Collapsible { get { return true; } set { } }
    /// <summary>
    /// Looked up from the database singleton on every access rather than cached.
    /// </summary>
    public override DBObject DatabaseInfo { get { return DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey); } }
    public override bool Loading { get { return base.Loading; } set { base.Loading = value; } }
    #endregion
    #region "Constructors and Destructor"
    /// <summary>
    /// Stores the identity fields only; the category stays empty until the five-argument Initialize
    /// or a model change sets it.
    /// </summary>
    public ExternalSpeakerNode(string devUID, string model, int way, string label)
    {
      m_deviceUID = devUID;
      m_modelName = model;
      m_defaultLabel = label;
      m_way = way;
    }
    public ExternalSpeakerNode()
    {
    }
    #endregion
    #region "Public Methods"
    /// <summary>
    /// Initializing is raised around the whole set-up so that changes made here can be told apart
    /// from user edits.
    /// </summary>
    public override void Initialize(string uid)
    {
      Initializing = true;
      base.Initialize(uid);
      if (null != TopLabel)
      {
        TopLabel.Text = m_defaultLabel;
      }
      // Interfaces are built only for a fresh node; while Loading is set, as in the five-argument
      // overload, no ExternalSpeakerInterface is added here.
      if (false == Loading)
      {
        // create interface
        List<ExternalSpeakerInterface> interfaces = CreateInterfaces();
        foreach (ExternalSpeakerInterface intf in interfaces)
        {
          this.Add(intf);
        }
      }
      // Wiring steps and the label length limit come from the database record; without the record
      // they keep their base values.
      DBExternalSpeaker dbinfo = DatabaseInfo as DBExternalSpeaker;
      if (null != dbinfo)
      {
        FromEndSegmentLengthStep = dbinfo.OutputWiringStep;
        ToEndSegmentLengthStep = dbinfo.InputWiringStep;
        TopLabel.Maximum = 48;
      }
      // Every node starts collapsed, whatever IsExpanded was before.
      SetExpand(false);
      Initializing = false;
    }
    /// <summary>
    /// Loading is held true across the call, so the single-argument Initialize skips
    /// CreateInterfaces for nodes built this way.
    /// </summary>
    public void Initialize(string uid, string model, string category, int way, string label)
    {
      Loading = true;
      m_deviceUID = uid;
      m_modelName = model;
      m_categoryName = category;
      m_way = way;
      m_defaultLabel = label;
      Initialize(uid);
      Loading = false;
    }
    /// <summary>
    /// Places each interface relative to the icon: with the icon at (100,50) and an OffsetLocation
    /// of (10,20), the interface goes to (110,70). Returns false only when the node is not yet in a
    /// document.
    /// </summary>
    public override bool InitializeLayout()
    {
      if (null == Document)
      {
        return false;
      }
      List<DesignerNode> intfs = GetTypeMatchObjects(this, typeof(ExternalSpeakerInterface)).OfType<DesignerNode>().ToList();
      foreach (DesignerNode intf in intfs)
      {
        ExternalSpeakerInterface speakerIntf = intf as ExternalSpeakerInterface;
        if (null == speakerIntf)
        {
          continue;
        }
        speakerIntf.Location = new PointF(Icon.Location.X + speakerIntf.OffsetLocation.X, Icon.Location.Y + speakerIntf.OffsetLocation.Y);
        speakerIntf.LayoutChildren(null);
      }
      return true;
    }
    /// <summary>
    /// Copies the node's current font, colours, sizes, wiring steps and expand state into the
    /// database record that CreateIcon and CreateTopLabel read. Fails if the record is missing or
    /// the icon is not a DesignerRectangle.
    /// </summary>
    public override bool SetStyleForDatabase()
    {
      DBExternalSpeaker dbinfo = DatabaseInfo as DBExternalSpeaker;
      if (null == dbinfo)
      {
        return false;
      }
      DesignerRectangle r = Icon as DesignerRectangle;
      if (null == r)
      {
        return false;
      }
      // icon styles
      dbinfo.FontName = TopLabel.PointFont.Name;
      dbinfo.FontSize = TopLabel.PointFont.Size;
      // Each style flag is tested on its own bit, so a Bold|Italic font sets both FontBold and
      // FontItalic.
      dbinfo.FontBold = (FontStyle.Bold == (TopLabel.PointFont.Style & FontStyle.Bold) ? true : false);
      dbinfo.FontItalic = (FontStyle.Italic == (TopLabel.PointFont.Style & FontStyle.Italic) ? true : false);
      dbinfo.FontStrikeout = (FontStyle.Strikeout == (TopLabel.PointFont.Style & FontStyle.Strikeout) ? true : false);
      dbinfo.FontUnderline = (FontStyle.Underline == (TopLabel.PointFont.Style & FontStyle.Underline) ? true : false);
      dbinfo.FontColor = TopLabel.TextColor;
      dbinfo.BackColor = r.BrushColor;
      dbinfo.ForeColor = r.BrushForeColor;
      dbinfo.BorderColor = r.PenColor;
      dbinfo.BrushStyle = r.BrushStyle.ToString();

      dbinfo.OutputWiringStep = FromEndSegmentLengthStep;
      dbinfo.InputWiringStep = ToEndSegmentLengthStep;
      // Width and Height hold the icon's current size and HiddenWidth and HiddenHeight the other
      // state's size; CreateIcon uses Expanded to decide which pair is which.
      dbinfo.Width = r.Size.Width;
      dbinfo.Height = r.Size.Height;
      dbinfo.HiddenWidth = HiddenSize.Width;
      dbinfo.HiddenHeight = HiddenSize.Height;
      dbinfo.Expanded = IsExpanded;
      return true;
    }
    public override string GetObjectName() { return DatabaseKey; }
    #endregion
    #region "Protected Methods - Create Objects"
    /// <summary>
    /// Builds the icon at its collapsed size. If Expanded was saved as true, Width and Height are
    /// the expanded size: for Width 200, Height 120 and Hidden 80x40, the icon and CollapseSize
    /// become 80x40 and ExpandSize 200x120. If Expanded was false, the two pairs swap roles.
    /// </summary>
    protected override GoObject CreateIcon()
    {
      DesignerRectangle rect = new DesignerRectangle();
      DBExternalSpeaker dbinfo = DatabaseInfo as DBExternalSpeaker;
      if (null != dbinfo)
      {
        SizeF declare;
        SizeF abbreviation;
        if (dbinfo.Expanded)
        {
          declare = new SizeF(dbinfo.Width, dbinfo.Height);
          abbreviation = new SizeF(dbinfo.HiddenWidth, dbinfo.HiddenHeight);
        }
        else
        {
          declare = new SizeF(dbinfo.HiddenWidth, dbinfo.HiddenHeight);
          abbreviation = new SizeF(dbinfo.Width, dbinfo.Height);
        }
        rect.Size = abbreviation;
        CollapseSize = abbreviation;
        ExpandSize = declare;
        rect.BrushColor = dbinfo.BackColor;
        rect.BrushForeColor = dbinfo.ForeColor;
        rect.PenColor = dbinfo.BorderColor;
        GoBrushStyle style;
        // An unparsable brush style leaves the rectangle's default style in place.
        if (Enum.TryParse<GoBrushStyle>(dbinfo.BrushStyle, out style))
        {
          rect.BrushStyle = style;
        }
      }
      return rect;
    }
    /// <summary>
    /// Builds the top label's font from the stored name, size and style flags, using the default
    /// label font's unit and charset. The point font is kept for saving and a pixel font is
    /// converted from it for drawing.
    /// </summary>
    protected override DesignerText CreateTopLabel()
    {
      LabelText label = new LabelText();
      DBExternalSpeaker dbinfo = DatabaseInfo as DBExternalSpeaker;
      if (null != dbinfo)
      {
        FontStyle style = FontStyle.Regular;
        if (dbinfo.FontBold)
        {
          style |= FontStyle.Bold;
        }
        if (dbinfo.FontItalic)
        {
          style |= FontStyle.Italic;
        }
        if (dbinfo.FontStrikeout)
        {
          style |= FontStyle.Strikeout;
        }
        if (dbinfo.FontUnderline)
        {
          style |= FontStyle.Underline;
        }
        Font ptFont = new Font(dbinfo.FontName, dbinfo.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
            DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);
        Font pixFont;
        FontConvertion.ConvertUnitPt2Pix(ptFont, out pixFont);
        label.PointFont = ptFont;
        label.Font = pixFont;
        label.TextColor = dbinfo.FontColor;
      }
      return label;
    }
    /// <summary>
    /// Collapsible is always true here, so a collapse handle is always created.
    /// </summary>
    protected override CollapsibleHandle CreateCollapsibleButton()
    {
      if (!Collapsible)
      {
        return null;
      }
      return new CollapsibleHandle();
    }
    /// <summary>
    /// This group makes no ports of its own; every port lookup below goes through its
    /// ExternalSpeakerInterface child.
    /// </summary>
    protected override List<DesignerPort> CreateLeftPorts() { return null; }
    protected override List<DesignerPort> CreateRightPorts() { return null; }
    protected override List<DesignerPort> CreateTopPorts() { return null; }
    protected override List<DesignerPort> CreateBottomPorts() { return null; }
        /// <summary>
        /// Makes at most one interface, positioned by the first InterfaceInfo entry in the record.
        /// Returns an empty list when there is no record or no interface info.
        /// </summary>
        protected virtual List<ExternalSpeakerInterface> CreateInterfaces()
        {
            List<ExternalSpeakerInterface> intfs = new List<ExternalSpeakerInterface>();
            DBExternalSpeaker dbinfo = DatabaseInfo as DBExternalSpeaker;
            if (null == dbinfo)
            {
                return intfs;
            }

            ExternalSpeakerInterface intf = new ExternalSpeakerInterface(ModelName, string.Empty, Way, string.Empty);
            if (null == intf)
            {
                return intfs;
            }
            if (0 >= dbinfo.InterfaceInfoList.Count)
            {
                return intfs;
            }
            InterfaceInfo intfDB = dbinfo.InterfaceInfoList.First();
            if (null == intfDB)
            {
                return intfs;
            }

            // The interface gets a fresh GUID as its own ID, separate from the speaker's
            // DeviceUID.
            intf.Initialize(GuidCreator.NewGuid());
            intf.OffsetLocation = new PointF(intfDB.OffsetX, intfDB.OffsetY);
            intfs.Add(intf);

            return intfs;
        }
        /// <summary>
        /// The interfaces are laid out again after the base layout so that their port positions
        /// follow the group's new geometry.
        /// </summary>
        public override void LayoutChildren(GoObject childchanged)
    {
      base.LayoutChildren(childchanged);
      LayoutInterfaces();
    }
    /// <summary>
    /// Only while collapsed: every port of every child node is pinned to the matching edge midpoint
    /// of the icon, so links end at the collapsed box rather than at hidden children.
    /// </summary>
    protected override void LayoutInObjectsPorts()
    {
      if (!Collapsible) { return; }
      if (IsExpanded) { return; }
      List<DesignerNode> nodes = GetTypeMatchObjects(this, typeof(DesignerNode)).OfType<DesignerNode>().ToList();
      foreach (DesignerNode node in nodes)
      {
        DesignerNode d = node as DesignerNode;
        if (null == d)
        {
          continue;
        }

        for (int i = 0; i < d.LeftPortsCount; i++)
        {
          GoPort port = d.GetLeftPort(i);
          if (null == port)
          {
            continue;
          }

          port.SetSpotLocation(GoObject.MiddleLeft, Icon, GoObject.MiddleLeft);
        }
        for (int i = 0; i < d.RightPortsCount; i++)
        {
          GoPort port = d.GetRightPort(i);
          if (null == port)
          {
            continue;
          }

          port.SetSpotLocation(GoObject.MiddleRight, Icon, GoObject.MiddleRight);
        }
        for (int i = 0; i < d.TopPortsCount; i++)
        {
          GoPort port = d.GetTopPort(i);
          if (null == port)
          {
            continue;
          }

          port.SetSpotLocation(GoObject.MiddleTop, Icon, GoObject.MiddleTop);
        }
        for (int i = 0; i < d.BottomPortsCount; i++)
        {
          GoPort port = d.GetBottomPort(i);
          if (null == port)
          {
            continue;
          }

          port.SetSpotLocation(GoObject.MiddleBottom, Icon, GoObject.MiddleBottom);
        }
      }
    }
    /// <summary>
    /// Does nothing until the node belongs to a document.
    /// </summary>
    protected virtual void LayoutInterfaces()
    {
      if (null == Document)
      {
        return;
      }

      List<DesignerNode> intfs = GetTypeMatchObjects(this, typeof(ExternalSpeakerInterface)).OfType<DesignerNode>().ToList();
      foreach (DesignerNode intf in intfs)
      {
        ExternalSpeakerInterface speakerIntf = intf as ExternalSpeakerInterface;
        if (null == speakerIntf)
        {
          continue;
        }

        speakerIntf.LayoutChildren(null);
      }
    }
    /// <summary>
    /// Undo and redo entry point. Label and model sub-hints are handled here and sent to the host;
    /// all other hints go to the base class. The host is told only when a handler set a command and
    /// added at least one value.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      string cmd = string.Empty;
      List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
      Dictionary<string, object> v = new Dictionary<string, object>();
      if ((int)SpeakerSubHint.SPEAKER_LABEL == e.SubHint)
      {
        ChangedValueForSpeakerLabel(ref cmd, ref v, e, undo);
      }
      else if ((int)SpeakerSubHint.SPEAKER_MODEL == e.SubHint)
      {
        ChangedValueForSpeakerModel(ref cmd, ref v, e, undo);
      }
      else
      {
        base.ChangeValue(e, undo);
      }

      // Identical old and new labels leave v empty, so nothing is sent; a model string that splits
      // into fewer than three parts does the same.
      if (string.Empty != cmd && 0 < v.Count)
      {
        vals.Add(v);
        Dictionary<string, object> key = new Dictionary<string, object>();
        if (GetNotifyKey(ref key))
        {
          ConnectorInterface.notify(cmd, key, vals);
        }
      }
    }
    /// <summary>
    /// Picks the value being restored: OldValue on undo, NewValue on redo. Only that value goes to
    /// the host, under extdev_label, and only when it differs from the other one.
    /// </summary>
    private bool ChangedValueForSpeakerLabel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
    {
      string old = string.Empty;
      string now = string.Empty;
      if (undo)
      {
        old = (string)e.OldValue; now = (string)e.NewValue;
      }
      else
      {
        old = (string)e.NewValue; now = (string)e.OldValue;
      }
      cmd = "designer_notify_set_speaker_label";
      if (old != now)
      {
        val.Add("extdev_label", old);
      }
      return true;
    }
    /// <summary>
    /// Picks the restored value the same way as the label handler, then parses it as the
    /// "model:category:way" string built by SetSpeakerModel. For example, "SP1:Full:2" sets model
    /// SP1, category Full and way 2. The fields are written directly and also sent to the host.
    /// </summary>
    private bool ChangedValueForSpeakerModel(ref string cmd, ref Dictionary<string, object> val, GoChangedEventArgs e, bool undo)
    {
      string old = string.Empty;
      string now = string.Empty;
      if (undo)
      {
        old = (string)e.OldValue; now = (string)e.NewValue;
      }
      else
      {
        old = (string)e.NewValue; now = (string)e.OldValue;
      }
      cmd = "designer_notify_set_speaker_model";
      if (old != now)
      {
                string[] words = old.Split(':');
                if(3 <= words.Count()) {
                    m_modelName = words[0];
                    m_categoryName = words[1];
                    m_way = int.Parse(words[2]);
            val.Add("extdev_model", m_modelName);
            val.Add("extdev_category", m_categoryName);
            val.Add("extdev_speaker_way", m_way);
        }
        else
        {
          // Too few parts leaves the fields unchanged and v empty, so ChangeValue sends nothing.
          return false;
        }

      }
      return true;
    }
    #endregion
    #region "Inner command functions"
    /// <summary>
    /// Replaces the device UID without recording an undo step or notifying the host; always returns
    /// true.
    /// </summary>
    public bool _SetDeviceUID(string deviceUID)
    {
      bool ret = true;
      m_deviceUID = deviceUID;
      return ret;
    }

    #endregion
    #region "Command functions"
    /// <summary>
    /// Reads extdev_label from the first dictionary only. A changed label is recorded with the
    /// SPEAKER_LABEL sub-hint for undo and, if notify is set, sent to the host together with the
    /// device UID. An unchanged label still returns true.
    /// </summary>
    public virtual bool SetSpeakerLabel(List<Dictionary<string, object>> vals, bool notify)
    {
      if (null == vals || 0 >= vals.Count)
      {
        return false;
      }
      Dictionary<string, object> val = vals[0];
      if (!val.ContainsKey("extdev_label"))
      {
        return false;
      }
      string old = Label.Text;
      string now = val["extdev_label"].ToString();
      if (old != now)
      {
        Label.Text = now;
        Changed((int)SpeakerSubHint.SPEAKER_LABEL, 0, old, RectangleF.Empty, 0, now, RectangleF.Empty);

        List<Dictionary<string, object>> sets = new List<Dictionary<string, object>>();
        Dictionary<string, object> set = new Dictionary<string, object>();
        set.Add("extdev_uniq_id", DeviceUID);
        set.Add("extdev_label", now.ToString());
        if (notify)
        {
          sets.Add(set);
          Dictionary<string, object> key = new Dictionary<string, object>();
          if (GetNotifyKey(ref key))
          {
            ConnectorInterface.notify("designer_notify_set_speaker_label", key, sets);
          }
        }

      }
      return true;
    }
    /// <summary>
    /// Needs all three of extdev_model, extdev_category and extdev_speaker_way in the first
    /// dictionary. An empty model or category, or a way of 0, is rejected. The Changed record joins
    /// old and new values as "model:category:way" for ChangedValueForSpeakerModel to split again.
    /// </summary>
    public virtual bool SetSpeakerModel(List<Dictionary<string, object>> vals, bool notify)
    {
      if (null == vals || 0 >= vals.Count)
      {
        return false;
      }
      Dictionary<string, object> val = vals[0];
      string oldModel = ModelName;
      string oldCategory = CategoryName;
      int oldWay = Way;
      string newModel = string.Empty;
      string newCategory = string.Empty;
      int newWay = 0;
      if (val.ContainsKey("extdev_model") && val.ContainsKey("extdev_category") && val.ContainsKey("extdev_speaker_way"))
      {
        newModel = val["extdev_model"].ToString();
        newCategory = val["extdev_category"].ToString();
        newWay = int.Parse(val["extdev_speaker_way"].ToString());
      }
      else
      {
        return false;
      }
      if (newModel == string.Empty || newCategory == string.Empty || newWay == 0)
      {
        return false;
      }
      if (oldModel != newModel || oldCategory != newCategory || oldWay != newWay)
      {
        m_modelName = newModel;
        m_categoryName = newCategory;
        m_way = newWay;
        Changed((int)SpeakerSubHint.SPEAKER_MODEL, 0, oldModel + ":" + oldCategory + ":" + oldWay.ToString(), RectangleF.Empty, 0, newModel + ":" + newCategory + ":" + newWay.ToString(), RectangleF.Empty);

        // Every interface child gets the new model so that its ports can follow it.
        List<DesignerNode> objs = GetTypeMatchObjects(this, typeof(ExternalSpeakerInterface)).OfType<DesignerNode>().ToList();
        foreach (DesignerNode obj in objs)
        {
          ExternalSpeakerInterface intf = obj as ExternalSpeakerInterface;
          if (null != intf)
          {
            intf.SetModel(m_modelName, m_categoryName, string.Empty, m_way);
          }
        }
        // set expand size
        RectangleF inBounds = GetBoundsForInObjects(true);
        if (ExpandSize.Width < inBounds.Width)
        {
          ExpandSize = new SizeF(inBounds.Width, inBounds.Height);
        }
        if (ExpandSize.Height < inBounds.Height)
        {
          ExpandSize = new SizeF(ExpandSize.Width, inBounds.Height);
        }
        SetExpand(IsExpanded);

        if (notify)
        {
          List<Dictionary<string, object>> sets = new List<Dictionary<string, object>>();
          Dictionary<string, object> set = new Dictionary<string, object>();
          set.Add("extdev_uniq_id", DeviceUID);
          set.Add("extdev_model", m_modelName.ToString());
          set.Add("extdev_label", Label.Text);
          set.Add("extdev_category", m_categoryName.ToString());
          set.Add("extdev_speaker_way", m_way.ToString());
          sets.Add(set);
          Dictionary<string, object> key = new Dictionary<string, object>();
          if (GetNotifyKey(ref key))
          {
            ConnectorInterface.notify("designer_notify_set_speaker_model", key, sets);
          }
        }
      }
      return true;
    }
    /// <summary>
    /// Once the base class accepts the new output wiring step, the links on each interface child
    /// are rerouted so that the new step shows at once.
    /// </summary>
    public override bool SetFromEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify)
    {
      bool ret = base.SetFromEndSegmentLengthStep(vals, notify);
      if (ret)
      {
        foreach (var obj in this)
        {
          ExternalSpeakerInterface spintf = obj as ExternalSpeakerInterface;
          if (null != spintf)
          {
            foreach (var intLink in spintf.Links)
            {
              (intLink as DesignerLink).UpdateRoute();
            }
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// Same as the output step: after a successful change, the links on each interface child are
    /// rerouted.
    /// </summary>
    public override bool SetToEndSegmentLengthStep(List<Dictionary<string, object>> vals, bool notify)
    {
      bool ret = base.SetToEndSegmentLengthStep(vals, notify);
      if (ret)
      {
        foreach (var obj in this)
        {
          ExternalSpeakerInterface spintf = obj as ExternalSpeakerInterface;
          if (null != spintf)
          {
            foreach (var intLink in spintf.Links)
            {
              (intLink as DesignerLink).UpdateRoute();
            }
          }
        }
      }
      return ret;
    }
    /// <summary>
    /// Adds the speaker's UID and database key only when the base key lacks them; the result is
    /// still the base class's return value.
    /// </summary>
    public override bool GetNotifyKey(ref Dictionary<string, object> key)
    {
      bool ret = base.GetNotifyKey(ref key);
      if (!key.ContainsKey("extdev_uniq_id"))
      {
        key.Add("extdev_uniq_id", DeviceUID);
      }
      if (!key.ContainsKey("object_db_key"))
      {
        key.Add("object_db_key", DatabaseInfo.DatabaseKey);
      }
      return ret;
    }
    /// <summary>
    /// Fills a single property dictionary for the host. Any exception, or a failed font lookup,
    /// returns false and leaves vals untouched.
    /// </summary>
    public override bool GetProperties(ref List<Dictionary<string, object>> vals)
    {
      try
      {
        DesignerRectangle icon = Icon as DesignerRectangle;
        if (null == icon)
        {
          return false;
        }
        // The minimum size runs from the icon's top-left corner to the far corner of the minimum
        // bounds: a right edge of 250 with the icon's left at 100 gives a min_width of 150.
        var max_bounds = GetMinimumBounds();
        SizeF min_size = new SizeF();
        min_size.Width = max_bounds.Right - icon.Left;
        min_size.Height = max_bounds.Bottom - icon.Top;
        Dictionary<string, object> val = new Dictionary<string, object>
      {
        {"extdev_model", ModelName},
        {"extdev_label", DeviceLabel},
        {"label_num_max", TopLabel.Maximum},
        {"object_font_color", DesignerColor.SimpleString(TopLabel.TextColor)},
        {"background_color", DesignerColor.SimpleString(icon.BrushColor)},
        {"object_foreground_color", DesignerColor.SimpleString(icon.BrushForeColor)},
        {"object_border_color", DesignerColor.SimpleString(icon.PenColor)},
        {"object_brush_style", icon.BrushStyle.ToString()},
        {"x", Location.X},
        {"y", Location.Y},
        {"width", Size.Width},
        {"height", Size.Height},
        {"max_width", MaxWidth},
        {"max_height", MaxHeight},
        {"min_width", min_size.Width},
        {"min_height", min_size.Height},
        {"object_output_wiring_step", FromEndSegmentLengthStep},
        {"object_input_wiring_step", ToEndSegmentLengthStep},
        {"object_hidden_width", HiddenSize.Width},
        {"object_hidden_height", HiddenSize.Height},
        {"object_expanded", IsExpanded},
      };
        if (!GetFontValue(ref val))
        {
          return false;
        }
        // vals is replaced rather than appended to.
        vals = new List<Dictionary<string, object>>();
        vals.Add(val);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
    #endregion
    /// <summary>
    /// Builds the speaker's context menu. Most actions go to the ProjectDrawView's handlers; the
    /// editor and recall entries are enabled only if at least one linked device supports the
    /// speaker library.
    /// </summary>
    public override System.Windows.Forms.ContextMenuStrip GetContextMenuStrip(GoView view)
    {
      ProjectDrawView view_ = view as ProjectDrawView;
      // The targets are the devices linked to the interface's left ports; their count also enables
      // "Add to Link Group".
      Dictionary<DesignerPort, DeviceNode> targets = GetLinkConnectedObjects();
      int num = targets.Count();
      bool SPLibSupported = false;
      foreach (var item in targets)
      {
        if (item.Value != null && item.Value.IsSupportedForSPLibrary)
        {
          SPLibSupported = true;
          break;
        }
      }
      DesignerContextMenu menu = new DesignerContextMenu(view)
      {
        Tag = this,
        Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT,
      };
      var image_check = SvgReaderInstance.instance().FromSVGIcon("check", Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
      // The check image and Checked state both show whether the node is expanded.
      var speaker_open = new System.Windows.Forms.ToolStripMenuItem("Open Speaker", IsExpanded ? image_check : null, view_.OnClickExpand);
      speaker_open.Enabled = true;
      speaker_open.Checked = IsExpanded;
      menu.Items.Add(speaker_open);

      var speaker_editopen = new System.Windows.Forms.ToolStripMenuItem("Open Speaker Editor", null, view_.OnClickOpenEditor);
      speaker_editopen.Enabled = SPLibSupported;
      menu.Items.Add(speaker_editopen);

      var speaker_editopens = new System.Windows.Forms.ToolStripMenuItem("Open Multiple Speaker Editor", null, view_.OnClickOpenMultipleSpeakerEditor);
      speaker_editopens.Enabled = SPLibSupported;
      menu.Items.Add(speaker_editopens);

      var speaker_recall = new System.Windows.Forms.ToolStripMenuItem("Recall Speaker Preset(s)", null, onClickLibraryRecall);
      speaker_recall.Enabled = SPLibSupported;
      menu.Items.Add(speaker_recall);

      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
      var icon_cut = SvgReaderInstance.instance().FromSVGIcon("cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
      var object_cut = new System.Windows.Forms.ToolStripMenuItem("Cut", icon_cut, view_.OnClickCut);
      object_cut.Enabled = true;
      object_cut.ShortcutKeyDisplayString = "Ctrl+X";
      menu.Items.Add(object_cut);

      var icon_copy = SvgReaderInstance.instance().FromSVGIcon("copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
      var object_copy = new System.Windows.Forms.ToolStripMenuItem("Copy", icon_copy, view_.OnClickCopy);
      object_copy.Enabled = true;
      object_copy.ShortcutKeyDisplayString = "Ctrl+C";
      menu.Items.Add(object_copy);

      var icon_paste = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);
      var object_paste = new System.Windows.Forms.ToolStripMenuItem("Paste", icon_paste, view_.OnClickPaste);
      object_paste.Enabled = view_.CanPaste();
      object_paste.ShortcutKeyDisplayString = "Ctrl+V";
      menu.Items.Add(object_paste);

      var object_paste_para = new System.Windows.Forms.ToolStripMenuItem("Paste Parameters");
      object_paste_para.Enabled = false;
      object_paste_para.ShortcutKeyDisplayString = "Shift+V";
      menu.Items.Add(object_paste_para);

      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
      var object_duplicate = new System.Windows.Forms.ToolStripMenuItem("Duplicate", null, view_.OnClickDuplicate);
      object_duplicate.Enabled = true;
      object_duplicate.ShortcutKeyDisplayString = "Ctrl+D";
      menu.Items.Add(object_duplicate);

      var object_delete = new System.Windows.Forms.ToolStripMenuItem("Delete", null, view_.OnClickDelete);
      object_delete.Enabled = true;
      menu.Items.Add(object_delete);

      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      var object_add_link_group = new System.Windows.Forms.ToolStripMenuItem("Add to Link Group");
      object_add_link_group.Enabled = (0) < num;
      // Fills the link group submenu with one entry per port plus "All", each listing "New Group"
      // and the existing zones.
      GetChMenu(ref object_add_link_group);
      menu.Items.Add(object_add_link_group);
      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
      var object_create_group = new System.Windows.Forms.ToolStripMenuItem("Create Device Group", null, view_.OnClickCreateGroup);
      object_create_group.Enabled = view_.CanCreateGroup();
      menu.Items.Add(object_create_group);
      menu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      var object_bringfront = new System.Windows.Forms.ToolStripMenuItem("Bring to Front", null, view_.OnClickBringToFront);
      object_bringfront.Enabled = true;
      menu.Items.Add(object_bringfront);

      var object_sendback = new System.Windows.Forms.ToolStripMenuItem("Send to Back", null, view_.OnClickSendToBack);
      object_sendback.Enabled = true;
      menu.Items.Add(object_sendback);

      return menu;
    }
    /// <summary>
    /// Finds the view that owns the menu item and opens the recall dialog there.
    /// </summary>
    protected virtual void onClickLibraryRecall(object sender, EventArgs e)
    {
      DesignerDrawView view = DesignerContextMenu.FindView(sender as System.Windows.Forms.ToolStripMenuItem) as DesignerDrawView;
      if (null == view)
      {
        return;
      }

      OpenRecallSpeakerPresetsDialog(view);
    }
    /// <summary>
    /// The sender is a "New Group" item. Its OwnerItem is a port submenu or "All", and that owner's
    /// Name (port name or "All") is what the view receives.
    /// </summary>
    protected virtual void onClickAddNewZone(object sender, EventArgs e)
    {
      System.Windows.Forms.ToolStripMenuItem parent1 = sender as System.Windows.Forms.ToolStripMenuItem;
      if (null == parent1)
      {
        return;
      }
      if (null == parent1.OwnerItem)
      {
        return;
      }
      ProjectDrawView view = DesignerContextMenu.FindView(parent1) as ProjectDrawView;
      if (null == view)
      {
        return;
      }
      view.AddTuningZoneBySpeakerFromSelection(parent1.OwnerItem.Name);
    }
    /// <summary>
    /// The clicked item's Name is the zone ID set in GetExistingZoneMenu, and its owner's Name is
    /// the port name or "All".
    /// </summary>
    protected virtual void onClickAddToZone(object sender, EventArgs e)
    {
      System.Windows.Forms.ToolStripMenuItem child = sender as System.Windows.Forms.ToolStripMenuItem;
      if (null == child)
      {
        return;
      }
      if (null == child.OwnerItem)
      {
        return;
      }
      ProjectDrawView view = DesignerContextMenu.FindView(child) as ProjectDrawView;
      if (null == view)
      {
        return;
      }
      view.AddTuningZoneItemBySpeakerFromSelection(child.Name, child.OwnerItem.Name);
    }
    protected virtual void onClickCreateUserDefinedGroup(object sender, EventArgs e)
    {
      ProjectDrawView view = DesignerContextMenu.FindView(sender as System.Windows.Forms.ToolStripMenuItem) as ProjectDrawView;
      if (null == view)
      {
        return;
      }
      view.EditCreateGroup();
    }
    /// <summary>
    /// Returns false and adds nothing when there is no interface child. Otherwise it adds one
    /// submenu per signal-port entry, keyed by port name, and then an "All" submenu last.
    /// </summary>
    protected virtual bool GetChMenu(ref System.Windows.Forms.ToolStripMenuItem item)
    {
      List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
      if (!GetSignalPorts(ref vals))
      {
        return false;
      }
      // Port entries from GetSignalPorts repeat once per link, so they are gathered by port name
      // here before items are added.
      SortDictionary<string, System.Windows.Forms.ToolStripMenuItem> zones = new SortDictionary<string, System.Windows.Forms.ToolStripMenuItem>();
      foreach (var portInfo in vals)
      {
        if (portInfo.ContainsKey("in_port_index") || portInfo.ContainsKey("in_port_name") || portInfo.ContainsKey("in_port_label"))
        {
          string portIndex = portInfo["in_port_index"].ToString();
          string portName = portInfo["in_port_name"].ToString();
          string portLabel = portInfo["in_port_label"].ToString();
          var child = new System.Windows.Forms.ToolStripMenuItem(portName, null);
          child.Name = portName;
          child.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem("New Group", null, onClickAddNewZone));
          GetExistingZoneMenu(ref child);
          zones.Add(portName, child);
        }
      }
      foreach (var zone in zones)
      {
        item.DropDownItems.Add(zone.Value);
      }
      var parent = new System.Windows.Forms.ToolStripMenuItem("All", null);
      parent.Name = "All";
      parent.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem("New Group", null, onClickAddNewZone));
      GetExistingZoneMenu(ref parent);
      item.DropDownItems.Add(parent);
      return true;
    }
    /// <summary>
    /// Asks the host for zones through sc_cmd:zone. The separator is added only when zones came
    /// back, and the zones are sorted by label before being added under it.
    /// </summary>
    protected virtual bool GetExistingZoneMenu(ref System.Windows.Forms.ToolStripMenuItem item)
    {
      List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
      if (!ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref vals))
      {
        return false;
      }
      if (0 < vals.Count)
      {
        item.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
      }
      SortDictionary<string, System.Windows.Forms.ToolStripMenuItem> zones = new SortDictionary<string, System.Windows.Forms.ToolStripMenuItem>();
      foreach (var zone in vals)
      {
        if (zone.ContainsKey("zone_uniq_id") || zone.ContainsKey("zone_label"))
        {
          string zoneId = zone["zone_uniq_id"].ToString();
          string zoneLabel = zone["zone_label"].ToString();
          var child = new System.Windows.Forms.ToolStripMenuItem(zoneLabel, null, onClickAddToZone);
          // The zone ID is kept in Name so that onClickAddToZone can pass it on.
          child.Name = zoneId;
          zones.Add(zoneLabel, child);
        }
      }
      zones.Sort();
      foreach (var zone in zones)
      {
        item.DropDownItems.Add(zone.Value);
      }
      return true;
    }
    /// <summary>
    /// Only the first interface child and the first link on each of its left ports are followed.
    /// The far end counts only if its node is a DeviceInterface whose parent is a DeviceNode.
    /// Results are keyed by the far port, so a port seen twice is kept once.
    /// </summary>
    public Dictionary<DesignerPort, DeviceNode> GetLinkConnectedObjects()
    {
      Dictionary<DesignerPort, DeviceNode> ret = new Dictionary<DesignerPort, DeviceNode>();
      ExternalSpeakerInterface intf = null;
      foreach (var node in this)
      {
        if (node is ExternalSpeakerInterface)
        {
          intf = node as ExternalSpeakerInterface;
          break;
        }
      }
      if (null == intf)
      {
        return ret;
      }
      for (int i = 0; i < intf.LeftPortsCount; i++)
      {
        var port = intf.GetLeftPort(i) as DesignerPort;
        if (null == port)
        {
          continue;
        }
        if (0 >= port.Links.Count())
        {
          continue;
        }
        var link = port.Links.First as DesignerLink;
        if (null == link)
        {
          continue;
        }
        // A link may run either way, so whichever end is not this port is taken as the target.
        DesignerPort targetPort = (port == link.FromPort ? link.ToPort as DesignerPort : link.FromPort as DesignerPort);
        if (null == targetPort)
        {
          continue;
        }

        var dynamicInterface = targetPort.Node as DeviceInterface;
        if (null == dynamicInterface)
        {
          continue;
        }
        var dynamicNode = dynamicInterface.Parent as DeviceNode;
        if (null == dynamicNode)
        {
          continue;
        }
        if (!ret.ContainsKey(targetPort))
        {
          ret.Add(targetPort, dynamicNode);
        }
      }
      return ret;
    }
    /// <summary>
    /// Finds the left port whose label text equals portName, then follows its first link to a
    /// DeviceNode. The ref outputs are written along the way, so on a false return port may already
    /// hold the far port.
    /// </summary>
    public bool GetLinkConnectedObjects(string portName, ref DesignerPort port, ref DeviceNode node)
    {
      ExternalSpeakerInterface intf = null;
      foreach (var objOnDoc in this)
      {
        if (objOnDoc is ExternalSpeakerInterface)
        {
          intf = objOnDoc as ExternalSpeakerInterface;
          break;
        }
      }
      if (null == intf)
      {
        return false;
      }
      DesignerPort srcPort = null;
      for (int i = 0; i < intf.LeftPortsCount; i++)
      {
        var tmpPort = intf.GetLeftPort(i);
        if (tmpPort.Label.Text == portName)
        {
          srcPort = tmpPort;
          break;
        }
      }
      if (null == srcPort)
      {
        return false;
      }
      if (0 >= srcPort.Links.Count())
      {
        return false;
      }
      var link = srcPort.Links.First as DesignerLink;
      if (null == link)
      {
        return false;
      }
      port = (srcPort == link.FromPort ? link.ToPort as DesignerPort : link.FromPort as DesignerPort);
      if (null == port)
      {
        return false;
      }

      var dynamicInterface = port.Node as DeviceInterface;
      if (null == dynamicInterface)
      {
        return false;
      }
      node = dynamicInterface.Parent as DeviceNode;
      if (null == node)
      {
        return false;
      }
      return true;
    }
    /// <summary>
    /// Unlike the lookups below, this gathers every interface child, not just the first.
    /// </summary>
    public List<DesignerNode> GetInternalNodes()
    {
      List<DesignerNode> nodes = new List<DesignerNode>();
      foreach (var node in this)
      {
        if (node is ExternalSpeakerInterface)
        {
          nodes.Add(node as ExternalSpeakerInterface);
        }
      }
      return nodes;
    }
    /// <summary>
    /// Appends to vals without clearing it. An unlinked left port gives one entry with just its own
    /// index, name and label. A linked port gives one entry per link that reaches a DeviceNode, and
    /// links that don't give nothing.
    /// </summary>
    public bool GetSignalPorts(ref List<Dictionary<string, object>> vals)
    {
      ExternalSpeakerInterface intf = null;
      foreach (var node in this)
      {
        if (node is ExternalSpeakerInterface)
        {
          intf = node as ExternalSpeakerInterface;
          break;
        }
      }
      if (null == intf)
      {
        return false;
      }
      for (int i = 0; i < intf.LeftPortsCount; i++)
      {
        Port port = intf.GetLeftPort(i) as Port;
        if (null == port)
        {
          continue;
        }
        if (0 >= port.Links.Count())
        {
          // None connection
          Dictionary<string, object> value = new Dictionary<string, object>();
          value.Add("in_port_index", port.No);
          value.Add("in_port_name", port.ToolTipName);
          value.Add("in_port_label", port.Label.Text);
          vals.Add(value);
        }
        else
        {
          // connected
          foreach (var portLink in port.Links)
          {
            DesignerLink link = portLink as DesignerLink;
            if (null == link)
            {
              continue;
            }
            Port targetPort = (port == link.FromPort ? link.ToPort as Port : link.FromPort as Port);
            if (null == targetPort)
            {
              continue;
            }
            var dynamicInterface = targetPort.Node as DeviceInterface;
            if (null == dynamicInterface)
            {
              continue;
            }
            var dynamicNode = dynamicInterface.Parent as DeviceNode;
            if (null == dynamicNode)
            {
              continue;
            }

            Dictionary<string, object> target = new Dictionary<string, object>();
            target.Add("in_port_index", port.No);
            target.Add("in_port_name", port.ToolTipName);
            target.Add("in_port_label", port.Label.Text);
            target.Add("object_uniq_id", dynamicNode.UniqueID);
            target.Add("dev_uniq_id", dynamicNode.DeviceUID);
            target.Add("dev_unit_id", dynamicNode.UnitID);
            target.Add("dev_model", dynamicNode.ModelName);
            target.Add("dev_label", dynamicNode.DeviceLabel);
            target.Add("connect_port_inedx", targetPort.No);
            target.Add("connect_port_name", targetPort.ToolTipName);
            target.Add("connect_port_label", targetPort.Label.Text);
            vals.Add(target);
          }
        }
      }
      return true;
    }
    /// <summary>
    /// The identity fields come from this node, but the ports come from the speaker argument; a
    /// null speaker gives an empty dictionary.
    /// </summary>
    public Dictionary<string, object> GetLinkConnectedInfo(ExternalSpeakerNode speaker)
    {
      Dictionary<string, object> ret = new Dictionary<string, object>();
      if (null == speaker)
      {
        return ret;
      }
      ret.Add("extdev_uniq_id", DeviceUID);
      ret.Add("extdev_model", ModelName);
      ret.Add("extdev_label", Label.Text);
      ret.Add("extdev_speaker_way", Way);
      ExternalSpeakerInterface inf = null;
      foreach (var node in speaker)
      {
        if (node is ExternalSpeakerInterface)
        {
          inf = node as ExternalSpeakerInterface;
          break;
        }
      }
      if (null == inf)
      {
        return ret;
      }
      List<Dictionary<string, object>> targets = new List<Dictionary<string, object>>();
      for (int i = 0; i < inf.LeftPortsCount; i++)
      {
        // Each left port's entry goes into the list before its link is checked, so unlinked ports
        // still appear; the device fields are added later only when the first link reaches a
        // DeviceNode.
        Dictionary<string, object> target = new Dictionary<string, object>();
        Port p = inf.GetLeftPort(i) as Port;
        if (null == p)
        {
          continue;
        }
        target.Add("connect_port_inedx", p.No);
        target.Add("connect_port_name", p.ToolTipName);
        target.Add("connect_port_label", p.Label.Text);
        targets.Add(target);
        if (0 >= p.Links.Count())
        {
          continue;
        }
        var link = p.Links.First as DesignerLink;
        if (null == link)
        {
          continue;
        }
        Port targetPort = (p == link.FromPort ? link.ToPort as Port : link.FromPort as Port);
        if (null == targetPort)
        {
          continue;
        }
        var dynamicInterface = targetPort.Node as DeviceInterface;
        if (null == dynamicInterface)
        {
          continue;
        }
        var dynamicNode = dynamicInterface.Parent as DeviceNode;
        if (null == dynamicNode)
        {
          continue;
        }
        target.Add("dev_uniq_id", dynamicNode.DeviceUID);
        target.Add("dev_unit_id", dynamicNode.UnitID);
        target.Add("dev_model", dynamicNode.ModelName);
        target.Add("dev_label", dynamicNode.DeviceLabel);
        target.Add("port_no", targetPort.No);
        target.Add("port_name", targetPort.ToolTipName);
        target.Add("port_label", targetPort.Label.Text);
      }
      // extdev_speaker_ports is left out entirely when the interface has no usable left ports.
      if (0 < targets.Count)
      {
        ret.Add("extdev_speaker_ports", targets);
      }
      return ret;
    }
    /// <summary>
    /// Opens the view's editor before the base handling runs; views that aren't DesignerDrawView
    /// return false without reaching the base.
    /// </summary>
    public override bool OnDoubleClick(GoInputEventArgs evt, GoView view)
    {
      DesignerDrawView designerView = view as DesignerDrawView;
      if (null == designerView) { return false; }
      designerView.OpenEditor();
      return base.OnDoubleClick(evt, view);
    }
    /// <summary>
    /// The connection info comes from the view's GetLinkConnectedInfo. The dialog is requested only
    /// if at least one port entry names a device, and the whole info dictionary is sent once.
    /// Returns false only when the view isn't a ProjectDrawView.
    /// </summary>
    private bool OpenRecallSpeakerPresetsDialog(GoView view)
    {
      ProjectDrawView view_ = view as ProjectDrawView;
      if (null == view_)
      {
        return false;
      }
      List<Dictionary<string, object>> dialogVal = new List<Dictionary<string, object>>();
      Dictionary<string, object> target = view_.GetLinkConnectedInfo(this);
      if (target.ContainsKey("extdev_speaker_ports"))
      {
        var spPortInfo = target["extdev_speaker_ports"] as List<Dictionary<string, object>>;
        if (null != spPortInfo)
        {
          foreach (var element in spPortInfo)
          {
            if (element.ContainsKey("dev_uniq_id"))
            {
              dialogVal.Add(target);
              break;
            }
          }
        }
      }
      if (0 < dialogVal.Count)
      {
        ConnectorInterface.@set("main_window_show_recall_speaker_presets_dialog", new Dictionary<string, object>(), dialogVal);
      }
      return true;
    }
  }
}
