/*
 * Provides the project-sheet view of a GoDiagram-based editor and turns edit commands into named
 * requests for the sequencer. Initialize has to run after construction. It fills the sheet info,
 * creates the peripheral controller, links the ProjectDocument to this sheet, restores the saved
 * zoom and swaps in the project linking tool. The copy, paste, duplicate and group commands send
 * only the view, and SequencerInstance does the actual work. Cut and delete first expand selected
 * DeviceGroups into their contained objects and build one parameter dictionary per object. They
 * then query zones through ConnectorInterface to add zone-item entries for each selected virtual
 * device. Drag handling only decides the drop effect, refusing moves that would take a
 * self-contained object out of its group.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Northwoods.Go;

using Designer.Common;
using Designer.Database;
using Designer.Connector;
using Designer.Sequence;
using Designer.UI;
using Designer.Properties;

namespace Designer.Diagram
{
    partial class ProjectDrawView : DesignerDrawView
    {
        private const string POST_REQ_TAG_SHOW_DEVICE_SHEET = "show_device_sheet";

        #region <<< Override Property >>>

        /// <summary>
        /// Reports "stamping" while a ProjectStampTool is the active tool, so callers can tell
        /// stamping from the modes the base view reports.
        /// </summary>
        public override string Mode
        {
            get
            {
                if (this.Tool is ProjectStampTool) return "stamping";
                return base.Mode;
            }
        }

        protected override string PrintKey
        {
            get { return "Designer:ProjectSheet:Print"; }
        }

        public override float DocScale
        {
            get
            {
                return base.DocScale;
            }
            // The value is always passed to the base view. It is written to the zoom preference
            // only after Initialize has finished.
            set
            {
                base.DocScale = value;

                // During Initialize the flag is still false, so restoring the stored zoom does not
                // write the same value back to the preference store.
                if (m_Initialized == true)
                {
                    Preference.SetPreferenceValue("Designer:ProjectSheet:Zoom", value);
                }
            }
        }

        #endregion

        #region <<< Peripheral ViewController >>>

        /// <summary>
        /// Set to true as the last step of Initialize. Until then, DocScale changes are not
        /// persisted.
        /// </summary>
        private bool m_Initialized = false;

        /// <summary>
        /// Remains null until Initialize creates it through CreatePeripheralViewController.
        /// </summary>
        private PeripheralViewController m_peripheralViewController = null;

        public PeripheralViewController PeripheralViewController
        {
            get
            {
                return m_peripheralViewController;
            }
        }

        #endregion

        #region <<< Constructor >>>

        /// <summary>
        /// Each view gets a ProjectLink prototype with a fresh GUID. GoView copies NewLinkPrototype
        /// for every link the user draws, so new links on this sheet are ProjectLinks.
        /// </summary>
        public ProjectDrawView(DesignerViewManager viewManager) : base("Project", viewManager)
        {
            ProjectLink prjLink = new ProjectLink();
            prjLink.Initialize(GuidCreator.NewGuid());
            this.NewLinkPrototype = prjLink;
        }

        #endregion

        #region <<< Create Function >>>

        public override void Initialize(Dictionary<string, object> info)
        {
            // Undo recording is turned off so the setup changes below cannot be undone by the
            // user. It is turned back on near the end of this method.
            this.Document.SkipsUndoManager = true;

            DBSheet dbSheet = DatabaseInfo;
            if (dbSheet != null)
            {
                // Dictionary.Add throws on a duplicate key, so the caller's info must not already
                // contain sheet_type, name or background_color when DatabaseInfo is non-null.
                info.Add("sheet_type", GetSheetType());
                info.Add("name", dbSheet.Name);
                info.Add("background_color", DesignerColor.SimpleString(dbSheet.BackColor));
            }

            // The base initialization runs only after the database entries are added, so it sees
            // the sheet type, name and background colour.
            base.Initialize(info);

            m_peripheralViewController = this.CreatePeripheralViewController();

            // Document wiring is skipped entirely if the document is not a ProjectDocument.
            ProjectDocument doc = this.Document as ProjectDocument;
            if (doc != null)
            {
                doc.SheetUniqueID = UniqueID;
                doc.SheetType = GetSheetType();
                doc.ViewManager = this.ViewManager;
            }

            // TryParse overwrites newScale even when it fails, so this starting value has no
            // effect; DocScale is only changed when parsing succeeds.
            float newScale = DocScale;

            // The stored zoom is parsed from its text form. For example, "1.5" sets DocScale to
            // 1.5, while text that does not parse leaves the current scale unchanged.
            if (float.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:ProjectSheet:Zoom").ToString(), out newScale))
            {
                this.DocScale = newScale;
            }

            this.Document.SkipsUndoManager = false;
            // Replaces the generic linking tool with the project-specific one. It runs after undo
            // recording is back on, at the end of setup.
            this.ReplaceMouseTool(typeof(DesignerNewLinkingMultiTool), new ProjectNewLinkingMultiTool(this));

            // Set last, so only DocScale changes made after setup are saved as preferences.
            m_Initialized = true;
        }

        /// <summary>
        /// Returns null when ProjectDocument.Initialize reports failure, so the caller gets no
        /// half-initialized document.
        /// </summary>
        public override GoDocument CreateDocument()
        {
            ProjectDocument newDoc = new ProjectDocument();
            if (newDoc == null)
            {
                return null;
            }

            if (newDoc.Initialize() == false)
            {
                return null;
            }

            return newDoc;
        }

        /// <summary>
        /// The selection is a DesignerSelection bound to this view.
        /// </summary>
        public override GoSelection CreateSelection()
        {
            return new DesignerSelection(this);
        }

        /// <summary>
        /// Audio-flow visibility comes from the "Designer:Sheet:AudioFlow" preference. If the value
        /// is not a valid bool string, Visible keeps the controller's default.
        /// </summary>
        public override AudioFlowViewController CreateAudioFlowViewController()
        {
            ProjectAudioFlowViewController vc = new ProjectAudioFlowViewController(this);
            if (vc == null)
            {
                return vc;
            }

            bool flg = false;

            if (bool.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:Sheet:AudioFlow").ToString(), out flg))
            {
                vc.Visible = flg;
            }

            return vc;
        }

        /// <summary>
        /// Virtual, so a derived sheet view can supply its own peripheral controller. Initialize
        /// stores the result in m_peripheralViewController.
        /// </summary>
        public virtual PeripheralViewController CreatePeripheralViewController()
        {
            PeripheralViewController vc = new PeripheralViewController(this);
            if (vc == null)
            {
                return null;
            }

            return vc;
        }

        #endregion

        #region <<< Edit Function >>>

        /// <summary>
        /// Only the view is sent with an empty object list. The "seqcmd_objects_copy" handler reads
        /// the selection from the view itself.
        /// </summary>
        public override void EditCopy()
        {
            if (this.CanCopy() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_copy", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// PointF.Empty means "no position", so the paste request carries no cursor_point.
        /// </summary>
        public override void EditPaste()
        {
            this.EditPaste(PointF.Empty);
        }

        /// <summary>
        /// cursor_point is added only for a non-empty location. A real location of exactly (0,0)
        /// equals PointF.Empty and is also sent without a position.
        /// </summary>
        public override void EditPaste(PointF location)
        {
            if (CanPaste() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("view", this);
                if (location != PointF.Empty)
                {
                    dic.Add("cursor_point", DesignerPoint.SimpleString(location));
                }

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Pastes only parameters onto the current selection, guarded by CanPasteParameters. The
        /// view is the only data sent.
        /// </summary>
        public override void EditPasteParameters()
        {
            if (CanPasteParameters() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste_prms", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Duplication is handled entirely by the "seqcmd_objects_duplicate" sequence, with this
        /// view as the context.
        /// </summary>
        public override void EditDuplicate()
        {
            if (this.CanDuplicate() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_duplicate", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Builds the clipboard data (serialized document text plus a Base64 bitmap) and the delete
        /// parameters for a single "seqcmd_objects_cut" request.
        /// </summary>
        public override void EditCut()
        {
            if (!CanCut())
            {
                return;
            }

            // Collects one parameter dictionary per deletable object, followed by zone-item
            // entries. This list is sent as the request's object list.
            List<Dictionary<string, object>> objectParams = new List<Dictionary<string, object>>();
            // Holds the objects that can be copied. Only these are serialized into the clipboard
            // data.
            GoCollection dupObjects = new GoCollection();
            // Holds the UIDs of the virtual devices being cut, used below to find the zone items
            // that refer to them.
            List<string> selectedDeviceUIDs = new List<string>();
            GoCollection deleteObjects = new GoCollection();

            // A selected group is expanded: its IDesignerObject children are added after the
            // selection, so each child also gets its own parameter entry.
            deleteObjects.AddRange(this.Selection);
            foreach (GoObject obj in this.Selection)
            {
                DeviceGroup duGroup = obj as DeviceGroup;
                if (duGroup != null)
                {
                    deleteObjects.AddRange(duGroup.GetTypeMatchObjects(duGroup, typeof(IDesignerObject)));
                }
            }

            // An object that matches none of the four types still gets a dictionary holding only
            // "obj" if it can be deleted.
            foreach (GoObject obj in deleteObjects)
            {
                Dictionary<string, object> objectParam = new Dictionary<string, object>();

                if (obj is DeviceNode)
                {
                    DeviceNode vDevNode = obj as DeviceNode;

                    objectParam.Add("object_type", "virtual_device");
                    objectParam.Add("dev_uniq_id", vDevNode.DeviceUID);
                    objectParam.Add("dev_unit_id", vDevNode.UnitID);
                    objectParam.Add("dev_model", vDevNode.ModelName);
                    objectParam.Add("dev_label", vDevNode.DeviceLabel);
                    objectParam.Add("object_dir_path", vDevNode.DirectoryPath);
                    objectParam.Add("sheet_uniq_id", this.UniqueID);

                    selectedDeviceUIDs.Add(vDevNode.DeviceUID);
                }
                else if (obj is ExternalSpeakerNode)
                {
                    ExternalSpeakerNode eDevNode = obj as ExternalSpeakerNode;

                    objectParam.Add("object_type", "external_device");
                    objectParam.Add("extdev_uniq_id", eDevNode.DeviceUID);
                    objectParam.Add("extdev_type", "Speaker");
                    objectParam.Add("extdev_model", eDevNode.ModelName);
                    objectParam.Add("extdev_label", eDevNode.DeviceLabel);
                    objectParam.Add("extdev_speaker_way", eDevNode.Way);
                    objectParam.Add("object_dir_path", eDevNode.DirectoryPath);
                    objectParam.Add("sheet_uniq_id", this.UniqueID);
                }
                else if (obj is DanteDeviceNode)
                {
                    DanteDeviceNode dDevNode = obj as DanteDeviceNode;

                    int ich = 0;
                    int och = 0;

                    // A Dante node whose type name yields no channel counts is skipped completely:
                    // it is neither copied nor deleted.
                    if (DanteDeviceNode.GetChannelNum(ref ich, ref och, dDevNode.DeviceTypeName) == false) continue;

                    objectParam.Add("object_db_key", DanteDeviceNode.DatabaseKey);
                    objectParam.Add("object_type", "external_device");
                    objectParam.Add("object_type_name", dDevNode.DeviceTypeName);
                    objectParam.Add("extdev_uniq_id", dDevNode.DeviceUID);
                    objectParam.Add("extdev_type", "Dante");
                    objectParam.Add("extdev_label", dDevNode.DanteLabel);
                    objectParam.Add("input_ch_num", ich);
                    objectParam.Add("output_ch_num", och);
                    objectParam.Add("sheet_uniq_id", this.UniqueID);
                }
                else if (obj is DeviceGroup)
                {
                    DeviceGroup dGroup = obj as DeviceGroup;

                    objectParam.Add("object_type", "user_defined_group");
                    objectParam.Add("udgroup_uniq_id", dGroup.GroupUID);
                    objectParam.Add("udgroup_label", dGroup.GroupLabel);
                    objectParam.Add("object_dir_path", dGroup.DirectoryPath);
                    objectParam.Add("sheet_uniq_id", this.UniqueID);
                }

                // Copyability and deletability are checked separately, so an object can be copied
                // to the clipboard without being deleted, or the other way round.
                if (obj.CanCopy() == true)
                {
                    dupObjects.Add(obj);
                }

                // Only deletable objects reach the parameter list. The "obj" entry hands the
                // GoObject itself to the sequence.
                if (obj.CanDelete() == true)
                {
                    objectParam.Add("obj", obj);
                    objectParams.Add(objectParam);
                }
            }

            // Zones are queried only when at least one virtual device is being cut. Other object
            // types never cause a zone lookup.
            if (0 < selectedDeviceUIDs.Count)
            {
                List<Dictionary<string, object>> zoneInfos = new List<Dictionary<string, object>>();
                // If the zone query or any zone-item query fails, the method returns. The whole
                // cut is abandoned and no request is sent.
                if (ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref zoneInfos) == false) return;

                foreach (Dictionary<string, object> zoneInfo in zoneInfos)
                {
                    string zone_uniq_id = zoneInfo["zone_uniq_id"].ToString();
                    string zone_type = zoneInfo["zone_type"].ToString();

                    Dictionary<string, object> where = new Dictionary<string, object>();
                    where.Add("zone_uniq_id", zone_uniq_id);
                    List<Dictionary<string, object>> zoneitemInfos = new List<Dictionary<string, object>>();
                    if (ConnectorInterface.get("sc_cmd:zoneitem", where, ref zoneitemInfos) == false) return;

                    foreach (Dictionary<string, object> zoneitemInfo in zoneitemInfos)
                    {
                        string dev_uniq_id = zoneitemInfo["dev_uniq_id"].ToString();
                        // Each zone item that points at a device being cut becomes its own
                        // "zoneitem" entry. For example, a device on channels 1 and 2 of one zone
                        // adds two entries.
                        if (selectedDeviceUIDs.Contains(dev_uniq_id))
                        {
                            string ch_no = zoneitemInfo["ch_no"].ToString();
                            Dictionary<string, object> zonitemParam = new Dictionary<string, object>();
                            zonitemParam.Add("object_type", "zoneitem");
                            zonitemParam.Add("zone_uniq_id", zone_uniq_id);
                            zonitemParam.Add("dev_uniq_id", dev_uniq_id);
                            zonitemParam.Add("ch_no", ch_no);
                            zonitemParam.Add("zone_type", zone_type);
                            objectParams.Add(zonitemParam);
                        }
                    }
                }
            }

            // The cut request is sent only when something can be copied. If all selected objects
            // are deletable but none copyable, nothing happens.
            if (0 < dupObjects.Count)
            {
                string cad_data = string.Empty;
                string img_data = string.Empty;

                // A scratch document of the same runtime type receives the copies. With
                // UndoManager set to null, building it records no undo steps.
                ProjectDocument tmpDoc = (ProjectDocument)Activator.CreateInstance(this.Document.GetType());
                tmpDoc.UndoManager = null;
                // Merging the layers gives the scratch document the same layers as the sheet
                // before the objects are copied in.
                tmpDoc.MergeLayersFrom(this.Document);
                GoCollection layers = new GoCollection();
                layers.AddRange(dupObjects);
                // Sorting by z-order makes the copies keep their relative stacking in the
                // clipboard data.
                this.Document.Layers.SortByZOrder(layers);
                tmpDoc.CopyFromCollection(layers, true, true, new SizeF(), null);
                using (MemoryStream xmlStream = new MemoryStream())
                {
                    // The scratch document is serialized into memory, and the bytes are decoded as
                    // UTF-8 text for object_cad_data.
                    tmpDoc.SaveForCopy(xmlStream);
                    cad_data = Encoding.UTF8.GetString(xmlStream.ToArray());
                }
                using (MemoryStream imgStream = new MemoryStream())
                {
                    // A bitmap of the scratch document is saved in BMP format and Base64-encoded,
                    // giving a text-only image preview.
                    this.GetBitmapFromCollection(tmpDoc).Save(imgStream, ImageFormat.Bmp);
                    img_data = Convert.ToBase64String(imgStream.ToArray());
                }

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("view", this);
                dic.Add("sheet_uniq_id", UniqueID);
                dic.Add("object_cad_data", cad_data);
                dic.Add("object_image_data", img_data);

                // The clipboard data goes in the request dictionary, and the delete and zone-item
                // parameters go in the object list.
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_cut", dic, objectParams, this);
            }
        }

        /// <summary>
        /// Follows the same parameter building as EditCut but makes no clipboard data, and sends
        /// "seqcmd_objects_del" whenever any entry exists.
        /// </summary>
        public override void EditDelete()
        {
            if (!CanDelete())
            {
                return;
            }

            List<Dictionary<string, object>> objectParams = new List<Dictionary<string, object>>();
            List<string> selectedDeviceUIDs = new List<string>();
            GoCollection deleteObjects = new GoCollection();

            deleteObjects.AddRange(this.Selection);
            foreach (GoObject obj in this.Selection)
            {
                DeviceGroup duGroup = obj as DeviceGroup;
                if (duGroup != null)
                {
                    deleteObjects.AddRange(duGroup.GetTypeMatchObjects(duGroup, typeof(IDesignerObject)));
                }
            }

            foreach (GoObject obj in deleteObjects)
            {
                Dictionary<string, object> objectParam = new Dictionary<string, object>();

                // Unlike EditCut, the null and CanDelete checks come before the dictionary is
                // filled. Objects that cannot be deleted therefore never add their device UID to
                // the zone lookup.
                if (obj != null && obj.CanDelete())
                {
                    if (obj is DeviceNode)
                    {
                        DeviceNode vDevNode = obj as DeviceNode;

                        objectParam.Add("object_type", "virtual_device");
                        objectParam.Add("dev_uniq_id", vDevNode.DeviceUID);
                        objectParam.Add("dev_unit_id", vDevNode.UnitID);
                        objectParam.Add("dev_model", vDevNode.ModelName);
                        objectParam.Add("dev_label", vDevNode.DeviceLabel);
                        objectParam.Add("object_dir_path", vDevNode.DirectoryPath);
                        objectParam.Add("sheet_uniq_id", this.UniqueID);

                        selectedDeviceUIDs.Add(vDevNode.DeviceUID);
                    }
                    else if (obj is ExternalSpeakerNode)
                    {
                        ExternalSpeakerNode eDevNode = obj as ExternalSpeakerNode;

                        objectParam.Add("object_type", "external_device");
                        objectParam.Add("extdev_uniq_id", eDevNode.DeviceUID);
                        objectParam.Add("extdev_type", "Speaker");
                        objectParam.Add("extdev_model", eDevNode.ModelName);
                        objectParam.Add("extdev_label", eDevNode.DeviceLabel);
                        objectParam.Add("extdev_speaker_way", eDevNode.Way);
                        objectParam.Add("object_dir_path", eDevNode.DirectoryPath);
                        objectParam.Add("sheet_uniq_id", this.UniqueID);
                    }
                    else if (obj is DanteDeviceNode)
                    {
                        DanteDeviceNode dDevNode = obj as DanteDeviceNode;

                        int ich = 0;
                        int och = 0;

                        // A Dante node with no known channel counts is left out of the deletion.
                        if (DanteDeviceNode.GetChannelNum(ref ich, ref och, dDevNode.DeviceTypeName) == false)
                        {
                            continue;
                        }

                        objectParam.Add("object_db_key", DanteDeviceNode.DatabaseKey);
                        objectParam.Add("object_type", "external_device");
                        objectParam.Add("object_type_name", dDevNode.DeviceTypeName);
                        objectParam.Add("extdev_uniq_id", dDevNode.DeviceUID);
                        objectParam.Add("extdev_type", "Dante");
                        objectParam.Add("extdev_label", dDevNode.DanteLabel);
                        objectParam.Add("input_ch_num", ich);
                        objectParam.Add("output_ch_num", och);
                        objectParam.Add("sheet_uniq_id", this.UniqueID);
                    }
                    else if (obj is DeviceGroup)
                    {
                        DeviceGroup dGroup = obj as DeviceGroup;

                        objectParam.Add("object_type", "user_defined_group");
                        objectParam.Add("udgroup_uniq_id", dGroup.GroupUID);
                        objectParam.Add("udgroup_label", dGroup.GroupLabel);
                        objectParam.Add("object_dir_path", dGroup.DirectoryPath);
                        objectParam.Add("sheet_uniq_id", this.UniqueID);
                    }

                    objectParam.Add("obj", obj);
                    objectParams.Add(objectParam);
                }
            }

            if (0 < selectedDeviceUIDs.Count)
            {
                List<Dictionary<string, object>> zoneInfos = new List<Dictionary<string, object>>();
                // A failed zone query aborts the delete with no request, even if object entries
                // were already built.
                if (ConnectorInterface.get("sc_cmd:zone", new Dictionary<string, object>(), ref zoneInfos) == false) return;

                foreach (Dictionary<string, object> zoneInfo in zoneInfos)
                {
                    string zone_uniq_id = zoneInfo["zone_uniq_id"].ToString();
                    string zone_type = zoneInfo["zone_type"].ToString();

                    Dictionary<string, object> where = new Dictionary<string, object>();
                    where.Add("zone_uniq_id", zone_uniq_id);
                    List<Dictionary<string, object>> zoneitemInfos = new List<Dictionary<string, object>>();
                    if (ConnectorInterface.get("sc_cmd:zoneitem", where, ref zoneitemInfos) == false) return;

                    foreach (Dictionary<string, object> zoneitemInfo in zoneitemInfos)
                    {
                        string dev_uniq_id = zoneitemInfo["dev_uniq_id"].ToString();
                        // Only zone items that belong to the virtual devices being deleted are
                        // added, one entry per matching zone item and channel.
                        if (selectedDeviceUIDs.Contains(dev_uniq_id))
                        {
                            string ch_no = zoneitemInfo["ch_no"].ToString();
                            Dictionary<string, object> zonitemParam = new Dictionary<string, object>();
                            zonitemParam.Add("object_type", "zoneitem");
                            zonitemParam.Add("zone_uniq_id", zone_uniq_id);
                            zonitemParam.Add("dev_uniq_id", dev_uniq_id);
                            zonitemParam.Add("ch_no", ch_no);
                            zonitemParam.Add("zone_type", zone_type);
                            objectParams.Add(zonitemParam);
                        }
                    }
                }
            }

            // The request is skipped when nothing deletable was found, for example when every
            // selected object refuses deletion.
            if (0 < objectParams.Count())
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("sheet_uniq_id", UniqueID);
                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", dic, objectParams, this);
            }
        }

        /// <summary>
        /// new PointF() equals PointF.Empty, so this overload pastes into the group without a
        /// cursor_point.
        /// </summary>
        public override void EditPasteToGroup()
        {
            this.EditPasteToGroup(new PointF());
        }

        /// <summary>
        /// Like EditPaste, but it sends "seqcmd_objects_paste_to_group". cursor_point is omitted
        /// for an empty location.
        /// </summary>
        public override void EditPasteToGroup(PointF location)
        {
            if (CanPasteToGroup() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("view", this);
                if (location != PointF.Empty)
                {
                    dic.Add("cursor_point", DesignerPoint.SimpleString(location));
                }

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_paste_to_group", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Packing is checked against the current selection, which the
        /// "seqcmd_user_defined_group_pack" handler reads from the view.
        /// </summary>
        public override void EditCreateGroup()
        {
            if (CanPackGroup(this.Selection))
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_user_defined_group_pack", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Unpacking is delegated to "seqcmd_user_defined_group_unpack" when CanUnpackGroup allows
        /// it.
        /// </summary>
        public override void EditUnpackGroup()
        {
            if (CanUnpackGroup() == true)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("view", this);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_user_defined_group_unpack", dic, new List<Dictionary<string, object>>(), this);
            }
        }

        /// <summary>
        /// Turns a copy-drag into "seqcmd_objects_drag_duplicate" instead of letting GoView copy
        /// the objects. The target position is the top-left of the selection's bounds moved by the
        /// drag offset.
        /// </summary>
        public override void CopySelection(GoSelection sel, SizeF offset, bool grid)
        {
            if (this.CanDuplicate())
            {
                RectangleF totalBounds = RectangleF.Empty;
                // The bounds of all objects are joined into one rectangle. With an empty selection
                // it stays Empty, and the target becomes the offset itself.
                foreach (GoObject obj in sel)
                {
                    if (totalBounds.IsEmpty)
                    {
                        totalBounds = obj.Bounds;
                    }
                    else
                    {
                        totalBounds = RectangleF.Union(totalBounds, obj.Bounds);
                    }
                }

                Dictionary<string, object> dict = new Dictionary<string, object>();

                dict.Add("view", this);
                dict.Add("objs", sel);

                Point cursorPos = this.PointToClient(Cursor.Position);
                PointF cursorDocDxDyF = ConvertViewToDoc(cursorPos);
                
                // The destination group is picked under the mouse cursor, not at the computed
                // target point. It is null when no DeviceGroup is there.
                DeviceGroup bDestGroup = this.PickObjectGroup(cursorDocDxDyF, false) as DeviceGroup;

                // For example, objects at (10,10,20,20) and (50,5,10,10) give the union
                // (10,5,50,25). With an offset of (30,40), cursor_point becomes (40,45).
                PointF newCursorDocDxDyF = new PointF(totalBounds.Location.X + offset.Width, totalBounds.Location.Y + offset.Height);

                dict.Add("cursor_point", DesignerPoint.SimpleString(newCursorDocDxDyF));
                dict.Add("obj", bDestGroup);

                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_drag_duplicate", dict, new List<Dictionary<string, object>>(), this);
            }
        }

        #endregion

        #region <<< Evnet Processing Function >>>

        /// <summary>
        /// The background menu is built only when the base view did not handle the click and the
        /// right button was used. The base result is still returned unchanged.
        /// </summary>
        public override bool DoContextClick(GoInputEventArgs evt)
        {
            bool flg = base.DoContextClick(evt);

            if (flg == false)
            {
                if (evt.Buttons == MouseButtons.Right)
                {
                    // The selection is cleared first because this menu acts on the sheet, not on
                    // objects.
                    this.Selection.Clear();

                    DesignerContextMenu cms = new DesignerContextMenu(this);
                    cms.Tag = this;
                    cms.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                    // The check icon is shown only on the Snap to Grid item, and only while
                    // snapping is on.
                    Image img_check = SvgReaderInstance.instance().FromSVGIcon("check", Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);

                    Image img_paste = SvgReaderInstance.instance().FromSVGIcon("paste", Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT, 1f);

                    ToolStripMenuItem pasteItem = new ToolStripMenuItem("Paste", img_paste, OnClickPaste);
                    // Paste is enabled according to CanPaste at the moment the menu opens. It is
                    // not re-checked while the menu is visible.
                    pasteItem.Enabled = this.CanPaste();
                    pasteItem.ShortcutKeyDisplayString = "Ctrl+V";
                    cms.Items.Add(pasteItem);
                    cms.Items.Add(new ToolStripSeparator());

                    ToolStripMenuItem selallItem = new ToolStripMenuItem("Select All");
                    selallItem.Enabled = true;

                    selallItem.DropDownItems.Clear();
                    ToolStripMenuItem selallAllItem = new ToolStripMenuItem("All", null, OnClickSelectAll);
                    selallAllItem.ShortcutKeyDisplayString = "Ctrl+A";
                    selallItem.DropDownItems.Add(selallAllItem);
                    selallItem.DropDownItems.Add(new ToolStripMenuItem("All Devices", null, OnClickSelectAllDevices));
                    ToolStripMenuItem selallAllWiresItem = new ToolStripMenuItem("All Wires", null, OnClickSelectAllWires);
                    selallAllWiresItem.ShortcutKeyDisplayString = "Ctrl+Shift+A";
                    selallItem.DropDownItems.Add(selallAllWiresItem);
                    selallItem.DropDownItems.Add(new ToolStripMenuItem("All Graphics", null, OnClickSelectAllGraphics));
                    cms.Items.Add(selallItem);

                    ToolStripMenuItem clsEdtItem = new ToolStripMenuItem("Close All Editor Windows", null, OnClickCloseAllEditor);
                    clsEdtItem.Enabled = CanCloseAllEditorWindows();
                    cms.Items.Add(clsEdtItem);

                    cms.Items.Add(new ToolStripSeparator());

                    ToolStripMenuItem snaptogridItem = new ToolStripMenuItem("Snap to Grid", (SheetSnapToGrid ? img_check : null), OnClickSnapToGrid);
                    snaptogridItem.Checked = SheetSnapToGrid;
                    snaptogridItem.Enabled = true;
                    cms.Items.Add(snaptogridItem);

                    // The menu opens at the current mouse position converted to this view's client
                    // coordinates.
                    cms.Show(this, this.PointToClient(Cursor.Position));
                }
            }

            return flg;
        }

        /// <summary>
        /// The base drag handling runs first, then evt.Effect is set again from the checks below,
        /// replacing whatever effect the base chose.
        /// </summary>
        protected override void DoInternalDrag(DragEventArgs evt)
        {
            base.DoInternalDrag(evt);

            // 自己包含（Selfcontained）の移動（移動グループが変わる）だけはNot available（禁止マーク）
            bool flgAvailable = true;

            Point cursorPos = this.PointToClient(Cursor.Position);
            PointF cursorDocDxDyF = ConvertViewToDoc(cursorPos);

            foreach (GoObject obj in this.Selection)
            {
                IDesignerObject idobj = obj as IDesignerObject;
                if (idobj != null)
                {
                    // Only a self-contained object that sits inside a group is checked. Top
                    // objects, parentless objects and ProjectLinks never block the drag.
                    if (idobj.IsSelfContained && !idobj.IsTopObject && obj.Parent != null && !(obj is ProjectLink))
                    {
                        // もしもドロップ位置が、最上位でなく現在のグループと異なる場合はダメ
                        if ((object)(this.PickObjectGroup(cursorDocDxDyF, true) as DesignerGroup) != (object)obj.Parent)
                        {
                            flgAvailable = false;
                            break;
                        }
                    }
                }
            }

            if (flgAvailable)
            {
                // In DragEventArgs.KeyState, bit 1 is the left mouse button and bit 8 is Ctrl.
                // KeyState 9 (Ctrl with left drag) gives Copy, while KeyState 1 gives Move.
                if ((evt.KeyState & (8 + 1)) == (8 + 1))
                {
                    evt.Effect = DragDropEffects.Copy;
                    return;
                }

                evt.Effect = DragDropEffects.Move;
                return;
            }

            // Showing no drop effect marks the drop as not allowed while any self-contained object
            // would leave its group.
            evt.Effect = DragDropEffects.None;
        }

        #endregion
    }
}
