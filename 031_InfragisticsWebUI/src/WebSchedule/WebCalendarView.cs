using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Shared;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.WebSchedule;
using Style = Infragistics.WebUI.Shared.Style;

namespace Infragistics.WebUI.WebSchedule
{
	#region WebCalendarView

	/// <summary>
	/// WebCalendarView
	/// The WebCalendarView control simulates the calendar control featured in the Microsoft Outlook(c) application. 
	/// It is rendered as a table with day values of the month linked (<see cref="WebScheduleInfo.EnableClickableDates"/> ) 
	/// to the WebCalendarView.<see cref="WebCalendarView.SelectedViewType"/> by WebCalendarView.<see cref="WebScheduleViewBase.LinkedViewUniqueID"/>
	/// </summary>
	[Designer("Infragistics.WebUI.WebSchedule.Design.WebCalendarViewDesigner,Pelvalio.WebUI.WebSchedule.v10.3.Design, Version=10.3.20103.2187, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	[ToolboxData("<{0}:WebCalendarView runat=server></{0}:WebCalendarView>")]
	[DefaultProperty("WebScheduleInfoID")]
	public class WebCalendarView: WebScheduleViewBase, INamingContainer, ISmartCallbackRender
	{
		private const string DefaultJavaScriptFileName = "";
		private const string DefaultStyleSheetFileName = "";
		private const string StylePrefix = "igcv_";
		private const string CellPaddingID = "A";
		private const string CellSpacingID = "B";
		private const string DayNameFormatID = "C";
		private const string MonthDropDownVisibleID = "G";
		private const string YearDropDownVisibleID = "H";
		private const string FooterVisibleID = "K";
		private const string FooterFormatID = "S";
		private const string DayNamesVisibilityID = "V";
		private const string MaxDateID = "W";
		private const string MinDateID = "X";
		private const string DropDownYearsNumberID = "B1";
		private const string ChangeMonthToDateClickedID = "C1";
		private const string MonthSelectorWidthID="D1";
		private const string YearSelectorWidthID="E1";
		private const string BorderCollapseID="F1";

		private const string DefaultFooterFormat = "Today: {0:d}";
		private const int DefaultDropDownYearsNumber = 20;
		private const int DefaultCellSpacing = 0;
		private const int DefaultCellPadding = 2;
		private const bool DefaultFooterVisible = true;
		private const bool DefaultYearDropDownVisible = true;
		private const bool DefaultMonthDropDownVisible = true;
		private const bool DefaultChangeMonthToDateClicked = false;
		private const bool DefaultBorderCollapse = true;
		private const DayNameFormat DefaultDayNameFormat = System.Web.UI.WebControls.DayNameFormat.Short;
		private const DayNamesVisibility DefaultDayNamesVisibility = Infragistics.WebUI.WebSchedule.DayNamesVisibility.AllDays;

		private const string DayHeaderStyleId = "DayHeaderStyle";
		private const string DayStyleId = "DayStyle";
		private const string OtherMonthDayStyleId = "OtherMonthDayStyle";
		private const string ActiveDayStyleId = "ActiveDayStyle";
		private const string CaptionHeaderStyleId = "CaptionHeaderStyle";
		private const string TodayDayStyleId = "TodayDayStyle";
		private const string WeekendDayStyleId = "WeekendDayStyle";
		private const string FooterStyleId = "FooterStyle";
		private const string DropDownStyleId = "DropDownStyle";
		private const string ActivityDayStyleId = "ActivityDayStyle";

		private ITemplate footerTemplate;

		/// <summary>
		/// should be managed by the template if needed. 
		/// </summary>
		internal IList activityDays;
		
		/// <summary>
		/// The first day of the week used by the grid.
		/// </summary>
		internal DayOfWeek firstDayOfWeek;
		/// <summary>
		/// The visible month starts as today's local date converted to UTC, with its time part
		/// removed.
		/// </summary>
		internal DateTime visibleMonth = (System.DateTime.Today).ToUniversalTime().Date;
		internal DateTime activeDay=DateTime.MinValue; // should not be initialized with today's date.

		/// <summary>
		/// Initializes a new instance of the WebCalendarView class.
		/// </summary>
		public WebCalendarView()
		{
			// The key under which the client script for this control is registered.
			this.clientScriptRegisterKey = "ig_webcalendarview";
			this.defaultJavaScriptFileName = DefaultJavaScriptFileName;
			this.defaultStyleSheetFileName = DefaultStyleSheetFileName;
			this.styleInfoName = StyleInfoNames.Calendar;
			this.javaScriptFile = "ig_webcalendarview.js";
			// The embedded script resource name must stay in step with javaScriptFile.
			this.resourceJavaScript = "Infragistics.WebUI.WebSchedule.js.ig_webcalendarview.js";
		}

		/// <summary>
		/// Creates the style instance.
		/// </summary>
		protected override System.Web.UI.WebControls.Style CreateControlStyle()
		{
			// The new style tracks view state only if the control already does, so changes made
			// before tracking starts are not persisted twice.
			Style style = new Style(this.IsTrackingViewState);
			base.InitializeStyle("CalendarViewFrame", style);

			return style;
		}

		/// <summary>
		/// Raised when the server control is about to be rendered to the client.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// The count goes up before the callback check, so this control is counted on callbacks
			// too, even though the rest of pre-render is skipped.
			this.WebScheduleInfo._scriptManagerCountrolCount++;
			
			// During a callback the base pre-render step does not run. The output is produced
			// through Render(Hashtable) instead.
			if (this.WebScheduleInfo.IsCallBack)
				return;

			base.OnPreRender(e);
		}

		/// <summary>
		/// Creates the renderer for this control. Override this member 
		/// in derived classes to instantiate a different type of SmartRenderer.
		/// </summary>
		protected override WebUI.WebControls.SmartRenderer CreateRenderer()
		{
			return new WebCalendarViewRenderer(this, base.WebAgent);
		}

		/// <summary>
		/// Overridden to provide specific rendering logic.
		/// </summary>
		//Render contents of the control.
		protected override void RenderContents(HtmlTextWriter writer)
		{
			// The renderer has to exist before the script block and the post-data field are
			// written, because both come from it.
			base.EnsureRenderer();
			// The client script and the post-data field are emitted only at run time. The designer
			// gets just the initialised members and the table markup.
			if (!this.IsDesignMode)
			{
				this.WebScheduleInfo.RegisterScriptBlock(
					renderer.RenderControlScript("Calendar").ToString(),
					false, writer);
				renderer.RenderPostDataField(writer);
			}
			else
				((WebCalendarViewRenderer)renderer).InitMembers();
			// The table is always written last, after any script block and hidden field.
			renderer.RenderContents(writer);
		}

		/// <summary>
		/// protected virtual set frame interval (protected so can be overridden in WebCalendar).  Returns
		/// boolean value specifying whether the method was successful or not.
		/// </summary>
		/// <param name="frameInterval">FrameInterval instance</param>
		protected override bool SetFrameInterval(FrameInterval frameInterval)
		{
			DateTime validatedDate = GetValidatedDay();

			// The frame is built from the first of the month that holds the clamped date, not from
			// the active day itself.
			DateTime firstDayOfMonth = new DateTime(validatedDate.Year, validatedDate.Month, 1);
			// The frame starts seven days early so leading days from the previous month fit in the
			// first row. For example, a date in March 2024 gives 2024-03-01, so the frame runs
			// from 2024-02-23.
			SmartDate sd1 = new SmartDate(firstDayOfMonth.AddDays(-7));
			// The frame ends 42 days after the first of the month, which covers six rows of seven
			// days. For March 2024 the end is 2024-04-12. Shrinking either offset could drop the
			// activity data for the edge cells.
			SmartDate sd2 = new SmartDate(firstDayOfMonth.AddDays(42));

			frameInterval.StartDate = sd1;
			frameInterval.EndDate = sd2;
			return true;
		}

		/// <summary>
		/// Gets the valid date for the control (used when the date is not in the range of Min-Max values)
		/// </summary>
		internal DateTime GetValidatedDay()
		{
			// The active day is stored in UTC and shown in the schedule's time zone. The converted
			// value is kept in activeDay so the renderer can mark it, and it is cleared again
			// below when clamping moves the date.
			DateTime date = activeDay = this.WebScheduleInfo.ConvertUtcToTimeZoneTime(this.WebScheduleInfo.ActiveDayUtc).Value;

			DateTime min = MinDate;
			// MinValue means "no minimum", so this check only applies when a real lower bound was
			// set.
			if (!min.Equals(DateTime.MinValue) && date.CompareTo(min) < 0)
			{
				date = min;
				// Once the date is clamped to a bound, the real active day lies outside the
				// visible range. activeDay goes back to MinValue so no cell is marked as the
				// active day.
				activeDay = DateTime.MinValue;
			}

			DateTime max = MaxDate;
			// For the maximum, both MinValue (the default when unset) and MaxValue count as "no
			// maximum", so neither one clamps the date.
			if (!max.Equals(DateTime.MinValue) && !max.Equals(DateTime.MaxValue) && (date.CompareTo(max) > 0))
			{
				date = max;
				// As with the minimum, a clamped date leaves no active day to mark.
				activeDay = DateTime.MinValue;
			}
			return date;
		}

		#region Public / protected methods

		///<summary>
		///Gets a reference to the UI element (HTML element) that represents 
		///the server control on the client.
		///</summary>
		internal string htmlID
		{
			get
			{
				return ClientID;
			}
		}

		/// <summary>
		/// return child controls instance
		/// </summary>
		public override ControlCollection Controls
		{
			get
			{
				EnsureChildControls();
				return base.Controls;
			}
		}

		/// <summary>
		/// Create child footer controls. usually called by ASP.NET runtime once if needed.
		/// </summary>
		protected override void CreateChildControls()
		{
			ITemplate template = this.FooterTemplate;

			if (template != null)
			{
				Control container = this;
				// The existing controls are cleared first so that a second call, for example from
				// DataBind, does not add the footer template twice.
				Controls.Clear();
				// A NullReferenceException thrown while the template is instantiated is swallowed.
				// The footer then stays as far as it got, and the page keeps rendering.
				try
				{
					template.InstantiateIn(container);
				}
				catch (NullReferenceException) {}
			}
		}

		/// <summary>
		/// Binds a data source to the invoked server control and all its child controls.
		/// </summary>
		public override void DataBind()
		{
			// DataBind builds the footer template right away and marks the child controls as
			// created. This makes EnsureChildControls, as called from OnDataBinding and Controls,
			// skip a second build before the bindings run.
			CreateChildControls();
			ChildControlsCreated = true;
			// child controls is created if needed...

			base.DataBind();
		}

		/// <summary>
		/// Raises the DataBinding event.
		/// </summary>
		protected override void OnDataBinding(EventArgs e)
		{
			// This makes sure the template controls exist before the DataBinding event reaches
			// them.
			EnsureChildControls();
			base.OnDataBinding(e);
		}

		/// <summary>
		/// Searches the current naming container for the specified server control.
		/// </summary>
		public override Control FindControl(string id)
		{
			// A null or empty id returns null without building the child controls.
			if (id == null || id.Length==0) return null;
			EnsureChildControls();
			// Both sides are lowercased, so the match ignores case. Passing false means the
			// calendar's own ID is never matched; only its descendants are searched, depth first.
			return WebCalendarView.FindControl(this, id.ToLower(), false);
		}

		private static Control FindControl(Control cc, string id, bool doTest)
		{
			if (doTest)
			{
				// A descendant with no ID returns null at once. Its own children are not searched,
				// so a control nested under an unnamed control is not found this way.
				string cid = cc.ID;
				if (cid == null) return null;
				cid = cid.ToLower();
				// A match is either the exact ID or an id that ends with ":" followed by the ID.
				// For example, "x:footerlabel" matches a child with ID "FooterLabel".
				if (id.Equals(cid) || id.EndsWith(":"+cid))
					return cc;
			}
            if (cc.HasControls())
            {
                foreach (Control c in cc.Controls)
                {
                    // The first match in document order wins. Duplicate IDs deeper in the tree or
                    // later in the list are never reached.
                    Control cTmp = WebCalendarView.FindControl(c, id, true);
                    if (cTmp != null)
                    {
                        return cTmp;
                    }
                }
            }
			return null;
		}

		#endregion

		#region protected /public Initializing styles methods
		/// <summary>
		/// Initializes the style of individual controls objects.
		/// </summary>
		protected override void InitializeStyles()
		{
			/// The Style properties will be null in OnInit, but the SubObjects created in the Parse method will be valid.
			/// Call style initiation in OnInit to initialize the styles when the control is in Design mode.
			if(!base.WebAgent.EnableAppStylingResolved && base.WebAgent.IsDesignMode)
			{
				// Styles are set up here only in the designer, and only when application styling
				// is off. At run time the style properties set themselves up lazily in their
				// getters.
				this.InitializeStyle("CalendarViewFrame", (this.ControlStyle as WebUI.Shared.Style));
				this.InitializeStyle(WebCalendarView.CaptionHeaderStyleId, CaptionHeaderStyle);
				this.InitializeStyle(WebCalendarView.DayHeaderStyleId, DayHeaderStyle);
				this.InitializeStyle(WebCalendarView.DayStyleId, DayStyle);
				this.InitializeStyle(WebCalendarView.OtherMonthDayStyleId, OtherMonthDayStyle);
				this.InitializeStyle(WebCalendarView.ActiveDayStyleId, ActiveDayStyle);
				this.InitializeStyle(WebCalendarView.TodayDayStyleId, TodayDayStyle);
				this.InitializeStyle(WebCalendarView.WeekendDayStyleId, WeekendDayStyle);
				this.InitializeStyle(WebCalendarView.FooterStyleId, FooterStyle);
				this.InitializeStyle(WebCalendarView.DropDownStyleId, DropDownStyle);
				this.InitializeStyle(WebCalendarView.ActivityDayStyleId, ActivityDayStyle);
			}
			
			base.InitializeStyles();
		}
		#endregion

		#region Public / protected properties

		/// <summary>
		/// Gets or sets the path of the user's style sheet relative to the application root. 
		/// If none is specified the control will use a default style sheet. 
		/// </summary>
		[DefaultValue(DefaultStyleSheetFileName)]
		public override string StyleSheetFileName
		{
			get
			{
				string value = base.StyleSheetFileName;

				if (value == null)
					value = DefaultStyleSheetFileName;

				return value;
			}
			set
			{
				base.StyleSheetFileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the path of the user's client-side JavaScript file relative to the application root.
		/// </summary>
		[DefaultValue(DefaultJavaScriptFileName)]
		public override string JavaScriptFileName
		{
			get
			{
				return base.JavaScriptFileName;
			}
			set
			{
				base.JavaScriptFileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the template that specifies what will be displayed at the bottom of the WebCalendarView.
		/// </summary>
		[DefaultValue( null )]
		[TemplateContainer(typeof(WebCalendarView))]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[Browsable(false)]
		public ITemplate FooterTemplate
		{
			get { return this.footerTemplate; }
			set { this.footerTemplate = value; }
		}

		/// <summary>
		/// JScript maximum date.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebCalendarView_MaxDate")]
		[DefaultValue( typeof(DateTime), "" )]
		public DateTime MaxDate
		{
			get
			{
				// "W" is the same key as MaxDateID. An unset or non-DateTime entry reads as
				// MinValue, which GetValidatedDay treats as "no maximum".
				Object max = ViewState["W"];
				return ( max is DateTime ) ? (DateTime) max : DateTime.MinValue;
			}

			set { this.ViewState["W"] = value; }
		}

		/// <summary>
		/// JScript minimum date.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebCalendarView_MinDate")]
		[DefaultValue( typeof(DateTime), "" )]
		public DateTime MinDate
		{
			get
			{
				// "X" is the same key as MinDateID. An unset value reads as MinValue, which means
				// "no minimum".
				Object min = ViewState["X"];
				return ( min is DateTime ) ? (DateTime) min : DateTime.MinValue;
			}

			set { this.ViewState["X"] = value; }
		}
		
		/// <summary>
		/// Gets or sets the horizontal and vertical spacing in pixels between the cells
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_CellSpacing")]
		[DefaultValue( DefaultCellSpacing )]
		public int CellSpacing
		{
			get { return GetValue( WebCalendarView.CellSpacingID, WebCalendarView.DefaultCellSpacing ); }
			set { this.SetValue( WebCalendarView.CellSpacingID, value ); }
		}
		
		/// <summary>
		/// Gets or sets the horizontal and vertical padding in pixels, inside the cell
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_CellPadding")]
		[DefaultValue( DefaultCellPadding )]
		public int CellPadding
		{
			get { return GetValue( WebCalendarView.CellPaddingID, WebCalendarView.DefaultCellPadding ); }
			set { this.SetValue( WebCalendarView.CellPaddingID, value ); }
		}
		
		/// <summary>
		/// Gets or sets the number of years available in the YearDropDown. 
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebCalendarView_DropDownYearsNumber")]
		[DefaultValue( DefaultDropDownYearsNumber )]
		public int DropDownYearsNumber
		{
			get { return GetValue( WebCalendarView.DropDownYearsNumberID, WebCalendarView.DefaultDropDownYearsNumber ); }
			set { this.SetValue( WebCalendarView.DropDownYearsNumberID, value ); }
		}

		/// <summary>
		/// Gets or sets the text displayed at the bottom of the WebCalendarView.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_FooterFormat")]
		public string FooterFormat
		{
			get { return GetValue( WebCalendarView.FooterFormatID, FooterFormatDefault ); }
			set { this.SetValue( WebCalendarView.FooterFormatID, value ); }
		}

		/// <summary>
		/// Determines whether the FooterFormat can be serialized at design time or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeFooterFormat()
		{
			// The comparison is against the localized default, so the value is serialized only
			// when it differs from what the current resources would give.
			return !this.FooterFormat.Equals(this.FooterFormatDefault);
		}
			
		/// <summary>
		/// Resets the footer format to its default value.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetFooterFormat()
		{ 
			this.FooterFormat = this.FooterFormatDefault;
		}

		/// <summary>
		/// Gets the default footer format.
		/// </summary>
		private string FooterFormatDefault
		{
			get
			{
				string text = string.Empty;
				// If the resource is missing, or comes back null or empty, the fixed default
				// "Today: {0:d}" is used instead.
				try { text = SR.GetString( "LD_WebCalendarView_FooterFormat_Default" ); }
				catch ( MissingManifestResourceException ) {}

				if (text != null && text.Length > 0)
					return text;
				else
					return DefaultFooterFormat;
			}
		}

		/// <summary>
		/// Gets or sets whether the month drop down control will be displayed in the WebCalendarView.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_MonthDropDownVisible")]
		[DefaultValue( DefaultMonthDropDownVisible )]
		public bool MonthDropDownVisible
		{
			get { return GetValue( MonthDropDownVisibleID, DefaultMonthDropDownVisible );}
			set { this.SetValue( MonthDropDownVisibleID, value );}
		}

		/// <summary>
		/// Gets or sets whether the year drop down control will be displayed in the WebCalendarView.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_YearDropDownVisible")]
		[DefaultValue( DefaultYearDropDownVisible )]
		public bool YearDropDownVisible
		{
			get { return GetValue( YearDropDownVisibleID, DefaultYearDropDownVisible );}
			set { this.SetValue( YearDropDownVisibleID, value );}
		}

		/// <summary>
		/// Indicates whether the footer will be rendered.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_FooterVisible")]
		[DefaultValue( DefaultFooterVisible )]
		public bool FooterVisible
		{
			get { return GetValue( FooterVisibleID, DefaultFooterVisible );}
			set { this.SetValue( FooterVisibleID, value );}
		}

		/// <summary>
		/// Determines whether to change the month value of the active day after changing the month.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebCalendarView_ChangeMonthToDateClicked")]
		[DefaultValue( DefaultChangeMonthToDateClicked )]
		public bool ChangeMonthToDateClicked
		{
			get { return GetValue( ChangeMonthToDateClickedID, DefaultChangeMonthToDateClicked ); }
			set { this.SetValue( ChangeMonthToDateClickedID, value ); }
		}

		/// <summary>
		/// Gets or sets whether to collapse the borders of the calendar.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_BorderCollapse")]
		[DefaultValue( DefaultBorderCollapse )]
		public bool BorderCollapse
		{
			get { return GetValue(BorderCollapseID, DefaultBorderCollapse); }
			set { this.SetValue(BorderCollapseID, value); }
		}

		/// <summary>
		/// Gets or sets the format of the day names.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_DayNameFormat")]
		[DefaultValue( DefaultDayNameFormat )]
		public System.Web.UI.WebControls.DayNameFormat DayNameFormat
		{
			get
			{
				object format = ViewState[DayNameFormatID];
				// A missing or wrongly typed entry falls back to Short.
				return (format is System.Web.UI.WebControls.DayNameFormat) ? (System.Web.UI.WebControls.DayNameFormat)format : DefaultDayNameFormat;
			}

			set { this.SetValue(DayNameFormatID, value); }
		}

		/// <summary>
		/// Gets or sets the mode of the day names visibility.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_DayNamesVisibility")]
		[DefaultValue( DefaultDayNamesVisibility )]
		public DayNamesVisibility DayNamesVisibility
		{
			get
			{
				object visibility = ViewState[DayNamesVisibilityID];
				// A missing or wrongly typed entry falls back to AllDays.
				return (visibility is DayNamesVisibility) ? (DayNamesVisibility)visibility : DefaultDayNamesVisibility;
			}

			set { this.SetValue(DayNamesVisibilityID, value); }
		}

		/// <summary>
		/// Gets or sets the size of the month selector.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_MonthSelectorWidth")]
		[DefaultValue(typeof(Unit),"")]
		public Unit MonthSelectorWidth
		{
			get 
			{ 
				object width = ViewState[MonthSelectorWidthID];
				// A missing entry gives Unit.Empty, which leaves the selector at its natural
				// width.
				return (width is Unit) ? (Unit)width: Unit.Empty; 
			}

			set { this.SetValue(MonthSelectorWidthID, value); }
		}

		/// <summary>
		/// Gets or sets the size of the year selector.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_YearSelectorWidth")]
		[DefaultValue(typeof(Unit),"")]
		public Unit YearSelectorWidth
		{
			get 
			{ 
				object width  = ViewState[YearSelectorWidthID];
				return (width is Unit) ? (Unit)width: Unit.Empty; 
			}

			set { this.SetValue(YearSelectorWidthID, value); }
		}


		/// <summary>
		/// Gets or sets a keyboard shortcut for the server control.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable(false)]
		public override string AccessKey
		{
			get { return base.AccessKey; }
			set { base.AccessKey = value; }
		}
		
		/// <summary>
		/// The appointment style
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable(false)]
		public override Style AppointmentStyle
		{
			get { return base.AppointmentStyle; }
		}

		/// <summary>
		/// The selected appointment style
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable(false)]
		public override Style SelectedAppointmentStyle
		{
			get { return base.SelectedAppointmentStyle; }
		}
		
        /// <summary>
        /// DayHeaderStyle
        /// </summary>
		[LocalizedDescription("LD_WebCalendarView_DayHeaderStyle")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style DayHeaderStyle
		{
			get
			{
				// Each style getter creates its style on first access, initialises it under its
				// id, and registers it as a sub object. Every later read returns that same
				// instance.
				Style style = this.GetSubObject(WebCalendarView.DayHeaderStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.DayHeaderStyleId, style);
					this.SetSubObject(WebCalendarView.DayHeaderStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the DayHeaderStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeDayHeaderStyle()
		{
			// A style that was never created counts as having no data, so it is not persisted.
			return Style.HasData(this.GetSubObject(WebCalendarView.DayHeaderStyleId) as Style);
		}
		/// <summary>
		/// Resets the DayHeaderStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetDayHeaderStyle()
		{
			// A style that was never accessed has nothing to reset, and the designer is not
			// notified.
			Style style = this.GetSubObject(WebCalendarView.DayHeaderStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.DayHeaderStyleId);
		}

        /// <summary>
        /// DayStyle
        /// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_DayStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style DayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.DayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.DayStyleId, style);
					this.SetSubObject(WebCalendarView.DayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the DayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.DayStyleId) as Style);
		}
		/// <summary>
		/// Resets the DayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.DayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.DayStyleId);
		}
            /// <summary>
            /// OtherMonthDayStyle
            /// </summary>
		[LocalizedDescription("LD_WebCalendarView_OtherMonthDayStyle")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style OtherMonthDayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.OtherMonthDayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.OtherMonthDayStyleId, style);
					this.SetSubObject(WebCalendarView.OtherMonthDayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the OtherMonthDayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeOtherMonthDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.OtherMonthDayStyleId) as Style);
		}
		/// <summary>
		/// Resets the OtherMonthDayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetOtherMonthDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.OtherMonthDayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.OtherMonthDayStyleId);
		}

            /// <summary>
            /// ActiveDayStyle
            /// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_ActiveDayStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style ActiveDayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.ActiveDayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.ActiveDayStyleId, style);
					this.SetSubObject(WebCalendarView.ActiveDayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the ActiveDayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeActiveDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.ActiveDayStyleId) as Style);
		}
		/// <summary>
		/// Resets the ActiveDayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetActiveDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.ActiveDayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.ActiveDayStyleId);
		}
            /// <summary>
            /// CaptionHeaderStyle
            /// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_CaptionHeaderStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style CaptionHeaderStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.CaptionHeaderStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.CaptionHeaderStyleId, style);
					this.SetSubObject(WebCalendarView.CaptionHeaderStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the CaptionHeaderStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeCaptionHeaderStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.CaptionHeaderStyleId) as Style);
		}
		/// <summary>
		/// Resets the CaptionHeaderStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetCaptionHeaderStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.CaptionHeaderStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.CaptionHeaderStyleId);
		}

            /// <summary>
            /// TodayDayStyle
            /// </summary>
		[LocalizedDescription("LD_WebCalendarView_TodayDayStyle")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style TodayDayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.TodayDayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.TodayDayStyleId, style);
					this.SetSubObject(WebCalendarView.TodayDayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the TodayDayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeTodayDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.TodayDayStyleId) as Style);
		}
		/// <summary>
		/// Resets the TodayDayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetTodayDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.TodayDayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.TodayDayStyleId);
		}
            /// <summary>
            /// WeekendDayStyle
            /// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_WeekendDayStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style WeekendDayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.WeekendDayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.WeekendDayStyleId, style);
					this.SetSubObject(WebCalendarView.WeekendDayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the WeekendDayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeWeekendDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.WeekendDayStyleId) as Style);
		}
		/// <summary>
		/// Resets the WeekendDayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetWeekendDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.WeekendDayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.WeekendDayStyleId);
		}
	            /// <summary>
            /// FooterStyle
            /// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebCalendarView_FooterStyle")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style FooterStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.FooterStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.FooterStyleId, style);
					this.SetSubObject(WebCalendarView.FooterStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the FooterStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeFooterStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.FooterStyleId) as Style);
		}
		/// <summary>
		/// Resets the FooterStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetFooterStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.FooterStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.FooterStyleId);
		}

            /// <summary>
            /// DropDownStyle
            /// </summary>
		[LocalizedDescription("LD_WebCalendarView_DropDownStyle")]
		[LocalizedCategory("LC_Appearance")]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		public Style DropDownStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.DropDownStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.DropDownStyleId, style);
					this.SetSubObject(WebCalendarView.DropDownStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the DropDownStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeDropDownStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.DropDownStyleId) as Style);
		}
		/// <summary>
		/// Resets the DropDownStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetDropDownStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.DropDownStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.DropDownStyleId);
		}
	            /// <summary>
            /// ActivityDayStyle
            /// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedDescription("LD_WebCalendarView_ActivityDayStyle")]
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("LC_Appearance")]
		public Style ActivityDayStyle
		{
			get
			{
				Style style = this.GetSubObject(WebCalendarView.ActivityDayStyleId) as Style;
				if ( style == null )
				{
					style = new Style();
					this.InitializeStyle(WebCalendarView.ActivityDayStyleId, style);
					this.SetSubObject(WebCalendarView.ActivityDayStyleId, style);
				}

				return style;
			}
		}
		/// <summary>
		/// Determines whether the ActivityDayStyle sub object will be serialized or not.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		protected bool ShouldSerializeActivityDayStyle()
		{
			return Style.HasData(this.GetSubObject(WebCalendarView.ActivityDayStyleId) as Style);
		}
		/// <summary>
		/// Resets the ActivityDayStyle to its defualt values.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public void ResetActivityDayStyle()
		{
			Style style = this.GetSubObject(WebCalendarView.ActivityDayStyleId) as Style;
			/// Nothing to do
			if (style == null)
				return;

			style.Reset();
			this.UpdateDesigner(WebCalendarView.ActivityDayStyleId);
		}



		/// <summary>
		/// Indicates the WebScheduleInfoID enabled automatic activity dialog.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable(false)]
		public override bool EnableAutoActivityDialog
		{
			get	{ return base.EnableAutoActivityDialog;	}

			// The setter ignores the assigned value, so this property always reports the base
			// value.
			set	{}
		}

		/// <summary>
		/// The reminder image	
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable(false)]
		public override Infragistics.WebUI.WebControls.Image ReminderImage
		{
			get { return base.ReminderImage; }
		}

		/// <summary>
		/// The client's events.
		/// </summary>
		[TypeConverter( typeof( ExpandableObjectConverter ) )]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LC_WebCalendarView_ClientEvents")]
		public WebCalendarViewClientEvents ClientEvents
		{
			get 
			{ 
				// The client events object is created once on first access and then stored as a
				// sub object. It tracks view state only if the control already does.
				WebCalendarViewClientEvents clientEvents = this.GetSubObject("ClientEvents") as WebCalendarViewClientEvents; 
				if( clientEvents == null )
				{
					clientEvents = new WebCalendarViewClientEvents( this, this.IsTrackingViewState );
					SetSubObject("ClientEvents", clientEvents );
				}
				return clientEvents;
			}
		}

		/// <summary>
		/// Creates the specified sub object of the control.
		/// </summary>
		protected override IStateManager CreateSubObject(string id)
		{
			// Each style id is routed to its property getter, which creates and registers the
			// style. This is how view state restores styles that were never touched in markup.
			// Unknown ids go to the base class.
			if (id == WebCalendarView.DayHeaderStyleId)
				return DayHeaderStyle;
			else if (id == WebCalendarView.DayStyleId)
				return DayStyle;
			else if (id == WebCalendarView.OtherMonthDayStyleId)
				return OtherMonthDayStyle;
			else if (id == WebCalendarView.ActiveDayStyleId)
				return ActiveDayStyle;
			else if (id == WebCalendarView.CaptionHeaderStyleId)
				return CaptionHeaderStyle;
			else if (id == WebCalendarView.TodayDayStyleId)
				return TodayDayStyle;
			else if (id == WebCalendarView.WeekendDayStyleId)
				return WeekendDayStyle;
			else if (id == WebCalendarView.FooterStyleId)
				return FooterStyle;
			else if (id == WebCalendarView.DropDownStyleId)
				return DropDownStyle;
			else if (id == WebCalendarView.ActivityDayStyleId)
				return ActivityDayStyle;
				
			return base.CreateSubObject(id);
		}

		#endregion

		#region Public / protected properties (non browsable)

		/// <summary>
		/// Gets or sets the activity days.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList ActivityDays
		{
			get { return activityDays; }
			// The list is held by reference. Callers that change it later will affect what the
			// renderer sees.
			set { activityDays = value;	}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Only the year, month and day are compared, so the time of day and the DateTimeKind are
		/// ignored.
		/// </summary>
		internal static bool EqualDay(DateTime d1, DateTime d2)
		{
			return d1.Day == d2.Day && EqualMonth(d1, d2);
		}
		internal static bool EqualMonth(DateTime d1, DateTime d2)
		{
			return d1.Month == d2.Month && d1.Year == d2.Year;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Gets the control prefix for the StyleSheet.
		/// </summary>
		protected override string ControlPrefix { get { return StylePrefix; } }	

			/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable( EditorBrowsableState.Never )]
		public override bool Enabled
		{
			get
			{
				return  base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		/// <summary>
		/// If the ResourceCss was not overridden or was set to the appropriate value, return our WebCalendarView css, 
		/// otherwise return null.
		/// </summary>
		/// <param name="cssStyleSheetName">The default name of the stylesheet as embedded in the assembly.</param>
		protected override string GetResourceCss(string cssStyleSheetName)
		{
			// If the cssStyleSheetName has a value assigned by the developer, then must return null.
			if ((cssStyleSheetName.Length > 0) &&
					!"Infragistics.WebUI.WebSchedule.ResCss.Default.ig_webcalendarview.css".Equals(cssStyleSheetName))
				return null;

			// This is the embedded stylesheet resource name. It must match the name compared
			// above.
			return "Infragistics.WebUI.WebSchedule.ResCss.Default.ig_webcalendarview.css";
		}
		#endregion //Overrides

		/// <summary>
		/// Gets the internal form of footer text (internal is the form of footer text that is rendered on client)
		/// <remarks>
		/// Internal form of footer text differs from <see cref="FooterFormat"/> in that all objects such as {0:d}
		/// are replaced by actual result (e.g. It might be '04/22/2004' for FooterFormat = 'Today\u003a {0\u003ad}')
		/// </remarks>
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public string GetInternalFooterText()
		{
			string internalFooter = this.FooterFormat;
			// An empty format falls back to the short date pattern alone.
			if (internalFooter.Length == 0) 
				internalFooter = "{0:d}";

			// String.Format runs only when a "{0" placeholder is present. Text with no placeholder
			// is used as written, so stray braces in plain text do not throw. For example, "Today:
			// {0:d}" becomes "Today: 4/22/2004" under en-US.
			if (internalFooter.IndexOf("{0") >= 0)
				internalFooter = String.Format(CultureInfoResolved, internalFooter, this.WebScheduleInfo.TimeZoneNow.Value); 

			// The result is converted to inner-text form before it goes to the client.
			internalFooter = Infragistics.WebUI.WebSchedule.WebScheduleInfo.ToInnerText(internalFooter, false   );

			return internalFooter;
		}

		/// <summary>
		/// Gets a Type instance of control where the ResourceCss and other members are defined static 
		/// (e.g. typeof(Infragistics.WebUI.WebSchedule.WebCalendarView)).
		/// </summary>
		public override Type GetControlType()
		{	return typeof(WebCalendarView); 	}

		/// <summary>
		/// Returns a HTML that contains the serialized control to be used as a result of a smart callback. The method will also parse the callback context 
		/// </summary>
		public System.IO.StringWriter Render(Hashtable context)
		{
			string operation = (string) context["operation"];
			System.IO.StringWriter affectedHtml = new System.IO.StringWriter();

			string requestType = (string)context["requestType"];
			// A request for styles returns the styles array straight away, whatever the operation
			// is.
			if ("styles".Equals(requestType))
				return Infragistics.WebUI.Shared.SmartCallback.GetStylesArray(this, base.WebAgent);
		
			// Only these three operations produce output. Any other operation returns an empty
			// writer.
			switch (operation)
			{
				case "Navigate":
				case "ActiveDaySync":
				case "ActivityUpdate":
				{
					// An html request re-initialises the styles and renders the whole calendar
					// table into the writer. No script block or post-data field is included.
					if ("html".Equals(requestType))
					{
						HtmlTextWriter htw = new HtmlTextWriter(affectedHtml);
						base.EnsureRenderer();

						((WebCalendarViewRenderer)renderer).initStyles(base.WebAgent);					
		
						renderer.RenderContents(htw);
					}
					else if ("json".Equals(requestType))
					{
						// A json request writes only the control properties from the current
						// renderer.
						affectedHtml.Write(((WebCalendarViewRenderer)renderer).GetControlProps());
					}

					break;
				}
			}
			return affectedHtml;
		}
	}

	#endregion
}
