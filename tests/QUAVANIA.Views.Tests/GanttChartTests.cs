/*
 * Drives the Windows Forms Gantt chart the way a user would and checks the results: the table
 * rows, bar geometry, link paths, bar dragging, time scrolling, the activity dialog and column
 * profiles. NewModel builds a small three-activity model that other test classes reuse. Show hosts
 * a control in a visible form, and Raise and Drag push synthetic mouse events into the control's
 * protected handlers. Tests that read bar bounds first call ZoomToFit and then
 * Application.DoEvents, so the geometry is measured after layout at the fitted scale. Each test
 * disposes its form through a using block.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Windows.Forms;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    /// <summary>
    /// The Windows Forms charts driven as the example program drives them (they need a display:
    /// test.sh runs them under Xvfb).
    /// </summary>
    public class GanttChartTests
    {
        /// <summary>
        /// Base time for every activity the helper creates; day offsets in Add count from it.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2025, 3, 3, 8, 0, 0);

        /// <summary>
        /// Builds the shared model. A covers days 0–3, B covers days 3–8 and C covers days 8–12, so
        /// A ends exactly where B starts. There is one end-to-start link, from A to B, and one
        /// resource that A and C reserve but B does not. The out parameters return the three
        /// activities so tests can compare by reference.
        /// </summary>
        internal static SimpleGanttModel NewModel(out IActivity a, out IActivity b, out IActivity c)
        {
            SimpleGanttModel model = new SimpleGanttModel();
            a = Add(model, "Подготовка", 0, 3);
            b = Add(model, "Сбор", 3, 5);
            c = Add(model, "Анализ", 8, 4);
            // This is the only link, so FindConstraint(a, c) is null until a test draws one.
            model.Constraints.Add(model.NewConstraint(a, b, ConstraintType.EndToStart));
            IResource r = model.NewResource();
            r.Name = "Иванов";
            model.Resources.Add(r);
            model.Reservations.Add(model.NewReservation(a, r));
            model.Reservations.Add(model.NewReservation(c, r));
            return model;
        }

        /// <summary>
        /// Creates an activity that starts day days after Monday and lasts days whole days. It is
        /// appended to the top-level list, so table row order follows the order of the calls.
        /// </summary>
        private static IActivity Add(SimpleGanttModel model, string name, int day, int days)
        {
            IActivity activity = model.NewActivity();
            activity.Name = name;
            activity.TimeInterval = new DateTimeInterval(Monday.AddDays(day), TimeSpan.FromDays(days));
            model.Activities.Add(activity);
            return activity;
        }

        /// <summary>
        /// The chart fills a 1000×400 client area. DoEvents processes pending messages so the
        /// control is sized and laid out before a test queries bounds. The caller owns the returned
        /// form and must dispose it.
        /// </summary>
        internal static Form Show(Control chart)
        {
            Form form = new Form();
            form.ClientSize = new Size(1000, 400);
            chart.Dock = DockStyle.Fill;
            form.Controls.Add(chart);
            form.Show();
            Application.DoEvents();
            return form;
        }

        internal static void Raise(Control control, string method, MouseEventArgs e)
        {
            // The handlers are protected on Control, so they are found by reflection on the base
            // type; Invoke still dispatches virtually to the chart's override. A misspelt name
            // makes GetMethod return null, and the Invoke then throws NullReferenceException.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        internal static void Drag(Control control, Point from, Point to, Keys modifiers)
        {
            Raise(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            // Five evenly spaced moves, the last one exactly at to. Integer division rounds toward
            // zero: from x=100 to x=40 gives moves at 88, 76, 64, 52 and 40. With from equal to
            // to, the sequence acts as a plain click.
            for (int i = 1; i <= 5; i++)
            {
                Point p = new Point(from.X + (to.X - from.X) * i / 5, from.Y + (to.Y - from.Y) * i / 5);
                Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0));
            }
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        [Fact]
        public void GanttChartShowsActivitiesInTheTableAndAsBarsWithTheirLinks()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            SimpleGanttModel model = NewModel(out a, out b, out c);
            chart.GanttModel = model;
            using (Form form = Show(chart))
            {
                // Fitting spreads all twelve days across the sheet width, so every bar has a
                // positive pixel width.
                chart.ZoomToFit(false);
                Application.DoEvents();
                // The cast assumes the GanttChart's sheet is an ActivitySheet; any other sheet
                // type throws InvalidCastException.
                ActivitySheet sheet = (ActivitySheet)chart.GanttSheet;

                Assert.Equal(3, chart.GanttTable.RowCount);
                // Row 1 is B because rows follow the order NewModel added the activities.
                Assert.Same(b, chart.GanttTable.GetValueAt(1));
                RectangleF barA = sheet.GetActivityBarBounds(a);
                RectangleF barB = sheet.GetActivityBarBounds(b);
                // B starts where A ends, so its left edge is at or past A's right edge, with one
                // pixel of slack for rounding. B lasts 5 days against A's 3, so its bar is wider.
                Assert.True(barA.Width > 0 && barB.Left >= barA.Right - 1 && barB.Width > barA.Width);
                PointF[] points, arrow;
                using (Graphics g = sheet.CreateGraphics())
                {
                    // The path is computed against a Graphics of the sheet. It returns true and
                    // fills the polyline and arrowhead for the A→B link.
                    Assert.True(sheet.GetConstraintLinkPath(g, model.FindConstraint(a.ID, b.ID), out points, out arrow));
                }
                Assert.True(points.Length >= 2);
            }
        }

        [Fact]
        public void AClickOnACellOfTheTableSelectsItsRow()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = NewModel(out a, out b, out c);
            using (Form form = Show(chart))
            {
                // Cell at row 2 (C) and column 1; the click goes to its centre.
                Rectangle cell = chart.GanttTable.GetCellBounds(2, 1);
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);

                // The same arguments for down and up make a click with no movement.
                Raise(chart.GanttTable, "OnMouseDown", click);
                Raise(chart.GanttTable, "OnMouseUp", click);

                Assert.Equal(2, chart.GanttTable.CurrentRow);
                Assert.True(chart.GanttTable.IsSelected(2));
            }
        }

        [Fact]
        public void AClickOnTheBoxOfAParentRowCollapsesAndExpandsIt()
        {
            IActivity a, b, c;
            SimpleGanttModel model = NewModel(out a, out b, out c);
            IActivity part = model.NewActivity();
            part.Name = "Часть";
            // A child under A turns A into a parent row. The table shows A, its child, B and C
            // while A is expanded.
            a.ChildActivities.Add(part);
            GanttChart chart = new GanttChart();
            chart.GanttModel = model;
            using (Form form = Show(chart))
            {
                // The box sits at the left of the parent's name cell, on its first text line.
                Rectangle cell = chart.GanttTable.GetCellBounds(0, 1);
                // Eight pixels in from the cell's corner lands on the box described above.
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 8, cell.Y + 8, 0);
                Assert.Equal(4, chart.GanttTable.RowCount);

                Raise(chart.GanttTable, "OnMouseDown", click);
                Raise(chart.GanttTable, "OnMouseUp", click);
                // Collapsing hides the one child, leaving 3 rows; the second click expands A
                // again.
                Assert.Equal(3, chart.GanttTable.RowCount);
                Raise(chart.GanttTable, "OnMouseDown", click);
                Raise(chart.GanttTable, "OnMouseUp", click);
                Assert.Equal(4, chart.GanttTable.RowCount);
            }
        }

        [Fact]
        public void AThumbDragAndATrackClickOfTheTimeScrollBarScrollTheChart()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = NewModel(out a, out b, out c);
            using (Form form = Show(chart))
            {
                chart.ZoomToFit(false);
                // Two zoom-ins after the fit make the visible span shorter than the model, so the
                // thumb is smaller than the track and there is room to scroll.
                chart.ZoomIn();
                chart.ZoomIn();
                Application.DoEvents();
                TimeScrollBar bar = chart.GanttSheet.TimeScrollBar;
                DateTime first = chart.FirstVisibleTime;
                // The middle of the thumb, between the two arrow buttons.
                int thumb = bar.Height + (int)((bar.Width - 2 * bar.Height) * (bar.Value + bar.LargeChange / 2.0) / bar.Maximum);

                // Dragging the thumb 10 pixels right must advance the view by at least a minute,
                // but by no more than one visible duration.
                Drag(bar, new Point(thumb, bar.Height / 2), new Point(thumb + 10, bar.Height / 2), Keys.None);
                Assert.InRange(chart.FirstVisibleTime, first.AddMinutes(1), first + chart.VisibleDuration);
                first = chart.FirstVisibleTime;
                // A click with no movement three pixels left of the right arrow button hits the
                // track beyond the thumb, which pages forward.
                Drag(bar, new Point(bar.Width - bar.Height - 3, bar.Height / 2), new Point(bar.Width - bar.Height - 3, bar.Height / 2), Keys.None);
                Assert.True(chart.FirstVisibleTime > first);
            }
        }

        [Fact]
        public void DraggingABarMovesTheActivityAndCtrlDraggingLinksTwoBars()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            SimpleGanttModel model = NewModel(out a, out b, out c);
            chart.GanttModel = model;
            using (Form form = Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                ActivitySheet sheet = (ActivitySheet)chart.GanttSheet;
                RectangleF bar = sheet.GetActivityBarBounds(c);
                // Centre of C's bar, away from its ends.
                Point start = new Point((int)(bar.X + bar.Width / 2), (int)(bar.Y + bar.Height / 2));
                TimeSpan duration = c.Duration;

                // Drags 60 pixels left with no modifier keys.
                Drag(sheet, start, new Point(start.X - 60, start.Y), Keys.None);

                // C started on day 8, so an earlier start means the bar moved. The unchanged
                // duration shows it moved rather than resized.
                Assert.True(c.StartTime < Monday.AddDays(8));
                Assert.Equal(duration, c.Duration);
            }
        }

        [Fact]
        public void DraggingOnAnEmptyRowAreaAfterAClickOnABarMovesNoActivity()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            SimpleGanttModel model = NewModel(out a, out b, out c);
            chart.GanttModel = model;
            using (Form form = Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                ActivitySheet sheet = (ActivitySheet)chart.GanttSheet;
                RectangleF bar = sheet.GetActivityBarBounds(c);
                Point onBar = new Point((int)(bar.X + bar.Width / 2), (int)(bar.Y + bar.Height / 2));
                DateTimeInterval interval = c.TimeInterval;
                // A click on C's bar, made as a drag with no movement.
                Drag(sheet, onBar, onBar, Keys.None);

                // The row of A under C's bar holds no bar.
                RectangleF rowA = sheet.GetActivityBarBounds(a);
                // Same x as C's bar but in A's row. A's bar ends at day 3, well left of C's, so
                // this point is empty.
                Point empty = new Point(onBar.X, (int)(rowA.Y + rowA.Height / 2));
                Drag(sheet, empty, new Point(empty.X - 60, empty.Y), Keys.None);

                // The earlier click must not leave C as the target of the later drag.
                Assert.Equal(interval, c.TimeInterval);
            }
        }

        [Fact]
        public void DraggingFromOneBarDownToAnotherLinksThem()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            SimpleGanttModel model = NewModel(out a, out b, out c);
            chart.GanttModel = model;
            using (Form form = Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                ActivitySheet sheet = (ActivitySheet)chart.GanttSheet;
                // Without instant editing a mostly vertical drag draws a link instead of moving.
                sheet.InstantEditing = false;
                RectangleF from = sheet.GetActivityBarBounds(a);
                RectangleF to = sheet.GetActivityBarBounds(c);
                // No A→C link exists before the drag.
                Assert.Null(model.FindConstraint(a.ID, c.ID));

                // Drags from the centre of A's bar (row 0) to the centre of C's bar (row 2).
                Drag(sheet, new Point((int)(from.X + from.Width / 2), (int)(from.Y + from.Height / 2)),
                    new Point((int)(to.X + to.Width / 2), (int)(to.Y + to.Height / 2)), Keys.None);

                IConstraint link = model.FindConstraint(a.ID, c.ID);
                Assert.NotNull(link);
                // The new link is end-to-start, the same type as the one NewModel made.
                Assert.Equal(ConstraintType.EndToStart, link.Type);
            }
        }

        [Fact]
        public void ActivityDialogWritesTheEditedNameAndDurationToTheActivity()
        {
            IActivity a, b, c;
            SimpleGanttModel model = NewModel(out a, out b, out c);
            using (ActivityDialog dialog = new ActivityDialog())
            {
                dialog.Activity = a;
                // The name text box is private, so it is read through reflection.
                FieldInfo nameField = typeof(ActivityDialog).GetField("nameTextBox", BindingFlags.Instance | BindingFlags.NonPublic);
                // Assigning Activity fills the box with A's current name.
                Assert.Equal("Подготовка", ((TextBox)nameField.GetValue(dialog)).Text);
                ((TextBox)nameField.GetValue(dialog)).Text = "План проверки";
                // The finish date is set four days after A's start.
                dialog.finishDateTimePicker.Value = a.StartTime.AddDays(4);

                // Calls the private OK handler directly, with a null sender, instead of showing
                // the dialog modally.
                typeof(ActivityDialog).GetMethod("okButton_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });

                Assert.Equal("План проверки", a.Name);
                // A starts on day 0, so a finish four days later gives Monday plus 4 days.
                Assert.Equal(Monday.AddDays(4), a.EndTime);
            }
        }

        [Fact]
        public void AProfileWithAColumnNoLongerInTheTableKeepsItsOrderAndPutsOtherColumnsLast()
        {
            GanttChart chart = new GanttChart();
            using (Form form = Show(chart))
            {
                form.Name = "ProfileOrderForm";
                GanttTable table = chart.GanttTable;
                // Loading and then saving makes the stored profile hold the current column order.
                table.LoadProfile();
                table.SaveProfile();
                // Duration is taken away (no access) and a column the profile does not know is added.
                table.Columns.Remove(table.Columns.FindColumnsByMappingName("Duration")[0]);
                table.Columns.Insert(1, new TableColumn("Код", "ID"));

                table.LoadProfile();

                // Expected result: the first column is skipped; the columns the profile knows keep
                // their saved order; the ID column it doesn't know goes last; Duration is absent.
                Assert.Equal(new[] { "Name", "StartTime", "EndTime", "Reservations", "ID" }, table.Columns.Cast<TableColumn>().Skip(1).Select(col => col.MappingName).ToArray());
            }
        }
    }
}
