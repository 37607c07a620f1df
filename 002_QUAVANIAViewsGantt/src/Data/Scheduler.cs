/*
 * Computes a critical-path schedule for a tree of activities linked by start and end constraints,
 * and can also level over-allocated work resources by adding leveling delays. ComputeCriticalPath
 * runs a forward pass that sets early dates, recursing through predecessors and children with a
 * cycle check. It then runs a backward pass from the project end that sets late dates, repeats the
 * forward pass when as-late-as-possible activities were met, and finally writes dates and slack
 * into every activity. LevelResources sweeps time points in start order, delays one activity
 * whenever a resource's summed demand exceeds its capacity, and recomputes early dates only for
 * the activities that delay invalidated. Hashtables keyed by activity act as per-pass visited
 * sets, as caches of constraints and of transitive predecessor and successor closures, and as the
 * invalidated set; Init and End clear the constraint caches.
 */
using System;
using System.Collections;

namespace QUAVANIA.Views.Gantt.Data
{
    /// <summary>
    /// The passes share its hashtables and the _partialEarlyStartComputation flag, so one pass must
    /// finish before another starts; most passes clear their visited sets in finally blocks.
    /// </summary>
    internal sealed class Scheduler
    {
        private ProjectSchedulingModel _model;
        /// <summary>
        /// When true, ComputeEarlyStart recomputes only activities in _invalidatedActivities, skips
        /// the cycle check, and copies the new dates into StartTime and EndTime at once.
        /// </summary>
        private bool _partialEarlyStartComputation;
        /// <summary>
        /// Running maximum of early finishes, reset to the model start date at the start of each
        /// forward pass; the backward pass uses it as the default latest finish.
        /// </summary>
        public DateTime _projectEnd;

        /// <summary>
        /// Activities on the current forward recursion path; meeting one of them again means the
        /// constraints form a cycle.
        /// </summary>
        private Hashtable _computed = new Hashtable();
        /// <summary>
        /// Maps each activity to an array of every activity reachable through its children and
        /// incoming constraints, transitively; filled by ComputePredecessors.
        /// </summary>
        private Hashtable _cumululatedPredecessors = new Hashtable();
        /// <summary>
        /// Maps each activity to an array of every activity reachable through its children and
        /// outgoing constraints, transitively; filled by ComputeSucessors.
        /// </summary>
        private Hashtable _cumululatedSucessors = new Hashtable();
        /// <summary>
        /// Visited set of the forward pass, so each activity is computed once per pass however many
        /// successors reach it.
        /// </summary>
        private Hashtable _earlyStartComputed = new Hashtable();
        /// <summary>
        /// Cache of outgoing constraints per activity, merged with those of all its ancestors; kept
        /// until Init or End clears it.
        /// </summary>
        private Hashtable _fromConstraints = new Hashtable();
        /// <summary>
        /// Pre-order number of every activity from InitLeveling; used by LevelingComparer as the
        /// final tie-breaker.
        /// </summary>
        private Hashtable _IDS = new Hashtable();
        /// <summary>
        /// Activities whose early dates must be recomputed during leveling, together with their
        /// ancestors; each activity maps to itself.
        /// </summary>
        private Hashtable _invalidatedActivities = new Hashtable();
        /// <summary>
        /// Visited set of the backward pass.
        /// </summary>
        private Hashtable _lateFinishComputed = new Hashtable();
        /// <summary>
        /// Cache of incoming constraints per activity, merged with those of all its ancestors.
        /// </summary>
        private Hashtable _toConstraints = new Hashtable();
        
        public Scheduler(ProjectSchedulingModel model)
        {
            _model = model;
        }

        private WorkCalendar Calendar
        {
            get
            {
                return _model.Calendar;
            }
        }

        #region Methods
        /// <summary>
        /// Tells whether activity a may still be pushed past time t. CanDelay must allow it. A
        /// FinishNoLaterThan activity may move only while its latest start, found by removing its
        /// duration from the constraint date (a milestone uses the date itself), is strictly after
        /// t. A StartNoLaterThan activity compares the constraint date with t in the same way. For
        /// example, if removing the duration gives 10:00, t = 09:00 returns true but t = 10:00
        /// returns false. Any other constraint allows the delay.
        /// </summary>
        static bool CanLevel(SchedulingActivity a, DateTime t)
        {
            if(!a.CanDelay())
            {
                return false;
            }

            switch(a.Constraint)
            {
                case ActivityConstraintType.FinishNoLaterThan:
                    DateTime finish = (a.Duration.Ticks == 0)? a.ConstraintDate : a.RemoveWorkDuration(a.ConstraintDate, a.Duration);
                    return (finish > t);
                case ActivityConstraintType.StartNoLaterThan:
                    return (a.ConstraintDate > t);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Resets the leveling delay of every activity in the tree to zero.
        /// </summary>
        public void ClearLeveling()
        {
            IActivityCollection activities = _model.Activities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                ClearLeveling(activities[j]);
            }
        }

        /// <summary>
        /// Recurses depth-first into children, so summaries and leaves at any depth are reset.
        /// </summary>
        private static void ClearLeveling(IActivity activity)
        {
            ((SchedulingActivity)activity).LevelingDelay = TimeSpan.Zero;
            IActivityCollection childs = activity.ChildActivities;
            for(int i = childs.Count, j = 0; j < i; j++)
            {
                ClearLeveling(childs[j]);
            }
        }

        /// <summary>
        /// The order matters. The second forward pass reads late dates of as-late-as-possible
        /// predecessors and children, so it can only run after ComputeLateFinish. Schedule comes
        /// last because it copies the finished early or late dates into each activity and derives
        /// slack from them.
        /// </summary>
        public void ComputeCriticalPath(bool doAsLate)
        {
            bool doItAgain = ComputeEarlyStart(false);
            ComputeLateFinish();
            if(doItAgain)
            {
                ComputeEarlyStart(true);
            }
            Schedule();
        }

        /// <summary>
        /// Runs one forward pass over all roots and returns true when any activity met an
        /// as-late-as-possible predecessor or child. The visited sets are cleared before and, in
        /// the finally block, after the pass, so a BadConstraintPathException leaves no stale marks
        /// behind.
        /// </summary>
        bool ComputeEarlyStart(bool secondPass)
        {
            bool hasAsLate;
            bool result = false;
            _computed.Clear();
            _earlyStartComputed.Clear();
            try
            {
                // Starts the project end at the model start so that the maximum taken in the
                // per-activity method begins fresh each pass.
                _projectEnd = _model.StartDate;
                IActivityCollection activities = _model.Activities;
                for(int i = activities.Count, j = 0; j < i; j++)
                {
                    // The call comes before "|| result" so that every root is still computed after
                    // result becomes true; the reverse order would short-circuit and skip them.
                    result = ComputeEarlyStart((SchedulingActivity)activities[j], secondPass) || result;
                }
                hasAsLate = result;
            }
            finally
            {
                _computed.Clear();
                _earlyStartComputed.Clear();
            }

            return hasAsLate;
        }

        /// <summary>
        /// Computes early start and finish for one activity after computing everything it depends
        /// on, and returns whether an as-late-as-possible activity was found among those it
        /// recursed into. asLateAsPossible selects the second pass, in which such activities
        /// contribute their late dates.
        /// </summary>
        bool ComputeEarlyStart(SchedulingActivity a, bool asLateAsPossible)
        {
            // A second visit in the same pass returns false at once and leaves the stored dates
            // alone; callers also check the predecessor's own constraint directly.
            if(EarlyStartComputed(a))
            {
                return false;
            }
            
            // In partial mode an activity outside the invalidated set keeps its current dates and
            // is only marked as visited.
            if(_partialEarlyStartComputation)
            {
                if(_invalidatedActivities[a] == null)
                {
                    SetEarlyStartComputed(a);
                    return false;
                }
            }
            
            bool hasAsLatePred = false;
            // The cycle check runs only in full passes; partial passes during leveling reuse the
            // closures built there instead.
            if(!_partialEarlyStartComputation)
            {
                if(IsComputing(a))
                {
                    throw new BadConstraintPathException("Cyclic constraint path detected.");
                }
                SetComputing(a, true);
            }
            
            // Starting from MaxValue and MinValue lets the min and max below pick up the first
            // bound found; a summary with no children keeps these extremes.
            DateTime start = DateTime.MaxValue;
            DateTime finish = DateTime.MinValue;
            // A summary spans from its earliest child start to its latest child finish; its own
            // constraints are not applied here.
            if(a.IsSummary)
            {
                IActivityCollection children = a.ChildActivities;
            
                for(int i = children.Count, j = 0; j < i; j++)
                {
                    SchedulingActivity child = (SchedulingActivity)children[j];
                    // The recursive call comes first in the expression, so every child is computed
                    // even after hasAsLatePred is already true.
                    hasAsLatePred = ComputeEarlyStart(child, asLateAsPossible) || hasAsLatePred || child.Constraint == ActivityConstraintType.AsLateAsPossible;
                    // Only in the second pass does an as-late child count with its late dates;
                    // otherwise its leveled early start and early finish are used.
                    if(asLateAsPossible && (child.Constraint == ActivityConstraintType.AsLateAsPossible))
                    {
                        DateTime t = child.LateStart;
                        if(t < start)
                        {
                            start = t;
                        }
                        t = child.LateFinish;
                        if(t > finish)
                        {
                            finish = t;
                        }
                    }
                    else
                    {
                        DateTime t = child.LeveledEarlyStart;
                        if(t < start)
                        {
                            start = t;
                        }
                        t = child.EarlyFinish;
                        if(t > finish)
                        {
                            finish = t;
                        }
                    }
                }
            }
            else
            {
                // A milestone has zero duration and is not moved to the next working time.
                bool isMilestone = (a.Duration.Ticks == 0);

                // Incoming constraints include those of every ancestor, so a constraint on a
                // summary also binds each of its descendants.
                SchedulingConstraint[] constraints = GetToConstraints(a);
                int constraintCount = constraints.Length;
                // Seeds the bounds before predecessors are applied. As-soon and as-late activities
                // without predecessors start at the project start (the next working time for
                // non-milestones), while those with predecessors start from MinValue so that only
                // the predecessors decide. The no-later-than kinds always seed from the project
                // start. The remaining kinds seed MinValue, so only predecessors and the
                // ApplyConstraintStart and ApplyConstraintEnd calls below set their dates.
                switch(a.Constraint)
                {
                    case ActivityConstraintType.AsSoonAsPossible:
                    case ActivityConstraintType.AsLateAsPossible:
                        if(constraintCount == 0)
                        {
                            start = isMilestone? _model.StartDate : a.NextWorkingTime(_model.StartDate);
                            finish = a.AddWorkDuration(start, a.Duration);
                        }
                        else
                        {
                            start = DateTime.MinValue;
                            finish = DateTime.MinValue;
                        }
                        break;
                    case ActivityConstraintType.StartNoLaterThan:
                        start = isMilestone? _model.StartDate : a.NextWorkingTime(_model.StartDate);
                        finish = a.AddWorkDuration(start, a.Duration);
                        break;
                    case ActivityConstraintType.FinishNoLaterThan:
                        start = isMilestone? _model.StartDate : a.NextWorkingTime(_model.StartDate);
                        finish = a.AddWorkDuration(start, a.Duration);
                        break;
                    case ActivityConstraintType.FinishNoEarlierThan:
                    case ActivityConstraintType.StartNoEarlierThan:
                    case ActivityConstraintType.FinishOn:
                    case ActivityConstraintType.StartOn:
                        start = DateTime.MinValue;
                        finish = DateTime.MinValue;
                        break;
                }

                // Each predecessor can only raise start and finish, so the result is the latest
                // bound over all incoming constraints.
                for(int i = 0; i < constraintCount; i++)
                {
                    DateTime newStart;
                    DateTime newFinish;

                    SchedulingConstraint constraint = constraints[i];
                    SchedulingActivity pred = (SchedulingActivity)constraint.FromActivity;
                    ConstraintType type = constraint.Type;
                    // The predecessor is computed first so that its dates are current when they
                    // are read below.
                    hasAsLatePred = ComputeEarlyStart(pred, asLateAsPossible) || hasAsLatePred;
                    bool predIsAsLate = pred.Constraint == ActivityConstraintType.AsLateAsPossible;
                    hasAsLatePred = hasAsLatePred || (predIsAsLate == true);
                    // In the second pass, as-late predecessors contribute their late dates,
                    // because Schedule will place them at those dates.
                    if (asLateAsPossible && (predIsAsLate == true))
                    {
                        switch (type)
                        {
                            case ConstraintType.StartToStart:
                                // Start-to-start: the predecessor's start plus lag, moved to
                                // working time, bounds the start, and that start plus the duration
                                // bounds the finish.
                                newStart = constraint.AddLag(pred.LateStart);
                                newStart = isMilestone ? newStart : a.NextWorkingTime(newStart);
                                if (newStart > start)
                                {
                                    start = newStart;
                                }
                                newFinish = a.AddWorkDuration(newStart, a.Duration);
                                if (newFinish > finish)
                                {
                                    finish = newFinish;
                                }
                                break;
                            case ConstraintType.StartToEnd:
                                // Start-to-end: the predecessor's start plus lag bounds the
                                // finish, and removing the duration from it bounds the start.
                                newStart = constraint.AddLag(pred.LateStart);
                                finish = TimeUtil.Max(finish, newStart);
                                start = TimeUtil.Max(start, a.RemoveWorkDuration(newStart, a.Duration));
                                break;
                            case ConstraintType.EndToStart:
                                // End-to-start: the lag is added only when non-zero. The
                                // predecessor's finish, moved to the next working time, bounds the
                                // start, and adding the duration gives the finish bound.
                                newFinish = (constraint.Lag != 0) ? constraint.AddLag(pred.LateFinish) : pred.LateFinish;
                                newFinish = isMilestone ? newFinish : a.NextWorkingTime(newFinish);
                                if (newFinish > start)
                                {
                                    start = newFinish;
                                }
                                newFinish = a.AddWorkDuration(newFinish, a.Duration);
                                if (newFinish > finish)
                                {
                                    finish = newFinish;
                                }
                                break;
                            case ConstraintType.EndToEnd:
                                // End-to-end: the predecessor's finish plus lag bounds the finish,
                                // and the start is derived backwards from it by the duration.
                                newFinish = constraint.AddLag(pred.LateFinish);
                                finish = TimeUtil.Max(finish, newFinish);
                                start = TimeUtil.Max(start, a.RemoveWorkDuration(newFinish, a.Duration));
                                break;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case ConstraintType.StartToStart:
                                // Same four rules as above, but with the predecessor's leveled
                                // early start and early finish.
                                newStart = constraint.AddLag(pred.LeveledEarlyStart);
                                newStart = isMilestone ? newStart : a.NextWorkingTime(newStart);
                                start = TimeUtil.Max(start, newStart);
                                finish = TimeUtil.Max(finish, a.AddWorkDuration(newStart, a.Duration) );
                                break;
                            case ConstraintType.StartToEnd:
                                newStart = constraint.AddLag(pred.LeveledEarlyStart);
                                finish = TimeUtil.Max(finish, newStart);
                                start = TimeUtil.Max(start, a.RemoveWorkDuration(newStart, a.Duration));
                                break;
                            case ConstraintType.EndToStart:
                                // End-to-start again; newStart first holds the start bound and is
                                // then reused for the finish bound.
                                newStart = (constraint.Lag != 0) ? constraint.AddLag(pred.EarlyFinish) : pred.EarlyFinish;
                                newStart = isMilestone ? newStart : a.NextWorkingTime(newStart);
                                if (newStart > start)
                                {
                                    start = newStart;
                                }
                                newStart = a.AddWorkDuration(newStart, a.Duration);
                                if (newStart > finish)
                                {
                                    finish = newStart;
                                }
                                break;
                            case ConstraintType.EndToEnd:
                                newStart = constraint.AddLag(pred.EarlyFinish);
                                finish = TimeUtil.Max(finish, newStart);
                                start = TimeUtil.Max(start, a.RemoveWorkDuration(newStart, a.Duration));
                                break;
                        }
                    }
                }

                // Once started, the actual start overrides every predecessor bound and the finish
                // follows from the duration.
                if(a.IsStarted)
                {
                    start = a.ActualStartTime;
                    finish = a.AddWorkDuration(start, a.Duration);
                }

                // Constraint dates are applied after the predecessor bounds, so they have the last
                // word on start and finish.
                start = a.ApplyConstraintStart(start);
                finish = a.ApplyConstraintEnd(finish);

                // In partial mode, if predecessors now push the start later than the stored early
                // start, that shift already provides part of the leveling delay. The delay is
                // reduced by the shift and clamped at zero. For example, a 3-hour delay with a
                // 2-hour shift leaves 1 hour, and a 5-hour shift leaves zero.
                if(_partialEarlyStartComputation && (start > a.EarlyStart))
                {
                    if(a.LevelingDelay != TimeSpan.Zero)
                    {
                        TimeSpan delayDiff = a.LevelingDelay - (start - a.EarlyStart);
                        if(delayDiff.Ticks < 0)
                        {
                            a.LevelingDelay = TimeSpan.Zero;
                        }
                        else
                        {
                            a.LevelingDelay = delayDiff;
                        }
                    }
                }
                // The finish must also cover the leveling delay: start plus delay, then plus
                // duration in working time. The constraint is applied again afterwards so it still
                // bounds the finish.
                finish = TimeUtil.Max(finish, a.AddWorkDuration(start + a.LevelingDelay, a.Duration));
                finish = a.ApplyConstraintEnd(finish);
            }
            
            // Both summaries and leaves store their results here.
            a.SetEarlyStart(start);
            a.SetEarlyFinish(finish);
            
            // Partial mode copies the new early dates into StartTime and EndTime straight away,
            // because the leveling sweep reads those, and drops the activity from the invalidated
            // set.
            if(_partialEarlyStartComputation)
            {
                ScheduleActivity(a, true);

                _invalidatedActivities.Remove(a);
            }
            
            // Every activity extends the project end, which later seeds the backward pass and the
            // model end date.
            _projectEnd = TimeUtil.Max(_projectEnd, a.EarlyFinish);
            SetEarlyStartComputed(a);
            if(!_partialEarlyStartComputation)
            {
                SetComputing(a, false);
            }
            return hasAsLatePred;
        }

        /// <summary>
        /// Backward pass over all roots; the visited set is cleared before and, in the finally
        /// block, after the pass.
        /// </summary>
        void ComputeLateFinish()
        {
            _lateFinishComputed.Clear();
            try
            {
                IActivityCollection activities = _model.Activities;
                for(int i = activities.Count, j = 0; j < i; j++)
                {
                    ComputeLateFinish((SchedulingActivity)activities[j]);
                }
            }
            finally
            {
                _lateFinishComputed.Clear();
            }
        }

        /// <summary>
        /// Computes late start and finish for one activity after all its successors, and only once
        /// per pass.
        /// </summary>
        void ComputeLateFinish(SchedulingActivity a)
        {
            if(LateFinishComputed(a) == false)
            {
                DateTime newFinish = DateTime.MinValue;
                DateTime newStart = DateTime.MaxValue;
                // A summary's late dates span its children's latest late finish and earliest late
                // start.
                if(a.IsSummary)
                {
                    newFinish = DateTime.MinValue;
                    newStart = DateTime.MaxValue;
                    IActivityCollection children = a.ChildActivities;
                    for(int i = children.Count, j = 0; j < i; j++)
                    {
                        SchedulingActivity child = (SchedulingActivity)children[j];
                        ComputeLateFinish(child);
                        newFinish = TimeUtil.Max(child.LateFinish, newFinish);
                        newStart = TimeUtil.Min(child.LateStart, newStart);
                    }
                }
                else
                {
                    // Outgoing constraints include those inherited from every ancestor.
                    SchedulingConstraint[] constraints = GetFromConstraints(a);
                    int constraintCount = constraints.Length;

                    bool noDuration = (a.Duration == TimeSpan.Zero);
                    // The default latest finish is the project end. With MultipleCriticalPath, an
                    // activity with no successors uses its own early finish instead, so each chain
                    // end is bounded by its own finish rather than by the project's.
                    DateTime start = (_model.MultipleCriticalPath && (constraintCount == 0))? a.EarlyFinish : _projectEnd;
                    // Derives the default latest start by removing the duration; a milestone keeps
                    // the same instant.
                    newStart = noDuration ? start : a.RemoveWorkDuration(start, a.Duration );
                    newFinish = start;
                    
                    for(int i = 0; i < constraintCount; i++)
                    {
                        DateTime end;
                        SchedulingConstraint constraint = constraints[i];
                        SchedulingActivity succ = (SchedulingActivity)constraint.ToActivity;
                        ConstraintType type = constraint.Type;
                        // The successor is computed first so that its pre-level late dates are
                        // ready.
                        ComputeLateFinish(succ);
                        switch(type)
                        {
                            case ConstraintType.StartToStart:
                                // Start-to-start: the successor's pre-level late start minus lag,
                                // moved back to the previous working time, bounds the start, and
                                // adding the duration bounds the finish.
                                end = constraint.RemoveLag(succ.PreLevelLateStart);
                                end = noDuration ? end : a.PreviousWorkingTime(end);
                                newStart = TimeUtil.Min(newStart, end);
                                newFinish = TimeUtil.Min(newFinish, a.AddWorkDuration(end, a.Duration));
                                break;
                            case ConstraintType.StartToEnd:
                                // Start-to-end: the successor's pre-level late finish minus lag
                                // bounds the start in the same way.
                                end = constraint.RemoveLag(succ.PreLevelLateFinish);
                                end = noDuration ? end : a.PreviousWorkingTime(end);
                                newStart = TimeUtil.Min(newStart, end);
                                newFinish = TimeUtil.Min(newFinish, a.AddWorkDuration(end, a.Duration));
                                break;
                            case ConstraintType.EndToStart:
                                // End-to-start: the successor's pre-level late start minus lag,
                                // moved back to working time, bounds the finish, and removing the
                                // duration bounds the start.
                                end = constraint.RemoveLag(succ.PreLevelLateStart);
                                end = noDuration ? end : a.PreviousWorkingTime(end);
                                newFinish = TimeUtil.Min(newFinish, end);
                                newStart = TimeUtil.Min(newStart, a.RemoveWorkDuration(end, a.Duration));
                                break;
                            case ConstraintType.EndToEnd:
                                // End-to-end: the successor's pre-level late finish minus lag
                                // bounds the finish; here the value is not moved back to working
                                // time.
                                end = constraint.RemoveLag(succ.PreLevelLateFinish);
                                newFinish = TimeUtil.Min(newFinish, end);
                                newStart = TimeUtil.Min(newStart, a.RemoveWorkDuration(end, a.Duration));
                                break;
                        }
                    }
                    
                    // A started activity keeps its actual start as late start. An as-late one also
                    // has its late finish recomputed from that start.
                    if(a.IsStarted)
                    {
                        if(a.Constraint == ActivityConstraintType.AsLateAsPossible)
                        {
                            newFinish = a.AddWorkDuration(a.ActualStartTime, a.Duration);
                        }
                        newStart = a.ActualStartTime;
                    }

                    // A finished activity's late finish is its actual end.
                    if(a.IsFinished)
                    {
                        newFinish = a.ActualEndTime;
                    }

                    newStart = a.ApplyConstraintStart(newStart);
                    newFinish = a.ApplyConstraintEnd(newFinish);
                }
                // Both summaries and leaves store their late dates here.
                a.SetLateFinish(newFinish);
                a.SetLateStart(newStart);
                SetLateFinishComputed(a);
            }
        }

        /// <summary>
        /// Rebuilds the transitive predecessor closure of every activity, starting from the roots.
        /// </summary>
        void ComputePredecessors()
        {
            _cumululatedPredecessors.Clear();
            foreach(IActivity activity in _model.Activities)
            {
                ComputePredecessors(activity);
            }
        }

        /// <summary>
        /// The null check memoises each closure, so shared predecessors are computed once. A child
        /// counts as a predecessor of its summary, and so does everything before that child.
        /// Entries are deduplicated with a linear Contains, so building one list costs quadratic
        /// time in its size.
        /// </summary>
        void ComputePredecessors(IActivity a)
        {
            if(_cumululatedPredecessors[a] == null)
            {
                ArrayList predecessors = new ArrayList();

                foreach(IActivity child in a.ChildActivities)
                {
                    ComputePredecessors(child);
                    if(!predecessors.Contains(child))
                    {
                        predecessors.Add(child);
                    }
                    // Merges the child's own closure into the parent's.
                    foreach(IActivity pred in (SchedulingActivity[])_cumululatedPredecessors[child])
                    {
                        if(!predecessors.Contains(pred))
                        {
                            predecessors.Add(pred);
                        }
                    }
                }

                // Incoming constraints include inherited ones, so an activity also depends on
                // everything before its ancestors.
                SchedulingConstraint[] constraints = GetToConstraints(a);
                for(int i = 0, ie = constraints.Length; i < ie; i++)
                {
                    SchedulingActivity pred = (SchedulingActivity)constraints[i].FromActivity;
                    
                    ComputePredecessors(pred);
                    if(!predecessors.Contains(pred))
                    {
                        predecessors.Add(pred);
                    }
                    foreach(IActivity rpred in (SchedulingActivity[])_cumululatedPredecessors[pred])
                    {
                        if(!predecessors.Contains(rpred))
                        {
                            predecessors.Add(rpred);
                        }
                    }
                }

                // Stored as a typed array so that the SchedulingActivity[] casts at every lookup
                // succeed.
                _cumululatedPredecessors[a] = predecessors.ToArray(typeof(SchedulingActivity));
            }
        }

        /// <summary>
        /// Computes total slack, the critical flag and free slack, using the calendar's working
        /// time between dates.
        /// </summary>
        void ComputeSlack(SchedulingActivity a)
        {
            // As-late activities are placed at their late dates, so their total slack is zero.
            if(a.Constraint == ActivityConstraintType.AsLateAsPossible)
            {
                a.SetTotalSlack(TimeSpan.Zero);
            }
            else
            {
                // Slack is the working time between leveled early and late dates at each end. A
                // started activity uses only the finish slack, because its start is fixed;
                // otherwise the smaller of the two is used.
                TimeSpan startSlack = Calendar.WorkBetween(a.LeveledEarlyStart, a.LateStart);
                TimeSpan finishSlack = Calendar.WorkBetween(a.EarlyFinish, a.LateFinish);
                
                if(a.IsStarted)
                {
                    a.SetTotalSlack(finishSlack);
                }
                else
                {
                    a.SetTotalSlack(TimeUtil.Min(startSlack, finishSlack) );
                }
            }
            
            // A fully complete activity is never critical; otherwise it is critical when total
            // slack is at or below the model threshold, so a zero threshold flags zero or negative
            // slack.
            if(a.WorkComplete == 1.0f)
            {
                a.SetCritical(false);
            }
            else
            {
                a.SetCritical(a.TotalSlack <= _model.CriticalSlackThreshold);
            }

            // Free slack starts at total slack and is cut to the working-time gap before each
            // successor, measured according to the constraint type. For example, if WorkBetween
            // gives 8 hours from this finish plus lag to a successor's start while total slack is
            // 16 hours, free slack becomes 8 hours.
            TimeSpan freeSlack = a.TotalSlack;

            SchedulingConstraint[] constraints = GetFromConstraints(a);
            for(int i = 0, ie = constraints.Length; i < ie; i++)
            {
                SchedulingConstraint constraint = constraints[i];
                SchedulingActivity succ = (SchedulingActivity)constraint.ToActivity;
                switch(constraint.Type)
                {
                    case ConstraintType.StartToStart:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(constraint.AddLag(a.LeveledEarlyStart), succ.LeveledEarlyStart));
                        break;
                    case ConstraintType.StartToEnd:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(constraint.AddLag(a.LeveledEarlyStart), succ.EarlyFinish));
                        break;
                    case ConstraintType.EndToStart:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(constraint.AddLag(a.EarlyFinish), succ.LeveledEarlyStart));
                        break;
                    case ConstraintType.EndToEnd:
                        freeSlack = TimeUtil.Min(freeSlack, Calendar.WorkBetween(constraint.AddLag(a.EarlyFinish), succ.EarlyFinish));
                        break;
                }
            }
            a.SetFreeSlack(freeSlack);

        }

        /// <summary>
        /// Rebuilds the transitive successor closure of every activity, starting from the roots.
        /// </summary>
        void ComputeSucessors()
        {
            _cumululatedSucessors.Clear();
            IActivityCollection activities = _model.Activities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                ComputeSucessors(activities[j]);
            }
        }

        /// <summary>
        /// Mirrors ComputePredecessors over children and outgoing constraints. Children count as
        /// successors of their summary here too, and each closure is memoised.
        /// </summary>
        void ComputeSucessors(IActivity a)
        {
            if(_cumululatedSucessors[a] == null)
            {
                ArrayList sucessors = new ArrayList();

                foreach(IActivity child in a.ChildActivities)
                {
                    ComputeSucessors(child);
                    if(!sucessors.Contains(child))
                    {
                        sucessors.Add(child);
                    }

                    // Merges the child's closure, which the recursive call above has just ensured
                    // exists.
                    SchedulingActivity[] activities = (SchedulingActivity[])_cumululatedSucessors[child];
                    for(int i = activities.Length, j = 0; j < i; j++)
                    {
                        IActivity subChild = activities[j];
                        if(!sucessors.Contains(subChild))
                        {
                            sucessors.Add(subChild);
                        }
                    }
                }

                SchedulingConstraint[] constraints = GetFromConstraints(a);
                for(int i = 0, ie = constraints.Length; i < ie; i++)
                {
                    SchedulingActivity succ = (SchedulingActivity)constraints[i].ToActivity;
                    
                    ComputeSucessors(succ);
                    if(!sucessors.Contains(succ))
                    {
                        sucessors.Add(succ);
                    }

                    // Merges the successor's own closure so the result is transitive.
                    SchedulingActivity[] activities = (SchedulingActivity[])_cumululatedSucessors[succ];
                    for(int j = 0, je = activities.Length; j < je; j++)
                    {
                        IActivity subSucc = activities[j];
                        if(!sucessors.Contains(subSucc))
                        {
                            sucessors.Add(subSucc);
                        }
                    }
                }
                
                // Typed array for the casts in InvalidateEarlyStart and at other lookups.
                _cumululatedSucessors[a] = sucessors.ToArray(typeof(SchedulingActivity));
            }
        }

        bool EarlyStartComputed(IActivity a)
        {
            return _earlyStartComputed[a] != null;
        }

        /// <summary>
        /// Clears the constraint caches and invalidated set after scheduling, pairing with Init.
        /// </summary>
        internal void End()
        {
            _fromConstraints.Clear();
            _toConstraints.Clear();
            _invalidatedActivities.Clear();
        }

        /// <summary>
        /// Drops state that only leveling uses and clears the model's leveling flag; every exit
        /// from LevelResources calls this.
        /// </summary>
        void EndLeveling()
        {
            _IDS.Clear();
            _cumululatedSucessors.Clear();
            _cumululatedPredecessors.Clear();
            _invalidatedActivities.Clear();
            _model._leveling = false;
        }

        /// <summary>
        /// Collects, as a set in which each activity maps to itself, every non-summary,
        /// non-milestone activity that reserves at least one work resource.
        /// </summary>
        Hashtable GetAllLevelingActivities()
        {
            Hashtable result = new Hashtable();
            IActivityCollection activities = _model.Activities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                GetAllLevelingActivities(activities[j], result);
            }
            return result;
        }

        /// <summary>
        /// Walks the whole tree depth-first; a summary is skipped itself, but its children are
        /// still visited.
        /// </summary>
        static void GetAllLevelingActivities(IActivity a, Hashtable result)
        {
            if(!a.IsSummary && !a.Milestone && UseWorkResource(a))
            {
                result[a] = a;
            }
            
            IActivityCollection children = a.ChildActivities;
            for(int i = children.Count, j = 0; j < i; j++)
            {
                GetAllLevelingActivities(children[j], result);
            }
        }

        /// <summary>
        /// Sums the units of every reservation of the activity on this resource, compared by
        /// reference. For example, reservations of 0.5 and 1 units give 1.5, and a resource with no
        /// reservation gives 0.
        /// </summary>
        static float GetDemand(SchedulingActivity a, SchedulingResource resource)
        {
            float result = 0.0f;
            foreach(IReservation r in a.Reservations)
            {
                if(r.Resource == (IResource)resource)
                {
                    result += r.Units;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the activity's own outgoing constraints followed by all inherited from its
        /// ancestors, through the recursive call on Parent. The result is cached until Init or End.
        /// </summary>
        SchedulingConstraint[] GetFromConstraints(IActivity a)
        {
            SchedulingConstraint[] constraints = (SchedulingConstraint[])_fromConstraints[a];
            if(constraints != null)
            {
                return constraints;
            }
            
            ICollection fromConstraints = a.FromConstraints;
            ICollection result;
            // A root has only its own constraints.
            if(a.Parent == null)
            {
                result = fromConstraints;
            }
            else
            {
                SchedulingConstraint[] parentConstraints = GetFromConstraints(a.Parent);
                if(parentConstraints.Length != 0)
                {
                    if(fromConstraints.Count != 0)
                    {
                        // Own constraints are copied first, then the parent's already merged
                        // array.
                        SchedulingConstraint[] combo = new SchedulingConstraint[fromConstraints.Count + parentConstraints.Length];
                        fromConstraints.CopyTo(combo, 0);
                        parentConstraints.CopyTo(combo, fromConstraints.Count);
                        result = combo;
                    }
                    else
                    {
                        result = parentConstraints;
                    }
                }
                else
                {
                    result = fromConstraints;
                }
            }

            // Always copies into a new typed array, so callers get SchedulingConstraint[] whatever
            // collection type the source was.
            SchedulingConstraint[] r = new SchedulingConstraint[result.Count];
            result.CopyTo(r, 0);
            _fromConstraints[a] = r;
                    
            return r;
        }

        /// <summary>
        /// Same as GetFromConstraints for incoming constraints: own ones first, then the
        /// ancestors'.
        /// </summary>
        SchedulingConstraint[] GetToConstraints(IActivity a)
        {
            SchedulingConstraint[] constraints = (SchedulingConstraint[])_toConstraints[a];
            if(constraints != null)
            {
                return constraints;
            }
            
            ICollection toConstraints = a.ToConstraints;
            ICollection result;
            if(a.Parent == null)
            {
                result = toConstraints;
            }
            else
            {
                SchedulingConstraint[] parentConstraints = GetToConstraints(a.Parent);
                if(parentConstraints.Length != 0)
                {
                    if(toConstraints.Count != 0)
                    {
                        IConstraint[] combo = new SchedulingConstraint[toConstraints.Count + parentConstraints.Length];
                        toConstraints.CopyTo(combo, 0);
                        parentConstraints.CopyTo(combo, toConstraints.Count);
                        result = combo;
                    }
                    else
                    {
                        result = parentConstraints;
                    }
                }
                else
                {
                    result = toConstraints;
                }
            }

            SchedulingConstraint[] r = new SchedulingConstraint[result.Count];
            result.CopyTo(r, 0);
            _toConstraints[a] = r;
                    
            return r;
        }

        /// <summary>
        /// Lists every work-type resource, at any depth of the resource tree, that has at least one
        /// reservation; only these are leveled.
        /// </summary>
        SchedulingResource[] GetWorkResources()
        {
            ArrayList result = new ArrayList();
            foreach(SchedulingResource resource in _model.Resources)
            {
                GetWorkResources(resource, result);
            }
            return (SchedulingResource[])result.ToArray(typeof(SchedulingResource));
        }

        /// <summary>
        /// A resource that fails the test is still walked, so its child resources are still
        /// considered.
        /// </summary>
        static void GetWorkResources(SchedulingResource resource, ArrayList list)
        {
            if((resource.Type == ResourceType.Work) && (resource.Reservations.Count != 0))
            {
                list.Add(resource);
            }
            foreach(SchedulingResource child in resource.ChildResources)
            {
                GetWorkResources(child, list);
            }
        }

        /// <summary>
        /// Tells whether any transitive predecessor of a that is itself being leveled starts after
        /// t, meaning the sweep has not reached it yet. It reads the raw _startTime field, and the
        /// closure must already exist from InitLeveling.
        /// </summary>
        bool HasNonLeveledPred(SchedulingActivity a, DateTime t, Hashtable levelingActivities)
        {
            SchedulingActivity[] preds = (SchedulingActivity[])_cumululatedPredecessors[a];
            for(int i = preds.Length, j = 0; j < i; j++)
            {
                SchedulingActivity p = preds[j];
                if( (p._startTime > t) && (levelingActivities[p] != null) )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the constraint caches and invalidated set so that constraint changes since the
        /// last run are seen by the next one.
        /// </summary>
        internal void Init()
        {
            _fromConstraints.Clear();
            _toConstraints.Clear();
            _invalidatedActivities.Clear();
        }

        /// <summary>
        /// Prepares leveling. It sets the model flag, numbers every activity in pre-order, records
        /// pre-leveling dates, and builds the successor and predecessor closures. IsPredecessor,
        /// HasNonLeveledPred and InvalidateEarlyStart need those closures, and LevelingComparer
        /// needs the numbers.
        /// </summary>
        void InitLeveling()
        {
            _model._leveling = true;
            
            _IDS.Clear();
            int id = 0;
            IActivityCollection activities = _model.Activities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                InitLeveling((SchedulingActivity)activities[j], ref id);
            }
            ComputeSucessors();
            ComputePredecessors();
        }

        void InitLeveling(SchedulingActivity activity, ref int id)
        {
            // Parent gets its number before its children, and numbers are unique across the whole
            // tree.
            _IDS[activity] = id;
            ++id;
            // Clears leveling delays only when the model asks for it; otherwise earlier delays
            // remain and are added to.
            if(_model.ClearDelaysBeforeLeveling)
            {
                activity.LevelingDelay = TimeSpan.Zero;
            }
            
            // Saves current dates as the pre-leveled dates before any shift.
            activity.PreleveledStart = activity.StartTime;
            activity.PreleveledEnd = activity.EndTime;
            
            IActivityCollection activities = activity.ChildActivities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                InitLeveling((SchedulingActivity)activities[j], ref id);
            }
        }

        /// <summary>
        /// Marks a, every transitive successor, and each of their ancestors for recomputation; a
        /// null activity is ignored. Ancestors are included because a summary's dates come from its
        /// children.
        /// </summary>
        void InvalidateEarlyStart(SchedulingActivity a)
        {
            if(a != null)
            {
                InvalidateEarlyStartRec(a);
            
                SchedulingActivity[] successors = (SchedulingActivity[])_cumululatedSucessors[a];
                for(int i = successors.Length, j = 0; j < i; j++)
                {
                    InvalidateEarlyStartRec(successors[j]);
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain, adding each activity, so summaries above a changed activity
        /// are recomputed too.
        /// </summary>
        void InvalidateEarlyStartRec(SchedulingActivity a)
        {
            while(a != null)
            {
                _invalidatedActivities[a] = a;
                a = (SchedulingActivity)a.Parent;
            }
        }

        /// <summary>
        /// The stored value is the activity itself, so a reference comparison tests membership.
        /// </summary>
        bool IsComputing(IActivity a)
        {
            return _computed[a] == a;
        }

        /// <summary>
        /// Tells whether a is in b's transitive predecessor closure. ComputePredecessors must have
        /// run first; without an entry for b, preds is null and reading Length throws.
        /// </summary>
        public bool IsPredecessor(IActivity a, IActivity b)
        {
            SchedulingActivity[] preds = (SchedulingActivity[])_cumululatedPredecessors[b];
            for(int i = preds.Length, j = 0; j < i; j++)
            {
                if(preds[j] == a)
                {
                    return true;
                }
            }
            return false;
        }

        bool LateFinishComputed(IActivity a)
        {
            return _lateFinishComputed[a] != null;
        }

        #endregion Methods

        #region Leveling

        /// <summary>
        /// Levels over-allocated work resources by sweeping a time t forward through activity
        /// starts. At each t, for each resource, it sums the demand of the activities running at t.
        /// If the sum exceeds MaxUnits, it delays one activity and recomputes the affected early
        /// dates, repeating until the resource fits. The sweep then moves t to the next start and
        /// retires activities that are finished. At the end a full critical-path run applies all
        /// leveling delays.
        /// </summary>
        public void LevelResources()
        {
            // stopAtTime halts shifting at the current t. inform marks that the stop was reported
            // and lets the sweep continue.
            bool inform = false;
            bool stopAtTime = false;
            _invalidatedActivities.Clear();
            InitLeveling();

            SchedulingResource[] workResources = this.GetWorkResources();
            Hashtable levelingActivitiesHash = this.GetAllLevelingActivities();
            // The working list of leveling activities is kept sorted by start and shrinks as
            // activities fall behind the sweep; the hash keeps the full set for HasNonLeveledPred.
            ArrayList levelingActivitiesArrayList = new ArrayList(levelingActivitiesHash.Keys);

            int curActivityCount = levelingActivitiesArrayList.Count;
            int resourceCount = workResources.Length;
            // start_count stays fixed so that progress can be reported as the fraction of
            // activities retired.
            int start_count = curActivityCount;

            // With no activity or no work resource to level, it cleans up and returns without
            // rerunning the critical path.
            bool skipResource = ((start_count == 0) || (resourceCount == 0));
            if(skipResource)
            {
                this.EndLeveling();
                return;
            }

            IComparer startTimeComparer = new StartTimeComparer();
            LevelingComparer levelingComparer = new LevelingComparer(this);
            
            ArrayList overAllocStart = new ArrayList();
            ArrayList predStack = new ArrayList();
            ArrayList leveledActivities = new ArrayList();

            bool changePriority = false;
            // Stays DateUnknown unless the sweep stops at a time it cannot resolve.
            DateTime tLeveling = ProjectSchedulingModel.DateUnknown;

            levelingActivitiesArrayList.Sort(startTimeComparer);

            // The list is non-empty here and sorted, so t starts at the earliest start.
            DateTime t = ((IActivity)levelingActivitiesArrayList[0]).StartTime;

            do
            {
                bool switchDone;
                
                // Each resource is checked in turn at the same t; delays caused by one resource
                // change the dates seen for the next.
                for(int i = 0; i < resourceCount; i++)
                {
                    SchedulingResource currentResource = workResources[i];
                    levelingComparer.resource = currentResource;

                    float maxUnits = currentResource.MaxUnits;
                    switchDone = true; // Force the loop to execute at least once.

                    // Repeats for one resource until a pass at t makes no shift, or until leveling
                    // stops.
                    while(switchDone && (stopAtTime == false))
                    {
                        switchDone = false;

                        overAllocStart.Clear();
                        float units = 0.0f;

                        // Gathers every activity running at t (start at or before t and end
                        // strictly after it) that demands this resource, and sums their demand.
                        // The loop breaks at the first start after t because the list is sorted.
                        // For example, at 10:00, activities 9:00–12:00 and 10:00–11:00 with 1 unit
                        // each give 2 units against a MaxUnits of 1.
                        for(int j = 0; j < curActivityCount; j++)
                        {
                            SchedulingActivity a = (SchedulingActivity)levelingActivitiesArrayList[j];
                            
                            DateTime startTime = a.StartTime;
                            if(startTime > t)
                            {
                                break;
                            }

                            if((t >= startTime) && (t < a.EndTime))
                            {
                                float demand = GetDemand(a, currentResource);
                                if(demand != 0.0f)
                                {
                                    overAllocStart.Add(a);
                                    units += demand;
                                }
                            }
                        }

                        if(units > maxUnits)
                        {
                            switchDone = true; // Task shifted, need to redo the leveling with the new dates.
                            
                            // Orders by leveling priority: start, late start, total slack,
                            // duration, demand, higher Priority first, then pre-order number.
                            overAllocStart.Sort(levelingComparer);

                            // Construct predecessor graph.
                            predStack.Clear();
                            // Reorders into predStack by inserting each activity in front of the
                            // earliest placed entry it is a predecessor of. For example, if C
                            // precedes A and A is at position 0, C is inserted at 0, so
                            // predecessors end up ahead of their successors.
                            int pos = 0;
                            for(int j = 0, je = overAllocStart.Count; j < je; j++)
                            {
                                IActivity activity = ((IActivity)(overAllocStart[j]));
                                int actPos = pos;
                                for(int k = pos - 1; k >= 0; k--)
                                {
                                    IActivity pred = (IActivity)predStack[k];
                                    if(IsPredecessor(activity, pred))
                                    {
                                        actPos = k;
                                    }
                                }
                                predStack.Insert(actPos, activity);
                                ++pos;
                            }
                            overAllocStart.Clear();
                            // Rebuilds overAllocStart in three bands. Started activities come
                            // first, then activities that cannot be delayed past t, then those
                            // that can. The three counters mark where each band ends, and relative
                            // order within a band follows predStack.
                            int leveledPos = 0;
                            int unLeveledPos = 0;
                            int firstStartedPos = 0;
                            for(int j = 0, je = predStack.Count; j < je; j++)
                            {
                                SchedulingActivity activity = (SchedulingActivity)predStack[j];
                                if(activity.IsStarted)
                                {
                                    overAllocStart.Insert(firstStartedPos++, activity);
                                    ++unLeveledPos;
                                    ++leveledPos;
                                }
                                else if(CanLevel(activity, t) == false)
                                {
                                    ++leveledPos;
                                    overAllocStart.Insert(unLeveledPos++, activity);
                                }
                                else
                                {
                                    // A levelable activity with a leveled predecessor that starts
                                    // after t is also appended at the end, so it becomes the last
                                    // entry, which is the one delayed below.
                                    if(HasNonLeveledPred(activity, t, levelingActivitiesHash))
                                    {
                                        overAllocStart.Add(activity);
                                    }
                                    overAllocStart.Insert(leveledPos++, activity);
                                }
                            }

                            // actualOpacity becomes the index of the first entry that no longer
                            // fits; the entries before it fit within MaxUnits.
                            int actualOpacity = 0;
                            units = 0.0f;
                            for(int j = 0, je = overAllocStart.Count; j < je; j++)
                            {
                                SchedulingActivity a = (SchedulingActivity)overAllocStart[j];
                                float aUnits = GetDemand(a, currentResource);
                                // For example, with MaxUnits 1 and two 1-unit entries, the first
                                // fits and the second makes 2 > 1, so actualOpacity is 1.
                                if(units + aUnits > maxUnits)
                                {
                                    // If the first entry that does not fit is unstarted and either
                                    // cannot be delayed or alone needs more than the resource has,
                                    // shifting cannot fix t. Leveling stops there, and the model
                                    // is told the progress and the resource; its answer sets
                                    // inform.
                                    if( (a.IsStarted == false) && ( (CanLevel(a, t) == false) || (UseMoreThanMax(a, currentResource)) ) )
                                    {
                                        stopAtTime = true;
                                        tLeveling = t;
                                        inform = _model.OnLeveling((float)(start_count - curActivityCount)/(float)(start_count), stopAtTime, tLeveling, currentResource);
                                    }
                                    actualOpacity = j;
                                    break;
                                }
                                units += aUnits;
                            }
                            
                            // If the last entry, the candidate for delay, is already started,
                            // nothing can be moved, so leveling stops and will be reported.
                            if((stopAtTime == false) && ((SchedulingActivity)overAllocStart[overAllocStart.Count - 1]).IsStarted)
                            {
                                stopAtTime = true;
                                inform = true;
                            }

                            // Delays the last entry to the earliest end among the entries that
                            // fit. Entries it is a predecessor of are ignored, unless they cannot
                            // be leveled. For example, with fitting entries ending at 11:00 and
                            // 12:00, and the candidate starting at 10:00, the new start is 11:00
                            // moved to working time, and the delay grows by one hour.
                            if(stopAtTime == false)
                            {
                                // Compute delay.
                                SchedulingActivity activity = (SchedulingActivity)overAllocStart[overAllocStart.Count - 1];
                                DateTime finish = DateTime.MaxValue;
                                for(int j = 0; j < actualOpacity; j++)
                                {
                                    SchedulingActivity other = (SchedulingActivity)overAllocStart[j];
                                    if((other != activity) && ((IsPredecessor(activity, other) == false) || (CanLevel(other, t) == false)))
                                    {
                                        DateTime otherFinish = other.EndTime;
                                        if(otherFinish < finish)
                                        {
                                            finish = otherFinish;
                                        }
                                    }
                                }

                                // The resource's own calendar is preferred for finding the next
                                // working time; the model calendar is used when it has none.
                                if(currentResource.Calendar != null)
                                {
                                    finish = currentResource.Calendar.NextWorkingTime(finish);
                                }
                                else
                                {
                                    finish = _model.Calendar.NextWorkingTime(finish);
                                }
                                TimeSpan delay = finish - activity.StartTime;
                                activity.LevelingDelay += delay;

                                // Recomputes the delayed activity and its successors up to t, then
                                // re-sorts because their starts have changed.
                                ReComputeEarlyStart(activity, t);

                                levelingActivitiesArrayList.Sort(startTimeComparer);
                            }
                        }
                    }
                }

                // The sweep advances unless it stopped without an inform.
                if(!stopAtTime || inform)
                {
                    changePriority = false;
                    // Finds the next start after t among activities that are not invalidated; the
                    // list is sorted, so it stops at the first start at or past the current
                    // candidate.
                    DateTime nextT = DateTime.MaxValue;
                    for(int i = 0; i < curActivityCount; i++)
                    {
                        SchedulingActivity a = (SchedulingActivity)levelingActivitiesArrayList[i];
                        DateTime aStart = a.StartTime;
                        if(_invalidatedActivities[a] == null)
                        {
                            if(aStart >= nextT)
                            {
                                break;
                            }
                            else if((aStart > t) && (aStart < nextT))
                            {
                                changePriority = true;
                                nextT = aStart;
                            }
                        }
                    }

                    // Recomputes every invalidated leaf that starts at or before the candidate
                    // next time, in partial mode. The keys are copied first because
                    // ComputeEarlyStart removes entries from _invalidatedActivities. Any
                    // recomputed start that falls between t and nextT lowers nextT.
                    _partialEarlyStartComputation = true;
                    _earlyStartComputed.Clear();
                    leveledActivities.Clear();
                    leveledActivities.AddRange(_invalidatedActivities.Keys);

                    foreach(SchedulingActivity a in leveledActivities)
                    {
                        if( (a.IsSummary == false) && (a.StartTime <= nextT) )
                        {
                            ComputeEarlyStart(a, false);

                            if((a.StartTime > t) && (a.StartTime < nextT))
                            {
                                changePriority = true;
                                nextT = a.StartTime;
                            }
                        }
                    }
                    _earlyStartComputed.Clear();
                    _partialEarlyStartComputation = false;
                    // Re-sorts and searches for the next start again, because the recomputation
                    // may have moved starts.
                    levelingActivitiesArrayList.Sort(startTimeComparer);
                    
                    changePriority = false;
                    nextT = DateTime.MaxValue;
                    for(int i = 0; i < curActivityCount; i++)
                    {
                        SchedulingActivity a = (SchedulingActivity)levelingActivitiesArrayList[i];
                        DateTime aStart = a.StartTime;
                        if(_invalidatedActivities[a] == null)
                        {
                            if(aStart >= nextT)
                            {
                                break;
                            }
                            else if((aStart > t) && (aStart < nextT))
                            {
                                changePriority = true;
                                nextT = aStart;
                            }
                        }
                    }
                    
                    // t advances; if no later start was found, changePriority stays false and the
                    // loop ends.
                    t = nextT;
                    if(changePriority)
                    {
                        // Retires activities that have ended by nextT and have no leveled
                        // predecessor starting after nextT. A clone is iterated because the list
                        // itself is modified, and the loop stops at the first start after nextT.
                        foreach(SchedulingActivity a in (ArrayList)levelingActivitiesArrayList.Clone())
                        {
                            if(a.StartTime > nextT)
                            {
                                break;
                            }
                            
                            if((a.EndTime <= nextT) && (HasNonLeveledPred(a, nextT, levelingActivitiesHash) == false))
                            {
                                levelingActivitiesArrayList.Remove(a);
                            }

                        }
                        curActivityCount = levelingActivitiesArrayList.Count;
                    }
                    
                    // After a reported stop, shifting resumes at the new t.
                    if(inform)
                    {
                        stopAtTime = false;
                    }

                    // Progress is the fraction of activities retired; for example, 10 at the start
                    // with 4 left gives 0.6.
                    _model.OnLeveling((float)(start_count - curActivityCount)/(float)(start_count));
                }
            }
            while((stopAtTime == false) && (changePriority == true) && (curActivityCount > 1));

            // Clears the leveling flag before a full critical-path run, which recomputes all dates
            // with the accumulated leveling delays, and then reports completion.
            _model._leveling = false;
            ComputeCriticalPath(true);
            _model.OnLeveling(1.0f);

            this.EndLeveling();
        }

        /// <summary>
        /// Recomputes early dates after one activity was delayed. It marks that activity, its
        /// successors and their ancestors, then recomputes the marked leaves that start at or
        /// before t. The rest stay in the invalidated set for the sweep to handle when it advances.
        /// The finally block restores full-pass mode even if a computation throws.
        /// </summary>
        void ReComputeEarlyStart(SchedulingActivity a, DateTime t)
        {
            try
            {
                _partialEarlyStartComputation = true;
                _earlyStartComputed.Clear();
                InvalidateEarlyStart(a);
                // Keys are copied because ComputeEarlyStart removes activities from the
                // invalidated set while the loop runs.
                ArrayList activities = new ArrayList(_invalidatedActivities.Keys);
                for(int i = 0, j = activities.Count; i < j; i++)
                {
                    SchedulingActivity act = (SchedulingActivity)activities[i];
                    if( (act.IsSummary == false) && (act.StartTime <= t) )
                    {
                        ComputeEarlyStart(act, false);
                    }
                }
            }
            finally
            {
                _earlyStartComputed.Clear();
                _partialEarlyStartComputation = false;
            }
        }

        #endregion Leveling

        #region Scheduler

        /// <summary>
        /// Sets the model end date from the forward pass, then places every activity and computes
        /// its slack.
        /// </summary>
        void Schedule()
        {
            _model.SetEndDate(_projectEnd);
            IActivityCollection activities = _model.Activities;
            for(int i = activities.Count, j = 0; j < i; j++)
            {
                Schedule((SchedulingActivity)activities[j]);
            }
        }

        /// <summary>
        /// Children are placed before their parent. As-late activities take their late dates and
        /// all others their early dates.
        /// </summary>
        void Schedule(SchedulingActivity activity)
        {
            IActivityCollection children = activity.ChildActivities;
            for(int i = children.Count, j = 0; j < i; j++)
            {
                Schedule((SchedulingActivity)children[j]);
            }
            // Placement must come before ComputeSlack, whose critical and free-slack results use
            // the dates just set.
            ScheduleActivity(activity, activity.Constraint != ActivityConstraintType.AsLateAsPossible);

            ComputeSlack(activity);
        }

        /// <summary>
        /// Copies the early dates (leveled start and early finish) or the late dates into StartTime
        /// and EndTime. Adjusting is raised around the assignment and restored in the finally block
        /// to its earlier value, so a nested call leaves an outer one's setting intact.
        /// </summary>
        static void ScheduleActivity(SchedulingActivity activity, bool asSoon)
        {
            bool wasAdjusting = activity.Adjusting;
            activity.Adjusting = true;
            
            try
            {
                if(asSoon)
                {
                    activity.StartTime = activity.LeveledEarlyStart;
                    activity.EndTime = activity.EarlyFinish;
                }
                else
                {
                    activity.StartTime = activity.LateStart;
                    activity.EndTime = activity.LateFinish;
                }
            }
            finally
            {
                activity.Adjusting = wasAdjusting;
            }
        }

        #endregion Scheduler

        #region Computing flags

        /// <summary>
        /// Adds or removes a from the current recursion path used for cycle detection.
        /// </summary>
        void SetComputing(IActivity a, bool val)
        {
            if(val)
            {
                _computed[a] = a;
            }
            else
            {
                _computed.Remove(a);
            }
        }

        void SetEarlyStartComputed(IActivity a)
        {
            _earlyStartComputed[a] = a;
        }

        void SetLateFinishComputed(IActivity a)
        {
            _lateFinishComputed[a] = a;
        }

        #endregion Computing flags

        #region Utilities

        /// <summary>
        /// Tells whether any reservation's resource alone receives more demand from this activity
        /// than its MaxUnits.
        /// </summary>
        public static bool UseMoreThanMax(SchedulingActivity a)
        {
            foreach(SchedulingReservation r in a.Reservations)
            {
                if(UseMoreThanMax(a, r.Resource as SchedulingResource))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For example, a demand of 1.5 against a MaxUnits of 1 returns true; such an activity can
        /// never fit, so leveling stops rather than shift it.
        /// </summary>
        public static bool UseMoreThanMax(SchedulingActivity a, SchedulingResource resource)
        {
            return (GetDemand(a, resource) > resource.MaxUnits);
        }

        /// <summary>
        /// Tells whether any reservation of the activity points to res, compared by reference.
        /// </summary>
        static bool UseResource(IActivity a, IResource res)
        {
            foreach(object r in a.Reservations)
            {
                if(((IReservation)r).Resource == res)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether any reservation uses a work-type resource; each reservation's resource
        /// must be a SchedulingResource, or the cast throws.
        /// </summary>
        static bool UseWorkResource(IActivity a)
        {
            foreach(object r in a.Reservations)
            {
                if(((SchedulingResource)((IReservation)r).Resource).Type == ResourceType.Work)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Utilities

        #region Misc

        /// <summary>
        /// Orders activities by the raw _startTime field. ArrayList.Sort is not stable, so
        /// activities with equal starts may come out in any order.
        /// </summary>
        class StartTimeComparer : IComparer
        {
            public int Compare(object a, object b)
            {
                return DateTime.Compare(((SchedulingActivity)a)._startTime, ((SchedulingActivity)b)._startTime);
            }
        }

        /// <summary>
        /// Orders activities competing for one resource. The order is start time, then late start,
        /// then total slack, then duration, then demand on the resource, then higher Priority
        /// first, then pre-order number. The caller must set resource before sorting, and every
        /// compared activity needs an entry in _IDS.
        /// </summary>
        class LevelingComparer : IComparer
        {
            internal SchedulingResource resource;
            Scheduler scheduler;

            public LevelingComparer(Scheduler scheduler)
            {
                this.scheduler = scheduler;
            }

            public int Compare(object x, object y)
            {
                SchedulingActivity a = (SchedulingActivity)x;
                SchedulingActivity b = (SchedulingActivity)y;
                if(a == b)
                {
                    return 0;
                }
                if(a.StartTime != b.StartTime)
                {
                    return a.StartTime.CompareTo(b.StartTime);
                }
                if(a.LateStart != b.LateStart)
                {
                    return a.LateStart.CompareTo(b.LateStart);
                }
                else
                {
                    TimeSpan afs = a.TotalSlack;
                    TimeSpan bfs = b.TotalSlack;
                    if(afs != bfs)
                    {
                        return afs.CompareTo(bfs);
                    }
                    else if(a.Duration != b.Duration)
                    {
                        return a.Duration.CompareTo(b.Duration);
                    }
                    else
                    {
                        float ad = GetDemand(a, resource);
                        float bd = GetDemand(b, resource);
                        if(ad != bd)
                        {
                            return ad.CompareTo(bd);
                        }
                        else if(a.Priority != b.Priority)
                        {
                            // Negated so that a higher Priority sorts first.
                            return -a.Priority.CompareTo(b.Priority);
                        }
                        else
                        {
                            // Pre-order numbers are unique, so distinct activities never compare
                            // as equal.
                            int at = (int)scheduler._IDS[a];
                            int bt = (int)scheduler._IDS[b];
                            return at.CompareTo(bt);
                        }
                    }
                }
            }
        }

        #endregion Misc
    }
}
