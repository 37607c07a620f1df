namespace QUAVANIA.Views.Gantt.Web.UI
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Reflection;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Windows.Forms;

	using QUAVANIA.Views.Gantt.Data;
	using QUAVANIA.Views.Gantt.Windows.Forms;
	using QUAVANIA.Views.Internal;
	using QUAVANIA.Views.Web.UI;
	using QUAVANIA.Views.Windows.Forms;

	/// <summary>
	/// Displays the activities in a calendar control.
	/// </summary>
	[
	ToolboxData("<{0}:CalendarView runat=server></{0}:CalendarView>"),
	DefaultProperty("GanttModel"),
	PersistChildren(false),
	ParseChildren(false),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.CalendarViewDesigner"),
	Description("Displays the activities in a calendar control.")]
	public class CalendarView : ImageControl
	{
		/// <summary>
		/// Collects one image-map area per activity that has a tooltip, clipped to what is actually
		/// visible in the rendered image. A new instance is built for each render, so it holds only
		/// references for the length of one iteration.
		/// </summary>
		private class RenderImageMapAreasHandler
		{
			private CalendarView _control;
			private Rectangle _drawingRect;
			private string _href;
			private HtmlTextWriter _writer;

			public RenderImageMapAreasHandler(CalendarView control, HtmlTextWriter writer, string href)
			{
				_control = control;
				_writer = writer;
				_href = href;

				// The cells rectangle is read once and reused for every activity, because areas
				// must never extend into headers or outside the drawn cells.
				_drawingRect = _control.InnerControl.CellsRectangle;
			}

			/// <summary>
			/// Called once per drawn piece of an activity. An activity that spans several cells or
			/// weeks produces several calls, each with its own cell rectangle, so one activity may
			/// yield several map areas with the same tooltip.
			/// </summary>
			public bool IterateActivity(QUAVANIA.Views.Gantt.Windows.Forms.CalendarView.ActivityData ad, Rectangle cellRect, Rectangle activityRect, bool drawingStart, bool drawingEnd)
			{
				string toolTip = _control.InnerControl.GetActivityToolTip(ad.activity);

				// Activities with a null or empty tooltip get no area at all, so the image map
				// lists only activities that have something to show.
				if (toolTip != null && toolTip.Length > 0)
				{
					// Both intersections are needed. The first clips to the current cell so a
					// multi-day bar's area covers only this segment, and the second clips to the
					// visible cells area. If either intersection is empty, Rectangle.Intersect
					// leaves an empty rectangle.
					activityRect.Intersect(cellRect);
					activityRect.Intersect(_drawingRect);


					_control.AddToolTipMapArea(_writer, activityRect, toolTip, _href);
				}
				// Returning true keeps the iteration going, so every activity is visited.
				return true;
			}
		}

		/// <summary>
		/// Creates a new <see cref="CalendarView"/> instance.
		/// </summary>
		public CalendarView()
		{
			// These settings apply because the inner Windows Forms control is only drawn to an
			// image and never shown. Editing tooltips and a border have no meaning in that image.
			_innerControl.UseCompatibleTextRendering = true;
			_innerControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			_innerControl.ShowEditingToolTips = false;
		}

		/// <summary>
		/// Bar styles declared as child elements in markup are added to the inner control's
		/// collection. The collection is cleared only while it still equals its default, so the
		/// first parsed style replaces the default styles, and later ones are appended instead of
		/// wiping earlier ones.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if (obj is CalendarViewBarStyle)
			{
				if (!ShouldSerializeBarStyles())
					BarStyles.Clear();

				BarStyles.Add(obj as CalendarViewBarStyle);
			}
			else
				base.AddParsedSubObject(obj);
		}

		/// <summary>
		/// The inner control owns a window handle and GDI resources, so it must be disposed
		/// together with this control.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			_innerControl.Dispose();
		}

		/// <summary>
		/// Whether the control automatically saves its bar styles for use in round-trips.
		/// </summary>
		[
		DefaultValue(true),
		Description("Whether the control automatically saves its bar styles for use in round-trips."),
		Category("Behavior")
		]
		public bool EnableBarStyleViewState
		{
			get { return _enableBarStyleViewState; }
			set { _enableBarStyleViewState = value;	}
		}

		/// <summary>
		/// Removing "BarStyles" here keeps the collection out of view state when
		/// EnableBarStyleViewState is false. On postback the styles must then come again from
		/// markup or code.
		/// </summary>
		protected override void FilterViewStateProperties(System.Collections.IDictionary properties)
		{
			base.FilterViewStateProperties(properties);

			if (!EnableBarStyleViewState)
				properties.Remove("BarStyles");
		}

		/// <summary>
		/// The image is rendered from the inner control's current state on each request. Any
		/// failure is shown as an error message instead of failing the page.
		/// </summary>
		protected override void GenerateImageURL()
		{
			try
			{
				Image = InnerControl.ToImage();
				base.GenerateImageURL ();
			}
			catch(Exception ex)
			{
				SetErrorMessage(ex.ToString());
			}
		}

		public QUAVANIA.Views.Gantt.Windows.Forms.CalendarView.HitTestInfo HitTest(Point point)
		{
			return InnerControl.HitTest (point);
		}

		/// <summary>
		/// On postback, OnInit leaves the inner control initializing so that view-state values can
		/// be applied first. Initialization is completed here after they are restored. The
		/// IsInitializing check keeps EndInit from running twice.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState (savedState);

			if (InnerControl.IsInitializing())
				InnerControl.EndInit();
		}

		/// <summary>
		/// The inner control receives the click before the base Click event is raised, so handlers
		/// already see its updated state.
		/// </summary>
		protected override void OnClick(ImageClickEventArgs e)
		{
			InnerControl.OnImageClick(new Point(e.X, e.Y));
			base.OnClick (e);
		}

		/// <summary>
		/// EndInit runs here only when no view state will be loaded, meaning on a first request or
		/// with view state disabled. Otherwise it is deferred to LoadViewState.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if (!this.EnableViewState || Page == null || !Page.IsPostBack)
				InnerControl.EndInit();

			base.OnInit (e);
		}

		/// <summary>
		/// With no model or with tooltips off there are no areas to emit, so no map is written and
		/// null is returned.
		/// </summary>
		protected override string RenderImageMap(HtmlTextWriter writer)
		{
			if (ShowTooltips && GanttModel != null)
				return base.RenderImageMap (writer);
			else
				return null;
		}

		/// <summary>
		/// The href is null, so the areas carry tooltips only and are not links.
		/// </summary>
		protected override void RenderImageMapAreas(HtmlTextWriter writer)
		{
			RenderImageMapAreasHandler handler = new RenderImageMapAreasHandler(this, writer, null);

			InnerControl.IterateActivities(new QUAVANIA.Views.Gantt.Windows.Forms.CalendarView.IterateActivityCallback(handler.IterateActivity));
		}

		/// <summary>
		/// Resets the property <see cref="ActivityToolTip"/> to its default value.
		/// </summary>
		private void ResetActivityToolTip()
		{
			// These Reset and ShouldSerialize methods forward to the inner control's property
			// descriptors, so designer defaults follow the inner control's own defaults rather
			// than duplicating them here.
			TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ResetValue(InnerControl);
		}

		/// <summary>
		/// Resets the collection property <see cref="BarStyles"/> to its default value.
		/// </summary>
		internal void ResetBarStyles()
		{
			TypeDescriptor.GetProperties(InnerControl)["BarStyles"].ResetValue(InnerControl);
		}

		/// <summary>
		/// Resets the property <see cref="RowHeight"/> to its default value.
		/// </summary>
		private void ResetRowHeight()
		{
			TypeDescriptor.GetProperties(InnerControl)["RowHeight"].ResetValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="ActivityToolTip"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="ActivityToolTip"/> should be persisted; otherwise <b>false</b>.</returns>
		private bool ShouldSerializeActivityToolTip()
		{
			return	TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="AlternatingBackColor"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="AlternatingBackColor"/> should be persisted; otherwise <b>false</b>.</returns>
		private bool ShouldSerializeAlternatingBackColor()
		{
			return	TypeDescriptor.GetProperties(InnerControl)["AlternatingBackColor"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="BarStyles"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="BarStyles"/> should be persisted; otherwise <b>false</b>.</returns>
		internal bool ShouldSerializeBarStyles()
		{
			return	TypeDescriptor.GetProperties(InnerControl)["BarStyles"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="HeaderFont"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="HeaderFont"/> should be persisted; otherwise <b>false</b>.</returns>
		private bool ShouldSerializeHeaderFont()
		{
			return	TypeDescriptor.GetProperties(InnerControl)["HeaderFont"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="RowHeight"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="RowHeight"/> should be persisted; otherwise <b>false</b>.</returns>
		private bool ShouldSerializeRowHeight()
		{
			return	TypeDescriptor.GetProperties(InnerControl)["RowHeight"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Determines if the property <see cref="TextFont"/> value should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the property <see cref="TextFont"/> should be persisted; otherwise <b>false</b>.</returns>
		private bool ShouldSerializeTextFont()
		{
			// TextFont maps to the inner control's "Font" property, not to a property named
			// "TextFont".
			return	TypeDescriptor.GetProperties(InnerControl)["Font"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// The format of tooltip for activities.
		/// </summary>
		[Category("Behavior"), Description(@"The format of tooltip for activities."), ViewStateProperty]
		public string ActivityToolTip
		{
			get	{ return InnerControl.ActivityToolTip; }
			set	{ InnerControl.ActivityToolTip = value; }
		}
		
		/// <summary>
		/// The alternating background color.
		/// </summary>
		[Category("Colors"), Description(@"The alternating background color."), ViewStateProperty, AmbientValue(typeof(System.Drawing.Color), "")]
		public Color AlternatingBackColor
		{
			get	{ return InnerControl.AlternatingBackColor; }
			set	{ InnerControl.AlternatingBackColor = value; }
		}

		/// <summary>
		/// Indicates whether the sorting of activities in a day is done in ascending or descending order.
		/// </summary>
		[Category("Appearance"), Description(@"Indicates whether the sorting of activities in a day is done in ascending or descending order."), DefaultValue(true), ViewStateProperty]
		public bool AscendingSort
		{
			get	{ return InnerControl.AscendingSort; }
			set	{ InnerControl.AscendingSort = value; }
		}

		/// <summary>
		/// Indicates if the column width is automatically adjusted so that all columns are visible.
		/// </summary>
		[Category("Layout"), Description(@"Indicates if the column width is automatically adjusted so that all columns are visible."), DefaultValue(false), ViewStateProperty]
		public bool AutoFit
		{
			get	{ return InnerControl.AutoFit; }
			set	{ InnerControl.AutoFit = value; }
		}
		
		/// <summary>
		/// Indicates the background color of the <see cref="CalendarView"/>.
		/// </summary>
		[Category("Colors"), DefaultValue(typeof(System.Drawing.Color), "Window"), ViewStateProperty]
		public override Color BackColor
		{
			get	{ return InnerControl.BackColor; }
			set	{ InnerControl.BackColor = value; }
		}

		/// <summary>
		/// The color of the non-row area of the calendar.
		/// </summary>
		[Category("Colors"), Description(@"The color of the non-row area of the calendar."), DefaultValue(typeof(System.Drawing.Color), "AppWorkspace"), ViewStateProperty]
		public virtual Color BackgroundColor
		{
			get	{ return InnerControl.BackgroundColor; }
			set	{ InnerControl.BackgroundColor = value; }
		}

		/// <summary>
		/// The collection of styles for activities.
		/// </summary>
		[
		Category ("Appearance"), Description ("The collection of styles for activities."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false),
		PersistenceMode (PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string))
		]
		public QUAVANIA.Views.Gantt.Windows.Forms.CalendarViewBarStyleCollection BarStyles
		{
			get	{ return InnerControl.BarStyles; }
		}

		[Category ("Colors")]
		public override Color BorderColor
		{
			get
			{
				return base.BorderColor;
			}
			set
			{
				base.BorderColor = value;
			}
		}
		/// <summary>
		/// The back color of cell headers.
		/// </summary>
		[Category("Colors"), Description(@"The back color of cell headers."), DefaultValue(typeof(System.Drawing.Color), "Control"), ViewStateProperty]
		public Color CellHeaderColor
		{
			get	{ return InnerControl.CellHeaderColor; }
			set	{ InnerControl.CellHeaderColor = value; }
		}
		
		/// <summary>
		/// The format of date in cell headers.
		/// </summary>
		[
		Category ("Appearance"), Description(@"The format of date in cell headers."), DefaultValue("%d"), ViewStateProperty
		]
		public string CellHeaderDateFormat
		{
			get	{ return InnerControl.CellHeaderDateFormat; }
			set	{ InnerControl.CellHeaderDateFormat = value; }
		}
		
		/// <summary>
		/// The width of columns.
		/// </summary>
		[Category("Layout"), Description("The width of columns."), DefaultValue(100), ViewStateProperty]
		public int ColumnWidth
		{
			get	{ return InnerControl.ColumnWidth; }
			set	{ InnerControl.ColumnWidth = value; }
		}
		
		/// <summary>
		/// Indicates if the layout of activities attempt to compact the activities so that more activities are visible.
		/// </summary>
		[Category("Appearance"), Description(@"Indicates if the layout of activities attempt to compact the activities so that more activities are visible."), DefaultValue(false), ViewStateProperty]
		public bool CompactLayout
		{
			get	{ return InnerControl.CompactLayout; }
			set	{ InnerControl.CompactLayout = value; }
		}

		/// <summary>
		/// Indicates whether the weekend is displayed in one single column.
		/// </summary>
		[Category("Layout"), Description(@"Indicates whether the weekend is displayed in one single column."), DefaultValue(false), ViewStateProperty]
		public bool CompactWeekEnd
		{
			get	{ return InnerControl.CompactWeekEnd; }
			set	{ InnerControl.CompactWeekEnd = value; }
		}
		
		/// <summary>
		/// The color of grid lines.
		/// </summary>
		[Category("Colors"), Description(@"The color of grid lines."), DefaultValue(typeof(System.Drawing.Color), "Control"), ViewStateProperty]
		public Color DayGridLineColor
		{
			get	{ return InnerControl.DayGridLineColor; }
			set	{ InnerControl.DayGridLineColor = value; }
		}
		
		/// <summary>
		/// The style of grid lines.
		/// </summary>
		[Category("Appearance"), Description(@"The style of grid lines."), DefaultValue(GridLineStyle.Solid), ViewStateProperty]
		public QUAVANIA.Views.Windows.Forms.GridLineStyle DayGridLineStyle
		{
			get	{ return InnerControl.DayGridLineStyle; }
			set	{ InnerControl.DayGridLineStyle = value; }
		}
		
		/// <summary>
		/// Defaults to true, which matches the DefaultValue attribute on EnableBarStyleViewState.
		/// </summary>
		private bool _enableBarStyleViewState = true;

		/// <summary>
		/// The first visible date.
		/// </summary>
		[Category("Appearance"), Description("The first visible date."), ViewStateProperty]
		public System.DateTime FirstVisibleDate
		{
			get	{ return InnerControl.FirstVisibleDate; }
			set	{ InnerControl.FirstVisibleDate = value; }
		}
		
		/// <summary>
		/// The drawing mode for headers.
		/// </summary>
		[Category("Appearance"), Description(@"The drawing mode for headers."), DefaultValue(QUAVANIA.Views.Web.UI.FlatStyle.Regular), ViewStateProperty]
		public QUAVANIA.Views.Web.UI.FlatStyle FlatStyle
		{
			get	{ return (QUAVANIA.Views.Web.UI.FlatStyle)InnerControl.FlatStyle; }
			set	{ InnerControl.FlatStyle = (System.Windows.Forms.FlatStyle)value; }
		}

		/// <summary>
		/// The font used by the control.
		/// </summary>
		[Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override FontInfo Font
		{
			// The web font is hidden from the designer. The rendering uses TextFont and HeaderFont
			// on the inner control instead.
			get
			{
				return base.Font;
			}
		}

		/// <summary>
		/// Indicates the foreground color of the <see cref="CalendarView"/>.
		/// </summary>
		[Category("Colors"), DefaultValue(typeof(System.Drawing.Color), "WindowText"), ViewStateProperty]
		public override Color ForeColor
		{
			get	{ return InnerControl.ForeColor; }
			set	{ InnerControl.ForeColor = value; }
		}
		/// <summary>
		/// The Gantt data model that contains the data to display in the calendar.
		/// </summary>
		[Category("Data"), Description(@"The Gantt data model that contains the data to display in the calendar."), Bindable(true), AmbientValue((string)null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel
		{
			get	{ return InnerControl.GanttModel; }
			set	{ InnerControl.GanttModel = value; }
		}

		/// <summary>
		/// The background color of column headers.
		/// </summary>
		[Category("Colors"), Description(@"The background color of column headers."), DefaultValue(typeof(System.Drawing.Color), "Control"), ViewStateProperty]
		public Color HeaderBackColor
		{
			get	{ return InnerControl.HeaderBackColor; }
			set	{ InnerControl.HeaderBackColor = value; }
		}
		
		/// <summary>
		/// The font used for column headers.
		/// </summary>
		[Category("Appearance"), Description(@"The font used for column headers."), AmbientValue((string)null), ViewStateProperty]
		public System.Drawing.Font HeaderFont
		{
			get	{ return InnerControl.HeaderFont; }
			set	{ InnerControl.HeaderFont = value; }
		}
		
		/// <summary>
		/// The foreground color of row and column headers.
		/// </summary>
		[Category("Colors"), Description(@"The foreground color of row and column headers."), DefaultValue(typeof(System.Drawing.Color), "ControlText"), ViewStateProperty]
		public Color HeaderForeColor
		{
			get	{ return InnerControl.HeaderForeColor; }
			set	{ InnerControl.HeaderForeColor = value; }
		}
		/// <summary>
		/// The height of the <see cref="CalendarView"/>.
		/// </summary>
		[ViewStateProperty]
		public override Unit Height
		{
			get	{ return Unit.Pixel(InnerControl.Height); }
			// Only the numeric part of the Unit is used and is taken as pixels. For example, a
			// value of 50% becomes 50 pixels. The truncated value is also copied to the base
			// control so the rendered tag matches the image size.
			set	{ InnerControl.Height = (int)value.Value; base.Height = InnerControl.Height; }
		}
		
		/// <summary>
		/// Indicates the horizontal scroll distance applied to the <see cref="CalendarView"/>.
		/// </summary>
		[DefaultValue(0), Browsable(false), ViewStateProperty]
		public int HorizontalOffset
		{
			get	{ return InnerControl.HorizontalOffset; }
			set	{ InnerControl.HorizontalOffset = value; }
		}
		/// <summary>
		/// Represents the inner <see cref="QUAVANIA.Views.Gantt.Windows.Forms.CalendarView"/> used to implement this control.
		/// </summary>
		internal QUAVANIA.Views.Gantt.Windows.Forms.CalendarView InnerControl 
		{
			// The handle is created on first access because the inner control needs it before it
			// can lay out, hit-test or render. Every property access goes through here, so the
			// handle is created lazily.
			get
			{
				if (!_innerControl.IsHandleCreated)
					_innerControl.CreateControl();

				return _innerControl; 
			}
		}

		/// <summary>
		/// When the control is disabled, the image is not interactive.
		/// </summary>
		protected override bool IsInteractive
		{
			get {
				return this.Enabled;
			}
		}

		/// <summary>
		/// The <see cref="QUAVANIA.Views.Gantt.Data.IResource"/> that has the tasks to display in the calendar.
		/// </summary>
		[Browsable (false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public QUAVANIA.Views.Gantt.Data.IResource Resource
		{
			get	{ return InnerControl.Resource; }
			set	{ InnerControl.Resource = value; }
		}
		
		/// <summary>
		/// The height of the rows.
		/// </summary>
		[Category("Layout"), Description(@"The height of the rows."), ViewStateProperty]
		public int RowHeight
		{
			get	{ return InnerControl.RowHeight; }
			set	{ InnerControl.RowHeight = value; }
		}
		
		/// <summary>
		/// Indicates whether tooltips should be displayed on activities.
		/// </summary>
		[Category("Behavior"), Description(@"Indicates whether tooltips should be displayed on activities."), DefaultValue(true), ViewStateProperty]
		public bool ShowTooltips
		{
			get	{ return InnerControl.ShowTooltips; }
			set	{ InnerControl.ShowTooltips = value; }
		}
		
		/// <summary>
		/// The name of an activity property used to sort the activities displayed in a day.
		/// </summary>
		[
		Category("Appearance"),
		Description(@"The name of an activity property used to sort the activities displayed in a day."),
		DefaultValue(""), ViewStateProperty
		]
		public string SortBy
		{
			get	{ return InnerControl.SortBy; }
			set	{ InnerControl.SortBy = value; }
		}
		
		/// <summary>
		/// The font used to draw text.
		/// </summary>
		[Category("Appearance"), Description(@"The font used to draw text."), AmbientValue((string)null), ViewStateProperty]
		public System.Drawing.Font TextFont
		{
			get	{ return InnerControl.Font; }
			set	{ InnerControl.Font = value; }
		}
		
		/// <summary>
		/// The color of grid lines.
		/// </summary>
		[Category("Colors"), Description(@"The color of grid lines."), DefaultValue(typeof(System.Drawing.Color), "Control"), ViewStateProperty]
		public Color WeekGridLineColor
		{
			get	{ return InnerControl.WeekGridLineColor; }
			set	{ InnerControl.WeekGridLineColor = value; }
		}
		
		/// <summary>
		/// The style of horizontal grid lines that separates two weeks.
		/// </summary>
		[Category("Appearance"), Description(@"The style of horizontal grid lines that separates two weeks."), DefaultValue(GridLineStyle.Solid), ViewStateProperty]
		public QUAVANIA.Views.Windows.Forms.GridLineStyle WeekGridLineStyle
		{
			get	{ return InnerControl.WeekGridLineStyle; }
			set	{ InnerControl.WeekGridLineStyle = value; }
		}
		/// <summary>
		/// The width of the <see cref="CalendarView"/>.
		/// </summary>
		[ViewStateProperty]
		public override Unit Width
		{
			get	{ return Unit.Pixel(InnerControl.Width); }
			// Same rule as Height: the value is truncated to whole pixels and the unit type is
			// ignored.
			set	{ InnerControl.Width = (int)value.Value; base.Width = InnerControl.Width; }
		}		
		/// <summary>
		/// The argument passed to the constructor is specific to the inner CalendarView. The
		/// instance lives as long as this control and is released in Dispose.
		/// </summary>
		private QUAVANIA.Views.Gantt.Windows.Forms.CalendarView _innerControl = new QUAVANIA.Views.Gantt.Windows.Forms.CalendarView(false);
	}
}
