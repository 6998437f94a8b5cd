/*
 * Handles the two-way traffic between this diagram view and the connector for device objects on
 * the sheet. The SetObjectInfoFor handlers take an edited value and apply it to the selected
 * external speakers, Dante devices or user-defined groups inside one view transaction. The speaker
 * and group handlers also send the new values to the connector and raise a document change holding
 * both the old and the new values for undo and redo. Reply and Notify route incoming connector
 * messages by command string to handlers that find a DeviceNode by unique id and update it, in
 * some cases with undo recording switched off. RequestAddRestoreDevices lays out devices that are
 * not yet on the sheet and passes them to the sequencer. Every handler that calls StartTransaction
 * ends it with FinishTransaction or AbortTransaction, so none leaves a transaction open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Northwoods.Go;
using Designer.Diagram;
using Designer.Common;
using Designer.Connector;
using Designer.Database;

using System.Drawing;
using System.ComponentModel;


namespace Designer.Diagram
{
    partial class ProjectDrawView : DesignerDrawView
    {
        //  method
        #region method

        #region Notify event

        protected bool SetObjectInfoForSpeakerLabel(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            // The key must carry object_uniq_id, the id of the one node that gets a true notify
            // flag. Only vals[0] is read, so every selected ExternalSpeakerNode receives that same
            // label. Any guard that fails here returns false before a transaction is opened.
            if (!key.ContainsKey("object_uniq_id"))
            {
                return false;
            }
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val = vals[0];
            if (!val.ContainsKey("extdev_label"))
            {
                return false;
            }

            // result starts as false, so a selection that holds no ExternalSpeakerNode skips the
            // connector call, aborts the transaction and returns false.
            bool result = false;
            this.StartTransaction();

            string object_uniq_id = key["object_uniq_id"].ToString();
            // set_end records each node's label before the change and set_to the label being
            // applied. There is one entry per node, paired by extdev_uniq_id, and the two lists
            // become the two sides of the undo record.
            List<System.Collections.Generic.Dictionary<string, Object>> set_end = new List<System.Collections.Generic.Dictionary<string, Object>>();
            List<System.Collections.Generic.Dictionary<string, Object>> set_to = new List<System.Collections.Generic.Dictionary<string, Object>>();
            foreach (GoObject obj in this.Selection)
            {
                ExternalSpeakerNode node = obj as ExternalSpeakerNode;
                if (node == null)
                {
                    continue;
                }

                // Only the node whose UniqueID matches the key's object_uniq_id is passed true.
                // Every other selected speaker is updated with notify set to false.
                bool notify = (node.UniqueID == object_uniq_id);
                // This entry is built before SetSpeakerLabel runs, so it still captures the node's
                // previous label.
                set_end.Add(new Dictionary<string, Object>
                                {{"extdev_uniq_id", node.DeviceUID}
                                ,{"extdev_label", node.DeviceLabel}
                                });
                set_to.Add(new Dictionary<string, Object>
                                {{"extdev_uniq_id", node.DeviceUID}
                                ,{"extdev_label", val["extdev_label"]}
                                });
                result = node.SetSpeakerLabel(vals, notify);
                // The first node that fails ends the loop with result false. The lists built so
                // far are then never sent, and the transaction is aborted below.
                if (true != result)
                {
                    break;
                }
            }
            if (result && 0 < set_to.Count)
            {
                // notify
                Dictionary<string, Object> notify_key = new Dictionary<string, Object>();
                notify_key.Add("sheet_uniq_id", this.UniqueID);
                // All entries go to the connector in one set call, keyed by this sheet's unique
                // id. If that call fails, result becomes false and the node changes made in this
                // transaction are aborted.
                result = Designer.Connector.ConnectorInterface.set("sc_cmd:external_device", notify_key, set_to);

                if (result)
                {
                    // Undo / Redo
                    Dictionary<string, Object> main_undo_data = new Dictionary<string, Object>();
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_to);
                    Dictionary<string, Object> main_redo_data = new Dictionary<string, Object>();
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_end);
                    // In the RaiseChanged call, the fifth (old value) argument carries set_end,
                    // the previous labels. The eighth (new value) argument carries set_to. Both
                    // use the same sheet key, so either list can be sent again to the connector
                    // when the change is undone or redone.
                    this.Document.RaiseChanged(  10510
                                                , 10007
                                                , this
                                                , 0
                                                , main_redo_data
                                                , RectangleF.Empty
                                                , 0
                                                , main_undo_data
                                                , RectangleF.Empty);
                }
            }

            // This is the single exit for the transaction. A failure in the node loop, a failed
            // connector call or an empty selection all lead to AbortTransaction.
            if (result)
            {
                this.FinishTransaction("set external device label");
            }
            else
            {
                this.AbortTransaction();
            }
            return result;
        }
        /// <summary>
        /// Follows the same flow as the speaker label handler, but applies the model name and the
        /// speaker way taken from vals[0]. Only extdev_model is checked up front, yet vals[0] must
        /// also contain extdev_speaker_way, because set_to reads it by key.
        /// </summary>
        protected bool SetObjectInfoForSpeakerModel(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            if (!key.ContainsKey("object_uniq_id"))
            {
                return false;
            }
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val = vals[0];
            if (!val.ContainsKey("extdev_model"))
            {
                return false;
            }

            bool result = false;
            this.StartTransaction();

            string object_uniq_id = key["object_uniq_id"].ToString();
            List<System.Collections.Generic.Dictionary<string, Object>> set_end = new List<System.Collections.Generic.Dictionary<string, Object>>();
            List<System.Collections.Generic.Dictionary<string, Object>> set_to = new List<System.Collections.Generic.Dictionary<string, Object>>();
            foreach (GoObject obj in this.Selection)
            {
                ExternalSpeakerNode node = obj as ExternalSpeakerNode;
                if (node == null)
                {
                    continue;
                }

                // As with labels, only the node named by object_uniq_id is passed true as its
                // notify flag.
                bool notify = (node.UniqueID == object_uniq_id);
                // The old model and the old way are stored together, so undo restores them as a
                // pair.
                set_end.Add(new Dictionary<string, Object>
                                {{"extdev_uniq_id", node.DeviceUID}
                                ,{"extdev_model", node.ModelName}
                                ,{"extdev_speaker_way", node.Way}
                                });
                set_to.Add(new Dictionary<string, Object>
                            {{"extdev_uniq_id", node.DeviceUID}
                            ,{"extdev_model", val["extdev_model"]}
                            ,{"extdev_speaker_way", val["extdev_speaker_way"]}
                            });
                // The loop stops at the first node that fails. The transaction is then aborted and
                // nothing is sent to the connector.
                result = node.SetSpeakerModel(vals, notify);
                if (true != result)
                {
                    break;
                }
            }
            if (result && 0 < set_to.Count)
            {
                // notify
                Dictionary<string, Object> notify_key = new Dictionary<string, Object>();
                notify_key.Add("sheet_uniq_id", this.UniqueID);
                // The updated model entries use the same external-device connector command as
                // label changes.
                result = Designer.Connector.ConnectorInterface.set("sc_cmd:external_device", notify_key, set_to);

                if (result)
                {
                    // Undo / Redo
                    Dictionary<string, Object> main_undo_data = new Dictionary<string, Object>();
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_to);
                    Dictionary<string, Object> main_redo_data = new Dictionary<string, Object>();
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_end);
                    // This uses the same undo layout as the label handler. The old value holds the
                    // previous model and way, and the new value holds the applied ones.
                    this.Document.RaiseChanged((int)ProjectDocument.Hint.EXTERNAL_DEVICE_SET
                                                , (int)ProjectDocument.SubHint.EXTERNAL_DEVICE_SET
                                                , this
                                                , 0
                                                , main_redo_data
                                                , RectangleF.Empty
                                                , 0
                                                , main_undo_data
                                                , RectangleF.Empty);
                }
            }

            // The transaction is committed only if every node update and the connector call
            // succeeded.
            if (result)
            {
                this.FinishTransaction("set external device label");
            }
            else
            {
                this.AbortTransaction();
            }
            return result;
        }

        /// <summary>
        /// Only the primary selection is changed, and it is passed true as its notify flag. If the
        /// primary object is not a DanteDeviceNode, the transaction finishes without any change.
        /// </summary>
        protected bool SetObjectInfoForDanteDeviceLabel(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            bool result = true;
            this.StartTransaction();

            DanteDeviceNode node = this.Selection.Primary as DanteDeviceNode;
            if (node != null)
            {
                result = node.SetLabel(vals, true);
            }

            // The transaction is committed or aborted according to SetLabel's result. The method
            // itself returns true in every case.
            if (true == result)
            {
                this.FinishTransaction("set dante device label");
            }
            else
            {
                this.AbortTransaction();
            }
            return true;
        }

        /// <summary>
        /// Applies vals to every selected DanteDeviceNode. The loop stops at the first node whose
        /// SetDanteDeviceForm returns false, and that aborts the whole transaction.
        /// </summary>
        protected bool SetObjectInfoForDanteDeviceForm(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            bool result = true;
            this.StartTransaction();

            foreach (GoObject go in this.Selection)
            {
                DanteDeviceNode node = go as DanteDeviceNode;
                if (node == null)
                {
                    continue;
                }

                // The second argument is true only for the node that is the primary selection.
                // Every other selected node gets false.
                bool last = this.Selection.Primary == node ? true : false;
                result = node.SetDanteDeviceForm(vals, last);
                if (result == false)
                {
                    break;
                }
            }

            if (true == result)
            {
                this.FinishTransaction("set dante device form");
            }
            else
            {
                this.AbortTransaction();
            }
            // The caller receives true whether the transaction was finished or aborted.
            return true;
        }

        /// <summary>
        /// Follows the speaker label flow for DeviceGroup objects, using udgroup_* keys and the
        /// sc_cmd:udgroup connector command. Only vals[0]'s udgroup_label is applied, and it goes
        /// to every selected group.
        /// </summary>
        protected bool SetObjectInfoForUserDefinedGroupLabel(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            if (!key.ContainsKey("object_uniq_id"))
            {
                return false;
            }
            if (vals == null || vals.Count <= 0)
            {
                return false;
            }
            Dictionary<string, Object> val = vals[0];
            if (!val.ContainsKey("udgroup_label"))
            {
                return false;
            }

            bool result = false;
            this.StartTransaction();

            string object_uniq_id = key["object_uniq_id"].ToString();
            List<System.Collections.Generic.Dictionary<string, Object>> set_end = new List<System.Collections.Generic.Dictionary<string, Object>>();
            List<System.Collections.Generic.Dictionary<string, Object>> set_to = new List<System.Collections.Generic.Dictionary<string, Object>>();
            foreach (GoObject obj in this.Selection)
            {
                DeviceGroup node = obj as DeviceGroup;
                if (node == null)
                {
                    continue;
                }

                // Only the group whose UniqueID matches object_uniq_id gets a true notify flag.
                bool notify = (node.UniqueID == object_uniq_id);
                // The old label is captured before SetUserDefinedGroupLabel changes it, so set_end
                // can restore it on undo.
                set_end.Add(new Dictionary<string, Object>
                                {{"udgroup_uniq_id", node.GroupUID}
                                ,{"udgroup_label", node.GroupLabel}
                                });
                set_to.Add(new Dictionary<string, Object>
                                {{"udgroup_uniq_id", node.GroupUID}
                                ,{"udgroup_label", val["udgroup_label"]}
                                });
                result = node.SetUserDefinedGroupLabel(vals, notify);
                if (true != result)
                {
                    break;
                }
            }
            if (result && 0 < set_to.Count)
            {
                // notify
                Dictionary<string, Object> notify_key = new Dictionary<string, Object>();
                notify_key.Add("sheet_uniq_id", this.UniqueID);
                // All groups are sent in one call. A failure here aborts the transaction,
                // including the label changes already made to the groups.
                result = Designer.Connector.ConnectorInterface.set("sc_cmd:udgroup", notify_key, set_to);

                if (result)
                {
                    // Undo / Redo
                    Dictionary<string, Object> main_undo_data = new Dictionary<string, Object>();
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_undo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_to);
                    Dictionary<string, Object> main_redo_data = new Dictionary<string, Object>();
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_KEY, notify_key);
                    main_redo_data.Add(DesignerDocument.UNDO_DATA_VALS, set_end);
                    // The old value carries the previous group labels (set_end) and the new value
                    // carries the applied ones (set_to).
                    this.Document.RaiseChanged(  10511
                                                , 10008
                                                , this
                                                , 0
                                                , main_redo_data
                                                , RectangleF.Empty
                                                , 0
                                                , main_undo_data
                                                , RectangleF.Empty);
                }
            }

            if (result)
            {
                this.FinishTransaction("set user defined group label");
            }
            else
            {
                this.AbortTransaction();
            }
            return result;
        }
       
        /// <summary>
        /// The incoming vals is only null-checked. It is replaced below by the device list fetched
        /// from the connector. Each fetched device that is not already on the sheet becomes one
        /// positioned entry for the seqcmd_network_devices_add_if_restore sequence.
        /// </summary>
        public bool RequestAddRestoreDevices(String reqUID, Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            if (key == null || vals == null)
            {
                return false;
            }

            // The visible area is converted to document coordinates. The first placed device sits
            // 96 units right of and below its top-left corner.
            RectangleF docRect = this.ConvertViewToDoc(this.DisplayRectangle);

            PointF firstPoint = new PointF(docRect.X + 96f
                , docRect.Y + 96f);
            
            DesignerDocument doc = this.Document as DesignerDocument;
            if(doc == null)
            {
                return false;
            }

            // Get Existed Device Models
            List<String> devModels = new List<String>();
            // Existing devices are recorded as model name, "/" and unit id. A fetched device that
            // matches one of these strings is treated as already present, whatever its unique id
            // is.
            foreach (GoObject objCheck in doc.GetTypeMatchObjects(doc, typeof(DeviceNode)))
            {
                DeviceNode dNode = objCheck as DeviceNode;
                if (dNode == null)
                {
                    continue;
                }
                devModels.Add(dNode.ModelName + "/" + dNode.UnitID.ToString());
            }

            // The empty key asks for all devices, and the ref argument overwrites vals with the
            // result. If the get fails, the method returns false and nothing is queued.
            if (!Designer.Connector.ConnectorInterface.get("sc_cmd:dev"
                                                            , new Dictionary<System.String, System.Object>{}
                                                            , ref vals))
            {
                return false;
            }
            
            List<Dictionary<String, Object>> notifyValsSeq = new List<Dictionary<String, Object>>();

            Int32 seqCount = 0;
            System.Drawing.PointF curPosition = System.Drawing.Point.Empty;
            foreach (Dictionary<String, Object> val in vals)
            {
                if (val == null)
                {
                    continue;
                }

                // A single entry without any one of the four keys makes the whole request return
                // false, and any entries collected before it are dropped.
                if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("dev_unit_id")
                    || !val.ContainsKey("dev_model") || !val.ContainsKey("dev_label"))
                {
                    return false;
                }

                // DeviceNode info
                String uniqID = val["dev_uniq_id"].ToString();
                String unitID = val["dev_unit_id"].ToString();
                String modelName = val["dev_model"].ToString();
                String devLabel = val["dev_label"].ToString();

                String modelChk = modelName + "/" + unitID;
                // A skipped device does not advance seqCount, so the devices that are placed stay
                // in an unbroken grid.
                if (devModels.Contains(modelChk))
                {
                    continue;
                }

                // The grid fills columns of 20 devices. With seqCount 0 the device sits at
                // firstPoint. Seq 1 to 19 each move down 5 grid heights. Seq 20 moves 11 grid
                // widths right and back up to firstPoint.Y. Seq 21 is then 5 grid heights below
                // that.
                if(0 == seqCount)
                {
                    curPosition = firstPoint;
                }
                else
                {
                    if (seqCount % 20 == 0)
                    {
                        curPosition = new PointF(curPosition.X + ((Int32)DNVAL.SHEET_GRID_SIZE.Width) * 11, firstPoint.Y);
                    }
                    else
                    {
                        curPosition = new PointF(curPosition.X, curPosition.Y + ((Int32)DNVAL.SHEET_GRID_SIZE.Height) * 5);
                    }
                }

                // The model name maps to a series, and the series forms part of the database key.
                // A missing series or an unsupported database object makes the whole call return
                // false.
                string devSeries = string.Empty;
                if (!DevDescReaderInstance.instance().GetDevDescForSeries(ref  devSeries, modelName))
                {
                    return false;
                }
                
                DBDevice device = DesignerDatabaseInstance.instance().GetSupportedObject(DatabaseKey_Device + ":" + devSeries) as Designer.Database.DBDevice;
                if (device == null)
                {
                    return false;
                }

                Dictionary<String, Object> seqVals = new Dictionary<String, Object>();
                seqVals.Add("object_type", "virtual_device");
                seqVals.Add("dev_uniq_id", uniqID);
                seqVals.Add("dev_unit_id", unitID);
                seqVals.Add("dev_model", modelName);
                seqVals.Add("dev_label", devLabel);
                seqVals.Add("sheet_uniq_id", this.UniqueID);
                // The computed position travels as a string in cursor_point, and
                // device.DatabaseKey identifies the object type to create.
                seqVals.Add("cursor_point", Common.DesignerPoint.SimpleString(curPosition));
                seqVals.Add("object_db_key", device.DatabaseKey);
                notifyValsSeq.Add(seqVals);

                ++seqCount;
            }

            // Execute seqcmd
            if (0 < vals.Count)
            {
                System.Collections.Generic.Dictionary<System.String, System.Object> seqKey = new Dictionary<string, object>();
                seqKey.Add("sheet_uniq_id", this.UniqueID);
                seqKey.Add("reqUID", reqUID);
                // The view and reqUID travel in the sequence key, and the view is also passed as
                // the last argument of Request.
                seqKey.Add("view", this);

                Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid()
                                                                , "seqcmd_network_devices_add_if_restore"
                                                                , seqKey
                                                                , notifyValsSeq
                                                                , this);
            }

            return true;
        }

        #region JSON Reply

        /// <summary>
        /// Reply from Designer
        /// </summary>
        public override bool Reply(String reqUID, String cmd, System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals, UInt32 reqResult, int progress, string msg)
        {
            // Routes each connector reply by command name. Commands that are not recognized are
            // accepted by returning true. getData_peripheral replies go to
            // m_peripheralViewController with its own argument order.
            if (cmd == "getData_prm_val")
            {
                return this.ReplyGetPrmVal(reqUID, key, vals, reqResult, progress, msg);
            }
            else if (cmd == "getData_dcp_real_config")
            {
                return this.ReplyGetDCPRealConfig(reqUID, key, vals, reqResult, progress, msg);
            }
            else if (cmd == "get_dev_mute")
            {
                return ReplyGetDeviceMute(reqUID, key, vals, reqResult, progress, msg);
            }
            else if (cmd == "getData_peripheral")
            {
                return m_peripheralViewController.ReplyGetDataPeripheral(reqUID, reqResult, key, vals);
            }

            return true;
        }

        protected bool ReplyGetPrmVal(String reqUID, System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals, UInt32 reqResult, int progress, string msg)
        {
            // A nonzero reqResult means the request failed, so no node is touched.
            if (reqResult != 0)
            {
                return false;
            }

            if (!key.ContainsKey("deviceGUID"))
            {
                return false;
            }

            String unique_id = key["deviceGUID"].ToString();

            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }
            // Undo recording is switched off while parameter values from the reply are applied,
            // then switched back on. A deviceGUID that matches no node still returns true, with
            // nothing changed.
            document.SkipsUndoManager = true;

            DeviceNode node = document.GetDeviceNode(unique_id);

            if (node != null)
            {
                foreach (System.Collections.Generic.Dictionary<string, Object> val in vals)
                {
                    if (val.ContainsKey("prmAddr") && val.ContainsKey("prmValue"))
                    {
                        String prmAddr = val["prmAddr"].ToString();
                        // The value is converted to its string form before it is handed to
                        // NotifyPrmChanged.
                        Object prmValue = val["prmValue"].ToString();

                        node.NotifyPrmChanged(prmAddr, prmValue);
                    }
                }
            }

            document.SkipsUndoManager = false;

            return true;
        }

        protected bool ReplyGetDCPRealConfig(String reqUID, System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals, UInt32 reqResult, int progress, string msg)
        {
            // This answers the getData_dcp_real_config request that NotifySetDevice sends after a
            // status change. A successful reply is applied by the same handler that serves the
            // dcp_real_config notification.
            if (reqResult != 0)
            {
                return false;
            }

            return this.NotifySetDCPRealConfig(key, vals);
        }

        protected bool ReplyGetDeviceMute(String reqUID, System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals, UInt32 reqResult, int progress, string msg)
        {
            if (reqResult != 0)
            {
                return false;
            }

            // A successful reply is handled in the same way as a dev_mute notification.
            return this.NotifyDeviceMute(key, vals);
        } 

        #endregion

        /// <summary>
        /// Notify
        /// </summary>
        public override bool Notify(string cmd, System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            // Routes connector notifications by command string. Any command not listed here is
            // passed to the base view.
            if (cmd == "ntf_cmd:set_dev" )
            {
                return this.NotifySetDevice(key, vals);
            }
            else if (cmd == "ntf_cmd:dante_patch")
            {
                return this.NotifySetDantePatch(key, vals);
            }
            else if (cmd == "prm_val")
            {
                return this.NotifySetPrmVal(key, vals);
            }
            else if (cmd == "dcp_real_config")
            {
                return this.NotifySetDCPRealConfig(key, vals);
            }
            else if (cmd == "identify")
            {
                return this.NotifyDeviceIdentify(key, vals);
            }
            else if (cmd == "dev_mute")
            {
                return this.NotifyDeviceMute(key, vals);
            }
            else if (cmd == "sync_device")
            {
                return this.NotifySynchronizeFinished(key, vals);
            }
            return base.Notify(cmd, key, vals);
        }

        protected bool NotifySetDevice(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            bool result = true;

            // Entries that lack dev_uniq_id, or whose device is not on this document, are skipped
            // without affecting result.
            foreach (System.Collections.Generic.Dictionary<string, Object> val in vals)
            {
                if (val.ContainsKey("dev_uniq_id"))
                {
                    String unique_id = val["dev_uniq_id"].ToString();
                    DeviceNode node = document.GetDeviceNode(unique_id);
                    if (node != null)
                    {
                        // Label updates are ignored while the seqcmd_devices_set_for_label
                        // sequence is running. The return value of NotifySetDeviceLabel does not
                        // change result.
                        if (val.ContainsKey("dev_label") && !Sequence.SequencerInstance
                            .instance().IsExecuting("seqcmd_devices_set_for_label"))
                        {
                            this.NotifySetDeviceLabel(key, new List<Dictionary<string, object>> { val });
                        }
                        //set project devices status
                        if (val.ContainsKey("dev_status"))
                        {
                            // When the status is applied, the current DCP configuration is
                            // requested for that device. The answer comes back through Reply and
                            // is applied by ReplyGetDCPRealConfig.
                            result = node.SetDeviceStatus(val);
                            if (result)
                            {
                                System.Collections.Generic.Dictionary<string, Object> dcpRequestKey =
                                    new Dictionary<string, object>();
                                dcpRequestKey.Add("deviceGUID", unique_id);
                                ConnectorInterface.request(Common.UuidMaker.NewUuidString()
                                    , "getData_dcp_real_config", dcpRequestKey
                                    , new List<Dictionary<string, Object>>());
                            }
                        }
                        if (val.ContainsKey("dev_alerted"))
                        {
                            // The alert result replaces the status result, so the loop stops only
                            // if the last of the two calls for this entry returned false.
                            result = node.SetDeviceAlert(val);
                        }

                        if (true != result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Notify Set For Device Label
        /// </summary>
        public bool NotifySetDeviceLabel(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            // Applies device labels from vals, either from a connector notification or one entry
            // at a time from NotifySetDevice. It records the old and new labels as one undo change
            // for this sheet.
            if (vals == null || key == null)
            {
                return false;
            }

            bool result = true;

            this.StartTransaction();

            List<Dictionary<String, Object>> endVals = new List<Dictionary<String, Object>>();
            List<Dictionary<String, Object>> undoVals = new List<Dictionary<String, Object>>();

            Dictionary<String, Object> undoKey = new Dictionary<String, Object>();
            undoKey.Add("sheet_uniq_id", this.UniqueID);

            ProjectDocument document = this.Document as ProjectDocument;

            // Entries without both keys, and devices not found in the document, add nothing to
            // either list.
            foreach (Dictionary<String, Object> val in vals)
            {
                if (!val.ContainsKey("dev_uniq_id") || !val.ContainsKey("dev_label"))
                {
                    continue;
                }

                String unique_id = val["dev_uniq_id"].ToString();
                String device_label = val["dev_label"].ToString();

                DeviceNode node = document.GetDeviceNode(unique_id);
                if (node != null)
                {
                    String undo_device_label = node.DeviceLabel;

                    // Only a label that differs is written. A node whose label is unchanged still
                    // adds matching entries to endVals and undoVals.
                    if (undo_device_label != device_label)
                    {
                        node._SetLabel(device_label);

                        // Only the primary selected node is reported outward, with
                        // designer_notify_set_device_label. If GetNotifyKey returns false, no
                        // notification is sent, but the label change is kept.
                        if (this.Selection.Primary == node) // notify only last one
                        {
                            List<Dictionary<String, Object>> notifyVals = new List<Dictionary<String, Object>>();
                            Dictionary<String, Object> notifyVal = new Dictionary<String, Object>();
                            notifyVal.Add("dev_label", device_label);
                            notifyVals.Add(notifyVal);

                            Dictionary<String, Object> notifyKey = new Dictionary<String, Object>();
                            if(node.GetNotifyKey(ref notifyKey))
                            {
                                ConnectorInterface.notify("designer_notify_set_device_label", notifyKey, notifyVals);
                            }
                        }
                    }

                    // These entries are read after any change, so endVal holds the label that is
                    // now in effect and undoVal holds the one it replaced.
                    Dictionary<String, Object> endVal = new Dictionary<String, Object>();
                    endVal.Add("dev_uniq_id", node.DeviceUID);
                    endVal.Add("dev_label", node.DeviceLabel);
                    endVals.Add(endVal);

                    Dictionary<String, Object> undoVal = new Dictionary<String, Object>();
                    undoVal.Add("dev_uniq_id", node.DeviceUID);
                    undoVal.Add("dev_label", undo_device_label);
                    undoVals.Add(undoVal);
                }
            }

            // Both lists always grow together, so one document change is raised whenever at least
            // one known device was listed.
            if (0 < endVals.Count && 0 < undoVals.Count)
            {
                // Undo / Redo
                Dictionary<String, Object> redoData = new Dictionary<String, Object>();
                redoData.Add(DesignerDocument.UNDO_DATA_KEY, undoKey);
                redoData.Add(DesignerDocument.UNDO_DATA_VALS, endVals);

                Dictionary<String, Object> undoData = new Dictionary<String, Object>();
                undoData.Add(DesignerDocument.UNDO_DATA_KEY, undoKey);
                undoData.Add(DesignerDocument.UNDO_DATA_VALS, undoVals);

                // The old value carries the previous labels (undoData) and the new value carries
                // the current ones (redoData), both keyed by this sheet.
                this.Document.RaiseChanged(  10507
                                            , 10004
                                            , this
                                            , 0
                                            , undoData
                                            , RectangleF.Empty
                                            , 0
                                            , redoData
                                            , RectangleF.Empty);
            }

            if (true == result)
            {
                this.FinishTransaction("set device unitid");
            }
            else
            {
                this.AbortTransaction();
            }
            return result;
        }

        /// <summary>
        /// Mirrors Dante patch counts reported by the connector as links between device ports.
        /// Count 0 removes a link, count 1 creates one when the receiver's input is free, and any
        /// other count updates the number shown on the existing link.
        /// </summary>
        protected bool NotifySetDantePatch(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            // This is a lookup from device unique id to the document object for every
            // Dante-supported device. Both ends of a patch must be found in it.
            System.Collections.Generic.Dictionary<string, GoObject> dicDanteDenpa = document.GetDanteSupportedDeviceObjectList();
            if (false == (dicDanteDenpa != null))
            {
                return false;
            }

            //create link
            document.SkipsUndoManager = true;
            foreach (System.Collections.Generic.Dictionary<string, Object> val in vals)
            {
                if (false == (val.ContainsKey("dante_rx_device_uid")
                    && val.ContainsKey("dante_tx_device_uid")
                    && val.ContainsKey("count"))
                    )
                {
                    continue;
                }

                string deviceUID_rx = val["dante_rx_device_uid"].ToString();
                string deviceUID_tx = val["dante_tx_device_uid"].ToString();

                // Empty receive or transmit ids are skipped.
                if (false == (deviceUID_rx != string.Empty && deviceUID_tx != string.Empty))
                {
                    continue;
                }

                int count = 0;
                // A count that is not an integer skips the entry.
                if (false == int.TryParse(val["count"].ToString(), out count))
                {
                    continue;
                }

                if (false == (dicDanteDenpa.ContainsKey(deviceUID_rx) && dicDanteDenpa.ContainsKey(deviceUID_tx)))
                {
                    continue;
                }

                IDanteDevice danteDenpaRx = dicDanteDenpa[deviceUID_rx] as IDanteDevice;
                IDanteDevice danteDenpaTx = dicDanteDenpa[deviceUID_tx] as IDanteDevice;
                if (danteDenpaRx == null || danteDenpaTx == null)
                {
                    continue;
                }

                // The link always runs from the transmitter's Dante output port to the receiver's
                // Dante input port.
                ProjectPort otherInputPort = danteDenpaRx.GetDanteInputPort();
                ProjectPort otherOutputPort = danteDenpaTx.GetDanteOutputPort();
                if (otherInputPort == null || otherOutputPort == null)
                {
                    continue;
                }

                bool spcProcess = false;
                // Count 0 removes only the first ProjectLink on the receiver's input port, and
                // also drops it from the document's AutoLinks.
                if (count == 0)
                {
                    if (otherInputPort.LinksCount != 0)
                    {
                        foreach (IGoLink link in otherInputPort.Links)
                        {
                            ProjectLink ovLink = link as ProjectLink;
                            if (ovLink != null)
                            {
                                ovLink.Remove();

                                if (document.AutoLinks.Contains(ovLink))
                                {
                                    document.AutoLinks.Remove(ovLink);
                                }
                                break;
                            }
                        }
                    }
                }
                else if (count == 1)
                {
                    // Count 1 creates a link only when the input port has none. The new link gets
                    // DanteNumber 1 and its route recomputed.
                    if (otherInputPort.LinksCount == 0)
                    {
                        ProjectLink otherLink = this.CreateLink(otherOutputPort, otherInputPort) as ProjectLink;
                        otherLink.DanteNumber = 1;
                        otherLink.UpdateRoute();
                        // A link created inside a DesignerGroup is placed again within that
                        // group's child order.
                        if (otherLink.GoObject.Parent is DesignerGroup)
                        {
                            otherLink.GoObject.Parent.InsertAfter(null, otherLink.GoObject);
                        }
                        // The created link is tracked in AutoLinks, and the check keeps it from
                        // being added twice.
                        if (false == document.AutoLinks.Contains(otherLink))
                        {
                            document.AutoLinks.Add(otherLink);
                        }
                    }
                    else
                    {
                        spcProcess = true;
                    }
                }
                else
                {
                    spcProcess = true;
                }

                // This path is taken for any count other than 0 or 1, negatives included, and for
                // count 1 when a link already exists. For example, count 4 sets DanteNumber to 4
                // on the first ProjectLink of the input port. If there is no link, nothing is
                // created.
                if (spcProcess)
                {
                    foreach (IGoLink link in otherInputPort.Links)
                    {
                        ProjectLink ovLink = link as ProjectLink;
                        if (ovLink != null)
                        {
                            ovLink.DanteNumber = count;
                            break;
                        }
                    }
                }
            }
            document.SkipsUndoManager = false;

            return true;
        }

        protected bool NotifySetPrmVal(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            // Applies parameter changes pushed for one device. An unknown deviceGUID or missing
            // document returns false before any transaction starts.
            if (!key.ContainsKey("deviceGUID"))
            {
                return false;
            }

            String unique_id = key["deviceGUID"].ToString();

            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            DeviceNode node = document.GetDeviceNode(unique_id);
            if (node == null)
            {
                return false;
            }

            // All parameter updates in the notification are grouped into one transaction named
            // NotifySetPrmVal. The transaction is always finished, never aborted.
            this.StartTransaction();

            foreach (System.Collections.Generic.Dictionary<string, Object> val in vals)
            {
                // Entries without both prmAddr and prmValue are skipped.
                if (val.ContainsKey("prmAddr") && val.ContainsKey("prmValue"))
                {
                    String prmAddr = val["prmAddr"].ToString();
                    String prmValue = val["prmValue"].ToString();

                    node.NotifyPrmChanged(prmAddr, prmValue);
                }
            }
            this.FinishTransaction("NotifySetPrmVal");

            return true;
        }

        protected bool NotifySetDCPRealConfig(System.Collections.Generic.Dictionary<string, Object> key, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, Object>> vals)
        {
            // Serves both the dcp_real_config notification and the successful reply to
            // getData_dcp_real_config. The node's own result is returned.
            if (!key.ContainsKey("deviceGUID"))
            {
                return false;
            }

            String unique_id = key["deviceGUID"].ToString();

            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            DeviceNode node = document.GetDeviceNode(unique_id);
            if (node == null)
            {
                return false;
            }

            return node.SetDCPRealConfig(vals);
        }

        protected bool NotifyDeviceIdentify(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            if (!key.ContainsKey("deviceGUID")) {
                return false;
            }
            // The cast here is as String, not ToString, so a deviceGUID that is not a string
            // becomes null instead of being converted.
            String unique_id = key["deviceGUID"] as String;
            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null) {
                return false;
            }

            DeviceNode node = document.GetDeviceNode(unique_id);
            if (node == null) {
                return false;
            }
            // Identification only starts the node's blinking. Nothing in the document changes.
            node.StartIdentifyBlinking();
            return true;
        }

        protected bool NotifyDeviceMute(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            if (!key.ContainsKey("deviceGUID") || !key.ContainsKey("mute"))
            {
                return false;
            }

            String unique_id = key["deviceGUID"].ToString();
            Int32 mute = 0;
            // A mute value that cannot be parsed stays 0. Only a positive number counts as muted,
            // so "1" gives true while "0", "-1" or "abc" give false.
            Int32.TryParse(key["mute"].ToString(), out mute);
            bool muteState = (0 < mute);

            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            DeviceNode node = document.GetDeviceNode(unique_id);
            if (node == null)
            {
                return false;
            }

            node.NotifyDeviceMuteChanged(muteState);
            return true;
        }

        protected bool NotifySynchronizeFinished(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            if (!key.ContainsKey("type"))
            {
                return false;
            }

            String type = key["type"].ToString();

            // type selects the sync direction. Any other type is accepted with true and no action.
            if (type == "toDevice")
            {
                return this.NotifySynchronizeToDeviceFinished(key, vals);
            }
            else if (type == "fromDevice")
            {
                return NotifySynchronizeFromDeviceFinished(key, vals);
            }

            return true;
        }

        protected bool NotifySynchronizeToDeviceFinished(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            // The end of a sync to the device is acknowledged without doing anything.
            return true;
        }

        protected bool NotifySynchronizeFromDeviceFinished(Dictionary<String, Object> key, List<Dictionary<String, Object>> vals)
        {
            // After a sync from the device, the follow-up update runs as a sequencer command. It
            // needs the device's id and model, and this view to call back into.
            if (!key.ContainsKey("deviceGUID"))
            {
                return false;
            }

            String unique_id = key["deviceGUID"].ToString();

            ProjectDocument document = this.Document as ProjectDocument;
            if (document == null)
            {
                return false;
            }

            DeviceNode node = document.GetDeviceNode(unique_id);
            if (node == null)
            {
                return false;
            }

            System.Collections.Generic.Dictionary<string, Object> seqKey = new Dictionary<string, object>();
            seqKey.Add("view", this);
            seqKey.Add("dev_uniq_id", unique_id);
            seqKey.Add("dev_model", node.ModelName);

            // The sequence gets a new id and an empty value list. The method returns true once it
            // has been requested, without waiting for the result.
            Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid()
                                            , "seqcmd_sync_from_device_finished_update"
                                            , seqKey
                                            , new List<Dictionary<String, Object>>()
                                            , this);

            return true;
        }
        #endregion

        #endregion
    }
}
