// Stand-in for the WebSchedule data objects (Infragistics.WebUI.WebSchedule, vendor library not available):
// the activities, appointments, recurrences, variances and resources a schedule data provider fills
// from the database, keyed by their data key. Only the values the data bindings map are kept.
using System;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
	public abstract class WebDataObject
	{
		public string Key { get; set; }

		// The value of the row's key column.
		public object DataKey { get; set; }
	}

	public class Activity : WebDataObject
	{
		private readonly WebScheduleInfo info;

		public Activity(WebScheduleInfo info)
		{
			this.info = info;
		}

		public WebScheduleInfo WebScheduleInfo { get { return info; } }

		public DateTime StartDateTimeUtc { get; set; }
		// Length in minutes.
		public int Duration { get; set; }
		public bool AllDayEvent { get; set; }
		public bool EnableReminder { get; set; }
		public int ReminderInterval { get; set; }
		public int ShowTimeAs { get; set; }
		public int Importance { get; set; }
		public int Status { get; set; }
		public int ResourceKey { get; set; }
		public string RecurrencePattern { get; set; }
		public int RecurrenceKey { get; set; }
		public Guid VarianceKey { get; set; }
	}

	public class Appointment : Activity
	{
		public Appointment(WebScheduleInfo info) : base(info)
		{
		}

		public string Subject { get; set; }
		public string Description { get; set; }
		public string Location { get; set; }

		// A variance of this (recurring) appointment, starting as a copy of it.
		public AppointmentVariance CreateVariance(object recurrence, object originalStartDateTimeUtc)
		{
			AppointmentVariance variance = new AppointmentVariance(this);
			variance.StartDateTimeUtc = StartDateTimeUtc;
			variance.OriginalStartDateTimeUtc = originalStartDateTimeUtc is DateTime ? (DateTime)originalStartDateTimeUtc : StartDateTimeUtc;
			variance.Duration = Duration;
			variance.AllDayEvent = AllDayEvent;
			variance.Subject = Subject;
			variance.Description = Description;
			variance.Location = Location;
			variance.ResourceKey = ResourceKey;
			variance.RecurrenceKey = RecurrenceKey;
			return variance;
		}
	}

	public class AppointmentVariance : Appointment
	{
		private readonly Appointment rootAppointment;

		internal AppointmentVariance(Appointment rootAppointment) : base(rootAppointment.WebScheduleInfo)
		{
			this.rootAppointment = rootAppointment;
		}

		public Appointment RootAppointment { get { return rootAppointment; } }

		public DateTime OriginalStartDateTimeUtc { get; set; }
	}

	public class Recurrence : WebDataObject
	{
		private readonly Appointment rootAppointment;

		public Recurrence(Appointment rootAppointment)
		{
			this.rootAppointment = rootAppointment;
		}

		public Appointment RootAppointment { get { return rootAppointment; } }

		public int DayOfMonth { get; set; }
		public int DayOfWeekMaskUtc { get; set; }
		public int EditType { get; set; }
		public DateTime EndDateUtc { get; set; }
		public DateTime LastReminderDateTimeUtc { get; set; }
		public int MonthOfYear { get; set; }
		public char Period { get; set; }
		public int PeriodMultiple { get; set; }
		public int RecurrenceDayOfMonth { get; set; }
		public int UtcOffset { get; set; }
	}

	public class Resource : WebDataObject
	{
		public string Name { get; set; }
		public string EmailAddress { get; set; }
		public string Description { get; set; }
		public bool EnableEmailReminders { get; set; }

		// The style of the resource's button in the views.
		public Infragistics.WebUI.Shared.Style Style { get; } = new Infragistics.WebUI.Shared.Style();
	}
}
