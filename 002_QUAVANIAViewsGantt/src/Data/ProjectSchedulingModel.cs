/*
 * Extends the simple Gantt model with automatic rescheduling. Setters and the activity,
 * constraint, reservation, resource and calendar change handlers call InvalidateSchedule, which
 * marks the schedule invalid and calls Schedule. Schedule works only when the schedule is invalid,
 * no computation is running, no session is open and the model isn't loading. It then runs the
 * Scheduler inside a BeginUpdate/EndUpdate bracket flagged by _computingSchedule. Sessions nest as
 * a counter: the Begin calls increment it, and the End calls decrement it and schedule at zero.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Gantt.Data
{
    [Description("Represents a Gantt data model with automatic project scheduling capabilities.")]
    public class ProjectSchedulingModel : SimpleGanttModel
    {
        private bool _automaticResourceLeveling;
        private WorkCalendar _calendar;
        private CalendarCollection _calendars;
        private bool _clearLevelingInfoBeforeLeveling;
        /// <summary>
        /// True from StartSchedule until late in FinishSchedule. While set, InvalidateSchedule and
        /// Schedule do nothing, change events are marked Synthetic, and BeginUpdate/EndUpdate leave
        /// the session counter alone.
        /// </summary>
        internal bool _computingSchedule;
        private bool _multipleCriticalPath;
        private Scheduler _scheduler;
        /// <summary>
        /// Nesting depth of open schedule sessions; while it is above zero, Schedule returns
        /// without computing.
        /// </summary>
        private int _scheduleSession;
        /// <summary>
        /// When true, Schedule returns at once. InvalidateSchedule and ClearLeveling clear it, and
        /// Schedule sets it again in its finally block, even when the scheduler throws.
        /// </summary>
        private bool _scheduleValid;

        /// <summary>
        /// The model starts valid, so nothing is computed until the first invalidation. The
        /// Standard calendar is subscribed so its edits reschedule, and the two predefined
        /// calendars are added as clones rather than as the static instances.
        /// </summary>
        public ProjectSchedulingModel()
        {
            _calendars = new CalendarCollection(this);
            _scheduleValid = true;
            _automaticResourceLeveling = true;
            _clearLevelingInfoBeforeLeveling = true;
            _scheduler = new Scheduler(this);
            _calendar = new WorkCalendar("Standard", null);
            _calendar.Changed += new EventHandler(CalendarContentChanged);
            _calendars.Add(_calendar);
            _calendars.Add((WorkCalendar)WorkCalendar.NightShift.Clone());
            _calendars.Add((WorkCalendar)WorkCalendar.TwentyFourHours.Clone());
        }

        [GanttProperty(true, false), Category("Leveling"), Description("Turn on or off automatic resource leveling."), DefaultValue(true)]
        public bool AutomaticResourceLeveling
        {
            get { return _automaticResourceLeveling; }
            set
            {
                if (_automaticResourceLeveling != value)
                {
                    _automaticResourceLeveling = value;
                    // Only switching leveling on reschedules; switching it off keeps the current,
                    // possibly leveled, dates until something else invalidates them.
                    if (value)
                        InvalidateSchedule();
                }
            }
        }

        [Category("Schedule"), Description("The calendar defining the working and nonworking times."), GanttProperty(true, false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), TypeConverter(typeof(BaseCalendarsTypeConverter))]
        public WorkCalendar Calendar
        {
            get
            {
                return _calendar;
            }
            set
            {
                // The checks run in order: null, then membership in BaseCalendars, then
                // base-calendar status, each with its own ArgumentException.
                if (value == null)
                    throw new ArgumentException("Project calendar cannot be null");
                if (!_calendars.Contains(value))
                    throw new ArgumentException("Calendar must be in the list of base calendars of the model");
                if (!value.IsBaseCalendar)
                    throw new ArgumentException("Project calendar must be a base calendar");
                // A predefined calendar is replaced by its clone, so the model subscribes to and
                // holds the copy.
                if (value.IsPredefinedCalendar)
                    value = (WorkCalendar)value.Clone();
                // The comparison is by reference, so assigning the current calendar again does
                // nothing. Otherwise the Changed handler moves from the old calendar to the new
                // one, and OnCalendarChanged reschedules.
                if (!Object.ReferenceEquals(_calendar, value))
                {
                    if (_calendar != null)
                        _calendar.Changed -= new EventHandler(CalendarContentChanged);
                    _calendar = value;
                    if (_calendar != null)
                        _calendar.Changed += new EventHandler(CalendarContentChanged);
                    OnCalendarChanged(EventArgs.Empty);
                }
            }
        }

        [Category("Leveling"), Description("Indicates whether the scheduling should clear leveling delays before leveling or not."), GanttProperty(true, false), DefaultValue(true)]
        public bool ClearDelaysBeforeLeveling
        {
            get { return _clearLevelingInfoBeforeLeveling; }
            set { _clearLevelingInfoBeforeLeveling = value; }
        }

        /// <summary>
        /// DateTime.MinValue is the "no date" sentinel, compared against constraint dates and
        /// placed in leveling progress when there is no error.
        /// </summary>
        public static readonly DateTime DateUnknown = DateTime.MinValue;

        [Description("The maximum slack allowed before an activity becomes critical"), Category("Schedule"), GanttProperty(true, false)]
        public TimeSpan CriticalSlackThreshold
        {
            get
            {
                return _criticalThreshold;
            }
            set
            {
                // Any change reschedules; together with ShouldSerialize and Reset below, zero is
                // treated as the default.
                if (_criticalThreshold != value)
                {
                    _criticalThreshold = value;
                    InvalidateSchedule();
                }
            }
        }

        private TimeSpan _criticalThreshold = TimeSpan.Zero;

        /// <summary>
        /// When true, Schedule returns immediately, so computed dates are never written.
        /// </summary>
        public bool UseDatesAndDurationFromDataSet { get; set; }

        public bool IgnoreConstraintViolated { get; set; }

        [Description("The number of days per month for edition and display"), Category("Schedule"), GanttProperty(true, false), DefaultValue(20.0)]
        public double DaysPerMonth
        {
            get
            {
                return _dayspermonth;
            }
            // Unlike the schedule settings, this setter and the two below do not invalidate the
            // schedule. The defaults fit together: 480 minutes is 8 hours a day, and 2400 minutes
            // is 5 × 480 per week.
            set
            {
                if (_dayspermonth != value)
                    _dayspermonth = value;
            }
        }

        private double _dayspermonth = 20;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), GanttProperty(true, false)]
        public DateTime EndDate
        {
            get { return _endDate; }
        }

        /// <summary>
        /// Starts as today's date with no time part and changes only through SetEndDate.
        /// </summary>
        DateTime _endDate = DateTime.Now.Date;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), GanttProperty(false, false)]
        public bool InScheduleSession
        {
            get { return _scheduleSession > 0; }
        }

        [Description("The number of minutes per days for edition and display"), Category("Schedule"), GanttProperty(true, false), DefaultValue(480.0)]
        public double MinutesPerDay
        {
            get
            {
                return _minutesperday;
            }
            set
            {
                if (_minutesperday != value)
                    _minutesperday = value;
            }
        }

        private double _minutesperday = 480;

        [GanttProperty(true, false), DefaultValue(2400.0), Category("Schedule"), Description("The number of minutes per week for edition and display")]
        public double MinutesPerWeek
        {
            get
            {
                return _minutesperweek;
            }
            set
            {
                if (_minutesperweek != value)
                    _minutesperweek = value;
            }
        }

        private double _minutesperweek = 2400;

        [GanttProperty(true, false), DefaultValue(false), Description("Indicates whether the model computes one or several critical paths"), Category("Schedule")]
        public bool MultipleCriticalPath
        {
            get
            {
                return _multipleCriticalPath;
            }
            set
            {
                if (_multipleCriticalPath != value)
                {
                    _multipleCriticalPath = value;
                    InvalidateSchedule();
                }
            }
        }

        [Category("Schedule"), Description("The start date of the project"), GanttProperty(true, false)]
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    InvalidateSchedule();
                }
            }
        }

        [Category("Schedule"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public CalendarCollection BaseCalendars
        {
            get { return _calendars; }
        }

        [Category("Schedule"), Description("Invoked when the  computation of the schedule starts")]
        public event EventHandler BeginSchedule;

        [Description("Invoked when the Calendar property has changed on the model"), Category("PropertyChanged")]
        public event EventHandler CalendarChanged;

        [Category("Schedule"), Description("Invoked when the  computation of the schedule is finished")]
        public event EventHandler EndSchedule;

        [Description("Event fired to indicate a progress during resource leveling"), Category("Schedule")]
        public event LevelingProgressEventHandler LevelingProgress;

        /// <summary>
        /// Defaults to today's date with the time stripped; the StartDate setter reschedules when
        /// it changes. While _loading is true, Schedule does nothing.
        /// </summary>
        internal DateTime _startDate = DateTime.Now.Date;
        internal bool _leveling;
        internal bool _loading;

        /// <summary>
        /// The session opens before base initialization, so changes made during init don't
        /// schedule; EndInit reverses the order.
        /// </summary>
        public override void BeginInit()
        {
            BeginScheduleSession();
            base.BeginInit();
        }

        public void BeginScheduleSession()
        {
            _scheduleSession++;
        }

        /// <summary>
        /// StartSchedule calls this after setting _computingSchedule, and FinishSchedule calls
        /// EndUpdate before clearing it. So the scheduler's own bracket never touches the session
        /// counter, and the count stays balanced.
        /// </summary>
        public override void BeginUpdate()
        {
            base.BeginUpdate();
            if (!_computingSchedule)
                BeginScheduleSession();
        }

        /// <summary>
        /// Raised by edits to the project calendar; it throws if that calendar was removed from
        /// BaseCalendars, otherwise it reschedules.
        /// </summary>
        private void CalendarContentChanged(object sender, EventArgs e)
        {
            if (!BaseCalendars.Contains(Calendar))
                throw new ArgumentException("calendar of model must be in the BaseCalendars list");
            InvalidateSchedule();
        }

        /// <summary>
        /// Forces one run with leveling off and delay clearing on. With automatic leveling on, the
        /// schedule is left invalid so the next Schedule call levels again; with it off, the
        /// unleveled result counts as valid.
        /// </summary>
        public void ClearLeveling()
        {
            if (!_computingSchedule)
            {
                _scheduleValid = false;
                Schedule(false, true);
                _scheduleValid = !AutomaticResourceLeveling;
            }
        }

        public override void EndInit()
        {
            // Base initialization finishes first, so the Schedule triggered when the session
            // closes sees a fully initialized model.
            base.EndInit();
            EndScheduleSession();
        }

        /// <summary>
        /// Extra End calls clamp the counter at zero. For example, Begin, Begin, End leaves 1 and
        /// no scheduling; the next End reaches 0 and calls Schedule, which does nothing if the
        /// schedule is still valid.
        /// </summary>
        public void EndScheduleSession()
        {
            _scheduleSession--;
            if (_scheduleSession <= 0)
            {
                _scheduleSession = 0;
                Schedule();
            }
        }

        public override void EndUpdate()
        {
            base.EndUpdate();
            if (!_computingSchedule)
                EndScheduleSession();
        }

        /// <summary>
        /// EndUpdate runs while _computingSchedule is still true, so it skips the session counter.
        /// The flag clears before EndSchedule fires, so changes made by handlers reschedule
        /// normally.
        /// </summary>
        private void FinishSchedule()
        {
            _scheduler.End();
            EndUpdate();
            _computingSchedule = false;
            OnEndSchedule(EventArgs.Empty);
        }

        /// <summary>
        /// Ignored during computation, so changes the scheduler makes to the model don't start
        /// another run.
        /// </summary>
        public void InvalidateSchedule()
        {
            if (!_computingSchedule)
            {
                _scheduleValid = false;
                Schedule();
            }
        }

        public override IActivity NewActivity()
        {
            return new SchedulingActivity(this);
        }

        /// <summary>
        /// The casts require the Scheduling activity and resource types; other implementations
        /// throw InvalidCastException.
        /// </summary>
        public override IConstraint NewConstraint(IActivity fromActivity, IActivity toActivity, ConstraintType type)
        {
            return new SchedulingConstraint(this, (SchedulingActivity)fromActivity, (SchedulingActivity)toActivity, type);
        }

        public override IReservation NewReservation(IActivity activity, IResource resource)
        {
            return new SchedulingReservation(this, (SchedulingActivity)activity, (SchedulingResource)resource);
        }

        public override IResource NewResource()
        {
            return new SchedulingResource(this);
        }

        protected internal override void OnActivitiesChanged(ActivitiesChangeEventArgs e)
        {
            // Events produced during computation are marked Synthetic and still reach the base
            // handlers, but they cause no rescheduling.
            if (_computingSchedule)
                e.Synthetic = true;
            base.OnActivitiesChanged(e);
            if (_computingSchedule)
                return;
            switch (e.Action)
            {
                case ActivitiesAction.Add:
                    InvalidateSchedule();
                    break;
                case ActivitiesAction.Remove:
                    InvalidateSchedule();
                    break;
                case ActivitiesAction.Change:
                    SchedulingActivity activity = e.Activity as SchedulingActivity;
                    if (e.Property == "Constraint")
                    {
                        // A new constraint type reschedules when it is ASAP/ALAP or a constraint
                        // date is already set. A date-based type with DateUnknown waits for its
                        // date.
                        ActivityConstraintType constraintType = (ActivityConstraintType)e.Value;
                        if (constraintType == ActivityConstraintType.AsLateAsPossible ||
                            constraintType == ActivityConstraintType.AsSoonAsPossible ||
                            activity.ConstraintDate != DateUnknown)
                            InvalidateSchedule();
                    }
                    else if (e.Property == "ConstraintDate")
                    {
                        // A date change matters only under a date-based constraint; ASAP and ALAP
                        // ignore the date.
                        ActivityConstraintType constraintType = activity.Constraint;
                        if (constraintType != ActivityConstraintType.AsLateAsPossible && constraintType != ActivityConstraintType.AsSoonAsPossible)
                            InvalidateSchedule();
                    }
                    else if ((e.Property == "Priority" && AutomaticResourceLeveling) ||
                    e.Property == "Milestone" ||
                    (e.Property == "LevelingDelay" && activity.CanDelay()) ||
                    e.Property == "Duration" || e.Property == "Calendar" ||
                    e.Property == "ActualStartTime" || e.Property == "ActualDuration" || e.Property == "ActualEndTime" ||
                    ((e.TimeEvent && activity.IsStarted)))
                    {
                        InvalidateSchedule();
                    }
                    else if (e.Property == "WorkComplete")
                    {
                        // The boxed values must be floats. Only transitions to or from zero
                        // reschedule: 0 → 0.3 and 0.5 → 0 do, but 0.3 → 0.6 does not.
                        float oldWorkComplete = (float)e.OldValue;
                        float newWorkComplete = (float)e.Value;
                        if (oldWorkComplete == 0.0F || newWorkComplete == 0.0F)
                            InvalidateSchedule();
                    }
                    break;
                case ActivitiesAction.Clear:
                    InvalidateSchedule();
                    break;
                // Reordering activities leaves the schedule untouched.
                case ActivitiesAction.Move:
                    break;
            }
        }

        protected virtual void OnBeginSchedule(EventArgs e)
        {
            if (BeginSchedule != null)
                BeginSchedule(this, e);
        }

        /// <summary>
        /// The session defers the schedule that InvalidateSchedule would run, so CalendarChanged
        /// handlers see the new calendar before rescheduling. The finally block then schedules
        /// once, even if a handler throws.
        /// </summary>
        protected virtual void OnCalendarChanged(EventArgs e)
        {
            try
            {
                BeginScheduleSession();
                InvalidateSchedule();
                if (CalendarChanged != null)
                    CalendarChanged(this, EventArgs.Empty);
            }
            finally
            {
                EndScheduleSession();
            }
        }

        protected internal override void OnConstraintsChanged(ConstraintsChangeEventArgs e)
        {
            if (_computingSchedule)
                e.Synthetic = true;
            base.OnConstraintsChanged(e);
            switch (e.Action)
            {
                case ConstraintsAction.Add:
                    // If scheduling with the new constraints throws BadConstraintPathException,
                    // the added constraints are removed again instead of the exception
                    // propagating.
                    try
                    {
                        InvalidateSchedule();
                    }
                    catch (BadConstraintPathException)
                    {
                        Constraints.RemoveRange(e.Constraints);
                    }
                    break;
                case ConstraintsAction.Change:
                    // Changes are checked only on the first constraint in the event, and only when
                    // both of its activities belong to the model; only Type, Lag and LagFormat
                    // reschedule.
                    if (e.Constraints.Length > 0 && e.Constraints[0].FromActivity.IsInModel && e.Constraints[0].ToActivity.IsInModel)
                    if (e.Property == "Type" || e.Property == "Lag" || e.Property == "LagFormat")
                        InvalidateSchedule();
                    break;
            }
        }

        protected virtual void OnEndSchedule(EventArgs e)
        {
            if (EndSchedule != null)
                EndSchedule(this, e);
        }

        internal void OnLeveling(float percent)
        {
            OnLeveling(percent, false, DateUnknown, null);
        }

        /// <summary>
        /// One shared args object is refilled per call: Skip is reset, and the date is kept only
        /// for errors. The resource is cleared after the handlers return, so the args hold no
        /// reference between raises; the handlers' Skip is returned to the caller.
        /// </summary>
        internal bool OnLeveling(float percent, bool error, DateTime errorDate, IResource resource)
        {
            _progressEvent.error = error;
            _progressEvent.Skip = false;
            _progressEvent.date = error ? errorDate : DateUnknown;
            _progressEvent.progress = percent;
            _progressEvent.resource = resource;
            OnLevelingProgress(_progressEvent);
            _progressEvent.resource = null;
            return _progressEvent.Skip;
        }

        protected virtual void OnLevelingProgress(LevelingProgressEventArgs e)
        {
            if (LevelingProgress != null)
                LevelingProgress(this, e);
        }

        /// <summary>
        /// Created once with progress 100; OnLeveling overwrites each field before every raise.
        /// </summary>
        private readonly LevelingProgressEventArgs _progressEvent = new LevelingProgressEventArgs(100);

        protected internal override void OnReservationsChanged(ReservationsChangeEventArgs e)
        {
            if (_computingSchedule)
                e.Synthetic = true;
            base.OnReservationsChanged(e);
            switch (e.Action)
            {
                case ReservationsAction.Add:
                    InvalidateSchedule();
                    break;
                case ReservationsAction.Change:
                    // Only the first reservation is checked, and only when its resource and
                    // activity are both in the model; only Units and Resource reschedule.
                    if (e.Reservations.Length > 0 && e.Reservations[0].Resource.IsInModel && e.Reservations[0].Activity.IsInModel)
                    if (e.Property == "Units" || e.Property == "Resource")
                        InvalidateSchedule();
                    break;
                case ReservationsAction.Remove:
                    InvalidateSchedule();
                    break;
            }
        }

        protected internal override void OnResourcesChanged(ResourcesChangeEventArgs e)
        {
            if (_computingSchedule)
                e.Synthetic = true;
            base.OnResourcesChanged(e);
            switch (e.Action)
            {
                case ResourcesAction.Add:
                    InvalidateSchedule();
                    break;
                case ResourcesAction.ChangeProperty:
                    // Only Calendar, MaxUnits and Type changes reschedule; other resource
                    // properties leave dates as they are.
                    if (e.Property == "Calendar" || e.Property == "MaxUnits" || e.Property == "Type")
                        InvalidateSchedule();
                    break;
                case ResourcesAction.Remove:
                    InvalidateSchedule();
                    break;
            }
        }

        private void ResetCriticalSlackThreshold()
        {
            CriticalSlackThreshold = TimeSpan.Zero;
        }

        /// <summary>
        /// The update bracket opens a session, so the per-activity baseline saves defer scheduling,
        /// and at most one Schedule runs at EndUpdate.
        /// </summary>
        public void SaveBaseline()
        {
            BeginUpdate();
            foreach (SchedulingActivity activity in Activities)
                activity.SaveBaseline();
            EndUpdate();
        }

        public void Schedule()
        {
            // Both arguments follow the settings: with leveling and clearing on this is (true,
            // true); with automatic leveling off it is (false, false) whatever
            // ClearDelaysBeforeLeveling holds.
            Schedule(AutomaticResourceLeveling, AutomaticResourceLeveling && ClearDelaysBeforeLeveling);
        }

        /// <summary>
        /// The dataset flag is checked before the validity, computing, session and loading guards.
        /// Clearing runs before the critical path, and leveling runs after it. The finally block
        /// closes the bracket and marks the schedule valid even on failure, so a failed run isn't
        /// retried until the next invalidation.
        /// </summary>
        public void Schedule(bool leveling, bool clearDelays)
        {
            if (UseDatesAndDurationFromDataSet)
                return;
            if (_scheduleValid || _computingSchedule || InScheduleSession || _loading)
                return;
            StartSchedule();
            try
            {
                if (clearDelays)
                    _scheduler.ClearLeveling();
                _scheduler.ComputeCriticalPath(!leveling);
                if (leveling)
                    _scheduler.LevelResources();
            }
            finally
            {
                FinishSchedule();
                _scheduleValid = true;
            }
        }

        internal void SetEndDate(DateTime date)
        {
            if (_endDate != date)
                _endDate = date;
        }

        /// <summary>
        /// Designer serialization convention: the value is written only when it differs from
        /// TimeSpan.Zero, which ResetCriticalSlackThreshold restores.
        /// </summary>
        private bool ShouldSerializeCriticalSlackThreshold()
        {
            return CriticalSlackThreshold != TimeSpan.Zero;
        }

        /// <summary>
        /// The flag is set before BeginSchedule fires and before BeginUpdate. That way,
        /// invalidations from handlers are ignored and BeginUpdate doesn't open a session; the
        /// scheduler is initialized last.
        /// </summary>
        private void StartSchedule()
        {
            _computingSchedule = true;
            OnBeginSchedule(EventArgs.Empty);
            BeginUpdate();
            _scheduler.Init();
        }
    }
}
