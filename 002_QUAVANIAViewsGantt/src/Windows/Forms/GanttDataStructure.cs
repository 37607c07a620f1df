namespace QUAVANIA.Views.Gantt.Windows.Forms {

	using System;
	using System.Globalization;
	using System.Collections;
	using QUAVANIA.Views.Gantt.Data;
	using QUAVANIA.Views.Internal;

	/// <summary>
	/// Lag record containing lag and lag format as well as parsing and formatting logic.
	/// </summary>
	internal struct Lag : IFormattable {

		public double _lag;
		public LagFormat _format;

		public static string shortDays;
		public static string shortEllapsedDays;
		public static string shortEllapsedPercent;
		public static string percent;

		/// <summary>
		/// Initializes static members of the Lag struct.
		/// </summary>
		static Lag() {
			// Suffixes are read once per process, so a later change of UI culture does not affect
			// parsing or formatting.
			shortDays = ViewsResourceManager.GetString(ViewsResourceManager.ShortDays);
			shortEllapsedDays = ViewsResourceManager.GetString(ViewsResourceManager.ShortElapsedDays);
			shortEllapsedPercent = ViewsResourceManager.GetString(ViewsResourceManager.ShortElapsedPercent);
			percent = CultureInfo.CurrentUICulture.NumberFormat.PercentSymbol;
		}

		/// <summary>
		/// Initializes a new instance of the Lag struct from the specified value and format.
		/// </summary>
		/// <param name="v">
		/// Numeric value representing lag or lag percentage.
		/// </param>
		/// <param name="f">
		/// Lag format.
		/// </param>
		public Lag(double v, LagFormat f) {
			_lag = v;
			_format = f;
		}

		public static Lag FromConstraint(SchedulingConstraint c) {
			double lag = c.Lag;
			// Percentage formats pass through unchanged as whole-number percentages.
			switch (c.LagFormat) {
				case LagFormat.Duration:
					// Model stores duration lags in tenths of a minute, so a stored 28800 with 480
					// minutes per day becomes 28800 / 10 / 480 = 6 working days.
					lag = (lag / 10) / c.GanttModel.MinutesPerDay;
					break;
				case LagFormat.EllapsedDuration:
					// Elapsed lag ignores working time: a stored 28800 is 2880 minutes, exactly 2
					// calendar days.
					lag = TimeSpan.FromMinutes(lag / 10).TotalDays;
					break;
			}
			return new Lag(lag, c.LagFormat);
		}
		public double GetLag(SchedulingConstraint c) {
			switch (_format) {
				case LagFormat.Duration:
					// Inverse of FromConstraint, so 6 days at 480 minutes per day gives 28800
					// tenths of a minute.
					return _lag * c.GanttModel.MinutesPerDay * 10d;
				case LagFormat.EllapsedDuration:
					return TimeSpan.FromDays(_lag).TotalMinutes * 10;
				case LagFormat.EllapsedPercentage:
				case LagFormat.Percentage:
					return _lag;
			}
			// Any format not listed yields a zero lag.
			return 0;
		}
		/// <summary>
		/// Parses a lag-formatted string into the corresponding lag and lag format.
		/// </summary>
		/// <param name="value">
		/// The input string.
		/// </param>
		public static Lag Parse(string value, IFormatProvider p) {
			try {
				// A null input throws here and is caught below, so null, empty and unparsable text
				// all give a zero-day lag instead of an exception.
				value = value.Trim();
				if (value == null || value.Length == 0) return new Lag(0, LagFormat.Duration);
				// Elapsed suffixes are tested before the plain ones because a localized elapsed
				// suffix may end with the plain days or percent text; testing the plain one first
				// would leave part of the suffix in the number and fail the parse.
				if (value.EndsWith(Lag.shortEllapsedDays)) {
					value = value.Substring(0, value.Length - Lag.shortEllapsedDays.Length).Trim();
					// The number is parsed with the current culture; the provider argument is not
					// used.
					return new Lag(double.Parse(value), LagFormat.EllapsedDuration);
				}
				else if (value.EndsWith(Lag.shortDays)) {
					value = value.Substring(0, value.Length - Lag.shortDays.Length).Trim();
					return new Lag(double.Parse(value), LagFormat.Duration);
				}
				else if (value.EndsWith(Lag.shortEllapsedPercent)) {
					value = value.Substring(0, value.Length - Lag.shortEllapsedPercent.Length).Trim();
					return new Lag(double.Parse(value), LagFormat.EllapsedPercentage);
				}
				else if (value.EndsWith(Lag.percent)) {
					value = value.Substring(0, value.Length - Lag.percent.Length).Trim();
					return new Lag(double.Parse(value), LagFormat.Percentage);
				}
				else return new Lag(double.Parse(value), LagFormat.Duration);
			}
			catch (Exception) {
				return new Lag(0, LagFormat.Duration);
			}
		}
		/// <summary>
		/// Formats the current lag structure into a string using its format and the current culture preferences.
		/// </summary>
		/// <returns>
		/// The lag structure in textual form.
		/// </returns>
		public override string ToString() {
			// Both overloads ignore the format string and provider and use the current culture.
			return this.ToString(null, null);
		}
		/// <summary>
		/// Formats the current lag structure into a string using its format and the specified culture preferences.
		/// </summary>
		/// <param name="format">
		/// Input format.
		/// </param>
		/// <param name="formatProvider">
		/// Culture preference provider.
		/// </param>
		public string ToString(string format, IFormatProvider formatProvider) {
			switch (_format) {
				case LagFormat.Duration:
					return _lag.ToString("0.##") + Lag.shortDays;
				case LagFormat.EllapsedDuration:
					return _lag.ToString("0.##") + Lag.shortEllapsedDays;
				case LagFormat.Percentage:
					// Percentages are truncated toward zero, so 12.9 shows as 12 while day values
					// keep up to two decimals.
					return ((int)_lag).ToString() + Lag.percent;
				case LagFormat.EllapsedPercentage:
					return ((int)_lag).ToString() + Lag.shortEllapsedPercent;
			}
			return "0" + Lag.shortDays;
		}
	}

	public class LayoutReservationsEventArgs : EventArgs {

		private ICollection _reservations;
		private ScheduleSheet.ScheduleSheetRow _row;

		internal LayoutReservationsEventArgs(ScheduleSheet.ScheduleSheetRow row) {
			_row = row;
			_reservations = new ReservationCollection(row);
		}
		/// <summary>
		/// Index matches the position of the booking in Reservations, since both read the row's
		/// Graphics list in the same order.
		/// </summary>
		public float GetYPosition(int index) {
			return ((ScheduleSheet.ReservationGraphicInfo)_row.Graphics[index]).Offset;
		}
		public int GetZOrder(int index) {
			return ((ScheduleSheet.ReservationGraphicInfo)_row.Graphics[index]).zOrder;
		}
		public void SetYPosition(int index, float position) {
			((ScheduleSheet.ReservationGraphicInfo)_row.Graphics[index]).Offset = position;
		}
		public void SetZOrder(int index, int zOrder) {
			((ScheduleSheet.ReservationGraphicInfo)_row.Graphics[index]).zOrder = zOrder;
		}
		public ICollection Reservations {
			get { return _reservations; }
		}
		public IResource Resource {
			get { return _row.Resource; }
		}

		private sealed class ReservationCollection : ICollection {

			public ReservationCollection(ScheduleSheet.ScheduleSheetRow row) {
				_row = row;
			}
			public void CopyTo(Array array, int index) {
				// Copies bookings, not their graphic info, in Graphics order starting at the given
				// index.
				foreach (ScheduleSheet.ReservationGraphicInfo info in _row.Graphics) {
					array.SetValue(info.Reservation, index++);
				}
			}
			public IEnumerator GetEnumerator() {
				return new ReservationEnumerator(_row.Graphics);
			}

			public int Count { get { return _row.Graphics.Count; } }

			public bool IsSynchronized { get { return _row.Graphics.IsSynchronized; } }

			public object SyncRoot { get { return _row.Graphics.SyncRoot; } }

			private class ReservationEnumerator : IEnumerator {

				private IEnumerator _enumerator;
				public ReservationEnumerator(ICollection collection) {
					_enumerator = collection.GetEnumerator();
				}

				#region IEnumerator Members

				public bool MoveNext() {
					return _enumerator.MoveNext();
				}

				public void Reset() {
					_enumerator.Reset();
				}

				public object Current {
					get {
						// Enumeration yields the booking of each graphic info, so callers see
						// reservations while positions stay in the row.
						ScheduleSheet.ReservationGraphicInfo info = (ScheduleSheet.ReservationGraphicInfo)_enumerator.Current;
						return info.Reservation;
					}
				}

				#endregion
			}
			private ScheduleSheet.ScheduleSheetRow _row;
		}
	}
}
