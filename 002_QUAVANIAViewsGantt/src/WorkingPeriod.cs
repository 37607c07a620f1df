using System;

namespace QUAVANIA.Views.Gantt
{
    /// <summary>
    /// Represents a period of time in the calendar with the same status <see cref="WorkingDay.IsWorking"/> and same working hours <see cref="WorkingDay.GetWorkingTimes"/>.
    /// </summary>
    /// <remarks>
    /// <para>This class is used by <see cref="WorkCalendar.GetWorkingPeriods"/></para>
    /// </remarks>
    public class WorkingPeriod
    {
        private DateTime _endDate;

        private DateTime _startDate;

        // WorkingTime items are immutable.
        private WorkingTime[] _times;

        private bool _working;

        /// <summary>
        /// Times are deep-copied so a caller that keeps the array cannot change this period's
        /// hours; a null array is kept as null.
        /// </summary>
        internal WorkingPeriod(DateTime start, DateTime end, bool working, WorkingTime[] times)
        {
            if (times != null)
            {
                _times = (WorkingTime[])times.Clone();
                for (int i = 0; i < _times.Length; i++)
                    _times[i] = (WorkingTime)_times[i].Clone();
            }

            _startDate = start;
            _endDate = end;
            _working = working;
        }

        /// <summary>
        /// Gets the working hours that are in effect for this period.
        /// </summary>
        /// <returns></returns>
        public WorkingTime[] GetWorkingTimes()
        {
            // A null time list is returned as an empty array, so callers never get null.
            if (_times == null)
                return new WorkingTime[0];

            // Returns fresh copies of the array and of each item, so changes a caller makes never
            // reach the stored times.
            WorkingTime[] times = (WorkingTime[])_times.Clone();
            for (int i = 0; i < _times.Length; i++)
                times[i] = (WorkingTime)times[i].Clone();

            return times;
        }

        /// <summary>
        /// Gets the end date for the working period.
        /// </summary>
        /// <value>The end date.</value>
        public DateTime EndDate
        {
            get { return _endDate; }
        }

        /// <summary>
        /// Gets whether the working period is working or non working.
        /// </summary>
        /// <value>Whether the working period is working.</value>
        public bool IsWorking
        {
            get { return _working; }
        }

        /// <summary>
        ///Gets the start date for the working period.
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate
        {
            get { return _startDate; }
        }
    }
}
