// Stand-in for the month calendar pieces of Infragistics.Web.UI.EditorControls (vendor library not
// available): the settings objects of WebMonthCalendar (selected dates, custom and weekend days, hot keys,
// list animation, month buttons, postback flags), its events, its run bot and a renderer that writes the
// visible month as a table of days.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.EditorControls
{
	public enum CalendarTitleFormat
	{
		MonthYear,
		Month
	}

	public enum CalendarSelectionType
	{
		None,
		Single,
		Multiple
	}

	public enum VisibleDays
	{
		AllDays,
		CurrentMonth
	}

	// Settings kept in the calendar's run bot under one key per object.
	public abstract class CalendarRunBotObject
	{
		private readonly RunBot owner;
		private readonly string key;

		protected CalendarRunBotObject(RunBot owner, string key)
		{
			this.owner = owner;
			this.key = key;
		}

		// The object's settings as one string ("name=value;...").
		protected string Text
		{
			get { return owner == null ? string.Empty : owner.GetValue(key, string.Empty); }
			set { if (owner != null) owner.SetValue(key, value); }
		}

		public bool IsEmpty { get { return Text.Length == 0; } }

		public void Reset()
		{
			Text = string.Empty;
		}
	}

	// Days shown in another style (holidays...), kept as a comma separated list of dates.
	public class CalendarCustomDays : CalendarRunBotObject
	{
		private readonly List<DateTime> days = new List<DateTime>();

		public CalendarCustomDays(RunBot owner) : base(owner, "Z2")
		{
		}

		public int Count { get { return days.Count; } }

		public void Clear()
		{
			days.Clear();
			Save();
		}

		// Takes the days back from their saved list.
		public void SetValue(string value)
		{
			days.Clear();
			foreach (string day in (value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				days.Add(DateTime.ParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture));
		}

		private void Save()
		{
			Text = string.Join(",", days.ConvertAll(d => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
		}
	}

	// The days of the week shown as weekend days.
	public class CalendarWeekendDays : CalendarRunBotObject
	{
		public CalendarWeekendDays(RunBot owner) : base(owner, "Z3")
		{
		}
	}

	// The keys that move through the calendar.
	public class CalendarHotKeys : CalendarRunBotObject
	{
		public CalendarHotKeys(RunBot owner) : base(owner, "Z4")
		{
		}
	}

	// How the month and year lists open and close.
	public class SlideFadeAnimation : CalendarRunBotObject
	{
		public SlideFadeAnimation(RunBot owner, string name) : base(owner, "Z5" + name)
		{
		}
	}

	// The selected dates, and the range of a range selection.
	public class CalendarSelectedDates : List<DateTime>
	{
		public DateTime RangeMax { get; set; }

		// The first selected date, or MinValue when none is selected.
		public DateTime GetSelectedDate
		{
			get { return Count > 0 ? this[0] : DateTime.MinValue; }
		}
	}

	// A button shown as text or an image (the month navigation buttons).
	public class TextImageButton : IStateManager
	{
		private readonly StateBag viewState = new StateBag(false);
		private bool isTrackingViewState;

		public TextImageButton(bool trackViewState)
		{
			if (trackViewState)
				((IStateManager)this).TrackViewState();
		}

		public bool IsEmpty { get { return viewState.Count == 0; } }

		public void Reset() { viewState.Clear(); }

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }
		void IStateManager.TrackViewState() { isTrackingViewState = true; ((IStateManager)viewState).TrackViewState(); }
		object IStateManager.SaveViewState() { return ((IStateManager)viewState).SaveViewState(); }
		void IStateManager.LoadViewState(object state) { if (state != null) ((IStateManager)viewState).LoadViewState(state); }
	}

	// Whether the calendar's server events post the page back.
	public class CalendarAutoPostBackFlags : IStateManager
	{
		private readonly StateBag viewState = new StateBag(false);
		private bool isTrackingViewState;

		public CalendarAutoPostBackFlags(bool trackViewState)
		{
			if (trackViewState)
				((IStateManager)this).TrackViewState();
		}

		public AutoPostBackFlag SelectionChanged
		{
			get { object o = viewState["SelectionChanged"]; return o == null ? AutoPostBackFlag.Off : (AutoPostBackFlag)o; }
			set { viewState["SelectionChanged"] = value; }
		}

		public AutoPostBackFlag VisibleMonthChanged
		{
			get { object o = viewState["VisibleMonthChanged"]; return o == null ? AutoPostBackFlag.Off : (AutoPostBackFlag)o; }
			set { viewState["VisibleMonthChanged"] = value; }
		}

		public bool IsEmpty { get { return viewState.Count == 0; } }

		public void Reset() { viewState.Clear(); }

		bool IStateManager.IsTrackingViewState { get { return isTrackingViewState; } }
		void IStateManager.TrackViewState() { isTrackingViewState = true; ((IStateManager)viewState).TrackViewState(); }
		object IStateManager.SaveViewState() { return ((IStateManager)viewState).SaveViewState(); }
		void IStateManager.LoadViewState(object state) { if (state != null) ((IStateManager)viewState).LoadViewState(state); }
	}

	public class CalendarSelectedDateChangedEventArgs : EventArgs
	{
		public CalendarSelectedDateChangedEventArgs(DateTime oldDate, DateTime newDate)
		{
			OldDate = oldDate;
			NewDate = newDate;
		}

		public DateTime OldDate { get; private set; }
		public DateTime NewDate { get; private set; }
	}

	public delegate void CalendarSelectedDateChangedEventHandler(object sender, CalendarSelectedDateChangedEventArgs e);

	public class CalendarVisibleMonthChangedEventArgs : EventArgs
	{
		public CalendarVisibleMonthChangedEventArgs(DateTime oldMonth, DateTime newMonth)
		{
			OldMonth = oldMonth;
			NewMonth = newMonth;
		}

		public DateTime OldMonth { get; private set; }
		public DateTime NewMonth { get; private set; }
	}

	public delegate void CalendarVisibleMonthChangedEventHandler(object sender, CalendarVisibleMonthChangedEventArgs e);

	internal class CalendarRunBot : RunBot
	{
		public CalendarRunBot(WebMonthCalendar owner) : base(owner)
		{
		}
	}

	// Writes the visible month: a title row, the day names and a row per week; selected and custom
	// days carry their CSS class.
	internal class CalendarRenderer : RendererBase
	{
		public override void Render(ControlMain control, HtmlTextWriter writer)
		{
			WebMonthCalendar calendar = (WebMonthCalendar)control;
			CultureInfo culture = calendar.Culture0;
			DateTime month = calendar.GetVisibleMonth(false);
			month = new DateTime(month.Year, month.Month, 1);
			DateTimeFormatInfo format = culture.DateTimeFormat;
			DayOfWeek first = format.FirstDayOfWeek;

			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igmc_Table");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "7");
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igmc_Title");
			writer.RenderBeginTag(HtmlTextWriterTag.Th);
			writer.WriteEncodedText(month.ToString(calendar.TitleFormat == CalendarTitleFormat.Month ? "MMMM" : "Y", culture));
			writer.RenderEndTag();
			writer.RenderEndTag();

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			for (int i = 0; i < 7; i++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				writer.WriteEncodedText(format.GetAbbreviatedDayName((DayOfWeek)(((int)first + i) % 7)));
				writer.RenderEndTag();
			}
			writer.RenderEndTag();

			DateTime day = month.AddDays(-(((int)month.DayOfWeek - (int)first + 7) % 7));
			do
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int i = 0; i < 7; i++, day = day.AddDays(1))
				{
					List<string> classes = new List<string>();
					if (day.Month != month.Month)
						classes.Add("igmc_OtherMonthDay");
					if (calendar.SelectedDates.Contains(day))
						classes.Add("igmc_SelectedDay");
					if (classes.Count > 0)
						writer.AddAttribute(HtmlTextWriterAttribute.Class, string.Join(" ", classes));
					writer.AddAttribute("data-date", day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(day.Day.ToString(culture));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			while (day.Month == month.Month);

			writer.RenderEndTag();
		}
	}

	// A track of the slider, whose CSS classes are kept with its other settings.
	public class SliderTrack : ObjectBase
	{
		internal string GetSubValue(string id)
		{
			return GetValue(id, string.Empty);
		}

		internal void SetSubValue(string id, string value)
		{
			SetValue(id, value);
		}

		internal new bool IsDataPossible { get { return base.IsDataPossible; } }
	}
}

namespace Infragistics.Web.UI
{
	// The design-time assembly the controls' designers and editors are in.
	internal static class AssemblyRef
	{
		internal const string AssemblyPath = "Pelvalio.Web.Design.v10.3, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";
	}
}
