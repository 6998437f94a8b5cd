/*
 * Bird's-eye view that fills its parent and follows the observed view: document size, top-left
 * corner and position limits come from that view when it is set. Key presses are passed to it when
 * it is a DesignerDrawView. Getting focus announces the overview through the connector, and
 * UpdateSheet restyles the sheet background from preferences.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;
using System.Collections.Generic;
using System.Linq;

using Designer.Connector;

namespace Designer.Diagram
{
  internal class DesignerOverview : GoOverview
  {
    public override SizeF DocumentSize
    {
      get { 
        if (Observed != null)
          return Observed.DocumentSize;
        else
          return base.DocumentSize;
      }
    }

    public override PointF DocumentTopLeft
    {
      get { 
        if (Observed != null)
          return Observed.DocumentTopLeft;
        else
          return base.DocumentTopLeft;
      }
    }

    public DesignerOverview()
    {
      this.Dock = DockStyle.Fill;

      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      // The inherited scale is multiplied by DNVAL.SHEET_SCALE_ADJUSTED_VALUE once, at
      // construction.
      this.DocScale = this.DocScale * DNVAL.SHEET_SCALE_ADJUSTED_VALUE;
    }

    /// <summary>
    /// Works only when observing a DesignerDrawView and returns false otherwise. A SheetVisible
    /// preference that does not parse as a boolean counts as visible, and the sheet bounds follow
    /// the view's print page settings and the print scale.
    /// </summary>
    public virtual bool UpdateSheet()
    {
      DesignerDrawView view = Observed as DesignerDrawView;
      if (view == null) return false;

      bool sheetVisible;
      if (!bool.TryParse(GlobalTemporaryInstance.instance().PreferenceData.GetValue("Designer:Sheet:SheetVisible").ToString(), out sheetVisible))
      {
        sheetVisible = true;
      }

      if (sheetVisible)
      {
        // Flicker防止
        this.BackgroundHasSheet = false;
        this.SheetStyle = GoViewSheetStyle.None;

        this.BackgroundHasSheet = true;
        this.SheetStyle = GoViewSheetStyle.Sheet;
      }
      else
      {
        this.BackgroundHasSheet = false;
        this.SheetStyle = GoViewSheetStyle.None;
      }
      this.Document.PaperColor = this.Document.PaperColor;

      this.BackColor = this.Document.PaperColor;
      this.BorderStyle = BorderStyle.None;

      if (this.Sheet != null)
      {
        this.Sheet.UpdateBounds(view.GetPrintPageSettings(), this.PrintScale);
        this.UpdateScrollBars();
      }

      return true;
    }

    public override PointF LimitDocPosition(PointF p)
    {
      if (Observed != null)
        return Observed.LimitDocPosition(p);
      else
        return base.LimitDocPosition(p);
    }

		/// <summary>
		/// Ignores contentRect. When the overview's extent does not already contain the observed
		/// view's extent, it scrolls by the observed view's last key: Left or Up scrolls to that
		/// edge, Right or Down places the far edge at the overview's edge, and other keys keep the
		/// current coordinate.
		/// </summary>
		public override void ScrollRectangleToVisible(RectangleF contentRect)
		{
      RectangleF visibleRect = this.DocExtent;
      RectangleF contentExtent = this.Observed.DocExtent;
      if (visibleRect.Contains(contentExtent))
        return;

      // Model側の変更通知により誤ったスクロール位置を計算してしまうので独自計算に変更
      float x;
      float y = 0;
      if (this.Observed.LastInput.Key == Keys.Left)
      {
        x = contentExtent.Left;
      }
      else if (this.Observed.LastInput.Key == Keys.Right)
      {
        x = contentExtent.Right - visibleRect.Width;
      }
      else
      {
        x = visibleRect.X;
      }
      if (this.Observed.LastInput.Key == Keys.Up)
      {
        y = contentExtent.Top;
      }
      else if (this.Observed.LastInput.Key == Keys.Down)
      {
        y = contentExtent.Bottom - visibleRect.Height;
      }
      else
      {
        y = visibleRect.Top;
      }
      this.DocPosition = new PointF(x, y);

    }

    protected override void OnGotFocus(EventArgs evt)
    {
      // Overviewがフォーカスを取得したら、通知する.
      base.OnGotFocus(evt);

      Dictionary<string, object> notifyInfo = new Dictionary<string, object>();
      List<Dictionary<string, object>> properties = new List<Dictionary<string, object>>();

      ConnectorInterface.notify("designer_notify_active_birds_eye_view", notifyInfo, properties);
    }

    /// <summary>
    /// Keys go to the observed view after the base handling, so keys pressed in the overview act on
    /// the sheet.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs evt)
    {
      base.OnKeyDown(evt);

      DesignerDrawView view = Observed as DesignerDrawView;
      if (view == null) return;
      view.DoKeyDown(evt);
    }
  }
}
