/*
 * Event data holding a proposed interval, which changing handlers may replace, and a Cancel flag;
 * TimeRange reads both back after raising TimeRangeChanging.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
	public class TimeRangeChangeEventArgs : EventArgs
	{
		public TimeRangeChangeEventArgs(DateTimeInterval interval)
		{
			_interval = interval;
		}

		public bool Cancel
		{
			get
			{
				return _cancel;
			}

			set
			{
				_cancel = value;
			}
		}

		public DateTimeInterval TimeInterval
		{
			get
			{
				return _interval;
			}

			set
			{
				_interval = value;
			}
		}

		private bool _cancel;
		private DateTimeInterval _interval;
	}
}
