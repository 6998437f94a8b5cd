/*
 * Holds the property-grid view of one diagram port. It keeps working copies of the port's label,
 * background color and text color next to the port they came from. The constructor seeds those
 * copies from the port. Each Set method reports the old and new value through Changed, which
 * forwards them to the port with a numeric hint, and then writes the new value to both the port
 * and the copy. GetSubHint maps property names to those same hints. Copy replays another info's
 * differing values through the Set methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Northwoods.Go;
using Designer.Memory;
using Designer.UI;
using Designer.Widget.PropertyGrid;

namespace Designer.Core
{
	/// <summary>
	/// Serializable and cloneable; a clone carries only the working values and wrappers, with no
	/// port attached until Port is assigned.
	/// </summary>
	[Serializable]
    public class DiagramPortInfo : IDiagramInfo, ICloneable
    {
        protected DiagramPort m_port;
        public DiagramPortInfo(DiagramPort port)
		{
            m_port = port;
            _tmpLabel = m_port.Label.Text;
            // An invalid port stores INVALID_BACK_COLOR in the working copy instead of its own
            // color, the same rule the BackColor setter applies.
            _tmpBackColor = (m_port.Valid) ? m_port.BackColor : DiagramPort.INVALID_BACK_COLOR;
            _tmpTextColor = m_port.Label.TextColor;

            // Each PropertyColor is tied to this info and to the name of the plain Color property
            // it stands for.
            m_textColor = new PropertyColor(this, Utility.GetPropName(() => TextColor));
            m_backColor = new PropertyColor(this, Utility.GetPropName(() => BackColor));
        }

        #region ICloneable Members

        [Browsable(false)]
        public object Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the source's
            // PropertyColor objects; clearing Port leaves it unattached, and Changed then does
            // nothing for it.
            var clone = this.MemberwiseClone() as DiagramPortInfo;
            clone.Port = null;
            return clone;
        }

        #endregion

        [Browsable(false)]
        public DiagramPort Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        string _tmpLabel;
        /// <summary>
        /// The setter only changes the working copy; SetLabel is what renames the port and resizes
        /// its node.
        /// </summary>
        [Editor(typeof(PortLabelTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("\tPort")]
        public string Label
        {
            get { return _tmpLabel; }
            set { _tmpLabel = value; }
        }

        public void SetLabel(string label)
        {
            // Returns early only when both the port name and the working copy already equal the
            // label; if either differs, everything below runs.
            if (m_port.Name == label && _tmpLabel == label)
                return;

            // The old value recorded is the port's Name, under hint 10100, the same hint
            // GetSubHint returns for Label.
            Changed(10100, m_port.Name, label);
            m_port.Name = label;
            _tmpLabel = label;
            // A rename can change the node's size, so the node lays out its children around its
            // icon and records the old and new size. Changed runs before Size is assigned, so the
            // old size is captured. The node then stores the icon size and refreshes its parent.
            if (m_port.Parent is IDiagramNode)
            {
                var node = m_port.Parent as IDiagramNode;
                node.LayoutChildren(node.Icon);
                node.Changed(node.IDiagramNodeInfo.GetSubHint(Utility.GetPropName<Size>(() => node.IDiagramNodeInfo.Size)), node.IDiagramNodeInfo.Size, node.Icon.Size.ToSize());
                node.IDiagramNodeInfo.Size = node.Icon.Size.ToSize();
                node.RefreshSizeParent();
            }

            return;
        }

        Color _tmpBackColor;
        [DisplayName("Port Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.TypeConverter(typeof(ColorTypeConverter))]
        [Browsable(false)]
        public Color BackColor
        {
            get { return _tmpBackColor; }
            set
            {
                // Color.Empty is ignored and the last value kept; for an invalid port any other
                // value becomes INVALID_BACK_COLOR.
                if (value == Color.Empty)
                    return;
                _tmpBackColor = (m_port.Valid) ? value : DiagramPort.INVALID_BACK_COLOR;
            }
        }

        public void SetBackColor(Color color)
        {
            // On an invalid port nothing happens: no change is recorded and neither the port nor
            // the working copy is touched.
            if (m_port.Valid)
            {
                Changed(10101, m_port.BackColor, color);
                m_port.BackColor = color;
                // Assigning through the property rather than the field reuses its Empty and
                // validity checks.
                BackColor = color;
            }
        }

        PropertyColor m_backColor;
        [DisplayName("Port Color")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayBackColor
        {
            get { return m_backColor; }
            set
            {
                m_backColor = value;
            }
        }

        public void SetDisplayBackColor(PropertyColor color)
        {
            // The wrapper's color is updated even when SetBackColor did nothing because the port
            // is invalid.
            this.SetBackColor(color.Color);
            m_backColor.Color = color.Color;
        }

        public void SetDisplayBackColorOpacity(byte opacity)
        {
            // Keeps the RGB of the working color and replaces its alpha; for example, opacity 128
            // on opaque red gives ARGB (128, 255, 0, 0).
            this.SetBackColor(Color.FromArgb(opacity, _tmpBackColor));
            m_backColor.Opacity = opacity;
        }

        Color _tmpTextColor;
        [DisplayName("Font Color (隠し)")]
        [Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.TypeConverter(typeof(ColorTypeConverter))]
        [Browsable(false)]
        public Color TextColor
        {
            get { return _tmpTextColor; }
            set
            {
                if (value == Color.Empty)
                    return;
                // Unlike BackColor, there is no validity check here.
                _tmpTextColor = value;
            }
        }

        public void SetTextColor(Color color)
        {
            Changed(10102, m_port.Label.TextColor, color);
            m_port.Label.TextColor = color;
            _tmpTextColor = color;
        }

        PropertyColor m_textColor;
        [System.ComponentModel.Category("Display")]
        [Editor(typeof(PropertyColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Font Color")]
        [System.ComponentModel.TypeConverter(typeof(PropertyColorTypeConverter))]
        public PropertyColor DisplayTextColor
        {
            get { return m_textColor; }
            set
            {
                m_textColor = value;
            }
        }

        public void SetDisplayTextColor(PropertyColor color)
        {
            this.SetTextColor(color.Color);
            m_textColor.Color = color.Color;
        }

        public void SetDisplayTextColorOpacity(byte opacity)
        {
            // Same alpha replacement as the background, applied to the working text color.
            this.SetTextColor(Color.FromArgb(opacity, _tmpTextColor));
            m_textColor.Opacity = opacity;
        }

        [Browsable(false)]
        public Point Location
        {
            // Truncates the port's float location toward zero, so (3.7, -1.2) becomes (3, -1);
            // writes are discarded.
            get { return Point.Truncate(m_port.Location); }
            set { }
        }

        [Browsable(false)]
        public Size Size
        {
            get { return m_port.Size.ToSize(); }
            set { }
        }

        public void SetSize(Size size)
        {
        }

        /// <summary>
        /// Starts a transaction on the owning DiagramDoc; returns false when the port is in no
        /// document.
        /// </summary>
        bool StartValueChange()
        {
            bool b = true;
            if (m_port.Document != null)
            {
                DiagramDoc d = m_port.Document as DiagramDoc;
                d.StartTransaction();
            }
            else
                b = false;
            return b;
        }

        /// <summary>
        /// Pairs with StartValueChange: it tells the document which port changed and closes the
        /// transaction under the name "Info Edit".
        /// </summary>
        bool EndValueChange()
        {
            bool b = true;
            if (m_port.Document != null)
            {
                DiagramDoc d = m_port.Document as DiagramDoc;
                d.InfoValueChanged(m_port);
                d.FinishTransaction("Info Edit");
            }
            else
                b = false;
            return b;
        }

        public void Changed(int subhint, object oldval, object newval)
        {
            // A port-less info, such as a clone, records nothing.
            if (m_port == null)
                return;
            m_port.Changed(subhint, oldval, newval);
        }

        public int GetSubHint(string propertyName)
        {
            // Maps property names to the hints used by the Set methods. The Channel name is
            // checked only while a port is attached, and any other name gets 10000.
            if (propertyName == Utility.GetPropName<string>(() => Label))
                return 10100;
            else if (propertyName == Utility.GetPropName<Color>(() => BackColor))
                return 10101;
            else if (propertyName == Utility.GetPropName<Color>(() => TextColor))
                return 10102;
            else if (m_port != null && propertyName == Utility.GetPropName<Channel>(() => m_port.Channel))
                return 10103;
            return 10000;

        }

        /// <summary>
        /// Compares working copies and applies only the values that differ, through the Set
        /// methods, so each change is recorded. Always returns true.
        /// </summary>
        public bool Copy(DiagramPortInfo srcInfo)
        {
            bool b = true;
            if (this.Label != srcInfo.Label)
                this.SetLabel(srcInfo.Label);
            if (this.BackColor != srcInfo.BackColor)
                this.SetBackColor(srcInfo.BackColor);
            if (this.TextColor != srcInfo.TextColor)
                this.SetTextColor(srcInfo.TextColor);
            return b;
        }
    }
}
