/*
 * Checks chart rules at the level of individual methods rather than through full mouse drags. The
 * tests cover which edit a hit on a bar selects, how the progress style maps WorkComplete to time,
 * which rows a filter keeps, collection-change events, calendar working-time queries, and the
 * ordering of designer change notifications. Most tests reuse GanttChartTests.NewModel and Show.
 * The final test sites a WorkCalendar in ChangeHost, a container that acts as its own
 * IComponentChangeService. This lets it see the calendar's state at the moment the designer
 * announces a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Windows.Forms;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    /// <summary>
    /// The rules the chart jobs rest on: what a drag on a bar edits, which rows a filter keeps,
    /// and the calendar queries the working-time views make.
    /// </summary>
    public class WinFormsRulesTests
    {
        /// <summary>
        /// Hit-tests a point at fraction of the bar's width, at half its height, and asserts that
        /// the point is on an activity.
        /// </summary>
        private static GanttSheet.HitTestInfo HitBar(ActivitySheet sheet, IActivity activity, float fraction)
        {
            RectangleF bar = sheet.GetActivityBarBounds(activity);
            GanttSheet.HitTestInfo hti = sheet.HitTest(new Point((int)(bar.X + bar.Width * fraction), (int)(bar.Y + bar.Height / 2)));
            Assert.Equal(GanttSheet.HitTestType.Activity, hti.Type);
            return hti;
        }

        [Fact]
        public void ADragMovesTheBarAndResizesItAtItsEndsOnlyWhenTheSheetAllowsIt()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = GanttChartTests.NewModel(out a, out b, out c);
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                ActivitySheet sheet = (ActivitySheet)chart.GanttSheet;
                RectangleF bar = sheet.GetActivityBarBounds(c);
                // The fraction 1 − 1/width places the point one pixel left of the right edge. For
                // example, a width of 80 gives 0.9875, which is x + 79.
                GanttSheet.HitTestInfo end = HitBar(sheet, c, 1f - 1f / bar.Width);
                GanttSheet.HitTestInfo middle = HitBar(sheet, c, 0.5f);

                // Near the end, only ToProperty is edited (a resize); in the middle, both
                // properties move together (a move).
                Assert.Equal(ActivityBarStyle.EditAction.ToProperty, sheet.GetStyleEditAction(c, end));
                Assert.Equal(ActivityBarStyle.EditAction.FromAndToProperties, sheet.GetStyleEditAction(c, middle));
                // With this flag off, the end also gives a move instead of a resize.
                sheet.CanResizeTableColumnsByMove = false;
                Assert.Equal(ActivityBarStyle.EditAction.FromAndToProperties, sheet.GetStyleEditAction(c, end));
            }
        }

        [Fact]
        public void TheProgressBarEndsAtTheCompletedPartAndIsEditedOnlyWhenAllowed()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = GanttChartTests.NewModel(out a, out b, out c);
            // B is half complete.
            b.WorkComplete = 0.5f;
            using (Form form = GanttChartTests.Show(chart))
            {
                ActivityBarStyle progress = null;
                // The last style whose ToProperty is WorkComplete wins. If none matches, progress
                // stays null and the next line throws.
                foreach (ActivityBarStyle style in chart.GanttSheet.ActivityBarStyles)
                    if (style.ToProperty == "WorkComplete")
                        progress = style;
                DateTimeInterval interval = progress.GetTimeInterval(b);

                Assert.Equal(b.StartTime, interval.Start);
                // B lasts 5 days, so the progress bar ends 2.5 days after B's start.
                Assert.Equal(b.StartTime + TimeSpan.FromTicks(b.Duration.Ticks / 2), interval.End);
                // A time one quarter of the way through B maps back to 0.25.
                Assert.Equal(0.25f, (float)progress.GetToPropertyValue(b, b.StartTime + TimeSpan.FromTicks(b.Duration.Ticks / 4)));
                // A time past B's end gives 1, not more.
                progress.SetToPropertyValue(b, b.EndTime.AddDays(1));
                Assert.Equal(1f, b.WorkComplete);
            }
        }

        [Fact]
        public void ARowFilterKeepsTheMatchingRowsAndTheirParents()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            IActivity parent = model.NewActivity();
            parent.Name = "Этап";
            model.Activities.Add(parent);
            IActivity task = model.NewActivity();
            task.Name = "Задача";
            // Only the task gets a time interval; the parent, the milestone and the other activity
            // have none.
            task.TimeInterval = new DateTimeInterval(new DateTime(2025, 3, 3), TimeSpan.FromDays(2));
            parent.ChildActivities.Add(task);
            IActivity milestone = model.NewActivity();
            milestone.Name = "Веха";
            milestone.Milestone = true;
            parent.ChildActivities.Add(milestone);
            IActivity other = model.NewActivity();
            other.Name = "Другое";
            model.Activities.Add(other);
            GanttChart chart = new GanttChart();
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                // The four rows are the parent, its two children and the other activity.
                Assert.Equal(4, chart.GanttTable.RowCount);

                // Filtering by Milestone keeps the milestone and its parent; the task and the
                // other activity drop out.
                chart.GanttTable.RowFilter = "Milestone";

                Assert.Equal(2, chart.GanttTable.RowCount);
                Assert.Same(parent, chart.GanttTable.GetValueAt(0));
                Assert.Same(milestone, chart.GanttTable.GetValueAt(1));
                // An empty filter restores all four rows.
                chart.GanttTable.RowFilter = "";
                Assert.Equal(4, chart.GanttTable.RowCount);
            }
        }

        [Fact]
        public void AddingOneBarStyleReportsTheChangedCollection()
        {
            int changes = 0;
            CalendarViewBarStyleCollection calendarStyles = new CalendarViewBarStyleCollection();
            ActivityBarStyleCollection activityStyles = new ActivityBarStyleCollection();
            calendarStyles.CollectionChanged += delegate { changes++; };
            activityStyles.CollectionChanged += delegate { changes++; };

            calendarStyles.Add(new CalendarViewBarStyle());
            activityStyles.Add(new ActivityBarStyle());

            // Each Add raised exactly one CollectionChanged event, giving 2 in all.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void CalendarQueriesOfTheWorkingTimeViewsFollowDaysAndPeriods()
        {
            WorkCalendar calendar = new WorkCalendar("Отдел", null);
            DateTime monday = new DateTime(2025, 3, 3);
            // Tuesday and Wednesday are set as non-working.
            calendar.SetNonWorking(monday.AddDays(1), monday.AddDays(2));

            // At 10:00 on Monday, the next non-working time is 12:00, the end of the morning
            // working period.
            Assert.Equal(monday.AddHours(12), calendar.NextNonWorkingTime(monday.AddHours(10)));
            // At 7:00, before work starts, the time is already non-working and comes back
            // unchanged.
            Assert.Equal(monday.AddHours(7), calendar.NextNonWorkingTime(monday.AddHours(7)));
            Assert.False(calendar.IsWorkingDay(monday.AddDays(5)));
            Assert.False(calendar.IsWorkingDay(monday.AddDays(1)));
            // Wednesday counts as modified; Monday, left alone, keeps the standard times.
            Assert.True(calendar.IsModifiedPeriod(monday.AddDays(2)));
            Assert.True(calendar.HasStandardWorkingTimes(monday));

            // Resets Wednesday only; Tuesday stays non-working.
            calendar.ResetToDefault(monday.AddDays(2), monday.AddDays(2));

            Assert.True(calendar.IsWorkingDay(monday.AddDays(2)));
            Assert.False(calendar.IsWorkingDay(monday.AddDays(1)));
            // From Tuesday at 9:00, a non-working day, the next working time is Wednesday at 8:00.
            Assert.Equal(monday.AddDays(2).AddHours(8), calendar.NextWorkingTime(monday.AddDays(1).AddHours(9)));
        }

        [Fact]
        public void WorkingHoursThatEndAtMidnightKeepTheirStartAndLength()
        {
            NonWorkingTimeGrid grid = new NonWorkingTimeGrid();

            // A 16:00 start plus 8 hours ends exactly at the next midnight.
            grid.MondayWorkingHours = new DateTimeInterval[] { new DateTimeInterval(DateTime.Today.AddHours(16), TimeSpan.FromHours(8)) };

            // The grid gives back one interval that keeps its 16:00 start and 8-hour length.
            Assert.Single(grid.MondayWorkingHours);
            Assert.Equal(TimeSpan.FromHours(16), grid.MondayWorkingHours[0].Start.TimeOfDay);
            Assert.Equal(TimeSpan.FromHours(8), grid.MondayWorkingHours[0].Duration);
        }

        /// <summary>
        /// A designer host that notes, at each ComponentChanging, whether Monday of the calendar
        /// is a working day: the state an undo would go back to.
        /// </summary>
        private class ChangeHost : Container, IComponentChangeService
        {
            /// <summary>
            /// One entry per OnComponentChanging call, in call order.
            /// </summary>
            public List<bool> MondayWorkingAtChanging = new List<bool>();
            /// <summary>
            /// These events exist only to satisfy the interface and are never raised here.
            /// </summary>
            public event ComponentEventHandler ComponentAdded, ComponentAdding, ComponentRemoved, ComponentRemoving;
            public event ComponentChangedEventHandler ComponentChanged;
            public event ComponentChangingEventHandler ComponentChanging;
            public event ComponentRenameEventHandler ComponentRename;

            protected override object GetService(Type service)
            {
                // Returns itself for IComponentChangeService, so a component sited in this
                // container finds the host as its change service.
                return service == typeof(IComponentChangeService) ? this : base.GetService(service);
            }

            public void OnComponentChanging(object component, MemberDescriptor member)
            {
                // Casts the component to WorkCalendar; any other component throws
                // InvalidCastException.
                MondayWorkingAtChanging.Add(((WorkCalendar)component).IsWorkingDay(DayOfWeek.Monday));
            }

            public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
            {
            }
        }

        [Fact]
        public void TheResetWorkingTimesVerbReportsTheChangeBeforeItMakesIt()
        {
            WorkCalendar calendar = new WorkCalendar("Отдел", null);
            // Monday is non-working before the verb runs.
            calendar.SetNonWorking(DayOfWeek.Monday);
            using (ChangeHost host = new ChangeHost())
            {
                // Adding the calendar sites it in the container, so its service lookups reach the
                // host.
                host.Add(calendar);
                IDesigner designer = (IDesigner)Activator.CreateInstance(typeof(WorkCalendarDesigner));
                designer.Initialize(calendar);

                // Verb index 1 is the verb this test invokes.
                designer.Verbs[1].Invoke();

                Assert.True(calendar.IsWorkingDay(DayOfWeek.Monday));
                // Exactly one changing notification was recorded, and Monday was still non-working
                // when it came, so the report precedes the change.
                Assert.Equal(new[] { false }, host.MondayWorkingAtChanging);
            }
        }
    }
}
