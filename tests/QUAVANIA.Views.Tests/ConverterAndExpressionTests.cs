/*
 * Checks that PrettyTimeSpanConverter turns TimeSpan values into text and back. It also checks the
 * expression language used for bar-style filters and labels, which Expression parses and evaluates
 * against an ActivityEvaluationContext wrapping one activity. Syntax errors and unknown names both
 * surface as FormatException.
 */
using System;
using System.Globalization;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Internal.Expressions;
using QUAVANIA.Views.Util;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    public class ConverterAndExpressionTests
    {
        [Fact]
        public void PrettyTimeSpanConverterParsesAndWritesDaysAndTime()
        {
            PrettyTimeSpanConverter converter = new PrettyTimeSpanConverter();
            CultureInfo invariant = CultureInfo.InvariantCulture;

            // Text has an optional day count followed by day or days, then an optional h:mm:ss
            // time. Writing pads hours to two digits and leaves out a zero time part, as the 2-day
            // case shows.
            object value = converter.ConvertFrom(null, invariant, "1 day 03:29:00");

            Assert.Equal(new TimeSpan(1, 3, 29, 0), value);
            Assert.Equal("1 day 03:29:00", converter.ConvertTo(null, invariant, value, typeof(string)));
            Assert.Equal(new TimeSpan(4, 2, 29, 0), converter.ConvertFrom(null, invariant, "4 days 2:29:00"));
            Assert.Equal("2 days", converter.ConvertTo(null, invariant, TimeSpan.FromDays(2), typeof(string)));
            Assert.Equal(TimeSpan.FromDays(1), converter.ConvertFrom(null, invariant, "1 day"));
            Assert.Equal(new TimeSpan(2, 29, 0), converter.ConvertFrom(null, invariant, "2:29:00"));
        }

        /// <summary>
        /// Adds a top-level activity named Design lasting the given number of days; a zero-day
        /// milestone has equal start and end.
        /// </summary>
        private static IActivity NewActivity(SimpleGanttModel model, DateTime start, double days, bool milestone)
        {
            IActivity a = model.NewActivity();
            a.Name = "Design";
            a.TimeInterval = new DateTimeInterval(start, TimeSpan.FromDays(days));
            a.Milestone = milestone;
            model.Activities.Add(a);
            return a;
        }

        [Fact]
        public void BarStyleFilterExpressionIsEvaluatedAgainstAnActivity()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            IActivity early = NewActivity(model, new DateTime(2024, 1, 10), 2, false);
            IActivity late = NewActivity(model, new DateTime(2024, 3, 10), 2, false);
            IActivity milestone = NewActivity(model, new DateTime(2024, 1, 10), 0, true);
            // Passes only a non-milestone activity that ends on or before the date literal between
            // # signs and is not fully complete. Early ends two days after its start and passes,
            // late ends too late, and the milestone fails Normal. Early fails too once
            // WorkComplete reaches 1.
            Expression filter = new Expression("Normal && (EndTime<=#2/1/2024#) && (WorkComplete<1)");
            filter.Parse();

            Assert.True(filter.EvalBoolean(new ActivityEvaluationContext(early)));
            Assert.False(filter.EvalBoolean(new ActivityEvaluationContext(late)));
            Assert.False(filter.EvalBoolean(new ActivityEvaluationContext(milestone)));
            early.WorkComplete = 1;
            Assert.False(filter.EvalBoolean(new ActivityEvaluationContext(early)));
        }

        [Fact]
        public void ExpressionsFollowPrecedenceAndFormatText()
        {
            SimpleGanttModel model = new SimpleGanttModel();
            IActivity a = NewActivity(model, new DateTime(2024, 1, 10), 2, false);
            ActivityEvaluationContext context = new ActivityEvaluationContext(a);
            // Invariant culture fixes the month name and number formats in the text results below.
            context.FormatInfo = CultureInfo.InvariantCulture;

            // Eval parses on its own, and numbers come out as double: 1 + 2 * 3 gives 7 because *
            // binds tighter, brackets give 9, and unary minus applies before the sum, giving -1.
            Assert.Equal(7.0, new Expression("1 + 2 * 3").Eval(context));
            Assert.Equal(9.0, new Expression("(1 + 2) * 3").Eval(context));
            Assert.Equal(-1.0, new Expression("-3 + 2").Eval(context));
            Assert.Equal(true, new Expression("!(1 > 2) && 2 >= 2 || false").Eval(context));
            Assert.Equal("Design", new Expression("((Name != '')? Name : ID)").EvalString(context));
            // $activity becomes the localized resource string for Activity, and {StartTime:MMMM
            // dd} formats the start time with a .NET format string; the C# source holds
            // backslash-n, which the expression turns into a newline.
            Assert.Equal(GanttResourceManager.GetString(GanttResourceManager.Activity) + " : Design\nJanuary 10", new Expression("$activity + ' : ' + Name + '\\n' + {StartTime:MMMM dd}").EvalString(context));
            // A trailing operator fails at Parse; an unknown name is reported as FormatException
            // when Eval resolves it against the context.
            Assert.Throws<FormatException>(() => new Expression("Name +").Parse());
            Assert.Throws<FormatException>(() => new Expression("Unknown == 1").Eval(context));
        }
    }
}
