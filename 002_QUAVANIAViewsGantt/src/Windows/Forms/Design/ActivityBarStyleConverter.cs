/*
 * Lets designer code serialization describe an ActivityBarStyle as a call to its runtime type's
 * parameterless constructor, through an InstanceDescriptor. All other conversions go to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	/// <summary>
	/// A TypeConverter for ActivityBarStyle.
	/// </summary>
	internal class ActivityBarStyleConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destType)
		{
			return destType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destType);
		}



		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				// The descriptor is marked incomplete, so the serializer must still write the
				// property values after construction.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]{}), null, false);
			}
			else
			{
				return base.ConvertTo(context, culture, value, destType);
			}
		}

	}
}
