/*
 * Relinking tool for dragging one end of an existing link to another port on the free-config
 * sheet. StartRelink records the link's current ports in two fields. DoMouseUp then calls DoRelink
 * when a port is near the release point and DoNoRelink otherwise, ordering the arguments by
 * Forwards. Neither override changes the diagram: each builds a request list and sends
 * "seqcmd_component_link_relink" to the sequencer, and Stop clears the recorded ports.
 * DoRelinkBase and DoNoRelinkBase expose the base-class handling, which the overrides do not call.
 */
using System.Collections.Generic;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System.Drawing;

namespace Designer.Diagram {
    /// <summary>
    /// ドラッグによるポート接続変更
    /// </summary>
    class DeviceFreeConfigRelinkingTool : DesignerRelinkingTool {

        /// <summary>
        /// Ports of the link as they were when StartRelink ran, set there and cleared in Stop; both
        /// request builders use them to describe the component connections being removed.
        /// </summary>
        private Port m_oldFromPort = null;
        private Port m_oldToPort = null;

        public DeviceFreeConfigRelinkingTool(GoView view):base(view) {
        }

        /// <summary>
        /// Base cleanup runs first, then the recorded ports are dropped so a later drag cannot
        /// reuse them.
        /// </summary>
        public override void Stop() {
            base.Stop();

            m_oldFromPort = null;
            m_oldToPort = null;
        }

        /// <summary>
        /// マウスが離された時の処理
        /// </summary>
        public override void DoMouseUp(){
            // The base DoMouseUp is not called; this method chooses between the two overrides
            // based on whether a valid port lies nearest the release point.
            IGoPort toPort = this.PickNearestPort(this.LastInput.DocPoint);

            if ( toPort != null ) {
                // With Forwards the original start port stays the from end and the found port
                // becomes the to end; otherwise the roles are swapped.
                if (this.Forwards) {
                    this.DoRelink(this.Link, this.OriginalStartPort, toPort);
                }
                else {
                    this.DoRelink(this.Link, toPort, this.OriginalStartPort);
                }
            }
            else {
                // PickPort may return null here, and that null is passed on as one end of the
                // no-relink request.
                IGoPort pickedPort = this.PickPort(this.LastInput.DocPoint);
                if (this.Forwards) {
                    this.DoNoRelink(this.Link, this.OriginalStartPort, pickedPort);
                }
                else {
                    this.DoNoRelink(this.Link, pickedPort, this.OriginalStartPort);
                }
            }
        }

        /// <summary>
        /// ポート再接続ツールの開始時の処理
        /// </summary>
        public override void StartRelink( IGoLink oldlink, bool forwards, PointF dc)
        {
            // 再接続前のポートを保持する
            m_oldFromPort = oldlink.FromPort as Port;
            m_oldToPort = oldlink.ToPort as Port;

            // The fields are set before the base call, so they hold the ports the link had on
            // entry.
            base.StartRelink(oldlink, forwards, dc);
        }

        /// <summary>
        /// 新しい接続ポートでないとき
        /// </summary>
        public override void DoNoRelink( IGoLink oldlink, IGoPort fromPort, IGoPort toPort )
        {
            // Sends the link with the given ports plus one entry, marked by the presence of the
            // "del_cpt_connect" key, for each component connection between the recorded old ports.
            DeviceFreeConfigDrawView drawView = this.View as DeviceFreeConfigDrawView;
            if ( drawView == null ) {
                return;
            }

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            {
                Dictionary<string, object> linkMap = new Dictionary<string, object>();
                linkMap.Add("obj", oldlink);
                linkMap.Add("from_port", fromPort);
                linkMap.Add("to_port", toPort);
                vals.Add(linkMap);

                // コンポーネント間リンクを見る
                {
                    ProcessorComponentNode fromComponentNode = null;
                    // The search uses the recorded old ports, not the ports passed in, so the
                    // entries describe connections that existed before the drag.
                    Port fromSrcPort = drawView.SearchFromConnectedComponentPort(m_oldFromPort);
                    if (fromSrcPort != null) {
                        fromComponentNode = fromSrcPort.ParentNode as ProcessorComponentNode;
                        if (fromComponentNode != null) {
                            List<Port> searchedToPorts = drawView.SearchToConnectedComponentPort(m_oldToPort);
                           foreach ( Port searchedToPort in searchedToPorts ) {
                               ProcessorComponentNode toComponentNode = searchedToPort.ParentNode as ProcessorComponentNode;
                               if ( toComponentNode != null ) {
                                   Dictionary<string, object> componentLink = new Dictionary<string, object>();
                                   componentLink.Add("del_cpt_connect", "");
                                   componentLink.Add("from_cpt", fromComponentNode.ComponentAddress );
                                   componentLink.Add("from_cpt_port", fromSrcPort.PortID );
                                   componentLink.Add("to_cpt", toComponentNode.ComponentAddress );
                                   componentLink.Add("to_cpt_port", searchedToPort.PortID );
                                   vals.Add(componentLink);
                               }
                           }
                        }
                    }
                }
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", drawView.UniqueID );
            key.Add("dev_uniq_id", drawView.DeviceUID );

            // Uses the same command name as DoRelink; the receiver tells the cases apart only by
            // the entries in vals.
            Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_component_link_relink", key, vals, drawView);
        }

        /// <summary>
        /// ポート再接続時の処理
        /// </summary>
        public virtual void DoNoRelinkBase( IGoLink oldlink, IGoPort fromPort, IGoPort toPort ) {
            // Plain base-class handling, reachable only through this method because the override
            // above replaces it.
            base.DoNoRelink(oldlink, fromPort, toPort);
        }

        /// <summary>
        /// 新しい接続ポートである場合
        /// </summary>
        public override void DoRelink( IGoLink oldlink, IGoPort fromPort, IGoPort toPort )
        {
            // Like DoNoRelink, but after the deletion entries for the old ports it appends
            // "add_cpt_connect" entries for the new ports, so removals always precede additions in
            // vals.
            DeviceFreeConfigDrawView drawView = this.View as DeviceFreeConfigDrawView;
            if ( drawView == null ) {
                return;
            }

            List<Dictionary<string, object>> vals = new List<Dictionary<string, object>>();
            {
                Dictionary<string, object> linkMap = new Dictionary<string, object>();
                linkMap.Add("obj", oldlink);
                linkMap.Add("from_port", fromPort);
                linkMap.Add("to_port", toPort);
                vals.Add(linkMap);

                // コンポーネント間リンクを見る
                {
                    ProcessorComponentNode fromComponentNode = null;
                    Port fromSrcPort = drawView.SearchFromConnectedComponentPort(m_oldFromPort);
                    if (fromSrcPort != null) {
                        fromComponentNode = fromSrcPort.ParentNode as ProcessorComponentNode;
                        if (fromComponentNode != null) {
                            List<Port> searchedToPorts = drawView.SearchToConnectedComponentPort(m_oldToPort);
                            foreach ( Port searchedToPort in searchedToPorts ) {
                                ProcessorComponentNode toComponentNode = searchedToPort.ParentNode as ProcessorComponentNode;
                                if ( toComponentNode != null ) {
                                    Dictionary<string, object> componentLink = new Dictionary<string, object>();
                                    componentLink.Add("del_cpt_connect", "");
                                    componentLink.Add("from_cpt", fromComponentNode.ComponentAddress );
                                    componentLink.Add("from_cpt_port", fromSrcPort.PortID );
                                    componentLink.Add("to_cpt", toComponentNode.ComponentAddress );
                                    componentLink.Add("to_cpt_port", searchedToPort.PortID );
                                    vals.Add(componentLink);
                                }
                            }
                        }
                    }
                }
                {
                    ProcessorComponentNode fromComponentNode = null;
                    // Ports that are not Port become null through the cast before the component
                    // search.
                    Port fromSrcPort = drawView.SearchFromConnectedComponentPort(fromPort as Port);
                    if (fromSrcPort != null) {
                        fromComponentNode = fromSrcPort.ParentNode as ProcessorComponentNode;
                        if (fromComponentNode != null) {
                            List<Port> searchedToPorts = drawView.SearchToConnectedComponentPort(toPort as Port);
                            foreach ( Port searchedToPort in searchedToPorts ) {
                                ProcessorComponentNode toComponentNode = searchedToPort.ParentNode as ProcessorComponentNode;
                                if ( toComponentNode != null ) {
                                    Dictionary<string, object> componentLink = new Dictionary<string, object>();
                                    componentLink.Add("add_cpt_connect", "");
                                    componentLink.Add("from_cpt", fromComponentNode.ComponentAddress );
                                    componentLink.Add("from_cpt_port", fromSrcPort.PortID );
                                    componentLink.Add("to_cpt", toComponentNode.ComponentAddress );
                                    componentLink.Add("to_cpt_port", searchedToPort.PortID );
                                    vals.Add(componentLink);
                                }
                            }
                        }
                    }
                }
            }

            Dictionary<string, object> key = new Dictionary<string, object>();
            key.Add("sheet_uniq_id", drawView.UniqueID );
            key.Add("dev_uniq_id", drawView.DeviceUID );

            Sequence.SequencerInstance.instance().Request(Common.GuidCreator.NewGuid(), "seqcmd_component_link_relink", key, vals, drawView);
        }

        /// <summary>
        /// 基底クラスの再接続処理
        /// </summary>
        public virtual void DoRelinkBase( IGoLink oldlink, IGoPort fromPort, IGoPort toPort ) {
            // Plain base-class relink, bypassed by the override above.
            base.DoRelink(oldlink, fromPort, toPort);
        }
    }
}
