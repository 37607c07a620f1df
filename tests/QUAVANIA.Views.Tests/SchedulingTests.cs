/*
 * Drives ProjectSchedulingModel's scheduling and checks the dates it produces against the working
 * hours described in the comment below. Durations are in working hours, so 8 hours fill one day
 * and 16 hours end at 17:00 on the second day. Most tests wrap the setup in BeginScheduleSession
 * and EndScheduleSession so the model schedules once at the end. Some call Schedule directly, and
 * one shows that edits made outside a session reschedule at once. The cases cover link types, lag
 * in time and in percent, activity constraints, custom and night calendars, resource leveling,
 * slack and the critical path.
 */
using System;
using System.Collections.Generic;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class SchedulingTests
    {
        // Monday 4 March 2024; the standard calendar works Mon-Fri 8:00-12:00 and 13:00-17:00.
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        /// <summary>
        /// Creates a scheduling activity with a duration in working hours and adds it at the top
        /// level. The cast depends on this model's NewActivity returning a SchedulingActivity.
        /// </summary>
        private static SchedulingActivity Task(ProjectSchedulingModel model, string name, double hours)
        {
            SchedulingActivity a = (SchedulingActivity)model.NewActivity();
            a.Name = name;
            a.Duration = TimeSpan.FromHours(hours);
            model.Activities.Add(a);
            return a;
        }

        private static ProjectSchedulingModel NewModel()
        {
            ProjectSchedulingModel model = new ProjectSchedulingModel();
            // StartDate is Monday midnight, so the first working moment is 8:00.
            model.StartDate = Monday;
            return model;
        }

        [Fact]
        public void ScheduleComputesEarlyLateDatesSlackAndCriticalPath()
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 16);
            SchedulingActivity b = Task(model, "B", 8);
            SchedulingActivity c = Task(model, "C", 32);
            SchedulingActivity d = Task(model, "D", 8);
            model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToStart));
            model.Constraints.Add(model.NewConstraint(a, c, ConstraintType.EndToStart));
            model.Constraints.Add(model.NewConstraint(b, d, ConstraintType.EndToStart));
            model.Constraints.Add(model.NewConstraint(c, d, ConstraintType.EndToStart));
            model.EndScheduleSession();

            // A's 16 hours fill Monday and Tuesday, 8:00 to 17:00.
            Assert.Equal(Monday.AddHours(8), a.StartTime);
            Assert.Equal(Monday.AddDays(1).AddHours(17), a.EndTime);
            // C follows A's finish and starts on Wednesday morning.
            Assert.Equal(Monday.AddDays(2).AddHours(8), c.StartTime);
            // C runs Wednesday to Friday and, past the weekend, Monday.
            Assert.Equal(Monday.AddDays(7).AddHours(17), c.EndTime);
            // D waits for C, the later of its two predecessors, and starts on Tuesday of the next
            // week.
            Assert.Equal(Monday.AddDays(8).AddHours(8), d.StartTime);
            // B runs on Wednesday but could finish as late as Monday 17:00, just before D starts.
            // That leaves three working days: Thursday, Friday and Monday.
            Assert.Equal(Monday.AddDays(2).AddHours(8), b.EarlyStart);
            Assert.Equal(Monday.AddDays(7).AddHours(17), b.LateFinish);
            Assert.Equal(TimeSpan.FromHours(24), b.TotalSlack);
            // Free slack equals total slack because D, B's only successor, starts no earlier than
            // Tuesday.
            Assert.Equal(TimeSpan.FromHours(24), b.FreeSlack);
            // A, C and D have no slack and form the critical path.
            Assert.True(a.Critical && c.Critical && d.Critical);
            Assert.False(b.Critical);
            // The project ends when its last activity, D, ends.
            Assert.Equal(d.EndTime, model.EndDate);
        }

        [Fact]
        public void NonWorkingDaysOfTheCalendarAreSkipped()
        {
            ProjectSchedulingModel model = NewModel();
            // Makes Tuesday and Wednesday non-working.
            model.Calendar.SetNonWorking(Monday.AddDays(1), Monday.AddDays(2));
            SchedulingActivity a = Task(model, "A", 16);
            model.Schedule();
            Assert.Equal(Monday.AddHours(8), a.StartTime);
            // A works on Monday and then skips to Thursday to finish its second day.
            Assert.Equal(Monday.AddDays(3).AddHours(17), a.EndTime);
            // Duration stays at 16 working hours although the elapsed span is longer.
            Assert.Equal(TimeSpan.FromHours(16), a.Duration);
        }

        [Theory]
        [InlineData(ConstraintType.EndToStart, 3, 8, 3, 17)]
        [InlineData(ConstraintType.StartToStart, 0, 8, 0, 17)]
        [InlineData(ConstraintType.EndToEnd, 2, 8, 2, 17)]
        // A linked activity is not held at the project start: B ends when A starts.
        [InlineData(ConstraintType.StartToEnd, -3, 8, 0, 8)]
        public void EachConstraintTypePlacesTheSuccessor(ConstraintType type, int startDay, int startHour, int endDay, int endHour)
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 24);
            SchedulingActivity b = Task(model, "B", 8);
            model.Constraints.Add(model.NewConstraint(a, b, type));
            model.EndScheduleSession();
            // The row gives B's expected start and end as day and hour offsets from Monday. A's 24
            // hours fill Monday through Wednesday 17:00. So EndToEnd puts B's eight hours on
            // Wednesday, and StartToEnd counts back eight working hours from Monday 8:00 to the
            // previous Friday.
            Assert.Equal(Monday.AddDays(startDay).AddHours(startHour), b.StartTime);
            Assert.Equal(Monday.AddDays(endDay).AddHours(endHour), b.EndTime);
        }

        [Fact]
        public void FinishToFinishLinkGivesThePredecessorLateDatesUpToTheSuccessorsFinish()
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 8);
            SchedulingActivity b = Task(model, "B", 8);
            Task(model, "C", 32);
            model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToEnd));
            model.EndScheduleSession();

            // C makes the project end on Thursday, so B, and A finishing with it, may run then.
            Assert.Equal(Monday.AddDays(3).AddHours(8), a.LateStart);
            Assert.Equal(Monday.AddDays(3).AddHours(17), a.LateFinish);
            // Late start minus early start in working time runs from Monday 8:00 to Thursday 8:00,
            // which is three days or 24 hours.
            Assert.Equal(TimeSpan.FromHours(24), a.TotalSlack);
            Assert.False(a.Critical);
        }

        [Fact]
        public void LagOnTheSuccessorsCalendarIsTakenOffTheSameWayForLateDates()
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 8);
            SchedulingActivity b = Task(model, "B", 8);
            // The calendar is named "B", gets Wednesday switched off, and is added to
            // BaseCalendars before B uses it.
            WorkCalendar calendar = new WorkCalendar("B", null);
            calendar.SetNonWorking(DayOfWeek.Wednesday);
            model.BaseCalendars.Add(calendar);
            b.Calendar = calendar;
            SchedulingConstraint link = (SchedulingConstraint)model.NewConstraint(a, b, ConstraintType.EndToStart);
            // 4800 tenths of a minute is 480 minutes, one 8-hour working day.
            link.Lag = 4800;
            model.Constraints.Add(link);
            model.EndScheduleSession();

            // The day of lag is Tuesday on B's calendar, which skips Wednesday: B runs Thursday,
            // and A, a day later, would push it to Friday.
            Assert.Equal(Monday.AddDays(3).AddHours(8), b.StartTime);
            // Backward, the day of lag is taken off B's Thursday start on B's calendar, which
            // skips Wednesday. That leaves A's latest finish at Monday 17:00, equal to its early
            // finish, so A has no slack.
            Assert.Equal(Monday.AddHours(17), a.LateFinish);
            Assert.Equal(TimeSpan.Zero, a.TotalSlack);
            Assert.True(a.Critical);
        }

        [Fact]
        public void LevelingDelaysOverallocatedActivitiesAndReportsProgress()
        {
            ProjectSchedulingModel model = NewModel();
            List<float> progress = new List<float>();
            // Records every percentage reported; the last one shows that leveling completed.
            model.LevelingProgress += (s, e) => progress.Add(e.PercentComplete);
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 8);
            SchedulingActivity b = Task(model, "B", 8);
            IResource r = model.NewResource();
            model.Resources.Add(r);
            model.Reservations.Add(model.NewReservation(a, r));
            // Both activities book the same resource for all of Monday, which overallocates it.
            model.Reservations.Add(model.NewReservation(b, r));
            model.EndScheduleSession();

            Assert.NotEqual(a.StartTime, b.StartTime);
            // The test does not fix which activity gets delayed, so it takes whichever starts
            // later.
            SchedulingActivity later = a.StartTime < b.StartTime ? b : a;
            // The delayed activity moves to the next working day and records a nonzero
            // LevelingDelay.
            Assert.Equal(Monday.AddDays(1).AddHours(8), later.StartTime);
            Assert.NotEqual(TimeSpan.Zero, later.LevelingDelay);
            Assert.Equal(1.0f, progress[progress.Count - 1]);
        }

        [Fact]
        public void ChangesToLinksAndDurationsReschedule()
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            SchedulingActivity a = Task(model, "A", 8);
            SchedulingActivity b = Task(model, "B", 8);
            SchedulingConstraint link = (SchedulingConstraint)model.NewConstraint(a, b, ConstraintType.EndToStart);
            model.Constraints.Add(link);
            model.EndScheduleSession();
            // Without lag, B starts on the working morning after A's single day.
            Assert.Equal(Monday.AddDays(1).AddHours(8), b.StartTime);

            // A lag of one working day (stored in tenths of a minute) skips the weekend too.
            a.Duration = TimeSpan.FromHours(32);
            link.Lag = 4800;
            // A now ends Thursday 17:00 and the day of lag takes Friday, so B starts the next
            // Monday. No Schedule call is needed.
            Assert.Equal(Monday.AddDays(7).AddHours(8), b.StartTime);

            link.Type = ConstraintType.StartToStart;
            // Start-to-start with one day of lag from Monday 8:00 gives Tuesday 8:00.
            Assert.Equal(Monday.AddDays(1).AddHours(8), b.StartTime);

            // Half of A's 32 hours, on the calendar.
            link.LagFormat = LagFormat.Percentage;
            link.Lag = 50;
            // 50 percent of 32 hours is 16 working hours after A's Monday start, which covers
            // Monday and Tuesday, so B starts on Wednesday.
            Assert.Equal(Monday.AddDays(2).AddHours(8), b.StartTime);

            // A note on a link does not schedule again.
            int runs = 0;
            // Counts schedule runs from here on.
            model.BeginSchedule += (s, e) => runs++;
            link.Info = "note";
            Assert.Equal(0, runs);
        }

        [Fact]
        public void ActivityCalendarRulesItsDatesAcrossMidnight()
        {
            ProjectSchedulingModel model = NewModel();
            // The second predefined base calendar is expected to be the night shift.
            WorkCalendar nights = model.BaseCalendars[1];
            Assert.Equal("Night Shift", nights.CalendarName);
            SchedulingActivity a = Task(model, "A", 8);
            a.Calendar = nights;
            model.Schedule();
            // Monday 23:00-24:00, then Tuesday 0:00-3:00 and 4:00-8:00.
            Assert.Equal(Monday.AddHours(23), a.StartTime);
            Assert.Equal(Monday.AddDays(1).AddHours(8), a.EndTime);
            // WorkBetween counts only working time. Monday's early hours do not count, so the span
            // from Monday midnight to Tuesday 9:00 holds just the eight hours A uses.
            Assert.Equal(TimeSpan.FromHours(8), nights.WorkBetween(Monday, Monday.AddDays(1).AddHours(9)));
        }

        [Theory]
        [InlineData(ActivityConstraintType.AsSoonAsPossible, 0, 0)]
        [InlineData(ActivityConstraintType.AsLateAsPossible, 0, 4)]
        [InlineData(ActivityConstraintType.StartNoEarlierThan, 8, 2)]
        [InlineData(ActivityConstraintType.StartNoLaterThan, 8, 0)]
        [InlineData(ActivityConstraintType.StartOn, 8, 2)]
        [InlineData(ActivityConstraintType.FinishNoEarlierThan, 17, 2)]
        [InlineData(ActivityConstraintType.FinishNoLaterThan, 17, 0)]
        [InlineData(ActivityConstraintType.FinishOn, 17, 2)]
        public void EachActivityConstraintTypePlacesTheActivity(ActivityConstraintType type, int constraintHour, int startDay)
        {
            ProjectSchedulingModel model = NewModel();
            model.BeginScheduleSession();
            // The 40-hour task fills Monday through Friday and so fixes the project end at Friday
            // 17:00.
            Task(model, "Whole week", 40);
            SchedulingActivity a = Task(model, "A", 8);
            // Wednesday, at the hour given.
            a.ConstraintDate = Monday.AddDays(2).AddHours(constraintHour);
            a.Constraint = type;
            model.EndScheduleSession();
            // startDay is where A lands. As-late-as-possible pushes A to Friday. The no-later-than
            // kinds leave A on Monday, since it can start early. The remaining kinds put A on
            // Wednesday.
            Assert.Equal(Monday.AddDays(startDay).AddHours(8), a.StartTime);
            Assert.Equal(Monday.AddDays(startDay).AddHours(17), a.EndTime);
        }
    }
}
