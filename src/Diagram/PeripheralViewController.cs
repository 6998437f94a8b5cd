/*
 * Runs a peripheral-display mode on the diagram. ShowDisplay first clears any previous highlights.
 * It then sends "getData_peripheral" requests for core-type devices and stores the chosen device.
 * Replies whose request ID is still pending then highlight the related devices, bring them to the
 * front and show a curtain. For a core device only that device is asked. For any other device
 * every supported core node in the document is asked, and each core's reply is checked for the
 * chosen device. m_device and m_waitReqIDList are shared state that HideDisplay resets, so replies
 * arriving after a hide are rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;

namespace Designer.Diagram
{
	class PeripheralViewController
	{
		private ProjectDrawView m_view;

		private DeviceNode m_device;
		
		/// <summary>
		/// Request IDs that were accepted by the connector but have not yet received a final
		/// result; a reply whose ID is not listed here is ignored.
		/// </summary>
		private List<string> m_waitReqIDList = new List<string>();

		public GoView View
		{
			get
			{
				return m_view;
			}
		}

		/// <summary>
		/// この Device の周辺機器モードが有効かどうか
		/// </summary>
		public bool Visible
		{
			get
			{
				// The mode counts as active exactly while a device is stored: ShowDisplay sets it
				// on success and HideDisplay clears it.
				if (m_device == null)
				{
					return false;
				}
				return true;
			}
		}

		public PeripheralViewController(ProjectDrawView view)
		{
			m_view = view;
		}

		public bool ShowDisplay(DeviceNode device)
		{
			// Resetting first means a rejected call (null or unsupported device) still leaves the
			// mode turned off.
			HideDisplay();

			if (device == null)
			{
				return false;
			}
			if (!device.IsSupportedForPeripheral)
			{
				return false;
			}
			if (IsCoreDevice(device))
			{
				RequestGetDataPeripheral(device);
			}
			else
			{
				// For a non-core device, each supported core is asked for its peripheral list, and
				// UpdatePeripheralViewFromPeripheral later looks for this device in each list.
				ProjectDocument doc = View.Document as ProjectDocument;
				foreach (GoObject objPeri in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
				{
					DeviceNode devicePeri = objPeri as DeviceNode;
					if (devicePeri != null && devicePeri.IsSupportedForPeripheral && IsCoreDevice(devicePeri))
					{
						RequestGetDataPeripheral(devicePeri);
					}
				}
			}

			// ReplyGetDataPeripheral checks this field both to accept replies and to choose
			// between the core and peripheral update paths.
			m_device = device;

			return true;
		}

		public bool HideDisplay()
		{
			ProjectDocument doc = View.Document as ProjectDocument;
			foreach (GoObject objPeri in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
			{
				DeviceNode devicePeri = objPeri as DeviceNode;

				if (devicePeri != null && devicePeri.IsSupportedForPeripheral)
				{
					if (IsCoreDevice(devicePeri))
					{
						// Both setters are needed because each refuses the other device type, so
						// together they clear every supported node.
						SetCoreDeviceHighlight(devicePeri, false);
					}
					else
					{
						SetPeripheralDeviceHighlight(devicePeri, false);
					}
				}
			}

			HideCurtain();

			m_device = null;
			// Dropping pending IDs makes replies to an earlier show fail the wait-list check.
			m_waitReqIDList.Clear();

			return true;
		}
		
		public bool ShowCurtain(GoObject before)
		{
			m_view.CurtainViewController.ShowCurtain(before);

			return true;
		}
		
		public bool HideCurtain()
		{
			m_view.CurtainViewController.HideCurtain();

			return true;
		}
		
		public bool ReplyGetDataPeripheral(string reqUID, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (m_device == null)
			{
				return false;
			}
			if (!m_waitReqIDList.Contains(reqUID))
			{
				return false;
			}
			if (vals == null || key == null)
			{
				return false;
			}
			// An NG result returns false but leaves the ID pending, and PROGRESS returns true
			// while still waiting; only a final result removes the ID below.
			if (resultCode == (uint)Common.ResultCode.NG)
			{
				return false;
			}
			if (resultCode == (uint)Common.ResultCode.PROGRESS)
			{
				return true;
			}
			m_waitReqIDList.Remove(reqUID);

			// The branch depends on the type of the displayed device, not on the core that
			// answered.
			if (IsCoreDevice(m_device))
			{
				UpdatePeripheralViewFromCore(vals);
			}
			else
			{
				UpdatePeripheralViewFromPeripheral(key, vals);
			}

			return true;
		}
		
		private bool UpdatePeripheralViewFromCore(List<Dictionary<string, object>> vals)
		{
			View.StartTransaction();

			SetCoreDeviceHighlight(m_device, true);
			Common.ObjectLayerController.BringToFront(m_device);

			foreach (var val in vals)
			{
				if (val != null && val.ContainsKey("modelName") && val.ContainsKey("deviceID"))
				{
					int unitID = 0;
					// An unparsable deviceID leaves unitID at 0, so the lookup then looks for a
					// node with unit ID 0.
					int.TryParse(val["deviceID"].ToString(), out unitID);
					string model = val["modelName"].ToString();

					DeviceNode find = FindDevice(model, unitID);
					if (find != null)
					{
						string group = "";
						if (!IsSpeakerDevice(find) && val.ContainsKey("muteGroup"))
						{
							int groupNo = 0;
							int.TryParse(val["muteGroup"].ToString(), out groupNo);
							// Mute group label: for example "3" gives "3", while "0" or an
							// unparsable value gives "None"; speakers and entries without
							// muteGroup get an empty label.
							group = (0 < groupNo) ? groupNo.ToString() : "None";
						}
						SetPeripheralDeviceHighlight(find, true, group);
						Common.ObjectLayerController.BringToFront(find);
					}
				}
			}
			
			View.FinishTransaction("UpdatePeripheralViewFromCore");

			ShowCurtain(m_device);

			return true;
		}
		
		private bool UpdatePeripheralViewFromPeripheral(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			View.StartTransaction();

			SetPeripheralDeviceHighlight(m_device, true);
			Common.ObjectLayerController.BringToFront(m_device);
			
			bool find = false;
			ProjectDocument doc = View.Document as ProjectDocument;

			foreach (var val in vals)
			{
				if (val != null && val.ContainsKey("modelName") && val.ContainsKey("deviceID"))
				{
					int unitID = 0;
					int.TryParse(val["deviceID"].ToString(), out unitID);
					string model = val["modelName"].ToString();

					DeviceNode device = FindDevice(model, unitID);
					if (device != null)
					{
						// Only whether the displayed peripheral is listed in this core's reply
						// matters, so the scan stops at the first match.
						if (device == m_device)
						{
							find = true;
							break;
						}
					}
				}
			}
			// When this core does not list the device, only the peripheral itself stays
			// highlighted; the reply key's deviceGUID names the core that RequestGetDataPeripheral
			// asked.
			if (find)
			{
				if (!key.ContainsKey("deviceGUID"))
				{
					return false;
				}
				string deviceGUID = key["deviceGUID"].ToString();
				DeviceNode core = doc.GetDeviceNode(deviceGUID);
				if (core == null)
				{
					return false;
				}

				SetCoreDeviceHighlight(core, true);
				Common.ObjectLayerController.BringToFront(core);
			}
			
			View.FinishTransaction("UpdatePeripheralViewFromPeripheral");

			ShowCurtain(m_device);

			return true;
		}
		
		private bool IsCoreDevice(DeviceNode device)
		{
			return IsMatchADECIAType(device, "core");
		}

		private bool IsSpeakerDevice(DeviceNode device)
		{
			return IsMatchADECIAType(device, "speaker");
		}

		private bool IsMatchADECIAType(DeviceNode device, string type)
		{
			if (device == null)
			{
				return false;
			}
			string adeciaType = "";
			// A failed description lookup counts as no match for any type.
			if (!Common.DevDescReaderInstance.instance().GetDevDescForADECIA(ref adeciaType, device.ModelName))
			{
				return false;
			}
			if (adeciaType == type)
			{
				return true;
			}
			return false;
		}

		private bool RequestGetDataPeripheral(DeviceNode device)
		{
			if (device == null)
			{
				return false;
			}

			string reqUID = Common.UuidMaker.NewUuidString();
			Dictionary<string, object> keyList = new Dictionary<string, object>();
			keyList.Add("deviceGUID", device.DeviceUID);
			// The ID is recorded only when the connector accepts the request, yet the method
			// returns true either way.
			if (Connector.ConnectorInterface.request(reqUID, "getData_peripheral", keyList, new List<Dictionary<string, object>>()))
			{
				m_waitReqIDList.Add(reqUID);
			}

			return true;
		}

		private bool SetCoreDeviceHighlight(DeviceNode device, bool on)
		{
			if (device == null)
			{
				return false;
			}
			if (!device.IsSupportedForPeripheral)
			{
				return false;
			}
			if (!IsCoreDevice(device))
			{
				return false;
			}

			// Whether the node is the primary selection is passed on so SetPeripheralHighlight can
			// take it into account.
			bool primary = (View.Selection.Primary == device);

			return device.SetPeripheralHighlight(primary, on, "");
		}

		private bool SetPeripheralDeviceHighlight(DeviceNode device, bool on, string group="")
		{
			if (device == null)
			{
				return false;
			}
			if (!device.IsSupportedForPeripheral)
			{
				return false;
			}
			if (IsCoreDevice(device))
			{
				return false;
			}

			bool primary = (View.Selection.Primary == device);

			return device.SetPeripheralHighlight(primary, on, group);
		}
		
		private DeviceNode FindDevice(string model, int unitID)
		{
			DeviceNode foundDevice = null;

			ProjectDocument doc = View.Document as ProjectDocument;
			foreach (GoObject objPeri in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
			{
				DeviceNode devicePeri = objPeri as DeviceNode;
				// Returns the first node whose model name and unit ID both match, or null if none
				// does.
				if (devicePeri.ModelName == model && devicePeri.UnitID == unitID)
				{
					foundDevice = devicePeri;
					break;
				}
			}

			return foundDevice;
		}
	}
}
