/*
 * Drives the signal-path trace on a diagram view and adds two helper types. A trace starts by
 * capturing every link's pen through PreparationTraceSignalPath. StartSoundFlowSimulate then
 * records the starting ports or links and sends a request built from them through
 * ConnecterInterface. ShowSoundFlow takes a result XML of matched links: it dims all captured
 * links, draws thick opaque copies of the matches on a separate layer and makes the start objects
 * flash. HideSoundFlow undoes this from the captured pens. SetLabelsSoundFlow writes port labels
 * from a similar XML inside one transaction. DiagramSelection tracks selected links in the order
 * they were added, and PasteInfo holds a paste location and context object.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using Northwoods.Go;
using Northwoods.Go.Draw;

using Designer;
using Designer.Memory;
using Designer.UI;
using Designer.Core;


namespace Designer.UI
{
    public partial class DiagramView : GoDrawView
    {
        private static readonly List<string> DROP_ACCEPTABLE_NAME_LIST = new List<string>() {
            "Text"
            , "User Defined Block"
            , "SLOT"
            , "Transmitter"
            , "Receiver"
        };

        //サウンドフローを開始する準備
        public bool StartSoundFlowSimulate(Dictionary<GoObject, string> startList, ushort type)
        {
            // Null or empty input returns before any state changes, so flashing from the previous
            // trace keeps running.
            if (startList == null)
            {
                return false;
            }

            if (startList.Count <= 0)
            {
                return false;
            }

            // Must run before m_StartPosLastTime is replaced, because it looks up the objects that
            // are flashing in the old list.
            StopFlashingTimer();

            // Only the keys are kept as start objects. The string values are used below only as
            // names.
            GoObject[] asd = new GoObject[startList.Keys.Count];
            startList.Keys.CopyTo(asd, 0);
            m_StartPosLastTime = new List<GoObject>(asd);

            GlobalDatabase db = GlobalDatabaseInstance.instance(); //designerdatabase

            string devUid = Utility.ToString(m_device.ID);//opened device
            // For example, a WorkPath of "w" and a device id of "d" give "w/d/simulate.xml".
            string workFullPath = db.Application.WorkPath + "/" + devUid + "/" + "simulate.xml";

            List<object> list = new List<object>();
            //訪問されているオブジェクトの取得

            foreach (KeyValuePair<GoObject, string> item in startList)
            {
                //GoノードからDiagramAPIへ送信する情報の作成
                Dictionary<string, object> newItem = new Dictionary<string, object>();
                // A port is used as given, a link stands for its ToPort, and any other object
                // leaves port null and is skipped.
                DiagramPort port = null;

                if (item.Key is DiagramPort)
                {
                    port = item.Key as DiagramPort;
                }
                else if (item.Key is DiagramLink)
                {
                    DiagramLink link = item.Key as DiagramLink;
                    port = link.ToPort as DiagramPort;
                }

                if (port != null)
                {
                    if (port.Parent is IDiagramNode)
                    {
                        IDiagramNode parent = port.Parent as IDiagramNode;

                        //Upstream processing strting point
                        short terminalType = port.LeftSide ? (short)0 : (short)1;
                        // terminalType is 0 for a left-side port and 1 for a right-side port.
                        newItem.Add("cptUID", parent.GetCptIDForSoundFlow(port));
                        newItem.Add("no", parent.GetChannelIndex(port.No));
                        newItem.Add("terminalType", terminalType);

                        //サウンドフローラベルを使用する 
                        if ((type & (ushort)FlowType.NameLabel) == (ushort)FlowType.NameLabel)
                        {
                            // In this overload the name comes directly from the caller's
                            // dictionary value.
                            newItem.Add("name", item.Value);
                        }

                        if (item.Key is DiagramLink)
                        {
                            MainWindowInfo mwi = db.MainWindowInfo;

                            //signal pathmenu
                            if (mwi.TraceSignalPath == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both)
                            {
                                DiagramLink link = item.Key as DiagramLink;
                                port = link.FromPort as DiagramPort;
                                if (port == null || !(port.Parent is IDiagramNode))
                                {
                                    // This skips the whole entry, not only its pair keys, so a
                                    // link without a usable FromPort node sends nothing.
                                    continue;
                                }
                                terminalType = port.LeftSide ? (short)0 : (short)1;

                                // The pair ID and channel index come from the FromPort's own node.
                                IDiagramNode pairParent = port.Parent as IDiagramNode;
                                // The pair keys describe the link's source end and are added only
                                // for links and only when tracing in both directions.
                                newItem.Add("pairCptUID", pairParent.GetCptIDForSoundFlow(port));
                                newItem.Add("pairNo", pairParent.GetChannelIndex(port.No));
                                newItem.Add("pairTerminalType", terminalType);

                                //name
                                if ((type & (ushort)FlowType.NameLabel) == (ushort)FlowType.NameLabel)
                                {
                                    newItem.Add("pairName", (port.Label as GoText).Text);
                                }
                            }
                        }
                        list.Add(newItem);
                    }
                }



            }

            // If nothing usable was found, the method returns here. By this point the old flashing
            // has stopped and the start list has been replaced.
            if (list.Count <= 0)
            {
                return false;
            }

            // The start command is recorded before the request is sent, and it stays set even if
            // the send below fails.
            DiagramDoc.SetSoundFlowCommand((byte)GlobalDefine.TransferAction.StartSoundFlow);//1:start

            {
                /* Design Data für die Send */
                Dictionary<string, object> sendData = new Dictionary<string, object>();
                sendData.Add("devUID", devUid);
                sendData.Add("path", workFullPath);
                sendData.Add("type", type);
                sendData.Add("list", list);

                // The request is a dictionary with devUID, path, type, and list. The list holds
                // one dictionary per usable start object.
                if (ConnecterInterface.get("cmd_SoundFlow", ref sendData) == false)
                {
                    return false;
                }
                return true;
            }
        }

        //ラベルを変更することで使用できるサウンドフローラベルの取得
        bool GetUseNameSoundFlowLabel(DiagramPort port, ushort type, out string useName)
        {
            // Returns false if the port, its channel or its node is missing, or if type is None.
            // If the port fails the direction checks, the result stays true but useName stays
            // empty. The caller treats an empty name as unusable.
            useName = string.Empty;
            if (port == null) { return false; }
            if (port.Channel == null) { return false; }
            IDiagramNode node = port.Parent as IDiagramNode;
            if (node == null) { return false; }

            if (type == (ushort)FlowType.None) { return false; }

            bool result = true;

            Channel ch = port.Channel;
            // A label is looked up when the port can be labelled downward and the type includes
            // Upstream, or when it can be labelled upward and the type includes Downstream.
            if (((JudgementEnableLabelDownPorts(port)) && ((type & (ushort)FlowType.Upstream) == (ushort)FlowType.Upstream))
             || ((JudgementEnableLabelUpPorts(port)) && ((type & (ushort)FlowType.Downstream) == (ushort)FlowType.Downstream)))
            {
                switch (ch.SfsLblUse)
                {
                    case (short)GlobalDefine.SfsLblUseName.Self:
                        {
                            result = false;
                        }
                        break;
                    // Left: a left-side port uses its own label. A right-side port uses the left
                    // port of the same node at SfsLblUseNo. For example, with SfsLblUseNo 2 it
                    // uses GetLeftPort(2). A negative number or a missing port gives false.
                    case (short)GlobalDefine.SfsLblUseName.Left:
                        {
                            if (port.LeftSide)
                            {
                                useName = (port.Label as GoText).Text;
                            }
                            else
                            {
                                if (ch.SfsLblUseNo >= 0)
                                {
                                    DiagramPort linkedPort = node.GetLeftPort(ch.SfsLblUseNo) as DiagramPort;
                                    if (linkedPort != null)
                                    {
                                        useName = (linkedPort.Label as GoText).Text;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                        break;
                    // This mirrors the Left case with the sides swapped.
                    case (short)GlobalDefine.SfsLblUseName.Right:
                        {
                            if (!port.LeftSide)
                            {
                                useName = (port.Label as GoText).Text;
                            }
                            else
                            {
                                if (ch.SfsLblUseNo >= 0)
                                {
                                    DiagramPort linkedPort = node.GetRightPort(ch.SfsLblUseNo) as DiagramPort;
                                    if (linkedPort != null)
                                    {
                                        useName = (linkedPort.Label as GoText).Text;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                        break;
                    default:
                        {
                            result = false;
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// start trace signal path
        /// </summary>
        /// <param name="startList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool StartSoundFlowSimulate(List<GoObject> startList, ushort type)
        {
            if (startList == null)
            {
                return false;
            }

            if (startList.Count <= 0)
            {
                return false;
            }

            StopFlashingTimer();

            // This keeps the caller's list object itself, not a copy, so later changes the caller
            // makes to that list also change what is flashed and stopped.
            m_StartPosLastTime = startList;

            GlobalDatabase db = GlobalDatabaseInstance.instance(); //designerdatabase
            string devUid = Utility.ToString(m_device.ID);//opened device
            string workFullPath = db.Application.WorkPath + "/" + devUid + "/" + "simulate.xml";

            List<object> list = new List<object>();

            //訪問されているオブジェクトの取得
            foreach (GoObject item in startList)
            {
                //GoノードからDiagramAPIへ送信する情報の作成
                Dictionary<string, object> newItem = new Dictionary<string, object>();
                DiagramPort port = null;
                if (item is DiagramPort)
                {
                    port = item as DiagramPort;
                }
                else if (item is DiagramLink)
                {
                    DiagramLink link = item as DiagramLink;
                    port = link.ToPort as DiagramPort;
                }

                if (port != null)
                {
                    if (port.Parent is IDiagramNode)
                    {
                        IDiagramNode parent = port.Parent as IDiagramNode;

                        //検索パラメータの作成(upstreamの検索パラメータ)
                        short terminalType = port.LeftSide ? (short)0 : (short)1;
                        newItem.Add("cptUID", parent.GetCptIDForSoundFlow(port));
                        newItem.Add("no", parent.GetChannelIndex(port.No));
                        newItem.Add("terminalType", terminalType);

                        //use sound flow label
                        if ((type & (ushort)FlowType.NameLabel) == (ushort)FlowType.NameLabel)
                        {
                            string useName;

                            // With name labels requested, a start object whose label cannot be
                            // resolved is skipped entirely and not sent without a name.
                            if ((GetUseNameSoundFlowLabel(port, type, out useName)) && (useName != string.Empty))
                            {
                                newItem.Add("name", useName);
                            }
                            else
                            {
                                continue;
                            }
                        }

                        if (item is DiagramLink)
                        {
                            MainWindowInfo mwi = db.MainWindowInfo;
                            if (mwi.TraceSignalPath == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both)
                            {
                                DiagramLink link = item as DiagramLink;
                                port = link.FromPort as DiagramPort;
                                if (port == null || !(port.Parent is IDiagramNode))
                                {
                                    continue;
                                }
                                terminalType = port.LeftSide ? (short)0 : (short)1;

                                //検索パラメータの作成（downstreamの検索パラメータ）
                                IDiagramNode pairParent = port.Parent as IDiagramNode;
                                newItem.Add("pairCptUID", pairParent.GetCptIDForSoundFlow(port));
                                newItem.Add("pairNo", pairParent.GetChannelIndex(port.No));
                                newItem.Add("pairTerminalType", terminalType);

                                //name 
                                if ((type & (ushort)FlowType.NameLabel) == (ushort)FlowType.NameLabel)
                                {
                                    newItem.Add("pairName", (port.Label as GoText).Text);
                                }
                            }
                        }

                        list.Add(newItem);
                    }
                }
            }

            if (list.Count <= 0)
            {
                return false;
            }

            DiagramDoc.SetSoundFlowCommand((byte)GlobalDefine.TransferAction.StartSoundFlow);//1:start

            {
                /* Design Data für die Send */
                Dictionary<string, object> sendData = new Dictionary<string, object>();
                sendData.Add("devUID", devUid);
                sendData.Add("path", workFullPath);
                sendData.Add("type", type);
                sendData.Add("list", list);

                if (ConnecterInterface.get("cmd_SoundFlow", ref sendData) == false)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Redraws the last result that was shown successfully. It works only while a sound flow
        /// layer exists, so after HideSoundFlow or RemoveSignalPathLayer it returns false.
        /// </summary>
        public bool ShowSoundFlow()
        {
            if (m_soundFlowLayer == null)
            {
                return false;
            }

            return ShowSoundFlow(m_SoundFlowResult);
        }


        public bool ShowSoundFlow(string xml)
        {
            if (xml == string.Empty)
            {
                return false;
            }

            // The pen snapshot from PreparationTraceSignalPath is required, because both the links
            // to match and the pens to restore come from it.
            if (m_OrigLink2PenData == null)
            {
                return false;
            }

            //TraceSignalPath is set to off, nothing to do
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            MainWindowInfo mwi = db.MainWindowInfo;
            if (mwi.TraceSignalPath == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off)
            {
                return false;
            }

            try
            {
                using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(xml)))
                {
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // With no resolver, the reader does not fetch external entities or DTDs named
                    // in the XML.
                    reader.XmlResolver = null;

                    if (m_OrigLink2CopyLink == null)
                    {
                        m_OrigLink2CopyLink = new Dictionary<DiagramLink, DiagramLink>();
                    }
                    // The original-to-copy map is rebuilt on every call, so copies from an earlier
                    // result are dropped along with the old layer.
                    m_OrigLink2CopyLink.Clear();

                    RemoveSignalPathLayer();
                    // A fresh layer holds the highlighted copies. It is inserted ahead of the
                    // default layer in the layer order.
                    m_soundFlowLayer = Layers.CreateNewLayerBefore(Layers.Default);

                    //dim the pen of all links
                    foreach (KeyValuePair<DiagramLink, Dictionary<PenDataType, object>> item in m_OrigLink2PenData)
                    {
                        // Turning off undo recording keeps the dimming out of the undo history. It
                        // is turned back on right after.
                        item.Key.RealLink.SkipsUndoManager = true;

                        // FromArgb replaces the alpha with 80 instead of scaling it, so showing a
                        // result several times leaves links at the same dimness.
                        item.Key.RealLink.PenColor = Color.FromArgb(80, item.Key.RealLink.PenColor);

                        item.Key.RealLink.SkipsUndoManager = false;
                    }

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Link")
                            {
                                string fromCptUid = reader.GetAttribute("fromCptUid");
                                string fromChNo = reader.GetAttribute("fromChNo");
                                string toCptUid = reader.GetAttribute("toCptUid");
                                string toChNo = reader.GetAttribute("toChNo");

                                //signal flow  
                                DiagramLink result = null;
                                // Each Link element is matched by a linear scan of the captured
                                // links. The first link whose two ends both match the component
                                // ids and channel numbers is used.
                                foreach (KeyValuePair<DiagramLink, Dictionary<PenDataType, object>> item in m_OrigLink2PenData)
                                {
                                    if ((item.Key.FromNode is IDiagramNode) && (item.Key.ToNode is IDiagramNode))
                                    {
                                        IDiagramNode fromNode = item.Key.FromNode as IDiagramNode;
                                        IDiagramNode toNode = item.Key.ToNode as IDiagramNode;

                                        if (fromNode.IsMatchForSoundFlow(item.Key.FromPort, fromCptUid, fromChNo) && toNode.IsMatchForSoundFlow(item.Key.ToPort, toCptUid, toChNo))
                                        {
                                            result = item.Key;
                                            break;
                                        }
                                    }
                                }

                                // A link named twice in the XML is copied only once.
                                if (result != null && !m_OrigLink2CopyLink.ContainsKey(result))
                                {
                                    // The copy points back to the original through
                                    // GraphicPathLink. It drops its three labels, is drawn fully
                                    // opaque and 2 units wider, and is placed on the sound flow
                                    // layer.
                                    DiagramLink newDiagramLink = (result.Copy() as DiagramLink);
                                    (newDiagramLink.RealLink as DiagramRealLink).GraphicPathLink = result.RealLink as DiagramRealLink;
                                    newDiagramLink.FromLabel = null;
                                    newDiagramLink.MidLabel = null;
                                    newDiagramLink.ToLabel = null;

                                    newDiagramLink.PenColor = Color.FromArgb(255, newDiagramLink.PenColor);
                                    newDiagramLink.PenWidth = newDiagramLink.PenWidth + 2;
                                    m_soundFlowLayer.Add(newDiagramLink);

                                    m_OrigLink2CopyLink.Add(result, newDiagramLink);
                                }
                            }
                        }
                    }

                    // A start link flashes through its highlighted copy and only if it appears in
                    // the result. A start port flashes itself.
                    foreach (GoObject item in m_StartPosLastTime)
                    {
                        if (item is DiagramLink)
                        {
                            DiagramLink link = item as DiagramLink;
                            if (m_OrigLink2CopyLink.ContainsKey(link))
                            {
                                m_OrigLink2CopyLink[link].StartFlashingTimer();

                            }
                        }
                        else if (item is DiagramPort)
                        {
                            DiagramPort port = item as DiagramPort;
                            port.StartFlashingTimer();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // On any exception the method returns false and m_SoundFlowResult keeps the last
                // successful XML.
                return false;
            }

            m_SoundFlowResult = xml;
            return true;
        }

        /// <summary>
        /// Restores each captured link to its saved colour and width with undo recording off. If
        /// clearOriginalPen is true, the snapshot is discarded, so ShowSoundFlow returns false
        /// until PreparationTraceSignalPath captures pens again.
        /// </summary>
        public void HideSoundFlow(bool clearOriginalPen = false)
        {
            DiagramDoc.SetSoundFlowCommand((byte)GlobalDefine.TransferAction.StopSoundFlow);

            if (m_OrigLink2PenData != null)
            {
                foreach (KeyValuePair<DiagramLink, Dictionary<PenDataType, object>> item in m_OrigLink2PenData)
                {
                    item.Key.RealLink.SkipsUndoManager = true;

                    item.Key.PenColor = (Color)item.Value[PenDataType.Color];
                    item.Key.Pen.Width = (float)item.Value[PenDataType.Width];

                    item.Key.RealLink.SkipsUndoManager = false;
                }

                if (clearOriginalPen)
                {
                    m_OrigLink2PenData.Clear();
                    m_OrigLink2PenData = null;
                }
            }

            // Must run before the copy map is cleared, because link flashing is stopped through
            // the copies found in that map.
            StopFlashingTimer();

            if (m_OrigLink2CopyLink != null)
            {
                m_OrigLink2CopyLink.Clear();
                m_OrigLink2CopyLink = null;
            }

            RemoveSignalPathLayer();
        }

        /// <summary>
        /// Stops flashing on the recorded start objects but keeps the list itself. A link with no
        /// copy in the map has nothing flashing and is passed over.
        /// </summary>
        void StopFlashingTimer()
        {
            if (m_StartPosLastTime != null)
            {
                foreach (GoObject item in m_StartPosLastTime)
                {
                    if (item is DiagramLink)
                    {
                        DiagramLink link = item as DiagramLink;
                        if (m_OrigLink2CopyLink != null)
                        {
                            if (m_OrigLink2CopyLink.ContainsKey(link))
                            {
                                m_OrigLink2CopyLink[link].StopFlashingTimer();
                            }
                        }
                    }
                    else if (item is DiagramPort)
                    {
                        DiagramPort port = item as DiagramPort;
                        port.StopFlashingTimer();
                    }
                }
            }
        }

        public bool SetLabelsSoundFlow(string xml)
        {
            if (xml == string.Empty)
            {
                return false;
            }

            try
            {
                // All label changes are grouped into one transaction. The finally block closes it
                // even when parsing throws.
                StartTransaction();
                using (XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(xml)))
                {
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.XmlResolver = null;

                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Port")
                            {
                                string label = reader.GetAttribute("label");
                                // A Port element with an empty label is skipped, so existing
                                // labels are never cleared from here.
                                if ((label == string.Empty) || (label == ""))
                                {
                                    continue;
                                }

                                string cptUid = reader.GetAttribute("cptUid");
                                string chNo = reader.GetAttribute("chNo");
                                string chType = reader.GetAttribute("chType");

                                // Every diagram object is scanned for each Port element. Each
                                // matching unprotected node, and any user defined block even if
                                // protected, gets the label on its matching port.
                                foreach (GoObject item in DiagramDoc.GetAllDiagramObjects())
                                {
                                    if (item is IDiagramNode)
                                    {
                                        IDiagramNode node = item as IDiagramNode;
                                        if ((node.IsProtect() == false) || (node is DiagramUserBlockNode))//user defined block target
                                        {
                                            DiagramPort port = node.GetPortForSoundFlow(cptUid, chNo, chType);
                                            if ((port != null) && (port.Info != null))
                                            {
                                                port.Info.SetLabel(label);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                FinishTransaction("labeling ports");
            }
            return true;
        }


        /// <param name="pinCode"></param>
        /// <param name="isLock"></param>
        /// <returns></returns>
        public bool SetUserBlockProtect(string pinCode, bool isLock)
        {
            // If the view info, the document or the device is missing, nothing is stored or sent.
            bool result = true;

            DiagramViewInfo viewInfo = Info;
            DiagramDoc diagramDoc = DiagramDoc;

            if ((viewInfo == null) || (diagramDoc == null) || (m_device == null))
            {
                result = false;
            }

            if (result)
            {
                UserBlockPincode = pinCode;
                viewInfo.UserBlockLock = isLock;

                //UserBlock locking UI screen sendData copy
                Dictionary<string, object> sendData = new Dictionary<string, object>();
                List<object> list = new List<object>();
                Dictionary<string, object> getPara = new Dictionary<string, object>();
                getPara.Add("devUID", Utility.ToString(m_device.ID));
                getPara.Add("enabled", isLock);

                //List part-artifical UserBlock
                List<object> subList = new List<object>();
                foreach (DiagramNode node in diagramDoc.GetTypeMatchObjects(typeof(DiagramNode)))
                {
                    if (node.IsProtect())
                    {
                        Dictionary<string, object> unitPara = new Dictionary<string, object>();
                        unitPara.Add("devUID", Utility.ToString(m_device.ID));
                        unitPara.Add("no", "512");
                        unitPara.Add("cptNo", node.No);

                        subList.Add(unitPara);
                    }
                }
                getPara.Add("list", subList);

                list.Add(getPara);

                sendData.Add("list", list);

                ConnecterInterface.set("cmd_userDefinedBlockLock", sendData);
            }

            return true;
        }


        /// <summary>
        /// Checks membership before removing and then clears the field, so repeated calls do
        /// nothing and the parameterless ShowSoundFlow then returns false.
        /// </summary>
        private void RemoveSignalPathLayer()
        {
            if (m_soundFlowLayer != null)
            {
                if (Layers.Contains(m_soundFlowLayer))
                {
                    Layers.Remove(m_soundFlowLayer);
                }
                m_soundFlowLayer = null;
            }
        }

        #region using when sound flow

        /// <summary>
        /// Takes a snapshot of the link's colour and pen width under the keys that HideSoundFlow
        /// reads back. A null link gives null.
        /// </summary>
        private Dictionary<PenDataType, object> GetPenData(DiagramLink link)
        {
            if (link == null)
            {
                return null;
            }

            Dictionary<PenDataType, object> result = new Dictionary<PenDataType, object>(){
                {PenDataType.Color, link.PenColor}
                , {PenDataType.Width, link.Pen.Width} };

            return result;
        }

        //preset recall from sound flow , editdialog(do ok)
        //user selects surface OK, after drawing the screen , it is called
        public void PreparationTraceSignalPath()
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            MainWindowInfo mwi = db.MainWindowInfo;
            if ((mwi.TraceSignalPath) == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off)
            {
                return;
            }

            //export draw xml so that server knows the connection situation 
            MakeLink2PenData();
            DiagramDoc.SaveSoundFlowFile(false);
            DiagramDoc.SetSoundFlowCommand((byte)GlobalDefine.TransferAction.Prepration);
        }

        /// <summary>
        /// Adds top-level links and links that are direct children of user defined blocks. Links
        /// already in the map keep their first snapshot, so calling this again while links are
        /// dimmed does not record the dimmed pens.
        /// </summary>
        private void MakeLink2PenData()
        {
            GlobalDatabase db = GlobalDatabaseInstance.instance();
            MainWindowInfo mwi = db.MainWindowInfo;
            if ((mwi.TraceSignalPath) == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Off)
            {
                return;
            }

            if (m_OrigLink2PenData == null)
            {
                m_OrigLink2PenData = new Dictionary<DiagramLink, Dictionary<PenDataType, object>>();
            }

            foreach (GoObject item in Document)
            {
                if (item is DiagramLink)
                {
                    DiagramLink link = item as DiagramLink;
                    if (!m_OrigLink2PenData.ContainsKey(link))
                    {
                        m_OrigLink2PenData.Add(link, GetPenData(link));
                    }
                }
                else if (item is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = item as DiagramUserBlockNode;
                    foreach (GoObject child in node)
                    {
                        if (child is DiagramLink)
                        {
                            DiagramLink link = child as DiagramLink;
                            if (!m_OrigLink2PenData.ContainsKey(link))
                            {
                                m_OrigLink2PenData.Add(link, GetPenData(link));
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds an ordered list of the selected links to the selection and raises the view's
    /// selection-finished event after Select and after Clear.
    /// </summary>
    public class DiagramSelection : GoSelection
    {
        private List<DiagramLink> m_links;

        public DiagramSelection(DiagramView view)
            : base(view)
        {
            m_links = new List<DiagramLink>();
        }

        #region property declaration
        public override GoObject Primary
        {
            // The most recently added object counts as the primary one.
            get { return Last; }
        }

        public override bool Focused
        {
            get { return true; }
        }

        [System.ComponentModel.DefaultValue(null)]
        public DiagramLink PrimaryLink
        {
            get
            {
                if (m_links.Count == 0)
                {
                    return null;
                }

                // Because Add appends and Remove takes links out, this is the most recently added
                // link that is still selected.
                return m_links[m_links.Count - 1];
            }
        }
        #endregion

        /// <summary>
        /// Matches exact types only, so a subclass of T is not included. If any conversion throws,
        /// an empty list is returned and no partial result is kept.
        /// </summary>
        public List<T> GetTypeMatchObjects<T>()
        {
            bool result = true;
            List<T> list = new List<T>();
            try
            {
                foreach (GoObject item in this)
                {
                    if (item.GetType() == typeof(T))
                    {
                        list.Add((T)Convert.ChangeType(item, typeof(T)));
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (result == false)
                {
                    list.Clear();
                }
            }
            return list;
        }

        public override GoObject Select(GoObject obj)
        {
            GoObject selected = base.Select(obj);
            View.RaiseSelectionFinished();
            return selected;
        }

        //Selectionの追記
        public override void Add(GoObject obj)
        {
            if (obj is DiagramLink)
            {
                // This check prevents duplicates, so each link appears once in m_links even if it
                // is added again.
                if (!(m_links.Contains(obj as DiagramLink)))
                {
                    m_links.Add(obj as DiagramLink);
                }
            }
            base.Add(obj);
        }

        //Selectionの削除
        public override bool Remove(GoObject obj)
        {
            bool result = base.Remove(obj);

            // The link leaves m_links only when the base selection actually removed it, so the two
            // stay in step.
            if (result && obj is DiagramLink)
            {
                DiagramLink link = obj as DiagramLink;
                if (m_links.Contains(link))
                {
                    m_links.Remove(link);
                }
            }
            return result;
        }

        public override void Clear()
        {
            // Count is read before clearing, because it is zero afterward. This way the event
            // fires only if something was selected.
            bool raise = (View != null) && (Count > 0);
            base.Clear();
            m_links.Clear();
            if (raise)
            {
                View.RaiseSelectionFinished();
            }
        }

        /// <summary>
        /// The starting event is raised only when more than one object is selected. Each object is
        /// then removed through Remove, and no selection-finished event is raised.
        /// </summary>
        public void ClearNoRaiseSelectionFinished()
        {
            GoView view = View;
            bool raise = (view != null) && (Count > 1);
            if (raise)
            {
                view.RaiseSelectionStarting();
            }

            // Removal runs over a copied array, so the selection is not changed while it is being
            // enumerated.
            GoObject[] arr = CopyArray();
            foreach (GoObject o in arr)
            {
                Remove(o);
            }
            m_links.Clear();
        }
    }

    /// <summary>
    /// 貼り付けまわりの情報管理
    /// </summary>
    [Serializable]
    public class PasteInfo
    {
        private bool m_isLocation = false;
        private System.Drawing.PointF m_location = Point.Empty;
        private GoObject m_openContextObj = null;

        public bool IsLocation
        {
            get { return m_isLocation; }
            set { m_isLocation = value; }
        }

        public System.Drawing.PointF Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public GoObject OpenContextObject
        {
            get { return m_openContextObj; }
            set { m_openContextObj = value; }
        }


        /// <summary>
        /// Returns all three fields to their initial values.
        /// </summary>
        public void Reset()
        {
            m_isLocation = false;
            m_location = Point.Empty;
            m_openContextObj = null;
        }
    }

}
