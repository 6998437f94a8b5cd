/*
 * Rubber-band selection for a DesignerDrawView, where what gets selected depends on where the drag
 * began and which modifier keys are held. CanStart lets a drag begin even over an object that may
 * not be moved. Start records the designer object under the cursor and posts a status-bar message,
 * and Stop clears that object and ends the message. DoMouseMove grows and XOR-draws the box.
 * DoRubberBand converts the finished box to document coordinates and lets SelectInRectangle, using
 * PickObjects and IntersectsRect, choose candidates relative to the recorded start object. The
 * modifier keys then narrow the result to ports, and RemoveNotIntersectLink may prune links before
 * the view selects the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using Northwoods.Go.Draw;
using System.Windows.Forms;
using System.Drawing;

namespace Designer.Diagram {
    //! 範囲選択ツール
    class DesignerRubberBandingTool : GoDrawToolRubberBanding {
        /*! 範囲選択開始位置にあるオブジェクト */
        private GoObject m_rubberBandingStartObject;

        /*! 範囲選択開始位置にあるオブジェクト */
        public GoObject RubberBandingStartObject {
            // Set in Start from the object under the cursor and set back to null in Stop;
            // SelectInRectangle chooses its strategy from it.
            get { return m_rubberBandingStartObject; }
        }

        /*! DrawViewをそのまま返す */
        protected DesignerDrawView DrawView {
            // Null when the tool is attached to any other kind of view, so callers must check it.
            get { return View as DesignerDrawView; }
        }

        /*! コンストラクタ */
        public DesignerRubberBandingTool(GoView view)
            : base(view) {
            // Makes DoMouseMove pass the last mouse point to DoAutoScroll while the band is being
            // dragged.
            AutoScrolling = true;
        }

        /*!
         * \brief ツールが動作可能か
         * \return ツールがアクティブになることができる場合は、 true を返して下さい；そうでなければ、 falseを返して下さい。
         */
        public override bool CanStart() {
            // When the base tool already accepts the start, nothing more is checked; the block
            // below can only turn a refusal into acceptance.
            bool isCan = base.CanStart();
            if (!isCan) {
                // マウスカーソルの位置の、ビュー上の座標を、ドキュメント上の座標に変換
                DesignerDrawView drawView = View as DesignerDrawView;
                if(drawView == null) {
                    return isCan;
                }
                // The object lookup uses the live cursor position converted to document
                // coordinates, while the port test further down uses FirstInput.DocPoint.
                System.Drawing.Point p = drawView.PointToClient(Control.MousePosition);
                // point にあるGoObjectを検索する
                GoObject obj = drawView.PickObjectDesignerObject(drawView.ConvertViewToDoc(p), false);
                // オブジェクトが見つからないなら終了
                if (obj == null) {
                    // With nothing under the cursor, the base refusal stands.
                    return isCan;
                }
                // 見つけたオブジェクトが移動できるかどうかのフラグ
                bool isMove = true;
                // 見つけたオブジェクトごとに処理
                if (obj is DesignerNode) {
                    DesignerNode node = obj as DesignerNode;
                    // A node that is not self-contained counts as immovable; a self-contained node
                    // that cannot collapse counts as movable; a collapsible one takes its
                    // IsExpandMove flag.
                    if (node.IsSelfContained == false) {
                        // 親コンテナ内につられて移動させてくれなかったので移動禁止
                        isMove = false;
                    }
                    else if (node.Collapsible == false) {
                        // 折りたたみ禁止のノードだった場合は考えない
                    }
                    else {
                        // 折りたたみ不可能なものは折りたたみ不可
                        isMove = node.IsExpandMove;
                    }
                }
                else if (obj is DesignerGroup) {
                    // Groups are judged only by their IsExpandMove flag.
                    isMove = (obj as DesignerGroup).IsExpandMove;
                }
                // Only an immovable object can enable rubber banding here, and only when no
                // DesignerPort is picked at the first input point, so a press on a port keeps the
                // base refusal. Example: a press on a group whose IsExpandMove is false, away from
                // any port, makes CanStart return true.
                if (isMove == false) {
                    // ポートにあるならキャンセル
                    if (!(View.PickObject(true, false, FirstInput.DocPoint, false) is DesignerPort)) {
                        // 移動禁止のオブジェクトならキャンセル
                        isCan = true;
                    }
                }
            }
            return isCan;
        }

        /*!
         * \brief ツールを作動開始させる
         */
        public override void Start() {
            // CanStart is checked again, so Start returns without starting, storing or notifying
            // when the tool cannot start.
            if (!CanStart()) {
                // 実行できないなら何もしない
                return;
            }
            base.Start();
            // 開始座標にあるオブジェクトを保持しておく
            DesignerDrawView drawView = View as DesignerDrawView;
            if (drawView != null) {
                // 選択開始点の取得と、ドキュメント上の座標への変換
                System.Drawing.Point p = drawView.PointToClient(Control.MousePosition);
                // point にあるGoObjectを検索する
                m_rubberBandingStartObject = drawView.PickObjectDesignerObject(drawView.ConvertViewToDoc(p), false);
            }
            // ステータスバーに表示します(start)
            Dictionary<string, object> ui_status = new Dictionary<string, object>(){
                { "ui_status_msg", Designer.Common.localizer.GetMessage(Designer.Common.localizer.TR_KEY_BUBBER_BANDING)}
            };
            // Paired with the end notification sent in Stop; the message text comes from the
            // localizer.
            Connector.ConnectorInterface.notify("ntf_cmd:occ_ui_status_msg_start",
                            new Dictionary<string, object>(), new List<Dictionary<string, object>>() { ui_status });
        }

        /*!
         * \brief ツールを作動終了させる
         */
        public override void Stop() {
            base.Stop();
            // Cleared so that a later drag cannot reuse this drag's start object.
            m_rubberBandingStartObject = null;
            // ステータスバーに表示します(end)
            Connector.ConnectorInterface.notify("ntf_cmd:occ_ui_status_msg_end",
                               new Dictionary<string, object>(), new List<Dictionary<string, object>>() { });
        }

        /*!
         * \brief マウス移動時の動作
         */
        public override void DoMouseMove() {
            // The first move after the press only activates the tool and anchors a zero-size box
            // at FirstInput; drawing the band begins on the following moves.
            if (!Active) {
                // ツールがアクティブでない場合
                if (Modal == true) {
                    // モーダルの場合は、何をしないで戻ります。
                    return;
                }
                // モーダルでない場合、ツールのアクティブ性を設定します
                Active = true;
                // 現在の矩形を取得しておきます。
                Box = new System.Drawing.Rectangle(FirstInput.ViewPoint.X, FirstInput.ViewPoint.Y, 0, 0);
                // shift もコントロールも押されていない場合で、選択済みのオブジェクトがある場合には、選択を解除します。
                if (!FirstInput.Shift && !FirstInput.Alt && !FirstInput.Control && !Selection.IsEmpty) {
                    // With none of Shift, Alt or Control held, the existing selection is cleared
                    // and the view redrawn when the drag starts; with any of them, the selection
                    // is kept.
                    Selection.Clear();
                    // 選択もオブジェクトもクリアされるため、描画更新を行います。
                    View.Refresh();
                }
            }
            else {
                // 矩形を更新しておきます。
                Box = ComputeRubberBandBox();
                // 現在の矩形をXOR表示します。
                View.DrawXorBox(Box, true);
                // 可能な場合は、自動的にスクロールする
                if (AutoScrolling == true) {
                    // ビュー上LastInputの位置を使って自動スクロール
                    View.DoAutoScroll(LastInput.ViewPoint);
                }
            }

            // マウスの位置がポートの上かどうか判断し、必要なら元に戻す
            GoDrawView drawView = View as GoDrawView;
            if (drawView != null) {
                // Runs on every move, active or not, so the cursor shape follows the latest
                // document point.
                drawView.UpdateMouseCursors(LastInput.DocPoint);
            }
        }

        /*! 選択矩形の大きさで選択しようとしたときに選択されたオブジェクトのリストを手に入れます */
        protected virtual GoCollection SelectInRectangle(GoView v, RectangleF rect, GoPickInRectangleStyle s) {
            // There are three strategies: children of the start node under the intersect style,
            // members of the start node under any other style, or top-level objects when the drag
            // did not begin on a node.
            GoCollection coll = new GoCollection();
            // A null start object also fails this test and goes to the top-level branch at the
            // end.
            if(RubberBandingStartObject is GoNode) {
                GoNode node = RubberBandingStartObject as GoNode;
                if(s == GoPickInRectangleStyle.SelectableOnlyIntersectsBounds) {
                    // ノードが開始のオブジェクトだった場合は、そのオブジェクトだけ
                    foreach(GoObject obj in node) {
                        if (obj is DesignerNode) {
                            DesignerNode childNode = obj as DesignerNode;
                            // A child node is chosen by its icon's bounds; if the icon misses, its
                            // intersecting selectable ports are taken instead, and its
                            // intersecting links are added in either case.
                            if (IntersectsRect(childNode.Icon.Bounds, rect) && childNode.Selectable) {
                                coll.Add(childNode);
                            } else {
                                foreach (GoPort p in childNode.Ports) {
                                    // 見つかったポートごとに処理
                                    if (IntersectsRect(p.Bounds, rect) && p.Selectable) {
                                        coll.Add(p);
                                    }
                                }
                            }
                            foreach (GoLabeledLink l in childNode.Links) {
                                // 見つかったリンクごとに処理
                                if (IntersectsRect(l.Bounds, rect) && l.Selectable) {
                                    coll.Add(l);
                                }
                            }
                        } else if (obj is DesignerGroup) {
                            DesignerGroup childGroup = obj as DesignerGroup;
                            if (IntersectsRect(childGroup.Icon.Bounds, rect) && childGroup.Selectable) {
                                coll.Add(childGroup);
                            }
                        } else {
                            if(IntersectsRect(obj.Bounds, rect) && obj.Selectable) {
                                coll.Add(obj);
                            }
                        }
                    }
                    // When no child was hit, the start node itself is selected if it is
                    // selectable.
                    if(node != null && 0 >= coll.Count && node.Selectable) {
                        coll.Add(node);
                    }
                } else {
                    // ノード内の対象を選ぶ
                    GoCollection pickObjects = PickObjects(v, rect, s);
                    foreach (GoObject findedObj in pickObjects) {
                        // なので、検索したオブジェクトがノードに所属しているオブジェクト化を確認する
                        if (node.Contains(findedObj)) {
                            // ポートでなければ
                            if (!(findedObj is DesignerPort)) {
                                // 見つかったオブジェクトを選択リストに入れる
                                coll.Add(findedObj);
                            }
                        } else {
                            // 所属チェック
                            GoObject findedObjParent = findedObj.Parent;
                            if (node.Contains(findedObjParent)) {
                                // ポートの場合は選択してくれないので、とりあえずポートのみにさせてもらいます
                                if (findedObj is DesignerPort) {
                                    // ポートの場合はこのオブジェクトだけ
                                    coll.Add(findedObj);
                                }
                            }
                        }
                    }
                    // As a fallback, the start node is selected only if the last mouse point,
                    // converted to document coordinates, lies inside its bounds.
                    if (node != null && 0 >= coll.Count && node.Selectable) {
                        PointF p = v.ConvertViewToDoc(LastInput.ViewPoint);
                        if (node.Bounds.Contains(p)) {
                            coll.Add(node);
                        }
                    }
                }
            } else {
                // ノード外の対象を選択する
                GoCollection pickObjects = PickObjects(v, rect, s);
                foreach (GoObject findedObj in pickObjects) {
                    // Only top-level objects are kept, plus ports whose owning IDesignerNode is
                    // itself top-level; anything nested deeper in a container is left out.
                    if(findedObj.Parent == null) {
                        // あいてる場所で探したから、親コンテナなし(=おやノードなし)なはず！！
                        coll.Add(findedObj);
                    } else if(findedObj is DesignerPort && findedObj.Parent is IDesignerNode
                        && findedObj.Parent.Parent == null) {
                        // ノードから親コンテナが無いならコンテナに紐づかずに残っていて良い
                        coll.Add(findedObj);
                    }
                }
            }
            return coll;
        }

        //! Rubber Band 処理実行
        public override void DoRubberBand(Rectangle box) {
            DesignerDrawView drawView = View as DesignerDrawView;
            if(drawView == null) {
                // Nothing is selected when the view is not a DesignerDrawView.
                return;
            }
            // ビュー上の座標を、ドキュメント上の座標にし直してます
            RectangleF docRect = drawView.ConvertViewToDoc(box);
            // 選択されたオブジェクト保持用の変数
            GoCollection coll = null;
            // 範囲選択専用処理
            if (LastInput.Control) {
                // コントロールです
                coll = SelectInRectangle(drawView, docRect, drawView.SelectInRectangleStyle);
            } else if (LastInput.Shift && LastInput.Alt) {
                // 入出力
                coll = new GoCollection();
                // Shift+Alt keeps ports as found and replaces each node by all its left and right
                // ports, so a node with 2 left and 3 right ports adds 5 ports and not itself.
                // Other object types are dropped.
                foreach (GoObject findedObj in SelectInRectangle(drawView, docRect, GoPickInRectangleStyle.SelectableOnlyContained)) {
                    // 見つけたオブジェクトごとに処理する
                    if(findedObj is DesignerPort) {
                        coll.Add(findedObj);
                    } else if(findedObj is DesignerNode) {
                        DesignerNode node = findedObj as DesignerNode;
                        // 入力ポートも選択
                        for(int currentPortIndex = 0; currentPortIndex < node.LeftPortsCount; ++currentPortIndex) {
                            coll.Add(node.GetLeftPort(currentPortIndex));
                        }
                        // 出力ポートも選択
                        for (int currentPortIndex = 0; currentPortIndex < node.RightPortsCount; ++currentPortIndex) {
                            coll.Add(node.GetRightPort(currentPortIndex));
                        }
                    }
                }
            }else if (LastInput.Shift) {
                // 入力
                coll = new GoCollection();
                // Shift alone keeps only left-direction ports and expands each node into its left
                // ports; all other objects are dropped.
                foreach (GoObject findedObj in SelectInRectangle(drawView, docRect, GoPickInRectangleStyle.SelectableOnlyContained)) {
                    // 見つけたオブジェクトごとに処理する
                    if (findedObj is DesignerPort) {
                        if(((findedObj) as DesignerPort).Direction == DesignerPortDirection.Left) {
                            coll.Add(findedObj);
                        }
                    } else if (findedObj is DesignerNode) {
                        DesignerNode node = findedObj as DesignerNode;
                        // 入力ポートも選択
                        for (int currentPortIndex = 0; currentPortIndex < node.LeftPortsCount; ++currentPortIndex) {
                            coll.Add(node.GetLeftPort(currentPortIndex));
                        }
                    }
                }
            } else if (LastInput.Alt) {
                // 出力
                coll = new GoCollection();
                // Alt alone mirrors the Shift branch using right-direction ports.
                foreach (GoObject findedObj in SelectInRectangle(drawView, docRect, GoPickInRectangleStyle.SelectableOnlyContained)) {
                    // 見つけたオブジェクトごとに処理する
                    if (findedObj is DesignerPort) {
                        if (((findedObj) as DesignerPort).Direction == DesignerPortDirection.Right) {
                            coll.Add(findedObj);
                        }
                    } else if (findedObj is DesignerNode) {
                        DesignerNode node = findedObj as DesignerNode;
                        // 出力ポートも選択
                        for (int currentPortIndex = 0; currentPortIndex < node.RightPortsCount; ++currentPortIndex) {
                            coll.Add(node.GetRightPort(currentPortIndex));
                        }
                    }
                }
            }else {
                // 通常選択
                coll = SelectInRectangle(drawView, docRect, GoPickInRectangleStyle.SelectableOnlyContained);
            }
            // The link pruning depends on the view's style, not on which modifier branch ran.
            if (drawView.SelectInRectangleStyle == GoPickInRectangleStyle.SelectableOnlyIntersectsBounds) {
                // 交差で選択する場合は、本体が選択範囲と交わらないリンクを除外する
                RemoveNotIntersectLink(docRect, coll);
            }
            // 範囲選択されたオブジェクトを選択済みとする
            drawView.SelectObject(coll, true);
        }

        /*! 
         * \brief 完全に囲んでいたら、選択してくれた選択矩形に囲まれるが、
         * ・リンク両端のポートが選択矩形に囲まれていない
         * ・リンク本体が選択矩形に囲まれていない
         * という条件が全て合致したら、リンクは選択範囲から除外する
         * 
         * \return リストから削除した場合は true, リストから削除が無い場合は false が返ります
         */
        protected virtual bool RemoveNotIntersectLink(RectangleF docRect, GoCollection coll) {
            // RectangleF.Contains excludes points on the right and bottom edges, so the 0.1 margin
            // lets an intersection point lying exactly on those edges count as inside.
            RectangleF intersectRect = new RectangleF(docRect.Location, new SizeF(docRect.Width + 0.1f, docRect.Height + 0.1f));
            // 削除するリストを作ります
            List<DesignerLink> removeList = new List<DesignerLink>();
            // Links to drop are gathered first and removed after the loop, so coll is not changed
            // while it is being enumerated.
            foreach (GoObject obj in coll) {
                DesignerLink link = obj as DesignerLink;
                if (link == null) {
                    continue;
                }
                // Links without a RealLink are never removed.
                if (link.RealLink == null) {
                    continue;
                }

                // A link whose body lies fully inside the rectangle is kept without any edge
                // tests.
                if (docRect.Contains(link.RealLink.Bounds)) {
                    // 選択矩形に完全に囲まれているリンクは残す
                    continue;
                }
                // リンク本体部分を見ます
                PointF p1;
                // The edges are tried in turn (top, left, right, bottom), and the link is kept as
                // soon as one reported intersection point falls inside the widened rectangle.
                if (link.RealLink.GetNearestIntersectionPoint(new PointF(docRect.Left, docRect.Top), new PointF(docRect.Right, docRect.Top), out p1)) {
                    // 上辺で交差している部分で判断

                    if (intersectRect.Contains(p1)) {
                        continue;
                    }
                }
                PointF p2;
                if (link.RealLink.GetNearestIntersectionPoint(new PointF(docRect.Left, docRect.Top), new PointF(docRect.Left, docRect.Bottom), out p2)) {
                    // 左辺で交差している部分で判断

                    if (intersectRect.Contains(p2)) {
                        continue;
                    }
                }
                PointF p3;
                if (link.RealLink.GetNearestIntersectionPoint(new PointF(docRect.Right, docRect.Top), new PointF(docRect.Right, docRect.Bottom), out p3)) {
                    // 右辺で交差している部分で判断

                    if (intersectRect.Contains(p3)) {
                        continue;
                    }
                }
                PointF p4;
                if (link.RealLink.GetNearestIntersectionPoint(new PointF(docRect.Left, docRect.Bottom), new PointF(docRect.Right, docRect.Bottom), out p4)) {
                    // 下辺で交差している部分で判断

                    if (intersectRect.Contains(p4)) {
                        continue;
                    }
                }

                // 交点がどこも無い場合はリンクが範囲外にあるので選択から除外する
                removeList.Add(link);
            }

            // 除外リストにあるオブジェクトごとに処理して、範囲選択から除外する
            foreach (GoObject obj in removeList) {
                coll.Remove(obj);
            }

            // DoRubberBand does not use this result.
            return removeList.Count > 0;
        }

        /*! 指定位置にある、折りたたみ可能なノードを取得する */
        public GoObject PickObject(PointF point, bool ignoreSelection = true) {
            DesignerDrawView drawView = View as DesignerDrawView;
            if (drawView == null) {
                return null;
            }
            // point にあるGoObjectを検索する
            GoObject outerObject = drawView.PickObjectDesignerObject(point, ignoreSelection);
            // Walks outward through Parent until it reaches a collapsible DesignerNode and returns
            // null if the chain ends without one. Example: a port inside a non-collapsible node
            // inside a collapsible node yields the outer node.
            while(outerObject != null) {
                if(outerObject is DesignerNode) {
                    if((outerObject as DesignerNode).Collapsible) {
                        break;
                    } else {
                        outerObject = outerObject.Parent;
                    }
                }else {
                    outerObject = outerObject.Parent;
                }
            }

            return outerObject;
        }

        /*!
         * \brief 見つかったオブジェクトを GoLayerCollectionにセットたオブジェクトをナマで返します
         * 
         * \return GoCollection型で返します
         */
        protected GoCollection PickObjects(GoView v, RectangleF rect, GoPickInRectangleStyle s) {
            // 検索した結果リストとなるオブジェクト
            GoCollection coll = new GoCollection();
            // When the view cannot select objects, the empty collection is returned.
            if (v.CanSelectObjects()) // 選択できない場合は何もしない
            {
                // Any exception ends the search silently, and the objects gathered so far are
                // returned.
                try {
                    // Only document layers are searched; each adds to the same collection, and the
                    // view's MaximumSelectionCount is passed as the limit.
                    foreach (GoLayer la in v.Layers) {
                        if (la.IsInDocument) {
                            // GoLayerのヒットテスト処理(これだけ特別にGoObject(=GoSuperCollection)じゃないのが浸透するので注意してください)
                            la.PickObjectsInRectangle(rect,
                                                      s,
                                                      coll,
                                                      v.MaximumSelectionCount);
                        }
                    }
                } catch {
                }
            }
            return coll;
        }

        /*! 交差しているかを確認する */
        private bool IntersectsRect(RectangleF a, RectangleF b) {
            float aWidth = a.Width;
            // A rectangle with negative width or height never intersects, while zero-size
            // rectangles are accepted.
            if (aWidth < 0) {
                return false;
            }
            float aHeight = a.Height;
            if (aHeight < 0) {
                return false;
            }
            float bWidth = b.Width;
            if (bWidth < 0) {
                return false;
            }
            float bHeight = b.Height;
            if (bHeight < 0) {
                return false;
            }
            float aLeft = a.X;
            float bLeft = b.X;
            // From here on, the width and height variables hold the right and bottom edges.
            aWidth += aLeft;
            bWidth += bLeft;
            // The strict comparisons make touching edges count: a=(0,0,10,10) and b=(10,5,5,5)
            // give 10 > 10 false on both axes, so the result is true.
            if (aLeft > bWidth || bLeft > aWidth) {
                return false;
            }
            float aTop = a.Y;
            float bTop = b.Y;
            aHeight += aTop;
            bHeight += bTop;
            if (aTop > bHeight || bTop > aHeight) {
                return false;
            }
            return true;
        }
    }
}
