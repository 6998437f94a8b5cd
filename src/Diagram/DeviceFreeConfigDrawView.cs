/*
 * Defines an abstract drawing view for a device's free-configuration sheet. On initialization it
 * creates three sub-controllers and installs its own linking tools. It keeps a running list of
 * monitor parameters, gathered from processor component nodes when the document loads and when
 * nodes are added or removed. It turns edit commands into sequencer requests. Delete, cut and
 * group creation walk the objects, build one dictionary per object plus one per
 * component-to-component connection that a link stands for, and hand that list with a shared
 * parameter dictionary to SequencerInstance under a command name. Copy, paste, duplicate and
 * paste-parameters send only the view and identity values, with an empty object list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Designer.Common;
using Designer.Database;
using Designer.Sequence;
using Northwoods.Go;

namespace Designer.Diagram
{
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        // 파라메터 수집
        private List<string> m_componentPrmList = new List<string>();

        /// <summary>
        /// Each concrete device view supplies its own component ID bounds; this class declares them
        /// without a value.
        /// </summary>
        public abstract int ComponentStartID { get; }
        public abstract int ComponentEndID { get; }
        /// <summary>
        /// Zero unless a subclass overrides it.
        /// </summary>
        public virtual int ComponentAddMaxCount { get { return 0; } }

        private const string POST_REQ_TAG_OPEN_CPT_EDITOR = "open_cpt_editor";
        /// <summary>
        /// The three controller fields stay null until Initialize runs their factory methods, so
        /// the matching public properties return null before that.
        /// </summary>
        private DeviceFreeConfigParamSetViewController m_prmSetViewController;
        public DeviceFreeConfigParamSetViewController ParamSetViewController { get { return m_prmSetViewController; } }
        private DeviceFreeConfigRCSLViewController m_rcslViewController;
        public DeviceFreeConfigRCSLViewController RemoteSetupListViewController { get { return m_rcslViewController; } }
        private DeviceFreeConfigDupPortLabelViewController m_dupPortLabelViewController;
        public DeviceFreeConfigDupPortLabelViewController DuplicatePortLabelViewController { get { return m_dupPortLabelViewController; } }

        /// <summary>
        /// Returns the same list instance that Load, AddedObject and DeletedObject change, so
        /// subclasses always see the current collected parameters rather than a snapshot.
        /// </summary>
        protected List<string> ComponentParameterList { get { return m_componentPrmList; } }

        public DeviceFreeConfigDrawView(string devUID, string model, string dbKey, DesignerViewManager viewManager)
            : base(devUID, model, dbKey, viewManager)
        {
            return;
        }

        public override void Initialize(Dictionary<string, object> info)
        {
            // Undo recording is switched off while base setup, controller creation and the
            // parameter-set request run, so none of that lands on the undo stack; it is switched
            // back on at the end.
            this.Document.SkipsUndoManager = true;
            base.Initialize(info);

            // The controllers are built through virtual factories so a subclass can substitute its
            // own. They must exist before RequestGetDataParameterSet below, which reaches the
            // controller through ParamSetViewController.
            m_prmSetViewController = CreateParamSetViewController();
            m_rcslViewController = CreateRemoteSetupListViewController();
            m_dupPortLabelViewController = CreateDuplicatePortLabelViewController();

            // The view's generic link and relink tools are replaced with free-config versions that
            // receive this view.
            this.ReplaceMouseTool(typeof(DesignerNewLinkingMultiTool), new DeviceFreeConfigNewLinkingMultiTool(this));
            this.ReplaceMouseTool(typeof(DesignerRelinkingTool), new DeviceFreeConfigRelinkingTool(this));
            //====
            ParamSetViewController.RequestGetDataParameterSet();
            //====
            this.Document.SkipsUndoManager = false;
            return;
        }
        public override bool Load()
        {
            // Loading only proceeds for a DeviceFreeConfigDocument, the type CreateDocument
            // produces; any other document returns false without calling the base loader.
            if (!(this.Document is DeviceFreeConfigDocument))
            {
                return false;
            }
            bool ret = base.Load();
            if (!ret)
            {
                return false;
            }
            // 파라메터 수집
            foreach (GoObject o in this.Document as GoDocument)
            {
                // Parameters from every top-level object in the loaded document are appended to
                // the running list. The list is not cleared first, so entries already present
                // stay.
                GetObjectMonitorParameterList(o, ref m_componentPrmList);
            }
            return ret;
        }
        public override bool Load(string path)
        {
            // Mirrors the parameterless Load, including the type check and the parameter
            // collection, but loads from the given path.
            if (!(this.Document is DeviceFreeConfigDocument))
            {
                return false;
            }
            bool ret = base.Load(path);
            if (!ret)
            {
                return false;
            }
            // 파라메터 수집
            foreach (GoObject o in this.Document as GoDocument)
            {
                GetObjectMonitorParameterList(o, ref m_componentPrmList);
            }
            return ret;
        }
        public override GoDocument CreateDocument()
        {
            // The new document gets the view's device UID and model name before Initialize. A
            // failed Initialize makes this return null, so callers must handle a null document.
            var doc = new DeviceFreeConfigDocument();
            if (doc == null)
            {
                return null;
            }
            doc.DeviceUID = this.DeviceUID;
            doc.ModelName = this.ModelName;
            if (!doc.Initialize())
            {
                return null;
            }
            return doc;
        }
        public override AudioFlowViewController CreateAudioFlowViewController()
        {
            var ret = new DeviceAudioFlowViewController(this);

            if (ret == null)
            {
                return ret;
            }

            // Visibility comes from the "Designer:Sheet:AudioFlow" preference. If its text does
            // not parse as a bool, for example "yes", TryParse fails and the controller keeps its
            // default visibility.
            bool isVisible = false;
            if (bool.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:Sheet:AudioFlow").ToString(), out isVisible))
            {
                ret.Visible = isVisible;
            }

            return ret;
        }
        /// <summary>
        /// Overridable so a device subclass can return a specialised parameter-set controller.
        /// </summary>
        public virtual DeviceFreeConfigParamSetViewController CreateParamSetViewController()
        {
            return new DeviceFreeConfigParamSetViewController(this);
        }
        /// <summary>
        /// Overridable factory for the remote setup list controller, used once during Initialize.
        /// </summary>
        public virtual DeviceFreeConfigRCSLViewController CreateRemoteSetupListViewController()
        {
            return new DeviceFreeConfigRCSLViewController(this);
        }
        /// <summary>
        /// Overridable factory for the duplicate port label controller, used once during
        /// Initialize.
        /// </summary>
        public virtual DeviceFreeConfigDupPortLabelViewController CreateDuplicatePortLabelViewController()
        {
            return new DeviceFreeConfigDupPortLabelViewController(this);
        }
        public virtual ProcessorComponentNode CreateProcessorComponet(Dictionary<string, object> val)
        {
            // Returns null when the dictionary is null or lacks any of the six required keys.
            // "cardName" is optional and defaults to an empty string.
            ProcessorComponentNode cpt = null;
            if (val == null)
            {
                return cpt;
            }

            // MUST 데이터 확인
            if (!(val.ContainsKey("object_db_key")
                    && val.ContainsKey("dev_uniq_id")
                    && val.ContainsKey("object_label")
                    && val.ContainsKey("object_type_name")
                    && val.ContainsKey("prmAddr")
                    && val.ContainsKey("sheet_uniq_id")))
            {
                return cpt;
            }

            // 기본 데이터
            string cardName = "";
            if (val.ContainsKey("cardName"))
            {
                cardName = val["cardName"].ToString();
            }
            string objDbKey = val["object_db_key"].ToString();
            string prmAddr = val["prmAddr"].ToString();
            // The component ID is derived from the parameter address rather than taken from the
            // dictionary.
            string cptId = GetComponentID(prmAddr);

            // 프로세서 클래스 생성
            cpt = new ProcessorComponentNode(GetObjectDispMode(), ModelName, objDbKey,
                                            val["object_type_name"].ToString(),
                                            val["object_label"].ToString(),
                                            prmAddr,
                                            cptId,
                                            cardName);
            // Each node is initialized with a fresh GUID. The node is only built and returned
            // here, not added to the document.
            cpt.Initialize(GuidCreator.NewGuid());
            return cpt;
        }
        public override bool AddedObject(IDesignerObject dobj)
        {
            // 파라메터 수집
            if ((dobj as GoObject) is ProcessorComponentNode)
            {
                GetObjectMonitorParameterList((dobj as GoObject), ref m_componentPrmList);
            }
            return true;
        }
        public override bool DeletedObject(IDesignerObject dobj)
        {
            // 파라메터 수집
            if ((dobj as GoObject) is ProcessorComponentNode)
            {
                // The deleted node's parameters are gathered into a temporary list, and one
                // matching entry is removed for each. List.Remove drops only the first occurrence,
                // so if the running list held "p1" twice and the node yields "p1" once, one "p1"
                // remains.
                var list = new List<string>();
                GetObjectMonitorParameterList((dobj as GoObject), ref list);
                foreach (var item in list)
                {
                    if (m_componentPrmList.Contains(item))
                    {
                        m_componentPrmList.Remove(item);
                    }
                }
            }
            return true;
        }
        public override void EditDelete()
        {
            // Builds the delete request. Every non-null deletable object gets a dictionary holding
            // "obj"; processor components also carry their identifying fields. Links add one
            // connection entry per component-port pair they stand for. Components that belong to a
            // pack pull in the rest of that pack.
            if (!CanDelete())
            {
                return;
            }

            // prepare parameter
            var prms = new List<Dictionary<string, object>>();
            var packs = new List<string>();
            foreach (GoObject obj in GetCanDeleteObjects())
            {
                if (obj == null)
                {
                    continue;
                }

                var prm = new Dictionary<string, object>();
                // A processor component entry carries the database key, device, address, label,
                // type name, the add-name from its type info and the sheet ID.
                if (obj is ProcessorComponentNode)     // 프로세서
                {
                    var obj_ = obj as ProcessorComponentNode;
                    var dbo = (obj_.DatabaseInfo as DBProcessorComponent);
                    var info = dbo.GetComponentTypeInfo(obj_.ComponentTypeName);
                    prm.Add("object_type", "component");
                    prm.Add("object_db_key", dbo.DatabaseKey);
                    prm.Add("dev_uniq_id", this.DeviceUID);
                    prm.Add("prmAddr", obj_.ComponentAddress);
                    prm.Add("object_label", obj_.ComponentLabel);
                    prm.Add("object_type_name", obj_.ComponentTypeName);
                    prm.Add("cptName", info.ComponentAddName);
                    prm.Add("sheet_uniq_id", this.UniqueID);
                    string pack = dbo.Pack;
                    // Non-empty pack names are remembered so the remaining members of each pack
                    // can be added after this loop.
                    if (pack != string.Empty)
                    {
                        packs.Add(pack);
                    }
                    //==============
                    if (dbo.Name == "SLOT IN" || dbo.Name == "SLOT OUT")
                    {
                        prm.Add("slotID", "0");
                        prm.Add("cardName", obj_.CardName);
                    }
                }
                else if (obj is Link)
                {
                    // A link is resolved to real component ports. The from side is traced back to
                    // one originating component port and the to side to any number of destination
                    // ports, with one connection entry per destination. If
                    // SearchToConnectedComponentPort returns two ports, two connection entries are
                    // added, plus the link's own "obj" entry below.
                    var link = obj as Link;

                    var fport = link.FromPort as Port;
                    var tport = link.ToPort as Port;
                    if (fport != null && tport != null)
                    {
                        ProcessorComponentNode fcpt = null;
                        var sfp = SearchFromConnectedComponentPort(fport);
                        if (sfp != null)
                        {
                            fcpt = sfp.ParentNode as ProcessorComponentNode;
                            if (fcpt != null)
                            {
                                foreach (var tp in SearchToConnectedComponentPort(tport))
                                {
                                    var tcpt = tp.ParentNode as ProcessorComponentNode;
                                    if (tcpt != null)
                                    {
                                        var link_prm = new Dictionary<string, object>();
                                        link_prm.Add("from_cpt", fcpt.ComponentAddress);
                                        link_prm.Add("from_cpt_port", sfp.PortID);
                                        link_prm.Add("to_cpt", tcpt.ComponentAddress);
                                        link_prm.Add("to_cpt_port", tp.PortID);
                                        if (!prms.Contains(link_prm))
                                        {
                                            prms.Add(link_prm);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Links and non-component nodes reach this line too, so their entry holds only
                // "obj".
                prm.Add("obj", obj);
                prms.Add(prm);
            }
            //==========================
            if (0 < packs.Count)
            {
                var doc = this.Document as DesignerDocument;
                if (doc == null)
                {
                    return;
                }

                // 블럭의 일부가 선택 되었으니 블럭을 모두 삭제 한다.
                var blocks = doc.GetTypeMatchObjects(doc, typeof(DesignerNode));
                foreach (GoObject obj in blocks)
                {
                    // skip select object
                    if (this.Selection.Contains(obj))
                    {
                        continue;
                    }

                    var dn = obj as DesignerNode;
                    if (dn != null)
                    {
                        bool isIn = false;
                        var pack = dn.DatabaseInfo.Pack;
                        foreach (var p in packs)
                        {
                            if (pack == p)
                            {
                                isIn = true;
                                break;
                            }
                        }
                        if (isIn)
                        {
                            var prm = new Dictionary<string, object>();
                            // Pack members that are processor components get the same fields as in
                            // the first loop. Other DesignerNodes get only the "obj" entry.
                            if (obj is ProcessorComponentNode)     // 프로세서
                            {
                                var obj_ = obj as ProcessorComponentNode;
                                var dbo = (obj_.DatabaseInfo as DBProcessorComponent);
                                var info = dbo.GetComponentTypeInfo(obj_.ComponentTypeName);
                                prm.Add("object_type", "component");
                                prm.Add("object_db_key", dbo.DatabaseKey);
                                prm.Add("dev_uniq_id", this.DeviceUID);
                                prm.Add("prmAddr", obj_.ComponentAddress);
                                prm.Add("object_label", obj_.ComponentLabel);
                                prm.Add("object_type_name", obj_.ComponentTypeName);
                                prm.Add("cptName", info.ComponentAddName);
                                prm.Add("sheet_uniq_id", this.UniqueID);
                                //==============
                                if (dbo.Name == "SLOT IN" || dbo.Name == "SLOT OUT")
                                {
                                    prm.Add("slotID", "0");
                                    prm.Add("cardName", obj_.CardName);
                                }
                            }
                            prm.Add("obj", obj);
                            prms.Add(prm);
                        }
                    }
                }//foreach
            }
            //==========================
            if (0 >= prms.Count())
            {
                return;
            }

            // parameter
            var param = new Dictionary<string, object>();
            // The shared parameters identify the view, sheet and device; the per-object list
            // travels separately as prms. Each request gets a new GUID, and the view is passed as
            // the final argument.
            param.Add("view", this);
            param.Add("sheet_uniq_id", UniqueID);
            param.Add("dev_uniq_id", DeviceUID);

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", param, prms, this);
        }
        public override void EditCopy()
        {
            // Copy sends only the view and device ID, with an empty object list.
            if (!CanCopy())
            {
                return;
            }

            // parameter
            var param = new Dictionary<string, object>();
            param.Add("view", this);
            param.Add("dev_uniq_id", DeviceUID);

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_copy", param, new List<Dictionary<string, object>>(), this);
        }
        public override void EditPaste()
        {
            // PointF.Empty stands for "no position", so the cursor point is left out.
            EditPaste(PointF.Empty);
        }
        public override void EditPaste(PointF location)
        {
            if (!CanPaste())
            {
                return;
            }
            // parameter
            var param = new Dictionary<string, object>();
            param.Add("view", this);
            param.Add("dev_uniq_id", DeviceUID);

            // Only a non-empty location adds "cursor_point". A real position of (0,0) equals
            // PointF.Empty, so it is also left out and the request looks like one with no
            // location.
            if (location != PointF.Empty)
            {
                param.Add("cursor_point", DesignerPoint.SimpleString(location));
            }

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste", param, new List<Dictionary<string, object>>(), this);
        }
        public override void EditPasteToGroup()
        {
            // new PointF() equals PointF.Empty, so this behaves like a paste with no location.
            EditPasteToGroup(new PointF());
        }
        public override void EditPasteToGroup(PointF location)
        {
            // Same shape as EditPaste, but under the paste-to-group command and gated by
            // CanPasteToGroup.
            if (!CanPasteToGroup())
            {
                return;
            }
            // parameter
            var param = new Dictionary<string, object>();
            param.Add("view", this);
            param.Add("dev_uniq_id", DeviceUID);

            if (location != PointF.Empty)
            {
                param.Add("cursor_point", DesignerPoint.SimpleString(location));
            }

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste_to_group", param, new List<Dictionary<string, object>>(), this);
        }
        public override void EditPasteParameters()
        {
            // Unlike the other paste commands, parameter paste sends only the view, without the
            // device ID.
            if (!CanPasteParameters())
            {
                return;
            }
            // parameter
            var param = new Dictionary<string, object>();
            param.Add("view", this);

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste_prms", param, new List<Dictionary<string, object>>(), this);
        }
        public override void EditDuplicate()
        {
            // Duplicate sends the view and device ID with an empty object list.
            if (!CanDuplicate())
            {
                return;
            }
            // parameter
            var param = new Dictionary<string, object>();
            param.Add("view", this);
            param.Add("dev_uniq_id", DeviceUID);

            // sequence request
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_duplicate", param, new List<Dictionary<string, object>>(), this);
        }
        public override void EditCut()
        {
            // Builds the cut request the way EditDelete does, but also collects copyable objects
            // so they can be serialized. Only objects that pass CanDelete get parameter entries,
            // while copying depends only on CanCopy.
            if (!CanCut())
            {
                return;
            }

            // prepare parameter
            var prms = new List<Dictionary<string, object>>();
            var copys = new GoCollection();
            var packs = new List<string>();
            foreach (GoObject obj in GetCanDeleteObjects())
            {
                if (obj == null)
                {
                    continue;
                }

                var prm = new Dictionary<string, object>();
                // An object that can be copied but not deleted is still serialized, yet it gets no
                // entry in the request list.
                if (obj.CanCopy())
                {
                    copys.Add(obj);
                }
                //==========
                if (obj.CanDelete())
                {
                    if (obj is ProcessorComponentNode)     // 프로세서
                    {
                        var obj_ = obj as ProcessorComponentNode;
                        var dbo = (obj_.DatabaseInfo as DBProcessorComponent);
                        var info = dbo.GetComponentTypeInfo(obj_.ComponentTypeName);
                        prm.Add("object_type", "component");
                        prm.Add("object_db_key", dbo.DatabaseKey);
                        prm.Add("dev_uniq_id", this.DeviceUID);
                        prm.Add("prmAddr", obj_.ComponentAddress);
                        prm.Add("object_label", obj_.ComponentLabel);
                        prm.Add("object_type_name", obj_.ComponentTypeName);
                        prm.Add("cptName", info.ComponentAddName);
                        prm.Add("sheet_uniq_id", this.UniqueID);
                        string pack = dbo.Pack;
                        if (pack != string.Empty)
                        {
                            packs.Add(pack);
                        }
                        //==============
                        if (dbo.Name == "SLOT IN" || dbo.Name == "SLOT OUT")
                        {
                            prm.Add("slotID", "0");
                            prm.Add("cardName", obj_.CardName);
                        }
                    }
                    else if (obj is Link)
                    {
                        var link = obj as Link;

                        var fport = link.FromPort as Port;
                        var tport = link.ToPort as Port;
                        if (fport != null && tport != null)
                        {
                            ProcessorComponentNode fcpt = null;
                            var sfp = SearchFromConnectedComponentPort(fport);
                            if (sfp != null)
                            {
                                fcpt = sfp.ParentNode as ProcessorComponentNode;
                                if (fcpt != null)
                                {
                                    foreach (var tp in SearchToConnectedComponentPort(tport))
                                    {
                                        var tcpt = tp.ParentNode as ProcessorComponentNode;
                                        if (tcpt != null)
                                        {
                                            var link_prm = new Dictionary<string, object>();
                                            link_prm.Add("from_cpt", fcpt.ComponentAddress);
                                            link_prm.Add("from_cpt_port", sfp.PortID);
                                            link_prm.Add("to_cpt", tcpt.ComponentAddress);
                                            link_prm.Add("to_cpt_port", tp.PortID);
                                            if (!prms.Contains(link_prm))
                                            {
                                                prms.Add(link_prm);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    prm.Add("obj", obj);
                    prms.Add(prm);
                }
            }
            //==========================
            if (0 < packs.Count)
            {
                var doc = this.Document as DesignerDocument;
                if (doc == null)
                {
                    return;
                }

                // 블럭의 일부가 선택 되었으니 블럭을 모두 삭제 한다.
                var blocks = doc.GetTypeMatchObjects(doc, typeof(DesignerNode));
                foreach (GoObject obj in blocks)
                {
                    // skip select object
                    if (this.Selection.Contains(obj))
                    {
                        continue;
                    }

                    var dn = obj as DesignerNode;
                    if (dn != null)
                    {
                        bool isIn = false;
                        var pack = dn.DatabaseInfo.Pack;
                        foreach (var p in packs)
                        {
                            if (pack == p)
                            {
                                isIn = true;
                                break;
                            }
                        }
                        if (isIn)
                        {
                            var prm = new Dictionary<string, object>();
                            if (obj is ProcessorComponentNode)     // 프로세서
                            {
                                var obj_ = obj as ProcessorComponentNode;
                                var dbo = (obj_.DatabaseInfo as DBProcessorComponent);
                                var info = dbo.GetComponentTypeInfo(obj_.ComponentTypeName);
                                prm.Add("object_type", "component");
                                prm.Add("object_db_key", dbo.DatabaseKey);
                                prm.Add("dev_uniq_id", this.DeviceUID);
                                prm.Add("prmAddr", obj_.ComponentAddress);
                                prm.Add("object_label", obj_.ComponentLabel);
                                prm.Add("object_type_name", obj_.ComponentTypeName);
                                prm.Add("cptName", info.ComponentAddName);
                                prm.Add("sheet_uniq_id", this.UniqueID);
                                //==============
                                if (dbo.Name == "SLOT IN" || dbo.Name == "SLOT OUT")
                                {
                                    prm.Add("slotID", "0");
                                    prm.Add("cardName", obj_.CardName);
                                }
                            }
                            prm.Add("obj", obj);
                            prms.Add(prm);
                        }
                    }
                }//foreach
            }
            //==========================
            if (0 >= prms.Count())
            {
                return;
            }

            //데이터 복사 ( 외부 파일 크기를 줄이기 위해 복사할 데이터만 저장하도록 한다.)
            if (0 < copys.Count)
            {
                // The scratch document has the live document's runtime type, so subclass document
                // types carry over. The cast requires that type to derive from
                // DeviceFreeConfigDocument.
                var doc = (DeviceFreeConfigDocument)System.Activator.CreateInstance(this.Document.GetType());
                // cad data - save
                string objects_cad_data;
                {
                    // Without an undo manager, copying into the scratch document records no undo
                    // steps.
                    doc.UndoManager = null; // disable undo manager
                    doc.MergeLayersFrom(this.Document);
                    var collection = new GoCollection();
                    collection.AddRange(copys);
                    // The copied objects are sorted by Z-order first, so they keep their stacking
                    // order in the scratch document.
                    this.Document.Layers.SortByZOrder(collection);
                    doc.CopyFromCollection(collection, true, true, new SizeF(), null);
                    //======
                    using (var stream = new System.IO.MemoryStream())
                    {
                        // Only the copied objects are saved. The stream bytes are turned into a
                        // UTF-8 string and sent as "object_cad_data".
                        doc.SaveForCopy(stream);
                        objects_cad_data = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                // image data
                string objects_image_data;
                {
                    using (var stream = new System.IO.MemoryStream())
                    {
                        // The image is rendered from the scratch document, so it shows just the
                        // cut objects. It is stored as a BMP encoded in Base64.
                        var bitmap = this.GetBitmapFromCollection(doc);
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                        objects_image_data = System.Convert.ToBase64String(stream.ToArray());
                    }
                }

                // parameter
                var param = new Dictionary<string, object>();
                param.Add("view", this);
                param.Add("sheet_uniq_id", UniqueID);
                param.Add("object_cad_data", objects_cad_data);
                param.Add("object_image_data", objects_image_data);
                param.Add("dev_uniq_id", DeviceUID);
                //=============
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_cut", param, prms, this);
            }
        }
        public override void EditCreateGroup()
        {
            // Packs selected objects into a new component block. The first request entry describes
            // the block and its members. Each link that crosses the selection boundary adds
            // connection entries, and those links also go out as "objs" in the shared parameters.
            if (!CanCreateGroup())
            {
                return;
            }
            var dlist = new GoCollection();
            foreach (GoObject selected in this.Selection)
            {
                var obj = selected as IDesignerObject;
                // Only self-contained designer objects qualify. Existing ComponentBlocks and their
                // direct children are skipped, so a block is never packed into another block.
                if (obj == null || !obj.IsSelfContained)
                {
                    continue;
                }
                // skip will be group object
                if (selected is ComponentBlock || selected.Parent is ComponentBlock)
                {
                    continue;
                }
                //===========
                dlist.Add(selected);
            }
            if (0 >= dlist.Count())
            {
                return;
            }
            //==========
            string type_name = string.Empty;
            var prms = new List<Dictionary<string, object>>();
            var links = new GoCollection();
            // PK DB
            DBComponentBlock dbo = DatabaseInfo.GetSupportedObjectDatabase(ComponentBlock.DatabaseKey) as DBComponentBlock;
            if (dbo == null)
            {
                return;
            }
            // skip not exist object
            if (0 >= dbo.ObjectTypeInfoCount)
            {
                return;
            }
            // The user picks the block type in a dialog. Cancelling, or the dialog returning
            // false, stops the command.
            if (!OpenComponentBlockSelectDialog(dbo.DatabaseKey, ref type_name))
            {
                return;
            }
            {
                // This entry always comes first and passes the selected objects as "objs" together
                // with the chosen type name.
                var prm = new Dictionary<string, object>();
                prm.Add("object_db_key", dbo.DatabaseKey);
                prm.Add("object_label", dbo.Label);
                prm.Add("object_type_name", type_name);
                prm.Add("objs", dlist);
                prms.Add(prm);
            }
            //==
            foreach (GoObject obj in dlist)
            {
                var node = obj as GoNode;
                //============
                if (node == null)
                {
                    continue;
                }
                foreach (IGoLink link in node.Links)
                {
                    var iob = link as Link;
                    //==============
                    if (iob == null)
                    {
                        continue;
                    }
                    // skip already searched link
                    if (links.Contains(iob))
                    {
                        continue;
                    }
                    var fnode = iob.FromNode as GoNode;
                    var tnode = iob.ToNode as GoNode;
                    // create
                    if (!dlist.Contains(fnode) || !dlist.Contains(tnode))
                    {
                        var fport = iob.FromPort as Port;
                        var tport = iob.ToPort as Port;
                        if (fport != null && tport != null)
                        {
                            ProcessorComponentNode fcpt = null;
                            var sfp = SearchFromConnectedComponentPort(fport);
                            if (sfp != null)
                            {
                                fcpt = sfp.ParentNode as ProcessorComponentNode;
                                if (fcpt != null)
                                {
                                    foreach (var tp in SearchToConnectedComponentPort(tport))
                                    {
                                        var tcpt = tp.ParentNode as ProcessorComponentNode;
                                        if (tcpt != null)
                                        {
                                            var link_prm = new Dictionary<string, object>();
                                            link_prm.Add("from_cpt", fcpt.ComponentAddress);
                                            link_prm.Add("from_cpt_port", sfp.PortID);
                                            link_prm.Add("to_cpt", tcpt.ComponentAddress);
                                            link_prm.Add("to_cpt_port", tp.PortID);
                                            prms.Add(link_prm);
                                            links.Add(iob);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // prms holds at least the block entry here, so once this point is reached the pack
            // request is always sent.
            if (0 < prms.Count)
            {
                // parameter
                var param = new Dictionary<string, object>();
                param.Add("view", this);
                param.Add("sheet_uniq_id", this.UniqueID);
                param.Add("dev_uniq_id", this.DeviceUID);
                param.Add("objs", links);
                //====
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_component_blocks_pack", param, prms, this);
            }
        }
    }
}
