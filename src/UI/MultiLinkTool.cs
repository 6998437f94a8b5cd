/*
 * Lets the user drag wires from several selected ports of one node side at once, then create,
 * route and label those wires together. CanStart picks the clicked port and gathers every selected
 * port on the same side of the same parent into child LinkTools, sorted top to bottom, with the
 * topmost as the primary port. Start opens a view transaction and starts each child. DoLinking and
 * the completion methods move each child's endpoint by that port's offset from the primary. Stop
 * re-routes marked links, clears all shared state and finishes the transaction. Pressing Space
 * mid-drag instead wires the ports to a new snake node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Memory;
using Designer.Properties;
using System.Collections.Generic;

namespace Designer.UI
{
    [Serializable()]
    public class MultiLinkTool : BaseLinkTool
    {
        #region  Private Variables

        /// <summary>
        /// One child tool per port being dragged, in CanStart's sort order (top first). It is
        /// appended to in CanStart and emptied only in Stop, so a drag that CanStart accepts must
        /// end in Stop before the next one starts.
        /// </summary>
        private List<LinkTool> m_ToolList = null;
        /// <summary>
        /// Exposed through PrimaryDC and reset in Stop; this class never reads it otherwise.
        /// </summary>
        private PointF m_PrimaryDc = PointF.Empty;
        /// <summary>
        /// Topmost qualifying selected port. Its location is the reference point for every child's
        /// endpoint offset. It is non-null whenever m_ToolList has entries, because it is set
        /// whenever a tool is added.
        /// </summary>
        private DiagramPort m_PrimaryPort = null;
        /// <summary>
        /// This class only clears this list, before each drag step and at completion; its entries
        /// come through the TmpEndPort property.
        /// </summary>
        private List<DiagramPort> m_TmpEndPort = null;

        /// <summary>
        /// Exposed as Flont and reset to null in Stop.
        /// </summary>
        private DiagramPort m_FirstPort = null;
        /// <summary>
        /// True when the clicked port is on a node's left side. It decides link direction: from a
        /// left port, wires run from the found port to the start port; otherwise from the start
        /// port outward.
        /// </summary>
        private bool m_isLeft = false;
        /// <summary>
        /// Nodes whose links Stop re-routes. True means the node's destination links are updated;
        /// false means its source links are.
        /// </summary>
        private Dictionary<IDiagramNode, bool> m_WireAddedDict = null;
        /// <summary>
        /// Only the first entry is used: TraceSignalPath starts the sound-flow simulation from it.
        /// </summary>
        private List<IGoLink> m_addLinks = null;
        /// <summary>
        /// Set in CanStart when the clicked port's grandparent is a user block. The Space-key snake
        /// node is then added to this block instead of the document.
        /// </summary>
        private DiagramUserBlockNode m_userBlockNode = null;
        #endregion

        #region  Properities

        public PointF PrimaryDC { set { m_PrimaryDc = value; } get { return m_PrimaryDc; } }
        public DiagramPort Flont { set { m_FirstPort = value; } get { return m_FirstPort; } }
        public List<DiagramPort> TmpEndPort { set { m_TmpEndPort = value; } get { return m_TmpEndPort; } }
        public bool IsLeft { get { return m_isLeft; } }
        /// <summary>
        /// True while the current drag began on a port inside a user block.
        /// </summary>
        public bool IsInUserBlock { get { return m_userBlockNode != null; } }
        public DiagramPort Primary { get { return m_PrimaryPort; } }
        /// <summary>
        /// Lazily recreates the dictionary if it is null, so callers can add entries without
        /// checking.
        /// </summary>
        public Dictionary<IDiagramNode, bool> WireAdded {
            get {
                if (m_WireAddedDict == null) {
                    m_WireAddedDict = new Dictionary<IDiagramNode, bool>();
                }
                return m_WireAddedDict;
            }
        }
        /// <summary>
        /// Same lazy creation as WireAdded, for the list that TraceSignalPath reads.
        /// </summary>
        public List<IGoLink> AddLinks
        {
            get
            {
                if (m_addLinks == null)
                {
                    m_addLinks = new List<IGoLink>();
                }
                return m_addLinks;
            }
        }
        #endregion

        #region   Create MultiLinkTool
        /// <summary>
        /// Create a new MultiLinkTool.
        /// </summary>
        public MultiLinkTool(GoView view)
          : base(view)
        {
            // All collections are created up front, so Stop, DoLinking and the completion methods
            // can clear and iterate them without null checks.
            m_ToolList = new List<LinkTool>();
            m_TmpEndPort = new List<DiagramPort>();
            m_WireAddedDict = new Dictionary<IDiagramNode, bool>();
            m_addLinks = new List<IGoLink>();
        }

        /// <summary>
        /// With child tools, this tool's own check always passes. Each child validates its own pair
        /// in NewLink and NewLinkLabelPorts instead.
        /// </summary>
        public override bool IsValidLink(IGoPort fromPort, IGoPort toPort)
        {
            if (m_ToolList.Count > 0)
                return true;
            return base.IsValidLink(fromPort, toPort);
        }

        #endregion

        #region  Start

        /// <summary>
        /// Refuses to start while the setup display is active, when the device's database is an
        /// online system, when no DiagramPort is under the first input point, or when the port
        /// belongs to a protected user block. Each refusal shows a warning where relevant and calls
        /// StopTool.
        /// </summary>
        public override void Start()
        {
            if (Utility.isShowSetup(GlobalDatabaseInstance.instance().Application))
            {
                MessageBox.Show(Resources.MTXEDITOR_DLG_SHOW, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.StopTool();
                return;
            }
            DiagramView view = this.View as DiagramView;
            LocalDatabase ld = view.Device.Parent as LocalDatabase;
            if (Utility.isOnlineSystem(ld))
            {
                MessageBox.Show(Resources.MTXEDITOR_ONLINE, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.StopTool();
                return;
            }

            IGoPort port = PickPort(FirstInput.DocPoint);
            if (port == null)
            {
                this.StopTool();
                return;
            }

            DiagramPort diaPort = port as DiagramPort;
            if (diaPort == null)
            {
                this.StopTool();
                return;
            }

            if (diaPort.Parent != null && diaPort.Parent.Parent is DiagramUserBlockNode)
            {
                // user block的port連線.
                DiagramUserBlockNode userBlock = diaPort.Parent.Parent as DiagramUserBlockNode;

                if (userBlock.Protect)
                {
                    MessageBox.Show(Properties.Resources.USERBLOCK_PROTECT_EDIT, "MRX Designer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.StopTool();
                    return;
                }
            }

            // This transaction stays open across the whole drag. Stop is what finishes it.
            this.View.StartTransaction();
            // The base single-link behaviour runs only when no child tool was collected; otherwise
            // each child drives its own wire.
            if (m_ToolList.Count <= 0)
                base.Start();

            foreach (LinkTool tool in m_ToolList)
            {
                tool.Start();
            }
        }

        #endregion

        #region  CanStart

        /// <summary>
        /// Besides deciding whether to start, this method builds the shared drag state: the
        /// selection, the side, the user block, the child tools and the primary port.
        /// </summary>
        public override bool CanStart()
        {
            DiagramView view = this.View as DiagramView;
            if (view == null)
                return false;

            // Only a mouse drag starts this tool, not a plain click on a port.
            if (!view.MouseMoving)
                return false;

            IGoPort port = PickPort(FirstInput.DocPoint);
            if (port == null)
            {
                return false;
            }

            DiagramPort diaPort = port as DiagramPort;
            if (diaPort == null)
                return false;

            bool digSelect = false;
            foreach (GoObject go in view.Selection)
            {
                if (go == diaPort)
                {
                    digSelect = true;
                    break;
                }
            }

            // If the clicked port is not already selected, the selection is replaced by that port
            // alone. A drag from an unselected port therefore moves just one wire.
            if (!digSelect)
            {
                view.Selection.Clear();
                view.Selection.Add(diaPort);
            }

            m_isLeft = diaPort.LeftSide;

            // no user block
            m_userBlockNode = null;
            if (diaPort.Parent != null)
                m_userBlockNode = diaPort.Parent.Parent as DiagramUserBlockNode;

            // Only selected ports with the same grandparent as the clicked port and on the same
            // side qualify. If the clicked port has no parent, none qualify and the base tool
            // decides.
            foreach (GoObject go in view.Selection)
            {
                if (go is DiagramPort)
                {
                    DiagramPort selPort = go as DiagramPort;

                    if (diaPort.Parent != null && selPort.Parent != null)
                    {
                        if (diaPort.Parent.Parent == selPort.Parent.Parent && selPort.LeftSide == m_isLeft)
                        {
                            LinkTool linkTool = new LinkTool(this.View, selPort, this);
                            m_ToolList.Add(linkTool);

                            if (m_PrimaryPort == null)
                            {
                                m_PrimaryPort = selPort;
                            }
                            else
                            {
                                PointF prLoc = m_PrimaryPort.Location;
                                // Keeps the port with the smallest Y. Ties keep the earlier one
                                // because the comparison is strict. Example: selected ports at Y
                                // 30, 10 and 50 leave the port at Y 10 as primary.
                                if (prLoc.Y > go.Location.Y)
                                {
                                    m_PrimaryPort = selPort;
                                }
                            }
                        }
                    }
                }
            }

            // Sorting top first makes index i line up with snake channel i in DoKeyDown.
            m_ToolList.Sort(new CompareLocation(CompareLocation.SORT_TYPE.PRIORITY_TOP_ASCENDING));

            // Only the primary port's child shows a tooltip, so one tooltip follows the cursor
            // rather than one per wire.
            foreach (LinkTool tool in m_ToolList)
            {
                if (m_PrimaryPort == tool.OriginalStartPort)
                {
                    tool.IsShowTooltip = true;
                    break;
                }
            }

            if (m_ToolList.Count > 0)
                return true;

            return base.CanStart();
        }
        #endregion

        #region  DoCancelMouse

        /// <summary>
        /// Cancels every child, or the base link when there are none, and then stops the tool.
        /// </summary>
        public override void DoCancelMouse()
        {
            if (m_ToolList.Count <= 0)
                base.DoCancelMouse();
            foreach (LinkTool tool in m_ToolList)
            {
                tool.DoCancelMouse();
            }
            this.StopTool();
        }
        #endregion

        #region  Stop

        public override void Stop()
        {
            if (m_ToolList.Count <= 0)
                base.Stop();
            foreach (LinkTool tool in m_ToolList)
            {
                tool.Stop();
            }


            // Links are re-routed here, after all children have stopped and before the transaction
            // closes, so the final routes are recorded in it.
            if (m_WireAddedDict.Count > 0)
            {
                foreach (KeyValuePair<IDiagramNode, bool> pair in m_WireAddedDict)
                {
                    if (pair.Value)
                    {
                        foreach (IGoLink link in pair.Key.DestinationLinks)
                        {
                            if (link is DiagramLink)
                                (link as DiagramLink).UpdateRoute();
                        }
                    }
                    else
                    {
                        foreach (IGoLink link in pair.Key.SourceLinks)
                        {
                            if (link is DiagramLink)
                                (link as DiagramLink).UpdateRoute();
                        }
                    }
                }
            }

            // m_isLeft and m_userBlockNode are not reset here; CanStart sets both again on the
            // next drag.
            m_WireAddedDict.Clear();
            m_addLinks.Clear();
            m_ToolList.Clear();
            m_PrimaryPort = null;
            m_TmpEndPort.Clear();
            m_FirstPort = null;
            m_PrimaryDc = PointF.Empty;

            this.View.FinishTransaction("MultiLink Finish");
        }
        #endregion

        #region  DoLinking

        /// <summary>
        /// Moves each child's loose end so that the wires keep their start ports' spacing. Offset =
        /// primary location - start location, and the child point = dc - offset. Example: primary
        /// at (100,10), another port at (100,30), cursor at (300,50); the offset is (0,-20), so
        /// that child aims at (300,70).
        /// </summary>
        public override void DoLinking(PointF dc)
        {
            if (m_ToolList.Count <= 0)
                base.DoLinking(dc);

            // End ports from the previous mouse move are discarded before recomputing.
            TmpEndPort.Clear();

            for (int i = 0; i < m_ToolList.Count; i++)
            {
                DiagramPort startPort = m_ToolList[i].OriginalStartPort as DiagramPort;
                PointF startLoc = startPort.Location;
                PointF prLoc = m_PrimaryPort.Location;
                SizeF offset = new SizeF(prLoc.X - startLoc.X, prLoc.Y - startLoc.Y);
                PointF newPoint = new PointF(dc.X - offset.Width, dc.Y - offset.Height);
                m_ToolList[i].DoLinking(newPoint);

            }
        }

        #endregion

        #region  DoNewLink
        /// <summary>
        /// Called when the drag ends over a valid target. Without child tools it creates the single
        /// base link and labels it. Afterwards, every child completes its own wire through one of
        /// the two NewLink helpers, and the signal path is traced.
        /// </summary>
        public override void DoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            // The release location comes from LastInput's mouse event, so nothing can be completed
            // without it.
            if ((null == this.LastInput))
                return;
            if (null == this.LastInput.MouseEventArgs)
                return;

            // The selection is cleared without raising the event; NewLink and NewLinkLabelPorts
            // raise it once after all links exist.
            if (this.View.Selection is DiagramSelection)
                ((DiagramSelection)this.View.Selection).ClearNoRaiseSelectionFinished();

            if (m_ToolList.Count <= 0 && IsValidLink(fromPort, toPort))
            {
                base.DoNewLink(fromPort, toPort);
                LabelPorts(fromPort, toPort, IsLeft);
            }

            if ( GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts)
                NewLinkLabelPorts(this.LastInput.MouseEventArgs.Location);
            else 
                NewLink(this.LastInput.MouseEventArgs.Location);

            TraceSignalPath();
        }

        /// <summary>
        /// Called when the drag ends with no valid target for this tool. The children still each
        /// try to find their own target at their offset position, so some wires may still be
        /// created.
        /// </summary>
        public override void DoNoNewLink(IGoPort fromPort, IGoPort toPort)
        {
            if ((null == this.LastInput))
                return;
            if (null == this.LastInput.MouseEventArgs)
                return;

            if (m_ToolList.Count <= 0)
                base.DoNoNewLink(fromPort, toPort);

            if ( GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts)
                NewLinkLabelPorts(this.LastInput.MouseEventArgs.Location);
            else
                NewLink(this.LastInput.MouseEventArgs.Location);

            TraceSignalPath();
        }

        /// <summary>
        /// Converts the release point to document coordinates and applies the same primary-relative
        /// offset as DoLinking. Each child then picks the nearest port there. A found port that
        /// passes the child's check gets a new link; otherwise DoNoNewLink is called, with a null
        /// end when no port was found. Link direction follows IsLeft.
        /// </summary>
        private void NewLink(Point pos)
        {
            PointF newLoc = getPoint(pos);
            TmpEndPort.Clear();

            for (int i = 0; i < m_ToolList.Count; i++)
            {
                DiagramPort startPort = m_ToolList[i].OriginalStartPort as DiagramPort;
                if (startPort != null)
                {
                    PointF startLoc = startPort.Location;
                    PointF prLoc = m_PrimaryPort.Location;

                    SizeF offset = new SizeF(prLoc.X - startLoc.X, prLoc.Y - startLoc.Y);
                    PointF newPoint = new PointF(newLoc.X - offset.Width, newLoc.Y - offset.Height);
                    DiagramPort newPort = m_ToolList[i].PickNearestPort(newPoint) as DiagramPort;

                    if (newPort == null)
                    {
                        if (IsLeft)
                        {
                            m_ToolList[i].DoNoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                        }
                        else
                        {
                            m_ToolList[i].DoNoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                        }
                    }
                    else
                    {
                        if (IsLeft)
                        {
                            if (m_ToolList[i].IsValidLink(newPort, m_ToolList[i].OriginalStartPort))
                            {
                                m_ToolList[i].DoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                            }
                            else
                            {
                                m_ToolList[i].DoNoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                            }
                        }
                        else
                        {
                            if (m_ToolList[i].IsValidLink(m_ToolList[i].OriginalStartPort, newPort))
                            {
                                m_ToolList[i].DoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                            }
                            else
                            {
                                m_ToolList[i].DoNoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                            }
                        }
                    }
                }
            }
            // Raised once for the whole batch, after every child has finished.
            this.View.RaiseSelectionFinished();
        }

        /// <summary>
        /// Same per-child completion as NewLink, but every created pair is remembered. Labels are
        /// then applied only after all links exist.
        /// </summary>
        private void NewLinkLabelPorts(Point pos)
        {
            PointF newLoc = getPoint(pos);
            TmpEndPort.Clear();

            // Keys are link sources and values are destinations, in the order each was passed to
            // DoNewLink.
            List<KeyValuePair<IGoPort, IGoPort>> pairList = new List<KeyValuePair<IGoPort, IGoPort>>();

            for (int i = 0; i < m_ToolList.Count; i++)
            {
                DiagramPort startPort = m_ToolList[i].OriginalStartPort as DiagramPort;
                if (startPort != null)
                {
                    PointF startLoc = startPort.Location;
                    PointF prLoc = m_PrimaryPort.Location;

                    SizeF offset = new SizeF(prLoc.X - startLoc.X, prLoc.Y - startLoc.Y);
                    PointF newPoint = new PointF(newLoc.X - offset.Width, newLoc.Y - offset.Height);
                    DiagramPort newPort = m_ToolList[i].PickNearestPort(newPoint) as DiagramPort;

                    if (newPort == null)
                    {
                        if (IsLeft)
                        {
                            m_ToolList[i].DoNoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                        }
                        else
                        {
                            m_ToolList[i].DoNoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                        }
                    }
                    else
                    {
                        if (IsLeft)
                        {
                            if (m_ToolList[i].IsValidLink(newPort, m_ToolList[i].OriginalStartPort))
                            {
                                m_ToolList[i].DoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                                pairList.Add(new KeyValuePair<IGoPort, IGoPort>(newPort, m_ToolList[i].OriginalStartPort));
                            }
                            else
                            {
                                m_ToolList[i].DoNoNewLink(newPort, m_ToolList[i].OriginalStartPort);
                            }
                        }
                        else
                        {
                            if (m_ToolList[i].IsValidLink(m_ToolList[i].OriginalStartPort, newPort))
                            {
                                m_ToolList[i].DoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                                pairList.Add(new KeyValuePair<IGoPort, IGoPort>(m_ToolList[i].OriginalStartPort, newPort));
                            }
                            else
                            {
                                m_ToolList[i].DoNoNewLink(m_ToolList[i].OriginalStartPort, newPort);
                            }
                        }
                    }
                }
            }

            if (GlobalDatabaseInstance.instance().MainWindowInfo.LabelPorts)
            {
                foreach (KeyValuePair<IGoPort, IGoPort> pairPort in pairList)
                {
                    LabelPorts(pairPort.Key, pairPort.Value, IsLeft);
                }
            }

            this.View.RaiseSelectionFinished();
        }

        /// <summary>
        /// Converts a view (client) point to document coordinates, honouring the view's scroll and
        /// scale.
        /// </summary>
        public PointF getPoint(Point cursorPos)
        {
            return this.View.ConvertViewToDoc(cursorPos);
        }
        #endregion

        #region ImitatePort

        /// <summary>
        /// After the base behaviour, shows the tooltip of the port the temporary link end is
        /// imitating.
        /// </summary>
        protected override void ImitatePort(IGoPort endport, IGoPort iport)
        {
            base.ImitatePort(endport, iport);
            if (iport != null)
            {
                DiagramPort dport = iport as DiagramPort;
                if (dport != null)
                {
                    this.View.DoToolTipObject(dport);
                }
            }
        }
        #endregion

        #region PickNearestPort

        /// <summary>
        /// Accepts the base tool's nearest port only when it is on the opposite side and the point
        /// has not gone too far in the wrong direction. From a left port, the target must be a
        /// right-side port, with dc.X &gt;= its Left minus half a grid cell scaled by DocScale.
        /// Example: cell width 10, scale 1, Left 200 means dc.X &gt;= 195. The mirror rule applies
        /// from a right port. Otherwise it returns null.
        /// </summary>
        public override IGoPort PickNearestPort(PointF dc)
        {
            IGoPort retPort = null;
            IGoPort tmpPort = base.PickNearestPort(dc);
            if (tmpPort != null)
            {
                DiagramPort port = tmpPort as DiagramPort;

                if (IsLeft)
                {
                    if (dc.X >= port.Left - this.View.GridCellSizeWidth / 2 * this.View.DocScale && !port.LeftSide)
                    {
                        retPort = port;
                    }
                }
                else
                {
                    if (dc.X <= port.Right + this.View.GridCellSizeWidth / 2 * this.View.DocScale && port.LeftSide)
                    {
                        retPort = port;
                    }
                }
            }
            return retPort;
        }

        #endregion

        #region Trace SignalPath

        private void TraceSignalPath()
        {
            DiagramView view = this.View as DiagramView;
            if (null == view)
                return;

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;

            // Signal tracing happens only when the main window has a trace mode selected.
            if (info.TraceSignalPath != DIAGRAM_SIGNAL_PATH_SELECTION.NONE)
            {
                // The sound-flow file is saved and tagged with the add-link command whatever the
                // number of wires.
                view.DiagramDoc.SaveSoundFlowFile(false);
                view.DiagramDoc.SetSoundFlowCommand((DIAGRAM_TLV_COMMAND_CODE_TYPE)DiagramDefine.API_COMMAND_CODE_TYPE.ADD_LINK_PORT);

                // The simulation is started only for a single-wire drag, from the first recorded
                // added link. Multi-wire drags save the file but do not start it.
                if (m_ToolList.Count <= 1)
                {
                    GoObject objNode = null;
                    if (m_addLinks != null && m_addLinks.Count > 0)
                    {
                        objNode = m_addLinks[0].GoObject;
                    }
                    if (objNode != null)
                    {
                        view.StartSoundFlowSimulate(objNode);
                    }
                }
            }
        }

        #endregion
        #region DoKeyDown

        /// <summary>
        /// Space during a multi-port drag replaces manual targeting. It creates a snake node near
        /// the cursor, wires the dragged ports to its channels in top-to-bottom order, and ends the
        /// tool.
        /// </summary>
        public override void DoKeyDown()
        {

            base.DoKeyDown();

            if (this.LastInput.Key == Keys.Space)
            {
                if (!(this.View is DiagramView)) return;

                // Requires at least one child tool, so the base single-link drag ignores Space.
                if (m_ToolList == null || m_ToolList.Count <= 0) return;

                DiagramView view = this.View as DiagramView;
                DiagramDoc doc = view.DiagramDoc;
                DiagramSelection selection = view.DiagramSelection;
                if (doc == null || selection == null) return;

                // Cursor.Position is in screen coordinates; the client conversion is needed for
                // the document position passed to RelocationOffset.
                Point vPos = Cursor.Position; //Mouse Position
                Point cPos = view.PointToClient(vPos);//client no follow Device!!

                doc.GetTypeMatchObjects<DiagramSnakeNode>();

                GlobalDatabase global = GlobalDatabaseInstance.instance();

                selection.ClearNoRaiseSelectionFinished();

                // Dragging from left-side ports needs a source, so an output snake is created and
                // its right ports feed the dragged ports. Otherwise an input snake receives the
                // wires on its left ports.
                if (m_isLeft) //left create new output snakenode
                {
                    Snake data = global.SnakeOutput;

                    // The channel count is capped by the snake's maximum. Example: 5 dragged ports
                    // with OutputMax 4 gives 4 channels, and the fifth port gets no wire.
                    int channel = Math.Min(data.OutputMax, m_ToolList.Count);                    
                    DiagramSnakeNode snakenode = view.CreateSnake(data.DispName, vPos, true, false, 0, channel);
                    if (snakenode != null)
                    {
                        snakenode.RelocationOffset(view.ConvertViewToDoc(cPos), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR); //tool---offset

                        // Adding the snake to the same user block as the dragged ports is what
                        // lets the same-grandparent test below pass. RefreshSize then resizes the
                        // block to fit it.
                        if (m_userBlockNode != null)
                        {
                            m_userBlockNode.Add(snakenode);
                            m_userBlockNode.RefreshSize(view, DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT);
                        }
                        else
                        {
                            doc.Add(snakenode);
                        }

                        selection.Add(snakenode);
                        // The loop uses the created node's actual channel count, in case it
                        // differs from the requested one.
                        int min = Math.Min(snakenode.ChannelCount, m_ToolList.Count);
                        for (int i = 0; i < min; i++)
                        {
                            LinkTool tool = m_ToolList[i];
                            DiagramPort fromPort_ = tool.OriginalStartPort as DiagramPort;
                            DiagramPort toPort_ = snakenode.GetRightPort(i) as DiagramPort;

                            // A link is created only when both ports sit in the same container;
                            // any channel that fails this test is skipped silently.
                            if (fromPort_.Parent != null && toPort_.Parent != null)
                            {
                                if (fromPort_.Parent.Parent == toPort_.Parent.Parent)
                                {
                                    // The link runs from the snake's right port into the dragged
                                    // left-side port.
                                    view.CreateLink(toPort_, tool.OriginalStartPort);

                                    if (global.MainWindowInfo.LabelPorts && tool.OriginalStartPort is DiagramPort)
                                    {
                                        DiagramPort fPort = tool.OriginalStartPort as DiagramPort;
                                        LabelPorts(toPort_, fPort, m_isLeft);
                                    }
                                }
                            }
                        }
                        // Unlike TraceSignalPath, this records the add-node command and always
                        // starts the simulation once the snake is wired.
                        doc.SaveSoundFlowFile(false);
                        doc.SetSoundFlowCommand((DIAGRAM_TLV_COMMAND_CODE_TYPE)DiagramDefine.API_COMMAND_CODE_TYPE.ADD_NODE);

                        view.StartSoundFlowSimulate();
                    }
                }
                else
                {
                    Snake data = global.SnakeInput;

                    // The cap uses the input snake's maximum; for example, 3 dragged ports with
                    // InputMax 8 gives 3 channels.
                    int channel = Math.Min(data.InputMax, m_ToolList.Count);
                    DiagramSnakeNode snakenode = view.CreateSnake(data.DispName, vPos, true, false, 0, channel);
                    if (snakenode != null)
                    {
                        snakenode.RelocationOffset(view.ConvertViewToDoc(cPos), view, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR); //tool---offset

                        if (m_userBlockNode != null)
                        {
                            m_userBlockNode.Add(snakenode);
                            m_userBlockNode.RefreshSize(view, DiagramDefine.RELOCATION_OFFSET_TYPE.TOP_LEFT);
                        }
                        else
                        {
                            doc.Add(snakenode);
                        }

                        selection.Add(snakenode);

                        int min = Math.Min(snakenode.ChannelCount, m_ToolList.Count);
                        for (int i = 0; i < min; i++)
                        {
                            LinkTool tool = m_ToolList[i];
                            DiagramPort fromPort_ = tool.OriginalStartPort as DiagramPort;
                            DiagramPort toPort_ = snakenode.GetLeftPort(i) as DiagramPort;

                            if (fromPort_.Parent != null && toPort_.Parent != null)
                            {
                                if (fromPort_.Parent.Parent == toPort_.Parent.Parent)
                                {
                                    // The link runs from the dragged right-side port into the
                                    // snake's left port.
                                    view.CreateLink(tool.OriginalStartPort, toPort_);

                                    if (global.MainWindowInfo.LabelPorts && tool.OriginalStartPort is DiagramPort)
                                    {
                                        DiagramPort fPort = tool.OriginalStartPort as DiagramPort;
                                        LabelPorts(fPort, toPort_, m_isLeft);
                                    }
                                }
                            }
                        }
                        doc.SaveSoundFlowFile(false);
                        doc.SetSoundFlowCommand((DIAGRAM_TLV_COMMAND_CODE_TYPE)DiagramDefine.API_COMMAND_CODE_TYPE.ADD_NODE);

                        view.StartSoundFlowSimulate();
                    }
                }
                
                view.RaiseSelectionFinished();

                // Stop runs before StopTool, so the children are cleared and the open transaction
                // is finished including the snake and its links.
                this.Stop();

                this.View.CursorName = "default";

                StopTool();
            }
        }
        #endregion
    }
}
