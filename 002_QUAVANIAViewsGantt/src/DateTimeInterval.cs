using System;

namespace QUAVANIA.Views.Gantt
{
    /// <summary>
    /// Represents a DateTime interval (start time, duration) in a Gantt chart.
    /// </summary>
    [System.Serializable]
    public struct DateTimeInterval : System.ICloneable, System.IFormattable
    {
        /// <summary>
        /// The interval is stored as start plus a non-negative duration, so End is always derived
        /// and can never precede Start.
        /// </summary>
        private DateTime _start;
        private TimeSpan _duration;

        /// <summary>
        /// A predefined DateTimeInterval that is represents an empty interval.
        /// </summary>
        public static readonly DateTimeInterval Empty = new DateTimeInterval(DateTime.MinValue, TimeSpan.Zero);

        /// <summary>
        /// Initializes a new DateTimeInterval instance
        /// with a start time and an end time.
        /// </summary>
        /// <param name="startTime">
        /// Start time of the interval.
        /// </param>
        /// <param name="endTime">
        /// End time of the interval.
        /// </param>
        /// <remarks>
        /// If endTime is smaller than startTime, the latter will be interpreted as the beginning
        /// of the interval.
        /// </remarks>
        public DateTimeInterval(DateTime startTime, DateTime endTime)
        {
            // Swapping keeps the duration non-negative; for example start 10:00 and end 08:00 give
            // an interval starting at 08:00 lasting two hours.
            if (endTime < startTime)
            {
                _start = endTime;
                _duration = startTime - endTime;
                return;
            }
            _start = startTime;
            _duration = endTime - startTime;
        }

        /// <summary>
        /// Initializes a new DateTimeInterval instance
        /// with a start time and a duration.
        /// </summary>
        /// <param name="startTime">
        /// Start time of the interval.
        /// </param>
        /// <param name="duration">
        /// Duration of the interval. Must not be negative.
        /// </param>
        public DateTimeInterval(DateTime startTime, TimeSpan duration)
        {
            // This check keeps the rule that the duration is never negative, which End, Overlaps
            // and Contains all rely on.
            if (duration.Ticks < 0)
            {
                throw new ArgumentOutOfRangeException("duration", "duration must not be negative");
            }
            _start = startTime;
            _duration = duration;
        }

        /// <summary>
        /// Creates a new DateTimeInterval that is a copy of the current DateTimeInterval.
        /// </summary>
        /// <returns>
        /// A new DateTimeInterval that represents a copy of the current DateTimeInterval.
        /// </returns>
        public object Clone()
        {
            // The struct is a value type, so this returns a boxed copy that shares no state with
            // the original.
            return new DateTimeInterval(_start, _duration);
        }

        /// <summary>
        /// Gets or sets the start time of the interval.
        /// </summary>
        /// <value>
        /// The start time of the interval.
        /// </value>
        public DateTime Start
        {
            get
            {
                return _start;
            }
            // Moving the start keeps the duration, so the end shifts by the same amount.
            set
            {
                _start = value;
            }
        }

        /// <summary>
        /// Gets the end time of the interval.
        /// </summary>
        /// <value>
        /// The end time of the interval.
        /// </value>
        public DateTime End
        {
            get
            {
                // DateTime addition throws ArgumentOutOfRangeException when the sum passes
                // DateTime.MaxValue, so a late start with a long duration makes End throw.
                return _start + _duration;
            }
        }

        /// <summary>
        /// Sets this interval using a start time and an end time.
        /// </summary>
        /// <param name="startTime">
        /// The new interval start time.
        /// </param>
        /// <param name="endTime">
        /// The new interval end time.
        /// </param>
        /// <remarks>
        /// If endTime is smaller than startTime, the latter will be interpreted as the beginning
        /// of the interval.
        /// </remarks>
        public void SetInterval(DateTime startTime, DateTime endTime)
        {
            // Reversed arguments are swapped here as in the constructor, and the duration overload
            // then validates the result.
            if (endTime < startTime)
            {
                SetInterval(endTime, startTime - endTime);
                return;
            }
            SetInterval(startTime, endTime - startTime);
        }

        /// <summary>
        /// Sets this interval using a start time and a duration.
        /// </summary>
        /// <param name="startTime">
        /// The new interval start time.
        /// </param>
        /// <param name="duration">
        /// The new interval duration. Must not be negative.
        /// </param>
        public void SetInterval(DateTime startTime, TimeSpan duration)
        {
            if (duration.Ticks < 0)
            {
                throw new ArgumentOutOfRangeException("duration", "duration must not be negative");
            }
            _start = startTime;
            _duration = duration;
        }

        /// <summary>
        /// Gets or sets the duration of the interval.
        /// </summary>
        /// <value>
        /// The duration of the interval. Must not be negative.
        /// </value>
        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                // This goes through SetInterval so that a negative value throws instead of being
                // stored.
                SetInterval(_start, value);
            }
        }

        /// <summary>
        /// Returns whether the value of the given object is equal to the current DateTimeInterval.
        /// </summary>
        /// <param name="obj">
        /// The object to test the value equality of.
        /// </param>
        /// <returns>
        /// true if the value of the given Object is equal to that of the current DateTimeInterval;
        /// otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is DateTimeInterval == false)
            {
                return false;
            }
            DateTimeInterval interval = (DateTimeInterval)obj;
            // Equality compares start and duration, which also makes the ends equal; DateTime
            // equality compares ticks only, so DateTimeKind does not take part.
            return _start == interval._start && _duration == interval._duration;
        }

        /// <summary>
        /// Serves as a hash function for a DateTimeInterval instance.
        /// </summary>
        /// <returns>
        /// A hash code for the current DateTimeInterval.
        /// </returns>
        public override int GetHashCode()
        {
            // Equal intervals always give equal sums; unequal ones may collide, which only costs
            // hash lookup speed.
            return _start.GetHashCode() + _duration.GetHashCode();
        }

        /// <summary>
        /// Combines the times defined by the current DateTimeInterval with a specified DateTimeInterval.
        /// </summary>
        /// <param name="interval">
        /// The DateTimeInterval whose times to combine with the times defined by the current DateTimeInterval.
        /// </param>
        /// <remarks>
        /// This method changes this DataTimeInterval to include the time interval defined by the specified one.
        /// </remarks>
        public void Union(DateTimeInterval interval)
        {
            // The end is read before the start may move, since End is computed from _start and
            // would shift with it.
            DateTime end = End;
            if (interval._start < _start)
            {
                _start = interval._start;
            }
            if (interval.End > end)
            {
                end = interval.End;
            }
            // The result is the smallest interval covering both; for example 08:00 to 10:00 joined
            // with 12:00 to 13:00 gives 08:00 to 13:00, including the gap between them.
            _duration = end - _start;
        }

        /// <summary>
        /// Returns a value indicating whether the current DateTimeInterval overlaps a specified DateTimeInterval.
        /// </summary>
        /// <param name="interval">
        /// The specified DateTimeInterval.
        /// </param>
        /// <returns>
        /// true if the current DateTimeInterval overlaps the specified DateTimeInterval; otherwise false.
        /// </returns>
        public bool Overlaps(DateTimeInterval interval)
        {
            // Both bounds are inclusive, so intervals that only touch at one instant count as
            // overlapping, and a zero-length interval overlaps any interval containing its
            // instant.
            return interval._start <= End && interval.End >= _start;
        }

        /// <summary>
        /// Returns a value indicating whether the current DateTimeInterval contains a specified DateTimeInterval.
        /// </summary>
        /// <param name="interval">
        /// The specified DateTimeInterval.
        /// </param>
        /// <returns>
        /// true if the current DateTimeInterval contains the specified DateTimeInterval; otherwise false.
        /// </returns>
        public bool Contains(DateTimeInterval interval)
        {
            // Checking both ends is enough because a non-negative duration puts every point in
            // between inside as well.
            return Contains(interval._start) && Contains(interval.End);
        }

        /// <summary>
        /// Returns a value indicating whether the current DateTimeInterval contains a specified DateTime.
        /// </summary>
        /// <param name="time">
        /// The specified DateTime.
        /// </param>
        /// <returns>
        /// true if the current DateTimeInterval contains the specified DateTime; otherwise false.
        /// </returns>
        public bool Contains(DateTime time)
        {
            // Both ends are inclusive, so the End instant itself is contained.
            return _start <= time && End >= time;
        }

        /// <summary>
        /// Determines whether two specified instances of DateTimeInterval are equal.
        /// </summary>
        /// <param name="interval1">
        /// The first DateTimeInterval to compare.
        /// </param>
        /// <param name="interval2">
        /// The second DateTimeInterval to compare.
        /// </param>
        /// <returns>
        /// true if interval1 and interval2 represent the same interval; otherwise, false.
        /// </returns>
        public static bool operator ==(DateTimeInterval interval1, DateTimeInterval interval2)
        {
            return interval1.Equals(interval2);
        }

        /// <summary>
        /// Determines whether two specified instances of DateTimeInterval are not equal.
        /// </summary>
        /// <param name="interval1">
        /// The first DateTimeInterval to compare.
        /// </param>
        /// <param name="interval2">
        /// The second DateTimeInterval to compare.
        /// </param>
        /// <returns>
        /// true if interval1 and interval2 do not represent the same interval; otherwise, false.
        /// </returns>
        public static bool operator !=(DateTimeInterval interval1, DateTimeInterval interval2)
        {
            return interval1.Equals(interval2) == false;
        }

        /// <summary>
        /// Indicates whether the current DateTimeInterval is an empty interval.
        /// </summary>
        /// <returns>
        /// true if the current DateTimeInterval value represents an empty interval, otherwise false.
        /// </returns>
        /// <remarks>
        /// An empty interval starts at DateTime.MinValue and has a zero duration.
        /// </remarks>
        public bool IsEmpty()
        {
            // Only the exact Empty value qualifies; a zero duration at any other start is not
            // empty.
            return (_start == DateTime.MinValue && _duration.Ticks == 0);
        }

        #region IFormattable

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return ToString(null, formatProvider);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // With no format both ends print with the provider's default DateTime format, for
            // example "start -> end".
            if (format == null || format.Length == 0)
            {
                return string.Format(formatProvider, "{0} -> {1}", _start, this.End);
            }

            // The first character selects the part to print and the rest is passed on as an
            // ordinary DateTime format string.
            char c0 = format[0];
            string s1 = format.Substring(1);

            switch (c0)
            {
                case 'D':
                case 'd':
                    // The rest of the format is ignored for the duration, which always prints in
                    // the default TimeSpan form.
                    return string.Format(formatProvider, "{0}", this.Duration);

                case 'E':
                case 'e':
                {
                    string format2 = (s1.Length == 0) ? "{0}" : "{0:" + s1 + "}";
                    return string.Format(formatProvider, format2, this.End);
                }

                case 'S':
                case 's':
                {
                    string format2 = (s1.Length == 0) ? "{0}" : "{0:" + s1 + "}";
                    return string.Format(formatProvider, format2, _start);
                }
            }

            // An unrecognised first character is dropped and the rest formats both ends; for
            // example "xHH:mm" gives "08:00 -> 10:00".
            string format1 = (s1.Length == 0) ? "{0} -> {1}" : "{0:" + s1 + "} -> {1:" + s1 + "}";
            return string.Format(formatProvider, format1, _start, this.End);
        }

        #endregion
    }
}
