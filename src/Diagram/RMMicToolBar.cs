/*
 * Builds the RM microphone toolbar, which has a single Mic Mute toggle that is usable only while
 * the device status is JsonTag.ONLINE. Toggling forwards the new state to
 * RMDrawView.OnToolBarMicMuteAll. A left press with Control held instead asks the device, through
 * ConnectorInterface.get, for a drag string for the mute-all parameter and starts a drag with it.
 */
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Common;
using Designer.Properties;

namespace Designer.Diagram
{
    /// <summary>
    /// RM Microphone Toolbarクラス
    /// </summary>
    internal class RMMicToolBar : DesignerToolBar
    {
        /// <summary>
        /// MicMuteボタン
        /// </summary>
        private DesignerToolBarToggleButton m_micMuteButton;

        /// <summary>
        /// 文字列ツールチップ
        /// </summary>
        private ToolTip m_toolTip;

        /// <summary>
        /// ミュート状態フラグ
        /// </summary>
        public bool MicMute
        {
            get
            {
                return m_micMuteButton.Toggle;
            }
            set
            {
                // Toggled is detached while Toggle is assigned, so any Toggled event raised by
                // that assignment does not reach OnClickMicMute.
                m_micMuteButton.Toggled -= OnClickMicMute;
                m_micMuteButton.Toggle = value;
                m_micMuteButton.Toggled += OnClickMicMute;
            }
        }
        
        /// <summary>
        /// MicMuteボタンの有効 / 無効フラグ
        /// </summary>
        public bool MicMuteEnable
        {
            get
            {
                return m_micMuteButton.Enabled;
            }
            set
            {
                m_micMuteButton.Enabled = value;
                // Removing before adding keeps at most one Click subscription when true is set
                // repeatedly.
                m_micMuteButton.Click -= OnClickMicMute;
                if (value == true)
                {
                    m_micMuteButton.Click += OnClickMicMute;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">GoView</param>
        public RMMicToolBar(RMDrawView view) : base(view)
        {
            m_toolTip = new ToolTip();

            { // Mic Mute Button
                m_micMuteButton = new DesignerToolBarToggleButton(
                    SvgReaderInstance.instance().FromSVGIcon("mic_mute", Resources.icon_mic_mute, DesignerToolBarDefine.TEXT_FONT, 0.8f),
                    SvgReaderInstance.instance().FromSVGIcon("mic_mute_on", Resources.icon_mic_mute_on, DesignerToolBarDefine.TEXT_FONT, 0.8f),
                    SvgReaderInstance.instance().FromSVGIcon("mic_mute_disable", Resources.icon_mic_mute_disable, DesignerToolBarDefine.TEXT_FONT, 0.8f));

                m_micMuteButton.Toggled += OnClickMicMute;

                // The button starts disabled through Enabled directly, so no Click handler is
                // attached until OnDeviceStatus reports ONLINE.
                m_micMuteButton.Enabled = false;

                // MouseDown is subscribed apart from the enable flag, so Ctrl+drag is handled in
                // any state.
                m_micMuteButton.MouseDown += OnMouseDownMicMute;

                // widgetに追加
                AddWidget(m_micMuteButton);
                m_toolTip.SetToolTip(m_micMuteButton, "Mic Mute");
            }
        }

        /// <summary>
        /// デバイスステータス通知コールバック
        /// </summary>
        /// <param name="status">デバイスステータス</param>
        public void OnDeviceStatus(string status)
        {
            // Only the exact JsonTag.ONLINE status enables mute; any other value, including null,
            // disables it.
            if (status == JsonTag.ONLINE)
            {
                MicMuteEnable = true;
            }
            else
            {
                MicMuteEnable = false;
            }
        }

        /// <summary>
        /// Mic Muteボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickMicMute(object sender, EventArgs e)
        {
            RMDrawView view = View as RMDrawView;
            if (view == null)
            {
                return;
            }

            // Checked again because the Toggled subscription stays attached while the button is
            // disabled.
            if (!MicMuteEnable)
            {
                return;
            }

            view.OnToolBarMicMuteAll(m_micMuteButton.Toggle);
        }

        /// <summary>
        /// Mic Muteボタンマウス押下イベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnMouseDownMicMute(object sender, MouseEventArgs e)
        {
            // Only a left press with Control held starts a drag; any other press is left to the
            // button's normal handling.
            if (e.Button == MouseButtons.Left && (ModifierKeys & Keys.Control) == Keys.Control)
            {
                string dragTargetObjectGuid="";

                if (GetParameterDragString(RMDrawView.PRM_ADDR_MIC_MUTE_ALL, ref dragTargetObjectGuid))
                {
                    // The drag carries the device-supplied string as its data and allows every
                    // drop effect.
                    m_micMuteButton.DoDragDrop(dragTargetObjectGuid, DragDropEffects.All);
                }
            }
        }

        /// <summary>
        /// デバイスに対してドラッグ元情報を要求する
        /// </summary>
        /// <param name="prmAddr">パラメータアドレス</param>
        /// <param name="dragStr">ドラッグ元情報格納用文字列</param>
        /// <returns>true:成功 false:失敗</returns>
        private bool GetParameterDragString(string prmAddr, ref string dragStr)
        {
            // Returns false for a non-RM view, a failed get, an empty reply, a null first entry,
            // or a missing data attribute. In each failing case dragStr is left unchanged.
            RMDrawView view = View as RMDrawView;
            if (view == null)
            {
                return false;
            }

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add(JsonTag.TAG_DEV_UNIQ_ID, view.DeviceUID);
            key.Add(JsonTag.TAG_PRM_ADDRESS, prmAddr);

            // The get fills vals by reference with the reply for this device and parameter
            // address.
            if (!ConnectorInterface.get("view_get_prm_drag_string", key, ref vals))
            {
                // 値取得失敗
                return false;
            }

            int cnt = vals.Count();
            if (cnt <= 0)
            {
                return false;
            }

            // Only the first returned entry is used; any further entries are ignored.
            Dictionary<string, object> val = vals.First();
            if (val == null)
            {
                return false;
            }

            if (!val.ContainsKey(JsonTag.ATTR_DATA))
            {
                return false;
            }

            dragStr = val[JsonTag.ATTR_DATA].ToString();

            return true;
        }
    }
}
