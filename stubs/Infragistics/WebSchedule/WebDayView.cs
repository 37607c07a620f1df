// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebDayView control, its render
// context and its day frame (DayViewRenderContext, DayViewFrameUie, Shared.Render.IUIHierarchyNode),
// which part 031's WebDayViewRenderer uses. Written from the callers in this repo only. The day view
// shows the active day of its WebScheduleInfo: the all-day events, then one row per time slot with
// the appointments that start in it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web.UI;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Shared.Render;
using Infragistics.WebUI.WebControls;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.Shared.Render
{
	/// <summary>
	/// A node of a rendered control's element tree.
	/// </summary>
	public interface IUIHierarchyNode
	{
	}
}

namespace Infragistics.WebUI.Shared
{
	public partial class WebAgent
	{
		/// <summary>
		/// Gives the style of a part its role's CSS class (with application styling).
		/// </summary>
		public void InitializeStyleRole(System.Web.UI.WebControls.Style style, int role)
		{
			if (style != null && string.IsNullOrEmpty(style.CssClass))
				style.CssClass = "igsch_Role" + role.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gives the style of a part a grey background of the given shade (percent of black) unless
		/// it has a background of its own.
		/// </summary>
		public void InitializeStyle(System.Web.UI.WebControls.Style style, int shade)
		{
			if (style == null || !style.BackColor.IsEmpty || shade <= 0)
				return;
			int level = 255 - 255 * Math.Min(shade, 100) / 100;
			style.BackColor = Color.FromArgb(level, level, level);
		}
	}
}

namespace Infragistics.WebUI.WebSchedule
{
	public enum TimeSlotInterval { FiveMinutes = 5, TenMinutes = 10, FifteenMinutes = 15, TwentyMinutes = 20, ThirtyMinutes = 30, SixtyMinutes = 60 }

	public enum NavigationAnimation { None }

	public abstract partial class WebScheduleViewBase
	{
		public NavigationAnimation NavigationAnimation
		{
			get { return GetValue("NavigationAnimation", NavigationAnimation.None); }
			set { SetValue("NavigationAnimation", value); }
		}
	}

	/// <summary>
	/// The resources a schedule shows, and the resource of the activities that have none.
	/// </summary>
	public class ResourcesCollection : System.Collections.ObjectModel.Collection<Resource>
	{
		private readonly Resource unassignedResource = new Resource();

		public Resource UnassignedResource { get { return unassignedResource; } }
	}

	public partial class WebScheduleInfo
	{
		private readonly List<Activity> activities = new List<Activity>();
		private readonly ResourcesCollection visibleResources = new ResourcesCollection();

		/// <summary>
		/// The activities (appointments) the views show.
		/// </summary>
		public List<Activity> Activities { get { return activities; } }

		public ResourcesCollection VisibleResources { get { return visibleResources; } }

		/// <summary>
		/// True when the page handles the change of the active day (ActiveDayChanging/Changed).
		/// </summary>
		internal bool ActiveDayEventsRegistered()
		{
			return ActiveDayChanging != null || ActiveDayChanged != null;
		}

		public event EventHandler ActiveDayChanging;
		public event EventHandler ActiveDayChanged;
	}

	/// <summary>
	/// A schedule view of one day: its time slots and the appointments in them.
	/// </summary>
	public class WebDayView : WebScheduleViewBase
	{
		public WebDayView()
		{
			styleInfoName = StyleInfoNames.DayView;
		}

		public Style CaptionHeaderStyle { get { return SubStyle("CaptionHeaderStyle"); } }
		public Style DayHeaderStyle { get { return SubStyle("DayHeaderStyle"); } }
		public Style WorkingTimeSlotStyle { get { return SubStyle("WorkingTimeSlotStyle"); } }
		public Style NonWorkingTimeSlotStyle { get { return SubStyle("NonWorkingTimeSlotStyle"); } }
		public Style TodayHeaderStyle { get { return SubStyle("TodayHeaderStyle"); } }
		public Style TimeSlotLabelStyle { get { return SubStyle("TimeSlotLabelStyle"); } }
		public Style TimeSlotLabelMinutesStyle { get { return SubStyle("TimeSlotLabelMinutesStyle"); } }
		public Style AllDayEventAreaStyle { get { return SubStyle("AllDayEventAreaStyle"); } }
		public Style AllDayEventAreaSelectedStyle { get { return SubStyle("AllDayEventAreaSelectedStyle"); } }
		public Style AllDayEventStyle { get { return SubStyle("AllDayEventStyle"); } }
		public Style AllDayEventSelectedStyle { get { return SubStyle("AllDayEventSelectedStyle"); } }
		public Style ActivityEdgeStyle { get { return SubStyle("ActivityEdgeStyle"); } }
		public Style ActivityEdgeLeftStyle { get { return SubStyle("ActivityEdgeLeftStyle"); } }
		public Style ActivityHoverStyle { get { return SubStyle("ActivityHoverStyle"); } }
		public Style ActivityEdgeBusyStyle { get { return SubStyle("ActivityEdgeBusyStyle"); } }
		public Style ActivityEdgeTentativeStyle { get { return SubStyle("ActivityEdgeTentativeStyle"); } }
		public Style ActivityEdgeOutofOfficeStyle { get { return SubStyle("ActivityEdgeOutofOfficeStyle"); } }
		public Style ActivityEdgeFreeStyle { get { return SubStyle("ActivityEdgeFreeStyle"); } }
		public Style NavigationButtonStyle { get { return SubStyle("NavigationButtonStyle"); } }
		public Style FadedAppointmentStyle { get { return SubStyle("FadedAppointmentStyle"); } }
		public Style ResourceButtonStyle { get { return SubStyle("ResourceButtonStyle"); } }
		public Style ResourceButtonActiveStyle { get { return SubStyle("ResourceButtonActiveStyle"); } }
		public Style MultiDayEventArrowLeftStyle { get { return SubStyle("MultiDayEventArrowLeftStyle"); } }
		public Style MultiDayEventArrowRightStyle { get { return SubStyle("MultiDayEventArrowRightStyle"); } }

		public int ActivityHeightMinimum
		{
			get { return GetValue("ActivityHeightMinimum", 0); }
			set { SetValue("ActivityHeightMinimum", value); }
		}

		public int ActivityWidthMinimum
		{
			get { return GetValue("ActivityWidthMinimum", 0); }
			set { SetValue("ActivityWidthMinimum", value); }
		}

		public TimeSlotInterval TimeSlotInterval
		{
			get { return GetValue("TimeSlotInterval", TimeSlotInterval.ThirtyMinutes); }
			set { SetValue("TimeSlotInterval", value); }
		}

		public int ScrollPosition
		{
			get { return GetValue("ScrollPosition", 0); }
			set { SetValue("ScrollPosition", value); }
		}

		public bool Section508Compliant
		{
			get { return GetValue("Section508Compliant", false); }
			set { SetValue("Section508Compliant", value); }
		}

		public bool EnableKeyboardNavigation
		{
			get { return GetValue("EnableKeyboardNavigation", false); }
			set { SetValue("EnableKeyboardNavigation", value); }
		}

		public bool EnableActivityMoving
		{
			get { return GetValue("EnableActivityMoving", true); }
			set { SetValue("EnableActivityMoving", value); }
		}

		public bool EnableActivityResizing
		{
			get { return GetValue("EnableActivityResizing", true); }
			set { SetValue("EnableActivityResizing", value); }
		}

		public bool EnableInPlaceActivityEditing
		{
			get { return GetValue("EnableInPlaceActivityEditing", false); }
			set { SetValue("EnableInPlaceActivityEditing", value); }
		}

		public bool CaptionHeaderVisible
		{
			get { return GetValue("CaptionHeaderVisible", true); }
			set { SetValue("CaptionHeaderVisible", value); }
		}

		protected override SmartRenderer CreateRenderer()
		{
			return new WebDayViewRenderer(this, WebAgent);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			EnsureRenderer();
			((WebDayViewRenderer)renderer).initStyles(WebAgent);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			EnsureRenderer();
			if (!IsDesignMode)
			{
				WebScheduleInfo.RegisterScriptBlock(renderer.RenderControlScript("DayView").ToString(), false, writer);
				renderer.RenderPostDataField(writer);
			}
			renderer.RenderContents(writer);
		}

		/// <summary>
		/// The day view shows the active day.
		/// </summary>
		protected override bool SetFrameInterval(FrameInterval frameInterval)
		{
			SmartDate day = new SmartDate(WebScheduleInfo.ActiveDay.Date);
			frameInterval.StartDate = day;
			frameInterval.EndDate = day;
			return true;
		}
	}

	/// <summary>
	/// What one rendering of a day view works from: the days shown and its time slots.
	/// </summary>
	public class DayViewRenderContext
	{
		private readonly WebDayView view;
		private readonly WebDayViewRenderer renderer;
		private readonly SmartDate[] visibleDays;

		// The working hours of a day (the time slots between them get the working style).
		internal static readonly TimeSpan WorkDayStart = TimeSpan.FromHours(9);
		internal static readonly TimeSpan WorkDayEnd = TimeSpan.FromHours(18);

		/// <summary>
		/// True when the slots are shown from the start of the working day rather than from
		/// midnight.
		/// </summary>
		internal bool swapTimeSlots;

		public DayViewRenderContext(WebDayView view, WebDayViewRenderer renderer)
		{
			this.view = view;
			this.renderer = renderer;
			FrameInterval interval = view.GetFrameInterval();
			List<SmartDate> days = new List<SmartDate>();
			if (interval != null)
				for (DateTime d = interval.StartDate.Value.Date; d <= interval.EndDate.Value.Date; d = d.AddDays(1))
					days.Add(new SmartDate(d));
			visibleDays = days.ToArray();
		}

		public WebDayView View { get { return view; } }

		public SmartDate[] VisibleDays { get { return visibleDays; } }

		/// <summary>
		/// The number of time slots in an hour.
		/// </summary>
		public int ChildSlots { get { return 60 / (int)view.TimeSlotInterval; } }

		/// <summary>
		/// The index of the first time slot of the working day.
		/// </summary>
		public int StartWorkingSlot { get { return (int)(WorkDayStart.TotalMinutes / (int)view.TimeSlotInterval); } }
	}

	/// <summary>
	/// The day frame of a day view: a table with a caption, the all-day events and a row per time
	/// slot, with each appointment in the slot it starts in.
	/// </summary>
	public class DayViewFrameUie : IUIHierarchyNode
	{
		private readonly DayViewRenderContext context;

		public DayViewFrameUie(DayViewRenderContext context, IUIHierarchyNode parent, out IUIHierarchyNode node)
		{
			this.context = context;
			node = this;
		}

		public void Render(HtmlTextWriter writer)
		{
			WebDayView view = context.View;
			WebScheduleInfo info = view.WebScheduleInfo;
			CultureInfo culture = view.CultureInfoResolved;
			int minutes = (int)view.TimeSlotInterval;
			writer.AddAttribute(HtmlTextWriterAttribute.Id, view.ClientID + "_frame");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			foreach (SmartDate day in context.VisibleDays)
			{
				List<Appointment> all = new List<Appointment>();
				List<Appointment> timed = new List<Appointment>();
				foreach (Activity activity in info.Activities)
				{
					Appointment appointment = activity as Appointment;
					if (appointment == null || info.ConvertUtcToTimeZoneTime(new SmartDate(appointment.StartDateTimeUtc)).Value.Date != day.Value.Date)
						continue;
					(appointment.AllDayEvent ? all : timed).Add(appointment);
				}
				timed.Sort((a, b) => a.StartDateTimeUtc.CompareTo(b.StartDateTimeUtc));

				if (view.CaptionHeaderVisible)
					Row(writer, view.CaptionHeaderStyle, null, day.Value.ToString("D", culture), null);
				foreach (Appointment a in all)
					Row(writer, view.AllDayEventAreaStyle, null, null, a);

				for (int slot = 0; slot < 24 * 60 / minutes; slot++)
				{
					TimeSpan start = TimeSpan.FromMinutes(slot * minutes);
					bool working = start >= DayViewRenderContext.WorkDayStart && start < DayViewRenderContext.WorkDayEnd;
					List<Appointment> inSlot = timed.FindAll(a =>
					{
						TimeSpan at = info.ConvertUtcToTimeZoneTime(new SmartDate(a.StartDateTimeUtc)).Value.TimeOfDay;
						return at >= start && at < start + TimeSpan.FromMinutes(minutes);
					});
					string label = new DateTime(1, 1, 1).Add(start).ToString("t", culture);
					if (inSlot.Count == 0)
						Row(writer, working ? view.WorkingTimeSlotStyle : view.NonWorkingTimeSlotStyle, label, null, null);
					foreach (Appointment a in inSlot)
						Row(writer, working ? view.WorkingTimeSlotStyle : view.NonWorkingTimeSlotStyle, label, null, a);
				}
			}
			writer.RenderEndTag();
		}

		private void Row(HtmlTextWriter writer, Style style, string label, string caption, Appointment appointment)
		{
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			if (caption != null)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "2");
				Cell(writer, style, caption);
			}
			else
			{
				Cell(writer, label == null ? style : context.View.TimeSlotLabelStyle, label ?? string.Empty);
				if (appointment != null)
				{
					writer.AddAttribute("data-key", appointment.Key ?? string.Empty);
					Cell(writer, appointment.AllDayEvent ? context.View.AllDayEventStyle : context.View.AppointmentStyle, appointment.Subject);
				}
				else
					Cell(writer, style, string.Empty);
			}
			writer.RenderEndTag();
		}

		private static void Cell(HtmlTextWriter writer, Style style, string text)
		{
			if (Style.HasData(style))
				style.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.Write(WebScheduleInfo.ToInnerText(text, false));
			writer.RenderEndTag();
		}
	}
}
