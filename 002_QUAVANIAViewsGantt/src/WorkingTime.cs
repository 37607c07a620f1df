using System;

namespace QUAVANIA.Views.Gantt
{
    /// <summary>
    /// Represents a working time for a work calendar.
    /// </summary>
    public class WorkingTime : ICloneable
    {
        #region Internal Fields

        internal long _duration;

        // These should be considered readonly,
        // they can't be declared readonly because that would prevent
        // cloning WorkingTimes
        private TimeSpan _end;

        internal long _endTime;

        private TimeSpan _start;

        internal long _startTime;

        #endregion Internal Fields

        #region Public Constructors

        public WorkingTime(TimeSpan startTime, TimeSpan endTime)
        {
            // An end of zero means midnight at the end of the day, so 22:00 to 00:00 becomes 22:00
            // to 24:00, a two-hour span.
            if (endTime == TimeSpan.Zero)
                endTime = TimeSpan.FromHours(24);

            // Times that cross midnight are rejected; a span such as 22:00 to 02:00 must be split
            // into two working times.
            if (startTime >= endTime)
                throw (new ArgumentException("startTime cannot be bigger or equal to  endTime"));

            // Only the upper bound is checked; 24 hours is allowed, so an end of exactly 24:00
            // passes.
            if (startTime.TotalHours > 24)
                throw (new ArgumentException("startTime does not specify an hour"));

            if (endTime.TotalHours > 24)
                throw (new ArgumentException("endTime does not specify an hour"));

            _start = startTime;
            _end = endTime;

            // Ticks are cached so calendar arithmetic can work on longs, without converting
            // TimeSpans each time.
            _startTime = startTime.Ticks;
            _endTime = endTime.Ticks;

            // Precalculate for speed
            _duration = _endTime - _startTime;
        }

        #endregion Public Constructors

        #region Internal Properties

        /// <summary>
        /// Gets the duration of the working time.
        /// </summary>
        /// <returns>The duration.</returns>
        internal long Duration
        {
            get
            {
                return _duration;
            }
        }

        #endregion Internal Properties

        #region Public Properties

        /// <summary>
        /// Gets the end of the working time.
        /// </summary>
        /// <value>The end.</value>
        public TimeSpan EndTime
        {
            get { return _end; }
        }

        /// <summary>
        /// Gets the start of the working time.
        /// </summary>
        /// <value>The start.</value>
        public TimeSpan StartTime
        {
            get { return _start; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns a copy of the <see cref="WorkingTime" />.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // A shallow copy is enough because every field is a value type.
            return this.MemberwiseClone();
        }

        #endregion Public Methods
    }
}
