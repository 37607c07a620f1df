using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Web.UI;
using System.Web.UI.WebControls;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Web control that draws a Windows Forms gantt sheet into an image and passes its time line,
	/// styling, grid and date indicator settings through. Derived types choose the inner sheet
	/// through the internal constructor, so every property here reads and writes that sheet rather
	/// than local storage.
	/// </summary>
	[Designer("QUAVANIA.Views.Gantt.Web.UI.Design.ScrollGanttSheetDesigner")]
	[DefaultProperty("RowController")]
	public abstract class ScrollGanttSheet : QUAVANIA.Views.Web.UI.ImageControl, ITimeScrollable, ITimeLine
	{
		private QUAVANIA.Views.Gantt.Windows.Forms.ScrollGanttSheet _innerControl;

		/// <summary>
		/// Takes ownership of the given sheet: it is disposed together with this control. The sheet
		/// is left inside BeginInit, so change events stay quiet until EndInit runs in OnInit or
		/// LoadViewState.
		/// </summary>
		internal ScrollGanttSheet(QUAVANIA.Views.Gantt.Windows.Forms.ScrollGanttSheet sheet)
		{
			// The handlers below forward inner events with this control as the sender. Dispose
			// removes each one, so any handler added here must also be removed there.
			_innerControl = sheet;
			// The sheet is only ever drawn to a bitmap, so live tooltips, editing tooltips and its
			// own border are switched off. The web control's border is drawn instead.
			_innerControl.UseCompatibleTextRendering = true;
			_innerControl.ShowTooltips = false;
            _innerControl.GanttSheet.ShowEditingToolTips = false;

			_innerControl.BorderStyle = System.Windows.Forms.BorderStyle.None;

			// Register an event handler to raise an event when time line is being changed.
			_innerControl.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);

			// Register an event handler to raise an event when the time line has changed.
			_innerControl.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);

			// Register an event handler to raise an event when visible width has changed.
			_innerControl.VisibleWidthChanged += new EventHandler(VisibleWidthHasChanged);

			// Register an event handler to raise an event when visible duration has changed.
			_innerControl.VisibleDurationChanged += new EventHandler(VisibleDurationHasChanged);

			//Register an event handler to raise an event when time scale rows have changed.
			_innerControl.TimeScaleRowsChanged += new EventHandler(TimeScaleRowsHasChanged);

			// Register an event handler to raise an event when tickrules must be computed.
			_innerControl.AdjustTimeScaleRows += new EventHandler(TimeScaleRowsAdjusted);

            // Register an event handler to remove grids from design mode.
            _innerControl.GanttSheet.GridsChanged += new EventHandler(GridsHasChanged);

			//Begin init the inner control
			_innerControl.BeginInit();
		}

		/// <summary>
		/// Called by the page parser for each child element in markup. Grids, indicators, bar
		/// styles and time scale rows go into the matching inner collection; anything else goes to
		/// the base control.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if(obj is QUAVANIA.Views.Gantt.Windows.Forms.TimeGrid)
			{
                // While the grid collection still holds only its defaults, nothing needs
                // serializing. The first grid from markup therefore replaces those defaults
                // instead of being appended to them.
                if (!ShouldSerializeTimeGrids())
                {
                    TimeGrids.Clear();
                }
				TimeGrids.Add((QUAVANIA.Views.Gantt.Windows.Forms.TimeGrid)obj);
			}
			else if (obj is QUAVANIA.Views.Gantt.Windows.Forms.DateIndicator)
			{
				DateIndicators.Add((QUAVANIA.Views.Gantt.Windows.Forms.DateIndicator) obj);
			}
			else if (obj is QUAVANIA.Views.Gantt.Windows.Forms.ActivityBarStyle)
            {
                // Same rule as for time grids: the first bar style parsed from markup replaces the
                // default styles.
                if (!ShouldSerializeActivityBarStyles())
                {
                    ActivityBarStyles.Clear();
                }
				ActivityBarStyles.Add((QUAVANIA.Views.Gantt.Windows.Forms.ActivityBarStyle) obj);
			}
			else if (obj is QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRow)
			{
				TimeScaleRows.Add((QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRow) obj);
			}
			else
			{
				base.AddParsedSubObject(obj);
			}
		}

		/// <summary>
		/// Handlers are removed before the inner sheet is disposed, so no late inner event can
		/// reach this control. The base control is disposed first and the sheet last, because the
		/// inner sheet is owned by this control.
		/// </summary>
		public override void Dispose()
		{
			// Unregister an event handler to raise an event when time line is being changed.
			_innerControl.TimeLineChanging -= new TimeLineChangeEventHandler (TimeLineIsChanging);

			// Unregister an event handler to raise an event when the time line has changed.
			_innerControl.TimeLineChanged -= new TimeLineChangeEventHandler (TimeLineHasChanged);

			// Unregister an event handler to raise an event when visible width has changed.
			_innerControl.VisibleWidthChanged -= new EventHandler (VisibleWidthHasChanged);

			// Unregister an event handler to raise an event when visible duration has changed.
			_innerControl.VisibleDurationChanged -= new EventHandler (VisibleDurationHasChanged);

			//Unregister an event handler to raise an event when time scale rows have changed.
			_innerControl.TimeScaleRowsChanged -= new EventHandler (TimeScaleRowsHasChanged);

			// Unregister an event handler to raise an event when tickrules must be computed.
			_innerControl.AdjustTimeScaleRows -= new EventHandler(TimeScaleRowsAdjusted);

            // Unregister an event handler to remove grids from design mode.
            _innerControl.GanttSheet.GridsChanged -= new EventHandler(GridsHasChanged);

			base.Dispose();

			_innerControl.Dispose();
		}

		/// <summary>
		/// Ensures that the specified row is visible.
		/// </summary>
		public void EnsureRowVisible(int rowIndex)
		{
			InnerControl.EnsureRowVisible(rowIndex);
		}

		/// <summary>
		/// Drops the collections whose Enable...ViewState flag is false, so they are neither saved
		/// nor restored across round trips. On a postback they then keep whatever markup or code
		/// gives them.
		/// </summary>
		protected override void FilterViewStateProperties(IDictionary properties)
		{
			base.FilterViewStateProperties(properties);

			if (!EnableTimeScaleRowViewState)
			{
				properties.Remove("TimeScaleRows");
			}

			if (!EnableBarStyleViewState)
			{
				properties.Remove("ActivityBarStyles");
			}

			if (!EnableDateIndicatorsViewState)
			{
				properties.Remove("DateIndicators");
			}

			if (!EnableTimeGridViewState)
			{
				properties.Remove("TimeGrids");
			}
		}

		/// <summary>
		/// Draws the sheet into the Image before the base builds the URL. Any exception while
		/// drawing is shown as the control's error message instead of failing the page.
		/// </summary>
		protected override void GenerateImageURL()
		{
			try
			{
				Image = InnerControl.ToImage();
				base.GenerateImageURL();
			}
			catch (Exception ex)
			{
				SetErrorMessage(ex.ToString());
			}
		}

		/// <summary>
		/// Gets the time corresponding to the specified value in time units. 
		/// </summary>
		/// <param name="reference">The reference time.</param>
		public DateTime GetTime(DateTime reference, double units)
		{
			return ((ITimeLine) InnerControl).GetTime(reference, units);
		}

		/// <summary>
		/// Returns the total time units between to points of time.
		/// </summary>
		public double GetUnits(DateTime startTime, DateTime endTime)
		{
			return ((ITimeLine) InnerControl).GetUnits(startTime, endTime);
		}

        /// <summary>
        /// In the designer, grids that got a site are taken out of their container, so they are
        /// persisted only as part of the TimeGrids content and not as separate components.
        /// </summary>
        private void GridsHasChanged(object sender, EventArgs e)
        {
            if (Site != null && Site.DesignMode)
            {
                foreach (TimeGrid grid in this.TimeGrids)
                {
                    if (grid.Site != null)
                    {
                        grid.Site.Container.Remove(grid);
                    }
                }
            }
        }

		/// <summary>
		/// Computes and returns which part of a gantt sheet is at a specified point in client coordinates.
		/// </summary>
		public Windows.Forms.GanttSheet.HitTestInfo HitTestSheet(Point point)
		{
			point.Y -= InnerControl.GanttSheet.Top;
			return InnerControl.GanttSheet.HitTest(point);
		}

		DateTime ITimeLine.GetNextTime(DateTime time)
		{
			return ((ITimeLine)InnerControl).GetNextTime(time);
		}

		DateTime ITimeLine.GetPreviousTime(DateTime time)
		{
			return ((ITimeLine)InnerControl).GetPreviousTime(time);
		}

		double ITimeLine.GetSizeOf(TimeSpan duration)
		{
			return ((ITimeLine) InnerControl).GetSizeOf(duration);
		}

		/// <summary>
		/// On a postback, OnInit leaves the sheet initializing. EndInit runs here, once, after the
		/// saved properties are restored, so they take effect together and no change events fire
		/// for them.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState (savedState);
			if (InnerControl.IsInitializing)
			{
				InnerControl.EndInit();
			}
		}

		/// <summary>
		/// The sheet handles the click before Click is raised, so page handlers see the state after
		/// that click.
		/// </summary>
		protected override void OnClick(ImageClickEventArgs e)
		{
			InnerControl.OnImageClick(new Point(e.X, e.Y));
			base.OnClick (e);
		}

		/// <summary>
		/// When no view state will be loaded (view state off, no page, or the first request),
		/// initialization ends now. Otherwise it is left to LoadViewState.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if (!EnableViewState || Page == null || !Page.IsPostBack)
			{
				InnerControl.EndInit();
			}
			base.OnInit (e);
		}

		/// <summary>
		/// The base must not run before this step, so the visible duration is applied after every
		/// other restored property. A value set through script on the client then wins over the
		/// time line that the other properties produce.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// To be able to have visible duration specified in client 
			// script we have to fetch the visible duration from view state here so that 
			// all other properties are updated before this property is set.
			if (EnableViewState)
			{
				object visibleDurationObject = ViewState["VisibleDuration"];
				if (visibleDurationObject != null)
				{
					this.VisibleDuration = (TimeSpan) visibleDurationObject;
				}
			}
			base.OnLoad (e);
		}

		/// <summary>
		/// No image map is written when tooltips are off or when there are no rows, because there
		/// is nothing to attach an area to.
		/// </summary>
		protected override string RenderImageMap(HtmlTextWriter writer)
		{
			if (!ShowTooltips || RowController == null || RowController.RowCount == 0)
			{
				return null;
			}
			return base.RenderImageMap (writer);
		}

		//-------------------------------------------------------------------------
		// Style functions
		//-------------------------------------------------------------------------

		/// <summary>
		/// Resets the activity bar styles to the default styles.
		/// </summary>
		public void ResetActivityBarStyles()
		{
			// Passes whether the control is in the designer, so the sheet can rebuild the default
			// styles in the form the designer needs.
			InnerControl.GanttSheet.ResetActivityBarStyles(this.Site != null && this.Site.DesignMode);
		}

		/// <summary>
		/// These resets go through the inner sheet's property descriptors, so the sheet's own
		/// default or Reset method decides the value.
		/// </summary>
		private void ResetActivityToolTip()
		{
			TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ResetValue(InnerControl);
		}
			
		internal void ResetDateIndicators()
		{
			TypeDescriptor.GetProperties(InnerControl)["DateIndicators"].ResetValue(InnerControl);
		}

		internal void ResetTimeGrids()
		{
			TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ResetValue(InnerControl);
		}
			
		/// <summary>
		/// Scrolls the control to the left.
		/// </summary>
		public void ScrollLeft()
		{
			InnerControl.ScrollLeft();
		}

		/// <summary>
		/// Scrolls the chart to the right.
		/// </summary>
		public void ScrollRight()
		{
			InnerControl.ScrollRight();
		}

		/// <summary>
		/// Sets <see cref="FirstVisibleTime"/> and <see cref="LastVisibleTime"/> to specific values.
		/// </summary>
		public void SetTimeInterval(DateTime startTime, DateTime endTime, float width)
		{
			((ITimeLine) InnerControl).SetTimeInterval(startTime, endTime, width);
		}

		/// <summary>
		/// Each ShouldSerialize method asks the inner sheet's descriptor. A property is written to
		/// markup only when the sheet itself holds a non-default value.
		/// </summary>
		private bool ShouldSerializeActivityBarHeight()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ActivityBarHeight"].ShouldSerializeValue(InnerControl);
		}

		internal bool ShouldSerializeActivityBarStyles()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ActivityBarStyles"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeActivityToolTip()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeAlternatingBackColor()
		{
			return TypeDescriptor.GetProperties(InnerControl)["AlternatingBackColor"].ShouldSerializeValue(InnerControl);
		}

		internal bool ShouldSerializeDateIndicators()
		{
			return TypeDescriptor.GetProperties(InnerControl)["DateIndicators"].ShouldSerializeValue(InnerControl);
		}

		internal bool ShouldSerializeFirstVisibleTime()
		{
			return TypeDescriptor.GetProperties(InnerControl)["FirstVisibleTime"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeTextFont()
		{
			return TypeDescriptor.GetProperties(InnerControl)["Font"].ShouldSerializeValue(InnerControl);
		}

		internal bool ShouldSerializeTimeGrids()
		{
			return TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeTimeScaleFont()
		{
			return TypeDescriptor.GetProperties(InnerControl)["TimeScaleFont"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeTimeScaleRows()
		{
			return TypeDescriptor.GetProperties(InnerControl)["TimeScaleRows"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeVisibleDuration()
		{
			return TypeDescriptor.GetProperties(InnerControl)["VisibleDuration"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Time line events raised while the sheet is still initializing are swallowed, so
		/// restoring view state does not look like a change made by the user.
		/// </summary>
		private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
		{
			if (!InnerControl.IsInitializing && TimeLineChanged != null)
			{
				TimeLineChanged(this, e);
			}
		}
			
		private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
		{
			if (!InnerControl.IsInitializing && TimeLineChanging != null)
			{
				TimeLineChanging(this, e);
			}
		}

		/// <summary>
		/// Occurs when the rows of the time scale must be recomputed.
		/// </summary>
		[Category("TimeScale"), Description("Occurs when the rows of the time scale must be recomputed.")]
		public event EventHandler AdjustTimeScaleRows;

		/// <summary>
		/// Forwarded without the initializing check: row adjustment can be requested during
		/// initialization, and subscribers must still be able to supply the rows.
		/// </summary>
		private void TimeScaleRowsAdjusted(object sender, EventArgs e)
		{
			if (AdjustTimeScaleRows != null)
			{
				AdjustTimeScaleRows(this, e);
			}
		}
			
		/// <summary>
		/// Occurs when the time scale draws rows in owner draw mode.
		/// </summary>
		[Category("Behavior"), Description("Occurs when the time scale draws rows in owner draw mode.")]
		public event DrawTimeScaleRowEventHandler DrawTimeScaleRow
		{
			add { InnerControl.DrawTimeScaleRow += value; }
			remove { InnerControl.DrawTimeScaleRow -= value; }
		}
			
		/// <summary>
		/// Occurs when the gantt sheet draws rows in owner draw mode.
		/// </summary>
		[Category("Behavior"), Description("Occurs when the gantt sheet draws rows in owner draw mode.")]
		public event DrawGanttSheetRowEventHandler DrawGanttSheetRow
		{
			add { InnerControl.DrawGanttSheetRow += value; }
			remove { InnerControl.DrawGanttSheetRow -= value; }
		}
			
		/// <summary>
		/// Occurs when the time line has changed.
		/// </summary>
		[Category("Time"), Description("Occurs when the time line has changed.")]
		public event TimeLineChangeEventHandler TimeLineChanged;

		/// <summary>
		/// Occurs when the time line is changing.
		/// </summary>
		[Category("Time"), Description("Occurs when the time line is changing.")]
		public event TimeLineChangeEventHandler TimeLineChanging;

		/// <summary>
		/// Same designer cleanup as for grids. The changed event is forwarded in every mode and is
		/// not held back during initialization.
		/// </summary>
		private void TimeScaleRowsHasChanged(object sender, EventArgs e)
		{
			if (Site != null && Site.DesignMode)
			{
				foreach (TimeScaleRow row in this.TimeScaleRows)
				{
					if (row.Site != null)
					{
						row.Site.Container.Remove(row);
					}
				}
			}
			if (TimeScaleRowsChanged != null)
			{
				TimeScaleRowsChanged(this, e);
			}
		}
			
		/// <summary>
		/// Occurs when the rows of the time scale have changed.
		/// </summary>
		[Category("TimeScale"), Description("Occurs when the rows of the time scale have changed.")]
		public event EventHandler TimeScaleRowsChanged;

		/// <summary>
		/// These start as true to match their DefaultValue attributes. Change both together, or the
		/// designer will write the wrong defaults into markup.
		/// </summary>
		private bool _enableBarStyleViewState = true;
		private bool _enableDateIndicatorViewState = true;
		private bool _enableTimeGridViewState = true;
		private bool _enableTimeScaleRowViewState = true;
		private bool _showToolTips = true;

		/// <summary>
		/// Occurs when the visible time duration has changed.
		/// </summary>
		[Category("Time"), Description("Occurs when the visible time duration has changed.")]
		public event EventHandler VisibleDurationChanged;

		private void VisibleDurationHasChanged(object sender, EventArgs e)
		{
			if (!InnerControl.IsInitializing && VisibleDurationChanged != null)
			{
				VisibleDurationChanged(this, e);
			}
		}
			
		/// <summary>
		/// Occurs when the visible width has changed.
		/// </summary>
		[Category("Time"), Description("Occurs when the visible width has changed.")]
		public event EventHandler VisibleWidthChanged;

		private void VisibleWidthHasChanged(object sender, EventArgs e)
		{
			if (!InnerControl.IsInitializing && VisibleWidthChanged != null)
			{
				VisibleWidthChanged(this, e);
			}
		}

		/// <summary>
		/// Zooms in the control.
		/// </summary>
		public void ZoomIn()
		{
            InnerControl.ZoomIn();
		}

		/// <summary>
		/// Zooms out the control.
		/// </summary>
		public void ZoomOut()
		{
			InnerControl.ZoomOut();
		}

		/// <summary>
		/// Zooms the chart to fit the data being displayed.
		/// </summary>
		public void ZoomToFit()
		{
			// Calls the sheet's ZoomToFit with false.
			InnerControl.ZoomToFit(false);
		}

		/// <summary>
		/// Gets or set the height of activity bars.
		/// </summary>
		[Category("Layout"), Description("The height of activity bars."), AmbientValue(-1), ViewStateProperty]
		public int ActivityBarHeight
		{
			get { return InnerControl.ActivityBarHeight; }
			set { InnerControl.ActivityBarHeight = value; }
		}

		/// <summary>
		/// Gets the collection of styles for activities.
		/// </summary>
		[Category("Appearance"), Description("The collection of styles for activities."), 
		MergableProperty(false),	
		PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor", typeof(UITypeEditor))]
		public QUAVANIA.Views.Gantt.Windows.Forms.ActivityBarStyleCollection ActivityBarStyles
		{
			get { return InnerControl.ActivityBarStyles; }
		}

		/// <summary>
		/// Specifies the format of the ToolTip for an activity.
		/// </summary>
		[Category("Behavior"), Description("The format of tooltip for activities."), ViewStateProperty]
		public string ActivityToolTip
		{
			get { return InnerControl.ActivityToolTip; }
			set { InnerControl.ActivityToolTip = value;	}
		}

		/// <summary>
		/// Gets or sets the alternating background color.
		/// </summary>
		[Category("Colors"), Description("The alternating background color."), ViewStateProperty,
			AmbientValue(typeof(Color), "")]
		public Color AlternatingBackColor
		{
			get { return InnerControl.AlternatingBackColor;	}
			set { InnerControl.AlternatingBackColor = value; }
		}

		/// <summary>
		/// Indicates whether the grid should be automatically adjusted with the time scale.
		/// </summary>
		[Category("Appearance"), Description("Indicates whether the grid should be automatically adjusted with the time scale."), 
			ViewStateProperty, DefaultValue(true)]
		public bool AutoGrid
		{
			get { return InnerControl.AutoGrid;	}
			set { InnerControl.AutoGrid = value; }
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[Category("Colors"), Description("The background color."), 
		ViewStateProperty, DefaultValue(typeof(Color), "Window"),
		RefreshProperties(RefreshProperties.All)]
		public override Color BackColor
		{
			get { return InnerControl.BackColor;}
			set { InnerControl.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the the color of the non-row area of the chart.
		/// </summary>
		[Category("Colors"), Description("The color of the non-row area of the chart."), 
			ViewStateProperty, DefaultValue(typeof(Color), "AppWorkspace")]
		public Color BackgroundColor
		{
			get { return InnerControl.BackgroundColor; }
			set { InnerControl.BackgroundColor = value; }
		}

		[Category("Colors")]
		public override Color BorderColor
		{
			get { return base.BorderColor;}
			set { base.BorderColor = value; }
		}

		/// <summary>
		/// Gets the collection of the date indicators.
		/// </summary>
		[
		Category("Appearance"), Description("The collection of date indicators."),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor), typeof(UITypeEditor)),
		MergableProperty(false),
		PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
		]
		public QUAVANIA.Views.Gantt.Windows.Forms.DateIndicatorCollection DateIndicators
		{
			get { return InnerControl.DateIndicators; }
		}

		/// <summary>
		/// Specifies whether the control automatically saves its bar styles for use in round-trips.
		/// </summary>
		[Category("Behavior"), Description("Whether the control automatically saves its bar styles for use in round-trips."),
		DefaultValue(true)]
		public bool EnableBarStyleViewState
		{
			get { return _enableBarStyleViewState; }
			set { _enableBarStyleViewState = value;	}
		}

		/// <summary>
		/// Specifies whether the control automatically saves its date indicators for use in round-trips.
		/// </summary>
		[Category("Behavior"), Description("Whether the control automatically saves its date indicators for use in round-trips."),
			DefaultValue(true)]
		public bool EnableDateIndicatorsViewState
		{
			get { return _enableDateIndicatorViewState;	}
			set { _enableDateIndicatorViewState = value; }
		}

		/// <summary>
		/// Indicates whether tooltips should be displayed using activity bar styles.
		/// </summary>
		[Category("Behavior"), Description("Indicates whether tooltips should be displayed using activity bar styles."),
			ViewStateProperty, DefaultValue(true)]
		public bool EnableStyleToolTips
		{
			get { return InnerControl.EnableStyleToolTips; }
			set { InnerControl.EnableStyleToolTips = value; }
		}

		/// <summary>
		/// Specifies whether the control automatically saves its time grids for use in round-trips.
		/// </summary>
		[Category("Behavior"), Description("Whether the control automatically saves its time grids for use in round-trips."),
			DefaultValue(true)]
		public bool EnableTimeGridViewState
		{
			get { return _enableTimeGridViewState; }
			set { _enableTimeGridViewState = value;	}
		}

		/// <summary>
		/// Specifies whether the control automatically saves its time scale rows for use in round-trips.
		/// </summary>
		[Category("Behavior"), Description("Whether the control automatically saves its time scale rows for use in round-trips."),
			DefaultValue(true)]
		public bool EnableTimeScaleRowViewState
		{
			get { return _enableTimeScaleRowViewState; }
			set { _enableTimeScaleRowViewState = value;	}
		}

		/// <summary>
		/// Gets or sets the first visible time line for the control.
		/// </summary>
		[Category("Time"), Description("The first visible time of the control."),
		ViewStateProperty]
		public virtual DateTime FirstVisibleTime
		{
			get { return InnerControl.FirstVisibleTime; }
			set { InnerControl.FirstVisibleTime = value; }
		}

		/// <summary>
		/// Gets or sets the drawing mode for the time scale.
		/// </summary>
		[Category("Appearance"), Description("The drawing mode for the time scale."),
		Localizable(true), DefaultValue(QUAVANIA.Views.Web.UI.FlatStyle.Popup), ViewStateProperty]
		public QUAVANIA.Views.Web.UI.FlatStyle FlatStyle
		{
           get {return (QUAVANIA.Views.Web.UI.FlatStyle)InnerControl.FlatStyle;}
		   set {InnerControl.FlatStyle = (System.Windows.Forms.FlatStyle)value;}
		}

		/// <summary>
		/// Hidden from the designer. Row text uses TextFont and the time scale uses TimeScaleFont,
		/// not the web font.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override FontInfo Font
		{
			get { return base.Font;	}
		}

		[Category("Colors"), Description("The foreground color."),
			ViewStateProperty, DefaultValue(typeof(Color), "WindowText")]
		public override Color ForeColor
		{
			get { return InnerControl.ForeColor;}
			set { InnerControl.ForeColor = value; }
		}
		       
		[Browsable(false)]
		public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel
		{
			get { return InnerControl.GanttModel;}
		}

		[Category("Behavior"), Description("Indicates if the user will handle the painting of gantt sheet rows."),
		DefaultValue(false), ViewStateProperty]
		public bool GanttSheetOwnerDraw
		{
			get { return InnerControl.GanttSheetOwnerDraw; }
			set { InnerControl.GanttSheetOwnerDraw = value;	}
		}

		[Category("Colors"), Description("The color of grid lines."),
			ViewStateProperty, DefaultValue(typeof(Color), "Control")]
		public Color GridLineColor
		{
			get { return InnerControl.GridLineColor; }
			set { InnerControl.GridLineColor = value; }
		}

		[Category("Appearance"), Description("The style of horizontal grid lines."),
			ViewStateProperty, DefaultValue(QUAVANIA.Views.Windows.Forms.GridLineStyle.Dotted)]
		public QUAVANIA.Views.Windows.Forms.GridLineStyle GridLineStyle
		{
			get { return InnerControl.GridLineStyle; }
			set { InnerControl.GridLineStyle = value; }
		}

		/// <summary>
		/// Only the number in the Unit is passed on, so the height is always treated as pixels. The
		/// base height is then taken back from the sheet, so it matches any value the sheet
		/// adjusted or clamped.
		/// </summary>
		[ViewStateProperty()]
		public override Unit Height
		{
			get { return Unit.Pixel(InnerControl.Height);	}
			set {	InnerControl.Height = (int) value.Value;
					base.Height = Unit.Pixel(InnerControl.Height);
				}
		}

		[Category("Layout"), Description("The visibility of the horizontal scrollbar."),
		Browsable(true), DefaultValue(QUAVANIA.Views.Windows.Forms.ScrollBarVisibility.Always), ViewStateProperty]
		public QUAVANIA.Views.Windows.Forms.ScrollBarVisibility HScrollBar
		{
			get { return InnerControl.HScrollBar; }
			set { InnerControl.HScrollBar = value; }
		}

		bool ITimeLine.Adjusting
		{
			set { ((ITimeLine)InnerControl).Adjusting = value;}
			get { return ((ITimeLine) InnerControl).Adjusting; }
		}

		bool ITimeLine.IsLinear
		{
			get { return ((ITimeLine) InnerControl).IsLinear; }
		}
		        
		int ITimeScrollable.VisibleWidth
		{
			get { return ((ITimeScrollable) InnerControl).VisibleWidth; }
		}

		/// <summary>
		/// Creates the window handle on first access, because the sheet needs it for layout and
		/// drawing to an image. Use this property rather than the field in any code that can run
		/// before the constructor's setup is finished.
		/// </summary>
		internal QUAVANIA.Views.Gantt.Windows.Forms.ScrollGanttSheet InnerControl
		{
			get
			{
				if (! _innerControl.IsHandleCreated)
				{
					_innerControl.CreateControl();
				}
				return _innerControl;
			}
		}

		/// <summary>
		/// The image only responds to clicks while the control is enabled.
		/// </summary>
		protected override bool IsInteractive
		{
			get { return Enabled; }
		}

		/// <summary>
		/// Gets or sets the last visible time for the control.
		/// </summary>
		[Category("Time"), Description("The last visible time for the control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.All)]
		public DateTime LastVisibleTime
		{
			get { return InnerControl.LastVisibleTime; }
			set { InnerControl.LastVisibleTime = value; }
		}

		/// <summary>
		/// Indicates whether the separators of the time scale should be drawn.
		/// </summary>
		[Category("Appearance"), Description("Indicates whether the separators of the time scale should be drawn."),
		DefaultValue(true), Localizable(true), ViewStateProperty]
		public bool PaintTimeScaleTicks
		{
			get { return InnerControl.PaintTimeScaleTicks; }
			set { InnerControl.PaintTimeScaleTicks = value;	}
		}

		/// <summary>
		/// Gets or sets the IGanttRowController for the sheet.
		/// </summary>
		[Category("Data"), Description("The row controller for the sheet."), AmbientValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(true)
		]
		public QUAVANIA.Views.Gantt.Windows.Forms.IGanttRowController RowController
		{
           get {return InnerControl.RowController;}
              set {InnerControl.RowController = value;}
		}

		[Category("Colors"), Description("The background color of selected rows."),
		ViewStateProperty, DefaultValue(typeof(Color), "Highlight")]
		public Color SelectionBackColor
		{
            get {return InnerControl.SelectionBackColor;}
            set {InnerControl.SelectionBackColor = value;}
		}

		[Category("Colors"), Description("The foreground color of selected rows."),
			ViewStateProperty, DefaultValue(typeof(Color), "HighlightText")]
		public Color SelectionForeColor
		{
			get { return InnerControl.SelectionForeColor; }
            set { InnerControl.SelectionForeColor = value; }
		}

		/// <summary>
		/// Indicates whether selected rows should be painted on the Gantt sheet.
		/// </summary>
		[Category("Appearance"), Description("Indicates whether selected rows should be painted on the Gantt sheet."),
			ViewStateProperty, DefaultValue(true)]
		public bool ShowSelectedRowsOnGanttSheet
		{
			get { return InnerControl.ShowSelectedRowsOnGanttSheet; }
            set { InnerControl.ShowSelectedRowsOnGanttSheet = value; }
		}

		/// <summary>
		/// Indicates whether tooltips should be displayed on activities.
		/// </summary>
		[Category("Behavior"), Description("Indicates whether tooltips should be displayed on activities."),
			ViewStateProperty, DefaultValue(true)]
		public bool ShowTooltips
		{
			get { return _showToolTips; }
			set { _showToolTips = value; }
		}

		/// <summary>
		/// Gets or sets the font to draw the text of rows with.
		/// </summary>
		[Category("Appearance"), Description("The font used to draw text."), 
		AmbientValue(null), ViewStateProperty]
		public System.Drawing.Font TextFont
		{
			get { return InnerControl.Font; }
			set { InnerControl.Font = value; }
		}

		/// <summary>
		/// Gets or sets the time range of the control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITimeRange TimeBounds
		{
			get { return InnerControl.TimeBounds; }
			set { InnerControl.TimeBounds = value; }
		}

		/// <summary>
		/// Gets the collection of vertical grids of the Gantt sheet.
		/// </summary>
		[Category("Appearance"), Description("The collection of vertical grids of the Gantt sheet."), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor), typeof(UITypeEditor)),
		MergableProperty(false),
		PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string))]
		public QUAVANIA.Views.Gantt.Windows.Forms.TimeGridCollection TimeGrids
		{
			get { return InnerControl.TimeGrids;	}
		}

		/// <summary>
		/// Gets or sets the ITimeLine object used to sort out activity visibility.
		/// </summary>
		[Category("Data"), Description("The time controller for the chart."), AmbientValue(null),
		RefreshProperties(RefreshProperties.All),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(true)
		]
		public ITimeLine TimeLine
		{
			// The cycle check runs only in the designer. At run time a time line that leads back
			// to this control is assigned without a check.
			set
            {
                if (Site != null && Site.DesignMode)
                {
                    Windows.Forms.TimeControl.CheckForTimeLineCycles(this, value);
                }
                InnerControl.TimeLine = value;
            }
			get { return InnerControl.TimeLine; }
		}

		/// <summary>
		/// Gets or sets the right and left margin for time scrolling.
		/// </summary>
		[Category("Behavior"), Description("The right and left margin for time scrolling."),
			ViewStateProperty, DefaultValue(50), RefreshProperties(RefreshProperties.All)]
		public int TimeMargin
		{
			get { return InnerControl.TimeMargin; }
			set {InnerControl.TimeMargin = value; }
		}

		/// <summary>
		/// Gets or sets the background color of the time scale.
		/// </summary>
		[Category("Colors"), Description("The background color of the time scale."),
			ViewStateProperty, DefaultValue(typeof(Color), "Control")]
		public Color TimeScaleBackColor
		{
			get { return InnerControl.TimeScaleBackColor; }
			set { InnerControl.TimeScaleBackColor = value; }
		}

		/// <summary>
		/// Gets or sets the font used for the time scale.
		/// </summary>
		[Category("Appearance"), Description("The font used for the time scale."),
		AmbientValue(null), ViewStateProperty]
		public System.Drawing.Font TimeScaleFont
		{
			get { return InnerControl.TimeScaleFont; }
			set { InnerControl.TimeScaleFont = value; }
		}

		[Category("Colors"), Description("The foreground color of the time scale."),
		ViewStateProperty, DefaultValue(typeof(Color), "ControlText")]
		public Color TimeScaleForeColor
		{
			get { return InnerControl.TimeScaleForeColor; }
			set { InnerControl.TimeScaleForeColor = value; }
		}

		[Category("Behavior"), Description("Indicates if the user will handle the painting of time scale rows."),
		DefaultValue(false), ViewStateProperty]
		public bool TimeScaleOwnerDraw
		{
			get { return InnerControl.TimeScaleOwnerDraw; }
			set { InnerControl.TimeScaleOwnerDraw = value; }
		}

		/// <summary>
		/// Gets or sets the policy used to handle the time scale rows.
		/// </summary>
		[Category("Appearance"), Description("The policy used to handle the time scale rows."),
		RefreshProperties(RefreshProperties.All), DefaultValue(TimeScaleRowPolicy.FormatDependent), ViewStateProperty]
		public TimeScaleRowPolicy TimeScaleRowPolicy
		{
			get { return InnerControl.TimeScaleRowPolicy; }
			set { InnerControl.TimeScaleRowPolicy = value; }
		}

		/// <summary>
		/// Gets a collection of time scale frames to format the time scale with.
		/// </summary>
		[
		Category("Appearance"), Description("The collection of rows of the time scale."), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowCollectionEditor), typeof(UITypeEditor)),
		MergableProperty(false),
		PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), ReadOnly(true),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string))]
		public QUAVANIA.Views.Gantt.Windows.Forms.TimeScaleRowCollection TimeScaleRows
		{
			get { return InnerControl.TimeScaleRows; }
		}
		
		/// <summary>
		/// Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet.
		/// </summary>
		[Category("Appearance"), Description("Indicates whether the vertical grid should be painted on the non-row area of the Gantt sheet."),
		Browsable(true), DefaultValue(false), ViewStateProperty]
		public bool VerticalGridToBottom
		{
			get { return InnerControl.VerticalGridToBottom; }
			set { InnerControl.VerticalGridToBottom = value; }
		}

		/// <summary>
		/// Gets or sets the visible duration of the control.
		/// </summary>
		[Category("Time"), Description("The visible duration of the control."),
		ViewStateProperty]
		public TimeSpan VisibleDuration
		{
			// Also reapplied from view state in OnLoad, after the other properties are restored.
			get	{ return InnerControl.VisibleDuration; }
			set	{ InnerControl.VisibleDuration = value; }
		}

		/// <summary>
		/// Gets or sets the visible time interval for the control.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTimeInterval VisibleTimeInterval
		{
			get { return InnerControl.VisibleTimeInterval; }
			set { InnerControl.VisibleTimeInterval = value; }
		}

		/// <summary>
		/// Gets or sets the visibility of the vertical scrolling bar.
		/// </summary>
		[Category("Layout"), Description("The visibility of the vertical scrollbar."),
		Browsable(true), DefaultValue(QUAVANIA.Views.Windows.Forms.ScrollBarVisibility.Always), ViewStateProperty]
		public QUAVANIA.Views.Windows.Forms.ScrollBarVisibility VScrollBar
		{
			get { return InnerControl.VScrollBar; }
			set { InnerControl.VScrollBar = value;	}
		}
		/// <summary>
		/// Same rule as Height: the number is taken as pixels, and the base keeps the width the
		/// sheet accepted.
		/// </summary>
		[ViewStateProperty]
		public override Unit Width
		{
			get { return Unit.Pixel(InnerControl.Width); }
			set { InnerControl.Width = (int) value.Value;
					base.Width = Unit.Pixel(InnerControl.Width); }
		}
	}
}
