using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows.Forms;

using QUAVANIA.Views.Internal;
using QUAVANIA.Views.Web.UI;
using QUAVANIA.Views.Gantt.Windows.Forms;

namespace QUAVANIA.Views.Gantt.Web.UI
{
	/// <summary>
	/// The base class of all time related controls in the Gantt library.
	/// </summary>
	[
		DefaultProperty("TimeLine"),
		Designer("QUAVANIA.Views.Gantt.Web.UI.Design.TimeControlDesigner"),
		DefaultEvent("TimeLineChanged"),
	]
	public abstract class TimeControl : ImageControl, ITimeScrollable, ITimeLine
	{
		protected TimeControl(QUAVANIA.Views.Gantt.Windows.Forms.TimeControl timeControl)
		{
			this._innerControl = timeControl;

			// The web control draws its own border, so the inner control draws none to avoid a
			// doubled frame in the image.
			_innerControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
			
			_innerControl.TimeLineChanging += new TimeLineChangeEventHandler(TimeLineIsChanging);
			_innerControl.TimeLineChanged += new TimeLineChangeEventHandler(TimeLineHasChanged);

			_innerControl.VisibleWidthChanged += new EventHandler(VisibleWidthHasChanged);
			_innerControl.VisibleDurationChanged += new EventHandler(VisibleDurationHasChanged);
			_innerControl.TimeRectangleChanged += new EventHandler(TimeRectangleHasChanged);

			// Make sure the InnerControl is initialized BEFORE
			// we call OnInit if the control is
			// not trackingviewstate. Otherwise if we are tracking it
			// then wait until LoadViewState to set the initializing flag
			// to false.
			_innerControl.BeginInit();
		}

		public override void Dispose()
		{
			// Handlers are removed before the inner control is disposed so a late change event
			// cannot reach a disposed web control.
			_innerControl.TimeLineChanging -= new TimeLineChangeEventHandler(TimeLineIsChanging);
			_innerControl.TimeLineChanged -= new TimeLineChangeEventHandler(TimeLineHasChanged);

			_innerControl.VisibleWidthChanged -= new EventHandler(VisibleWidthHasChanged);
			_innerControl.VisibleDurationChanged -= new EventHandler(VisibleDurationHasChanged);
			_innerControl.TimeRectangleChanged -= new EventHandler(TimeRectangleHasChanged);

			base.Dispose();

			// This control owns the inner desktop control it was built with and disposes it last.
			_innerControl.Dispose();
		}

		/// <summary>
		/// Scroll the visible time left.
		/// </summary>
		public void ScrollLeft()
		{
			InnerControl.ScrollLeft();
		}

		/// <summary>
		/// Scroll the visible time right.
		/// </summary>
		public void ScrollRight()
		{
			InnerControl.ScrollRight();
		}

		/// <summary>
		/// Zoom the visible time in.
		/// </summary>
		public void ZoomIn()
		{
			InnerControl.ZoomIn();
		}

		/// <summary>
		/// Zoom the visible time out.
		/// </summary>
		public void ZoomOut()
		{
			InnerControl.ZoomOut();
		}

		#region Time related methods

		/// <summary>
		/// Computes the x-coordinate of the specified time.
		/// </summary>
		/// <param name="time"> The time in the time line from which to compute the coordinate.</param>
		/// <returns> The x-coordinate of the time.</returns>
		public double GetLocation(DateTime time)
		{
			return InnerControl.GetLocation(time);
		}

		/// <summary>
		/// Computes the distance units between two times of the time line.
		/// </summary>
		/// <param name="startTime"> The starting time.</param>
		/// <param name="endTime"> The ending time.</param>
		/// <returns> The number of units.</returns>
		public double GetUnits(DateTime startTime, DateTime endTime)
		{
			return InnerControl.GetUnits(startTime, endTime);
		}

		/// <summary>
		/// Computes the time corresponding to the specified x-coordinate.
		/// </summary>
		/// <param name="x"> The x-coordinate to look for.</param>
		/// <returns> The corresponding time.</returns>
		public DateTime GetTime(int x)
		{
			return InnerControl.GetTime(x);
		}

		/// <summary>
		/// Computes the time corresponding to the displacement in units with
		/// respect to a reference time.
		/// </summary>
		/// <param name="units"> The displacement in units.</param>
		/// <param name="reference"> The reference time.</param>
		/// <returns> The computed time.</returns>
		public DateTime GetTime(DateTime reference, double units)
		{
			return InnerControl.GetTime(reference, units);
		}

		/// <summary>
		/// Computes the time interval that separates the two specified times.
		/// </summary>
		/// <param name="startTime"> The starting time.</param>
		/// <param name="endTime"> The ending time.</param>
		/// <returns> The computed width respecting the scale of this time scale.</returns>
		public float GetSizeOf(DateTime startTime, DateTime endTime)
		{
			return InnerControl.GetSizeOf(startTime, endTime);
		}

		/// <summary>
		/// Computes the time interval that separates the start and end time of the specified DateTimeInterval.
		/// </summary>
		/// <param name="interval"> The date interval.</param>
		/// <returns> The computed width respecting the scale of this time scale.</returns>
		public float GetSizeOf(DateTimeInterval interval)
		{
			return InnerControl.GetSizeOf(interval);
		}

		/// <summary>
		/// Retrieves the rectangle that encloses the interval.
		/// </summary>
		/// <param name="startTime"> The starting time.</param>
		/// <param name="endTime"> The ending time.</param>
		/// <returns> The rectangle enclosing the interval between <paramref name="startTime"/> and <paramref name="endTime"/>.</returns>
		public RectangleF GetIntervalBounds(DateTime startTime, DateTime endTime)
		{
			return InnerControl.GetIntervalBounds(startTime, endTime);
		}

		/// <summary>
		/// Retrieves the rectangle that encloses the interval.
		/// </summary>
		/// <param name="interval"> The time interval for which the bounds must be obtained.</param>
		/// <returns> The rectangle enclosing the interval.</returns>
		public RectangleF GetIntervalBounds(DateTimeInterval interval)
		{
			return InnerControl.GetIntervalBounds(interval);
		}

		#endregion

		public void EnsureVisible(DateTime time)
		{
			InnerControl.EnsureVisible(time);
		}

		public void SetTimeInterval(DateTime startTime, DateTime endTime)
		{
			InnerControl.SetTimeInterval(startTime, endTime);
		}

		public void SetTimeInterval(DateTime startTime, DateTime endTime, float width)
		{
			InnerControl.SetTimeInterval(startTime, endTime, width);
		}

		#region ITimeLine Members

		double ITimeLine.GetSizeOf(TimeSpan duration)
		{
			return ((ITimeLine)InnerControl).GetSizeOf(duration);
		}

		DateTime ITimeLine.GetNextTime(DateTime time)
		{
			return ((ITimeLine)InnerControl).GetNextTime(time);
		}

		DateTime ITimeLine.GetPreviousTime(DateTime time)
		{
			return ((ITimeLine)InnerControl).GetPreviousTime(time);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Restores view-state information from a previous call to the SaveViewState method.
		/// </summary>
		/// <param name="savedState"> The saved state.</param>
		protected override void LoadViewState(Object savedState)
		{
			base.LoadViewState(savedState);

			// Only ends init if OnInit did not already do so, which happens on a postback with
			// view state enabled.
			if (InnerControl.IsInitializing)
			{
				InnerControl.EndInit();
			}
		}

		/// <summary>
		/// Raises the Init event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// If the control is trackingviewstate then wait
			// to call EndInit until we finish loading view state
			// because that might change properties such as
			// VisibleDuration
			if (!this.EnableViewState || this.Page == null || !this.Page.IsPostBack)
			{
				// On a first request, or with view state off, no LoadViewState call will follow,
				// so init must end here or it would stay open.
				InnerControl.EndInit();
			}

			base.OnInit(e);
		}

		/// <summary>
		/// Raises the Load event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// In ASP.NET 2.0 Load happens after LoadViewState
			// In ASP.NET 1.1 Load happens before LoadViewState so we
			// need to reset this value after LoadViewState
			if (this.EnableViewState)
			{
				// Reapplied after view state is restored, so the duration is not lost when Load
				// runs before LoadViewState.
				object visibleDuration = ViewState["VisibleDuration"];

				if (visibleDuration != null)
					VisibleDuration = (TimeSpan)visibleDuration;
			}

			base.OnLoad(e);
		}

		/// <summary>
		/// Generates the image for the control.
		/// </summary>
		protected override void GenerateImageURL()
		{
			try
			{
				// Any failure while drawing is turned into an error message on the page instead of
				// failing the whole request.
				base.Image = this.InnerControl.ToImage();
				base.GenerateImageURL();
			}
			catch(Exception exception)
			{
				base.SetErrorMessage(exception.ToString());
			}
		}

		#endregion

		#region Time Line Related

		internal bool ShouldSerializeFirstVisibleTime()
		{
			// These ShouldSerialize and Reset methods defer to the inner control's property
			// descriptors, so designer serialization follows the inner control's default values.
			return TypeDescriptor.GetProperties(InnerControl)["FirstVisibleTime"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeVisibleDuration()
		{
			return TypeDescriptor.GetProperties(InnerControl)["VisibleDuration"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeReferenceDate()
		{
			return TypeDescriptor.GetProperties(InnerControl)["ReferenceDate"].ShouldSerializeValue(InnerControl);
		}

		private void ResetReferenceDate()
		{
			TypeDescriptor.GetProperties(InnerControl)["ReferenceDate"].ResetValue(InnerControl);
		}

		private bool ShouldSerializeBackgroundColor()
		{
			return TypeDescriptor.GetProperties(InnerControl)["BackgroundColor"].ShouldSerializeValue(InnerControl);
		}

		private bool ShouldSerializeTextFont()
		{
			return TypeDescriptor.GetProperties(InnerControl)["Font"].ShouldSerializeValue(InnerControl);
		}

		#endregion

		#region UI Control Events Forwarding

		private void TimeRectangleHasChanged(object sender, EventArgs e)
		{
			// Change events are not forwarded while initializing, so page handlers do not see the
			// intermediate states of restoring properties.
			if (!InnerControl.IsInitializing && TimeRectangleChanged != null)
				TimeRectangleChanged(this, e);
		}

		private void TimeLineIsChanging(object sender, TimeLineChangeEventArgs e)
		{
			if (!InnerControl.IsInitializing && TimeLineChanging != null)
				TimeLineChanging(this, e);
		}

		private void TimeLineHasChanged(object sender, TimeLineChangeEventArgs e)
		{
			if (!InnerControl.IsInitializing && TimeLineChanged != null)
				TimeLineChanged(this, e);
		}

		private void VisibleDurationHasChanged(object sender, EventArgs e)
		{
			if (!InnerControl.IsInitializing && VisibleDurationChanged != null)
				VisibleDurationChanged(this, e);
		}

		private void VisibleWidthHasChanged(object sender, EventArgs e)
		{
			if (!InnerControl.IsInitializing && VisibleWidthChanged != null)
				VisibleWidthChanged(this, e);
		}

		/// <summary>
		/// Occurs when the rectangle displaying time related information has changed.
		/// </summary>
		[
			Category("Time"),
			Description("Occurs when the rectangle displaying time related information has changed.")
		]
		public event EventHandler TimeRectangleChanged;

		/// <summary>
		/// Occurs when the time line is changing.
		/// </summary>
		[
			Category("Time"),
			Description("Occurs when the time line is changing.")
		]
		public event TimeLineChangeEventHandler TimeLineChanging;

		/// <summary>
		/// Occurs when the time line has changed.
		/// </summary>
		[
			Category("Time"),
			Description("Occurs when the time line has changed.")
		]
		public event TimeLineChangeEventHandler TimeLineChanged;

		/// <summary>
		/// Occurs when the visible time duration has changed.
		/// </summary>
		[
			Category("Time"),
			Description("Occurs when the visible time duration has changed.")
		]
		public event EventHandler VisibleDurationChanged;

		/// <summary>
		/// Occurs when the visible width has changed.
		/// </summary>
		[
			Category("Time"),
			Description("Occurs when the visible width has changed.")
		]
		public event EventHandler VisibleWidthChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the font to be displayed.
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false)
		]
		public override FontInfo Font
		{
			get { return base.Font; }
		}

		/// <summary>
		/// Gets or sets the font used to draw text.
		/// </summary>
		[
			Category("Appearance"),
			Description("The font used to draw text."),
			AmbientValue(null),
			ViewStateProperty
		]
		public Font TextFont
		{
			get{ return InnerControl.Font; }
			set { InnerControl.Font = value; }
		}

		/// <summary>
		/// Gets or sets the height of the control.
		/// </summary>
		[ViewStateProperty]
		public override Unit Height
		{
			get
			{
				// Size is always reported in pixels from the inner control; units other than
				// pixels are read as a raw number of pixels in the setter.
				return Unit.Pixel(InnerControl.Height);
			}
			set
			{
				// The inner control may adjust the value, so the base size is copied back from it
				// afterwards to keep both in agreement.
				InnerControl.Height = (int) value.Value;
				base.Height = (Unit) InnerControl.Height;
			}
		}

		/// <summary>
		/// Gets or sets the width of the control.
		/// </summary>
		[ViewStateProperty]
		public override Unit Width
		{
			get
			{
				return Unit.Pixel(InnerControl.Width);
			}
			set
			{
				InnerControl.Width = (int) value.Value;
				base.Width = (Unit) InnerControl.Width;
			}
		}

		/// <summary>
		/// Gets or sets the background color for the control.
		/// </summary>
		[
			Category("Colors"),
			ViewStateProperty,
			DefaultValue(typeof(Color), "Control")
		]
		public override Color BackColor
		{
			get { return InnerControl.BackColor; }
			set { InnerControl.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		[
			Category("Colors"),
			ViewStateProperty,
			DefaultValue(typeof(Color), "ControlText")
		]
		public override Color ForeColor
		{
			get { return InnerControl.ForeColor; }
			set { InnerControl.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the border color of the control.
		/// </summary>
		[
			Category("Colors")
		]
		public override Color BorderColor
		{
			get { return base.BorderColor; }
			set { base.BorderColor= value; }
		}

		/// <summary>
		/// Gets or sets the color of the non-time rectangle area of the control.
		/// </summary>
		[
			Category("Colors"),
			Description("The color of the nontime rectangle area of the control."),
			AmbientValue(typeof(Color), ""),
			ViewStateProperty
		]
		public virtual Color BackgroundColor
		{
			get { return InnerControl.BackgroundColor; }
			set { InnerControl.BackgroundColor = value; }
		}

		/// <summary>
		/// Gets or sets the visible duration of the control.
		/// </summary>
		[
			ViewStateProperty,
			Category("Time"),
			Description("The visible duration of the control.")
		]
		public TimeSpan VisibleDuration
		{
			get { return InnerControl.VisibleDuration; }
			set { InnerControl.VisibleDuration = value; }
		}

		/// <summary>
		/// Gets or sets the visible time interval displayed in the control.
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Browsable(false)
		]
		public DateTimeInterval VisibleTimeInterval
		{
			get { return InnerControl.VisibleTimeInterval; }
			set { InnerControl.VisibleTimeInterval= value; }
		}

		/// <summary>
		/// Gets or sets the first visible time of the control.
		/// </summary>
		[
			ViewStateProperty,
			Category("Time"),
			Description("The first visible time of the control.")
		]
		public virtual DateTime FirstVisibleTime
		{
			get { return InnerControl.FirstVisibleTime; }
			set { InnerControl.FirstVisibleTime= value; }
		}

		/// <summary>
		/// Gets or sets the last visible time for the control.
		/// </summary>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Category("Time"),
			Description("The last visible time for the control."),
			RefreshProperties(RefreshProperties.All)
		]
		public DateTime LastVisibleTime
		{
			get { return InnerControl.LastVisibleTime; }
			set { InnerControl.LastVisibleTime = value; }
		}

		/// <summary>
		/// Gets or sets a date used as a reference to compute date intervals.
		/// </summary>
		[
			ViewStateProperty,
			Category("Time"),
			Description("A date used as a reference to compute date intervals.")
		]
		public DateTime ReferenceDate
		{
			get { return InnerControl.ReferenceDate; }
			set { InnerControl.ReferenceDate = value; }
		}

		/// <summary>
		/// Gets or sets the time controller for the control.
		/// </summary>
		[
			Bindable(true),
			Category("Data"),
			Description("The time controller for the control."),
			RefreshProperties(RefreshProperties.All),
			AmbientValue(null),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ITimeLine TimeLine
		{
			get { return InnerControl.TimeLine; }
			set 
			{
				// Cycle checking runs only at design time; at run time the value is passed through
				// unchecked.
				if (Site != null && Site.DesignMode)
					QUAVANIA.Views.Gantt.Windows.Forms.TimeControl.CheckForTimeLineCycles(this, value);

				InnerControl.TimeLine= value; 
			}
		}

		[Browsable(false)]
		public virtual Rectangle TimeRectangle
		{
			get { return InnerControl.TimeRectangle; }
		}
		/// <summary>
		/// Gets or sets the margins of the time rectangle.
		/// </summary>
		[
			Category("Appearance"),
			Description("The margins of the time rectangle."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
			TypeConverter(typeof(QUAVANIA.Views.Gantt.Windows.Forms.TimeControl.MarginsConverter)),
			ViewStateProperty
		]
		public QUAVANIA.Views.Gantt.Windows.Forms.TimeControl.Margins TimeMargins
		{
			get { return InnerControl.TimeMargins; }
		}

		bool ITimeLine.IsLinear
		{
			get { return ((ITimeLine)InnerControl).IsLinear; }
		}

		bool ITimeLine.Adjusting
		{
			get { return ((ITimeLine)InnerControl).Adjusting; }
			set { ((ITimeLine)InnerControl).Adjusting= value; }
		}

		int ITimeScrollable.VisibleWidth
		{
			get { return ((ITimeScrollable)InnerControl).VisibleWidth; }
		}

		internal QUAVANIA.Views.Gantt.Windows.Forms.TimeControl InnerControl
		{
			get
			{
				// Creating the handle on first access ensures the desktop control can lay out and
				// measure before any property is read or the image is drawn.
				if( !_innerControl.IsHandleCreated )
				{
					_innerControl.CreateControl();
				}

				return _innerControl;
			}
		}

		#endregion

		#region Fields

		private QUAVANIA.Views.Gantt.Windows.Forms.TimeControl _innerControl;

		#endregion
	}
}
