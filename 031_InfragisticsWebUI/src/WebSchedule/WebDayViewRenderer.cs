using System;
using System.Collections;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.WebUI.Shared;
using Infragistics.WebUI.Shared.Render;
using Infragistics.WebUI.WebControls;

namespace Infragistics.WebUI.WebSchedule
{
	/// <summary>
	/// Renderer for WebDayView
	/// </summary>
	public class WebDayViewRenderer : SmartRenderer
	{
		private DayViewRenderContext context;
		private bool resetContext;

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="view"></param>
		/// <param name="webAgent"></param>
		public WebDayViewRenderer( WebDayView view, WebAgent webAgent ) : base( view, webAgent )
		{			
		}

		#endregion //Constructors

		private WebDayView View
		{
			get
			{
				return this.smartWebControl as WebDayView;
			}
		}

		private DayViewRenderContext Context
		{
			get
			{
				// The context is rebuilt when none exists or once RenderContents has set
				// resetContext; after that point every read builds a fresh context.
				if ( this.context == null || this.resetContext )
				{
					this.context = new DayViewRenderContext(this.View, this);
				}

				return this.context;
			}			
		}
		
		/// <summary>
		/// Builds the same property list as client creation but returns only the text written into
		/// the buffer.
		/// </summary>
		internal string GetControlProps()
		{
			ArrayList properties = new ArrayList();
			StringBuilder buffer = new StringBuilder();

			this.RenderControlProperties( properties, buffer );

			// Drops the last comma the property writer leaves behind. If the buffer holds no
			// comma, LastIndexOf returns -1 and Remove throws.
			buffer.Remove( buffer.ToString().LastIndexOf(",", StringComparison.Ordinal), 1 );

			return buffer.ToString();
		}

		#region Base Class Overrides

		/// <summary>
		/// Called during prerender to initialize styles
		/// </summary>
        /// <param name="webAgent"></param>
        protected override void InitializeStyles( WebAgent webAgent )
		{			
			WebDayView view = this.View;

			// The two branches use unrelated numbers: with app styling they are role indexes, each
			// used once, otherwise they are the second argument of InitializeStyle and repeat
			// freely.
			if ( webAgent.EnableAppStylingResolved )
			{
				
				webAgent.InitializeStyleRole( view.ControlStyle as Infragistics.WebUI.Shared.Style, 0 );
				webAgent.InitializeStyleRole( view.CaptionHeaderStyle, 1 );
				webAgent.InitializeStyleRole( view.DayHeaderStyle, 2 );
				webAgent.InitializeStyleRole( view.WorkingTimeSlotStyle, 11 );
				webAgent.InitializeStyleRole( view.NonWorkingTimeSlotStyle, 10 );
				webAgent.InitializeStyleRole( view.TodayHeaderStyle, 3 );
				webAgent.InitializeStyleRole( view.TimeSlotLabelStyle, 4 );
				webAgent.InitializeStyleRole( view.TimeSlotLabelMinutesStyle, 5 );				
				webAgent.InitializeStyleRole( view.AllDayEventAreaStyle, 6 );
				webAgent.InitializeStyleRole( view.AllDayEventAreaSelectedStyle, 9 );
				webAgent.InitializeStyleRole( view.AllDayEventStyle, 7 );
				webAgent.InitializeStyleRole( view.AllDayEventSelectedStyle, 8 );
				webAgent.InitializeStyleRole( view.AppointmentStyle, 12 );

				webAgent.InitializeStyleRole( view.ActivityEdgeStyle, 15 );
				webAgent.InitializeStyleRole( view.ActivityEdgeLeftStyle, 16 );
				webAgent.InitializeStyleRole( view.ActivityHoverStyle, 13 );
				webAgent.InitializeStyleRole( view.SelectedAppointmentStyle, 14 );

				webAgent.InitializeStyleRole(view.ActivityEdgeBusyStyle, 17);
				webAgent.InitializeStyleRole(view.ActivityEdgeTentativeStyle, 18);
				webAgent.InitializeStyleRole(view.ActivityEdgeOutofOfficeStyle, 19);
				webAgent.InitializeStyleRole(view.ActivityEdgeFreeStyle, 20);
				webAgent.InitializeStyleRole( view.NavigationButtonStyle, 21 );
                webAgent.InitializeStyleRole(view.FadedAppointmentStyle, 24);
				webAgent.InitializeStyleRole( view.ResourceButtonStyle, 26 );
                webAgent.InitializeStyleRole(view.ResourceButtonActiveStyle, 27);
				// This style comes from the schedule info's unassigned resource rather than from
				// the view, and it is set only when app styling is on.
				webAgent.InitializeStyleRole(view.WebScheduleInfo.VisibleResources.UnassignedResource.Style, 25 );
                webAgent.InitializeStyleRole(view.MultiDayEventArrowLeftStyle, 22);
				webAgent.InitializeStyleRole(view.MultiDayEventArrowRightStyle, 23);
			}
			else
			{
				webAgent.InitializeStyle( view.ControlStyle as Infragistics.WebUI.Shared.Style, 0 );

				webAgent.InitializeStyle(view.CaptionHeaderStyle, 0);			
				webAgent.InitializeStyle(view.DayHeaderStyle, 0);				
				webAgent.InitializeStyle(view.WorkingTimeSlotStyle, 5);
				webAgent.InitializeStyle(view.NonWorkingTimeSlotStyle, 0);
				webAgent.InitializeStyle(view.TodayHeaderStyle, 20 );
				webAgent.InitializeStyle(view.TimeSlotLabelStyle, 20 );				
				webAgent.InitializeStyle(view.TimeSlotLabelMinutesStyle, 20 );
				webAgent.InitializeStyle(view.AllDayEventAreaStyle, 15 );				
				webAgent.InitializeStyle(view.AllDayEventAreaSelectedStyle, 20 );
				webAgent.InitializeStyle(view.AllDayEventStyle, 15 );
				webAgent.InitializeStyle(view.AllDayEventSelectedStyle, 20 );
				webAgent.InitializeStyle(view.AppointmentStyle, 15 );
				webAgent.InitializeStyle(view.ActivityEdgeStyle, 15 );
				webAgent.InitializeStyle(view.ActivityEdgeLeftStyle, 15 );
				webAgent.InitializeStyle(view.ActivityHoverStyle, 20 );
				webAgent.InitializeStyle(view.SelectedAppointmentStyle, 30 );

				webAgent.InitializeStyle(view.ActivityEdgeBusyStyle, 25);
				webAgent.InitializeStyle(view.ActivityEdgeTentativeStyle, 25);
				webAgent.InitializeStyle(view.ActivityEdgeOutofOfficeStyle, 25);
				webAgent.InitializeStyle(view.ActivityEdgeFreeStyle, 25);
				webAgent.InitializeStyle( view.NavigationButtonStyle, 25 );
                webAgent.InitializeStyle(view.MultiDayEventArrowLeftStyle, 15);
				webAgent.InitializeStyle(view.MultiDayEventArrowRightStyle, 15);
				webAgent.InitializeStyle(view.FadedAppointmentStyle, 15);
				webAgent.InitializeStyle( view.ResourceButtonStyle, 15 );
				webAgent.InitializeStyle(view.ResourceButtonActiveStyle, 15);

			}
			
			// Call the base method to setup the default styles
			base.InitializeStyles( webAgent );
		}

		/// <summary>
		/// Renders the properties of the control.
		/// </summary>
		/// <param name="propertyList">A new property array that will be sent ot the client code.</param>
		/// <param name="buffer"></param>
		protected override void RenderControlProperties( ArrayList propertyList, StringBuilder buffer )
		{
			// The client script reads these values by position, so adding, removing or reordering
			// an entry shifts every value after it.
			WebDayView view = this.View;

			// A property that stores the uniqueID of this object instance
			propertyList.Add( view.WebScheduleInfo.ClientID );

			// A property that stores the visible days to use on the client.
			StringBuilder days = new StringBuilder();
			for ( int i = 0; i < this.Context.VisibleDays.Length; i++ )
			{
				SmartDate day = this.Context.VisibleDays[i];

				if ( i > 0 )
				{
					days.Append( "-" );
				}

				// The month is sent zero-based, as browser script dates expect, and days are
				// joined by the same dash as the parts. For example, 5 March 2010 followed by 6
				// March gives "2010-2-5-2010-2-6".
				days.Append( day.Year ).Append( "-" ).Append( day.Month - 1 ).Append( "-" ).Append( day.Day );
			}
			propertyList.Add( days.ToString() );
			
			propertyList.Add(view.ActivityHeightMinimum);
			propertyList.Add(view.ActivityWidthMinimum);
			propertyList.Add((int)view.TimeSlotInterval);
			propertyList.Add( this.Context.ChildSlots );
			propertyList.Add( this.Context.View.ScrollPosition ); 

			// The index of the first working time slot
			propertyList.Add( this.Context.swapTimeSlots ? 0 : this.Context.StartWorkingSlot);
			//This will allow the user to use the control without images and without taking advantage of
			//the full features.
			propertyList.Add( this.Context.View.Section508Compliant);

			// If the view has keyboard bindings enabled.
			propertyList.Add( this.Context.View.EnableKeyboardNavigation ); 

			//Start of View Allows a user to limit which times to show within the window.
			propertyList.Add((int)0 ); 

			//End of View Allows a user to limit which times to show within the window.
			propertyList.Add( (int)(1000 * 60 * 60 * 24) ); 

			// Determines if activities can be moved or resized
			propertyList.Add( view.EnableActivityMoving );
			propertyList.Add( view.EnableActivityResizing );
			
			// Determines if the dialog is fired when an event is double clicked
			propertyList.Add( view.EnableAutoActivityDialog );
			
			// Determines if a title/content is settable (in-place editing)
			propertyList.Add( view.EnableInPlaceActivityEditing );
			
			// The enabled state of the control
			propertyList.Add( view.Enabled );
          
			// The styles of the activities
			propertyList.Add( view.ActivityHoverStyle );
			propertyList.Add( view.AllDayEventAreaSelectedStyle );
			propertyList.Add( view.AllDayEventSelectedStyle );

			propertyList.Add( view.ActivityEdgeBusyStyle );
			propertyList.Add( view.ActivityEdgeTentativeStyle );
			propertyList.Add( view.ActivityEdgeOutofOfficeStyle );
			propertyList.Add( view.ActivityEdgeFreeStyle );
			propertyList.Add( view.SelectedAppointmentStyle );
		
			// The captionHeader visible state of the view
			propertyList.Add( view.CaptionHeaderVisible );

			// The animation style
			propertyList.Add( (int) ((WebScheduleViewBase)this.smartWebControl).NavigationAnimation );						

			propertyList.Add(view.FadedAppointmentStyle);
			

			// Let the base implementation finish any last properties
			base.RenderControlProperties( propertyList, buffer );
		}

		internal void initStyles(Infragistics.WebUI.Shared.WebAgent webAgent) {
			InitializeStyles(webAgent);
		}
		public override   void  RenderContents(HtmlTextWriter writer)
		{
			IUIHierarchyNode  dayviewNode = null;

			DayViewFrameUie  frame = new DayViewFrameUie(this.Context, null, out dayviewNode);
			// The frame is built from the current context first, and only then is a rebuild
			// requested for later reads.
			this.resetContext = true;
			frame.Render(writer);
		}

		#endregion //Base Class Overrides
	}
}
