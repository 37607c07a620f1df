/*
 * Checks SimpleGanttModel as the container for nested activities, resources, reservations and
 * constraints, and as the source of Changing and Changed events for each collection. Handlers can
 * log these events, cancel a change or substitute its value. The tests also pin the model's
 * integrity rules. IDs are generated, and a summary's interval is derived from its children.
 * Removal cascades to links and bookings. Cyclic and duplicate links are refused, as are taken
 * IDs. MoveActivity reparents an activity and raises a Move event.
 */
using System;
using System.Collections;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Creates an activity with a fractional-day interval and adds it to the given collection,
        /// which may be the top-level list or a parent's ChildActivities.
        /// </summary>
        private static IActivity Add(IGanttModel model, IActivityCollection to, string name, DateTime start, double days)
        {
            IActivity a = model.NewActivity();
            a.Name = name;
            a.TimeInterval = new DateTimeInterval(start, TimeSpan.FromDays(days));
            to.Add(a);
            return a;
        }

        [Fact]
        public void SimpleModelHoldsActivitiesResourcesReservationsConstraintsAndRaisesEvents()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
            // Each handler flattens its event into a string, casting the action to int. The
            // activity entries end with the property name, which adds nothing for an addition;
            // that is why the Add assertion below has a trailing space.
            model.ActivitiesChanging += (s, e) => log.Add("activity changing " + (int)e.Action + " " + e.Property);
            model.ActivitiesChanged += (s, e) => log.Add("activity changed " + (int)e.Action + " " + e.Property);
            model.ConstraintsChanged += (s, e) => log.Add("constraint changed " + (int)e.Action);
            model.ReservationsChanged += (s, e) => log.Add("reservation changed " + (int)e.Action);
            model.ResourcesChanged += (s, e) => log.Add("resource changed " + (int)e.Action);

            DateTime d = new DateTime(2024, 3, 4);
            IActivity project = Add(model, model.Activities, "Project", d, 1);
            IActivity design = Add(model, project.ChildActivities, "Design", d, 2);
            IActivity build = Add(model, project.ChildActivities, "Build", d.AddDays(2), 3);
            IResource ivan = model.NewResource();
            ivan.Name = "Ivan";
            model.Resources.Add(ivan);
            model.Reservations.Add(model.NewReservation(build, ivan));
            model.Constraints.Add(model.NewConstraint(design, build, ConstraintType.EndToStart));

            // Actions are logged as numbers: Add = 0, PropertyChange = 2.
            // IDs come from the prefixes, the summary spans its children.
            Assert.Equal("A0", project.ID);
            Assert.Same(design, model.FindActivity(design.ID));
            Assert.True(project.IsSummary);
            // Design covers days 0 to 2 and Build covers days 2 to 5, so the summary spans d to
            // d+5 instead of the one day it was given.
            Assert.Equal(new DateTimeInterval(d, d.AddDays(5)), project.TimeInterval);
            // A reservation is looked up by activity ID and then resource ID.
            Assert.Same(ivan, model.FindReservation(build.ID, ivan.ID).Resource);
            Assert.Equal(ConstraintType.EndToStart, model.FindConstraint(design.ID, build.ID).Type);
            Assert.Contains("activity changed 0 ", log);
            Assert.Contains("resource changed 0", log);
            Assert.Contains("reservation changed 0", log);
            Assert.Contains("constraint changed 0", log);

            // A property change is announced before and after.
            log.Clear();
            design.Name = "Design 2";
            // Exactly two entries are logged: the Changing entry comes first, and both carry
            // action 2 and the property name.
            Assert.Equal(new[] { "activity changing 2 Name", "activity changed 2 Name" }, log.ToArray());

            // Removing an activity takes its links and bookings along.
            project.ChildActivities.Remove(build);
            // Removing the activity from its parent's list also removes it from the model's
            // lookup. It takes the link and the reservation with it, including the entry in the
            // resource's own Reservations list.
            Assert.Null(model.FindActivity(build.ID));
            Assert.Equal(0, model.Constraints.Count);
            Assert.Equal(0, model.Reservations.Count);
            Assert.Equal(0, ivan.Reservations.Count);
        }

        [Fact]
        public void ChangingHandlerCancelsOrReplacesTheValue()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            IActivity a = Add(model, model.Activities, "A", new DateTime(2024, 1, 1), 1);
            model.ActivitiesChanging += (s, e) =>
            {
                // Setting Cancel leaves the old value in place.
                if (e.Property == "Name" && (string)e.Value == "forbidden") e.Cancel = true;
                // Assigning e.Value replaces the value that gets stored.
                if (e.Property == "Info") e.Value = "replaced";
            };
            a.Name = "forbidden";
            a.Info = "given";
            // Name keeps "A" because its change was cancelled; Info holds the handler's value
            // rather than "given".
            Assert.Equal("A", a.Name);
            Assert.Equal("replaced", a.Info);
        }

        [Fact]
        public void ModelRefusesCyclesDuplicatesAndTakenIDs()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            DateTime d = new DateTime(2024, 1, 1);
            IActivity a = Add(model, model.Activities, "A", d, 1);
            IActivity b = Add(model, model.Activities, "B", d, 1);
            IActivity c = Add(model, model.Activities, "C", d, 1);
            // These two links form the chain A to B to C.
            model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToStart));
            model.Constraints.Add(model.NewConstraint(b, c, ConstraintType.StartToStart));

            // A link from C to A would close the cycle A, B, C, A.
            Assert.Throws<BadConstraintPathException>(() => model.Constraints.Add(model.NewConstraint(c, a, ConstraintType.EndToStart)));
            // A second link between A and B is refused even with a different type, so each pair
            // holds at most one link.
            Assert.Throws<BadConstraintPathException>(() => model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToEnd)));
            // Assigning an ID that another activity already uses throws.
            Assert.Throws<InvalidOperationException>(() => b.ID = a.ID);
            // The refused additions left nothing behind.
            Assert.Equal(2, model.Constraints.Count);

            // A link to a child of a linked summary would close a cycle through the parent.
            IActivity child = Add(model, c.ChildActivities, "C1", d, 1);
            Assert.Throws<BadConstraintPathException>(() => model.Constraints.Add(model.NewConstraint(child, a, ConstraintType.EndToStart)));
        }

        [Fact]
        public void MoveActivityChangesParentAndRaisesMove()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            DateTime d = new DateTime(2024, 1, 1);
            IActivity p = Add(model, model.Activities, "P", d, 1);
            IActivity x = Add(model, model.Activities, "X", d.AddDays(3), 1);
            ActivitiesChangeEventArgs move = null;
            model.ActivitiesChanged += (s, e) => { if (e.Action == ActivitiesAction.Move) move = e; };

            // Moves X from the top level into P's child list at index 0.
            model.MoveActivity(x, p, 0);

            Assert.Same(p, x.Parent);
            Assert.Equal(1, model.Activities.Count);
            // OldParent is null because X came from the top level.
            Assert.Null(move.OldParent);
            Assert.Same(p, move.NewParent);
            // As a summary, P now takes X's interval, days 3 to 4, instead of its own days 0 to 1.
            Assert.Equal(new DateTimeInterval(d.AddDays(3), d.AddDays(4)), p.TimeInterval);
        }
    }
}
