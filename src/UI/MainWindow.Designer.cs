using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Designer.Core;
using Designer.Properties;
using Designer.Widget;

using Northwoods.Go;

namespace Designer.UI {
    public partial class MainWindow {
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveWithStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.exportStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importStyleFromProjectFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetStyleToFactoryDefaultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.installSpeechPrivacyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rcslFileTransferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pGM1LabelCreatorToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteParameterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToUserDefinedBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.duplicateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllWiresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.createUserDefinedBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unpackUserDefinedBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.unbundleWiresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bundleWiresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.lockUserDefinedBlockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.componentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linkGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cptLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.birdsEyeViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_birdwindow = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_birdDock = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_BirdHide = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.zoomInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomNormalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ZoomToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.printerPaperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.compileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.snapshotGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remoteControlSetupListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.peakHoldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oNToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.traceSignalPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPortsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controllerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.digitalControlPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wirelessDCPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mCPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.pGM1PGX1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.alignLeftSidesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignHorizontalCentersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignRightSidesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignTopsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignVerticalCentersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignBottomsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distributeHorizontallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.distributeVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sameHeightsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sameWidthsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.bringToFrontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendToBackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.showAllEditorWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideAllEdiorWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.showMTXMRXEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shortcutKeysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.operationManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripbtn_MTXMRXEditor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripbtn_Print = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Undo = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Redo = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Cut = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Copy = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_Paste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtn_ZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_ZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmb_Scale = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripBtn_ZoomNormal = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_ZoomFit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtn_AlignLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_AlignHCenter = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_AlignRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_AlignTops = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_AlignVCenter = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_AlignBottom = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_DistributeHorizontally = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_DistributeVertically = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_SameHeights = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_SameWidths = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtn_traceSignalPath = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtn_Compile = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripBtn_Preset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_CptLinkActive = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel_SelectedCptLink = new System.Windows.Forms.ToolStripLabel();
            this.splitContainerMain = new SplitControlContainer();
            this.leftSideTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.leftSideToolBox = new DesignerToolBox(this.components);
            this.leftSideButtonControl = new DesignerSideButtonControl(this.components);
            this.splitContainerSub = new SplitControlContainer();
            this.deviceTabControl = new DeviceTabControl(this.components);
            this.rightSideTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainerRightSide = new SplitControlContainer();
            this.rightSideToolBox = new DesignerToolBox(this.components);
            this.rightSideGoOverviewPanel = new Panel();
            this.rightSideGoOverview = new BirdsEyeView();
            this.rightSideButtonControl = new DesignerSideButtonControl(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.leftSideTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerSub)).BeginInit();
            this.splitContainerSub.Panel1.SuspendLayout();
            this.splitContainerSub.Panel2.SuspendLayout();
            this.splitContainerSub.SuspendLayout();
            this.rightSideTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRightSide)).BeginInit();
            this.splitContainerRightSide.Panel1.SuspendLayout();
            this.splitContainerRightSide.Panel2.SuspendLayout();
            this.splitContainerRightSide.SuspendLayout();
            this.rightSideGoOverviewPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.controllerToolStripMenuItem,
            this.toolStripMenuItem1,
            this.windowToolStripMenuItem1,
            this.helpToolStripMenuItem});
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveWithStyleToolStripMenuItem,
            this.toolStripSeparator16,
            this.exportStyleToolStripMenuItem,
            this.importStyleToolStripMenuItem,
            this.importStyleFromProjectFileToolStripMenuItem,
            this.resetStyleToFactoryDefaultToolStripMenuItem,
            this.toolStripSeparator,
            this.printToolStripMenuItem,
            this.toolStripSeparator13,
            this.installSpeechPrivacyToolStripMenuItem,
            this.rcslFileTransferToolStripMenuItem,
            this.pGM1LabelCreatorToolStripMenuItem1});
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = global::Designer.Properties.Resources.FILE_SAVE;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveWithStyleToolStripMenuItem
            // 
            this.saveWithStyleToolStripMenuItem.Name = "saveWithStyleToolStripMenuItem";
            resources.ApplyResources(this.saveWithStyleToolStripMenuItem, "saveWithStyleToolStripMenuItem");
            this.saveWithStyleToolStripMenuItem.Click += new System.EventHandler(this.saveWithStyleToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // exportStyleToolStripMenuItem
            // 
            this.exportStyleToolStripMenuItem.Name = "exportStyleToolStripMenuItem";
            resources.ApplyResources(this.exportStyleToolStripMenuItem, "exportStyleToolStripMenuItem");
            this.exportStyleToolStripMenuItem.Click += new System.EventHandler(this.exportStyleToolStripMenuItem_Click);
            // 
            // importStyleToolStripMenuItem
            // 
            this.importStyleToolStripMenuItem.Name = "importStyleToolStripMenuItem";
            resources.ApplyResources(this.importStyleToolStripMenuItem, "importStyleToolStripMenuItem");
            this.importStyleToolStripMenuItem.Click += new System.EventHandler(this.importStyleToolStripMenuItem_Click);
            // 
            // importStyleFromProjectFileToolStripMenuItem
            // 
            this.importStyleFromProjectFileToolStripMenuItem.Name = "importStyleFromProjectFileToolStripMenuItem";
            resources.ApplyResources(this.importStyleFromProjectFileToolStripMenuItem, "importStyleFromProjectFileToolStripMenuItem");
            this.importStyleFromProjectFileToolStripMenuItem.Click += new System.EventHandler(this.importStyleFromProjectFileToolStripMenuItem_Click);
            // 
            // resetStyleToFactoryDefaultToolStripMenuItem
            // 
            this.resetStyleToFactoryDefaultToolStripMenuItem.Name = "resetStyleToFactoryDefaultToolStripMenuItem";
            resources.ApplyResources(this.resetStyleToFactoryDefaultToolStripMenuItem, "resetStyleToFactoryDefaultToolStripMenuItem");
            this.resetStyleToFactoryDefaultToolStripMenuItem.Click += new System.EventHandler(this.resetStyleToFactoryDefaultToolStripMenuItem_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            resources.ApplyResources(this.toolStripSeparator, "toolStripSeparator");
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_PRINT;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem1_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // installSpeechPrivacyToolStripMenuItem
            // 
            this.installSpeechPrivacyToolStripMenuItem.Name = "installSpeechPrivacyToolStripMenuItem";
            resources.ApplyResources(this.installSpeechPrivacyToolStripMenuItem, "installSpeechPrivacyToolStripMenuItem");
            this.installSpeechPrivacyToolStripMenuItem.Click += new System.EventHandler(this.updateSpeechPrivacyFileToolStripMenuItem_Click);
            // 
            // rcslFileTransferToolStripMenuItem
            // 
            this.rcslFileTransferToolStripMenuItem.Name = "rcslFileTransferToolStripMenuItem";
            resources.ApplyResources(this.rcslFileTransferToolStripMenuItem, "rcslFileTransferToolStripMenuItem");
            this.rcslFileTransferToolStripMenuItem.Click += new System.EventHandler(this.rcslFileTransferToolStripMenuItem_Click);
            // 
            // pGM1LabelCreatorToolStripMenuItem1
            // 
            this.pGM1LabelCreatorToolStripMenuItem1.Name = "pGM1LabelCreatorToolStripMenuItem1";
            resources.ApplyResources(this.pGM1LabelCreatorToolStripMenuItem1, "pGM1LabelCreatorToolStripMenuItem1");
            this.pGM1LabelCreatorToolStripMenuItem1.Click += new System.EventHandler(this.pgm1LabelCreatorToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator3,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.pasteParameterToolStripMenuItem,
            this.pasteToUserDefinedBlockToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this.duplicateToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.selectAllWiresToolStripMenuItem,
            this.toolStripSeparator23,
            this.createUserDefinedBlockToolStripMenuItem,
            this.unpackUserDefinedBlockToolStripMenuItem,
            this.toolStripSeparator17,
            this.unbundleWiresToolStripMenuItem,
            this.bundleWiresToolStripMenuItem,
            this.toolStripSeparator21,
            this.lockUserDefinedBlockToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.DropDownOpening += new System.EventHandler(this.editToolStripMenuItem_DropDownOpening);
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_UNDO;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_REDO;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            resources.ApplyResources(this.redoToolStripMenuItem, "redoToolStripMenuItem");
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_CUT;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_COPY;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_PASTE;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // pasteParameterToolStripMenuItem
            // 
            this.pasteParameterToolStripMenuItem.Name = "pasteParameterToolStripMenuItem";
            resources.ApplyResources(this.pasteParameterToolStripMenuItem, "pasteParameterToolStripMenuItem");
            this.pasteParameterToolStripMenuItem.Click += new System.EventHandler(this.toolStripBtn_PasteParameters_Click);
            // 
            // pasteToUserDefinedBlockToolStripMenuItem
            // 
            this.pasteToUserDefinedBlockToolStripMenuItem.Name = "pasteToUserDefinedBlockToolStripMenuItem";
            resources.ApplyResources(this.pasteToUserDefinedBlockToolStripMenuItem, "pasteToUserDefinedBlockToolStripMenuItem");
            this.pasteToUserDefinedBlockToolStripMenuItem.Click += new System.EventHandler(this.pasteToUserDefinedBlockToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // duplicateToolStripMenuItem
            // 
            this.duplicateToolStripMenuItem.Name = "duplicateToolStripMenuItem";
            resources.ApplyResources(this.duplicateToolStripMenuItem, "duplicateToolStripMenuItem");
            this.duplicateToolStripMenuItem.Click += new System.EventHandler(this.duplicateToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // selectAllWiresToolStripMenuItem
            // 
            this.selectAllWiresToolStripMenuItem.Name = "selectAllWiresToolStripMenuItem";
            resources.ApplyResources(this.selectAllWiresToolStripMenuItem, "selectAllWiresToolStripMenuItem");
            this.selectAllWiresToolStripMenuItem.Click += new System.EventHandler(this.selectAllWiresToolStripMenuItem_Click);
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            resources.ApplyResources(this.toolStripSeparator23, "toolStripSeparator23");
            // 
            // createUserDefinedBlockToolStripMenuItem
            // 
            this.createUserDefinedBlockToolStripMenuItem.Name = "createUserDefinedBlockToolStripMenuItem";
            resources.ApplyResources(this.createUserDefinedBlockToolStripMenuItem, "createUserDefinedBlockToolStripMenuItem");
            this.createUserDefinedBlockToolStripMenuItem.Click += new System.EventHandler(this.createUserDefinedBlockToolStripMenuItem_Click);
            // 
            // unpackUserDefinedBlockToolStripMenuItem
            // 
            this.unpackUserDefinedBlockToolStripMenuItem.Name = "unpackUserDefinedBlockToolStripMenuItem";
            resources.ApplyResources(this.unpackUserDefinedBlockToolStripMenuItem, "unpackUserDefinedBlockToolStripMenuItem");
            this.unpackUserDefinedBlockToolStripMenuItem.Click += new System.EventHandler(this.unpackUserDefinedBlockToolStripMenuItem_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // unbundleWiresToolStripMenuItem
            // 
            this.unbundleWiresToolStripMenuItem.Name = "unbundleWiresToolStripMenuItem";
            resources.ApplyResources(this.unbundleWiresToolStripMenuItem, "unbundleWiresToolStripMenuItem");
            this.unbundleWiresToolStripMenuItem.Click += new System.EventHandler(this.UnbundleWiresToolStripMenuItem_Click);
            // 
            // bundleWiresToolStripMenuItem
            // 
            this.bundleWiresToolStripMenuItem.Name = "bundleWiresToolStripMenuItem";
            resources.ApplyResources(this.bundleWiresToolStripMenuItem, "bundleWiresToolStripMenuItem");
            this.bundleWiresToolStripMenuItem.Click += new System.EventHandler(this.BundleWiresTestToolStripMenuItem_Click);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
            // 
            // lockUserDefinedBlockToolStripMenuItem
            // 
            this.lockUserDefinedBlockToolStripMenuItem.Name = "lockUserDefinedBlockToolStripMenuItem";
            resources.ApplyResources(this.lockUserDefinedBlockToolStripMenuItem, "lockUserDefinedBlockToolStripMenuItem");
            this.lockUserDefinedBlockToolStripMenuItem.Click += new System.EventHandler(this.lockUserDefinedBlockToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.componentsToolStripMenuItem,
            this.parameterGroupToolStripMenuItem,
            this.linkGroupToolStripMenuItem,
            this.cptLinkToolStripMenuItem,
            this.propertiesToolStripMenuItem,
            this.parametersToolStripMenuItem,
            this.debugToolStripMenuItem,
            this.birdsEyeViewToolStripMenuItem,
            this.toolStripSeparator4,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.zoomNormalToolStripMenuItem,
            this.ZoomToFitToolStripMenuItem,
            this.toolStripSeparator22,
            this.printerPaperToolStripMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            resources.ApplyResources(this.windowToolStripMenuItem, "windowToolStripMenuItem");
            this.windowToolStripMenuItem.DropDownOpening += new System.EventHandler(this.viewToolStripMenuItem_DropDownOpening);
            // 
            // componentsToolStripMenuItem
            // 
            this.componentsToolStripMenuItem.Name = "componentsToolStripMenuItem";
            resources.ApplyResources(this.componentsToolStripMenuItem, "componentsToolStripMenuItem");
            this.componentsToolStripMenuItem.Click += new System.EventHandler(this.componentsToolStripMenuItem_Click);
            // 
            // parameterGroupToolStripMenuItem
            // 
            this.parameterGroupToolStripMenuItem.Name = "parameterGroupToolStripMenuItem";
            resources.ApplyResources(this.parameterGroupToolStripMenuItem, "parameterGroupToolStripMenuItem");
            this.parameterGroupToolStripMenuItem.Click += new System.EventHandler(this.parameterGroupToolStripMenuItem_Click);
            // 
            // linkGroupToolStripMenuItem
            // 
            this.linkGroupToolStripMenuItem.Name = "linkGroupToolStripMenuItem";
            resources.ApplyResources(this.linkGroupToolStripMenuItem, "linkGroupToolStripMenuItem");
            this.linkGroupToolStripMenuItem.Click += new System.EventHandler(this.linkGroupToolStripMenuItem_Click);
            // 
            // cptLinkToolStripMenuItem
            // 
            this.cptLinkToolStripMenuItem.Name = "cptLinkToolStripMenuItem";
            resources.ApplyResources(this.cptLinkToolStripMenuItem, "cptLinkToolStripMenuItem");
            this.cptLinkToolStripMenuItem.Click += new System.EventHandler(this.cptLinkToolStripMenuItem_Click);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.propertiesToolStripMenuItem_Click);
            // 
            // parametersToolStripMenuItem
            // 
            this.parametersToolStripMenuItem.Name = "parametersToolStripMenuItem";
            resources.ApplyResources(this.parametersToolStripMenuItem, "parametersToolStripMenuItem");
            this.parametersToolStripMenuItem.Click += new System.EventHandler(this.parametersToolStripMenuItem_Click);
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            resources.ApplyResources(this.debugToolStripMenuItem, "debugToolStripMenuItem");
            this.debugToolStripMenuItem.Click += new System.EventHandler(this.debugToolStripMenuItem_Click);
            // 
            // birdsEyeViewToolStripMenuItem
            // 
            this.birdsEyeViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_birdwindow,
            this.ToolStripMenuItem_birdDock,
            this.ToolStripMenuItem_BirdHide});
            this.birdsEyeViewToolStripMenuItem.Name = "birdsEyeViewToolStripMenuItem";
            resources.ApplyResources(this.birdsEyeViewToolStripMenuItem, "birdsEyeViewToolStripMenuItem");
            // 
            // ToolStripMenuItem_birdwindow
            // 
            this.ToolStripMenuItem_birdwindow.Name = "ToolStripMenuItem_birdwindow";
            resources.ApplyResources(this.ToolStripMenuItem_birdwindow, "ToolStripMenuItem_birdwindow");
            this.ToolStripMenuItem_birdwindow.Click += new System.EventHandler(this.ToolStripMenuItem_BirdEyeView_Click);
            // 
            // ToolStripMenuItem_birdDock
            // 
            this.ToolStripMenuItem_birdDock.Name = "ToolStripMenuItem_birdDock";
            resources.ApplyResources(this.ToolStripMenuItem_birdDock, "ToolStripMenuItem_birdDock");
            this.ToolStripMenuItem_birdDock.Click += new System.EventHandler(this.ToolStripMenuItem_BirdEyeView_Click);
            // 
            // ToolStripMenuItem_BirdHide
            // 
            this.ToolStripMenuItem_BirdHide.Name = "ToolStripMenuItem_BirdHide";
            resources.ApplyResources(this.ToolStripMenuItem_BirdHide, "ToolStripMenuItem_BirdHide");
            this.ToolStripMenuItem_BirdHide.Click += new System.EventHandler(this.ToolStripMenuItem_BirdEyeView_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // zoomInToolStripMenuItem
            // 
            this.zoomInToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ZOON_IN;
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            resources.ApplyResources(this.zoomInToolStripMenuItem, "zoomInToolStripMenuItem");
            this.zoomInToolStripMenuItem.Click += new System.EventHandler(this.zoomInToolStripMenuItem_Click);
            // 
            // zoomOutToolStripMenuItem
            // 
            this.zoomOutToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_OUT;
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            resources.ApplyResources(this.zoomOutToolStripMenuItem, "zoomOutToolStripMenuItem");
            this.zoomOutToolStripMenuItem.Click += new System.EventHandler(this.zoomOutToolStripMenuItem_Click);
            // 
            // zoomNormalToolStripMenuItem
            // 
            this.zoomNormalToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_NORMAL;
            this.zoomNormalToolStripMenuItem.Name = "zoomNormalToolStripMenuItem";
            resources.ApplyResources(this.zoomNormalToolStripMenuItem, "zoomNormalToolStripMenuItem");
            this.zoomNormalToolStripMenuItem.Click += new System.EventHandler(this.zoomNormalToolStripMenuItem_Click);
            // 
            // ZoomToFitToolStripMenuItem
            // 
            this.ZoomToFitToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_FIT;
            this.ZoomToFitToolStripMenuItem.Name = "ZoomToFitToolStripMenuItem";
            resources.ApplyResources(this.ZoomToFitToolStripMenuItem, "ZoomToFitToolStripMenuItem");
            this.ZoomToFitToolStripMenuItem.Click += new System.EventHandler(this.ZoomToFitToolStripMenuItem_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            resources.ApplyResources(this.toolStripSeparator22, "toolStripSeparator22");
            // 
            // printerPaperToolStripMenuItem
            // 
            this.printerPaperToolStripMenuItem.Name = "printerPaperToolStripMenuItem";
            resources.ApplyResources(this.printerPaperToolStripMenuItem, "printerPaperToolStripMenuItem");
            this.printerPaperToolStripMenuItem.Click += new System.EventHandler(this.printerPaperToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.compileToolStripMenuItem,
            this.toolStripSeparator7,
            this.snapshotGroupToolStripMenuItem,
            this.remoteControlSetupListToolStripMenuItem,
            this.toolStripSeparator8,
            this.peakHoldToolStripMenuItem,
            this.toolStripSeparator19,
            this.traceSignalPathToolStripMenuItem,
            this.labelPortsToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            this.viewToolStripMenuItem.DropDownOpening += new System.EventHandler(this.toolToolStripMenuItem_DropDownOpening);
            // 
            // compileToolStripMenuItem
            // 
            this.compileToolStripMenuItem.Name = "compileToolStripMenuItem";
            resources.ApplyResources(this.compileToolStripMenuItem, "compileToolStripMenuItem");
            this.compileToolStripMenuItem.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // snapshotGroupToolStripMenuItem
            // 
            this.snapshotGroupToolStripMenuItem.Name = "snapshotGroupToolStripMenuItem";
            resources.ApplyResources(this.snapshotGroupToolStripMenuItem, "snapshotGroupToolStripMenuItem");
            this.snapshotGroupToolStripMenuItem.Click += new System.EventHandler(this.snapshotGroupToolStripMenuItem_Click);
            // 
            // remoteControlSetupListToolStripMenuItem
            // 
            this.remoteControlSetupListToolStripMenuItem.Name = "remoteControlSetupListToolStripMenuItem";
            resources.ApplyResources(this.remoteControlSetupListToolStripMenuItem, "remoteControlSetupListToolStripMenuItem");
            this.remoteControlSetupListToolStripMenuItem.Click += new System.EventHandler(this.remoteControlSetupListToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // peakHoldToolStripMenuItem
            // 
            this.peakHoldToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oNToolStripMenuItem,
            this.resetToolStripMenuItem});
            this.peakHoldToolStripMenuItem.Name = "peakHoldToolStripMenuItem";
            resources.ApplyResources(this.peakHoldToolStripMenuItem, "peakHoldToolStripMenuItem");
            // 
            // oNToolStripMenuItem
            // 
            this.oNToolStripMenuItem.Name = "oNToolStripMenuItem";
            resources.ApplyResources(this.oNToolStripMenuItem, "oNToolStripMenuItem");
            this.oNToolStripMenuItem.Click += new System.EventHandler(this.oNToolStripMenuItem_Click);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            resources.ApplyResources(this.resetToolStripMenuItem, "resetToolStripMenuItem");
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            // 
            // traceSignalPathToolStripMenuItem
            // 
            this.traceSignalPathToolStripMenuItem.Name = "traceSignalPathToolStripMenuItem";
            resources.ApplyResources(this.traceSignalPathToolStripMenuItem, "traceSignalPathToolStripMenuItem");
            this.traceSignalPathToolStripMenuItem.Click += new System.EventHandler(this.traceSignalPathToolStripMenuItem_Click);
            // 
            // labelPortsToolStripMenuItem
            // 
            this.labelPortsToolStripMenuItem.Name = "labelPortsToolStripMenuItem";
            resources.ApplyResources(this.labelPortsToolStripMenuItem, "labelPortsToolStripMenuItem");
            this.labelPortsToolStripMenuItem.Click += new System.EventHandler(this.labelPortsToolStripMenuItem_Click);
            // 
            // controllerToolStripMenuItem
            // 
            this.controllerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.eventToolStripMenuItem,
            this.gPIToolStripMenuItem,
            this.digitalControlPanelToolStripMenuItem,
            this.wirelessDCPToolStripMenuItem,
            this.mCPToolStripMenuItem,
            this.toolStripSeparator12,
            this.pGM1PGX1ToolStripMenuItem});
            this.controllerToolStripMenuItem.Name = "controllerToolStripMenuItem";
            resources.ApplyResources(this.controllerToolStripMenuItem, "controllerToolStripMenuItem");
            this.controllerToolStripMenuItem.DropDownOpening += new System.EventHandler(this.controllerToolStripMenuItem_DropDownOpening);
            // 
            // eventToolStripMenuItem
            // 
            this.eventToolStripMenuItem.Name = "eventToolStripMenuItem";
            resources.ApplyResources(this.eventToolStripMenuItem, "eventToolStripMenuItem");
            this.eventToolStripMenuItem.Click += new System.EventHandler(this.eventToolStripMenuItem_Click);
            // 
            // gPIToolStripMenuItem
            // 
            this.gPIToolStripMenuItem.Name = "gPIToolStripMenuItem";
            resources.ApplyResources(this.gPIToolStripMenuItem, "gPIToolStripMenuItem");
            this.gPIToolStripMenuItem.Click += new System.EventHandler(this.gPIToolStripMenuItem_Click);
            // 
            // digitalControlPanelToolStripMenuItem
            // 
            this.digitalControlPanelToolStripMenuItem.Name = "digitalControlPanelToolStripMenuItem";
            resources.ApplyResources(this.digitalControlPanelToolStripMenuItem, "digitalControlPanelToolStripMenuItem");
            this.digitalControlPanelToolStripMenuItem.Click += new System.EventHandler(this.digitalControlPanelToolStripMenuItem_Click);
            // 
            // wirelessDCPToolStripMenuItem
            // 
            this.wirelessDCPToolStripMenuItem.Name = "wirelessDCPToolStripMenuItem";
            resources.ApplyResources(this.wirelessDCPToolStripMenuItem, "wirelessDCPToolStripMenuItem");
            this.wirelessDCPToolStripMenuItem.Click += new System.EventHandler(this.wirelessDCPToolStripMenuItem_Click);
            // 
            // mCPToolStripMenuItem
            // 
            this.mCPToolStripMenuItem.Name = "mCPToolStripMenuItem";
            resources.ApplyResources(this.mCPToolStripMenuItem, "mCPToolStripMenuItem");
            this.mCPToolStripMenuItem.Click += new System.EventHandler(this.mcp1ToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // pGM1PGX1ToolStripMenuItem
            // 
            this.pGM1PGX1ToolStripMenuItem.Name = "pGM1PGX1ToolStripMenuItem";
            resources.ApplyResources(this.pGM1PGX1ToolStripMenuItem, "pGM1PGX1ToolStripMenuItem");
            this.pGM1PGX1ToolStripMenuItem.Click += new System.EventHandler(this.pGM1PGX1ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.alignLeftSidesToolStripMenuItem,
            this.alignHorizontalCentersToolStripMenuItem,
            this.alignRightSidesToolStripMenuItem,
            this.alignTopsToolStripMenuItem,
            this.alignVerticalCentersToolStripMenuItem,
            this.alignBottomsToolStripMenuItem,
            this.distributeHorizontallyToolStripMenuItem,
            this.distributeVerticallyToolStripMenuItem,
            this.sameHeightsToolStripMenuItem,
            this.sameWidthsToolStripMenuItem,
            this.toolStripSeparator9,
            this.bringToFrontToolStripMenuItem,
            this.sendToBackToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.DropDownOpening += new System.EventHandler(this.arrangeToolStripMenuItem_DropDownOpening);
            // 
            // alignLeftSidesToolStripMenuItem
            // 
            this.alignLeftSidesToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_LEFT;
            this.alignLeftSidesToolStripMenuItem.Name = "alignLeftSidesToolStripMenuItem";
            resources.ApplyResources(this.alignLeftSidesToolStripMenuItem, "alignLeftSidesToolStripMenuItem");
            this.alignLeftSidesToolStripMenuItem.Click += new System.EventHandler(this.alignLeftSidesToolStripMenuItem_Click);
            // 
            // alignHorizontalCentersToolStripMenuItem
            // 
            this.alignHorizontalCentersToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_HORI_CENTER;
            this.alignHorizontalCentersToolStripMenuItem.Name = "alignHorizontalCentersToolStripMenuItem";
            resources.ApplyResources(this.alignHorizontalCentersToolStripMenuItem, "alignHorizontalCentersToolStripMenuItem");
            this.alignHorizontalCentersToolStripMenuItem.Click += new System.EventHandler(this.alignHorizontalCentersToolStripMenuItem_Click);
            // 
            // alignRightSidesToolStripMenuItem
            // 
            this.alignRightSidesToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_RIGHT;
            this.alignRightSidesToolStripMenuItem.Name = "alignRightSidesToolStripMenuItem";
            resources.ApplyResources(this.alignRightSidesToolStripMenuItem, "alignRightSidesToolStripMenuItem");
            this.alignRightSidesToolStripMenuItem.Click += new System.EventHandler(this.alignRightSidesToolStripMenuItem_Click);
            // 
            // alignTopsToolStripMenuItem
            // 
            this.alignTopsToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_TOPS;
            this.alignTopsToolStripMenuItem.Name = "alignTopsToolStripMenuItem";
            resources.ApplyResources(this.alignTopsToolStripMenuItem, "alignTopsToolStripMenuItem");
            this.alignTopsToolStripMenuItem.Click += new System.EventHandler(this.alignTopsToolStripMenuItem_Click);
            // 
            // alignVerticalCentersToolStripMenuItem
            // 
            this.alignVerticalCentersToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_VER_CENTER;
            this.alignVerticalCentersToolStripMenuItem.Name = "alignVerticalCentersToolStripMenuItem";
            resources.ApplyResources(this.alignVerticalCentersToolStripMenuItem, "alignVerticalCentersToolStripMenuItem");
            this.alignVerticalCentersToolStripMenuItem.Click += new System.EventHandler(this.alignVerticalCentersToolStripMenuItem_Click);
            // 
            // alignBottomsToolStripMenuItem
            // 
            this.alignBottomsToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_BTM;
            this.alignBottomsToolStripMenuItem.Name = "alignBottomsToolStripMenuItem";
            resources.ApplyResources(this.alignBottomsToolStripMenuItem, "alignBottomsToolStripMenuItem");
            this.alignBottomsToolStripMenuItem.Click += new System.EventHandler(this.alignBottomsToolStripMenuItem_Click);
            // 
            // distributeHorizontallyToolStripMenuItem
            // 
            this.distributeHorizontallyToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_DISTRIBUTE_HORIZONTALLY;
            this.distributeHorizontallyToolStripMenuItem.Name = "distributeHorizontallyToolStripMenuItem";
            resources.ApplyResources(this.distributeHorizontallyToolStripMenuItem, "distributeHorizontallyToolStripMenuItem");
            this.distributeHorizontallyToolStripMenuItem.Click += new System.EventHandler(this.distributeHorizontallyToolStripMenuItem_Click);
            // 
            // distributeVerticallyToolStripMenuItem
            // 
            this.distributeVerticallyToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_DISTRIBUTE_VERTICALLY;
            this.distributeVerticallyToolStripMenuItem.Name = "distributeVerticallyToolStripMenuItem";
            resources.ApplyResources(this.distributeVerticallyToolStripMenuItem, "distributeVerticallyToolStripMenuItem");
            this.distributeVerticallyToolStripMenuItem.Click += new System.EventHandler(this.distributeVerticallyToolStripMenuItem_Click);
            // 
            // sameHeightsToolStripMenuItem
            // 
            this.sameHeightsToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_SAME_HEIGHT;
            this.sameHeightsToolStripMenuItem.Name = "sameHeightsToolStripMenuItem";
            resources.ApplyResources(this.sameHeightsToolStripMenuItem, "sameHeightsToolStripMenuItem");
            this.sameHeightsToolStripMenuItem.Click += new System.EventHandler(this.sameHeightsToolStripMenuItem_Click);
            // 
            // sameWidthsToolStripMenuItem
            // 
            this.sameWidthsToolStripMenuItem.Image = global::Designer.Properties.Resources.TOOLBAR_SAME_WIDTH;
            this.sameWidthsToolStripMenuItem.Name = "sameWidthsToolStripMenuItem";
            resources.ApplyResources(this.sameWidthsToolStripMenuItem, "sameWidthsToolStripMenuItem");
            this.sameWidthsToolStripMenuItem.Click += new System.EventHandler(this.sameWidthsToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // bringToFrontToolStripMenuItem
            // 
            this.bringToFrontToolStripMenuItem.Name = "bringToFrontToolStripMenuItem";
            resources.ApplyResources(this.bringToFrontToolStripMenuItem, "bringToFrontToolStripMenuItem");
            this.bringToFrontToolStripMenuItem.Click += new System.EventHandler(this.bringToFrontToolStripMenuItem_Click);
            // 
            // sendToBackToolStripMenuItem
            // 
            this.sendToBackToolStripMenuItem.Name = "sendToBackToolStripMenuItem";
            resources.ApplyResources(this.sendToBackToolStripMenuItem, "sendToBackToolStripMenuItem");
            this.sendToBackToolStripMenuItem.Click += new System.EventHandler(this.sendToBackToolStripMenuItem_Click);
            // 
            // windowToolStripMenuItem1
            // 
            this.windowToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeAllWindowsToolStripMenuItem,
            this.toolStripSeparator10,
            this.showAllEditorWindowsToolStripMenuItem,
            this.hideAllEdiorWindowsToolStripMenuItem,
            this.toolStripSeparator14,
            this.showMTXMRXEditorToolStripMenuItem});
            this.windowToolStripMenuItem1.Name = "windowToolStripMenuItem1";
            resources.ApplyResources(this.windowToolStripMenuItem1, "windowToolStripMenuItem1");
            this.windowToolStripMenuItem1.DropDownOpening += new System.EventHandler(this.windowToolStripMenuItem1_DropDownOpening);
            // 
            // closeAllWindowsToolStripMenuItem
            // 
            this.closeAllWindowsToolStripMenuItem.Name = "closeAllWindowsToolStripMenuItem";
            resources.ApplyResources(this.closeAllWindowsToolStripMenuItem, "closeAllWindowsToolStripMenuItem");
            this.closeAllWindowsToolStripMenuItem.Click += new System.EventHandler(this.closeAllWindowsToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // showAllEditorWindowsToolStripMenuItem
            // 
            this.showAllEditorWindowsToolStripMenuItem.Name = "showAllEditorWindowsToolStripMenuItem";
            resources.ApplyResources(this.showAllEditorWindowsToolStripMenuItem, "showAllEditorWindowsToolStripMenuItem");
            this.showAllEditorWindowsToolStripMenuItem.Click += new System.EventHandler(this.showAllEditorWindowsToolStripMenuItem_Click);
            // 
            // hideAllEdiorWindowsToolStripMenuItem
            // 
            this.hideAllEdiorWindowsToolStripMenuItem.Name = "hideAllEdiorWindowsToolStripMenuItem";
            resources.ApplyResources(this.hideAllEdiorWindowsToolStripMenuItem, "hideAllEdiorWindowsToolStripMenuItem");
            this.hideAllEdiorWindowsToolStripMenuItem.Click += new System.EventHandler(this.hideAllEdiorWindowsToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // showMTXMRXEditorToolStripMenuItem
            // 
            this.showMTXMRXEditorToolStripMenuItem.Name = "showMTXMRXEditorToolStripMenuItem";
            resources.ApplyResources(this.showMTXMRXEditorToolStripMenuItem, "showMTXMRXEditorToolStripMenuItem");
            this.showMTXMRXEditorToolStripMenuItem.Click += new System.EventHandler(this.showMTXMRXEditorToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.shortcutKeysToolStripMenuItem,
            this.operationManualToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler(this.helpToolStripMenuItem_DropDownOpening);
            // 
            // shortcutKeysToolStripMenuItem
            // 
            this.shortcutKeysToolStripMenuItem.Name = "shortcutKeysToolStripMenuItem";
            resources.ApplyResources(this.shortcutKeysToolStripMenuItem, "shortcutKeysToolStripMenuItem");
            this.shortcutKeysToolStripMenuItem.Click += new System.EventHandler(this.shortcutKeysToolStripMenuItem_Click);
            // 
            // operationManualToolStripMenuItem
            // 
            this.operationManualToolStripMenuItem.Name = "operationManualToolStripMenuItem";
            resources.ApplyResources(this.operationManualToolStripMenuItem, "operationManualToolStripMenuItem");
            this.operationManualToolStripMenuItem.Click += new System.EventHandler(this.operationManualToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripbtn_MTXMRXEditor,
            this.toolStripSeparator15,
            this.toolStripbtn_Print,
            this.toolStripBtn_Undo,
            this.toolStripBtn_Redo,
            this.toolStripBtn_Cut,
            this.toolStripBtn_Copy,
            this.toolStripBtn_Paste,
            this.toolStripSeparator1,
            this.toolStripBtn_ZoomIn,
            this.toolStripBtn_ZoomOut,
            this.toolStripCmb_Scale,
            this.toolStripBtn_ZoomNormal,
            this.toolStripBtn_ZoomFit,
            this.toolStripSeparator5,
            this.toolStripBtn_AlignLeft,
            this.toolStripBtn_AlignHCenter,
            this.toolStripBtn_AlignRight,
            this.toolStripBtn_AlignTops,
            this.toolStripBtn_AlignVCenter,
            this.toolStripBtn_AlignBottom,
            this.toolStripBtn_DistributeHorizontally,
            this.toolStripBtn_DistributeVertically,
            this.toolStripBtn_SameHeights,
            this.toolStripBtn_SameWidths,
            this.toolStripSeparator6,
            this.toolStripBtn_traceSignalPath,
            this.toolStripSeparator20,
            this.toolStripBtn_Compile,
            this.toolStripSeparator11,
            this.toolStripBtn_Preset,
            this.toolStripSeparator18,
            this.toolStripButton_CptLinkActive,
            this.toolStripLabel_SelectedCptLink});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripbtn_MTXMRXEditor
            // 
            this.toolStripbtn_MTXMRXEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripbtn_MTXMRXEditor.Image = global::Designer.Properties.Resources.TOOLBAR_MTX_EDITOR;
            resources.ApplyResources(this.toolStripbtn_MTXMRXEditor, "toolStripbtn_MTXMRXEditor");
            this.toolStripbtn_MTXMRXEditor.Name = "toolStripbtn_MTXMRXEditor";
            this.toolStripbtn_MTXMRXEditor.Click += new System.EventHandler(this.toolStripbtn_MTXMRXEditor_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // toolStripbtn_Print
            // 
            this.toolStripbtn_Print.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripbtn_Print.Image = global::Designer.Properties.Resources.TOOLBAR_PRINT;
            resources.ApplyResources(this.toolStripbtn_Print, "toolStripbtn_Print");
            this.toolStripbtn_Print.Name = "toolStripbtn_Print";
            this.toolStripbtn_Print.Click += new System.EventHandler(this.toolStripbtn_Print_Click);
            // 
            // toolStripBtn_Undo
            // 
            this.toolStripBtn_Undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Undo.Image = global::Designer.Properties.Resources.TOOLBAR_UNDO;
            resources.ApplyResources(this.toolStripBtn_Undo, "toolStripBtn_Undo");
            this.toolStripBtn_Undo.Name = "toolStripBtn_Undo";
            this.toolStripBtn_Undo.Click += new System.EventHandler(this.toolStripBtn_Undo_Click);
            // 
            // toolStripBtn_Redo
            // 
            this.toolStripBtn_Redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Redo.Image = global::Designer.Properties.Resources.TOOLBAR_REDO;
            resources.ApplyResources(this.toolStripBtn_Redo, "toolStripBtn_Redo");
            this.toolStripBtn_Redo.Name = "toolStripBtn_Redo";
            this.toolStripBtn_Redo.Click += new System.EventHandler(this.toolStripBtn_Redo_Click);
            // 
            // toolStripBtn_Cut
            // 
            this.toolStripBtn_Cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Cut.Image = global::Designer.Properties.Resources.TOOLBAR_CUT;
            resources.ApplyResources(this.toolStripBtn_Cut, "toolStripBtn_Cut");
            this.toolStripBtn_Cut.Name = "toolStripBtn_Cut";
            this.toolStripBtn_Cut.Click += new System.EventHandler(this.toolStripBtn_Cut_Click);
            // 
            // toolStripBtn_Copy
            // 
            this.toolStripBtn_Copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Copy.Image = global::Designer.Properties.Resources.TOOLBAR_COPY;
            resources.ApplyResources(this.toolStripBtn_Copy, "toolStripBtn_Copy");
            this.toolStripBtn_Copy.Name = "toolStripBtn_Copy";
            this.toolStripBtn_Copy.Click += new System.EventHandler(this.toolStripBtn_Copy_Click);
            // 
            // toolStripBtn_Paste
            // 
            this.toolStripBtn_Paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Paste.Image = global::Designer.Properties.Resources.TOOLBAR_PASTE;
            resources.ApplyResources(this.toolStripBtn_Paste, "toolStripBtn_Paste");
            this.toolStripBtn_Paste.Name = "toolStripBtn_Paste";
            this.toolStripBtn_Paste.Click += new System.EventHandler(this.toolStripBtn_Paste_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripBtn_ZoomIn
            // 
            this.toolStripBtn_ZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_ZoomIn.Image = global::Designer.Properties.Resources.TOOLBAR_ZOON_IN;
            resources.ApplyResources(this.toolStripBtn_ZoomIn, "toolStripBtn_ZoomIn");
            this.toolStripBtn_ZoomIn.Name = "toolStripBtn_ZoomIn";
            this.toolStripBtn_ZoomIn.Click += new System.EventHandler(this.toolStripBtn_ZoomIn_Click);
            // 
            // toolStripBtn_ZoomOut
            // 
            this.toolStripBtn_ZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_ZoomOut.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_OUT;
            resources.ApplyResources(this.toolStripBtn_ZoomOut, "toolStripBtn_ZoomOut");
            this.toolStripBtn_ZoomOut.Name = "toolStripBtn_ZoomOut";
            this.toolStripBtn_ZoomOut.Click += new System.EventHandler(this.toolStripBtn_ZoomOut_Click);
            // 
            // toolStripCmb_Scale
            // 
            this.toolStripCmb_Scale.DropDownWidth = 75;
            this.toolStripCmb_Scale.Items.AddRange(new object[] {
            resources.GetString("toolStripCmb_Scale.Items"),
            resources.GetString("toolStripCmb_Scale.Items1"),
            resources.GetString("toolStripCmb_Scale.Items2"),
            resources.GetString("toolStripCmb_Scale.Items3"),
            resources.GetString("toolStripCmb_Scale.Items4"),
            resources.GetString("toolStripCmb_Scale.Items5"),
            resources.GetString("toolStripCmb_Scale.Items6"),
            resources.GetString("toolStripCmb_Scale.Items7")});
            this.toolStripCmb_Scale.Name = "toolStripCmb_Scale";
            resources.ApplyResources(this.toolStripCmb_Scale, "toolStripCmb_Scale");
            this.toolStripCmb_Scale.SelectedIndexChanged += new System.EventHandler(this.toolStripCmb_Scale_SelectedIndexChanged);
            this.toolStripCmb_Scale.Leave += new System.EventHandler(this.toolStripCmb_Scale_Leave);
            this.toolStripCmb_Scale.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolStripCmb_Scale_KeyPress);
            // 
            // toolStripBtn_ZoomNormal
            // 
            this.toolStripBtn_ZoomNormal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_ZoomNormal.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_NORMAL;
            resources.ApplyResources(this.toolStripBtn_ZoomNormal, "toolStripBtn_ZoomNormal");
            this.toolStripBtn_ZoomNormal.Name = "toolStripBtn_ZoomNormal";
            this.toolStripBtn_ZoomNormal.Click += new System.EventHandler(this.toolStripBtn_ZoomNormal_Click);
            // 
            // toolStripBtn_ZoomFit
            // 
            this.toolStripBtn_ZoomFit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_ZoomFit.Image = global::Designer.Properties.Resources.TOOLBAR_ZOOM_FIT;
            resources.ApplyResources(this.toolStripBtn_ZoomFit, "toolStripBtn_ZoomFit");
            this.toolStripBtn_ZoomFit.Name = "toolStripBtn_ZoomFit";
            this.toolStripBtn_ZoomFit.Click += new System.EventHandler(this.toolStripBtn_ZoomFit_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripBtn_AlignLeft
            // 
            this.toolStripBtn_AlignLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignLeft.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_LEFT;
            resources.ApplyResources(this.toolStripBtn_AlignLeft, "toolStripBtn_AlignLeft");
            this.toolStripBtn_AlignLeft.Name = "toolStripBtn_AlignLeft";
            this.toolStripBtn_AlignLeft.Click += new System.EventHandler(this.toolStripBtn_AlignLeft_Click);
            // 
            // toolStripBtn_AlignHCenter
            // 
            this.toolStripBtn_AlignHCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignHCenter.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_HORI_CENTER;
            resources.ApplyResources(this.toolStripBtn_AlignHCenter, "toolStripBtn_AlignHCenter");
            this.toolStripBtn_AlignHCenter.Name = "toolStripBtn_AlignHCenter";
            this.toolStripBtn_AlignHCenter.Click += new System.EventHandler(this.toolStripBtn_AlignHCenter_Click);
            // 
            // toolStripBtn_AlignRight
            // 
            this.toolStripBtn_AlignRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignRight.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_RIGHT;
            resources.ApplyResources(this.toolStripBtn_AlignRight, "toolStripBtn_AlignRight");
            this.toolStripBtn_AlignRight.Name = "toolStripBtn_AlignRight";
            this.toolStripBtn_AlignRight.Click += new System.EventHandler(this.toolStripBtn_AlignRight_Click);
            // 
            // toolStripBtn_AlignTops
            // 
            this.toolStripBtn_AlignTops.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignTops.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_TOPS;
            resources.ApplyResources(this.toolStripBtn_AlignTops, "toolStripBtn_AlignTops");
            this.toolStripBtn_AlignTops.Name = "toolStripBtn_AlignTops";
            this.toolStripBtn_AlignTops.Click += new System.EventHandler(this.toolStripBtn_AlignTops_Click);
            // 
            // toolStripBtn_AlignVCenter
            // 
            this.toolStripBtn_AlignVCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignVCenter.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_VER_CENTER;
            resources.ApplyResources(this.toolStripBtn_AlignVCenter, "toolStripBtn_AlignVCenter");
            this.toolStripBtn_AlignVCenter.Name = "toolStripBtn_AlignVCenter";
            this.toolStripBtn_AlignVCenter.Click += new System.EventHandler(this.toolStripBtn_AlignVCenter_Click);
            // 
            // toolStripBtn_AlignBottom
            // 
            this.toolStripBtn_AlignBottom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_AlignBottom.Image = global::Designer.Properties.Resources.TOOLBAR_ALIGN_BTM;
            resources.ApplyResources(this.toolStripBtn_AlignBottom, "toolStripBtn_AlignBottom");
            this.toolStripBtn_AlignBottom.Name = "toolStripBtn_AlignBottom";
            this.toolStripBtn_AlignBottom.Click += new System.EventHandler(this.toolStripBtn_AlignBottom_Click);
            // 
            // toolStripBtn_DistributeHorizontally
            // 
            this.toolStripBtn_DistributeHorizontally.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_DistributeHorizontally.Image = global::Designer.Properties.Resources.TOOLBAR_DISTRIBUTE_HORIZONTALLY;
            resources.ApplyResources(this.toolStripBtn_DistributeHorizontally, "toolStripBtn_DistributeHorizontally");
            this.toolStripBtn_DistributeHorizontally.Name = "toolStripBtn_DistributeHorizontally";
            this.toolStripBtn_DistributeHorizontally.Click += new System.EventHandler(this.toolStripButton_DistributeHorizontally_Click);
            // 
            // toolStripBtn_DistributeVertically
            // 
            this.toolStripBtn_DistributeVertically.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_DistributeVertically.Image = global::Designer.Properties.Resources.TOOLBAR_DISTRIBUTE_VERTICALLY;
            resources.ApplyResources(this.toolStripBtn_DistributeVertically, "toolStripBtn_DistributeVertically");
            this.toolStripBtn_DistributeVertically.Name = "toolStripBtn_DistributeVertically";
            this.toolStripBtn_DistributeVertically.Click += new System.EventHandler(this.toolStripButton_DistributeVertically_Click);
            // 
            // toolStripBtn_SameHeights
            // 
            this.toolStripBtn_SameHeights.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_SameHeights.Image = global::Designer.Properties.Resources.TOOLBAR_SAME_HEIGHT;
            resources.ApplyResources(this.toolStripBtn_SameHeights, "toolStripBtn_SameHeights");
            this.toolStripBtn_SameHeights.Name = "toolStripBtn_SameHeights";
            this.toolStripBtn_SameHeights.Click += new System.EventHandler(this.toolStripButton_SameHeights_Click);
            // 
            // toolStripBtn_SameWidths
            // 
            this.toolStripBtn_SameWidths.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_SameWidths.Image = global::Designer.Properties.Resources.TOOLBAR_SAME_WIDTH;
            resources.ApplyResources(this.toolStripBtn_SameWidths, "toolStripBtn_SameWidths");
            this.toolStripBtn_SameWidths.Name = "toolStripBtn_SameWidths";
            this.toolStripBtn_SameWidths.Click += new System.EventHandler(this.toolStripButton_SameWidth_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripBtn_traceSignalPath
            // 
            this.toolStripBtn_traceSignalPath.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_traceSignalPath.Image = global::Designer.Properties.Resources.TOOLBER_TRACE_SIGNAL_PATH_OFF;
            resources.ApplyResources(this.toolStripBtn_traceSignalPath, "toolStripBtn_traceSignalPath");
            this.toolStripBtn_traceSignalPath.Name = "toolStripBtn_traceSignalPath";
            this.toolStripBtn_traceSignalPath.Click += new System.EventHandler(this.toolStripBtn_traceSignalPath_Click);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
            // 
            // toolStripBtn_Compile
            // 
            this.toolStripBtn_Compile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Compile.Image = global::Designer.Properties.Resources.TOOLBAR_COMPILE;
            resources.ApplyResources(this.toolStripBtn_Compile, "toolStripBtn_Compile");
            this.toolStripBtn_Compile.Name = "toolStripBtn_Compile";
            this.toolStripBtn_Compile.Click += new System.EventHandler(this.toolStripBtn_Compile_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // toolStripBtn_Preset
            // 
            this.toolStripBtn_Preset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_Preset.Image = global::Designer.Properties.Resources.TOOLBAR_PRESET;
            resources.ApplyResources(this.toolStripBtn_Preset, "toolStripBtn_Preset");
            this.toolStripBtn_Preset.Name = "toolStripBtn_Preset";
            this.toolStripBtn_Preset.Click += new System.EventHandler(this.toolStripBtn_Preset_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            // 
            // toolStripButton_CptLinkActive
            // 
            this.toolStripButton_CptLinkActive.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_CptLinkActive.Image = global::Designer.Properties.Resources.CPT_LINK_UNACTIVE;
            resources.ApplyResources(this.toolStripButton_CptLinkActive, "toolStripButton_CptLinkActive");
            this.toolStripButton_CptLinkActive.Name = "toolStripButton_CptLinkActive";
            this.toolStripButton_CptLinkActive.Click += new System.EventHandler(this.toolStripButton_CptLinkActive_Click);
            // 
            // toolStripLabel_SelectedCptLink
            // 
            this.toolStripLabel_SelectedCptLink.Name = "toolStripLabel_SelectedCptLink";
            resources.ApplyResources(this.toolStripLabel_SelectedCptLink, "toolStripLabel_SelectedCptLink");
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.splitContainerMain, "splitContainerMain");
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.BackColor = System.Drawing.Color.Black;
            this.splitContainerMain.Panel1.Controls.Add(this.leftSideTableLayoutPanel);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.BackColor = System.Drawing.Color.Black;
            this.splitContainerMain.Panel2.Controls.Add(this.splitContainerSub);
            this.splitContainerMain.TabStop = false;
            // 
            // leftSideTableLayoutPanel
            // 
            resources.ApplyResources(this.leftSideTableLayoutPanel, "leftSideTableLayoutPanel");
            this.leftSideTableLayoutPanel.ColumnCount = 2;
            this.leftSideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.leftSideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.leftSideTableLayoutPanel.RowCount = 1;
            this.leftSideTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.leftSideTableLayoutPanel.Controls.Add(this.leftSideToolBox, 1, 0);
            this.leftSideTableLayoutPanel.Controls.Add(this.leftSideButtonControl, 0, 0);
            this.leftSideTableLayoutPanel.Name = "leftSideTableLayoutPanel";
            // 
            // leftSideToolBox
            // 
            this.leftSideToolBox.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.leftSideToolBox, "leftSideToolBox");
            this.leftSideToolBox.Name = "leftSideToolBox";
            // 
            // leftSideButtonControl
            // 
            this.leftSideButtonControl.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.leftSideButtonControl, "leftSideButtonControl");
            this.leftSideButtonControl.Name = "leftSideButtonControl";
            // 
            // splitContainerSub
            // 
            this.splitContainerSub.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.splitContainerSub, "splitContainerSub");
            this.splitContainerSub.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerSub.Name = "splitContainerSub";
            // 
            // splitContainerSub.Panel1
            // 
            this.splitContainerSub.Panel1.Controls.Add(this.deviceTabControl);
            // 
            // splitContainerSub.Panel2
            // 
            this.splitContainerSub.Panel2.Controls.Add(this.rightSideTableLayoutPanel);
            // 
            // deviceTabControl
            // 
            this.deviceTabControl.AlignmentTop = true;
            this.deviceTabControl.BackColor = System.Drawing.Color.Black;
            this.deviceTabControl.ButtonBetweenWidth = 2;
            resources.ApplyResources(this.deviceTabControl, "deviceTabControl");
            this.deviceTabControl.Name = "deviceTabControl";
            // 
            // rightSideTableLayoutPanel
            // 
            this.rightSideTableLayoutPanel.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.rightSideTableLayoutPanel, "rightSideTableLayoutPanel");
            this.rightSideTableLayoutPanel.ColumnCount = 2;
            this.rightSideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rightSideTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.rightSideTableLayoutPanel.RowCount = 1;
            this.rightSideTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rightSideTableLayoutPanel.Controls.Add(this.splitContainerRightSide, 0, 0);
            this.rightSideTableLayoutPanel.Controls.Add(this.rightSideButtonControl, 1, 0);
            this.rightSideTableLayoutPanel.Name = "rightSideTableLayoutPanel";
            // 
            // splitContainerRightSide
            // 
            resources.ApplyResources(this.splitContainerRightSide, "splitContainerRightSide");
            this.splitContainerRightSide.Name = "splitContainerRightSide";
            // 
            // splitContainerRightSide.Panel1
            // 
            this.splitContainerRightSide.Panel1.Controls.Add(this.rightSideToolBox);
            // 
            // splitContainerRightSide.Panel2
            // 
            this.splitContainerRightSide.Panel2.Controls.Add(this.rightSideGoOverviewPanel);
            this.splitContainerRightSide.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitterContainerRightSide_SplitterMoved);
            // 
            // rightSideToolBox
            // 
            this.rightSideToolBox.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.rightSideToolBox, "rightSideToolBox");
            this.rightSideToolBox.Name = "rightSideToolBox";
            // 
            // rightSideGoOverviewPanel
            // 
            this.rightSideGoOverviewPanel.Controls.Add(this.rightSideGoOverview);
            resources.ApplyResources(this.rightSideGoOverviewPanel, "rightSideGoOverviewPanel");
            this.rightSideGoOverviewPanel.Name = "rightSideGoOverviewPanel";
            // 
            // rightSideGoOverview
            // 
            this.rightSideGoOverview.AllowCopy = false;
            this.rightSideGoOverview.AllowDelete = false;
            this.rightSideGoOverview.AllowDragOut = false;
            this.rightSideGoOverview.AllowDrop = false;
            this.rightSideGoOverview.AllowEdit = false;
            this.rightSideGoOverview.AllowInsert = false;
            this.rightSideGoOverview.AllowLink = false;
            this.rightSideGoOverview.ArrowMoveLarge = 10F;
            this.rightSideGoOverview.ArrowMoveSmall = 1F;
            this.rightSideGoOverview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.rightSideGoOverview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.rightSideGoOverview, "rightSideGoOverview");
            this.rightSideGoOverview.DocScale = 0.125F;
            this.rightSideGoOverview.DragsRealtime = true;
            this.rightSideGoOverview.Name = "rightSideGoOverview";
            this.rightSideGoOverview.ShowsNegativeCoordinates = false;
            // 
            // rightSideButtonControl
            // 
            this.rightSideButtonControl.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.rightSideButtonControl, "rightSideButtonControl");
            this.rightSideButtonControl.Name = "rightSideButtonControl";
            // 
            // statusStrip
            // 
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // MainWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainWindow";
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.VisibleChanged += new System.EventHandler(this.MainWindow_VisibleChanged);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.leftSideTableLayoutPanel.ResumeLayout(false);
            this.splitContainerSub.Panel1.ResumeLayout(false);
            this.splitContainerSub.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerSub)).EndInit();
            this.splitContainerSub.ResumeLayout(false);
            this.rightSideTableLayoutPanel.ResumeLayout(false);
            this.splitContainerRightSide.Panel1.ResumeLayout(false);
            this.splitContainerRightSide.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRightSide)).EndInit();
            this.splitContainerRightSide.ResumeLayout(false);
            this.rightSideGoOverviewPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
