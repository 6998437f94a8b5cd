/*
 * Builds and runs the diagram toolbar for a DMEDrawView: a two-entry layer selector, a
 * logic-control toggle, a compile button, a device-mute toggle and a tools button that opens a
 * context menu. Button clicks and menu picks become calls on the view, except compile, which goes
 * straight to ConnectorInterface as a request for the view's device. State comes back in through
 * OnDeviceStatus, which switches which of compile and mute can be used, and through UpdateStatus,
 * which syncs the layer selector with the document's current sheet layer. Each Enable property
 * greys a button out and also attaches or detaches its handler, and the handlers check that flag
 * again before acting.
 */
using Designer.Common;
using Designer.Connector;
using Designer.UI;
using Northwoods.Go;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Designer.Diagram
{
	/// <summary>
	/// ツールバー（DSP DM 専用）
	/// </summary>
	internal class DMEToolBar	: DesignerToolBar
	{
		#region 定数
		/// <summary>
		/// Order matters: a layer's position in this list is the index used by the selector
		/// buttons, UpdateStatus, SwitchLayer and OnSelectLayerButton, so the audio layer is index
		/// 0 and the control layer is index 1.
		/// </summary>
		private	static	readonly	List<string>				LAYER_NAMES	= new List<string>() { DNVAL.SHEET_LAYER_AUDIO, DNVAL.SHEET_LAYER_CONTROL };
		#endregion
		
		#region フィールド変数
		private								DesignerToolBarSelectButtonGroup	m_layerButtonGroup;
		private								DesignerToolBarToggleButton			m_logicControlButton;
		private								DesignerToolBarButton				m_compileButton;
		private								DesignerToolBarToggleButton			m_devMuteButton;
		private								DesignerToolBarButton				m_toolsButton;
		private								ToolTip								m_toolTip;
		/// <summary>
		/// Local copy of the peak-hold state. Nothing in this class sets it except PeakHoldEnable.
		/// It decides the check mark in the tools menu and the value asked for on the next toggle.
		/// </summary>
		private								bool								m_peakHoldEnable;
		#endregion

		#region プロパティ
		public								bool								CompileEnable
											{
												get { return m_compileButton.Enabled; }
												// The handler is detached first and re-attached only
												// when the value is true. Removing a handler that is
												// not attached does nothing, so this setter leaves
												// at most one copy attached, and none while
												// disabled.
												set
												{
													m_compileButton.Enabled = value;
													m_compileButton.Click -= OnClickCompileButton;
													if (value == true) m_compileButton.Click += OnClickCompileButton;
												}
											}
		public								bool								LogicControl
											{
												get { return m_logicControlButton.Toggle; }
												set
												{
													// The Toggled handler is detached while Toggle is
													// assigned. Any Toggled event raised by setting the
													// state from code therefore does not reach
													// OnClickLogicControlButton and is not sent back to
													// the view.
													m_logicControlButton.Toggled -= OnClickLogicControlButton;
													m_logicControlButton.Toggle = value;
													m_logicControlButton.Toggled += OnClickLogicControlButton;
												}
											}

		public								bool								LogicControlEnable
											{
												get { return m_logicControlButton.Enabled; }
												set
												{
													m_logicControlButton.Enabled = value;
													// Same detach-then-attach pattern as CompileEnable,
													// but on the button's Click event rather than the
													// Toggled event that the constructor subscribes.
													m_logicControlButton.Click -= OnClickLogicControlButton;
													if (value == true) m_logicControlButton.Click += OnClickLogicControlButton;
												}
											}
		public								bool								DeviceMute
											{
												get { return m_devMuteButton.Toggle; }
												set
												{
													// Same guard as LogicControl: a mute state pushed in
													// from code is not echoed back to the view through
													// OnToolBarDeviceMute.
													m_devMuteButton.Toggled -= OnClickDeviceMuteButton;
													m_devMuteButton.Toggle = value;
													m_devMuteButton.Toggled += OnClickDeviceMuteButton;
												}
											}
		public								bool								DeviceMuteEnable
											{
												get { return m_devMuteButton.Enabled; }
												set
												{
													m_devMuteButton.Enabled = value;
													m_devMuteButton.Click -= OnClickDeviceMuteButton;
													if (value == true) m_devMuteButton.Click += OnClickDeviceMuteButton;
												}
											}
		public								bool								MenuEnable
											{
												get { return m_toolsButton.Enabled; }
												set
												{
													m_toolsButton.Enabled = value;
													m_toolsButton.Click -= OnClickToolsButton;
													if (value == true) m_toolsButton.Click += OnClickToolsButton;
												}
											}
		public								bool								PeakHoldEnable
											{
												get { return m_peakHoldEnable; }
												set { m_peakHoldEnable = value; }
											}
		#endregion

		#region コンストラクタ
		public	DMEToolBar(DMEDrawView view) : base(view)
		{
			m_toolTip = new ToolTip();

			// Gap between widgets: 6 run through the display scaling converter and truncated to an
			// int.
			int	space = (int)ScalingConverterInstance.instance().calculateByScale(6);

			m_layerButtonGroup			= new DesignerToolBarSelectButtonGroup("Layer", LAYER_NAMES);
			m_layerButtonGroup.Selected	+= OnSelectLayerButton;
			// The sequence of AddWidget calls sets the widget order. Each control is followed by a
			// spacer, and groups are separated by a line plus a spacer.
			AddWidget(m_layerButtonGroup);
			AddWidget(new DesignerToolBarSpacer(space));
			foreach (DesignerToolBarSelectButton bt in m_layerButtonGroup.Buttons) 
			{
				m_toolTip.SetToolTip(bt, "Switch Layers (Ctrl + PgUp)");
			}

			m_logicControlButton	= new DesignerToolBarToggleButton(
													SvgReaderInstance.instance().FromSVGIcon("logic", Designer.Properties.Resources.icon_logic, DesignerToolBarDefine.TEXT_FONT, 1.3f),
													SvgReaderInstance.instance().FromSVGIcon("logic_on", Designer.Properties.Resources.icon_logic_on, DesignerToolBarDefine.TEXT_FONT, 1.3f),
													SvgReaderInstance.instance().FromSVGIcon("logic_disable", Designer.Properties.Resources.icon_logic_disable, DesignerToolBarDefine.TEXT_FONT, 1.3f));
			m_logicControlButton.Toggled	+= OnClickLogicControlButton;
			AddWidget(m_logicControlButton);
			AddWidget(new DesignerToolBarSpacer(space));
			m_toolTip.SetToolTip(m_logicControlButton, "Control Function");


			AddWidget(new DesignerToolBarLine());
			AddWidget(new DesignerToolBarSpacer(space));


			m_compileButton	= new DesignerToolBarButton(
													"Compile",
													SvgReaderInstance.instance().FromSVGIcon("compile", Designer.Properties.Resources.icon_compile, DesignerToolBarDefine.TEXT_FONT, 1.3f),
													SvgReaderInstance.instance().FromSVGIcon("compile_disable", Designer.Properties.Resources.icon_compile_disable, DesignerToolBarDefine.TEXT_FONT, 1.3f));
			m_compileButton.Click	+= OnClickCompileButton;
			AddWidget(m_compileButton);
			AddWidget(new DesignerToolBarSpacer(space));
			m_toolTip.SetToolTip(m_compileButton, "Compile");


			AddWidget(new DesignerToolBarLine());
			AddWidget(new DesignerToolBarSpacer(space));


			m_devMuteButton	= new DesignerToolBarToggleButton(
													SvgReaderInstance.instance().FromSVGIcon("mute", Designer.Properties.Resources.icon_device_mute, DesignerToolBarDefine.TEXT_FONT, 1.1f),
													SvgReaderInstance.instance().FromSVGIcon("mute_on", Designer.Properties.Resources.icon_device_mute_on, DesignerToolBarDefine.TEXT_FONT, 1.1f),
													SvgReaderInstance.instance().FromSVGIcon("mute_disable", Designer.Properties.Resources.icon_device_mute_disable, DesignerToolBarDefine.TEXT_FONT, 1.1f));
			m_devMuteButton.Toggled	+= OnClickDeviceMuteButton;
			// Mute starts disabled. OnDeviceStatus enables it only when the device status is
			// online.
			m_devMuteButton.Enabled	= false;
			AddWidget(m_devMuteButton);
			AddWidget(new DesignerToolBarSpacer(space));
			m_toolTip.SetToolTip(m_devMuteButton, "Device Mute");

			AddWidget(new DesignerToolBarLine());
			AddWidget(new DesignerToolBarSpacer(space));

			m_toolsButton	= new DesignerToolBarButton(
													SvgReaderInstance.instance().FromSVGIcon("icon_tools", Designer.Properties.Resources.icon_tools, DesignerToolBarDefine.TEXT_FONT, 1f),
													SvgReaderInstance.instance().FromSVGIcon("icon_tools_disable", Designer.Properties.Resources.icon_tools_disable, DesignerToolBarDefine.TEXT_FONT, 1f));
			m_toolsButton.Click		+= OnClickToolsButton;
			AddWidget(m_toolsButton);
			m_toolTip.SetToolTip(m_toolsButton, "Tools");
		}
		#endregion


		#region パブリックメソッド
		/// <summary>
		/// スタータスの変更に対するツールバーの状態を更新する。
		/// </summary>
		/// <param name="status"></param>
		public	void	OnDeviceStatus(string status)
		{
			// This is an exact, case-sensitive match, so any other value, including null, counts
			// as offline. Online disables compile and enables mute, and offline does the reverse,
			// so this method never leaves both enabled.
			if ("online" == status)
			{
				this.CompileEnable				= false;
				this.DeviceMuteEnable			= true;
			}
			else
			{
				this.CompileEnable				= true;
				this.DeviceMuteEnable			= false;
			}
		}
		#endregion



		#region オーバーライドメソッド
		/// <summary>
		/// Colaborate GUIで最新状態に更新する。
		/// </summary>
		public	override	bool	UpdateStatus()
		{
			if (View == null) return false;
			DesignerDocument doc = ((GoView)View).Document as DesignerDocument;
			if (doc == null) return false;

			// IndexOf gives -1 when the document's layer is not in LAYER_NAMES, and that -1 is
			// passed to the group unchanged.
			int index = LAYER_NAMES.IndexOf(doc.SheetLayer);
			m_layerButtonGroup.SelectButtonIndex = index;

			return true;
		}
		#endregion

		#region 切り替えメソッド
		/// <summary>
		/// レイヤー切り替え
		/// </summary>
		/// <returns></returns>
		public	bool	SwitchLayer()
		{
			if (View == null) return false;
			DesignerDocument doc = ((GoView)View).Document as DesignerDocument;
			if (doc == null) return false;

			// Cycles to the next layer and wraps. With two names, index 0 becomes 1, and index 1
			// becomes 0 because 2 is not below the count. An unknown layer (-1) becomes 0.
			int index = LAYER_NAMES.IndexOf(doc.SheetLayer);
			if (index + 1 < LAYER_NAMES.Count)
			{
				index ++;
			}
			else
			{
				index = 0;
			}
			// Only the selector is changed here; the view's layer is set in OnSelectLayerButton,
			// not by this method.
			m_layerButtonGroup.SelectButtonIndex = index;

			return true;
		}
		#endregion
		
		
		#region ツールボタンイベントハンドリング
		/// <summary>
		/// レイヤーボタン押下時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnSelectLayerButton(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			// Guards against a selection index past the end of LAYER_NAMES.
			if (LAYER_NAMES.Count <= m_layerButtonGroup.SelectButtonIndex) return;

			string	newLayer = LAYER_NAMES[m_layerButtonGroup.SelectButtonIndex];
			
			// The new layer goes to the view as a single row keyed sheet_layer, together with an
			// empty key dictionary.
			Dictionary<string, object>	data = new Dictionary<string,object>();
			data.Add("sheet_layer", newLayer);
			view.SetSheetLayer(
				new Dictionary<string, object>(), 
				new List<Dictionary<string, object>>(){ data });
		}

		private	void	OnClickLogicControlButton(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			// Re-checks the enable flag, so the handler does nothing while the button is disabled,
			// whichever event invoked it.
			if (this.LogicControlEnable == false) return;
			view.OnToolBarLogicControl(m_logicControlButton.Toggle);
		}

		private	void	OnClickCompileButton(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			if (this.CompileEnable == false) return;
			
			
			// The compile request is addressed to the view's device and also carries that device
			// id in its line data under dev_uniq_id, with an empty row list.
			Dictionary<string, object>	line = new Dictionary<string,object>();
			line.Add("dev_uniq_id", view.DeviceUID);
			ConnectorInterface.request(view.DeviceUID, "sc_cmd:compile", line, new List<Dictionary<string, object>>());
		}

		/// <summary>
		/// デバイスミュートボタン押下時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private	void	OnClickDeviceMuteButton(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			if (this.DeviceMuteEnable == false) return;
			view.OnToolBarDeviceMute(m_devMuteButton.Toggle);
		}

		/// <summary>
		/// ツールズボタン押下時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private	void	OnClickToolsButton(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			// The Layer Link entry needs a DMEDocument, so a view whose document is of another
			// type gets no menu.
			DMEDocument	document = ((GoView)View).Document as DMEDocument;
			if (document == null) return;

			if (this.MenuEnable == false) return;

			// The sender is the control the menu is anchored to; a call from anything other than a
			// toolbar button is ignored.
			DesignerToolBarButton	tbButton = sender as DesignerToolBarButton;
			if (tbButton == null) return;


			Image	checkIcon = SvgReaderInstance.instance().FromSVGIcon("check", Designer.Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);
			
			// A new menu is built on every click, so the check marks reflect PeakHoldEnable and
			// LayerLink as they are when the menu opens.
			DesignerContextMenu contextMenu = new DesignerContextMenu(view)
			{
				Tag		= view,
				Font	= DNVAL.CONOBJECT_DEFAULT_LABEL_FONT
			};
			
			var	openRemoteControlList = new ToolStripMenuItem("Remote Control Setup List...", null, OnClickRemoteControlList);
			openRemoteControlList.Enabled = true;
			contextMenu.Items.Add(openRemoteControlList);

			var	openSDCardFile = new ToolStripMenuItem("SD Card File Manager...", null, OnClickSDCardFileManager);
			openSDCardFile.Enabled = true;
			contextMenu.Items.Add(openSDCardFile);


			contextMenu.Items.Add(new ToolStripSeparator());


			var	gpi = new ToolStripMenuItem("GPI", null);
			gpi.Enabled = true;
			contextMenu.Items.Add(gpi);

			var	gpiInput = new ToolStripMenuItem("GPI Input", null, OnClickGPIInput);
			gpiInput.Enabled = true;
			gpi.DropDownItems.Add(gpiInput);

			var	gpiOutput = new ToolStripMenuItem("GPI Output", null, OnClickGPIOutput);
			gpiOutput.Enabled = true;
			gpi.DropDownItems.Add(gpiOutput);

			var	midi = new ToolStripMenuItem("MIDI", null, OnClickMIDI);
			midi.Enabled = true;
			contextMenu.Items.Add(midi);
			


			contextMenu.Items.Add(new ToolStripSeparator());


			var	peakHold = new ToolStripMenuItem("Peak Hold", null);
			peakHold.Enabled = true;
			contextMenu.Items.Add(peakHold);

			// When peak hold is on, the entry gets both the check icon image and the Checked
			// state.
			var peakHoldToggle = new ToolStripMenuItem("ON / OFF", this.PeakHoldEnable ? checkIcon : null, OnClickPeakHoldEnable);
			peakHoldToggle.Checked = this.PeakHoldEnable;
			peakHoldToggle.Enabled = true;
			peakHold.DropDownItems.Add(peakHoldToggle);

			var	peakHoldReset = new ToolStripMenuItem("Reset", null, OnClickPeakHoldReset);
			peakHoldReset.Enabled = true;
			peakHold.DropDownItems.Add(peakHoldReset);

			contextMenu.Items.Add(new ToolStripSeparator());


			// Unlike the other entries, Layer Link is handled by the view directly rather than by
			// a handler in this toolbar.
			var	layerLink = new ToolStripMenuItem("Layer Link", document.LayerLink ? checkIcon : null, view.OnClickLayerLink)
			{
				Checked		= document.LayerLink,
				Enabled		= true
			};
			contextMenu.Items.Add(layerLink);
			
			// Point (0, Height) is relative to the button, so the menu's top-left corner sits at
			// the button's bottom-left corner.
			contextMenu.Show(tbButton, new Point(0, tbButton.Height));
		}


		/// <summary>
		/// リモートコントロールセットアップリスト編集画面起動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickRemoteControlList(object sender, EventArgs e)
		{
			DMEDrawView view = this.View as DMEDrawView;
			if (view == null) return;

			view.OpenRemoteControlListDialog();
		}

		/// <summary>
		/// SDカードファイル編集画面起動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickSDCardFileManager(object sender, EventArgs e)
		{
			DMEDrawView view = this.View as DMEDrawView;
			if (view == null) return;

			view.OpenSDCardFileManagerDialog();
		}

		/// <summary>
		/// GPI割り当て画面起動（入力用）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickGPIInput(object sender, EventArgs e)
		{
			DMEDrawView view = this.View as DMEDrawView;
			if (view == null) return;

			view.OpenGPIInputDialog();
		}

		/// <summary>
		/// GPI割り当て画面起動（出力用）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickGPIOutput(object sender, EventArgs e)
		{
			DMEDrawView view = this.View as DMEDrawView;
			if (view == null) return;

			view.OpenGPIOutputDialog();
		}

		/// <summary>
		/// MIDI設定（デバイス毎）画面起動
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickMIDI(object sender, EventArgs e)
		{
			DMEDrawView view = this.View as DMEDrawView;
			if (view == null) return;

			view.OpenMIDIDialog();
		}

		/// <summary>
		/// ピークホールド開始・終了要求
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickPeakHoldEnable(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			// Asks the view for the opposite of the stored flag. PeakHoldEnable itself is not
			// changed here, so the menu check follows whatever later sets the property.
			view.RequestSetPeakHold(!this.PeakHoldEnable);
		}

		/// <summary>
		/// ピークホールドリセット
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	OnClickPeakHoldReset(object sender, EventArgs e)
		{
			DMEDrawView	view = this.View as DMEDrawView;
			if (view == null) return;

			// The reset is sent whether or not peak hold is currently on.
			view.RequestResetPeakHold();
		}
		#endregion
	}
}
