/*
 * Device sheet for free configuration that saves and loads itself as XML, turns its own undo/redo
 * records into sequencer requests, and passes link and component changes on to the connector. Save
 * and Load register the document-level transformer, an image transformer and one instance of each
 * type in SupportedTransformarTypes, then stream the sheet. The copy and paste variants register
 * only the per-object transformers, and paste runs inside one transaction. RaiseChanged sets two
 * pending flags before the base call and sends the matching notifications on hints 105, 108 or
 * 110. ChangeValue sends undo/redo of the custom hints to handlers that swap old and new values
 * and submit the inverse command.
 */
using Northwoods.Go;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go.Xml;
using Designer.Sequence;
using Designer.Common;
using Designer.Connector;
using System.Xml.Linq;
using System.Drawing;

namespace Designer.Diagram
{
    /// <summary>
    /// Every sequencer request made in this class passes this document as its last argument, and
    /// SequenceNotify handles the results of the add, delete, type-edit and card-edit commands.
    /// </summary>
    [Serializable]
    class DeviceFreeConfigDocument : DeviceDocument, ISequenceObserver
    {
        /// <summary>
        /// ブロック全体PIN設定有効かどうかのフラグ
        /// </summary>
        private bool m_blockProtect = false;

        /// <summary>
        /// ブロック全体PIN設定値コード
        /// </summary>
        private string m_blockPinCode = string.Empty;

        /// <summary>
        /// リンク変更があったかどうかのフラグ
        /// </summary>
        private bool m_linkChanged = false;

        /// <summary>
        /// コンポーネントが追加されたかどうかのフラグ
        /// </summary>
        private bool m_cptAdded;

        /// <summary>
        /// A new list is built on each get, so a caller may change the returned list without
        /// affecting the document.
        /// </summary>
        public override List<Type> SupportedObjectTypes { get { return new List<Type>() { typeof(ProcessorComponentNode), typeof(TextNode), typeof(ComponentBlock), typeof(Transmitter), typeof(Receiver) }; } }

        /// <summary>
        /// Each type listed here must derive from DesignerTransformer and have a public
        /// parameterless constructor, because Save, Load, SaveForCopy and LoadForPaste create the
        /// instances with Activator.CreateInstance and then cast them.
        /// </summary>
        protected override List<Type> SupportedTransformarTypes { get { return new List<Type>() { typeof(ProcessorComponentTransformar), typeof(TransmitterTransformar), typeof(ReceiverTransformar), typeof(ComponentBlockTransformar), typeof(ComponentBlockInterfaceTransformar), typeof(PortTransformar), typeof(LinkTransformar), typeof(TextTransformar) }; } }
        
        /// <summary>
        /// ブロック全体のロック
        /// </summary>
        public virtual string BlockPinCode
        {
            // Plain field access with no checks; setting it records no undo step and raises no
            // change. DeviceFreeConfigDocumentTransformar writes it to XML and reads it back as
            // the block_pincode attribute.
            get
            {
                return m_blockPinCode;
            }
            set
            {
                m_blockPinCode = value;
            }
        }
        /// <summary>
        /// ブロック全体のPINロック
        /// </summary>
        public virtual bool BlockLockStatus
        {
            // Plain field access like BlockPinCode; it is stored in XML as the block_protect
            // attribute, and ChangeValueLockComponentBlock writes the backing field directly on
            // undo and redo.
            get
            {
                return m_blockProtect;
            }
            set
            {
                m_blockProtect = value;
            }
        }

        //--------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// プロパティ初期化
        /// </summary>
        public DeviceFreeConfigDocument()
        {
        }

        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool Save(Stream stream)
        {
            // A null stream returns false before any writer is created.
            if (stream == null) { return false; }
            bool result = true;
            try
            {
                var writer = new DesignerDocumentXmlWriter(this);
                // The XML root element is named Sheet; Load expects the same layout.
                writer.RootElementName = "Sheet";

                // xml file　key add..important
                writer.AddTransformer(new DeviceFreeConfigDocumentTransformar());
                // A full save adds the document-level transformer, which writes the model name and
                // block PIN attributes, and the image transformer before the per-object ones.
                // SaveForCopy leaves both out, so copied data carries no sheet-level attributes.
                writer.AddTransformer(new ImageTransformar());
                foreach (var type in SupportedTransformarTypes)
                {
                    // A fresh transformer instance is created per type on every save, so no
                    // transformer state carries over from one save to the next.
                    writer.AddTransformer((DesignerTransformer)Activator.CreateInstance(type));
                }

                //Create connector　for value of <object>　must be created first if create relation line
                writer.NodesGeneratedFirst = true;

                // The writer enumerates the document itself as its object collection.
                writer.Objects = this;
                writer.Generate(stream);


            }
            catch (Exception ex)
            {
                // Any exception thrown while building or writing the XML is caught and reported to
                // the caller only as false.
                result = false;
            }

            return result;


        }

        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool Load(Stream stream)
        {
            if (stream == null) { return false; }
            bool result = true;
            try
            {
                // Clear empties the document before reading, so a load replaces the content
                // instead of merging into it. Because Clear runs inside the try, a failure later
                // in the load leaves the sheet empty.
                Clear();

                // Reading uses the document-specific reader, but it registers the same transformer
                // set as Save, so every element Save writes has a matching transformer here.
                var reader = new DeviceFreeConfigDocumentXmlReader(this);
                reader.AddTransformer(new DeviceFreeConfigDocumentTransformar());
                reader.AddTransformer(new ImageTransformar());
                foreach (var type in SupportedTransformarTypes)
                {
                    reader.AddTransformer((DesignerTransformer)Activator.CreateInstance(type));
                }

                // Objects read from the stream are attached to this document as the root.
                reader.RootObject = this;
                reader.UseDOM = false;
                reader.Consume(stream);

                // The undo history is cleared after reading, so the objects added during the load
                // cannot be undone as if they were user edits.
                UndoManager.Clear();
                // When no exception occurs, success depends only on the reader's own Result.
                result = reader.Result;
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        /// <param name="stream"></param>
        /// <returns></returns>
        public override bool SaveForCopy(Stream stream)
        {
            // Same null-stream rule as Save.
            if (stream == null) { return false; }

            bool result = true;
            try
            {
                // Writes the same Sheet root as Save, but only the per-object transformers are
                // registered. The output holds the objects without the document's model and PIN
                // attributes.
                var writer = new DesignerDocumentXmlWriter(this);
                writer.RootElementName = "Sheet";

                foreach (var type in SupportedTransformarTypes)
                {
                    writer.AddTransformer((DesignerTransformer)Activator.CreateInstance(type));
                }
                //Create connector　for value of <object>　must be created first if create relation line
                writer.NodesGeneratedFirst = true;

                writer.Objects = this;
                writer.Generate(stream);


            }
            catch (Exception ex)
            {
                // As in Save, any exception becomes a false result.
                result = false;
            }

            return result;

        }

        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override bool LoadForPaste(out GoCollection addObjs, out Dictionary<string, string> addObjUniqIDs, List<Dictionary<string, object>> vals, Stream stream, PointF offset, object rootObject = null)
        {
            // Both out parameters get empty collections before any check. Callers therefore
            // receive non-null values even when the method returns false, including the
            // null-stream case.
            addObjs = new GoCollection();
            addObjUniqIDs = new Dictionary<string, string>();
            if (stream == null) { return false; }

            bool result = true;
            try
            {
                // Everything the paste adds is grouped into one transaction. The finally block
                // always closes it, even after an exception, under the name LoadForPaste.
                StartTransaction();
                var reader = new DeviceFreeConfigDocumentXmlReader(this);
                // Paste mode, together with the offset set next, tells the reader to place the
                // objects shifted by the given offset instead of at their stored positions.
                reader.IsPaste = true;
                //オフセットを設定する
                reader.OffsetPoint = offset;

                // The caller's replacement entries go to the reader. After a successful read,
                // ReplaceUniqIDs hands back the resulting ID mapping.
                reader.ReplaceInfoList = vals;

                // Only the per-object transformers are registered, matching what SaveForCopy
                // writes.
                foreach (var type in SupportedTransformarTypes)
                {
                    reader.AddTransformer((DesignerTransformer)Activator.CreateInstance(type));
                }


                // A caller-supplied rootObject receives the pasted objects; when it is null, the
                // document itself does.
                reader.RootObject = rootObject == null ? this : rootObject;
                reader.UseDOM = false;
                reader.Consume(stream);


                result = reader.Result;
                

                // The consumed objects and the ID map are returned only on success. On failure the
                // caller keeps the empty collections assigned at the start.
                if (result)
                {
                    addObjs = reader.ConsumeObjects;

                    addObjUniqIDs = reader.ReplaceUniqIDs;
                }

            }
            catch (Exception e)
            {
                result = false;
            }
            finally
            {
                FinishTransaction("LoadForPaste");
            }


            return result;
        }

        /// <summary>
        /// オブジェクトが指定位置から避けるかどうかを取得します
        /// </summary>
        public override bool IsAvoidable(GoObject obj)
        {
            //フリーグラフでは、選択されたリンクの接続元ノードとリンク、選択リンクを、避けるように動かす
            if (CalculatingLink != null && CalculatingLink.Parent != obj.Parent)
            {
                // While a link is being calculated, only objects that share that link's parent may
                // move aside; all others stay where they are. When no link is being calculated,
                // the base rule decides.
                return false;
            }

            return base.IsAvoidable(obj);
        }
        /// <summary>
        /// 指定オブジェクトが避ける矩形を取得する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override RectangleF GetAvoidableRectangle(GoObject obj)
        {
            // Starts empty, but every branch below assigns a value.
            RectangleF rect = RectangleF.Empty;

            if (obj is DesignerNode)
            {
                DesignerNode node = obj as DesignerNode;
                if (node != null)
                {
                    // Designer nodes report their BaseBounds as the area to keep clear; every
                    // other object uses the rectangle from the base class.
                    rect = node.BaseBounds;
                }
                else
                {
                    rect = base.GetAvoidableRectangle(obj);
                }
            }
            else
            {
                rect = base.GetAvoidableRectangle(obj);
            }

            return rect;
        }

        /// <summary>
        /// Custom change hints for undo records. ChangeValue compares e.Hint against these same
        /// numbers written as literals (Object is 10504, Component 10505, Port 10506, Link 10507,
        /// Sheet 10508), so a change here must also be made there.
        /// </summary>
        public enum Hint : int
        {
            HintStart = 10504,
            Object = HintStart,
            Component = 10505,
            Port = 10506,
            Link = 10507,
            Sheet = 10508,
            HistLast = Sheet
        }
        /// <summary>
        /// Sub-hints used with Hint, as dispatched in ChangeValue: Add and Del go with Object,
        /// EditComponentType and EditComponentCard with Component, EditPortLabel with Port, Relink
        /// with Link, and LockComponentBlock with Sheet.
        /// </summary>
        public enum SubHint : int
        {
            SubHintStart = 10001,
            Add = SubHintStart,
            Del = 10002,
            EditComponentType = 10003,
            EditComponentCard = 10004,
            EditPortLabel = 10005,
            Relink = 10006,
            LockComponentBlock = 10007,
            SubHintLast = LockComponentBlock
        }
        public override void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            // During a load the flags are left alone and the change goes straight to the base
            // class, so reading a file never triggers link or component notifications.
            if (Loading)
            {
                base.RaiseChanged(hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect);
                return;
            }

            //　リンクメッセージの通知(デバイスフリーコンフィグだけここでメッセージ通知する)

            //----------------------
            //　メッセージにより、前処理　set
            //----------------------
            //　追加されたか
            if (hint == 902 && obj is ProcessorComponentNode)
            {
                // Hint 902 with a ProcessorComponentNode as obj, or hint 901 with sub-hint 1051
                // carrying one as newVal, marks a pending component add. In a dummy document the
                // flag is never set.
                if (!IsDummyDocument && obj is ProcessorComponentNode)
                {
                    m_cptAdded = true;
                }

            }
            else if (hint == 901 && subhint == 1051 && newVal is ProcessorComponentNode)
            {
                if (!IsDummyDocument && newVal is ProcessorComponentNode)
                {
                    m_cptAdded = true;
                }
            }
            else if (hint == 902 && obj is DesignerGroup)
            {
                // A group counts as a link change only if it contains at least one Link. Once the
                // flag is true it stays true until OnFinishedForLinkChange clears it, so a later
                // group without links cannot reset it.
                DesignerGroup group = obj as DesignerGroup;
                if (group != null)
                {
                    GoCollection links = group.GetTypeMatchObjects(group, typeof(Link));
                    if (!m_linkChanged)
                    {
                        m_linkChanged = (0 < links.Count) ? true : false;
                    }
                }
            }
            else if (hint == 901 && subhint == 1051 && newVal is DesignerGroup)
            {
                DesignerGroup group = newVal as DesignerGroup;
                if (group != null)
                {
                    GoCollection links = group.GetTypeMatchObjects(group, typeof(Link));
                    if (!m_linkChanged)
                    {
                        m_linkChanged = (0 < links.Count) ? true : false;
                    }
                }
            }
            else if (hint == 903 && obj is DesignerGroup)
            {
                // Same link check, here for hint 903 with the group in obj.
                DesignerGroup group = obj as DesignerGroup;
                if (group != null)
                {
                    GoCollection links = group.GetTypeMatchObjects(group, typeof(Link));
                    if (!m_linkChanged)
                    {
                        m_linkChanged = (0 < links.Count) ? true : false;
                    }
                }
            }
            else if (hint == 901 && subhint == 1052 && oldVal is DesignerGroup)
            {
                // Same link check, here for hint 901 with sub-hint 1052, where the group comes
                // from oldVal.
                DesignerGroup group = oldVal as DesignerGroup;
                if (group != null)
                {
                    GoCollection links = group.GetTypeMatchObjects(group, typeof(Link));
                    if (!m_linkChanged)
                    {
                        m_linkChanged = (0 < links.Count) ? true : false;
                    }
                }
            }
            else if (hint == 901 && subhint == 1709)
            {
                // Sub-hints 1709 and 1710 with a Link as newVal set the flag directly, with no
                // count needed.
                if (newVal is Link)
                {
                    if (!m_linkChanged)
                    {
                        m_linkChanged = true;
                    }
                }

            }
            else if (hint == 901 && subhint == 1710)
            {
                if (newVal is Link)
                {
                    if (!m_linkChanged)
                    {
                        m_linkChanged = true;
                    }
                }

            }

            //　親クラスの処理
            base.RaiseChanged(hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect);


            //----------------------
            //　メッセージにより、後処理　set
            //----------------------

            if (hint == 105 || hint == 108 || hint == 110)
            {
                // Runs after the base class has handled the change. Hints 105, 108 and 110 each
                // send a pending link notification, but a pending component add is sent only on
                // 105. A component added before a 108 therefore stays pending until a later 105.
                if (m_linkChanged)
                {
                    OnFinishedForLinkChange();
                }

                if (m_cptAdded && hint == 105)
                {
                    OnFinishedForComponentAdd();
                }
            }

        }

        /// <summary>
        /// リンク変更完了後のイベントを通知する
        /// </summary>
        /// <returns></returns>
        protected virtual void OnFinishedForLinkChange()
        {
            // The flag is cleared first, so a batch of link changes produces one notification.
            m_linkChanged = false;

            // The view manager is told the sheet ID when one exists; the connector is notified in
            // every case.
            if (ViewManager != null)
            {
                ViewManager.OnLinkChanged(SheetUniqueID);
            }

            //リンクが変わったのでコネクタにメッセージを投げる
            NotifyLinkChanged();
        }

        /// <summary>
        /// コンポーネント追加完了後のイベントを通知する
        /// </summary>
        /// <returns></returns>
        protected virtual void OnFinishedForComponentAdd()
        {
            // The flag is cleared before the lookup, so if no device data is found the add is
            // dropped and not retried.
            m_cptAdded = false;

            //コンポーネントが変わったのでコネクタにメッセージを投げる
            var devTemp = GlobalTemporaryInstance.instance().GetDeviceData(this.DeviceUID);
            // The device data is looked up by DeviceUID. Its LastComponentID is sent together with
            // the device ID as the single key entry of an sc_cmd:dev set call with an empty
            // parameter dictionary.
            if(devTemp != null)
            {
                var pList = new Dictionary<string, object>();
                pList.Add("dev_uniq_id", DeviceUID);
                pList.Add("dev_last_component_id", devTemp.LastComponentID);

                var keyList = new List<Dictionary<string, object>>();
                keyList.Add(pList);

                ConnectorInterface.set("sc_cmd:dev", new Dictionary<string, object>(), keyList);
            }
        }

        /// <summary>
        /// リンク変更が通知する
        /// </summary>
        /// <returns></returns>
        protected bool NotifyLinkChanged()
        {
            // Sends designer_notify_link_change with the sheet ID and device ID and an empty value
            // list. It always returns true.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(@"sheet_uniq_id", SheetUniqueID);
            parameters.Add(@"dev_uniq_id", DeviceUID);

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

            ConnectorInterface.notify(@"designer_notify_link_change", parameters, vals);

            return true;
        }

        #region Undo,Redoへの対応
        /// <summary>
        /// Undo / Redo 実行時のハンドラ
        /// </summary>
        /// <param name="e"></param>
        /// <param name="undo"></param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Sends undo/redo of the custom Hint/SubHint pairs to their handlers; for example,
            // hint 10505 with sub-hint 10004 goes to ChangeValueComponentEditCard. Any other pair,
            // including an unknown sub-hint under a known hint, falls back to the base class.
            if (e.Hint == 10504)
            {
                if (e.SubHint == 10001)
                {
                    ChangeValueObjectAdd(e, undo);
                }
                else if (e.SubHint == 10002)
                {
                    ChangeValueObjectDel(e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }
            }
            else if (e.Hint == 10505)
            {
                if (e.SubHint == 10003)
                {
                    ChangeValueComponentEditType(e, undo);
                }
                else if (e.SubHint == 10004)
                {
                    ChangeValueComponentEditCard(e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }
            }
            else if (e.Hint == 10506)
            {
                if (e.SubHint == 10005)
                {
                    ChangeValuePortEditLabel(e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }
            }
            else if (e.Hint == 10507)
            {
                if (e.SubHint == 10006)
                {
                    ChangeValueLinkRelink(e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }
            }
            else if (e.Hint == 10508)
            {
                if (e.SubHint == 10007)
                {
                    ChangeValueLockComponentBlock(e, undo);
                }
                else
                {
                    base.ChangeValue(e, undo);
                }
            }
            else
            {
                base.ChangeValue(e, undo);
            }
        }

        private void ChangeValueObjectAdd(GoChangedEventArgs e, bool undo)
        {
            // Every handler expects e.NewValue to be a dictionary holding a key dictionary under
            // UNDO_DATA_KEY and an entry list under UNDO_DATA_VALS. If either is missing or has
            // another type, the handler does nothing.
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            // The key records whether this is an undo (true) or a redo (false). It is written into
            // the stored dictionary itself, so each undo or redo overwrites the previous value.
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var tmpRe = new List<Dictionary<string, object>>();
            if (undo)
            {
                //　undo/redo用データ作成
                foreach (var value in vals)
                {
                    // On undo, an entry with labels has label and new:label swapped in a copy, and
                    // both keys must be present because both are read. The stored record keeps its
                    // original order, so a later redo still sees it unchanged. Other entries pass
                    // through as they are.
                    if (value.ContainsKey("label") || value.ContainsKey("new:label"))
                    {
                        var label = value["label"].ToString();
                        var newlabel = value["new:label"].ToString();
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic["label"] = newlabel;
                        tmpDic["new:label"] = label;
                        tmpRe.Add(tmpDic);
                    }
                    else
                    {
                        tmpRe.Add(value);
                    }

                }
            }
            else
            {
                // A redo reuses the recorded list unchanged.
                tmpRe = vals;
            }

            if (undo)
            {
                // Undoing an add sends a delete and a redo sends the add again. Each request gets
                // a new GUID and this document as the observer.
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_objects_del", key, tmpRe, this);
            }
            else
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_objects_add", key, tmpRe, this);
            }

        }

        private void ChangeValueObjectDel(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            // Mirror of the add handler, without label swapping: undo re-adds the deleted objects,
            // redo deletes them again, and both use the recorded list unchanged.
            if (undo)
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_objects_add", key, vals, this);
            }
            else
            {
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_objects_del", key, vals, this);
            }
        }


        private void ChangeValueComponentEditType(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var tmpRe = new List<Dictionary<string, object>>();
            if (undo)
            {

                //　undo/redo用データ作成
                foreach (var value in vals)
                {
                    // On undo, an entry holding a type name, a component name or a sub-list has
                    // all three old/new pairs swapped in a copy, so all six keys must be present.
                    // Connection entries switch between del_cpt_connect and add_cpt_connect with
                    // an empty value. Port address entries have port_addr_info and
                    // new:port_addr_info swapped as strings. Entries that match none of these are
                    // not put in the undo request.
                    if (value.ContainsKey("object_type_name") || value.ContainsKey("new:object_type_name") ||
                        value.ContainsKey("cptName") || value.ContainsKey("new:cptName") ||
                        value.ContainsKey("list") || value.ContainsKey("new:list"))
                    {
                        var typename = value["object_type_name"].ToString();
                        var newtypename = value["new:object_type_name"].ToString();
                        var cptname = value["cptName"].ToString();
                        var newcptname = value["new:cptName"].ToString();
                        var list = value["list"] as List<Dictionary<string, object>>;
                        var newlist = value["new:list"] as List<Dictionary<string, object>>;

                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic["object_type_name"] = newtypename;
                        tmpDic["new:object_type_name"] = typename;
                        tmpDic["cptName"] = newcptname;
                        tmpDic["new:cptName"] = cptname;
                        tmpDic["list"] = newlist;
                        tmpDic["new:list"] = list;
                        
                        tmpRe.Add(tmpDic);
                    }
                    else if (value.ContainsKey("del_cpt_connect"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("del_cpt_connect");
                        tmpDic.Add("add_cpt_connect", "");

                        tmpRe.Add(tmpDic);

                    }
                    else if (value.ContainsKey("add_cpt_connect"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("add_cpt_connect");
                        tmpDic.Add("del_cpt_connect", "");

                        tmpRe.Add(tmpDic);
                        
                    }
                    else if(value.ContainsKey("new:port_addr_info") || value.ContainsKey("port_addr_info"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic["new:port_addr_info"] = value["port_addr_info"].ToString();
                        tmpDic["port_addr_info"] = value["new:port_addr_info"].ToString();

                        tmpRe.Add(tmpDic);
                    }
                }
            }
            else
            {
                tmpRe = vals;
            }

            // Both directions send the same type-edit command. The direction shows only in the
            // swapped values and the undoredo key.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_components_type_edit", key, tmpRe, this);

        }

        private void ChangeValueComponentEditCard(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var tmpRe = new List<Dictionary<string, object>>();
            if (undo)
            {

                //　undo/redo用データ作成
                foreach (var value in vals)
                {
                    // An add marker becomes del and a del marker becomes add. Any other entry is
                    // treated as a card rename: it must hold cardName and new:cardName, which are
                    // swapped.
                    if (value.ContainsKey("add"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("add");
                        tmpDic.Add("del", "");
                        tmpRe.Add(tmpDic);
                    }
                    else if (value.ContainsKey("del"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("del");
                        tmpDic.Add("add", "");
                        tmpRe.Add(tmpDic);
                    }
                    else
                    {
                        var cardname = value["cardName"].ToString();
                        var newcardname = value["new:cardName"].ToString();
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic["cardName"] = newcardname;
                        tmpDic["new:cardName"] = cardname;
                        tmpRe.Add(tmpDic);
                    }
                }
            }
            else
            {
                tmpRe = vals;
            }

            // Both directions send the same card-edit command.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_components_card_edit", key, tmpRe, this);

        }

        private void ChangeValuePortEditLabel(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var tmpRe = new List<Dictionary<string, object>>();
            if (undo)
            {

                //　undo/redo用データ作成
                foreach (var value in vals)
                {
                    // Every entry must hold label and new:label. On undo, an entry with label X
                    // and new:label Y is sent with label Y and new:label X.
                    var label = value["label"].ToString();
                    var newlabel = value["new:label"].ToString();
                    var tmpDic = new Dictionary<string, object>(value);
                    tmpDic["label"] = newlabel;
                    tmpDic["new:label"] = label;
                    tmpRe.Add(tmpDic);
                }
            }
            else
            {
                tmpRe = vals;
            }

            // Both directions send the same label-edit command.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_ports_label_edit", key, tmpRe, this);

        }
        
        private void ChangeValueLinkRelink(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var tmpRe = new List<Dictionary<string, object>>();
            if (undo)
            {
                foreach (var value in vals)
                {

                    // On undo, connection markers are switched as in the type edit; entries
                    // without a marker are sent unchanged.
                    if (value.ContainsKey("del_cpt_connect"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("del_cpt_connect");
                        tmpDic.Add("add_cpt_connect", "");

                        tmpRe.Add(tmpDic);

                    }
                    else if (value.ContainsKey("add_cpt_connect"))
                    {
                        var tmpDic = new Dictionary<string, object>(value);
                        tmpDic.Remove("add_cpt_connect");
                        tmpDic.Add("del_cpt_connect", "");

                        tmpRe.Add(tmpDic);

                    }
                    else
                    {
                        tmpRe.Add(value);
                    }
                }
            }
            else
            {
                tmpRe = vals;
            }

            // Both directions send the same relink command.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), @"seqcmd_component_link_relink", key, tmpRe, this);

        }

        //--------------------------------------------------------
        /// <summary>
        /// Undo/Redoの変更
        /// ブロック全体PINロックの変更
        /// </summary>
        /// <param name="e"></param>
        /// <param name="undo"></param>
        private void ChangeValueLockComponentBlock(GoChangedEventArgs e, bool undo)
        {
            var newValue = e.NewValue as Dictionary<string, object>;
            if (newValue == null) { return; }
            if (!newValue.ContainsKey(UNDO_DATA_KEY) || !newValue.ContainsKey(UNDO_DATA_VALS)) { return; }

            var key = newValue[UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = newValue[UNDO_DATA_VALS] as List<Dictionary<string, object>>;
            if (key == null || vals == null) { return; }

            //　値の取得
            Dictionary<string, object> bData = vals.First();
            // Only the first entry of vals is read. It must hold enable, new:enable, pin_code and
            // new:pin_code, or the change is ignored.
            if (bData == null) { return; }
            // valueにenable,new:enable, pin_code,new:pin_codeのキー持つこと
            if (!bData.ContainsKey("enable") || !bData.ContainsKey("new:enable") ||
                !bData.ContainsKey("pin_code") || !bData.ContainsKey("new:pin_code")) { return; }

            bool tmpRe = true;
            // enable must parse as a Boolean before either direction is applied, so this acts as a
            // format check on the record.
            if (!Boolean.TryParse(bData["enable"].ToString(), out tmpRe)) { return; }

            if (undo)
            {
                // Undo restores the old lock flag and PIN code, and redo applies the new ones.
                // Both write the fields directly without raising a change. If parsing fails,
                // TryParse has already set m_blockProtect to false, and the PIN code keeps its
                // current value.
                if (!Boolean.TryParse(bData["enable"].ToString(), out m_blockProtect)) { return; }
                m_blockPinCode = bData["pin_code"].ToString();
            }
            else
            {
                if (!Boolean.TryParse(bData["new:enable"].ToString(), out m_blockProtect)) { return; }
                m_blockPinCode = bData["new:pin_code"].ToString();
            }
        }
        #endregion Undo,Redoへの対応


        #region シーケンス(送受信先
        //--------------------------------------------------------
        /// <summary>
        /// Sequenceのmode変更
        /// </summary>
        /// <param name="cmd">コマンド</param>
        /// <param name="resultCode">結果コード</param>
        /// <param name="key">キー情報</param>
        /// <param name="vals">編集リスト</param>
        /// <param name="progress">プログレス</param>
        /// <param name="msg">メッセージ</param>
        /// <returns></returns>
        public virtual bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key, List<Dictionary<string, object>> vals, int progress = 0, string msg = "")
        {
            bool ret = true;

            // A null key or null vals gives false. Result code 0x80000000 gives false and code 1
            // gives true, both without reaching the view manager; any other code goes on to the
            // dispatch below.
            if (vals == null || key == null) { return false; }
            if (resultCode == 0x80000000) { return false; }
            if (resultCode == 1) { return true; }

            // Replies for add, delete, type edit and card edit go to the DeviceViewManager, whose
            // return value becomes the result. Any other command, or a view manager that is
            // missing or of another type, returns true.
            DeviceViewManager mgr = ViewManager as DeviceViewManager;
            if (mgr != null)
            {
                if (cmd == @"seqcmd_objects_add")
                {
                    ret = mgr.ReplyAddObject(key, vals);
                }
                else if (cmd == @"seqcmd_objects_del")
                {
                    ret = mgr.ReplyDelObject(key, vals);
                }
                else if (cmd == @"seqcmd_components_type_edit")
                {
                    ret = mgr.ReplyEditComponentType(key, vals);
                }
                else if (cmd == @"seqcmd_components_card_edit")
                {
                    ret = mgr.ReplyEditComponentCard(key, vals);
                }
            }

            return ret;
        }
        #endregion シーケンス(送受信先
    }
}
