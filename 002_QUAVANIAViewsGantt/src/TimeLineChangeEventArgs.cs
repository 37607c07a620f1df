/*
 * Event data for a timeline change. The parameterless constructor marks a conversion change, such
 * as zoom or unit duration, and the time constructor marks a change of the first visible time.
 * Changing handlers may set Cancel to veto the change or replace FirstVisibleTime with another
 * value.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
	public class TimeLineChangeEventArgs : EventArgs
	{
		public TimeLineChangeEventArgs()
		{
			_type = TimeLineEventType.ConversionChanged;
		}

		public TimeLineChangeEventArgs(DateTime time)
		{
			_time = time;
			_type = TimeLineEventType.FirstVisibleTimeChanged;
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

		public TimeLineEventType EventType
		{
			get
			{
				return _type;
			}
		}

		public DateTime FirstVisibleTime
		{
			get
			{
				return _time;
			}
			set
			{
				_time = value;
			}
		}

		private bool _cancel;
		private DateTime _time;
		private readonly TimeLineEventType _type;
	}
}
