using System;
using System.ComponentModel;


namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	/// <summary>
	/// Converter for calendar reference values for camndar properties of Gantt.
	/// </summary>
	internal class BaseCalendarReferenceConverter:CalendarReferenceConverter
	{
		/// <summary>
		/// Rejects null, the instance itself, and any calendar that is not a base calendar.
		/// </summary>
		protected override bool IsValueAllowed(ITypeDescriptorContext context, object value)
		{
			// If inherited not satisfied
			if( (base.IsValueAllowed(context, value)==false) || (value==null) )
			{
				return false;
			}
			// Cast
			WorkCalendar workCalendar=value as WorkCalendar;

			// If circular reference (we permit all other kinds of refs including ResourceCalendar)
			if( (context!=null) && (context.Instance==value) )
			{
				return false;
			}
			
			// Return true if work calendar is not decorating a Resource
			return (workCalendar.IsBaseCalendar);
		}// 
	}
}
