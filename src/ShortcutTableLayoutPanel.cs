/*
 * Shows a scrolling two-column bordered table of operations and their descriptions, one row per
 * pair of resource strings, with the rows built once in the constructor. Whenever the client size
 * changes, the description column gets whatever width is left after taking off a vertical
 * scrollbar's width and the fixed operation column. Each label's wrapped text is then measured at
 * its new width, and each row's absolute height becomes the taller measurement plus a margin. The
 * resize logic reads the column and row styles the constructor adds, indexing them by the COLUMN
 * values, so both depend on that column order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Designer.Properties;

namespace Designer
{
    /// <summary>
    /// TableLayoutPanel with Automatically Scrollbar (when Resize, This may be caused) and SizeChanged (Resize) support.
    /// This is intended to be used as like Shortcut Table Panel only!!
    /// Resize対応のAutoScroll機能付きTableLayoutPanel。
    /// Panelのリサイズ時などに自動的にScrollbarを対応させる機能付きTableLayoutPanel。
    /// </summary>
    class ShortcutTableLayoutPanel : TableLayoutPanel
    {
        /// <summary>
        /// Pixels added to the taller measured text height of a row to give the row's height.
        /// </summary>
        int LABEL_HEIGHT_MARGIN = 22;
        /// <summary>
        /// Fixed pixel width of the operation column, which is also subtracted from the client
        /// width when sizing the description column.
        /// </summary>
        float COLUMN_OPERATION_WIDTH = 200;
        /// <summary>
        /// Each pair becomes one row in list order, with Key in the operation column and Value in
        /// the description column. The pair of two empty literals still takes a row of its own.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> DESCRIPTION_LIST = new List<KeyValuePair<string, string>>() 
        {
            new KeyValuePair<string, string>(Resources.SHORTCUT_KEYUP_OPE, Resources.SHORTCUT_KEYUP_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_KEYDOWN_OPE, Resources.SHORTCUT_KEYDOWN_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_KEYLEFT_OPE, Resources.SHORTCUT_KEYLEFT_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_KEYRIGHT_OPE, Resources.SHORTCUT_KEYRIGHT_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_PAGEUP_OPE, Resources.SHORTCUT_PAGEUP_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_PAGEDOWN_OPE, Resources.SHORTCUT_PAGEDOWN_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_HOME_OPE, Resources.SHORTCUT_HOME_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_END_OPE, Resources.SHORTCUT_END_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CTRL_HOME_OPE, Resources.SHORTCUT_CTRL_HOME_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CTRL_END_OPE, Resources.SHORTCUT_CTRL_END_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_MOUSE_WHEEL_OPE, Resources.SHORTCUT_MOUSE_WHEEL_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_SHIFT_MOUSE_WHEEL_OPE, Resources.SHORTCUT_SHIFT_MOUSE_WHEEL_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CTRL_MOUSE_WHEEL_OPE, Resources.SHORTCUT_CTRL_MOUSE_WHEEL_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ALPHANUMERIC_OPE, Resources.SHORTCUT_ALPHANUMERIC_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CTRL_CLICK_OPE, Resources.SHORTCUT_CTRL_CLICK_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_SHIFT_CLICK_OPE, Resources.SHORTCUT_SHIFT_CLICK_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_DRAG_OPE, Resources.SHORTCUT_DRAG_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CTRL_DRAG_OPE, Resources.SHORTCUT_CTRL_DRAG_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_SHIFT_MOUSE_DRAG_OPE, Resources.SHORTCUT_SHIFT_MOUSE_DRAG_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ALT_MOUSE_DRAG_OPE, Resources.SHORTCUT_ALT_MOUSE_DRAG_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_SHIFT_ALT_MOUSE_DRAG_OPE, Resources.SHORTCUT_SHIFT_ALT_MOUSE_DRAG_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_LINE_ROUTING_OPE, Resources.SHORTCUT_LINE_ROUTING_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_LINE_ROUTING_MULTI_OPE, Resources.SHORTCUT_LINE_ROUTING_MULTI_DESC),
            new KeyValuePair<string,string>("",""),
            new KeyValuePair<string, string>(Resources.SHORTCUT_STAMP_MODE_OPE, Resources.SHORTCUT_STAMP_MODE_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ESCAPE_OPE, Resources.SHORTCUT_ESCAPE_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_DUPLICATE_OBJECT_OPE, Resources.SHORTCUT_DUPLICATE_OBJECT_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ASSIGN_PRM_CPT_OPE, Resources.SHORTCUT_ASSIGN_PRM_CPT_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_OPE, Resources.SHORTCUT_ASSIGN_PRM_CPT_PRMTREE_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_LINK_MASTER_OPE, Resources.SHORTCUT_LINK_MASTER_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_NOMINAL_OPE, Resources.SHORTCUT_NOMINAL_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_CLOSE_WINDOW_OPE, Resources.SHORTCUT_CLOSE_WINDOW_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_ONLINE_OPE, Resources.SHORTCUT_ONLINE_DESC),
            new KeyValuePair<string, string>(Resources.SHORTCUT_OFFLINE_OPE, Resources.SHORTCUT_OFFLINE_DESC)
        };

        /// <summary>
        /// Fills the table from DESCRIPTION_LIST, then adds the styles that OnClientSizeChanged
        /// later adjusts.
        /// </summary>
        public ShortcutTableLayoutPanel()
        {
            // マウスホイールによるスクロールを受け付けるためにはDockStyle.Fillが必要
            // DockStyle.Fillだけでは、ホイールスクロールを受けると見切れた部分にもスクロールが有効になる問題があったので
            // AutoScrollを有効にしている
            this.Dock = DockStyle.Fill;
            this.AutoScroll = true;
            this.BackColor = Color.White;

            // Draws a single line around every cell, so each operation and description pair is
            // visibly boxed.
            this.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

            // Next free row, so the list index and the table row stay equal and the resize loop
            // can look labels up by row number.
            int rowId = 0;
            // 枠線付きテーブルに、操作方法と説明を記載する。
            foreach (var contents in DESCRIPTION_LIST)
            {
                Label lblOperation = new ShortcutLabel(contents.Key);
                Label lblDescrption = new ShortcutLabel(contents.Value);

                Controls.Add(lblOperation, (int)COLUMN.OPERATION, rowId);
                Controls.Add(lblDescrption, (int)COLUMN.DESCRIPTION, rowId);
                ++rowId;
            }

            // The order of these two adds must match COLUMN.OPERATION and COLUMN.DESCRIPTION,
            // because the styles are indexed by those values.
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, COLUMN_OPERATION_WIDTH));
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            // One absolute row style per list entry, created with no height; real heights are set
            // only when the client size changes.
            while(this.RowStyles.Count < DESCRIPTION_LIST.Count)
            {
                RowStyles.Add(new RowStyle(SizeType.Absolute));
            }
        }

        /// <summary>
        /// クライアントサイズ変更時に、列幅と行の高さを再計算する。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // 1. ColumnStyles[COL.Description]でCell横幅を確保する
            // 2. Descriptionの幅をPanelに合わせて、Rowのサイズを定義する

            // 残ったスペースは、DescriptionのColumnで採用する
            int width = 0;
            // A throwaway scrollbar is created just to read its default width and is disposed at
            // once. Example: client width 800 and scrollbar width 17 give 783 before the operation
            // column is taken off.
            using (var vscroll = new VScrollBar())
            {
                // 縦スクロールバーの幅を差し引いておく
                width = this.ClientRectangle.Width - vscroll.Width;
            }

            // Description以外のカラム幅を差し引く
            for (int i = 0; i < this.ColumnStyles.Count && i < (int)COLUMN.COL_NUM;i++)
            {
                // Only the columns other than the description column are subtracted; with two
                // columns, that is just the operation column's 200, so 783 becomes 583.
                if(i == (int)COLUMN.DESCRIPTION)
                {
                    continue;
                }
                // The cast drops any fractional part of the style width.
                width -= (int)ColumnStyles[i].Width;
            }
            // Clamps to zero when the panel is narrower than scrollbar plus operation column, e.g.
            // 150 − 17 − 200 = −67 becomes 0.
            width = Math.Max(width, 0);
            ColumnStyles[(int)COLUMN.DESCRIPTION].Width = width;

            // Descriptionの幅をPanelに合わせてOperationとDescriptionのテーブルサイズを求める
            for (int row = 0; row < DESCRIPTION_LIST.Count && row < RowStyles.Count; row++)
            {
                // Labels are found by cell position, and a row is skipped unless both cells hold a
                // ShortcutLabel.
                var operation = this.GetControlFromPosition((int)COLUMN.OPERATION, row) as ShortcutLabel;
                var description = this.GetControlFromPosition((int)COLUMN.DESCRIPTION, row) as ShortcutLabel;
                if (operation == null || description == null)
                {
                    continue;
                }
                // Widths are set before measuring, because GetStringSize wraps text at the label's
                // current width.
                operation.Width = (int)ColumnStyles[(int)COLUMN.OPERATION].Width;
                description.Width = width;

                // Example: an operation height of 15 and a description height of 45 give the row
                // 45 + 22 = 67 pixels.
                var opSize = GetStringSize(operation);
                var desSize = GetStringSize(description);

                // OperationとDescriptionのうち高い方にマージンを加えてRowの高さとする
                this.RowStyles[row].Height = opSize.Height > desSize.Height ? opSize.Height + LABEL_HEIGHT_MARGIN : desSize.Height + LABEL_HEIGHT_MARGIN;
            }

            // The base call comes after the styles are updated, so anything reacting to the size
            // change sees the new widths and heights.
            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// Returns SizeF.Empty for a null label; otherwise it measures the text in the label's
        /// font, wrapped at the label's width. The label's Padding is not part of the measured
        /// size.
        /// </summary>
        SizeF GetStringSize(Label label)
        {
            SizeF strSize = SizeF.Empty;
            if (label == null)
            {
                return strSize;
            }

            // Graphicsを取得
            using (var graphics = label.CreateGraphics())
            {
                // 文字列の大きさを計測
                strSize = graphics.MeasureString(label.Text, label.Font, label.Width);
            }
            return strSize;
        }

        /// <summary>
        /// CreateParams プロパティをオーバーライドし、
        /// WS_EX_COMPOSITED スタイルを追加する。
        /// このスタイルの指定によりダブルバッファリングを行う。
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // Starts from the base parameters and only ORs in one extended style bit, so the
                // styles already set stay in place.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        /// <summary>
        /// テーブルレイアウト用Label
        /// </summary>
        class ShortcutLabel : Label
        {
            /// <summary>
            /// AutoSize is off so the panel, not the text, decides the label's width and long text
            /// wraps. The four-sided anchor stretches the label to fill its cell.
            /// </summary>
            public ShortcutLabel(string text)
            {
                AutoSize = false;
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.Text = text;

                // 2 pixels on the left and 5 above and below the text; the right side gets none.
                Padding = new Padding(2, 5, 0, 5);
            }
        }

        /// <summary>
        /// The values serve both as cell column indexes and as ColumnStyles indexes, and COL_NUM
        /// bounds the width-subtraction loop.
        /// </summary>
        enum COLUMN
        {
            OPERATION = 0,
            DESCRIPTION = 1,
            COL_NUM = 2,
        };
    }
}
