using System;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Event arguments i.e. information about the changed Month when the user clicks on the next or previous Month links.
	/// </summary>
	public class VisibleMonthChangedEventArgs : ValueChangedEventArgs
	{
		/// <summary>
		/// Reuses the value-change data and Cancel flag; Value and OldValue here carry the shown
		/// month rather than the selected date.
		/// </summary>
		internal VisibleMonthChangedEventArgs( WebCalendar calendar, DateTime value, DateTime oldValue ) :
			base(calendar, value, oldValue )
		{}
	}
}
