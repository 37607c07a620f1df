// Stand-in for the control vendor's (Infragistics NetAdvantage 10.3) WebDateChooser (date input with
// a drop-down calendar), its calendar layout, client events and value-changed event, as the
// application (parts 008, 034, 035) uses it. Written from the callers in this repo only.
// It renders an <input> with the date and a drop button (part 029 DropButton), takes the posted
// text back (IPostBackDataHandler) and parses it in the calendar culture: a changed date raises
// ValueChanged; an empty one gives no date (null, or DBNull with NullValueRepresentation.DBNull)
// when AllowNull is set; text that is not a date, or lies outside MinDate/MaxDate, is rejected and
// the value stays as it was. The value and the ValueChanged and EditKeyDown handlers are kept in view
// state (a page may name the handlers on its first request only).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDropDown;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.WebSchedule
{
	public enum NullValueRepresentation { Null, DBNull, NotSet }

	/// <summary>
	/// Culture, texts and styles of the drop-down calendar.
	/// </summary>
	public class CalendarLayout
	{
		private readonly Style calendarStyle = new Style();
		private readonly Style dayHeaderStyle = new Style();
		private readonly Style dayStyle = new Style();
		private readonly Style dropDownStyle = new Style();
		private readonly Style footerStyle = new Style();
		private readonly Style otherMonthDayStyle = new Style();
		private readonly Style selectedDayStyle = new Style();
		private readonly Style titleStyle = new Style();
		private readonly Style weekendDayStyle = new Style();

		public CultureInfo Culture { get; set; }
		public string FooterFormat { get; set; }
		public Style CalendarStyle { get { return calendarStyle; } }
		public Style DayHeaderStyle { get { return dayHeaderStyle; } }
		public Style DayStyle { get { return dayStyle; } }
		public Style DropDownStyle { get { return dropDownStyle; } }
		public Style FooterStyle { get { return footerStyle; } }
		public Style OtherMonthDayStyle { get { return otherMonthDayStyle; } }
		public Style SelectedDayStyle { get { return selectedDayStyle; } }
		public Style TitleStyle { get { return titleStyle; } }
		public Style WeekendDayStyle { get { return weekendDayStyle; } }
	}

	/// <summary>
	/// Names of the JavaScript handlers of the date chooser's client events.
	/// </summary>
	public class DateChooserClientSideEvents
	{
		public string BeforeDropDown { get; set; }
		public string AfterDropDown { get; set; }
		public string CalendarRenderDay { get; set; }
		public string EditKeyDown { get; set; }
		public string InitializeDateChooser { get; set; }
		public string ValueChanged { get; set; }
		public string OnBlur { get; set; }
		public string TextChanged { get; set; }
	}

	[ValidationProperty("Text")]
	public partial class WebDateChooser : WebControl, IPostBackDataHandler, Shared.IProvidesEmbeddableEditor
	{
		public class WebDateChooserEventArgs : EventArgs
		{
			public WebDateChooserEventArgs(object value, object oldValue)
			{
				Value = value;
				OldValue = oldValue;
			}

			public object Value { get; private set; }
			public object OldValue { get; private set; }
		}

		public delegate void ValueChangedEventHandler(object sender, WebDateChooserEventArgs e);

		private readonly CalendarLayout calendarLayout = new CalendarLayout();
		private readonly DateChooserClientSideEvents clientSideEvents = new DateChooserClientSideEvents();
		private readonly DropButton dropButton = new DropButton();
		private readonly Style editStyle = new Style();
		private object value;
		private object oldValue;
		private bool changed;

		public WebDateChooser() : base(HtmlTextWriterTag.Span)
		{
			MinDate = DateTime.MinValue;
			MaxDate = DateTime.MaxValue;
			NullDateLabel = string.Empty;
		}

		public event ValueChangedEventHandler ValueChanged;

		public CalendarLayout CalendarLayout { get { return calendarLayout; } }
		public DateChooserClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
		public DropButton DropButton { get { return dropButton; } }
		public Style EditStyle { get { return editStyle; } }
		public bool AllowNull { get; set; }
		public bool EnableKeyboardNavigation { get; set; }
		public bool ReadOnly { get; set; }
		public bool AutoPostBack { get; set; }
		public string ImageDirectory { get; set; }
		public DateTime MinDate { get; set; }
		public DateTime MaxDate { get; set; }
		public string NullDateLabel { get; set; }
		public NullValueRepresentation NullValueRepresentation { get; set; }
		public string Format { get; set; }

		private CultureInfo Culture
		{
			get { return calendarLayout.Culture ?? CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// The date (DateTime), or the null representation when there is none. A string set here
		/// is parsed in the calendar culture.
		/// </summary>
		public object Value
		{
			get { return value ?? (NullValueRepresentation == NullValueRepresentation.DBNull ? (object)DBNull.Value : null); }
			set
			{
				if (value == null || value is DBNull)
					this.value = null;
				else if (value is DateTime)
					this.value = value;
				else
				{
					DateTime d;
					string s = Convert.ToString(value, CultureInfo.InvariantCulture);
					this.value = s.Trim().Length > 0 && TryParse(s, out d) ? (object)d : null;
				}
			}
		}

		public DateTime Date
		{
			get { return value is DateTime ? (DateTime)value : DateTime.MinValue; }
			set { Value = value; }
		}

		public string Text
		{
			get
			{
				if (!(value is DateTime))
					return NullDateLabel ?? string.Empty;
				return ((DateTime)value).ToString(string.IsNullOrEmpty(Format) ? "d" : Format, Culture);
			}
			set { Value = value; }
		}

		private bool TryParse(string text, out DateTime date)
		{
			string s = text.Trim();
			return DateTime.TryParseExact(s, new string[] { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "d" }, Culture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(s, Culture, DateTimeStyles.None, out date);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (Page != null && Enabled && !ReadOnly)
				Page.RegisterRequiresPostBack(this);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_input");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
			if (ReadOnly)
				writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
			if (!Enabled)
				writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
			if (!string.IsNullOrEmpty(clientSideEvents.ValueChanged))
				writer.AddAttribute("onchange", clientSideEvents.ValueChanged + "(this)");
			if (!string.IsNullOrEmpty(clientSideEvents.EditKeyDown))
				writer.AddAttribute("onkeydown", clientSideEvents.EditKeyDown + "(this,event)");
			if (AutoPostBack && Page != null)
				writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, string.Empty));
			editStyle.AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			if (!string.IsNullOrEmpty(dropButton.ImageUrl1))
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(dropButton.ImageUrl1));
				writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
				if (!string.IsNullOrEmpty(clientSideEvents.BeforeDropDown))
					writer.AddAttribute(HtmlTextWriterAttribute.Onclick, clientSideEvents.BeforeDropDown + "(this)");
				writer.RenderBeginTag(HtmlTextWriterTag.Img);
				writer.RenderEndTag();
			}
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), value, clientSideEvents.ValueChanged, clientSideEvents.EditKeyDown };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = savedState as object[];
			if (state == null)
			{
				base.LoadViewState(savedState);
				return;
			}
			base.LoadViewState(state[0]);
			value = state[1];
			// The client's change and key handlers a page sets on its first request stay after a postback.
			if (state[2] != null)
				clientSideEvents.ValueChanged = (string)state[2];
			if (state[3] != null)
				clientSideEvents.EditKeyDown = (string)state[3];
		}

		bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string text = postCollection[postDataKey];
			if (text == null || text == Text)
				return false;
			object parsed;
			DateTime d;
			if (text.Trim().Length == 0 || text == NullDateLabel)
			{
				if (!AllowNull)
					return false;
				parsed = null;
			}
			else if (TryParse(text, out d) && d >= MinDate && d <= MaxDate)
				parsed = d;
			else
				return false;
			if (Equals(parsed, value))
				return false;
			oldValue = Value;
			value = parsed;
			changed = true;
			return true;
		}

		void IPostBackDataHandler.RaisePostDataChangedEvent()
		{
			if (!changed)
				return;
			changed = false;
			OnValueChanged(new WebDateChooserEventArgs(value ?? DBNull.Value, oldValue ?? DBNull.Value));
		}

		protected virtual void OnValueChanged(WebDateChooserEventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		bool Shared.IProvidesEmbeddableEditor.CanEditType(Type type)
		{
			return type == typeof(DateTime);
		}

		bool Shared.IProvidesEmbeddableEditor.CanRenderType(Type type)
		{
			return type == typeof(DateTime) || type == typeof(string);
		}

		string Shared.IProvidesEmbeddableEditor.RenderValue(object v)
		{
			if (!(v is DateTime))
				return Convert.ToString(v is DBNull ? null : v, Culture);
			return ((DateTime)v).ToString(string.IsNullOrEmpty(Format) ? "d" : Format, Culture);
		}

		string Shared.IProvidesEmbeddableEditor.EditorID
		{
			get { return ID; }
			set { ID = value; }
		}

		string Shared.IProvidesEmbeddableEditor.EditorClientID
		{
			get { return ClientID; }
			set { }
		}
	}
}
