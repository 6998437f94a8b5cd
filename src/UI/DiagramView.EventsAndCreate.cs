/*
 * Handles mouse, paint, resize and link events for the diagram view, and builds new diagram
 * objects from a category display name. Mouse handlers keep press and drag flags that the release
 * handler resets, and the release handler gives special treatment to a rubber-band tool that was
 * never activated. Select-all first sorts the current selection by enclosing user block, then
 * refills the selection either with the whole document or with the contents of the touched blocks.
 * Notification handlers from the sheet, the main window info and the sequence manager redraw the
 * grid or restart the signal-path trace. The creation methods open the insert dialogs and return
 * the new node or null, and they append parameter dictionaries to the caller's prmList.
 */
using Designer.Common;
using Designer.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Designer.Memory;
using Designer.Sequence;
using Northwoods.Go;
using Northwoods.Go.Draw;

namespace Designer.UI
{
    /// <summary>
    /// concrete view class on a diagram
    /// </summary>
    public partial class DiagramView : GoDrawView
    {
        /// <summary>
        /// Records that a button is down and where it went down, so OnMouseMove can tell a real
        /// drag from a press with no movement.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs evt)
        {
            m_mouseDown = true;
            m_mouseDownPoint = evt.Location;
            base.OnMouseDown(evt);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs evt)
        {
            // The flag is raised only while the button is held and the pointer has left the exact
            // press point. It stays raised until the next mouse up.
            if (m_mouseDown && evt.Location != m_mouseDownPoint)
            {
                m_mouseMove = true;
            }
            base.OnMouseMove(evt);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs evt)
        {
            // All three pieces of press and drag state are reset before any tool handling, so they
            // are cleared on every release, including the early return below.
            m_mouseDown = false;
            m_mouseMove = false;
            m_mouseDownPoint = Point.Empty;

            /// 判断区域操作是否开始 
            if (Tool is RubberBanding)
            {
                /// 判断拖动鼠标的操作是否完成
                RubberBanding drawTool = Tool as RubberBanding;
                // Active is read before the base handler processes the release, because the base
                // handler can end the band and change the flag. The value taken here tells whether
                // a band drag was really in progress.
                bool currentFlag = drawTool.Active;
                base.OnMouseUp(evt);

                /// 当时的确是完成的状态，则直接退出，不做以下处理
                if (currentFlag)
                {
                    // A band that was really dragged has been fully handled by the base call
                    // above, so nothing more is done.
                    return;
                }

                /// 拖动鼠标操作没有完成的状态,开始状态还原
                if (Tool is GoDrawToolManager)
                {
                    // When the band never became active and the same tool object is also a
                    // GoDrawToolManager, its Started flag is set back to true before the release
                    // goes to the base handler again.
                    GoDrawToolManager manager = Tool as GoDrawToolManager;
                    manager.Started = true;
                }
            }
            // Reached for every tool other than a rubber band, and also for an inactive rubber
            // band after the Started reset above.
            base.OnMouseUp(evt);
        }

        protected override void OnLinkCreated(GoSelectionEventArgs evt )
        {
            // The new link joins the selection before the base call, so the base call and anything
            // it notifies already see the link as selected.
            Selection.Add(evt.GoObject);
            base.OnLinkCreated(evt);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs evt)
        {
            try
            {
                // m_print is copied once so that the begin and end of the update block pair up for
                // this paint. After the first paint that sees the flag set, the flag is cleared,
                // and later paints skip the extra work.
                bool tmpPrint = m_print;
                if (tmpPrint)
                {
                    ControllUpdater.BeginUpdate(this);

                }
                base.OnPaint(evt);
                if (tmpPrint)
                {
                    if (this.Sheet != null)
                    {
                        // After the flagged paint the view scrolls back to the sheet's location,
                        // or to the document origin when there is no sheet.
                        this.DocPosition = this.Sheet.Location;
                    }
                    else
                    {
                        this.DocPosition = new System.Drawing.PointF(0, 0);
                    }

                    m_print = false;
                    ControllUpdater.EndUpdate(this);
                }
            }
            catch (Exception)
            {
                /// 捕获该异常，防止客户端异常停止
            }
        }

        /// <summary>サイズ変わった時　スクロールバー調整</summary>
        protected override void OnSizeChanged(EventArgs evt)
        {
            // Keeps the visible area from reaching past 10000 document units on either axis after
            // a resize. For example, DocPosition.X 9500 with a width of 800 gives a right edge of
            // 10300, so X is moved back by 300 to 9200.
            base.OnSizeChanged(evt);

            float distanceBottom;
            float distanceRight;
            float fixedNumX = 0.0f;
            float fixedNumY = 0.0f;

            distanceBottom = (this.DocPosition.Y + this.DisplayRectangle.Height);
            distanceRight = (this.DocPosition.X + this.DisplayRectangle.Width);

            if (distanceRight > 10000f)
            {
                fixedNumX = distanceRight - 10000f;
            }

            if (distanceBottom > 10000f)
            {
                fixedNumY = distanceBottom - 10000f;
            }

            // DocPosition is set only when one of the axes overflowed, so a resize that stays
            // inside the limit does not move the view.
            if (fixedNumX != 0.0f || fixedNumY != 0.0f)
            {
                this.DocPosition = new PointF(this.DocPosition.X - fixedNumX, this.DocPosition.Y - fixedNumY);
            }
        }

        private void SelectAll(object sender, EventArgs e)
        {
            // Menu handler that selects every object, not links only.
            SelectAll(false);
        }
        private void SelectAllWires(object sender, EventArgs e)
        {
            SelectAllWires();
        }
        private void CloseEditor(object sender, EventArgs e)
        {
            // Sends the per-device component editor command with the device ID in braced GUID form
            // and cptAction 0. CloseAllComponentEditor below sends the same command with the same
            // arguments.
            System.Collections.Generic.Dictionary<string, object> dict_argv = new System.Collections.Generic.Dictionary<string, object>();
            dict_argv.Add("devID", m_device.ID.ToString("B"));
            dict_argv.Add("cptAction", 0);
            ConnecterInterface.set("cmd_CptEditorEachDevice", dict_argv);
        }

        /// <summary>
        /// Stick to the grid
        /// </summary>
        private void SnapToGrid(object sender, EventArgs e)
        {
            // The global sheet setting becomes the opposite of the menu item's Checked value, and
            // the item itself is not changed here. Sheet_SetNotify reacts to the SnapToGrid key by
            // calling UpdateSheet.
            ToolStripMenuItem uiMenuIitem = sender as ToolStripMenuItem;
            if (uiMenuIitem != null)
            {
                GlobalDatabase global = GlobalDatabaseInstance.instance();
                global.Sheet.SnapToGrid = !(uiMenuIitem.Checked);
            }
        }

        private void CloseAllComponentEditor(object sender, EventArgs e)
        {
            // Builds the same command and arguments as CloseEditor.
            System.Collections.Generic.Dictionary<string, object> dict_argv = new System.Collections.Generic.Dictionary<string, object>();
            dict_argv.Add("devID", m_device.ID.ToString("B"));
            dict_argv.Add("cptAction", 0);
            ConnecterInterface.set("cmd_CptEditorEachDevice", dict_argv);
        }

        /// <summary>
        /// perform zoom in
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual float ZoomIn()
        {
            // Zooms in by a fixed step of 0.25, so 1.0 becomes 1.25. The return value is read back
            // from DocScale, not taken from the local sum.
            float scale = DocScale;
            scale += 0.25f;
            DocScale = scale;
            return DocScale;
        }
        /// <summary>
        /// perform zoom out
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual float ZoomOut()
        {
            // Zooms out by the same 0.25 step, so 1.25 becomes 1.0. The result is read back from
            // DocScale.
            float scale = DocScale;
            scale -= 0.25f;
            DocScale = scale;
            return DocScale;
        }
        /// <summary>
        /// restore zoom to 100%
        /// </summary>
        /// <returns>
        /// </returns>
        public virtual float ZoomNormal()
        {
            DocScale = 1.0f;
            return DocScale;
        }
        /// <summary>
        ///　ズームして全体表示する
        /// </summary>
        public float ZoomToFit()
        {
            // RescaleToFit picks the scale, and the scale it settles on is returned.
            RescaleToFit();
            return DocScale;
        }
        #region IDiagramView メンバ
        /// <summary>
        /// Select all diagram object
        /// </summary>
        public override void SelectAll()
        {
            // Selects every object, not links only, through SelectAll(bool).
            SelectAll(false);
        }
        /// <summary>
        /// Select all wire
        /// </summary>
        public void SelectAllWires()
        {
            // Same routine as SelectAll, but only DiagramLink objects are added.
            SelectAll(true);
        }
        public bool SelectAll(bool wire = false)
        {
            // The signal-path display is hidden with the false argument before the selection is
            // rebuilt.
            HideSoundFlow(false);

            // The current selection is split in two. goObjects holds entries that have no user
            // block anywhere in their parent chain, and userBlock holds each distinct user block
            // that encloses a selected entry. The walk starts at the entry itself, so a selected
            // user block node counts as its own enclosing block.
            GoCollection goObjects = new GoCollection();
            GoCollection userBlock = new GoCollection();
            foreach (GoObject current in Selection)
            {
                GoObject parent = current;
                bool flag = true;
                while (parent != null)
                {
                    if (parent is DiagramUserBlockNode)
                    {
                        if (!(userBlock.Contains( parent)))
                        {
                            userBlock.Add(parent);
                        }
                        flag = false;
                        // Only the innermost user block found on the way up is recorded for an
                        // entry.
                        break;
                    }
                    else
                    {
                        parent = parent.Parent;
                    }
                }
                if (flag)
                {
                    goObjects.Add(current);
                }
            }
            
            try
            {
                CursorName = "wait";
                // The selection is cleared without the finished event, so listeners are told only
                // once, after the new selection is in place.
                if (Selection is DiagramSelection)
                {
                    (Selection as DiagramSelection).ClearNoRaiseSelectionFinished();
                }
                GoCollection goCollection = new GoCollection();
                // Only expanded blocks give their inner objects (or only their inner links when
                // wire is true). A block that is collapsed adds nothing.
                if (0 < userBlock.Count)
                {
                    foreach (DiagramUserBlockNode current2 in userBlock)
                    {
                        if (current2.IsExpanded)
                        {
                            if (wire)
                            {
                                foreach (GoObject item in current2.GetInObjects())
                                {
                                    if (item is DiagramLink)
                                    {
                                        goCollection.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                goCollection.AddRange(current2.GetInObjects());
                            }
                        }
                    }
                }
                // The whole document (or all its links) is added when some selected entry lay
                // outside every user block, or when nothing was selected. For example, a selection
                // holding only one node inside expanded block A leads to selecting A's contents
                // only. A selection that lies only inside collapsed blocks ends up empty.
                if (0 < goObjects.Count || ( 0 >= goObjects.Count && 0 >= userBlock.Count))
                {
                    if (wire)
                    {
                        foreach (GoObject item in Document)
                        {
                            if (item is DiagramLink)
                            {
                                goCollection.Add(item);
                            }
                        }
                    }
                    else
                    {
                        goCollection.AddRange(Document);
                    }
                }
                Selection.AddRange(goCollection);
                // The selection was cleared without the event, so the finished selection is told
                // once here (the tool bar's Select All / Unselect All follow it).
                RaiseSelectionFinished();
            }
            finally
            {
                // The cursor goes back to default even if building the selection throws. The
                // method itself always returns true.
                CursorName = "default";
            }
            return true;
        }


        #endregion

        private void Sheet_SetNotify(object sender, InfoEventArgs e)
        {
            // A change to SnapToGrid or PaperEnable rebuilds the grid through UpdateSheet. A
            // PaperUpdate change does work only when the new value is true: it recomputes the
            // sheet bounds from the page setting and PrintScale, then updates the scroll bars.
            Sheet info = e.Info as Sheet;
            if ((e.Key == Utility.GetPropName<bool>(() => info.SnapToGrid))
                || (e.Key == Utility.GetPropName<bool>(() => info.PaperEnable)))
            {
                UpdateSheet(info.PaperEnable);
            }
            else if ((e.Key == Utility.GetPropName<bool>(() => info.PaperUpdate)) && info.PaperUpdate)
            {
                // 用紙情報
                if (this.Sheet != null)
                {
                    this.Sheet.UpdateBounds(info.GetPrintPageSetting(), PrintScale);
                    UpdateScrollBars();
                }
            }
        }
        /// <summary>
        /// event is MainWindowInfo_SetNotify
        /// </summary>
        private void MainWindowInfo_SetNotify(object sender, InfoEventArgs e)
        {
            // Reacts only to the TraceSignalPath key, and compares the old state in e.Before with
            // the new one.
            MainWindowInfo info = e.Info as MainWindowInfo;

            if (e.Key == Utility.GetPropName<MainWindowInfo.TRACE_SIGNAL_PATH_STATE>(() => info.TraceSignalPath))
            {
                MainWindowInfo.TRACE_SIGNAL_PATH_STATE before = (MainWindowInfo.TRACE_SIGNAL_PATH_STATE)e.Before;
                // A change from UnChecked to any other state prepares the trace and starts the
                // simulation.
                if (before == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.UnChecked
                            && info.TraceSignalPath != MainWindowInfo.TRACE_SIGNAL_PATH_STATE.UnChecked)
                {
                    PreparationTraceSignalPath();
                    this.StartSoundFlowSimulate();
                }
                // Trace LinkがOFFに変更
                else if (info.TraceSignalPath == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.UnChecked)
                {
                    // A change to UnChecked sends the OFF trace command and hides the flow with
                    // the true argument.
                    this.DiagramDoc.SetSoundFlowCommand((ushort)DiagramDefine.TRGCMD.OFF);
                    this.HideSoundFlow(true);
                }
                else
                {
                    // Any other change, between two states that are not UnChecked, sends RESMPL
                    // and restarts the simulation without preparing the trace again.
                    this.DiagramDoc.SetSoundFlowCommand((ushort)DiagramDefine.TRGCMD.RESMPL);
                    StartSoundFlowSimulate();
                }
            }
        }
        private void SequenceManager_SeqNotify(object sender, SeqEventArgs e)
        {
            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;

            // Only while the signal path is traced, and only for the listed commands that add or
            // remove objects, the trace is refreshed.
            if (info.TraceSignalPath != MainWindowInfo.TRACE_SIGNAL_PATH_STATE.UnChecked)
            {
                if ((e.Command == "cmd_ObjectAdd")
                        || (e.Command == "cmd_ObjectDelete")
                        || (e.Command == "cmd_ObjectCut")
                        || (e.Command == "cmd_ObjectAddPaste")
                        || (e.Command == "cmd_ObjectAddPasteToUserBlock")
                        || (e.Command == "cmd_ObjectDuplicate")
                        || (e.Command == "cmd_ObjectDragDuplicate"))
                {
                    // A command result of 0 is taken as success. Only then is the sound-flow file
                    // saved and the simulation resampled and restarted.
                    if (e.Result == 0)
                    {
                        this.DiagramDoc.SaveSoundFlowFile(false);
                        this.DiagramDoc.SetSoundFlowCommand((ushort)DiagramDefine.TRGCMD.RESMPL);
                        this.StartSoundFlowSimulate();
                    }
                }
            }
        }

        private void LocalDatabase_SetNotify(object sender, InfoEventArgs e)
        {
            LocalDatabase info = e.Info as LocalDatabase;
        }

        #region functions
        public bool UpdateSheet(bool enable)
        {
            bool result = true;

            // The current scale and scroll position are saved here and restored after the grid and
            // sheet properties are reassigned.
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            float scale = DocScale;
            PointF position = DocPosition;
            if (enable)
            {
                // With the paper enabled, the view's own grid is switched off and the sheet's grid
                // is set to draw dots. Both grids share the global cell size, and both use jump
                // snapping only while SnapToGrid is on.
                BackgroundHasSheet = false;
                SheetStyle = GoViewSheetStyle.None;
                GridCellSize = global.Sheet.Grid;
                GridStyle = GoViewGridStyle.None;

                GridSnapDrag = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
                GridSnapResize = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;

                BackgroundHasSheet = true;
                SheetStyle = GoViewSheetStyle.WholeSheet;
                Sheet.Grid.CellSize = global.Sheet.Grid;
                Sheet.Grid.SnapDrag = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
                Sheet.Grid.Style = GoViewGridStyle.Dot;

                Sheet.Grid.SnapResize = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;

                Sheet.Grid.LineColor = System.Drawing.Color.Black;
                Sheet.Grid.MajorLineFrequency = new Size(0, 0);
                Sheet.Grid.MajorLineDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                Sheet.Grid.LineDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                Sheet.Grid.SnapOpaque = false;
            }
            else
            {
                // With the paper disabled, no sheet is drawn and the view's own grid draws the
                // dots, with the same snap rule.
                BackgroundHasSheet = false;
                SheetStyle = GoViewSheetStyle.None;
                GridCellSize = global.Sheet.Grid;
                GridSnapDrag = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;
                GridStyle = GoViewGridStyle.Dot;

                GridSnapResize = global.Sheet.SnapToGrid ? GoViewSnapStyle.Jump : GoViewSnapStyle.None;

                GridLineColor = System.Drawing.Color.Black;

                GridMajorLineFrequency = new Size(0, 0);

                GridMajorLineDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                GridLineDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            }

            DocScale = scale;
            DocPosition = position;

            // The background colour is assigned to itself, which passes the current value through
            // the Info setter again. The method always returns true.
            Info.BackgroundColor = Info.BackgroundColor;
            return result;
        }
        /// <summary>更新されたスロット情報からコンポーネント情報を更新する</summary>
        /// <param name="card">スロット情報</param>
        public bool UpdateSlotComponent(Memory.Card card)
        {
            bool result = true;
            // Only DiagramNode components whose "slot" detail names this card's number are
            // updated. The detail is read as number, colon, direction, for example "3:in".
            foreach (GoObject obj in (this.Document as DiagramDoc).GetComponentObjects(false))
            {
                if (obj is DiagramNode)
                {
                    DiagramNode node = obj as DiagramNode;
                    if (node.Component.Ditail.ContainsKey("slot"))
                    {
                        string[] slotVal = node.Component.Ditail["slot"].ToString().Split(':');
                        int index = int.Parse(slotVal[0]);
                        if (index == card.No)
                        {
                            // With card 3 named X, "3:in" gives the label and type "X(IN)",
                            // "3:out" gives "X(OUT)", and any other direction gives plain "X".
                            // When the card name is empty, the category's display name is put
                            // back.
                            if (card.Name != "")
                            {
                                if (slotVal[1] == "in")
                                {
                                    node.Info.SetLabel(card.Name + "(IN)");

                                    node.Info.SetType(card.Name + "(IN)");
                                }
                                else if (slotVal[1] == "out")
                                {
                                    node.Info.SetLabel(card.Name + "(OUT)");

                                    node.Info.SetType(card.Name + "(OUT)");
                                }
                                else
                                {
                                    node.Info.SetLabel(card.Name);

                                    node.Info.SetType(card.Name);
                                }
                            }
                            else
                            {
                                node.Info.SetLabel(node.Category.DispName);
                                node.Info.SetType(node.Category.DispName);
                            }
                            // 変更通知する 512/No
                            Dictionary<string, object> d = new Dictionary<string, object>();
                            // Each updated node sends one notification with the device and
                            // component UIDs, its parameter address "512/" plus the node number,
                            // and the new label.
                            d.Add("devUID", Device.ID.ToString("B"));
                            d.Add("cptUID", node.UID.ToString("B"));
                            d.Add("prmAddr", "512/" + node.No);
                            d.Add("cptLabel", node.Label.Text);
                            ConnecterInterface.ntf("", d);
                        }

                    }
                }
            }
            // The selection-finished event is raised once after all nodes, even when no node
            // matched.
            RaiseSelectionFinished();
            return result;
        }
        public void setClickCreateTool(GoObject node, List<object> list )
        {
            // The prototype and parameter list are stored on the shared click-create tool before
            // it becomes the active tool, so the next click creates that object.
            m_clickCreateTool.Prototype = node;
            m_clickCreateTool.PrmList = list;
            this.Tool = m_clickCreateTool;
        }
        private bool CreateSlot(ref List<GoObject> list, ref string cardName, Point point, bool isCenter, bool moveLeft, int margin)
        {
            // Returns false only when no list is given. It returns true whether the dialog was
            // confirmed or cancelled.
            if (list == null)
            {
                return false;
            }
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            // The dialog opens on the global current card. The isCenter argument chooses between
            // centring it on the point and placing it near the point.
            using (ObjectInsert.ObjectInsertSlot dialog = new ObjectInsert.ObjectInsertSlot(global.CurrentCard))
            {
               if (isCenter)
                {
                    Utility.SetDlgStartPositionCursorAtCenter(dialog, point);
                }
                else
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, point, moveLeft, margin);
                }

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    Card card = dialog.GetCard();
                    // With no card chosen, cardName and the global current card become empty.
                    // Otherwise they hold the chosen card's name.
                    cardName = (card == null) ? "" : card.Name;
                    global.CurrentCard = cardName;
                    for (int cat = 0; cat < global.Categories.Count; cat++)
                    {
                        // Only the two categories with these IDs are used. Every component in each
                        // of them becomes a new node in the list.
                        if (Utility.ToString(global.Categories[cat].ID).ToUpper() != "{6DDB911A-6BF7-4B39-89D8-35106DBFC239}"
                            && Utility.ToString(global.Categories[cat].ID).ToUpper() != "{43E6237F-AF05-43C0-A8B7-E9B167385835}")
                        {
                            continue;
                        }

                        for (int com = 0; com < global.Categories[cat].Components.Count; com++)
                        {
                            DiagramNode dnode = CreateDiagramNode(global.Categories[cat], global.Categories[cat].Components[com], false);
                            if (dnode != null)
                            {
                                list.Add(dnode);
                            }
                            if (Utility.ToString(global.Categories[cat].ID).ToUpper() == "{43E6237F-AF05-43C0-A8B7-E9B167385835}")
                            {
                                // Nodes of the second category are moved right of the stored
                                // cursor by three scaled node widths, or four for the card named
                                // in the condition. For example, cursor X 100, width 40 and scale
                                // 1 give 220, or 260 for that card.
                                int x = m_tmpCursorPos.X + (int)(dnode.Width * 3 * DocScale);
                                if (card != null && card.Name == "MY4-AEC")
                                { 
                                    x += (int)(dnode.Width * DocScale);
                                }
                                dnode.RelocationOffset(ConvertViewToDoc(new Point(x, m_tmpCursorPos.Y)), this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                            }
                        }
                    }
                }
                // Focus goes back to the view after the dialog closes, whatever the result.
                Focus();
            }
            return true;
        }
        public GoObject CreateObjectFromCategoryDispName(ref List<Object> prmList, string dispName, Point point, bool isCenter, bool moveLeft, int margin, bool inc)
        {
            GoObject go = null;
            // The reserved names for text, user block and the two snake kinds, plus "Delay" and
            // "Delay Matrix", each have their own builder. Any other name is looked up as a
            // category, and null is returned when none is found.
            if (dispName == DROP_ACCEPTABLE_NAME_TEXT)
            {
                go = CreateText();
            }
            else if (dispName == DROP_ACCEPTABLE_NAME_USER_BLOCK)
            {
                go = CreateUserBlockViaDialog(point, SizeF.Empty, isCenter, moveLeft, margin);
            }
            else if (dispName == DROP_ACCEPTABLE_NAME_SNAKE_INPUT || dispName == DROP_ACCEPTABLE_NAME_SNAKE_OUTPUT)
            {
                go = CreateSnake(dispName, point, isCenter, moveLeft, margin, -1);
            }
            else if(dispName == "Delay" || dispName == "Delay Matrix")
            {
                go = CreateDiagramNodeMultiCate(dispName, point, isCenter, moveLeft, margin, inc);
            }
            else
            {
                Category category = Utility.findCategory(dispName);
                if (category == null)
                {
                    return null;
                }
                go = CreateObjectFromCategory(ref prmList, category, point, isCenter, moveLeft, margin, inc);
            }
            return go;
        }
        private GoObject CreateObjectFromCategory(ref List<Object> prmList, Category category, Point point, bool isCenter, bool moveLeft, int margin, bool inc)
        {
            // Returns null when the document is not a DiagramDoc. Otherwise the category's
            // RequireDlg flag chooses between direct creation and the dialog path.
            GoObject go = null;
            DiagramDoc diagramDocument = this.Document as DiagramDoc;
            if (diagramDocument != null)
            {
                if (!category.RequireDlg)
                {
                    go = CreateComponentStraight(category , inc);
                }
                else
                {
                    /// ダイアログが必要な為、処理を個々で
                    go = CreateComponentAtDialog(ref prmList, category, point, isCenter, moveLeft, margin , inc);
                }
            }
            return go;
        }
        private GoObject CreateComponentStraight(Category category, bool inc )
        {
            DiagramNode node = null;

            // きりのいいComponentなので、直接Node出力
            Component component = category.Components[0];
            // Unlike SelectAll, this uses the ordinary Clear.
            if (Selection is DiagramSelection)
            {
                (Selection as DiagramSelection).Clear();
            }
            node = CreateDiagramNode(category, component, inc);

            return node;
        }

        private GoObject CreateComponentAtDialog(ref List<object> prmList, Category category, Point point, bool isCenter, bool moveLeft, int margin , bool inc)
        {
            /// ダイアログが必要な為、処理を個々で操作する。
            DiagramNode node = null;
            // The category ID in upper-case braced form chooses which dialog to open.
            string guid = category.ID.ToString("B").ToUpper();

            if (guid == "{C244EF90-6098-4A72-9132-7910D5F57623}" ||
                guid == "{BEE763E0-B291-4A21-AAC3-BA54B3C4B155}")
            {/// AutoMixer と RoomCombiner
                // For these two categories the room dialog supplies the component and a room
                // layout. The layout goes into prmList through SetRoomInfo, with one address
                // template for each of the two IDs.
                using (RoomCombineCtrl.RoomCombinerForm dialog = new RoomCombineCtrl.RoomCombinerForm(category))
                {
                    if (isCenter)
                    {
                        Utility.SetDlgStartPositionCursorAtCenter(dialog, point);
                    }
                    else
                    {
                        Utility.SetDlgStartPositionCursorNear(dialog, point, moveLeft, margin);
                    }

                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        Memory.Component component = dialog.GetComponent();
                        node = CreateDiagramNode(category, component, inc);

                        if (guid == "{BEE763E0-B291-4A21-AAC3-BA54B3C4B155}")
                        {
                            int roomNum = dialog.GetRoomNum();
                            Dictionary<int, List<Point>> roomInfo = dialog.GetRoomInfo();
                            SetRoomInfo(ref prmList, roomNum, roomInfo, PRM_ADDRESS_ROOM_LAYOUT, node.No);
                        }
                        else if (guid == "{C244EF90-6098-4A72-9132-7910D5F57623}")
                        {
                            int roomNum = dialog.GetRoomNum();
                            Dictionary<int, List<Point>> roomInfo = dialog.GetRoomInfo();
                            SetRoomInfo(ref prmList, roomNum, roomInfo, PRM_ADDRESS_ROOM_AUTOMIX_LAYOUT, node.No);

                            int[] mic = dialog.GetMicInfo();
                            // For each microphone index a value is added. It is 0 when the dialog
                            // gives 1 or less, and otherwise (mic - 1) / (roomNum - 1). For
                            // example, mic 3 with 5 rooms gives 0.5.
                            for (int idxMic = 0; idxMic < mic.Length; idxMic++)
                            {
                                Dictionary<string, object> setPrm = new Dictionary<string, object>();

                                string addr = "512/" + node.No + "/" + string.Format(PRM_ADDRESS_ROOM_AUTOMIX_MIC, idxMic);
                                float valueBefOneCh = 0;
                                float value = 0;

                                if (mic[idxMic] - 1 > 0)
                                {
                                    value = (float)(mic[idxMic] - 1) / (float)(roomNum - 1);
                                }

                                setPrm.Add("prmAddr", addr);
                                setPrm.Add("value", value);
                                setPrm.Add("beforevalue", valueBefOneCh);

                                prmList.Add(setPrm);
                            }
                        }
                    }
                    Focus(); /// ダイアログが閉じたのでフォーカスを敢えて当てる
                }
            }
            else if (guid == "{9E529452-0E52-4684-8439-4356DBA2A657}")
            {
                // Collects the components of this category already used by nodes on the device, so
                // the dialog can be given them.
                List<Component> componentsModel = new List<Component>();
                foreach (DiagramObject nodeInfo in m_device.Objects)
                {
                    if (!(nodeInfo.NodeInfo is DiagramNodeInfo))
                    {
                        continue;
                    }

                    DiagramNodeInfo dNodeInfo = nodeInfo.NodeInfo as DiagramNodeInfo;
                    
                    Component info = category.Components.FindInfo(dNodeInfo.Node.Component.UniqID);
                    
                    if (info != null) 
                    {
                        componentsModel.Add(info);
                    }
                }

                using (ObjectInsert.ObjectInsertSolmevan dialog = new ObjectInsert.ObjectInsertSolmevan(category , componentsModel))
                {
                    if (isCenter)
                    {
                        Utility.SetDlgStartPositionCursorAtCenter(dialog, point);
                    }
                    else
                    {
                        Utility.SetDlgStartPositionCursorNear(dialog, point, moveLeft, margin);
                    }

                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        Component component = dialog.GetComponent();
                        string baseLabel = string.Empty;
                        if (component.Ditail.ContainsKey("disp_name"))
                        {
                            baseLabel = component.Ditail["disp_name"];
                        }
                        // The new node's base label comes from the component's "disp_name" detail
                        // when present. Otherwise it is empty.
                        node = CreateDiagramNode(category, component, inc , baseLabel);

                        List<object> revoLastPrmList = new List<object>();
                        foreach (Parameter p in component.Parameters)
                        {
                            // Only parameters whose GetX returns a value become fader entries. The
                            // position is the table offset for the component ID plus that value.
                            int? oscInfo = p.GetX();
                            if (oscInfo == null)
                            {
                                continue;
                            }

                            Dictionary<string, object> revo = new Dictionary<string, object>();

                            revo.Add("rmtctrolType", (int)DEF.ControllType.fader);
                            revo.Add("devUID", Utility.ToString(m_device.ID));

                            // レボラブ特殊処理対応
                            revo.Add("assign", Utility.IntToHexString(p.Assign));

                            revo.Add("prmAddr", "512/" + node.No.ToString() + "/" + p.StringAddr);
                            revo.Add("position", CmdAttrVal.CPTGUID2POSITION_SOLMEVAN[Utility.ToString(component.ID).ToUpper()] + oscInfo.Value);
                            revoLastPrmList.Add(revo);
                        }

                        // All fader entries go into prmList as one dictionary, under "list", with
                        // single-select mode.
                        Dictionary<string, object> setPrm = new Dictionary<string, object>();
                        setPrm.Add("devUID", Utility.ToString(m_device.ID));
                        setPrm.Add("type", (int)DEF.ColSetType.revoObj);
                        setPrm.Add("selectMode", (int)DEF.ControllSelctMode.singleSelect);
                        setPrm.Add("list", revoLastPrmList);

                        prmList.Add(setPrm);
                    }
                    Focus(); /// ダイアログが閉じたのでフォーカスを敢えて当てる
                }
            }
            else
            {
                Dictionary<string, int> compoCount = new Dictionary<string, int>();
                // Counts of components already in the document are given to the general insert
                // dialog.
                Utility.GetComponentTotalCount( out compoCount , this.DiagramDoc );

                using (ObjectInsertDialog dialog = new ObjectInsertDialog(category, ObjectInsertDialog.CALL_TYPE.NORMAL, compoCount))
                {
                    if (isCenter)
                    {
                        Utility.SetDlgStartPositionCursorAtCenter(dialog, point);
                    }
                    else
                    {
                        Utility.SetDlgStartPositionCursorNear(dialog, point, moveLeft, margin);
                    }

                    DialogResult result = dialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        Component component = dialog.GetComponent();
                        node = CreateDiagramNode(category, component, inc );
                    }
                    Focus(); /// ダイアログが閉じたのでフォーカスを敢えて当てる
                }

            }
            // Null when the dialog was cancelled. In that case prmList is left unchanged.
            return node;
        }

        private bool SetRoomInfo(ref List<Object> list, int roomNum, Dictionary<int, List<Point>> roomInfo, string prmAddr, int cptNo)
        {
            bool res = true;

            // Only room indexes 0 to roomNum - 1 are read, and indexes missing from roomInfo are
            // skipped. Each point gives one address built by formatting the template with its X
            // and Y.
            for (int i = 0; i < roomNum; i++)
            {
                if (roomInfo.ContainsKey(i))
                {
                    List<Point> list_ = roomInfo[i];
                    foreach (Point data in list_)
                    { 
                        string addr = "512/" + cptNo + "/" + string.Format(prmAddr, data.X, data.Y);
                        float valueBefOneCh = 0;
                        // Room 0 gives 0.125, room 1 gives 0.25, and so on. The method always
                        // returns true.
                        float value = (float)(i + 1) / 8; /// 0 base
                        Dictionary<string, object> setPrm = new Dictionary<string, object>();

                        setPrm.Add("prmAddr", addr);
                        setPrm.Add("value", value);
                        setPrm.Add("beforevalue", valueBefOneCh);

                        list.Add(setPrm);
                    }
                }
            }
            return res;
        }

        public GoObject CreateText()
        {
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            DiagramTextNode go = new DiagramTextNode(Guid.NewGuid(), global.Text);
            // The text node gets a new GUID and is placed at the stored cursor position, converted
            // from view to document coordinates.
            go.RelocationOffset(ConvertViewToDoc(m_tmpCursorPos), this);

            return go;
        }

        public GoObject CreateUserBlockViaDialog(Point point, SizeF size, bool isCenter, bool moveLeft, int margin, string userLabel = "")
        {
            DiagramUserBlockNode go = null;
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            // The dialog opens with the input and output counts chosen last time. On OK those
            // counts are stored back in the global settings for the next call.
            using (UserBlockEditDialog dialog = new UserBlockEditDialog(global.UserBlock.Input, global.UserBlock.Output))
            {
                if (isCenter)
                {
                    Utility.SetDlgStartPositionCursorAtCenter(dialog, point);
                }
                else
                {
                    Utility.SetDlgStartPositionCursorNear(dialog, point, moveLeft, margin);
                }

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    int inputIndex = dialog.InputIndex;
                    int outputIndex = dialog.OutputIndex;
                    go = CreateUserBlock(inputIndex, outputIndex, userLabel, size) as DiagramUserBlockNode;
                    global.UserBlock.Input = dialog.InputIndex;
                    global.UserBlock.Output = dialog.OutputIndex;
                }
                Focus();
            }
            // Null when the dialog is cancelled.
            return go;
        }

        public GoObject CreateUserBlock(int inputNum, int outputNum, string userLabel, SizeF size)
        {
            GlobalDatabase global = GlobalDatabaseInstance.instance();
            List<string> sameNames = new List<string>();
            DiagramDoc diagramDocument = this.Document as DiagramDoc;
            // Labels of the user blocks already in the document are collected, so the new label
            // can be made unique from them.
            foreach (GoObject go in diagramDocument)
            {
                if (go is DiagramUserBlockNode)
                {
                    DiagramUserBlockNode node = go as DiagramUserBlockNode;
                    sameNames.Add(node.Label.Text);
                }
            }
            if (userLabel == String.Empty)
            {
                // An empty label falls back to the global short display name before it is made
                // unique.
                userLabel = global.UserBlock.ShortDispName;
            }
            String nameNodup = Utility.GetNameNoDup(userLabel, sameNames, 2);
            DiagramUserBlockNode go2 = new DiagramUserBlockNode(Guid.NewGuid(), global.UserBlock, inputNum, outputNum, diagramDocument.Device.ID, nameNodup, GridCellSize, size);
            // The block is placed near the cursor before its size is refreshed, and it is created
            // collapsed.
            go2.RelocationOffset(ConvertViewToDoc(m_tmpCursorPos), this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            go2.RefreshSize(this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            go2.Info.SetExpand(false);
            return go2;
        }
        #endregion
    }
}
