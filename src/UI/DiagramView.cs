/*
 * Provides the diagram editing view for one Device, built on the drawing view of the Northwoods Go
 * library. The constructor subscribes to notifications from the global sheet and main-window
 * settings, the local database and, when one is registered, the sequence manager; Dispose
 * unsubscribes from them. The constructor also replaces the library's stock mouse tools with this
 * view's own tools. Zoom changes are clamped and then passed to the MainWindow controllers. The
 * diagram is saved per device as designer.xml, which is then turned into designer.diagram, and
 * Load reverses those steps. Drops and copy-drags are routed to object creation, to user blocks or
 * to a sequence command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Designer.Dialog.Print;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Designer.Common;
using Designer.Core;
using Designer.Memory;
using Designer.Sequence;

namespace Designer.UI {
    public partial class DiagramView : GoDrawView, IDiagramView {
        // MacroSys Layout setting definition
        private const string PRM_ADDRESS_ROOM_LAYOUT = "RoomCombiner__Layout_RoomNo_{0}_{1}";
        /// <summary>
        /// These are format strings: the two layout keys take two arguments each, and the mic key
        /// takes one.
        /// </summary>
        private const string PRM_ADDRESS_ROOM_AUTOMIX_LAYOUT = "AutoMixerRCombiner__Layout_RoomNo_{0}_{1}";
        private const string PRM_ADDRESS_ROOM_AUTOMIX_MIC = "AutoMixerRCombiner_MicCh_Room_{0}_0";

        // Global Search (Quick Search) Drop Acceptable
        private const string DROP_ACCEPTABLE_NAME_TEXT = "Text";
        /// <summary>
        /// These names are compared with the Text of a dragged TreeNode. In DoExternalDrop the SLOT
        /// name goes to CreateSlot, and every other accepted name goes to
        /// CreateObjectFromCategoryDispName.
        /// </summary>
        private const string DROP_ACCEPTABLE_NAME_USER_BLOCK = "User Defined Block";
        private const string DROP_ACCEPTABLE_NAME_SLOT = "SLOT";
        private const string DROP_ACCEPTABLE_NAME_SNAKE_INPUT = "Transmitter";
        private const string DROP_ACCEPTABLE_NAME_SNAKE_OUTPUT = "Receiver";

        /// <summary>
        /// CLIPBOARD_DATA_KEY is a separate literal that spells out the title followed by the
        /// version, so editing either part alone does not change it.
        /// </summary>
        private const string CLIPBOARD_DATA_KEY_TITLE = "MTX-MRX_Editor_ObjectCopy_V";
        private const string CLIPBOARD_DATA_KEY_VERSION = "1.1";
        private const string CLIPBOARD_DATA_KEY = "MTX-MRX_Editor_ObjectCopy_V1.1";

        /// <summary>
        /// The constructor sets this, InitializeWidget and Save/Load use it, and Dispose clears it
        /// to null.
        /// </summary>
        private Device            m_device = null;
        private DiagramViewInfo   m_info = null;
        /// <summary>
        /// Holds the client-area position of the most recent external drop, converted from the
        /// screen coordinates in the drag event.
        /// </summary>
        private Point             m_tmpCursorPos = Point.Empty;
        private ClickCreateTool   m_clickCreateTool = null;
        private bool              m_modify = false;
        private Point             m_contextLocation = Point.Empty;
        private PasteInfo         m_pasteInfo = null;
        private string            m_ublockPincode = string.Empty;
        private bool              m_ublockProtect = false;
        private bool              m_printing = false;
        private bool              m_print = true;
        private bool              m_mouseMove = false;
        private bool              m_mouseDown = false;
        private Point             m_mouseDownPoint = Point.Empty;
        private DraggingTool      m_draggingTool = null;
        private MultiLinkTool     m_multiLinkTool = null;
        /// <summary>
        /// DoSelectionDropReject caches the user block under the pointer here. While
        /// m_selectionDropRejectOverValid is true, DoSelectionDropped reuses this object instead of
        /// picking again.
        /// </summary>
        private GoObject          m_selectionDropRejectOver = null;
        private bool              m_selectionDropRejectOverValid = true;
        private DesignerContextMenu m_menu = null;
        private PrintSetupDialog    m_printSetupDialog = null;
        private GoLayer             m_soundFlowLayer = null;
        private string              m_SoundFlowResult = string.Empty;
        private Dictionary<DiagramLink, DiagramLink> m_OrigLink2CopyLink;
        private Dictionary<DiagramLink, Dictionary<PenDataType, object>> m_OrigLink2PenData;

        // 前回StartPositionを掛けた状態のリスト
        private List<GoObject> m_StartPosLastTime = null;
        /// <summary>
        /// Dispose clears this to null with the other references.
        /// </summary>
        public GoObject ToolTipPrevObject { get; set; }

        public bool MouseMoving {
            get {
                return m_mouseMove;
            }
        }

        public DiagramViewInfo Info {
            get {
                return m_info;
            }
        }

        public Device Device {
            get {
                return m_device;
            }
        }

        /// <summary>
        /// Clamps the requested zoom into the range 0.25 to 2.0 before storing it. For example, 3.0
        /// becomes 2.0 and 0.1 becomes 0.25. The clamped value is then pushed to every MainWindow
        /// among the local database's controllers. If the device's parent is not a LocalDatabase,
        /// the scale is still stored but no window is told.
        /// </summary>
        public override float DocScale {
            set {
                float scale = value;
                if (value < 0.25f)
                    scale = 0.25f;
                if (2.0f < scale)
                    scale = 2.0f;
                base.DocScale = scale;
                if (m_device != null) {
                    LocalDatabase lc = m_device.Parent as LocalDatabase;
                    if (lc == null) {
                        return;
                    }
                    foreach (var control in lc.Controllers) {
                        if (control is MainWindow) {
                            MainWindow window = control as MainWindow;
                            window.UpdateScale(base.DocScale);
                        }
                    }
                }
            }
            get {
                return base.DocScale;
            }
        }

        /// <summary>
        /// Copies the grid size into the DiagramDoc so that the document keeps the same grid as the
        /// view. Nothing is copied when the document is of another type.
        /// </summary>
        public override SizeF GridCellSize {
            set {
                base.GridCellSize = value;
                if (this.Document is DiagramDoc) {
                    (this.Document as DiagramDoc).GridCellSize = base.GridCellSize;
                }
            }
            get {
                return base.GridCellSize;
            }
        }

        /// <summary>
        /// Only stores the flag. SetUserBlockLock is what applies it to the user blocks in the
        /// diagram.
        /// </summary>
        public bool UserBlockLock {
            set {
                m_ublockProtect = value;
            }
            get {
                return m_ublockProtect;
            }
        }

        public string UserBlockPincode {
            set {
                m_ublockPincode = value;
            }
            get {
                return m_ublockPincode;
            }
        }

        /// <summary>
        /// Returns null if the document is not a DiagramDoc. CreateDocument makes sure it normally
        /// is one.
        /// </summary>
        public DiagramDoc DiagramDoc {
            get {
                return this.Document as DiagramDoc;
            }
        }

        public DiagramSelection DiagramSelection {
            get {
                return this.Selection as DiagramSelection;
            }
        }

        public PasteInfo PasteInfo {
            get {
                return m_pasteInfo;
            }
        }

        /// <summary>
        /// Reports false while m_printing is set; otherwise it reports the base value.
        /// </summary>
        public override bool IsPrinting {
            get {
                return !m_printing && base.IsPrinting;
            }
        }

        /// <summary>
        /// Pushes the UserBlockLock flag to every user block whose LockMode is not OFF. It then
        /// removes protected objects from the selection and, if the sound flow is shown, hides it.
        /// The method returns true in every case.
        /// </summary>
        public bool SetUserBlockLock() {
            bool protect = true;
            foreach (GoObject obj in (this.Document as DiagramDoc).GetAllDiagramObjects()) {
                if (obj is DiagramUserBlockNode) {
                    DiagramUserBlockNode node = obj as DiagramUserBlockNode;
                    if (node.LockMode != DiagramUserBlockNode.LOCK_MODE.OFF) {
                        // A block is updated only when its protect state differs from the flag, so
                        // InfoValueChanged is raised only for blocks that actually change.
                        if (node.Info.Protect != this.UserBlockLock) {
                            node.Info.SetProtect(this.UserBlockLock);
                            // A Protect-mode block is collapsed whenever its protect state
                            // changes, whether the flag is being set or cleared.
                            if (node.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect) {
                                node.Info.SetExpand(false);
                            }
                            this.DiagramDoc.InfoValueChanged(node);
                        }
                    }
                }
            }
            // 選択中プライマリ決定
            // 選択中セカンダリ解除
            foreach (GoObject obj in this.Selection.CopyArray()) {
                // A protected object is dropped only when its top-level object is a user block in
                // Protect mode; other protected objects stay selected.
                if (Utility.isProtectedObject(obj)) {
                    DiagramUserBlockNode goObj = obj.TopLevelObject as DiagramUserBlockNode;
                    if (goObj != null && goObj.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect) {
                        this.Selection.Remove(obj);
                    }
                }
            }
            if (IsShowSoundFlow()) {
                // SoundFlow表示
                // 選択中プライマリ決定
                while (this.Selection.Primary != null) {
                    if (!Utility.isProtectedObject(this.Selection.Primary)) {
                        break;
                    }
                    this.Selection.Remove(this.Selection.Primary);
                }
                // SoundFlowを閉じる
                HideSoundFlow(false);
            }
            return protect;
        }

        /// <summary>
        /// Together with DocumentTopLeft, this fixes the document area to a 20000-unit square. It
        /// runs from -10000 to +10000 on both axes.
        /// </summary>
        public override SizeF DocumentSize {
            get {
                return new SizeF(20000, 20000);
            }
        }

        public override PointF DocumentTopLeft {
            get {
                return new PointF(-10000, -10000);
            }
        }

        /// <summary>
        /// m_device must be set before InitializeWidget runs, because that method reads the
        /// device's parent. The link prototype is assigned before any link can be created, since
        /// CreateLink copies it for links inside user blocks.
        /// </summary>
        public DiagramView(Device device) {
            m_device = device;
            m_info = new DiagramViewInfo(this);
            m_pasteInfo = new PasteInfo();
            LocalDatabase lc = m_device.Parent as LocalDatabase;
            if (lc != null) {
                lc.Controllers.AddInfo(this);
            }

            this.NewLinkPrototype = new DiagramLink();

            DiagramDoc doc = this.Document as DiagramDoc;
            // Binds the new document to this device before any notifications or tools are
            // attached.
            doc.Setup(device);

            GlobalDatabase gb = GlobalDatabaseInstance.instance();
            gb.Sheet.SetNotify += this.Sheet_SetNotify;
            gb.MainWindowInfo.SetNotify += this.MainWindowInfo_SetNotify;
            SequenceManager manager = lc.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
            if (manager != null) {
                manager.SeqNotify += SequenceManager_SeqNotify;
            }
            lc.SetNotify += LocalDatabase_SetNotify;
            InitializeWidget();

            // The DiagramToolManager becomes both the default tool and the current tool. Each
            // ReplaceMouseTool call swaps a library tool type for this view's own subclass. The
            // dragging and multi-link tools are also kept in fields.
            this.DefaultTool = new DiagramToolManager(this);
            this.Tool = this.DefaultTool;
            m_draggingTool = new DraggingTool(this);
            m_multiLinkTool = new MultiLinkTool(this);
            this.ReplaceMouseTool(typeof(GoDrawToolDragging), m_draggingTool);
            this.ReplaceMouseTool(typeof(GoToolLinkingNew), m_multiLinkTool);
            this.ReplaceMouseTool(typeof(GoToolSelecting), new SelectTool(this));
            this.ReplaceMouseTool(typeof(GoDrawToolRubberBanding), new RubberBanding(this));
            this.ReplaceMouseTool(typeof(GoToolRelinking), new RelinkingTool(this));
            this.ReplaceMouseTool(typeof(GoDrawToolResizing), new ResizingTool(this));
        }

        /// <summary>
        /// Applies fixed appearance and behaviour settings to the view and takes its background
        /// colour from the global sheet settings.
        /// </summary>
        private bool InitializeWidget() {
            GlobalDatabase gb = GlobalDatabaseInstance.instance();

            this.ArrowMoveLarge = 10;
            this.ArrowMoveSmall = 10;
            this.BorderStyle = BorderStyle.None;
            this.ContextClickSingleSelection = false;
            this.Dock = DockStyle.Fill;
            this.DragsRealtime = false;
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.TabIndex = 4;
            this.PortGravity = 30;
            this.BackColor = gb.Sheet.BackgroundColor;
            this.ExternalDragDropsOnEnter = false;
            this.VerticalRuler.BackColor = Color.Gray;
            this.VerticalRuler.ForeColor = Color.White;
            this.VerticalRuler.BorderStyle = BorderStyle.None;
            this.HorizontalRuler.BackColor = Color.Gray;
            this.HorizontalRuler.ForeColor = Color.White;
            this.HorizontalRuler.BorderStyle = BorderStyle.None;
            this.HorizontalRulerMouseCursor.ForeColor = Color.White;
            this.VerticalRulerMouseCursor.ForeColor = Color.White;
            this.LeftObjectCursor.ForeColor = Color.White;
            this.HorizontalCenterObjectCursor.ForeColor = Color.White;
            this.RightObjectCursor.ForeColor = Color.White;
            this.TopObjectCursor.ForeColor = Color.White;
            this.VerticalCenterObjectCursor.ForeColor = Color.White;
            this.BottomObjectCursor.ForeColor = Color.White;
            // Tooltips appear with no delay, stay for 1.5 seconds and show even when the view is
            // not focused.
            this.ToolTip.ShowAlways = true;
            this.ToolTip.InitialDelay = 0;
            this.ToolTip.AutoPopDelay = 1500;
            this.ToolTip.ReshowDelay = 0;
            m_clickCreateTool = new ClickCreateTool(this);
            LocalDatabase lc = m_device.Parent as LocalDatabase;
            // Unlike the DocScale setter, this passes the current scale only to the first
            // MainWindow found and then stops.
            foreach (var control in lc.Controllers) {
                if (control is MainWindow) {
                    MainWindow window = control as MainWindow;
                    window.UpdateScale(base.DocScale);
                    break;
                }
            }
            // Sets up the sheet according to whether paper is enabled in the global sheet
            // settings.
            UpdateSheet(gb.Sheet.PaperEnable);
            // Trace Systemの更新
            PreparationTraceSignalPath();
            return true;
        }

        /// <summary>
        /// Lets DiagramDoc write designer.xml into a folder named after the device ID formatted
        /// with "B". It then adds the view settings to the Diagram element and passes the XML text
        /// to Scramble.encode. The resulting bytes are written to designer.diagram and designer.xml
        /// is deleted. Any exception makes the method return false.
        /// </summary>
        public bool Save(string path) {
            bool ret = true;
            try {
                DiagramDoc doc = this.Document as DiagramDoc;
                doc.Save(path, "designer.xml");
                // save "designer.diagram".
                string folder = path + "/" + m_device.ID.ToString("B");
                string xml = folder + "/" + "designer.xml";
                string file = folder + "/" + "designer.diagram";
                // If DiagramDoc did not produce designer.xml, ret becomes false and every later
                // step is skipped.
                ret = File.Exists(xml);
                if (ret) {
                    XmlDocument document = new XmlDocument();
                    document.Load(xml);
                    // Only the first Diagram element is used. If there is none, ret stays true, so
                    // the file is still saved without the view settings.
                    XmlElement root = document.GetElementsByTagName("Diagram").Item(0) as XmlElement;
                    if (root != null) {
                        ret = m_info.Save(root);
                    }
                    if (ret) {
                        document.Save(xml);
                        // The modify flags are cleared here, before encoding. They therefore
                        // remain cleared even if encoding or writing fails afterwards.
                        ResetModify();
                    }
                }
                byte[] buffer = null;
                FileStream fs = null;
                if (ret) {
                    // Reopens the saved XML and reads it back as text to feed the encoder.
                    fs = new FileStream(xml, FileMode.Open);
                    if (fs != null) {
                        StreamReader reader = new StreamReader(fs);
                        string content = reader.ReadToEnd();
                        ret = Scramble.encode(ref buffer, content);
                    }
                }
                if (ret) {
                    fs.Close();
                    // After the buffer is ready, the plain XML is removed, leaving
                    // designer.diagram as the only saved form.
                    File.Delete(xml);
                    fs = new FileStream(file, FileMode.Create);
                    BinaryWriter writer = new BinaryWriter(fs);
                    writer.Write(buffer, 0, buffer.Length);
                    writer.Close();
                    fs.Close();
                }
            } catch (Exception) {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Decodes designer.diagram with Scramble.decode and writes the text out as designer.xml.
        /// The first Sheet element is loaded into m_info and then removed from the XML before
        /// DiagramDoc.Load reads the folder. On success, node info is attached to each device
        /// object and all modify flags are cleared.
        /// </summary>
        public bool Load(string path) {
            bool ret = true;
            try {
                // load "designer.diagram".
                string folder = path + "/" + m_device.ID.ToString("B");
                string file = folder + "/" + "designer.diagram";
                string xml = folder + "/" + "designer.xml";
                // read from the masked file.
                string message = "";
                FileStream fs = new FileStream(file, FileMode.Open);
                if (fs != null) {
                    BinaryReader reader = new BinaryReader(fs);
                    byte[] buffer = reader.ReadBytes((int)fs.Length);
                    ret = Scramble.decode(ref message, buffer);
                    fs.Close();
                } else {
                    ret = false;
                }
                // save designer.xml
                if (ret) {
                    fs = new FileStream(xml, FileMode.Create);
                    StreamWriter writer = new StreamWriter(fs);
                    writer.Write(message);
                    writer.Close();
                    fs.Close();
                }
                // XML
                ret = File.Exists(xml);
                if (ret) {
                    XmlDocument document = new XmlDocument();
                    document.Load(xml);
                    XmlElement sheet = document.GetElementsByTagName("Sheet").Item(0) as XmlElement;
                    if (sheet != null) {
                        ret = m_info.Load(sheet);
                        // [Sheet]属性をdiagramから削除する
                        XmlElement root = document.DocumentElement;
                        // The Sheet element is removed and the file re-saved, so the document
                        // loader sees the XML without the view settings.
                        root.RemoveChild(sheet);
                        document.Save(xml);
                    }
                }
                DiagramDoc doc = this.Document as DiagramDoc;
                // ret is reassigned again, so unless an exception occurs, the return value is the
                // result of DiagramDoc.Load.
                ret = doc.Load(path);
                if (ret) {
                    // Each device object gets the node info whose ID matches its own. Its modify
                    // flag is then cleared so that the freshly loaded state does not count as a
                    // change.
                    foreach (DiagramObject info in m_device.Objects) {
                        info.NodeInfo = doc.GetNodeInfo(info.ID);
                        info.ResetModify();
                    }
                    ResetModify();
                    m_device.ResetModify();
                }
            } catch (Exception) {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reports a change if either the view's own flag or the document's flag is set.
        /// </summary>
        public bool GetModify() {
            bool modify = m_modify;
            if (modify == false) {
                DiagramDoc doc = this.Document as DiagramDoc;
                modify = doc.GetModify();
            }
            return modify;
        }

        /// <summary>
        /// Clears the view flag and the document flag together and always returns true.
        /// </summary>
        public bool ResetModify() {
            m_modify = false;
            DiagramDoc doc = this.Document as DiagramDoc;
            doc.ResetModify();
            return true;
        }

        private bool m_disposed = false;
        /// <summary>
        /// The guard makes a repeated Dispose do nothing. Notification handlers are removed whether
        /// or not disposing is true, while the document and controller registration are released
        /// only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (m_disposed) {
                return;
            }
            GlobalDatabase gb = GlobalDatabaseInstance.instance();
            if (gb != null) {
                gb.Sheet.SetNotify -= this.Sheet_SetNotify;
                gb.MainWindowInfo.SetNotify -= this.MainWindowInfo_SetNotify;
            }
            LocalDatabase lc = m_device.Parent as LocalDatabase;
            if (lc != null) {
                lc.SetNotify -= LocalDatabase_SetNotify;
            }
            if (disposing) {
                if (this.Document != null) {
                    DiagramDoc doc = this.Document as DiagramDoc;
                    if (doc != null) {
                        doc.Dispose();
                    }
                }
                if (m_device != null) {
                    // Viewの登録を解除
                    if (lc != null) {
                        lc.Controllers.Remove(this);
                    }
                    SequenceManager manager = lc.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
                    if (manager != null) {
                        manager.SeqNotify -= SequenceManager_SeqNotify;
                    }
                }
                m_device = null;
                m_info = null;
                m_clickCreateTool = null;
                m_multiLinkTool = null;
                this.ToolTipPrevObject = null;
            }
            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// The library calls this factory. Because it supplies a DiagramDoc, the DiagramDoc casts
        /// used throughout this class work.
        /// </summary>
        public override GoDocument CreateDocument() {
            return new DiagramDoc();
        }

        /// <summary>
        /// Supplies a DiagramSelection, which the DiagramSelection property casts back to.
        /// </summary>
        public override GoSelection CreateSelection() {
            return new DiagramSelection(this);
        }

        /// <summary>
        /// Returns null unless both ports are given. When both nodes are top level, the library
        /// creates the link. Otherwise a copy of NewLinkPrototype is connected and added to the
        /// from-node's parent user block, then routed, and the block is resized to fit.
        /// </summary>
        public override IGoLink CreateLink(IGoPort fromPort, IGoPort toPort) {
            if (fromPort != null && toPort != null) {
                GoNode fromNode = fromPort.Node as GoNode;
                GoNode toNode = toPort.Node as GoNode;
                // User DefinedでないLinkの作成
                if (fromNode.Parent == null && toNode.Parent == null) {
                    return base.CreateLink(fromPort, toPort);
                }
                // User Definedの内部のLinkの作成
                GoCopyDictionary copier = this.Document.CreateCopyDictionary();
                GoLabeledLink link = copier.CopyComplete(this.NewLinkPrototype) as GoLabeledLink;
                link.FromPort = fromPort;
                link.ToPort = toPort;
                DiagramUserBlockNode userDefined = fromNode.Parent as DiagramUserBlockNode;
                userDefined.Add(link);
                link.UpdateRoute();
                userDefined.RefreshSize(this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                return link;
            }
            return null;
        }

        /// <summary>
        /// An empty document reports the paper sheet's bounds when paper is enabled. Otherwise it
        /// reports the whole fixed area from DocumentTopLeft and DocumentSize.
        /// </summary>
        public override RectangleF ComputeDocumentBounds() {
            RectangleF bounds = RectangleF.Empty;
            if (0 < this.Document.Count) {
                bounds = GoDocument.ComputeBounds(this.Document, this);
            } else {
                GlobalDatabase gb = GlobalDatabaseInstance.instance();
                if (gb.Sheet.PaperEnable) {
                    bounds = this.Sheet.Bounds;
                } else {
                    bounds = new RectangleF(this.DocumentTopLeft, this.DocumentSize);
                }
            }
            return bounds;
        }

        protected override GoObject GetExternalDragImage(DragEventArgs evt) {
            return base.GetExternalDragImage(evt);
        }

        /// <summary>
        /// Walks the layers in reverse order and considers only layers that are part of the
        /// document. The first object under the point that is neither selected nor a child of a
        /// selected object is returned. The limit of 999999 lets a layer report every hit.
        /// </summary>
        public GoObject PickObjectExcluding(PointF point) {
            GoObject result = null;
            GoCollection hit = new GoCollection();
            foreach (GoLayer layer in this.Layers.Backwards) {
                if (layer.IsInDocument) {
                    hit.Clear();
                    layer.PickObjects(point, false, hit, 999999);
                    foreach (GoObject obj in hit) {
                        bool found = false;
                        foreach (GoObject target in this.Selection) {
                            if (obj == target || obj.IsChildOf(target)) {
                                found = true;
                                break;
                            }
                        }
                        if (found == false) {
                            result = obj;
                            break;
                        }
                    }
                    if (result != null) {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With ignoreSelection set, selected objects are skipped only when the first selected
        /// object is top level. Then it climbs from the hit object to the nearest node, text node
        /// or link that is not Selection.First. For example, a hit on a child of the selected node
        /// climbs past that node to its parent. Without ignoreSelection, it simply climbs to the
        /// nearest such object.
        /// </summary>
        public GoObject PickObjectDiagramObject(PointF point, bool ignoreSelection = true) {
            GoObject obj = null;
            if (ignoreSelection) {
                if (this.Selection.First == null) {
                    obj = this.PickObject(true, false, point, false);
                } else if (this.Selection.First.Parent == null) {
                    obj = PickObjectExcluding(point);
                } else {
                    obj = this.PickObject(true, false, point, false);
                }
                while (obj != null) {
                    if (obj is IDiagramNode ||
                        obj is DiagramTextNode ||
                        obj is DiagramLink) {
                        if (this.Selection.First != obj) {
                            break;
                        }
                    }
                    obj = obj.Parent;
                };
            } else {
                obj = this.PickObject(true, false, point, false);
                while (obj != null) {
                    if (obj is IDiagramNode ||
                        obj is DiagramTextNode ||
                        obj is DiagramLink) {
                        break;
                    }
                    obj = obj.Parent;
                };
            }
            return obj;
        }

        /// <summary>
        /// Climbs further from the picked diagram object to its nearest enclosing user block. It
        /// returns null when there is none.
        /// </summary>
        public GoObject PickObjectUserBlock(PointF point, bool ignoreSelection = true) {
            GoObject obj = PickObjectDiagramObject(point, ignoreSelection);
            while (obj != null) {
                if (obj is DiagramUserBlockNode) {
                    break;
                }
                obj = obj.Parent;
            }
            return obj;
        }

        /// <summary>
        /// Caches the user block under the drop point for DoSelectionDropped. A cancelled object
        /// event rejects the drop. Otherwise each object from the block upward is asked in turn,
        /// and any one of them can reject the drop. Clearing oevt.GoObject ends the walk and
        /// accepts the drop.
        /// </summary>
        public override bool DoSelectionDropReject(GoInputEventArgs evt) {
            GoObject obj = PickObjectUserBlock(evt.DocPoint, true);
            m_selectionDropRejectOverValid = true;
            m_selectionDropRejectOver = obj;
            if (obj != null) {
                GoObjectEventArgs oevt = new GoObjectEventArgs(obj, evt);
                this.RaiseObjectSelectionDropReject(oevt);
                if (oevt.InputState == GoInputState.Cancel) {
                    return true;
                }
                while (obj != null) {
                    if (obj.OnSelectionDropReject(oevt, this) || oevt.InputState == GoInputState.Cancel) {
                        return true;
                    }
                    // A handler that clears the event's GoObject stops the walk up the parents,
                    // and the drop is accepted.
                    if (oevt.GoObject == null) {
                        return false;
                    }
                    obj = obj.Parent;
                }
            } else {
                // When no user block is under the point, the background event decides, and only a
                // cancel rejects the drop.
                GoInputEventArgs ievt = new GoInputEventArgs(evt);
                this.RaiseBackgroundSelectionDropReject(ievt);
                if (ievt.InputState == GoInputState.Cancel) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the block cached by DoSelectionDropReject so that both calls agree on the target.
        /// When the cache is not valid, it picks a block again. With no block, the background
        /// dropped event is raised instead.
        /// </summary>
        public override bool DoSelectionDropped(GoInputEventArgs evt) {
            GoObject obj = null;
            if (m_selectionDropRejectOverValid) {
                obj = m_selectionDropRejectOver;
            } else {
                obj = PickObjectUserBlock(evt.DocPoint, true);
            }
            if (obj != null) {
                GoObjectEventArgs oevt = new GoObjectEventArgs(obj, evt);
                this.OnObjectSelectionDropped(oevt);
                if (obj.OnSelectionDropped(oevt, this)) {
                    return true;
                }
            } else {
                this.RaiseBackgroundSelectionDropped(evt);
            }
            return false;
        }

        /// <summary>
        /// Always allows scrolling, and adds Copy only when a dragged TreeNode's text can be added
        /// at the pointer's client position. The drag check passes false as the last argument to
        /// CanAddObject, and the drop passes true.
        /// </summary>
        protected override void DoExternalDrag(DragEventArgs evt) {
            evt.Effect = DragDropEffects.Scroll;
            IDataObject data = evt.Data;
            if (data == null) {
                return;
            }
            object drag = data.GetData(typeof(TreeNode));
            if (!(drag is TreeNode)) {
                return;
            }
            TreeNode node = drag as TreeNode;
            if (node == null) {
                return;
            }
            if (CanAddObject(node.Text, this.PointToClient(new Point(evt.X, evt.Y)), false)) {
                evt.Effect = evt.Effect | DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// The screen point is converted to client coordinates for CanAddObject, but the creation
        /// methods receive the screen point. Each created object goes into a dictionary under the
        /// "object" key. A slot's message is appended as a plain string. Everything is handed to
        /// EditAdd. An empty collection is returned once the drop is accepted; a rejected drop
        /// returns null.
        /// </summary>
        protected override IGoCollection DoExternalDrop(DragEventArgs evt) {
            Point point = new Point(evt.X, evt.Y);
            m_tmpCursorPos = this.PointToClient(point);
            IDataObject data = evt.Data;
            if (data == null) {
                return null;
            }
            object drag = data.GetData(typeof(TreeNode));
            if (!(drag is TreeNode)) {
                return null;
            }
            TreeNode node = drag as TreeNode;
            if (node == null) {
                return null;
            }
            if (!CanAddObject(node.Text, m_tmpCursorPos, true)) {
                return null;
            }
            List<object> params_list = new List<object>();
            if (node.Text == DROP_ACCEPTABLE_NAME_SLOT) {
                List<GoObject> objects = new List<GoObject>();
                string message = string.Empty;
                if (CreateSlot(ref objects, ref message, point, true, false, 0)) {
                    foreach (var obj in objects) {
                        var op_info = new Dictionary<string, object>();
                        op_info.Add("object", obj);
                        params_list.Add(op_info);
                    }
                    params_list.Add(message);
                }
            } else {
                var list = new List<object>();
                GoObject obj = CreateObjectFromCategoryDispName(ref list, node.Text, point, true, false, 0, true);
                if (obj == null) {
                    return null;
                }
                var op_info = new Dictionary<string, object>();
                op_info.Add("object", obj);
                op_info.Add("list", list);
                params_list.Add(op_info);
            }
            EditAdd(params_list, false);
            return new GoCollection();
        }

        /// <summary>
        /// Gives other code access to the library's own copy behaviour, because the override below
        /// sends copies through the sequence manager instead.
        /// </summary>
        public void BaseCopySelection(GoSelection sel, SizeF offset, bool grid) {
            base.CopySelection(sel, offset, grid);
        }

        /// <summary>
        /// Performs no copy directly. When the selection is non-empty, the device ID, selection,
        /// offset and grid flag are sent as the "cmd_ObjectDragDuplicate" command. Nothing happens
        /// if there is no LocalDatabase or SequenceManager.
        /// </summary>
        public override void CopySelection(GoSelection sel, SizeF offset, bool grid) {
            LocalDatabase ld = this.Device.Parent as LocalDatabase;
            if (ld == null) {
                return;
            }
            SequenceManager sequencer = ld.GetControllerObject(typeof(SequenceManager)) as SequenceManager;
            if (sequencer == null) {
                return;
            }
            if (0 < sel.Count) {
                Dictionary<string, object> operand = new Dictionary<string, object>();
                operand.Add("devUID", this.Device.ID.ToString("B"));
                operand.Add("goSelection", sel);
                operand.Add("sizefOffset", offset);
                operand.Add("boolGrid", grid);
                sequencer.ResistLocal("cmd_ObjectDragDuplicate", operand);
            }
        }
    }
}
