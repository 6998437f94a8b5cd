/*
 * Keeps one designer sheet as a GoDiagram document. Subclasses write and read the actual content
 * through Save(Stream) and Load(Stream), and the methods here move that content to the connector
 * as base64 text or to a file, scrambled when the extension is .bin. Changes flow through
 * RaiseChanged, which collects self-contained designer objects as they are inserted or removed.
 * When a transaction, undo or redo finishes, it hands them to the view manager and the connector.
 * The Loading flag and IsDummyDocument both stop that collection, and the sheet layer picks which
 * named layer is visible and receives new links.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Runtime;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Connector;
using System.Security.Cryptography;
using Designer.Common;

namespace Designer.Diagram {
  /// <summary>
  /// GoDocument for a single sheet. The sheet identifiers it holds go with the connector messages
  /// it sends, and subclasses supply the content format and the object types.
  /// </summary>
  [Serializable]
  internal class DesignerDocument : GoDocument {
    public static readonly string UNDO_DATA_KEY = "key";
    public static readonly string UNDO_DATA_VALS = "vals";
    /// <summary>
    /// Sheet-level change hints numbered from USER_HINT_START upward. SHEET_COLOR is 10500, then
    /// SHEET_LABEL is 10501, SHEET_IMAGE is 10502 and SHEET_LAYER is 10503, and USER_HINT_END
    /// equals SHEET_LAYER, so the range closes at 10503. ChangeValue routes undo and redo of
    /// exactly these four to the view manager.
    /// </summary>
    public enum DesignerDocumentHint {
      USER_HINT_START = 10000,
      SHEET_COLOR = 10500,
      SHEET_LABEL,
      SHEET_IMAGE,
      SHEET_LAYER,
      USER_HINT_END = SHEET_LAYER,
    };

    /// <summary>
    /// Change record of a command a sheet carried out (its subhint names the command).
    /// </summary>
    public enum ModifyHint {
      NotifyExecuteCommand = 10509,
    };

    /// <summary>
    /// Change record of objects moved into or out of a group on the project sheet.
    /// </summary>
    public enum ChangeEventString {
      CHANGENAME_MOVE_OBJECTS_IN_PROJECT = 10512,
    };

    /// <summary>
    /// Hint and subhint values that RaiseChanged compares against. The three FINISHED values start
    /// the flush of collected objects, and CHANGED_OBJECT paired with a GROUP subhint carries a
    /// child added to or removed from a group in newVal or oldVal.
    /// </summary>
    private const int HINT_FINISHED_TRANSACTION = 105;
    private const int HINT_FINISHED_UNDO = 108;
    private const int HINT_FINISHED_REDO = 110;
    private const int HINT_CHANGED_OBJECT = 901;
    private const int HINT_INSERTED_OBJECT = 902;
    private const int HINT_REMOVED_OBJECT = 903;
    private const int HINT_GROUP_INSERTED_OBJECT = 1051;
    private const int HINT_GROUP_REMOVED_OBJECT = 1052;

    /// <summary>
    /// Key for the cached sheet data in GetSheetData, and the sheet_uniq_id sent with each
    /// connector call this class makes.
    /// </summary>
    private string m_sheetUniqueID = string.Empty;
    private string m_sheetType = string.Empty;
    private string m_sheetLabel = string.Empty;
    /// <summary>
    /// Identifier of the one named layer left visible; UpdateLayer, AddCollection and LinksLayer
    /// all look the layer up by this string.
    /// </summary>
    private string m_sheetLayer = string.Empty;
    /// <summary>
    /// Set after each finished transaction, undo or redo outside loading. It is cleared by loading
    /// and by a successful save asked to clear it.
    /// </summary>
    private bool m_sheetModified;
    /// <summary>
    /// Background node made by Initialize. After loading, it is replaced by the first ImageNode
    /// found in the loaded data, or put back by RestoreImageNode when there is none.
    /// </summary>
    private ImageNode m_ImageNode;
    /// <summary>
    /// True for the whole of a Load call; while it is set, RaiseChanged neither collects nor
    /// flushes added and removed objects.
    /// </summary>
    private bool m_loading;
    /// <summary>
    /// Pending additions of the current transaction. Each add pushes an object and its info
    /// dictionary together, so the object list and the info list stay in step; the finishing hint
    /// in RaiseChanged sends and clears both.
    /// </summary>
    private List<IDesignerObject> m_addedObjects = new List<IDesignerObject>();
    private List<Dictionary<string, object>> m_addedObjectInfos = new List<Dictionary<string, object>>();
    /// <summary>
    /// Removed objects and their info, filled the same way and flushed before the added ones.
    /// </summary>
    private List<IDesignerObject> m_deletedObjects = new List<IDesignerObject>();
    private List<Dictionary<string, object>> m_deletedObjectInfos = new List<Dictionary<string, object>>();

    public DesignerDocument()
    {
      // A document-owned undo manager, so the CanUndo and CanRedo values that NotifyUndoRedo
      // reports come from this sheet's own history.
      this.UndoManager = new GoUndoManager();
    }

    public string SheetUniqueID
    {
      get { return m_sheetUniqueID; }
      set { m_sheetUniqueID = value; }
    }

    public string SheetType
    {
      get { return m_sheetType; }
      set { m_sheetType = value; }
    }
    public string SheetLabel {
      get { return m_sheetLabel; }
      set { m_sheetLabel = value; }
    }

    /// <summary>
    /// The setter applies the layer at once. UpdateLayer reads m_sheetLayer rather than its
    /// argument, so the field must be assigned before the call.
    /// </summary>
    public virtual string SheetLayer {
      get { return m_sheetLayer; }
      set { m_sheetLayer = value; UpdateLayer(m_sheetLayer); }
    }

    public bool SheetModified
    {
      get { return m_sheetModified; }
      set { m_sheetModified = value; }
    }

    public ImageNode SheetImage
    {
      get { return m_ImageNode; }
    }

    /// <summary>
    /// Adds the background node at the origin with SkipsUndoManager set, so creating it cannot be
    /// undone. The node is not selectable, and the method always returns true.
    /// </summary>
    public virtual bool Initialize()
    {
      Initializing = true;
      SkipsUndoManager = true;

      // 背景
      this.m_ImageNode = new ImageNode();
      m_ImageNode.Initialize(GuidCreator.NewGuid());
      m_ImageNode.Location = new PointF(0, 0);
      m_ImageNode.Selectable = false;
      Add(m_ImageNode);

      SkipsUndoManager = false;
      Initializing = false;

      return true;
    }

    /// <summary>
    /// A null view manager makes IsDummyDocument true, which stops object collection and the undo
    /// and redo notification.
    /// </summary>
    public DesignerViewManager ViewManager {
      get { return m_viewManager; }
      set { m_viewManager = value; }
    }
    public virtual bool Loading {
      get { return m_loading; }
      set { m_loading = value; }
    }

    /// <summary>
    /// Serializes through Save(Stream), base64-encodes the bytes and sends them with the sheet ids
    /// as one property under sc_cmd:sheet_data, with empty notify info. The modified flag is
    /// cleared only when serialization and the send both succeed and isClearModify is set. Any
    /// exception gives false and leaves the flag as it was.
    /// </summary>
    public virtual bool Save(bool isClearModify)
    {
      bool ret = true;

      try {
        MemoryStream buff = new MemoryStream();
        ret = this.Save(buff);
        if (ret == true) {
          string data = Convert.ToBase64String(buff.ToArray());

          Dictionary<string, object> notifyInfo = new Dictionary<string, object>();

          Dictionary<string, object> dataInfo = new Dictionary<string, object>();
          dataInfo.Add("sheet_uniq_id", this.SheetUniqueID);
          dataInfo.Add("sheet_type", this.SheetType);
          dataInfo.Add("sheet_data", data);

          List<Dictionary<string, object>> properties = new List<Dictionary<string, object>>();
          properties.Add(dataInfo);

          ret = ConnectorInterface.set("sc_cmd:sheet_data", notifyInfo, properties);
        }

        buff.Close();
        if (ret == true && isClearModify == true)
        {
          this.m_sheetModified = false;
        }
      }
      catch (Exception) {
        ret = false;
      }

      return ret;
    }
    /// <summary>
    /// Writes the serialized sheet to path, scrambled through EncodeStream when the extension is
    /// exactly .bin. The comparison is case-sensitive, so data.BIN is written plain. A failed
    /// encode returns false at once without touching the file or the modified flag, and exceptions
    /// such as an unwritable path give false.
    /// </summary>
    public virtual bool Save(string path, bool isClearModify) {
      bool ret = true;

      try {
        // The data is made in memory and written over the file only once it is ready, so a failed
        // save leaves an existing file as it was.
        MemoryStream stream = new MemoryStream();
        if (stream != null) {
          MemoryStream buff = new MemoryStream();
          ret = this.Save(buff);
          if (ret) {
            stream.SetLength(0);

            if (Path.GetExtension(path) == ".bin")
            {
              // 暗号化ファイルの保存
              Stream encodeBuffer = new MemoryStream();
              if (!EncodeStream(buff, ref encodeBuffer))
              {
                return false;
              }
              stream.Write(((MemoryStream)encodeBuffer).ToArray(), 0, (int)encodeBuffer.Length);
            }
            else
            {
              // 通常ファイルの保存
              stream.Write(buff.ToArray(), 0, (int)buff.Length);
            }
            System.IO.File.WriteAllBytes(path, stream.ToArray());
          }
          stream.Close();
          buff.Close();
        }
        else {
          ret = false;
        }

        if (ret == true && isClearModify == true) {
          this.m_sheetModified = false;
        }
      }
      catch (Exception) {
        ret = false;
      }

      return ret;
    }
    /// <summary>
    /// Base serialization writes nothing and reports success, so both file and connector saves
    /// carry no content unless a subclass overrides it.
    /// </summary>
    public virtual bool Save(System.IO.Stream stream) {
      return true;
    }

    /// <summary>
    /// Fetches the sheet text through GetSheetData, base64-decodes it and lets Load(Stream) rebuild
    /// the document after Clear, all with undo skipped. Loading stays true throughout and is reset
    /// in finally, so RaiseChanged collects nothing from the cleared and reloaded objects. Bad
    /// base64 throws FormatException, which is caught and gives false.
    /// </summary>
    public virtual bool Load()
    {
      bool ret = true;

      try
      {
        this.Loading = true;

        byte[] b = Convert.FromBase64String(this.GetSheetData());
        MemoryStream stream = new MemoryStream(b, 0, b.Length);
        if (stream != null) {
          SkipsUndoManager = true;

          // Clear also drops the background node, which the ImageNode search and RestoreImageNode
          // below recover.
          Clear();
          ret = Load(stream);

          SkipsUndoManager = false;
          stream.Close();
        }

        // ドキュメントから ImageNode objを取り出す
        foreach (GoObject o in this) {
          if (o is ImageNode) {
            this.m_ImageNode = o as ImageNode;
            break;
          }
        }
        RestoreImageNode();
        m_sheetModified = false;
      }
      catch (Exception) {
        ret = false;
      }
      finally {
        this.Loading = false;
      }

      return ret;
    }
    /// <summary>
    /// Works like Load(), but reads the file at path and descrambles it first when the extension is
    /// exactly .bin. The background node and the modified flag are updated only when Load(Stream)
    /// succeeds, and a missing file throws and gives false.
    /// </summary>
    public virtual bool Load(string path) {
      bool ret = true;
      System.IO.Stream file = null;

      try {
        this.Loading = true;

        // file keeps the opened stream so that finally can close it even after stream is replaced
        // by the decoded copy. A failed decode returns false through that finally.
        System.IO.Stream stream = file = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        if (stream != null) {
          // The stream variable is replaced by the descrambled stream; the opened file is closed
          // at the end in either case.
          if ((Path.GetExtension(path) == ".bin") && !DecodeStream(stream, ref stream))
          {
            return false;
          }
          SkipsUndoManager = true;

          Clear();
          ret = Load(stream);

          SkipsUndoManager = false;
          stream.Close();
        }
        else {
          ret = false;
        }

        if (ret) {
          // ドキュメントから ImageNode objを取り出す
          foreach (GoObject o in this) {
            if (o is ImageNode) {
              this.m_ImageNode = o as ImageNode;
              break;
            }
          }
          RestoreImageNode();
        }
        if (ret) {
          m_sheetModified = false;
        }
      }
      catch (Exception) {
        ret = false;
      }
      finally {
        if (file != null) file.Close();
        this.Loading = false;
      }

      return ret;
    }
    /// <summary>
    /// Data without an image element leaves the sheet's own image node out of the cleared document;
    /// it goes back, without undo, behind the loaded objects of the layer no sheet layer hides
    /// (the empty identifier), where Initialize put it.
    /// </summary>
    private void RestoreImageNode() {
      // A node already in this document, as when the loaded data held one, needs nothing.
      if (m_ImageNode == null || m_ImageNode.Document == this) return;

      SkipsUndoManager = true;
      Add(m_ImageNode, string.Empty);
      m_ImageNode.Layer.MoveBefore(null, m_ImageNode);
      SkipsUndoManager = false;
    }
    /// <summary>
    /// Base deserialization reads nothing and reports success; subclasses override it to rebuild
    /// objects from the stream.
    /// </summary>
    public virtual bool Load(System.IO.Stream stream) {
      return true;
    }
    public virtual bool SaveForCopy(System.IO.Stream stream)
    {
      return true;
    }
    /// <summary>
    /// Base paste adds nothing: it hands back an empty collection and an empty id map and reports
    /// success, leaving vals, offset and rootObject to overrides.
    /// </summary>
    public virtual bool LoadForPaste(out GoCollection addObjs, out Dictionary<string, string> addObjUniqIDs, List<Dictionary<string, object>> vals, System.IO.Stream stream , PointF offset, object rootObject = null) {
      addObjs = new GoCollection();
      addObjUniqIDs = new Dictionary<string, string>();
      return true;
    }

    /// <summary>
    /// Reads src as a string through StreamConverter, scrambles it with Common.Scramble into bytes
    /// and wraps those as a new stream in dst. When scrambling fails, dst is left unchanged and the
    /// result is false.
    /// </summary>
    protected bool EncodeStream(System.IO.Stream src, ref System.IO.Stream dst)
    {
      byte[] bytes = null;

      // データの暗号化
      if (!Common.Scramble.encode(ref bytes, StreamConverter.StreamToString(src)))
      {
        return false;
      }

      // Stream変換
      dst = StreamConverter.ByteToStream(bytes);

      return true;
    }
    /// <summary>
    /// Reverse of EncodeStream: reads src as bytes, unscrambles them to a string and replaces dst
    /// with a stream of it. Load(path) passes one variable as both arguments, and src is read
    /// before dst is assigned.
    /// </summary>
    protected bool DecodeStream(System.IO.Stream src, ref System.IO.Stream dst)
    {
      // Stream変換
      string str = String.Empty;

      // データの復号化
      if (!Common.Scramble.decode(ref str, StreamConverter.StreamToByte(src)))
      {
        return false;
      }

      // Stream変換
      dst = StreamConverter.StringToStream(str);

      return true;
    }

    /// <summary>
    /// The identifier is the lookup key for GetLayer and UpdateLayer, which take the first layer
    /// whose identifier string matches, so a repeated name leaves later layers unreachable by name.
    /// </summary>
    public virtual GoLayer CreateLayer(string layerName) {
      GoLayer layer = this.Layers.CreateNewLayerAfter(null);
      layer.Identifier = layerName;

      return layer;
    }
    /// <summary>
    /// Shows, and makes selectable, the objects of the layer named by SheetLayer and hides every
    /// other named layer; the layerName argument is not consulted. If no layer has that identifier,
    /// it returns false before changing anything. For example, layers A and B with SheetLayer B
    /// leave A's objects hidden and unselectable and B's shown. Visible groups re-lay out their
    /// children each time, and the active view's toolbar is refreshed last.
    /// </summary>
    public virtual bool UpdateLayer(string layerName) {
      GoLayer layer = GetLayer(m_sheetLayer);
      if (layer == null) return false;

      foreach (GoLayer l in this.Layers) {
        // Layers with an empty identifier, where RestoreImageNode puts the background node, are
        // never hidden or shown here.
        if (l.Identifier.ToString() == string.Empty) continue;

        bool visible = false;

        if (l.Identifier.ToString() == layer.Identifier.ToString()) {
          visible = true;
        }

        foreach (GoObject obj in l) {
          // Hiding also makes objects unselectable, and IsAvoidable treats hidden objects as not
          // avoidable, so objects on inactive layers are neither picked nor counted as obstacles.
          obj.Visible = visible;
          obj.Selectable = visible;

          // 表示切り替えごとに子要素のサイズ常設を行う。
          // （外部依存の制限を加えた場合、全ドキュメントに対して一つ一つ
          // Layoutを計算する必要があるので、下位クラスにオプション実装する）
          if (obj.Visible) {
            GoGroup grp = obj as GoGroup;
            if (grp != null) {
              grp.LayoutChildren(null);
            }
          }
        }
      }

      // アクティブなViewの、ツールバー表示を更新する。
      // (定義リソースが属性レイヤー毎に異なるため)
      if (m_viewManager != null) {
        m_viewManager.UpdateToolBarStatus(this.SheetUniqueID);
      }

      return true;
    }
    /// <summary>
    /// Linear search by the string form of each layer's identifier; returns the first match or
    /// null.
    /// </summary>
    public virtual GoLayer GetLayer(string layerName) {
      foreach (GoLayer l in this.Layers) {
        if (l.Identifier.ToString() == layerName) {
          return l;
        }
      }
      return null;
    }

    /// <summary>
    /// Falls back to the document's default Add when no layer has that name, so the object is still
    /// added.
    /// </summary>
    public virtual void Add(GoObject obj, string layerName)
    {
      GoLayer layer = GetLayer(layerName);
      if (layer != null) {
        layer.Add(obj);
      }
      else {
        this.Add(obj);
      }
    }
    /// <summary>
    /// Unlike Add, nothing is added when the sheet layer does not exist.
    /// </summary>
    public virtual void AddCollection(GoCollection objs, bool reparentLinks)
    {
      GoLayer layer = GetLayer(this.SheetLayer);
      if (layer != null) {
        layer.AddCollection(objs, reparentLinks);
      }
    }
    
    /// <summary>
    /// Hidden objects never count as avoidable. A visible LabelText always does, and other visible
    /// objects follow the base rule.
    /// </summary>
    public override bool IsAvoidable(GoObject obj)
    {
      if (obj.Visible)
      {
        if (obj is LabelText) return true;

        return base.IsAvoidable(obj);
      }

      return false;
    }

    #region イベントハンドラ

    /// <summary>
    /// Reports whether this sheet can undo and redo right now; RaiseChanged calls it after each
    /// finished transaction, undo or redo. A dummy document sends nothing, and any exception gives
    /// false.
    /// </summary>
    protected virtual bool NotifyUndoRedo() {
      bool ret = true;

      try {
        Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
        notifyInfo.Add("sheet_uniq_id", this.SheetUniqueID);
        notifyInfo.Add("sheet_type", this.SheetType);

        List<Dictionary<string, object>> properties = new List<Dictionary<string, object>>();
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("undo_enable", this.CanUndo());
        info.Add("redo_enable", this.CanRedo());
        properties.Add(info);

        if (!this.IsDummyDocument) {
          ConnectorInterface.notify("designer_notify_undo_redo", notifyInfo, properties);
        }
      }
      catch (Exception) {
        ret = false;
      }

      return ret;
    }

    /// <summary>
    /// Before notifying, each info that carries object_uniq_id and already has an object_label key
    /// gets that label replaced by the TopLabel text of the matching node or group. The label sent
    /// is therefore the one the object has at flush time. Objects of other kinds keep their info as
    /// collected. An empty list sends nothing and still returns true; a null list returns false.
    /// </summary>
    protected virtual bool NotifyAddObjects(List<IDesignerObject> objs, List<Dictionary<string, object>> objInfos) {
      if (objs == null || objInfos == null) return false;

      #region ラベル作成のための前処理
      for (int objInfoIndex = 0; objInfoIndex < objInfos.Count; objInfoIndex++)
      {
        Dictionary<string, object> objInfo = objInfos[objInfoIndex];

        if (objInfo.ContainsKey("object_uniq_id"))
        {
          string uid = objInfo["object_uniq_id"].ToString();
          string uname = "";
          // The first object whose UniqueID equals the info's id is used; with no match, the info
          // is left as it was.
          IDesignerObject d = objs.Find(m => m.UniqueID == uid);
          if (d != null)
          {
            if (d is DesignerNode)
            {
              uname = (d as DesignerNode).TopLabel.Text;
            }
            else if (d is DesignerGroup)
            {
              uname = (d as DesignerGroup).TopLabel.Text;
            }
            else
            {
              continue;
            }
            if (objInfo.ContainsKey("object_label"))
            {
              objInfo["object_label"] = uname;
            }
          }
        }
      }
      #endregion ラベル作成のための前処理

      bool ret = true;

      try {
        Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
        notifyInfo.Add("sheet_uniq_id", this.SheetUniqueID);
        notifyInfo.Add("sheet_type", this.SheetType);

        List<Dictionary<string, object>> properties = objInfos;
        if (0 < properties.Count) {
          ConnectorInterface.notify("designer_notify_add_objects", notifyInfo, properties);
        }
      }
      catch (Exception) {
        ret = false;
      }

      return ret;
    }
    /// <summary>
    /// Sends the collected removal infos for this sheet. An empty list sends nothing and returns
    /// true, and a null list returns false.
    /// </summary>
    protected virtual bool NotifyDelObjects(List<Dictionary<string, object>> objInfos) {
      if (objInfos == null) return false;

      bool ret = true;

      try {
        Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
        notifyInfo.Add("sheet_uniq_id", this.SheetUniqueID);
        notifyInfo.Add("sheet_type", this.SheetType);

        List<Dictionary<string, object>> properties = objInfos;
        if (0 < properties.Count) {
          ConnectorInterface.notify("designer_notify_del_objects", notifyInfo, properties);
        }
      }
      catch (Exception) {
        ret = false;
      }

      return ret;
    }


    /// <summary>
    /// Builds an object's info from its notify key, then adds the entries of the first property
    /// dictionary whose keys are not already there; later property dictionaries are ignored. For
    /// example, a key {object_uniq_id} and properties {object_uniq_id, object_label} give the key's
    /// id plus the label. Null input, or a failing GetNotifyKey or GetProperties, gives null.
    /// </summary>
    public Dictionary<string, object> GetObjectInfo(IDesignerObject obj)
    {
      if (obj == null) return null;

      Dictionary<string, object> notifyObjInfo = new Dictionary<string, object>();
      List<Dictionary<string, object>> objInfos = new List<Dictionary<string, object>>();

      if (!obj.GetNotifyKey(ref notifyObjInfo) ||
          !obj.GetProperties(ref objInfos))
      {
        return null;
      }

      if (0 < objInfos.Count)
      {
        foreach (KeyValuePair<string, object> info in objInfos[0])
        {
          if (!notifyObjInfo.ContainsKey(info.Key))
          {
            notifyObjInfo.Add(info.Key, info.Value);
          }
        }
      }

      return notifyObjInfo;
    }

    /// <summary>
    /// A removed object has left the document, so it gives no notify key of its own: its info is
    /// the sheet's ids, which the document holds, and the object's.
    /// </summary>
    private Dictionary<string, object> GetDeletedObjectInfo(IDesignerObject obj)
    {
      return new Dictionary<string, object>() {
        {"sheet_uniq_id", this.SheetUniqueID},
        {"sheet_type", this.SheetType},
        {"object_uniq_id", obj.UniqueID},
        {"object_type", obj.GetObjectName()}
      };
    }

    #endregion イベントハンドラ

    #region ユーティリティ

    /// <summary>
    /// Records the self-contained objects inside a removed group as deleted, as insertion records
    /// them as added, since they do not raise their own remove hint.
    /// </summary>
    private void AddDeletedChildren(DesignerGroup group) {
      if (group == null) {
        return;
      }
      // Visits every designer object nested at any depth inside the group, but not the group
      // itself.
      foreach (IDesignerObject child in group.GetTypeMatchObjects(group, typeof(IDesignerObject))) {
        if (child.IsSelfContained && !this.Loading && !this.IsDummyDocument) {
          this.m_deletedObjectInfos.Add(this.GetDeletedObjectInfo(child));
          this.m_deletedObjects.Add(child);
        }
      }
    }

    /// <summary>
    /// Collects the self-contained designer objects involved in each insert or remove, including
    /// everything nested inside a designer group, unless loading or in a dummy document. On a
    /// finished transaction, undo or redo outside loading, it flushes: removals go to the view
    /// manager and connector before additions, then the undo and redo state is sent and the sheet
    /// is marked modified.
    /// </summary>
    public override void RaiseChanged(int hint, int subhint, object obj, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
    {
      if (hint == HINT_INSERTED_OBJECT)
      {
        // 追加
        IDesignerObject addedObj = obj as IDesignerObject;
        if (addedObj != null)
        {
          if (addedObj.IsSelfContained && !this.Loading && !this.IsDummyDocument)
          {
            this.m_addedObjectInfos.Add(this.GetObjectInfo(addedObj));
            this.m_addedObjects.Add(addedObj);
          }
        }
        // Objects nested in an inserted group are collected from the group as well, at any depth;
        // the group itself was handled above.
        DesignerGroup addedGroup = obj as DesignerGroup;
        if (addedGroup != null)
        {
          var objs = addedGroup.GetTypeMatchObjects(addedGroup, typeof(IDesignerObject));
          foreach (IDesignerObject child in objs)
          {
            if (child.IsSelfContained && !this.Loading && !this.IsDummyDocument)
            {
              this.m_addedObjectInfos.Add(this.GetObjectInfo(child));
              this.m_addedObjects.Add(child);
            }
          }
        }
      }
      else if (hint == HINT_CHANGED_OBJECT &&
              subhint == HINT_GROUP_INSERTED_OBJECT)
      {
        // ネストした子要素を取りだして、再帰的に判定する。
        IDesignerObject addOldObj = newVal as IDesignerObject;
        if (addOldObj != null)
        {
          if (addOldObj.IsSelfContained && !this.Loading && !this.IsDummyDocument)
          {
            this.m_addedObjectInfos.Add(this.GetObjectInfo(addOldObj));
            this.m_addedObjects.Add(addOldObj);
          }
        }
        DesignerGroup addOldGrp = newVal as DesignerGroup;
        if (addOldGrp != null)
        {
          var objs = addOldGrp.GetTypeMatchObjects(addOldGrp, typeof(IDesignerObject));
          foreach (IDesignerObject child in objs)
          {
            if (child.IsSelfContained && !this.Loading && !this.IsDummyDocument)
            {
              this.m_addedObjectInfos.Add(this.GetObjectInfo(child));
              this.m_addedObjects.Add(child);
            }
          }
        }
      }
      else if (hint == HINT_REMOVED_OBJECT)
      {
        // 削除
        IDesignerObject delObj = obj as IDesignerObject;
        if (delObj != null && delObj.IsSelfContained && !this.Loading && !this.IsDummyDocument)
        {
          this.m_deletedObjectInfos.Add(this.GetDeletedObjectInfo(delObj));
          this.m_deletedObjects.Add(delObj);
        }
        AddDeletedChildren(obj as DesignerGroup);
      }
      else if (hint == HINT_CHANGED_OBJECT &&
              subhint == HINT_GROUP_REMOVED_OBJECT)
      {
        // ネストした子要素を取りだして、再帰的に判定する。
        IDesignerObject delOldObj = oldVal as IDesignerObject;
        if (delOldObj != null)
        {
          if (delOldObj.IsSelfContained && !this.Loading && !this.IsDummyDocument)
          {
            this.m_deletedObjectInfos.Add(this.GetDeletedObjectInfo(delOldObj));
            this.m_deletedObjects.Add(delOldObj);
          }
        }
        AddDeletedChildren(oldVal as DesignerGroup);
      }

      // ドキュメントに登録し終わったタイミングでイベントを通知する。
      if ((hint == HINT_FINISHED_TRANSACTION) ||
          (hint == HINT_FINISHED_UNDO) ||
          (hint == HINT_FINISHED_REDO)) {

        // The lists are cleared right after sending, so each collected object is reported once per
        // finished transaction, undo or redo.
        if (!this.Loading) {
          foreach (IDesignerObject deletedObj in m_deletedObjects) {
            this.m_viewManager.DeletedObject(this.SheetUniqueID, deletedObj);
          }
          this.NotifyDelObjects(m_deletedObjectInfos);

          m_deletedObjects.Clear();
          m_deletedObjectInfos.Clear();

          foreach (IDesignerObject addedObj in m_addedObjects) {
            this.m_viewManager.AddedObject(this.SheetUniqueID, addedObj);
          }
          this.NotifyAddObjects(m_addedObjects, m_addedObjectInfos);

          m_addedObjects.Clear();
          m_addedObjectInfos.Clear();

          // Sent after the object lists so that the undo and redo state reflects the finished
          // step.
          this.NotifyUndoRedo();

          this.m_sheetModified = true;
        }
      }
      
      // The base call runs for every hint, after the collection and flush above.
      base.RaiseChanged(hint, subhint, obj, oldI, oldVal, oldRect, newI, newVal, newRect);
    }

    /// <summary>
    /// Undo and redo of the four sheet hints go to the view manager, and the base method is skipped
    /// for them; other hints take the base path.
    /// </summary>
    public override void ChangeValue(GoChangedEventArgs e, bool undo)
    {
      if ((e.Hint == (int)DesignerDocument.DesignerDocumentHint.SHEET_COLOR) ||
          (e.Hint == (int)DesignerDocument.DesignerDocumentHint.SHEET_LABEL) || 
          (e.Hint == (int)DesignerDocument.DesignerDocumentHint.SHEET_IMAGE ||
          (e.Hint == (int)DesignerDocument.DesignerDocumentHint.SHEET_LAYER)))
      {
        this.m_viewManager.UndoRedoChangeValue(this.SheetUniqueID, e, undo);
        return;
      }

      base.ChangeValue(e, undo);
    }

    /// <summary>
    /// Takes the smallest X and the smallest Y over all top-level objects separately, so the point
    /// need not be any object's location: objects at (10,50) and (30,20) give (10,20). An empty
    /// document gives (0,0).
    /// </summary>
    public PointF GetMostLeftTopObjectPoint() {
      PointF result = PointF.Empty;
      bool initial = true;

      foreach (GoObject obj in this) {
        if (initial) {
          result = obj.Location;
          initial = false;
        }
        else {
          if (obj.Location.X < result.X) {
            result.X = obj.Location.X;
          }
          if (obj.Location.Y < result.Y) {
            result.Y = obj.Location.Y;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Searches top-level designer objects and every designer object nested inside designer groups,
    /// matching only self-contained ones by UniqueID. The candidates are gathered in full first,
    /// then the first match is returned, or null.
    /// </summary>
    public IDesignerObject GetObject(string uniqueID)
    {
      IDesignerObject result = null;

      GoCollection objs = new GoCollection();
      foreach (GoObject o in this) {
        if (o is DesignerGroup) {
          DesignerGroup grp = o as DesignerGroup;
          objs.AddRange(grp.GetTypeMatchObjects(grp, typeof(IDesignerObject)));
        }
        else if (o is IDesignerObject) {
          objs.Add(o);
        }
      }

      foreach (GoObject o in objs) {
        IDesignerObject obj = o as IDesignerObject;
        if (obj != null) {
          if (obj.IsSelfContained) {
            if (obj.UniqueID == uniqueID) {
              result = obj;
              break;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns every object in objs whose type, base types or implemented interfaces equal type. It
    /// recurses into each GoGroup at any depth whether or not the group matched, and a group comes
    /// before its own children in the result. For example, a matching group holding one matching
    /// node gives [group, node].
    /// </summary>
    public GoCollection GetTypeMatchObjects(IGoCollection objs, Type type)
    {
      GoCollection result = new GoCollection();

      // 型または実装インターフェースが一致するかを基底クラスまで遡って判定する。
      Func<Type, Type, bool> matchType = null;
      // Walks from target up through BaseType until it reaches null. GetInterfaces on each level
      // includes inherited interfaces, so an interface match is found on the first level that has
      // it.
      matchType = (target, want) => {
        if (target == null) return false;
        if (want == null) return false;

        if (target == want) return true;

        Type[] interfaces = target.GetInterfaces();
        if (interfaces != null) {
          foreach (Type itf in interfaces) {
            if (itf == want) return true;
          }
        }
        return matchType(target.BaseType, want);
      };

      foreach (GoObject o in objs) {
        if (matchType(o.GetType(), type)) {
          result.Add(o);
        }
        if (o is GoGroup) {
          GoGroup grp = o as GoGroup;
          GoCollection children = GetTypeMatchObjects(grp, type);
          result.AddRange(children);
        }
      }

      return result;
    }
    #endregion ユーティリティ

    #region 派生クラスで実装するメソッド

    // 自身で定義したオブジェクトタイプのResisterを行う。
    public virtual List<Type> SupportedObjectTypes {
      get { return null; }
    }
    // 自身で定義したオブジェクトタイプで、接続する為のトランスフォーマーのResisterを行う。
    protected virtual List<Type> SupportedTransformarTypes {
      get { return null; }
    }

    /// <summary>
    /// True whenever no view manager is attached. Such a document neither collects added and
    /// removed objects nor sends undo and redo state.
    /// </summary>
    public virtual bool IsDummyDocument {
      get {
        if (this.ViewManager == null)
          return true;
        else
          return false;
      }
    }

    private DesignerViewManager m_viewManager;

    /// <summary>
    /// New links go into the current sheet layer so that they hide and show with it; without that
    /// layer, the base links layer is used.
    /// </summary>
    public override GoLayer LinksLayer
    {
      get
      {
        GoLayer l = this.GetLayer(this.SheetLayer);
        if (l != null)
        {
          return l;
        }
        else
        {
          return base.LinksLayer;
        }
      }
    }
    private DesignerLink m_calculatingLink;
    public DesignerLink CalculatingLink
    {
      get { return m_calculatingLink; }
      set { m_calculatingLink = value; }
    }
    private bool m_paintRealLinkEnable;
    public bool PaintRealLinkEnable
    {
      get { return m_paintRealLinkEnable; }
      set { m_paintRealLinkEnable = value; }
    }
    private object m_paintRealLinkParent;
    public object PaintRealLinkParent
    {
      get { return m_paintRealLinkParent; }
      set { m_paintRealLinkParent = value; }
    }

    #endregion 派生クラスで実装するメソッド


    #region 派生で実装するためのインターフェース

    public virtual string GetCurrentPortType() {
      return "";
    }

    /// <summary>
    /// Returns the sheet's base64 text from the global cache, or asks the connector with
    /// sheet_uniq_id and caches the sheet_data of the first returned dictionary. When the connector
    /// returns nothing, val is still the request dictionary, which lacks sheet_data, so nothing is
    /// cached and the next call asks again. Once cached, the text for this sheet id is served from
    /// the cache.
    /// </summary>
    public virtual string GetSheetData() {
      string data = "";

      SheetTemporaryData temp = GlobalTemporaryInstance.instance().SheetData;
      if (temp.ReadSheetData.ContainsKey(this.SheetUniqueID) == true)
      {
        data = temp.ReadSheetData[this.SheetUniqueID];
      }
      else
      {
        List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();

        Dictionary<string, object> val = new Dictionary<string, object>();
        val.Add("sheet_uniq_id", this.SheetUniqueID);
        vals.Add(val);

        Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
        ConnectorInterface.get("sc_cmd:sheet_data", notifyInfo, ref vals);

        if (0 < vals.Count)
        {
          val = vals.First<Dictionary<string, object>>();
        }
        if (val.ContainsKey("sheet_data"))
        {
          data = val["sheet_data"].ToString();
          temp.ReadSheetData.Add(this.SheetUniqueID, data);
        }

      }

      return data;
    }

    #endregion 派生で実装するメソッド
  }
}
