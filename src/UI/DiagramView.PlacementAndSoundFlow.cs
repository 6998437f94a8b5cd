/*
 * Adds placement rules, keyboard-driven movement and scrolling, clipboard packaging, insertion of
 * transmitter/receiver pairs into selected links, and upkeep of link pen data for the sound-flow
 * trace overlay to the diagram view. Before an object is added, CanAddObject checks application
 * state, protected user blocks and per-category count limits, and GetObjectLocation snaps to the
 * grid only over the sheet. The arrow key stored in LastInput drives two methods: MoveSelection
 * shrinks steps and clamps them to the view limits, and ScrollRectangleToVisible scrolls only
 * enough to reveal the leading selected object. The sound-flow methods share two dictionaries. One
 * maps each tracked link to its original pen data and the other maps it to its overlay copy, and
 * both are kept in step on add, delete, undo and property edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using System.IO.Compression;
using System.IO;
using Designer.Memory;
using Designer.Core;
using Northwoods.Go.Draw;
using Designer.Widget.PropertyGrid;
using System.Linq.Expressions;

namespace Designer.UI
{
	#region DiagramView

	/// <summary>
	/// A DiagramView for diagram editing and printing.
	/// </summary>
	public partial class DiagramView : GoDrawView
	{
        /// <summary>
        /// Returns the selection's anchor point. An object replaces the current pick only when it
        /// is both no further right and no further down, so the result depends on enumeration
        /// order. For example, with (10,10) picked first, an object at (5,20) is not chosen because
        /// it is lower. An empty selection gives PointF.Empty.
        /// </summary>
        public PointF GetMostLeftTopObjectPointForSelection()
        {
            //左上の座標を取得
            GoObject top = null;
            foreach (var obj in Selection)
            {
                if (top == null)
                {
                    top = obj;
                }
                else if (obj.Location.X <= top.Location.X && obj.Location.Y <= top.Location.Y)
                {
                    top = obj;
                }
            }

            if (top == null)
            {
                return PointF.Empty;
            }

            return top.Location;
        }

        #region privateMethods

        /// <summary>
        /// Add Object可能な状態か
        /// （Object配置可能な場所へ配置を試みているか、ディジーチェインのたら134個目以上のNodeを配置しようとしていないかなど）
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="point">en:cursor position ja:coursor位置</param>
        /// <returns></returns>
        private bool CanAddObject(string categoryName, Point point, bool isShowMsg = false)
        {
            //多重起動の防止 Even if it exceeds the limit by adding new objects, it is unconditionally disabled to suppress multiple activities
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application) == true)
            {
                // This operation cannot be performed during the multiple activation
                if (isShowMsg == true)
                {
                    MessageBox.Show(Properties.Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }

            // Adding is also refused in online mode. As with the check above, a message appears
            // only when isShowMsg is true, so silent callers just get false.
            if (Utility.isOnlineSystem(m_device.Parent as LocalDatabase) == true)
            {
                // This operation cannot be performed in online mode.
                if (isShowMsg == true)
                {
                    MessageBox.Show(Properties.Resources.MTXEDITOR_ONLINE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }

            // The check uses the live cursor position converted to document coordinates, not the
            // point argument, so it reflects where the mouse is when the call is made.
            Point ptCursor = this.PointToClient(Cursor.Position);

            // Dropping onto an expanded, protected user block is refused without any message, even
            // when isShowMsg is true.
            DiagramUserBlockNode diagramUserBlockNode = this.PickObjectUserBlock(this.ConvertViewToDoc(ptCursor), false) as DiagramUserBlockNode;
            if (diagramUserBlockNode != null && diagramUserBlockNode.IsExpanded == true && diagramUserBlockNode.Protect == true)
            {
                return false;
            }

            // Unknown category names are checked against the drop-acceptable list. Names not in it
            // are refused, and names in it other than the slot name are accepted at once without
            // count checks. Only the slot name falls through to the counting below.
            Category category = Utility.findCategory(categoryName);
            if(category == null)
            {
                if (DROP_ACCEPTABLE_NAME_LIST.Contains(categoryName) == false)
                {
                    return false;
                }

                if (categoryName != DROP_ACCEPTABLE_NAME_SLOT)
                {
                    return true;
                }
            }
            List<string> ErrMsgs = new List<string>();


            // dic receives per-ID component totals built from the catalog for the target category.
            // The document's own components are added next, and the combined totals are turned
            // into limit messages.
            Dictionary<string, int> dic;
            if(category == null)
            {
                if(categoryName == DROP_ACCEPTABLE_NAME_SLOT)
                {
                    GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                    // For the slot name, the totals start from two fixed catalog categories, with
                    // the second merged into the first by the Continue variant.
                    Utility.GetComponentTotalCount(out dic, globalDB.GetCategory("{6DDB911A-6BF7-4B39-89D8-35106DBFC239}"), null);
                    Utility.GetComponentTotalCountContinue(ref dic, globalDB.GetCategory("{43E6237F-AF05-43C0-A8B7-E9B167385835}"), null);

                }
                else
                {
                    return false;
                }
            }
            else if (category.ID.ToString("B").ToUpper() == "{99409886-0897-459B-A73C-91C492FAF6C8}".ToUpper())
            {
                // This one category is counted with one specific component of it passed in; every
                // other category is counted with no component.
                Utility.GetComponentTotalCount(out dic, category, Utility.findComponent(category, new Guid("{3178BDAB-342C-4497-B39C-A9A3E2C5B881}")));
            }
            else
            {
                Utility.GetComponentTotalCount(out dic, category, null);
            }

            // Adds what is already placed in this document to the catalog totals, so the limits
            // cover existing objects plus the new one.
            Utility.GetComponentTotalCountContinue(ref dic, this.Document as DiagramDoc);

            // ErrMsgs is refilled here. Any entry means some limit is exceeded and the add is
            // refused; when shown, the messages are joined one per line.
            ErrMsgs = new List<string>();
            Utility.GetComponentTotalCountMsgList(ref ErrMsgs, dic);

            if (ErrMsgs.Count > 0)
            {

                if (isShowMsg == true)
                {
                    string sMsg = (string.Join(Environment.NewLine, ErrMsgs.ToArray()));
                    MessageBox.Show(sMsg, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            else if (dic["{07E35641-3E91-4AC2-B626-D46F5B5E513F}"] > 0 &&
                dic["{9EBA7971-2AAD-40A3-AF56-B9D5D830A299}"] > 0 &&
                dic["{33CE275F-8462-4C0E-99B2-DEDB4C5F1DE5}"] > 0 &&
                dic["{654577E7-5691-44F5-8C59-EB57484770FD}"] > 0 &&
                dic["{EA0BD058-B0CB-4196-8056-0C0B63741CC2}"] > 0 &&
                dic["{797BD2B2-B2CA-46A8-87D8-9CEA2931AE0E}"] > 0 &&
                category != null &&
                Utility.ToString(category.ID).ToUpper() == "{9E529452-0E52-4684-8439-4356DBA2A657}")
            {
                //1.7 MTX DB Update
                if (isShowMsg == true)
                {
                    // Reached only when no limit message was produced, all six listed IDs already
                    // have a nonzero count and the target is the one named category. The add is
                    // then refused with the maximum-count warning.
                    MessageBox.Show(Properties.Resources.SOLMEVAN_MAX_COUNT, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Packs the clipboard document as a Deflate-compressed serialized stream under
        /// CLIPBOARD_DATA_KEY, together with a bitmap rendering. clipdoc must be a DiagramDoc,
        /// because it is saved through that type.
        /// </summary>
        protected override DataObject CreateDataObject(IGoCollection coll, GoDocument clipdoc)
        {
            DataObject data = new DataObject();

            //Serialize
            byte[] serBuffer = null;
            // First the document is saved into a byte buffer so it can be compressed as one block.
            using (MemoryStream ms = new MemoryStream())
            {
                DiagramDoc doc = clipdoc as DiagramDoc;
                doc.Save(ms);
                serBuffer = ms.ToArray();
            }

            //Deflate
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true, so disposing the DeflateStream flushes the compressed bytes
                // while ms stays usable for the clipboard. ms holds complete data only after this
                // using block ends.
                using (DeflateStream stream = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    stream.Write(serBuffer, 0, serBuffer.Length);
                }

                // Read back from its start (Mono's clipboard hands the paste this same stream).
                ms.Position = 0;
                data.SetData(CLIPBOARD_DATA_KEY, ms);

                // also want a picture
                Bitmap bm = GetBitmapFromCollection(clipdoc);
                // With autoConvert set to true, receivers can request the image in other
                // compatible bitmap formats.
                data.SetData(DataFormats.Bitmap, true, bm);

                return data;
            }
        }

        #endregion

        #region publicMethods

        /// <summary>
        /// カーソル位置がSheet上であるか判定し、それをもとに、GridをSnapするかしないか判断しつつObjectの配置位置を求める
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public PointF GetObjectLocation(PointF location)
        {
            // Points over the sheet are snapped to the nearest grid point, and points outside it
            // are returned unchanged. For example, a drop outside the sheet keeps its exact
            // coordinates.
            PointF location_retval = PointF.Empty;
            bool isContain = this.SheetContains(location);
            location_retval = isContain == true ? this.FindNearestGridPoint(location) : location;
            return location_retval;
        }

        /// <summary>
        /// カーソル位置がSheet上であるか判定
        /// このメソッドはObject固有に処理したくない。
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public bool SheetContains(PointF location)
        {
            // Starts as true, so when there is no Sheet every location counts as on the sheet and
            // gets grid snapping.
            bool IsContain = true;

            if (Sheet != null)
            {
                if (Sheet.Bounds.Contains(location) == false)
                {
                    IsContain = false;
                }
            }
            return IsContain;
        }

        #endregion

        /// <summary>
        /// MTX-29：Group化貼り付け後カーソルが変わらない
        /// </summary>
        /// <param name="r"></param>
        public override void UpdateObjectCursors(RectangleF r)
        {
        }
        /// <summary>
        /// The UpdateObjectCursors override above does nothing, so the base view's cursor update
        /// runs only when this method is called explicitly.
        /// </summary>
        public void BaseUpdateObjectCursors(RectangleF r)
        {
            base.UpdateObjectCursors(r);
        }

        /// <summary>
        /// Moves the selection by offset after two adjustments. First, keyboard nudges without grid
        /// snapping become one-unit steps. Then the offset is cut so the selection's bounds stay
        /// between the view's minimum and maximum locations.
        /// </summary>
        public override void MoveSelection(GoSelection sel, SizeF offset, bool grid)
        {
            if (LastInput != null)
            {
                if (LastInput.Key == Keys.Left || LastInput.Key == Keys.Right || LastInput.Key == Keys.Up || LastInput.Key == Keys.Down)
                {
                    GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                    if (globalDB.Sheet.SnapToGrid == false)
                    {
                        // Only the sign of each offset component is kept: an arrow-key offset of
                        // (8, 0) becomes (1, 0), and (0, -8) becomes (0, -1). grid is turned off
                        // so the base move does not snap the one-unit step back onto the grid.
                        int x = 0;
                        int y = 0;

                        if (0 < offset.Width)
                        {
                            x = 1;
                        }
                        else if (offset.Width < 0)
                        {
                            x = -1;
                        }

                        if (0 < offset.Height)
                        {
                            y = 1;
                        }
                        else if (offset.Height < 0)
                        {
                            y = -1;
                        }

                        offset = new SizeF(x, y);
                        grid = false;
                    }
                }
            }

            // The bounds of the whole selection are used, so the group moves as one and stops as
            // soon as any edge reaches a limit.
            RectangleF r = DiagramDoc.ComputeBounds(sel);
            float offset_y;
            float offset_x;
            if (r.Top + offset.Height < DesignerDefVal.VIEW_MIN_LOCATION.Y)
            {
                // The vertical offset is reduced to land exactly on the limit. For example, with
                // the top at 20, a minimum Y of 0 and a requested -30, offset_y becomes -20.
                offset_y = DesignerDefVal.VIEW_MIN_LOCATION.Y - r.Top;
                offset = new SizeF(offset.Width, offset_y);
            }
            else if (r.Bottom + offset.Height > DesignerDefVal.VIEW_MAX_LOCATION.Y)
            {
                offset_y = (DesignerDefVal.VIEW_MAX_LOCATION.Y - r.Bottom);
                offset = new SizeF(offset.Width, offset_y);
            }

            // Horizontal clamping works the same way and is independent of the vertical clamping,
            // so a diagonal move can be cut on one axis only.
            if (r.Left + offset.Width < DesignerDefVal.VIEW_MIN_LOCATION.X)
            {
                offset_x = DesignerDefVal.VIEW_MIN_LOCATION.X - r.Left;
                offset = new SizeF(offset_x, offset.Height);
            }
            else if (r.Right + offset.Width > DesignerDefVal.VIEW_MAX_LOCATION.X)
            {
                offset_x = DesignerDefVal.VIEW_MAX_LOCATION.X - r.Right;
                offset = new SizeF(offset_x, offset.Height);
            }

            // Pending invalidated areas of the control are painted before the base move runs.
            Update();
            base.MoveSelection(sel, offset, grid);
        }

        /// <summary>
        /// Jumps from a transmitter or receiver node to its counterparts, which are the nodes of
        /// the opposite kind (SnakeInput pairs with SnakeOutput and vice versa) that carry the same
        /// label. These become the selection, and the view zooms out if needed and scrolls to them.
        /// Returns false when arguments or view state are missing or no counterpart qualifies.
        /// </summary>
        public bool ScrollRectangleToVisibleAndRescale(DiagramSnakeNode snake)
        {
            DiagramDoc doc = DiagramDoc;
            DiagramSelection selection = DiagramSelection;

            if(snake == null || snake.Info == null || snake.Snake == null ||
                doc == null || selection == null)
            {
                return false;
            }

            GoCollection collection = new GoCollection();
            RectangleF bounds = RectangleF.Empty;

            string snakeName = snake.Snake.Name == "SnakeInput" ? "SnakeOutput" : "SnakeInput";

            List<DiagramSnakeNode> listSnakes = doc.GetTypeMatchObjects<DiagramSnakeNode>();
            foreach(var other in listSnakes)
            {
                if( other.Snake.Name == snakeName &&
                    other.Info.Label == snake.Info.Label )
                {
                    // Counterparts inside a user block locked in Protect mode are skipped. For
                    // counterparts inside a collapsed block, the block is expanded so they can be
                    // shown.
                    DiagramUserBlockNode diagramUserBlockNode = other.Parent as DiagramUserBlockNode;
                    if (diagramUserBlockNode != null)
                    {
                        if (diagramUserBlockNode.Protect == true && diagramUserBlockNode.LockMode == DiagramUserBlockNode.LOCK_MODE.Protect)
                        {
                            continue;
                        }

                        if (diagramUserBlockNode.IsExpanded == false)
                        {
                            diagramUserBlockNode.Info.SetExpand(true);
                        }
                    }
                    collection.Add(other);

                    // bounds collects the union of all counterparts. It is seeded with the first
                    // one because a union with RectangleF.Empty would stretch the box to the
                    // origin.
                    if (bounds == RectangleF.Empty)
                    {
                        bounds = other.Bounds;
                    }
                    else
                    {
                        bounds = RectangleF.Union(bounds, other.Bounds);
                    }
                }
            }

            if(collection.Count <= 0)
            {
                return false;
            }

            // The selection is replaced without raising the selection-finished notification for
            // the clear.
            selection.ClearNoRaiseSelectionFinished();
            selection.AddRange(collection);

            {
                {
                    {
                        // The scale that fits the union into the display is the smaller of the two
                        // ratios, and the view only ever zooms out to it, never in. For example, a
                        // display of 800x600 and bounds of 1600x300 give ratios of 0.5 and 2, so
                        // DocScale drops to 0.5 if it is larger.
                        float width_scale = this.DisplayRectangle.Width/bounds.Width;
                        float height_scale = this.DisplayRectangle.Height/bounds.Height;
                        float min_scale = Math.Min(width_scale, height_scale);
                        if (this.DocScale > min_scale)
                        {
                            this.DocScale = min_scale;
                        }

                        // The base scroll is called directly, which bypasses this class's
                        // arrow-key handling.
                        base.ScrollRectangleToVisible(bounds);
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the default scroll for arrow-key moves. It takes the object at the leading edge
        /// of the selection in the key's direction and, if that object is not fully inside
        /// DocExtent, shifts DocPosition on that axis just enough to reveal it. With no selection
        /// or no recorded input, the base behaviour is used.
        /// </summary>
        public override void ScrollRectangleToVisible(RectangleF contentRect)
        {
            if(Selection.Count == 0 || LastInput == null)
            {
                base.ScrollRectangleToVisible(contentRect);
                return;
            }

            RectangleF selRect = RectangleF.Empty;
            if (LastInput.Key == Keys.Left)
            {
                selRect = Utility.GetLeftObject(Selection).Bounds;
            }
            else if (LastInput.Key == Keys.Right)
            {
                selRect = Utility.GetRightObject(Selection).Bounds;
            }
            else if (LastInput.Key == Keys.Up)
            {
                selRect = Utility.GetTopObject(Selection).Bounds;
            }
            else if (LastInput.Key == Keys.Down)
            {
                selRect = Utility.GetBottomObject(Selection).Bounds;
            }
            else
            {
                base.ScrollRectangleToVisible(contentRect);
            }

            // If the leading object already lies fully inside the visible document area, the view
            // stays where it is.
            RectangleF viewRect = DocExtent;
            if (Utility.ContainsRect(viewRect, selRect) == true)
            {
                return;
            }

            float x;
            float y = 0.0f;
            if (LastInput.Key == Keys.Left)
            {
                if (viewRect.X > selRect.X)
                {
                    x = selRect.X;
                }
                else
                {
                    x = viewRect.X;
                }
            }
            else if (LastInput.Key == Keys.Right)
            {
                // For Right, the view moves by the overhang: a view spanning X 100 to 600 and an
                // object spanning 580 to 620 give x = 100 + 20 = 120. For Left, the view's left
                // edge moves to the object's left edge.
                if (viewRect.X + viewRect.Width < selRect.X + selRect.Width)
                {
                    x = viewRect.X + (selRect.X + selRect.Width - (viewRect.X + viewRect.Width));
                }
                else
                {
                    x = viewRect.X;
                }
            }
            else
            {
                x = viewRect.X;
            }
            // The vertical axis follows the same rules for Up and Down, so only the axis of the
            // pressed key changes.
            if (LastInput.Key == Keys.Up)
            {
                if (viewRect.Y > selRect.Y)
                {
                    y = selRect.Y;
                }
                else
                {
                    y = viewRect.Y;
                }
            }
            else if (LastInput.Key == Keys.Down)
            {
                if (viewRect.Y + viewRect.Height < selRect.Y + selRect.Height)
                {
                    y = viewRect.Y + (selRect.Y + selRect.Height - (viewRect.Y + viewRect.Height));
                }
                else
                {
                    y = viewRect.Y;
                }
            }
            else
            {
                y = viewRect.Y;
            }

            this.DocPosition = new PointF(x, y);
        }

        /// <summary>
        /// Type-ahead selection within a user block. It selects the next visible child whose text
        /// starts with the typed character, ignoring case. Outside user blocks, or with nothing
        /// selected, the base behaviour applies.
        /// </summary>
        public override bool SelectNextNode(char c)
        {
            bool retVal = false;
            GoObject obj = this.Selection.Primary;
            if (obj != null)
            {
                if (obj.Parent is DiagramUserBlockNode || obj is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = null;
                    if (obj.Parent is DiagramUserBlockNode)
                    {
                        node = obj.Parent as DiagramUserBlockNode;
                    }
                    else if (obj is DiagramUserBlockNode)
                    {
                        node = obj as DiagramUserBlockNode;
                    }
                    if (node != null)
                    {
                        // The candidates are the block's inner objects. When the current object is
                        // a child of the block, the search starts just after it.
                        GoCollection inObjects = node.GetInObjects();
                        if (obj.Parent is DiagramUserBlockNode)
                        {
                            //基準となるオブジェクトを先頭にしたリストの並び替えを行う
                            List<GoObject> objectList = new List<GoObject>();
                            objectList.AddRange(inObjects);
                            // The list is rotated so the search wraps around. For example,
                            // children A, B, C, D with B selected are searched in the order C, D,
                            // A, B, so the current object is tried last.
                            int baseIndex = objectList.IndexOf(obj);

                            List<GoObject> fromBaseObjectList = objectList.GetRange
                                (0, baseIndex + 1);

                            List<GoObject> toBaseObjectList = objectList.GetRange
                                (baseIndex + 1, objectList.Count - fromBaseObjectList.Count);
                            
                            List<GoObject> goObjectList = 
                                new List<GoObject>();

                            goObjectList.AddRange
                                (toBaseObjectList);

                            goObjectList.AddRange
                                (fromBaseObjectList);
                            
                            inObjects.Clear();

                            foreach (GoObject item in goObjectList)
                            {
                                inObjects.Add(item);
                            }
                        }

                        //基準オブジェクトの下位から１文字目が一致するかどうか
                        foreach (GoObject ni in inObjects)
                        {
                            if (ni.Visible == false)
                            {
                                continue;
                            }

                            // Text comes from IDiagramNode.Text or from a text node's label. Any
                            // other object keeps an empty name and never matches.
                            string reName = string.Empty;
                            if (ni is IDiagramNode)
                            {
                                IDiagramNode IDN = ni as IDiagramNode;
                                reName = IDN.Text.ToString();
                            }
                            else if (ni is DiagramTextNode)
                            {
                                DiagramTextNode DTN = ni as DiagramTextNode;
                                reName = DTN.Label.Text.ToString();
                            }

                            if (0 < reName.Length)
                            {
                                string firstChar = reName[0].ToString().ToUpper();
                                string pushChar = c.ToString().ToUpper();
                                if (firstChar == pushChar)
                                {
                                    this.Selection.Select(ni);
                                    ScrollRectangleToVisible(ni.Bounds);
                                    retVal = true;
                                    break;
                                }
                            }
                        }
                    }


                    //なければ親階層のノードの候補を探す
                    if (obj is DiagramUserBlockNode == true && retVal == false)
                    {
                        // Falls back to the outer level only when the block itself was selected.
                        // When a child was selected and nothing matched, the method returns false
                        // and the selection is unchanged.
                        retVal = base.SelectNextNode(c);
                    }
                }
                else
                {
                    retVal = base.SelectNextNode(c);
                }
            }
            else
            {
                retVal = base.SelectNextNode(c);
            }
            return retVal;
        }

        /// <summary>
        /// Inserts a transmitter/receiver pair into the selected links. Links are grouped by
        /// container and source node, one pair is created per source node between its source and
        /// target, and each link is split into a source-to-transmitter link and a
        /// receiver-to-target link. Everything runs as one transaction. Returns false when the
        /// enable check fails, state is missing or no usable link is selected.
        /// </summary>
        public bool AddTransmitterReceiver(DiagramLink captain)
        {
            if (JudgementEnableAddTR() == false)
            {
                return false;
            }

            DiagramDoc doc = DiagramDoc;
            DiagramSelection select = DiagramSelection;
            GlobalDatabase database = GlobalDatabaseInstance.instance();
            if (this.DiagramDoc == null || select == null || database == null)
            {
                return false;
            }

            // Keyed first by container (a user block, or this view for top-level links), then by
            // source node. Each entry holds the distinct source ports and a gap box: left is the
            // source node's right edge, top is its top, right is the target node's left edge and
            // bottom is the target node's bottom.
            Dictionary<object, Dictionary<IDiagramNode, Dictionary<string, object>>> uniqDict = new Dictionary<object,Dictionary<IDiagramNode,Dictionary<string,object>>>();
            List<DiagramLink> list = select.GetTypeMatchObjects<DiagramLink>();

            foreach (DiagramLink link in list)
            {
                object parent = link.Parent;
                if(parent == null)
                {
                    parent = this;
                }
                IDiagramNode fromNode = link.FromNode as IDiagramNode;
                IDiagramNode toNode = link.ToNode as IDiagramNode;
                if(fromNode != null && toNode != null && 
                    fromNode.IDiagramNodeInfo != null && toNode.IDiagramNodeInfo != null)
                {
                    float left = fromNode.IDiagramNodeInfo.Location.X + fromNode.IDiagramNodeInfo.Size.Width;
                    float top = fromNode.IDiagramNodeInfo.Location.Y;
                    float right = toNode.IDiagramNodeInfo.Location.X;
                    float bottom = toNode.IDiagramNodeInfo.Location.Y + toNode.IDiagramNodeInfo.Size.Height;

                    // The first link in a container creates that container's entry directly. Later
                    // source nodes are added only while the container has fewer than 64 entries;
                    // links from further nodes are ignored.
                    if (uniqDict.ContainsKey(parent) == false)
                    {
                        uniqDict.Add(parent, new Dictionary<IDiagramNode, Dictionary<string, object>> 
                        {
						  { 
							  fromNode, new Dictionary<string, object>
							  {
								  { "port_list", new List<IGoPort> { link.FromPort } }, 
								  { "left", left },
								  { "top", top },
								  { "right", right },
                                  { "bottom", bottom }
							  }
						  }
						});
                    }
                    else
                    {
                        if (uniqDict[parent].Count < 64)
                        {
                            Dictionary<IDiagramNode, Dictionary<string, object>> nodeDict =
                                uniqDict[parent];
                            if (nodeDict.ContainsKey(fromNode) == true)
                            {
                                Dictionary<string, object> portDict =
                                    nodeDict[fromNode];
                                List<IGoPort> portList =
                                    portDict["port_list"] as List<IGoPort>;

                                // A repeated port is not added twice, so several links from one
                                // port share a single port on the pair. A new port widens the gap
                                // box upward and downward through min and max.
                                if (portList != null && portList.Contains(link.FromPort) == false)
                                {
                                    portList.Add(link.FromPort);
                                    portDict["port_list"] = portList;
                                    portDict["left"] = Math.Min(left, (float)portDict["left"]);
                                    portDict["top"] = Math.Min(top, (float)portDict["top"]);
                                    portDict["right"] = Math.Min(right, (float)portDict["right"]);
                                    portDict["bottom"] = Math.Max(bottom, (float)portDict["bottom"]);

                                    nodeDict[fromNode] = portDict;
                                    uniqDict[parent] = nodeDict;
                                }

                            }
                            else
                            {
                                nodeDict.Add(fromNode, new Dictionary<string, object> 
						        {
								  { "port_list", new List<IGoPort> { link.FromPort } }, 
								  { "left", left },
								  { "top", top },
								  { "right", right },
                                  { "bottom", bottom }
						        });
                                uniqDict[parent] = nodeDict;
                            }
                        }
                    }
                }
            }

            // Nothing is changed when no link qualified.
            if (uniqDict.Count <= 0)
            {
                return false;
            }

            // HideSoundFlow(false) runs inside the transaction, before any node is added.
            this.StartTransaction();
            HideSoundFlow(false);

            select.ClearNoRaiseSelectionFinished();
            {
                // Labels of existing transmitters and receivers feed GetNameNoDup, so each new
                // pair gets a name not already in use. Each new name is added to the list so pairs
                // created in the same call also stay distinct.
                List<string> names = new List<string>();
                var variationColle = doc.GetTypeMatchObjects(typeof(DiagramSnakeNode));
                foreach (DiagramSnakeNode snake in variationColle)
                {
                    names.Add(snake.Info.Label);
                }
                foreach (var pair in uniqDict)
                {
                    foreach (KeyValuePair<IDiagramNode, Dictionary<string, object>> pair1 in pair.Value)
                    {
                        List<IGoPort> portList = pair1.Value["port_list"] as List<IGoPort>;

                        //GlobalDB仮想感CatalogからTransmitterとReceiverのCatalogのデータを取得する
                        string snakeDispName = Utility.GetNameNoDup(database.SnakeInput.ShortDispName, names,2);

                        //間を作る  
                        DiagramSnakeNode newTran = new DiagramSnakeNode(Guid.NewGuid(), database.SnakeInput, portList.Count, m_device.ID, snakeDispName, GridCellSize);
                        // The transmitter and receiver share the name and get one port per
                        // collected source port.
                        DiagramSnakeNode newRec = new DiagramSnakeNode(Guid.NewGuid(), database.SnakeOutput, portList.Count, m_device.ID, snakeDispName, GridCellSize);
                        names.Add(snakeDispName);

                        // The pair is centered in the gap box. The transmitter's location is left
                        // of the midpoint by one port width plus its icon width, the receiver's is
                        // right of it by one port width, and both are centered vertically. For
                        // example, left 100 and right 300 give a width of 200 and a midpoint at
                        // 200.
                        float width = (float)pair1.Value["right"] - (float)pair1.Value["left"];
                        float height = (float)pair1.Value["bottom"] - (float)pair1.Value["top"];

                        PointF posSnakeIn = new PointF
                            (
                            (float)pair1.Value["left"] + (width / 2.00f - newTran.GetLeftPort(0).Width - newTran.Icon.Width), 
                            (float)pair1.Value["top"] + (height / 2.00f - newTran.Icon.Height / 2.00f)
                            );

                        PointF posSnakeOut = new PointF
                            (
                            (float)pair1.Value["left"] + (width / 2.00f + newRec.GetRightPort(0).Width), 
                            (float)pair1.Value["top"] + (height / 2.00f - newRec.Icon.Height / 2.00f)
                            );

                    

                        // Top-level pairs go into the document. Pairs for a user block go into
                        // that block, which is then resized around them. Any other key is skipped.
                        if (pair.Key == this)
                        {
                            doc.Add(newTran);
                            doc.Add(newRec);
                            newTran.RelocationOffset(posSnakeIn, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                            newRec.RelocationOffset(posSnakeOut, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                        }
                        else if(pair.Key is DiagramUserBlockNode)
                        {
                            DiagramUserBlockNode group = pair.Key as DiagramUserBlockNode;
                            group.Add(newTran);
                            group.Add(newRec);
                            newTran.RelocationOffset(posSnakeIn, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                            newRec.RelocationOffset(posSnakeOut, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                            group.RefreshSize(this, DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT);
                        }
                        else
                        {
                            continue;
                        }



                        int portNum = 0;
                        // Ports are sorted top to bottom, and port i is wired to the i-th port of
                        // both new nodes, so the vertical order of the source ports carries over
                        // to the pair.
                        portList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));
                        //貼り付ける1つのNodeに複数のLinkが接続していた場合、同じReceiver(複数Node)から出る複数Link構成になるようにする
                        foreach (var fromPort in portList)
                        {
                            // Only links that were in the selection are rerouted. Each one gets a
                            // new link from receiver port i to its original target, and the
                            // originals are removed after the loop so DestinationLinks is not
                            // changed while it is being enumerated.
                            List<DiagramLink> removeList = new List<DiagramLink>();
                            foreach (var link in fromPort.DestinationLinks)
                            {
                                GoGeneralNodePort createPort = newRec.GetRightPort(portNum);
                                DiagramLink diagramLink = link as DiagramLink;
                                if (createPort != null && diagramLink != null && list.Contains(diagramLink) == true)
                                {
                                    CreateLink(createPort, diagramLink.ToPort);

                                    removeList.Add(diagramLink);
                                }
                            }

                            foreach (var link in removeList)
                            {
                                doc.Remove(link);
                            }

                            // The source port is then wired to transmitter port i, once per port
                            // however many links it had.
                            CreateLink(fromPort, newTran.GetLeftPort(portNum));

                            portNum++;
                        }

                        select.Add(newTran);
                        select.Add(newRec);
                    }
                }

                // One selection-finished event is raised for the whole batch, after all new pairs
                // have been selected.
                RaiseSelectionFinished();

                // The sound-flow file is saved and a refresh is requested before the transaction
                // finishes under a single undo name.
                doc.SaveSoundFlowFile(false);
                doc.SetSoundFlowCommand(DesignerDefVal.SOUNDFLOW_COMMAND.REFRESH);
                FinishTransaction("Add Transmitter and Receiver");

                return true;
            }
        }

        #region SoundFlow

        /// <summary>
        /// The overlay layer exists only while the sound-flow trace is shown, so checking for the
        /// layer tells whether the trace is shown.
        /// </summary>
        public bool IsShowSoundFlow()
        {
            return m_soundFlowLayer != null;
        }

        /// <summary>
        /// SoundFlow Link Add
        /// </summary>
        /// <param name="link"></param>
        public void AddLinkSoundFlow(DiagramLink link)
        {
            // Link tracking is active only while the trace signal path option is checked and the
            // pen-data map exists.
            if (GlobalDatabaseInstance.instance().MainWindowInfo.TraceSignalPath == (ushort)DesignerDefVal.BUTTON_CHECK.UNCHECK)
            {
                return;
            }

            if (link == null)
            {
                return;
            }

            if (m_OrigLink2PenData == null)
            {
                return;
            }

            // The first recorded pen data is kept, and a repeated call for the same link does not
            // overwrite it.
            if (m_OrigLink2PenData.ContainsKey(link) == false)
            {
                m_OrigLink2PenData.Add(link, GetPenData(link));
            }
        }

        /// <summary>
        /// SoundFlow Link Delete
        /// </summary>
        /// <param name="link"></param>
        public void DeleteLinkSoundFlow(DiagramLink link)
        {
            if (GlobalDatabaseInstance.instance().MainWindowInfo.TraceSignalPath == (ushort)DesignerDefVal.BUTTON_CHECK.UNCHECK)
            {
                return;
            }

            if (link == null)
            {
                return;
            }

            if (m_OrigLink2PenData == null)
            {
                return;
            }

            // Removing a tracked link also removes its overlay copy from the layer and drops the
            // copy entry, so both maps stay in step.
            if (m_OrigLink2PenData.ContainsKey(link) == true)
            {
                m_OrigLink2PenData.Remove(link);
                if (m_OrigLink2CopyLink != null && m_OrigLink2CopyLink.ContainsKey(link) == true)
                {
                    DiagramLink copyLink = m_OrigLink2CopyLink[link];
                    if (m_soundFlowLayer != null && m_soundFlowLayer.Contains(copyLink) == true)
                    {
                        m_soundFlowLayer.Remove(copyLink);
                    }
                    m_OrigLink2CopyLink.Remove(link);
                }
            }
        }

        /// <summary>
        /// Undo時のLink Color変更処理
        /// </summary>
        /// <param name="link"></param>
        /// <param name="color"></param>
        public void UndoLinkColorSoundFlow(DiagramLink link, Color color)
        {
            if (m_OrigLink2PenData == null)
            {
                return;
            }

            if (m_OrigLink2PenData.ContainsKey(link) == false)
            {
                return;
            }

            // Undo updates the stored original colour rather than the live pen, so the stored
            // value follows the undone state.
            var data = m_OrigLink2PenData[link];
            data[PenDataType.Color] = color;

            m_OrigLink2PenData[link] = data;
        }

        /// <summary>
        /// Undo時のLink Width変更処理
        /// </summary>
        /// <param name="link"></param>
        /// <param name="width"></param>
        public void UndoLinkWidthSoundFlow(DiagramLink link, float width)
        {
            if (m_OrigLink2PenData == null)
            {
                return;
            }

            if (m_OrigLink2PenData.ContainsKey(link) == false)
            {
                return;
            }

            // Width is handled the same way as colour: the stored original takes the undone value.
            var data = m_OrigLink2PenData[link];
            data[PenDataType.Width] = width;

            m_OrigLink2PenData[link] = data;
        }

        /// <summary>
        /// Userが変更しても、SoundFlowで変更したデータはそのままにする
        /// </summary>
        /// <param name="link"></param>
        /// <param name="desc"></param>
        /// <param name="value"></param>
        public void PropertyValueChangedInSoundFlow(DiagramLink link, CustomDesc desc, object value)
        {
            if (link == null)
            {
                return;
            }

            if (desc == null)
            {
                return;
            }

            if (value == null)
            {
                return;
            }

            if (m_OrigLink2PenData == null)
            {
                return;
            }

            if (m_OrigLink2PenData.ContainsKey(link) == false)
            {
                return;
            }

            // The live pen is reset to the stored values with undo recording off, so the reset
            // itself cannot be undone. The new property value is stored as the original instead of
            // being shown on the link.
            link.RealLink.SkipsUndoManager = true;
            var data = m_OrigLink2PenData[link];
            link.PenColor = (Color)data[PenDataType.Color];
            link.Pen.Width = (float)data[PenDataType.Width];
            link.RealLink.SkipsUndoManager = false;

            // A colour change is stored and applied to the overlay copy as is.
            if (desc.Name == Utility.GetPropName<PropertyColor>(() => link.Info.DisplayBackColor))
            {
                Color color = ((PropertyColor)value).Color;
                data[PenDataType.Color] = color;
                m_OrigLink2PenData[link] = data;

                if (m_OrigLink2CopyLink != null && m_OrigLink2CopyLink.ContainsKey(link) == true)
                {
                    var copyLink = m_OrigLink2CopyLink[link];
                    copyLink.PenColor = color;
                }

            }
            else if (desc.Name == Utility.GetPropName<float>(() => link.Info.WireWidth))
            {
                data[PenDataType.Width] = (float)value;
                m_OrigLink2PenData[link] = data;

                if (m_OrigLink2CopyLink != null && m_OrigLink2CopyLink.ContainsKey(link) == true)
                {
                    var copyLink = m_OrigLink2CopyLink[link];
                    // The overlay copy is drawn 2 wider than the stored width; for example, a
                    // width of 3 gives a copy width of 5.
                    copyLink.Pen.Width = (float)value + 2;
                }
            }
        }

        /// <summary>
        /// SoundFlow Simulate Start Last Time
        /// </summary>
        public void StartSoundFlowSimulateLastTime()
        {
            // Starts again from the start objects kept from the previous run, using the document's
            // current sound-flow type.
            StartSoundFlowSimulate(m_StartPosLastTime, this.DiagramDoc.GetCurrentTypeSoundFlow());
        }

        /// <summary>
        /// SoundFlow Simulate Start Selection Primary
        /// </summary>
        public void StartSoundFlowSimulate()
        {
            // This overload and the ones below wrap a single start object in a list and call the
            // list overload. They do nothing when there is no selection primary or no object.
            if (this.Selection == null || this.Selection.Primary == null)
            {
                return;
            }

            StartSoundFlowSimulate(new List<GoObject> { this.Selection.Primary }, this.DiagramDoc.GetCurrentTypeSoundFlow());
        }

        /// <summary>
        /// SoundFlow Simulate Start Target
        /// </summary>
        /// <param name="obj"></param>
        public void StartSoundFlowSimulate(GoObject obj)
        {
            if (obj == null)
            {
                return;
            }

            StartSoundFlowSimulate(new List<GoObject> { obj }, this.DiagramDoc.GetCurrentTypeSoundFlow());
        }

        /// <summary>
        /// SoundFlow Simulate Start
        /// </summary>
        /// <param name="type"></param>
        public void StartSoundFlowSimulate(ushort type)
        {
            // Works like the parameterless overload but takes an explicit type instead of the
            // document's current one.
            if (this.Selection == null || this.Selection.Primary == null)
            {
                return;
            }

            StartSoundFlowSimulate(new List<GoObject> { this.Selection.Primary }, type);

        }

        #endregion
        #endregion
    }
}
