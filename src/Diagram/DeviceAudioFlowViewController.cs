/*
 * Requests live signal-path traces from the connected device for the selection on the Audio sheet
 * of a DeviceFreeConfigDrawView, and turns the replies into diagram links. SelectObject resolves
 * the selected port or link into processor ports, sends one subscribing set_trace_signal_path
 * request per port, and records how many replies to wait for. ReplySetTraceSignalPath filters the
 * replies by result, device and trace type. NotifyTraceSignalPathForSimple collects their entries
 * and passes them all to StartTraceSignalPath once the waiting count reaches zero.
 * ConvertInfoListToObjList matches the entries to processor links by component ID and port number,
 * and StopTraceSignalPath also sends an unsubscribing request for the first port last requested.
 */
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Designer.Connector;
using Designer.Common;

namespace Designer.Diagram
{
    /// <summary>
    /// 信号線を限定した追加要素
    /// 主にプロセッサ間を結ぶ線が対象となる
    /// 選択された線がリクエストする線に該当するか判定して、
    /// 該当する線は、マーキング処理をしない
    /// 該当しない線は、マーキング処理をする
    /// 信号線に依存した機能なので使わなくすることが出来ない
    /// </summary>
    class DeviceAudioFlowViewController : AudioFlowViewController
    {
        /// <summary>
        /// Replies still awaited in the current round: SelectObject sets it to the number of ports,
        /// and each subscribed simple-flow reply lowers it by one.
        /// </summary>
        private int m_requestCount = 0;
        /// <summary>
        /// Ports of the latest request round; StopTraceSignalPath sends the unsubscribing request
        /// for the first of them and then empties the list.
        /// </summary>
        private List<DesignerPort> m_lastStartPorts = new List<DesignerPort>();
        /// <summary>
        /// Entries gathered from replies until the waiting count reaches zero, then handed over
        /// together and cleared.
        /// </summary>
        private List<object> m_startLinkInfoList = new List<object>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view"></param>
        public DeviceAudioFlowViewController(GoView view)
            :base(view)
        {
        }

        /// <summary>
        /// 選択中のノードが信号線に関わる場合は
        /// 信号線のリアルタイム表示要求を行います。
        /// それ以外のノードは停止させる命令を行います。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool SelectObject(GoObject obj)
        {
            DeviceFreeConfigDrawView deview = View as DeviceFreeConfigDrawView;
            if (deview == null)
            {
                return false;
            }
            DesignerDocument designerDocument = deview.Document as DesignerDocument;
            if (designerDocument == null)
            {
                return false;
            }

            bool isStartTraceSignalPath = true;

            // Each call starts a new round, so the count and entries gathered for the previous
            // selection are dropped.
            m_requestCount = 0;
            m_startLinkInfoList.Clear();

            List<DesignerPort> reqPorts = new List<DesignerPort>();

            // Only the sheet layer named "Audio" is traced; on any other layer, tracing is
            // stopped.
            if (designerDocument.SheetLayer == "Audio")
            {
                if (obj is DesignerPort)
                {
                    DesignerPort designerPort = obj as DesignerPort;

                    // A port on a processor node is requested as it is. A port elsewhere is
                    // resolved through SearchToConnectedComponentPort, which can give several
                    // ports or none.
                    if (designerPort.Node is ProcessorComponentNode)
                    {
                        //プロセッサの場合は直接ポートを記録する
                        reqPorts.Add(designerPort);
                    }
                    else
                    {
                        //プロセッサ以外（モジュール等から）選択された場合は
                        //優先度の高いポートを検索する。
                        List<Port> ports= deview.SearchToConnectedComponentPort(designerPort as Port);                        
                        reqPorts.AddRange(ports);
                    }
                }
                else if (obj is DesignerLink)
                {
                    // The link is taken from the view's primary selection rather than from obj,
                    // and tracing starts from its ToPort.
                    DesignerLink designerLink = View.Selection.Primary as DesignerLink;

                    List<Port> ports = deview.SearchToConnectedComponentPort(designerLink.ToPort as Port);
                    reqPorts.AddRange(ports);
                }

                // When no processor port was found, nothing is requested and tracing is stopped.
                if (0 >= reqPorts.Count())
                {
                    isStartTraceSignalPath = false;
                }
            }
            else
            {
                isStartTraceSignalPath = false;
            }

            if (isStartTraceSignalPath)
            {
                // Requests go out in list order, and the loop stops at the first one that cannot
                // be sent, which then stops tracing.
                foreach (Port port in reqPorts)
                {
                    isStartTraceSignalPath = RequestSetTraceSignalPath(port, true);
                    if (!isStartTraceSignalPath)
                    {
                        break;
                    }
                }
                // Example: a module port that resolves to two processor ports sends two requests
                // and sets the count to 2, so StartTraceSignalPath runs only after the second
                // subscribed reply.
                m_requestCount = reqPorts.Count();
                m_lastStartPorts = reqPorts;
            }

            // Reached both when no ports were found and when a request failed, so a failed round
            // always ends in StopTraceSignalPath.
            if (!isStartTraceSignalPath)
            {
                StopTraceSignalPath();
            }
            return isStartTraceSignalPath;
        }

        /// <summary>
        /// 選択中のノードが信号線に関わる場合は
        /// 信号線のリアルタイム表示要求を行います。
        /// それ以外のノードは停止させる命令を行います。
        /// </summary>
        public bool NotifyChengedTraceSignalPath()
        {
            DeviceFreeConfigDrawView deview = View as DeviceFreeConfigDrawView;
            if (deview == null)
            {
                return false;
            }
            DesignerDocument designerDocument = deview.Document as DesignerDocument;
            if (designerDocument == null)
            {
                return false;
            }

            if (designerDocument.SheetLayer != "Audio")
            {
                return false;
            }

            // Re-runs the whole request round for the primary selection; with nothing selected,
            // tracing is stopped instead.
            if (0 < deview.Selection.Count)
            {
                return SelectObject(deview.Selection.Primary);
            }
            return StopTraceSignalPath();
        }

        /// <summary>
        /// 受信した信号線追跡要求の返信を処理します。
        /// </summary>
        /// <param name="reqUID"></param>
        /// <param name="reqResult"></param>
        /// <param name="key"></param>
        /// <param name="vals"></param>
        /// <returns></returns>
        public bool ReplySetTraceSignalPath(string reqUID, uint reqResult, Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            DeviceFreeConfigDrawView deview = View as DeviceFreeConfigDrawView;
            if (deview == null)
            {
                return false;
            }
            DesignerDocument designerDocument = deview.Document as DesignerDocument;
            if (designerDocument == null)
            {
                return false;
            }
            if (designerDocument.SheetLayer != "Audio")
            {
                return false;
            }

            if (vals == null || key == null)
            {
                return false;
            }

            // An in-progress reply returns early, so its request ID stays in the wait list and the
            // count is left as it is.
            if(reqResult == 1)
            {
                //処理中の場合は成功を返す
                return true;
            }

            // The request ID is dropped from the view's wait list only when a final reply arrives.
            if(deview.WaitRequestIDList.Contains(reqUID))
            {
                deview.WaitRequestIDList.Remove(reqUID);
            }

            //キー情報から現在表示されているデバイスと同じか判定
            if(!key.ContainsKey("deviceGUID")
                || !key.ContainsKey("type"))
            {
                return false;
            }

            string deviceGUID = key["deviceGUID"].ToString();
            uint type = 0;
            uint.TryParse(key["type"].ToString(), out type);

            // A reply for a device other than the one shown is accepted with true but otherwise
            // ignored.
            if (deview.DeviceUID != deviceGUID)
            {
                return true;
            }

            // The type is tested as a bit set: only the SimpleAudioFlow bits decide here, and any
            // other bits in the reply do not matter.
            if((type & (uint)Memory.TraceSignalPathType.SimpleAudioFlow) == (uint)Memory.TraceSignalPathType.SimpleAudioFlow)
            {
                //シンプルの通知
                NotifyTraceSignalPathForSimple(key, vals);
            }
            return true;
        }

        /// <summary>
        /// Handles one simple-flow reply: it adds the reply's entries to the shared list and starts
        /// the trace once every reply of the round is in.
        /// </summary>
        protected bool NotifyTraceSignalPathForSimple(Dictionary<string, object> key, List<Dictionary<string, object>> vals)
        {
            if (key == null || vals == null)
            {
                return false;
            }

            if(!key.ContainsKey("subscribe"))
            {
                return false;
            }

            uint subscribe = 0;
            uint.TryParse(key["subscribe"].ToString(), out subscribe);
            // A reply whose subscribe value is 0 or cannot be parsed returns true but leaves the
            // count and the collected entries untouched.
            if (subscribe == 0)
            {
                return true;
            }

            foreach (Dictionary<string, object> info in vals)
            {
                m_startLinkInfoList.Add(info);
            }

            // Example: with a count of 2, the first reply lowers it to 1 and only stores its
            // entries; the second lowers it to 0, and StartTraceSignalPath gets the entries of
            // both. Because the test is "at most zero", any further reply in the same round
            // triggers again with only its own entries.
            m_requestCount--;
            if (0 >= m_requestCount)
            {
                StartTraceSignalPath(m_startLinkInfoList);
                m_startLinkInfoList.Clear();
            }

            return true;
        }

        /// <summary>
        /// Returns an empty list when the view or document has the wrong type. Otherwise each link
        /// is added at most once, even when several entries match it.
        /// </summary>
        protected override List<DesignerLink> ConvertInfoListToObjList(List<object> linkList)
        {
            List<DesignerLink> designerLinkList = new List<DesignerLink>();
            DeviceFreeConfigDrawView deview = View as DeviceFreeConfigDrawView;
            if (deview == null)
            {
                return designerLinkList;
            }
            DesignerDocument designerDocument = View.Document as DesignerDocument;
            if (designerDocument == null)
            {
                return designerLinkList;
            }

            // Gathers each distinct link attached to any processor node first; a link between two
            // processors shows up on both nodes but is kept once.
            List<DesignerLink> compareDesignerLinkList = new List<DesignerLink>();

            //処理のプロセッサノードを取得
            //一度に取得すると重いので接続中のリンクを検索する。
            foreach (GoObject childObj in designerDocument.GetTypeMatchObjects(designerDocument, typeof(ProcessorComponentNode)))
            {
                ProcessorComponentNode processNode = childObj as ProcessorComponentNode;

                if (processNode != null)
                {
                    foreach (IGoLink link in processNode.Links)
                    {
                        DesignerLink designerLink = (DesignerLink)link;
                        if(!compareDesignerLinkList.Contains(designerLink))
                        {
                            compareDesignerLinkList.Add(designerLink);
                        }
                    }
                }
            }

            foreach(DesignerLink designerLink in compareDesignerLinkList)
            {
                Port fromPort = designerLink.FromPort as Port;
                Port toPort = designerLink.ToPort as Port;
                // Links without Port objects at both ends, or links already matched, are skipped.
                // Links whose FromNode is not a processor fall into neither branch below and are
                // never matched.
                if ((fromPort != null)
                    && (toPort != null)
                    && !designerLinkList.Contains(designerLink))
                {
                    // Processor-to-processor links are matched directly against the entries.
                    if ((designerLink.FromNode is ProcessorComponentNode)
                        && (designerLink.ToNode is ProcessorComponentNode))
                    {
                        ProcessorComponentNode fromProcessorNode = designerLink.FromNode as ProcessorComponentNode;
                        ProcessorComponentNode toProcessorNode = designerLink.ToNode as ProcessorComponentNode;

                        if ((fromProcessorNode != null) && (toProcessorNode != null))
                        {
                            //DesignerPort.Indexは使用できないため、
                            //ProcessorComponentNode.ComponentID + ":" + DesignerPort.No　の比較で決める
                            foreach (object linkInfo in linkList)
                            {
                                Dictionary<string, object> info = linkInfo as Dictionary<string, object>;
                                if ((info != null) && info.ContainsKey("from_cpt_id")
                                    && info.ContainsKey("from_cpt_port")
                                    && info.ContainsKey("to_cpt_id")
                                    && info.ContainsKey("to_cpt_port"))
                                {
                                    string from_cpt_id = info["from_cpt_id"].ToString();
                                    int from_cpt_port = 0;
                                    int.TryParse(info["from_cpt_port"].ToString(), out from_cpt_port);
                                    //コンポーネントポートIDとポート位置によっていくらでも変化するのでorNaiQではうまくいかない
                                    int fromNo = fromPort.CptComIndex == -1 ? fromPort.No : fromPort.CptComIndex;

                                    string to_cpt_id = info["to_cpt_id"].ToString();
                                    int to_cpt_port = 0;
                                    int.TryParse(info["to_cpt_port"].ToString(), out to_cpt_port);
                                    int toNo = toPort.CptComIndex == -1 ? toPort.No : toPort.CptComIndex;

                                    // All four values must agree. An entry port that cannot be
                                    // parsed counts as 0, and the first matching entry ends the
                                    // search for this link.
                                    if ((fromProcessorNode.ComponentID == from_cpt_id)
                                        && (fromNo == from_cpt_port)
                                        && (toProcessorNode.ComponentID == to_cpt_id)
                                        && (toNo == to_cpt_port))
                                    {
                                        if (!designerLinkList.Contains(designerLink))
                                        {
                                            designerLinkList.Add(designerLink);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if ((designerLink.FromNode is ProcessorComponentNode)
                            && !(designerLink.ToNode is ProcessorComponentNode))
                    {
                        // For a link from a processor to a non-processor node, the entries are
                        // matched against the processor ports reached through
                        // SearchToConnectedComponentPort from the link's ToPort, instead of
                        // against the link's own end.
                        ProcessorComponentNode fromProcessorNode = designerLink.FromNode as ProcessorComponentNode;
                        if (fromProcessorNode != null)
                        {
                            List<Port> toPorts = deview.SearchToConnectedComponentPort(toPort);
                            foreach (Port searchToPort in toPorts)
                            {
                                ProcessorComponentNode toProcessorNode = searchToPort.Node as ProcessorComponentNode;
                                if (toProcessorNode != null)
                                {
                                    //DesignerPort.Indexは使用できないため、
                                    //ProcessorComponentNode.ComponentID + ":" + DesignerPort.No　の比較で決める
                                    foreach (object linkInfo in linkList)
                                    {
                                        Dictionary<string, object> info = linkInfo as Dictionary<string, object>;
                                        if ((info != null) && info.ContainsKey("from_cpt_id")
                                            && info.ContainsKey("from_cpt_port")
                                            && info.ContainsKey("to_cpt_id")
                                            && info.ContainsKey("to_cpt_port"))
                                        {
                                            string from_cpt_id = info["from_cpt_id"].ToString();
                                            int from_cpt_port = 0;
                                            int.TryParse(info["from_cpt_port"].ToString(), out from_cpt_port);
                                            //コンポーネントポートIDとポート位置によっていくらでも変化するのでorNaiQではうまくいかない
                                            int fromNo = fromPort.CptComIndex == -1 ? fromPort.No : fromPort.CptComIndex;

                                            string to_cpt_id = info["to_cpt_id"].ToString();
                                            int to_cpt_port = 0;
                                            int.TryParse(info["to_cpt_port"].ToString(), out to_cpt_port);
                                            int toNo = searchToPort.CptComIndex == -1 ? searchToPort.No : searchToPort.CptComIndex;

                                            if ((fromProcessorNode.ComponentID == from_cpt_id)
                                                && (fromNo == from_cpt_port)
                                                && (toProcessorNode.ComponentID == to_cpt_id)
                                                && (toNo == to_cpt_port))
                                            {
                                                // On a match, the first link entering the reached
                                                // port is added, together with the links
                                                // SearchFromConnectedComponentLink returns for that
                                                // link's FromPort, each added once. A reached port
                                                // with no links adds nothing, but it still ends the
                                                // search for that port.
                                                if (0 < searchToPort.LinksCount)
                                                {
                                                    Link conLink = searchToPort.Links.First() as Link;
                                                    List<Link> linkFromList = deview.SearchFromConnectedComponentLink(conLink.FromPort as Port);

                                                    if (!designerLinkList.Contains(conLink))
                                                    {
                                                        designerLinkList.Add(conLink);
                                                    }

                                                    foreach (Link linkFrom in linkFromList)
                                                    {
                                                        if (!designerLinkList.Contains(linkFrom))
                                                        {
                                                            designerLinkList.Add(linkFrom);
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return designerLinkList;
        }

        /// <summary>
        /// Sends one set_trace_signal_path request for a processor port, with registNotify choosing
        /// subscribe 1 or 0. It returns false without sending on a wrong view, document or layer, a
        /// null port, a parent that is not a processor, a direction other than Left or Right, or a
        /// ComponentID that is not an integer.
        /// </summary>
        protected bool RequestSetTraceSignalPath(DesignerPort port, bool registNotify)
        {
            DeviceFreeConfigDrawView deview = View as DeviceFreeConfigDrawView;
            if (deview == null)
            {
                return false;
            }
            DesignerDocument designerDocument = deview.Document as DesignerDocument;
            if (designerDocument == null)
            {
                return false;
            }
            if (designerDocument.SheetLayer != "Audio")
            {
                return false;
            }

            if (port == null)
            {
                return false;
            }
            ProcessorComponentNode componentNode = port.Parent as ProcessorComponentNode;
            if (componentNode == null)
            {
                return false;
            }

            string strDirection = "";
            // Left ports are requested as "in" and Right ports as "out".
            if (port.Direction == DesignerPortDirection.Left)
            {
                strDirection = "in";
            }
            else if (port.Direction == DesignerPortDirection.Right)
            {
                strDirection = "out";
            }
            else
            {
                return false;
            }

            int compoentID = 0;
            if (!int.TryParse(componentNode.ComponentID, out compoentID))
            {
                return false;
            }

            uint type = (uint)Memory.TraceSignalPathType.SimpleAudioFlow | 0x3u;

            Dictionary<string, object> filterKey = new Dictionary<string, object>();
            filterKey.Add("deviceGUID", deview.DeviceUID);
            filterKey.Add("type", type);
            filterKey.Add("subscribe", registNotify ? 1 : 0);

            Dictionary<string, object> val = new Dictionary<string, object>();
            val.Add("cpt_id", compoentID);
            val.Add("cpt_port", port.No);
            val.Add("direction", strDirection);

            // Each request gets a new UUID, which is added to the view's wait list only if the
            // request was accepted; ReplySetTraceSignalPath removes it when the final reply comes.
            string requestID = UuidMaker.NewUuidString();

            bool isSuccess = ConnectorInterface.request(requestID, "set_trace_signal_path", filterKey, new List<Dictionary<string, object>>() { val });
            if (isSuccess)
            {
                deview.WaitRequestIDList.Add(requestID);
            }
            return isSuccess;
        }

        public override bool StopTraceSignalPath()
        {
            // The base stop runs first; the unsubscribing request and the clearing of the last
            // ports happen only if it reports success.
            bool isStop = base.StopTraceSignalPath();

            if (isStop)
            {
                // Only the first of the last requested ports is unsubscribed, and the result of
                // that request becomes the return value.
                if (0 < m_lastStartPorts.Count)
                {
                    isStop = RequestSetTraceSignalPath(m_lastStartPorts.First(), false);
                }
                m_lastStartPorts.Clear();
            }
            
            return isStop;
        }
    }
}
