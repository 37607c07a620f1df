using System;
using System.ComponentModel;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Windows.Forms.Design
{
	/// <summary>
	/// Offers the work calendars of the design surface as values of a calendar property.
	/// </summary>
	internal class CalendarReferenceConverter : ReferenceConverter
	{
		public CalendarReferenceConverter() : base(typeof(WorkCalendar))
		{
		}
	}
}
