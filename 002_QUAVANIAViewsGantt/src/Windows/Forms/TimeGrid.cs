using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// Defines a custom time grid for painting under the calendar days.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[TypeConverter("QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridConverter")]
	[Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridDesigner")]
	abstract public class TimeGrid:Component
	{
		private bool _visible = true;
		private bool _showOnTop;
		private TimeControl _timeControl;

		/// <summary>
		/// Initializes a new instance of type <see cref="TimeGrid"/>.
		/// </summary>
		protected TimeGrid() {}

		internal double GetLocation( DateTime time )
		{
			// -1 means the grid is not yet attached to any control.
			if( _timeControl == null )
				return -1;
			return _timeControl.GetLocation( time );
		}

		protected virtual void OnTimeGridChanged(EventArgs e)
		{
			// The owning control is notified before outside handlers run.
			if( _timeControl != null )
				_timeControl.TimeGridChanged( this );
			if( TimeGridChanged != null )
				TimeGridChanged( this, e );
		}

		/// <summary>
		/// Occurs when the grid changes.
		/// </summary>
		[Description("Occurs when the grid changes.")]
		public event EventHandler TimeGridChanged;

		internal void SetTimeControl( TimeControl value )
		{
			_timeControl = value;
		}

		/// <summary>
		/// Indicates to paint the grid. Paint the grid from left to right or right to left.
		/// </summary>
		abstract protected internal void Paint(Graphics g, RectangleF rect);

		#region Public Properties
		/// <summary>
		/// Indicates whether to paint the grid using right to left layout.
		/// </summary>
		protected bool RightToLeft
		{
			get
			{
				if( _timeControl == null )
					return false;
				return _timeControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			}
		}

		/// <summary>
		/// Indicating whether the grid should be a front grid.
		/// </summary>
		[Description("Indicating whether the grid should be a front grid.")]
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool ShowOnTop
		{
			get { return _showOnTop; }
			set 
			{ 
				// Setting the same value again raises no change, which avoids repainting for no
				// reason.
				if( value != _showOnTop )
				{
					_showOnTop = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets the control associated with the grid
		/// </summary>
		[Browsable( false )]
		public TimeControl TimeControl
		{
			get { return _timeControl; }
		}

		/// <summary>
		/// Indicating whether the grid should be painted.
		/// </summary>
		[Description("Indicating whether the grid should be painted.")]
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set 
			{ 
				if( value != _visible )
				{
					_visible = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}
		#endregion Public Properties
	}

	/// <summary>
	/// Represents a collection of <see cref="TimeGrid"/> objects.
	/// </summary>
	[Serializable()]
	[DesignerSerializer("QUAVANIA.Views.Gantt.Windows.Forms.Design.TimeGridCollectionSerializer", typeof(CodeDomSerializer))]
	public class TimeGridCollection:System.Collections.CollectionBase
	{
		private TimeControl _control;

		internal TimeGridCollection()
		{
			_control = null;
		}

		internal TimeGridCollection( TimeControl timeControl )
		{
			_control = timeControl;
		}

		/// <summary>
		/// Adds a <see cref="TimeGrid"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="TimeGrid"/> to be added.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		public int Add(TimeGrid value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Copies the elements of an array to the end of the collection.
		/// </summary>
		/// <param name="value">An array of type <see cref="TimeGrid"/> containing the objects to add to the collection.</param>
		public void AddRange(TimeGrid[] value)
		{
			foreach( TimeGrid grid in value )
				Add( grid );
		}
		/// <summary>
		/// Adds the contents of another <see cref="TimeGridCollection"/> to the end of the collection.
		/// </summary>
		/// <param name="value">A <see cref="TimeGridCollection"/> containing the objects to add to the collection.</param>
		public void AddRange(TimeGridCollection value)
		{
			foreach( TimeGrid grid in value )
				Add( grid );
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains the specified <see cref="TimeGrid"/>.
		/// </summary>
		/// <param name="value">The <see cref="TimeGrid"/> to locate.</param>
		/// <returns><see langword="true"/> if the <see cref="TimeGrid"/> is contained in the collection;
		/// otherwise, <see langword="false"/>.</returns>
		public bool Contains(TimeGrid value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional <see cref="Array"/>,
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements
		/// copied from the collection.</param>
		/// <param name="index">The index in <var>array</var> at which copying begins.</param>
		public void CopyTo(TimeGrid[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index of a <see cref="TimeGrid"/> in the current collection.
		/// </summary>
		/// <param name="value">The <see cref="TimeGrid"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the passed <see cref="TimeGrid"/> in the collection or -1 if it does not eixst.</returns>
		public int IndexOf( TimeGrid value )
		{
			return List.IndexOf( value );
		}

		/// <summary>
		/// Inserts a <see cref="TimeGrid"/> into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where to insert the item.</param>
		/// <param name="value">The <see cref="TimeGrid"/> to insert into the collection.</param>
		public void Insert(int index, TimeGrid value)
		{
			List.Insert(index, value);
		}

		protected override void OnClear()
		{
			// Every grid is detached before the list is emptied, because CollectionBase does not
			// call OnRemove for a clear.
			foreach( object obj in List )
				((TimeGrid)obj).SetTimeControl( null );
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			OnCollectionChanged( EventArgs.Empty );
		}

		protected virtual void OnCollectionChanged(EventArgs e)
		{
			if( _control != null )
			{
				// A null grid tells the control that the set of grids changed as a whole, not a
				// single grid.
				_control.TimeGridChanged( null );
				_control.Invalidate( );
			}
		}

		protected override void OnInsert(int index, object value)
		{
			((TimeGrid)value).SetTimeControl( _control );
			base.OnInsert (index, value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnCollectionChanged( EventArgs.Empty );
		}

		protected override void OnRemove(int index, object value)
		{
			((TimeGrid)value).SetTimeControl( null );
			base.OnRemove (index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnCollectionChanged( EventArgs.Empty );
		}

		protected override void OnSet(int index, object oldvalue, object newvalue)
		{
			// The base complete hook is called from the pre-set hook, and then the old grid is
			// detached before the new one is attached to this collection's control.
			base.OnSetComplete (index, oldvalue, newvalue);
			((TimeGrid) oldvalue).SetTimeControl( null );
			((TimeGrid) newvalue).SetTimeControl( _control );
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnCollectionChanged( EventArgs.Empty );
		}

		protected override void OnValidate(object value)
		{
			base.OnValidate (value);
			// Every entry must be a TimeGrid, so the casts in the other hooks and in Paint cannot
			// fail. This check also rejects null.
			if( !(value is TimeGrid) )
				throw new InvalidCastException( "Object is not a TimeGrid instance !" );
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		public TimeGrid this[int index]
		{
			get { return (TimeGrid) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Removes the specified <see cref="TimeGrid"/> from the collection.
		/// </summary>
		/// <param name="value">The <see cref="TimeGrid"/> to remove from the collection.</param>
		public void Remove(TimeGrid value)
		{
			List.Remove(value);
		}

		internal void Paint(Graphics g, RectangleF rect, bool showOnTop )
		{
			// An empty area is skipped, which also avoids changing the clip for nothing.
			if( rect.Height == 0 || rect.Width == 0 )
				return;
			// The clip is restored in finally, so grids can paint freely while staying inside
			// rect.
			Region clip = g.Clip;
			g.IntersectClip( rect );
			try
			{
				foreach( TimeGrid grid in List )
				{
					// One call paints only the grids that sit on the layer asked for, either below
					// or above the items. Grids are painted in list order, so later grids cover
					// earlier ones.
					if( grid.Visible && grid.ShowOnTop == showOnTop )
						grid.Paint( g, rect );
				}
			}
			finally
			{
				g.Clip = clip;
			}
		}

		/// <summary>
		/// Synchronizes this scales in this collection with the given grids.
		/// Do a 1:1 scale synchronization, the grids are missing these grids are ignored.
		/// </summary>
		public void Synchronize( TimeGridCollection grids )
		{
			int index1 = 0;
			int index2 = 0;
			while( index1 < Count && index2 < grids.Count )
			{
				// Only DefaultTimeGrid entries take part. Other grids are skipped on both sides,
				// and the n-th DefaultTimeGrid here takes the scale of the n-th one in grids.
				// Surplus grids on either side are left unchanged.
				while( index1 < Count && !(this[index1] is DefaultTimeGrid) )
					index1++;
				if( index1 == Count )
					break;
				while( index2 < grids.Count && !(grids[index2] is DefaultTimeGrid) )
					index2++;
				if( index2 == grids.Count )
					return;
				DefaultTimeGrid dest = (DefaultTimeGrid)this[index1];
				DefaultTimeGrid src = ((DefaultTimeGrid)grids[index2]);
				// A source without a named time unit is copied by its raw unit duration instead.
				if( src.TimeUnit == TimeUnit.None )
					dest.SetUnitDuration( src.UnitDuration, src.Steps );
				else
					dest.SetTimeUnit( src.TimeUnit, src.Steps );
				index1++;
				index2++;
			}
		}

		/// <summary>
		/// Synchronizes this scales in this collection with the given rows.
		/// Do a 1:1 scale synchronization, the grids are missing these grids are ignored.
		/// </summary>
		public void Synchronize( TimeScaleRowCollection rows )
		{
			int index = 0;
			// The rows are walked from last to first, while the grids are walked from first to
			// last. So the first DefaultTimeGrid takes the last row's scale, the second takes the
			// row before it, and so on.
			for( int index2 = rows.Count-1; index < Count && index2 >= 0; index++, index2-- )
			{
				for( ; index < Count && !(this[index] is DefaultTimeGrid); index++)
					;
				if( index == Count )
					return;
				if( rows[index2].TimeUnit == TimeUnit.None )
					((DefaultTimeGrid)this[index]).SetUnitDuration( rows[index2].UnitDuration, rows[index2].Steps );
				else
					((DefaultTimeGrid)this[index]).SetTimeUnit( rows[index2].TimeUnit, rows[index2].Steps );
			}
		}
	}

	/// <summary>
	/// Defines a time grid which paints times falling outside the given time range.
	/// </summary>
	public class TimeRangeGrid:TimeGrid
	{
		private Color _backColor;
		private Color _foreColor;
		private HatchStyle _hatchStyle;
		private bool _paintInside;
		private ITimeRange _timeRange;
		private bool _useHatch;

		/// <summary>
		/// Initialize a new instance of <see cref="TimeRangeGrid"/>.
		/// </summary>
		public TimeRangeGrid():this( new TimeRange() )
		{
		}

		/// <summary>
		/// Initialize a new instance of <see cref="TimeRangeGrid"/>.
		/// </summary>
		public TimeRangeGrid(DateTimeInterval interval):this( new TimeRange(interval) )
		{
		}

		/// <summary>
		/// Initialize a new instance of <see cref="TimeRangeGrid"/>.
		/// </summary>
		public TimeRangeGrid(ITimeRange timeRange)
		{
			_foreColor = SystemColors.ControlDark;
			_backColor = Color.Transparent;
			_hatchStyle = HatchStyle.Percent25;
			_useHatch = true;
			_paintInside = true;
			_timeRange = timeRange;
			if( _timeRange != null )
				_timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler( TimeRangeChanged );
		}

		/// <summary>
		/// Indicates to paint the grid from left to right or right to left.
		/// </summary>
		protected internal override void Paint(Graphics g, RectangleF rect)
		{
			Color color = _foreColor;

			Brush brush;
			if( !_useHatch )
				brush = new SolidBrush( color );
			else
				brush = new HatchBrush( _hatchStyle, _foreColor, _backColor ); ;
			// The previous rendering origin is saved here and put back in the finally block, so
			// later painting on the same Graphics is not shifted by this grid.
			Point origin = g.RenderingOrigin;
			if( brush is HatchBrush )
			{ // Set the origin when using hatch brush
				// Both offsets are reduced modulo 8, the repeat width of a GDI+ hatch pattern, so
				// the hatch stays fixed to the timeline rather than to the visible rectangle. For
				// example, a reference date at -1234.7 floors to -1235, which leaves -3 in C#, so
				// the pattern shifts when the chart scrolls and still lines up with earlier
				// paints.
				int x  = (int)( (long)Math.Floor( TimeControl.GetLocation( TimeControl.ReferenceDate ) ) % 8 );
				// The vertical offset is negated so the hatch moves up together with the rows as
				// the chart scrolls down.
				int y  = ( -TimeControl.VerticalOffset % 8 );
				g.RenderingOrigin = new Point( x, y );
			}
			// The bounds come from TimeControl. Paint runs only for grids inside a collection
			// bound to a control, because TimeControl is dereferenced without a null check.
			RectangleF bounds = TimeControl.GetIntervalBounds( _timeRange.TimeInterval );
			try
			{
				if( _paintInside )
				{ // If painting inside the range
					// This intersects the range with rect. When they do not overlap, x1 >= x2 and
					// nothing is drawn.
					float x1 = Math.Max( bounds.X, rect.X );
					float x2 = Math.Min( bounds.Right, rect.Right );
					if( x1 < x2 )
						g.FillRectangle( brush, x1, rect.Top, x2 - x1, rect.Height );
				}
				else
				{ // Painting outside the time range
					// Painting outside the range fills the parts of rect to the left and right of
					// bounds. When bounds starts left of rect, only the part right of bounds.Right
					// can need filling. If bounds also ends left of rect.X, that part is the whole
					// of rect.
					if( bounds.X > rect.X )
					{ // Bounds starts after the rectangle
						if( bounds.Right > rect.Right )
						{ // Bounds ends after the rectangle right edge
							// Min is used because the range may begin past the right edge of rect.
							// In that case the whole of rect is filled.
							g.FillRectangle( brush, rect.X, rect.Top, Math.Min( bounds.X, rect.Right ) - rect.X, rect.Height );
						}
						else
						{ // Bounds ends inside the rectangle
							// Both sides are filled here. If bounds ends exactly at rect.Right,
							// the second fill has zero width.
							g.FillRectangle( brush, rect.X, rect.Top, bounds.X - rect.X, rect.Height );
							g.FillRectangle( brush, bounds.Right, rect.Top, rect.Right - bounds.Right, rect.Height );
						}
					}
					else
					{
						float x1 = Math.Max( bounds.Right, rect.X );
						g.FillRectangle( brush, x1, rect.Top, rect.Right - x1, rect.Height );
					}
				}
			}
			finally
			{
				// The brush is created on each paint, so it must be disposed even when a fill
				// throws.
				brush.Dispose();
				g.RenderingOrigin = origin;
			}
		}

		private void TimeRangeChanged(object sender, TimeRangeChangeEventArgs args)
		{
			OnTimeGridChanged( EventArgs.Empty );
		}

		#region Public Properties
		/// <summary>
		/// The background color of nonworking time areas.
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( typeof( Color ), "Transparent" )]
		[Description( "The background color of nonworking time areas." )]
		[Localizable( true )]
		public Color BackColor
		{
			get { return _backColor; }
			set 
			{ 
				if( _backColor != value )
				{
					_backColor = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Indicates the end of the grid time range.
		/// </summary>
		[Description("The end time of the grid time range.")]
		public DateTime EndTime
		{
			get { return _timeRange.EndTime; }
			set { _timeRange.EndTime = value; }
		}

		/// <summary>
		/// The foreground color of the grid.
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( typeof( Color ), "ControlDark" )]
		[Description( "The foreground color of the grid." )]
		[Localizable( true )]
		public Color ForeColor
		{
			get { return _foreColor; }
			set 
			{ 
				if( _foreColor != value )
				{
					_foreColor = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// The hatch style that will be used when painting the time shading.
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( HatchStyle.Percent25 )]
		[Description( "The hatch style for the grid." )]
		[Localizable( true )]
		public HatchStyle HatchStyle
		{
			get { return _hatchStyle; }
			set 
			{ 
				if( value != _hatchStyle )
				{
					_hatchStyle = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// If set too true, nonworking time is painted between TimeRangeStart and TimeRangeEnd,  <br/>
		/// else it is painted outside the range TimeRangeStart to TimeRangeEnd.
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( true )]
		[Description( "Indicates whether to paint the grid inside or outside the grid time range." )]
		[Localizable( true )]
		public bool PaintInside
		{
			get { return _paintInside; }
			set 
			{ 
				if( _paintInside != value )
				{
					_paintInside = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Indicates the start of the grid time range.
		/// </summary>
		[Description("The start time of the grid time range.")]
		public DateTime StartTime
		{
			get { return _timeRange.StartTime; }
			set { _timeRange.StartTime = value; }
		}
	
		/// <summary>
		/// Gets or sets the time range for the grid.
		/// </summary>
		[Browsable( false )]
		public ITimeRange TimeRange
		{
			get { return _timeRange; }
			set 
			{
				// Null is rejected here. The constructors, however, store their argument without
				// this check.
				if( value == null )
					throw new ArgumentNullException( "value" );

				if( value != _timeRange )
				{
					// The handler moves from the old range to the new one, so changes to the new
					// range repaint this grid and the old range no longer holds it.
					if( _timeRange != null )
						_timeRange.TimeRangeChanged -= new TimeRangeChangeEventHandler( TimeRangeChanged );
					_timeRange = value;
					if( _timeRange != null )
						_timeRange.TimeRangeChanged += new TimeRangeChangeEventHandler( TimeRangeChanged );
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// If this value is set, the nonworking time is painted with hatched background. <br/>
		/// The HatchStyle property value is used. <br/>
		/// If this value is not set, the nonworking time is painted with a solid color. The foreground color is used in this case.
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( true )]
		[Description( "Indicates whether to paint the grid using a hatch brush." )]
		[Localizable( true )]
		public bool UseHatch
		{
			get { return _useHatch; }
			set 
			{ 
				if( _useHatch != value )
				{
					_useHatch = value;
					OnTimeGridChanged( EventArgs.Empty );
				}
			}
		}

		#endregion Public Properties
	}
}
