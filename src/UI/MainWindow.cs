/*
 * Builds the main editor form, which hosts the left panels (Components, Parameter Sets, Parameter
 * Link Group, Gang Edit Group) and the right panels (Properties, Parameters, Debug). Each side has
 * a docked tool box, a button strip and a popup form. The constructor runs InitializeComponent and
 * then InitializeWidget, which creates the panels and restores window geometry from
 * GlobalDatabase.MainWindowInfo. It then calls Setup on the panels with the LocalDatabase,
 * subscribes to the notifications they raise, builds the side windows and registers itself and its
 * panels in LocalDatabase.Controllers. Later, side-button and pin/close notifications choose a
 * panel by its title key or write a WINDOW_STATE back to MainWindowInfo. Splitter moves save
 * widths only once m_windowLoad is set in MainWindow_Load, and mouse presses seen in WndProc close
 * the popups.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Diagnostics;

using Northwoods.Go;

using Designer.UI;
using Designer.Common;
using Designer.Widget;
using Designer.Core;
using Designer.Memory;
using Designer.Properties;


namespace Designer.UI
{
    /// <summary>
    /// アプリケーションのメインウィンドウクラス
    /// </summary>
    public partial class MainWindow : System.Windows.Forms.Form
    {
        // 左サイドのウィンドウ群のコンポーネント識別名　　※言語不要
        // これら識別名は、各ウィンドウが持つ「Title」プロパティで設定しているものと同じでなければならない
        private const string TAB_COMPONENTS = "Components";
        /// <summary>
        /// These keys are also compared by plain string equality with e.Key in
        /// notifyLeftSideButtonControlSeted. A key that matches none of them leaves the popup with
        /// a null panel and a null icon.
        /// </summary>
        private const string TAB_PRM_GROUP = "Parameter Sets";
        private const string TAB_LINK_GROUP = "Parameter Link Group";
        private const string TAB_CPT_LINK = "Gang Edit Group";

        // 右サイドのウィンドウ群のコンポーネント識別名　　	※言語不要
        // これら識別名は、各ウィンドウが持つ「Title」プロパティで設定しているものと同じでなければならない
        private const string TAB_PROPERTIES = "Properties";
        /// <summary>
        /// InitializeWidget calls buildRightSideWindow only for Properties and Parameters. This key
        /// is matched only in notifyRightSideButtonControlSeted, where it selects m_debugPanel.
        /// </summary>
        private const string TAB_PARAMETERS = "Parameters";
        private const string TAB_DEBUG = "Debug";

        // スナップショット送出モードの呼称 　※言語不要
        private const string TITLE_COMPILE = "Compile";


        // メインウィンドウ初期化フラグ
        private bool m_windowLoad = false;


        // ====================================
        // パネルのインスタンス
        // ====================================

        Designer.Memory.LocalDatabase m_localDB;

        /// <summary>
        /// Created in InitializeWidget and registered in m_localDB.Controllers; buildBirdEyeView is
        /// called with the stored state and height.
        /// </summary>
        BirdsEyeViewForm m_birdsEyeViewForm = null;
        /// <summary>
        /// Each panel below is created in InitializeWidget with a 5-pixel margin, and every one
        /// except m_debugPanel also gets Setup(localDB) there. The side-button handlers hand these
        /// panels to the popup forms by their key.
        /// </summary>
        ComponentPanel m_componentPanel = null;
        ParameterSetsPanel m_prmGroupPanel = null;
        LinkGroupPanel m_linkGroupPanel = null;
        ComponentLinkPanel m_cptLinkPanel = null;
        PropertiesPanel m_propertiesPanel = null;
        ParametersPanel m_parametersPanel = null;
        DebugPanel m_debugPanel = null;

        // サイド位置
        SidePopupForm m_leftSidePopupForm = null;
        /// <summary>
        /// Both popups are added to this form's own Controls, so they are child controls rather
        /// than separate top-level windows. WndProc calls IsContain on each of them on every child
        /// mouse press.
        /// </summary>
        SidePopupForm m_rightSidePopupForm = null;


        // ステータスラベル
        StatusLabel m_statusLabel = null;

        // ショートカットキー一覧ダイアログ
        ShortcutKeysDialog m_shortcutDialog = null;

        // 操作説明書ダイアログ
        OperationManualDialog m_OperationManualDialog = null;

        // 「クリップボードビューアー」
        ClipboardViewer m_clipboardViewer = null;
        // ====================================


        #region ================== コントロール ==================
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The fields in this region are filled by InitializeComponent. The constructor runs it
        /// before InitializeWidget, which dereferences toolStripLabel_SelectedCptLink,
        /// deviceTabControl, the split containers, the side controls, statusStrip and
        /// toolStripCmb_Scale.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripButton toolStripbtn_Print;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Undo;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Redo;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Cut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Copy;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Paste;
        private System.Windows.Forms.ToolStripButton toolStripBtn_ZoomIn;
        private Designer.Widget.SplitControlContainer splitContainerMain;
        private Designer.Widget.SplitControlContainer splitContainerSub;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem duplicateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem closeAllWindowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem birdsEyeViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_BirdHide;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_birdDock;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_birdwindow;
        private System.Windows.Forms.TableLayoutPanel leftSideTableLayoutPanel;
        private Designer.Widget.DesignerToolBox leftSideToolBox;
        private DesignerSideButtonControl leftSideButtonControl;
        private System.Windows.Forms.TableLayoutPanel rightSideTableLayoutPanel;
        private DesignerSideButtonControl rightSideButtonControl;
        private Designer.Widget.DesignerToolBox rightSideToolBox;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem componentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parameterGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linkGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem parametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomNormalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ZoomToFitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportStyleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importStyleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem compileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem snapshotGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remoteControlSetupListToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem peakHoldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oNToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem alignLeftSidesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignHorizontalCentersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignRightSidesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignTopsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignVerticalCentersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignBottomsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem bringToFrontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendToBackToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripBtn_ZoomOut;
        private System.Windows.Forms.ToolStripButton toolStripBtn_ZoomNormal;
        private System.Windows.Forms.ToolStripButton toolStripBtn_ZoomFit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignLeft;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignHCenter;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignRight;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignTops;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignVCenter;
        private System.Windows.Forms.ToolStripButton toolStripBtn_AlignBottom;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Compile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton toolStripBtn_Preset;
        public System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        /// <summary>
        /// Holds the per-device tabs; it receives Setup(localDB), is registered as a controller,
        /// and GetCurrentView delegates to it.
        /// </summary>
        private DeviceTabControl deviceTabControl;
        private System.Windows.Forms.ToolStripComboBox toolStripCmb_Scale;
        private Designer.Widget.SplitControlContainer splitContainerRightSide;
        private BirdsEyeView rightSideGoOverview;
        private System.Windows.Forms.Panel rightSideGoOverviewPanel;
        private System.Windows.Forms.ToolStripMenuItem showAllEditorWindowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideAllEdiorWindowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem installSpeechPrivacyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteParameterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem showMTXMRXEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripbtn_MTXMRXEditor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shortcutKeysToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem operationManualToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem resetStyleToFactoryDefaultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllWiresToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToUserDefinedBlockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createUserDefinedBlockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unpackUserDefinedBlockToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem unbundleWiresToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bundleWiresToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem traceSignalPathToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripButton toolStripBtn_traceSignalPath;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripMenuItem lockUserDefinedBlockToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripMenuItem printerPaperToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private System.Windows.Forms.ToolStripMenuItem importStyleFromProjectFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem labelPortsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveWithStyleToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripBtn_DistributeHorizontally;
        private System.Windows.Forms.ToolStripButton toolStripBtn_DistributeVertically;
        private System.Windows.Forms.ToolStripButton toolStripBtn_SameHeights;
        private System.Windows.Forms.ToolStripButton toolStripBtn_SameWidths;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem distributeHorizontallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem distributeVerticallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sameHeightsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sameWidthsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cptLinkToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem rcslFileTransferToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButton_CptLinkActive;
        private System.Windows.Forms.ToolStripMenuItem pGM1LabelCreatorToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem controllerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gPIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem digitalControlPanelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wirelessDCPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mCPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pGM1PGX1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripLabel toolStripLabel_SelectedCptLink;
        private System.Windows.Forms.ToolStripMenuItem eventToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        #endregion


        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        public MainWindow(Designer.Memory.LocalDatabase localDB)
        {
            // Go.NET のライセンスキー設定
            GoView.LicenseKey = "YOUR-GOVIEW-LICENSE-KEY";

            // 表記のカルチャ依存をシステム設定にあわせるために、このコードを利用した。。。
            Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture;


            // 以下２行は、MainWindow.Designer.cs に入っても良いのだが、
            // 「ローカル変数初期化処理」の都合上、こちらに記載

            // コンポーネント初期化
			InitializeComponent();
			//ウィジット初期化
			InitializeWidget(localDB);


		}

		/// <summary>
		/// ウィジットの初期化
		/// </summary>
		/// <returns>初期化結果</returns>
		private bool InitializeWidget(Designer.Memory.LocalDatabase localDB)
		{
			// Nothing in this method sets this to false, so the method returns true unless an
			// exception escapes first.
			bool bSucceeded = true;
			// The database is stored before anything else because the subscriptions and controller
			// registrations further down go through m_localDB.
			m_localDB = localDB;
			
			// Panel : Components Panel
			m_componentPanel = new ComponentPanel();
			m_componentPanel.Margin = new Padding(5);
			
			// Panel : Property Sets Panel
			m_prmGroupPanel = new ParameterSetsPanel();
			m_prmGroupPanel.Margin = new Padding(5);
			
			// Panel : Parameter Link Group Panel
			m_linkGroupPanel = new LinkGroupPanel();
			m_linkGroupPanel.Margin = new Padding(5);

            //	Panel : Gang Edit Group Panel
            m_cptLinkPanel = new ComponentLinkPanel();
            m_cptLinkPanel.Margin = new Padding(5);

			// Panel : Properties Panel
			m_propertiesPanel = new PropertiesPanel();
			m_propertiesPanel.Margin = new Padding(5);
			
			// Panel : Parameters Panel
			m_parametersPanel = new ParametersPanel();
			m_parametersPanel.Margin = new Padding(5);
			
			// Panel : Debug Panel
			m_debugPanel = new DebugPanel();
			m_debugPanel.Margin = new Padding(5);


            // サイドポップアップ「左」ウィンドウの作成
            m_leftSidePopupForm = new SidePopupForm(this, SidePopupForm.WINDOW_MODE.LeftPopup);
            // The form is passed as the owner, and the mode selects the left or right variant.
            // Both popups are added before any panel is assigned to them; a panel is set only when
            // a side button notification arrives.
            this.Controls.Add(m_leftSidePopupForm);


            // サイドポップアップ「右」ウィンドウの作成
            m_rightSidePopupForm = new SidePopupForm(this, SidePopupForm.WINDOW_MODE.RightPopup);
            this.Controls.Add(m_rightSidePopupForm);


            // ====================================
            // 「バードアイビュー」ウィンドウの作成
            m_birdsEyeViewForm = new BirdsEyeViewForm();
            // ====================================
			
			// Clipboard Viewer
			m_clipboardViewer = new ClipboardViewer(this);
			
			
			// Component Link 監視ラベル
			toolStripLabel_SelectedCptLink.Text = "";




			// ====================================
			// メインウィンドウの表示状態
			// ====================================
			GlobalDatabase db = GlobalDatabaseInstance.instance();

			// メインウィンドウのステート
			this.WindowState = db.MainWindowInfo.WindowState;	// state
			// WindowState is applied first, then StartPosition, Location and Size. In WinForms,
			// Location is honoured at first show only when StartPosition is Manual, so the stored
			// WindowStart decides whether the stored position takes effect.
			this.StartPosition = db.MainWindowInfo.WindowStart;	// start position
			this.Location = db.MainWindowInfo.WindowPosition;	// location
			this.Size = db.MainWindowInfo.WindowSize;			// size
			// ====================================


			m_componentPanel.Setup(localDB);
			// Each panel is given the same LocalDatabase instance, before the notification hooks
			// and before the side windows are built around the panels.
			m_prmGroupPanel.Setup(localDB);
			m_linkGroupPanel.Setup(localDB);
			m_cptLinkPanel.Setup(localDB);
			m_propertiesPanel.Setup(localDB);
			m_parametersPanel.Setup(localDB);
			deviceTabControl.Setup(localDB);


			// GlobalDatabase
            db.Application.SetNotify += new SetEventHandler(Application_SetNotify);	// Application
            // These three handlers react to changes on the shared GlobalDatabase object that
            // geometry was just read from, so later writes to MainWindowInfo come back through
            // notifyMainWindowInfoSeted.
            db.MainWindowInfo.SetNotify += new SetEventHandler(notifyMainWindowInfoSeted);	// MainWindowInfo
            db.Sheet.SetNotify += new SetEventHandler(Sheet_SetNotify);	// Sheet
			
			
			// MainWindow
			this.FormClosing += new FormClosingEventHandler(MainWindow_Close);	// FormClosing
			// Both handlers return early until m_windowLoad is true, so splitter moves caused
			// while the window is being built are not written back as user widths.
			splitContainerMain.SplitterMoved += new SplitterEventHandler(SplitterContainerMain_SplitterMoved);	// SplitterMoved
			splitContainerSub.SplitterMoved += new SplitterEventHandler(SplitterContainerSub_SplitterMoved);	// SplitterMoved

			
			// Left Side Window
			leftSideButtonControl.SetNotify += new SetEventHandler(notifyLeftSideButtonControlSeted);	// Panel Change
			// The docked tool box and the popup both feed the same handler. It tells their events
			// apart by key: pin_clicked and close_clicked, or pin and close, where the latter two
			// also hide the popup first.
			leftSideToolBox.SetNotify += new SetEventHandler(notifyLeftSideSeted);	// Pin / Close Button Clicked
			m_leftSidePopupForm.SetNotify += new SetEventHandler(notifyLeftSideSeted);	// Pin / Close Button Clicked
			
			
			//Right Side Window
			rightSideButtonControl.SetNotify += new SetEventHandler(notifyRightSideButtonControlSeted);	// Panel Change
			// The right side mirrors the left, feeding notifyRightSideSeted and writing
			// RightAllWindowState.
			rightSideToolBox.SetNotify += new SetEventHandler(notifyRightSideSeted);	// Pin / Close Buttion Click
			m_rightSidePopupForm.SetNotify += new SetEventHandler(notifyRightSideSeted);	// Pin / Close Buttion Click

			
			// Local Database
			m_localDB.Controllers.AddNotify += new AddEventHandler(notifyObjectAppended);
			m_localDB.Controllers.DelNotify += new DelEventHandler(notifyObjectDeleted);

			// Parameter Sets Tree Controllers
			foreach (object obj in m_localDB.Controllers)
			{
				// Only controllers already present in the list at this point are scanned.
				// Parameter set tree views and snapshot list views found here get their SetNotify
				// routed to notifyObjectSeted; other controller types are skipped.
				if (obj is ParameterSetsTreeView)
				{
					ParameterSetsTreeView treeview = obj as ParameterSetsTreeView;
					if (treeview != null)
					{
						treeview.SetNotify += new SetEventHandler(notifyObjectSeted);
					}
				}
				else if (obj is SnapshotListView)
				{
					SnapshotListView listview = obj as SnapshotListView;
					if (listview != null)
					{
						listview.SetNotify += new SetEventHandler(notifyObjectSeted);
					}
				}
			}
			
			// Devices
			m_localDB.Devices.AddNotify += new AddEventHandler(Devices_AddNotify);	// Add
			m_localDB.Devices.DelNotify += new DelEventHandler(Devices_DelNotify);	// Delete
			m_localDB.SetNotify += new SetEventHandler(LocalDatabase_SetNotify);	// Terminal Select

			// Clipboard Viewer
			m_clipboardViewer.ClipboardChanged += new ClipboardChanged(ClipboardViewer_ClipboardChanged);


			// Left Side Window Build
			buildLeftSideWindow(db.MainWindowInfo.ComponentsWindowState, TAB_COMPONENTS, m_componentPanel);	// Components
			buildLeftSideWindow(db.MainWindowInfo.PrmGroupWindowState, TAB_PRM_GROUP, m_prmGroupPanel);	// Parameter sets
			buildLeftSideWindow(db.MainWindowInfo.LinkGroupWindowState, TAB_LINK_GROUP, m_linkGroupPanel);	// Parameter link group
			buildLeftSideWindow(db.MainWindowInfo.CptLinkGroupWindowState, TAB_CPT_LINK, m_cptLinkPanel);	// Gang edit group
			
			// Right Side Window Build
			buildRightSideWindow(db.MainWindowInfo.PropertiesWindowState, TAB_PROPERTIES, m_propertiesPanel);	// Properties
			buildRightSideWindow(db.MainWindowInfo.ParametersWindowState, TAB_PARAMETERS, m_parametersPanel);	// Parameters

			// Bird Eye View Build
			buildBirdEyeView(db.MainWindowInfo.BirdEyeViewState, db.MainWindowInfo.BirdEyeViewHeight);

			
			// スプリットパネル境界表示更新
			showLeftSideJudgement();
			showRightSideJudgement();
			
			//ステータスラベル作成
			m_statusLabel = new StatusLabel();
			// The label is placed in the status strip first and is then registered as a controller
			// below like the panels.
			statusStrip.Items.Add(m_statusLabel);
			
			
			// 親オブジェクトに登録する
			m_localDB.Controllers.Add(m_birdsEyeViewForm);
			m_localDB.Controllers.Add(deviceTabControl);
			m_localDB.Controllers.Add(m_componentPanel);
			m_localDB.Controllers.Add(m_prmGroupPanel);
			m_localDB.Controllers.Add(m_linkGroupPanel);
			m_localDB.Controllers.Add(m_cptLinkPanel);
			m_localDB.Controllers.Add(m_parametersPanel);
			m_localDB.Controllers.Add(m_leftSidePopupForm);
			m_localDB.Controllers.Add(m_rightSidePopupForm);
			m_localDB.Controllers.Add(m_statusLabel);
			m_localDB.Controllers.Add(rightSideGoOverview);
			m_localDB.Controllers.Add(this);
			
			// メニュー／ツールボタンの状態初期化
			this.initMenuState();
			
			// ズームスクロールボックスのコンテキストメニューを登録
			this.toolStripCmb_Scale.ComboBox.ContextMenuStrip = new Widget.Contextmenu();
			
			// Always true here, because bSucceeded is never changed.
			return bSucceeded;
		}
		
		/// <summary>
		/// 表示Viewの取得
		/// </summary>
		/// <returns>Viewのインスタンス</returns>
		public DiagramView GetCurrentView()
		{
			// The cast with as yields null when no view is current or the current view is not a
			// DiagramView, so callers must handle null.
			return this.deviceTabControl.GetCurrentView() as DiagramView;
		}

		/// <summary>
		/// [ピークホールド]
		/// </summary>
		public bool UpdatePeakHold(bool check)
		{
			bool result = true;

			// Only the check mark of the peak hold ON menu item changes; the method returns true
			// unconditionally.
			this.oNToolStripMenuItem.Checked = check;

			return result;
		}
		
		/// <summary>
		/// メインウィンドウがアクティブになった
		/// </summary>
		/// <returns>処理結果</returns>
		public bool WindowActive()
		{
			// The result is always true; the method performs its two steps and reports success.
			bool bSucceeded = true;
			
			//　表示されていない場合はアクティブ化する
			if (!this.Visible)
			{
				// Activate is called only when the form is hidden; Focus then runs in both cases.
				this.Activate();
			}

			//　アクティブにフォーカスする
			this.Focus();
			
			return bSucceeded;
		}
		
		/// <summary>
		/// メインウィンドウがアクティブでなくなった
		/// </summary>
		/// <returns>処理結果</returns>
		public bool WindowDeactive()
		{
			// No work is done on deactivation; the method only reports success.
			bool bSucceeded = true;
			
			return bSucceeded;
		}
		
		/// <summary>
		/// メインウィンドウが移動になった
		/// </summary>
		/// <returns>処理結果</returns>
		public bool WindowMove()
		{
			bool bSucceeded = true;
			
			// サイドポップアップビューウィンドウを閉じる
			this.hideLeftSidePopupView();
			this.hideRightSidePopupView();
			
			return bSucceeded;
		}
		
		/// <summary>
		/// メインウィンドウがリサイズされた
		/// </summary>
		/// <returns>処理結果</returns>
		public bool WindowResize()
		{
			bool bSucceeded = true;
			
			// サイドポップアップビューウィンドウを閉じる
			this.hideLeftSidePopupView();
			// Same as WindowMove: a resize closes both popups regardless of which, if either, is
			// open.
			this.hideRightSidePopupView();
			
			return bSucceeded;
		}

		/// <summary>
		/// OSからメッセージを受け取った。
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// WndProc can run before InitializeComponent has created the container, and the popup
			// forms are still null then; passing the message straight to the base handler keeps
			// the checks below from dereferencing them.
			if (this.components == null)
			{
				base.WndProc(ref m);
				return;
			}
			
			// 子ウィンドウ上でマウスボタンが押された場合、サイドポップアップビューの表示を更新する
			if (m.Msg == 0x210)	// WM_PARENTNOTIFY
			{
				if (m.WParam.ToInt32() == 0x201 || m.WParam.ToInt32() == 0x207 || m.WParam.ToInt32() == 0x204)	// WM_LBUTTONDOWN or WM_MBUTTONDOWN or WM_RBUTTONDOWN
				{
					// A click that lands outside both popups closes both. A click inside a popup
					// leaves both as they are: hiding the popup under the press would end the
					// press's pointer grab, and Mono then reports the moves of a drag from it
					// (the Components tree's item drag) at another place.
					if (this.m_leftSidePopupForm.IsContain() == false && this.m_rightSidePopupForm.IsContain() == false)
					{
						// Both popups are hidden together; a press outside them does not keep one
						// open while closing the other.
						this.hideLeftSidePopupView();
						this.hideRightSidePopupView();
					}
				}
			}

			// Every message, including the WM_PARENTNOTIFY presses handled above, still goes on to
			// the base handler.
			base.WndProc(ref m);
		}

		//======================================================================
		/// <summary>
		/// メインウィンドウロード時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainWindow_Load(object sender, EventArgs e)
		{
			// The right splitter is measured from the container's width, which the split container
			// takes only once the form's handle exists; set while the window was built, it left the
			// right side off the edge.
			showRightSideJudgement();
			// The flag is set only after showRightSideJudgement, so the splitter moves that call
			// triggers are not saved into MainWindowInfo. From here on, user-driven moves are
			// persisted.
			m_windowLoad = true;
		}

		/// <summary>
		///「背面」の描画を行うと、起動時の画面がチラつくので、除外
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		
		/// <summary>
		/// Form Closing
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">引数</param>
		private void MainWindow_Close(object sender, FormClosingEventArgs e)
		{
			// Cancelling the close keeps the form instance, its handle and all its database
			// subscriptions alive. The window is only hidden, so a later show reuses the same
			// state.
			e.Cancel = true;

			this.Hide();
		}


		#region ================== スプリットコンテナ ==================
		/// <summary>
		/// Main　スプリットコンテナの変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SplitterContainerMain_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (this.splitContainerMain.IsSplitterFixed == false && m_windowLoad == true)
			{
				GlobalDatabase db = GlobalDatabaseInstance.instance();
				// The stored width excludes the button strip; for example, a splitter distance of
				// 260 with a 28-pixel button control stores 232.
				int size = splitContainerMain.SplitterDistance - leftSideButtonControl.Width;
				// The value is written only when it differs, so repeated SplitterMoved events with
				// the same distance cause no write.
				if (db.MainWindowInfo.LeftSideTabWidth != size)
				{
					db.MainWindowInfo.LeftSideTabWidth = size;
				}
			}
		}

		/// <summary>
		/// Sub　スプリットコンテナの変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SplitterContainerSub_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (this.splitContainerSub.IsSplitterFixed == false && m_windowLoad == true)
			{
				GlobalDatabase db = GlobalDatabaseInstance.instance();
				// For example, Panel2 at 20 pixels with a 28-pixel button control gives -8, and
				// the check below then keeps the previous stored width.
				int size = splitContainerSub.Panel2.Width - rightSideButtonControl.Width;		// スプリッターが左に寄っている時に、マイナス値ではなくゼロにしたい。よって、｢共通設定での値の正負判定｣で使用する値は、このsizeではない
				// Both conditions must hold: the width changed and is not negative. A collapsed
				// right side therefore never overwrites a usable width.
				if (db.MainWindowInfo.RightSideTabWidth != size && 0 <= size)
				{
					db.MainWindowInfo.RightSideTabWidth = size;
				}
			}
		}

		/// <summary>
		/// バードアイビューのスプリットコンテナの変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SplitterContainerRightSide_SplitterMoved(object sender, SplitterEventArgs e)
		{
			if (this.splitContainerRightSide.IsSplitterFixed == false && m_windowLoad == true)
			{
				GlobalDatabase db = GlobalDatabaseInstance.instance();
				// The panel height is stored directly, with no button-strip offset, and only when
				// it changed.
				if (db.MainWindowInfo.BirdEyeViewHeight != rightSideGoOverviewPanel.Height)
				{
					db.MainWindowInfo.BirdEyeViewHeight = rightSideGoOverviewPanel.Height;
				}
			}
		}
		#endregion

		#region ================== サイドボタン、サイドコンテナ、ツールボックスのウィンドウ ==================
		/// <summary>
		/// 左サイドボタン変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void notifyLeftSideButtonControlSeted(object sender, InfoEventArgs e)
		{
			// The panel and its icon are chosen by the key from the button control. An unknown key
			// leaves both null, but the popup still gets that key as its title.
			UserControl panel = null;
			String key = e.Key;
			System.Drawing.Image panelImage = null;

            if (key == TAB_COMPONENTS)
            {
                // Docking is set to Fill before the panel is handed to the popup, so it fills the
                // popup's client area.
                m_componentPanel.Dock = DockStyle.Fill;
				panel = m_componentPanel;
				panelImage = (Image)Resources.ResourceManager.GetObject("COMPONENT_ON");

            }
            else if (key == TAB_PRM_GROUP)
            {
                m_prmGroupPanel.Dock = DockStyle.Fill;
				panel = m_prmGroupPanel;
				panelImage = (Image)Resources.ResourceManager.GetObject("PARAMETER_GROUP_ON");
			}
            else if (key == TAB_LINK_GROUP)
            {
                m_linkGroupPanel.Dock = DockStyle.Fill;
				panel = m_linkGroupPanel;
				panelImage = (Image)Resources.ResourceManager.GetObject("LINK_GROUP_ON");
			}
            else if (key == TAB_CPT_LINK)
            {
                m_cptLinkPanel.Dock = DockStyle.Fill;
				panel = m_cptLinkPanel;
				// The Gang Edit Group loads the same icon resource as the Parameter Link Group
				// branch above.
				panelImage = (Image)Resources.ResourceManager.GetObject("LINK_GROUP_ON");
			}
			
			// Panel, title and icon are assigned in that order, then the popup is shown; all three
			// are overwritten on every button notification.
			m_leftSidePopupForm.Panel = panel;
			m_leftSidePopupForm.Title = key;
			m_leftSidePopupForm.PanelIcon = panelImage;
			
			// サイドポップアップビューを表示
			showLeftSidePopupView();
		}
		
		/// <summary>
		/// 右サイドボタン変更時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void notifyRightSideButtonControlSeted(object sender, InfoEventArgs e)
		{
			// The right side is chosen the same way as the left, by key; an unmatched key leaves
			// the panel and icon null.
			UserControl panel = null;
			String key = e.Key;
			Image panelImage = null;

            if (key == TAB_PROPERTIES)
            {
                m_propertiesPanel.Dock = DockStyle.Fill;
				panel = m_propertiesPanel;
				panelImage = (Image)Resources.ResourceManager.GetObject("PROPERTIES_ON");
			}
            else if (key == TAB_PARAMETERS)
            {
                m_parametersPanel.Dock = DockStyle.Fill;
				panel = m_parametersPanel;
				panelImage = (Image)Resources.ResourceManager.GetObject("PARAMETERS_ON");
			}
            else if (key == TAB_DEBUG)
            {
                m_debugPanel.Dock = DockStyle.Fill;
				panel = m_debugPanel;
				// The Debug panel has no icon, so the popup receives null for PanelIcon.
				panelImage = null;
			}
			
			m_rightSidePopupForm.Panel = panel;
			m_rightSidePopupForm.Title = key;
			m_rightSidePopupForm.PanelIcon = panelImage;
			
			// サイドポップアップビューを表示
			showRightSidePopupView();
    }

    /// <summary>
    /// 左サイドウィンドウ設定の更新ハンドラ
    /// </summary>
    /// <param name="sender">オブジェクト</param>
    /// <param name="e">イベント引数</param>
    private void notifyLeftSideSeted(object sender, InfoEventArgs e)
		{
			// Fix is the default, so any key not listed below also results in Fix being written.
			// For example, pin_clicked gives Fold, close_clicked gives Hide, pin hides the popup
			// then gives Fix, and close hides it then gives Hide.
			MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Fix;
			
			if (e.Key == "pin_clicked")
			{
				state = MainWindowInfo.WINDOW_STATE.Fold;
			}
			else if (e.Key == "close_clicked")
			{
				state = MainWindowInfo.WINDOW_STATE.Hide;
			}
			else if (e.Key == "pin")
			{
				// ポップアップ状態でウィンドウをPINを押して固定それた場合
				
				// サイドボップアップビューを非表示にする
				this.hideLeftSidePopupView();
				
				state = MainWindowInfo.WINDOW_STATE.Fix;
			}
			else if (e.Key == "close")
			{
				// ポップアップ状態でウィンドウを閉じるボタンを押して閉じられた場合
				
				// サイドボップアップビューを非表示にする
				this.hideLeftSidePopupView();
				
				state = MainWindowInfo.WINDOW_STATE.Hide;
			}
			
			GlobalDatabase db = GlobalDatabaseInstance.instance();
			// The state is written for every notification, whatever the key, and the write goes to
			// the global MainWindowInfo whose SetNotify this form also observes.
			db.MainWindowInfo.LeftAllWindowState = state;
		}	/// <summary>
		/// 右サイドウィンドウ設定の更新ハンドラ
		/// </summary>
		/// <param name="sender">オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void notifyRightSideSeted(object sender, InfoEventArgs e)
		{
			// Same mapping as the left side: pin_clicked gives Fold, close_clicked gives Hide, pin
			// and close hide the right popup before giving Fix and Hide, and anything else gives
			// Fix.
			MainWindowInfo.WINDOW_STATE state = MainWindowInfo.WINDOW_STATE.Fix;
			
			if (e.Key == "pin_clicked")
			{
				state = MainWindowInfo.WINDOW_STATE.Fold;
			}
			else if (e.Key == "close_clicked")
			{
				state = MainWindowInfo.WINDOW_STATE.Hide;
			}
			else if (e.Key == "pin")
			{
				// ポップアップ状態でウィンドウをPINを押して固定それた場合
				
				// サイドボップアップビューを非表示にする
				this.hideRightSidePopupView();
				
				state = MainWindowInfo.WINDOW_STATE.Fix;
			}
			else if (e.Key == "close")
			{
				// ポップアップ状態でウィンドウを閉じるボタンを押して閉じられた場合
				
				// サイドボップアップビューを非表示にする
				this.hideRightSidePopupView();
				
				state = MainWindowInfo.WINDOW_STATE.Hide;
			}
			
			GlobalDatabase db = GlobalDatabaseInstance.instance();
			// The result is always written to RightAllWindowState, so unrecognised keys reset the
			// right side to Fix.
			db.MainWindowInfo.RightAllWindowState = state;
		}
		#endregion
		//======================================================================
	}
}
