/*
 * String converter that reports no source type as convertible into the property's value.
 */
using System;
using System.ComponentModel;

namespace Designer.Widget
{
	class ComponentTypeConverter : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
	}
}
