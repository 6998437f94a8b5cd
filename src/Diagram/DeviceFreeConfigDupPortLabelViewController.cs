/*
 * Spreads line-name port labels across a diagram, starting from either the current selection or a
 * port that is being linked. The click handlers read the primary selection and pass it to a
 * collector for its node kind: processor component, transmitter, receiver, component block or
 * block interface. The collector fills a Port-to-label dictionary, and the handler passes that
 * dictionary to a leftward or a rightward setter. The leftward setter follows one chain upstream
 * through link source ports. The rightward setter walks breadth-first downstream through link
 * target ports. Each setter sends everything it gathered to the view in a single
 * RequestSetPortLabels call, and the public lookup and ForAddLink methods return their results to
 * the caller instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;

using Designer.Database;

namespace Designer.Diagram
{
    /// <summary>
    /// ライン系子振分けコントロールビュー制御
    /// </summary>
    class DeviceFreeConfigDupPortLabelViewController
    {
        #region プロパティ
        /// <summary>関連図描画ビュー取得</summary>
        private DeviceFreeConfigDrawView m_view;
        /// <summary>
        /// The view supplies the selection, the document, the transmitter and receiver searches,
        /// and the final label update that every method here relies on.
        /// </summary>
        public DeviceFreeConfigDrawView View {
            get { return m_view; }
        }

        /// <summary>リンク設定時ライン名ラベル自動設定有効フラグ</summary>
        public bool LinkPortLabeling {
            get {
                bool ret = false;
                // Reads the stored duplicate-port-label preference as text. TryParse writes false
                // when the text is not a boolean literal, so any other setting turns automatic
                // labelling off.
                bool.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:Sheet:DuplicatePortLabel").ToString(), out ret);
                return ret;
            }
        }
        
        #endregion
        
        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">ビュー</param>
        public DeviceFreeConfigDupPortLabelViewController(DeviceFreeConfigDrawView view)
        {
            // The view is assigned only here, so every handler and lookup works on the view passed
            // in at construction.
            m_view = view;
        }
        #endregion
        #region パブリックメソッド
        #region 左側の子振り番からライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からライン名ラベルを取得する処理
        /// </summary>
        /// <param name="sender">対象</param>
        /// <param name="e">E</param>
        public void OnClickDuplicatePortLabelToLeft(object sender, EventArgs e)
        {
            // Only the primary selection is considered. With nothing selected the handler returns
            // before anything is collected or changed.
            GoObject obj = View.Selection.Primary;
            if (obj == null) return;
            // Keyed by port so that a port is a start point at most once. The value is the label
            // that will be spread from that port.
            Dictionary<Port, string> ports = new Dictionary<Port, string>();
            // For a whole selected node the collector gets no target port and keeps link checking
            // on, so every qualifying port on the scanned side becomes a start point. Such a port
            // must carry a label and, for kinds that check, have at least one link.
            if (obj is ProcessorComponentNode) {
                GetComponentPortsFromDuplicatePortLabelToLeft(obj as ProcessorComponentNode, ref ports);
            }
            else if (obj is Transmitter) {
                GetTransmitterPortsFromDuplicatePortLabelToLeft(obj as Transmitter, ref ports);
            }
            else if (obj is Receiver) {
                GetReceiverPortsFromDuplicatePortLabelToLeft(obj as Receiver, ref ports);
            }
            else if (obj is ComponentBlock) {
                GetComponentBlockPortsFromDuplicatePortLabelToLeft(obj as ComponentBlock, ref ports);
            }
            else if (obj is ComponentBlockInterface) {
                GetComponentBlockInterfacePortsFromDuplicatePortLabelToLeft(obj as ComponentBlockInterface, ref ports);
            }
            else if (obj is Port) {
                if (obj.Parent is ProcessorComponentNode) {
                    GetComponentPortsFromDuplicatePortLabelToLeft(obj.Parent as ProcessorComponentNode, ref ports, obj as Port, true);
                }
                else if (obj.Parent is Transmitter) {
                    GetTransmitterPortsFromDuplicatePortLabelToLeft(obj.Parent as Transmitter, ref ports, obj as Port, true);
                }
                else if (obj.Parent is Receiver) {
                    // The receiver's leftward collector takes no link-count flag. Instead it
                    // requires that a connected transmitter has a left port at the same index.
                    GetReceiverPortsFromDuplicatePortLabelToLeft(obj.Parent as Receiver, ref ports, obj as Port);
                }
                else if (obj.Parent is ComponentBlock) {
                    GetComponentBlockPortsFromDuplicatePortLabelToLeft(obj.Parent as ComponentBlock, ref ports, obj as Port, true);
                }
                else if (obj.Parent is ComponentBlockInterface) {
                    GetComponentBlockInterfacePortsFromDuplicatePortLabelToLeft(obj.Parent as ComponentBlockInterface, ref ports, obj as Port, true);
                }
            }
            // Runs even when nothing was collected. An empty dictionary makes the setter loop zero
            // times and request no label change.
            SetDuplicatePortLabelToLeft(ports);
        }
        #endregion
        #region 右側の子振り番からライン名ラベルを取得する処理
        /// <summary>
        /// 右側の子振り番からライン名ラベルを取得する処理
        /// </summary>
        /// <param name="sender">対象</param>
        /// <param name="e">E</param>
        public void OnClickDuplicatePortLabelToRight(object sender, EventArgs e)
        {
            // Same dispatch as the leftward handler, but using the rightward collectors, whose
            // label sources and port sides differ per node kind.
            GoObject obj = View.Selection.Primary;
            if (obj == null) return;
            Dictionary<Port, string> ports = new Dictionary<Port, string>();
            if (obj is ProcessorComponentNode) {
                GetComponentPortsFromDuplicatePortLabelToRight(obj as ProcessorComponentNode, ref ports);
            }
            else if (obj is Transmitter) {
                GetTransmitterPortsFromDuplicatePortLabelToRight(obj as Transmitter, ref ports);
            }
            else if (obj is Receiver) {
                GetReceiverPortsFromDuplicatePortLabelToRight(obj as Receiver, ref ports);
            }
            else if (obj is ComponentBlock) {
                GetComponentBlockPortsFromDuplicatePortLabelToRight(obj as ComponentBlock, ref ports);
            }
            else if (obj is ComponentBlockInterface) {
                GetComponentBlockInterfacePortsFromDuplicatePortLabelToRight(obj as ComponentBlockInterface, ref ports);
            }
            else if (obj is Port) {
                if (obj.Parent is ProcessorComponentNode) {
                    GetComponentPortsFromDuplicatePortLabelToRight(obj.Parent as ProcessorComponentNode, ref ports, obj as Port, true);
                }
                else if (obj.Parent is Transmitter) {
                    // The transmitter's rightward collector takes no link-count flag. A left port
                    // counts when a connected receiver has a right port at the same index.
                    GetTransmitterPortsFromDuplicatePortLabelToRight(obj.Parent as Transmitter, ref ports, obj as Port);
                }
                else if (obj.Parent is Receiver) {
                    GetReceiverPortsFromDuplicatePortLabelToRight(obj.Parent as Receiver, ref ports, obj as Port, true);
                }
                else if (obj.Parent is ComponentBlock) {
                    GetComponentBlockPortsFromDuplicatePortLabelToRight(obj.Parent as ComponentBlock, ref ports, obj as Port, true);
                }
                else if (obj.Parent is ComponentBlockInterface) {
                    GetComponentBlockInterfacePortsFromDuplicatePortLabelToRight(obj.Parent as ComponentBlockInterface, ref ports, obj as Port, true);
                }
            }
            // Spreads each collected label downstream from its start port.
            SetDuplicatePortLabelToRight(ports);
        }
        #endregion
        #region 子振り番からライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からライン名ラベルを取得する処理
        /// </summary>
        /// <param name="node">対象</param>
        /// <param name="label">子振り番情報</param>
        /// <param name="port">ポート</param>
        /// <returns>処理可否</returns>
        public bool GetPortsFromDuplicatePortLabelToLeft(IDesignerNode node, ref string label, Port port)
        {
            // Returns false only for a null node or port. For an unsupported node kind, or a port
            // that does not qualify, it still returns true and leaves label as passed in.
            if (node == null || port == null) return false;

            Dictionary<Port, string> ports = new Dictionary<Port, string>();
            // Link checking is off for these lookups, so the given port can qualify while it has
            // no links yet. It still needs a non-empty label of its own, or a resolvable one on
            // the rightward processor path.
            if (node is ProcessorComponentNode) {
                GetComponentPortsFromDuplicatePortLabelToLeft(node as ProcessorComponentNode, ref ports, port, false);
            }
            else if (node is Transmitter) {
                GetTransmitterPortsFromDuplicatePortLabelToLeft(node as Transmitter, ref ports, port, false);
            }
            else if (node is Receiver) {
                GetReceiverPortsFromDuplicatePortLabelToLeft(node as Receiver, ref ports, port);
            }
            else if (node is ComponentBlock) {
                GetComponentBlockPortsFromDuplicatePortLabelToLeft(node as ComponentBlock, ref ports, port, false);
            }
            else if (node is ComponentBlockInterface) {
                GetComponentBlockInterfacePortsFromDuplicatePortLabelToLeft(node as ComponentBlockInterface, ref ports, port, false);
            }
            // Only the first entry's value is taken. When a processor port has no pair, the
            // collector is not narrowed to one port and may return several entries, and the rest
            // are ignored here.
            if (0 < ports.Count) {
                label = ports.First().Value;
            }

            // True means the lookup ran, not that a label was found. Callers must compare label
            // with its earlier value to tell the difference.
            return true;
        }
        /// <summary>
        /// 右側の子振り番からライン名ラベルを取得する処理
        /// </summary>
        /// <param name="node">対象</param>
        /// <param name="label">子振り番情報</param>
        /// <param name="port">ポート</param>
        /// <returns>処理可否</returns>
        public bool GetPortsFromDuplicatePortLabelToRight(IDesignerNode node, ref string label, Port port)
        {
            // Mirrors the leftward lookup with the same null rule and return meaning. For a
            // processor component the label may come from a left port named by an "in:" entry.
            if (node == null || port == null) return false;

            Dictionary<Port, string> ports = new Dictionary<Port, string>();
            if (node is ProcessorComponentNode) {
                GetComponentPortsFromDuplicatePortLabelToRight(node as ProcessorComponentNode, ref ports, port, false);
            }
            else if (node is Transmitter) {
                GetTransmitterPortsFromDuplicatePortLabelToRight(node as Transmitter, ref ports, port);
            }
            else if (node is Receiver) {
                GetReceiverPortsFromDuplicatePortLabelToRight(node as Receiver, ref ports, port, false);
            }
            else if (node is ComponentBlock) {
                GetComponentBlockPortsFromDuplicatePortLabelToRight(node as ComponentBlock, ref ports, port, false);
            }
            else if (node is ComponentBlockInterface) {
                GetComponentBlockInterfacePortsFromDuplicatePortLabelToRight(node as ComponentBlockInterface, ref ports, port, false);
            }
            // As on the left, only the first collected value replaces label.
            if (0 < ports.Count) {
                label = ports.First().Value;
            }
            return true;
        }
        #endregion
        #region コンポーネントポートからライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からコンポーネントのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="cpt">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentPortsFromDuplicatePortLabelToLeft(ProcessorComponentNode cpt, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            // Returns false when the node, its processor database record, its type info or the
            // left port definitions for the current display mode are missing. The dictionary is
            // not touched in that case.
            if (cpt == null) return false;

            DBProcessorComponent db = cpt.DatabaseInfo as DBProcessorComponent;
            if (db == null) return false;
            ComponentTypeInfo info = db.GetComponentTypeInfo(cpt.ComponentTypeName);
            if (info == null) return false;
            // These are the type's left port definitions for the node's display mode. Drawn left
            // port i is matched to conn[i] purely by position.
            List<PortInfo> conn = info.GetLeftPorts(cpt.ObjectDispMode);
            if (conn == null) return false;
            Port other = null;
            // other narrows the scan to one port: a left port targets itself, and a right port
            // targets its paired left port. If no pair exists, or the direction is neither side,
            // other stays null and every qualifying left port is collected.
            if (port != null) {
                if (port.Direction == DesignerPortDirection.Left) {
                    other = port;
                }
                else if (port.Direction == DesignerPortDirection.Right) {
                    other = cpt.GetDuplicatePortFlowOutToIn(port);
                }
            }

            for (int i = 0; i < cpt.LeftPortsCount; i++) {
                Port lPort = cpt.GetLeftPort(i) as Port;
                // Drawn ports beyond the end of the definition list have no PortInfo and are
                // skipped.
                if (i < conn.Count) {
                    PortInfo pInfo = conn[i];
                    // A left port qualifies only if its definition names a duplicate-port entry
                    // and the drawn port already carries a label. A port labelled "L1" whose
                    // DuplicatePort is empty is ignored.
                    if (lPort != null && pInfo != null && pInfo.DuplicatePort != string.Empty && lPort.Label.Text != string.Empty) {
                        // ポート数
                        if (!isLinkCountCheck || 0 < lPort.LinksCount) {
                            // With link checking on, a port with zero links is skipped. The
                            // lookups turn checking off, so an unlinked port can still give its
                            // label.
                            if (other == null) { 
                                ports.Add(lPort, lPort.Label.Text);
                            }
                            else if (other == lPort) {
                                ports.Add(lPort, lPort.Label.Text);
                                // The scan stops once the target port is added, so a targeted call
                                // adds at most one entry.
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 右側の子振り番からコンポーネントのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="cpt">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentPortsFromDuplicatePortLabelToRight(ProcessorComponentNode cpt, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (cpt == null) return false;

            DBProcessorComponent db = cpt.DatabaseInfo as DBProcessorComponent;
            if (db == null) return false;
            ComponentTypeInfo info = db.GetComponentTypeInfo(cpt.ComponentTypeName);
            if (info == null) return false;
            // Right port definitions drive this scan. A right port needs no label of its own here,
            // because its label may be read from a left port.
            List<PortInfo> conn = info.GetRightPorts(cpt.ObjectDispMode);
            if (conn == null) return false;

            // A left port maps to its paired right port through the in-to-out pairing, and a right
            // port targets itself. A null other collects all qualifying right ports.
            Port other = null;
            if (port != null) {
                if (port.Direction == DesignerPortDirection.Left) {
                    other = cpt.GetDuplicatePortFlowInToOut(port);
                }
                else if (port.Direction == DesignerPortDirection.Right) {
                    other = port;
                }
            }

            for (int i = 0; i < cpt.RightPortsCount; i++) {
                Port rPort = cpt.GetRightPort(i) as Port;
                if (i < conn.Count) {
                    PortInfo pInfo = conn[i];
                    if (rPort != null && pInfo != null && pInfo.DuplicatePort != string.Empty) {
                        string label = string.Empty;
                        // An entry of the form "in:" plus a number reads the label from that left
                        // port index. For example, "in:2" becomes "2" once the prefix is removed,
                        // and the label is taken from GetLeftPort(2).
                        if (pInfo.DuplicatePort.Contains("in:")) {
                            string str = pInfo.DuplicatePort.Replace("in:", "");
                            int num = 0;
                            // A non-numeric remainder, or an index with no left port, skips only
                            // this right port. The loop goes on with the next index.
                            if (!int.TryParse(str, out num))
                                continue;
                            Port lPort = cpt.GetLeftPort(num) as Port;
                            if (lPort == null)
                                continue;
                            label = lPort.Label.Text;
                        }
                        else if (pInfo.DuplicatePort.Contains("out:")) {
                            label = rPort.Label.Text;
                        }
                        // A right port whose resolved label is empty is never collected, whatever
                        // its link count.
                        if(label == string.Empty)
                            continue;
                        // ポート数
                        if (!isLinkCountCheck || 0 < rPort.LinksCount) {
                            if (other == null) {
                                ports.Add(rPort, label);
                            }
                            else if (other == rPort) {
                                ports.Add(rPort, label);
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        #region Transmitterポートからライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からTransmitterのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="trans">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetTransmitterPortsFromDuplicatePortLabelToLeft(Transmitter trans, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (trans == null) return false;

            // Transmitter left ports are scanned with the label, link-count and target rules that
            // the component block collectors also use.
            for (int i = 0; i < trans.LeftPortsCount; i++) {
                Port lPort = trans.GetLeftPort(i) as Port;
                if (lPort != null && lPort.Label.Text != string.Empty) {
                    // ポート数
                    if (!isLinkCountCheck || 0 < lPort.LinksCount) {
                        if (port == null) {
                            ports.Add(lPort, lPort.Label.Text);
                        }
                        else if (port == lPort) {
                            ports.Add(lPort, lPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 右側の子振り番からTransmitterのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="trans">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <returns>処理可否</returns>
        private bool GetTransmitterPortsFromDuplicatePortLabelToRight(Transmitter trans, ref Dictionary<Port, string> ports, Port port = null)
        {
            if (trans == null) return false;

            // Even the rightward transmitter collector scans left ports. The dictionary keys are
            // those left ports, and the rightward setter continues from them.
            for (int i = 0; i < trans.LeftPortsCount; i++) {
                Port lPort = trans.GetLeftPort(i) as Port;
                if (lPort != null && lPort.Label.Text != string.Empty) {
                    // The connected-receiver search runs again for each labelled left port. An
                    // empty result skips the port.
                    GoCollection coll = View.SearchReceiverConnectedTransmitter(trans);
                    if (0 < coll.Count) {
                        Port duplicatePort = null;
                        foreach (GoObject obj in coll) {
                            Receiver recv = obj as Receiver;
                            if (recv != null) {
                                // Pairing is by index: left port i counts only if some connected
                                // receiver has a right port at index i. The first such receiver
                                // ends the search, and no link-count check applies.
                                Port rPort = recv.GetRightPort(i) as Port;
                                if (rPort != null) {
                                    duplicatePort = rPort;
                                    break;
                                }
                            }
                        }
                        if (duplicatePort != null) {
                            if (port == null) {
                                ports.Add(lPort, lPort.Label.Text);
                            }
                            else if (port == lPort) {
                                ports.Add(lPort, lPort.Label.Text);
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        #region Receiverポートからライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からReceiverのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="recv">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <returns>処理可否</returns>
        private bool GetReceiverPortsFromDuplicatePortLabelToLeft(Receiver recv, ref Dictionary<Port, string> ports, Port port = null)
        {
            if (recv == null) return false;

            // Mirror of the rightward transmitter collector. Receiver right ports are kept when a
            // connected transmitter has a left port at the same index, and the keys are the
            // receiver's right ports.
            for (int i = 0; i < recv.RightPortsCount; i++) {
                Port rPort = recv.GetRightPort(i) as Port;
                if (rPort != null && rPort.Label.Text != string.Empty) {
                    // The connected-transmitter search runs again for every labelled right port.
                    // An empty result skips the port.
                    GoCollection coll = View.SearchTransmitterConnectedReceiver(recv);
                    if (0 < coll.Count) {
                        Port duplicatePort = null;
                        foreach (GoObject obj in coll) {
                            Transmitter trans = obj as Transmitter;
                            if (trans != null) {
                                Port lPort = trans.GetLeftPort(i) as Port;
                                if (lPort != null) {
                                    duplicatePort = lPort;
                                    break;
                                }
                            }
                        }
                        if (duplicatePort != null) {
                            if (port == null) {
                                ports.Add(rPort, rPort.Label.Text);
                            }
                            else if (port == rPort) {
                                ports.Add(rPort, rPort.Label.Text);
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 右側の子振り番からReceiverのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="recv">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetReceiverPortsFromDuplicatePortLabelToRight(Receiver recv, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (recv == null) return false;

            // Receiver right ports are scanned with the shared label, link-count and target rules.
            for (int i = 0; i < recv.RightPortsCount; i++) {
                Port rPort = recv.GetRightPort(i) as Port;
                if (rPort != null && rPort.Label.Text != string.Empty) {
                    // ポート数
                    if (!isLinkCountCheck || 0 < rPort.LinksCount) {
                        if (port == null) {
                            ports.Add(rPort, rPort.Label.Text);
                        }
                        else if (port == rPort) {
                            ports.Add(rPort, rPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        #region ComponentBlockポートからライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番から単電ブロックのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="block">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentBlockPortsFromDuplicatePortLabelToLeft(ComponentBlock block, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (block == null) return false;

            // Scans the block's left ports and requires both a label and, unless checking is off,
            // at least one link.
            for (int i = 0; i < block.LeftPortsCount; i++) {
                Port lPort = block.GetLeftPort(i) as Port;
                if (lPort != null && lPort.Label.Text != string.Empty) {
                    // ポート数
                    if (!isLinkCountCheck || 0 < lPort.LinksCount) {
                        if (port == null) {
                            ports.Add(lPort, lPort.Label.Text);
                        }
                        else if (port == lPort) {
                            ports.Add(lPort, lPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 右側の子振り番から単電ブロックのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="block">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentBlockPortsFromDuplicatePortLabelToRight(ComponentBlock block, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (block == null) return false;

            // Scans the block's right ports with the same rules as the leftward block scan.
            for (int i = 0; i < block.RightPortsCount; i++) {
                Port rPort = block.GetRightPort(i) as Port;
                if (rPort != null && rPort.Label.Text != string.Empty) {
                    // ポート数
                    if (!isLinkCountCheck || 0 < rPort.LinksCount) {
                        if (port == null) {
                            ports.Add(rPort, rPort.Label.Text);
                        }
                        else if (port == rPort) {
                            ports.Add(rPort, rPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        #region ComponentBlockInterfaceポートからライン名ラベルを取得する処理
        /// <summary>
        /// 左側の子振り番からMedaiConverterのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="blockInterface">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentBlockInterfacePortsFromDuplicatePortLabelToLeft(ComponentBlockInterface blockInterface, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (blockInterface == null) return false;

            // Which side is scanned depends on which ports exist, not on direction: right ports
            // when there is at least one, otherwise left ports. Right ports are collected here
            // without link checking, while the fallback left ports use it.
            if (0 < blockInterface.RightPortsCount) {
                for (int i = 0; i < blockInterface.RightPortsCount; i++) {
                    Port rPort = blockInterface.GetRightPort(i) as Port;
                    if (rPort != null && rPort.Label.Text != string.Empty) {
                        if (port == null) {
                            ports.Add(rPort, rPort.Label.Text);
                        }
                        else if (port == rPort) {
                            ports.Add(rPort, rPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            else if (0 < blockInterface.LeftPortsCount) {
                for (int i = 0; i < blockInterface.LeftPortsCount; i++) {
                    Port lPort = blockInterface.GetLeftPort(i) as Port;
                    if (lPort != null && lPort.Label.Text != string.Empty) {
                        // ポート数
                        if (!isLinkCountCheck || 0 < lPort.LinksCount) {
                            if (port == null) {
                                ports.Add(lPort, lPort.Label.Text);
                            }
                            else if (port == lPort) {
                                ports.Add(lPort, lPort.Label.Text);
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 右側の子振り番からMedaiConverterのポートからライン名ラベルを取得する処理
        /// </summary>
        /// <param name="blockInterface">対象</param>
        /// <param name="ports">取得ポート</param>
        /// <param name="port">ポート</param>
        /// <param name="isLinkCountCheck">リンク数チェック</param>
        /// <returns>処理可否</returns>
        private bool GetComponentBlockInterfacePortsFromDuplicatePortLabelToRight(ComponentBlockInterface blockInterface, ref Dictionary<Port, string> ports, Port port = null, bool isLinkCountCheck = true)
        {
            if (blockInterface == null) return false;

            // The checks are swapped relative to the leftward version. Right ports are
            // link-checked, and the fallback left ports are not.
            if (0 < blockInterface.RightPortsCount) {
                for (int i = 0; i < blockInterface.RightPortsCount; i++) {
                    Port rPort = blockInterface.GetRightPort(i) as Port;
                    if (rPort != null && rPort.Label.Text != string.Empty) {
                        // ポート数
                        if (!isLinkCountCheck || 0 < rPort.LinksCount) {
                            if (port == null) {
                                ports.Add(rPort, rPort.Label.Text);
                            }
                            else if (port == rPort) {
                                ports.Add(rPort, rPort.Label.Text);
                                break;
                            }
                        }
                    }
                }
            }
            else if (0 < blockInterface.LeftPortsCount) {
                for (int i = 0; i < blockInterface.LeftPortsCount; i++) {
                    Port lPort = blockInterface.GetLeftPort(i) as Port;
                    if (lPort != null && lPort.Label.Text != string.Empty) {
                        if (port == null) {
                            ports.Add(lPort, lPort.Label.Text);
                        }
                        else if (port == lPort) {
                            ports.Add(lPort, lPort.Label.Text);
                            break;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
        #region ライン名ラベルを反映させる処理
        /// <summary>
        /// ライン名ラベルを反映させる処理(左側の子振り番から)
        /// </summary>
        /// <param name="ports">子振容器</param>
        /// <returns>処理可否</returns>
        private bool SetDuplicatePortLabelToLeft(Dictionary<Port, string> ports)
        {
            // Returns false without applying anything when the view's document is not a
            // DesignerDocument.
            DesignerDocument doc = View.Document as DesignerDocument;
            if (doc == null) return false;

            // setPorts is shared by all start ports, so when two walks reach the same port, the
            // one processed first keeps its label. The later walk stops at that port for every
            // kind except a processor component, whose branch does not depend on the guard.
            Dictionary<Port, string> setPorts = new Dictionary<Port, string>();

            foreach (KeyValuePair<Port, string> item in ports) {
                // Reset for each start port. A port seen twice ends the walk, so cyclic wiring
                // cannot loop forever.
                List<Port> checkPortsList = new List<Port>();

                Port port = item.Key;
                // Each step moves to at most one next port, and the walk ends when nextPort stays
                // null.
                while (port != null) {
                    Port nextPort = null;

                    if (checkPortsList.Contains(port))
                        break;

                    checkPortsList.Add(port);

                    // A processor left port is not labelled itself. The walk just continues from
                    // it upstream.
                    if (port.ParentNode is ProcessorComponentNode) {
                        Port outPort = null;

                        if (port.Direction == DesignerPortDirection.Left) {
                            outPort = port;
                        }
                        else if (port.Direction == DesignerPortDirection.Right) {
                            ProcessorComponentNode node = port.ParentNode as ProcessorComponentNode;
                            // A right port hands over to its paired left port. The label goes to
                            // the port that GetDuplicatePort returns for that pair's number, not
                            // to the right port.
                            outPort = node.GetDuplicatePortFlowOutToIn(port);
                            if (outPort == null) {   // 子振り番の"out:"指定がない物に関してはコンポーネント上にポートラベルを設定する
                                if (!setPorts.ContainsKey(port)) {
                                    setPorts.Add(port, item.Value);
                                }
                            }
                            else { // outポートの子振り番の指定が"in:node名"のときはポート奇数と右左の関係は別。
                                Port dupPort = node.GetDuplicatePort(outPort.No);
                                if (dupPort != null && !setPorts.ContainsKey(dupPort)) {
                                    setPorts.Add(dupPort, item.Value);
                                }
                            }
                        }
                        // Only the first link's source port is followed, so when several links
                        // enter this port, the other sources are not labelled by this walk.
                        if (outPort != null && 0 < outPort.LinksCount) {
                            nextPort = outPort.Links.First().FromPort as Port;
                        }
                    }
                    else if (port.ParentNode is ComponentBlock) {
                        // A block left port is labelled, and the walk steps upstream across its
                        // first link.
                        if (port.Direction == DesignerPortDirection.Left) {
                            if (!setPorts.ContainsKey(port)) {
                                setPorts.Add(port, item.Value);

                                if (0 < port.LinksCount) {
                                    nextPort = port.Links.First().FromPort as Port;
                                }
                            }
                        }
                        else if (port.Direction == DesignerPortDirection.Right) {
                            if (!setPorts.ContainsKey(port)) {
                                setPorts.Add(port, item.Value);
                                ComponentBlock node = port.ParentNode as ComponentBlock;
                                // A block right port leads inside the block through
                                // GetRightInsidePort. A protected block ends the walk right after
                                // labelling.
                                if (!node.Protect) {
                                    nextPort = node.GetRightInsidePort(port);
                                }
                            }
                        }
                    }
                    else if (port.ParentNode is ComponentBlockInterface) {
                        if (port.Direction == DesignerPortDirection.Left) {
                            if (!setPorts.ContainsKey(port)) {
                                setPorts.Add(port, item.Value);

                                if (0 < port.LinksCount) {
                                    nextPort = port.Links.First().FromPort as Port;
                                }
                            }
                        }
                        else if (port.Direction == DesignerPortDirection.Right) {
                            if (!setPorts.ContainsKey(port)) {
                                setPorts.Add(port, item.Value);

                                ComponentBlockInterface face = port.ParentNode as ComponentBlockInterface;
                                // An interface right port leads to the enclosing block's left
                                // outside port. An interface whose parent is not a ComponentBlock
                                // ends the walk.
                                ComponentBlock node = face.Parent as ComponentBlock;
                                if (node != null) {
                                    nextPort = node.GetLeftOutsidePort(port);
                                }
                            }
                        }
                    }
                    else if (port.ParentNode is Transmitter) {
                        if (!setPorts.ContainsKey(port)) {
                            setPorts.Add(port, item.Value);

                            // A transmitter port is labelled, and the walk steps upstream across
                            // its first link, if any.
                            if (0 < port.Links.Count()) {
                                nextPort = port.Links.First().FromPort as Port;
                            }
                        }
                    }
                    else if (port.ParentNode is Receiver) {
                        if (!setPorts.ContainsKey(port)) {
                            setPorts.Add(port, item.Value);
                            Receiver recv = port.ParentNode as Receiver;
                            // A receiver is paired with a transmitter by matching ObjectLabel, not
                            // by a drawn link. For example, receiver port No 3 with ObjectLabel
                            // "T1" leads to left port 3 of the first transmitter labelled "T1"
                            // that has that port.
                            foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(Transmitter))) {
                                Transmitter trans = obj as Transmitter;
                                if (trans != null && recv.ObjectLabel == trans.ObjectLabel) {
                                    Port lPort = trans.GetLeftPort(port.No) as Port;
                                    if (lPort != null) {
                                        nextPort = lPort;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // A port whose parent is none of the handled kinds leaves nextPort null, so
                    // the walk ends without labelling it.
                    port = nextPort;
                }
            }

            // All labels from every walk are applied in one request, and only when at least one
            // port was gathered.
            if (0 < setPorts.Count) {
                View.RequestSetPortLabels(setPorts);
            }
            return true;
        }
        /// <summary>
        /// ライン名ラベルを反映させる処理(右側の子振り番から)
        /// </summary>
        /// <param name="ports">子振容器</param>
        /// <returns>処理可否</returns>
        private bool SetDuplicatePortLabelToRight(Dictionary<Port, string> ports)
        {
            // Returns false without applying anything when the view's document is not a
            // DesignerDocument.
            DesignerDocument doc = View.Document as DesignerDocument;
            if (doc == null) return false;

            Dictionary<Port, string> setPorts = new Dictionary<Port, string>();

            // Each start port begins its own breadth-first walk. Reaching an already labelled port
            // does not stop the walk here; the ContainsKey guard only keeps the earlier label.
            foreach (KeyValuePair<Port, string> item in ports) {

                // ports1 is the current frontier and nextPorts the next one. checkPortsList is
                // reset for each start and skips visited ports, so branches that rejoin are
                // expanded once.
                List<Port> ports1 = new List<Port>();
                List<Port> checkPortsList = new List<Port>();
                ports1.Add(item.Key);
                while (0 < ports1.Count) {

                    List<Port> nextPorts = new List<Port>();
                    foreach (Port port in ports1) {
                        if (checkPortsList.Contains(port))
                            continue;

                        checkPortsList.Add(port);

                        if (port.ParentNode is ProcessorComponentNode) {
                            Port outPort = null;

                            // A processor left port maps to its paired right port. Without a pair,
                            // the left port itself is labelled and the branch ends.
                            if (port.Direction == DesignerPortDirection.Left) {
                                ProcessorComponentNode node = port.ParentNode as ProcessorComponentNode;
                                outPort = node.GetDuplicatePortFlowInToOut(port);
                                if (outPort == null) {   // 子振り番の"out:"指定がない物に関してはコンポーネント上にポートラベルを設定する
                                    if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);
                                }
                                else { // outポートの子振り番の指定が"in:node名"のときはポート奇数と右左の関係は別。
                                    Port dupPort = node.GetDuplicatePort(outPort.No);
                                    if (dupPort != null && !setPorts.ContainsKey(dupPort)) {
                                        setPorts.Add(dupPort, item.Value);
                                    }
                                }
                            }
                            else if (port.Direction == DesignerPortDirection.Right) {
                                // A processor right port is not labelled. The branch continues
                                // from it to every linked target port.
                                outPort = port;
                            }
                            if (outPort != null && 0 < outPort.LinksCount) {
                                // Every outgoing link is followed, so the walk fans out when the
                                // port feeds several targets.
                                foreach (IGoLink gl in outPort.Links) {
                                    Link link = gl as Link;
                                    if (link.ToPort is Port)
                                        nextPorts.Add(link.ToPort as Port);
                                }
                            }
                        }
                        else if (port.ParentNode is ComponentBlock) {
                            if (port.Direction == DesignerPortDirection.Left) {
                                if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                                ComponentBlock node = port.ParentNode as ComponentBlock;
                                // A block left port leads inside the block through
                                // GetLeftInsidePort, unless the block is protected.
                                if (!node.Protect) {
                                    Port outPort = node.GetLeftInsidePort(port);
                                    if (outPort != null)
                                        nextPorts.Add(outPort);
                                }
                            }
                            else if (port.Direction == DesignerPortDirection.Right) {
                                if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                                // A block right port is labelled, and all of its link targets join
                                // the next frontier.
                                foreach (IGoLink gl in port.Links) {
                                    Link link = gl as Link;
                                    if (link.ToPort is Port)
                                        nextPorts.Add(link.ToPort as Port);
                                }
                            }
                        }
                        else if (port.ParentNode is ComponentBlockInterface) {
                            if (port.Direction == DesignerPortDirection.Left) {
                                if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                                ComponentBlockInterface face = port.ParentNode as ComponentBlockInterface;
                                ComponentBlock node = face.Parent as ComponentBlock;
                                if (node != null) {
                                    // An interface left port leads to the enclosing block's right
                                    // outside port, when it has a ComponentBlock parent.
                                    Port outPort = node.GetRightOutsidePort(port);
                                    if (outPort != null)
                                        nextPorts.Add(outPort);
                                }
                            }
                            else if (port.Direction == DesignerPortDirection.Right) {
                                if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                                foreach (IGoLink gl in port.Links) {
                                    Link link = gl as Link;
                                    if (link.ToPort is Port)
                                        nextPorts.Add(link.ToPort as Port);
                                }
                            }
                        }
                        else if (port.ParentNode is Transmitter) {
                            if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                            Transmitter trans = port.ParentNode as Transmitter;
                            // Every receiver sharing the transmitter's ObjectLabel is added, not
                            // just the first, each at the right port with the same number as the
                            // transmitter port.
                            foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(Receiver))) {
                                Receiver recv = obj as Receiver;
                                if (recv != null && trans.ObjectLabel == recv.ObjectLabel) {
                                    Port rPort = recv.GetRightPort(port.No) as Port;
                                    if (rPort != null) {
                                        nextPorts.Add(rPort);
                                    }
                                }
                            }
                        }
                        else if (port.ParentNode is Receiver) {
                            if (!setPorts.ContainsKey(port)) setPorts.Add(port, item.Value);

                            foreach (IGoLink gl in port.Links) {
                                Link link = gl as Link;
                                if (link.ToPort is Port)
                                    nextPorts.Add(link.ToPort as Port);
                            }
                        }
                    }
                    // The loop ends once a level produces no next ports or only ports already
                    // visited.
                    ports1 = nextPorts;
                }
            }

            // All labels from every walk are applied in one request, and only when at least one
            // port was gathered.
            if (0 < setPorts.Count) {
                View.RequestSetPortLabels(setPorts);
            }
            return true;
        }
        #endregion

        #region リンク追加時に子振り番からライン名ラベルを取得する
        /// <summary>
        /// 子振り番ポートからライン名ラベルを行うポート情報リストを取得する処理（左側の子振り番から）
        /// </summary>
        /// <param name="port">ポート</param>
        /// <param name="label">子振り番情報</param>
        /// <param name="labeEditPorts">ライン名ラベルを行うポート</param>
        /// <returns>処理可否</returns>
        public bool GetDuplicatePortLabelToLeftForAddLink(Port port, string label, ref Dictionary<Port, string> labeEditPorts)
        {
            // Returns false for a null port or an empty label. The caller's dictionary is filled
            // with Add, which throws on a key already present, so it must not already hold any
            // port this walk reaches.
            if (port == null || label == string.Empty)
                return false;

            DesignerDocument doc = View.Document as DesignerDocument;
            if (doc == null) return false;

            // This follows the same upstream path as the leftward setter, with a visited list.
            // It fills the caller's dictionary instead of applying the labels.
            List<Port> checkPortsList = new List<Port>();
            // This walk differs from SetDuplicatePortLabelToLeft. It ends at any processor
            // component port and at block and interface left ports, and it records ports without a
            // ContainsKey guard.
            Port nextPort = port;
            while (nextPort != null) {
                Port nextPort1 = null;

                if (checkPortsList.Contains(nextPort))
                    break;
                checkPortsList.Add(nextPort);
                
                if (nextPort.ParentNode is ProcessorComponentNode) {

                    // Only a processor right port is handled. It records itself, or the duplicate
                    // port of its pair, and nextPort1 stays null, so the walk ends there. A
                    // processor left port records nothing.
                    if (nextPort.Direction == DesignerPortDirection.Right) {
                        ProcessorComponentNode node = nextPort.ParentNode as ProcessorComponentNode;
                        Port outPort = node.GetDuplicatePortFlowOutToIn(nextPort);
                        if (outPort == null) {   // 子振り番の"out:"指定がない物に関してはコンポーネント上にポートラベルを設定する
                            labeEditPorts.Add(nextPort, label);
                        }
                        else { // outポートの子振り番の指定が"in:node名"のときはポート奇数と右左の関係は別。
                            Port inPort = node.GetDuplicatePort(outPort.No);
                            if (inPort != null) {
                                labeEditPorts.Add(inPort, label);
                            }
                        }
                    }

                }
                else if (nextPort.ParentNode is ComponentBlock) {
                    // A block left port is recorded, and no link is followed from it, so the walk
                    // ends.
                    if (nextPort.Direction == DesignerPortDirection.Left) {
                        labeEditPorts.Add(nextPort, label);
                    }
                    else if (nextPort.Direction == DesignerPortDirection.Right) {
                        // A block right port is recorded and leads inside the block, unless the
                        // block is protected.
                        labeEditPorts.Add(nextPort, label);

                        ComponentBlock node = nextPort.ParentNode as ComponentBlock;
                        if (!node.Protect) {
                            nextPort1 = node.GetRightInsidePort(nextPort);
                        }
                    }
                }
                else if (nextPort.ParentNode is ComponentBlockInterface) {
                    // An interface left port is recorded and ends the walk. An interface right
                    // port leads to the enclosing block's left outside port.
                    if (nextPort.Direction == DesignerPortDirection.Left) {
                        labeEditPorts.Add(nextPort, label);
                    }
                    else if (nextPort.Direction == DesignerPortDirection.Right) {
                        labeEditPorts.Add(nextPort, label);

                        ComponentBlockInterface face = nextPort.ParentNode as ComponentBlockInterface;
                        ComponentBlock node = face.Parent as ComponentBlock;
                        if (node != null) {
                            nextPort1 = node.GetLeftOutsidePort(nextPort);
                        }
                    }
                }
                else if (nextPort.ParentNode is Transmitter) {
                    // A transmitter port is recorded, and the walk steps upstream across its first
                    // link.
                    labeEditPorts.Add(nextPort, label);

                    if (0 < nextPort.Links.Count()) {
                        nextPort1 = nextPort.Links.First().FromPort as Port;
                    }
                }
                else if (nextPort.ParentNode is Receiver) {
                    // A receiver port is recorded, and the walk jumps to the left port with the
                    // same number on the first transmitter that shares its ObjectLabel.
                    labeEditPorts.Add(nextPort, label);
                    Receiver recv = nextPort.ParentNode as Receiver;
                    foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(Transmitter))) {
                        Transmitter trans = obj as Transmitter;
                        if (trans != null && recv.ObjectLabel == trans.ObjectLabel) {
                            Port lPort = trans.GetLeftPort(nextPort.No) as Port;
                            if (lPort != null) {
                                nextPort1 = lPort;
                                break;
                            }
                        }
                    }
                }
                nextPort = nextPort1;
            }
            return true;
        }
        
        /// <summary>
        /// 子振り番ポートからライン名ラベルを行うポート情報リストを取得する処理（右側の子振り番から）
        /// </summary>
        /// <param name="port">ポート</param>
        /// <param name="label">子振り番情報</param>
        /// <param name="labeEditPorts">ライン名ラベルを行うポート</param>
        /// <returns>処理可否</returns>
        public bool GetDuplicatePortLabelToRightForAddLink(Port port, string label, ref Dictionary<Port, string> labeEditPorts)
        {
            // Returns false for a null port or an empty label. Add into the caller's dictionary
            // throws on a port already present.
            if (port == null || label == string.Empty)
                return false;

            DesignerDocument doc = View.Document as DesignerDocument;
            if (doc == null) return false;

            // This is a breadth-first walk downstream with a visited list. It fills the caller's
            // dictionary with the ports to relabel after a link is added.
            Port nextPortFirst = port;
            // ports1 is the frontier and checkPortsList the visited list. Both start from the
            // given port alone.
            List<Port> ports1 = new List<Port>();
            List<Port> checkPortsList = new List<Port>();
            ports1.Add(nextPortFirst);
            while (0 < ports1.Count) {

                List<Port> nextPorts = new List<Port>();
                foreach (Port nextPort in ports1) {
                    if (checkPortsList.Contains(nextPort))
                        continue;
                    checkPortsList.Add(nextPort);
                    if (nextPort.ParentNode is ProcessorComponentNode) {
                        // Only a processor left port is handled. It records itself, or its pair's
                        // duplicate port, and adds no next port, so the branch ends at the
                        // processor. A processor right port records nothing.
                        if (nextPort.Direction == DesignerPortDirection.Left) {
                            ProcessorComponentNode node = nextPort.ParentNode as ProcessorComponentNode;
                            Port outPort = node.GetDuplicatePortFlowInToOut(nextPort);
                            if (outPort == null) {   // 子振り番の"out:"指定がない物に関してはコンポーネント上にポートラベルを設定する
                                labeEditPorts.Add(nextPort, label);
                            }
                            else { // outポートの子振り番の指定が"in:node名"のときはポート奇数と右左の関係は別。
                                Port dupPort = node.GetDuplicatePort(outPort.No);
                                if (dupPort != null) {
                                    labeEditPorts.Add(dupPort, label);
                                }
                            }
                        }
                    }
                    else if (nextPort.ParentNode is ComponentBlock) {
                        // A block left port is recorded and leads inside the block, unless the
                        // block is protected.
                        if (nextPort.Direction == DesignerPortDirection.Left) {
                            labeEditPorts.Add(nextPort, label);

                            ComponentBlock node = nextPort.ParentNode as ComponentBlock;
                            if (!node.Protect) {
                                Port outPort = node.GetLeftInsidePort(nextPort);
                                if (outPort != null)
                                    nextPorts.Add(outPort);
                            }
                        }
                        else if (nextPort.Direction == DesignerPortDirection.Right) {
                            // A block right port is recorded and ends its branch, because its
                            // links are not followed here.
                            labeEditPorts.Add(nextPort, label);
                        }
                    }
                    else if (nextPort.ParentNode is ComponentBlockInterface) {
                        // An interface left port is recorded and leads to the enclosing block's
                        // right outside port. An interface right port is recorded and ends its
                        // branch.
                        if (nextPort.Direction == DesignerPortDirection.Left) {
                            labeEditPorts.Add(nextPort, label);

                            ComponentBlockInterface face = nextPort.ParentNode as ComponentBlockInterface;
                            ComponentBlock node = face.Parent as ComponentBlock;
                            if (node != null) {
                                Port outPort = node.GetRightOutsidePort(nextPort);
                                if (outPort != null)
                                    nextPorts.Add(outPort);
                            }
                        }
                        else if (nextPort.Direction == DesignerPortDirection.Right) {
                            labeEditPorts.Add(nextPort, label);
                        }
                    }
                    else if (nextPort.ParentNode is Transmitter) {
                        labeEditPorts.Add(nextPort, label);

                        Transmitter trans = nextPort.ParentNode as Transmitter;
                        // Every receiver sharing the transmitter's ObjectLabel contributes its
                        // right port with the same number to the next frontier.
                        foreach (GoObject obj in doc.GetTypeMatchObjects(doc, typeof(Receiver))) {
                            Receiver recv = obj as Receiver;
                            if (recv != null && trans.ObjectLabel == recv.ObjectLabel) {
                                Port rPort = recv.GetRightPort(nextPort.No) as Port;
                                if (rPort != null) {
                                    nextPorts.Add(rPort);
                                }
                            }
                        }
                    }
                    else if (nextPort.ParentNode is Receiver) {
                        // Receiver ports are the only kind whose drawn links this walk follows.
                        // All link targets join the next frontier.
                        labeEditPorts.Add(nextPort, label);

                        foreach (IGoLink gl in nextPort.Links) {
                            Link link = gl as Link;
                            if (link.ToPort is Port)
                                nextPorts.Add(link.ToPort as Port);
                        }
                    }
                }
                // The next level replaces the frontier, and the walk ends when a level adds
                // nothing new.
                ports1 = nextPorts;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
