/*
 * Round-trips models through XML. Each test writes a model to a string, reads it into a freshly
 * created model, then compares the re-saved text and selected values. GanttModelXmlSerializer
 * handles a SimpleGanttModel with nesting, a custom property, a milestone, a reservation and a
 * link. ProjectSchedulingModelSerializer also carries durations, activity constraints, lag and
 * calendars. Before loading, the target model is prepared like the source, with the same custom
 * property registered.
 */
using System;
using System.IO;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class SerializerTests
    {
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        /// <summary>
        /// Writes into a StringWriter so the output can be compared as plain text.
        /// </summary>
        private static string Save(GanttModelXmlSerializer serializer, IGanttModel model)
        {
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, model);
            return writer.ToString();
        }

        [Fact]
        public void SimpleModelSavedToSdxlLoadsBackEqual()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            // Registers an int property named Cost with default 0; the loaded model gets the same
            // registration before reading.
            model.CustomActivityProperties.Add("Cost", typeof(int), 0);
            IActivity parent = model.NewActivity();
            // A non-ASCII name checks that such text survives the round trip.
            parent.Name = "Этап 1";
            model.Activities.Add(parent);
            IActivity a = model.NewActivity();
            a.Name = "Design";
            a.TimeInterval = new DateTimeInterval(Monday, TimeSpan.FromDays(2));
            a.WorkComplete = 0.5f;
            a.Info = "note";
            parent.ChildActivities.Add(a);
            ((BaseActivity)a)["Cost"] = 42;
            IActivity m = model.NewActivity();
            m.Name = "Review";
            m.Milestone = true;
            // The milestone has a zero-length interval.
            m.TimeInterval = new DateTimeInterval(Monday.AddDays(3), TimeSpan.Zero);
            model.Activities.Add(m);
            IResource r = model.NewResource();
            r.Name = "Ivan";
            r.MaxUnits = 2;
            model.Resources.Add(r);
            IReservation res = model.NewReservation(a, r);
            res.Units = 0.5f;
            model.Reservations.Add(res);
            model.Constraints.Add(model.NewConstraint(a, m, ConstraintType.EndToEnd));

            GanttModelXmlSerializer serializer = new GanttModelXmlSerializer();
            string xml = Save(serializer, model);

            SimpleGanttModel loaded = new SimpleGanttModel();
            loaded.CustomActivityProperties.Add("Cost", typeof(int), 0);
            serializer.Deserialize(new StringReader(xml), loaded);

            // Re-saving the loaded model must reproduce the same text, so anything dropped or
            // reordered while loading shows up here.
            Assert.Equal(xml, Save(serializer, loaded));
            // Lookups by the original IDs show that IDs are kept.
            IActivity a2 = loaded.FindActivity(a.ID);
            Assert.Equal("Design", a2.Name);
            Assert.Equal(parent.ID, a2.Parent.ID);
            Assert.Equal(a.TimeInterval, a2.TimeInterval);
            Assert.Equal(0.5f, a2.WorkComplete);
            Assert.Equal(42, ((BaseActivity)a2)["Cost"]);
            Assert.True(loaded.FindActivity(m.ID).Milestone);
            Assert.Equal(0.5f, loaded.FindReservation(a.ID, r.ID).Units);
            Assert.Equal(2f, loaded.FindResource(r.ID).MaxUnits);
            Assert.Equal(ConstraintType.EndToEnd, loaded.FindConstraint(a.ID, m.ID).Type);
        }

        [Fact]
        public void SchedulingModelSavedWithCalendarsLoadsBackEqual()
        {
            ProjectSchedulingModel model = new ProjectSchedulingModel();
            model.StartDate = Monday;
            // Makes Tuesday non-working on the project calendar.
            model.Calendar.SetNonWorking(Monday.AddDays(1), Monday.AddDays(1));
            model.BeginScheduleSession();
            SchedulingActivity a = (SchedulingActivity)model.NewActivity();
            a.Duration = TimeSpan.FromHours(16);
            model.Activities.Add(a);
            SchedulingActivity b = (SchedulingActivity)model.NewActivity();
            b.Duration = TimeSpan.FromHours(8);
            b.Constraint = ActivityConstraintType.StartNoEarlierThan;
            b.ConstraintDate = Monday.AddDays(7).AddHours(8);
            model.Activities.Add(b);
            SchedulingResource r = (SchedulingResource)model.NewResource();
            r.Name = "Ivan";
            model.Resources.Add(r);
            // The resource gets a calendar built on the project calendar, with Friday off in
            // addition.
            r.Calendar = new WorkCalendar("Ivan", model.Calendar);
            r.Calendar.SetNonWorking(DayOfWeek.Friday);
            model.Reservations.Add(model.NewReservation(a, r));
            SchedulingConstraint link = (SchedulingConstraint)model.NewConstraint(a, b, ConstraintType.EndToStart);
            // One tenth of a minute of lag.
            link.Lag = 1;
            model.Constraints.Add(link);
            model.EndScheduleSession();

            ProjectSchedulingModelSerializer serializer = new ProjectSchedulingModelSerializer();
            string xml = Save(serializer, model);
            ProjectSchedulingModel loaded = new ProjectSchedulingModel();
            serializer.Deserialize(new StringReader(xml), loaded);

            // The changed "Standard" calendar is added beside the model's own and becomes the
            // project calendar; the unchanged predefined ones are reused.
            Assert.Equal(4, loaded.BaseCalendars.Count);
            Assert.Equal("Standard", loaded.Calendar.CalendarName);
            SchedulingActivity b2 = (SchedulingActivity)loaded.FindActivity(b.ID);
            Assert.Equal(ActivityConstraintType.StartNoEarlierThan, b2.Constraint);
            // The loaded model yields the same dates as the source.
            Assert.Equal(b.StartTime, b2.StartTime);
            Assert.Equal(a.EndTime, loaded.FindActivity(a.ID).EndTime);
            // Tuesday is still off after loading, so 10:00 on Tuesday moves to Wednesday 8:00.
            Assert.Equal(Monday.AddDays(2).AddHours(8), loaded.Calendar.NextWorkingTime(Monday.AddDays(1).AddHours(10)));
            Assert.False(((SchedulingResource)loaded.FindResource(r.ID)).Calendar.IsWorkingDay(DayOfWeek.Friday));
            Assert.Equal(1, ((SchedulingConstraint)loaded.FindConstraint(a.ID, b.ID)).Lag);
        }
    }
}
