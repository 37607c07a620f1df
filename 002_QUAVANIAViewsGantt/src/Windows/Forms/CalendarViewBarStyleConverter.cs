using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views;
using QUAVANIA.Views.Internal.Expressions;

using EvaluationContext	= QUAVANIA.Views.Gantt.Data.ActivityEvaluationContext;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// This converter converts <see cref="CalendarViewBarStyle"/> objects
	/// to the appropriate object descriptors.
	/// </summary>
	internal class CalendarViewBarStyleConverter : TypeConverter
	{
		#region public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		/// <summary>
		/// Indicates whether the converter can convert to a given type
		/// </summary>
		/// <param name="context">A <see cref="ITypeDescriptorContext"/> value</param>
		/// <param name="destType">The destination <see cref="Type"/></param>
		/// <returns><see label="true"/> if it can convert to the given type, <see label="false"/> otherwise</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// InstanceDescriptor support lets the designer write code that creates the style. Its
			// properties are then set one by one.
			return (destType == typeof(InstanceDescriptor) || base.CanConvertTo (context, destType));
		}
		#endregion
		#region public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		/// <summary>
		/// Converts a <see cref="CalendarViewBarStyle"/> object to another type
		/// </summary>
		/// <param name="context">A <see cref="ITypeDescriptorContext"/> value</param>
		/// <param name="culture">A <see cref="CultureInfo"/> value</param>
		/// <param name="value">A <see cref="CalendarViewBarStyle"/> object</param>
		/// <param name="destType">The destination <see cref="Type"/></param>
		/// <returns>A new <see cref="Object"/></returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			// The descriptor points at the public parameterless constructor and is marked
			// incomplete (false), so the serializer still writes the individual property values
			// after it.
			if(destType == typeof(InstanceDescriptor))
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[0]), null, false);
			
			return (base.ConvertTo (context, culture, value, destType));
		}
		#endregion
	}
}
