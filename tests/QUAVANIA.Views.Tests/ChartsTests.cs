/*
 * Drives the schedule, reservation, load and calendar charts, the time scale and its scroll bar,
 * the clipboard and printing, each inside a shown form built by GanttChartTests.Show. Mouse input
 * goes through GanttChartTests.Drag, which calls the controls' protected handlers directly.
 * Results are read back from bar bounds, hit tests and model values. Application.DoEvents after
 * ZoomToFit, zooming or scrolling lets pending layout and painting run before anything is
 * measured. Printing is driven by BitmapPrintController, which plays the document's print events
 * onto bitmaps, and HasInk then checks bands of those bitmaps for drawn pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using QUAVANIA.Views.Gantt;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Printing;
using Xunit;

namespace QUAVANIA.Views.Tests
{
    /// <summary>
    /// The other charts, the time scale, the clipboard and printing, over the model of
    /// GanttChartTests (needs a display).
    /// </summary>
    public class ChartsTests
    {
        /// <summary>
        /// Prints each page into a bitmap of its size (100 dpi), as a preview does, without a
        /// printer.
        /// </summary>
        private class BitmapPrintController
        {
            /// <summary>
            /// One bitmap for each page passed to OnPrintPage, in print order; the print test
            /// compares this count with the document's own page count.
            /// </summary>
            internal System.Collections.Generic.List<Bitmap> Pages = new System.Collections.Generic.List<Bitmap>();

            /// <summary>
            /// Invokes a non-public PrintDocument handler by name through reflection; a misspelt
            /// name makes GetMethod return null, and the Invoke call then throws.
            /// </summary>
            private static void Call(PrintDocument document, string method, EventArgs e)
            {
                typeof(PrintDocument).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(document, new object[] { e });
            }

            /// <summary>
            /// Plays the sequence a print run uses: one begin event, page events while the document
            /// sets HasMorePages, then one end event.
            /// </summary>
            internal void PrintTo(PrintDocument document, Rectangle pageBounds, Rectangle marginBounds)
            {
                Call(document, "OnBeginPrint", new PrintEventArgs());
                bool more;
                // The loop also stops at 50 pages, so a document that never clears HasMorePages
                // ends the test instead of hanging it.
                do
                {
                    // Each page gets a fresh bitmap the size of pageBounds, cleared to white, and
                    // its Graphics is disposed before the next page so only the bitmap is kept.
                    Bitmap page = new Bitmap(pageBounds.Width, pageBounds.Height);
                    Pages.Add(page);
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        // marginBounds goes in as the drawing area and pageBounds as the whole
                        // sheet; the document's DefaultPageSettings supplies the rest.
                        PrintPageEventArgs e = new PrintPageEventArgs(g, marginBounds, pageBounds, document.DefaultPageSettings);
                        Call(document, "OnPrintPage", e);
                        more = e.HasMorePages;
                    }
                }
                while (more && Pages.Count < 50);
                Call(document, "OnEndPrint", new PrintEventArgs());
            }
        }

        /// <summary>
        /// Scans rows top to bottom inclusive, clamped to the bitmap, and every second pixel across
        /// each row, reporting whether any pixel is not pure white. ToArgb is compared because
        /// Color equality also compares names. For example, HasInk(page, 0, 60) looks at the first
        /// 61 rows.
        /// </summary>
        private static bool HasInk(Bitmap bitmap, int top, int bottom)
        {
            for (int y = Math.Max(0, top); y <= Math.Min(bitmap.Height - 1, bottom); y += 1)
                for (int x = 0; x < bitmap.Width; x += 2)
                    if (bitmap.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                        return true;
            return false;
        }

        [Fact]
        public void ScheduleChartShowsTheReservationsOfEachResourceInItsRow()
        {
            IActivity a, b, c;
            // NewModel's single resource is reserved on a and c, so the schedule has one resource
            // row holding two bars.
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            ScheduleChart chart = new ScheduleChart();
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                IResource ivanov = chart.GetResourceAt(0);
                IReservation[] reservations = new IReservation[2];
                // Reservations are copied out in collection order, and index 0 is taken as the
                // earlier bar.
                model.Reservations.CopyTo(reservations, 0);
                Assert.Equal(1, chart.GanttTable.RowCount);
                Assert.Equal("Иванов", ivanov.Name);
                RectangleF first = chart.GanttSheet.GetActivityBarBounds(reservations[0]);
                RectangleF second = chart.GanttSheet.GetActivityBarBounds(reservations[1]);
                // Both bars lie in the one resource row, so they share a top edge, and c begins
                // five days after a ends, so the second bar starts right of the first.
                Assert.True(first.Width > 0 && second.Left > first.Right);
                Assert.Equal(first.Top, second.Top);
            }
        }

        [Fact]
        public void ADragOverAnEmptyPartOfTheScheduleAfterAClickOnABarLeavesTheBar()
        {
            IActivity a, b, c;
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            ScheduleChart chart = new ScheduleChart();
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                IReservation[] reservations = new IReservation[2];
                model.Reservations.CopyTo(reservations, 0);
                RectangleF first = chart.GanttSheet.GetActivityBarBounds(reservations[0]);
                RectangleF second = chart.GanttSheet.GetActivityBarBounds(reservations[1]);
                // Centre of the second bar, which is the one the click lands on.
                Point bar = new Point((int)(second.X + second.Width / 2), (int)(second.Y + second.Height / 2));
                // Between the two bars of the row.
                Point empty = new Point((int)((first.Right + second.Left) / 2), bar.Y);
                DateTime start = c.StartTime;

                // A press and release at one point is a click on the bar; the drag after it starts
                // in the gap, and c must keep its start.
                GanttChartTests.Drag(chart.GanttSheet, bar, bar, Keys.None);
                GanttChartTests.Drag(chart.GanttSheet, empty, new Point(empty.X + 60, empty.Y), Keys.None);

                Assert.Equal(start, c.StartTime);
            }
        }

        [Fact]
        public void ADragOverAnEmptyPartOfTheReservationRowsAfterAClickOnABarLeavesTheBar()
        {
            IActivity a, b, c;
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            ReservationChart chart = new ReservationChart();
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                // Each reservation has its own row in this chart, so the two bars lie in different
                // rows.
                RectangleF first = chart.GanttSheet.GetActivityBarBounds(chart.GetReservationAt(0));
                RectangleF second = chart.GanttSheet.GetActivityBarBounds(chart.GetReservationAt(1));
                Point bar = new Point((int)(second.X + second.Width / 2), (int)(second.Y + second.Height / 2));
                // The first row holds no bar at the time of the second one.
                Point empty = new Point(bar.X, (int)(first.Y + first.Height / 2));
                // The clicked activity is read from row 1 so the check does not depend on which
                // reservation ended up there.
                IActivity clicked = chart.GetReservationAt(1).Activity;
                DateTime start = clicked.StartTime;

                GanttChartTests.Drag(chart.GanttSheet, bar, bar, Keys.None);
                GanttChartTests.Drag(chart.GanttSheet, empty, new Point(empty.X + 60, empty.Y), Keys.None);

                Assert.Equal(start, clicked.StartTime);
            }
        }

        /// <summary>
        /// Reverses ordinal comparison of the reservations' activity names; the test expects a's
        /// reservation first under it.
        /// </summary>
        private class ByActivityNameDescending : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                return -string.CompareOrdinal(((IReservation)x).Activity.Name, ((IReservation)y).Activity.Name);
            }
        }

        /// <summary>
        /// Ordinal comparison of activity names, used after a column sort to check that a later
        /// sort fully replaces an earlier one.
        /// </summary>
        private class ByActivityNameAscending : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                return string.CompareOrdinal(((IReservation)x).Activity.Name, ((IReservation)y).Activity.Name);
            }
        }

        [Fact]
        public void ReservationChartReordersItsRowsBySort()
        {
            IActivity a, b, c;
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            ReservationChart chart = new ReservationChart();
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                Assert.Equal(2, chart.GanttTable.RowCount);
                chart.GanttTable.SortRows(new ByActivityNameDescending());
                Assert.Same(a, chart.GetReservationAt(0).Activity);

                // A sort by the Units column runs between the two comparer sorts; the final
                // ascending sort must still decide the order (c before a), and the bar tops must
                // follow the new row order.
                chart.GanttTable.SortRows("Units", true);
                chart.GanttTable.SortRows(new ByActivityNameAscending());

                Assert.Same(c, chart.GetReservationAt(0).Activity);
                Assert.Same(a, chart.GetReservationAt(1).Activity);
                Assert.True(chart.GanttSheet.GetActivityBarBounds(chart.GetReservationAt(0)).Top < chart.GanttSheet.GetActivityBarBounds(chart.GetReservationAt(1)).Top);
            }
        }

        [Fact]
        public void LoadChartShowsTheLoadOfTheResource()
        {
            IActivity a, b, c;
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            LoadChart chart = new LoadChart();
            chart.GanttModel = model;
            // The load chart shows a single resource, so the model's only resource is set before
            // the chart is shown.
            IResource[] resources = new IResource[1];
            model.Resources.CopyTo(resources, 0);
            chart.Resource = resources[0];
            using (Form form = GanttChartTests.Show(chart))
            using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
            {
                // DrawToBitmap forces a paint; MaxScaleValue is then expected to be positive,
                // since the resource holds reservations on a and c.
                chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                Assert.Same(resources[0], chart.Resource);
                Assert.True(chart.MaxScaleValue > 0);
            }
        }

        [Fact]
        public void CalendarViewPutsAnActivityOnTheDaysItCovers()
        {
            IActivity a, b, c;
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            CalendarView view = new CalendarView();
            view.GanttModel = model;
            using (Form form = GanttChartTests.Show(view))
            {
                // Starting the calendar on a's day puts b, which starts three days later, in the
                // visible range.
                view.FirstVisibleDate = a.StartTime.Date;
                Application.DoEvents();
                Rectangle cells = view.CellsRectangle;
                bool found = false;
                // Hit-tests a grid every 2 pixels down and 4 across inside the cells until some
                // point reports b as an Activity hit; both loops stop as soon as found turns true.
                for (int y = cells.Top + 2; y < cells.Bottom && !found; y += 2)
                {
                    for (int x = cells.Left + 2; x < cells.Right && !found; x += 4)
                    {
                        CalendarView.HitTestInfo hti = view.HitTest(new Point(x, y));
                        found = hti.Type == CalendarView.HitTestType.Activity && hti.Activity == b;
                    }
                }
                Assert.True(found);
            }
        }

        [Fact]
        public void ZoomingChangesTheTimeUnitsOfTheTimeScale()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = GanttChartTests.NewModel(out a, out b, out c);
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                Application.DoEvents();
                // The unit of the last time-scale row is recorded first; after four zoom steps the
                // test expects a shorter visible span and a greater TimeUnit value there,
                // comparing the enum values numerically.
                TimeUnit before = chart.TimeScale.Rows[chart.TimeScale.Rows.Count - 1].TimeUnit;
                TimeSpan duration = chart.GanttSheet.VisibleDuration;
                for (int i = 0; i < 4; i++)
                    chart.ZoomIn();
                Application.DoEvents();

                Assert.True(chart.GanttSheet.VisibleDuration < duration);
                Assert.True(chart.TimeScale.Rows[chart.TimeScale.Rows.Count - 1].TimeUnit > before);
            }
        }

        [Fact]
        public void TheTimeScrollBarScrollsTheVisibleTime()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = GanttChartTests.NewModel(out a, out b, out c);
            using (Form form = GanttChartTests.Show(chart))
            {
                chart.ZoomToFit(false);
                // One ZoomIn after fitting leaves some time outside the view, giving the scroll
                // bar room to move.
                chart.ZoomIn();
                Application.DoEvents();
                TimeScrollBar bar = chart.GanttSheet.TimeScrollBar;
                DateTime first = chart.GanttSheet.FirstVisibleTime;

                // Pages forward by LargeChange but no further than Maximum - LargeChange + 1, the
                // last value whose page still ends at Maximum; with LargeChange 30 and Maximum
                // 100, Value 0 becomes 30 and Value 60 becomes 71.
                bar.Value = Math.Min(bar.Maximum - bar.LargeChange + 1, bar.Value + bar.LargeChange);
                Application.DoEvents();

                Assert.True(chart.GanttSheet.FirstVisibleTime > first);
            }
        }

        [Fact]
        public void ActivitiesCopiedToTheClipboardArePastedAsNewActivities()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            SimpleGanttModel model = GanttChartTests.NewModel(out a, out b, out c);
            chart.GanttModel = model;
            using (Form form = GanttChartTests.Show(chart))
            {
                // Copies a and b, which are linked to each other; after the paste at row 2 the
                // model is expected to go from three activities to five and from one constraint to
                // two, so the copy also brings the link between the pair.
                GanttClipboard.CopyToClipboard(new IActivity[] { a, b });
                chart.SetSelectionInterval(2, 2);

                chart.PasteFromClipboard();

                Assert.Equal(5, model.Activities.Count);
                Assert.Equal(2, model.Constraints.Count);
            }
        }

        [Fact]
        public void GanttPrintDocumentPrintsTheChartWithHeaderAndFooter()
        {
            IActivity a, b, c;
            GanttChart chart = new GanttChart();
            chart.GanttModel = GanttChartTests.NewModel(out a, out b, out c);
            using (Form form = GanttChartTests.Show(chart))
            using (GanttPrintDocument document = new GanttPrintDocument(chart))
            {
                // The footer text holds [Page] and [Pages] for the document to fill in on each
                // page.
                document.Header.CenterText = "Проверка";
                document.Footer.CenterText = "Страница [Page] из [Pages]";
                // No printer here (Mono's PrintDocument.Print needs one): the document is driven
                // page by page as Print does, into A4 landscape bitmaps at 100 dpi.
                BitmapPrintController controller = new BitmapPrintController();
                // The page area is the whole bitmap, and the margin rectangle leaves 40 pixels on
                // every side: 40 + 1089 + 40 = 1169 across and 40 + 747 + 40 = 827 down.
                controller.PrintTo(document, new Rectangle(0, 0, 1169, 827), new Rectangle(40, 40, 1089, 747));

                // Every page the document asked for was drawn, within the controller's 50-page
                // limit.
                Assert.Equal(document.Pages, controller.Pages.Count);
                Assert.True(controller.Pages.Count >= 1);
                // The bands checked below are the top 61 rows for the header, the middle third for
                // the chart and the bottom 110 rows for the footer.
                Bitmap first = controller.Pages[0];
                // When GANTT_PRINT_PNG names a path, the first page is saved there as PNG so it
                // can be viewed; if it is unset or empty, nothing is written.
                string path = Environment.GetEnvironmentVariable("GANTT_PRINT_PNG");
                if (!string.IsNullOrEmpty(path))
                    first.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                // Something is drawn in the header band, the content and the footer band.
                Assert.True(HasInk(first, 0, 60) && HasInk(first, first.Height / 3, first.Height * 2 / 3) && HasInk(first, first.Height - 110, first.Height - 1));
            }
        }
    }
}
