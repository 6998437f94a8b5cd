/*
 * Decides which editing commands the diagram view currently allows, and also moves pasted content
 * into place, limits the scroll position and shows port tooltips. Nearly every check reads the
 * same three gates from shared state: whether the device's LocalDatabase reports an online system,
 * whether the global application is in setup display, and whether the current Selection holds
 * protected objects. Each command then adds its own test over the selected objects. The Judgement
 * methods return plain booleans for menu items, while the Can* overrides put the same gates in
 * front of the GoView permission checks and let the base class decide last.
 * PasteObjectLocationPreset works on a separate DiagramDoc: it detaches the links, moves the
 * nodes, then reattaches the links with shifted stroke points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

using Northwoods.Go;
using Northwoods.Go.Draw;

using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
    public partial class DiagramView : GoDrawView
    {
        /// <summary>
        /// ペーストしたオブジェクトの座標を指定値に移動させる
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="resetLocation"></param>
        /// <returns></returns>
        private bool PasteObjectLocationPreset(DiagramDoc doc, PointF resetLocation)
        {
            // Shifts every object in doc by one common offset so that the document's most top-left
            // object point lands on resetLocation. Links are detached first and their shifted
            // geometry is saved, nodes and text nodes are moved next, and the links are reattached
            // last. The result starts as true and nothing below sets it to false.
            bool ret = true;

            // 配置済オブジェクト群の左上に一番近い座標を基準とした場合のPaste対象の
            // オブジェクトの移動値を算出する
            PointF targetPoint = doc.GetMostLeftTopObjectPoint();
            // The offset is the old reference point minus the target, and every position below
            // subtracts it. Example: reference (300,200) and resetLocation (100,50) give normPoint
            // (200,150), so an object at (320,260) ends up at (120,110).
            PointF normPoint = new PointF(targetPoint.X - resetLocation.X, targetPoint.Y - resetLocation.Y);
            // The offset itself is snapped, not each object. Snapping one shared offset keeps the
            // spacing between pasted objects unchanged while grid-aligned content stays on the
            // grid.
            if (SheetContains(normPoint))
            {
                // 表示領域面内にあったものは補正を行う
                normPoint = Designer.Memory.GlobalDatabaseInstance.instance().Sheet.SnapToGrid ? base.FindNearestGridPoint(normPoint) : normPoint;
            }

            // DiagramLinkを切り離し、Listから参照できるように個別処理とする
            Dictionary<GoLabeledLink, PointF> preset_LL_Location = new Dictionary<GoLabeledLink, PointF>();
            // Three maps keyed by link: the shifted link location, the shifted stroke points, and
            // the original from/to ports. They let the last loop rebuild each link after the nodes
            // have moved.
            Dictionary<GoLabeledLink, PointF[]> preset_LL_StrkPt = new Dictionary<GoLabeledLink, PointF[]>();
            Dictionary<GoLabeledLink, KeyValuePair<IGoPort, IGoPort>> preset_LL_Ends = new Dictionary<GoLabeledLink, KeyValuePair<IGoPort, IGoPort>>();
            List<GoObject> preset_SS_copies = new List<GoObject>();
            // Splits the document into links, handled by the maps above, and every other object,
            // collected in preset_SS_copies. Each object is enumerated once, so Dictionary.Add
            // never meets a duplicate key here.
            foreach (GoObject obj in doc)
            {
                if (obj is DiagramLink)
                {
                    DiagramLink dl = obj as DiagramLink;

                    // Copies every stroke point shifted by the same offset. A link with no points
                    // yields an empty array, which is restored as-is later.
                    PointF[] Points = new PointF[dl.RealLink.PointsCount];
                    for (int i = 0; i < dl.RealLink.PointsCount; i++)
                    {
                        PointF point = dl.RealLink.GetPoint(i);
                        point = new PointF( point.X - normPoint.X, point.Y - normPoint.Y);
                        Points[i] = point;
                    }
                    PointF aPoint = dl.RealLink.Location;
                    // The link's own location gets the same shift as its points, so that point
                    // data and location stay consistent when both are restored.
                    PointF bPoint = new PointF(aPoint.X - normPoint.X, dl.RealLink.Location.Y - normPoint.Y);

                    preset_LL_Location.Add(dl, bPoint);
                    preset_LL_StrkPt.Add(dl, Points);
                    // The ports are saved before they are cleared. Clearing them detaches the link
                    // from its nodes, so the node moves in the next loop act on the nodes alone;
                    // the final loop puts the saved ports back.
                    preset_LL_Ends.Add(dl, new KeyValuePair<IGoPort, IGoPort>(dl.FromPort, dl.ToPort));
                    dl.FromPort = null;
                    dl.ToPort = null;
                }
                else
                {
                    // Every object that is not a DiagramLink lands here, including objects of
                    // types that the next loop does not move.
                    preset_SS_copies.Add(obj);
                }
            }

            // Maps each non-link object to the gap between the location it was moved to and where
            // its visible part (icon or text shape) ended up. The link loop uses this gap to move
            // a link by the same amount as its from-node.
            Dictionary<GoObject, PointF> preset_LL_Local = new Dictionary<GoObject, PointF>();
            foreach (GoObject c in preset_SS_copies)
            {
                PointF vRectPoint = PointF.Empty;
                PointF aPoint = c.Location;
                // bPoint is the shifted location this object should take.
                PointF bPoint = new PointF(aPoint.X - normPoint.X, c.Location.Y - normPoint.Y);
                if (c is IDiagramNode)
                {
                    IDiagramNode idn = c as IDiagramNode;
                    // RelocationOffset places the node near bPoint and may adjust it. Measuring
                    // the icon afterwards captures that adjustment. Example: bPoint (120,110) and
                    // the icon ending at (128,114) give vRectPoint (8,4).
                    idn.RelocationOffset(bPoint, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    aPoint = idn.Icon.Location;
                    vRectPoint = new PointF(aPoint.X - bPoint.X, idn.Icon.Location.Y - bPoint.Y);
                }
                else if (c is DiagramTextNode)
                {
                    DiagramTextNode dtn = c as DiagramTextNode;
                    // Same measurement for text nodes, using the text shape's location instead of
                    // an icon.
                    dtn.RelocationOffset(bPoint, this);
                    aPoint = (dtn.Shape as GoObject).Location;
                    vRectPoint = new PointF(aPoint.X - bPoint.X, (dtn.Shape as GoObject).Location.Y - bPoint.Y);
                }
                // Objects that are neither IDiagramNode nor DiagramTextNode are not moved here and
                // record a zero gap.
                preset_LL_Local.Add(c, vRectPoint);
            }

            // ロケーションの指定はGoNodeは同期区分連動の移動になるので、ここでの設定はなくてもよい。
            // ここでの指定が必要なのは、リンクの場合のみ
            foreach (KeyValuePair<GoLabeledLink, PointF> kv in preset_LL_Location)
            {
                // Entries in preset_LL_Location were added only for DiagramLink objects, so each
                // entry here is rebuilt from the matching data in the other two maps.
                GoObject obj = kv.Key;
                if (obj is DiagramLink)
                {
                    DiagramLink dl = obj as DiagramLink;
                    PointF vLocation = kv.Value;

                    PointF[] vStrkPt = preset_LL_StrkPt[dl];
                    KeyValuePair<IGoPort, IGoPort> vEnds = preset_LL_Ends[dl];

                    // 始点と終点を移動
                    PointF vRectPoint = PointF.Empty;
                    // The gap is taken from the top-level object that owns the from-port. If there
                    // is no from-port, no node, or that object is not in the map, TryGetValue
                    // leaves vRectPoint at (0,0) and the link keeps its plain shifted location.
                    if (vEnds.Key != null && vEnds.Key.Node != null)
                    {
                        preset_LL_Local.TryGetValue(vEnds.Key.Node.GoObject.TopLevelObject, out vRectPoint);
                    }
                    {
                        // Routing stays suspended while the ports are reattached and the points
                        // restored. Otherwise reattaching a port could recompute the route before
                        // the saved stroke is put back. It is switched off again once the link is
                        // complete.
                        doc.SuspendsRouting = true;
                        dl.FromPort = vEnds.Key;
                        dl.ToPort = vEnds.Value;
                        // The restored stroke already carries the common offset.
                        dl.RealLink.SetPoints(vStrkPt);                                 // 線分情報復元
                        (dl.RealLink as GoObject).Location = new PointF(vLocation.X + vRectPoint.X, vLocation.Y + vRectPoint.Y);
                        doc.SuspendsRouting = false;
                    }
                }
            }

            // Always true when the method finishes.
            return ret;
        }

        /// <summary>
        /// 座標値制限
        /// </summary>
        /// <param name="p">PoinF構造体</param>
        public override PointF LimitDocPosition(PointF p)
        {
            // Limits a proposed top-left document position so that the visible area stays inside
            // VIEW_MIN_LOCATION..VIEW_MAX_LOCATION. vhm and vhv are the visible width and height
            // converted from pixels to document units.
            float vhm, vhv;

            // 表示可能エリアの取得
            vhm = this.DisplayRectangle.Width / this.DocScale;
            // Dividing by DocScale turns pixels into document units. Example: 800 pixels at
            // DocScale 2 show 400 document units.
            vhv = this.DisplayRectangle.Height / this.DocScale;

            // X表示領域外参照
            if (p.X + vhm >= DesignerDefVal.VIEW_MAX_LOCATION.X)
            {
                // Pulls the left edge back so the right edge stops at the maximum. Example: with
                // VIEW_MAX_LOCATION.X at 5000, vhm 400 and p.X 4700, the sum 5100 reaches the
                // limit and p.X becomes 5000 - 400 + 1 = 4601.
                p.X = DesignerDefVal.VIEW_MAX_LOCATION.X - vhm + 1;
            }
            else if (p.X <= DesignerDefVal.VIEW_MIN_LOCATION.X)
            {
                // Because of the else-if, the minimum is checked only when the right edge was
                // already within range.
                p.X = DesignerDefVal.VIEW_MIN_LOCATION.X;
            }

            // Y表示領域外参照
            if (p.Y + vhv >= DesignerDefVal.VIEW_MAX_LOCATION.Y)
            {
                // Same right/bottom rule for the vertical axis, using the visible height.
                p.Y = DesignerDefVal.VIEW_MAX_LOCATION.Y - vhv + 1;
            }
            else if (p.Y <= DesignerDefVal.VIEW_MIN_LOCATION.Y)
            {
                // Top edge limit, again checked only when the bottom edge fit.
                p.Y = DesignerDefVal.VIEW_MIN_LOCATION.Y;
            }

            // PointF is a struct passed by value, so the caller sees the limited position only
            // through this return value.
            return p;
        }

        /// <summary>
        /// オーバーライド Do tool tip object
        /// </summary>
        /// <param name="obj"></param>
        public override void DoToolTipObject(GoObject obj)
        {
            // Shows a tooltip only for diagram ports, and shows it once per port entered.
            // ToolTipPrevObject remembers the last object seen, so repeated calls for the same
            // port do not show the tip again. Without a ToolTip component nothing happens.
            if (ToolTip == null)
            {
                return;
            }

            if (obj == null)
            {
                // An empty caption clears any tip. Recording null means the next port entered,
                // even the same one as before, counts as new and gets shown.
                ToolTip.SetToolTip(this, "");
                ToolTipPrevObject = obj;
                return;
            }
            if (!(obj is DiagramPort))
            {
                // Any non-port object clears the tip and becomes the remembered object, so moving
                // back onto a port shows it again.
                ToolTip.SetToolTip(this, "");
                ToolTipPrevObject = obj;
            }
            else if (obj != ToolTipPrevObject)
            {
                // The tip is anchored at the port's right edge in document coordinates. Example: a
                // port at (100,40) with width 10 anchors at (110,40).
                PointF aPoint = obj.Location;
                aPoint.X += obj.Width;
                Point bPoint = ConvertDocToView(aPoint);
                // After conversion to view pixels, the anchor moves right by half the cursor width
                // so the tip does not sit under the pointer. A 32-pixel cursor adds 16 pixels.
                bPoint.X += this.Cursor.Size.Width / 2;

                // The port supplies its own text through GetToolTip, and the tip is shown for 1500
                // milliseconds.
                this.ToolTip.Show(obj.GetToolTip(this), this, bPoint, 1500);
                ToolTipPrevObject = obj;
            }
        }

        /// <summary>
        /// ユーザブロック作成メニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableCreateUserBlock()
        {
            // The three gates are computed once and handed to each node's own rule. The result is
            // true only when the loop breaks on a qualifying object, so it means that at least one
            // top-level selected object allows a user block. An empty selection gives false.
            bool ret = false;

            // 編集禁止状態の時
            bool vhOnline = Utility.isOnlineSystem(this.Device.Parent as LocalDatabase);
            // メモリ表示の時
            bool vhSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            bool isProtected = Utility.isProtectedSelection(this.Selection, true);

            foreach (GoObject gObj in this.Selection)
            {
                // Only top-level objects count; objects that have a parent inside a group are
                // skipped.
                if (gObj.Parent == null)
                {
                    if (gObj is IDiagramNode)
                    {
                        IDiagramNode diaObj = gObj as IDiagramNode;
                        // A refusing node just continues the scan, so a later node or text node
                        // can still turn the result true.
                        ret = diaObj.CanCreateUserBlock(vhOnline, vhSetup, isProtected);
                        if (!ret)
                        {
                            // ret is false here, so a refusal does not override an earlier true,
                            // which would already have broken out of the loop.
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (gObj is DiagramTextNode)
                    {
                        // A text node qualifies only when the system is not online, setup display
                        // is off and the selection is not protected. Links and other object types
                        // never qualify.
                        if (!vhOnline)
                        {
                            if (!vhSetup)
                            {
                                if (!isProtected)
                                {
                                    ret = true;
                                    break;      // ユーザブロック可能なオブジェクトを見つけたのでループアウト
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// ユーザブロック解除メニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableUnpackUserBlock()
        {
            // Each gate returns false at once, before the selection is scanned. After the gates,
            // the result is true when any selected DiagramUserBlockNode has Protect off.
            bool ret = false;

            // システムオンラインの場合
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            foreach (GoObject gObj in this.Selection)
            {
                // Unlike the create check, this does not require the object to be top-level.
                if (gObj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode vBufUBNode = gObj as DiagramUserBlockNode;
                    if (!vBufUBNode.Protect)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// CPTカード、CPTカードユニットをエディタで編集メニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableCptEditor()
        {
            // Without a Device the command is unavailable. Two passes follow: the first vetoes the
            // whole selection, the second looks for a node that allows the editor.
            bool ret = false;

            // リモート無の場合
            if (Device == null)
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているCPT設定編集テーブルを起動可能なもの(SD-MAC,VU-MAC)
            // が混じっているかどうか
            foreach (GoObject gObj in this.Selection)
            {
                // Any selected object whose lock mode value is 2 disables the command at once,
                // even if other objects would qualify.
                int vAssign = Utility.GetLockModeForSystemEditor(gObj);
                if (vAssign == 2)
                {
                    return ret;
                }
            }

            foreach (GoObject gObj in this.Selection)
            {
                // Only DiagramNode objects with a nonzero RmtBit are considered; all other objects
                // are skipped.
                if (gObj is DiagramNode)
                {
                    DiagramNode vBufDNode = gObj as DiagramNode;
                    if ((vBufDNode.Category.RmtBit != 0))
                    {
                        // A node without a slot entry enables the command immediately. A node with
                        // a slot entry is judged by the card in that slot.
                        if (vBufDNode.Component.Ditail.ContainsKey("slot"))
                        {
                            // With no cards, this node is skipped and the scan continues with the
                            // next node.
                            if (Device.Cards.Count != 0)
                            {
                                // The slot text is split at ':' and its first field is parsed as
                                // the card number. Example: "3:1" gives 3. A first field that is
                                // not an integer makes int.Parse throw FormatException.
                                String[] vStrSlot = vBufDNode.Component.Ditail["slot"].ToString().Split(':');
                                int vNoSlot = int.Parse(vStrSlot[0]);
                                foreach (Card vBufCard in Device.Cards)
                                {
                                    // The first card with that number decides. If no card matches,
                                    // ret stays false.
                                    if (vBufCard.No == vNoSlot)
                                    {
                                        if (vBufCard.Name != "")
                                        {
                                            ret = true;
                                        }
                                        // Only a card with a non-empty Name enables the editor;
                                        // either way the card search ends here.
                                        break;
                                    }
                                }
                                // The outer loop also ends here, so only the first slot-bearing
                                // node decides; later nodes are not checked.
                                break;
                            }
                        }
                        else
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 切り取りメニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableCut()
        {
            // Same pattern as the user block check, but it scans every selected object, not only
            // top-level ones, and asks each node's CanCut rule. The result is true only when some
            // object qualifies.
            bool ret = false;

            // 編集禁止状態の時
            bool vhOnline = Utility.isOnlineSystem(this.Device.Parent as LocalDatabase);
            // メモリ表示の時
            bool vhSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            bool isProtected = Utility.isProtectedSelection(this.Selection, true);

            // 空きスロットや、未選択が混じっていた場合は常時不可とする
            foreach (GoObject gObj in this.Selection)
            {
                if (gObj is IDiagramNode)
                {
                    IDiagramNode diaObj = gObj as IDiagramNode;
                    // A refusing node does not end the scan; the first node that agrees does.
                    ret = diaObj.CanCut(vhOnline, vhSetup, isProtected);
                    if (!ret)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if(gObj is DiagramTextNode)
                {
                    // Text nodes follow the gates directly: not online, not in setup display, not
                    // protected. Other object types, links included, are ignored.
                    if (!vhOnline)
                    {
                        if (!vhSetup)
                        {
                            if (!isProtected)
                            {
                                ret = true;
                                break;      // ユーザブロック可能なオブジェクトを見つけたのでループアウト
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// コピーメニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableCopy()
        {
            // Copy ignores setup display: the node rule gets only the online and protected flags,
            // and text nodes need only those two. So copying stays possible in setup display,
            // unlike cut.
            bool ret = false;

            // 編集禁止状態の時
            bool vhOnline = Utility.isOnlineSystem(this.Device.Parent as LocalDatabase);
            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            bool isProtected = Utility.isProtectedSelection(this.Selection, true);

            // 空きスロットや、未選択が混じっていた場合は常時不可とする
            foreach (GoObject gObj in this.Selection)
            {
                if (gObj is IDiagramNode)
                {
                    IDiagramNode diaObj = gObj as IDiagramNode;
                    // As in the other checks, the first agreeing node sets true and breaks;
                    // refusing nodes are skipped.
                    ret = diaObj.CanCopy(vhOnline, isProtected);
                    if (!ret)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (gObj is DiagramTextNode)
                {
                    // Text node rule without the setup-display condition.
                    if (!vhOnline)
                    {
                        if (!isProtected)
                        {
                            ret = true;
                            break;      // ユーザブロック可能なオブジェクトを見つけたのでループアウト
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 貼り付けメニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnablePaste()
        {
            // Paste does not look at the selection or at protection. After the online and setup
            // gates, the clipboard alone decides.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            ret = IsExistFromClipboard();
            return ret;
        }

        /// <summary>
        /// 属性を貼り付けメニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnablePasteParameter()
        {
            // There is no online gate here, only setup display and protection. The command needs
            // clipboard content and at least one DiagramNode in the selection.
            bool ret = false;

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            // The selection is scanned only when the clipboard has content; otherwise false is
            // returned directly.
            ret = IsExistFromClipboard();
            if (ret)
            {
                // 選択オブジェクト内を走査し、DiagramNodeを見つけたら可となる
                bool bRet = false;
                foreach (GoObject gObj in this.Selection)
                {
                    if (gObj is DiagramNode)
                    {
                        bRet = true; break;
                    }
                }
                ret = bRet;
            }
            return ret;
        }

        /// <summary>
        /// 属性をユーザブロックへ貼り付けメニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnablePasteToUserBlock()
        {
            // Needs the online, setup and protection gates to pass, clipboard content, and at
            // least one selected user block that is expanded.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            ret = IsExistFromClipboard();
            if (ret)
            {
                // 選択オブジェクト内を走査し、DiagramUserBlockNodeがあるかを判断
                // DiagramUserBlockNodeは、展開されているもののみ対象とする
                bool bRet = false;
                foreach (GoObject gObj in this.Selection)
                {
                    if (gObj is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode vNest = gObj as DiagramUserBlockNode;
                        // A collapsed user block does not count, even though it is selected.
                        if (vNest.IsExpanded)
                        {
                            bRet = true; break;
                        }
                    }
                }
                ret = bRet;
            }
            return ret;
        }

        /// <summary>
        /// 重複作成メニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableDuplicate()
        {
            // Same rules as cut, with each node asked through CanDuplicate. Text nodes need all
            // three gates clear, and the first qualifying object ends the scan with true.
            bool ret = false;

            // 編集禁止状態の時
            bool vhOnline = Utility.isOnlineSystem(this.Device.Parent as LocalDatabase);
            // メモリ表示の時
            bool vhSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            bool isProtected = Utility.isProtectedSelection(this.Selection, true);

            foreach (GoObject gObj in this.Selection)
            {
                if (gObj is IDiagramNode)
                {
                    IDiagramNode diaObj = gObj as IDiagramNode;
                    ret = diaObj.CanDuplicate(vhOnline, vhSetup, isProtected);
                    if (!ret)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (gObj is DiagramTextNode)
                {
                    if (!vhOnline)
                    {
                        if (!vhSetup)
                        {
                            if (!isProtected)
                            {
                                ret = true;
                                break;      // ユーザブロック可能なオブジェクトを見つけたのでループアウト
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 削除メニュー用可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableDelete()
        {
            // Same pattern as cut, except that a selected DiagramLink also qualifies under the
            // text node rule, so a selection of only links can be deleted.
            bool ret = false;

            // 編集禁止状態の時
            bool vhOnline = Utility.isOnlineSystem(this.Device.Parent as LocalDatabase);
            // メモリ表示の時
            bool vhSetup = Utility.isShowSetup(GlobalDatabaseInstance.instance().Application);
            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            bool isProtected = Utility.isProtectedSelection(this.Selection, true);

            foreach (GoObject gObj in this.Selection)
            {
                if (gObj is IDiagramNode)
                {
                    IDiagramNode diaObj = gObj as IDiagramNode;
                    // The first node that allows deletion ends the scan; refusing nodes are
                    // skipped.
                    ret = diaObj.CanDelete(vhOnline, vhSetup, isProtected);
                    if (!ret)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (gObj is DiagramTextNode || gObj is DiagramLink)
                {
                    // Links and text nodes share the gate-only rule: not online, not in setup
                    // display, not protected.
                    if (!vhOnline)
                    {
                        if (!vhSetup)
                        {
                            if (!isProtected)
                            {
                                ret = true;
                                break;      // ユーザブロック可能なオブジェクトを見つけたのでループアウト
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// パラメータセットの追加メニューの可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableAddParameterSet()
        {
            // Protection is judged per object, not for the whole selection: protected objects are
            // skipped and the rest can still enable the command. A node qualifies through bit
            // value 2 of its category RmtBit. Example: RmtBit 3 gives 3 & 2 = 2 and qualifies,
            // while RmtBit 1 gives 0 and is skipped.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            foreach (GoObject gObj in this.Selection)
            {
                // オブジェクトがプロテクトされているかどうかの判定
                if (!Utility.isProtectedObject(gObj))
                {
                    if (gObj is DiagramNode)
                    {
                        DiagramNode vBufDesignerNode = gObj as DiagramNode;
                        // A node without the bit is skipped with continue, so a later object can
                        // still qualify.
                        if ((vBufDesignerNode.Category.RmtBit & 2) != 2)
                        {
                            continue;
                        }
                        ret = true;
                        break;
                    }
                    else if (gObj is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode vBufBlock_Ubn = gObj as DiagramUserBlockNode;
                        // For a user block, its inner nodes are checked with the same bit test;
                        // one match is enough.
                        foreach (GoObject vgBX in vBufBlock_Ubn.GetInObjects())
                        {
                            if ((vgBX != null) && (vgBX is DiagramNode))
                            {
                                DiagramNode vBuf_gBX = vgBX as DiagramNode;
                                if (vBuf_gBX != null)
                                {
                                    if ((vBuf_gBX.Category.RmtBit & 2) == 2)
                                    {
                                        ret = true;
                                        // This break leaves only the inner loop. The outer loop
                                        // keeps scanning, but ret is never reset, so the result
                                        // stays true.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// 部品リンクの追加メニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableAddComponentLink()
        {
            // Only setup display is gated here; online state does not matter. Unprotected nodes
            // qualify through bit value 262144 of Category.Assign. Example: Assign 262145 keeps
            // 262144 after the mask and qualifies, while Assign 1 does not.
            bool ret = false;

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            foreach (GoObject gObj in this.Selection)
            {
                // オブジェクトがプロテクトされているかどうかの判定
                if (!Utility.isProtectedObject(gObj))
                {
                    if (gObj is DiagramNode)
                    {
                        DiagramNode vBufDesignerNode = gObj as DiagramNode;
                        if ((vBufDesignerNode.Category.Assign & 262144) != 262144)
                        {
                            continue;
                        }
                        ret = true;
                        break;
                    }
                    else if (gObj is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode vBufBlock_Ubn = gObj as DiagramUserBlockNode;
                        // A user block qualifies when any of its inner DiagramNode objects has the
                        // Assign bit; as above, the break leaves only the inner loop.
                        foreach (GoObject vgBX in vBufBlock_Ubn.GetInObjects())
                        {
                            if ((vgBX != null) && (vgBX is DiagramNode))
                            {
                                DiagramNode vBuf_gBX = vgBX as DiagramNode;
                                if (vBuf_gBX != null)
                                {
                                    if ((vBuf_gBX.Category.Assign & 262144) == 262144)
                                    {
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 遠隔メニューの可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableAddRemote()
        {
            // システムがオンラインの場合
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                // An online system disables this command whatever is selected.
                return false;
            }

            // メモリ表示の時
            if ((Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) == true)
             && (Utility.isShowRemoteControlSetupListDialog(GlobalDatabaseInstance.instance().Application) != true))
            {
                // In setup display the command stays available only while the remote control setup
                // list dialog is shown.
                return false;
            }

            // The decision depends on the number of selected objects. One object is judged by its
            // own category bits or, for a user block, by its members. Several objects are pooled
            // and judged together. An empty selection returns false.
            bool ret = false;

            // 選択オブジェクトが単独数の場合
            if (this.Selection.Count == 1)
            {
                // 単独選択のオブジェクトがプロテクトされているかどうかの判定
                if (!Utility.isProtectedObject(this.Selection.Primary))
                {
                    // 単独選択のオブジェクトがDiagramNodeの場合
                    if (this.Selection.Primary is DiagramNode)
                    {
                        // A single node needs bit value 8 in Assign and bit value 1 or 2 in
                        // RmtBit. Example: Assign 8 with RmtBit 2 qualifies; Assign 4 does not,
                        // whatever RmtBit holds.
                        DiagramNode vBufDesignerNode = this.Selection.Primary as DiagramNode;
                        //遠隔で入力のIFブロック、または出力IFブロックの場合
                        if ((vBufDesignerNode != null)
                            && ((vBufDesignerNode.Category.Assign & 8) == 8)
                            && (((vBufDesignerNode.Category.RmtBit & 1) == 1)
                                || ((vBufDesignerNode.Category.RmtBit & 2) == 2)))
                        {
                            ret = true;
                        }
                    }
                    else
                    // 単独選択のオブジェクトがDiagramUserBlockNodeの場合
                    if (this.Selection.Primary is DiagramUserBlockNode)
                    {
                        DiagramUserBlockNode vBufBlock_Ubn = this.Selection.Primary as DiagramUserBlockNode;
                        // Collects the DiagramNode members of the selected user block; a block
                        // with none leaves the result false.
                        List<DiagramNode> vListNode = new List<DiagramNode>();
                        foreach (GoObject vgBX in vBufBlock_Ubn.GetInObjects())
                        {
                            if ((vgBX != null) && (vgBX is DiagramNode))
                            {
                                vListNode.Add(vgBX as DiagramNode);
                            }
                        }
                        if (0 < vListNode.Count)
                        {
                            int localCount = 0;
                            int remoteCount = 0;
                            List<DiagramNode> vBuf_listBX = new List<DiagramNode>();
                            foreach (DiagramNode vBuf_gBX in vListNode)
                            {
                                if (vBuf_gBX != null)
                                {
                                    DiagramNode bX = vBuf_gBX;
                                    // Each member is classified by its category ID, upper-cased
                                    // and compared with the fixed ID string. A match counts in
                                    // remoteCount, anything else in localCount. Upper-casing lets
                                    // an ID stored in lower case still match.
                                    String id = Utility.ToString(bX.GetCategory().ID).ToUpper();
                                    if (id != "{9E529452-0E52-4684-8439-4356DBA2A657}")
                                    {
                                        localCount++;
                                    }
                                    else
                                    {
                                        remoteCount++;
                                    }
                                    vBuf_listBX.Add(vBuf_gBX as DiagramNode);
                                }
                            }
                            // Three outcomes: only matching members give true, a mix of both kinds
                            // gives false, and only non-matching members fall through to the bit
                            // test below.
                            if ((localCount == 0) && (0 < remoteCount))
                            {
                                return true;
                            }
                            else if ((0 < localCount) && (0 < remoteCount))
                            {
                                return false;
                            }
                            else if (vBuf_listBX.Count > 0)
                            {
                                foreach (DiagramNode vBuf_gBX in vBuf_listBX)
                                {
                                    // Here a member needs Assign bit 8 together with RmtBit bit 1;
                                    // RmtBit bit 2 alone, which suffices for a single node, is not
                                    // enough. Example: members with RmtBit 2, 2 and 1, all with
                                    // Assign 8, qualify through the third.
                                    if ((vBuf_gBX.Category.Assign & 8) == 8)
                                    {
                                        if ((vBuf_gBX.Category.RmtBit & 1) == 1)
                                        {
                                            ret = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            // 選択オブジェクトが2個以上の場合
            if (this.Selection.Count > 1)
            {
                // For several objects, protected ones are skipped entirely and are not counted.
                // Counts and candidates from directly selected nodes and from user block members
                // are pooled into one decision. Objects of other types add nothing.
                int localCount = 0;
                int remoteCount = 0;
                List<DiagramNode> vListNode = new List<DiagramNode>();
                foreach (GoObject gObj in this.Selection)
                {
                    // オブジェクトがプロテクトされているかどうかの判定
                    if (!Utility.isProtectedObject(gObj))
                    {
                        if (gObj is DiagramNode)
                        {
                            DiagramNode vBufDesignerNode = gObj as DiagramNode;
                            // Same ID classification as for single user blocks.
                            String id = Utility.ToString(vBufDesignerNode.GetCategory().ID).ToUpper();
                            if (id != "{9E529452-0E52-4684-8439-4356DBA2A657}")
                            {
                                localCount++;
                            }
                            else
                            {
                                remoteCount++;
                            }
                            vListNode.Add(gObj as DiagramNode);
                        }
                        else if (gObj is DiagramUserBlockNode)
                        {
                            DiagramUserBlockNode vBufBlock_Ubn = gObj as DiagramUserBlockNode;
                            foreach (GoObject vgBX in vBufBlock_Ubn.GetInObjects())
                            {
                                if ((vgBX != null) && (vgBX is DiagramNode))
                                {
                                    DiagramNode vBuf_gBX = vgBX as DiagramNode;
                                    if (vBuf_gBX != null)
                                    {
                                        String id = Utility.ToString(vBuf_gBX.GetCategory().ID).ToUpper();
                                        if (id != "{9E529452-0E52-4684-8439-4356DBA2A657}")
                                        {
                                            localCount++;
                                        }
                                        else
                                        {
                                            remoteCount++;
                                        }
                                        // User block members join the same candidate list as
                                        // directly selected nodes.
                                        vListNode.Add(vBuf_gBX);
                                    }
                                }
                            }
                        }
                    }
                }
                // Same three outcomes as above: only matching IDs give true, mixed gives false,
                // and otherwise a candidate with Assign bit 8 and RmtBit bit 1 is required. If
                // every object was protected or of another type, the list is empty and the result
                // stays false.
                if ((localCount == 0) && (0 < remoteCount)) { return true; }
                else if ((0 < localCount) && (0 < remoteCount)) { return false; }
                else if (vListNode.Count > 0)
                {
                    // 遠隔で入力のIFブロック、または出力IFブロックの場合
                    foreach (DiagramNode vBuf_gBX in vListNode)
                    {
                        if ((vBuf_gBX.Category.Assign & 8) == 8)
                        {
                            if ((vBuf_gBX.Category.RmtBit & 1) == 1)
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 一番前に表示メニューの可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableBringToFront()
        {
            // Reordering needs the online, setup and protection gates clear and a non-empty
            // selection; object types are not inspected. Protection is checked with false as the
            // second argument, as in the other z-order, align and Can* checks, while the cut and
            // copy checks pass true.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return ret;
            }

            // With an empty selection the command stays off.
            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// 一番後ろに表示メニューの可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableSendToBack()
        {
            // Same gates and non-empty selection rule as bring to front.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクト内にプロテクトが設定されているものが混じっているかどうか
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return ret;
            }

            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// シグナルラベル下げメニュー可否判定
        /// </summary>
        /// <param name="selectObject">コンテキストメニュー起動時に右クリックしたオブジェクト</param>
        /// <returns></returns>
        public bool JudgementEnableLabelDownPorts(GoObject selectObject)
        {
            // selectObject is what was right-clicked, not the Selection, and null gives false. For
            // a port, its owning node judges that one port. For a node, its left ports are tried
            // first, then its right ports, and the first accepted port gives true.
            bool ret = false;

            // オブジェクトがない場合
            if (selectObject == null)
            {
                return ret;
            }

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            if (selectObject is DiagramPort)
            {
                // A port whose parent is not an IDiagramNode leaves the result false.
                IDiagramNode diaObj = selectObject.Parent as IDiagramNode;
                if (diaObj != null)
                {
                    ret = diaObj.CanSfsLblDownPort(selectObject as DiagramPort);
                }
            }
            else if(selectObject is IDiagramNode)
            {
                IDiagramNode diaObj = selectObject as IDiagramNode;
                // Stops at the first left port the node accepts.
                for (int i = 0; i < diaObj.LeftPortsCount; ++i)
                {
                    ret = diaObj.CanSfsLblDownPort(diaObj.GetLeftPort(i) as DiagramPort);
                    if (ret)
                    {
                        break;
                    }
                }
                if (!ret)
                {
                    // Right ports are tried only when no left port qualified. A node with no ports
                    // on either side gives false.
                    for (int i = 0; i < diaObj.RightPortsCount; ++i)
                    {
                        ret = diaObj.CanSfsLblDownPort(diaObj.GetRightPort(i) as DiagramPort);
                        if (ret)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// シグナルラベル上げメニュー可否判定
        /// </summary>
        /// <param name="selectObject">コンテキストメニュー起動時に右クリックしたオブジェクト</param>
        /// <returns></returns>
        public bool JudgementEnableLabelUpPorts(GoObject selectObject)
        {
            // Mirror of the label-down check, asking CanSfsLblUpPort instead: null gives false, a
            // port is judged alone, and a node is scanned left ports first, then right ports.
            bool ret = false;

            // オブジェクトがない場合
            if (selectObject == null)
            {
                return ret;
            }

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            if (selectObject is DiagramPort)
            {
                // A port whose parent is not an IDiagramNode leaves the result false.
                IDiagramNode diaObj = selectObject.Parent as IDiagramNode;
                if (diaObj != null)
                {
                    ret = diaObj.CanSfsLblUpPort(selectObject as DiagramPort);
                }
            }
            else if (selectObject is IDiagramNode)
            {
                IDiagramNode diaObj = selectObject as IDiagramNode;
                for (int i = 0; i < diaObj.LeftPortsCount; ++i)
                {
                    ret = diaObj.CanSfsLblUpPort(diaObj.GetLeftPort(i) as DiagramPort);
                    if (ret)
                    {
                        break;
                    }
                }
                // Right ports are consulted only after every left port has been refused.
                if (!ret)
                {
                    for (int i = 0; i < diaObj.RightPortsCount; ++i)
                    {
                        ret = diaObj.CanSfsLblUpPort(diaObj.GetRightPort(i) as DiagramPort);
                        if (ret)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// ばらしメニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableUnbundleWires()
        {
            // Needs the online, setup and protection gates clear and a non-empty selection; which
            // objects are selected is not examined.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// まとめメニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableBundleWires()
        {
            // Same gates and non-empty selection rule as the unbundle check.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// TR追加メニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableAddTR()
        {
            // Same gates and non-empty selection rule as the bundle checks.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, true))
            {
                return ret;
            }

            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 整列メニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableAlign()
        {
            // Adds one gate to the usual ones: the selection must lie on a single sheet. The
            // protection check uses false, as the z-order checks do, and an empty selection gives
            // false.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            // 選択オブジェクトが別シート間を跨っていた場合
            if (!Utility.isSelectedSingleSheet(this))
            {
                // A selection spread over several sheets cannot be aligned.
                return ret;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return ret;
            }

            if (0 < this.Selection.Count)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 元に戻すメニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableUndo()
        {
            // After the online and setup gates, the document's undo history decides.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            ret = this.Document.CanUndo();
            return ret;
        }
        /// <summary>
        /// やり直しメニュー可否判定
        /// </summary>
        /// <returns></returns>
        public bool JudgementEnableRedo()
        {
            // Same gates as undo, then the document's redo history decides.
            bool ret = false;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(this.Device.Parent as LocalDatabase))
            {
                return ret;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return ret;
            }

            ret = this.Document.CanRedo();
            return ret;
        }
        /// <summary>
        /// オーバライド オブジェクトへの挿入が可能かどうかの判定
        /// </summary>
        /// <returns></returns>
        public override bool CanInsertObjects()
        {
            // Without a device insertion is refused, as in CanEditObjects below.
            if (this.m_device == null)
            {
                return false;
            }
            // m_device is known to be non-null here; its parent cast may give null when it is not
            // a LocalDatabase.
            LocalDatabase localDB = this.m_device.Parent as LocalDatabase;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return false;
            }

            // The base view's own permission decides only after all local gates have passed.
            return base.CanInsertObjects();
        }
        /// <summary>
        /// オーバライド オブジェクトの移動が可能かどうかの判定
        /// </summary>
        /// <returns></returns>
        public override bool CanMoveObjects()
        {
            // Moving is refused without a device, when online, in setup display, or when the
            // selection contains protected objects; otherwise the base view decides.
            if (this.m_device == null)
            {
                return false;
            }
            LocalDatabase localDB = this.m_device.Parent as LocalDatabase;

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return false;
            }

            return base.CanMoveObjects();
        }
        /// <summary>
        /// オーバライド オブジェクトのリサイズが可能かどうかの判定
        /// </summary>
        /// <returns></returns>
        public override bool CanResizeObjects()
        {
            // Same gates as moving. Setup display is checked before online state here, which gives
            // the same result because each gate returns false.
            if (this.m_device == null)
            {
                return false;
            }
            LocalDatabase localDB = this.m_device.Parent as LocalDatabase;

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return false;
            }

            return base.CanResizeObjects();
        }
        /// <summary>
        /// オーバライド オブジェクトの再編集が可能かどうかの判定
        /// </summary>
        /// <returns></returns>
        public override bool CanReshapeObjects()
        {
            // Same gates as resizing, in the same order, before the base reshape permission.
            if (this.m_device == null)
            {
                return false;
            }
            LocalDatabase localDB = this.m_device.Parent as LocalDatabase;

            // メモリ表示の時
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                return false;
            }

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return false;
            }

            return base.CanReshapeObjects();
        }
        public override bool CanEditObjects()
        {
            // Unlike the other Can* overrides, editing also needs the global Application; without
            // it the method returns false before any other check.
            GlobalDatabase Gdb = GlobalDatabaseInstance.instance();
            Application app = Gdb.Application;
            if (app == null)
            {
                return false;
            }
            if (this.m_device == null)
            {
                // "リモート なし"の時はプッロトされているすべてのオブジェクトを編集させない
                return false;
            }
            // The device is known here; the parent cast may give null when it is not a
            // LocalDatabase.
            LocalDatabase localDB = this.m_device.Parent as LocalDatabase;


            // メモリ表示の時
            if (Utility.isShowSetup(app))
            {
                return false;
            }

            // 編集禁止状態の時
            if (Utility.isOnlineSystem(localDB))
            {
                return false;
            }

            // 選択オブジェクトがプロテクトされているかどうかの判定
            if (Utility.isProtectedSelection(this.Selection, false))
            {
                return false;
            }

            // Only after the setup, online and protection gates pass does the base view's own edit
            // permission decide.
            return base.CanEditObjects();
        }
    }
}
