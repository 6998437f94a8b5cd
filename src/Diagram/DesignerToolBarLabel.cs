/*
 * Wraps a Label in a two-column TableLayoutPanel, where the text fills the first column and the
 * second is a fixed 10-pixel column. The constructor sizes the panel from the measured text, or
 * from an explicit width. It then trims the text with an end ellipsis so it fits that width.
 * LabelText reapplies the same trimming, using the width saved at construction.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Designer.Diagram
{
    /// <summary>
    /// DesignerToolBarのラベルクラス
    /// </summary>
    internal class DesignerToolBarLabel : TableLayoutPanel
    {
        /// <summary>
        /// ラベル
        /// </summary>
        private Label m_label;
        public Label Label
        {
            get { return m_label; }
        }

        public string LabelText
        {
            get { return m_label.Text; }
            set
            {
                m_label.Text = value;
                // Trims against m_width, so a new text longer than the constructed width is cut
                // with an ellipsis instead of widening the panel.
                SetEllipsis(m_label, m_label.Text, m_width, Ellipsis.EllipsisFormat.End);
            }
        }

        /// <summary>
        /// 横幅
        /// </summary>
        private int m_width = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DesignerToolBarLabel(string label, int width = 0)
        {
            m_label = new Label();
            m_label.Text = label;
            m_label.Font = DesignerToolBarDefine.TEXT_FONT;
            m_label.ForeColor = DesignerToolBarDefine.TEXT_OFF_COLOR;
            m_label.AutoSize = true;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            m_label.Dock = DockStyle.Fill;
            m_label.Margin = new Padding(0);

            ColumnCount = 2;
            ColumnStyles.Add(new ColumnStyle());
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10));
            Controls.Add(m_label, 0, 0);

            // Measures the text within a 500x500 bound; when width is 0 or negative the measured
            // width is used, e.g. a measured 80.6 becomes 80 through the int cast.
            var sizeStr = Common.StringSizeCalculator.StringSize(label, DesignerToolBarDefine.TEXT_FONT, new Size(500, 500));
            width = width > 0 ? width : (int)sizeStr.Width;
            int height = (int)sizeStr.Height;
            RowCount = 1;
            RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            Size = new Size(width, height);
            BackColor = DesignerToolBarDefine.BACK_LABEL_COLOR;
            // Passes the local width here because m_width is assigned only on the next line.
            SetEllipsis(m_label, label, width, Ellipsis.EllipsisFormat.End);
            m_width = width;
        }

        /// <summary>
        /// ラベル省略
        /// </summary>
        private void SetEllipsis(Control ctrl, string text, int width, Ellipsis.EllipsisFormat format)
        {
            // Measures with the label's own Graphics and Font, so the trimmed result depends on
            // the font set in the constructor.
            Graphics g = ctrl.CreateGraphics();
            Font font = ctrl.Font;
            ctrl.Text = Ellipsis.Trimming(text, g, font, width, format);
        }
    }
}
