/*
 * Copies the current selection of a drawing view to the connector side as one
 * "asc_cmd:copy_object" request. CanExecSequence picks a collector by view type. The collector
 * walks the selection, appends value dictionaries for recognised objects to m_vals, and puts
 * copyable objects into m_copyObjs, along with each device's DCPs and their first links. Cycle
 * then drives a small state machine. SeqStart serialises m_copyObjs into a scratch document,
 * renders the selection as a bitmap, sends both with m_vals, and moves to
 * SEQ_STATE_WAIT_COPY_OBJECTS. SeqWaitCopyObjects polls the replies to that request and ends the
 * sequence in SEQ_STATE_INIT on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Northwoods.Go;
using Designer.Common;
using Designer.Diagram;
using Designer.Connector;
using Designer.Database;

namespace Designer.Sequence
{
    class Sequence_ObjectsCopy : Sequence
    {
        /// <summary>
        /// Phases of the sequence. SEQ_STATE_INIT doubles as the finished state, and SEQ_STATE_NUM
        /// is only a count that NextState uses to scale progress.
        /// </summary>
        public enum SEQ_STATE
        {
            SEQ_STATE_INIT = 0,
            SEQ_STATE_START,
            SEQ_STATE_WAIT_COPY_OBJECTS,

            SEQ_STATE_NUM
        };

        public SEQ_STATE SeqState { get { return m_seqState; } }
        /// <summary>
        /// Starts at SEQ_STATE_START rather than INIT, so the first running Cycle goes straight
        /// into SeqStart. Reaching INIT later means a successful copy reply has arrived.
        /// </summary>
        private SEQ_STATE m_seqState = SEQ_STATE.SEQ_STATE_START;

        /// <summary>
        /// Objects written into the scratch document in SeqCopyObjects. It is filled only by the
        /// CanExecSequence collectors and their value builders; SeqCopyObjects reads it and never
        /// changes it.
        /// </summary>
        private GoCollection m_copyObjs = new GoCollection();
        /// <summary>
        /// Request values for "asc_cmd:copy_object", sent unchanged. A user-defined group
        /// contributes its own entry before the entries of its members.
        /// </summary>
        private List<Dictionary<string, object>> m_vals = new List<Dictionary<string, object>>();
        /// <summary>
        /// Devices found inside copied user-defined groups; their sheets are saved before the copy.
        /// </summary>
        private List<DeviceNode> m_groupDevs = new List<DeviceNode>();


        ///////////////////////////////////////////////////////////////////////////////////////////
        // client - creator
        ///////////////////////////////////////////////////////////////////////////////////////////
        public Sequence_ObjectsCopy(SequenceCommandInfo cmdInfo, Sequence seq = null, bool waitCursor = false)
            : base(cmdInfo, seq, waitCursor, 0)
        {
        }

        ~Sequence_ObjectsCopy()
        {
        }

        /// <summary>
        /// Dispatches by concrete view type. A view that is none of the three handled types leaves
        /// bRet true and collects nothing.
        /// </summary>
        protected override bool CanExecSequence()
        {
            // view exist check
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool bRet = true;
            if (view is ProjectDrawView)
            {
                bRet = this.CanExecSequenceForProjectSheet(view as ProjectDrawView);

            }
            else if (view is DeviceFixedConfigDrawView)
            {
                bRet = this.CanExecSequenceForDeviceFixedConfigSheet(view as DeviceFixedConfigDrawView);

            }
            else if (view is DeviceFreeConfigDrawView)
            {
                bRet = this.CanExecSequenceForDeviceFreeConfigSheet(view as DeviceFreeConfigDrawView);

            }

            return bRet;
        }

        /// <summary>
        /// Collects device-level objects. A failing value builder rejects the whole copy at once.
        /// An object's values are recorded before CanCopy is checked, so a recognised object that
        /// cannot be copied still contributes entries to m_vals.
        /// </summary>
        protected virtual bool CanExecSequenceForProjectSheet(ProjectDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            bool bExistCanCopyObjs = false;
            List<DeviceNode> alltargetDevs = new List<DeviceNode>();
            foreach (var obj in view.Selection)
            {
                bool bRet = true;
                if (obj is DeviceNode)
                {
                    // A device selected directly gets the default empty object_dir_path.
                    bRet = this.GetCopyValForDevice(ref m_vals, obj);
                    if (bRet)
                    {
                        DeviceNode dev = (DeviceNode)obj;
                        alltargetDevs.Add(dev);

                        //// Recording, DCP and DCPLink
                        foreach (var dcp in dev.GetDCPList())
                        {
                            // The DCPs, and the first link on each DCP's left port 0, go into the
                            // CAD data beside the device but get no value dictionary of their own.
                            m_copyObjs.Add(dcp);
                            m_copyObjs.Add(dcp.GetLeftPort(0).Links.First as GoObject);

                        }
                    }

                }
                else if (obj is ExternalSpeakerNode)
                {
                    bRet = this.GetCopyValForExternalDevice(ref m_vals, obj);

                }
                else if (obj is DanteDeviceNode)
                {
                    bRet = this.GetCopyValForDanteDevice(ref m_vals, obj);

                }
                else if (obj is DeviceGroup)
                {
                    // Besides adding entries, this recurses into nested groups, appends grouped
                    // devices to m_groupDevs and adds their DCPs and links to m_copyObjs.
                    bRet = this.GetCopyValForUserDefinedGroup(ref m_vals, obj);
                    
                }

                if (!bRet)
                {
                    return false;

                }

                // Only objects reporting CanCopy go into the CAD data, and at least one such
                // object is needed for the sequence to run.
                if (obj.CanCopy())
                {
                    m_copyObjs.Add(obj);
                    bExistCanCopyObjs = true;
                }

            }

            if (!bExistCanCopyObjs)
            {
                return false;
            }

            if (m_copyObjs.Count<GoObject>() <= 0)
            {
                return false;
            }

            // Merging m_groupDevs here saves a device inside a selected group along with the
            // directly selected devices. The save call is skipped when no device was found.
            alltargetDevs.AddRange(m_groupDevs);
            if (0 < alltargetDevs.Count)
            {
                view.SaveFreeConfigDeviceSheet(alltargetDevs);

            }

            return true;
        }

        /// <summary>
        /// Same pattern as the project sheet, for components and component groups. The builders
        /// read Key["view"] again as a DeviceDrawView and fail if it is not one.
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFixedConfigSheet(DeviceFixedConfigDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            bool bExistCanCopyObjs = false;
            foreach (var obj in view.Selection)
            {
                bool bRet = true;
                if (obj is ComponentNode)
                {
                    bRet = this.GetCopyValForComponent(ref m_vals, obj);

                }
                else if (obj is ComponentGroup)
                {
                    bRet = this.GetCopyValForComponentGroup(ref m_vals, obj);

                }

                if (!bRet)
                {
                    return false;

                }

                if (obj.CanCopy())
                {
                    m_copyObjs.Add(obj);
                    bExistCanCopyObjs = true;
                }

            }

            if (!bExistCanCopyObjs)
            {
                return false;
            }

            if (m_copyObjs.Count<GoObject>() <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for processor components and component blocks. No DCPs or group devices are
        /// gathered here, so no sheet is saved.
        /// </summary>
        protected virtual bool CanExecSequenceForDeviceFreeConfigSheet(DeviceFreeConfigDrawView view)
        {
            if (view == null)
            {
                return false;
            }

            bool bExistCanCopyObjs = false;
            foreach (var obj in view.Selection)
            {
                bool bRet = true;
                if (obj is ProcessorComponentNode)
                {
                    bRet = this.GetCopyValForProcessorComponent(ref m_vals, obj);

                }
                else if (obj is ComponentBlock)
                {
                    bRet = this.GetCopyValForComponentBlock(ref m_vals, obj);

                }

                if (!bRet)
                {
                    return false;

                }

                if (obj.CanCopy())
                {
                    m_copyObjs.Add(obj);
                    bExistCanCopyObjs = true;
                }

            }

            if (!bExistCanCopyObjs)
            {
                return false;
            }

            if (m_copyObjs.Count<GoObject>() <= 0)
            {
                return false;
            }

            return true;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        protected override void Cycle()
        {
            // エラー、又は処理中の状態か
            if (this.ExecState == EXEC_STATE.EXEC_STATE_RUN)
            {
                // A true return means either progress or still waiting, and only the pass that
                // leaves m_seqState at SEQ_STATE_INIT reports success. A false return reports
                // failure with 0 progress.
                if (this.ExecSequence())
                {
                    // シーケンスが終了しているか
                    if (m_seqState == SEQ_STATE.SEQ_STATE_INIT)
                    {
                        SendResult(SEQ_RESULT_FLAG_SUCCEEDED, Key, Vals, 100, "");

                    }

                }
                else
                {
                    // リザルトにエラーを設定
                    SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals, 0, "");

                }
            }

            // 基底クラスの処理の呼び出し
            base.Cycle();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        protected override void Timeout()
        {
            // Reports failure with 0 progress, whatever phase the sequence is in.
            SendResult(SEQ_RESULT_FLAG_FAILED, Key, Vals , 0, "");
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool ExecSequence()
        {
            bool bRet = true;

            // SEQ_STATE_INIT has no case, so running the sequence after it has finished falls to
            // default and fails.
            switch (m_seqState)
            {
                case SEQ_STATE.SEQ_STATE_START:
                    // START does all its work in one pass: serialise, render and send, then switch
                    // to waiting.
                    bRet = this.SeqStart();
                    break;
                case SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS:
                    bRet = this.SeqWaitCopyObjects();
                    break;

                default:
                    //状態が異常値
                    bRet = false;
                    break;
            }

            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqStart()
        {
            return this.SeqCopyObjects();
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqCopyObjects()
        {
            // view exist check
            if (!Key.ContainsKey("view"))
            {
                return false;
            }

            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            bool bRet = true;

            // Audio Flow code start
            bool bAudioFlowVisibleTemp = false;
            // The trace is paused only if the audio flow controller exists and is visible. The
            // same flag decides the restart below, so pause and restart stay paired.
            if (view.AudioFlowViewController != null)
            {
                bAudioFlowVisibleTemp = view.AudioFlowViewController.Visible;
            }
            if (bAudioFlowVisibleTemp == true)
            {
                view.AudioFlowViewController.PauseTraceSignalPath();
            }
            //// Audio Flow code end

            ///////////////////////////////////////////////////
            // Copy for CAD data
            ///////////////////////////////////////////////////
            // write selected items
            string base64CadDataByView;

            // The scratch document has the view document's own runtime type and no undo manager,
            // so building it records nothing for undo. The view's layers are merged in so the
            // copied objects land on matching layers.
            DesignerDocument doc = (DesignerDocument)Activator.CreateInstance(view.Document.GetType());
            doc.UndoManager = null;
            doc.MergeLayersFrom(view.Document);
            GoCollection orgCollection = new GoCollection();
            orgCollection.AddRange(m_copyObjs);
            // Sorting a separate collection by z-order keeps the stacking order in the scratch
            // document and leaves m_copyObjs in its collected order.
            view.Document.Layers.SortByZOrder(orgCollection);
            doc.CopyFromCollection(orgCollection, false, true, new SizeF(), null);


            // Audio Flow code start
            if (bAudioFlowVisibleTemp == true)
            {
                // Restarted as soon as the scratch copy exists, before serialisation and the
                // request.
                view.AudioFlowViewController.RestartTraceSignalPath();
            }
            // Audio Flow code end


            using (MemoryStream stream = new MemoryStream())
            {
                // The value stored in base64CadDataByView is the UTF-8 text of the saved document,
                // not Base64. Only the image below is Base64-encoded.
                doc.SaveForCopy(stream);
                var xmlByDrawView = Encoding.UTF8.GetString(stream.ToArray());
                base64CadDataByView = xmlByDrawView;
            }


            ///////////////////////////////////////////////////
            // Copy for Picture data
            ///////////////////////////////////////////////////
            string imgBmpByBase64;

            // バッファに画像を保存する
            using (MemoryStream stream = new MemoryStream())
            {
                // The picture is rendered from view.Selection, not from m_copyObjs. DCPs and links
                // added only for the CAD data therefore appear in it only if they were selected.
                Bitmap image = view.GetBitmapFromCollection(view.Selection);
                // BMP is written uncompressed and then Base64-encoded into a string for the
                // request parameters.
                image.Save(stream, ImageFormat.Bmp);
                imgBmpByBase64 = System.Convert.ToBase64String(stream.ToArray());
            }

            // 送信用情報
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add("sheet_uniq_id", view.UniqueID);
            dicParams.Add("object_cad_data", base64CadDataByView);
            dicParams.Add("object_image_data", imgBmpByBase64);
            // The reply is matched later by this.RequestID and the same command name.
            bRet = ConnectorInterface.request(this.RequestID, "asc_cmd:copy_object", dicParams, m_vals);

            // 一致する情報があるか
            if (bRet)
            {
                // 次のフェイズへ移行する
                bRet = NextState(SEQ_STATE.SEQ_STATE_WAIT_COPY_OBJECTS);
            }

            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool SeqWaitCopyObjects()
        {
            bool bRet = true;

            // 受信情報を取得する
            List<SequenceCommandInfo> cmdInfos = new List<SequenceCommandInfo>();
            // Replies are pulled from the receive queue. When this sequence runs as the child of
            // Sequence_ObjectsCut, that parent pushes them in.
            PopReceiveInfoList(ref cmdInfos);

            // 受信情報がない場合は何もしない
            if (cmdInfos.Count == 0)
            {
                // No reply yet: return true so Cycle keeps the sequence waiting in this state.
                return true;
            }

            // view exist check
            DesignerDrawView view = Key["view"] as DesignerDrawView;
            if (view == null)
            {
                return false;
            }

            // 受信したデータを確認する
            foreach (var cmdInfo in cmdInfos)
            {
                // 対象外のコマンド、又は処理中の応答は無視する
                if ((cmdInfo.RequestID != this.RequestID) ||
                    (cmdInfo.Cmd != "asc_cmd:copy_object") ||
                    (cmdInfo.Result == 1u))
                {
                    continue;

                }

                // 失敗の場合
                if (cmdInfo.Result == 0x80000000u)
                {
                    // Only 0x80000000 counts as failure, and any other final Result is treated as
                    // success. Once bRet is false, later replies in the same batch skip the menu
                    // update and the state change.
                    bRet = false;

                }

                // メニューを更新する
                if (bRet)
                {
                    view.NotifyUpdateMenu();
                }

                // 次のフェイズへ移行する
                if (bRet)
                {
                    // Moving to SEQ_STATE_INIT is what makes Cycle send the success result in this
                    // same pass.
                    bRet = NextState(SEQ_STATE.SEQ_STATE_INIT);
                }
            }

            return bRet;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // client
        ///////////////////////////////////////////////////////////////////////////////////////////
        private bool NextState(SEQ_STATE seqState)
        {
            bool bRet = true;

            m_seqState = seqState;
            NextStep();

            if (seqState != SEQ_STATE.SEQ_STATE_INIT)
            {
                // The integer arithmetic runs left to right. With SEQ_STATE_NUM = 3, entering
                // SEQ_STATE_WAIT_COPY_OBJECTS (2) gives 100 / 3 = 33, then 33 * 2 = 66. The final
                // INIT state sends no progress here because Cycle reports 100 itself.
                float progress = 100 / (int)SEQ_STATE.SEQ_STATE_NUM * (int)seqState;
                SendResult(SEQ_RESULT_FLAG_EXCUTEING, Key, Vals, (int)progress, "");
            }

            return bRet;
        }

        /// <summary>
        /// Adds one virtual_device entry keyed by the node's DeviceUID. The path is the
        /// slash-joined chain of enclosing group UIDs, and the method fails only when obj is not a
        /// DeviceNode.
        /// </summary>
        private bool GetCopyValForDevice(ref List<Dictionary<string, object>> vals, GoObject obj, string path = "")
        {
            DeviceNode node = obj as DeviceNode;
            if (node == null)
            {
                return false;
            }

            var valForInfo = new Dictionary<string, object>() {
                { "object_type", "virtual_device" },
                { "dev_uniq_id", node.DeviceUID },
                { "object_dir_path", path },
            };
            vals.Add(valForInfo);

            return true;
        }

        /// <summary>
        /// Same entry shape as a device, typed external_device with extdev_type Speaker.
        /// </summary>
        private bool GetCopyValForExternalDevice(ref List<Dictionary<string, object>> vals, GoObject obj, string path = "")
        {
            ExternalSpeakerNode node = obj as ExternalSpeakerNode;
            if (node == null)
            {
                return false;
            }

            var valForInfo = new Dictionary<string, object>() {
                { "object_type", "external_device" },
                { "extdev_uniq_id", node.DeviceUID },
                { "extdev_type", "Speaker" },
                { "object_dir_path", path },
            };
            vals.Add(valForInfo);

            return true;
        }

        /// <summary>
        /// Shares object_type external_device with speakers; extdev_type Dante tells the two apart.
        /// </summary>
        private bool GetCopyValForDanteDevice(ref List<Dictionary<string, object>> vals, GoObject obj, string path = "")
        {
            DanteDeviceNode node = obj as DanteDeviceNode;
            if (node == null)
            {
                return false;
            }

            var valForInfo = new Dictionary<string, object>() {
                { "object_type", "external_device" },
                { "extdev_uniq_id", node.DeviceUID },
                { "extdev_type", "Dante" },
                { "object_dir_path", path },
            };
            vals.Add(valForInfo);

            return true;
        }

        /// <summary>
        /// Adds the group's own entry, then one entry per recognised member, recursing depth-first
        /// into nested groups. Members of other types are skipped, and any failing member aborts
        /// the whole copy while leaving earlier entries in vals.
        /// </summary>
        private bool GetCopyValForUserDefinedGroup(ref List<Dictionary<string, object>> vals, GoObject obj, string path = "")
        {
            DeviceGroup group = obj as DeviceGroup;
            if (group == null)
            {
                return false;
            }

            var valForInfo = new Dictionary<string, object>() {
                { "object_type", "user_defined_group" },
                { "udgroup_uniq_id", group.GroupUID },
                { "object_dir_path", path },
            };
            vals.Add(valForInfo);

            // For example, group G1 holding group G2 holding a device gives entries G1 with an
            // empty path, G2 with path G1, and the device with path G1/G2.
            string fullPath = path == string.Empty ? group.GroupUID : path + '/' + group.GroupUID;

            var objs = group as GoGroup;
            foreach (var grpObj in objs)
            {
                if (grpObj is DeviceNode)
                {
                    if (!this.GetCopyValForDevice(ref vals, grpObj, fullPath))
                    {
                        return false;
                    }

                    DeviceNode dev = (DeviceNode)grpObj;
                    // A grouped device is recorded for the sheet save, and its DCPs and links are
                    // added to m_copyObjs as for a directly selected device. The device node
                    // itself is not added to m_copyObjs here.
                    m_groupDevs.Add(dev);
                    foreach (var dcp in dev.GetDCPList())
                    {
                        m_copyObjs.Add(dcp);
                        m_copyObjs.Add(dcp.GetLeftPort(0).Links.First as GoObject);
                    }

                }
                else if (grpObj is ExternalSpeakerNode)
                {
                    if (!this.GetCopyValForExternalDevice(ref vals, grpObj, fullPath))
                    {
                        return false;
                    }

                }
                else if (grpObj is DanteDeviceNode)
                {
                    if (!this.GetCopyValForDanteDevice(ref vals, grpObj, fullPath))
                    {
                        return false;
                    }

                }
                else if (grpObj is DeviceGroup)
                {
                    if (!this.GetCopyValForUserDefinedGroup(ref vals, grpObj, fullPath))
                    {
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Adds one entry per memory whose Uses contains "copy", each carrying the view's device
        /// UID and model plus that memory's type, address and name. A component with no such memory
        /// adds nothing and still succeeds.
        /// </summary>
        private bool GetCopyValForComponent(ref List<Dictionary<string, object>> vals, GoObject obj)
        {
            // view exist check
            DeviceDrawView view = Key["view"] as DeviceDrawView;
            if (view == null)
            {
                return false;
            }

            // obj exist check
            ComponentNode node = obj as ComponentNode;
            if (node == null)
            {
                return false;
            }

            // info exist check
            DBComponent info = node.DatabaseInfo as DBComponent;
            if (info == null)
            {
                return false;
            }

            foreach (var mem in node.Memories)
            {
                if (!mem.Uses.Contains("copy"))
                {
                    continue;
                }

                // A non-empty database alias replaces the component's own name in cpt_name.
                string name = node.ComponentName;
                if (info.Alias != string.Empty)
                {
                    name = info.Alias;
                }
                var valForInfo = new Dictionary<string, object>();
                valForInfo.Add("object_type", "component");
                valForInfo.Add("dev_uniq_id", view.DeviceUID);
                valForInfo.Add("dev_model", view.ModelName);
                valForInfo.Add("cpt_uniq_id", node.UniqueID);
                valForInfo.Add("cpt_name", name);
                valForInfo.Add("memory_type", mem.Type);
                valForInfo.Add("memory_addr", mem.Address);
                valForInfo.Add("memory_name", mem.Name);

                vals.Add(valForInfo);

            }

            return true;
        }

        /// <summary>
        /// On success this adds exactly one entry. Its memory_type is the fixed text component,
        /// memory_addr is the node's ComponentAddress, and memory_name is the type info's
        /// ComponentAddName. It fails if the database info or the type info for the node's
        /// ComponentTypeName is missing.
        /// </summary>
        private bool GetCopyValForProcessorComponent(ref List<Dictionary<string, object>> vals, GoObject obj)
        {
            // view exist check
            DeviceDrawView view = Key["view"] as DeviceDrawView;
            if (view == null)
            {
                return false;
            }

            // obj exist check
            ProcessorComponentNode node = obj as ProcessorComponentNode;
            if (node == null)
            {
                return false;
            }

            // info exist check
            DBProcessorComponent info = node.DatabaseInfo as DBProcessorComponent;
            if (info == null)
            {
                return false;
            }

            // type info exist check
            ComponentTypeInfo typeInfo = info.GetComponentTypeInfo(node.ComponentTypeName);
            if (typeInfo == null)
            {
                return false;
            }

            // The name falls back to info.Name, unlike GetCopyValForComponent, which falls back to
            // the node's ComponentName.
            string name = info.Name;
            if (info.Alias != string.Empty)
            {
                name = info.Alias;
            }
            var valForInfo = new Dictionary<string, object>();
            valForInfo.Add("object_type", "component");
            valForInfo.Add("object_db_key", info.DatabaseKey);
            valForInfo.Add("object_type_name", typeInfo.ComponentTypeName);
            valForInfo.Add("dev_uniq_id", view.DeviceUID);
            valForInfo.Add("dev_model", view.ModelName);
            valForInfo.Add("cpt_uniq_id", node.UniqueID);
            valForInfo.Add("cpt_name", name);
            valForInfo.Add("memory_type", "component");
            valForInfo.Add("memory_addr", node.ComponentAddress);
            valForInfo.Add("memory_name", typeInfo.ComponentAddName);

            vals.Add(valForInfo);

            return true;
        }

        /// <summary>
        /// Works like GetCopyValForComponent, but iterates the memories of the whole group, types
        /// entries component_group and names them with GroupName. There is no alias lookup and no
        /// database check.
        /// </summary>
        private bool GetCopyValForComponentGroup(ref List<Dictionary<string, object>> vals, GoObject obj)
        {
            // view exist check
            DeviceDrawView view = Key["view"] as DeviceDrawView;
            if (view == null)
            {
                return false;
            }

            // obj exist check
            ComponentGroup group = obj as ComponentGroup;
            if (group == null)
            {
                return false;
            }

            foreach (var mem in group.GetMemories())
            {
                if (!mem.Uses.Contains("copy"))
                {
                    continue;
                }

                var valForInfo = new Dictionary<string, object>();
                valForInfo.Add("object_type", "component_group");
                valForInfo.Add("dev_uniq_id", view.DeviceUID);
                valForInfo.Add("dev_model", view.ModelName);
                valForInfo.Add("cpt_uniq_id", group.UniqueID);
                valForInfo.Add("cpt_name", group.GroupName);
                valForInfo.Add("memory_type", mem.Type);
                valForInfo.Add("memory_addr", mem.Address);
                valForInfo.Add("memory_name", mem.Name);

                vals.Add(valForInfo);

            }

            return true;
        }

        /// <summary>
        /// Adds one entry, shaped like GetCopyValForProcessorComponent's, for each
        /// ProcessorComponentNode member of the block; other members are ignored. A member with
        /// missing database or type info fails the whole block, though entries for earlier members
        /// remain in vals.
        /// </summary>
        private bool GetCopyValForComponentBlock(ref List<Dictionary<string, object>> vals, GoObject obj)
        {
            // view exist check
            DeviceDrawView view = Key["view"] as DeviceDrawView;
            if (view == null)
            {
                return false;
            }

            // obj exist check
            ComponentBlock block = obj as ComponentBlock;
            if (block == null)
            {
                return false;
            }

            var objs = block as GoGroup;
            foreach (var grpObj in objs)
            {
                ProcessorComponentNode node = grpObj as ProcessorComponentNode;
                if (node != null)
                {
                    // info exist check
                    DBProcessorComponent info = node.DatabaseInfo as DBProcessorComponent;
                    if (info == null)
                    {
                        return false;
                    }

                    // type info exist check
                    ComponentTypeInfo typeInfo = info.GetComponentTypeInfo(node.ComponentTypeName);
                    if (typeInfo == null)
                    {
                        return false;
                    }

                    string name = info.Name;
                    if (info.Alias != string.Empty)
                    {
                        name = info.Alias;
                    }
                    var valForInfo = new Dictionary<string, object>();
                    valForInfo.Add("object_type", "component");
                    valForInfo.Add("object_db_key", info.DatabaseKey);
                    valForInfo.Add("object_type_name", typeInfo.ComponentTypeName);
                    valForInfo.Add("dev_uniq_id", view.DeviceUID);
                    valForInfo.Add("dev_model", view.ModelName);
                    valForInfo.Add("cpt_uniq_id", node.UniqueID);
                    valForInfo.Add("cpt_name", name);
                    valForInfo.Add("memory_type", "component");
                    valForInfo.Add("memory_addr", node.ComponentAddress);
                    valForInfo.Add("memory_name", typeInfo.ComponentAddName);

                    vals.Add(valForInfo);

                }
            }

            return true;
        }
        
    }
}
