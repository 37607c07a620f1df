/*
 * Draws a resource's load over time as a stepped bar chart, with a vertical scale of percentages
 * or plain units on one side and the time area on the other. On each paint, the resource's
 * reservations in the visible time span are folded into a sorted step function held by the nested
 * point list. The scale's row count and step size are derived from that function's peak. The
 * horizontal grid, time grids, bars, the two-pixel MaxUnits line, date indicators and the scale
 * with a small legend are then drawn in that order. The resource is either set directly or
 * resolved lazily from the model by identifier, and model change events trigger repaints. Three
 * bit flags cache the time rectangle, the scale box and the step unit; layout changes clear them
 * so the next read recomputes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Security.Permissions;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using QUAVANIA.Views;
using QUAVANIA.Views.Internal.Drawing;
using QUAVANIA.Views.Windows.Forms;
using QUAVANIA.Views.Gantt.Data;

using QUAVANIA.Views.Gantt.Windows.Forms.Design;

namespace QUAVANIA.Views.Gantt.Windows.Forms
{

    /// <summary>
    /// Represents the load of a resource in time.
    /// </summary>
    /// <remarks>
    /// <para>The maximum load, the equivalent of 100% load, is the capacity of the resource. This value is read through the corresponding property of the resource.</para>
    /// <para>As the grid area only displays date and time, you resource has to return the reservations through this class. You can also define style elements like <see cref="TimeControl.WorkingTimes"/> to impact the rendering.</para>
    /// </remarks> 
    [Designer("QUAVANIA.Views.Gantt.Windows.Forms.Design.LoadChartDesigner")]
    [Description("Displays the load of a resource along the time.")]
    [DefaultProperty("GanttModel")]
    public class LoadChart : TimeControl
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LoadChart"/> class.
        /// </summary>
        public LoadChart():base(null)
        {
            // An empty identifier means no lazy lookup happens in the Resource getter, because
            // that getter requires a non-empty ID before calling FindResource.
            _resID = string.Empty;
            _stepUnit = 1;
            _nbStep = 1;
            _updateScale = true;
            // The default MaxScaleValue of 1 only takes effect once AutoScaleUpdate is turned off;
            // GetChartRows ignores it while auto scaling is on.
            _maxScaleValue = 1;
            // The vertical margin is split in half above and below, both in ScaleBBox and in
            // TimeRectangle; with 2, each side gets 1 pixel.
            _scaleMargin = 2;
            // Only the width of this box is kept across recomputations: 45 pixels is the default
            // scale width, which is also the value of ChartPosition. Position and height are
            // refilled from ClientRectangle by the ScaleBBox getter.
            _scaleBBox  = new Rectangle(0,0,45,0);
            _timeRectangle = Rectangle.Empty;
            // The value -1 means "not set": the UseCompatibleTextRendering getter then falls back
            // to DrawUtil.UseCompatibleTextRenderingDefault.
            _useCompatibleTextRendering = -1;
            _timeIndicators = new DateIndicatorCollection(this);
            _grids = new TimeGridCollection(this);

            // The flag is cleared after the default grids are added, so that only later edits make
            // ShouldSerializeTimeGrids return true.
            CreateDefaultGrids();
            _gridsModified = false;
            _gridLineStyle = GridLineStyle.Solid;
            InitColors();
        }

        #region Nested Types
        /// <summary>
        /// Growable pair of parallel coordinate arrays with a separate count, so capacity can
        /// exceed the number of used points. LoadChart uses it as a step function: X holds tick
        /// values sorted ascending, and each Y is the load from that X until the next point. The
        /// last point always carries load 0.
        /// </summary>
        private class DoublePoints
        {
            /// <summary>
            /// Tolerance used by ToInt so values a hair below an integer, such as 2.9999995, still
            /// truncate to that integer.
            /// </summary>
            private static double COORD_EPSILON = 0.000001d; // precision for coordinates
            private int _count;
            private double[] _xValues;
            private double[] _yValues;

            /// <summary>
            /// Shared empty array used by the parameterless constructor; the array overload of Add
            /// checks for it and allocates fresh arrays instead of writing into it.
            /// </summary>
            private static double[] NULL_ARRAY = new double[0];

            public DoublePoints()
                : this(0, NULL_ARRAY, NULL_ARRAY)
            {
            }

            /// <summary>
            /// Preallocates capacity for count points but starts with none in use; GetDoublePoints
            /// starts from capacity 0 and relies on the growing Add overloads.
            /// </summary>
            public DoublePoints( int count )
            {
                _count = 0;
                _xValues = new double[count];
                _yValues = new double[count];
            }

            public DoublePoints( double x, double y )
                : this( 1 )
            {
                Add( x, y );
            }

            /// <summary>
            /// Adopts the given arrays as storage without copying them, with count as the number of
            /// used entries.
            /// </summary>
            public DoublePoints( int count, double[] xValues, double[] yValues )
            {
                _xValues = xValues;
                _yValues = yValues;
                _count = count;
            }

            public void Add( DoublePoints pts )
            {
                Add( pts.XValues, pts.YValues, pts.Count );
            }

            /// <summary>
            /// When the arrays are full, the point is routed through the array overload, which
            /// grows storage by exactly one slot. Otherwise it is written in place and the count
            /// advances.
            /// </summary>
            public virtual void Add( double x, double y )
            {
                if( _xValues.Length == _count || _yValues.Length == _count )
                    Add( new double[] { x }, new double[] { y }, 1 );
                else
                {
                    _xValues[_count] = x; _yValues[_count++] = y;
                }
            }

            /// <summary>
            /// Appends the first count entries of x and y. Storage grows to exactly the new total
            /// when too small, after copying the existing values. x.CopyTo copies the whole source
            /// array, so x and y are expected to hold exactly count entries, as every caller in
            /// this file passes.
            /// </summary>
            public virtual void Add( double[] x, double[] y, int count )
            {
                int size = _count + count;
                if( _xValues != NULL_ARRAY )
                {
                    // if not enough space is available, increase size
                    if( size > _xValues.Length )
                    {
                        double[] tmp = new double[size];
                        _xValues.CopyTo( tmp, 0 );
                        _xValues = tmp;
                    }
                    if( size > _yValues.Length )
                    {
                        double[] tmp = new double[size];
                        _yValues.CopyTo( tmp, 0 );
                        _yValues = tmp;
                    }
                }
                else
                {
                    // Coming from the shared empty array, fresh arrays of exactly count slots are
                    // allocated. The existing count is 0 in that case, so the following copy
                    // starts at index 0.
                    _xValues = new double[count];
                    _yValues = new double[count];
                }
                x.CopyTo( _xValues, _count );
                y.CopyTo( _yValues, _count );
                _count = size;
            }
    
            /// <summary>
            /// Inserts count points before insertIdx, shifting the tail up; insertIdx equal to the
            /// count is a plain append. The old X values are saved into a temporary array first
            /// because the tail is overwritten while shifting. For example, inserting (5,3) at
            /// index 1 into (0,1),(10,0) gives (0,1),(5,3),(10,0).
            /// </summary>
            public virtual void Add(int insertIdx, double[] x, double[] y, int count)
            {
                if (insertIdx < 0 || insertIdx > _count)
                    throw new IndexOutOfRangeException("Insertion index out of bounds");
                if (insertIdx == _count)
                    Add(x, y, count);
                else
                {
                    int size = _count + count;
                    // save the current values
                    double[] current = new double[_count];
                    _xValues.CopyTo(current, 0);
                    // is enough space available?
                    if (size > _xValues.Length)
                    {
                        // A new, larger array is allocated; only the prefix before insertIdx is
                        // copied here, because the new points and the shifted tail are written by
                        // the loops below.
                        _xValues = new double[size];
                        // copy preceding values
                        if (insertIdx > 0)
                            for (int i = 0; i < insertIdx; i++)
                                _xValues[i] = current[i];
                    }
                    // insert new values
                    for (int i = 0; i < count; i++)
                        _xValues[insertIdx + i] = x[i];
                    // insert past values
                    for (int i = 0; i < _count - insertIdx; i++)
                        _xValues[insertIdx + count + i] = current[insertIdx + i];

                    // Y values get the same treatment; the temporary array has exactly the old
                    // count of slots, so it can hold the Y prefix and tail as well.
                    _yValues.CopyTo(current, 0); //reuse the temporary array
                    // same for y coordinates
                    if (size > _yValues.Length)
                    {
                        _yValues = new double[size];
                        if (insertIdx > 0)
                            for (int i = 0; i < insertIdx; i++)
                                _yValues[i] = current[i];
                    }
                    for (int i = 0; i < count; i++)
                        _yValues[insertIdx + i] = y[i];
                    for (int i = 0; i < _count - insertIdx; i++)
                        _yValues[insertIdx + count + i] = current[insertIdx + i];
                    _count = size;
                }
            }

            public double GetX( int i )
            {
                return _xValues[i];
            }

            /// <summary>
            /// Truncates the X coordinate to an int via ToInt, tolerating floating-point error near
            /// whole numbers.
            /// </summary>
            public int GetXFloor( int i )
            {
                return ToInt( _xValues[i] );
            }

            public double[] GetXValues()
            { 
                return _xValues;
            }

            public double GetY( int i )
            {
                return _yValues[i];
            }

            public int GetYFloor( int i )
            {
                return ToInt( _yValues[i] );
            }

            public double[] GetYValues()
            { 
                return _yValues;
            }

            /// <summary>
            /// Removes count points starting at start by copying the later points down over them;
            /// capacity is kept. A non-positive count or a range past the used points throws
            /// IndexOutOfRangeException.
            /// </summary>
            public virtual void Remove( int start, int count )
            {
                if( count <= 0 )
                    throw new IndexOutOfRangeException( "count must be strictly positive" );
                
                // compute number of remaining elements
                int end = start + count;
                int total = _count - end;
                if( total < 0 )
                    throw new IndexOutOfRangeException( "Points out of bounds" );

                // while remaining elements, overwrite removed elements with data fron above
                if( total > 0 )
                {
                    for( int i = 0; i < total; i++ )
                    {
                        _xValues[start + i] = _xValues[end + i];
                        _yValues[start + i] = _yValues[end + i];
                    }
                }   
                // update count
                _count -= count;
            }

            /// <summary>
            /// Sets the count back to 0 but keeps the arrays, so later Adds reuse their capacity.
            /// </summary>
            public virtual void Reset()
            {
                SetSize(0);
            }

            public void Set( int idx, double x, double y )
            {
                _xValues[idx] = x;
                _yValues[idx] = y;
            }

            /// <summary>
            /// Only sets the number of used points, up to the current capacity; values in slots
            /// beyond the old count are whatever was there before.
            /// </summary>
            public virtual void SetSize( int count )
            {
                if( count > _xValues.Length )
                    throw new IndexOutOfRangeException( "Number of points cannot exceed available space" );
                _count = count;
            }

            public void SetX( int i, double x )
            {
                _xValues[i] = x;
            }

            public void SetY( int i, double y )
            {
                _yValues[i] = y;
            }
            
            public int Size()
            {
                return _count;
            }
        
            /// <summary>
            /// Rounds toward negative infinity, with epsilon correction in both directions. For
            /// example, 2.9999995 gives 3, while -1.5 gives Math.Floor(-1.500001) = -2.
            /// </summary>
            public static int ToInt(double coord)
            {
                if (coord < 0)
                    return (int)Math.Floor(coord - COORD_EPSILON);
                else
                    return (int)(coord + COORD_EPSILON);
            }

            /// <summary>
            /// Formats the used points as "[(x,y), (x,y)...]", breaking the line after every 16th
            /// point (indices 16, 32, ...).
            /// </summary>
            public override string ToString()
            {
                StringBuilder buf = new StringBuilder( _count );
                buf.Append( '[' );
                for( int i = 0; i < _count; i++ )
                {
                    buf.Append( '(' );
                    buf.Append( _xValues[i] );
                    buf.Append( ',' );
                    buf.Append( _yValues[i] );
                    buf.Append( ')' );
                    if( i != _count - 1 )
                        buf.Append( ", " );
                    if( i % 16 == 0 && i > 0 )
                        buf.Append( '\n' );
                }
                buf.Append( ']' );
                return buf.ToString();
            }

            public int Count
            {
                get { return _count; }
            }

            public double[] XValues
            {
                get { return _xValues; }
            }

            public double[] YValues
            {
                get { return _yValues; }
            }
        }
        #endregion

        #region Public members
        /// <summary>
        /// Indicates whether the maximum value of the scale is calculated with the visible reservations.
        /// </summary>
        /// <remarks>Default value is <b>true</b>.</remarks>
        [Category("Appearance")]
        [Description("Indicates whether the maximum value of the scale is calculated with the visible reservations.")]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool AutoScaleUpdate
        {
            get
            {
                return _updateScale;
            }

            // Setting this clears the step-unit flag and repaints even when the value does not
            // change, so the scale is always rebuilt on the next paint.
            set
            {
                if( _updateScale != value )
                    _updateScale = value;
                SetFlag( FlagStepUnitValid, false );
                InternalInvalidate();
            }
        }

        /// <summary>
        /// Gets or sets the background color of the non-chart area of the control.
        /// </summary>
        /// <value>The color of the non-chart area of the control.</value>
        [Category("Colors")]
        [Description("The color of the non-chart area of the control.")]
        [Localizable(true)]
        public new System.Drawing.Color BackgroundColor
        {
            // Redeclared only to attach designer attributes; the value lives in the base class.
            get { return base.BackgroundColor; }
            set { base.BackgroundColor = value; }
        }

        [Category("Colors")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Color), "Window")]
        [Description("The background color of the chart.")]
        [Localizable(true)]
        public override System.Drawing.Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; } 
        }

        /// <summary>
        /// Gets and sets the color of chart.
        /// </summary>
        /// <value>The color of chart.</value>
        [Category("Colors")]
        [Description("The color of load chart bars.")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "ActiveCaption")]
        public Color ChartColor
        {
            get
            {
                return _chartForeColor;
            }

            set
            {
                if( _chartForeColor != value )
                {
                    _chartForeColor = value;
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the "static" position of the chart.
        /// </summary>
        /// <value>The horizontal position of the chart in points.</value>
        [Category("Layout")]
        [Description("The horizontal position of the chart.")]
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public int ChartPosition
        {
            get
            {
                // The chart's horizontal offset is the scale box width: the scale occupies the
                // strip before the time area.
                return _scaleBBox.Width;
            }

            set
            {
                // Changing the width moves the time area, so the TimeRectangleChanged path clears
                // the cached rectangles before repainting.
                if( _scaleBBox.Width != value )
                {
                    _scaleBBox.Width = value;
                    OnTimeRectangleChanged(EventArgs.Empty);
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets the collection of date indicators.
        /// </summary>
        /// <value>A <see cref="DateIndicatorCollection"/> object.</value>
        [Category("Appearance")]
        [Description("The collection of date indicators.")]
        [Editor(typeof(DateIndicatorCollectionEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateIndicatorCollection DateIndicators
        {
            get { return _timeIndicators; }
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        /// <value>Size of the control.</value>
        protected override Size DefaultSize
        {
            get { return new Size(300, 300); }
        }

        /// <summary>
        /// Gets or sets the ForeColor of scale labels.
        /// </summary>
        [Category("Colors")]
        [DefaultValue(typeof(Color), "WindowText")]
        [Localizable(true)]
        [Description("The color of the scale labels.")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Returns an object containing the project planning Gantt data to display in the control.
        /// </summary>
        [Category("Data")]
        [Description("The Gantt data model that contains the data to display in the chart.")]
        public IGanttModel GanttModel
        {
            get
            {
                return _ganttModel;
            }

            // Switching models drops the Disposed hook on the old model and unsubscribes from the
            // current resource. The resource is then cleared, but _resID is kept, so the Resource
            // getter can resolve the same identifier in the new model.
            set
            {
                if (_ganttModel != value)
                {
                    if (_ganttModel is System.ComponentModel.IComponent)
                        ((System.ComponentModel.IComponent)_ganttModel).Disposed -= new EventHandler(DetachGanttModel);
                    if (_res != null)
                        DisconnectResource(_res);
                    _res = null;
                    _ganttModel = value;
                    // When the new model is a component, its disposal resets this property to null
                    // through DetachGanttModel.
                    if (_ganttModel is System.ComponentModel.IComponent)
                        ((System.ComponentModel.IComponent)_ganttModel).Disposed += new EventHandler(DetachGanttModel);
                    InternalInvalidate();
                }
            }
        }


        /// <summary>
        /// Gets or sets the horizontal grid line color.
        /// </summary>
        /// <value>The color of grid lines.</value>
        [Category("Colors")]
        [Description("The color of grid lines.")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "Control")]
        public Color GridLineColor
        {
            get
            {
                return _gridLineColor;
            }

            set
            {
                if( _gridLineColor != value )
                {
                    _gridLineColor = value;
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets and sets the horizontal grid line style.
        /// </summary>
        /// <value>The style of horizontal grid lines.</value>
        [Category("Appearance")]
        [Description("The style of horizontal grid lines.")]
        [Localizable(true)]
        [DefaultValue(GridLineStyle.Solid)]
        public GridLineStyle GridLineStyle
        {
            get
            {
                return _gridLineStyle;
            }

            set
            {
                if( _gridLineStyle != value )
                {
                    _gridLineStyle = value;
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Returns a boolean indicating whether the resource is a material or not.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates if the resource is a material.")]
        [Localizable(true)]
        [DefaultValue(false)]
        public bool IsMaterialResource
        {
            get
            {
                return _isMaterialResource;
            }

            set
            {
                if( _isMaterialResource != value )
                {
                    _isMaterialResource = value;
                    // Material resources force a minimum step of 1 in UpdateInformation, so the
                    // step unit must be recomputed.
                    SetFlag( FlagStepUnitValid, false );
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets and sets the color of the maximum line.
        /// </summary>
        /// <value>The color of the maximum line.</value>
        [Category("Colors")]
        [Description("The color of the maximum line.")]
        [Localizable(true)]
        [DefaultValue(typeof(Color), "HotTrack")]
        public Color MaxLineColor
        {
            get
            {
                return _maxLineColor;
            }

            set
            {
                if( _maxLineColor != value )
                {
                    _maxLineColor = value;
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum scale value.
        /// </summary>
        /// <remarks> <para>When this property is set to <i>zero</i> (default value), then the maximum value is computed with the capacity of the resource and the load chart always fits exactly in the time rectangle.</para>
        /// <para>When this property is set to any value different from zero, then the maximum value if forced to this value and the chart may be overflowed or underflowed depending this value and the resource capacity.</para></remarks>
        [Category("Appearance")]
        [Description("The maximum value for the scale when AutoScaleUpdate is false.")]
        [Localizable(true)]
        [DefaultValue(1)]
        public int MaxScaleValue
        {
            get
            {
                return _maxScaleValue;
            }

            // A positive value fixes the row count only while AutoScaleUpdate is false; zero or
            // negative values fall back to computing rows from the reservations.
            set
            {
                if( _maxScaleValue != value )
                {
                    _maxScaleValue = value;
                    SetFlag( FlagStepUnitValid, false );
                    InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the resource to display in the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IResource Resource
        {
            // Resolves lazily: when no resource is cached but a model and a non-empty identifier
            // are known, the model is searched and the result is subscribed to. A failed lookup
            // stays null and is retried on every read.
            get
            {
                if (_res == null && _ganttModel != null && _resID.Length!=0 )
                {
                    _res = _ganttModel.FindResource(_resID);
                    if (_res != null)
                        ConnectResource(_res);
                }
                return _res;
            }

            // Assigning a resource also takes over its model and identifier, so GanttModel and
            // ResourceID stay consistent with it. Assigning null clears both.
            set
            {
                if ( _res != value )
				{
                    if (_res != null)
                        DisconnectResource(_res);
                    _res = value;
                    if (_res != null)
                    {
                        // The model is stored directly, without going through the GanttModel
                        // setter, so no Disposed handler is attached to this model here.
                        _ganttModel = _res.GanttModel;
                        ConnectResource(_res);
                        _resID = _res.ID;
                    }
                    else
                    {
                        _ganttModel = null;
                        _resID = "";
                    }
                    InternalInvalidate();
				}
            }
        }

        /// <summary>
        /// Gets or sets the identifier of the resource to display in the control.
        /// </summary>
        [Category("Data")]
        [Description("The identifier of the resource to display in the control.")]
        [DefaultValue("")]
        public string ResourceID
        {
            get
            {
                return _resID;
            }

            // Null is rejected; the empty string is allowed and means no resource. A new
            // identifier drops the current resource, which the Resource getter then looks up
            // again.
            set
            {
                if ( value == null )
                    throw new ArgumentNullException("ResourceID");
                if (_resID != value )
                {
                    if (_res != null)
                        DisconnectResource(_res);
                    _resID = value;
                    _res = null;
                    InternalInvalidate();
                }
            }
        }        

        /// <summary>
        /// Returns the bounding box of the scale area.
        /// </summary>
        [Browsable(false)]
        public Rectangle ScaleBBox
        {
            // Rebuilt from ClientRectangle when its flag is clear: the remembered width is kept,
            // and the height shrinks by the margin, half above and half below. In right-to-left
            // layout the box is anchored to the right edge. A height change clears the step-unit
            // flag because the number of scale steps depends on the available height.
            get
            {
                if( !GetFlag(FlagScaleBBoxValid) )
                {
                    int scaleWidth = _scaleBBox.Width;
                    int scaleHeight = _scaleBBox.Height;
                    _scaleBBox = ClientRectangle;

                    _scaleBBox.Width = scaleWidth;
                    _scaleBBox.Height -= _scaleMargin;
                    _scaleBBox.Y += _scaleMargin/2;

                    if( _scaleBBox.Height != scaleHeight )
                        SetFlag( FlagStepUnitValid, false );

                    if( RightToLeft == RightToLeft.Yes)
                        _scaleBBox.X = ClientRectangle.Right - scaleWidth;
                    SetFlag(FlagScaleBBoxValid,true);
                }

                return _scaleBBox;
            }
        }

        /// <summary>
        /// Gets the collection of vertical grids.
        /// </summary>
        /// <value>A <see cref="TimeGridCollection"/> value.</value>
        [Category("Appearance")]
        [Description("The collection of vertical grids.")]
        [Editor(typeof(TimeGridCollectionEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TimeGridCollection TimeGrids
        {
            get { return _grids; }
        }

        /// <summary>
        /// Returns the bounding box of the time area, for example the load chart area.
        /// </summary>
        /// <value>A <see cref="System.Drawing.Rectangle"/> value.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Rectangle TimeRectangle
        {
            // Derived from the base rectangle and cached until the flag is cleared. In
            // left-to-right layout it starts after the scale width; in both directions it loses
            // that width, clamped at 0. Vertically it loses the label height plus margin, half at
            // the top. For example, a label height of 15 and a margin of 2 move the top down by 8
            // and reduce the height by 17, so the top and bottom scale labels fit.
            get
            {
                if( !GetFlag(FlagTimeRectangleValid) )
                {
                    Rectangle rect = base.TimeRectangle;
                    if (RightToLeft == RightToLeft.No)
                        rect.X += ChartPosition;
                    rect.Width -= ChartPosition;
                    if (rect.Width < 0)
                        rect.Width = 0;

                    rect.Y += ((int)_labelsHeight + _scaleMargin) / 2;
                    rect.Height -= (int)_labelsHeight + _scaleMargin;
                    if (rect.Height < 0)
                        rect.Height = 0;

                    _timeRectangle = rect;
                    SetFlag(FlagTimeRectangleValid,true);
                }
                return _timeRectangle;
            }
        }

        /// <summary>
        /// Gets or sets whether old text rendering engine should be used or not
        /// </summary>
        /// <value><b>true</b> if compatible is used; otherwise <b>false</b>.</value>
        [DefaultValue(false)]
        [Description( "Specifies if the text rendering should be compatible with old version of Gantt for .NET" )]
        [Category( "Behavior" )]
        public bool UseCompatibleTextRendering
        {
            // Stored as a tri-state int: 1 for true, 0 for false, and -1 to follow the library
            // default.
            get
            {
                if( _useCompatibleTextRendering == -1 )
                    return DrawUtil.UseCompatibleTextRenderingDefault;
                return _useCompatibleTextRendering == 1;
            }

            set
            {
                // The comparison uses the effective value, so setting the value that equals the
                // current default does not record an explicit choice.
                if( UseCompatibleTextRendering != value )
                {
                    _useCompatibleTextRendering = value ? 1 : 0;
                    // Label height depends on the rendering engine, and the time rectangle depends
                    // on that height, so both are refreshed.
                    UpdateLabelHeight();
                    Invalidate();
                }
            }
        }

        #endregion

        #region Protected members
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Before the base class disposes, the model's Disposed hook and the resource's
                // model event subscriptions are removed, and every time grid is disposed.
                if (_ganttModel is System.ComponentModel.IComponent)
                    ((System.ComponentModel.IComponent)_ganttModel).Disposed -= new EventHandler(DetachGanttModel);
                _ganttModel = null;
                if (_res != null)
                {
                    DisconnectResource(_res);
                    _res = null;
                }
                foreach (TimeGrid grid in TimeGrids)
                    grid.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Overloads <see cref="Control.OnCreateControl"/> to update internal information.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Measures the scale label height once a handle exists, since UpdateLabelHeight needs
            // CreateGraphics.
            UpdateLabelHeight();
        }

        /// <summary>
        /// Fires the <see cref="Control.FontChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The spacing between scale labels follows the font height and is set before the base
            // raises FontChanged; the label height is then re-measured for the new font.
            _stepsSpacing = Font.Height ;
            base.OnFontChanged (e);
            UpdateLabelHeight();
        }


        /// <summary>
        /// Raises the <see cref="Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs" /> that contains the event data. </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The order matters: chart points are built first because GetChartRows reads them when
            // auto scaling, and UpdateInformation must then set _nbStep, _stepUnit and the labels
            // before any grid or bar is drawn.
            Graphics g = e.Graphics;

            _chartPoints = null;
            IResource res = Resource;
            if( TimeLine != null )
            {
                // The visible interval runs from the first visible time across the width of the
                // time area, so only reservations touching what is on screen feed the chart.
                DateTime end = TimeLine.GetTime( TimeLine.FirstVisibleTime, TimeRectangle.Width );
                DateTimeInterval visible = new DateTimeInterval( TimeLine.FirstVisibleTime, end );
                
                if( res != null )
                    _chartPoints = GetDoublePoints( res.GetReservations( visible ) );
            }

            UpdateInformation( g );
            // All chart drawing is clipped to the time area; the previous clip is restored in
            // finally so the frame and scale are drawn outside it.
            Region oldClip = g.Clip;
            g.IntersectClip( TimeRectangle );
            try
            {
                // Grids flagged as below the chart are drawn before the bars and the others after,
                // so a grid can sit behind or over the load bars.
                PaintHorizontalGrid( g );
                PaintGrids( g, false );
                PaintChart( g );
                PaintGrids( g, true );
                PaintDateIndicators( g );
            }
            finally { g.Clip = oldClip; }

            // Frame around the time area; in left-to-right layout it is moved one pixel left so
            // its left edge does not cover the chart's first column.
            using( Pen pen = new Pen( ForeColor ) )
            {
                Rectangle rect = TimeRectangle;
                if (RightToLeft!=RightToLeft.Yes)
                    rect.X--;
                g.DrawRectangle( pen, rect );
            }

            PaintScale( g );
            base.OnPaint( e );
        }

        /// <summary>
        /// Fires the <see cref="TimeControl.TimeRectangleChanged"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnTimeRectangleChanged(EventArgs e)
        {
            // Both cached boxes depend on the time rectangle's inputs, so both are invalidated
            // before listeners are told.
            SetFlag( FlagTimeRectangleValid, false );
            SetFlag( FlagScaleBBoxValid, false );
            base.OnTimeRectangleChanged (e);

        }
        #endregion

        #region Internal members

        /// <summary>
        /// Returns a boolean indicating whether grids have been modified or not.
        /// </summary>
        /// <returns><b>true</b> if modified; otherwise <b>false</b>.</returns>
        internal bool IsGridsModified()
        {
            return _gridsModified;
        }

        /// <summary>
        /// Remove all date indicators from this control
        /// Used in serialization
        /// </summary>
        internal void ResetDateIndicators()
        {
            DateIndicators.Clear();
        }

        /// <summary>
        /// Removes all time grids.
        /// Used to make serialization incremental
        /// </summary>
        internal void ResetTimeGrids()
        {
            // The grids are copied out before clearing so each one can still be reached for
            // disposal; only grids with a site, which were added to a designer container, are
            // disposed.
            TimeGrid[] grids = new TimeGrid[TimeGrids.Count];
            TimeGrids.CopyTo( grids, 0 );
            TimeGrids.Clear();
            foreach( TimeGrid old in grids )
                if( old.Site != null )
                    old.Dispose();
            _grids.Clear();
            // Recreating the defaults would go through TimeGridChanged; suppressing it keeps the
            // new defaults out of the container and leaves the collection unmodified for
            // serialization.
            this.ForgetGridModification(true);
            try
            {
                CreateDefaultGrids();
                _gridsModified = false;
            }
            finally { this.ForgetGridModification(false); }
        }

        /// <summary>
        /// Indicates whether DateIndicators property should be serialized or not
        /// </summary>
        /// <returns><b>true</b> if they should; otherwise <b>false</b>.</returns>
        internal bool ShouldSerializeDateIndicators()
        {
            return DateIndicators.Count != 0;
        }

        /// <summary>
        /// Returns a boolean indicating whether TimeGrids property should be serialized or not.
        /// </summary>
        /// <returns><b>true</b> if they should; otherwise false.</returns>
        internal bool ShouldSerializeTimeGrids()
        {
            return _gridsModified;
        }

        /// <summary>
        /// Called when a time grid changed.
        /// </summary>
        /// <param name="grid">A <see cref="TimeGrid"/> object.</param>
        internal override void TimeGridChanged(TimeGrid grid)
        {
            // if sites are null, then the control is deserialized
            if( !_forgetGridModif )
            {
                System.ComponentModel.ISite s = this.Site;
                if( s != null )
                    foreach( TimeGrid g in TimeGrids )
                        if( g.Site == null )
                            s.Container.Add( g );
                _gridsModified = true;
            }
            base.TimeGridChanged( grid );
        }
        #endregion

        #region Private members
        /// <summary>
        /// Adds one activity's load to the step function held in points, keeping X sorted. Existing
        /// points inside [start, end) gain units, and a point is inserted at start and at end when
        /// none exists there. Zero-length activities add nothing. For example, adding 5..15 with 2
        /// units to (0,1),(10,0) raises (10,0) to (10,2) and inserts (5,3), then appends (15,0),
        /// giving (0,1),(5,3),(10,2),(15,0).
        /// </summary>
        private static void AddActivity( DoublePoints points, IActivity activity, float units )
        {
            long start = activity.StartTime.Ticks;
            long end = activity.EndTime.Ticks;
            if( start != end )
            {
                int size = points.Size();
                if( size == 0 )
                {
                    points.Add( start, units );
                    points.Add( end, 0 );
                    return;
                }
                // first becomes the index of the first point at or after start, and last the first
                // point at or after end; -1 means no such point.
                int first = -1;
                int last = -1;
                for( int i = 0; i < size; ++i )
                {
                    double v = points.GetX( i );
                    double y = points.GetY( i );
                    if( start <= v && v < end )
                        points.SetY( i, y + units );
                    if( start <= v && first == -1 )
                        first = i;
                    if( end <= v && last == -1 )
                        last = i;
                }
                // Every existing point lies before start, and the last one carries load 0, so the
                // activity is appended as its own rise and fall.
                if( first == -1 )
                {
                    points.Add( start, units );
                    points.Add( end, 0 );
                    return;
                }
                // No point sits exactly at start, so one is inserted with the load just before it
                // plus units. Indices at or after the insertion shift by one, hence the increment
                // of last.
                if( start != points.GetX( first ) )
                {
                    double newUnits = units;
                    if( first > 0 )
                        newUnits += points.GetY( first-1 );
                    InsertPoint( points, first, start, newUnits );
                    if( last >= 0 )
                        ++last;
                }
                // No point reaches end, so the activity's load drops back to 0 after the last
                // existing point.
                if( last == -1 )
                {
                    points.Add( end, 0 );
                    return;
                }
                // No point sits exactly at end, so a point is inserted there with the preceding
                // load minus units, which restores the level from before the activity. For
                // example, adding 2..4 with 2 units to (0,1),(10,0) inserts (2,3) and then (4,1).
                if( end != points.GetX( last ) && last > 0 )
                    InsertPoint( points, last, end, points.GetY( last-1 ) - units );
            }
        }

        /// <summary>
        /// Folds all given reservations into one step function, weighting each activity by the
        /// reservation's units.
        /// </summary>
        private static DoublePoints GetDoublePoints( ICollection reservations )
        {
            DoublePoints points = new DoublePoints( 0 );
            foreach( IReservation reservation in reservations  )
            {
                IActivity act = reservation.Activity;
                AddActivity( points, act, reservation.Units );
            }
            return points;
        }

        private static void InsertPoint( DoublePoints points, int i, double x, double y )
        {
            points.Add( i, new double[] { x }, new double[] { y }, 1 );
        }

        /// <summary>
        /// Adds the two grids every load chart starts with; ResetTimeGrids calls this again to
        /// restore them.
        /// </summary>
        protected virtual void CreateDefaultGrids()
        {
            TimeGrid g;
            TimeGrids.Add(g = new DefaultTimeGrid());
            TimeGrids.Add(g = new WorkingTimesGrid());
        }

        private void DetachGanttModel(object sender, EventArgs e)
        {
            GanttModel = null;
        }

        private void ForgetGridModification( bool forget )
        {
            _forgetGridModif = forget;
        }

        /// <summary>
        /// The three cache flags share one ushort bit field; each bit set means the matching cached
        /// value is current.
        /// </summary>
        private bool GetFlag( ushort flag )
        {
            return (_flags & flag) != 0;
        }

        private void InitColors()
        {
            // Set here after the grids exist; BackColor and ForeColor go through the base property
            // setters.
            _defaultChartForeColor = Color.PaleGreen;
            _chartForeColor = Color.PaleGreen;
            _chartBackColor = Color.Empty;
            _gridLineColor = SystemColors.Control;
            _maxLineColor = SystemColors.HotTrack;
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
        }

        /// <summary>
        /// Border color for bars and legend squares: converts to the HSBColor float array and
        /// divides the component at index 3 by 1.4 when it is above 0.5 and by 1.6 otherwise,
        /// capped at 1.
        /// </summary>
        private static Color GetDarkerColor( Color c )
        {
            float[] h = HSBColor.ColortoHSB( c, null );
            float val = h[ 3 ];
            if( val > 0.5 )
                h[ 3 ] = ( float )Math.Min( 1, val / 1.4 );
            else
                h[ 3 ] = ( float )Math.Min( 1, val / 1.6 );
            return Color.FromArgb( HSBColor.HSBtoRGB( h ) );
        }

        /// <summary>
        /// Number of whole load rows the scale must cover. A fixed MaxScaleValue wins when auto
        /// scaling is off. Otherwise the peak load is taken from the visible chart points, or from
        /// all of the resource's reservations when not auto scaling. It is at least 1 and rounded
        /// up to an integer, so a peak of 2.5 gives 3.
        /// </summary>
        private int GetChartRows()
        {
            DoublePoints rpoints;

            if( !_updateScale && _maxScaleValue > 0 )
                return _maxScaleValue;

            if (_updateScale)
                rpoints = _chartPoints;
            else if (_res != null)
                rpoints = LoadChart.GetDoublePoints(_res.Reservations);
            else
                rpoints = null;
            double max = 1; // shortcut (one row chart)
            if( rpoints != null )
            {
                double []vals = rpoints.GetYValues();
                // The loop scans the full Y array rather than stopping at the point count.
                for( int i = 0; i < vals.Length; ++i )
                    if( vals[ i ] > max )
                        max = vals[ i ];
            }

            if( max != Math.Floor( max ) )
                max = Math.Floor( max ) + 1;
            return (int)max;
        }

        /// <summary>
        /// When resources are removed or cleared and the shown resource is no longer in the model,
        /// this control unsubscribes from the sender and drops the resource. _resID is kept, so the
        /// next read of Resource tries FindResource again. A change to the shown resource only
        /// triggers a repaint.
        /// </summary>
        private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
        {
            if( _res != null )
            {
                if( e.Action == ResourcesAction.Remove || e.Action == ResourcesAction.Clear )
                {
                    if (!_res.IsInModel)
                    {
                        IGanttModel model = (IGanttModel)sender;
                        model.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);
                        model.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
                        model.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
                        _res = null;
                        InternalInvalidate();
                    }
                }
                else if (e.Action == ResourcesAction.Change)
                {
                    if( e.Resource == _res )
                        InternalInvalidate();
                }
            }
        }

        /// <summary>
        /// Repaints when the changed activity has a reservation on the shown resource, or when no
        /// activity is given.
        /// </summary>
        private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
        {
            if( _res != null )
            {
                if( e.Activity != null )
                {
                    foreach( object o in e.Activity.Reservations )
                    {
                        if( ( ( IReservation ) o ).Resource == _res )
                        {
                            InternalInvalidate();
                            return;
                        }
                    }
                }
                else
                    InternalInvalidate();
            }
        }

        /// <summary>
        /// Repaints when any changed reservation belongs to the shown resource, or when no
        /// reservation list is given.
        /// </summary>
        private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
        {
            if( _res != null )
            {
                if( e.Reservations != null )
                {
                    foreach (IReservation r in e.Reservations)
                    {
                        if (r.Resource == _res)
                        {
                            InternalInvalidate();
                            return;
                        }
                    }
                }
                else
                    InternalInvalidate();
            }
        }

        /// <summary>
        /// Subscribes to the resource's own model, which can differ from the model stored in
        /// _ganttModel; DisconnectResource removes the same three handlers.
        /// </summary>
        private void ConnectResource( IResource res )
        { 
            if( res.GanttModel != null )
            {
                res.GanttModel.ResourcesChanged += new ResourcesChangeEventHandler(ResourcesChanged);
                res.GanttModel.ActivitiesChanged += new ActivitiesChangeEventHandler(ActivitiesChanged);
                res.GanttModel.ReservationsChanged += new ReservationsChangeEventHandler(ReservationsChanged);
            }
        }

        private void DisconnectResource( IResource res )
        {
            if (res.GanttModel != null)
            {
                res.GanttModel.ResourcesChanged -= new ResourcesChangeEventHandler(ResourcesChanged);
                res.GanttModel.ActivitiesChanged -= new ActivitiesChangeEventHandler(ActivitiesChanged);
                res.GanttModel.ReservationsChanged -= new ReservationsChangeEventHandler(ReservationsChanged);
            }
        }

        private void SetFlag( ushort flag, bool value )
        {
            if( value )
                _flags |= flag;
            else
                _flags &= (ushort)~flag;
        }

        private bool ShouldSerializeBackgroundColor()
        {
            return base.ShouldSerializeBackgroundColor ();
        }

        /// <summary>
        /// Rebuilds the scale only when the row count changed or the step-unit flag was cleared.
        /// The step unit is first rounded: to an integer above 1, to one decimal above 0.1, else to
        /// two decimals. A zero step becomes 0.05, and material resources get at least 1. The label
        /// count is the number of steps needed to reach or pass the row count, plus one for the
        /// zero label. For example, 3 rows and a step of 0.5 give 6 steps and 7 labels, from 0% to
        /// 300%.
        /// </summary>
        private void UpdateInformation(Graphics g)
        {
            int chartRows = GetChartRows();
            if( _chartRows != chartRows || !GetFlag( FlagStepUnitValid ) )
            {
                _chartRows = chartRows;

                // The flag is set before computing, so a later call with the same row count reuses
                // the result.
                SetFlag( FlagStepUnitValid, true );

                _stepUnit = ComputeStepUnit( g, chartRows, TimeRectangle.Height );
                _stepUnit = Math.Round( _stepUnit, _stepUnit > 1 ? 0 : ( _stepUnit > 0.1 ? 1 : 2 ) ); // arrondi

                if( _stepUnit == 0D )
                    _stepUnit = 1 / 20D; // step can't be 0

                // To avoid material resources having steps
                // with a value lesser than 1, force the step
                // unit to 1
                if( _isMaterialResource && _stepUnit < 1 )
                    _stepUnit = 1;

                _nbStep = ( int)( chartRows/_stepUnit );
                if( _nbStep * _stepUnit < chartRows ) /* y _ max doit etre le premier multiple du stepUnit superieur au chartRows */
                    ++_nbStep;
                ++_nbStep;
                _scaleLabels = new string[_nbStep];

                for( int i = 0; i < _nbStep; ++i )
                    _scaleLabels[i] = ComputeScaleLabel((float)(i*_stepUnit) ) ;
            }
        }

        private void UpdateLabelHeight()
        {
            // Measures digits and a percent sign with the active rendering engine to get a height
            // that fits any scale label. That height shrinks TimeRectangle, so the cached
            // rectangles are invalidated afterwards.
            using (Graphics g = CreateGraphics())
            {
                SizeF sz;
                if (UseCompatibleTextRendering)
                    sz = g.MeasureString("0123456789%", Font);
                else
                    sz = TextRenderer.MeasureText( "0123456789%", Font );
                _labelsHeight = sz.Height;
                OnTimeRectangleChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Drawing
        /// <summary>
        /// Material resources show plain unit counts; others show the load as a percentage, where 1
        /// unit equals 100%.
        /// </summary>
        protected virtual string ComputeScaleLabel(float value)
        {
            if (_isMaterialResource)
                return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            else
                return (value * 100).ToString(CultureInfo.CurrentCulture) + "%";
        }

        /// <summary>
        /// Chooses how much load one scale step represents, given nbStep rows and the pixel height.
        /// Starting from rows divided by the steps that fit, values above twice the power of ten
        /// are rounded up to 5 or to the next power. For example, 3 rows in 7 fitting steps gives
        /// 0.5 and stays 0.5, while 0.7 rounds up to 1. If the result still needs more steps than
        /// fit, an existing _stepUnit is returned unchanged.
        /// </summary>
        protected double ComputeStepUnit(Graphics g, int nbStep, int scaleHeight)
        {
            // the height needed to draw a step is Labels height + stepsSpacing
            if (_stepsSpacing == 0)
                _stepsSpacing = Font.Height;

            // the number of steps is defined by the number of steps that could be written
            int maxStepCount = GetMaxStepCount(scaleHeight, _stepsSpacing);
            // the first stepUnit is computed by using it as an integer value (and have integer steps)
            double stepUnit = (double)nbStep / (maxStepCount - 1);
            // we compute its precision, that could be 10^0^, 10^1^ ...
            double pow = GetUnitPrecision(stepUnit, GetPrecisionBase());
            // we increase the unit by this pow value
            double powValue = Math.Pow(GetPrecisionBase(), pow);
            // optimize the step unit
            if (GetPrecisionBase() == 10)
            {
                // while the step unit is not optimized
                while (stepUnit > 2 * powValue)
                {
                    if (stepUnit <= 5 * powValue)
                    {
                        // if the unit is x5, set it to 5
                        stepUnit = 5 * powValue;
                        break;
                    }
                    pow++;
                    powValue = Math.Pow(GetPrecisionBase(), pow);
                    stepUnit = powValue;
                }
            }
            // An unchanged result is returned without the fit check.
            if (stepUnit == _stepUnit)
                return stepUnit;
            // the number of steps is the nbSteps divided by the stepUnit
            int nbSteps = (int)Math.Floor((nbStep / stepUnit)) + 1;
            // Get the number of displayed steps based on the computed stepunit
            maxStepCount = GetMaxStepCount(scaleHeight, _stepsSpacing);
            // if the number of displayed steps is greater than the number of steps that could be drawn on the scale, change the step unit
            if (nbSteps > maxStepCount)
            {
                // This branch only runs before any step unit exists; the number of needed steps
                // over fitting steps picks 2, 5 or the rounded-up factor times the power of ten.
                if (_stepUnit == 0)
                {
                    // Find the stepUnit depending on the number of values that must be displayed vs. the number of values that could be displayed.
                    // Round the value to the next value that fits with following values : 2, 5, 10^x^ with x^N
                    double scaleFactor = (double)nbSteps / maxStepCount;
                    if (scaleFactor <= 2) return 2 * powValue;
                    else if (scaleFactor <= 5) return 5 * powValue;
                    else return Math.Ceiling(scaleFactor) * powValue;
                }
                else
                    return _stepUnit;
            }
            else
                return stepUnit;
        }

        /// <summary>
        /// Steps that fit in the height, each needing one label height plus the spacing, rounded
        /// and never fewer than 2; 200 pixels with 15 plus 13 per step gives 7.
        /// </summary>
        private int GetMaxStepCount(int scaleHeight, int stepsSpacing)
        {
            return (int)(Math.Max(Math.Round((double)(scaleHeight / (_labelsHeight + stepsSpacing))), 2));
        }

        private double GetPrecisionBase()
        {
            return 10;
        }

        /// <summary>
        /// Power-of-ten exponent of the value; the small epsilon keeps exact powers such as 100
        /// from falling to the exponent below when the logarithm comes out as 1.9999999.
        /// </summary>
        private static double GetUnitPrecision(double unit, double precisionBase)
        {
            return Math.Floor((Math.Log(Math.Abs(unit)) / Math.Log(precisionBase) + 0.000001));
        }

        private void PaintDateIndicators(Graphics g)
        {
            if( DateIndicators.Count != 0 )
            {
                // Indicators are painted only when the time area has a size, each clipped to it,
                // and the clip is restored afterwards.
                Region current = g.Clip;
                RectangleF bounds = ( RectangleF )TimeRectangle;
                if( bounds.Height != 0 && bounds.Width != 0 )
                {
                    g.IntersectClip( bounds );
                    try
                    {
                        foreach( DateIndicator d in DateIndicators )
                            d.Paint( g, bounds );
                    }
                    finally { g.Clip = current; }
                }
            }
        }

        private void PaintGrids( Graphics g, bool showOnTop )
        {
            _grids.Paint( g, TimeRectangle, showOnTop );
        }

        /// <summary>
        /// Draws the chart
        /// </summary>
        protected virtual void PaintChart( Graphics g )
        { 
            if( _chartPoints != null )
            {
                if( TimeRectangle.Height > 0 )
                {
                    Brush trueBrush = new SolidBrush( ChartColor );
                    Pen trueBorder = new Pen( GetDarkerColor( ChartColor ) );
                    Brush falseBrush = new HatchBrush( HatchStyle.LightDownwardDiagonal, Color.Red, ChartColor );

                    Pen maxPen = new Pen( _maxLineColor );
                    maxPen.DashStyle = trueBorder.DashStyle;

                    try
                    {
                        float maxRows =  Resource.MaxUnits;

                        Rectangle trueRect = TimeRectangle;

                        double[] x = _chartPoints.GetXValues();
                        double[] y = _chartPoints.GetYValues();

                        DateTime first = TimeLine.FirstVisibleTime;
                        double prevVal = 0;
                        int start = TimeRectangle.X + ( int )TimeLine.GetUnits( first, TimeLine.FirstVisibleTime );
                        // Pixels per unit of load: the height covers (_nbStep - 1) steps of
                        // _stepUnit each. For example, 180 pixels with 7 labels and step 0.5 give
                        // 60 pixels per unit.
                        double s = TimeRectangle.Height / ( ( _nbStep - 1 ) * _stepUnit );

                        bool left2right = RightToLeft == RightToLeft.No;

                        for( int i = 0; i < _chartPoints.Count; i++ )
                        {
                            DateTime current = new DateTime((long) x[i]);

                            // end is the segment width: the pixel position of this point's time
                            // minus the running left edge start.
                            int end = TimeRectangle.X + ( int )TimeLine.GetUnits( first, current ) - start;
                            // A segment starting left of the time area is cut to the visible part,
                            // so the width shrinks by the hidden amount.
                            if( start < TimeRectangle.X )
                            {
                                end -= TimeRectangle.X - start;
                                start = TimeRectangle.X;
                            }
                            if( end > 0 )
                            {
                                // In right-to-left layout the segment is mirrored from the right
                                // edge of the time area.
                                int reelstart = left2right ? start : trueRect.Right - start - end;

                                float top = ( float ) ( s * prevVal );
                                float tmptop = trueRect.Bottom - top;
                                if( top > 0 )
                                    g.FillRectangle( prevVal <= maxRows? trueBrush : falseBrush, reelstart, tmptop, end, top );

                                if( prevVal > 0 )
                                    g.DrawLine( trueBorder, reelstart, tmptop, reelstart + end - 1, tmptop );
                                float tmpval = ( float ) ( trueRect.Bottom - s * _chartPoints.GetY( i ) );
                                int cote = left2right ? reelstart + end - 1 : reelstart;
                                g.DrawLine( trueBorder, cote, tmpval, cote, tmptop );
                            }

                            // The running edge advances by the segment width, and this point's
                            // load becomes the height of the next segment.
                            start += end;
                            prevVal = _chartPoints.GetY( i );
                        }
                        // The capacity line is two pixels thick, drawn at MaxUnits load across the
                        // whole time area.
                        float yvalue = TimeRectangle.Bottom - (float)(Resource.MaxUnits * s);
                        g.DrawLine( maxPen, TimeRectangle.X, yvalue, TimeRectangle.Right, yvalue );
                        yvalue++;
                        g.DrawLine( maxPen, TimeRectangle.X, yvalue, TimeRectangle.Right, yvalue );

                    }
                    finally
                    {
                        trueBrush.Dispose();
                        falseBrush.Dispose();
                        trueBorder.Dispose();
                        maxPen.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the Horizontal Grid
        /// </summary>
        protected virtual void PaintHorizontalGrid(Graphics g)
        {   
            // horizontal gridlines are always printed, even when adjusted horizontally
            // (in that case only one gridline is printed)

            Rectangle r = TimeRectangle;
            // Draws _nbStep evenly spaced lines from the top to the bottom of the time area,
            // matching the scale ticks.
            if( r.Height > 0 && _gridLineStyle != GridLineStyle.None )
            {
                // Compute length of every dash part
                int length = 0;          
                Pen gridPen = new Pen( _gridLineColor );
                switch( _gridLineStyle )
                {
                    case GridLineStyle.Dash:
                        gridPen.DashStyle = DashStyle.Dash;
                        break;
                    case GridLineStyle.Dot:
                        gridPen.DashStyle = DashStyle.Dot;
                        break;
                    case GridLineStyle.DashDot:
                        gridPen.DashStyle = DashStyle.DashDot;
                        break;
                    case GridLineStyle.DashDotDot:
                        gridPen.DashStyle = DashStyle.DashDotDot;
                        break;
                }
                int total = 0;
                if( gridPen.DashStyle != DashStyle.Solid )
                {
                    foreach( float f in gridPen.DashPattern )
                        total += ( int )f;
                }

                // Compute offset from time reference
                int offset = 0;
                if( total != 0 )
                {
                    // The dash pattern is shifted by the reference date's location modulo the
                    // pattern length so dashes line up with the time axis; a negative remainder is
                    // folded back into the range 0 to total.
                    offset = ( int )Math.Floor(-GetLocation(ReferenceDate)) % total;
                    if( offset < 0 )
                        offset = total + offset;
                }

                float step = (float) r.Height / ( _nbStep-1 );

                try
                {
                    for (int i = 0; i < _nbStep ; i++ )
                    {
                        float y = r.Y + i * step;
                        g.DrawLine( gridPen, r.X - offset, y, r.X + r.Width, y );
                    }
                }
                finally{ gridPen.Dispose(); }
            }
        }

        /// <summary>
        /// Draws a centered box in rect with the resource name and, when it fits, a legend: a solid
        /// square for the "allocated" text and a hatched one for "overallocated". The name needs
        /// its height plus 10 pixels; if the legend does not fit, only the name is drawn, truncated
        /// with an ellipsis if too wide.
        /// </summary>
        private void PaintResourceInformation(Graphics g, Pen pen, Rectangle rect)
        {
            SizeF sz;
            if (UseCompatibleTextRendering)
                sz = g.MeasureString(_res.Name, Font);
            else
                sz = TextRenderer.MeasureText(_res.Name, Font);

            float nameHeight = sz.Height + 10;

            if (nameHeight <= rect.Height && 10 <= rect.Width)
            {
                SizeF busySz, freeSz;
                string busyText = GanttResourceManager.GetString("LoadChart.overallocated");
                string freeText = GanttResourceManager.GetString("LoadChart.allocated");
                bool useCompatibleTextRendering = this.UseCompatibleTextRendering;
                if (useCompatibleTextRendering)
                {
                    busySz = g.MeasureString(busyText, Font);
                    freeSz = g.MeasureString(freeText, Font);
                }
                else
                {
                    busySz = TextRenderer.MeasureText(g , busyText, Font);
                    freeSz = TextRenderer.MeasureText(g , freeText, Font);
                }
                float squareSide = Math.Max( busySz.Height, freeSz.Height );
                // Legend width: a 25-pixel indent, the square, 5 pixels of gap, the wider label
                // and 5 pixels of margin.
                float rectWidth = 25 + squareSide + 5 + Math.Max( busySz.Width, freeSz.Width ) + 5;
                float rectHeight = squareSide + 5 + squareSide + 5;

                bool showStatus = false;
                float requiredHeight = nameHeight;
                float requiredWidth = sz.Width + 10;

                if (rect.Width >= rectWidth && rect.Height >= nameHeight + rectHeight)
                {
                    showStatus = true;
                    requiredHeight = nameHeight + rectHeight;
                    requiredWidth = Math.Max( requiredWidth, rectWidth );
                }
                else
                {
                    requiredHeight = nameHeight;
                    requiredWidth = requiredWidth;
                }

                // The box never exceeds the available width even when the name is wider; the
                // ellipsis then shortens the text.
                requiredWidth = Math.Min( rect.Width , requiredWidth );
                Rectangle r = new Rectangle( rect.X + ( int ) ( ( rect.Width - requiredWidth ) / 2 ),
                    rect.Y + ( int ) ( (rect.Height - requiredHeight) / 2), (int)requiredWidth, (int)requiredHeight);
                g.DrawRectangle(pen, r);

                bool left2Right = RightToLeft==RightToLeft.No;
              
                Brush textBrush = null;
                StringFormat textFormat = null;
                TextFormatFlags txtFlags = TextFormatFlags.NoPrefix;

                if (useCompatibleTextRendering)
                {
                    textBrush = new SolidBrush(ForeColor);

                    textFormat = new StringFormat();
                    if( !left2Right )
                        textFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    textFormat.FormatFlags |= StringFormatFlags.NoWrap ;
                }
                else
                {
                    txtFlags = TextFormatFlags.SingleLine;                                             
                    if (!left2Right)
                        txtFlags |= TextFormatFlags.RightToLeft;                                        
                }   
             
                try
                {
                    RectangleF zone = new RectangleF((float)r.X + 5, (float)r.Y + 5, (float)r.Width - 9,sz.Height);

                    if (useCompatibleTextRendering)
                    {
                        textFormat.Trimming = StringTrimming.EllipsisCharacter;
                        g.DrawString(_res.Name, Font, textBrush, zone, textFormat);
                    }
                    else
                    {                              
                        TextFormatFlags _flags = txtFlags;
                        _flags |= TextFormatFlags.EndEllipsis;
                        if (!left2Right)
                            _flags |= TextFormatFlags.Right;

                        TextRenderer.DrawText(g, _res.Name, Font, Rectangle.Ceiling(zone), ForeColor, _flags);
                    }

                    if (showStatus)
                    {
                        Brush trueBrush = new SolidBrush(ChartColor);
                        Pen trueBorder = new Pen(GetDarkerColor(ChartColor));
                        Brush falseBrush = new HatchBrush(HatchStyle.LightDownwardDiagonal, Color.Red, ChartColor);

                        try
                        {
                            // In right-to-left layout the squares are placed 25 pixels from the
                            // right edge and their labels go to the left of them.
                            float x = left2Right ? r.X + 25 : r.Right - 25 - squareSide;
                            float y = r.Y + nameHeight;
                            g.FillRectangle(trueBrush, x, y, squareSide, squareSide);
                            g.DrawRectangle(trueBorder, x, y, squareSide, squareSide);

                            // The hatched square sits below the solid one and pairs with the
                            // overallocated text; the y value is reset afterwards for the
                            // allocated text beside the first square.
                            y = r.Y + nameHeight + 5 + squareSide;
                            g.FillRectangle(falseBrush, x, y, squareSide, squareSide);
                            g.DrawRectangle(trueBorder, x, y, squareSide, squareSide);
                            float x2 = left2Right ? x + squareSide + 5 : x - 5;

                            if (useCompatibleTextRendering)
                            {
                                g.DrawString(busyText, Font, textBrush,
                                    x2, y, textFormat);

                                y = r.Y + nameHeight;
                                g.DrawString(freeText, Font, textBrush,
                                    x2, y, textFormat);
                            }
                            else
                            {
                                // TextRenderer draws from a left point, so in right-to-left layout
                                // the measured text width is subtracted to end the text at x2.
                                int _x = (int)x2 ;
                                if (!left2Right)
                                    _x -= TextRenderer.MeasureText(busyText, Font, new Size(int.MaxValue, int.MaxValue), txtFlags).Width;               
                                TextRenderer.DrawText(g, busyText, Font, new Point(_x, (int )y) , ForeColor , txtFlags);

                                _x = (int)x2;
                                if (!left2Right)
                                    _x -= TextRenderer.MeasureText(freeText, Font, new Size(int.MaxValue, int.MaxValue), txtFlags).Width;
                                y = r.Y + nameHeight;
                                TextRenderer.DrawText(g, freeText, Font, new Point(_x, (int)y), ForeColor, txtFlags);
                            }
                        }
                        finally
                        {
                            trueBrush.Dispose();
                            falseBrush.Dispose();
                            trueBorder.Dispose();
                        }
                    }
                }
                finally
                {
                    // Brush and format exist only on the compatible rendering path, so only that
                    // path disposes them.
                    if (useCompatibleTextRendering)
                    {
                        textFormat.Dispose ();
                        textBrush.Dispose ();   
                    }
                }
            }
        }

        /// <summary>
        /// Draws the scale and the resource name and allocation status information
        /// </summary>
        protected virtual void PaintScale(Graphics g)
        {
            if( _scaleLabels != null )
            {                
                bool useCompatibleTextRendering = UseCompatibleTextRendering;
                Rectangle bounds = TimeRectangle;
                Rectangle r = new Rectangle(ScaleBBox.X, bounds.Y, ScaleBBox.Width, bounds.Height);
                Pen pen = new Pen(ForeColor);

                Brush textBrush = null;
                StringFormat textFormat = null;
                TextFormatFlags txtFlags = TextFormatFlags.NoPrefix;

                if (useCompatibleTextRendering)
                {
                    textFormat = new StringFormat();
                    textBrush = new SolidBrush(ForeColor);
                }

                try
                {
                    bool left2Right = RightToLeft == RightToLeft.No;
                    if (useCompatibleTextRendering)
                    {
                        if (!left2Right)
                            textFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                    else
                        if (!left2Right)
                            txtFlags = TextFormatFlags.RightToLeft;
                
                    int x = (left2Right ? r.Right - 1 : r.Left);
                    int textX = x + (left2Right ? -3 : 3);
                    float step = (float) r.Height / (_scaleLabels.Length - 1);
                    float maxLabelsWidth = 0;

                    // Too short to stack labels, so the loop starts at the last index and draws
                    // only the top label.
                    int start = (r.Height < _labelsHeight) ? (_scaleLabels.Length - 1) : 0;

                    for (int i = start; i < _scaleLabels.Length; i++)
                    {
                        SizeF sz;

                        // Label i sits i steps above the bottom; the text is raised by half the
                        // label height to be centered on its tick.
                        float y = r.Bottom - i * step;
                        g.DrawLine(pen, textX, y, x, y);
                        y -= (float) _labelsHeight/2;
                        float textXX = textX;

                        if (useCompatibleTextRendering)
                            sz = g.MeasureString(_scaleLabels[i], Font);
                        else
                            sz = TextRenderer.MeasureText( g, _scaleLabels[i], Font);


                        maxLabelsWidth = Math.Max(maxLabelsWidth, sz.Width);
                        // Left-to-right labels end at the tick. With compatible rendering in
                        // right-to-left layout the width is added, since the DirectionRightToLeft
                        // format draws leftward from the point.
                        if (left2Right)
                            textXX -= sz.Width;
                        else if (useCompatibleTextRendering)
                            textXX += sz.Width;
                        
                        if (useCompatibleTextRendering)
                            g.DrawString(_scaleLabels[i], Font, textBrush,
                                textXX, y, textFormat);
                        else
                        {
                 
                            TextRenderer.DrawText(g, _scaleLabels[i], 
                                Font,new Point((int)textXX, (int)y),ForeColor, txtFlags);
                        }                        

                    }
                    if (_res != null)
                    {
                        // Uses the cached scale box field directly, so it reflects the last
                        // ScaleBBox read made above.
                        Rectangle rc = _scaleBBox;
                        int margin = 10;
                        rc.Width -= ( int ) maxLabelsWidth + 2 * margin;
                        rc.Height -= 2 * margin;
                        rc.X += margin;
                        rc.Y += margin;
                        if (!left2Right)
                            rc.X += (int)maxLabelsWidth;
                        PaintResourceInformation(g, pen, rc);
                    }
                }
                finally
                {
                    if (textFormat != null)
                        textFormat.Dispose();

                    if (textBrush != null)
                        textBrush.Dispose();
                    pen.Dispose();
                }
            }
        }

        #endregion

        #region private fields
        /// <summary>
        /// Step function of the visible load, rebuilt on every paint; null when there is no time
        /// line or resource.
        /// </summary>
        private DoublePoints _chartPoints;
        /// <summary>
        /// Row count the current scale was built for; a change triggers a scale rebuild in
        /// UpdateInformation.
        /// </summary>
        private int _chartRows;

        private QUAVANIA.Views.Gantt.Data.IGanttModel _ganttModel;
        private QUAVANIA.Views.Gantt.Data.IResource _res;

        /// <summary>
        /// Set only during ResetTimeGrids so TimeGridChanged neither marks the grids modified nor
        /// adds them to the container.
        /// </summary>
        private bool _forgetGridModif;
        private bool _gridsModified;
        private Color _gridLineColor;
        private bool _isMaterialResource;
        private Color _maxLineColor;
        private int _maxScaleValue;

        private float _labelsHeight;
        /// <summary>
        /// Number of scale labels and horizontal grid lines, one more than the number of steps.
        /// </summary>
        private int _nbStep;
        private Rectangle _scaleBBox;
        private string[] _scaleLabels;
        private int _scaleMargin;

        /// <summary>
        /// Load represented by one scale step, where 1 equals 100% or one unit.
        /// </summary>
        private double _stepUnit;
        private bool _updateScale;

        private string _resID;

        private int _useCompatibleTextRendering;

        private Rectangle _timeRectangle;

        private readonly TimeGridCollection _grids;
        private readonly DateIndicatorCollection _timeIndicators;

        private GridLineStyle _gridLineStyle;
        private Color _chartBackColor;
        private Color _chartForeColor;
        private Color _defaultChartForeColor;

        /// <summary>
        /// Bit field of cache validity flags, read and written through GetFlag and SetFlag.
        /// </summary>
        private ushort _flags;
        /// <summary>
        /// Gap between scale labels, set to the font height when the font changes or on first use.
        /// </summary>
        private int _stepsSpacing;

        private const ushort FlagScaleBBoxValid = 0x0002;
        private const ushort FlagStepUnitValid = 0x0004;
        private const ushort FlagTimeRectangleValid = 0x0001;
        #endregion
     }
}
