/*
 * A Link that can show a numeric badge at the midpoint of its middle route segment and repositions
 * it on each child layout. Delete, copy and duplicate are refused unless both ends are
 * ProjectPorts and neither is an auto link. Color changes keep the badge background in step with
 * the pen. They also raise a LINK_COLOR change hint, whose undo and redo this class ignores. The
 * class builds its own context menu with delete, z-order and point editing items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using Northwoods.Go;
using Designer.UI;

namespace Designer.Diagram {

    /// <summary>
    /// ProjectLink - ProjectLinkReference用のリンク
    /// </summary>
    internal class ProjectLink : Link {

        /// <summary>
        /// Sub-hint codes for this class; only LINK_COLOR is raised, and SubHintEnd evaluates to
        /// 10013.
        /// </summary>
        protected enum ProjectLinkSubHint {
            SubHintStart = 10011,
            LINK_COLOR = 10012,     // リンク線の色
            SubHintEnd,
        }

        /// <summary>
        /// Null means no badge is shown; DanteNumber creates and removes it.
        /// </summary>
        NumberBadge m_numberBadge = null;

        /// <summary>
        /// Dante番号
        /// </summary>
        public int DanteNumber {
            // With no badge the getter returns 0, so 0 stands for "no number".
            get {
                if (m_numberBadge != null) {
                    return m_numberBadge.Number;
                }

                return 0;
            }

            set {
                // A positive value creates the badge on first use (not selectable) and updates its
                // number. Zero or less removes it; for example, setting 3 shows a 3, then setting
                // 0 removes the badge and the getter returns 0.
                if (0 < value) {
                    if (m_numberBadge == null) {
                        m_numberBadge = new NumberBadge();
                        m_numberBadge.Selectable = false;
                        Add(m_numberBadge);
                    }

                    m_numberBadge.Number = value;
                }
                else {
                    if (m_numberBadge != null) {
                        Remove(m_numberBadge);
                    }
                    m_numberBadge = null;
                }
            }
        }

        /// <summary>
        /// ProjectLink : コンストラクタ
        /// </summary>
        public ProjectLink() : base() {
        }

        /// <summary>
        /// 子オブジェクトの再レイアウトを行う
        /// </summary>
        /// <param name="childchanged"></param>
        public override void LayoutChildren(GoObject childchanged) {
            base.LayoutChildren(childchanged);

            // The badge is repositioned after every base layout so it follows route changes.
            LayoutDanteBadge();
        }

        /// <summary>
        /// ダンテ番号表示再配置処理
        /// </summary>
        protected virtual void LayoutDanteBadge() {
            // ダンテ番号が無いので、何もしない
            if (m_numberBadge == null) return;

            int pointIndex1 = 1;
            int pointIndex2 = 2;

            // リンクの真ん中の連結部に配置
            if (0 < RealLink.PointsCount) {
                // Picks the middle segment; for example, 6 points give indices 2 and 3, and 4
                // points give 1 and 2.
                pointIndex1 = (RealLink.PointsCount / 2) - 1;
                pointIndex2 = pointIndex1 + 1;

                PointF pf1 = RealLink.GetPoint(pointIndex1);
                PointF pf2 = RealLink.GetPoint(pointIndex2);
                float distan = (float)Math.Sqrt((double)((pf2.X - pf1.X) * (pf2.X - pf1.X) + (pf2.Y - pf1.Y) * (pf2.Y - pf1.Y)));
                // Half the length divided by the length is 0.5, so the point computed below is the
                // segment midpoint.
                float distan2 = distan / 2.0f;

                float destX = pf2.X;
                float destY = pf2.Y;

                // Segments shorter than 1 skip the division and place the badge at pf2. For
                // example, pf1 (0,0) and pf2 (10,0) give distance 10 and destination (5,0).
                if (1.0f <= distan) {
                    // 点1～点2の間で、真ん中の部分のX、Y座標を求める
                    destX = pf1.X + (pf2.X - pf1.X) * distan2 / distan;
                    destY = pf1.Y + (pf2.Y - pf1.Y) * distan2 / distan;
                }

                // Centers the badge on the point; a 20×10 badge at (5,0) gets location (-5,-5).
                m_numberBadge.Location = new PointF(destX - (m_numberBadge.Width / 2), destY - (m_numberBadge.Height / 2));
            }
        }

        /// <summary>
        /// 削除可能かどうか
        /// </summary>
        /// <returns>true:可能/false:不可能</returns>
        public override bool CanDelete() {
            ProjectPort fromPort = this.FromPort as ProjectPort;
            ProjectPort toPort = this.ToPort as ProjectPort;

            // An unconnected end, or one that is not a ProjectPort, blocks deletion, and so does
            // an auto-link end. Otherwise the base decides.
            if (fromPort == null || toPort == null) {
                return false;
            }

            if (fromPort.IsAutoLink || toPort.IsAutoLink) {
                return false;
            }

            return base.CanDelete();
        }

        /// <summary>
        /// コピー可能かどうか
        /// </summary>
        /// <returns>true:可能/false:不可能</returns>
        public override bool CanCopy() {
            ProjectPort fromPort = this.FromPort as ProjectPort;
            ProjectPort toPort = this.ToPort as ProjectPort;

            // Same rule as CanDelete, applied to copying.
            if (fromPort == null || toPort == null) {
                return false;
            }

            if (fromPort.IsAutoLink || toPort.IsAutoLink) {
                return false;
            }

            return base.CanCopy();
        }

        /// <summary>
        /// 複製可能かどうか
        /// </summary>
        /// <returns>true:可能/false:不可能</returns>
        public override bool CanDuplicate() {
            ProjectPort fromPort = this.FromPort as ProjectPort;
            ProjectPort toPort = this.ToPort as ProjectPort;

            // Same rule as CanDelete, applied to duplication.
            if (fromPort == null || toPort == null) {
                return false;
            }

            if (fromPort.IsAutoLink || toPort.IsAutoLink) {
                return false;
            }

            return base.CanDuplicate();
        }

        /// <summary>
        /// リンク線の色の一括変更（トレースモードとの兼ね合いの為の特殊処理あり）
        /// </summary>
        /// <param name="vals">リンク線の色（静的プロパティと動的プロパティあわせて）</param>
        /// <param name="notify">画テーブルへの通知</param>
        /// <returns>true:変更明示済み/false:未明示</returns>
        public override bool SetLinkColor(List<Dictionary<string, object>> vals, bool notify) {
            DesignerRealLink realLink = RealLink as DesignerRealLink;
            // Without a DesignerRealLink nothing changes and false is returned.
            if (realLink == null) {
                return false;
            }

            // When Trace is nonzero the color is read from realLink.BackupPenColor instead of
            // PenColor, both before and after the change.
            Color prevColor = ((int)Trace == 0) ? PenColor : realLink.BackupPenColor;

            // Only when the base reports a change are the badge color updated and the hint raised.
            if (base.SetLinkColor(vals, notify)) {
                Color nowColor = ((int)Trace == 0) ? PenColor : realLink.BackupPenColor;

                if (m_numberBadge != null) {
                    m_numberBadge.BackColor = nowColor;
                }

                // 変更前後の色を指定してヒントを作成し、Changed()を呼び出す
                this.Changed((int)ProjectLinkSubHint.LINK_COLOR, 0,
                    prevColor, RectangleF.Empty, 0, nowColor, RectangleF.Empty);
            }

            // True is returned whenever a DesignerRealLink is present, whatever the base returned.
            return true;
        }

        /// <summary>
        /// 変更値反映処理
        /// </summary>
        public override void ChangeValue(GoChangedEventArgs e, bool undo) {
            // The LINK_COLOR hint is consumed here with no action, so undo or redo of it changes
            // nothing; every other hint goes to the base.
            switch (e.SubHint) {
                case (int)ProjectLinkSubHint.LINK_COLOR:
                    break;

                default:
                    base.ChangeValue(e, undo);
                    break;
            }
        }

        /// <summary>
        /// コンテキストメニュー取得処理
        /// </summary>
        /// <param name="view">描画ビュー</param>
        /// <returns>コンテキストメニュー</returns>
        public override ContextMenuStrip GetContextMenuStrip(GoView view) {
            // Only a DesignerDrawView gets a menu; any other view gets null.
            DesignerDrawView dview = view as DesignerDrawView;
            if (dview == null) {
                return null;
            }

            DesignerContextMenu menu = new DesignerContextMenu(view);
            menu.Tag = this;
            menu.Font = DNVAL.CONOBJECT_DEFAULT_LABEL_FONT;

            ToolStripMenuItem linkDelete = new ToolStripMenuItem("Delete", null, dview.OnClickDelete);
            // Delete follows CanDelete, Bring to Front and Send to Back are always enabled, and
            // the point items follow CanInsertPoint and CanRemoveSegment.
            linkDelete.Enabled = CanDelete();
            menu.Items.Add(linkDelete);

            // セパレータ
            menu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem linkFront = new ToolStripMenuItem("Bring to Front", null, dview.OnClickBringToFront);
            linkFront.Enabled = true;
            menu.Items.Add(linkFront);

            ToolStripMenuItem linkBack = new ToolStripMenuItem("Send to Back", null, dview.OnClickSendToBack);
            linkBack.Enabled = true;
            menu.Items.Add(linkBack);

            // セパレータ
            menu.Items.Add(new ToolStripSeparator());

            ToolStripMenuItem linkInsert = new ToolStripMenuItem("Insert Node", null, OnInsertPoint);
            linkInsert.Enabled = CanInsertPoint();
            menu.Items.Add(linkInsert);

            ToolStripMenuItem linkRemove = new ToolStripMenuItem("Remove Segment", null, new EventHandler(OnRemoveSegment));
            linkRemove.Enabled = CanRemoveSegment();
            menu.Items.Add(linkRemove);

            return menu;
        }
    }
}
