/*
 * Defines the abstract base link of the designer diagram on top of GoDiagram's labeled link: it
 * carries an object id, reports its style as a property dictionary and applies style changes
 * passed in as lists of string-keyed dictionaries. Each setter reads only the first dictionary and
 * compares it with the current value. On a change it records the value with a sub hint through
 * Changed and sends a host notification through ConnectorInterface.notify when asked, keyed by
 * GetNotifyKey. For routing and shape settings it also recomputes the route. ChangeValue replays
 * those sub hints on undo and redo and sends the matching notification. Trace states dim or pulse
 * the pen alpha of the DesignerRealLink, whose BackupPenColor keeps the color to restore, and the
 * context-menu handlers insert or remove stroke points inside one view transaction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Common;
using Designer.Database;
using Designer.UI;
using Designer.Connector;
using Northwoods.Go;

namespace Designer.Diagram
{
	[System.Serializable()]
	internal abstract class DesignerLink : GoLabeledLink, IDesignerLink
	{
		/// <summary>
		/// Sub hints passed to Changed and dispatched again in ChangeValue; after SubHintStart they
		/// count up from 10001, so LINK_COLOR is 10002. Only the six color, width, routing,
		/// avoidance, orthogonal and style hints are handled in ChangeValue; any other value goes
		/// to base.ChangeValue.
		/// </summary>
		protected enum DesignerLinkSubHint
		{
			SubHintStart					= 10000,
			LINK_LABEL						,
			LINK_COLOR						,
			LINK_WIDTH						,
			LINK_ALIGNMENT					,
			LINK_ROUTING					,
			LINK_AUTO_BLOCK_AVOIDANCE		,
			LINK_ORTHOGONAL_WIRE			,
			LINK_ORTHOGONAL_WIRE_STYLE		,
			LINK_LABEL_FONT					,
			LINK_LABEL_FONT_COLOR			,
			SubHintEnd						,
		};

		public enum TraceType
		{
			Off,		// なし
			Highlight,	// 点減あり
			Light,		// 点滅なし

		}
		#region フィールド
		/// <summary>
		/// Set by Initialize, SetUniqueID or CopyObject, and sent to the host as object_uniq_id in
		/// every notification key.
		/// </summary>
		private string			m_uniqueID;							// オブジェクト識別子

		// 点滅用フィールド
		private TraceType        m_trace = TraceType.Off;
		/// <summary>
		/// Direction of the flashing pulse; true means m_alphaValue is rising toward the maximum on
		/// the next timer tick.
		/// </summary>
		private bool m_alphaValueUp = false;
		/// <summary>
		/// Current pen alpha while a Highlight trace flashes; TraceOff and TraceLight reset it to
		/// 0, and TraceHighlight seeds it from the pen.
		/// </summary>
		private int m_alphaValue = 0;

		#endregion
		public DesignerLink()
		{
		}

		public abstract LinkLabelLocation LabelLocation
		{
			get;
			set;
		}

		/// <summary>
		/// Must run before the link is used for notifications, since GetNotifyKey sends the id
		/// stored here.
		/// </summary>
		public virtual void Initialize(string uid)
		{
			Editable = true;

			m_uniqueID		= uid;
		}

		public abstract string GetObjectName();

		// IDesignerObject実装

		public string UniqueID
		{
			get { return m_uniqueID; }
		}
		public virtual bool IsSelfContained
		{
			get { return false; }
		}
		public virtual bool IsTopObject
		{
			get { return false; }
		}
		public virtual string ObjectDispMode
		{
			get { return ""; }
		}

		public virtual DBObject DatabaseInfo
		{
			get { return null; }
		}
		#region プロパティ
		private LinkRouting m_linkRouting = LinkRouting.Automatic;
		/// <summary>
		/// Manual routing switches the adjusting style to Stretch so user-placed points are kept
		/// when an end moves; any other routing uses Calculate, which recomputes the route. The
		/// setter records no undo hint; SetLinkRouting does that.
		/// </summary>
		public virtual LinkRouting LinkRouting
		{
			get { return m_linkRouting; }
			set
			{
				m_linkRouting = value;

				if (m_linkRouting == LinkRouting.Manual)
				{
					AdjustingStyle = GoLinkAdjustingStyle.Stretch;
				}
				else
				{
					AdjustingStyle = GoLinkAdjustingStyle.Calculate;
				}
			}
		}

		public virtual int MaxWidth
		{
			get
			{
				return 0;
			}
		}
		public virtual int MaxHeight
		{
			get
			{
				return 0;
			}
		}

		public virtual string DirectoryPath
		{
			get
			{
				return string.Empty;
			}
		}
			#region 実装メソッド
		/// <summary>
		/// Requests are ignored unless the real link is a DesignerRealLink, because only that type
		/// keeps the BackupPenColor the trace methods restore from; m_trace itself is updated
		/// inside the three trace methods.
		/// </summary>
		public virtual TraceType Trace
		{
			get
			{
				return m_trace;
			}
			set
			{
				if (RealLink is DesignerRealLink == false) return;

				if (value == TraceType.Off) TraceOff();
				else if (value == TraceType.Highlight) TraceHighlight();
				else if (value == TraceType.Light) TraceLight();
			}
		}

		#endregion
		#endregion



		public override GoObject CopyObject(GoCopyDictionary env)
		{
			// If the base copy is not a DesignerLink the method returns null instead of an object
			// of another type.
			DesignerLink newobj = base.CopyObject(env) as DesignerLink;
			if(newobj == null) return null;

			// 同一オブジェクトがdocsに登録されていない場合はUIDを新規にする。
			if(null == this.Document){
				// A source that is not in a document gives its copy a fresh GUID; a source inside
				// a document leaves the copy with the id that base.CopyObject produced.
				newobj.SetUniqueID(GuidCreator.NewGuid());
			}

			return newobj;
		}

		public bool SetUniqueID(string uid)
		{
			// No check on the value; the method always reports true.
			m_uniqueID = uid;

			return true;
		}

		public virtual bool CanDuplicate(){
			return true;
		}
		public virtual bool CanPasteParameters()
		{
			return false;
		}

		public override GoLink CreateRealLink()
		{
			return new DesignerRealLink();
		}

		/// <summary>
		/// This setter and the other style setters down to SetLocation report false (not handled)
		/// at this level, so a caller sees the setting as unsupported unless a subclass overrides
		/// it.
		/// </summary>
		public virtual bool SetFont(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetFontColor(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetBackgroundColor(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetForegroundColor(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetBorderColor(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetBrushStyle(List<Dictionary<string,object>> vals,bool notify)
		{
			return false;
		}

		public virtual bool SetSize(List<Dictionary<string,object>> vals,bool notify, GoView view)
		{
			return false;
		}

		public virtual bool SetLocation(List<Dictionary<string,object>> vals,bool notify, GoView view)
		{
			return false;
		}

		public virtual bool GetNotifyKey(ref Dictionary<string,object> key)
		{
			// Without a DesignerDocument there is no sheet to name, so no key is built and callers
			// skip their notification.
			DesignerDocument doc = Document as DesignerDocument;
			if(doc == null) return false;

			if(key == null){
				// A null key becomes a new dictionary with exactly the four identity entries.
				key = new Dictionary<string,object>(){
					{ "sheet_uniq_id",	doc.SheetUniqueID },
					{ "sheet_type",		doc.SheetType },
					{ "object_uniq_id",	UniqueID },
					{ "object_type",	GetObjectName() },
				};
			}else{
				// An existing key keeps its other entries and has each of the four identity
				// entries overwritten or added; for example a key holding only extra entries ends
				// up with those entries plus the four.
				if(key.ContainsKey("sheet_uniq_id")) key["sheet_uniq_id"] = doc.SheetUniqueID;
				else key.Add("sheet_uniq_id",	doc.SheetUniqueID);

				if(key.ContainsKey("sheet_type")) key["sheet_type"] = doc.SheetType;
				else key.Add("sheet_type",	doc.SheetType);

				if(key.ContainsKey("object_uniq_id")) key["object_uniq_id"] = UniqueID;
				else key.Add("object_uniq_id",	UniqueID);

				if(key.ContainsKey("object_type")) key["object_type"] = GetObjectName();
				else key.Add("object_type",	GetObjectName());
			}

			return true;
		}

		/// <summary>
		/// The definition values the host keeps for this kind of link; none at this level.
		/// </summary>
		protected virtual Dictionary<string, object> GetObjectInformation()
		{
			return null;
		}

		public virtual bool GetProperties(ref List<Dictionary<string,object>> vals)
		{
			bool result = true;
			// One property dictionary is appended per call, so a list passed in with earlier
			// entries grows by one.
			if(vals == null) vals = new List<Dictionary<string,object>>();

			Dictionary<string,object> val = new Dictionary<string,object>();

			DesignerRealLink l = RealLink as DesignerRealLink;
			// Returns false and appends nothing when the real link is not a DesignerRealLink.
			if(l == null) return false;

			// While a trace is active PenColor carries a dimmed or pulsing alpha, so the saved
			// BackupPenColor is reported instead of the on-screen color.
			Color c = Trace == TraceType.Off ? PenColor : l.BackupPenColor;
			if(!val.ContainsKey("link_color"))			val.Add("link_color",			c.SimpleString());
			else										val["link_color"] =				c.SimpleString();
			if(!val.ContainsKey("link_orthogonal_line_style"))		val.Add("link_orthogonal_line_style",		Style.ToString());
			else										val["link_orthogonal_line_style"] =		Style.ToString();
			if(!val.ContainsKey("link_orthogonal"))		val.Add("link_orthogonal",		Orthogonal);
			else										val["link_orthogonal"] =		Orthogonal;
			if(!val.ContainsKey("link_routing"))		val.Add("link_routing",			LinkRouting.ToString());
			else										val["link_routing"] =			LinkRouting.ToString();
			if(!val.ContainsKey("link_auto_block_avoidance"))		val.Add("link_auto_block_avoidance",		AvoidsNodes);
			else										val["link_auto_block_avoidance"] =		AvoidsNodes;
			if(!val.ContainsKey("link_width"))			val.Add("link_width",			PenWidth.ToString());
			else										val["link_width"] =				PenWidth.ToString();
			if(!val.ContainsKey("object_editable"))		val.Add("object_editable",		Editable);
			else										val["object_editable"] =		Editable;

			// link_from_info
			IDesignerNode fromNode = FromNode as IDesignerNode;
			DesignerPort fromPort = FromPort as DesignerPort;
			// Endpoint info is added only when both the node and the port are designer types, so a
			// link with a loose or foreign end reports no link_from_info.
			if(fromNode != null && fromPort != null)
			{
				Dictionary<string,object> fromInfoVal = new Dictionary<string,object>();
				fromInfoVal.Add("object_uniq_id",	fromNode.UniqueID);
				fromInfoVal.Add("port_direction",	fromPort.Direction);
				fromInfoVal.Add("port_no",			fromPort.No);

				if(!val.ContainsKey("link_from_info"))		val.Add("link_from_info",		fromInfoVal);
				else										val["link_from_info"] =			fromInfoVal;
			}
			// link_to_info
			IDesignerNode toNode = ToNode as IDesignerNode;
			DesignerPort toPort = ToPort as DesignerPort;
			// Same rule for the target end: without both a designer node and a designer port there
			// is no link_to_info entry.
			if(toNode != null && toPort != null)
			{
				Dictionary<string,object> toInfoVal = new Dictionary<string,object>();
				toInfoVal.Add("object_uniq_id",	toNode.UniqueID);
				toInfoVal.Add("port_direction",	toPort.Direction);
				toInfoVal.Add("port_no",		toPort.No);

				if(!val.ContainsKey("link_to_info"))		val.Add("link_to_info",		toInfoVal);
				else										val["link_to_info"] =		toInfoVal;
			}

			vals.Add(val);

			return result;
		}

		public virtual bool SetStyleForDatabase()
		{
			return true;
		}

		public virtual bool SetLinkColor(List<Dictionary<string,object>> vals,bool notify)
		{
			// Only vals[0] is read; an empty or null list returns false and changes nothing.
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];

			DesignerRealLink l = RealLink as DesignerRealLink;
			// The old color is taken as in GetProperties, so a dimmed link whose real color
			// matches the request counts as unchanged.
			if(l == null) return false;

			// セット前の値を確認する。
			Color oldColor = Trace == TraceType.Off ? PenColor : l.BackupPenColor;

			// 値を設定して変更通知をする。
			Color newColor = Color.Empty;
			// When link_color is absent newColor stays Color.Empty and is compared like any other
			// value.
			if(val.ContainsKey("link_color"))			newColor = newColor.SimpleStringParse(val["link_color"].ToString());

			// 色が変更されていたらリンク線に値を設定して、変更通知。
			if(newColor.Equals(oldColor) == false){
				// Both the pen and the backup get the new color, so a later TraceOff restores the
				// new color's alpha instead of the old one.
				PenColor = newColor;
				l.BackupPenColor = newColor;
				// The change is recorded for undo whether or not notify is set; notify only
				// controls the host message below.
				Changed((int)DesignerLinkSubHint.LINK_COLOR	,0	,oldColor	,RectangleF.Empty	,0	,newColor	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_color",newColor.SimpleString());

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_color",key,values);
					}
				}
			}

			return true;
		}

		public virtual bool SetLinkWidth(List<Dictionary<string,object>> vals,bool notify)
		{
			// Only vals[0] is read; an empty or null list returns false.
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];

			// セット前の値を確認する。
			float oldValue = PenWidth;

			// 値を設定して変更通知をする。
			float newValue = 0.0F;
			// float.Parse follows the current culture and throws on text that is not a number; an
			// absent link_width leaves newValue at 0. For example "2.5" on a pen of width 1 sets
			// 2.5 and records LINK_WIDTH with old 1 and new 2.5.
			if(val.ContainsKey("link_width"))			newValue = float.Parse(val["link_width"].ToString());

			// 幅が変更されていたらリンク線に値を設定して、変更通知。
			if(oldValue != newValue){
				PenWidth = newValue;
				Changed((int)DesignerLinkSubHint.LINK_WIDTH	,0	,oldValue	,RectangleF.Empty	,0	,newValue	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_width",newValue.ToString());

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_width",key,values);
					}
				}
			}

			return true;
		}

		public bool SetLinkRouting(List<Dictionary<string,object>> vals,bool notify)
		{
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];
			// The routing key is required; without it the method returns false and nothing
			// changes.
			if(val.ContainsKey("link_routing") == false) return false;

			// 値を設定して変更通知をする。
			LinkRouting oldValue = LinkRouting;
			// Enum.Parse throws for a name that is not a LinkRouting member; GetProperties emits
			// names in the same ToString form, so its output round-trips.
			LinkRouting newValue = (LinkRouting)System.Enum.Parse(typeof(LinkRouting),val["link_routing"].ToString());

			if(oldValue != newValue){
				LinkRouting = newValue;
				Changed((int)DesignerLinkSubHint.LINK_ROUTING	,0	,oldValue	,RectangleF.Empty	,0	,newValue	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_routing",newValue.ToString());

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_routing",key,values);
					}
				}

				// After a routing change, node avoidance is tied to it: Automatic turns avoidance
				// on and Manual turns it off. The caller's vals[0] dictionary is rewritten with
				// that value and reused.
				bool isAvoidsNodes = (LinkRouting == LinkRouting.Automatic ? true : false);
				if(val.ContainsKey("link_auto_block_avoidance")) val.Remove("link_auto_block_avoidance");
				val.Add("link_auto_block_avoidance",isAvoidsNodes);
				// The nested call cannot fail on its key here, since the key was just added;
				// routing is already applied by this point, and the nested call records its own
				// undo hint and notification with the same notify flag.
				if(SetLinkAutoBlockAvoidance(new List<Dictionary<string,object>>(){val},notify) == false) return false;

				// ストローク情報変えたらUpdateRoute呼ばないといかん
				UpdateRoute();
			}

			return true;
		}

		public bool SetLinkAutoBlockAvoidance(List<Dictionary<string,object>> vals,bool notify)
		{
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];
			// The avoidance key is required; without it the method returns false.
			if(val.ContainsKey("link_auto_block_avoidance") == false) return false;

			// 値を設定して変更通知をする。
			bool oldValue = AvoidsNodes;
			bool newValue = false;
			// The value is read through ToString, so a bool true and the string "True" both parse;
			// anything unparsable counts as false.
			bool.TryParse(val["link_auto_block_avoidance"].ToString(),out newValue);

			if(oldValue != newValue){
				AvoidsNodes = newValue;
				Changed((int)DesignerLinkSubHint.LINK_AUTO_BLOCK_AVOIDANCE	,0	,oldValue	,RectangleF.Empty	,0	,newValue	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_auto_block_avoidance",newValue);

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_auto_block_avoidance",key,values);
					}
				}

				// ストローク情報変えたらUpdateRoute呼ばないといかん
				UpdateRoute();
			}

			return true;
		}

		public bool SetLinkOrthogonalWire(List<Dictionary<string,object>> vals,bool notify)
		{
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];
			// The orthogonal key is required; without it the method returns false.
			if(val.ContainsKey("link_orthogonal") == false) return false;

			// 値を設定して変更通知をする。
			bool oldValue = Orthogonal;
			bool newValue = false;
			// Parsed like the avoidance flag, so unparsable text turns orthogonal off.
			bool.TryParse(val["link_orthogonal"].ToString(),out newValue);

			if(oldValue != newValue){
				Orthogonal = newValue;
				Changed((int)DesignerLinkSubHint.LINK_ORTHOGONAL_WIRE	,0	,oldValue	,RectangleF.Empty	,0	,newValue	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_orthogonal",newValue);

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_orthogonal_wire",key,values);
					}
				}

				// Turning orthogonal off under Automatic routing turns avoidance off and then
				// switches routing to Manual, each through its own setter, so each records its own
				// undo hint and notification. The nested SetLinkRouting finds avoidance already
				// false and leaves it unchanged.
				if(LinkRouting == LinkRouting.Automatic && Orthogonal == false){
					if(val.ContainsKey("link_auto_block_avoidance")) val.Remove("link_auto_block_avoidance");
					val.Add("link_auto_block_avoidance",false);
					if(SetLinkAutoBlockAvoidance(new List<Dictionary<string,object>>(){val},notify) == false) return false;

					// 直角オフのままLinkRoutingを設定したままだと、↓のUpdateRouteでGoAssert(false);で落ちるので先にLinkRouting設定しておく。
					if(val.ContainsKey("link_routing")) val.Remove("link_routing");
					val.Add("link_routing",LinkRouting.Manual.ToString());
					if(SetLinkRouting(new List<Dictionary<string,object>>(){val},notify) == false) return false;
				}

				// ストローク情報変えたらUpdateRoute呼ばないといかん
				UpdateRoute();
			}

			return true;
		}

		public bool SetLinkOrthogonalWireStyle(List<Dictionary<string,object>> vals,bool notify)
		{
			if(vals == null || vals.Count <= 0) return false;

			Dictionary<string,object> val = vals[0];
			// The style key is required; without it the method returns false.
			if(val.ContainsKey("link_orthogonal_line_style") == false) return false;

			// 値を設定して変更通知をする。
			GoStrokeStyle oldValue = Style;
			// The text must name a GoStrokeStyle member, as Style.ToString() in GetProperties
			// produces; other text makes Enum.Parse throw.
			GoStrokeStyle newValue = (GoStrokeStyle)System.Enum.Parse(typeof(GoStrokeStyle),val["link_orthogonal_line_style"].ToString());

			if(oldValue != newValue){
				Style = newValue;
				Changed((int)DesignerLinkSubHint.LINK_ORTHOGONAL_WIRE_STYLE	,0	,oldValue	,RectangleF.Empty	,0	,newValue	,RectangleF.Empty);

				List<Dictionary<string,object>> values = new List<Dictionary<string,object>>();

				Dictionary<string,object> value = new Dictionary<string,object>();
				value.Add("link_orthogonal_line_style",newValue.ToString());

				if(notify){
					values.Add(value);

					Dictionary<string,object> key = new Dictionary<string,object>();
					if(GetNotifyKey(ref key) == true){

						ConnectorInterface.notify("designer_notify_set_link_orthogonal_wire_style",key,values);
					}
				}

				// ストローク情報変えたらUpdateRoute呼ばないといかん
				UpdateRoute();
			}

			return true;
		}

		// プロパティ表示に利用
		public override void ChangeValue(GoChangedEventArgs e,bool undo)
		{
			// GoDiagram calls this on undo and redo with the recorded change. Each helper applies
			// the value for that direction and fills cmd and val. A notification is sent only when
			// a helper set a command and found an actual difference; hints handled by
			// base.ChangeValue leave cmd empty and send nothing from here.
			string cmd = string.Empty;
			List<Dictionary<string,object>> vals = new List<Dictionary<string,object>>();
			Dictionary<string,object> val = new Dictionary<string,object>();

			// サブヒントを使わない処理は基幹クラスで処理させる
			switch(e.SubHint)
			{
			case (int)DesignerLinkSubHint.LINK_COLOR:			ChangedValueForLinkColor(ref cmd, ref val, e,undo);						break;
			case (int)DesignerLinkSubHint.LINK_WIDTH:			ChangedValueForLinkWidth(ref cmd, ref val, e, undo);					break;
			case (int)DesignerLinkSubHint.LINK_ROUTING:			ChangedValueForLinkRouting(ref cmd, ref val, e, undo);					break;
			case (int)DesignerLinkSubHint.LINK_AUTO_BLOCK_AVOIDANCE:	ChangedValueForLinkAutoBlockAvoidance(ref cmd, ref val, e, undo);				break;
			case (int)DesignerLinkSubHint.LINK_ORTHOGONAL_WIRE:	ChangedValueForLinkOrthogonalWire(ref cmd, ref val, e, undo);			break;
			case (int)DesignerLinkSubHint.LINK_ORTHOGONAL_WIRE_STYLE:	ChangedValueForLinkOrthogonalWireStyle(ref cmd, ref val, e, undo);			break;
			default:			base.ChangeValue(e,undo);																		break;
			}
			if(cmd != string.Empty && 0 < val.Count){
				vals.Add(val);

				Dictionary<string,object> key = new Dictionary<string,object>();
				if(GetNotifyKey(ref key) == true)
				{
					ConnectorInterface.notify(cmd,key,vals);
				}
			}
		}

		private bool ChangedValueForLinkColor(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			Color oldColor = Color.Empty;
			Color newColor = Color.Empty;
			// On undo the value to apply is the recorded OldValue; for example undoing a change
			// from red to blue makes newColor red and oldColor blue. Unlike the routing,
			// avoidance, orthogonal and style helpers, this helper and the width helper assign
			// nothing to the link and only prepare the notification.
			if(true == undo){
				newColor = (Color)e.OldValue;
				oldColor = (Color)e.NewValue;
			}else{
				newColor = (Color)e.NewValue;
				oldColor = (Color)e.OldValue;
			}

			cmd = "designer_notify_set_link_color";
			// Colors are compared by their SimpleString form, so two colors with the same string
			// form add no entry and send no notification.
			if(oldColor.SimpleString() != newColor.SimpleString())	val.Add("link_color",newColor.SimpleString());

			return true;
		}

		private bool ChangedValueForLinkWidth(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			float oldValue = 0.0f;
			float newValue = 0.0f;
			// Same undo swap as for color: undo applies the recorded OldValue.
			if(true == undo){
				newValue = (float)e.OldValue;
				oldValue = (float)e.NewValue;
			}else{
				newValue = (float)e.NewValue;
				oldValue = (float)e.OldValue;
			}

			cmd = "designer_notify_set_link_width";
			if(oldValue != newValue)	val.Add("link_width",newValue.ToString());

			return true;
		}

		private bool ChangedValueForLinkRouting(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			LinkRouting oldValue = LinkRouting.Manual;
			LinkRouting newValue = LinkRouting.Manual;
			if(true == undo){
				newValue = (LinkRouting)e.OldValue;
				oldValue = (LinkRouting)e.NewValue;
			}else{
				newValue = (LinkRouting)e.NewValue;
				oldValue = (LinkRouting)e.OldValue;
			}

			cmd = "designer_notify_set_link_routing";
			if(oldValue != newValue){
				// Assigning through the LinkRouting property also resets AdjustingStyle, so the
				// stretch or calculate behavior follows the restored routing.
				LinkRouting = newValue;
				val.Add("link_routing",newValue.ToString());
			}

			return true;
		}
		
		private bool ChangedValueForLinkAutoBlockAvoidance(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			bool oldValue = false;
			bool newValue = false;
			if(true == undo){
				newValue = (bool)e.OldValue;
				oldValue = (bool)e.NewValue;
			}else{
				newValue = (bool)e.NewValue;
				oldValue = (bool)e.OldValue;
			}

			cmd = "designer_notify_set_link_auto_block_avoidance";
			if(oldValue != newValue){
				// AvoidsNodes is assigned directly here and records no new undo entry of this
				// file's own.
				AvoidsNodes = newValue;
				val.Add("link_auto_block_avoidance",newValue);
			}

			return true;
		}
		
		private bool ChangedValueForLinkOrthogonalWire(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			bool oldValue = false;
			bool newValue = false;
			if(true == undo){
				newValue = (bool)e.OldValue;
				oldValue = (bool)e.NewValue;
			}else{
				newValue = (bool)e.NewValue;
				oldValue = (bool)e.OldValue;
			}

			cmd = "designer_notify_set_link_orthogonal_wire";
			if(oldValue != newValue){
				// Orthogonal is restored without the routing and avoidance follow-up that
				// SetLinkOrthogonalWire performs.
				Orthogonal = newValue;
				val.Add("link_orthogonal",newValue);
			}

			return true;
		}
		
		private bool ChangedValueForLinkOrthogonalWireStyle(ref string cmd,ref Dictionary<string,object> val,GoChangedEventArgs e,bool undo)
		{
			GoStrokeStyle oldValue = GoStrokeStyle.Bezier;
			GoStrokeStyle newValue = GoStrokeStyle.Bezier;
			if(true == undo){
				newValue = (GoStrokeStyle)e.OldValue;
				oldValue = (GoStrokeStyle)e.NewValue;
			}else{
				newValue = (GoStrokeStyle)e.NewValue;
				oldValue = (GoStrokeStyle)e.OldValue;
			}

			cmd = "designer_notify_set_link_orthogonal_wire_style";
			if(oldValue != newValue){
				// The restored stroke style is applied directly and reported under the same key
				// GetProperties uses.
				Style = newValue;
				val.Add("link_orthogonal_line_style",newValue.ToString());
			}

			return true;
		}

		#region 実装メソッド
		protected bool TraceOff()
		{
			DesignerRealLink l = RealLink as DesignerRealLink;
			if(l == null) return false;

			// SkipsUndoManager brackets each pen change in the trace code so dimming and flashing
			// never enter the undo history.
			l.SkipsUndoManager = true;
			l.Highlight = false;
			// Only the alpha comes from the backup; the pen keeps its current RGB. Light and
			// flashing change only alpha, so for example a pen of (80,255,0,0) with a backup of
			// (255,255,0,0) returns to opaque red.
			l.PenColor = Color.FromArgb(l.BackupPenColor.A,l.PenColor);
			l.SkipsUndoManager = false;

			// メンバー変数の初期化
			m_alphaValue = 0;
			m_alphaValueUp = false;
			m_trace = TraceType.Off;
			return true;
		}
		
		protected bool TraceHighlight()
		{
			DesignerRealLink l = RealLink as DesignerRealLink;
			if(l == null) return false;

			// Highlight always starts from a restored pen, and TraceOff resets m_trace to Off and
			// the pulse direction to falling before the seeding below.
			TraceOff();
			l.SkipsUndoManager = true;
			l.Highlight = true;
			l.SkipsUndoManager = false;
			if(m_trace == TraceType.Light){
				m_alphaValue = l.BackupPenColor.A;
			}else{
				m_alphaValue = l.PenColor.A;
			}
			// The starting alpha is clamped into the flashing range. At or below the minimum it
			// starts at the minimum and rises; at or above the maximum it starts at the maximum
			// and falls; in between it keeps the falling direction set by TraceOff.
			if(m_alphaValue <= DNVAL.FLASHING_TIMER_ALPHA_MIN){
				m_alphaValue = DNVAL.FLASHING_TIMER_ALPHA_MIN;
				m_alphaValueUp = true;
			}else if(DNVAL.FLASHING_TIMER_ALPHA_MAX <= m_alphaValue){
				m_alphaValue = DNVAL.FLASHING_TIMER_ALPHA_MAX;
				m_alphaValueUp = false;
			}
			m_trace = TraceType.Highlight;

			return true;
		}

		protected bool TraceLight()
		{
			DesignerRealLink l = RealLink as DesignerRealLink;
			if(l == null) return false;

			// The full pen color is saved only when leaving Off, so switching from Highlight to
			// Light does not overwrite the saved color with a pulsing alpha.
			if(m_trace == TraceType.Off){
				l.BackupPenColor = Color.FromArgb(l.PenColor.ToArgb() );
			}
			l.SkipsUndoManager = true;
			l.Highlight = false;
			// Light uses a fixed alpha of 80 out of 255 with the same RGB, for example opaque red
			// (255,255,0,0) becomes (80,255,0,0).
			l.PenColor = Color.FromArgb(80, l.PenColor );
			l.SkipsUndoManager = false;

			m_alphaValue = 0;
			m_alphaValueUp = false;
			m_trace = TraceType.Light;

			return true;
		}

		#endregion

		//Do the actual refesh for Timer
		public void OnTimeoutFlashing(object sender, System.EventArgs e)
		{
			// Each tick moves the alpha one step and reverses at either bound, clamping any
			// overshoot, which gives a triangle wave between the minimum and maximum. The method
			// does not check m_trace; it pulses the alpha whenever it is called.
			DesignerRealLink l = RealLink as DesignerRealLink;
			if(l == null) return;

			if(m_alphaValueUp){
				m_alphaValue += DNVAL.FLASHING_TIMER_INC_DEC_VAL;
				if(DNVAL.FLASHING_TIMER_ALPHA_MAX < m_alphaValue){
					m_alphaValue = DNVAL.FLASHING_TIMER_ALPHA_MAX;
					m_alphaValueUp = false;
				}
			}else{
				m_alphaValue -= DNVAL.FLASHING_TIMER_INC_DEC_VAL;
				if(m_alphaValue < DNVAL.FLASHING_TIMER_ALPHA_MIN){
					m_alphaValue = DNVAL.FLASHING_TIMER_ALPHA_MIN;
					m_alphaValueUp = true;
				}
			}
			l.SkipsUndoManager = true;
			l.PenColor = Color.FromArgb( m_alphaValue, l.PenColor );
			l.SkipsUndoManager = false;
		}

		public void OnInsertPoint(object sender,System.EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if(menuItem == null) return;

			// The clicked view comes from the context menu that owns the item, and the click
			// position comes from that view's last input.
			DesignerDrawView view = (menuItem.Owner as DesignerContextMenu).View as DesignerDrawView;
			if(view == null) return;

			PointF p = view.LastInput.DocPoint;
			GoStroke l = RealLink as GoStroke;
			int segment = l.GetSegmentNearPoint(p);
			// With more than three points the target segment is kept within 1 to PointsCount-3 so
			// the first and last segments stay untouched. For example with 6 points a click near
			// segment 0 uses 1, and a click near segment 4 (6-2 <= 4) uses 3.
			if(3 < l.PointsCount){
				if(segment < 1){
					segment = 1;
				}else if(l.PointsCount - 2 <= segment){
					segment = l.PointsCount - 3;
				}
			}

			PointF p2;
			// The click is projected onto the chosen segment, and nothing is inserted unless that
			// projection succeeds.
			if(GoStroke.NearestPointOnLine(l.GetPoint(segment), l.GetPoint(segment+1), p, out p2)){
				// The transaction groups the routing switch and the inserted points into one
				// undoable step.
				view.StartTransaction();
				// ポイントが追加されると、ストローク関連の情報が、Go固定になるっぽいので変更しますよ。
				Dictionary<string,object> val = new Dictionary<string,object>(){{ "link_routing",LinkRouting.Manual.ToString() }};
				// Routing goes to Manual before the insert so the Stretch adjusting style keeps
				// the new point instead of the route being recalculated; notify is true, so the
				// host hears of the switch.
				SetLinkRouting(new List<Dictionary<string,object>>(){val},true);
				l.InsertPoint(segment+1, p2);
				if(this.Orthogonal)
					l.InsertPoint(segment+1, p2); // create a 45-degree cut
				// レイアウトルートでもコンテキストメニューを表示できるようにしておく
				GoStroke link = this.RealLink;
				// Selection handles are rebuilt so the new points get their own handles at once.
				link.AddSelectionHandles(view.Selection, this);
				view.FinishTransaction("inserted point into link stroke");
			}
		}

		public void OnRemoveSegment(object sender, System.EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if(menuItem == null) return;

			DesignerDrawView view = (menuItem.Owner as DesignerContextMenu).View as DesignerDrawView;
			if(view == null) return;

			PointF p = view.LastInput.DocPoint;
			GoStroke l = RealLink as GoStroke;
			int segment = l.GetSegmentNearPoint(p);

			view.StartTransaction();
			if(this.Orthogonal) {

				// Orthogonal links remove two points at once, so the index is clamped to
				// 2..PointsCount-5. For example with 8 points a click near segment 3 keeps 3,
				// removes the old points 3 and 4, and moves the old point 5 into line with the old
				// point 3.
				segment = Math.Max(segment, 2);
				segment = Math.Min(segment, RealLink.PointsCount - 5);

				// segmentnの前後の座標の取得
				PointF p1 = l.GetPoint(segment);
				PointF p2 = l.GetPoint(segment+1);
				// 3分割のうちの中央のセグメント２点分削除
				l.RemovePoint(segment);
				l.RemovePoint(segment);
				// segmentの削除されたの前のポイント取得
				PointF p3 = l.GetPoint(segment);
				// 削除したパターンの検証
				if(p1.X == p2.X) {

					// The removed segment was vertical, so the following point takes the removed
					// start's Y to keep the joining segment horizontal.
					p3.Y = p1.Y;

				}else{

					// The removed segment was horizontal, so the following point takes the removed
					// start's X to keep the joining segment vertical.
					p3.X = p1.X;

				}
				// segmentの位置のポイントを変更する。
				l.SetPoint(segment, p3);
			} else {

				// do not remove from-connection point, unless the link was connected to a pseudo port
				segment = Math.Max(segment, 1);
				// When the source port has a real spot, the point after the port is also protected
				// by raising the index to at least 2.
				GoPort port1 = this.FromPort as GoPort;
				if(port1 != null && port1.FromSpot != GoObject.NoSpot)
					segment = Math.Max(segment, 2);

				// do not remove to-connection point, unless the link was connected to a pseudo port
				segment = Math.Min(segment, RealLink.PointsCount - 2);
				// Likewise at the target end the index is kept at most PointsCount-3. For example
				// with 5 points and spots on both ports, a click near segment 0 removes point 2,
				// and a click near segment 4 also removes point 2.
				GoPort port2 = this.ToPort as GoPort;
				if(port2 != null && port2.ToSpot != GoObject.NoSpot)
					segment = Math.Min(segment, RealLink.PointsCount - 3);

				l.RemovePoint(segment);
			}
			// レイアウトルートでもコンテキストメニューを表示できるようにしておく
			GoStroke link = this.RealLink;
			// As after an insert, handles are rebuilt to match the shortened stroke.
			link.AddSelectionHandles(view.Selection, this);
			view.FinishTransaction("removed point from link stroke");
		}

		public bool CanInsertPoint()
		{
			return true;
		}

		public bool CanRemoveSegment()
		{
			if(CanInsertPoint()){
				// Removal needs more than 6 points on an orthogonal link, which takes two points
				// and clamps to 2..PointsCount-5, and more than 4 points on any other link. For
				// example an orthogonal link of 7 points can only lose points 2 and 3.
				return (((GoStroke)RealLink).PointsCount > (Orthogonal ? 6 : 4));
			}
			return false;
		}
	}
}
