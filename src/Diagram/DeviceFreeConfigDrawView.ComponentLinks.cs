/*
 * Works out how connections between processor components change when the diagram is edited: when a
 * component, transmitter, receiver or component block switches form, when a transmitter or
 * receiver is relabeled, or when links are added to one of them. Each GetComponentLinkList method
 * appends dictionaries to the caller's vals list. An entry holds from_cpt, from_cpt_port, to_cpt
 * and to_cpt_port, plus an add_cpt_connect or del_cpt_connect marker key, and a processor
 * component form change also appends a final all_link_delete entry. The component ends of each
 * link come from SearchFromConnectedComponentPort and SearchToConnectedComponentPort. New
 * component IDs come from GetNextComponentID and are recorded with SetLastComponentID in the
 * per-device data held by GlobalTemporaryInstance, and UpdateEnableComponents sets each
 * component's invalid mark from IsValidComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Designer.Database;
using Northwoods.Go;

namespace Designer.Diagram
{
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        #region [プロセッサ構成変更用] プロセッサ部品リンク情報取得
        /// <summary>
        /// Walks upstream from port to the transmitter that feeds it, or returns null. Each pass
        /// maps the current port to the next one upstream. A left port follows its first link back
        /// to that link's FromPort. A block's right port steps to the inside port given by
        /// GetRightInsidePort. An interface's right port steps out to the parent block's port from
        /// GetLeftOutsidePort. The walk ends when no next port is found: on reaching a transmitter,
        /// a receiver, a processor component's right port, or a left port with no links.
        /// </summary>
        public virtual Transmitter SearchFromConnectedTransmitter(Port port)
        {
            // A null port yields null, as does a port or view whose document is not a
            // DesignerDocument.
            if (port == null) return null;

            // Two documents are kept: the one holding port and this view's own. A receiver's
            // partner transmitter is looked for in the first one, then in the second.
            DesignerDocument refDoc = port.Document as DesignerDocument;
            if (refDoc == null) return null;
            DesignerDocument doc = this.Document as DesignerDocument;
            if (doc == null) return null;
            // Stays null unless the walk ends at a transmitter, or at a receiver that has a
            // matching transmitter.
            Transmitter transmitter = null;

            Port tempPort = port;
            while (tempPort != null)
            {
                Port retPort = null;
                if (tempPort.ParentNode is ProcessorComponentNode)
                {
                    if (tempPort.Direction == DesignerPortDirection.Left)
                    {
                        if (0 < tempPort.Links.Count())
                        {
                            // Only the first link is followed, even when the port has several.
                            retPort = tempPort.Links.First().FromPort as Port;
                        }
                    }
                }
                else if (tempPort.ParentNode is ComponentBlock)
                {
                    if (tempPort.Direction == DesignerPortDirection.Left)
                    {
                        if (0 < tempPort.Links.Count())
                        {
                            retPort = tempPort.Links.First().FromPort as Port;
                        }
                    }
                    else if(tempPort.Direction == DesignerPortDirection.Right)
                    {
                        ComponentBlock block = tempPort.ParentNode as ComponentBlock;
                        if (block != null)
                        {
                            // A block's right port hands over to the matching port on the block's
                            // inside, so the next pass continues inside the block.
                            retPort = block.GetRightInsidePort(tempPort);
                        }
                    }
                }
                else if (tempPort.ParentNode is ComponentBlockInterface)
                {
                    if (tempPort.Direction == DesignerPortDirection.Left)
                    {
                        if (0 < tempPort.Links.Count())
                        {
                            retPort = tempPort.Links.First().FromPort as Port;
                        }
                    }
                    else if (tempPort.Direction == DesignerPortDirection.Right)
                    {
                        // An interface sits inside a block. Its right port leads out to the
                        // block's left outside port, whose link is followed on the next pass.
                        ComponentBlock block = (tempPort.ParentNode as ComponentBlockInterface).Parent as ComponentBlock;
                        if (block != null)
                        {
                            retPort = block.GetLeftOutsidePort(tempPort);
                        }
                    }
                }
                else if (tempPort.ParentNode is Transmitter)
                {
                    // retPort stays null here, so the loop ends after this pass with the
                    // transmitter found.
                    transmitter = tempPort.ParentNode as Transmitter;
                }
                else if (tempPort.ParentNode is Receiver)
                {
                    Receiver receiver = tempPort.ParentNode as Receiver;
                    // A receiver is paired with the first transmitter that shares both its display
                    // mode and its label. The port's own document is searched before this view's
                    // document.
                    foreach (GoObject obj in refDoc.GetTypeMatchObjects(refDoc, typeof(Transmitter)))
                    {
                        Transmitter trans = obj as Transmitter;
                        if (trans != null)
                        {
                            if (receiver.ObjectDispMode != trans.ObjectDispMode) continue;
                            if (receiver.ObjectLabel != trans.ObjectLabel) continue;
                            transmitter = trans;
                            break;
                        }
                    }
                    if (transmitter == null)
                    {
                        foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(Transmitter)))
                        {
                            Transmitter trans = obj as Transmitter;
                            if (trans != null)
                            {
                                if (receiver.ObjectDispMode != trans.ObjectDispMode) continue;
                                if (receiver.ObjectLabel != trans.ObjectLabel) continue;
                                transmitter = trans;
                                break;
                            }
                        }
                    }
                }

                // Stops when the walk comes back to the starting port; without this check, a path
                // that loops back to it would keep cycling.
                if (port == retPort)
                {
                    break;
                }
                // A null retPort ends the loop at the next test.
                tempPort = retPort;
            }

            return transmitter;
        }
        #endregion

        #region [プロセッサ構成変更用] プロセッサ部品生成・管理
        /// <summary>
        /// プロセッサ部品の生成可否を返す
        /// </summary>
        protected virtual bool IsValidComponent(ProcessorComponentNode cpt)
        {
            // The base view accepts every component. UpdateEnableComponents turns the result into
            // each component's invalid mark, so an override returning false makes a component show
            // that mark.
            return true;
        }

        /// <summary>
        /// 新規プロセッサ部品ID取得
        /// </summary>
        protected int GetNextComponentID()
        {
            int cptID = 0;
            // The search continues after the last ID stored for this device. With no device data
            // for base.DeviceUID there is nothing to continue from, and -1 is returned.
            var tempData = GlobalTemporaryInstance.instance().GetDeviceData(base.DeviceUID);
            if(tempData == null)
            {
                return -1;
            }
            cptID = tempData.LastComponentID;

            string newID;
            // tries limits the search to a single pass over the range ComponentStartID to
            // ComponentEndID.
            int tries = 0;
            do
            {
                // The check allows End - Start + 1 candidates, one per ID in the range. With Start
                // 1, End 3 and last ID 2, the candidates are 3, then 1 after wrapping, then 2. If
                // all three addresses are taken, tries is 3, which is greater than 2, and -1 is
                // returned.
                if (ComponentEndID - ComponentStartID < tries++)
                {
                    return -1;
                }
                cptID++;
                // Past the end of the range, numbering wraps back to its start.
                if (ComponentEndID < cptID)
                {
                    cptID = ComponentStartID;
                }
                // A candidate counts as taken when GetConponent finds a component at the address
                // built from it.
                newID = GetComponentAddress(cptID.ToString());
            }
            while (GetConponent(newID) != null);

            // The returned ID is not stored here; SetLastComponentID must be called so that the
            // next search starts after it.
            return cptID;
        }

        /// <summary>
        /// プロセッサ部品生成ID更新
        /// </summary>
        protected bool SetLastComponentID(int cptID)
        {
            // Writes into the shared per-device data that GetNextComponentID reads. A result of
            // false means no data exists for this device and nothing was stored.
            var tempData = GlobalTemporaryInstance.instance().GetDeviceData(base.DeviceUID);
            if (tempData == null)
            {
                return false;
            }

            tempData.LastComponentID = cptID;
            return true;
        }

        /// <summary>
        /// プロセッサ部品フォーム変更時のリンク情報取得
        /// </summary>
        public virtual bool GetComponentLinkListIfComponentFormChange(ProcessorComponentNode cpt, string newForm, ref List<Dictionary<string, object>> vals)
        {
            // Builds the connection changes for switching cpt to newForm. Every link on every
            // current port is reported as deleted. Links on ports that have a counterpart in the
            // new form are reported as added, using that counterpart's port ID. A null cpt, an
            // empty newForm, or missing database or type info returns false before vals is
            // touched.
            if(cpt == null || newForm == "")
            {
                return false;
            }

            var cptInfo = cpt.DatabaseInfo as DBProcessorComponent;
            if(cptInfo == null)
            {
                return false;
            }

            var newTypeInfo = cptInfo.GetComponentTypeInfo(newForm);
            if(newTypeInfo == null)
            {
                return false;
            }

            //固定ポートリスト
            var staticPortList = newTypeInfo.GetLeftPorts(cpt.ObjectDispMode);
            //動的ポートリスト（プリセットのみ）
            var dynamicPortList = newTypeInfo.GetDynamicLeftPorts(cpt.ObjectDispMode);

            //固定ポート辞書
            Dictionary<string, PortInfo> staticPortDic = new Dictionary<string, PortInfo>();
            // Static ports of the new form are keyed by InternalName, or by their one-based number
            // when that is empty, so an unnamed port with No 0 gets key "1". A port bound to a
            // label parameter is keyed instead by the component address, a slash and
            // LabelPrmAddress. When two ports share a key, the first one is kept.
            foreach (var port in staticPortList)
            {
                string strKey = port.InternalName != "" ? port.InternalName : (port.No + 1).ToString();
                if (port.LabelPrmAddress != "")
                {
                    strKey = cpt.ComponentAddress + "/" + port.LabelPrmAddress;
                }
                if (!staticPortDic.ContainsKey(strKey))
                {
                    staticPortDic.Add(strKey, port);
                }
            }
            //動的ポート辞書（プリセットのみ）
            Dictionary<string, PortInfo> dynamicPortDic = new Dictionary<string, PortInfo>();
            // Dynamic (preset) ports are matched by InternalName alone.
            foreach (var port in dynamicPortList)
            {
                if (!dynamicPortDic.ContainsKey(port.InternalName))
                {
                    dynamicPortDic.Add(port.InternalName, port);
                }
            }

            //リンク情報付きポートリスト
            List<Port> linkPorts = new List<Port>();
            //削除リンクと追加リンクの取得用
            Dictionary<Port, PortInfo> newPortDelRefMap = new Dictionary<Port, PortInfo>();

            //部品左ポートのリンク情報取得
            for (int i = 0; i < cpt.LeftPortsCount; i++)
            {
                var port = cpt.GetLeftPort(i) as Port;
                if (port == null) continue;

                // Every current port goes into linkPorts, so all of its links are reported as
                // deleted whether or not it has a counterpart in the new form.
                linkPorts.Add(port);
                if (!port.Dynamic)
                {
                    // The lookup key is built the same way as the new-form keys, except that a
                    // port with monitor parameters uses its first one, which is compared against
                    // the address/parameter keys. An empty first parameter leaves the port
                    // unmatched.
                    string strKey = port.InternalName != "" ? port.InternalName : (port.No + 1).ToString();
                    if (0 < port.MonitorParameters.Count)
                    {
                        strKey = port.MonitorParameters.First();
                        if (strKey == string.Empty)
                        {
                            continue;
                        }
                    }

                    // A matched port maps to the PortInfo it becomes in the new form. An unmatched
                    // port gets only deletion entries.
                    if (staticPortDic.ContainsKey(strKey))
                    {
                        newPortDelRefMap.Add(port, staticPortDic[strKey]);
                    }
                }
                else
                {
                    if (dynamicPortDic.ContainsKey(port.InternalName))
                    {
                        newPortDelRefMap.Add(port, dynamicPortDic[port.InternalName]);
                    }
                }
            }

            //固定ポートリスト
            var rStaticPortList = newTypeInfo.GetRightPorts(cpt.ObjectDispMode);
            //動的ポートリスト（プリセットのみ）
            var rDynamicPortList = newTypeInfo.GetDynamicRightPorts(cpt.ObjectDispMode);

            //固定ポート辞書
            Dictionary<string, PortInfo> rStaticPortDic = new Dictionary<string, PortInfo>();
            // Right-side ports are keyed and matched exactly as on the left, but against the new
            // form's right ports.
            foreach (var port in rStaticPortList)
            {
                string strKey = port.InternalName != "" ? port.InternalName : (port.No + 1).ToString();
                if (port.LabelPrmAddress != "")
                {
                    strKey = cpt.ComponentAddress + "/" + port.LabelPrmAddress;
                }
                if (!rStaticPortDic.ContainsKey(strKey))
                {
                    rStaticPortDic.Add(strKey, port);
                }
            }
            //動的ポート辞書（プリセットのみ）
            Dictionary<string, PortInfo> rDynamicPortDic = new Dictionary<string, PortInfo>();
            foreach (var port in rDynamicPortList)
            {
                if (!rDynamicPortDic.ContainsKey(port.InternalName))
                {
                    rDynamicPortDic.Add(port.InternalName, port);
                }
            }

            //部品右ポートのリンク情報取得
            for (int i = 0; i < cpt.RightPortsCount; i++)
            {
                var port = cpt.GetRightPort(i) as Port;
                if (port == null) continue;

                // Right ports feed the same linkPorts list and port map as the left ports.
                linkPorts.Add(port);
                if (!port.Dynamic)
                {
                    string strKey = port.InternalName != "" ? port.InternalName : (port.No + 1).ToString();
                    if (0 < port.MonitorParameters.Count)
                    {
                        strKey = port.MonitorParameters.First();
                        if (strKey == string.Empty)
                        {
                            continue;
                        }
                    }

                    if (rStaticPortDic.ContainsKey(strKey))
                    {
                        newPortDelRefMap.Add(port, rStaticPortDic[strKey]);
                    }
                }
                else
                {
                    if (rDynamicPortDic.ContainsKey(port.InternalName))
                    {
                        newPortDelRefMap.Add(port, rDynamicPortDic[port.InternalName]);
                    }
                }
            }

            //削除リンク情報取得
            if (!GetComponentLinkListIfDelPort(linkPorts, ref vals))
            {
                return false;
            }

            //追加リンク情報取得
            if (!GetComponentLinkListIfAddPort(newPortDelRefMap, ref vals))
            {
                return false;
            }

            // Deletion entries are appended first, then additions, and the all_link_delete entry
            // for this component's address comes last.
            var dic = new Dictionary<string, object>();
            dic.Add("all_link_delete", cpt.ComponentAddress);
            vals.Add(dic);
            return true;
        }

        /// <summary>
        /// トランスミッタフォーム変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfTransmitterFormChange(Transmitter trans, string newForm, ref List<Dictionary<string, object>> vals)
        {
            // Only left ports at or past the new form's left port count are treated as removed.
            // For example, going from four left ports to a form with two collects the ports at
            // indices 2 and 3, and only their links are reported as deleted. Ports kept by index
            // get no entries at all.
            if (trans == null || newForm == "")
            {
                return false;
            }

            var transInfo = trans.DatabaseInfo as DBTransmitter;
            if (transInfo == null)
            {
                return false;
            }

            var newTypeInfo = transInfo.GetObjectTypeInfo(newForm);
            if (newTypeInfo == null)
            {
                return false;
            }

            var staticPortList = newTypeInfo.LeftPorts;
            List<Port> delPorts = new List<Port>();

            for (int i = 0; i < trans.LeftPortsCount; i++)
            {
                var port = trans.GetLeftPort(i) as Port;
                if (port == null) continue;

                if (i < staticPortList.Count)
                {
                    continue;
                }

                delPorts.Add(port);
            }

            return GetComponentLinkListIfDelPort(delPorts, ref vals);
        }

        /// <summary>
        /// レシーバフォーム変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfReceiverFormChange(Receiver recv, string newForm, ref List<Dictionary<string, object>> vals)
        {
            // Works like the transmitter case, but on the right ports, measured against the new
            // form's RightPorts count.
            if (recv == null || newForm == "")
            {
                return false;
            }

            var recvInfo = recv.DatabaseInfo as DBReceiver;
            if (recvInfo == null)
            {
                return false;
            }

            var newTypeInfo = recvInfo.GetObjectTypeInfo(newForm);
            if (newTypeInfo == null)
            {
                return false;
            }

            var staticPortList = newTypeInfo.RightPorts;
            List<Port> delPorts = new List<Port>();

            for (int i = 0; i < recv.RightPortsCount; i++)
            {
                var port = recv.GetRightPort(i) as Port;
                if (port == null) continue;

                if (i < staticPortList.Count)
                {
                    continue;
                }

                delPorts.Add(port);
            }

            return GetComponentLinkListIfDelPort(delPorts, ref vals);
        }

        /// <summary>
        /// コンポーネントブロックフォーム変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfComponentBlockFormChange(ComponentBlock block, string newForm, ref List<Dictionary<string, object>> vals)
        {
            // Collects the left ports beyond the new form's left count and the right ports beyond
            // its right count, then reports deletions for their links.
            if (block == null || newForm == "")
            {
                return false;
            }

            var blockInfo = block.DatabaseInfo as DBComponentBlock;
            if (blockInfo == null)
            {
                return false;
            }

            var newTypeInfo = blockInfo.GetObjectTypeInfo(newForm);
            if (newTypeInfo == null)
            {
                return false;
            }

            var staticLeftPortList = newTypeInfo.LeftPorts;
            List<Port> delPorts = new List<Port>();

            for (int i = 0; i < block.LeftPortsCount; i++)
            {
                var port = block.GetLeftPort(i) as Port;
                if (port == null) continue;

                if (i < staticLeftPortList.Count)
                {
                    continue;
                }

                delPorts.Add(port);
            }

            var staticRightPortList = newTypeInfo.RightPorts;

            for (int i = 0; i < block.RightPortsCount; i++)
            {
                var port = block.GetRightPort(i) as Port;
                if (port == null) continue;

                if (i < staticRightPortList.Count)
                {
                    continue;
                }

                delPorts.Add(port);
            }

            return GetComponentLinkListIfDelPort(delPorts, ref vals);
        }

        /// <summary>
        /// For each link on each given port, looks up the component port upstream of the link's
        /// FromPort and every component port downstream of its ToPort, and appends one
        /// del_cpt_connect entry for each upstream/downstream component pair. A link whose ends do
        /// not resolve to a processor component adds nothing. Returns false only for a null list;
        /// an empty list appends nothing and returns true.
        /// </summary>
        private bool GetComponentLinkListIfDelPort(List<Port> delPorts, ref List<Dictionary<string, object>> vals)
        {
            if(delPorts == null)
            {
                return false;
            }

            foreach (var port in delPorts)
            {
                foreach (var linkInfo in port.Links)
                {
                    var link = linkInfo as Link;
                    var fromPort = link.FromPort as Port;
                    var toPort = link.ToPort as Port;
                    if (fromPort != null && toPort != null)
                    {
                        ProcessorComponentNode fromCpt = null;
                        Port componentFromPort = SearchFromConnectedComponentPort(fromPort);
                        if (componentFromPort != null)
                        {
                            fromCpt = componentFromPort.ParentNode as ProcessorComponentNode;
                            if (fromCpt != null)
                            {
                                var componentToPorts = SearchToConnectedComponentPort(toPort);
                                foreach (var componentToPort in componentToPorts)
                                {
                                    var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                                    if (toCpt != null)
                                    {
                                        var dic = new Dictionary<string, object>();
                                        // The marker key's value is empty; the key itself marks
                                        // the entry as a deletion.
                                        dic.Add("del_cpt_connect", "");
                                        dic.Add("from_cpt", fromCpt.ComponentAddress);
                                        dic.Add("from_cpt_port", componentFromPort.PortID);
                                        dic.Add("to_cpt", toCpt.ComponentAddress);
                                        dic.Add("to_cpt_port", componentToPort.PortID);
                                        if (!vals.Contains(dic))
                                        {
                                            vals.Add(dic);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works like the deletion pass, but only for ports whose parent is a processor component.
        /// Each end that belongs to that component gets the port ID its new-form PortInfo would
        /// have, built by Port.GetPortID from Type, No and CptComIndex. The other end keeps its
        /// current ID, and entries carry add_cpt_connect.
        /// </summary>
        private bool GetComponentLinkListIfAddPort(Dictionary<Port, PortInfo> addPorts, ref List<Dictionary<string, object>> vals)
        {
            if (addPorts == null)
            {
                return false;
            }

            foreach (var pair in addPorts)
            {
                var port = pair.Key;
                var portInfo = pair.Value;

                var parentCpt = port.Parent as ProcessorComponentNode;
                if (parentCpt != null)
                {
                    foreach (var linkInfo in port.Links)
                    {
                        var link = linkInfo as Link;
                        var fromPort = link.FromPort as Port;
                        var toPort = link.ToPort as Port;
                        if (fromPort != null && toPort != null)
                        {
                            ProcessorComponentNode fromCpt = null;
                            Port componentFromPort = SearchFromConnectedComponentPort(fromPort);
                            if (componentFromPort != null)
                            {
                                fromCpt = componentFromPort.ParentNode as ProcessorComponentNode;
                                if (fromCpt != null)
                                {
                                    var componentToPorts = SearchToConnectedComponentPort(toPort);
                                    foreach (var componentToPort in componentToPorts)
                                    {
                                        var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                                        if (toCpt != null)
                                        {
                                            string fromPortID = componentFromPort.PortID;
                                            // The two ends are checked separately, so a link from
                                            // the component back to itself gets both IDs
                                            // rewritten.
                                            if (fromCpt == parentCpt)
                                            {
                                                fromPortID = Port.GetPortID(portInfo.Type, portInfo.No, portInfo.CptComIndex);
                                            }
                                            string toPortID = componentToPort.PortID;
                                            if (toCpt == parentCpt)
                                            {
                                                toPortID = Port.GetPortID(portInfo.Type, portInfo.No, portInfo.CptComIndex);
                                            }

                                            var dic = new Dictionary<string, object>();
                                            dic.Add("add_cpt_connect", "");
                                            dic.Add("from_cpt", fromCpt.ComponentAddress);
                                            dic.Add("from_cpt_port", fromPortID);
                                            dic.Add("to_cpt", toCpt.ComponentAddress);
                                            dic.Add("to_cpt_port", toPortID);
                                            if (!vals.Contains(dic))
                                            {
                                                vals.Add(dic);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        #region Link情報
        /// <summary>
        /// トランスミッタラベル変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfTransmitterLabelChange(Transmitter trans, string newLabel, ref List<Dictionary<string, object>> vals)
        {
            // Collects the connections through the transmitter as they are now, then again with
            // newLabel set. Connections found only in the second list are reported as additions,
            // and those found only in the first as deletions.
            if (trans == null)
            {
                return false;
            }

            List<Dictionary<string, object>> linkList1 = new List<Dictionary<string, object>>();
            if (!GetLinkListFunc(trans, ref linkList1))
            {
                return false;
            }

            // The label is changed only for the second collection and is put back afterwards. The
            // undo manager is skipped, so the temporary edit leaves no undo record.
            this.Document.SkipsUndoManager = true;
            string backupLabel = trans.ObjectLabel;
            trans.TopLabel.Text = newLabel;

            List<Dictionary<string, object>> linkList2 = new List<Dictionary<string, object>>();
            if (!GetLinkListFunc(trans, ref linkList2))
            {
                return false;
            }
            trans.TopLabel.Text = backupLabel;
            this.Document.SkipsUndoManager = false;

            // Additions are appended before deletions. Adding the marker here does not disturb the
            // next loop: only entries without a match in linkList1 get the extra key, and those
            // could not match an entry of linkList1 anyway.
            foreach (var link1 in linkList2)
            {
                if (!ContainsLink(linkList1, link1))
                {
                    link1.Add("add_cpt_connect", "");
                    vals.Add(link1);
                }
            }

            foreach (var link1 in linkList1)
            {
                if (!ContainsLink(linkList2, link1))
                {
                    link1.Add("del_cpt_connect", "");
                    vals.Add(link1);
                }
            }
            return true;
        }

        /// <summary>
        /// レシーバラベル変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfReceiverLabelChange(Receiver recv, string newLabel, ref List<Dictionary<string, object>> vals)
        {
            // Same as the transmitter label case, applied to the receiver's links.
            if (recv == null)
            {
                return false;
            }

            List<Dictionary<string, object>> linkList1 = new List<Dictionary<string, object>>();
            if (!GetLinkListFunc(recv, ref linkList1))
            {
                return false;
            }

            this.Document.SkipsUndoManager = true;
            string backupLabel = recv.ObjectLabel;
            recv.TopLabel.Text = newLabel;

            List<Dictionary<string, object>> linkList2 = new List<Dictionary<string, object>>();
            if (!GetLinkListFunc(recv, ref linkList2))
            {
                return false;
            }
            recv.TopLabel.Text = backupLabel;
            this.Document.SkipsUndoManager = false;

            foreach (var link1 in linkList2)
            {
                if (!ContainsLink(linkList1, link1))
                {
                    link1.Add("add_cpt_connect", "");
                    vals.Add(link1);
                }
            }

            foreach (var link1 in linkList1)
            {
                if (!ContainsLink(linkList2, link1))
                {
                    link1.Add("del_cpt_connect", "");
                    vals.Add(link1);
                }
            }
            return true;
        }

        private static bool ContainsLink(List<Dictionary<string, object>> list, Dictionary<string, object> dic)
        {
            // Compares dictionaries by content: an entry matches when it has the same number of
            // keys and each of its keys is in dic with a value equal under object.Equals. Two
            // entries with the same four from/to values match, while an entry that also has
            // add_cpt_connect does not, because it has five keys.
            return list.Any(d => d.Count == dic.Count && d.All(kv => dic.ContainsKey(kv.Key) && Equals(dic[kv.Key], kv.Value)));
        }
        #endregion
        #endregion

        #region [プロセッサ構成変更用] プロセッサ部品リンク情報取得
        /// <summary>
        /// トランスミッタリンク追加変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfTransmitterLinkAdd(List<Port> ports, string label, ref List<Dictionary<string, object>> vals)
        {
            // Pairs the given ports, in order, with the numbered output ports of the receivers
            // that SearchReceiverConnectedTransmitter returns for label. Each resulting
            // upstream/downstream component pair is reported as an add_cpt_connect entry, and the
            // method always returns true.
            var objList = SearchReceiverConnectedTransmitter(label);
            // connectNo advances only for ports that resolve to an upstream processor component.
            // With ports A, B and C where B does not resolve, A pairs with receiver port 0 and C
            // with receiver port 1.
            int connectNo = 0;
            foreach (var portInfo in ports)
            {
                Port frPort = SearchFromConnectedComponentPort(portInfo);
                if (frPort != null)
                {
                    ProcessorComponentNode fromCpt = frPort.ParentNode as ProcessorComponentNode;
                    if (fromCpt != null)
                    {
                        foreach (var obj in objList)
                        {
                            var recv = obj as Receiver;
                            if (recv != null)
                            {
                                foreach (var linkInfo in recv.Links)
                                {
                                    var lfPort = linkInfo.FromPort as Port;
                                    var ltPort = linkInfo.ToPort as Port;
                                    // Only receiver links that leave from the port numbered
                                    // connectNo carry the current input onward.
                                    if (lfPort != null && ltPort != null && lfPort.No == connectNo)
                                    {
                                        var componentToPorts = SearchToConnectedComponentPort(ltPort);
                                        foreach (var componentToPort in componentToPorts)
                                        {
                                            var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                                            if (toCpt != null)
                                            {
                                                var dic = new Dictionary<string, object>();
                                                dic.Add("add_cpt_connect", "");
                                                dic.Add("from_cpt", fromCpt.ComponentAddress);
                                                dic.Add("from_cpt_port", frPort.PortID);
                                                dic.Add("to_cpt", toCpt.ComponentAddress);
                                                dic.Add("to_cpt_port", componentToPort.PortID);
                                                if (!vals.Contains(dic))
                                                {
                                                    vals.Add(dic);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        connectNo++;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// レシーバリンク追加変更時のリンク情報取得
        /// </summary>
        public bool GetComponentLinkListIfReceiverLinkAdd(List<Port> ports, string label, ref List<Dictionary<string, object>> vals)
        {
            // Mirrors the transmitter case: each port's downstream components are paired with the
            // links that enter the same-numbered port of the transmitters
            // SearchTransmitterConnectedReceiver returns for label.
            var objList = SearchTransmitterConnectedReceiver(label);
            // Unlike the transmitter case, connectNo advances for every port, resolved or not, so
            // the port at list index n always pairs with transmitter port n.
            int connectNo = 0;
            foreach (var portInfo in ports)
            {
                var componentToPorts = SearchToConnectedComponentPort(portInfo);
                foreach (var componentToPort in componentToPorts)
                {
                    var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                    if (toCpt != null)
                    {
                        foreach (var obj in objList)
                        {
                            var trans = obj as Transmitter;
                            if (trans != null)
                            {
                                foreach (var linkInfo in trans.Links)
                                {
                                    var ltPort = linkInfo.ToPort as Port;
                                    var lfPort = linkInfo.FromPort as Port;
                                    if (ltPort != null && lfPort != null && ltPort.No == connectNo)
                                    {
                                        Port frPort = SearchFromConnectedComponentPort(lfPort);
                                        if (frPort != null)
                                        {
                                            ProcessorComponentNode fromCpt = frPort.ParentNode as ProcessorComponentNode;
                                            if (fromCpt != null)
                                            {
                                                var dic = new Dictionary<string, object>();
                                                dic.Add("add_cpt_connect", "");
                                                dic.Add("from_cpt", fromCpt.ComponentAddress);
                                                dic.Add("from_cpt_port", frPort.PortID);
                                                dic.Add("to_cpt", toCpt.ComponentAddress);
                                                dic.Add("to_cpt_port", componentToPort.PortID);
                                                if (!vals.Contains(dic))
                                                {
                                                    vals.Add(dic);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                connectNo++;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// 有効なプロセッサ部品のEnable切り替え
        /// </summary>
        protected virtual bool UpdateEnableComponents(GoCollection objs = null)
        {
            // Returns false only when the view's document is not a DesignerDocument; otherwise it
            // returns true.
            DesignerDocument doc = this.Document as DesignerDocument;
            if (doc == null) return false;

            // The mark changes are made with the undo manager skipped, so toggling them adds
            // nothing to the undo history.
            this.Document.SkipsUndoManager = true;

            //全部品取得
            if (objs == null)
            {
                // When no collection is given, every processor component in the document is
                // rechecked.
                objs = doc.GetTypeMatchObjects(doc, typeof(ProcessorComponentNode));
            }

            foreach (var obj in objs)
            {
                ProcessorComponentNode cpt = obj as ProcessorComponentNode;
                if (cpt != null)
                {
                    // A component that IsValidComponent rejects shows its invalid mark, and an
                    // accepted one hides it.
                    cpt.InvalidMarkVisible = !IsValidComponent(cpt);
                }
            }
            this.Document.SkipsUndoManager = false;

            return true;
        }

        /// <summary>
        /// プロセッサ接続リンク情報取得関数
        /// </summary>
        private bool GetLinkListFunc(Transmitter transmitter, ref List<Dictionary<string, object>> linkList)
        {
            // Lists each upstream/downstream processor component pair reached through the
            // transmitter's links. Entries hold only the four from/to keys with no marker, so the
            // label-change comparison matches them by connection alone; the marker is added
            // afterwards.
            foreach (var linkInfo in transmitter.Links)
            {
                var link = linkInfo as Link;
                var fromPort = link.FromPort as Port;
                var toPort = link.ToPort as Port;
                if (fromPort != null && toPort != null)
                {
                    ProcessorComponentNode fromCpt = null;
                    Port componentFromPort = SearchFromConnectedComponentPort(fromPort);
                    if (componentFromPort != null)
                    {
                        fromCpt = componentFromPort.ParentNode as ProcessorComponentNode;
                        if (fromCpt != null)
                        {
                            var componentToPorts = SearchToConnectedComponentPort(toPort);
                            foreach (var componentToPort in componentToPorts)
                            {
                                var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                                if (toCpt != null)
                                {
                                    var dic = new Dictionary<string, object>();
                                    dic.Add("from_cpt", fromCpt.ComponentAddress);
                                    dic.Add("from_cpt_port", componentFromPort.PortID);
                                    dic.Add("to_cpt", toCpt.ComponentAddress);
                                    dic.Add("to_cpt_port", componentToPort.PortID);
                                    if (!linkList.Contains(dic))
                                    {
                                        linkList.Add(dic);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// プロセッサ接続リンク情報取得関数
        /// </summary>
        private bool GetLinkListFunc(Receiver receiver, ref List<Dictionary<string, object>> linkList)
        {
            // Performs the same collection as the transmitter overload, over the receiver's links.
            foreach (var linkInfo in receiver.Links)
            {
                var link = linkInfo as Link;
                var fromPort = link.FromPort as Port;
                var toPort = link.ToPort as Port;
                if (fromPort != null && toPort != null)
                {
                    ProcessorComponentNode fromCpt = null;
                    Port componentFromPort = SearchFromConnectedComponentPort(fromPort);
                    if (componentFromPort != null)
                    {
                        fromCpt = componentFromPort.ParentNode as ProcessorComponentNode;
                        if (fromCpt != null)
                        {
                            var componentToPorts = SearchToConnectedComponentPort(toPort);
                            foreach (var componentToPort in componentToPorts)
                            {
                                var toCpt = componentToPort.ParentNode as ProcessorComponentNode;
                                if (toCpt != null)
                                {
                                    var dic = new Dictionary<string, object>();
                                    dic.Add("from_cpt", fromCpt.ComponentAddress);
                                    dic.Add("from_cpt_port", componentFromPort.PortID);
                                    dic.Add("to_cpt", toCpt.ComponentAddress);
                                    dic.Add("to_cpt_port", componentToPort.PortID);
                                    if (!linkList.Contains(dic))
                                    {
                                        linkList.Add(dic);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
