/*
 * Turns a group of selected blocks into one user block and turns a user block back into loose
 * blocks, rewiring the connections that cross its boundary. It also builds new component, snake
 * and multi-category nodes from dialogs, places each near the stored cursor position
 * m_tmpCursorPos, and gives it a label not already used by another component. Key handling sends
 * shortcuts to wire selection, paste, duplicate, zoom, signal-path tracing and delete filtering
 * before passing the event to the base view. Editing operations wrap their changes in
 * StartTransaction/FinishTransaction so each becomes one named undoable step. Wire bundling,
 * z-order changes and left alignment all act on the current Selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;
using Designer.Core;
using Designer.Memory;
using System.Xml.Linq;
using Designer.Properties;
using System.Diagnostics.CodeAnalysis;
using Designer.ObjectInsert;

namespace Designer.UI {
    public partial class DiagramView : GoDrawView
    {
        //==============================================================================================================
        #region PUBLIC_METHOD

        //for use of user block
        public bool CreateUserBlockFromSelelctObject()
        {
            bool ret = true;
            // The sound-flow overlay is hidden while the diagram is rebuilt, and it is restarted
            // at the end only if IsShowSoundFlow reports it shown.
            HideSoundFlow();
            RectangleF bounds = RectangleF.Empty;
            var objs = new GoCollection();
            // Only top-level objects are gathered: diagram nodes other than existing user blocks,
            // so blocks are not nested, and text nodes. Node bounds come from the Icon, so labels
            // outside the icon don't enlarge the new block. Example: icons at (0,0,40,40) and
            // (100,50,40,40) give a union of (0,0,140,90).
            foreach (GoObject obj in Selection)
            {
                var objBounds = RectangleF.Empty;
                if (obj.Parent == null)
                {
                    if (obj is IDiagramNode && !(obj is DiagramUserBlockNode))
                    {
                        var dmNode = obj as IDiagramNode;
                        objs.Add(obj);
                        objBounds = dmNode.Icon.Bounds;
                    }
                    else if(obj is DiagramTextNode)
                    {
                        objs.Add(obj);
                        objBounds = obj.Bounds;
                    }
                    // Empty bounds are skipped, and the first real bounds replace the empty start
                    // value. Without this, a union with an empty (0,0,0,0) rectangle would stretch
                    // the result to include the origin.
                    if (!objBounds.IsEmpty)
                    {
                        if (bounds.IsEmpty)  {
                            bounds = objBounds;
                        } else {
                            bounds = RectangleF.Union(bounds, objBounds);
                        }
                    }
                }
            }
            if (objs.Count != 0)  {
                StartTransaction();  
                // Inflate adds 80 on every side. Example: (0,0,140,90) becomes (-80,-80,300,250),
                // which leaves room inside the block for its IO nodes around the moved objects.
                bounds.Inflate(80, 80);
                // If the returned object is not a DiagramUserBlockNode, the selected objects stay
                // where they are, but the sound-flow save and the transaction below still
                // complete.
                GoObject userblock = CreateUserBlockViaDialog(Cursor.Position, bounds.Size, true,false,0);
               
                if (userblock is DiagramUserBlockNode)  {
                    var node = userblock as DiagramUserBlockNode;
                    // The block is expanded, positioned at the inflated top-left, snapped to the
                    // grid and added to the document before any children are moved into it.
                    node.Expand();
                    node.RelocationOffset(bounds.Location, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    node.ResizeOffset(GridCellSize);
                    Document.Add(node);
                    // All objects are moved in first and the links are handled in a second pass.
                    // This way, when a link is examined, the Parent of each of its endpoints
                    // already shows whether that endpoint is inside the block.
                    foreach (GoObject obj in objs)  {
                        node.AddDiagramObject(obj, this);
                    }
                    foreach (GoObject obj in objs)  {
                        if (obj is GoNode)       {
                            var inOut = obj as GoNode;
                            // The links are copied into a separate collection because removing or
                            // reparenting a link while enumerating inOut.Links would change the
                            // collection being walked.
                            var links = new GoCollection();
                            var e = inOut.Links;
                            while (e.MoveNext())
                            {
                                var link = (GoObject) e.Current;
                                links.Add(link);
                            }
                            foreach (DiagramLink link in links)  {
                                var left = link.FromNode as GoNode;
                                var right = link.ToNode as GoNode;
                                // A link whose ends now have different parents crosses the block
                                // boundary and is deleted. A link with both ends inside the block
                                // becomes a child of the block.
                                if (left.Parent != right.Parent)          {
                                    link.Remove();
                                }else if (left.Parent == node && right.Parent == node)   {
                                    node.AddDiagramObject(link, this);
                                }
                            }
                        }
                    }
                    // The parameter tree is updated only when the device's parent is a
                    // LocalDatabase and both the panel and its tree view exist. Otherwise this
                    // step is skipped without notice, and no Changed notification is raised.
                    var db = m_device.Parent as LocalDatabase;
                    if (db != null) {
                        var control = db.GetControllerObject(typeof(ParametersPanel)) as ParametersPanel;
                        if (control != null) {                        
                            var treeView = control.GetParametersTreeView(m_device);
                            if (treeView != null) {
                                control.GetParametersTreeView(m_device).UpdateTreeForAddUserBlock(node);
                                node.Changed(10414, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
                            }
                        }
                    }
                    ((DiagramSelection)Selection).Clear();
                    Selection.Add(node);
                    RaiseSelectionFinished();
                    Focus();
                }
                // UnpackUserBlock ends with the same sound-flow save and command sequence.
                DiagramDoc.SaveSoundFlowFile(false);
                DiagramDoc.SetSoundFlowCommand(2);
                if (IsShowSoundFlow()){
                    StartSoundFlowSimulateLastTime();
                }
                FinishTransaction("CreateUserBlockFromSelelctObject");
            }
            return ret;
        }
        
        /// <summary>シートの作成
        /// </summary>
        public override GoSheet CreateSheet() {
            // The sheet is shown unless SheetStyle is None, and it is never printed or selectable.
            // The paper is fully transparent with a half-transparent yellow border, and its size
            // comes from the global print page setting scaled by PrintScale.
            var global = GlobalDatabaseInstance.instance();
            var sheet = new GoSheet();
            sheet.Visible = (this.SheetStyle != GoViewSheetStyle.None);
            sheet.Printable = false;
            sheet.Selectable = false;
            sheet.Paper.BrushColor = Color.FromArgb(0, 0, 0, 0);
            sheet.Paper.PenColor = Color.FromArgb(100, 255,255,0);
            sheet.MarginColor = Color.FromArgb(50, 255, 255, 255);
            sheet.Paper.Shadowed = false;
            sheet.UpdateBounds(global.Sheet.GetPrintPageSetting(), this.PrintScale);
            return sheet;
        }
        
        /// <summary>
        /// Dissolves each selected user block that is not protected. It records which source port
        /// should feed which destination port, deletes the block's IO nodes and the links touching
        /// them, moves the remaining contents to the document, removes the block, and then creates
        /// the recorded links.
        /// </summary>
        public bool UnpackUserBlock()
        {
            bool ret = true;
            HideSoundFlow();
            StartTransaction();
            var objs = new GoCollection();
            // The candidates are collected into a separate list first, so the removals below do
            // not happen while Selection is being enumerated.
            foreach (GoObject obj in Selection) {
                DiagramUserBlockNode node = null;
                if(obj is DiagramUserBlockNode) {
                    node = obj as DiagramUserBlockNode;
                    if (!node.Protect) {
                        objs.Add(node);
                    }
                }
            }
            foreach (DiagramUserBlockNode obj in objs) {
                obj.Info.SetExpand(true);
                // links maps each destination port to the source port that should drive it.
                // midlinks holds inner links that end on an IO block node, meaning a signal that
                // passes straight from an input node to an output node; each is keyed by that
                // inner link and stores the outside source. Dictionary.Add throws on a duplicate
                // key, so each destination port can hold only one recorded source.
                var links = new Dictionary<IGoPort, IGoPort>();
                var midlinks = new Dictionary<IGoLink, IGoPort>();
                // Outer left port i belongs to input node i/16, at that node's right port i%16.
                // Example: port 37 maps to InputNodes[2], right port 5. The first link on the
                // outer port gives the outside source src, and outer ports with no links are
                // skipped.
                for (int i = 0; i < obj.LeftPortsCount;i++ ) {
                    var leftPort = obj.GetLeftPort(i);
                    if (leftPort.LinksCount != 0) {
                        IGoPort src = null;
                        foreach (IGoLink link in leftPort.Links) { src = link.FromPort; break; }
                        var division = i / 16;
                        var mod = i % 16;
                        var inputNode = obj.InputNodes[division];
                        var innerPort = inputNode.GetRightPort(mod);
                        // Each inner link leaving that port either ends on another IO block and is
                        // kept in midlinks for the right-side pass, or ends on an inner block
                        // whose port is recorded to be fed directly from src.
                        foreach (IGoLink link in innerPort.Links) {
                            if (link.ToPort.Node is DiagramIOBlockNode) {
                                midlinks.Add(link, src);
                            } else {
                                links.Add(link.ToPort, src);
                            }
                        }
                    }
                }
                // The right side mirrors the left: outer port i maps to OutputNodes[i/16], left
                // port i%16. Here src is the inner port feeding the output node. If the output
                // node's inner port has no link, nothing is recorded and the outer links on this
                // port are not recreated.
                for (int i = 0; i < obj.RightPortsCount; i++) {
                    var rightPort = obj.GetRightPort(i);
                    if (rightPort.LinksCount != 0) {
                        var division = i / 16;
                        var mod = i % 16;
                        var outputNode = obj.OutputNodes[division];
                        IGoPort src = null;
                        var innerPort = outputNode.GetLeftPort(mod);
                        if (innerPort.LinksCount != 0) {
                            foreach (IGoLink link in innerPort.Links) { src = link.FromPort; break; }
                            foreach (IGoLink link in rightPort.Links) {
                                // If src has a link kept in midlinks, the signal passes straight
                                // through the block. In that case the outer destination is wired
                                // directly to the outside source, bypassing both IO nodes, and the
                                // search stops at the first match.
                                foreach (IGoLink link2 in src.Links) {
                                    if (midlinks.ContainsKey(link2)) {
                                        links.Add(link.ToPort, midlinks[link2]);
                                        break;
                                    }
                                }
                                // The inner source is recorded only when the pass-through search
                                // did not already record this destination.
                                if (!links.ContainsKey(link.ToPort)) {
                                    links.Add(link.ToPort, src);
                                }
                            }
                        }
                    }
                }
                // The tree is updated for the removed block while the block still holds its
                // contents.
                var db = m_device.Parent as LocalDatabase;
                if (db != null) {
                    var control = db.GetControllerObject(typeof(ParametersPanel)) as ParametersPanel;
                    if (control != null) {
                        var treeView = control.GetParametersTreeView(m_device);
                        if (treeView != null) {
                            control.GetParametersTreeView(m_device).UpdateTreeForDelUserBlock(obj);
                            obj.Changed(10415, 0, null, RectangleF.Empty, 0, null, RectangleF.Empty);
                        }
                    }
                }
                // IO block nodes, and any link that touches one or is missing an end, are deleted.
                // Every other object is detached from the block and added to the document at top
                // level.
                var innerObjs = obj.GetInObjects();
                foreach (GoObject innerObj in innerObjs) {
                    if (innerObj is DiagramIOBlockNode) {
                        innerObj.Remove();
                    } else if (innerObj is DiagramLink) {
                        var link = innerObj as DiagramLink;
                        if (link.ToNode is DiagramIOBlockNode || link.ToNode == null) {
                            innerObj.Remove();
                        } else if (link.FromNode is DiagramIOBlockNode || link.FromNode == null) {
                            innerObj.Remove();
                        } else {
                            obj.Remove(innerObj);
                            Document.Add(innerObj);
                        }
                    } else {
                        obj.Remove(innerObj);
                        Document.Add(innerObj);
                    }
                }
                // The block is removed only after its contents have been moved out, so the moved
                // objects no longer belong to it when it goes.
                obj.Remove();
                // The new links are created last, after the block and its IO nodes are gone. Each
                // one runs from the recorded source (Value) to the destination (Key). A result
                // that is not a DiagramLink is skipped and not rerouted.
                foreach (KeyValuePair<IGoPort, IGoPort> link in links) {
                    var gnLink = CreateLink(link.Value, link.Key) as DiagramLink;
                    if (gnLink != null) {
                        gnLink.UpdateRoute();
                    }
                }
            }
            DiagramDoc.SaveSoundFlowFile(false);
            DiagramDoc.SetSoundFlowCommand(2);
            if (IsShowSoundFlow()) {
                StartSoundFlowSimulateLastTime();
            }
            FinishTransaction("UnpackUserBlock");
            return ret;
        }

        private GoObject CreateGroup() {
            var group = new DiagramNodeGrouping();
            // The group is placed at m_tmpCursorPos converted from view to document coordinates.
            group.Location = ConvertViewToDoc(m_tmpCursorPos);
            return group;
        }
        //--------------------------------------------------------------------------------------------------
        public DiagramNode CreateDiagramNode(Category category, Designer.Memory.Component component, bool inc, string userLabel="")
        {
            // The instance ID comes from the component's "guid" detail, and a new one is made when
            // that detail is missing or can't be parsed. The component number is set only when inc
            // is true.
            var doc = Document as DiagramDoc;

            Guid instanceID = Guid.Empty;
            if (component.Ditail.ContainsKey("guid"))
            {
                bool parsed = Guid.TryParse(component.Ditail["guid"], out instanceID);
                if (!parsed)
                {
                    instanceID = Guid.NewGuid();
                }
            }
            else
            {
                instanceID = Guid.NewGuid();
            }

            // Examples: inc true with "no" = "12" gives 12. inc true with an unparsable or missing
            // "no" takes doc.GetNextComponentNo. inc false leaves 0 whatever the details say.
            int no = 0;
            if (component.Ditail.ContainsKey("no"))
            {
                if (inc)
                {
                    bool parsed = int.TryParse(component.Ditail["no"], out no);
                    if (!parsed)
                    {
                        doc.GetNextComponentNo(ref no);
                    }
                }
            }
            else
            {
                if (inc)
                {
                    doc.GetNextComponentNo(ref no);
                }
            }

            //エレメント名重複チェック
            var nameList = new List<string>();
            // Every DiagramNode label among the component objects is collected so the new label
            // can be made unique.
            foreach (GoObject go in doc.GetComponentObjects(false))
            {
                if (go is DiagramNode)
                {
                    var node = (go as DiagramNode);
                    nameList.Add(node.Label.Text);
                }
            }
            // An empty userLabel falls back to the "disp_name" detail, and then to the category's
            // DispName.
            if (userLabel == string.Empty) {
                if (component.Ditail.ContainsKey("disp_name")) {
                    userLabel = component.Ditail["disp_name"];
                } else {
                    userLabel = category.DispName;
                }
            }
            string newName = Utility.GetNameNoDup(userLabel, nameList);
            var newNode = new DiagramNode(instanceID, no, category, component, m_device.ID, newName, GridCellSize);
           
            // The category now records this component as its current one.
            // CreateDiagramNodeMultiCate relies on the same field.
            category.Current = component.ID;

            // The position comes from m_tmpCursorPos, not from any argument, and is snapped near
            // that point.
            newNode.RelocationOffset(ConvertViewToDoc(m_tmpCursorPos), this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
            return newNode;
        }

        //entry for dragdrop, in case of 'point' argument, the point is in view coordinated
        public DiagramSnakeNode CreateSnake(string dispName, Point point, bool isCenter, bool moveLeft, int margin, int channel=-1)
        {
            // dispName chooses either the input or the output snake template. point is used only
            // to place the dialog, while the new node is positioned at m_tmpCursorPos. A channel
            // greater than 0 overrides the template's default channel count in the dialog.
            DiagramSnakeNode node = null;
            var global = GlobalDatabaseInstance.instance();
            Snake snake = null;
            var nodeList = new List<DiagramSnakeNode>();

            if (dispName == DROP_ACCEPTABLE_NAME_SNAKE_INPUT) {
                snake = global.SnakeInput;
            } else if (dispName == DROP_ACCEPTABLE_NAME_SNAKE_OUTPUT) {
                snake = global.SnakeOutput;
            }
            // Every existing snake node is passed to the dialog.
            foreach (GoObject gno in DiagramDoc.GetAllDiagramObjects()) {
                if (gno is DiagramSnakeNode) {
                    nodeList.Add(gno as DiagramSnakeNode);
                }
            }
            using (var dlg = new SnakeEditDialog(snake, nodeList, (channel > 0) ? channel : snake.Channel)) {
                if (isCenter) {
                    Utility.SetDlgStartPositionCursorAtCenter(dlg, point);
                } else {
                    Utility.SetDlgStartPositionCursorNear(dlg, point, moveLeft, margin);
                }
                if (dlg.ShowDialog() == DialogResult.OK) {
                    // On OK, the node gets a new guid and the channel count and name from the
                    // dialog. snake.Channel is updated so the next dialog starts with this count.
                    // On cancel, null is returned. Focus goes back to the view either way.
                    node = new DiagramSnakeNode(Guid.NewGuid(), snake, dlg.ChannelCount, m_device.ID, dlg.SnakeName, GridCellSize);
                    node.RelocationOffset(ConvertViewToDoc(m_tmpCursorPos), this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    snake.Channel = dlg.ChannelCount;
                }
                Focus();
            }

            return node;
        }

        /// <summary>
        /// Collects every category whose DispName equals dispName and lets the user pick a category
        /// and a component. The new node always gets a new guid, a number only when inc is true,
        /// and a unique label based on the chosen category's DispName. It returns null on cancel.
        /// </summary>
        DiagramNode CreateDiagramNodeMultiCate(string dispName, Point point, bool isCenter, bool moveLeft, int margin, bool inc)
        {
            var cateList = new List<Category>();
            var global = GlobalDatabaseInstance.instance();
            foreach (Category cate in global.Categories)
            {
                if (cate.DispName == dispName)
                {
                    cateList.Add(cate);
                }
            }

            using (var dlg = new ObjectInsertMultiDialog(cateList, ObjectInsertMultiDialog.CALL_TYPE.NORMAL)) {
                if (isCenter)
                {
                    Utility.SetDlgStartPositionCursorAtCenter(dlg, point);
                }
                else
                {
                    Utility.SetDlgStartPositionCursorNear(dlg, point, moveLeft, margin);
                }
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Designer.Memory.Component cmp = dlg.GetComponent();
                    Category cate = dlg.GetCategory();

                    var doc = Document as DiagramDoc;
                    int no = 0;
                    if (inc)
                    {
                        doc.GetNextComponentNo(ref no);
                    }

                    //エレメント名重複チェック
                    var nameList = new List<string>();
                    foreach (GoObject go in doc.GetComponentObjects(false))
                    {
                        if (go is DiagramNode)
                        {
                            var node = (go as DiagramNode);
                            nameList.Add(node.Label.Text);
                        }
                    }
                    string newName = Utility.GetNameNoDup(cate.DispName, nameList);
                    var newNode = new DiagramNode(Guid.NewGuid(), no, cate, cmp, m_device.ID, newName, GridCellSize);
                    cate.Current = cmp.ID;

                    //他のカテゴリーは変更前のコンポーネントを使用するよう。
                    foreach (Category c in cateList)
                    {
                        // Only the chosen category keeps the new component as Current. Each other
                        // category with the same name is reset to Guid.Empty.
                        if (c != cate)
                        {
                            c.Current = Guid.Empty;
                        }
                    }

                    newNode.RelocationOffset(ConvertViewToDoc(m_tmpCursorPos), this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                    Focus();
                    return newNode;
                }
                else
                {
                    Focus();
                }

                return null;
            }
        }
        //--------------------------------------------------------------------------------------------------
        public void SetKeyDown(KeyEventArgs evt)
        {
            // The rectangle selection style is set again on every key event. With Ctrl held,
            // objects that only partly overlap the drag rectangle are picked; without Ctrl, only
            // objects fully inside it are picked.
            if ((evt.KeyData & Keys.Control) == Keys.Control)
            {
                this.SelectInRectangleStyle = GoPickInRectangleStyle.SelectableOnlyIntersectsBounds;
            }
            else
            {
                this.SelectInRectangleStyle = GoPickInRectangleStyle.SelectableOnlyContained;
            }

            // The Ctrl+Shift shortcuts are tested first because the Shift+V test alone would also
            // match Ctrl+Shift+V. These three shortcuts return at once, so the base view never
            // sees the key.
            if ((evt.KeyData & Keys.Control) == Keys.Control && (evt.KeyData & Keys.Shift) == Keys.Shift && evt.KeyCode == Keys.A )
            {
                SelectAllWires();
                return;
            }
            else if ((evt.KeyData & Keys.Control) == Keys.Control && (evt.KeyData & Keys.Shift) == Keys.Shift && evt.KeyCode == Keys.V)
            {
                EditPasteToUserBlock();
                return;
            }
            else if ((evt.KeyData & Keys.Shift) == Keys.Shift && evt.KeyCode == Keys.V)
            {
                EditSetPaste();
                return;
            }

            // evt.Modifiers == Keys.Control requires Ctrl with no other modifier. The later
            // branches read Control.ModifierKeys, which is the live keyboard state.
            if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.D)
            {
                EditDuplicate();
            }
            else if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.F)
            {
                ScrollRectangleToVisibleAndRescale(Selection.Primary as DiagramSnakeNode);
            }
            else if (evt.KeyCode == Keys.P && Control.ModifierKeys == Keys.Control)
            {
                Print();
            }
            else  if ( evt.KeyCode == Keys.T && Control.ModifierKeys == Keys.Control) {
                //11-音路経路表示
                var global = GlobalDatabaseInstance.instance();
                MainWindowInfo.TRACE_SIGNAL_PATH_STATE currentState = global.MainWindowInfo.TraceSignalPath;
                // The toggle sends Both to None and any other state to Both.
                MainWindowInfo.TRACE_SIGNAL_PATH_STATE complement = (currentState == MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both)? MainWindowInfo.TRACE_SIGNAL_PATH_STATE.None : MainWindowInfo.TRACE_SIGNAL_PATH_STATE.Both;
                global.MainWindowInfo.TraceSignalPath = complement;
            }
            else if (evt.KeyCode == Keys.Add || evt.KeyCode == Keys.Oemplus )
            {
                // Ctrl with either the numpad or the main-keyboard plus zooms in, and the same
                // with minus zooms out. Without Ctrl, these keys only reach the base view.
                if (Control.ModifierKeys == Keys.Control)
                {
                    this.ZoomIn();
                }
            }
            else if (evt.KeyCode == Keys.Subtract || evt.KeyCode == Keys.OemMinus)
            {
                if (Control.ModifierKeys == Keys.Control)
                {
                    this.ZoomOut();
                }
            }
            else if (evt.Modifiers == Keys.Control && evt.KeyCode == Keys.A)
            {
                // When isShowSetup is true, Ctrl+A shows a warning and returns before the base
                // view handles the key. Otherwise the key falls through to base.OnKeyDown.
                if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
                {
                    MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }                
            }
            else if (evt.KeyCode == Keys.Space ) {
                if (DiagramSelection != null) {
                    // Space adds a transmitter and receiver for the primary link of the current
                    // selection.
                    AddTransmitterReceiver(DiagramSelection.PrimaryLink);
                }
            } else if (evt.KeyCode == Keys.Delete) {
                //不許可の操作はSelectionからはずす
                var list = new List<GoObject>();
                // Objects that can't be deleted are collected first and then dropped from
                // Selection, so the delete handled by the base view acts only on the rest.
                foreach (GoObject go in Selection) {
                    if (!go.Deletable) {
                        list.Add(go);
                    }
                }
                foreach (GoObject go in list) {
                    Selection.Remove(go);
                }
            }
            

            // While text editing is active the base view does not get the key, but the branches
            // above have already run; for example, Ctrl+D still duplicates.
            if (IsEditing) {
                return;
            }
            // base.OnKeyDown is called directly because this class's OnKeyDown override forwards
            // to SetKeyDown, so calling that override would recurse.
            base.OnKeyDown(evt);
        }
        
        /// <summary>
        /// For each selected diagram node, reflection calls the SetFromEndSegmentLengthStep and
        /// SetToEndSegmentLengthStep methods on its UserObject with 10, where those public methods
        /// exist; objects without them are skipped. Each connected DiagramLink is then switched to
        /// automatic routing without block avoidance and rerouted.
        /// </summary>
        public void UnbundleWires() {
            StartTransaction();
            var nodes = new List<IDiagramNode>();
            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode) nodes.Add(obj as IDiagramNode);
            }
            {
                var links = new List<DiagramLink>();
                foreach (IDiagramNode node in nodes)
                {
                    var userObject = node.UserObject;
                    var userObjectType = userObject.GetType();
                    var mi = userObjectType.GetMethod("SetFromEndSegmentLengthStep");
                    if (mi != null)
                    {
                        mi.Invoke(userObject, new object[] { 10f/*to step*/ });
                    }
                    mi = userObjectType.GetMethod("SetToEndSegmentLengthStep");
                    if (mi != null)
                    {
                        mi.Invoke(userObject, new object[] { 10f/*to step*/ });
                    }
                    foreach (IGoLink link in node.Links)
                    {
                        if (link is DiagramLink)
                        {
                            var dlink = link as DiagramLink;
                            // A link between two selected nodes appears in both nodes' Links, and
                            // the Contains check makes sure it is rerouted only once.
                            if (links.Contains(dlink)) continue;
                            links.Add(dlink);
                        }
                    }
                }
                foreach (DiagramLink link in links)
                {
                    link.Info.SetLinkAdjustingStyleNonUpdate(DiagramLinkInfo.LineRouting.Automatic);
                    link.Info.SetAutoBlockAvoidanceNonUpdate(false);
                    link.UpdateRoute();
                }
                RaiseSelectionFinished();
                ShowSoundFlow();
                FinishTransaction("Release links at regular intervals");
            }
        }

        /// <summary>
        /// Mirrors UnbundleWires, but sets the end-segment step to 0 and turns block avoidance on,
        /// so links from the same node lie on top of each other.
        /// </summary>
        public void BundleWires() {
            StartTransaction();
            var nodes = new List<IDiagramNode>();
            foreach (GoObject obj in Selection) {
                if (obj is IDiagramNode) nodes.Add(obj as IDiagramNode);
            }
            {
                var links = new List<DiagramLink>();
                foreach (IDiagramNode node in nodes) {
                    var userObject = node.UserObject;
                    var userObjectType = userObject.GetType();
                    var mi = userObjectType.GetMethod("SetFromEndSegmentLengthStep");
                    if (mi != null) {
                        mi.Invoke(userObject, new object[] { 0f/*to step*/ });
                    }
                    mi = userObjectType.GetMethod("SetToEndSegmentLengthStep");
                    if (mi != null) {
                        mi.Invoke(userObject, new object[] { 0f/*to step*/ });
                    }
                    foreach (IGoLink link in node.Links) {
                        if (link is DiagramLink) {
                            var dlink = link as DiagramLink;
                            if (links.Contains(dlink)) continue;
                            links.Add(dlink);
                        }
                    }
                }
                foreach (DiagramLink link in links) {
                    link.Info.SetLinkAdjustingStyleNonUpdate(DiagramLinkInfo.LineRouting.Automatic);
                    link.Info.SetAutoBlockAvoidanceNonUpdate(true);
                    link.UpdateRoute();
                }
                RaiseSelectionFinished();
                ShowSoundFlow();
                FinishTransaction("overlapping orthogonal links");
            }
        }

        #endregion

        //==============================================================================================================
        //<< event handle
        protected override void OnKeyDown(KeyEventArgs evt) {
            // Forwarding here gives real key presses the same path as outside callers of
            // SetKeyDown, which ends in base.OnKeyDown.
            SetKeyDown(evt);
        }
        protected override void OnLostFocus(EventArgs evt) {
            base.OnLostFocus(evt);
            //11-ワイヤースタンプ(102) 不明
            Designer.Memory.Application appInfo = GlobalDatabaseInstance.instance().Application;
            // Losing focus ends stamp mode. The XOR clears only the Stamp bit and leaves the other
            // mode flags as they were, and the stamp data and parameter list are dropped.
            if ((appInfo.Mode & Designer.Memory.Application.MODE.Stamp) == Designer.Memory.Application.MODE.Stamp) {
                appInfo.Mode ^= Designer.Memory.Application.MODE.Stamp;
                appInfo.StampData = null;
                appInfo.StampPrmList = null;
            }
        }
        #region 選択オブジェクトを最前面に配置
        public bool BringToFrontObj() {
            bool ret = true;
            StartTransaction();
            foreach (GoObject go in this.Selection) {
                // Top-level objects move to the end of their layer, which draws them on top. A
                // child of a user block brings its whole block to the front and moves to the end
                // of the block's children. Other nested objects are left as they are.
                if (go.IsTopLevel) {
                    go.Layer.MoveAfter(null, go);
                } else if(go.Parent is DiagramUserBlockNode) {
                    go.Layer.MoveAfter(null, go.Parent);
                    var node = go.Parent as DiagramUserBlockNode;
                    node.InsertAfter(null, go);
                }
            }
            FinishTransaction("Bring to Front");
            return ret;
        }
        #endregion

        #region 選択オブジェクトを最背面に配置
        public bool SendToBackObj() {
            bool ret = true;
            StartTransaction();
            foreach (GoObject go in this.Selection) {
                // Top-level objects move to the start of their layer. A child of a user block is
                // placed right after the block's Icon, so it stays above the icon but below the
                // block's other children; the block itself does not move.
                if (go.IsTopLevel) {
                    go.Layer.MoveBefore(null, go);
                } else if (go.Parent is DiagramUserBlockNode) {
                    var node = go.Parent as DiagramUserBlockNode;
                    node.InsertAfter(node.Icon, go);
                }
            }
            FinishTransaction("Send to Back");
            return ret;
        }
        #endregion

        #region 選択オブジェクトを左寄せ
        public bool AlignLeftSides() {
            if (!JudgementEnableAlign()) {
                return false;
            }
            // far becomes the smallest left edge among the chosen objects, using Icon.Left for
            // diagram nodes and Left for text nodes. Example: icons at 120 and 80 and a text node
            // at 100 give far = 80.
            var objs = new List<GoObject>();
            bool first = false;
            float far = 0;
            foreach (GoObject go in Selection) {
                if (go is IDiagramNode) {
                    objs.Add(go);
                    var dmNode = go as IDiagramNode;
                    if (!first) {
                        far = dmNode.Icon.Left;
                        first = true;
                    }
                    else if (far > dmNode.Icon.Left) {
                        far = dmNode.Icon.Left;
                    }
                } else if(go is GoTextNode) {
                    objs.Add(go);
                    if (!first) {
                        far = go.Left;
                        first = true;
                    } else if (far > go.Left) {
                        far = go.Left;
                    }
                }
            }
            // If nothing suitable is selected, the method returns false before any transaction is
            // opened.
            if (objs.Count <= 0) {
                return false;
            }
            StartTransaction();
            foreach (GoObject go in objs) {
                if (go is IDiagramNode) {
                    var dmNode = go as IDiagramNode;
                    // The node's Location.X is set to far and the node is relocated with snapping,
                    // keeping its Y value.
                    var offset = dmNode.Location;
                    offset.X = far;
                    dmNode.RelocationOffset(offset, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                } else if (go is DiagramTextNode) {
                    var text = go as DiagramTextNode;
                    text.Left = far;
                    text.RelocationOffset(text.Location, this);
                }
            }
            {
                MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
                // The sound flow is shown again only while signal-path tracing is not None.
                if (info.TraceSignalPath != MainWindowInfo.TRACE_SIGNAL_PATH_STATE.None) {
                    ShowSoundFlow();
                }
            }
            FinishTransaction("Align Left Sides");
            return true;
        }
        #endregion
    }
}
