/*
 * Handles drops and the command and availability checks of the project diagram view, keeping the
 * connector's record of where each device, speaker and group sits in sync with the drawing. An
 * internal drop that leaves a group records each moved node's directory path first, re-homes the
 * nodes, and then sends the paths that changed to the connector. Drop actions also raise a
 * move-change event that carries undo and redo data. External drags are decoded by
 * PVCDragStringConverter into a pattern and an info list, which ExecDrag (accept or refuse while
 * hovering) and ExecDrop (sequencer request on release) dispatch by pattern. Group creation and
 * packing are limited by how deeply an object is nested.
 */
#region References
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Northwoods.Go;

using Designer.Common;
using Designer.Connector;
using Designer.Diagram;
using Designer.Sequence;

#endregion

namespace Designer.Diagram
{
	internal partial class ProjectDrawView : DesignerDrawView
	{
		#region DrawView
		protected override void DoInternalDrop(DragEventArgs evt)
		{	
			// One transaction covers the whole drop, so both branches end at the single
			// FinishTransaction below.
			StartTransaction();

			var p = PointToClient(Cursor.Position);
			var dp = ConvertViewToDoc(p);
			// Picks the group under the cursor in document coordinates, which decides whether the
			// selection is dropped into a device-type node or handled as a group move.
			var targetObj = PickObjectGroup(dp, false);

			if (targetObj is DeviceNode || targetObj is ExternalSpeakerNode || targetObj is DanteDeviceNode)
			{
				// Dropping onto a device, external speaker or Dante node leaves the re-homing to
				// the base drop and only resizes the receiving parent afterwards.
				base.DoInternalDrop(evt);
				foreach (var o in this.Selection)
				{
					// Each selected object whose new parent is one of those device-type nodes
					// makes that parent adjust its bounds for this view.
					if (o.Parent is DeviceNode || o.Parent is ExternalSpeakerNode || o.Parent is DanteDeviceNode)
					{
						(o.Parent as DesignerGroup).AdjustmentBounds(this);
					}
				}
				SelectObject();
			}
			else
			{
				var pickObj = PickObjectGroup(dp, false);
				// Dropping onto a DeviceGroup skips the path bookkeeping and goes straight to the
				// base drop below.
				if (!(pickObj is DeviceGroup))
				{

					// Remains true when nothing needs sending, so undo data is only skipped if the
					// connector call below fails.
					bool retB = true;

					List<IDesignerObject> groupList = new List<IDesignerObject>();
					// Collects the topmost selected objects: a selected object is skipped when any
					// of its ancestors is also selected, because it moves along with that
					// ancestor.
					foreach (var o in this.Selection)
					{
						if (o.Parent == null)
						{
							continue;
						}
						IDesignerObject dobj = o as IDesignerObject;
						if (dobj == null)
						{
							continue;
						}
						bool parentSelected = false;
						GoObject tmpObj = o.Parent;
						while (tmpObj != null)
						{
							if (this.Selection.Contains(tmpObj))
							{
								parentSelected = true;
								break;
							}
							tmpObj = tmpObj.Parent;
						}
						if (!parentSelected)
						{
							groupList.Add(dobj);
						}
					}
					// Maps each node to its DirectoryPath as it was before the re-homing below, so
					// it can be compared afterwards.
					Dictionary<GoNode, string> objDirPathDic = new Dictionary<GoNode, string>();
					foreach (var dobj_i in groupList)
					{
						GoNode go = dobj_i as GoNode;
						if (go == null || go.Parent == null)
						{
							continue;
						}
						IDesignerNode node = dobj_i as IDesignerNode;
						if (node == null)
						{
							continue;
						}
						objDirPathDic.Add(go, node.DirectoryPath);
						// For a moved group, nested devices, external speakers and subgroups are
						// recorded too, since their ancestor chains change along with the group.
						if (go is DeviceGroup)
						{
							GoCollection objL = new GoCollection();
							objL.AddRange(node.GetTypeMatchObjects(go, typeof(DeviceNode)));
							objL.AddRange(node.GetTypeMatchObjects(go, typeof(ExternalSpeakerNode)));
							objL.AddRange(node.GetTypeMatchObjects(go, typeof(DeviceGroup)));
							foreach (var o in objL)
							{
								GoNode key = o as GoNode;
								if (key == null)
								{
									continue;
								}
								IDesignerObject dobj = o as IDesignerObject;
								if (dobj == null)
								{
									continue;
								}
								objDirPathDic.Add(key, dobj.DirectoryPath);

							}
						}
					}
					// Adds the topmost objects to the document's default layer and selects them,
					// which changes their parent chains before the comparison below.
					if (0 < groupList.Count)
					{
						GoCollection gocols = new GoCollection();
						foreach (GoObject dobj in groupList)
						{
							gocols.Add(dobj);
						}
						Document.DefaultLayer.AddCollection(gocols, true);
						SelectObject(gocols, false);
					}


				List<Dictionary<string, object>> oldData = new List<Dictionary<string, object>>();
					List<Dictionary<string, object>> newData = new List<Dictionary<string, object>>();
					// For each recorded node, builds a '/'-joined chain of GroupUIDs by walking up
					// from the current parent until the first ancestor that is not a DeviceGroup.
					// For example, a node in group A that sits inside group B gives "A/B", and one
					// with no group parent gives an empty string.
					foreach (KeyValuePair<GoNode, string> kvp in objDirPathDic)
					{
						string oldPathStr = "";
						GoObject tmpObj = kvp.Key.Parent;
						while (tmpObj != null)
						{
							DeviceGroup dg = tmpObj as DeviceGroup;
							if (dg == null)
							{
								break;
							}
							if (oldPathStr == String.Empty)
							{
								oldPathStr = dg.GroupUID;
							}
							else
							{
								oldPathStr = oldPathStr + @"/" + dg.GroupUID;
							}
							tmpObj = tmpObj.Parent;
						}
						// Nodes whose current chain equals the recorded path produce no entry, so
						// only real moves are sent and kept for undo.
						if (oldPathStr == kvp.Value)
						{
							continue;
						}

						// Each entry pair keys the object by sheet, type and unique id. The old
						// entry carries the chain read now and the new entry the path recorded
						// before the re-homing.
						Dictionary<string, object> oldVal = new Dictionary<string, object>();
						Dictionary<string, object> newVal = new Dictionary<string, object>();
						oldVal.Add("sheet_uniq_id", UniqueID);
						oldVal.Add("object_dir_path", oldPathStr);
						newVal.Add("sheet_uniq_id", UniqueID);
						newVal.Add("object_dir_path", kvp.Value);

						if (kvp.Key is DeviceNode)
						{
							DeviceNode node = kvp.Key as DeviceNode;
							oldVal.Add("object_type", "virtual_device");
							oldVal.Add("dev_uniq_id", node.DeviceUID);
							newVal.Add("object_type", "virtual_device");
							newVal.Add("dev_uniq_id", node.DeviceUID);
						}
						else if (kvp.Key is ExternalSpeakerNode)
						{
							ExternalSpeakerNode node = kvp.Key as ExternalSpeakerNode;
							oldVal.Add("object_type", "external_device");
							oldVal.Add("extdev_uniq_id", node.DeviceUID);
							newVal.Add("object_type", "external_device");
							newVal.Add("extdev_uniq_id", node.DeviceUID);
						}
						else if (kvp.Key is DanteDeviceNode)
						{
							DanteDeviceNode node = kvp.Key as DanteDeviceNode;
							oldVal.Add("object_type", "external_device");
							oldVal.Add("extdev_uniq_id", node.DeviceUID);
							newVal.Add("object_type", "external_device");
							newVal.Add("extdev_uniq_id", node.DeviceUID);
						}
						else if (kvp.Key is DeviceGroup)
						{
							DeviceGroup node = kvp.Key as DeviceGroup;
							oldVal.Add("object_type", "user_defined_group");
							oldVal.Add("udgroup_uniq_id", node.GroupUID);
							newVal.Add("object_type", "user_defined_group");
							newVal.Add("udgroup_uniq_id", node.GroupUID);
						}
						oldData.Add(oldVal);
						newData.Add(newVal);
					}
					// Only the old-side list goes to the connector; if that call fails, retB
					// becomes false and no change event is raised.
					if (0 < oldData.Count)
					{
						retB = ConnectorInterface.set("sc_cmd:object_class", new Dictionary<string, object>(), oldData);
					}
					if (retB)
					{
						// Both lists always gain entries together, so this is true exactly when at
						// least one path changed.
						if (0 < oldData.Count || 0 < newData.Count)
						{
							Dictionary<string, object> dicUndo = new Dictionary<string, object>();
							dicUndo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
							dicUndo.Add(DesignerDocument.UNDO_DATA_VALS, oldData);

							Dictionary<string, object> dicRedo = new Dictionary<string, object>();
							dicRedo.Add(DesignerDocument.UNDO_DATA_KEY, new Dictionary<string, object>());
							dicRedo.Add(DesignerDocument.UNDO_DATA_VALS, newData);

							// The change event carries the new-side list as its redo value and the
							// old-side list as its undo value, each under an empty key dictionary.
							Document.RaiseChanged((int)DesignerDocument.ChangeEventString.CHANGENAME_MOVE_OBJECTS_IN_PROJECT,
								(int)GoChangedEvent.InsertingIntoCollection, this, 0, dicRedo, RectangleF.Empty, 0, dicUndo, RectangleF.Empty);
						}
					}
				}
				// The base drop runs after the bookkeeping in this branch, whether or not anything
				// was sent.
				base.DoInternalDrop(evt);
				SelectObject();
			}
			FinishTransaction("Internal Droped");
		}
		#endregion DrawView

		#region Operation
		public override bool CanPaste()
		{
			return base.CanPaste();
		}

		/// <summary>
		/// Pasting parameters needs the base paste check to pass and at least one selected object
		/// to receive them.
		/// </summary>
		public override bool CanPasteParameters()
		{
			bool b = CanPaste();
			if (b)
			{
				if (Selection.Count <= 0)
				{
					return false;
				}
			}
			return b;
		}

		/// <summary>
		/// Pasting into a group needs a pastable clipboard and at least one DeviceGroup among the
		/// selected objects.
		/// </summary>
		public override bool CanPasteToGroup()
		{
			bool b = false;
			if (!CanPaste())
			{
				return false;
			}
			foreach (var obj in Selection)
			{
				if (obj is DeviceGroup)
				{
					b = true;
					break;
				}
			}
			return b;
		}

		/// <summary>
		/// Grouping needs a non-empty selection whose members all share the same parent; the first
		/// loop returns false at the first member with a different parent.
		/// </summary>
		public override bool CanCreateGroup()
		{
			var retB = true;
			if (Selection.Count <= 0)
			{
				return false;
			}

			GoObject parent = null;

			foreach (var o in Selection)
			{
				if (o != Selection.First)
				{
					if (parent != o.Parent)
					{
						return false;
					}
				}
				parent = o.Parent;
			}
			foreach (var o in Selection)
			{
				GoNode n = o as GoNode;
				if (n == null)
				{
					continue;
				}
				IDesignerNode node = o as IDesignerNode;
				if (node == null)
				{
					continue;
				}
				// For a selected group, its nested designer objects are checked as well as the
				// group, since creating the new group pushes all of them one level deeper.
				GoCollection objL = new GoCollection();
				objL.Add(n);
				if (n is DeviceGroup)
				{
					objL.AddRange(node.GetTypeMatchObjects(n, typeof(IDesignerObject)));
				}
				foreach (var o1 in objL)
				{
					GoNode n1 = o1 as GoNode;
					if (n1 == null)
					{
						continue;
					}
					IDesignerObject dobj = o1 as IDesignerObject;
					if (dobj == null)
					{
						continue;
					}
					// Only objects marked as top objects are subject to the depth limit.
					if (!dobj.IsTopObject)
					{
						continue;
					}
					// Depth is the number of non-empty '/'-separated segments. For example,
					// "g1/g2/g3" gives 3, which refuses a group but still allows a node; a node is
					// refused at 4.
					string[] pathAry = dobj.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
					if (n1 is DeviceGroup)
					{
						if (3 <= pathAry.Count())
						{
							return false;
						}
					}
					else
					{
						if (4 <= pathAry.Count())
						{
							return false;
						}
					}
				}
			}

			return retB;
		}

		public override bool CanUnpackGroup()
		{
			bool retB = false;
			foreach (var obj in Selection)
			{
				if (obj is DeviceGroup)
				{
					retB = true;
					break;
				}
			}
			return retB;
		}

		public override bool CanProtectGroup()
		{
			return false;
		}

		/// <summary>
		/// Asks the connector for each selected device's record and returns true at the first
		/// device whose dev_alerted value parses above zero. A failed query or an empty reply
		/// leaves the result unchanged for that device.
		/// </summary>
		public bool CanAlertInformation()
		{
			bool retB = false;
			foreach (var obj in this.Selection)
			{
				DeviceNode node = obj as DeviceNode;
				if (node == null)
				{
					continue;
				}
				List<Dictionary<string, object>> valL = new List<Dictionary<string, object>>();
				var val = new Dictionary<string, object>();
				val.Add("dev_uniq_id", node.DeviceUID);
				valL.Add(val);
				if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref valL))
				{
					if (0 < valL.Count)
					{
						retB = (0 < UInt32.Parse(valL[0]["dev_alerted"].ToString())) ? true : false;
						if (retB)
						{
							break;
						}
					}
				}
			}
			return retB;
		}

		public bool CanCloseAllEditorWindows()
		{
			return true;
		}
		#region --------------------------------
		/// <summary>
		/// Counts GoNode ancestors above each object, starting at its parent and stopping at the
		/// first ancestor that is not a GoNode.
		/// </summary>
		public bool CanPackGroup(GoCollection selection)
		{
			var retB = true;

			foreach (var o in selection)
			{
				if (o is DeviceGroup)
				{
					GoNode n = (o as DeviceGroup).Parent as GoNode;
					UInt32 cnt = 0;
					while (n != null)
					{
						n = n.Parent as GoNode;
						cnt++;
					}
					// A group with two or more GoNode ancestors, for example a group inside a
					// group inside a group, blocks packing of the whole selection.
					if (2 <= cnt)
					{
						retB = false;
						break;
					}
					continue;
				}
				// DeviceNode is tested before the general DesignerNode case, although both use the
				// same limit of four ancestors.
				if (o is DeviceNode)
				{
					GoNode n = (o as DeviceNode).Parent as GoNode;
					UInt32 cnt = 0;
					while (n != null)
					{
						n = n.Parent as GoNode;
						cnt++;
					}
					if (4 <= cnt)
					{
						retB = false;
						break;
					}
					continue;
				}
				if (o is DesignerNode)
				{
					GoNode n = (o as DesignerNode).Parent as GoNode;
					UInt32 cnt = 0;
					while (n != null)
					{
						n = n.Parent as GoNode;
						cnt++;
					}
					if (4 <= cnt)
					{
						retB = false;
						break;
					}
					continue;
				}
			}
			return retB;
		}
		#endregion
		public void OnClickDeviceMute(object sender, EventArgs e)
		{
			// Muting does nothing unless the device-description reader instance exists.
			if (DevDescReaderInstance.instance() == null)
			{
				return;
			}
			var primary = this.Selection.Primary;
			DeviceNode device = primary as DeviceNode;
			if (device == null)
			{
				return;
			}
			// The primary selection decides the new value for every selected device: 0 if the
			// primary is muted, otherwise 1, so a mixed selection ends up uniform.
			var newMute = (device.DeviceMute == true) ? 0 : 1;
			foreach (var o in this.Selection)
			{
				DeviceNode node = o as DeviceNode;
				if (node == null)
				{
					continue;
				}
				// Devices that report they cannot be muted are skipped without a request.
				if (!node.CanDeviceMute())
				{
					continue;
				}
				var request_val2 = new Dictionary<string, object>();
				request_val2.Add("deviceGUID", node.DeviceUID);
				request_val2.Add("mute", newMute);
				ConnectorInterface.request("", "set_dev_mute", request_val2, new List<Dictionary<string, object>>());
			}
		}
		public void OnClickPeripherals(object sender, EventArgs e)
		{
			var primary = this.Selection.Primary;
			DeviceNode device = primary as DeviceNode;
			if (device == null)
			{
				return;
			}

			// Peripherals are shown only for the primary selection, and only when it is a
			// DeviceNode.
			m_peripheralViewController.ShowDisplay(device);
		}
		public virtual void OnClickOpenSheet(object sender, EventArgs e)
		{
			// Keyed by DeviceUID, each key mapping to an empty list, and passed in one call so all
			// selected devices open together.
			Dictionary<string, List<Dictionary<string, object>>> d = new Dictionary<string, List<Dictionary<string, object>>>();
			foreach (var o in this.Selection)
			{
				DeviceNode node = o as DeviceNode;
				if (node == null)
				{
					continue;
				}
				d.Add(node.DeviceUID, new List<Dictionary<string, object>>());
			}
			if (0 < d.Count)
			{
				OpenDeviceSheet(d);
			}
		}
		/// <summary>
		/// Each identify request gets a fresh GUID, and the node starts blinking locally right
		/// after the request is sent.
		/// </summary>
		public virtual void OnClickIdentify(object sender, EventArgs e)
		{
			foreach (var o in this.Selection)
			{
				if (o is DeviceNode)
				{
					DeviceNode node = o as DeviceNode;
					if (node == null)
					{
						continue;
					}
					var request_val2 = new Dictionary<string, object>();
					request_val2.Add("deviceGUID", node.DeviceUID);
					ConnectorInterface.request(GuidCreator.NewGuid(), "set_identify", request_val2, new List<Dictionary<string, object>>());
					node.StartIdentifyBlinking();
				}
				else if (o is DCP)
				{
					DCP node = o as DCP;
					if (node == null)
					{
						continue;
					}
					// A DCP is identified through the device it is connected to, together with its
					// own unit id.
					var request_val2 = new Dictionary<string, object>();
					request_val2.Add("deviceGUID", node.GetConnectDevice().DeviceUID);
					request_val2.Add("deviceID", node.UnitID);
					ConnectorInterface.request(GuidCreator.NewGuid(), "set_dcp_identify", request_val2, new List<Dictionary<string, object>>());
					node.StartIdentifyBlinking();
				}
			}
		}

		/// <summary>
		/// For each selected device, the alert popup is requested only when a fresh connector query
		/// shows dev_alerted above zero. The same key dictionary used for the query is passed on to
		/// the popup request.
		/// </summary>
		public virtual void OnClickAlertInformation(object sender, EventArgs e)
		{
			foreach (var o in this.Selection)
			{
				DeviceNode node = o as DeviceNode;
				if (node == null)
				{
					continue;
				}
				List<Dictionary<string, object>> valL = new List<Dictionary<string, object>>();
				var val = new Dictionary<string, object>();
				val.Add("dev_uniq_id", node.DeviceUID);
				valL.Add(val);
				if (ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref valL))
				{
					if (0 < valL.Count)
					{
						var retB = (0 < UInt32.Parse(valL[0]["dev_alerted"].ToString())) ? true : false;
						if (retB)
						{
							ConnectorInterface.set("main_window_show_alert_popup", val, new List<Dictionary<string, object>>());
						}
					}
				}


			}
		}
		public void OnClickOpenMultipleSpeakerEditor(object sender, EventArgs e)
		{
			var list = new List<ExternalSpeakerNode>();
			foreach (var o in this.Selection)
			{
				if (o is ExternalSpeakerNode)
				{
					list.Add(o as ExternalSpeakerNode);

				}
			}
			if (0 < list.Count)
			{
				OpenMultipleSpeakerEditor(list);
			}
		}
		public virtual void OnClickSelectAllDevices(object sender, EventArgs e)
		{
			SelectAllDevices();
		}
		#region Events
		protected override void OnTimedEvent(object source, EventArgs e)
		{
			// A pending post request tagged for the device sheet opens that sheet through the view
			// manager, using the request's Info as the sheet list, before the base timer handling
			// runs.
			if (PostRequestInfo != null
				&& PostRequestInfo.Tag == POST_REQ_TAG_SHOW_DEVICE_SHEET
				&& ViewManager != null)
			{
				ViewManager.OpenDeviceSheet(PostRequestInfo.Info as List<Dictionary<string, object>>);
			}
			base.OnTimedEvent(source, e);
		}

		#endregion
		#region accessibility API
		/// <summary>
		/// Returns false for a missing or empty value list or a missing select_all_type. Otherwise
		/// returns true, including when handling passes to the base SelectAll, whose result is not
		/// used.
		/// </summary>
		public override bool SelectAll(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			bool result = true;
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }

			var val = vals[0];
			if (!val.ContainsKey("select_all_type"))
			{
				return false;
			}
			if (val["select_all_type"].ToString() == "Devices")
			{
				SelectAllDevices();
			}
			else
			{
				base.SelectAll(key, vals);
			}
			return result;
		}
		/// <summary>
		/// Builds the selection from the select-all candidates, keeping only DeviceNode and
		/// ExternalSpeakerNode objects.
		/// </summary>
		public virtual void SelectAllDevices()
		{
			GoCollection selectObjs = new GoCollection();
			foreach (var o in GetSelectAllObjects())
			{
				if (o is DeviceNode
					|| o is ExternalSpeakerNode)
				{
					selectObjs.Add(o);
				}
			}
			SelectObject(selectObjs, false);

		}
		#endregion

		#region m_peripheralViewController----force mouse cursor shape to turn back to default when LostFocus
		protected override void OnMouseDown(MouseEventArgs evt)
		{
			// Any peripheral display is hidden before the base view processes the click.
			m_peripheralViewController.HideDisplay();
			base.OnMouseDown(evt);
		}
		protected override void OnLostFocus(EventArgs evt)
		{
			base.OnLostFocus(evt);
			// Losing focus drops out of the stamp tool back to the default tool, so a stamp is not
			// still active when focus returns.
			if (Tool is ProjectStampTool)
			{
				Tool = DefaultTool;
			}
			m_peripheralViewController.HideDisplay();
		}
		#endregion

        #region DoObjectDrag/DoObjectDrop
        protected override void DoObjectDrag(DragEventArgs evt)
        {
            if (evt == null)
            {
                return;
            }
            if (evt.Data == null)
            {
                return;
            }

            // The drag payload is a string that the converter turns into a pattern, an info list
            // and an in-drag flag. A parse failure or a cleared flag returns without touching the
            // drag effect.
            var dataobj = evt.Data.GetData(DataFormats.StringFormat) as string;
            int dragPattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool isInDrag = true;

            if (!PVCDragStringConverter.fromDragString(ref dragPattern, ref infoList, ref isInDrag, dataobj))
            {
                return;
            }
            if (!isInDrag)
            {
                return;
            }
            // Acceptance adds Copy to the existing effect flags, while refusal clears every
            // effect.
            if (ExecDrag(dragPattern, infoList, new Point(evt.X, evt.Y)))
            {
                evt.Effect |= DragDropEffects.Copy;
            }
            else
            {
                evt.Effect = DragDropEffects.None;
            }
        }

        protected override void DoObjectDropEvent(DragInfo dragInfo)
        {
            if (dragInfo == null)
            {
                return;
            }
            if (dragInfo.Data == null)
            {
                return;
            }
            // The drop payload is read through ToString and decoded the same way as during the
            // drag, then run at the recorded cursor point.
            var data = dragInfo.Data.ToString();
            int dragPattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool isInDrop = true;

            if (!PVCDragStringConverter.fromDragString(ref dragPattern, ref infoList, ref isInDrop, data))
            {
                return;
            }
            if (!isInDrop)
            {
                return;
            }
            ExecDrop(dragPattern, infoList, dragInfo.CursorPoint);
        }
        #region ExecDrag
        /// <summary>
        /// Maps the drag pattern to its check; an unknown pattern refuses the drag.
        /// </summary>
        private bool ExecDrag(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            bool retB = true;
            if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_OBJECTS)
            {
                retB = ExecDragAddObjects(infoList, cursorPoint);
            }
            else if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_YDIF_DEVICES)
            {
                retB = ExecDragAddYDIFDevices(infoList, cursorPoint);
            }
            else if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_NETWORK_DEVICES)
            {
                retB = ExecDragAddNetworkDevices(infoList, cursorPoint);

            }
            else
            {
                retB = false;
            }
            return retB;
        }
        private bool ExecDragAddObjects(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            if (infoList.Count == 0)
            {
                return false;
            }
            // Only the first entry's object_db_key is checked, even when several objects are
            // dragged.
            Dictionary<string, object> firstInfo = infoList.First();
            if (firstInfo == null)
            {
                return false;
            }
            var retB = true;
            var dp = ConvertViewToDoc(PointToClient(cursorPoint));
            IDesignerObject pickDObj = PickObjectDesignerObject(dp, false) as IDesignerObject;
            if (pickDObj != null)
            {
                var objSubKey = firstInfo["object_db_key"].ToString();
                string[] pathAry = pickDObj.DirectoryPath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                // A DeviceGroup may not be dropped onto an object whose directory path already has
                // three or more segments, the same limit that CanCreateGroup applies to groups.
                if (3 <= pathAry.Count()
                    && objSubKey == DeviceGroup.DatabaseKey)
                {
                    retB = false;
                }
            }
            return retB;
        }
        /// <summary>
        /// Dragged YDIF devices are accepted at any position.
        /// </summary>
        private bool ExecDragAddYDIFDevices(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            return true;
        }
        private bool ExecDragAddNetworkDevices(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            if (infoList.Count == 0)
            {
                return false;
            }
            var dp = ConvertViewToDoc(PointToClient(cursorPoint));

            var doc = Document as DesignerDocument;
            if (doc == null)
			{
                return false;
            }

            List<DeviceNode> pickDeviceL = new List<DeviceNode>();

            // Collects every DeviceNode in the document whose bounds contain the cursor point, at
            // any nesting depth.
            foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
            {
                DeviceNode dev = obj as DeviceNode;
                if (dev == null)
                {
                    continue;
                }
                if (dev.Bounds.Contains(dp))
                {
                    pickDeviceL.Add(dev);
                }
            }

            var retB = true;

            // Over empty space any number of network devices is accepted. Over a device, only one
            // dragged entry is allowed, and the last matching device in enumeration order is the
            // target.
            if (pickDeviceL.Count != 0)
            {
                if (1 < infoList.Count)
                {
                    return false;
                }
                DeviceNode pickDevice = pickDeviceL.Last();
                if (pickDevice == null)
                {
                    return false;
                }
                // Only a device in the "lost" status can take a dragged network device.
                if (pickDevice.Status != "lost")
                {
                    return false;
                }

                Dictionary<string, object> info = infoList.First();
                if (info == null)
                {
                    return false;
                }
                // The entry must carry an id, a unit id and a model, and the model must equal the
                // target device's model name.
                if (!info.ContainsKey("dev_uniq_id")
                    || !info.ContainsKey("dev_unit_id")
                    || !info.ContainsKey("dev_model"))
                {
                    return false;
                }
                string modelStr = info["dev_model"].ToString();

                if (modelStr != pickDevice.ModelName)
				{
                    return false;
                }
            }
            return retB;
        }
        #endregion
        #region ExecDrop
        /// <summary>
        /// Maps the drop pattern to its action; an unknown pattern gives false. The result is not
        /// used by DoObjectDropEvent.
        /// </summary>
        private bool ExecDrop(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            bool retB = true;
            if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_OBJECTS)
            {
                retB = ExecDropAddObjects(infoList, cursorPoint);
            }
            else if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_YDIF_DEVICES)
            {
                retB = ExecDropAddYDIFDevices(cursorPoint);
            }
            else if (dragPattern == (int)PVCDragStringConverter.DRAG_PATTERN.DRAG_PATTERN_ADD_NETWORK_DEVICES)
            {
                retB = ExecDropAddNetworkDevices(infoList, cursorPoint);
            }
            else
            {
                retB = false;
            }
            return retB;
        }
        private bool ExecDropAddObjects(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            if (infoList.Count == 0)
            {
                return false;
            }

            var dp = ConvertViewToDoc(PointToClient(cursorPoint));

            DeviceGroup pickDeviceGroup = PickObjectDeviceGroup(dp, false) as DeviceGroup;
            if (pickDeviceGroup != null)
            {
                // A collapsed group under the cursor is ignored, so the new objects are placed as
                // if no group were there.
                if (pickDeviceGroup.Collapsible && !pickDeviceGroup.IsExpanded)
                {
                    pickDeviceGroup = null;
                }
            }

            var retB = true;
            List<Dictionary<string, object>> addObjInfoL = new List<Dictionary<string, object>>();
            List<string> objSubKeys = new List<string>();
            foreach (var tmpInfo in infoList)
            {
                // A null entry stops the whole drop before anything is requested.
                Dictionary<string, object> info = tmpInfo as Dictionary<string, object>;
                if (info == null)
                {
                    return false;
                }
                objSubKeys.Add(info["object_db_key"].ToString());
            }

            // GetAddObjectInfo turns the database keys, the drop point and the target group into
            // the add requests; if it fails, nothing is sent.
            if (!GetAddObjectInfo(objSubKeys, dp, pickDeviceGroup, ref addObjInfoL))
            {
                return false;
            }

            if (0 < addObjInfoL.Count)
            {
                // The sequencer request carries the sheet id and this view, under a fresh GUID.
                Dictionary<string, object> objKey = new Dictionary<string, object>();
                objKey.Add("sheet_uniq_id", UniqueID);
                objKey.Add("view", this);
                retB = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", objKey, addObjInfoL, this);
            }
            return retB;
        }

        private bool ExecDropAddYDIFDevices(Point cursorPoint)
        {

            var dp = ConvertViewToDoc(PointToClient(cursorPoint));

            // Collapsed groups are ignored here too before the YDIF configuration is built for the
            // drop point.
            DeviceGroup pickDeviceGroup = PickObjectDeviceGroup(dp, false) as DeviceGroup;
            if (pickDeviceGroup != null)
            {
                if (pickDeviceGroup.Collapsible && !pickDeviceGroup.IsExpanded)
                {
                    pickDeviceGroup = null;
                }
            }

            var retB = true;
            List<Dictionary<string, object>> ydifConfL = new List<Dictionary<string, object>>();

            if (!GetAddYDIFConfigInfo(dp, pickDeviceGroup, ref ydifConfL))
            {
                return false;
            }

            // When the configuration list is empty, the method returns true without making a
            // request.
            if (0 < ydifConfL.Count)
            {
                Dictionary<string, object> objKey = new Dictionary<string, object>();
                objKey.Add("sheet_uniq_id", UniqueID);
                objKey.Add("view", this);
                retB = SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_ydif_devices_add", objKey, ydifConfL, this);
            }
            return retB;
        }

		#endregion
		#endregion
		#endregion
	}

}
