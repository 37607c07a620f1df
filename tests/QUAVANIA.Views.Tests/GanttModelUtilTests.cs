/*
 * Checks GanttModelUtil's sorting, violated-constraint detection and interval merging on a small
 * flat model, and checks that the internal set types hash the same after copying. Sorting takes
 * parallel arrays of property names and ascending flags, and an unknown property throws
 * ArgumentException.
 */
using System;
using System.Linq;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class GanttModelUtilTests
    {
        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        /// <summary>
        /// Adds the activity to the collection passed as to, starting day days after Monday.
        /// </summary>
        private static IActivity Add(SimpleGanttModel model, IActivityCollection to, string name, int day, int days)
        {
            IActivity a = model.NewActivity();
            a.Name = name;
            a.TimeInterval = new DateTimeInterval(Monday.AddDays(day), TimeSpan.FromDays(days));
            to.Add(a);
            return a;
        }

        [Fact]
        public void SortViolatedConstraintsAndMergedIntervals()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            IActivity c = Add(model, model.Activities, "C", 4, 1);
            IActivity a = Add(model, model.Activities, "A", 0, 2);
            IActivity b2 = Add(model, model.Activities, "B2", 1, 1);
            // B1 and B2 both start on day 1, so the second sort key, Name, puts B1 first.
            IActivity b1 = Add(model, model.Activities, "B1", 1, 4);

            // Sort by start, then by name.
            GanttModelUtil.SortActivities(model.Activities, new[] { "StartTime", "Name" }, new[] { true, true }, null, 0);
            Assert.Equal(new[] { "A", "B1", "B2", "C" }, model.Activities.Cast<IActivity>().Select(x => x.Name).ToArray());
            // A descending sort by name alone; GetActivities returns activities in collection
            // order.
            GanttModelUtil.SortActivities(model.Activities, new[] { "Name" }, new[] { false }, null, 0);
            Assert.Equal(new[] { "C", "B2", "B1", "A" }, GanttModelUtil.GetActivities(model).Select(x => x.Name).ToArray());
            Assert.Throws<ArgumentException>(() => GanttModelUtil.SortActivities(model.Activities, new[] { "Nothing" }, new[] { true }, null, 0));

            // A finish-to-start link is violated when the target starts before the source ends.
            IConstraint ok = model.NewConstraint(a, c, ConstraintType.EndToStart);
            // B1 ends on day 5 but C starts on day 4, so this link is violated. A ends on day 2,
            // so the first link holds.
            IConstraint late = model.NewConstraint(b1, c, ConstraintType.EndToStart);
            // C starts on day 4 and B2 on day 1; the target starts before the source, so this
            // start-to-start link is violated too.
            IConstraint ss = model.NewConstraint(c, b2, ConstraintType.StartToStart);
            model.Constraints.AddRange(new[] { ok, late, ss });
            Assert.Equal(new[] { ss, late }, GanttModelUtil.GetViolatedConstraints(c));
            // A's only link holds, so nothing is returned for it.
            Assert.Empty(GanttModelUtil.GetViolatedConstraints(a));

            // Merged intervals cover all the given activities.
            Assert.Equal(new DateTimeInterval(Monday, Monday.AddDays(5)), GanttModelUtil.MergeActivityIntervals(new[] { a, c }));
            // A covers days 0–2 and C days 4–5, so the merge above spans days 0–5, gap included.
            // No activities give DateTimeInterval.Empty.
            Assert.Equal(DateTimeInterval.Empty, GanttModelUtil.MergeActivityIntervals(new IActivity[0]));
        }

        [Fact]
        public void ACopiedSetHashesAsTheSetItCopies()
        {
            Internal.Collections.HashSet set = new Internal.Collections.HashSet();
            set.Add("A");
            set.Add("B");
            Internal.Collections.HashSet copy = (Internal.Collections.HashSet)set.Clone();
            Assert.True(copy.Equals(set));
            Assert.Equal(set.GetHashCode(), copy.GetHashCode());
            copy.Remove("A");
            // After removing A, the copy hashes like a fresh set holding only B, so the hash
            // follows the contents.
            Assert.Equal(new Internal.Collections.HashSet { "B" }.GetHashCode(), copy.GetHashCode());

            Internal.Collections.SortedSet sorted = new Internal.Collections.SortedSet();
            sorted.Add("A");
            // A SortedSet built from another one hashes the same.
            Assert.Equal(sorted.GetHashCode(), new Internal.Collections.SortedSet(sorted).GetHashCode());
        }
    }
}
