/*
 * Document for the MTX model that adds the MTX slot component and its transformar to the
 * fixed-configuration document's lists of supported object and transformar types. Each getter adds
 * its type only if the base list does not already contain it, so repeated reads do not create
 * duplicates.
 */
using Designer.Common;
using Northwoods.Go;
using Northwoods.Go.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Designer.Diagram
{
	[Serializable]
	internal class MTXDocument	: DeviceFixedConfigDocument
	{
		#region The various object types supported (reflected) in the GoJson test app.
		public	override	List<Type>	SupportedObjectTypes
		{
			get
			{
				List<Type>	list = base.SupportedObjectTypes;
				if (list.Contains(typeof(MTXSlotComponent)) == false)
				{
					list.Add(typeof(MTXSlotComponent));
				}
				return list;
			}
		}
		#endregion

		#region TRANSFORMARS
		protected override	List<Type>	SupportedTransformarTypes
		{
			get
			{
				List<Type> list = base.SupportedTransformarTypes;
				if (list.Contains(typeof(MTXSlotComponentTransformar)) == false)
				{
					list.Add(typeof(MTXSlotComponentTransformar));
				}
				return list;
			}
		}
		#endregion

		#region
		public MTXDocument() 
		{
		}
		#endregion
	}
}
