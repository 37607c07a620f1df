/*
 * Enumerates boxed DateTime samples from an ITimeSampler, from the first sample not before its
 * StartTime up to its EndTime, by stepping with GetNextTime. It subscribes to the sampler's change
 * events on the first MoveNext and unsubscribes when the samples run out, on Reset or on Dispose.
 * Any change event marks the enumeration invalid, so the next MoveNext throws.
 */
using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt
{
	public class TimeSamplerEnumerator : IEnumerator, IDisposable
	{
		public TimeSamplerEnumerator(ITimeSampler timeSampler)
		{
			_timeSampler = timeSampler;
		}

		public void Dispose()
		{
			// Handlers are attached only between the first MoveNext and the end of enumeration, so
			// they are removed only in that state.
			if (_started && !_finished)
			{
				_timeSampler.TimeIteratorChanged -= TimeIteratorChanged;
				_timeSampler.TimeRangeChanged -= TimeRangeChanged;
			}

			_timeSampler = null;
		}

		public bool MoveNext()
		{
            if (_finished)
			{
				throw new InvalidOperationException("TimeSamplerEnumerator is over !");
			}

            if (!_started)
            {
				_started = true;
				// The end time is read once, so later changes to the sampler are caught by the
				// events rather than by re-reading it.
				_endTime = _timeSampler.EndTime;
				// Starts at the sample at or before StartTime; if that sample lies before
				// StartTime, the next one is used instead, so no sample precedes StartTime.
				_time = _timeSampler.GetPreviousTime(_timeSampler.StartTime);
                
                if (_time < _timeSampler.StartTime)
				{
					_time = _timeSampler.GetNextTime(_time);
				}

				_timeSampler.TimeIteratorChanged += TimeIteratorChanged;
				_timeSampler.TimeRangeChanged += TimeRangeChanged;
			}
			else
			{
                if (_modifiedDuringEnumeration)
				{
					throw new InvalidOperationException("TimeSampler was modified during its enumeration !");
				}

				_time = _timeSampler.GetNextTime(_time);
			}

            // MaxValue also ends the enumeration, even when EndTime is MaxValue.
            if (_time <= _endTime && _time != DateTime.MaxValue)
            {
				return true;
            }

			// Once finished, a further MoveNext throws instead of returning false again.
			_finished = true;
			_timeSampler.TimeIteratorChanged -= TimeIteratorChanged;
			_timeSampler.TimeRangeChanged -= TimeRangeChanged;
			return false;
		}

		public void Reset()
		{
            // Clears all state so that the next MoveNext starts over from StartTime; on an
            // enumerator that has not started, Reset does nothing.
            if (_started)
            {
				_started = false;

                if (!_finished)
                {
					_timeSampler.TimeIteratorChanged -= TimeIteratorChanged;
					_timeSampler.TimeRangeChanged -= TimeRangeChanged;
				}
				else
				{
					_finished = false;
				}

				_modifiedDuringEnumeration = false;
			}
		}

		private void TimeIteratorChanged(object sender, EventArgs args)
		{
			_modifiedDuringEnumeration = true;
		}

		private void TimeRangeChanged(object sender, TimeRangeChangeEventArgs args)
		{
			_modifiedDuringEnumeration = true;
		}

		public object Current
		{
			get
			{
				if (!_started)
				{
					throw new InvalidOperationException("TimeSamplerEnumerator not started !");
				}

				if (_finished)
				{
					throw new InvalidOperationException("TimeSamplerEnumerator is over !");
				}

				return _time;
			}
		}

		public ITimeSampler TimeSampler
		{
			get
			{
				return _timeSampler;
			}
		}

		private DateTime _endTime;
		private bool _finished;
		private bool _modifiedDuringEnumeration;
		private bool _started;
		private DateTime _time;
		private ITimeSampler _timeSampler;
	}
}
