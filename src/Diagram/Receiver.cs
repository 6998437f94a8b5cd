/*
 * Defines a receiver node for the diagram canvas whose look, wiring steps and per-type port layout
 * come from the database record found under the "Receiver" key. Initialize builds the node from
 * that record: it adds the image, applies the trimmed label and copies the wiring steps;
 * CreateIcon, CreateTopLabel and CreateRightPorts supply the icon, label and right ports from the
 * same record. GetProperties and GetNotifyKey pack the node's state into dictionaries, and label
 * and type edits are sent out through ConnectorInterface.notify. SetType rebuilds the right ports
 * and records a Changed entry with the ObjectType sub-hint, which ChangeValue later routes to
 * ChangedValueForObjectType on undo or redo. SetStyleForDatabase writes the current style back
 * into the shared record that the Create methods read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Designer.Common;
using Designer.Database;
using Designer.UI;

namespace Designer.Diagram
{
  /// <summary>
  /// A top-level, self-contained diagram node that pairs with a Transmitter by sharing the same
  /// label text (see GetConnectionPort).
  /// </summary>
  [Serializable()]
  class Receiver : DesignerNode
  {
    /// <summary>
    /// Key passed to the database singleton on every DatabaseInfo access, so every Receiver reads
    /// and writes the same shared record.
    /// </summary>
    public static readonly string DatabaseKey = "Receiver";
    /// <summary>
    /// Created in Initialize and null until then; LayoutImage does nothing while it is null.
    /// </summary>
    private InvertImage  m_image     = null;
    /// <summary>
    /// Selects the ObjectTypeInfo that supplies right ports and the form name; changed by SetType
    /// and restored by ChangedValueForObjectType on undo or redo.
    /// </summary>
    private string       m_typeName  = string.Empty;
    /// <summary>
    /// Compared against "audio" and "control" in SetPort to override each port's type; any other
    /// value keeps the type from the port record.
    /// </summary>
    private string       m_mode      = string.Empty;

    /// <summary>
    /// Sub-hints passed to Changed so ChangeValue can route undo and redo; any hint not listed
    /// here, including the 10001 used for labels, goes to the base class.
    /// </summary>
    protected enum ReceiverSubHint
    {
              SubHintStart = 10016,
      ObjectType = SubHintStart + 0,
    }


    public override bool IsSelfContained
    {
      get{ return true; }
    }

    public override bool IsTopObject
    {
      get{ return true; }
    }

    public string ObjectTypeName
    {
      get{ return m_typeName; }
    }

    /// <summary>
    /// Returns an empty string when the label is missing. GetConnectionPort compares this value to
    /// find the matching transmitter.
    /// </summary>
    public string ObjectLabel
    {
      get
      {
        if(null == TopLabel){
          return string.Empty;
        }
        return TopLabel.Text;
      }
    }

    public override string ObjectDispMode
    {
      get{ return m_mode; }
    }

    /// <summary>
    /// Looked up on each access rather than cached; callers cast it to DBReceiver and give up when
    /// that cast yields null.
    /// </summary>
    public override Designer.Database.DBObject DatabaseInfo
    {
      get
      {
        return Designer.Database.DesignerDatabaseInstance.instance().GetSupportedObject(Receiver.DatabaseKey);
      }
    }

    /// <summary>
    /// Applied, trimmed, to the top label in Initialize(uid), so it must be set before that call;
    /// it is empty unless a constructor or the four-argument Initialize supplies it.
    /// </summary>
    private string m_defaultLabel = string.Empty;

    /// <summary>
    /// Only stores mode, type and label; nothing is built until Initialize runs.
    /// </summary>
    public Receiver( string mode, string typeName, string label ) : base()
    {
      m_mode              = mode;
      m_typeName          = typeName;
      m_defaultLabel      = label;
    }

    /// <summary>
    /// Leaves mode, type and label empty; the four-argument Initialize can fill them before the
    /// node is built.
    /// </summary>
    public Receiver() : base()
    {
    }

    /// <summary>
    /// Runs the base setup first, then adds the image and sets the label and wiring steps. If the
    /// record is not a DBReceiver, the wiring steps keep whatever values the base left.
    /// </summary>
    public override void Initialize( string uid )
    {
      base.Initialize( uid );

      // image
      m_image = CreateImage() as InvertImage;
      if(null != m_image){
        Add( m_image  );
      }

      // label
      if(null != TopLabel){
        TopLabel.Text = m_defaultLabel.Trim();
      }

      // wiring
      Designer.Database.DBReceiver receiverInfo = DatabaseInfo as Designer.Database.DBReceiver;
      if(null != receiverInfo){
        FromEndSegmentLengthStep = receiverInfo.OutputWiringStep;
        ToEndSegmentLengthStep   = receiverInfo.InputWiringStep;
      }
    }

    /// <summary>
    /// Sets mode, type and label before Initialize(uid) so that the build uses them. Loading is
    /// true for the whole build and false once it returns.
    /// </summary>
    public void Initialize( string uid, string mode, string typeName, string label )
    {
      Loading = true;

      m_mode              = mode;
      m_typeName          = typeName;
      m_defaultLabel      = label;

      Initialize( uid );

      Loading = false;
    }

    public override string GetObjectName()
    {
      return DatabaseInfo.Name;
    }

    public override string GetCursorName( GoView view )
    {
      return "SizeAll";
    }

    /// <summary>
    /// Adds the type name and database key to the base key without overwriting entries already
    /// present. Returns false when the base fails or the record is not a DBReceiver, and callers
    /// then skip notification.
    /// </summary>
    public override bool GetNotifyKey( ref Dictionary<string,object> key )
    {
      if(!base.GetNotifyKey(ref key)){
        return false;
      }

      Designer.Database.DBReceiver info = DatabaseInfo as Designer.Database.DBReceiver;
      if(null == info){
        return false;
      }

      if(false == key.ContainsKey("object_type_name")){
        key.Add( "object_type_name", m_typeName );
      }

      if(false == key.ContainsKey("object_db_key")){
        key.Add( "object_db_key", info.DatabaseKey );
      }

      return true;
    }

    /// <summary>
    /// Builds a single property dictionary for the current type and replaces vals with a new list
    /// holding it. On any failure or exception it returns false and vals keeps the caller's list.
    /// </summary>
    public override bool GetProperties( ref List<Dictionary<string,object>> vals )
    {
      try{
        DesignerRectangle icon  = this.Icon as DesignerRectangle;
        if(null == icon){
          return false;
        }

        // minimum size
        RectangleF bounds = GetMinimumBounds();
        // The minimum size runs from the icon's top-left corner to the far corner of the minimum
        // bounds; for example, bounds.Right 200 and icon.Left 120 give a minimum width of 80.
        SizeF min_size = new SizeF();
        min_size.Width  = bounds.Right  - icon.Left;
        min_size.Height = bounds.Bottom - icon.Top;

        // object type
        Designer.Database.DBReceiver receiverInfo = DatabaseInfo as Designer.Database.DBReceiver;
        if(null == receiverInfo){
          return false;
        }
        Designer.Database.ObjectTypeInfo typeInfo = receiverInfo.GetObjectTypeInfo(ObjectTypeName);
        if(null == typeInfo){
          return false;
        }

        // object_form_edit is true only when the record offers more than one object type, so the
        // form can be switched only if a choice exists.
        Dictionary<string,object> val = new Dictionary<string,object>(){
          {"object_form_name",                 typeInfo.ObjectFormName },
          {"object_form_edit",                 1<receiverInfo.ObjectTypeInfoList.Count},
          {"object_label",                     ObjectLabel },
          {"object_font_color",                DesignerColor.SimpleString(TopLabel.TextColor) },
          {"background_color",                 DesignerColor.SimpleString(icon.BrushColor) },
          {"object_foreground_color",          DesignerColor.SimpleString(icon.BrushForeColor) },
          {"object_border_color",              DesignerColor.SimpleString(icon.PenColor) },
          {"object_brush_style",               icon.BrushStyle.ToString() },
          {"x",                                Location.X },
          {"y",                                Location.Y },
          {"width",                            Size.Width },
          {"height",                           Size.Height },
          {"max_width",                        MaxWidth },
          {"max_height",                       MaxHeight },
          {"min_width",                        min_size.Width },
          {"min_height",                       min_size.Height },
          {"object_output_wiring_step",        FromEndSegmentLengthStep },
          {"object_input_wiring_step",         ToEndSegmentLengthStep },
          {"object_editable",                  this.Editable },
        };
        // Adds the font entries to the same dictionary; if that fails, the whole property read
        // fails.
        if(!GetFontValue(ref val)){
          return false;
        }

        vals = new List<Dictionary<string,object>>();
        vals.Add( val );
      }
      catch(Exception ){
        return false;
      }
      return true;
    }

    /// <summary>
    /// Enabled only in a DeviceFreeConfigDrawView. Returns true as soon as some right port i has a
    /// non-empty label and a connected transmitter found by the view has a Port at left index i, so
    /// its label has a place to be copied to.
    /// </summary>
    public override bool CanDuplicatePortLabelToLeft( GoView view )
    {
      DeviceFreeConfigDrawView drawView = view as DeviceFreeConfigDrawView;
      if(null == drawView){
        return false;
      }

      // check label
      for(int i=0; i<this.RightPortsCount; i++){
        Designer.Diagram.Port port = this.GetRightPort(i) as Designer.Diagram.Port;
        if(null == port){
          continue;
        }

        if(string.Empty == port.Label.Text){
          continue;
        }

        // The search depends only on this receiver, so every labelled port sees the same set of
        // connected transmitters.
        GoCollection objsConnected = drawView.SearchTransmitterConnectedReceiver(this);
        if(0 < objsConnected.Count){
          foreach(GoObject obj in objsConnected){
            Designer.Diagram.Transmitter transmitter = obj as Designer.Diagram.Transmitter;
            if(null == transmitter){
              continue;
            }
            // Requires a matching left port at the same index i on the transmitter; a transmitter
            // with fewer ports is skipped.
            if(!(transmitter.GetLeftPort(i) is Designer.Diagram.Port)){
              continue;
            }
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// True when at least one right port has both a non-empty label and one or more links;
    /// unlabelled or unlinked ports are skipped.
    /// </summary>
    public override bool CanDuplicatePortLabelToRight( GoView view )
    {
      if(!(view is DeviceFreeConfigDrawView)){
        return false;
      }

      // check label
      for(int i=0; i<this.RightPortsCount; i++){
        Designer.Diagram.Port port = this.GetRightPort(i) as Designer.Diagram.Port;
        if(null == port){
          continue;
        }

        if(string.Empty == port.Label.Text){
          continue;
        }

        // check link count
        if(0 >= port.LinksCount){
          continue;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Copies the current label font, colors, brush style, wiring steps and icon size into the
    /// shared database record, which CreateIcon and CreateTopLabel read when building receivers.
    /// </summary>
    public override bool SetStyleForDatabase()
    {
      // for database
      DBReceiver receiverInfo = DatabaseInfo as DBReceiver;
      if(null == receiverInfo){
        return false;
      }
      DesignerRectangle rectangle = this.Icon as DesignerRectangle;
      if(null == rectangle){
        return false;
      }

      // style
      receiverInfo.FontName        = TopLabel.PointFont.Name;
      receiverInfo.FontSize        = TopLabel.PointFont.Size;
      // Each style flag is tested by masking the font style; a non-zero result means the flag is
      // set, so Bold|Underline stores FontBold and FontUnderline as true.
      receiverInfo.FontBold        = ( 0 < (TopLabel.PointFont.Style & System.Drawing.FontStyle.Bold)          ? true : false );
      receiverInfo.FontItalic      = ( 0 < (TopLabel.PointFont.Style & System.Drawing.FontStyle.Italic)        ? true : false );
      receiverInfo.FontStrikeout   = ( 0 < (TopLabel.PointFont.Style & System.Drawing.FontStyle.Strikeout)     ? true : false );
      receiverInfo.FontUnderline   = ( 0 < (TopLabel.PointFont.Style & System.Drawing.FontStyle.Underline)     ? true : false );
      receiverInfo.FontColor       = TopLabel.TextColor;

      receiverInfo.BackColor       = rectangle.BrushColor;
      receiverInfo.ForeColor       = rectangle.BrushForeColor;
      receiverInfo.BorderColor     = rectangle.PenColor;
      // Stored as the enum name so that Enum.TryParse in CreateIcon can read it back.
      receiverInfo.BrushStyle      = rectangle.BrushStyle.ToString();

      receiverInfo.OutputWiringStep= FromEndSegmentLengthStep;
      receiverInfo.InputWiringStep = ToEndSegmentLengthStep;

      // The record keeps the icon rectangle's size, not the node's overall Size.
      receiverInfo.Width           = rectangle.Size.Width;
      receiverInfo.Height          = rectangle.Size.Height;

      return true;
    }

    /// <summary>
    /// Builds the icon rectangle from the record's size and colors, or returns null when there is
    /// no DBReceiver record.
    /// </summary>
    protected override GoObject CreateIcon()
    {
      Designer.Database.DBReceiver receiverInfo = DatabaseInfo as Designer.Database.DBReceiver;
      if(null == receiverInfo){
        return null;
      }
      DesignerRectangle rectangle = new DesignerRectangle();
      if(null == rectangle){
        return null;
      }

      rectangle.Size = new SizeF(receiverInfo.Width,receiverInfo.Height);

      GoBrushStyle style;
      // A brush style string that does not parse leaves the rectangle's default brush style in
      // place instead of failing.
      if(Enum.TryParse<GoBrushStyle>(receiverInfo.BrushStyle, out style)){
        rectangle.BrushStyle = style;
      }
      rectangle.BrushColor        = receiverInfo.BackColor;
      rectangle.BrushForeColor    = receiverInfo.ForeColor;
      rectangle.PenColor          = receiverInfo.BorderColor;
      return rectangle;
    }

    /// <summary>
    /// Virtual so a derived node can supply a different picture; LayoutImage positions whatever
    /// this returns once Initialize has added it.
    /// </summary>
    protected virtual GoImage CreateImage()
    {
      InvertImage image = new InvertImage();
      if(null == image){
        return null;
      }

      image.Image = Designer.Properties.Resources.object_receiver;
      // Not selectable, so the user cannot pick the image as a separate object.
      image.Selectable = false;
      return image;
    }

    /// <summary>
    /// Builds the top label from the record's font and color; it returns null when the record is
    /// not a DBReceiver.
    /// </summary>
    protected override DesignerText CreateTopLabel()
    {
      Designer.Database.DBReceiver receiverInfo = DatabaseInfo as Designer.Database.DBReceiver;
      if(null == receiverInfo){
        return null;
      }

      // font
      System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
      if(receiverInfo.FontBold){
        style |= System.Drawing.FontStyle.Bold;
      }
      if(receiverInfo.FontItalic){
        style |= System.Drawing.FontStyle.Italic;
      }
      if(receiverInfo.FontStrikeout){
        style |= System.Drawing.FontStyle.Strikeout;
      }
      if(receiverInfo.FontUnderline){
        style |= System.Drawing.FontStyle.Underline;
      }
      // Name, size and style come from the record; unit, character set and vertical flag come from
      // the default label font.
      System.Drawing.Font pointFont     = new System.Drawing.Font(receiverInfo.FontName, receiverInfo.FontSize, style, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont );
      System.Drawing.Font displayFont   = null;
      // The label keeps both fonts: PointFont is what SetStyleForDatabase and GetFontValue read
      // back, and the pixel-converted font is used for display.
      FontConvertion.ConvertUnitPt2Pix( pointFont, out displayFont );

      LabelText label  = new LabelText();
      label.PointFont  = pointFont;
      label.Font       = displayFont;
      label.TextColor  = receiverInfo.FontColor;

      return label;
    }

    /// <summary>
    /// Right ports come from the port list of the current object type; with no record or an unknown
    /// type name, it returns null.
    /// </summary>
    protected override List<DesignerPort> CreateRightPorts()
    {
      Designer.Database.DBReceiver receiverInfo = DatabaseInfo as Designer.Database.DBReceiver;
      if(null == receiverInfo){
        return null;
      }
      Designer.Database.ObjectTypeInfo typeInfo = receiverInfo.GetObjectTypeInfo(ObjectTypeName);
      if(null == typeInfo){
        return null;
      }

      return CreatePorts( typeInfo.RightPorts );
    }

    /// <summary>
    /// Skips null entries and entries that SetPort rejects, so the result can be shorter than
    /// dbPorts. Ports are created as new, so they take the database colors.
    /// </summary>
    protected List<DesignerPort> CreatePorts( List<Designer.Database.PortInfo> dbPorts )
    {
      List<DesignerPort> ports = new List<DesignerPort>();
      foreach(Designer.Database.PortInfo dbPortInfo in dbPorts){
        if(null == dbPortInfo){
          continue;
        }
        Designer.Diagram.Port port = new Designer.Diagram.Port();
        if(null == port){
          continue;
        }
        if(false == SetPort(port,dbPortInfo,true)){
          continue;
        }
        ports.Add( port );
      }
      return ports;
    }

    /// <summary>
    /// Configures one port from its record: number, type, tooltip and size, plus colors only when
    /// isNew. It returns false when either argument is null or the port lacks a DBPort record.
    /// </summary>
    public bool SetPort( Designer.Diagram.Port port, Designer.Database.PortInfo dbPortInfo, bool isNew = false )
    {
      if((null == port) || (null == dbPortInfo)){
        return false;
      }

      Designer.Database.DBPort dbPort = port.DatabaseInfo as Designer.Database.DBPort;
      if(null == dbPort){
        return false;
      }

      // The display mode overrides the record's port type; "audio" and "control" force the
      // matching constant, and any other mode keeps dbPortInfo.Type.
      string type = dbPortInfo.Type;
      if(ObjectDispMode == "audio"){
        type = DNVAL.PORT_TYPE_AUDIO;
      }
      else
      if(ObjectDispMode == "control"){
        type = DNVAL.PORT_TYPE_CONTROL;
      }

      port.No             = dbPortInfo.No;
      port.ObjectDispMode = "free";
      port.Type           = type;
      // An unnamed port shows its 1-based number, so No 0 gets the tooltip "1".
      if(dbPortInfo.Name == string.Empty){
        port.ToolTipName = (port.No+1).ToString();
      }
      else{
        port.ToolTipName = dbPortInfo.Name;
      }

      // Size comes from the port's own database record, not from dbPortInfo.
      port.Size           = new SizeF( dbPort.Width, dbPort.Height );

      // Colors are set only for new ports, so reconfiguring an existing port keeps its current
      // colors.
      if(isNew){
        port.SetColor( dbPort.BackColor );
        port.Label.TextColor = dbPort.FontColor;
      }

      return true;
    }

    /// <summary>
    /// The image is positioned after the base layout, which places the icon that the image is
    /// aligned to.
    /// </summary>
    public override void LayoutChildren( GoObject childchanged )
    {
      base.LayoutChildren( childchanged );
      LayoutImage();
    }

    protected override void LayoutTopLabel()
    {
      if(null == Icon){
        return;
      }
      if(null == TopLabel){
        return;
      }

      // Puts the label's center on the midpoint of the icon's top edge, so the label straddles
      // that edge.
      TopLabel.SetSpotLocation( GoObject.Middle, Icon, GoObject.MiddleTop );
    }

    /// <summary>
    /// Aligns the image's left-middle point with the icon's left-middle point, then moves it 3
    /// right and 3 down; for example, (100,50) becomes (103,53).
    /// </summary>
    protected virtual void LayoutImage()
    {
      if(null == Icon){
        return;
      }
      if(null == m_image){
        return;
      }

      m_image.SetSpotLocation( GoObject.MiddleLeft, Icon, GoObject.MiddleLeft );

      {
        // PointF is a struct, so the location is read, changed and written back; assigning to
        // Location.X directly would not compile.
        PointF pos = m_image.Location;
        pos.X += 3;
        pos.Y += 3;
        m_image.Location = pos;
      }
    }

    /// <summary>
    /// Uses the bounds of the inner objects. When those bounds are empty, it falls back to the
    /// node's location with the fixed minimum size, which GetProperties then reports as min_width
    /// and min_height.
    /// </summary>
    public override RectangleF GetMinimumBounds()
    {
      RectangleF bounds = GetBoundsForInObjects();
      if( bounds.IsEmpty ){
        bounds.Location = Location;
        bounds.Size     = DNVAL.TR_OBJECT_MIN_SIZE;
      }
      return bounds;
    }

    /// <summary>
    /// Offered only in a DeviceFreeConfigDocument shown in a DesignerDrawView; otherwise there is
    /// no menu. Each item calls a view handler, and each Enabled state is taken from the view's
    /// check when the menu is built.
    /// </summary>
    public override System.Windows.Forms.ContextMenuStrip GetContextMenuStrip( GoView view )
    {
      if(!(Document is DeviceFreeConfigDocument)){
        return null;
      }

      DesignerDrawView drawView = view as DesignerDrawView;
      if(null == drawView){
        return null;
      }

      DesignerContextMenu cm = new DesignerContextMenu(view);
      // Stores the node in Tag so the handlers can tell which node opened the menu.
      cm.Tag  = this;
      cm.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

      // edit
      // find pair
      System.Windows.Forms.ToolStripMenuItem menu_edit_findpair = new System.Windows.Forms.ToolStripMenuItem("Find Pair",null, drawView.OnClickFindPair);
      menu_edit_findpair.Enabled          = true;
      // Only Find Pair binds a real shortcut; the other items set ShortcutKeyDisplayString, which
      // shows the key text without binding it.
      menu_edit_findpair.ShortcutKeys     = System.Windows.Forms.Keys.Control|System.Windows.Forms.Keys.F;
      cm.Items.Add(menu_edit_findpair);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      // Menu icons are rendered from SVG resources using the menu font.
      System.Drawing.Image   cut_image      = Common.SvgReaderInstance.instance().FromSVGIcon( "cut", Properties.Resources.icon_cut, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1 );
      System.Windows.Forms.ToolStripMenuItem menu_edit_cut = new System.Windows.Forms.ToolStripMenuItem("Cut", cut_image, drawView.OnClickCut);
      menu_edit_cut.Enabled               = drawView.CanCut();
      menu_edit_cut.ShortcutKeyDisplayString = "Ctrl+X";
      cm.Items.Add(menu_edit_cut);

      System.Drawing.Image   copy_image     = Common.SvgReaderInstance.instance().FromSVGIcon( "copy", Properties.Resources.icon_copy, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1 );
      System.Windows.Forms.ToolStripMenuItem menu_edit_copy = new System.Windows.Forms.ToolStripMenuItem("Copy", copy_image, drawView.OnClickCopy);
      menu_edit_copy.Enabled               = drawView.CanCopy();
      menu_edit_copy.ShortcutKeyDisplayString = "Ctrl+C";
      cm.Items.Add(menu_edit_copy);

      System.Drawing.Image   paste_image     = Common.SvgReaderInstance.instance().FromSVGIcon( "paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1 );
      System.Windows.Forms.ToolStripMenuItem menu_edit_paste = new System.Windows.Forms.ToolStripMenuItem("Paste", paste_image, drawView.OnClickPaste);
      menu_edit_paste.Enabled             = drawView.CanPaste();
      menu_edit_paste.ShortcutKeyDisplayString = "Ctrl+V";
      cm.Items.Add(menu_edit_paste);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      System.Windows.Forms.ToolStripMenuItem menu_edit_duplicate = new System.Windows.Forms.ToolStripMenuItem("Duplicate", null, drawView.OnClickDuplicate);
      menu_edit_duplicate.Enabled         = drawView.CanDuplicate();
      menu_edit_duplicate.ShortcutKeyDisplayString = "Ctrl+D";
      cm.Items.Add(menu_edit_duplicate);

      System.Windows.Forms.ToolStripMenuItem menu_edit_delete = new System.Windows.Forms.ToolStripMenuItem("Delete", null, drawView.OnClickDelete);
      menu_edit_delete.Enabled            = drawView.CanDelete();
      cm.Items.Add(menu_edit_delete);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      System.Windows.Forms.ToolStripMenuItem menu_edit_front = new System.Windows.Forms.ToolStripMenuItem("Bring to Front", null, drawView.OnClickBringToFront);
      menu_edit_front.Enabled             = drawView.CanMoveObjects();
      cm.Items.Add(menu_edit_front);

      System.Windows.Forms.ToolStripMenuItem menu_edit_back  = new System.Windows.Forms.ToolStripMenuItem("Send to Back", null, drawView.OnClickSendToBack);
      menu_edit_back.Enabled              = drawView.CanMoveObjects();
      cm.Items.Add(menu_edit_back);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      System.Windows.Forms.ToolStripMenuItem menu_edit_unbundle = new System.Windows.Forms.ToolStripMenuItem("Unbundle Wires", null, drawView.OnClickUnbundleWires);
      menu_edit_unbundle.Enabled        = drawView.CanUnbundleWires();
      cm.Items.Add(menu_edit_unbundle);

      System.Windows.Forms.ToolStripMenuItem menu_edit_bundle    = new System.Windows.Forms.ToolStripMenuItem("Bundle Wires", null, drawView.OnClickBundleWires);
      menu_edit_bundle.Enabled          = drawView.CanBundleWires();
      cm.Items.Add(menu_edit_bundle);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      // label
      System.Windows.Forms.ToolStripMenuItem menu_duplicate_right = new System.Windows.Forms.ToolStripMenuItem("Duplicate Port Label - to the right", null, drawView.OnClickDuplicatePortLabelToRight);
      // These enable states come from the view, not from this node's CanDuplicatePortLabel
      // methods.
      menu_duplicate_right.Enabled  = drawView.CanDuplicatePortLabelToRight();
      cm.Items.Add(menu_duplicate_right);

      System.Windows.Forms.ToolStripMenuItem menu_duplicate_left  = new System.Windows.Forms.ToolStripMenuItem("Duplicate Port Label - to the left", null, drawView.OnClickDuplicatePortLabelToLeft);
      menu_duplicate_left.Enabled   = drawView.CanDuplicatePortLabelToLeft();
      cm.Items.Add(menu_duplicate_left);

      cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());

      // user defined block
      System.Windows.Forms.ToolStripMenuItem menu_group = new System.Windows.Forms.ToolStripMenuItem("Create User Defined Block", null, drawView.OnClickCreateGroup);
      menu_group.Enabled  = drawView.CanCreateGroup();
      cm.Items.Add(menu_group);

      return cm;
    }

    /// <summary>
    /// Finds the first transmitter in the document whose label equals this receiver's label and
    /// returns its right port with the same number as the given port. It returns null when nothing
    /// matches or that port is not a Port.
    /// </summary>
    public Designer.Diagram.Port GetConnectionPort( Designer.Diagram.Port port )
    {
      if(null == port){
        return null;
      }

      Designer.Diagram.DesignerDocument doc = this.Document as Designer.Diagram.DesignerDocument;
      if(null == doc){
        return null;
      }

      Designer.Diagram.Transmitter connectedTrans = null;
      GoCollection objects = doc.GetTypeMatchObjects( doc, typeof(Designer.Diagram.Transmitter) );
      foreach(GoObject obj in objects){
        Designer.Diagram.Transmitter transmitter = obj as Designer.Diagram.Transmitter;
        if(null == transmitter){
          continue;
        }
        // Pairing is by exact label text; when several transmitters share a label, the first one
        // in the collection wins.
        if(transmitter.ObjectLabel != this.ObjectLabel){
          continue;
        }
        connectedTrans = transmitter;
        break;
      }
      if(null == connectedTrans){
        return null;
      }

      return connectedTrans.GetRightPort(port.No) as Designer.Diagram.Port;
    }

    /// <summary>
    /// The ObjectType sub-hint is handled here and every other hint goes to the base. A
    /// notification is sent only when the handler set a command and filled at least one value, so
    /// the base path sends nothing from this method.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      string cmd = string.Empty;
      List<Dictionary<string,object>> vals = new List<Dictionary<string,object>>();
      Dictionary<string,object> val = new Dictionary<string,object>();

      if((int)ReceiverSubHint.ObjectType == e.SubHint){
        ChangedValueForObjectType( ref cmd, ref val, e, undo );
      }
      else{
        base.ChangeValue( e, undo );
      }

      if((cmd != string.Empty) && (0 < val.Count)){
        vals.Add( val );
        
        Dictionary<string,object> notify_val = new Dictionary<string,object>();
        if(GetNotifyKey(ref notify_val)){
          Designer.Connector.ConnectorInterface.notify( cmd, notify_val, vals );
        }
      }
    }


    /// <summary>
    /// Despite the names, old_type is the value to restore and new_type the value being left. On
    /// undo, old_type is the recorded OldValue; on redo, it is NewValue. For example, after SetType
    /// from "A" to "B", undo sets "A" and redo sets "B".
    /// </summary>
    private bool ChangedValueForObjectType( ref string cmd, ref Dictionary<string,object> val, GoChangedEventArgs e, bool undo )
    {
      // notification
      string old_type;
      string new_type;
      if(undo){
        old_type = e.OldValue as string;
        new_type = e.NewValue as string;
      }
      else{
        old_type = e.NewValue as string;
        new_type = e.OldValue as string;
      }

      // The type name is restored before the lookups, so it changes even when a lookup then
      // returns false.
      m_typeName = old_type;

      DBReceiver dbReceiverInfo = DatabaseInfo as DBReceiver;
      if(null == dbReceiverInfo){
        return false;
      }
      ObjectTypeInfo oldDbTypeInfo = dbReceiverInfo.GetObjectTypeInfo(old_type);
      if(null == oldDbTypeInfo){
        return false;
      }
      ObjectTypeInfo newDbTypeInfo = dbReceiverInfo.GetObjectTypeInfo(new_type);
      if(null == newDbTypeInfo){
        return false;
      }

      // When the two types differ, the form of the restored type is reported; when they match,
      // both lookups give the same type and the same form.
      if((old_type != null)&&(new_type != null)){
        cmd = "designer_notify_set_object_form";
        if(old_type != new_type){
          val.Add( "object_form_name",oldDbTypeInfo.ObjectFormName);
        }
        else{
          val.Add( "object_form_name",newDbTypeInfo.ObjectFormName);
        }
      }
      return true;
    }

    /// <summary>
    /// Reads "object_label" from the first dictionary, rejects an empty value and trims the rest.
    /// An unchanged label returns true without recording a change or notifying.
    /// </summary>
    public override bool SetLabel(List<Dictionary<string,object>> vals, bool notify)
    {
      if((null == vals)||(0 >= vals.Count)){
        return false;
      }
      Dictionary<string, object> val = vals[0];
      if(null == val){
        return false;
      }
      if(false == val.ContainsKey("object_label")){
        return false;
      }

      string label_org = TopLabel.Text;
      string label_new = val["object_label"].ToString();

      if(string.Empty == label_new) {
        return false;
      }
      label_new = label_new.Trim();

      if(label_org == label_new){
        return true;
      }

      TopLabel.Text = label_new;
      // Uses the same label hint as SetType, so the base ChangeValue handles its undo and redo.
      this.Changed( 10001, 0, label_org, RectangleF.Empty, 0, label_new, RectangleF.Empty);

      // Notifies only when asked and when a notify key can be built; the label has already changed
      // either way.
      if(notify){
        Dictionary<string,object> notify_val = new Dictionary<string,object>();
        if(GetNotifyKey(ref notify_val)){
          Dictionary<string,object> v = new Dictionary<string,object>();
          v.Add( "object_label", label_new );

          List<Dictionary<string,object>> vs = new List<Dictionary<string,object>>();
          vs.Add( v );

          Designer.Connector.ConnectorInterface.notify( "designer_notify_set_object_label", notify_val, vs );
        }
      }
      return true;
    }

    /// <summary>
    /// Needs both "object_type_name" and "object_label" in the first dictionary, and does nothing
    /// when neither differs. Otherwise it fits the right ports to the new type, resizes the icon,
    /// records both changes for undo and optionally notifies the new form.
    /// </summary>
    public virtual bool SetType(List<Dictionary<string,object>> vals, bool notify)
    {
      if((null == vals)||(0 >= vals.Count)){
        return false;
      }
      Dictionary<string, object> val = vals[0];
      if(null == val){
        return false;
      }
      if((!val.ContainsKey("object_type_name"))
      || (!val.ContainsKey("object_label"))){
        return false;
      }

      string type_org  = m_typeName;
      string type_new  = val["object_type_name"].ToString();
      string label_org = TopLabel.Text;
      string label_new = val["object_label"].ToString();

      if((type_org == type_new)&&(label_org == label_new)){
        return true;
      }

      // setup
      DBReceiver dbReceiverInfo = DatabaseInfo as DBReceiver;
      if(null == dbReceiverInfo){
        return false;
      }
      ObjectTypeInfo dbTypeInfo = dbReceiverInfo.GetObjectTypeInfo(type_new);
      if(null == dbTypeInfo){
        return false;
      }

      // type
      DesignerDocument doc = this.Document as DesignerDocument;
      if(null == doc){
        return false;
      }
      // New ports take the document's current port type, not the display-mode override that
      // SetPort applies.
      string type = doc.GetCurrentPortType();

      // remove right port
      List<Port> remove_ports = new List<Port>();
      for(int i=0; i<RightPortsCount; i++){
        Port port = GetRightPort(i) as Port;
        if(null == port){
          continue;
        }
        // Ports at indices below the new type's port count are kept; for example, 6 ports with a
        // 4-port type remove indices 4 and 5.
        if(i < dbTypeInfo.RightPorts.Count){
          continue;
        }

        remove_ports.Add( port );
      }
      foreach(Port port in remove_ports){
        if(null != port){
          RemoveRightPort(port);
        }
      }
 
      // append right port
      for(int i=0; i<dbTypeInfo.RightPorts.Count; i++){
        // Only missing indices are filled, so going from 6 ports to an 8-port type inserts indices
        // 6 and 7. New ports get only their number and type here.
        Port port = GetRightPort(i) as Port;
        if(null != port){
          continue;
        }

        port = new Port();
        port.No    = i;
        port.Type  = type;
        InsertRightPort(i,port);
      }

      // re-size
      if(null != Icon){
        // The height fits one grid row per port plus one extra row; for example, 4 ports with a
        // grid height of 10 give 50.
        Icon.Height = ((RightPortsCount*DNVAL.SHEET_GRID_SIZE.Height)+DNVAL.SHEET_GRID_SIZE.Height);
      }

      // redraw & changing properties
      m_typeName = type_new;
      TopLabel.Text = label_new;
      // The type is recorded with the ObjectType sub-hint so that undo reaches
      // ChangedValueForObjectType; the label is recorded separately with the label hint.
      this.Changed( (int)ReceiverSubHint.ObjectType, 0, type_org, RectangleF.Empty, 0, type_new, RectangleF.Empty);
      this.Changed( 10001, 0, label_org, RectangleF.Empty, 0, label_new, RectangleF.Empty);

      Dictionary<string,object> notify_val = new Dictionary<string,object>();
      // The form name and label go out in one message, and only when notify is set and a key can
      // be built.
      if(notify && GetNotifyKey(ref notify_val)){
        Dictionary<string,object> v = new Dictionary<string,object>();
        v.Add( "object_form_name", dbTypeInfo.ObjectFormName );
        v.Add( "object_label", label_new );

        List<Dictionary<string,object>> vs = new List<Dictionary<string,object>>();
        vs.Add( v );

        Designer.Connector.ConnectorInterface.notify( "designer_notify_set_object_form", notify_val, vs );
      }
      return true;
    }
  }
}
