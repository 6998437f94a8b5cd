/*
 * Defines a labeled diagram link whose stroke is a DiagramRealLink and whose settings live in a
 * DiagramLinkInfo held as the user object. New links start white and orthogonal with an editable
 * mid label. A copy either clones the source's info or, when the source has none, takes defaults
 * from the global line settings. A lazily built context menu offers delete, z-order and
 * transmitter/receiver commands that forward to the DiagramView. A move is refused when either end
 * node's icon is at the view limits, and a Windows Forms timer can pulse the stroke's alpha to
 * make the link flash.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;
using Designer.Core;
using Designer.Memory;

namespace Designer.UI
{
    /// <summary>
    /// リンク
    /// </summary>
    [Serializable]
    public class DiagramLink : Northwoods.Go.GoLabeledLink, IDisposable
    {
        /// <summary>
        /// The alpha pulses between 100 and 255 in steps of 30, one step every 100 ms.
        /// </summary>
        private const byte FLASHING_TIMER_ALPHA_MIN = 100;
        private const byte FLASHING_TIMER_ALPHA_MAX = 255;
        private const int FLASHING_TIMER_INTERVAL = 100;
        private const int FLASHING_TIMER_INC_DEC_VAL = 30;
        private DiagramLinkCopyInfo m_copyInfo = null;
        public DiagramLinkCopyInfo CopyInfo
        {
            get { return m_copyInfo; }
            set { this.m_copyInfo = value; }
        }
        private DesignerContextMenu m_menu;

        /// <summary>
        /// Non-null only while the link is flashing. StopFlashingTimer disposes the timer and sets
        /// this back to null.
        /// </summary>
        private Timer m_flashingTimer;
        /// <summary>
        /// Direction of the next alpha step: true raises the alpha, false lowers it.
        /// </summary>
        private bool  m_alphaValueUp;
        private byte  m_alphaValue;

        /// <summary>
        /// ユーザオブジェクト（インフォメーション）のGet/Setを提供するプロパティ
        /// インフォメーションではあるが、型はDiagramLinkInfoとしておく
        /// </summary>
        public DiagramLinkInfo Info
        {
            // The cast throws InvalidCastException if the user object is anything other than a
            // DiagramLinkInfo; a null user object passes through as null.
            get { return (DiagramLinkInfo)UserObject; }
            set { UserObject = value; }
        }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DiagramLink()
        {
            this.Selectable = true;
            this.Orthogonal = true;
            this.Style = Northwoods.Go.GoStrokeStyle.RoundedLineWithJumpOvers;
            this.PenColor = System.Drawing.Color.White;
            var midLabel = new DiagramLinkText();
            midLabel.TextColor = System.Drawing.Color.White;
            // The size is set in points and saved in PointFont before the font is converted to
            // pixels. If the conversion fails, the point font stays in use.
            midLabel.FontSize = 7;// デフォルトの文字サイズを設定
            midLabel.PointFont = midLabel.Font;
            Font fontPix;
            if ( Designer.Utility.ConvertFontUnitPt2Pix( midLabel.Font, out fontPix ) )
            {
                midLabel.Font  = fontPix; // Ptで設定したFontをPixに変換する
            }
            midLabel.Editable = true;
            midLabel.Selectable = false;
            this.MidLabel = midLabel;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        public void Dispose()
        {
            // Only the context menu is released here. GetContextMenuStrip sees the null field and
            // builds a new menu on its next call.
            if( (this.m_menu != null) && (! this.m_menu.IsDisposed) )
            {
                this.m_menu.Dispose();
                this.m_menu = null;
            }
        }

        /// <summary>
        /// リアルリンクの生成
        /// </summary>
        public override Northwoods.Go.GoLink CreateRealLink()
        {
            // Supplies the stroke object, so RealLink can be cast to DiagramRealLink in the
            // flashing code.
            return new DiagramRealLink();
        }

        /// <summary>
        /// リンクのコピー(オーバーライド)
        /// </summary>
        public override Northwoods.Go.GoObject CopyObject( Northwoods.Go.GoCopyDictionary env )
        {
            DiagramLink newlink = (DiagramLink)base.CopyObject(env);
            // The copy must not share the source's menu, whose Tag refers to the source link. The
            // copy builds its own menu on first request.
            newlink.m_menu = null;
            if( this.Info != null ) // コピー元にデータが存在する
            {
                // The info is cloned and pointed back at the new link. The color wrappers are then
                // rebuilt on the clone so they are bound to the clone's TextColor and BackColor.
                newlink.Info = (DiagramLinkInfo)this.Info.Clone(); // 新たにデータを作成する
                newlink.Info.Link = newlink;
                newlink.Info.DisplayTextColor = new Widget.PropertyGrid.PropertyColor(newlink.Info, Utility.GetPropName<Color>(() => newlink.Info.TextColor));
                newlink.Info.DisplayBackColor = new Widget.PropertyGrid.PropertyColor(newlink.Info, Utility.GetPropName<Color>(() => newlink.Info.BackColor));
                newlink.CopyInfo = new DiagramLinkCopyInfo();
            }
            else // コピー元にデータが存在しないなら、デフォルトのデータを設定する
            {
                // With no source info, the copy gets a new info filled from the global line
                // settings; routing and block avoidance use the NonUpdate setters.
                newlink.Info = new DiagramLinkInfo(newlink);
                GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
                newlink.Info.SetLabel(         globalDB.Line.Label );
                newlink.Info.SetWireWidth(     globalDB.Line.Width );
                newlink.Info.SetTextColor(     globalDB.Line.LabelColor );
                newlink.Info.SetBackColor(     globalDB.Line.LineColor );
                newlink.Info.SetFont(          globalDB.Line.Font );
                newlink.Info.SetTextAlignment( (DiagramLinkInfo.Alignment)globalDB.Line.Alignment );
                newlink.Info.SetOrthogonal(    globalDB.Line.Orthogonal );
                newlink.Info.SetLinkAdjustingStyleNonUpdate((DiagramLinkInfo.LineRouting)globalDB.Line.Routing);
                newlink.Info.SetAutoBlockAvoidanceNonUpdate(globalDB.Line.Auto);
                newlink.Info.SetOrthgonalLineStyle((Northwoods.Go.GoStrokeStyle)globalDB.Line.OrthogonalStyle);
            }
            return newlink;
        }

        /// <summary>
        /// コンテキストメニューの生成
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override ContextMenuStrip GetContextMenuStrip( Northwoods.Go.GoView view )
        {
            DiagramView diaView = view as DiagramView;
            // The menu is built once and reused. Later calls only refresh which items are enabled,
            // based on the view's current state.
            if( ( this.m_menu == null ) || this.m_menu.IsDisposed )
            {
                this.m_menu = new DesignerContextMenu( diaView );
                this.m_menu.Tag = this;
                ToolStripMenuItem delete = new ToolStripMenuItem( "Delete", null, this.Delete );
                delete.Enabled = diaView.JudgementEnableDelete();
                this.m_menu.Items.Add( delete );
                this.m_menu.Items.Add( new ToolStripSeparator() );
                ToolStripMenuItem bringToFront = new ToolStripMenuItem( "Bring to Front", null, this.BringToFrontObj );
                bringToFront.Enabled = diaView.JudgementEnableBringToFront();
                this.m_menu.Items.Add( bringToFront );
                ToolStripMenuItem sendToBack = new ToolStripMenuItem( "Send to Back", null, this.SendToBackObj );
                sendToBack.Enabled = diaView.JudgementEnableSendToBack();
                this.m_menu.Items.Add( sendToBack );
                this.m_menu.Items.Add( new ToolStripSeparator() );
                // In menu text, && shows a single ampersand. The refresh loop below matches items
                // by this exact text, so both places must change together.
                ToolStripMenuItem addTR = new ToolStripMenuItem( "Add a Transmitter && Receiver", null, this.AddTransmitterReceiver );
                addTR.ShortcutKeyDisplayString = "Space";
                addTR.Enabled = diaView.JudgementEnableAddTR();
                this.m_menu.Items.Add( addTR );
            }
            else
            {
                foreach( var menuItem in m_menu.Items )
                {
                    if( ( menuItem is ToolStripMenuItem ) )
                    {
                        ToolStripMenuItem toolStripMenuItem = ( menuItem as ToolStripMenuItem );
                        // Items are matched by Text, so an item whose text matches no case keeps
                        // the Enabled state it was created with.
                        switch( toolStripMenuItem.Text )
                        {
                        case "Delete":
                            toolStripMenuItem.Enabled = diaView.JudgementEnableDelete();
                            break;
                        case "Bring to Front":
                            toolStripMenuItem.Enabled = diaView.JudgementEnableBringToFront();
                            break;
                        case "Send to Back":
                            toolStripMenuItem.Enabled = diaView.JudgementEnableSendToBack();
                            break;
                        case "Add a Transmitter && Receiver":
                            toolStripMenuItem.Enabled = diaView.JudgementEnableAddTR();
                            break;
                        default:
                            break;
                        }
                    }
                }
            }
            return this.m_menu;
        }

        /// <summary>
        /// リンクを移動
        /// </summary>
        public override void DoMove( Northwoods.Go.GoView view, PointF origLoc, PointF newLoc )
        {
            // Checks both end nodes' icons against the view limits, and touching a limit counts:
            // an icon at X 100 that is 40 wide reaches 140, so a maximum X of 140 blocks the move.
            bool enableMove = true;
            IDiagramNode fromNode = this.FromNode as IDiagramNode;
            if ( fromNode != null )
            {
                PointF iconLocation = fromNode.Icon.Location;
                if ( iconLocation.X + fromNode.Icon.Size.Width >= DesignerDefVal.VIEW_MAX_LOCATION.X )
                {
                    enableMove = false;
                }
                else if ( fromNode.Icon.Location.X <= DesignerDefVal.VIEW_MIN_LOCATION.X )
                {
                    enableMove = false;
                }
                if ( iconLocation.Y + fromNode.Icon.Size.Height >= DesignerDefVal.VIEW_MAX_LOCATION.Y )
                {
                    enableMove = false;
                }
                else if ( fromNode.Icon.Location.Y <= DesignerDefVal.VIEW_MIN_LOCATION.Y )
                {
                    enableMove = false;
                }
            }

            // The destination end is checked only if the source end passed.
            if (enableMove == true)
            {
                IDiagramNode toNode   = this.ToNode   as IDiagramNode;
                if (toNode != null)
                {
                    PointF iconLocation = toNode.Icon.Location;
                    if (iconLocation.X + toNode.Icon.Size.Width >= DesignerDefVal.VIEW_MAX_LOCATION.X)
                    {
                        enableMove = false;
                    }
                    else if (toNode.Icon.Location.X <= DesignerDefVal.VIEW_MIN_LOCATION.X)
                    {
                        enableMove = false;
                    }
                    if (iconLocation.Y + toNode.Icon.Size.Height >= DesignerDefVal.VIEW_MAX_LOCATION.Y)
                    {
                        enableMove = false;
                    }
                    else if (toNode.Icon.Location.Y <= DesignerDefVal.VIEW_MIN_LOCATION.Y)
                    {
                        enableMove = false;
                    }
                }
            }

            // When the move is refused, nothing moves. Ends that are not IDiagramNode impose no
            // limit.
            if (enableMove == true)
            {
                base.DoMove(view, origLoc, newLoc);
            }
        }
        
        /// <summary>
        /// 削除メニュー
        /// </summary>
        private void Delete( object sender, EventArgs e )
        {
            // Each menu handler finds its view from the clicked item and does nothing when that
            // view is not a DiagramView.
            Northwoods.Go.GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
            if( view == null )
            {
                return;
            }

            DiagramView diaView = view as DiagramView;
            if( diaView == null )
            {
                return;
            }
            diaView.EditDelete();
        }

        /// <summary>
        /// 前面へ移動メニュー
        /// </summary>
        private void BringToFrontObj( object sender, EventArgs e )
        {
            Northwoods.Go.GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
            if( view == null )
            {
                return;
            }

            DiagramView diaView = view as DiagramView;
            if( diaView == null )
            {
                return;
            }
            diaView.BringToFrontObj();
        }

        /// <summary>
        /// 背面へ移動メニュー
        /// </summary>
        private void SendToBackObj( object sender, EventArgs e )
        {
            Northwoods.Go.GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
            if( view == null )
            {
                return;
            }

            DiagramView diaView = view as DiagramView;
            if( diaView == null )
            {
                return;
            }
            diaView.SendToBackObj();
        }

        /// <summary>
        /// 送受信機の追加メニュー
        /// </summary>
        private void AddTransmitterReceiver( object sender, EventArgs e )
        {
            Northwoods.Go.GoView view = DesignerContextMenu.FindView( sender as ToolStripMenuItem );
            if( view == null )
            {
                return;
            }

            DiagramView diaView = view as DiagramView;
            if( diaView == null )
            {
                return;
            }

            diaView.AddTransmitterReceiver(this);
        }

        /// <summary>
        /// オフセット保持
        /// </summary>
        public bool RelocationOffset( PointF location, Northwoods.Go.GoView view )
        {
            bool result = true;

            GlobalDatabase globalDB = GlobalDatabaseInstance.instance();
            if( globalDB.Sheet.SnapToGrid )
            {
                // With snapping on and no view, the location is left unchanged, but the route is
                // still recomputed below.
                if( view != null )
                {
                    this.RealLink.Location = view.FindNearestGridPoint( location );
                }
            }
            else
            {
                this.RealLink.Location = location;
            }
            // The route is recomputed in every case, and the result is always true.
            this.UpdateRoute();

            return result;
        }

        /// <summary>
        /// インフォメーションの初期化
        /// </summary>
        public bool UpdateInfo()
        {
            bool result = true;
            if( this.RealLink != null )
            {
                // Replaces the stroke with a new DiagramRealLink that carries the old ports, pen,
                // routing, style and points. Afterwards the stroke is of that type even if it was
                // not before.
                DiagramRealLink realLink  = new DiagramRealLink();
                realLink.ToPort           = this.RealLink.ToPort;
                realLink.FromPort         = this.RealLink.FromPort;
                realLink.PenColor         = this.RealLink.PenColor;
                realLink.PenWidth         = this.RealLink.PenWidth;
                realLink.AdjustingStyle   = this.RealLink.AdjustingStyle;
                realLink.AvoidsNodes      = this.RealLink.AvoidsNodes;
                realLink.Orthogonal       = this.RealLink.Orthogonal;
                realLink.Style            = this.RealLink.Style;
                realLink.SetPoints( this.RealLink.CopyPointsArray() );
                this.RealLink             = realLink;
            }
            // A new info is built for this link, replacing any previous one, and its font is taken
            // from the label's text object.
            var info = new DiagramLinkInfo( this );
            info.Link = this;
            this.Info = info;
            this.Info.SetFont( this.Info.GetTextObj().Font );
            return result;
        }

        /// <summary>
        /// 変更
        /// </summary>
        public void Changed( int subhint, object oldval, object newval )
        {
            // Forwards to GoObject.Changed with zero int arguments and empty rectangles, for
            // changes that carry only an old value and a new value.
            this.Changed( subhint, 0, oldval, RectangleF.Empty, 0, newval, RectangleF.Empty );
        }

        /// <summary>
        /// 点滅開始
        /// </summary>
        public void StartFlashingTimer()
        {
            DiagramRealLink realLink = this.RealLink as DiagramRealLink;
            if( realLink == null )
            {
                return;
            }
            // Stopping first means a second start replaces the running timer instead of adding
            // another one.
            StopFlashingTimer();

            // Starts from the stroke's current alpha. A value strictly between 100 and 255 keeps
            // the last direction, which is false if it was never set.
            this.m_alphaValue = realLink.PenColor.A;
            if( this.m_alphaValue <= FLASHING_TIMER_ALPHA_MIN )
            {
                this.m_alphaValue  = FLASHING_TIMER_ALPHA_MIN;
                this.m_alphaValueUp = true;
            }
            else if( this.m_alphaValue >= FLASHING_TIMER_ALPHA_MAX )
            {
                this.m_alphaValue  = FLASHING_TIMER_ALPHA_MAX;
                this.m_alphaValueUp = false;
            }

            this.m_flashingTimer = new Timer();
            this.m_flashingTimer.Interval = FLASHING_TIMER_INTERVAL;
            this.m_flashingTimer.Tick += this.FlashingTimer_Tick;
            this.m_flashingTimer.Start();
        }

        /// <summary>
        /// 点滅タイマーワーク
        /// </summary>
        private void FlashingTimer_Tick( object sender, EventArgs e )
        {
            DiagramRealLink realLink = this.RealLink as DiagramRealLink;
            if( realLink == null )
            {
                return;
            }

            // Computed as an int so that stepping past 255 or below 0 cannot wrap before the
            // clamp. From 255 falling, the alpha goes 225, 195, 165, 135, 105, then 100 (clamped
            // from 75) and turns upward: 130, 160, 190, 220, 250, then 255 (clamped from 280).
            // That is twelve ticks, or about 1.2 s per cycle.
            int alphaValue = (this.m_alphaValueUp)
                                ? (this.m_alphaValue + FLASHING_TIMER_INC_DEC_VAL) // インクリメント
                                : (this.m_alphaValue - FLASHING_TIMER_INC_DEC_VAL); // デクリメント
            this.m_alphaValue = (byte)Math.Max( FLASHING_TIMER_ALPHA_MIN, Math.Min( FLASHING_TIMER_ALPHA_MAX, alphaValue ) );
            if( this.m_alphaValue <= FLASHING_TIMER_ALPHA_MIN )
            {
                this.m_alphaValueUp = true;
            }
            else if( this.m_alphaValue >= FLASHING_TIMER_ALPHA_MAX )
            {
                this.m_alphaValueUp = false;
            }

            // The pen color is changed with the undo manager skipped, so flash steps are not
            // recorded as undoable edits.
            realLink.SkipsUndoManager = true;
            // Only the alpha changes; the RGB of the current pen color is kept.
            realLink.PenColor = Color.FromArgb( this.m_alphaValue,  realLink.PenColor );
            realLink.SkipsUndoManager = false;
        }

        /// <summary>
        /// 点滅停止
        /// </summary>
        public void StopFlashingTimer()
        {
            // Does nothing when no timer exists. The pen keeps whatever alpha it had at the last
            // tick.
            if( this.m_flashingTimer != null )
            {
                this.m_flashingTimer.Stop();
                this.m_flashingTimer.Tick -= FlashingTimer_Tick;
                this.m_flashingTimer.Dispose();
                this.m_flashingTimer = null;
            }
        }

    }
}
