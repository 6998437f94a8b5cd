using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// The document of one device's diagram (shown by a DiagramView). It is registered in the
    /// device's LocalDatabase controllers by Setup, saves and loads the diagram as XML through the
    /// Diagram*XmlTransformar classes, exports the diagram for the sound flow (signal path)
    /// engine, and answers the lookups the view, the panels and the sequences make on it.
    /// </summary>
    [Serializable]
    public class DiagramDoc : GoDocument
    {
        /// <summary>
        /// Root element of a saved diagram; DiagramView adds its "Sheet" element under it.
        /// </summary>
        public const string ROOT_ELEMENT_NAME = "Diagram";

        /// <summary>
        /// Root element of the sound flow export.
        /// </summary>
        public const string SOUND_FLOW_ROOT_ELEMENT_NAME = "SoundFlow";
        private const string SOUND_FLOW_ATTR_COMMAND = "command";

        /// <summary>
        /// Subhints the nodes raise for changes of their own.
        /// </summary>
        public enum ChangedEventHint
        {
            Modified = 10900,
        }

        /// <summary>
        /// Sound flow commands of edits that insert or rename objects.
        /// </summary>
        public static class InsertType
        {
            public const ushort EditName = (ushort)DIAGRAM_TLV_COMMAND_CODE_TYPE.EDIT_NAME;
        }

        [NonSerialized]
        private Device m_device = null;
        private SizeF m_gridCellSize = new SizeF(10, 10);
        private bool m_modify = false;
        private bool m_completeCopy = false;
        [NonSerialized]
        private GoCollection m_pasteObjects = new GoCollection();
        [NonSerialized]
        private DiagramLink m_linkingLink = null;
        private bool m_paintRealLinkJudge = false;
        [NonSerialized]
        private GoObject m_paintRealLinkParent = null;
        private int m_soundFlowCommand = 0;
        private bool m_disposed = false;

        public DiagramDoc()
        {
            this.UndoManager = new GoUndoManager();
        }

        public DiagramDoc(Device device)
            : this()
        {
            m_device = device;
        }

        #region properties

        public Device Device
        {
            get { return m_device; }
        }

        /// <summary>
        /// Grid cell size of the view showing this document (DiagramView mirrors it here) used to
        /// lay out nodes that are resized without a view.
        /// </summary>
        public SizeF GridCellSize
        {
            get { return m_gridCellSize; }
            set { m_gridCellSize = value; }
        }

        /// <summary>
        /// While set, copies made from this document keep their identities (UID, device) instead
        /// of getting new ones.
        /// </summary>
        public bool CompleteCopy
        {
            get { return m_completeCopy; }
            set { m_completeCopy = value; }
        }

        /// <summary>
        /// The link whose real stroke is being painted (set by OrgDiagramLink while it paints).
        /// </summary>
        public DiagramLink LinkingLink
        {
            get { return m_linkingLink; }
            set { m_linkingLink = value; }
        }

        /// <summary>
        /// While set, only the real links of PaintRealLinkParent are painted.
        /// </summary>
        public bool PaintRealLinkJudge
        {
            get { return m_paintRealLinkJudge; }
            set { m_paintRealLinkJudge = value; }
        }

        public GoObject PaintRealLinkParent
        {
            get { return m_paintRealLinkParent; }
            set { m_paintRealLinkParent = value; }
        }

        /// <summary>
        /// The last command handed to the sound flow engine (SetSoundFlowCommand).
        /// </summary>
        public int SoundFlowCommand
        {
            get { return m_soundFlowCommand; }
        }

        #endregion

        #region setup

        /// <summary>
        /// Binds the document to its device and registers it in the device's LocalDatabase
        /// controllers, where the sequences look it up (GetControllerDiagramDoc).
        /// </summary>
        public void Setup(Device device)
        {
            m_device = device;
            LocalDatabase lc = device != null ? device.Parent as LocalDatabase : null;
            if (lc != null && !lc.Controllers.Contains(this))
            {
                lc.Controllers.AddInfo(this);
            }
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            LocalDatabase lc = m_device != null ? m_device.Parent as LocalDatabase : null;
            if (lc != null && lc.Controllers.Contains(this))
            {
                lc.Controllers.DelInfo(this);
            }
            m_pasteObjects = new GoCollection();
            m_linkingLink = null;
            m_paintRealLinkParent = null;
            m_disposed = true;
        }

        #endregion

        #region save / load

        private static void AddTransformers(GoXmlWriter writer)
        {
            writer.AddTransformer(new DiagramNodeXmlTransformar());
            writer.AddTransformer(new DiagramPortXmlTransformar());
            writer.AddTransformer(new DiagramLinkXmlTransformar());
            writer.AddTransformer(new DiagramTextNodeXmlTransformar());
            writer.AddTransformer(new DiagramSnakeNodeXmlTransformar());
            writer.AddTransformer(new DiagramIOBlockNodeXmlTransformar());
            writer.AddTransformer(new DiagramUserBlockNodeXmlTransformar());
        }

        private static void AddTransformers(GoXmlReader reader)
        {
            reader.AddTransformer(new DiagramNodeXmlTransformar());
            reader.AddTransformer(new DiagramPortXmlTransformar());
            reader.AddTransformer(new DiagramLinkXmlTransformar());
            reader.AddTransformer(new DiagramTextNodeXmlTransformar());
            reader.AddTransformer(new DiagramSnakeNodeXmlTransformar());
            reader.AddTransformer(new DiagramIOBlockNodeXmlTransformar());
            reader.AddTransformer(new DiagramUserBlockNodeXmlTransformar());
        }

        /// <summary>
        /// Folder of this device's diagram files under path: the device ID in "B" format.
        /// </summary>
        private string GetFolder(string path)
        {
            return path + "/" + m_device.ID.ToString("B");
        }

        /// <summary>
        /// Writes the diagram as XML to path/{device ID}/file (the folder is created when
        /// missing).
        /// </summary>
        public bool Save(string path, string file)
        {
            bool ret = true;
            try
            {
                string folder = GetFolder(path);
                Directory.CreateDirectory(folder);
                using (FileStream fs = new FileStream(folder + "/" + file, FileMode.Create))
                {
                    ret = Save(fs);
                }
                if (ret)
                {
                    ResetModify();
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes the diagram as XML to a stream (the file save and the clipboard copy).
        /// </summary>
        public bool Save(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }
            bool ret = true;
            try
            {
                DiagramXmlWriter writer = new DiagramXmlWriter();
                writer.RootElementName = ROOT_ELEMENT_NAME;
                AddTransformers(writer);
                writer.Objects = this;
                writer.Generate(stream);
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads path/{device ID}/designer.xml (written by Save, the view's Sheet element removed)
        /// into this emptied document. False when the file is missing or any object failed to
        /// read.
        /// </summary>
        public bool Load(string path)
        {
            bool ret = true;
            try
            {
                string xml = GetFolder(path) + "/" + DesignerDefVal.DIAGRAM_XML_FILE;
                using (FileStream fs = new FileStream(xml, FileMode.Open, FileAccess.Read))
                {
                    ret = Load(fs);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads a diagram written by Save(Stream) into this emptied document; the undo history
        /// starts empty and the document is unmodified afterwards.
        /// </summary>
        public bool Load(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }
            bool ret = true;
            bool skips = this.SkipsUndoManager;
            try
            {
                this.SkipsUndoManager = true;
                Clear();
                DiagramXmlReader reader = new DiagramXmlReader();
                AddTransformers(reader);
                reader.RootObject = this;
                reader.UseDOM = true;
                reader.Consume(stream);
                ret = reader.Result;
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                this.SkipsUndoManager = skips;
            }
            if (this.UndoManager != null)
            {
                this.UndoManager.Clear();
            }
            m_modify = false;
            return ret;
        }

        #endregion

        #region modify

        public bool GetModify()
        {
            return m_modify;
        }

        public void ResetModify()
        {
            m_modify = false;
        }

        /// <summary>
        /// Every change except the transaction and undo/redo markers (hints 105 to 110) marks the
        /// document modified.
        /// </summary>
        protected override void OnChanged(GoChangedEventArgs e)
        {
            if (e.Hint < 105 || 110 < e.Hint)
            {
                m_modify = true;
            }
            base.OnChanged(e);
        }

        /// <summary>
        /// Tells the device's object list that the info of obj (a component node or user block,
        /// and the components inside a block) changed, so the panels showing it refresh.
        /// </summary>
        public void InfoValueChanged(GoObject obj)
        {
            m_modify = true;
            if (obj == null || m_device == null || m_device.Objects == null)
            {
                return;
            }
            List<GoObject> targets = new List<GoObject>();
            targets.Add(obj);
            if (obj is DiagramUserBlockNode)
            {
                foreach (GoObject inner in GetDiagramObjects(obj as DiagramUserBlockNode))
                {
                    targets.Add(inner);
                }
            }
            foreach (GoObject target in targets)
            {
                Guid uid = Guid.Empty;
                object info = null;
                if (target is DiagramNode)
                {
                    uid = (target as DiagramNode).UID;
                    info = (target as DiagramNode).UserObject;
                }
                else if (target is DiagramUserBlockNode)
                {
                    uid = (target as DiagramUserBlockNode).UID;
                    info = (target as DiagramUserBlockNode).UserObject;
                }
                if (uid == Guid.Empty)
                {
                    continue;
                }
                DiagramObject diagramObject = m_device.Objects.FindInfo(uid.ToString("B"));
                if (diagramObject != null)
                {
                    diagramObject.NodeInfo = info;
                }
            }
        }

        /// <summary>
        /// Undo / redo of the document-level edits the project raises (background colour, a
        /// component's form); everything else goes to the base.
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            object value = undo ? e.OldValue : e.NewValue;
            if (e.Hint == (int)DesignerDefVal.DOC_HINT.VIEW_COLOR && e.Object is DiagramViewInfo && value is Color)
            {
                (e.Object as DiagramViewInfo).BackgroundColor = (Color)value;
                return;
            }
            if (e.Hint == (int)DesignerDefVal.DOC_HINT.FORMCHANGE && e.Object is DiagramNodeInfo)
            {
                DiagramNode node = (e.Object as DiagramNodeInfo).Node;
                if (node != null)
                {
                    node.Type = value as string;
                }
                return;
            }
            if ((e.Hint == (int)DesignerDefVal.DOC_HINT.CMPADD || e.Hint == (int)DesignerDefVal.DOC_HINT.CMPDEL) && m_device != null && m_device.Parent is LocalDatabase)
            {
                // Components the host added (deleted) go (come back) on undo, and the reverse on
                // redo: the host is told by the undo/redo sequence, with the nodes of the list.
                List<object> nodes = new List<object>();
                foreach (GoObject obj in GetComponentObjects(false))
                {
                    if (((List<object>)value).Exists(c => ((Dictionary<string, object>)c)["cptUID"].ToString() == (obj as DiagramNode).UID.ToString("B")))
                    {
                        nodes.Add(obj);
                    }
                }
                bool add = (e.Hint == (int)DesignerDefVal.DOC_HINT.CMPDEL) == undo;
                Sequence.SequenceManager manager = (m_device.Parent as LocalDatabase).GetControllerObject(typeof(Sequence.SequenceManager)) as Sequence.SequenceManager;
                if (manager != null)
                {
                    manager.ResistLocal("cmd_UndoRedo", new Dictionary<string, object> { { "devUID", m_device.ID.ToString("B") },
                        { "addObjects", add ? nodes : new List<object>() }, { "delObjects", add ? new List<object>() : nodes } });
                }
                return;
            }
            if (e.Hint == DiagramDefine.DiagramDoc_UndoActionType.UndoActionModifiedChanged)
            {
                // The editors record these around commands the host carries out; the values are
                // put back where they are plain node values, and the host is told of the
                // component put back as the Form row's change told it.
                DiagramNodeInfo nodeInfo = e.Object as DiagramNodeInfo;
                if (nodeInfo != null && nodeInfo.Node != null)
                {
                    if (e.SubHint == DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMName && value is string)
                    {
                        ConnecterInterface.set("cmd_CptChange", new Dictionary<string, object> { { "devUID", nodeInfo.Node.DevUID.ToString("B") },
                            { "cptUID", nodeInfo.Node.UID.ToString("B") }, { "prmAddr", "512/" + nodeInfo.Node.No }, { "cptName", value } });
                    }
                    else if (e.SubHint == DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMKind && value is string)
                    {
                        nodeInfo.Node.Type = value as string;
                    }
                    else if (e.SubHint == DiagramDefine.DiagramDoc_UndoActionID.PropertyModify_ROOMSize && value is Size)
                    {
                        nodeInfo.Node.Icon.Size = (Size)value;
                    }
                }
                return;
            }
            base.ChangeValue(e, undo);
        }

        #endregion

        #region lookups

        /// <summary>
        /// The diagram objects (nodes, text nodes and links) inside a user block, its nested
        /// blocks' contents included.
        /// </summary>
        private static List<GoObject> GetDiagramObjects(DiagramUserBlockNode block)
        {
            List<GoObject> list = new List<GoObject>();
            foreach (GoObject obj in block.GetInObjects())
            {
                list.Add(obj);
                if (obj is DiagramUserBlockNode)
                {
                    list.AddRange(GetDiagramObjects(obj as DiagramUserBlockNode));
                }
            }
            return list;
        }

        /// <summary>
        /// All diagram objects (nodes, text nodes and links), those inside user blocks included.
        /// </summary>
        public GoCollection GetAllDiagramObjects()
        {
            GoCollection coll = new GoCollection();
            foreach (GoObject obj in this)
            {
                if (obj is IDiagramNode || obj is DiagramTextNode || obj is DiagramLink)
                {
                    coll.Add(obj);
                    if (obj is DiagramUserBlockNode)
                    {
                        foreach (GoObject inner in GetDiagramObjects(obj as DiagramUserBlockNode))
                        {
                            coll.Add(inner);
                        }
                    }
                }
            }
            return coll;
        }

        /// <summary>
        /// The component nodes of the diagram (inside user blocks too); with withUserBlocks also
        /// the user blocks themselves.
        /// </summary>
        public GoCollection GetComponentObjects(bool withUserBlocks)
        {
            GoCollection coll = new GoCollection();
            foreach (GoObject obj in GetAllDiagramObjects())
            {
                if (obj is DiagramNode || (withUserBlocks && obj is DiagramUserBlockNode))
                {
                    coll.Add(obj);
                }
            }
            return coll;
        }

        /// <summary>
        /// The diagram objects of exactly the given type (not of derived types).
        /// </summary>
        public GoCollection GetTypeMatchObjects(Type type)
        {
            GoCollection coll = new GoCollection();
            foreach (GoObject obj in GetAllDiagramObjects())
            {
                if (obj.GetType() == type)
                {
                    coll.Add(obj);
                }
            }
            return coll;
        }

        public List<T> GetTypeMatchObjects<T>() where T : GoObject
        {
            List<T> list = new List<T>();
            foreach (GoObject obj in GetTypeMatchObjects(typeof(T)))
            {
                list.Add(obj as T);
            }
            return list;
        }

        /// <summary>
        /// The info (UserObject) of the component node or user block with this UID, or null.
        /// </summary>
        public object GetNodeInfo(Guid id)
        {
            foreach (GoObject obj in GetAllDiagramObjects())
            {
                if (obj is DiagramNode && (obj as DiagramNode).UID == id)
                {
                    return (obj as DiagramNode).UserObject;
                }
                if (obj is DiagramUserBlockNode && (obj as DiagramUserBlockNode).UID == id)
                {
                    return (obj as DiagramUserBlockNode).UserObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The next free component number: the device's next object number that no component
        /// node of this diagram uses yet.
        /// </summary>
        public void GetNextComponentNo(ref int no)
        {
            HashSet<int> used = new HashSet<int>();
            foreach (GoObject obj in GetComponentObjects(false))
            {
                used.Add((obj as DiagramNode).No);
            }
            if (m_device != null)
            {
                int first = m_device.GetNextObjectNo();
                no = first;
                while (used.Contains(no))
                {
                    no = m_device.GetNextObjectNo();
                    if (no == first)
                    {
                        break;
                    }
                }
                return;
            }
            no = 1;
            while (used.Contains(no))
            {
                no++;
            }
        }

        /// <summary>
        /// The node's label made unique against the labels of the other component nodes.
        /// </summary>
        public string GetNotSufferIDiagramNodeLabel(DiagramNode node)
        {
            List<string> names = new List<string>();
            foreach (GoObject obj in GetComponentObjects(false))
            {
                if (obj != node)
                {
                    names.Add((obj as DiagramNode).Label.Text);
                }
            }
            return Utility.GetNameNoDup(node.Label.Text, names);
        }

        /// <summary>
        /// Labels of the parameter sets (of the local database, or the device's own when it has
        /// none).
        /// </summary>
        public List<string> GetParameterGroupNameList()
        {
            List<string> list = new List<string>();
            if (m_device == null)
            {
                return list;
            }
            LocalDatabase lc = m_device.Parent as LocalDatabase;
            if (lc != null)
            {
                foreach (SumParameterGroup group in lc.ParameterGroups)
                {
                    list.Add(group.Label);
                }
            }
            else if (m_device.PrmGroups != null)
            {
                foreach (ParameterGroup group in m_device.PrmGroups)
                {
                    list.Add(group.Label);
                }
            }
            return list;
        }

        /// <summary>
        /// Location of the top-level object nearest to the top left corner of all objects
        /// (links aside); PointF.Empty for an empty document.
        /// </summary>
        public PointF GetMostLeftTopObjectPoint()
        {
            RectangleF bounds = RectangleF.Empty;
            bool first = true;
            foreach (GoObject obj in this)
            {
                if (obj is IGoLink)
                {
                    continue;
                }
                bounds = first ? obj.Bounds : RectangleF.Union(bounds, obj.Bounds);
                first = false;
            }
            if (first)
            {
                return PointF.Empty;
            }
            PointF result = PointF.Empty;
            double best = double.MaxValue;
            foreach (GoObject obj in this)
            {
                if (obj is IGoLink)
                {
                    continue;
                }
                double dx = obj.Location.X - bounds.X;
                double dy = obj.Location.Y - bounds.Y;
                double d = dx * dx + dy * dy;
                if (d < best)
                {
                    best = d;
                    result = obj.Location;
                }
            }
            return result;
        }

        /// <summary>
        /// Enables the ports of the slot components for the card now in the slot: the first
        /// boardIn outputs of the slot-in node and the first boardOut inputs of the slot-out node,
        /// the others disabled. Not an undoable edit.
        /// </summary>
        public void SetSlotObjectPortsEnable(int boardIn, int boardOut)
        {
            foreach (GoObject obj in GetComponentObjects(false))
            {
                DiagramNode node = obj as DiagramNode;
                if (node == null || node.Component == null || !node.Component.Ditail.ContainsKey("slot"))
                {
                    continue;
                }
                string[] slot = node.Component.Ditail["slot"].Split(':');
                bool slotIn = slot.Length > 1 && slot[1] == "in";
                bool slotOut = slot.Length > 1 && slot[1] == "out";
                if (slotIn)
                {
                    for (int i = 0; i < node.RightPortsCount; i++)
                    {
                        SetPortEnableUndoSkip(node.GetRightPort(i) as DiagramPort, i < boardIn);
                    }
                }
                else if (slotOut)
                {
                    for (int i = 0; i < node.LeftPortsCount; i++)
                    {
                        SetPortEnableUndoSkip(node.GetLeftPort(i) as DiagramPort, i < boardOut);
                    }
                }
            }
        }

        private static void SetPortEnableUndoSkip(DiagramPort port, bool enable)
        {
            if (port == null)
            {
                return;
            }
            port.SkipsUndoManager = true;
            port.SetEnable(enable);
            port.SkipsUndoManager = false;
        }

        public void RemoveCollection(GoCollection coll)
        {
            if (coll == null)
            {
                return;
            }
            foreach (GoObject obj in coll.CopyArray())
            {
                Remove(obj);
            }
        }

        #endregion

        #region copy / paste

        /// <summary>
        /// Copies as the base does and keeps the top-level copies as the paste objects of the
        /// last copy into this document (GetPasteObjects).
        /// </summary>
        public override GoCopyDictionary CopyFromCollection(IGoCollection coll, bool copyableOnly, bool dragging, SizeF offset, GoCopyDictionary env)
        {
            GoCopyDictionary result = base.CopyFromCollection(coll, copyableOnly, dragging, offset, env);
            GoCollection pasted = new GoCollection();
            if (result != null && coll != null)
            {
                foreach (GoObject obj in coll)
                {
                    GoObject copy = result[obj] as GoObject;
                    if (copy != null && copy.Document == this && copy.IsTopLevel && !pasted.Contains(copy))
                    {
                        pasted.Add(copy);
                    }
                }
            }
            m_pasteObjects = pasted;
            return result;
        }

        public GoCollection GetPasteObjects()
        {
            return m_pasteObjects ?? new GoCollection();
        }

        /// <summary>
        /// The pasted components are new ones (their copies came without a UID): each gets its own
        /// UID, the next number and a unique label, as Duplicate gives.
        /// </summary>
        public void RenewPasteObjects()
        {
            foreach (GoObject obj in GetPasteObjects())
            {
                DiagramNode node = obj as DiagramNode;
                if (node == null) continue;
                int no = 0;
                GetNextComponentNo(ref no);
                node.UID = Guid.NewGuid();
                node.No = no;
                node.Info.SetLabel(GetNotSufferIDiagramNodeLabel(node));
            }
        }

        public void ClearPasteObjectsInfo()
        {
            m_pasteObjects = new GoCollection();
        }

        #endregion

        #region sound flow

        /// <summary>
        /// The kind of trace the main window's Trace Signal Path setting asks for.
        /// </summary>
        public ushort GetCurrentTypeSoundFlow()
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            switch (db.MainWindowInfo.TraceSignalPath)
            {
                case MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both:
                    return (ushort)(FlowType.Downstream | FlowType.Upstream);
                case MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Downstream:
                    return (ushort)FlowType.Downstream;
                case MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Upstream:
                    return (ushort)FlowType.Upstream;
                default:
                    return (ushort)FlowType.None;
            }
        }

        /// <summary>
        /// Path of the sound flow export: WorkPath/{device ID}/simulate.xml, the file the
        /// cmd_SoundFlow request names.
        /// </summary>
        public string GetSoundFlowFilePath()
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            return db.Application.WorkPath + "/" + Utility.ToString(m_device.ID) + "/" + SFSDef.SOUND_FLOW_WRITE_FILE_NAME;
        }

        /// <summary>
        /// Exports the connections of the diagram (component nodes with their ports, and the
        /// links between them, inside user blocks too) for the sound flow engine. Unless force is
        /// set this is done only while Trace Signal Path is on.
        /// </summary>
        public bool SaveSoundFlowFile(bool force)
        {
            if (m_device == null)
            {
                return false;
            }
            if (!force && GetCurrentTypeSoundFlow() == (ushort)FlowType.None)
            {
                return false;
            }
            bool ret = true;
            try
            {
                GoCollection objects = new GoCollection();
                foreach (GoObject obj in GetAllDiagramObjects())
                {
                    if (obj is DiagramNode)
                    {
                        objects.Add(obj);
                    }
                }
                foreach (GoObject obj in GetAllDiagramObjects())
                {
                    DiagramLink link = obj as DiagramLink;
                    if (link != null && link.FromPort is DiagramPort && link.ToPort is DiagramPort
                        && objects.Contains((link.FromPort as DiagramPort).Node as GoObject)
                        && objects.Contains((link.ToPort as DiagramPort).Node as GoObject))
                    {
                        objects.Add(link);
                    }
                }
                string file = GetSoundFlowFilePath();
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                GoXmlWriter writer = new GoXmlWriter();
                writer.RootElementName = SOUND_FLOW_ROOT_ELEMENT_NAME;
                writer.NodesGeneratedFirst = true;
                writer.AddTransformer(new DiagramNodeXmlTransformarForSoundFlow());
                writer.AddTransformer(new DiagramPortXmlTransformarForSoundFlow());
                writer.AddTransformer(new DiagramLinkXmlTransformarForSoundFlow());
                writer.AddTransformer(new DiagramDummyNodeXmlTransformarForSoundFlow());
                writer.Objects = objects;
                using (FileStream fs = new FileStream(file, FileMode.Create))
                {
                    writer.Generate(fs);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Hands a command to the sound flow engine: it is kept and written on the root of the
        /// exported file, which the engine reads with the next cmd_SoundFlow request.
        /// </summary>
        public void SetSoundFlowCommand(int command)
        {
            m_soundFlowCommand = command;
            if (m_device == null)
            {
                return;
            }
            try
            {
                string file = GetSoundFlowFilePath();
                if (!File.Exists(file))
                {
                    return;
                }
                XmlDocument xml = new XmlDocument();
                xml.Load(file);
                if (xml.DocumentElement != null)
                {
                    xml.DocumentElement.SetAttribute(SOUND_FLOW_ATTR_COMMAND, command.ToString());
                    xml.Save(file);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetSoundFlowCommand(DIAGRAM_TLV_COMMAND_CODE_TYPE command)
        {
            SetSoundFlowCommand((int)command);
        }

        #endregion
    }
}
