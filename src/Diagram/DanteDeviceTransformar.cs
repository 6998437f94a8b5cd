/*
 * Converts DanteDeviceNode objects to and from XML elements through the GoXml writer and reader.
 * On write, ports owned by the node come first, then child nodes, then labeled links, in both the
 * definition pass and the body pass. Most attributes are written only when they differ from the
 * database default, so a missing attribute means the default. On read, ConsumeAttributes
 * initializes the node, possibly under a replacement ID. ConsumeChild then adds the nested
 * objects, and ConsumeObjectFinish restores the collapse button and the expansion state.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System.Drawing;
using Designer.Database;
using Designer.Common;

namespace Designer.Diagram
{
  internal class DanteDeviceTransformar : DesignerTransformer
  {
    public DanteDeviceTransformar()
      : base()
    {
      TransformerType = typeof(DanteDeviceNode);
      ElementName = ELM_KEY;
      IdAttributeUsedForSharedObjects = true;
      GeneratesPortsAsChildElements = false;
      // Nested elements are handed to ConsumeChild, which adds them to the node as children.
      BodyConsumesChildElements = true;
    }

    /// <summary>
    /// Uses the same traversal as GenerateBody, so both passes visit the same objects in the same
    /// order.
    /// </summary>
    public override void GenerateDefinitions(object obj)
    {
      base.GenerateDefinitions(obj);
      DanteDeviceNode node = obj as DanteDeviceNode;
      if (node == null) return;

      foreach (GoPort port in node.Ports)
      {
        // GetType equality matches only ports whose node is exactly DanteDeviceNode; ports on
        // subclasses are skipped.
        if (port.Node.GetType() == TransformerType)
          Writer.DefineObject(port);
      }

      // Links are collected first and emitted after the loop, so every child node comes before any
      // link in the output.
      GoCollection links = new GoCollection();
      foreach (GoObject child in node)
      {
        if (child is GoNode)
        {
          GoNode childNode = child as GoNode;
          Writer.DefineObject(childNode);
        }
        else if (child is GoLabeledLink)
          links.Add(child);
      }
      foreach (GoLabeledLink link in links)
      {
        Writer.DefineObject(link);
      }
    }

    /// <summary>
    /// Changing the order here without changing GenerateDefinitions would make the two passes walk
    /// objects differently.
    /// </summary>
    public override void GenerateBody(object obj)
    {
      base.GenerateBody(obj);
      DanteDeviceNode node = obj as DanteDeviceNode;
      if (node == null) return;

      foreach (GoPort port in node.Ports)
      {
        if (port.Node.GetType() == TransformerType)
          Writer.GenerateObject(port);
      }

      GoCollection links = new GoCollection();
      foreach (GoObject child in node)
      {
        if (child is GoNode)
        {
          GoNode childNode = child as GoNode;
          Writer.GenerateObject(childNode);
        }
        else if (child is GoLabeledLink)
          links.Add(child);
      }
      foreach (GoLabeledLink link in links)
      {
        Writer.GenerateObject(link);
      }
    }

    /// <summary>
    /// Type, position, size and hidden size are always written. Nothing past the base attributes is
    /// written if the icon is not a DesignerRectangle or the database info or its Default is
    /// missing.
    /// </summary>
    public override void GenerateAttributes(object obj)
    {
      base.GenerateAttributes(obj);
      DanteDeviceNode node = obj as DanteDeviceNode;
      if (node == null) return;

      DesignerRectangle icon = node.Icon as DesignerRectangle;
      FontConverter fc = new FontConverter();
      if (icon == null || fc == null) return;

      DBDanteDevice dbInfo = node.DatabaseInfo as DBDanteDevice;
      if (dbInfo == null) return;

      DBDanteDevice dbDefault = dbInfo.Default as DBDanteDevice;
      if (dbDefault == null) return;

      // The default font is built from the database flags, so FontBold and FontItalic both true
      // give Bold|Italic. Unit and character set come from DNVAL.OBJECT_DEFAULT_LABEL_FONT.
      Font defaultFunt = null;
      FontStyle fontStyle = FontStyle.Regular;
      if (dbDefault.FontBold)
        fontStyle |= FontStyle.Bold;
      if (dbDefault.FontItalic)
        fontStyle |= FontStyle.Italic;
      if (dbDefault.FontStrikeout)
        fontStyle |= FontStyle.Strikeout;
      if (dbDefault.FontUnderline)
        fontStyle |= FontStyle.Underline;
      defaultFunt = new Font(dbDefault.FontName, dbDefault.FontSize, fontStyle, DNVAL.OBJECT_DEFAULT_LABEL_FONT.Unit,
        DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiCharSet, DNVAL.OBJECT_DEFAULT_LABEL_FONT.GdiVerticalFont);

      WriteAttrVal(ATTR_OBJECT_TYPE, node.DeviceTypeName);

      WriteAttrVal(ATTR_POS, node.Icon.Location);
      WriteAttrVal(ATTR_SIZE, node.Icon.Size);
      WriteAttrVal(ATTR_HIDDEN_SIZE, node.HiddenSize);

      //Label for displaying
      if (node.DanteLabel != "")
        WriteAttrVal(ATTR_LABEL, node.DanteLabel);
      // The font is stored as its invariant string, which is the form ConsumeAttributes parses
      // back.
      if (!node.TopLabel.PointFont.Equals(defaultFunt))
        WriteAttrVal(ATTR_FONT, fc.ConvertToInvariantString(node.TopLabel.PointFont));
      if (node.TopLabel.TextColor != dbDefault.FontColor)
        WriteAttrVal(ATTR_FONT_COLOR, node.TopLabel.TextColor);

      //Icon
      if (icon.BrushColor != dbDefault.BackColor)
        WriteAttrVal(ATTR_BG_COLOR, icon.BrushColor);
      if (icon.BrushForeColor != dbDefault.ForeColor)
        WriteAttrVal(ATTR_FG_COLOR, icon.BrushForeColor);
      if (icon.PenColor != dbDefault.BorderColor)
        WriteAttrVal(ATTR_BD_COLOR, icon.PenColor);
      // The style is compared by its enum name against the database string but is written as its
      // integer value, which ConsumeAttributes casts back.
      if (icon.BrushStyle.ToString() != dbDefault.BrushStyle)
        WriteAttrVal(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

      //Wiring
      if (node.FromEndSegmentLengthStep != dbDefault.InputWiringStep)
        WriteAttrVal(ATTR_FROM_SEGMENT, node.FromEndSegmentLengthStep);
      if (node.ToEndSegmentLengthStep != dbDefault.OutputWiringStep)
        WriteAttrVal(ATTR_TO_SEGMENT, node.ToEndSegmentLengthStep);

      // The flag is written only when true; on read a missing flag keeps the node's current
      // IsExpanded.
      if (node.IsExpanded)
        WriteAttrVal(ATTR_EXPANDED, node.IsExpanded);

    }

    public override void ConsumeAttributes(object obj)
    {
      base.ConsumeAttributes(obj);
      DanteDeviceNode node = obj as DanteDeviceNode;
      if (node == null) return;

      // Without a unique-ID attribute the node's existing DeviceUID is used.
      string nodeID = StringAttr(DesignerTransformer.ATTR_UNIQ_ID, node.DeviceUID);
      string nodeLabel = StringAttr(ATTR_LABEL, null);
      // In replace mode the method returns before Initialize when no replacement entry matches, so
      // none of the element's attributes are applied to the node.
      if (IsReplace)
      {
        string newUID = string.Empty;
        string newLabel = string.Empty;
        //IDを取得する
        if (GetReplaceInfo(nodeID, ref newUID, ref newLabel) == false)
        {
          return;
        }

        var reader = Reader as DesignerDocumentXmlReader;
        // Records the new-to-old ID mapping on the reader.
        reader.ReplaceUniqIDs.Add(newUID, nodeID);

        nodeID = newUID;
        nodeLabel = newLabel;
      }

      string deviceType = StringAttr(ATTR_OBJECT_TYPE, null);
      // The icon and label are read only after Initialize.
      node.Initialize(nodeID, deviceType, nodeLabel);
      DesignerRectangle icon = node.Icon as DesignerRectangle;
      FontConverter fc = new FontConverter();
      if (icon == null || fc == null) return;

      //Label for displaying
      string fon = StringAttr(ATTR_FONT, fc.ConvertToInvariantString(node.TopLabel.PointFont));
      Font size = fc.ConvertFromInvariantString(fon) as Font;
      Font newsize;
      Common.FontConvertion.ConvertUnitPt2Pix(size, out newsize);
      PointF pos = PointFAttr(ATTR_POS, new PointF());
      // The stored position is shifted by the reader's OffsetPoint; pos (100,50) with offset
      // (20,10) gives (80,40).
      node.Icon.Location = new PointF(pos.X - ((DesignerDocumentXmlReader)Reader).OffsetPoint.X, pos.Y - ((DesignerDocumentXmlReader)Reader).OffsetPoint.Y);
      node.Icon.Size = SizeFAttr(ATTR_SIZE, new SizeF());
      node.TopLabel.TextColor = ColorAttr(ATTR_FONT_COLOR, node.TopLabel.TextColor);
      // The label's font is read back through the invariant string form. PointFont takes the
      // parsed font and Font takes its converted counterpart from FontConvertion.ConvertUnitPt2Pix.
      node.TopLabel.PointFont = size;
      //フォントも入れる
      node.TopLabel.Font = newsize;

      //Icon
      icon.BrushColor = ColorAttr(ATTR_BG_COLOR, icon.BrushColor);
      icon.BrushForeColor = ColorAttr(ATTR_FG_COLOR, icon.BrushForeColor);
      icon.PenColor = ColorAttr(ATTR_BD_COLOR, icon.PenColor);
      icon.BrushStyle = (GoBrushStyle)Int32Attr(ATTR_BRUSH_STYLE, (int)icon.BrushStyle);

      //Wiring
      node.FromEndSegmentLengthStep = SingleAttr(ATTR_FROM_SEGMENT, node.FromEndSegmentLengthStep);
      node.ToEndSegmentLengthStep = SingleAttr(ATTR_TO_SEGMENT, node.ToEndSegmentLengthStep);

      node.IsExpanded = BooleanAttr(ATTR_EXPANDED, node.IsExpanded);
      // A missing hidden size falls back to the node's current Size.
      node.HiddenSize = SizeFAttr(ATTR_HIDDEN_SIZE, node.Size);
    }

    public override void ConsumeChild(object parent, object child)
    {
      base.ConsumeChild(parent, child);
      DanteDeviceNode node = parent as DanteDeviceNode;
      if (node == null) return;

      // Port children are not added here; other children are cast to GoObject and added.
      if (!(child is Port))
        node.Add(child as GoObject);
    }

    /// <summary>
    /// Runs after all children are consumed. It repositions the collapse button among the node's
    /// children and reapplies the expansion state read in ConsumeAttributes.
    /// </summary>
    public override void ConsumeObjectFinish(object obj)
    {
      base.ConsumeObjectFinish(obj);

      DanteDeviceNode node = obj as DanteDeviceNode;
      if (node == null) return;

      node.InsertAfter(null, node.CollapsibleButton);
      node.SetExpand(node.IsExpanded);
    }

    /// <summary>
    /// Finds the replacement for oldUID in the reader's ReplaceInfoList. Entries whose object_type
    /// is not "external_device" are skipped. An entry missing object_type, or a matching-type entry
    /// missing any of the three extdev keys, ends the whole search with false.
    /// </summary>
    protected virtual bool GetReplaceInfo(string oldUID, ref string newUID, ref string newLabel)
    {
      DesignerDocumentXmlReader reader = Reader as DesignerDocumentXmlReader;
      if (reader == null)
      {
        return false;
      }

      if (reader.ReplaceInfoList == null)
      {
        return false;
      }

      foreach (Dictionary<string, object> info in reader.ReplaceInfoList)
      {
        if (info.ContainsKey("object_type") == false) return false;
        if (info["object_type"].ToString() != "external_device")
        {
          continue;
        }

        if (info.ContainsKey("extdev_uniq_id") == false ||
          info.ContainsKey("extdev_new_uniq_id") == false ||
          info.ContainsKey("extdev_label") == false)
        {
          return false;
        }

        if (info["extdev_uniq_id"].ToString() != oldUID)
        {
          continue;
        }
        else
        {
          // An entry {object_type: external_device, extdev_uniq_id: "A", extdev_new_uniq_id: "B",
          // extdev_label: "L"} with oldUID "A" yields newUID "B" and newLabel "L".
          newUID = info["extdev_new_uniq_id"].ToString();
          newLabel = info["extdev_label"].ToString();
          // Removing the entry means it can match only once; the method returns at once, so the
          // loop never continues over the changed list.
          reader.ReplaceInfoList.Remove(info);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Element and attribute names are shared by the write and read paths; renaming one would stop
    /// existing files from reading back.
    /// </summary>
    private static string ELM_KEY = "DanteDevice";

    private static string ATTR_LABEL = "label";
    private static string ATTR_OBJECT_TYPE = "type";
    private static string ATTR_FONT = "font";
    private static string ATTR_FONT_COLOR = "font_color";
    private static string ATTR_BG_COLOR = "bg_color";
    private static string ATTR_FG_COLOR = "fg_color";
    private static string ATTR_BD_COLOR = "bd_color";
    private static string ATTR_BRUSH_STYLE = "brush_style";
    private static string ATTR_POS = "pos";
    private static string ATTR_SIZE = "size";
    private static string ATTR_FROM_SEGMENT = "from_segment";
    private static string ATTR_TO_SEGMENT = "to_segment";
    private static string ATTR_EXPANDED = "expanded";
    private static string ATTR_HIDDEN_SIZE = "hidden_size";
  }
}
