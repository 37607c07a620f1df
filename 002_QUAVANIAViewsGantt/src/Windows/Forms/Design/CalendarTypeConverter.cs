/*
 * Type converter that lets the designer write a WorkCalendar value into generated code. The shared
 * instances Standard, TwentyFourHours and NightShift become references to the static members of
 * the same name; any other value becomes a call to its type's parameterless constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{

	#region - Class CalendarTypeConverter -

	internal class CalendarTypeConverter: TypeConverter
	{
		#region Methods

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
		                                 object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				// Because value is typed as object, these are reference comparisons, so only the
				// exact shared instances map to the static members; an equal but separate calendar
				// takes the constructor path.
				if (value == WorkCalendar.Standard)
				{
					return
						new InstanceDescriptor(typeof(WorkCalendar).GetField("Standard"), null, true);
				}
				else if (value == WorkCalendar.TwentyFourHours)
				{
					return new InstanceDescriptor(typeof(WorkCalendar).GetField("TwentyFourHours"), null,
					                              true);
				}
				else if (value == WorkCalendar.NightShift)
				{
					return new InstanceDescriptor(typeof(WorkCalendar).GetField("NightShift"), null, true);
				}
				// isComplete is false, so the serializer also emits the object's property settings
				// after the constructor call.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[0]), null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion
	}

	#endregion
}
