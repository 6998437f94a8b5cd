using Designer.Common;

namespace Designer.Diagram
{
	/// <summary>
	/// Drag patterns of the hosted sheets' drops (the pattern PVCDragStringConverter reads from
	/// the drag text). EVERYTHING is the plain "add objects" drop the base views handle.
	/// </summary>
	enum DesignerDragPattern
	{
		EVERYTHING = PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_OBJECTS,
		PARAMETERSET_ASSIGN = PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_PARAMETER_SET,
		SNAPSHOT_ASSING = PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ASSIGN_SNAPSHOT,
	}

	/// <summary>
	/// Bits of a processor component's AssignFlags (component definition): what the component
	/// can be assigned to.
	/// </summary>
	enum ParameterAssignFlags : uint
	{
		PARAMETERSET = 0x1,
		REMOTECONTROL = 0x2,
	}

	/// <summary>
	/// Change record of a device group's membership on the project sheet.
	/// </summary>
	enum DesignerChangeProjectEventHint
	{
		SubHintStart = 10520,
		CHANGED_DIAGRAM,
	}

	/// <summary>
	/// Command records (subhints of DesignerDocument.ModifyHint.NotifyExecuteCommand).
	/// </summary>
	static class CommandDef
	{
		public enum Command_List
		{
			cmd_reply_add_to_tr_rx_and_link = 10010,
		}
	}

	/// <summary>
	/// Change records of the free-configuration device sheet: the hints its document's ChangeValue
	/// dispatches on (DeviceFreeConfigDocument.Hint).
	/// </summary>
	static class DesignerChangedType
	{
		public const int ChangeComponent = (int)DeviceFreeConfigDocument.Hint.Object;
		public const int ChangeComponentProperty = (int)DeviceFreeConfigDocument.Hint.Component;
		public const int ChangePortLabel = (int)DeviceFreeConfigDocument.Hint.Port;
		public const int ChangeSyntaxLink = (int)DeviceFreeConfigDocument.Hint.Link;
	}

	/// <summary>
	/// Subhints of those records (DeviceFreeConfigDocument.SubHint); the two kinds the document
	/// has no handler for come after its last subhint.
	/// </summary>
	enum UndoRedoActionType
	{
		ObjectPaste = DeviceFreeConfigDocument.SubHint.Add,
		ComponentTypeChange = DeviceFreeConfigDocument.SubHint.EditComponentType,
		ComponentCardChange = DeviceFreeConfigDocument.SubHint.EditComponentCard,
		PortLabelEdit = DeviceFreeConfigDocument.SubHint.EditPortLabel,
		ObjectTypeChange = DeviceFreeConfigDocument.SubHint.SubHintLast + 1,
		ObjectCadGroup,
	}

	/// <summary>
	/// The layers of the free-configuration sheets (layer identifiers written with the objects).
	/// </summary>
	static class DesignerLayerManager
	{
		public class LayerInfo
		{
			public LayerInfo(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }
		}

		public static readonly LayerInfo LAYER_AUDIO = new LayerInfo("Audio");
		public static readonly LayerInfo LAYER_CONTROL = new LayerInfo("Control");
	}

	/// <summary>
	/// Fixed sizes of nodes.
	/// </summary>
	static class DesignerNodeDefine
	{
		/// <summary>
		/// Height of the labels on a node's broad side when it has no top ports to measure.
		/// </summary>
		public static readonly float NODE_BORADSIDE_LABEL_HEIGHT = DNVAL.SHEET_GRID_SIZE.Height;
	}

	/// <summary>
	/// Reply states of the device communication requests.
	/// </summary>
	static class DNCM
	{
		public enum DNCM_IPC_STAT : uint
		{
			REQ_PROCESSING = ResultCode.PROGRESS,
		}
	}

	// ---- host protocol names of the project sheet's replies (ProjectDrawView.ReplyConfigAndGroup.cs) ----

	static class CONNECTOR_STATUS
	{
		public const uint SC_RESULT_SUCCESS = ResultCode.SUCCESS;
	}

	static class REQUEST_CMD
	{
		public const string SC_CMD_DEV = "sc_cmd:dev";
		public const string SC_CMD_OBJECT_CLASS = "sc_cmd:object_class";
		public const string GETDATA_DCP_REAL_CONFIG = "getData_dcp_config";
		public const string DESIGNER_NOTIFY_SET_DEVICE_DCP_CONFIG = "designer_notify_set_device_dcp_config";
		public const string VIEWCMD_ADD_RESTORE_DEVICE = "view_cmd:add_restore_device";
	}

	/// <summary>
	/// Change records of the project sheet: the hints ProjectDocument.ChangeValue dispatches on.
	/// </summary>
	enum REQUEST_ID
	{
		SC_REQUEST_ADD_OBJECT = ProjectDocument.Hint.OBJECT_ADD,
		SC_REQUEST_REMOVE_OBJECT = ProjectDocument.Hint.OBJECT_DELETE,
		SC_REQUEST_CHANGE_OBJECT_RANK = ProjectDocument.Hint.OBJECT_CLASS_SET,
		SC_REQUEST_SET_DEVICE_DCP_CONFIG = ProjectDocument.Hint.DEVICE_DCP_CONFIG_SET,
	}

	/// <summary>
	/// Subhints of those records (ProjectDocument.SubHint).
	/// </summary>
	enum NOTIFY_ID
	{
		SC_NOTIFY_ADD_OBJECT = ProjectDocument.SubHint.OBJECT_ADD,
		SC_NOTIFY_REMOVE_OBJECT = ProjectDocument.SubHint.OBJECT_DELETE,
		SC_NOTIFY_CHANGE_OBJECT_RANK = ProjectDocument.SubHint.OBJECT_CLASS_SET,
		SC_NOTIFY_SET_DEVICE_DCP_CONFIG = ProjectDocument.SubHint.DEVICE_DCP_CONFIG_SET,
	}

	static class NOTIFY_KEY
	{
		public const string UNDOREDO = "undoredo";
		public const string REPLY_CMD = "reply_cmd";
	}

	static class CDP_SHEET
	{
		public const string SHEET_UNIQ_ID = "sheet_uniq_id";
	}

	static class CDP_CATEGORY
	{
		public const string OBJECT_DB_KEY = "object_db_key";
	}

	static class CDP_OBJECT
	{
		public const string OBJECT_TYPE = "object_type";
		public const string OBJECT_DIR_PATH = "object_dir_path";
		public const string CURSOR_POINT = "cursor_point";
		public const string UDGROUP_UNIQ_ID = "udgroup_uniq_id";
		public const string UDGROUP_LABLE = "udgroup_label";
	}

	static class CDP_DEVICE
	{
		public const string DEV_UNIQ_ID = "dev_uniq_id";
		public const string DEV_LABEL = "dev_label";
		public const string DEV_MODEL = "dev_model";
		public const string DEV_UNIT_ID = "dev_unit_id";
		public const string DEV_DCP_CONFIG_LIST = "dev_dcp_config_list";
		public const string DEV_WORDCLOCK_READER = "dev_wordclock_reader";
		public const string DEV_YDIF_MODE = "dev_ydif_mode";
		public const string EXT_DEV_UNIQ_ID = "extdev_uniq_id";
		public const string PARENT_OBJ = "parent_obj";
	}

	static class OBJECT_TYPE
	{
		public const string VIRTUAL_DEVICE = "virtual_device";
		public const string EXTERNAL_DEVICE = "external_device";
		public const string USER_DEFINED_GROUP = "user_defined_group";
	}

	static class DESIGNER_TYPE_DEFINE
	{
		public const string TOPDEF_YDIF_MODE_DISTRIBUTION = "Distribution";
		public const string TOPDEF_YDIF_MODE_CASCADE = "Cascade";
	}
}

namespace Designer.Common
{
	/// <summary>
	/// Display modes of processor components (the object_disp_mode of the free-configuration
	/// sheets' layers).
	/// </summary>
	static class DispMode
	{
		public const string AUDIO = "audio";
		public const string CONTROL = "control";
	}
}
