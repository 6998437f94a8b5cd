/*
 * Adds device-specific behaviour to a diagram sheet view. It keeps the device UID and model name,
 * tracks a device status string, and blocks editing while that status is "online". Save and Load
 * hand the work to a DeviceDocument. Saving pauses signal-path tracing while it runs. A successful
 * load applies the paper colour, sends a background-colour notification, refreshes the toolbar and
 * asks the device for monitor values. Monitor addresses come from a per-view list plus
 * IMonitorParameter objects found by walking the document recursively through groups, and are sent
 * as one "getData_prm_val" request. Device info comes from the connector's "sc_cmd:dev" query,
 * both at Initialize and when a "ntf_cmd:set_dev" notification names this device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;


namespace Designer.Diagram
{
	/////////////////////////////////////////////////////////////////////////////
	//	シート種類毎に機器特有の機能を実装する
	/////////////////////////////////////////////////////////////////////////////
	abstract class DeviceDrawView : DesignerDrawView
	{
		//	public	property

		/// <summary>
		/// 機器UIDを取得する
		/// </summary>
		public string DeviceUID
		{
			get
			{
				return m_deviceUID;
			}
		}

		/// <summary>
		/// モデル名
		/// </summary>
		public string ModelName
		{
			get
			{
				return m_modelName;
			}
		}

		/// <summary>
		/// シリーズ名を取得
		/// </summary>
		public string SeriesName
		{
			get
			{
				string seriesName = string.Empty;
				// The name starts empty and is passed by ref to the lookup along with ModelName;
				// whatever the lookup leaves in it is returned, on every read.
				Common.DevDescReaderInstance.instance().GetDevDescForSeries(ref seriesName, ModelName);
				return seriesName;
			}
		}

		/// <summary>
		/// 機器状態を変更する
		/// </summary>
		public virtual string DeviceStatus
		{
			get
			{
				return m_deviceStatus;
			}
			set
			{
				// The old value is kept so the check below can detect a move into or out of
				// "online".
				string oldStatus = m_deviceStatus;

				// Assigning the current value does nothing, so repeated status updates send no
				// notification.
				if (m_deviceStatus != value)
				{
					//	更新後の値をセットする
					m_deviceStatus = value;

					//	オンライン状態が切り替わった場合、図面の編集状態を通知する
					if (oldStatus == "online" || m_deviceStatus == "online")
					{
						// Only transitions that involve "online" notify. For example, "lost" to
						// "offline" changes the field silently, while "offline" to "online" sends
						// the edit-status notification keyed by this sheet's UniqueID, because
						// EditStatus depends on the status.
						Dictionary<string, object> key = new Dictionary<string, object>();
						key.Add("sheet_uniq_id", UniqueID);
						Connector.ConnectorInterface.notify("designer_notify_set_sheet_edit_status", key, new List<Dictionary<string, object>>() { GetNotifyInfo() });
					}
				}
			}
		}

		/// <summary>
		/// 監視パラメータのアドレス一覧を取得する
		/// </summary>
		protected List<string> MonitorParameterList
		{
			get
			{
				return m_monitorPrmList;
			}
		}

		/// <summary>
		/// 編集状態を変更する
		/// </summary>
		protected override bool EditStatus
		{
			get
			{
				// While online, the sheet always reports that it is not editable, whatever the
				// base value holds.
				if (m_deviceStatus == "online")
				{
					return false;
				}

				return base.EditStatus;
			}
			set
			{
				// Writes made while online are dropped, so the base edit status keeps the value it
				// had before the device went online.
				if (m_deviceStatus == "online")
				{
					return;
				}

				base.EditStatus = value;
			}
		}

		//	private		member
		private string m_deviceUID = string.Empty;				// 機器UID
		private string m_modelName = string.Empty;				// モデル名
		/// <summary>
		/// Stays "lost" until Initialize or a set_dev notification reads a status from the device
		/// query.
		/// </summary>
		private string m_deviceStatus = "lost";						// 機器状態
		/// <summary>
		/// GetMonitorParameterList puts these addresses ahead of the ones found on diagram objects;
		/// subclasses reach this list through MonitorParameterList.
		/// </summary>
		private List<string> m_monitorPrmList = new List<string>();		// 監視パラメータアドレスリスト
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="devUID">機器UID</param>
		/// <param name="model">モデル名</param>
		/// <param name="dbKey">データベースキー</param>
		/// <param name="viewManager">ビューマネージャ</param>
		public DeviceDrawView(string devUID, string model, string dbKey, DesignerViewManager viewManager)
			: base(dbKey, viewManager)
		{
			m_deviceUID = devUID;
			m_modelName = model;

			// New links drawn on this view are based on this prototype link, which gets a fresh
			// GUID when the view is constructed.
			Link prototypeLink = new Link();
			prototypeLink.Initialize(Common.GuidCreator.NewGuid());
			NewLinkPrototype = prototypeLink;
		}

		/// <summary>
		/// 図面にdocumentをセットし、図面に必要な情報を設定する
		/// </summary>
		/// <param name="info">図面のキー情報</param>
		public override void Initialize(Dictionary<string, object> info)
		{
			// Undo recording is switched off while the sheet is set up and switched back on at the
			// end of this method, so the setup is not recorded as an undoable step.
			Document.SkipsUndoManager = true;

			// 背景色を取得する
			Database.DBSheet dbSheet = DatabaseInfo;
			if (dbSheet != null)
			{
				// These two keys are added to the caller's dictionary before base.Initialize reads
				// it, and only when the sheet has a database record. Dictionary.Add throws if the
				// caller already supplied either key.
				info.Add("sheet_type", GetSheetType());
				info.Add("background_color", Common.DesignerColor.SimpleString(dbSheet.BackColor));
			}
			// 図面に関する情報を取得する
			base.Initialize(info);

			// 機器情報を取得する
			Dictionary<string, object> dev = new Dictionary<string, object>();
			// The status is set only when the query succeeds and returns dev_status; otherwise it
			// stays "lost". Setting it goes through the DeviceStatus setter, so becoming "online"
			// here also sends the edit-status notification.
			if (GetDeviceInfo(ref dev) && dev.ContainsKey("dev_status"))
			{
				DeviceStatus = dev["dev_status"].ToString();
			}

			//	ドキュメントの設定
			DeviceDocument doc = Document as DeviceDocument;
			if (doc != null)
			{
				doc.DeviceUID = m_deviceUID;
				doc.ModelName = m_modelName;
				// The document's sheet unique ID is set to the device UID, not to a separate sheet
				// ID.
				doc.SheetUniqueID = m_deviceUID;
				doc.SheetType = GetSheetType();
				doc.ViewManager = ViewManager;
			}

			Document.SkipsUndoManager = false;
		}

		/// <summary>
		/// 図面情報をファイルに保存する（上書き保存）
		/// </summary>
		/// <param name="isClearModify">変更状態をクリアするか</param>
		/// <returns>保存の成否</returns>
		public override bool Save(bool isClearModify)
		{
			bool result = true;

			// Tracing is paused only when the audio-flow controller exists and is visible. The
			// same flag decides whether tracing is restarted and the update bracket is closed
			// after the save.
			bool isPausedTraceSignalPath = (AudioFlowViewController != null ? AudioFlowViewController.Visible : false);
			if (isPausedTraceSignalPath)
			{
				Common.ControllUpdater.BeginUpdate(this);
				AudioFlowViewController.PauseTraceSignalPath();
			}
			// Any exception from doc.Save is caught and reported as false, so the restart and
			// EndUpdate below still run.
			try
			{
				DeviceDocument doc = Document as DeviceDocument;
				if (doc != null)
				{
					result = doc.Save(isClearModify);
				}
				else
				{
					// A document that is not a DeviceDocument cannot be saved through this view
					// and counts as failure.
					result = false;
				}
			}
			catch (System.Exception)
			{
				result = false;
			}
			if (isPausedTraceSignalPath)
			{
				AudioFlowViewController.RestartTraceSignalPath();
				Common.ControllUpdater.EndUpdate(this);
			}
			return result;
		}

		/// <summary>
		/// 図面情報をファイルに保存する（パス指定で保存）
		/// </summary>
		/// <param name="path">ファイル保存先</param>
		/// <param name="isClearModify">変更状態をクリアするか</param>
		/// <returns>保存の成否</returns>
		public override bool Save(string path, bool isClearModify)
		{
			bool result = true;

			// Uses the same pause and restore bracket as the overwrite save; only the call that
			// writes to the path differs.
			bool isPausedTraceSignalPath = (AudioFlowViewController != null ? AudioFlowViewController.Visible : false);
			if (isPausedTraceSignalPath)
			{
				Common.ControllUpdater.BeginUpdate(this);
				AudioFlowViewController.PauseTraceSignalPath();
			}
			try
			{
				DeviceDocument doc = Document as DeviceDocument;
				if (doc != null)
				{
					result = doc.Save(path, isClearModify);
				}
				else
				{
					result = false;
				}
			}
			catch (System.Exception)
			{
				result = false;
			}
			if (isPausedTraceSignalPath)
			{
				AudioFlowViewController.RestartTraceSignalPath();
				Common.ControllUpdater.EndUpdate(this);
			}
			return result;
		}

		/// <summary>
		/// 図面情報をファイルから読み込む
		/// </summary>
		/// <returns>読み込みの成否</returns>
		public override bool Load()
		{
			bool result = true;

			try
			{
				DeviceDocument doc = Document as DeviceDocument;
				if (doc != null)
				{
					result = doc.Load();
				}
				else
				{
					result = false;
				}
                // The follow-up steps run only after a successful load. An exception in any of
                // them also turns the result false, even though the document itself has already
                // loaded.
                if (result)
                {
                    //背景色のセット
                    BackColor = doc.PaperColor;

                    //通知
                    List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> valItem = new Dictionary<string, object>();
                    // The payload is a one-item list holding this sheet's key info, which includes
                    // dev_uniq_id through the override below.
                    valItem = GetNotifyInfo();
                    vals.Add(valItem);

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("sheet_uniq_id", UniqueID);
                    Connector.ConnectorInterface.notify("designer_notify_set_sheet_background_color", key, vals);
                }
                if (result)
                {
                    // ツールバーの状態を保存したデータに更新する
                    UpdateToolBarStatus();
                }
                if (result)
                {
                    // Monitoring is requested only after the document is populated, because the
                    // addresses are gathered from the loaded objects.
                    RequestGetMonitorParameter();
                }
			}
			catch (System.Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// 図面情報をファイルから読み込む
		/// </summary>
		/// <param name="path">ファイル読み込み先</param>
		/// <returns>読み込みの成否</returns>
		public override bool Load(string path)
		{
			bool result = true;

			try
			{
				string v_path = path;

				DeviceDocument doc = Document as DeviceDocument;
				if (doc != null)
				{
					// Mirrors Load() step for step; only the document load call takes the given
					// path.
					result = doc.Load(v_path);
				}
				else
				{
					result = false;
				}
                if (result)
                {
                    //背景色のセット
                    BackColor = doc.PaperColor;

                    //通知
                    List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
                    Dictionary<string, object> valItem = new Dictionary<string, object>();
                    valItem = GetNotifyInfo();
                    vals.Add(valItem);

                    Dictionary<string, object> key = new Dictionary<string, object>();
                    key.Add("sheet_uniq_id", UniqueID);
                    Connector.ConnectorInterface.notify("designer_notify_set_sheet_background_color", key, vals);
                }
                if (result)
                {
                    // ツールバーの状態を保存したデータに更新する
                    UpdateToolBarStatus();
                }
                if (result)
                {
                    RequestGetMonitorParameter();
                }
			}
			catch (System.Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// 子画面から通知を受信する
		/// </summary>
		/// <param name="cmd">コマンド文字列</param>
		/// <param name="key">キー文字列</param>
		/// <param name="vals">要求値のキーと値</param>
		/// <returns>コマンド実行の結果　true:成功、false:失敗</returns>
		public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			// Device-change notifications are handled here; every other command goes to the base
			// view.
			if (cmd == "ntf_cmd:set_dev")
			{
				// 機器情報変更
				return NotifySetDevice(key, vals);
			}

			return base.Notify(cmd, key, vals);
		}


		/***** Private Method *****/

		/// <summary>
		/// 機器情報を取得する
		/// </summary>
		/// <param name="dev">[out] 機器情報</param>
		/// <returns>取得の成否　true:成功、false:失敗</returns>
		public virtual bool GetDeviceInfo(ref Dictionary<string, object> dev)
		{
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
			vals.Add(new Dictionary<string, object>() { {"dev_uniq_id", DeviceUID} });
			// The request list carries the device UID as the query item and is passed by ref.
			// After the call the same list is read as the result, and its first entry is taken as
			// this device's info.
			if (!Connector.ConnectorInterface.get("sc_cmd:dev", new Dictionary<string,object>(), ref vals))
			{
				return false;
			}
			// An empty result counts as failure and leaves dev unchanged.
			if (0 >= vals.Count)
			{
				return false;
			}

			dev = vals.First();

			return true;
		}

		/// <summary>
		/// 機器情報が変更された場合の処理
		/// </summary>
		/// <param name="key">キー文字列</param>
		/// <param name="vals">ラベルの値</param>
		/// <returns>成否　true:成功、false:失敗</returns>
		protected bool NotifySetDevice(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			// Always returns true. Items for other devices are skipped, and a failed device query
			// leaves the label and status as they were.
			bool result = true;

			foreach (Dictionary<string, object> v in vals)
			{
				// 機器の更新か判定する
				if (v.ContainsKey("dev_uniq_id") && v["dev_uniq_id"].ToString() == m_deviceUID)
				{
					Dictionary<string, object> dump = new Dictionary<string, object>();
					if (GetDeviceInfo(ref dump))
					{
						// Reads dev_unit_id, dev_label and dev_status from the fetched info; the
						// label is built from the unit ID and the device label.
						Label = Common.LabelMaker.DeviceSheetLabel(dump["dev_unit_id"].ToString(), dump["dev_label"].ToString());
						DeviceStatus = dump["dev_status"].ToString();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// ドキュメントの作成
		/// </summary>
		/// <returns>DesignerDocument</returns>
		public override GoDocument CreateDocument()
		{
			DeviceDocument doc = new DeviceDocument();
			if (doc == null)
			{
				return null;
			}

			// A document whose Initialize fails is discarded, and null is returned.
			if (!doc.Initialize())
			{
				return null;
			}

			return doc;
		}

		public override GoSelection CreateSelection()
		{
			return new DesignerSelection(this);
		}

		/// <summary>
		/// コンポーネントエディタを開く
		/// </summary>
		/// <params name="openCptInfos">開くコンポーネントの情報([cnc_id][cpt_id][x][y][w][h])</params>
		/// <returns>成否　true:成功、false:失敗</returns>
		public virtual bool OpenComponentEditor(List<Dictionary<string, object>> openCptInfos)
		{
			// The base version does nothing and reports success; subclasses override it to open
			// editors.
			return true;
		}



		/***** Event *****/

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs evt)
		{
			// Ctrl+E closes, Ctrl+1 shows and Ctrl+2 hides all editors, through connector set
			// commands keyed by sheet and device UIDs. Modifiers must be exactly Control, so
			// Ctrl+Shift+E falls through to base handling.
			if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.E)
			{
				// Close Editors
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add("sheet_uniq_id", UniqueID);
				key.Add("dev_uniq_id", DeviceUID);
				Connector.ConnectorInterface.set("main_window_close_all_editor", key, new List<Dictionary<string, object>>());
			}
			else if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D1)
			{
				// Show Editors
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add("sheet_uniq_id", UniqueID);
				key.Add("dev_uniq_id", DeviceUID);
				Connector.ConnectorInterface.set("main_window_show_all_editor", key, new List<Dictionary<string, object>>());
			}
			else if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D2)
			{
				// Hide Editors
				Dictionary<string, object> key = new Dictionary<string, object>();
				key.Add("sheet_uniq_id", UniqueID);
				key.Add("dev_uniq_id", DeviceUID);
				Connector.ConnectorInterface.set("main_window_hide_all_editor", key, new List<Dictionary<string, object>>());
			}
			else
			{
				base.OnKeyDown(evt);
			}
		}

		public virtual void OnClickSelectAllComponents(object sender, System.EventArgs e)
		{
			SelectAllComponents();
		}

		public override void OnClickCloseAllEditor(object sender, System.EventArgs e)
		{
			Dictionary<string, object> key = new Dictionary<string, object>();
			key.Add("sheet_uniq_id", UniqueID);
			key.Add("dev_uniq_id", DeviceUID);
			Connector.ConnectorInterface.set("main_window_close_all_editor", key, new List<Dictionary<string, object>>());
		}

		public override bool SelectAll(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			bool ret = true;

			// コンポーネントのみ全選択する
			if (vals == null || 0 >= vals.Count)
			{
				// A missing or empty vals rejects the request without selecting anything.
				return false;
			}

			// Only the first item is consulted; any further items are ignored.
			Dictionary<string, object> dump = vals[0];
			if (!dump.ContainsKey("select_all_type"))
			{
				return false;
			}
			// "Components" selects only component-type objects. Any other value goes to the base,
			// whose return value is ignored, so this method still returns true.
			if (dump["select_all_type"].ToString() == "Components")
			{
				SelectAllComponents();
			}
			else
			{
				base.SelectAll(key, vals);
			}

			return ret;
		}

		/// <summary>
		/// コンポーネントを全選択する
		/// </summary>
		public virtual void SelectAllComponents()
		{
			GoCollection selectObjects = new GoCollection();
			GoCollection  allObjs = GetSelectAllObjects();
			// Only objects of these five types are kept from GetSelectAllObjects; objects of any
			// other type are left out of the selection.
			foreach (GoObject obj in allObjs)
			{
					GoObject topLevel = obj;
					if (topLevel is ComponentNode || topLevel is ProcessorComponentNode || topLevel is Transmitter || topLevel is Receiver || topLevel is ComponentBlock)
					{
						selectObjects.Add(topLevel);
					}
			}

			SelectObject(selectObjects, false);
		}

		/// <summary>
		/// 通知用のキー情報を取得する
		/// </summary>
		/// <returns>図面通知用のキー情報</returns>
		public override Dictionary<string, object> GetNotifyInfo()
		{
			Dictionary<string, object> keyInfo = base.GetNotifyInfo();

			// Every notification built from this view carries the device UID alongside the base
			// keys.
			keyInfo.Add("dev_uniq_id", DeviceUID);

			return keyInfo;
		}

		/// <summary>
		/// 監視パラメータのリストを取得する
		/// </summary>
		/// <returns>図面上のオブジェクトが監視しているパラメータのアドレス</returns>
		protected virtual List<string> GetMonitorParameterList()
		{
			List<string> list = new List<string>();

			// 機器監視パラメータの取得
			list.AddRange(m_monitorPrmList);

			foreach (GoObject obj in Document)
			{
				GetObjectMonitorParameterList(obj, ref list);
			}

			return list;
		}

		/// <summary>
		/// オブジェクトの監視パラメータ)
		/// </summary>
		/// <param name="obj">取得対象のオブジェクト</param>
		/// <param name="list">オブジェクトの監視パラメータアドレスリスト</param>
		/// <returns>成否　true:成功、false:失敗</returns>
		protected bool GetObjectMonitorParameterList(GoObject obj, ref List<string> list)
		{
			// グループの場合は処理が違う
			if (obj is GoGroup)
			{
				// グループ用の処理
				_GetObjectMonitorParameterList(obj as GoGroup, ref list);
			}
			else
			{
				// 監視対象か確認する
				IMonitorParameter interfaceParameter = obj as IMonitorParameter;
				// A leaf contributes only if it implements IMonitorParameter. Empty addresses and
				// ones already in the list are skipped, so the list keeps first-seen order.
				if (interfaceParameter != null)
				{
					// 対象の場合は監視アドレスを取得する
					foreach (var prmAddr in interfaceParameter.MonitorParameters)
					{
						if (prmAddr == string.Empty)
						{
							continue;
						}
						if (list.Contains(prmAddr))
						{
							continue;
						}
						list.Add(prmAddr);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// オブジェクトの監視パラメータ(GoGroup向け)
		/// </summary>
		/// <param name="group">取得対象のグループ</param>
		/// <param name="list">オブジェクトの監視パラメータアドレスリスト</param>
		/// <returns>成否</returns>
		private bool _GetObjectMonitorParameterList(GoGroup group, ref List<string> list)
		{
			// グループ
			foreach (GoObject obj in group)
			{
				// Children are collected before the group's own addresses, so an address shared
				// with a child appears at the child's position.
				GetObjectMonitorParameterList(obj, ref list);
			}

			// グループ自身
			// 監視対象か確認する
			IMonitorParameter interfaceParameter = group as IMonitorParameter;
			if (interfaceParameter != null)
			{
				// 対象の場合は監視アドレスを取得する
				foreach (var prmAddr in interfaceParameter.MonitorParameters)
				{
					if (prmAddr == string.Empty)
					{
						continue;
					}
					if (list.Contains(prmAddr))
					{
						continue;
					}
					list.Add(prmAddr);
				}
			}
			return true;
		}

		/// <summary>
		/// ポートの名称を変更する
		/// </summary>
		/// <param name="obj">取得対象のオブジェクト</param>
		/// <param name="addr">対象とするアドレス</param>
		/// <param name="name">ポート名</param>
		/// <returns>成否　true:成功、false:失敗</returns>
		protected bool SetPortToolTipName(GoObject obj, string addr, string name)
		{
			// グループの場合は処理が違う
			if (obj is GoGroup)
			{
				// グループ用の処理
				_SetPortToolTipName(obj as GoGroup, addr, name);
			}
			else
			{
				// 監視対象か確認する
				Port port = obj as Port;
				IMonitorParameter interfaceParameter = obj as IMonitorParameter;
				// A port is renamed only when its first monitor address contains addr as a
				// substring, so addr "1/2" also matches "11/2/3"; addresses after the first are
				// not checked.
				if (port != null && interfaceParameter != null && 0 < interfaceParameter.MonitorParameters.Count() && interfaceParameter.MonitorParameters[0].Contains(addr))
				{
						port.ToolTipName = name;
				}
			}
			return true;
		}

		/// <summary>
		/// ポートの名称を変更する(Group用)
		/// </summary>
		/// <param name="group">取得対象のグループ</param>
		/// <param name="addr">対象とするアドレス</param>
		/// <param name="name">ポート名</param>
		/// <returns>成否　true:成功、false:失敗</returns>
		private bool _SetPortToolTipName(GoGroup group, string addr, string name)
		{
			// グループ
			foreach (GoObject obj in group)
			{
				// Groups only recurse into their children; the group object itself is never
				// renamed.
				SetPortToolTipName(obj, addr, name);
			}

			return true;
		}

		/// <summary>
		/// オブジェクトのVisibleを設定する
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <param name="visible">可視状態</param>
		/// <returns>成否　true:成功、false:失敗</returns>
		protected bool SetVisibleObject(GoObject obj, bool visible)
		{
			// グループの場合は処理が違う
			if (obj is GoGroup)
			{
				// グループ用の処理
				_SetVisibleObject(obj as GoGroup, visible);
			}
			else
			{
				// A leaf object just has its Visible flag set.
				obj.Visible = visible;
			}
			return true;
		}

		/// <summary>
		/// オブジェクトのVisible(GoGroup向け)
		/// </summary>
		/// <param name="group">オブジェクトグループ</param>
		/// <param name="visible">可視状態</param>
		/// <returns>成否</returns>
		private bool _SetVisibleObject(GoGroup group, bool visible)
		{
			// グループ
			foreach (GoObject obj in group)
			{
				// Children are set first, then the group itself, then, for nodes, every attached
				// link.
				this.SetVisibleObject(obj, visible);
			}

			// グループ自身
			group.Visible = visible;

			// ノードの場合は、接続しているリンクも
			if(group is GoNode)
			{
				// Each link attached to the node is cast to GoLabeledLink and shown or hidden
				// along with it.
				foreach(IGoLink link in (group as GoNode).Links)
				{
					((GoLabeledLink)link).Visible = visible;
				}
			}
			return true;
		}

		/// <summary>
		/// 取得データの要求パラメータを取得する
		/// </summary>
		/// <param name="key">要求パラメータ</param>
		/// <param name="addr">機器UID</param>
		/// <returns>監視アドレス</returns>
		public virtual bool GetPrmAddr(ref Dictionary<string, object> key, string addr)
		{
			if (key == null)
			{
				// A null key is replaced with a new dictionary, which reaches the caller through
				// ref. The addr value is stored under "prmAddr"; Add throws if that key already
				// exists.
				key = new Dictionary<string, object>();
			}

			key.Add("prmAddr", addr);

			return true;
		}

		/// <summary>
		/// プロセッサーの実行フォルダを取得する
		/// </summary>
		/// <param name="path">[o] プロジェクトが格納されているフォルダ</param>
		/// <returns>取得の成否　true:成功、false:失敗</returns>
		public bool GetWorkingProcessFolderPath(ref string path)
		{
			bool result = true;

			Dictionary<string, object> key2 = new Dictionary<string, object>();
			List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
			result = Connector.ConnectorInterface.get("sc_cmd:working_folder", key2, ref vals);
			// A failed query returns false. A successful query with an empty result still returns
			// true and leaves path unchanged; a result without work_project_dir_path counts as
			// failure.
			if (result && 0 < vals.Count)
			{
				Dictionary<string, object> val = vals[0];
				if (val.ContainsKey("work_project_dir_path"))
				{
					path = val["work_project_dir_path"].ToString();
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// デバイスから監視アドレスの値を取得するモードに入る
		/// </summary>
		/// <returns>接続の成否　true:成功、false:失敗</returns>
		protected bool RequestGetMonitorParameter()
		{
			bool result = true;

			List<string> prmAddrList = GetMonitorParameterList();

			// 要求キーの作成
			List<Dictionary<string, object>> reqKeyList = new List<Dictionary<string, object>>();
			for (int i = 0; i < prmAddrList.Count; i++)
			{
				// Empty addresses are skipped again here, because GetMonitorParameterList filters
				// them only on objects, not in the view-level list.
				if (prmAddrList[i] == string.Empty)
				{
					continue;
				}
				Dictionary<string, object> reqKey = new Dictionary<string, object>();
				reqKey.Add("prmAddr", prmAddrList[i]);
				reqKeyList.Add(reqKey);
			}

			// データ要求
			if (0 < reqKeyList.Count)
			{
				// All addresses go out as one request under a fresh GUID. When there are no
				// addresses, nothing is sent and the method returns true.
				string reqGuid = Common.GuidCreator.NewGuid();

				// 機器アドレスを取得する
				Dictionary<string, object> reqKey = new Dictionary<string, object>();
				reqKey.Add("deviceGUID", DeviceUID);

				result = Connector.ConnectorInterface.request(reqGuid, "getData_prm_val", reqKey, reqKeyList);
				if (result)
				{
					// The request ID is added to WaitRequestIDList only when the connector accepts
					// the request.
					WaitRequestIDList.Add(reqGuid);
				}
			}

			return result;
		}
	}
}
