/*
 * Picks the labelled rows (one, two or three) for a time scale header by comparing how many pixels
 * one unit of time spans at the current zoom with the width of the letter "W" in the scale's font.
 * AdjustRows calls ComputeRows, which first loads the culture-dependent notation strings through
 * Initialize and then hands off, based on RowPolicy, to one of three builders. Each builder
 * measures "W" and then works through a cascade from seconds up to centuries, calling GetSizeOf
 * unit by unit, and takes the first branch whose threshold is exceeded. The eight notation strings
 * are static fields shared by every call. The chosen rows replace the scale's rows through
 * Rows.Set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Windows.Forms {
    /// <summary>
    /// Adjust <see cref="TimeScaleRow"/> objects for a <see cref="TimeScale"/>.
    /// </summary>
    internal class TimeScaleManager {

        /// <summary>
        /// String format for a full &lt;day&gt;.&lt;month&gt;..
        /// </summary>
        private static string fullDayMonthNotation;

        /// <summary>
        /// String format for &lt;hour&gt;:&lt;minute&gt;.
        /// </summary>
        private static string hourMinuteNotation;

        /// <summary>
        /// String format for &lt;hour&gt;:&lt;minute&gt;.&lt;second&gt;.
        /// </summary>
        private static string hourMinuteSecondNotation;

        /// <summary>
        /// String format for &lt;hour&gt;:xx.
        /// </summary>
        private static string hourNotation;

        /// <summary>
        /// String format for a long &lt;day&gt;.&lt;month&gt;..
        /// </summary>
        private static string longDayMonthNotation;

        /// <summary>
        /// String format for a medium &lt;day&gt;.&lt;month&gt;..
        /// </summary>
        private static string mediumDayMonthNotation;

        /// <summary>
        /// String format for a short &lt;day&gt;.&lt;month&gt;..
        /// </summary>
        private static string shortDayMonthNotation;

        /// <summary>
        /// String format for &lt;hour&gt;.
        /// </summary>
        private static string shortHourNotation;

        /// <summary>
        /// Private constructor preventing instantiation. Instances of this class are never necessary since this is a services class.
        /// </summary>
        private TimeScaleManager() {
        }

        /// <summary>
        /// Adjust the <see cref="TimeScaleRow"/> objects of the specified <paramref name="timeScale"/>.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        internal static void AdjustRows(TimeScale timeScale) {
            // ComputeRows returns null only for a RowPolicy outside the three handled values.
            TimeScaleRow[] rows = ComputeRows(timeScale);
            // On a null result the scale keeps whatever rows it already had instead of being
            // cleared.
            if (rows != null) {
                timeScale.Rows.Set(rows);
            }
        }

        /// <summary>
        /// Compute the <see cref="TimeScaleRow"/> objects for the specifiec <paramref name="timeScale"/>.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        /// <returns>
        /// <see cref="TimeScaleRow"/> objects of the specified <paramref name="timeScale"/>.
        /// </returns>
        private static TimeScaleRow[] ComputeRows(TimeScale timeScale) {
            // Must run before any builder, because every builder concatenates the static notation
            // fields into format strings. If a field were still null, C# string concatenation
            // would treat it as empty and the label formats would silently lose their date or time
            // part.
            Initialize();

            // Each policy maps to a builder that returns an array of exactly that many rows.
            switch (timeScale.RowPolicy) {
                case TimeScaleRowPolicy.OneRow:
                    return ComputeSingleRow(timeScale);
                case TimeScaleRowPolicy.TwoRows:
                    return ComputeTwoRows(timeScale);
                case TimeScaleRowPolicy.ThreeRows:
                    return ComputeThreeRows(timeScale);
                // Any other policy value yields null, which AdjustRows treats as "leave rows
                // unchanged".
                default:
                    return null;
            }
        }

        /// <summary>
        /// Compute a single <see cref="TimeScaleRow"/> for the specified <paramref name="timeScale"/>.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        /// <returns>
        /// A<see cref="TimeScaleRow"/> object as array.
        /// </returns>
        private static TimeScaleRow[] ComputeSingleRow(TimeScale timeScale) {
            // Every branch of the cascade below assigns this, so it is always set once the using
            // block ends.
            TimeScaleRow result;

            // The Graphics object is created from the control only to measure text, and the using
            // block disposes it before the row is returned.
            using (Graphics graphics = timeScale.CreateGraphics()) {
                float widthOfW;

                // The measurement goes through the same rendering path the control uses for
                // drawing: GDI+ MeasureString when compatible rendering is on, otherwise GDI
                // TextRenderer. The two can give different widths, so matching them keeps the
                // thresholds tied to what is actually drawn. TextRenderer returns an integer Size,
                // so its width is always whole pixels.
                if (timeScale.UseCompatibleTextRendering) {
                    widthOfW = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else {
                    widthOfW = TextRenderer.MeasureText(graphics, "W", timeScale.Font).Width;
                }


                // Despite its name, this variable holds the pixel width of whichever unit is being
                // tested, starting with one second. For example, with a second at 100 px and W at
                // 10 px, 100 > 9 × 10 selects the first branch.
                float minuteSize = GetSizeOf(timeScale, TimeUnit.Second);
                // Within each unit the thresholds fall from branch to branch, and the first true
                // branch wins. A new branch must therefore sit where it keeps this descending
                // order, or later branches become unreachable.
                if (minuteSize > 9 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Second, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (minuteSize > 1.8 * widthOfW) {
                    // As a second gets narrower, later branches pass a larger count with the unit
                    // (5, 15, 30), while the label format stays the same.
                    result = new TimeScaleRow(TimeUnit.Second, 5, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (minuteSize > 0.6 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Second, 15, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if (minuteSize > 0.3 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Second, 30, shortDayMonthNotation + " \\'yy, " + hourMinuteSecondNotation);
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Minute)) > 8 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Minute, 1, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                }
                else if (minuteSize > 1.5 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Minute, 5, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                }
                else if (minuteSize > 0.5 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Minute, 15, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                }
                else if (minuteSize > 0.25 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Minute, 30, shortDayMonthNotation + " \\'yy, " + hourMinuteNotation);
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Hour)) > 8 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Hour, shortDayMonthNotation + " \\'yy, " + hourNotation);
                }
                else if (minuteSize > 7 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Hour, shortDayMonthNotation + " \\'yy, " + hourNotation);
                }
                else if (minuteSize > 4 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Hour, 2, shortDayMonthNotation + " \\'yy, " + hourNotation);
                }
                else if (minuteSize > 2 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Hour, 4, shortDayMonthNotation + " \\'yy, " + hourNotation);
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.HalfDay)) > 12 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.HalfDay, longDayMonthNotation + " TTT, \\'yy");
                }
                else if (minuteSize > 8 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.HalfDay, mediumDayMonthNotation + " TTT, \\'yy");
                }
                else if (minuteSize > 6 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.HalfDay, shortDayMonthNotation + " TTT, \\'yy");
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Day)) > 10 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Day, longDayMonthNotation + ", \\'yy");
                }
                else if (minuteSize > 7 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation + ", \\'yy");
                }
                else if (minuteSize > 5 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation + ", \\'yy");
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Week)) > 10 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Week, "MMMM yyyy WWW");
                }
                else if (minuteSize > 6 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Week, "MMM \\'yy WW");
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Month)) > 7 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Month, "MMMM yyyy");
                }
                else if (minuteSize > 5 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Month, "MMM yyyy");
                }
                else if (GetSizeOf(timeScale, TimeUnit.Quarter) > 6 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy");
                }
                else if (GetSizeOf(timeScale, TimeUnit.HalfYear) > 6 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy");
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Year)) > 4 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Year, "yyyy");
                }
                else if (minuteSize > 2 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Year, 2, "yyyy");
                }
                else if (minuteSize > 0.4 * widthOfW) {
                    // Decade and the first century row use the constructor without a format
                    // string, unlike the other rows here.
                    result = new TimeScaleRow(TimeUnit.Decade);
                }
                else if (minuteSize > 0.05 * widthOfW) {
                    result = new TimeScaleRow(TimeUnit.Century);
                }
                else {
                    // The catch-all for everything narrower, including zero or negative widths. It
                    // also catches NaN, because every comparison with NaN is false.
                    result = new TimeScaleRow(TimeUnit.Century, 10, "yyyy");
                }
            }

            // The only property adjusted after construction, so the single row's labels use near
            // alignment.
            result.TextAlign = StringAlignment.Near;
            return new TimeScaleRow[] { result };
        }

        /// <summary>
        /// Compute three <see cref="TimeScaleRow"/> for the specified <paramref name="timeScale"/>.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        /// <returns>
        /// <see cref="TimeScaleRow"/> objects.
        /// </returns>
        private static TimeScaleRow[] ComputeThreeRows(TimeScale timeScale) {
            // Every branch below adds exactly three rows, ordered from the coarsest unit to the
            // finest. The fixed indexing after the block relies on that count.
            ArrayList result = new ArrayList();

            // Measures "W" the same way as the single-row builder, so all three builders share one
            // threshold scale.
            using (Graphics graphics = timeScale.CreateGraphics()) {
                float widthOfW;

                if (timeScale.UseCompatibleTextRendering) {
                    widthOfW = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else {
                    widthOfW = TextRenderer.MeasureText(graphics, "W", timeScale.Font).Width;
                }

                // The finest (third) row's unit decides the branch. The first two rows give the
                // surrounding context, such as hour and minute above seconds.
                float minuteSize = GetSizeOf(timeScale, TimeUnit.Second);
                // The seconds row needs only 2 W here, less than the 9 W single-row case, because
                // its label is just the seconds number ("%s") while the date and time move to the
                // upper rows.
                if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, "%s"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Minute)) > 32 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, 5, "%s"));
                }
                else if (minuteSize > 16 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, 15, "%s"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, "%m"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Hour)) > 32 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 5, "%m"));
                }
                else if (minuteSize > 14 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 15, "%m"));
                }
                else if (minuteSize > 10 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, fullDayMonthNotation + " yyyy, TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 15, "%m"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, shortHourNotation));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Day)) > 14 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, 4, shortHourNotation));
                }
                else if (minuteSize > 12 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Week, "WWW, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 7 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Week, "WWW, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 5 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Week, "WWW, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 4 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day, "ddd dd"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day));
                }
                else if (GetSizeOf(timeScale, TimeUnit.Week) > 3 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Week));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Month)) > 6 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM"));
                }
                else if (minuteSize > 3 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMM"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MM"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Year)) > 7 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Quarter));
                }
                else if (minuteSize > 3.5 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 20, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yy"));
                }
                else if (minuteSize > 0.8 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 40, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 10, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yy"));
                }
                else if (minuteSize > 0.4 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 100, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 25, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yy"));
                }
                else if (minuteSize > 0.2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Decade, 20));
                    result.Add(new TimeScaleRow(TimeUnit.Decade, 5));
                    result.Add(new TimeScaleRow(TimeUnit.Decade, "yy"));
                }
                else if (minuteSize > 0.04 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Century, 4));
                    result.Add(new TimeScaleRow(TimeUnit.Century));
                    result.Add(new TimeScaleRow(TimeUnit.Decade, 5, "yy"));
                }
                else if (minuteSize > 0.015 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Century, 40, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Century, 10, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Century, 2, "yyyy"));
                }
                else {
                    result.Add(new TimeScaleRow(TimeUnit.Century, 40, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Century, 10, "yyyy"));
                    TimeScaleRow row = new TimeScaleRow(TimeUnit.Century, 5, "yyyy");
                    // This fallback is the only place in the builder that sets TruncateLabels;
                    // every other row keeps its constructor default.
                    row.TruncateLabels = false;
                    result.Add(row);
                }
            }

            // ArrayList.ToArray(Type) returns a System.Array, so the cast is needed to get a typed
            // array. It holds three elements because every branch added three.
            TimeScaleRow[] rows = (TimeScaleRow[]) result.ToArray(typeof(TimeScaleRow));
            // The two context rows are near-aligned and the finest row is centred.
            rows[0].TextAlign = StringAlignment.Near;
            rows[1].TextAlign = StringAlignment.Near;
            rows[2].TextAlign = StringAlignment.Center;
            return rows;
        }

        /// <summary>
        /// Compute two <see cref="TimeScaleRow"/> for the specified <paramref name="timeScale"/>.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        /// <returns>
        /// <see cref="TimeScaleRow"/> objects.
        /// </returns>
        private static TimeScaleRow[] ComputeTwoRows(TimeScale timeScale) {
            // Every branch below adds exactly two rows, coarse first and fine second. The indexing
            // at the end depends on that.
            ArrayList result = new ArrayList();
            using (Graphics graphics = timeScale.CreateGraphics()) {
                float widthOfW;

                if (timeScale.UseCompatibleTextRendering) {
                    widthOfW = graphics.MeasureString("W", timeScale.Font).Width;
                }
                else {
                    widthOfW = TextRenderer.MeasureText(graphics, "W", timeScale.Font).Width;
                }

                // The second row's unit decides the branch; the first row carries the full date
                // and time context.
                float minuteSize = GetSizeOf(timeScale, TimeUnit.Second);
                // With W = 10 px, a second wider than 20 px gets a per-second row labelled with
                // the seconds number alone.
                if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, "%s"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Minute)) > 32 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, 5, "%s"));
                }
                else if (minuteSize > 16 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Minute, fullDayMonthNotation + " yyyy, " + hourMinuteNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Second, 15, "%s"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, "%m"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Hour)) > 32 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 5, "%m"));
                }
                else if (minuteSize > 14 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, fullDayMonthNotation + " yyyy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 15, "%m"));
                }
                else if (minuteSize > 10 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Hour, mediumDayMonthNotation + " \\'yy, " + hourNotation));
                    result.Add(new TimeScaleRow(TimeUnit.Minute, 15, "%m"));
                }
                else if (minuteSize > 3 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, hourNotation));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Day)) > 16 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, fullDayMonthNotation + ", yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Hour, 4, hourNotation));
                }
                else if (minuteSize > 12 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, longDayMonthNotation + ", yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 7 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, mediumDayMonthNotation + ", yy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 5 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Day, shortDayMonthNotation + ", yy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfDay, "TTT"));
                }
                else if (minuteSize > 4 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day, "ddd dd"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Day));
                }
                else if (GetSizeOf(timeScale, TimeUnit.Week) > 3 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Week));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Month)) > 6 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMMM"));
                }
                else if (minuteSize > 3 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Quarter, "QQQ, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MMM"));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear, "YYY, yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Month, "MM"));
                }
                else if ((minuteSize = GetSizeOf(timeScale, TimeUnit.Year)) > 7 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Quarter));
                }
                else if (minuteSize > 3.5 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.HalfYear));
                }
                else if (minuteSize > 2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, "yy"));
                }
                else if (minuteSize > 0.8 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 10, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yy"));
                }
                else if (minuteSize > 0.4 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Year, 25, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Year, 5, "yy"));
                }
                else if (minuteSize > 0.2 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Decade, 5));
                    result.Add(new TimeScaleRow(TimeUnit.Decade, "yy"));
                }
                else if (minuteSize > 0.04 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Century));
                    result.Add(new TimeScaleRow(TimeUnit.Decade, 5, "yy"));
                }
                else if (minuteSize > 0.015 * widthOfW) {
                    result.Add(new TimeScaleRow(TimeUnit.Century, 10, "yyyy"));
                    result.Add(new TimeScaleRow(TimeUnit.Century, 2, "yyyy"));
                }
                else {
                    result.Add(new TimeScaleRow(TimeUnit.Century, 10, "yyyy"));
                    TimeScaleRow row = new TimeScaleRow(TimeUnit.Century, 5, "yyyy");
                    row.TruncateLabels = false;
                    result.Add(row);
                }
            }

            // The typed cast is needed because ArrayList.ToArray(Type) returns System.Array.
            // Exactly two elements are present because every branch added two.
            TimeScaleRow[] rows = (TimeScaleRow[]) result.ToArray(typeof(TimeScaleRow));
            rows[0].TextAlign = StringAlignment.Near;
            // The header row is near-aligned and the finer row is centred.
            rows[1].TextAlign = StringAlignment.Center;
            return rows;
        }

        /// <summary>
        /// Compute the width of the specified time <paramref name="unit"/> for the specified <paramref name="timeScale"/> in pixel.
        /// </summary>
        /// <param name="timeScale">
        /// A <see cref="TimeScale"/> object.
        /// </param>
        /// <param name="unit">
        /// A <see cref="TimeUnit"/> to measure.
        /// </param>
        /// <returns>
        /// A width in pixel.
        /// </returns>
        private static float GetSizeOf(TimeScale timeScale, TimeUnit unit) {
            // Measures from a concrete date derived from the first visible time instead of using a
            // fixed duration. For units of variable length, the result can therefore depend on
            // where the view begins.
            DateTime start = timeScale.TimeLine.GetNextTime(timeScale.FirstVisibleTime);
            // Uses the current culture's calendar, so a one-unit step follows that calendar's
            // rules for months and years.
            DateTime end = TimeUtil.AddTimeUnit(CultureInfo.CurrentCulture.DateTimeFormat.Calendar, start, unit, 1);
            // The span is converted to the time line's units and narrowed to float for comparison
            // against the "W" width multiples in the builders.
            return (float) timeScale.TimeLine.GetUnits(start, end);
        }

        /// <summary>
        /// Initialize date/time notation texts.
        /// </summary>
        private static void Initialize() {
            // hourNotation acts as the marker for the whole set. All eight strings are loaded
            // together from the culture current at the first call and are not reloaded while
            // hourNotation stays non-null, so a later culture change does not update them.
            if (hourNotation == null) {
                shortHourNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.ShortHourNotationFormat);
                hourNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.HourNotationFormat);
                hourMinuteNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.HourMinuteNotationFormat);
                hourMinuteSecondNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.HourMinuteSecondNotationFormat);
                shortDayMonthNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.ShortDayMonthNotationFormat);
                mediumDayMonthNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.MediumDayMonthNotationFormat);
                longDayMonthNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.LongDayMonthNotationFormat);
                fullDayMonthNotation = GanttResourceManager.GetString(CultureInfo.CurrentCulture, GanttResourceManager.FullDayMonthNotationFormat);
            }
        }
    }
}
