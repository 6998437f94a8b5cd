/*
 * Device view for XMV sheets that keeps port tooltips in step with channel-name parameters. Values
 * reach it two ways: replies to pending "getData_prm_val" requests and "prm_val" notifications.
 * Both paths ignore other devices' GUIDs and pass each entry whose address contains the
 * channel-name address to ChengedPrmValForChannelName. That method hands the address and value to
 * every object in the document, and all other commands go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// Designer表示用のビュー.
	/// </summary>
	class XMVDrawView : DeviceFixedConfigDrawView
	{
		// The series whose device sheets this view shows.
		public static readonly string SHEET_NAME = "XMV";

		/// <summary>
		/// Addresses are matched by substring, so any longer address that contains this text counts
		/// as a channel name.
		/// </summary>
		private static readonly string PRM_ADDR_CHANNEL_NAME = "512/2/0";

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public XMVDrawView(string devUID, string model, DesignerViewManager viewManager) : base(devUID, model, "XMV", viewManager)
		{
		}

		/// <summary>
		/// ドキュメントを作成する.
		/// </summary>
		/// <returns>作成したドキュメントのインスタンス.</returns>
		public override GoDocument CreateDocument()
		{
			DeviceFixedConfigDocument document = new DeviceFixedConfigDocument();
			if (document == null)
			{
				return null;
			}
			if (!document.Initialize())
			{
				return null;
			}
			return document;
		}

		public override bool Reply(string reqUID, string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (key == null || vals == null)
			{
				return false;
			}
			// Replies to requests that are not pending are answered with true and are not passed
			// to the base class.
			if (!WaitRequestIDList.Contains(reqUID))
			{
				return true;
			}
			if (cmd == "getData_prm_val")
			{
				return ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);
			}
			return base.Reply(reqUID, cmd, key, vals, reqResult, progress, msg);
		}

		private bool ReplyGetPrmVal(string reqUID, Dictionary<string, object> key, List<Dictionary<string, object>> vals, uint reqResult, int progress, string msg)
		{
			if (vals == null || key == null)
			{
				return false;
			}
			// Progress replies keep the ID pending until the final result arrives.
			if (reqResult == (uint)Common.ResultCode.PROGRESS)
			{
				return true;
			}
			if (WaitRequestIDList.Contains(reqUID))
			{
				WaitRequestIDList.Remove(reqUID);
			}
			if (!key.ContainsKey("deviceGUID"))
			{
				return false;
			}
			string deviceGUID = key["deviceGUID"].ToString();
			// Values for another device are accepted but ignored.
			if (DeviceUID != deviceGUID)
			{
				return true;
			}

			foreach (var val in vals)
			{
				if (val.ContainsKey("prmAddr"))
				{
					string addr = val["prmAddr"].ToString();
					if (addr.Contains(PRM_ADDR_CHANNEL_NAME))
					{
						ChengedPrmValForChannelName(addr, val);
					}
				}
			}
			return true;
		}

		public override bool Notify(string cmd, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (cmd == "prm_val")
			{
				return NotifySetPrmVal(key, vals);
			}
			return base.Notify(cmd, key, vals);
		}

		private bool NotifySetPrmVal(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
		{
			if (!key.ContainsKey("deviceGUID"))
			{
				return false;
			}
			string deviceGUID = key["deviceGUID"].ToString();
			if (DeviceUID != deviceGUID)
			{
				return true;
			}

			foreach (var val in vals)
			{
				if (val.ContainsKey("prmAddr"))
				{
					string addr = val["prmAddr"].ToString();
					if (addr.Contains(PRM_ADDR_CHANNEL_NAME))
					{
						ChengedPrmValForChannelName(addr, val);
					}
				}
			}
			return true;
		}

		private bool ChengedPrmValForChannelName(string addr, Dictionary<string, object> val)
		{
			if (!val.ContainsKey("prmValue"))
			{
				return false;
			}
			string value = val["prmValue"].ToString();
			// Each object in the document receives the address and new value; SetPortToolTipName
			// decides what changes.
			foreach (GoObject obj in Document)
			{
				SetPortToolTipName(obj, addr, value);
			}

			return true;
		}
	}
}
