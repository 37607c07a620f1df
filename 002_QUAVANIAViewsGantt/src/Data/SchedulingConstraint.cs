using System;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Represents a schedulable constraint.
	/// </summary>
	public class SchedulingConstraint : SimpleConstraint
	{
		private double _lag;
		private LagFormat _lagFormat;

		private static String percent = System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.PercentSymbol;
		private static String shortDays = ViewsResourceManager.GetString(ViewsResourceManager.ShortDays);
		private static String shortEllapsedDays = ViewsResourceManager.GetString(ViewsResourceManager.ShortElapsedDays);
		private static String shortEllapsedPercent = ViewsResourceManager.GetString(ViewsResourceManager.ShortElapsedPercent);

		protected internal SchedulingConstraint(ProjectSchedulingModel model, SchedulingActivity from,
				SchedulingActivity to, ConstraintType type)
			: base(model, from, to, type)
		{
		}

		/// <summary>
		/// Adds this constraint's lag to a date/time.
		/// </summary>
		/// <param name="date">The date to add the lag to.</param>
		/// <returns>A new date with he added lag.</returns>
		public DateTime AddLag(DateTime date)
		{
			TimeSpan lag = GetLag();
			if (lag != TimeSpan.Zero)
			{
				switch (LagFormat)
				{
					case LagFormat.Duration:
					case LagFormat.Percentage:
						// Working-time formats go through a work calendar, which skips non-working
						// time; a negative lag walks the calendar backwards by the same amount.
						if (lag.Ticks >= 0)
							return GetCalendarForConstraintLag().Add(date, lag);
						else
							return GetCalendarForConstraintLag().Remove(date, lag.Negate());
					case LagFormat.EllapsedDuration:
					case LagFormat.EllapsedPercentage:
						// Elapsed formats count calendar time, so non-working hours are included.
						return date + lag;
				}
			}

			return date;
		}

		private WorkCalendar GetCalendarForConstraintLag()
		{
			// The successor's own calendar is used when it has one; otherwise the model calendar
			// applies.
			SchedulingActivity toActivity = ToActivity as SchedulingActivity;
			if (toActivity != null && toActivity.Calendar != null)
				return toActivity.Calendar;

			return GanttModel.Calendar;
		}

		/// <summary>
		/// Gets the value of this constraint's lag as a <see cref="TimeSpan"/>.
		/// </summary>
		/// <returns>The value of this constraint's lag as a <see cref="TimeSpan"/>.</returns>
		public TimeSpan GetLag()
		{
			if (_lag != 0)
			{
				switch (LagFormat)
				{
					case LagFormat.Duration:
					case LagFormat.EllapsedDuration:
						// Duration lags are stored in tenths of a minute, so a stored 4800 gives
						// 480 minutes (8 hours).
						return TimeSpan.FromMinutes(_lag / 10);
					case LagFormat.Percentage:
					case LagFormat.EllapsedPercentage:
						SchedulingActivity fromActivity = (SchedulingActivity)FromActivity;
						TimeSpan duration = fromActivity.Duration;
						// While the schedule is being computed, a summary task's duration comes
						// from its early start and finish on the model calendar, not from the
						// stored Duration.
						if (fromActivity.IsSummary && GanttModel._computingSchedule)
							duration = GanttModel.Calendar.WorkBetween(fromActivity.EarlyStart, fromActivity.EarlyFinish);
						// A percentage lag is that share of the predecessor's duration: 50 on an 8
						// hour task gives 4 hours.
						return TimeSpan.FromTicks((long)(duration.Ticks * _lag / 100));
				}
			}

			return TimeSpan.Zero;
		}

		internal string LagToString()
		{
			double num = Lag;
			switch (LagFormat)
			{
				case LagFormat.Duration:
					// Tenths of a minute become working days: 4800 / 10 / 480 minutes per day
					// gives "1" days.
					num = num / 10 / GanttModel.MinutesPerDay;
					return num.ToString("0.##") + shortDays;
				case LagFormat.EllapsedDuration:
					// Elapsed days count 24-hour days, so 4800 tenths (480 minutes) prints as
					// 0.33.
					return TimeSpan.FromMinutes(num / 10).TotalDays.ToString("0.##") + shortEllapsedDays;
				case LagFormat.Percentage:
					// Percentages are truncated, not rounded: 49.9 prints as 49.
					return (( int ) num).ToString() + percent;
				case LagFormat.EllapsedPercentage:
					return (( int ) num).ToString() + shortEllapsedPercent;
				default: 
					return "0" + shortDays;
			}
			
		}
		
		/// <summary>
		/// Remove this constraint's lag from a date/time.
		/// </summary>
		/// <param name="date">The date to remove the lag from.</param>
		/// <returns>A new date with the removed lag.</returns>
		public DateTime RemoveLag(DateTime date)
		{
			TimeSpan lag = GetLag();
			if (lag != TimeSpan.Zero)
			{
				switch (LagFormat)
				{
					case LagFormat.Duration:
					case LagFormat.Percentage:
						// RemoveLag uses the same calendar as AddLag, so removing a lag undoes
						// adding it.
						if (lag.Ticks >= 0)
							return GetCalendarForConstraintLag().Remove(date, lag);
						else
							return GetCalendarForConstraintLag().Add(date, lag.Negate());
					case LagFormat.EllapsedDuration:
					case LagFormat.EllapsedPercentage:
						return date - lag;
				}
			}

			return date;
		}

		[GanttProperty(false, false)]
		public new ProjectSchedulingModel GanttModel
		{
			get { return ( ProjectSchedulingModel ) base.GanttModel; }
		}

		/// <summary>
		/// Gets or sets the lag value of this constraint.
		/// </summary>
		[GanttProperty(true, false)]
		public double Lag
		{
			get { return _lag; }
			set
			{
				// Setting the same value raises no events; a handler may cancel the change through
				// e.Cancel, and then the field stays as it was.
				if (value != _lag)
				{
					ConstraintsChangeEventArgs e = new ConstraintsChangeEventArgs(this, 
						nameof(Lag), value, _lag);
					OnConstraintChanging(e);
					if (!e.Cancel)
					{
						_lag = value;
						OnConstraintChanged(e);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the lag format of this constraint.
		/// </summary>
		[GanttProperty(true, false)]
		public LagFormat LagFormat
		{
			get { return _lagFormat; }
			set
			{
				// Same rules as Lag: no events for an unchanged value, and a cancelled change
				// leaves the format as it was.
				if (value != _lagFormat)
				{
					ConstraintsChangeEventArgs e = new ConstraintsChangeEventArgs(this, 
						nameof(LagFormat), value, _lagFormat);
					OnConstraintChanging(e);
					if (!e.Cancel)
					{
						_lagFormat = value;
						OnConstraintChanged(e);
					}
				}
			}
		}
	}
}
