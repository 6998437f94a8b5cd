using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Common;
using Designer.Database;
using Designer.Sequence;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram
{
	/// <summary>
	/// Editor view for one DME device: keeps the audio and control layers of each component in
	/// step, tracks the capacity, logic-control, probe and peak-hold parameters of the device, and
	/// marks components whose licence the device reports as invalid.
	/// </summary>
	internal class DMEDrawView : DeviceFreeConfigDrawView
	{
		#region Device

		/// <summary>
		/// Gets and sets device operation status.
		/// </summary>
		public override string DeviceStatus
		{
			get
			{
				return base.DeviceStatus;
			}
			set
			{
				// Only a real change triggers the toolbar update and a full licence re-request, so
				// repeated status reports with the same value cost nothing.
				if (this.DeviceStatus != value)
				{
					base.DeviceStatus = value;

					var tb = this.ToolBar as DMEToolBar;
					if (tb != null)
					{
						//  Notification Device statu changed.
						tb.OnDeviceStatus(value);
					}

					//  Notification Licence changed.
					this.RequestGetLicenseStatusComponentList(null);
				}
			}
		}

		#endregion

		#region ParemeterAddress

		// Component Address Format (internal)
		private static readonly string COMPONENT_ADDRESS_FORMAT = @"Component/";

		/// <summary>
		/// Component Address Format Probe (internal)
		/// </summary>
		public static readonly string COMPONENT_ADDRES_PROBE = COMPONENT_ADDRESS_FORMAT + @"61001";

		/// <summary>
		/// Component Address Format Control GPI OUT (internal)
		/// </summary>
		public static readonly string COMPONENT_ADDRES_CTRL_GPIOUT = COMPONENT_ADDRESS_FORMAT + @"61301";

		/// <summary>
		/// Prm Addr Capacity
		/// </summary>
		private static readonly string PRM_ADDR_CAPACITY = @"Setup/0/DME/Capacity:0:0";

		/// <summary>
		/// Prm Addr Logic Control
		/// </summary>
		private static readonly string PRM_ADDR_LOGIC_CONTROL = @"ServerSetup/0/LogicControl:0:0";

		/// <summary>
		/// Prm Addr Probe
		/// </summary>
		private static readonly string PRM_ADDR_PROBE = COMPONENT_ADDRES_PROBE + @"/On:0:0";
		
		/// <summary>
		/// Prm Addr PeakHold Enable 
		/// </summary>
		private static readonly string PRM_ADDR_PEAK_HOLD_ENABLE = @"VDLocalSetup/0/Meter/PeakHold/On:0:0";

		#endregion

		#region Request ID of ComponentList

		/// <summary>
		/// Request ID for GetLicenseStatus of All Component
		/// </summary>
		private static readonly string REQID_ALL_UPDATE_COMPONENT = @"DMEDrawView:AllUpdateComponent";

		/// <summary>
		/// Request ID for GetLicenseStatus of Specific Component
		/// </summary>
		private static readonly string REQID_UPDATE_COMPONENT = @"DMEDrawView:UpdateComponent";

		#endregion

		#region Parameter 

		/// <summary>
		/// Capacity of MultiChannel Device.
		/// </summary>
		private int m_capacity = 0;

		/// <summary>
		/// Capacity of MultiChannel Device. (internal)
		/// </summary>
		public virtual int Capacity
		{
			get
			{
				return m_capacity;
			}
		}

		#endregion

		#region EditStatus

		/// <summary>
		/// Gets or Sets the editing state.
		/// </summary>
		protected override bool EditStatus
		{
			// While LogicControl is on, the sheet always reads as not editable, whatever the base
			// state holds; with no DME toolbar it is also not editable.
			get
			{
				var tb = this.ToolBar as DMEToolBar;
				if (tb == null)
				{
					return false;
				}
				if (tb.LogicControl)
				{
					return false;
				}

				return base.EditStatus;
			}
			set
			{
				// The setter is ignored while LogicControl is on or the toolbar is missing, so the
				// base edit state cannot be switched from here until LogicControl is released.
				var tb = this.ToolBar as DMEToolBar;
				if (tb == null)
				{
					return;
				}
				if (tb.LogicControl)
				{
					return;
				}

				base.EditStatus = value;
			}
		}

		#endregion

		#region ProcessorComponent

		/// <summary>
		/// Component Start ID. (internal)
		/// </summary>
		public override int ComponentStartID
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Component End ID. (internal)
		/// </summary>
		public override int ComponentEndID
		{
			get
			{
				return 60000;
			}
		}

		/// <summary>
		/// Addresses of the components whose licence is invalid.
		/// </summary>
		private List<string> m_licenceInvalidCppAddrList = new List<string>();

		/// <summary>
		/// Gets the initial number of numbering of Component Add.
		/// </summary>
		public override int ComponentAddMaxCount
		{
			get
			{
				return 500;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Generate a new instance of this class.
		/// </summary>
		/// <param name="devUID">Unique ID of device.</param>
		/// <param name="model">Model name of device.</param>
		/// <param name="viewManager">Manager of views.</param>
		public DMEDrawView(string devUID, string model, DesignerViewManager viewManager)
			: base(devUID, model, "DME", viewManager)
		{ }

		#endregion

		#region Initialize

		/// <summary>
		/// Initialize the view and complete start up processing of it.
		/// </summary>
		/// <param name="info">Information to be set.</param>
		public override void Initialize(Dictionary<string, object> info)
		{
			//  Undo manager processing (eliminate).
			this.Document.SkipsUndoManager = true;

			//  It's to add a parameter to communicate with the device driver.
			if (this.MonitorParameterList.Contains(PRM_ADDR_CAPACITY) == false)
			{
				// These addresses must be in the monitor list before base.Initialize and
				// RequestGetMonitorParameter run, otherwise capacity, logic control and probe
				// values are never requested from the device.
				this.MonitorParameterList.Add(PRM_ADDR_CAPACITY);
			}
			if (this.MonitorParameterList.Contains(PRM_ADDR_LOGIC_CONTROL) == false)
			{
				this.MonitorParameterList.Add(PRM_ADDR_LOGIC_CONTROL);
			}
			if (this.MonitorParameterList.Contains(PRM_ADDR_PROBE) == false)
			{
				this.MonitorParameterList.Add(PRM_ADDR_PROBE);
			}

			// The probe controller is created only after base initialization; until then
			// m_probeViewController is null and every caller below checks for that.
			base.Initialize(info);

			this.m_probeViewController = this.CreateProbeViewController();

			//  Get Parameter (Monitor Parameter List).
			this.RequestGetMonitorParameter();

			//  Get Device Mute.
			this.RequestGetDeviceMute();

			//  Get all component License.
			this.RequestGetLicenseStatusComponentList();

			//  Get Peak Hold.
			this.RequestGetPeakHold();

			//  Undo managerprocessing (valid).
			this.Document.SkipsUndoManager = false;

			// The timer is not started here; OnLinkChanged starts it, so a burst of link changes
			// within 10 ms collapses into one GPI-out update.
			this.m_timer = new System.Windows.Forms.Timer();
			this.m_timer.Interval = 10;
			this.m_timer.Tick += this.OnTimedEvent;

			// Swaps in the DME select tool for the generic designer one.
			this.ReplaceMouseTool(typeof(DesignerSelectTool), new DMESelectTool(this));
		}

		/// <summary>
		/// Discard the view and
		/// releases the resources that are held by the object. 
		/// </summary>
		/// <param name="disposing">"true" to release both managed and unmanaged resources;
		///                         "false" to releases only resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Managed resource release

				if (m_timer != null)
				{
					// The handler is detached before disposal so a tick already queued cannot run
					// against a disposed view; m_timer is set to null because OnLinkChanged and
					// OnTimedEvent test it.
					m_timer.Tick -= this.OnTimedEvent;
					m_timer.Dispose();
					m_timer = null;
				}
			}

			//  Many resource release.
			base.Dispose(disposing);
		}

		#endregion

		#region API-Diagram

		/// <summary>
		/// Loging processing of file. 
		/// </summary>
		public override bool Load()
		{
			bool ret = base.Load();

			// A freshly loaded file may hold components the device has not yet judged, so licence
			// status is requested for all of them.
			if (ret)
			{
				//  Get License Com status.
				this.RequestGetLicenseStatusComponentList();
			}

			return ret;
		}

		/// <summary>
		/// Loading of the files by specifying path.
		/// </summary>
		public override bool Load(string path)
		{
			bool ret = base.Load(path);

			if (ret)
			{
				//  Get License Com status.
				this.RequestGetLicenseStatusComponentList();
			}

			return ret;
		}

		/// <summary>
		/// Create a document
		/// </summary>
		/// <returns>created new document.</returns>
		public override GoDocument CreateDocument()
		{
			// Returns null when document initialization fails; callers must expect that.
			DMEDocument doc = new DMEDocument();

			if (doc != null)
			{
				doc.DeviceUID = this.DeviceUID;
				doc.ModelName = this.ModelName;

				//  Initialize of document
				if (doc.Initialize() == false)
				{
					return null;
				}
			}

			return doc;
		}

		/// <summary>
		/// Create a tool bar
		/// </summary>
		/// <returns>created new tool bar.</returns>
		public override DesignerToolBar CreateToolBar()
		{
			return new DMEToolBar(this);
		}

		#endregion
		
		#region Create ProbeView

		/// <summary>
		/// Gets the ProbeViewController.
		/// </summary>
		public DMEProbeViewController ProbeViewController
		{
			get
			{
				return m_probeViewController;
			}
		}

		/// <summary>
		/// Create the DME's ParamSetViewController.
		/// </summary>
		public override DeviceFreeConfigParamSetViewController CreateParamSetViewController()
		{
			return new DMEParamSetViewController(this);
		}

		/// <summary>
		/// Create a ProbeViewController.
		/// </summary>
		/// <returns>created new ProbeViewController.</returns>
		public virtual DMEProbeViewController CreateProbeViewController()
		{
			DMEProbeViewController vc = new DMEProbeViewController(this);

			if (vc == null)
			{
				return null;
			}

			return vc;
		}

		#endregion

		#region Create Processor-Component

		/// <summary>
		/// Create processor-component.
		/// </summary>
		/// <param name="val">information of processor-component.</param>
		/// <returns>created new object.</returns>
		public override ProcessorComponentNode CreateProcessorComponet(Dictionary<string, object> val)
		{
			ProcessorComponentNode obj = null;

			//  The value of null is not acceptable.
			if (val == null)
			{
				return obj;
			}

			//  There must be a combination of unique key to component.
			if (val.ContainsKey("object_db_key") == false)
			{
				return obj;
			}

			//  Judge difference in component
			string dbKey = val["object_db_key"].ToString();
			// Only these three DME database keys get special construction; every other key goes to
			// the base factory.
			if (dbKey == DMEDCPComponent.DatabaseKey)
			{
				//  Create a DCP component.
				return this.CreateDCPComponet(val);
			}
			else if (dbKey == DMECtrlPrmSetComponent.DatabaseKey)
			{
				//  Create a Control Parameter Set component.
				return this.CreateCtrlPrmSetComponet(val);
			}
			else if (dbKey == DMECtrlSnapshotComponent.DatabaseKey)
			{
				//  Create a Control Snapshot component.
				return this.CreateCtrlSnapshotComponet(val);
			}

			return base.CreateProcessorComponet(val);
		}

		/// <summary>
		/// Create a DCP component.
		/// </summary>
		/// <param name="val">information of processor-component.</param>
		/// <returns>created new object.</returns>
		public virtual ProcessorComponentNode CreateDCPComponet(Dictionary<string, object> val)
		{
			//  If val is null, it's error.
			if (val == null)
			{
				return null;
			}

			//  Some neccesary key must be exists.
			if (val.ContainsKey("object_label") == false ||
				val.ContainsKey("object_type_name") == false ||
				val.ContainsKey("prmAddr") == false ||
				val.ContainsKey("dev_unit_id") == false ||
				val.ContainsKey("dev_model") == false
				)
			{
				return null;
			}

			// The component ID is the second segment of the address, e.g. "Component/12" gives
			// "12".
			string cptPrmAddr = val["prmAddr"].ToString();
			string cptID = this.GetComponentID(cptPrmAddr);

			string modelName = val["dev_model"].ToString();

			int unitID = 0;
			// A unit ID that does not parse as an integer rejects the whole component rather than
			// defaulting to zero.
			if (int.TryParse(val["dev_unit_id"].ToString(), out unitID) == false)
			{
				return null;
			}

			DMEDCPComponent obj = new DMEDCPComponent(
				this.GetObjectDispMode(),
				this.ModelName,
				val["object_type_name"].ToString(),
				val["object_label"].ToString(),
				cptPrmAddr,
				cptID,
				modelName,
				unitID);
			// Every new component gets a fresh GUID, so two calls with the same dictionary give
			// two distinct nodes.
			obj.Initialize(GuidCreator.NewGuid());

			#region Layer Link

			Dictionary<string, object> key = new Dictionary<string, object>();
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

			Dictionary<string, object> v = new Dictionary<string, object>();
			// A DCP component lives on the audio layer, so the view is switched to that layer
			// before the node is returned.
			v.Add("sheet_layer", DNVAL.SHEET_LAYER_AUDIO);
			vals.Add(v);

			this.SetSheetLayer(key, vals);

			#endregion

			return obj;
		}

		/// <summary>
		/// Create a controll parameterset component.
		/// </summary>
		/// <param name="val">information of processor-component.</param>
		/// <returns>created new object.</returns>
		public virtual ProcessorComponentNode CreateCtrlPrmSetComponet(Dictionary<string, object> val)
		{
			//  If val is null, it's error.
			if (val == null)
			{
				return null;
			}

			//  Some neccesary key must be exists.
			if (val.ContainsKey("object_label") == false ||
				val.ContainsKey("object_type_name") == false ||
				val.ContainsKey("prmAddr") == false ||
				val.ContainsKey("sheet_uniq_id") == false
				)
			{
				return null;
			}

			// Without a "d:prmSetBundle" entry the UID stays empty, which
			// UpdateCtrlPrmSetComponent treats as "no parameter set" and clears.
			string prmSetUID = string.Empty;
			//  Get parameterset UID
			if (val.ContainsKey("d:prmSetBundle") == true)
			{
				prmSetUID = UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
			}

			//  Get position of puting the component ID.
			string cptPrmAddr = val["prmAddr"].ToString();

			string cptID = this.GetComponentID(cptPrmAddr);

			//  Create a Control Parameterset component.
			DMECtrlPrmSetComponent obj = new DMECtrlPrmSetComponent(
				this.ModelName,
				val["object_type_name"].ToString(),
				val["object_label"].ToString(),
				cptPrmAddr,
				cptID,
				prmSetUID);
			obj.Initialize(GuidCreator.NewGuid());

			//  Set Paramerset Information
			this.UpdateCtrlPrmSetComponent(obj);

			#region Layer Link

			Dictionary<string, object> key = new Dictionary<string, object>();
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

			Dictionary<string, object> v = new Dictionary<string, object>();
			// Parameter-set blocks belong to the control layer; the view switches there so the new
			// block is visible.
			v.Add("sheet_layer", DNVAL.SHEET_LAYER_CONTROL);
			vals.Add(v);

			this.SetSheetLayer(key, vals);

			#endregion

			return obj;
		}

		/// <summary>
		/// Create a control snapshot component.
		/// </summary>
		/// <param name="val">information of processor-component.</param>
		/// <returns>created new object.</returns>
		public virtual ProcessorComponentNode CreateCtrlSnapshotComponet(Dictionary<string, object> val)
		{
			//  If val is null, it's error.
			if (val == null)
			{
				return null;
			}

			//  Some neccesary key must be exists.
			if (val.ContainsKey("object_label") == false ||
				val.ContainsKey("object_type_name") == false ||
				val.ContainsKey("prmAddr") == false ||
				val.ContainsKey("sheet_uniq_id") == false
				)
			{
				return null;
			}

			string prmSetUID = string.Empty;
			// -1 marks "no snapshot"; it stays -1 unless both the bundle and the index are present
			// and the index parses.
			int snapshotIdx = -1;
			if (val.ContainsKey("d:prmSetBundle") == true &&
				val.ContainsKey("snapshotIndex") == true)
			{
				prmSetUID = UuidMaker.ByteToString(val["d:prmSetBundle"] as byte[]);
				// A failed parse also writes 0 into snapshotIdx, so an unparsable index selects
				// snapshot 0, not -1.
				int.TryParse(val["snapshotIndex"].ToString(), out snapshotIdx);
			}

			//  Get position of puting the component ID.
			string cptPrmAddr = val["prmAddr"].ToString();

			string cptID = this.GetComponentID(cptPrmAddr);

			//  Create a control snapshot component.
			DMECtrlSnapshotComponent obj = new DMECtrlSnapshotComponent(
				this.ModelName,
				val["object_type_name"].ToString(),
				val["object_label"].ToString(),
				cptPrmAddr,
				cptID,
				prmSetUID,
				snapshotIdx);
			obj.Initialize(GuidCreator.NewGuid());

			//  Set snapshot information
			this.UpdateCtrlSnapshotComponent(obj);

			#region Layer Link

			Dictionary<string, object> key = new Dictionary<string, object>();
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

			Dictionary<string, object> v = new Dictionary<string, object>();
			v.Add("sheet_layer", DNVAL.SHEET_LAYER_CONTROL);
			vals.Add(v);

			this.SetSheetLayer(key, vals);

			#endregion

			return obj;
		}

		/// <summary>
		/// Get whether object can be inserted.
		/// </summary>
		/// <returns>false : Not insert, true : Insert. </returns>
		public override bool CanInsertObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			// Each Can* guard below follows the same rule: no DME toolbar or LogicControl on means
			// the operation is refused before the base check runs.
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanInsertObjects();
		}

		/// <summary>
		/// Get whether object can be deleted.
		/// </summary>
		/// <returns>false : Not all, true : All. </returns>
		public override bool CanDeleteObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanDeleteObjects();
		}
		
		/// <summary>
		/// Get whether object can be moved.
		/// </summary>
		/// <returns>false : Not all, true : All. </returns>
		public override bool CanMoveObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanMoveObjects();
		}

		/// <summary>
		/// Get whether object can be edited.
		/// </summary>
		/// <returns>false : Not all, true : All. </returns>
		public override bool CanEditObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanEditObjects();
		}

		/// <summary>
		/// Get whether object can be resized.
		/// </summary>
		/// <returns>false : Not all, true : All. </returns>
		public override bool CanResizeObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanResizeObjects();
		}

		/// <summary>
		/// Obtain importability judgment of link information.
		/// </summary>
		/// <returns>false : Not possible, true : Can be</returns>
		public override bool CanLinkObjects()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanLinkObjects();
		}

		/// <summary>
		/// Determination of the output status of the data undo operation.
		/// </summary>
		/// <returns>false : Not output, true : Output</returns>
		public override bool CanUndo()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanUndo();
		}

		/// <summary>
		/// Determination of whether it was established to re-execute the operation of the undo.
		/// </summary>
		/// <returns>false : Not redo, true : Redo.</returns>
		public override bool CanRedo()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanRedo();
		}

		/// <summary>
		/// Get paste of objects based on the setting of the copy tempolary.
		/// </summary>
		/// <returns>false : Not paste, true : Paste.</returns>
		public override bool CanPaste()
		{
			//  Determine whether the insert of the object is still available.
			if (this.CanInsertObjects() == false)
			{
				return false;
			}

			//  Get a copy tempolary.
			CopyTemporaryData copyTmp = GlobalTemporaryInstance.instance().CopyData;

			// Data copied from an incompatible source can never be pasted here.
			if (copyTmp.IsCopyCompatible == false)
			{
				return false;
			}

			//  It is judged that can be pasted.
			bool ret = false;

			// An empty object list is rebuilt from this view before the type check, so the first
			// query after a copy pays the update cost.
			if (copyTmp.Objects.Count <= 0)
			{
				//  Update objects in copy tempolary.
				copyTmp.UpdateObjects(this);
			}

			GoCollection objs = copyTmp.Objects;

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			List<Type> supportedObjectTypes = doc.SupportedObjectTypes;

			// Only the first object whose type the document supports decides the answer; objects
			// after it are not examined.
			foreach (GoObject obj in objs)
			{
				if(supportedObjectTypes.Contains(obj.GetType()) == true)
				{
					if (obj is IDesignerObject)
					{
						IDesignerObject dobj = obj as IDesignerObject;

						// An object with a display mode can be pasted only onto the sheet layer
						// that matches it; any mismatch or unknown layer leaves ret false.
						if (dobj.ObjectDispMode != string.Empty)
						{
							if (doc.SheetLayer == "Audio")
							{
								if (dobj.ObjectDispMode != "audio")
								{
									break;
								}
							}
							else if (doc.SheetLayer == "Control")
							{
								if (dobj.ObjectDispMode != "control")
								{
									break;
								}
							}
							else
							{
								break;
							}
						}
					}

					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Get whether Left Port Label can Duplicate to Right Port Label.
		/// </summary>
		/// <returns>false : Not, true : are.</returns>
		public override bool CanDuplicatePortLabelToRight()
		{
			// Port-label duplication is offered only on the audio layer; the control layer always
			// refuses it.
			if (this.GetObjectDispMode() != "audio")
			{
				return false;
			}

			return base.CanDuplicatePortLabelToRight();
		}

		/// <summary>
		/// Get whether Right Port Label can Duplicate to Left Port Label.
		/// </summary>
		/// <returns>false : Not, true : are.</returns>
		public override bool CanDuplicatePortLabelToLeft()
		{
			if (this.GetObjectDispMode() != "audio")
			{
				return false;
			}

			return base.CanDuplicatePortLabelToLeft();
		}

		/// <summary>
		/// Get whether group can be created.
		/// </summary>
		/// <returns>false : Not all, true : All.</returns>
		public override bool CanCreateGroup()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanCreateGroup();
		}

		/// <summary>
		/// Get whether group can be unpacked.
		/// </summary>
		/// <returns>false : Not all, true : All.</returns>
		public override bool CanUnpackGroup()
		{
			//  Check edit state, Explicit exclusion of LogicControl.
			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			if (tb.LogicControl)
			{
				return false;
			}

			return base.CanUnpackGroup();
		}

		/// <summary>
		/// Get whether parameter set can be assigned to the selected parts.
		/// </summary>
		/// <returns>false : No, true : Yes</returns>
		public override bool CanAddToParameterSet()
		{
			if ((this.Selection.Primary as ProcessorComponentNode) == null)
			{
				return false;
			}

			DBProcessorComponent dbinfo = (this.Selection.Primary as ProcessorComponentNode).DatabaseInfo as DBProcessorComponent;
			if (dbinfo == null)
			{
				return false;
			}

			// The component is assignable only if its database entry carries the PARAMETERSET flag
			// bit.
			return (dbinfo.AssignFlags & (uint)ParameterAssignFlags.PARAMETERSET) != 0;
		}

		/// <summary>
		/// Get whether remote control list can be assigned to the selected parts.
		/// </summary>
		/// <returns>false : No, true : Yes</returns>
		public override bool CanAddToRemoteControlList()
		{
			if ((this.Selection.Primary as ProcessorComponentNode) == null)
			{
				return false;
			}

			DBProcessorComponent dbinfo = (this.Selection.Primary as ProcessorComponentNode).DatabaseInfo as DBProcessorComponent;
			if (dbinfo == null)
			{
				return false;
			}

			// Same test as above, against the REMOTECONTROL bit.
			return (dbinfo.AssignFlags & (uint)ParameterAssignFlags.REMOTECONTROL) != 0;
		}

		/// <summary>
		/// Get the data of the sheet for notification.
		/// </summary>
		/// <returns>Key-Value</returns>
		public override Dictionary<string, object> GetNotifyInfo()
		{
			Dictionary<string, object> key = base.GetNotifyInfo();
			// A capacity key set by the base is kept; the view's capacity is added only when the
			// key is absent.
			if (key.ContainsKey("dev_capacity") == false)
			{
				key.Add("dev_capacity", m_capacity);
			}

			return key;
		}

		/// <summary>
		/// Get the display mode of the object on the screen.
		/// </summary>
		/// <returns>display mode.</returns>
		public override string GetObjectDispMode()
		{
			// Defaults to "audio" when the document is not a free-config document, so callers
			// always get one of the two modes.
			string ret = "audio";

			DeviceFreeConfigDocument doc = this.Document as DeviceFreeConfigDocument;
			if (doc == null)
			{
				return ret;
			}

			if (doc.SheetLayer == DNVAL.SHEET_LAYER_CONTROL)
			{
				ret = "control";
			}

			return ret;
		}

		/// <summary>
		/// Determine whether it is a paste of component object.
		/// </summary>
		/// <param name="copyCpts">Component of Copy Tempolary.</param>
		/// <param name="message">Ecxeption message.</param>
		/// <returns>false : Can't component paste, true : Component Pastable.</returns>
		public override bool CanPasteComponent(GoCollection copyCpts, ref string message)
		{
			//  Get message of exception.
			Func<ProcessorComponentNode, string> getErrorMessage = delegate(ProcessorComponentNode cpt)
			{
				if (cpt == null)
				{
					return "";
				}

				DBProcessorComponent dbInfo = cpt.DatabaseInfo as DBProcessorComponent;
				if (dbInfo == null)
				{
					return "";
				}

				string msg = "";

				// Only DCP components produce a message, so they are the one kind that blocks a
				// component paste.
				if (dbInfo.DatabaseKey == "DME:Component:DCP")
				{
					msg = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_FAILED);
					msg = msg.Replace("{cpt_name}", dbInfo.Name);
				}

				return msg;
			};

			if (copyCpts == null)
			{
				return false;
			}

			foreach (GoObject obj in copyCpts)
			{
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt != null)
				{
					// The first component with a non-empty message stops the scan and the message
					// is handed back to the caller.
					message = getErrorMessage((ProcessorComponentNode)cpt);
					if (message == "")
					{
						continue;
					}

					return false;
				}

				ComponentBlock cb = obj as ComponentBlock;
				if (cb != null)
				{
					// Components nested one level inside a block are checked too; deeper nesting
					// is not walked.
					foreach (GoObject subObj in ((ComponentBlock)cb))
					{
						cpt = subObj as ProcessorComponentNode;
						if (cpt != null)
						{
							message = getErrorMessage((ProcessorComponentNode)cpt);
							if (message == "")
							{
								continue;
							}

							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Determine whether it is a paste of Parameters of component object.
		/// </summary>
		/// <param name="copyCpt">Component of Copy Tempolary.</param>
		/// <param name="pasteCpts">Components of Paste position.</param>
		/// <param name="message">Ecxeption message.</param>
		/// <returns>false : Can't Parameters paste, true : Parameters Pastable.</returns>
		public override bool CanPasteParametersComponents(ProcessorComponentNode copyCpt, List<ProcessorComponentNode> pasteCpts, ref string message)
		{
			if (copyCpt == null || pasteCpts == null)
			{
				return false;
			}

			DBProcessorComponent copyCptDBInfo = copyCpt.DatabaseInfo as DBProcessorComponent;
			if (copyCptDBInfo == null)
			{
				return false;
			}

			ComponentTypeInfo copyCptTypeInfo = copyCptDBInfo.GetComponentTypeInfo(copyCpt.ComponentTypeName);
			if (copyCptTypeInfo == null)
			{
				return false;
			}

			string name = "";

			int version = 0;

			int xsize = 0;

			int ysize = 0;

			// The source add name must split cleanly; its sizes drive the per-type comparisons
			// below.
			if (this.SplitComponentAddName(copyCptTypeInfo.ComponentAddName, ref name, ref version, ref xsize, ref ysize) == false)
			{
				return false;
			}

			// Room combiner parameters are never pasted, whatever the target is.
			if (copyCptDBInfo.DatabaseKey == "DME:Component:RoomCombiner")
			{
				message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_PASTE_PRM);
				message = message.Replace("%1", copyCptDBInfo.Name);
			}
			else if (copyCptDBInfo.DatabaseKey == "DME:Component:RoomCombinerPlusAutomixer")
			{
				message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_PASTE_PRM);
				message = message.Replace("%1", copyCptDBInfo.Name);
			}

			//---

			if (message != "")
			{
				return false;
			}

			foreach (ProcessorComponentNode pasteCpt in pasteCpts)
			{
				DBProcessorComponent pasteCptDBInfo = pasteCpt.DatabaseInfo as DBProcessorComponent;
				if (pasteCptDBInfo == null)
				{
					return false;
				}

				ComponentTypeInfo pasteCptType = pasteCptDBInfo.GetComponentTypeInfo(pasteCpt.ComponentTypeName);
				if (pasteCptType == null)
				{
					return false;
				}

				string pasteCptName = "";

				int pasteCptVersion = 0;

				int pasteCptXsize = 0;

				int pasteCptYsize = 0;

				if (this.SplitComponentAddName(pasteCptType.ComponentAddName, ref pasteCptName, ref pasteCptVersion, ref pasteCptXsize, ref pasteCptYsize) == false)
				{
					return false;
				}

				if (pasteCptDBInfo.DatabaseKey == "DME:Component:GEQ")
				{
					// For a GEQ the band count is the y size and must match exactly, e.g. 31 bands
					// to 31 bands.
					if (ysize != pasteCptYsize)
					{
						string bandStr = ysize.ToString() + "Band";

						message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
						message = message.Replace("%1", copyCptDBInfo.Name + " " + bandStr);
					}
				}
				else if (pasteCptDBInfo.DatabaseKey == "DME:Component:SpeakerProcessor" || pasteCptDBInfo.DatabaseKey == "DME:Component:SpeakerProcessorFIR")
				{
					// For speaker processors the way count is the x size and must match exactly.
					if (xsize != pasteCptXsize)
					{
						string waysStr = xsize.ToString() + "Way";

						message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
						message = message.Replace("%1", copyCptDBInfo.Name + " " + waysStr);
					}
				}
				else if (pasteCptDBInfo.DatabaseKey == "DME:Component:DuganAutomixer")
				{
					// For the automixer the copy may go to one with as many or more channels; a
					// source of 8 ch onto a 4 ch target is refused, 4 ch onto 8 ch passes.
					if (xsize > pasteCptXsize)
					{
						string chStr = xsize.ToString() + "ch";

						message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_UNDER);
						message = message.Replace("%1", copyCptDBInfo.Name + " " + chStr);
					}
				}
				else if (pasteCptDBInfo.DatabaseKey == "DME:Component:DCP")
				{
					DMEDCPComponent dby = copyCpt as DMEDCPComponent;
					DMEDCPComponent dbc = pasteCpt as DMEDCPComponent;
					if (dby != null && dbc != null)
					{
						// A DCP paste needs the same DCP model on both sides.
						if (dby.DCPModelName != dbc.DCPModelName)
						{
							message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
							message = message.Replace("%1", dby.DCPModelName);
						}
					}
				}
				else if (pasteCptDBInfo.DatabaseKey == "DME:Component:ControlButton" ||
						pasteCptDBInfo.DatabaseKey == "DME:Component:ControlRadioButton" ||
						pasteCptDBInfo.DatabaseKey == "DME:Component:ControlFader")
				{
					// For control buttons, faders and external events the second '/' segment of
					// the form name must match; with fewer than two segments no check is made.
					string[] copyTypeStrs = copyCptTypeInfo.ComponentFormName.Split('/');
					string[] pasteTypeStrs = pasteCptType.ComponentFormName.Split('/');
					if (copyTypeStrs.Count() >= 2 && pasteTypeStrs.Count() >= 2)
					{
						if (copyTypeStrs[1] != pasteTypeStrs[1])
						{
							//  Insert the form name into the alias.
							string copyGEQStr = copyTypeStrs[1].Replace(" ", "");
							// Builds the message name by inserting the form, spaces removed,
							// before the first " /" of the alias.
							copyGEQStr = copyCptDBInfo.Alias.Replace(" /", (" (" + copyGEQStr +") /"));

							message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
							message = message.Replace("%1", copyGEQStr);
						}
					}
				}
				else if (pasteCptDBInfo.DatabaseKey == "DME:Component:ControlExternalEvents")
				{
					string[] copyTypeStrs = copyCptTypeInfo.ComponentFormName.Split('/');
					string[] pasteTypeStrs = pasteCptType.ComponentFormName.Split('/');
					if (copyTypeStrs.Count() >= 2 && pasteTypeStrs.Count() >= 2)
					{
						if (copyTypeStrs[1] != pasteTypeStrs[1])
						{
							//  Insert the form name into the alias.
							string copyGEQStr = copyTypeStrs[1].Replace(" ", "");
							copyGEQStr = copyCptDBInfo.Alias.Replace(" /", (" (" + copyGEQStr +") /"));

							message = localizer.GetMessage(localizer.TR_KEY_COMPONENT_PASTE_PARAMETERS_NOT_TYPE);
							message = message.Replace("%1", copyGEQStr);
						}
					}
				}

				//---

				if (message != "")
				{
					// The first failing target ends the check; the message then names only that
					// mismatch.
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Split the ComponentAddName by base number.
		/// </summary>
		/// <param name="cptAddName">ComponentAddName of ProcessorComponent-class.</param>
		/// <param name="name">name of ComponentAddName.</param>
		/// <param name="version">version of ComponentAddName.</param>
		/// <param name="xSize">xSize of ComponentAddName.</param>
		/// <param name="ySize">ySize of ComponentAddName.</param>
		/// <returns>true : split, false : not split.</returns>
		public virtual bool SplitComponentAddName(string cptAddName, ref string name, ref int version, ref int xSize, ref int ySize)
		{
			// Expects "name:version:XxY", e.g. "GEQ:1:1x31" gives name "GEQ", version 1, x 1, y
			// 31; empty segments are dropped before counting.
			List<string> mainStrs = new List<string>(cptAddName.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries));
			if(mainStrs.Count != 3)
			{
				return false;
			}

			List<string> sizeStrs = new List<string>(mainStrs[2].Split(new string[] { "x" }, StringSplitOptions.RemoveEmptyEntries));
			if (sizeStrs.Count != 2)
			{
				return false;
			}

			//---

			name = mainStrs[0];

			// The name is written to the ref argument before the numbers are checked, so a failed
			// parse can still leave name changed.
			if (int.TryParse(mainStrs[1], out version) == false)
			{
				return false;
			}

			if (int.TryParse(sizeStrs[0], out xSize) == false)
			{
				return false;
			}

			if (int.TryParse(sizeStrs[1], out ySize) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Get the component address from CPP-ID.
		/// </summary>
		/// <param name="componentID">CPP-ID.</param>
		/// <returns>Component Address.</returns>
		public override string GetComponentAddress(string componentID)
		{
			// Inverse of GetComponentID: "12" gives "Component/12".
			return COMPONENT_ADDRESS_FORMAT + componentID;
		}
		
		/// <summary>
		/// Get the CPP-ID from component address.
		/// </summary>
		/// <param name="componentAddress">Component address.</param>
		/// <returns>CPP-ID.</returns>
		public override string GetComponentID(string componentAddress)
		{
			// Returns "" when the address has no '/'; text after a second '/' is dropped, so
			// "Component/12/On" also gives "12".
			string[] strs = componentAddress.Split(new char[] { '/' });
			if (strs.Length > 1)
			{
				return strs[1];
			}

			return "";
		}

		/// <summary>
		/// Get the information of the component to be added.
		/// </summary>
		/// <param name="info">Source-information.</param>
		/// <param name="cursorPos">Mouse cursos point (Position of sheet).</param>
		/// <param name="addValues">Consolidated information of setting.</param>
		/// <param name="addPackValues">Consolidated information of setting.</param>
		/// <returns>Get a component of information. true : Successful, false : Fail</returns>
		protected override bool GetAddComponentInfo(Dictionary<string, object> info, PointF cursorPos, ref List<Dictionary<string, object>> addValues, ref Dictionary<string, string> addPackValues)
		{
			if (info == null)
			{
				return false;
			}

			if (info.ContainsKey("object_db_key") == false)
			{
				return false;
			}

			string value = info["object_db_key"].ToString();
			if (value == DMECtrlPrmSetComponent.DatabaseKey)
			{
				return this.GetAddCtrlPrmSetComponentInfo(info, cursorPos, ref addValues, ref addPackValues);
			}
			else if (value == DMECtrlSnapshotComponent.DatabaseKey)
			{
				return this.GetAddCtrlSnapshotComponentInfo(info, cursorPos, ref addValues, ref addPackValues);
			}
			else if (value == DMEDCPComponent.DatabaseKey)
			{
				return this.GetAddDCPComponentInfo(info, cursorPos, ref addValues, ref addPackValues);
			}

			return base.GetAddComponentInfo(info, cursorPos, ref addValues, ref addPackValues);
		}

		/// <summary>
		/// Get the information of the DCP component to be added: the unit ID and model of the
		/// dragged DCP (dev_unit_id, dev_model) go with it.
		/// </summary>
		/// <returns>Get a DCP component of information. true : Successful, false : Fail</returns>
		protected bool GetAddDCPComponentInfo(Dictionary<string, object> info, PointF cursorPos, ref List<Dictionary<string, object>> addValues, ref Dictionary<string, string> addPackValues)
		{
			if (info.ContainsKey("dev_unit_id") == false || info.ContainsKey("dev_model") == false)
			{
				return false;
			}

			//  Get the information of the parent (standard).
			if (base.GetAddComponentInfo(info, cursorPos, ref addValues, ref addPackValues) == false)
			{
				return false;
			}

			foreach (Dictionary<string, object> addValue in addValues.Where(x => x["object_db_key"].ToString() == DMEDCPComponent.DatabaseKey))
			{
				addValue["dev_unit_id"] = info["dev_unit_id"];
				addValue["dev_model"] = info["dev_model"];
			}

			return true;
		}

		/// <summary>
		/// Get the information of the ParameterSet component to be added.
		/// </summary>
		/// <param name="info">Source-information.</param>
		/// <param name="cursorPos">Mouse cursos point (Position of sheet).</param>
		/// <param name="addValues">Consolidated information of setting.</param>
		/// <param name="addPackValues">Consolidated information of setting.</param>
		/// <returns>Get a ParameterSet component of information. true : Successful, false : Fail</returns>
		protected bool GetAddCtrlPrmSetComponentInfo(Dictionary<string, object> info, PointF cursorPos, ref List<Dictionary<string, object>> addValues, ref Dictionary<string, string> addPackValues)
		{
			if (info == null)
			{
				return false;
			}

			//  Get the information of the parent (standard).
			if (base.GetAddComponentInfo(info, cursorPos, ref addValues, ref addPackValues) == false)
			{
				return false;
			}

			//  Add information peculiar to the ParameterSet.
			if (info.ContainsKey("d:prmSetBundle") == true)
			{
				// Each added entry gets an extra parameter write of the set UUID, e.g.
				// "Component/12" gains "Component/12/ParamSetUuid:0:0".
				foreach (Dictionary<string, object> addValue in addValues)
				{
					// Assumes the base filled "list" and "prmAddr" for every entry.
					List<Dictionary<string, object>> list = addValue["list"] as List<Dictionary<string, object>>;

					Dictionary<string, object> val = new Dictionary<string, object>();
					string prmAddr = addValue["prmAddr"].ToString();
					val.Add("prmAddr", prmAddr + "/ParamSetUuid:0:0");
					val.Add("d:prmValue", info["d:prmSetBundle"]);
					list.Add(val);

					addValue.Add("d:prmSetBundle", info["d:prmSetBundle"]);
				}
			}

			return true;
		}

		/// <summary>
		/// Get the information of the Snapshot component to be added.
		/// </summary>
		/// <param name="info">Source-information.</param>
		/// <param name="cursorPos">Mouse cursos point (Position of sheet).</param>
		/// <param name="addValues">Consolidated information of setting.</param>
		/// <param name="addPackValues">Consolidated information of setting.</param>
		/// <returns>Get a Snapshot component of information. true : Successful, false : Fail</returns>
		protected bool GetAddCtrlSnapshotComponentInfo(Dictionary<string, object> info, PointF cursorPos, ref List<Dictionary<string, object>> addValues, ref Dictionary<string, string> addPackValues)
		{
			if (info == null)
			{
				return false;
			}

			//  Get the information of the parent (standard).
			if (base.GetAddComponentInfo(info, cursorPos, ref addValues, ref addPackValues) == false)
			{
				return false;
			}

			//  Add information peculiar to the Snapshot.
			foreach (Dictionary<string, object> addValue in addValues)
			{
				string prmAddr = addValue["prmAddr"].ToString();

				List<Dictionary<string, object>> list = addValue["list"] as List<Dictionary<string, object>>;

				if (info.ContainsKey("d:prmSetBundle") == true)
				{
					Dictionary<string, object> val = new Dictionary<string, object>();

					val.Add("prmAddr", prmAddr + "/ParamSetUuid:0:0");
					val.Add("d:prmValue", info["d:prmSetBundle"]);
					list.Add(val);

					addValue.Add("d:prmSetBundle", info["d:prmSetBundle"]);
				}

				// The snapshot number is written as a separate parameter
				// "<addr>/SnapshotNumber:0:0" next to the set UUID.
				if (info.ContainsKey("snapshotIndex") == true)
				{
					Dictionary<string, object> val = new Dictionary<string, object>();

					val.Add("prmAddr", prmAddr + "/SnapshotNumber:0:0");
					val.Add("prmValue", info["snapshotIndex"]);
					list.Add(val);

					addValue.Add("snapshotIndex", info["snapshotIndex"]);
				}
			}

			return true;
		}
		
		#endregion

		#region GoView

		/// <summary>
		/// Select the deleted objects are obtained.
		/// Refers to the group and link information if it exists in the selection of objects.
		/// </summary>
		/// <returns>Collection.</returns>
		protected override GoCollection GetCanDeleteObjects()
		{
			GoCollection objs = base.GetCanDeleteObjects();

			// Deleting an audio component also deletes its control-layer pair, so the two layers
			// never keep half of a pair.
			GoCollection pairComponents = this.GetPairControlComponents(objs);

			objs.AddRange(pairComponents);

			//---Add the audio LINK.

			foreach (GoObject obj in pairComponents)
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}
				// The pair's links are added too, since a component removed without its links
				// would leave dangling wires.
				foreach (IGoLink l in node.Links)
				{
					GoObject o = l as GoObject;
					if (objs.Contains(o) == false)
					{
						objs.Add(o);
					}
				}
			}

			return objs;
		}
		
		/// <summary>
		/// Select the cut objects are obtained.
		/// Refers to the group and link information if it exists in the selection of objects.
		/// </summary>
		/// <returns>Collection.</returns>
		protected override GoCollection GetCanCutObjects()
		{
			GoCollection objs = base.GetCanCutObjects();

			// Cutting takes the control pairs as well, but unlike delete it does not add their
			// links.
			objs.AddRange(this.GetPairControlComponents(objs));

			return objs;
		}

		/// <summary>
		/// Get a Control Component pair to Audio Components
		/// </summary>
		/// <param name="objs">Audio layer Components collection.</param>
		/// <returns>GoCollection Control Component </returns>
		public GoCollection GetPairControlComponents(GoCollection objs)
		{
			GoCollection ret = new GoCollection();

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return ret;
			}

			GoCollection controlObjs = new GoCollection();

			foreach (GoObject obj in objs)
			{
				// Only audio-layer components with a registered pair contribute; everything else
				// in the input is skipped.
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt == null)
				{
					continue;
				}
				//  Audio layer only.
				if (cpt.ObjectDispMode != "audio")
				{
					continue;
				}
				//  Control Component pair. 
				ProcessorComponentNode pairCpt = doc.GetComponentPairToControlComponent(cpt);
				if (pairCpt == null)
				{
					continue;
				}

				controlObjs.Add(pairCpt);
			}

			ret.AddRange(controlObjs);

			return ret;
		}

		/// <summary>
		/// Get a Control Component pair to Audio Components
		/// </summary>
		/// <param name="audioCpts">Audio layer Components collection.</param>
		/// <returns>Dictionary Pair Control Component. Key Audio Component, Value Control Component. </returns>
		public Dictionary<ProcessorComponentNode, ProcessorComponentNode> GetPairControlComponentsDictionary(GoCollection audioCpts)
		{
			Dictionary<ProcessorComponentNode, ProcessorComponentNode> ret = new Dictionary<ProcessorComponentNode, ProcessorComponentNode>();

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return ret;
			}

			foreach (GoObject obj in audioCpts)
			{
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt == null)
				{
					continue;
				}
				//  Audio layer only.
				if (cpt.ObjectDispMode != "audio")
				{
					continue;
				}
				//  Control Component pair. 
				ProcessorComponentNode pairCpt = doc.GetComponentPairToControlComponent(cpt);
				if (pairCpt == null)
				{
					continue;
				}

				// Dictionary.Add throws if the same audio component appears twice in the input.
				ret.Add(cpt, pairCpt);
			}

			return ret;
		}

		/// <summary>
		/// Get a Audio Component pair to Control Components
		/// </summary>
		/// <param name="objs">Control layer Components collection.</param>
		/// <returns>GoCollection Audio Component </returns>
		public GoCollection GetPairAudioComponents(GoCollection objs)
		{
			GoCollection ret = new GoCollection();

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return ret;
			}

			GoCollection audioObjs = new GoCollection();

			foreach (GoObject obj in objs)
			{
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt == null)
				{
					continue;
				}
				//  Control layer only.
				if (cpt.ObjectDispMode != "control")
				{
					continue;
				}
				//  Audio Component pair. 
				ProcessorComponentNode pairCpt = doc.GetComponentPairToAudioComponent(cpt);
				if (pairCpt == null)
				{
					continue;
				}

				audioObjs.Add(pairCpt);
			}

			ret.AddRange(audioObjs);

			return ret;
		}
		
		/// <summary>
		/// Get a Audio Component pair to Control Component
		/// </summary>
		/// <param name="controlCpts">Control layer Components collection.</param>
		/// <returns>Dictionary Pair Audio Component. Key Control Component, Value Audio Component. </returns>
		public Dictionary<ProcessorComponentNode, ProcessorComponentNode> GetPairAudioComponentsDictionary(GoCollection controlCpts)
		{
			Dictionary<ProcessorComponentNode, ProcessorComponentNode> ret = new Dictionary<ProcessorComponentNode, ProcessorComponentNode>();

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return ret;
			}

			foreach (GoObject obj in controlCpts)
			{
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt == null)
				{
					continue;
				}
				//  Control layer only.
				if (cpt.ObjectDispMode != "control")
				{
					continue;
				}
				//  Audio Component pair. 
				ProcessorComponentNode pairCpt = doc.GetComponentPairToAudioComponent(cpt);
				if (pairCpt == null)
				{
					continue;
				}

				ret.Add(cpt, pairCpt);
			}

			return ret;
		}

		/// <summary>
		/// Get component of the link information.
		/// </summary>
		/// <param name="key">Input information.</param>
		/// <param name="vals">Additional information, Output link list.</param>
		/// <returns>Success or Failure.</returns>
		public override bool GetComponentLinks(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key == null || vals == null)
			{
				return false;
			}

			//  Must contain cpt address info.
			if (key.ContainsKey("cpt_address") == false)
			{
				return false;
			}

			//  Get Filter Object Disp Mode.
			string objDispMode = this.GetObjectDispMode();
			// An explicit layer in the key overrides the current view layer; any value other than
			// "Audio" or "Control" fails.
			if (key.ContainsKey("sheet_layer") == true)
			{
				string layer = key["sheet_layer"].ToString();
				if (layer == "Audio")
				{
					objDispMode = "audio";
				}
				else if (layer == "Control")
				{
					objDispMode = "control";
				}
				else
				{
					return false;
				}
			}

			//  For Component Node.
			ProcessorComponentNode cpt = null;
			string cptAddress = key["cpt_address"] as string;

			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			// The first node with both the address and the chosen mode is used; audio and control
			// nodes share an address.
			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				if (node.ComponentAddress != cptAddress)
				{
					continue;
				}

				if (node.ObjectDispMode != objDispMode)
				{
					continue;
				}

				cpt = node;

				break;
			}
			if (cpt == null)
			{
				return false;
			}

			//  When a component is targeted.
			for (int i = 0; i < cpt.LeftPortsCount; i++)
			{
				//  Lef port(To remote control component).
				Port leftPort = cpt.GetLeftPort(i) as Port;
				if (leftPort == null || leftPort.LinksCount == 0)
				{
					continue;
				}

				//  Serach from connected port.
				Port connPort = this.SearchFromConnectedComponentPort(leftPort.Links.First().FromPort as Port);
				if (connPort == null)
				{
					continue;
				}

				ProcessorComponentNode connCpt = connPort.ParentNode as ProcessorComponentNode;
				if (connCpt == null)
				{
					continue;
				}

				Dictionary<string, object> val = new Dictionary<string, object>();
				Dictionary<string, object> link_from_info = new Dictionary<string, object>();

				link_from_info.Add("cpt_address", connCpt.ComponentAddress);
				link_from_info.Add("port_no", connPort.No);
				link_from_info.Add("port_name", connPort.ToolTipName);

				val.Add("link_from_info", link_from_info);

				//---

				Dictionary<string, object> link_to_info = new Dictionary<string, object>();

				link_to_info.Add("cpt_address", cpt.ComponentAddress);
				link_to_info.Add("port_no", leftPort.No);
				link_to_info.Add("port_name", leftPort.ToolTipName);

				val.Add("link_to_info", link_to_info);

				vals.Add(val);
			}
			for (int i = 0; i < cpt.RightPortsCount; i++)
			{
				//  Right port(From remote control component).
				Port rightPort = cpt.GetRightPort(i) as Port;
				if (rightPort == null || rightPort.LinksCount == 0)
				{
					continue;
				}
				// A right port may fan out, so every link and every port found behind it produces
				// its own entry.
				foreach (IGoLink l in rightPort.Links)
				{
					// The cast is assumed to succeed; a link that is not a DesignerLink would
					// throw on dl.ToPort.
					DesignerLink dl = l as DesignerLink;

					//  Serach to connected port.
					List<Port> connPorts = this.SearchToConnectedComponentPort(dl.ToPort as Port);
					if (connPorts == null)
					{
						continue;
					}

					foreach (Port connPort in connPorts)
					{
						ProcessorComponentNode connCpt = connPort.ParentNode as ProcessorComponentNode;
						if (connCpt == null)
						{
							continue;
						}

						Dictionary<string, object> val = new Dictionary<string, object>();
						Dictionary<string, object> link_from_info = new Dictionary<string, object>();

						link_from_info.Add("cpt_address", cpt.ComponentAddress);
						link_from_info.Add("port_no", rightPort.No);
						link_from_info.Add("port_name", rightPort.ToolTipName);

						val.Add("link_from_info", link_from_info);

						//---

						Dictionary<string, object> link_to_info = new Dictionary<string, object>();

						link_to_info.Add("cpt_address", connCpt.ComponentAddress);
						link_to_info.Add("port_no", connPort.No);
						link_to_info.Add("port_name", connPort.ToolTipName);

						val.Add("link_to_info", link_to_info);

						vals.Add(val);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Get the dynamic port labels of designated component.
		/// </summary>
		/// <param name="key">Input information.</param>
		/// <param name="vals">Additional information, Output dynamic port label list.</param>
		/// <returns>Success or Failure.</returns>
		public virtual bool GetComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key == null || vals == null)
			{
				return false;
			}

			//  Must contain cpt address info.
			if (key.ContainsKey("cpt_address") == false)
			{
				return false;
			}

			//  For Component Node.
			ProcessorComponentNode cpt = null;
			string cptAddress = key["cpt_address"] as string;

			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				if (node.ComponentAddress != cptAddress)
				{
					continue;
				}

				if (node.ObjectDispMode != "control")
				{
					continue;
				}

				cpt = node;

				break;
			}
			if (cpt == null)
			{
				return false;
			}

			List<string> portLabels = new List<string>();
			//  When a component is targeted.
			for (int i = 0; i < cpt.LeftPortsCount; i++)
			{
				//  Lef port(To remote control component).
				Port leftPort = cpt.GetLeftPort(i) as Port;
				// Labels are collected once each across left and right ports, so a label used on
				// both sides appears once.
				if (leftPort == null || portLabels.Contains(leftPort.ToolTipName))
				{
					continue;
				}

				portLabels.Add(leftPort.ToolTipName);
			}
			for (int i = 0; i < cpt.RightPortsCount; i++)
			{
				//  Right port(From remote control component).
				Port rightPort = cpt.GetRightPort(i) as Port;
				if (rightPort == null || portLabels.Contains(rightPort.ToolTipName))
				{
					continue;
				}

				portLabels.Add(rightPort.ToolTipName);
			}

			foreach (string portLabel in portLabels)
			{
				Dictionary<string, object> val = new Dictionary<string, object>();

				val.Add("port_name", portLabel);

				vals.Add(val);
			}

			return true;
		}

		/// <summary>
		/// Add the dynamic port labels of designated component.
		/// </summary>
		/// <param name="key">Input information.</param>
		/// <param name="vals">Input dynamic port label list.</param>
		/// <returns>Success or Failure.</returns>
		public virtual bool AddComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key == null || vals == null)
			{
				return false;
			}
			if (vals.Count <= 0)
			{
				return false;
			}

			//  Must contain cpt address info.
			if (key.ContainsKey("cpt_address") == false)
			{
				return false;
			}

			//  Audio and Control Component data.
			ProcessorComponentNode audioCpt = null;
			ProcessorComponentNode controlCpt = null;
			string cptAddress = key["cpt_address"] as string;

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				if (node.ComponentAddress != cptAddress)
				{
					continue;
				}

				// An address can map to one audio and one control node; the loop stops as soon as
				// both are found.
				if (node.ObjectDispMode == "audio")
				{
					audioCpt = node;
				}
				else if(node.ObjectDispMode == "control")
				{
					controlCpt = node;
				}
				// If only one kind exists the loop runs to the end of the document.
				if(audioCpt != null && controlCpt != null)
				{
					break;
				}
			}

			//  Get the addition of information.
			List<string> dynamicPortLabels = new List<string>();
			for (int i = 0; i < vals.Count; i++)
			{
				Dictionary<string, object> info = vals[i];
				if (info == null)
				{
					continue;
				}

				// A single entry without "port_name" fails the whole call before anything is
				// changed; null entries are skipped.
				if (info.ContainsKey("port_name") == false)
				{
					return false;
				}

				dynamicPortLabels.Add(info["port_name"].ToString());
			}

			//  No component with this address.
			if (audioCpt == null && controlCpt == null)
			{
				return false;
			}

			int addCount = 1;

			//----

			this.StartTransaction();

			// Adding control ports needs the control layer visible, so the view switches there
			// first.
			if (doc.SheetLayer == "Audio")
			{
				//  Change Child Layer.
				Dictionary<string, object> val = new Dictionary<string, object>();
				val.Add("sheet_layer", "Control");

				Dictionary<string, object> key1 = new Dictionary<string, object>();
				this.SetSheetLayer(key1, new List<Dictionary<string, object>>() { val });
			}

			// With no control node yet, one is cloned from the audio node's look and location and
			// registered as its pair.
			if (controlCpt == null && audioCpt != null)
			{
				//  Create a new Comopnent.
				controlCpt = new ProcessorComponentNode(
					"control",
					this.ModelName,
					audioCpt.DatabaseInfo.DatabaseKey,
					audioCpt.ComponentTypeName,
					audioCpt.TopLabel.Text,
					cptAddress,
					audioCpt.ComponentID,
					"");
				controlCpt.Initialize(GuidCreator.NewGuid());

				//  Apply the appearance of original components.
				controlCpt.BackgroundColor = audioCpt.BackgroundColor;
				controlCpt.ForegroundColor = audioCpt.ForegroundColor;
				controlCpt.BorderColor = audioCpt.BorderColor;

				controlCpt.TopLabel.TextColor = audioCpt.TopLabel.TextColor;
				controlCpt.TopLabel.Font = audioCpt.TopLabel.Font;
				controlCpt.TopLabel.FontSize = audioCpt.TopLabel.FontSize;

				controlCpt.FromEndSegmentLengthStep = audioCpt.FromEndSegmentLengthStep;
				controlCpt.ToEndSegmentLengthStep = audioCpt.ToEndSegmentLengthStep;

				controlCpt.Location = audioCpt.Location;

				// The new node must be in the document before AddComponentPair links the two.
				this.Document.Add(controlCpt);

				doc.AddComponentPair(audioCpt, controlCpt);
			}

			controlCpt.AddDynamicPorts("control", dynamicPortLabels);

			//----

			if (addCount != 0)
			{
				this.FinishTransaction("add component dynamic ports");
			}
			else
			{
				this.AbortTransaction();
			}

			//  Refresh PrmSet pair cpt.
			this.Document.SkipsUndoManager = true;
			if (controlCpt is DMECtrlPrmSetComponent)
			{
				this.UpdateCtrlPrmSetComponent(controlCpt as DMECtrlPrmSetComponent);
			}
			this.Document.SkipsUndoManager = false;

			//  Update Component License.
			this.UpdateEnableComponents(new GoCollection() { controlCpt });

			return true;
		}

		/// <summary>
		/// Delete the dynamic port labels of designated component.
		/// </summary>
		/// <param name="key">Input information.</param>
		/// <param name="vals">Input dynamic port label list.</param>
		/// <returns>Success or Failure.</returns>
		public virtual bool DelComponentControlDynamicPorts(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key == null || vals == null)
			{
				return false;
			}
			if (vals.Count <= 0)
			{
				return false;
			}

			//  Must contain cpt address info.
			if (key.ContainsKey("cpt_address") == false)
			{
				return false;
			}

			//  For Component Node.
			ProcessorComponentNode cpt = null;
			string cptAddress = key["cpt_address"] as string;

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				if (node.ComponentAddress != cptAddress)
				{
					continue;
				}

				if (node.ObjectDispMode != "control")
				{
					continue;
				}

				cpt = node;

				break;
			}
			if (cpt == null)
			{
				return false;
			}

			//  Get the addition of information.
			List<string> dynamicPortLabels = new List<string>();
			for (int i = 0; i < vals.Count; i++)
			{
				Dictionary<string, object> info = vals[i];
				if (info == null)
				{
					continue;
				}

				if (info.ContainsKey("port_name") == false)
				{
					return false;
				}

				dynamicPortLabels.Add(info["port_name"].ToString());
			}

			//  Create delete component-links by the comibnation of the components that has same name dynamic port.
			List<Dictionary<string, object>> linkInfos = new List<Dictionary<string, object>>();
			{
				// Get Left Ports
				List<Port> leftPorts = new List<Port>();
				List<Port> rightPorts = new List<Port>();
				for (int i = 0; i < cpt.LeftPortsCount; i++)
				{
					//  left port(To remote control component).
					Port leftPort = cpt.GetLeftPort(i) as Port;
					if (leftPort == null)
					{
						continue;
					}

					//  The target port must be dynamic.
					if (leftPort.Dynamic == false)
					{
						continue;
					}

					leftPorts.Add(leftPort);
				}

				// Get Right Poirts
				for (int i = 0; i < cpt.RightPortsCount; i++)
				{
					//  Right port(From remote control component).
					Port rightPort = cpt.GetRightPort(i) as Port;
					if (rightPort == null)
					{
						continue;
					}

					//  The target port must be dynamic.
					if (rightPort.Dynamic == false)
					{
						continue;
					}

					rightPorts.Add(rightPort);
				}

				foreach (string label in dynamicPortLabels)
				{
					if (label == string.Empty)
					{
						continue;
					}

					foreach (Port leftPort in leftPorts)
					{
						if (leftPort == null || leftPort.ToolTipName != label)
						{
							continue;
						}

						// Only the first dynamic left port with this label is considered; the
						// breaks below stop the search whether or not a link is found.
						if (leftPort.LinksCount <= 0)
						{
							break;
						}

						var items = leftPort.Links;
						Link link = items.First as Link;
						if (link == null)
						{
							break;
						}

						Port connPort = this.SearchFromConnectedComponentPort(link.FromPort as Port);
						if (connPort == null)
						{
							break;
						}

						ProcessorComponentNode connCpt = null;
						//  Other Control component or Other component in the Audio sheet.
						connCpt = connPort.ParentNode as ProcessorComponentNode;

						if (connCpt == null)
						{
							break;
						}

						Dictionary<string, object> val = new Dictionary<string, object>();
						val.Add("from_cpt", connCpt.ComponentAddress);
						val.Add("from_cpt_port", connPort.PortID);
						val.Add("to_cpt", cpt.ComponentAddress);
						val.Add("to_cpt_port", leftPort.PortID);

						// Contains on a list of dictionaries compares references, so these fresh
						// dictionaries never match and this test never skips anything.
						if (linkInfos.Contains(val) == true)
						{
							break;
						}

						linkInfos.Add(val);

						break;
					}

					foreach (Port rightPort in rightPorts)
					{
						if (rightPort == null || rightPort.ToolTipName != label)
						{
							continue;
						}

						var items = rightPort.Links.GetEnumerator();
						while (items.MoveNext())
						{
							Link link = items.Current as Link;
							if (link == null)
							{
								continue;
							}

							//  Support for port duplication by update.
							List<Port> connPorts = this.SearchToConnectedComponentPort(link.ToPort as Port);
							if (connPorts == null)
							{
								continue;
							}

							foreach (Port connPort in connPorts)
							{
								ProcessorComponentNode connCpt = null;
								//  Other Control component or Other component in the Audio sheet.
								connCpt = connPort.ParentNode as ProcessorComponentNode;

								if (connCpt == null)
								{
									continue;
								}

								Dictionary<string, object> val = new Dictionary<string, object>();
								val.Add("from_cpt", cpt.ComponentAddress);
								val.Add("from_cpt_port", rightPort.PortID);
								val.Add("to_cpt", connCpt.ComponentAddress);
								val.Add("to_cpt_port", connPort.PortID);

								if (linkInfos.Contains(val) == true)
								{
									continue;
								}

								linkInfos.Add(val);
							}
						}

						// Only the first right port with the label is used.
						break;
					}
				}
			}

			//----

			Dictionary<string, object> key1 = new Dictionary<string, object>();
			key1.Add("sheet_uniq_id", this.UniqueID);
			key1.Add("dev_uniq_id", this.DeviceUID);
			key1.Add("obj", cpt);
			key1.Add("string_array", dynamicPortLabels);
			key1.Add("view", this);

			// The deletion runs as a sequence; the actual port removal happens in
			// ReplyDelCptDynamicPort when it reports back.
			SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_dme_cpt_dynamic_port", key1, linkInfos, this);

			return true;
		}

		/// <summary>
		/// Setting of DCP componenets.
		/// </summary>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Setting information.</param>
		/// <returns>true : success, false : fail.</returns>
		public virtual bool SetDCPComponents(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key == null || vals == null)
			{
				return false;
			}

			// The key always carries this view, replacing any view already there.
			if (key.ContainsKey("view"))
			{
				key["view"] = this;
			}
			else
			{
				key.Add("view", this);
			}

			return SequencerInstance.instance().Request(GuidCreator.NewGuid(), 
				"seqcmd_dme_dcp_cpt_config", key, vals, this);
		}

		#endregion GoView

		#region Override

		/// <summary>
		/// Update the sheet selection status（Object selection processing）
		/// </summary>
		/// <param name="key">Specified information.</param>
		/// <param name="vals">Specified list.</param>
		/// <returns>true : success, false : fail</returns>
		public override bool SelectObject(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (base.SelectObject(key, vals) == false)
			{
				return false;
			}

			//  If objects do not exist in the end, the Switch Down processing.
			if (this.Selection.First == null)
			{
				var tb = this.ToolBar as DMEToolBar;
				if (tb != null)
				{
					tb.SwitchLayer();
				}

				base.SelectObject(key, vals);
			}

			return true;
		}

		/// <summary>
		/// Scrennen set the display of the object based on.
		/// </summary>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Additional information.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool SetSheetLayer(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			//  Notify the status of the Layer Link.
			if (base.SetSheetLayer(key, vals) && this.m_probeViewController != null)
			{
				this.m_probeViewController.Update();
			}

			return true;
		}

		/// <summary>
		/// Change the display of the object on the sheet screen. Layer change down.
		/// </summary>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Additional information.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool SetSheetLayerSwitchDown(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			var tb = this.ToolBar as DMEToolBar;
			if (tb != null)
			{
				tb.SwitchLayer();
			}

			return true;
		}

		/// <summary>
		/// Change the display of the object on the sheet screen. Layer change up.
		/// </summary>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Additional information.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool SetSheetLayerSwitchUp(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			var tb = this.ToolBar as DMEToolBar;
			if (tb != null)
			{
				tb.SwitchLayer();
			}

			return true;
		}

		/// <summary>
		/// Eigher selects the object.
		/// Notifiy the unique ID of object.
		/// </summary>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Set Information for object.</param>
		/// <returns>true : success, false : fail.</returns>
		protected override bool SetObjectInfoForSelection(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			// Everything below, including the changes to the pair, falls into one transaction so
			// undo reverts both layers together.
			this.StartTransaction();

			//  Set the information of parent.
			bool ret = base.SetObjectInfoForSelection(cmd, key, vals);

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				ret = false;
			}

			//  Processing after setting and checking the Audio selection number of pairs from Control layer component's.
			GoCollection objs = new GoCollection();
			if (ret == true)
			{
				// The pair of each selected component is looked up on the other layer, matching
				// the current sheet layer.
				if (doc.SheetLayer == "Audio")
				{
					objs = this.GetPairControlComponents(this.Selection);
				}
				else if (doc.SheetLayer == "Control")
				{
					objs = this.GetPairAudioComponents(this.Selection);
				}
			}
			if(objs.Count > 0)
			{
				//  If you change the character string from the layer link.
				foreach (GoObject obj in objs)
				{
					ProcessorComponentNode cpt = obj as ProcessorComponentNode;
					if (cpt == null)
					{
						continue;
					}

					// Label, font and colour changes are always mirrored to the pair; a failed
					// setter turns ret false and aborts the whole change.
					if (cmd == "designer_object_label")
					{
						cpt.SetLabel(vals, false);
					}
					else if (cmd == "designer_object_font")
					{
						ret = cpt.SetFont(vals, false);
					}
					else if (cmd == "designer_object_font_color")
					{
						ret = cpt.SetFontColor(vals, false);
					}
					else if (cmd == "designer_object_background_color")
					{
						ret = cpt.SetBackgroundColor(vals, false);
					}
					else if (cmd == "designer_object_foreground_color")
					{
						ret = cpt.SetForegroundColor(vals, false);
					}
					else if (cmd == "designer_object_border_color")
					{
						ret = cpt.SetBorderColor(vals, false);
					}
					else if (cmd == "designer_object_brush_style")
					{
						ret = cpt.SetBrushStyle(vals, false);
					}
				}
			}

			if (ret == true)
			{
				//  Get Layer Link.
				bool valid = true;
				this.GetLayerLink(ref valid);

				// Location is mirrored only while Layer Link is on, unlike the style changes
				// above.
				if (valid == true && objs.Count > 0)
				{
					//  If you change the position from the layer link.
					foreach (GoObject obj in objs)
					{
						ProcessorComponentNode cpt = obj as ProcessorComponentNode;
						if (cpt == null)
						{
							continue;
						}
						if (cmd == "designer_object_location")
						{
							//  Make visible temporarily to apply the location.
							cpt.Visible = true;
							ret = cpt.SetLocation(vals, false, this);
							
							//  After updating place, update the size of the band.
							if (ret == true)
							{
								ComponentBlock cb = cpt.Parent as ComponentBlock;
								if (cb != null && cb.IsExpanded)
								{
									//  Make visible temporarily to resize the group.
									cb.Visible = true;
									cb.ResizeGroup();
									cb.Visible = false;
								}
							}
							
							cpt.Visible = false;
						}
					}
				}
			}

			if (ret == true)
			{
				this.FinishTransaction("set object info");
			}
			else
			{
				this.AbortTransaction();
			}

			return ret;
		}

		/// <summary>
		///  Moving operation of a selected object
		/// </summary>
		/// <param name="sel">Selected object</param>
		/// <param name="offset">Offset of moving destination</param>
		/// <param name="grid">Indicates whether the objects are placed on the grid</param>
		public override void MoveSelection(GoSelection sel, SizeF offset, bool grid)
		{
			//  Flag for special processing.
			bool isSpecialMove = false;

			//  Special processing at drag and drop.
			if (this.LastInput.DragEventArgs != null)
			{
				DesignerDragTool dt = this.Tool as DesignerDragTool;
				if (dt != null)
				{
					//  The drag tool has no drag selection.
					if (dt.DragSelection == null)
					{
						isSpecialMove = true;
					}
				}
			}
			//  Special processing at the arrow key.
			else if (this.LastInput.KeyEventArgs != null)
			{
				//  Arrow key pressed.
				if ((this.LastInput.KeyEventArgs.KeyCode == Keys.Up) ||
					(this.LastInput.KeyEventArgs.KeyCode == Keys.Down) ||
					(this.LastInput.KeyEventArgs.KeyCode == Keys.Left) ||
					(this.LastInput.KeyEventArgs.KeyCode == Keys.Right))
				{
					if (offset.Width != 0 || offset.Height != 0)
					{
						isSpecialMove = true;
					}
				}
			}

			// A zero offset opens no transaction, so no empty undo step is recorded.
			if (offset.Width != 0 || offset.Height != 0)
			{
				this.StartTransaction();

				base.MoveSelection(sel, offset, grid);

				//  Super processing enabled.
				if (isSpecialMove == true)
				{
					this.MoveLinkComponentPair(sel);
				}

				this.FinishTransaction("move selection");
			}
		}

		/// <summary>
		/// Processing to Layer Link.
		/// If one side of the audio, move the position of the other side.
		/// </summary>
		/// <param name="objs">Target.</param>
		/// <returns>true : Success, false : Fail.</returns>
		private bool MoveLinkComponentPair(GoCollection objs)
		{
			//  Get Layer Link.
			bool valid = true;
			// With Layer Link off this is a no-op that still reports success.
			this.GetLayerLink(ref valid);
			//  There is no valid processing if not.
			if (valid == false)
			{
				return true;
			}

			DMEDocument doc = this.Document as DMEDocument;
			if (doc != null)
			{
				//  Key: The audio, value: control
				Dictionary<ProcessorComponentNode, ProcessorComponentNode> pairCpts = new Dictionary<ProcessorComponentNode, ProcessorComponentNode>();

				GoCollection tmpObjs = doc.GetTypeMatchObjects(objs, typeof(ProcessorComponentNode));
				// If you're on the audio sheet.
				if (doc.SheetLayer == "Audio")
				{
					// Control layer pairs to move.
					pairCpts = this.GetPairControlComponentsDictionary(tmpObjs);
				}
				// If you're on the control sheet.
				else if (doc.SheetLayer == "Control")
				{
					//  Audio layer pairs to move.
					pairCpts = this.GetPairAudioComponentsDictionary(tmpObjs);
				}

				if (pairCpts.Count > 0)
				{
					//  Layer change instantaneously.    
					if (doc.SheetLayer == "Audio")
					{
						doc.SheetLayer = "Control";
					}
					else if (doc.SheetLayer == "Control")
					{
						doc.SheetLayer = "Audio";
					}

					//  Moving processing for the pairs.
					foreach (KeyValuePair<ProcessorComponentNode, ProcessorComponentNode> kv in pairCpts)
					{
						ProcessorComponentNode cpt = kv.Key;
						ProcessorComponentNode pairCpt = kv.Value;
						if (cpt == null ||
							pairCpt == null)
						{
							continue;
						}

						//  When the placement of components are different from each other.
						if (cpt.Location.Equals(pairCpt.Location) == false)
						{
							Dictionary<string, object> val = new Dictionary<string, object>();
							val.Add("x", cpt.Location.X);
							val.Add("y", cpt.Location.Y);

							pairCpt.SetLocation(new List<Dictionary<string, object>>() { val }, false, this);

							//  LINK line moves together the component.
							foreach (IGoLink link in pairCpt.Links)
							{
								((Link)link).UpdateRoute();
							}

							//  If you are in the Component Block containing the component.
							ComponentBlock cb = pairCpt.Parent as ComponentBlock;
							if (cb != null)
							{
								//  Readjust the expanded block around its members.
								if (cb.IsExpanded == true)
								{
									cb.ResizeGroup();
								}
							}
						}
					}

					//  Return to the original layer.
					if (doc.SheetLayer == "Audio")
					{
						doc.SheetLayer = "Control";
					}
					else if (doc.SheetLayer == "Control")
					{
						doc.SheetLayer = "Audio";
					}

					//  All components to be replaced(including the pair).
					GoCollection sel = new GoCollection();
					sel.AddRange(objs);
					this.Selection.Clear();
					this.Selection.AddRange(sel);
				}
			}

			return true;
		}

		#endregion

		#region EventHandler

		/// <summary>
		/// Notification of the LogicControl button for a device.
		/// </summary>
		/// <param name="check">check state.</param>
		public virtual void OnToolBarLogicControl(bool check)
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);
			key.Add("prmAddr", PRM_ADDR_LOGIC_CONTROL);
			// true is sent as 1 and false as 0.
			key.Add("prmValue", Convert.ToInt32(check));

			ConnectorInterface.request(GuidCreator.NewGuid(), "set_prm_val", key, 
				new List<Dictionary<string, object>>());
		}

		/// <summary>
		/// Notification of the Mute button for a Device.
		/// </summary>
		/// <param name="check">check state.</param>
		public virtual void OnToolBarDeviceMute(bool check)
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);
			key.Add("mute", Convert.ToInt32(check));

			// Unlike the logic-control request, this one is sent with an empty request ID.
			ConnectorInterface.request("", "set_dev_mute", key, 
				new List<Dictionary<string, object>>());
		}

		/// <summary>
		/// Update to the referenced Parameter Set components.
		/// </summary>
		/// <param name="prmSetUID"></param>
		public override void OnUpdateParamterSet(string prmSetUID)
		{
			// An empty UID never matches a set, so nothing is refreshed.
			if (prmSetUID == string.Empty)
			{
				return;
			}

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return;
			}

			// Refreshing the displayed set contents is not a user edit, so it is kept out of undo.
			this.Document.SkipsUndoManager = true;

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(DMECtrlPrmSetComponent)))
			{
				DMECtrlPrmSetComponent cpt = obj as DMECtrlPrmSetComponent;
				if (cpt == null)
				{
					continue;
				}
				if (cpt.ParameterSetUID != prmSetUID)
				{
					continue;
				}

				this.UpdateCtrlPrmSetComponent(cpt);
			}

			//  If include the Prm Set, should update Snapshot object.
			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(DMECtrlSnapshotComponent)))
			{
				DMECtrlSnapshotComponent cpt = obj as DMECtrlSnapshotComponent;
				if (cpt == null)
				{
					continue;
				}
				if (cpt.ParameterSetUID != prmSetUID)
				{
					continue;
				}

				this.UpdateCtrlSnapshotComponent(cpt);
			}

			this.Document.SkipsUndoManager = false;
		}

		/// <summary>
		/// Update to the referenced Snapshot components.
		/// </summary>
		/// <param name="prmSetUID"></param>
		/// <param name="snapshotIndex"></param>
		public override void OnUpdateSnapshot(string prmSetUID, int snapshotIndex)
		{
			if (prmSetUID == string.Empty)
			{
				return;
			}

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return;
			}

			this.Document.SkipsUndoManager = true;

			//  PrmSet need to also update.
			this.OnUpdateParamterSet(prmSetUID);

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(DMECtrlSnapshotComponent)))
			{
				DMECtrlSnapshotComponent cpt = obj as DMECtrlSnapshotComponent;
				if (cpt == null)
				{
					continue;
				}
				if (cpt.ParameterSetUID != prmSetUID)
				{
					continue;
				}
				if (cpt.SnapshotIndex != snapshotIndex)
				{
					continue;
				}

				this.UpdateCtrlSnapshotComponent(cpt);
			}

			this.Document.SkipsUndoManager = false;
		}

		/// <summary>
		/// Changed link evnet.
		/// </summary>
		public override void OnLinkChanged()
		{
			base.OnLinkChanged();

			//  Trigger teh Remote Control GPIO Update.
			if (this.m_timer != null)
			{
				// The flag records that work is pending; the tick handler clears it after the
				// update.
				this.m_updatePrmCtrlGPIOutCptFlag = true;
				this.m_timer.Start();
			}
		}

		/// <summary>
		/// Timer.
		/// </summary>
		private System.Windows.Forms.Timer m_timer;

		/// <summary>
		/// Whether the control GPI out component must be updated.
		/// </summary>
		private bool m_updatePrmCtrlGPIOutCptFlag;

		/// <summary>
		/// Timer event.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnTimedEvent(Object source, EventArgs e)
		{
			if (this.m_timer != null)
			{
				// One-shot: the timer stops on its first tick and only a new link change starts it
				// again.
				this.m_timer.Stop();
			}

			if (this.m_updatePrmCtrlGPIOutCptFlag == true)
			{
				this.ResetParameterForControlGPIComponent();
				this.m_updatePrmCtrlGPIOutCptFlag = false;
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// ProbeViewController.
		/// </summary>
		private DMEProbeViewController m_probeViewController;

		/// <summary>
		/// Key-Down event.
		/// </summary>
		/// <param name="evt">the information about an event.</param>
		protected override void OnKeyDown(KeyEventArgs evt)
		{
			// Both Ctrl+PageUp and Ctrl+PageDown just toggle the layer, since there are only two
			// layers.
			if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.PageUp)
			{
				// Shortcut Key Processing of Layer Switch Up.
				var tb = this.ToolBar as DMEToolBar;
				if (tb != null)
				{
					tb.SwitchLayer();
				}
				return;
			}
			else if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.PageDown)
			{
				// Shortcut Key Processing of Layer Switch Down.
				var tb = this.ToolBar as DMEToolBar;
				if (tb != null)
				{
					tb.SwitchLayer();
				}
				return;
			}

			base.OnKeyDown(evt);
		}

		/// <summary>
		/// Change for the layer link.
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">the event data.</param>
		public virtual void OnClickLayerLink(object sender, System.EventArgs e)
		{
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			if (tsmi == null)
			{
				return;
			}

			// The menu check shows the current state, so the click sets the opposite.
			this.SetLayerLink(!tsmi.Checked);
		}

		/// <summary>
		/// Process for displaying the menu when you right click
		/// </summary>
		/// <param name="evt">information of the event.</param>
		/// <returns>true : Success operation, false : Not success operation.</returns>
		public override bool DoContextClick(GoInputEventArgs evt)
		{
			bool ret = base.DoContextClick(evt);
			if (ret == false)
			{
				if (evt.Buttons == System.Windows.Forms.MouseButtons.Right)
				{
					Image checkIcon = SvgReaderInstance.instance().FromSVGIcon("check", Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
					bool valid = true;
					this.GetLayerLink(ref valid);

					//  Select all objects has been released.
					this.Selection.Clear();

					DesignerContextMenu cms = new DesignerContextMenu(this);
					cms.Tag = this;
					cms.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

					//  Paste
					Image pasteIcon = SvgReaderInstance.instance().FromSVGIcon("paste", Properties.Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);
					ToolStripMenuItem paste = new ToolStripMenuItem(
						"Paste", pasteIcon,
						new System.EventHandler(this.OnClickPaste));
					paste.Enabled = this.CanPaste();
					paste.ShortcutKeyDisplayString = "Ctrl+V";
					cms.Items.Add(paste);
					cms.Items.Add(new ToolStripSeparator());

					//  Select All
					ToolStripMenuItem selectMenu = new ToolStripMenuItem(
						"Select All");
					//  Gray-out display state of the select menu.
					selectMenu.Enabled = true;
					selectMenu.DropDownItems.Clear();
					{
						ToolStripMenuItem selectAll = new ToolStripMenuItem(
							"All", null,
							new System.EventHandler(this.OnClickSelectAll));
						selectAll.ShortcutKeyDisplayString = "Ctrl+A";
						selectMenu.DropDownItems.Add(selectAll);

						ToolStripMenuItem selectCpts = new ToolStripMenuItem(
							"All Components", null,
							new System.EventHandler(this.OnClickSelectAllComponents));
						selectMenu.DropDownItems.Add(selectCpts);

						ToolStripMenuItem selectLinks = new ToolStripMenuItem(
							"All Wires", null,
							new System.EventHandler(this.OnClickSelectAllWires));
						selectLinks.ShortcutKeyDisplayString = "Ctrl+Shift+A";
						selectMenu.DropDownItems.Add(selectLinks);

						ToolStripMenuItem selectGraphics = new ToolStripMenuItem(
							"All Graphics", null,
							new System.EventHandler(this.OnClickSelectAllGraphics));
						selectMenu.DropDownItems.Add(selectGraphics);
					}
					cms.Items.Add(selectMenu);

					//  Close all Editor-windows.
					ToolStripMenuItem closeAllEditorMenu = new ToolStripMenuItem(
						"Close All Editor Windows", null,
						new System.EventHandler(this.OnClickCloseAllEditor));
					//  Gray-out display state of the select menu.
					closeAllEditorMenu.Enabled = true;
					cms.Items.Add(closeAllEditorMenu);
					cms.Items.Add(new ToolStripSeparator());

					//  Grid can be left.
					ToolStripMenuItem snapToGridMenu = new ToolStripMenuItem(
						"Snap to Grid",
						this.SheetSnapToGrid ? checkIcon : null,
						new System.EventHandler(this.OnClickSnapToGrid));
					snapToGridMenu.Checked = this.SheetSnapToGrid;
					snapToGridMenu.Enabled = true;
					cms.Items.Add(snapToGridMenu);

					//  Layer link.
					ToolStripMenuItem layerLinkMenu = new ToolStripMenuItem(
						"Layer Link",
						valid ? checkIcon : null,
						new System.EventHandler(this.OnClickLayerLink));
					layerLinkMenu.Checked = valid;
					layerLinkMenu.Enabled = true;
					cms.Items.Add(layerLinkMenu);

					//  Display the context menu.
					cms.Show(this, this.PointToClient(Cursor.Position));
				}
			}

			return ret;
		}

		/// <summary>
		/// Reset the parameter for control GPI out component.
		/// </summary>
		/// <returns></returns>
		private bool ResetParameterForControlGPIComponent()
		{
			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			ProcessorComponentNode cpt = null;
			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				// Only the one component at the fixed GPI-out address is updated; with none on the
				// sheet there is nothing to do.
				if (node.ComponentAddress == COMPONENT_ADDRES_CTRL_GPIOUT)
				{
					cpt = node;
					break;
				}
			}

			if (cpt == null)
			{
				return true;
			}

			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("view", this);
			key.Add("obj", cpt);

			SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_dme_ctrl_gpiout_cpt_update",
				key, new List<Dictionary<string, object>>(), this);

			return true;
		}

		/// <summary>
		/// Execution of process certified by the drag.
		/// </summary>
		/// <param name="dragPattern">Drag type.</param>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		protected override bool ExecDrag(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			if (dragPattern == (int)DesignerDragPattern.PARAMETERSET_ASSIGN)
			{
				return this.ExecDragAssignParameterSet(infoList, cursorPoint);
			}
			else if (dragPattern == (int)DesignerDragPattern.SNAPSHOT_ASSING)
			{
				return this.ExecDragAssignSnapshot(infoList, cursorPoint);
			}

			return base.ExecDrag(dragPattern, infoList, cursorPoint);
		}

		/// <summary>
		/// Execution of process certified by the drag of Parameter Set(Parameter Set Assingment)
		/// </summary>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		private bool ExecDragAssignParameterSet(List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			// The drag is accepted only while the sheet is editable and something is being
			// dragged; no object is touched yet.
			if (this.EditStatus == false)
			{
				return false;
			}

			if (infoList.Count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Execution of process certified by the drag of Snapshot(Snapthot assingment)
		/// </summary>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		private bool ExecDragAssignSnapshot(List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			if (this.EditStatus == false)
			{
				return false;
			}

			if (infoList.Count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Execution of process certified by the drop.
		/// </summary>
		/// <param name="dragPattern">Drag type.</param>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		protected override bool ExecDrop(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			if (dragPattern == (int)DesignerDragPattern.PARAMETERSET_ASSIGN)
			{
				return this.ExecDropAssignParameterSet(infoList, cursorPoint);
			}
			else if (dragPattern == (int)DesignerDragPattern.SNAPSHOT_ASSING)
			{
				return this.ExecDropAssignSnapshot(infoList, cursorPoint);
			}

			return base.ExecDrop(dragPattern, infoList, cursorPoint);
		}

		/// <summary>
		/// Execution of process certified by the drop of Parameter Set(Parameter Set Assingment)
		/// </summary>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		private bool ExecDropAssignParameterSet(List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			if (infoList.Count == 0)
			{
				return false;
			}

			//  Get first information only.
			Dictionary<string, object> info = infoList.First();
			if (info == null)
			{
				return false;
			}
			if (info.ContainsKey("d:prmSetBundle") == false)
			{
				return false;
			}

			PointF pos = this.ConvertViewToDoc(this.PointToClient(cursorPoint));

			// Dropping on an existing parameter-set block re-points it; dropping anywhere else
			// creates a new block through the normal drop path.
			DMECtrlPrmSetComponent node = this.PickObjectDesignerObject(pos, false) as DMECtrlPrmSetComponent;
			if (node == null)
			{
				//  Create new object.

				List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
				// The caller's dictionary is tagged with the database key so the base drop routes
				// it to CreateCtrlPrmSetComponet.
				info.Add("object_db_key", DMECtrlPrmSetComponent.DatabaseKey);
				infos.Add(info);

				return base.ExecDrop((int)DesignerDragPattern.EVERYTHING, infos, cursorPoint);
			}
			else
			{
				//  Change existing object.

				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add("view", this);

				Dictionary<string, object> val = new Dictionary<string, object>();
				// The old UUID is sent with the new one so the sequence can undo the change.
				val.Add("d:prmSetBundle", UuidMaker.StringToByte(node.ParameterSetUID));
				val.Add("new:d:prmSetBundle", info["d:prmSetBundle"]);
				val.Add("obj", node);

				return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_dme_ctrl_prmset_cpt_edit", key, 
					new List<Dictionary<string, object>>() { val }, this);
			}
		}

		/// <summary>
		/// Execution of process certified by the drop of Snapshot(Snapshot assignment)
		/// </summary>
		/// <param name="infoList">Collection of information.</param>
		/// <param name="cursorPoint">Position.</param>
		/// <returns>false : Fail, true : Success.</returns>
		private bool ExecDropAssignSnapshot(List<Dictionary<string, object>> infoList, Point cursorPoint)
		{
			if (infoList.Count == 0)
			{
				return false;
			}

			//  Get first information only.
			Dictionary<string, object> info = infoList.First();
			if (info == null)
			{
				return false;
			}
			if (info.ContainsKey("d:prmSetBundle") == false ||
				info.ContainsKey("snapshotIndex") == false)
			{
				return false;
			}

			PointF pos = this.ConvertViewToDoc(this.PointToClient(cursorPoint));

			// Same rule as the parameter-set drop, but both the set and the snapshot index are
			// replaced.
			DMECtrlSnapshotComponent node = this.PickObjectDesignerObject(pos, false) as DMECtrlSnapshotComponent;
			if (node == null)
			{
				//  Create new object.

				List<Dictionary<string, object>> infos = new List<Dictionary<string, object>>();
				info.Add("object_db_key", DMECtrlSnapshotComponent.DatabaseKey);
				infos.Add(info);

				return base.ExecDrop((int)DesignerDragPattern.EVERYTHING, infos, cursorPoint);
			}
			else
			{
				//  Change existing object.

				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add("view", this);

				Dictionary<string, object> val = new Dictionary<string, object>();
				val.Add("d:prmSetBundle", UuidMaker.StringToByte(node.ParameterSetUID));
				val.Add("new:d:prmSetBundle", info["d:prmSetBundle"]);
				val.Add("snapshotIndex", node.SnapshotIndex);
				val.Add("new:snapshotIndex", info["snapshotIndex"]);
				val.Add("obj", node);

				return SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_dme_ctrl_snapshot_edit", key, 
					new List<Dictionary<string, object>>() { val }, this);
			}
		}

		/// <summary>
		/// Adding the diagram-object.
		/// </summary>
		/// <param name="dobj">a object.</param>
		/// <returns></returns>
		public override bool AddedObject(IDesignerObject dobj)
		{
			if (this.m_probeViewController != null)
			{
				this.m_probeViewController.AddedObject(dobj);
			}

			return base.AddedObject(dobj);
		}

		/// <summary>
		/// Deleting the diagram-object.
		/// </summary>
		/// <param name="dobj">a object.</param>
		/// <returns></returns>
		public override bool DeletedObject(IDesignerObject dobj)
		{
			if (this.m_probeViewController != null)
			{
				this.m_probeViewController.DeletedObject(dobj);
			}

			return base.DeletedObject(dobj);
		}
		#endregion

		#region Align

		#region ALIGN

		public override bool AlignLeftSides(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			// The col argument is ignored; the current selection is always aligned.
			bool ret = base.AlignLeftSides(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Left Sides");
			}
			else
			{
				this.AbortTransaction();
			}

			return ret;
		}

		public override bool AlignHorizontalCenters(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = base.AlignHorizontalCenters(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Horizontal Centers");
			}
			else
			{
				this.AbortTransaction();
			}

			return ret;
		}

		public override bool AlignRightSides(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = base.AlignRightSides(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Right Sides");
			}
			else
			{
				this.AbortTransaction();
			}

			return ret;
		}
		
		public override bool AlignTops(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = base.AlignTops(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Tops");
			}
			else
			{
				this.AbortTransaction();
			}

			// These methods report true even when the align failed and the transaction was
			// aborted.
			return true;
		}

		public override bool AlignVerticalCenters(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = base.AlignVerticalCenters(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Vertical Centers");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		public override bool AlignBottoms(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = base.AlignBottoms(this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Align Bottoms");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		#endregion

		#region DistribUTE

		public override bool DistributeHorizontally(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			bool ret = this.AlignEqual(true, this.Selection);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Distribute Horizontally");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		public override bool DistributeVertically(GoCollection col = null)
		{
			if (this.CanLocationAlign() == false)
			{
				return false;
			}

			this.StartTransaction();

			// Unlike the horizontal case, the vertical spread uses col and not the selection.
			bool ret = this.AlignEqual(false, col);
			if (ret == true)
			{
				ret = this.MoveLinkComponentPair(this.Selection);
			}

			if (ret == true)
			{
				this.FinishTransaction("Distribute Vertically");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}
		#endregion

		#endregion

		#region connector

		/// <summary>
		/// Notify event from another class.
		/// </summary>
		/// <param name="cmd">Command.</param>
		/// <param name="key">Notification information.</param>
		/// <param name="vals">Additional information.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (cmd == "prm_val")
			{
				return this.NotifySetPrmVal(key, vals);
			}
			else if (cmd == "dev_mute")
			{
				return this.NotifyDeviceMute(key, vals);
			}
			else if (cmd == "licence_changed")
			{
				return this.NotifyLicence(key, vals);
			}

			return base.Notify(cmd, key, vals);
		}

		private bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}

			string deviceGUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceGUID)  //  Parameter from another device is ignored.
			{

				return true;
			}

			List<Dictionary<string, object>> setPrmVals = new List<Dictionary<string, object>>();

			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("prmAddr"))
				{
					string prmAddr = val["prmAddr"].ToString();

					// Matched by substring, so any address containing one of these strings is
					// routed to its handler and not treated as a port label.
					if (prmAddr.Contains(DMEDrawView.PRM_ADDR_CAPACITY))
					{
						//  Capacity Limit Parameter.
						this.ChengedPrmValForCapacityLimit(prmAddr, val);
					}
					else if (prmAddr.Contains(DMEDrawView.PRM_ADDR_PROBE))
					{
						//  Probe Visibility Parameter.
						this.ChengedPrmValForProbe(prmAddr, val);
					}
					else if (prmAddr.Contains(DMEDrawView.PRM_ADDR_LOGIC_CONTROL))
					{
						//  LogicControl Parameter.
						this.ChengedPrmValForLogicControl(prmAddr, val);
					}
					else if (prmAddr.Contains(DMEDrawView.PRM_ADDR_PEAK_HOLD_ENABLE))
					{
						//  PeakHold enable Parameter.
						this.ChengedPrmValForPeakHoldEnable(prmAddr, val);
					}
					else if (this.ComponentParameterList.Contains(prmAddr) == true)
					{
						// Other monitored component parameters are collected here and treated as
						// port-label changes below.
						setPrmVals.Add(val);
					}
				}
			}

			//  Pass to ProbeViewController, if view opened.
			if (this.m_probeViewController != null)
			{
				this.m_probeViewController.NotifySetPrmVal(key, vals);
			}

			// Port-label updates are skipped while label edits, object adds or deletes run, since
			// those sequences change the same ports.
			if (SequencerInstance.instance().IsExecuting("seqcmd_ports_label_edit") == false &&
				SequencerInstance.instance().IsExecuting("seqcmd_objects_add") == false &&
				SequencerInstance.instance().IsExecuting("seqcmd_objects_del") == false)  //  Skip while these sequences run.
			{
				if (setPrmVals.Count() > 0)
				{
					this.StartTransaction();

					foreach (Dictionary<string, object> val in setPrmVals)
					{
						if (val.ContainsKey("prmAddr"))
						{
							string prmAddr = val["prmAddr"].ToString();

							//  Port-label has been modified.(The management of teh label of component's port change.
							this.ChengedPrmValForPortLabel(prmAddr, val);
						}
					}

					this.FinishTransaction("set port label");
				}
			}

			return true;
		}

		protected bool NotifyDeviceMute(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key.ContainsKey("deviceGUID") == false ||
					key.ContainsKey("mute") == false)
			{
				return false;
			}

			string deviceUID = key["deviceGUID"].ToString();

			int muteVal = 0;
			int.TryParse(key["mute"].ToString(), out muteVal);
			// Any positive value means muted; an unparsable value counts as 0, unmuted.
			bool deviceMute = (muteVal > 0) ? true : false;

			if (this.DeviceUID != deviceUID)
			{
				//  Ignore parameters(except of me).
				return true;
			}

			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}

			tb.DeviceMute = deviceMute;

			return true;
		}
	
		protected bool NotifyLicence(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}

			string deviceUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceUID)
			{
				//  Ignore parameters(except of me).
				return true;
			}

			//  Get Component List Licence.
			this.RequestGetLicenseStatusComponentList();

			return true;
		}

		/// <summary>
		/// Reply info from another class.
		/// </summary>
		/// <param name="reqUID">Unique ID in request.</param>
		/// <param name="cmd">Command in request.</param>
		/// <param name="key">Information in request.</param>
		/// <param name="vals">Additional information.</param>
		/// <param name="reqResult">Result of request.</param>
		/// <param name="progress">Progress.</param>
		/// <param name="msg">Message.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (key == null || vals == null)
			{
				return false;
			}

			if (cmd == "getData_prm_val")
			{
				return this.ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);
			}
			else if (cmd == "get_dev_mute")
			{
				return this.ReplyGetDeviceMute(reqUID, key, vals, reqResult, progress, msg);
			}
			else if (cmd == "getData_cpt_licence")
			{
				return this.ReplyGetLicenseStatusComponentList(reqUID, key, vals, reqResult, progress, msg);
			}
			else if (cmd == "get_peak_hold")  
			{
				return this.ReplyGetPeakHold(reqUID, key, vals, reqResult, progress, msg);
			}

			return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
		}

		/// <summary>
		/// Reply info from sequencer.
		/// </summary>
		/// <param name="cmd">Command.</param>
		/// <param name="resultCode">Result.</param>
		/// <param name="key">Notification information.</param>
		/// <param name="vals">Additional information.</param>
		/// <param name="progress">Progress.</param>
		/// <param name="msg">Message.</param>
		/// <returns>true : success, false : fail.</returns>
		public override bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress, string msg)
		{
			bool bRet = true;

			if (key == null || vals == null)
			{
				return false;
			}

			if (cmd == "seqcmd_dme_ctrl_prmset_cpt_edit")
			{
				bRet = this.ReplyEditCtrlPrmSetComponent(resultCode, key, vals);
			}
			else if (cmd == "seqcmd_dme_ctrl_snapshot_edit")
			{
				bRet = this.ReplyEditCtrlSnapshotComponent(resultCode, key, vals);
			}
			else if (cmd == "seqcmd_dme_dcp_cpt_config")
			{
				bRet = this.ReplyConfigDCPComponent(resultCode, key, vals);
			}
			else if (cmd == "seqcmd_dme_cpt_dynamic_port")
			{
				bRet = this.ReplyDelCptDynamicPort(resultCode, key, vals);
			}
			else if (cmd == "seqcmd_objects_move_to_group")
			{
				bRet = this.ReplyMoveObjectToGroup(resultCode, key, vals);
			}
			else if (cmd == "seqcmd_objects_move_to_sheet")
			{
				bRet = this.ReplyMoveObjectToSheet(resultCode, key, vals);
			}
			else
			{
				bRet = base.SequenceNotify(cmd, resultCode, key, vals, progress, msg);
			}

			return bRet;
		}
		
		public bool ReplyEditCtrlPrmSetComponent(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			// 0x80000000 is returned as failure and 1 as success with nothing to do; only other
			// codes reach the edit below.
			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			if (vals.Count <= 0)
			{
				return false;
			}

			//  Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo"))
			{
				return true;
			}

			bool ret = true;

			this.StartTransaction();

			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("obj") == true &&
					val.ContainsKey("new:d:prmSetBundle") == true)
				{
					DMECtrlPrmSetComponent cpt = val["obj"] as DMECtrlPrmSetComponent;
					if (cpt != null)
					{
						string prmSetUID = UuidMaker.ByteToString(
							val["new:d:prmSetBundle"] as byte[]);

						if (prmSetUID != string.Empty)
						{
							Dictionary<string, object> paramSet = null;
							List<Dictionary<string, object>> snapshots = null;
							// A failed lookup aborts the transaction opened above before returning.
							if (ParamSetViewController.GetParameterSet(prmSetUID, ref paramSet) == false)
							{
								this.AbortTransaction();
								return false;
							}
							if (ParamSetViewController.GetSnapshotList(prmSetUID, ref snapshots) == false)
							{
								this.AbortTransaction();
								return false;
							}

							// Only the last component's result decides whether the whole
							// transaction is kept.
							ret = cpt.SetParameterSet(paramSet, snapshots);
						}
						else
						{
							ret = cpt.DelParameterSet();
						}
					}
				}
			}

			if (ret == true)
			{
				// for Undo/Redo.
				Dictionary<string, object> udata = new Dictionary<string, object>();
				udata.Add(DesignerDocument.UNDO_DATA_KEY, key);
				udata.Add(DesignerDocument.UNDO_DATA_VALS, vals);

				//  Raise the change event.
				Document.RaiseChanged(
					10505,
					10010,
					this,
					0,
					null,
					new RectangleF(),
					0,
					udata,
					new RectangleF());

				this.FinishTransaction("set parameter set failed.");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		public bool ReplyEditCtrlSnapshotComponent(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			if (vals.Count <= 0)
			{
				return false;
			}

			//  Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo"))
			{
				return true;
			}

			bool ret = true;

			this.StartTransaction();

			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("obj") == true &&
					val.ContainsKey("new:d:prmSetBundle") == true &&
					val.ContainsKey("new:snapshotIndex") == true)
				{
					DMECtrlSnapshotComponent cpt = val["obj"] as DMECtrlSnapshotComponent;
					if (cpt != null)
					{
						string prmSetUID = UuidMaker.ByteToString(
							val["new:d:prmSetBundle"] as byte[]);
						int snapshotUID = 0;
						// An unparsable index becomes snapshot 0.
						int.TryParse(val["new:snapshotIndex"].ToString(), out snapshotUID);

						if (prmSetUID != string.Empty)
						{
							Dictionary<string, object> paramSet = null;
							Dictionary<string, object> snapshot = null;
							if (ParamSetViewController.GetParameterSet(prmSetUID, ref paramSet) == false)
							{
								this.AbortTransaction();
								return false;
							}
							if (ParamSetViewController.GetSnapshot(prmSetUID, snapshotUID, ref snapshot) == false)
							{
								this.AbortTransaction();
								return false;
							}

							ret = cpt.SetSnapshot(paramSet, snapshot);
						}
						else
						{
							ret = cpt.DelSnapshot();
						}
					}
				}
			}

			if (ret == true)
			{
				// for Undo/Redo.
				Dictionary<string, object> udata = new Dictionary<string, object>();
				udata.Add(DesignerDocument.UNDO_DATA_KEY, key);
				udata.Add(DesignerDocument.UNDO_DATA_VALS, vals);

				//  Raise the change event.
				Document.RaiseChanged(
					10505,
					10011,
					this,
					0,
					null,
					new RectangleF(),
					0,
					udata,
					new RectangleF());

				this.FinishTransaction("set snapshot failed.");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		public bool ReplyConfigDCPComponent(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			if (vals.Count <= 0)
			{
				return false;
			}

			//  Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo"))
			{
				return true;
			}

			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			//  Remove all current objects. but, the previous saved data is guaranteed.
			this.Selection.Clear();

			//  Namage the added component.
			GoCollection addObjs = new GoCollection();
			
			//  Mange location of the added component.
			this.Document.SkipsUndoManager = true;
			PointF addLocation = new PointF();
			List<Dictionary<string, object>> vals1 = new List<Dictionary<string, object>>();
			List<Dictionary<string, object>> vals2 = new List<Dictionary<string, object>>();

			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("operation") == true)
				{
					string operation = val["operation"].ToString();
					if (operation == "add")
					{
						DMEDCPComponent cpt = this.CreateProcessorComponet(val) as DMEDCPComponent;
						if (cpt != null)
						{
							addObjs.Add(cpt);

							//  Add to document.
							if (addLocation.IsEmpty == true)
							{
								addLocation = this.GetCenterObjectPoint(new GoCollection() { cpt });
							}
							else
							{
								addLocation.Y += (cpt.Height + DNVAL.SHEET_GRID_SIZE.Height * 2);
							}
							cpt.Location = this.FindPoint(addLocation);

							if(doc != null)
							{
								this.Document.Add(cpt);

								vals1.Add(doc.GetObjectInfo(cpt));
							}
						}
					}
					else if (operation == "del")
					{
						//  Delete component.
						if (val.ContainsKey("obj") == true)
						{
							DMEDCPComponent cpt = val["obj"] as DMEDCPComponent;
							if (cpt != null)
							{
								//  Remove object.
								this.Document.Remove(cpt);

								// This runs even if doc is null, unlike the add branch, and would
								// then throw.
								vals2.Add(doc.GetObjectInfo(cpt));
							}
						}
					}
				}
			}

			if (key.ContainsKey("list") == true)
			{
				List<Dictionary<string, object>> propertyInfoList = key["list"] as List<Dictionary<string, object>>;
				if (propertyInfoList != null && propertyInfoList.Count > 0)
				{
					this.OpenComponentEditor(propertyInfoList);
				}
			}

			this.Document.SkipsUndoManager = false; 

			//----

			//  Notify the deleted components.
			if (vals2.Count > 0)
			{
				Dictionary<string, object> val = new Dictionary<string, object>();
				val.Add("sheet_uniq_id", this.UniqueID);
				val.Add("sheet_type", this.GetSheetType());

				ConnectorInterface.notify("designer_notify_del_objects", val, vals2);
			}
			//  Notify the added components.
			if (vals1.Count > 0)
			{
				Dictionary<string, object> val = new Dictionary<string, object>();
				val.Add("sheet_uniq_id", this.UniqueID);
				val.Add("sheet_type", this.GetSheetType());

				ConnectorInterface.notify("designer_notify_add_objects", val, vals1);
			}

			return true;
		}

		public bool ReplyDelCptDynamicPort(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			//--- Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo"))
			{
				return true;
			}

			//---

			if (key.ContainsKey("obj") == false ||
				key.ContainsKey("string_array") == false)
			{
				return false;
			}

			ProcessorComponentNode cpt = key["obj"] as ProcessorComponentNode;
			List<string> dynamicPortLabels = key["string_array"] as List<string>;
			if (cpt == null ||
				dynamicPortLabels == null)
			{
				return false;
			}

			DBProcessorComponent cptInfo = cpt.DatabaseInfo as DBProcessorComponent;
			if (cptInfo == null)
			{
				return false;
			}

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			int addCount = 1;

			//---

			this.StartTransaction();

			// The ports live on the control node, so the view is switched to the control layer
			// first.
			if (doc.SheetLayer == "Audio")
			{
				Dictionary<string, object> layer = new Dictionary<string, object>();
				layer.Add("sheet_layer", "Control");
				this.SetSheetLayer(new Dictionary<string, object>(), new List<Dictionary<string, object>>() { layer });
			}

			//  Eliminate label.
			cpt.DelDynamicPorts("control", dynamicPortLabels);

			// A control node made for an audio component is removed with its pair link once it has
			// no ports left.
			if (cptInfo.Type == "AudioComponent")
			{
				if (cpt.LeftPortsCount == 0 && cpt.RightPortsCount == 0)
				{
					//  Delete component.
					this.Document.Remove(cpt);

					//  Delete component pair.
					doc.DelComponentPair(cpt);
				}
			}


			//----

			Dictionary<string, object> udata = new Dictionary<string, object>();
			udata.Add(DesignerDocument.UNDO_DATA_KEY, key);
			udata.Add(DesignerDocument.UNDO_DATA_VALS, vals);

			//  Raise the change event.
			Document.RaiseChanged(
				10504,
				10002,
				this,
				0,
				null,
				new RectangleF(),
				0,
				udata,
				new RectangleF());

			if (addCount != 0)
			{
				this.FinishTransaction("delete component dynamic ports");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		/// <summary>
		/// After acquisition of the move process.
		/// </summary>
		/// <param name="resultCode">Result code.</param>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Setting information.</param>
		/// <returns>true : Success, false : Fail</returns>
		public override bool ReplyMoveObjectToGroup(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			//--- Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo") == true)
			{
				return true;
			}

			//---

			if (key.ContainsKey("obj") == false ||
				key.ContainsKey("objs") == false ||
				key.ContainsKey("cursor_point") == false)
			{
				return false;
			}

			ComponentBlock cb = key["obj"] as ComponentBlock;
			GoCollection objs = key["objs"] as GoCollection;
			if (cb == null || objs == null)
			{
				return false;
			}

			PointF cursorPos = new PointF();
			cursorPos = DesignerPoint.SimpleStringParse(cursorPos, key["cursor_point"].ToString());

			bool ret = true;

			this.StartTransaction();

			if (objs.Count > 0)
			{
				foreach (GoObject obj in objs)
				{
					// cursor_point is an offset added to each location, not an absolute position.
					obj.Location = new PointF(obj.Location.X + cursorPos.X, obj.Location.Y + cursorPos.Y);

					//  Link management of components not to fit.
					GoNode node = obj as GoNode;
					if (node != null)
					{
						foreach (IGoLink l in node.Links.ToList())
						{
							DesignerLink dl = (DesignerLink)l;

							// Determine the "partner's position".
							if (!objs.Contains(dl.ToNode as GoNode) ||
								!objs.Contains(dl.FromNode as GoNode))
							{
								dl.Remove();
							}
						}
					}
				}

				ret = cb.AddInObjects(objs, this);
				if (ret == true)
				{
					// Bounds are refit and the objects selected only when they were added to the
					// block.
					cb.AdjustmentBounds(this);

					this.SelectObject(objs, false);
				}

				//  Layer Link following the components.
				this.MoveLinkComponentPair(objs);
			}

			Dictionary<string, object> udata = new Dictionary<string, object>();
			udata.Add(DesignerDocument.UNDO_DATA_KEY, key);
			udata.Add(DesignerDocument.UNDO_DATA_VALS, vals);

			//  Raise the change event.
			Document.RaiseChanged(
				10504,
				10002,
				this,
				0,
				null,
				new RectangleF(),
				0,
				udata,
				new RectangleF());

			if (ret == true)
			{
				this.FinishTransaction("object move to group");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		/// <summary>
		/// After acquisition of the move process.
		/// </summary>
		/// <param name="resultCode">Result code.</param>
		/// <param name="key">Search information.</param>
		/// <param name="vals">Setting information.</param>
		/// <returns>true : Success, false : Fail</returns>
		public override bool ReplyMoveObjectToSheet(uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			if (resultCode == 0x80000000u)
			{
				return false;
			}
			else if (resultCode == 1)
			{
				return true;
			}

			//--- Do not change editity when undo/redo performing.
			if (key.ContainsKey("undoredo"))
			{
				return true;
			}

			if (key.ContainsKey("objs") == false ||
				key.ContainsKey("cursor_point") == false)
			{
				return false;
			}

			GoCollection objs = key["objs"] as GoCollection;
			if (objs == null)
			{
				return false;
			}

			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			PointF cursorPos = new PointF();
			cursorPos = DesignerPoint.SimpleStringParse(cursorPos, key["cursor_point"].ToString());

			bool ret = true;

			this.StartTransaction();

			if (objs.Count > 0)
			{
				foreach (GoObject obj in objs)
				{
					obj.Location = new PointF(obj.Location.X + cursorPos.X, obj.Location.Y + cursorPos.Y);

					//  Link management of components not to fit.
					GoNode node = obj as GoNode;
					if (node != null)
					{
						foreach (IGoLink l in node.Links.ToList())
						{
							DesignerLink dl = (DesignerLink)l;

							// Determine the "partner's position".
							if (!objs.Contains(dl.ToNode as GoNode) ||
								!objs.Contains(dl.FromNode as GoNode))
							{
								dl.Remove();
							}
						}
					}
				}

				GoCollection newobjs = new GoCollection();
				foreach (GoObject obj in objs)
				{
					newobjs.Add(obj);
				}

				// The objects are copied into a fresh collection before they are added to the
				// document.
				doc.AddCollection(newobjs, true);

				this.SelectObject(newobjs, false);

				//  Layer Link following the components.
				this.MoveLinkComponentPair(objs);
			}

			Dictionary<string, object> udata = new Dictionary<string, object>();
			udata.Add(DesignerDocument.UNDO_DATA_KEY, key);
			udata.Add(DesignerDocument.UNDO_DATA_VALS, vals);

			//  Raise the change event.
			Document.RaiseChanged(
				10504,
				10002,
				this,
				0,
				null,
				new RectangleF(),
				0,
				udata,
				new RectangleF());

			if (ret == true)
			{
				this.FinishTransaction("object move to sheet");
			}
			else
			{
				this.AbortTransaction();
			}

			return true;
		}

		private bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (vals == null || key == null)
			{
				return false;
			}

			// A result of 1 is ignored here, and the request ID stays in the wait list in that
			// case.
			if (reqResult == 1)
			{
				return true;
			}

			if (this.WaitRequestIDList.Contains(reqUID) == true)
			{
				this.WaitRequestIDList.Remove(reqUID);
			}

			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}

			string deviceGUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceGUID)  //  Ignore parameters(except of me).
			{
				return true;
			}

			// Peak hold is not handled here; it comes through get_peak_hold or prm_val
			// notifications.
			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("prmAddr"))
				{
					string prmAddr = val["prmAddr"].ToString();

					if (prmAddr.Contains(DMEDrawView.PRM_ADDR_CAPACITY))
					{
						//  Capacity Limit Parameter.
						this.ChengedPrmValForCapacityLimit(prmAddr, val);
					}
					else if (prmAddr.Contains(DMEDrawView.PRM_ADDR_PROBE))
					{
						//  Probe Visibility Parameter.
						this.ChengedPrmValForProbe(prmAddr, val);
					}
					else if (prmAddr.Contains(DMEDrawView.PRM_ADDR_LOGIC_CONTROL))
					{
						//  LogicControl Parameter.
						this.ChengedPrmValForLogicControl(prmAddr, val);
					}
				}
			}

			//  Update ProbeViewController, if view opened.
			if (this.m_probeViewController != null)
			{
				this.m_probeViewController.ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);
			}

			return true;
		}

		protected bool ReplyGetDeviceMute(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (vals == null || key == null)
			{
				return false;  //  ignore
			}

			if (reqResult == 1)
			{
				return true;  //  ignore
			}

			if (this.WaitRequestIDList.Contains(reqUID) == true)
			{
				this.WaitRequestIDList.Remove(reqUID);
			}

			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}

			string deviceGUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceGUID)  //  Parameter from another device is ignored.
			{
				return true;
			}

			// The mute value is read from the reply key the same way as for a notification.
			return this.NotifyDeviceMute(key, vals);
		}

		// Licence.
		protected bool ReplyGetLicenseStatusComponentList(string reqID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (vals == null || key == null)
			{
				return false;  //  ignore
			}

			if (reqResult == 1)
			{
				return true;  //  ignore
			}

			if (this.WaitRequestIDList.Contains(reqID) == true)
			{
				this.WaitRequestIDList.Remove(reqID);
			}

			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}

			string deviceGUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceGUID)  //  Paramater from another device is ignored
			{
				return true;
			}

			// The invalid list is replaced whole on each reply, so a partial reply also clears
			// marks for components it does not list.
			List<string> cptAddrs = new List<string>();
			this.m_licenceInvalidCppAddrList.Clear();

			foreach (Dictionary<string, object> val in vals)
			{
				if (val.ContainsKey("prmAddr") == true &&
					val.ContainsKey("valid") == true)
				{
					string prmAddr = val["prmAddr"].ToString();
					if( prmAddr == string.Empty)
					{
						continue;
					}

					cptAddrs.Add(prmAddr);

					int valid = 0;
					// valid of 0 or less means unlicensed; an unparsable value leaves the
					// component treated as licensed.
					if (int.TryParse(val["valid"].ToString(), out valid) == true &&
						valid <= 0)
					{
						this.m_licenceInvalidCppAddrList.Add(prmAddr);
					}
				}
			}

			// The fixed request IDs tell whether the reply covers the whole sheet or only the
			// listed addresses.
			if (reqID == REQID_ALL_UPDATE_COMPONENT)
			{
				//  Update all Component on sheet.
				this.UpdateEnableComponentsAfter();
			}
			else if (reqID == REQID_UPDATE_COMPONENT)
			{
				//  Update target of Component on sheet.
				this.UpdateEnableComponentsAfter(cptAddrs);
			}

			return true;
		}

		protected bool ReplyGetPeakHold(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (vals == null || key == null)
			{
				return false;  //  ignore
			}

			if (reqResult == 1)
			{
				return true;  //  ignore
			}

			if (this.WaitRequestIDList.Contains(reqUID) == true)
			{
				this.WaitRequestIDList.Remove(reqUID);
			}

			if (key.ContainsKey("deviceGUID") == false)
			{
				return false;
			}
			if (key.ContainsKey("on") == false)
			{
				return false;
			}

			string deviceGUID = key["deviceGUID"].ToString();

			if (this.DeviceUID != deviceGUID)  //  Parameter from another device is ignored.
			{
				return true;
			}

			int enable = 0;
			if (int.TryParse(key["on"].ToString(), out enable) == false)
			{
				return false;
			}

			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}

			tb.PeakHoldEnable = Convert.ToBoolean(enable);

			return true;
		}

		/// <summary>
		/// Change of parameter by device driver (Capacity Limit parameter)
		/// </summary>
		/// <param name="addr">Parameter address.</param>
		/// <param name="val">Notofication information for device driver.</param>
		/// <returns>true : Success, false : Fail</returns>
		private bool ChengedPrmValForCapacityLimit(string addr, Dictionary<string, object> val)
		{
			if (val.ContainsKey("prmValue") == false)
			{
				return false;
			}

			int prmValue = 0;
			if (int.TryParse(val["prmValue"].ToString(), out prmValue) == false)
			{
				return false;
			}

			// The capacity is stored and every component re-checked, since the limit affects which
			// components are valid.
			this.m_capacity = prmValue;

			//  Check and Update Component on sheet.
			this.UpdateEnableComponentsAfter();

			return true;
		}

		/// <summary>
		/// Change of parameter by device driver (visivility parameter)
		/// </summary>
		/// <param name="addr">Parameter address.</param>
		/// <param name="val">Notofication information for device driver.</param>
		/// <returns>true : Success, false : Fail</returns>
		private bool ChengedPrmValForProbe(string addr, Dictionary<string, object> val)
		{
			if (val.ContainsKey("prmValue") == false)
			{
				return false;
			}

			int prmValue = 0;
			if (int.TryParse(val["prmValue"].ToString(), out prmValue) == false)
			{
				return false;
			}

			if ((this.ToolBar as DMEToolBar) == null)
			{
				return false;
			}

			bool visible = Convert.ToBoolean(prmValue);

			//  Change probe view visibility.
			this.m_probeViewController.Visible = visible;

			return true;
		}

		/// <summary>
		/// Change of parameter by device driver (LogicControl parameter)
		/// </summary>
		/// <param name="addr">Parameter address.</param>
		/// <param name="val">Notofication information for device driver.</param>
		/// <returns>true : Success, false : Fail</returns>
		private bool ChengedPrmValForLogicControl(string addr, Dictionary<string, object> val)
		{
			if (val.ContainsKey("prmValue") == false)
			{
				return false;
			}

			int prmValue = 0;
			if (int.TryParse(val["prmValue"].ToString(), out prmValue) == false)
			{
				return false;
			}

			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			// Changing LogicControl changes what is editable, so the edit status is notified and
			// the selection refreshed.
			tb.LogicControl = Convert.ToBoolean(prmValue);

			//  Change of edittable due to the change LogicControl parameter.
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("sheet_uniq_id", this.UniqueID);
			ConnectorInterface.notify("designer_notify_set_sheet_edit_status", key,
				new List<Dictionary<string, object>>() { this.GetNotifyInfo() });

			//---

			this.SelectObject();

			return true;
		}

		/// <summary>
		/// Change of parameter by device driver (parameter of peak hold function enable)
		/// </summary>
		/// <param name="addr">Parameter address.</param>
		/// <param name="val">Notofication information for device driver.</param>
		/// <returns>true : Success, false : Fail</returns>
		private bool ChengedPrmValForPeakHoldEnable(string addr, Dictionary<string, object> val)
		{
			if (val.ContainsKey("prmValue") == false)
			{
				return false;
			}

			int prmValue = 0;
			if (int.TryParse(val["prmValue"].ToString(), out prmValue) == false)
			{
				return false;
			}

			var tb = this.ToolBar as DMEToolBar;
			if (tb == null)
			{
				return false;
			}
			tb.PeakHoldEnable = Convert.ToBoolean(prmValue);

			return true;
		}

		/// <summary>
		/// Change of parameter by device driver (Port label)
		/// </summary>
		/// <param name="addr">Parameter address.</param>
		/// <param name="val">Notofication information for device driver.</param>
		/// <returns>true : Success, false : Fail</returns>
		private bool ChengedPrmValForPortLabel(string addr, Dictionary<string, object> val)
		{
			if (val.ContainsKey("prmValue") == false)
			{
				return false;
			}

			// The component address is the first two segments, e.g. "Component/12/In/3" gives
			// "Component/12".
			List<string> addrs = new List<string>(addr.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries));
			if (addrs.Count < 2)
			{
				return false;
			}
			string major = addrs[0];
			string minor = addrs[1];
			string componentAddress = (major + "/" + minor);

			ProcessorComponentNode targetNode = null;

			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode node = obj as ProcessorComponentNode;
				if (node == null)
				{
					continue;
				}

				if (node.ComponentAddress != componentAddress)
				{
					continue;
				}

				// Port labels are set on the audio node only.
				if (node.ObjectDispMode != "audio")
				{
					continue;
				}
				
				targetNode = node;

				break;
			}

			if (targetNode == null)
			{
				return false;
			}

			bool vizible = targetNode.Visible;
			//  If the layer is invisible, to Dispaly temporarily.
			if (vizible == false)
			{
				// The node may sit on the hidden layer; it is shown for the update and restored
				// afterwards.
				targetNode.Visible = true;
			}
			
			//  Change of port-label due to the report.
            targetNode.SetPortLabelFromPrmChanged(addr, val["prmValue"].ToString());

			//---

			//  If the layer is disappeared temporarily, restore the layer.
			if (vizible == false)
			{
				targetNode.Visible = false;
			}

			return true;
		}

		/// <summary>
		/// Open the remote control list dialog.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool OpenRemoteControlListDialog()
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("type", "remote_control_list");
			key.Add("dev_uniq_id", this.DeviceUID);

			if (ConnectorInterface.set("main_window_show_setting_dialog", key,
				new List<Dictionary<string, object>>()) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Open the SD card file manager dialog.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool OpenSDCardFileManagerDialog()
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("type", "sd_card_file_manager");
			key.Add("dev_uniq_id", this.DeviceUID);

			if (ConnectorInterface.set("main_window_show_setting_dialog", key, 
				new List<Dictionary<string, object>>()) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Open the GPI input dialog.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool OpenGPIInputDialog()
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("type", "gpi_input");
			key.Add("dev_uniq_id", this.DeviceUID);

			if (ConnectorInterface.set("main_window_show_setting_dialog", key,
				new List<Dictionary<string, object>>()) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Open the GPI output dialog.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool OpenGPIOutputDialog()
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("type", "gpi_output");
			key.Add("dev_uniq_id", this.DeviceUID);

			if (ConnectorInterface.set("main_window_show_setting_dialog", key,
				new List<Dictionary<string, object>>()) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Open the MIDI dialog.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool OpenMIDIDialog()
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("type", "midi");
			key.Add("dev_uniq_id", this.DeviceUID);

			if (ConnectorInterface.set("main_window_show_setting_dialog", key,
				new List<Dictionary<string, object>>()) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Get status of the component.
		/// </summary>
		/// <param name="cpt">Component</param>
		/// <returns>true : Valid , false : Invalid.</returns>
		protected override bool IsValidComponent(ProcessorComponentNode cpt)
		{
			if (cpt == null)
			{
				return false;
			}

			// A component is invalid only if its address is in the last licence reply's invalid
			// list.
			if (this.m_licenceInvalidCppAddrList.Contains(cpt.ComponentAddress) == true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Decision and set valid when placing component.
		/// </summary>
		/// <param name="objs">Chek component collection.</param>
		/// <returns>true : Valid , false : Invalid.</returns>
		protected override bool UpdateEnableComponents(GoCollection objs = null /*All */)
		{
			List<Dictionary<string, object>> vals = null;

			// A null collection means all components: RequestGetLicenseStatusComponentList then
			// uses the all-update request ID.
			if (objs != null)
			{
				vals = new List<Dictionary<string, object>>();

				foreach (GoObject obj in objs)
				{
					ProcessorComponentNode cpt = obj as ProcessorComponentNode;
					if (cpt == null)
					{
						continue;
					}

					Dictionary<string, object> val = new Dictionary<string, object>();
					val.Add("prmAddr", cpt.ComponentAddress);
					vals.Add(val);
				}
			}

			// Marks are only set when the reply arrives, through UpdateEnableComponentsAfter.
			this.RequestGetLicenseStatusComponentList(vals);

			return true;
		}

		/// <summary>
		/// Decision and set valid when placing for All component.
		/// </summary>
		/// <param name="cptAddrs">Addresses of the components to check.</param>
		/// <returns>true : Valid , false : Invalid.</returns>
		protected bool UpdateEnableComponentsAfter(List<string> cptAddrs = null)
		{
			DesignerDocument doc = this.Document as DesignerDocument;
			if (doc == null)
			{
				return false;
			}

			// Showing or hiding invalid marks is kept out of undo.
			this.Document.SkipsUndoManager = true;

			foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode)))
			{
				ProcessorComponentNode cpt = obj as ProcessorComponentNode;
				if (cpt == null)
				{
					continue;
				}

				if (cptAddrs == null)
				{
					//  Update All.
					cpt.InvalidMarkVisible = !(this.IsValidComponent(cpt));
				}
				else if (cptAddrs.Contains(cpt.ComponentAddress) == true)
				{
					//  Update by accepted information.
					cpt.InvalidMarkVisible = !(this.IsValidComponent(cpt));
				}
			}

			this.Document.SkipsUndoManager = false;

			return true;
		}

		/// <summary>
		/// Update the data of parameter set component.
		/// </summary>
		/// <param name="cpt">Update source object.</param>
		/// <returns>true : Success, false : Fail</returns>
		protected virtual bool UpdateCtrlPrmSetComponent(DMECtrlPrmSetComponent cpt)
		{
			if (cpt == null)
			{
				return false;
			}

			bool ret = true;

			// An empty UID clears the block; lookup failures return false and leave the block
			// unchanged.
			if (cpt.ParameterSetUID != string.Empty)
			{
				Dictionary<string, object> paramSet = null;
				List<Dictionary<string, object>> snapshots = null;
				if (ParamSetViewController.GetParameterSet(
					cpt.ParameterSetUID, ref paramSet) == false ||
					ParamSetViewController.GetSnapshotList(
					cpt.ParameterSetUID, ref snapshots) == false)
				{
					ret = false;
				}

				if (ret == true)
				{
					ret = cpt.SetParameterSet(paramSet, snapshots);
				}
			}
			else
			{
				ret = cpt.DelParameterSet();
			}

			return ret;
		}

		/// <summary>
		/// Update the data of snapshot component.
		/// </summary>
		/// <param name="cpt">Update source object.</param>
		/// <returns>true : Success, false : Fail</returns>
		protected virtual bool UpdateCtrlSnapshotComponent(DMECtrlSnapshotComponent cpt)
		{
			if (cpt == null)
			{
				return false;
			}

			bool ret = true;

			if (cpt.ParameterSetUID != string.Empty)
			{
				Dictionary<string, object> paramSet = null;
				Dictionary<string, object> snapshot = null;
				if (ParamSetViewController.GetParameterSet(
					cpt.ParameterSetUID, ref paramSet) == false)
				{
					return false;
				}
				if (ParamSetViewController.GetSnapshot(
					cpt.ParameterSetUID, cpt.SnapshotIndex, ref snapshot) == false)
				{
					return false;
				}

				ret = cpt.SetSnapshot(paramSet, snapshot);
			}
			else
			{
				ret = cpt.DelSnapshot();
			}

			return ret;
		}

		#endregion connector

		#region device-connector
		/// <summary>
		/// Request to get device Mute I/F (Connector I/F).
		/// </summary>
		/// <returns>true : success, false : fail.</returns>
		protected bool RequestGetDeviceMute()
		{
			string reqID = GuidCreator.NewGuid();

			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);

			//--- Request.
			bool ret = ConnectorInterface.request(reqID, "get_dev_mute", key, 
				new List<Dictionary<string, object>>());
			if (ret == true)
			{
				this.WaitRequestIDList.Add(reqID);
			}

			return ret;
		}
		
		/// <summary>
		/// Request to get licence of component list I/F.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		protected bool RequestGetLicenseStatusComponentList(List<Dictionary<string, object>> vals = null)
		{
			// The request ID is a fixed string, not a GUID, so the reply can tell full and partial
			// updates apart; two requests of the same kind share one ID.
			string reqID = DMEDrawView.REQID_UPDATE_COMPONENT;
			if (vals == null)
			{
				reqID = DMEDrawView.REQID_ALL_UPDATE_COMPONENT;

				vals = new List<Dictionary<string, object>>();
			}

			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);

			//--- Request.
			bool ret = ConnectorInterface.request(reqID, "getData_cpt_licence", key, vals);
			if (ret == true)
			{
				this.WaitRequestIDList.Add(reqID);
			}

			return ret;
		}
		
		/// <summary>
		/// Request of Get Peak Hold.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool RequestGetPeakHold()
		{
			string reqID = GuidCreator.NewGuid();

			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);

			bool ret = ConnectorInterface.request(reqID, "get_peak_hold", key,
				new List<Dictionary<string, object>>());
			if (ret == false)
			{
				return false;
			}

			this.WaitRequestIDList.Add(reqID);

			return true;
		}
		
		/// <summary>
		/// Request of Set Peak Hold.
		/// </summary>
		/// <param name="enable">On state.</param>
		/// <returns>true : Success, false : Fail.</returns>
		public bool RequestSetPeakHold(bool enable)
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);
			// On is sent as 1, off as 0.
			key.Add("on", ((enable == true) ? 1 : 0));

			bool ret = ConnectorInterface.request(string.Empty, "set_peak_hold", key,
				new List<Dictionary<string, object>>());
			if (ret == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Request of Reset Peak Hold.
		/// </summary>
		/// <returns>true : Success, false : Fail.</returns>
		public bool RequestResetPeakHold()
		{
		
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("deviceGUID", this.DeviceUID);

			bool ret = ConnectorInterface.request(string.Empty, "del_peak_hold", key,
				new List<Dictionary<string, object>>());
			if (ret == false)
			{
				return false;
			}

			return true;
		}
		#endregion device-connector

		#region Undo/Redo

		/// <summary>
		/// Get the link list of a component and its layer pair when the component form changes.
		/// </summary>
		/// <param name="cpt">Target component.</param>
		/// <param name="newForm">New component form.</param>
		/// <param name="vals">Output link list.</param>
		/// <returns>true : Success, false : Fail.</returns>
		public override bool GetComponentLinkListIfComponentFormChange(ProcessorComponentNode cpt, string newForm, ref List<Dictionary<string, object>> vals)
		{
			if (cpt == null || newForm == "")
			{
				return false;
			}

			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			if (base.GetComponentLinkListIfComponentFormChange(cpt, newForm, ref vals) == false)
			{
				return false;
			}

			ProcessorComponentNode pairCpt = null;
			// The pair is taken from the other layer of cpt, so links on both layers are gathered
			// for the form change.
			if (cpt.ObjectDispMode == "audio")
			{
				pairCpt = doc.GetComponentPairToControlComponent(cpt);
			}
			else
			{
				pairCpt = doc.GetComponentPairToAudioComponent(cpt);
			}
			if (pairCpt != null)
			{
				//  Also collect the links of the pair.
				if (base.GetComponentLinkListIfComponentFormChange(pairCpt, newForm, ref vals) == false)
				{
					return false;
				}
			}


			return true;
		}

		/// <summary>
		/// Get the state of the Layer Link.
		/// </summary>
		/// <param name="valid">Returns whether the Layer Link is valid.</param>
		/// <returns>true : Success, false : Fail.</returns>
		private bool GetLayerLink(ref bool valid)
		{
			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			valid = doc.LayerLink;

			return true;
		}

		/// <summary>
		/// Setting the Layer Link.
		/// </summary>
		/// <param name="valid"></param>
		/// <returns>true : Success, false : Fail.</returns>
		private bool SetLayerLink(bool valid)
		{
			DMEDocument doc = this.Document as DMEDocument;
			if (doc == null)
			{
				return false;
			}

			doc.LayerLink = valid;

			return true;
		}

		#endregion
	}
}
