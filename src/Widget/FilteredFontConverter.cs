/*
 * Font converter for the property grid that shows a font's sub-properties without GdiCharSet and
 * GdiVerticalFont.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace Designer.Widget
{
	/// <summary>
	/// フォント用のTypeConverter
	/// </summary>
	class FilteredFontConverter : FontConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// A copy that can be changed (Mono's FontConverter gives a read-only collection).
			PropertyDescriptorCollection ret = new PropertyDescriptorCollection(null);
			foreach (PropertyDescriptor each in base.GetProperties(context, value, attributes))
			{
				ret.Add(each);
			}
			PropertyDescriptor pd;
			// Find ignores case here; a property that is absent is simply skipped, leaving the
			// rest of the copy as the base gave it.
			pd = ret.Find("GdiCharSet", true);
			if (pd != null)
			{
				ret.Remove(pd);
			}

			pd = ret.Find("GdiVerticalFont", true);
			if (pd != null)
			{
				ret.Remove(pd);
			}

			return ret;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
