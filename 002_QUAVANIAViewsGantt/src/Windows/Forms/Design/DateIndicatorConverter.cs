/*
 * Type converter that makes the designer write any date indicator as a call to its runtime type's
 * parameterless constructor. Property values are emitted separately, and all other conversions go
 * to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class DateIndicatorConverter -

	internal class DateIndicatorConverter: TypeConverter
	{
		#region Methods

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return ((IsInstanceDescriptor(destType)) || base.CanConvertTo(context, destType));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
		                                 Type destType)
		{
			if (IsInstanceDescriptor(destType))
			{
				// value.GetType() is used so a CurrentDateIndicator is recreated as its own type
				// rather than as a DateIndicator; isComplete false makes the serializer add the
				// property settings.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[0]), null, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}

		private bool IsInstanceDescriptor(Type destType)
		{
			return (destType == typeof(InstanceDescriptor));
		}

		#endregion
	}

	#endregion
}
