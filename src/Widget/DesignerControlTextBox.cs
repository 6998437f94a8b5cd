/*
 * Text box used as the in-place editor for a DesignerText inside a GoControl. Assigning GoControl
 * copies the text's content, line settings, direction and zoom-scaled font, then sizes and places
 * the box to match the text's alignment; GoView must therefore be set first. Typing grows the box
 * through AdjustmentSize. Return (when newlines are not accepted) or losing focus commits the text
 * through DoEdit and ends editing. Escape ends editing without calling DoEdit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Northwoods.Go;
using Designer.Common;
using Designer.Diagram;

namespace Designer.Widget
{
    /// <summary>
    /// DesignerControlでのデザイン文字テキストボックス
    /// </summary>
    internal class DesignerControlTextBox : DesignerTextBox, IGoControlObject
    {
        /// <summary>
        /// Holds the size from the first AdjustmentSize run after a control is assigned; later runs
        /// never go below it. Assigning another control does not reset it.
        /// </summary>
        SizeF m_minsize = SizeF.Empty;

        // GoControlプロパティ
        private GoControl m_control;
        public GoControl GoControl
        {
            get { return m_control; }
            set
            {
                // Re-assigning the same control does nothing. A control whose edited object is not
                // a DesignerText, or whose text has no PointFont, is never stored.
                if (m_control == value) return;

                DesignerText gotext = value.EditedObject as DesignerText;
                if (gotext == null) return;

                Text = gotext.Text;
                Multiline = (gotext.Multiline || gotext.Wrapping);
                AcceptsReturn = gotext.Multiline;
                WordWrap = gotext.Wrapping;
                RightToLeft = gotext.RightToLeft ? RightToLeft.Yes : RightToLeft.No;
                Font font = gotext.PointFont;
                if (font == null) return;

                // Scales the point size by zoom and the sheet adjustment constant; for example, 10
                // pt at DocScale 2 becomes 20 pt times that constant. If the conversion to pixels
                // fails, the font stays as it was.
                float orginalSize = font.Size * GoView.DocScale * DNVAL.SHEET_SCALE_ADJUSTED_VALUE;
                Font convertedFont;
                if (FontConvertion.ConvertUnitPt2Pix(new Font(font.Name, orginalSize, font.Style, GraphicsUnit.Point, font.GdiCharSet), out convertedFont))
                    Font = convertedFont;
                // Stored only now, because AdjustmentSize and the positioning below read
                // m_control.
                m_control = value;

                AdjustmentSize();
                switch (gotext.Alignment)
                {
                    case GoObject.Middle:
                    case GoObject.MiddleTop:
                    case GoObject.MiddleBottom:
                        TextAlign = HorizontalAlignment.Center;
                        // Centred text moves the box so its centre lines up with the text's
                        // centre, keeping Y. For example, centre X 200 and Width 80 give X 160.
                        m_control.Location = new PointF(gotext.Center.X - Width / 2, m_control.Location.Y);
                        break;

                    case GoObject.TopLeft:
                    case GoObject.BottomLeft:
                    case GoObject.MiddleLeft:
                        TextAlign = HorizontalAlignment.Left;
                        break;

                    case GoObject.TopRight:
                    case GoObject.BottomRight:
                    case GoObject.MiddleRight:
                        TextAlign = HorizontalAlignment.Right;
                        // Right-aligned text puts the box's right edge on the text's right edge.
                        m_control.Location = new PointF(gotext.Right - Width, m_control.Location.Y);
                        break;
                }
            }
        }

        // GoViewプロパティ
        private GoView m_view;
        public GoView GoView
        {
            get { return m_view; }
            set { m_view = value; }
        }

        // イベントハンドラ
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While an update opened by an earlier key-down is still open, later key-downs return
            // here without reaching the base handler.
            if (ControllUpdater.IsUpdate(this)) return;

            // Return commits the edit. When the box accepts Return it falls through to the text box
            // as a newline.
            if (e.KeyCode == Keys.Return && !AcceptsReturn)
            {
                // Keys.Return and Keys.Enter share a value. With AcceptsReturn true, Enter skips
                // this branch and the last branch opens an update instead.
                AcceptText();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                GoControl control = GoControl;
                if (control != null) control.DoEndEdit(GoView);
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                // Checked before the letter range, so Ctrl+A selects without opening an update;
                // other Ctrl+letter keys do open one.
                SelectAll();
            }
            else if ((e.KeyCode >= Keys.D1 && e.KeyCode <= Keys.D9) ||
                     (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) ||
                     (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9) ||
                     (e.KeyCode >= Keys.OemSemicolon && e.KeyCode <= Keys.OemBackslash) ||
                     (e.KeyCode >= Keys.Multiply && e.KeyCode <= Keys.Divide) ||
                     (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete))
            {
                ControllUpdater.BeginUpdate(this);
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (ControllUpdater.IsUpdate(this)) ControllUpdater.EndUpdate(this);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Any open update is closed before the commit, so losing focus leaves none pending.
            if (ControllUpdater.IsUpdate(this)) ControllUpdater.EndUpdate(this);
            AcceptText();

            base.OnLostFocus(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            AdjustmentSize();

            base.OnTextChanged(e);
            if (ControllUpdater.IsUpdate(this)) ControllUpdater.EndUpdate(this);
        }

        private bool AdjustmentSize()
        {
            if (m_control == null) return false;

            DesignerText text = m_control.EditedObject as DesignerText;
            if (text == null) return false;

            SizeF size = SizeF.Empty;
            string[] lines = Lines;
            foreach(string line in lines)
            {
                // Measured with the edited object's font, not this box's converted Font. Each line
                // adds one Font.Height.
                Size measure = TextRenderer.MeasureText(line, text.Font);
                if (size.Width < measure.Width) size.Width = measure.Width;
                size.Height += text.Font.Height;
            }
            // With no lines the box is one line high and two line-heights wide. For example,
            // Font.Height 12 gives 24 by 12 before margins.
            if (size.Height == 0.0f)
            {
                size.Height += text.Font.Height;
                size.Width += text.Font.Height * 2;
            }
            size.Width += Margin.Horizontal;
            size.Height += Margin.Vertical;
            if (size.Width < text.Width) size.Width = (int)text.Width;
            if (m_minsize.IsEmpty)
            {
                m_minsize = size;
            }
            else
            {
                if (size.Width < m_minsize.Width) size.Width = m_minsize.Width;
                if (size.Height < m_minsize.Height) size.Height = m_minsize.Height;
            }
            if (!(Size.Equals(size)))
            {
                GoControl.Size = size;
                // GoControl gets the exact float size, and the text box gets that size rounded up
                // to whole pixels.
                Size = Size.Ceiling(size);
            }

            return true;
        }

        private bool AcceptText()
        {
            GoControl control = GoControl;
            if (control != null)
            {
                GoText text = control.EditedObject as GoText;
                // Commits when the edited object is not a GoText or DoEdit accepts the change. If
                // DoEdit refuses, editing stays open and false is returned.
                if (text == null || text.DoEdit(GoView, text.Text, this.Text))
                {
                    control.DoEndEdit(GoView);
                    GoView.Focus();
                    return true;
                }
            }

            return false;
        }
    }
}
