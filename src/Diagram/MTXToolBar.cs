/*
 * Builds the MTX diagram's toolbar: a labelled configuration button and an icon button that opens
 * a drop-down of further device tools. Each click handler casts the base View to MTXDrawView and
 * calls one of its Open…Dialog methods; nothing happens if the view is another type. The
 * configuration button opens its dialog from a one-shot timer tick after the click has returned.
 * The Tools menu is rebuilt on every click.
 */
using Designer.Common;
using Designer.Properties;
using Designer.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    internal class MTXToolBar : DesignerToolBar
    {
        /// <summary>
        /// MTXConfigurationボタン
        /// </summary>
        DesignerToolBarButton m_mtxConfigrationButton;

        /// <summary>
        /// ツールボタン
        /// </summary>
        DesignerToolBarButton m_toolsButton;

        /// <summary>
        /// ツールチップ
        /// </summary>
        private System.Windows.Forms.ToolTip m_toolTip;

        /// <summary>
        /// ワンショットタイマー
        /// </summary>
        private System.Windows.Forms.Timer m_oneShotTimer;

        public MTXToolBar(MTXDrawView view)
            : base(view)
        {
            // One ToolTip instance serves both buttons.
            m_toolTip = new ToolTip();

            // スケールによって幅を調整する
            int width = (int)ScalingConverterInstance.instance().calculateByScale(6);

            // MTXConfigurationボタンの作成
            m_mtxConfigrationButton = new DesignerToolBarButton("MTX Configuration");
            m_mtxConfigrationButton.Click += OnClickMTXConfigrationButton;
            AddWidget(m_mtxConfigrationButton);
            // The spacer width is the scaled value of 6, so gaps grow with the display scale.
            AddWidget(new DesignerToolBarSpacer(width));

            // ツールチップ
            m_toolTip.SetToolTip(m_mtxConfigrationButton, "MTX Configuration");

            // The widgets go in this order: configuration button, spacer, line, spacer, tools
            // button.
            AddWidget(new DesignerToolBarLine());
            AddWidget(new DesignerToolBarSpacer(width));

            // Toolsボタンの作成
            m_toolsButton = new DesignerToolBarButton(SvgReaderInstance.instance().FromSVGIcon("icon_tools", Resources.icon_tools, DesignerToolBarDefine.TEXT_FONT, 1f), SvgReaderInstance.instance().FromSVGIcon("icon_tools_disable", Resources.icon_tools_disable, DesignerToolBarDefine.TEXT_FONT, 1f));
            m_toolsButton.Click += OnClickToolsButton;
            AddWidget(m_toolsButton);

            // ツールチップ
            m_toolTip.SetToolTip(m_toolsButton, "Tools");
        }

        /// <summary>
        /// MTX Configurationボタン押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickMTXConfigrationButton(System.Object sender, System.EventArgs e)
        {
            // On the first click, a 10 ms timer is started with this same method as its Tick
            // handler, and the method returns. When the timer fires, m_oneShotTimer is non-null,
            // so the branch below runs.
            if (m_oneShotTimer == null)
            {
                m_oneShotTimer = new Timer();
                m_oneShotTimer.Interval = 10;
                m_oneShotTimer.Tick += OnClickMTXConfigrationButton;
                m_oneShotTimer.Start();
                return;
            }
            // The timer is stopped, unhooked and disposed before the dialog opens, so it fires
            // only once. A second click while the timer is pending also lands here and opens the
            // dialog at once.
            m_oneShotTimer.Stop();
            m_oneShotTimer.Tick -= OnClickMTXConfigrationButton;
            m_oneShotTimer.Dispose();
            m_oneShotTimer = null;

            //ダイアログ表示
            MTXDrawView mtxView = View as MTXDrawView;
            // The result of the open call is ignored, as it is in every menu handler below.
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenMTXConfigrationDialog();
        }

        /// <summary>
        /// Toolsボタン押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickToolsButton(object sender, EventArgs e)
        {
            // The click must come from a DesignerToolBarButton, because the menu is placed
            // relative to that button.
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }

            DesignerToolBarButton thisButton = sender as DesignerToolBarButton;
            if (thisButton == null)
            {
                return;
            }

            // A new menu is built on every click, tagged with the view. No menu state is kept
            // between clicks.
            DesignerContextMenu contextMenu = new DesignerContextMenu(mtxView)
            {
                Tag = mtxView,
                Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT
            };

            // ボタン直下に表示する
            ToolStripMenuItem toolStripMenuItem0 = new ToolStripMenuItem("SD Card File Manager...", null, OnClickSDCardFileManager);
            toolStripMenuItem0.Enabled = true;
            contextMenu.Items.Add(toolStripMenuItem0);

            ToolStripMenuItem toolStripMenuItem1 = new ToolStripMenuItem("Scheduler...", null, OnClickScheduler);
            toolStripMenuItem1.Enabled = true;
            contextMenu.Items.Add(toolStripMenuItem1);

            contextMenu.Items.Add(new ToolStripSeparator());
            // The "GPI" item has no click handler; it only holds the GPI Input and GPI Output
            // sub-items.
            ToolStripMenuItem toolStripMenuGPI = new ToolStripMenuItem("GPI", null);
            toolStripMenuGPI.Enabled = true;
            contextMenu.Items.Add(toolStripMenuGPI);

            ToolStripMenuItem toolStripMenuItem2 = new ToolStripMenuItem("GPI Input", null, OnClickGPIInput);
            toolStripMenuItem2.Enabled = true;
            toolStripMenuGPI.DropDownItems.Add(toolStripMenuItem2);

            ToolStripMenuItem toolStripMenuItem3 = new ToolStripMenuItem("GPI Output", null, OnClickGPIOutput);
            toolStripMenuItem3.Enabled = true;
            toolStripMenuGPI.DropDownItems.Add(toolStripMenuItem3);

            ToolStripMenuItem toolStripMenuItem4 = new ToolStripMenuItem("External Events...", null, OnClickExternalEvents);
            toolStripMenuItem4.Enabled = true;
            contextMenu.Items.Add(toolStripMenuItem4);

            // Point (0, Height) in button coordinates places the menu's top-left corner at the
            // button's bottom-left corner.
            contextMenu.Show(thisButton, new Point(0, thisButton.Height));
        }

        /// <summary>
        /// SD Card File Managerメニュー押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickSDCardFileManager(object sender, EventArgs e)
        {
            // Each menu handler below does the same: it casts View to MTXDrawView and opens one
            // setting dialog through it.
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenSDCardFileManagerDialog();
        }

        /// <summary>
        /// Schedulerメニュー押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickScheduler(object sender, EventArgs e)
        {
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenSchedulerDialog();
        }
        /// <summary>
        /// GPI Inputメニュー押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickGPIInput(object sender, EventArgs e)
        {
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenGPIInputDialog();
        }
        /// <summary>
        /// GPI Outputメニュー押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickGPIOutput(object sender, EventArgs e)
        {
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenGPIOutputDialog();
        }
        /// <summary>
        /// External Eventsメニュー押下
        /// </summary>
        /// <param name="sender">イベント送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnClickExternalEvents(object sender, EventArgs e)
        {
            MTXDrawView mtxView = View as MTXDrawView;
            if (mtxView == null)
            {
                return;
            }
            mtxView.OpenExternalEventsDialog();
        }
    }
}
