/*
 * Handles the editing and drag-and-drop side of the free-configuration device diagram view. It
 * covers unpacking component blocks into loose objects and rewiring them, starting transmitter or
 * receiver creation from an in-progress multi-link, copying selections, building the background
 * context menu, and routing internal drops either into an expanded component block or onto the
 * sheet. Several operations do not change the diagram directly. Instead they fill dictionaries of
 * parameters and pass them to SequencerInstance.Request with a command name, a fresh GUID, a list
 * of expected link info and this view. Ctrl+left drags serialize the selected component info into
 * a string, which DoObjectDrag and DoObjectDropEvent parse back and dispatch by pattern to
 * ExecDrag and ExecDrop. Unpacking is wrapped in one transaction so that it undoes as a single
 * step.
 */
namespace Designer.Diagram
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Common;
    using Database;
    using Northwoods.Go;
    using Properties;
    using Sequence;
    using UI;

    /// <summary>
    /// デバイスの自由構成エディターのDrawViewクラス
    /// </summary>
    internal abstract partial class DeviceFreeConfigDrawView : DeviceDrawView
    {
        /// <summary>
        /// 選択したコンポーネントブロックをボックスを外す処理を行うか
        /// </summary>
        public override void EditUnpackGroup()
        {
            // コンテンツ取得
            DesignerDocument doc = this.Document as DesignerDocument;
            // The cast uses as, so a view whose Document is not a DesignerDocument returns without
            // touching the selection. The typed doc is needed later for AddCollection.
            if (null == doc)
            {
                return;
            }

            // CanUnpackGroup is checked before any selection is read or any transaction is opened,
            // so a refusal leaves nothing to abort.
            if (!this.CanUnpackGroup())
            {
                return;
            }

            // 一連の処理をトランザクションに登録
            bool isExec = true;

            // Blocks are gathered into a separate list before the transaction starts, so the later
            // loop never walks Selection while blocks are being removed from the document.
            // Protected blocks and anything that is not a ComponentBlock are dropped here.
            List<ComponentBlock> procCbks = new List<ComponentBlock>();
            foreach (GoObject obj in this.Selection)
            {
                ComponentBlock cbk = obj as ComponentBlock;
                if (cbk != null && cbk.Protect == false)
                {
                    procCbks.Add(cbk);
                }
            }

            // Every selected block is unpacked inside this one transaction, so one undo restores
            // all of them together.
            this.StartTransaction();
            {
                // 選択したコンポーネントを一つ一つ処理する
                foreach (ComponentBlock cbk in procCbks)
                {
                    // ブロック、ブロックインターフェース、ラベル、リンクを分ける
                    GoCollection inside = new GoCollection();
                    // labels receives the block's interface objects and inside receives the
                    // top-level children that will be moved out onto the sheet. Everything else
                    // stays with the block and goes away when it is removed.
                    GoCollection labels = new GoCollection();
                    foreach (GoObject gobj in cbk)
                    {
                        // Children that are not IDesignerObject are ignored altogether: they are
                        // neither moved out nor used for rewiring.
                        IDesignerObject dgobj = gobj as IDesignerObject;
                        if (dgobj == null)
                        {
                            continue;
                        }

                        // Non-top children remain part of the block. Only those that are
                        // ComponentBlockInterface are remembered, because their pass-through
                        // connections must be rebuilt after the block is gone.
                        if (false == dgobj.IsTopObject)
                        {
                            ComponentBlockInterface ibk = gobj as ComponentBlockInterface;
                            if (ibk != null)
                            {
                                labels.Add(gobj);
                            }
                            continue;
                        }

                        // A top-level link with a block interface on either end is not moved. The
                        // interface disappears with the block, and the connection is recreated
                        // from replaceLinkInfo instead.
                        Link link = gobj as Link;
                        if (link != null)
                        {
                            if (link.FromNode is ComponentBlockInterface ||
                                link.ToNode is ComponentBlockInterface)
                            {
                                continue;
                            }
                        }

                        // What reaches here is moved out of the block: top-level nodes, and links
                        // that touch no interface.
                        inside.Add(gobj);
                    }

                    // ブロックの中のブロックインターフェースにつながっているリンクを取得
                    Dictionary<Port, Port> replaceLinkInfo = new Dictionary<Port, Port>();
                    // This pass looks at links on the moved nodes that end at a block interface.
                    // Each one is mapped to the outside port that should replace the interface
                    // once the block is gone.
                    foreach (GoObject gobj in inside)
                    {
                        GoNode bfconn = gobj as GoNode;
                        if (bfconn == null)
                        {
                            continue;
                        }

                        // Only GoNode entries have Links; moved links themselves were skipped by
                        // the cast above.
                        foreach (Link link in bfconn.Links)
                        {
                            // When the interface is the source, the link leaves one of its right
                            // ports into the inner node. The block's matching left outside port is
                            // looked up, and every link arriving there supplies an outside source.
                            // The pair is recorded as inner destination port to outside source
                            // port.
                            if (link.FromNode is ComponentBlockInterface)
                            {
                                ComponentBlockInterface iface = link.FromNode as ComponentBlockInterface;
                                // Each right port is compared with link.FromPort to find the one
                                // the link actually leaves from. Ports that do not cast to Port
                                // are skipped.
                                for (int rport = 0; rport < iface.RightPortsCount; rport++)
                                {
                                    Port ifaceRightPort = iface.GetRightPort(rport) as Port;
                                    if (ifaceRightPort != null && link.FromPort == ifaceRightPort)
                                    {
                                        // ループバックは一本あたりさしかないのでToPort(ブロック内ポート)
                                        // とブロック外部のポートをつなげればいい
                                        Port toPort = cbk.GetLeftOutsidePort(ifaceRightPort);
                                        // A null outside port means nothing outside pairs with
                                        // this interface port, so nothing is recorded and the
                                        // inner port ends up with no connection to the outside.
                                        if (toPort != null)
                                        {
                                            foreach (Link newFromLink in toPort.Links)
                                            {
                                                // Dictionary.Add throws if the inner port is already
                                                // a key, so each inner destination port can receive
                                                // only one outside source across all passes for this
                                                // block.
                                                replaceLinkInfo.Add(link.ToPort as Port, newFromLink.FromPort as Port);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (link.ToNode is ComponentBlockInterface)
                            {
                                // Mirror case: an inner output runs into an interface left port.
                                // The block's right outside port for it is found, and each link
                                // leaving that port gives an outside destination.
                                ComponentBlockInterface iface = link.ToNode as ComponentBlockInterface;
                                for (int lport = 0; lport < iface.LeftPortsCount; lport++)
                                {
                                    Port ifaceLeftPort = iface.GetLeftPort(lport) as Port;
                                    if (ifaceLeftPort != null && link.ToPort == ifaceLeftPort)
                                    {
                                        // ループバックは一本あたりさしかないのでToPort(ブロック内ポート)
                                        // とブロック外部のポートをつなげればいい
                                        Port fromPort = cbk.GetRightOutsidePort(ifaceLeftPort);
                                        if (fromPort != null)
                                        {
                                            foreach (Link newFromLink in fromPort.Links)
                                            {
                                                // Here the key is the outside destination and the
                                                // value is the inner source. The keys of
                                                // replaceLinkInfo are therefore not all on the same
                                                // side, and the Direction check at rewiring time
                                                // decides the orientation.
                                                replaceLinkInfo.Add(newFromLink.ToPort as Port, link.FromPort as Port);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // ブロック上に作られたブロックインターフェースに対しては
                    // ブロックの外に出るとき内部側のポートを削除、ブロックの中に入ってきて最初に当たるブロックインターフェースのポートと
                    // 外部のポートをつなげるれば良いので、内部側トレースしながら取得するポートはインターフェース上のみ判断すれば良い
                    // 不定値入力のコンポーネントなどは定義された際にAUTO側の対象のポートがつなげられているので
                    // 不整合は起こらないはずである
                    // ただし、Probeコンポーネントなどはつなげられていないので、そこはブロックからは出てくるが
                    // ブロックインターフェースにつなげないという状況になる
                    // 要件としても話し合い「ただし書き」してもらえたので、問題ないと思われる
                    // ブロックインターフェースの上で作られたものも同じ
                    foreach (GoObject gobj in labels)
                    {
                        // labels only ever receives ComponentBlockInterface objects, so this check
                        // does not skip anything with the collection code above.
                        ComponentBlockInterface bif = gobj as ComponentBlockInterface;
                        if (bif == null)
                        {
                            continue;
                        }

                        // ブロックインターフェースのラベルの右側からスタートして、
                        // 接続しているリンクをトレースしてブロックインターフェースのリンクに当たるまで続ける
                        for (int rport = 0; rport < bif.RightPortsCount; rport++)
                        {
                            // This pass covers signals that go straight from one interface to
                            // another without touching an inner node. The inside pass cannot see
                            // these because the links have no moved node on either end.
                            Port bifRPort = bif.GetRightPort(rport) as Port;
                            if (bifRPort == null)
                            {
                                continue;
                            }

                            // toPorts starts empty for each right port, so destinations reached
                            // from one port are never paired with sources belonging to another.
                            List<Port> toPorts = new List<Port>();
                            // Only links whose ToNode is a block interface are followed. Links
                            // from this right port into inner nodes were already mapped by the
                            // inside pass.
                            foreach (Link link in bifRPort.Links)
                            {
                                //右側は一つ飛ぶと左側
                                if (link.ToNode is ComponentBlockInterface)
                                {
                                    //struct_lvsの場合、from側をブロック外側からリンクつなげるのにブロックインターフェースの左ポートを使う関係
                                    //to側はブロック外側ポートになっているとは限らず、内側の場合がある
                                    //なので、内部ポートからブロック外側ポートを探してそれに接続しているものを探す
                                    //ブロックの外になる場合のみ対象とする
                                    Port toPort = cbk.GetRightOutsidePort(link.ToPort as Port);
                                    // link.ToPort can be an inner-side port of the other
                                    // interface, so GetRightOutsidePort maps it to the block's
                                    // outside port. A null result means the path does not leave
                                    // the block, and it is ignored.
                                    if (toPort != null)
                                    {
                                        //toPortの場合、1箇所のみと思われるが、規格化のため、関数を共通化し、リストを返し、なくても追加までは行わない
                                        foreach (Link toLink in toPort.Links)
                                        {
                                            // Every link leaving the outside port adds its
                                            // destination, so one pass-through can fan out to
                                            // several outside inputs.
                                            toPorts.Add(toLink.ToPort as Port);
                                        }
                                    }
                                }
                            }

                            //左ポート
                            //右のリンクを削除する場合に左のリンクも外側ポートへつなげなくてはなられないため、リスト値で追加する
                            Port bifLPort = cbk.GetLeftOutsidePort(bifRPort);
                            // The left outside port paired with this right port collects the
                            // outside sources. Each incoming link is paired with every collected
                            // destination; for example, one source and three destinations give
                            // three entries.
                            if (bifLPort != null)
                            {
                                foreach (Link link in bifLPort.Links)
                                {
                                    foreach (Port toPort in toPorts)
                                    {
                                        // Destinations are the keys here, so a second source link
                                        // arriving at the same outside input would try to add the
                                        // same keys again and Add would throw. The pairing
                                        // therefore relies on at most one link arriving at that
                                        // input.
                                        replaceLinkInfo.Add(toPort, link.FromPort as Port);
                                    }
                                }
                            }
                        }
                    }

                    //オブジェクトの移動はリンクが存在する可能性を考えられる内部オブジェクトの移動を先に行うこととする。
                    //リンクの付け直し先もブロックに書いてある＝内部オブジェクトが先、オブジェクトがアンパックすると削除されるため
                    if (0 < inside.Count)
                    {
                        // Inner objects are handed to the document before the block is removed, so
                        // they survive its removal. This happens only when there is something to
                        // move out.
                        cbk.Expand();
                        doc.AddCollection(inside, true);
                    }

                    // Removing the block also discards its interfaces and the interface links that
                    // were left out of inside. After this, the links created below are the only
                    // connections between the moved objects and the outside.
                    this.Document.Remove(cbk);

                    //ドキュメントに入ったままアンドゥ。リドゥした場合はオブジェクトの状態がおかしくなるため、安易なリドゥは防ぐ意味も込めて表示されている状態の非表示のまま、トランザクションに入った状態で作業する。
                    foreach (KeyValuePair<Port, Port> info in replaceLinkInfo)
                    {
                        //方向で判断する
                        if(info.Key.Direction == DesignerPortDirection.Left)
                        {
                            // When the key's port direction is Left, the key becomes DoNewLink's
                            // second argument and the value its first; for any other direction the
                            // order is reversed. For example, an inner port keyed against an
                            // outside port is wired according to that inner port's own direction,
                            // whichever pass recorded it.
                            this.DoNewLink(info.Value, info.Key);
                        }
                        else
                        {
                            this.DoNewLink(info.Key, info.Value);
                        }
                    }

                    //移動対象は見えるようにして、トランザクションのアンドゥ・リドゥで表示するかどうか判定する
                    foreach (GoObject gobj in inside)
                    {
                        // The moved objects are made visible only after rewiring, and this runs
                        // for each block within the same transaction.
                        gobj.Visible = true;
                    }
                }
            }
            if (isExec)
            {
                // The name passed here is the undo label covering every block unpacked in this
                // call.
                this.FinishTransaction("Unpack Group");
            }
            else
            {
                this.AbortTransaction();
            }
        }

        /// <summary>
        /// 送受信機リンク追加データの追加を行うか
        /// </summary>
        public override void EditAddTransmitterOrReceiver()
        {
            // リンクで繋ごうとしている
            if (!this.CanEditObjects())
            {
                // CanEditObjects is checked before any tool state is read, so a read-only view
                // leaves the link drag untouched.
                return;
            }

            //リンク追加でないなら抜ける
            DesignerNewLinkingMultiTool tool = this.Tool as DesignerNewLinkingMultiTool;
            // A primary port to derive the object type from exists only while the multi-link tool
            // is active.
            if (null == tool)
            {
                return;
            }

            // 送信コンポーネントのみに対応
            // 受信コンポーネントのみに対応。受信ポートから出すのは正直カオスだが一応
            if (tool.Primary.Direction != DesignerPortDirection.Left && tool.Primary.Direction != DesignerPortDirection.Right)
            {
                // Any primary direction other than Left or Right ends the call silently, before
                // the database is consulted.
                return;
            }

            // A Right primary port selects the Transmitter database key and a Left one the
            // Receiver key. The same key is later sent to the sequencer as object_db_key.
            string objDBKey = tool.Primary.Direction == DesignerPortDirection.Right ? global::Designer.Diagram.Transmitter.DatabaseKey : global::Designer.Diagram.Receiver.DatabaseKey;
            DBObject dbObj = DatabaseInfo.GetSupportedObjectDatabase(objDBKey);

            //スナップして確定したドキュメント位置
            PointF curDocPoint = this.FindPoint(this.ConvertViewToDoc(PointToClient(Cursor.Position)));

            // These strings start empty and are filled by reference, first by the label helper for
            // the chosen kind and then by the selection dialog.
            string objTypeName = string.Empty;
            string objSelectLabel = string.Empty;
            string recvObjTypeName = string.Empty;
            string sendObjTypeName = string.Empty;

            // The runtime type of dbObj chooses the branch. A database object that is neither a
            // transmitter nor a receiver ends the call before any dialog opens.
            if (dbObj is DBTransmitter)
            {
                //送信機プロパティオブジェクト作成
                DBTransmitter t = dbObj as DBTransmitter;
                if (null == t)
                {
                    return;
                }

                //情報が一つでもある場合
                if (0 >= t.ObjectTypeInfoList.Count)
                {
                    // An empty ObjectTypeInfoList means there is no type to offer, so the dialog
                    // is never shown.
                    return;
                }

                // The transmitter helper fills both type names and the select label, whereas the
                // receiver helper fills only the two type names. If either helper returns false,
                // the call ends.
                if (!this.GetTransmitterSelectLabels(ref recvObjTypeName, ref sendObjTypeName, ref objSelectLabel))
                {
                    return;
                }

                // The default type name replaces "{num}" in the format with the number of links
                // being drawn; for LinkingCount 3 the placeholder becomes "3". The dialog may
                // still change it by reference.
                objTypeName = DNVAL.TR_OBJECT_TYPE_NAME_FORMAT.Replace("{num}", tool.LinkingCount.ToString());
            }
            else if (dbObj is DBReceiver)
            {
                //受信機プロパティオブジェクト作成
                DBReceiver r = dbObj as DBReceiver;
                if (null == r)
                {
                    return;
                }

                //情報が一つでもある場合
                if (0 >= r.ObjectTypeInfoList.Count)
                {
                    return;
                }

                if (!this.GetReceiverSelectLabels(ref recvObjTypeName, ref sendObjTypeName))
                {
                    return;
                }

                // Same default naming as the transmitter branch, using the receiver format.
                objTypeName = DNVAL.RV_OBJECT_TYPE_NAME_FORMAT.Replace("{num}", tool.LinkingCount.ToString());
            }
            else
            {
                return;
            }

            // オープン後に変更になる可能性なのでこのタイミングでOn
            tool.IsNotCancel = true;

            //送受信機を選択するダイアログ
            bool isExec = this.OpenTransmitterReceiverSelectDialog(objDBKey, recvObjTypeName, sendObjTypeName, ref objTypeName, ref objSelectLabel);

            // オープン後に変更になる可能性なのでこのタイミングでOff
            tool.IsNotCancel = false;

            //リンク操作をここまでで中止していい
            DesignerGroup parentGrp = null;
            // Start ports are read from the child tools after the dialog has closed and before
            // DoMouseUp is called, so they reflect the links that were being drawn.
            List<Port> fromPorts = new List<Port>();
            foreach (DesignerNewLinkingChildTool childTool in tool.LinkingTools)
            {
                // Start ports that do not cast to Port are left out of both the port list and the
                // parent search.
                Port fromPort = childTool.OriginalStartPort as Port;
                if (null != fromPort)
                {
                    fromPorts.Add(fromPort);
                    // The group is taken as the port's parent's parent, and each port with a
                    // parent overwrites it. The last such port decides, and if that grandparent is
                    // not a DesignerGroup the result is null.
                    if (null != fromPort.Parent)
                    {
                        parentGrp = fromPort.Parent.Parent as DesignerGroup;
                    }
                }
            }

            //キャンセル時の挙動と共通化する
            tool.DoMouseUp();

            // DoMouseUp runs on both confirm and cancel, so the link tool ends the same way either
            // way. Only a confirmed dialog goes on to build the command.
            if (!isExec)
            {
                return;
            }

            // 送信機リンク追加処理コマンド
            List<Dictionary<string, object>> expInfoAry = new List<Dictionary<string, object>>();
            // The expected link list is filled by the helper that matches the same type check,
            // using the start ports and the chosen label.
            if (dbObj is DBTransmitter)
            {
                //送信機の場合の追加処理コマンド
                this.GetComponentLinkListIfTransmitterLinkAdd(fromPorts, objSelectLabel, ref expInfoAry);
            }
            else if (dbObj is DBReceiver)
            {
                //受信機の場合の追加処理コマンド
                this.GetComponentLinkListIfReceiverLinkAdd(fromPorts, objSelectLabel, ref expInfoAry);
            }
            else
            {
                return;
            }

            //追加処理コマンド
            Dictionary<string, object> infoIfLink = new Dictionary<string, object>();
            // Parameters for the "seqcmd_tr_link_add" command: device id, snapped cursor position
            // as a DesignerPoint string, database key, type name and label.
            infoIfLink.Add("dev_uniq_id", this.DeviceUID);
            infoIfLink.Add("cursor_point", DesignerPoint.SimpleString(curDocPoint));
            infoIfLink.Add("object_db_key", objDBKey);
            infoIfLink.Add("object_type_name", objTypeName);
            infoIfLink.Add("object_label", objSelectLabel);

            //追加時に使う場合があるので実際にどのポートか
            infoIfLink.Add("objs", fromPorts);

            // parent_obj is added only when a DesignerGroup was found, so a handler reading it
            // must treat the key as optional.
            if (null != parentGrp)
            {
                infoIfLink.Add("parent_obj", parentGrp);
            }
            // Each request gets a new GUID and carries this view, together with the expected link
            // list built above.
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_tr_link_add", infoIfLink, expInfoAry, this);
        }

        /// <summary>
        /// ビューがフォーカスを失ったときの処理を行うメソッド
        /// </summary>
        /// <param name="evt">イベント情報</param>
        protected override void OnLostFocus(EventArgs evt)
        {
            // スタンプモード解除
            base.OnLostFocus(evt);
            // Once base handling is done, an active stamp tool is swapped for the default tool, so
            // stamping does not resume when focus returns.
            if (this.Tool is DeviceFreeConfigStampTool)
            {
                this.Tool = this.DefaultTool;
            }
        }

        /// <summary>
        /// ポートラベル複製のメニュー、コンテキストメニュー用の複製実行関数
        /// </summary>
        /// <param name="sender"> イベント発生元オブジェクト </param>
        /// <param name="e">      イベント引数 </param>
        public override void OnClickDuplicatePortLabelToRight(object sender, EventArgs e)
        {
            // The view only forwards the menu event. Duplicating the label to the right is done
            // entirely by DuplicatePortLabelViewController.
            this.DuplicatePortLabelViewController.OnClickDuplicatePortLabelToRight(sender, e);
        }

        /// <summary>
        /// ポートラベル複製のメニュー、コンテキストメニュー用の複製実行関数
        /// </summary>
        /// <param name="sender"> イベント発生元オブジェクト </param>
        /// <param name="e">      イベント引数 </param>
        public override void OnClickDuplicatePortLabelToLeft(object sender, EventArgs e)
        {
            // Forwarded in the same way as the right-hand variant, to the same controller.
            this.DuplicatePortLabelViewController.OnClickDuplicatePortLabelToLeft(sender, e);
        }

        /// <summary>
        /// パラメータセット追加のメニュー、コンテキストメニュー用の追加実行関数
        /// </summary>
        /// <param name="sender"> イベント発生元オブジェクト </param>
        /// <param name="e">      イベント引数 </param>
        public virtual void OnClickAddNewParameterSet(object sender, EventArgs e)
        {
            // Creating the new parameter set is left to ParamSetViewController, which receives the
            // original sender and arguments.
            this.ParamSetViewController.OnClickAddNewParameterSet(sender, e);
        }

        /// <summary>
        /// 既存パラメータセット追加のメニュー、コンテキストメニュー用の追加実行関数
        /// </summary>
        /// <param name="sender"> イベント発生元オブジェクト </param>
        /// <param name="e">      イベント引数 </param>
        public virtual void OnClickAddToParameterSet(object sender, EventArgs e)
        {
            // Forwarded to the same parameter-set controller as the new-set command.
            this.ParamSetViewController.OnClickAddToParameterSet(sender, e);
        }

        /// <summary>
        /// リモートセットアップリストアイテム追加の追加実行関数
        /// </summary>
        /// <param name="sender"> イベント発生元オブジェクト </param>
        /// <param name="e">      イベント引数 </param>
        public virtual void OnClickAddToRemoteSetupList(object sender, EventArgs e)
        {
            // The remote setup list controller receives the event unchanged.
            this.RemoteSetupListViewController.OnClickAddToRemoteSetupList(sender, e);
        }

        /// <summary>
        /// パラメータセットが更新された場合の通知
        /// </summary>
        /// <param name="prmSetUID">対象のパラメータUID</param>
        public virtual void OnUpdateParamterSet(string prmSetUID)
        {
        }

        /// <summary>
        /// パラメータセットのスナップショットが更新された場合の通知
        /// </summary>
        /// <param name="prmSetUID">対象のパラメータUID</param>
        /// <param name="snapshotIndex">変更の入ったスナップショットのインデックス番号</param>
        public virtual void OnUpdateSnapshot(string prmSetUID, int snapshotIndex)
        {
        }

        /// <summary>
        /// ポスト処理リクエスト
        /// </summary>
        protected override void OnTimedEvent(object source, System.EventArgs e)
        {
            // メインポスト処理リクエストがある
            if (this.PostRequestInfo != null)
            {
                // コンポーネントエディター起動
                if (this.PostRequestInfo.Tag == DeviceFreeConfigDrawView.POST_REQ_TAG_OPEN_CPT_EDITOR)
                {
                    // Only the open-component-editor tag is handled here. Its Info is cast with
                    // as, so a payload of another type reaches OpenComponentEditor as null.
                    this.OpenComponentEditor(this.PostRequestInfo.Info as Dictionary<ProcessorComponentNode, string>);
                }
            }

            // The base timer handling runs after the check, whether or not a post request was
            // present or handled.
            base.OnTimedEvent(source, e);
        }

        /// <summary>
        /// オブジェクトのコピー
        /// </summary>
        /// <param name="sel">オフセット値としたいオブジェクト</param>
        /// <param name="offset">挿入される対象とのオフセット値(初期値はSware用のオフセット値)</param>
        /// <param name="grid">グリッド機能(初期設定はFALSE)</param>
        public override void CopySelection(GoSelection sel, SizeF offset, bool grid)
        {
            //対象が存在する場合
            if (false == this.CanDuplicate())
            {
                // CanDuplicate is checked before any bounds are computed, so a refusal sends
                // nothing to the sequencer.
                return;
            }

            //BBOX
            RectangleF rectf = RectangleF.Empty;

            //挿入先がブロックならブロックにいれる
            GoCollection copyObjs = new GoCollection();
            // Ports are never copied on their own, and a link is copied only when both of its end
            // nodes are also in sel.
            foreach (GoObject obj in sel)
            {
                if (obj is DesignerPort)
                {
                    continue;
                }

                DesignerLink link = obj as DesignerLink;
                if (link != null)
                {
                    //リンクは対象のポートがどちらも選択していればリゾルバぐらいのもので
                    //ブロック上のオブジェクトとかは繋がれることはないので問題とならないので
                    if (!sel.Contains(link.ToNode as GoObject) || !sel.Contains(link.FromNode as GoObject))
                    {
                        continue;
                    }
                }

                // rectf accumulates the union of the copied objects' bounds; for example,
                // (0,0,10,10) and (20,5,10,10) give (0,0,30,15). RectangleF.IsEmpty is true
                // whenever width or height is not positive, so a flat first box is replaced by the
                // next one rather than merged.
                if (rectf.IsEmpty)
                {
                    rectf = obj.Bounds;
                }
                else
                {
                    rectf = RectangleF.Union(rectf, obj.Bounds);
                }

                copyObjs.Add(obj);
            }

            //ここから演算しても意味無し
            if (0 >= copyObjs.Count)
            {
                // If every object was filtered out, no command is sent.
                return;
            }

            // 最終的な演算値をいれるデータ
            // objs          コピーされてきた物
            // view          ビューオブジェクト
            Dictionary<string, object> info = new Dictionary<string, object>();
            // view and objs give the "seqcmd_objects_drag_duplicate" handler the source view and
            // the objects to duplicate.
            info.Add("view", this);
            info.Add("objs", copyObjs);

            //ターゲットがブロック
            //情報収集・・・カーソルからブロックを探してブロックの中かどうかを判断する
            Point p = PointToClient(Cursor.Position);
            PointF frontDocPoint = this.ConvertViewToDoc(p);
            // The block under the cursor is picked with false and stored as obj. It is null when
            // no ComponentBlock lies there.
            ComponentBlock dbk = this.PickObjectGroup(frontDocPoint, false) as ComponentBlock;

            // ドキュメント計算用のポイント
            // Desingerは座標系がマイナスとなる領域がOFFのキャンバスがあるので、みていのかどうか
            // と思ったが、Northwoodsの座標に基づいたRFBBOXを返す
            PointF docPoint = new PointF(rectf.Location.X + offset.Width, rectf.Location.Y + offset.Height);
            // Despite the key name, the position stored is the bounding box's top-left shifted by
            // offset, not the cursor. A box at (40,60) with offset (10,10) is stored as the point
            // (50,70).
            info.Add("cursor_point", DesignerPoint.SimpleString(docPoint));
            info.Add("obj", dbk);

            //デバイス自由構成へのオブジェクトコピー追加は、内部からの要求にてスレッドに通知・OESを経由し存在をThreadManagerに伝達
            // ※無理だった場合はアンドゥ・リドゥの要求時にてスレッドに通知・OESを経由しThreadManagerに伝達
            SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_drag_duplicate", info, new List<Dictionary<string, object>>(), this);
        }


        /// <summary>
        /// Override default handling of context menu.
        /// </summary>
        /// <param name="evt">event info</param>
        /// <returns>is context menu popup executed or not</returns>
        public override Boolean DoContextClick(GoInputEventArgs evt)
        {
            // The base gets the first chance at the click. This view's own menu is built only when
            // the base reports nothing was done, and isProc is returned unchanged even after the
            // menu is shown.
            bool isProc = base.DoContextClick(evt);
            if (!isProc)
            {
                // Support the context menu.
                if (evt.Buttons == MouseButtons.Right)
                {
                    // The check icon is loaded once and used only for the Snap to Grid item.
                    Image iconCheck = SvgReaderInstance.instance().FromSVGIcon(
                        "check", Resources.icon_check, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);

                    //全オブジェクトの選択をはずす
                    this.Selection.Clear();

                    // Tag is set to this view, so menu item handlers can reach the view from the
                    // menu.
                    DesignerContextMenu menu = new DesignerContextMenu(this);
                    //メニューのタグは絶対持たせる
                    menu.Tag = this;
                    menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

                    // Paste
                    Image iconPaste = SvgReaderInstance.instance().FromSVGIcon(
                        "paste", Resources.icon_paste, DNVAL.CONOBJECT_DEFAULT_LABEL_FONT);

                    ToolStripMenuItem ppMenu =
                        new ToolStripMenuItem("Paste", iconPaste, this.OnClickPaste);
                    // Paste is enabled according to CanPaste at the moment the menu is built, not
                    // when the item is clicked.
                    ppMenu.Enabled = this.CanPaste();
                    ppMenu.ShortcutKeyDisplayString = "Ctrl+V";
                    menu.Items.Add(ppMenu);

                    menu.Items.Add(new ToolStripSeparator());

                    // 全選択
                    ToolStripMenuItem selectMenu = new ToolStripMenuItem("Select All");
                    selectMenu.Enabled = true;
                    selectMenu.DropDownItems.Clear();
                    // The Select All submenu offers four ways of selecting: everything,
                    // components, wires or graphics.
                    ToolStripMenuItem itemSelectMenu = new ToolStripMenuItem("All", null, this.OnClickSelectAll);
                    itemSelectMenu.ShortcutKeyDisplayString = "Ctrl+A";
                    selectMenu.DropDownItems.Add(itemSelectMenu);
                    selectMenu.DropDownItems.Add(
                        new ToolStripMenuItem("All Components", null, this.OnClickSelectAllComponents));
                    ToolStripMenuItem allWiresMenu = new ToolStripMenuItem("All Wires", null, this.OnClickSelectAllWires);
                    allWiresMenu.ShortcutKeyDisplayString = "Ctrl+Shift+A";
                    selectMenu.DropDownItems.Add(allWiresMenu);
                    selectMenu.DropDownItems.Add(
                        new ToolStripMenuItem("All Graphics", null, this.OnClickSelectAllGraphics));
                    menu.Items.Add(selectMenu);

                    // Close All Editor Windows
                    ToolStripMenuItem removeMenu = new ToolStripMenuItem("Close All Editor Windows", null, this.OnClickCloseAllEditor);
                    removeMenu.Enabled = true;
                    menu.Items.Add(removeMenu);
                    menu.Items.Add(new ToolStripSeparator());

                    // Snap to grid
                    ToolStripMenuItem snapMenu = new ToolStripMenuItem(
                        "Snap to Grid", this.SheetSnapToGrid ? iconCheck : null, this.OnClickSnapToGrid);
                    // The check icon and Checked both reflect SheetSnapToGrid at build time. The
                    // item does not update while the menu stays open.
                    snapMenu.Checked = this.SheetSnapToGrid;
                    snapMenu.Enabled = true;
                    menu.Items.Add(snapMenu);

                    // The menu opens at the cursor, converted from screen to client coordinates.
                    menu.Show(this, this.PointToClient(Cursor.Position));
                }
            }
            return isProc;
        }

        /// <summary>
        /// ドラッグエンドからドロップまでのシーケンス
        /// </summary>
        /// <param name="evt">ドラッグイベント情報</param>
        protected override void DoInternalDrag(DragEventArgs evt)
        {
            // デフォルト処理
            base.DoInternalDrag(evt);

            //選択中という、移動はまだしていないが、共通部分ということでプライマリで持つ
            bool canCommonPlace = true;
            // The cursor is converted to document coordinates so the group under it can be picked
            // for every selected object.
            Point mousePoint = this.PointToClient(Cursor.Position);
            PointF frontDocPoint = this.ConvertViewToDoc(mousePoint);
            foreach (GoObject o in this.Selection)
            {
                IDesignerObject dgObj = o as IDesignerObject;
                if (null != dgObj)
                {
                    //自己完結かトップオブジェクトなら置ける
                    //どちらでもない＝自己完結型でないオブジェクト
                    //親と同一なら置ける
                    if (false == dgObj.IsSelfContained && false == dgObj.IsTopObject && null != o.Parent &&
                        false == (o is Link) &&
                         !object.ReferenceEquals(PickObjectGroup(frontDocPoint, true) as DesignerGroup, o.Parent))
                    {
                        canCommonPlace = false;
                        break;
                    }
                }
            }

            //コントロールキーを押しているときのみ
            if (canCommonPlace)
            {
                // In KeyState, bit 1 is the left mouse button and bit 8 is the Ctrl key. Both must
                // be set for the copy path.
                if ((evt.KeyState & (1 | 8)) == (1 | 8))
                {
                    if (this.CanMoveObjects())
                    {
                        // Copy is offered only when CanMoveObjects allows it; otherwise the effect
                        // is None.
                        evt.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        evt.Effect = DragDropEffects.None;
                    }

                    //追加/移動時の警告はなし
                    List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
                    // With Ctrl held, the selected component info is serialized with pattern 5
                    // into the drag data. If the helper fails or the list is empty, the method
                    // ends without adding any data, and the effect set above stays.
                    if (this.GetSelectedComponentInfoList(ref infoList))
                    {
                        if (0 < infoList.Count)
                        {
                            //PVDのデータで返す。ただし、情報の取得先共通機能なので、外側に置いていく関数で判断した内容なので
                            //解除する場合は、外に置いてからドラッグ・・・ドロップはできなくなるが、そういう方向に追いやるしかないかも
                            string retStr = PVCDragStringConverter.toDragString(5, infoList);
                            // An empty conversion result is not put into the drag data.
                            if (string.Empty != retStr)
                            {
                                evt.Data.SetData(retStr);
                            }

                            return;
                        }
                    }
                }
                else
                {
                    if (this.CanMoveObjects())
                    {
                        // A plain drag without Ctrl offers Move when CanMoveObjects allows it.
                        evt.Effect = DragDropEffects.Move;
                    }
                    else
                    {
                        evt.Effect = DragDropEffects.None;
                    }

                    return;
                }
            }
            else
            {
                // Any selected object blocked by the group check rules out both copy and move.
                evt.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// ドロップ開始処理
        /// </summary>
        protected override void DoInternalDrop(DragEventArgs evt)
        {
            //コピー(コントロールキーを押したまま)してドロップした場合
            if (evt.Effect == DragDropEffects.Copy)
            {
                // デフォルトの情報を利用する(オブジェクトの取得)
                base.DoInternalDrop(evt);
                // Ctrl-copy drops are left entirely to the base handler, which uses the default
                // drag data.
                return;
            }

            Point mousePoint = this.PointToClient(Cursor.Position);
            PointF frontDocPoint = this.ConvertViewToDoc(mousePoint);

            //データ不正つづき
            ComponentBlock cBlock = this.PickObjectGroup(frontDocPoint, false) as ComponentBlock;
            // isExpand is true only for an unprotected, expanded block under the cursor. A
            // protected or collapsed block sends the drop to the sheet path.
            bool isExpand = false;
            if (null != cBlock && !cBlock.Protect)
            {
                isExpand = cBlock.IsExpanded;
            }

            //単純なドロップの動作ぐらいの管理
            //NWKのドラッグ処理は割とトランザクションを使うため、これ外したらアンドゥ/リドゥがめちゃくちゃに・・・
            //これにの数は管理しきれないため、ブロックに入れるのかはここまからで判断する
            if (isExpand)
            {
                // Whether the objects enter a block is decided here, before any drop work starts.
                this.DoInternalDropToComponentBlock(evt, cBlock, frontDocPoint);
            }
            else
            {
                //シートへの置き場合の終了途中処理
                //ブロック移動への影響を見ていないので、ここにまとめる
                this.DoInternalDropToSheet(evt, frontDocPoint);
            }
        }

        /// <summary>
        /// 自由構成エディターのオブジェクト移動＞ブロックへのドロップ処理
        /// </summary>
        /// <param name="evt">マウスイベント</param>
        /// <param name="block">対象となったブロック</param>
        /// <param name="docPoint">ドキュメント上での位置</param>
        protected void DoInternalDropToComponentBlock(DragEventArgs evt, ComponentBlock block, PointF docPoint)
        {
            // Ctrl held on the last input ends the block drop without doing anything.
            if (this.LastInput.Control)
            {
                return;
            }

            DesignerDragTool dTool = this.Tool as DesignerDragTool;
            // The offset is the drop point minus the drag start point; starting at (100,100) and
            // dropping at (130,90) gives (30,-10).
            PointF DragOffsetPoint = new PointF(docPoint.X - dTool.StartDocPoint.X, docPoint.Y - dTool.StartDocPoint.Y);

            //選択しているオブジェクトの中でブロックの外側にあるもの
            // NWKで処理が必要なもの。

            //Blockの中であるオブジェクトからオブジェクトにつないでいるリンクは無いが、Blockの外であるオブジェクトからリンクがある場合では
            //Block化と同じような処理の共通化
            GoCollection objs = new GoCollection();
            // Only top-level selected objects not yet inside the block are collected.
            // ComponentBlocks are excluded because a block cannot hold another block.
            foreach (GoObject obj in this.Selection)
            {
                IDesignerObject dgobj = obj as IDesignerObject;
                if (null != dgobj)
                {
                    //ブロックの中にまだ入っていない上位オブジェクト
                    //またはAUTO側とつながったコンポーネントブロックインターフェース
                    //ブロックの中にブロックはおけないのでコンポーネントブロックは除外
                    if (dgobj.IsTopObject && false == block.Contains(obj) && false == (obj is ComponentBlock))
                    {
                        //ブロックの外側からブロックに入れる
                        objs.Add(obj);
                    }
                }
            }

            // If any such objects exist, the move is sent to the sequencer. Otherwise only objects
            // already in the block moved, and the base drop handles them locally.
            if (0 < objs.Count)
            {
                //オブジェクトの移動はブロック内に入るか、シート内に移動するかでUndoの引数が違って、それの共通化ができていないのでアンドゥができても
                //リドゥができない問題が発生する
                //ブロック内に抜けていくオブジェクトから接続しているリンクの先情報を取得する
                //前は接続しているリンク毎に、その先を記録していた。リンクで作られるHDLや解析でEAWが出るため、
                //出力の方向で記録する
                List<Dictionary<string, object>> expInfoAry = new List<Dictionary<string, object>>();
                foreach (GoObject o in objs)
                {
                    GoNode node = o as GoNode;
                    if (null == node)
                    {
                        continue;
                    }

                    foreach (IGoLink gLink in node.Links)
                    {
                        // The direct cast requires every link on these nodes to be a DesignerLink.
                        DesignerLink dLink = (DesignerLink)gLink;

                        //片方はオブジェクトの外にある
                        //リンクをまたがないのでどちらかが選択オブジェクト外に存在していればいい
                        if (!objs.Contains(dLink.ToNode as GoNode) || !objs.Contains(dLink.FromNode as GoNode))
                        {
                            Port sp = dLink.FromPort as Port;
                            Port ep = dLink.ToPort as Port;

                            //Portはキャスト出来そうだが、そうしないのは過去の経緯
                            //この引数はDesignerPortでなくてはならない
                            if (null != sp && null != ep)
                            {
                                //RFPGがリンクを外した場合に必ず行われる処理

                                ProcessorComponentNode procNode = null;
                                // The search walks from the link's source to a component port. If
                                // no component lies upstream, the link contributes no entry.
                                Port beforeCPt = this.SearchFromConnectedComponentPort(sp);
                                if (null != beforeCPt)
                                {
                                    //送信側がコンポーネントにつながっていた
                                    procNode = beforeCPt.ParentNode as ProcessorComponentNode;
                                    if (null != procNode)
                                    {
                                        //処理順番の関係でリンクからポートに置き換えて、HDL系＞副対象（切り替えスイッチ）の
                                        //向きが実際のリンクの接続方向ではなく、ポートから見たリンクの方向
                                        //つまり、ポートがDirection.LEFTなら逆にループバックタイプはRIGHTに切り替える必要がある
                                        //ポートから見たリンクの向き

                                        //受信側リストループ
                                        List<Port> afterCPts = this.SearchToConnectedComponentPort(ep);
                                        // Each downstream component port reached from the link's
                                        // end gives one entry, holding the component addresses and
                                        // port ids of both ends.
                                        foreach (Port afCpt in afterCPts)
                                        {
                                            ProcessorComponentNode afterNode = afCpt.ParentNode as ProcessorComponentNode;
                                            if (null != afterNode)
                                            {
                                                Dictionary<string, object> edInfo = new Dictionary<string, object>();
                                                edInfo.Add("from_cpt", procNode.ComponentAddress);
                                                edInfo.Add("from_cpt_port", beforeCPt.PortID);
                                                edInfo.Add("to_cpt", afterNode.ComponentAddress);
                                                edInfo.Add("to_cpt_port", afCpt.PortID);
                                                if (!expInfoAry.Contains(edInfo))
                                                {
                                                    expInfoAry.Add(edInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //移動前の状態記録・アンドゥ・リドゥで通るときの引数
                //sheet_uniq_id   動作前のシートUID
                //dev_uniq_id     動作前のデバイスUID
                //obj             移動先ブロック
                //objs            リンクを解析するために保存したブロックの外のオブジェクト
                //view            スレッドからビュー操作で使うビュー
                Dictionary<string, object> infoIfDragMove = new Dictionary<string, object>();
                // Parameters for "seqcmd_objects_move_to_group": sheet and device ids, target
                // block, moved objects and this view.
                infoIfDragMove.Add("sheet_uniq_id", this.UniqueID);
                infoIfDragMove.Add("dev_uniq_id", this.DeviceUID);
                infoIfDragMove.Add("obj", block);
                infoIfDragMove.Add("objs", objs);
                infoIfDragMove.Add("view", this);
                // cursor_point carries the drag offset as a DesignerPoint string, not an absolute
                // position.
                infoIfDragMove.Add("cursor_point", DesignerPoint.SimpleString(DragOffsetPoint));

                //デバイス自由構成へのブロックへの移動は、内部からの要求にてスレッドに通知・OESを経由し存在をThreadManagerに伝達
                // ※無理だった場合はアンドゥ・リドゥの要求時にてスレッドに通知・OESを経由しThreadManagerに伝達
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_move_to_group", infoIfDragMove, expInfoAry, this);
                // The sequencer carries out the move, so no local drop is done on this path.
                return;
            }
            else
            {
                // The base drop and the block resize share one transaction, so the move and the
                // new bounds undo together.
                this.StartTransaction();
                {
                    //通常ドロップ
                    base.DoInternalDrop(evt);

                    //ブロックの大きさを再計算
                    block.AdjustmentBounds(this);
                }
                // The name given here is the undo label for the move inside the block.
                this.FinishTransaction("object move to component block");

                //選択再描画
                this.SelectObject();
                return;
            }
        }

        /// <summary>
        /// 自由構成エディターのオブジェクト移動＞シートへのドロップ処理
        /// </summary>
        /// <param name="evt">マウスイベント</param>
        /// <param name="docPoint">ドキュメント上での位置</param>
        protected void DoInternalDropToSheet(DragEventArgs evt, PointF docPoint)
        {
            // The offset is computed the same way as for the block drop: drop point minus drag
            // start point.
            DesignerDragTool dTool = this.Tool as DesignerDragTool;
            PointF DragOffsetPoint = new PointF(docPoint.X - dTool.StartDocPoint.X, docPoint.Y - dTool.StartDocPoint.Y);

            //ブロックから出ていくオブジェクトの取得
            GoCollection objs = new GoCollection();
            foreach (GoObject obj in this.Selection)
            {
                //シートに存在するもののみ関係してくる
                if (null != obj.Parent)
                {
                    IDesignerObject dgobj = obj as IDesignerObject;
                    if (null != dgobj)
                    {
                        //ブロックの外に出たオブジェクトが、リンクではない=リンクは抜けたオブジェクトによって規制を受けるので特別に処理したい
                        //オブジェクト内部に自分があるかを探す
                        if (dgobj.IsTopObject)
                        {
                            bool isInSelection = false;
                            // Parents are walked upward, and an object with any selected ancestor
                            // moves with that ancestor rather than on its own. For example, a
                            // block selected together with one of its children lists only the
                            // block.
                            for (GoObject par = obj.Parent; null != par; par = par.Parent)
                            {
                                if (this.Selection.Contains(par))
                                {
                                    isInSelection = true;
                                    break;
                                }
                            }

                            if (!isInSelection)
                            {
                                //ブロックの中からブロックの外に出ていく
                                objs.Add(obj);
                            }
                        }
                    }
                }
            }

            if (0 < objs.Count)
            {
                //ブロック内に抜けていくオブジェクトから接続しているリンクの先情報を取得する
                //前は接続しているリンク毎に、その先を記録していた。リンクで作られるHDLや解析でEAWが出るため、
                //出力の方向で記録する
                List<Dictionary<string, object>> expInfoAry = new List<Dictionary<string, object>>();
                foreach (GoObject o in objs)
                {
                    GoNode node = o as GoNode;
                    if (null == node)
                    {
                        continue;
                    }

                    // Every link on the leaving nodes is checked, using the same boundary test as
                    // the block drop.
                    foreach (IGoLink gLink in node.Links)
                    {
                        DesignerLink dLink = (DesignerLink)gLink;

                        //片方はオブジェクトの外にある
                        //リンクをまたがないのでどちらかが選択オブジェクト外に存在していればいい
                        if (!objs.Contains(dLink.ToNode as GoNode) || !objs.Contains(dLink.FromNode as GoNode))
                        {
                            //情報コレクションデータ
                            //取得部分サクセスの取得じゃない。リンクをトラッキングしてまで情報を集めないが、ここは頑張る
                            Dictionary<string, object> expInfo = new Dictionary<string, object>();

                            Port sp = dLink.FromPort as Port;
                            Port ep = dLink.ToPort as Port;

                            //Portはキャスト出来そうだが、そうしないのは過去の経緯
                            //この引数はDesignerPortでなくてはならない
                            if (null != sp && null != ep)
                            {
                                //RFPGがリンクを外した場合に必ず行われる処理

                                ProcessorComponentNode procNode = null;
                                // Component-to-component entries are built exactly as in the block
                                // drop.
                                Port beforeCPt = this.SearchFromConnectedComponentPort(sp);
                                if (null != beforeCPt)
                                {
                                    //送信側がコンポーネントにつながっていた
                                    procNode = beforeCPt.ParentNode as ProcessorComponentNode;
                                    if (null != procNode)
                                    {
                                        //処理順番の関係でリンクからポートに置き換えて、HDL系＞副対象（切り替えスイッチ）の
                                        //向きが実際のリンクの接続方向ではなく、ポートから見たリンクの方向
                                        //つまり、ポートがDirection.LEFTなら逆にループバックタイプはRIGHTに切り替える必要がある
                                        //ポートから見たリンクの向き

                                        //受信側リストループ
                                        List<Port> afterCPts = this.SearchToConnectedComponentPort(ep);
                                        foreach (Port afCpt in afterCPts)
                                        {
                                            ProcessorComponentNode afterNode = afCpt.ParentNode as ProcessorComponentNode;
                                            if (null != afterNode)
                                            {
                                                Dictionary<string, object> edInfo = new Dictionary<string, object>();
                                                edInfo.Add("from_cpt", procNode.ComponentAddress);
                                                edInfo.Add("from_cpt_port", beforeCPt.PortID);
                                                edInfo.Add("to_cpt", afterNode.ComponentAddress);
                                                edInfo.Add("to_cpt_port", afCpt.PortID);
                                                if (!expInfoAry.Contains(edInfo))
                                                {
                                                    expInfoAry.Add(edInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Each boundary-crossing link also adds an entry holding the moving
                            // object under obj. A node with two outside links therefore adds at
                            // least two such entries, alongside any connection entries.
                            expInfo.Add("obj", o);
                            expInfoAry.Add(expInfo);
                        }
                    }
                }

                //移動前の状態記録・アンドゥ・リドゥで通るときの引数
                //sheet_uniq_id   動作前のシートUID
                //dev_uniq_id     動作前のデバイスUID
                //objs            リンクを解析するために保存したブロックの外のオブジェクト
                //view            スレッドからビュー操作で使うビュー
                //cursor_point    位置も記録しておきたい
                Dictionary<string, object> infoIfDragMove = new Dictionary<string, object>();
                // Parameters for "seqcmd_objects_move_to_sheet": there is no target object here,
                // only the objects leaving blocks, the ids, the view and the offset.
                infoIfDragMove.Add("sheet_uniq_id", this.UniqueID);
                infoIfDragMove.Add("dev_uniq_id", this.DeviceUID);
                infoIfDragMove.Add("objs", objs);
                infoIfDragMove.Add("view", this);
                infoIfDragMove.Add("cursor_point", DesignerPoint.SimpleString(DragOffsetPoint));

                //デバイス自由構成へのブロックからの移動は、内部からの要求にてスレッドに通知・OESを経由し存在をThreadManagerに伝達
                // ※無理だった場合はアンドゥ・リドゥの要求時にてスレッドに通知・OESを経由しThreadManagerに伝達
                SequencerInstance.instance().Request(GuidCreator.NewGuid(), "seqcmd_objects_move_to_sheet", infoIfDragMove, expInfoAry, this);
                // The sequencer performs the move, so no base drop runs on this path.
                return;
            }
            else
            {
                //通常ドロップ
                base.DoInternalDrop(evt);

                //選択再描画
                this.SelectObject();
                // Drops with nothing leaving a block go to the base handler, and SelectObject
                // redraws the selection afterwards.
                return;
            }
        }

        /// <summary>
        /// コントロールキーを押して制御情報のドラッグをする場合のシーケンス
        /// </summary>
        /// <param name="evt">ドラッグイベント情報</param>
        protected override void DoObjectDrag(DragEventArgs evt)
        {
            //evtはどのように引数に入っているか
            if (null == evt)
            {
                // A missing event or missing data leaves the effect as it was.
                return;
            }

            if (null == evt.Data)
            {
                return;
            }

            //渡すときに変換したデータから取得するためSTRにする
            string dString = evt.Data.GetData(DataFormats.StringFormat) as string;

            // pattern, infoList and canDrop are outputs of fromDragString; their starting values
            // matter only if it leaves them untouched.
            int pattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool canDrop = true;

            // A string that fromDragString cannot parse ends the drag handling without changing
            // the effect.
            if (false == PVCDragStringConverter.fromDragString(ref pattern, ref infoList, ref canDrop, dString))
            {
                return;
            }

            //フラグの全体チェックはパターンの判定よりも上で行ったほうがいい
            if (false == canDrop)
            {
                // A false canDrop flag stops before the pattern is even looked at.
                return;
            }

            //実行できるかどうか
            if (this.ExecDrag(pattern, infoList, new Point(evt.X, evt.Y)))
            {
                // Copy is OR'ed onto the existing effect, whereas a refusal replaces the effect
                // with None.
                evt.Effect |= DragDropEffects.Copy;
            }
            else
            {
                evt.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// コントロールキーを押して制御情報のドロップをする場合のシーケンス
        /// </summary>
        /// <param name="dragInfo">ドラッグ情報</param>
        protected override void DoObjectDropEvent(DragInfo dragInfo)
        {
            //drop処理も同じように
            if (null == dragInfo)
            {
                return;
            }

            if (null == dragInfo.Data)
            {
                return;
            }

            //渡すときに変換したデータから取得するためSTRにする
            string dString = dragInfo.Data.ToString();

            // The payload is read through ToString here, whereas the drag path uses GetData with
            // StringFormat. Parsing and the canDrop check are otherwise the same.
            int pattern = 0;
            List<Dictionary<string, object>> infoList = new List<Dictionary<string, object>>();
            bool canDrop = true;

            if (false == PVCDragStringConverter.fromDragString(ref pattern, ref infoList, ref canDrop, dString))
            {
                return;
            }

            //フラグの全体チェックはパターンの判定よりも上で行ったほうがいい
            if (false == canDrop)
            {
                return;
            }

            // ExecDrop's result is not used, and the drop runs at the cursor point recorded in
            // dragInfo.
            this.ExecDrop(pattern, infoList, dragInfo.CursorPoint);
        }

        /// <summary>
        /// ドラッグ処理の実行
        /// </summary>
        /// <param name="dragPattern">ドラッグパターン</param>
        /// <param name="infoList">コンテンツデータ</param>
        /// <param name="cursorPoint">カーソルポイント</param>
        protected virtual Boolean ExecDrag(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            //PVD側のコントロール依存コントロールの実行処理制限を参考に

            //オーバーライドしなかったら共通で規格化するところ
            bool retFlg = true;
            // Only pattern 0, adding objects, is recognized. Any other pattern refuses the drag
            // unless a subclass overrides this method.
            if (0 == dragPattern)
            {
                retFlg = this.ExecDragAddObjects(infoList, cursorPoint);
            }
            else
            {
                // 不明値
                retFlg = false;
            }

            return retFlg;
        }

        /// <summary>
        /// ドラッグ処理のオブジェクト追加の場合の実行
        /// </summary>
        /// <param name="infoList">コンテンツデータ</param>
        /// <param name="cursorPoint">カーソルポイント</param>
        private Boolean ExecDragAddObjects(List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            //データなしで実行は意味無し
            if (0 == infoList.Count)
            {
                // An empty info list refuses the drag.
                return false;
            }

            //許可された部品であるか(データと口とがあうか)
            List<String> infoKeys = new List<String>();

            //データ取得をここで一括して行う
            foreach (Dictionary<string, object> dictObj in infoList)
            {
                //情報はすべてストリングでいれてあるので取得
                Dictionary<string, object> info = dictObj as Dictionary<string, object>;
                if (null == info)
                {
                    // A null entry in the list refuses the whole drag.
                    return false;
                }

                // Every entry must contain object_db_key. A missing key makes the indexer throw,
                // and a null value fails on ToString.
                infoKeys.Add(info["object_db_key"].ToString());
            }

            //実行時かどうかで警告とかいる
            if (false == this.CanAddObjects(infoKeys, false))
            {
                // The collected keys go to CanAddObjects with false as the second argument; its
                // answer alone decides whether the drag is allowed.
                return false;
            }

            return true;
        }

        /// <summary>
        /// ドロップ終了処理の実行
        /// </summary>
        /// <param name="dragPattern">ドラッグパターン</param>
        /// <param name="infoList">コンテンツデータ</param>
        /// <param name="cursorPoint">カーソルポイント</param>
        protected virtual Boolean ExecDrop(int dragPattern, List<Dictionary<string, object>> infoList, Point cursorPoint)
        {
            //PVD側のコントロール依存コントロールの実行処理制限を参考に

            //オーバーライドしなかったら共通で規格化するところ
            bool retFlg = true;
            // Dispatches the same way as ExecDrag: pattern 0 goes to ExecDropAddObjects and any
            // other value returns false.
            if (0 == dragPattern)
            {
                retFlg = this.ExecDropAddObjects(infoList, cursorPoint);
            }
            else
            {
                // 不明値
                retFlg = false;
            }

            return retFlg;
        }
    }
}
