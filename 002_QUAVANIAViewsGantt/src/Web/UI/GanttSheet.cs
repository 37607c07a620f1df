/*
 * Wraps a Windows Forms gantt sheet in a web control. Clicks arrive as image coordinates and
 * tooltips go out through an image map. Most properties, row geometry queries and the DrawRow
 * event simply forward to the inner control. Child objects parsed from markup are routed into the
 * inner TimeGrid, DateIndicator and ActivityBarStyle collections, and FilterViewStateProperties
 * drops those collections from view state when the matching Enable flag is off. The
 * ShouldSerialize and Reset helpers go through the inner control's property descriptors, so
 * persistence follows the inner control's own defaults.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;

using QUAVANIA.Views.Gantt.Windows.Forms;
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Internal;

using WinControl = QUAVANIA.Views.Gantt.Windows.Forms.GanttSheet;

#endregion

namespace QUAVANIA.Views.Gantt.Web.UI {

	/// <summary>
	/// Web server control for GanttSheet.
	/// </summary>
	[
	DefaultProperty("RowController"),
	Designer("QUAVANIA.Views.Gantt.Web.UI.Design.GanttSheetDesigner")
	]

	public abstract class GanttSheet : TimeControl {

		#region Private

		/// <summary>
		/// The three view-state flags start true in the constructor and are read only by
		/// FilterViewStateProperties.
		/// </summary>
		private bool _enableBarStyleViewState;
		private bool _enableDateIndicatorViewState;
		private bool _enableTimeGridViewState;
		/// <summary>
		/// Held here rather than on the inner control, whose own tooltips the constructor turns
		/// off; this flag gates only whether RenderImageMap emits a map.
		/// </summary>
		private bool _showToolTips;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the gantt sheet draws rows in owner draw mode.
		/// </summary>

		// Event sources & exposure
		[
		Description("Occurs when the gantt sheet draws rows in owner draw mode."),
		Category("Behavior")
		]

		public event DrawGanttSheetRowEventHandler DrawRow {
			// Handlers are attached to the inner control's event rather than stored on this
			// object, so removal must also go through here to reach the same list.
			add { InnerControl.DrawRow += value; }
			remove { InnerControl.DrawRow -= value; }
		}

		#endregion

		#region Lifetime

		/// <summary>
		/// The inner control's own tooltips are switched off so tooltip output is governed by
		/// ShowTooltips and the image map. The GridsChanged subscription made here is undone in
		/// Dispose.
		/// </summary>
		internal GanttSheet(WinControl sheet) : base(sheet) {

			_enableBarStyleViewState = true;
			_enableTimeGridViewState = true;
			_enableDateIndicatorViewState = true;
			_showToolTips = true;

			InnerControl.UseCompatibleTextRendering = true;
			InnerControl.ShowEditingToolTips = false;
			InnerControl.ShowTooltips = false;
			InnerControl.GridsChanged += new EventHandler(GridsHasChanged);
		}

		protected override void AddParsedSubObject(object obj) {

			// When ShouldSerializeTimeGrids reports false, the collection is treated as holding
			// its defaults and is cleared first, so grids from markup replace the defaults instead
			// of being appended to them.
			if (obj is TimeGrid) {
				if (!ShouldSerializeTimeGrids())
					TimeGrids.Clear();
				TimeGrids.Add(obj as TimeGrid);
			}
			else
			if (obj is DateIndicator) {
				// Date indicators are never cleared here, because ShouldSerializeDateIndicators
				// treats any content as non-default.
				DateIndicators.Add(obj as DateIndicator);
			}
			else
			if (obj is ActivityBarStyle) {
				// Same replace-the-defaults rule as for time grids, judged by the inner control's
				// ActivityBarStyles descriptor.
				if (!ShouldSerializeActivityBarStyles())
					ActivityBarStyles.Clear();
				ActivityBarStyles.Add(obj as ActivityBarStyle);
			}
			else base.AddParsedSubObject(obj);
		}

		public override void Dispose() {
			// Removing a freshly created delegate works because delegates compare equal by target
			// and method.
			InnerControl.GridsChanged -= new EventHandler(GridsHasChanged);
			base.Dispose();
		}
		#endregion

		#region Presentation

		public void EnsureRowVisible(int rowIndex) {
			InnerControl.EnsureRowVisible(rowIndex);
		}

		/// <summary>
		/// Base filtering runs first; the keys removed afterwards must match the property names
		/// exactly, or the collection stays in view state.
		/// </summary>
		protected override void FilterViewStateProperties(IDictionary properties) {

			base.FilterViewStateProperties(properties);

			if (!EnableBarStyleViewState)
				properties.Remove("ActivityBarStyles");
			if (!EnableDateIndicatorsViewState)
				properties.Remove("DateIndicators");
			if (!EnableTimeGridViewState)
				properties.Remove("TimeGrids");
		}

		public Rectangle GetRowBounds(int rowIndex) {
			return InnerControl.GetRowBounds(rowIndex);
		}

		public int GetRowHeight(int rowIndex) {
			return InnerControl.GetRowHeight(rowIndex);
		}

		public int GetRowPosition(int rowIndex) {
			return InnerControl.GetRowPosition(rowIndex);
		}

		/// <summary>
		/// Only acts in design mode. Every time grid that has a site is removed from its design
		/// container whenever the inner grids change; at run time the handler does nothing.
		/// </summary>
		private void GridsHasChanged(object sender, EventArgs e) {
			if (Site != null && Site.DesignMode) {
				foreach (TimeGrid tg in TimeGrids) {
					if (tg.Site != null)
						tg.Site.Container.Remove(tg);
				}
			}
		}

		public WinControl.HitTestInfo HitTest(Point point) {
			return InnerControl.HitTest(point);
		}

		protected override void OnClick(ImageClickEventArgs e) {
			// The inner control handles the click point before the base handling runs.
			InnerControl.OnImageClick(new Point(e.X, e.Y));
			base.OnClick(e);
		}

		protected override string RenderImageMap(HtmlTextWriter writer) {
			// Returns null, so no map is rendered, when tooltips are off, no row controller is
			// set, or it has zero rows. The order of the checks keeps RowController from being
			// dereferenced when it is null.
			return
				ShowTooltips && RowController != null && RowController.RowCount != 0
				? base.RenderImageMap(writer)
				: null;
		}

		public void ResetActivityBarStyles() {
			// Passes whether the control is sited in design mode, so the inner reset can behave
			// differently inside the designer.
			InnerControl.ResetActivityBarStyles(Site != null && Site.DesignMode);
		}

		private void ResetActivityToolTip() {
			// Resetting through the property descriptor applies the inner control's own default or
			// ResetXxx rule instead of assigning a value here.
			System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ResetValue(InnerControl);
		}

		internal void ResetDateIndicators() {
			// After this, ShouldSerializeDateIndicators returns false, since it only checks for a
			// non-zero count.
			DateIndicators.Clear();
		}
		internal void ResetTimeGrids() {
			System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ResetValue(InnerControl);
		}

		public int RowFromPosition(int position) {
			return InnerControl.RowFromPosition(position);
		}

		public void SetRowHeight(int rowIndex, int newHeight) {
			InnerControl.SetRowHeight(rowIndex, newHeight);
		}

		/// <summary>
		/// These private ShouldSerializeXxx methods are found by name through TypeDescriptor. Each
		/// asks the inner control's descriptor whether its value differs from its default.
		/// </summary>
		private bool ShouldSerializeActivityBarHeight() {
			return System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["ActivityBarHeight"].ShouldSerializeValue(InnerControl);
		}
		internal bool ShouldSerializeActivityBarStyles() {
			return System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["ActivityBarStyles"].ShouldSerializeValue(InnerControl);
		}
		private bool ShouldSerializeActivityToolTip() {
			return System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["ActivityToolTip"].ShouldSerializeValue(InnerControl);
		}
		private bool ShouldSerializeAlternatingBackColor() {
			return System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["AlternatingBackColor"].ShouldSerializeValue(InnerControl);
		}
		internal bool ShouldSerializeDateIndicators() {
			// Any indicator at all, even a single one, makes the collection persist.
			return DateIndicators.Count != 0;
		}
		internal bool ShouldSerializeTimeGrids() {
			return System.ComponentModel.TypeDescriptor.GetProperties(InnerControl)["TimeGrids"].ShouldSerializeValue(InnerControl);
		}

		public void ZoomToFit() {
			// Forwards with a fixed false argument; callers cannot choose its value.
			InnerControl.ZoomToFit(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The AmbientValue of -1 is presented to the designer as the ambient setting for this
		/// height.
		/// </summary>
		[
		ViewStateProperty,
		Description("The height of activity bars."),
		Category("Layout"),
		AmbientValue(-1)
		]

		public int ActivityBarHeight {
			get { return InnerControl.ActivityBarHeight; }
			set { InnerControl.ActivityBarHeight = value; }
		}

		/// <summary>
		/// Get-only: markup fills it through AddParsedSubObject, and view state carries it as text
		/// through HtmlTextCollectionConverter unless EnableBarStyleViewState is false.
		/// </summary>
		[
		Description("The collection of styles for activities."),
		Category("Appearance"),
		Editor("QUAVANIA.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionEditor", typeof(UITypeEditor)),
		PersistenceMode(PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		MergableProperty(false)
		]

		public ActivityBarStyleCollection ActivityBarStyles {
			get { return InnerControl.ActivityBarStyles; }
		}

		[
		ViewStateProperty,
		Description("The format of tooltip for activities."),
		Category("Behavior")
		]

		public string ActivityToolTip {
			get { return InnerControl.ActivityToolTip; }
			set { InnerControl.ActivityToolTip = value; }
		}

		/// <summary>
		/// An empty Color is declared as the ambient value; persistence is decided by
		/// ShouldSerializeAlternatingBackColor.
		/// </summary>
		[
		ViewStateProperty,
		Description("The alternating background color."),
		Category("Colors"),
		AmbientValue(typeof(System.Drawing.Color), "")
		]

		public System.Drawing.Color AlternatingBackColor {
			get { return InnerControl.AlternatingBackColor; }
			set { InnerControl.AlternatingBackColor = value; }
		}

		[ 
		ViewStateProperty,
		Description("The background color."),
		Category("Colors"),
		DefaultValue(typeof(Color), "Window"),
		RefreshProperties(RefreshProperties.All)
		]

		public override Color BackColor {
			get { return InnerControl.BackColor; }
			set { InnerControl.BackColor = value; }
		}

		[ 
		ViewStateProperty,
		Description("The color of the nonrow area of the sheet."),
		Category("Colors"),
		DefaultValue(typeof(Color), "AppWorkspace")
		]

		public override Color BackgroundColor {
			get { return InnerControl.BackgroundColor; }
			set { InnerControl.BackgroundColor = value; }
		}

		[ 
		Description("The collection of date indicators."),
		Category("Appearance"),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.DateIndicatorCollectionEditor), typeof(UITypeEditor)),
		PersistenceMode(PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		MergableProperty(false)
		]

		public DateIndicatorCollection DateIndicators {
			get { return InnerControl.DateIndicators; }
		}

		/// <summary>
		/// Only consulted by FilterViewStateProperties; setting it false keeps ActivityBarStyles
		/// out of view state.
		/// </summary>
		[
		Description("Whether the control automatically saves its bar styles for use in round-trips."),
		Category("Behavior"),
		DefaultValue(true)
		]

		public bool EnableBarStyleViewState {
			get { return _enableBarStyleViewState; }
			set { _enableBarStyleViewState = value; }
		}

		[
		Description("Whether the control automatically saves its date indicators for use in round-trips."),
		Category("Behavior"),
		DefaultValue(true)
		]

		public bool EnableDateIndicatorsViewState {
			get { return _enableDateIndicatorViewState; }
			set { _enableDateIndicatorViewState = value; }
		}

		/// <summary>
		/// Unlike ShowTooltips, this value lives on the inner control.
		/// </summary>
		[
		ViewStateProperty,
		Description("Indicates whether tooltips should be displayed using activity bar styles."),
		Category("Behavior"),
		DefaultValue(true)
		]

		public bool EnableStyleToolTips {
			get { return InnerControl.EnableStyleToolTips; }
			set { InnerControl.EnableStyleToolTips = value; }
		}

		[
		Description("Whether the control automatically saves its time grids for use in round-trips."),
		Category("Behavior"),
		DefaultValue(true)
		]

		public bool EnableTimeGridViewState {
			get { return _enableTimeGridViewState; }
			set { _enableTimeGridViewState = value; }
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]

		public int FirstVisibleRow {
			get { return InnerControl.FirstVisibleRow; }
			set { InnerControl.FirstVisibleRow = value; }
		}

		[ 
		ViewStateProperty,
		Description("The foreground color."),
		Category("Colors"),
		DefaultValue(typeof(Color), "WindowText")
		]

		public override Color ForeColor {
			get { return InnerControl.ForeColor; }
			set { InnerControl.ForeColor = value; }
		}

		[
		Browsable(false)
		]

		public QUAVANIA.Views.Gantt.Data.IGanttModel GanttModel {
			get { return InnerControl.GanttModel; }
		}

		[ 
		ViewStateProperty,
		Description("The color of grid lines."),
		Category("Colors"),
		DefaultValue(typeof(Color), "Control")
		]

		public Color GridLineColor {
			get { return InnerControl.GridLineColor; }
			set { InnerControl.GridLineColor = value; }
		}

		[
		ViewStateProperty,
		Description("The style of horizontal grid lines."),
		Category("Appearance"),
		DefaultValue(GridLineStyle.DashDot)
		]

		public GridLineStyle GridLineStyle {
			get { return InnerControl.GridLineStyle; }
			set { InnerControl.GridLineStyle = value; }
		}

		[
		ViewStateProperty,
		Description("The visibility of the horizontal scrollbar."),
		Category("Layout"),
		DefaultValue(ScrollBarVisibility.NotCreated)
		]

		public ScrollBarVisibility HScrollBar {
			get { return InnerControl.HScrollBar; }
			set { InnerControl.HScrollBar = value; }
		}

		/// <summary>
		/// The constructor always hands the base a WinControl, so this cast holds for every
		/// instance.
		/// </summary>
		internal new WinControl InnerControl {
			get { return (WinControl)base.InnerControl; }
		}

		protected override bool IsInteractive {
			// Interactivity follows Enabled; a disabled sheet is reported as non-interactive.
			get { return this.Enabled; }
		}
	
		[
		ViewStateProperty,
		Description("Indicates if the user will handle the painting of gantt sheet rows."),
		DefaultValue(false),
		Category("Behavior")
		]

		public bool OwnerDraw {
			get { return InnerControl.OwnerDraw; }
			set { InnerControl.OwnerDraw = value; }
		}

		/// <summary>
		/// RenderImageMap reads this, so a null controller means no tooltip map.
		/// </summary>
		[
		Bindable(true),
		Description("The row controller."),
		Category("Data"),
		AmbientValue((string)null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]

		public IGanttRowController RowController {
			get { return InnerControl.RowController; }
			set { InnerControl.RowController = value; }
		}

		[
		Browsable(false)
		]

		public int RowCount {
			get { return InnerControl.RowCount; }
		}

		[ 
		ViewStateProperty,
		Description("The background color of selected rows."),
		Category("Colors"),
		DefaultValue(typeof(Color), "Highlight")
		]

		public Color SelectionBackColor {
			get { return InnerControl.SelectionBackColor; }
			set { InnerControl.SelectionBackColor = value; }
		}

		[ 
		ViewStateProperty,
		Description("The foreground color of selected rows."),
		Category("Colors"),
		DefaultValue(typeof(Color), "HighlightText")
		]

		public Color SelectionForeColor {
			get { return InnerControl.SelectionForeColor; }
			set { InnerControl.SelectionForeColor = value; }
		}

		[
		ViewStateProperty,
		Description("Indicates whether selected rows should be painted."),
		Category("Appearance"),
		DefaultValue(true)
		]

		public bool ShowSelectedRows {
			get { return InnerControl.ShowSelectedRows; }
			set { InnerControl.ShowSelectedRows = value; }
		}

		[
		ViewStateProperty,
		Description("Indicates whether tooltips should be displayed on activities."),
		Category("Behavior"),
		DefaultValue(true)
		]

		public bool ShowTooltips {
			get { return _showToolTips; }
			set { _showToolTips = value; }
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]

		public ITimeRange TimeBounds {
			get { return InnerControl.TimeBounds; }
			set { InnerControl.TimeBounds = value; }
		}

		[
		Description("The collection of vertical grids."),
		Category("Appearance"),
		Editor(typeof(QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionEditor), typeof(UITypeEditor)),
		PersistenceMode(PersistenceMode.InnerProperty),
		ViewStateProperty(typeof(HtmlTextCollectionConverter), typeof(string)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		MergableProperty(false)
		]

		public TimeGridCollection TimeGrids {
			get { return InnerControl.TimeGrids; }
		}

		/// <summary>
		/// RefreshProperties.All makes the designer re-read every property after a change, since
		/// other values may depend on this margin.
		/// </summary>
		[
		ViewStateProperty,
		Description("The right and left margin for time scrolling."),
		Category("Behavior"),
		DefaultValue(50),
		RefreshProperties(RefreshProperties.All)
		]

		public int TimeMargin {
			get { return InnerControl.TimeMargin; }
			set { InnerControl.TimeMargin = value; }
		}

		[
		ViewStateProperty,
		Browsable(true),
		Description("Indicates whether the vertical grid should be painted on the nonrow area of the sheet."),
		Category("Appearance"),
		DefaultValue(false)
		]

		public bool VerticalGridToBottom {
			get { return InnerControl.VerticalGridToBottom; }
			set { InnerControl.VerticalGridToBottom = value; }
		}

		[
		ViewStateProperty,
		Description("The visibility of the vertical scrollbar."),
		Category("Layout"),
		DefaultValue(ScrollBarVisibility.NotCreated)
		]

		public ScrollBarVisibility VScrollBar {
			get { return InnerControl.VScrollBar; }
			set { InnerControl.VScrollBar = value; }
		}
		#endregion
	}
}
