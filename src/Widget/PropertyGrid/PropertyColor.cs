using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

namespace Designer.Widget.PropertyGrid
{
    /// <summary>
    /// A colour shown in the property grid for one colour property of a diagram info (e.g.
    /// DiagramNodeInfo.BackColor). It reads and writes that property, so it shows the colour the
    /// info holds now (a load sets it after this is built); the grid edits the colour
    /// (PropertyColorTypeEditor) and, as a child row, its opacity (OpacityTypeEditor). The info
    /// applies an edit through its SetDisplay...(PropertyColor) / SetDisplay...Opacity(byte)
    /// methods and writes the applied value back here.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyColorTypeConverter))]
    public class PropertyColor : IPropertyColor
    {
        private Color m_color = Color.Empty;
        [NonSerialized]
        private object m_info;
        [NonSerialized]
        private PropertyInfo m_property;
        private string m_propertyName;

        public PropertyColor(object info, string propertyName)
        {
            m_info = info;
            m_propertyName = propertyName;
            if (info != null && !string.IsNullOrEmpty(propertyName))
            {
                PropertyInfo pi = info.GetType().GetProperty(propertyName);
                if (pi != null && pi.PropertyType == typeof(Color))
                {
                    m_property = pi;
                    m_color = (Color)pi.GetValue(info, null);
                }
            }
        }

        /// <summary>
        /// The info this colour belongs to.
        /// </summary>
        [Browsable(false)]
        public object Info
        {
            get { return m_info; }
        }

        /// <summary>
        /// Name of the info's colour property this colour shows.
        /// </summary>
        [Browsable(false)]
        public string PropertyName
        {
            get { return m_propertyName; }
        }

        [Browsable(false)]
        public Color Color
        {
            get { return (m_property != null) ? (Color)m_property.GetValue(m_info, null) : m_color; }
            set
            {
                m_color = value;
                if (m_property != null)
                {
                    m_property.SetValue(m_info, value, null);
                }
            }
        }

        /// <summary>
        /// The alpha of the colour (255 opaque); setting it keeps the RGB.
        /// </summary>
        [Editor(typeof(OpacityTypeEditor), typeof(UITypeEditor))]
        public byte Opacity
        {
            get { return this.Color.A; }
            set { this.Color = Color.FromArgb(value, this.Color); }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return ColorTypeConverter.ToText(m_color);
        }
    }

    /// <summary>
    /// Shows a PropertyColor as its colour text with the opacity as an expandable child. The
    /// colour itself is changed through the editor only.
    /// </summary>
    public class PropertyColorTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IPropertyColor)
            {
                return ColorTypeConverter.ToText((value as IPropertyColor).Color);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The child rows (Opacity) wrapped as CustomTab wraps the rows: Mono's grid asks this
        /// converter, not the tab, for them, and the grid's edit handling reads a CustomDesc.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            CustomDesc parent = (context != null) ? context.PropertyDescriptor as CustomDesc : null;
            PropertyDescriptorCollection props = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor p in base.GetProperties(context, value, attributes))
            {
                props.Add((p is CustomDesc) ? p : new CustomDesc(p, (parent != null) ? parent.LocalDB : null));
            }
            return props;
        }
    }

    /// <summary>
    /// Colour as "R, G, B" text (named colours by name). Text that is not a colour keeps the
    /// current value instead of raising an error.
    /// </summary>
    public class ColorTypeConverter : ColorConverter
    {
        public static string ToText(Color color)
        {
            if (color.IsEmpty)
            {
                return string.Empty;
            }
            if (color.IsNamedColor)
            {
                return color.Name;
            }
            return string.Format("{0}, {1}, {2}", color.R, color.G, color.B);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Color)
            {
                return ToText((Color)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch (Exception)
            {
                return NoErrorConverter.CurrentValue(context, Color.Empty);
            }
        }
    }

    /// <summary>
    /// Shared part of the NoError converters: the value the grid row holds now.
    /// </summary>
    internal static class NoErrorConverter
    {
        public static object CurrentValue(ITypeDescriptorContext context, object fallback)
        {
            if (context != null && context.PropertyDescriptor != null && context.Instance != null)
            {
                try
                {
                    return context.PropertyDescriptor.GetValue(context.Instance);
                }
                catch (Exception)
                {
                }
            }
            return fallback;
        }
    }

    /// <summary>
    /// Number text; text that is not a number keeps the current value instead of raising an
    /// error.
    /// </summary>
    public class NoErrorSingleConverter : SingleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch (Exception)
            {
                return NoErrorConverter.CurrentValue(context, 0f);
            }
        }
    }

    /// <summary>
    /// Integer text; text that is not an integer keeps the current value instead of raising an
    /// error.
    /// </summary>
    public class NoErrorInt32Converter : Int32Converter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch (Exception)
            {
                return NoErrorConverter.CurrentValue(context, 0);
            }
        }
    }

    /// <summary>
    /// "Width, Height" text with expandable Width/Height; text that is not a size keeps the
    /// current value instead of raising an error.
    /// </summary>
    public class NoErrorSizeConverter : SizeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch (Exception)
            {
                return NoErrorConverter.CurrentValue(context, Size.Empty);
            }
        }
    }

    /// <summary>
    /// "X, Y" text with expandable X/Y; text that is not a point keeps the current value instead
    /// of raising an error.
    /// </summary>
    public class NoErrorPointConverter : PointConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch (Exception)
            {
                return NoErrorConverter.CurrentValue(context, Point.Empty);
            }
        }
    }

    /// <summary>
    /// A component's form (type) and identity rows: shown as text, changed only through their
    /// editor dialog, never typed in.
    /// </summary>
    public class FormConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value == null ? string.Empty : Convert.ToString(value, culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// A user defined block's form ("IN x OUT y" type text): shown as text, changed only
    /// through UserBlockTypeEditor.
    /// </summary>
    public class UserBlockTypeConverter : FormConverter
    {
    }

    /// <summary>
    /// Text an enum value shows in the property grid (EnumDisplayNameConverter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayNameAttribute : Attribute
    {
        private readonly string m_name;

        public EnumDisplayNameAttribute(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }
    }

    /// <summary>
    /// Enum values as the text of their EnumDisplayName attribute (the value's name without
    /// one), both ways.
    /// </summary>
    public class EnumDisplayNameConverter : EnumConverter
    {
        public EnumDisplayNameConverter(Type type)
            : base(type)
        {
        }

        private string DisplayName(object value)
        {
            string name = Enum.GetName(EnumType, value);
            if (name == null)
            {
                return Convert.ToString(value);
            }
            FieldInfo fi = EnumType.GetField(name);
            EnumDisplayNameAttribute attr = fi == null ? null : Attribute.GetCustomAttribute(fi, typeof(EnumDisplayNameAttribute)) as EnumDisplayNameAttribute;
            return attr != null ? attr.Name : name;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
            {
                return DisplayName(value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                foreach (object v in Enum.GetValues(EnumType))
                {
                    if (DisplayName(v) == text)
                    {
                        return v;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
