/*
 * Lets the designer serialize a time grid as a call to its parameterless constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	internal class TimeGridConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) 
		{
			return destType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) 
		{
			if (destType == typeof(InstanceDescriptor)) 
			{
				// The value's runtime type is used, so each grid subclass is recreated as itself.
				// Passing false for isComplete makes the serializer also write out the grid's
				// property values.
				ConstructorInfo defaultConstructor = value.GetType().GetConstructor(new Type[0]);
				return new InstanceDescriptor(defaultConstructor, null, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
