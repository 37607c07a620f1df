using System;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// A class for storing the event information about the change of the value of a web calendar.
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		#region Members
		private WebCalendar	calendar;
		private DateTime	oldValue;
		private DateTime	value;
		private bool		cancel;
		#endregion

		#region Constructor
		/// <summary>
		/// Argument order is new value then old value, the reverse of the field order; callers must
		/// pass them that way.
		/// </summary>
		internal ValueChangedEventArgs( WebCalendar calendar, DateTime value, DateTime oldValue )
		{
			this.calendar	= calendar;
			this.oldValue	= oldValue;
			this.value		= value;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Returns reference to the calendar.
		/// </summary>
		public WebCalendar Calendar
		{
			get	{ return this.calendar; }
		}

		/// <summary>
		/// Returns the old selected date value of the web calendar.
		/// </summary>
		public DateTime OldValue
		{
			get	{ return this.oldValue; }
		}

		/// <summary>
		/// Returns the new selected date value of the web calendar.
		/// </summary>
		public DateTime Value
		{
			get	{ return this.value; }
			// Settable so a handler can substitute a different new date; OldValue stays read-only.
			set	{ this.value = value; }
		}

		/// <summary>
		/// Returns or sets a property that indicates if the operation should be canceled.
		/// </summary>
		public bool Cancel
		{
			get { return this.cancel; }
			// Defaults to false, so the change goes ahead unless a handler sets this.
			set	{ this.cancel = value; }
		}
		#endregion
	}
}
