/*
 * Represents a diagram connection whose name label, line style and routing are seeded from the
 * database entry keyed "Link" and can be written back to it. The label object sits in the
 * MidLabel, ToLabel or FromLabel slot matching its location, and GetLinkLabel finds it by checking
 * those slots in that order. Most label members therefore return false or a default when there is
 * no label. Command methods read the first dictionary of a value list, apply the change, record it
 * through Changed with a sub hint, and can send a connector notification. ChangeValue reads those
 * same sub hints on undo or redo and sends the notification for the restored value.
 */
using System.Linq;
using Designer.Common;

namespace Designer.Diagram
{
///<summary>
///連線
///</summary>
[System.SerializableAttribute()]
internal class Link : DesignerLink, IMonitorParameter 
{
	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public Link() : 
			base()
	{
	}
	// 種類
	public static new readonly string DatabaseKey = "Link";

	/// <summary>名称表示位置の保持値</summary>
	private LinkLabelLocation m_linkLabelLocation;
#region IObject

	/// <summary>同じ名前を持つ線は上書く。</summary>
	public override bool IsSelfContained { get { return true; } }

	/// <summary>名称表示位置</summary>
	public override Designer.Diagram.LinkLabelLocation LabelLocation
	{
		get
		{
			// Returns the stored enum rather than checking which slot holds the label; this setter
			// and SetLabelLocation update it when they move the label.
			return this.m_linkLabelLocation;
		}
		set
		{
			// Stored before the label work, so a value outside the three cases below still changes
			// what the getter reports while leaving every slot as it was.
			this.m_linkLabelLocation = value;
			DesignerText label = this.GetLinkLabel();
		
			// Unlike SetLabelLocation, this setter builds a label from the database defaults when
			// none exists, so Initialize's assignment of a location is one way a link gains its
			// label.
			if(label == null)
				label = CreateLinkLabel();
			// The same label object is placed in the slot for the location; for example, Right
			// assigns it to ToLabel.
			switch(value)
			{
				case(LinkLabelLocation.Center):
					this.MidLabel = label;
					break;
				case(LinkLabelLocation.Right):
					this.ToLabel = label;
					break;
				case(LinkLabelLocation.Left):
					this.FromLabel = label;
					break;
			}
		}
	}
	
	/// <summary>編集可能か.</summary>
	public override bool Editable
	{
		get
		{
			return base.Editable;
		}
		set
		{
			base.Editable = value;
			// Passes the flag on to the label so that the label and the line change editability
			// together; with no label only the line changes.
			DesignerText label = this.GetLinkLabel();
			if(label != null)
				label.Editable = value;
		}
	}

	/// <summary>名称文字列</summary>
	public string LabelText
	{ 
		get
		{
			DesignerText label = this.GetLinkLabel();
			// An empty string is returned when there is no label, so callers never receive null.
			if(label != null)
				return label.Text;

			return System.String.Empty;
		}
	}
	/// <summary>名称色</summary>
	public System.Drawing.Color LabelColor
	{
		get
		{
			DesignerText label = this.GetLinkLabel();
			if(label != null)
				return label.TextColor;

			return Designer.DNVAL.OBJECT_DEFAULT_LABEL_COLOR;
		}
		
	}
	/// <summary>名称のフォント(Ptサイズ)</summary>
	public System.Drawing.Font LabelFont
	{
		get
		{
			// Reports PointFont, the point-unit font, not the pixel font the label also holds; the
			// default link font is used when there is no label.
			DesignerText label = this.GetLinkLabel();
			if(label != null)
				return label.PointFont;
			return Designer.DNVAL.LINK_LABEL_DEFAULT_FONT;
		}
	}


	/// <summary>モニターパラメータリスト</summary>
	public System.Collections.Generic.List<string> MonitorParameters
	{
		get
		{
			// Returns the live list, so changes a caller makes to it affect this link; the setter
			// stores whatever list it is given, null included.
			return m_monitorPrms;
		}
		set
		{ 
			m_monitorPrms = value;
		}	
	}
	// ----------------------------------------------

	/// <summary>Databaseの持つ項目を返す(テスト用)</summary>
	public override Designer.Database.DBObject DatabaseInfo
	{
		get
		{
			// Looked up on each access by DatabaseKey. Initialize, CreateLinkLabel and
			// SetStyleForDatabase all read it through here and cast it to DBLink.
			return Designer.Database.DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey);
		}
	}
#endregion
	
#region IObject
	/// <summary>IObjectのインタフェース実装</summary>
	public override string GetObjectName()
	{
		// Returns the type key, not a per-instance name.
		return Link.DatabaseKey;
	}


	/// <summary>Orthogonal対応  * Initializeの際、WireRoutingを同じにするとOrthogonalが上書きされるため変更
	/// -20160929 Database Convert ver.1.5.4
	/// -1.BackupPenColor(BackColor)が設定されていないのに、backup値で動作しているためエラー修正</summary>
	public override void Initialize(string uid)
	{
		// Base initialization runs first so the database values assigned below take precedence
		// over anything it sets.
		base.Initialize(uid);
		Designer.Database.DBLink lkinfo = this.DatabaseInfo as Designer.Database.DBLink;
		// If the entry is missing or is not a DBLink, the link keeps whatever the base set.
		if(lkinfo != null)
		{
			this.PenColor = lkinfo.BackColor;
			// 1.1.1088 Database Convert ver.1.0.0 start
			// 系統線のBackColorに合う線をBackupとする
			DesignerRealLink dlink = this.RealLink as DesignerRealLink;
			// Only a DesignerRealLink gets its backup pen color set, and it is set to the pen
			// color just applied so both start equal.
			if (null != dlink)
			{
				dlink.BackupPenColor = this.PenColor;
			}
			// 1.1.1088 Database Convert ver.1.0.0 end

			this.PenWidth = lkinfo.WireWidth;

		 	// The initial value does not matter: TryParse overwrites gs, and Style is assigned
		 	// only when the database string parses as a GoStrokeStyle (Enum.TryParse also accepts
		 	// numeric strings).
		 	Northwoods.Go.GoStrokeStyle gs = Northwoods.Go.GoStrokeStyle.RoundedLineWithJumpOvers;
			bool isc = System.Enum.TryParse<Northwoods.Go.GoStrokeStyle>(lkinfo.OrthogonalLineStyle, out gs);
			if(isc)
				this.Style = gs;

			this.Orthogonal = lkinfo.Orthogonal;

			LinkRouting routing = Designer.Diagram.LinkRouting.Automatic;

		 	// As with Style, LinkRouting is left unchanged when the stored string does not parse.
		 	bool isr = System.Enum.TryParse<LinkRouting>(lkinfo.WireRouting, out routing);
			if(isr)
				this.LinkRouting = routing;

			this.AvoidsNodes = lkinfo.AutoBlockAvoidance;

			LinkLabelLocation his = LinkLabelLocation.Center;
			// Assigned through the LabelLocation property, not the field, so a label is created
			// from the database font settings here; if the string does not parse, no label is
			// created by this method.
			bool isl = System.Enum.TryParse<LinkLabelLocation>(lkinfo.LabelLocation, out his);
			if(isl)
				LabelLocation = his;

		}
	}

	/// <summary>スタイルのDatabase更新 
	/// -20160929 Database Convert ver.1.5.4
	/// -2.Database更新後、系統線の色が変わっている点修正(BackColor/WireWidth方向合わず)</summary>
	public override bool SetStyleForDatabase()
	{
		//  -20160929 Database Convert ver.1.5.4
		Designer.Database.DBLink dblink = this.DatabaseInfo as Designer.Database.DBLink;
		// Returns false without writing anything when the entry is not a DBLink.
		if(dblink == null)
			return false;

		// The label must be a LabelText, the type CreateLinkLabel makes; any other DesignerText,
		// or no label at all, returns false before any database field is written.
		LabelText lt = this.GetLinkLabel() as LabelText;
		if(lt == null)
			return false;

		dblink.FontName   	= lt.PointFont.Name;
		dblink.FontSize  	= lt.PointFont.Size;
		// Each flag is tested by masking the style; for example, Bold|Underline yields true for
		// FontBold and FontUnderline and false for the other two, the reverse of how
		// CreateLinkLabel builds the style.
		dblink.FontBold   	= (lt.PointFont.Style & System.Drawing.FontStyle.Bold) != 0;
		dblink.FontItalic 	= (lt.PointFont.Style & System.Drawing.FontStyle.Italic) != 0;
		dblink.FontStrikeout = (lt.PointFont.Style & System.Drawing.FontStyle.Strikeout) != 0;
		dblink.FontUnderline = (lt.PointFont.Style & System.Drawing.FontStyle.Underline) != 0;
		dblink.FontColor   	= lt.TextColor;

		// The current pen color and width are saved, the same properties Initialize assigns from
		// BackColor and WireWidth.
		dblink.BackColor   	    = this.PenColor;// 系統線使用時はBackColorに合わないため変更
		dblink.WireWidth    	= this.PenWidth;
		// Enum values are saved by name so that Initialize's TryParse calls can read them back.
		dblink.WireRouting 	    = this.LinkRouting.ToString() ;
		dblink.Orthogonal       = this.Orthogonal;
		dblink.OrthogonalLineStyle =this.Style.ToString();
		dblink.AutoBlockAvoidance  =this.AvoidsNodes;
		dblink.LabelLocation = this.LabelLocation.ToString();
		return true;
	}

	/// <summary>リンクラベルの生成</summary>
	private DesignerText CreateLinkLabel()
	{
		// -20160929 Database Convert ver.1.5.4
		// リンクのデフォルト仕様 (文字数3制限の間違い)
		LabelText label = new LabelText();
		// Without a DBLink the new LabelText is returned with only its own defaults, including no
		// Maximum set here.
		Designer.Database.DBLink dblink = this.DatabaseInfo as Designer.Database.DBLink;
		if(dblink != null)
		{
			// Regular is zero, so OR-ing the flags onto it leaves only the set flags; FontBold and
			// FontItalic true gives Bold|Italic.
			System.Drawing.FontStyle fstyle = System.Drawing.FontStyle.Regular;
			if(dblink.FontBold)
				fstyle = fstyle | System.Drawing.FontStyle.Bold;
			if(dblink.FontItalic)
				fstyle = fstyle | System.Drawing.FontStyle.Italic;
			if(dblink.FontStrikeout)
				fstyle = fstyle | System.Drawing.FontStyle.Strikeout;
			if(dblink.FontUnderline)
				fstyle = fstyle | System.Drawing.FontStyle.Underline;

			// Only name, size and style come from the database; unit, character set and vertical
			// flag are copied from the default label font.
			System.Drawing.Font phf = new System.Drawing.Font(
				dblink.FontName, 
				dblink.FontSize,  fstyle, 
				Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
				Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, 
				Designer.DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

			System.Drawing.Font pxf;
			// The label keeps both forms: PointFont holds the point font and Font the pixel-unit
			// conversion.
			Designer.Common.FontConvertion.ConvertUnitPt2Pix(phf, out pxf);

			label.PointFont = phf;
			label.Font = pxf;
			label.TextColor = dblink.FontColor;
			// The length cap that SetLinkLabel truncates to and that GetProperties reports as
			// label_num_max.
			label.Maximum   = 48;
		}
		return label;
	}

	/// <summary>LabelsからリンクのDesignerTextを返す。</summary>
	protected DesignerText GetLinkLabel()
	{
		  // Slots are checked Mid, To, From, so the Mid slot wins if several are filled. The
		  // as-casts mean a slot holding something other than a DesignerText yields null without
		  // the later slots being checked.
		  if(this.MidLabel != null)
		 	   return this.MidLabel as DesignerText; 

		  if(this.ToLabel != null)
		 	   return this.ToLabel as DesignerText; 

		  if(this.FromLabel != null)
		 	   return this.FromLabel as DesignerText; 

		  return null;
	}

#endregion

#region インターフェース
	/// <summary>リンクの名称変更する</summary>
	public bool SetLabel(string label)
	{
		// Returns false only when there is no label. The text is set as given, with no Maximum
		// truncation and no Changed record, unlike SetLinkLabel.
		bool change = true;
		DesignerText linklabel = this.GetLinkLabel();
		if(linklabel != null)
		  linklabel.Text = label;
		else
		  change = false;
		
		return change;
	}

	/// <summary>リンクの色を変更する</summary>
	public bool SetLabelColor(System.Drawing.Color color)
	{
		// Same pattern as SetLabel: no undo record and no notification.
		bool change = true;
		DesignerText linklabel = this.GetLinkLabel();
		if(linklabel != null)
			 linklabel.TextColor = color;
		else
			 change = false;
		return change;
	}

	/// <summary>リンクフォントの変更</summary>
	public bool SetLabelFont(System.Drawing.Font font)
	{
		  bool change = true;
		 
		  DesignerText linklabel = this.GetLinkLabel();
		  if(linklabel != null)
		  {
			   System.Drawing.Font pxfont;
			   // The given font is treated as point units, and its pixel version is derived so the
			   // two stay paired on the label.
			   Designer.Common.FontConvertion.ConvertUnitPt2Pix(font, out pxfont);
			   linklabel.PointFont = font;
			   linklabel.Font = pxfont;
		  }
		  else
			 change = false;
		
		 return change;
	}

	/// <summary>リンク名称配置位置の変更</summary>
	public bool SetLabelLocation(LinkLabelLocation location)
	{
		bool change = true;
		
		// Unlike the LabelLocation setter, this method never creates a label; with no label the
		// stored location stays unchanged and false is returned.
		DesignerText linklabel = this.GetLinkLabel();
		if(linklabel != null)
		{
			switch(location)
			{
				case(LinkLabelLocation.Center):
					this.MidLabel = linklabel;
					break;
				case(LinkLabelLocation.Right):
					this.ToLabel = linklabel;
					break;
				case(LinkLabelLocation.Left):
					this.FromLabel = linklabel;
					break;
			}
			this.m_linkLabelLocation = location;
			this.UpdateRoute();
		}
		else
		  change = false;

		return change;
	}

	/// <summary>リンク名称フォントを変更する (単体コマンド)</summary>
	public override bool SetFont(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals, bool notify)
	{
		  // Only the first dictionary in vals is used; any others are ignored.
		  if((vals == null) || (vals.Count <= 0))
		 	   return false;

		  System.Collections.Generic.Dictionary<string, object> val = vals[0];

		  DesignerText linklabel = this.GetLinkLabel();
		  if(linklabel == null)
		 	   return false;

		  
		  System.Drawing.Font oldfont = linklabel.PointFont;
		  System.Drawing.Font font;
		  // The current point font is passed in with the command values; a false result returns
		  // false and leaves the label unchanged.
		  if(!Designer.Common.FontConvertion.ConvertFromCommandValue(val, out font, oldfont))
			   return false;
		  
  		  // An unchanged font returns true without recording a change or notifying.
  		  if(!font.Equals(oldfont))
  		  {
			  System.Drawing.Font pxfont;
			  Designer.Common.FontConvertion.ConvertUnitPt2Pix(font, out pxfont);
			  linklabel.PointFont = font;
			  linklabel.Font = pxfont;
			  // Sub hint 10009, with the old and new point fonts, is what ChangeValue routes to
			  // ChangedValueForLinkFont on undo or redo.
			  this.Changed(10009, 0, oldfont, System.Drawing.RectangleF.Empty, 0, font, System.Drawing.RectangleF.Empty);

  		  	  System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vlist = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
			  System.Collections.Generic.Dictionary<string, object> vparam = new System.Collections.Generic.Dictionary<string, object>();

			   // The notification carries the font read back from the label by GetFontValue, not
			   // the raw command values; it is sent only when notify is set, that read succeeds
			   // and GetNotifyKey fills a key.
			   bool isf = this.GetFontValue(ref vparam);
			  if(notify)
			  {
				  if(isf)
				  {
					  vlist.Add(vparam);

					  System.Collections.Generic.Dictionary<string, object> key = new System.Collections.Generic.Dictionary<string, object>();
					  if(this.GetNotifyKey(ref key))
					  {
						Designer.Connector.ConnectorInterface.notify("designer_notify_set_object_font", key, vlist);
					  }
				  }
			  }
  		  }

		  return true;
	}

	/// <summary>リンク名称色を変更する(単体コマンド)</summary>
	public override bool SetFontColor(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals, bool notify)
	{
		  if((vals == null) || (vals.Count <= 0))
			return false;

		  System.Collections.Generic.Dictionary<string, object> val = vals[0];

		  // The color key is required; a command without it returns false.
		  if(!val.ContainsKey("object_font_color"))
			   return false;

		  DesignerText linklabel = this.GetLinkLabel();
		  if(linklabel == null)
			   return false;
		  System.Drawing.Color oldcolor = linklabel.TextColor;

		  System.Drawing.Color newcolor = System.Drawing.Color.Empty;
		  newcolor = Designer.Common.DesignerColor.SimpleStringParse(newcolor, val["object_font_color"].ToString());


		  // Color.Equals compares the named-color state as well as ARGB, so the same ARGB from a
		  // named and an unnamed color counts as a change.
		  if(!newcolor.Equals(oldcolor))
		  {
			  linklabel.TextColor = newcolor;
			  // Sub hint 10010 pairs with ChangedValueForLinkFontColor in ChangeValue; the
			  // notification echoes newcolor.SimpleString(), not the raw input string.
			  this.Changed(10010, 0, oldcolor, System.Drawing.RectangleF.Empty, 0, newcolor, System.Drawing.RectangleF.Empty);

  		  	  System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vlist = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
			  System.Collections.Generic.Dictionary<string, object> vparam = new System.Collections.Generic.Dictionary<string, object>();
			  vparam.Add("object_font_color", newcolor.SimpleString());
			  if(notify)
			  {
				  vlist.Add(vparam);
				  System.Collections.Generic.Dictionary<string, object> key = new System.Collections.Generic.Dictionary<string, object>();
				  if(this.GetNotifyKey(ref key))
				  {
					Designer.Connector.ConnectorInterface.notify("designer_notify_set_object_font_color", key, vlist);
				  }
			  }
		  }

		  return true;
	}



	/// <summary>リンクのプロパティ取得(単体コマンド)</summary>
	public override bool GetProperties(ref System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals)
	{
		  try
		  {
			   DesignerText linklabel = this.GetLinkLabel();
			   // A link without a label reports failure even when the base properties could be
			   // read.
			   if(linklabel == null)
			 	  return false;

			   if(!base.GetProperties(ref vals))
				   return false;
		       if(vals.Count <= 0)
				   return false;
			   
			   // Only the first dictionary is extended. Add throws if the base already placed one
			   // of these keys, and the catch below turns that into false.
			   System.Collections.Generic.Dictionary<string, object> val = vals.First();
			   if(val == null)
			 	   return false;
			   
			    val.Add("link_label", linklabel.Text);
			    val.Add("label_num_max", linklabel.Maximum);
			    val.Add("object_font_color", linklabel.TextColor.SimpleString());

			    val.Add("link_label_location", LabelLocation.ToString());

			   // GetFontValue overwrites font keys that already exist, so unlike the Add calls
			   // above it cannot fail on duplicate keys.
			   if(!GetFontValue(ref val))
					return false;

			   // vals is replaced by a new list holding only that first dictionary, so any further
			   // entries from the base are dropped.
			   vals = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
			   vals.Add(val);
		  }
		  catch(System.Exception)
		  {
		  	   return false;
		  }
		  return true;
	}

	/// <summary>フォント情報の取得</summary>
	private bool GetFontValue(ref System.Collections.Generic.Dictionary<string, object> val)
	{
		  // Fails only when there is no label. Otherwise each of the six keys is added or
		  // overwritten, so the same dictionary can be filled more than once; values come from
		  // PointFont, so size is in points.
		  bool isf = true;
		  DesignerText linklabel = this.GetLinkLabel();
		  if(linklabel != null)
		  {
			  

			   if(!val.ContainsKey("object_font_name"))
				   val.Add("object_font_name", linklabel.PointFont.Name);
		 	   else
				   val["object_font_name"] = linklabel.PointFont.Name;


			  if(!val.ContainsKey("object_font_size"))
				  	val.Add("object_font_size", linklabel.PointFont.Size);
		 	  else
		 	  		val["object_font_size"] = linklabel.PointFont.Size;

			  if(!val.ContainsKey("object_font_bold"))
					val.Add("object_font_bold", linklabel.PointFont.Bold);
		 	   else
					val["object_font_bold"] = linklabel.PointFont.Bold;

			  if(!val.ContainsKey("object_font_italic"))
					val.Add("object_font_italic", linklabel.PointFont.Italic);
		 	   else
					val["object_font_italic"] = linklabel.PointFont.Italic;

			  if(!val.ContainsKey("object_font_strikeout"))
					val.Add("object_font_strikeout", linklabel.PointFont.Strikeout);
		 	   else
					val["object_font_strikeout"] = linklabel.PointFont.Strikeout;
			  
 			  if(!val.ContainsKey("object_font_underline"))
					val.Add("object_font_underline", linklabel.PointFont.Underline);
		 	   else
					val["object_font_underline"] = linklabel.PointFont.Underline;
			   
		  }
		  else
		 	   isf = false;

		  return isf;
	}


	/// <summary>リンク名称変更(単体コマンド)</summary>
	public bool SetLinkLabel(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals, bool notify)
	{
		  if((vals == null) || (vals.Count <= 0))
			   return false;

		  System.Collections.Generic.Dictionary<string, object> val = vals[0];

		  DesignerText label = this.GetLinkLabel();
		  if(label == null)
			   return false;
		  System.String oldlabel = label.Text;
		  System.String newlabel = System.String.Empty;
		  // A command without link_label yields an empty name, which clears the label.
		  if(val.ContainsKey("link_label"))
		 	   newlabel = val["link_label"].ToString();
		  
		  // Count() is the LINQ character count; with Maximum 48, a 50-character name keeps its
		  // first 48 characters.
		  if(label.Maximum < newlabel.Count())
		  	   newlabel = newlabel.Substring(0,label.Maximum);

		  // The comparison happens after truncation, so an over-long name that truncates to the
		  // current text records nothing.
		  if(oldlabel != newlabel)
		  {
		 	    label.Text = newlabel;
			    // Sub hint 10001 is what ChangeValue routes to ChangedValueForLinkLabel.
			    this.Changed(10001, 0, oldlabel, System.Drawing.RectangleF.Empty, 0, newlabel, System.Drawing.RectangleF.Empty);

  		  	    System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vlist = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
				System.Collections.Generic.Dictionary<string, object> vparam = new System.Collections.Generic.Dictionary<string, object>();
				vparam.Add("link_label", newlabel.ToString());
				if(notify)
				{
					vlist.Add(vparam);

					System.Collections.Generic.Dictionary<string, object> key = new System.Collections.Generic.Dictionary<string, object>();
					if(this.GetNotifyKey(ref key))
					{
						Designer.Connector.ConnectorInterface.notify("designer_notify_set_link_label", key, vlist);
					}
				}
		  }

		  return true;
	}


	/// <summary>リンク名称の表示位置変更(単体コマンド)</summary>
	public bool SetLinkAlignment(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals, bool notify)
	{
		if((vals == null) || (vals.Count <= 0))
			return false;

		 System.Collections.Generic.Dictionary<string, object> val = vals[0];

		 if(!val.ContainsKey("link_label_location"))
		     return false;
		
		 LinkLabelLocation oldvalue = LabelLocation;
		 // Enum.Parse throws for a string naming no member, and nothing here catches it, so the
		 // exception reaches the caller.
		 LinkLabelLocation newvalue = (LinkLabelLocation)System.Enum.Parse(typeof(LinkLabelLocation), val["link_label_location"].ToString());
		 if(oldvalue != newvalue)
		 {
			 // The LabelLocation setter moves the label to the new slot, creating one if none
			 // exists, before children are laid out; 10004 is the hint
			 // ChangedValueForLinkAlignment handles.
			 LabelLocation = newvalue;
			 this.LayoutChildren(null);
			 this.Changed(10004, 0, oldvalue, System.Drawing.RectangleF.Empty, 0, newvalue, System.Drawing.RectangleF.Empty);

  		  	 System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vlist = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
			 System.Collections.Generic.Dictionary<string, object> vparam = new System.Collections.Generic.Dictionary<string, object>();
			 vparam.Add("link_label_location", newvalue.ToString());

			if(notify)
			{
				vlist.Add(vparam);
				System.Collections.Generic.Dictionary<string, object> key = new System.Collections.Generic.Dictionary<string, object>();
				if(this.GetNotifyKey(ref key))
				{
					Designer.Connector.ConnectorInterface.notify("designer_notify_set_link_alignment", key, vlist);
				}
			}
		 }
		 return true;
	}

#endregion


	/// <summary>モニタリング値バインドリスト</summary>
	private System.Collections.Generic.List<string> m_monitorPrms = new System.Collections.Generic.List<string>();

#region Undoのリンク更新
	/// <summary>値変更Hintの詳細値に応じて値のChange処理(Undo/Redo)</summary>
	public override void ChangeValue(Northwoods.Go.GoChangedEventArgs e, bool undo)
	{
		  // cmd stays empty for hints passed to the base, so only the four hints handled here can
		  // produce a notification from this method.
		  string cmd = System.String.Empty;
		  System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> vals = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
		  System.Collections.Generic.Dictionary<string, object> val = new System.Collections.Generic.Dictionary<string, object>();
		  if(e.SubHint == 10001)
		 	    ChangedValueForLinkLabel(ref cmd, ref val, e, undo);
		  else if(e.SubHint == 10004)
		 	    ChangedValueForLinkAlignment(ref cmd, ref val,  e, undo);
		  else if(e.SubHint == 10009)
		 	    ChangedValueForLinkFont(ref cmd, ref val,  e, undo);
		  else if(e.SubHint == 10010)
		 	    ChangedValueForLinkFontColor(ref cmd, ref val,  e, undo);
		  else 
			   base.ChangeValue(e, undo);

		 if(cmd != System.String.Empty)
		 {
			 // A helper can set cmd yet add no value when the two recorded values match; in that
			 // case nothing is sent.
			 if((0 < val.Count))
			 {
			 	vals.Add(val);
				System.Collections.Generic.Dictionary<string, object> key = new System.Collections.Generic.Dictionary<string, object>();
				if(this.GetNotifyKey( ref key))
				{
					Designer.Connector.ConnectorInterface.notify(cmd, key, vals);
				} 
			 }
		 } 
	}
	
	/// <summary>リンク名称変更に関する値変更Hintの詳細ごとに対応する値のChange処理(Undo/Redo)</summary>
	/// <param name="cmd">出力 Designer_Connectorに与えるコマンド</param>
	/// <param name="val">出力 Designer_ConnectorのValue</param>
	/// <param name="e">引数取得</param>
	/// <param name="undo">undoかredoの値</param>
	private bool ChangedValueForLinkLabel(ref string cmd, ref System.Collections.Generic.Dictionary<string, object> val, Northwoods.Go.GoChangedEventArgs e, bool undo)
	{
		  System.String oldvalue = System.String.Empty;
		  System.String newvalue = System.String.Empty;

		  // On undo the value to restore is e.OldValue, on redo e.NewValue, and either way it
		  // lands in oldvalue. A rename recorded as (10001, "A", "B") notifies "A" on undo and "B"
		  // on redo.
		  if(undo)
		  {
			   oldvalue = (string)e.OldValue;
			   newvalue = (string)e.NewValue;
		  }
		  else
		  {
			   oldvalue = (string)e.NewValue;
			   newvalue = (string)e.OldValue;
		  }

		  cmd = "designer_notify_set_link_label";
		  // Only the notification data is built; this method does not write the text back to the
		  // label.
		  if(oldvalue != newvalue)
		 	   val.Add("link_label", oldvalue);
		 
		  return true;
	}


	/// <summary>
	/// Swaps old and new on redo the same way, and is the one helper here that also reapplies the
	/// restored value.
	/// </summary>
	private bool ChangedValueForLinkAlignment(ref string cmd, ref System.Collections.Generic.Dictionary<string, object> val, Northwoods.Go.GoChangedEventArgs e, bool undo)
	{
		  LinkLabelLocation oldvalue = LinkLabelLocation.Center;
		  LinkLabelLocation newvalue = LinkLabelLocation.Center;

		  if(undo)
		  {
		  		oldvalue = (LinkLabelLocation)e.OldValue;
		  		newvalue = (LinkLabelLocation)e.NewValue;
		  }
		  else
		  {
		  		oldvalue = (LinkLabelLocation)e.NewValue;
		  		newvalue = (LinkLabelLocation)e.OldValue;
		  }

		  cmd = "designer_notify_set_link_alignment";
		  if(oldvalue != newvalue)
		  {
		 	   // Assigning the property moves the label into the slot for the restored location.
		 	   LabelLocation = oldvalue;
		 	   val.Add("link_label_location", oldvalue.ToString());
		  }
		  return true;
	}


	/// <summary>
	/// Builds the font notification for the restored font; when either recorded value is not a
	/// Font, cmd stays empty and ChangeValue sends nothing.
	/// </summary>
	private bool ChangedValueForLinkFont(ref string cmd, ref System.Collections.Generic.Dictionary<string, object> val, Northwoods.Go.GoChangedEventArgs e, bool undo)
	{
		  System.Drawing.Font oldvalue = null;
		  System.Drawing.Font newvalue = null;

		  if(undo)
		  {
			   oldvalue = e.OldValue as System.Drawing.Font;
			   newvalue = e.NewValue as System.Drawing.Font;
		  }
		  else
		  {
			   oldvalue = e.NewValue as System.Drawing.Font;
			   newvalue = e.OldValue as System.Drawing.Font;
		  }
		  if((oldvalue != null) && (newvalue != null))
		  {
			   cmd = "designer_notify_set_object_font";
			   // Every branch yields the restored font's value: when the two differ it is
			   // oldvalue, and when they match newvalue is identical. All six keys are always
			   // sent; undoing 10pt to 12pt gives oldvalue 10pt and object_font_size 10.
			   if(oldvalue.Name != newvalue.Name)
				   val.Add("object_font_name", oldvalue.Name);
		 	   else
				   val.Add("object_font_name", newvalue.Name);

			   if(oldvalue.Size != newvalue.Size)
				   val.Add("object_font_size", oldvalue.Size);
		 	   else
				   val.Add("object_font_size", newvalue.Size);

			   if(oldvalue.Bold != newvalue.Bold)
				   val.Add("object_font_bold", oldvalue.Bold);
		 	   else
				   val.Add("object_font_bold", newvalue.Bold);

			   if(oldvalue.Italic != newvalue.Italic)
				   val.Add("object_font_italic", oldvalue.Italic);
		 	   else
				   val.Add("object_font_italic", newvalue.Italic);

			   if(oldvalue.Strikeout != newvalue.Strikeout)
				   val.Add("object_font_strikeout", oldvalue.Strikeout);
		 	   else
				   val.Add("object_font_strikeout", newvalue.Strikeout);


			   if(oldvalue.Underline != newvalue.Underline)
				   val.Add("object_font_underline", oldvalue.Underline);
		 	   else
				   val.Add("object_font_underline", newvalue.Underline);
		  }
		  return true;
	}


	private bool ChangedValueForLinkFontColor(ref string cmd, ref System.Collections.Generic.Dictionary<string, object> val, Northwoods.Go.GoChangedEventArgs e, bool undo)
	{
		  System.Drawing.Color oldvalue = System.Drawing.Color.Empty;
		  System.Drawing.Color newvalue = System.Drawing.Color.Empty;

		  if(undo)
		  {
			   // Direct casts are used here, so a recorded value that is not a Color throws,
			   // unlike the as-casts in the font helper.
			   oldvalue = (System.Drawing.Color)(e.OldValue);
			   newvalue = (System.Drawing.Color)(e.NewValue);
		  }
		  else
		  {
			   oldvalue = (System.Drawing.Color)(e.NewValue);
			   newvalue = (System.Drawing.Color)(e.OldValue);
		  }

		  cmd = "designer_notify_set_object_font_color";
		  // Colors are compared by their SimpleString forms, so two colors with the same string
		  // form send nothing.
		  if(oldvalue.SimpleString() != newvalue.SimpleString())
			   val.Add("object_font_color", oldvalue.SimpleString());
		  return true;
	}
#endregion


#region UI対応

	/// <summary>対象物のコンテキストメニュー取得</summary>
	/// <param name="view">現在の描画情報</param>
	/// <returns>コンテキストメニュー</returns>
	public override System.Windows.Forms.ContextMenuStrip GetContextMenuStrip(Northwoods.Go.GoView view)
	{
		// For any view other than DeviceFreeConfigDrawView, a new DesignerContextMenu is returned
		// without setting its Tag or adding any items.
		Designer.Diagram.DeviceFreeConfigDrawView devicful = view as Designer.Diagram.DeviceFreeConfigDrawView;
		if(devicful == null)
			return new Designer.UI.DesignerContextMenu(view);

		Designer.UI.DesignerContextMenu cmenu = new Designer.UI.DesignerContextMenu(view);

		// 情報初期化
		cmenu.Tag = this;
		cmenu.Font = Designer.DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

		//------------------------------------------------
		// 削除の追加
		System.Windows.Forms.ToolStripMenuItem delete = new System.Windows.Forms.ToolStripMenuItem("Delete", null, new System.EventHandler(devicful.OnClickDelete));
		// Delete needs both the view's delete permission and this link's Deletable flag.
		delete.Enabled = devicful.CanDeleteObjects() && this.Deletable;
		cmenu.Items.Add(delete);

		cmenu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

		//---------------------------------------------------
		// 前面移動
		System.Windows.Forms.ToolStripMenuItem front = new System.Windows.Forms.ToolStripMenuItem("Bring to Front", null, new System.EventHandler(devicful.OnClickBringToFront));
		// Front and back ordering depend only on the view's move permission, not on any flag of
		// the link.
		front.Enabled = devicful.CanMoveObjects();
		cmenu.Items.Add(front);

		//---------------------------------------------------
		// 後面移動
		System.Windows.Forms.ToolStripMenuItem back = new System.Windows.Forms.ToolStripMenuItem("Send to Back", null, new System.EventHandler(devicful.OnClickSendToBack));
		back.Enabled = devicful.CanMoveObjects();
		cmenu.Items.Add(back);

		cmenu.Items.Add(new System.Windows.Forms.ToolStripSeparator());

		//------------------------------------------------
		// 送受信対象の追加
		System.Windows.Forms.ToolStripMenuItem setsendreceve = new System.Windows.Forms.ToolStripMenuItem("Add to Transmitter && Receiver", null, new System.EventHandler(devicful.OnClickAddToTransmitterAndReceiver));
		setsendreceve.Enabled = devicful.CanEditObjects() && this.Editable;
		// ShortcutKeyDisplayString only displays the text "Space" and does not bind the key
		// itself.
		setsendreceve.ShortcutKeyDisplayString = "Space";
		cmenu.Items.Add(setsendreceve);
		
		cmenu.Items.Add(new System.Windows.Forms.ToolStripSeparator());
		//---------------------------------------------------
		// ポイントの挿入メニュー
		System.Windows.Forms.ToolStripMenuItem insert = new System.Windows.Forms.ToolStripMenuItem("Insert Node", null, new System.EventHandler(this.OnInsertPoint));
		insert.Enabled =  this.CanInsertPoint() && devicful.CanEditObjects() && this.Editable;
		cmenu.Items.Add(insert);

		//---------------------------------------------------
		// セグメントの削除メニュー
		System.Windows.Forms.ToolStripMenuItem delsegmnt = new System.Windows.Forms.ToolStripMenuItem("Remove Segment", null, new System.EventHandler(this.OnRemoveSegment));
		delsegmnt.Enabled = this.CanRemoveSegment() && devicful.CanEditObjects() && this.Editable;
		cmenu.Items.Add(delsegmnt);
		
		return cmenu;
	}

#endregion
}
}
