/*
 * Builds the MRX device toolbar: a Compile button, a Gang Edit toggle, a label for the current
 * gang edit group, and a Tools button that opens a context menu. The enable properties switch each
 * button's Enabled state and also remove and re-add its Click handler, so turning a button off
 * also unsubscribes it. Button and menu clicks send a compile request through ConnectorInterface
 * or call the matching method on the MRXDrawView. The Tools menu is rebuilt on every click,
 * reading PeakHoldEnable, SetMCP1DropDownItems and view.CanProtectGroup at that moment. The peak
 * hold flag is only stored here; something outside this class must set it after the view changes
 * peak hold.
 */
using Northwoods.Go;
using Northwoods.Go.Draw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Connector;
using Designer.Common;
using Designer.Properties;
using Designer.UI;

namespace Designer.Diagram
{
    /// <summary>
    /// MRX ToolBarクラス
    /// </summary>
    internal class MRXToolBar : DeviceToolBar
    {
        /// <summary>
        /// ギャンググループのないものを示すラベルの値
        /// </summary>
        private const string GANG_EDIT_GROUP_NONE_LABEL = "";

        /// <summary>
        /// Compileボタン
        /// </summary>
        private DesignerToolBarButton       m_compileButton;

        /// <summary>
        /// ギャンググループ編集の有効無効ボタン
        /// </summary>
        private DesignerToolBarToggleButton m_gangEditGroupActiveButton;

        /// <summary>
        /// カレントギャンググループラベル
        /// </summary>
        private DesignerToolBarLabel m_currentGangEditGroupLabel;

        /// <summary>
        /// MRXメニューボタン
        /// </summary>
        private DesignerToolBarButton m_toolsButton;

        /// <summary>
        /// 文字列ツールチップ
        /// </summary>
        private ToolTip m_toolTip;

        /// <summary>
        /// ピークホールド有効フラグ
        /// </summary>
        private bool m_peakHoldEnable;

        /// <summary>
        /// Compileボタン有効フラグ
        /// </summary>
        public bool CompileEnable
        {
            get
            {
                // The button's Enabled state is the only record of this flag, so getter and setter
                // always agree.
                return m_compileButton.Enabled;
            }
            set
            {
                m_compileButton.Enabled = value;
                // Removing first means that setting true twice still leaves one subscription.
                // Removing a handler that is not attached does nothing in C#.
                m_compileButton.Click -= OnClickCompileButton;
                if (value == true)
                {
                    m_compileButton.Click += OnClickCompileButton;
                }
            }
        }

        /// <summary>
        /// ギャンググループ編集の有効 / 無効フラグ
        /// </summary>
        public bool GangEditGroupActive
        {
            get
            {
                return m_gangEditGroupActiveButton.Toggle;
            }
            set
            {
                // Toggled is detached while Toggle is assigned, so any Toggled event raised by
                // that assignment is not handled by OnClickGangEditGroupActiveButton.
                m_gangEditGroupActiveButton.Toggled -= OnClickGangEditGroupActiveButton;
                m_gangEditGroupActiveButton.Toggle = value;
                m_gangEditGroupActiveButton.Toggled += OnClickGangEditGroupActiveButton;
            }
        }

        /// <summary>
        /// ギャンググループ編集の有効ボタンの有効 / 無効フラグ
        /// </summary>
        public bool GangEditGroupActiveEnable
        {
            get
            {
                return m_gangEditGroupActiveButton.Enabled;
            }
            set
            {
                m_gangEditGroupActiveButton.Enabled = value;
                // This setter manages only the Click subscription. The Toggled subscription is set
                // in the constructor and managed by GangEditGroupActive.
                m_gangEditGroupActiveButton.Click -= OnClickGangEditGroupActiveButton;
                if (value == true)
                {
                    m_gangEditGroupActiveButton.Click += OnClickGangEditGroupActiveButton;
                }
            }
        }

        /// <summary>
        /// カレントギャンググループの表示文字列
        /// </summary>
        public string CurrentGangEditGroupLabel
        {
            get
            {
                return m_currentGangEditGroupLabel.LabelText;
            }
            set
            {
                string str = (value == GANG_EDIT_GROUP_NONE_LABEL) ? GANG_EDIT_GROUP_NONE_LABEL : value;
                m_currentGangEditGroupLabel.LabelText = str;
                // The tooltip is set on the inner Label control, as in the constructor, and kept
                // equal to the text shown.
                m_toolTip.SetToolTip(m_currentGangEditGroupLabel.Label, str);
            }
        }

        /// <summary>
        /// MRXメニューボタンの有効 / 無効フラグ
        /// </summary>
        public bool MenuEnable
        {
            get
            {
                return m_toolsButton.Enabled;
            }
            set
            {
                m_toolsButton.Enabled = value;
                m_toolsButton.Click -= OnClickToolsButton;
                if (value == true)
                {
                    m_toolsButton.Click += OnClickToolsButton;
                }
            }
        }

        /// <summary>
        /// ピークホールドの有効 / 無効フラグ
        /// </summary>
        public bool PeakHoldEnable
        {
            get
            {
                return m_peakHoldEnable;
            }
            set
            {
                // Storing the flag changes nothing on screen. The next Tools menu built reads it
                // to decide the check mark on ON / OFF.
                m_peakHoldEnable = value;
            }
        }

        /// <summary>
        /// ギャンググループコントローラ
        /// </summary>
        private DeviceFreeConfigGangEditGroupViewController GangEditGroupViewController
        {
            get
            {
                // Returns null when the toolbar's view is not an MRXDrawView.
                MRXDrawView view = View as MRXDrawView;
                if (view == null)
                {
                    return null;
                }
                return view.GangEditGroupViewController;
            }
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">GoView</param>
        public MRXToolBar(MRXDrawView view) : base(view)
        {
            m_toolTip = new ToolTip();

            // The 6-unit gap is converted through ScalingConverterInstance, so spacers grow with
            // the display scale; the label width of 150 below is scaled the same way.
            int spacerWidth = (int)ScalingConverterInstance.instance().calculateByScale(6);

            { // Compile Button
                m_compileButton = new DesignerToolBarButton("Compile",
                    SvgReaderInstance.instance().FromSVGIcon("compile", Resources.icon_compile, DesignerToolBarDefine.TEXT_FONT, 1.3f),
                    SvgReaderInstance.instance().FromSVGIcon("compile_disable", Resources.icon_compile_disable, DesignerToolBarDefine.TEXT_FONT, 1.3f));
                // The handler is attached at construction, so the button responds before
                // CompileEnable is first assigned. Later false assignments detach it.
                m_compileButton.Click += OnClickCompileButton;

                // widgetに追加
                this.AddWidget(m_compileButton);
                this.AddWidget(new DesignerToolBarSpacer(spacerWidth));

                m_toolTip.SetToolTip(m_compileButton, "Compile");
            }

            // A vertical line separates the Compile group from the gang edit controls, with a
            // spacer after it for padding.
            AddWidget(new DesignerToolBarLine());

            AddWidget(new DesignerToolBarSpacer(spacerWidth));

            { // Gang Edit Group Active Button
                m_gangEditGroupActiveButton = new DesignerToolBarToggleButton("Gang Edit");

                // The gang edit button reports changes through Toggled, whose handler reads the
                // button's Toggle state.
                m_gangEditGroupActiveButton.Toggled += OnClickGangEditGroupActiveButton;

                // widgetに追加
                AddWidget(m_gangEditGroupActiveButton);
                AddWidget(new DesignerToolBarSpacer(spacerWidth));

                m_toolTip.SetToolTip(m_gangEditGroupActiveButton, "Gang Edit Group Active");
            }
            { // Current Gang Edit Group Label
                // The label starts with the no-group value, and its tooltip below is given the
                // same value.
                m_currentGangEditGroupLabel = new DesignerToolBarLabel(GANG_EDIT_GROUP_NONE_LABEL, 
                    (int)ScalingConverterInstance.instance().calculateByScale(150));

                // widgetに追加
                AddWidget(m_currentGangEditGroupLabel);
                AddWidget(new DesignerToolBarSpacer(spacerWidth));

                m_toolTip.SetToolTip(m_currentGangEditGroupLabel.Label, GANG_EDIT_GROUP_NONE_LABEL);
            }

            AddWidget(new DesignerToolBarLine());

            AddWidget(new DesignerToolBarSpacer(spacerWidth));

            { // Mrx Button
                // The Tools button has icons only, with no text caption, unlike Compile.
                m_toolsButton = new DesignerToolBarButton(
                    SvgReaderInstance.instance().FromSVGIcon("icon_tools", Resources.icon_tools, DesignerToolBarDefine.TEXT_FONT, 1f),
                    SvgReaderInstance.instance().FromSVGIcon("icon_tools_disable", Resources.icon_tools_disable, DesignerToolBarDefine.TEXT_FONT, 1f));
                m_toolsButton.Click += OnClickToolsButton;
                
                // widgetに追加
                AddWidget(m_toolsButton);

                m_toolTip.SetToolTip(m_toolsButton, "Tools");
            }
        }

        /// <summary>
        /// デバイスステータス通知コールバック
        /// </summary>
        /// <param name="status">デバイスステータス</param>
        public void OnDeviceStatus(string status)
        {
            // Compile is enabled for any status other than JsonTag.ONLINE, including null or an
            // unknown string. The RM microphone toolbar uses the opposite rule for its mute
            // button.
            if(status == JsonTag.ONLINE)
            {
                CompileEnable = false;
            }
            else
            {
                CompileEnable = true;
            }
        }

        /// <summary>
        /// 各ボタンの状態更新を行う
        /// </summary>
        /// <returns>true:実行成功 false：実行失敗</returns>
        public override bool UpdateStatus()
        {
            // Only checks that a view is attached and its document is a DesignerDocument; no
            // button state is changed here.
            if (View == null)
            {
                return false;
            }

            if (!(View.Document is DesignerDocument))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compileボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickCompileButton(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Checked again because the handler can still run from a subscription made before the
            // button was disabled.
            if (!CompileEnable)
            {
                return;
            }

            Dictionary<string, object> cmd = new Dictionary<string, object>();
            cmd.Add(JsonTag.TAG_DEV_UNIQ_ID, view.DeviceUID);

            // The device UID is used as the request ID here. The return value is not checked and
            // nothing is added to a wait list.
            ConnectorInterface.request(view.DeviceUID, "sc_cmd:compile", cmd, new List<Dictionary<string, object>>());
        }

        /// <summary>
        /// ギャンググループ編集有効ボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickGangEditGroupActiveButton(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            if (!GangEditGroupActiveEnable)
            {
                return;
            }

            // The view receives the button's Toggle value as it stands when the event fires.
            view.OnToolBarGangEditGroupActive(m_gangEditGroupActiveButton.Toggle);
        }

        /// <summary>
        /// Toolsボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickToolsButton(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // The menu opens only when the view is an MRXDrawView, the document is an MRXDocument,
            // the menu is enabled, and the sender is a toolbar button.
            MRXDocument document = View.Document as MRXDocument;
            if (document == null)
            {
                return;
            }

            if (!MenuEnable)
            {
                return;
            }

            // The clicked button is the anchor for placing the menu.
            DesignerToolBarButton button = sender as DesignerToolBarButton;
            if (button == null)
            {
                return;
            }

            // The check icon is loaded on each open and is used only for the Peak Hold ON / OFF
            // item when the flag is set.
            Image icon_check = SvgReaderInstance.instance().FromSVGIcon("check", Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);

            // メニューのコンテキストを作る
            DesignerContextMenu menu = new DesignerContextMenu(view) { Tag = view, Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT };

            {
                // Remote Control List
                ToolStripMenuItem remoteControlListMenu = new ToolStripMenuItem("Remote Control Setup List...", null, OnClickRemoteControlList);
                remoteControlListMenu.Enabled = true;
                menu.Items.Add(remoteControlListMenu);
            }
            {
                // Wav File Manager
                ToolStripMenuItem wavFileSelectMenu = new ToolStripMenuItem("Wav File Manager...", null, OnClickSDCardFileManager);
                wavFileSelectMenu.Enabled = true;
                menu.Items.Add(wavFileSelectMenu);
            }
            {
                // Scheduler
                ToolStripMenuItem schedulerMenu = new ToolStripMenuItem("Scheduler...", null, OnClickScheduler);
                schedulerMenu.Enabled = true;
                menu.Items.Add(schedulerMenu);
            }

            menu.Items.Add(new ToolStripSeparator());

            {
                // GPI
                ToolStripMenuItem gpiMenu = new ToolStripMenuItem("GPI", null);
                gpiMenu.Enabled = true;
                menu.Items.Add(gpiMenu);

                {
                    // GPI Input
                    ToolStripMenuItem inputMenu = new ToolStripMenuItem("GPI Input", null, OnClickGPIInput);
                    inputMenu.Enabled = true;
                    gpiMenu.DropDownItems.Add(inputMenu);
                }
                {
                    // GPI Output
                    ToolStripMenuItem outputMenu = new ToolStripMenuItem("GPI Output", null, OnClickGPIOutput);
                    outputMenu.Enabled = true;
                    gpiMenu.DropDownItems.Add(outputMenu);
                }
            }
            {
                // External Events
                ToolStripMenuItem externalEventsMenu = new ToolStripMenuItem("External Events...", null, OnClickExternalEvents);
                externalEventsMenu.Enabled = true;
                menu.Items.Add(externalEventsMenu);
            }
            {
                // MCP1
                ToolStripMenuItem mcpMenu = new ToolStripMenuItem("MCP1", null);
                menu.Items.Add(mcpMenu);
                // The MCP1 item is added first and then handed to SetMCP1DropDownItems. Its
                // enabled state is whatever that call returns.
                mcpMenu.Enabled = SetMCP1DropDownItems(mcpMenu);
            }

            menu.Items.Add(new ToolStripSeparator());

            {
                // Install Speech Privacy File
                ToolStripMenuItem speechPrivacyMenu = new ToolStripMenuItem("Install Speech Privacy File...", null, OnClickInstallSpeechPrivacy);
                speechPrivacyMenu.Enabled = true;
                menu.Items.Add(speechPrivacyMenu);
            }

            menu.Items.Add(new ToolStripSeparator());

            {
                // Peak Hold
                ToolStripMenuItem peakHoldMenu = new ToolStripMenuItem("Peak Hold", null);
                peakHoldMenu.Enabled = true;
                menu.Items.Add(peakHoldMenu);
                {
                    // ON / OFF
                    ToolStripMenuItem peakHoldEnable = new ToolStripMenuItem("ON / OFF", (PeakHoldEnable)? icon_check: null, OnClickPeakHoldEnable);
                    // The image and the Checked state both come from the stored flag at the moment
                    // the menu is built.
                    peakHoldEnable.Checked = PeakHoldEnable;
                    peakHoldEnable.Enabled = true;
                    peakHoldMenu.DropDownItems.Add(peakHoldEnable);
                }
                {
                    // Reset
                    ToolStripMenuItem peakHoldReset = new ToolStripMenuItem("Reset", null, OnClickPeakHoldReset);
                    peakHoldReset.Enabled = true;
                    peakHoldMenu.DropDownItems.Add(peakHoldReset);
                }
            }

            menu.Items.Add(new ToolStripSeparator());

            {
                // Protect User Defined Block
                ToolStripMenuItem protectComponentBlockMenu = new ToolStripMenuItem("Protect User Defined Block", null, OnClickProtectComponentBlock);
                // Protect User Defined Block is enabled only when view.CanProtectGroup returns
                // true when the menu opens.
                protectComponentBlockMenu.Enabled = view.CanProtectGroup();
                menu.Items.Add(protectComponentBlockMenu);
            }

            // The point is in the button's coordinates: x 0 and y equal to the button's height put
            // the menu's top-left corner at the button's bottom-left corner.
            menu.Show(button, new Point(0, button.Height));
        }

        /// <summary>
        /// Remote Control Listメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickRemoteControlList(object sender, EventArgs e)
        {
            // Each menu handler below needs an MRXDrawView and only forwards to one view method.
            // The view opens the dialog or sends the request.
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the remote control setup list held by the view.
            view.OpenRemoteControlListDialog();
        }

        /// <summary>
        /// SDCard File Managerメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickSDCardFileManager(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the file manager dialog used for Wav files.
            view.OpenSDCardFileManagerDialog();
        }

        /// <summary>
        /// Schedulerメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickScheduler(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the scheduler dialog.
            view.OpenSchedulerDialog();
        }

        /// <summary>
        /// GPI Inputメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickGPIInput(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the GPI input dialog.
            view.OpenGPIInputDialog();
        }

        /// <summary>
        /// GPI Outputメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickGPIOutput(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the GPI output dialog.
            view.OpenGPIOutputDialog();
        }

        /// <summary>
        /// External Eventsメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickExternalEvents(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the external events dialog.
            view.OpenExternalEventsDialog();
        }

        /// <summary>
        /// Install Speech Privacy Fileメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickInstallSpeechPrivacy(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the speech privacy file install dialog.
            view.OpenInstallSpeechPrivacyDialog();
        }

        /// <summary>
        /// Peak Holdの有効 / 無効メニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickPeakHoldEnable(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Asks the view for the opposite of the stored flag without changing it. For example,
            // with PeakHoldEnable false the request is true, and the check mark changes only after
            // PeakHoldEnable is set to true.
            view.RequestSetPeakHold(!PeakHoldEnable);
        }

        /// <summary>
        /// Peak Holdリセットメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickPeakHoldReset(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Sends the peak hold reset through the view; no toolbar state changes.
            view.RequestResetPeakHold();
        }

        /// <summary>
        /// Protect Component Blockメニュークリックイベント
        /// </summary>
        /// <param name="sender">イベントが発行されたオブジェクト</param>
        /// <param name="e">EventArgs</param>
        private void OnClickProtectComponentBlock(object sender, EventArgs e)
        {
            MRXDrawView view = View as MRXDrawView;
            if (view == null)
            {
                return;
            }

            // Opens the dialog for protecting a user defined block.
            view.OpenProtectComponentBlockDialog();
        }
    }
}
