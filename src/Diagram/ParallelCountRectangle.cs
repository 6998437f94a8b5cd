/*
 * Shows a parallel count as a white bold label reading "x" followed by the number, placed near the
 * top-left corner of a group that cannot be selected. Callers change the number with SetCount and
 * show or hide the label with SetParallel.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using Designer.Common;

namespace Designer.Diagram
{
    [Serializable]
    public class ParallelCountRectangle : GoGroup
    {
        private static string LABEL_REPLACE_TEXT = "[count]";
        /// <summary>
        /// Template whose placeholder is replaced by the count, so a count of 3 becomes "x3".
        /// </summary>
        private static string LABEL_TMP = "x" + LABEL_REPLACE_TEXT;

        private DesignerText m_countLabel;

        public ParallelCountRectangle(int parallelCount)
        {
            // データベースに登録せずに使用するため直接生成

            m_countLabel = new DesignerText();
            if (m_countLabel != null)
            {
                m_countLabel.Selectable = false;
                m_countLabel.Editable = false;
                m_countLabel.Text = LABEL_TMP.Replace(LABEL_REPLACE_TEXT, parallelCount.ToString());
                m_countLabel.TextColor = Color.White;
                m_countLabel.Visible = true;

                // The font is defined in points and converted to pixels before it is given to the
                // label.
                Font labelFont = new Font("Noto Sans", 12f, FontStyle.Bold, GraphicsUnit.Point);
                Font dispFont;
                FontConvertion.ConvertUnitPt2Pix(labelFont, out dispFont);
                m_countLabel.Font = dispFont;
                m_countLabel.Bold = true;
                this.Add(m_countLabel);
            }

            this.Selectable = false;
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            if (m_countLabel != null)
            {
                // After each base layout, the label's top-left corner is placed 25 units right of
                // and 1 unit below the group's top-left corner.
                m_countLabel.SetSpotLocation(GoObject.TopLeft, this, GoObject.TopLeft, new SizeF(25, 1));
            }
        }

        /// <summary>
        /// Both setters return false only when there is no label. Otherwise they update the label
        /// and return true.
        /// </summary>
        public Boolean SetParallel(Boolean parallel)
        {
            Boolean result = true;
            if (m_countLabel != null) { m_countLabel.Visible = parallel; } else { result = false; }
            return result;
        }

        public Boolean SetCount(int parallelCount)
        {
            Boolean result = true;
            if(m_countLabel != null) { m_countLabel.Text = LABEL_TMP.Replace(LABEL_REPLACE_TEXT, parallelCount.ToString()); }else{ result = false; }
            return result;
        }
    }

}
