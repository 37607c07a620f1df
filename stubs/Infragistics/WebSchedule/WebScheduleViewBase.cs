// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebSchedule view base, the
// WebScheduleInfo component and the renderer of the calendar view (part 031 WebCalendarView), as
// those parts and the application (035 Calendar.ascx) use them. Written from the callers in this
// repo only. WebScheduleInfo holds the active day and the time zone of the schedule views on a page;
// the calendar view renders the month of the active day as a table of days, its caption's arrows
// posting the same day of the previous or next month in the view's post-data field, which makes it
// the active day.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebControls;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.WebSchedule
{
	public enum DayNamesVisibility { AllDays, WorkDays, None }

	public enum StyleInfoNames { Calendar, DayView, MonthView, WeekView }

	/// <summary>
	/// A date of the schedule.
	/// </summary>
	public class SmartDate
	{
		public SmartDate(DateTime value)
		{
			Value = value;
		}

		public DateTime Value { get; set; }
		public int Year { get { return Value.Year; } }
		public int Month { get { return Value.Month; } }
		public int Day { get { return Value.Day; } }
	}

	/// <summary>
	/// The dates a view shows (and needs the activities of).
	/// </summary>
	public class FrameInterval
	{
		public SmartDate StartDate { get; set; }
		public SmartDate EndDate { get; set; }
	}

	/// <summary>
	/// The schedule of a page: the active day and the time zone that the views share.
	/// </summary>
	public partial class WebScheduleInfo : Control
	{
		internal int _scriptManagerCountrolCount;

		public WebScheduleInfo()
		{
			TimeZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
			ActiveDayUtc = new SmartDate(DateTime.UtcNow.Date);
		}

		public TimeSpan TimeZoneOffset { get; set; }
		public SmartDate ActiveDayUtc { get; set; }

		public DateTime ActiveDay
		{
			get { return ConvertUtcToTimeZoneTime(ActiveDayUtc).Value; }
			set { ActiveDayUtc = new SmartDate(value.Date - TimeZoneOffset); }
		}

		/// <summary>
		/// True while the request is a client callback of the schedule ("__IGCallback" posted).
		/// </summary>
		public bool IsCallBack
		{
			get { return Page != null && Page.IsPostBack && Page.Request.Form["__IGCallback"] != null; }
		}

		public SmartDate TimeZoneNow
		{
			get { return new SmartDate(DateTime.UtcNow + TimeZoneOffset); }
		}

		public SmartDate ConvertUtcToTimeZoneTime(SmartDate utc)
		{
			return new SmartDate(utc.Value + TimeZoneOffset);
		}

		/// <summary>
		/// Writes a script block into the page output.
		/// </summary>
		public void RegisterScriptBlock(string script, bool startup, HtmlTextWriter writer)
		{
			writer.Write("<script type=\"text/javascript\">");
			writer.Write(script);
			writer.Write("</script>");
		}

		/// <summary>
		/// Text made safe as HTML content; with keepSpaces the spaces stay (as &amp;nbsp;).
		/// </summary>
		public static string ToInnerText(string text, bool keepSpaces)
		{
			string encoded = HttpUtility.HtmlEncode(text ?? string.Empty);
			return keepSpaces ? encoded.Replace(" ", "&nbsp;") : encoded;
		}

		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	/// <summary>
	/// Base of the schedule views: their schedule, styles and the interval they show.
	/// </summary>
	public abstract partial class WebScheduleViewBase : SmartWebControl, IPostBackDataHandler
	{
		private WebScheduleInfo defaultInfo;
		protected StyleInfoNames styleInfoName;
		private readonly Infragistics.WebUI.WebControls.Image reminderImage = new Infragistics.WebUI.WebControls.Image();

		/// <summary>
		/// ID of the WebScheduleInfo of the page that this view shows.
		/// </summary>
		public string WebScheduleInfoID
		{
			get { return (string)ViewState["WebScheduleInfoID"]; }
			set { ViewState["WebScheduleInfoID"] = value; }
		}

		/// <summary>
		/// The schedule named by WebScheduleInfoID, else the first one on the page, else the
		/// view's own.
		/// </summary>
		public WebScheduleInfo WebScheduleInfo
		{
			get
			{
				WebScheduleInfo info = null;
				if (!string.IsNullOrEmpty(WebScheduleInfoID) && NamingContainer != null)
					info = NamingContainer.FindControl(WebScheduleInfoID) as WebScheduleInfo;
				if (info == null && Page != null)
					info = FindInfo(Page);
				if (info == null)
				{
					if (defaultInfo == null)
						defaultInfo = new WebScheduleInfo();
					info = defaultInfo;
				}
				return info;
			}
		}

		private static WebScheduleInfo FindInfo(Control control)
		{
			foreach (Control c in control.Controls)
			{
				WebScheduleInfo info = c as WebScheduleInfo ?? FindInfo(c);
				if (info != null)
					return info;
			}
			return null;
		}

		public virtual bool EnableAutoActivityDialog
		{
			get { return GetValue("EnableAutoActivityDialog", false); }
			set { SetValue("EnableAutoActivityDialog", value); }
		}

		public virtual Infragistics.WebUI.WebControls.Image ReminderImage
		{
			get { return reminderImage; }
		}

		public virtual Style AppointmentStyle
		{
			get { return SubStyle("AppointmentStyle"); }
		}

		public virtual Style SelectedAppointmentStyle
		{
			get { return SubStyle("SelectedAppointmentStyle"); }
		}

		protected Style SubStyle(string id)
		{
			Style style = GetSubObject(id) as Style;
			if (style == null)
			{
				style = new Style();
				InitializeStyle(id, style);
				SetSubObject(id, style);
			}
			return style;
		}

		/// <summary>
		/// Sets the dates the view shows; false when it shows none.
		/// </summary>
		protected abstract bool SetFrameInterval(FrameInterval frameInterval);

		/// <summary>
		/// The dates the view shows now.
		/// </summary>
		public FrameInterval GetFrameInterval()
		{
			FrameInterval interval = new FrameInterval();
			return SetFrameInterval(interval) ? interval : null;
		}

		/// <summary>
		/// A day posted in the post-data field ("yyyy-MM-dd", by an arrow) becomes the schedule's active day.
		/// </summary>
		bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			if (!string.IsNullOrEmpty(postCollection[postDataKey]))
				WebScheduleInfo.ActiveDay = DateTime.ParseExact(postCollection[postDataKey], "yyyy-MM-dd", CultureInfo.InvariantCulture);
			return false;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
		}
	}

	/// <summary>
	/// Renders a WebCalendarView: caption, day names, six weeks of days and the footer.
	/// </summary>
	internal class WebCalendarViewRenderer : SmartRenderer
	{
		private readonly WebCalendarView view;
		private DateTime month;

		public WebCalendarViewRenderer(WebCalendarView view, WebAgent agent) : base(view, agent)
		{
			this.view = view;
		}

		/// <summary>
		/// Takes the month to show from the view's active day.
		/// </summary>
		public void InitMembers()
		{
			DateTime day = view.GetValidatedDay();
			month = new DateTime(day.Year, day.Month, 1);
		}

		public void initStyles(WebAgent agent)
		{
			InitializeStyles(agent);
		}

		public string GetControlProps()
		{
			InitMembers();
			return "{\"month\":\"" + month.ToString("yyyy-MM", CultureInfo.InvariantCulture) + "\",\"activeDay\":\""
				+ (view.activeDay == DateTime.MinValue ? string.Empty : view.activeDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) + "\"}";
		}

		protected override void RenderControlProperties(ArrayList properties, StringBuilder script)
		{
			script.Append(GetControlProps()).Append(',');
			script.Append(view.ClientEvents.ToString()).Append(',');
		}

		private static void Style(HtmlTextWriter writer, params System.Web.UI.WebControls.Style[] styles)
		{
			foreach (System.Web.UI.WebControls.Style s in styles)
				if (Shared.Style.HasData(s))
				{
					s.AddAttributesToRender(writer);
					return;
				}
		}

		public override void RenderContents(HtmlTextWriter writer)
		{
			InitMembers();
			CultureInfo culture = view.CultureInfoResolved;
			DayOfWeek first = culture.DateTimeFormat.FirstDayOfWeek;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, view.ClientID + "_table");
			writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, view.CellSpacing.ToString(CultureInfo.InvariantCulture));
			writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, view.CellPadding.ToString(CultureInfo.InvariantCulture));
			if (view.BorderCollapse)
				writer.AddStyleAttribute(HtmlTextWriterStyle.BorderCollapse, "collapse");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);

			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "7");
			Style(writer, view.CaptionHeaderStyle);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			NavigateLink(writer, -1, "<");
			writer.Write(WebScheduleInfo.ToInnerText(month.ToString("MMMM yyyy", culture), false));
			NavigateLink(writer, 1, ">");
			writer.RenderEndTag();
			writer.RenderEndTag();

			if (view.DayNamesVisibility != DayNamesVisibility.None)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int i = 0; i < 7; i++)
				{
					DayOfWeek dow = (DayOfWeek)(((int)first + i) % 7);
					Style(writer, view.DayHeaderStyle);
					writer.RenderBeginTag(HtmlTextWriterTag.Th);
					bool weekend = dow == DayOfWeek.Saturday || dow == DayOfWeek.Sunday;
					if (view.DayNamesVisibility == DayNamesVisibility.AllDays || !weekend)
						writer.Write(WebScheduleInfo.ToInnerText(DayName(culture, dow), false));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}

			DateTime today = view.WebScheduleInfo.TimeZoneNow.Value.Date;
			int offset = ((int)month.DayOfWeek - (int)first + 7) % 7;
			DateTime day = month.AddDays(-offset);
			string dblClick = view.ClientEvents.DblClick;
			for (int week = 0; week < 6; week++)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				for (int i = 0; i < 7; i++, day = day.AddDays(1))
				{
					bool other = !WebCalendarView.EqualMonth(day, month);
					bool weekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
					bool activity = view.ActivityDays != null && view.ActivityDays.Contains(day);
					Style(writer,
						view.activeDay != DateTime.MinValue && WebCalendarView.EqualDay(day, view.activeDay) ? view.ActiveDayStyle : null,
						day == today ? view.TodayDayStyle : null,
						activity ? view.ActivityDayStyle : null,
						other ? view.OtherMonthDayStyle : null,
						weekend ? view.WeekendDayStyle : null,
						view.DayStyle);
					string iso = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					writer.AddAttribute("data-date", iso);
					if (!string.IsNullOrEmpty(dblClick))
						writer.AddAttribute("ondblclick", dblClick + "(window." + view.ClientID + "_obj,event,'" + iso + "')");
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					writer.Write(day.Day.ToString(culture));
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}

			if (view.FooterVisible)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "7");
				Style(writer, view.FooterStyle);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				if (view.FooterTemplate != null)
					foreach (Control c in view.Controls)
						c.RenderControl(writer);
				else
					writer.Write(view.GetInternalFooterText());
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}

		/// <summary>
		/// An arrow of the caption: posts the form straight (__doPostBack gives up on a form that
		/// refuses a submit) with the same day of the month before or after in the post-data field.
		/// </summary>
		private void NavigateLink(HtmlTextWriter writer, int months, string text)
		{
			string day = view.GetValidatedDay().AddMonths(months).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:void(function(d){d.value='" + day + "';d.form.submit();}(document.getElementById('" + view.ClientID + "_data')))");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(HttpUtility.HtmlEncode(" " + text + " "));
			writer.RenderEndTag();
		}

		private string DayName(CultureInfo culture, DayOfWeek dow)
		{
			switch (view.DayNameFormat)
			{
				case DayNameFormat.Full: return culture.DateTimeFormat.GetDayName(dow);
				case DayNameFormat.FirstLetter: return culture.DateTimeFormat.GetDayName(dow).Substring(0, 1);
				case DayNameFormat.FirstTwoLetters: return culture.DateTimeFormat.GetDayName(dow).Substring(0, 2);
				case DayNameFormat.Shortest: return culture.DateTimeFormat.GetShortestDayName(dow);
				default: return culture.DateTimeFormat.GetAbbreviatedDayName(dow);
			}
		}
	}
}
