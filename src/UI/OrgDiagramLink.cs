/*
 * Provides two link parts for the diagram editor. DiagramLinkText pushes edits of a link's label
 * text back into the owning DiagramLink's info and reports them. DiagramRealLink is a GoLink that,
 * while painting, sets two flags on the DiagramDoc, PaintRealLinkJudge and PaintRealLinkParent,
 * and clears them afterwards in a finally block. While those flags are set, CanView on any
 * DiagramRealLink in that document passes only links whose parent's parent matches. When
 * GraphicPathLink is set, the link draws that other link's path with its own pens instead of its
 * own stroke.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Permissions;
using Northwoods.Go;
using System.Xml.Serialization;

namespace Designer.UI
{
    /// <summary>
    /// Label text for a DiagramLink; its parent is expected to be the DiagramLink whose Info it
    /// updates.
    /// </summary>
    [Serializable]
    internal class DiagramLinkText : DiagramTextBase
    {
        /// <summary>
        /// Runs when the label text changes. Both the old and the new text must be non-null and the
        /// undo manager must not be skipped; otherwise nothing is updated. Always returns true.
        /// </summary>
        protected override bool changedText(string oldLabel, string newLabel)
        {
            bool result = true;

            if ((newLabel != null) &&
                (oldLabel != null) &&
                (SkipsUndoManager == false))
            {
                DiagramLink link = Parent as DiagramLink;

                // 親オブジェクトがDiagramLinkクラスのインスタンスかチェックする
                if ((link != null) &&
                    (link.Info != null))
                {
                    // Assigns the pending Label property rather than calling SetLabel, so the info
                    // neither reports a second change nor writes the text back to this object.
                    link.Info.Label = newLabel;

                    // 「変更された」ことをViewへ通知する
                    link.Changed((int)Forms.DiagramPropKey.LinkLabel, 0, oldLabel, RectangleF.Empty, 0, newLabel, RectangleF.Empty);

                    // 「プロパティ」ジャーナルへ登録する
                    DiagramDoc doc = link.Document as DiagramDoc;

                    if (doc != null)
                        doc.InfoValueChanged(link);
                }
            }

            return result;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// <para>
    ///   リンク描画のクラス</para>
    /// <para>
    ///   リンク描画に「フロー部品アニメーション」処理を実装するため、再定義する</para>
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    [Serializable]
    public class DiagramRealLink : GoLink
    {
        /// <summary>
        /// <para>
        ///   アニメーション用情報を持つリンク</para>
        /// </summary>
        private DiagramRealLink m_graphicPath = null;

        /// <summary>
        /// <para>
        ///   アニメーション用情報を持つリンクを設定・取得する</para>
        /// </summary>
        public DiagramRealLink GraphicPathLink
        {
            get { return this.m_graphicPath; }
            set { this.m_graphicPath = value; }
        }

        /// <summary>
        /// <para>
        ///   リンクの始点と終点からリンクの経路を計算する（再定義）</para>
        ///
        /// <para>
        ///   リンクの経路計算にあたり、経路計算の対象とするリンクを保持する</para>
        /// </summary>
        public override void CalculateRoute()
        {
            // リンク描画するドキュメントとリンクが生成されたかどうか 
            DiagramDoc doc = this.Document as DiagramDoc;
            if (doc != null)
            {
                // Exposes the parent DiagramLink as the link being routed while the stroke is
                // computed, then resets it to null; outside a DiagramDoc the stroke is computed
                // without it.
                doc.LinkingLink = this.Parent as DiagramLink;
                this.CalculateStroke();
                doc.LinkingLink = null;
            }
            else
            {
                CalculateStroke();
            }
        }

        /// <summary>
        /// <para>
        ///   オブジェクトの表示の可否を判断する（再定義）</para>
        ///
        /// <para>
        ///   実線ではなくフロー部品アニメーションを表示する（フロー同期実行の可）
        ///   場合は親オブジェクトが同じ描画するリンクのみ描く処理を実装し、それ以外
        ///   のリンクの描画はすべて表示不可にするが、実線を表示する（フロー非同期実
        ///   行の可）場合は親オブジェクトが不等リンク（フロー間リンク）も描画を許
        ///   可する</para>
        /// </summary>
        /// <returns>
        ///   表示の可否（true〜表示可 / false〜表示不可）を返す</returns>
        public override bool CanView()
        {
            // リンク描画するドキュメント
            DiagramDoc     doc   = this.Document as DiagramDoc;
            // リンクの親オブジェクト 
            GoGroup        parent= this.Parent;

            if (doc != null && parent != null)
            {
                // The judge flag is true only between PaintBefore and PrintAfter of some
                // DiagramRealLink in this document.
                if (doc.PaintRealLinkJudge == true)
                {
                    // Compares grandparents: PaintBefore stores the painting link's parent.Parent,
                    // and this link's parent.Parent must be that same object.
                    return base.CanView() && doc.PaintRealLinkParent == parent.Parent;
                }
                else
                {
                    return base.CanView();
                }
            }
            else
            {
                return base.CanView();
            }
        }

        /// <summary>
        /// <para>
        ///   リンクを描画する（再定義）</para>
        ///
        /// <para>
        ///   フロー部品アニメーション実行中は、キャンバスへの実線描画を抑止する処理
        ///   を実装する</para>
        /// </summary>
        /// <param name="g">
        ///   描画に使用するGraphics</param>
        /// <param name="view">
        ///   オブジェクトを描画するGoView</param>
        public override void Paint(Graphics g, GoView view)
        {
            // Any exception from either drawing path is swallowed, and the bool results of both
            // are ignored, so a failed paint just leaves the link undrawn or partly drawn.
            try
            {
                // アニメーション用情報を持つリンクの情報が存在するかどうか 
                if (this.m_graphicPath != null)
                {
                    // フロー部品アニメーションする場合
                    this.PrintSoundFlow(g, view);
                }
                else
                {
                    // フロー部品アニメーションしない場合
                    this.PrintNormal(g, view);
                }
            }
            catch (Exception)
            {
                // 結果を返却
                return;
            }
        }

        /// <summary>
        /// <para>
        ///   リンクの描画処理を行う（既存）</para>
        /// </summary>
        /// <param name="g">
        ///   描画に使用するGraphics</param>
        /// <param name="view">
        ///   オブジェクトを描画するGoView</param>
        ///
        /// <returns>
        ///   trueを返却（リンク描画処理のうち、ドキュメントの取得/オブジェクトの取
        ///   得/リンク描画要求/描画状態解除が失敗した場合はfalseを返却）</returns> 
        private bool PrintNormal(Graphics g, GoView view)
        {
            // The result of PaintBefore is recorded, but base.Paint runs regardless, so a link
            // without a document or parent is still drawn normally.
            bool        ret = true;     // 処理結果
            DiagramDoc  doc = null;     // 親ドキュメント

            // try〜catch句でシステムエラーを捕捉する
            try
            {
                // 親ドキュメントを取得する
                doc = this.Document as DiagramDoc;

                // 親オブジェクトを取得する
                GoGroup parent = this.Parent;

                // リンクを描画するための事前設定を行う
                ret = this.PaintBefore(doc, parent);

                // リンクを描画する
                base.Paint(g, view);
            }
            catch (Exception)
            {
                // 処理失敗
                ret = false;
            }
            finally
            {
                // リンクを描画するための事後設定を行う
                this.PrintAfter(doc);
            }

            // 結果を返却
            return ret;
        }

        /// <summary>
        /// <para>
        ///   「フロー部品アニメーション」描画処理を行う（追加）</para>
        /// </summary>
        /// <param name="g">
        ///   描画に使用するGraphics</param>
        /// <param name="view">
        ///   オブジェクトを描画するGoView</param>
        ///
        /// <returns>
        ///   trueを返却（リンク描画処理のうち、ドキュメントの取得/オブジェクトの取
        ///   得/グループの親オブジェクト設定/リンク経路取得/ペン設定取得/ハイライト
        ///   設定取得/リンク描画/描画状態解除が失敗した場合はfalseを返却）</returns>
        private bool PrintSoundFlow(Graphics g, GoView view)
        {
            // Uses the document and parent of GraphicPathLink, not of this link, for the paint
            // flags, and draws only when those flags could be set.
            bool ret = true;                // 処理結果
            DiagramDoc doc = null;          // 親ドキュメント
            GraphicsPath path = null;       // リンク経路

            // try〜catch句でシステムエラーを捕捉する
            try
            {
                // 親ドキュメントを取得する
                doc = m_graphicPath.Document as DiagramDoc;

                // 親オブジェクトを取得する
                GoGroup parent = m_graphicPath.Parent;

                // リンクを描画するための事前設定を行う
                ret = this.PaintBefore(doc, parent);
                // MakePath returns a new GraphicsPath owned here; it is disposed in the finally
                // block.
                if (ret == true)
                {
                    // リンク経路を取得する（Pointの配列が格納された配列メンバを持ったGraphicsPath）
                    path = m_graphicPath.MakePath();
                }

                // リンク描画
                if (ret == true)
                {
                    // The pens come from this link while the geometry comes from GraphicPathLink,
                    // so the other path is drawn in this link's style.
                    Pen pen = this.Pen;                 // リンク描画に使用するペン
                    Pen linkPen = this.HighlightPen;    // ペンの強調表示方法

                    // ハイライトが存在し、ハイライト可であるかどうかをチェックする
                    if (linkPen != null && this.Highlight)
                    {
                        // The highlight pen is drawn first so that the normal pen lies on top of
                        // it.
                        GoShape.DrawPath(g, view, linkPen, null, path);
                    }

                    // ペンが存在するかどうかをチェックする
                    if (pen != null)
                    {
                        GoShape.DrawPath(g, view, pen, null, path);
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                // リンクを描画するための事後設定を行う
                this.PrintAfter(doc);

                // GraphicPath オブジェクトが存在するかどうか
                if (path != null)
                {
                    // GraphicPath オブジェクトを解放する
                    path.Dispose();
                    path = null;
                }
            }

            // 結果を返却
            return ret;
        }

        /// <summary>
        /// <para>
        ///   リンクを描画するための事前設定を行う（追加）</para>
        /// </summary>
        /// <param name="doc">
        ///   親ドキュメント</param>
        /// <param name="parent">
        ///   親オブジェクト</param>
        ///
        /// <returns>
        ///   trueを返却（リンク描画処理のうち、ドキュメント設定/「リンク描画の可否
        ///   を判断する」設定/リンク描画するドキュメントの親オブジェクト設定が失敗
        ///   した場合はfalseを返却）</returns>
        private bool PaintBefore(DiagramDoc doc, GoGroup parent)
        {
            // Returns false without touching the document when either the document or the parent
            // is null; no flags are set then, and CanView behaves as usual.
            bool ret = true;

            try
            {
                // ドキュメントと親オブジェクトが存在するかどうかチェックする
                if (doc != null && parent != null)
                {
                    doc.PaintRealLinkJudge = true;
                    // Stores the grandparent that CanView later compares against.
                    doc.PaintRealLinkParent = parent.Parent;
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// <para>
        ///   リンクを描画するための事後設定を行う（追加）</para>
        /// </summary>
        /// <param name="doc">
        ///   親ドキュメント</param>
        ///
        /// <returns>
        ///   trueを返却（リンク描画処理のうち、ドキュメント設定/「リンク描画の可否
        ///   を判断する」設定/リンク描画するドキュメントの親オブジェクト設定が失敗
        ///   した場合はfalseを返却）</returns>
        private bool PrintAfter(DiagramDoc doc)
        {
            // Called from finally blocks so that the flags are cleared even after a paint failure;
            // returns false only when there is no document.
            bool ret = true;

            try
            {
                // ドキュメントが存在するかどうかチェックする
                if (doc != null)
                {
                    doc.PaintRealLinkJudge = false;
                    doc.PaintRealLinkParent = null;
                }
                else
                {
                    ret = false;
                }
            }
            catch (Exception)
            {
                ret = false;
            }

            // 結果を返却
            return ret;
        }
    }

    #region DiagramLinkInfo

    /// <summary>
    /// Declares no fields or behavior of its own, so an instance carries no data.
    /// </summary>
    [Serializable]
    public class DiagramLinkCopyInfo
    {
        public DiagramLinkCopyInfo()
        {

        }
    }

    #endregion
}
