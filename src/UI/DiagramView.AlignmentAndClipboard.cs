/*
 * Implements the diagram view's arrange, print and clipboard commands. The align, distribute and
 * same-size commands read the current selection of diagram nodes and text nodes. They move or
 * resize those objects between one StartTransaction and FinishTransaction pair, and call
 * ShowSoundFlow when the main window's TraceSignalPath setting is not OFF. Printing goes through a
 * setup dialog held in m_printSetupDialog; while that dialog is open, its fit choice decides the
 * document area and top-left that the base view prints. Copy puts a standalone copy document on
 * the system clipboard; paste decodes it once into the application's shared CopyData, which
 * ClearCopyInfo and CopyToClipboard reset, and places it from a remembered point, the selection,
 * or the view center.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;


using Northwoods.Go;
using Northwoods.Go.Draw;
using Northwoods.Go.Xml;

using Designer.Core;
using Designer.Memory;


using System.Xml.Serialization;

namespace Designer.UI
{
    public partial class DiagramView : GoDrawView
    {
        #region AlignShape

        /// <summary>
        /// Lines the selected diagram nodes and text nodes up on one vertical axis through the
        /// middle of their combined horizontal extent. Diagram nodes are measured by their Icon
        /// bounds and text nodes by their own bounds. Returns false, with no transaction opened,
        /// when JudgementEnableAlign refuses or no such object is selected.
        /// </summary>
        public bool AlignHorizontalCenters()
        {
            if (JudgementEnableAlign() == false)    return false;

            List<GoObject> lstSelectObjs = new List<GoObject>();
            // boffset shows that the first qualifying object has seeded minx and maxx, so the
            // extent is not anchored to the zero these start at.
            bool boffset = false;

            float minx = 0;
            float maxx = 0;
            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode) {
                    lstSelectObjs.Add(obj);

                    var pNode = obj as IDiagramNode;
                    if (boffset == false) {
                        minx = pNode.Icon.Left;
                        maxx = pNode.Icon.Right;
                        boffset = true;
                    }
                    else {
                        if (minx > pNode.Icon.Left)     minx = pNode.Icon.Left;
                        if (maxx < pNode.Icon.Right)    maxx = pNode.Icon.Right;
                    }
                }
                else if (obj is GoTextNode)
                {
                    lstSelectObjs.Add(obj);
                    
                    if (boffset == false) {
                        minx = obj.Left;
                        maxx = obj.Right;
                        boffset = true;
                    }
                    else {
                        if (minx > obj.Left)     minx = obj.Left;
                        if (maxx < obj.Right)    maxx = obj.Right;
                    }
                }
            }
            if (0 >= lstSelectObjs.Count)       return false;

            // Half the extent, so minx + offset is the shared center. Example: icons spanning
            // 100..300 give offset 100 and center 200; an icon 50 wide then gets X = 200 - 25 =
            // 175.
            float offset = (maxx - minx) / 2.0f;

            // All moves and the trace refresh happen inside one transaction, so the whole command
            // is recorded under a single name.
            StartTransaction();
            foreach (GoObject obj in lstSelectObjs)
            {
                if (obj is IDiagramNode)
                {
                    IDiagramNode pNode = obj as IDiagramNode;

                    var loc = pNode.Location;
                    // Only X changes; the Y of the node's Location is kept.
                    loc.X = (minx + offset) - (pNode.Icon.Width / 2.0f);

                    // The new point goes through RelocationOffset with NEAR, not a direct Location
                    // assignment.
                    pNode.RelocationOffset(loc, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                }
                else if (obj is DiagramTextNode)
                {
                    DiagramTextNode pNode = obj as DiagramTextNode;

                    pNode.Left = (minx + offset) - (pNode.Width / 2.0f);

                    // After Left is set, the text node's resulting Location is handed back to
                    // RelocationOffset.
                    pNode.RelocationOffset(pNode.Location, this);
                }
            }

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            // ShowSoundFlow runs before FinishTransaction, so the trace refresh falls inside the
            // same transaction as the moves.
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                ShowSoundFlow();
            }

            FinishTransaction("Align Horizontal Centers");
            return true;
        }

        /// <summary>
        /// Moves the selected objects so that their right edges meet the rightmost right edge among
        /// them. The guard and the false return are the same as in AlignHorizontalCenters.
        /// </summary>
        public bool AlignRightSides()
        {
            if (JudgementEnableAlign() == false)    return false;

            List<GoObject> lstSelectObjs = new List<GoObject>();
            bool boffset = false;
            // offset ends up as the largest right edge; boffset lets the first object seed it.
            float offset = 0;

            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode)
                {
                    lstSelectObjs.Add(obj);

                    var pNode = obj as IDiagramNode;
                    if (boffset == false) {
                        offset = pNode.Icon.Right;
                        boffset = true;
                    }
                    else if (offset < pNode.Icon.Right)     offset = pNode.Icon.Right;
                }
                else if (obj is GoTextNode)
                {
                    lstSelectObjs.Add(obj);
                    
                    if (boffset == false) {
                        offset = obj.Right;
                        boffset = true;
                    }
                    else if (offset < obj.Right)     offset = obj.Right;
                }
            }
            if (0 >= lstSelectObjs.Count)       return false;
            
            StartTransaction();
            foreach (GoObject obj in lstSelectObjs)
            {
                if (obj is IDiagramNode)
                {
                    IDiagramNode pNode = obj as IDiagramNode;

                    var loc = pNode.Icon.Bounds;
                    // Shifts the icon rectangle so that its right edge lands on offset. Example:
                    // offset 400 and an icon at X 120 with width 80 (right 200) give X = 120 +
                    // (400 - 200) = 320.
                    loc.X += offset - (loc.X + loc.Width);
                    // The icon's top-left corner, not pNode.Location, is the point passed here.
                    pNode.RelocationOffset(loc.Location, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                }
                else if (obj is DiagramTextNode)
                {
                    DiagramTextNode pNode = obj as DiagramTextNode;
                    pNode.Right = offset;

                    pNode.RelocationOffset(pNode.Location, this);
                }
            }

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                ShowSoundFlow();
            }

            FinishTransaction("Align Right Sides");
            return true;
        }

        /// <summary>
        /// Moves the selected objects so that their top edges meet the topmost top edge among them,
        /// with the same guard and return as the other align commands.
        /// </summary>
        public bool AlignTops()
        {
            if (JudgementEnableAlign() == false)    return false;

            List<GoObject> lstSelectObjs = new List<GoObject>();
            bool boffset = false;
            // offset ends up as the smallest top, which is the highest edge on screen.
            float offset = 0;

            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode)
                {
                    lstSelectObjs.Add(obj);

                    var pNode = obj as IDiagramNode;
                    if (boffset == false) {
                        offset = pNode.Icon.Top;
                        boffset = true;
                    }
                    else if (offset > pNode.Icon.Top)     offset = pNode.Icon.Top;
                }
                else if (obj is GoTextNode)
                {
                    lstSelectObjs.Add(obj);
                    
                    if (boffset == false) {
                        offset = obj.Top;
                        boffset = true;
                    }
                    else if (offset > obj.Top)     offset = obj.Top;
                }
            }
            if (0 >= lstSelectObjs.Count)       return false;
            
            StartTransaction();
            foreach (GoObject obj in lstSelectObjs)
            {
                if (obj is IDiagramNode)
                {
                    IDiagramNode pNode = obj as IDiagramNode;

                    var loc = pNode.Location;
                    // The node's Location takes the shared top as its Y, and X stays unchanged.
                    loc.Y = offset;

                    pNode.RelocationOffset(loc, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                }
                else if (obj is DiagramTextNode)
                {
                    DiagramTextNode pNode = obj as DiagramTextNode;
                    // Text nodes are moved by setting their Top edge directly.
                    pNode.Top = offset;

                    pNode.RelocationOffset(pNode.Location, this);
                }
            }

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                ShowSoundFlow();
            }

            FinishTransaction("Align Tops");
            return true;
        }

        /// <summary>
        /// Lines the selection up on one horizontal axis through the middle of their combined
        /// vertical extent, measuring diagram nodes by their Icon as AlignHorizontalCenters does.
        /// </summary>
        public bool AlignVerticalCenters()
        {
            if (JudgementEnableAlign() == false)    return false;

            List<GoObject> lstSelectObjs = new List<GoObject>();
            bool boffset = false;

            float minY = 0;
            float maxY = 0;

            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode)
                {
                    lstSelectObjs.Add(obj);

                    var pNode = obj as IDiagramNode;
                    if (boffset == false) {
                        minY = pNode.Icon.Top;
                        maxY = pNode.Icon.Bottom;
                        boffset = true;
                    }
                    else {
                        if (minY > pNode.Icon.Top)      minY = pNode.Icon.Top;
                        if (maxY < pNode.Icon.Bottom)   maxY = pNode.Icon.Bottom;
                    }
                }
                else if (obj is GoTextNode)
                {
                    lstSelectObjs.Add(obj);
                    
                    if (boffset == false) {
                        minY = obj.Top;
                        maxY = obj.Bottom;
                        boffset = true;
                    }
                    else {
                        if (minY > obj.Top)      minY = obj.Top;
                        if (maxY < obj.Bottom)   maxY = obj.Bottom;
                    }
                }
            }
            if (0 >= lstSelectObjs.Count)       return false;

            // Half the vertical extent. Example: a top of 40 and a bottom of 240 give offset 100
            // and center 140; an icon 60 tall then gets Y = 140 - 30 = 110.
            float offset = (maxY - minY) / 2.0f;

            StartTransaction();

            foreach (GoObject obj in lstSelectObjs)
            {
                if (obj is IDiagramNode)
                {
                    IDiagramNode pNode = obj as IDiagramNode;

                    var loc = pNode.Location;
                    // Only Y changes; the node's X is kept.
                    loc.Y = (minY + offset) - (pNode.Icon.Height / 2.0f);

                    pNode.RelocationOffset(loc, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                }
                else if (obj is DiagramTextNode)
                {
                    DiagramTextNode pNode = obj as DiagramTextNode;

                    // Text nodes are centered by their own Height through their Top edge.
                    pNode.Top = (minY + offset) - (pNode.Height / 2.0f);

                    pNode.RelocationOffset(pNode.Location, this);
                }
            }

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                ShowSoundFlow();
            }

            FinishTransaction("Align Vertical Centers");
            return true;
        }

        /// <summary>
        /// Moves the selected objects so that their bottom edges meet the lowest bottom edge among
        /// them.
        /// </summary>
        public bool AlignBottoms()
        {
            if (JudgementEnableAlign() == false)    return false;

            List<GoObject> lstSelectObjs = new List<GoObject>();
            bool boffset = false;
            // offset ends up as the largest bottom value.
            float offset = 0;

            foreach (GoObject obj in Selection)
            {
                if (obj is IDiagramNode)
                {
                    lstSelectObjs.Add(obj);

                    var pNode = obj as IDiagramNode;
                    if (boffset == false) {
                        offset = pNode.Icon.Bottom;
                        boffset = true;
                    }
                    else if (offset < pNode.Icon.Bottom)     offset = pNode.Icon.Bottom;
                }
                else if (obj is GoTextNode)
                {
                    lstSelectObjs.Add(obj);
                    
                    if (boffset == false) {
                        offset = obj.Bottom;
                        boffset = true;
                    }
                    else if (offset < obj.Bottom)     offset = obj.Bottom;
                }
            }
            if (0 >= lstSelectObjs.Count)       return false;
            
            StartTransaction();
            foreach (GoObject obj in lstSelectObjs)
            {
                if (obj is IDiagramNode)
                {
                    IDiagramNode pNode = obj as IDiagramNode;
                    
                    var loc = pNode.Icon.Bounds;
                    // Example: offset 500 and an icon at Y 300 with height 50 (bottom 350) give Y
                    // = 300 + (500 - 350) = 450.
                    loc.Y += offset - (loc.Y + loc.Height);
                    pNode.RelocationOffset(loc.Location, this, DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
                }
                else if (obj is DiagramTextNode)
                {
                    DiagramTextNode pNode = obj as DiagramTextNode;
                    // Setting Bottom moves the text node without resizing it, so its lower edge
                    // sits at offset.
                    pNode.Bottom = offset;

                    pNode.RelocationOffset(pNode.Location, this);
                }
            }

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                ShowSoundFlow();
            }

            FinishTransaction("Align Bottoms");
            return true;
        }

        #endregion

        #region Shape Distribute

        /// <summary>
        /// Spaces the selection with equal horizontal gaps through AlignEqual. Returns what
        /// JudgementEnableAlign said, not what AlignEqual returned, so it is true even when fewer
        /// than three objects were selected and nothing moved; the transaction is still opened and
        /// finished.
        /// </summary>
        public bool DistributeHorizontally()
        {
            bool bAlign = JudgementEnableAlign();
            if (bAlign)
            {
                StartTransaction();
                AlignEqual(true);

                MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
                if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                    ShowSoundFlow();
                }

                FinishTransaction("Distribute Horizontally");
            }
            return bAlign;
        }

        /// <summary>
        /// Vertical counterpart of DistributeHorizontally, with the same return value and
        /// transaction behavior.
        /// </summary>
        public bool DistributeVertically()
        {
            bool bAlign = JudgementEnableAlign();
            if (bAlign)
            {
                StartTransaction();
                AlignEqual(false);

                MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
                if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath) {
                    ShowSoundFlow();
                }

                FinishTransaction("Distribute Vertically");
            }
            return bAlign;
        }

        /// <summary>
        /// Spaces three or more selected objects so that the gaps between neighbors along one axis
        /// are equal. It works on each object's IDiagramInfo Location and Size rather than on the
        /// GoObjects, and keeps the first object in place. The last object also stays in place
        /// unless snapping to the grid is on.
        /// </summary>
        private bool AlignEqual(bool inIsHorizontal)
        {
            bool isRet = true;
            List<IDiagramInfo> lstInfos = new List<IDiagramInfo>();
            // When DiagramSelection is null the list stays empty, and the method returns false
            // after raising the selection event.
            DiagramSelection selection = this.DiagramSelection;
            if (null != selection)
            {
                foreach (GoObject obj in selection)
                {
                    if (obj is IDiagramNode) {
                        lstInfos.Add((obj as IDiagramNode).IDiagramNodeInfo as IDiagramInfo);
                    }
                    else if (obj is DiagramTextNode) {
                        lstInfos.Add((obj as DiagramTextNode).Info as IDiagramInfo);
                    }
                }
            }
            // With two objects there is nothing between the two fixed ends, so fewer than three is
            // a failure.
            if (lstInfos.Count < 3) {
                isRet = false;
            }

            /// 정렬
            if (isRet == true)
            {
                // value 에 대한 소수점 decimals 진리 라운드
                Func<float, int, float> nRoundToBigger = delegate (float val, int decimals)
                {
                    // With decimals -1 the multiplier is 0.1, so the value is rounded to tens with
                    // halves going away from zero: 65 becomes 6.5, then 7, then 70, while 64
                    // becomes 60.
                    double multiplier = System.Math.Pow(10, decimals);
                    float result = (float)(System.Math.Round(val * multiplier, MidpointRounding.AwayFromZero) / multiplier);
                    return result;
                };

                // Sums the width (or the height) of the items at indices 0 to last-1. It returns 0
                // when the list is null or when last is not below the count.
                Func<int, List<IDiagramInfo>, bool, float> makeOffset = delegate (int last, List<IDiagramInfo> l, bool isHori)
                {
                    float offset = 0;
                    if (l != null && last < l.Count)
                    {
                        for (int i=0; i<last; i++)
                        {
                            offset += isHori ? l[i].Size.Width : l[i].Size.Height;
                        }
                    }
                    return offset;
                };
                CompareLocation.SORT_TYPE sortType = inIsHorizontal ? CompareLocation.SORT_TYPE.XASC : CompareLocation.SORT_TYPE.YASC;
                // Sorting by ascending X or Y with CompareLocation makes index 0 and the last
                // index the two ends of the row.
                lstInfos.Sort(new CompareLocation(sortType));
                
                // length is the distance between the Locations of the first and last items, not
                // between their outer edges.
                float length = inIsHorizontal ? lstInfos[lstInfos.Count-1].Location.X - lstInfos[0].Location.X : lstInfos[lstInfos.Count-1].Location.Y - lstInfos[0].Location.Y;
                // offsetLast is the total size of every item except the last, so length -
                // offsetLast is the free space shared by the n-1 gaps. Example: X 0, 50, 200 with
                // widths 40, 30, 60 give length 200 and offsetLast 70, so the gap is 130 / 2 = 65.
                float offsetLast = makeOffset(lstInfos.Count - 1, lstInfos, inIsHorizontal);
                float spacingGap = (length - offsetLast) / (lstInfos.Count - 1);
                int count = 0;
                // With SnapToGrid on, the gap is rounded to tens and the loop also moves the last
                // item, because the rounded gap changes where the row ends; without snapping, the
                // loop stops before the last item.
                if (GlobalDatabaseInstance.instance().Sheet.SnapToGrid)
                {
                    spacingGap = nRoundToBigger(spacingGap, -1);
                    count = lstInfos.Count;
                }
                else
                {
                    count = lstInfos.Count - 1;
                }
                IDiagramInfo pInfo = lstInfos[0];
                for (int i = 1; i < count; i++)
                {
                    // Item i goes to the first item's position plus the sizes of the items before
                    // it plus i gaps. Continuing the example, item 1 gets X = 0 + 40 + 65 = 105;
                    // with snapping the gap is 70, giving 110, and item 2 gets 0 + 70 + 140 = 210.
                    float offset = makeOffset(i, lstInfos, inIsHorizontal);
                    IDiagramInfo pInfoCur = lstInfos[i];
                    var loc = pInfoCur.Location;
                    if (inIsHorizontal)
                    {
                        float tempX = pInfo.Location.X + offset + (i * spacingGap);
                        // A position outside -10000..10000, with the far end measured using the
                        // first item's size, leaves that coordinate unchanged. The int cast drops
                        // any fraction.
                        if (tempX >= -10000.0f && tempX + pInfo.Size.Width <= 10000.0f)
                            loc.X = (int)tempX;
                    }
                    else
                    {
                        float tempY = pInfo.Location.Y + offset + (i * spacingGap);
                        if (tempY >= -10000.0f && tempY + pInfo.Size.Height <= 10000.0f)
                            loc.Y = (int)tempY;
                    }

                    // The adjusted point is written back through the info object's Location
                    // setter.
                    pInfoCur.Location = loc;
                }
            }

            // RaiseSelectionFinished is raised whether or not anything moved.
            RaiseSelectionFinished();

            return isRet;
        }

        #endregion

        #region Shape SameHeights

        /// <summary>
        /// Gives every selected node the primary selection's height. The transaction opens and
        /// closes even when SameSizePrimary returns false.
        /// </summary>
        public bool SameHeights()
        {
            StartTransaction();
            bool res = SameSizePrimary(false);

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath)
            {
                this.ShowSoundFlow();
            }

            FinishTransaction("Same Heights");

            return res;
        }

        /// <summary>
        /// Gives every selected node the primary selection's width, with the same transaction
        /// behavior as SameHeights.
        /// </summary>
        public bool SameWidths()
        {
            StartTransaction();
            bool res = SameSizePrimary(true);

            MainWindowInfo info = GlobalDatabaseInstance.instance().MainWindowInfo;
            if (MainWindowInfo.VIEW_TYPE.OFF != info.TraceSignalPath)
            {
                this.ShowSoundFlow();
            }

            FinishTransaction("Same Widths");

            return res;
        }

        /// <summary>
        /// Copies the primary object's width (width true) or height to every other selected diagram
        /// node or text node, keeping each node's other dimension. Example: with a 120x40 primary,
        /// SameWidths turns an 80x60 node into 120x60.
        /// </summary>
        private bool SameSizePrimary(bool width)
        {
            // We require a primary that is a diagram node or a text node,
            // and a selection of at least 2 such objects.

            bool bAlign = JudgementEnableAlign();
            DiagramSelection selection = this.DiagramSelection;
            if (bAlign && null == selection)
            {
                bAlign = false;
            }
            if (bAlign)
            {
                // The primary must itself be resizable here; any other primary type makes the
                // method return false without changes.
                bAlign = selection.Primary is IDiagramNode || selection.Primary is DiagramTextNode;
            }
            if (bAlign)
            {
                IDiagramInfo rPrimaryInfo = null;
                if (selection.Primary is IDiagramNode)
                {
                    rPrimaryInfo = (selection.Primary as IDiagramNode).IDiagramNodeInfo;
                }
                else if (selection.Primary is DiagramTextNode)
                {
                    rPrimaryInfo = (selection.Primary as DiagramTextNode).Info;
                }
                if (null != rPrimaryInfo)
                {
                    List<IDiagramInfo> lstInfos = new List<IDiagramInfo>();
                    if (null != selection)
                    {
                        foreach (GoObject obj in selection)
                        {
                            if (obj is IDiagramNode)
                            {
                                lstInfos.Add((obj as IDiagramNode).IDiagramNodeInfo as IDiagramInfo);
                            }
                            else if (obj is DiagramTextNode)
                            {
                                lstInfos.Add((obj as DiagramTextNode).Info as IDiagramInfo);
                            }                            
                        }
                    }
                    // The primary is counted in lstInfos, so one selected object alone fails this
                    // check.
                    if (lstInfos.Count < 2)
                    {
                        bAlign = false;
                    }
                    else
                    {
                        // now make sure that each of the remaining nodes
                        // has the same size as the primary node
                        foreach (IDiagramInfo rInfo in lstInfos)
                        {
                            // The primary is skipped by reference comparison, so its own size is
                            // never rewritten.
                            if (rInfo != rPrimaryInfo)
                            {
                                Size rSize = rInfo.Size;
                                if (width)
                                {
                                    rSize.Width = rPrimaryInfo.Size.Width;
                                }
                                else
                                {
                                    rSize.Height = rPrimaryInfo.Size.Height;
                                }
                                // The new size takes effect only through SetSize.
                                rInfo.SetSize(rSize);
                            }
                        }
                    }
                }
            }

            return bAlign;
        }

        #endregion
        
        #region Print

        /// <summary>
        /// Prints through the print setup dialog, on the paper of the sheet's print settings: its
        /// preview shows the diagram as it prints, and while it is open PrintDocumentTopLeft and
        /// PrintDocumentSize follow its fit choice.
        /// </summary>
        public override void Print()
        {
            // The sheet supplies the page settings and the PaperFit choice. The last dialog
            // argument is true when the sheet's margins are in millimeters.
            Memory.Sheet sheet = GlobalDatabaseInstance.instance().Sheet;
            using (PrintDocument document = new PrintDocument())
            {
                document.DefaultPageSettings = sheet.GetPrintPageSetting();
                document.PrintPage += PrintDocumentPage;
                // The dialog is stored in m_printSetupDialog while it is open. The using block
                // disposes it when it closes, so IsDisposed becomes true and the two properties
                // below fall back to the base values.
                using (m_printSetupDialog = new Dialog.Print.PrintSetupDialog(document, sheet.PaperFit, sheet.PaperMarginUnit == Memory.Sheet.PAPER_UNIT.Millimeter))
                {
                    m_printSetupDialog.ShowDialog(FindForm());
                }
            }
        }

        public override SizeF PrintDocumentSize
        {
            get
            {
                if (m_printSetupDialog != null && !m_printSetupDialog.IsDisposed)
                {
                    if (m_printSetupDialog.AutoFit)
                    {
                        // Use the size of just the non-empty part of the document
                        RectangleF box = ComputeDocumentBounds();
                        // The far corner of the non-empty document bounds; the size is measured
                        // from PrintDocumentTopLeft to this corner.
                        PointF end = new PointF(box.X + box.Width, box.Y + box.Height);
                        PointF start = PrintDocumentTopLeft;
                        SizeF size = GoTool.SubtractPoints(end, start);
                        // An empty size is replaced by 1x1 because PrintDocumentPage divides the
                        // page area by these dimensions.
                        if (size == SizeF.Empty)
                            size = new SizeF(1.0f, 1.0f);
                        return size;
                    }
                    else
                    {
                        // Use real size known to Print Setup dialog
                        GoSheet copy = new GoSheet();
                        // A throwaway GoSheet computes the margin bounds from the dialog's page
                        // settings at the current PrintScale; it is not added to any document.
                        copy.UpdateBounds(m_printSetupDialog.Document.DefaultPageSettings, PrintScale);
                        RectangleF margin = copy.MarginBounds;
                        return new SizeF(margin.Width, margin.Height);
                    }
                }
                return base.PrintDocumentSize;
            }
        }

        public override PointF PrintDocumentTopLeft
        {
            get
            {
                if (m_printSetupDialog != null && !m_printSetupDialog.IsDisposed)
                {
                    if (m_printSetupDialog.AutoFit)
                    {
                        // With ShowsNegativeCoordinates, the print origin is the corner of the
                        // document bounds; otherwise it is (0,0), and PrintDocumentSize then spans
                        // from the origin to the far corner of the bounds.
                        return (ShowsNegativeCoordinates ? ComputeDocumentBounds().Location
                                                         : new PointF(0, 0));
                    }
                    else
                    {
                        // Use real size known to Print Setup dialog
                        GoSheet copy = new GoSheet();
                        copy.UpdateBounds(m_printSetupDialog.Document.DefaultPageSettings, PrintScale);
                        RectangleF margin = copy.MarginBounds;
                        return new PointF(margin.X, margin.Y);
                    }
                }
                return base.PrintDocumentTopLeft;
            }
        }

        /// <summary>
        /// Prints a signal page.
        /// </summary>
        /// <remarks>
        /// This include scaling down the current <seealso cref="GoView.PrintScale"/> to fit in the
        /// dimensions of the selected printer.<p/>
        /// This method is basically the same as the base class method except:
        /// <list type="bullet">
        /// <item>The printing scale will be adjusted automatically based on the size of the document</item>
        /// <item>The <code>m_printing</code> flag is set <code>true</code> while the page is printed.</item>
        /// </list>
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void PrintDocumentPage(Object sender, PrintPageEventArgs e)
        {
            // The user's scale is saved so that it can be restored after this page. Example: a
            // 750x1000 margin area and a 1500x1000 document give ratios 0.5 and 1, so the page
            // prints at 0.5 when the old scale is 1.
            float oldPrintScale = this.PrintScale;
            // First time through, try to figure out a reasonable PrintScale for this document
            RectangleF area = new RectangleF((e.MarginBounds.Top), e.MarginBounds.Left, e.MarginBounds.Width, e.MarginBounds.Height);
            RectangleF document = new RectangleF(PrintDocumentTopLeft, PrintDocumentSize);
            // How much we would have to scale the printing area to match the document?
            float xratio = area.Width / document.Width;
            float yratio = area.Height / document.Height;
            // we must scale the printing area *down* to fit the document
            float ratio = System.Math.Min(xratio, yratio);
            // A non-positive ratio, such as one from a zero-sized margin area, keeps the old
            // scale.
            if (ratio <= 0) ratio = oldPrintScale;
            // ... unless that means scaling the document up
            this.PrintScale = System.Math.Min(oldPrintScale, ratio);

            // Do not allow editing of text objects while we are printing
            m_printing = true;
            // m_printing is true only while the base class renders the page.
            base.PrintDocumentPage(sender, e);
            m_printing = false;

            // Restoring the scale lets each page start from the user's scale instead of the one
            // shrunk for the previous page.
            this.PrintScale = oldPrintScale;
        }

        /// <summary>
        /// Print the background along with the current contents of the selected printing area.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="e"></param>
        /// <param name="hpnum"></param>
        /// <param name="hpmax"></param>
        /// <param name="vpnum"></param>
        /// <param name="vpmax"></param>
        protected override void PrintDecoration(Graphics g, PrintPageEventArgs e, int hpnum, int hpmax, int vpnum, int vpmax)
        {
            // First, paint the background with the background color
            using (SolidBrush bkgBrush = new SolidBrush(Info.BackgroundColor))
            {
                // The margin area is filled with the view's background color before the base draws
                // the document over it; the brush is disposed right after.
                g.FillRectangle(bkgBrush, e.MarginBounds);
            }
            // Then, call the base function to draw the current contents of the document
            base.PrintDecoration(g, e, hpnum, hpmax, vpnum, vpmax);
        }
        #endregion


        /// <summary>
        /// Drops the shared copy document, the document's paste info and m_pasteInfo. Returns false
        /// when the view's document is not a DiagramDoc; m_pasteInfo is reset in that case too.
        /// </summary>
        public bool ClearCopyInfo()
        {
            bool result = true;

            // clear copy data
            GlobalDatabase database = GlobalDatabaseInstance.instance();
            database.Application.CopyData = null;

            // clear document copy data
            DiagramDoc pDoc = this.Document as DiagramDoc;
            if (null != pDoc) {
                pDoc.ClearPasteObjectsInfo();
            }
            else {
                result = false;
            }

            m_pasteInfo.Reset();

            return result;
        }

        /// <summary>
        /// Puts a standalone copy of the given objects on the system clipboard.
        /// </summary>
        public override void CopyToClipboard(IGoCollection coll)
        {
            // clear copy data
            GlobalDatabase database = GlobalDatabaseInstance.instance();
            // Dropping the cached CopyData makes the next paste decode the clipboard again instead
            // of reusing an older copy.
            if (null != database.Application.CopyData) {
                database.Application.CopyData = null;
            }

            GoDocument doc = this.Document;
            // With nothing to copy, the clipboard is replaced by an empty DataObject, so
            // IsExistFromClipboard then reports false.
            if (null == coll || coll.IsEmpty || null == doc) {
                System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject());
                return;
            }
            
            Type type = doc.GetType();
            // Activator builds a document of the same runtime type as the view's document. That
            // type needs a public parameterless constructor, and the cast throws
            // InvalidCastException if it is not a DiagramDoc.
            DiagramDoc newdoc = (DiagramDoc)Activator.CreateInstance(type);
            // With no UndoManager, filling the copy document records no undo steps.
            newdoc.UndoManager = null;

            // Make sure individual layers are copied
            newdoc.MergeLayersFrom(doc);

            GoCollection all = new GoCollection();
            all.AddRange(coll);
            // Sorting by the source document's Z-order makes the copies keep their stacking order.
            doc.Layers.SortByZOrder(all);

            // The zero offset keeps the copies at their original coordinates.
            newdoc.CopyFromCollection(all, true, true, new SizeF(), null);
            // CreateDataObject builds the clipboard payload from the original collection and the
            // copy document. The payload is then stored with copy set to true and up to 10
            // attempts 100 ms apart if the clipboard is busy.
            DataObject dataObject = CreateDataObject(coll, newdoc);
            // The stream stays open: Mono's clipboard keeps this very data object for the paste.
            System.Windows.Forms.Clipboard.SetDataObject(dataObject, true, 10, 100);
        }

        /// <summary>
        /// Returns the shared CopyData, decoding the clipboard into it first if it is empty. The
        /// result is cached until ClearCopyInfo or CopyToClipboard clears it, and it is null when
        /// the clipboard holds neither format.
        /// </summary>
        public DiagramDoc ReadFromClipboard()
        {
            // clear copy data
            GlobalDatabase database = GlobalDatabaseInstance.instance();
            if (null == database.Application.CopyData)
            {
                // GetDataObject may return null; an empty DataObject keeps the format checks below
                // working.
                IDataObject data = System.Windows.Forms.Clipboard.GetDataObject() ?? new DataObject();

                // Read the datastream in the clipboard.
                if (true == IsXMLPaste(data))
                {
                    // The format name after the title must split into at least two parts; a name
                    // with only one part makes the index below throw IndexOutOfRangeException.
                    string[] strVersions = GetPasteVersion(data);
                    string strKey = CLIPBOARD_DATA_KEY_TITLE + strVersions[0] + "." + strVersions[1];

                    // The payload under the versioned key is a Deflate-compressed stream that is
                    // decompressed while the document loads.
                    using (MemoryStream mem = data.GetData(strKey) as MemoryStream)
                    using (DeflateStream rd = new DeflateStream(mem, CompressionMode.Decompress))
                    {
                        // The loaded document is built on m_device.Clone<Device>() rather than on
                        // m_device itself.
                        var device = m_device.Clone<Device>();
                        DiagramDoc copyData = new DiagramDoc(device);
                        copyData.Load(rd);
                        database.Application.CopyData = copyData as DiagramDoc;
                    }
                }
                else
                {
                    // The other format is a DiagramDoc object stored by its type. Each node, text
                    // node and link in it has UpdateInfo called before use.
                    database.Application.CopyData = data.GetData(typeof(DiagramDoc)) as DiagramDoc;
                    if (null != database.Application.CopyData)
                    {
                        DiagramDoc doc = database.Application.CopyData as DiagramDoc;
                        foreach (GoObject obj in doc)
                        {
                            if (obj is DiagramNode)
                            {
                                DiagramNode rNode = obj as DiagramNode;
                                rNode.UpdateInfo();
                            }
                            else if (obj is DiagramTextNode)
                            {
                                DiagramTextNode rNode = obj as DiagramTextNode;
                                rNode.UpdateInfo();
                            }
                            else if (obj is DiagramLink)
                            {
                                DiagramLink rLinke = obj as DiagramLink;
                                rLinke.UpdateInfo();
                            }
                        }
                    }
                }
            }

            return database.Application.CopyData as DiagramDoc;
        }

        /// <summary>
        /// Reports whether a paste is possible: true while CopyData is cached, otherwise true only
        /// if the clipboard has a compatible versioned format or a DiagramDoc object.
        /// </summary>
        public bool IsExistFromClipboard()
        {
            bool result = true;
            GlobalDatabase database = GlobalDatabaseInstance.instance();
            if(null == database.Application.CopyData)
            {
                IDataObject data = System.Windows.Forms.Clipboard.GetDataObject() ?? new DataObject();
                result = IsCompatibleOfPaste(data);
                if (false == result) {
                    DiagramDoc doc = data.GetData(typeof(DiagramDoc)) as DiagramDoc;
                    result = null == doc ? false : true;
                }
            }
            return result;
        }

        public bool IsCompatibleOfPaste()
        {
            // Same check against the live clipboard, with an empty DataObject standing in when the
            // clipboard returns null.
            return IsCompatibleOfPaste(System.Windows.Forms.Clipboard.GetDataObject() ?? new DataObject());
        }

        private bool IsCompatibleOfPaste(IDataObject data)
        {
            bool result = false;
            // Compatible means the same first part and a second part no higher than ours. Example:
            // if ours is X.5, then X.3 passes, while X.6 and Y.1 fail.
            string[] split = CLIPBOARD_DATA_KEY_VERSION.Split('.');
            string[] pasteVersions = GetPasteVersion(data);
            // A non-numeric second part makes int.Parse throw FormatException.
            if (null != pasteVersions && split[0] == pasteVersions[0] && int.Parse(pasteVersions[1]) <= int.Parse(split[1]))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the version parts of the first clipboard format whose name contains the title,
        /// or null when there is none.
        /// </summary>
        private string[] GetPasteVersion(IDataObject data)
        {
            string[] strResult = null;

            string[] strFormats = data.GetFormats();
            foreach (string strFormat in strFormats)
            {
                if (strFormat.Contains(CLIPBOARD_DATA_KEY_TITLE))
                {
                    string strNewFormat = strFormat;
                    // Replace removes every occurrence of the title, and the rest is split on
                    // dots.
                    strNewFormat = strNewFormat.Replace(CLIPBOARD_DATA_KEY_TITLE, "");
                    strResult = strNewFormat.Split('.');
                    break;
                }
            }

            return strResult;
        }

        public bool IsXMLPaste()
        {
            return IsXMLPaste(System.Windows.Forms.Clipboard.GetDataObject() ?? new DataObject());
        }

        /// <summary>
        /// Any format name containing the title counts as a versioned paste, whether or not its
        /// version is compatible.
        /// </summary>
        private bool IsXMLPaste(IDataObject data)
        {
            if(null == GetPasteVersion(data))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the cached CopyData or decodes the clipboard, then copies it into the view's
        /// document. It never returns null; with nothing to paste it returns an empty dictionary.
        /// </summary>
        public override GoCopyDictionary PasteFromClipboard()
        {
            GoCopyDictionary dict = null;

            GlobalDatabase database = GlobalDatabaseInstance.instance();
            DiagramDoc copyInfo = database.Application.CopyData != null ? database.Application.CopyData as DiagramDoc : null;
            if (null == copyInfo)
            {
                copyInfo = ReadFromClipboard();
            }

            if (null != copyInfo)
            {
                dict = GetPasteDictionary(copyInfo);
            }

            if (null == dict)
            {
                dict = new GoCopyDictionary();
            }

            return dict;
        }

        /// <summary>
        /// IO block nodes are removed from the copy document itself, which is the shared CopyData,
        /// so they are also missing from later pastes of the same data. They are collected first
        /// because removing items while enumerating the document would alter it mid-loop.
        /// </summary>
        private GoCopyDictionary GetPasteDictionary(DiagramDoc copyDoc)
        {
            List<GoObject> list = new List<GoObject>();
            foreach (GoObject obj in copyDoc)
            {
                if (obj is DiagramIOBlockNode)
                {
                    list.Add(obj);
                }
            }
            foreach (GoObject obj in list)
            {
                copyDoc.Remove(obj);
            }

            // PasteLocationOffset acts on CopyData, which is copyDoc here, so the paste position
            // is set before the objects are copied in.
            PasteLocationOffset();

            // The copy uses GridCellSize as its offset.
            return Document.CopyFromCollection(copyDoc, false, false, GridCellSize, null);
        }

        /// <summary>
        /// Picks the anchor point for the pasted objects and passes it to
        /// PasteObjectLocationPreset. Returns true in every case; an empty copy document changes
        /// nothing.
        /// </summary>
        private bool PasteLocationOffset()
        {
            bool result = true;

            GlobalDatabase database = GlobalDatabaseInstance.instance();
            DiagramDoc copyInfo = database.Application.CopyData != null ? database.Application.CopyData as DiagramDoc : null;
            if (null != copyInfo && 0 < copyInfo.Count)
            {
                PointF rLoc = PointF.Empty; 
                // Priority order: an explicitly stored paste location first, then the top-left
                // object of the current selection, then the view center.
                if (m_pasteInfo.IsLocation)
                {
                    rLoc = m_pasteInfo.Location;
                }
                else if (0 < this.Selection.Count)                  // Selection에서 가장 왼쪽 상단 좌표 기준
                {
                    rLoc = GetMostLeftTopObjectPointForSelection(); 
                }
                else                                                // 화면의 중심 좌표 기준
                {
                    RectangleF centerBounds = this.ConvertViewToDoc(this.DisplayRectangle);
                    RectangleF copyBounds = RectangleF.Empty;

                    // copyBounds becomes the union of all copied objects' bounds; its size is used
                    // below to center the group.
                    foreach (GoObject gObj in copyInfo)
                    {
                        if (RectangleF.Empty == copyBounds)
                        {
                            copyBounds = gObj.Bounds;
                        }
                        else
                        {
                            copyBounds = RectangleF.Union(copyBounds, gObj.Bounds);
                        }
                    }

                    // Example: a visible document area of (0,0,800,600) and copy bounds of 200x100
                    // give the anchor (300,250), which centers the group in the view.
                    float centerX = centerBounds.Width / 2.0f + centerBounds.X;
                    float centerY = centerBounds.Height / 2.0f + centerBounds.Y;

                    centerX -= copyBounds.Width / 2.0f;
                    centerY -= copyBounds.Height / 2.0f;

                    rLoc = new PointF(centerX, centerY);
                }
                
                // The anchor goes to PasteObjectLocationPreset together with the copy document.
                PasteObjectLocationPreset(copyInfo, rLoc);
            }

            return result;
        }
    }
}
