/*
 * Holds one project sheet of devices, external speakers, Dante devices, text, groups, shapes,
 * images and DCP objects. It saves and loads the sheet as XML through a set of transformers, and
 * manages undo and redo against devices that may already be online. RaiseChanged gathers added and
 * removed external-speaker links into m_addLinks and m_delLinks. On certain hints it turns them
 * into payloads with GetLinkConnectedInfo and GetLinkDisconnectedInfo and sends them through
 * ConnectorInterface. Undo-history indexes recorded by RegistDeviceOnline and RegistDeviceDCPEdit
 * let Undo and Redo refuse steps that would cross a point where a device went online or had its
 * DCP edited. ChangeValue replays the custom hints either as sequencer requests, whose replies
 * return through SequenceNotify to the ProjectViewManager, or as direct connector set calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using Northwoods.Go;
using Northwoods.Go.Xml;


using Designer.Connector;
using Designer.Common;
using Designer.Sequence;

namespace Designer.Diagram
{
	/// <summary>
	/// Project document class.
	/// </summary>
	[Serializable]
	class ProjectDocument : DesignerDocument, ISequenceObserver
	{
        /// <summary>
        /// Hint value type
        /// </summary>
        public enum Hint
        {
            /// <summary>
            /// The custom hint codes are numbered upward from HintStart. The members after
            /// OBJECT_ADD count up by one, so OBJECT_DELETE is 10505, DEVICE_DCP_CONFIG_SET is
            /// 10509 and EXTERNAL_DEVICE_SET is 10510. ChangeValue and findDeviceForUndoHistory
            /// compare GoChangedEventArgs.Hint against these values cast to int, so the numbers of
            /// existing members must not shift.
            /// </summary>
            HintStart = 10503,
            OBJECT_ADD = 10504,
            OBJECT_DELETE,
            OBJECT_CLASS_SET,
            DEVICE_LABEL_SET,
            DEVICE_UNITID_SET,
            DEVICE_DCP_CONFIG_SET,
            EXTERNAL_DEVICE_SET,
            /// <summary>
            /// The explicit 10511 equals the value the implicit count would give. If a member is
            /// inserted above it, the implicit numbers move while this one stays fixed, and two
            /// members could then share a code.
            /// </summary>
            USER_DEFINED_GROUP_SET = 10511,
        }
        /// <summary>
        /// Sub hint value type
        /// </summary>
        public enum SubHint
        {
            /// <summary>
            /// Parallel numbering starting at 10000. OBJECT_ADD is 10001, the following members run
            /// up to EXTERNAL_DEVICE_SET at 10007, and USER_DEFINED_GROUP_SET is pinned at 10008.
            /// </summary>
            SubHintStart = 10000,
            OBJECT_ADD = 10001,
            OBJECT_DELETE,
            OBJECT_CLASS_SET,
            DEVICE_LABEL_SET,
            DEVICE_UNITID_SET,
            DEVICE_DCP_CONFIG_SET,
            EXTERNAL_DEVICE_SET,
            USER_DEFINED_GROUP_SET = 10008,
        }

        /// <summary>
        /// Project document class constractor.
        /// </summary>
        public ProjectDocument()
        {
            // The field initializers already create these collections, so these calls only make
            // certain that a new document starts with no online timings, no DCP edit timings, no
            // pending link changes and no loaded device IDs.
            m_deviceOnlinedTimings.Clear();
            m_deviceDcpEditedTimings.Clear();
            m_addLinks.Clear();
            m_delLinks.Clear();
            m_loadedDeviceUIDList.Clear();
        }

		#region - Let property
        /// <summary>
        /// Support object type list.
        /// </summary>
        /// <returns>Support object typelist</returns>
        public override List<Type> SupportedObjectTypes
		{
			get
			{
                // A new list is built on every get, so a caller that changes the returned list
                // does not change what later callers see.
                return new List<Type>() { 
                    typeof(DeviceNode),
                    typeof(ExternalSpeakerNode),
                    typeof(DanteDeviceNode),
                    typeof(TextNode),
                    typeof(DeviceGroup),
                    typeof(Line),
                    typeof(Polygon),
                    typeof(ImageNode),
                    typeof(DCP)
                };
			}
		}
        /// <summary>
        /// Support transform type list.
        /// </summary>
        /// <returns>Support transform typelist</returns>
        protected override List<Type> SupportedTransformarTypes
		{
			get
			{
				// Each type here must derive from DesignerTransformer and have a public
				// parameterless constructor. Save, Load, SaveForCopy and LoadForPaste create each
				// one with Activator.CreateInstance and cast it, so a type that breaks either rule
				// throws inside their try blocks and makes them return false.
				return new List<Type>() { 
					typeof(DeviceTransformar),
                    typeof(DeviceInterfaceTransformar),
                    typeof(ExternalSpeakerTransformar),
                    typeof(ExternalSpeakerInterfaceTransformar),
                    typeof(DanteDeviceTransformar),
                    typeof(DanteDeviceInterfaceTransformar),
					typeof(TextTransformar),
					typeof(DeviceGroupTransformar),
					typeof(ProjectPortTransformar),
					typeof(ProjectLinkTransformar),
					typeof(LineTransformar),
					typeof(PolygonTransformar),
					typeof(DCPTransformar)
				};
			}
		}
        /// <summary>
        /// Auto links
        /// </summary>
        public List<ProjectLink> AutoLinks
        {
            // Returns the live list rather than a copy. CleanupAutoLinks removes entries from this
            // same list, so links placed here are pruned whenever their ports or nodes disappear.
            get { return m_autoLinks; }
        }
        #endregion

        #region - Member variables
		/// <summary>
		/// Add link collection
		/// </summary>
		private List<ProjectLink> m_addLinks = new List<ProjectLink>(); 
		/// <summary>
		/// Del link collection [<link>:<FromPort,ToPort>]
		/// </summary>
		private Dictionary<ProjectLink, List<ProjectPort>> m_delLinks = new Dictionary<ProjectLink, List<ProjectPort>>();
        /// <summary>
        /// Device onlined index collection
        /// </summary>
        private Dictionary<string, int> m_deviceOnlinedTimings = new Dictionary<string,int>();
        /// <summary>
        /// Device DCP edited index collection
        /// </summary>
        private Dictionary<string, List<int>> m_deviceDcpEditedTimings = new Dictionary<string, List<int>>();
        /// <summary>
        /// Auto link collection
        /// </summary>
        private List<ProjectLink> m_autoLinks = new List<ProjectLink>();
        /// <summary>
        /// Loaded device uid list
        /// </summary>
        private List<string> m_loadedDeviceUIDList = new List<string>();
        #endregion
        #region - Override methods[DesignerDocument]
        /// <summary>
        /// Stream save.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool Save(Stream stream)
        {
            // A null stream is reported as a failed save without throwing.
            if (stream == null)
            {
                return false;
            }

            // ret stays true unless creating a transformer or generating the XML throws. Any
            // exception is swallowed and reported as false.
            bool ret = true;
            try
            {
                // The document-level and image transformers are registered ahead of the per-type
                // ones. SaveForCopy registers only the per-type ones, so a copy is written without
                // those two.
                var xwriter = new DesignerDocumentXmlWriter(this);
                xwriter.RootElementName = "Sheet";
                xwriter.AddTransformer(new DesignerDocumentTransformar());
                xwriter.AddTransformer(new ImageTransformar());
                foreach (var trType in SupportedTransformarTypes)
                {
                    xwriter.AddTransformer((DesignerTransformer)Activator.CreateInstance(trType));
                }
                // Nodes are written before links, so when the file is read back each link's end
                // nodes already exist.
                xwriter.NodesGeneratedFirst = true;
                xwriter.Objects = this;

                xwriter.Generate(stream);
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Stream load
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool Load(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }

            bool ret = true;
            try
            {
                // Undo recording is switched off while the document is cleared and rebuilt, so the
                // load does not show up as undoable edits. Recording is switched back on both
                // after consuming and in the catch, so an exception cannot leave it disabled.
                this.SkipsUndoManager = true;
                this.Clear();

                var xreader = new DesignerDocumentXmlReader(this);
                xreader.AddTransformer(new DesignerDocumentTransformar());
                xreader.AddTransformer(new ImageTransformar());
                foreach (var trType in SupportedTransformarTypes)
                {
                    xreader.AddTransformer((DesignerTransformer)Activator.CreateInstance(trType));
                }
                xreader.RootObject = this;
                // The reader is set not to build a DOM for the stream; Load and LoadForPaste both
                // set it this way.
                xreader.UseDOM = false;
                xreader.Consume(stream);

                this.SkipsUndoManager = false;
                // History from before the load is discarded. The index-based tables and the
                // pending link sets are reset as well, because their stored undo indexes and links
                // belonged to the previous content.
                UndoManager.Clear();
                m_deviceOnlinedTimings.Clear();
                m_deviceDcpEditedTimings.Clear();
                m_addLinks.Clear();
                m_delLinks.Clear();
                m_loadedDeviceUIDList.Clear();
                // Result carries the reader's own outcome. When it is false, the device list below
                // is skipped, but the collections have already been cleared.
                ret = xreader.Result;

                // Device list
                if (true == ret)
                {
                    // Only DeviceNode objects are collected, through GetTypeMatchObjects on the
                    // whole document. Their UniqueID values form the baseline that
                    // CleanupRebirthDeviceSheetObject leaves alone.
                    var devs = GetTypeMatchObjects(this, typeof(DeviceNode));
                    foreach (GoObject obj in devs)
                    {
                        DeviceNode node = obj as DeviceNode;
                        if (null != node)
                        {
                            m_loadedDeviceUIDList.Add(node.UniqueID);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Restores undo recording on failure. UndoManager.Clear and the collection resets
                // are skipped when the exception happens before them.
                this.SkipsUndoManager = false;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Stream save for copy
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool SaveForCopy(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }

            bool ret = true;
            try
            {
                // Same writer setup as Save but without the document and image transformers, so
                // only the per-type transformers produce the copied content.
                var xwriter = new DesignerDocumentXmlWriter(this);
                xwriter.RootElementName = "Sheet";
                foreach (var trType in SupportedTransformarTypes)
                {
                    xwriter.AddTransformer((DesignerTransformer)Activator.CreateInstance(trType));
                }
                xwriter.NodesGeneratedFirst = true;
                xwriter.Objects = this;

                xwriter.Generate(stream);
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Stream load for paste
        /// </summary>
        /// <param name="addObjs"></param>
        /// <param name="addObjUniqIDs"></param>
        /// <param name="vals"></param>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="rootObject"></param>
        /// <returns></returns>
        public override bool LoadForPaste(out GoCollection addObjs, out Dictionary<string, string> addObjUniqIDs, List<Dictionary<string, object>> vals, Stream stream, PointF offset, object rootObject = null)
        {
            // The out parameters are given empty collections first, so callers always receive
            // non-null values. They stay empty when the stream is null, when Result is false or
            // when an exception occurs.
            addObjs = new GoCollection();
            addObjUniqIDs = new Dictionary<string, string>();
            if (stream == null)
            {
                return false;
            }

            bool ret = true;
            bool inTransaction = false;
            try
            {
                // The whole paste runs inside one transaction named LoadForPaste, so the pasted
                // objects are recorded together. inTransaction shows whether FinishTransaction has
                // already run, so the catch aborts only a transaction that is still open.
                this.StartTransaction();
                inTransaction = true;

                var xreader = new DesignerDocumentXmlReader(this);
                // Puts the reader in paste mode. It passes the position offset and the caller's
                // replacement value list, and the reader's ReplaceUniqIDs mapping is returned
                // afterwards through addObjUniqIDs.
                xreader.IsPaste = true;
                xreader.OffsetPoint = offset;
                xreader.ReplaceInfoList = vals;
                foreach (var trType in SupportedTransformarTypes)
                {
                    xreader.AddTransformer((DesignerTransformer)Activator.CreateInstance(trType));
                }
                // A caller-supplied rootObject becomes the reader's root object. Without one, the
                // document itself is the root.
                xreader.RootObject = (null == rootObject) ? this : rootObject;
                xreader.UseDOM = false;
                xreader.Consume(stream);

                // The transaction is finished before Result is checked, so a read that reports
                // false still commits whatever the reader added up to that point.
                this.FinishTransaction("LoadForPaste");
                inTransaction = false;

                ret = xreader.Result;

                if (true == ret)
                {
                    addObjs = xreader.ConsumeObjects;
                    addObjUniqIDs = xreader.ReplaceUniqIDs;
                }
            }
            catch (Exception)
            {
                if (inTransaction)
                {
                    this.AbortTransaction();
                }
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// Undo
        /// </summary>
        public override void Undo()
        {
            // Any exception, whether from the connector query, the message box or the base undo,
            // is swallowed and the command simply ends.
            try
            {
                // undoReject being true means the undo is allowed. It becomes false only when the
                // edit about to be undone is the one at which some device was registered online
                // and the system reports an online device. isSystemOnline is reached only after
                // ContainsValue matches, so the connector is not queried otherwise. Example: with
                // a device registered at index 4, undo is refused while UndoEditIndex is 4, and
                // later edits above 4 can still be undone down to that point.
                bool undoReject = true;

                // Check: device(s) is/are online, undo can not be executed.
                if( (true == m_deviceOnlinedTimings.ContainsValue(UndoManager.UndoEditIndex)) &&
                    (true == isSystemOnline()) )
                {
                    // Negative index -> This means that the value has not been edited from this software. Therefore, no display and operation.
                    if (0 <= UndoManager.UndoEditIndex)
                    {
                        // When the index is negative no warning is shown, but undoReject is still
                        // cleared below, so the undo is blocked silently.
                        MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_UNDO_ONLINE_DEVICE, null));
                    }
                    undoReject = false;
                }

               // Only here does the base undo run. A blocked undo leaves UndoEditIndex unchanged,
               // so the same check blocks the next attempt too.
               if( true == undoReject )
               {
                    base.Undo();
                }
            }
            catch (Exception)
            {
            }
            return;
        }
        /// <summary>
        /// Redo
        /// </summary>
        public override void Redo()
        {
            try
            {
                // Redo would apply the edit at UndoEditIndex + 1. If that index was recorded by
                // RegistDeviceDCPEdit for a device whose node reports Status "online", a warning
                // is shown and the redo is refused. Example: a DCP edit registered at index 6
                // blocks redo while UndoEditIndex is 5.
                bool redoReject = true;

                // Check: device(s) is/are online and the DCP of the device(s) edited , reundo can not be executed.
                foreach (var pair in m_deviceDcpEditedTimings)
                {
                    foreach (var editTiming in pair.Value)
                    {
                        if (editTiming == UndoManager.UndoEditIndex + 1)
                        {
                            string uid = pair.Key;
                            DeviceNode node = GetDeviceNode(uid);
                            // The stored ID is looked up by DeviceUID through GetDeviceNode. A
                            // device that is no longer on the sheet, or one whose status is
                            // anything other than "online", does not block the redo.
                            if ((null != node) && (node.Status == "online"))
                            {
                                MessageBoxController.ShowWarning(localizer.GetMessage(localizer.TR_KEY_REDO_ONLINE_DEVICE_DCP_EDIT, null));
                                redoReject = false;
                                break;
                            }
                        }
                    }
                }

                if (true == redoReject)
                {
                    base.Redo();
                }
            }
            catch (Exception)
            {
            }
            return;
        }
        /// <summary>
        /// Remove designer object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Remove(GoObject obj)
        {
            // Dante device
            if(obj is IDanteDevice)
            {
                // For a Dante-capable object, the links on its Dante input and output ports are
                // gathered, but only from a port flagged IsAutoLink. Each link on such a port must
                // be a ProjectLink, or the cast throws. The links are copied into a separate list
                // first, because removing a link while enumerating the port's Links would change
                // that collection during the loop.
                List<ProjectLink> autoLinks = new List<ProjectLink>();

                if(obj is IDanteDevice)
                {
                    IDanteDevice o = obj as IDanteDevice;

                    ProjectPort inPort = o.GetDanteInputPort();
                    ProjectPort outPort = o.GetDanteOutputPort();
                    if ((inPort != null) && (inPort.IsAutoLink))
                    {
                        foreach (IGoLink link in inPort.Links)
                        {
                            var projLink = (ProjectLink)link;
                            autoLinks.Add(projLink);
                        }
                    }
                    if ((outPort != null) && (outPort.IsAutoLink))
                    {
                        foreach (IGoLink link in outPort.Links)
                        {
                            var projLink = (ProjectLink)link;
                            autoLinks.Add(projLink);
                        }
                    }
                }

                // Delete dante auto follow link(s) respectively.
                // When the link(s) are in the group, if the group is deleted, RaiseChanged is executed.
                SkipsUndoManager = true;
                // These auto links are removed with undo recording switched off, so their removal
                // is not part of the undo history of the device removal.
                foreach(var link in autoLinks)
                {
                    link.Remove();
                }
                SkipsUndoManager = false;
            }

            // Device
            if(obj is DeviceNode)
            {
                DeviceNode node = obj as DeviceNode;
                // The device status is refreshed first. Then each of its DCP objects is refreshed
                // and removed through base.Remove before the device itself, which bypasses this
                // override's Dante and device branches for the DCP objects.
                node.UpdateStatus();
                foreach (DCP dcpNode in node.GetDCPList())
                {
                    // Delete file transfer information for preventing device data destroy
                    dcpNode.UpdateStatus();

                    // Remove
                    base.Remove(dcpNode);
                }
            }

            // The requested object is removed through the base in every case, including after the
            // Dante and device branches above.
            return base.Remove(obj);
        }
        /// <summary>
        /// Raised designer object changed event.
        /// </summary>
        /// <param name="hint"></param>
        /// <param name="subhint"></param>
        /// <param name="obj"></param>
        /// <param name="oldI"></param>
        /// <param name="oldVal"></param>
        /// <param name="oldRect"></param>
        /// <param name="newI"></param>
        /// <param name="newVal"></param>
        /// <param name="newRect"></param>
        public override void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            // clearLinks decides whether the collected link sets are emptied at the end. Otherwise
            // they build up over calls until hint 105, 110 or 108 sends them, or hint 106 discards
            // them. The branches below form one else-if chain, so at most one of them collects
            // anything per call.
            bool clearLinks = false;

            #region - Get events
            // 1. Add external speaker in the group
            if ((hint == 902) && (obj is DesignerGroup))
            {
                // For hint 902 with a group object, each ProjectLink that GetTypeMatchObjects
                // finds in the group is queued once for a connect notification.
                DesignerGroup grp = obj as DesignerGroup;
                if (null != grp)
                {
                    foreach (ProjectLink link in grp.GetTypeMatchObjects(grp, typeof(ProjectLink)))
                    {
                        if (false == m_addLinks.Contains(link)) { m_addLinks.Add(link); }
                    }
                }
            }
            // 2. Connect external speaker, to device <-> device connection
            else if ((hint == 901) && (subhint == 1051) && (newVal is DesignerGroup))
            {
                // For hint 901 the group comes in the value arguments rather than obj: in newVal
                // for subhint 1051 here, and in oldVal for subhint 1052 below.
                DesignerGroup grp = newVal as DesignerGroup;
                if (null != grp)
                {
                    foreach (ProjectLink link in grp.GetTypeMatchObjects(grp, typeof(ProjectLink)))
                    {
                        if (false == m_addLinks.Contains(link)) { m_addLinks.Add(link); }
                    }
                }
            }
            // 3. Delete external speaker in the group
            else if ((hint == 903) && (obj is DesignerGroup))
            {
                DesignerGroup grp = obj as DesignerGroup;
                if (null != grp)
                {
                    foreach (ProjectLink link in grp.GetTypeMatchObjects(grp, typeof(ProjectLink)))
                    {
                        // The ports are copied into a [from, to] pair at this moment, because
                        // GetLinkDisconnectedInfo later needs both entries even if the link's own
                        // ports have changed by then. Unlike case 6, this branch adds without a
                        // ContainsKey check.
                        var ports = new List<ProjectPort>();
                        ports.Add(link.FromPort as ProjectPort);
                        ports.Add(link.ToPort as ProjectPort);
                        m_delLinks.Add(link, ports);
                    }
                }
            }
            // 4. Unconnect external speaker
            else if ((hint == 901) && (subhint == 1052) && (oldVal is DesignerGroup))
            {
                DesignerGroup grp = oldVal as DesignerGroup;
                if (null != grp)
                {
                    foreach (ProjectLink link in grp.GetTypeMatchObjects(grp, typeof(ProjectLink)))
                    {
                        var ports = new List<ProjectPort>();
                        ports.Add(link.FromPort as ProjectPort);
                        ports.Add(link.ToPort as ProjectPort);
                        m_delLinks.Add(link, ports);
                    }
                }
            }
            // 5. Add external speaker connecting link
            else if ((hint == 901) && (subhint == 1709))
            {
                // Subhints 1709 and 1710 carry the link itself in newVal. A newVal that is not a
                // ProjectLink is ignored.
                ProjectLink link = newVal as ProjectLink;
                if ((null != link) && (false == m_addLinks.Contains(link)))
                {
                    m_addLinks.Add(link);
                }
            }
            // 6. Delete external speaker connecting link
            else if ((hint == 901) && (subhint == 1710))
            {
                // Adds the link to the disconnect set only once per link, with a snapshot of its
                // two ports taken now.
                ProjectLink link = newVal as ProjectLink;
                if ((null != link) && (false == m_delLinks.ContainsKey(link)))
                {
                    var ports = new List<ProjectPort>();
                    ports.Add(link.FromPort as ProjectPort);
                    ports.Add(link.ToPort as ProjectPort);
                    m_delLinks.Add(link, ports);
                }
            }
            #endregion

            // The event is forwarded to the base whatever was collected. The post-handling below
            // runs afterwards, so the cleanups see the document state the base left.
            base.RaiseChanged(hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect);

            #region  - Post handling
            if (hint == 105)
            {
                // Only on hint 105, leftover rebirth-device data is cleaned up and DCP edit
                // timings beyond the current undo history are dropped, before the shared handling
                // below.
                CleanupRebirthDeviceSheetObject();
                CleanupDeviceDcpEditedTimings();
            }
            // Hints 105, 110 and 108 prune auto links and then send pending link changes. The view
            // is told to refresh links before the notification goes out, and only when at least
            // one add or delete is pending.
            if ((hint == 105) ||
                (hint == 110) ||
                (hint == 108))
            {
                // Cleanup auto-links
                CleanupAutoLinks();

                // The following information is sent for the message
                // The group extracted the "user-defined group", group including "Device" and "External speaker", that contain / not contain links,
                //                       extracted the links that were added / deleted respectively and input into the parameter.
                if ((0 < m_addLinks.Count) || (0 < m_delLinks.Count))
                {
                    // Refresh links on the view
                    if (null != ViewManager) { ViewManager.OnLinkChanged(SheetUniqueID); }

                    // Notify
                    NotifyLinkChanged(m_addLinks, m_delLinks);
                    // The sets are cleared only after they have been handed to NotifyLinkChanged,
                    // since that call reads the same collections.
                    clearLinks = true;
                }
            }
            if (hint == 106)
            {
                // Hint 106 throws away the collected link changes without sending any
                // notification.
                clearLinks = true;
            }
            #endregion

            #region - Clear collected links
            if (clearLinks)
            {
                m_addLinks.Clear();
                m_delLinks.Clear();
            }

            // This runs after every RaiseChanged, whatever the hint. Online timings recorded above
            // the current UndoEditIndex are dropped, and a new dictionary replaces the field.
            // Example: with UndoEditIndex at 6, a device registered at 7 is removed and one
            // registered at 3 is kept.
            Dictionary<string, int> afterList = new Dictionary<string, int>();
            foreach (var pair in m_deviceOnlinedTimings)
            {
                if (UndoManager.UndoEditIndex >= pair.Value) { afterList.Add(pair.Key, pair.Value); }
            }
            m_deviceOnlinedTimings = afterList;
            #endregion
        }
        /// <summary>
        /// Rebirth device sheet objectg cleanup
        /// </summary>
        /// <returns></returns>
        private bool CleanupRebirthDeviceSheetObject()
        {
            // Always returns true. Nothing happens when ViewManager is not a ProjectViewManager.
            bool ret = true;
            var viewManager = ViewManager as ProjectViewManager;
            if (viewManager != null)
            {
                List<string> deleteList = new List<string>();
                // A rebirth device ID is marked for cleanup only when three things hold: it is not
                // among the UniqueID values collected at load, no OBJECT_ADD record in the undo
                // history names it as dev_uniq_id, and no DeviceNode with that DeviceUID is on the
                // sheet.
                List<string> rebirthDeviceList = viewManager.GetRebirthDevices();
                foreach (var uid in rebirthDeviceList)
                {
                    if (false == m_loadedDeviceUIDList.Contains(uid))
                    {
                        // Check editor's undo history
                        bool contain = findDeviceForUndoHistory(uid);
                        // Check sheet object
                        if ((false == contain) && (null != GetDeviceNode(uid)))
                        {
                            contain = true;
                        }
                        // deleteList is checked before adding, so duplicate IDs returned by the
                        // view manager appear only once in the cleanup request.
                        if ((false == contain) && (false == deleteList.Contains(uid)))
                        {
                            deleteList.Add(uid);
                        }
                    }
                }
                if (0 < deleteList.Count)
                {
                    viewManager.CleanupRebirthDeviceSheetObject(deleteList);
                }
            }

            return ret;
        }
        /// <summary>
        /// Cleanup auto links
        /// Delete auto-link by ports are not exist.
        /// </summary>
        /// <returns>true: Result success/false: Result failure</returns>
        public bool CleanupAutoLinks()
        {
            // Undo recording is off for the whole pass, so neither the route updates nor the
            // removals become undoable edits. Always returns true.
            SkipsUndoManager = true;

            List<ProjectLink> deleteLinks = new List<ProjectLink>();
            foreach (var link in m_autoLinks)
            {
                // The checks run in order so each later dereference is valid. Both ends must be a
                // ProjectPort, each port's Node must be a GoObject, and both nodes must still be
                // in this document. Links that pass all three only get their route updated.
                if ((null == link.FromPort as ProjectPort) ||
                    (null == link.ToPort as ProjectPort))
                {
                    deleteLinks.Add(link);
                    continue;
                }

                GoObject fromNode = (link.FromPort as ProjectPort).Node as GoObject;
                GoObject toNode = (link.ToPort as ProjectPort).Node as GoObject;
                if ((null == fromNode) || (null == toNode))
                {
                    deleteLinks.Add(link);
                    continue;
                }

                if ((false == Contains(fromNode)) ||
                    (false == Contains(toNode)))
                {
                    deleteLinks.Add(link);
                    continue;
                }

                link.UpdateRoute();
            }

            // Removal happens after the scan, because removing from m_autoLinks inside the foreach
            // would invalidate its enumerator. Each link is taken out of the list and out of the
            // diagram.
            foreach (var link in deleteLinks)
            {
                m_autoLinks.Remove(link);
                link.Remove();
            }

            SkipsUndoManager = false;

            return true;
        }
        /// <summary>
        /// Cleanup dcp edited timings
        /// Removes edit timings that are no longer within the undo history.
        /// </summary>
        /// <returns></returns>
        private bool CleanupDeviceDcpEditedTimings()
        {
            // An edit index stays only while it is below UndoManager.AllEdits.Count. Example: with
            // 5 edits in history, timings 5 and 8 are removed and 4 is kept. A device whose list
            // becomes empty is removed completely. Removals are gathered first so neither
            // collection is changed while it is being enumerated.
            List<string> removeUidList = new List<string>();
            foreach (var pair in m_deviceDcpEditedTimings)
            {
                List<int> removDcpEditedTimingList = new List<int>();
                foreach (var editTiming in pair.Value)
                {
                    if (UndoManager.AllEdits.Count <= editTiming) { removDcpEditedTimingList.Add(editTiming); }
                }
                foreach (var timing in removDcpEditedTimingList)
                {
                    pair.Value.Remove(timing);
                }
                if (0 >= pair.Value.Count) { removeUidList.Add(pair.Key); }
            }
            foreach (var removeUid in removeUidList)
            {
                m_deviceDcpEditedTimings.Remove(removeUid);
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Get device nodes
        /// </summary>
        /// <param name="devUID">device uid</param>
        /// <returns>Device node（true：Found node；false：Not found)</returns>
        public DeviceNode GetDeviceNode(string devUID)
        {
            // An empty ID returns null before any search.
            if (devUID == "") { return null; }

            DeviceNode accessNode = null;
            // Candidates are top-level DeviceNode objects plus the DeviceNode objects that
            // GetTypeMatchObjects returns for each top-level DeviceGroup. Other top-level objects
            // are not searched. The first candidate whose DeviceUID matches is returned, and null
            // if none matches.
            GoCollection candidateGoObjects = new GoCollection();
            foreach (GoObject obj in this)
            {
                if (obj is DeviceGroup)
                {
                    DeviceGroup group = obj as DeviceGroup;
                    candidateGoObjects.AddRange(group.GetTypeMatchObjects(group, typeof(DeviceNode)));
                }
                else if (obj is DeviceNode)
                {
                    candidateGoObjects.Add(obj);
                }
            }
            foreach (DeviceNode node in candidateGoObjects)
            {
                if ((node != null) && (node.DeviceUID == devUID))
                {
                    accessNode = node;
                    break;
                }
            }

            return accessNode;
        }
        /// <summary>
        /// Get dante supported device object list.
        /// </summary>
        /// <returns>Dante supported device object list。<br></br>
        /// Device objects are devicenode、DanteDeviceNode object.</returns>
        public Dictionary<string, GoObject> GetDanteSupportedDeviceObjectList()
        {
            // The result is keyed by DeviceUID, and the first object seen for an ID wins, so
            // within a group a DeviceNode takes precedence over a DanteDeviceNode with the same
            // ID. A DeviceNode counts only when IsSupportedForDante is true, while a
            // DanteDeviceNode is always included. The search covers the same scope as
            // GetDeviceNode.
            Dictionary<string, GoObject> accessNodes = new Dictionary<string, GoObject>();
            foreach (GoObject obj in this)
            {
                if (obj is DeviceGroup)
                {
                    DeviceGroup group = obj as DeviceGroup;
                    foreach (GoObject d in group.GetTypeMatchObjects(group, typeof(DeviceNode)))
                    {
                        DeviceNode node = d as DeviceNode;
                        if((null != node) && (true == node.IsSupportedForDante))
                        {
                            if (!accessNodes.ContainsKey(node.DeviceUID))
                            {
                                accessNodes.Add(node.DeviceUID, node);
                            }
                        }
                    }
                    foreach (GoObject d in group.GetTypeMatchObjects(group, typeof(DanteDeviceNode)))
                    {
                        DanteDeviceNode node = d as DanteDeviceNode;
                        if (null != node)
                        {
                            if (!accessNodes.ContainsKey(node.DeviceUID))
                            {
                                accessNodes.Add(node.DeviceUID, node);
                            }
                        }
                    }
                }
                else if (obj is DeviceNode)
                {
                    DeviceNode node = obj as DeviceNode;
                    if((null != node) && (node.IsSupportedForDante))
                    {
                        if (!accessNodes.ContainsKey(node.DeviceUID))
                        {
                            accessNodes.Add(node.DeviceUID, node);
                        }
                    }
                }
                else if (obj is DanteDeviceNode)
                {
                    DanteDeviceNode node = obj as DanteDeviceNode;
                    if (null != node)
                    {
                        if (!accessNodes.ContainsKey(node.DeviceUID))
                        {
                            accessNodes.Add(node.DeviceUID, node);
                        }
                    }
                }
            }

            return accessNodes;
        }
        /// <summary>
        /// Regist device online
        /// </summary>
        /// <param name="uid">Unique id</param>
        /// <returns>true：Success/false：failed</returns>
	    public bool RegistDeviceOnline(string uid)
		{
			bool ret = true;
			// A null uid makes the dictionary throw, and that exception is reported as false.
			try
			{
                // Registering the same ID again overwrites its index with the current one, so only
                // the latest online point is kept for each device.
                if (false == m_deviceOnlinedTimings.ContainsKey(uid))
                {
                    m_deviceOnlinedTimings.Add(uid, UndoManager.UndoEditIndex);
                }
                else
                {
                    m_deviceOnlinedTimings[uid] = UndoManager.UndoEditIndex;
                }
			}
			catch (Exception)
			{
				ret = false;
			}
			return ret;
		}
        /// <summary>
        /// Unregist device online
        /// </summary>
        /// <param name="uid">Unique id</param>
        /// <returns>true：Success/false：failed</returns>
        public bool UnregistDeviceOnline(string uid)
        {
            bool ret = true;
            try
            {
                // Removing an ID that was never registered is not an error and still returns true.
                if (true == m_deviceOnlinedTimings.ContainsKey(uid))
                {
                    m_deviceOnlinedTimings.Remove(uid);
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Regist device DCP edit
        /// </summary>
        /// <param name="uid">Unique id</param>
        /// <returns>true：Success/false：failed</returns>
        public bool RegistDeviceDCPEdit(string uid)
        {
            bool ret = true;
            try
            {
                // Each device keeps a list of distinct indexes, and the current UndoEditIndex is
                // appended only if it is not already present. Example: calls made at indexes 2, 2
                // and 5 leave the list [2, 5].
                if (false == m_deviceDcpEditedTimings.ContainsKey(uid))
                {
                    m_deviceDcpEditedTimings.Add(uid, new List<int>() { UndoManager.UndoEditIndex });
                }
                else
                {
                    List<int> timings = m_deviceDcpEditedTimings[uid];
                    if (false == timings.Contains(UndoManager.UndoEditIndex)) { timings.Add(UndoManager.UndoEditIndex); }
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// Notify link change
        /// </summary>
        /// <param name="addLinks">add link collection</param>
        /// <param name="delLinks">delete link collection</param>
        /// <returns>true：Success/false：failed</returns>
        public bool NotifyLinkChanged(List<ProjectLink> addLinks, Dictionary<ProjectLink, List<ProjectPort>> delLinks)
        {
            // Disconnect entries are built first and connect entries after them, in one list. A
            // link that does not join a device interface to an external speaker interface produces
            // an empty dictionary and is left out.
            List<Dictionary<string, object>> evals = new List<Dictionary<string, object>>();
            // Connections removed (Disonnected)
            foreach (var pair in delLinks)
            {
                Dictionary<string, object> val = GetLinkDisconnectedInfo(pair.Key, pair.Value);
                if (0 != val.Count) { evals.Add(val); }
            }
            // Connections added (Connected)
            foreach (var link in addLinks)
            {
                Dictionary<string, object> val = GetLinkConnectedInfo(link);
                if (0 != val.Count) { evals.Add(val); }
            }

            // Nothing is sent when no entry survived or when the document is a dummy. Otherwise a
            // single notify call carries every entry with an empty key dictionary. The method
            // returns true in every case.
            if ((0 < evals.Count) && !IsDummyDocument)
            {
                // Notify changed
                ConnectorInterface.notify("designer_notify_link_change", new Dictionary<string, object>(), evals);
            }

            return true;
        }
        /// <summary>
        /// Get link connected info
        /// </summary>
        /// <param name="link">Target link</param>
        /// <returns>Connected info</returns>
        public Dictionary<string, object> GetLinkConnectedInfo(ProjectLink link)
        {
            // Every rejection below returns this empty dictionary, which NotifyLinkChanged treats
            // as nothing to send.
            Dictionary<string, object> eval = new Dictionary<string, object>();

            if (null == link) { return eval; }
            Port fromPort = link.FromPort as Port;
            Port toPort = link.ToPort as Port;
            if ((null == fromPort) || (null == toPort)) { return eval; }

            // The sides are resolved by the type of each port's parent, so a link works in either
            // direction. Example: from a speaker port to a device port gives devicePort = toPort
            // and extPort = fromPort. If the from side is a DeviceInterface but the to side is not
            // an ExternalSpeakerInterface, both resolve to fromPort and the link is rejected.
            Port devicePort = ((fromPort.Parent as GoObject) is DeviceInterface) ? fromPort : toPort;
            Port extPort = ((toPort.Parent as GoObject) is ExternalSpeakerInterface) ? toPort : fromPort;
            if (devicePort == extPort) { return eval; }
            // Next, the speaker port's node must be an ExternalSpeakerInterface inside an
            // ExternalSpeakerNode, and the device port's node must be a DeviceInterface inside a
            // DeviceNode. Any other chain returns empty.
            var recvIf = extPort.Node as ExternalSpeakerInterface;
            if (null == recvIf) { return eval; }
            var recvDev = recvIf.Parent as ExternalSpeakerNode;
            if (null == recvDev) { return eval; }
            var sendIf = devicePort.Node as DeviceInterface;
            if (null == sendIf) { return eval; }
            var sendDev = sendIf.Parent as DeviceNode;
            if (null == sendDev) { return eval; }

            // The payload is one speaker entry whose port list holds a single dictionary
            // describing both the device port and the speaker port. Its key names form the
            // notification payload and are kept exactly as written.
            List<Dictionary<string, object>> sendIfList = new List<Dictionary<string, object>>();
            Dictionary<string, object> sendDevVal = new Dictionary<string, object>();
            sendDevVal.Add("dev_uniq_id",sendDev.DeviceUID);
            sendDevVal.Add("dev_unit_id", sendDev.UnitID);
            sendDevVal.Add("dev_model", sendDev.ModelName);
            sendDevVal.Add("dev_label", sendDev.DeviceLabel);
            sendDevVal.Add("port_no", devicePort.No);
            sendDevVal.Add("port_name", devicePort.ToolTipName);
            sendDevVal.Add("port_label", devicePort.Label.Text);
            sendDevVal.Add("connect_port_inedx", extPort.No);
            sendDevVal.Add("connect_port_name", extPort.ToolTipName);
            sendDevVal.Add("connect_port_label", extPort.Label.Text);
            sendIfList.Add(sendDevVal);

            eval.Add("extdev_uniq_id", recvDev.DeviceUID);
            eval.Add("extdev_model", recvDev.ModelName);
            eval.Add("extdev_label", recvDev.Label.Text);
            eval.Add("extdev_speaker_way", recvDev.Way);
            eval.Add("extdev_speaker_ports", sendIfList);

            return eval;
        }
        /// <summary>
        /// Get link disconnected info
        /// </summary>
        /// <param name="link">Target link</param>
        /// <param name="ports">ports</param>
        /// <returns>Disconnected info</returns>
        public Dictionary<string, object> GetLinkDisconnectedInfo(ProjectLink link, List<ProjectPort> ports)
        { 
            // Works from the stored [from, to] snapshot instead of the link's current FromPort and
            // ToPort. The link itself is only checked for null.
            Dictionary<string, object> eval = new Dictionary<string, object>();

            if (null == link) { return eval; }

            // With fewer than two snapshot entries, for example a list of just [from], the method
            // returns empty before indexing.
            if (1 >= ports.Count) { return eval; }
            ProjectPort fromPort = ports[0];
            ProjectPort toPort = ports[1];

            if ((null == fromPort) || (null == toPort)) { return eval; }

            // Uses the same parent-type resolution and the same node-chain checks as
            // GetLinkConnectedInfo.
            ProjectPort devicePort = ((fromPort.Parent as GoObject) is DeviceInterface) ? fromPort : toPort;
            ProjectPort extPort = ((toPort.Parent as GoObject) is ExternalSpeakerInterface) ? toPort : fromPort;
            if (devicePort == extPort) { return eval; }
            var recvIf = extPort.Node as ExternalSpeakerInterface;
            if (null == recvIf) { return eval; }
            var recvDev = recvIf.Parent as ExternalSpeakerNode;
            if (null == recvDev) { return eval; }
            var sendIf = devicePort.Node as DeviceInterface;
            if (null == sendIf) { return eval; }
            var sendDev = sendIf.Parent as DeviceNode;
            if (null == sendDev) { return eval; }

            List<Dictionary<string, object>> sendIfList = new List<Dictionary<string, object>>();
            Dictionary<string, object> sendDevVal = new Dictionary<string, object>();
            // The disconnect payload describes only the speaker-side port: its number and its
            // label text, with no device fields. In the connect payload, connect_port_name comes
            // from ToolTipName instead.
            sendDevVal.Add("connect_port_inedx", extPort.No);
            sendDevVal.Add("connect_port_name", extPort.Label.Text);
            sendIfList.Add(sendDevVal);

            eval.Add("extdev_uniq_id", recvDev.DeviceUID);
            eval.Add("extdev_model", recvDev.ModelName);
            eval.Add("extdev_label", recvDev.Label.Text);
            eval.Add("extdev_speaker_way", recvDev.Way);
            eval.Add("extdev_speaker_ports", sendIfList);

            return eval;
        }
        /// <summary>
        /// Get avoidable area
        /// </summary>
        /// <param name="obj">Target object</param>
        /// <returns></returns>
        public override RectangleF GetAvoidableRectangle(GoObject obj)
        {
            // Only a LabelText whose parent is a DeviceNode, ExternalSpeakerNode or
            // DanteDeviceNode gets special handling, and only when that parent is also a
            // DesignerGroup. Every other case uses the base rectangle.
            RectangleF rt = RectangleF.Empty;

            if (obj is LabelText)
            {
                if ( (obj.Parent is DeviceNode) ||
                     (obj.Parent is ExternalSpeakerNode) ||
                     (obj.Parent is DanteDeviceNode) )
                {
                    DesignerGroup grp = obj.Parent as DesignerGroup;
                    if (null != grp)
                    {
                        // Get group bounds
                        rt = grp.Bounds;
                        // The group bounds grow by the grid width on every side, because Inflate
                        // receives the width for both x and y. They are then united with the
                        // label's bounds. Example: a group at (100,100) sized 80×60 with a grid
                        // width of 10 becomes (90,90) sized 100×80, widened further if the label
                        // extends past it.
                        rt = RectangleF.Inflate(rt, DNVAL.SHEET_GRID_SIZE.Width, DNVAL.SHEET_GRID_SIZE.Width);
                        rt = RectangleF.Union(rt, obj.Bounds);
                    }
                    else
                    {
                        rt = base.GetAvoidableRectangle(obj);
                    }
                }
                else
                {
                    rt = base.GetAvoidableRectangle(obj);
                }
            }
            else
            {
                rt = base.GetAvoidableRectangle(obj);
            }

            return rt;
        }
        /// <summary>
        /// Is device online in system
        /// </summary>
        /// <returns></returns>
        private bool isSystemOnline()
        {
            bool online = false;

            // Asks the connector for its device list and returns true at the first entry that has
            // both keys, a non-empty sheet_uniq_id and a dev_status of "online". The sheet ID is
            // not compared with this document's own.
            List<Dictionary<string, object>> innerValsInfo = new List<Dictionary<string, object>>();
            ConnectorInterface.get("sc_cmd:dev", new Dictionary<string, object>(), ref innerValsInfo);
            foreach (var info in innerValsInfo)
            {
                if ((true == info.ContainsKey("sheet_uniq_id")) &&
                      (true == info.ContainsKey("dev_status")))
                {
                    // Entries with an empty sheet ID never make the result true, whatever their
                    // status.
                    if (String.Empty != info["sheet_uniq_id"].ToString())
                    {
                        // onlined
                        if (info["dev_status"].ToString() == "online")
                        {
                            online = true;
                            break;
                        }
                    }
                }
            }

            return online;
        }
        /// <summary>
        /// Find device for UndoManager history
        /// </summary>
        /// <param name="devUID">device uid</param>
        /// <returns>true：Action device contain / false：Action device not contain</returns>
        private bool findDeviceForUndoHistory(string devUID)
        {
            if (devUID == "") { return false; }

            // Walks every compound edit in UndoManager.AllEdits and every change inside each one,
            // so the whole stored history is searched, not just the edits before the current
            // index.
            bool isContain = false;
            // Top board
            foreach (GoUndoManagerCompoundEdit topBoard in UndoManager.AllEdits)
            {
                // Upper board
                foreach (GoChangedEventArgs e in topBoard.AllEdits)
                {
                    // Only OBJECT_ADD changes (10504) are examined. Their NewValue must be a
                    // dictionary holding a value list under UNDO_DATA_VALS, and an entry matches
                    // when its dev_uniq_id text equals devUID.
                    if (e.Hint == (int)Hint.OBJECT_ADD)
                    {
                        var outerVal = e.NewValue as Dictionary<string, object>;
                        if (null != outerVal)
                        {
                            var valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
                            if (null != valList)
                            {
                                // Lower board
                                for (int i = 0; i < valList.Count; i++)
                                {
                                    var innerVal = valList[i];
                                    if ((null != innerVal) &&
                                        (innerVal.ContainsKey("dev_uniq_id")))
                                    {
                                        if (innerVal["dev_uniq_id"].ToString() == devUID)
                                        {
                                            isContain = true;
                                            break;
                                        }
                                    }
                                }
                                // These checks carry the inner break out through both enclosing
                                // loops, so the search stops at the first match.
                                if (isContain) { break; }
                            }
                        }
                    }
                }
                if (isContain) { break; }
            }
            return isContain;
        }
        #region - UndoRedo
        /// <summary>
        /// Change value via undo/redo
        /// </summary>
        /// <param name="e">EventArgs</param>
        /// <param name="undo">Undo/false：Redo</param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Routes the undo or redo of the custom hints to their handlers, and every other hint
            // goes to the base. Object add, object delete, label, unit ID and DCP config use
            // sequencer requests with this document as the observer. Class, external device and
            // user-defined group go straight to ConnectorInterface.set.
            switch (e.Hint)
            {
                // Process add device
                case (int)Hint.OBJECT_ADD:
                    ChangeValueObjectAdd(e, undo);
                    break;

                // Process delete device
                case (int)Hint.OBJECT_DELETE:
                    ChangeValueObjectDelete(e, undo);
                    break;

                // Process object class set
                case (int)Hint.OBJECT_CLASS_SET:
                    ChangeValueObjectClassSet(e, undo);
                    break;

                // Process label set
                case (int)Hint.DEVICE_LABEL_SET:
                    ChangeValueDeviceLabelSet(e, undo);
                    break;

                // Process unitid set
                case (int)Hint.DEVICE_UNITID_SET:
                    ChangeValueDeviceUnitIdSet(e, undo);
                    break;

                // Process dcp config set
                case (int)Hint.DEVICE_DCP_CONFIG_SET:
                    ChangeValueDeviceDCPConfigSet(e, undo);
                    break;

                // Process external device set
                case (int)Hint.EXTERNAL_DEVICE_SET:
                    ChangeValueExternalDeviceSet(e, undo);
                    break;

                // Process user defined group set
                case (int)Hint.USER_DEFINED_GROUP_SET:
                    ChangeValueUserDefinedGroupSet(e, undo);
                    break;

                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }
        /// <summary>
        /// Change value object add
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueObjectAdd(GoChangedEventArgs e, bool undo)
        {
            // Add records are read from NewValue in both directions, and the direction is
            // expressed by choosing the opposite command. Undoing an add requests
            // seqcmd_objects_del, and redoing it requests seqcmd_objects_add.
            Dictionary<string, object> outerVal = e.NewValue as Dictionary<string, object>;
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            // The undoredo flag is written into the stored info dictionary itself, so the same
            // undo record carries the latest direction each time it is replayed.
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            if (undo)
            {
                // Each request gets a fresh GUID and names this document as the observer. The
                // reply comes back through SequenceNotify, which hands it to
                // ProjectViewManager.ReplyDelObject or ReplyAddObject.
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del",
                                                                                    infoVal, valList, this);
            }
            else
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add",
                                                                                    infoVal, valList, this);
            }
        }
        /// <summary>
        /// Change value object delete
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueObjectDelete(GoChangedEventArgs e, bool undo)
        {
            // The mirror of ChangeValueObjectAdd: undoing a delete re-adds the recorded objects,
            // and redoing it deletes them again, both from NewValue.
            Dictionary<string, object> outerVal = e.NewValue as Dictionary<string, object>;
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            if (undo)
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add",
                                                                                    infoVal, valList, this);
            }
            else
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del",
                                                                                    infoVal, valList, this);
            }
        }
        /// <summary>
        /// Change value object class set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueObjectClassSet(GoChangedEventArgs e, bool undo)
        {
            // Set-type records keep a before and an after state. Undo replays OldValue and redo
            // replays NewValue, so the same command name serves both directions.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }

            // Pushed directly through the connector, so no SequenceNotify reply is handled for
            // class changes.
            ConnectorInterface.set("sc_cmd:object_class", infoVal, valList);
        }
        /// <summary>
        /// Change value device label set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueDeviceLabelSet(GoChangedEventArgs e, bool undo)
        {
            // Selects the label record for the direction and sends it as
            // seqcmd_devices_set_for_label. The reply is routed to ReplySetDeviceLabel.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_devices_set_for_label",
                                                                                    infoVal, valList, this);
        }
        /// <summary>
        /// Change value device unit id set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueDeviceUnitIdSet(GoChangedEventArgs e, bool undo)
        {
            // Same record handling as the label case, sent as seqcmd_devices_set_for_unitid and
            // answered through ReplySetDeviceUnitID.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_devices_set_for_unitid",
                                                                                    infoVal, valList, this);
        }
        /// <summary>
        /// Change value device DCP config set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueDeviceDCPConfigSet(GoChangedEventArgs e, bool undo)
        {
            // Sent as seqcmd_devices_set_for_dcp_config. The reply reaches
            // ReplySetDeviceDCPConfig, separately from the DCP edit timings that Redo consults.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_devices_set_for_dcp_config",
                                                                                    infoVal, valList, this);
        }
        /// <summary>
        /// Change value external device set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueExternalDeviceSet(GoChangedEventArgs e, bool undo)
        {
            // Like the class set, the chosen record goes straight to the connector with no
            // sequencer reply.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            // The undoredo flag set above travels inside infoVal, so the receiver sees which
            // direction is being replayed.
            ConnectorInterface.set("sc_cmd:external_device", infoVal, valList);
        }
        /// <summary>
        /// Change value user defined group set
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <param name="undo">true: undo/false: redo</param>
        private void ChangeValueUserDefinedGroupSet(GoChangedEventArgs e, bool undo)
        {
            // The user-defined group record for the chosen direction is sent directly as
            // sc_cmd:udgroup.
            Dictionary<string, object> outerVal = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (outerVal == null) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) { return; }
            if (!outerVal.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) { return; }
            Dictionary<string, object> infoVal = outerVal[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            List<Dictionary<string, object>> valList = outerVal[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (infoVal == null) { return; }
            if (valList == null) { return; }
            if (infoVal.ContainsKey("undoredo")) { infoVal["undoredo"] = undo; }
            else { infoVal.Add("undoredo", undo); }
            ConnectorInterface.set("sc_cmd:udgroup", infoVal, valList);
        }
        #endregion
        #region - Sequence
        /// <summary>
        /// Sequence notify
        /// </summary>
        /// <param name="cmd">command id</param>
        /// <param name="resultCode">result code</param>
        /// <param name="key">key informations</param>
        /// <param name="vals">value informations</param>
        /// <param name="progress">progress percent(0-100)</param>
        /// <param name="msg">message text</param>
        /// <returns>true: succeed/false: failed</returns>
        public virtual bool SequenceNotify(string cmd, UInt32 resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, Int32 progress = 0, string msg = "")
        {
            // Null key or vals is the only case that returns false before routing.
            bool ret = true;
            if ((null == key) ||
                (null == vals))
            {
                return false;
            }
            // A non-zero resultCode is treated as nothing to apply and returns true without
            // touching the view.
            if (0 != resultCode)
            {
                return ret;
            }

            // Replies to the five sequencer commands go to the matching ProjectViewManager reply
            // method, whose result becomes the return value. Any other command, or a view manager
            // of a different type, returns true.
            var viewManager = ViewManager as ProjectViewManager;
            if (null != viewManager)
            {
                if ("seqcmd_objects_add" == cmd)
                {
                    ret = viewManager.ReplyAddObject(key, vals);
                }
                else if ("seqcmd_objects_del" == cmd)
                {
                    ret = viewManager.ReplyDelObject(key, vals);
                }
                else if ("seqcmd_devices_set_for_label" == cmd)
                {
                    ret = viewManager.ReplySetDeviceLabel(key, vals);
                }
                else if ("seqcmd_devices_set_for_unitid" == cmd)
                {
                    ret = viewManager.ReplySetDeviceUnitID(key, vals);
                }
                else if ("seqcmd_devices_set_for_dcp_config" == cmd)
                {
                    ret = viewManager.ReplySetDeviceDCPConfig(key, vals);
                }
            }

            return ret;
        }
        #endregion
    }
}
// eof
