/*
 * A start and end time pair whose every change passes through TimeInterval. Each change first
 * raises TimeRangeChanging, whose handlers may cancel it or replace the interval, and then raises
 * TimeRangeChanged if the stored bounds actually changed.
 */
using System;
using System.ComponentModel;

namespace QUAVANIA.Views.Gantt
{
	public class TimeRange : ITimeRange
	{
		public event TimeRangeChangeEventHandler TimeRangeChanged;
		public event TimeRangeChangeEventHandler TimeRangeChanging;

		public TimeRange()
			: this(DefaultStartTime, DefaultEndTime)
		{
		}

		/// <summary>
		/// Fields are set directly, so construction raises no events.
		/// </summary>
		public TimeRange(DateTimeInterval interval) 
		{
			_startTime = interval.Start;
			_endTime = interval.End;
		}

		public TimeRange(DateTime startTime, DateTime endTime)
			: this(new DateTimeInterval(startTime, endTime))
		{
		}

		protected virtual void OnTimeRangeChanged(TimeRangeChangeEventArgs e)
		{
			TimeRangeChanged?.Invoke(this, e);
		}

		protected virtual void OnTimeRangeChanging(TimeRangeChangeEventArgs e)
		{
			TimeRangeChanging?.Invoke(this, e);
		}

		[Category("Time")]
		[Description("The end time of the time range.")]
		[RefreshProperties(RefreshProperties.All)]
		public DateTime EndTime
		{
			get
			{
				return _endTime;
			}

			set
			{
				// Each single bound is set by building a whole interval, so it goes through the
				// same events as TimeInterval.
				TimeInterval = new DateTimeInterval(StartTime, value);
			}
		}

		[Category("Time")]
		[Description("The start time of the time range.")]
		[RefreshProperties(RefreshProperties.All)]
		public DateTime StartTime
		{
			get
			{
				return _startTime;
			}
			set
			{
				TimeInterval = new DateTimeInterval(value, EndTime);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTimeInterval TimeInterval
		{
			get
			{
				return new DateTimeInterval(_startTime, _endTime);
			}

			set
			{
				if (_startTime != value.Start || _endTime != value.End)
				{
					// The stored bounds come from the args, so a handler can substitute a
					// different interval.
					TimeRangeChangeEventArgs timeRangeChangeEventArgs = new TimeRangeChangeEventArgs(value);
					OnTimeRangeChanging(timeRangeChangeEventArgs);
                    
                    if (timeRangeChangeEventArgs.Cancel)
					{
						return;
					}

                    // If a handler resets the interval to the current bounds, nothing is stored
                    // and no changed event is raised.
                    if (_startTime != timeRangeChangeEventArgs.TimeInterval.Start || _endTime != timeRangeChangeEventArgs.TimeInterval.End)
                    {
						_startTime = timeRangeChangeEventArgs.TimeInterval.Start;
						_endTime = timeRangeChangeEventArgs.TimeInterval.End;
						OnTimeRangeChanged(timeRangeChangeEventArgs);
					}
				}
			}
		}

		/// <summary>
		/// Default bounds used by the parameterless constructor.
		/// </summary>
		internal static DateTime DefaultEndTime = new DateTime(2100, 1, 1);
		internal static DateTime DefaultStartTime = new DateTime(1900, 1, 1);

		private DateTime _endTime;
		private DateTime _startTime;
	}
}
