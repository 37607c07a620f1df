using System;
using System.Globalization;
using System.Linq;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents predefined filtering rule for DateTime values.
    /// </summary>
    public class RuleDateNode : FilteringNode
    {
        private bool _loadedValue;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="RuleDateNode"/> class.
        /// </summary>
        public RuleDateNode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RuleDateNode"/> class.
        /// </summary>
        /// <param name="rule">The rule for filtering DateTime values.</param>
        /// <param name="value">The value that is used to filter the data.</param>
        public RuleDateNode(DateTimeFilterRules rule, DateTime value)
        {
            this.Rule = rule;
            this.Value = value;
        }

        /// <summary>
        /// 	Gets or sets the rule for filtering DateTime values.
        /// </summary>
        [System.ComponentModel.DefaultValue(DateTimeFilterRules.All)]
        [LocalizedDescription("LD_P_ConditionRule")]
        public DateTimeFilterRules Rule
        {
            get { return (DateTimeFilterRules)base.GetValue(0, DateTimeFilterRules.All); }
            set { base.SetValue(0, value); }
        }

        /// <summary>
        /// 	Gets or sets the value that is used to filter the data.
        /// </summary>
        /// <value>
        /// The value that is used to filter the data.
        /// </value>
        [LocalizedDescription("LD_P_ConditionValue")]
        public DateTime Value
        {
            get
            {
                DateTime val;
                // The stored value is read back through its string form, so a value that was saved
                // as text can still be read as a DateTime. If parsing fails, the result is
                // DateTime.MinValue.
                string tryParseVal = base.GetValue(1, DateTime.MinValue).ToString();
                DateTime.TryParse(tryParseVal, out val);
                return val;
            }
            set
            {
                base.SetValue(1, value);
            }
        }

        /// <summary>
        /// 	Gets the filter rule string.
        /// </summary>
        /// <param name="columnKey">The column key.</param>
        /// <returns>
        /// The SQL statement representing the filtering condition
        /// </returns>
        public override string GetFilterRuleString(string columnKey)
        {
            /* one time value */
            if (this.Rule != DateTimeFilterRules.All
                && this.Rule != DateTimeFilterRules.After
                && this.Rule != DateTimeFilterRules.Before
                && this.Rule != DateTimeFilterRules.Equals)
            {
                // Only All, After, Before and Equals use the stored date. Every relative rule
                // clears it to MinValue here, so a date left over from an earlier rule cannot
                // reach the client or the view state.
                this.Value = DateTime.MinValue;
            }

            columnKey = SQLEncodeColumnName(columnKey);
            switch (this.Rule)
            {
                /* one time values */
                case DateTimeFilterRules.All:
                    return "";
                case DateTimeFilterRules.After:
                    // MinValue means no date was entered, so the rule adds no condition instead of
                    // comparing against year 1.
                    if (this.Value == DateTime.MinValue)
                        return "";
                    return columnKey + ">" + SQLEncodeDate(this.Value);
                case DateTimeFilterRules.Before:
                    if (this.Value == DateTime.MinValue)
                        return "";
                    return columnKey + "<" + SQLEncodeDate(this.Value);
                case DateTimeFilterRules.Equals:
                    if (this.Value == DateTime.MinValue)
                        return "";
                    return columnKey + "=" + SQLEncodeDate(this.Value);

                /* ranged values */
                case DateTimeFilterRules.Today:
                    // The day is bounded inclusively from midnight to 23:59:59.059. The last step
                    // adds 59 milliseconds, not 999, so rows stamped in the final second after
                    // .059 fall outside the range.
                    return columnKey + ">=" + SQLEncodeDate(DateTime.Today)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59));
                case DateTimeFilterRules.Tomorrow:
                    return columnKey + ">=" + SQLEncodeDate(DateTime.Today.AddDays(1))
                           + " AND " + columnKey + "<=" + SQLEncodeDate(DateTime.Today.AddDays(1).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59));
                case DateTimeFilterRules.Yesterday:
                    return columnKey + ">=" + SQLEncodeDate(DateTime.Today.AddDays(-1))
                           + " AND " + columnKey + "<=" + SQLEncodeDate(DateTime.Today.AddDays(-1).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59));
                case DateTimeFilterRules.ThisWeek:
                    DateTime fromDateWeekCurrent, toDateWeekCurrent;
                    this.GetWeekSpan(PeriodOffset.This, out fromDateWeekCurrent, out toDateWeekCurrent);
                    return columnKey + ">=" + SQLEncodeDate(fromDateWeekCurrent)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateWeekCurrent);
                case DateTimeFilterRules.LastWeek:
                    DateTime fromDateWeekLast, toDateWeekLast;
                    this.GetWeekSpan(PeriodOffset.Last, out fromDateWeekLast, out toDateWeekLast);
                    return columnKey + ">=" + SQLEncodeDate(fromDateWeekLast)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateWeekLast);
                case DateTimeFilterRules.NextWeek:
                    DateTime fromDateWeekNext, toDateWeekNext;
                    this.GetWeekSpan(PeriodOffset.Next, out fromDateWeekNext, out toDateWeekNext);
                    return columnKey + ">=" + SQLEncodeDate(fromDateWeekNext)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateWeekNext);
                case DateTimeFilterRules.ThisMonth:
                    DateTime fromDateMonthCurrent, toDateMonthCurrent;
                    this.GetMonthSpan(PeriodOffset.This, out fromDateMonthCurrent, out toDateMonthCurrent);
                    return columnKey + ">=" + SQLEncodeDate(fromDateMonthCurrent)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateMonthCurrent);
                case DateTimeFilterRules.NextMonth:
                    DateTime fromDateMonthNext, toDateMonthNext;
                    this.GetMonthSpan(PeriodOffset.Next, out fromDateMonthNext, out toDateMonthNext);
                    return columnKey + ">=" + SQLEncodeDate(fromDateMonthNext)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateMonthNext);
                case DateTimeFilterRules.LastMonth:
                    DateTime fromDateMonthLast, toDateMonthLast;
                    this.GetMonthSpan(PeriodOffset.Last, out fromDateMonthLast, out toDateMonthLast);
                    return columnKey + ">=" + SQLEncodeDate(fromDateMonthLast)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateMonthLast);
                case DateTimeFilterRules.ThisQuarter:
                    DateTime fromDateQuarterCurrent, toDateQuarterCurrent;
                    this.GetQuarterSpan(PeriodOffset.This, out fromDateQuarterCurrent, out toDateQuarterCurrent);
                    return columnKey + ">=" + SQLEncodeDate(fromDateQuarterCurrent)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateQuarterCurrent);
                case DateTimeFilterRules.NextQuarter:
                    DateTime fromDateQuarterNext, toDateQuarterNext;
                    this.GetQuarterSpan(PeriodOffset.Next, out fromDateQuarterNext, out toDateQuarterNext);
                    return columnKey + ">=" + SQLEncodeDate(fromDateQuarterNext)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateQuarterNext);
                case DateTimeFilterRules.LastQuarter:
                    DateTime fromDateQuarterLast, toDateQuarterLast;
                    this.GetQuarterSpan(PeriodOffset.Last, out fromDateQuarterLast, out toDateQuarterLast);
                    return columnKey + ">=" + SQLEncodeDate(fromDateQuarterLast)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateQuarterLast);
                case DateTimeFilterRules.ThisYear:
                    DateTime fromDateYearCurrent, toDateYearCurrent;
                    this.GetYearSpan(PeriodOffset.This, out fromDateYearCurrent, out toDateYearCurrent);
                    return columnKey + ">=" + SQLEncodeDate(fromDateYearCurrent)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateYearCurrent);
                case DateTimeFilterRules.NextYear:
                    DateTime fromDateYearNext, toDateYearNext;
                    this.GetYearSpan(PeriodOffset.Next, out fromDateYearNext, out toDateYearNext);
                    return columnKey + ">=" + SQLEncodeDate(fromDateYearNext)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateYearNext);
                case DateTimeFilterRules.LastYear:
                    DateTime fromDateYearLast, toDateYearLast;
                    this.GetYearSpan(PeriodOffset.Last, out fromDateYearLast, out toDateYearLast);
                    return columnKey + ">=" + SQLEncodeDate(fromDateYearLast)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(toDateYearLast);
                case DateTimeFilterRules.YearToDate:
                    // Year to date runs from January 1 of the current year through the end of
                    // today. For example, on 14 May 2024 it covers 1 Jan 2024 00:00 to 14 May 2024
                    // 23:59:59.059.
                    DateTime fromDateYear = DateTime.Today;
                    fromDateYear = new DateTime(fromDateYear.Year, 1, 1);
                    return columnKey + ">=" + SQLEncodeDate(fromDateYear)
                           + " AND " + columnKey + "<=" + SQLEncodeDate(DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59));
            }

            return "";
        }

        private string SQLEncodeDate(DateTime date)
        {
            // Dates are written in the current culture's format inside single quotes, so the
            // consumer of this clause must parse dates in that same culture.
            return "'" + date.ToString(System.Globalization.CultureInfo.CurrentCulture) + "'";
        }

        /// <summary>
        /// The numeric values only select a branch in the span helpers below; nothing depends on
        /// their order.
        /// </summary>
        private enum PeriodOffset
        {
            This = 0,
            Next = 1,
            Last = 2
        }

        private void GetYearSpan(PeriodOffset offset, out DateTime fromDate, out DateTime toDate)
        {
            int year = DateTime.Today.Year;

            switch (offset)
            {
                case PeriodOffset.Next:
                    year++;
                    break;
                case PeriodOffset.Last:
                    year--;
                    break;
            }

            fromDate = new DateTime(year, 1, 1);
            // The year ends on 31 December, at the same 23:59:59.059 end-of-day time used
            // everywhere in this class.
            toDate = new DateTime(year, 12, DateTime.DaysInMonth(year, 12)).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59);
        }

        private void GetQuarterSpan(PeriodOffset offset, out DateTime fromDate, out DateTime toDate)
        {
            // Months 1-3 map to quarter 1 and 10-12 map to quarter 4. For example, ceiling(5 / 3)
            // = 2.
            double curQuarter = Math.Ceiling((double)DateTime.Today.Month / 3);
            int year = DateTime.Today.Year;
            switch (offset)
            {
                case PeriodOffset.Next:
                    // Moving forward from quarter 4 wraps to quarter 1 of the following year.
                    if (curQuarter == 4)
                    {
                        curQuarter = 1;
                        year++;
                    }
                    else
                        curQuarter++;
                    break;
                case PeriodOffset.Last:
                    if (curQuarter == 1)
                    {
                        curQuarter = 4;
                        year--;
                    }
                    else
                        curQuarter--;
                    break;
            }
            // The quarter's last month is quarter × 3 and its first month is two earlier. For
            // example, quarter 2 gives months 4 to 6.
            int toMonth = (int)curQuarter * 3;
            int fromMonth = toMonth - 2;
            fromDate = new DateTime(year, fromMonth, 1);
            toDate = new DateTime(year, toMonth, DateTime.DaysInMonth(year, toMonth)).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59);
        }
        
        private void GetMonthSpan(PeriodOffset offset, out DateTime fromDate, out DateTime toDate)
        {
            int curMonth = DateTime.Today.Month;
            int year = DateTime.Today.Year;

            switch (offset)
            {
                case PeriodOffset.Next:
                    // December wraps to January of the next year, and January wraps back to
                    // December of the previous year.
                    if (curMonth == 12)
                    {
                        curMonth = 1;
                        year++;
                    }
                    else
                        curMonth++;
                    break;
                case PeriodOffset.Last:
                    if (curMonth == 1)
                    {
                        curMonth = 12;
                        year--;
                    }
                    else
                        curMonth--;
                    break;
            }

            int daysInMonth = DateTime.DaysInMonth(year, curMonth);
            fromDate = new DateTime(year, curMonth, 1);
            toDate = new DateTime(year, curMonth, daysInMonth).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59);
        }
        
        private void GetWeekSpan(PeriodOffset offset, out DateTime fromDate, out DateTime toDate)
        {
            // DayOfWeek counts from Sunday = 0, so subtracting it always lands the week start on
            // Sunday, whatever the culture. For example, on a Wednesday (3) the week starts 3 days
            // back.
            int dayOfWeek = -(int)(DateTime.Today).DayOfWeek;
            int addDays;
            switch (offset)
            {
                case PeriodOffset.Next:
                    addDays = 7;
                    break;
                case PeriodOffset.Last:
                    addDays = -7;
                    break;
                default:
                    addDays = 0;
                    break;
            }
            fromDate = DateTime.Today.AddDays(dayOfWeek + addDays);
            // The week spans seven days, Sunday through Saturday, ending at 23:59:59.059.
            toDate = fromDate.AddDays(6).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(59);
        }

        /// <summary>
        /// 	Gets the property count.
        /// </summary>
        protected override int PropCount
        {
            // There are three positional slots: 0 is Rule, 1 is Value and 2 is ClientUTCOffset.
            get { return 3; }
        }

        /// <summary>
        /// 	Used by subclasses to implement post data processing or any others things dependant on a fully loaded object graph.
        /// </summary>
        /// <param name="values">The property values (in their "loaded" format). The contents of this array should NOT be changed.</param>
        protected override void LoadPositionalProperties(object[] values)
        {
            base.LoadPositionalProperties(values);
            // After positional loading, the date is converted to server local time.
            this.Value = this.Value.ToLocalTime();
        }

        /// <summary>
        /// 	Lets the subclass respond to the change in the properties.
        /// 	Base implementation just sets the property value.
        /// </summary>
        /// <param name="index">The index of the property.</param>
        /// <param name="value">The value.</param>
        protected override void LoadPositionalProperty(int index, object value)
        {
            base.LoadPositionalProperty(index, value);
            // We need to know whether a value was loaded for the Value property so
            // we can go ahead and recalc whether DST should be applied when we load
            // the transaction list. We could do this every time I guess but that would 
            // make the data prior to the control loading (e.g. initial post) be 
            // off by an hour
            //
            if (1 == index)
                _loadedValue = true;
        }

        /// <summary>
        /// Loads the transaction list.
        /// </summary>
        /// <param name="deferLoadPostDataProcessing">Whether the call is deferred until the GridView has completed loading but before Initialize is called</param>
        protected override void LoadTransactionList(bool deferLoadPostDataProcessing)
        {
            base.LoadTransactionList(deferLoadPostDataProcessing);
            
            // if we've already loaded the value then adjust for the delta offset
            // so we're now working from a local time zone but with the dst flag 
            // accurately applied as of the transaction time
            if (_loadedValue && this.Value != DateTime.MinValue)
            {
                // This runs only when Value arrived in this request and is not empty.
                // ClientUTCOffset is added in milliseconds, and the date then moves back by the
                // DST delta when the resulting date falls outside the server's daylight period for
                // that year.
                this.Value = this.Value.AddMilliseconds(this.ClientUTCOffset);

                //apply the dst for the given transaction date
                DaylightTime dtChanges = TimeZone.CurrentTimeZone.GetDaylightChanges(this.Value.Year);

                if (dtChanges != null)
                {
                    DateTime startDaylight = dtChanges.Start;
                    DateTime endDaylight = dtChanges.End;

                    TimeSpan deltaDaylight = dtChanges.Delta;

                    if (endDaylight <= Value ||
                        Value < startDaylight)
                        this.Value = this.Value.Subtract(deltaDaylight);
                }
            }
        }
        internal double ClientUTCOffset
        {
            get
            {
                // The offset is stored in slot 2 in milliseconds and defaults to 0. The cast
                // expects the stored object to be a double.
                return (double)this.GetValue(2, 0);
            }
            set
            {
                this.SetValue(2, value);
            }
        }
        /// <summary>
        /// 	Saves the current view state of the element.
        /// </summary>
        /// <returns>
        /// 	The object that represents the current view state.
        /// </returns>
        protected override object SaveViewState()
        {
            // The state list order is base state, Value, then Rule. LoadViewState reads indexes 1
            // and 2 in that same order.
            return new System.Collections.ArrayList() { 
                base.SaveViewState(), 
                Value,
                Rule 
            };
        }

        /// <summary>
        /// 	Loads the element’s previously saved view state.
        /// </summary>
        /// <param name="state">
        /// 	An object that represents the element’s view state that was previously saved.
        /// </param>
        protected override void LoadViewState(object state)
        {
            System.Collections.ArrayList states = (System.Collections.ArrayList)state;
            base.LoadViewState(states[0]);
            if (states[1] != null)
                Value = (DateTime)states[1];
            if (states[2] != null)
                Rule = (DateTimeFilterRules)states[2];
        }

        protected override void SaveClientProperties()
        {
            // The full DST delta for the value's year is sent to the client whenever the time zone
            // reports daylight changes. The start and end dates are read but do not affect what is
            // written.
            DaylightTime dtChanges = TimeZone.CurrentTimeZone.GetDaylightChanges(Value.Year);
            //get the time adjustment based on dst for the given time
            double timeAdjustment = 0;
            if (dtChanges != null)
            {
                DateTime startDaylight = dtChanges.Start;
                DateTime endDaylight = dtChanges.End;

                TimeSpan deltaDaylight = dtChanges.Delta;

                timeAdjustment = deltaDaylight.TotalMilliseconds;
            }

            // dsTime is written as a client-only property before the base class writes its own
            // client properties.
            WriteClientOnlyProperty("dsTime", timeAdjustment);

            base.SaveClientProperties();
        }
    }
}
