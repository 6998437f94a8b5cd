/*
 * Builds small pieces for a GoDiagram view: two badge groups that draw a rounded rectangle behind
 * a centered, read-only text label, a record pairing a name and address with a replaceable value,
 * and an image whose tooltip is a settable string. Each badge creates both children in its
 * constructor and adds them to the group. Its color and text properties read and write straight
 * through to those children. Its LayoutChildren override sizes the rectangle from the label, or
 * from a fixed size, and centers both children on the group.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using Northwoods.Go;
using Northwoods.Go.Xml;
using Designer.Properties;

namespace Designer.Diagram
{
    [Serializable]
    public class NumberBadge : GoGroup
    {
        /// <summary>
        /// Both children are assigned only in the constructor; LayoutChildren checks them for null
        /// so a layout pass that runs before both exist does nothing.
        /// </summary>
        private GoRoundedRectangle m_icon = null;
        private LabelText m_label = null;

        #region [Constructor]

        public NumberBadge() : base()
        {
            if (null == m_icon)
            {
                m_icon = new GoRoundedRectangle();
                m_icon.Selectable = false;
                this.Add(m_icon);
            }
            if (null == m_label)
            {
                Font pixFont;
                // The default link font is converted to pixel units for drawing, while PointFont
                // keeps the original point-based font.
                Common.FontConvertion.ConvertUnitPt2Pix(DNVAL.LINK_LABEL_DEFAULT_FONT, out pixFont);
                m_label = new LabelText();
                m_label.PointFont = DNVAL.LINK_LABEL_DEFAULT_FONT;
                m_label.Font = pixFont;
                m_label.Text = "0";
                m_label.Selectable = false;
                m_label.Editable = false;
                m_label.Alignment = GoObject.MiddleCenter;
                this.Add(m_label);
            }

            // These setters write into the children, so they must run after both children are
            // created.
            this.NumberColor = Color.Black;
            this.BackColor = Color.White;
        }

        #endregion [Constructor]

        #region [Property]

        public int Number
        {
            get
            {
                // TryParse yields 0 on failure, so text such as "abc" reads back as 0 while "12"
                // reads as 12.
                int number = 0;
                int.TryParse(m_label.Text, out number);
                return number;
            }
            set
            {
                m_label.Text = value.ToString();
            }
        }

        public System.Drawing.Color NumberColor
        {
            get { return m_label.TextColor; }
            set { m_label.TextColor = value; }
        }

        public System.Drawing.Color BackColor
        {
            get { return m_icon.BrushColor; }
            // Fill, fore brush and pen all get one color, so the border blends into the fill; the
            // getter reports only the fill.
            set
            {
                m_icon.BrushColor = value;
                m_icon.BrushForeColor = value;
                m_icon.PenColor = value;
            }
        }

        #endregion [Property]

        #region [Public Method]

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            if (null != m_icon && null != m_label)
            {
                // Using the larger of label width and height keeps short text at least square.
                // With a label of 8×14 the icon becomes 19×19, and its corner of 9.5×9.5 draws a
                // circle. With a label of 30×14 it becomes 35×19 with fully rounded ends.
                float editWidth = m_label.Size.Width < m_label.Size.Height ?
                                    m_label.Size.Height : m_label.Size.Width;

                m_icon.Size = new SizeF(editWidth + 5.0f, m_label.Size.Height + 5.0f);

                // The icon is centered first, then the label on the same group spot, so the text
                // sits in the middle of the shape.
                m_icon.SetSpotLocation(GoObject.MiddleCenter, this, GoObject.MiddleCenter);
                m_icon.Corner = new SizeF(m_icon.Size.Width / 2.0f, m_icon.Size.Height / 2.0f);
                m_label.SetSpotLocation(GoObject.MiddleCenter, this, GoObject.MiddleCenter);
            }
        }

        #endregion [Public Method]
    }

    /// <summary>
    /// Name and address are fixed at construction; only Value can change afterward.
    /// </summary>
    internal class ParameterInfo
    {
        #region [Property]
        public string Name
        {
            get { return m_name; }
        }

        public string Address
        {
            get { return m_addr; }
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
        #endregion [Property]
                
        #region [Variable]
        private string m_name = string.Empty;
        private string m_addr = string.Empty;
        private object m_value = string.Empty;
        #endregion [Variable]

        #region [Constructor]
        public ParameterInfo(string name, string addr, object value)
        {
            m_name = name;
            m_addr = addr;
            m_value = value;
        }
        #endregion [Constructor]
    }

    internal class PortOverImage : GoImage
    {
        private string m_toolTipName = string.Empty;
        #region [Property]

        public string ToolTipName
        {
            get { return m_toolTipName; }
            set { m_toolTipName = value; }
        }

        #endregion [Property]

        #region [Constructor]
        public PortOverImage()
        {
        }
        #endregion [Constructor]

        #region [Public Method]
        /// <summary>
        /// The view argument is ignored; the stored name is returned, which is empty unless
        /// ToolTipName was set.
        /// </summary>
        public override string GetToolTip(GoView view)
        {
            return ToolTipName;
        }

        #endregion [Public Method]
    }

    [Serializable]
    public class TextBadge : GoGroup
    {
        private GoRoundedRectangle m_icon = null;
        private LabelText m_label = null;
        /// <summary>
        /// A zero size means auto-size from the label; SizeF.IsEmpty is true only when both width
        /// and height are 0.
        /// </summary>
        private SizeF m_sizeSpec = new SizeF(0.0f, 0.0f);
        #region [Constructor]

        public TextBadge() : base()
        {
            if (null == m_icon)
            {
                m_icon = new GoRoundedRectangle();
                m_icon.Selectable = false;
                this.Add(m_icon);
            }
            if (null == m_label)
            {
                Font pixFont;
                Common.FontConvertion.ConvertUnitPt2Pix(DNVAL.LINK_LABEL_DEFAULT_FONT, out pixFont);
                m_label = new LabelText();
                m_label.PointFont = new System.Drawing.Font("Noto Sans", 8);
                m_label.Font = pixFont;
                m_label.Text = "0";
                m_label.Selectable = false;
                m_label.Editable = false;
                m_label.Alignment = GoObject.MiddleCenter;
                this.Add(m_label);
            }

            this.TextColor = Color.Black;
            this.BackColor = Color.White;
        }

        #endregion [Constructor]

        #region [Property]
        public string Text
        {
            get
            {
                return m_label.Text;
            }
            set
            {
                m_label.Text = value;
            }
        }

        public System.Drawing.Color TextColor
        {
            get { return m_label.TextColor; }
            set { m_label.TextColor = value; }
        }

        public System.Drawing.Color BackColor
        {
            get { return m_icon.BrushColor; }
            set
            {
                m_icon.BrushColor = value;
                m_icon.BrushForeColor = value;
                m_icon.PenColor = value;
            }
        }

        /// <summary>
        /// Setting this does not itself trigger layout; the new size is applied on the next
        /// LayoutChildren call.
        /// </summary>
        public SizeF SizeSpec
        {
            get { return m_sizeSpec; }
            set { m_sizeSpec = value; }
        }
        #endregion [Property]

        #region [Public Method]

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            if (null != m_icon && null != m_label)
            {
                // In auto-size mode the width gets 10 units of padding rather than 5. A label of
                // 20×14 gives an icon of 30×19. No corner is set here, so the rectangle keeps its
                // own corner size.
                if(m_sizeSpec.IsEmpty)
                {
                    float editWidth = m_label.Size.Width < m_label.Size.Height ?
                        m_label.Size.Height : m_label.Size.Width;

                    m_icon.Size = new SizeF(editWidth + 10.0f, m_label.Size.Height + 5.0f);
                }
                else
                {
                    // With a size given, the icon takes it exactly, whatever the size of the
                    // label.
                    m_icon.Size = m_sizeSpec;
                }

                m_icon.SetSpotLocation(GoObject.MiddleCenter, this, GoObject.MiddleCenter);
                m_label.SetSpotLocation(GoObject.MiddleCenter, this, GoObject.MiddleCenter);
            }
        }

        #endregion [Public Method]
    }
}
