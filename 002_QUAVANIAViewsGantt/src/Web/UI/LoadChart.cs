using System;
using System.Web;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.WebControls;
using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Gantt.Data;
using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Gantt.Windows.Forms.Design;
using QUAVANIA.Views.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// Displays a chart describing the load of a resource along the time.
	/// </summary>
	[
	Description("Displays the load of a resource along the time."),
	DefaultProperty("GanttModel"),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.LoadChartDesigner"),
	ToolboxData("<{0}:LoadChart runat=server></{0}:LoadChart>")
	]
	public class LoadChart : TimeControl
	{
		/// <summary>
		/// These flags are read only by FilterViewStateProperties; they are kept on the web control
		/// rather than the inner control, so they are not saved in view state themselves.
		/// </summary>
		private bool _enableDateIndicatorViewState = true;
		private bool _enableTimeGridViewState = true;

		/// <summary>
		/// Initializes a new instance of the LoadChart class.
		/// </summary>
		public LoadChart() : base(new QUAVANIA.Views.Gantt.Windows.Forms.LoadChart())
		{
			// Every property below forwards to this inner desktop control, so its state is the
			// only copy of the chart settings.
			InnerControl.UseCompatibleTextRendering = true;
			// Unsubscribed in Dispose with an equal delegate, which removes it because delegates
			// to the same method and target compare equal.
			InnerControl.GridsChanged += new EventHandler(GridsHasChanged);
		}

		/// <summary>
		/// Adds a parsed child object to the <see cref="QUAVANIA.Views.Gantt.Web.UI.LoadChart"/> object.
		/// </summary>
		/// <param name="obj">The parsed child object to store in the control.</param>
		protected override void AddParsedSubObject(object obj)
		{
			// Parsed time grids replace the default collection: while it still holds its default
			// content, the first parsed grid clears it, and later grids are appended once the
			// collection is no longer default.
			if(obj is TimeGrid)
			{
				if(! ShouldSerializeTimeGrids())
					TimeGrids.Clear();

				TimeGrids.Add((TimeGrid) obj);
				return;
			}

			// Date indicators have no default content, so they are always appended.
			if(obj is DateIndicator)
			{
				DateIndicators.Add((DateIndicator) obj);
				return;
			}
			
			base.AddParsedSubObject(obj);
		}

		/// <summary>
		/// Indicates whether the maximum value of the scale is calculated with the visible reservations.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(true),
		Description("Indicates whether the maximum value of the scale is calculated with the visible reservations."),
		ViewStateProperty()
		]
		public bool AutoScaleUpdate
		{
			get {return InnerControl.AutoScaleUpdate;}
			set {InnerControl.AutoScaleUpdate = value;}
		}

		/// <summary>
		/// The background color of the chart.
		/// </summary>
		[
		Category("Colors"),
		DefaultValue(typeof(Color), "Window"),
		RefreshProperties(RefreshProperties.All),
		Description("The background color of the chart."),
		ViewStateProperty()
		]
		public override Color BackColor
		{
			get {return InnerControl.BackColor;}
			set {InnerControl.BackColor = value;}
		}

		/// <summary>
		/// The color of the nonchart area of the control.
		/// </summary>
		[
		Category("Colors"),
		Description("The color of the nonchart area of the control."),
		AmbientValue(typeof(Color), ""),
		ViewStateProperty()
		]
		public override Color BackgroundColor
		{
			get {return InnerControl.BackgroundColor;}
			set {InnerControl.BackgroundColor = value;}
		}

		/// <summary>
		/// The color of load chart bars.
		/// </summary>
		[
		Category("Colors"),
		DefaultValue(typeof(Color), "ActiveCaption"),
		Description("The color of load chart bars."),
		ViewStateProperty()
		]
		public Color ChartColor
		{
			get {return InnerControl.ChartColor;}
			set {InnerControl.ChartColor = value;}
		}

		/// <summary>
		/// The horizontal position of the chart.
		/// </summary>
		[
		Category("Layout"),
		Description("The horizontal position of the chart."),
		RefreshProperties(RefreshProperties.All),
		ViewStateProperty()
		]
		public int ChartPosition
		{
			get {return InnerControl.ChartPosition;}
			set {InnerControl.ChartPosition = value;}
		}

		/// <summary>
		/// The collection of <see cref="DateIndicator"/> controls.
		/// </summary>
		[
		Category("Appearance"),
		Description("The collection of date indicators."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(DateIndicatorCollectionEditor), typeof(UITypeEditor)),
		MergableProperty(false),
		PersistenceMode(PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string))
		]
		public DateIndicatorCollection DateIndicators
		{
			get {return InnerControl.DateIndicators;}
		}

		/// <summary>
		/// Whether the control automatically saves its date indicators for use in 
		/// round-trips.
		/// </summary>
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Whether the control automatically saves its date indicators for use in round-trips."),
		]
		public bool EnableDateIndicatorsViewState
		{
			get {return _enableDateIndicatorViewState;}
			set {_enableDateIndicatorViewState = value;}
		}

		/// <summary>
		/// Whether the control automatically saves its time grids for use in 
		/// round-trips.
		/// </summary>
		[
		Category("Behavior"),
		DefaultValue(true),
		Description("Whether the control automatically saves its time grids for use in round-trips."),
		]
		public bool EnableTimeGridViewState
		{
			get {return _enableTimeGridViewState;}
			set {_enableTimeGridViewState = value;}
		}
		
		/// <summary>
		/// The color of the scale labels.
		/// </summary>
		[
		Category("Colors"),
		Description("The color of the scale labels."),
		Localizable(true),
		DefaultValue(typeof(Color), "WindowText"),
		ViewStateProperty()
		]
		public override Color ForeColor
		{
			get {return InnerControl.ForeColor;}
			set {InnerControl.ForeColor = value;}
		}

		/// <summary>
		/// The Gantt data model that contains the data to display in the chart.
		/// </summary>
		[
		Bindable(true),
		Category("Data"),
		AmbientValue(null),
		Description("The Gantt data model that contains the data to display in the chart."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public IGanttModel GanttModel
		{
			get {return InnerControl.GanttModel;}
			set {InnerControl.GanttModel = value;}
		}

		/// <summary>
		/// The color of grid lines.
		/// </summary>
		[
		Category("Colors"),
		DefaultValue(typeof(Color), "Control"),
		Description("The color of grid lines."),
		ViewStateProperty()
		]
		public Color GridLineColor
		{
			get {return InnerControl.GridLineColor;}
			set {InnerControl.GridLineColor = value;}
		}

		/// <summary>
		/// The style of horizontal grid lines.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(GridLineStyle.Dash),
		Description("The style of horizontal grid lines."),
		ViewStateProperty()
		]
		public GridLineStyle GridLineStyle
		{
			get {return InnerControl.GridLineStyle;}
			set {InnerControl.GridLineStyle = value;}
		}

		/// <summary>
		/// Hides the base property with the concrete type; the cast throws if the base was given a
		/// different control, which the constructor never does.
		/// </summary>
		internal new QUAVANIA.Views.Gantt.Windows.Forms.LoadChart InnerControl
		{
			get {return (QUAVANIA.Views.Gantt.Windows.Forms.LoadChart) base.InnerControl;}
		}

		/// <summary>
		/// Indicates if the resource is a material.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(false),
		Description("Indicates if the resource is a material."),
		ViewStateProperty()
		]
		public bool IsMaterialResource
		{
			get {return InnerControl.IsMaterialResource;}
			set {InnerControl.IsMaterialResource = value;}
		}

		/// <summary>
		/// The color of the maximum line.
		/// </summary>
		[
		Category("Colors"),
		DefaultValue(typeof(Color), "HotTrack"),
		Description("The color of the maximum line."),
		ViewStateProperty()
		]
		public Color MaxLineColor
		{
			get {return InnerControl.MaxLineColor;}
			set {InnerControl.MaxLineColor = value;}
		}

		/// <summary>
		/// The maximum value for the scale when AutoScaleUpdate is false.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(1),
		Description("The maximum value for the scale when AutoScaleUpdate is false."),
		ViewStateProperty()
		]
		public int MaxScaleValue
		{
			get {return InnerControl.MaxScaleValue;}
			set {InnerControl.MaxScaleValue = value;}
		}

		/// <summary>
		/// The reservation to display in the chart.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public IResource Resource
		{
			get {return InnerControl.Resource;}
			set {InnerControl.Resource = value;}
		}

		/// <summary>
		/// The identifier of the resource to display in the control.
		/// </summary>
		[
		Category("Data"),
		Description("The identifier of the resource to display in the control."),
		DefaultValue(""),
		ViewStateProperty()
		]
		public string ResourceID
		{
			get {return InnerControl.ResourceID;}
			set {InnerControl.ResourceID = value;}
		}

		/// <summary>
		/// The bounding area of the scale area, for mapping points with the scale space. 
		/// This property is read-only.
		/// </summary>
		[
		Browsable(false)
		]
		public Rectangle ScaleBBox
		{
			get {return InnerControl.ScaleBBox;}
		}

		/// <summary>
		/// The collection of <see cref="TimeGrid"/> controls.
		/// </summary>
		[
		Category("Appearance"),
		Description("The collection of vertical grids."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(TimeGridCollectionEditor), typeof(UITypeEditor)),
		MergableProperty(false),
		PersistenceMode(PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string))
		]
		public TimeGridCollection TimeGrids
		{
			get {return InnerControl.TimeGrids;}
		}

		/// <summary>
		/// In the designer, grids that were sited are removed from the design container when the
		/// inner control rebuilds its grids, so stale grid components do not remain in the design
		/// surface.
		/// </summary>
		void GridsHasChanged(object sender, EventArgs e)
		{
			if((Site != null) && Site.DesignMode)
			{
				foreach(TimeGrid grid in TimeGrids)
				{
					if(grid.Site != null)
					{
						grid.Site.Container.Remove(grid);
					}
				}
			}
		}

		internal void ResetDateIndicators()
		{
			DateIndicators.Clear();
		}

		/// <summary>
		/// Resets through the property descriptor so the inner control's own reset logic restores
		/// its default grids, instead of leaving the collection empty.
		/// </summary>
		internal void ResetTimeGrids()
		{
			TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ResetValue(InnerControl);
		}

		/// <summary>
		/// Called by the designer and serializer by naming convention, which is why it is private
		/// and looks unused.
		/// </summary>
		bool ShouldSerializeBackgroundColor()
		{
			return InnerControl.ShouldSerializeBackgroundColor();
		}

		/// <summary>
		/// An empty collection is not written to markup; any indicator makes it persist.
		/// </summary>
		internal bool ShouldSerializeDateIndicators()
		{
			return (DateIndicators.Count > 0);
		}

		/// <summary>
		/// Delegates to the inner control's descriptor so default grids are not written to markup;
		/// AddParsedSubObject relies on this to decide whether to clear defaults.
		/// </summary>
		internal bool ShouldSerializeTimeGrids()
		{
			return TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ShouldSerializeValue(InnerControl);
		}

		/// <summary>
		/// Releases the resources (other than memory) used by the System.Windows.Forms.Control.
		/// </summary>
		public override void Dispose()
		{
			// Detach before disposing so the inner control no longer holds a reference to this
			// wrapper.
			InnerControl.GridsChanged -= new EventHandler(GridsHasChanged);
			base.Dispose ();
		}

		/// <summary>
		/// Filters the <see cref="ViewStatePropertyAttribute"/> of the control.
		/// </summary>
		protected override void FilterViewStateProperties(IDictionary properties)
		{
			// The base builds the list of properties to save; removing entries afterwards keeps
			// the collections out of view state when their flags are false.
			base.FilterViewStateProperties(properties);

			if(! EnableDateIndicatorsViewState)
				properties.Remove("DateIndicators");

			if(! EnableTimeGridViewState)
				properties.Remove("TimeGrids");
		}
	}
}
