/*
 * Keeps a DME sheet document that tracks which audio-mode component node is paired with which
 * control-mode node for pin linking. Pairs are rebuilt after each load by matching component
 * addresses. After that they change only through AddComponentPair and DelComponentPair, which
 * raise change events carrying both nodes. ChangeValue handles those events on undo and redo by
 * reversing or replaying the pair edit. It also forwards parameter-set and snapshot edits of
 * control components to the sequencer, swapping old and new values on undo. Saving and loading run
 * an XML writer and reader fed with document, image and per-type transformers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Xml;
using DeviceFreeConfigDocumentXmlReader =
    Designer.Diagram.DeviceFreeConfigDocumentXmlReader;
using Designer.Common;
using Designer.Sequence;

namespace Designer.Diagram
{
    /// <summary>
    /// DME制御、音声共通Document
    /// </summary>
    [Serializable]
    internal class DMEDocument : DeviceFreeConfigDocument
    {

        #region "レイヤ連動"

        /// <summary>
        /// Defaults to true and has no logic of its own; it is read and written only through
        /// LayerLink in this class.
        /// </summary>
        private bool m_layerLink = true;

        /// <summary>
        /// レイヤリンク 
        /// </summary>
        public bool LayerLink
        {
            get { return m_layerLink; }
            set { m_layerLink = value; }
        }

        #endregion

        #region "ピン連動対象のコンポーネントペア情報"

        /// <summary>
        /// Maps each audio-mode node to its linked control-mode node. Because keys are unique, an
        /// audio node has at most one partner. Nothing stops two audio nodes from sharing one
        /// control node, and reverse lookups then return the first match in enumeration order.
        /// </summary>
        private Dictionary<ProcessorComponentNode, ProcessorComponentNode> m_cptPairs =
            new Dictionary<ProcessorComponentNode, ProcessorComponentNode>();

        #endregion

        #region "変更通知メッセージ"

        #region "UNDO_DATA_KEY"

        /// <summary>
        /// UNDO_DATA用コンポーネント情報
        /// </summary>
        public static readonly string UNDO_DATA_AUDIO = "audio";

        /// <summary>
        /// UNDO_DATA用コントロール情報
        /// </summary>
        public static readonly string UNDO_DATA_CONTROL = "control";

        #endregion

        #region "DMEHint"

        /// <summary>
        /// AudioDocumentHint
        /// </summary>
        public enum DMEHint : int {
            /// <summary>
            /// Both bounds hold the same value. The pair events raised in this class, and matched
            /// in ChangeValue, use the literal 10505 rather than a member of this enum.
            /// </summary>
            HintStart       = 10509,
            HintLast        = 10509
        }

        #endregion

        #region "DMESubHint"

        /// <summary>
        /// AudioDocumentSubHint
        /// </summary>
        public enum DMESubHint : int
        {
            /// <summary>
            /// SubHintStart and SubHintLast alias the first and last real sub-hints. The four
            /// working members therefore span 10008 to 10011, and these are the values ChangeValue
            /// dispatches on.
            /// </summary>
            SubHintStart        = 10008,
            AddComponentPair    = 10008,
            DelComponentPair    = 10009,
            SetCtrlPrmSet       = 10010,
            SetCtrlSnapshot     = 10011,
            SubHintLast         = 10011
        }

        #endregion

        #region "変更通知:ピン連動対象のコンポーネント追加"

        /// <summary>
        /// Replays an AddComponentPair change: undo removes the pair keyed by the audio node, and
        /// redo adds it again. A payload is ignored if it is not the object-keyed dictionary built
        /// by AddComponentPair, lacks either key, or holds a value that is not a node.
        /// </summary>
        private void ChangeValueComponentPairAdd(GoChangedEventArgs e, bool undo)
        {
            var data = e.NewValue as Dictionary<object, object>;
            if (data == null)
            {
                return;
            }

            if (!data.ContainsKey(UNDO_DATA_AUDIO) || !data.ContainsKey(UNDO_DATA_CONTROL))
            {
                return;
            }

            var audio   = data[UNDO_DATA_AUDIO]   as ProcessorComponentNode;
            var control = data[UNDO_DATA_CONTROL] as ProcessorComponentNode;

            if (audio == null || control == null)
            {
                return;
            }

            if (undo == true)
            {
                m_cptPairs.Remove(audio);
                return;
            }
            // Dictionary.Add throws if the audio node is already a key, so a redo depends on the
            // earlier undo having removed it.
            m_cptPairs.Add(audio, control);
        }

        #endregion

        #region "変更通知:ピン連動対処のコンポーネント削除"

        /// <summary>
        /// Mirrors ChangeValueComponentPairAdd: undo restores the pair and redo removes it again.
        /// When DelComponentPair matched no pair it records a null audio node. That payload fails
        /// the null check here, so the event leaves the map unchanged.
        /// </summary>
        private void ChangeValueComponentPairDel(GoChangedEventArgs e, bool undo)
        {
            var data = e.NewValue as Dictionary<object, object>;
            if (data == null)
            {
                return;
            }

            if (!data.ContainsKey(UNDO_DATA_AUDIO) || !data.ContainsKey(UNDO_DATA_CONTROL))
            {
                return;
            }

            var audio   = data[UNDO_DATA_AUDIO]   as ProcessorComponentNode;
            var control = data[UNDO_DATA_CONTROL] as ProcessorComponentNode;

            if (audio == null || control == null)
            {
                return;
            }

            if (undo == true)
            {
                m_cptPairs.Add(audio, control);
                return;
            }
            m_cptPairs.Remove(audio);
        }

        #endregion

        #region "変更通知:制御＞パラメータセットの編集"

        /// <summary>
        /// Turns an undone or redone parameter-set edit into a new sequencer request instead of
        /// changing state here. The payload must be a string-keyed dictionary with a key dictionary
        /// under UNDO_DATA_KEY and a list of value rows under UNDO_DATA_VALS; otherwise nothing
        /// happens.
        /// </summary>
        private void ChangeValueControlParameterSetEdit(GoChangedEventArgs e, bool undo)
        {
            var data = e.NewValue as Dictionary<string, object>;
            if (data == null)
            {
                return;
            }

            if (!data.ContainsKey(DesignerDocument.UNDO_DATA_KEY) ||
                !data.ContainsKey(DesignerDocument.UNDO_DATA_VALS))
            {
                return;
            }
            
            var key  = data[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = data[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;

            if (key == null || vals == null)
            {
                return;
            }

            // Writes the direction into the key dictionary held by the change event itself, so the
            // command receives true for undo and false for redo. The same dictionary is
            // overwritten on every replay.
            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var newVals = new List<Dictionary<string, object>>();
            // On undo each row is copied and its two bundles are swapped, so the command reapplies
            // the old one. Example: a row with d:prmSetBundle = A and new:d:prmSetBundle = B is
            // sent with d:prmSetBundle = B and new:d:prmSetBundle = A. Every row must contain both
            // keys, or the indexer throws.
            if (undo)
            {
                foreach (var val in vals)
                {
                    var old = val["d:prmSetBundle"] as byte[];
                    var nev = val["new:d:prmSetBundle"] as byte[];

                    // Working on a copy keeps the rows stored in the undo record in their original
                    // orientation for a later redo.
                    var newVal = new Dictionary<string, object>(val);
                    newVal["d:prmSetBundle"] = nev;
                    newVal["new:d:prmSetBundle"] = old;
                    
                    newVals.Add(newVal);
                }
            }
            else
            {
                // Redo sends the recorded rows unchanged, so the new bundle is the one to apply.
                newVals = vals;
            }

            // Each replay gets a fresh request GUID, and this document is passed as the last
            // argument.
            SequencerInstance.instance().Request(
                GuidCreator.NewGuid(),
                                            "seqcmd_dme_ctrl_prmset_cpt_edit",
                                            key,
                                            newVals,
                                            this);
        }

        #endregion
        
        #region "変更通知:制御＞呼び出し専用享受の編集"

        /// <summary>
        /// Follows the same flow as ChangeValueControlParameterSetEdit for snapshot edits, but
        /// swaps the snapshot index along with the bundle.
        /// </summary>
        private void ChangeValueControlSnapshotEdit(GoChangedEventArgs e, bool undo)
        {
            var data = e.NewValue as Dictionary<string, object>;
            if (data == null)
            {
                return;
            }

            if (!data.ContainsKey(DesignerDocument.UNDO_DATA_KEY) ||
                !data.ContainsKey(DesignerDocument.UNDO_DATA_VALS))
            {
                return;
            }

            var key = data[DesignerDocument.UNDO_DATA_KEY] as Dictionary<string, object>;
            var vals = data[DesignerDocument.UNDO_DATA_VALS] as List<Dictionary<string, object>>;

            if (key == null || vals == null)
            {
                return;
            }

            if (key.ContainsKey("undoredo"))
            {
                key["undoredo"] = undo;
            }
            else
            {
                key.Add("undoredo", undo);
            }

            var newVals = new List<Dictionary<string, object>>();
            if (undo)
            {
                foreach (var val in vals)
                {
                    var old = val["d:prmSetBundle"] as byte[];
                    var nev = val["new:d:prmSetBundle"] as byte[];

                    // Indexes are read through ToString and TryParse, so either a stored int or a
                    // numeric string works, and a value that does not parse becomes 0. Example:
                    // snapshotIndex "2" with new:snapshotIndex 5 is sent on undo as 5 and 2. Both
                    // keys must exist with non-null values, or the lookup throws.
                    var old_idx = 0;
                    int.TryParse(val["snapshotIndex"].ToString(), out old_idx);
                    var nev_idx = 0;
                    int.TryParse(val["new:snapshotIndex"].ToString(), out nev_idx);

                    var newVal = new Dictionary<string, object>(val);
                    newVal["d:prmSetBundle"] = nev;
                    newVal["new:d:prmSetBundle"] = old;
                    newVal["snapshotIndex"] = nev_idx;
                    newVal["new:snapshotIndex"] = old_idx;

                    newVals.Add(newVal);
                }
            }
            else
            {
                newVals = vals;
            }

            SequencerInstance.instance().Request(
                GuidCreator.NewGuid(),
                                            "seqcmd_dme_ctrl_snapshot_edit",
                                            key,
                                            newVals,
                                            this);
        }

        #endregion

        /// <summary>
        /// Adds the three DME component types to the base list. The Contains checks stop repeated
        /// reads from adding a type twice when the base returns the same list instance.
        /// </summary>
        public override List<System.Type> SupportedObjectTypes
        {
            get
            {
                List<System.Type> ls = base.SupportedObjectTypes;
                if (!ls.Contains(typeof(DMEDCPComponent)))
                {
                    ls.Add(typeof(DMEDCPComponent));
                }
                if (!ls.Contains(typeof(DMECtrlPrmSetComponent)))
                {
                    ls.Add(typeof(DMECtrlPrmSetComponent));
                }
                if (!ls.Contains(typeof(DMECtrlSnapshotComponent)))
                {
                    ls.Add(typeof(DMECtrlSnapshotComponent));
                }

                return ls;
            }
        }

        /// <summary>
        /// Save and Load instantiate these types through Activator.CreateInstance. Each type
        /// therefore needs a public parameterless constructor and must derive from
        /// DesignerTransformer, or the cast fails inside their try blocks.
        /// </summary>
        protected override List<System.Type> SupportedTransformarTypes
        {
            get
            {
                List<System.Type> ls = base.SupportedTransformarTypes;
                if (!ls.Contains(typeof(DMEDCPComponentTransformar)))
                {
                    ls.Add(typeof(DMEDCPComponentTransformar));
                }
                if (!ls.Contains(typeof(DMECtrlPrmSetComponentTransformar)))
                {
                    ls.Add(typeof(DMECtrlPrmSetComponentTransformar));
                }
                if (!ls.Contains(typeof(DMECtrlSnapshotComponentTransformar)))
                {
                    ls.Add(typeof(DMECtrlSnapshotComponentTransformar));
                }
                
                return ls;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DMEDocument()
        {
        }

        #region "オーバーライド（Save）"

       /// <summary>
       /// Writes the document as XML with root element Sheet. A null stream gives false. Any
       /// exception during setup or generation is swallowed and also gives false, possibly after
       /// part of the output has been written.
       /// </summary>
       public override bool Save(Stream stream)
       {
            if (stream == null)
            {
                return false;
            }
            bool ret = true;
	        try
	        {
                DesignerDocumentXmlWriter writer    = new DesignerDocumentXmlWriter(this);
                writer.RootElementName              = "Sheet";
                // The document and image transformers are registered before the per-type ones, and
                // each per-type transformer is a fresh instance on every save.
                writer.AddTransformer(new DMEDocumentTransformar());
                writer.AddTransformer(new ImageTransformar());
                foreach (var type in SupportedTransformarTypes)
                {
                    writer.AddTransformer((DesignerTransformer)System.Activator.CreateInstance(type));
                }
                // Writes all nodes before the links.
                writer.NodesGeneratedFirst          = true;
                writer.Objects                      = this;
                writer.Generate(stream);
	        }
	        catch (Exception)
	        {
	            ret = false;
	        }

            return ret;
        }
 
        #endregion

        #region "オーバーライド（Load)"

       /// <summary>
       /// Replaces the document content from an XML stream. Because Clear runs first, a read that
       /// throws leaves the document emptied or partly filled and returns false. Otherwise the
       /// reader's Result decides the outcome.
       /// </summary>
       public override bool Load(Stream stream)
       {
            if (stream == null)
            {
                return false;
            }
            bool ret = true;
	        try
	        {
                Clear();

                DeviceFreeConfigDocumentXmlReader reader = new DeviceFreeConfigDocumentXmlReader(this);
                reader.AddTransformer(new DMEDocumentTransformar());
                // The reader also gets the device-free config transformer, which the writer in
                // Save does not register.
                reader.AddTransformer(new DeviceFreeConfigDocumentTransformar());
                reader.AddTransformer(new ImageTransformar());

                foreach (var type in SupportedTransformarTypes)
                {
                    reader.AddTransformer((DesignerTransformer)System.Activator.CreateInstance(type));
                }
                reader.RootObject                   = this;
                // With UseDOM off, the reader processes the stream as it reads instead of first
                // building an XML DOM in memory.
                reader.UseDOM                       = false;
                reader.Consume(stream);
                // Discards the undo history built while reading, so the load itself cannot be
                // undone.
                UndoManager.Clear();
                ret = reader.Result;
	        }
	        catch (Exception)
	        {
	            ret = false;
	        }

            return ret;
        }
 
        #endregion

        #region "オーバーライド（Load)"

        /// <summary>
        /// Sets the Loading flag around the base load and, only on success, rebuilds the pin-link
        /// pairs from the loaded nodes. A failed base load skips the rebuild and leaves the
        /// previous pairs in place.
        /// </summary>
        public override bool Load()
        {
            bool ret = true;

            Loading = true;

            ret = base.Load();
            if (ret == true)
            {
                ret = LoadComponentPairs();
            }

            Loading = false;

            return ret;
        }

        /// <summary>
        /// Path-based counterpart of Load(), with the same Loading bracket and the same pair
        /// rebuild after a successful base load.
        /// </summary>
        public override bool Load(String path)
        {
            bool ret = true;

            Loading = true;

            ret = base.Load(path);
            if (ret == true)
            {
                ret = LoadComponentPairs();
            }

            Loading = false;

            return ret;
        }

        /// <summary>
        /// Rebuilds m_cptPairs from scratch. AudioComponent nodes are collected into two
        /// address-keyed maps, one for audio display mode and one for control mode, and addresses
        /// present in both are paired. Example: an audio node and a control node both at address X
        /// become a pair, while an audio node at Y with no control node at Y stays unpaired. Two
        /// nodes with the same mode and address make Dictionary.Add throw. Returns true whenever it
        /// completes.
        /// </summary>
        protected virtual bool LoadComponentPairs()
        {
            bool ret = true;

            m_cptPairs.Clear();

            Dictionary<String, ProcessorComponentNode> adu =
                new Dictionary<String, ProcessorComponentNode>();
            Dictionary<String, ProcessorComponentNode> ctrl = 
                new Dictionary<String, ProcessorComponentNode>();

            IEnumerable<GoObject> objs = GetTypeMatchObjects(
                                            this, typeof(ProcessorComponentNode));
            foreach (var dobj in objs)
            {
                var cptnode = dobj as ProcessorComponentNode;
                if (cptnode == null)
                {
                    continue;
                }

                var dbcpt = cptnode.DatabaseInfo as Database.DBProcessorComponent;
                if (dbcpt == null)
                {
                    continue;
                }

                if (dbcpt.Type != "AudioComponent")
                {
                    continue;
                }

                // Nodes whose display mode is neither audio nor control fall through both checks
                // and are ignored.
                if (cptnode.ObjectDispMode == "audio")
                {
                    adu.Add(cptnode.ComponentAddress, cptnode);
                    continue;
                }

                if (cptnode.ObjectDispMode == "control")
                {
                    ctrl.Add(cptnode.ComponentAddress, cptnode);
                    continue;
                }
            }

            foreach (var kvp in adu)
            {
                if (!ctrl.ContainsKey(kvp.Key))
                {
                    continue;
                }

                // Iterates the audio map, so each address produces at most one pair.
                m_cptPairs.Add(kvp.Value, ctrl[kvp.Key]);
            }

            return ret;
        }

        #endregion

        #region "ピン連動対象のコンポーネントペア情報操作関数"

        /// <summary>
        /// ピン連動対象の制御コンポーネントを元に、音声コンポーネントを取得
        /// </summary>
        public ProcessorComponentNode GetComponentPairToAudioComponent(ProcessorComponentNode controlCpt)
        {
            if (controlCpt == null)
            {
                return null;
            }

            ProcessorComponentNode ctrl = null;
            // Scans the values because the map is keyed by the audio node. The first match in
            // enumeration order wins, and null is returned when none matches.
            foreach (var kvp in m_cptPairs)
            {
                if (kvp.Value == controlCpt)
                {
                    ctrl = kvp.Key;
                    break;
                }
            }

            return ctrl;
        }

        /// <summary>
        /// ピン連動対象の音声コンポーネントを元に、制御コンポーネントを取得
        /// </summary>
        public ProcessorComponentNode GetComponentPairToControlComponent(ProcessorComponentNode audioCpt)
        {
            if (audioCpt == null)
            {
                return null;
            }

            if (!m_cptPairs.ContainsKey(audioCpt))
            {
                return null;
            }

            return m_cptPairs[audioCpt];
        }

        /// <summary>
        /// ピン連動対象のコンポーネントペアを追加
        /// </summary>
        public bool AddComponentPair(ProcessorComponentNode audioCpt, ProcessorComponentNode controlCpt)
        {
            // Returns false without raising an event when an argument is null or the audio node is
            // already paired. The control node is not checked, so it can end up paired with
            // several audio nodes.
            if (audioCpt == null || controlCpt == null)
            {
                return false;
            }
            if (m_cptPairs.ContainsKey(audioCpt))
            {
                return false;
            }

            m_cptPairs.Add(audioCpt, controlCpt);

            var dic = new Dictionary<Object, Object>();
            dic.Add(UNDO_DATA_AUDIO, audioCpt);
            dic.Add(UNDO_DATA_CONTROL, controlCpt);

            // Raised after the map is updated. The dictionary carries both nodes so that
            // ChangeValueComponentPairAdd can remove or re-add this exact pair.
            RaiseChanged(
                10505,
                (int)DMESubHint.AddComponentPair, this, 0, null,
                System.Drawing.RectangleF.Empty,
                0, dic, System.Drawing.RectangleF.Empty);

            return true;
        }

        /// <summary>
        /// ピン連動対象のコンポーネントペアを削除
        /// </summary>
        public bool DelComponentPair(ProcessorComponentNode controlCpt)
        {
            // Unlike AddComponentPair, this returns true and raises an event for any non-null
            // control node, even one with no pair; in that case the event carries a null audio
            // node.
            if (controlCpt == null)
            {
                return false;
            }

            ProcessorComponentNode audio = null;
            // Finds the audio key by scanning the values, and removes only the first matching
            // pair.
            foreach (var kvp in m_cptPairs)
            {
                if (kvp.Value == controlCpt)
                {
                    audio = kvp.Key;
                    break;
                }
            }

            if (audio != null)
            {
                m_cptPairs.Remove(audio);
            }

            var dic = new Dictionary<Object, Object>();
            dic.Add(UNDO_DATA_AUDIO, audio);
            dic.Add(UNDO_DATA_CONTROL, controlCpt);

            RaiseChanged(
                10505,
                (int)DMESubHint.DelComponentPair, this, 0, null,
                System.Drawing.RectangleF.Empty,
                0, dic, System.Drawing.RectangleF.Empty);

            return true;
        }

        #endregion

        #region "オーバーライド（ChangeValue)"

        /// <summary>
        /// Documentの内容が変更された際に呼び出される共通関数.
        /// </summary>
        /// <param name="e">変更イベント情報。</param>
        /// <param name="undo">true：Undoが行われた際呼び出し、false：それ以外.</param>
        public override void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            // Only hint 10505 is inspected here. Its four DMESubHint sub-hints are handled in this
            // class, and any other sub-hint or hint goes to the base implementation.
            if (e.Hint == 10505)
            {
                if (e.SubHint == (int)DMESubHint.AddComponentPair)
                {
                    ChangeValueComponentPairAdd(e, undo);
                }
                else if (e.SubHint == (int)DMESubHint.DelComponentPair)
                {
                    ChangeValueComponentPairDel(e, undo);
                }
                else if (e.SubHint == (int)DMESubHint.SetCtrlPrmSet)
                {
                    ChangeValueControlParameterSetEdit(e, undo);
                }
                else if (e.SubHint == (int)DMESubHint.SetCtrlSnapshot)
                {
                    ChangeValueControlSnapshotEdit(e, undo);
                }
                else {
                    base.ChangeValue(e, undo);
                }
            }
            else {
                base.ChangeValue(e, undo);
            }
        }

        #endregion

        #endregion

    }
}
