/*
 * Defines the contract a diagram node exposes on top of GoDiagram's node and graph-part
 * interfaces. It covers geometry and ports: location, shape, left and right port counts, indexed
 * port access, label spacing and placement, and orientation. It also includes grid relocation and
 * resizing, child layout, and change notification by subhint with old and new values. A set of
 * Can* checks takes the caller's current online, setup and protection state as arguments, so
 * callers must pass current values. Sound-flow and label-direction members look ports up by uid,
 * number and channel type.
 */
using Northwoods.Go;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Designer.Core;

namespace Designer.UI
{
    public interface IDiagramNode : IGoNode, IGoGraphPart
    {
        GoObject Icon { get; set; }
        PointF Location { get; set; }
        GoShape Shape { get; }
        int LeftPortsCount { get; }
        int RightPortsCount { get; }
        Orientation Orientation { get; set; }
        float LeftPortsLabelSpacing { get; set; }
        float RightPortsLabelSpacing { get; set; }
        bool LeftPortLabelsInside { get; set; }
        bool RightPortLabelsInside { get; set; }
        GoDocument Document { get; }
        GoText Label { get; set; }
        string Text { get; set; }
        IDiagramNodeInfo IDiagramNodeInfo { get; }
        GoGeneralNodePort GetLeftPort(int i);
        GoGeneralNodePort GetRightPort(int i);
        bool ContainedByRectangle(RectangleF r);
        bool GetNearestIntersectionPoint(PointF p1, PointF p2, out PointF result);
        /// <summary>
        /// When type is omitted it defaults to NEAR. Because that default is compiled into each
        /// call site, changing it needs callers rebuilt.
        /// </summary>
        bool RelocationOffset(PointF location, GoView view, DiagramDefine.RELOCATION_OFFSET_TYPE type = DiagramDefine.RELOCATION_OFFSET_TYPE.NEAR);
        bool ResizeOffset(SizeF gridSize);
        void LayoutChildren(GoObject childchanged);
        void RefreshSizeParent();
        bool CanCut(bool isOnline, bool isShowSetup, bool isProtectedSelection);
        bool CanCreateUserBlock(bool isOnline, bool isSetup, bool isProtectedSelection);
        bool CanCopy(bool isOnline, bool isProtectedSelection);
        bool CanDuplicate(bool isOnline, bool isSetup, bool isProtectedSelection);
        bool CanDelete(bool isOnline, bool isSetup, bool isProtectedSelection);
        int GetChannelIndex(int no);
        /// <summary>
        /// The subhint and value pair lets listeners tell which property changed and roll back or
        /// reapply it using oldVal and newVal.
        /// </summary>
        void Changed(int subhint, object oldVal, object newVal);
        bool IsProtect();
        string GetCptIDForSoundFlow(DiagramPort port);
        bool IsMatchForSoundFlow(IGoPort port, string uid, string no);
        DiagramPort GetPortForSoundFlow(string uid, string no, string chType);
        int GetSfsLblDirection(bool left, int chNo);
        int GetSfsLblUse(bool left, int chNo);
        bool CanSfsLblDownPort(DiagramPort selectPort);
        bool CanSfsLblUpPort(DiagramPort selectPort);
    }
}
