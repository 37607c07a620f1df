/*
 * A calendar period of whole days, either working or non-working, that moves a time forward or
 * back by an amount of work and measures the work between two times. The base class supplies the
 * work within a single day; this class adds the stepping across days. Add and Remove consume the
 * ref duration and return where they stopped, leaving any remainder for the next period.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
	internal sealed class Period : CalendarPeriod
	{
		public Period(WorkCalendar calendar, bool working, DateTime start, DateTime end)
			: base(calendar, working)
		{
			// Both bounds are cut to midnight, and the end day counts in full, so the period
			// covers times up to _endDate.AddDays(1).
			this._startDate = start.Date;
			this._endDate = end.Date;

            if (_endDate < _startDate)
				throw new ArgumentException("start date after end date");
		}

		internal override DateTime Add(DateTime time, ref long duration)
		{
			if (time < _startDate)
				throw new InvalidOperationException();

			if (time > _endDate.AddDays(1))
				throw new InvalidOperationException();

            // A zero duration returns the time unchanged.
            if (duration != 0)
            {
				// A non-working period consumes no work: the time jumps to the day after the end
				// and the duration is left for the next period.
				if (!_isWorking)
					return _endDate.AddDays(1);

				time = AddWorkInDay(time, ref duration);

                if (duration == 0)
					return time;

                // Number of days left in the period after the current day.
                TimeSpan timeSpan = _endDate - time.Date;

				int numberOfDays = timeSpan.Days;

                if (numberOfDays <= 0)
					return time;

                long workInOneDay = WorkInOneDay;

				// Whole days are skipped in one step, capped by the days left. Example: 20 hours
				// to add, 8 per day and 5 days left give 2 days, leaving 4 hours.
				int numberOfInteger = Math.Min((int)(duration / workInOneDay), numberOfDays);

                if (numberOfInteger != 0)
				{
					time = _calendar._calendar.AddDays(time, numberOfInteger);
					duration -= workInOneDay * numberOfInteger;
					numberOfDays -= numberOfInteger;
				}

				// The remainder goes into one more day; anything still left is returned to the
				// caller.
				if (duration != 0 && numberOfDays != 0)
				{
					time = AddWorkInDay(time, ref duration);
				}
			}

			return time;
		}

		public override object Clone()
		{
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
            if (!(obj is Period))
            {
				return false;
            }

			Period period = (Period)obj;

			// Equal only if the working flag, both dates and the working times all match.
			return period._isWorking == _isWorking && period._endDate.Equals(_endDate) &&
			       period._startDate.Equals(_startDate) && period.SameWorkingTimes(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public bool Intersects(Period p)
		{
			return Intersects(p.StartDate, p.EndDate);
		}

		public bool Intersects(DateTime start, DateTime end)
		{
            // Inclusive on both sides and compared by date only, so periods that share one day
            // intersect.
            return (start.Date <= _endDate) && (end.Date >= _startDate);
		}

		internal override DateTime Remove(DateTime time, ref long duration)
		{
			if (time > _endDate.AddDays(1))
				throw new InvalidOperationException();

			if (time < _startDate)
				throw new InvalidOperationException();

            if (duration != 0)
            {
				// A non-working period moves the time to its start and leaves the duration
				// unchanged.
				if (!IsWorking)
					return _startDate;

				time = RemoveWorkInDay(time, ref duration);

                if (duration == 0)
					return time;

                // Number of days before the current day within the period.
                TimeSpan timeSpan = time.Date - _startDate;

				int numberOfDays = timeSpan.Days;

				if (numberOfDays == 0)
					return time;

                long workInOneDay = WorkInOneDay;
				int numberOfInteger = Math.Min((int)(duration / workInOneDay), numberOfDays);

                if (numberOfInteger != 0)
				{
					time = time.AddDays(-numberOfInteger);
					duration -= workInOneDay * numberOfInteger;
					numberOfDays -= numberOfInteger;
				}

				if (duration != 0 && numberOfDays != 0)
				{
					time = RemoveWorkInDay(time, ref duration);
				}
			}

			return time;
		}

		/// <summary>
		/// Non-working periods hold no work; otherwise the result is the inclusive day count times
		/// one day's work.
		/// </summary>
		internal long Work()
		{
            if (!_isWorking)
            {
				return 0;
            }

			return NumberOfDays * WorkInOneDay;
		}

		internal override long WorkBetween(DateTime start, DateTime end)
		{
			// Both times must lie within the period, with the end allowed up to midnight after the
			// end date.
			if (start > end)
				throw new ArgumentException();

			if (start < _startDate)
				throw new ArgumentException();

			if (end > _endDate.AddDays(1))
				throw new ArgumentException();

            if (start == end || !_isWorking)
            {
				return 0;
            }

			DateTime endTimeAsDate = end.Date;
			DateTime startTimeAsDate = start.Date;

            if (endTimeAsDate == startTimeAsDate)
            {
				return WorkBetweenHours(start, end);
            }

			// The result is built from three parts: the partial first day up to midnight, the full
			// days in between, and the partial last day. Example: Monday 14:00 to Thursday 10:00
			// gives two full days, Tuesday and Wednesday.
			long result = WorkBetweenHours(start, startTimeAsDate.AddDays(1));

			TimeSpan timeSpan = (endTimeAsDate - startTimeAsDate);
						
            int daysBetween = timeSpan.Days - 1;

            if (daysBetween > 0)
            {
				result += daysBetween * WorkInOneDay;
            }

			return result + WorkBetweenHours(endTimeAsDate, end);
		}

		public DateTime EndDate
		{
			get
			{
				return _endDate;
			}
			set
			{
				// Unlike the constructor, these setters store the value as given, without cutting
				// it to a date or checking the order.
				_endDate = value;
			}
		}

		private int NumberOfDays
		{
			get
			{
				// Inclusive count: a period whose start and end fall on the same day has 1 day.
				return (_endDate - _startDate).Days + 1;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				_startDate = value;
			}
		}

		private DateTime _endDate;
		private DateTime _startDate;
	}
}
