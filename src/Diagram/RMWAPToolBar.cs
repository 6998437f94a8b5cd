/*
 * Toolbar for an RMDrawView that offers an all-mic-mute toggle plus buttons that open the charger,
 * microphone, DECT and firmware-update dialogs. The mute toggle starts disabled, and
 * OnDeviceStatus enables it only while the device is online; toggling it forwards the new state to
 * the view. The dialog buttons share one one-shot timer: the click only starts a 10 ms timer, and
 * the dialog opens when that timer fires. Holding Ctrl while left-pressing the mute button starts
 * a drag carrying a parameter string fetched from the connector. A tools menu can be built for
 * low-latency mode and library items.
 */
using Designer.Common;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Tool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class RMWAPToolBar : DesignerToolBar
    {
        /// <summary>
        /// Button driven by ToolsEnable, which adds or removes its Click handler.
        /// </summary>
        private DesignerToolBarButton m_toolsButton = null;

        /// <summary>
        /// All-mic-mute toggle created in the constructor. Its Toggle state is what gets sent to
        /// the view.
        /// </summary>
        private DesignerToolBarToggleButton m_allMicMuteButton = null;

        /// <summary>
        /// One ToolTip instance gives the hover text for every button on this bar.
        /// </summary>
        private ToolTip m_toolTip = null;

        /// <summary>
        /// Backing value for EnableLowlatecyMode. The tools menu reads it to check and mark the
        /// low-latency item.
        /// </summary>
        private bool m_enableLowlatencyMode = false;
        /// <summary>
        /// Shared by all four dialog handlers. Null means no dialog open is pending; non-null means
        /// one handler is waiting for its tick.
        /// </summary>
        private Timer m_oneShotTimer = null;


        public bool ToolsEnable
        {
            get
            {
                return m_toolsButton.Enabled;
            }
            set
            {
                m_toolsButton.Enabled = value;
                // Removing before adding means at most one Click subscription. Disabling leaves
                // none, because removing an absent handler does nothing.
                m_toolsButton.Click -= OnClickToolsButton;
                if (value)
                {
                    m_toolsButton.Click += OnClickToolsButton;
                }
            }
        }

        public bool EnableLowlatecyMode
        {
            get
            {
                return m_enableLowlatencyMode;
            }
            set
            {
                m_enableLowlatencyMode = value;
            }
        }

        public bool AllMicMute
        {
            get
            {
                return m_allMicMuteButton.Toggle;
            }
            set
            {
                // The Toggled handler is off while Toggle is set, so a Toggled event raised by a
                // code-driven state change does not reach OnClickAllMicMute and is not sent back
                // to the view.
                m_allMicMuteButton.Toggled -= OnClickAllMicMute;
                m_allMicMuteButton.Toggle = value;
                m_allMicMuteButton.Toggled += OnClickAllMicMute;
            }
        }

        public bool AllMicMuteEnable
        {
            get
            {
                return m_allMicMuteButton.Enabled;
            }
            set
            {
                m_allMicMuteButton.Enabled = value;
                // Click is handled the same way as ToolsEnable: removed, then re-added only when
                // enabled. The constructor's Toggled subscription to the same handler is not
                // affected.
                m_allMicMuteButton.Click -= OnClickAllMicMute;
                if (value)
                {
                    m_allMicMuteButton.Click += OnClickAllMicMute;
                }
            }
        }

        //-----------------------------------------------------------------------------
        // constructor
        //-----------------------------------------------------------------------------
        public RMWAPToolBar( RMDrawView view )
            : base( view )
        {
            m_toolTip = new ToolTip();

            // The 5-pixel gap between buttons is scaled to the display scale factor.
            int spacerWidth = (int)ScalingConverterInstance.instance().calculateByScale( 5 );

            Image allMicMuteImage = SvgReaderInstance.instance().FromSVGIcon( "mic_mute", Properties.Resources.icon_mic_mute, DesignerToolBarDefine.TEXT_FONT, 0.8f );
            Image allMicMuteOnImage = SvgReaderInstance.instance().FromSVGIcon( "mic_mute_on", Properties.Resources.icon_mic_mute_on, DesignerToolBarDefine.TEXT_FONT, 0.8f );
            Image allMicMuteDisableImage = SvgReaderInstance.instance().FromSVGIcon( "mic_mute_disable", Properties.Resources.icon_mic_mute_disable, DesignerToolBarDefine.TEXT_FONT, 0.8f );
            // Normal, on and disabled images come from the SVG icon resources at 0.8 scale.
            m_allMicMuteButton = new DesignerToolBarToggleButton( allMicMuteImage, allMicMuteOnImage, allMicMuteDisableImage );
            m_allMicMuteButton.Toggled += OnClickAllMicMute;
            // Stays disabled until OnDeviceStatus reports "online".
            m_allMicMuteButton.Enabled = false;
            // MouseDown is used only for the Ctrl+left drag in OnMouseDownAllMicMute.
            m_allMicMuteButton.MouseDown += OnMouseDownAllMicMute;
            AddWidget( m_allMicMuteButton );
            AddWidget( new DesignerToolBarSpacer( spacerWidth ) );
            m_toolTip.SetToolTip( m_allMicMuteButton , "Mic Mute" );

            DesignerToolBarButton chargerButton = new DesignerToolBarButton( "Charger" );
            chargerButton.Click += OnClickCharger;
            AddWidget( chargerButton );
            AddWidget( new DesignerToolBarSpacer( spacerWidth ) );
            m_toolTip.SetToolTip( chargerButton , "Charger" );


            DesignerToolBarButton micButton = new DesignerToolBarButton( "Microphone" );
            micButton.Click += OnClickMicrophone;
            AddWidget( micButton );
            AddWidget( new DesignerToolBarSpacer( spacerWidth ) );
            m_toolTip.SetToolTip( micButton , "Microphone" );

            DesignerToolBarButton dectButton = new DesignerToolBarButton( "DECT" );
            dectButton.Click += OnClickDECT;
            AddWidget( dectButton );
            AddWidget( new DesignerToolBarSpacer( spacerWidth ) );
            m_toolTip.SetToolTip( dectButton , "DECT" );

            // The last button has no spacer after it.
            DesignerToolBarButton firmwareUpdateButton = new DesignerToolBarButton( "Update Firmware" );
            firmwareUpdateButton.Click += OnClickFirmwareUpdate;
            AddWidget( firmwareUpdateButton );
            m_toolTip.SetToolTip( firmwareUpdateButton , "Update Firmware" );
        }

        /// <summary>
        /// Only the exact string "online" enables the mute toggle. Any other status, including null
        /// or "Online", disables it.
        /// </summary>
        public void OnDeviceStatus( string status )
        {
            if (status == "online")
            {
                AllMicMuteEnable = true;
            }
            else
            {
                AllMicMuteEnable = false;
            }
        }

        //-------------------------------------------
        #region Click event
        private void OnClickAllMicMute( object sender , EventArgs e )
        {
            RMDrawView drawView = View as RMDrawView;
            if (drawView == null)
            {
                return;
            }

            // This guard stops a disabled toggle from forwarding its state.
            if (!AllMicMuteEnable)
            {
                return;
            }

            // Sends the current toggle state, true when muted, to the view.
            drawView.OnToolBarMicMuteAll( m_allMicMuteButton.Toggle );
        }

        /// <summary>
        /// Runs twice per use: first from the button Click, then from the timer Tick, since it is
        /// also the Tick handler. The first call only arms a 10 ms timer. The second sees a
        /// non-null timer, tears it down and opens the dialog, so the dialog opens after the click
        /// event has finished.
        /// </summary>
        private void OnClickCharger( object sender , EventArgs e )
        {
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new Timer();
                m_oneShotTimer.Interval = 10;
                m_oneShotTimer.Tick += OnClickCharger;
                m_oneShotTimer.Start();
            }
            else
            {
                // Because the timer is shared, a click on another dialog button during the 10 ms
                // window enters this branch in that handler. That handler stops the pending timer
                // and opens its own dialog, so only that dialog opens. It unsubscribes only its
                // own handler before disposing the timer.
                m_oneShotTimer.Stop();
                m_oneShotTimer.Tick -= OnClickCharger;
                m_oneShotTimer.Dispose();
                m_oneShotTimer = null;

                RMDrawView drawView = View as RMDrawView;
                if (drawView != null)
                {
                    drawView.OpenChargerDialog();
                }
            }
        }

        /// <summary>
        /// Same two-pass deferral as the charger button, but it opens the microphone dialog on the
        /// timer tick.
        /// </summary>
        private void OnClickMicrophone( object sender , EventArgs e )
        {
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new Timer();
                m_oneShotTimer.Interval = 10;
                m_oneShotTimer.Tick += OnClickMicrophone;
                m_oneShotTimer.Start();
            }
            else
            {
                m_oneShotTimer.Stop();
                m_oneShotTimer.Tick -= OnClickMicrophone;
                m_oneShotTimer.Dispose();
                m_oneShotTimer = null;

                RMDrawView drawView = View as RMDrawView;
                if (drawView != null)
                {
                    drawView.OpenMicrophoneDialog();
                }
            }
        }

        /// <summary>
        /// Same deferred open through the shared 10 ms timer; the second pass opens the DECT
        /// dialog.
        /// </summary>
        private void OnClickDECT( object sender , EventArgs e )
        {
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new Timer();
                m_oneShotTimer.Interval = 10;
                m_oneShotTimer.Tick += OnClickDECT;
                m_oneShotTimer.Start();
            }
            else
            {
                m_oneShotTimer.Stop();
                m_oneShotTimer.Tick -= OnClickDECT;
                m_oneShotTimer.Dispose();
                m_oneShotTimer = null;

                RMDrawView drawView = View as RMDrawView;
                if (drawView != null)
                {
                    drawView.OpenDECTDialog();
                }
            }
        }

        /// <summary>
        /// Same deferred open through the shared 10 ms timer; the second pass opens the
        /// firmware-update dialog.
        /// </summary>
        private void OnClickFirmwareUpdate( object sender , EventArgs e )
        {
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new Timer();
                m_oneShotTimer.Interval = 10;
                m_oneShotTimer.Tick += OnClickFirmwareUpdate;
                m_oneShotTimer.Start();
            }
            else
            {
                m_oneShotTimer.Stop();
                m_oneShotTimer.Tick -= OnClickFirmwareUpdate;
                m_oneShotTimer.Dispose();
                m_oneShotTimer = null;

                RMDrawView drawView = View as RMDrawView;
                if (drawView != null)
                {
                    drawView.OpenFirmwareUpdateDialog();
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void OnClickToolsButton( object sender , EventArgs e )
        {
            RMDrawView drawView = View as RMDrawView;
            if (drawView == null)
            {
                return;
            }

            if (!ToolsEnable)
            {
                return;
            }

            // The sender must be the clicked button, since the menu is placed relative to it.
            DesignerToolBarButton clickButton = sender as DesignerToolBarButton;
            if (clickButton == null)
            {
                return;
            }

            Image checkImage = SvgReaderInstance.instance().FromSVGIcon( "check", Properties.Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1 );

            Designer.UI.DesignerContextMenu cmenu = new Designer.UI.DesignerContextMenu( drawView );
            cmenu.Tag = drawView;
            cmenu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            // The check image and the Checked state both follow EnableLowlatecyMode at the moment
            // the menu is built.
            ToolStripMenuItem menuEnableLowlatecyMode = new ToolStripMenuItem( "Enable low latency mode" , (EnableLowlatecyMode ? checkImage : null) , new EventHandler( OnClickEnableLowlatecyMode ) );
            menuEnableLowlatecyMode.Checked = EnableLowlatecyMode;
            menuEnableLowlatecyMode.Enabled = true;
            cmenu.Items.Add( menuEnableLowlatecyMode );

            cmenu.Items.Add( new ToolStripSeparator() );

            ToolStripMenuItem menuStoreLibrary = new ToolStripMenuItem( "Store Library" , null , new EventHandler( OnClickStoreLibrary ) );
            menuStoreLibrary.Enabled = true;
            cmenu.Items.Add( menuStoreLibrary );

            ToolStripMenuItem menuRecallLibrary = new ToolStripMenuItem( "Recall Library" , null , new EventHandler( OnClickRecallLibrary ) );
            menuRecallLibrary.Enabled = true;
            cmenu.Items.Add( menuRecallLibrary );

            // show context menu
            cmenu.Show( clickButton , new Point( 0 , clickButton.Height ) );
        }

        private void OnClickEnableLowlatecyMode( object sender , EventArgs e )
        {
        }

        private void OnClickStoreLibrary( object sender , EventArgs e )
        {
        }

        private void OnClickRecallLibrary( object sender , EventArgs e )
        {
        }
        #endregion

        //-------------------------------------------
        #region Drag event
        private void OnMouseDownAllMicMute( object sender , MouseEventArgs e )
        {
            // Only a left press with Ctrl held starts a drag. A plain left press goes on to the
            // normal toggle behavior.
            if (e.Button == MouseButtons.Left)
            {
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    string dragStr = "";
                    // The drag starts only if the connector gives back a drag string; otherwise
                    // nothing happens.
                    if (GetParameterDragString( RMDrawView.PRM_ADDR_MIC_MUTE_ALL , ref dragStr ))
                    {
                        m_allMicMuteButton.DoDragDrop( dragStr , DragDropEffects.All );
                    }
                }
            }
        }

        /// <summary>
        /// Asks the connector command "view_get_prm_drag_string" for this view's device and the
        /// given address, then takes the "data" field of the first result. On any failure it
        /// returns false and leaves dragStr unchanged.
        /// </summary>
        private bool GetParameterDragString( string prmAddr , ref string dragStr )
        {
            RMDrawView drawView = View as RMDrawView;
            if (drawView == null)
            {
                return false;
            }

            List<Dictionary<string , object>> vals = new List<Dictionary<string , object>>();
            Dictionary<string , object> key = new Dictionary<string , object>();
            key.Add( "dev_uniq_id" , drawView.DeviceUID );
            key.Add( "prm_address" , prmAddr );
            if (!Designer.Connector.ConnectorInterface.get( "view_get_prm_drag_string" , key , ref vals ))
            {
                return false;
            }

            // An empty result list counts as failure; any results after the first are ignored.
            if (vals.Count() <= 0)
            {
                return false;
            }

            Dictionary<string , object> val = vals.First();
            if (val == null)
            {
                return false;
            }

            if (!val.ContainsKey( "data" ))
            {
                return false;
            }

            dragStr = val[ "data" ].ToString();

            return true;
        }
        #endregion
    }
}
