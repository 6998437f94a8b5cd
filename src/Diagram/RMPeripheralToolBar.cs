/*
 * Toolbar holding a single mic-mute toggle for an RMDrawView. Toggling the button calls the view's
 * mute-all handler with the new state. Ctrl plus left mouse press fetches a drag string for the
 * mute-all parameter from the connector and starts a drag-drop with it. The button starts
 * disabled, and OnDeviceStatus enables it only for the status "online".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Northwoods.Go;

namespace Designer.Diagram
{
	/// <summary>
	/// 周辺ディスプレイ用ツールバー.
	/// </summary>
	class RMPeripheralToolBar : DesignerToolBar
	{
		private DesignerToolBarToggleButton m_micMuteButton;

		private System.Windows.Forms.ToolTip m_toolTip;

		public bool MicMute
		{
			get
			{
				return m_micMuteButton.Toggle;
			}
			set
			{
				// The handler is detached while the state changes, so setting the toggle from code
				// does not call OnClickMicMute and send a mute command back to the view.
				m_micMuteButton.Toggled -= new EventHandler(OnClickMicMute);
				m_micMuteButton.Toggle = value;
				m_micMuteButton.Toggled += new EventHandler(OnClickMicMute);
			}
		}

		public bool MicMuteEnable
		{
			get
			{
				return m_micMuteButton.Enabled;
			}
			set
			{
				m_micMuteButton.Enabled = value;
				// The Click handler is removed before it is added again, so repeated enabling
				// never attaches it twice, and it stays attached only while the button is enabled.
				m_micMuteButton.Click -= new EventHandler(OnClickMicMute);
				if (value)
				{
					m_micMuteButton.Click += new EventHandler(OnClickMicMute);
				}
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="view">対象のビュー.</param>
		public RMPeripheralToolBar(RMDrawView view)
			: base(view)
		{
			m_toolTip = new System.Windows.Forms.ToolTip();

			// 全ミュートボタン
			m_micMuteButton = new DesignerToolBarToggleButton(
				Common.SvgReaderInstance.instance().FromSVGIcon("mic_mute", Properties.Resources.icon_mic_mute, DesignerToolBarDefine.TEXT_FONT, 0.8f),
				Common.SvgReaderInstance.instance().FromSVGIcon("mic_mute_on", Properties.Resources.icon_mic_mute_on, DesignerToolBarDefine.TEXT_FONT, 0.8f),
				Common.SvgReaderInstance.instance().FromSVGIcon("mic_mute_disable", Properties.Resources.icon_mic_mute_disable, DesignerToolBarDefine.TEXT_FONT, 0.8f)
			);
			m_micMuteButton.Toggled += new EventHandler(OnClickMicMute);
			m_micMuteButton.Enabled = false;
			m_micMuteButton.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDownMicMute);

			AddWidget(m_micMuteButton);
			
			m_toolTip.SetToolTip(m_micMuteButton, "Mic Mute");
		}

		/// <summary>
		/// 接続状態を受け取る
		/// </summary>
		/// <param name="status">"online" or "offline" とする</param>
		public void OnDeviceStatus(string status)
		{
			if (status == "online")
			{
				MicMuteEnable = true;
			}
			else
			{
				MicMuteEnable = false;
			}
		}

		/// <summary>
		/// ミュートボタンが押されたら
		/// </summary>
		private void OnClickMicMute(System.Object sender, EventArgs e)
		{
			RMDrawView view = View as RMDrawView;
			if (view == null)
			{
				return;
			}
			// Events that arrive while the button is disabled are dropped here.
			if (!MicMuteEnable)
			{
				return;
			}
			view.OnToolBarMicMuteAll(m_micMuteButton.Toggle);
		}

		private void OnMouseDownMicMute(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a left press with the Control key held starts a drag; other presses are left to
			// the normal toggle handling.
			if (   e.Button == System.Windows.Forms.MouseButtons.Left
				&& (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control
			){
				string str = "";
				if (GetParameterDragString(RMDrawView.PRM_ADDR_MIC_MUTE_ALL, ref str))
				{
					m_micMuteButton.DoDragDrop(str, System.Windows.Forms.DragDropEffects.All);
				}
			}
		}

		private bool GetParameterDragString(string prmAddr, ref string dragStr)
		{
			RMDrawView view = View as RMDrawView;
			if (view == null)
			{
				return false;
			}

			List<Dictionary<string, object>> resultValList = new List<Dictionary<string, object>>();
			Dictionary<string, object> keyList = new Dictionary<string, object>();
			keyList.Add("dev_uniq_id", view.DeviceUID);
			keyList.Add("prm_address", prmAddr);
			// A synchronous get. The first result entry's "data" value becomes the drag string. An
			// empty result, a null entry or a missing key returns false and leaves dragStr
			// unchanged.
			if (!Connector.ConnectorInterface.get("view_get_prm_drag_string", keyList, ref resultValList))
			{
				return false;
			}
			if (resultValList.Count() <= 0)
			{
				return false;
			}
			Dictionary<string, object> val = resultValList.First();
			if (val == null)
			{
				return false;
			}
			if (!val.ContainsKey("data"))
			{
				return false;
			}
			dragStr = val["data"].ToString();
			return true;
		}
	}
}
