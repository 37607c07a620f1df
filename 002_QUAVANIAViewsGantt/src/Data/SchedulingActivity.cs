using System;
using System.ComponentModel;
using System.Globalization;
using QUAVANIA.Views.Gantt;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// Activity of a project schedule, driven by work calendars, constraints and leveling.
    /// </summary>
    public class SchedulingActivity : SimpleActivity
    {
        private System.DateTime _actualStartTime;

        private System.TimeSpan _baselineDuration;
        private System.DateTime _baselineEnd;
        private System.DateTime _baselineStart;
        private WorkCalendar _calendar;
        private System.DateTime _constraintDate;
        private ActivityConstraintType _constraintType;


        private bool _critical;
        private System.TimeSpan _duration;
        private System.DateTime _earlyFinish;
        private System.DateTime _earlyStart;

        private System.DateTime _endTime;

        private System.TimeSpan _freeSlack;

        private System.DateTime _lateFinish;
        private System.DateTime _lateStart;
        private System.DateTime _levelEarlyStart;
        private bool _levelEarlyStartValid;
        private System.TimeSpan _levelingDelay;

        private System .DateTime _prelevedEnd;
        private System .DateTime _prelevedStart;
        private int _priority;
        internal System.DateTime _startTime;
        private System.TimeSpan _totalSlack;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="model"></param>
        protected internal SchedulingActivity(ProjectSchedulingModel model)
            : base(model)
        {
            // internal data for scheduling computation
            _freeSlack = TimeSpan.Zero;
            _totalSlack = TimeSpan.Zero;

            // public data
            _duration = TimeSpan.FromHours(8);
            _priority = 500;
            _levelingDelay = TimeSpan.Zero;


            _baselineStart = ProjectSchedulingModel.DateUnknown;
            _baselineEnd = ProjectSchedulingModel.DateUnknown;
            _baselineDuration = TimeSpan.Zero;

            _startTime = model.StartDate;
            // The end is derived from the project calendar, not from a plain time addition, so the
            // default 8 hours of work can run past non-working time.
            _endTime = model.Calendar.Add(_startTime, _duration);
            _earlyStart = StartTime;
            _lateFinish = EndTime;

            // Until leveling runs, the pre-leveled dates match the scheduled dates.
            _prelevedStart = StartTime;
            _prelevedEnd = EndTime;
        }

        /// <summary>
        /// Returns the date reached after doing the given work from d. An activity calendar wins
        /// over everything else. Otherwise the latest finish across labor resources is taken, so
        /// the activity ends only when its slowest resource is done.
        /// </summary>
        internal DateTime AddWorkDuration(DateTime d, TimeSpan work)
        {
            if (_calendar != null)
                return _calendar.Add(d, work);
            
            // Every labor resource without its own calendar gives the same result from the project
            // calendar, so that result is computed only once.
            bool fastCalc = false;
            bool foundCalendar = false;            

            DateTime lastFinish = DateTime.MinValue;
            foreach (IReservation reservation in Reservations)
            {
                SchedulingResource res = (SchedulingResource) reservation.Resource;
                if (res.Type == ResourceType.Work)
                {
                    WorkCalendar cal = res.Calendar;
                    // A resource calendar counts as personal when it is based on a calendar other
                    // than the project's, or when it differs from its base. Otherwise it would
                    // give the project calendar's result anyway.
                    if (cal != null && 
                        (!ReferenceEquals(cal.BaseCalendar,GanttModel.Calendar) ||
                        cal.IsModifiedFromBaseCalendar()))
                        // if you own a personal calendar, use it
                        lastFinish = TimeUtil.Max(lastFinish, cal.Add(d, work));
                    else
                    {
                        if (!fastCalc)
                        {
                            lastFinish = TimeUtil.Max(lastFinish, GanttModel.Calendar.Add(d, work));
                            fastCalc = true;
                        }
                    }
                    // if the project owns this resource, all will match the project calendar or be handled above
                    foundCalendar = true;
                }
            }

            // No labor reservation was found, so the project calendar decides. Without this branch
            // the result would stay at DateTime.MinValue.
            if (!foundCalendar)
                // no resource driven calendar, either no resources or some other type, just use project
                lastFinish = GanttModel.Calendar.Add(d, work);

            return lastFinish;
        }

        /// <summary>
        /// Clamps a computed end date to the constraint. Start constraints are turned into end
        /// dates by adding Duration as work from ConstraintDate. "On" constraints replace the value
        /// outright. ASAP and ALAP leave it unchanged.
        /// </summary>
        internal DateTime ApplyConstraintEnd(DateTime end)
        {
            // Summary activities take their dates from their children, and started activities keep
            // their actual dates, so constraints apply to neither.
            if (!IsSummary && !IsStarted)
            {
                switch (Constraint)
                {
                    case ActivityConstraintType.FinishNoLaterThan:
                        end = TimeUtil.Min(end, ConstraintDate);
                        break;
                    case ActivityConstraintType.FinishNoEarlierThan:
                        end = TimeUtil.Max(end, ConstraintDate);
                        break;
                    case ActivityConstraintType.StartNoEarlierThan:
                        end = TimeUtil.Max(end, AddWorkDuration(ConstraintDate, Duration));
                        break;
                    case ActivityConstraintType.StartNoLaterThan:
                        end = TimeUtil.Min(end, AddWorkDuration(ConstraintDate, Duration));
                        break;
                    case ActivityConstraintType.FinishOn:
                        end = ConstraintDate;
                        break;
                    case ActivityConstraintType.StartOn:
                        end = AddWorkDuration(ConstraintDate, Duration);
                        break;
                }
            }
            return end;
        }

        /// <summary>
        /// Mirror of ApplyConstraintEnd for start dates. Finish constraints are turned into start
        /// dates by removing Duration as work before ConstraintDate.
        /// </summary>
        internal DateTime ApplyConstraintStart(DateTime start)
        {
            if (!IsSummary && !IsStarted)
            {
                // A zero-duration activity, such as a milestone, may sit exactly on the constraint
                // date even when that is non-working time. Any other activity is moved to working
                // time.
                bool zeroDuration = Duration == TimeSpan.Zero;
                switch (Constraint)
                {
                    case ActivityConstraintType.FinishNoLaterThan:
                        start = TimeUtil.Min(start, RemoveWorkDuration(ConstraintDate, Duration));
                        break;
                    case ActivityConstraintType.FinishNoEarlierThan:
                        start = TimeUtil.Max(start, RemoveWorkDuration(ConstraintDate, Duration));
                        break;
                    case ActivityConstraintType.StartNoEarlierThan:
                        start = TimeUtil.Max(start,
                            zeroDuration ? ConstraintDate : NextWorkingTime(ConstraintDate));
                        break;
                    case ActivityConstraintType.StartNoLaterThan:
                        start = TimeUtil.Min(start, zeroDuration
                            ? ConstraintDate
                            : PreviousWorkingTime(ConstraintDate));
                        break;
                    case ActivityConstraintType.FinishOn:
                        start = RemoveWorkDuration(ConstraintDate, Duration);
                        break;
                    case ActivityConstraintType.StartOn:
                        start = ConstraintDate;
                        break;
                }
            }
            return start;
        }

        /// <summary>
        /// Raised when the activity calendar changes. A calendar that has been removed from the
        /// model's base calendars is rejected here, and an activity outside a model does not
        /// trigger rescheduling.
        /// </summary>
        private void CalendarChanged(object sender, EventArgs e)
        {
            if (Calendar != null && !GanttModel.BaseCalendars.Contains(Calendar))
                throw new ArgumentException("Calendar must be in the list of base calendars of the model");

            if (IsInModel)
                GanttModel.InvalidateSchedule();
        }

        /// <summary>
        /// Only unstarted, non-summary activities without a fixed "On" constraint can take a
        /// leveling delay.
        /// </summary>
        internal bool CanDelay()
        {
            return _constraintType != ActivityConstraintType.FinishOn &&
                   _constraintType != ActivityConstraintType.StartOn && !IsSummary && !IsStarted;
        }

        /// <summary>
        /// Returns a display name for the activity constraint.
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        public static string GetActivityConstraintTypeDisplayName(ActivityConstraintType constraint)
        {
            // Display names are resolved for the UI culture, not the formatting culture.
            CultureInfo ci = CultureInfo.CurrentUICulture;
            switch (constraint)
            {
                case ActivityConstraintType.AsSoonAsPossible:
                    return GanttResourceManager.GetString(ci, "ASAP");
                case ActivityConstraintType.AsLateAsPossible:
                    return GanttResourceManager.GetString(ci, "ALAP");
                case ActivityConstraintType.FinishNoLaterThan:
                    return GanttResourceManager.GetString(ci, "FNLT");
                case ActivityConstraintType.FinishNoEarlierThan:
                    return GanttResourceManager.GetString(ci, "FNET");
                case ActivityConstraintType.StartNoEarlierThan:
                    return GanttResourceManager.GetString(ci, "SNET");
                case ActivityConstraintType.StartNoLaterThan:
                    return GanttResourceManager.GetString(ci, "SNLT");
                case ActivityConstraintType.FinishOn:
                    return GanttResourceManager.GetString(ci, "MFO");
                case ActivityConstraintType.StartOn:
                    return GanttResourceManager.GetString(ci, "MSO");
            }
            // Reached only for values outside the enum, for example an integer cast to
            // ActivityConstraintType.
            throw new ArgumentException("Not an activity constraint");
        }

        /// <summary>
        /// Earliest working time at or after d. It follows the same calendar priority as
        /// AddWorkDuration, but takes the minimum across resources, because work can begin once any
        /// labor resource is available.
        /// </summary>
        internal DateTime NextWorkingTime(DateTime d)
        {
            if (_calendar != null)
                return _calendar.NextWorkingTime(d);

            bool fastCalc = false;
            bool foundCalendar = false;

            // Starts at MaxValue so the first Min always takes the resource value.
            DateTime start = DateTime.MaxValue;
            foreach (IReservation reservation in Reservations)
            {
                SchedulingResource res = (SchedulingResource) reservation.Resource;
                if (res.Type == ResourceType.Work)
                {
                    WorkCalendar cal = res.Calendar;
                    if (cal != null && (!ReferenceEquals(cal.BaseCalendar,GanttModel.Calendar) ||
                                         cal.IsModifiedFromBaseCalendar()))
                        // if you own a personal calendar, use it
                        start = TimeUtil.Min(start, cal.NextWorkingTime(d));
                    else
                    {
                        if (!fastCalc)
                        {
                            start = TimeUtil.Min(start, GanttModel.Calendar.NextWorkingTime(d));
                            fastCalc = true;
                        }
                    }
                    // if the project owns this resource, all will match the project calendar or be handled above
                    foundCalendar = true;
                }
            }

            if (!foundCalendar)
                // no resource driven calendar, either no resources or some other type, just use project
                start = GanttModel.Calendar.NextWorkingTime(d);

            return start;
        }


        /// <summary>
        /// Latest working time at or before d, using the same calendar priority. It takes the
        /// maximum across resources.
        /// </summary>
        internal DateTime PreviousWorkingTime(DateTime d)
        {
            if (_calendar != null)
                return PWT(_calendar, d);

            bool fastCalc = false;
            bool foundCalendar = false;

            DateTime finish = DateTime.MinValue;
            foreach (IReservation reservation in Reservations)
            {
                SchedulingResource res = (SchedulingResource) reservation.Resource;
                if (res.Type == ResourceType.Work)
                {
                    WorkCalendar cal = res.Calendar;
                    if (cal != null &&
                        (!ReferenceEquals(cal.BaseCalendar,GanttModel.Calendar) ||
                         cal.IsModifiedFromBaseCalendar()))
                        // if you own a personal calendar, use it
                        finish = TimeUtil.Max(finish, PWT(cal, d));
                    else
                    {
                        if (!fastCalc)
                        {
                            finish = TimeUtil.Max(finish, PWT(GanttModel.Calendar, d));
                            fastCalc = true;
                        }
                    }
                    // if the project owns this resource, all will match the project calendar or be handled above
                    foundCalendar = true;
                }
            }

            if (!foundCalendar)
                // no resource driven calendar, either no resources or some other type, just use project
                finish = PWT(GanttModel.Calendar, d);

            return finish;
        }

        /// <summary>
        /// If t is already a working boundary, meaning the round trip through next and previous
        /// working time lands back on t, then t is kept. Otherwise the search goes back to the
        /// previous working time. This keeps an end that sits exactly at the close of a working
        /// period from being pulled back a day.
        /// </summary>
        static private DateTime PWT(WorkCalendar cal, DateTime t)
        {
            if (cal.PreviousWorkingTime(cal.NextWorkingTime(t)) == t)
                return t;
            return cal.PreviousWorkingTime(t);
        }

        /// <summary>
        /// Returns the date from which the given work ends at d. It takes the minimum across
        /// resources, which is the earliest start among them.
        /// </summary>
        internal DateTime RemoveWorkDuration(DateTime d, TimeSpan work)
        {
            if (_calendar != null)
                return _calendar.Remove(d, work);

            bool fastCalc = false;
            bool foundCalendar = false;

            DateTime start = DateTime.MaxValue;
            foreach (IReservation reservation in Reservations)
            {
                SchedulingResource res = (SchedulingResource) reservation.Resource;
                if (res.Type == ResourceType.Work)
                {
                    WorkCalendar cal = res.Calendar;
                    if (cal != null && 
                        (!ReferenceEquals(cal.BaseCalendar,GanttModel.Calendar) ||
                        cal.IsModifiedFromBaseCalendar()))
                        // if you own a personal calendar, use it
                        start = TimeUtil.Min(start, cal.Remove(d, work));
                    else
                    {
                        if (!fastCalc)
                        {
                            start = TimeUtil.Min(start, GanttModel.Calendar.Remove(d, work));
                            fastCalc = true;
                        }
                    }
                    // if the project owns this resource, all will match the project calendar or be handled above
                    foundCalendar = true;
                }
            }

            if (!foundCalendar)
                // no resource driven calendar, either no resources or some other type, just use project
                start = GanttModel.Calendar.Remove(d, work);

            return start;
        }

        /// <summary>
        /// Recursively saves the Start/End/Duration of the activity in the corresponding baseline fields.
        /// </summary>
        public virtual void SaveBaseline()
        {
            _baselineDuration = Duration;
            _baselineStart = StartTime;
            _baselineEnd = EndTime;
            foreach (SchedulingActivity child in ChildActivities)
                child.SaveBaseline();
        }

        internal void SetCritical(bool value)
        {
            _critical = value;
        }

        internal void SetEarlyFinish(DateTime value)
        {
            _earlyFinish = value;
        }

        /// <summary>
        /// The cached leveled start depends on EarlyStart, so any real change invalidates it.
        /// </summary>
        internal void SetEarlyStart(DateTime value)
        {
            if (_earlyStart != value)
            {
                _earlyStart = value;
                _levelEarlyStartValid = false;
            }
        }

        internal void SetFreeSlack(TimeSpan value)
        {
            _freeSlack = value;
        }

        internal void SetLateFinish(DateTime value)
        {
            _lateFinish = value;
        }

        internal void SetLateStart(DateTime value)
        {
            _lateStart = value;
        }

        internal void SetTotalSlack(TimeSpan value)
        {
            _totalSlack = value;
        }

        /// <summary>
        /// Duration of the activity once started.
        /// </summary>
        [TypeConverter(typeof (WorkDurationConverter))]
        [GanttProperty(true,false)]
        public TimeSpan ActualDuration
        {
            // Not started gives zero. Otherwise the value is Duration scaled by WorkComplete.
            get
            {
                if (!IsStarted)
                    return TimeSpan.Zero;
                if (WorkComplete == 1f)
                    return Duration;
                // For example, an 8 h Duration with WorkComplete 0.5 gives 4 h. The product is
                // scaled by 100 and then divided by 100, so the result is cut to whole ticks.
                return TimeSpan.FromTicks((long) (Duration.Ticks*(WorkComplete*100))/100);
            }
            // Setting a value longer than Duration stretches Duration to it and marks the work as
            // complete. A shorter value is stored as a fraction of Duration, with zero used when
            // Duration is zero, to avoid dividing by zero. Summaries ignore the setter.
            set
            {
                if (value.Ticks < 0)
                    throw new ArgumentException("actual duration cannot be smaller than zero");
                    
                ProjectSchedulingModel g = GanttModel;
                if (!IsSummary)
                {
                    bool oldAdjusting = Adjusting;
                    Adjusting = true;
                    g.BeginScheduleSession();
                    try
                    {
                        if (value > Duration)
                        {
                            Duration = value;
                            WorkComplete = 1f;
                        }
                        else
                        {
                            float c = Duration.Ticks == 0 ? 0f : (float) value.Ticks/Duration.Ticks;
                            WorkComplete = Math.Min(1f, c);
                        }
                    }
                    finally
                    {
                        g.EndScheduleSession();
                        Adjusting = oldAdjusting;
                    }
                }
            }
        }


        /// <summary>
        /// Actual end time of this activity once completed; gets ProjectSchedulingModel.DateUnknown otherwise.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [GanttProperty(true,false)]
        public DateTime ActualEndTime
        {
            get
            {
                // Known only when started and fully complete. A tolerance is used because
                // WorkComplete is a float.
                if (ActualStartTime == ProjectSchedulingModel.DateUnknown ||
                    Math.Abs(WorkComplete - 1) > 1e-20)
                    return ProjectSchedulingModel.DateUnknown;
                WorkCalendar cal = Calendar;
                if (cal == null)
                    cal = GanttModel.Calendar;
                // The actual end is the actual start plus ActualDuration of work on the activity
                // calendar, or on the project calendar when the activity has none.
                return cal.Add(ActualStartTime, ActualDuration);
            }
        }

        /// <summary>
        /// Actual start time of the activity; gets ProjectSchedulingModel.DateUnknown while the activity is not started.
        /// </summary>
        [GanttProperty(true,false)]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime ActualStartTime
        {
            get { return _actualStartTime; }
            // Clearing the actual start by setting DateUnknown also resets progress to zero,
            // through ActualDuration. Summary activities ignore this setter.
            set
            {
                if (_actualStartTime != value)
                {
                    ProjectSchedulingModel g = GanttModel;
                    if (!IsSummary)
                    {
                        // set to adjusting mode, constraints won't be set
                        bool oldAdjusting = Adjusting;
                        Adjusting = true;
                        g.BeginScheduleSession();
                        try
                        {
                            ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                                this, "ActualStartTime", value, _actualStartTime);
                            OnActivityChanging(args);
                            if (!args.Cancel)
                            {
                                _actualStartTime = value;
                                OnActivityChanged(args);

                                if (value == ProjectSchedulingModel.DateUnknown)
                                {
                                    ActualDuration = TimeSpan.Zero;
                                    return;
                                }
                            }
                        }
                        finally
                        {
                            g.EndScheduleSession();
                            Adjusting = oldAdjusting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True if the summary activities must recompute aggregate WorkComplete, ActualStart and ActualFinish properties. In this calss it is false.
        /// </summary>
        protected override bool AutoComputeSummary
        {
            get { return false; }
        }

        /// <summary>
        /// Duration of the activity before the last SaveBaseline call.
        /// </summary>
        [ReadOnly(true)]
        public TimeSpan BaselineDuration
        {
            get { return _baselineDuration; }
            set
            {
                if (value != _baselineDuration)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "BaselineDuration", value, _baselineDuration);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _baselineDuration = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// End date of the activity before the last SaveBaseline call.
        /// </summary>
        [ReadOnly(true)]
        public DateTime BaselineEnd
        {
            get { return _baselineEnd; }
            set
            {
                if (value != _baselineEnd)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "BaselineEnd", value, _baselineEnd);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _baselineEnd = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Start date of the activity before the last SaveBaseline call.
        /// </summary>
        [ReadOnly(true)]
        public DateTime BaselineStart
        {
            get { return _baselineStart; }
            set
            {
                if (value != _baselineStart)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "BaselineStart", value, _baselineStart);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _baselineStart = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Optional base calendar this activity scheduling process is based on.
        /// </summary>
        [TypeConverter(typeof (ActivityCalendarTypeConverter))]
        [GanttProperty(true,false)]
        public WorkCalendar Calendar
        {
            get { return _calendar; }
            // Only base calendars already registered in the model are accepted. The Changed
            // handler is moved from the old calendar to the new one, so an activity never listens
            // to a calendar it no longer uses.
            set
            {
                if (value != null && !value.IsBaseCalendar)
                    throw new ArgumentException("calendar must be a base calendar");

                if (value != null && !GanttModel.BaseCalendars.Contains(value))
                    throw new ArgumentException("Calendar must be in the list of base calendars of the model");

                if (value != _calendar)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "Calendar", value, _calendar);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        if (_calendar != null)
                        {
                            _calendar.Changed -= CalendarChanged;
                        }
                        _calendar = value;
                        if (_calendar != null)
                        {
                            _calendar.Changed += CalendarChanged;
                        }
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the point in time when activity progress is synced.
        /// </summary>
        [GanttProperty(true,false)]
        [RefreshProperties(RefreshProperties.All)]
        public DateTime CompletedThrough
        {
            get
            {
                // Progress point = start + Duration x WorkComplete. Summaries add plain time,
                // other activities add working time. For example, 16 h at 0.25 gives 4 work hours
                // after StartTime. The result never exceeds EndTime.
                TimeSpan job = new TimeSpan((long) (Duration.Ticks*WorkComplete));
                DateTime t;
                if (IsSummary)
                {
                    t = StartTime + job;
                }
                else
                {
                    t = AddWorkDuration(StartTime, job);
                }
                if (t <= EndTime)
                    return t;
                return EndTime;
            }
            // Milestones, summaries and zero-duration activities ignore this setter, so there is
            // no division by zero. The work done between StartTime and the value, measured on the
            // calendar, becomes WorkComplete.
            set
            {
                if (Milestone || IsSummary)
                    return;

                if (Duration.Ticks != 0 && value != CompletedThrough)
                {
                    // if beyond activity's finish, set it to finish
                    if (value > EndTime)
                        value = EndTime;

                    // determine % complete based on work done between StartTime and completed through
                    TimeSpan work = (Calendar != null ? Calendar : GanttModel.Calendar).WorkBetween(StartTime, value);
                    float wc = (float) work.Ticks/Duration.Ticks;

                    // just in case...
                    if (wc > 1f)
                        wc = 1f;

                    WorkComplete = wc;
                }
            }
        }


        /// <summary>
        /// Activity constraint type of this activity.
        /// </summary>
        [GanttProperty(true,false)]
        public ActivityConstraintType Constraint
        {
            get { return _constraintType; }
            // When changing the type, ASAP and ALAP clear the date. Other types seed an unset date
            // from EndTime for finish constraints or StartTime for start constraints, so the
            // constraint takes effect at once.
            set
            {
                if (value != _constraintType)
                {
                    GanttModel.BeginScheduleSession();
                    try
                    {
                        ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                            this, "Constraint", value, _constraintType);
                        OnActivityChanging(args);
                        if (!args.Cancel)
                        {
                            _constraintType = value;
                            OnActivityChanged(args);
                            switch (value)
                            {
                                case ActivityConstraintType.AsSoonAsPossible:
                                case ActivityConstraintType.AsLateAsPossible:
                                    ConstraintDate = ProjectSchedulingModel.DateUnknown;
                                    break;
                                case ActivityConstraintType.FinishNoLaterThan:
                                case ActivityConstraintType.FinishNoEarlierThan:
                                case ActivityConstraintType.FinishOn:
                                    if (_constraintDate == ProjectSchedulingModel.DateUnknown)
                                        ConstraintDate = EndTime;
                                    break;

                                case ActivityConstraintType.StartNoEarlierThan:
                                case ActivityConstraintType.StartNoLaterThan:
                                case ActivityConstraintType.StartOn:
                                    if (_constraintDate == ProjectSchedulingModel.DateUnknown)
                                        ConstraintDate = StartTime;
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        GanttModel.EndScheduleSession();
                    }
                }
            }
        }

        /// <summary>
        /// Date the activity constraint refers to.
        /// </summary>
        [GanttProperty(true,false)]
        public DateTime ConstraintDate
        {
            get { return _constraintDate; }
            set
            {
                if (value != _constraintDate)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "ConstraintDate", value, _constraintDate);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _constraintDate = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// True if this activity is on the critical path.
        /// </summary>
        public bool Critical
        {
            get { return _critical; }
        }

        /// <summary>
        /// How long the activity is scheduled to take from its scheduled start.
        /// For more actual figures on overall duration, see StartTime, EndTime and ActualDuration.
        /// </summary>
        [GanttProperty(true,false)]
        [TypeConverter(typeof (WorkDurationConverter))]
        public override TimeSpan Duration
        {
            // Unless the dataset supplies durations, a summary's duration is the work time on the
            // project calendar between its computed start and end. Its setter is ignored in that
            // case.
            get
            {
                if (IsSummary && !GanttModel.UseDatesAndDurationFromDataSet)
                {
                    return GanttModel.Calendar.WorkBetween(StartTime, EndTime);
                }
                return _duration;
            }
            set
            {
                if (!IsSummary || GanttModel.UseDatesAndDurationFromDataSet)
                {
                    if (value.Ticks < 0)
                        throw new ArgumentException("duration cannot be smaller than zero");

                    if (value != _duration)
                    {
                        ProjectSchedulingModel g = GanttModel;
                        bool oldAdjusting = Adjusting;
                        Adjusting = true;
                        g.BeginScheduleSession();
                        try
                        {
                            ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                                this, "Duration", value, _duration);
                            OnActivityChanging(args);
                            if (!args.Cancel)
                            {
                                _duration = value;
                                OnActivityChanged(args);
                            }
                        }
                        finally
                        {
                            g.EndScheduleSession();
                            Adjusting = oldAdjusting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Error free earliest finish date of the activity (the finish date of the activity, assuming the activity
        /// would start to work on it at EarlyStart and not pausing until the activity is complete, ignored resource
        /// availability and not considering other activities)
        /// </summary>
        public DateTime EarlyFinish
        {
            get { return _earlyFinish; }
        }

        /// <summary>
        /// Error free earliest start date of the activity (the earliest time the activity can start in
        /// theory ignoring resource availability and other activities)
        /// </summary>
        public DateTime EarlyStart
        {
            get { return _earlyStart; }
        }

        /// <summary>
        /// EndTime of this activity. Please note that end times are simply an end time, not a start time. 
        /// This is an exclusive value which will count the given DateTime as not being part of the activity. 
        /// Setting EndTime on a non-summary activity sets its constraint to 
        /// ActivityConstraintType.FinishNoEarlierThan with the given value as constraint date.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override DateTime EndTime
        {
            get { return _endTime; }
            // While loading, during schedule computation, or when dates come from the dataset, the
            // value is stored as given. Otherwise setting the end of a non-summary pins it with a
            // FinishNoEarlierThan constraint and lets the scheduler move the activity.
            set
            {
                ProjectSchedulingModel g = GanttModel;
                if (g._computingSchedule || g._loading || g.UseDatesAndDurationFromDataSet)
                {
                    if (_endTime != value)
                    {
                        g.BeginScheduleSession();
                        try
                        {
                            ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                                this, "EndTime", value, _endTime);
                            OnActivityChanging(args);
                            if (!args.Cancel)
                            {
                                _endTime = value;
                                OnActivityChanged(args);
                            }
                        }
                        finally
                        {
                            g.EndScheduleSession();
                        }
                    }
                }
                else if (!IsSummary)
                {
                    if (_endTime != value)
                    {
                        bool oldAdjusting = Adjusting;
                        Adjusting = true;
                        g.BeginScheduleSession();
                        try
                        {
                            // The date is set before the type, so the Constraint setter finds a
                            // known date and does not overwrite it with the current EndTime.
                            ConstraintDate = value;
                            LevelingDelay = TimeSpan.Zero;
                            Constraint = ActivityConstraintType.FinishNoEarlierThan;
                        }
                        finally
                        {
                            g.EndScheduleSession();
                            Adjusting = oldAdjusting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Portion of the float that is available at the end of this activity.
        /// </summary>
        [TypeConverter(typeof (WorkDurationConverter))]
        public TimeSpan FreeSlack
        {
            get { return _freeSlack; }
        }


        /// <summary>
        /// The project scheduling model this activity belongs to.
        /// </summary>
        [GanttProperty(false,false)]
        new public ProjectSchedulingModel GanttModel
        {
            get { return (base.GanttModel as ProjectSchedulingModel); }
        }

        internal bool IsFinished
        {
            get { return ActualEndTime != ProjectSchedulingModel.DateUnknown; }
        }

        internal bool IsStarted
        {
            get { return ActualStartTime != ProjectSchedulingModel.DateUnknown; }
        }

        /// <summary>
        /// Error free latest finish date of the activity (the latest finish date of the activity that would not
        /// delay the project, ignoring resource availability and assuming the activity would start working on it
        /// as early as possible, without pausing the activity and not considering other activities).
        /// </summary>
        public DateTime LateFinish
        {
            get { return _lateFinish; }
        }

        /// <summary>
        /// Error free latest start date of the activity (the latest start date of the activity that would not
        /// delay the project, ignoring resource availability and assuming the activity would work at full speed
        /// without pausing from its start on, without considering other activities).
        /// </summary>
        public DateTime LateStart
        {
            get { return _lateStart; }
        }

        /// <summary>
        /// Cached start after leveling. It is recomputed after EarlyStart or LevelingDelay changes.
        /// </summary>
        internal DateTime LeveledEarlyStart
        {
            get
            {
                if (!_levelEarlyStartValid)
                {
                    DateTime tmp = EarlyStart;
                    // Activities that cannot be delayed, or that have zero duration, get a plain
                    // time shift. The others first move to working time, then add the delay, then
                    // move to working time again, so the start never lands in non-working time.
                    if (Duration == TimeSpan.Zero || !CanDelay())
                    {
                        tmp += LevelingDelay;
                    }
                    else
                    {
                        tmp = NextWorkingTime(NextWorkingTime(tmp) + LevelingDelay);
                    }
                    // Constraints are applied last, so an "On" constraint or a limit can override
                    // the delay.
                    tmp = ApplyConstraintStart(tmp);
                    _levelEarlyStart = tmp;
                    _levelEarlyStartValid = true;
                }
                return _levelEarlyStart;
            }
        }

        /// <summary>
        /// Additional delay, leveling process due to resource availability.
        /// </summary>
        [GanttProperty(true,false)]
        public TimeSpan LevelingDelay
        {
            // The getter returns zero while delay is not allowed. The setter also forces zero
            // then, so a stale delay cannot survive a constraint change.
            get
            {
                if (!CanDelay())
                    return TimeSpan.Zero;
                return _levelingDelay;
            }
            set
            {
                if (!CanDelay())
                    value = TimeSpan.Zero;

                if (value != _levelingDelay)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "LevelingDelay", value, _levelingDelay);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _levelingDelay = value;
                        _levelEarlyStartValid = false;
                        OnActivityChanged(args);
                    }
                }
            }
        }


        /// <summary>
        /// Stores the end date of the activity if LevelActivitiesAfterDatesUpdate is
        /// invoked. (Does not change the activity's EndTime)
        /// </summary>
        [GanttProperty(true,false)]
        [ReadOnly(true)]
        public DateTime PreleveledEnd
        {
            get { return _prelevedEnd; }
            set
            {
                if (value != _prelevedEnd)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "PreleveledEnd", value, _prelevedEnd);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _prelevedEnd = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the start date of the activity if LevelActivitiesAfterDatesUpdate is 
        /// invoked. (Does not change the activity's StartTime)
        /// </summary>
        [ReadOnly(true)]
        [GanttProperty(true,false)]
        public DateTime PreleveledStart
        {
            get { return _prelevedStart; }
            set
            {
                if (value != _prelevedStart)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "PreleveledStart", value, _prelevedStart);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _prelevedStart = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Late finish before leveling. An activity with no slack, where LateFinish equals
        /// EarlyFinish, is placed at its early dates.
        /// </summary>
        internal DateTime PreLevelLateFinish
        {
            get
            {
                // no-slack activities, they rule
                if (LateFinish == EarlyFinish)
                    return AddWorkDuration(EarlyStart, Duration);

                // The delay is subtracted as plain time, then the result is clamped by the
                // constraint.
                return ApplyConstraintEnd(LateFinish - LevelingDelay);
            }
        }

        internal DateTime PreLevelLateStart
        {
            get
            {
                // no-slack activities, they rule
                if (LateFinish == EarlyFinish)
                    return EarlyStart;

                return ApplyConstraintStart(LateStart - LevelingDelay);
            }
        }

        /// <summary>
        /// Priority of the activity used by the project scheduling engine in case of resource conflict and planned using priority-dependant heuristic.
        /// Activities with lower value are scheduled first. Default value is 500.
        /// </summary>
        [GanttProperty(true,false)]
        public int Priority
        {
            get { return _priority; }
            set
            {
                if (value != _priority)
                {
                    ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                        this, "Priority", value, _priority);
                    OnActivityChanging(args);
                    if (!args.Cancel)
                    {
                        _priority = value;
                        OnActivityChanged(args);
                    }
                }
            }
        }

        /// <summary>
        /// Date until which the activity could be delayed without impacting other activities (this is FreeSlack + EndTime).
        /// </summary>
        [GanttProperty(false,false)]
        public DateTime Slack
        {
            // Free slack is added as working time on the project calendar, not as plain time.
            get { return GanttModel.Calendar.Add(EndTime, FreeSlack); }
        }

        /// <summary>
        /// Start date of the activity. This is an inclusive start time, in other words the calculation
        /// for start date includes the given DateTime's Day. If you want conditional logic based on the StartTime
        /// it is recommended to use the Greater-Than-Equals comparison in order to ensure inclusive logic.
        /// </summary>
        public override DateTime StartTime
        {
            get { return _startTime; }
            // When not loading, computing or reading from the dataset, a started activity moves
            // its actual start instead. An unstarted activity gets a StartNoEarlierThan constraint
            // on the value.
            set
            {
                ProjectSchedulingModel g = GanttModel;
                if (g._loading || g._computingSchedule || g.UseDatesAndDurationFromDataSet)
                {
                    if (_startTime != value)
                    {
                        ActivitiesChangeEventArgs args = new ActivitiesChangeEventArgs(
                            this, "StartTime", value, _startTime);
                        OnActivityChanging(args);
                        if (!args.Cancel)
                        {
                            _startTime = value;
                            OnActivityChanged(args);
                        }
                    }
                }
                else if (!IsSummary)
                {
                    if (IsStarted)
                    {
                        ActualStartTime = value;
                        return;
                    }
                    if (_startTime != value)
                    {
                        // set to adjusting mode, constraints won't be set
                        bool oldAdjusting = Adjusting;
                        Adjusting = true;
                        g.BeginScheduleSession();
                        try
                        {
                            // The date is set before the type for the same reason as in EndTime.
                            ConstraintDate = value;
                            LevelingDelay = TimeSpan.Zero;
                            Constraint = ActivityConstraintType.StartNoEarlierThan;
                        }
                        finally
                        {
                            g.EndScheduleSession();
                            Adjusting = oldAdjusting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start and end dates of the activity.
        /// </summary>
        public override DateTimeInterval TimeInterval
        {
            get { return new DateTimeInterval(StartTime, EndTime); }
            // For a non-summary, the interval becomes a start plus the work between the two dates
            // on the activity or project calendar, so the end is recomputed by the scheduler. A
            // summary sets both dates directly. Session calls are skipped while the activity is
            // outside a model.
            set
            {
                if (!IsSummary)
                {
                    if (this.IsInModel)
                        GanttModel.BeginScheduleSession();
                    
                    bool oldAdjusting = Adjusting;
                    try
                    {
                        Adjusting = true;
                        StartTime = value.Start;
                        WorkCalendar cal = Calendar;
                        if (cal == null)
                            cal = GanttModel.Calendar;
                        Duration = cal.WorkBetween(value.Start, value.End);
                    }
                    finally
                    {
                        Adjusting = oldAdjusting;
                        if (this.IsInModel)
                            GanttModel.EndScheduleSession();
                    }
                }
                else
                {
                    if (this.IsInModel)
                        GanttModel.BeginScheduleSession();

                    bool oldAdjusting = Adjusting;
                    try
                    {
                        Adjusting = true;
                        StartTime = value.Start;
                        EndTime = value.End;
                    }
                    finally
                    {
                        Adjusting = oldAdjusting;
                        if (this.IsInModel)
                            GanttModel.EndScheduleSession();
                    }
                }
            }
        }

        /// <summary>
        /// Total float duration of the activity.
        /// </summary>
        [TypeConverter(typeof (WorkDurationConverter))]
        public TimeSpan TotalSlack
        {
            get { return _totalSlack; }
        }

        /// <summary>
        /// Amount of work done / Duration (0..1 range) expressed in percentage.
        /// </summary>
        public override float WorkComplete
        {
            get { return base.WorkComplete; }
            set
            {
                // Values outside [0, 1] throw. The first non-zero progress on an unstarted
                // activity sets its actual start to the planned StartTime. Summaries ignore the
                // setter.
                if ( value < 0 || value > 1)
                {
                    throw new ArgumentException("Value must be in [0..1] range");
                }
                if (WorkComplete != value)
                {
                    if (!IsSummary)
                    {
                        ProjectSchedulingModel g = GanttModel;
                        bool oldAdjusting = Adjusting;
                        Adjusting = true;
                        g.BeginScheduleSession();
                        try
                        {
                            if (!IsStarted && value != 0)
                                ActualStartTime = StartTime;
                            base.WorkComplete = value;
                        }
                        finally
                        {
                            g.EndScheduleSession();
                            Adjusting = oldAdjusting;
                        }
                    }
                }
            }
        }
    }
}
