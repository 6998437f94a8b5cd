/*
 * Builds a toolbar for an RMDrawView that opens the view's audio tuning, Bluetooth, dialer, SIP
 * and transport editors. It also mutes microphones all at once, by group one to eight or for
 * ungrouped inputs, and opens a Tools menu. The constructor creates every widget, wires its
 * handlers and adds it with its tooltip and spacers. OnDeviceStatus later turns the audio tuning,
 * All and group mute buttons on or off as the device goes online or not. Click and toggle handlers
 * cast View to RMDrawView and forward the request or mute state to it, doing nothing when the cast
 * fails; Ctrl plus left mouse down on a mute button fetches a parameter drag string through
 * GetParameterDragString and starts a drag with it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Common;
using Designer.Connector;
using Designer.UI;

namespace Designer.Diagram
{
    /// <summary>
    /// Holds one field per widget so the properties and handlers can identify a button by reference
    /// and read or change its Enabled and Toggle state from outside.
    /// </summary>
    class RMCRToolBar : DesignerToolBar
    {
        /// <summary>
        /// Opens the automatic audio tuning dialog, deferred through m_oneShotTimer; starts
        /// disabled until OnDeviceStatus reports online.
        /// </summary>
        private DesignerToolBarButton m_automaticAudioTuning;
        private DesignerToolBarButton m_bluetoothButton;
        private DesignerToolBarButton m_dialerButton;
        private DesignerToolBarButton m_sipButton;
        private DesignerToolBarButton m_transportButton;

        /// <summary>
        /// Mutes all microphones; OnClickAllMicMute sends its toggle state to the view, and a
        /// Ctrl-drag offers the PRM_ADDR_MIC_MUTE_ALL parameter.
        /// </summary>
        private DesignerToolBarToggleButton m_micMuteAllButton;

        /// <summary>
        /// Group mute buttons 1 to 8 share OnClickMicMute and OnMouseDownMicMute, which tell them
        /// apart by comparing the sender against these fields.
        /// </summary>
        private DesignerToolBarToggleButton m_micMute1Button;
        private DesignerToolBarToggleButton m_micMute2Button;
        private DesignerToolBarToggleButton m_micMute3Button;
        private DesignerToolBarToggleButton m_micMute4Button;
        private DesignerToolBarToggleButton m_micMute5Button;
        private DesignerToolBarToggleButton m_micMute6Button;
        private DesignerToolBarToggleButton m_micMute7Button;
        private DesignerToolBarToggleButton m_micMute8Button;
        
        /// <summary>
        /// Mutes ungrouped inputs; a Ctrl-drag offers PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL.
        /// OnDeviceStatus does not touch it, so it stays disabled until UngroupedAllMicMuteEnable
        /// is set to true.
        /// </summary>
        private DesignerToolBarToggleButton m_micMuteUGAllButton;

        private DesignerToolBarButton m_toolsButton;

        /// <summary>
        /// One ToolTip component supplies the hover text for every button registered in the
        /// constructor.
        /// </summary>
        private ToolTip m_toolTip;

        /// <summary>
        /// Shown as the check state of the Tools menu item; only the EnableAUXINForStPlayback
        /// setter changes it, not the menu click.
        /// </summary>
        private bool m_enableAUXInForStPlayback = false;

        /// <summary>
        /// Non-null only between the first audio tuning click and the Tick that opens the dialog;
        /// OnClickAutomaticAudioTuningButton uses its null state to decide which of the two phases
        /// it is in.
        /// </summary>
        Timer m_oneShotTimer = null;

        /// <summary>
        /// Enabling attaches the click handler and disabling detaches it. Because C# ignores
        /// removal of a handler that is not attached, removing before adding keeps repeated true
        /// assignments from stacking several copies that would each run per click.
        /// </summary>
        public bool AutomaticAudioTuningEnable { 
            get
            {
                return m_automaticAudioTuning.Enabled;
            }
            set
            {
                m_automaticAudioTuning.Enabled = value;
                m_automaticAudioTuning.Click -= OnClickAutomaticAudioTuningButton;

                if (value == true)
                {
                    m_automaticAudioTuning.Click += OnClickAutomaticAudioTuningButton;
                }
            }
        }
        /// <summary>
        /// Sets the displayed mute state without reporting it back to the view: Toggled is detached
        /// around the assignment, so any Toggled event the change raises does not reach
        /// OnClickAllMicMute.
        /// </summary>
        public bool AllMicMute {
            get
            {
                return m_micMuteAllButton.Toggle;
            }
            set
            {
                m_micMuteAllButton.Toggled -= OnClickAllMicMute;
                m_micMuteAllButton.Toggle = value;
                m_micMuteAllButton.Toggled += OnClickAllMicMute;
            }
        }
        /// <summary>
        /// Attaches OnClickAllMicMute to Click when enabled, in addition to the Toggled
        /// subscription made in the constructor; the remove-then-add pair keeps at most one Click
        /// subscription from this setter. OnClickAllMicMute also reads this value and returns while
        /// it is false.
        /// </summary>
        public bool AllMicMuteEnable {
            get
            {
                return m_micMuteAllButton.Enabled;
            }
            set
            {
                m_micMuteAllButton.Enabled = value;
                m_micMuteAllButton.Click -= OnClickAllMicMute;

                if (value == true)
                {
                    m_micMuteAllButton.Click += OnClickAllMicMute;
                }
            }
        }
        /// <summary>
        /// Mirrors the group 1 state without calling the view, using the same detach, assign,
        /// reattach order as AllMicMute.
        /// </summary>
        public bool Mic1Mute {
            get
            {
                return m_micMute1Button.Toggle;
            }
            set
            {
                m_micMute1Button.Toggled -= OnClickMicMute;
                m_micMute1Button.Toggle = value;
                m_micMute1Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 1 enable switch; while false, the missing Click subscription and the Enabled check
        /// in OnClickMicMute both keep the view from being called.
        /// </summary>
        public bool Mic1MuteEnable {
            get
            {
                return m_micMute1Button.Enabled;
            }
            set
            {
                m_micMute1Button.Enabled = value;
                m_micMute1Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute1Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 2 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic2Mute {
            get
            {
                return m_micMute2Button.Toggle;
            }
            set
            {
                m_micMute2Button.Toggled -= OnClickMicMute;
                m_micMute2Button.Toggle = value;
                m_micMute2Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 2 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic2MuteEnable {
            get
            {
                return m_micMute2Button.Enabled;
            }
            set
            {
                m_micMute2Button.Enabled = value;
                m_micMute2Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute2Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 3 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic3Mute {
            get
            {
                return m_micMute3Button.Toggle;
            }
            set
            {
                m_micMute3Button.Toggled -= OnClickMicMute;
                m_micMute3Button.Toggle = value;
                m_micMute3Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 3 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic3MuteEnable {
            get
            {
                return m_micMute3Button.Enabled;
            }
            set
            {
                m_micMute3Button.Enabled = value;
                m_micMute3Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute3Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 4 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic4Mute {
            get
            {
                return m_micMute4Button.Toggle;
            }
            set
            {
                m_micMute4Button.Toggled -= OnClickMicMute;
                m_micMute4Button.Toggle = value;
                m_micMute4Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 4 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic4MuteEnable {
            get
            {
                return m_micMute4Button.Enabled;
            }
            set
            {
                m_micMute4Button.Enabled = value;
                m_micMute4Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute4Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 5 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic5Mute {
            get
            {
                return m_micMute5Button.Toggle;
            }
            set
            {
                m_micMute5Button.Toggled -= OnClickMicMute;
                m_micMute5Button.Toggle = value;
                m_micMute5Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 5 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic5MuteEnable {
            get
            {
                return m_micMute5Button.Enabled;
            }
            set
            {
                m_micMute5Button.Enabled = value;
                m_micMute5Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute5Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 6 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic6Mute {
            get
            {
                return m_micMute6Button.Toggle;
            }
            set
            {
                m_micMute6Button.Toggled -= OnClickMicMute;
                m_micMute6Button.Toggle = value;
                m_micMute6Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 6 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic6MuteEnable {
            get
            {
                return m_micMute6Button.Enabled;
            }
            set
            {
                m_micMute6Button.Enabled = value;
                m_micMute6Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute6Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 7 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic7Mute {
            get
            {
                return m_micMute7Button.Toggle;
            }
            set
            {
                m_micMute7Button.Toggled -= OnClickMicMute;
                m_micMute7Button.Toggle = value;
                m_micMute7Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 7 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic7MuteEnable {
            get
            {
                return m_micMute7Button.Enabled;
            }
            set
            {
                m_micMute7Button.Enabled = value;
                m_micMute7Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute7Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Group 8 counterpart of Mic1Mute.
        /// </summary>
        public bool Mic8Mute {
            get
            {
                return m_micMute8Button.Toggle;
            }
            set
            {
                m_micMute8Button.Toggled -= OnClickMicMute;
                m_micMute8Button.Toggle = value;
                m_micMute8Button.Toggled += OnClickMicMute;
            }
        }
        /// <summary>
        /// Group 8 counterpart of Mic1MuteEnable.
        /// </summary>
        public bool Mic8MuteEnable {
            get
            {
                return m_micMute8Button.Enabled;
            }
            set
            {
                m_micMute8Button.Enabled = value;
                m_micMute8Button.Click -= OnClickMicMute;

                if (value == true)
                {
                    m_micMute8Button.Click += OnClickMicMute;
                }
            }
        }
        /// <summary>
        /// Mirrors the ungrouped mute state without calling OnClickUngroupedAllMicMute, by the same
        /// detach and reattach of Toggled.
        /// </summary>
        public bool UngroupedAllMicMute {
            get
            {
                return m_micMuteUGAllButton.Toggle;
            }
            set
            {
                m_micMuteUGAllButton.Toggled -= OnClickUngroupedAllMicMute;
                m_micMuteUGAllButton.Toggle = value;
                m_micMuteUGAllButton.Toggled += OnClickUngroupedAllMicMute;
            }
        }
        /// <summary>
        /// Gate checked by OnClickUngroupedAllMicMute; OnDeviceStatus never sets it, unlike the
        /// group enables.
        /// </summary>
        public bool UngroupedAllMicMuteEnable {
            get
            {
                return m_micMuteUGAllButton.Enabled;
            }
            set
            {
                m_micMuteUGAllButton.Enabled = value;
                m_micMuteUGAllButton.Click -= OnClickUngroupedAllMicMute;

                if (value == true)
                {
                    m_micMuteUGAllButton.Click += OnClickUngroupedAllMicMute;
                }
            }
        }

        /// <summary>
        /// The Tools button starts with its handler attached in the constructor; setting false
        /// detaches it, and OnClickToolsButton also returns early while this is false.
        /// </summary>
        public bool ToolsEnable { 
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
        /// Plain flag with no side effects; it is read only when the Tools menu is built, so a
        /// change shows the next time the menu opens.
        /// </summary>
        public bool EnableAUXINForStPlayback
        {
            get
            {
                return m_enableAUXInForStPlayback;
            }
            set
            {
                m_enableAUXInForStPlayback = value;
            }
        }

		/// <summary>
		/// Creates each widget, attaches its handlers, adds it to the base toolbar and registers
		/// its tooltip, in the order the widgets are added. Audio tuning and all ten mute buttons
		/// start disabled; the Bluetooth, dialer, SIP, transport and tools buttons get no Enabled
		/// assignment here.
		/// </summary>
		public RMCRToolBar(RMDrawView view) : base(view)
		{
            DesignerToolBarSpacer spacer;
            // Icon scale passed to the SVG reader; only the dialer changes it from 1.0.
            float scale = 1.0f;

            m_toolTip = new ToolTip();

            // Passes 5 through the shared scaling converter; the resulting width is reused for
            // every spacer in the bar.
            int spacerWidth = (int)ScalingConverterInstance.instance().calculateByScale(5);

            Image image;
            Image disableImage;

            // Automatic Audio Tuning Button
            m_automaticAudioTuning = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_audio_tuning", Properties.Resources.icon_audio_tuning, DesignerToolBarDefine.TEXT_FONT, 1.0f),
                                                               SvgReaderInstance.instance().FromSVGIcon("icon_audio_tuning_disable", Properties.Resources.icon_audio_tuning_disable, DesignerToolBarDefine.TEXT_FONT, 1.0f));
            // The handler is attached here while Enabled is set on the button directly rather than
            // through AutomaticAudioTuningEnable, so the handler stays attached while the button
            // starts disabled.
            m_automaticAudioTuning.Click += OnClickAutomaticAudioTuningButton;
            m_automaticAudioTuning.Enabled = false;

            AddWidget(m_automaticAudioTuning);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_automaticAudioTuning, "Automatic Audio Tuning");

            // Bluetooth Button
            m_bluetoothButton = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_bluetooth", Properties.Resources.icon_bluetooth, DesignerToolBarDefine.TEXT_FONT, 1.0f),
                                                          SvgReaderInstance.instance().FromSVGIcon("icon_bluetooth_disable", Properties.Resources.icon_bluetooth_disable, DesignerToolBarDefine.TEXT_FONT, 1.0f));
            // No Enabled assignment follows, and OnDeviceStatus does not change this button.
            m_bluetoothButton.Click += OnClickBluetoothButton;
            AddWidget(m_bluetoothButton);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_bluetoothButton, "Bluetooth");

            // Dial Button
            scale = 2.5f;
            // The dialer icon is rendered at 2.5 times the scale of the other icons; its disabled
            // image is read from the same icon_calls_dialer resource under its own name.
            image = SvgReaderInstance.instance().FromSVGIcon("icon_calls_dialer", Properties.Resources.icon_calls_dialer, DesignerToolBarDefine.TEXT_FONT, scale);
            disableImage = SvgReaderInstance.instance().FromSVGIcon("icon_calls_dialer_disable", Properties.Resources.icon_calls_dialer , DesignerToolBarDefine.TEXT_FONT, scale);

            m_dialerButton = new DesignerToolBarButton(image, disableImage);
            // Widens the button to 1.4 times the rendered icon width and keeps the height the
            // button chose; a 40 pixel wide icon, for example, gives a 56 pixel button, the int
            // cast dropping any fraction.
            m_dialerButton.Size = new Size((int)(image.Size.Width * 1.4f), m_dialerButton.Size.Height);
            m_dialerButton.Click += OnClickDialerButton;
            AddWidget(m_dialerButton);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_dialerButton, "Calls / Dialer");

            // SIP Button
            m_sipButton = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_sip", Properties.Resources.icon_sip, DesignerToolBarDefine.TEXT_FONT, 1.0f),
                                                    SvgReaderInstance.instance().FromSVGIcon("icon_sip_disable", Properties.Resources.icon_sip_disable , DesignerToolBarDefine.TEXT_FONT, 1.0f));
            m_sipButton.Click += OnClickSIPButton;
            AddWidget(m_sipButton);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_sipButton, "SIP");

            // Transport Button( Video )
            m_transportButton = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_transport", Properties.Resources.icon_transport , DesignerToolBarDefine.TEXT_FONT, 1.0f),
                                                          SvgReaderInstance.instance().FromSVGIcon("icon_transport_disable", Properties.Resources.icon_transport_disable, DesignerToolBarDefine.TEXT_FONT, 1.0f));
            m_transportButton.Click += OnClickTransportButton;
            AddWidget(m_transportButton);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_transportButton, "Transport");

            // Mic Mute All
            m_micMuteAllButton = new DesignerToolBarToggleButton(" All", 
                                                                 SvgReaderInstance.instance().FromSVGIcon("mic_mute", Properties.Resources.icon_mic_mute , DesignerToolBarDefine.TEXT_FONT, 1.1f),
																 SvgReaderInstance.instance().FromSVGIcon("mic_mute_on", Properties.Resources.icon_mic_mute_on, DesignerToolBarDefine.TEXT_FONT, 1.1f),
                                                                 SvgReaderInstance.instance().FromSVGIcon("mic_mute_disable", Properties.Resources.icon_mic_mute_disable, DesignerToolBarDefine.TEXT_FONT, 1.1f));

            // Toggled carries the mute change to the view; MouseDown handles the Ctrl-drag whether
            // or not the toggle changes.
            m_micMuteAllButton.Toggled += OnClickAllMicMute;
            m_micMuteAllButton.Enabled = false;
            m_micMuteAllButton.MouseDown += this.OnMouseDownAllMicMute;

            AddWidget(m_micMuteAllButton);
            m_toolTip.SetToolTip(m_micMuteAllButton, "All Mic Mute");


            // Mic Mute Group1
            m_micMute1Button = new DesignerToolBarToggleButton("1");
            // Group buttons show only their number text and get no images, unlike the All and
            // Ungrouped All buttons; all eight share the same two handlers.
            m_micMute1Button.Toggled += OnClickMicMute;
            m_micMute1Button.Enabled = false;
            m_micMute1Button.MouseDown += this.OnMouseDownMicMute;
            // No spacer is added between group buttons, so the eight sit side by side.
            AddWidget(m_micMute1Button);
            m_toolTip.SetToolTip(m_micMute1Button, "Group1 Mic Mute");

            // Mic Mute Group2
            m_micMute2Button = new DesignerToolBarToggleButton("2");
            m_micMute2Button.Toggled += OnClickMicMute;
            m_micMute2Button.Enabled = false;
            m_micMute2Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute2Button);
            m_toolTip.SetToolTip(m_micMute2Button, "Group2 Mic Mute");

            // Mic Mute Group3
            m_micMute3Button = new DesignerToolBarToggleButton("3");
            m_micMute3Button.Toggled += OnClickMicMute;
            m_micMute3Button.Enabled = false;
            m_micMute3Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute3Button);
            m_toolTip.SetToolTip(m_micMute3Button, "Group3 Mic Mute");

            // Mic Mute Group4
            m_micMute4Button = new DesignerToolBarToggleButton("4");
            m_micMute4Button.Toggled += OnClickMicMute;
            m_micMute4Button.Enabled = false;
            m_micMute4Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute4Button);
            m_toolTip.SetToolTip(m_micMute4Button, "Group4 Mic Mute");
            
            // Mic Mute Group5
            m_micMute5Button = new DesignerToolBarToggleButton("5");
            m_micMute5Button.Toggled += OnClickMicMute;
            m_micMute5Button.Enabled = false;
            m_micMute5Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute5Button);
            m_toolTip.SetToolTip(m_micMute5Button, "Group5 Mic Mute");

            // Mic Mute Group6
            m_micMute6Button = new DesignerToolBarToggleButton("6");
            m_micMute6Button.Toggled += OnClickMicMute;
            m_micMute6Button.Enabled = false;
            m_micMute6Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute6Button);
            m_toolTip.SetToolTip(m_micMute6Button, "Group6 Mic Mute");

            // Mic Mute Group7
            m_micMute7Button = new DesignerToolBarToggleButton("7");
            m_micMute7Button.Toggled += OnClickMicMute;
            m_micMute7Button.Enabled = false;
            m_micMute7Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute7Button);
            m_toolTip.SetToolTip(m_micMute7Button, "Group7 Mic Mute");

            // Mic Mute Group8
            m_micMute8Button = new DesignerToolBarToggleButton("8");
            m_micMute8Button.Toggled += OnClickMicMute;
            m_micMute8Button.Enabled = false;
            m_micMute8Button.MouseDown += this.OnMouseDownMicMute;
            AddWidget(m_micMute8Button);
            // Single spacer closing the run of group buttons.
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_micMute8Button, "Group8 Mic Mute");

            // Ungrouped All Mic Mute
            m_micMuteUGAllButton = new DesignerToolBarToggleButton(" Ungrouped All",
                                                                   SvgReaderInstance.instance().FromSVGIcon("mic_mute", Properties.Resources.icon_mic_mute, DesignerToolBarDefine.TEXT_FONT, 1.1f),
                                                                   SvgReaderInstance.instance().FromSVGIcon("mic_mute_on", Properties.Resources.icon_mic_mute_on, DesignerToolBarDefine.TEXT_FONT, 1.1f),
                                                                   SvgReaderInstance.instance().FromSVGIcon("mic_mute_disable", Properties.Resources.icon_mic_mute_disable, DesignerToolBarDefine.TEXT_FONT, 1.1f));

            // The Toggled handler stays attached from here on and the button starts disabled; in
            // this class only UngroupedAllMicMuteEnable enables it again.
            m_micMuteUGAllButton.Toggled += OnClickUngroupedAllMicMute;
            m_micMuteUGAllButton.Enabled = false;
            m_micMuteUGAllButton.MouseDown += this.OnMouseDownUngroupedAllMicMute;
            AddWidget(m_micMuteUGAllButton);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);
            m_toolTip.SetToolTip(m_micMuteUGAllButton, "Ungrouped All Mic Mute");

            // Line
            DesignerToolBarLine line = new DesignerToolBarLine();
            // Separator line between the mute controls and the Tools button.
            AddWidget(line);
            spacer = new DesignerToolBarSpacer(spacerWidth);
            AddWidget(spacer);

            // Tools
            m_toolsButton = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_tools", Properties.Resources.icon_tools, DesignerToolBarDefine.TEXT_FONT, 1.0f), 
                                                      SvgReaderInstance.instance().FromSVGIcon("icon_tools_disable", Properties.Resources.icon_tools_disable, DesignerToolBarDefine.TEXT_FONT, 1.0f));
            // Attached directly here; ToolsEnable can detach it later.
            m_toolsButton.Click += OnClickToolsButton;
            AddWidget(m_toolsButton);
            m_toolTip.SetToolTip(m_toolsButton, "Tools");
		}

        /// <summary>
        /// Only the exact, case-sensitive string online enables audio tuning and the All and group
        /// mute buttons; any other value, including null or Online, disables them. Each assignment
        /// goes through the Enable properties, so click handlers are attached or detached along
        /// with Enabled. UngroupedAllMicMuteEnable and ToolsEnable are left unchanged.
        /// </summary>
        public void OnDeviceStatus(string status)
        {
            if (status == "online")
            {
                AutomaticAudioTuningEnable = true;

                AllMicMuteEnable = true;
                Mic1MuteEnable = true;
                Mic2MuteEnable = true;
                Mic3MuteEnable = true;
                Mic4MuteEnable = true;
                Mic5MuteEnable = true;
                Mic6MuteEnable = true;
                Mic7MuteEnable = true;
                Mic8MuteEnable = true;
            }
            else
            {
                AutomaticAudioTuningEnable = false;

                AllMicMuteEnable = false;
                Mic1MuteEnable = false;
                Mic2MuteEnable = false;
                Mic3MuteEnable = false;
                Mic4MuteEnable = false;
                Mic5MuteEnable = false;
                Mic6MuteEnable = false;
                Mic7MuteEnable = false;
                Mic8MuteEnable = false;
            }
        }

        /// <summary>
        /// Serves as both the button's Click handler and the timer's Tick handler, telling them
        /// apart by whether m_oneShotTimer exists. A click with no timer starts a 10 millisecond
        /// Windows Forms timer and returns, so the dialog opens on a later Tick after the click
        /// handling has finished. That Tick finds the timer, stops, detaches and disposes it,
        /// clears the field and opens the dialog. A second click within those 10 ms takes the same
        /// branch, opening the dialog at once and cancelling the pending Tick.
        /// </summary>
        private void OnClickAutomaticAudioTuningButton(object sender, System.EventArgs ev)
        {
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new System.Windows.Forms.Timer();
                m_oneShotTimer.Interval = 10;

                m_oneShotTimer.Tick += OnClickAutomaticAudioTuningButton;
                m_oneShotTimer.Start();

                return;
            }
            else
            {
                m_oneShotTimer.Stop();
                m_oneShotTimer.Tick -= OnClickAutomaticAudioTuningButton;

                m_oneShotTimer.Dispose();
                // Clearing the field resets the sequence so the next click starts a new timer.
                m_oneShotTimer = null;

                // The dialog opens only when View is an RMDrawView; the timer is torn down either
                // way.
                RMDrawView view = this.View as RMDrawView;
                if (view != null)
                {
                    view.OpenAutomaticAudioTuningDialog();
                }
            }
        }

        /// <summary>
        /// Opens the view's Bluetooth editor; does nothing when View is not an RMDrawView.
        /// </summary>
        private void OnClickBluetoothButton(object sender, System.EventArgs ev)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view != null)
            {
                view.OpenBluetoothComponentEditor();
            }
        }

        /// <summary>
        /// Opens the view's calls and dialer editor, with the same RMDrawView check.
        /// </summary>
        private void OnClickDialerButton(object sender, System.EventArgs ev)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view != null)
            {
                view.OpenCallsDialerComponentEditor();
            }
        }

        /// <summary>
        /// Opens the view's SIP editor, with the same RMDrawView check.
        /// </summary>
        private void OnClickSIPButton(object sender, System.EventArgs ev)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view != null)
            {
                view.OpenSIPComponentEditor();
            }
        }
        
        /// <summary>
        /// Opens the view's transport editor, with the same RMDrawView check.
        /// </summary>
        private void OnClickTransportButton(object sender, System.EventArgs ev)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view != null)
            {
                view.OpenTransportComponentEditor();
            }
        }

        /// <summary>
        /// Reached from Toggled and, while enabled, also from Click; it reads the button's current
        /// Toggle rather than event data, so the view receives the state the button holds at that
        /// moment. Returns without calling the view while AllMicMuteEnable is false, which also
        /// stops Toggled events that arrive while the button is disabled.
        /// </summary>
        private void OnClickAllMicMute(object sender, System.EventArgs e)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return;
            }

            if (AllMicMuteEnable == false)
            {
                return;
            }


            view.OnToolBarMicMuteAll(m_micMuteAllButton.Toggle);
        }

        /// <summary>
        /// Starts a drag only for the left button with Ctrl held; Control.ModifierKeys reads the
        /// keyboard at this moment, and the mask lets Shift or Alt be held as well. No drag starts
        /// when the connector returns no drag string, and this handler does not check whether the
        /// button is enabled.
        /// </summary>
        private void OnMouseDownAllMicMute(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    string dragString = "";
                    if (GetParameterDragString(RMDrawView.PRM_ADDR_MIC_MUTE_ALL, ref dragString) == true)
                    {
                        m_micMuteAllButton.DoDragDrop(dragString, System.Windows.Forms.DragDropEffects.All);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the sender to its group by reference comparison against the eight fields and
        /// forwards that button's Toggle to the matching view method; a toggle on m_micMute3Button,
        /// for example, calls OnToolBarMicMuteGroup3. A sender that is not a toggle button, is not
        /// one of the eight or is disabled is ignored.
        /// </summary>
        private void OnClickMicMute(object sender, System.EventArgs e)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return;
            }

            DesignerToolBarToggleButton button = sender as DesignerToolBarToggleButton;
            if (button == null)
            {
                return;
            }

            if (button.Enabled == true)
            {
                if (button == m_micMute1Button)
                {
                    view.OnToolBarMicMuteGroup1(button.Toggle);
                }
                else if (button == m_micMute2Button)
                {
                    view.OnToolBarMicMuteGroup2(button.Toggle);
                }
                else if (button == m_micMute3Button)
                {
                    view.OnToolBarMicMuteGroup3(button.Toggle);
                }
                else if (button == m_micMute4Button)
                {
                    view.OnToolBarMicMuteGroup4(button.Toggle);
                }
                else if (button == m_micMute5Button)
                {
                    view.OnToolBarMicMuteGroup5(button.Toggle);
                }
                else if (button == m_micMute6Button)
                {
                    view.OnToolBarMicMuteGroup6(button.Toggle);
                }
                else if (button == m_micMute7Button)
                {
                    view.OnToolBarMicMuteGroup7(button.Toggle);
                }
                else if (button == m_micMute8Button)
                {
                    view.OnToolBarMicMuteGroup8(button.Toggle);
                }
            }
        }
        
        /// <summary>
        /// Same Ctrl plus left button drag gesture as the All button, choosing the parameter
        /// address by the sender's identity.
        /// </summary>
        private void OnMouseDownMicMute(object sender, MouseEventArgs e)
        {
            DesignerToolBarToggleButton button = sender as DesignerToolBarToggleButton;
            if (button == null)
            {
                return;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    string prm = "";
                    if (button == m_micMute1Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP1;
                    }
                    else if (button == m_micMute2Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP2;
                    }
                    else if (button == m_micMute3Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP3;
                    }
                    else if (button == m_micMute4Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP4;
                    }
                    else if (button == m_micMute5Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP5;
                    }
                    else if (button == m_micMute6Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP6;
                    }
                    else if (button == m_micMute7Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP7;
                    }
                    else if (button == m_micMute8Button)
                    {
                        prm = RMDrawView.PRM_ADDR_MIC_MUTE_GROUP8;
                    }

                    // Still empty means the sender matched none of the eight group buttons, so no
                    // connector request or drag is made.
                    if (prm == "")
                    {
                        return;
                    }

                    string dragString = "";
                    if (GetParameterDragString(prm, ref dragString) == true)
                    {
                        // The drag starts from the pressed button, with the connector's string as
                        // its data.
                        button.DoDragDrop(dragString, System.Windows.Forms.DragDropEffects.All);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the ungrouped button's Toggle to the view, guarded by the view cast and
        /// UngroupedAllMicMuteEnable in the same way as OnClickAllMicMute.
        /// </summary>
        private void OnClickUngroupedAllMicMute(object sender, System.EventArgs e)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return;
            }

            if (UngroupedAllMicMuteEnable == false)
            {
                return;
            }

            view.OnToolBarMicMuteUngroupedAll(m_micMuteUGAllButton.Toggle);
        }

        /// <summary>
        /// Drags the force-all-individual parameter rather than a per-group address from the
        /// ungrouped button.
        /// </summary>
        private void OnMouseDownUngroupedAllMicMute(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    string dragString = "";
                    if (GetParameterDragString(RMDrawView.PRM_ADDR_MIC_MUTE_FORCE_ALL_INDIVIDUAL, ref dragString) == true)
                    {
                        m_micMuteUGAllButton.DoDragDrop(dragString, System.Windows.Forms.DragDropEffects.All);
                    }
                }
            }
        }

        /// <summary>
        /// Menu item handler: asks the view to apply the opposite of the current flag, so a false
        /// flag becomes a request for true. The toolbar's own flag is left as is; it changes only
        /// when EnableAUXINForStPlayback is assigned.
        /// </summary>
        void OnClickEnableAUXINForStPlayback(object sender, System.EventArgs e)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return;
            }

            view.OnToolBarEnableAUXINForStPlayback(!this.EnableAUXINForStPlayback);
        }

        /// <summary>
        /// Builds a new context menu on every click, with a single item whose check state and image
        /// follow EnableAUXINForStPlayback at that moment. It needs an RMDrawView, ToolsEnable true
        /// and a DesignerToolBarButton sender; otherwise it returns without showing anything.
        /// </summary>
        private void OnClickToolsButton(object sender, System.EventArgs e)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return;
            }

            if (ToolsEnable == false)
            {
                return;
            }

            DesignerToolBarButton button = sender as DesignerToolBarButton;
            if (button == null)
            {
                return;
            }

            // The check image is built even when the flag is false; in that case the item gets no
            // image.
            Image checkImage = SvgReaderInstance.instance().FromSVGIcon("check", Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1.0f);

            DesignerContextMenu menu = new DesignerContextMenu(view)
            {
                Tag = view,
                Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT
            };

            // Clicking the item runs OnClickEnableAUXINForStPlayback.
            System.Windows.Forms.ToolStripMenuItem enableAUXINmenu = new System.Windows.Forms.ToolStripMenuItem("Enable AUX IN for stereo playback",
                                                                                                                (EnableAUXINForStPlayback == true) ? checkImage : null,
                                                                                                                this.OnClickEnableAUXINForStPlayback);
            enableAUXINmenu.Checked = EnableAUXINForStPlayback;
            enableAUXINmenu.Enabled = true;

            menu.Items.Add(enableAUXINmenu);

            // Point(0, button.Height) is in the button's own coordinates, so the menu opens at the
            // button's lower left corner.
            menu.Show(button, new Point(0, button.Height));
        }

        /// <summary>
        /// Asks the connector command view_get_prm_drag_string for the drag text of one parameter
        /// address on the view's device, identified by DeviceUID. Returns true and writes dragStr
        /// from the first result's data entry. Returns false, leaving dragStr as passed in, when
        /// the view cast fails, the connector call fails, no results come back, the first result is
        /// null or it lacks a data key; results after the first are ignored.
        /// </summary>
        private bool GetParameterDragString(string prmAddr, ref string dragStr)
        {
            RMDrawView view = this.View as RMDrawView;
            if (view == null)
            {
                return false;
            }
            List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();

            Dictionary<string, object> arguments = new Dictionary<string, object>();

            arguments.Add("dev_uniq_id", view.DeviceUID);
            arguments.Add("prm_address", prmAddr);

            // The connector fills results by reference; a false return means the request itself
            // failed.
            if (ConnectorInterface.get("view_get_prm_drag_string", arguments, ref results) == false)
            {
                return false;
            }

            if (0 >= results.Count())
            {
                return false;
            }

            Dictionary<string, object> result = results.First();
            if (result == null)
            {
                return false;
            }

            if (result.ContainsKey("data") == false)
            {
                return false;
            }

            // ToString turns the object stored under data into the drag text.
            dragStr = result["data"].ToString();

            return true;
        }
    }
}
