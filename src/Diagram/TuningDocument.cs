/*
 * Holds zone nodes, saves and loads them as XML under a "Sheet" root element, and turns undo/redo
 * of its custom hints into outside requests. Save and Load register document, image and
 * supported-type transformers; copy/paste goes through the same writer and reader without them.
 * Undoing or redoing an object add or delete becomes an add or delete request to the sequencer,
 * with this document as observer. SequenceNotify receives the result and hands it to the tuning
 * view manager. Zone label undo/redo goes to the connector, and a history scan drops compound
 * edits that touch a given device's zone items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Northwoods.Go;
using Northwoods.Go.Xml;

using Designer.Common;
using Designer.Sequence;
using Designer.Connector;

namespace Designer.Diagram
{
    /// <summary>
    /// Acts both as the diagram document and as the sequencer observer that receives the outcome of
    /// the requests it issues from ChangeValue.
    /// </summary>
    internal class TuningDocument : DesignerDocument, ISequenceObserver
    {
        #region Enumeration values --------------------------------------------

        /// <summary>
        /// Members after HintStart count upward from it, so OBJECT_ADD is 10504, OBJECT_DELETE
        /// 10505 and ZONE_LABEL_SET 10506; ChangeValue compares these against the edit's Hint.
        /// </summary>
        public enum Hint
        {
            HintStart = 10503,

            OBJECT_ADD,             //!< 오브젝트 추가됨
            OBJECT_DELETE,          //!< 오브젝트 삭제됨
            ZONE_LABEL_SET,         //!< 구역 라벨 설정됨
        };

        /// <summary>
        /// Numbered the same way from 10000, so OBJECT_ADD is 10001, OBJECT_DELETE 10002 and
        /// ZONE_LABEL_SET 10003.
        /// </summary>
        public enum SubHint
        {
            SubHintStart = 10000,

            OBJECT_ADD,             //!< 오브젝트 추가됨
            OBJECT_DELETE,          //!< 오브젝트 삭제됨
            ZONE_LABEL_SET,         //!< 구역 라벨 설정됨
        };

        #endregion Enumeration values -----------------------------------------

        #region Public properties ---------------------------------------------

        //! 지원되는 오브젝트 타입 목록
        public override List<Type> SupportedObjectTypes
        {
            // A fresh list is built on every read, so callers may modify it without affecting the
            // document.
            get { return new List<Type>() { typeof(ZoneNode) }; }
        }

        //! 지원되는 트랜스포머 타입 목록
        protected override List<Type> SupportedTransformarTypes
        {
            // Save and Load instantiate each of these types with Activator.CreateInstance, so each
            // needs a public parameterless constructor and must cast to DesignerTransformer;
            // otherwise the exception is caught and the call returns false.
            get { return new List<Type> { typeof(ZoneTransformar) }; }
        }

        #endregion Public properties ------------------------------------------

        #region Initialization / Termination ----------------------------------

        public TuningDocument()
        {

        }

        #endregion Initialization / Termination -------------------------------

        #region Save / Load ---------------------------------------------------

        /// <summary>
        /// Returns false for a null stream or for any exception thrown while generating; the stream
        /// is left in whatever state the writer reached.
        /// </summary>
        public override bool Save(Stream stream)
        {
            if (stream == null) return false;
            bool OK = true;

            try
            {
                var xmlWriter = new DesignerDocumentXmlWriter(this);
                xmlWriter.RootElementName = "Sheet";

                xmlWriter.AddTransformer(new DesignerDocumentTransformar());
                xmlWriter.AddTransformer(new ImageTransformar());

                // One new transformer instance is registered per supported type for this save
                // only.
                foreach (var tType in SupportedTransformarTypes)
                    xmlWriter.AddTransformer((DesignerTransformer)Activator.CreateInstance(tType));

                xmlWriter.NodesGeneratedFirst = true;

                xmlWriter.Objects = this;
                xmlWriter.Generate(stream);
            }
            catch (Exception)
            {
                OK = false;
            }

            return OK;
        }

        /// <summary>
        /// The document is cleared before reading, so a load that fails part way leaves it empty or
        /// partly filled rather than restoring the old content.
        /// </summary>
        public override bool Load(Stream stream)
        {
            if (stream == null) return false;
            bool OK = true;

            try
            {
                Clear();

                var xmlReader = new DesignerDocumentXmlReader(this);

                xmlReader.AddTransformer(new DesignerDocumentTransformar());
                xmlReader.AddTransformer(new ImageTransformar());

                foreach (var tType in SupportedTransformarTypes)
                    xmlReader.AddTransformer((DesignerTransformer)Activator.CreateInstance(tType));

                xmlReader.RootObject = this;
                xmlReader.UseDOM = false;
                xmlReader.Consume(stream);

                // Clearing the history after reading stops earlier edits from being undone against
                // the newly loaded objects.
                UndoManager.Clear();

                // The reader's own Result decides success even when no exception was thrown.
                OK = xmlReader.Result;
            }
            catch (Exception)
            {
                OK = false;
            }

            return OK;
        }

        /// <summary>
        /// Unlike Save, no transformers are added here; only the writer's built-in handling
        /// produces the copy data.
        /// </summary>
        public override bool SaveForCopy(Stream stream)
        {
            if (stream == null) return false;
            bool OK = true;

            try
            {
                var xmlEditor = new DesignerDocumentXmlWriter(this)
                {
                    RootElementName = "Sheet",
                    NodesGeneratedFirst = true,
                    Objects = this,
                };

                xmlEditor.Generate(stream);
            }
            catch (Exception)
            {
                OK = false;
            }

            return OK;
        }

        public override bool LoadForPaste(out GoCollection addObjs, out Dictionary<string, string> addObjUniqIDs,
                                          List<Dictionary<string, object>> vals, Stream stream, PointF offset, object rootObject = null)
        {
            // The out collections are assigned before the null check, so callers always receive
            // non-null, possibly empty, results.
            addObjs = new GoCollection();
            addObjUniqIDs = new Dictionary<string, string>();

            if (stream == null) return false;
            bool OK = true;
            bool inTransaction = false;

            try
            {
                // The whole paste runs inside one transaction so it can be undone as a single
                // step; inTransaction records whether an exception must abort it.
                StartTransaction();
                inTransaction = true;

                var xmlReader = new DesignerDocumentXmlReader(this);
                xmlReader.IsPaste = true;
                xmlReader.OffsetPoint = offset;
                xmlReader.ReplaceInfoList = vals;
                // With no rootObject given, pasted objects are consumed into this document itself.
                xmlReader.RootObject = (rootObject == null) ? this : rootObject;
                xmlReader.UseDOM = false;
                xmlReader.Consume(stream);

                // The transaction is finished before Result is checked, so a paste the reader
                // reports as failed is still committed; only an exception triggers the abort
                // below.
                FinishTransaction("LoadForPaste");
                inTransaction = false;

                OK = xmlReader.Result;

                // On failure the out values stay the empty collections created at the start.
                if (OK)
                {
                    addObjs = xmlReader.ConsumeObjects;
                    addObjUniqIDs = xmlReader.ReplaceUniqIDs;
                }
            }
            catch (Exception)
            {
                if (inTransaction)
                    AbortTransaction();
                OK = false;
            }

            return OK;
        }

        #endregion Save / Load ------------------------------------------------

        #region Core process --------------------------------------------------

        //! 해당 장치가 포함된 튜닝구역 노드들 얻기.
        public List<ZoneNode> GetTuningZonesContainsDevice(string devUID)
        {
            // Returns an empty list when no zone holds the device.
            var zones = new List<ZoneNode>();

            foreach (var obj in this)
            {
                var zone = obj as ZoneNode;
                if (zone != null)
                {
                    foreach (var dd in zone.Devices)
                    {
                        // The Contains check keeps a zone from being added twice when several of
                        // its devices share the UID; for example, a zone with two matching devices
                        // appears once.
                        if (dd.DeviceUID == devUID && (!zones.Contains(zone)))
                            zones.Add(zone);
                    }
                }
            }

            return zones;
        }

        //! 테이블에서 설정된 장치 채널 설정에 대한 실행취소(undoredo) 이력 제거.
        public bool RemoveChangeHistoryForDeviceChAssign(string devUID)
        {
            bool OK = true;

            try
            {
                // Working copy of the current undo position, decremented once for each removed
                // edit at or before that position.
                int undoIndex = UndoManager.UndoEditIndex;
                var delEdits = new List<GoUndoManagerCompoundEdit>();

                // 테이블에서 장치 채널을 수정한 이력 제거하기.
                for (int i = 0; i < UndoManager.AllEdits.Count; i++)
                {
                    var ce = UndoManager.AllEdits[i] as GoUndoManagerCompoundEdit;
                    if (ce != null)
                    {
                        bool isDelEdit = false;

                        // A compound edit is marked for removal if any of its sub-edits carries a
                        // value entry with object_type "zoneitem" and dev_uniq_id equal to devUID;
                        // the inner breaks stop at the first match.
                        foreach (GoChangedEventArgs oe in ce.AllEdits)
                        {
                            var dic = oe.NewValue as Dictionary<string, object>;
                            if (dic != null && dic.ContainsKey(DesignerDocument.UNDO_DATA_VALS))
                            {
                                var vals = dic[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
                                if (vals != null)
                                {
                                    foreach (var val in vals)
                                    {
                                        if (val.ContainsKey("object_type") && val["object_type"].ToString() == "zoneitem" &&
                                            val.ContainsKey("dev_uniq_id") && val["dev_uniq_id"].ToString() == devUID)
                                        {
                                            isDelEdit = true;
                                            break;
                                        }
                                    }

                                    if (isDelEdit) break;
                                }
                            }
                        }

                        if (isDelEdit)
                        {
                            delEdits.Add(ce);

                            // Only removals at or before the current index shift it; for example,
                            // index 4 with matches at 1, 3 and 6 gives a new index of 2.
                            if (i <= UndoManager.UndoEditIndex)
                                undoIndex--;
                        }
                    }
                }

                // Removal happens after the scan so the list is not changed while it is being
                // indexed.
                foreach (var ce in delEdits)
                    UndoManager.AllEdits.Remove(ce);

                // undo 인덱스 조정
                if (UndoManager.UndoEditIndex != undoIndex)
                {
                    // The undo manager's index is written through the non-public field
                    // "myCurrentEditIndex"; if no such field is found, the edits are still removed
                    // but the index is left unchanged.
                    var fi = UndoManager.GetType().GetField("myCurrentEditIndex",
                                                            System.Reflection.BindingFlags.Instance |
                                                            System.Reflection.BindingFlags.Static |
                                                            System.Reflection.BindingFlags.NonPublic |
                                                            System.Reflection.BindingFlags.SetField);

                    if (fi != null)
                        fi.SetValue(UndoManager, undoIndex);
                }

                // Lets listeners refresh their undo/redo state after the history has changed.
                NotifyUndoRedo();
            }
            catch (Exception)
            {
                OK = false;
            }

            return OK;
        }

        #endregion Core process -----------------------------------------------

        #region Event --------------------------------------------------

        //! 변경 값 적용(undo/redo)
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Each of the three custom hints goes to its own handler; every other hint falls
            // through to the base document.
            switch (e.Hint)
            {
                case (int)Hint.OBJECT_ADD:
                    ChangeValueObjectAdd(e, undo);
                    return;
                case (int)Hint.OBJECT_DELETE:
                    ChangeValueObjectDelete(e, undo);
                    return;
                case (int)Hint.ZONE_LABEL_SET:
                    ChangeValueZoneLabelSet(e, undo);
                    return;
                default:
                    base.ChangeValue(e, undo);
                    return;
            }
        }

        //! 오브젝트 추가(탈부착)
        private void ChangeValueObjectAdd(GoChangedEventArgs e, bool undo)
        {
            // The edit must carry both a key dictionary and a value list; if either is missing or
            // of the wrong type, the method returns without action.
            var dic = e.NewValue as Dictionary<string, object>;
            if (dic == null) return;

            if (!dic.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) return;
            if (!dic.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) return;

            var key = dic[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = dic[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;

            if (key == null) return;
            if (vals == null) return;

            // The flag is written into the stored key dictionary itself, so the history entry
            // keeps the latest undo/redo direction.
            if (key.ContainsKey("undoredo"))
                key["undoredo"] = undo;
            else
                key.Add("undoredo", undo);

            // Undoing an add requests a delete and redoing it requests an add; each request gets a
            // new GUID and names this document as the observer that receives SequenceNotify.
            if (undo)
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", key, vals, this);
            else
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", key, vals, this);
        }

        //! 오브젝트 제거(탈부착)
        private void ChangeValueObjectDelete(GoChangedEventArgs e, bool undo)
        {
            var dic = e.NewValue as Dictionary<string, object>;
            if (dic == null) return;

            if (!dic.ContainsKey(DesignerDocument.UNDO_DATA_KEY)) return;
            if (!dic.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) return;

            var key = dic[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = dic[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;

            if (key == null) return;
            if (vals == null) return;

            if (key.ContainsKey("undoredo"))
                key["undoredo"] = undo;
            else
                key.Add("undoredo", undo);

            // Mirror of the add handler: undoing a delete requests an add, and redoing it requests
            // a delete.
            if (undo)
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_add", key, vals, this);
            else
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_del", key, vals, this);
        }

        //! 구역 라벨 설정
        private void ChangeValueZoneLabelSet(GoChangedEventArgs e, bool undo)
        {
            // Undo reads OldValue and redo reads NewValue, so vals always holds the labels being
            // restored.
            var dic = undo ? (e.OldValue as Dictionary<string, object>) : (e.NewValue as Dictionary<string, object>);
            if (dic == null) return;

            if (!dic.ContainsKey(DesignerDocument.UNDO_DATA_VALS)) return;

            var vals = dic[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (vals == null) return;

            // The whole list goes to the connector with an empty key; per-zone notifications are
            // sent only if that call succeeds.
            if (ConnectorInterface.set("sc_cmd:zone", new Dictionary<string, object>(), vals))
            {
                if (0 < vals.Count)
                {
                    foreach (var val in vals)
                    {
                        // Entries without both "obj" and "zone_label", or whose "obj" is not a
                        // ZoneNode, are skipped.
                        if (val.ContainsKey("obj") && val.ContainsKey("zone_label"))
                        {
                            var zoneNode = val["obj"] as ZoneNode;
                            if (zoneNode != null)
                            {
                                string newLabel = val["zone_label"].ToString();

                                // Each zone gets its own notification whose single value entry
                                // contains only the new label.
                                var valsForNotify = new List<Dictionary<string, object>>();
                                var notifyVal = new Dictionary<string, object>();
                                notifyVal.Add("zone_label", newLabel);
                                valsForNotify.Add(notifyVal);

                                var notifyKey = new Dictionary<string, object>();
                                // A zone that cannot produce a notify key is updated but not
                                // announced.
                                if (zoneNode.GetNotifyKey(ref notifyKey))
                                    ConnectorInterface.notify("designer_notify_set_zone_label", notifyKey, valsForNotify);
                            }
                        }
                    }
                }
            }
        }

        #endregion Event -----------------------------------------------

        #region  ISequenceObserver(인터페이스) 이벤트 핸들러 --------------------

        //! <summary>
        //! Sequence에 요청했던 명령 중 완료된(또는 실패한) 명령 결과가 수신되면 호출됨.
        //! </summary>
        //! <param name="cmd">요청했던 명령</param>
        //! <param name="resultCode">결과 코드</param>
        //! <param name="key">개별 명령 요청 정보 Dictionary</param>
        //! <param name="vals">개별 명령 요청 정보 Dictionary List</param>
        //! <param name="progress">completed일 때 100 전송.</param>
        //! <param name="msg">sequence 처리 실패시 해당 메시지가 전달됨. 실패로 처리되도록 하려면 resultCode != 0 으로 수정됨.</param>
        public virtual bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals,
                                           int progress = 0, string msg = "")
        {
            // Returns false only for a null key or value list, or when the view manager's reply
            // handler reports failure.
            bool OK = true;
            if (key == null || vals == null) return false;

            // A nonzero result code returns true without touching the view, so failed commands
            // change nothing here.
            if (resultCode != 0) return OK;

            // Replies are forwarded only when the view manager is a TuningViewManager; other
            // commands, or any other view manager, leave OK true.
            var viewManager = ViewManager as TuningViewManager;
            if (viewManager != null)
            {
                if (cmd == "seqcmd_objects_add")
                    OK = viewManager.ReplyAddObject(key, vals);
                else if (cmd == "seqcmd_objects_del")
                    OK = viewManager.ReplyDelObject(key, vals);
            }

            return OK;
        }

        #endregion
    }
}
