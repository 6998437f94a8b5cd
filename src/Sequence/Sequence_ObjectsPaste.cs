/*
 * Pastes the objects held in the global copy data onto the sheet in Key["view"] as a step-by-step
 * sequence driven by Cycle. CanExecSequence checks limits for the kind of sheet and fills
 * m_pasteVals, giving user-defined groups new UIDs on project sheets. SeqStart then makes labels
 * unique, builds one request entry per object and sends "asc_cmd:paste_object". Once a reply
 * arrives, links inside the copied objects are sent as "add_cpt_connect", with source component
 * addresses mapped to their new ones. Reaching SEQ_STATE_INIT reports success; a false step, a
 * failure reply or a timeout reports failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Common;
using Designer.Diagram;

namespace Designer.Sequence
{
	/// <summary>
	/// Keeps the per-paste state (values to send, copied objects, address map) in fields, so one
	/// instance serves one paste and is filled by CanExecSequence before Cycle runs the steps.
	/// </summary>
	class Sequence_ObjectsPaste : Sequence
	{
		/// <summary>
		/// SEQ_STATE_INIT is used as the finished state, not the start. NextState reports progress
		/// as 20 times the enum value: WAIT_PASTE_OBJECTS gives 40, ADD_COMPONENT_CONNECTS gives 60
		/// and WAIT_ADD_COMPONENT_CONNECTS gives 80; success is reported as 100 by Cycle.
		/// </summary>
		public enum SEQ_STATE
		{
			SEQ_STATE_INIT = 0,
			SEQ_STATE_START,
			SEQ_STATE_WAIT_PASTE_OBJECTS,
			SEQ_STATE_ADD_COMPONENT_CONNECTS,
			SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS,
			SEQ_STATE_NUM
		};

		public SEQ_STATE SeqState { get { return m_seqState; } }

		/// <summary>
		/// Begins at SEQ_STATE_START, so the first Cycle in the run state builds and sends the
		/// paste request.
		/// </summary>
		private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;
		/// <summary>
		/// Sent back as the result; SeqPasteObjects swaps in the keys and values actually sent, and
		/// the reply handlers add CAD data and connection results to it.
		/// </summary>
		private SequenceCommandInfo m_replyCmdInfo = null;

		/// <summary>
		/// Filled only by the CanExecSequenceFor... methods; SeqStart reads and edits these
		/// entries.
		/// </summary>
		private List<Dictionary<string, object>> m_pasteVals = new List<Dictionary<string, object>>();
		/// <summary>
		/// Set only on device free config sheets; on project sheets it stays empty, so
		/// SeqAddComponentConnects finds no links and finishes at once.
		/// </summary>
		private GoCollection m_copyObjs = new GoCollection();
		/// <summary>
		/// Maps each pasted component's source address to the address it gets on this sheet, filled
		/// by GetPasteValForComponent and read by GetPasteValForLink; a repeated source address
		/// makes Add throw.
		/// </summary>
		private Dictionary<string, string> m_cptOldAddrToNewAddrs = new Dictionary<string, string>();


		public Sequence_ObjectsPaste(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
			: base(cmdInfo, seq, waitCursor)
		{
			// Copied before any step runs, so the failure result sent by Timeout or a failed step
			// still carries the original command's key and values.
			m_replyCmdInfo = cmdInfo.Copy();
		}

		~Sequence_ObjectsPaste()
		{
		}

		/// <summary>
		/// Chooses the check by the view's runtime type; a view that is neither a ProjectDrawView
		/// nor a DeviceFreeConfigDrawView passes with m_pasteVals left empty.
		/// </summary>
		protected override bool CanExecSequence()
		{
			if(!Key.ContainsKey("view")) return false;

			var view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			bool res = true;
			if(view is ProjectDrawView) {
				res = CanExecSequenceForProjectSheet(view as ProjectDrawView);
			}
			else if(view is DeviceFreeConfigDrawView) {
				res = CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);
			}

			return res;
		}

		/// <summary>
		/// Returns false with no message when the copy data is not compatible; the device-limit
		/// check and the UID rebuild below run only after that passes.
		/// </summary>
		virtual protected bool CanExecSequenceForProjectSheet(ProjectDrawView view)
		{
			if(view == null) return false;

			CopyTemporaryData copyData = GlobalTemporaryInstance.instance().CopyData;

			if(!copyData.IsCopyCompatible) return false;

			List<Dictionary<string, object>> copyValList;
			// The copy data builds its object list from the view only when the list is empty.
			if(0 >= copyData.Objects.Count) copyData.UpdateObjects(view);
			var copyObjs = copyData.Objects;
			copyValList = copyData.CopyInfoList;

			// ポートを変更せずにデバイスだけを複数貼り付ける場合、ポート数上限エラーのメッセージだと分かりづらいため、
			// 追加可能デバイス数上限のメッセージを表示する
			int copyVirtualDeviceNum = 0;
			// For example three virtual_device entries ask ObjectNumCounter whether three more
			// devices fit, and a no shows the limit message with DNVAL.DEVICE_ADD_NUM_MAX.
			foreach(var copyVal in copyValList) {
				if(copyVal.ContainsKey("object_type") && copyVal["object_type"].ToString() == "virtual_device") {
					++copyVirtualDeviceNum;
				}
			}
			if(0 < copyVirtualDeviceNum) {
				bool canAdd = ObjectNumCounter.IsAddDevice(copyVirtualDeviceNum);
				if(!canAdd) {
					string mes = localizer.GetMessage(localizer.TR_KEY_ADD_DEVICE_LIMIT_NUM, new List<string>() { DNVAL.DEVICE_ADD_NUM_MAX.ToString() });
					ShowMessageBox("error", mes);
					return false;
				}
			}

			// コピーによって複数枚貼り付け場合、デバイス以外のオブジェクト(主にユーザ定義グループ)のUIDが
			// 同じになってしまい正常に貼り付けができないため、オブジェクトのUIDを作り直す

			// UIDを作り直す必要があるコピーデータのキー
			//   ユーザ定義グループ         : フォルダ
			// (ユーザ定義グループ以外のオブジェクト)

			Dictionary<string, string> oldNewUDGroupUIDs = new Dictionary<string, string>();

			// UIDを作り直す
			foreach(var copyVal in copyValList) {
				// Each group gets one fresh GUID; a second entry with the same udgroup_uniq_id
				// would make Add throw ArgumentException.
				if(copyVal.ContainsKey("object_type") && copyVal["object_type"].ToString() == "user_defined_group") {
					string oldUID = copyVal["udgroup_uniq_id"].ToString();
					string newUID = GuidCreator.NewGuid();
					oldNewUDGroupUIDs.Add(oldUID, newUID);

					// An entry that already holds udgroup_new_uniq_id, as one edited here before
					// would, maps that value to the same new GUID too, so a directory path naming
					// either old ID is rewritten.
					if(copyVal.ContainsKey("udgroup_new_uniq_id")) {
						oldNewUDGroupUIDs.Add(copyVal["udgroup_new_uniq_id"].ToString(), newUID);
						copyVal["udgroup_new_uniq_id"] = newUID;
					}
					else {
						copyVal.Add("udgroup_new_uniq_id", newUID);
					}
				}
			}

			// Runs after every group has its new UID, so an entry listed before its group still
			// gets its path rewritten; for example, with group A mapped to X, "root/A/B" becomes
			// "root/X/B".
			foreach(var copyVal in copyValList) {
				// ディレクトリパスにオブジェクトのUIDが含まれていればそれも作り直す
				if(copyVal.ContainsKey("object_dir_path")) {
					string dirPath = copyVal["object_dir_path"].ToString();
					foreach(KeyValuePair<string, string> pair in oldNewUDGroupUIDs) {
						if(dirPath.Contains(pair.Key)) {
							dirPath = dirPath.Replace(pair.Key, pair.Value);
						}
					}
					copyVal["object_dir_path"] = dirPath;
				}

				// Every entry is queued, including ones without a directory path.
				m_pasteVals.Add(copyVal);
			}

			return true;
		}

		/// <summary>
		/// Runs four checks in order (copy compatibility, the view's own paste check, Control-layer
		/// AudioComponent duplicates, component count), and the first failure stops the paste,
		/// showing a message only where the check has one.
		/// </summary>
		virtual protected bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
		{
			if(view == null) return false;

			CopyTemporaryData copyData = GlobalTemporaryInstance.instance().CopyData;

			if(!copyData.IsCopyCompatible) return false;

			List<Dictionary<string, object>> copyValList;
			if(0 >= copyData.Objects.Count) copyData.UpdateObjects(view);
			// Kept in a field because SeqAddComponentConnects later reads the links from these
			// same objects.
			m_copyObjs = copyData.Objects;
			copyValList = copyData.CopyInfoList;

			string errMessage = "";
			if(!view.CanPasteComponent(m_copyObjs, ref errMessage)) {
				// An empty error text means the view refused without a message, so nothing is
				// shown.
				if(errMessage != "") {
					ShowMessageBox("error", errMessage);
				}
				return false;
			}

			if(!CheckNonDuplicateComponent(view, m_copyObjs)) {
				return false;
			}

			if ( !CheckAddComponentCount(view, copyValList)) {
				return false;
			}

			foreach(var copyVal in copyValList) {
				m_pasteVals.Add(copyVal);
			}

			return true;
		}

		/// <summary>
		/// コントロールレイヤーにおける、AudioComponentの重複チェック
		/// </summary>
		/// <param name="view">貼り付け先</param>
		/// <param name="objs">貼り付けるオブジェクト群</param>
		/// <returns></returns>
		protected bool CheckNonDuplicateComponent(DeviceFreeConfigDrawView view, GoCollection objs)
		{
			// Any pasted node whose database type is AudioComponent and whose display mode is
			// "control" makes the check fail with a warning; on other layers it always passes.
			if ( null == view) { return false; }

			var doc = view.Document as DeviceFreeConfigDocument;
			if ( null == doc) { return false; }

			if ( "Control" == doc.SheetLayer) {
				bool isAudioComponentExist = false;
				foreach ( var go in objs) {
					if ( go is ProcessorComponentNode) {
						var pcNode = go as ProcessorComponentNode;
						if ( null == pcNode) { continue; }

						// DB情報取得
						var dbPC = pcNode.DatabaseInfo as Database.DBProcessorComponent;
						if ( dbPC != null &&
							"AudioComponent" == dbPC.Type &&
							"control" == pcNode.ObjectDispMode) {
							isAudioComponentExist = true;
							break;
						}
					}
					else if ( go is ComponentBlock) {
						ComponentBlock blockObj = go as ComponentBlock;
						if (blockObj != null) {
							foreach (GoObject goo in blockObj) {
								ProcessorComponentNode pcNode = goo as ProcessorComponentNode;
								if (pcNode != null) {
									var dbPC = pcNode.DatabaseInfo as Database.DBProcessorComponent;
									if (dbPC != null &&
										"AudioComponent" == dbPC.Type &&
										"control" == pcNode.ObjectDispMode) {
										isAudioComponentExist = true;
										break;
									}
								}
							}
						}
					}
				}

				if ( isAudioComponentExist) {
					// AudioComponentを含む場合は重複チェックエラー
					string mes = localizer.GetMessage(localizer.TR_KEY_CONTROL_LAYER_ON_AUDIO_COMPONENT_DUPLICATE, null);
					ShowMessageBox("warning", mes);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// DEVICEとExTransコンポーネントの貼り付け可能数チェック
		/// </summary>
		/// <param name="view"></param>
		/// <param name="vals">貼り付けるオブジェクトの情報</param>
		/// <returns></returns>
		protected bool CheckAddComponentCount(DeviceFreeConfigDrawView view, List<Dictionary<string, object>> vals)
		{
			// Joins the database key and type name of each component entry into "key/type", e.g.
			// key K and name T give "K/T", skipping entries where either is empty.
			if (null == view) { return false; }
			bool checkResult = true;
			var addComponentIDs = new List<string>();
			foreach (var val in vals) {
				if (val.ContainsKey("object_type") &&
					val.ContainsKey("object_db_key") &&
					val.ContainsKey("object_type_name") &&
					val["object_type"].ToString() ==  "component" ){
					var dbKey = val["object_db_key"].ToString();
					var objTypeName = val["object_type_name"].ToString();
					if ( string.Empty != dbKey && string.Empty != objTypeName) {
						addComponentIDs.Add(dbKey + "/" + objTypeName);
					}
				}
			}

			// With no component entries the view is not asked and the check passes.
			if ( 0 < addComponentIDs.Count) {
				checkResult =  view.CanAddComponents(addComponentIDs, true);
				return checkResult;
			}
			return checkResult;
		}

		/// <summary>
		/// ExecSequence returns true while a step is still waiting, so success is sent only once
		/// the state has reached SEQ_STATE_INIT, and that can happen in the same cycle as the last
		/// step.
		/// </summary>
		protected override void Cycle()
		{
			if(ExecState == EXEC_STATE.EXEC_STATE_RUN) {
				if(ExecSequence()) {
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 100);
                    }
				}
				else {
					SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
				}
			}
			base.Cycle();
		}

		/// <summary>
		/// Reports failure with 0 percent, using the reply info as it stands at that moment.
		/// </summary>
		protected override void Timeout()
		{
			SendResult(SEQ_RESULT_FLAG_FAILED, m_replyCmdInfo.Key, m_replyCmdInfo.Vals, 0);
		}

		/// <summary>
		/// Runs only the handler of the current state; an unlisted state such as SEQ_STATE_INIT
		/// returns false, which Cycle reports as failure if it is ever run again.
		/// </summary>
		private bool ExecSequence()
		{
			bool res = true;

			switch(m_seqState) {
				case SEQ_STATE.SEQ_STATE_START:
					res = SeqStart();
					break;
				case SEQ_STATE.SEQ_STATE_WAIT_PASTE_OBJECTS:
					res = SeqWaitPasteObjects();
					break;
				case SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS:
					res = SeqAddComponentConnects();
					break;
				case SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS:
					res = SeqWaitAddComponentConnects();
					break;
				default:
					res = false;
					break;
			}

			return res;
		}

		/// <summary>
		/// Labels are fixed before the entries are built, because the builders copy the label
		/// values from m_pasteVals.
		/// </summary>
		private bool SeqStart()
		{
			bool ret = true;

			ret = SeqChangeObjectLabel();
			if(ret) {
				ret = SeqPasteObjects();
			}
			return ret;
		}

		/// <summary>
		/// Always returns true; it rewrites the labels in m_pasteVals in place.
		/// </summary>
		private bool SeqChangeObjectLabel()
		{
			bool ret = true;

			// Existing labels are read from the view that sent the command, one list each for
			// groups, external speakers and Dante devices.
			List<string> deviceGroupLabels = LabelMaker.DeviceGroupLabels(SeqCmd.Sender as GoView);
			List<string> externalSpeakerLabels = LabelMaker.ExternalSpeakerLabels(SeqCmd.Sender as GoView);
			List<string> danteDeviceLabels = LabelMaker.DanteDeviceLabels(SeqCmd.Sender as GoView);
			foreach(var val in m_pasteVals) {
				if(val.ContainsKey("object_type")) {
					string objType = val["object_type"].ToString();
					if(objType == "user_defined_group") {
						if(val.ContainsKey("udgroup_uniq_id") && val.ContainsKey("udgroup_label")) {
							var udGroupUID = val["udgroup_uniq_id"].ToString();
							var udGroupLabel = val["udgroup_label"].ToString();

							// The chosen label is added to the list, so a second pasted group with
							// the same label is checked against the first one's new name as well
							// as the sheet's labels.
							udGroupLabel = LabelMaker.GetNameNoDup(udGroupLabel, deviceGroupLabels, LabelMaker.Delimiter.Parentheses, 2);
							val["udgroup_label"] = udGroupLabel;
							deviceGroupLabels.Add(udGroupLabel);
						}
					}
					else if(objType == "external_device") {
						if(val.ContainsKey("extdev_uniq_id") || val.ContainsKey("extdev_type") || val.ContainsKey("extdev_label")) {
							var extdevUID = val["extdev_uniq_id"].ToString();
							var extdevLabel = val["extdev_label"].ToString();
							var extdevType = val["extdev_type"].ToString();
							// External devices of other types keep their labels; Dante names use
							// the hyphen delimiter while groups and speakers use parentheses.
							if(extdevType == "Speaker") {
								extdevLabel = LabelMaker.GetNameNoDup(extdevLabel, externalSpeakerLabels, LabelMaker.Delimiter.Parentheses, 2);
								val["extdev_label"] = extdevLabel;
								externalSpeakerLabels.Add(extdevLabel);
							}
							else if(extdevType == "Dante") {
								extdevLabel = LabelMaker.GetNameNoDup(extdevLabel, danteDeviceLabels, LabelMaker.Delimiter.Hyphen, 2);
								val["extdev_label"] = extdevLabel;
								danteDeviceLabels.Add(extdevLabel);
							}
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Builds the whole request before sending anything; if any entry builder fails, the method
		/// returns false and no request is made.
		/// </summary>
		private bool SeqPasteObjects()
		{
			bool res = true;

			if(!Key.ContainsKey("view")) return false;

			DesignerDrawView view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			var copyKeys = new Dictionary<string, object>();
			var pasteVals = new List<Dictionary<string, object>>();

			// ユニットID
			var modelAddNums = new Dictionary<string, int>();	// ユニットID追加予定数
			// The first pass counts devices per model, e.g. two of model M and one of N give {M:
			// 2, N: 1}; GetPasteValForDevice uses the count to ask for that many free unit IDs at
			// once.
			if(0 < m_pasteVals.Count) {
				foreach(var val in m_pasteVals) {
					if(!val.ContainsKey("object_type") || val["object_type"].ToString() != "virtual_device" ||
						!val.ContainsKey("dev_model")) continue;

					string model = val["dev_model"].ToString();
					if(modelAddNums.ContainsKey(model)) {
						int addNums = modelAddNums[model];
						modelAddNums[model] = ++addNums;
					}
					else {
						modelAddNums.Add(model, 1);
					}
				}
			}

			if(0 < m_pasteVals.Count) {
				// Shared by all device entries of this paste: unit IDs already given out per
				// model, and the cache of free IDs still left per model.
				var addModelUnitIDs = new Dictionary<string, List<int>>();
				var modelUnitIDs = new Dictionary<string, List<int>>();

				foreach(var val in m_pasteVals) {
					if(!val.ContainsKey("object_type")) continue;
					string objType = val["object_type"].ToString();

					if(objType == "virtual_device") {
						res = GetPasteValForDevice(ref pasteVals, ref addModelUnitIDs, ref modelUnitIDs, modelAddNums, val);
					}
					else if(objType == "external_device") {
						// An external device with no type, or a type other than Speaker or Dante,
						// adds no entry and does not fail the paste; unknown object types are
						// skipped too.
						if(val.ContainsKey("extdev_type")) {
							string extdevType = val["extdev_type"].ToString();
							if(extdevType == "Speaker") {
								res = GetPasteValForExternalSpeaker(ref pasteVals, val);
							}
							else if(extdevType == "Dante") {
								res = GetPasteValForDanteDevice(ref pasteVals, val);
							}
						}
					}
					else if(objType == "user_defined_group") {
						res = GetPasteValForUserDefinedGroup(ref pasteVals, val);
					}
					else if(objType == "component") {
						res = GetPasteValForComponent(ref pasteVals, val);
					}
					if(!res) return false;
				}
			}

			// The target sheet goes in the request key, and every entry also carries it as
			// sheet_uniq_id.
			copyKeys.Add("sheet_uniq_id", view.UniqueID);
			res = Connector.ConnectorInterface.request(RequestID, "asc_cmd:paste_object"
												, copyKeys, pasteVals);
			// After a sent request, the reply carries the key and entries that were sent rather
			// than the original command's.
			if(res) {
				m_replyCmdInfo.Key.Clear();
				m_replyCmdInfo.Key = copyKeys;
				m_replyCmdInfo.Vals.Clear();
				m_replyCmdInfo.Vals = pasteVals;
			}


			if(res) {
				res = NextState(SEQ_STATE.SEQ_STATE_WAIT_PASTE_OBJECTS);
			}

			return res;
		}

		/// <summary>
		/// Returning true with nothing received keeps the state, so later cycles poll again;
		/// replies for other requests or commands are ignored.
		/// </summary>
		private bool SeqWaitPasteObjects()
		{
			bool ret = true;

			var infoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref infoList);
			if(infoList.Count == 0) return true;

			foreach(SequenceCommandInfo info in infoList) {
				if(info.RequestID != RequestID) continue;
				if(info.Cmd == "asc_cmd:paste_object") {
					// A result of 1u matches no branch here, so the state stays and waiting goes
					// on.
					if(info.Result != 1u) { // 未着となるため
						// For this code, a message is shown only when the first returned entry is
						// a virtual device; either way the paste fails.
						if(info.Result == 0x80000006u) {
							string mes = string.Empty;
							if(0 < info.Vals.Count) {
								var val = info.Vals.First();
								if(val.ContainsKey("object_type") && val["object_type"].ToString() == "virtual_device") {
									// デバイスで構成チェックに失敗した場合
									mes = localizer.GetMessage(localizer.TR_KEY_DEVICE_PASTE_NOT_COMPATIBLE, null);
								}
							}

							if(mes != string.Empty) {
								ShowMessageBox("error", mes);
							}

							ret = false;
						}
						else if(info.Result == 0x80000000u) {
							ret = false;
						}
						else if(info.Key.ContainsKey("object_cad_data")) {
							m_replyCmdInfo.Key.Add("object_cad_data", info.Key["object_cad_data"].ToString());
						}
						else {
							ret = false;
						}
						if(ret) {
							ret = NextState(SEQ_STATE.SEQ_STATE_ADD_COMPONENT_CONNECTS);
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Collects links from the copied objects, both top-level links and links found inside
		/// component blocks; a link that cannot be resolved adds nothing and is ignored.
		/// </summary>
		private bool SeqAddComponentConnects()
		{
			bool ret = true;

			var links = new List<Dictionary<string, object>>();
			foreach(var obj in m_copyObjs) {
				if ( obj is Link) {
					GetPasteValForLink(ref links, obj as Link);
				}
				else if ( obj is ComponentBlock) {
					var block = obj as ComponentBlock;
					foreach ( var ll in block.GetTypeMatchObjects(block, typeof(Link))) {
						var link = ll as Link;
						if ( null == link) {
							continue;
						}
						GetPasteValForLink(ref links, link);
					}
				}
			}

			// The view is needed only when there are links to send, so on project sheets, where no
			// links are collected, this cast is never reached.
			if(0 < links.Count) {
				var view = Key["view"] as DeviceFreeConfigDrawView;
				if ( null == view) { return false; }
				var key = new Dictionary<string, object>();
				key.Add("deviceGUID", view.DeviceUID);
				ret = Connector.ConnectorInterface.request(RequestID, "add_cpt_connect", key, links);
				if (ret) {
					ret = NextState(SEQ_STATE.SEQ_STATE_WAIT_ADD_COMPONENT_CONNECTS);
				}
			}
			else {
                // With no links there is nothing to connect, and the paste finishes here; Cycle
                // then reports success in the same cycle.
                ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
			}
			return ret;
        }

		/// <summary>
		/// Follows the same polling rule as SeqWaitPasteObjects: nothing received, or only a result
		/// of 1u, keeps waiting.
		/// </summary>
		private bool SeqWaitAddComponentConnects()
		{
			bool ret = true;

			var infoList = new List<SequenceCommandInfo>();
			PopReceiveInfoList(ref infoList);
			if (infoList.Count == 0) return true;

			foreach (SequenceCommandInfo info in infoList) {
				if (info.RequestID != RequestID) continue;
				if (info.Cmd == "add_cpt_connect") {
					// Only 0x80000000u fails here; any other result adds the returned connection
					// entries to the result values and ends the sequence.
					if (info.Result != 1u) {
						if (info.Result == 0x80000000u) {
							ret = false;
						}
						if (ret) {
							foreach(var val in info.Vals) {
								m_replyCmdInfo.Vals.Add(val);
							}
						}
						if (ret) {
							ret = NextState(SEQ_STATE.SEQ_STATE_INIT);
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Changes state and calls NextStep before sending progress, so the progress report already
		/// belongs to the new step; reaching INIT sends none.
		/// </summary>
		private bool NextState(SEQ_STATE seqState)
		{
			bool ret = true;

			m_seqState = seqState;
			NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                float p = 20f * (int)seqState;
                int percent = (int)p;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, percent);
            }

			return ret;
		}

		/// <summary>
		/// Gives one device entry a new GUID and a free unit ID of its model, keeping the old unit
		/// ID as dev_unit_id; it fails if a key is missing or the model was not counted in the
		/// first pass.
		/// </summary>
		private bool GetPasteValForDevice(ref List<Dictionary<string, object>> vals, ref Dictionary<string, List<int>> addModelUnitIDs, ref Dictionary<string, List<int>> modelUnitIDs, Dictionary<string, int> modelAddNums, Dictionary<string, object> val)
		{
			if(!val.ContainsKey("dev_uniq_id") ||
				!val.ContainsKey("dev_unit_id") ||
				!val.ContainsKey("dev_model") ||
				!val.ContainsKey("object_dir_path")) return false;

			DesignerDrawView view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			bool ret = true;

			string devUID = val["dev_uniq_id"].ToString();
			string devModel = val["dev_model"].ToString();

			if(!modelAddNums.ContainsKey(devModel)) return false;
			int addNums = modelAddNums[devModel];

			// 追加予定ユニットID
			List<int> addUnitIDs = new List<int>();
			// The list is stored in the dictionary before use, so IDs added below are seen by
			// later devices of the same model.
			if(addModelUnitIDs.ContainsKey(devModel)) {
				addUnitIDs = addModelUnitIDs[devModel];
			}
			else {
				addModelUnitIDs.Add(devModel, addUnitIDs);
			}

			// 使用可能ユニットID(キャッシュ)
			List<int> toolUnitIDs = new List<int>();
			// Free IDs are searched only for a model's first device, asking for as many as
			// modelAddNums holds; later devices take from the cache.
			if(modelUnitIDs.ContainsKey(devModel)) {
				toolUnitIDs = modelUnitIDs[devModel];
			}
			else {
				int unitIDMin = 0;
				int unitIDMax = 0;
				if(!UnitIDSearcher.GetUnitIDRange(devModel, out unitIDMin, out unitIDMax)) return false;
				if(UnitIDSearcher.GetAvailableUnitIDs(devModel, unitIDMin, addNums, out toolUnitIDs, addUnitIDs) != UnitIDSearcher.SearchResult.SUCCESS) {
					var message = Common.localizer.GetMessage(Common.localizer.TR_KEY_ADD_DEVICE_NOT_EXIST_FREE_UNIT_ID, null);
					ShowMessageBox("warning", message);
					return false;
				}
				// An empty search result is not cached, and the check below then fails this
				// device.
				if(0 < toolUnitIDs.Count) {
					modelUnitIDs.Add(devModel, toolUnitIDs);
				}
			}

			// デバイスに設定するユニットIDの生成
			int devUnitID = 0;
			// Takes the first cached ID, e.g. with [5, 7] for two devices of one model, the first
			// gets 5 and the second 7; a third would find the list empty and fail.
			if(0 < toolUnitIDs.Count) {
				devUnitID = toolUnitIDs.First();
				toolUnitIDs.Remove(devUnitID);
				modelUnitIDs[devModel] = toolUnitIDs;
			}
			else {
				return false;
			}

			addUnitIDs.Add(devUnitID);

			var devVal = new Dictionary<string, object>();
			devVal.Add("object_type", "virtual_device");
			devVal.Add("dev_uniq_id", devUID);
			devVal.Add("dev_unit_id", val["dev_unit_id"]);
			devVal.Add("dev_new_uniq_id", GuidCreator.NewGuid());
			devVal.Add("dev_new_unit_id", devUnitID);
			devVal.Add("object_dir_path", val["object_dir_path"]);
			devVal.Add("sheet_uniq_id", view.UniqueID);

			vals.Add(devVal);

			return ret;
		}

		/// <summary>
		/// Builds a speaker entry with a new GUID and the label already made unique; only the UID
		/// and directory path are checked before the values are read.
		/// </summary>
		private bool GetPasteValForExternalSpeaker(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
		{
			if(!val.ContainsKey("extdev_uniq_id") ||
				!val.ContainsKey("object_dir_path")) return false;

			DesignerDrawView view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			bool ret = true;

			string extdevUID = val["extdev_uniq_id"].ToString();
			string extdevModel = val["extdev_model"].ToString();
			string extdevLabel = val["extdev_label"].ToString();

			var extdevVal = new Dictionary<string, object>();
			extdevVal.Add("object_type", "external_device");
			extdevVal.Add("extdev_uniq_id", extdevUID);
			extdevVal.Add("extdev_new_uniq_id", GuidCreator.NewGuid());
			extdevVal.Add("extdev_type", "Speaker");
			extdevVal.Add("extdev_model", extdevModel);
			extdevVal.Add("extdev_label", extdevLabel);
			extdevVal.Add("object_dir_path", val["object_dir_path"]);
			extdevVal.Add("sheet_uniq_id", view.UniqueID);

			// スピーカー方式
			if ( val.ContainsKey("extdev_speaker_way")) {
				extdevVal.Add("extdev_speaker_way", val["extdev_speaker_way"]);
			}

			vals.Add(extdevVal);

			return ret;
		}

		/// <summary>
		/// Fails if any key is missing or either channel count does not parse as an int.
		/// </summary>
		private bool GetPasteValForDanteDevice(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
		{
			if(!val.ContainsKey("extdev_uniq_id") ||
				!val.ContainsKey("extdev_label") ||
				!val.ContainsKey("input_ch_num") ||
				!val.ContainsKey("output_ch_num") ||
				!val.ContainsKey("object_dir_path")) return false;

			DesignerDrawView view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			bool ret = true;

			string extdevUID = val["extdev_uniq_id"].ToString();
			string extdevLabel = val["extdev_label"].ToString();
			int input = 0;
			int output = 0;
			if(!int.TryParse(val["input_ch_num"].ToString(), out input)
				|| !int.TryParse(val["output_ch_num"].ToString(), out output)) return false;
			// The model name is derived from the channel counts and sent as object_type_name.
			string extdevModel = DanteDeviceNode.GetDeviceTypeName(input, output);

			var extdevVal = new Dictionary<string, object>();
			extdevVal.Add("object_type", "external_device");
			extdevVal.Add("object_type_name", extdevModel);
			extdevVal.Add("extdev_uniq_id", extdevUID);
			extdevVal.Add("extdev_new_uniq_id", GuidCreator.NewGuid());
			extdevVal.Add("extdev_type", "Dante");
			extdevVal.Add("extdev_label", extdevLabel);
			extdevVal.Add("input_ch_num", input);
			extdevVal.Add("output_ch_num", output);
			extdevVal.Add("object_dir_path", val["object_dir_path"]);
			extdevVal.Add("sheet_uniq_id", view.UniqueID);

			vals.Add(extdevVal);

			return ret;
		}

		/// <summary>
		/// Reuses the new UID set during CanExecSequenceForProjectSheet, so the paths already
		/// rewritten to that UID match the group sent here.
		/// </summary>
		private bool GetPasteValForUserDefinedGroup(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
		{
			if(!val.ContainsKey("udgroup_uniq_id")) return false;

			DesignerDrawView view = Key["view"] as DesignerDrawView;
			if(view == null) return false;

			bool ret = true;

			string uniqID = val["udgroup_uniq_id"].ToString();
			string newUniqID = val["udgroup_new_uniq_id"].ToString();
			string udgroupLabel = val["udgroup_label"].ToString();

			var udgroupVal = new Dictionary<string, object>();
			udgroupVal.Add("object_type", "user_defined_group");
			udgroupVal.Add("udgroup_uniq_id", uniqID);
			udgroupVal.Add("udgroup_new_uniq_id", newUniqID);
			udgroupVal.Add("udgroup_label", udgroupLabel);
			// A group's directory path is sent empty.
			udgroupVal.Add("object_dir_path", string.Empty);
			udgroupVal.Add("sheet_uniq_id", view.UniqueID);
			vals.Add(udgroupVal);

			return ret;
		}

		/// <summary>
		/// Needs a DeviceFreeConfigDrawView and the component's type info; without either the entry
		/// fails and the whole paste stops.
		/// </summary>
		private bool GetPasteValForComponent(ref List<Dictionary<string, object>> vals, Dictionary<string, object> val)
		{
			if ( !val.ContainsKey("memory_name") || 
				!val.ContainsKey("memory_addr") || 
				!val.ContainsKey("object_db_key") ||
				!val.ContainsKey("object_type_name")) {
				return false;
			}
			var view = Key["view"] as DeviceFreeConfigDrawView;
			if (null == view) { return false; }
			// 貼り付け後のコンポーネントアドレス
			string newAddr = "";
			// 固定アドレスの場合は、アドレスを固定のアドレスとする
			Database.ComponentTypeInfo cpInfo = GetComponentTypeInfo(val["object_db_key"].ToString(), val["object_type_name"].ToString());
			if (null == cpInfo) {
				return false;
			}
			// A type with a fixed component ID takes that ID's address on the view; if there is
			// none, or the view returns an empty address, the next address from the view is used.
			if (null != cpInfo.Ditails) {
				if(cpInfo.Ditails.FixedComponentID != "") {
					newAddr = view.GetComponentAddress(cpInfo.Ditails.FixedComponentID);
				}
			}

			if (newAddr == "") {
				newAddr = view.GetNextComponentAddress();
			}

			bool ret = true;
			var compVal = new Dictionary<string, object>();
			var cptName = val["memory_name"].ToString();
			var cptAddr = val["memory_addr"].ToString();

			compVal.Add("object_type", "component");
			compVal.Add("dev_uniq_id", view.DeviceUID);
			compVal.Add("cpt_name", cptName);
			compVal.Add("cpt_address", cptAddr);
			compVal.Add("cpt_new_address", newAddr);
			compVal.Add("cpt_new_id", view.GetComponentID(newAddr));
			vals.Add(compVal);
			// Recorded here so that GetPasteValForLink can point links at the pasted copy instead
			// of the source component.
			m_cptOldAddrToNewAddrs.Add(cptAddr, newAddr);	// 貼り付け元アドレスと、貼り付け先アドレスの対応を保持

			return ret;
		}

		/// <summary>
		/// Adds one entry per component port found on the link's to side; it fails when either
		/// end's port search gives null or either port's node is not a ProcessorComponentNode.
		/// </summary>
		private bool GetPasteValForLink(ref List<Dictionary<string, object>> vals, Link link)
		{
			if (null == link) {
				return false;
			}
			var view = Key["view"] as DeviceFreeConfigDrawView;
			if ( null == view) { return false; }

			// 貼り付けたオブジェクトと繋がっているコンポーネント側のポート
			// システムポートに繋がっていて、補足に入っていないポートならNull
			var cptFromPort = view.SearchFromConnectedComponentPort(link.FromPort as Port);
			// 貼り付けたオブジェクトと繋がっているコンポーネント側のポート
			// システムポートに繋がっていて、補足に入っていないポートならNull
			var cptToPort = view.SearchToConnectedComponentPort(link.ToPort as Port);
			if ( null == cptFromPort || null == cptToPort) { return false; }

			// Each entry starts with the addresses connected at the source; an address is switched
			// to its new one only when that component was pasted, e.g. a pasted source at A now at
			// B gives B.
			foreach ( var port in cptToPort) {
				// Transmitterのポートか（現在はUSB端子にしかTransmitterがない）
				var hasFromTransmitter = null != view.SearchFromConnectedTransmitter(port as Port);

				var fNode = cptFromPort.Node as ProcessorComponentNode;
				var tNode = port.Node as ProcessorComponentNode;
				if ( null == fNode || null == tNode) {
					return false;
				}
				// アドレスはコピー元でConnectされていたアドレス
				var fNodeAddr = fNode.ComponentAddress;
				var tNodeAddr = tNode.ComponentAddress;

				// ExTransmitterへの接続でない場合（こっち側が空いていない場合）
				if ( !hasFromTransmitter) {
					if ( m_cptOldAddrToNewAddrs.ContainsKey(fNode.ComponentAddress)) {
						fNodeAddr = m_cptOldAddrToNewAddrs[fNode.ComponentAddress];
					}
				}
				// 向こう側が空いていない場合
				if (m_cptOldAddrToNewAddrs.ContainsKey(tNode.ComponentAddress)) {
					tNodeAddr = m_cptOldAddrToNewAddrs[tNode.ComponentAddress];
				}

				var linkVal = new Dictionary<string, object>();
				linkVal.Add("from_cpt", fNodeAddr);
				linkVal.Add("from_cpt_port", cptFromPort.PortID);
				linkVal.Add("to_cpt", tNodeAddr);
				linkVal.Add("to_cpt_port", port.PortID);
				if(!vals.Contains(linkVal)) {
					vals.Add(linkVal);
				}
			}

			return true;
		}

		/// <summary>
		/// Returns null for empty arguments, a missing device description or device, or no
		/// processor component with that database key.
		/// </summary>
		private Database.ComponentTypeInfo GetComponentTypeInfo(string objDBKey, string objTypeName)
		{
			if(objDBKey == "" || objTypeName == "") return null;

			DeviceFreeConfigDrawView view = Key["view"] as DeviceFreeConfigDrawView;
			if(view == null) return null;

			string strDevDesc = string.Empty;
			if(!Common.DevDescReaderInstance.instance().GetDevDescForSeries(ref strDevDesc, view.ModelName)) return null;

			Database.DBDevice dev = Database.DesignerDatabaseInstance.instance().GetSupportedObject("Device:" + strDevDesc) as Database.DBDevice;
			if(dev == null) return null;

			Database.ComponentTypeInfo typeInfo = null;

			var procComps = dev.GetProcessorComponents(view.ModelName);
			foreach(var procComp in procComps) {
				if(procComp.DatabaseKey != objDBKey) continue;
				typeInfo = procComp.GetComponentTypeInfo(objTypeName);
				// Stops at the first component with a matching key, even when it has no type info
				// for the name.
				break;
			}

			return typeInfo;
		}
	}
}
