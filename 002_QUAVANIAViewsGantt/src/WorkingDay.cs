/*
 * Models one weekday of a work calendar as a calendar period. Adding, removing and measuring work
 * are all handed to the base class's within-day helpers. Two days are equal when their working
 * flag, weekday and working times match.
 */
using System;

namespace QUAVANIA.Views.Gantt
{
    /// <summary>
    /// Implements a working day of a work calendar.
    /// </summary>
    internal sealed class WorkingDay : CalendarPeriod
    {
        #region Private Fields

        private DayOfWeek _day;

        #endregion Private Fields

        #region Public Constructors

        public WorkingDay(WorkCalendar calendar, bool working, DayOfWeek day)
            : base(calendar, working)
        {
            _day = day;

            // A day created for a base calendar is flagged Standard; days of other calendars keep
            // the base constructor's value.
            if (calendar.IsBaseCalendar)
                Standard = true;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Returns the day of the WorkingDay.
        /// </summary>
        /// <value>The day of week.</value>
        public DayOfWeek DayOfWeek
        {
            get { return _day; }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Because duration is passed by ref, the helper can change the caller's remaining amount
        /// while it returns the resulting time.
        /// </summary>
        internal override DateTime Add(DateTime time, ref long duration)
        {
            return AddWorkInDay(time, ref duration);
        }

        internal override DateTime Remove(DateTime time, ref long duration)
        {
            return RemoveWorkInDay(time, ref duration);
        }

        internal override long WorkBetween(DateTime time, DateTime end)
        {
            return WorkBetweenHours(time, end);
        }

        #endregion Internal Methods

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (!(obj is WorkingDay))
                return false;

            WorkingDay other = (WorkingDay)obj;
            // The owning calendar is not compared, so matching days from two different calendars
            // count as equal.
            return (other._isWorking == _isWorking && other._day == _day && SameWorkingTimes(other));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Public Methods
    }
}
