/*
 * A resource that can own a work calendar derived from one of the model's base calendars. Setting
 * BaseCalendar validates the chosen base calendar, then either creates a calendar named after the
 * resource or repoints the existing one. Setting Calendar replaces the calendar object and moves
 * the Changed subscription to it. Every setter raises OnResourceChanging first, which may cancel,
 * and OnResourceChanged after the field is updated. Later edits to the subscribed calendar are
 * rechecked in CalendarChanged, which invalidates the model's schedule.
 */
using System;
using System.ComponentModel;
using QUAVANIA.Views.Internal;

namespace QUAVANIA.Views.Gantt.Data
{
	/// <summary>
	/// Represents a schedulable resource.
	/// </summary>
	public class SchedulingResource : SimpleResource
	{
		protected internal SchedulingResource(ProjectSchedulingModel model)
			: base(model)
		{
		}

		/// <summary>
		/// Null until a calendar is assigned; while null, BaseCalendar reports the model's calendar
		/// instead.
		/// </summary>
		private WorkCalendar _calendar;

		/// <summary>
		/// Handles Changed from the current calendar: it throws ArgumentException if the edited
		/// calendar has become a base calendar or its base is no longer in the model's
		/// BaseCalendars, and otherwise invalidates the schedule only while IsInModel.
		/// </summary>
		private void CalendarChanged(object sender, EventArgs e)
		{
			if (_calendar != null && _calendar.IsBaseCalendar)
				throw new ArgumentException("calendar must not be a base calendar");

			if (_calendar != null && !GanttModel.BaseCalendars.Contains(_calendar.BaseCalendar))
				throw new ArgumentException("Calendar must inherit from a base calendar in the list of base calendars of the model");

			if (IsInModel)
				GanttModel.InvalidateSchedule();
		}
		
		/// <summary>
		/// Gets or sets the calendar for this resource.
		/// </summary>
		[TypeConverter(typeof(BaseCalendarsTypeConverter))]
		[GanttProperty(true, false)]
		public WorkCalendar BaseCalendar
		{
			get
			{
				// With no own calendar the model calendar is returned, so the comparison in the
				// setter is made against that value.
				if (_calendar != null)
					return _calendar.BaseCalendar;
				else
					return GanttModel.Calendar;
			}
			set
			{
				// Null, non-base calendars and base calendars missing from the model's list are
				// rejected before any change event is raised.
				if (value == null || !value.IsBaseCalendar)
					throw new ArgumentException("calendar must be a base calendar");

				if (!GanttModel.BaseCalendars.Contains(value))
					throw new ArgumentException("calendar must in the list of base calendars of the model");

				if (value != BaseCalendar)
				{
					ResourcesChangeEventArgs e =
						new ResourcesChangeEventArgs(this, "BaseCalendar", value, BaseCalendar);
					OnResourceChanging(e);
					if (!e.Cancel)
					{
						// The first assignment creates a calendar named after the resource that
						// inherits from value; later assignments only change the base of the
						// existing calendar, so the Calendar reference stays the same object.
						if (_calendar == null)
							_calendar = new WorkCalendar(Name, value);
						else
							_calendar.BaseCalendar = value;
						OnResourceChanged(e);
					}
				}
			}
		}

		[GanttProperty(false, false)]
		public WorkCalendar Calendar
		{
			get { return _calendar; }
			set
			{
				// These are the same checks CalendarChanged repeats later; null passes them and
				// clears the resource's calendar.
				if (value != null && value.IsBaseCalendar)
					throw new ArgumentException("calendar must not be a base calendar");

				if (value != null && !GanttModel.BaseCalendars.Contains(value.BaseCalendar))
					throw new ArgumentException("Calendar must inherit from a base calendar in the list of base calendars of the model");

				if (value != _calendar)
				{
					ResourcesChangeEventArgs e = new ResourcesChangeEventArgs(this, nameof(Calendar), value, _calendar);
					OnResourceChanging(e);
					if (!e.Cancel)
					{
						// Unsubscribing from the old calendar before replacing it stops that
						// calendar's later edits from invalidating this resource's schedule.
						if (_calendar != null)
							_calendar.Changed -= CalendarChanged;
						_calendar = value;
						if (_calendar != null)
							_calendar.Changed += CalendarChanged;
						OnResourceChanged(e);
					}
				}
			}
		}

		private ResourceType _type;

		[GanttProperty(false, false)]
		public new ProjectSchedulingModel GanttModel
		{
			get { return ( ProjectSchedulingModel ) base.GanttModel; }
		}

		public override string Name
		{
			get { return base.Name; }
			set
			{
				base.Name = value;
				// Keeps the calendar name equal to the resource name, as it was set when
				// BaseCalendar created the calendar.
				if (_calendar != null)
					_calendar.CalendarName = value;
			}
		}

		[GanttProperty(true, false)]
		public ResourceType Type
		{
			get { return _type; }
			set
			{
				if (value != _type)
				{
					ResourcesChangeEventArgs e = new ResourcesChangeEventArgs(this, nameof(Type), value, _type);
					OnResourceChanging(e);
					if (!e.Cancel)
					{
						_type = value;
						OnResourceChanged(e);
					}
				}
			}
		}
	}
}
